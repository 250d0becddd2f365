/*
 * Keeps a typed list of FormDocument objects that can be looked up by position or by Name, and a
 * FormSelection that shows a form's data and window settings as grouped, ordered properties.
 * FormSelection is tied to one FormDocumentView. UpdateForm passes FormDatas to that view's
 * document descriptor and then refreshes the window from it.
 */
using System;
using TkxControls;
using PropertyDescriptorNameSpace;
using System.Windows.Forms;
using System.ComponentModel;
using FormDescriptorNameSpace;
using System.Collections;

namespace FormDesigner
{
	// DocumentsCollection

	public class FormDocumentCollection : System.Collections.CollectionBase
	{
		public FormDocument this[int index]
		{
			get
			{
				return (FormDocument)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Searches from the start and returns the first item whose Name matches, or null if none
		/// does.
		/// </summary>
		public FormDocument this[string Name]
		{
			get
			{
				for (int I=0; I<List.Count; I++)
				{
					if (((FormDocument)List[I]).Name == Name)
					{
						return (FormDocument)List[I];
					}
				}
				return null;
			}
			// Replaces every item with a matching Name, not just the first. If no item matches,
			// nothing is added.
			set
			{
				for (int I=0; I<List.Count; I++)
				{
					if (((FormDocument)List[I]).Name == Name)
					{
						List[I] = value;
					}
				}
			}
		}

		public int Add(FormDocument value)
		{
			return List.Add(value);
		}

		public int IndexOf(FormDocument value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, FormDocument value)
		{
			List.Insert(index, value);
		}

		public void Remove(FormDocument value)
		{
			List.Remove(value);
		}
	}

	// FormSelection

	[TypeConverter(typeof(CustomExpandableObjectConverter))]
	public class FormSelection
	{
		private FormDocumentView DocView;

		public FormSelection(FormDocumentView docView)
		{
			DocView = docView;
		}

		private FormDatas formDatas;

		[TypeConverter(typeof(FormDatasConverter))]
		[Category("CategoryForm")]
		[PropertyOrder(10)]
		public FormDatas FormDatas
		{
			get
			{
				return formDatas;
			}
			set
			{
				formDatas = value;
			}
		}

		private FormWindow formWindow;

		[Category("CategoryForm")]
		[PropertyOrder(20)]
		public FormWindow FormWindow
		{
			get
			{
				return formWindow;
			}
			set
			{
				formWindow = value;
			}
		}

		public void UpdateForm()
		{
			// FormDatas must be set before this call. The data goes to the descriptor first, and
			// the window element is refreshed from that same descriptor afterwards.
			formDatas.Update(DocView.Document.FormDescriptor);
			DocView.Document.FormDescriptor.FormWindowElement.UpdateWindowWithFormWindow(DocView.Document.FormDescriptor);
		}
	}
}
