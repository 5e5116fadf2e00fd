/*
 * Builds a fixed-size dialog where the user pastes a license code, then hands that code to the
 * shared LicenseManager to decode, install and reload. The dialog closes with DialogResult.OK and
 * exposes the decoded data only when the reloaded license passes validation. Otherwise it shows an
 * error and stays open so the user can retry or cancel.
 */
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Windows.Forms;

#nullable disable
namespace PrevailingWageApp;

public class LicenseEntryForm : Form
{
	private TextBox txtCode;

	private Button btnActivate;

	private Button btnCancel;

	private readonly LicenseManager _licenseManager;

	public LicenseData EnteredLicenseData { get; private set; }

	/// <summary>
	/// The manager is shared with the caller, so installing a license here also updates the
	/// caller's license state.
	/// </summary>
	public LicenseEntryForm(LicenseManager licenseManager)
	{
		_licenseManager = licenseManager;
		base.Text = "Enter License Code";
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.StartPosition = FormStartPosition.CenterScreen;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Width = 500;
		base.Height = 220;
		Label label = new Label();
		label.Text = "Paste your license code below:";
		label.Font = new Font("Segoe UI", 10f);
		label.AutoSize = true;
		label.Location = new Point(20, 20);
		base.Controls.Add(label);
		txtCode = new TextBox();
		txtCode.Multiline = true;
		txtCode.Width = 440;
		txtCode.Height = 80;
		txtCode.Location = new Point(20, 50);
		txtCode.Font = new Font("Consolas", 10f);
		txtCode.ScrollBars = ScrollBars.Vertical;
		base.Controls.Add(txtCode);
		btnActivate = new Button();
		btnActivate.Text = "Activate License";
		btnActivate.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
		btnActivate.Width = 150;
		btnActivate.Height = 35;
		btnActivate.Location = new Point(20, 140);
		btnActivate.Click += BtnActivate_Click;
		base.Controls.Add(btnActivate);
		btnCancel = new Button();
		btnCancel.Text = "Cancel";
		btnCancel.Width = 100;
		btnCancel.Height = 35;
		btnCancel.Location = new Point(360, 140);
		// Cancel closes without setting EnteredLicenseData, so it stays null.
		btnCancel.Click += delegate
		{
			Close();
		};
		base.Controls.Add(btnCancel);
	}

	private void BtnActivate_Click(object sender, EventArgs e)
	{
		// Trim drops the surrounding spaces and line breaks that pasting into the multiline box
		// can add.
		string text = ((Control)txtCode).Text.Trim();
		if (string.IsNullOrWhiteSpace(text))
		{
			MessageBox.Show("Please paste a license code.", "Missing Code", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return;
		}
		// Null covers any decrypt or JSON failure, because DecodeLicenseString catches every
		// exception.
		LicenseData licenseData = _licenseManager.DecodeLicenseString(text);
		if (licenseData == null)
		{
			MessageBox.Show("Invalid or corrupted license code.", "Activation Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		_licenseManager.InstallLicense(licenseData);
		// Reloading rereads the file and checks its hash against the registry copy, so success
		// shows that the stored copy matches and not just the pasted code.
		_licenseManager.LoadLicense();
		// Validity includes the short grace window after expiry, so a recently expired code still
		// activates.
		if (_licenseManager.IsLicenseValid)
		{
			EnteredLicenseData = licenseData;
			MessageBox.Show($"License activated successfully.\nExpires: {licenseData.expires:MMMM dd, yyyy}", "Success", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			base.DialogResult = DialogResult.OK;
			Close();
		}
		else
		{
			MessageBox.Show("The license code was installed but failed validation.\nPlease contact support.", "Activation Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}
}
