/*
 * Keeps the app's license state in three places: an encrypted license file under ProgramData, a
 * SHA-256 hash of its JSON in the current user's registry, and public flags derived from the
 * expiry date. InstallLicense writes the file and the registry values, then validates. LoadLicense
 * reads the file back, validates it, and clears IsLicenseValid when the recomputed hash is missing
 * or differs from the registry copy. ValidateLicense and ShowPopupIfNeeded both count whole days
 * to expiry and to expiry plus three days. Two append-only log files record progress, and errors
 * while writing them are swallowed.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

#nullable disable
namespace PrevailingWageApp;

public class LicenseManager
{
	private const string LicenseFileName = "license.dat";

	private const string ProgramDataFolder = "C:\\ProgramData\\PrevailingWageApp";

	private const string RegistryPath = "Software\\PrevailingWageApp\\License";

	private readonly Label _statusLabel;

	private readonly Form _mainForm;

	public LicenseData EnteredLicenseData { get; private set; }

	public LicenseData CurrentLicense { get; private set; }

	public bool IsLicenseValid { get; private set; }

	public bool IsExpired { get; private set; }

	public int DaysRemaining { get; private set; }

	public int GraceDaysRemaining { get; private set; }

	/// <summary>
	/// A null statusLabel makes UpdateStatusLabel return without doing anything.
	/// </summary>
	public LicenseManager(Form mainForm, Label statusLabel)
	{
		_mainForm = mainForm;
		_statusLabel = statusLabel;
	}

	/// <summary>
	/// Appends a timestamped line to a file in the ProgramData folder, creating the folder first if
	/// needed; any IO error is ignored, so logging never interrupts a license check.
	/// </summary>
	private void WriteLog(string message)
	{
		try
		{
			if (!Directory.Exists(ProgramDataFolder))
			{
				Directory.CreateDirectory(ProgramDataFolder);
			}
			string path = Path.Combine(ProgramDataFolder, "runtime32.sys");
			string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}  {message}";
			File.AppendAllText(path, line + Environment.NewLine);
		}
		catch
		{
		}
	}

	/// <summary>
	/// CreateSubKey opens the key or creates it, so the first install works on a profile that has
	/// no key yet.
	/// </summary>
	private void WriteRegistryValue(string name, string value)
	{
		using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software\\PrevailingWageApp\\License");
		registryKey.SetValue(name, value);
	}

	/// <summary>
	/// Returns null when the key or the value is absent, and LoadLicense treats that null as a
	/// mismatch.
	/// </summary>
	private string ReadRegistryValue(string name)
	{
		using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Software\\PrevailingWageApp\\License");
		if (registryKey == null)
		{
			return null;
		}
		return registryKey.GetValue(name)?.ToString();
	}

	/// <summary>
	/// Returns the SHA-256 of the UTF-8 bytes as Base64. The check in LoadLicense passes only if
	/// the decoded object reserializes to exactly the same JSON text.
	/// </summary>
	private string ComputeHash(string input)
	{
		using SHA256 sHA = SHA256.Create();
		return Convert.ToBase64String(sHA.ComputeHash(Encoding.UTF8.GetBytes(input)));
	}

	/// <summary>
	/// Any exception from Crypto.Decrypt or from JSON parsing becomes null, so callers test a
	/// single null result for every failure.
	/// </summary>
	public LicenseData DecodeLicenseString(string encrypted)
	{
		try
		{
			string value = Crypto.Decrypt(encrypted);
			return JsonConvert.DeserializeObject<LicenseData>(value);
		}
		catch
		{
			return null;
		}
	}

	public void InstallLicense(LicenseData data)
	{
		try
		{
			if (!Directory.Exists(ProgramDataFolder))
			{
				Directory.CreateDirectory(ProgramDataFolder);
			}
			string path = Path.Combine(ProgramDataFolder, "license.dat");
			string text = JsonConvert.SerializeObject(data);
			string value = Crypto.Encrypt(text);
			File.WriteAllText(path, value);
			// The hash is taken over the plain JSON and not the encrypted file text, which is why
			// LoadLicense can recompute it after decoding.
			WriteRegistryValue("LicenseHash", ComputeHash(text));
			WriteRegistryValue("LastCheck", DateTime.Now.ToString("O"));
			WriteRegistryValue("InstallID", Guid.NewGuid().ToString());
			// CurrentLicense must be set before ValidateLicense runs, because validation reads it.
			CurrentLicense = data;
			ValidateLicense();
			UpdateStatusLabel();
			Log("License installed. Expires: " + data.expires.ToShortDateString());
		}
		catch (Exception ex)
		{
			// Errors are shown to the user and not rethrown.
			MessageBox.Show("Error saving license file:\n" + ex.Message, "License Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	public void LoadLicense()
	{
		try
		{
			WriteLog("LoadLicense() called.");
			WriteLog("Loaded encrypted license (if exists).");
			string path = Path.Combine(ProgramDataFolder, "license.dat");
			// With no file, this returns before ValidateLicense runs, so the validity flags keep
			// whatever values they already had.
			if (!File.Exists(path))
			{
				CurrentLicense = null;
				return;
			}
			string encrypted = File.ReadAllText(path).Trim();
			CurrentLicense = DecodeLicenseString(encrypted);
			if (CurrentLicense == null)
			{
				IsLicenseValid = false;
				CurrentLicense = null;
				return;
			}
			// ValidateLicense can set IsLicenseValid to true from the dates alone; the hash check
			// below can only turn it back to false.
			ValidateLicense();
			string input = JsonConvert.SerializeObject(CurrentLicense);
			string text = ComputeHash(input);
			string text2 = ReadRegistryValue("LicenseHash");
			if (text2 == null || text2 != text)
			{
				IsLicenseValid = false;
				Log("License/Registry mismatch detected.");
			}
			UpdateStatusLabel();
		}
		catch
		{
			// If any read or decode step throws, the manager is left with no license and an
			// invalid state.
			CurrentLicense = null;
			IsLicenseValid = false;
		}
	}

	/// <summary>
	/// Resets all four flags to a failed state, using -999 as the day count, before any check, so
	/// the early return for a missing license leaves them invalid.
	/// </summary>
	public void ValidateLicense()
	{
		WriteLog("ValidateLicense() called.");
		IsLicenseValid = false;
		IsExpired = true;
		DaysRemaining = -999;
		GraceDaysRemaining = -999;
		if (CurrentLicense == null)
		{
			WriteLog("No CurrentLicense loaded. Validation aborted.");
			return;
		}
		DateTime now = DateTime.Now;
		DateTime expires = CurrentLicense.expires;
		// TimeSpan.Days truncates toward zero. Expiry 2.9 days away gives 2, and 0.5 days left
		// gives 0, so the grace branch begins once less than one full day remains.
		DaysRemaining = (expires - now).Days;
		// At 3.5 days past expiry, expires+3 minus now is -0.5 days, which Days turns into 0, so
		// the license is still in grace; at 4 days past it is -1 and validation fails.
		GraceDaysRemaining = (expires.AddDays(3.0) - now).Days;
		WriteLog($"License Expires On: {expires}");
		WriteLog($"DaysRemaining (to expiration): {DaysRemaining}");
		WriteLog($"GraceDaysRemaining: {GraceDaysRemaining}");
		if (DaysRemaining > 0)
		{
			IsLicenseValid = true;
			IsExpired = false;
			WriteLog("License is VALID and NOT expired.");
		}
		else if (DaysRemaining <= 0 && GraceDaysRemaining >= 0)
		{
			IsLicenseValid = true;
			IsExpired = true;
			WriteLog("License EXPIRED but still within GRACE PERIOD (valid).");
		}
		else
		{
			IsLicenseValid = false;
			IsExpired = true;
			WriteLog("License is FULLY EXPIRED. No grace period left.");
		}
		WriteLog($"Final State => IsLicenseValid={IsLicenseValid}, IsExpired={IsExpired}");
	}

	/// <summary>
	/// Shows at most one message box, using the same truncated day counts as ValidateLicense. It
	/// shows nothing with no license or with more than 5 whole days left, a countdown for 1 to 5
	/// days, and then the expired, grace or ended messages.
	/// </summary>
	public void ShowPopupIfNeeded()
	{
		if (CurrentLicense == null)
		{
			return;
		}
		DateTime now = DateTime.Now;
		DateTime expires = CurrentLicense.expires;
		int num = (expires - now).Days;
		int num2 = (expires.AddDays(3.0) - now).Days;
		if (num > 5)
		{
			return;
		}
		if (num <= 5 && num >= 1)
		{
			MessageBox.Show($"Your license will expire in {num} days.\nPlease enter a new license code.", "License Expiring", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		else if (num == 0)
		{
			// A count of 0 covers both the last partial day before expiry and the first partial
			// day after it.
			MessageBox.Show("Your license has expired.\nGrace period is active.\nPlease enter a new license code soon.", "License Expired", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		else if (num < 0 && num2 >= 0)
		{
			MessageBox.Show("Your license is expired.\nYou are using your grace period.\nPlease enter a new license code.", "Grace Period Active", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		else if (num2 < 0)
		{
			MessageBox.Show("Your grace period has ended.\nApplication access is now restricted until a new license is entered.", "License Invalid", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Only the no-license case changes the label; when a license is loaded, the label is left as
	/// it is.
	/// </summary>
	public void UpdateStatusLabel()
	{
		if (_statusLabel == null)
		{
			return;
		}
		if (CurrentLicense == null)
		{
			_statusLabel.Visible = true;
			_statusLabel.Text = "TRIAL MODE — 3 days remaining";
			_statusLabel.ForeColor = Color.FromArgb(255, 193, 7);
			_statusLabel.BackColor = Color.White;
		}
	}

	/// <summary>
	/// Writes to license.log in a logs subfolder, separate from WriteLog's file, creating the
	/// folder if needed; errors are ignored.
	/// </summary>
	private void Log(string message)
	{
		try
		{
			string logFolder = Path.Combine(ProgramDataFolder, "logs");
			if (!Directory.Exists(logFolder))
			{
				Directory.CreateDirectory(logFolder);
			}
			string path = Path.Combine(logFolder, "license.log");
			string contents = $"[{DateTime.Now}] {message}" + Environment.NewLine;
			File.AppendAllText(path, contents);
		}
		catch
		{
		}
	}
}
