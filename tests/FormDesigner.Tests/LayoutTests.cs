/*
 * Drives the designer's layout commands through its menus and the TbLayout toolbar on controls
 * laid down with Place, then checks positions, drawing order, snapping and tab order. The
 * selection that a menu or mouse click makes must come before the command that uses it, and Undo
 * is expected to revert only the last step.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FormDesigner.Dialogs;
using FormDescriptorNameSpace;
using Xunit;

namespace FormDesigner.Tests
{
	public class LayoutTests : DesignerTest
	{
		/// <summary>
		/// Clicks TbLayout button number Button through TbPlacement_ButtonClick, so the numbers
		/// passed in the tests are button indexes.
		/// </summary>
		void Toolbar(int Button) { Toolbar("TbLayout", "TbPlacement_ButtonClick", Button); }

		[Fact]
		public void AlignmentTakesTheEdgeOfTheFirstSelected()
		{
			FormControlElement a = Place(2, 40, 10), b = Place(2, 10, 50), c = Place(2, 90, 90);
			c.FormControl.Size = new Size(40, 40);
			Designer.Click(d, "menuItemSelectAll");
			Designer.Click(d, "menuItemAlignLeft");
			Assert.True(Elements.Cast<FormControlElement>().All(e => e.FormControl.Location.X == 40));
			Toolbar(5);
			// Button 5 aligns every bottom on a's bottom edge, 33, so c, made 40 high, gets a top
			// of 33 - 40 = -7.
			Assert.True(Elements.Cast<FormControlElement>().All(e => e.FormControl.Location.Y + e.FormControl.Size.Height == 33));
			Assert.Equal(new Point(40, 33 - 40), c.Control.Location);
			Designer.Click(d, "menuItemUndo");
			// Undo reverts only the bottom alignment, so X stays at 40 from the earlier left
			// alignment.
			Assert.Equal(new Point(40, 90), Elements[2].FormControl.Location);
		}

		[Fact]
		public void CenteringAndEqualSpacing()
		{
			FormControlElement a = Place(2, 0, 0), b = Place(2, 100, 40), c = Place(2, 300, 80);
			Designer.Click(d, "menuItemSelectAll");
			Designer.Click(d, "menuItemSpaceHorizontal");
			// The outer elements stay where they are and the middle one moves to (0 + 300) / 2 =
			// 150.
			Assert.Equal(new[] { 0, 150, 300 }, new[] { a.FormControl.Location.X, b.FormControl.Location.X, c.FormControl.Location.X });
			Toolbar(9);
			Assert.Equal(new[] { 0, 40, 80 }, new[] { a.FormControl.Location.Y, b.FormControl.Location.Y, c.FormControl.Location.Y });
			Toolbar(7);
			// The group runs from 0 down to 80 plus a 23 high control, which is 103, so centering
			// it in 300 puts its top at (300 - 103) / 2.
			Assert.Equal((300 - 103) / 2, a.FormControl.Location.Y);
			Designer.Click(d, "menuItemCenterHorizontal");
			Assert.Equal((400 - 375) / 2, a.FormControl.Location.X);
		}

		[Fact]
		public void FrontAndBackOrderIsDrawnAndKeptByUndo()
		{
			FormControlElement a = Place(2, 10, 10), b = Place(2, 20, 20);
			Assert.True(View.Controls.GetChildIndex(b.Control) < View.Controls.GetChildIndex(a.Control));
			Designer.Click(d, "menuItemSelectAll");
			Designer.Click(d, "menuItemUnSelect");
			// With nothing selected, a click at (12, 12) hits only a, because b starts at (20,
			// 20).
			Designer.Call(View, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 12, 12, 0));
			Designer.Click(d, "menuItemBringToFont");
			Assert.True(View.Controls.GetChildIndex(a.Control) < View.Controls.GetChildIndex(b.Control));
			Toolbar(11);
			Designer.Call(View, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 300, 250, 0));
			Designer.Click(d, "menuItemUndo");
			Assert.True(View.Controls.GetChildIndex(Elements[0].Control) < View.Controls.GetChildIndex(Elements[1].Control));
			Assert.Equal("Button1", Elements[0].Name);
		}

		[Fact]
		public void SnappingGridTogglesItsDialogAppliesAndPlacesLandOnIt()
		{
			ToolBar Bar = (ToolBar)Designer.Get(d, "TbLayout");
			Bar.Buttons[0].Pushed = true;
			Toolbar(0);
			Assert.True(View.SnappingGrid.bSnap);
			// With the 8 pixel step, 13 and 21 round to the nearest lines, 16 and 24, and Snap
			// takes 11 and 5 to 8.
			Assert.Equal(new Point(16, 24), Place(2, 13, 21).FormControl.Location);
			Assert.Equal(new Point(8, 8), View.Snap(new Point(11, 5)));
			Designer.Answer(f => { ((SnappingGridSettingsDlg)f).numericStep.Value = 10; return Designer.Press(f, "OK"); });
			Designer.Click(d, "menuItemSnappingGrid");
			Assert.Equal(10, View.SnappingGrid.Step);
			Assert.Equal(new Point(10, 30), Place(2, 14, 26).FormControl.Location);
			Designer.Answer(f => { ((SnappingGridSettingsDlg)f).checkSnap.Checked = false; return Designer.Press(f, "Cancel"); });
			Designer.Click(d, "menuItemSnappingGrid");
			// Cancel discards the unchecked box, so snapping stays on.
			Assert.True(View.SnappingGrid.bSnap);
			Bar.Buttons[0].Pushed = false;
			Toolbar(0);
			Assert.Equal(new Point(14, 26), Place(2, 14, 26).FormControl.Location);
		}

		[Fact]
		public void TabOrderDialogReordersTheElementsWhileTheTagsShowIt()
		{
			Place(2, 10, 10);
			Place(2, 10, 50);
			int Tags = 0;
			Designer.Answer(f =>
			{
				// Counted while the dialog is still open, where one tag per element is expected.
				Tags = View.Controls.OfType<OrderTagBox>().Count();
				TabOrderDlg Dlg = (TabOrderDlg)f;
				Dlg.listElements.SelectedIndex = 1;
				Designer.Press(f, "Up");
				return Designer.Press(f, "OK");
			});
			Designer.Click(d, "menuItemTabOrder");
			Assert.Equal(2, Tags);
			Assert.Empty(View.Controls.OfType<OrderTagBox>());
			Assert.Equal("Button2", Elements[0].Name);
			Assert.True(View.Document.IsModified);
			Designer.Click(d, "menuItemUndo");
			Assert.Equal("Button1", Elements[0].Name);
		}
	}
}
