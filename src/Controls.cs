/*
 * Supplies three WinForms pieces for the designer window: a property grid that can tell whether
 * one of its text boxes has focus, a panel that docks a control with a title bar and a draggable
 * edge, and a menu item that measures and draws itself with a chosen font. The panel adds itself
 * to its host when it is built, and its child index there decides its place in the docking order.
 * The menu item's Font setter hides and shows the item so the menu bar lays itself out again, then
 * hides the sub-items that were hidden before.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FormDesigner
{
	public class PropertyGridEx : PropertyGrid
	{
		/// True while a value is being edited in the grid.
		public bool IsEditing { get { return Editing(this); } }

		/// <summary>
		/// Walks the control tree depth first. The grid's inline editor is a TextBoxBase, so a
		/// focused one anywhere below means an edit is under way. A parent with no children gives
		/// false.
		/// </summary>
		static bool Editing(Control Parent)
		{
			foreach (Control c in Parent.Controls)
				if ((c is TextBoxBase && c.Focused) || Editing(c))
					return true;
			return false;
		}
	}

	/// Holds a control docked on a side of the main window, with a title and a resizing edge.
	public class DockingFloatingControl : Panel
	{
		private Label Title = new Label();
		private Point DragStart;

		public DockingFloatingControl(Form Host, DockStyle Dock, Control Content, int ChildIndex, bool bFloating)
		{
			Title.Text = Content.Text.Length > 0 ? Content.Text : "Properties";
			Title.Dock = DockStyle.Top;
			Title.Height = 18;
			Title.BackColor = SystemColors.ActiveCaption;
			Title.ForeColor = SystemColors.ActiveCaptionText;
			Content.Dock = DockStyle.Fill;
			Controls.Add(Content);
			Controls.Add(Title);
			Width = 240;
			// The 4-pixel left padding is the strip the mouse grabs to resize the panel, and
			// OnMouseMove shows the split cursor over it.
			DockPadding.Left = 4;
			// When floating, Dock stays None and the Dock argument is not kept, so IsPlaced
			// reports false.
			this.Dock = bFloating ? DockStyle.None : Dock;
			Host.Controls.Add(this);
			// Docked controls are laid out in reverse z-order, so this index decides which side
			// panel claims its edge first.
			Host.Controls.SetChildIndex(this, ChildIndex);
		}

		public bool IsPlaced() { return Dock != DockStyle.None; }

		protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); Title.Height = Math.Max(18, Font.Height + 4); }

		protected override void OnMouseDown(MouseEventArgs e) { DragStart = e.Location; base.OnMouseDown(e); }

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Cursor = e.X < DockPadding.Left ? Cursors.VSplit : Cursors.Default;
			if (e.Button == MouseButtons.Left)
				Width = Math.Max(60, Width - (e.X - DragStart.X) * (Dock == DockStyle.Left ? -1 : 1));
		}
	}
}

namespace Dravenex.Windows.Forms
{
	/// A menu item that measures and draws itself with its Font.
	public class MenuItemEx : MenuItem
	{
		private Font font = SystemInformation.MenuFont;
		/// Setting it on a menu bar item has Mono lay the bar out again; showing an item shows its sub-items, so the hidden ones are hidden again.
		public Font Font
		{
			get { return font; }
			set
			{
				font = value;
				// Only a visible top-level item needs the relayout; otherwise the new font is just
				// stored for the next measure.
				if (!(Parent is MainMenu) || !Visible)
					return;
				// This list is taken before the toggle, because showing the item makes every
				// sub-item visible.
				MenuItem[] Hidden = MenuItems.Cast<MenuItem>().Where(Item => !Item.Visible).ToArray();
				Visible = false;
				Visible = true;
				foreach (MenuItem Item in Hidden)
					Item.Visible = false;
			}
		}

		/// Mono measures an owner-drawn item through OnMeasureItem only while a MeasureItem handler is attached.
		public MenuItemEx() { MeasureItem += delegate { }; }

		bool IsTopLevel { get { return Parent is MainMenu; } }

		string ShortcutText
		{
			// Empty when there is no shortcut or ShowShortcut is off, so it adds no width when
			// measured. Otherwise the Keys converter turns the Shortcut value into its display
			// text.
			get { return Shortcut == Shortcut.None || !ShowShortcut ? string.Empty : TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString((Keys)Shortcut); }
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			// A separator gets a 5-pixel band and a hidden item gets 0, so a hidden item takes no
			// room.
			if (Text == "-" || !Visible)
			{
				e.ItemHeight = Visible ? 5 : 0;
				return;
			}
			StringFormat Format = new StringFormat { HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show };
			SizeF Size = e.Graphics.MeasureString(Text, Font, int.MaxValue, Format);
			SizeF Shortcut = e.Graphics.MeasureString(ShortcutText, Font);
			// A top-level item gets 4 pixels of slack. A drop-down item gets 40 more for the check
			// column and the gap, plus the shortcut width. Example: text 50 wide with a shortcut
			// 30 wide gives 50 + 40 + 30 = 120.
			e.ItemWidth = (int)Size.Width + (IsTopLevel ? 4 : 40 + (int)Shortcut.Width);
			// The height is the text height plus 6, but at least 20.
			e.ItemHeight = Math.Max((int)Size.Height + 6, 20);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			if (!Visible)
				return;
			Graphics g = e.Graphics;
			Rectangle r = e.Bounds;
			// A disabled item never shows the highlight, even under the mouse.
			bool bSelected = (e.State & (DrawItemState.Selected | DrawItemState.HotLight)) != 0 && Enabled;
			g.FillRectangle(bSelected ? SystemBrushes.Highlight : SystemBrushes.Menu, r);
			if (Text == "-")
			{
				g.DrawLine(SystemPens.ControlDark, r.Left + 20, r.Top + 2, r.Right - 2, r.Top + 2);
				return;
			}
			Brush TextBrush = !Enabled ? SystemBrushes.GrayText : bSelected ? SystemBrushes.HighlightText : SystemBrushes.MenuText;
			StringFormat Format = new StringFormat { HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show, LineAlignment = StringAlignment.Center };
			// The 22-pixel indent on drop-down items leaves room for the check mark, which is
			// drawn at r.Left + 4.
			RectangleF TextRect = new RectangleF(r.Left + (IsTopLevel ? 2 : 22), r.Top, r.Width, r.Height);
			g.DrawString(Text, Font, TextBrush, TextRect, Format);
			if (IsTopLevel)
				return;
			if (Checked)
				g.DrawString("\u2713", Font, TextBrush, new RectangleF(r.Left + 4, r.Top, 18, r.Height), Format);
			Format.Alignment = StringAlignment.Far;
			RectangleF RightRect = new RectangleF(r.Left, r.Top, r.Width - 8, r.Height);
			// An item with sub-items shows an arrow in place of its shortcut.
			if (MenuItems.Count > 0)
				g.DrawString("\u25B8", Font, TextBrush, RightRect, Format);
			else
				g.DrawString(ShortcutText, Font, TextBrush, RightRect, Format);
		}
	}
}
