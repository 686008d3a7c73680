/*
 * Immutable legend entry holding an identifier, a description text, and a tag object with no fixed
 * type, which the caller uses to link the entry to whatever it labels.
 */
using WW.Cad.Model.Entities;
using ALTENOR.Data;
using WW.Math;

namespace ALTENOR.Dxf.Approval
{
    public class LegendItem
    {
        private object tag;
        private string id;
        private string description;

        public LegendItem(object tag, string id, string description)
        {
            this.tag = tag;
            this.id = id;
            this.description = description;
        }

        public object Tag { get { return this.tag; } }
        public string Id { get { return id; } }
        public string Description { get { return this.description; } }
    }
}
