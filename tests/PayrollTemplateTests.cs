/*
 * Checks that a template passes through the form unchanged: a known template is written to a temp
 * file, loaded into Form1, saved to a second temp file and read back. Both sides are serialized
 * with the same settings before comparing, so the indented format of the saved file does not
 * affect the result.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using Xunit;

#nullable disable
namespace PrevailingWageApp.Tests;

public class PayrollTemplateTests
{
	[Fact]
	public void TemplateRoundTripsThroughForm()
	{
		PayrollTemplate written = new PayrollTemplate
		{
			PrimeContractor = true,
			SubContractor = true,
			ProjectName = "Main Street Bridge",
			ContractNumber = "C-1042",
			PayrollNumber = "7",
			EmployerName = "Acme Builders",
			ProjectLocation = "Springfield",
			WageDetermination = "CA20260001",
			WeekEndingDate = "2026-12-05",
			EmployerAddress = "12 Elm Road",
			CertifyingOfficial = "Dana Ruiz",
			EmployerEmail = "office@acme.test",
			EmployerPhone = "555-0100",
			Workers = new List<List<object>>
			{
				new List<object> { "Ann Lee", "Carpenter", "40", "52.10" },
				new List<object> { "Bo Chan", "Laborer", "32", "41.75" }
			}
		};
		string loadPath = Path.GetTempFileName();
		string savePath = Path.GetTempFileName();
		File.WriteAllText(loadPath, JsonConvert.SerializeObject(written));
		using Form1 form = new Form1();
		form.LoadTemplate(loadPath);
		form.SaveTemplate(savePath);
		// Comparing whole JSON strings catches any field, checkbox or worker cell that
		// LoadTemplate or SaveTemplate drops, changes or moves.
		Assert.Equal(JsonConvert.SerializeObject(written), JsonConvert.SerializeObject(JsonConvert.DeserializeObject<PayrollTemplate>(File.ReadAllText(savePath))));
	}
}
