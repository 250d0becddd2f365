/*
 * Builds predefined print forms from a wizard description, keeps the active document and view in
 * step with MDI activation, refreshes the toolbar and status bar, and handles the file commands
 * (new, open, save, save as, recent files) from menus and the file toolbar. ActiveDocument and
 * ActiveView are the shared state: OnViewActivate sets them, and almost every other method reads
 * them. CreatePredefinedForm fills whatever document is active, so NewDocument must run first, as
 * menuItemPredefinedForm_Click does. Opening and saving both end by pushing the file name into
 * DesignerSettings' recent files, which the Recent Files menu rebuilds from on each popup.
 */
using System;
using System.Resources;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;
using System.IO;
using ToolBoxLib;
using FormDataNameSpace;
using FormDescriptorNameSpace;
using Dravenex.Windows.Forms;
using System.Xml.Serialization;
using FormDesigner.Dialogs;
using Action = FormDataNameSpace.Action;

namespace FormDesigner {
	#region FormDesigner
	public partial class FormDesigner : Form {
		#region CreatePredefinedForm
		/// <summary>
		/// Lays out a complete print form in the active document's descriptor, in pixels derived
		/// from measured text. It sets the title and attached label, sizes the window, then adds a
		/// title label, either one label/datafield pair per variable or a single variable grid, an
		/// optional print-quantity row, an optional Select printer button, the Print button and an
		/// optional preview. It then initializes the view, prunes grid rows for variables the
		/// description does not contain, and marks a save point.
		/// </summary>
		private void CreatePredefinedForm(PredefinedFormDescription Description) {
			int nTopMargin = 50;
			int nLeftMargin = 20;
			int nRightMargin = 20;
			int nBottomMargin = 10;
			int nVerticalSpacing = 10;
			int nVerticalSpacingBeforeButtons = 20;
			int nHorizontalSpacing = 10;
			int nZoneSpacing = 30;
			int nButtonSpacing = 30;

			// The 100x100 bitmap only supplies a Graphics for MeasureString, and the TextBox only
			// supplies its default size for the chosen font; all of these are disposed near the
			// end.
			Bitmap Surface = new Bitmap(100,100);
			Graphics graphics = Graphics.FromImage(Surface);
			TextBox textBox = new TextBox();
			textBox.Font = Description.Font;
			Size TextBoxSize = textBox.Size;
			// Names are measured in bold because the labels that show them are drawn bold.
			Font LabelFont = new Font(Description.Font, Description.Font.Style | FontStyle.Bold);

			string sPrinterLabel = "Select printer";
			string sPrintLabel = "Print";

			SizeF SizeTemp = graphics.MeasureString(sPrinterLabel,Description.Font);
			// Both buttons share this size, which comes from the longer "Select printer" caption:
			// text width plus 10, and twice the text height.
			Size ButtonSize = new Size((int)(SizeTemp.Width+10),(int)(SizeTemp.Height*2));
			
			// When only the Print button is shown, it is made twice as wide and twice as tall.
			if(!Description.bDisplaySelectPrinter) {
				ButtonSize.Width *= 2;
				ButtonSize.Height *= 2;
			}
			
			FileSelect fileSelect = new FileSelect();
			fileSelect.IsVariable = false;
			// The label path is stored as a fixed, non-variable value and attached to the form
			// data.
			fileSelect.Value = Description.Label;

			FormDocumentDescriptor Desc = ActiveDocument.FormDescriptor;
			Desc.FormWindowElement.FormWindow.Title = Description.FormName;
			Desc.FormDatas.AttachedLabel = fileSelect;

			VariableCollection Variables = Description.VariablesInForm;

			FormControlElementCollection FormControlElements = Desc.FormWindowElement.FormControlElements;

			// These track the widest variable name and the widest value, rounded up to whole
			// pixels; with no variables both stay 0.
			int nMaxVarNameWidth = 0;
			int nMaxVarValueWidth = 0;

			foreach(Variable Var in Variables) {
				SizeF TextSize = graphics.MeasureString(Var.Name,LabelFont);
				if(TextSize.Width > nMaxVarNameWidth)
					nMaxVarNameWidth = (int)Math.Ceiling(TextSize.Width);
				TextSize = graphics.MeasureString(Var.Value,LabelFont);
				if(TextSize.Width > nMaxVarValueWidth)
					nMaxVarValueWidth = (int)Math.Ceiling(TextSize.Width);
			}

			Rectangle InputFieldZone = Rectangle.Empty;

			// Vertical zone: the width is the name column, plus a left-margin gap, plus one text
			// box; the height is count*(2*TextBoxHeight-1). For example, 3 variables with 20px
			// boxes give 3*39 = 117.
			if(Description.InputFieldsDisposition == PredefinedFormDescription.Disposition.Vertical) {
				InputFieldZone = new 
					Rectangle(nLeftMargin, 
						nTopMargin + nVerticalSpacing,
						nMaxVarNameWidth + nLeftMargin + TextBoxSize.Width,
						Description.VariablesInForm.Count * (2*TextBoxSize.Height-1));
			}
			else {
				// Any other disposition gets a fixed grid zone. The widest text is clamped to
				// 75..200, doubled for two columns and increased by 30, and the height is 15
				// text-box heights. A widest text of 250 gives 430 wide; a widest text of 40 gives
				// 180.
				InputFieldZone = new 
					Rectangle(nLeftMargin, 
						nTopMargin + nVerticalSpacing,  
						nButtonSpacing + Math.Max(75,Math.Min(200,Math.Max(nMaxVarNameWidth, nMaxVarValueWidth)))*2,
						15*TextBoxSize.Height);
			}

			Size FormSize;

			// The buttons sit right of the zone, so the width adds zone spacing and one or two
			// buttons (plus a 10px gap for two). For example, a 180x300 zone with 100x30 buttons
			// and the printer button gives a width of 20+180+30+200+10+20 = 460 and a height of
			// 50+10+300+10+30+20 = 420.
			if(Description.bDisplaySelectPrinter)
				FormSize = new Size(nLeftMargin+InputFieldZone.Width+nZoneSpacing+ButtonSize.Width*2+nHorizontalSpacing+nRightMargin,
					nTopMargin+nVerticalSpacing+InputFieldZone.Height+nVerticalSpacing+ButtonSize.Height+nVerticalSpacingBeforeButtons);
			else
				FormSize = new Size(nLeftMargin+InputFieldZone.Width+nZoneSpacing+ButtonSize.Width+nRightMargin,
					nTopMargin+nVerticalSpacing+InputFieldZone.Height+nBottomMargin+ButtonSize.Height+nVerticalSpacingBeforeButtons);

			Desc.FormWindowElement.FormWindow.Size = FormSize;

			FormControlElement element = null;
			FormControlElement VariableGridElement = null;

			// The title label spans the whole form width across the top margin band, in bold text
			// at twice the font size, centered.
			element = new FormControlElement();
			element.SetFormControlType(ControlType.Label);
			element.Name = "LabelTitle";
			element.Contents.Type = Contents.TypeContents.Fixed;
			element.Contents.Value = new FixedContents();
			string strTitle;
			// With no form name, the title is the label's file name after the last backslash, with
			// the last extension dropped: "C:\lbl\ship.box.lbl" becomes "ship.box". With no
			// backslash, LastIndexOf gives -1, so Substring(0) keeps the whole string.
			if(Description.FormName != string.Empty)
				strTitle = Description.FormName;
			else {
				int nIndex = Description.Label.LastIndexOf('\\');
				strTitle = Description.Label.Substring(nIndex+1);
				if(strTitle.LastIndexOf('.') >= 0)
					strTitle = strTitle.Substring(0,strTitle.LastIndexOf('.'));
			}
			((FixedContents)element.Contents.Value).Text = strTitle;
			element.FormControl.Location = new Point(0, 0);
			element.FormControl.Size = new Size(FormSize.Width,nTopMargin);
			element.FormControl.BackColor.SetColor(SystemColors.Control);
			element.FormControl.FormFont.SetFont(Description.Font);
			element.FormControl.FormFont.Bold = true;
			element.FormControl.FormFont.Size = element.FormControl.FormFont.Size * 2;
			((FormLabel)element.FormControl).TextAlignment = ContentAlignment.MiddleCenter;
			FormControlElements.Add(element);

                    
			// The first row starts at the top-left corner of the input zone.
			Point ThisControlLocation = new Point(nLeftMargin, nTopMargin + nVerticalSpacing);

			# region Zone des ( Variable Label + Variable Value )

			if(Description.InputFieldsDisposition == PredefinedFormDescription.Disposition.Vertical) {

				// Each variable yields a bold label named Name+"Label" and a datafield named
				// Name+" Text", bound to the variable by name through VariableContents.
				for(int nVariable=0; nVariable<Description.VariablesInForm.Count; nVariable++) {
					Variable Var = Description.VariablesInForm[nVariable];

					#region Label with Variable Name

					element = new FormControlElement();
					element.SetFormControlType(ControlType.Label);
					element.Name = Var.Name + "Label";
					element.Contents.Type = Contents.TypeContents.Fixed;
					element.Contents.Value = new FixedContents();
					((FixedContents)element.Contents.Value).Text = Var.Name;
					element.FormControl.Location = ThisControlLocation;
					element.FormControl.BackColor.SetColor(SystemColors.Control);
					element.FormControl.FormFont.SetFont(Description.Font);
					element.FormControl.FormFont.Bold = true;
					SizeTemp = graphics.MeasureString(Var.Name,LabelFont);
					// Every label is widened to the widest name plus 1, so all datafields line up
					// in one column.
					element.FormControl.Size = new Size(nMaxVarNameWidth+1,(int)(SizeTemp.Height*1.5));
					FormControlElements.Add(element);
					#endregion

					#region TextBox with variable value
					element = new FormControlElement();
					element.SetFormControlType(ControlType.Datafield);
					element.Name = Var.Name + " Text";
					element.Contents.Type = Contents.TypeContents.Variable;
					element.Contents.Value = new VariableContents();
					((VariableContents)element.Contents.Value).VariableName = Var.Name;
					Point TextBoxLocation = ThisControlLocation;
					// The datafield starts after the name column plus a left-margin gap, which
					// matches the zone width formula.
					TextBoxLocation.X += nMaxVarNameWidth + nLeftMargin;
					element.FormControl.Location = TextBoxLocation;
					element.FormControl.Size = TextBoxSize;
					element.FormControl.BackColor.SetColor(Color.White);
					element.FormControl.FormFont.SetFont(Description.Font);
					FormControlElements.Add(element);
					#endregion

					// Rows advance by two text-box heights.
					ThisControlLocation.Y += (TextBoxSize.Height*2);
				}

			}
			else if(Description.InputFieldsDisposition == PredefinedFormDescription.Disposition.Grid) {
				#region Create VariablesGrid
				// Grid disposition uses one Vargrid that fills the input zone. It is kept in
				// VariableGridElement so that its table can be filled and pruned after the view is
				// initialized.
				element = new FormControlElement();
				element.SetFormControlType(ControlType.Vargrid);
				element.Name = "VariablesGrid";
				element.Contents.Type = Contents.TypeContents.Fixed;
				element.Contents.Value = new FixedContents();
				((FixedContents)element.Contents.Value).Text = "Variable Grid";
				element.FormControl.Location = InputFieldZone.Location;
				element.FormControl.Size = new Size(InputFieldZone.Width,InputFieldZone.Height);
				((FormDataGrid)element.FormControl).ForeColor.SetColor(SystemColors.WindowText);
				((FormDataGrid)element.FormControl).BackColor.SetColor(SystemColors.Window);
				((FormDataGrid)element.FormControl).CaptionBackColor.SetColor(SystemColors.ActiveCaption);
				((FormDataGrid)element.FormControl).CaptionForeColor.SetColor(SystemColors.ActiveCaptionText);
				((FormDataGrid)element.FormControl).HeaderBackColor.SetColor(SystemColors.Control);
				((FormDataGrid)element.FormControl).HeaderForeColor.SetColor(SystemColors.ControlText);
				((FormDataGrid)element.FormControl).SelectionBackColor.SetColor(SystemColors.ActiveCaption);
				((FormDataGrid)element.FormControl).SelectionForeColor.SetColor(SystemColors.ActiveCaptionText);
				element.FormControl.FormFont.SetFont(Description.Font);
				((FormDataGrid)element.FormControl).Datas.Type = TableDatas.TypeDatas.Variables;
				((FormDataGrid)element.FormControl).SetTableDefaultProperties();
				VariableGridElement = element;
				FormControlElements.Add(element);
				#endregion
			}
			#endregion

			#region Zone des (Print qty label + Print qty value)
			// This adds a "PrintQty" variable to the form data so that the datafield below and the
			// Print action can both refer to it; the row sits just under the input zone.
			if(Description.bDisplayQuantityPrint) {
				#region Label for Print Qty and TextBox for Print Qty


				ThisControlLocation = new Point(nLeftMargin,InputFieldZone.Bottom+nVerticalSpacing);
				
				string QuantityString = "PrintQty";
				Variable QuantityVariable = new Variable();
				QuantityVariable.Name = QuantityString;
				Desc.FormDatas.Variables.Add(QuantityVariable);

				element = new FormControlElement();
				element.SetFormControlType(ControlType.Label);
				element.Name = "QuantityPrintLabel";
				element.Contents.Type = Contents.TypeContents.Fixed;
				element.Contents.Value = new FixedContents();
				((FixedContents)element.Contents.Value).Text = "Print quantity";
				element.FormControl.Location = ThisControlLocation;
				element.FormControl.BackColor.SetColor(SystemColors.Control);
				element.FormControl.FormFont.SetFont(Description.Font);
				element.FormControl.FormFont.Bold = true;
				SizeF PrintQuantityTextSize = graphics.MeasureString(((FixedContents)element.Contents.Value).Text, LabelFont);
				// The label is sized to its measured text, 1px wider and twice as tall.
				element.FormControl.Size = new Size(((int)PrintQuantityTextSize.Width)+1,((int)(PrintQuantityTextSize.Height*2)));
				FormControlElements.Add(element);
				element = new FormControlElement();
				element.SetFormControlType(ControlType.Datafield);
				element.Name = "QuantityPrintText";
				element.Contents.Type = Contents.TypeContents.Variable;
				element.Contents.Value = new VariableContents();
				((VariableContents)element.Contents.Value).VariableName = QuantityString;
				Point TextBoxLocation = ThisControlLocation;
				// The datafield starts after whichever is wider, this label or the variable name
				// column, so it aligns with the variable datafields when names are longer.
				TextBoxLocation.X += Math.Max((int)PrintQuantityTextSize.Width,nMaxVarNameWidth) + nLeftMargin;
				element.FormControl.Location = TextBoxLocation;
				element.FormControl.Size = TextBoxSize;
				element.FormControl.BackColor.SetColor(Color.White);
				element.FormControl.FormFont.SetFont(Description.Font);
				FormControlElements.Add(element);
				#endregion
			}
			#endregion

			#region Select printer and print buttons

			Point ButtonLocation = Point.Empty;

			// Button Select Printer
			if(Description.bDisplaySelectPrinter) {
				// Buttons share one row to the right of the input zone, 10px below its bottom
				// edge.
				ButtonLocation = new Point(InputFieldZone.Right + nZoneSpacing,InputFieldZone.Bottom + nVerticalSpacing);
				#region Create Button Select Printer
				element = new FormControlElement();
				element.SetFormControlType(ControlType.Button);
				element.Name = "SelectPrinterButton";
				element.Contents.Type = Contents.TypeContents.Fixed;
				element.Contents.Value = new FixedContents();
				((FixedContents)element.Contents.Value).Text = sPrinterLabel;
				element.FormControl.Location = ButtonLocation;
				element.FormControl.FormFont.SetFont(Description.Font);
				element.FormControl.Size = ButtonSize;
				element.FormControl.BackColor.SetColor(SystemColors.Control);
				Action CmdSelect = new Action();
				// The action gets a name and default parameters only when the shared action list
				// has "ShowSelectPrinterDialog"; otherwise an unnamed action is still attached.
				if(SharedDatas.AvailableActions["ShowSelectPrinterDialog"] != null) {
					CmdSelect.Name = SharedDatas.AvailableActions["ShowSelectPrinterDialog"].Name;
					CmdSelect.CreateDefaultParameters();
				}
				((FormButton)element.FormControl).Actions.Add(CmdSelect);
				FormControlElements.Add(element);
				#endregion
			}

			// Button Print
			ButtonLocation = new Point(InputFieldZone.Right + nZoneSpacing,InputFieldZone.Bottom + nVerticalSpacing);
			if(Description.bDisplaySelectPrinter)
				ButtonLocation.X += ButtonSize.Width + nHorizontalSpacing;
			#region Create Button Print
			element = new FormControlElement();
			element.SetFormControlType(ControlType.Button);
			element.Name = "PrintButton";
			element.Contents.Type = Contents.TypeContents.Fixed;
			element.Contents.Value = new FixedContents();
			((FixedContents)element.Contents.Value).Text = sPrintLabel;
			element.FormControl.Location = ButtonLocation;
			element.FormControl.Size = ButtonSize;
			element.FormControl.BackColor.SetColor(SystemColors.Control);
			element.FormControl.FormFont.SetFont(Description.Font);
			Action CmdPrint = new Action();
			// When the quantity row exists, the first Print parameter becomes a variable reference
			// to PrintQty, so the print count is read from that field.
			if(SharedDatas.AvailableActions["Print"].Name != null) {
				CmdPrint.Name = SharedDatas.AvailableActions["Print"].Name;
				CmdPrint.CreateDefaultParameters();
				if(Description.bDisplayQuantityPrint) {
					CmdPrint.Parameters[0].Type = Parameter.ParameterType.Variable;
					CmdPrint.Parameters[0].Value = "PrintQty";
				}
			}
			((FormButton)element.FormControl).Actions.Add(CmdPrint);
			FormControlElements.Add(element);
			#endregion

			#endregion

			#region Zone for Preview
			if(Description.bDisplayPreview) {
				#region Create Preview PictureBox

				// The preview takes the column right of the zone, which is exactly the button
				// row's width (210 in the 460x420 example). Its top aims for a square above the
				// buttons, 420-10-30-20-210 = 150, but never above the top margin. Its height runs
				// from there to 420-40-30, giving 200.
				int nPreviewWidth = FormSize.Width-nRightMargin-(InputFieldZone.Right+nZoneSpacing);
				ThisControlLocation = new Point(FormSize.Width-nRightMargin-nPreviewWidth,Math.Max(nTopMargin,FormSize.Height-nBottomMargin-ButtonSize.Height-nVerticalSpacingBeforeButtons-nPreviewWidth));
				Rectangle PreviewZone = new Rectangle(ThisControlLocation,new Size(nPreviewWidth,FormSize.Height-2*nVerticalSpacingBeforeButtons-ButtonSize.Height-ThisControlLocation.Y));
				
				element = new FormControlElement();
				element.SetFormControlType(ControlType.Preview);
				element.Name = "Preview";
				element.FormControl.Location = ThisControlLocation;
				element.FormControl.Size = PreviewZone.Size;
				element.FormControl.BackColor.SetColor(Color.Blue);
				FormControlElements.Add(element);
				#endregion
			}
			#endregion
			// The measuring objects are released before the view is built; nothing after this line
			// measures text.
			graphics.Dispose();
			Surface.Dispose();
			textBox.Dispose();
			LabelFont.Dispose();

			// The grid pruning below runs only after the view has been initialized from the
			// finished descriptor.
			ActiveView.Initialize();

			if(Description.InputFieldsDisposition == PredefinedFormDescription.Disposition.Grid) {
				if(VariableGridElement != null) {
					// A variables table is filled from the whole descriptor rather than from the
					// current label.
					if(((FormDataGrid)VariableGridElement.FormControl).Datas.Table is VariablesTableDatas) {
						((VariablesTableDatas)((FormDataGrid)VariableGridElement.FormControl).Datas.Table).FromCurrentLabel = false;
						((VariablesTableDatas)((FormDataGrid)VariableGridElement.FormControl).Datas.Table).FillTable(Desc);
					}
					// remove available variables in predefined form descriptions to set up the variable grid
					if(((FormDataGrid)VariableGridElement.FormControl).Datas.Table.Columns.Count > 0) {
						// Rows are read from the first column and walked backwards, so RemoveAt
						// does not shift rows that are still to be visited. A row whose fixed name
						// is not found in Description.VariablesInForm is removed at the same index
						// from every column, which keeps the columns aligned.
						Column Column = ((FormDataGrid)VariableGridElement.FormControl).Datas.Table.Columns[0];
						for(int nCurrentItemIndex=Column.Items.Count-1; nCurrentItemIndex>=0; nCurrentItemIndex--) {
							if(Column.Items[nCurrentItemIndex] is InputColumnItem) {
								InputColumnItem InputColumnItem = (InputColumnItem)Column.Items[nCurrentItemIndex];
								if(InputColumnItem.Contents.Value is FixedContents) {
									string sName = ((FixedContents)InputColumnItem.Contents.Value).Text;
									if(Variables[sName] == null) {
										// variable doesn't exist => remove all column items
										foreach(Column ItemColumn in ((FormDataGrid)VariableGridElement.FormControl).Datas.Table.Columns)
											ItemColumn.Items.RemoveAt(nCurrentItemIndex);
									}
								}
							}
						}
					}
				}
				// The grid control is then rebuilt from its element after the table changes.
				VariableGridElement.UpdateControlWithFormControlElement(Desc);	// refresh the variable grid with the new info
			}

			// The save point is taken only after every generated control and variable is in place.
			ActiveDocument.SavePoint();
		}
		#endregion

