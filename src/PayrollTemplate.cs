/*
 * Holds one payroll's header fields as plain strings, including the week-ending date, plus prime
 * and sub contractor flags.
 */
using System.Collections.Generic;

namespace PrevailingWageApp;

public class PayrollTemplate
{
	public bool PrimeContractor { get; set; }

	public bool SubContractor { get; set; }

	public string ProjectName { get; set; }

	public string ContractNumber { get; set; }

	public string PayrollNumber { get; set; }

	public string EmployerName { get; set; }

	public string ProjectLocation { get; set; }

	public string WageDetermination { get; set; }

	public string WeekEndingDate { get; set; }

	public string EmployerAddress { get; set; }

	public string CertifyingOfficial { get; set; }

	public string EmployerEmail { get; set; }

	public string EmployerPhone { get; set; }

	/// <summary>
	/// Each inner list is one worker row of untyped cell values; the list starts empty rather than
	/// null.
	/// </summary>
	public List<List<object>> Workers { get; set; } = new List<List<object>>();
}
