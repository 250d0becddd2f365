/*
 * Describes a data grid control and the table behind it as columns of items, each item holding
 * fixed text or a variable reference. On each refresh, UpdateControl builds a DataTable from these
 * columns and binds it to the grid. For a variables table that follows the label, it first
 * rebuilds the rows from the form's variables. Setting TableDatas.Type switches between a plain
 * Table and a VariablesTableDatas, and XmlInclude lets the derived kind be read back from XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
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

		/// Gives the table its default columns: Name and Value for a variables table.
		public void SetTableDefaultProperties()
		{
			// A variables table gets its Name and Value columns; a plain table loses all its
			// columns.
			if (Datas.Table is VariablesTableDatas)
				((VariablesTableDatas)Datas.Table).SetDefaultColumns();
			else
				Datas.Table.Columns.Clear();
		}

		public override void UpdateControl(Control Control, FormControlElement Element, FormDocumentDescriptor Form)
		{
			// The base class applies the common settings first, and Control must be a DataGrid for
			// the cast.
			base.UpdateControl(Control, Element, Form);
			DataGrid Grid = (DataGrid)Control;
			Grid.CaptionText = Element.Contents.GetText(Form);
			Grid.CaptionBackColor = CaptionBackColor.GetColor();
			Grid.CaptionForeColor = CaptionForeColor.GetColor();
			Grid.HeaderBackColor = HeaderBackColor.GetColor();
			Grid.HeaderForeColor = HeaderForeColor.GetColor();
			Grid.SelectionBackColor = SelectionBackColor.GetColor();
			Grid.SelectionForeColor = SelectionForeColor.GetColor();
			VariablesTableDatas Variables = Datas.Table as VariablesTableDatas;
			// With FromCurrentLabel set, the rows are rebuilt from the label on every update;
			// otherwise the stored rows are shown as they were saved.
			if (Variables != null && Variables.FromCurrentLabel && Form != null)
				Variables.FillTable(Form);
			// A new table on each update, named after the element.
			DataTable Table = new DataTable(Element.Name);
			foreach (Column c in Datas.Table.Columns)
				Table.Columns.Add(c.Name);
			// The row count comes from the first column, so every column needs at least as many
			// items, each an InputColumnItem. Two columns of three items each give three rows,
			// each row holding both texts.
			for (int Row = 0; Datas.Table.Columns.Count > 0 && Row < Datas.Table.Columns[0].Items.Count; Row++)
				Table.Rows.Add(Datas.Table.Columns.ConvertAll(c => (object)((InputColumnItem)c.Items[Row]).Contents.GetText(Form)).ToArray());
			// AllowNew false keeps the grid from offering an empty row for new entries.
			Grid.DataSource = new DataView(Table) { AllowNew = false };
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
				// Choosing Variables keeps an existing variables table with its rows and replaces
				// any plain table; None replaces a variables table with an empty Table, discarding
				// its rows.
				type = value;
				if (value == TypeDatas.Variables && !(Table is VariablesTableDatas))
					Table = new VariablesTableDatas();
				else if (value == TypeDatas.None && Table is VariablesTableDatas)
					Table = new Table();
			}
		}

		[Browsable(false)] public Table Table { get; set; } = new Table();
		public override string ToString() { return Type.ToString(); }
	}

	/// <summary>
	/// XmlInclude lets a VariablesTableDatas stored in the Table property be written and read back
	/// as its own type.
	/// </summary>
	[XmlInclude(typeof(VariablesTableDatas))]
	public class Table
	{
		public List<Column> Columns { get; set; } = new List<Column>();
	}

	public class Column
	{
		public string Name { get; set; }
		/// <summary>
		/// Each entry of the untyped ArrayList is written and read as an InputColumnItem.
		/// </summary>
		[XmlArrayItem(typeof(InputColumnItem))] public ArrayList Items { get; set; } = new ArrayList();
	}

	public class InputColumnItem
	{
		public InputColumnItem() { }

		public InputColumnItem(object Value)
		{
			// Setting Type first puts a default Value in place, which the given Value then
			// overwrites; any value other than FixedContents is marked Variable.
			Contents.Type = Value is FixedContents ? Contents.TypeContents.Fixed : Contents.TypeContents.Variable;
			Contents.Value = Value;
		}

		public Contents Contents { get; set; } = new Contents();
	}

	/// A table of the form's variables: their names, and their values to enter.
	public class VariablesTableDatas : Table
	{
		/// True: the rows follow the attached label, filled again each time the grid is shown; false: the rows are kept as they are.
		public bool FromCurrentLabel { get; set; } = true;

		public void SetDefaultColumns()
		{
			// Replaces the whole list, dropping earlier columns and their items, so refilling does
			// not add duplicate rows.
			Columns = new List<Column> { new Column { Name = "Name" }, new Column { Name = "Value" } };
		}

		/// A row per variable available to the form.
		public void FillTable(FormDocumentDescriptor Form)
		{
			// Merges the label's variables into the form first, so the rows include them.
			Form.FormDatas.Update(Form);
			SetDefaultColumns();
			// For each variable, the Name column gets its name as fixed text and the Value column
			// a reference to it, so the grid shows its current value through GetText.
			foreach (Variable v in Form.FormDatas.Variables)
			{
				Columns[0].Items.Add(new InputColumnItem(new FixedContents { Text = v.Name }));
				Columns[1].Items.Add(new InputColumnItem(new VariableContents { VariableName = v.Name }));
			}
		}
	}
}
