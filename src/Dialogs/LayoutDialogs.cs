using System;
using System.Windows.Forms;
using FormDescriptorNameSpace;

namespace FormDesigner.Dialogs
{
	public class TabOrderDlg : Form
	{
		public TabOrderDlg(FormDocument Document, FormControlElementCollection Elements)
		{
			throw new NotImplementedException("Layout");
		}
	}

	public class SnappingGridSettingsDlg : Form
	{
		public SnappingGridSettingsDlg(SnappingGrid Grid)
		{
			throw new NotImplementedException("Layout");
		}
	}
}
