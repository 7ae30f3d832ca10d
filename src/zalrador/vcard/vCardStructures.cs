/*
 * Defines the plain data types that the vCard reader and writer exchange: enums for location,
 * delivery and e-mail types, one struct per repeatable property, and vCardContent for a whole
 * card.
 */
using System;
using System.Collections;

namespace zalrador.vcard
{
	/// <summary>
	/// Members start at 1, so the default 0 means no type was given; WriteVCF compares against 0 to
	/// decide whether to write a TYPE list.
	/// </summary>
	public enum LOCATION
	{
		home=1,
		work=2,
		car=3
	}

	public enum DELIVERY_TYPE_GEO
	{
		dom=1,
		intl=2
	}

	public enum DELIVERY_TYPE_PHYSICAL
	{
		postal=1,
		parcel=2
	}

	public enum EMAIL_TYPE
	{
		internet=1,
		x400=2
	}

	public struct ADR_Definition
	{
		public LOCATION LocationType;
		public DELIVERY_TYPE_GEO DeliveryTypeGeo;
		public DELIVERY_TYPE_PHYSICAL DeliveryTypePhysical;
		public string POBox;
		public string ExtendedAddress;
		public string StreetAddress;
		public string Locality;
		public string Region;
		public string PostCode;
		public string Country;
	}

	public struct LABEL_Definition
	{
		public LOCATION LocationType;
		public DELIVERY_TYPE_GEO DeliveryTypeGeo;
		public DELIVERY_TYPE_PHYSICAL DeliveryTypePhysical;
		public string Address;
	}

	public struct TEL_Definition
	{
		public LOCATION LocationType;
		public bool IsVoiceMessageCapable;
		public bool IsVoice;
		public bool IsFax;
		public bool IsCell;
		public bool IsVideo;
		public bool IsPager;
		public bool IsBBS;
		public bool IsModem;
		public bool IsISDN;
		public bool IsPCS;
		public string TelephoneNumber;
	}

	public struct EMAIL_Definition
	{
		public EMAIL_TYPE EmailType;
		public bool IsPref;
		public string EmailAddress;
	}

	/// <summary>
	/// As a struct, a vCardContent is copied when assigned or queued, but its ArrayList and Array
	/// fields still refer to the same list objects.
	/// </summary>
	public struct vCardContent
	{
		public string fileName;
		public string FN;
		public N_Definition N;
		public string VERSION;
		public Array NICKNAME;
		public string BDAY;
		public ArrayList ADR;
		public ArrayList LABEL;
		public ArrayList TEL;
		public ArrayList EMAIL;
		public string MAILER;
		public string TITLE;
		public string ROLE;
		public Array ORG;
		public ArrayList CATEGORIES;
		public string NOTE;
		public string PRODID;
		public string REV;
		public string SORT_STRING;
		public string UID;
		public string URL;
		public ArrayList CLASS;
	}
}
