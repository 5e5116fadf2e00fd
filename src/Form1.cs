/*
 * Builds the certified-payroll window in code: a title, a hidden status label, a license button
 * and a panel holding two contractor checkboxes, eleven labelled text fields, a four-column worker
 * grid and save/load template buttons. On load, a LicenseManager that shares the status label
 * decides whether the payroll panel is usable. SaveTemplate copies every field and grid row into a
 * PayrollTemplate and writes it as JSON. LoadTemplate reverses this and replaces the grid rows, so
 * a load followed by a save reproduces the same template.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

#nullable disable
namespace PrevailingWageApp;

public class Form1 : Form
{
	private Label lblStatus;

	private Button btnLicense;

	private Panel pnlPayroll;

	private CheckBox chkPrimeContractor;

	private CheckBox chkSubContractor;

	private TextBox txtProjectName;

	private TextBox txtContractNumber;

	private TextBox txtPayrollNumber;

	private TextBox txtEmployerName;

	private TextBox txtProjectLocation;

	private TextBox txtWageDetermination;

	private TextBox txtWeekEndingDate;

	private TextBox txtEmployerAddress;

	private TextBox txtCertifyingOfficial;

	private TextBox txtEmployerEmail;

	private TextBox txtEmployerPhone;

	private DataGridView dgvWorkers;

	/// <summary>
	/// Receives this form and lblStatus in the constructor, so lblStatus must be created before
	/// this assignment.
	/// </summary>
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
		pnlPayroll = new Panel();
		pnlPayroll.Location = new Point(20, 90);
		pnlPayroll.Size = new Size(850, 555);
		base.Controls.Add(pnlPayroll);
		chkPrimeContractor = new CheckBox();
		chkPrimeContractor.Text = "Prime Contractor";
		chkPrimeContractor.AutoSize = true;
		chkPrimeContractor.Location = new Point(10, 10);
		pnlPayroll.Controls.Add(chkPrimeContractor);
		chkSubContractor = new CheckBox();
		chkSubContractor.Text = "Subcontractor";
		chkSubContractor.AutoSize = true;
		chkSubContractor.Location = new Point(200, 10);
		pnlPayroll.Controls.Add(chkSubContractor);
		// The index sets each field's place in the two-column grid that AddField computes, and the
		// same order is repeated in SaveTemplate and LoadTemplate.
		txtProjectName = AddField("Project Name", 0);
		txtContractNumber = AddField("Contract Number", 1);
		txtPayrollNumber = AddField("Payroll Number", 2);
		txtEmployerName = AddField("Employer Name", 3);
		txtProjectLocation = AddField("Project Location", 4);
		txtWageDetermination = AddField("Wage Determination", 5);
		txtWeekEndingDate = AddField("Week Ending Date", 6);
		txtEmployerAddress = AddField("Employer Address", 7);
		txtCertifyingOfficial = AddField("Certifying Official", 8);
		txtEmployerEmail = AddField("Employer Email", 9);
		txtEmployerPhone = AddField("Employer Phone", 10);
		dgvWorkers = new DataGridView();
		dgvWorkers.Location = new Point(10, 230);
		dgvWorkers.Size = new Size(820, 260);
		dgvWorkers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
		// Column order is the order SaveTemplate writes cell values and the order LoadTemplate
		// puts them back, so reordering columns shifts saved data into the wrong columns.
		foreach (string header in new[] { "Name", "Work Classification", "Hours", "Rate of Pay" })
		{
			dgvWorkers.Columns.Add(header, header);
		}
		pnlPayroll.Controls.Add(dgvWorkers);
		// Each button gets a factory instead of one dialog, so every click opens a new dialog that
		// is disposed after it closes.
		AddTemplateButton("Save Template", 10, () => new SaveFileDialog(), SaveTemplate);
		AddTemplateButton("Load Template", 170, () => new OpenFileDialog(), LoadTemplate);
		_licenseManager = new LicenseManager(this, lblStatus);
		base.Load += Form1_Load;
	}

	/// <summary>
	/// The license is loaded before the status label, popup and panel access are worked out, since
	/// all three read the loaded state.
	/// </summary>
	private void Form1_Load(object sender, EventArgs e)
	{
		_licenseManager.LoadLicense();
		_licenseManager.UpdateStatusLabel();
		_licenseManager.ShowPopupIfNeeded();
		UpdatePayrollAccess();
	}

	private void UpdatePayrollAccess()
	{
		// The panel stays usable when there is no license at all or the license is valid; it is
		// disabled only when a license exists and is not valid.
		pnlPayroll.Enabled = _licenseManager.CurrentLicense == null || _licenseManager.IsLicenseValid;
	}

	private void BtnLicense_Click(object sender, EventArgs e)
	{
		using LicenseEntryForm licenseEntryForm = new LicenseEntryForm(_licenseManager);
		// Any result other than OK leaves the label and the panel state as they were.
		if (licenseEntryForm.ShowDialog(this) == DialogResult.OK)
		{
			lblStatus.Visible = false;
			UpdatePayrollAccess();
		}
	}

	private TextBox AddField(string caption, int index)
	{
		// Six fields per column: index / 6 picks the column and index % 6 the row. For index 7, x
		// = 10 + 1 * 420 = 430 and y = 45 + 1 * 30 = 75, and the text box sits at x + 140 = 570.
		int x = 10 + index / 6 * 420;
		int y = 45 + index % 6 * 30;
		Label label = new Label();
		label.Text = caption;
		label.AutoSize = true;
		label.Location = new Point(x, y + 3);
		pnlPayroll.Controls.Add(label);
		TextBox textBox = new TextBox();
		textBox.Width = 260;
		textBox.Location = new Point(x + 140, y);
		pnlPayroll.Controls.Add(textBox);
		return textBox;
	}

	private void AddTemplateButton(string text, int x, Func<FileDialog> createDialog, Action<string> templateAction)
	{
		Button button = new Button();
		button.Text = text;
		button.Width = 150;
		button.Height = 35;
		button.Location = new Point(x, 505);
		// Cancelling the dialog does nothing; on OK the chosen path goes to SaveTemplate or
		// LoadTemplate.
		button.Click += delegate
		{
			using FileDialog fileDialog = createDialog();
			// This filter applies to both dialog types because both derive from FileDialog.
			fileDialog.Filter = "Payroll Template (*.json)|*.json";
			if (fileDialog.ShowDialog(this) == DialogResult.OK)
			{
				templateAction(fileDialog.FileName);
			}
		};
		pnlPayroll.Controls.Add(button);
	}

	public void SaveTemplate(string path)
	{
		PayrollTemplate payrollTemplate = new PayrollTemplate
		{
			PrimeContractor = chkPrimeContractor.Checked,
			SubContractor = chkSubContractor.Checked,
			ProjectName = txtProjectName.Text,
			ContractNumber = txtContractNumber.Text,
			PayrollNumber = txtPayrollNumber.Text,
			EmployerName = txtEmployerName.Text,
			ProjectLocation = txtProjectLocation.Text,
			WageDetermination = txtWageDetermination.Text,
			WeekEndingDate = txtWeekEndingDate.Text,
			EmployerAddress = txtEmployerAddress.Text,
			CertifyingOfficial = txtCertifyingOfficial.Text,
			EmployerEmail = txtEmployerEmail.Text,
			EmployerPhone = txtEmployerPhone.Text
		};
		foreach (DataGridViewRow row in dgvWorkers.Rows)
		{
			// Skips the blank entry row the grid keeps at the bottom for adding workers, so it is
			// never saved as an empty worker.
			if (!row.IsNewRow)
			{
				// Each worker is stored as its raw cell values in column order (name,
				// classification, hours, rate); an empty cell is saved as null.
				payrollTemplate.Workers.Add(row.Cells.Cast<DataGridViewCell>().Select(cell => cell.Value).ToList());
			}
		}
		// Overwrites any existing file at the path.
		File.WriteAllText(path, JsonConvert.SerializeObject(payrollTemplate, Formatting.Indented));
	}

	public void LoadTemplate(string path)
	{
		PayrollTemplate payrollTemplate = JsonConvert.DeserializeObject<PayrollTemplate>(File.ReadAllText(path));
		chkPrimeContractor.Checked = payrollTemplate.PrimeContractor;
		chkSubContractor.Checked = payrollTemplate.SubContractor;
		txtProjectName.Text = payrollTemplate.ProjectName;
		txtContractNumber.Text = payrollTemplate.ContractNumber;
		txtPayrollNumber.Text = payrollTemplate.PayrollNumber;
		txtEmployerName.Text = payrollTemplate.EmployerName;
		txtProjectLocation.Text = payrollTemplate.ProjectLocation;
		txtWageDetermination.Text = payrollTemplate.WageDetermination;
		txtWeekEndingDate.Text = payrollTemplate.WeekEndingDate;
		txtEmployerAddress.Text = payrollTemplate.EmployerAddress;
		txtCertifyingOfficial.Text = payrollTemplate.CertifyingOfficial;
		txtEmployerEmail.Text = payrollTemplate.EmployerEmail;
		txtEmployerPhone.Text = payrollTemplate.EmployerPhone;
		// Clearing first makes the grid hold only the template's workers instead of adding them
		// after rows already shown.
		dgvWorkers.Rows.Clear();
		foreach (List<object> worker in payrollTemplate.Workers)
		{
			// Values fill the columns by position, so a saved list must keep the grid's column
			// order.
			dgvWorkers.Rows.Add(worker.ToArray());
		}
	}
}
