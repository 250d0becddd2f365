using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using FormDescriptorNameSpace;

namespace FormDesigner
{
	/// The design surface of a form document: an MDI child showing the form and its elements.
	/// The elements' controls do not act: their mouse and key messages are taken by the view.
	public partial class FormDocumentView : Form, IMessageFilter
	{
		public FormDocument Document { get; }
		public SnappingGrid SnappingGrid { get; } = new SnappingGrid();
		public FormControlElementCollection Selection { get; } = new FormControlElementCollection();
		public MultipleSelection MultipleSelection { get; private set; }
		public bool bMiniature;

		private Point CursorPosition;
		private object GridObject;
		private ArrayList Trackers = new ArrayList();
		private Point DragStart;
		private Rectangle[] DragBounds;
		private bool bDragging, bMoved;
		private Control ResizeHandle;
		private Keys MouseKeys;

		public FormDocumentView(FormDocument Document)
		{
			this.Document = Document;
			AutoScroll = true;
			Application.AddMessageFilter(this);
			Initialize();
		}

		FormDocumentDescriptor Descriptor { get { return Document.FormDescriptor; } }
		FormDesigner Designer { get { return Document.Designer; } }
		FormControlElementCollection Elements { get { return Descriptor.FormWindowElement.FormControlElements; } }

		public string SelectionString
		{
			get { return Selection.Count == 0 ? Descriptor.FormWindowElement.FormWindow.Title : Selection.Count == 1 ? Selection[0].Name : Selection.Count + " elements"; }
		}

		public string CursorPositionString { get { return CursorPosition.X + ", " + CursorPosition.Y; } }

		public Bitmap Preview
		{
			get
			{
				Bitmap Image = new Bitmap(Math.Max(ClientSize.Width, 1), Math.Max(ClientSize.Height, 1));
				DrawToBitmap(Image, ClientRectangle);
				return Image;
			}
		}

		#region Elements

		/// Shows the form window and every element of the descriptor, the last element in front.
		public void Initialize()
		{
			Control[] Old = new Control[Controls.Count];
			Controls.CopyTo(Old, 0);
			Controls.Clear();
			foreach (Control c in Old)
				if (ElementOf(c) == null)
					c.Dispose();
			Trackers.Clear();
			Selection.Clear();
			Descriptor.Changed -= Descriptor_Changed;
			Descriptor.Changed += Descriptor_Changed;
			Descriptor.FormDatas.Update(Descriptor);
			Descriptor.FormWindowElement.Window = this;
			Descriptor.FormWindowElement.UpdateWindowWithFormWindow(Descriptor);
			foreach (FormControlElement Element in Elements.DrawingOrder())
				AddElementControl(Element);
			ShowSelection();
		}

		private void AddElementControl(FormControlElement Element)
		{
			Element.UpdateControlWithFormControlElement(Descriptor);
			Element.Control.TabStop = false;
			Controls.Add(Element.Control);
			Element.Control.BringToFront();
		}

		/// Places a new element of a type at a point, with a unique default name, and selects it.
		public FormControlElement PlaceElement(ControlTool Tool, Point Location)
		{
			FormControlElement Element = new FormControlElement();
			Element.SetFormControlType(Tool.Type);
			Element.Name = NewName(Tool.Name);
			if (!(Element.FormControl is FormDataGrid) && Tool.Type != FormDataNameSpace.ControlType.PictureBox && Tool.Type != FormDataNameSpace.ControlType.WebPicture)
				((FixedContents)Element.Contents.Value).Text = Element.Name;
			Element.FormControl.Location = Snap(Location);
			Element.ZOrder = TopZOrder(1);
			Elements.Add(Element);
			AddElementControl(Element);
			Select(Element, false);
			ShowSelection();
			Descriptor.FireChangedEvent();
			return Element;
		}

		public string NewName(string Base)
		{
			for (int n = 1; ; n++)
			{
				bool bUsed = false;
				foreach (FormControlElement e in Elements)
					bUsed |= e.Name == Base + n;
				if (!bUsed)
					return Base + n;
			}
		}

		private FormControlElement ElementAt(Point p)
		{
			FormControlElement Found = null;
			foreach (FormControlElement e in Elements)
				if (e.Control.Bounds.Contains(p) && (Found == null || Controls.GetChildIndex(e.Control) < Controls.GetChildIndex(Found.Control)))
					Found = e;
			return Found;
		}

		private FormControlElement ElementOf(Control c)
		{
			for (; c != null && c != this; c = c.Parent)
				foreach (FormControlElement e in Elements)
					if (e.Control == c)
						return e;
			return null;
		}

