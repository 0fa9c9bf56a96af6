/*
 * Builds and places one calendar block (a month, half a month or a single week) as cells of the
 * WPF Grid LayoutRoot on a page canvas, and keeps per-day state between rebuilds. The constructor
 * creates 31 DayData records and 31×10 TextBoxes once. SetDates clears the grid, sizes rows and
 * columns from m_nLayout, m_nProductType and the display flags, re-adds day numbers, text boxes,
 * week numbers and headers, then applies weekend and holiday marks. Kinds and colours set through
 * the Set… methods live in the reused records and appear on the next SetDates. Page size from
 * SetInitialValues must be set before the position and thickness setters, which scale by it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Ical.Net;
using System.Xml.Schema;
using Ical.Net.DataTypes;
using Ical.Net.CalendarComponents;
using System.Windows.Controls.Primitives;

namespace Designer
{
    public partial class MyDateControl : UserControl
    {
        /// <summary>
        /// Selects which part of the month this instance shows in SetDates: 0 starts at day 1 and 1
        /// starts at day 16; any other value leaves m_nFirstDay and m_nLastDay as they were.
        /// </summary>
        public byte m_nControlNr = 0;

        /// <summary>
        /// Year and month exactly as last passed to SetDates, before any product-type remapping, so
        /// theRTB_TextChanged can replay the same call; IsDayPublicHolidayDeutschland also reads
        /// m_nYear for one of its cases.
        /// </summary>
        private int m_nYear = 0;
        private int m_nMonth = 0;

        /// <summary>
        /// Number of rendered day slots after SetDates: the month length, the half-month length for
        /// product type 3 (for example 16 for days 16–31), or 7 for product type 4. It bounds the
        /// hover loop in theRTB_MouseEnter and the measuring loop in SetRowHeightZusatzTexteAuto.
        /// </summary>
        public byte m_nDaysInMonth = 31;
        /// <summary>
        /// Inclusive range of day numbers rendered; SetDates sets both from m_nControlNr, m_bSplit
        /// and the product type, and SetDayNamesFont walks the same range for layouts 1 and 2.
        /// </summary>
        public byte m_nFirstDay = 1;
        public byte m_nLastDay = 1;

        /// <summary>
        /// Switches between rendering variants throughout SetDates; values 10 and above make
        /// SetDates hide the control, and 1, 3 and 4 each change dates, grid size and placement as
        /// noted at their branches.
        /// </summary>
        public byte m_nProductType = 0;

        /// <summary>
        /// Page size that SetPosX and SetPosY treat as 100 percent, and that the line, border and
        /// radius setters divide by 1000 to turn their inputs into absolute thickness.
        /// </summary>
        public double m_dCanvasPageWidth = 210;
        public double m_dCanvasPageHeight = 297;

        /// <summary>
        /// Mirrors the top bar height last set by SetThumbSize; the positioning code reads
        /// GridTopBar.Height directly instead.
        /// </summary>
        public double m_dTopBarHight = 60;
        /// <summary>
        /// When false, SetDates only empties the grid, and SetDayKind, SetTextBelowDay,
        /// SetColumnWidth and SetRowHeightZusatzTexteAuto return immediately.
        /// </summary>
        public bool m_bShow = true;
        public int m_nZIndex = 0;

        public bool m_bDayClicked = false;
        /// <summary>
        /// Guard for theRTB_TextChanged: SetDates and SetTextBelowDay set it false while they touch
        /// text boxes, so their own changes neither raise MyEventDataChanged nor start a nested
        /// SetDates.
        /// </summary>
        private bool m_bUpdateControls = true;

        /// <summary>
        /// Position captured at drag start; ThumbTopBar_DragCompleted compares against it so
        /// MyEventDataChanged fires only when the block actually moved.
        /// </summary>
        private double m_PosX_Temp = 0;
        private double m_PosY_Temp = 0;

        /// <summary>
        /// While true, hovering a text box no longer draws the highlight border, although the other
        /// borders are still cleared.
        /// </summary>
        public bool m_bUploadRunning = false;

        /// <summary>
        /// Seven day-name labels in Monday-first order, used as header texts; Serialize and
        /// Deserialze store them as one semicolon-separated string.
        /// </summary>
        public class DayNames
        {
            public string Mo;
            public string Di;
            public string Mi;
            public string Do;
            public string Fr;
            public string Sa;
            public string So;

            public DayNames(string strMo, string strDi, string strMi, string strDo, string strFr, string strSa, string strSo)
            {
                this.Mo = strMo;
                this.Di = strDi;
                this.Mi = strMi;
                this.Do = strDo;
                this.Fr = strFr;
                this.Sa = strSa;
                this.So = strSo;
            }
            /// <summary>
            /// Joins the labels with ';' in Monday-to-Sunday order, giving "Mo;Di;Mi;Do;Fr;Sa;So"
            /// for the defaults; a label must not contain ';' for Deserialze to split it back into
            /// the same fields.
            /// </summary>
            public string Serialize()
            {
                return this.Mo + ";" + this.Di + ";" + this.Mi + ";" + this.Do + ";" + this.Fr + ";" + this.Sa + ";" + this.So;
            }
            /// <summary>
            /// Splits at the first ';' six times and gives the remainder to So, so
            /// "A;B;C;D;E;F;G;H" yields So = "G;H". With fewer than six separators IndexOf returns
            /// -1, Substring throws, the error is shown in a message box, and the fields assigned
            /// before the failure keep their new values.
            /// </summary>
            public void Deserialze(string strInput)
            {
                try
                {
                    string strSep = ";";
                    int nSep = strInput.IndexOf(strSep);
                    this.Mo = strInput.Substring(0, nSep);
                    strInput = strInput.Substring(nSep + 1);
                    nSep = strInput.IndexOf(strSep);
                    this.Di = strInput.Substring(0, nSep);
                    strInput = strInput.Substring(nSep + 1);
                    nSep = strInput.IndexOf(strSep);
                    this.Mi = strInput.Substring(0, nSep);
                    strInput = strInput.Substring(nSep + 1);
                    nSep = strInput.IndexOf(strSep);
                    this.Do = strInput.Substring(0, nSep);
                    strInput = strInput.Substring(nSep + 1);
                    nSep = strInput.IndexOf(strSep);
                    this.Fr = strInput.Substring(0, nSep);
                    strInput = strInput.Substring(nSep + 1);
                    nSep = strInput.IndexOf(strSep);
                    this.Sa = strInput.Substring(0, nSep);
                    this.So = strInput.Substring(nSep + 1);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Fehler bei DayNames.Deserialze:\n" + ex.Message);
                }
            }

        }

        /// <summary>
        /// Default header labels; SetDayNamesText and Deserialze overwrite the fields of this same
        /// object in place.
        /// </summary>
        public DayNames m_DayNames = new DayNames("Mo", "Di", "Mi", "Do", "Fr", "Sa", "So");


        /// <summary>
        /// Font family, size and weight for the day-name headers built in SetDayNamesFont.
        /// </summary>
        public string m_strFontFamilyDayNames = "Arial";
        public double m_dFontSizeDayNames = 80;
        public double m_dFontSizeDayNamesRel = 80;
        /// <summary>
        /// Base header colour; the seven per-weekday colours below replace it only when
        /// m_bDayNames_SeparateColors is set, and in layouts 1 and 2 m_bDayNamesColor_LikeNumbers
        /// can first replace it with the day's number colour.
        /// </summary>
        public Color m_colorDayNames = Colors.Green;
        public Color m_colorDayNames_MO = Colors.Green;
        public Color m_colorDayNames_DI = Colors.Green;
        public Color m_colorDayNames_MI = Colors.Green;
        public Color m_colorDayNames_DO = Colors.Green;
        public Color m_colorDayNames_FR = Colors.Green;
        public Color m_colorDayNames_SA = Colors.Green;
        public Color m_colorDayNames_SO = Colors.Green;

        public bool m_bShowDayNames = true;
        /// <summary>
        /// Only affects row 0 of layout 0, whose height becomes m_dDayNames_SeparateRowHeight
        /// instead of m_dRowHeight.
        /// </summary>
        public bool m_bDayNames_SeparateRowHeight = false;
        public double m_dDayNames_SeparateRowHeight = 40;
        public bool m_bBoldDayNames = false;
        public bool m_bDayNamesColor_LikeNumbers = false;
        public bool m_bDayNames_SeparateColors = false;

        /// <summary>
        /// Font family shared by the day numbers and the text boxes below them; the size here
        /// applies to the numbers only.
        /// </summary>
        public string m_strFontFamilyWorkingDays = "Arial";
        public Color m_colorWorkingDays = Colors.Blue;
        public double m_dFontSizeWorkingDays = 90;
        public double m_dFontSizeWorkingDaysRel = 90;
        /// <summary>
        /// Colours chosen by day kind: 0 uses m_colorWorkingDays, 1 m_colorFreeDays, 2
        /// m_colorSpecialDays and 3 m_colorSchoolHolidays; an explicit DayData.m_Color overrides
        /// all of them.
        /// </summary>
        public Color m_colorFreeDays = Colors.Red;
        public bool m_bBoldWorkingDays = false;
        /// <summary>
        /// Enable the public-holiday and school-holiday passes inside the SetDates day loop; both
        /// only look at the first text column of each day.
        /// </summary>
        public bool m_bPublicHolidays = false;
        public bool m_bSchoolHolidays = false;
        /// <summary>
        /// When set, Saturdays or Sundays start each SetDates pass as kind 1, before customer
        /// overrides and holidays are applied.
        /// </summary>
        public bool m_bSaturdaysAsFreedays = true;
        public bool m_bSundaysAsFreedays = true;
        public Color m_colorSpecialDays = Colors.DarkGoldenrod;
        /// <summary>
        /// Selects the holiday checker by exact match with one of three country strings; any other
        /// value marks no public holidays. The next field filters regional holidays inside the
        /// checker, where the value "Alle" in the Deutschland checker accepts every listed region.
        /// </summary>
        public string m_strPublicHolidaysStaat = "Deutschland";
        public string m_strPublicHolidaysCountry = "Sachsen";
        /// <summary>
        /// Scratch value written as a side effect by the holiday checks and read right afterwards
        /// by SetDates; SetDates clears it per day so one day's label cannot carry over to the
        /// next.
        /// </summary>
        private string m_strHolidayText = "";
        /// <summary>
        /// Long-form holiday name set by IsDayPublicHolidayDeutschland, which clears it on entry,
        /// and by the Österreich check for a single case.
        /// </summary>
        public string m_strHolidayTextTextField = "";
        /// <summary>
        /// Turned into the embedded resource name of the school-holiday calendar in SetDates.
        /// </summary>
        public string m_strSchoolHolidaysCountry = "Sachsen";
        public Color m_colorSchoolHolidays = Colors.Green;

        public string m_strFontFamilyWeekNumbers = "Arial";
        public bool m_bShowWeekNumbers = true;
        public Color m_colorWeekNumbers = Colors.Gray;
        public double m_dFontSizeWeekNumbers = 60;
        public double m_dFontSizeWeekNumbersRel = 60;
        public bool m_bBoldWeekNumbers = false;
        /// <summary>
        /// Only the exact value "left" moves week numbers to column 0 of layout 0 and shifts the
        /// day columns one to the right; every other value puts them in column 7.
        /// </summary>
        public string m_strWeekNumbersPosition = "right";

        /// <summary>
        /// School-holiday calendar loaded in SetDates; while null, IsDaySchoolHoliday reports no
        /// holidays, and it keeps its last loaded content when no resource stream is returned.
        /// </summary>
        private Ical.Net.CalendarCollection m_CalendarCollection = null;

        /// <summary>
        /// Absolute page position of the calendar body below the top bar, plus the same position as
        /// a percentage of the page size; SetPosX and SetPosY keep both in step, while the drag
        /// handlers update only the absolute values.
        /// </summary>
        public double m_PosX = 100;
        public double m_PosY = 2000;
        public double m_PosXRel = 2;
        public double m_PosYRel = 5;

        /// <summary>
        /// Bounds checked by ThumbTopBar_DragDelta; a drag step whose result falls outside them is
        /// ignored on that axis.
        /// </summary>
        public double m_dMaxPosX = 0;
        public double m_dMaxPosY = 0;
        public double m_dMinPosX = 0;
        public double m_dMinPosY = 0;
        /// <summary>
        /// Blocks horizontal dragging entirely while set.
        /// </summary>
        public bool m_bCenterX = false;

        /// <summary>
        /// UpdateActivation reads only m_bHasFocus, which decides whether the drag bar is visible
        /// and shows the move cursor.
        /// </summary>
        public bool m_bHasFocus = false;
        public bool m_bHadFocus = false;
        public bool m_bIsDragging = false;
        public bool m_bMouseLeftButtonDown = false;

        /// <summary>
        /// Current perspective angle and skew angles, stored by their setters so callers can read
        /// them back.
        /// </summary>
        public double m_ProjectionZ = 0;

        public double m_dSkewX = 0;
        public double m_dSkewY = 0;

        /// <summary>
        /// Base row height and column width for every grid row and column that has no special rule
        /// in SetDates.
        /// </summary>
        public double m_dRowHeight = 40;

        public double m_dColumnWidth = 40;

        /// <summary>
        /// Grid arrangement in SetDates: 0 puts weeks in rows with one column per weekday, 1 one
        /// column per day, 2 one row per day, and 3 two weeks per row across 14 columns.
        /// </summary>
        public int m_nLayout = 0;
        /// <summary>
        /// When set, control 0 stops at day 15 instead of the month end.
        /// </summary>
        public bool m_bSplit = false;

        public double m_dParentWidth = 818;
        public double m_dParentHeight = 912;

        /// <summary>
        /// Adds an editable text box below each day number, or beside it in layout 2; this changes
        /// the row and column counts in SetDates.
        /// </summary>
        public bool m_bTextBelowDays = false;
        public bool m_bTextBelowDays_FontColorSeparate = false;
        /// <summary>
        /// Number of text boxes per day in layout 2; it must stay between 1 and 10 to match the
        /// boxes created per day in the constructor.
        /// </summary>
        public int m_nNumberOfAdditionalColumns = 1;
        /// <summary>
        /// Width multiplier for layout 2 text columns: with a column width of 40 and the default 4
        /// they become 160 wide.
        /// </summary>
        public double m_dColumn2WidthZusatz = 4;

        /// <summary>
        /// Text boxes indexed [day slot, text column], created once and re-added on every rebuild,
        /// so typed text survives SetDates; slot 0 is the first rendered day, not necessarily day
        /// 1.
        /// </summary>
        private Array ArrayTexts = Array.CreateInstance(typeof(TextBox), 31, 10);

        public double m_dFontSizeTextBelowDays = 90;
        public double m_dFontSizeTextBelowDaysRel = 90;
        /// <summary>
        /// Scale applied to text boxes in layouts other than 2, around their top centre.
        /// </summary>
        public double m_dTextBelowDays_Scale = 1;
        public Color m_colorTextBelowDays_FontColorSeparate = Color.FromArgb(255, 0, 200, 200);

        /// <summary>
        /// Border thickness after scaling by page width; SetLinesH reads it to decide whether to
        /// draw a line under the last row.
        /// </summary>
        private double m_dBorderThickness = 0;
        public Color m_colorBorder = Color.FromArgb(255, 0, 200, 200);

        /// <summary>
        /// Last opaque background colour; SetBackgroundColor does not store Transparent here.
        /// </summary>
        public Color m_colorBackground = Colors.Gray;

        /// <summary>
        /// Horizontal separators drawn by SetLinesH at the end of SetDates; thickness is in
        /// thousandths of the page width, and the solid flag wins over the linear gradient flag.
        /// </summary>
        public bool m_bShowLinesH = false;
        public double m_dLinesHThickness = 10;
        public Color m_colorLinesH = Color.FromArgb(255, 0, 200, 200);
        public Color m_colorLinesH2 = Color.FromArgb(255, 0, 200, 200);
        public bool m_bLinesH_Color_Linear = false;
        public bool m_bLinesH_Color_Solid = true;

        /// <summary>
        /// Vertical separators drawn by SetLinesV with the same thickness and colour rules as the
        /// horizontal ones.
        /// </summary>
        public bool m_bShowLinesV = false;
        public double m_dLinesVThickness = 10;
        public Color m_colorLinesV = Color.FromArgb(255, 0, 200, 200);
        public Color m_colorLinesV2 = Color.FromArgb(255, 0, 200, 200);
        public bool m_bLinesV_Color_Linear = false;
        public bool m_bLinesV_Color_Solid = true;

        /// <summary>
        /// Copied from the optional SetDates parameter on each call, so a rebuild triggered by
        /// typing runs without the fade-in.
        /// </summary>
        public bool m_bAnimationTextsBelowDays = false;

        /// <summary>
        /// Per-slot day state, indexed like the first dimension of ArrayTexts; kinds and colours
        /// written here persist across SetDates because the same objects are reused.
        /// </summary>
        private Array ArrayDays = Array.CreateInstance(typeof(DayData), 31);
        /// <summary>
        /// Copy of the fields of the last clicked day; SetDayKind finds the matching slot again by
        /// its m_strDay text.
        /// </summary>
        public DayData m_ActiveDay = new DayData(0, "", "", 0);

        /// <summary>
        /// Creates all day records and text boxes up front and attaches their handlers once;
        /// SetDates only re-adds these same objects to the grid, so handlers are never attached
        /// twice.
        /// </summary>
        public MyDateControl()
        {
            InitializeComponent();

            // ganzer Monat
            for (int ii = 0; ii < 31; ii++)
            {
                // Each record starts with its slot index as number and empty texts; SetDates fills
                // in the real day when the slot is first rendered.
                DayData objDayData = new DayData(ii, "", "", 0);
                ArrayDays.SetValue(objDayData, ii);

                for (int jj = 0; jj < 10; jj++)
                {
                    TextBox newRTB = new TextBox();
                    ArrayTexts.SetValue(newRTB, ii, jj);
                    newRTB.TextChanged += new TextChangedEventHandler(theRTB_TextChanged);
                    newRTB.MouseEnter += new System.Windows.Input.MouseEventHandler(theRTB_MouseEnter);
                    newRTB.MouseLeave += new System.Windows.Input.MouseEventHandler(theRTB_MouseLeave);
                    newRTB.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(TheRTB_PreviewMouseDown);
                    // Wrapping lets long texts grow in height, which SetRowHeightZusatzTexteAuto
                    // measures; the hidden scroll bar and transparent background leave only the
                    // text and the border visible.
                    newRTB.TextWrapping = TextWrapping.Wrap;
                    newRTB.Background = new SolidColorBrush(Colors.Transparent);
                    newRTB.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Raised on the tunnelling PreviewMouseDown, so listeners hear about the press before the
        /// text box handles it; the arguments carry no data and the sender passed on is this
        /// control, not the box.
        /// </summary>
        private void TheRTB_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.MyEventTextBoxClicked != null)
                this.MyEventTextBoxClicked(this, new MyEventArgs02());
        }

        /// <summary>
        /// Data-changed fires after user text edits and after a drag that moved the block;
        /// text-box-clicked fires on any mouse press in a day text box.
        /// </summary>
        public event EventHandler<MyEventArgs02> MyEventDataChanged;
        public event EventHandler<MyEventArgs02> MyEventTextBoxClicked;
        /// <summary>
        /// Carries no data; listeners read whatever they need from the control itself.
        /// </summary>
        public class MyEventArgs02 : EventArgs
        {
            public MyEventArgs02() { }
        }

        /// <summary>
        /// Must run before SetPosX, SetPosY and the thickness and radius setters, which scale their
        /// inputs by these sizes.
        /// </summary>
        public void SetInitialValues(double dCanvasPageWidth, double dCanvasPageHeight, byte nProductType)
        {
            this.m_dCanvasPageWidth = dCanvasPageWidth;
            this.m_dCanvasPageHeight = dCanvasPageHeight;
            m_nProductType = nProductType;
        }

        /// <summary>
        /// Uses the same value for the width of the bar's first column and for the bar's height,
        /// then reapplies the relative Y position because Canvas.Top subtracts the bar height;
        /// without that step the calendar body would move vertically. Errors are reported in a
        /// message box.
        /// </summary>
        public void SetThumbSize(double dValue)
        {
            try
            {
                GridLength newWidth = new GridLength(dValue);
                GridTopBar.ColumnDefinitions[0].Width = newWidth;
                GridTopBar.Height = dValue;
                this.m_dTopBarHight = dValue;
                SetPosY(this.m_PosYRel);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ausnahme bei SetThumbSize:\n" + ex.Message);
            }
        }


        /// <summary>
        /// Stores the percentage and converts it against the page width: a width of 210 and a value
        /// of 2 give m_PosX and Canvas.Left 4.2.
        /// </summary>
        public void SetPosX(double dValue)
        {
            this.m_PosXRel = dValue;
            this.m_PosX = this.m_dCanvasPageWidth / 100 * dValue;

            this.SetValue(Canvas.LeftProperty, this.m_PosX);
        }

        /// <summary>
        /// Converts the percentage against the page height and places the control so its top bar
        /// sits above that point: height 297, value 5 and bar height 60 give m_PosY 14.85 and
        /// Canvas.Top −45.15.
        /// </summary>
        public void SetPosY(double dValue)
        {

            this.m_PosYRel = dValue;
            this.m_PosY = this.m_dCanvasPageHeight / 100 * dValue;
            this.SetValue(Canvas.TopProperty, this.m_PosY - this.GridTopBar.Height);
        }

        /// <summary>
        /// Hides the drag bar completely when unfocused and drops its move cursor; the bar keeps
        /// its place in the layout because only opacity changes.
        /// </summary>
        public void UpdateActivation()
        {
            double dOpacity = this.m_bHasFocus ? 1 : 0;
            this.GridTopBar.Opacity = dOpacity;
            if (this.m_bHasFocus)
                this.ThumbTopBar.Cursor = System.Windows.Input.Cursors.SizeAll;
            else
                this.ThumbTopBar.Cursor = null;
        }

        /// <summary>
        /// Centres the plane rotation on the rendered size once layout has produced one; before the
        /// first layout the previous centre stays and only the angle changes.
        /// </summary>
        public void SetProjectionZ(double dValue)
        {
            if (Transformer.ActualWidth > 0 && Transformer.ActualHeight > 0)
            {
                PlaneProjectionDays.CenterX = Transformer.ActualWidth / 2;
                PlaneProjectionDays.CenterY = Transformer.ActualHeight / 2;
            }
            PlaneProjectionDays.Angle = dValue;
            m_ProjectionZ = dValue;
        }

        /// <summary>
        /// Applies the angle and stores it in one chained assignment; the Y variant below works the
        /// same way.
        /// </summary>
        public void SetSkewX(double dValue)
        {
            SkewTransformDays.AngleX = m_dSkewX = dValue;
        }

        public void SetSkewY(double dValue)
        {
            SkewTransformDays.AngleY = m_dSkewY = dValue;
        }

        /// <summary>
        /// Only updates the labels; they appear after the next SetDates, which rebuilds the
        /// headers.
        /// </summary>
        public void SetDayNamesText(string strMo, string strDi, string strMi, string strDo, string strFr, string strSa, string strSo)
        {
            m_DayNames.Mo = strMo;
            m_DayNames.Di = strDi;
            m_DayNames.Mi = strMi;
            m_DayNames.Do = strDo;
            m_DayNames.Fr = strFr;
            m_DayNames.Sa = strSa;
            m_DayNames.So = strSo;
        }

        /// <summary>
        /// Adds header TextBlocks to LayoutRoot without removing old ones, so it relies on SetDates
        /// having cleared the grid, and SetDates calls it after its day loop. Layout 0 gets one row
        /// of seven names, layout 3 two runs of seven across fourteen columns, and layouts 1 and 2
        /// one name per rendered day. nYear and nMonth must be the values SetDates used so the
        /// weekday lookups match the rendered days.
        /// </summary>
        public void SetDayNamesFont(int nYear, int nMonth)
        {
            int nCount = 0;

            System.Globalization.Calendar theCal;
            theCal = System.Globalization.DateTimeFormatInfo.CurrentInfo.Calendar;

            // Header count for layouts 0 and 3; layouts 1 and 2 loop over m_nFirstDay to
            // m_nLastDay instead of using this value.
            switch (m_nLayout)
            {
                case 0:
                    nCount = 7;
                    break;
                case 1:
                    nCount = m_nDaysInMonth;
                    break;
                case 2:
                    nCount = m_nDaysInMonth;
                    break;
                case 3:
                    nCount = 14;
                    break;
                case 4:
                    nCount = m_nDaysInMonth;
                    break;
            }


            // Counts placed headers; in layouts 1 and 2 it doubles as the slot index into
            // ArrayDays, which lines up with the SetDates slot numbering because both start at
            // m_nFirstDay.
            int nWrite = 0;
            if (m_nLayout == 0 || m_nLayout == 3)
            {
                for (int ii = 1; ii <= nCount; ii++)
                {
                    TextBlock theText = new TextBlock();
                    theText.FontSize = m_dFontSizeDayNames;
                    theText.FontWeight = m_bBoldDayNames ? FontWeights.Bold : FontWeights.Normal;
                    theText.FontFamily = new FontFamily(m_strFontFamilyDayNames);
                    theText.Foreground = new SolidColorBrush(m_colorDayNames);
                    theText.HorizontalAlignment = HorizontalAlignment.Center;
                    theText.VerticalAlignment = VerticalAlignment.Center;

                    // In layout 0 a left week-number column occupies column 0, so each name moves
                    // one column right and position 1 (Monday) lands in column 1.
                    if (m_nLayout == 0)
                    {
                        switch (ii)
                        {
                            case 1:
                                theText.Text = m_DayNames.Mo;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_MO);
                                break;
                            case 2:
                                theText.Text = m_DayNames.Di;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_DI);
                                break;
                            case 3:
                                theText.Text = m_DayNames.Mi;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_MI);
                                break;
                            case 4:
                                theText.Text = m_DayNames.Do;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_DO);
                                break;
                            case 5:
                                theText.Text = m_DayNames.Fr;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_FR);
                                break;
                            case 6:
                                theText.Text = m_DayNames.Sa;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_SA);
                                break;
                            case 7:
                                theText.Text = m_DayNames.So;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_SO);
                                break;
                        }

                        LayoutRoot.Children.Add(theText);
                        if (m_bShowWeekNumbers && m_strWeekNumbersPosition.Equals("left"))
                            Grid.SetColumn(theText, ii);
                        else
                            Grid.SetColumn(theText, ii - 1);
                        Grid.SetRow(theText, 0);
                    }
                    else if (m_nLayout == 3)
                    {
                        // Positions 8–14 repeat the Monday-to-Sunday names so the right half of
                        // the 14 columns reads as a second week.
                        switch (ii)
                        {
                            case 1:
                            case 8:
                                theText.Text = m_DayNames.Mo;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_MO);
                                break;
                            case 2:
                            case 9:
                                theText.Text = m_DayNames.Di;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_DI);
                                break;
                            case 3:
                            case 10:
                                theText.Text = m_DayNames.Mi;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_MI);
                                break;
                            case 4:
                            case 11:
                                theText.Text = m_DayNames.Do;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_DO);
                                break;
                            case 5:
                            case 12:
                                theText.Text = m_DayNames.Fr;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_FR);
                                break;
                            case 6:
                            case 13:
                                theText.Text = m_DayNames.Sa;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_SA);
                                break;
                            case 7:
                            case 14:
                                theText.Text = m_DayNames.So;
                                if (m_bDayNames_SeparateColors)
                                    theText.Foreground = new SolidColorBrush(m_colorDayNames_SO);
                                break;
                        }

                        LayoutRoot.Children.Add(theText);
                        Grid.SetColumn(theText, ii - 1);
                        Grid.SetRow(theText, 0);
                    }

                    nWrite++;
                }
            }
            else if (m_nLayout == 1 || m_nLayout == 2)
            {
                // ii is the placement index (column in layout 1, row in layout 2) while jj is the
                // day number, so day 16 in a second-half control goes to position 0.
                int ii = 0;
                for (byte jj = m_nFirstDay; jj <= m_nLastDay; jj++)
                {
                    TextBlock theText = new TextBlock();

                    theText.FontSize = m_dFontSizeDayNames;
                    theText.FontWeight = m_bBoldDayNames ? FontWeights.Bold : FontWeights.Normal;
                    theText.FontFamily = new FontFamily(m_strFontFamilyDayNames);

                    // Because SetDates calls this after its day loop, the kind read here already
                    // includes this pass's weekend, holiday and customer marks.
                    DayData theDayData = (DayData)ArrayDays.GetValue(nWrite);

                    // Colour order: the plain header colour unless m_bDayNamesColor_LikeNumbers is
                    // set; then an explicit day colour, else the kind colour, and a kind outside
                    // 0–3 leaves the default foreground. A per-weekday colour set below replaces
                    // all of these.
                    if (!m_bDayNamesColor_LikeNumbers)
                    {
                        theText.Foreground = new SolidColorBrush(m_colorDayNames);

                    }
                    else
                    {
                        if (theDayData.m_Color != Colors.Transparent)
                        {
                            theText.Foreground = new SolidColorBrush(theDayData.m_Color);
                        }
                        else
                        {
                            switch (theDayData.m_nDayKind)
                            {
                                case 0:
                                    theText.Foreground = new SolidColorBrush(m_colorWorkingDays);
                                    break;
                                case 1:
                                    theText.Foreground = new SolidColorBrush(m_colorFreeDays);
                                    break;
                                case 2:
                                    theText.Foreground = new SolidColorBrush(m_colorSpecialDays);
                                    break;
                                case 3:
                                    theText.Foreground = new SolidColorBrush(m_colorSchoolHolidays);
                                    break;
                            }
                        }
                    }

                    theText.HorizontalAlignment = HorizontalAlignment.Center;
                    theText.VerticalAlignment = VerticalAlignment.Center;
                    if (m_nLayout == 1)
                    {
                        // Product type 4 renders one week whose slots 1–7 already stand for Monday
                        // to Sunday, so jj picks the name directly; other types derive the weekday
                        // from the real date.
                        if (m_nProductType.Equals(4))
                        {
                            switch (jj)
                            {
                                case 1:
                                    theText.Text = m_DayNames.Mo;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_MO);
                                    break;
                                case 2:
                                    theText.Text = m_DayNames.Di;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_DI);
                                    break;
                                case 3:
                                    theText.Text = m_DayNames.Mi;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_MI);
                                    break;
                                case 4:
                                    theText.Text = m_DayNames.Do;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_DO);
                                    break;
                                case 5:
                                    theText.Text = m_DayNames.Fr;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_FR);
                                    break;
                                case 6:
                                    theText.Text = m_DayNames.Sa;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_SA);
                                    break;
                                case 7:
                                    theText.Text = m_DayNames.So;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_SO);
                                    break;
                            }
                        }
                        else
                        {
                            // nMonth here is the value SetDates passes in, which for product type
                            // 3 is already the halved month number, so the date is a real day of
                            // that month.
                            DateTime theDate = new DateTime(nYear, nMonth, jj);
                            DayOfWeek theDay = theDate.DayOfWeek;
                            switch (theDay)
                            {
                                case DayOfWeek.Monday:
                                    theText.Text = m_DayNames.Mo;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_MO);
                                    break;
                                case DayOfWeek.Tuesday:
                                    theText.Text = m_DayNames.Di;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_DI);
                                    break;
                                case DayOfWeek.Wednesday:
                                    theText.Text = m_DayNames.Mi;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_MI);
                                    break;
                                case DayOfWeek.Thursday:
                                    theText.Text = m_DayNames.Do;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_DO);
                                    break;
                                case DayOfWeek.Friday:
                                    theText.Text = m_DayNames.Fr;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_FR);
                                    break;
                                case DayOfWeek.Saturday:
                                    theText.Text = m_DayNames.Sa;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_SA);
                                    break;
                                case DayOfWeek.Sunday:
                                    theText.Text = m_DayNames.So;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_SO);
                                    break;
                            }
                        }

                        // Layout 1 puts each name in row 0 above its day's column.
                        LayoutRoot.Children.Add(theText);
                        Grid.SetColumn(theText, ii);
                        Grid.SetRow(theText, 0);
                        ii++;
                    }
                    else if (m_nLayout == 2)
                    {
                        if (m_nProductType.Equals(4))
                        {
                            switch (jj)
                            {
                                case 1:
                                    theText.Text = m_DayNames.Mo;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_MO);
                                    break;
                                case 2:
                                    theText.Text = m_DayNames.Di;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_DI);
                                    break;
                                case 3:
                                    theText.Text = m_DayNames.Mi;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_MI);
                                    break;
                                case 4:
                                    theText.Text = m_DayNames.Do;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_DO);
                                    break;
                                case 5:
                                    theText.Text = m_DayNames.Fr;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_FR);
                                    break;
                                case 6:
                                    theText.Text = m_DayNames.Sa;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_SA);
                                    break;
                                case 7:
                                    theText.Text = m_DayNames.So;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_SO);
                                    break;
                            }
                        }
                        else
                        {
                            DateTime theDate = new DateTime(nYear, nMonth, jj);
                            DayOfWeek theDay = theDate.DayOfWeek;
                            switch (theDay)
                            {
                                case DayOfWeek.Monday:
                                    theText.Text = m_DayNames.Mo;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_MO);
                                    break;
                                case DayOfWeek.Tuesday:
                                    theText.Text = m_DayNames.Di;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_DI);
                                    break;
                                case DayOfWeek.Wednesday:
                                    theText.Text = m_DayNames.Mi;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_MI);
                                    break;
                                case DayOfWeek.Thursday:
                                    theText.Text = m_DayNames.Do;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_DO);
                                    break;
                                case DayOfWeek.Friday:
                                    theText.Text = m_DayNames.Fr;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_FR);
                                    break;
                                case DayOfWeek.Saturday:
                                    theText.Text = m_DayNames.Sa;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_SA);
                                    break;
                                case DayOfWeek.Sunday:
                                    theText.Text = m_DayNames.So;
                                    if (m_bDayNames_SeparateColors)
                                        theText.Foreground = new SolidColorBrush(m_colorDayNames_SO);
                                    break;
                            }
                        }

                        // Layout 2 puts names in the column left of the day numbers: column 0, or
                        // column 1 when week numbers take column 0.
                        LayoutRoot.Children.Add(theText);
                        if (!m_bShowWeekNumbers)
                            Grid.SetColumn(theText, 0);
                        else
                            Grid.SetColumn(theText, 1);
                        Grid.SetRow(theText, ii);
                        ii++;
                    }

                    nWrite++;
                }
            }

            // Adds a one-letter header above the week-number column in layout 0; it is top-aligned
            // when text rows are on, matching the taller first row SetDates gives that case.
            if (m_nLayout == 0 && m_bShowWeekNumbers)
            {
                TextBlock theText = new TextBlock();

                theText.Text = "W";
                theText.FontSize = m_dFontSizeWeekNumbers;
                theText.FontWeight = m_bBoldWeekNumbers ? FontWeights.Bold : FontWeights.Normal;
                theText.FontFamily = new FontFamily(m_strFontFamilyWeekNumbers);

                theText.Foreground = new SolidColorBrush(m_colorWeekNumbers);

                theText.HorizontalAlignment = HorizontalAlignment.Center;
                if (m_bTextBelowDays)
                    theText.VerticalAlignment = VerticalAlignment.Top;
                else
                    theText.VerticalAlignment = VerticalAlignment.Center;

                LayoutRoot.Children.Add(theText);
                if (m_bShowWeekNumbers && m_strWeekNumbersPosition.Equals("left"))
                    Grid.SetColumn(theText, 0);
                else
                    Grid.SetColumn(theText, 7);

                Grid.SetRow(theText, 0);
            }

        }

        /// <summary>
        /// Walks every day of nYear and counts how often the week number (first-four-day rule,
        /// Monday start) differs from the previous day's. Days at the start of the year that still
        /// belong to the previous year's last week form their own run and are counted too. An error
        /// shows a message and returns the count reached so far.
        /// </summary>
        public int GetNumberOfWeeks(int nYear)
        {
            int nCount = 0;

            try
            {
                int nStartWeek = 0;
                int nLastWeek = 0;
                System.Globalization.Calendar theCal;
                theCal = System.Globalization.DateTimeFormatInfo.CurrentInfo.Calendar;

                int nNumberOfDaysMonth = 0;

                for (int ii = 1; ii <= 12; ii++)
                {
                    nNumberOfDaysMonth = theCal.GetDaysInMonth(nYear, ii);
                    for (int jj = 1; jj <= nNumberOfDaysMonth; jj++)
                    {
                        DateTime theDT = new DateTime(nYear, ii, jj);
                        nStartWeek = theCal.GetWeekOfYear(theDT, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

                        if (!nStartWeek.Equals(nLastWeek))
                        {
                            nLastWeek = nStartWeek;
                            nCount++;

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("GetNumberOfWeeks:  " + ex.Message);
            }

            return nCount;
        }

        /// <summary>
        /// Rebuilds the whole grid for one month, half month or week. nMonth is a month for most
        /// product types, a half-month index for type 3 and a week number for type 4. Each call
        /// clears LayoutRoot, sizes rows and columns, re-adds the reused text boxes and fresh
        /// TextBlocks, resets and recomputes day kinds, then adds headers and lines. Any exception
        /// is caught and shown in a message box.
        /// </summary>
        public void SetDates(int nYear, int nMonth, bool bAnimationTextsBelowDays = false)
        {
            // Stored before any remapping so theRTB_TextChanged can replay exactly this call.
            m_nYear = nYear;
            m_nMonth = nMonth;

            // Weekdays, week numbers and holidays for product type 1 then come from this fixed
            // year rather than the caller's year.
            if (m_nProductType.Equals(1))
                nYear = 2016;   // 2016 ist ein Schaltjahr - Monat Februar hat 29 Tage.

            // A hidden control or a month below 1 ends with an empty grid; type 10 and above
            // instead switch m_bShow off and return without clearing, so the following call takes
            // the clearing branch.
            if (!m_bShow || nMonth < 1)
            {
                LayoutRoot.Children.Clear();
                LayoutRoot.ColumnDefinitions.Clear();
                LayoutRoot.RowDefinitions.Clear();
                return;
            }
            else
            {
                if (m_nProductType >= 10)
                {
                    m_bShow = false;
                    return;
                }
            }
            try
            {
                // Turned off for the whole rebuild, including the text clearing and label writing
                // below, and turned back on only after the lines are drawn.
                m_bUpdateControls = false;
                m_bAnimationTextsBelowDays = bAnimationTextsBelowDays;

                // Removing the children also detaches the reused text boxes; their text stays and
                // the day loop adds them back.
                LayoutRoot.Children.Clear();
                LayoutRoot.ColumnDefinitions.Clear();
                LayoutRoot.RowDefinitions.Clear();

                bool bFirstPart = true;

                // Type 3 maps two indices to one month: odd n shows the first half of month
                // (n+1)/2, even n the second half of month n/2; for example 5 gives the first half
                // and 6 the second half of month 3.
                if (m_nProductType.Equals(3))
                {
                    if (nMonth % 2 == 0)
                    {
                        bFirstPart = false;
                        nMonth /= 2;
                    }
                    else
                        nMonth = (nMonth + 1) / 2;

                }

                System.Globalization.Calendar theCal;
                theCal = System.Globalization.DateTimeFormatInfo.CurrentInfo.Calendar;

                // For type 4 these initial values are not taken from a month: the branch below
                // sets both week bounds to nMonth.
                DateTime theStartDate = new DateTime(nYear, 1, 1);
                int nStartWeek = 1;

                DateTime theEndDate = new DateTime(nYear, 1, 1);
                int nEndWeek = 1;

                // Week numbers here use the first-day rule, so the week holding the 1st is always
                // row 1; a month spanning five Monday-based weeks gives nEndWeek − nStartWeek + 1
                // = 5.
                if (m_nProductType != 4)
                {
                    theStartDate = new DateTime(nYear, nMonth, 1);
                    nStartWeek = theCal.GetWeekOfYear(theStartDate, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Monday);

                    m_nDaysInMonth = Convert.ToByte(theCal.GetDaysInMonth(nYear, nMonth));

                    theEndDate = new DateTime(nYear, nMonth, (int)m_nDaysInMonth);
                    nEndWeek = theCal.GetWeekOfYear(theEndDate, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                }


                // Control 0 normally shows the whole month and control 1 days 16 to the end; with
                // m_bSplit control 0 stops at 15. Other control numbers keep the previous range.
                if (!m_bSplit)
                {
                    if (m_nControlNr.Equals(0))
                    {
                        m_nFirstDay = 1;
                        m_nLastDay = m_nDaysInMonth;
                    }
                    else if (m_nControlNr.Equals(1))
                    {
                        m_nFirstDay = 16;
                        m_nLastDay = m_nDaysInMonth;
                    }
                }
                else
                {
                    if (m_nControlNr.Equals(0))
                    {
                        m_nFirstDay = 1;
                        m_nLastDay = 15;                        
                    }
                    else if (m_nControlNr.Equals(1))
                    {
                        m_nFirstDay = 16;
                        m_nLastDay = m_nDaysInMonth;
                    }
                }

                // For type 3, nEndWeek = start + 2 gives three week rows, enough for days 1–15
                // whatever weekday the 1st is. The second half moves the start week so the week
                // holding the 16th becomes row 1: that is two weeks after the 1st's week, or three
                // when the 15th is a Sunday, because the 16th then opens a new Monday-based week.
                if (3 == m_nProductType)
                {
                    if (bFirstPart)
                    {
                        nEndWeek = nStartWeek + 2;  // eine Woche mehr, damit immer Platz für alle Tage.
                        m_nLastDay = 15;
                    }
                    else
                    {
                        DateTime theDate = new DateTime(nYear, nMonth, 15);
                        DayOfWeek dowFif = theDate.DayOfWeek;
                        if (dowFif.Equals(DayOfWeek.Sunday))
                            nStartWeek += 3; // eine Woche mehr, damit immer Platz für alle Tage )
                        else
                            nStartWeek += 2;    // eine Woche mehr, damit immer Platz für alle Tage.

                        m_nFirstDay = 16;
                        m_nLastDay = m_nDaysInMonth;
                    }

                    // Day count of the half, for example 31 − 16 + 1 = 16 for the second half of a
                    // 31-day month.
                    m_nDaysInMonth = Convert.ToByte(m_nLastDay - m_nFirstDay + 1);
                }
                else if (4 == m_nProductType)
                {
                    // Type 4 shows one week: nMonth is taken as the week number, both week bounds
                    // equal it, and slots 1–7 stand for Monday to Sunday.
                    m_nDaysInMonth = 7;
                    nStartWeek = nEndWeek = nMonth;
                    m_nFirstDay = 1;
                    m_nLastDay = 7;
                }

                // Grid size per layout. Layout 0 has 7 weekday columns plus one for week numbers,
                // and one header row plus one row per week, doubled when text rows are on; five
                // weeks with text give 5 × 2 + 1 = 11 rows. Layouts 1 and 2 use one column or one
                // row per rendered day.
                int nNumberXColumns = 0;
                int nNumberYRows = 0;
                switch (m_nLayout)
                {
                    case 0:
                        nNumberXColumns = m_bShowWeekNumbers ? 8 : 7;   // 7 Tage der Woche + 1 Spalte für Wochenzähler, falls aktiviert.
                        if (m_bTextBelowDays)
                            nNumberYRows = (nEndWeek - nStartWeek + 1) * 2 + 1;   // Anzahl der Textzeilen + 1 Zeile für Wochentage und Zahlen.
                        else
                            nNumberYRows = (nEndWeek - nStartWeek + 1) + 1;     // Anzahl der Textzeilen + 1 Zeile für Wochentage und Zahlen.
                        break;
                    // Layout 1 rows: header, numbers, optional text row and optional week-number
                    // row; product type 1 has no header row, so its numbers sit in row 0.
                    case 1:
                        nNumberXColumns = m_nLastDay - m_nFirstDay + 1;
                        if (m_nProductType == 0 || 3 == m_nProductType || 4 == m_nProductType)
                        {
                            if (m_bTextBelowDays)
                                nNumberYRows = 3;   // hier immer 3.
                            else
                                nNumberYRows = 2;   // hier immer 2.

                            if (m_bShowWeekNumbers)
                                nNumberYRows++;
                        }
                        else if (1 == m_nProductType)
                        {
                            if (m_bTextBelowDays)
                                nNumberYRows = 2;
                            else
                                nNumberYRows = 1;
                        }
                        break;
                    // Layout 2 mirrors layout 1 with columns: optional week-number column, names,
                    // numbers, then one column per text box.
                    case 2:
                        nNumberYRows = m_nLastDay - m_nFirstDay + 1;
                        if (m_nProductType == 0 || 3 == m_nProductType || 4 == m_nProductType)
                        {
                            if (m_bTextBelowDays)
                                nNumberXColumns = 2 + m_nNumberOfAdditionalColumns;
                            else
                                nNumberXColumns = 2;

                            if (m_bShowWeekNumbers)
                                nNumberXColumns++;
                        }
                        else if (1 == m_nProductType)
                        {
                            if (m_bTextBelowDays)
                                nNumberXColumns = 1 + m_nNumberOfAdditionalColumns;
                            else
                                nNumberXColumns = 1;
                        }
                        break;
                    // Layout 3 packs two weeks per grid row: 4 weeks give 2 rows and 5 or 6 give
                    // 3, then 3 × 2 + 2 = 8 rows with text or 3 + 1 = 4 without.
                    case 3:
                        nNumberXColumns = 14;
                        switch (nEndWeek - nStartWeek + 1)
                        {
                            case 4:
                                nNumberYRows = 2;
                                break;
                            case 5:
                            case 6:
                                nNumberYRows = 3;
                                break;
                        }

                        if (m_bTextBelowDays)
                            nNumberYRows = nNumberYRows * 2 + 2;    // je Zeile 2 Textzeilen + 1 weil 2 Spalten
                        else
                            nNumberYRows += 1;  // + 1 für Wochentage und Daten (1 Monat zwei Spalten).

                        break;
                }

                // nOffset is the index of the first text column in layout 2: 1 for product type 1,
                // otherwise 2, or 3 with week numbers; only those columns get the multiplied
                // width, for example 40 × 4 = 160.
                for (int ii = 0; ii < nNumberXColumns; ii++)
                {
                    ColumnDefinition objColumn = new ColumnDefinition();

                    int nOffset;
                    if (m_nProductType.Equals(1))
                        nOffset = 1;
                    else
                    {
                        nOffset = 2;
                        if (m_bShowWeekNumbers)
                            nOffset++;
                    }
                    if (2 == m_nLayout && m_bTextBelowDays && ii >= nOffset)
                        objColumn.Width = new GridLength(m_dColumnWidth * m_dColumn2WidthZusatz);
                    else
                        objColumn.Width = new GridLength(m_dColumnWidth);

                    // With day names hidden, layout 2 keeps its name column but collapses it to
                    // zero width, so the other column indices stay the same.
                    if (!m_bShowDayNames)
                        if (2 == m_nLayout && ii.Equals(m_bShowWeekNumbers ? 1 : 0))
                            objColumn.Width = new GridLength(0);

                    LayoutRoot.ColumnDefinitions.Add(objColumn);
                }

                for (int ii = 0; ii < nNumberYRows; ii++)
                {
                    RowDefinition objRow = new RowDefinition();
                    // Layout 0 with text rows and more than three grid rows gives the header row
                    // 1.5 times the base height, so 40 becomes 60.
                    double dHeight = m_dRowHeight;
                    if (ii.Equals(0) && m_bTextBelowDays && m_nLayout == 0 && nNumberYRows > 3)
                        dHeight += dHeight * 0.5;   // für Wochenzähler, aber nur falls nicht weniger als 3 Reihen (3 Wochen sind schon maximum).

                    // Hidden day names zero the header row in layouts 0, 1 and 3; layout 2 has no
                    // header row and is handled by the column rule above.
                    if (!m_bShowDayNames)
                    {
                        switch (m_nLayout)
                        {
                            case 0:
                                if (ii.Equals(0))
                                    dHeight = 0;
                                break;
                            case 1:
                                if (ii.Equals(0))
                                    dHeight = 0;
                                break;
                            case 2:
                                break;
                            case 3:
                                if (ii.Equals(0))
                                    dHeight = 0;
                                break;
                        }
                    }
                    else
                    {
                        // A separate header height replaces the base height in layout 0 and gets
                        // the same 1.5 factor when text rows are present.
                        if (m_nLayout.Equals(0) && m_bDayNames_SeparateRowHeight && ii.Equals(0))
                        {
                            dHeight = m_dDayNames_SeparateRowHeight;

                            if (m_bTextBelowDays && m_nLayout == 0 && nNumberYRows > 3)
                                dHeight += dHeight * 0.5;       // für Wochenzähler, aber nur falls nicht weniger als 3 Reihen (3 Wochen sind schon maximum).
                        }
                    }

                    objRow.Height = new GridLength(dHeight);
                    LayoutRoot.RowDefinitions.Add(objRow);
                }


                //**********************************************
                // Tage

                int nCount = 0;
                int nCurrentWeek = 0;
                // The resource name comes from the region name: lowercased, ü replaced by ue and
                // hyphens by underscores, prefixed with ferien_ and suffixed .ics, inside the
                // assembly's ferien folder; "Baden-Württemberg" becomes
                // ferien_baden_wuerttemberg.ics.
                if (m_bSchoolHolidays)
                {
                    string strFolder = "ferien";

                    string strFerienFilenname = m_strSchoolHolidaysCountry.ToLower();
                    strFerienFilenname = strFerienFilenname.Replace("ü", "ue");
                    strFerienFilenname = strFerienFilenname.Replace("-", "_");

                    string strFileNameFerien = "ferien_" + strFerienFilenname + ".ics";

                    System.Windows.Resources.StreamResourceInfo theFile =
                    Application.GetResourceStream(new Uri("/Designer;component/" + strFolder + "/" + strFileNameFerien, UriKind.Relative));
                    if (theFile != null)
                    {
                        // The collection is reloaded on every SetDates call while school holidays
                        // are on, so a change of region takes effect on the next rebuild.
                        m_CalendarCollection = Ical.Net.CalendarCollection.Load(theFile.Stream);
                    }
                }

                // nCount is the 0-based slot for ArrayDays and ArrayTexts and rises by one per
                // rendered day, so for days 16–31 slot 0 is day 16.
                for (int nDay = m_nFirstDay; nDay <= m_nLastDay; nDay++)
                {

                    DateTime theDate = new DateTime(2014, 1, 1);
                    if (m_nProductType != 4)
                        theDate = new DateTime(nYear, nMonth, nDay);

                    else
                    {
                        // Type 4 finds the date by scanning the year for the first day whose
                        // first-day-rule week equals nMonth and whose weekday matches the slot, 1
                        // = Monday to 7 = Sunday; the flag resets for every day so only a real
                        // match breaks both loops.
                        int nWeekKW = 0;
                        bool bDayFound = false;
                        for (int iMonth = 1; iMonth <= 12; iMonth++)
                        {
                            int nMax = theCal.GetDaysInMonth(nYear, iMonth);

                            for (int iDay = 1; iDay <= nMax; iDay++)
                            {
                                bDayFound = false;
                                DateTime CurDate = new DateTime(nYear, iMonth, iDay);
                                nWeekKW = theCal.GetWeekOfYear(CurDate, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Monday);

                                // For type 4, nMonth holds the requested week number.
                                if (nWeekKW.Equals(nMonth))
                                {
                                    DayOfWeek dowCurrent = theCal.GetDayOfWeek(CurDate);
                                    if (dowCurrent.Equals(DayOfWeek.Monday) && nDay.Equals(1))
                                        bDayFound = true;
                                    else
                                    {
                                        dowCurrent = theCal.GetDayOfWeek(CurDate);
                                        if (dowCurrent.Equals(DayOfWeek.Tuesday) && nDay.Equals(2))
                                            bDayFound = true;
                                        else
                                        {
                                            dowCurrent = theCal.GetDayOfWeek(CurDate);
                                            if (dowCurrent.Equals(DayOfWeek.Wednesday) && nDay.Equals(3))
                                                bDayFound = true;
                                            else
                                            {
                                                dowCurrent = theCal.GetDayOfWeek(CurDate);
                                                if (dowCurrent.Equals(DayOfWeek.Thursday) && nDay.Equals(4))
                                                    bDayFound = true;
                                                else
                                                {
                                                    dowCurrent = theCal.GetDayOfWeek(CurDate);
                                                    if (dowCurrent.Equals(DayOfWeek.Friday) && nDay.Equals(5))
                                                        bDayFound = true;
                                                    else
                                                    {
                                                        dowCurrent = theCal.GetDayOfWeek(CurDate);
                                                        if (dowCurrent.Equals(DayOfWeek.Saturday) && nDay.Equals(6))
                                                            bDayFound = true;
                                                        else
                                                        {
                                                            dowCurrent = theCal.GetDayOfWeek(CurDate);
                                                            if (dowCurrent.Equals(DayOfWeek.Sunday) && nDay.Equals(7))
                                                                bDayFound = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (bDayFound)
                                    {
                                        theDate = CurDate;
                                        break;
                                    }
                                }
                            }
                            if (bDayFound)
                                break;
                        }

                        // Slots of a week that crosses the year boundary are not found inside
                        // nYear. For week 1 the search moves to the previous December; for the
                        // year's last week it moves to the next January and matches the weekday.
                        if (!bDayFound)
                        {
                            int nNumberOfWeeks = GetNumberOfWeeks(nYear);
                            if (nMonth.Equals(1))
                            {

                                int nNumberOfDaysMonth = 31;
                                // nLastWeek is December 31's week under the first-four-day rule;
                                // counting December days with that week in order maps slot 1 to
                                // the first of them, so if the 31st is a Wednesday, slots 1–3
                                // become the 29th to the 31st.
                                DateTime DTLast = new DateTime(nYear - 1, 12, 31);
                                int nLastWeek = theCal.GetWeekOfYear(DTLast, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                                int nNumberWeeks = 0;

                                for (int ii = 1; ii <= nNumberOfDaysMonth; ii++)
                                {
                                    DateTime theDT = new DateTime(nYear - 1, 12, ii);
                                    if (theCal.GetWeekOfYear(theDT, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday).Equals(nLastWeek))
                                    {
                                        nNumberWeeks++;
                                        if (nNumberWeeks.Equals(nDay))
                                        {
                                            theDate = theDT;
                                            bDayFound = true;
                                            break;
                                        }
                                    }
                                }

                            }
                            else if (nMonth.Equals(nNumberOfWeeks))
                            {


                                int nNumberOfDaysMonth_2 = theCal.GetDaysInMonth(nYear + 1, 11);

                                for (int ii = 1; ii <= nNumberOfDaysMonth_2; ii++)
                                {
                                    DateTime theDT = new DateTime(nYear + 1, 1, ii);
                                    // Only January days in week 1 under the first-day rule are
                                    // candidates, and their weekday number, 1 = Monday to 7 =
                                    // Sunday, must equal the slot.
                                    if (theCal.GetWeekOfYear(theDT, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Monday).Equals(1))
                                    {
                                        int nDayOfWeek = 0;
                                        switch (theCal.GetDayOfWeek(theDT))
                                        {
                                            case DayOfWeek.Monday:
                                                nDayOfWeek = 1;
                                                break;
                                            case DayOfWeek.Tuesday:
                                                nDayOfWeek = 2;
                                                break;
                                            case DayOfWeek.Wednesday:
                                                nDayOfWeek = 3;
                                                break;
                                            case DayOfWeek.Thursday:
                                                nDayOfWeek = 4;
                                                break;
                                            case DayOfWeek.Friday:
                                                nDayOfWeek = 5;
                                                break;
                                            case DayOfWeek.Saturday:
                                                nDayOfWeek = 6;
                                                break;
                                            case DayOfWeek.Sunday:
                                                nDayOfWeek = 7;
                                                break;
                                        }
                                        if (nDayOfWeek.Equals(nDay))
                                        {
                                            theDate = theDT;
                                            bDayFound = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // When no date matches, a message is shown and rendering continues with
                        // theDate unchanged.
                        if (!bDayFound)
                        {

                            MessageBox.Show("Fehler: !bDayFound");
                        }

                    }

                    // Each pass resets the computed kind and the scratch holiday text, so weekend
                    // and holiday marks are rebuilt from scratch while customer kinds and explicit
                    // colours persist in the record.
                    DayData theDayData = (DayData)ArrayDays.GetValue(nCount);
                    theDayData.m_nDayKind = 0;
                    m_strHolidayText = "";
                    TextBlock theText = new TextBlock();
                    // Every pass creates new TextBlocks, so this handler is attached to fresh
                    // objects and the old ones leave with the cleared grid.
                    theText.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(theText_MouseLeftButtonDown);
                    // A font size WPF rejects, such as a negative value, throws here and is
                    // reported; the text then keeps its default size.
                    try
                    {
                        theText.FontSize = m_dFontSizeWorkingDays;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("theText.FontSize: " + ex.Message);
                    }
                    theText.FontWeight = m_bBoldWorkingDays ? FontWeights.Bold : FontWeights.Normal;
                    theText.FontFamily = new FontFamily(m_strFontFamilyWorkingDays);

                    theText.Foreground = new SolidColorBrush(m_colorWorkingDays);

                    theText.HorizontalAlignment = HorizontalAlignment.Center;
                    theText.VerticalAlignment = VerticalAlignment.Center;


                    // Monday-first column index 0–6; Saturday and Sunday also become kind 1 when
                    // the matching flag is set.
                    int nColumn = 0;  // 0=Montag...
                    switch (theDate.DayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            nColumn = 0;
                            break;
                        case DayOfWeek.Tuesday:
                            nColumn = 1;
                            break;
                        case DayOfWeek.Wednesday:
                            nColumn = 2;
                            break;
                        case DayOfWeek.Thursday:
                            nColumn = 3;
                            break;
                        case DayOfWeek.Friday:
                            nColumn = 4;
                            break;
                        case DayOfWeek.Saturday:
                            nColumn = 5;
                            if (m_bSaturdaysAsFreedays)
                                theDayData.m_nDayKind = 1;
                            break;
                        case DayOfWeek.Sunday:
                            nColumn = 6;
                            if (m_bSundaysAsFreedays)
                                theDayData.m_nDayKind = 1;
                            break;
                    }

                    // Colour precedence: an explicit day colour wins; otherwise the kind, possibly
                    // replaced by the customer kind, picks the colour.
                    if (theDayData.m_Color != Colors.Transparent)
                    {
                        theText.Foreground = new SolidColorBrush(theDayData.m_Color);
                    }
                    else
                    {
                        // A customer kind other than 100 always replaces the computed kind here,
                        // including a weekend mark.
                        if (theDayData.m_nDayKindCustomer != 100 && !theDayData.m_nDayKind.Equals(theDayData.m_nDayKindCustomer))
                            theDayData.m_nDayKind = theDayData.m_nDayKindCustomer;

                        switch (theDayData.m_nDayKind)
                        {
                            case 0:
                                theText.Foreground = new SolidColorBrush(m_colorWorkingDays);
                                break;
                            case 1:
                                theText.Foreground = new SolidColorBrush(m_colorFreeDays);
                                break;
                            case 2:
                                theText.Foreground = new SolidColorBrush(m_colorSpecialDays);
                                break;
                            case 3:
                                theText.Foreground = new SolidColorBrush(m_colorSchoolHolidays);
                                break;
                        }
                    }

                    // The row is the week offset from the first rendered week: start week 10 and a
                    // date in week 12 give row 3; type 4 always uses row 1.
                    int nWeekNr = 1;
                    int nRow = 1;

                    if (m_nProductType.Equals(4))
                    {
                        nRow = 1;

                    }
                    else
                    {
                        // The first-day rule keeps rows consistent with nStartWeek and nEndWeek,
                        // which use the same rule.
                        nWeekNr = theCal.GetWeekOfYear(theDate, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                        nRow = nWeekNr - nStartWeek + 1;
                    }

                    // Two-digit text, so 7 becomes "07"; the same text is stored in m_strDay and
                    // used to match clicks back to a record.
                    theText.Text = theDate.Day.ToString();
                    if (theDate.Day < 10)
                        theText.Text = "0" + theDate.Day.ToString();

                    LayoutRoot.Children.Add(theText);
                    // The record now describes the real date; theText_MouseLeftButtonDown and
                    // SetDayKind rely on m_strDay.
                    theDayData.m_nNumber = theDate.Day;
                    theDayData.m_strDay = theText.Text;
                    // The month name includes a trailing space.
                    theDayData.m_strMonth = GetMonthName(theDate.Month);

                    // Layout 2 with text gets one box per text column: the column count minus the
                    // leading week, name and number columns, for example 4 − 3 = 1 with week
                    // numbers and one extra column. Every other case uses just the first box.
                    int nLoopMax = 1;
                    if (m_nLayout.Equals(2) && this.m_bTextBelowDays)
                    {
                        int nOffset1;
                        if (m_nProductType.Equals(1))
                            nOffset1 = 1;
                        else
                        {
                            if (!m_bShowWeekNumbers)
                                nOffset1 = 2;
                            else
                                nOffset1 = 3;
                        }
                        nLoopMax = nNumberXColumns - nOffset1;
                    }

                    for (int elColTB = 0; elColTB < nLoopMax; elColTB++)
                    {
                        // The same box object is used for this slot and column on every pass,
                        // which is what keeps its text.
                        TextBox theRTB = (TextBox)ArrayTexts.GetValue(nCount, elColTB);
                        if (m_bTextBelowDays)
                        {
                            if (2 == m_nLayout)
                            {
                                // Leaves 4 units on each side of the widened column: 40 × 4 − 8 =
                                // 152.
                                theRTB.Width = m_dColumnWidth * m_dColumn2WidthZusatz - 8;
                                theRTB.VerticalAlignment = VerticalAlignment.Center;
                                theRTB.Margin = new Thickness(4, 0, 4, 0);
                            }
                            else
                            {
                                theRTB.Width = m_dColumnWidth;
                                theRTB.Margin = new Thickness(0, 0, 0, 0);
                                // Other layouts top-align the box so its text starts at the top of
                                // its row.
                                theRTB.VerticalAlignment = VerticalAlignment.Top;
                            }
                            // A transparent 2-unit border keeps the box size fixed when hover
                            // later recolours the border.
                            theRTB.BorderThickness = new Thickness(2);
                            theRTB.BorderBrush = new SolidColorBrush(Colors.Transparent);
                            try
                            {
                                theRTB.FontSize = m_dFontSizeTextBelowDays;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("theRTB.FontSize: " + ex.Message);
                            }
                            theRTB.FontFamily = new FontFamily(m_strFontFamilyWorkingDays);
                            // The text colour follows the same precedence as the day number unless
                            // a separate text colour is chosen.
                            if (m_bTextBelowDays_FontColorSeparate)
                            {
                                theRTB.Foreground = new SolidColorBrush(m_colorTextBelowDays_FontColorSeparate);
                            }
                            else
                            {
                                if (theDayData.m_Color != Colors.Transparent)
                                {
                                    theRTB.Foreground = new SolidColorBrush(theDayData.m_Color);
                                }
                                else
                                {
                                    switch (theDayData.m_nDayKind)
                                    {
                                        case 0:
                                            theRTB.Foreground = new SolidColorBrush(m_colorWorkingDays);
                                            break;
                                        case 1:
                                            theRTB.Foreground = new SolidColorBrush(m_colorFreeDays);
                                            break;
                                        case 2:
                                            theRTB.Foreground = new SolidColorBrush(m_colorSpecialDays);
                                            break;
                                        case 3:
                                            theRTB.Foreground = new SolidColorBrush(m_colorSchoolHolidays);
                                            break;
                                    }
                                }
                            }
                            if (2 == m_nLayout)
                                theRTB.TextAlignment = TextAlignment.Left;
                            else
                                theRTB.TextAlignment = TextAlignment.Center;
                            // Return keys are accepted so multi-line notes and the line-broken
                            // holiday labels fit.
                            theRTB.AcceptsReturn = true;

                            // The box must be re-added on every pass because clearing the grid
                            // removed it; its grid cell is set further down per layout.
                            LayoutRoot.Children.Add(theRTB);
                            // Outside layout 2 the scale grows from the top centre; layout 2
                            // resets to identity so a scale from an earlier pass does not stay on
                            // a reused box.
                            if (!m_nLayout.Equals(2))
                            {
                                theRTB.RenderTransformOrigin = new System.Windows.Point(0.5, 0);
                                theRTB.RenderTransform = new ScaleTransform(m_dTextBelowDays_Scale, m_dTextBelowDays_Scale);
                            }
                            else
                            {
                                theRTB.RenderTransformOrigin = new System.Windows.Point(0, 0);
                                theRTB.RenderTransform = new ScaleTransform(1, 1);
                            }
                            // Forces an immediate measure so the box has current sizes before the
                            // animation and the later row measuring.
                            theRTB.UpdateLayout();

                            // Fades each box in from transparent over two seconds with an orange
                            // border, each box on its own storyboard started at once.
                            if (m_bAnimationTextsBelowDays)
                            {
                                theRTB.BorderBrush = new SolidColorBrush(Colors.Orange);
                                DoubleAnimation theAnim = new DoubleAnimation();
                                theAnim.From = 0;
                                theAnim.To = 1;
                                theAnim.Duration = new Duration(TimeSpan.FromSeconds(2));
                                System.Windows.Media.Animation.Storyboard.SetTarget(theAnim, theRTB);
                                System.Windows.Media.Animation.Storyboard.SetTargetProperty(theAnim, new PropertyPath("Opacity"));

                                System.Windows.Media.Animation.Storyboard theStoryboard = new System.Windows.Media.Animation.Storyboard()
                                {
                                    Children = {
                                    theAnim
                                    }
                                };

                                theStoryboard.Begin();
                            }
                        }

                        // Removes any text equal to an automatic public-holiday label, in one-line
                        // and line-broken forms, or containing a school-holiday term, so labels
                        // from a previous date or region do not survive; other user text stays.
                        // The holiday passes below then write fresh labels into empty boxes.
                        if (!String.IsNullOrEmpty(theRTB.Text))
                        {
                            if (theRTB.Text.Equals("Neujahr") ||
                                theRTB.Text.Equals("Hl. Drei Könige") ||
                                theRTB.Text.Equals("Frauentag") ||
                                theRTB.Text.Equals("Tag der Befreiung") ||
                                theRTB.Text.Equals("Karfreitag") ||
                                theRTB.Text.Equals("Ostersonntag") ||
                                theRTB.Text.Equals("Ostermontag") ||
                                theRTB.Text.Equals("Maifeiertag") ||
                                theRTB.Text.Equals("Chr. Himmelfahrt") ||
                                theRTB.Text.Equals("Pfingstsonntag") ||
                                theRTB.Text.Equals("Pfingstmontag") ||
                                theRTB.Text.Equals("Fronleichnam") ||
                                theRTB.Text.Equals("Mariä Himmelfahrt") ||
                                theRTB.Text.Equals("Tag der dt. Einheit") ||
                                theRTB.Text.Equals("Weltkindertag") ||
                                theRTB.Text.Equals("Reformationstag") ||
                                theRTB.Text.Equals("Allerheiligen") ||
                                theRTB.Text.Equals("Buß-u.Bettag") ||
                                theRTB.Text.Equals("Weihnachten") ||

                                theRTB.Text.Equals("Berchtolds\ntag") ||
                                theRTB.Text.Equals("Berchtoldstag") ||
                                theRTB.Text.Equals("Tag\nder\nArbeit") ||
                                theRTB.Text.Equals("Tag der Arbeit") ||
                                theRTB.Text.Equals("Auf\nfahrt") ||
                                theRTB.Text.Equals("Auffahrt") ||
                                theRTB.Text.Equals("Bundes\nfeier") ||
                                theRTB.Text.Equals("Bundesfeier") ||
                                theRTB.Text.Equals("Stephans\ntag") ||
                                theRTB.Text.Equals("Stephanstag") ||
                                theRTB.Text.Equals("Mariä\nEmpfängnis") ||
                                theRTB.Text.Equals("Mariä Empfängnis") ||
                                theRTB.Text.Equals("St.\nJosef") ||
                                theRTB.Text.Equals("St.Josef") ||
                                theRTB.Text.Equals("Staats\nfeiertag") ||
                                theRTB.Text.Equals("Staatsfeiertag") ||
                                theRTB.Text.Equals("St.\nFlorian") ||
                                theRTB.Text.Equals("St.Florian") ||
                                theRTB.Text.Equals("St.\nRupert") ||
                                theRTB.Text.Equals("St.Rupert") ||
                                theRTB.Text.Equals("Kärntner\nVolksabstimmung") ||
                                theRTB.Text.Equals("National\nfeiertag") ||
                                theRTB.Text.Equals("Nationalfeiertag") ||
                                theRTB.Text.Equals("St.\nMartin") ||
                                theRTB.Text.Equals("St.Martin") ||
                                theRTB.Text.Equals("St.\nLeopold") ||
                                theRTB.Text.Equals("St.Leopold") ||
                                theRTB.Text.Equals("Stefani\ntag") ||
                                theRTB.Text.Equals("Stefanitag") ||

                                theRTB.Text.Equals("Neu\njahr") ||
                                theRTB.Text.Equals("Hl.\nDrei\nKönige") ||
                                theRTB.Text.Equals("Frauen\ntag") ||
                                theRTB.Text.Equals("Tag der\nBefreiung") ||
                                theRTB.Text.Equals("Kar\nfrei\ntag") ||
                                theRTB.Text.Equals("Oster\nsonntag") ||
                                theRTB.Text.Equals("Oster\nmontag") ||
                                theRTB.Text.Equals("Mai\nfeier\ntag") ||
                                theRTB.Text.Equals("Chr.\nHimmel\nfahrt") ||
                                theRTB.Text.Equals("Pfingst\nsonntag") ||
                                theRTB.Text.Equals("Pfingst\nmontag") ||
                                theRTB.Text.Equals("Fron\nleich\nnam") ||
                                theRTB.Text.Equals("Mariä\nHimmel\nfahrt") ||
                                theRTB.Text.Equals("Welt\nkinder\ntag") ||
                                theRTB.Text.Equals("Tag\nder dt.\nEinheit") ||
                                theRTB.Text.Equals("Refor\nmations\ntag") ||
                                theRTB.Text.Equals("Aller\nheiligen") ||
                                theRTB.Text.Equals("Buß-u.\nBettag") ||
                                theRTB.Text.Equals("Weih\nnachten") ||

                                theRTB.Text.Contains("Winterferien") ||
                                theRTB.Text.Contains("Osterferien") ||
                                theRTB.Text.Contains("Pfingstferien") ||
                                theRTB.Text.Contains("Sommerferien") ||
                                theRTB.Text.Contains("Herbstferien") ||
                                theRTB.Text.Contains("Weihnachtsferien"))
                            {
                                theRTB.Text = "";
                            }
                        }

                        // Only the first text column is checked, and the checker chosen by
                        // m_strPublicHolidaysStaat writes its label into m_strHolidayText as a
                        // side effect.
                        if (m_bPublicHolidays && elColTB.Equals(0))
                        {
                            bool bPublicHoliday = false;
                            if (m_strPublicHolidaysStaat.Equals("Deutschland"))
                            {
                                // The checks receive the resolved date, so type 4 slots that fall
                                // across a year boundary are checked with their real year.
                                if (IsDayPublicHolidayDeutschland(theDate.Year, theDate.Month, theDate.Day))
                                    bPublicHoliday = true;
                            }
                            else if (m_strPublicHolidaysStaat.Equals("Schweiz"))
                            {
                                if (IsDayPublicHolidaySchweiz(theDate.Year, theDate.Month, theDate.Day))
                                    bPublicHoliday = true;
                            }
                            else if (m_strPublicHolidaysStaat.Equals("Österreich"))
                            {
                                if (IsDayPublicHolidayAu(theDate.Year, theDate.Month, theDate.Day))
                                    bPublicHoliday = true;
                            }

                            if (bPublicHoliday)
                            {
                                // A holiday makes the day kind 1 unless a customer kind other than
                                // 100 says otherwise; only when the result stays 1 are the number
                                // and box recoloured and the label written.
                                theDayData.m_nDayKind = 1;
                                if (theDayData.m_nDayKindCustomer != 100 && !theDayData.m_nDayKind.Equals(theDayData.m_nDayKindCustomer))
                                    theDayData.m_nDayKind = theDayData.m_nDayKindCustomer;

                                if (theDayData.m_nDayKind.Equals(1))
                                {
                                    theText.Foreground = new SolidColorBrush(m_colorFreeDays);
                                    // Existing text is never overwritten, so a user note stays in
                                    // place and the label is dropped.
                                    if (theRTB.Text.Length < 1)
                                    {
                                        theRTB.Text = m_strHolidayText;
                                    }
                                    if (!this.m_bTextBelowDays_FontColorSeparate)
                                        theRTB.Foreground = new SolidColorBrush(m_colorFreeDays);
                                }
                                else
                                {
                                    // bereits von Kunde gesetzt, was wichtiger ist.
                                }
                            }
                        }

                        // A school holiday fills an empty first box with the text
                        // IsDaySchoolHoliday just produced, which is empty for days inside a
                        // break.
                        if (m_bSchoolHolidays && elColTB.Equals(0)) // Schulferien in erste Zeile.
                        {
                            if (IsDaySchoolHoliday(theDate.Year, theDate.Month, theDate.Day))
                            {
                                if (theRTB.Text.Length < 1)
                                {
                                    theRTB.Text = m_strHolidayText;
                                }

                                // Public holidays take priority: a day already of kind 1 keeps
                                // that kind and its colour.
                                if (!theDayData.m_nDayKind.Equals(1))
                                {
                                    theDayData.m_nDayKind = 3;
                                    if (theDayData.m_nDayKindCustomer != 100 && !theDayData.m_nDayKind.Equals(theDayData.m_nDayKindCustomer))
                                        theDayData.m_nDayKind = theDayData.m_nDayKindCustomer;

                                    // An explicit day colour blocks the recolouring, and so does a
                                    // customer kind other than 3.
                                    if (theDayData.m_Color.Equals(Colors.Transparent) && theDayData.m_nDayKind.Equals(3))
                                    {
                                        theText.Foreground = new SolidColorBrush(m_colorSchoolHolidays);
                                        if (!m_bTextBelowDays_FontColorSeparate)
                                            theRTB.Foreground = new SolidColorBrush(m_colorSchoolHolidays);
                                    }
                                }
                            }
                        }


                        // Layout 0 with text puts numbers on odd rows and texts directly below:
                        // nRow 2 gives number row 3 and text row 4; without text the number row is
                        // nRow.
                        if (m_nLayout == 0)
                        {
                            if (m_bTextBelowDays)
                            {
                                // The text box column shifts with the day number when week numbers
                                // sit on the left.
                                Grid.SetColumn(theRTB, (m_bShowWeekNumbers && m_strWeekNumbersPosition.Equals("left")) ? nColumn + 1 : nColumn);
                                Grid.SetRow(theRTB, (nRow * 2));
                            }
                            if (m_bShowWeekNumbers && m_strWeekNumbersPosition.Equals("left"))
                                Grid.SetColumn(theText, nColumn + 1);
                            else
                                Grid.SetColumn(theText, nColumn);

                            if (m_bTextBelowDays)
                                Grid.SetRow(theText, (nRow * 2) - 1);
                            else
                                Grid.SetRow(theText, nRow);

                            // A week label is added on the first rendered day of each new
                            // first-day-rule week, but the number shown is recomputed with the
                            // first-four-day rule, so a week at the start of the year can show the
                            // previous year's last week number. Type 4 never gets week labels.
                            if (!m_nProductType.Equals(4) && nWeekNr != nCurrentWeek && m_bShowWeekNumbers)
                            {
                                nCurrentWeek = nWeekNr;
                                nWeekNr = theCal.GetWeekOfYear(theDate, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

                                TextBlock theWeek = new TextBlock();
                                theWeek.Text = nWeekNr.ToString();
                                if (nWeekNr < 10)
                                    theWeek.Text = "0" + nWeekNr.ToString();

                                try
                                {
                                    theWeek.FontSize = m_dFontSizeWeekNumbers;
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("theWeek.FontSize: " + ex.Message);
                                }
                                theWeek.FontWeight = m_bBoldWeekNumbers ? FontWeights.Bold : FontWeights.Normal;
                                theWeek.FontFamily = new FontFamily(m_strFontFamilyWeekNumbers);

                                theWeek.Foreground = new SolidColorBrush(m_colorWeekNumbers);

                                theWeek.HorizontalAlignment = HorizontalAlignment.Center;
                                theWeek.VerticalAlignment = VerticalAlignment.Center;

                                LayoutRoot.Children.Add(theWeek);
                                if (m_bShowWeekNumbers && m_strWeekNumbersPosition.Equals("left"))
                                    Grid.SetColumn(theWeek, 0);
                                else
                                    Grid.SetColumn(theWeek, 7);

                                if (m_bTextBelowDays)
                                    Grid.SetRow(theWeek, (nRow * 2) - 1);
                                else
                                    Grid.SetRow(theWeek, nRow);
                            }
                        }
                        else if (m_nLayout == 1)
                        {
                            // Layout 1 places numbers in row 1 (row 0 for product type 1), week
                            // labels in row 2, and texts in row 2, or row 3 when the week row
                            // exists.
                            int nStartRow = 1;

                            if (m_nProductType.Equals(1))
                                nStartRow = 0;

                            // In layout 1 the slot index is the column, so slot 0 is the leftmost
                            // day.
                            Grid.SetColumn(theText, nCount);
                            Grid.SetRow(theText, nStartRow);

                            if (m_bTextBelowDays)
                            {
                                Grid.SetColumn(theRTB, nCount);
                                // With week numbers the week labels take row 2, which pushes the
                                // texts to row 3.
                                if (!m_bShowWeekNumbers)
                                    Grid.SetRow(theRTB, 2);
                                else
                                    Grid.SetRow(theRTB, 3);
                            }

                            // Each week's label goes in the week row under its first rendered day.
                            if (!m_nProductType.Equals(4) && nWeekNr != nCurrentWeek && m_bShowWeekNumbers)
                            {
                                nCurrentWeek = nWeekNr;
                                nWeekNr = theCal.GetWeekOfYear(theDate, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

                                TextBlock theWeek = new TextBlock();
                                theWeek.Text = nWeekNr.ToString();
                                if (nWeekNr < 10)
                                    theWeek.Text = "0" + nWeekNr.ToString();
                                theWeek.FontSize = m_dFontSizeWeekNumbers;
                                theWeek.FontWeight = m_bBoldWeekNumbers ? FontWeights.Bold : FontWeights.Normal;
                                theWeek.FontFamily = new FontFamily(m_strFontFamilyWeekNumbers);

                                theWeek.Foreground = new SolidColorBrush(m_colorWeekNumbers);

                                theWeek.HorizontalAlignment = HorizontalAlignment.Center;
                                theWeek.VerticalAlignment = VerticalAlignment.Center;

                                LayoutRoot.Children.Add(theWeek);
                                Grid.SetColumn(theWeek, nCount);
                                Grid.SetRow(theWeek, 2);
                            }
                        }
                        else if (m_nLayout == 2)
                        {

                            // Layout 2 places numbers in column 1, or 2 with week numbers, or 0
                            // for product type 1; week labels sit in column 0 of the week's first
                            // day.
                            int nStartColumn = 1;

                            if (m_bShowWeekNumbers)
                                nStartColumn += 1;
                            if (m_nProductType.Equals(1))
                                nStartColumn = 0;


                            Grid.SetColumn(theText, nStartColumn);
                            Grid.SetRow(theText, nCount);

                            int nColumnMin_For_TextBelowDays;
                            if (m_nProductType.Equals(1))
                                nColumnMin_For_TextBelowDays = 1;
                            else
                            {
                                nColumnMin_For_TextBelowDays = 2;
                                if (m_bShowWeekNumbers)
                                    nColumnMin_For_TextBelowDays++;
                            }

                            if (m_bTextBelowDays)
                            {
                                // Text column elColTB starts right after the number column, so
                                // with week numbers on the first text box lands in column 3.
                                Grid.SetColumn(theRTB, nColumnMin_For_TextBelowDays + elColTB);
                                Grid.SetRow(theRTB, nCount);
                            }

                            if (!m_nProductType.Equals(4) && nWeekNr != nCurrentWeek && m_bShowWeekNumbers)
                            {
                                nCurrentWeek = nWeekNr;
                                nWeekNr = theCal.GetWeekOfYear(theDate, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

                                TextBlock theWeek = new TextBlock();
                                theWeek.Text = nWeekNr.ToString();
                                if (nWeekNr < 10)
                                    theWeek.Text = "0" + nWeekNr.ToString();
                                theWeek.FontSize = m_dFontSizeWeekNumbers;
                                theWeek.FontWeight = m_bBoldWeekNumbers ? FontWeights.Bold : FontWeights.Normal;
                                theWeek.FontFamily = new FontFamily(m_strFontFamilyWeekNumbers);

                                theWeek.Foreground = new SolidColorBrush(m_colorWeekNumbers);

                                theWeek.HorizontalAlignment = HorizontalAlignment.Center;
                                theWeek.VerticalAlignment = VerticalAlignment.Center;

                                LayoutRoot.Children.Add(theWeek);
                                Grid.SetColumn(theWeek, 0);
                                Grid.SetRow(theWeek, nCount);
                            }
                        }
                        else if (m_nLayout == 3)
                        {

                            // Layout 3: each pair of weeks shares one grid row; nRow 3 and 4 give
                            // pair 2, so numbers go to row 4 and texts to row 5 with text on, or
                            // row 2 without.
                            int nX = nColumn;

                            // Odd week offsets (1, 3, 5) use columns 0–6 and even ones columns
                            // 7–13.
                            if (nRow % 2 == 0)
                                nX += 7;

                            int nRowMultR2 = 0;
                            switch (nRow)
                            {
                                case 1:
                                case 2:
                                    nRowMultR2 = 1;
                                    break;
                                case 3:
                                case 4:
                                    nRowMultR2 = 2;
                                    break;
                                case 5:
                                case 6:
                                    nRowMultR2 = 3;
                                    break;
                            }

                            if (m_bTextBelowDays)
                            {
                                Grid.SetColumn(theRTB, nX);
                                Grid.SetRow(theRTB, (nRowMultR2 * 2 + 1));
                            }

                            Grid.SetColumn(theText, nX);
                            if (m_bTextBelowDays)
                                Grid.SetRow(theText, nRowMultR2 * 2);
                            else
                                Grid.SetRow(theText, nRowMultR2);

                        }
                    }
                    nCount++;
                }


                // Measures the text row after every box has its final text and font.
                SetRowHeightZusatzTexteAuto();


                // Only product types 0, 3 and 4 get headers from this call.
                if (m_nProductType == 0 || 3 == m_nProductType || 4 == m_nProductType)
                {
                    if (m_bShowDayNames)
                        this.SetDayNamesFont(nYear, nMonth);
                }

                // Layout must be current before the lines are added, since SetLinesH and SetLinesV
                // size their lines from LayoutRoot.ActualWidth and ActualHeight.
                this.UpdateLayout();

                if (m_bShowLinesH)
                    SetLinesH();
                if (m_bShowLinesV)
                    SetLinesV();

                // A second layout pass sizes the newly added lines before the text guard is
                // lifted.
                this.UpdateLayout();
                m_bUpdateControls = true;


            }
            catch (Exception ex)
            {
                MessageBox.Show("SetDates:  " + ex.Message);
            }
        }

        /// <summary>
        /// Marks a click and copies the first record whose m_strDay equals the clicked text into
        /// m_ActiveDay; the colour is not copied, and since the match is by text, the first slot
        /// holding that text wins.
        /// </summary>
        private void theText_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            m_bDayClicked = true;
            TextBlock theTB = (TextBlock)sender;
            foreach (DayData theDayData in ArrayDays)
            {
                if (theDayData.m_strDay.Equals(theTB.Text))
                {
                    m_ActiveDay.m_nNumber = theDayData.m_nNumber;
                    m_ActiveDay.m_strDay = theDayData.m_strDay;
                    m_ActiveDay.m_strMonth = theDayData.m_strMonth;
                    m_ActiveDay.m_nDayKind = theDayData.m_nDayKind;
                    break;
                }
            }
        }

        /// <summary>
        /// nDay is a 0-based slot index, unlike the 1-based values parsed by the Set…DaysDates
        /// methods. For product type 3, slots 15 and above fold down by 15, so 20 becomes 5. An
        /// index outside 0–30 throws and is reported. The colour shows on the next SetDates.
        /// </summary>
        public void SetDayColor(int nDay, Color theColor)
        {
            try
            {
                if (m_nProductType.Equals(3) && nDay >= 15)
                    nDay -= 15;
                DayData theDayData = (DayData)ArrayDays.GetValue(nDay);
                theDayData.m_Color = theColor;
            }
            catch (Exception ex)
            {
                MessageBox.Show("SetDayColor:  " + ex.Message);
            }
        }

        /// <summary>
        /// Same slot mapping as SetDayColor; returns Transparent on error, which callers cannot
        /// tell apart from no colour.
        /// </summary>
        public Color GetDayColor(int nDay)
        {
            Color theColor = Colors.Transparent;
            try
            {
                if (m_nProductType.Equals(3) && nDay >= 15)
                    nDay -= 15;
                DayData theDayData = (DayData)ArrayDays.GetValue(nDay);
                theColor = theDayData.m_Color;
            }
            catch (Exception ex)
            {
                MessageBox.Show("GetDayColor:  " + ex.Message);
            }
            return theColor;
        }

        /// <summary>
        /// Applies the kind to the record matching the clicked day's text and stores it as customer
        /// kind too, so later rebuilds keep it.
        /// </summary>
        public void SetDayKind(byte nDayKind)
        {
            if (!m_bShow)
                return;

            try
            {
                foreach (DayData theDayData in ArrayDays)
                {
                    if (theDayData.m_strDay.Equals(m_ActiveDay.m_strDay))
                    {
                        theDayData.m_nDayKind = theDayData.m_nDayKindCustomer = nDayKind;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("SetDayKind:  " + ex.Message);
            }
        }

        /// <summary>
        /// Sets computed and customer kind for a 0-based slot with the type 3 fold; the change
        /// shows after the next SetDates.
        /// </summary>
        public void SetDayKindOfDay(int nDay, byte nDayKind)
        {
            try
            {
                if (m_nProductType.Equals(3) && nDay >= 15)
                    nDay -= 15;
                DayData theDayData = (DayData)ArrayDays.GetValue(nDay);
                theDayData.m_nDayKind = theDayData.m_nDayKindCustomer = nDayKind;
            }
            catch (Exception ex)
            {
                MessageBox.Show("SetDayKindOfDay:  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns 100, the no-override marker, both when no customer kind is set and on error.
        /// </summary>
        public byte GetDayKindCustomer(int nDay)
        {
            byte nDayKind = 100;
            try
            {
                if (m_nProductType.Equals(3) && nDay >= 15)
                    nDay -= 15;
                DayData theDayData = (DayData)ArrayDays.GetValue(nDay);
                nDayKind = theDayData.m_nDayKindCustomer;
            }
            catch (Exception ex)
            {
                MessageBox.Show("GetDayKindCustomer:  " + ex.Message);
            }
            return nDayKind;
        }

        /// <summary>
        /// Returns 0, the working-day kind, on error.
        /// </summary>
        public byte GetDayKind(int nDay)
        {
            byte nDayKind = 0;
            try
            {
                if (m_nProductType.Equals(3) && nDay >= 15)
                    nDay -= 15;
                DayData theDayData = (DayData)ArrayDays.GetValue(nDay);
                nDayKind = theDayData.m_nDayKind;
            }
            catch (Exception ex)
            {
                MessageBox.Show("GetDayKind:  " + ex.Message);
            }
            return nDayKind;
        }

        /// <summary>
        /// Clears every customer override back to 100 and the active day's texts; computed kinds,
        /// explicit colours, and the active day's number and kind stay until changed elsewhere.
        /// </summary>
        public void ResetDayKinds()
        {
            try
            {
                foreach (DayData theDayData in ArrayDays)
                {
                    theDayData.m_nDayKindCustomer = 100;
                }

                m_ActiveDay.m_strDay = "";
                m_ActiveDay.m_strMonth = "";
            }
            catch (Exception ex)
            {
                MessageBox.Show("ResetDayKind:  " + ex.Message);
            }
        }

        /// <summary>
        /// Parses a string of two-digit 1-based day numbers: "010215" marks days 1, 2 and 15 (slots
        /// 0, 1 and 14) as customer kind 0. A trailing odd character is ignored. For type 3, days
        /// above 15 fold by 15, so day 16 becomes slot 0. The change shows after the next SetDates.
        /// </summary>
        public void SetWorkingDaysDates(string strDatabaseValue)
        {
            if (strDatabaseValue.Length < 2)
                return;

            try
            {
                int nCount = strDatabaseValue.Length / 2;
                int nDay = 0;
                for (int ii = 0; ii < nCount; ii++)
                {
                    // NumberStyles.Integer also accepts surrounding white space and a sign, so "
                    // 7" parses as 7.
                    nDay = int.Parse(strDatabaseValue.Substring(ii * 2, 2), System.Globalization.NumberStyles.Integer);
                    if (m_nProductType.Equals(3) && nDay > 15)
                        nDay -= 15;

                    // A day of 0, or above 31 after folding, gives an index outside 0–30, throws
                    // and ends the loop, leaving earlier entries set.
                    DayData theDayData = (DayData)ArrayDays.GetValue(nDay - 1);
                    theDayData.m_nDayKindCustomer = 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("SetWorkingDaysDates:  " + ex.Message);
            }
        }

        /// <summary>
        /// Same format and mapping as SetWorkingDaysDates, storing customer kind 1.
        /// </summary>
        public void SetFreeDaysDates(string strDatabaseValue)
        {
            if (strDatabaseValue.Length < 2)
                return;

            try
            {
                int nCount = strDatabaseValue.Length / 2;
                int nDay = 0;
                for (int ii = 0; ii < nCount; ii++)
                {
                    nDay = int.Parse(strDatabaseValue.Substring(ii * 2, 2), System.Globalization.NumberStyles.Integer);
                    if (m_nProductType.Equals(3) && nDay > 15)
                        nDay -= 15;

                    DayData theDayData = (DayData)ArrayDays.GetValue(nDay - 1);
                    theDayData.m_nDayKindCustomer = 1;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("SetFreeDaysDate:  " + ex.Message);
            }
        }

        /// <summary>
        /// Same format and mapping, storing customer kind 2; the day being parsed when an error
        /// occurs is added to the message.
        /// </summary>
        public void SetSpecialDaysDates(string strDatabaseValue)
        {
            if (strDatabaseValue.Length < 2)
                return;

            int nDay = 0;
            try
            {
                int nCount = strDatabaseValue.Length / 2;
                for (int ii = 0; ii < nCount; ii++)
                {
                    nDay = int.Parse(strDatabaseValue.Substring(ii * 2, 2), System.Globalization.NumberStyles.Integer);
                    if (m_nProductType.Equals(3) && nDay > 15)
                        nDay -= 15;
                    DayData theDayData = (DayData)ArrayDays.GetValue(nDay - 1);
                    theDayData.m_nDayKindCustomer = 2;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("SetSpecialDaysDates:  " + ex.Message + "\nnDay: " + nDay);
            }
        }

        /// <summary>
        /// Same format and mapping, storing customer kind 3.
        /// </summary>
        public void SetSchoolHolidaysDates(string strDatabaseValue)
        {
            if (strDatabaseValue.Length < 2)
                return;

            try
            {
                int nCount = strDatabaseValue.Length / 2;
                int nDay = 0;
                for (int ii = 0; ii < nCount; ii++)
                {
                    nDay = int.Parse(strDatabaseValue.Substring(ii * 2, 2), System.Globalization.NumberStyles.Integer);
                    if (m_nProductType.Equals(3) && nDay > 15)
                        nDay -= 15;
                    DayData theDayData = (DayData)ArrayDays.GetValue(nDay - 1);
                    theDayData.m_nDayKindCustomer = 3;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("SetSchoolHolidaysDates:  " + ex.Message);
            }
        }


        /// <summary>
        /// Draws one line along the bottom of each grid row, skipping the last row unless layout 2
        /// has zero border thickness. Thickness is page width / 1000 × setting, 210 / 1000 × 10 =
        /// 2.1, and each line moves down by half of it to sit centred on the row boundary. It needs
        /// a completed layout pass because the length is LayoutRoot.ActualWidth.
        /// </summary>
        public void SetLinesH()
        {
            int nRowMaxLines = 0;

            if (m_nLayout.Equals(2) && this.m_dBorderThickness.Equals(0))
                nRowMaxLines = LayoutRoot.RowDefinitions.Count;
            else
                nRowMaxLines = LayoutRoot.RowDefinitions.Count - 1;

            for (int elRow = 0; elRow < nRowMaxLines; elRow++)
            {
                Line theLine = new Line();

                double dThickness = (m_dCanvasPageWidth / 1000) * m_dLinesHThickness;
                theLine.StrokeThickness = dThickness;

                // Solid wins over gradient; with both flags off the line has no stroke and stays
                // invisible.
                if (m_bLinesH_Color_Solid)
                    theLine.Stroke = new SolidColorBrush(m_colorLinesH);
                else if (m_bLinesH_Color_Linear)
                    theLine.Stroke = new LinearGradientBrush(m_colorLinesH, m_colorLinesH2, 0);

                theLine.X2 = LayoutRoot.ActualWidth;
                theLine.VerticalAlignment = VerticalAlignment.Bottom;

                LayoutRoot.Children.Add(theLine);

                Grid.SetRow(theLine, elRow);
                Grid.SetColumnSpan(theLine, LayoutRoot.ColumnDefinitions.Count);

                // oben + unten: m_dLinesHThickness / 2.
                TranslateTransform trans = new TranslateTransform(0, dThickness / 2);
                theLine.RenderTransform = trans;
            }
        }
        /// <summary>
        /// Vertical counterpart of SetLinesH: one line on the right edge of every column except the
        /// last, spanning all rows and shifted right by half its thickness; the gradient runs at 90
        /// degrees.
        /// </summary>
        public void SetLinesV()
        {
            for (int elCol = 0; elCol < LayoutRoot.ColumnDefinitions.Count - 1; elCol++)
            {
                Line theLine = new Line();

                double dThickness = (m_dCanvasPageWidth / 1000) * m_dLinesVThickness;
                theLine.StrokeThickness = dThickness;

                if (m_bLinesV_Color_Solid)
                    theLine.Stroke = new SolidColorBrush(m_colorLinesV);
                else if (m_bLinesV_Color_Linear)
                    theLine.Stroke = new LinearGradientBrush(m_colorLinesV, m_colorLinesV2, 90);

                theLine.Y2 = LayoutRoot.ActualHeight;
                theLine.HorizontalAlignment = HorizontalAlignment.Right;

                LayoutRoot.Children.Add(theLine);

                Grid.SetColumn(theLine, elCol);
                Grid.SetRowSpan(theLine, LayoutRoot.RowDefinitions.Count);
                // links + rechts: m_dLinesVThickness / 2.
                TranslateTransform trans = new TranslateTransform(dThickness / 2, 0);
                theLine.RenderTransform = trans;
            }
        }


        /// <summary>
        /// Accepts the day when an occurrence starts on or before it and its event's end minus one
        /// day is on or after it, since an all-day event's end date is exclusive in iCalendar. Two
        /// or more occurrences on the day are reported and treated as no holiday. On success it
        /// writes the label to m_strHolidayText and returns true; any exception is shown and gives
        /// false.
        /// </summary>
        private bool IsDaySchoolHoliday(int nYear, int nMonth, int nDay)
        {

            bool bResult = false;
            try
            {

                if (m_CalendarCollection == null)
                    return bResult;

                CalDateTime theDT = new CalDateTime(nYear, nMonth, nDay);

                // Occurrences come from Ical.Net's evaluation of the loaded calendars for this
                // day; an empty result means no holiday.
                var occurrences = m_CalendarCollection.GetOccurrences(theDT);

                int nCount = occurrences.Count;
                if (nCount.Equals(0))
                    return false;

                bool bFound = false;

                foreach (var theOcc in occurrences)
                {
                    var evt = theOcc.Source as CalendarEvent;
                    if (evt != null)
                    {
                        // These are dates that the occurrence overlaps
                        CalDateTime occurrenceStart = (CalDateTime)theOcc.Period.StartTime.Date;
                        // Moving the end back one day makes the last holiday day count as inside
                        // the range.
                        CalDateTime occurrenceEnd = evt.End.AddDays(-1) as CalDateTime;

                        if (theDT >= occurrenceStart && theDT <= occurrenceEnd)
                            bFound = true;
                        if (bFound)
                            break;
                    }
                }

                if (!bFound)
                    return false;

                // Reached only when an overlapping event was found; more than one occurrence still
                // ends the check with false.
                if (occurrences.Count > 1)
                {
                    MessageBox.Show("IsDaySchoolHoliday: mehrere Einträge von " + theDT.ToString());
                    return false;
                }

                // Only a single occurrence can reach this loop, and it supplies the label.
                foreach (var theOcc in occurrences) // nur einer ist hier möglich
                {
                    var evt = theOcc.Source as CalendarEvent;
                    if (evt == null)
                        break;

                    bool bStart = false;
                    CalDateTime occurrenceStart = (CalDateTime)theOcc.Period.StartTime.Date;
                    if (theDT.Equals(occurrenceStart))
                        bStart = true;

                    bool bEnd = false;
                    CalDateTime occurrenceEnd = evt.End.AddDays(-1) as CalDateTime;
                    if (theDT.Equals(occurrenceEnd))
                        bEnd = true;

                    // A one-day event keeps the plain term, since start and end both match and
                    // none of the three branches below applies; a multi-day event gets a start or
                    // end prefix on its first and last day and an empty label in between.
                    bool bOneDayEvent = occurrenceEnd.Equals(occurrenceStart) ? true : false;

                    string strHolidayText = "";
                    if (evt.Summary != null)
                    {
                        string strHolidayName = evt.Summary;

                        // Maps the summary to a fixed term by substring, in this order; the last
                        // branch accepts two spellings. A summary with none of them yields an
                        // empty label but still counts as a holiday.
                        if (strHolidayName.Contains("Winterferien"))
                            strHolidayText = "Winterferien";
                        else if (strHolidayName.Contains("Osterferien"))
                            strHolidayText = "Osterferien";
                        else if (strHolidayName.Contains("Pfingstferien"))
                            strHolidayText = "Pfingstferien";
                        else if (strHolidayName.Contains("Sommerferien"))
                            strHolidayText = "Sommerferien";
                        else if (strHolidayName.Contains("Herbstferien"))
                            strHolidayText = "Herbstferien";
                        else if ((strHolidayName.Contains("Weihnachtsferien")) || (strHolidayName.Contains("Weihnachstferien")))
                            strHolidayText = "Weihnachtsferien";

                        if (bStart && strHolidayText.Length > 0 && !bOneDayEvent)
                            strHolidayText = "Beginn " + strHolidayText;
                        else if (bEnd && strHolidayText.Length > 0 && !bOneDayEvent)
                            strHolidayText = "Ende " + strHolidayText;
                        else if (!bStart && !bEnd)
                            strHolidayText = "";
                    }

                    // The label, possibly empty, reaches SetDates through the shared field.
                    m_strHolidayText = strHolidayText;
                    bResult = true;
                    break;

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("IsDaySchoolHoliday:  " + ex.Message);
            }

            return bResult;
        }

        /// <summary>
        /// Checks fixed-date holidays by month and day and movable ones against year-specific
        /// tables, in calendar order, and returns at the first match. Regional days need
        /// m_strPublicHolidaysCountry to name a listed region or be "Alle". Layout 1 gets
        /// line-broken labels for its narrow columns, and m_strHolidayTextTextField receives a long
        /// form. Dates outside the table years never match the movable holidays.
        /// </summary>
        public bool IsDayPublicHolidayDeutschland(int nYear, int nMonth, int nDay)
        {
            m_strHolidayTextTextField = "";

            // Fixed-date national days return true for any region.
            if ((nMonth.Equals(1) && nDay.Equals(1)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Neu\njahr";
                else
                    m_strHolidayText = "Neujahr";
                m_strHolidayTextTextField = "Neujahr";

                return true;
            }
            // A regional fixed-date day whose region does not match falls through to the later
            // rules, none of which match the same month and day.
            if ((nMonth.Equals(1) && nDay.Equals(6)))
            {

                if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Baden-Württemberg") || m_strPublicHolidaysCountry.Equals("Bayern") || m_strPublicHolidaysCountry.Equals("Sachsen-Anhalt"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Hl.\nDrei\nKönige";
                    else
                        m_strHolidayText = "Hl. Drei Könige";
                    m_strHolidayTextTextField = "Heilige Drei Könige";
                    return true;
                }
            }
            // The branch after this one is an else of this month-and-day test and compares
            // m_nYear, the year last given to SetDates, rather than the nYear argument.
            if (nMonth.Equals(3) && nDay.Equals(8))
            {
                if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Berlin"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Frauen\ntag";
                    else
                        m_strHolidayText = "Frauentag";
                    m_strHolidayTextTextField = "Frauentag";

                    return true;
                }
            }
            else if (m_nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(8))
            {
                if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Berlin"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Tag der\nBefreiung";
                    else
                        m_strHolidayText = "Tag der Befreiung";
                    m_strHolidayTextTextField = "Tag der Befreiung";
                    return true;
                }
            }
            // Year-specific table: each clause pins one year to a month and day, so only listed
            // years can match.
            if ((nYear.Equals(2013) && nMonth.Equals(3) && nDay.Equals(29)) || (nYear.Equals(2014) && nMonth.Equals(4) && nDay.Equals(18)) || (nYear.Equals(2015) && nMonth.Equals(4) && nDay.Equals(3))
              || (nYear.Equals(2016) && nMonth.Equals(3) && nDay.Equals(25)) || (nYear.Equals(2017) && nMonth.Equals(4) && nDay.Equals(14)) || (nYear.Equals(2018) && nMonth.Equals(3) && nDay.Equals(30))
              || (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(19)) || (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(10)) || (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(2))
              || (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(15)) || (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(7)) || (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(29)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Kar\nfrei\ntag";
                else
                    m_strHolidayText = "Karfreitag";

                m_strHolidayTextTextField = "Karfreitag";
                return true;

            }
            if ((nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(21)) || (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(12)) || (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(4))
               || (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(17)) || (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(9)) || (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(31)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Oster\nsonntag";
                else
                    m_strHolidayText = "Ostersonntag";

                m_strHolidayTextTextField = "Ostersonntag";
                return true;

            }
            if ((nYear.Equals(2013) && nMonth.Equals(4) && nDay.Equals(1)) || (nYear.Equals(2014) && nMonth.Equals(4) && nDay.Equals(21)) || (nYear.Equals(2015) && nMonth.Equals(4) && nDay.Equals(6))
               || (nYear.Equals(2016) && nMonth.Equals(3) && nDay.Equals(28)) || (nYear.Equals(2017) && nMonth.Equals(4) && nDay.Equals(17)) || (nYear.Equals(2018) && nMonth.Equals(4) && nDay.Equals(2))
               || (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(22)) || (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(13)) || (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(5))
               || (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(18)) || (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(10)) || (nYear.Equals(2024) && nMonth.Equals(4) && nDay.Equals(1)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Oster\nmontag";
                else
                    m_strHolidayText = "Ostermontag";

                m_strHolidayTextTextField = "Ostermontag";
                return true;

            }
            if ((nMonth.Equals(5) && nDay.Equals(1)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Mai\nfeier\ntag";
                else
                    m_strHolidayText = "Maifeiertag";

                m_strHolidayTextTextField = "Maifeiertag";
                return true;
            }

            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(9)) || (nYear.Equals(2014) && nMonth.Equals(5) && nDay.Equals(29)) || (nYear.Equals(2015) && nMonth.Equals(5) && nDay.Equals(14))
               || (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(5)) || (nYear.Equals(2017) && nMonth.Equals(5) && nDay.Equals(25)) || (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(10))
               || (nYear.Equals(2019) && nMonth.Equals(5) && nDay.Equals(30)) || (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(21)) || (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(13))
               || (nYear.Equals(2022) && nMonth.Equals(5) && nDay.Equals(26)) || (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(18)) || (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(9)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Chr.\nHimmel\nfahrt";
                else
                    m_strHolidayText = "Chr. Himmelfahrt";

                m_strHolidayTextTextField = "Christi Himmelfahrt";
                return true;

            }

            if ((nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(20)) || (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(9)) || (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(31))
               || (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(23)) || (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(5)) || (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(28)) || (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(19)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Pfingst\nsonntag";
                else
                    m_strHolidayText = "Pfingstsonntag";

                m_strHolidayTextTextField = "Pfingstsonntag";
                return true;

            }
            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(20)) || (nYear.Equals(2014) && nMonth.Equals(6) && nDay.Equals(9)) || (nYear.Equals(2015) && nMonth.Equals(5) && nDay.Equals(25))
               || (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(16)) || (nYear.Equals(2017) && nMonth.Equals(6) && nDay.Equals(5)) || (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(21))
               || (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(10)) || (nYear.Equals(2020) && nMonth.Equals(6) && nDay.Equals(1)) || (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(24))
               || (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(6)) || (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(29)) || (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(20)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Pfingst\nmontag";
                else
                    m_strHolidayText = "Pfingstmontag";

                m_strHolidayTextTextField = "Pfingstmontag";
                return true;

            }

            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(30)) || (nYear.Equals(2014) && nMonth.Equals(6) && nDay.Equals(19)) || (nYear.Equals(2015) && nMonth.Equals(6) && nDay.Equals(4))
               || (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(26)) || (nYear.Equals(2017) && nMonth.Equals(6) && nDay.Equals(15)) || (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(31))
               || (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(20)) || (nYear.Equals(2020) && nMonth.Equals(6) && nDay.Equals(11)) || (nYear.Equals(2021) && nMonth.Equals(6) && nDay.Equals(3))
               || (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(16)) || (nYear.Equals(2023) && nMonth.Equals(6) && nDay.Equals(8)) || (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(30)))
            {
                // Regional filter: only the listed region names or "Alle" accept this day;
                // otherwise the checks continue.
                if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Baden-Württemberg") || m_strPublicHolidaysCountry.Equals("Bayern")
                   || m_strPublicHolidaysCountry.Equals("Hessen") || m_strPublicHolidaysCountry.Equals("Nordrhein-Westfalen") || m_strPublicHolidaysCountry.Equals("Rheinland-Pfalz")
                   || m_strPublicHolidaysCountry.Equals("Saarland") || m_strPublicHolidaysCountry.Equals("Thüringen"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Fron\nleich\nnam";
                    else
                        m_strHolidayText = "Fronleichnam";

                    m_strHolidayTextTextField = "Fronleichnam";
                    return true;
                }

            }
            if (nMonth.Equals(8) && nDay.Equals(15))
            {
                if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Bayern") || m_strPublicHolidaysCountry.Equals("Saarland"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Mariä\nHimmel\nfahrt";
                    else
                        m_strHolidayText = "Mariä Himmelfahrt";

                    m_strHolidayTextTextField = "Mariä Himmelfahrt";
                    return true;
                }
            }
            if (nMonth.Equals(9) && nDay.Equals(20))
            {
                if (m_strPublicHolidaysCountry.Equals("Thüringen"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Welt\nkinder\ntag";
                    else
                        m_strHolidayText = "Weltkindertag";

                    m_strHolidayTextTextField = "Weltkindertag";
                    return true;
                }
            }
            if ((nMonth.Equals(10) && nDay.Equals(3)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Tag\nder dt.\nEinheit";
                else
                    m_strHolidayText = "Tag der dt. Einheit";

                m_strHolidayTextTextField = "Tag der deutschen Einheit";

                return true;
            }
            // In one listed year this day applies to every region; in other years only to the
            // listed regions.
            if ((nMonth.Equals(10) && nDay.Equals(31)))
            {
                if (nYear.Equals(2017))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Refor\nmations\ntag";
                    else
                        m_strHolidayText = "Reformationstag";

                    m_strHolidayTextTextField = "Reformationstag";
                    return true;
                }
                else if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Brandenburg") || m_strPublicHolidaysCountry.Equals("Mecklenburg-Vorpommern")
                    || m_strPublicHolidaysCountry.Equals("Sachsen") || m_strPublicHolidaysCountry.Equals("Sachsen-Anhalt") || m_strPublicHolidaysCountry.Equals("Thüringen")
                    || m_strPublicHolidaysCountry.Equals("Hamburg") || m_strPublicHolidaysCountry.Equals("Schleswig-Holstein") || m_strPublicHolidaysCountry.Equals("Niedersachsen")
                    || m_strPublicHolidaysCountry.Equals("Bremen"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Refor\nmations\ntag";
                    else
                        m_strHolidayText = "Reformationstag";

                    m_strHolidayTextTextField = "Reformationstag";
                    return true;
                }
            }
            if ((nMonth.Equals(11) && nDay.Equals(1)))
            {
                if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Baden-Württemberg") || m_strPublicHolidaysCountry.Equals("Bayern")
                    || m_strPublicHolidaysCountry.Equals("Nordrhein-Westfalen") || m_strPublicHolidaysCountry.Equals("Rheinland-Pfalz") || m_strPublicHolidaysCountry.Equals("Saarland"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Aller\nheiligen";
                    else
                        m_strHolidayText = "Allerheiligen";
                    m_strHolidayTextTextField = "Allerheiligen";
                    return true;
                }

            }
            if ((nYear.Equals(2013) && nMonth.Equals(11) && nDay.Equals(20)) || (nYear.Equals(2014) && nMonth.Equals(11) && nDay.Equals(19)) || (nYear.Equals(2015) && nMonth.Equals(11) && nDay.Equals(18))
               || (nYear.Equals(2016) && nMonth.Equals(11) && nDay.Equals(16)) || (nYear.Equals(2017) && nMonth.Equals(11) && nDay.Equals(22)) || (nYear.Equals(2018) && nMonth.Equals(11) && nDay.Equals(21))
               || (nYear.Equals(2019) && nMonth.Equals(11) && nDay.Equals(20)) || (nYear.Equals(2020) && nMonth.Equals(11) && nDay.Equals(18)) || (nYear.Equals(2021) && nMonth.Equals(11) && nDay.Equals(17))
               || (nYear.Equals(2022) && nMonth.Equals(11) && nDay.Equals(16)) || (nYear.Equals(2023) && nMonth.Equals(11) && nDay.Equals(22)) || (nYear.Equals(2024) && nMonth.Equals(11) && nDay.Equals(20)))
            {
                if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Sachsen"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Buß-u.\nBettag";
                    else
                        m_strHolidayText = "Buß-u.Bettag";

                    m_strHolidayTextTextField = "Buß-und Bettag";
                    return true;
                }

            }
            // The 25th and 26th share the short label and differ only in the long form.
            if ((nMonth.Equals(12) && nDay.Equals(25)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Weih\nnachten";
                else
                    m_strHolidayText = "Weihnachten";

                m_strHolidayTextTextField = "1. Weihnachtstag";
                return true;
            }
            if ((nMonth.Equals(12) && nDay.Equals(26)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Weih\nnachten";
                else
                    m_strHolidayText = "Weihnachten";
                m_strHolidayTextTextField = "2. Weihnachtstag";
                return true;
            }
            // No rule matched; m_strHolidayText keeps whatever it held before.
            return false;

        }

        /// <summary>
        /// Same structure as the Deutschland check with canton names as regions and no "Alle"
        /// value; it never sets m_strHolidayTextTextField, and nationwide days ignore the region
        /// entirely.
        /// </summary>
        private bool IsDayPublicHolidaySchweiz(int nYear, int nMonth, int nDay)
        {
            if (nMonth.Equals(1) && nDay.Equals(1))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Neu\njahr";
                else
                    m_strHolidayText = "Neujahr";

                return true;
            }

            if (nMonth.Equals(1) && nDay.Equals(2))
            {
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Bern") || m_strPublicHolidaysCountry.Equals("Zürich"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Berchtolds\ntag";
                    else
                        m_strHolidayText = "Berchtoldstag";

                    return true;
                }

            }
            if (nMonth.Equals(1) && nDay.Equals(6))
            {
                if (m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Hl.\nDrei\nKönige";
                    else
                        m_strHolidayText = "Hl. Drei Könige";

                    return true;
                }

            }
            if (nMonth.Equals(3) && nDay.Equals(19))
            {
                if (m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "St.\nJosef";
                    else
                        m_strHolidayText = "St.Josef";

                    return true;
                }

            }
            if ((nYear.Equals(2013) && nMonth.Equals(3) && nDay.Equals(29)) || (nYear.Equals(2014) && nMonth.Equals(4) && nDay.Equals(18)) || (nYear.Equals(2015) && nMonth.Equals(4) && nDay.Equals(3))
                || (nYear.Equals(2016) && nMonth.Equals(3) && nDay.Equals(25)) || (nYear.Equals(2017) && nMonth.Equals(4) && nDay.Equals(14)) || (nYear.Equals(2018) && nMonth.Equals(3) && nDay.Equals(30))
                || (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(19)) || (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(10)) || (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(2))
                || (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(15)) || (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(7)) || (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(29)))
            {
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Bern") || m_strPublicHolidaysCountry.Equals("Zürich"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Kar\nfrei\ntag";
                    else
                        m_strHolidayText = "Karfreitag";

                    return true;
                }

            }
            if ((nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(21)) || (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(12)) || (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(4))
               || (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(17)) || (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(9)) || (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(31)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Oster\nsonntag";
                else
                    m_strHolidayText = "Ostersonntag";

                return true;
            }
            if ((nYear.Equals(2013) && nMonth.Equals(4) && nDay.Equals(1)) || (nYear.Equals(2014) && nMonth.Equals(4) && nDay.Equals(21)) || (nYear.Equals(2015) && nMonth.Equals(4) && nDay.Equals(6))
               || (nYear.Equals(2016) && nMonth.Equals(3) && nDay.Equals(28)) || (nYear.Equals(2017) && nMonth.Equals(4) && nDay.Equals(17)) || (nYear.Equals(2018) && nMonth.Equals(4) && nDay.Equals(2))
               || (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(22)) || (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(13)) || (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(5))
               || (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(18)) || (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(10)) || (nYear.Equals(2024) && nMonth.Equals(4) && nDay.Equals(1)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Oster\nmontag";
                else
                    m_strHolidayText = "Ostermontag";

                return true;
            }
            if ((nMonth.Equals(5) && nDay.Equals(1)))
            {
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Tessin") || m_strPublicHolidaysCountry.Equals("Zürich"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Tag\nder\nArbeit";
                    else
                        m_strHolidayText = "Tag der Arbeit";

                    return true;
                }

            }
            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(9)) || (nYear.Equals(2014) && nMonth.Equals(5) && nDay.Equals(29)) || (nYear.Equals(2015) && nMonth.Equals(5) && nDay.Equals(14))
               || (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(5)) || (nYear.Equals(2017) && nMonth.Equals(5) && nDay.Equals(25)) || (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(10))
               || (nYear.Equals(2019) && nMonth.Equals(5) && nDay.Equals(30)) || (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(21)) || (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(13))
               || (nYear.Equals(2022) && nMonth.Equals(5) && nDay.Equals(26)) || (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(18)) || (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(9)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Auf\nfahrt";
                else
                    m_strHolidayText = "Auffahrt";

                return true;
            }

            if ((nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(20)) || (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(9)) || (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(31))
               || (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(23)) || (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(5)) || (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(28)) || (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(19)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Pfingst\nsonntag";
                else
                    m_strHolidayText = "Pfingstsonntag";

                return true;
            }
            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(20)) || (nYear.Equals(2014) && nMonth.Equals(6) && nDay.Equals(9)) || (nYear.Equals(2015) && nMonth.Equals(5) && nDay.Equals(25))
                || (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(16)) || (nYear.Equals(2017) && nMonth.Equals(6) && nDay.Equals(5)) || (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(21))
                || (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(10)) || (nYear.Equals(2020) && nMonth.Equals(6) && nDay.Equals(1)) || (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(24))
                || (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(6)) || (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(29)) || (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(20)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Pfingst\nmontag";
                else
                    m_strHolidayText = "Pfingstmontag";

                return true;
            }

            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(30)) || (nYear.Equals(2014) && nMonth.Equals(6) && nDay.Equals(19)) || (nYear.Equals(2015) && nMonth.Equals(6) && nDay.Equals(4))
                || (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(26)) || (nYear.Equals(2017) && nMonth.Equals(6) && nDay.Equals(15)) || (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(31))
                || (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(20)) || (nYear.Equals(2020) && nMonth.Equals(6) && nDay.Equals(11)) || (nYear.Equals(2021) && nMonth.Equals(6) && nDay.Equals(3))
                || (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(16)) || (nYear.Equals(2023) && nMonth.Equals(6) && nDay.Equals(8)) || (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(30)))
            {
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Fron\nleich\nnam";
                    else
                        m_strHolidayText = "Fronleichnam";

                    return true;
                }

            }
            // Applies to every region.
            if ((nMonth.Equals(8) && nDay.Equals(1)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Bundes\nfeier";
                else
                    m_strHolidayText = "Bundesfeier";

                return true;
            }
            if (nMonth.Equals(8) && nDay.Equals(15))
            {
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Mariä\nHimmel\nfahrt";
                    else
                        m_strHolidayText = "Mariä Himmelfahrt";

                    return true;
                }
            }
            if (nMonth.Equals(11) && nDay.Equals(1))
            {
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Aller\nheiligen";
                    else
                        m_strHolidayText = "Allerheiligen";

                    return true;
                }
            }
            if (nMonth.Equals(12) && nDay.Equals(8))
            {
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "Mariä\nEmpfängnis";
                    else
                        m_strHolidayText = "Mariä Empfängnis";

                    return true;
                }
            }
            if ((nMonth.Equals(12) && nDay.Equals(25)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Weih\nnachten";
                else
                    m_strHolidayText = "Weihnachten";

                return true;
            }
            if ((nMonth.Equals(12) && nDay.Equals(26)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Stephans\ntag";
                else
                    m_strHolidayText = "Stephanstag";

                return true;
            }
            return false;

        }

        /// <summary>
        /// Same structure again; most days apply everywhere and only a few are filtered by
        /// m_strPublicHolidaysCountry.
        /// </summary>
        private bool IsDayPublicHolidayAu(int nYear, int nMonth, int nDay)
        {
            if ((nMonth.Equals(1) && nDay.Equals(1)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Neu\njahr";
                else
                    m_strHolidayText = "Neujahr";

                return true;
            }
            if ((nMonth.Equals(1) && nDay.Equals(6)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Hl.\nDrei\nKönige";
                else
                    m_strHolidayText = "Hl. Drei Könige";

                return true;
            }
            if (nMonth.Equals(3) && nDay.Equals(19))
            {
                if (m_strPublicHolidaysCountry.Equals("Kärnten") || m_strPublicHolidaysCountry.Equals("Steiermark") || m_strPublicHolidaysCountry.Equals("Tirol") || m_strPublicHolidaysCountry.Equals("Vorarlberg"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "St.\nJosef";
                    else
                        m_strHolidayText = "St.Josef";

                    return true;
                }
            }
            if ((nYear.Equals(2013) && nMonth.Equals(3) && nDay.Equals(29)) || (nYear.Equals(2014) && nMonth.Equals(4) && nDay.Equals(18)) || (nYear.Equals(2015) && nMonth.Equals(4) && nDay.Equals(3))
                || (nYear.Equals(2016) && nMonth.Equals(3) && nDay.Equals(25)) || (nYear.Equals(2017) && nMonth.Equals(4) && nDay.Equals(14)) || (nYear.Equals(2018) && nMonth.Equals(3) && nDay.Equals(30))
                || (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(19)) || (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(10)) || (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(2))
                || (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(15)) || (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(7)) || (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(29)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Kar\nfrei\ntag";
                else
                    m_strHolidayText = "Karfreitag";

                return true;
            }
            if ((nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(21)) || (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(12)) || (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(4))
               || (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(17)) || (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(9)) || (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(31)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Oster\nsonntag";
                else
                    m_strHolidayText = "Ostersonntag";

                // The only case in this checker that also sets m_strHolidayTextTextField.
                m_strHolidayTextTextField = "Ostersonntag";
                return true;
            }
            if ((nYear.Equals(2013) && nMonth.Equals(4) && nDay.Equals(1)) || (nYear.Equals(2014) && nMonth.Equals(4) && nDay.Equals(21)) || (nYear.Equals(2015) && nMonth.Equals(4) && nDay.Equals(6))
               || (nYear.Equals(2016) && nMonth.Equals(3) && nDay.Equals(28)) || (nYear.Equals(2017) && nMonth.Equals(4) && nDay.Equals(17)) || (nYear.Equals(2018) && nMonth.Equals(4) && nDay.Equals(2))
               || (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(22)) || (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(13)) || (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(5))
               || (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(18)) || (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(10)) || (nYear.Equals(2024) && nMonth.Equals(4) && nDay.Equals(1)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Oster\nmontag";
                else
                    m_strHolidayText = "Ostermontag";

                return true;
            }
            if ((nMonth.Equals(5) && nDay.Equals(1)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Staats\nfeiertag";
                else
                    m_strHolidayText = "Staatsfeiertag";

                return true;
            }
            if ((nMonth.Equals(5) && nDay.Equals(4)))
            {
                if (m_strPublicHolidaysCountry.Equals("Oberösterreich"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "St.\nFlorian";
                    else
                        m_strHolidayText = "St.Florian";

                    return true;
                }
            }
            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(9)) || (nYear.Equals(2014) && nMonth.Equals(5) && nDay.Equals(29)) || (nYear.Equals(2015) && nMonth.Equals(5) && nDay.Equals(14))
               || (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(5)) || (nYear.Equals(2017) && nMonth.Equals(5) && nDay.Equals(25)) || (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(10))
               || (nYear.Equals(2019) && nMonth.Equals(5) && nDay.Equals(30)) || (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(21)) || (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(13))
               || (nYear.Equals(2022) && nMonth.Equals(5) && nDay.Equals(26)) || (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(18)) || (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(9)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Chr.\nHimmel\nfahrt";
                else
                    m_strHolidayText = "Chr. Himmelfahrt";

                return true;
            }

            if ((nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(20)) || (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(9)) || (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(31))
               || (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(23)) || (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(5)) || (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(28)) || (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(19)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Pfingst\nsonntag";
                else
                    m_strHolidayText = "Pfingstsonntag";

                return true;
            }
            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(20)) || (nYear.Equals(2014) && nMonth.Equals(6) && nDay.Equals(9)) || (nYear.Equals(2015) && nMonth.Equals(5) && nDay.Equals(25))
                || (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(16)) || (nYear.Equals(2017) && nMonth.Equals(6) && nDay.Equals(5)) || (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(21))
                || (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(10)) || (nYear.Equals(2020) && nMonth.Equals(6) && nDay.Equals(1)) || (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(24))
                || (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(6)) || (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(29)) || (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(20)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Pfingst\nmontag";
                else
                    m_strHolidayText = "Pfingstmontag";

                return true;
            }

            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(30)) || (nYear.Equals(2014) && nMonth.Equals(6) && nDay.Equals(19)) || (nYear.Equals(2015) && nMonth.Equals(6) && nDay.Equals(4))
                || (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(26)) || (nYear.Equals(2017) && nMonth.Equals(6) && nDay.Equals(15)) || (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(31))
                || (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(20)) || (nYear.Equals(2020) && nMonth.Equals(6) && nDay.Equals(11)) || (nYear.Equals(2021) && nMonth.Equals(6) && nDay.Equals(3))
                || (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(16)) || (nYear.Equals(2023) && nMonth.Equals(6) && nDay.Equals(8)) || (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(30)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Fron\nleich\nnam";
                else
                    m_strHolidayText = "Fronleichnam";

                return true;
            }
            if ((nMonth.Equals(8) && nDay.Equals(15)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Mariä\nHimmel\nfahrt";
                else
                    m_strHolidayText = "Mariä Himmelfahrt";

                return true;
            }
            if (nMonth.Equals(9) && nDay.Equals(24))
            {
                if (m_strPublicHolidaysCountry.Equals("Salzburg"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "St.\nRupert";
                    else
                        m_strHolidayText = "St.Rupert";

                    return true;
                }
            }
            if (nMonth.Equals(10) && nDay.Equals(10))
            {
                if (m_strPublicHolidaysCountry.Equals("Kärnten"))
                {
                    // This label is line-broken in every layout.
                    m_strHolidayText = "Kärntner\nVolksabstimmung";
                    return true;
                }
            }
            if ((nMonth.Equals(10) && nDay.Equals(26)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "National\nfeiertag";
                else
                    m_strHolidayText = "Nationalfeiertag";

                return true;
            }
            if ((nMonth.Equals(11) && nDay.Equals(1)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Aller\nheiligen";
                else
                    m_strHolidayText = "Allerheiligen";

                return true;
            }
            if (nMonth.Equals(11) && nDay.Equals(11))
            {
                if (m_strPublicHolidaysCountry.Equals("Burgenland"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "St.\nMartin";
                    else
                        m_strHolidayText = "St.Martin";

                    return true;
                }
            }
            if (nMonth.Equals(11) && nDay.Equals(15))
            {
                if (m_strPublicHolidaysCountry.Equals("Niederösterreich") || m_strPublicHolidaysCountry.Equals("Wien"))
                {
                    if (m_nLayout == 1)
                        m_strHolidayText = "St.\nLeopold";
                    else
                        m_strHolidayText = "St.Leopold";

                    return true;
                }
            }
            if ((nMonth.Equals(12) && nDay.Equals(8)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Mariä\nEmpfängnis";
                else
                    m_strHolidayText = "Mariä Empfängnis";

                return true;
            }
            if ((nMonth.Equals(12) && nDay.Equals(25)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Weih\nnachten";
                else
                    m_strHolidayText = "Weihnachten";

                return true;
            }
            if ((nMonth.Equals(12) && nDay.Equals(26)))
            {
                if (m_nLayout == 1)
                    m_strHolidayText = "Stefani\ntag";
                else
                    m_strHolidayText = "Stefanitag";

                return true;
            }
            return false;
        }

        /// <summary>
        /// Ignored during programmatic changes. Otherwise it raises MyEventDataChanged, remeasures
        /// the layout-1 text row, and when text rows and vertical lines are both on, rebuilds the
        /// whole grid from m_nYear and m_nMonth so the lines match the new size; that rebuild turns
        /// this handler off while it runs.
        /// </summary>
        private void theRTB_TextChanged(object sender, RoutedEventArgs e)
        {
            if (!m_bUpdateControls)
                return;

            if (this.MyEventDataChanged != null)
                this.MyEventDataChanged(this, new MyEventArgs02());

            SetRowHeightZusatzTexteAuto();

            if (m_bTextBelowDays && m_bShowLinesV) // neue Spaltenbreite einbeziehen.
                this.SetDates(m_nYear, m_nMonth);
        }

        /// <summary>
        /// Removes the hover border when the pointer leaves the box.
        /// </summary>
        private void theRTB_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBox theRTB = (TextBox)sender;
            theRTB.BorderBrush = new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// Clears the borders of all ten boxes of every rendered slot before highlighting the
        /// hovered one, so at most one box shows the hover border; during uploads only the clearing
        /// happens.
        /// </summary>
        private void theRTB_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBox theRTB = (TextBox)sender;

            for (int ii = 0; ii < 10; ii++)
            {
                for (int jj = 0; jj < m_nDaysInMonth; jj++)
                {
                    // Indexed [slot, column], so jj walks slots up to m_nDaysInMonth and ii all
                    // ten text columns.
                    TextBox theRTB2 = (TextBox)ArrayTexts.GetValue(jj, ii);
                    theRTB2.BorderBrush = new SolidColorBrush(Colors.Transparent);
                }
            }

            if (!m_bUploadRunning)
                theRTB.BorderBrush = new SolidColorBrush(Colors.CadetBlue);
        }

        /// <summary>
        /// Takes a 0-based slot and a text column 0–9, with the type 3 fold; returns an empty
        /// string on error.
        /// </summary>
        public string GetTextBelowDay(int nDay, int nColumn)
        {
            try
            {
                if (m_nProductType.Equals(3) && nDay >= 15)
                    nDay -= 15;
                TextBox theRTB = (TextBox)ArrayTexts.GetValue(nDay, nColumn);
                return theRTB.Text;
            }
            catch (Exception ex)
            {
                MessageBox.Show("GetTextBelowDay:  " + ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Writes the text with the guard off, so no MyEventDataChanged, row remeasure or rebuild
        /// follows; does nothing while hidden.
        /// </summary>
        public void SetTextBelowDay(int nDay, int nColumn, string strText)
        {
            if (!m_bShow)
                return;

            m_bUpdateControls = false;
            try
            {
                if (m_nProductType.Equals(3) && nDay >= 15)
                    nDay -= 15;
                TextBox theRTB = (TextBox)ArrayTexts.GetValue(nDay, nColumn);
                theRTB.Text = strText;
            }
            catch (Exception ex)
            {
                MessageBox.Show("SetTextBelowDay:  " + ex.Message);
            }
            m_bUpdateControls = true;
        }

        /// <summary>
        /// Changes widths in place without rebuilding. In layout 2 with text, columns from nOffset
        /// onward get the multiplied width, and the boxes of the matching text column in all 31
        /// slots get the same width; other columns get the base width.
        /// </summary>
        public void SetColumnWidth(double nWidth)
        {
            if (!m_bShow)
                return;

            this.m_dColumnWidth = nWidth;

            // With no columns built yet, only the stored width changes.
            int nMax = LayoutRoot.ColumnDefinitions.Count;
            int nOffset;
            if (m_nProductType.Equals(1))
                nOffset = 1;    // hier Offset 1, da keine Wochennummer und Wochentage.
            else
            {
                nOffset = 2;    // hier Offset 2, wegen Wochentage und Datum.
                if (m_bShowWeekNumbers)
                    nOffset = 3;    // eine Spalte mehr für Wochennummer.
            }

            for (int ii = 0; ii < nMax; ii++)
            {
                if (2 == m_nLayout && m_bTextBelowDays && ii >= nOffset)
                {
                    double dWidth = m_dColumnWidth * m_dColumn2WidthZusatz;
                    LayoutRoot.ColumnDefinitions[ii].Width = new GridLength(dWidth);

                    // alle Textzeilen...
                    for (int jj = 0; jj < 31; jj++)
                    {
                        // The text column is the grid column minus nOffset, so grid column 3 with
                        // nOffset 3 is text column 0.
                        TextBox theRTB = (TextBox)ArrayTexts.GetValue(jj, ii - nOffset);
                        theRTB.Width = dWidth;
                    }
                }
                else
                    LayoutRoot.ColumnDefinitions[ii].Width = new GridLength(nWidth);
            }
        }

        /// <summary>
        /// For layout 1 with text, measures each rendered day's first box by copying its text and
        /// font settings into a detached TextBox on a throwaway Canvas, then sets the last grid row
        /// to the tallest result. Measuring a copy leaves the live box's layout untouched.
        /// </summary>
        private void SetRowHeightZusatzTexteAuto()
        {
            if (!m_bShow)
                return;
            try
            {
                double dHeight = 0;
                if (m_nLayout.Equals(1) && m_bTextBelowDays)
                {
                    for (int elRowInMonth = 0; elRowInMonth < m_nDaysInMonth; elRowInMonth++)
                    {
                        Canvas hiddenCanvas = new Canvas();

                        // The canvas is a little wider than a day column; its height does not
                        // limit the copy, since a Canvas measures its children without size
                        // limits.
                        hiddenCanvas.Width = m_dColumnWidth + 10;
                        hiddenCanvas.Height = m_dRowHeight * 5;

                        TextBox TB1 = (TextBox)ArrayTexts.GetValue(elRowInMonth, 0);

                        TextBox TB2 = new TextBox();
                        TB2.Width = TB1.Width;
                        TB2.Text = TB1.Text;
                        TB2.FontFamily = TB1.FontFamily;
                        TB2.FontStyle = TB1.FontStyle;
                        TB2.FontWeight = TB1.FontWeight;
                        TB2.FontStretch = TB1.FontStretch;
                        TB2.FontSize = TB1.FontSize;
                        TB2.TextWrapping = TB1.TextWrapping;
                        TB2.Background = TB1.Background;
                        TB2.VerticalScrollBarVisibility = TB1.VerticalScrollBarVisibility;
                        TB2.BorderThickness = TB1.BorderThickness;

                        Canvas.SetLeft(TB2, 0);
                        Canvas.SetTop(TB2, 0);
                        hiddenCanvas.Children.Add(TB2);

                        // Measure and Arrange on the detached canvas give the copy an ActualHeight
                        // without adding it to the visual tree.
                        hiddenCanvas.Measure(new Size(hiddenCanvas.Width, hiddenCanvas.Height));
                        hiddenCanvas.Arrange(new Rect(new Size(hiddenCanvas.Width, hiddenCanvas.Height)));
                        dHeight = Math.Max(dHeight, TB2.ActualHeight);
                    }
                    int nRowMax = LayoutRoot.RowDefinitions.Count;
                    // letzte Reihe in Größe ändern.
                    LayoutRoot.RowDefinitions[nRowMax - 1].Height = new GridLength(dHeight);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("SetRowHeightZusatzTexteAuto:  " + ex.Message);
            }
        }

        /// <summary>
        /// Converts the setting to an absolute thickness by page width, 210 / 1000 × 5 = 1.05, and
        /// keeps it for SetLinesH.
        /// </summary>
        public void SetBorderThickness(double dValue)
        {
            double dBorderThickness = (m_dCanvasPageWidth / 1000) * dValue;
            m_dBorderThickness = dBorderThickness;
            BorderRoot.BorderThickness = new Thickness(dBorderThickness);
        }

        /// <summary>
        /// The corner radius uses the same page-width scaling.
        /// </summary>
        public void SetBorderRadius(double dValue)
        {
            double dCornerRadius = (m_dCanvasPageWidth / 1000) * dValue;
            BorderRoot.CornerRadius = new CornerRadius(dCornerRadius);
        }

        public void SetBorderColor(Color theColor)
        {
            m_colorBorder = theColor;
            BorderRoot.BorderBrush = new SolidColorBrush(theColor);
        }

        /// <summary>
        /// Transparent is applied but not remembered, so m_colorBackground keeps the last visible
        /// colour.
        /// </summary>
        public void SetBackgroundColor(Color theColor)
        {
            if (!theColor.Equals(Colors.Transparent))
                m_colorBackground = theColor;

            BorderRoot.Background = new SolidColorBrush(theColor);
        }

        /// <summary>
        /// Reads the current position back from the canvas and snapshots it for the moved check at
        /// drag end.
        /// </summary>
        private void ThumbTopBar_DragStarted(object sender, DragStartedEventArgs e)
        {
            this.m_bIsDragging = true;
            // Canvas.Top holds the bar top, so adding the bar height undoes the offset SetPosY
            // applied and gives the body top used as m_PosY.
            this.m_PosX = Convert.ToDouble(this.GetValue(Canvas.LeftProperty));
            this.m_PosY = (Convert.ToDouble(this.GetValue(Canvas.TopProperty)) + this.GridTopBar.Height);
            this.m_PosX_Temp = this.m_PosX;
            this.m_PosY_Temp = this.m_PosY;
        }

        /// <summary>
        /// Adds the reported change to the current position per axis and applies it only if the
        /// result stays within the min/max bounds; an out-of-range step is dropped rather than
        /// clamped. Horizontal moves are refused while m_bCenterX is set.
        /// </summary>
        private void ThumbTopBar_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double XX = this.m_PosX + e.HorizontalChange;

            if (!m_bCenterX && (XX >= this.m_dMinPosX && XX <= this.m_dMaxPosX))
            {
                this.m_PosX = XX;
                this.SetValue(Canvas.LeftProperty, this.m_PosX);
            }

            double YY = this.m_PosY + e.VerticalChange;


            // The vertical bounds apply to the body top, and Canvas.Top again subtracts the bar
            // height.
            if ((YY >= this.m_dMinPosY && YY <= this.m_dMaxPosY))
            {
                this.m_PosY = YY;
                this.SetValue(Canvas.TopProperty, this.m_PosY - this.GridTopBar.Height);
            }


        }

        /// <summary>
        /// Notifies listeners only if either coordinate differs from the drag-start snapshot.
        /// </summary>
        private void ThumbTopBar_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            this.m_bIsDragging = false;

            if ((m_PosX_Temp != m_PosX) || (m_PosY_Temp != m_PosY))
            {
                if (this.MyEventDataChanged != null)
                    this.MyEventDataChanged(this, new MyEventArgs02());
            }
        }

        /// <summary>
        /// German month names with a trailing space; 0 and any value outside 1–12 give an empty
        /// string.
        /// </summary>
        private string GetMonthName(int nMonth)
        {
            string strMonthName = "";
            switch (nMonth)
            {
                case 0:
                    strMonthName = "";
                    break;
                case 1:
                    strMonthName = "Januar ";
                    break;
                case 2:
                    strMonthName = "Februar ";
                    break;
                case 3:
                    strMonthName = "März ";
                    break;
                case 4:
                    strMonthName = "April ";
                    break;
                case 5:
                    strMonthName = "Mai ";
                    break;
                case 6:
                    strMonthName = "Juni ";
                    break;
                case 7:
                    strMonthName = "Juli ";
                    break;
                case 8:
                    strMonthName = "August ";
                    break;
                case 9:
                    strMonthName = "September ";
                    break;
                case 10:
                    strMonthName = "Oktober ";
                    break;
                case 11:
                    strMonthName = "November ";
                    break;
                case 12:
                    strMonthName = "Dezember ";
                    break;
            }

            return strMonthName;
        }

        /// <summary>
        /// Per-slot state: m_nDayKind is the kind computed in the last SetDates, m_nDayKindCustomer
        /// an override where 100 means none, and m_Color an explicit colour where Transparent means
        /// none.
        /// </summary>
        public class DayData
        {
            public int m_nNumber;
            public string m_strDay;
            public string m_strMonth;
            public byte m_nDayKind;
            public byte m_nDayKindCustomer;
            public Color m_Color;

            public DayData(int nNumber, string strDay, string strMonth, byte nDayKind)
            {
                m_nNumber = nNumber;
                m_strDay = strDay;
                m_strMonth = strMonth;
                m_nDayKind = nDayKind;
                // New records start with no override and no colour.
                m_nDayKindCustomer = 100;
                m_Color = Colors.Transparent;
            }
        }

    }

}
