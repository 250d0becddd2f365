using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FormDataNameSpace;
using FormDescriptorNameSpace;

namespace FormGenerator
{
	/// Runs a form: builds a real window from its descriptor, binds its controls to the form's variables and runs the buttons' actions.
	public class FormGenerator
	{
		private Form Designer;
		private List<Form> RunForms = new List<Form>();

		public FormGenerator(Form Designer)
		{
			this.Designer = Designer;
		}

		public void Execute(FormDocumentDescriptor Form, object Connection, Point Location)
		{
			Form Window = new Form { StartPosition = FormStartPosition.Manual, Location = Location, FormBorderStyle = FormBorderStyle.FixedSingle, MaximizeBox = false };
			if (Designer.IsMdiContainer)
				Window.MdiParent = Designer;
			new Run(Form, Connection, Window);
			RunForms.Add(Window);
			Window.FormClosed += delegate { RunForms.Remove(Window); };
			Window.Show();
		}

		public void CloseAllForm()
		{
			foreach (Form Window in RunForms.ToArray())
				Window.Close();
		}

		/// One run window: its controls show and edit the variables of its form.
		private class Run
		{
			private FormDocumentDescriptor Form;
			private object Connection;
			private List<PictureBox> Previews = new List<PictureBox>();
			private List<System.Action> Shows = new List<System.Action>();

			public Run(FormDocumentDescriptor Form, object Connection, Form Window)
			{
				this.Form = Form;
				this.Connection = Connection;
				Form.FormWindowElement.Window = Window;
				Form.FormWindowElement.UpdateWindowWithFormWindow(Form);
				FormControlElementCollection Elements = Form.FormWindowElement.FormControlElements;
				foreach (FormControlElement Element in Elements.DrawingOrder())
				{
					Control Control = Element.FormControl.CreateControl();
					Element.FormControl.UpdateControl(Control, Element, Form);
					Control.TabIndex = Elements.IndexOf(Element);
					Bind(Control, Element);
					Window.Controls.Add(Control);
					Control.BringToFront();
				}
				RefreshPreviews();
			}

			private Variable Var(Contents Contents)
			{
				return Contents.Value is VariableContents ? Form.FormDatas.Variables[((VariableContents)Contents.Value).VariableName] : null;
			}

			private void Bind(Control Control, FormControlElement Element)
			{
				if (Element.FormControl.Type == ControlType.Preview || Element.FormControl.Type == ControlType.WebPicture)
					Previews.Add((PictureBox)Control);
				else if (Element.FormControl.Type == ControlType.Button)
					Control.Click += delegate { RunActions(((FormButton)Element.FormControl).Actions); };
				else if (Element.FormControl is FormDataGrid && ((FormDataGrid)Element.FormControl).Datas.Type == TableDatas.TypeDatas.Variables)
					((DataGrid)Control).DataSource = VariableTable(((FormDataGrid)Element.FormControl).Datas.Table);
				Variable v = Var(Element.Contents);
				if (v == null)
					return;
				if (Control is CheckBox)
				{
					CheckBox Box = (CheckBox)Control;
					Box.Text = v.Name;
					System.Action Show = () => Box.Checked = v.Value == "1" || string.Equals(v.Value, "true", StringComparison.OrdinalIgnoreCase);
					Show();
					Shows.Add(Show);
					Box.CheckedChanged += delegate { SetValue(v, Box.Checked ? "1" : "0"); };
				}
				else if (Control is ListBox)
				{
					ListBox List = (ListBox)Control;
					Shows.Add(() => { if ((string)List.Items[0] != v.Value) List.Items[0] = v.Value; });
					List.SelectedIndexChanged += delegate { if (List.SelectedItem != null) SetValue(v, List.SelectedItem.ToString()); };
				}
				else if (Control is TextBox || Control is ComboBox)
				{
					Shows.Add(() => { if (Control.Text != v.Value) Control.Text = v.Value; });
					Control.TextChanged += delegate { SetValue(v, Control.Text); };
				}
			}

			/// The rows of a variables table, or every variable of the form when the table has none.
			private DataTable VariableTable(Table Table)
			{
				List<Variable> Rows = new List<Variable>();
				if (Table.Columns.Count > 1 && Table.Columns[1].Items.Count > 0)
				{
					foreach (InputColumnItem Item in Table.Columns[1].Items)
						if (Var(Item.Contents) != null)
							Rows.Add(Var(Item.Contents));
				}
				else
					foreach (Variable v in Form.FormDatas.Variables)
						Rows.Add(v);
				DataTable Data = new DataTable("Variables");
				Data.Columns.Add("Name").ReadOnly = true;
				Data.Columns.Add("Value");
				foreach (Variable v in Rows)
					Data.Rows.Add(v.Name, v.Value);
				Data.DefaultView.AllowNew = false;
				Data.DefaultView.AllowDelete = false;
				Data.ColumnChanged += (s, e) => SetValue(Rows[Data.Rows.IndexOf(e.Row)], Convert.ToString(e.ProposedValue));
				Shows.Add(delegate
				{
					for (int i = 0; i < Rows.Count; i++)
						if (Convert.ToString(Data.Rows[i][1]) != Rows[i].Value)
							Data.Rows[i][1] = Rows[i].Value;
				});
				return Data;
			}

			/// Writes a value the user entered and shows it in every control bound to the variable.
			private void SetValue(Variable v, string Value)
			{
				if (v.Value == Value)
					return;
				v.Value = Value;
				foreach (System.Action Show in Shows)
					Show();
				RefreshPreviews();
			}

			private string Label { get { return Form.FormDatas.AttachedLabel.Value; } }

			private object Call(string Name, params object[] Args)
			{
				return Connection.GetType().GetMethod(Name).Invoke(Connection, Args);
			}

			private void RefreshPreviews()
			{
				if (string.IsNullOrEmpty(Label))
					return;
				foreach (PictureBox Preview in Previews)
				{
					if (Preview.Image != null)
						Preview.Image.Dispose();
					Preview.Image = (Image)Call("GetLabelPreview", Label, Form.FormDatas.Variables, Preview.Width, Preview.Height);
				}
			}

			private void RunActions(ActionCollection Actions)
			{
				foreach (FormDataNameSpace.Action Action in Actions)
					if (Action.Name == "Print")
						Print(Action);
					else if (Action.Name == "ShowSelectPrinterDialog")
						Call("SelectPrinter");
			}

			/// Prints the attached label with the form's variables, as many times as the quantity parameter says.
			private void Print(FormDataNameSpace.Action Action)
			{
				Parameter p = Action.Parameters.Count > 0 ? Action.Parameters[0] : null;
				Variable QuantityVariable = p != null && p.Type == Parameter.ParameterType.Variable ? Form.FormDatas.Variables[p.Value] : null;
				string Quantity = p == null ? null : p.Type == Parameter.ParameterType.Fixed ? p.Value : QuantityVariable == null ? null : QuantityVariable.Value;
				int Count;
				if (!int.TryParse(Quantity, out Count) || Count < 1)
					MessageBox.Show("The print quantity \"" + Quantity + "\" is not a whole number above zero: nothing was printed.", "Print");
				else
					Call("PrintLabel", Label, Form.FormDatas.Variables, Count);
			}
		}
	}
}
