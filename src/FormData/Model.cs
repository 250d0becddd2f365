/*
 * Describes a form document as a tree of plain objects: its window, its control elements, their
 * contents and the form data, all serializable as XML. FormDescriptor adds a reflection-based deep
 * copy and a deep field-by-field comparison for these trees. The copy drops components such as
 * live controls, and it drops delegates. Each element creates its WinForms control from its
 * FormControl on first use and refreshes it through UpdateControl. The text shown comes through
 * Contents.GetText, either as fixed text or as the value of a form variable.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;
using FormDataNameSpace;
using PropertyDescriptorNameSpace;

namespace FormDescriptorNameSpace
{
	public class FormDescriptor
	{
		/// Deep copy of any object, the emitted ones too; controls and delegates are not copied.
		public static void Clone(ref object Destination, object Source)
		{
			// A new identity map per call: references shared inside Source stay shared in the
			// copy, and cycles end.
			Destination = Copy(Source, new Hashtable());
		}

		static object Copy(object Source, Hashtable Copies)
		{
			// Components, including controls, and delegates become null in the copy, so event
			// handlers and live controls must be attached again afterwards.
			if (Source == null || Source is Component || Source is Delegate)
				return null;
			Type type = Source.GetType();
			// Value types, strings, remoting objects and Type instances are returned as they are,
			// not copied.
			if (type.IsValueType || Source is string || Source is MarshalByRefObject || Source is Type)
				return Source;
			// An object met again gives the copy already made for it, which keeps sharing and
			// stops cycles.
			if (Copies.ContainsKey(Source))
				return Copies[Source];
			if (Source is Array)
			{
				// Array.Clone gives an array of the same element type and length, and each element
				// is then replaced by its deep copy. The array is registered before recursing, so
				// an array holding itself resolves.
				Array Array = (Array)((Array)Source).Clone();
				Copies[Source] = Array;
				for (int i = 0; i < Array.Length; i++)
					Array.SetValue(Copy(Array.GetValue(i), Copies), i);
				return Array;
			}
			// No constructor or field initializer runs, because every field is set from the source
			// below.
			object Result = FormatterServices.GetUninitializedObject(type);
			Copies[Source] = Result;
			// Walks the type and each base type with DeclaredOnly, so the private fields of every
			// level are visited, each once.
			for (; type != null; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(Result, Copy(f.GetValue(Source), Copies));
			return Result;
		}

		/// Compares two objects by value, field by field.
		public static new bool Equals(object a, object b)
		{
			// Delegates count as null here: the two are equal only when both are null or
			// delegates, so null against a handler gives true.
			if (a == null || b == null || a is Delegate || b is Delegate)
				return (a == null || a is Delegate) && (b == null || b is Delegate);
			Type type = a.GetType();
			if (type != b.GetType())
				return false;
			// Leaf values fall back to their own Equals.
			if (type.IsValueType || a is string || a is MarshalByRefObject || a is Type)
				return a.Equals(b);
			if (a is Array)
			{
				if (((Array)a).Length != ((Array)b).Length)
					return false;
				for (int i = 0; i < ((Array)a).Length; i++)
					if (!Equals(((Array)a).GetValue(i), ((Array)b).GetValue(i)))
						return false;
				return true;
			}
			// Fields named _version are skipped at every level, so a modification counter of that
			// name does not make otherwise equal objects differ.
			for (; type != null; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.Name != "_version" && !Equals(f.GetValue(a), f.GetValue(b)))
						return false;
			return true;
		}
	}

	public class FormDocumentDescriptor : FormDescriptor
	{
		public delegate void ChangedEventHandler();
		public event ChangedEventHandler Changed;

		public FormWindowElement FormWindowElement { get; set; } = new FormWindowElement();
		public FormDatas FormDatas { get; set; } = new FormDatas();

		public void FireChangedEvent()
		{
			// Nothing happens when no handler is attached.
			if (Changed != null)
				Changed();
		}
	}

	public class FormWindowElement
	{
		public FormWindow FormWindow { get; set; } = new FormWindow();
		public FormControlElementCollection FormControlElements { get; set; } = new FormControlElementCollection();

		/// The window that shows this form: the design view or the run window.
		[XmlIgnore] public Control Window;

		public void UpdateWindowWithFormWindow(FormDocumentDescriptor Form)
		{
			// Without a window there is nothing to update.
			if (Window == null)
				return;
			Window.Text = FormWindow.Title;
			Window.ClientSize = FormWindow.Size;
			Window.BackColor = FormWindow.BackColor.GetColor();
		}
	}

	[TypeConverter(typeof(CustomExpandableObjectConverter))]
	public class FormWindow
	{
		[PropertyOrder(1)] public string Title { get; set; } = "Form";
		[PropertyOrder(2)] public Size Size { get; set; } = new Size(400, 300);
		[PropertyOrder(3)] public ColorSettings BackColor { get; set; } = new ColorSettings(SystemColors.Control);
		public override string ToString() { return Title; }
	}

	[TypeConverter(typeof(CustomExpandableObjectConverter))]
	public class ColorSettings
	{
		public ColorSettings() { }
		public ColorSettings(Color Color) { SetColor(Color); }

		[XmlIgnore] public Color Color { get; set; }
		/// <summary>
		/// Color is ignored by XmlSerializer, so this ARGB integer is what gets saved. Setting it
		/// rebuilds Color through FromArgb, so a named color comes back unnamed and ToString then
		/// shows it in hex.
		/// </summary>
		[Browsable(false)] public int Argb { get { return Color.ToArgb(); } set { Color = Color.FromArgb(value); } }

		public void SetColor(Color Color) { this.Color = Color; }
		public Color GetColor() { return Color; }
		/// <summary>
		/// X8 gives eight hex digits, alpha first.
		/// </summary>
		public override string ToString() { return Color.IsNamedColor ? Color.Name : "#" + Argb.ToString("X8"); }
	}

	public class FormControlElementCollection : CollectionBase
	{
		public FormControlElement this[int index] { get { return (FormControlElement)List[index]; } }
		public int Add(FormControlElement value) { return List.Add(value); }
		public void Insert(int index, FormControlElement value) { List.Insert(index, value); }
		public void Remove(FormControlElement value) { List.Remove(value); }
		public int IndexOf(FormControlElement value) { return List.IndexOf(value); }

		/// The elements from back to front: by ZOrder, then in their order.
		public System.Collections.Generic.List<FormControlElement> DrawingOrder()
		{
			System.Collections.Generic.List<FormControlElement> Drawn = new System.Collections.Generic.List<FormControlElement>();
			foreach (FormControlElement Element in List)
				Drawn.Add(Element);
			// Ascending ZOrder, with ties kept in list order through IndexOf. For example, A with
			// ZOrder 1, B with 0 and C with 0, listed in that order, give B, C, A.
			Drawn.Sort((a, b) => a.ZOrder != b.ZOrder ? a.ZOrder.CompareTo(b.ZOrder) : IndexOf(a).CompareTo(IndexOf(b)));
			return Drawn;
		}
	}

	[TypeConverter(typeof(CustomExpandableObjectConverter))]
	public class FormControlElement
	{
		[Category("CategoryFormElement"), PropertyOrder(1)] public string Name { get; set; }
		[Category("CategoryFormElement"), PropertyOrder(2)] public Contents Contents { get; set; } = new Contents();
		[Category("CategoryFormElement"), PropertyOrder(3), TypeConverter(typeof(FormControlConverter))] public FormControl FormControl { get; set; }
		/// The drawing order: an element with a higher ZOrder is drawn over the others.
		[Browsable(false)] public int ZOrder { get; set; }

		private Control control;
		[XmlIgnore, Browsable(false)]
		public Control Control
		{
			get
			{
				// Created on first read and then cached; null while FormControl is null. A cloned
				// element has no control, because Copy drops components, so its control is created
				// again.
				if (control == null && FormControl != null)
					control = FormControl.CreateControl();
				return control;
			}
			set { control = value; }
		}

		public void SetFormControlType(ControlType Type)
		{
			// Only FormControl is replaced; the cached control stays until Control is set again.
			FormControl = FormControl.Create(Type);
		}

		public void UpdateControlWithFormControlElement(FormDocumentDescriptor Form)
		{
			// FormControl must be set; Control is created here if needed.
			FormControl.UpdateControl(Control, this, Form);
		}
	}

	[TypeConverter(typeof(CustomExpandableObjectConverter))]
	public class Contents
	{
		public enum TypeContents { Fixed, Variable }

		private TypeContents type;
		[PropertyOrder(1)]
		public TypeContents Type
		{
			get { return type; }
			set
			{
				// A change of kind replaces Value with an empty object of the matching kind, while
				// setting the same kind keeps Value. A Value assigned afterwards, as when
				// deserializing, overwrites this default.
				if (value != type)
					Value = value == TypeContents.Fixed ? (object)new FixedContents() : new VariableContents();
				type = value;
			}
		}

		/// <summary>
		/// The two XmlElement attributes let the object-typed Value be written and read as either
		/// kind, each under its own element name.
		/// </summary>
		[PropertyOrder(2), XmlElement(typeof(FixedContents)), XmlElement(typeof(VariableContents)), TypeConverter(typeof(CustomExpandableObjectConverter))]
		public object Value { get; set; } = new FixedContents();

		/// The text shown: the fixed text, or the value of the variable.
		public string GetText(FormDocumentDescriptor Form)
		{
			if (Value is FixedContents)
				return ((FixedContents)Value).Text;
			// Looks the variable up by name in the form's variables; with no form, an unknown name
			// or another kind of Value, the text is empty.
			Variable Var = Value is VariableContents && Form != null ? Form.FormDatas.Variables[((VariableContents)Value).VariableName] : null;
			return Var == null ? string.Empty : Var.Value;
		}

		public override string ToString() { return Value == null ? string.Empty : Value.ToString(); }
	}

	[TypeConverter(typeof(CustomExpandableObjectConverter))]
	public class FixedContents
	{
		public string Text { get; set; } = string.Empty;
		public override string ToString() { return Text; }
	}

	[TypeConverter(typeof(CustomExpandableObjectConverter))]
	public class VariableContents
	{
		public string VariableName { get; set; }
		public override string ToString() { return "[" + VariableName + "]"; }
	}
}
