/*
 * Validation target kinds with implicit values zero to twelve in declaration order, each with a
 * lowercase Description label. Reordering members renumbers them, and the displayed labels come
 * from the attributes rather than the member names.
 */
using System.ComponentModel;

namespace ALTENOR.Validation
{
	public enum ValidationTargetType
	{
		[Description("none")]
		None,

		[Description("job")]
		Job,

		[Description("job site address")]
		JobSiteAddress,

		[Description("customer")]
		Customer,

		[Description("customer address")]
		CustomerAddress,

		[Description("building")]
		Building,

		[Description("wall")]
		Wall,

		[Description("wall")]
		Bay,

		[Description("framed opening")]
		FramedOpening,

		[Description("frame")]
		Frame,

		[Description("partition wall")]
		PartitionWall,

		[Description("partition wall framed opening")]
		PartitionWallFramedOpening,

		[Description("mezzanine")]
		Mezzanine
	}
}
