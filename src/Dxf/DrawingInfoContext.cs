/*
 * Holds a dimension style, an overrides object built from it, and a meter-to-drawing scale factor,
 * all set once in the constructor and exposed read-only.
 */
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;

namespace ALTENOR.Dxf {
  public class DrawingInfoContext {

    private DxfDimensionStyle dimStyle;
    private DxfDimensionStyleOverrides dimStyleOverrides;
    /// <summary>
    /// Stored as given, with no check, so zero or negative values pass through.
    /// </summary>
    private double meterToAutocadScaling;

    public DrawingInfoContext(DxfDimensionStyle dimStyle, 
                              double meterToAutocadScaling) {
      this.dimStyle = dimStyle;
      this.meterToAutocadScaling = meterToAutocadScaling;
      // Built once from the passed style; DimStyleOverrides returns this same instance on every
      // call.
      dimStyleOverrides = new DxfDimensionStyleOverrides(dimStyle);
    }

    public DxfDimensionStyle DimStyle { 
      get { 
        return dimStyle; 
      } 
    }

    public DxfDimensionStyleOverrides DimStyleOverrides { 
      get { 
        return dimStyleOverrides; 
      } 
    }

    public double MeterToAutocadScaling {
      get {
        return meterToAutocadScaling;
      }
    }
  }
}
