// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Drawing.Printing;

namespace WW.Drawing.Printing
{
    /// <summary>Standard paper sizes.</summary>
    public static class PaperSizes
    {
        /// <summary>The paper size of a kind, portrait, in hundredths of an inch; only Letter is known, other kinds throw.</summary>
        public static PaperSize GetPaperSize(PaperKind kind)
        {
            if (kind != PaperKind.Letter)
                throw new ArgumentException("Unsupported paper kind " + kind + ".", "kind");
            PaperSize paperSize = new PaperSize(kind.ToString(), 850, 1100);
            paperSize.RawKind = (int)kind;
            return paperSize;
        }
    }
}
