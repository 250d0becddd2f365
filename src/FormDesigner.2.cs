using System;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;


using ToolBoxLib;
using FormDataNameSpace;

namespace FormDesigner
{
	public partial class FormDesigner : System.Windows.Forms.Form
	{
		#region Main

		[STAThread]
		static void Main(string[] args)
		{
			if (args != null && args.GetLength(0) > 0)
			{
				Application.Run(new FormDesigner(args[0]));
			}
			else
			{
				Application.Run(new FormDesigner());
			}
		}

		#endregion

		#region Form Creation

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
		}

		private void InitFormDesigner(bool CreateConnection)
		{
			CheckLicense();

			hashtableMenu = new System.Collections.Hashtable();
			this.DesignerSettings = new DesignerSettings();
			System.Reflection.Assembly plugAssembly = System.Reflection.Assembly.Load("Plug");
			if (CreateConnection)
			{
				typeConnection = plugAssembly.GetType("Plug.Connection");
				connection = Activator.CreateInstance(typeConnection);
			}
			if (connection != null)
			{
				
				System.Reflection.MethodInfo methInf = connection.GetType().GetMethod("IsConnected");
				if (methInf!=null)
				{
					object vRet = methInf.Invoke(connection,null);
					if ((vRet is bool) && (!((bool)vRet)))
					{	
						//Opened connection is closed
						//The goal is to close the Application if this occurs
						ConnectionClosedMustExit = true;
					}
				}
				methInf = connection.GetType().GetMethod("GetLanguage");
				if (methInf!=null)
				{
					//The Language is set during object creation
					Language = (int)methInf.Invoke(connection,null);
				}
			}

			typeFormPreferences = plugAssembly.GetType("Plug.FormPreferences");
			FormPreferences = Activator.CreateInstance(typeFormPreferences);
			
			FormDocuments = new FormDocumentCollection();
			
			//Added to enable drag drop
			this.AllowDrop = true;
		}

		private void CheckLicense()
		{
			System.Type pT = null;
			try { pT = System.Type.GetTypeFromProgID("FenritorLinkCS.LicCS"); }
			catch (NotImplementedException) { }	// Mono: COM ProgIDs are not registered here
			if (pT!=null)
			{
				object pO = Activator.CreateInstance(pT);
				if (pO!=null)
				{
					int toolId = 8;
					try
					{
						pO.GetType().InvokeMember("Initialize",System.Reflection.BindingFlags.InvokeMethod,null,pO,null);
						object pR = pO.GetType().InvokeMember("KeyStatus",System.Reflection.BindingFlags.GetProperty,null,pO,null);
						object rR = 0;

						short iSt = 0;
						if (pR is short)
						{
							iSt = (short)pR;
						}

						switch (iSt) 
						{
							case 2:
								//Nothing can be drawn onto on the form
								rR = 1;
								break;
							case 3:
							{
								// With Trial/Eval license - the DataTamperChecksum field in the KeyInfo file may have been pulled
								// In this case, a special code is inserted into the PrimaryKeyRead value - the KeyInfo file has
								// not been read.
								// Therefore there is no Plug-In restriction in the software!!
								// The first test is to determine this posible INI file attack
								int nPR = 0;
								object vR = pO.GetType().InvokeMember("ProductInfo",System.Reflection.BindingFlags.GetProperty,null,pO,null);
								object[] oPI = (object[])vR;
								if (oPI.Length>=4)
								{
									nPR = int.Parse( oPI[2].ToString() );
								}
								// If the value returned from 'PrimaryKeyRead' is $8000 then this indicates a possible tampering of the 
								// KeyInfo file.
								if (nPR == -32768)
								{
									// Currently known to be the case with an Eval!
									int nDays = 0;

									// With a Trial/Eval license - it is possible for the fake data integrity to report that the expiry
									// date for the produce has been exceeded.  The UsageInfo contains a 3 parameter list, the first
									// of which indicated the number of days left before expiry of the Trial/Eval

									// Qucik check may be to query the UsageInfo
									object vT = pO.GetType().InvokeMember("UsageInfo",System.Reflection.BindingFlags.GetProperty,null,pO,null);
									object[] oUI = (object[])vT;
									if (oUI.Length==3)
									{
										nDays = int.Parse( oUI[0].ToString() );
									}
									if (nDays == -32768)
									{
										// The value has exceeded the expiry date - so best to halt the connection using this product - no need 
										// to check the IsActiveTool if we already know the integrity tests have failed.
										rR = 1;

									}
									else
									{
										rR = 0;
									}
								}
								else
								{
									// very simple usage - just take the 'RetVal'
									rR = pO.GetType().InvokeMember("IsActiveTool",System.Reflection.BindingFlags.GetProperty,null,pO,new object[] {toolId});
								}
								break;
							}
						}
						if (rR is int)
						{
							HL = ((int)rR==1);
						}
						pO.GetType().InvokeMember("Close",System.Reflection.BindingFlags.InvokeMethod,null,pO,null);
					}
					catch (System.Exception)
					{
					}
					finally
					{
						System.Runtime.InteropServices.Marshal.ReleaseComObject(pO);
					}
				}
			}
		}

