/*
 * Holds the window's state fields and its constructor. Field initializers run first and allocate
 * the editing elements, fixed-size control arrays, page-size table, timers and file dialog. The
 * constructor then switches the thread to the invariant culture, loads the XAML with
 * InitializeComponent and sets the window's DataContext to m_Customer. An exception from any of
 * those three steps is shown in a message box instead of propagating, so the window object is
 * still created, possibly with its XAML only partly loaded.
 */
using Xceed.Wpf.Toolkit;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Serialization;
using WinSCP;
using System.Drawing.Printing;
using System.Windows.Media.Effects;
using System.Globalization;

using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using PdfSharp.Internal;
using System.Xml.Xsl;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>

    public partial class MainWindow : Window
    {

        private string m_strVersion = "";
        /// <summary>
        /// Both remembered types start at 99 rather than 0; nothing in this constructor assigns
        /// them.
        /// </summary>
        private byte m_nProductType_Old = 99;
        private byte m_nCardType_Old = 99;
        /// <summary>
        /// All three flags start true and the constructor leaves them unchanged.
        /// </summary>
        private bool m_bHandleDateSelection = true;
        private bool m_bHandleSizeSelection = true;
        private bool m_bHandleColorSelection = true;

        private string m_strTemplateFolder = "";
        /// <summary>
        /// Defaults describe a fresh single-page project at zoom factor 1 with no template folder
        /// or project name.
        /// </summary>
        private int m_nNrOfPages = 1;
        private bool m_bUpdateControls = true;
        private double m_dZoom = 1;
        private string m_strProjectName = "";

        /// <summary>
        /// These elements are created with the window but belong to no visual tree until they are
        /// added to a panel.
        /// </summary>
        System.Windows.Shapes.Rectangle m_RectangleBG = new System.Windows.Shapes.Rectangle();
        Border m_BG_Border = new Border();
        System.Windows.Controls.Canvas CanvasBinding = new System.Windows.Controls.Canvas();
        /// <summary>
        /// Starts at 0 by 0.
        /// </summary>
        private Size m_SizeBGImage = new Size(0, 0);

        MyRuler m_RulerH = new MyRuler();
        MyRulerV m_RulerV = new MyRulerV();

        /// <summary>
        /// Two Thumb controls, one for each axis, allocated up front so they exist before any
        /// layout code touches them.
        /// </summary>
        private Thumb m_SmartGuideV = new Thumb();
        private Thumb m_SmartGuideH = new Thumb();

        private TextBlock m_TextInfo01 = new TextBlock();
        private TextBlock m_TextInfo02 = new TextBlock();

        /// <summary>
        /// Array.CreateInstance fills all 10000 entries with false, so every setting starts as not
        /// applied.
        /// </summary>
        Array ArrayUndoAppplySetting = Array.CreateInstance(typeof(bool), 10000);

        MyDateControl m_DateControl = new MyDateControl();
        MyDateControl m_DateControl02 = new MyDateControl();

        /// <summary>
        /// Each array has a fixed length (40, 30, 12, 20, 20, 30 and 30). Reference entries start
        /// null until assigned, and GetValue or SetValue past the end throws
        /// IndexOutOfRangeException.
        /// </summary>
        private Array ArrayImages = Array.CreateInstance(typeof(MyImageControl), 40);
        private Array ArrayTexts = Array.CreateInstance(typeof(MyTextControl), 30);
        private Array ArrayMonthThumbs = Array.CreateInstance(typeof(MyMonthThumbControl), 12);
        private Array ArrayStamps = Array.CreateInstance(typeof(MyImageControl), 20);
        private Array ArrayClipArts = Array.CreateInstance(typeof(MyClipArtControl), 20);
        private Array ArrayRectangles = Array.CreateInstance(typeof(MyRectangleControl), 30);
        private Array ArrayLines = Array.CreateInstance(typeof(MyLineControl), 30);

        /// <summary>
        /// Both clipboard controls exist from construction, so they are never null before the first
        /// copy.
        /// </summary>
        private MyTextControl m_TextClipboard = new MyTextControl();
        private MyImageControl m_ImageClipboard = new MyImageControl();

        /// <summary>
        /// Two background colours and a pattern name give the default background. The border is
        /// black with a width of 4.
        /// </summary>
        private System.Windows.Media.Color m_colorBG01 = System.Windows.Media.Colors.White;
        private System.Windows.Media.Color m_colorBG02 = System.Windows.Media.Colors.Red;
        private System.Windows.Media.Color m_colorBG01New = System.Windows.Media.Colors.White;
        private string m_strBGpatternImage = "pattern01";
        private System.Windows.Media.Color m_colorBG_Border = System.Windows.Media.Colors.Black;
        private double m_dBG_BorderWidth = 4;

        /// <summary>
        /// Month and previous month both start at 1, so they compare equal until the month changes.
        /// </summary>
        private int m_nMonth = 1;
        private int m_nMonthOld = 1;

        // 2:3
        private Size m_sizePage = new Size(2421, 3626); // bei 20%

        // 10x15 cm
        private Size m_sizePage_10x15 = new Size(1228, 1819);
        // 15x10 cm
        private Size m_sizePage_15x10 = new Size(1819, 1228);
        // 13x18 cm
        private Size m_sizePage_13x18 = new Size(1524, 2126);
        // 18x13 cm
        private Size m_sizePage_18x13 = new Size(2126, 1524);
        // 13x19 cm
        private Size m_sizePage_13x19 = new Size(1524, 2268);
        // 19x13 cm
        private Size m_sizePage_19x13 = new Size(2268, 1524);
        // 15x23 cm
        private Size m_sizePage_15x23 = new Size(1819, 2717);
        // 23x15 cm
        private Size m_sizePage_23x15 = new Size(2717, 1819);
        // 20x30
        private Size m_sizePage_20x30 = new Size(2421, 3626); 
        // 30x20 cm
        private Size m_sizePage_30x20 = new Size(3626, 2421); 
        // 30x45 cm
        private Size m_sizePage_30x45 = new Size(3626, 5362); 
        // 45x30 cm
        private Size m_sizePage_45x30 = new Size(5362, 3626); 
        // 60x40 cm
        private Size m_sizePage_61x41 = new Size(7193, 4795);  // korrekt: 7244 X 4894 err. 7193, 4795  war(7264,4875) 
        // 40x60 cm
        private Size m_sizePage_41x61 = new Size(4795, 7193);  // korrekt: 4894 X 7244 err. 4795  7193 war(7264,4875) 
        // 10x10 cm
        private Size m_sizePage_10x10 = new Size(1228, 1228);
        // 13x13 cm
        private Size m_sizePage_13x13 = new Size(1524, 1524);
        // 15x15 cm
        private Size m_sizePage_15x15 = new Size(1819, 1819);
        // 30x30 cm
        private Size m_sizePage_30x30 = new Size(3626, 3626);

        // 60x60 cm
        private Size m_sizePage_61x61 = new Size(7193, 7193); // korrekt: 7244 X 7244 err. 7193, 7193  war(7264,7264) 
        // 10x20 cm
        private Size m_sizePage_10x20 = new Size(1228, 2421);
        // 20x10 cm
        private Size m_sizePage_20x10 = new Size(2421, 1228);
        // 15x30 cm
        private Size m_sizePage_15x30 = new Size(1819, 3626);
        // 30x15 cm
        private Size m_sizePage_30x15 = new Size(3626, 1819);
        // 30x61 cm
        private Size m_sizePage_30x61 = new Size(3626, 7264);  // korrekt: 3622 X 7264 err. 3626, 7264 war(3632,7264) 
        // 61x30 cm
        private Size m_sizePage_61x30 = new Size(7264, 3626);  // korrekt: 7264 X 3622 err. 7264, 3626

        // 13x30 cm  
        private Size m_sizePage_13x30 = new Size(1524, 3626);
        // 13x45 cm
        private Size m_sizePage_13x45 = new Size(1524, 5362);
        // 15x45 cm
        private Size m_sizePage_15x45 = new Size(1819, 5362);

        // 45x13 cm
        private Size m_sizePage_45x13 = new Size(5362, 1524);
        // 30x13 cm
        private Size m_sizePage_30x13 = new Size(3626, 1524);
        // 45x15 cm
        private Size m_sizePage_45x15 = new Size(5362, 1819);
        // A5
        private Size m_sizePage_A5_hoch = new Size(1748, 2480);
        /// <summary>
        /// Each "quer" size is its "hoch" size with width and height swapped; for A5, 1748 by 2480
        /// becomes 2480 by 1748.
        /// </summary>
        private Size m_sizePage_A5_quer = new Size(2480, 1748);
        // A4
        private Size m_sizePage_A4_hoch = new Size(2480, 3508);
        /// <summary>
        /// Same swap as A5: 2480 by 3508 becomes 3508 by 2480.
        /// </summary>
        private Size m_sizePage_A4_quer = new Size(3508, 2480);
        // A3
        private Size m_sizePage_A3_hoch = new Size(3508, 4961);
        /// <summary>
        /// Same swap again: 3508 by 4961 becomes 4961 by 3508.
        /// </summary>
        private Size m_sizePage_A3_quer = new Size(4961, 3508);
        // Falt-Flyer
        private Size m_sizePage_30x10_klapp = new Size(3626, 1228);
        /// <summary>
        /// Sizes of the "klapp" formats, given as width by height like every Size here.
        /// </summary>
        private Size m_sizePage_20x15_klapp = new Size(2433, 1819);
        private Size m_sizePage_40x10_klapp = new Size(4819, 1228);   // war (4815,1228);
        private Size m_sizePage_20x20_klapp = new Size(2433, 2421);
        private Size m_sizePage_38x13_klapp = new Size(4512, 1524);
        private Size m_sizePage_26x19_klapp = new Size(3024, 2268);

        /// <summary>
        /// Landscape and portrait card sizes are the same pair swapped.
        /// </summary>
        private Size m_sizePage_PVCCard_Quer = new Size(2165, 1361);
        private Size m_sizePage_PVCCard_Hoch = new Size(1361, 2165);

        /// <summary>
        /// Uses an underscore form of the ratio and matches the 2:3 default given by m_sizePage.
        /// </summary>
        private string m_strPageRatio = "2_3";   /// 2:3
        private string m_strPageRatio_Old = "";

        // 10x15, 15x10, 13x18, 18x13, 13x19, 19x13, 15x23, 20x30, 23x15 und 61x41

        private string m_strPageSize = "benutzerdefiniert";

        private string m_strRabatt = "";

        private string m_strSelectedTemplate = "";

        /// <summary>
        /// Both timers are bound to the dispatcher of the thread constructing the window and do not
        /// tick until Start is called.
        /// </summary>
        private DispatcherTimer m_TimerAfterXML = new DispatcherTimer();
        private DispatcherTimer m_TimerShowInfo = new DispatcherTimer();

        // Some variables for the system path
        private string m_strOrderID = "";
        private string m_strProdukt = "";
        private string m_strFolder4Upload = "";
        private string m_strFile4Upload = "";
        private string m_strFolder4LocalStorage = "";
        /// <summary>
        /// Upload settings default to uploading the cover, to "upload.png" as the file name, and to
        /// verifying the upload.
        /// </summary>
        private bool m_bUploadCover = true;
        private string m_strUploadFile = "upload.png";
        private bool m_bVerifyUpload = true;

        /// <summary>
        /// A single dialog instance is created with the window, so properties set on it stay with
        /// this instance.
        /// </summary>
        Microsoft.Win32.OpenFileDialog m_OpenFileDialog = new Microsoft.Win32.OpenFileDialog();

        /// <summary>
        /// Connection fields start empty; the constructor does not fill them.
        /// </summary>
        string m_strUser_Server = "";
        string m_strPW_Server = "";
        string m_strConnectionGroupName = "";
        string m_strServer = "";

        string m_strProgramTitle = "SyriRel Designer";

        /// <summary>
        /// Created with three empty strings; it becomes the DataContext in the constructor.
        /// </summary>
        Customer m_Customer = new Customer("", "", "");

        // Constructor
        public MainWindow()
        {
            // The try block covers culture setup, XAML loading and the DataContext assignment. A
            // failure in any of them is reported rather than thrown, and the constructor returns
            // normally.
            try
            {
                // Set before InitializeComponent so that parsing and formatting on this thread,
                // including XAML load, use the invariant culture with "." as the decimal
                // separator. Only CurrentCulture changes, not CurrentUICulture.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                // Loads the XAML; the named elements from the markup are null before this call.
                InitializeComponent();

                // Assigned after InitializeComponent. Child elements inherit the DataContext, so
                // their bindings resolve against m_Customer.
                DataContext = m_Customer;


            }
            catch (Exception ex)
            {
                // The message is prefixed with "MainPage:" and a line break and is shown with
                // Application.Current.MainWindow as the owner.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "MainPage:\n" + ex.Message);
            }
        }
    }
}
