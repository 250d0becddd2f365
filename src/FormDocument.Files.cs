using System.IO;
using System.Xml.Serialization;
using FormDescriptorNameSpace;

namespace FormDesigner
{
	public partial class FormDocument
	{
		/// Reads the form of an .xmf file; it becomes the saved state of this document.
		public void OpenDocument(string FileName)
		{
			using (StreamReader Reader = new StreamReader(FileName))
				FormDescriptor = (FormDocumentDescriptor)new XmlSerializer(typeof(FormDocumentDescriptor)).Deserialize(Reader);
			this.FileName = FileName;
			Designer.HandleFormEvents(FormDescriptor);
			SavePoints.Clear();
			CurrentPoint = -1;
			SavePoint();
			SavedPoint = CurrentPoint;
			View.Initialize();
		}

		/// Writes the form to an .xmf file; the current state becomes the saved one.
		public void SaveDocument(string FileName)
		{
			using (StreamWriter Writer = new StreamWriter(FileName))
				new XmlSerializer(typeof(FormDocumentDescriptor)).Serialize(Writer, FormDescriptor);
			this.FileName = FileName;
			SavedPoint = CurrentPoint;
			Designer.UpdateAll();
		}
	}
}
