/*
 * Holds the form's data: the label file attached to it and the variables it can use, both shown in
 * the property grid through type converters. The label's variables come from the designer's
 * connection object, which is reached by reflection through SharedDatas.FormDesigner. They stay
 * empty until a designer is set and the label file exists. Update merges them by name into the
 * form's own collection. The form settings are loaded on first access and then shared by all
 * forms.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.IO;
using FormDataNameSpace;
using PropertyDescriptorNameSpace;

namespace FormDescriptorNameSpace
{
	[TypeConverter(typeof(FormDatasConverter))]
	public class FormDatas
	{
		static FormSettings formSettings;
		public static FormSettings FormSettings
		{
			get
			{
				// Loaded on first read and then kept for the process, so later changes to the file
				// are not read again.
				if (formSettings == null)
					formSettings = FormSettings.Load();
				return formSettings;
			}
		}

		/// The designer's connection to the label engine.
		public static object Connection
		{
			// Resolved by reflection on a property named Connection of the designer's type; gives
			// null while SharedDatas.FormDesigner is unset.
			get { return SharedDatas.FormDesigner == null ? null : SharedDatas.FormDesigner.GetType().GetProperty("Connection").GetValue(SharedDatas.FormDesigner, null); }
		}

		[PropertyOrder(1)] public FileSelect AttachedLabel { get; set; } = new FileSelect();
		[PropertyOrder(2)] public VariableCollection Variables { get; set; } = new VariableCollection();

		/// Makes the attached label's variables available to the form, with their default values.
		public void Update(FormDocumentDescriptor Form)
		{
			// The form's FormDatas is pointed at this object before merging, so later reads
			// through the form see this collection.
			Form.FormDatas = this;
			// A variable already present keeps its value, and only new names are added; names no
			// longer in the label stay in the collection.
			foreach (Variable v in GetLabelVariables())
				if (Variables[v.Name] == null)
					Variables.Add(v);
		}

		/// The variables of the attached label, read through the designer's connection.
		public VariableCollection GetLabelVariables()
		{
			object Conn = Connection;
			// Gives an empty collection rather than null when there is no connection, no label, or
			// no file at the label path, so callers can iterate without checks.
			if (Conn == null || AttachedLabel == null || !File.Exists(AttachedLabel.Value))
				return new VariableCollection();
			// Calls the connection's GetLabelVariables by reflection with the label path; the cast
			// needs its result to be a VariableCollection.
			return (VariableCollection)Conn.GetType().GetMethod("GetLabelVariables").Invoke(Conn, new object[] { AttachedLabel.Value });
		}
	}

	[TypeConverter(typeof(CustomExpandableObjectConverter))]
	public class FileSelect
	{
		[PropertyOrder(1)] public bool IsVariable { get; set; }
		[PropertyOrder(2)] public string Value { get; set; }
		public override string ToString() { return Value; }
	}

	[TypeConverter(typeof(CustomExpandableObjectConverter))]
	public class Variable
	{
		[PropertyOrder(1)] public string Name { get; set; }
		[PropertyOrder(2)] public string Value { get; set; } = string.Empty;
		public override string ToString() { return Name + " = " + Value; }
	}

	public class VariableCollection : CollectionBase
	{
		public Variable this[int index] { get { return (Variable)List[index]; } }

		/// <summary>
		/// Exact, case-sensitive match; the first match wins if names repeat, and null is returned
		/// when there is none.
		/// </summary>
		public Variable this[string Name]
		{
			get
			{
				foreach (Variable v in List)
					if (v.Name == Name)
						return v;
				return null;
			}
		}

		public int Add(Variable value) { return List.Add(value); }
		public void Remove(Variable value) { List.Remove(value); }
	}
}
