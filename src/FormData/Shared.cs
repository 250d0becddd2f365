/*
 * Holds shared types of the form data: the list of control types, static state for the whole
 * process, and the font, parameter and action settings edited in the property grid. SharedDatas is
 * filled by other code: the document constructor sets FormDesigner, and FormDatas reads it to
 * reach the connection. An action takes its default parameters from the action of the same name in
 * SharedDatas.AvailableActions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using PropertyDescriptorNameSpace;

namespace FormDataNameSpace
{
	public enum ControlType { Label, LinkLabel, Button, TextBox, CheckBox, GroupBox, ListBox, ComboBox, DataGrid, DatabaseField, PictureBox, WebPicture, Datafield, Vargrid, Preview, TypeBarCode, TypeLabelObject }

	public class SharedDatas
	{
		/// <summary>
		/// Static, so there is one for the whole process, and the last assignment wins.
		/// </summary>
		public static Form FormDesigner;
		public static ResourceManager Resources;
		public static ImageList imgLtIcon;
		public static ActionCollection AvailableActions = new ActionCollection();
	}

	[TypeConverter(typeof(CustomExpandableObjectConverter))]
	public class FontSettings
	{
		[PropertyOrder(1)] public string Name { get; set; } = "Microsoft Sans Serif";
		[PropertyOrder(2)] public float Size { get; set; } = 8.25f;
		[PropertyOrder(3)] public bool Bold { get; set; }
		[PropertyOrder(4)] public bool Italic { get; set; }

		public Font GetFont()
		{
			// The flags combine with OR and Regular is zero, so only the true ones count: Bold and
			// Italic both set gives Bold | Italic.
			return new Font(Name, Size, (Bold ? FontStyle.Bold : FontStyle.Regular) | (Italic ? FontStyle.Italic : FontStyle.Regular));
		}

		public void SetFont(Font Font)
		{
			Name = Font.Name;
			// SizeInPoints is used, so a font measured in another unit is stored in points, the
			// unit the Font constructor in GetFont uses.
			Size = Font.SizeInPoints;
			Bold = Font.Bold;
			Italic = Font.Italic;
		}

		public override string ToString() { return Name + "; " + Size + "pt"; }
	}

	[TypeConverter(typeof(CustomExpandableObjectConverter))]
	public class Parameter
	{
		public enum ParameterType { Fixed, Variable }
		[PropertyOrder(1)] public string Name { get; set; }
		[PropertyOrder(2)] public ParameterType Type { get; set; }
		[PropertyOrder(3)] public string Value { get; set; }
		/// <summary>
		/// A variable parameter shows its value in brackets: Name "Path", Type Variable and Value
		/// "File" give "Path = [File]".
		/// </summary>
		public override string ToString() { return Name + " = " + (Type == ParameterType.Variable ? "[" + Value + "]" : Value); }
	}

	[TypeConverter(typeof(CustomExpandableObjectConverter))]
	public class Action
	{
		[PropertyOrder(1)] public string Name { get; set; }
		[PropertyOrder(2)] public List<Parameter> Parameters { get; set; } = new List<Parameter>();

		public void CreateDefaultParameters()
		{
			// Parameters are cleared first, so earlier values are lost even when no model matches.
			// Each parameter is copied, so later edits leave the model untouched.
			Parameters.Clear();
			Action Model = SharedDatas.AvailableActions[Name];
			if (Model != null)
				foreach (Parameter p in Model.Parameters)
					Parameters.Add(new Parameter { Name = p.Name, Type = p.Type, Value = p.Value });
		}

		public override string ToString() { return Name; }
	}

	public class ActionCollection : CollectionBase
	{
		public Action this[int index] { get { return (Action)List[index]; } }

		/// <summary>
		/// Exact match, the first one found; null when there is none.
		/// </summary>
		public Action this[string Name]
		{
			get
			{
				foreach (Action a in List)
					if (a.Name == Name)
						return a;
				return null;
			}
		}

		public int Add(Action value) { return List.Add(value); }
	}
}
