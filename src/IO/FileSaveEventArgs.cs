/*
 * Event data through which a handler reports whether a file save completed.
 */
using System;

namespace ALTENOR.IO
{
    public class FileSaveEventArgs : EventArgs
    {
        bool saved;

        public bool Saved
        {
            get { return saved; }
            set { saved = value; }
        }
    }
}
