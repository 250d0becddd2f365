using System;
using System.Drawing;
using System.Windows.Forms;
using FormDescriptorNameSpace;

namespace FormDesigner
{
	public partial class FormDocumentView
	{
		private OrderTagBox[] OrderTags = new OrderTagBox[0];

		#region Snapping grid

		public void UseSnappingGrid(bool bSnap)
		{
			SnappingGrid.bSnap = bSnap;
			DrawSnappingGrid();
		}

		public void DrawSnappingGrid() { Invalidate(); }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (SnappingGrid.bSnap && SnappingGrid.Step > 1)
				for (int x = 0; x < ClientSize.Width; x += SnappingGrid.Step)
					for (int y = 0; y < ClientSize.Height; y += SnappingGrid.Step)
						e.Graphics.FillRectangle(SystemBrushes.ControlDarkDark, x, y, 1, 1);
		}

		#endregion

		#region Alignment, centering, spacing

		static Rectangle BoundsOf(FormControlElement e) { return new Rectangle(e.FormControl.Location, e.FormControl.Size); }

		/// Moves each selected element to its new place: one change of the form.
		private void MoveSelection(Func<FormControlElement, Point> NewLocation)
		{
			Point[] Locations = new Point[Selection.Count];
			for (int i = 0; i < Selection.Count; i++)
				Locations[i] = NewLocation(Selection[i]);
			for (int i = 0; i < Selection.Count; i++)
			{
				Selection[i].FormControl.Location = Locations[i];
				Selection[i].Control.Location = Locations[i];
			}
			Descriptor.FireChangedEvent();
			ShowSelection();
		}

		/// Every selected element takes the edge of the first selected one.
		private void Align(Func<Rectangle, Rectangle, Point> Place)
		{
			if (Selection.Count < 2)
				return;
			Rectangle First = BoundsOf(Selection[0]);
			MoveSelection(e => Place(BoundsOf(e), First));
		}

		public void AlignLeftSelectedElements() { Align((r, f) => new Point(f.Left, r.Top)); }
		public void AlignRightSelectedElements() { Align((r, f) => new Point(f.Right - r.Width, r.Top)); }
		public void AlignTopSelectedElements() { Align((r, f) => new Point(r.Left, f.Top)); }
		public void AlignBottomSelectedElements() { Align((r, f) => new Point(r.Left, f.Bottom - r.Height)); }

		private Rectangle SelectionBounds()
		{
			Rectangle r = BoundsOf(Selection[0]);
			foreach (FormControlElement e in Selection)
				r = Rectangle.Union(r, BoundsOf(e));
			return r;
		}

		public void CenterHorizontallySelectedElements()
		{
			if (Selection.Count == 0)
				return;
			Rectangle r = SelectionBounds();
			int Shift = (Descriptor.FormWindowElement.FormWindow.Size.Width - r.Width) / 2 - r.X;
			MoveSelection(e => new Point(e.FormControl.Location.X + Shift, e.FormControl.Location.Y));
		}

		public void CenterVerticallySelectedElements()
		{
			if (Selection.Count == 0)
				return;
			Rectangle r = SelectionBounds();
			int Shift = (Descriptor.FormWindowElement.FormWindow.Size.Height - r.Height) / 2 - r.Y;
			MoveSelection(e => new Point(e.FormControl.Location.X, e.FormControl.Location.Y + Shift));
		}

		/// The outer two elements stay; the gaps between neighbours become equal.
		private void Equalize(bool bHorizontal)
		{
			int n = Selection.Count;
			if (n < 3)
				return;
			FormControlElement[] Sorted = new FormControlElement[n];
			((System.Collections.ICollection)Selection).CopyTo(Sorted, 0);
			Func<Rectangle, int> Start = r => bHorizontal ? r.Left : r.Top, Length = r => bHorizontal ? r.Width : r.Height;
			Array.Sort(Sorted, (a, b) => Start(BoundsOf(a)).CompareTo(Start(BoundsOf(b))));
			int Space = Start(BoundsOf(Sorted[n - 1])) - Start(BoundsOf(Sorted[0]));
			for (int i = 0; i < n - 1; i++)
				Space -= Length(BoundsOf(Sorted[i]));
			int[] Places = new int[n];
			for (int i = 0, Used = 0; i < n; Used += Length(BoundsOf(Sorted[i])), i++)
				Places[i] = Start(BoundsOf(Sorted[0])) + Used + (int)Math.Round(i * Space / (double)(n - 1));
			MoveSelection(e =>
			{
				int p = Places[Array.IndexOf(Sorted, e)];
				return bHorizontal ? new Point(p, e.FormControl.Location.Y) : new Point(e.FormControl.Location.X, p);
			});
		}

		public void EqualizeHorizontalSpacesSelectedElements() { Equalize(true); }
		public void EqualizeVerticalSpacesSelectedElements() { Equalize(false); }

		#endregion

		#region Order

		private int TopZOrder(int Sign)
		{
			int z = 0;
			foreach (FormControlElement e in Elements)
				z = Sign > 0 ? Math.Max(z, e.ZOrder) : Math.Min(z, e.ZOrder);
			return z + Sign;
		}

		private void Reorder(int Sign)
		{
			if (Selection.Count == 0)
				return;
			foreach (FormControlElement e in Selection)
			{
				e.ZOrder = TopZOrder(Sign);
				if (Sign > 0) e.Control.BringToFront(); else e.Control.SendToBack();
			}
			Descriptor.FireChangedEvent();
			ShowSelection();
		}

		public void BringToFrontSelectedElements() { Reorder(1); }
		public void SendToBackSelectedElements() { Reorder(-1); }

		public void ShowTabOrderTags()
		{
			HideTabOrderTags();
			OrderTags = new OrderTagBox[Elements.Count];
			for (int i = 0; i < Elements.Count; i++)
			{
				OrderTags[i] = new OrderTagBox(Elements, Elements[i], new Font(Font, FontStyle.Bold));
				OrderTags[i].Location = Elements[i].Control.Location;
				Controls.Add(OrderTags[i]);
				OrderTags[i].BringToFront();
			}
		}

		public void HideTabOrderTags()
		{
			foreach (OrderTagBox Tag in OrderTags)
				Tag.Dispose();
			OrderTags = new OrderTagBox[0];
		}

		#endregion
	}

	/// The snapping grid of a design view.
	public class SnappingGrid
	{
		public bool bSnap;
		public int Step = 8;
	}
}
