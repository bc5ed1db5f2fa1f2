/*
 * Saves a job queue to XML and reads it back as Root/queue elements, each carrying a name and a
 * command attribute. Both paths keep the two lists of Queue parallel by index.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace x264Gui
{
	static class QueueManager
	{
		public static void saveQueueToXml(Queue queue, string path)
		{
			try
			{
				XmlDocument xdoc = new XmlDocument();
				XmlDeclaration nodedec = xdoc.CreateXmlDeclaration("1.0", null, null);

				xdoc.AppendChild(nodedec);
				XmlElement elem = xdoc.CreateElement("Root");
				xdoc.AppendChild(elem);

				// The count comes from queue_com, so queue_name needs at least as many entries;
				// otherwise the exception is caught and nothing is saved.
				for (int i = 0; i < queue.queue_com.Count; i++)
				{
					XmlNode node = xdoc.CreateNode(XmlNodeType.Element, "queue", null);
					XmlAttribute att1 = xdoc.CreateAttribute("name");
					att1.Value =  queue.queue_name[i].ToString();
					XmlAttribute att2 = xdoc.CreateAttribute("command");
					att2.Value = queue.queue_com[i].ToString();
					node.Attributes.Append(att1);
					node.Attributes.Append(att2);
					elem.AppendChild(node);
				}
				xdoc.Save(path);
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		/// <summary>
		/// Both lists are created before loading, so a missing or unreadable file yields a Queue
		/// with empty lists. A failure partway through keeps the entries read so far.
		/// </summary>
		public static Queue restoreQueueFromXml(string path)
		{
			Queue queue = default(Queue);
			queue.queue_com = new ArrayList();
			queue.queue_name = new ArrayList();
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(path);

				XmlNodeList nodes = doc.SelectNodes("Root/queue");
				for (int i = 0; i < nodes.Count; i += 1)
				{
					// The command is added before the name, so a node missing only its name leaves
					// queue_com one entry longer than queue_name.
					queue.queue_com.Add(nodes.Item(i).Attributes["command"].Value);
					queue.queue_name.Add(nodes.Item(i).Attributes["name"].Value);
				}
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			return queue;
		}
	}
}
