// Stand-in for CODESOFT's LabelManager2 COM API, the label engine that hosts the Form Designer.
// Only what Plug.Connection calls. A label file is plain text, one variable a line: Name=DefaultValue.
// A print job is one line on standard output; the printer selection is a plain dialog; a preview is a white image.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LabelManager2
{
	public class Application
	{
		public bool Visible { get; set; }
		public string ActivePrinterName { get; set; } = "Default printer";
		public Documents Documents { get; } = new Documents();

		/// The engine's language setting, LABELMANAGER2_LANGUAGE (1 English, 2 French, 3 German ...).
		public int Language
		{
			get
			{
				int Lang;
				return int.TryParse(Environment.GetEnvironmentVariable("LABELMANAGER2_LANGUAGE"), out Lang) ? Lang : 1;
			}
		}

		public void Quit() { Visible = false; Documents.Clear(); }

		/// The printer selection dialog: returns true when a printer name was chosen.
		public bool ShowPrinterDialog()
		{
			Form Dlg = new Form { Text = "Select printer", Name = "PrinterDialog", FormBorderStyle = FormBorderStyle.FixedDialog, ClientSize = new Size(300, 70) };
			TextBox Printer = new TextBox { Name = "PrinterName", Text = ActivePrinterName, Bounds = new Rectangle(10, 10, 280, 20) };
			Button Ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(130, 40, 75, 23) };
			Button Cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(215, 40, 75, 23) };
			Dlg.Controls.AddRange(new Control[] { Printer, Ok, Cancel });
			Dlg.AcceptButton = Ok;
			Dlg.CancelButton = Cancel;
			if (Dlg.ShowDialog() != DialogResult.OK || Printer.Text.Trim().Length == 0)
				return false;
			ActivePrinterName = Printer.Text.Trim();
			return true;
		}
	}

	public class Documents : List<Document>
	{
		public Document Open(string FileName, bool ReadOnly)
		{
			Document Doc = new Document(this, FileName);
			Add(Doc);
			return Doc;
		}
	}

	public class Document
	{
		private Documents Owner;
		public string FullName { get; }
		public Variables Variables { get; } = new Variables();

		public Document(Documents Owner, string FileName)
		{
			this.Owner = Owner;
			FullName = FileName;
			foreach (string Line in File.ReadAllLines(FileName))
			{
				int Eq = Line.IndexOf('=');
				if (Line.Trim().Length > 0)
					Variables.Add(new Variable { Name = (Eq < 0 ? Line : Line.Substring(0, Eq)).Trim(), Value = Eq < 0 ? string.Empty : Line.Substring(Eq + 1) });
			}
		}

		public void PrintDocument(string Printer, int Quantity)
		{
			List<string> Values = new List<string>();
			foreach (Variable v in Variables)
				Values.Add(v.Name + "=" + v.Value);
			Console.Out.WriteLine("PRINT label=" + FullName + " printer=" + Printer + " quantity=" + Quantity + " variables: " + string.Join("; ", Values));
			Console.Out.Flush();
		}

		/// A plain white image with the variable values written on it.
		public Image GetPreview(int Width, int Height)
		{
			Bitmap Image = new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1));
			using (Graphics g = Graphics.FromImage(Image))
			{
				g.Clear(Color.White);
				float y = 2;
				foreach (Variable v in Variables)
				{
					g.DrawString(v.Name + ": " + v.Value, SystemFonts.DefaultFont, Brushes.Black, 2, y);
					y += SystemFonts.DefaultFont.GetHeight() + 2;
				}
			}
			return Image;
		}

		public void Close() { Owner.Remove(this); }
	}

	public class Variables : List<Variable>
	{
		public Variable Item(string Name) { return Find(v => v.Name == Name); }
	}

	public class Variable
	{
		public string Name { get; set; }
		public string Value { get; set; }
	}
}
