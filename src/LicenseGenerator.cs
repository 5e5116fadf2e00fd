/*
 * Builds an encrypted license string for a 1-, 3- or 6-month plan starting at the current local
 * time.
 */
using Newtonsoft.Json;
using System;

#nullable disable
namespace PrevailingWageApp;

public static class LicenseGenerator
{
	public static string Generate(int months)
	{
		switch (months)
		{
		case 1:
		case 3:
		case 6:
		{
			DateTime now = DateTime.Now;
			DateTime dateTime = now.AddMonths(months);
			LicenseData o = new LicenseData
			{
				issued = now,
				expires = dateTime,
				months = months
			};
			string text = JsonConvert.SerializeObject(o);
			return Crypto.Encrypt(text);
		}
		default:
			// Any other count, including 0 or a negative number, throws.
			throw new Exception("Invalid plan: must be 1, 3, or 6 months.");
		}
	}
}
