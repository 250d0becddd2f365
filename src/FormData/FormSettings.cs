using System;
using System.Windows.Forms;

namespace FormDescriptorNameSpace
{
	public class FormSettings
	{
		public FolderCollection DefaultFolders { get; set; } = new FolderCollection();

		public static FormSettings Load()
		{
			return new FormSettings();
		}

		public void Save()
		{
			throw new NotImplementedException("Files and settings");
		}
	}

	public class Folder
	{
		public string Name { get; set; }
		public string Path { get; set; }
	}

	public class FolderCollection : System.Collections.CollectionBase
	{
		public Folder this[string Name]
		{
			get
			{
				foreach (Folder f in List)
					if (f.Name == Name)
						return f;
				Folder Default = new Folder { Name = Name, Path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) };
				List.Add(Default);
				return Default;
			}
		}
	}
}

namespace FormDataNameSpace
{
	public class FoldersDlg : Form
	{
		public FoldersDlg(FormDescriptorNameSpace.FolderCollection Folders)
		{
			throw new NotImplementedException("Files and settings");
		}
	}
}