		/// A point on the snapping grid when it is on.
		public Point Snap(Point p)
		{
			if (!SnappingGrid.bSnap || SnappingGrid.Step <= 1)
				return p;
			return new Point((int)Math.Round(p.X / (double)SnappingGrid.Step) * SnappingGrid.Step, (int)Math.Round(p.Y / (double)SnappingGrid.Step) * SnappingGrid.Step);
		}

		#endregion

		#region Selection

		private void Select(FormControlElement Element, bool bToggle)
		{
			if (!bToggle)
				Selection.Clear();
			if (bToggle && Selection.IndexOf(Element) >= 0)
				Selection.Remove(Element);
			else if (Selection.IndexOf(Element) < 0)
				Selection.Add(Element);
		}

		public void SelectAll()
		{
			Selection.Clear();
			foreach (FormControlElement e in Elements)
				Selection.Add(e);
			ShowSelection();
		}

		public void UnSelectAll(bool bUpdateGrid)
		{
			Selection.Clear();
			if (bUpdateGrid)
				ShowSelection();
			else
				CreateFrameTrackerControls();
		}

		/// Shows the selection in the property grid (the form, an element or several) and with its frame trackers.
		public void ShowSelection()
		{
			MultipleSelection = null;
			if (Selection.Count == 0)
				GridObject = new FormSelection(this) { FormDatas = Descriptor.FormDatas, FormWindow = Descriptor.FormWindowElement.FormWindow };
			else if (Selection.Count == 1)
				GridObject = Selection[0];
			else
			{
				FormControlElementCollection Selected = new FormControlElementCollection();
				foreach (FormControlElement e in Selection)
					Selected.Add(e);
				MultipleSelection = new MultipleSelection();
				MultipleSelection.Form = Descriptor;
				MultipleSelection.Elements = Selected;
				GridObject = MultipleSelection.Selection;
			}
			if (Designer.PropertiesGrid != null && Designer.ActiveMdiChild == this)
				Designer.PropertiesGrid.SelectedObject = GridObject;
			CreateFrameTrackerControls();
			Designer.UpdateAll();
		}

		/// Frames each selected element with eight resize handles.
		public void CreateFrameTrackerControls()
		{
			foreach (Control t in Trackers)
				t.Dispose();
			Trackers.Clear();
			foreach (FormControlElement e in Selection)
				for (int i = 0; i < 9; i++)
				{
					if (i == 4)
						continue;
					Panel Handle = new Panel { Size = new Size(6, 6), BackColor = e == Selection[0] ? Color.Black : Color.White, BorderStyle = BorderStyle.FixedSingle, Tag = i };
					Rectangle r = e.Control.Bounds;
					Handle.Location = new Point(r.X - 3 + r.Width * (i % 3) / 2, r.Y - 3 + r.Height * (i / 3) / 2);
					Handle.Cursor = i == 0 || i == 8 ? Cursors.SizeNWSE : i == 2 || i == 6 ? Cursors.SizeNESW : i % 2 == 1 && i != 3 && i != 5 ? Cursors.SizeNS : Cursors.SizeWE;
					Handle.MouseDown += Handle_MouseDown;
					Handle.MouseMove += Handle_MouseMove;
					Handle.MouseUp += Handle_MouseUp;
					Controls.Add(Handle);
					Handle.BringToFront();
					Trackers.Add(Handle);
				}
		}

		private void Descriptor_Changed()
		{
			foreach (FormControlElement e in Elements)
				if (e.Control.Parent != this)
					AddElementControl(e);
			CreateFrameTrackerControls();
		}

		private void PropertiesGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			if (GridObject != null && Designer.PropertiesGrid.SelectedObject == GridObject)
				Descriptor.FireChangedEvent();
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			Designer.PropertiesGrid.PropertyValueChanged -= PropertiesGrid_PropertyValueChanged;
			Designer.PropertiesGrid.PropertyValueChanged += PropertiesGrid_PropertyValueChanged;
			Designer.PropertiesGrid.SelectedObject = GridObject;
			Designer.OnViewActivate(this, false);
		}

		protected override void OnClosed(EventArgs e)
		{
			Application.RemoveMessageFilter(this);
			if (Designer.PropertiesGrid != null)
				Designer.PropertiesGrid.PropertyValueChanged -= PropertiesGrid_PropertyValueChanged;
			Designer.OnViewActivate(this, true);
			base.OnClosed(e);
		}

		#endregion

		#region Mouse

