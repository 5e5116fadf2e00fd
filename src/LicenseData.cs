/*
 * Holds a license's issue time, expiry time and plan length in months, serialized as JSON.
 */
using System;
using System.Text.Json.Serialization;

#nullable disable
namespace PrevailingWageApp;

public class LicenseData
{
	[JsonPropertyName("issued")]
	public DateTime issued { get; set; }

	[JsonPropertyName("expires")]
	public DateTime expires { get; set; }

	[JsonPropertyName("months")]
	public int months { get; set; }
}
