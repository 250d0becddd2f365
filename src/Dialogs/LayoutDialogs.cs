/*
 * Provides two small layout dialogs. The tab-order dialog reorders the element collection itself
 * on each Up or Down click and repaints the document view after each move. If anything moved, it
 * raises the descriptor's changed event once when it closes. The grid dialog writes the snap flag
 * and step back into the grid only when OK is clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FormDescriptorNameSpace;

namespace FormDesigner.Dialogs
{
	/// Lists the elements in tab order; Up and Down change it at once, so the tags on the view follow.
	public class TabOrderDlg : Form
	{
		public ListBox listElements = new ListBox { Bounds = new Rectangle(10, 10, 200, 200) };
		private FormDocument Document;
		private FormControlElementCollection Elements;
		private bool bChanged;

		public TabOrderDlg(FormDocument Document, FormControlElementCollection Elements)
		{
			this.Document = Document;
			this.Elements = Elements;
			Text = "Tab order";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new Size(305, 220);
			foreach (FormControlElement e in Elements)
				listElements.Items.Add(e.Name);
			Button Up = new Button { Text = "Up", Bounds = new Rectangle(220, 10, 75, 23) };
			Button Down = new Button { Text = "Down", Bounds = new Rectangle(220, 40, 75, 23) };
			Button Ok = new Button { Text = "OK", Bounds = new Rectangle(220, 187, 75, 23), DialogResult = DialogResult.OK };
			Up.Click += delegate { Move(-1); };
			Down.Click += delegate { Move(1); };
			Controls.AddRange(new Control[] { listElements, Up, Down, Ok });
			AcceptButton = CancelButton = Ok;
		}

		/// <summary>
		/// Moves the selected element by Shift places in both the collection and the list, so the
		/// two keep the same order. With no selection, or at either end, nothing happens: with 3
		/// elements, Down on index 2 gives j = 3, which is out of range.
		/// </summary>
		private void Move(int Shift)
		{
			int i = listElements.SelectedIndex, j = i + Shift;
			if (i < 0 || j < 0 || j >= Elements.Count)
				return;
			FormControlElement Element = Elements[i];
			Elements.Remove(Element);
			Elements.Insert(j, Element);
			listElements.Items.RemoveAt(i);
			listElements.Items.Insert(j, Element.Name);
			listElements.SelectedIndex = j;
			bChanged = true;
			// Invalidating the view with its children redraws the tab-order tags after each move.
			Document.View.Invalidate(true);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// The changed event is raised once, here, rather than once per move.
			if (bChanged)
				Document.FormDescriptor.FireChangedEvent();
		}
	}

	public class SnappingGridSettingsDlg : Form
	{
		public CheckBox checkSnap = new CheckBox { Text = "Snap to grid", Bounds = new Rectangle(10, 10, 200, 20) };
		public NumericUpDown numericStep = new NumericUpDown { Minimum = 2, Maximum = 100, Bounds = new Rectangle(110, 40, 60, 20) };

		public SnappingGridSettingsDlg(SnappingGrid Grid)
		{
			Text = "Snapping grid";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new Size(255, 105);
			checkSnap.Checked = Grid.bSnap;
			// Clamped to 2 because that is the NumericUpDown minimum, and setting a Value below
			// Minimum throws.
			numericStep.Value = Math.Max(2, Grid.Step);
			Button Ok = new Button { Text = "OK", Bounds = new Rectangle(90, 72, 75, 23), DialogResult = DialogResult.OK };
			Button Cancel = new Button { Text = "Cancel", Bounds = new Rectangle(170, 72, 75, 23), DialogResult = DialogResult.Cancel };
			Ok.Click += delegate { Grid.bSnap = checkSnap.Checked; Grid.Step = (int)numericStep.Value; };
			Controls.AddRange(new Control[] { checkSnap, new Label { Text = "Grid step", Bounds = new Rectangle(10, 42, 90, 20) }, numericStep, Ok, Cancel });
			AcceptButton = Ok;
			CancelButton = Cancel;
		}
	}
}
