/*
 * Roof bracing distance source: left wall bays, right wall bays, or custom.
 */
namespace ALTENOR.Data
{
    public enum RoofBracingDistanceSource { LeftWallBays, RightWallBays, Custom }
}
