using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using FormDataNameSpace;

namespace FormDesigner
{
	/// Settings of the designer, kept in an XML file between two starts.
	public class DesignerSettings
	{
		[XmlIgnore] public string FileName { get { return "FormDesigner.settings.xml"; } }

		public Point Location { get; set; }
		public Size Size { get; set; }
		public FormWindowState WindowState { get; set; }
		public DockStyle PropertyGridContainerDock { get; set; } = DockStyle.Right;
		public Point PropertyGridContainerLocation { get; set; }
		public Size PropertyGridContainerSize { get; set; }
		public int ToolBoxWidth { get; set; } = 150;
		public DockStyle ToolBoxDock { get; set; } = DockStyle.Left;
		public bool ToolBoxAutoHide { get; set; }
		public bool ToolBoxVisible { get; set; } = true;
		public FontSettings Font { get; set; } = new FontSettings();
		public List<string> RecentFiles { get; set; } = new List<string>();
		const int MaxRecentFiles = 8;

		/// Puts a file first in the recent files, once, keeping at most MaxRecentFiles.
		public void InsertRecentFiles(string FileName)
		{
			RecentFiles.Remove(FileName);
			RecentFiles.Insert(0, FileName);
			if (RecentFiles.Count > MaxRecentFiles)
				RecentFiles.RemoveRange(MaxRecentFiles, RecentFiles.Count - MaxRecentFiles);
		}
	}
}