		#region Event
		/// <summary>
		/// ActiveView and ActiveDocument follow the active MDI child when it is a form view. When
		/// no child is active, both are cleared along with the property grid. Any other child type
		/// leaves them unchanged.
		/// </summary>
		private void OnViewActivate(object sender, EventArgs e) {
			if(ActiveMdiChild is FormDocumentView) {
				ActiveView = (FormDocumentView)ActiveMdiChild;
				ActiveDocument = ActiveView.Document;
			}
			else if(ActiveMdiChild == null) {
				ActiveDocument = null;
				ActiveView = null;
				PropertiesGrid.SelectedObject = null;
			}
			UpdateAll();
		}
		#endregion

		#region Update Method
		/// <summary>
		/// Every activation or state change funnels here, so the property grid, status bar and
		/// toolbar reflect the current ActiveDocument and ActiveView.
		/// </summary>
		public void UpdateAll() {
			if(PropertiesGrid != null) 
				PropertiesGrid.Refresh();
			UpdateStatusBar();
			UpdateToolBars();
		}

		/// <summary>
		/// Alignment needs at least 2 selected controls, centering needs at least 1, and equal
		/// spacing needs at least 3. Z-order needs a selection object and more than one control in
		/// the form.
		/// </summary>
		public void UpdateToolBars() {
			TbButtonSave.Enabled = (ActiveDocument != null);
			TbButtonCopy.Enabled =  TbButtonCut.Enabled = TbButtonDelete.Enabled = TbButtonPaste.Enabled = (ActiveDocument != null);
			TbButtonSnapGrid.Enabled = (ActiveDocument != null);
			TbButtonUndo.Enabled = (ActiveDocument != null && ActiveDocument.CanUndo);
			TbButtonRedo.Enabled = (ActiveDocument != null && ActiveDocument.CanRedo);
			TbButtonSnapGrid.Pushed = (ActiveView != null && ActiveView.SnappingGrid.bSnap);
			TbButtonAlignBottom.Enabled = TbButtonAlignLeft.Enabled = TbButtonAlignRight.Enabled = TbButtonAlignTop.Enabled = 
				(ActiveView != null && ActiveView.Selection != null && ActiveView.Selection.Count > 1);
			TbButtonCenterHorizontally.Enabled = TbButtonCenterVertically.Enabled =
				(ActiveView != null && ActiveView.Selection != null && ActiveView.Selection.Count > 0);
			TbButtonEqualSpaceHoriz.Enabled = TbButtonEqualSpaceVert.Enabled =
				(ActiveView != null && ActiveView.Selection != null && ActiveView.Selection.Count > 2);
			TbButtonBringToFront.Enabled = TbButtonSendToBack.Enabled =
				(ActiveView != null && ActiveView.Selection != null && ActiveDocument.FormDescriptor.FormWindowElement.FormControlElements.Count > 1);
		}

