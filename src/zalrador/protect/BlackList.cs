using System;

namespace zalrador.protect
{
	/// <summary>
	/// Purchasers whose licence has been withdrawn. CheckProtection refuses a purchased licence
	/// that holds one of these addresses.
	/// </summary>
	public class BlackList
	{
		private static string[] _addresses = new string[]
		{
			"shared.licence@example.com",
			"refunded.order@example.net"
		};

		public static bool IsBlackListed(string email)
		{
			foreach (string address in _addresses)
			{
				if (String.Compare(address, email, true) == 0)
					return true;
			}
			return false;
		}
	}
}
