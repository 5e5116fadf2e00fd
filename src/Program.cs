/*
 * Starts the WinForms app with Form1 as the main window.
 */
using System;
using System.Windows.Forms;

namespace PrevailingWageApp;

internal static class Program
{
	[STAThread]
	private static void Main()
	{
		ApplicationConfiguration.Initialize();
		Application.Run(new Form1());
	}
}
