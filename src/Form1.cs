using System;
using System.Drawing;
using System.Windows.Forms;

#nullable disable
namespace PrevailingWageApp;

public class Form1 : Form
{
	private Label lblStatus;

	private Button btnLicense;

	private readonly LicenseManager _licenseManager;

	public Form1()
	{
		base.Text = "Prevailing Wage Certified Payroll";
		base.StartPosition = FormStartPosition.CenterScreen;
		base.Width = 900;
		base.Height = 700;
		Label label = new Label();
		label.Text = "Prevailing Wage Certified Payroll";
		label.Font = new Font("Segoe UI", 16f, FontStyle.Bold);
		label.AutoSize = true;
		label.Location = new Point(20, 15);
		base.Controls.Add(label);
		lblStatus = new Label();
		lblStatus.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
		lblStatus.AutoSize = true;
		lblStatus.Location = new Point(20, 55);
		lblStatus.Visible = false;
		base.Controls.Add(lblStatus);
		btnLicense = new Button();
		btnLicense.Text = "Enter License Code";
		btnLicense.Width = 160;
		btnLicense.Height = 35;
		btnLicense.Location = new Point(700, 15);
		btnLicense.Click += BtnLicense_Click;
		base.Controls.Add(btnLicense);
		_licenseManager = new LicenseManager(this, lblStatus);
		base.Load += Form1_Load;
	}

	private void Form1_Load(object sender, EventArgs e)
	{
		_licenseManager.LoadLicense();
		_licenseManager.UpdateStatusLabel();
		_licenseManager.ShowPopupIfNeeded();
	}

	private void BtnLicense_Click(object sender, EventArgs e)
	{
		using LicenseEntryForm licenseEntryForm = new LicenseEntryForm(_licenseManager);
		if (licenseEntryForm.ShowDialog(this) == DialogResult.OK)
		{
			lblStatus.Visible = false;
		}
	}
}
