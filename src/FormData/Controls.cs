/*
 * Describes a control on a designed form as serializable data and maps it to a WinForms control.
 * Create chooses a subclass, a default size and colors from the control type. CreateControl builds
 * the matching WinForms control, and UpdateControl copies position, size, colors, font and the
 * element's text into it. UpdateFormControlWithControl reads only location and size back from the
 * control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using FormDataNameSpace;
using PropertyDescriptorNameSpace;

namespace FormDescriptorNameSpace
{
	/// <summary>
	/// Each subclass must be listed here so that XmlSerializer can read and write it through a
	/// FormControl reference.
	/// </summary>
	[XmlInclude(typeof(FormLabel)), XmlInclude(typeof(FormButton)), XmlInclude(typeof(FormDataGrid))]
	[TypeConverter(typeof(FormControlConverter))]
	public class FormControl
	{
		/// <summary>
		/// Hidden from the property grid; it picks the WinForms control in CreateControl and the
		/// defaults in Create.
		/// </summary>
		[Browsable(false)] public ControlType Type { get; set; }
		[PropertyOrder(1)] public Point Location { get; set; }
		[PropertyOrder(2)] public Size Size { get; set; } = new Size(100, 23);
		[PropertyOrder(3)] public ColorSettings BackColor { get; set; } = new ColorSettings(SystemColors.Control);
		[PropertyOrder(4)] public ColorSettings ForeColor { get; set; } = new ColorSettings(SystemColors.ControlText);
		[PropertyOrder(5)] public FontSettings FormFont { get; set; } = new FontSettings();

		/// <summary>
		/// Defaults are set in passes: the first switch picks the class and its size, the second
		/// adjusts by type. Example: a ListBox gets the Window back color from the second switch
		/// and 120 by 95 from the last check, while a plain TextBox keeps 100 by 23.
		/// </summary>
		public static FormControl Create(ControlType Type)
		{
			FormControl fc;
			switch (Type)
			{
				case ControlType.Label: case ControlType.LinkLabel: fc = new FormLabel(); break;
				case ControlType.Button: fc = new FormButton(); fc.Size = new Size(75, 23); break;
				case ControlType.DataGrid: case ControlType.DatabaseField: case ControlType.Vargrid: fc = new FormDataGrid(); fc.Size = new Size(240, 150); break;
				default: fc = new FormControl(); break;
			}
			fc.Type = Type;
			switch (Type)
			{
				case ControlType.TextBox: case ControlType.Datafield: case ControlType.ListBox: fc.BackColor.SetColor(SystemColors.Window); break;
				case ControlType.ComboBox: fc.Size = new Size(121, 21); fc.BackColor.SetColor(SystemColors.Window); break;
				case ControlType.GroupBox: fc.Size = new Size(200, 100); break;
				case ControlType.PictureBox: case ControlType.WebPicture: case ControlType.Preview: case ControlType.TypeBarCode: case ControlType.TypeLabelObject: fc.Size = new Size(100, 100); break;
			}
			if (Type == ControlType.ListBox)
				fc.Size = new Size(120, 95);
			return fc;
		}

		/// The WinForms control of this type.
		public Control CreateControl()
		{
			switch (Type)
			{
				case ControlType.Label: return new System.Windows.Forms.Label();
				case ControlType.LinkLabel: return new LinkLabel();
				case ControlType.Button: return new System.Windows.Forms.Button();
				case ControlType.TextBox: case ControlType.Datafield: return new System.Windows.Forms.TextBox();
				case ControlType.CheckBox: return new System.Windows.Forms.CheckBox();
				case ControlType.GroupBox: return new System.Windows.Forms.GroupBox();
				case ControlType.ListBox: return new System.Windows.Forms.ListBox();
				case ControlType.ComboBox: return new System.Windows.Forms.ComboBox();
				case ControlType.DataGrid: case ControlType.DatabaseField: case ControlType.Vargrid: return new System.Windows.Forms.DataGrid();
				// Any type not listed above, such as pictures, previews and bar codes, becomes a
				// PictureBox.
				default: return new System.Windows.Forms.PictureBox();
			}
		}

		public virtual void UpdateControl(Control Control, FormControlElement Element, FormDocumentDescriptor Form)
		{
			Control.Name = Element.Name;
			Control.Location = Location;
			Control.Size = Size;
			Control.BackColor = BackColor.GetColor();
			Control.ForeColor = ForeColor.GetColor();
			Control.Font = FormFont.GetFont();
			// The text comes from the element's contents, resolved against the whole form.
			string Text = Element.Contents.GetText(Form);
			// A list box shows the text as its single item, and a picture box gets no text.
			if (Control is ListBox)
			{
				((ListBox)Control).Items.Clear();
				((ListBox)Control).Items.Add(Text);
			}
			else if (!(Control is PictureBox))
				Control.Text = Text;
		}

		public void UpdateFormControlWithControl(FormDocumentDescriptor Form, Control Control)
		{
			Location = Control.Location;
			Size = Control.Size;
		}

		public override string ToString() { return Type.ToString(); }
	}

	public class FormLabel : FormControl
	{
		[PropertyOrder(6)] public ContentAlignment TextAlignment { get; set; } = ContentAlignment.TopLeft;

		public override void UpdateControl(Control Control, FormControlElement Element, FormDocumentDescriptor Form)
		{
			// Runs the base first so the common properties are set. FormLabel serves both Label
			// and LinkLabel, and both WinForms controls derive from Label, so the cast holds.
			base.UpdateControl(Control, Element, Form);
			((System.Windows.Forms.Label)Control).TextAlign = TextAlignment;
		}
	}

	public class FormButton : FormControl
	{
		[PropertyOrder(6)] public ActionCollection Actions { get; set; } = new ActionCollection();
	}
}