		public int Language
		{
			get
			{
				return language;
			}
			set
			{
				RalveRex.RalveRexClass ki = new RalveRex.RalveRexClass();
				language = value;

				if (ki != null)
				{
					System.Globalization.CultureInfo lang = ki.GetCultureInfo(language);
					System.Threading.Thread.CurrentThread.CurrentUICulture = lang;
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			ResourceManager = new System.Resources.ResourceManager("FormDesigner.PropertyDescriptor", this.GetType().Assembly);

			// Init the ToolBox
			// Find MdiClient
			foreach (System.Windows.Forms.Control ctrlChild in this.Controls)
			{
				if (ctrlChild is MdiClient)
				{
					this.MdiClient = (MdiClient)ctrlChild;
					ctrlChild.Paint += new PaintEventHandler(MdiClient_Paint);
					break;
				}
			}

            toolBoxControls = new ToolBox(this);
			toolBoxControls.Location = new Point(0,MdiClient.Location.Y);
			toolBoxControls.Height = MdiClient.Height;
			toolBoxControls.Anchor = ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) ));
			toolBoxControls.HostDock = System.Windows.Forms.DockStyle.Left;
			
			// Set the ToolBox First Position
			toolBoxControls.RetreatAll();

			// Add ToolBox Delegate
			toolBoxControls.SetClickDelegate(new ToolBox.OnToolBoxClick(OnTBClick));
			toolBoxControls.SetTabChangedDelegate(new ToolBox.OnToolBoxTabChanged(OnTBTabChanged));
			toolBoxControls.SetStateChangedDelegate(new ToolBox.OnToolBoxStateChanged(OnTBStateChanged));
			
			// Add in the visual tree
			(this.Controls).Add(toolBoxControls);
			this.Controls.SetChildIndex(toolBoxControls, 0);
			toolBoxControls.SetToolBoxHostChildIndex(1);


			PropertiesGrid = new PropertyGridEx();
            PropertiesGrid.PropertySort = PropertySort.Categorized;
            PropertiesGrid.BackColor = Color.FromArgb(229, 229, 235);
            PropertiesGrid.HelpBackColor = Color.FromArgb(249, 250, 253);
            PropertiesGrid.LineColor = Color.FromArgb(229, 229, 235);
            PropertiesGrid.ViewBackColor = Color.White;
            PropertiesGrid.ForeColor = Color.FromArgb(249, 250, 253);

            PropertiesGrid.Font = new Font("Tahoma", PropertiesGrid.Font.SizeInPoints + 0.2f);
			DockFloatPropGrid = new DockingFloatingControl(this, DockStyle.Right,PropertiesGrid, 1, false);

			LoadDesignerSettings();
			if (!DockFloatPropGrid.IsPlaced())
			{
				DockFloatPropGrid.Dock = DockStyle.Right;
			}

			// init controls tools, their form names and images
			this.ControlTools = 
				new ControlTool[]
					{
						new ControlTool(ControlType.@Label, "Label", 1), 
						new ControlTool(ControlType.@LinkLabel, "LinkLabel", 2),
						new ControlTool(ControlType.@Button, "Button", 3),
						new ControlTool(ControlType.@TextBox, "TextBox", 4),
						new ControlTool(ControlType.@CheckBox, "CheckBox", 6),
						new ControlTool(ControlType.@GroupBox, "GroupBox", 8),
						new ControlTool(ControlType.@ListBox, "ListBox", 12),
						new ControlTool(ControlType.@ComboBox, "ComboBox", 14),
						new ControlTool(ControlType.@DataGrid, "DataGrid", 11),
						new ControlTool(ControlType.@DatabaseField, "DatabaseGrid", 11),
						new ControlTool(ControlType.@PictureBox, "PictureBox", 9),
						new ControlTool(ControlType.@WebPicture, "Preview", 41),
					};
			this.NbControlTool = this.ControlTools.GetLength(0);

			FormDataNameSpace.SharedDatas.FormDesigner = this;
			FormDataNameSpace.SharedDatas.Resources = ResourceManager;
			FormDataNameSpace.SharedDatas.imgLtIcon = imgListPropertyGrid;
			FormDataNameSpace.SharedDatas.AvailableActions = 
				(FormDataNameSpace.ActionCollection)typeFormPreferences.GetProperty("AvailableActions").GetValue(FormPreferences,null);

