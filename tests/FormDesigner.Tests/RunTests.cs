/*
 * Runs a form built in code. NewForm writes a two-line label file, fills the active document with
 * variables and five controls, and switches to execution. After that, RunWindow finds the run
 * window and Press clicks its buttons while capturing console output. The tests check the run
 * window's layout and bindings, the choice of printer, the return to the designer, and how the
 * print quantity is resolved from a fixed number or a variable.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FormDataNameSpace;
using FormDescriptorNameSpace;
using Xunit;
using Action = FormDataNameSpace.Action;

namespace FormDesigner.Tests
{
	public class RunTests
	{
		/// <summary>
		/// A fixed temp path, so each test rewrites the same label file through NewForm.
		/// </summary>
		static readonly string Label = Path.Combine(Path.GetTempPath(), "RunTests.lab");

		/// A form with a field bound to Article, a variable grid, a preview, a printer button and a print button.
		static FormDocumentDescriptor NewForm(FormDesigner d, Parameter.ParameterType QuantityType, string Quantity, string PrintQty)
		{
			File.WriteAllLines(Label, new[] { "Article=", "PrintQty=1" });
			FormDocumentDescriptor Form = d._ActiveDocument.FormDescriptor;
			Form.FormWindowElement.FormWindow.Title = "Run";
			Form.FormWindowElement.FormWindow.Size = new Size(420, 260);
			Form.FormDatas.AttachedLabel.Value = Label;
			Form.FormDatas.Variables.Add(new Variable { Name = "Article", Value = "A1" });
			Form.FormDatas.Variables.Add(new Variable { Name = "PrintQty", Value = PrintQty });
			Add(Form, ControlType.TextBox, "ArticleText", new VariableContents { VariableName = "Article" });
			FormControlElement Grid = Add(Form, ControlType.DataGrid, "Grid", new FixedContents { Text = "Variables" });
			((FormDataGrid)Grid.FormControl).Datas.Type = TableDatas.TypeDatas.Variables;
			// ZOrder 1 is what puts the grid ahead of the other controls in the run window's
			// Controls order.
			Grid.ZOrder = 1;
			Add(Form, ControlType.WebPicture, "Preview", new FixedContents());
			Action Print = new Action { Name = "Print" };
			Print.CreateDefaultParameters();
			// The first parameter of the Print action is the quantity: either a fixed number, or
			// the name of a variable whose value is read when printing.
			Print.Parameters[0].Type = QuantityType;
			Print.Parameters[0].Value = Quantity;
			((FormButton)Add(Form, ControlType.Button, "SelectPrinterButton", new FixedContents { Text = "Printer" }).FormControl).Actions.Add(new Action { Name = "ShowSelectPrinterDialog" });
			((FormButton)Add(Form, ControlType.Button, "PrintButton", new FixedContents { Text = "Print" }).FormControl).Actions.Add(Print);
			Designer.Click(d, "menuItemViewExecution");
			return Form;
		}

		static FormControlElement Add(FormDocumentDescriptor Form, ControlType Type, string Name, object Contents)
		{
			FormControlElement e = new FormControlElement { Name = Name };
			e.SetFormControlType(Type);
			// FixedContents gives the Fixed type and anything else gives Variable.
			e.Contents.Type = Contents is FixedContents ? FormDescriptorNameSpace.Contents.TypeContents.Fixed : FormDescriptorNameSpace.Contents.TypeContents.Variable;
			e.Contents.Value = Contents;
			// Elements stack 30 pixels apart from Y 10, counted from the elements already in the
			// form, so the first lands at 10 and the next at 40.
			e.FormControl.Location = new Point(10, 10 + 30 * Form.FormWindowElement.FormControlElements.Count);
			Form.FormWindowElement.FormControlElements.Add(e);
			return e;
		}

		/// <summary>
		/// Returns the only MDI child that is not the document view.
		/// </summary>
		static Form RunWindow(FormDesigner d) { return d.MdiChildren.Single(f => !(f is FormDocumentView)); }
		static Control Find(FormDesigner d, string Name) { return Designer.All(RunWindow(d)).Single(c => c.Name == Name); }

		/// Presses a button of the run window and returns what the label engine printed.
		static string Press(FormDesigner d, string Button)
		{
			TextWriter Old = Console.Out;
			StringWriter Out = new StringWriter();
			// Console output is captured only around the click and DoEvents, and it is restored in
			// finally even if the click throws.
			Console.SetOut(Out);
			try { ((Button)Find(d, Button)).PerformClick(); Application.DoEvents(); }
			finally { Console.SetOut(Old); }
			return Out.ToString().Trim();
		}

		[Fact]
		public void RunningAFormShowsItsControlsBoundToTheVariablesAndPrintsWhatIsTyped()
		{
			FormDesigner d = Designer.Open();
			Point ViewPlace = d._ActiveDocument.View.Location;
			NewForm(d, Parameter.ParameterType.Variable, "PrintQty", "2");
			Form Run = RunWindow(d);
			Assert.False(d._ActiveDocument.View.Visible);
			// The run window takes the view's place, the form's title and its client size, while
			// the view itself is hidden.
			Assert.Equal(new object[] { "Run", ViewPlace, new Size(420, 260) }, new object[] { Run.Text, Run.Location, Run.ClientSize });
			Assert.Equal(new[] { "ArticleText", "Grid", "Preview", "SelectPrinterButton", "PrintButton" }, Run.Controls.Cast<Control>().OrderBy(c => c.TabIndex).Select(c => c.Name));
			// The Controls order puts the grid first, then the other controls in the reverse of
			// the order they were added.
			Assert.Equal(new[] { "Grid", "PrintButton", "SelectPrinterButton", "Preview", "ArticleText" }, Run.Controls.Cast<Control>().Select(c => c.Name));
			Assert.Equal("A1", Find(d, "ArticleText").Text);
			DataTable Grid = (DataTable)((DataGrid)Find(d, "Grid")).DataSource;
			Assert.Equal(new[] { "Article=A1", "PrintQty=2" }, Grid.Rows.Cast<DataRow>().Select(r => r[0] + "=" + r[1]));
			Image Before = ((PictureBox)Find(d, "Preview")).Image;
			Assert.NotNull(Before);
			Find(d, "ArticleText").Text = "B2";
			// Typing in the bound text box redraws the preview and updates the Article row of the
			// grid.
			Assert.NotSame(Before, ((PictureBox)Find(d, "Preview")).Image);
			Assert.Equal("B2", Grid.Rows[0][1]);
			Grid.Rows[1][1] = "3";
			// The quantity comes from the PrintQty variable just edited in the grid, which is now
			// 3.
			Assert.Equal("PRINT label=" + Label + " printer=Default printer quantity=3 variables: Article=B2; PrintQty=3", Press(d, "PrintButton"));
			d.Dispose();
		}

		[Fact]
		public void AfterChoosingAPrinterPrintsGoToIt()
		{
			FormDesigner d = Designer.Open();
			NewForm(d, Parameter.ParameterType.Fixed, "1", "1");
			Designer.Answer(f => { if (f.Name != "PrinterDialog") return false; Designer.All(f).Single(c => c.Name == "PrinterName").Text = "Zebra 2"; return Designer.Press(f, "OK"); });
			// Choosing a printer prints nothing, and the next print goes to the printer name typed
			// into the dialog.
			Assert.Equal("", Press(d, "SelectPrinterButton"));
			Assert.Contains(" printer=Zebra 2 quantity=1 ", Press(d, "PrintButton"));
			d.Dispose();
		}

		[Fact]
		public void BackToTheDesignerClosesTheRunWindowShowsTheViewAndHidesTheEngine()
		{
			FormDesigner d = Designer.Open();
			NewForm(d, Parameter.ParameterType.Fixed, "1", "1");
			// Shows the engine's application through reflection, so the test can check that
			// returning to the designer hides it again.
			d.Connection.GetType().GetMethod("ShowApp").Invoke(d.Connection, new object[] { true });
			Designer.Click(d, "menuItemViewDesigner");
			Assert.Equal(new Form[] { d._ActiveDocument.View }, d.MdiChildren);
			Assert.True(d._ActiveDocument.View.Visible);
			Assert.False(((LabelManager2.Application)Designer.Get(d.Connection, "App")).Visible);
			d.Dispose();
		}

		[Theory]
		[InlineData(Parameter.ParameterType.Fixed, "4", "x", "quantity=4")]
		[InlineData(Parameter.ParameterType.Variable, "PrintQty", "5", "quantity=5")]
		[InlineData(Parameter.ParameterType.Fixed, "0", "5", null)]
		[InlineData(Parameter.ParameterType.Variable, "PrintQty", "1.5", null)]
		[InlineData(Parameter.ParameterType.Variable, "Missing", "5", null)]
		public void TheQuantityIsTheFixedNumberOrTheVariableAndABadOnePrintsNothing(Parameter.ParameterType Type, string Quantity, string PrintQty, string Expected)
		{
			FormDesigner d = Designer.Open();
			NewForm(d, Type, Quantity, PrintQty);
			string Message = null;
			// The message box is answered only in the cases where a refusal is expected.
			if (Expected == null)
				Designer.Answer(f => { Message = (string)Designer.Get(f, "msgbox_text"); return Designer.Press(f, "OK"); });
			string Printed = Press(d, "PrintButton");
			if (Expected == null)
				Assert.Equal(new[] { "", "is not a whole number above zero: nothing was printed." }, new[] { Printed, Message.Substring(Message.IndexOf(" is ") + 1) });
			else
				Assert.Contains(" " + Expected + " ", Printed);
			d.Dispose();
		}
	}
}
