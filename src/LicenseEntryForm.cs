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
		((Control)label).Text = "Paste your license code below:";
		((Control)label).Font = new Font("Segoe UI", 10f);
		((Control)label).AutoSize = true;
		((Control)label).Location = new Point(20, 20);
		base.Controls.Add((Control)(object)label);
		txtCode = new TextBox();
		((TextBoxBase)txtCode).Multiline = true;
		((Control)txtCode).Width = 440;
		((Control)txtCode).Height = 80;
		((Control)txtCode).Location = new Point(20, 50);
		((Control)txtCode).Font = new Font("Consolas", 10f);
		txtCode.ScrollBars = ScrollBars.Vertical;
		base.Controls.Add((Control)(object)txtCode);
		btnActivate = new Button();
		((Control)btnActivate).Text = "Activate License";
		((Control)btnActivate).Font = new Font("Segoe UI", 9f, FontStyle.Bold);
		((Control)btnActivate).Width = 150;
		((Control)btnActivate).Height = 35;
		((Control)btnActivate).Location = new Point(20, 140);
		((Control)btnActivate).Click += BtnActivate_Click;
		base.Controls.Add((Control)(object)btnActivate);
		btnCancel = new Button();
		((Control)btnCancel).Text = "Cancel";
		((Control)btnCancel).Width = 100;
		((Control)btnCancel).Height = 35;
		((Control)btnCancel).Location = new Point(360, 140);
		((Control)btnCancel).Click += delegate
		{
			Close();
		};
		base.Controls.Add((Control)(object)btnCancel);
	}

	private void BtnActivate_Click(object sender, EventArgs e)
	{
		string text = ((Control)txtCode).Text.Trim();
		if (string.IsNullOrWhiteSpace(text))
		{
			MessageBox.Show("Please paste a license code.", "Missing Code", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return;
		}
		LicenseData licenseData = _licenseManager.DecodeLicenseString(text);
		if (licenseData == null)
		{
			MessageBox.Show("Invalid or corrupted license code.", "Activation Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		_licenseManager.InstallLicense(licenseData);
		_licenseManager.LoadLicense();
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
