//  MyDateControl

namespace Designer
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Input;
    using System.Windows.Shapes;
    using System.Globalization;
    using System.Net;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls.Primitives;
    using Ical.Net;
    using Ical.Net.DataTypes;
    using Ical.Net.CalendarComponents;




    public partial class MyDateControl : UserControl
    {
        //  Properties
        public byte m_nDaysInMonth = 31;
        /// <summary>
        /// m_nFirstDay and m_nLastDay hold the 1-based range of days of the month that the current
        /// render shows. SetDates overwrites both on every call, based on m_bSplit, m_nControlNr
        /// and the product type. SetDayNamesFont loops over the same range for layouts 1 and 2, so
        /// the two stay in step only when SetDayNamesFont runs right after SetDates.
        /// </summary>
        public byte m_nFirstDay = 1;
        public byte m_nLastDay = 1;
        /// <summary>
        /// SetDates acts on only two values here. 0 starts the range at day 1 and 1 starts it at
        /// day 16. Any other value keeps whatever range the previous call left in m_nFirstDay and
        /// m_nLastDay.
        /// </summary>
        public byte m_nControlNr;

        /// <summary>
        /// Year and month exactly as last passed to SetDates, before any product-type remapping.
        /// theRTB_TextChanged passes them back into SetDates to rebuild the same view.
        /// </summary>
        private int m_nYear;
        private int m_nMonth;

        /// <summary>
        /// Chooses many branches in this class. 1 pins the year to 2016 and uses fewer rows or
        /// columns. 3 shows half a month and folds 0-based day indices of 15 and up by 15 in the
        /// index accessors. 4 reads the month argument of SetDates as a week-of-year number. 10 or
        /// more makes SetDates switch the control off.
        /// </summary>
        public byte m_nProductType;
        /// <summary>
        /// Kept equal to GridTopBar.Height by SetThumbSize. The positioning code reads the bar
        /// height from GridTopBar itself, not from this copy.
        /// </summary>
        public double m_dTopBarHight = 60;
        /// <summary>
        /// Page size in pixels. SetPosX and SetPosY read their input as a percentage of it, and the
        /// border, radius and line setters read theirs as per mille of the width. SetInitialValues
        /// therefore has to run first, or all of these sizes come out as 0.
        /// </summary>
        public double m_dCanvasPageWidth;
        public double m_dCanvasPageHeight;
        public int m_nZIndex;
        /// <summary>
        /// Set by theText_MouseLeftButtonDown whenever a day number is clicked. Nothing in this
        /// class resets it.
        /// </summary>
        public bool m_bDayClicked;

        /// <summary>
        /// Position snapshot taken in ThumbTopBar_DragStarted. ThumbTopBar_DragCompleted compares
        /// against it and raises MyEventDataChanged only when the drag really moved the control.
        /// </summary>
        private double m_PosX_Temp;
        private double m_PosY_Temp;

        /// <summary>
        /// While true, theRTB_MouseEnter still clears every note border but does not highlight the
        /// box under the pointer.
        /// </summary>
        public bool m_bUploadRunning;
        public bool m_bDayNames_SeparateRowHeight;
        public bool m_bBoldDayNames;
        public bool m_bDayNamesColor_LikeNumbers;
        public bool m_bDayNames_SeparateColors;
        public bool m_bBoldWorkingDays;
        public bool m_bPublicHolidays;
        public bool m_bSchoolHolidays;
        /// <summary>
        /// Parsed school-holiday calendar, set by ReloadCalendarCollection. It stays null until a
        /// load succeeds, and IsDaySchoolHoliday answers false for every date while it is null.
        /// </summary>
        CalendarCollection m_CalendarCollection;
        public bool m_bBoldWeekNumbers;


        /// <summary>
        /// Bounds that ThumbTopBar_DragDelta applies to the body position; for Y that is canvas top
        /// plus bar height. The caller must set them. While min and max are both 0, a move is
        /// accepted only when the new value is exactly 0.
        /// </summary>
        public double m_dMaxPosX;            //  für Rahmen im Designer
        public double m_dMaxPosY;
        public double m_dMinPosX;
        public double m_dMinPosY;


        /// <summary>
        /// When true, dragging moves the control vertically only, because ThumbTopBar_DragDelta
        /// skips the horizontal part.
        /// </summary>
        public bool m_bCenterX;

        /// <summary>
        /// Master switch. While it is false, SetDates clears the grid and returns. SetDates itself
        /// sets it false for product type 10 or higher. SetDayKind, SetTextBelowDay, SetColumnWidth
        /// and SetRowHeightZusatzTexteAuto return at once while it is false.
        /// </summary>
        public bool m_bShow = true;              // hardcoded bloss nicht ändern!!!



        /// <summary>
        /// Of these four flags, only m_bHasFocus is read in this class, by UpdateActivation.
        /// </summary>
        public bool m_bHasFocus;
        public bool m_bHadFocus;
        public bool m_bIsDragging;
        public bool m_bMouseLeftButtonDown;


        /// <summary>
        /// Last values handed to SetProjectionZ, SetSkewX and SetSkewY, kept so the current
        /// transform can be read back.
        /// </summary>
        public double m_ProjectionZ;
        public double m_dSkewX;
        public double m_dSkewY;

        /// <summary>
        /// SetDates sizes the grid only for values 0 to 3. Any other value gives zero rows and
        /// columns.
        /// </summary>
        public int m_nLayout;                 // 0 Standardkalender, 1 Wochenplan, 2 Tagesplan, 3 ZweiWochen
        /// <summary>
        /// Read only when SetDates chooses the day range. When true, control 0 gets days 1 to 15
        /// and control 1 gets day 16 to month end. When false, control 0 gets the whole month while
        /// control 1 still starts at day 16.
        /// </summary>
        public bool m_bSplit;                // nur 0 und 1 halber Monat   // nicht für Wochenplaner


        public double m_dParentWidth;
        public double m_dParentHeight;

        /// <summary>
        /// When true, each day also gets its reused note TextBoxes in the grid. This changes the
        /// row count of layouts 0, 1 and 3 and the column count of layout 2. The second flag makes
        /// notes use m_colorTextBelowDays_FontColorSeparate instead of the day colour.
        /// </summary>
        public bool m_bTextBelowDays;
        public bool m_bTextBelowDays_FontColorSeparate;

        //**************************************************   Schriften
        private bool m_bUpdateControls = true;

        /// <summary>
        /// Font for the weekday headers. SetDayNamesFont builds a new FontFamily from this name for
        /// every label. The size is used directly as TextBlock.FontSize.
        /// </summary>
        public string m_strFontFamilyDayNames = "Arial";      // C:\WINDOWS\Fonts    "Georgia"   "Lucida Calligraphy"
        public double m_dFontSizeDayNames = 80;
        public double m_dFontSizeDayNamesRel = 80;

        //  Tagesname   Moanag, Diansdog, ...
        public bool m_bShowDayNames = true;
        /// <summary>
        /// Height used for grid row 0 instead of m_dRowHeight. It applies only in layout 0, only
        /// with day names shown and only when m_bDayNames_SeparateRowHeight is set.
        /// </summary>
        public double m_dDayNames_SeparateRowHeight = 40;
        /// <summary>
        /// Default colour for headers. The seven per-weekday colours below replace it label by
        /// label, but only while m_bDayNames_SeparateColors is true.
        /// </summary>
        public Color m_colorDayNames = Colors.Green;

        /// <summary>
        /// Each of these colours is tied to one label of m_DayNames, Monday first. In layouts 1 and
        /// 2 they also override the colour taken from the date numbers.
        /// </summary>
        public Color m_colorDayNames_MO = Colors.Green;
        public Color m_colorDayNames_DI = Colors.Green;
        public Color m_colorDayNames_MI = Colors.Green;
        public Color m_colorDayNames_DO = Colors.Green;
        public Color m_colorDayNames_FR = Colors.Green;
        public Color m_colorDayNames_SA = Colors.Green;
        public Color m_colorDayNames_SO = Colors.Green;

        //  Name der Wochentage
        public DayNames m_DayNames = new DayNames("Mo", "Di", "Mi", "Do", "Fr", "Sa", "So");

        //  Arbeitstage
        public string m_strFontFamilyWorkingDays = "Arial";
        /// <summary>
        /// SetDates and SetDayNamesFont pick a colour by DayData.m_nDayKind: 0 uses
        /// m_colorWorkingDays, 1 m_colorFreeDays, 2 m_colorSpecialDays and 3 m_colorSchoolHolidays.
        /// A day's own m_Color, when not Transparent, overrides all four.
        /// </summary>
        public Color m_colorWorkingDays = Colors.Blue;
        public double m_dFontSizeWorkingDays = 90;
        public double m_dFontSizeWorkingDaysRel = 90;

        //  Freie Tage (aus Eigenschaften)
        public Color m_colorFreeDays = Colors.Red;
        /// <summary>
        /// When set, SetDates starts Saturdays and Sundays as kind 1. A day of kind 1 is later
        /// skipped by the school-holiday step, so such weekends never get the school-holiday colour
        /// or note.
        /// </summary>
        public bool m_bSaturdaysAsFreedays = true;
        public bool m_bSundaysAsFreedays = true;
        /// <summary>
        /// SetDates never computes kind 2 on its own. Days reach this colour only through a
        /// customer kind, set via SetSpecialDaysDates, SetDayKind or SetDayKindOfDay.
        /// </summary>
        public Color m_colorSpecialDays = Colors.DarkGoldenrod;


        //  Feiertage
        public string m_strPublicHolidaysStaat = "Deutschland";
        /// <summary>
        /// m_strPublicHolidaysStaat above chooses which holiday check SetDates calls, by exact
        /// match on three country names; any other value means no public holidays. This field is
        /// the region each check filters by, and the Germany check also accepts "Alle" as every
        /// region.
        /// </summary>
        public string m_strPublicHolidaysCountry = "Sachsen";
        string m_strHolidayText = "";
        /// <summary>
        /// Full holiday name, set by IsDayPublicHolidayDeutschland, which also clears it on entry.
        /// The Swiss check never touches it. The Austrian check sets it only for Easter Sunday.
        /// </summary>
        public string m_strHolidayTextTextField = "";

        //  Schulferien
        string m_strSchoolHolidayText = "";
        /// <summary>
        /// Region name and its subdivision code. CheckSchoolHolidaysCountryCode derives the code
        /// from the name. ReloadCalendarCollection uses the code in both the cache file name and
        /// the web query.
        /// </summary>
        public string m_strSchoolHolidaysCountry = "Sachsen";
        public string m_strSchoolHolidaysCountryCode = "";
        /// <summary>
        /// Used for kind-3 days, and for their notes unless notes have their own colour.
        /// </summary>
        public Color m_colorSchoolHolidays = Colors.Green;


        //  Wochennummern
        public string m_strFontFamilyWeekNumbers = "Arial";
        /// <summary>
        /// m_strWeekNumbersPosition is only ever compared with "left". That value puts week numbers
        /// in column 0 and shifts the days right by one. Any other value puts them in the last
        /// column, column 7 in layout 0.
        /// </summary>
        public bool m_bShowWeekNumbers = true;
        public Color m_colorWeekNumbers = Colors.Gray;
        public double m_dFontSizeWeekNumbers = 60;
        public double m_dFontSizeWeekNumbersRel = 60;
        public string m_strWeekNumbersPosition = "right";      // links oder rechts

        //  Position
        public double m_PosX = 100;
        /// <summary>
        /// m_PosX and m_PosY are the absolute canvas position of the calendar body in pixels. The
        /// Rel fields are the percentages they are derived from, and SetPosX and SetPosY keep each
        /// pair in step.
        /// </summary>
        public double m_PosY = 2000;
        public double m_PosXRel = 2;
        public double m_PosYRel = 5;

        /// <summary>
        /// Base sizes for every row and column SetDates creates. Layout 2 note columns are
        /// m_dColumnWidth times m_dColumn2WidthZusatz wide, e.g. 40 times 4 gives 160.
        /// </summary>
        public double m_dRowHeight = 40;
        public double m_dColumnWidth = 40;

        /// <summary>
        /// Number of note columns per day in layout 2. Each one needs its own second index in
        /// ArrayTexts, so it can be at most 10.
        /// </summary>
        public int m_nNumberOfAdditionalColumns = 1;  // für TextBelowDays
        public double m_dColumn2WidthZusatz = 4;

        /// <summary>
        /// A 31 by 10 grid of note TextBoxes, created once in the constructor. The first index is
        /// the position of the day within the rendered range, where 0 is m_nFirstDay, not the day
        /// of the month. The second index is the note column. ArrayDays below uses the same first
        /// index. The boxes survive every SetDates, so their text persists across re-renders.
        /// </summary>
        Array ArrayTexts = Array.CreateInstance(typeof(TextBox), 31, 10);

        /// <summary>
        /// Font size of the note boxes, set on each box placed by SetDates.
        /// </summary>
        public double m_dFontSizeTextBelowDays = 90;
        public double m_dFontSizeTextBelowDaysRel = 90;

        /// <summary>
        /// Uniform scale applied around the top centre of each note box in layouts other than 2.
        /// Layout 2 always uses scale 1.
        /// </summary>
        public double m_dTextBelowDays_Scale = 1;
        public Color m_colorTextBelowDays_FontColorSeparate = Color.FromArgb(255, 0, 200, 200);

        //  Border Design
        public Color m_colorBorder = Color.FromArgb(255, 0, 200, 200);
        /// <summary>
        /// Stored only when SetBackgroundColor gets a colour other than Transparent.
        /// </summary>
        public Color m_colorBackground = Colors.Gray;
        /// <summary>
        /// Pixel border width from SetBorderThickness. In layout 2, when it is exactly 0, SetLinesH
        /// also draws a line below the last row.
        /// </summary>
        private double m_dBorderThickness;

        /// <summary>
        /// SetDates draws horizontal lines only when m_bShowLinesH is set. In that case
        /// m_bShowLinesV also makes theRTB_TextChanged rebuild the grid after each note edit.
        /// </summary>
        public bool m_bShowLinesH;
        /// <summary>
        /// Thickness in per mille of the page width: a page 2000 pixels wide and a value of 10 give
        /// a 20 pixel stroke.
        /// </summary>
        public double m_dLinesHThickness = 10;
        public Color m_colorLinesH = Color.FromArgb(255, 0, 200, 200);
        public Color m_colorLinesH2 = Color.FromArgb(255, 0, 200, 200);
        /// <summary>
        /// Solid wins when both flags are set. With both false, the line gets no Stroke at all.
        /// </summary>
        public bool m_bLinesH_Color_Solid = true;
        public bool m_bLinesH_Color_Linear;
        public bool m_bShowLinesV;
        public double m_dLinesVThickness = 10;
        public Color m_colorLinesV = Color.FromArgb(255, 0, 200, 200);
        public Color m_colorLinesV2 = Color.FromArgb(255, 0, 200, 200);
        public bool m_bLinesV_Color_Solid = true;
        public bool m_bLinesV_Color_Linear;
        //**************************************************   Schriften


        Array ArrayDays = Array.CreateInstance(typeof(DayData), 31);
        /// <summary>
        /// Copy of the fields of the last clicked day, filled by theText_MouseLeftButtonDown.
        /// SetDayKind finds its target by the m_strDay text of this copy.
        /// </summary>
        public DayData m_ActiveDay = new DayData(0, "", "", 0);



        /// <summary>
        /// Copied from the SetDates argument on each render. When true, every note box placed gets
        /// an orange border and fades in over two seconds.
        /// </summary>
        public bool m_bAnimationTextsBelowDays;




        /// <summary>
        /// Creates all 31 DayData entries and 310 note TextBoxes once and wires their handlers
        /// here. SetDates can then re-add the same boxes after clearing LayoutRoot without
        /// attaching any handler a second time. InitializeComponent must run first, because the
        /// later methods use the named elements it creates.
        /// </summary>
        public MyDateControl()
        {
            this.InitializeComponent();

            for (int iRow = 0; iRow < 31; iRow++)
            {
                // The position index also serves as the initial m_nNumber. SetDates replaces it
                // with the real day of the month.
                DayData theDayData = new DayData(iRow, "", "", 0);
                this.ArrayDays.SetValue(theDayData, iRow);

                for (int iCol = 0; iCol < 10; iCol++)
                {
                    TextBox theRTB = new TextBox();
                    this.ArrayTexts.SetValue(theRTB, iRow, iCol);

                    // These four handlers stay attached for the lifetime of the control.
                    // Program-made text changes are filtered by m_bUpdateControls, not by
                    // detaching.
                    theRTB.TextChanged += new TextChangedEventHandler(this.theRTB_TextChanged);
                    theRTB.MouseEnter += new MouseEventHandler(this.theRTB_MouseEnter);
                    theRTB.MouseLeave += new MouseEventHandler(this.theRTB_MouseLeave);
                    theRTB.PreviewMouseDown += new MouseButtonEventHandler(this.TheRTB_PreviewMouseDown);

                    // Wrapping, hidden scrollbars and a transparent background make each note read
                    // as plain text laid over its calendar cell.
                    theRTB.TextWrapping = TextWrapping.Wrap;
                    theRTB.Background = new SolidColorBrush(Colors.Transparent);
                    theRTB.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    theRTB.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Raises MyEventTextBoxClicked for any mouse button in any note box. The args are empty,
        /// so listeners learn only that this control was clicked, not which box.
        /// </summary>
        private void TheRTB_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (MyEventTextBoxClicked != null)
            {
                MyEventTextBoxClicked.Invoke(this, new MyEventArgs02());     // RaiseEvent
            }
        }



        /// <summary>
        /// Event payload with no data. Both events use it only as a signal.
        /// </summary>
        public class MyEventArgs02 : EventArgs
        {
            public MyEventArgs02()
            {
            }
        }
        /// <summary>
        /// MyEventDataChanged is raised after a drag that changed the position, and after user
        /// edits to a note while m_bUpdateControls is true.
        /// </summary>
        public event EventHandler<MyEventArgs02> MyEventDataChanged;
        public event EventHandler<MyEventArgs02> MyEventTextBoxClicked;



        /// <summary>
        /// Stores page size and product type. The page size feeds every relative size setter, and
        /// the product type changes SetDates and every index accessor, so this call belongs before
        /// any of them.
        /// </summary>
        public void SetInitialValues(double dCanvasPageWidth, double dCanvasPageHeight, byte nProductType)
        {
            this.m_dCanvasPageWidth = dCanvasPageWidth;
            this.m_dCanvasPageHeight = dCanvasPageHeight;
            this.m_nProductType = nProductType;
        }




        /// <summary>
        /// Sets both the top bar height and its first column width to dValue, then reapplies
        /// SetPosY. That is needed because Canvas.Top is the body position minus the bar height:
        /// with m_PosY 500 and a new 80 pixel bar, the top moves to 420 and the calendar body stays
        /// where it was. Layout errors are shown in a message box.
        /// </summary>
        public void SetThumbSize(double dValue)
        {
            try
            {
                GridLength theGridLength = new GridLength(dValue);

                this.GridTopBar.ColumnDefinitions[0].Width = theGridLength;
                this.GridTopBar.Height = dValue;

                this.m_dTopBarHight = dValue;

                SetPosY(m_PosYRel);
            }
            catch (Exception salzburg3)
            {
                MessageBox.Show("Ausnahme bei SetThumbSize:\n" + salzburg3.Message);
            }
        }





        /// <summary>
        /// dValue is a percentage of the page width. A width of 2000 and a value of 5 give m_PosX
        /// 100, which goes straight to Canvas.Left.
        /// </summary>
        public void SetPosX(double dValue)  //  relativ
        {
            this.m_PosXRel = dValue;
            this.m_PosX = this.m_dCanvasPageWidth / 100.0 * dValue;
            this.SetValue(Canvas.LeftProperty, this.m_PosX);
        }




        /// <summary>
        /// dValue is a percentage of the page height, and m_PosY marks where the body starts. The
        /// top bar sits above it, so Canvas.Top is m_PosY minus the bar height. A height of 3000
        /// and a value of 10 give m_PosY 300 and, with a 60 pixel bar, Top 240.
        /// </summary>
        public void SetPosY(double dValue)  //  relativ
        {
            this.m_PosYRel = dValue;
            this.m_PosY = this.m_dCanvasPageHeight / 100.0 * dValue;
            this.SetValue(Canvas.TopProperty, (m_PosY - GridTopBar.Height));
        }



        /// <summary>
        /// Shows the drag bar and its move cursor only while m_bHasFocus is true. When unfocused,
        /// the bar is made fully transparent rather than collapsed, so it keeps its space and the
        /// body does not shift.
        /// </summary>
        public void UpdateActivation()
        {
            if (this.m_bHasFocus.Equals(false))
            {
                this.GridTopBar.Opacity = 0.0;
                this.ThumbTopBar.Cursor = null;
            }
            else
            {
                this.GridTopBar.Opacity = 1.0;
                this.ThumbTopBar.Cursor = Cursors.SizeAll;
            }
        }



        public void SetProjectionZ(double dValue)
        {
            // The projection is centred on Transformer only once Transformer has a measured size.
            // Before the first layout pass, the previous centre is kept and only the angle
            // changes.
            if (this.Transformer.ActualWidth > 0.0 && this.Transformer.ActualHeight > 0.0)
            {
                this.PlaneProjectionDays.CenterX = Transformer.ActualWidth / 2.0;
                this.PlaneProjectionDays.CenterY = Transformer.ActualHeight / 2.0;
            }

            this.PlaneProjectionDays.Angle = dValue;

            this.m_ProjectionZ = dValue;
        }


        public void SetSkewX(double dValue)
        {
            // The chained assignment stores the angle and applies it to the skew transform in one
            // step.
            this.SkewTransformDays.AngleX = this.m_dSkewX = dValue;
        }

        public void SetSkewY(double dValue)
        {
            this.SkewTransformDays.AngleY = this.m_dSkewY = dValue;
        }



        /// <summary>
        /// Seven weekday labels, Monday first. The control keeps one instance in m_DayNames, which
        /// SetDayNamesText writes and SetDayNamesFont reads.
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
            /// Joins the labels from Monday to Sunday with ';', e.g. Mo;Di;Mi;Do;Fr;Sa;So.
            /// Deserialze splits at the first six separators, so only the Sunday label may itself
            /// contain ';' and still survive the round trip.
            /// </summary>
            public string Serialize()
            {
                return this.Mo + ";" + this.Di + ";" + this.Mi + ";" + this.Do + ";" + this.Fr + ";" + this.Sa + ";" + this.So;
            }

            /// <summary>
            /// Cuts the input at each ';' from left to right, assigning one label per cut. With
            /// fewer than six separators, IndexOf returns -1 and Substring throws, and a null input
            /// throws as well. In both cases the message box is shown, the labels already assigned
            /// keep their new values and the rest keep the old ones. Everything after the sixth
            /// separator becomes the Sunday label.
            /// </summary>
            public void Deserialze(string strInput)
            {
                try
                {
                    string strTrenner = ";";
                    int nPos = strInput.IndexOf(strTrenner);
                    this.Mo = strInput.Substring(0, nPos);
                    strInput = strInput.Substring(nPos + 1);

                    nPos = strInput.IndexOf(strTrenner);
                    this.Di = strInput.Substring(0, nPos);
                    strInput = strInput.Substring(nPos + 1);

                    nPos = strInput.IndexOf(strTrenner);
                    this.Mi = strInput.Substring(0, nPos);
                    strInput = strInput.Substring(nPos + 1);

                    nPos = strInput.IndexOf(strTrenner);
                    this.Do = strInput.Substring(0, nPos);
                    strInput = strInput.Substring(nPos + 1);

                    nPos = strInput.IndexOf(strTrenner);
                    this.Fr = strInput.Substring(0, nPos);
                    strInput = strInput.Substring(nPos + 1);

                    nPos = strInput.IndexOf(strTrenner);
                    this.Sa = strInput.Substring(0, nPos);
                    this.So = strInput.Substring(nPos + 1);
                }
                catch (Exception AfterServerEntry)
                {
                    MessageBox.Show("Fehler bei DayNames.Deserialze:\n" + AfterServerEntry.Message);
                }
            }
        }




        /// <summary>
        /// Only replaces the stored labels. The grid shows them after the next SetDates, which
        /// calls SetDayNamesFont.
        /// </summary>
        public void SetDayNamesText(string strMo, string strDi, string strMi, string strDo, string strFr, string strSa, string strSo)
        {
            this.m_DayNames.Mo = strMo;
            this.m_DayNames.Di = strDi;
            this.m_DayNames.Mi = strMi;
            this.m_DayNames.Do = strDo;
            this.m_DayNames.Fr = strFr;
            this.m_DayNames.Sa = strSa;
            this.m_DayNames.So = strSo;
        }





        /// <summary>
        /// Adds weekday header TextBlocks to LayoutRoot. It relies on SetDates having already
        /// cleared the grid, created its rows and columns and refreshed ArrayDays. It removes
        /// nothing, so a second call adds a second set of labels. nYear and nMonth are the values
        /// after SetDates' remapping; layouts 1 and 2 use them to find the weekday of each day.
        /// </summary>
        public void SetDayNamesFont(int nYear, int nMonth)
        {
            // nMax is the label count for layouts 0 and 3: seven or fourteen. The values set for
            // the other layouts are not used, because layouts 1 and 2 loop from m_nFirstDay to
            // m_nLastDay instead.
            int nMax = 0;
            System.Globalization.Calendar theCalendarType = DateTimeFormatInfo.CurrentInfo.Calendar;

            switch (this.m_nLayout)
            {
                case 0:
                    nMax = 7;
                    break;
                case 1:
                    nMax = this.m_nDaysInMonth;
                    break;
                case 2:
                    nMax = this.m_nDaysInMonth;
                    break;
                case 4:
                    nMax = this.m_nDaysInMonth;
                    break;
                case 3: // zwei Wochenpläne
                    nMax = 14;
                    break;
            }
            // Position within the rendered range, used to read ArrayDays in layouts 1 and 2. It
            // advances once per label, just as the day loop in SetDates does.
            int nRow = 0;       // zur Bestimmung der Index von theDayData
            
            // Layouts 0 and 3 label the weekdays by fixed position, Monday first, whatever the
            // month.
            if (this.m_nLayout == 0 || 3 == this.m_nLayout)
            {
                for (int i = 1; i <= nMax; i++)
                {
                    TextBlock theText = new TextBlock();
                    theText.FontSize = this.m_dFontSizeDayNames;

                    // All header labels share font, size and weight. Only their text and, with
                    // separate colours, their foreground differ.
                    theText.FontWeight = this.m_bBoldDayNames ? FontWeights.Bold : FontWeights.Normal;
                    theText.FontFamily = new FontFamily(this.m_strFontFamilyDayNames);
                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames);
                    theText.HorizontalAlignment = HorizontalAlignment.Center;
                    theText.VerticalAlignment = VerticalAlignment.Center;

                    // Layout 0 puts one header per weekday in row 0. With week numbers on the
                    // left, every header moves one column right, the same shift SetDates applies
                    // to the date cells.
                    if (0 == this.m_nLayout)
                    {
                        switch (i)
                        {
                            case 1:
                                theText.Text = this.m_DayNames.Mo;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_MO);
                                }
                                break;
                            case 2:
                                theText.Text = this.m_DayNames.Di;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_DI);
                                }
                                break;
                            case 3:
                                theText.Text = this.m_DayNames.Mi;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_MI);
                                }
                                break;
                            case 4:
                                theText.Text = this.m_DayNames.Do;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_DO);
                                }
                                break;
                            case 5:
                                theText.Text = this.m_DayNames.Fr;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_FR);
                                }
                                break;
                            case 6:
                                theText.Text = this.m_DayNames.Sa;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_SA);
                                }
                                break;
                            case 7:
                                theText.Text = this.m_DayNames.So;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_SO);
                                }
                                break;
                        }


                        this.LayoutRoot.Children.Add(theText);

                        if (this.m_bShowWeekNumbers && this.m_strWeekNumbersPosition.Equals("left"))
                        {
                            Grid.SetColumn(theText, i);
                        }
                        else
                        {
                            Grid.SetColumn(theText, i - 1);
                        }
                        Grid.SetRow(theText, 0);
                    }




                    else if (3 == this.m_nLayout)       // Spalte= Tag,   Zeile = Week
                    {
                        // Layout 3 shows two weeks side by side. Labels 1 to 7 and 8 to 14
                        // therefore repeat Monday to Sunday, and i minus 1 places the second week
                        // in columns 7 to 13.
                        switch (i)
                        {
                            case 1:     //  Montag
                            case 8:
                                theText.Text = this.m_DayNames.Mo;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_MO);
                                }
                                break;
                            case 2:
                            case 9:
                                theText.Text = this.m_DayNames.Di;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_DI);
                                }
                                break;
                            case 3:
                            case 10:
                                theText.Text = this.m_DayNames.Mi;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_MI);
                                }
                                break;
                            case 4:
                            case 11:
                                theText.Text = this.m_DayNames.Do;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_DO);
                                }
                                break;
                            case 5:
                            case 12:
                                theText.Text = this.m_DayNames.Fr;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_FR);
                                }
                                break;
                            case 6:
                            case 13:
                                theText.Text = this.m_DayNames.Sa;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_SA);
                                }
                                break;
                            case 7:
                            case 14:
                                theText.Text = this.m_DayNames.So;
                                if (this.m_bDayNames_SeparateColors)
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorDayNames_SO);
                                }
                                break;
                        }

                        this.LayoutRoot.Children.Add(theText);
                        Grid.SetColumn(theText, i - 1);
                        Grid.SetRow(theText, 0);
                    }

                    nRow += 1;
                }
            }



            else if (1 == this.m_nLayout || 2 == this.m_nLayout)  //  Wochenplan  untereinander
            {
                // Layouts 1 and 2 get one label per rendered day. nCountRows is the grid index and
                // advances together with nRow.
                int nCountRows = 0;

                for (int i = this.m_nFirstDay; i <= this.m_nLastDay; i++)
                {
                    TextBlock theText = new TextBlock();
                    theText.FontSize = this.m_dFontSizeDayNames;

                    theText.FontWeight = this.m_bBoldDayNames ? FontWeights.Bold : FontWeights.Normal;
                    theText.FontFamily = new FontFamily(this.m_strFontFamilyDayNames);

                    // Reads the DayData that SetDates filled for the same position just before
                    // this call, so the label can take the colour of its date number.
                    DayData theDayData = (DayData)this.ArrayDays.GetValue(nRow);

                    // With m_bDayNamesColor_LikeNumbers, an explicit day colour wins; otherwise
                    // the day-kind colour is used, and a kind outside 0 to 3 leaves the default
                    // foreground. Without the flag, all labels use m_colorDayNames. Separate
                    // per-weekday colours override both below.
                    if (this.m_bDayNamesColor_LikeNumbers)
                    {
                        if (!theDayData.m_Color.Equals(Colors.Transparent))
                        {
                            theText.Foreground = new SolidColorBrush(theDayData.m_Color);
                        }
                        else
                        {
                            switch (theDayData.m_nDayKind)
                            {
                                case 0:
                                    theText.Foreground = new SolidColorBrush(this.m_colorWorkingDays);
                                    break;
                                case 1:
                                    theText.Foreground = new SolidColorBrush(this.m_colorFreeDays);
                                    break;
                                case 2:
                                    theText.Foreground = new SolidColorBrush(this.m_colorSpecialDays);
                                    break;
                                case 3:
                                    theText.Foreground = new SolidColorBrush(this.m_colorSchoolHolidays);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames);
                    }
                    theText.HorizontalAlignment = HorizontalAlignment.Center;
                    theText.VerticalAlignment = VerticalAlignment.Center;

                    // Layout 1 lays the days out left to right, so each label takes the column of
                    // its day in row 0.
                    if (1 == this.m_nLayout)
                    {
                        // With product type 4 the rendered days are positions 1 to 7 of one week,
                        // so i itself gives the weekday, with 1 being Monday. Otherwise the
                        // weekday comes from the real date.
                        if (this.m_nProductType.Equals((byte)4))
                        {
                            switch (i)
                            {
                                case 1:     //  Montag
                                    theText.Text = this.m_DayNames.Mo;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_MO);
                                    }
                                    break;
                                case 2:
                                    theText.Text = this.m_DayNames.Di;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_DI);
                                    }
                                    break;
                                case 3:
                                    theText.Text = this.m_DayNames.Mi;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_MI);
                                    }
                                    break;
                                case 4:
                                    theText.Text = this.m_DayNames.Do;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_DO);
                                    }
                                    break;
                                case 5:
                                    theText.Text = this.m_DayNames.Fr;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_FR);
                                    }
                                    break;
                                case 6:
                                    theText.Text = this.m_DayNames.Sa;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_SA);
                                    }
                                    break;
                                case 7:
                                    theText.Text = this.m_DayNames.So;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_SO);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // i is a real day of the remapped month here, so the label follows the
                            // calendar. For example, day 1 of a month that starts on a Thursday
                            // gets the Do label.
                            DateTime theDateTime = new DateTime(nYear, nMonth, i);
                            System.DayOfWeek theDayOfWeek = theDateTime.DayOfWeek;

                            switch (theDayOfWeek)
                            {
                                case DayOfWeek.Monday:
                                    theText.Text = this.m_DayNames.Mo;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_MO);
                                    }
                                    break;
                                case DayOfWeek.Tuesday:
                                    theText.Text = this.m_DayNames.Di;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_DI);
                                    }
                                    break;
                                case DayOfWeek.Wednesday:
                                    theText.Text = this.m_DayNames.Mi;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_MI);
                                    }
                                    break;
                                case DayOfWeek.Thursday:
                                    theText.Text = this.m_DayNames.Do;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_DO);
                                    }
                                    break;
                                case DayOfWeek.Friday:
                                    theText.Text = this.m_DayNames.Fr;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_FR);
                                    }
                                    break;
                                case DayOfWeek.Saturday:
                                    theText.Text = this.m_DayNames.Sa;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_SA);
                                    }
                                    break;
                                case DayOfWeek.Sunday:
                                    theText.Text = this.m_DayNames.So;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_SO);
                                    }
                                    break;
                            }
                        }



                        this.LayoutRoot.Children.Add(theText);             //  <<<   *.xaml.cs
                        Grid.SetColumn(theText, nCountRows);                 //  <<<   *.xaml.cs
                        Grid.SetRow(theText, 0);
                    }

                    else if (2 == this.m_nLayout)
                    {
                        // Layout 2 lays the days out top to bottom. The labels share one column
                        // and each takes the row of its day.
                        if (this.m_nProductType.Equals((byte)4))
                        {
                            switch (i)
                            {
                                case 1:     //  Montag
                                    theText.Text = this.m_DayNames.Mo;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_MO);
                                    }
                                    break;
                                case 2:
                                    theText.Text = this.m_DayNames.Di;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_DI);
                                    }
                                    break;
                                case 3:
                                    theText.Text = this.m_DayNames.Mi;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_MI);
                                    }
                                    break;
                                case 4:
                                    theText.Text = this.m_DayNames.Do;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_DO);
                                    }
                                    break;
                                case 5:
                                    theText.Text = this.m_DayNames.Fr;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_FR);
                                    }
                                    break;
                                case 6:
                                    theText.Text = this.m_DayNames.Sa;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_SA);
                                    }
                                    break;
                                case 7:
                                    theText.Text = this.m_DayNames.So;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_SO);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            DateTime theDateTime = new DateTime(nYear, nMonth, i);
                            DayOfWeek theDayOfWeek = theDateTime.DayOfWeek;

                            switch (theDayOfWeek)
                            {
                                case DayOfWeek.Monday:
                                    theText.Text = this.m_DayNames.Mo;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_MO);
                                    }
                                    break;
                                case DayOfWeek.Tuesday:
                                    theText.Text = this.m_DayNames.Di;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_DI);
                                    }
                                    break;
                                case DayOfWeek.Wednesday:
                                    theText.Text = this.m_DayNames.Mi;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_MI);
                                    }
                                    break;
                                case DayOfWeek.Thursday:
                                    theText.Text = this.m_DayNames.Do;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_DO);
                                    }
                                    break;
                                case DayOfWeek.Friday:
                                    theText.Text = this.m_DayNames.Fr;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_FR);
                                    }
                                    break;
                                case DayOfWeek.Saturday:
                                    theText.Text = this.m_DayNames.Sa;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_SA);
                                    }
                                    break;
                                case DayOfWeek.Sunday:
                                    theText.Text = this.m_DayNames.So;
                                    if (this.m_bDayNames_SeparateColors)
                                    {
                                        theText.Foreground = new SolidColorBrush(this.m_colorDayNames_SO);
                                    }
                                    break;
                            }
                        }



                        this.LayoutRoot.Children.Add(theText);             //  <<<   *.xaml.cs
                        // When week numbers are on, column 0 belongs to them and the names move to
                        // column 1.
                        if (this.m_bShowWeekNumbers.Equals(false))
                        {
                            Grid.SetColumn(theText, 0);                        //  <<<   *.xaml.cs
                        }
                        else
                        {
                            Grid.SetColumn(theText, 1);                        //  <<<   *.xaml.cs
                        }
                        Grid.SetRow(theText, nCountRows);                        //  <<<   *.xaml.cs
                    }
                    // nCountRows and nRow advance together; one places the label in the grid and
                    // the other indexes ArrayDays.
                    nCountRows += 1;

                    nRow += 1;
                }
            }




            // Layout 0 only: a "W" caption heads the week-number column. With notes on, it aligns
            // to the top of the taller header row.
            if (this.m_nLayout == 0 && this.m_bShowWeekNumbers)   //  Wochennummer links oben
            {
                TextBlock theWeek = new TextBlock();
                theWeek.Text = "W";
                theWeek.FontSize = this.m_dFontSizeWeekNumbers;
                theWeek.FontWeight = this.m_bBoldWeekNumbers.Equals(true) ? FontWeights.Bold : FontWeights.Normal;
                theWeek.FontFamily = new FontFamily(this.m_strFontFamilyWeekNumbers);
                theWeek.Foreground = new SolidColorBrush(this.m_colorWeekNumbers);
                theWeek.HorizontalAlignment = HorizontalAlignment.Center;

                if (this.m_bTextBelowDays)
                {
                    theWeek.VerticalAlignment = VerticalAlignment.Top;
                }
                else
                {
                    theWeek.VerticalAlignment = VerticalAlignment.Center;
                }


                this.LayoutRoot.Children.Add(theWeek);                //  <<<   *.xaml.cs

                // "left" puts the caption in column 0. Otherwise it goes to column 7, the eighth
                // column SetDates adds when week numbers are shown.
                if (this.m_bShowWeekNumbers && this.m_strWeekNumbersPosition.Equals("left"))
                {
                    Grid.SetColumn(theWeek, 0);
                }
                else
                {
                    Grid.SetColumn(theWeek, 7); // bei der Position links unten, letzte Spalte
                }

                Grid.SetRow(theWeek, 0);
            }
        }




        /// <summary>
        /// Walks every day of nYear and counts how often the week number changes, using
        /// first-four-day weeks that start on Monday. Days at the start of January that still
        /// belong to the previous year's last week form their own run and count too. On an
        /// exception it shows a message and returns the count reached so far. For product type 4,
        /// SetDates compares the result with the requested week to find the year's last week.
        /// </summary>
        public int GetNumberOfWeeks(int nYear)
        {
            int nWeeks = 0;
            try
            {
                System.Globalization.Calendar currentCalendar = DateTimeFormatInfo.CurrentInfo.Calendar;

                int nNow = 0;
                int nPrev = 0;

                int nMax;
                DateTime theDateTime;
                for (int nMonth = 1; nMonth <= 12; nMonth++)
                {
                    nMax = currentCalendar.GetDaysInMonth(nYear, nMonth);

                    for (int nDay = 1; nDay <= nMax; nDay++)
                    {
                        theDateTime = new DateTime(nYear, nMonth, nDay);

                        nNow = currentCalendar.GetWeekOfYear(theDateTime,
                                          CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

                        // nPrev starts at 0, so the first day of the year always counts as a
                        // change.
                        if (nNow.Equals(nPrev).Equals(false))
                        {
                            nPrev = nNow;
                            nWeeks += 1;
                        }
                    }
                }
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("GetNumberOfWeeks:  " + AfterServerEntry.Message);
            }
            return nWeeks;
        }




        /// <summary>
        /// Rebuilds the whole grid for one month, half month or week. It stores the raw arguments,
        /// remaps them by product type, clears LayoutRoot, works out the day range and the table
        /// weeks, and creates rows and columns for m_nLayout. Then it walks the days: each gets a
        /// number TextBlock and its reused note boxes, coloured by day kind, public holiday and
        /// school holiday, plus week labels. It ends with the automatic note row height, weekday
        /// headers and grid lines. bForceSchoolHolidayText lets school-holiday names replace
        /// existing notes.
        /// </summary>
        public void SetDates(int nYear, int nMonth, bool bAnimationTextsBelowDays = false, bool bForceSchoolHolidayText = false)
        {
            // The raw values are stored before any remapping, so a later rebuild can call SetDates
            // with exactly the same arguments.
            this.m_nYear = nYear;
            this.m_nMonth = nMonth;

            // Product type 1 always renders year 2016, whatever year is passed. The stored m_nYear
            // still keeps the passed value.
            if (this.m_nProductType.Equals((byte)1))
            {
                nYear = 2016;
            }


            // A hidden control, or a month below 1, leaves an empty grid with no row or column
            // definitions.
            if (this.m_bShow.Equals(false) || nMonth < 1)
            {
                this.LayoutRoot.Children.Clear();
                this.LayoutRoot.ColumnDefinitions.Clear();
                this.LayoutRoot.RowDefinitions.Clear();
                return;
            }
            // From product type 10 up, the control switches itself off. Every later call then
            // stops at the check above and clears the grid.
            if (this.m_nProductType >= 10)
            {
                this.m_bShow = false;
                return;
            }

            try
            {
                // Cleared for the whole rebuild, because text written below into the reused boxes
                // would otherwise fire theRTB_TextChanged, which can call SetDates again. It is
                // set back at the end of the try block.
                this.m_bUpdateControls = false;
                this.m_bAnimationTextsBelowDays = bAnimationTextsBelowDays;



                // Clearing the children detaches the reused note boxes. An element can have only
                // one visual parent, so they must be removed before the day loop adds them again.
                this.LayoutRoot.Children.Clear();
                this.LayoutRoot.ColumnDefinitions.Clear();
                this.LayoutRoot.RowDefinitions.Clear();


                bool bTopMonth = true;

                // Product type 3 counts half months. An odd nMonth is the first half of month
                // (n+1)/2 and an even nMonth is the second half of month n/2. nMonth 5 gives month
                // 3, days 1 to 15; nMonth 6 gives month 3, day 16 to month end.
                if (3 == this.m_nProductType)
                {
                    if (0 == nMonth % 2)
                    {
                        bTopMonth = false;
                        nMonth = nMonth / 2;
                    }
                    else
                    {
                        nMonth = (nMonth + 1) / 2;
                    }
                }

                System.Globalization.Calendar currentCalendar = DateTimeFormatInfo.CurrentInfo.Calendar;

                // These defaults matter only for product type 4. It skips the block below and
                // later sets both week values from nMonth.
                int nWeekFirstOfMonth = 1;
                System.DateTime theDateTimeFirstDayOfMonth = new System.DateTime(nYear, 1, 1);

                int nWeekLastOfMonth = 1;
                System.DateTime theDateTimeLastDayOfMonth = new System.DateTime(nYear, 1, 1);

                if (this.m_nProductType != 4)
                {
                    theDateTimeFirstDayOfMonth = new System.DateTime(nYear, nMonth, 1);
                    // Table weeks use CalendarWeekRule.FirstDay, where the week holding the first
                    // of January is week 1. Last week minus first week plus 1 is then the number
                    // of grid weeks: a month running from a Wednesday in week 9 to a Friday in
                    // week 13 spans 5 table weeks. The printed week numbers use FirstFourDayWeek
                    // instead.
                    nWeekFirstOfMonth = currentCalendar.GetWeekOfYear(theDateTimeFirstDayOfMonth, CalendarWeekRule.FirstDay, DayOfWeek.Monday);

                    // GetDaysInMonth returns 28 to 31 here, so the conversion to byte cannot
                    // overflow.
                    this.m_nDaysInMonth = Convert.ToByte(currentCalendar.GetDaysInMonth(nYear, nMonth));

                    theDateTimeLastDayOfMonth = new System.DateTime(nYear, nMonth, this.m_nDaysInMonth);
                    nWeekLastOfMonth = currentCalendar.GetWeekOfYear(theDateTimeLastDayOfMonth, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                }



                // With m_bSplit, the control number picks the half. Without it, control 0 shows
                // the whole month and control 1 shows day 16 to the end.
                if (this.m_bSplit.Equals(false))    //  Vollmonat
                {
                    if (this.m_nControlNr.Equals((byte)0))
                    {
                        this.m_nFirstDay = 1;
                        this.m_nLastDay = this.m_nDaysInMonth;
                    }
                    else if (this.m_nControlNr.Equals((byte)1))
                    {
                        this.m_nFirstDay = 16;
                        this.m_nLastDay = this.m_nDaysInMonth;
                    }
                }
                else    // halber Monat
                {
                    if (this.m_nControlNr.Equals((byte)0))
                    {
                        this.m_nFirstDay = 1;
                        this.m_nLastDay = 15;
                    }
                    else if (this.m_nControlNr.Equals((byte)1))
                    {
                        this.m_nFirstDay = 16;
                        this.m_nLastDay = this.m_nDaysInMonth;
                    }
                }


                if (3 == this.m_nProductType)
                {
                    // Top half: day 15 always falls exactly two weeks after day 1, so days 1 to 15
                    // span exactly three table weeks.
                    if (bTopMonth.Equals(true))     // obere Hälfte
                    {
                        nWeekLastOfMonth = nWeekFirstOfMonth + 2;   //  oberste = rote Zeile gleich unterste rote Zeile

                        this.m_nLastDay = 15;
                    }
                    else                        // untere Hälfte
                    {
                        // Bottom half: the first table week moves to the week that holds day 16.
                        // Day 15 is always two weeks after day 1. If day 15 is a Sunday, day 16
                        // starts a new week and the shift is three; otherwise day 16 shares the
                        // week of day 15 and the shift is two.
                        DateTime dt = new DateTime(nYear, nMonth, 15);
                        System.DayOfWeek dow = dt.DayOfWeek;
                        if (dow.Equals(DayOfWeek.Sunday))
                        {
                            nWeekFirstOfMonth = nWeekFirstOfMonth + 3;   //  oberste = rote Zeile
                        }
                        else
                        {
                            nWeekFirstOfMonth = nWeekFirstOfMonth + 2;   //  oberste = rote Zeile
                        }

                        this.m_nFirstDay = 16;
                        this.m_nLastDay = this.m_nDaysInMonth;
                    }

                    // Day count of the half: 31 minus 16 plus 1 gives 16 for the second half of a
                    // 31-day month. SetRowHeightZusatzTexteAuto and theRTB_MouseEnter loop over
                    // this count.
                    this.m_nDaysInMonth = Convert.ToByte(this.m_nLastDay - this.m_nFirstDay + 1);
                }
                else if (4 == this.m_nProductType)
                {
                    // Product type 4: nMonth is the week of the year, the range is seven day
                    // positions, and the grid has a single table week.
                    this.m_nDaysInMonth = 7;
                    nWeekFirstOfMonth = nWeekLastOfMonth = nMonth;
                    this.m_nFirstDay = 1;
                    this.m_nLastDay = 7;
                }




                int nCols = 0;
                int nRows = 0;
                switch (this.m_nLayout)
                {
                    // Layout 0 has seven day columns plus one for week numbers. Rows are one
                    // header plus one per table week, or, with notes, two per week (number row and
                    // note row) plus the header. Five weeks give 6 rows, or 11 with notes.
                    case 0: // Standardkalender
                        nCols = 8;
                        if (this.m_bShowWeekNumbers.Equals(false))
                        {
                            nCols = nCols - 1;
                        }

                        if (this.m_bTextBelowDays)
                        {
                            nRows = (nWeekLastOfMonth - nWeekFirstOfMonth + 1) * 2 + 1;
                        }
                        else
                        {
                            nRows = nWeekLastOfMonth - nWeekFirstOfMonth + 1;
                            nRows++;    // Tagesnamen
                        }
                        break;
                    // Layout 1 has one column per day. Rows are header, numbers, an optional note
                    // row and an optional week-number row. Product type 1 has no header row.
                    // Product types other than 0, 1, 3 and 4 leave the row count at 0.
                    case 1: // Wochenplan    untereinander
                        nCols = this.m_nLastDay - this.m_nFirstDay + 1;
                        if (this.m_nProductType == 0 || 3 == this.m_nProductType || 4 == this.m_nProductType)
                        {
                            if (this.m_bTextBelowDays)
                            {
                                nRows = 3;
                            }
                            else
                            {
                                nRows = 2;
                            }

                            if (this.m_bShowWeekNumbers.Equals(true))
                            {
                                nRows = nRows + 1;  //  für die Wochenzahl
                            }
                        }
                        else if (1 == this.m_nProductType)      //  Wochenplan mit nur einer Woche
                        {
                            // TextBelowdays hebt aif nur die Spaltezahl an aber wegen der Übersichtlichkeit von der Konstruktion her macht es keinen Unterschied
                            if (this.m_bTextBelowDays)
                            {
                                nRows = 2;
                            }
                            else
                            {
                                nRows = 1;
                            }
                        }
                        break;
                    // Layout 2 has one row per day. Columns are day name, number, the note
                    // columns, and an optional week-number column in front. Product type 1 keeps
                    // only the number column and the note columns.
                    case 2: // Tagesplan    nebenanander
                        nRows = this.m_nLastDay - this.m_nFirstDay + 1;
                        if (this.m_nProductType == 0 || 3 == this.m_nProductType || 4 == this.m_nProductType)
                        {
                            if (this.m_bTextBelowDays)
                            {
                                nCols = 2 + this.m_nNumberOfAdditionalColumns;
                            }
                            else
                            {
                                nCols = 2;
                            }
                            if (this.m_bShowWeekNumbers.Equals(true))
                            {
                                nCols = nCols + 1;  //  für die Wochenzahl
                            }
                        }
                        else if (1 == this.m_nProductType)      //  Wochenplan mit nur einer Woche
                        {
                            // TextBelowdays hebt aif nur die Spaltezahl an aber wegen der Übersichtlichkeit von der Konstruktion her macht es keinen Unterschied
                            if (this.m_bTextBelowDays)
                            {
                                nCols = 1 + this.m_nNumberOfAdditionalColumns;
                            }
                            else
                            {
                                nCols = 1;
                            }
                        }
                        break;
                    // Layout 3 has fourteen columns for two weeks side by side, so two table weeks
                    // share a grid row. Four weeks give 2 rows, five or six give 3, and any other
                    // count gives 0. Notes double that and add 2; otherwise 1 header row is added.
                    // Five weeks with notes give 3 times 2 plus 2, which is 8 rows.
                    case 3: //  zwei Wochenpläne
                        nCols = 14;
                        switch (nWeekLastOfMonth - nWeekFirstOfMonth + 1)
                        {
                            case 4:
                                nRows = 2;
                                break;
                            case 5:
                            case 6:
                                nRows = 3;
                                break;
                        }

                        if (this.m_bTextBelowDays)
                        {
                            nRows = nRows * 2 + 2;
                        }
                        else
                        {
                            nRows += 1;
                        }
                        break;
                }





                //  Columns   werden dynamisch erzeugt
                for (int i = 0; i < nCols; i++)
                {
                    // nFactor is the index of the first note column in layout 2. It is 1 for
                    // product type 1; otherwise it is 2 for name and number, plus 1 when week
                    // numbers take column 0. With week numbers on, notes start at column 3.
                    ColumnDefinition theCol = new ColumnDefinition();
                    int nFactor;
                    if (this.m_nProductType.Equals((byte)1))
                    {
                        nFactor = 1;
                    }
                    else
                    {
                        nFactor = 2;
                        if (this.m_bShowWeekNumbers.Equals(true))
                        {
                            nFactor++;
                        }
                    }


                    // Only the layout 2 note columns are widened; every other column gets the base
                    // width.
                    if (2 == this.m_nLayout && this.m_bTextBelowDays && i >= nFactor)
                    {
                        theCol.Width = new GridLength(this.m_dColumnWidth * this.m_dColumn2WidthZusatz);
                    }
                    else
                    {
                        theCol.Width = new GridLength(this.m_dColumnWidth);
                    }

                    if (this.m_bShowDayNames.Equals(false))
                    {
                        if (this.m_nLayout.Equals(2) && i.Equals(this.m_bShowWeekNumbers ? 1 : 0))
                        {
                            // With day names hidden, the day-name column of layout 2 (column 1
                            // when week numbers take column 0) collapses to zero width instead of
                            // being removed, so every column index used below stays the same.
                            theCol.Width = new GridLength(0);
                        }
                    }

                    // Columns are only added here, never removed one by one; the next SetDates
                    // clears them all.
                    this.LayoutRoot.ColumnDefinitions.Add(theCol);
                }

                //  Rows   werden dynamisch erzeugt
                for (int i = 0; i < nRows; i++)
                {
                    RowDefinition theRow = new RowDefinition();
                    double dRowHeight = this.m_dRowHeight;



                    // Layout 0 with notes and more than three rows gets a header row 1.5 times the
                    // base height, so 40 becomes 60.
                    if (i.Equals(0) && this.m_bTextBelowDays && (this.m_nLayout == 0) && (nRows > 3))
                    {
                        dRowHeight = dRowHeight + dRowHeight * 0.5;
                    }



                    // With day names hidden, header row 0 is collapsed to zero height in layouts
                    // 0, 1 and 3 instead of being removed, so the row numbers used below stay
                    // valid.
                    if (this.m_bShowDayNames.Equals(false))
                    {
                        switch (this.m_nLayout)
                        {
                            case 0:
                                if (i.Equals(0))
                                    dRowHeight = 0;
                                break;
                            case 1:
                                if (i.Equals(0))
                                    dRowHeight = 0;
                                break;
                            case 3:
                                if (i.Equals(0))
                                    dRowHeight = 0;
                                break;
                        }
                    }
                    else if (this.m_nLayout.Equals(0))
                    {
                        // A separate header height replaces the base height, then gets the same
                        // 1.5 factor under the same condition as above.
                        if (this.m_bDayNames_SeparateRowHeight)
                        {
                            if (i.Equals(0))
                            {
                                dRowHeight = this.m_dDayNames_SeparateRowHeight;

                                if (this.m_bTextBelowDays && (this.m_nLayout == 0) && (nRows > 3))
                                {
                                    dRowHeight = dRowHeight + dRowHeight * 0.5;
                                }
                            }
                        }
                    }



                    theRow.Height = new GridLength(dRowHeight);
                    this.LayoutRoot.RowDefinitions.Add(theRow);
                }






                // nWeekShown holds the FirstDay-rule week whose label was placed last, so each
                // week gets one label. nRow is the 0-based position of the day in the rendered
                // range and indexes both ArrayDays and ArrayTexts.
                int nCol;
                int nWeekShown = 0;
                int nRow = 0;
                for (int nDate = this.m_nFirstDay; nDate <= this.m_nLastDay; nDate++)
                {
                    // Fallback date, used only if the week search for product type 4 finds
                    // nothing.
                    DateTime theDateTimeNew = new DateTime(2014, 1, 1);     // 2014 war vorher der erste Tag angezeigt

                    if (4 != this.m_nProductType)
                    {
                        theDateTimeNew = new DateTime(nYear, nMonth, nDate);
                    }
                    else
                    {
                        // Product type 4 searches nYear for the day whose FirstDay-rule week
                        // equals nMonth and whose weekday position equals nDate, with 1 being
                        // Monday and 7 Sunday. The nested tests together just compare the weekday
                        // with nDate. Both loops stop at the first hit.
                        int nWeekOfYearTemp = 0;
                        bool bDayFound = false;
                        for (int nMonthTemp = 1; nMonthTemp <= 12; nMonthTemp++)
                        {
                            int dd = currentCalendar.GetDaysInMonth(nYear, nMonthTemp);

                            for (int nTemp = 1; nTemp <= dd; nTemp++)
                            {
                                bDayFound = false;
                                DateTime theDateTimeTemp = new DateTime(nYear, nMonthTemp, nTemp);
                                nWeekOfYearTemp = currentCalendar.GetWeekOfYear(theDateTimeTemp, CalendarWeekRule.FirstDay, DayOfWeek.Monday);

                                if (nWeekOfYearTemp.Equals(nMonth))
                                {
                                    DayOfWeek theDayOfWeekTemp = currentCalendar.GetDayOfWeek(theDateTimeTemp);


                                    if (theDayOfWeekTemp.Equals(DayOfWeek.Monday) && nDate.Equals(1))
                                    {
                                        bDayFound = true;
                                    }
                                    else
                                    {
                                        theDayOfWeekTemp = currentCalendar.GetDayOfWeek(theDateTimeTemp);
                                        if (theDayOfWeekTemp.Equals(DayOfWeek.Tuesday) && nDate.Equals(2))
                                        {
                                            bDayFound = true;
                                        }
                                        else
                                        {
                                            theDayOfWeekTemp = currentCalendar.GetDayOfWeek(theDateTimeTemp);
                                            if (theDayOfWeekTemp.Equals(DayOfWeek.Wednesday) && nDate.Equals(3))
                                            {
                                                bDayFound = true;
                                            }
                                            else
                                            {
                                                theDayOfWeekTemp = currentCalendar.GetDayOfWeek(theDateTimeTemp);
                                                if (theDayOfWeekTemp.Equals(DayOfWeek.Thursday) && nDate.Equals(4))
                                                {
                                                    bDayFound = true;
                                                }
                                                else
                                                {
                                                    theDayOfWeekTemp = currentCalendar.GetDayOfWeek(theDateTimeTemp);
                                                    if (theDayOfWeekTemp.Equals(DayOfWeek.Friday) && nDate.Equals(5))
                                                    {
                                                        bDayFound = true;
                                                    }
                                                    else
                                                    {
                                                        theDayOfWeekTemp = currentCalendar.GetDayOfWeek(theDateTimeTemp);
                                                        if (theDayOfWeekTemp.Equals(DayOfWeek.Saturday) && nDate.Equals(6))
                                                        {
                                                            bDayFound = true;
                                                        }
                                                        else
                                                        {
                                                            theDayOfWeekTemp = currentCalendar.GetDayOfWeek(theDateTimeTemp);
                                                            if (theDayOfWeekTemp.Equals(DayOfWeek.Sunday) && nDate.Equals(7))
                                                            {
                                                                bDayFound = true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }


                                    if (bDayFound)
                                    {
                                        theDateTimeNew = theDateTimeTemp;
                                        break;
                                    }
                                }
                            }
                            if (bDayFound)
                            {
                                break;
                            }
                        }

                        // This handles days of the week that lie outside nYear. For week 1, it
                        // takes the nDate-th December day of the previous year that shares the
                        // FirstFourDayWeek number of 31 December. For the year's last week, as
                        // counted by GetNumberOfWeeks, it takes the January day of the next year
                        // in week 1 whose weekday position equals nDate.
                        if (!bDayFound)
                        {
                            int nWeeksInYear = GetNumberOfWeeks(nYear);

                            if (nMonth.Equals(1))
                            {
                                int nMaxDaysTemp = 31;

                                DateTime theDateTimeTemp = new DateTime(nYear - 1, 12, 31);
                                int weekNo = currentCalendar.GetWeekOfYear(theDateTimeTemp, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                                int nTempTemp = 0;
                                for (int i = 1; i <= nMaxDaysTemp; i++)
                                {
                                    DateTime theDateTimeTemp2 = new DateTime(nYear - 1, 12, i);
                                    if (currentCalendar.GetWeekOfYear(theDateTimeTemp2, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday).Equals(weekNo))
                                    {
                                        nTempTemp += 1;
                                        if (nTempTemp.Equals(nDate))
                                        {
                                            theDateTimeNew = theDateTimeTemp2;
                                            bDayFound = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (nMonth.Equals(nWeeksInYear))
                            {
                                int nDaysTemp = currentCalendar.GetDaysInMonth(nYear + 1, 11);
                                for (int i = 1; i <= nDaysTemp; i++)
                                {
                                    DateTime theDateTimeTemp = new DateTime(nYear + 1, 1, i);
                                    int weekNo = currentCalendar.GetWeekOfYear(theDateTimeTemp, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                                    if (weekNo.Equals(1))
                                    {
                                        int nDayOfWeek = 0;
                                        switch (currentCalendar.GetDayOfWeek(theDateTimeTemp))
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

                                        if (nDayOfWeek.Equals(nDate))
                                        {
                                            theDateTimeNew = theDateTimeTemp;
                                            bDayFound = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // If nothing matched, a message is shown and the day is drawn with the
                        // fallback date.
                        if (!bDayFound)
                        {
                            MessageBox.Show("Fehler: !bDayFound");
                        }
                    }




                    DayData theDayData = (DayData)this.ArrayDays.GetValue(nRow);  //  theDayData darin befindet sich die Info über Farbe der Zeichen unter dem Tag

                    // The kind is rebuilt from scratch on each render: first the weekday, then the
                    // customer override, then public and school holidays. The holiday label left
                    // over from the previous day is cleared.
                    theDayData.m_nDayKind = 0;
                    this.m_strHolidayText = "";



                    //  !!!   Beginn neuer Tag
                    TextBlock theText = new TextBlock();
                    // Every new number TextBlock gets the click handler that fills m_ActiveDay.
                    theText.MouseLeftButtonDown += this.theText_MouseLeftButtonDown;

                    try
                    {
                        theText.FontSize = this.m_dFontSizeWorkingDays;
                    }
                    catch (Exception AfterServerEntry)
                    {
                        MessageBox.Show("theText.FontSize: " + AfterServerEntry.Message);
                    }

                    theText.FontWeight = this.m_bBoldWorkingDays.Equals(true) ? FontWeights.Bold : FontWeights.Normal;
                    theText.FontFamily = new FontFamily(this.m_strFontFamilyWorkingDays);
                    theText.Foreground = new SolidColorBrush(this.m_colorWorkingDays);
                    theText.HorizontalAlignment = HorizontalAlignment.Center;
                    theText.VerticalAlignment = VerticalAlignment.Center;


                    nCol = 0;

                    // Monday-first column index from 0 to 6. Saturday and Sunday also become kind
                    // 1 when the matching weekend flag is set.
                    DayOfWeek theDayOfWeek = theDateTimeNew.DayOfWeek;
                    switch (theDayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            nCol = 0;
                            break;
                        case DayOfWeek.Tuesday:
                            nCol = 1;
                            break;
                        case DayOfWeek.Wednesday:
                            nCol = 2;
                            break;
                        case DayOfWeek.Thursday:
                            nCol = 3;
                            break;
                        case DayOfWeek.Friday:
                            nCol = 4;
                            break;
                        case DayOfWeek.Saturday:
                            nCol = 5;
                            if (this.m_bSaturdaysAsFreedays)
                            {
                                theDayData.m_nDayKind = 1;
                            }
                            break;
                        case DayOfWeek.Sunday:
                            nCol = 6;
                            if (this.m_bSundaysAsFreedays)
                            {
                                theDayData.m_nDayKind = 1;
                            }
                            break;
                    }

                    // An explicit m_Color decides the number colour. Otherwise a customer kind
                    // replaces the computed kind, with 100 meaning none. A Saturday with customer
                    // kind 0 is therefore drawn in the working-day colour.
                    if (!theDayData.m_Color.Equals(Colors.Transparent))
                    {
                        theText.Foreground = new SolidColorBrush(theDayData.m_Color);
                    }
                    else
                    {
                        if (theDayData.m_nDayKindCustomer != 100 && theDayData.m_nDayKind.Equals(theDayData.m_nDayKindCustomer).Equals(false))
                        {
                            theDayData.m_nDayKind = theDayData.m_nDayKindCustomer;
                        }


                        switch (theDayData.m_nDayKind)
                        {
                            case 0:
                                theText.Foreground = new SolidColorBrush(this.m_colorWorkingDays);
                                break;
                            case 1:
                                theText.Foreground = new SolidColorBrush(this.m_colorFreeDays);
                                break;
                            case 2:
                                theText.Foreground = new SolidColorBrush(this.m_colorSpecialDays);
                                break;
                            case 3:
                                theText.Foreground = new SolidColorBrush(this.m_colorSchoolHolidays);
                                break;
                        }
                    }






                    // nWeekOfTable is the 1-based table week: week 11 of the year, in a month
                    // whose first table week is 9, gives 3. Product type 4 has only table week 1.
                    int nWeekOfYear = 1;
                    int nWeekOfTable = 1;
                    if (this.m_nProductType.Equals((byte)4))
                    {
                        nWeekOfTable = 1;
                    }
                    else
                    {
                        nWeekOfYear = currentCalendar.GetWeekOfYear(theDateTimeNew, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                        nWeekOfTable = nWeekOfYear - nWeekFirstOfMonth + 1;
                    }

                    // Day numbers always have two digits, so 5 becomes 05.
                    // theText_MouseLeftButtonDown relies on this exact text when it looks the day
                    // up.
                    theText.Text = theDateTimeNew.Day.ToString();
                    if (theDateTimeNew.Day < 10)
                    {
                        theText.Text = "0" + theDateTimeNew.Day.ToString();
                    }





                    this.LayoutRoot.Children.Add(theText);                //  <<<   *.xaml.cs
                    // Stores what the click handler and the index accessors read back later: the
                    // day of the month, its text, the month name and the actual date.
                    // IsTextBelowDay_OrigSchoolHolidayText uses the date.
                    theDayData.m_nNumber = theDateTimeNew.Day;
                    theDayData.m_strDay = theText.Text;
                    theDayData.m_strMonth = this.GetMonthName(theDateTimeNew.Month);
                    theDayData.m_Date = theDateTimeNew;





                    // Each day has one note box, except in layout 2 with notes. There the count is
                    // nCols minus the leading name, number and week-number columns, so nCols 6
                    // with week numbers gives 3. Product type 1 subtracts only its number column.
                    int nCountCols = 1;
                    if (this.m_nLayout.Equals(2) && this.m_bTextBelowDays)
                    {
                        int nReduce;
                        if (this.m_nProductType.Equals((byte)1))
                        {
                            nReduce = 1;
                        }
                        else
                        {
                            if (this.m_bShowWeekNumbers.Equals(false))
                            {
                                nReduce = 2;
                            }
                            else
                            {
                                nReduce = 3;
                            }
                        }
                        nCountCols = nCols - nReduce;
                    }

                    for (int iCol = 0; iCol < nCountCols; iCol++)     // 1 bei Menu, 14 bei Menu2, 9 bei TageEinerWoche und 9 bei Menu3
                    {
                        // The same position and column always map to the same box, which is why
                        // note text survives re-renders.
                        TextBox theRTB = (TextBox)this.ArrayTexts.GetValue(nRow, iCol);



                        // The boxes are styled and added to the grid only when notes are on.
                        // Otherwise the holiday steps below still check and fill them, but they
                        // are never shown.
                        if (this.m_bTextBelowDays)
                        {


                            // Layout 2 notes fill their widened column minus 4 pixels of margin on
                            // each side. Other layouts use the base width and hang from the top of
                            // the note row.
                            if (2 == this.m_nLayout)
                            {
                                theRTB.Width = this.m_dColumnWidth * this.m_dColumn2WidthZusatz - 8;
                                theRTB.VerticalAlignment = VerticalAlignment.Center;
                                theRTB.Margin = new Thickness(4, 0, 4, 0);
                            }
                            else
                            {
                                theRTB.Width = this.m_dColumnWidth;
                                theRTB.Margin = new Thickness(0, 0, 0, 0);
                                theRTB.VerticalAlignment = VerticalAlignment.Top;
                            }

                            // A 2 pixel border is always present but transparent. The hover
                            // handlers only change its brush, so highlighting never changes the
                            // size of a box.
                            theRTB.BorderThickness = new Thickness(2);
                            theRTB.BorderBrush = new SolidColorBrush(Colors.Transparent);

                            try
                            {
                                theRTB.FontSize = this.m_dFontSizeTextBelowDays;
                            }
                            catch (Exception AfterServerEntry)
                            {
                                MessageBox.Show("theRTB.FontSize: " + AfterServerEntry.Message);
                            }
                            // Notes use the font family of the day numbers, with their own size.
                            theRTB.FontFamily = new FontFamily(this.m_strFontFamilyWorkingDays);





                            // Note colour priority: first the separate note colour, then the day's
                            // own colour, then the day-kind colour.
                            if (this.m_bTextBelowDays_FontColorSeparate)  // Color nach Wunsch wählbar
                            {
                                theRTB.Foreground = new SolidColorBrush(this.m_colorTextBelowDays_FontColorSeparate);
                            }
                            else if (!theDayData.m_Color.Equals(Colors.Transparent))  // Color kommt von der Eigenschaft des Tage-Textes
                            {
                                theRTB.Foreground = new SolidColorBrush(theDayData.m_Color);
                            }
                            else                                          // wird vom TageText entnommen
                            {
                                switch (theDayData.m_nDayKind)
                                {
                                    case 0:
                                        theRTB.Foreground = new SolidColorBrush(this.m_colorWorkingDays);
                                        break;
                                    case 1:
                                        theRTB.Foreground = new SolidColorBrush(this.m_colorFreeDays);
                                        break;
                                    case 2:
                                        theRTB.Foreground = new SolidColorBrush(this.m_colorSpecialDays);
                                        break;
                                    case 3:
                                        theRTB.Foreground = new SolidColorBrush(this.m_colorSchoolHolidays);
                                        break;
                                }
                            }


                            if (2.Equals(this.m_nLayout))
                            {
                                theRTB.TextAlignment = System.Windows.TextAlignment.Left;
                            }
                            else
                            {
                                theRTB.TextAlignment = System.Windows.TextAlignment.Center;
                            }
                            // Notes accept line breaks, which matches the line-broken holiday
                            // labels written for layout 1.
                            theRTB.AcceptsReturn = true;

                            this.LayoutRoot.Children.Add(theRTB);                 //  <<<   *.xaml.cs

                            // Scaling around (0.5, 0) keeps notes centred under their day and
                            // anchored to the top of the row.
                            if (!this.m_nLayout.Equals(2))
                            {
                                theRTB.RenderTransformOrigin = new Point(0.5, 0);
                                theRTB.RenderTransform = new ScaleTransform(this.m_dTextBelowDays_Scale, this.m_dTextBelowDays_Scale);
                            }
                            else
                            {
                                theRTB.RenderTransformOrigin = new Point(0, 0);
                                theRTB.RenderTransform = new ScaleTransform(1.0, 1.0);
                            }





                            theRTB.UpdateLayout();


                            // When requested, each placed note gets an orange border and fades
                            // from opacity 0 to 1 over two seconds. The border turns transparent
                            // again on the next MouseEnter or MouseLeave of a note.
                            if (this.m_bAnimationTextsBelowDays)
                            {
                                theRTB.BorderBrush = new SolidColorBrush(Colors.Orange);
                                DoubleAnimation theAnimation1 = new DoubleAnimation();
                                theAnimation1.From = 0.0;
                                theAnimation1.To = 1;
                                theAnimation1.Duration = new System.Windows.Duration(TimeSpan.FromSeconds(2));

                                Storyboard.SetTarget(theAnimation1, theRTB);
                                Storyboard.SetTargetProperty(theAnimation1, new PropertyPath("Opacity", new object[] { }));
                                Storyboard theStoryboard = new Storyboard();
                                theStoryboard.Children.Add(theAnimation1);
                                theStoryboard.Begin();
                            }
                        }




                        if (string.IsNullOrEmpty(theRTB.Text).Equals(false))
                        {
                            // A note that exactly matches one of the generated holiday labels,
                            // short or line-broken, is cleared so the holiday checks below can
                            // write the label that fits the current region and layout. Any other
                            // user text stays. School-holiday names are not in this list.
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
                          theRTB.Text.Equals("Weih\nnachten"))
                            {
                                theRTB.Text = "";
                            }
                        }


                        // Public holidays affect only note column 0. The country name picks the
                        // check method, and any other name means no holiday.
                        if (this.m_bPublicHolidays.Equals(true) && iCol.Equals(0))   //  iCol.Equals(0) sorgt dafür, dass die Texte nur einmal kommen
                        {
                            bool bDayPublicHoliday;
                            switch (this.m_strPublicHolidaysStaat)
                            {
                                case "Deutschland":
                                    bDayPublicHoliday = this.IsDayPublicHolidayDeutschland(theDateTimeNew.Year, theDateTimeNew.Month, theDateTimeNew.Day);
                                    break;
                                case "Schweiz":
                                    bDayPublicHoliday = this.IsDayPublicHolidaySchweiz(theDateTimeNew.Year, theDateTimeNew.Month, theDateTimeNew.Day);
                                    break;
                                case "Österreich":
                                    bDayPublicHoliday = this.IsDayPublicHolidayAu(theDateTimeNew.Year, theDateTimeNew.Month, theDateTimeNew.Day);
                                    break;
                                default:
                                    bDayPublicHoliday = false;
                                    break;
                            }


                            // A public holiday makes the day kind 1 unless a customer kind
                            // overrides it. Colours and text change only if the result is still
                            // kind 1.
                            if (bDayPublicHoliday)
                            {
                                bool bSchoolHoliday = false;

                                // This call runs IsDaySchoolHoliday, which also sets
                                // m_strSchoolHolidayText as a side effect; its only use here is to
                                // pick the branch below.
                                if (this.m_bSchoolHolidays && iCol.Equals(0) && this.IsDaySchoolHoliday(theDateTimeNew.Year, theDateTimeNew.Month, theDateTimeNew.Day) == true)
                                {
                                    bSchoolHoliday = true;
                                }

                                theDayData.m_nDayKind = 1;
                                if (theDayData.m_nDayKindCustomer != 100 && theDayData.m_nDayKind.Equals(theDayData.m_nDayKindCustomer).Equals(false))
                                {
                                    theDayData.m_nDayKind = theDayData.m_nDayKindCustomer;
                                }




                                if (theDayData.m_nDayKind.Equals((byte)1))
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorFreeDays);

                                    // On a day that is both a public and a school holiday, the
                                    // note is overwritten with the public-holiday name, even over
                                    // user text. Otherwise the name only fills an empty note.
                                    if (bSchoolHoliday == true)
                                    {
                                        theRTB.Text = this.m_strHolidayText;
                                    }
                                    else
                                    {
                                        if (theRTB.Text.Length < 1)
                                        {
                                            theRTB.Text = this.m_strHolidayText;
                                        }
                                    }

                                    // The note takes the free-day colour unless notes have their
                                    // own colour.
                                    if (!this.m_bTextBelowDays_FontColorSeparate)
                                    {
                                        theRTB.Foreground = new SolidColorBrush(this.m_colorFreeDays);
                                    }
                                }
                            }
                        }



                        // School holidays are checked again for column 0. A day already of kind 1,
                        // such as a flagged weekend or a public holiday, keeps its kind and its
                        // note. Other days get the event name in their note: always with
                        // bForceSchoolHolidayText, otherwise only into an empty note.
                        if (this.m_bSchoolHolidays && iCol.Equals(0) && this.IsDaySchoolHoliday(theDateTimeNew.Year, theDateTimeNew.Month, theDateTimeNew.Day) == true)
                        {
                            if (!theDayData.m_nDayKind.Equals((byte)1))
                            {
                                if (bForceSchoolHolidayText)
                                {
                                    theRTB.Text = this.m_strSchoolHolidayText;
                                }
                                else if (theRTB.Text.Length < 1)
                                {
                                    theRTB.Text = this.m_strSchoolHolidayText;
                                }
                            }

                            // The day becomes kind 3 unless a customer kind says otherwise. The
                            // school-holiday colour applies only without an explicit day colour
                            // and only when the final kind is still 3.
                            if (!theDayData.m_nDayKind.Equals((byte)1))     //  wenn Muse-Tag
                            {
                                theDayData.m_nDayKind = 3;
                                if (theDayData.m_nDayKindCustomer != 100 && theDayData.m_nDayKind.Equals(theDayData.m_nDayKindCustomer).Equals(false))
                                {
                                    theDayData.m_nDayKind = theDayData.m_nDayKindCustomer;
                                }
                                if (theDayData.m_Color.Equals(Colors.Transparent) && theDayData.m_nDayKind.Equals((byte)3))
                                {
                                    theText.Foreground = new SolidColorBrush(this.m_colorSchoolHolidays);
                                    if (!this.m_bTextBelowDays_FontColorSeparate)
                                    {
                                        theRTB.Foreground = new SolidColorBrush(this.m_colorSchoolHolidays);
                                    }
                                }
                            }
                        }




                        // In layout 0, the grid column is the weekday, shifted right by one when
                        // week numbers are on the left. Without notes, the number sits in row
                        // nWeekOfTable. With notes it sits in row nWeekOfTable*2-1 with its note
                        // in the row below, so table week 2 uses rows 3 and 4 while row 0 holds
                        // the headers.
                        if (this.m_nLayout == 0)
                        {


                            if (this.m_bTextBelowDays)
                            {
                                Grid.SetColumn(theRTB, (this.m_bShowWeekNumbers && this.m_strWeekNumbersPosition.Equals("left")) ? nCol + 1 : nCol);                       //  <<<   *.xaml.cs 
                                Grid.SetRow(theRTB, nWeekOfTable * 2);
                            }


                            if (this.m_bShowWeekNumbers && this.m_strWeekNumbersPosition.Equals("left"))
                            {
                                Grid.SetColumn(theText, nCol + 1);
                            }
                            else
                            {
                                Grid.SetColumn(theText, nCol);                    //  <<<   *.xaml.cs
                            }
                            if (this.m_bTextBelowDays)
                            {
                                Grid.SetRow(theText, nWeekOfTable * 2 - 1);
                            }
                            else
                            {
                                Grid.SetRow(theText, nWeekOfTable);
                            }



                            // A week label is placed on the first rendered day of each new table
                            // week, so a month that starts on a Thursday gets its first week
                            // labelled on that Thursday. The test compares FirstDay-rule weeks.
                            // The printed number uses FirstFourDayWeek and gets a leading zero
                            // below 10.
                            if (!this.m_nProductType.Equals((byte)4) && (nWeekOfYear != nWeekShown) && this.m_bShowWeekNumbers.Equals(true))
                            {
                                nWeekShown = nWeekOfYear;
                                nWeekOfYear = currentCalendar.GetWeekOfYear(theDateTimeNew, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);


                                TextBlock theWeek = new TextBlock();
                                theWeek.Text = nWeekOfYear.ToString();
                                if (nWeekOfYear < 10)
                                {
                                    theWeek.Text = "0" + nWeekOfYear.ToString();
                                }

                                try
                                {
                                    theWeek.FontSize = this.m_dFontSizeWeekNumbers;
                                }
                                catch (Exception AfterServerEntry)
                                {
                                    MessageBox.Show("theWeek.FontSize: " + AfterServerEntry.Message);
                                }
                                theWeek.FontWeight = this.m_bBoldWeekNumbers.Equals(true) ? FontWeights.Bold : FontWeights.Normal;
                                theWeek.FontFamily = new FontFamily(this.m_strFontFamilyWeekNumbers);
                                theWeek.Foreground = new SolidColorBrush(this.m_colorWeekNumbers);
                                theWeek.HorizontalAlignment = HorizontalAlignment.Center;
                                theWeek.VerticalAlignment = VerticalAlignment.Center;


                                this.LayoutRoot.Children.Add(theWeek);                //  <<<   *.xaml.cs
                                if (this.m_bShowWeekNumbers && this.m_strWeekNumbersPosition.Equals("left"))
                                {
                                    Grid.SetColumn(theWeek, 0);
                                }
                                else
                                {
                                    // Column 7 is the last column of layout 0 when week numbers
                                    // are shown, so the labels sit right of Sunday.
                                    Grid.SetColumn(theWeek, 7); // bei der Position links unten, letzte Spalte
                                }

                                if (this.m_bTextBelowDays)
                                {
                                    Grid.SetRow(theWeek, nWeekOfTable * 2 - 1);
                                }
                                else
                                {
                                    Grid.SetRow(theWeek, nWeekOfTable);
                                }
                            }
                        }
                        else if (1 == this.m_nLayout)   //  Wochenplan
                        {
                            // In layout 1 the position of the day is its column. Numbers go to row
                            // 1, under the header row, or to row 0 for product type 1.
                            int nAdjustedRow = 1;
                            if (1 == this.m_nProductType)
                            {
                                nAdjustedRow = 0;
                            }


                            Grid.SetColumn(theText, nRow);                        //  <<<   *.xaml.cs
                            Grid.SetRow(theText, nAdjustedRow);

                            // Notes go to row 2, or to row 3 when the week-number row takes row 2.
                            if (this.m_bTextBelowDays)
                            {
                                Grid.SetColumn(theRTB, nRow);                       //  <<<   *.xaml.cs

                                if (this.m_bShowWeekNumbers.Equals(false))
                                {
                                    Grid.SetRow(theRTB, 2);
                                }
                                else
                                {
                                    Grid.SetRow(theRTB, 3);
                                }
                            }

                            if (!this.m_nProductType.Equals((byte)4) && (nWeekOfYear != nWeekShown) && this.m_bShowWeekNumbers.Equals(true))
                            {
                                nWeekShown = nWeekOfYear;
                                nWeekOfYear = currentCalendar.GetWeekOfYear(theDateTimeNew, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);


                                TextBlock theWeek = new TextBlock();
                                theWeek.Text = nWeekOfYear.ToString();
                                if (nWeekOfYear < 10)
                                {
                                    theWeek.Text = "0" + nWeekOfYear.ToString();
                                }
                                theWeek.FontSize = this.m_dFontSizeWeekNumbers;
                                theWeek.FontWeight = this.m_bBoldWeekNumbers.Equals(true) ? FontWeights.Bold : FontWeights.Normal;
                                theWeek.FontFamily = new FontFamily(this.m_strFontFamilyWeekNumbers);
                                theWeek.Foreground = new SolidColorBrush(this.m_colorWeekNumbers);
                                theWeek.HorizontalAlignment = HorizontalAlignment.Center;
                                theWeek.VerticalAlignment = VerticalAlignment.Center;


                                this.LayoutRoot.Children.Add(theWeek);                //  <<<   *.xaml.cs
                                // Week labels in layout 1 go into the column of the first day of
                                // each week, in row 2.
                                Grid.SetColumn(theWeek, nRow);                      //  <<<   *.xaml.cs
                                Grid.SetRow(theWeek, 2);
                            }
                        }
                        else if (2 == this.m_nLayout)   //  Tagesplan
                        {
                            // In layout 2 the position of the day is its row. The number goes to
                            // column 1, or to column 2 after a week-number column, and to column 0
                            // for product type 1.
                            int nAdjustedColumn = 1;
                            if (this.m_bShowWeekNumbers)
                            {
                                nAdjustedColumn++;
                            }
                            if (1 == this.m_nProductType)
                            {
                                nAdjustedColumn = 0;
                            }


                            Grid.SetColumn(theText, nAdjustedColumn);                        //  <<<   *.xaml.cs
                            Grid.SetRow(theText, nRow);

                            // Notes start at nKorr, the same first-note index as nFactor in the
                            // column loop, and each further note column moves one column right.
                            if (this.m_bTextBelowDays)
                            {
                                int nKorr;
                                if (this.m_nProductType.Equals((byte)1))
                                {
                                    nKorr = 1;
                                }
                                else
                                {
                                    nKorr = 2;
                                    if (this.m_bShowWeekNumbers.Equals(true))
                                    {
                                        nKorr++;
                                    }
                                }

                                Grid.SetColumn(theRTB, nKorr + iCol);            //  <<<   *.xaml.cs
                                Grid.SetRow(theRTB, nRow);

                            }


                            if (!this.m_nProductType.Equals((byte)4) && (nWeekOfYear != nWeekShown) && this.m_bShowWeekNumbers.Equals(true))
                            {
                                nWeekShown = nWeekOfYear;
                                nWeekOfYear = currentCalendar.GetWeekOfYear(theDateTimeNew, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);


                                TextBlock theWeek = new TextBlock();
                                theWeek.Text = nWeekOfYear.ToString();
                                if (nWeekOfYear < 10)
                                {
                                    theWeek.Text = "0" + nWeekOfYear.ToString();
                                }
                                theWeek.FontSize = this.m_dFontSizeWeekNumbers;
                                theWeek.FontWeight = this.m_bBoldWeekNumbers.Equals(true) ? FontWeights.Bold : FontWeights.Normal;
                                theWeek.FontFamily = new FontFamily(this.m_strFontFamilyWeekNumbers);
                                theWeek.Foreground = new SolidColorBrush(this.m_colorWeekNumbers);
                                theWeek.HorizontalAlignment = HorizontalAlignment.Center;
                                theWeek.VerticalAlignment = VerticalAlignment.Center;


                                this.LayoutRoot.Children.Add(theWeek);                //  <<<   *.xaml.cs
                                // Week labels in layout 2 occupy column 0, in the row of the first
                                // day of each week.
                                Grid.SetColumn(theWeek, 0);                      //  <<<   *.xaml.cs
                                Grid.SetRow(theWeek, nRow);
                            }
                        }
                        else if (3 == this.m_nLayout)   //  zwei Wochenpläne
                        {



                            // In layout 3, odd table weeks fill columns 0 to 6 and even ones
                            // columns 7 to 13. Each pair shares a grid row: weeks 1 and 2 in row
                            // 1, weeks 3 and 4 in row 2, weeks 5 and 6 in row 3. Wednesday of
                            // table week 4 therefore lands in column 9, row 2; with notes, its
                            // number goes to row 4 and its note to row 5. No week labels are drawn
                            // in this layout.
                            int nCol1 = nCol;
                            if (nWeekOfTable % 2 == 0)
                            {
                                nCol1 += 7;
                            }


                            int nRow1 = 0;
                            switch (nWeekOfTable)
                            {
                                case 1:
                                case 2:
                                    nRow1 = 1;
                                    break;
                                case 3:
                                case 4:
                                    nRow1 = 2;
                                    break;
                                case 5:
                                case 6:
                                    nRow1 = 3;
                                    break;
                            }


                            if (this.m_bTextBelowDays)
                            {
                                Grid.SetColumn(theRTB, nCol1);                       //  <<<   *.xaml.cs
                                Grid.SetRow(theRTB, nRow1 * 2 + 1);

                            }

                            Grid.SetColumn(theText, nCol1);
                            if (this.m_bTextBelowDays)
                            {
                                Grid.SetRow(theText, nRow1 * 2);
                            }
                            else
                            {
                                Grid.SetRow(theText, nRow1);
                            }
                        }

                    }

                    // Advances the position used for ArrayDays, ArrayTexts and the layout 1 and 2
                    // grid indices.
                    nRow += 1;
                }

                // Runs after all notes are in place, because it measures their text to size the
                // note row of layout 1.
                this.SetRowHeightZusatzTexteAuto();


                // Weekday headers are added only for product types 0, 3 and 4. They need the rows
                // and the refreshed ArrayDays built above.
                if (this.m_nProductType == 0 || 3 == this.m_nProductType || 4 == this.m_nProductType)
                {
                    if (this.m_bShowDayNames)
                    {
                        this.SetDayNamesFont(nYear, nMonth);  //  Montag ...  Sonntag
                    }
                }





                // SetLinesH and SetLinesV size their lines from LayoutRoot.ActualWidth and
                // ActualHeight, so the grid is measured before they run and again after they add
                // lines.
                this.UpdateLayout();

                if (this.m_bShowLinesH)
                {
                    this.SetLinesH();
                }
                if (this.m_bShowLinesV)
                {
                    this.SetLinesV();
                }

                this.UpdateLayout();

                // From here on, user edits to notes raise MyEventDataChanged again.
                this.m_bUpdateControls = true;
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("SetDates:  " + AfterServerEntry.Message);
            }
        }





        /// <summary>
        /// Looks the clicked day up by its two-digit text across all 31 ArrayDays entries, and
        /// copies the first match's number, text, month name and kind into m_ActiveDay. Colour and
        /// date are not copied.
        /// </summary>
        private void theText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.m_bDayClicked = true;

            TextBlock theText = (TextBlock)sender;

            foreach (DayData theDayData in this.ArrayDays)
            {
                if (theDayData.m_strDay.Equals(theText.Text))
                {
                    this.m_ActiveDay.m_nNumber = theDayData.m_nNumber;
                    this.m_ActiveDay.m_strDay = theDayData.m_strDay;
                    this.m_ActiveDay.m_strMonth = theDayData.m_strMonth;

                    this.m_ActiveDay.m_nDayKind = theDayData.m_nDayKind;
                    break;
                }
            }
        }


        /// <summary>
        /// State kept per rendered position across renders: computed kind, customer override,
        /// explicit colour and the date of the last render.
        /// </summary>
        public class DayData
        {
            public int m_nNumber;
            public string m_strDay;
            public string m_strMonth;
            public byte m_nDayKind;   // 0 Arbeitstag (Weiß)  1 Sonntage  2 Sonderfreie Tage  3 Schulferien
            /// <summary>
            /// The value 100 means no override; the constructor and ResetDayKinds set it. Any other
            /// value replaces the computed kind in SetDates.
            /// </summary>
            public byte m_nDayKindCustomer;   // 0 Arbeitstag (Weiß)  1 Sonntage  2 Sonderfreie Tage
            /// <summary>
            /// Transparent means no explicit colour. Anything else overrides every day-kind colour
            /// for the number and, unless notes have their own colour, for the note as well.
            /// </summary>
            public Color m_Color;
            public DateTime m_Date;     // Datum, das SetDates dem Tag gegeben hat

            public DayData(int nNumber, string strDay, string strMonth, byte nDayKind)
            {
                this.m_nNumber = nNumber;
                this.m_strDay = strDay;
                this.m_strMonth = strMonth;
                this.m_nDayKind = nDayKind;
                this.m_nDayKindCustomer = 100;
                this.m_Color = Colors.Transparent;
            }
        }


        /// <summary>
        /// nDay is the 0-based position in the rendered range. For product type 3, indices of 15
        /// and up lose 15, so callers can pass the day of the month minus 1 for either half: day 16
        /// gives 15 and then 0, the first position of the second half. An index outside 0 to 30
        /// throws and is reported in a message box. The colour shows after the next SetDates.
        /// </summary>
        public void SetDayColor(int nDay, Color theColor)
        {
            try
            {
                if (this.m_nProductType.Equals((byte)3))
                {
                    if (nDay >= 15)
                    {
                        nDay -= 15;
                    }
                }
                DayData theDayData = (DayData)this.ArrayDays.GetValue(nDay);
                theDayData.m_Color = theColor;
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("SetDayColor:  " + AfterServerEntry.Message);
            }
        }



        /// <summary>
        /// Uses the same index folding as SetDayColor. It returns Transparent when the index is out
        /// of range.
        /// </summary>
        public Color GetDayColor(int nDay)
        {
            Color theColor = Colors.Transparent;
            try
            {
                if (this.m_nProductType.Equals((byte)3))
                {
                    if (nDay >= 15)
                    {
                        nDay -= 15;
                    }
                }
                DayData theDayData = (DayData)this.ArrayDays.GetValue(nDay);
                theColor = theDayData.m_Color;
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("GetDayColor:  " + AfterServerEntry.Message);
            }
            return theColor;
        }



        /// <summary>
        /// Applies the kind to the first ArrayDays entry whose text equals the text of m_ActiveDay.
        /// It also records the kind as the customer kind, so SetDates keeps it. Nothing is redrawn.
        /// </summary>
        public void SetDayKind(byte nDayKind)
        {
            if (this.m_bShow == false) return;
            try
            {
                foreach (DayData theDayData in this.ArrayDays)
                {
                    if (theDayData.m_strDay.Equals(this.m_ActiveDay.m_strDay))
                    {
                        theDayData.m_nDayKind = theDayData.m_nDayKindCustomer = nDayKind;
                        break;
                    }
                }
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("SetDayKind:  " + AfterServerEntry.Message);
            }
        }



        /// <summary>
        /// Index-based version of SetDayKind, with the same product type 3 folding as SetDayColor.
        /// </summary>
        public void SetDayKindOfDay(int nDay, byte nDayKind)   //  wird für den Quellkalender der CopyTage verwendet
        {
            try
            {
                if (this.m_nProductType.Equals((byte)3))
                {
                    if (nDay >= 15)
                    {
                        nDay -= 15;
                    }
                }
                DayData theDayData = (DayData)this.ArrayDays.GetValue(nDay);
                theDayData.m_nDayKind = theDayData.m_nDayKindCustomer = nDayKind;
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("SetDayKindOfDay:  " + AfterServerEntry.Message);
            }
        }




        /// <summary>
        /// Returns 100, the no-override marker, when the index is out of range.
        /// </summary>
        public byte GetDayKindCustomer(int nDay)
        {
            byte nResult = 100;
            try
            {
                if (this.m_nProductType.Equals((byte)3))
                {
                    if (nDay >= 15)
                    {
                        nDay -= 15;
                    }
                }
                DayData theDayData = (DayData)this.ArrayDays.GetValue(nDay);
                nResult = theDayData.m_nDayKindCustomer;
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("GetDayKindCustomer:  " + AfterServerEntry.Message);
            }
            return nResult;
        }

        /// <summary>
        /// Returns the kind computed by the last SetDates for that position, or 0 when the index is
        /// out of range.
        /// </summary>
        public byte GetDayKind(int nDay)
        {
            byte nResult = 0;
            try
            {
                if (this.m_nProductType.Equals((byte)3))
                {
                    if (nDay >= 15)
                    {
                        nDay -= 15;
                    }
                }
                DayData theDayData = (DayData)this.ArrayDays.GetValue(nDay);
                nResult = theDayData.m_nDayKind;
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("GetDayKind:  " + AfterServerEntry.Message);
            }
            return nResult;
        }



        /// <summary>
        /// Drops every customer override and forgets the clicked day. Computed kinds and explicit
        /// colours stay until the next SetDates.
        /// </summary>
        public void ResetDayKinds()
        {
            try
            {
                foreach (DayData theDayData in this.ArrayDays)
                {
                    theDayData.m_nDayKindCustomer = 100;
                }

                this.m_ActiveDay.m_strDay = this.m_ActiveDay.m_strMonth = "";
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("ResetDayKind:  " + AfterServerEntry.Message);
            }
        }


        /// <summary>
        /// Empties the first note of every position whose last computed kind is 3, whatever its
        /// text, so user notes on school-holiday days are removed too.
        /// </summary>
        public void RemoveAllSchoolHolidaysTexts(int nYear, int nMonth)
        {
            try
            {
                int nRow = 0;
                foreach (DayData theDayData in this.ArrayDays)
                {
                    if (theDayData.m_nDayKind.Equals((byte)3))
                    {
                        ((TextBox)this.ArrayTexts.GetValue(nRow, 0)).Text = "";
                    }
                    nRow++;
                }
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("RemoveAllSchoolHolidaysTexts:  " + AfterServerEntry.Message);
            }
        }




        /// <summary>
        /// Reads a run of two-digit, 1-based days of the month: "0315" marks days 3 and 15, at
        /// positions 2 and 14, as customer working days. For product type 3, days above 15 lose 15,
        /// so day 16 becomes position 0. A trailing odd character is ignored and a string shorter
        /// than 2 changes nothing. A null string throws before the try block. A non-numeric pair
        /// throws and is reported, and the days before it stay marked.
        /// </summary>
        public void SetWorkingDaysDates(string strDatabaseValue)
        {
            if (strDatabaseValue.Length < 2)
            {
                return;
            }
            try
            {
                int nDays = strDatabaseValue.Length / 2;
                int nDay = 0;
                for (int i = 0; i < nDays; i++)
                {
                    nDay = int.Parse(strDatabaseValue.Substring(2 * i, 2), NumberStyles.Integer);
                    if (this.m_nProductType.Equals((byte)3))
                    {
                        if (nDay > 15)
                        {
                            nDay -= 15;
                        }
                    }
                    DayData theDayData = (DayData)this.ArrayDays.GetValue(nDay - 1);
                    theDayData.m_nDayKindCustomer = 0;
                }
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("SetWorkingDaysDates:  " + AfterServerEntry.Message);
            }
        }

        /// <summary>
        /// Same format and mapping as SetWorkingDaysDates; marks the listed days as customer kind
        /// 1.
        /// </summary>
        public void SetFreeDaysDates(string strDatabaseValue)
        {
            if (strDatabaseValue.Length < 2)
            {
                return;
            }
            try
            {
                int nDays = strDatabaseValue.Length / 2;
                int nDay = 0;
                for (int i = 0; i < nDays; i++)
                {
                    nDay = int.Parse(strDatabaseValue.Substring(2 * i, 2), NumberStyles.Integer);
                    if (this.m_nProductType.Equals((byte)3))
                    {
                        if (nDay > 15)
                        {
                            nDay -= 15;
                        }
                    }
                    DayData theDayData = (DayData)this.ArrayDays.GetValue(nDay - 1);
                    theDayData.m_nDayKindCustomer = 1;
                }
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("SetFreeDaysDate:  " + AfterServerEntry.Message);
            }
        }


        /// <summary>
        /// Same format and mapping as above; marks customer kind 2. The error message includes
        /// nDay, the last value parsed before the failure.
        /// </summary>
        public void SetSpecialDaysDates(string strDatabaseValue)
        {
            if (strDatabaseValue.Length < 2)
            {
                return;
            }

            int nDay = 0;
            try
            {
                int nDays = strDatabaseValue.Length / 2;
                for (int i = 0; i < nDays; i++)
                {

                    nDay = int.Parse(strDatabaseValue.Substring(2 * i, 2), NumberStyles.Integer);

                    if (this.m_nProductType.Equals((byte)3))
                    {
                        if (nDay > 15)
                        {
                            nDay -= 15;
                        }
                    }
                    DayData theDayData = (DayData)this.ArrayDays.GetValue(nDay - 1);
                    theDayData.m_nDayKindCustomer = 2;
                }
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("SetSpecialDaysDates:  " + AfterServerEntry.Message + "\nnDay: " + nDay);
            }
        }


        /// <summary>
        /// Same format and mapping as above; marks customer kind 3.
        /// </summary>
        public void SetSchoolHolidaysDates(string strDatabaseValue)
        {
            if (strDatabaseValue.Length < 2)
            {
                return;
            }

            try
            {
                int nDays = strDatabaseValue.Length / 2;
                int nDay = 0;
                for (int i = 0; i < nDays; i++)
                {

                    nDay = int.Parse(strDatabaseValue.Substring(2 * i, 2), NumberStyles.Integer);

                    if (this.m_nProductType.Equals((byte)3))
                    {
                        if (nDay > 15)
                        {
                            nDay -= 15;
                        }
                    }
                    DayData theDayData = (DayData)this.ArrayDays.GetValue(nDay - 1);
                    theDayData.m_nDayKindCustomer = 3;
                }
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("SetSchoolHolidaysDates:  " + AfterServerEntry.Message);
            }
        }




        /// <summary>
        /// Draws one horizontal line at the bottom of every row except the last; in layout 2 with a
        /// zero border, it draws one for every row. Each line spans all columns and the measured
        /// grid width. It is shifted down by half its thickness, so it is centred on the row
        /// boundary. The lines are grid children, so the next SetDates removes them.
        /// </summary>
        public void SetLinesH()
        {
            int nLines = 0;
            if (this.m_nLayout.Equals(2) && this.m_dBorderThickness.Equals(0.0))
            {
                nLines = this.LayoutRoot.RowDefinitions.Count;
            }
            else
            {
                nLines = this.LayoutRoot.RowDefinitions.Count - 1;
            }

            for (int i = 0; i < nLines; i++)
            {
                Line theLine = new Line();
                double dThickness = this.m_dCanvasPageWidth / 1000.0 * this.m_dLinesHThickness;
                theLine.StrokeThickness = dThickness;

                if (this.m_bLinesH_Color_Solid)
                {
                    theLine.Stroke = new SolidColorBrush(this.m_colorLinesH);
                }
                else if (this.m_bLinesH_Color_Linear)
                {
                    // Gradient angle 0 runs from the first colour to the second along the
                    // horizontal line.
                    theLine.Stroke = new LinearGradientBrush(this.m_colorLinesH, this.m_colorLinesH2, 0.0);
                }

                theLine.X2 = this.LayoutRoot.ActualWidth;
                theLine.VerticalAlignment = VerticalAlignment.Bottom;

                this.LayoutRoot.Children.Add(theLine);
                Grid.SetRow(theLine, i);
                Grid.SetColumnSpan(theLine, this.LayoutRoot.ColumnDefinitions.Count);

                TranslateTransform theTranslate = new TranslateTransform(0, dThickness / 2.0);
                theLine.RenderTransform = theTranslate;
            }
        }



        /// <summary>
        /// Vertical counterpart of SetLinesH: a line at the right edge of every column except the
        /// last, spanning all rows and the measured grid height. Each line is shifted right by half
        /// its thickness onto the column boundary.
        /// </summary>
        public void SetLinesV()
        {
            for (int i = 0; i < this.LayoutRoot.ColumnDefinitions.Count - 1; i++)
            {
                Line theLine = new Line();
                double dThickness = this.m_dCanvasPageWidth / 1000.0 * this.m_dLinesVThickness;
                theLine.StrokeThickness = dThickness;

                if (this.m_bLinesV_Color_Solid)
                {
                    theLine.Stroke = new SolidColorBrush(this.m_colorLinesV);
                }
                else if (this.m_bLinesV_Color_Linear)
                {
                    // Gradient angle 90 runs from the first colour at the top to the second at the
                    // bottom.
                    theLine.Stroke = new LinearGradientBrush(this.m_colorLinesV, this.m_colorLinesV2, 90.0);
                }

                theLine.Y2 = this.LayoutRoot.ActualHeight;
                theLine.HorizontalAlignment = HorizontalAlignment.Right;

                this.LayoutRoot.Children.Add(theLine);
                Grid.SetColumn(theLine, i);
                Grid.SetRowSpan(theLine, this.LayoutRoot.RowDefinitions.Count);

                TranslateTransform theTranslate = new TranslateTransform(dThickness / 2.0, 0);
                theLine.RenderTransform = theTranslate;
            }
        }







        /// <summary>
        /// Writes one note by 0-based position and column, with the same product type 3 folding as
        /// SetDayColor. m_bUpdateControls is cleared around the write, so the write raises no
        /// MyEventDataChanged and triggers no rebuild.
        /// </summary>
        public void SetTextBelowDay(int nDay, int nColumn, string strText)
        {
            if (this.m_bShow == false) return;
            this.m_bUpdateControls = false;

            try
            {
                if (this.m_nProductType.Equals((byte)3))
                {
                    if (nDay >= 15)
                    {
                        nDay -= 15;
                    }
                }


                TextBox theRTB = (TextBox)this.ArrayTexts.GetValue(nDay, nColumn);
                theRTB.Text = strText;
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("SetTextBelowDay:  " + AfterServerEntry.Message);
            }
            this.m_bUpdateControls = true;
        }



        /// <summary>
        /// Resizes the existing columns without a rebuild. In layout 2 with notes, columns from
        /// nFactor on get the widened note width, and all 31 note boxes of that note column follow
        /// it. Every other column gets nWidth. nFactor counts the same leading columns as in
        /// SetDates: one for product type 1, otherwise name and number plus the week numbers.
        /// </summary>
        public void SetColumnWidth(double nWidth)
        {
            if (!this.m_bShow) return;

            this.m_dColumnWidth = nWidth;

            int nColumns = this.LayoutRoot.ColumnDefinitions.Count;

            int nFactor;
            if (this.m_nProductType.Equals((byte)1))
            {
                nFactor = 1;
            }
            else
            {
                nFactor = 2;
            }

            if (2 == this.m_nLayout)
            {
                if (this.m_bShowWeekNumbers.Equals(true) && !this.m_nProductType.Equals((byte)1))
                {
                    nFactor = 3;
                }
            }


            for (int i = 0; i < nColumns; i++)
            {
                if (2 == this.m_nLayout && this.m_bTextBelowDays && i >= nFactor)
                {
                    double dWidth = this.m_dColumnWidth * this.m_dColumn2WidthZusatz;
                    this.LayoutRoot.ColumnDefinitions[i].Width = new GridLength(dWidth);

                    for (int j = 0; j < 31; j++)
                    {
                        ((TextBox)this.ArrayTexts.GetValue(j, i - nFactor)).Width = dWidth;
                    }
                }
                else
                {
                    this.LayoutRoot.ColumnDefinitions[i].Width = new GridLength(nWidth);
                }
            }
        }




        /// <summary>
        /// Only for layout 1 with notes. It measures the first note of each of the first
        /// m_nDaysInMonth positions and sets the last grid row, the note row, to the tallest
        /// height. A copy is measured because the real box already has LayoutRoot as its parent. A
        /// Canvas measures its child without a height limit, so the copy reports its natural
        /// wrapped height for its width; a tallest copy of 85 pixels makes the last row 85 high.
        /// </summary>
        private void SetRowHeightZusatzTexteAuto()
        {
            if (this.m_bShow == false) return;
            try
            {
                if (this.m_nLayout.Equals(1) && this.m_bTextBelowDays)
                {
                    double nHeight2 = 0;
                    for (int i = 0; i < this.m_nDaysInMonth; i++)
                    {
                        Canvas canvasMeasure = new Canvas();
                        canvasMeasure.Width = this.m_dColumnWidth + 10;
                        canvasMeasure.Height = 5 * this.m_dRowHeight;  //  h


                        TextBox theRTBtemp = (TextBox)this.ArrayTexts.GetValue(i, 0);
                        TextBox theRTB2 = new TextBox();


                        theRTB2.Width = theRTBtemp.Width;
                        theRTB2.Text = theRTBtemp.Text;
                        theRTB2.FontFamily = theRTBtemp.FontFamily;
                        theRTB2.FontStyle = theRTBtemp.FontStyle;
                        theRTB2.FontWeight = theRTBtemp.FontWeight;
                        theRTB2.FontStretch = theRTBtemp.FontStretch;
                        theRTB2.FontSize = theRTBtemp.FontSize;
                        theRTB2.TextWrapping = theRTBtemp.TextWrapping;
                        theRTB2.Background = theRTBtemp.Background;
                        theRTB2.VerticalScrollBarVisibility = theRTBtemp.VerticalScrollBarVisibility;
                        theRTB2.BorderThickness = theRTBtemp.BorderThickness;
                        Canvas.SetLeft(theRTB2, 0);
                        Canvas.SetTop(theRTB2, 0);




                        canvasMeasure.Children.Add(theRTB2);             //  <<<   *.xaml.cs

                        canvasMeasure.Measure(new Size(canvasMeasure.Width, canvasMeasure.Height));
                        canvasMeasure.Arrange(new Rect(new Size(canvasMeasure.Width, canvasMeasure.Height)));


                        nHeight2 = Math.Max(nHeight2, theRTB2.ActualHeight);
                    }

                    int nRows = this.LayoutRoot.RowDefinitions.Count;
                    // The note row is always the last row of layout 1: row 2 without week numbers,
                    // row 3 with them.
                    this.LayoutRoot.RowDefinitions[nRows - 1].Height = new GridLength(nHeight2);  // die Höhe der letzten Zeile, die das Feld beinhaltet. Und das ist der zweite Row.Def. entsprechende RTB-Höhe
                }
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("SetRowHeightZusatzTexteAuto:  " + AfterServerEntry.Message);
            }
        }


        /// <summary>
        /// German month name with a trailing space for 1 to 12, and an empty string for anything
        /// else. The result is stored in DayData.m_strMonth.
        /// </summary>
        private string GetMonthName(int nMonth)
        {
            string strResult = "";
            switch (nMonth)
            {
                case 0:
                    strResult = "";
                    break;
                case 1:
                    strResult = "Januar ";
                    break;
                case 2:
                    strResult = "Februar ";
                    break;
                case 3:
                    strResult = "März ";
                    break;
                case 4:
                    strResult = "April ";
                    break;
                case 5:
                    strResult = "Mai ";
                    break;
                case 6:
                    strResult = "Juni ";
                    break;
                case 7:
                    strResult = "Juli ";
                    break;
                case 8:
                    strResult = "August ";
                    break;
                case 9:
                    strResult = "September ";
                    break;
                case 10:
                    strResult = "Oktober ";
                    break;
                case 11:
                    strResult = "November ";
                    break;
                case 12:
                    strResult = "Dezember ";
                    break;
            }
            return strResult;
        }





        /// <summary>
        /// Per mille of the page width, stored in pixels for SetLinesH: a width of 2000 and a value
        /// of 3 give 6.
        /// </summary>
        public void SetBorderThickness(double dValue)
        {
            double dTemp = this.m_dCanvasPageWidth / 1000 * dValue;
            this.m_dBorderThickness = dTemp;
            this.BorderRoot.BorderThickness = new Thickness(dTemp);
        }



        /// <summary>
        /// Same per mille scaling, applied to the corner radius.
        /// </summary>
        public void SetBorderRadius(double dValue)
        {
            double dTemp = (this.m_dCanvasPageWidth / 1000) * dValue;
            this.BorderRoot.CornerRadius = new CornerRadius(dTemp);
        }



        public void SetBorderColor(Color theColor)
        {
            this.m_colorBorder = theColor;
            this.BorderRoot.BorderBrush = new SolidColorBrush(theColor);
        }



        /// <summary>
        /// Transparent is applied but not stored, so m_colorBackground keeps the last opaque
        /// colour.
        /// </summary>
        public void SetBackgroundColor(Color theColor)
        {
            if (!theColor.Equals(Colors.Transparent))
            {
                this.m_colorBackground = theColor;
            }
            this.BorderRoot.Background = new SolidColorBrush(theColor);
        }





        /// <summary>
        /// Reads the live canvas position and converts the top back to the body position by adding
        /// the bar height, the inverse of SetPosY.
        /// </summary>
        private void ThumbTopBar_DragStarted(object sender, DragStartedEventArgs e)
        {
            this.m_bIsDragging = true;

            this.m_PosX = Convert.ToDouble(this.GetValue(Canvas.LeftProperty));
            this.m_PosY = Convert.ToDouble(this.GetValue(Canvas.TopProperty)) + this.GridTopBar.Height;

            this.m_PosX_Temp = this.m_PosX;
            this.m_PosY_Temp = this.m_PosY;
        }



        /// <summary>
        /// Adds each reported change to the stored position and applies it per axis, only while the
        /// result stays within the min and max bounds. A step past a bound leaves that axis where
        /// it was. m_PosXRel and m_PosYRel are not updated.
        /// </summary>
        private void ThumbTopBar_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double dValueNew = this.m_PosX + e.HorizontalChange;
            if (m_bCenterX.Equals(false))
            {
                if (dValueNew >= this.m_dMinPosX && dValueNew <= this.m_dMaxPosX)
                {
                    this.m_PosX = dValueNew;
                    this.SetValue(Canvas.LeftProperty, this.m_PosX);
                }
            }

            dValueNew = this.m_PosY + e.VerticalChange;
            if (dValueNew >= this.m_dMinPosY && dValueNew <= this.m_dMaxPosY)
            {
                this.m_PosY = dValueNew;
                this.SetValue(Canvas.TopProperty, (m_PosY - GridTopBar.Height));
            }
        }



        /// <summary>
        /// Raises MyEventDataChanged only if the final position differs from the one at drag start.
        /// </summary>
        private void ThumbTopBar_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            this.m_bIsDragging = false;

            if (this.m_PosX_Temp != this.m_PosX || this.m_PosY_Temp != this.m_PosY)
            {
                if (MyEventDataChanged != null)
                {
                    MyEventDataChanged.Invoke(this, new MyEventArgs02());     // RaiseEvent
                }
            }
        }




        /// <summary>
        /// Handles user edits only, since the flag filters out program-made writes. It raises
        /// MyEventDataChanged and re-measures the layout 1 note row. With notes and vertical lines
        /// on, it also rebuilds through SetDates with the stored raw values, which redraws the
        /// lines at the new grid height. That rebuild clears the flag, so its own writes do not
        /// come back here.
        /// </summary>
        private void theRTB_TextChanged(object sender, RoutedEventArgs e)
        {
            if (!this.m_bUpdateControls) return;

            if (MyEventDataChanged != null)
            {
                MyEventDataChanged.Invoke(this, new MyEventArgs02());     // RaiseEvent
            }

            this.SetRowHeightZusatzTexteAuto();

            if (this.m_bTextBelowDays && this.m_bShowLinesV)
            {
                this.SetDates(this.m_nYear, this.m_nMonth, false, false);
            }
        }




        /// <summary>
        /// Hides the highlight border when the pointer leaves a note.
        /// </summary>
        private void theRTB_MouseLeave(object sender, MouseEventArgs e)
        {
            TextBox theRTB = (TextBox)sender;

            theRTB.BorderBrush = new SolidColorBrush(Colors.Transparent);
        }





        /// <summary>
        /// Clears the border of every note box for the rendered positions, in all ten columns, then
        /// highlights the box under the pointer unless an upload is running.
        /// </summary>
        private void theRTB_MouseEnter(object sender, MouseEventArgs e)
        {
            for (int iCol = 0; iCol < 10; iCol++)
            {
                for (int iRow = 0; iRow < this.m_nDaysInMonth; iRow++)
                {
                    TextBox theRTB = (TextBox)this.ArrayTexts.GetValue(iRow, iCol);
                    theRTB.BorderBrush = new SolidColorBrush(Colors.Transparent);
                }
            }

            if (!this.m_bUploadRunning)
            {
                TextBox theRTB = (TextBox)sender;
                theRTB.BorderBrush = new SolidColorBrush(Colors.CadetBlue);
            }
        }




        /// <summary>
        /// Reads one note by position and column, with product type 3 folding. It returns an empty
        /// string when the indices are out of range.
        /// </summary>
        public string GetTextBelowDay(int nDay, int nColumn)
        {
            try
            {
                if (this.m_nProductType.Equals((byte)3))
                {
                    if (nDay >= 15)
                    {
                        nDay -= 15;
                    }
                }
                TextBox theRTB = (TextBox)this.ArrayTexts.GetValue(nDay, nColumn);
                return theRTB.Text;
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("GetTextBelowDay:  " + AfterServerEntry.Message);
            }
            return "";
        }



        /// <summary>
        /// nDay is 0-based and mapped like in the other index-based accessors. The date is the
        /// one SetDates gave the day. The IsDaySchoolHoliday call is made for its side effect of
        /// setting m_strSchoolHolidayText, which the note is then compared with.
        /// </summary>
        public bool IsTextBelowDay_OrigSchoolHolidayText(int nDay)
        {
            bool bResult = false;
            try
            {
                if (this.m_nProductType.Equals((byte)3) && nDay >= 15) nDay -= 15;
                DayData theDayData = (DayData)this.ArrayDays.GetValue(nDay);
                // Only days that the last render marked as kind 3 are checked; for every other day
                // the result stays false.
                if (theDayData.m_nDayKind.Equals((byte)3))
                {
                    TextBox theRTB = (TextBox)this.ArrayTexts.GetValue(nDay, 0);

                    this.IsDaySchoolHoliday(theDayData.m_Date.Year, theDayData.m_Date.Month, theDayData.m_Date.Day);

                    // True only on an exact match, so any edit to the generated name makes the
                    // result false.
                    if (theRTB.Text.Equals(this.m_strSchoolHolidayText))
                    {
                        bResult = true;
                    }


                }
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("GetTextBelowDay:  " + AfterServerEntry.Message);
            }
            return bResult;
        }




        /// <summary>
        /// Derives the subdivision code only while the stored code is shorter than 2 characters.
        /// Once a code is set, it stays even if the region name changes, and an unknown name leaves
        /// it unchanged.
        /// </summary>
        public void CheckSchoolHolidaysCountryCode()
        {
            if (this.m_strSchoolHolidaysCountryCode.Length < 2)
            {
                switch (this.m_strSchoolHolidaysCountry)
                {
                    case "Baden-Württemberg":
                        this.m_strSchoolHolidaysCountryCode = "DE-BW";
                        break;
                    case "Bayern":
                        this.m_strSchoolHolidaysCountryCode = "DE-BY";
                        break;
                    case "Berlin":
                        this.m_strSchoolHolidaysCountryCode = "DE-BE";
                        break;
                    case "Brandenburg":
                        this.m_strSchoolHolidaysCountryCode = "DE-BB";
                        break;
                    case "Bremen":
                        this.m_strSchoolHolidaysCountryCode = "DE-HB";
                        break;
                    case "Hamburg":
                        this.m_strSchoolHolidaysCountryCode = "DE-HH";
                        break;
                    case "Hessen":
                        this.m_strSchoolHolidaysCountryCode = "DE-HE";
                        break;
                    case "Mecklenburg-Vorpommern":
                        this.m_strSchoolHolidaysCountryCode = "DE-MV";
                        break;
                    case "Niedersachsen":
                        this.m_strSchoolHolidaysCountryCode = "DE-NI";
                        break;
                    case "Nordrhein-Westfalen":
                        this.m_strSchoolHolidaysCountryCode = "DE-NW";
                        break;
                    case "Rheinland-Pfalz":
                        this.m_strSchoolHolidaysCountryCode = "DE-RP";
                        break;
                    case "Saarland":
                        this.m_strSchoolHolidaysCountryCode = "DE-SL";
                        break;
                    case "Sachsen":
                        this.m_strSchoolHolidaysCountryCode = "DE-SN";
                        break;
                    case "Sachsen-Anhalt":
                        this.m_strSchoolHolidaysCountryCode = "DE-ST";
                        break;
                    case "Schleswig-Holstein":
                        this.m_strSchoolHolidaysCountryCode = "DE-SH";
                        break;
                    case "Thüringen":
                        this.m_strSchoolHolidaysCountryCode = "DE-TH";
                        break;
                }
            }
        }




        /// <summary>
        /// Tests whether the date lies inside a school-holiday event of m_CalendarCollection. On a
        /// match it puts an event summary into m_strSchoolHolidayText and returns true. Errors are
        /// shown in a message box and give false.
        /// </summary>
        private bool IsDaySchoolHoliday(int nYear, int nMonth, int nDay)
        {
            bool bResult = false;

            try
            {
                if ((object)this.m_CalendarCollection == null)
                {
                    return bResult;
                }


                CalDateTime temp = new CalDateTime(nYear, nMonth, nDay);
                // Takes the occurrences the collection reports for the date and keeps them while
                // their start is on or before the date. TakeWhile stops at the first later start.
                HashSet<Ical.Net.DataTypes.Occurrence> evaluations = new HashSet<Ical.Net.DataTypes.Occurrence>(this.m_CalendarCollection.GetOccurrences(temp).TakeWhile(o => o.Period.StartTime.Date <= temp.Date));

                int in1 = evaluations.Count;
                if (in1.Equals(0))
                {
                    return bResult;
                }


                bool bFound = false;
                Ical.Net.DataTypes.CalDateTime calTemp;
                Ical.Net.CalendarComponents.CalendarEvent evt;
                foreach (Occurrence evaluation in evaluations)
                {
                    evt = evaluation.Source as Ical.Net.CalendarComponents.CalendarEvent;
                    if (evt != null)
                    {
                        // The event end is treated as exclusive: the last holiday day is End minus
                        // one day, so an event from day 10 to day 15 covers days 10 to 14.
                        calTemp = new CalDateTime(evaluation.Period.StartTime.Date);
                        CalDateTime dtTemp2 = evt.End.AddDays(-1) as CalDateTime;

                        if (temp >= calTemp && temp <= dtTemp2)
                        {
                            bFound = true;
                            break;
                        }
                    }
                }

                if (!bFound)
                {
                    return bResult;
                }




                // The label comes from the first occurrence the set enumerates. A summary like
                // "Sommerferien (Land)" is cut before the parenthesis and the space in front of
                // it, giving "Sommerferien". Without a "(" after index 2, the summary is used
                // whole.
                foreach (Occurrence evaluation in evaluations)
                {
                    evt = evaluation.Source as CalendarEvent;
                    if (evt == null)
                    {
                        break;
                    }

                    string strSummaryName = "";
                    if (evt.Summary != null)
                    {
                        strSummaryName = evt.Summary;
                        int nPos = strSummaryName.IndexOf("(");
                        if (nPos > 2)
                        {
                            strSummaryName = strSummaryName.Substring(0, nPos - 1);
                        }
                    }

                    this.m_strSchoolHolidayText = strSummaryName;
                    bResult = true;
                    break;
                }
            }
            catch (Exception AfterServerEntry)
            {
                MessageBox.Show("IsDaySchoolHoliday:  " + AfterServerEntry.Message);
            }
            return bResult;
        }






        /// <summary>
        /// Loads the school-holiday calendar for nYear and m_strSchoolHolidaysCountryCode. It reads
        /// a cached file in isolated storage when one exists; otherwise it downloads from the web
        /// service and caches the answer. The text is parsed only if it is longer than 2
        /// characters, so a too-short answer keeps the earlier collection. It returns true even
        /// when school holidays are off, and false on any exception, without a message.
        /// </summary>
        public bool ReloadCalendarCollection(int nYear)
        {
            bool bResult = false;
            try
            {
                if (this.m_bSchoolHolidays.Equals(true))
                {
                    string strResultFile = "";



                    bool bLoadOnline = false;
                    string strFolder = "school_holidays";   // bzw. Subfolder im Hauptordner des Users
                    string strCountryCode = "DE";    // wird bei Web-Abfrage benötigt
                    // For code DE-SN the cache path is school_holidays/DE_DE-SN_, then the year,
                    // then .ics, so each region and year has its own file.
                    string strFile = strCountryCode + "_" + this.m_strSchoolHolidaysCountryCode + "_" + nYear + ".ics";

                    string strPathAndFile = strFolder + "/" + strFile;

                    using (IsolatedStorageFile theIsoFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // The flag is set only when the cached file was read; a false flag leads
                        // to the download below.
                        if (theIsoFile.FileExists(strPathAndFile).Equals(true))
                        {
                            using (IsolatedStorageFileStream theIsoStream = theIsoFile.OpenFile(strPathAndFile, FileMode.Open, FileAccess.Read))
                            {
                                using (StreamReader sr = new StreamReader(theIsoStream))
                                {
                                    strResultFile = sr.ReadToEnd();
                                }
                                theIsoStream.Close();

                                bLoadOnline = true;
                            }
                        }
                    }

                    if (bLoadOnline.Equals(false))     // File wird übers Web geholt
                    {
                        // These ServicePointManager settings are process-wide; they force TLS 1.2
                        // for every later request of the application.
                        ServicePointManager.Expect100Continue = true;
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                        string strWebUrl = "https://openholidaysapi.org/SchoolHolidays" + "?countryIsoCode=" + strCountryCode + "&" + "subdivisionCode=" + this.m_strSchoolHolidaysCountryCode + "&" +
                            "languageIsoCode=DE" + "&" + "validFrom=" + nYear + "-01-01" + "&" + "validTo=" + nYear + "-12-31";

                        using (WebClient theClient = new WebClient())
                        {
                            // Asks for iCalendar text, which CalendarCollection.Load parses below.
                            theClient.Headers.Add("accept", "text/calendar");
                            using (Stream responseStream = theClient.OpenRead(strWebUrl))
                            {
                                using (System.IO.StreamReader theSR = new StreamReader(responseStream))
                                {
                                    strResultFile = theSR.ReadToEnd();
                                }
                            }
                        }
                        using (IsolatedStorageFile theIsoFile = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // The folder is created on first use. CreateFile overwrites an older
                            // cached file of the same name.
                            if (theIsoFile.DirectoryExists(strFolder).Equals(false))
                            {
                                theIsoFile.CreateDirectory(strFolder);
                            }

                            using (IsolatedStorageFileStream theIsoStream = theIsoFile.CreateFile(strPathAndFile))
                            {
                                using (StreamWriter theStHTML = new StreamWriter(theIsoStream))
                                {
                                    theStHTML.Write(strResultFile); theStHTML.Flush(); theStHTML.Close();
                                }
                                theIsoStream.Close();
                            }
                        }
                    }

                    if (strResultFile.Length > 2)
                    {
                        this.m_CalendarCollection = CalendarCollection.Load(strResultFile);
                    }
                }
                bResult = true;
            }
            catch (Exception)
            {
            }
            return bResult;
        }



        /// <summary>
        /// Checks one date against German public holidays for m_strPublicHolidaysCountry and
        /// returns true on a match, setting m_strHolidayText and m_strHolidayTextTextField.
        /// Fixed-date holidays match by month and day in every year. Movable feasts come from
        /// hard-coded year lists, so years outside those lists never match them. "Alle" counts as
        /// every region.
        /// </summary>
        public bool IsDayPublicHolidayDeutschland(int nYear, int nMonth, int nDay)
        {
            this.m_strHolidayTextTextField = "";
            if (nMonth.Equals(1) && nDay.Equals(1))
            {
                // In layout 1 the short label gets line breaks, because there each day is a narrow
                // column.
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Neu\njahr";
                }
                else
                {
                    this.m_strHolidayText = "Neujahr";
                }

                this.m_strHolidayTextTextField = "Neujahr";
                return true;
            }
            else if ((nMonth.Equals(1)) && (nDay.Equals(6)))
            {
                // Region-bound holidays return only inside their inner if. For other regions the
                // method moves on to the next checks and, unless a later one matches the same
                // date, returns false.
                if (this.m_strPublicHolidaysCountry.Equals("Alle") || this.m_strPublicHolidaysCountry.Equals("Baden-Württemberg") || this.m_strPublicHolidaysCountry.Equals("Bayern")
                    || this.m_strPublicHolidaysCountry.Equals("Sachsen-Anhalt"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Hl.\nDrei\nKönige";
                    }
                    else
                    {
                        this.m_strHolidayText = "Hl. Drei Könige";
                    }
                    this.m_strHolidayTextTextField = "Heilige Drei Könige";
                    return true;
                }
            }
            else if ((nMonth.Equals(3)) && (nDay.Equals(8)))
            {
                if (this.m_strPublicHolidaysCountry.Equals("Alle") || this.m_strPublicHolidaysCountry.Equals("Berlin") || this.m_strPublicHolidaysCountry.Equals("Mecklenburg-Vorpommern"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Frauen\ntag";
                    }
                    else
                    {
                        this.m_strHolidayText = "Frauentag";
                    }

                    this.m_strHolidayTextTextField = "Frauentag";
                    return true;
                }
            }




            // Good Friday comes from a year list and applies to every region, as do Easter Sunday
            // and Easter Monday below.
            if (nYear.Equals(2013) && nMonth.Equals(3) && nDay.Equals(29) ||
                (nYear.Equals(2014) && nMonth.Equals(4) && nDay.Equals(18)) ||
                (nYear.Equals(2015) && nMonth.Equals(4) && nDay.Equals(3)) ||
                (nYear.Equals(2016) && nMonth.Equals(3) && nDay.Equals(25)) ||
                (nYear.Equals(2017) && nMonth.Equals(4) && nDay.Equals(14)) ||
                (nYear.Equals(2018) && nMonth.Equals(3) && nDay.Equals(30)) ||
                (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(19)) ||
                (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(10)) ||
                (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(2)) ||
                (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(15)) ||
                (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(7)) ||
                (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(29)) ||
                (nYear.Equals(2025) && nMonth.Equals(4) && nDay.Equals(18)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Kar\nfrei\ntag";
                }
                else
                {
                    this.m_strHolidayText = "Karfreitag";
                }

                this.m_strHolidayTextTextField = "Karfreitag";
                return true;
            }
            if (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(21) ||
                (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(12)) ||
                (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(4)) ||
                (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(17)) ||
                (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(9)) ||
                (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(31)) ||
                (nYear.Equals(2025) && nMonth.Equals(4) && nDay.Equals(20)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Oster\nsonntag";
                }
                else
                {
                    this.m_strHolidayText = "Ostersonntag";
                }
                this.m_strHolidayTextTextField = "Ostersonntag";
                return true;
            }
            if (nYear.Equals(2013) && nMonth.Equals(4) && nDay.Equals(1) ||
                (nYear.Equals(2014) && nMonth.Equals(4) && nDay.Equals(21)) ||
                (nYear.Equals(2015) && nMonth.Equals(4) && nDay.Equals(6)) ||
                (nYear.Equals(2016) && nMonth.Equals(3) && nDay.Equals(28)) ||
                (nYear.Equals(2017) && nMonth.Equals(4) && nDay.Equals(17)) ||
                (nYear.Equals(2018) && nMonth.Equals(4) && nDay.Equals(2)) ||
                (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(22)) ||
                (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(13)) ||
                (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(5)) ||
                (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(18)) ||
                (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(10)) ||
                (nYear.Equals(2024) && nMonth.Equals(4) && nDay.Equals(1)) ||
                (nYear.Equals(2025) && nMonth.Equals(4) && nDay.Equals(21)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Oster\nmontag";
                }
                else
                {
                    this.m_strHolidayText = "Ostermontag";
                }

                this.m_strHolidayTextTextField = "Ostermontag";
                return true;
            }
            else if ((nMonth.Equals(5)) && (nDay.Equals(1)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Mai\nfeier\ntag";
                }
                else
                {
                    this.m_strHolidayText = "Maifeiertag";
                }
                this.m_strHolidayTextTextField = "Maifeiertag";
                return true;
            }
            // Ascension, Whit Sunday and Whit Monday also come from year lists with no region
            // filter.
            if (nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(9) ||
                (nYear.Equals(2014) && nMonth.Equals(5) && nDay.Equals(29)) ||
                (nYear.Equals(2015) && nMonth.Equals(5) && nDay.Equals(14)) ||
                (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(5)) ||
                (nYear.Equals(2017) && nMonth.Equals(5) && nDay.Equals(25)) ||
                (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(10)) ||
                (nYear.Equals(2019) && nMonth.Equals(5) && nDay.Equals(30)) ||
                (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(21)) ||
                (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(13)) ||
                (nYear.Equals(2022) && nMonth.Equals(5) && nDay.Equals(26)) ||
                (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(18)) ||
                (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(9)) ||
                (nYear.Equals(2025) && nMonth.Equals(5) && nDay.Equals(29)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Chr.\nHimmel\nfahrt";
                }
                else
                {
                    this.m_strHolidayText = "Chr. Himmelfahrt";
                }
                this.m_strHolidayTextTextField = "Christi Himmelfahrt";
                return true;
            }
            if (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(20) ||
                (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(9)) ||
                (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(31)) ||
                (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(23)) ||
                (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(5)) ||
                (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(28)) ||
                (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(19)) ||
                (nYear.Equals(2025) && nMonth.Equals(6) && nDay.Equals(8)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Pfingst\nsonntag";
                }
                else
                {
                    this.m_strHolidayText = "Pfingstsonntag";
                }
                this.m_strHolidayTextTextField = "Pfingstsonntag";
                return true;
            }
            if (nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(20) ||
                (nYear.Equals(2014) && nMonth.Equals(6) && nDay.Equals(9)) ||
                (nYear.Equals(2015) && nMonth.Equals(5) && nDay.Equals(25)) ||
                (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(16)) ||
                (nYear.Equals(2017) && nMonth.Equals(6) && nDay.Equals(5)) ||
                (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(21)) ||
                (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(10)) ||
                (nYear.Equals(2020) && nMonth.Equals(6) && nDay.Equals(1)) ||
                (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(24)) ||
                (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(6)) ||
                (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(29)) ||
                (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(20)) ||
                (nYear.Equals(2025) && nMonth.Equals(6) && nDay.Equals(9)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Pfingst\nmontag";
                }
                else
                {
                    this.m_strHolidayText = "Pfingstmontag";
                }
                this.m_strHolidayTextTextField = "Pfingstmontag";
                return true;
            }
            if (nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(30) ||
                (nYear.Equals(2014) && nMonth.Equals(6) && nDay.Equals(19)) ||
                (nYear.Equals(2015) && nMonth.Equals(6) && nDay.Equals(4)) ||
                (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(26)) ||
                (nYear.Equals(2017) && nMonth.Equals(6) && nDay.Equals(15)) ||
                (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(31)) ||
                (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(20)) ||
                (nYear.Equals(2020) && nMonth.Equals(6) && nDay.Equals(11)) ||
                (nYear.Equals(2021) && nMonth.Equals(6) && nDay.Equals(3)) ||
                (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(16)) ||
                (nYear.Equals(2023) && nMonth.Equals(6) && nDay.Equals(8)) ||
                (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(30)) ||
                (nYear.Equals(2025) && nMonth.Equals(6) && nDay.Equals(19)))
            {
                // Corpus Christi applies only to the listed regions and to "Alle".
                if (this.m_strPublicHolidaysCountry.Equals("Alle") || this.m_strPublicHolidaysCountry.Equals("Baden-Württemberg")
                    || this.m_strPublicHolidaysCountry.Equals("Bayern") || this.m_strPublicHolidaysCountry.Equals("Hessen")
                    || this.m_strPublicHolidaysCountry.Equals("Nordrhein-Westfalen") || this.m_strPublicHolidaysCountry.Equals("Rheinland-Pfalz")
                    || this.m_strPublicHolidaysCountry.Equals("Saarland") || this.m_strPublicHolidaysCountry.Equals("Thüringen"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Fron\nleich\nnam";
                    }
                    else
                    {
                        this.m_strHolidayText = "Fronleichnam";
                    }

                    this.m_strHolidayTextTextField = "Fronleichnam";
                    return true;
                }
            }
            else if ((nMonth.Equals(8)) && (nDay.Equals(15)))
            {
                // Assumption Day applies only to the three listed names.
                if (this.m_strPublicHolidaysCountry.Equals("Alle") || this.m_strPublicHolidaysCountry.Equals("Bayern") || this.m_strPublicHolidaysCountry.Equals("Saarland"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Mariä\nHimmel\nfahrt";
                    }
                    else
                    {
                        this.m_strHolidayText = "Mariä Himmelfahrt";
                    }
                    this.m_strHolidayTextTextField = "Mariä Himmelfahrt";
                    return true;
                }
            }
            else if ((nMonth.Equals(9)) && (nDay.Equals(20)))
            {
                // World Children's Day applies only to Thüringen; "Alle" does not include it.
                if (this.m_strPublicHolidaysCountry.Equals("Thüringen"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Welt\nkinder\ntag";
                    }
                    else
                    {
                        this.m_strHolidayText = "Weltkindertag";
                    }
                    this.m_strHolidayTextTextField = "Weltkindertag";
                    return true;
                }
            }
            else if ((nMonth.Equals(10)) && (nDay.Equals(3)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Tag\nder dt.\nEinheit";
                }
                else
                {
                    this.m_strHolidayText = "Tag der dt. Einheit";
                }
                this.m_strHolidayTextTextField = "Tag der deutschen Einheit";
                return true;
            }
            else if ((nMonth.Equals(10)) && (nDay.Equals(31)))
            {
                // Reformation Day applies to every region in one hard-coded year, and otherwise
                // only to the listed regions.
                if (nYear.Equals(2017))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Refor\nmations\ntag";
                    }
                    else
                    {
                        this.m_strHolidayText = "Reformationstag";
                    }

                    this.m_strHolidayTextTextField = "Reformationstag";
                    return true;
                }
                else
                {
                    if (this.m_strPublicHolidaysCountry.Equals("Alle") || this.m_strPublicHolidaysCountry.Equals("Brandenburg")
                        || this.m_strPublicHolidaysCountry.Equals("Mecklenburg-Vorpommern") || this.m_strPublicHolidaysCountry.Equals("Sachsen")
                        || this.m_strPublicHolidaysCountry.Equals("Sachsen-Anhalt") || this.m_strPublicHolidaysCountry.Equals("Thüringen")
                        || this.m_strPublicHolidaysCountry.Equals("Hamburg") || this.m_strPublicHolidaysCountry.Equals("Schleswig-Holstein")
                        || this.m_strPublicHolidaysCountry.Equals("Niedersachsen") || this.m_strPublicHolidaysCountry.Equals("Bremen"))
                    {
                        if (1 == this.m_nLayout)
                        {
                            this.m_strHolidayText = "Refor\nmations\ntag";
                        }
                        else
                        {
                            this.m_strHolidayText = "Reformationstag";
                        }

                        this.m_strHolidayTextTextField = "Reformationstag";
                        return true;
                    }
                }
            }
            else if ((nMonth.Equals(11)) && (nDay.Equals(1)))
            {
                // All Saints' Day applies only to the listed regions and to "Alle".
                if (this.m_strPublicHolidaysCountry.Equals("Alle") || this.m_strPublicHolidaysCountry.Equals("Baden-Württemberg") || this.m_strPublicHolidaysCountry.Equals("Bayern")
                    || this.m_strPublicHolidaysCountry.Equals("Nordrhein-Westfalen") || this.m_strPublicHolidaysCountry.Equals("Rheinland-Pfalz")
                    || this.m_strPublicHolidaysCountry.Equals("Saarland"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Aller\nheiligen";
                    }
                    else
                    {
                        this.m_strHolidayText = "Allerheiligen";
                    }

                    this.m_strHolidayTextTextField = "Allerheiligen";
                    return true;
                }
            }
            else if (nYear.Equals(2013) && nMonth.Equals(11) && nDay.Equals(20) ||
                (nYear.Equals(2014) && nMonth.Equals(11) && nDay.Equals(19)) ||
                (nYear.Equals(2015) && nMonth.Equals(11) && nDay.Equals(18)) ||
                (nYear.Equals(2016) && nMonth.Equals(11) && nDay.Equals(16)) ||
                (nYear.Equals(2017) && nMonth.Equals(11) && nDay.Equals(22)) ||
                (nYear.Equals(2018) && nMonth.Equals(11) && nDay.Equals(21)) ||
                (nYear.Equals(2019) && nMonth.Equals(11) && nDay.Equals(20)) ||
                (nYear.Equals(2020) && nMonth.Equals(11) && nDay.Equals(18)) ||
                (nYear.Equals(2021) && nMonth.Equals(11) && nDay.Equals(17)) ||
                (nYear.Equals(2022) && nMonth.Equals(11) && nDay.Equals(16)) ||
                (nYear.Equals(2023) && nMonth.Equals(11) && nDay.Equals(22)) ||
                (nYear.Equals(2024) && nMonth.Equals(11) && nDay.Equals(20)) ||
                (nYear.Equals(2025) && nMonth.Equals(11) && nDay.Equals(19)))
            {
                // The Day of Repentance comes from a year list and applies only to Sachsen and
                // "Alle".
                if (this.m_strPublicHolidaysCountry.Equals("Alle") || this.m_strPublicHolidaysCountry.Equals("Sachsen"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Buß-u.\nBettag";
                    }
                    else
                    {
                        this.m_strHolidayText = "Buß-u.Bettag";
                    }

                    this.m_strHolidayTextTextField = "Buß-und Bettag";
                    return true;
                }
            }
            else if ((nMonth.Equals(12)) && (nDay.Equals(25)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Weih\nnachten";
                }
                else
                {
                    this.m_strHolidayText = "Weihnachten";
                }
                // Both Christmas days return the same short label and differ only in the full
                // name.
                this.m_strHolidayTextTextField = "1. Weihnachtstag";
                return true;
            }
            else if ((nMonth.Equals(12)) && (nDay.Equals(26)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Weih\nnachten";
                }
                else
                {
                    this.m_strHolidayText = "Weihnachten";
                }
                this.m_strHolidayTextTextField = "2. Weihnachtstag";
                return true;
            }
            return false;
        }






        /// <summary>
        /// Swiss counterpart of the Germany check, with the same structure and the same side effect
        /// on m_strHolidayText. m_strPublicHolidaysCountry holds canton names here. It leaves
        /// m_strHolidayTextTextField untouched and knows no "Alle".
        /// </summary>
        private bool IsDayPublicHolidaySchweiz(int nYear, int nMonth, int nDay)
        {
            if ((nMonth.Equals(1)) && (nDay.Equals(1)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Neu\njahr";
                }
                else
                {
                    this.m_strHolidayText = "Neujahr";
                }

                return true;
            }
            else if ((nMonth.Equals(1)) && (nDay.Equals(2)))
            {
                // Berchtoldstag applies only to the three listed cantons.
                if (this.m_strPublicHolidaysCountry.Equals("Aargau") || this.m_strPublicHolidaysCountry.Equals("Bern") || this.m_strPublicHolidaysCountry.Equals("Zürich"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Berchtolds\ntag";
                    }
                    else
                    {
                        this.m_strHolidayText = "Berchtoldstag";
                    }

                    return true;
                }
            }
            else if ((nMonth.Equals(1)) && (nDay.Equals(6)))
            {
                // Epiphany and St. Joseph apply only to Tessin.
                if (this.m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Hl.\nDrei\nKönige";
                    }
                    else
                    {
                        this.m_strHolidayText = "Hl. Drei Könige";
                    }
                    return true;
                }
            }
            else if ((nMonth.Equals(3)) && (nDay.Equals(19)))
            {
                if (this.m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "St.\nJosef";
                    }
                    else
                    {
                        this.m_strHolidayText = "St.Josef";
                    }
                    return true;
                }
            }
            if (nYear.Equals(2013) && nMonth.Equals(3) && nDay.Equals(29) ||
                (nYear.Equals(2014) && nMonth.Equals(4) && nDay.Equals(18)) ||
                (nYear.Equals(2015) && nMonth.Equals(4) && nDay.Equals(3)) ||
                (nYear.Equals(2016) && nMonth.Equals(3) && nDay.Equals(25)) ||
                (nYear.Equals(2017) && nMonth.Equals(4) && nDay.Equals(14)) ||
                (nYear.Equals(2018) && nMonth.Equals(3) && nDay.Equals(30)) ||
                (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(19)) ||
                (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(10)) ||
                (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(2)) ||
                (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(15)) ||
                (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(7)) ||
                (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(29)))
            {
                // Here Good Friday applies only to the listed cantons, unlike the Germany check;
                // Easter Sunday and Easter Monday apply everywhere.
                if (this.m_strPublicHolidaysCountry.Equals("Aargau") || this.m_strPublicHolidaysCountry.Equals("Bern") || this.m_strPublicHolidaysCountry.Equals("Zürich"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Kar\nfrei\ntag";
                    }
                    else
                    {
                        this.m_strHolidayText = "Karfreitag";
                    }

                    return true;
                }
            }
            if (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(21) ||
                (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(12)) ||
                (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(4)) ||
                (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(17)) ||
                (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(9)) ||
                (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(31)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Oster\nsonntag";
                }
                else
                {
                    this.m_strHolidayText = "Ostersonntag";
                }

                return true;
            }
            if (nYear.Equals(2013) && nMonth.Equals(4) && nDay.Equals(1) ||
                (nYear.Equals(2014) && nMonth.Equals(4) && nDay.Equals(21)) ||
                (nYear.Equals(2015) && nMonth.Equals(4) && nDay.Equals(6)) ||
                (nYear.Equals(2016) && nMonth.Equals(3) && nDay.Equals(28)) ||
                (nYear.Equals(2017) && nMonth.Equals(4) && nDay.Equals(17)) ||
                (nYear.Equals(2018) && nMonth.Equals(4) && nDay.Equals(2)) ||
                (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(22)) ||
                (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(13)) ||
                (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(5)) ||
                (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(18)) ||
                (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(10)) ||
                (nYear.Equals(2024) && nMonth.Equals(4) && nDay.Equals(1)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Oster\nmontag";
                }
                else
                {
                    this.m_strHolidayText = "Ostermontag";
                }

                return true;
            }
            else if ((nMonth.Equals(5)) && (nDay.Equals(1)))
            {
                // Labour Day applies only to the three listed cantons.
                if (this.m_strPublicHolidaysCountry.Equals("Aargau") || this.m_strPublicHolidaysCountry.Equals("Tessin") || this.m_strPublicHolidaysCountry.Equals("Zürich"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Tag\nder\nArbeit";
                    }
                    else
                    {
                        this.m_strHolidayText = "Tag der Arbeit";
                    }

                    return true;
                }
            }
            if (nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(9) ||
                (nYear.Equals(2014) && nMonth.Equals(5) && nDay.Equals(29)) ||
                (nYear.Equals(2015) && nMonth.Equals(5) && nDay.Equals(14)) ||
                (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(5)) ||
                (nYear.Equals(2017) && nMonth.Equals(5) && nDay.Equals(25)) ||
                (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(10)) ||
                (nYear.Equals(2019) && nMonth.Equals(5) && nDay.Equals(30)) ||
                (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(21)) ||
                (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(13)) ||
                (nYear.Equals(2022) && nMonth.Equals(5) && nDay.Equals(26)) ||
                (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(18)) ||
                (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(9)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Auf\nfahrt";
                }
                else
                {
                    this.m_strHolidayText = "Auffahrt";
                }

                return true;
            }
            if (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(20) ||
                (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(9)) ||
                (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(31)) ||
                (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(23)) ||
                (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(5)) ||
                (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(28)) ||
                (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(19)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Pfingst\nsonntag";
                }
                else
                {
                    this.m_strHolidayText = "Pfingstsonntag";
                }

                return true;
            }
            if (nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(20) ||
                (nYear.Equals(2014) && nMonth.Equals(6) && nDay.Equals(9)) ||
                (nYear.Equals(2015) && nMonth.Equals(5) && nDay.Equals(25)) ||
                (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(16)) ||
                (nYear.Equals(2017) && nMonth.Equals(6) && nDay.Equals(5)) ||
                (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(21)) ||
                (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(10)) ||
                (nYear.Equals(2020) && nMonth.Equals(6) && nDay.Equals(1)) ||
                (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(24)) ||
                (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(6)) ||
                (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(29)) ||
                (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(20)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Pfingst\nmontag";
                }
                else
                {
                    this.m_strHolidayText = "Pfingstmontag";
                }

                return true;
            }
            if (nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(30) ||
                (nYear.Equals(2014) && nMonth.Equals(6) && nDay.Equals(19)) ||
                (nYear.Equals(2015) && nMonth.Equals(6) && nDay.Equals(4)) ||
                (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(26)) ||
                (nYear.Equals(2017) && nMonth.Equals(6) && nDay.Equals(15)) ||
                (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(31)) ||
                (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(20)) ||
                (nYear.Equals(2020) && nMonth.Equals(6) && nDay.Equals(11)) ||
                (nYear.Equals(2021) && nMonth.Equals(6) && nDay.Equals(3)) ||
                (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(16)) ||
                (nYear.Equals(2023) && nMonth.Equals(6) && nDay.Equals(8)) ||
                (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(30)))
            {
                // Corpus Christi, Assumption Day, All Saints' Day and the Immaculate Conception
                // apply only to Aargau and Tessin.
                if (this.m_strPublicHolidaysCountry.Equals("Aargau") || this.m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Fron\nleich\nnam";
                    }
                    else
                    {
                        this.m_strHolidayText = "Fronleichnam";
                    }

                    return true;
                }
            }
            else if ((nMonth.Equals(8)) && (nDay.Equals(1)))
            {
                // The national holiday on 1 August applies in every canton.
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Bundes\nfeier";
                }
                else
                {
                    this.m_strHolidayText = "Bundesfeier";
                }

                return true;
            }
            else if ((nMonth.Equals(8)) && (nDay.Equals(15)))
            {
                if (this.m_strPublicHolidaysCountry.Equals("Aargau") || this.m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Mariä\nHimmel\nfahrt";
                    }
                    else
                    {
                        this.m_strHolidayText = "Mariä Himmelfahrt";
                    }

                    return true;
                }
            }
            else if ((nMonth.Equals(11)) && (nDay.Equals(1)))
            {
                if (this.m_strPublicHolidaysCountry.Equals("Aargau") || this.m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Aller\nheiligen";
                    }
                    else
                    {
                        this.m_strHolidayText = "Allerheiligen";
                    }

                    return true;
                }
            }
            else if ((nMonth.Equals(12)) && (nDay.Equals(8)))
            {
                if (this.m_strPublicHolidaysCountry.Equals("Aargau") || this.m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "Mariä\nEmpfängnis";
                    }
                    else
                    {
                        this.m_strHolidayText = "Mariä Empfängnis";
                    }

                    return true;
                }
            }
            else if ((nMonth.Equals(12)) && (nDay.Equals(25)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Weih\nnachten";
                }
                else
                {
                    this.m_strHolidayText = "Weihnachten";
                }

                return true;
            }
            else if ((nMonth.Equals(12)) && (nDay.Equals(26)))
            {
                // 26 December gets the Swiss label Stephanstag in every canton.
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Stephans\ntag";
                }
                else
                {
                    this.m_strHolidayText = "Stephanstag";
                }

                return true;
            }
            return false;
        }






        /// <summary>
        /// Austrian counterpart of the Germany check, with the same structure.
        /// m_strPublicHolidaysCountry holds state names here, and most holidays apply nationwide.
        /// Of all these holidays, only Easter Sunday also sets m_strHolidayTextTextField.
        /// </summary>
        private bool IsDayPublicHolidayAu(int nYear, int nMonth, int nDay)
        {
            if ((nMonth.Equals(1)) && (nDay.Equals(1)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Neu\njahr";
                }
                else
                {
                    this.m_strHolidayText = "Neujahr";
                }

                return true;
            }
            else if ((nMonth.Equals(1)) && (nDay.Equals(6)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Hl.\nDrei\nKönige";
                }
                else
                {
                    this.m_strHolidayText = "Hl. Drei Könige";
                }

                return true;
            }
            else if ((nMonth.Equals(3)) && (nDay.Equals(19)))
            {
                // St. Joseph applies only to the four listed states.
                if (this.m_strPublicHolidaysCountry.Equals("Kärnten") || this.m_strPublicHolidaysCountry.Equals("Steiermark")
                    || this.m_strPublicHolidaysCountry.Equals("Tirol") || this.m_strPublicHolidaysCountry.Equals("Vorarlberg"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "St.\nJosef";
                    }
                    else
                    {
                        this.m_strHolidayText = "St.Josef";
                    }

                    return true;
                }
            }
            // Good Friday comes from a year list and has no state filter here.
            if (nYear.Equals(2013) && nMonth.Equals(3) && nDay.Equals(29) ||
                (nYear.Equals(2014) && nMonth.Equals(4) && nDay.Equals(18)) ||
                (nYear.Equals(2015) && nMonth.Equals(4) && nDay.Equals(3)) ||
                (nYear.Equals(2016) && nMonth.Equals(3) && nDay.Equals(25)) ||
                (nYear.Equals(2017) && nMonth.Equals(4) && nDay.Equals(14)) ||
                (nYear.Equals(2018) && nMonth.Equals(3) && nDay.Equals(30)) ||
                (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(19)) ||
                (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(10)) ||
                (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(2)) ||
                (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(15)) ||
                (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(7)) ||
                (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(29)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Kar\nfrei\ntag";
                }
                else
                {
                    this.m_strHolidayText = "Karfreitag";
                }

                return true;
            }
            if (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(21) ||
                (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(12)) ||
                (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(4)) ||
                (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(17)) ||
                (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(9)) ||
                (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(31)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Oster\nsonntag";
                }
                else
                {
                    this.m_strHolidayText = "Ostersonntag";
                }
                this.m_strHolidayTextTextField = "Ostersonntag";
                return true;
            }
            if (nYear.Equals(2013) && nMonth.Equals(4) && nDay.Equals(1) ||
                (nYear.Equals(2014) && nMonth.Equals(4) && nDay.Equals(21)) ||
                (nYear.Equals(2015) && nMonth.Equals(4) && nDay.Equals(6)) ||
                (nYear.Equals(2016) && nMonth.Equals(3) && nDay.Equals(28)) ||
                (nYear.Equals(2017) && nMonth.Equals(4) && nDay.Equals(17)) ||
                (nYear.Equals(2018) && nMonth.Equals(4) && nDay.Equals(2)) ||
                (nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(22)) ||
                (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(13)) ||
                (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(5)) ||
                (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(18)) ||
                (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(10)) ||
                (nYear.Equals(2024) && nMonth.Equals(4) && nDay.Equals(1)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Oster\nmontag";
                }
                else
                {
                    this.m_strHolidayText = "Ostermontag";
                }

                return true;
            }
            else if ((nMonth.Equals(5)) && (nDay.Equals(1)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Staats\nfeiertag";
                }
                else
                {
                    this.m_strHolidayText = "Staatsfeiertag";
                }

                return true;
            }
            else if ((nMonth.Equals(5)) && (nDay.Equals(4)))
            {
                // St. Florian applies only to Oberösterreich.
                if (this.m_strPublicHolidaysCountry.Equals("Oberösterreich"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "St.\nFlorian";
                    }
                    else
                    {
                        this.m_strHolidayText = "St.Florian";
                    }

                    return true;
                }
            }
            if (nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(9) ||
                (nYear.Equals(2014) && nMonth.Equals(5) && nDay.Equals(29)) ||
                (nYear.Equals(2015) && nMonth.Equals(5) && nDay.Equals(14)) ||
                (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(5)) ||
                (nYear.Equals(2017) && nMonth.Equals(5) && nDay.Equals(25)) ||
                (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(10)) ||
                (nYear.Equals(2019) && nMonth.Equals(5) && nDay.Equals(30)) ||
                (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(21)) ||
                (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(13)) ||
                (nYear.Equals(2022) && nMonth.Equals(5) && nDay.Equals(26)) ||
                (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(18)) ||
                (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(9)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Chr.\nHimmel\nfahrt";
                }
                else
                {
                    this.m_strHolidayText = "Chr. Himmelfahrt";
                }

                return true;
            }
            if (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(20) ||
                (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(9)) ||
                (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(31)) ||
                (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(23)) ||
                (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(5)) ||
                (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(28)) ||
                (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(19)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Pfingst\nsonntag";
                }
                else
                {
                    this.m_strHolidayText = "Pfingstsonntag";
                }

                return true;
            }
            if (nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(20) ||
                (nYear.Equals(2014) && nMonth.Equals(6) && nDay.Equals(9)) ||
                (nYear.Equals(2015) && nMonth.Equals(5) && nDay.Equals(25)) ||
                (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(16)) ||
                (nYear.Equals(2017) && nMonth.Equals(6) && nDay.Equals(5)) ||
                (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(21)) ||
                (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(10)) ||
                (nYear.Equals(2020) && nMonth.Equals(6) && nDay.Equals(1)) ||
                (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(24)) ||
                (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(6)) ||
                (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(29)) ||
                (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(20)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Pfingst\nmontag";
                }
                else
                {
                    this.m_strHolidayText = "Pfingstmontag";
                }

                return true;
            }
            // Corpus Christi and Assumption Day apply nationwide in this check.
            if (nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(30) ||
                (nYear.Equals(2014) && nMonth.Equals(6) && nDay.Equals(19)) ||
                (nYear.Equals(2015) && nMonth.Equals(6) && nDay.Equals(4)) ||
                (nYear.Equals(2016) && nMonth.Equals(5) && nDay.Equals(26)) ||
                (nYear.Equals(2017) && nMonth.Equals(6) && nDay.Equals(15)) ||
                (nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(31)) ||
                (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(20)) ||
                (nYear.Equals(2020) && nMonth.Equals(6) && nDay.Equals(11)) ||
                (nYear.Equals(2021) && nMonth.Equals(6) && nDay.Equals(3)) ||
                (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(16)) ||
                (nYear.Equals(2023) && nMonth.Equals(6) && nDay.Equals(8)) ||
                (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(30)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Fron\nleich\nnam";
                }
                else
                {
                    this.m_strHolidayText = "Fronleichnam";
                }

                return true;
            }
            else if ((nMonth.Equals(8)) && (nDay.Equals(15)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Mariä\nHimmel\nfahrt";
                }
                else
                {
                    this.m_strHolidayText = "Mariä Himmelfahrt";
                }

                return true;
            }
            else if ((nMonth.Equals(9)) && (nDay.Equals(24)))
            {
                // St. Rupert applies only to Salzburg.
                if (this.m_strPublicHolidaysCountry.Equals("Salzburg"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "St.\nRupert";
                    }
                    else
                    {
                        this.m_strHolidayText = "St.Rupert";
                    }

                    return true;
                }
            }
            else if ((nMonth.Equals(10)) && (nDay.Equals(10)))
            {
                // The Carinthian label always uses the line-broken form, whatever the layout.
                if (this.m_strPublicHolidaysCountry.Equals("Kärnten"))
                {
                    this.m_strHolidayText = "Kärntner\nVolksabstimmung";
                    return true;
                }
            }
            else if ((nMonth.Equals(10)) && (nDay.Equals(26)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "National\nfeiertag";
                }
                else
                {
                    this.m_strHolidayText = "Nationalfeiertag";
                }

                return true;
            }
            else if ((nMonth.Equals(11)) && (nDay.Equals(1)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Aller\nheiligen";
                }
                else
                {
                    this.m_strHolidayText = "Allerheiligen";
                }

                return true;
            }
            else if ((nMonth.Equals(11)) && (nDay.Equals(11)))
            {
                // St. Martin applies only to Burgenland.
                if (this.m_strPublicHolidaysCountry.Equals("Burgenland"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "St.\nMartin";
                    }
                    else
                    {
                        this.m_strHolidayText = "St.Martin";
                    }

                    return true;
                }
            }
            else if ((nMonth.Equals(11)) && (nDay.Equals(15)))
            {
                // St. Leopold applies only to Niederösterreich and Wien.
                if (this.m_strPublicHolidaysCountry.Equals("Niederösterreich") || this.m_strPublicHolidaysCountry.Equals("Wien"))
                {
                    if (1 == this.m_nLayout)
                    {
                        this.m_strHolidayText = "St.\nLeopold";
                    }
                    else
                    {
                        this.m_strHolidayText = "St.Leopold";
                    }

                    return true;
                }
            }
            else if ((nMonth.Equals(12)) && (nDay.Equals(8)))
            {
                // The Immaculate Conception applies nationwide in this check.
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Mariä\nEmpfängnis";
                }
                else
                {
                    this.m_strHolidayText = "Mariä Empfängnis";
                }

                return true;
            }
            else if ((nMonth.Equals(12)) && (nDay.Equals(25)))
            {
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Weih\nnachten";
                }
                else
                {
                    this.m_strHolidayText = "Weihnachten";
                }

                return true;
            }
            else if ((nMonth.Equals(12)) && (nDay.Equals(26)))
            {
                // 26 December gets the Austrian label Stefanitag.
                if (1 == this.m_nLayout)
                {
                    this.m_strHolidayText = "Stefani\ntag";
                }
                else
                {
                    this.m_strHolidayText = "Stefanitag";
                }

                return true;
            }
            return false;
        }
    }
}
