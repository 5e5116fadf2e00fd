/*
 * Enables visual styles and sets controls to GDI-based text rendering; both calls must run before
 * any window is created.
 */
using System.Windows.Forms;

#nullable disable
namespace PrevailingWageApp;

internal static class ApplicationConfiguration
{
	public static void Initialize()
	{
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
	}
}
