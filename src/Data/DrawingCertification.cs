/*
 * Drawing certification levels: None is zero, then by tens.
 */
namespace ALTENOR.Data
{
    public enum DrawingCertification
    {
        None = 0,
        Certified = 10,
        CertifiedWithDesignCalculation = 20
    }
}
