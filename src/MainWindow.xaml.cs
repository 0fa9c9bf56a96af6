/*
 * Declares the shared instance state of MainWindow and holds no methods. Its fields cover size
 * limits for page objects, boolean flags, undo and redo counters, clipboard flags, year and
 * page-range values, and upload progress counters. It also declares the STRUC_PRICE value type.
 * Nothing here runs except the field initializers, which execute when the window object is
 * constructed, before any constructor body. Every boolean starts false except m_bIs32Bit, which
 * starts true.
 */
using Renci.SshNet;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Color = System.Windows.Media.Color; //Ohne diese Zeile kommt es zu einem Compilierungsfehler "Der Mehrdeutigkeit zwischen [...] konnte nicht aufgelöst werden"
using System.Xml.Serialization;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Runtime.Serialization.Json;
using System.Windows.Media.Effects;
using Xceed.Wpf.Toolkit;
using System.Drawing.Printing;
using System.Security.Cryptography;
using System.Windows.Interop;



namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        #region public Static vars and preparations

        /// <summary>
        /// These limits are declared as byte, so each must stay at or below 255. NR_OF_MAX_PRICES
        /// and NR_OF_MAX_UNDO_STEPS further down are int, because 10000 would not fit in a byte.
        /// </summary>
        private const byte NR_OF_MONTH_THUMBS = 12;
        private const byte NR_OF_MAX_IMAGES = 40;
        private const byte NR_OF_MAX_TEXTBOXES = 30;
        private const byte NR_OF_MAX_STAMPS = 20;
        private const byte NR_OF_MAX_RECTANGLES = 30;
        private const byte NR_OF_MAX_LINES = 30;

        private bool m_bInitReady = false;
        private bool m_bIs32Bit = true;
        /// <summary>
        /// m_nProductType and m_nProductTypeTemplate are bytes, so any stored code must lie between
        /// 0 and 255. The template field has no initializer and so also starts at 0.
        /// </summary>
        private byte m_nProductType = 0;
        private bool m_bIsBoxCalendar = false;
        private bool m_bIsBoxCalendar_Old = false;

        private byte m_nCardType = 0; // 0 = Klappkarte, 1 = Quadratkarte
        private byte m_nProductTypeTemplate;
        private bool m_bApplySettingsRunning = false;
        private bool m_bCollageCustomerSize = false;
        private bool m_bCalendarCustomerSize = false;
        private bool m_bPipetteEnabled = false;
        private bool m_bTabItemsShowAll = false;
        private bool m_bUpdateControlsRunning = false;
        private bool m_bCheckDefaultObjectsRunning = false;
        private bool m_bProjectLoaded = false;
        private bool m_bPageLoading = false;
        private bool m_bSliderActive = false;
        /// <summary>
        /// This is a field initializer, so the language only allows mm2DU to be a static member
        /// here. The argument 0.0f means the field starts at whatever mm2DU returns for zero.
        /// </summary>
        private double m_dPrintOverlapWidth = (double)mm2DU(0.0f);

        #endregion public Static vars and preparations



        #region private - UNDO and REDO
        private int m_nUndoStep = 0;
        private int m_nRedoStepsAvailable = 0;
        private bool m_bUndoRunning = false;
        private bool m_bChangingPage = false;
        //Globale Variable für die Anzahl der verfügbaren Preise
        private const int NR_OF_MAX_PRICES = 200;
        //Globale Variable für die Anzahl der Undo-Möglichkeiten
        private const int NR_OF_MAX_UNDO_STEPS = 10000;

        //Globale Variablen für die Nutzung der Zwischenablage für Texte
        private bool m_bTextInClipboard = false;

        //Globale Variablen für die Nutzung der Zwischenablage für Bilder
        private bool m_bImageInClipboard = false;

        //Globale Variablen für die Nutzung der Zwischenablage für Linien
        private bool m_bLineInClipboard = false;
        #endregion

        /// <summary>
        /// STRUC_PRICE is a struct, so assigning or passing it copies all nine fields. priceNatur
        /// and priceVersand are float and the other seven fields are int, so arithmetic that mixes
        /// them is done in float.
        /// </summary>
        public struct STRUC_PRICE
        {
            public float priceNatur;
            public int priceNatur_orderInfo;
            public int priceKarton;
            public int priceKarton_orderInfo;
            public float priceVersand;
            public int priceVersand_orderInfo;
            public int priceVersand_EU_orderInfo;
            public int typ;
            public int size;
        }   

        #region UI related

        // UI - BackgrundType Designer -----------------------------------------------------
        private bool m_bBG_Border = false;

        // UI - Button for selecting which color should be defined.
        private byte m_nColorButtonPressed = 1;
        /// <summary>
        /// Like m_nColorButtonPressed, this starts at 1 rather than 0, so code reading it before
        /// any button press sees 1.
        /// </summary>
        private byte m_nFontButtonPressed = 1;

        /// <summary>
        /// The year fields have no initializer and hold 0 until something assigns them.
        /// </summary>
        private int m_nYearDefault;
        private int m_nYearCountdown;
        private int m_nYear;
        private int m_nYearOld;

        private int m_nYearCover;

        private bool m_bCancelUpload = false;
        private bool m_bOrderDataOK = false;
        private bool m_bUploadLocal = false;
        
        /// <summary>
        /// These page and year range fields also default to 0 until set.
        /// </summary>
        private int m_nPage4Upload;
        private int m_nFirstPage4Upload;
        private int m_nLastPage4Upload;
        private int m_nLastPage4UploadLastYear;

        private int m_nPageYear4Upload;
        private int m_nFirstYear4Upload;
        private int m_nLastYear4Upload;

        /// <summary>
        /// This field stays null until a bitmap is assigned, so any reader must handle null.
        /// </summary>
        private RenderTargetBitmap m_RenderTargetBitmap;

        /// <summary>
        /// The byte counters are long, so totals above int.MaxValue, about 2 GB, do not overflow.
        /// </summary>
        private long m_nBytesUploaded = 0;
        private long m_nBytes2Upload = 0;
        private bool m_bUploadingFile = false;
        private bool m_bUploadRunning = false;

        private int m_nNumberOfWeeks;

        #endregion
    }
}
