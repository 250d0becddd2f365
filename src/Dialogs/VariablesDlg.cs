using System;
using System.Windows.Forms;
using FormDescriptorNameSpace;

namespace FormDesigner.Dialogs
{
	public class VariablesDlg : Form
	{
		public VariableCollectionControl variableCollectionControl;

		public VariablesDlg(FormDocument Document, VariableCollection Variables, object Connection)
		{
			throw new NotImplementedException("Variables and the predefined-form wizard");
		}
	}

	public class VariableCollectionControl : UserControl
	{
		public DialogResult ControlResult = DialogResult.Cancel;
	}
}
