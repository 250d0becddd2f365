using System;

namespace FormDesigner
{
	public partial class FormDocumentView
	{
		public void UseSnappingGrid(bool bSnap) { throw new NotImplementedException("Layout"); }
		public void DrawSnappingGrid() { throw new NotImplementedException("Layout"); }
		public void AlignLeftSelectedElements() { throw new NotImplementedException("Layout"); }
		public void AlignRightSelectedElements() { throw new NotImplementedException("Layout"); }
		public void AlignTopSelectedElements() { throw new NotImplementedException("Layout"); }
		public void AlignBottomSelectedElements() { throw new NotImplementedException("Layout"); }
		public void CenterHorizontallySelectedElements() { throw new NotImplementedException("Layout"); }
		public void CenterVerticallySelectedElements() { throw new NotImplementedException("Layout"); }
		public void EqualizeHorizontalSpacesSelectedElements() { throw new NotImplementedException("Layout"); }
		public void EqualizeVerticalSpacesSelectedElements() { throw new NotImplementedException("Layout"); }
		public void BringToFrontSelectedElements() { throw new NotImplementedException("Layout"); }
		public void SendToBackSelectedElements() { throw new NotImplementedException("Layout"); }
		public void ShowTabOrderTags() { throw new NotImplementedException("Layout"); }
		public void HideTabOrderTags() { throw new NotImplementedException("Layout"); }
	}

	/// The snapping grid of a design view.
	public class SnappingGrid
	{
		public bool bSnap;
		public int Step = 8;
	}
}
