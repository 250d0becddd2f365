/*
 * Drives a live designer through its view's message filter, mouse handlers and properties grid,
 * partly by reflection. It checks placing, selecting, dragging, resizing, grid editing and cloning
 * of form elements. Each test gets a new designer from DesignerTest and places elements with
 * toolbox tools, so names and positions start from an empty form.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FormDataNameSpace;
using FormDescriptorNameSpace;
using Xunit;

namespace FormDesigner.Tests
{
	public class DesignTests : DesignerTest
	{
		/// A mouse message as the element's control receives it: the view takes it.
		bool Send(FormControlElement e, int Msg, bool bCtrl)
		{
			// wParam 1 is the left-button flag and 9 adds the Ctrl flag (8). lParam packs y in the
			// high word and x in the low word, so the click lands at (3,3) in the control's own
			// coordinates.
			Message m = Message.Create(e.Control.Handle, Msg, (IntPtr)(bCtrl ? 9 : 1), (IntPtr)(3 << 16 | 3));
			return View.PreFilterMessage(ref m);
		}

		/// <summary>
		/// Sends left-button down then up. The non-short-circuit &amp; makes sure the up message is
		/// sent even if the view refuses the down message.
		/// </summary>
		bool ClickControl(FormControlElement e, bool bCtrl) { return Send(e, 0x201, bCtrl) & Send(e, 0x202, bCtrl); }

		/// <summary>
		/// Raises the grid's protected change handler as a user edit would. The designer then
		/// copies the edited descriptor values to the live controls.
		/// </summary>
		void GridEdited() { Designer.Call(d.PropertiesGrid, "OnPropertyValueChanged", new PropertyValueChangedEventArgs(null, null)); }

		[Fact]
		public void EachToolPlacesItsElementWithAUniqueName()
		{
			// Expected control class for each tool index. Tools 8 and 9 both give a DataGrid and
			// tools 10 and 11 both give a PictureBox.
			Type[] Controls = { typeof(Label), typeof(LinkLabel), typeof(Button), typeof(TextBox), typeof(CheckBox), typeof(GroupBox),
				typeof(ListBox), typeof(ComboBox), typeof(DataGrid), typeof(DataGrid), typeof(PictureBox), typeof(PictureBox) };
			for (int i = 0; i < 12; i++)
			{
				// Each tool places at a different x, for example tool 3 at (13,20).
				FormControlElement e = Place(i, 10 + i * 5, 20);
				Assert.Equal(d.ControlTools[i].Type, e.FormControl.Type);
				Assert.IsType(Controls[i], e.Control);
				Assert.Equal(d.ControlTools[i].Name + "1", e.Name);
				Assert.Equal(new Point(10 + i * 5, 20), e.FormControl.Location);
				Assert.Same(View, e.Control.Parent);
				Assert.Same(e, View.Selection[0]);
				Assert.Same(e, d.PropertiesGrid.SelectedObject);
				Assert.Equal(-1, d.ToolBox.SelectedItemIndex);
			}
			// A second Label tool placement takes the next free number, so the name ends in 2.
			Assert.Equal("Label2", Place(0, 5, 5).Name);
		}

		[Fact]
		public void ClicksSelectAndTheFormIsSelectedOnItsBackground()
		{
			FormControlElement Button = Place(2, 10, 10), Box = Place(3, 10, 60);
			Assert.True(ClickControl(Button, false));
			Assert.Same(Button, d.PropertiesGrid.SelectedObject);
			// With one element selected, the view holds eight controls beyond the two element
			// controls.
			Assert.Equal(8, View.Controls.Count - 2);
			Assert.Equal("Button1", View.SelectionString);
			ClickControl(Box, true);
			Assert.Equal(2, View.Selection.Count);
			Assert.Equal("MultipleSelectionFormControlProperty", d.PropertiesGrid.SelectedObject.GetType().Name);
			// Ctrl-clicking an already selected element removes it, which leaves Box first in the
			// selection.
			ClickControl(Button, true);
			Assert.Same(Box, View.Selection[0]);
			// A press on the empty background clears the selection and shows the form itself in
			// the grid.
			Mouse("OnMouseDown", 300, 250);
			Assert.Empty(View.Selection);
			Assert.IsType<FormSelection>(d.PropertiesGrid.SelectedObject);
			Designer.Click(d, "menuItemSelectAll");
			Assert.Equal(2, View.Selection.Count);
			Designer.Click(d, "menuItemUnSelect");
			Assert.Empty(View.Selection);
		}

		[Fact]
		public void DraggingMovesTheSelectionAndAHandleResizes()
		{
			FormControlElement a = Place(2, 10, 10), b = Place(2, 100, 10);
			ClickControl(a, true);
			Assert.Equal(2, View.Selection.Count);
			int Changes = 0;
			View.Document.FormDescriptor.Changed += delegate { Changes++; };
			Control Tracker = (Control)((ArrayList)Designer.Get(View, "Trackers"))[0];
			// The press is at (3,3) inside a at (10,10), which is (13,13) on the view. Releasing
			// at (23,43) moves by (10,30), so a goes to (20,40) and b from (100,10) to (110,40).
			Send(a, 0x203, false);
			Mouse("OnMouseMove", 23, 43);
			Mouse("OnMouseUp", 23, 43);
			Assert.True(Tracker.IsDisposed);
			Assert.Equal(new Point(20, 40), a.FormControl.Location);
			Assert.Equal(new Point(110, 40), b.FormControl.Location);
			// Moving both elements raises a single Changed event.
			Assert.Equal(1, Changes);
			Assert.True(View.Document.IsModified);
			Assert.EndsWith("*", ((StatusBar)Designer.Get(d, "statusBar")).Panels[0].Text);

			ClickControl(b, false);
			// Trackers[7] is used as the bottom-right handle.
			Control Corner = (Control)((ArrayList)Designer.Get(View, "Trackers"))[7];
			// The target is 20 right and 10 below b's bottom-right corner. It is turned into the
			// handle's coordinates because handle events carry handle-relative points.
			Point At = Corner.PointToClient(View.PointToScreen(new Point(b.Control.Right + 20, b.Control.Bottom + 10)));
			Designer.Call(View, "Handle_MouseDown", Corner, new MouseEventArgs(MouseButtons.Left, 1, 3, 3, 0));
			Designer.Call(View, "Handle_MouseMove", Corner, new MouseEventArgs(MouseButtons.Left, 1, At.X, At.Y, 0));
			Designer.Call(View, "Handle_MouseUp", Corner, new MouseEventArgs(MouseButtons.Left, 1, At.X, At.Y, 0));
			// The default button size 75x23 grows by the drag to 95x33, while the location stays
			// where the earlier drag put it.
			Assert.Equal(new Size(75 + 20, 23 + 10), b.FormControl.Size);
			Assert.Equal(new Point(110, 40), b.FormControl.Location);
		}

		[Fact]
		public void GridEditsChangeTheElementTheFormAndEverySelectedElement()
		{
			FormControlElement a = Place(0, 10, 10), b = Place(0, 10, 50);
			ClickControl(a, false);
			a.FormControl.BackColor.SetColor(Color.Red);
			GridEdited();
			Assert.Equal(Color.Red.ToArgb(), a.Control.BackColor.ToArgb());
			// Reaches the Value sub-property through type converters, the same way the grid does.
			PropertyDescriptor Value = TypeDescriptor.GetConverter(a.Contents).GetProperties(a.Contents)["Value"];
			Value.Converter.GetProperties(a.Contents.Value)["Text"].SetValue(a.Contents.Value, "Total");
			GridEdited();
			Assert.Equal("Total", a.Control.Text);

			Mouse("OnMouseDown", 300, 250);
			((FormSelection)d.PropertiesGrid.SelectedObject).FormWindow.Title = "Order";
			GridEdited();
			Assert.Equal("Order", View.Text);

			Designer.Click(d, "menuItemSelectAll");
			object Shown = View.MultipleSelection.Selection.GetType().GetProperty("FormControl").GetValue(View.MultipleSelection.Selection, null);
			// Each method signature on the multi-selection object appears only once.
			Assert.Equal(Shown.GetType().GetMethods().Length, Shown.GetType().GetMethods().Select(m => m.ToString()).Distinct().Count());
			// Moving the shared view to (15,20) offsets every selected element by the first
			// element's change (+5,+10). So b goes from (10,50) to (15,60), and the red BackColor
			// is left untouched.
			Shown.GetType().GetProperty("Location").SetValue(Shown, new Point(15, 20), null);
			GridEdited();
			Assert.Equal(new Point(15, 20), a.FormControl.Location);
			Assert.Equal(new Point(15, 60), b.FormControl.Location);
			Assert.Equal(new Point(15, 60), b.Control.Location);
			Assert.Equal(Color.Red.ToArgb(), a.FormControl.BackColor.GetColor().ToArgb());

			FormControlElement Grid = Place(8, 10, 100);
			View.Document.FormDescriptor.FormDatas.Variables.Add(new Variable { Name = "Lot", Value = "L7" });
			// Switching the grid's data source to variables and then back to none leaves its
			// DataView with no rows.
			foreach (TableDatas.TypeDatas Type in new[] { TableDatas.TypeDatas.Variables, TableDatas.TypeDatas.None })
			{
				((FormDataGrid)Grid.FormControl).Datas.Type = Type;
				GridEdited();
			}
			Assert.Empty((DataView)((DataGrid)Grid.Control).DataSource);
		}

		[Fact]
		public void CloneIsDeepEqualsComparesValuesAndTheGridFollowsPropertyOrder()
		{
			FormDocumentDescriptor Form = View.Document.FormDescriptor;
			Place(2, 10, 10);
			object Copy = null;
			FormDescriptor.Clone(ref Copy, Form);
			FormControlElement Original = Form.FormWindowElement.FormControlElements[0], Cloned = ((FormDocumentDescriptor)Copy).FormWindowElement.FormControlElements[0];
			// The clone holds its own colour object, so editing one copy leaves the other
			// unchanged.
			Assert.NotSame(Original.FormControl.BackColor, Cloned.FormControl.BackColor);
			Assert.True(FormDescriptor.Equals(Original.FormControl, Cloned.FormControl));
			Cloned.FormControl.FormFont.Size = 20;
			Assert.NotEqual(20, Original.FormControl.FormFont.Size);
			Assert.False(FormDescriptor.Equals(Original.FormControl, Cloned.FormControl));

			PropertyDescriptorCollection Props = TypeDescriptor.GetConverter(Original).GetProperties(Original);
			// The grid lists element properties in this declared order under the "Form element"
			// category.
			Assert.Equal(new[] { "Name", "Contents", "FormControl" }, new[] { Props[0].Name, Props[1].Name, Props[2].Name });
			Assert.Equal("Form element", Props[0].Category);
		}
	}
}
