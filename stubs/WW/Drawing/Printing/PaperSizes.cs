// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Drawing.Printing;

namespace WW.Drawing.Printing
{
    /// <summary>Standard paper sizes.</summary>
    public static class PaperSizes
    {
        /// <summary>The paper size of a kind, portrait, in hundredths of an inch; unknown kinds throw.</summary>
        public static PaperSize GetPaperSize(PaperKind kind)
        {
            int width, height;
            switch (kind)
            {
                case PaperKind.Letter: width = 850; height = 1100; break;
                case PaperKind.Legal: width = 850; height = 1400; break;
                case PaperKind.Tabloid: width = 1100; height = 1700; break;
                case PaperKind.Ledger: width = 1700; height = 1100; break;
                case PaperKind.Executive: width = 725; height = 1050; break;
                case PaperKind.Statement: width = 550; height = 850; break;
                case PaperKind.CSheet: width = 1700; height = 2200; break;
                case PaperKind.DSheet: width = 2200; height = 3400; break;
                case PaperKind.ESheet: width = 3400; height = 4400; break;
                case PaperKind.A3: width = 1169; height = 1654; break;
                case PaperKind.A4: width = 827; height = 1169; break;
                case PaperKind.A5: width = 583; height = 827; break;
                case PaperKind.B4: width = 984; height = 1390; break;
                case PaperKind.B5: width = 717; height = 1012; break;
                default: throw new ArgumentException("Unsupported paper kind " + kind + ".", "kind");
            }
            PaperSize paperSize = new PaperSize(kind.ToString(), width, height);
            paperSize.RawKind = (int)kind;
            return paperSize;
        }
    }
}
