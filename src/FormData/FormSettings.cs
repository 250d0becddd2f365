/*
 * Loads and saves the form settings as XML under the common application data folder, and offers a
 * dialog to edit the default folders they hold. Looking up a folder by name in a FolderCollection
 * creates it when missing, pointed at the user's documents folder, so a lookup by name never gives
 * null. Load relies on this so that a "Document" folder is present. FoldersDlg writes the edited
 * paths back into the collection it was given only when OK is clicked; saving them is left to the
 * caller.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace FormDescriptorNameSpace
{
	/// Settings of the forms, kept in their own XML file beside the designer settings.
	public class FormSettings
	{
		/// <summary>
		/// Save needs this subfolder to exist already, since StreamWriter does not create
		/// directories.
		/// </summary>
		static string FileName { get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\OBTETRA\\" + "FormSettings.xml"; } }

		public FolderCollection DefaultFolders { get; set; } = new FolderCollection();

		public static FormSettings Load()
		{
			FormSettings Settings = new FormSettings();
			// With no file the defaults are kept; a file that does not deserialize as FormSettings
			// makes Deserialize throw.
			if (File.Exists(FileName))
				using (StreamReader Reader = new StreamReader(FileName))
					Settings = (FormSettings)new XmlSerializer(typeof(FormSettings)).Deserialize(Reader);
			// Reading through the name indexer adds a "Document" folder when the file had none, so
			// one is present after every Load; the returned folder itself is discarded.
			_ = Settings.DefaultFolders["Document"];
			return Settings;
		}

		public void Save()
		{
			using (StreamWriter Writer = new StreamWriter(FileName))
				new XmlSerializer(typeof(FormSettings)).Serialize(Writer, this);
		}
	}

	public class Folder
	{
		public string Name { get; set; }
		public string Path { get; set; }
	}

	public class FolderCollection : System.Collections.CollectionBase
	{
		public Folder this[int Index] { get { return (Folder)List[Index]; } }

		/// The folder of this name; a missing one is added with the user's documents folder.
		public Folder this[string Name]
		{
			get
			{
				foreach (Folder f in List)
					if (f.Name == Name)
						return f;
				// The new folder joins the list, so a lookup by name can raise Count, and the
				// folder is written out by the next Save.
				Folder Default = new Folder { Name = Name, Path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) };
				List.Add(Default);
				return Default;
			}
		}

		public int Add(Folder Folder) { return List.Add(Folder); }
	}
}

namespace FormDataNameSpace
{
	/// Lists the default folders and edits their paths.
	public class FoldersDlg : Form
	{
		public FoldersDlg(FormDescriptorNameSpace.FolderCollection Folders)
		{
			Text = "Folders";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			int y = 12;
			// One text box per folder, at the same index as the folder, so the OK handler can copy
			// the paths back by position.
			TextBox[] Paths = new TextBox[Folders.Count];
			// Rows are 28 pixels apart. With three folders, y is 12, 40 and 68 for the rows and
			// ends at 96, which puts the buttons at 104 and the client height at 139.
			for (int i = 0; i < Folders.Count; i++, y += 28)
			{
				Controls.Add(new Label { Text = Folders[i].Name, Location = new Point(12, y + 3), AutoSize = true });
				Controls.Add(Paths[i] = new TextBox { Text = Folders[i].Path, Location = new Point(100, y), Width = 300 });
			}
			Button Ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(244, y + 8) };
			Button Cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(325, y + 8) };
			// Paths are copied only on OK; Cancel leaves the collection as it was.
			Ok.Click += delegate
			{
				for (int i = 0; i < Paths.Length; i++)
					Folders[i].Path = Paths[i].Text;
			};
			Controls.AddRange(new Control[] { Ok, Cancel });
			// Enter and Escape act as OK and Cancel.
			AcceptButton = Ok;
			CancelButton = Cancel;
			ClientSize = new Size(412, y + 43);
		}
	}
}
