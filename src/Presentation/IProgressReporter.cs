/*
 * Progress display contract that shows a message, replaces its text, and closes it.
 */
using System.Windows.Forms;

namespace ALTENOR.Presentation
{
    public interface IProgressReporter
    {
        bool ShowProgress(string message, IWin32Window owner = null);
        void UpdateMessage(string message);
        void Close();
    }
}
