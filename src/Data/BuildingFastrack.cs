/*
 * Holds six serializable building options: four integer counts or selections and two flags. It can
 * compare two instances field by field and copy itself. Clone creates a fresh instance and fills
 * it through CopyFrom. Every property is a value type, so a clone shares no state with its source.
 */
using System;
using WW.Math;
using WW.Collections.Generic;
using System.Linq;
using WW.Collections;

namespace ALTENOR.Data
{
    [Serializable()]
    public class BuildingFastrack: ICloneable
    {
						public System.Int32 SidewallOpenings
						{
							get;
							set;
							
						}
						public System.Int32 WalkdoorFrame
						{
							get;
							set;
							
						}
						public System.Int32 WalkdoorKit
						{
							get;
							set;
							
						}
						public System.Int32 Leanto
						{
							get;
							set;
							
						}
						public System.Boolean IsSpecial
						{
							get;
							set;
							
						}
						public System.Boolean IsTexas
						{
							get;
							set;
							
						}

        /// <summary>
        /// Compares by value rather than by reference. Two nulls count as equal, and exactly one
        /// null counts as unequal. Otherwise all six properties must match, so any new property
        /// must be added here as well as in CopyFrom.
        /// </summary>
        public static bool AreValuesEqual(BuildingFastrack a, BuildingFastrack b)
        {
            if (a == null
                && b == null)
            {
                return true;
            }
            else if (a == null 
                || b == null)
            {
                return false;
            }

            return 
                a.SidewallOpenings == b.SidewallOpenings &&
                a.WalkdoorFrame == b.WalkdoorFrame &&
                a.WalkdoorKit == b.WalkdoorKit &&
                a.Leanto == b.Leanto &&
                a.IsSpecial == b.IsSpecial &&
                a.IsTexas == b.IsTexas;

        }

        /// <summary>
        /// Returns a separate instance whose six property values equal this one's, so
        /// AreValuesEqual(original, clone) is true until either side changes.
        /// </summary>
        public object Clone()
        {
            BuildingFastrack copy = new BuildingFastrack();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// Overwrites every property of this instance with the values from the source. A null
        /// source throws on its first property read.
        /// </summary>
        void CopyFrom(BuildingFastrack from)
        {
            SidewallOpenings = from.SidewallOpenings;
            WalkdoorFrame = from.WalkdoorFrame;
            WalkdoorKit = from.WalkdoorKit;
            Leanto = from.Leanto;
            IsSpecial = from.IsSpecial;
            IsTexas = from.IsTexas;
        }
	}

}
