using System;
using System.Drawing;
using FormDataNameSpace;
using FormDescriptorNameSpace;
using Action = FormDataNameSpace.Action;

namespace Plug
{
	/// The designer's link to the label engine; the designer calls it through reflection.
	public class Connection
	{
		private LabelManager2.Application App = new LabelManager2.Application();

		public bool IsConnected() { return App != null; }
		public int GetLanguage() { return App.Language; }
		public void Quit() { App.Quit(); }
		public void ShowApp(bool bShow) { App.Visible = bShow; }

		/// The variables of a label file, with their default values.
		public VariableCollection GetLabelVariables(string LabelFile)
		{
			VariableCollection Result = new VariableCollection();
			LabelManager2.Document Doc = App.Documents.Open(LabelFile, true);
			foreach (LabelManager2.Variable v in Doc.Variables)
				Result.Add(new Variable { Name = v.Name, Value = v.Value });
			Doc.Close();
			return Result;
		}

		/// Prints a label with the given variable values on the selected printer.
		public void PrintLabel(string LabelFile, VariableCollection Variables, int Quantity)
		{
			LabelManager2.Document Doc = Open(LabelFile, Variables);
			try { Doc.PrintDocument(App.ActivePrinterName, Quantity); }
			finally { Doc.Close(); }
		}

		public bool SelectPrinter() { return App.ShowPrinterDialog(); }

		public Image GetLabelPreview(string LabelFile, VariableCollection Variables, int Width, int Height)
		{
			LabelManager2.Document Doc = Open(LabelFile, Variables);
			Image Preview = Doc.GetPreview(Width, Height);
			Doc.Close();
			return Preview;
		}

		private LabelManager2.Document Open(string LabelFile, VariableCollection Variables)
		{
			LabelManager2.Document Doc = App.Documents.Open(LabelFile, true);
			foreach (LabelManager2.Variable v in Doc.Variables)
				if (Variables[v.Name] != null)
					v.Value = Variables[v.Name].Value;
			return Doc;
		}
	}

	public class FormPreferences
	{
		public ActionCollection AvailableActions { get; } = new ActionCollection();

		public FormPreferences()
		{
			Action Print = new Action { Name = "Print" };
			Print.Parameters.Add(new Parameter { Name = "Quantity", Type = Parameter.ParameterType.Fixed, Value = "1" });
			AvailableActions.Add(Print);
			AvailableActions.Add(new Action { Name = "ShowSelectPrinterDialog" });
		}
	}
}
