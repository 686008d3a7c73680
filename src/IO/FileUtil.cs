using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;

namespace ALTENOR.IO
{
    /// <summary>
    /// Keys are entry names as stored in the archive, compared case-sensitively.
    /// </summary>
    static public class FileUtil
    {
        static private Dictionary<string, byte[]> filenameToContents;

        static public readonly string DORVERIOSettingsDir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
           "DORVERIO");

        static public readonly string TemplatesFilename = Path.Combine(
            DORVERIOSettingsDir, "IQSTRJ.dll");

        /// <summary>
        ///  This function tells you if the contents of a file has 
        ///  been intialized.
        /// </summary>
        static public bool FileExists(string filename)
        {
            // Init is retried on every call while the archive is absent, so a file created later
            // is picked up.
            if (filenameToContents == null)
            {
                Init();
            }
            // Init leaves the map null when the archive does not exist; every lookup then reports
            // false.
            if (filenameToContents == null)
            {
                return false;
            }
            return filenameToContents.ContainsKey(filename);
        }

        /// <summary>
        ///  This function returns a stream to the contents of the specified
        ///  file.
        /// </summary>
        static public Stream GetStream(string filename)
        {
            if (filenameToContents == null)
            {
                Init();
            }
            // If the archive is missing, the map stays null and the lookup throws too, so callers
            // see the same ApplicationException as for an unknown name.
            byte[] bb = null;
            try
            {
                bb = filenameToContents[filename];
            }
            catch (Exception)
            {
                throw new ApplicationException(
                    "Error getting file with name "
                    + filename
                );
            }
            return new MemoryStream(bb);
        }

        /// <summary>
        ///  This function initializes the methods of this static class for
        ///  use.  The first call to any other method will call this function.
        /// </summary> 
        static public void Init()
        {
            if (File.Exists(TemplatesFilename))
            {
                using (FileStream fs = File.OpenRead(TemplatesFilename))
                {
                    // The map is replaced only once the archive opens, so a missing archive leaves
                    // earlier contents in place.
                    filenameToContents = new Dictionary<string, byte[]>();
                    ZipInputStream zis = new ZipInputStream(fs);
                    ZipEntry ze = zis.GetNextEntry();
                    while (ze != null)
                    {
                        // Directory entries carry no contents and are never added.
                        if (ze.IsFile)
                        {
                            // Read to the end of the entry, since Size is -1 when the archive
                            // gives it only after the data.
                            MemoryStream ms = new MemoryStream();
                            zis.CopyTo(ms);
                            byte[] bb = ms.ToArray();
                            try
                            {
                                // Add throws on a repeated name, so the first entry with that name
                                // is kept and later ones are skipped.
                                filenameToContents.Add(ze.Name, bb);
                            }
                            catch (Exception)
                            {
                                System.Windows.Forms.MessageBox.Show(
                                    "Ignoring duplicate template file with name "
                                    + ze.Name + ".",
                                    "Duplicate template file",
                                    System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Exclamation
                                );
                            }
                        }
                        ze = zis.GetNextEntry();
                    }
                }
            }
        }
    }
}