			// Tab 'Controls'
			ToolBoxTab tb = new ToolBoxTab();
			tb.Caption = "Controls";
            tb.ImgList = this.imgListWinForms;
			tb.ImgIndex = -1;
			toolBoxControls.AddTab(tb);
			
			foreach (ControlTool tool in this.ControlTools)
			{
				AddItemToTB(tool.Name, tool.ImageId, 0);
			}

			toolBoxControls.EndAllMovement();

			if (FormDocuments.Count == 0 && StartWithNewDocument)
			{
				NewDocument();
			}

			if (!HL)
			{
				MessageBox.Show("The Product Range of the Label Designer is not able to run with this application.\n Form Designer will be closed.","Connection");
                Application.Exit();
				return;
			}
			if (ConnectionClosedMustExit)
			{
				MessageBox.Show("The Product Range of the Label Designer is not able to run with this application.\n Form Designer will be closed.","Connection");
                Application.Exit();
				return;
			}
			subMenuWndProc = new Win32.MyWndProc(SubclassMenuWndProc);// init wind proc for menus customization
			if (Environment.OSVersion.Platform != PlatformID.Win32NT ||
				(Environment.OSVersion.Version.Major != 5 || Environment.OSVersion.Version.Minor != 1))
			{// WinXP, if exists, will use its own themes for menu
				
				hookProc = new Win32.HookProc(Hooked);// used to subclass winform menus		
				hookHandle = Win32.SetWindowsHookEx(4,hookProc,IntPtr.Zero, Win32.GetWindowThreadProcessId(this.Handle,0));// 4 = WH_CALLWNDPROC
			}

		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);
			this.SaveDesignerSettings();

		}


		#endregion

		#region Methods for Form Designer menu (as overriding rendering was not proper)

		int Hooked(int code, IntPtr wparam, ref Win32.CWPSTRUCT cwp)
		{
			switch(code)
			{
				case Win32.HC_ACTION:
					switch(cwp.message)
					{
						case 1:// WM_CREATE

							string ClassName="";
							char[] buffer=new char[10]; 
							int n=Win32.GetClassName(cwp.hwnd, buffer,9);
							IntPtr Parent=Win32.GetParent(cwp.hwnd);
							if(Parent==this.Handle || OwnMenu)
							{
								for(int i=0;i<n;i++)
								{
									ClassName +=buffer[i];
								}
								if (ClassName =="#32768")
								{
									// subclass the menu window
									defaultWndProc=Win32.SetWindowLong(cwp.hwnd,Win32.GWL_WNDPROC,subMenuWndProc);
								}
								OwnMenu=false;
								FirstDrawMenu = true;
							}
							break;

					}
					break;
			}
			return Win32.CallNextHookEx(hookHandle, code, wparam, ref cwp);
		}

		int SubclassMenuWndProc(IntPtr hwnd,int msg,IntPtr wparam,IntPtr lparam)
		{
			switch(msg)
			{
				default:
					return Win32.CallWindowProc(defaultWndProc,hwnd,msg,wparam,lparam);
				case Win32.WM_DESTROY:
					if (hashtableMenu[hwnd] != null)
						foreach (Bitmap Shadow in (Bitmap[])hashtableMenu[hwnd])
							Shadow.Dispose();
					hashtableMenu.Remove(hwnd);
					return Win32.CallWindowProc(defaultWndProc,hwnd,msg,wparam,lparam);

				case Win32.WM_WINDOWPOSCHANGING:
					Win32.WINDOWPOS pos=(Win32.WINDOWPOS)Marshal.PtrToStructure(lparam,typeof(Win32.WINDOWPOS));
					if((pos.flags & Win32.SWP_NOSIZE)==0)
					{
						// window is resized, make it wide enough to fit my bitmap
						pos.cx=pos.cx+3;
						pos.cy=pos.cy+2;
					}
					Marshal.StructureToPtr(pos,lparam,true);
					return 1;
				case Win32.WM_NCPAINT:
					IntPtr hdc = Win32.GetWindowDC(hwnd);
					Graphics Graph = Graphics.FromHdc(hdc);
					DrawBorder(hwnd, Graph);
					Win32.ReleaseDC(hwnd,hdc);
					Graph.Dispose();
					FirstDrawMenu = false;
					return 0;

				case Win32.WM_NCCALCSIZE:
					Win32.NCCALCSIZE_PARAMS Calc=(Win32.NCCALCSIZE_PARAMS)Marshal.PtrToStructure(lparam,typeof(Win32.NCCALCSIZE_PARAMS));
					Calc.rgc.left +=2;
					Calc.rgc.top += 2;
					Calc.rgc.right -=6;
					Calc.rgc.bottom -=6 ;
					Marshal.StructureToPtr(Calc,lparam,true);
					return 0x300;// WVR_REDRAW
			}	
		}

		void DrawBorder(IntPtr hWnd, Graphics Graph)
		{
			const int shadowDepth=4;

			Rectangle rectShadow =
				new Rectangle(1, 0,
				(int)Graph.VisibleClipBounds.Width - 7,(int)Graph.VisibleClipBounds.Height - 5);

			if(!hashtableMenu.ContainsKey(hWnd))
			{
				Win32.RECT ScreenRect=new Win32.RECT();
				Win32.GetWindowRect(hWnd,ref ScreenRect );
				Point WindowLoc=new Point(ScreenRect.left,ScreenRect.top);
				IntPtr dcScreen = Win32.GetDC( IntPtr.Zero ) ;
				{//Right Shadow
					Bitmap b=new Bitmap(shadowDepth+1, rectShadow.Height + shadowDepth+1);
					Graphics Gff=Graphics.FromImage(b);
					IntPtr dcff=Gff.GetHdc();
					Win32.BitBlt(dcff,0,0,b.Width,b.Height,dcScreen,WindowLoc.X  + rectShadow.Right+1,WindowLoc.Y+ rectShadow.Top,Win32.SRCCOPY);//int SRCCOPY = 13369376 = 0x00CC0020
					Gff.ReleaseHdc(dcff);
					Gff.Dispose();
	
					Bitmap d=new Bitmap(rectShadow.Width + 1, shadowDepth+1) ;
					Gff=Graphics.FromImage(d);
					dcff=Gff.GetHdc();
					Win32.BitBlt(dcff,0,0,d.Width,d.Height,dcScreen,WindowLoc.X  + rectShadow.Left,WindowLoc.Y+ rectShadow.Bottom+1,Win32.SRCCOPY);//int SRCCOPY = 13369376 = 0x00CC0020
					Gff.ReleaseHdc(dcff);
					Gff.Dispose();
					Win32.ReleaseDC( IntPtr.Zero, dcScreen ) ;
					hashtableMenu.Add(hWnd,new Bitmap[]{b,d});
				}
			}
			Graph.DrawImage(((Bitmap[])(hashtableMenu[hWnd]))[0],rectShadow.Right+1,rectShadow.Top);
			Graph.DrawImage(((Bitmap[])(hashtableMenu[hWnd]))[1],rectShadow.Left,rectShadow.Bottom+1);
			
			using (Pen Border = new Pen(Color.FromArgb(102,102,102)))
				Graph.DrawRectangle(Border,rectShadow);
			
			Graph.DrawLine(SystemPens.ControlLightLight,new Point(rectShadow.Left + 1, rectShadow.Top + 1),new Point(rectShadow.Right - 1, rectShadow.Top + 1));
			Graph.DrawLine(SystemPens.ControlLightLight,new Point(rectShadow.Left + 1, rectShadow.Bottom - 1),new Point(rectShadow.Right - 1, rectShadow.Bottom - 1));

			
			for (int i = 0; i < shadowDepth+0; i++)
			{
				Color col=Color.FromArgb(60 - i*15, 0, 0, 0);
				Point p1 = new Point(rectShadow.Left + i + 1, rectShadow.Bottom + 1 + i);
				Point p2 = new Point(rectShadow.Right + i + 1, rectShadow.Bottom + 1 + i);
				Point p3 = new Point(rectShadow.Right + i + 1, rectShadow.Top + 1 + i);
				Point p4 = new Point(rectShadow.Right + i + 1, rectShadow.Bottom +  + i);

				using (Pen Shade = new Pen(col))
				{
					Graph.DrawLine(Shade, p1, p2);
					Graph.DrawLine(Shade,p3,p4);
				}
			}
		}

		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			base.OnDragEnter (drgevent);
			drgevent.Effect = DragDropEffects.Copy;
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			base.OnDragDrop (drgevent);

			object fileList = drgevent.Data.GetData("FileDrop");

			if (fileList is Array)
			{
				for (int i=0;i<((Array)fileList).GetLength(0);i++)
				{	
					OpenDocument(((Array)fileList).GetValue(i).ToString());
				}
			}
		} 
		#endregion

		#region Public Methods

		/// <summary>
		/// Create new Document
		/// </summary>
		private void NewDocument()
		{
			FormDocument doc = new FormDocument(this);
			ActiveDocument = doc;
			FormDocuments.Add(doc);
            doc.View.Closing += new CancelEventHandler(View_Closing);
            doc.View.Closed += new EventHandler(View_Closed);
		}
		
		#endregion
	}
}
