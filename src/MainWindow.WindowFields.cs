/*
 * Holds the state of the designer's main window as fields of a partial class, split into two
 * partial declarations of MainWindow with no methods. The first declaration keeps constants for
 * how many objects of each kind a page may carry, plus flags, counters, year values and upload
 * positions that other members of the class read and write. Several of these boolean flags mark a
 * phase in progress, so change handlers can tell that phase apart from user input. The second
 * declaration keeps typed references to the window's named controls. Fields without an initializer
 * start as false, 0 or null, and each control reference stays null until it is assigned, so using
 * one earlier throws a NullReferenceException.
 */
using ContentProtection;
using Designer.Pages;
using Designer.Products;
using System;
using System.Drawing;
using System.IO.Compression;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Licensing.ClassLibrary;
using System.Security.AccessControl;
using ICSharpCode.SharpZipLib.Zip;
using WinSCP;
using Xceed.Wpf.Toolkit;
using System.Net.Mail;


namespace Designer
{
    public partial class MainWindow : System.Windows.Window
    {
        // eigene Konstanten

        const byte NR_OF_MONTH_THUMBS = 12;     // Anzahl ursprünglich unterstützter Monatsminiaturen
        /// <summary>
        /// These limits are const byte values, fixed at compile time. Used as counts, they allow
        /// zero-based indexes up to one below the limit: a loop for (int i = 0; i &lt;
        /// NR_OF_MAX_IMAGES; i++) visits 0 to 39, which is forty slots. Arithmetic on byte
        /// constants is done in int, so NR_OF_MAX_IMAGES + NR_OF_MAX_STAMPS yields the int 60.
        /// </summary>
        const byte NR_OF_MAX_IMAGES = 40;       // Anzahl der max. unterstützten Bilder
        /// <summary>
        /// Text boxes, rectangles and lines share the limit 30 but each has its own constant.
        /// Raising one of them, for example NR_OF_MAX_LINES to 50, leaves the other two at 30.
        /// </summary>
        const byte NR_OF_MAX_TEXTBOXES = 30;    // Anzahl der max. unterstützten Textboxen
        /// <summary>
        /// At 20 the stamp limit is the smallest of these. A const byte holds 0 to 255, so a value
        /// such as 300 would not compile as declared here.
        /// </summary>
        const byte NR_OF_MAX_STAMPS = 20;       // Anzahl der max. unterstützen Stempel
        const byte NR_OF_MAX_RECTANGLES = 30;   // Anzahl der max. unterstützten Rechtecke
        const byte NR_OF_MAX_LINES = 30;        // Anzahl der max. unterstützten Linien

        // eigene Variablen
        
        bool m_bInitReady = false;          		    // wird erst auf true gesetzt, wenn alles initialisiert ist, was im Constructor auszuführen ist
        /// <summary>
        /// Environment.Is64BitOperatingSystem describes the operating system, not the running
        /// process. A 32-bit process on 64-bit Windows gets false here, and only a 32-bit Windows
        /// yields true. The value is computed once, when the window object is created.
        /// </summary>
        bool m_bIs32Bit = Environment.Is64BitOperatingSystem ? false : true;
        /// <summary>
        /// The initializer compiles only if PRODUCT_TYPE_CALENDAR is a constant that fits a byte (0
        /// to 255); a non-constant value or an int constant outside that range would be rejected.
        /// Until code stores another type, the calendar value is the one in effect.
        /// </summary>
        byte m_nProductType = PRODUCT_TYPE_CALENDAR;    // Typ des Produkt Letzte Auswahl Syrirel

        /// <summary>
        /// m_bIsBoxCalendar and m_bIsBoxCalendar_Old form a current/previous pair, so comparing
        /// them tells whether the box-calendar state actually switched. Both begin false, so a
        /// comparison made before any assignment sees no switch.
        /// </summary>
        bool m_bIsBoxCalendar = false;		        // nur die Box-Kalender-Produkte, die individuell eine Box-Beleuchtung haben
        bool m_bIsBoxCalendar_Old = false;		    // nur die Box-Kalender-Produkte, die individuell eine Box-Beleuchtung haben Wert BoxCalendar vor einer Änderung

        /// <summary>
        /// The initializer needs CARD_TYPE_GREETINGCARD to be a constant within byte range. Until
        /// code assigns another card type, the greeting-card value is in effect.
        /// </summary>
        byte m_nCardType = CARD_TYPE_GREETINGCARD;  // Grußkarten oder PVC-Karten
        /// <summary>
        /// No initializer, so this reads 0 until assigned. It is a separate byte from
        /// m_nProductType: writing one never changes the other, and code that needs both in step
        /// must set both.
        /// </summary>
        byte m_nProductTypeTemplate;                // wichtig, weil bei PVC-Karten zwischen in AT und CH-Rechteck vs. DIN-Rechteck unterschieden wird
        /// <summary>
        /// Starts false. Code that sets it around applying settings must clear it on each way out,
        /// including an exception, or it stays true afterwards.
        /// </summary>
        bool m_bApplySettingsRunning;			    // gerade Einstellungen auf andere Seiten anwenden
        /// <summary>
        /// m_bCollageCustomerSize and m_bCalendarCustomerSize below are two independent template
        /// flags that both start false. Setting one does not touch the other, so each product kind
        /// keeps its own value.
        /// </summary>
        bool m_bCollageCustomerSize;            // Template-Parameter		
		bool m_bCalendarCustomerSize;			// Template-Parameter		
        /// <summary>
        /// Starts false, so the color pipette is off when the window opens. m_nColorButtonPressed,
        /// further down, records which color button a direct pick belongs to.
        /// </summary>
        bool m_bPipetteEnabled = false;             // Pipette aktiviert
        /// <summary>
        /// Starts false, so the full set of tab items does not count as shown when the window
        /// opens.
        /// </summary>
        bool m_bTabItemsShowAll;                    // all TabItems are shown
        /// <summary>
        /// WPF raises the same events (SelectionChanged, Checked, ValueChanged and others) when
        /// code sets a control's value as when the user does. This flag lets a handler tell a
        /// refresh of the editor controls from a real edit. It must be reset after the refresh,
        /// also when an exception ends the refresh early, or later user edits are suppressed as
        /// well.
        /// </summary>
        bool m_bUpdateControlsRunning = false;      // solange wir die Steuerelemente in den Editor-Tab updaten, müssen wir "Aktionen" unterdrücken
        /// <summary>
        /// This flag is kept separate from m_bUpdateControlsRunning, so the two phases can overlap.
        /// Ending the defaults update clears only this flag and leaves a control refresh that is
        /// still running marked as such.
        /// </summary>
        bool m_bCheckDefaultObjectsRunning = false; // solange wir die die Defaultwerte der Objekte ändern, müssen wir Aktionen unterdrücken
        /// <summary>
        /// Starts false, so code can tell the start state, before any project was loaded, apart
        /// from a loaded one.
        /// </summary>
        bool m_bProjectLoaded = false;              // ist überhaupt schon ein Projekt geladen worden?
        /// <summary>
        /// The value is in millimetres, while WPF layout uses device-independent units of 1/96
        /// inch. Converting means multiplying by 96 / 25.4, so an overlap of 3 mm is about 11.34
        /// units. It starts at 0, meaning no overlap width until one is set.
        /// </summary>
        double m_dPrintOverlapWidth = 0;            // PrintOverlap Breite in mm          
        
        //Undo
        int m_nUndoStep = 0;		    // UndoStep
        /// <summary>
        /// Like m_nUndoStep, this starts at 0, so before any undo there is nothing to redo. As an
        /// int it compares directly with NR_OF_MAX_UNDO_STEPS without conversion.
        /// </summary>
        int m_nRedoStepsAvailable = 0;  // belegte RedoSteps
        /// <summary>
        /// Starts false. Like the other running flags, it has to be cleared on each way out of the
        /// code that sets it, exceptions included, or it remains true for every later check.
        /// </summary>
        bool m_bUndoRunning = false;
        /// <summary>
        /// Starts false and is independent of m_bUndoRunning, so marking a page change does not
        /// also mark an undo as running.
        /// </summary>
        bool m_bChangingPage = false;   // should avoid some Undo-steps hen changing between pages

        /// <summary>
        /// This limit is an int, unlike the byte limits above, because 10000 exceeds the 255 a byte
        /// can hold. Counted from zero, 10000 steps occupy positions 0 to 9999.
        /// </summary>
        const int NR_OF_MAX_UNDO_STEPS = 10000;	// die max Anzahl der möglichen UndoSteps
        
        // Copy & Paste
        bool m_bTextInClipboard = false;
        /// <summary>
        /// Both clipboard flags start false, so nothing counts as copied when the window opens.
        /// Being separate fields, each is set and cleared on its own.
        /// </summary>
        bool m_bImageInClipboard = false;
        
        // für die Hintergrund-Steuerelemente
        bool m_bBG_Border = false;          // BorderBool ist an oder aus???
        
        // für die Farbpipette
        byte m_nColorButtonPressed = 1;     // welcher FarbButton wird aktuell gerade eingestellt? Gilt für direkte Farbauswahl ohne Color-Selektor  
        /// <summary>
        /// Both button numbers start at 1 rather than the default 0, so code that reads them before
        /// any button press gets button number 1. As bytes they hold 0 to 255, and an increment
        /// past 255 wraps to 0 in unchecked code.
        /// </summary>
        byte m_nFontButtonPressed = 1;      // welcher Font Button wird gerade bedient? Gilt für direkte FontAuswahl ohne Font-Selektor

		/// <summary>
		/// None of the five year fields has an initializer, so each reads 0 until assigned.
		/// DateTime accepts only years from 1 to 9999, so new DateTime(m_nYear, 1, 1) throws
		/// ArgumentOutOfRangeException while m_nYear is still 0.
		/// </summary>
		int m_nYearDefault;
        int m_nYearCountdown;
        int m_nYear;					// that is the current or the last used calendar year
        int m_nYearOld;
        int m_nYearCover;

        /// <summary>
        /// Starts false. A cancel request stored here stays until code sets the flag back to false,
        /// so a later upload that checks it would still see the old request unless it is cleared
        /// when that upload starts.
        /// </summary>
        bool m_bCancelUpload = false;	// for aborting the upload

        /// <summary>
        /// Starts false, the state in which no check of the order data has passed yet.
        /// </summary>
        bool m_bOrderDataOK;            // damit wird gesichert, dass alle Daten fehlerfrei eingegeben wurden, bevor der Upload startet
        /// <summary>
        /// Starts false, so saving to the server rather than to a local folder is the starting
        /// choice.
        /// </summary>
        bool m_bUploadLocal;            // anstatt auf den Server direkt in einen lokalen Ordner speichern
        
