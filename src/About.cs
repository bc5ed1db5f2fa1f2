/*
 * Shows a fixed-size dialog whose labels are filled from a string array passed to the constructor.
 * The fourth entry also becomes a link that opens through the shell, and the OK button closes the
 * form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace x264Gui
{
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label ProgramName;
		private System.Windows.Forms.Label Version;
		private System.Windows.Forms.Label Author;
		private System.Windows.Forms.LinkLabel WebSite;
		private System.Windows.Forms.Button Button_Close;
		private System.Windows.Forms.RichTextBox Informations;
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.ProgramName = new System.Windows.Forms.Label();
			this.Version = new System.Windows.Forms.Label();
			this.Author = new System.Windows.Forms.Label();
			this.WebSite = new System.Windows.Forms.LinkLabel();
			this.Button_Close = new System.Windows.Forms.Button();
			this.Informations = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();

			// ProgramName
			this.ProgramName.Location = new System.Drawing.Point(9, 4);
			this.ProgramName.Name = "ProgramName";
			this.ProgramName.Size = new System.Drawing.Size(193, 15);
			this.ProgramName.TabIndex = 0;
			this.ProgramName.Text = "label1";

			// Version
			this.Version.Location = new System.Drawing.Point(9, 19);
			this.Version.Name = "Version";
			this.Version.Size = new System.Drawing.Size(193, 15);
			this.Version.TabIndex = 1;
			this.Version.Text = "label2";

			// Author
			this.Author.Location = new System.Drawing.Point(9, 34);
			this.Author.Name = "Author";
			this.Author.Size = new System.Drawing.Size(263, 15);
			this.Author.TabIndex = 2;
			this.Author.Text = "label3";

			// WebSite
			this.WebSite.Location = new System.Drawing.Point(9, 49);
			this.WebSite.Name = "WebSite";
			this.WebSite.Size = new System.Drawing.Size(193, 15);
			this.WebSite.TabIndex = 3;
			this.WebSite.TabStop = true;
			this.WebSite.Text = "linkLabel1";
			this.WebSite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.WebSite_LinkClicked);

			// Button_Close
			this.Button_Close.Location = new System.Drawing.Point(208, 4);
			this.Button_Close.Name = "Button_Close";
			this.Button_Close.Size = new System.Drawing.Size(75, 23);
			this.Button_Close.TabIndex = 4;
			this.Button_Close.Text = "OK";
			this.Button_Close.UseVisualStyleBackColor = true;
			this.Button_Close.Click += new System.EventHandler(this.Close_Click);

			// Informations
			this.Informations.Location = new System.Drawing.Point(12, 67);
			this.Informations.Name = "Informations";
			this.Informations.ReadOnly = true;
			this.Informations.Size = new System.Drawing.Size(271, 114);
			this.Informations.TabIndex = 5;
			this.Informations.Text = "";

			// About
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 182);
			this.Controls.Add(this.Informations);
			this.Controls.Add(this.Button_Close);
			this.Controls.Add(this.WebSite);
			this.Controls.Add(this.Author);
			this.Controls.Add(this.Version);
			this.Controls.Add(this.ProgramName);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(300, 220);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 220);
			this.Name = "About";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "About";
			this.ResumeLayout(false);
		}
		
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Reads informations[0] through [4] as name, version, author, site text and revision, so
		/// an array with fewer than five entries throws IndexOutOfRangeException here.
		/// </summary>
		public About(string[] informations)
		{
			InitializeComponent();
			// Set after InitializeComponent so that it replaces the designer's default border
			// style.
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.ProgramName.Text = informations[0];
			this.Version.Text = informations[1];
			this.Author.Text = informations[2];
			this.WebSite.Text = informations[3];
			this.WebSite.Links.Add(0,informations[3].Length,"www."+informations[3]);
			this.Informations.Text = "A simple GUI for the x264 codec. With support for job"+
				"\nqueues, profiles, 10bit binaries and zones."+
				"\n\nThis version works with the rev "+informations[4]+" built by build_maker_01 and"+
				"\nbased on L-SMASH.";
		}

		private void Close_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void WebSite_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Passes the link data to Process.Start, which opens it with the system's default
			// handler.
			Process.Start(e.Link.LinkData.ToString());
		}
	}
}
