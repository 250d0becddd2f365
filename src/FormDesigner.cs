/*
 * Main MDI window of a form designer, shown here through its fields, its three constructors and
 * its disposal. Each constructor runs InitFormDesigner, then gives a ResourceAsmFinder five
 * assembly names and calls Process before InitializeComponent builds the menus, toolbars and
 * status bar. The constructors differ in what follows: the default one hides the current-forms
 * menu, the path one opens a document, and the connection one takes a COM object from its caller
 * as a shared connection. Dispose releases what the form owns: it asks an owned connection to quit
 * through reflection, removes an installed Windows hook, and disposes the designer components.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using LabelManager2;
using Dravenex;
using FormGenerator;
using ToolBoxLib;


namespace FormDesigner
{
	public partial class FormDesigner : System.Windows.Forms.Form
	{

		private System.Type			  typeFormPreferences = null;	// Type of the FormPreferences Object
			private Object				  FormPreferences = null;		// The FormPreferences Object
		/// <summary>
		/// Dispose reads this type to look up a Quit method by reflection; while it stays null, no
		/// Quit call is made.
		/// </summary>
		private Type					  typeConnection = null;		// Type of the LM COM Object
		private object						connection = null;			// The LM COM Object
		private DesignerSettings	    DesignerSettings = null;	// Settings of the Designer: font, print orientation ...
		private FormDocumentCollection    FormDocuments = null;		// Active list of FormDocuments
		private FormDocumentView			ActiveView = null;			// Active FormDocument Windows (one per MdiChild Window)
		private FormDocument		      ActiveDocument = null;		// Active FormDocument
		private FormDocument			  ExecutedDocument = null;	// FormDocument in execution, can be different to the active document
		public  PropertyGridEx			  PropertiesGrid = null;		// Grid that displays the properties of the selected object
		private DockingFloatingControl	  DockFloatPropGrid = null;  // Floating Control that holds the PropertyGrid
		private MdiClient				  MdiClient = null;			// MdiClient part of the control to support MdiForms
		private bool					  InExecution = false;		// Is the Form in execution ?
		private FormGenerator.FormGenerator  FormGenerator = null;		// Form Generator that generates the Label or Groups files
		private ResourceManager			  ResourceManager = null;		// Resourse Manager for multi lingual capabilities !!!
		private System.ComponentModel.IContainer components;
		public	ControlTool[]				  ControlTools = null;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.ToolBarButton TbButtonNew;
		private System.Windows.Forms.ToolBarButton TbButtonOpen;
		private System.Windows.Forms.ToolBarButton TbButtonSave;
		private System.Windows.Forms.ToolBarButton TbButtonCopy;
		private System.Windows.Forms.ToolBarButton TbButtonCut;
		private System.Windows.Forms.ToolBarButton TbButtonDelete;
		private System.Windows.Forms.ToolBarButton TbButtonPaste;
		private System.Windows.Forms.ToolBarButton TbButtonUndo;
		private System.Windows.Forms.ToolBarButton TbButtonRedo;
		private System.Windows.Forms.ToolBarButton TbButtonSep1;
		private System.Windows.Forms.ToolBar TbFile;
		private System.Windows.Forms.ToolBar TbEdit;
		private System.Windows.Forms.ToolBarButton TbButtonSep0;
		private System.Windows.Forms.ToolBarButton TbButtonAlignLeft;
		private System.Windows.Forms.ToolBarButton TbButtonSep3;
		private System.Windows.Forms.ToolBarButton TbButtonAlignRight;
		private System.Windows.Forms.ToolBarButton TbButtonAlignTop;
		private System.Windows.Forms.ToolBarButton TbButtonAlignBottom;
		private System.Windows.Forms.ToolBarButton TbButtonCenterHorizontally;
		private System.Windows.Forms.ToolBarButton TbButtonCenterVertically;
		private System.Windows.Forms.ToolBarButton TbButtonBringToFront;
		private System.Windows.Forms.ToolBarButton TbButtonSendToBack;
		private System.Windows.Forms.ToolBarButton TbButtonSep2;
		private System.Windows.Forms.ToolBarButton TbButtonSep4;
		private System.Windows.Forms.ToolBarButton TbButtonEqualSpaceHoriz;
		private System.Windows.Forms.ToolBarButton TbButtonEqualSpaceVert;
		private System.Windows.Forms.ToolTip toolTip1;
		private Dravenex.Windows.Forms.MenuItemEx menuItemViewPropertiesGrid;
		private Dravenex.Windows.Forms.MenuItemEx menuItemView;
		private Dravenex.Windows.Forms.MenuItemEx menuItemFile;
		private Dravenex.Windows.Forms.MenuItemEx menuItemEdit;
		private Dravenex.Windows.Forms.MenuItemEx menuItemData;
		private Dravenex.Windows.Forms.MenuItemEx menuItemHelp;
		private Dravenex.Windows.Forms.MenuItemEx menuItemUndo;
		private Dravenex.Windows.Forms.MenuItemEx menuItemRedo;
		private Dravenex.Windows.Forms.MenuItemEx menuItemCopy;
		private Dravenex.Windows.Forms.MenuItemEx menuItemCut;
		private Dravenex.Windows.Forms.MenuItemEx menuItemPaste;
		private Dravenex.Windows.Forms.MenuItemEx menuItemSelectAll;
		private Dravenex.Windows.Forms.MenuItemEx menuItemUnSelect;
		private Dravenex.Windows.Forms.MenuItemEx menuItemDelete;
		private Dravenex.Windows.Forms.MenuItemEx menuItemEmptyForm;
		private Dravenex.Windows.Forms.MenuItemEx menuItemPredefinedForm;
		private Dravenex.Windows.Forms.MenuItemEx menuItemNewForm;
		private Dravenex.Windows.Forms.MenuItemEx menuItemOpenForm;
		private Dravenex.Windows.Forms.MenuItemEx menuItemCloseForm;
		private Dravenex.Windows.Forms.MenuItemEx menuItemSaveForm;
		private Dravenex.Windows.Forms.MenuItemEx menuItemSaveFormAs;
		private Dravenex.Windows.Forms.MenuItemEx menuItemFileSep1;
		private Dravenex.Windows.Forms.MenuItemEx menuItemRecentFiles;
		private Dravenex.Windows.Forms.MenuItemEx menuItemRecFilesEmpty;
		private Dravenex.Windows.Forms.MenuItemEx menuItemCurrentForms;
		private Dravenex.Windows.Forms.MenuItemEx menuItemFileSep2;
		private Dravenex.Windows.Forms.MenuItemEx MenuItemExit;
		private Dravenex.Windows.Forms.MenuItemEx menuItemViewToolbox;
		private Dravenex.Windows.Forms.MenuItemEx menuItemViewDesigner;
		private Dravenex.Windows.Forms.MenuItemEx menuItemViewExecution;
		private Dravenex.Windows.Forms.MenuItemEx menuItemViewSep1;
		private Dravenex.Windows.Forms.MenuItemEx menuItemViewPreferences;
		private Dravenex.Windows.Forms.MenuItemEx menuItemLayout;
		private Dravenex.Windows.Forms.MenuItemEx menuItemAlignment;
		private Dravenex.Windows.Forms.MenuItemEx menuItemAlignLeft;
		private Dravenex.Windows.Forms.MenuItemEx menuItemAlignRight;
		private Dravenex.Windows.Forms.MenuItemEx menuItemAlignTop;
		private Dravenex.Windows.Forms.MenuItemEx menuItemAlignBottom;
		private Dravenex.Windows.Forms.MenuItemEx menuItemCenter;
		private Dravenex.Windows.Forms.MenuItemEx menuItemCenterHorizontal;
		private Dravenex.Windows.Forms.MenuItemEx menuItemCenterVertical;
		private Dravenex.Windows.Forms.MenuItemEx menuItemSpaceEvenly;
		private Dravenex.Windows.Forms.MenuItemEx menuItemSpaceHorizontal;
		private Dravenex.Windows.Forms.MenuItemEx menuItemSpaceVertical;
		private Dravenex.Windows.Forms.MenuItemEx menuItemSnappingGrid;
		private Dravenex.Windows.Forms.MenuItemEx menuItemOrder;
		private Dravenex.Windows.Forms.MenuItemEx menuItemBringToFont;
		private Dravenex.Windows.Forms.MenuItemEx menuItemSendToBack;
		private Dravenex.Windows.Forms.MenuItemEx menuItemTabOrder;
		private Dravenex.Windows.Forms.MenuItemEx menuItemEditSep1;
		private Dravenex.Windows.Forms.MenuItemEx menuItemVariables;
		private Dravenex.Windows.Forms.MenuItemEx menuItemFolders;
		private Dravenex.Windows.Forms.MenuItemEx menuItemAbout;
		private Dravenex.Windows.Forms.MenuItemEx menuItemUserGuide;
		/// <summary>
		/// Callback delegates of the Win32 helper types, held in fields of the form for as long as
		/// the form lives.
		/// </summary>
		public Win32.MyWndProc subWndProc;
		public Win32.MyWndProc subMenuWndProc;
		public Win32.HookProc hookProc;
		public IntPtr defaultWndProc = (IntPtr)0;
		/// <summary>
		/// Zero means no hook is installed; Dispose unhooks only when this is nonzero, so it must
		/// stay zero until a hook really exists.
		/// </summary>
		public IntPtr hookHandle =(IntPtr)0;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.StatusBarPanel statusBarPanelSelection;
		private System.Windows.Forms.ImageList imgListWinForms;
		private System.Windows.Forms.ImageList imgListFileTB;
		private System.Windows.Forms.ImageList imgListEditTB;
		private System.Windows.Forms.ToolBar TbLayout;
		private System.Windows.Forms.ImageList imgListLayout;
		private System.Windows.Forms.StatusBarPanel statustatusBarPanelDocument;
		private System.Windows.Forms.StatusBarPanel statusBarPanelPosition;
		private System.Windows.Forms.ImageList imgListPropertyGrid;
		private System.Windows.Forms.ToolBarButton TbButtonSnapGrid;
		private bool FirstDrawMenu;
		public	bool OwnMenu = false;
		public	Bitmap			 bitmapMenuR;
		private Hashtable		 hashtableMenu;
		int language = -1;
		/// <summary>
		/// True by default; only the connection constructor sets it to false.
		/// </summary>
		bool StartWithNewDocument = true;
		/// <summary>
		/// Set to true only by the connection constructor; while it is true, Dispose leaves the
		/// connection running, because the object belongs to the caller.
		/// </summary>
		bool SharedConnection = false;
		public int NbControlTool  = 0;
		ResourceAsmFinder ResAsmFinder = null;
		private ToolBox toolBoxControls;
		private System.Drawing.Bitmap MiniThumb;
		bool HL = false;
		bool ConnectionClosedMustExit = false;

		/// <summary>
		/// Standard OLE entry points for COM activation: CLSIDFromString parses a class id,
		/// RegisterActiveObject publishes an object in the running object table, and the
		/// bind-context, moniker and ROT functions find objects by name. Each returns an HRESULT.
		/// </summary>
		[DllImport("ole32.dll")] public static extern int CLSIDFromString(byte[] lpszCLSID, out Guid pclsid);
		[DllImport("oleaut32.dll")] public static extern int RegisterActiveObject([MarshalAs(UnmanagedType.IUnknown)]object punk, 
			ref Guid rclsid, uint dwFlags, out uint pdwRegister);
		[DllImport("ole32.dll")] public static extern int CreateBindCtx(uint reservered, out UCOMIBindCtx BindCtx); 
		[DllImport("ole32.dll")] public static extern uint MkParseDisplayName(UCOMIBindCtx pbc, string UserName, out uint Eaten, out UCOMIMoniker ppmk);
		[DllImport("ole32.dll")] public static extern int GetRunningObjectTable(uint reserved, out UCOMIRunningObjectTable ROT);
		[DllImport("ole32.dll")] public static extern int CreateItemMoniker(byte[] lpszDelim, byte[] lpszItem, out UCOMIMoniker ppmk);
		/// <summary>
		/// ShowWindowAsync posts a show-state change, such as restore or minimize, to a window
		/// without waiting for its thread.
		/// </summary>
		[DllImport("User32.dll")] public static extern int ShowWindowAsync(IntPtr hWnd, int swCommand);

		/// <summary>
		/// Starts the designer with no document path; InitFormDesigner gets true here, as in the
		/// path constructor.
		/// </summary>
		public FormDesigner()
		{
			InitFormDesigner (true);
			// The finder gets the five assembly names whose localized resources it should locate;
			// Process runs before InitializeComponent, so the lookup is done by the time the
			// designer-generated setup runs.
			ResAsmFinder = new ResourceAsmFinder();
			ResAsmFinder.LocalizedAssembliesNames = new string[] { "FormDesigner",
																   "FormData",
																   "Plug",
																   "FenritorDbUI",
																   "FenritorControls"};
			ResAsmFinder.Process();
			InitializeComponent();	

			((MenuItem) menuItemCurrentForms ).Visible = false;	// hide "Current Forms"
		}

		/// <summary>
		/// Builds the window like the default constructor, then opens the given file at once.
		/// </summary>
		public FormDesigner(string DocFilePathName)
		{
			InitFormDesigner (true);
			ResAsmFinder = new ResourceAsmFinder();
			ResAsmFinder.LocalizedAssembliesNames = new string[] { "FormDesigner",
																   "FormData", 
																   "Plug", 
																   "FenritorDbUI",
																   "FenritorControls"};
			ResAsmFinder.Process();
			InitializeComponent();	
			// OpenDocument runs after InitializeComponent, so the window's controls already exist
			// when the document is opened.
			OpenDocument ( DocFilePathName);
		}

		/// <summary>
		/// Attaches the designer to a COM object supplied by the caller. Connection must not be
		/// null, because GetType is called on it at once.
		/// </summary>
		public FormDesigner( Object Connection)
		{
			// No new document is started for this caller.
			StartWithNewDocument = false;

			// The connection fields are filled before InitFormDesigner runs, so that call already
			// sees them; SharedConnection then keeps Dispose from quitting an object the caller
			// still owns.
			connection      = Connection;
			typeConnection  = Connection.GetType();
			SharedConnection= true;

			InitFormDesigner ( false );

			ResAsmFinder = new ResourceAsmFinder();
			ResAsmFinder.LocalizedAssembliesNames = new string[] { "FormDesigner",
																   "FormData", 
																   "Plug", 
																   "FenritorDbUI",
																   "FenritorControls"};
			ResAsmFinder.Process();
			InitializeComponent();	
		}

		/// <summary>
		/// Read-only access to the active document; it returns null while no document is active,
		/// because the field starts null.
		/// </summary>
		public FormDocument _ActiveDocument { get { return ActiveDocument; } }
		
		public ToolBox ToolBox { get{ return toolBoxControls; } set{ toolBoxControls = value; } }

		/// <summary>
		/// The setter replaces only the object and not typeConnection, so Dispose still looks up
		/// Quit on the type recorded earlier.
		/// </summary>
		public object Connection { get { return connection; } set { connection = value; } }


		/// <summary>
		/// Follows the standard Dispose pattern: managed cleanup happens only when disposing is
		/// true, and base disposal always runs.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Example: a designer built with the default constructor has SharedConnection
				// false, so if typeConnection has been set, Quit is called with no arguments. A
				// designer built from a caller's connection skips this block.
				if ((!SharedConnection) && (typeConnection != null))
				{
					// GetMethod looks up a public method named Quit on the recorded type; when
					// none is found, the invocation is skipped.
					MethodInfo Quit = typeConnection.GetMethod("Quit");
					if (Quit != null)
						Quit.Invoke( Connection, null);
				}

				// A zero handle means no hook was installed, so UnhookWindowsHookEx is called only
				// for a real handle.
				if (hookHandle != (IntPtr)0)
					Win32.UnhookWindowsHookEx(hookHandle);

				if (components != null) 
				{
					components.Dispose();
				}			
			}

			// Base disposal runs in every case, including when disposing is false.
			base.Dispose( disposing );
		}
	}
}