        /// <summary>
        /// The upload page numbers and page years from here on all start at 0 and mean something
        /// only after an upload has set them. m_nFirstPage4Upload and m_nLastPage4Upload bound the
        /// range named in upload messages, and m_nLastPage4UploadLastYear keeps a separate bound
        /// for checking existing images and pages.
        /// </summary>
        int m_nPage4Upload;	            // das aktuell hochgeladene Bild
        int m_nFirstPage4Upload;		// für die Upload-Nachrichten
        int m_nLastPage4Upload;		    // für die Upload-Nachrichten
        int m_nLastPage4UploadLastYear; // für die Kontrolle der vorhandenen images und pages
        int m_nPageYear4Upload;         // die Jahreszahl auf der zu erstellenden Seite
        int m_nFirstYear4Upload;        // für die die ersten in den XML-Daten vorkommenden Seiten-Jahr (eigentlich erkennbar über das nPage4Upload == nFirstPage4Upload
        int m_nLastYear4Upload;         // für die die letzten in den XML-Daten vorkommenden Seiten-Jahr (eigentlich erkennbar über das nPage4Upload == nLastPage4Upload

        /// <summary>
        /// Null until a bitmap is created. A RenderTargetBitmap has a fixed pixel size chosen at
        /// construction: at 96 dpi one device-independent unit is one pixel, while at 300 dpi a
        /// visual 96 units wide needs 300 pixels. Render draws on top of existing content, so
        /// reusing the bitmap for another page needs Clear first. Unless it is frozen, it belongs
        /// to the thread that created it.
        /// </summary>
        RenderTargetBitmap      m_RenderTargetBitmap;
        /// <summary>
        /// This counter is a long because one image can exceed int.MaxValue, 2,147,483,647 bytes.
        /// Together with m_nBytes2Upload it gives the progress of the current image: 2,500,000 of
        /// 10,000,000 bytes is a ratio of 0.25. Both start at 0. Integer division by
        /// m_nBytes2Upload while it is 0 throws DivideByZeroException, and 0.0 / 0.0 in double
        /// gives NaN.
        /// </summary>
        long	m_nBytesUploaded = 0;   // aktuell bereits hochgeladene Bytes des aktuellen images
        long	m_nBytes2Upload  = 0;	// Anzahl Bytes des aktuell zu uploadenden images

        /// <summary>
        /// m_bUploadingFile and m_bUploadRunning below are separate flags, so finishing one file
        /// can clear this flag while the upload as a whole is still marked running. Both start
        /// false.
        /// </summary>
        bool	m_bUploadingFile = false;  // solange dieser Wert true ist wird gesendet

        bool m_bUploadRunning = false;   // solange dieser Wert true ist wird aktiv hochgeladen den UploadStart- oder Stop-Button gesperrt
        int m_nNumberOfWeeks;

    }                

