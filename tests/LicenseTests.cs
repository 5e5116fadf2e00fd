/*
 * Checks the license flow from outside: trial mode with no license, activation with a generated
 * code, refusal of bad codes, a grace period after expiry, and refusal when the registry hash is
 * missing. The tests share one license file and one registry key, so parallel runs are turned off
 * and each test starts by deleting the file.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

#nullable disable
namespace PrevailingWageApp.Tests;

public class LicenseTests
{
	private static readonly string LicensePath = Path.Combine("C:\\ProgramData\\PrevailingWageApp", "license.dat");

	/// <summary>
	/// xUnit builds a new instance for each test, so this delete runs before every test; deleting a
	/// file that does not exist is not an error.
	/// </summary>
	public LicenseTests()
	{
		File.Delete(LicensePath);
	}

	[Fact]
	public void StartWithoutLicenseShowsTrialMode()
	{
		using Form1 form = new Form1();
		form.Show();
		Assert.Contains(form.Controls.OfType<Label>(), label => label.Visible && label.Text == "TRIAL MODE — 3 days remaining");
	}

	[Fact]
	public void GeneratedCodeActivates()
	{
		// Null form and label show that install, load and validity checks here run without any
		// window.
		LicenseManager licenseManager = new LicenseManager(null, null);
		licenseManager.InstallLicense(licenseManager.DecodeLicenseString(LicenseGenerator.Generate(3)));
		licenseManager.LoadLicense();
		Assert.True(licenseManager.IsLicenseValid);
		Assert.False(licenseManager.IsExpired);
		Assert.Equal(3, licenseManager.CurrentLicense.months);
	}

	[Fact]
	public void CodesThatAreNotLicencesAreRefused()
	{
		Assert.Null(new LicenseManager(null, null).DecodeLicenseString("not a license code"));
		// A month count of 2 makes Generate throw, so 2 is not an accepted length.
		Assert.Throws<Exception>(() => LicenseGenerator.Generate(2));
	}

	/// <summary>
	/// Backdates the issue date by one month and moves the expiry date by the given number of days,
	/// with negative values placing it in the past.
	/// </summary>
	private static LicenseManager InstallLicenseExpiringIn(int days)
	{
		LicenseManager licenseManager = new LicenseManager(null, null);
		licenseManager.InstallLicense(new LicenseData
		{
			issued = DateTime.Now.AddMonths(-1),
			expires = DateTime.Now.AddDays(days),
			months = 1
		});
		licenseManager.LoadLicense();
		return licenseManager;
	}

	[Fact]
	public void ExpiredLicenseIsValidOnlyDuringGracePeriod()
	{
		// One day past expiry still counts as valid but expired, while five days past does not, so
		// the grace period ends somewhere between those two points.
		LicenseManager licenseManager = InstallLicenseExpiringIn(-1);
		Assert.True(licenseManager.IsLicenseValid);
		Assert.True(licenseManager.IsExpired);
		Assert.False(InstallLicenseExpiringIn(-5).IsLicenseValid);
	}

	[Fact]
	public void LicenseWithoutRegistryHashIsNotValid()
	{
		LicenseManager licenseManager = InstallLicenseExpiringIn(30);
		using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Software\\PrevailingWageApp\\License", true))
		{
			// DeleteValue with one argument throws if the value is absent, so this test also
			// relies on InstallLicense having written LicenseHash.
			registryKey.DeleteValue("LicenseHash");
		}
		licenseManager.LoadLicense();
		Assert.False(licenseManager.IsLicenseValid);
	}
}
