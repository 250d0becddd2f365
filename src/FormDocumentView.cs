using System;
using System.Drawing;
using System.Windows.Forms;
using FormDescriptorNameSpace;

namespace FormDesigner
{
	/// The design surface of a form document: an MDI child showing the form and its elements.
	public partial class FormDocumentView : Form
	{
		public FormDocument Document { get; }
		public SnappingGrid SnappingGrid { get; } = new SnappingGrid();
		public FormControlElementCollection Selection { get; } = new FormControlElementCollection();
		public MultipleSelection MultipleSelection { get; private set; }
		public bool bMiniature;
		private Point CursorPosition;

		public FormDocumentView(FormDocument Document)
		{
			this.Document = Document;
			AutoScroll = true;
			Initialize();
		}

		FormDocumentDescriptor Descriptor { get { return Document.FormDescriptor; } }

		public string SelectionString
		{
			get { return Selection.Count == 0 ? Descriptor.FormWindowElement.FormWindow.Title : Selection.Count == 1 ? Selection[0].Name : Selection.Count + " elements"; }
		}

		public string CursorPositionString { get { return CursorPosition.X + ", " + CursorPosition.Y; } }

		/// Shows the form window and every element of the descriptor.
		public void Initialize()
		{
			Controls.Clear();
			Selection.Clear();
			Descriptor.FormWindowElement.Window = this;
			Descriptor.FormWindowElement.UpdateWindowWithFormWindow(Descriptor);
			foreach (FormControlElement Element in Descriptor.FormWindowElement.FormControlElements)
			{
				Element.UpdateControlWithFormControlElement(Descriptor);
				Controls.Add(Element.Control);
			}
		}

		public Bitmap Preview
		{
			get
			{
				Bitmap Image = new Bitmap(Math.Max(ClientSize.Width, 1), Math.Max(ClientSize.Height, 1));
				DrawToBitmap(Image, ClientRectangle);
				return Image;
			}
		}

		public void SelectAll() { throw new NotImplementedException("Design surface"); }
		public void UnSelectAll(bool bUpdateGrid) { throw new NotImplementedException("Design surface"); }
		public void ShowSelection() { throw new NotImplementedException("Design surface"); }
		public void CreateFrameTrackerControls() { throw new NotImplementedException("Design surface"); }
	}
}
