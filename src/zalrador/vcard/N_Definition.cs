using System;

namespace zalrador.vcard
{
	/// <summary>
	/// This mimics the data structure for an N.vCard property. Two instances
	/// compare as equal when their FamilyName and GivenName match.
	/// </summary>
	public struct N_Definition
	{
		public string FamilyName;
		public string GivenName;
		public string AdditionalNames;
		public string HonorificPrefixes;
		public string HonorificSuffixes;

		/// <summary>
		/// Compares only FamilyName and GivenName, ordinal and case-sensitive; two null names
		/// match, but null and empty do not.
		/// </summary>
		public static bool operator ==(N_Definition a, N_Definition b) 
		{
			if (a.FamilyName != b.FamilyName || a.GivenName != b.GivenName)
			{
				return false; 
			}
			return true;
		}
		/// <summary>
		/// Must stay the exact negation of ==, so change both together.
		/// </summary>
		public static bool operator !=(N_Definition a, N_Definition b) 
		{
			if (a.FamilyName == b.FamilyName && a.GivenName == b.GivenName)
			{
				return false; 
			}
			return true;
		}
		public override int GetHashCode()
		{
			return (FamilyName + ";" + GivenName).GetHashCode();
		}

		/// <summary>
		/// The same comparison as ==, so collections agree with it.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is N_Definition && this == (N_Definition)obj;
		}
	}
}
