/*
 * Shapes how the property grid lists form data. CustomExpandableObjectConverter replaces each
 * property's category with its translation from the shared resources when one exists, then sorts
 * by PropertyOrder and then by name. The two subclasses change only the text shown in the
 * collapsed row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FormDataNameSpace;

namespace PropertyDescriptorNameSpace
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class PropertyOrderAttribute : Attribute
	{
		public PropertyOrderAttribute(int Order) { this.Order = Order; }
		public int Order { get; }
	}

	/// Lists the properties by PropertyOrder, with their categories read from the shared resources.
	public class CustomExpandableObjectConverter : ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			List<PropertyDescriptor> Props = new List<PropertyDescriptor>();
			foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(value, attributes))
			{
				string Category = SharedDatas.Resources == null ? null : SharedDatas.Resources.GetString(p.Category);
				// A found translation replaces the category in a copied descriptor, and a null
				// lookup keeps the original descriptor.
				Props.Add(Category == null ? p : TypeDescriptor.CreateProperty(p.ComponentType, p, new CategoryAttribute(Category)));
			}
			Props.Sort(delegate (PropertyDescriptor a, PropertyDescriptor b)
			{
				// Properties without PropertyOrder count as int.MaxValue and so sort last. Equal
				// orders fall back to the name: Location (1) comes before Size (2), and two
				// unordered properties sort by name.
				int c = Order(a).CompareTo(Order(b));
				return c != 0 ? c : string.Compare(a.Name, b.Name);
			});
			return new PropertyDescriptorCollection(Props.ToArray());
		}

		static int Order(PropertyDescriptor p)
		{
			PropertyOrderAttribute Attr = (PropertyOrderAttribute)p.Attributes[typeof(PropertyOrderAttribute)];
			return Attr == null ? int.MaxValue : Attr.Order;
		}
	}

	public class FormControlConverter : CustomExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// Shows the class name, such as FormButton, in the collapsed row.
			if (destinationType == typeof(string) && value != null)
				return value.GetType().Name;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	public class FormDatasConverter : CustomExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// Leaves the collapsed row blank for any value.
			if (destinationType == typeof(string))
				return string.Empty;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
