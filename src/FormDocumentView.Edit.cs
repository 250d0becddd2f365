using System;

namespace FormDesigner
{
	public partial class FormDocumentView
	{
		public void CopySelectedElements() { throw new NotImplementedException("Edit"); }
		public void DeleteSelectedElements() { throw new NotImplementedException("Edit"); }
		public void PasteElements() { throw new NotImplementedException("Edit"); }
		public void UndoDocumentChanges() { throw new NotImplementedException("Edit"); }
		public void RedoDocumentChanges() { throw new NotImplementedException("Edit"); }
	}
}