		/// <summary>
		/// Panel 0 shows the document name with a trailing "*" when modified, panel 1 shows the
		/// selection text and panel 2 the cursor position; each is blanked when there is no
		/// document or view.
		/// </summary>
		public void UpdateStatusBar() {
			if(ActiveDocument != null) {
				statusBar.Panels[0].Text = ActiveDocument.DisplayName;
				if(ActiveDocument.IsModified)
					statusBar.Panels[0].Text += "*";
			}
			else
				statusBar.Panels[0].Text = string.Empty;
			if(ActiveView != null)
				statusBar.Panels[1].Text = ActiveView.SelectionString;
			else
				statusBar.Panels[1].Text = string.Empty;
			if(ActiveView != null)
				statusBar.Panels[2].Text = ActiveView.CursorPositionString;
			else
				statusBar.Panels[2].Text = string.Empty;
		}

		#endregion

		/// <summary>
		/// The caption and image index are put into a new toolbox item, which is placed on the tab
		/// at TabIndex.
		/// </summary>
		public void AddItemToTB(string Capt, int ImgIndex, int TabIndex) {
			ToolBoxLib.ToolBoxItem item = new ToolBoxLib.ToolBoxItem();
			item.Caption = Capt;
			item.ImageIndex = ImgIndex;
			toolBoxControls.AddItem(item, TabIndex);
		}