    public partial class MainWindow
    {
        /// <summary>
        /// Each control field from here down is written with its full namespace. That matters in a
        /// file that imports System.Drawing next to the WPF namespaces. System.Drawing and
        /// System.Windows both declare Point and Size, System.Drawing and System.Windows.Media both
        /// declare Color and Brush, and System.Windows and Xceed.Wpf.Toolkit both declare
        /// MessageBox. An unqualified use of such a name here would not compile, because it is
        /// ambiguous.
        /// </summary>
        internal System.Windows.Controls.DockPanel MainDockPanel;
        internal System.Windows.Controls.StackPanel InfoPanel;
        internal System.Windows.Controls.TextBlock InfoPanel_Text;
        internal System.Windows.Controls.StackPanel InfoPanel02;
        internal System.Windows.Controls.TextBlock InfoPanel_Text02;
        /// <summary>
        /// SelectionChanged is a routed event that bubbles. A handler on MainTabControl therefore
        /// also receives selection changes from any ComboBox or ListBox placed inside its tabs.
        /// Comparing e.OriginalSource with the tab control separates a real tab switch from those.
        /// </summary>
        internal System.Windows.Controls.TabControl MainTabControl;
        internal System.Windows.Controls.TabItem TabLayout;
        internal System.Windows.Controls.Button ButtonTabLayout;
        internal System.Windows.Controls.StackPanel BoxInfoImportProject;
        internal System.Windows.Controls.TextBox InfoImportProject01;
        internal System.Windows.Controls.TextBox InfoImportProject02;
        /// <summary>
        /// A ProgressBar clamps Value into Minimum to Maximum, which default to 0 and 100. Setting
        /// Value to 250 while Maximum is 100 shows a full bar, so progress counted in other units
        /// needs Maximum set to match or a conversion to percent.
        /// </summary>
        internal System.Windows.Controls.ProgressBar ProgressImportProject;
        internal System.Windows.Controls.GroupBox BoxNewProjects;
        /// <summary>
        /// Each of the six new-product buttons comes with an _Img and a _Text StackPanel of
        /// matching name. This way the image part and the text part of one button can be shown,
        /// hidden or restyled independently through their own Visibility and other properties.
        /// </summary>
        internal System.Windows.Controls.Button ButtonNewCalendar;
        internal System.Windows.Controls.StackPanel Panel_ButtonNewCalendar_Img;
        internal System.Windows.Controls.StackPanel Panel_ButtonNewCalendar_Text;
        internal System.Windows.Controls.Button ButtonNewBoxCalendar;
        internal System.Windows.Controls.StackPanel Panel_ButtonNewBoxCalendar_Img;
        internal System.Windows.Controls.StackPanel Panel_ButtonNewBoxCalendar_Text;
        internal System.Windows.Controls.Button ButtonNewCountdownCalendar;
        internal System.Windows.Controls.StackPanel Panel_ButtonNewCountdownCalendar_Img;
        internal System.Windows.Controls.StackPanel Panel_ButtonNewCountdownCalendar_Text;
        internal System.Windows.Controls.Button ButtonNewCollage;
        internal System.Windows.Controls.StackPanel Panel_ButtonNewCollage_Img;
        internal System.Windows.Controls.StackPanel Panel_ButtonNewCollage_Text;
        internal System.Windows.Controls.Button ButtonNewGreetingCard;
        internal System.Windows.Controls.StackPanel Panel_ButtonNewGreetingCard_Img;
        internal System.Windows.Controls.StackPanel Panel_ButtonNewGreetingCard_Text;
        internal System.Windows.Controls.Button ButtonNewPVCCard;
        internal System.Windows.Controls.StackPanel Panel_ButtonNewPVCCard_Img;
        internal System.Windows.Controls.StackPanel Panel_ButtonNewPVCCard_Text;
        internal System.Windows.Controls.GroupBox BoxOpenProject;
        internal System.Windows.Controls.TextBlock TextExistingProjects;
        internal System.Windows.Controls.StackPanel ExpanderExistingProjects;
        /// <summary>
        /// While nothing is selected, SelectedIndex is -1 and SelectedItem is null. A project taken
        /// from this combo therefore needs that check before it is loaded or deleted.
        /// </summary>
        internal System.Windows.Controls.ComboBox ComboExistingProjects;
        internal System.Windows.Controls.Button ButtonLoadSettings;
        internal System.Windows.Controls.Button ButtonDeleteSettings;
        internal System.Windows.Controls.Button ButtonImportProjekt;
        internal System.Windows.Controls.TabItem TabTemplates;
        internal System.Windows.Controls.Button ButtonTabTemplates;
        internal System.Windows.Controls.TextBlock TextSelectTemplate;
        internal System.Windows.Controls.StackPanel PanelTemplatesPhotoCalendars;
        /// <summary>
        /// WPF makes RadioButtons mutually exclusive only when they share a parent panel or a
        /// GroupName. IsChecked is a bool?, so a test reads IsChecked == true.
        /// </summary>
        internal System.Windows.Controls.RadioButton RadioFormateInch;
        internal System.Windows.Controls.RadioButton RadioFormateDIN;
        internal System.Windows.Controls.RadioButton RadioFormateCustomer;
        internal System.Windows.Controls.Grid Grid_Templates_Labor_Din;
        internal System.Windows.Controls.ComboBox ComboProductSizes;
        internal System.Windows.Controls.ComboBox ComboProductSizesDIN;
        internal System.Windows.Controls.StackPanel PanelTemplatesFormats;
        internal System.Windows.Controls.ComboBox ComboProductFormat;
        internal System.Windows.Controls.ComboBox ComboProductType;
        internal System.Windows.Controls.Button ButtonApplyTemplate;
        internal System.Windows.Controls.TextBlock TextSelectedTemplate;
        internal System.Windows.Controls.StackPanel Container_Templates_Customer;
        /// <summary>
        /// Xceed's IntegerUpDown exposes Value as int?, which becomes null when the user clears the
        /// box. Code that reads the customer width or height must handle null before computing
        /// pixels. The neighbouring TextBlocks only display text and hold no value of their own.
        /// </summary>
        internal Xceed.Wpf.Toolkit.IntegerUpDown UpDown_CustomerFormat_Width;
        internal System.Windows.Controls.TextBlock CustomerFormatPixel_Width;
        internal Xceed.Wpf.Toolkit.IntegerUpDown UpDown_CustomerFormat_Height;
        internal System.Windows.Controls.TextBlock CustomerFormatPixel_Height;
        internal System.Windows.Controls.Button ButtonApplyTemplate_CustomerFormat;
        internal System.Windows.Controls.WrapPanel ViewerTemplates;
        internal System.Windows.Controls.StackPanel PanelTemplatesBoxCalendars;
        internal System.Windows.Controls.ComboBox ComboProductSizes_BoxCalendar;
        internal System.Windows.Controls.StackPanel PanelTemplatesFormats_BoxCalendar;
        internal System.Windows.Controls.ComboBox ComboProductFormat_BoxCalendar;
        internal System.Windows.Controls.Button ButtonApplyTemplate_BoxCalendar;
        internal System.Windows.Controls.TextBlock TextSelectedTemplate_BoxCalendar;
        internal System.Windows.Controls.WrapPanel ViewerTemplates_BoxCalendar;
        internal System.Windows.Controls.StackPanel PanelTemplatesCountdownCalendar;
        internal System.Windows.Controls.ComboBox ComboProductSizesCountdownCalendar;
        internal System.Windows.Controls.StackPanel PanelTemplatesFormatsCountdownCalendar;
        internal System.Windows.Controls.ComboBox ComboProductFormatCountdownCalendar;
        internal System.Windows.Controls.Button ButtonApplyTemplateCountdownCalendar;
        internal System.Windows.Controls.TextBlock TextSelectedTemplateCountdownCalendar;
        internal System.Windows.Controls.WrapPanel ViewerTemplatesCountdownCalendar;
        internal System.Windows.Controls.StackPanel PanelTemplatesCollage;
        internal System.Windows.Controls.RadioButton RadioCollage_SyriRelSize;
        internal System.Windows.Controls.StackPanel PanelCollage_SyriRelSize;
        internal System.Windows.Controls.ComboBox ComboProductSizesCollage;
        internal System.Windows.Controls.StackPanel PanelTemplatesFormatsCollage;
        internal System.Windows.Controls.ComboBox ComboProductFormatCollage;
        internal System.Windows.Controls.Button ButtonApplyTemplateCollage;
        internal System.Windows.Controls.RadioButton RadioCollage_CustomerSize;
        internal System.Windows.Controls.StackPanel PanelCollage_CustomerSizeWidth;
        /// <summary>
        /// DoubleUpDown.Value is a double? that is null when the field is empty. Turning it into a
        /// whole number with a cast truncates, so 29.7 becomes 29, while Math.Round gives 30.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownCollage_CustomerSizeWidth;
        internal System.Windows.Controls.StackPanel PanelCollage_CustomerSizeHeight;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownCollage_CustomerSizeHeight;
        internal System.Windows.Controls.TextBlock TextSelectedTemplateCollage;
        internal System.Windows.Controls.WrapPanel ViewerTemplatesCollage;
        internal System.Windows.Controls.StackPanel PanelTemplatesGreetingCard;
        internal System.Windows.Controls.Grid GridTemplatesGreetingCards;
        internal System.Windows.Controls.ComboBox ComboProductThemaGreetingCard;
        internal System.Windows.Controls.ComboBox ComboProductSizesGreetingCard;
        internal System.Windows.Controls.StackPanel PanelTemplatesFormatsGreetingCard;
        internal System.Windows.Controls.ComboBox ComboProductFormatGreetingCard;
        /// <summary>
        /// A direct reference to one ComboBoxItem lets code hide or disable that single entry.
        /// Collapsing an item leaves the indexes of the other items unchanged, so SelectedIndex
        /// values keep their meaning.
        /// </summary>
        internal System.Windows.Controls.ComboBoxItem ItemGreetingCardFormatHoch;
        internal System.Windows.Controls.ComboBox ComboProductGreetingCard_Style;
        internal System.Windows.Controls.Button ButtonApplyTemplateGreetingCard;
        internal System.Windows.Controls.TextBlock TextSelectedTemplateGreetingCard;
        internal System.Windows.Controls.WrapPanel ViewerTemplatesGreetingCard;
        internal System.Windows.Controls.StackPanel PanelTemplatesPVC;
        /// <summary>
        /// These two PVC template radios form a pair. Since IsChecked is a bool?, a test for one
        /// should read == true rather than rely on the other being false.
        /// </summary>
        internal System.Windows.Controls.RadioButton RadioPVCTemplate_Calendar;
        internal System.Windows.Controls.RadioButton RadioPVCTemplate_IDCard;
        internal System.Windows.Controls.Button ButtonApplyTemplatePVC;
        /// <summary>
        /// Expander.IsExpanded can also be set from code, and doing so raises the Expanded or
        /// Collapsed event just as a click does.
        /// </summary>
        internal System.Windows.Controls.Expander ExpanderDownloadTemplates;
        internal System.Windows.Controls.TextBlock InfoDownloadTemplates01;
        internal System.Windows.Controls.TextBlock InfoDownloadTemplates02;
        internal System.Windows.Controls.Button ButtonDownloadTemplates;
        internal System.Windows.Controls.TabItem TabEditor;
        internal System.Windows.Controls.Button ButtonTabEditor;
        internal System.Windows.Controls.DockPanel DockEditor;
        internal System.Windows.Controls.StackPanel EditorLeft;
        /// <summary>
        /// Setting SelectedIndex or SelectedItem on these four combos from code raises
        /// SelectionChanged exactly as a user selection does. A handler that must ignore such
        /// refreshes needs a flag like m_bUpdateControlsRunning to tell the two apart.
        /// </summary>
        internal System.Windows.Controls.ComboBox ComboDay;
        internal System.Windows.Controls.ComboBox ComboMonth;
        internal System.Windows.Controls.ComboBox ComboPage;
        internal System.Windows.Controls.ComboBox ComboYear;
        internal System.Windows.Controls.Button PageBack;
        internal System.Windows.Controls.Button PageForward;
        internal System.Windows.Controls.Button ZoomDecrease;
        internal System.Windows.Controls.Button ZoomIncrease;
        internal System.Windows.Controls.Button ButtonUndo;
        internal System.Windows.Controls.Button ButtonRedo;
        internal System.Windows.Controls.StackPanel PanelBasic4NewPages;
        internal System.Windows.Controls.RadioButton NewPageCalendar_LayoutTemplate;
        internal System.Windows.Controls.StackPanel PanelAddPage;
        internal System.Windows.Controls.Button ButtonAddPage;
        internal System.Windows.Controls.Button ButtonRemovePage;
        internal System.Windows.Controls.RadioButton NewPage_LayoutTemplate;
        internal System.Windows.Controls.RadioButton NewPage_LayoutPage;
        internal System.Windows.Controls.Button ButtonCopySettings;
        internal System.Windows.Controls.ScrollViewer EditorRight;
        internal System.Windows.Controls.StackPanel Panel_ObjectCopyPaste;
        internal System.Windows.Controls.Button ButtonObject2Front;
        /// <summary>
        /// On a Canvas, Panel.ZIndex decides drawing order: a child with ZIndex 3 is drawn over one
        /// with 2, and children with equal values are drawn in their order in Children. A TextBlock
        /// such as this one only shows the number as text.
        /// </summary>
        internal System.Windows.Controls.TextBlock InfoObjectZIndex;
        internal System.Windows.Controls.Button ButtonObject2Back;
        internal System.Windows.Controls.Button ButtonObjectDelete;
        internal System.Windows.Controls.Button ButtonObjectCopy;
        internal System.Windows.Controls.Button ButtonObjectPaste;
        internal System.Windows.Controls.StackPanel PanelEditorExpanders;
        internal System.Windows.Controls.Expander ExpanderFotos;
        internal System.Windows.Controls.Button ButtonOpenImage;
        internal System.Windows.Controls.Button ButtonAddImage;
        internal System.Windows.Controls.StackPanel PanelImageNumber;
        /// <summary>
        /// IntegerUpDown.Value is an int? that is null when the box is emptied, and reading
        /// .Value.Value then throws InvalidOperationException. Object-number boxes like this one
        /// and UpDown_TextNumber therefore need a null check.
        /// </summary>
        internal Xceed.Wpf.Toolkit.IntegerUpDown UpDown_ImageNumber;
        internal System.Windows.Controls.StackPanel TextImageNumber_Empty;
        internal System.Windows.Controls.StackPanel PanelImageSettings;
        internal System.Windows.Controls.Expander ExpanderImageSize;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageWidth;
        /// <summary>
        /// A Rectangle shows its color through Fill, which is a Brush, so changing the quality
        /// display's color means assigning a different brush.
        /// </summary>
        internal System.Windows.Shapes.Rectangle ShapeImageQuality;
        internal System.Windows.Controls.TextBlock InfoImageQuality;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImagePosX;
        internal System.Windows.Controls.CheckBox CheckImageCenterX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImagePosY;
        internal System.Windows.Controls.CheckBox CheckImageCenterY;
        /// <summary>
        /// For a WPF RotateTransform, Angle is in degrees and positive values turn clockwise. A
        /// quarter turn right adds 90, and a quarter turn left subtracts 90, which draws the same
        /// as adding 270. For example, 350 plus 90 gives 440, which draws like 80.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageRotationZ;
        internal System.Windows.Controls.Button ButtonRotateImage90Right;
        internal System.Windows.Controls.Button ButtonRotateImage90Left;
        internal System.Windows.Controls.Button ButtonInfoImageWholePage;
        internal System.Windows.Controls.TextBlock TextInfoBlitzer;
        internal System.Windows.Controls.CheckBox CheckImageKeepRatio;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageBorderRadius;
        /// <summary>
        /// Despite the Check prefix, CheckImageBorderNONE and CheckImageBorder are RadioButtons,
        /// and so are CheckImageEffektShadow and CheckImageEffektFrame further down.
        /// CheckImageMirror and CheckImageKeepRatio are CheckBoxes. The type, not the name, decides
        /// whether checking one clears its neighbour.
        /// </summary>
        internal System.Windows.Controls.RadioButton CheckImageBorderNONE;
        internal System.Windows.Controls.RadioButton CheckImageBorder;
        internal System.Windows.Controls.Grid GridImageStroke;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageBorderThickness;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageBorderDistance;
        internal System.Windows.Controls.Button ColorPickerImageBorder;
        internal System.Windows.Controls.RadioButton CheckImageEffektShadow;
        internal System.Windows.Controls.Grid GridImageEffektShadow;
        /// <summary>
        /// If these values feed a DropShadowEffect from the imported System.Windows.Media.Effects
        /// namespace, note its defaults: ShadowDepth 5, BlurRadius 5 and Direction 315. Direction
        /// counts degrees counterclockwise from the right, so 315 puts the shadow to the lower
        /// right and 90 puts it straight above.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageEffektShadowDepth;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageEffektBlurRadius;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageEffektDirection;
        internal System.Windows.Controls.Button ColorPickerImageEffekt;
        internal System.Windows.Controls.RadioButton CheckImageEffektFrame;
        internal System.Windows.Controls.Grid GridImageEffektFrame;
        internal System.Windows.Controls.ListBox ListImageFramesThumbs;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageFrameDistance;
        internal System.Windows.Controls.CheckBox CheckImageMirror;
        internal System.Windows.Controls.Grid GridImageMirror;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageMirrorAngle;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageMirrorHeight;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageMirrorDistance;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageMirrorStrength;
        /// <summary>
        /// WPF gradient stop offsets run from 0 to 1 along the gradient, so a value such as 1.5
        /// places the stop beyond the visible end.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageMirrorGradientStop01;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageMirrorGradientStop02;
        internal System.Windows.Controls.CheckBox CheckImageOpacityWholeImage;
        /// <summary>
        /// UIElement.Opacity is a double from 0 to 1, so an integer from this box has to be scaled
        /// before use; on a 0 to 100 scale, 25 becomes 0.25.
        /// </summary>
        internal Xceed.Wpf.Toolkit.IntegerUpDown UpDownImageTransparency;
        /// <summary>
        /// The four CheckImageOpacity radios here are RadioButtons, while
        /// CheckImageOpacityWholeImage above them is a CheckBox, so that CheckBox can be on
        /// together with any of the radios.
        /// </summary>
        internal System.Windows.Controls.RadioButton CheckImageOpacityNone;
        internal System.Windows.Controls.RadioButton CheckImageOpacityMask;
        internal System.Windows.Controls.RadioButton CheckImageOpacityTransparentBorder;
        internal System.Windows.Controls.RadioButton CheckImageOpacityBrushFromImage;
        internal System.Windows.Controls.StackPanel PanelImageOpacityBrushFromImage;
        internal System.Windows.Controls.ComboBox ComboImageOpacityBrushFromImage;
        internal System.Windows.Controls.Button ButtonImageOpacityBrushFromImage;
        internal System.Windows.Controls.Grid GridImageTransparentBorder;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageTransparentBorder_Deepth;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageTransparentBorder_Abstufung;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageTransparentBorder_Rundung;
        internal System.Windows.Controls.Grid GridImageOpacityMask;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageOpacityMaskGradientStop01;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageOpacityMaskGradientStop02;
        /// <summary>
        /// For a RadialGradientBrush in its default relative mapping, RadiusX, RadiusY, Center and
        /// GradientOrigin are fractions of the painted element's bounding box. A RadiusX of 0.5
        /// reaches the left and right edges, and an origin of (0.5, 0.5) is the center.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageOpacityMaskRadiusX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageOpacityMaskRadiusY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageOpacityGradientOriginX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageOpacityGradientOriginY;
        /// <summary>
        /// A SkewTransform takes AngleX and AngleY in degrees, and the shift grows with the tangent
        /// of the angle. At 45 one edge moves by the element's full height, while values near 90
        /// grow without bound and squash the element into a sliver.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageSkewX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownImageSkewY;
        internal System.Windows.Controls.Expander ExpanderImageCrop;
        internal System.Windows.Controls.RadioButton RadioCropImage_Free;
        internal System.Windows.Controls.RadioButton RadioCropImage_Ellipse;
        internal System.Windows.Controls.RadioButton RadioCropImage_Rect;
        internal System.Windows.Controls.TextBlock TextInfoCrop;
        internal System.Windows.Controls.Button ButtonImageStartCropping;
        internal System.Windows.Controls.TextBlock ButtonImageStartCropping_Symbol;
        internal System.Windows.Controls.Button ButtonImageNoCropping;
        internal System.Windows.Controls.TextBlock ButtonImageNoCropping_Symbol;
        internal System.Windows.Controls.Expander ExpanderImagesOnline;
        internal System.Windows.Controls.TextBlock TextBoxImagesOnline_DownloadInfo;
        internal System.Windows.Controls.ComboBox ComboImagesOnline_Selection;
        internal System.Windows.Controls.TextBox TextBoxImagesOnline_Selection;
        internal System.Windows.Controls.Button ButtonImagesOnlineSearch;
        /// <summary>
        /// The amount arrives as int? like the other IntegerUpDowns and is null when the box is
        /// cleared.
        /// </summary>
        internal Xceed.Wpf.Toolkit.IntegerUpDown UpDownImagesOnlineAmount;
        internal System.Windows.Controls.RadioButton RadioImagesOnline_ThemaStandard;
        internal System.Windows.Controls.RadioButton RadioImagesOnline_ThemaCustomer;
        internal System.Windows.Controls.ListBox ListImagesOnlineThumbs;
        internal System.Windows.Controls.Button ButtonReplaceOnlineImage;
        internal System.Windows.Controls.Button ButtonAddOnlineImage;
        internal System.Windows.Controls.Expander ExpanderBackground;
        internal System.Windows.Controls.Grid GridBackgroundRadios;
        /// <summary>
        /// The five background RadioButtons allow only one checked at a time when they share a
        /// parent or GroupName. The others then read false, not null.
        /// </summary>
        internal System.Windows.Controls.RadioButton RadioBackgroundSolid;
        internal System.Windows.Controls.RadioButton RadioBackgroundLinearGradient;
        internal System.Windows.Controls.RadioButton RadioBackgroundRadialGradient;
        internal System.Windows.Controls.RadioButton RadioBackgroundImage;
        internal System.Windows.Controls.RadioButton RadioBackgroundPattern;
        internal System.Windows.Controls.Button ColorPickerBackground1;
        internal System.Windows.Controls.Button ColorPickerBackground2;
        internal System.Windows.Controls.Button ButtonBackgroundImage;
        internal System.Windows.Controls.ComboBox ComboBackgroundPatterns;
        internal Xceed.Wpf.Toolkit.IntegerUpDown BackgroundPatternsAnzahl;
        internal System.Windows.Controls.Grid GridBackgroundSettings;
        /// <summary>
        /// In the default relative mapping, a LinearGradientBrush runs from StartPoint (0, 0) to
        /// EndPoint (1, 1), the diagonal from top left to bottom right. A start of (0, 0.5) with an
        /// end of (1, 0.5) gives a gradient from left to right.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown LinearGradientStartX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown LinearGradientStartY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown LinearGradientEndX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown LinearGradientEndY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown RadialGradientCenterX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown RadialGradientCenterY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown RadialGradientRadiusX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown RadialGradientRadiusY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown BGImageTransparenz;
        internal System.Windows.Controls.Grid PanelSettings_BackgroundImage;
        internal System.Windows.Controls.TextBlock TextBGImageSectionPosition;
        /// <summary>
        /// A Slider keeps Value between Minimum and Maximum, which default to 0 and 10 for this
        /// control. A position set outside that range is coerced to the nearest end, so 12 reads
        /// back as 10 unless the range is changed.
        /// </summary>
        internal System.Windows.Controls.Slider SliderBGImageSectionV;
        internal System.Windows.Controls.Slider SliderBGImageSectionH;
        internal System.Windows.Controls.Button ButtonRotateBackgroundImage90Right;
        internal System.Windows.Controls.Button ButtonRotateBackgroundImage90Left;
        internal System.Windows.Controls.CheckBox CheckBackgroundBorder;
        internal System.Windows.Controls.StackPanel Panel_BG_BorderSettings;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownBG_BorderWidth;
        internal System.Windows.Controls.Button ColorPickerBG_Border;
        internal System.Windows.Controls.Expander ExpanderText;
        internal System.Windows.Controls.Button ButtonAddText;
        internal System.Windows.Controls.Button ButtonFreeDaysAddTextField;
        internal System.Windows.Controls.StackPanel PanelTextNumber;
        internal Xceed.Wpf.Toolkit.IntegerUpDown UpDown_TextNumber;
        internal System.Windows.Controls.StackPanel TextTextNumber_Empty;
        internal System.Windows.Controls.StackPanel PanelTextSettings;
        /// <summary>
        /// These are ToggleButtons, which never uncheck one another the way grouped RadioButtons
        /// do. Keeping exactly one of the four alignment buttons pressed depends on code clearing
        /// the other three. IsChecked is a bool? here as well.
        /// </summary>
        internal System.Windows.Controls.Primitives.ToggleButton ButtonTextBold;
        internal System.Windows.Controls.Primitives.ToggleButton ButtonTextItalic;
        internal System.Windows.Controls.Primitives.ToggleButton ButtonTextUnderline;
        internal System.Windows.Controls.Primitives.ToggleButton ButtonTextAlignmentLeft;
        internal System.Windows.Controls.Primitives.ToggleButton ButtonTextAlignmentCenter;
        internal System.Windows.Controls.Primitives.ToggleButton ButtonTextAlignmentRight;
        internal System.Windows.Controls.Primitives.ToggleButton ButtonTextAlignmentBlock;
        internal System.Windows.Controls.Button ButtonSelectFont_TextBox;
        /// <summary>
        /// WPF FontSize is measured in device-independent units of 1/96 inch, not in points. A
        /// point is 1/72 inch, so 12 points equal 16 units. The same applies to the other
        /// NumericSize boxes further down.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown NumericTextSize;
        internal System.Windows.Controls.RadioButton RadioTextBackgroundSolid;
        internal System.Windows.Controls.RadioButton RadioTextBackgroundLinearGradient;
        internal System.Windows.Controls.Button ColorPickerText1;
        internal System.Windows.Controls.Button ColorPickerText2;
        internal System.Windows.Controls.Grid GridFontColorSettings_LinearGradient;
        internal Xceed.Wpf.Toolkit.DoubleUpDown FontLinearGradientStartX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown FontLinearGradientStartY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown FontLinearGradientEndX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown FontLinearGradientEndY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextPosX;
        internal System.Windows.Controls.CheckBox CheckTextCenterX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextPosY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextRotationZ;
        /// <summary>
        /// FrameworkElement.Width defaults to double.NaN, which means automatic width. Assigning a
        /// number fixes the width, and assigning double.NaN again returns to sizing by content.
        /// </summary>
        internal System.Windows.Controls.StackPanel PanelCheckTextFixedWidth;
        internal System.Windows.Controls.CheckBox CheckTextFixedWidth;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextWidth;
        internal System.Windows.Controls.CheckBox CheckTextBackground;
        internal System.Windows.Controls.Grid GridTextBackground;
        internal System.Windows.Controls.TextBlock Text_TextBackground;
        internal System.Windows.Controls.Button ColorPickerTextBackground;
        internal System.Windows.Controls.CheckBox CheckTextBorder;
        internal System.Windows.Controls.Grid GridTextBorder;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextBorderThickness;
        internal System.Windows.Controls.Button ColorPickerTextBorder;
        internal System.Windows.Controls.StackPanel PanelTextBorder;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextBorderRadius;
        internal System.Windows.Controls.CheckBox CheckTextEffektShadow;
        internal System.Windows.Controls.Grid GridTextEffektShadow;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextEffektShadowDepth;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextEffektBlurRadius;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextEffektDirection;
        internal System.Windows.Controls.Button ColorPickerTextEffekt;
        internal System.Windows.Controls.CheckBox CheckTextMirror;
        internal System.Windows.Controls.Grid GridTextMirror;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextMirrorAngle;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextMirrorHeight;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextMirrorDistance;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextMirrorPosX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextMirrorStrength;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextMirrorGradientStop01;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextMirrorGradientStop02;
        internal System.Windows.Controls.Expander ExpanderDays;
        internal System.Windows.Controls.CheckBox CheckShowDays;
        internal System.Windows.Controls.CheckBox CheckmatrixSplitt;
        internal System.Windows.Controls.GroupBox PanelActiveDay;
        internal System.Windows.Controls.TextBlock TextActiveDay;
        /// <summary>
        /// When these four day radios are grouped, they give mutually exclusive choices. Checking
        /// one from code raises Checked on it and Unchecked on the one checked before, so each
        /// change raises two events.
        /// </summary>
        internal System.Windows.Controls.RadioButton RadioDays_WorkingDay;
        internal System.Windows.Controls.RadioButton RadioDays_FreeDay;
        internal System.Windows.Controls.RadioButton RadioDays_SpecialDay;
        internal System.Windows.Controls.RadioButton RadioDays_SchoolHoliday;
        internal System.Windows.Controls.CheckBox CheckSeparateColor4ThisDay;
        internal System.Windows.Controls.Button ColorPicker_THIS_Day;
        internal System.Windows.Controls.Expander ExpanderDaysPosition;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownDaysPosX;
        internal System.Windows.Controls.CheckBox CheckDaysCenterX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownDaysPosY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownDaysRotationZ;
        internal System.Windows.Controls.Expander ExpanderDays02Position;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownDays02PosX;
        internal System.Windows.Controls.CheckBox CheckDays02CenterX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownDays02PosY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownDays02RotationZ;
        internal System.Windows.Controls.Expander ExpanderDaysSize;
        /// <summary>
        /// UpDownDaysColumns and UpDownDaysRows, like their month-thumb counterparts, are
        /// DoubleUpDowns even though they count cells. An int cast truncates, so 6.7 becomes 6,
        /// while Math.Round yields 7. Null has to be handled before either.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownDaysColumns;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownDaysRows;
        internal System.Windows.Controls.Expander ExpanderDayNames;
        internal System.Windows.Controls.CheckBox CheckShowDayNames;
        internal System.Windows.Controls.StackPanel PanelSettingsDayNames;
        internal System.Windows.Controls.Button ButtonSelectFont_DayNames;
        internal Xceed.Wpf.Toolkit.DoubleUpDown NumericSizeDayNames;
        internal System.Windows.Controls.Button ColorPickerDayNames;
        internal System.Windows.Controls.Primitives.ToggleButton ButtonBoldDayNames;
        internal System.Windows.Controls.CheckBox CheckDayNamesSeparateColors;
        internal System.Windows.Controls.Grid GridDayNamesSeparateColors;
        /// <summary>
        /// The seven color buttons here and the seven TextBox_ fields below use the same seven
        /// suffixes, so code that handles them per weekday can pair them by suffix.
        /// </summary>
        internal System.Windows.Controls.Button ColorPickerDayNames_MO;
        internal System.Windows.Controls.Button ColorPickerDayNames_DI;
        internal System.Windows.Controls.Button ColorPickerDayNames_MI;
        internal System.Windows.Controls.Button ColorPickerDayNames_DO;
        internal System.Windows.Controls.Button ColorPickerDayNames_FR;
        internal System.Windows.Controls.Button ColorPickerDayNames_SA;
        internal System.Windows.Controls.Button ColorPickerDayNames_SO;
        internal System.Windows.Controls.CheckBox CheckDayNamesRowHeight;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownDayNamesRowHeight;
        internal System.Windows.Controls.CheckBox CheckDayNamesColor_LikeNumbers;
        internal System.Windows.Controls.GroupBox GroupBoxDayNamesText;
        internal System.Windows.Controls.TextBox TextBox_MO;
        internal System.Windows.Controls.TextBox TextBox_DI;
        internal System.Windows.Controls.TextBox TextBox_MI;
        internal System.Windows.Controls.TextBox TextBox_DO;
        internal System.Windows.Controls.TextBox TextBox_FR;
        internal System.Windows.Controls.TextBox TextBox_SA;
        internal System.Windows.Controls.TextBox TextBox_SO;
        internal System.Windows.Controls.Button ButtonApplyDayNames;
        internal System.Windows.Controls.Expander ExpanderWeekDays;
        internal System.Windows.Controls.Button ButtonSelectFont_WorkingDays;
        internal Xceed.Wpf.Toolkit.DoubleUpDown NumericSizeWorkingDays;
        internal System.Windows.Controls.Button ColorPickerWorkingDays;
        internal System.Windows.Controls.Primitives.ToggleButton ButtonBoldWorkingDays;
        internal System.Windows.Controls.Expander ExpanderFreeDays;
        internal System.Windows.Controls.Button ColorPickerFreeDays;
        internal System.Windows.Controls.CheckBox CheckSaturdaysAsFreedays;
        internal System.Windows.Controls.CheckBox CheckSundaysAsFreedays;
        internal System.Windows.Controls.CheckBox CheckPublicHolidays;
        internal System.Windows.Controls.ComboBox ComboFeiertageStaat;
        internal System.Windows.Controls.ComboBox ComboFeiertageLaender;
        internal System.Windows.Controls.ComboBox ComboFeiertageLaenderSchweiz;
        internal System.Windows.Controls.ComboBox ComboFeiertageLaenderAu;
        internal System.Windows.Controls.Expander ExpanderSchoolHolidays;
        internal System.Windows.Controls.Button ColorPickerSchoolHolidays;
        internal System.Windows.Controls.CheckBox CheckSchoolHolidays;
        internal System.Windows.Controls.ComboBox ComboSchoolHolidaysLaender;
        internal System.Windows.Controls.Expander ExpanderSpecialDays;
        internal System.Windows.Controls.Button ColorPickerSpecialDays;
        internal System.Windows.Controls.Button ButtonSpecialDaysExport;
        internal System.Windows.Controls.Button ButtonSpecialDaysImport;
        internal System.Windows.Controls.Expander ExpanderWeekNumbers;
        internal System.Windows.Controls.CheckBox CheckShowWeekNumbers;
        internal System.Windows.Controls.StackPanel PanelSettingsWeekNumbers;
        internal System.Windows.Controls.Button ButtonSelectFont_WeekNumbers;
        internal Xceed.Wpf.Toolkit.DoubleUpDown NumericSizeWeekNumbers;
        internal System.Windows.Controls.Button ColorPickerWeekNumbers;
        internal System.Windows.Controls.Primitives.ToggleButton ButtonBoldWeekNumbers;
        internal System.Windows.Controls.StackPanel PanelWeekNumbersPosition;
        internal System.Windows.Controls.RadioButton RadioWeekNumbersPosition_Left;
        internal System.Windows.Controls.RadioButton RadioWeekNumbersPosition_Right;
        internal System.Windows.Controls.Expander ExpanderZusatztexte;
        internal System.Windows.Controls.CheckBox CheckTextBelowDays;
        internal System.Windows.Controls.StackPanel PanelTextBelowDays_Settings;
        /// <summary>
        /// Despite its name, this field is a DoubleUpDown: it offers Value as a double? and has no
        /// IsChecked. RadioOrderMonthStart and the other RadioOrder fields further down are
        /// IntegerUpDowns in the same way.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown RadioTextBelowDays;
        internal System.Windows.Controls.TextBlock TextBelowDays_Scale;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownTextBelowDays_Scale;
        internal System.Windows.Controls.RadioButton RadioTextBelowDaysColor_AsDays;
        internal System.Windows.Controls.RadioButton RadioTextBelowDaysColor_Separate;
        internal System.Windows.Controls.Button ColorPickerTextBelowDaysColor_Separate;
        internal System.Windows.Controls.Grid GridZusatztexteColumns;
        /// <summary>
        /// The column count arrives as int? and is null when the box is cleared, so it needs a
        /// check before it is used as a count.
        /// </summary>
        internal Xceed.Wpf.Toolkit.IntegerUpDown UpDownDays_NumberOfZusatzspalten;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownDaysColumn1Width;
        internal System.Windows.Controls.Button ButtonTextBelowDaysExport;
        internal System.Windows.Controls.Button ButtonTextBelowDaysImport;
        internal System.Windows.Controls.Expander ExpanderDaysLayout;
        /// <summary>
        /// The four data-layout buttons here and the three month-thumb layout buttons further down
        /// are plain Buttons numbered from 00. They carry no checked state, so any marking of the
        /// chosen layout has to be done by code.
        /// </summary>
        internal System.Windows.Controls.Button ButtonDataLayout00;
        internal System.Windows.Controls.Button ButtonDataLayout01;
        internal System.Windows.Controls.Button ButtonDataLayout02;
        internal System.Windows.Controls.Button ButtonDataLayout03;
        internal System.Windows.Controls.Expander ExpanderDaysBackground;
        internal System.Windows.Controls.CheckBox CheckMatrixBackground;
        internal System.Windows.Controls.Grid GridMatrixBackground;
        internal System.Windows.Controls.Button ColorPickerMatrixBackground;
        internal System.Windows.Controls.CheckBox CheckMatrixBorder;
        internal System.Windows.Controls.Grid GridMatrixBorder;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownMatrixBorderThickness;
        internal System.Windows.Controls.Button ColorPickerMatrixBorder;
        internal System.Windows.Controls.CheckBox CheckMatrixLinesH;
        internal System.Windows.Controls.Grid GridMatrixLinesH;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownMatrixLinesHThickness;
        internal System.Windows.Controls.RadioButton RadioMatrixLinesHBackgroundSolid;
        internal System.Windows.Controls.RadioButton RadioMatrixLinesHBackgroundLinearGradient;
        internal System.Windows.Controls.Button ColorPickerMatrixLinesH;
        internal System.Windows.Controls.Button ColorPickerMatrixLinesH2;
        internal System.Windows.Controls.CheckBox CheckMatrixLinesV;
        internal System.Windows.Controls.Grid GridMatrixLinesV;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownMatrixLinesVThickness;
        internal System.Windows.Controls.RadioButton RadioMatrixLinesVBackgroundSolid;
        internal System.Windows.Controls.RadioButton RadioMatrixLinesVBackgroundLinearGradient;
        internal System.Windows.Controls.Button ColorPickerMatrixLinesV;
        internal System.Windows.Controls.Button ColorPickerMatrixLinesV2;
        internal System.Windows.Controls.StackPanel PanelMatrixRundung;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownMatrixBorderRadius;
        internal System.Windows.Controls.Expander ExpanderDaysSkew;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownDaysSkewX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownDaysSkewY;
        internal System.Windows.Controls.Expander ExpanderMonthThumbs;
        internal System.Windows.Controls.Button ButtonAddMonthThumb;
        /// <summary>
        /// Until something is picked, these two combos report SelectedIndex -1 and SelectedItem
        /// null.
        /// </summary>
        internal System.Windows.Controls.ComboBox ComboMonthThumbSelectMonth;
        internal System.Windows.Controls.ComboBox ComboMonthThumbSelectYear;
        internal System.Windows.Controls.StackPanel PanelMonthThumbsData;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownMonthThumbDaysColumns;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownMonthThumbDaysRows;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownMonthThumbDaysPosX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownMonthThumbDaysPosY;
        internal System.Windows.Controls.CheckBox Check_ShowMonthThumbsYear;
        internal System.Windows.Controls.StackPanel PanelMonthThumbs_MonthNameAlignment;
        internal System.Windows.Controls.Button ButtonMonthThumbs_TitelAlignmentLeft;
        internal System.Windows.Controls.Button ButtonMonthThumbs_TitelAlignmentCenter;
        internal System.Windows.Controls.Button ButtonSelectFont_MonthThumbsTitle;
        internal Xceed.Wpf.Toolkit.DoubleUpDown NumericSizeMonthThumbsTitle;
        internal System.Windows.Controls.Button ColorPickerMonthThumbsTitle;
        internal System.Windows.Controls.Primitives.ToggleButton ButtonBoldMonthThumbsTitle;
        internal System.Windows.Controls.CheckBox Check_ShowMonthThumbsDayNames;
        internal System.Windows.Controls.Button ButtonSelectFont_MonthThumbsDayNames;
        internal Xceed.Wpf.Toolkit.DoubleUpDown NumericSizeMonthThumbsDayNames;
        internal System.Windows.Controls.Button ColorPickerMonthThumbsDayNames;
        internal System.Windows.Controls.Primitives.ToggleButton ButtonBoldMonthThumbsDayNames;
        internal System.Windows.Controls.Button ButtonSelectFont_MonthThumbsWorkingDays;
        internal Xceed.Wpf.Toolkit.DoubleUpDown NumericSizeMonthThumbsWorkingDays;
        internal System.Windows.Controls.Button ColorPickerMonthThumbsWorkingDays;
        internal System.Windows.Controls.Primitives.ToggleButton ButtonBoldMonthThumbsWorkingDays;
        internal System.Windows.Controls.Button ColorPickerMonthThumbsFreeDays;
        internal System.Windows.Controls.StackPanel PanelMonthThumbsFreedays;
        /// <summary>
        /// These month-thumb holiday and school-holiday controls are distinct from those of the
        /// main day grid, so setting one set leaves the other unchanged.
        /// </summary>
        internal System.Windows.Controls.CheckBox CheckMonthThumbsSaturdaysAsFreedays;
        internal System.Windows.Controls.CheckBox CheckMonthThumbsSundaysAsFreedays;
        internal System.Windows.Controls.CheckBox CheckMonthThumbsPublicHolidays;
        internal System.Windows.Controls.ComboBox ComboMonthThumbsFeiertageStaat;
        internal System.Windows.Controls.ComboBox ComboMonthThumbsFeiertageLaender;
        internal System.Windows.Controls.ComboBox ComboMonthThumbsFeiertageLaenderSchweiz;
        internal System.Windows.Controls.ComboBox ComboMonthThumbsFeiertageLaenderAu;
        internal System.Windows.Controls.CheckBox CheckMonthThumbsPublicHolidaysBackground;
        internal System.Windows.Controls.Button ColorPickerMonthThumbsFreeDaysBackground;
        internal System.Windows.Controls.Button ColorPickerMonthThumbsSchoolHolidays;
        internal System.Windows.Controls.CheckBox CheckMonthThumbsSchoolHolidaysBackground;
        internal System.Windows.Controls.Button ColorPickerMonthThumbsSchoolHolidaysBackground;
        internal System.Windows.Controls.StackPanel PanelMonthThumbsSchoolHolidays;
        internal System.Windows.Controls.CheckBox CheckMonthThumbsSchoolHolidays;
        internal System.Windows.Controls.ComboBox ComboMonthThumbsSchoolHolidaysLaender;
        internal System.Windows.Controls.Expander ExpanderMonthThumbWeekNumbers;
        internal System.Windows.Controls.CheckBox CheckMonthThumbsShowWeekNumbers;
        internal System.Windows.Controls.StackPanel PanelSettingsWeekNumbers_MonthThumbs;
        internal System.Windows.Controls.Button ButtonSelectFont_MonthThumbsWeekNumbers;
        internal Xceed.Wpf.Toolkit.DoubleUpDown NumericSizeMonthThumbsWeekNumbers;
        internal System.Windows.Controls.Button ColorPickerMonthThumbsWeekNumbers;
        internal System.Windows.Controls.Primitives.ToggleButton ButtonBoldMonthThumbsWeekNumbers;
        internal System.Windows.Controls.Button ButtonMonthThumbLayout00;
        internal System.Windows.Controls.Button ButtonMonthThumbLayout01;
        internal System.Windows.Controls.Button ButtonMonthThumbLayout02;
        internal System.Windows.Controls.Expander ExpanderStamps;
        internal System.Windows.Controls.Button ButtonAddStamp;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownStampWidth;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownStampPosX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownStampPosY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownStampRotationZ;
        internal System.Windows.Controls.Button ColorPickerStamp;
        internal System.Windows.Controls.ComboBox ComboStampText;
        internal System.Windows.Controls.Expander ExpanderCliparts;
        internal System.Windows.Controls.Button ButtonAddClipArt;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownClipArtWidth;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownClipArtPosX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownClipArtPosY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownClipArtRotationZ;
        /// <summary>
        /// There are seven clip-art ComboBoxes, one selection combo and six theme combos, and each
        /// keeps its own selection.
        /// </summary>
        internal System.Windows.Controls.ComboBox ComboClips_Selection;
        internal System.Windows.Controls.ComboBox ComboClips_Love;
        internal System.Windows.Controls.ComboBox ComboClips_Easter;
        internal System.Windows.Controls.ComboBox ComboClips_School;
        internal System.Windows.Controls.ComboBox ComboClips_Plant;
        internal System.Windows.Controls.ComboBox ComboClips_Animals;
        internal System.Windows.Controls.ComboBox ComboClips_Christmas;
        internal System.Windows.Controls.Expander ExpanderRectangles;
        internal System.Windows.Controls.Button ButtonAddRectangle;
        internal System.Windows.Controls.StackPanel PanelRectanglesControls;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownRectangleWidth;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownRectangleHeight;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownRectanglePosX;
        internal System.Windows.Controls.CheckBox CheckRectangleCenterX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownRectanglePosY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownRectangleRotationZ;
        internal System.Windows.Controls.Button ColorPickerRectangleBackground1;
        /// <summary>
        /// A WPF Rectangle treats RadiusX or RadiusY larger than half its width or height as
        /// exactly half. A rectangle 100 wide with a radius of 80 is drawn with 50.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownRectangleBorderRadius;
        internal System.Windows.Controls.CheckBox CheckRectangleBorder;
        internal System.Windows.Controls.Grid GridRectangleStroke;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownRectangleBorderThickness;
        internal System.Windows.Controls.Button ColorPickerRectangleBorder;
        internal System.Windows.Controls.CheckBox CheckRectangleOpacityBrushFromImage;
        internal System.Windows.Controls.ComboBox ComboRectangleOpacityBrushFromImage;
        internal System.Windows.Controls.Expander ExpanderLines;
        internal System.Windows.Controls.Button ButtonAddLine;
        internal System.Windows.Controls.StackPanel PanelLinesControls;
        /// <summary>
        /// A WPF Line draws its stroke centered on the geometry, so a StrokeThickness of 4 reaches
        /// 2 units to each side. Length and thickness therefore interact at the ends and edges.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownLineLength;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownLineThickness;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownLinePosX;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownLinePosY;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownLinesRotationZ;
        internal System.Windows.Controls.RadioButton RadioBackgroundLine_Solid;
        internal System.Windows.Controls.Button ColorPickerLinesBackground1;
        internal System.Windows.Controls.RadioButton RadioBackgroundLine_LinearGradient;
        internal System.Windows.Controls.Button ColorPickerLinesBackground2;
        internal System.Windows.Controls.TextBlock TextInfoLineWarning;
        internal System.Windows.Controls.Expander ExpanderApplySettings;
        /// <summary>
        /// The ten CheckApply_ CheckBoxes are independent of each other, so any combination can be
        /// on at once, including none. Because IsChecked is a bool?, a test reads == true.
        /// </summary>
        internal System.Windows.Controls.CheckBox CheckApply_Background;
        internal System.Windows.Controls.CheckBox CheckApply_DataMatrix;
        internal System.Windows.Controls.CheckBox CheckApply_MonthThumbs;
        internal System.Windows.Controls.CheckBox CheckApply_Rectangles;
        internal System.Windows.Controls.CheckBox CheckApply_Lines;
        internal System.Windows.Controls.CheckBox CheckApply_Images;
        internal System.Windows.Controls.CheckBox CheckApply_Images_Content;
        internal System.Windows.Controls.CheckBox CheckApply_TextBox;
        internal System.Windows.Controls.CheckBox CheckApply_TextBox_Content;
        internal System.Windows.Controls.CheckBox CheckApply_2Cover;
        internal System.Windows.Controls.Button ButtonApplySettings;
        internal System.Windows.Controls.TextBlock TextButtonApplySettings;
        internal System.Windows.Controls.Expander ExpanderSmartGuides;
        /// <summary>
        /// The four smart-guide CheckBoxes and the two ruler CheckBoxes are independent toggles,
        /// and each can be on or off regardless of the others.
        /// </summary>
        internal System.Windows.Controls.CheckBox CheckSmartGuideH;
        internal System.Windows.Controls.CheckBox CheckSmartGuideH_center;
        internal System.Windows.Controls.CheckBox CheckSmartGuideV;
        internal System.Windows.Controls.CheckBox CheckSmartGuideV_center;
        internal System.Windows.Controls.CheckBox CheckRulerH;
        internal System.Windows.Controls.CheckBox CheckRulerV;
        internal System.Windows.Controls.TextBlock TextInfoApplySetting;
        internal System.Windows.Controls.StackPanel PanelEditorSelectColors;
        internal System.Windows.Controls.Button ButtonCloseColorSelector;
        /// <summary>
        /// ColumnDefinition.Width is a GridLength, not a double. Narrowing or hiding the alpha
        /// column means assigning a GridLength, for example new GridLength(0).
        /// </summary>
        internal System.Windows.Controls.ColumnDefinition ColorSelectorAlpha;
        /// <summary>
        /// WPF Color channels are bytes, so a double from these boxes must be kept within 0 to 255
        /// and converted. A cast turns 127.6 into 127, while Math.Round gives 128.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownColorRed;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownColorGreen;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownColorBlue;
        internal Xceed.Wpf.Toolkit.DoubleUpDown UpDownColorAlpha;
        /// <summary>
        /// Each of these five ListBoxes keeps its own selection. Choosing a color in one leaves an
        /// earlier selection in another in place unless code clears it.
        /// </summary>
        internal System.Windows.Controls.ListBox ListPredefinedColorsBasic;
        internal System.Windows.Controls.ListBox ListPredefinedColorsLight;
        internal System.Windows.Controls.ListBox ListPredefinedColorsDark;
        internal System.Windows.Controls.ListBox ListPredefinedColorsOther;
        internal System.Windows.Controls.Button ButtonAddSelfDefinedColor;
        internal System.Windows.Controls.Button ButtonRemoveSelfDefinedColor;
        internal System.Windows.Controls.ListBox ListPredefinedColorsSelf;
        internal System.Windows.Controls.Button ButtonShowColorDialog;
        internal System.Windows.Controls.Button ButtonColorPipette;
        internal System.Windows.Controls.TextBlock TextButtonPipette;
        internal System.Windows.Controls.StackPanel PanelEditorSelectFont;
        internal System.Windows.Controls.Button ButtonCloseFontSelector;
        internal System.Windows.Controls.TextBlock SelectFont_TextSelectedFont;
        internal System.Windows.Controls.ListBox SelectFont_ListBoxFonts;
        /// <summary>
        /// Despite its name, ViewBox01 is a ScrollViewer, while ViewBox02 is a Viewbox that scales
        /// its single child. A Canvas reports a desired size of 0 unless Width and Height are set,
        /// so CanvasPage needs explicit size for a Viewbox to scale it. Canvas.Left and Canvas.Top
        /// stay in canvas units whatever the scale.
        /// </summary>
        internal System.Windows.Controls.ScrollViewer ViewBox01;
        internal System.Windows.Controls.Viewbox ViewBox02;
        internal System.Windows.Controls.Canvas CanvasPage;
        internal System.Windows.Controls.TabItem TabOrder;
        internal System.Windows.Controls.Button ButtonTabOrder;
        internal System.Windows.Controls.TextBlock Text_TabOrder;
        internal System.Windows.Controls.Expander ExpanderPrintSelf;
        internal System.Windows.Controls.Button ButtonPrint;
        internal System.Windows.Controls.Button ButtonPrintAll;
        internal System.Windows.Controls.TextBlock Text_ButtonPrintAll;
        /// <summary>
        /// Print fit and no-resize are RadioButtons, while automatic rotation is an independent
        /// CheckBox, so rotation can combine with either sizing choice.
        /// </summary>
        internal System.Windows.Controls.RadioButton RadioPrintFit;
        internal System.Windows.Controls.RadioButton RadioPrintNoResize;
        internal System.Windows.Controls.CheckBox CheckPrintRotateAuto;
        internal System.Windows.Controls.Expander ExpanderSaveAsImageFile;
        internal System.Windows.Controls.Button ButtonSaveAsImage;
        /// <summary>
        /// These format combos report SelectedIndex -1 until an entry is chosen, so reading a
        /// format needs that check.
        /// </summary>
        internal System.Windows.Controls.ComboBox ComboSavePageFormat;
        internal System.Windows.Controls.Expander ExpanderSaveAsImageFilesYear;
        internal System.Windows.Controls.TextBlock TextSaveAll2ImageFile;
        internal System.Windows.Controls.Button ButtonSaveAsImagesYear;
        internal System.Windows.Controls.TextBlock TextYearSaveAsImage;
        internal System.Windows.Controls.ComboBox ComboYearSaveAsImage;
        internal System.Windows.Controls.ComboBox ComboSavePageFormatYear;
        internal System.Windows.Controls.Expander ExpanderOrderSyriRel;
        internal System.Windows.Controls.TabControl TabOrderData;
        internal System.Windows.Controls.TabItem TabItemZeitraum;
        internal System.Windows.Controls.TextBlock TextOrderMonthStart;
        /// <summary>
        /// These order fields are IntegerUpDowns despite the Radio prefix. Value is an int? that is
        /// null when a box is cleared, so each month and year must be checked before building a
        /// date from it.
        /// </summary>
        internal Xceed.Wpf.Toolkit.IntegerUpDown RadioOrderMonthStart;
        internal Xceed.Wpf.Toolkit.IntegerUpDown RadioOrderYearStart;
        internal System.Windows.Controls.TextBlock TextOrderWeekNumberStart;
        internal System.Windows.Controls.TextBlock TextOrderMonthEnd;
        internal Xceed.Wpf.Toolkit.IntegerUpDown RadioOrderMonthEnd;
        internal Xceed.Wpf.Toolkit.IntegerUpDown RadioOrderYearEnd;
        internal System.Windows.Controls.TextBlock TextOrderWeekNumberEnd;
        internal System.Windows.Controls.CheckBox CheckPrintCover;
        internal System.Windows.Controls.TextBlock TextPrintCover;
        internal Xceed.Wpf.Toolkit.IntegerUpDown RadioOrderYearCover;
        internal System.Windows.Controls.TextBlock InfoOrderCover;
        internal System.Windows.Controls.TabItem TabItemAnschrift;
        /// <summary>
        /// The two address sets have nine matching controls each, with the second set carrying the
        /// Lief suffix. BoxLand and BoxLandLief are ComboBoxes despite the Box prefix, so they
        /// offer SelectedItem rather than Text for reading.
        /// </summary>
        internal System.Windows.Controls.ComboBox ComboAdresseAnrede;
        internal System.Windows.Controls.TextBox BoxVorname;
        internal System.Windows.Controls.TextBox BoxNachname;
        internal System.Windows.Controls.TextBox BoxZusatz;
        internal System.Windows.Controls.TextBox BoxStrasse;
        internal System.Windows.Controls.TextBox BoxHausnummer;
        internal System.Windows.Controls.ComboBox BoxLand;
        internal System.Windows.Controls.TextBox BoxPLZ;
        internal System.Windows.Controls.TextBox BoxOrt;
        /// <summary>
        /// If the entered address is passed to System.Net.Mail.MailAddress, which is imported here,
        /// a malformed string makes its constructor throw FormatException, and an empty one throws
        /// ArgumentException.
        /// </summary>
        internal System.Windows.Controls.TextBox BoxMail;
        internal System.Windows.Controls.Button ButtonAdressDataSave;
        internal System.Windows.Controls.Button ButtonAdressDataOpen;
        internal System.Windows.Controls.TextBox TextBoxKommentar;
        /// <summary>
        /// RadioLief01 to RadioLief03 are three RadioButtons that exclude one another when grouped.
        /// The TextBlocks between them are separate fields and have no checked state.
        /// </summary>
        internal System.Windows.Controls.RadioButton RadioLief01;
        internal System.Windows.Controls.TextBlock Hinweis_Lief_RG_01;
        internal System.Windows.Controls.RadioButton RadioLief02;
        internal System.Windows.Controls.TextBlock Hinweis_Lief_Seperat_01;
        internal System.Windows.Controls.TextBlock Hinweis_Lief_Seperat_02;
        internal System.Windows.Controls.RadioButton RadioLief03;
        internal System.Windows.Controls.StackPanel AdresseAbholung;
        internal System.Windows.Controls.CheckBox CheckExpressversand;
        internal System.Windows.Controls.StackPanel InfoExpressversand;
        internal System.Windows.Controls.TextBox TextBox_Telefon;
        internal System.Windows.Controls.StackPanel PanelLieferanschrift;
        internal System.Windows.Controls.ComboBox ComboAdresseAnredeLief;
        internal System.Windows.Controls.TextBox BoxVornameLief;
        internal System.Windows.Controls.TextBox BoxNachnameLief;
        internal System.Windows.Controls.TextBox BoxZusatzLief;
        internal System.Windows.Controls.TextBox BoxStrasseLief;
        internal System.Windows.Controls.TextBox BoxHausnummerLief;
        internal System.Windows.Controls.ComboBox BoxLandLief;
        internal System.Windows.Controls.TextBox BoxPLZLief;
        internal System.Windows.Controls.TextBox BoxOrtLief;
        internal System.Windows.Controls.TabItem TabOrderUpload;
        internal System.Windows.Controls.StackPanel PanelOrder;
        internal System.Windows.Controls.TextBlock TextProductType;
        internal System.Windows.Controls.TextBlock TextProductSize;
        internal System.Windows.Controls.TextBlock TextProductPrice;
        internal System.Windows.Controls.StackPanel InfoRueckseitePearl;
        internal System.Windows.Controls.StackPanel InfoKarton;
        internal System.Windows.Controls.Grid GridOrderData;
        /// <summary>
        /// The product count is a DoubleUpDown. Converting its double? to a whole number needs a
        /// null check, and a cast truncates, so 2.9 becomes 2.
        /// </summary>
        internal Xceed.Wpf.Toolkit.DoubleUpDown NumericAnzahlProducts;
        internal System.Windows.Controls.ComboBox ComboCalendarPremiumEco;
        internal System.Windows.Controls.ComboBoxItem ComboItemCalendarPremium;
        internal System.Windows.Controls.ComboBoxItem ComboItemCalendarEco;
        internal System.Windows.Controls.TextBlock TextComboPaper;
        internal System.Windows.Controls.TextBlock TextPaperAlbum;
        internal System.Windows.Controls.ComboBox ComboPaper;
        internal System.Windows.Controls.ComboBoxItem ItemPaperGlossy;
        internal System.Windows.Controls.TextBlock ToolTipGlossy;
        internal System.Windows.Controls.ComboBoxItem ItemPaperLustre;
        internal System.Windows.Controls.TextBlock ToolTipLustre;
        internal System.Windows.Controls.ComboBoxItem ItemPaperSilk;
        internal System.Windows.Controls.ComboBoxItem ItemPaperPearl;
        internal System.Windows.Controls.ComboBoxItem ItemPaperKarton230;
        internal System.Windows.Controls.ComboBoxItem ItemPaperKarton305;
        internal System.Windows.Controls.ComboBoxItem ItemPaperVelvet;
        internal System.Windows.Controls.ComboBoxItem ItemPaperLinen;
        internal System.Windows.Controls.ComboBox ComboBindungUse;
        internal System.Windows.Controls.ComboBoxItem ComboBindungUse_Left;
        internal System.Windows.Controls.TextBlock TextBindungFarbe;
        internal System.Windows.Controls.ComboBox ComboBindungFarbe;
        internal System.Windows.Controls.TextBlock TextFarbeBoxAussen;
        internal System.Windows.Controls.ComboBox ComboFarbeBoxAussen;
        internal System.Windows.Controls.TextBlock TextFarbeBoxInnen;
        internal System.Windows.Controls.ComboBox ComboFarbeBoxInnen;
        internal System.Windows.Controls.RadioButton RadioWandkalender;
        internal System.Windows.Controls.RadioButton RadioTischkalender;
        internal System.Windows.Controls.CheckBox CheckFolie;
        internal System.Windows.Controls.CheckBox CheckBind2Parts;
        /// <summary>
        /// These price fields are TextBlocks holding formatted text. Parsing such text back with
        /// decimal.Parse depends on the current culture's decimal separator.
        /// </summary>
        internal System.Windows.Controls.TextBlock TextPriceProductsType;
        internal System.Windows.Controls.TextBlock TextPriceProducts;
        internal System.Windows.Controls.TextBlock TextPriceShipping;
        internal System.Windows.Controls.TextBlock TextPriceSum;
        /// <summary>
        /// A WPF Hyperlink outside a navigation host does not open its NavigateUri by itself, so
        /// its Click or RequestNavigate event has to be handled for anything to happen.
        /// </summary>
        internal System.Windows.Documents.Hyperlink HyperWiderruf;
        /// <summary>
        /// IsChecked on these acceptance CheckBoxes is a bool?, so testing for acceptance reads
        /// IsChecked == true.
        /// </summary>
        internal System.Windows.Controls.CheckBox CheckAGBAccepted;
        internal System.Windows.Documents.Hyperlink HyperAGB;
        internal System.Windows.Controls.CheckBox CheckDatenschutzAccepted;
        internal System.Windows.Documents.Hyperlink HyperDatenschutz;
        internal System.Windows.Controls.CheckBox CheckBox_MoreOrders;
        internal System.Windows.Controls.StackPanel TextVersandEU;
        internal System.Windows.Controls.TextBlock TextIsPageInXML;
        internal System.Windows.Controls.Button ButtonOrder;
        internal System.Windows.Controls.Button ButtonOrderSaveLocal;
        /// <summary>
        /// PNG stores pixels losslessly and keeps alpha, while JPEG compresses with loss and has no
        /// alpha channel. WPF's JpegBitmapEncoder uses a QualityLevel of 75 unless it is set.
        /// </summary>
        internal System.Windows.Controls.RadioButton RadioUploadPNG;
        internal System.Windows.Controls.RadioButton RadioUploadJPG;
        internal System.Windows.Controls.RadioButton RadioUploadServer01;
        internal System.Windows.Controls.RadioButton RadioUploadServer02;
        internal System.Windows.Controls.CheckBox CheckNoSSL;
        internal System.Windows.Controls.RadioButton RadioUploadServer03;
        internal System.Windows.Controls.CheckBox CheckTestPagesBeforeUpload;
        internal System.Windows.Controls.CheckBox CheckVerifyUpload;
        internal System.Windows.Controls.StackPanel ContainerUploadInfo;
        internal System.Windows.Controls.Button ButtonCancelUpload;
        internal System.Windows.Controls.TextBlock TextUploadInfo;
        internal System.Windows.Controls.TextBlock TextBytesUploaded;
        /// <summary>
        /// A ScrollViewer offers ScrollToEnd, so after a line is added to the panel inside it the
        /// newest upload message can be brought into view.
        /// </summary>
        internal System.Windows.Controls.ScrollViewer ViewerUploadInfo;
        internal System.Windows.Controls.StackPanel PanelUploadInfo;
        internal System.Windows.Controls.TextBlock InfoNoServerConnection;
        internal System.Windows.Controls.StackPanel InfoDinNoSyriRel;
        internal System.Windows.Controls.TabItem TabTools;
        internal System.Windows.Controls.Button ButtonTabTools;
        internal System.Windows.Controls.TextBlock InfoOpenedProject;
        internal System.Windows.Controls.Button ButtonExportProjekt;
        internal System.Windows.Controls.CheckBox CheckExportProjektAuto;
        internal System.Windows.Controls.StackPanel PanelExportProjektAutoFolder;
        internal System.Windows.Controls.Button ButtonExportProjektAutoFolder;
        internal System.Windows.Controls.TextBlock TextExportProjektAutoFolder;
        internal System.Windows.Controls.Expander ExpanderSaveAsTemplate;
        internal System.Windows.Controls.Button ButtonSaveAsTemplate;
        internal System.Windows.Controls.StackPanel PanelTemplates2DefaultThemaGreetingCard;
        internal System.Windows.Controls.ComboBox ComboTemplates2DefaultThemaGreetingCard;
        internal System.Windows.Controls.Button ButtonTemplates2Default;
        internal System.Windows.Controls.CheckBox CheckTemplatWithImages;
        internal System.Windows.Controls.Expander ExpanderChangeSize;
        internal System.Windows.Controls.Button ButtonChangeSize;
        internal System.Windows.Controls.TextBlock InfoActualSize;
        internal System.Windows.Controls.StackPanel PanelChangeSize_InchDIN;
        internal System.Windows.Controls.RadioButton RadioFormateInch_OpenedProduct;
        internal System.Windows.Controls.RadioButton RadioFormateDIN_OpenedProduct;
        internal System.Windows.Controls.ComboBox ComboOpenedProductSizes;
        /// <summary>
        /// These fifteen ComboBoxItem fields name single entries of a size list. Collapsing one
        /// hides it without shifting the indexes of the others.
        /// </summary>
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_10x10;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_10x20;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_13x13;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_13x30;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_13x45;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_15x15;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_15x23;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_15x30;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_15x45;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_20x30;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_30x30;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_30x45;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_30x61;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_41x61;
        internal System.Windows.Controls.ComboBoxItem ComoItemChangeSize_61x61;
        internal System.Windows.Controls.ComboBox ComboProductSizesDIN_OpenedProduct;
        internal System.Windows.Controls.ComboBox ComboOpenedProductFormat;
        internal System.Windows.Controls.Expander ExpanderChangeCalendarType;
        internal System.Windows.Controls.Button ButtonChangeCalendarType;
        internal System.Windows.Controls.TextBlock TextChangeCalendarType;
        internal System.Windows.Controls.Expander ExpanderConvertYear;
        internal System.Windows.Controls.Button ButtonConvertYear;
        /// <summary>
        /// The source and destination years both arrive as int? and are null when cleared, and
        /// nothing in these declarations keeps them from being equal.
        /// </summary>
        internal Xceed.Wpf.Toolkit.IntegerUpDown UpDownConvertYear_SourceYear;
        internal Xceed.Wpf.Toolkit.IntegerUpDown UpDownConvertYear_DestYear;
        internal System.Windows.Controls.Expander ExpanderSystemInfo;
        internal System.Windows.Controls.TextBlock InfoAvailableIS;
        internal System.Windows.Controls.TextBox IS_Speicherort;
        internal System.Windows.Controls.Button ButtonOpenExplorer_IS_Speicherort;
        internal System.Windows.Controls.TextBox Application_Speicherort;
        internal System.Windows.Controls.Expander ExpanderLogging;
        internal System.Windows.Controls.CheckBox CheckEnableLogging;
        internal System.Windows.Controls.TextBox TextLoggingLocation;
        internal System.Windows.Controls.Expander ExpanderBatches;
        internal System.Windows.Controls.CheckBox CheckBatches_ReplaceImage01;
        internal System.Windows.Controls.StackPanel PanelBatches_ReplaceImage01;
        /// <summary>
        /// The image number for batches is an int? like the other IntegerUpDowns and needs a null
        /// check before use.
        /// </summary>
        internal Xceed.Wpf.Toolkit.IntegerUpDown UpDownBatchesImageNumber;
        internal System.Windows.Controls.Button ButtonBatchesSelectSourceFolder_Image01;
        internal System.Windows.Controls.TextBlock TextBatchesSourceFolder_Image01;
        internal System.Windows.Controls.CheckBox CheckBatches_ReplaceText01;
        internal System.Windows.Controls.StackPanel PanelBatches_ReplaceText01;
        internal System.Windows.Controls.Button ButtonBatchesSelectSourceFile_Text01;
        internal System.Windows.Controls.TextBlock TextBatchesSourceFile_Text01;
        internal System.Windows.Controls.CheckBox CheckBatches_ReplaceText02;
        internal System.Windows.Controls.StackPanel PanelBatches_ReplaceText02;
        internal System.Windows.Controls.Button ButtonBatchesSelectSourceFile_Text02;
        internal System.Windows.Controls.TextBlock TextBatchesSourceFile_Text02;
        internal System.Windows.Controls.Button ButtonBatchesSelectDestFolder;
        internal System.Windows.Controls.TextBlock TextBatchesDestFolder;
        internal System.Windows.Controls.Button ButtonBatchesStart;
        internal System.Windows.Controls.CheckBox Check_IgnoreColorProfile;
        internal System.Windows.Controls.TabItem TabOverview;
        internal System.Windows.Controls.Button ButtonTabItem_Overview;
        internal System.Windows.Controls.ScrollViewer ScrollViewerTabOverview;
        internal System.Windows.Controls.TextBlock TextOverViewDragPage;
        internal System.Windows.Controls.ComboBox ComboYearOverview;
        /// <summary>
        /// This Slider also defaults to a range of 0 to 10 unless Minimum and Maximum are set, and
        /// Value is coerced into that range.
        /// </summary>
        internal System.Windows.Controls.Slider Slider_Overview;
        internal System.Windows.Controls.WrapPanel WrapPanel_Overview;
        internal System.Windows.Controls.Expander GroupBoxSaveOverviewImage;
        /// <summary>
        /// Xceed's ColorPicker exposes SelectedColor as a Color?, which is null when no color is
        /// chosen.
        /// </summary>
        internal Xceed.Wpf.Toolkit.ColorPicker ColorPicker_OverviewImage;
        internal System.Windows.Controls.Button ButtonSaveOverviewImage;
        internal System.Windows.Controls.WrapPanel WrapPanel_OverviewImage;
        /// <summary>
        /// A Viewbox stretches Uniform by default, keeping its child's aspect ratio: content 200 by
        /// 100 in a 100 by 100 box is drawn 100 by 50.
        /// </summary>
        internal System.Windows.Controls.Viewbox Viewbox_OverviewImageLarge;
        internal System.Windows.Controls.WrapPanel WrapPanel_OverviewImageLarge;
        internal System.Windows.Controls.TabItem TabItem_More;
        internal System.Windows.Controls.Button ButtonTabItem_More;
        internal System.Windows.Controls.TextBlock TextTooltipButtonTabItem_More;
        internal System.Windows.Controls.TabItem TabInfo;
        internal System.Windows.Controls.TextBlock TextVersionInfoGUI;
        internal System.Windows.Controls.TabItem TabWiderruf;
        internal System.Windows.Controls.ScrollViewer ScrollViewer_TabWiderruf;
        internal System.Windows.Controls.TabItem TabAGB;
        internal System.Windows.Controls.TabItem TabDatenschutz;
        internal System.Windows.Controls.TabItem TabKontakt;
        internal System.Windows.Controls.TabItem TabImpressum;
        internal System.Windows.Controls.Grid GridImpressum;
        /// <summary>
        /// A BlurEffect's Radius defaults to 5, and a Radius of 0 leaves the content unblurred.
        /// </summary>
        internal System.Windows.Media.Effects.BlurEffect BlurEffektImpressum;
        internal System.Windows.Controls.TextBlock TextImpressum01;
        internal System.Windows.Controls.TextBlock TextImpressum02;
        internal System.Windows.Controls.TextBlock TextImpressum03;
        internal System.Windows.Controls.TextBlock TextImpressum04;
        internal System.Windows.Controls.TextBlock TextImpressum05;
        internal System.Windows.Controls.TextBlock TextImpressumTelefaxLorredex;
        internal System.Windows.Controls.TextBlock TextImpressumMail_SyriRel;
        internal System.Windows.Documents.Hyperlink HyperImpressumMail;
        internal System.Windows.Controls.TextBlock TextImpressumMail_Lorredex;
        internal System.Windows.Controls.TextBlock TextImpressumWWW_SyriRel;
        internal System.Windows.Controls.TextBlock TextImpressumWWW_Lorredex;
        internal System.Windows.Controls.TextBlock TextImpressumSteuernr;
        internal System.Windows.Controls.TextBlock TextImpressumUSt;
        internal System.Windows.Controls.TabItem TabExperte;
        internal System.Windows.Controls.TextBlock InfoExpert;
        internal System.Windows.Controls.TextBlock TextTools01;
        internal System.Windows.Controls.Button ButtonExperte;
        internal System.Windows.Controls.TabItem TabLicense;
        internal System.Windows.Controls.StackPanel PanelLicense;
        internal System.Windows.Controls.Button ButtonLicenseGetPCID;
        /// <summary>
        /// TextBox.Text keeps any spaces or line breaks that were pasted in, so comparing an ID
        /// read from these boxes is exact unless the text is trimmed first.
        /// </summary>
        internal System.Windows.Controls.TextBox LicensePCID;
        internal System.Windows.Controls.TextBox LicenseSoftwareID;
        internal System.Windows.Controls.Button ButtonLicenseRegister;
    }
}
