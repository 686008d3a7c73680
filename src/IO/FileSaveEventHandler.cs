/*
 * Delegate for save events that receives the sender and a FileSaveEventArgs instance.
 */
namespace ALTENOR.IO
{
	public delegate void FileSaveEventHandler(object sender, FileSaveEventArgs e);
}
