using System;

namespace ComHost
{
	/// Does the label engine's part with the COM class FormDesigner.Application (Connect is Windows-only and not called).
	static class Program
	{
		static void Main()
		{
			FormDesigner.Application App = new FormDesigner.Application();
			App.Language = 2;
			Console.WriteLine("Language: " + App.Language);
			Console.WriteLine("DisplayName: " + App.DisplayName());
			Console.WriteLine("Icon handle: " + (App.GetIcon(true) != 0 ? "yes" : "no"));
		}
	}
}