		/// Takes the mouse and key messages of the elements' controls: on the design surface they select, move and resize.
		public bool PreFilterMessage(ref Message m)
		{
			if ((m.Msg < 0x100 || m.Msg > 0x109) && (m.Msg < 0x200 || m.Msg > 0x20E))
				return false;
			Control Target = Control.FromChildHandle(m.HWnd);
			if (Target == null || ElementOf(Target) == null)
				return false;
			if (m.Msg >= 0x200)
			{
				Point p = PointToClient(Target.PointToScreen(new Point((short)((long)m.LParam & 0xFFFF), (short)(((long)m.LParam >> 16) & 0xFFFF))));
				MouseEventArgs e = new MouseEventArgs(m.Msg == 0x200 ? MouseButtons : m.Msg <= 0x203 ? MouseButtons.Left : MouseButtons.Right, 1, p.X, p.Y, 0);
				if (m.Msg == 0x201 || m.Msg == 0x203 || m.Msg == 0x204 || m.Msg == 0x206)
				{
					MouseKeys = ((long)m.WParam & 8) != 0 ? Keys.Control : Keys.None;
					OnMouseDown(e);
				}
				else if (m.Msg == 0x200)
					OnMouseMove(e);
				else if (m.Msg == 0x202 || m.Msg == 0x205)
					OnMouseUp(e);
			}
			return true;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			ToolBoxLib.ToolBox Box = Designer.ToolBox;
			if (Box != null && Box.SelectedItemIndex >= 0)
			{
				ControlTool Tool = Designer.ControlTools[Box.SelectedItemIndex];
				Box.ReleaseTool();
				PlaceElement(Tool, e.Location);
				return;
			}
			FormControlElement Element = ElementAt(e.Location);
			bool bToggle = ((ModifierKeys | MouseKeys) & Keys.Control) != 0;
			MouseKeys = Keys.None;
			if (Element == null)
			{
				if (!bToggle)
					Selection.Clear();
			}
			else if (bToggle || Selection.IndexOf(Element) < 0)
				Select(Element, bToggle);
			ShowSelection();
			bDragging = Element != null && Selection.IndexOf(Element) >= 0 && e.Button == MouseButtons.Left;
			bMoved = false;
			DragStart = e.Location;
			DragBounds = new Rectangle[Selection.Count];
			for (int i = 0; i < Selection.Count; i++)
				DragBounds[i] = Selection[i].Control.Bounds;
			Capture = bDragging;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			CursorPosition = e.Location;
			if (bDragging && e.Location != DragStart)
			{
				bMoved = true;
				Point Shift = new Point(e.X - DragStart.X, e.Y - DragStart.Y);
				for (int i = 0; i < Selection.Count; i++)
				{
					Point Origin = DragBounds[i].Location;
					Origin.Offset(Shift);
					Selection[i].Control.Location = i == 0 ? Snap(Origin) : Origin;
				}
				Point Snapped = Selection[0].Control.Location;
				for (int i = 1; i < Selection.Count; i++)
					Selection[i].Control.Location = new Point(DragBounds[i].X + Snapped.X - DragBounds[0].X, DragBounds[i].Y + Snapped.Y - DragBounds[0].Y);
				CreateFrameTrackerControls();
			}
			Designer.UpdateStatusBar();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			Capture = false;
			if (bDragging && bMoved)
				ApplyControlBounds();
			bDragging = bMoved = false;
		}

		/// Writes the controls' places and sizes back to the selected elements: one change of the form.
		private void ApplyControlBounds()
		{
			foreach (FormControlElement Element in Selection)
				Element.FormControl.UpdateFormControlWithControl(Descriptor, Element.Control);
			Descriptor.FireChangedEvent();
			ShowSelection();
		}

		private void Handle_MouseDown(object sender, MouseEventArgs e)
		{
			ResizeHandle = (Control)sender;
			DragStart = PointToClient(ResizeHandle.PointToScreen(e.Location));
			FormControlElement Element = Selection[Trackers.IndexOf(sender) / 8];
			DragBounds = new Rectangle[] { Element.Control.Bounds };
		}

		private void Handle_MouseMove(object sender, MouseEventArgs e)
		{
			if (sender != ResizeHandle)
				return;
			int i = (int)ResizeHandle.Tag;
			Point p = Snap(PointToClient(ResizeHandle.PointToScreen(e.Location)));
			Rectangle r = DragBounds[0];
			int Left = i % 3 == 0 ? Math.Min(p.X, r.Right - 1) : r.Left, Right = i % 3 == 2 ? Math.Max(p.X, r.Left + 1) : r.Right;
			int Top = i / 3 == 0 ? Math.Min(p.Y, r.Bottom - 1) : r.Top, Bottom = i / 3 == 2 ? Math.Max(p.Y, r.Top + 1) : r.Bottom;
			Selection[Trackers.IndexOf(sender) / 8].Control.Bounds = Rectangle.FromLTRB(Left, Top, Right, Bottom);
		}

		private void Handle_MouseUp(object sender, MouseEventArgs e)
		{
			if (sender != ResizeHandle)
				return;
			ResizeHandle = null;
			ApplyControlBounds();
		}

		#endregion
	}
}