		public void OnTBClick(int TabIndex, int ItemIndex) {

		}

		public void OnTBTabChanged(int TabIndex) {

		}

		public void OnTBStateChanged(int State) {

		}

		#region Menu

		private void menuItemNewForm_Click(object sender, EventArgs e) {
			NewDocument();
		}

		/// <summary>
		/// The wizard runs in a fixed dialog; only on OK is a new document created and filled, and
		/// NewDocument must come first so that CreatePredefinedForm writes into the fresh document.
		/// </summary>
		private void menuItemPredefinedForm_Click(object sender, EventArgs e) {
			WizardNewForm wizard = new WizardNewForm(Connection);
			WizardCtrl ctrl = new WizardCtrl(wizard);
			ctrl.UseGradientForTitle = true;
			ctrl.BackColorBeginTitle = SystemColors.ActiveCaption;
			ctrl.BackColorEndTitle = System.Drawing.Color.LightBlue;
			// The wizard images come from the embedded "FormDesigner.Resource" set of this
			// assembly, separately from the ResourceManager member used for the dialog caption.
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager("FormDesigner.Resource",this.GetType().Assembly);
			ctrl.pbLeftImage.Image = (Image)resources.GetObject("FormWizardImage");
			ctrl.pbIcon.Image = (Image)resources.GetObject("FormImage");
			FormForUserControl frm = new FormForUserControl(ctrl);
			frm.Text = ResourceManager.GetString("CreateNewForm");
			frm.FormBorderStyle = FormBorderStyle.FixedDialog;
			if(frm.ShowDialog(this) == DialogResult.OK) {
				NewDocument();
				this.CreatePredefinedForm(wizard.Description);
			}
		}

