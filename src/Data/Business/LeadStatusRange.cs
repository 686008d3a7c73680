/*
 * Defines a serializable range over LeadStatus values built on EnumRange, with a parser that
 * returns null for null or empty text and three preset ranges that all start at New and end at
 * Quoted, Closing or Sold.
 */
using System;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class LeadStatusRange : EnumRange<LeadStatus>
	{
		public LeadStatusRange()
		{
		}

		public LeadStatusRange( LeadStatus min, LeadStatus max )
			: base( min, max )
		{
		}
		public static LeadStatusRange FromString( string value )
		{
			if( String.IsNullOrEmpty( value ) )
			{
				return null;
			}
			else
			{
				LeadStatusRange range = new LeadStatusRange();
				return ( LeadStatusRange )EnumRange< LeadStatus>.FromString( range, value );
			}
		}

		public static LeadStatusRange ActiveRange()
		{
			return new LeadStatusRange( LeadStatus.New, LeadStatus.Quoted );
		}

		public static LeadStatusRange SalesRange()
		{
			return new LeadStatusRange( LeadStatus.New, LeadStatus.Closing );
		}

		public static LeadStatusRange AdministrationRange()
		{
			return new LeadStatusRange( LeadStatus.New, LeadStatus.Sold );
		}
	}
}
