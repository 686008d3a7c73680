/*
 * Gives each drawing certification option a display label for selection lists. The labels for the
 * two certified options embed prices read from the job. The array from GetAll therefore belongs to
 * one job and is built anew on every call.
 */
using ALTENOR.Data;
using ALTENOR.Data.Business;

namespace ALTENOR.Presentation
{
    public class DrawingCertificationName : NamedObject<DrawingCertification>
    {
        public DrawingCertificationName(DrawingCertification drawingCertification, string name)
            : base(drawingCertification, name)
        { }

        /// <summary>
        /// Finds the entry whose value equals the given option. The base lookup throws
        /// ApplicationException when none matches.
        /// </summary>
        public static DrawingCertificationName GetDrawingCertificationName(DrawingCertification drawingCertification, DrawingCertificationName[] all)
        {
            return (DrawingCertificationName)GetNamedObject(drawingCertification, all);
        }

        public static DrawingCertificationName[] GetAll(Job job)
        {
            var engineeringPrice = job.GetEngineeringPrice(false);
            var engineeringPriceWithCalcs = job.GetEngineeringPrice(true);

            // The "0" format rounds prices to whole dollars, so 1234.56 shows as "$1235".
            return new DrawingCertificationName[] { 
                new DrawingCertificationName(DrawingCertification.None, "Standard Package (No Cert.) ($0.00)"),
                new DrawingCertificationName(DrawingCertification.Certified, "Required ($" + engineeringPrice.ToString("0") + " for current job)"),
                new DrawingCertificationName(DrawingCertification.CertifiedWithDesignCalculation, "Required w/ Design Calc. ($" + engineeringPriceWithCalcs.ToString("0") + " for current job)")
            };
        }
    }
}
