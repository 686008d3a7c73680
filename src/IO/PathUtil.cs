/*
 * Offers two file-path helpers: the running executable's folder, and a file-dialog filter string
 * built from a file name's extension.
 */
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using ALTENOR.Properties;

namespace ALTENOR.IO
{
    public static class PathUtil
    {
        public static string GetApplicationPath()
        {
            return Path.GetDirectoryName(Application.ExecutablePath);
        }

        /// <summary>
        /// Builds the filter from the extension, for example "plan.dxf" gives "dxf files
        /// (*.dxf)|*.dxf". A name with no extension gives null.
        /// </summary>
        public static string GetFilterFromFilename(string filename)
        {
            string extension = Path.GetExtension(filename);
            string filter = null;
            if (!string.IsNullOrEmpty(extension))
            {
                filter = extension.Substring(1) + " files (*" + extension + ")|*" + extension;
            }
            return filter;
        }
    }
}
