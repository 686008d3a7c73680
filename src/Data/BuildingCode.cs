using System;
using System.ComponentModel;

namespace ALTENOR.Data
{
	/// <summary>Represents types of building codes such as those from IBC, FBC, CBC, SBC, UBC, and MSC.</summary>
	[Serializable]
	public enum BuildingCode : byte
	{
		/// <summary><see cref="InactiveBuildingCode"/>IBC 2000 Edition</summary>
		[Description("IBC 00")]
		[InactiveBuildingCode]
		IBC00 = 0,
		/// <summary><see cref="InactiveBuildingCode"/>IBC 2003 Edition</summary>
		[Description("IBC 03")]
		[InactiveBuildingCode]
		IBC03 = 10,
		/// <summary><see cref="InactiveBuildingCode"/>IBC 2006 Edition</summary>
		[Description("IBC 06")]
		[InactiveBuildingCode]
		IBC06 = 15,
		/// <summary><see cref="InactiveBuildingCode"/>IBC 2009 Edition</summary>
		[Description("IBC 09")]
		[InactiveBuildingCode]
		IBC09 = 16,
		/// <summary><see cref="InactiveBuildingCode"/>IBC 2012 Edition</summary>
		[Description("IBC 12")]
		[InactiveBuildingCode]
		IBC12 = 17,
		/// <summary><see cref="InactiveBuildingCode"/>IBC 2015 Edition</summary>
		[Description("IBC 15")]
		[InactiveBuildingCode]
		IBC15 = 18,
		/// <summary>IBC 2018 Edition</summary>
		[Description("IBC 18")]
		IBC18 = 19,
		/// <summary>IBC 2021 Edition</summary>
		[Description("IBC 21")]
		IBC21 = 80,
		/// <summary>IBC 2024 Edition</summary>
		[Description("IBC 24")]
		IBC24 = 90,
		/// <summary><see cref="InactiveBuildingCode(BuildingCode)"/>FBC 2004 Edition</summary>
		[Description("FBC 04")]
		[InactiveBuildingCode(BuildingCode.FBC23)]
		FBC04 = 20,
		/// <summary><see cref="InactiveBuildingCode(BuildingCode)"/>FBC 2017 Edition</summary>
		[Description("FBC 17")]
		[InactiveBuildingCode(BuildingCode.FBC23)]
		FBC17 = 21,
		/// <summary>FBC 2023 Edition</summary>
		[Description("FBC 23")]
		FBC23 = 150,
		/// <summary><see cref="InactiveBuildingCode(BuildingCode)"/>CBC 2001 Edition</summary>
		[Description("CBC 01")]
		[InactiveBuildingCode(BuildingCode.CBC22)]
		CBC01 = 30,
		/// <summary><see cref="InactiveBuildingCode(BuildingCode)"/>CBC 2007 Edition</summary>
		[Description("CBC 07")]
		[InactiveBuildingCode(BuildingCode.CBC22)]
		CBC07 = 35,
		/// <summary><see cref="InactiveBuildingCode(BuildingCode)"/>CBC 2013 Edition</summary>
		[Description("CBC 13")]
		[InactiveBuildingCode(BuildingCode.CBC22)]
		CBC13 = 37,
		/// <summary>CBC 2022 Edition</summary>
		[Description("CBC 22")]
		CBC22 = 200,

		/// <summary><see cref="InactiveBuildingCode"/>SBC 1997 Edition</summary>
		[Description("SBC 97")]
		[InactiveBuildingCode]
		SBC97 = 40,
		/// <summary><see cref="InactiveBuildingCode"/>SBC 1999 Edition</summary>
		[Description("SBC 99")]
		[InactiveBuildingCode]
		SBC99 = 50,
		/// <summary><see cref="InactiveBuildingCode"/>UBC 1997 Edition</summary>
		[Description("UBC 97")]
		[InactiveBuildingCode]
		UBC97 = 60,
		/// <summary><see cref="InactiveBuildingCode"/>MSC 1998 Edition</summary>
		[Description("MSC 01")]
		[InactiveBuildingCode]
		MSC01 = 70,
		/// <summary>Used if application has not been set by user.</summary>
		Unknown = 255
	}
}