		private void menuItemOpen_Click(object sender, EventArgs e) {
			ProcessOpenDocument();
		}

		private void menuItemCloseForm_Click(object sender, EventArgs e) {
			if(ActiveView != null)
				ActiveView.Close();
		}

		/// <summary>
		/// The dialog starts in the configured "Document" default folder and is filtered to form
		/// files.
		/// </summary>
		private void ProcessOpenDocument() {
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.InitialDirectory = FormDescriptorNameSpace.FormDatas.FormSettings.DefaultFolders["Document"].Path;
			openFileDialog.Filter = FormDocument.FilterFile;
			if(openFileDialog.ShowDialog(this) == DialogResult.OK) {
				string FileName = openFileDialog.FileName;
				OpenDocument(FileName);
			}
		}

		/// <summary>
		/// A path already open, compared by exact string, just activates its view, so a differently
		/// spelled path opens a second copy. Otherwise a new document loads the file, the bars
		/// refresh, and the path is recorded as recent.
		/// </summary>
		public void OpenDocument(string FileName) {
			// On regarde sur la doc est déjà ouvert
			foreach(FormDocument Document in FormDocuments) {
				if(Document.FileName == FileName) {
					Document.View.Activate();
					return;
				}
			}
			Cursor.Current = Cursors.WaitCursor;
			NewDocument();
			ActiveDocument.OpenDocument(FileName);
			UpdateToolBars();
			UpdateStatusBar();
			DesignerSettings.InsertRecentFiles(FileName);
			Cursor.Current = Cursors.Arrow;
		}

