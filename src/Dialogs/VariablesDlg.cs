/*
 * Edits a form's variables through a list that serves as a working copy: adds, removals and edits
 * change only the list items until OK. Apply checks that every trimmed name is non-empty and used
 * only once. It then clears the collection and refills it from the list, setting ControlResult and
 * the form's DialogResult to OK. The host dialog sizes itself to the editing control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FormDescriptorNameSpace;

namespace FormDesigner.Dialogs
{
	public class VariablesDlg : Form
	{
		public VariableCollectionControl variableCollectionControl;

		public VariablesDlg(FormDocument Document, VariableCollection Variables, object Connection)
		{
			Text = "Variables of " + Document.DisplayName;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			variableCollectionControl = new VariableCollectionControl(Variables) { Dock = DockStyle.Fill };
			ClientSize = variableCollectionControl.Size;
			Controls.Add(variableCollectionControl);
		}
	}

	/// Edits a copy of a variable collection; OK applies it to the collection when every name is given once.
	public class VariableCollectionControl : UserControl
	{
		public DialogResult ControlResult = DialogResult.Cancel;
		private VariableCollection Variables;
		private ListView listVariables = new ListView { Name = "listVariables", View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false, Bounds = new Rectangle(8, 8, 264, 180) };
		private TextBox textName = new TextBox { Name = "textName", Bounds = new Rectangle(56, 196, 216, 20) };
		private TextBox textValue = new TextBox { Name = "textValue", Bounds = new Rectangle(56, 222, 216, 20) };
		/// <summary>
		/// Set while ShowSelected fills the text boxes, so their TextChanged handlers don't write
		/// the same text back into the item.
		/// </summary>
		private bool bShowing;

		public VariableCollectionControl(VariableCollection Variables)
		{
			this.Variables = Variables;
			Size = new Size(364, 252);
			listVariables.Columns.Add("Name", 110);
			listVariables.Columns.Add("Value", 150);
			foreach (Variable v in Variables)
				listVariables.Items.Add(new ListViewItem(new string[] { v.Name, v.Value }));
			Controls.AddRange(new Control[] { listVariables, textName, textValue,
				new Label { Text = "Name:", Bounds = new Rectangle(8, 199, 48, 16) }, new Label { Text = "Value:", Bounds = new Rectangle(8, 225, 48, 16) } });
			NewButton("Add", 8, delegate { AddVariable(); });
			// Removing the selected item leaves nothing selected, so ShowSelected clears and
			// disables the text boxes.
			NewButton("Remove", 38, delegate { if (Selected != null) listVariables.Items.Remove(Selected); ShowSelected(); });
			NewButton("OK", 190, delegate { Apply(); });
			NewButton("Cancel", 220, delegate { FindForm().DialogResult = DialogResult.Cancel; });
			listVariables.SelectedIndexChanged += delegate { ShowSelected(); };
			textName.TextChanged += delegate { if (!bShowing && Selected != null) Selected.Text = textName.Text; };
			textValue.TextChanged += delegate { if (!bShowing && Selected != null) Selected.SubItems[1].Text = textValue.Text; };
			ShowSelected();
		}

		private void NewButton(string Text, int Top, EventHandler Click)
		{
			Button b = new Button { Text = Text, Bounds = new Rectangle(280, Top, 75, 23) };
			b.Click += Click;
			Controls.Add(b);
		}

		/// <summary>
		/// The list allows one selection, so the first selected item is the only one.
		/// </summary>
		private ListViewItem Selected { get { return listVariables.SelectedItems.Count == 0 ? null : listVariables.SelectedItems[0]; } }

		private void ShowSelected()
		{
			bShowing = true;
			textName.Text = Selected == null ? string.Empty : Selected.Text;
			textValue.Text = Selected == null ? string.Empty : Selected.SubItems[1].Text;
			// With no selection the boxes are disabled, since their handlers would have no item to
			// write to.
			textName.Enabled = textValue.Enabled = Selected != null;
			bShowing = false;
		}

		private void AddVariable()
		{
			// Picks the lowest free default name: with Variable1 and Variable3 in the list, n
			// stops at 2.
			int n = 1;
			while (listVariables.Items.Cast<ListViewItem>().Any(i => i.Text == "Variable" + n))
				n++;
			ListViewItem Item = listVariables.Items.Add(new ListViewItem(new string[] { "Variable" + n, string.Empty }));
			listVariables.SelectedItems.Clear();
			Item.Selected = true;
			ShowSelected();
			textName.Focus();
			textName.SelectAll();
		}

		private void Apply()
		{
			List<string> Names = new List<string>();
			foreach (ListViewItem Item in listVariables.Items)
			{
				string Name = Item.Text.Trim();
				// Names are compared after trimming and with case, so "A" and "a" both pass but
				// "A" and " A " clash.
				string Error = Name.Length == 0 ? "A variable needs a name." : Names.Contains(Name) ? "The name " + Name + " is given to two variables." : null;
				if (Error != null)
				{
					MessageBox.Show(this, Error, "Variables", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					listVariables.SelectedItems.Clear();
					// Selecting the item that failed shows it in the text boxes for correction,
					// and the collection stays as it was.
					Item.Selected = true;
					return;
				}
				Names.Add(Name);
			}
			// The collection is replaced only after every name has passed, so a failed check never
			// leaves it half written.
			Variables.Clear();
			foreach (ListViewItem Item in listVariables.Items)
				Variables.Add(new Variable { Name = Item.Text.Trim(), Value = Item.SubItems[1].Text });
			ControlResult = DialogResult.OK;
			// Setting the form's DialogResult closes it when it is shown modally.
			FindForm().DialogResult = DialogResult.OK;
		}
	}
}
