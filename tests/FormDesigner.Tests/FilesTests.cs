/*
 * Exercises file commands end to end: save, open, recent files, drag and drop, start-up arguments,
 * the close prompt and persisted settings. Each test opens and disposes its own designer. Modal
 * dialogs are answered by Designer.Answer, whose timer polls open forms until a callback returns
 * true. Settings files in the shared application-data folder are deleted before and after the
 * tests that write them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FormDataNameSpace;
using FormDescriptorNameSpace;
using Xunit;

namespace FormDesigner.Tests
{
	public class FilesTests
	{
		static string Settings = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\OBTETRA\\";

		/// <summary>
		/// A new GUID-named folder per file lets tests reuse names like a.xmf without clashing.
		/// </summary>
		static string NewFile(string Name) { return Path.Combine(Directory.CreateDirectory(Path.GetTempPath() + Guid.NewGuid()).FullName, Name); }

		/// Puts a button with an action, a red label and a text box showing a variable on the active form.
		static FormDocument Fill(FormDesigner d)
		{
			FormDocument Doc = d._ActiveDocument;
			FormDocumentDescriptor Form = Doc.FormDescriptor;
			Form.FormDatas.Variables.Add(new Variable { Name = "Qty", Value = "3" });
			Form.FormDatas.AttachedLabel.Value = "box.lab";
			FormControlElementCollection e = Form.FormWindowElement.FormControlElements;
			foreach (ControlType Type in new[] { ControlType.Button, ControlType.Label, ControlType.TextBox })
			{
				FormControlElement Element = new FormControlElement { Name = Type + "1" };
				Element.SetFormControlType(Type);
				// The y position is 30 times the count before adding, so the elements sit at y 0,
				// 30 and 60.
				Element.FormControl.Location = new Point(10, 30 * e.Count);
				e.Add(Element);
			}
			((FormButton)e[0].FormControl).Actions.Add(new FormDataNameSpace.Action { Name = "Print", Parameters = { new Parameter { Name = "Quantity", Value = "Qty" } } });
			e[1].FormControl.BackColor.SetColor(Color.Red);
			e[2].Contents.Type = Contents.TypeContents.Variable;
			((VariableContents)e[2].Contents.Value).VariableName = "Qty";
			// Rebuilds the view's controls from the edited descriptor, then records a save point.
			// The form still counts as modified afterwards, as the close-prompt test relies on.
			Doc.View.Initialize();
			Doc.SavePoint();
			return Doc;
		}

		/// Answers Mono's open or save dialog with a file name.
		static bool FileDialog(Form f, string FileName, string Button)
		{
			// The file name box is found as the editable combo box. Returning false when it or the
			// button is missing keeps Answer polling on later ticks.
			ComboBox Name = Designer.All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
			if (Name != null)
				Name.Text = FileName;
			return Name != null && Designer.Press(f, Button);
		}

		static string Xml(FormDocument Doc)
		{
			StringWriter w = new StringWriter();
			// Serializing both descriptors compares whole forms value by value.
			new System.Xml.Serialization.XmlSerializer(typeof(FormDocumentDescriptor)).Serialize(w, Doc.FormDescriptor);
			return w.ToString();
		}

		static string Save(FormDesigner d, string Name)
		{
			string FileName = NewFile(Name);
			Designer.Call(d, "SaveDocument", FileName);
			return FileName;
		}

		[Fact]
		public void SaveAsThenOpenGivesBackTheSameForm()
		{
			FormDesigner d = Designer.Open();
			FormDocument Doc = Fill(d);
			string FileName = NewFile("order");
			// The name has no extension; the saved file gets .xmf added, as the status text and
			// the later open show.
			Designer.Answer(f => FileDialog(f, FileName, "Save"));
			Designer.Click(d, "menuItemSaveFormAs");
			Assert.False(Doc.IsModified);
			Assert.Equal("order.xmf", ((StatusBar)Designer.Get(d, "statusBar")).Panels[0].Text);
			Doc.View.Close();
			Designer.Answer(f => FileDialog(f, FileName + ".xmf", "Open"));
			Designer.Click(d, "menuItemOpenForm");
			FormDocument Opened = d._ActiveDocument;
			Assert.False(Opened.IsModified);
			Assert.Equal(Xml(Doc), Xml(Opened));
			FormControlElementCollection e = Opened.FormDescriptor.FormWindowElement.FormControlElements;
			Assert.Equal("Qty", ((FormButton)e[0].FormControl).Actions[0].Parameters[0].Value);
			Assert.Equal(Color.Red.ToArgb(), e[1].FormControl.BackColor.GetColor().ToArgb());
			Assert.Equal("box.lab", Opened.FormDescriptor.FormDatas.AttachedLabel.Value);
			// The view holds controls in reverse order of the elements, and the text box shows the
			// value 3 of the variable Qty.
			Assert.Equal(new[] { "TextBox1", "Label1", "Button1" }, Opened.View.Controls.Cast<Control>().Select(c => c.Name));
			Assert.Equal("3", Opened.View.Controls[0].Text);
			d.Dispose();
		}

		[Fact]
		public void RecentFilesListFilesNewestFirstAndOpenThem()
		{
			FormDesigner d = Designer.Open();
			string a = Save(d, "a.xmf"), b = Save(d, "b.xmf");
			Designer.Call(d, "SaveDocument", a);
			d._ActiveDocument.View.Close();
			MenuItem Recent = (MenuItem)Designer.Get(d, "menuItemRecentFiles");
			Designer.Call(d, "menuItemRecentFiles_Popup", Recent, EventArgs.Empty);
			// Saving a again moves it to the front without a second entry, so the list starts a
			// then b.
			Assert.Equal(new[] { a, b }, Recent.MenuItems.Cast<MenuItem>().Take(2).Select(m => m.Text));
			Assert.Single(Recent.MenuItems.Cast<MenuItem>(), m => m.Text == a);
			Recent.MenuItems[1].PerformClick();
			Assert.Equal(b, d._ActiveDocument.FileName);
			DesignerSettings s = (DesignerSettings)Designer.Get(d, "DesignerSettings");
			for (int i = 0; i < 20; i++)
				s.InsertRecentFiles("f" + i);
			// Twenty insertions leave the list between 4 and 10 entries.
			Assert.InRange(s.RecentFiles.Count, 4, 10);
			d.Dispose();
		}

		[Fact]
		public void DroppedFilesOpen()
		{
			FormDesigner d = Designer.Open();
			Fill(d);
			string a = Save(d, "a.xmf"), b = Save(d, "b.xmf");
			d._ActiveDocument.View.Close();
			Designer.Call(d, "OnDragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { a, b }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
			// Sorted by file name because the order of the MDI children is not relied on.
			Assert.Equal(new[] { a, b }, d.MdiChildren.Select(v => ((FormDocumentView)v).Document.FileName).OrderBy(n => Path.GetFileName(n)));
			Assert.All(d.MdiChildren, v => Assert.Equal(3, v.Controls.Count));
			d.Dispose();
		}

		[Fact]
		public void AFileGivenAtStartOpens()
		{
			FormDesigner d = Designer.Open();
			Fill(d).FormDescriptor.FormDatas.AttachedLabel.Value = NewFile("shop.lab");
			// Written in the label format Name=Value, so opening the form loads Lot with the value
			// L7 from the attached label.
			File.WriteAllText(d._ActiveDocument.FormDescriptor.FormDatas.AttachedLabel.Value, "Lot=L7");
			string FileName = Save(d, "start.xmf");
			d.Dispose();
			// Clears the static designer reference left by the disposed instance before opening a
			// new one.
			SharedDatas.FormDesigner = null;
			d = Designer.Open(FileName);
			Assert.Equal(FileName, ((FormDocumentView)d.MdiChildren.Single()).Document.FileName);
			Assert.Equal(3, d.MdiChildren[0].Controls.Count);
			Assert.Equal("L7", d._ActiveDocument.FormDescriptor.FormDatas.Variables["Lot"].Value);
			d.Dispose();
		}

		[Fact]
		public void OpeningAnOpenFileActivatesItsView()
		{
			FormDesigner d = Designer.Open();
			string FileName = Save(d, "open.xmf");
			Form View = d.ActiveMdiChild;
			Designer.Click(d, "menuItemEmptyForm");
			// Opening a file that is already open adds no view and activates its existing one.
			d.OpenDocument(FileName);
			Assert.Equal(2, d.MdiChildren.Length);
			Assert.Same(View, d.ActiveMdiChild);
			FormDocumentView Other = (FormDocumentView)d.MdiChildren.Single(v => v != View);
			Designer.Call(Other, "OnActivated", EventArgs.Empty);
			Assert.Same(Other.Document, d._ActiveDocument);
			d.Dispose();
		}

		[Theory, InlineData("Yes"), InlineData("No"), InlineData("Cancel")]
		public void ClosingAModifiedFormAsksToSave(string Answer)
		{
			FormDesigner d = Designer.Open();
			FormDocument Doc = Fill(d);
			string FileName = NewFile("asked"), Asked = null;
			// The message text is read from the message box's private field before the answer is
			// pressed. For Yes, a second Answer handles the save dialog.
			Designer.Answer(f => { Asked = (string)Designer.Get(f, "msgbox_text"); return Designer.Press(f, Answer); });
			if (Answer == "Yes")
				Designer.Answer(f => FileDialog(f, FileName, "Save"));
			Doc.View.Close();
			Assert.Equal("The form has been modified. Do you want to save it?", Asked);
			// Yes saves and closes, No closes without saving, and Cancel keeps the view and the
			// active document.
			Assert.Equal(Answer == "Yes", File.Exists(FileName + ".xmf"));
			Assert.Equal(Answer == "Cancel", d.MdiChildren.Contains(Doc.View));
			Assert.Equal(Answer != "Yes", Doc.IsModified);
			Assert.Equal(Answer == "Cancel", d._ActiveDocument != null);
			d.Dispose();
		}

		[Fact]
		public void SettingsAreKeptForTheNextStart()
		{
			File.Delete(Settings + "FormDesigner.settings.xml");
			FormDesigner d = Designer.Open();
			d.Bounds = new Rectangle(30, 40, 900, 700);
			d.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
			d.ToolBox.SetMaxWidth(200);
			d.ToolBox.HostDock = DockStyle.Right;
			string FileName = Save(d, "kept.xmf");
			// Close, not Dispose, stores bounds, font, toolbox width and dock, and the recent file
			// for the next designer.
			d.Close();
			FormDesigner e = Designer.Open();
			Assert.Equal(new Rectangle(30, 40, 900, 700), e.Bounds);
			Assert.True(e.Font.Bold);
			Assert.Equal(200, e.ToolBox.GetMaxWidth());
			Assert.Equal(DockStyle.Right, e.ToolBox.HostDock);
			Assert.Equal(FileName, ((DesignerSettings)Designer.Get(e, "DesignerSettings")).RecentFiles[0]);
			e.Dispose();
			d.Dispose();
			File.Delete(Settings + "FormDesigner.settings.xml");
		}

		[Fact]
		public void FoldersAreSavedAndTheFileDialogsStartInTheDocumentFolder()
		{
			// The static cache of folder settings is cleared so the next read reloads them from
			// disk.
			FieldInfo Loaded = typeof(FormDatas).GetField("formSettings", BindingFlags.Static | BindingFlags.NonPublic);
			File.Delete(Settings + "FormSettings.xml");
			Loaded.SetValue(null, null);
			string Folder = Path.GetDirectoryName(NewFile("x")), Shown = null;
			FormDesigner d = Designer.Open();
			Designer.Answer(f => { Designer.All(f).OfType<TextBox>().Single().Text = Folder; return Designer.Press(f, "OK"); });
			Designer.Click(d, "menuItemFolders");
			Loaded.SetValue(null, null);
			Assert.Equal(Folder, FormDatas.FormSettings.DefaultFolders["Document"].Path);
			Designer.Answer(f => { Shown = Designer.All(f).First(c => c.GetType().Name == "DirComboBox").Text; return Designer.Press(f, "Cancel"); });
			Designer.Click(d, "menuItemOpenForm");
			// The open dialog starts in the saved document folder, shown by its last folder name.
			Assert.Equal(Path.GetFileName(Folder), Shown);
			d.Dispose();
			File.Delete(Settings + "FormSettings.xml");
			Loaded.SetValue(null, null);
		}
	}
}
