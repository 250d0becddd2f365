using System;
using System.Collections;
using System.Drawing;
using FormDescriptorNameSpace;

namespace FormDesigner
{
	public partial class FormDocumentView
	{
		/// Copies of the elements copied last, shared by every view.
		private static ArrayList Clipboard = new ArrayList();

		public void CopySelectedElements()
		{
			Clipboard.Clear();
			foreach (FormControlElement Element in Selection)
			{
				object Copy = null;
				FormDescriptor.Clone(ref Copy, Element);
				Clipboard.Add(Copy);
			}
		}

		public void DeleteSelectedElements()
		{
			if (Selection.Count == 0)
				return;
			foreach (FormControlElement Element in Selection)
			{
				Elements.Remove(Element);
				Controls.Remove(Element.Control);
				Element.Control.Dispose();
			}
			Selection.Clear();
			Descriptor.FireChangedEvent();
			ShowSelection();
		}

		/// Adds copies of the copied elements, with new names and one grid step away, and selects them.
		public void PasteElements()
		{
			if (Clipboard.Count == 0)
				return;
			Selection.Clear();
			foreach (FormControlElement Copied in Clipboard)
			{
				Point Location = Copied.FormControl.Location;
				Location.Offset(SnappingGrid.Step, SnappingGrid.Step);
				Copied.FormControl.Location = Location;
				object Copy = null;
				FormDescriptor.Clone(ref Copy, Copied);
				FormControlElement Element = (FormControlElement)Copy;
				Element.Name = NewName(Element.Name.TrimEnd("0123456789".ToCharArray()));
				Elements.Add(Element);
				AddElementControl(Element);
				Selection.Add(Element);
			}
			Descriptor.FireChangedEvent();
			ShowSelection();
		}

		public void UndoDocumentChanges() { Document.Undo(); }
		public void RedoDocumentChanges() { Document.Redo(); }
	}
}