		/// <summary>
		/// A document without a file name has never been saved, so Save falls back to the Save As
		/// dialog.
		/// </summary>
		private void menuItemSave_Click(object sender, EventArgs e) {
			string FileName = ActiveDocument.FileName;
			if(FileName == null) {
				ProcessSaveDocument();
				return;
			}
			SaveDocument(FileName);
		}

		private void menuItemSaveAs_Click(object sender, EventArgs e) {
			ProcessSaveDocument();
		}

		/// <summary>
		/// Returns true only when a file was written. It prefills the folder and name from the
		/// current path, or uses the default folder when there is none. The ".xmf" extension is
		/// appended unless the last four characters already match it case-insensitively: "order"
		/// becomes "order.xmf", while "order.XMF" is kept.
		/// </summary>
		private bool ProcessSaveDocument() {
			if(ActiveDocument != null) {
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = FormDocument.FilterFile;
				string sFileName = ActiveDocument.FileName;
				if(sFileName != null) {
					int nIndex = sFileName.LastIndexOf("\\");
					if(nIndex != -1) {
						string sFolder = sFileName.Substring(0,nIndex);
						string sFile = sFileName.Substring(nIndex+1);
						saveFileDialog.InitialDirectory = sFolder;
						saveFileDialog.FileName = sFile;
					}
				}
				else {
					saveFileDialog.InitialDirectory = FormDescriptorNameSpace.FormDatas.FormSettings.DefaultFolders["Document"].Path;
				}
				if(saveFileDialog.ShowDialog(this) == DialogResult.OK) {
					string sSaveFileName = saveFileDialog.FileName;
					if(sSaveFileName != String.Empty) {
						string Extension = String.Empty;
						if(sSaveFileName.Length >= 4) {
							Extension = sSaveFileName.Substring(sSaveFileName.Length-4, 4);
						}
						if(Extension.ToUpper() != ".XMF")
							sSaveFileName += ".xmf";
						SaveDocument(sSaveFileName);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Storing FileName after writing lets the next Save skip the dialog; the path also goes
		/// into the recent files.
		/// </summary>
		private void SaveDocument(string FileName) {
			if(ActiveDocument != null) {
				ActiveDocument.SaveDocument(FileName);
				ActiveDocument.FileName = FileName;
				DesignerSettings.InsertRecentFiles(FileName);
			}
		}

		/// <summary>
		/// The submenu is rebuilt on every popup, and each item's Index equals its position in
		/// RecentFiles, which is how a click finds its path. An empty list shows one disabled
		/// "&lt;Empty&gt;" entry using the localized text.
		/// </summary>
		private void menuItemRecentFiles_Popup(object sender, EventArgs e) {
			menuItemRecentFiles.MenuItems.Clear();
			if(DesignerSettings.RecentFiles.Count > 0) {
				foreach(object o in DesignerSettings.RecentFiles) {
					// RECENT FILES
					MenuItemEx item = new MenuItemEx();
					item.OwnerDraw = true;
					item.Text = o.ToString();
					item.Index = menuItemRecentFiles.MenuItems.Count;
					item.Click += new System.EventHandler(this.MenuItemRecentFile_Click);
					menuItemRecentFiles.MenuItems.Add(item);
				}
			}
			else {
				string sEmpty = "<" + ResourceManager.GetString("Empty") + ">";
				MenuItemEx item = new MenuItemEx();
				item.OwnerDraw = true;
				item.Index = 0;
				item.Enabled = false;
				item.Text = sEmpty;
				menuItemRecentFiles.MenuItems.Add(item);
			}
		}
		
		/// <summary>
		/// The clicked item's Index selects the path, and an already-open file is activated instead
		/// of being reopened.
		/// </summary>
		private void MenuItemRecentFile_Click(object sender, EventArgs e) {
			if(sender is MenuItem) {
				int Pos = ((MenuItem)sender).Index;
				string strPath =  DesignerSettings.RecentFiles[Pos].ToString();
				bool IsOpen = false;
				foreach(FormDocument Document in FormDocuments) {
					if(Document.FileName == strPath) {
						IsOpen = true;
						Document.View.Activate();
						break;
					}
				}
				if(!IsOpen)
					OpenDocument(strPath);
			}
		}
		
		private void MenuItemExit_Click(object sender, EventArgs e) {
			Close();
		}

		/// <summary>
		/// The check marks mirror whether the property grid and toolbox are visible, and Execution
		/// is enabled only when a document is active.
		/// </summary>
		private void menuItemView_Popup(object sender, EventArgs e) {
			menuItemViewPropertiesGrid.Checked = PropertiesGrid.Visible;
			menuItemViewToolbox.Checked = toolBoxControls.Visible;
			menuItemViewExecution.Enabled = (ActiveDocument != null);
		}

		#endregion

		#region TOOLBAR

		/// <summary>
		/// Buttons are identified by position in TbFile: 0 is new, 1 is open, 2 is save; any other
		/// index does nothing. Save here also does nothing when no document is active.
		/// </summary>
		private void TbFile_ButtonClick(object sender, ToolBarButtonClickEventArgs e) {
			int nButtonIndex = TbFile.Buttons.IndexOf(e.Button);
			switch(nButtonIndex) {
				case 0:
					NewDocument();
					break;
				case 1:
					ProcessOpenDocument();
					break;
				case 2:
					if(ActiveDocument != null) {
						string FileName = ActiveDocument.FileName;
						if(FileName == null) {
							ProcessSaveDocument();
							return;
						}
						SaveDocument(FileName);
					}
					break;
			}
		}

		#endregion

	}
	#endregion
}
