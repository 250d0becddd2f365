using System;

namespace FormDesigner
{
	public partial class FormDocument
	{
		public void OpenDocument(string FileName)
		{
			throw new NotImplementedException("Files and settings");
		}

		public void SaveDocument(string FileName)
		{
			throw new NotImplementedException("Files and settings");
		}
	}
}
