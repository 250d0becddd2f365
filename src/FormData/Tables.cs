using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using PropertyDescriptorNameSpace;

namespace FormDescriptorNameSpace
{
	public class FormDataGrid : FormControl
	{
		[PropertyOrder(6)] public ColorSettings CaptionBackColor { get; set; } = new ColorSettings(SystemColors.ActiveCaption);
		[PropertyOrder(7)] public ColorSettings CaptionForeColor { get; set; } = new ColorSettings(SystemColors.ActiveCaptionText);
		[PropertyOrder(8)] public ColorSettings HeaderBackColor { get; set; } = new ColorSettings(SystemColors.Control);
		[PropertyOrder(9)] public ColorSettings HeaderForeColor { get; set; } = new ColorSettings(SystemColors.ControlText);
		[PropertyOrder(10)] public ColorSettings SelectionBackColor { get; set; } = new ColorSettings(SystemColors.ActiveCaption);
		[PropertyOrder(11)] public ColorSettings SelectionForeColor { get; set; } = new ColorSettings(SystemColors.ActiveCaptionText);
		[PropertyOrder(12)] public TableDatas Datas { get; set; } = new TableDatas();

		public void SetTableDefaultProperties()
		{
			throw new NotImplementedException("Variables and the predefined-form wizard");
		}

		public override void UpdateControl(Control Control, FormControlElement Element, FormDocumentDescriptor Form)
		{
			base.UpdateControl(Control, Element, Form);
			DataGrid Grid = (DataGrid)Control;
			Grid.CaptionText = Element.Contents.GetText(Form);
			Grid.CaptionBackColor = CaptionBackColor.GetColor();
			Grid.CaptionForeColor = CaptionForeColor.GetColor();
			Grid.HeaderBackColor = HeaderBackColor.GetColor();
			Grid.HeaderForeColor = HeaderForeColor.GetColor();
			Grid.SelectionBackColor = SelectionBackColor.GetColor();
			Grid.SelectionForeColor = SelectionForeColor.GetColor();
		}
	}

	[TypeConverter(typeof(CustomExpandableObjectConverter))]
	public class TableDatas
	{
		public enum TypeDatas { None, Variables }

		private TypeDatas type;
		public TypeDatas Type
		{
			get { return type; }
			set
			{
				type = value;
				if (value == TypeDatas.Variables && !(Table is VariablesTableDatas))
					Table = new VariablesTableDatas();
			}
		}

		[Browsable(false)] public Table Table { get; set; } = new Table();
		public override string ToString() { return Type.ToString(); }
	}

	[XmlInclude(typeof(VariablesTableDatas))]
	public class Table
	{
		public List<Column> Columns { get; set; } = new List<Column>();
	}

	public class Column
	{
		public string Name { get; set; }
		[XmlArrayItem(typeof(InputColumnItem))] public ArrayList Items { get; set; } = new ArrayList();
	}

	public class InputColumnItem
	{
		public Contents Contents { get; set; } = new Contents();
	}

	public class VariablesTableDatas : Table
	{
		public bool FromCurrentLabel { get; set; } = true;

		public void FillTable(FormDocumentDescriptor Form)
		{
			throw new NotImplementedException("Variables and the predefined-form wizard");
		}
	}
}
