using System.Collections;

namespace x264Gui
{
    /// <summary>
    /// Holds the job queue as two parallel lists; an entry at one index in each belongs to the same
    /// job.
    /// </summary>
    public struct Queue
    {
        /// <summary>
        /// Each list starts null until assigned, since a struct has no constructor here.
        /// </summary>
        public ArrayList queue_com; // commands for each file
        public ArrayList queue_name; // names of queue file
    };
}
