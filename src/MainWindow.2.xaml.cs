namespace Designer
{
    using System;
    using System.Xml.Serialization;
    using Xceed.Wpf.Toolkit;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Media.Effects;
    using System.Windows.Threading;
    using System.Threading;
    using System.ComponentModel;
    using System.Globalization;
    using Renci.SshNet;
    using PdfSharp.Pdf;
    using PdfSharp.Drawing;
    using WinSCP;
    using ICSharpCode.SharpZipLib.Zip;
    using System.Management;
    using System.Windows.Controls.Primitives;
    public partial class MainWindow : Window
    {
        #region Member
        private string m_strVersion = "";
        private byte m_nSW_Version = 3; 
        private byte m_nProductType_Old = 99;
        private byte m_nCardType_Old = 99;
        private bool m_bHandleDateSelection = true;
        private bool m_bHandleSizeSelection = true;
        private bool m_bHandleColorSelection = true;
        private string m_strTemplateFolder = "";
        int m_nNrOfPages = 1;
        Rectangle m_RectangleBG = new Rectangle();
        Border m_BG_Border = new Border();
        Canvas CanvasBinding = new Canvas();
        Size m_SizeBGImage = new Size(0, 0);
        
        bool m_bUpdateControls = true;
        double m_dZoom = 1;
        string m_strProjectName = "";
        MyRuler m_RulerH = new MyRuler();
        MyRulerV m_RulerV = new MyRulerV();
        Thumb m_SmartGuideV = new Thumb();
        Thumb m_SmartGuideH = new Thumb();
        TextBlock m_TextInfo01 = new TextBlock();
        TextBlock m_TextInfo02 = new TextBlock();
        Array ArrayPrices = Array.CreateInstance(typeof(MyPrice), 200);
        /// <summary>
        /// All 10000 slots start as false, and no index beyond them can be used.
        /// </summary>
        Array ArrayUndoAppplySetting = Array.CreateInstance(typeof(Boolean), 10000);
        MyDateControl m_DateControl = new MyDateControl();
        MyDateControl m_DateControl02 = new MyDateControl();
        /// <summary>
        /// These capacities are fixed: at most 40 images, 30 texts, 20 stamps, 20 clip arts, 30
        /// rectangles and 30 lines. A higher index throws IndexOutOfRangeException, and every slot
        /// is null until a control is stored in it.
        /// </summary>
        Array ArrayImages = Array.CreateInstance(typeof(MyImageControl), 40);
        Array ArrayTexts = Array.CreateInstance(typeof(MyTextControl), 30);
        Array ArrayMonthThumbs = Array.CreateInstance(typeof(MyMonthThumbControl), 12);
        Array ArrayStamps = Array.CreateInstance(typeof(MyImageControl), 20);
        Array ArrayClipArts = Array.CreateInstance(typeof(MyClipArtControl), 20);
        Array ArrayRectangles = Array.CreateInstance(typeof(MyRectangleControl), 30);
        Array ArrayLines = Array.CreateInstance(typeof(MyLineControl), 30);
        Point m_previousMousePosition = new Point(0, 0);
        MyTextControl m_TextClipboard = new MyTextControl();
        MyImageControl m_ImageClipboard = new MyImageControl();
        MyLineControl m_LineClipboard = new MyLineControl();
        Color m_colorBG01 = Colors.White;
        Color m_colorBG02 = Colors.Red;
        Color m_colorBG01New = Colors.White;
        string m_strBGpatternImage = "pattern01";
        Color m_colorBG_Border = Colors.Black;
        double m_dBG_BorderWidth = 4;
        int m_nMonth = 1; int m_nMonthOld = 1;
        /// <summary>
        /// Starts equal to the 20x30 format, which matches m_strPageRatio "2_3": 2421 / 3626 ≈
        /// 0.668 ≈ 2/3.
        /// </summary>
        Size m_sizePage = new Size(2421, 3626);
        /// <summary>
        /// Size takes the width first, then the height, so 10x15 is 1228 wide and 1819 high. Each
        /// format with the swapped name holds the same two numbers in reverse order.
        /// </summary>
        Size m_sizePage_10x15 = new Size(1228, 1819);
        Size m_sizePage_15x10 = new Size(1819, 1228);
        Size m_sizePage_13x18 = new Size(1524, 2126);
        Size m_sizePage_18x13 = new Size(2126, 1524);
        Size m_sizePage_13x19 = new Size(1524, 2268);
        Size m_sizePage_19x13 = new Size(2268, 1524);
        Size m_sizePage_15x23 = new Size(1819, 2717);
        Size m_sizePage_23x15 = new Size(2717, 1819);
        Size m_sizePage_20x30 = new Size(2421, 3626);
        Size m_sizePage_30x20 = new Size(3626, 2421);
        Size m_sizePage_30x45 = new Size(3626, 5362);
        Size m_sizePage_45x30 = new Size(5362, 3626);
        Size m_sizePage_61x41 = new Size(7193, 4795);
        Size m_sizePage_41x61 = new Size(4795, 7193);
        Size m_sizePage_10x10 = new Size(1228, 1228);
        Size m_sizePage_13x13 = new Size(1524, 1524);
        Size m_sizePage_15x15 = new Size(1819, 1819);
        Size m_sizePage_30x30 = new Size(3626, 3626);
        Size m_sizePage_61x61 = new Size(7193, 7193);
        // Hoch:
        Size m_sizePage_10x20 = new Size(1228, 2421);
        Size m_sizePage_20x10 = new Size(2421, 1228);
        Size m_sizePage_15x30 = new Size(1819, 3626);
        Size m_sizePage_30x15 = new Size(3626, 1819);
        Size m_sizePage_30x61 = new Size(3626, 7264);
        Size m_sizePage_61x30 = new Size(7264, 3626);
        // Panorama
        Size m_sizePage_13x30 = new Size(1524, 3626);
        Size m_sizePage_30x13 = new Size(3626, 1524);
        Size m_sizePage_13x45 = new Size(1524, 5362);
        Size m_sizePage_45x13 = new Size(5362, 1524);
        Size m_sizePage_15x45 = new Size(1819, 5362);
        Size m_sizePage_45x15 = new Size(5362, 1819);

        // Größen in Pixel von PDF Seitengröße übernommen
        // A-Formate Hoch
        Size m_sizePage_A5_hoch = new Size(1748, 2480);
        Size m_sizePage_A4_hoch = new Size(2480, 3508);
        Size m_sizePage_A3_hoch = new Size(3508, 4961);
        // A-Formtae Quer
        Size m_sizePage_A5_quer = new Size(2480, 1748);
        Size m_sizePage_A4_quer = new Size(3508, 2480);
        Size m_sizePage_A3_quer = new Size(4961, 3508);

        //Kalenderkalenderaufsteller 
        //Klappe
        Size m_sizePage_30x10_klapp = new Size(3626, 1228);
        //Weite
        Size m_sizePage_20x15_klapp = new Size(2433, 1819);
        Size m_sizePage_40x10_klapp = new Size(4819, 1228);
        //Hoch
        Size m_sizePage_20x20_klapp = new Size(2433, 2421);
        Size m_sizePage_38x13_klapp = new Size(4512, 1524);
        Size m_sizePage_26x19_klapp = new Size(3024, 2268);

        // PVC
        Size m_sizePage_PVCCard_Quer = new Size(2165, 1361);
        Size m_sizePage_PVCCard_Hoch = new Size(1361, 2165);


        string m_strPageRatio = "2_3";
        string m_strPageRatio_Old = "";
        string m_strPageSize = "benutzerdefiniert";
        string m_strSelectedTemplate = "";
        /// <summary>
        /// Neither timer is started here. Their ticks run on the dispatcher of the thread that
        /// creates the window.
        /// </summary>
        DispatcherTimer m_TimerAfterXML = new DispatcherTimer();
        DispatcherTimer m_TimerShowInfo = new DispatcherTimer();
        string m_strOrderID = "";
        string m_strProdukt = "";
        string m_strFolder4Upload = "";
        string m_strFile4Upload = "";
        string m_strFolder4LocalStorage = "";
        bool m_bUploadCover = true;
        string m_strUploadFile = "upload.png";
        bool m_bVerifyUpload = true;
        string m_strUser_Server = "";
        string m_strPW_Server = "";
        string m_strConnectionGroupName = "";
        string m_strServer = "";
        /// <summary>
        /// One dialog instance is reused, so filter and folder settings made on it carry over to
        /// the next call.
        /// </summary>
        Microsoft.Win32.OpenFileDialog m_OpenFileDialog = new Microsoft.Win32.OpenFileDialog();
        string m_strProgramTitle = "SyriRel Designer";
        /// <summary>
        /// Starts with empty strings rather than null, so the bound fields show empty text.
        /// </summary>
        Customer m_Customer = new Customer("", "", "");

        #endregion

        #region class Customer
        /// <summary>
        /// Holds the customer details the window binds to. All three values can still be changed
        /// after construction through the public setters.
        /// </summary>
        public class Customer
        {
            public string Firmenname { get; set; }
            public string Handynummer { get; set; }
            public string Email { get; set; }

            public Customer(string strFirmanName, string strHandynummer, string strEmail)
            {
                this.Firmenname = strFirmanName;
                this.Handynummer = strHandynummer;
                this.Email = strEmail;
            }
        }
        #endregion
        #region Main
        public MainWindow()
        {
            try
            {
                // Set before InitializeComponent so that parsing and formatting on this thread use
                // the invariant culture from the start. For example, 4.5 is always written with a
                // dot, whatever the system locale. CurrentUICulture is left unchanged.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                InitializeComponent();

                // XAML bindings without their own source resolve against this Customer, so the
                // paths Firmenname, Handynummer and Email bind here. Assigning a new object to
                // m_Customer later does not update the DataContext.
                this.DataContext = m_Customer;

            }
            catch (Exception ex)
            {
                // The error is only shown and not rethrown, so the window is still constructed
                // even if InitializeComponent failed part-way.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "MainPage:\n" + ex.Message);
            }
        }
        #endregion
    }
}
