/*
 * Checks the variables dialog and the predefined form wizard by filling their controls from
 * Designer.Answer callbacks, finding them by name with Find and Select. Form seeds the active
 * document with Name=Value variables, and Names writes them back in the same form, so results
 * compare as single strings. A counter on the descriptor's Changed event shows whether OK
 * committed the edits once or Cancel committed nothing.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Dravenex.Windows.Forms;
using FormDataNameSpace;
using FormDescriptorNameSpace;
using FormDesigner.Dialogs;
using Xunit;

namespace FormDesigner.Tests
{
	public class VariablesTests
	{
		static T Find<T>(Control f, string Name) where T : Control { return Designer.All(f).OfType<T>().First(c => c.Name == Name); }

		static void Select(Form f, int Index)
		{
			ListView List = Find<ListView>(f, "listVariables");
			// Clearing first leaves exactly one item selected, the one at Index.
			List.SelectedItems.Clear();
			List.Items[Index].Selected = true;
		}

		static FormDocumentDescriptor Form(FormDesigner d, params string[] Variables)
		{
			FormDocumentDescriptor Desc = d._ActiveDocument.FormDescriptor;
			foreach (string v in Variables)
				Desc.FormDatas.Variables.Add(new Variable { Name = v.Split('=')[0], Value = v.Split('=')[1] });
			return Desc;
		}

		static string Names(VariableCollection Variables) { return string.Join(";", Variables.Cast<Variable>().Select(v => v.Name + "=" + v.Value)); }

		[Fact]
		public void VariablesDialogAddsRenamesEditsAndRemovesOnOk()
		{
			FormDesigner d = Designer.Open();
			FormDocumentDescriptor Desc = Form(d, "Product=Apple", "Weight=100 g");
			int Changes = 0;
			Desc.Changed += delegate { Changes++; };
			Designer.Answer(f =>
			{
				if (!(f is VariablesDlg)) return false;
				Select(f, 0);
				Find<TextBox>(f, "textName").Text = "Fruit";
				Find<TextBox>(f, "textValue").Text = "Pear";
				// Edits to the first item are kept when the selection moves to the second item,
				// which is then removed.
				Select(f, 1);
				Designer.Press(f, "Remove");
				// Add gives the new variable the default name Variable1.
				Designer.Press(f, "Add");
				Find<TextBox>(f, "textValue").Text = "7";
				return Designer.Press(f, "OK");
			});
			Designer.Click(d, "menuItemVariables");
			Assert.Equal("Fruit=Pear;Variable1=7", Names(Desc.FormDatas.Variables));
			// All the edits are committed together on OK, which raises Changed only once.
			Assert.Equal(1, Changes);
			d.Dispose();
		}

		[Fact]
		public void AnEmptyOrDuplicateNameIsRefusedThenCancelKeepsTheVariables()
		{
			FormDesigner d = Designer.Open();
			FormDocumentDescriptor Desc = Form(d, "Product=Apple", "Weight=1");
			int Changes = 0;
			Desc.Changed += delegate { Changes++; };
			string Messages = "";
			bool bDone = false, bStillOpen = true;
			Designer.Answer(f =>
			{
				// bDone makes the callback act on the first variables dialog only.
				if (bDone || !(f is VariablesDlg)) return false;
				bDone = true;
				foreach (string Name in new[] { " ", "Product" })
				{
					Select(f, 1);
					Find<TextBox>(f, "textName").Text = Name;
					// Each refusal opens a message box over the dialog, and this nested answer
					// records its text and dismisses it.
					Designer.Answer(m => m != f && (Messages += Designer.Get(m, "msgbox_text") + "|") != null && Designer.Press(m, "OK"));
					Designer.Press(f, "OK");
					// After each refusal the dialog must still be open and have no result.
					bStillOpen &= f.Visible && f.DialogResult == DialogResult.None;
				}
				return Designer.Press(f, "Cancel");
			});
			Designer.Click(d, "menuItemVariables");
			// A blank name counts as empty, and a name that is already in use is refused as a
			// duplicate.
			Assert.Equal("A variable needs a name.|The name Product is given to two variables.|", Messages);
			Assert.True(bStillOpen);
			Assert.Equal("Product=Apple;Weight=1", Names(Desc.FormDatas.Variables));
			Assert.Equal(0, Changes);
			d.Dispose();
		}

		[Theory]
		[InlineData(false, true)]
		[InlineData(true, false)]
		public void PredefinedFormWizardBuildsTheChosenForm(bool bGrid, bool bOptions)
		{
			// A unique file name keeps repeated runs from sharing one label file.
			string Label = Path.Combine(Path.GetTempPath(), "fruit" + Guid.NewGuid().ToString("N") + ".lab");
			File.WriteAllText(Label, "Product=Apple\nWeight=100 g\nPrice=1.20\nBatch=A1\n");
			FormDesigner d = Designer.Open();
			bool bFinishWithoutLabel = true;
			Designer.Answer(f =>
			{
				if (!(f is FormForUserControl)) return false;
				bFinishWithoutLabel = Designer.All(f).OfType<Button>().First(b => b.Text == "Finish").Enabled;
				Find<TextBox>(f, "textLabel").Text = Label;
				Find<TextBox>(f, "textFormName").Text = "Fruit";
				// Unchecks Price, the third variable, leaving Product, Weight and Batch.
				Find<CheckedListBox>(f, "listVariables").SetItemChecked(2, false);
				Find<RadioButton>(f, bGrid ? "radioGrid" : "radioVertical").Checked = true;
				foreach (string c in new[] { "checkPrinter", "checkQuantity", "checkPreview" })
					Find<CheckBox>(f, c).Checked = bOptions;
				return Designer.Press(f, "Finish");
			});
			Designer.Click(d, "menuItemPredefinedForm");
			FormDocumentDescriptor Desc = d._ActiveDocument.FormDescriptor;
			FormControlElement[] Elements = Desc.FormWindowElement.FormControlElements.Cast<FormControlElement>().ToArray();
			string[] Names = Elements.Select(e => e.Name).ToArray();
			// Finish must stay disabled until a label is given.
			Assert.False(bFinishWithoutLabel);
			Assert.Equal("Fruit", Desc.FormWindowElement.FormWindow.Title);
			Assert.Equal(Label, Desc.FormDatas.AttachedLabel.Value);
			Assert.Equal(bOptions, Names.Contains("SelectPrinterButton"));
			Assert.Equal(bOptions, Names.Contains("QuantityPrintText"));
			Assert.Equal(bOptions, Names.Contains("Preview"));
			Parameter Quantity = ((FormButton)Elements.First(e => e.Name == "PrintButton").FormControl).Actions[0].Parameters[0];
			// With the options, the print quantity is bound to the PrintQty variable. Without them
			// it is the fixed number 1.
			Assert.Equal(bOptions ? "Variable PrintQty" : "Fixed 1", Quantity.Type + " " + Quantity.Value);
			if (!bGrid)
			{
				Assert.Equal(new[] { "Product Text", "Weight Text", "Batch Text" }, Names.Where(n => n.EndsWith(" Text")));
				Assert.Equal("100 g", Elements.First(e => e.Name == "Weight Text").Control.Text);
			}
			else
			{
				// Round-trips the descriptor through XmlSerializer, so the grid's columns are read
				// back from the saved form.
				XmlSerializer Xml = new XmlSerializer(typeof(FormDocumentDescriptor));
				StringWriter Saved = new StringWriter();
				Xml.Serialize(Saved, Desc);
				Desc = (FormDocumentDescriptor)Xml.Deserialize(new StringReader(Saved.ToString()));
				Table Grid = ((FormDataGrid)Desc.FormWindowElement.FormControlElements[1].FormControl).Datas.Table;
				Assert.Equal("Product Weight Batch", string.Join(" ", Grid.Columns[0].Items.Cast<InputColumnItem>().Select(i => ((FixedContents)i.Contents.Value).Text)));
				Assert.Equal("Product Weight Batch", string.Join(" ", Grid.Columns[1].Items.Cast<InputColumnItem>().Select(i => ((VariableContents)i.Contents.Value).VariableName)));
				// The live grid, element 1, shows one row for each kept variable, which makes
				// three.
				Assert.Equal(3, ((DataView)((DataGrid)Elements[1].Control).DataSource).Count);
			}
			d.Dispose();
			File.Delete(Label);
		}
	}
}
