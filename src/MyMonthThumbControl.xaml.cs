/*
 * Draws one month of a printable calendar as a movable WPF user control on a page canvas, and
 * works out which days are free, public holidays or school holidays. SetDates rebuilds the
 * LayoutRoot grid from the formatting fields in one of three layouts: weeks as rows, all days in
 * one row, or all days in one column. For each day it applies the weekend flags, the German, Swiss
 * or Austrian holiday table and an iCalendar school-holiday collection, then writes the holiday
 * name into that day's note box. The holiday checks pass their note text back through a shared
 * field, which SetDates reads straight after each call, while ReloadCalendarCollection fills the
 * school-holiday collection from an isolated-storage cache or a web download. Sizes and positions
 * are kept both as page-relative values and as absolute values derived from the page width or
 * height, so the page size must be set before the setters run; dragging the grab bar moves the
 * control within limits and raises an event when it has moved.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Media.Effects;
using System.Windows.Resources;

using Ical.Net;
using Ical.Net.DataTypes;
using Ical.Net.Evaluation;
using Ical.Net.CalendarComponents;
using Ical.Net.Serialization;
using Ical.Net.Utility;



namespace Designer
{
    public partial class MyMonthThumbControl : UserControl
    {
        /// <summary>
        /// Prepares the 31 day records and 31 note boxes that every later SetDates call reuses.
        /// None of the boxes is put into a panel here; SetDates attaches the ones it needs to
        /// LayoutRoot on each rebuild, after clearing the grid.
        /// </summary>
        public MyMonthThumbControl()
        {
            // Loads the XAML part of the control, which creates the named elements such as
            // GridTopBar, TitleMonth, TitleBar and LayoutRoot that the other methods use directly.
            this.InitializeComponent();

            //Tage zurücksetzen

            for (int i = 0; i < 31; i++)
            {
                // There is one DayData per possible day, with day d at index d−1. These objects
                // are reused across months, so a customer override stays attached to the day
                // number, not to a date.
                DayData day = new DayData(i, "", "", 0);
                // The number stored in the record is the zero-based index i, not the day of the
                // month, so the record for day 1 holds 0. The kind starts at 0 and SetDates
                // recomputes it for the days of the month it draws.
                ArrayDays.SetValue(day, i);
            }

            // The control starts hidden and is shown from outside.
            this.Visibility = Visibility.Hidden;


            for (int i = 0; i < 31; i++)
            {

                // The 31 note boxes are created once and kept for the lifetime of the control.
                // They are indexed like ArrayDays, so text typed for a day number carries over
                // when the month changes.
                TextBox assignTextBox = new TextBox();
                // The box is stored before it is configured; only the reference in the array
                // matters, so the properties set below are kept for as long as the control exists.
                ArrayTexts.SetValue(assignTextBox, i);

                // Wrapping lets a longer holiday name break across lines inside the width SetDates
                // gives the box, instead of running past the edge of its cell.
                assignTextBox.TextWrapping = TextWrapping.Wrap;
                // A transparent background lets whatever lies behind the grid cell show through
                // the note box, so it does not cover the calendar background.
                assignTextBox.Background = new SolidColorBrush(Colors.Transparent);
                // Text taller than the row stays inside the box, and no scroll bar is drawn over
                // the printed page.
                assignTextBox.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }

        }

        
        /// <summary>
        /// Note boxes indexed by day number minus one, shared across months like ArrayDays. Their
        /// Text holds both what the user typed and the notes SetDates writes for holidays, which is
        /// why SetDates first removes any text that exactly matches a note it can produce itself.
        /// </summary>
        Array ArrayTexts = Array.CreateInstance(typeof(System.Windows.Controls.TextBox), 31);

        /// <summary>
        /// Raised only from ButtonDeleteControl_Click, with this control as sender and an empty
        /// argument object.
        /// </summary>
        public event EventHandler<MyEventArgs02> MyEventDeleteControl;
        /// <summary>
        /// Raised from ThumbTopBar_DragCompleted when a drag ended at a position other than where
        /// it started. SetPosX, SetPosY and the other setters move the control without raising it.
        /// </summary>
        public event EventHandler<MyEventArgs02> MyEventDataChanged;

        /// <summary>
        /// Carries no data. Receivers use the sender to identify the control.
        /// </summary>
        public class MyEventArgs02 : EventArgs
        {
            public MyEventArgs02()
            {
            }
        }

        /// <summary>
        /// Holds the state of one day number. m_nDayKind: 0 means working day, 1 means free day or
        /// public holiday, 3 means school holiday. m_nDayKindCustomer is a user override, with 100
        /// meaning none.
        /// </summary>
        public class DayData
        {
            /// <summary>
            /// Every new record starts with no customer override (100), whatever kind is passed in;
            /// the constructor of the control passes 0 for every day.
            /// </summary>
            public DayData(int nNumber, string strDay, string strMonth, byte nDayKind)
            {
                m_nNumber = nNumber;
                m_strDay = strDay;
                m_strMonth = strMonth;
                m_nDayKind = nDayKind;
                m_nDayKindCustomer = 100;
            }

            /// <summary>
            /// Set once by the control's constructor to the zero-based index; SetDates does not
            /// read it when it rebuilds.
            /// </summary>
            public int m_nNumber;
            /// <summary>
            /// Both strings are filled with empty text by the control's constructor, and SetDates
            /// does not change them.
            /// </summary>
            public string m_strDay;
            public string m_strMonth;
            /// <summary>
            /// Recomputed by SetDates on every rebuild, but only for the days of the month being
            /// drawn. A record for day 31 keeps the kind from the last month that had 31 days while
            /// a shorter month is shown.
            /// </summary>
            public byte m_nDayKind;
            /// <summary>
            /// SetDates reads this value but never writes it, so an override stays attached to the
            /// day number across rebuilds and month changes until something else resets it.
            /// </summary>
            public byte m_nDayKindCustomer;
        }



        /// <summary>
        /// Updated by SetDates from the calendar of the current culture. It stays at 31 until the
        /// first rebuild, and the layout 1 and 2 grid sizes depend on it.
        /// </summary>
        public int m_nDaysInMonth = 31; 
        /// <summary>
        /// Written by SetDates; a month below 1 is rejected before this field is touched, so it
        /// keeps the previous month.
        /// </summary>
        public int m_nMonth = 1;                                

        /// <summary>
        /// Read by ReloadCalendarCollection for the cache file name and the download period. The
        /// 2020-only rule in IsDayPublicHolidayDeutschland also reads this field instead of its
        /// year argument.
        /// </summary>
        public int m_nYear = 2018;

        /// <summary>
        /// Basis for the column width, row height and horizontal position. It is 0 until
        /// SetInitialValues is called, and every size derived from it is then 0 as well.
        /// </summary>
        public double m_dCanvasPageWidth;
        /// <summary>
        /// Read only by SetPosY. None of the methods here sets it, so it has to be assigned
        /// directly before SetPosY is used, otherwise every vertical position comes out as 0.
        /// </summary>
        public double m_dCanvasPageHeight;

        public int m_nZIndex;

        //KALENDER ---------------------------------------------

        public string m_strFontFamilyTitel = "Arial";             //Schriftenart Monatstitel
        public Color m_colorTitel = Colors.Green;                   //Farbe Monatstitel
        /// <summary>
        /// Absolute font size applied to the month title on every SetDates call.
        /// </summary>
        public double m_dFontSizeTitel = 54;
        public double m_dFontSizeTitelRel = 54;

        /// <summary>
        /// Position recorded at drag start and compared at drag end to decide whether
        /// MyEventDataChanged is raised.
        /// </summary>
        private double m_PosX_Temp, m_PosY_Temp;

        public bool m_bBoldTitel = false;
        public bool m_bShowYear = true;
        /// <summary>
        /// Left alignment also makes SetDates indent the title so that it lines up with the first
        /// day-name header; centre and right use no margin.
        /// </summary>
        public HorizontalAlignment m_TitelAlignment = HorizontalAlignment.Center;


        /// <summary>
        /// When false, layout 0 leaves out the header row and shifts every later row up by one. In
        /// layouts 1 and 2 the header row or column stays in the grid, but SetDayNames leaves it
        /// empty.
        /// </summary>
        public bool m_bShowDayNames = true;                     //anzeigen Monatstage
        public string m_strFontFamilyDayNames = "Arial";          //Schriftenart Monatstage
        public Color m_colorDayNames = Colors.Green;                //Farbe Monatstage
        /// <summary>
        /// Also the size used to measure "Mo" when SetDates works out the indent of a left-aligned
        /// title.
        /// </summary>
        public double m_dFontSizeDayNames = 54;
        public double m_dFontSizeDayNamesRel = 54;

        public bool m_bBoldDayNames = false;

        public string m_strFontFamilyWorkingDays = "Arial";       //Schriftenart Werktage
        public Color m_colorWorkingDays = Colors.Blue;              //Farbe Werktage
        public double m_dFontSizeWorkingDays = 60;
        public double m_dFontSizeWorkingDaysRel = 60;

        public bool m_bBoldWorkingDays = false;
        /// <summary>
        /// Enables the country holiday tables in SetDates. Free Saturdays and Sundays are coloured
        /// whether or not this is set.
        /// </summary>
        public bool m_bPublicHolidays = false;
        /// <summary>
        /// Applies only to days that are still kind 1 after a public-holiday match. Free weekend
        /// days never get this background, because the weekend branch in SetDates sets no
        /// background.
        /// </summary>
        public bool m_bcolorBackgroundPublicHolidays = false;

        /// <summary>
        /// Used for free weekend days, their weekday headers and public holidays, for both the day
        /// number and its note.
        /// </summary>
        public Color m_colorFreeDays = Colors.Red;                  //Farbe freie Tage

        /// <summary>
        /// These two flags decide the colour of the day numbers, of their notes and of the weekday
        /// headers in every layout, and whether the day starts out as kind 1.
        /// </summary>
        public bool m_bSaturdaysAsFreedays = true;
        public bool m_bSundaysAsFreedays = true;

        /// <summary>
        /// Picks the holiday table by exact comparison with "Deutschland", "Schweiz" or
        /// "Österreich". Any other value matches no table, so no public holiday is found.
        /// </summary>
        public string m_strPublicHolidaysStaat = "Deutschland";
        /// <summary>
        /// Region name compared exactly, umlauts included, inside the holiday tables. The value
        /// "Alle" has a meaning only in the German table; the Swiss and Austrian tables never test
        /// for it.
        /// </summary>
        public string m_strPublicHolidaysCountry = "";
        /// <summary>
        /// Passes the note text from the holiday checks back to SetDates. It is overwritten only
        /// when a check matches, so after a failed check it still holds the text of an earlier day.
        /// </summary>
        private string m_strHolidayText = "";

        public Color m_colorBackgroundPublicHolidays = Colors.LightPink;                  //Hintergrundfarbe der Feiertage

        /// <summary>
        /// Controls both the loading in ReloadCalendarCollection and the per-day school-holiday
        /// check in SetDates.
        /// </summary>
        public bool m_bSchoolHolidays = false;
        /// <summary>
        /// Like the public-holiday background flag, this applies only to days that end up as kind
        /// 3.
        /// </summary>
        public bool m_bcolorBackgroundSchoolHolidays = false;

        /// <summary>
        /// Null until a load succeeds. If a later load fails or returns too little text, it keeps
        /// the data of the last year that loaded.
        /// </summary>
        Ical.Net.CalendarCollection m_CalendarCollection = null;

        public string m_strSchoolHolidaysCountry = "";
        /// <summary>
        /// Set by the window (Land list or project file) and used in the cache file name and the
        /// download request of ReloadCalendarCollection.
        /// </summary>
        public string m_strSchoolHolidaysCountryCode = "";



        public Color m_colorSchoolHolidays = Colors.Green;                  //Farbe Ferientage
        public Color m_colorBackgroundSchoolHolidays = Colors.LightGreen;    //Hintergrundfarbe der Ferientage

        public string m_strFontFamilyWeekNumbers = "Arial";       //Schriftenart Kalenderwochen
        /// <summary>
        /// Adds an eighth grid column in layout 0 only; layouts 1 and 2 have no week-number column,
        /// whatever the flag says.
        /// </summary>
        public bool m_bShowWeekNumbers = true;                  //anzeigen Kalenderwochen
        public Color m_colorWeekNumbers = Colors.Gray;              //Farbe Kalenderwochen
        public double m_dFontSizeWeekNumbers = 54;
        public double m_dFontSizeWeekNumbersRel = 54;

        public bool m_bBoldWeekNumbers = false;

        /// <summary>
        /// Absolute canvas position. m_PosY refers to the top of the calendar below the grab bar,
        /// not to Canvas.Top, which sits one bar height higher.
        /// </summary>
        public double m_PosX = 100;
        public double m_PosY = 2000;

        /// <summary>
        /// Drag limits checked in ThumbTopBar_DragDelta. The maximums default to 0, so they have to
        /// be set before a drag can move the control across the page.
        /// </summary>
        public double m_dMaxPosX;
        public double m_dMaxPosY;
        public double m_dMinPosX;
        public double m_dMinPosY = 122;

        /// <summary>
        /// Percent of the page width or height, as last passed to SetPosX and SetPosY. Dragging
        /// changes m_PosX and m_PosY but not these two fields.
        /// </summary>
        public double m_PosXRel;
        public double m_PosYRel;

        public double m_dFontSizeRel;

        /// <summary>
        /// Read by UpdateActivation to show or hide the grab bar and to choose its cursor; the
        /// flags are set from outside.
        /// </summary>
        public bool m_bHasFocus, m_bHadFocus;
        public bool m_bIsDragging = false;

        /// <summary>
        /// Absolute row height, set by SetRowHeight as thousandths of the page width. SetDates uses
        /// it for every row and makes the first row taller in layout 0 when notes are on.
        /// </summary>
        public double m_dRowHeight = 40;
        public double m_dRowHeightRel = 40;
        /// <summary>
        /// Absolute column width, set by SetColumnWidth in the same way. It also gives the width of
        /// the note boxes outside layout 2 and drives the left-aligned title indent.
        /// </summary>
        public double m_dColumnWidth = 40;
        public double m_dColumnWidthRel = 40;
        /// <summary>
        /// 0 puts weeks in rows of seven day columns, 1 puts all days in one row and 2 puts all
        /// days in one column. Only 1 selects the line-broken holiday note texts. Any other value
        /// gives a grid with no row or column definitions.
        /// </summary>
        public int m_nLayout;
        /// <summary>
        /// A quarter of this value is the width of the notes column in layout 2 and of its note
        /// boxes; it is set from outside.
        /// </summary>
        public double m_dParentWidth;

        public double m_dFontSizeTextBelowDays = 90;
        public double m_dFontSizeTextBelowDaysRel = 90;

        /// <summary>
        /// Turns on the note boxes. When it is off the boxes are not placed in the grid, but
        /// SetDates still writes holiday notes into their text.
        /// </summary>
        public bool m_bTextBelowDays = false;

        /// <summary>
        /// Field initialisers run before the constructor body, so this array already exists when
        /// the constructor fills it.
        /// </summary>
        Array ArrayDays = Array.CreateInstance(typeof(DayData), 31);




        public Color m_colorBorder = Color.FromArgb(255, 240, 248, 255); //Rahmenfarbe

        public Color m_colorBackground = Colors.Gray; //Hintergrundfarbe

        /// <summary>
        /// Checked only at the end of SetDates. The lines are redrawn on each rebuild, because the
        /// grid, and the lines with it, is cleared first.
        /// </summary>
        public bool m_bShowLinesH = false;
        public double m_dLinesHThickness = 10;
        public Color m_colorLinesH = Color.FromArgb(255, 240, 248, 255); //Hintergrundfarbe Linien


        public bool m_bShowLinesV = false;
        public double m_dLinesVThickness = 10;
        public Color m_colorLinesV = Color.FromArgb(255, 240, 248, 255); //Hintergrundfarbe Linien
                                                                         

        /// <summary>
        /// The page width is needed by SetColumnWidth, SetRowHeight and SetPosX, so it must be set
        /// before they are called.
        /// </summary>
        public void SetInitialValues(double dCanvasPageWidth)
        {
            // This does not recompute m_dColumnWidth, m_dRowHeight or m_PosX, so those setters
            // need to be called again after the page width changes.
            m_dCanvasPageWidth = dCanvasPageWidth;
        }

        /// <summary>
        /// The grab bar buttons are square, so the bar height equals the button size.
        /// </summary>
        public void SetThumbSize(double dValue)
        {
            try
            {
                // A GridLength made from a plain double is an absolute size in device-independent
                // units, not a star or auto size.
                GridLength thumbLength = new GridLength(dValue);

                // Columns 0 and 1 of the bar hold the grab area and the delete button. The grid
                // needs at least two columns, otherwise the index throws and the message box below
                // reports it.
                GridTopBar.ColumnDefinitions[0].Width = thumbLength;
                GridTopBar.ColumnDefinitions[1].Width = thumbLength;
                // SetPosY and the drag handlers add or subtract this height, so it has to be a
                // real number before they run.
                GridTopBar.Height = dValue;

                // The bar height has just changed and Canvas.Top depends on it, so the position is
                // applied again to keep the calendar in place.
                SetPosY(m_PosYRel);
            }
            catch (Exception ex)
            {
                // The error is shown to the user and not rethrown. Assignments made before the
                // failing step stay in effect.
                MessageBox.Show("Ausnahme bei SetThumbSize:\n" + ex.Message);
            }
        }


        /// <summary>
        /// The grab bar and delete button are shown only while the control has focus. Without focus
        /// they are fully transparent, but they still take up space.
        /// </summary>
        public void UpdateActivation()
        {
            // 1 makes the bar fully visible and 0 makes it invisible. Opacity does not turn off
            // hit testing, so the transparent buttons still receive clicks and drags.
            double dButtonFlash = m_bHasFocus ? 1 : 0;

            GridTopBar.Opacity = dButtonFlash;

            // The move cursor is shown only while the control has focus.
            ThumbTopBar.Cursor = m_bHasFocus ? Cursors.SizeAll : null;
        }

        /// <summary>
        /// Rebuilds the whole month for the given year and month from the current settings. It
        /// writes the title, recreates the grid rows and columns for m_nLayout, and creates a
        /// number and a background border for each day. It then classifies each day, places its
        /// note, and finally adds the weekday headers and the optional separator lines. With
        /// bReloadCalendarCollection false, a formatting change can be redrawn without reading
        /// storage or going to the network.
        /// </summary>
        public void SetDates(int nYear, int nMonth, bool bReloadCalendarCollection = true)
        {


            //Monat 0 ist der Initialisierungswert

            if (nMonth < 1 || this.Visibility.Equals(Visibility.Collapsed)) return;




            // Everything from the title to the separator lines runs in one try block. An exception
            // stops the rebuild at the point where it happens, and the grid keeps the elements
            // added up to then.
            try
            {
                // The month and year are stored before the holiday checks, which read m_nYear.
                m_nMonth = nMonth;
                m_nYear = nYear;

                if (m_bShowYear)
                {
                    // The year is appended after a space when enabled. Example: "März 2024".
                    TitleMonth.Text = GetMonthName(nMonth) + " " + nYear.ToString();
                }
                else
                {
                    TitleMonth.Text = GetMonthName(nMonth);
                }


                TitleMonth.FontSize = m_dFontSizeTitel;


                if (m_bBoldTitel)
                {
                    TitleMonth.FontWeight = FontWeights.Bold;
                }
                else
                {
                    TitleMonth.FontWeight = FontWeights.Normal;
                }
                TitleMonth.FontFamily = new FontFamily(m_strFontFamilyTitel);
                TitleMonth.Foreground = new SolidColorBrush(m_colorTitel);
                TitleMonth.HorizontalAlignment = m_TitelAlignment;

                

                // Only left alignment needs an indent. The other alignments reset the margin
                // below, so an indent from an earlier left-aligned rebuild does not stay.
                if (m_TitelAlignment.Equals(HorizontalAlignment.Left))
                {
                    // The measurement uses the day-name font and size, not the title font, because
                    // the indent is meant to line the title up with the first day-name header.
                    FontFamily fontFamilyDayNames = new FontFamily(m_strFontFamilyDayNames);
                    // FormattedText is used here only to measure the width of "Mo" at normal
                    // weight; the brush has no effect on that width.
                    FormattedText fmtText = new FormattedText("Mo",
                     CultureInfo.CurrentCulture,
                     System.Windows.FlowDirection.LeftToRight,
                     new Typeface(fontFamilyDayNames,
                        FontStyles.Normal,
                        FontWeights.Normal,
                        FontStretches.Normal),
                        m_dFontSizeDayNames,
                     Brushes.Black);


                    // With left alignment, the title is indented so that it starts roughly where
                    // the centred "Mo" of the first column starts. Example: a column width of 80
                    // and a text width of 30 give 80/2 − 30/2 = 25.
                    double offset = m_dColumnWidth / 2 - fmtText.Width / 2;

                    TitleMonth.Margin = new Thickness(offset, 0, 0, 0);
                }
                else
                {
                    // Clears any indent left from an earlier rebuild with left alignment.
                    TitleMonth.Margin = new Thickness(0);
                }



                // The grid is rebuilt completely on every call. The note text boxes are only
                // detached here and are added again below, so their text is kept.
                LayoutRoot.Children.Clear();               
                LayoutRoot.ColumnDefinitions.Clear();               
                LayoutRoot.RowDefinitions.Clear();

                // This value is reused later in the method as the date of each day in the loop.
                DateTime tDateStart = new DateTime(nYear, nMonth, 1);
                // The calendar of the current culture; all the week numbers and month lengths
                // below come from it, so the row count follows that calendar.
                System.Globalization.Calendar myCal = DateTimeFormatInfo.CurrentInfo.Calendar;
                // Week numbers from the FirstDay rule are used only to count and place rows within
                // the month. Rows start on Monday, so a month that begins on a Sunday has that day
                // alone in its first row. Example: weeks 10 to 14 give 5 week rows plus 1 day-name
                // row, which is 6 rows.
                int calendarWeekStart = myCal.GetWeekOfYear(tDateStart, CalendarWeekRule.FirstDay, DayOfWeek.Monday);

                // Stored in the field, which the day loop below and the grid sizes of layouts 1
                // and 2 read.
                m_nDaysInMonth = myCal.GetDaysInMonth(nYear, nMonth);
                DateTime tDateEnd = new DateTime(nYear, nMonth, m_nDaysInMonth);
                // Week number of the last day under the same FirstDay rule. The difference from
                // the start week gives the number of week rows. Example: a month from week 1 to
                // week 5 needs 5 week rows.
                int calendarWeekEnd = myCal.GetWeekOfYear(tDateEnd, CalendarWeekRule.FirstDay, DayOfWeek.Monday);

                int nNumberOfColumns = 0;
                int nNumberOfRows = 0;


                // This switch only decides the size of the grid. Where each element goes is
                // decided later, day by day, in branches on the same m_nLayout values.
                switch (m_nLayout)
                {
                    case 0: //tage nebeneinander
                        //Spaltenzahl
                        nNumberOfColumns = m_bShowWeekNumbers ? 8 : 7;

                        //Zeilenzahl
                        if (m_bTextBelowDays)
                        {
                            // With notes enabled, every week takes two rows: the day numbers, then
                            // the notes underneath. Example: 5 weeks give 5 × 2 + 1 = 11 rows.
                            // Without day names the header row is dropped and everything shifts up
                            // by one row.
                            nNumberOfRows = (calendarWeekEnd - calendarWeekStart + 1) * 2 + 1;
                            if (m_bShowDayNames == false) nNumberOfRows--;
                        }
                        else
                        {
                            // Without notes there is one row per week plus the header row.
                            // Example: 6 weeks give 7 rows, or 6 rows when day names are hidden.
                            nNumberOfRows = (calendarWeekEnd - calendarWeekStart + 1) + 1;
                            if (m_bShowDayNames == false) nNumberOfRows--;
                        }
                        break;

                    case 1: //tage untereinander
                        //Spaltenzahl
                        nNumberOfColumns = m_nDaysInMonth;

                        //Zeilenzahl
                        if (m_bTextBelowDays)
                        {
                            // Layout 1 always keeps row 0 for the headers and row 1 for the
                            // numbers, and adds row 2 for the notes. Its column count equals the
                            // number of days.
                            nNumberOfRows = 3;
                        }
                        else
                        {
                            nNumberOfRows = 2;
                        }
                        break;

                    case 2: //tage diagonal
                        //Zeilenzahl
                        nNumberOfRows = m_nDaysInMonth;

                        //Spaltenzahl
                        if (m_bTextBelowDays)
                        {
                            // Layout 2 mirrors layout 1 with rows and columns swapped. Column 2,
                            // the notes column, gets its own width in the loop below.
                            nNumberOfColumns = 3;
                        }
                        else
                        {
                            nNumberOfColumns = 2;
                        }
                        break;
                }


                for (int col = 0; col < nNumberOfColumns; col++)
                {
                    ColumnDefinition columnDefinition = new ColumnDefinition();

                    if (m_nLayout == 2 && col == 2)
                    {
                        // In the diagonal layout, the third column holds the notes and is a
                        // quarter of the parent width wide. It does not use the normal column
                        // width.
                        columnDefinition.Width = new GridLength(m_dParentWidth / 4);
                    }
                    else
                    {
                        columnDefinition.Width = new GridLength(m_dColumnWidth);
                    }

                    LayoutRoot.ColumnDefinitions.Add(columnDefinition);
                }

                for (int rows = 0; rows < nNumberOfRows; rows++)
                {
                    RowDefinition rowDefinition = new RowDefinition();

                    double dRowHeight = m_dRowHeight;

                    if (rows == 0 && m_bTextBelowDays && m_nLayout == 0)
                    {
                        // The first row is made 1.75 times higher in this case. Example: a row
                        // height of 40 gives 70. The day names in this row are aligned to the top.
                        dRowHeight = dRowHeight + dRowHeight * 3 / 4;
                    }

                    rowDefinition.Height = new GridLength(dRowHeight);

                    LayoutRoot.RowDefinitions.Add(rowDefinition);
                }


                // Last FirstDay-rule week number for which a week-number cell was added. Those
                // numbers start at 1, so the initial 0 makes the first day of the month always add
                // one.
                int control = 0;

                // The school-holiday file is loaded again only when asked. Calls with
                // bReloadCalendarCollection false reuse the collection already loaded. If no
                // file can be read or fetched, ReloadCalendarCollection keeps the previous one.
                if (m_bSchoolHolidays & bReloadCalendarCollection)
                {

                    ReloadCalendarCollection();

                }


                // Runs only over the real days of the month. Records and note boxes for higher day
                // numbers are neither reset nor placed, so their notes do not appear.
                for (int i = 1; i <= m_nDaysInMonth; i++)
                {

                    DayData day = (DayData)ArrayDays.GetValue(i - 1); //von 0 bis 30


                    // The weekday of this date decides the column in layout 0, and its week number
                    // decides the row.
                    tDateStart = new DateTime(nYear, nMonth, i); //die Tage


                    // The kind is reset to 0 (working day) on every rebuild. Weekend, public
                    // holiday and school holiday checks below then raise it again; the customer
                    // override is kept.
                    day.m_nDayKind = 0;

                    TextBlock textBlockDay = new TextBlock();
                    textBlockDay.FontSize = m_dFontSizeWorkingDays;

                    if (m_bBoldWorkingDays)
                    {
                        textBlockDay.FontWeight = FontWeights.Bold;
                    }
                    else
                    {
                        textBlockDay.FontWeight = FontWeights.Normal;
                    }
                    textBlockDay.FontFamily = new FontFamily(m_strFontFamilyWorkingDays);
                    textBlockDay.Foreground = new SolidColorBrush(m_colorWorkingDays);
                    textBlockDay.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    textBlockDay.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                    // Monday-first column index 0 to 6, used only in layout 0. DayOfWeek counts
                    // from Sunday as 0, so the switch maps the values explicitly.
                    int nColumn = 0;

                    switch (tDateStart.DayOfWeek)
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
                            if (m_bSaturdaysAsFreedays == true)
                            {
                                day.m_nDayKind = 1;

                                // The colour is set here, before the holiday checks; a later match
                                // can give the same free-day colour again or set the
                                // school-holiday colour instead.
                                textBlockDay.Foreground = new SolidColorBrush(m_colorFreeDays);

                            }
                            break;

                        case DayOfWeek.Sunday:
                            nColumn = 6;
                            if (m_bSundaysAsFreedays == true)
                            {

                                day.m_nDayKind = 1;

                                textBlockDay.Foreground = new SolidColorBrush(m_colorFreeDays);
                            }

                            break;
                    }


                    // Week of this day under the same rule as the start week. Example: if the
                    // month starts in week 14 and this day is in week 16, nRowWeek is 16 − 14 + 1
                    // = 3, the third week row.
                    int nWeekOfYear = myCal.GetWeekOfYear(tDateStart, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                    int nRowWeek = nWeekOfYear - calendarWeekStart + 1;


                    textBlockDay.Text = i.ToString();


                    // Day numbers are always shown with two digits. Example: 7 is shown as "07".
                    if (i < 10)
                    {
                        textBlockDay.Text = "0" + i.ToString();
                    }

                    // Each day gets its own border in the same cell as its number. The border is
                    // added to the grid first, so the number is drawn on top of it.
                    Border borderDay = new Border();
                    borderDay.Background = new SolidColorBrush(Colors.Transparent);
                    // A negative margin of 1 lets neighbouring day backgrounds overlap slightly,
                    // so no gap shows between coloured cells.
                    borderDay.Margin = new Thickness(-1.0);

                    LayoutRoot.Children.Add(borderDay);

                    LayoutRoot.Children.Add(textBlockDay);



                    // Fetched even when notes are hidden, because the holiday logic below writes
                    // into its text either way.
                    TextBox myTextBox = (TextBox)ArrayTexts.GetValue(i - 1); //von 0 bis 30



                    if (m_bTextBelowDays)
                    {
                        if (m_nLayout == 2)
                        {
                            // This matches the quarter-width notes column that layout 2 builds
                            // above.
                            myTextBox.Width = m_dParentWidth / 4;
                            myTextBox.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        }
                        else
                        {
                            // The same width as a day column, so the note fills one day cell in
                            // layouts 0 and 1.
                            myTextBox.Width = m_dColumnWidth;
                            myTextBox.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                        }

                        myTextBox.BorderThickness = new Thickness(0.0);
                        myTextBox.BorderBrush = new SolidColorBrush(Colors.Orange);

                        myTextBox.FontSize = m_dFontSizeTextBelowDays;
                        // Notes start in the working-day colour. Free weekends and holidays
                        // recolour them below.
                        myTextBox.Foreground = new SolidColorBrush(m_colorWorkingDays);

                        // Only the weekend cases change anything. On weekdays the note keeps the
                        // working-day colour until a holiday check changes it.
                        switch (tDateStart.DayOfWeek)
                        {
                            case DayOfWeek.Monday:
                                break;

                            case DayOfWeek.Tuesday:
                                break;

                            case DayOfWeek.Wednesday:
                                break;

                            case DayOfWeek.Thursday:
                                break;

                            case DayOfWeek.Friday:
                                break;

                            case DayOfWeek.Saturday:
                                if (m_bSaturdaysAsFreedays == true)
                                {
                                    myTextBox.Foreground = new SolidColorBrush(m_colorFreeDays);
                                }
                                break;

                            case DayOfWeek.Sunday:
                                if (m_bSundaysAsFreedays == true)
                                {
                                    myTextBox.Foreground = new SolidColorBrush(m_colorFreeDays);
                                }

                                break;
                        }

                        if (m_nLayout == 2)
                        {
                            // Notes are left-aligned in the notes column of layout 2 and centred
                            // under the number otherwise.
                            myTextBox.TextAlignment = TextAlignment.Left;
                        }
                        else
                        {
                            myTextBox.TextAlignment = TextAlignment.Center;
                        }

                        // Added after the number and its border. Because SetDates cleared
                        // LayoutRoot at the start, the box is not already a child of the grid when
                        // it is added.
                        LayoutRoot.Children.Add(myTextBox);
                    }


                    //SONDERFALL
                    if (myTextBox.Text.Equals("Neujahr") ||
                        myTextBox.Text.Equals("Hl. Drei Könige") ||
                        myTextBox.Text.Equals("Karfreitag") ||
                        myTextBox.Text.Equals("Ostermontag") ||
                        myTextBox.Text.Equals("Maifeiertag") ||
                        myTextBox.Text.Equals("Chr. Himmelfahrt") ||
                        myTextBox.Text.Equals("Pfingstsonntag") ||
                        myTextBox.Text.Equals("Pfingstmontag") ||
                        myTextBox.Text.Equals("Fronleichnam") ||
                        myTextBox.Text.Equals("Mariä Himmelfahrt") ||
                        myTextBox.Text.Equals("Weltkindertag") ||
                        myTextBox.Text.Equals("Tag der dt. Einheit") ||
                        myTextBox.Text.Equals("Reformationstag") ||
                        myTextBox.Text.Equals("Allerheiligen") ||
                        myTextBox.Text.Equals("Buß-u.Bettag") ||
                        myTextBox.Text.Equals("Weihnachten") ||
                        myTextBox.Text.Equals("Berchtolds\ntag") ||
                        myTextBox.Text.Equals("Berchtoldstag") ||
                        myTextBox.Text.Equals("Tag\nder\nArbeit") ||
                        myTextBox.Text.Equals("Tag der Arbeit") ||
                        myTextBox.Text.Equals("Auf\nfahrt") ||
                        myTextBox.Text.Equals("Auffahrt") ||
                        myTextBox.Text.Equals("Bundes\nfeier") ||
                        myTextBox.Text.Equals("Bundesfeier") ||
                        myTextBox.Text.Equals("Stephans\ntag") ||
                        myTextBox.Text.Equals("Stephanstag") ||
                        myTextBox.Text.Equals("Mariä\nEmpfängnis") ||
                        myTextBox.Text.Equals("Mariä Empfängnis") ||
                        myTextBox.Text.Equals("St.\nJosef") ||
                        myTextBox.Text.Equals("St.Josef") ||
                        myTextBox.Text.Equals("Staats\nfeiertag") ||
                        myTextBox.Text.Equals("Staatsfeiertag") ||
                        myTextBox.Text.Equals("St.\nFlorian") ||
                        myTextBox.Text.Equals("St.Florian") ||
                        myTextBox.Text.Equals("St.\nRupert") ||
                        myTextBox.Text.Equals("St.Rupert") ||
                        myTextBox.Text.Equals("Kärntner\nVolksabstimmung") ||
                        myTextBox.Text.Equals("National\nfeiertag") ||
                        myTextBox.Text.Equals("Nationalfeiertag") ||
                        myTextBox.Text.Equals("St.\nMartin") ||
                        myTextBox.Text.Equals("St.Martin") ||
                        myTextBox.Text.Equals("St.\nLeopold") ||
                        myTextBox.Text.Equals("St.Leopold") ||
                        myTextBox.Text.Equals("Stefani\ntag") ||
                        myTextBox.Text.Equals("Stefanitag") ||
                          myTextBox.Text.Equals("Neu\njahr") ||
                            myTextBox.Text.Equals("Hl.\nDrei\nKönige") ||
                            myTextBox.Text.Equals("Kar\nfrei\ntag") ||
                            myTextBox.Text.Equals("Oster\nmontag") ||
                            myTextBox.Text.Equals("Mai\nfeier\ntag") ||
                            myTextBox.Text.Equals("Chr.\nHimmel\nfahrt") ||
                            myTextBox.Text.Equals("Pfingst\nsonntag") ||
                            myTextBox.Text.Equals("Pfingst\nmontag") ||
                            myTextBox.Text.Equals("Fron\nleich\nnam") ||
                            myTextBox.Text.Equals("Mariä\nHimmel\nfahrt") ||
                            myTextBox.Text.Equals("Welt\nkinder\ntag") ||
                            myTextBox.Text.Equals("Tag\nder dt.\nEinheit") ||
                            myTextBox.Text.Equals("Refor\nmations\ntag") ||
                            myTextBox.Text.Equals("Aller\nheiligen") ||
                            myTextBox.Text.Equals("Buß-u.\nBettag") ||
                            myTextBox.Text.Equals("Weih\nnachten") ||
                            myTextBox.Text.Equals("Winterferien") ||
                            myTextBox.Text.Equals("Osterferien") ||
                            myTextBox.Text.Equals("Pfingstferien") ||
                            myTextBox.Text.Equals("Sommerferien") ||
                            myTextBox.Text.Equals("Herbstferien") ||
                            myTextBox.Text.Equals("Weihnachtsferien") ||
                            myTextBox.Text.Equals("Ostersonntag") ||
                            myTextBox.Text.Equals("Oster\nsonntag") ||
                            myTextBox.Text.Equals("Frauentag") ||
                            myTextBox.Text.Equals("Frauen\ntag") ||
                            myTextBox.Text.Equals("Tag der Befreiung") ||
                            myTextBox.Text.Equals("Tag der\nBefreiung") ||
                            new[] { "Winterferien", "Osterferien", "Pfingstferien", "Sommerferien", "Herbstferien", "Weihnachtsferien" }
                                .Any(f => myTextBox.Text.Equals("Beginn " + f) || myTextBox.Text.Equals("Ende " + f))
                        )
                    {
                        // Any text that exactly matches a note this control can write, in one-line
                        // or line-broken form, including the Beginn and Ende school-holiday forms,
                        // is removed before the holiday checks run. A note from an earlier month
                        // therefore does not stay on a day number that is no longer a holiday,
                        // while anything else the user typed is kept. Text that only contains such
                        // a name, or differs by one character, is kept.
                        myTextBox.Text = "";
                    }


                    //Feiertage
                    if (m_bPublicHolidays == true)
                    {
                        bool bIsDayPublicHoliday = false;

                        // The state name is compared exactly. The check that matches also sets
                        // m_strHolidayText for this day.
                        if (m_strPublicHolidaysStaat.Equals("Deutschland"))
                        {
                            if (IsDayPublicHolidayDeutschland(nYear, nMonth, i) == true)
                            {
                                bIsDayPublicHoliday = true;
                            }
                        }
                        else if (m_strPublicHolidaysStaat.Equals("Schweiz"))
                        {
                            if (IsDayPublicHolidaySchweiz(nYear, nMonth, i) == true)
                            {
                                bIsDayPublicHoliday = true;
                            }
                        }
                        else if (m_strPublicHolidaysStaat.Equals("Österreich"))
                        {
                            if (IsDayPublicHolidayAu(nYear, nMonth, i) == true)
                            {
                                bIsDayPublicHoliday = true;
                            }
                        }


                        if (bIsDayPublicHoliday == true)
                        {
                            day.m_nDayKind = 1;

                            // A customer value of 100 means "no override", which is what the
                            // DayData constructor sets. Any other value replaces the computed
                            // kind. If that value is not 1, the day loses its holiday styling and
                            // note, but it was still recognised as a holiday.
                            if (!day.m_nDayKindCustomer.Equals(100) && !day.m_nDayKind.Equals(day.m_nDayKindCustomer))
                            {
                                day.m_nDayKind = day.m_nDayKindCustomer;
                            }

                            if (day.m_nDayKind.Equals((byte)1))
                            {
                                textBlockDay.Foreground = new SolidColorBrush(m_colorFreeDays);

                                // The check just above has set m_strHolidayText for this date, so
                                // the note gets this holiday's name in the form that suits the
                                // current layout.
                                myTextBox.Text = m_strHolidayText;
                                myTextBox.Foreground = new SolidColorBrush(m_colorFreeDays);

                                if (m_bcolorBackgroundPublicHolidays == true)
                                {
                                    borderDay.Background = new SolidColorBrush(m_colorBackgroundPublicHolidays);
                                }
                            }

                        }
                    }


                    //Ferien

                    if (m_bSchoolHolidays == true && IsDaySchoolHoliday(nYear, nMonth, i) == true)
                    {
                        // Kind 1 is set for free weekend days and for public holidays. A school
                        // holiday therefore never restyles a free Saturday or Sunday or a public
                        // holiday, and those keep the free-day colour and their own note.
                        if (!day.m_nDayKind.Equals((byte)1))
                        {


                            day.m_nDayKind = 3;

                            if (!day.m_nDayKindCustomer.Equals(100) && !day.m_nDayKind.Equals(day.m_nDayKindCustomer))
                            {
                                day.m_nDayKind = day.m_nDayKindCustomer;
                            }

                            if (day.m_nDayKind.Equals((byte)3))
                            {
                                textBlockDay.Foreground = new SolidColorBrush(m_colorSchoolHolidays);
                                
                                if (m_bcolorBackgroundSchoolHolidays == true)
                                {
                                    borderDay.Background = new SolidColorBrush(m_colorBackgroundSchoolHolidays);
                                }

                                // For days in the middle of a holiday, and for events whose
                                // summary is missing or names no known holiday type, this text is
                                // empty, so the note box is cleared on those days.
                                myTextBox.Text = m_strHolidayText;
                                myTextBox.Foreground = new SolidColorBrush(m_colorSchoolHolidays);

                            }
                        }
                    }


  
                        // Places the number, its border, the note and at most one week-number cell
                        // for each week row of the weekly layout.
                        if (m_nLayout == 0)
                        {
                            if (m_bTextBelowDays)
                            {
                                Grid.SetColumn(myTextBox, nColumn);
                                // Row layout when day names are shown: row 0 holds the names, week
                                // n has its day numbers in row 2n−1 and its notes in row 2n.
                                // Example: week 1 uses rows 1 and 2, week 2 uses rows 3 and 4. When
                                // day names are hidden, both rows are shifted up by one.
                                Grid.SetRow(myTextBox, m_bShowDayNames ? nRowWeek * 2 : nRowWeek * 2 - 1);
                            }
                            // The number and its border share a cell, so the border colours the
                            // cell behind the number.
                            Grid.SetColumn(borderDay, nColumn);
                            Grid.SetColumn(textBlockDay, nColumn);
                            if (m_bTextBelowDays)
                            {
                                if (m_bShowDayNames)
                                {
                                    Grid.SetRow(borderDay, nRowWeek * 2 - 1);
                                    Grid.SetRow(textBlockDay, nRowWeek * 2 - 1);
                                }
                                else
                                {
                                    Grid.SetRow(borderDay, nRowWeek * 2 - 2);
                                    Grid.SetRow(textBlockDay, nRowWeek * 2 - 2);
                                }
                            }
                            else
                            {
                                if (m_bShowDayNames)
                                {
                                    // Without notes, week n sits in row n, below header row 0.
                                    // Example: the third week row is grid row 3, or row 2 when day
                                    // names are hidden.
                                    Grid.SetRow(borderDay, nRowWeek);
                                    Grid.SetRow(textBlockDay, nRowWeek);
                                }
                                else
                                {
                                    Grid.SetRow(borderDay, nRowWeek - 1);
                                    Grid.SetRow(textBlockDay, nRowWeek - 1);
                                }
                            }

                            //KW hinzufügen
                            if (nWeekOfYear != control && m_bShowWeekNumbers == true)
                            {
                                // Stored before nWeekOfYear is recomputed with the other rule, so
                                // the test on the next days still compares FirstDay-rule numbers
                                // and adds one cell per week row.
                                control = nWeekOfYear;

                                // The printed week number uses the FirstFourDayWeek rule, which
                                // can differ from the FirstDay number used for row placement.
                                // Early January days can show 52 or 53 while they still sit in row
                                // 1.
                                nWeekOfYear = myCal.GetWeekOfYear(tDateStart, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                                TextBlock textBlockWeekNb = new TextBlock();

                                textBlockWeekNb.Text = nWeekOfYear.ToString();

                                // Week numbers are padded to two digits in the same way.
                                if (nWeekOfYear < 10)
                                {
                                    textBlockWeekNb.Text = "0" + nWeekOfYear.ToString();
                                }
                                textBlockWeekNb.FontSize = m_dFontSizeWeekNumbers;

                                if (m_bBoldWeekNumbers)
                                {
                                    textBlockWeekNb.FontWeight = FontWeights.Bold;
                                }
                                else
                                {
                                    textBlockWeekNb.FontWeight = FontWeights.Normal;
                                }
                                textBlockWeekNb.FontFamily = new FontFamily(m_strFontFamilyWeekNumbers);
                                textBlockWeekNb.Foreground = new SolidColorBrush(m_colorWeekNumbers);
                                textBlockWeekNb.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                textBlockWeekNb.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                                LayoutRoot.Children.Add(textBlockWeekNb);

                                // Column 7 exists only when week numbers are shown, because only
                                // then does the grid have 8 columns.
                                Grid.SetColumn(textBlockWeekNb, 7);
                                // The week number goes into the same row as the day numbers of its
                                // week, using the same formulas as the number and border above.
                                if (m_bTextBelowDays)
                                {
                                    if (m_bShowDayNames)
                                    {
                                        Grid.SetRow(textBlockWeekNb, nRowWeek * 2 - 1);
                                    }
                                    else
                                    {
                                        Grid.SetRow(textBlockWeekNb, nRowWeek * 2 - 2);
                                    }
                                }
                                else
                                {
                                    if (m_bShowDayNames)
                                    {
                                        Grid.SetRow(textBlockWeekNb, nRowWeek);
                                    }
                                    else
                                    {
                                        Grid.SetRow(textBlockWeekNb, nRowWeek - 1);
                                    }
                                }
                            }
                        }
                        else if (m_nLayout == 1)
                        {
                            // In the horizontal-row layout, row 0 holds the day names, row 1 the
                            // numbers and row 2 the notes, with one column per day.
                            int rowTagNb = 1;

                            //Tage in eine Zeile
                            Grid.SetColumn(textBlockDay, i - 1);
                            Grid.SetRow(textBlockDay, rowTagNb);
                            //border           
                            Grid.SetColumn(borderDay, i - 1);
                            Grid.SetRow(borderDay, rowTagNb);

                            if (m_bTextBelowDays)
                            {
                                // Notes for layout 1 go into row 2, which exists only when notes
                                // are enabled.
                                Grid.SetColumn(myTextBox, i - 1);
                                Grid.SetRow(myTextBox, 2);
                            }

                        }
                        else if (m_nLayout == 2)
                        {

                            // In the diagonal layout, column 0 holds the day names, column 1 the
                            // numbers and column 2 the notes, with one row per day.
                            int colTagNb = 1;



                            Grid.SetColumn(textBlockDay, colTagNb);
                            Grid.SetRow(textBlockDay, i - 1);
                            //border
                            Grid.SetColumn(borderDay, colTagNb);
                            Grid.SetRow(borderDay, i - 1);


                            if (m_bTextBelowDays)
                            {
                                // Notes for layout 2 go into column 2, the quarter-width column
                                // that exists only when notes are enabled.
                                Grid.SetColumn(myTextBox, 2);
                                Grid.SetRow(myTextBox, i - 1);
                            }

                        }
                    

                }

                // Runs after the day loop. It adds to the grid without clearing it, so it relies
                // on the clear and the row and column definitions made earlier in this method.
                SetDayNames(nYear, nMonth);

                // UpdateLayout has to run first, because SetLinesH and SetLinesV read ActualWidth
                // and ActualHeight. Before a layout pass these values are 0 and the lines would
                // have no length.
                this.UpdateLayout();

                if (m_bShowLinesH) SetLinesH();

                if (m_bShowLinesV) SetLinesV();

            }
            catch (Exception ex)
            {
                // The message names only this method and the exception text; whatever part of the
                // grid was built before the error stays on screen.
                MessageBox.Show("SetDates:  " + ex.Message);
            }



        }


        /// <summary>
        /// Adds the weekday header cells for the given month to LayoutRoot, in the position that
        /// suits m_nLayout. Layout 0 gets seven fixed two-letter names and a W header above the
        /// week numbers; layouts 1 and 2 get one name per day, formatted from that day's date. It
        /// neither clears the grid nor adds rows or columns, so it expects a grid that SetDates has
        /// just rebuilt for the same month and layout.
        /// </summary>
        public void SetDayNames(int nYear, int nMonth)
        {
            // With day names off nothing is added at all, including the W header above the week
            // numbers.
            if (!m_bShowDayNames) return;

            int nNumberOfDays = 0;

            System.Globalization.Calendar myCal = DateTimeFormatInfo.CurrentInfo.Calendar;
            DateTime tDateStart = new DateTime(nYear, nMonth, 1);
            int calendarWeekStart = myCal.GetWeekOfYear(tDateStart, CalendarWeekRule.FirstDay, DayOfWeek.Monday);


            // This local variable hides the field of the same name. The field is not changed here.
            int m_nDaysInMonth = myCal.GetDaysInMonth(nYear, nMonth);



            // Number of header cells: the seven weekday headers for the weekly layout, and one per
            // day of the month otherwise.
            switch (m_nLayout)
            {
                case 0: //tage nebeneinander
                    nNumberOfDays = 7;
                    break;

                case 1: //tage untereinander
                    nNumberOfDays = m_nDaysInMonth;
                    break;

                case 2: //tage diagonal
                    nNumberOfDays = m_nDaysInMonth;
                    break;
            }





            for (int i = 1; i <= nNumberOfDays; i++)
            {
                TextBlock textBlockDay = new TextBlock();

                textBlockDay.FontSize = m_dFontSizeDayNames;
                if (m_bBoldDayNames == true)
                {
                    textBlockDay.FontWeight = FontWeights.Bold;
                }
                else
                {
                    textBlockDay.FontWeight = FontWeights.Normal;
                }
                textBlockDay.FontFamily = new FontFamily(m_strFontFamilyDayNames);
                textBlockDay.Foreground = new SolidColorBrush(m_colorDayNames);
                textBlockDay.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

                // With notes in the weekly layout, the first row is taller, so the names are
                // aligned to the top to stay next to the border.
                if (m_bTextBelowDays && m_nLayout == 0)
                {
                    textBlockDay.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                }
                else
                {
                    textBlockDay.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                }

                // In the weekly layout, only the seven fixed weekday headers are drawn, one per
                // column. The other layouts label each day with its own weekday.
                if (m_nLayout == 0)
                {
                    switch (i)
                    {
                        case 1:
                            textBlockDay.Text = "Mo";
                            break;
                        case 2:
                            textBlockDay.Text = "Di";
                            break;
                        case 3:
                            textBlockDay.Text = "Mi";
                            break;
                        case 4:
                            textBlockDay.Text = "Do";
                            break;
                        case 5:
                            textBlockDay.Text = "Fr";
                            break;
                        case 6:
                            textBlockDay.Text = "Sa";
                            // The Saturday and Sunday headers follow the same free-day flags as
                            // the day numbers, so a free weekend column also has a coloured
                            // header.
                            if (m_bSaturdaysAsFreedays) textBlockDay.Foreground = new SolidColorBrush(m_colorFreeDays);
                            break;
                        case 7:
                            textBlockDay.Text = "So";
                            if (m_bSundaysAsFreedays) textBlockDay.Foreground = new SolidColorBrush(m_colorFreeDays);
                            break;
                    }


                    LayoutRoot.Children.Add(textBlockDay);

                    // Header i goes into column i − 1 of row 0, matching the column SetDates gives
                    // each weekday.
                    Grid.SetColumn(textBlockDay, i - 1);
                    Grid.SetRow(textBlockDay, 0);
                }

                else if (m_nLayout == 1)
                {

                    // Uses day i of the month, so each header names its own weekday. Example: if
                    // the 1st is a Wednesday, column 0 is labelled Mi.
                    DateTime tDayDate = new DateTime(nYear, nMonth, i);

                    // The German abbreviation is used regardless of the current culture. Dots are
                    // removed so that only the short name remains.
                    textBlockDay.Text = tDayDate.ToString("ddd", new System.Globalization.CultureInfo("de-DE"));
                    textBlockDay.Text = textBlockDay.Text.Replace(".", "");

                    switch (tDayDate.DayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            break;
                        case DayOfWeek.Tuesday:
                            break;
                        case DayOfWeek.Wednesday:
                            break;
                        case DayOfWeek.Thursday:
                            break;
                        case DayOfWeek.Friday:
                            break;
                        case DayOfWeek.Saturday:
                            if (m_bSaturdaysAsFreedays) textBlockDay.Foreground = new SolidColorBrush(m_colorFreeDays);
                            break;
                        case DayOfWeek.Sunday:
                            if (m_bSundaysAsFreedays) textBlockDay.Foreground = new SolidColorBrush(m_colorFreeDays);
                            break;
                    }

                    LayoutRoot.Children.Add(textBlockDay);

                    // Column i − 1 of row 0, directly above the day number that SetDates places in
                    // row 1.
                    Grid.SetColumn(textBlockDay, i - 1);
                    Grid.SetRow(textBlockDay, 0);
                }

                else if (m_nLayout == 2)
                {
                    DateTime tDayDate = new DateTime(nYear, nMonth, i);

                    textBlockDay.Text = tDayDate.ToString("ddd", new System.Globalization.CultureInfo("de-DE"));
                    textBlockDay.Text = textBlockDay.Text.Replace(".", "");

                    switch (tDayDate.DayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            break;
                        case DayOfWeek.Tuesday:
                            break;
                        case DayOfWeek.Wednesday:
                            break;
                        case DayOfWeek.Thursday:
                            break;
                        case DayOfWeek.Friday:
                            break;
                        case DayOfWeek.Saturday:
                            if (m_bSaturdaysAsFreedays) textBlockDay.Foreground = new SolidColorBrush(m_colorFreeDays);
                            break;
                        case DayOfWeek.Sunday:
                            if (m_bSundaysAsFreedays) textBlockDay.Foreground = new SolidColorBrush(m_colorFreeDays);
                            break;
                    }


                    LayoutRoot.Children.Add(textBlockDay);

                    // Column 0 of row i − 1, to the left of the day number in column 1.
                    Grid.SetColumn(textBlockDay, 0);
                    Grid.SetRow(textBlockDay, i - 1);
                }
            }


            // Only layout 0 has a week-number column, so only that layout gets the W header.
            if (m_nLayout == 0)
            {

                if (m_bShowWeekNumbers == true)
                {
                    TextBlock textBlockWeek = new TextBlock();

                    // This header sits above the week number column, which is always column 7.
                    textBlockWeek.Text = "W";

                    textBlockWeek.FontSize = m_dFontSizeWeekNumbers;

                    if (m_bBoldWeekNumbers == true)
                    {
                        textBlockWeek.FontWeight = FontWeights.Bold;
                    }
                    else
                    {
                        textBlockWeek.FontWeight = FontWeights.Normal;
                    }
                    textBlockWeek.FontFamily = new FontFamily(m_strFontFamilyWeekNumbers);
                    textBlockWeek.Foreground = new SolidColorBrush(m_colorWeekNumbers);
                    textBlockWeek.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

                    if (m_bTextBelowDays)
                    {
                        // With notes on, the first row is taller, and top alignment keeps this
                        // header level with the weekday names.
                        textBlockWeek.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    }
                    else
                    {
                        textBlockWeek.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    }

                    LayoutRoot.Children.Add(textBlockWeek);

                    Grid.SetColumn(textBlockWeek, 7);
                    Grid.SetRow(textBlockWeek, 0);
                }
            }
        }




        /// <summary>
        /// A match returns true and sets m_strHolidayText. The first matching rule wins. The
        /// vertical layout (1) gets a text broken over several lines. Movable feasts are listed
        /// only for 2013 to 2024, and Easter Sunday and Whit Sunday only from 2019 and 2018
        /// onwards, so they are not recognised in other years.
        /// </summary>
        private bool IsDayPublicHolidayDeutschland(int nYear, int nMonth, int nDay)
        {
            //Neujahr

            if (nMonth.Equals(1) && nDay.Equals(1))
            {
                // Layout 1 gives each day one narrow column, so its notes use line breaks. Every
                // rule in the three holiday tables repeats this choice between two texts.
                if(m_nLayout == 1)
                {
                    m_strHolidayText = "Neu\njahr";
                }
                else
                {
                    m_strHolidayText = "Neujahr";
                }

                return true;
            }


            //Heilige drei Könige

            if (nMonth.Equals(1) && nDay.Equals(6))
            {
                // "Alle" counts as every region. For rules with a region list, it enables the
                // holiday wherever the list includes "Alle".
                if(m_strPublicHolidaysCountry.Equals("Alle") ||
                   m_strPublicHolidaysCountry.Equals("Baden-Württemberg") ||
                   m_strPublicHolidaysCountry.Equals("Bayern") ||   
                   m_strPublicHolidaysCountry.Equals("Sachsen-Anhalt"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Hl.\nDrei\nKönige";
                    }
                    else
                    {
                        m_strHolidayText = "Hl. Drei Könige";
                    }

                    return true;
                }
            }


            //Internationaler Frauentag

            if (nMonth.Equals(3) && nDay.Equals(8))
            {
                // Women's Day on 8 March counts only when the region is Berlin or "Alle".
                if(m_strPublicHolidaysCountry.Equals("Alle") ||
                   m_strPublicHolidaysCountry.Equals("Berlin"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Frauen\ntag";
                    }
                    else
                    {
                        m_strHolidayText = "Frauentag";
                    }

                    return true;
                }
            }

            //Tag der Befreiung

            if (m_nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(8))
            {
                // This rule reads m_nYear rather than nYear. SetDates stores the year in m_nYear
                // before the day loop, so the two agree during a rebuild.
                if (m_strPublicHolidaysCountry.Equals("Alle") ||
                   m_strPublicHolidaysCountry.Equals("Berlin"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Tag der\nBefreiung";
                    }
                    else
                    {
                        m_strHolidayText = "Tag der Befreiung";
                    }

                    return true;
                }
            }




            //Karfreitag

            if ((nYear.Equals(2013) && nMonth.Equals(3) && nDay.Equals(29)) ||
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
                (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(29))
                )
            {
                // Good Friday has no region check in this table and counts for every region,
                // including an empty region name.
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Kar\nfrei\ntag";
                }
                else
                {
                    m_strHolidayText = "Karfreitag";
                }

                return true;
            }

            //Ostersonntag

            if ((nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(21)) ||
                (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(12)) ||
                (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(4)) ||
                (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(17)) ||
                (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(9)) ||
                (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(31))
                )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Oster\nsonntag";
                }
                else
                {
                    m_strHolidayText = "Ostersonntag";
                }

                return true;
            }


            //Ostermontag

            if ((nYear.Equals(2013) && nMonth.Equals(4) && nDay.Equals(1)) ||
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
                (nYear.Equals(2024) && nMonth.Equals(4) && nDay.Equals(1))
                )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Oster\nmontag";
                }
                else
                {
                    m_strHolidayText = "Ostermontag";
                }

                return true;
            }


            //Maifeiertag

            if (nMonth.Equals(5) && nDay.Equals(1))
            {
                // May 1 has no region list and matches everywhere.
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Mai\nfeier\ntag";
                }
                else
                {
                    m_strHolidayText = "Maifeiertag";
                }

                return true;
            }


            //Christi Himmelfahrt

            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(9)) ||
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
               (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(9))
               )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Chr.\nHimmel\nfahrt";
                }
                else
                {
                    m_strHolidayText = "Chr. Himmelfahrt";
                }

                return true;
            }




            //Pfingstsonntag

            if ((nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(20)) ||
               (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(9)) ||
               (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(31)) ||
               (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(23)) ||
               (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(5)) ||
               (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(28)) ||
               (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(19))
               )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Pfingst\nsonntag";
                }
                else
                {
                    m_strHolidayText = "Pfingstsonntag";
                }

                return true;
            }



            //Pfingstmonntag
            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(20)) ||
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
               (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(20))
               )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Pfingst\nmontag";
                }
                else
                {
                    m_strHolidayText = "Pfingstmontag";
                }

                return true;
            }



            //Fronleichnam

            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(30)) ||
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
               (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(30))
               )
            {
                // The Corpus Christi date matches, but the holiday counts only in the listed
                // regions. Otherwise the method goes on to the later rules.
                if (m_strPublicHolidaysCountry.Equals("Alle") ||
                    m_strPublicHolidaysCountry.Equals("Baden-Württemberg") ||
                    m_strPublicHolidaysCountry.Equals("Bayern") ||
                    m_strPublicHolidaysCountry.Equals("Hessen") ||
                    m_strPublicHolidaysCountry.Equals("Nordrhein-Westfalen") ||
                    m_strPublicHolidaysCountry.Equals("Rheinland-Pfalz") ||
                    m_strPublicHolidaysCountry.Equals("Saarland") ||
                    m_strPublicHolidaysCountry.Equals("Thüringen"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Fron\nleich\nnam";
                    }
                    else
                    {
                        m_strHolidayText = "Fronleichnam";
                    }

                    return true;
                }
            }



            //Mariä Himmelfahrt
            if (nMonth.Equals(8) && nDay.Equals(15))
            {
                // 15 August counts only for Bayern, Saarland or "Alle". For other regions the date
                // falls through to the final false.
                if (m_strPublicHolidaysCountry.Equals("Alle") ||
                    m_strPublicHolidaysCountry.Equals("Bayern") ||
                    m_strPublicHolidaysCountry.Equals("Saarland"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Mariä\nHimmel\nfahrt";
                    }
                    else
                    {
                        m_strHolidayText = "Mariä Himmelfahrt";
                    }

                    return true;
                }
            }


            //Weltkindertag
            if (nMonth.Equals(9) && nDay.Equals(20))
            {
                // Only this region is listed for this day, so "Alle" does not include it.
                if (m_strPublicHolidaysCountry.Equals("Thüringen"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Welt\nkinder\ntag";
                    }
                    else
                    {
                        m_strHolidayText = "Weltkindertag";
                    }

                    return true;
                }
            }


            //Tag der Deutschen Einheit


            if (nMonth.Equals(10) && nDay.Equals(3))
            {
                // German Unity Day has no region check and counts everywhere.
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Tag\nder dt.\nEinheit";
                }
                else
                {
                    m_strHolidayText = "Tag der dt. Einheit";
                }

                return true;
            }


            //Reformationstag
       

            if (nMonth.Equals(10) && nDay.Equals(31))
            { 
                // In 2017 this day counts in every region, whatever region is selected.
                if (nYear.Equals(2017))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Refor\nmations\ntag";
                    }
                    else
                    {
                        m_strHolidayText = "Reformationstag";
                    }

                    return true;
                }
                else
                {
                    // In every year other than 2017, Reformation Day needs one of the listed
                    // regions or "Alle".
                    if (m_strPublicHolidaysCountry.Equals("Alle") ||
                        m_strPublicHolidaysCountry.Equals("Brandenburg") ||
                        m_strPublicHolidaysCountry.Equals("Mecklenburg-Vorpommern") ||
                        m_strPublicHolidaysCountry.Equals("Sachsen") ||
                        m_strPublicHolidaysCountry.Equals("Sachsen-Anhalt") ||
                        m_strPublicHolidaysCountry.Equals("Thüringen") ||
                        m_strPublicHolidaysCountry.Equals("Hamburg") ||
                        m_strPublicHolidaysCountry.Equals("Schleswig-Holstein") ||
                        m_strPublicHolidaysCountry.Equals("Niedersachsen") ||
                        m_strPublicHolidaysCountry.Equals("Bremen")
                        )
                    {
                        if (m_nLayout == 1)
                        {
                            m_strHolidayText = "Refor\nmations\ntag";
                        }
                        else
                        {
                            m_strHolidayText = "Reformationstag";
                        }

                        return true;
                    }
                }
            }



            //Allerheiligen
   
            if (nMonth.Equals(11) && nDay.Equals(1))
            {
                // All Saints' Day counts only for the listed regions or "Alle".
                if (m_strPublicHolidaysCountry.Equals("Alle") ||
                    m_strPublicHolidaysCountry.Equals("Baden-Württemberg") ||
                    m_strPublicHolidaysCountry.Equals("Bayern") ||
                    m_strPublicHolidaysCountry.Equals("Nordrhein-Westfalen") ||
                    m_strPublicHolidaysCountry.Equals("Rheinland-Pfalz") ||
                    m_strPublicHolidaysCountry.Equals("Saarland")
                    )
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Aller\nheiligen";
                    }
                    else
                    {
                        m_strHolidayText = "Allerheiligen";
                    }

                    return true;
                }
            }





            //Buß-und Bettag

            if ((nYear.Equals(2013) && nMonth.Equals(11) && nDay.Equals(20)) ||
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
                (nYear.Equals(2024) && nMonth.Equals(11) && nDay.Equals(20))
                )
            {
                // The Day of Repentance dates are listed per year and count only for Sachsen or
                // "Alle".
                if (m_strPublicHolidaysCountry.Equals("Alle") ||
                    m_strPublicHolidaysCountry.Equals("Sachsen"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Buß-u.\nBettag";
                    }
                    else
                    {
                        m_strHolidayText = "Buß-u.Bettag";
                    }

                    return true;

                }
            }



            //Weihnachtstag

            if (nMonth.Equals(12) && nDay.Equals(25))
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Weih\nnachten";
                }
                else
                {
                    m_strHolidayText = "Weihnachten";
                }

                return true;
            }



            // The second Christmas day gets the same note as the first.
            if (nMonth.Equals(12) && nDay.Equals(26))
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Weih\nnachten";
                }
                else
                {
                    m_strHolidayText = "Weihnachten";
                }

                return true;
            }


            // No rule matched, and m_strHolidayText keeps whatever it held before.
            return false;
        }


        /// <summary>
        /// This works like the German check, with Swiss regions in m_strPublicHolidaysCountry. Days
        /// without a region list, such as the national day and Christmas, count for every region.
        /// </summary>
        private bool IsDayPublicHolidaySchweiz(int nYear, int nMonth, int nDay)
        {
            //Neujahr

            if (nMonth.Equals(1) && nDay.Equals(1))
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Neu\njahr";
                }
                else
                {
                    m_strHolidayText = "Neujahr";
                }

                return true;
            }


            //Berchtoldstag


            if (nMonth.Equals(1) && nDay.Equals(2))
            {
                // This table never tests for "Alle", so each canton has to be named exactly for a
                // regional rule to match.
                if (m_strPublicHolidaysCountry.Equals("Aargau") ||
                   m_strPublicHolidaysCountry.Equals("Bern") ||
                   m_strPublicHolidaysCountry.Equals("Zürich"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Berchtolds\ntag";
                    }
                    else
                    {
                        m_strHolidayText = "Berchtoldstag";
                    }

                    return true;
                }
            }



            //Heilige drei Könige

            if (nMonth.Equals(1) && nDay.Equals(6))
            {
                if (m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Hl.\nDrei\nKönige";
                    }
                    else
                    {
                        m_strHolidayText = "Hl. Drei Könige";
                    }

                    return true;
                }
            }



            //St. Josef

            if (nMonth.Equals(3) && nDay.Equals(19))
            {
                if (m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "St.\nJosef";
                    }
                    else
                    {
                        m_strHolidayText = "St.Josef";
                    }

                    return true;
                }
            }



            //Karfreitag

            if ((nYear.Equals(2013) && nMonth.Equals(3) && nDay.Equals(29)) ||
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
                // Unlike the German table, Good Friday here counts only in the listed cantons.
                if (m_strPublicHolidaysCountry.Equals("Aargau") ||
                    m_strPublicHolidaysCountry.Equals("Bern") ||
                    m_strPublicHolidaysCountry.Equals("Zürich"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Kar\nfrei\ntag";
                    }
                    else
                    {
                        m_strHolidayText = "Karfreitag";
                    }

                    return true;
                }
            }


            //Ostersonntag

            if ((nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(21)) ||
                (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(12)) ||
                (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(4)) ||
                (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(17)) ||
                (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(9)) ||
                (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(31))
                )
            {
                // Easter Sunday and Easter Monday count in every canton in this table, within the
                // years listed.
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Oster\nsonntag";
                }
                else
                {
                    m_strHolidayText = "Ostersonntag";
                }

                return true;
            }


            //Ostermontag

            if ((nYear.Equals(2013) && nMonth.Equals(4) && nDay.Equals(1)) ||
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
                (nYear.Equals(2024) && nMonth.Equals(4) && nDay.Equals(1))
                )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Oster\nmontag";
                }
                else
                {
                    m_strHolidayText = "Ostermontag";
                }

                return true;
            }


            //Tag der Arbeit

            if (nMonth.Equals(5) && nDay.Equals(1))
            {
                // 1 May counts only in the listed cantons and gets its own name, different from
                // the German note.
                if (m_strPublicHolidaysCountry.Equals("Aargau") ||
                    m_strPublicHolidaysCountry.Equals("Tessin") ||
                    m_strPublicHolidaysCountry.Equals("Zürich"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Tag\nder\nArbeit";
                    }
                    else
                    {
                        m_strHolidayText = "Tag der Arbeit";
                    }

                    return true;
                }
            }


            //Auffahrt

            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(9)) ||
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
               (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(9))
               )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Auf\nfahrt";
                }
                else
                {
                    m_strHolidayText = "Auffahrt";
                }

                return true;
            }




            //Pfingstsonntag

            if ((nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(20)) ||
               (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(9)) ||
               (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(31)) ||
               (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(23)) ||
               (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(5)) ||
               (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(28)) ||
               (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(19))
               )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Pfingst\nsonntag";
                }
                else
                {
                    m_strHolidayText = "Pfingstsonntag";
                }

                return true;
            }



            //Pfingstmonntag
            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(20)) ||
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
               (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(20))
               )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Pfingst\nmontag";
                }
                else
                {
                    m_strHolidayText = "Pfingstmontag";
                }

                return true;
            }




            //Fronleichnam

            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(30)) ||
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
               (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(30))
               )
            {
                // Corpus Christi counts here only for the two listed cantons.
                if (m_strPublicHolidaysCountry.Equals("Aargau") ||
                    m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Fron\nleich\nnam";
                    }
                    else
                    {
                        m_strHolidayText = "Fronleichnam";
                    }

                    return true;
                }
            }



            //Bundesfeier
            if (nMonth.Equals(8) && nDay.Equals(1))
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Bundes\nfeier";
                }
                else
                {
                    m_strHolidayText = "Bundesfeier";
                }

                return true;
            }


            //Mariä Himmelfahrt
            if (nMonth.Equals(8) && nDay.Equals(15))
            {
                // 15 August counts here only for the two listed cantons.
                if (m_strPublicHolidaysCountry.Equals("Aargau") ||
                    m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Mariä\nHimmel\nfahrt";
                    }
                    else
                    {
                        m_strHolidayText = "Mariä Himmelfahrt";
                    }

                    return true;
                }
            }



            //Allerheiligen

            if (nMonth.Equals(11) && nDay.Equals(1))
            {
                // All Saints' Day counts here only for the two listed cantons.
                if (m_strPublicHolidaysCountry.Equals("Aargau") ||
                    m_strPublicHolidaysCountry.Equals("Tessin")
                    )
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Aller\nheiligen";
                    }
                    else
                    {
                        m_strHolidayText = "Allerheiligen";
                    }

                    return true;
                }
            }



            //Mariä Empfängnis

            if (nMonth.Equals(12) && nDay.Equals(8))
            {
                // 8 December counts here only for the two listed cantons.
                if (m_strPublicHolidaysCountry.Equals("Aargau") ||
                    m_strPublicHolidaysCountry.Equals("Tessin")
                    )
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "Mariä\nEmpfängnis";
                    }
                    else
                    {
                        m_strHolidayText = "Mariä Empfängnis";
                    }

                    return true;
                }
            }



            //Weihnachtstag

            if (nMonth.Equals(12) && nDay.Equals(25))
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Weih\nnachten";
                }
                else
                {
                    m_strHolidayText = "Weihnachten";
                }

                return true;
            }



            //Stephanstag

            if (nMonth.Equals(12) && nDay.Equals(26))
            {
                // Same date as the second Christmas day in the German table, but with its own note
                // text, which SetDates also knows how to clear.
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Stephans\ntag";
                }
                else
                {
                    m_strHolidayText = "Stephanstag";
                }

                return true;
            }


            // Returns false without touching m_strHolidayText.
            return false;
        }


        /// <summary>
        /// This works like the German check, with Austrian regions in m_strPublicHolidaysCountry.
        /// Most days here apply nationwide without a region check.
        /// </summary>
        private bool IsDayPublicHolidayAu(int nYear, int nMonth, int nDay)
        {
            //Neujahr

            if (nMonth.Equals(1) && nDay.Equals(1))
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Neu\njahr";
                }
                else
                {
                    m_strHolidayText = "Neujahr";
                }

                return true;
            }


            //Heilige drei Könige

            if (nMonth.Equals(1) && nDay.Equals(6))
            {
                // Epiphany counts nationwide in this table, unlike the Swiss table, where it is
                // limited to one canton.
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Hl.\nDrei\nKönige";
                }
                else
                {
                    m_strHolidayText = "Hl. Drei Könige";
                }

                return true;
            }



            //St. Josef

            if (nMonth.Equals(3) && nDay.Equals(19))
            {
                // St. Joseph counts only for the four listed states; other regions fall through to
                // the later rules.
                if (m_strPublicHolidaysCountry.Equals("Kärnten") ||
                    m_strPublicHolidaysCountry.Equals("Steiermark") ||
                    m_strPublicHolidaysCountry.Equals("Tirol") ||
                    m_strPublicHolidaysCountry.Equals("Vorarlberg")
                    )
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "St.\nJosef";
                    }
                    else
                    {
                        m_strHolidayText = "St.Josef";
                    }

                    return true;
                }
            }


            //Karfreitag

            if ((nYear.Equals(2013) && nMonth.Equals(3) && nDay.Equals(29)) ||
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
                (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(29))
                )
            {
                // Good Friday has no region check in this table.
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Kar\nfrei\ntag";
                }
                else
                {
                    m_strHolidayText = "Karfreitag";
                }

                return true;
            }


            //Ostersonntag

            if ((nYear.Equals(2019) && nMonth.Equals(4) && nDay.Equals(21)) ||
                (nYear.Equals(2020) && nMonth.Equals(4) && nDay.Equals(12)) ||
                (nYear.Equals(2021) && nMonth.Equals(4) && nDay.Equals(4)) ||
                (nYear.Equals(2022) && nMonth.Equals(4) && nDay.Equals(17)) ||
                (nYear.Equals(2023) && nMonth.Equals(4) && nDay.Equals(9)) ||
                (nYear.Equals(2024) && nMonth.Equals(3) && nDay.Equals(31))
                )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Oster\nsonntag";
                }
                else
                {
                    m_strHolidayText = "Ostersonntag";
                }

                return true;
            }


            //Ostermontag

            if ((nYear.Equals(2013) && nMonth.Equals(4) && nDay.Equals(1)) ||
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
                (nYear.Equals(2024) && nMonth.Equals(4) && nDay.Equals(1))
                )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Oster\nmontag";
                }
                else
                {
                    m_strHolidayText = "Ostermontag";
                }

                return true;
            }


            //Staatsfeiertag

            if (nMonth.Equals(5) && nDay.Equals(1))
            {

                // 1 May gets its Austrian name here and counts everywhere.
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Staats\nfeiertag";
                }
                else
                {
                    m_strHolidayText = "Staatsfeiertag";
                }

                return true;
            }


            //St.Florian

            if (nMonth.Equals(5) && nDay.Equals(4))
            {
                if (m_strPublicHolidaysCountry.Equals("Oberösterreich"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "St.\nFlorian";
                    }
                    else
                    {
                        m_strHolidayText = "St.Florian";
                    }

                    return true;
                }
            }




            //Christi Himmelfahrt

            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(9)) ||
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
               (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(9))
               )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Chr.\nHimmel\nfahrt";
                }
                else
                {
                    m_strHolidayText = "Chr. Himmelfahrt";
                }

                return true;
            }




            //Pfingstsonntag

            if ((nYear.Equals(2018) && nMonth.Equals(5) && nDay.Equals(20)) ||
               (nYear.Equals(2019) && nMonth.Equals(6) && nDay.Equals(9)) ||
               (nYear.Equals(2020) && nMonth.Equals(5) && nDay.Equals(31)) ||
               (nYear.Equals(2021) && nMonth.Equals(5) && nDay.Equals(23)) ||
               (nYear.Equals(2022) && nMonth.Equals(6) && nDay.Equals(5)) ||
               (nYear.Equals(2023) && nMonth.Equals(5) && nDay.Equals(28)) ||
               (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(19))
               )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Pfingst\nsonntag";
                }
                else
                {
                    m_strHolidayText = "Pfingstsonntag";
                }

                return true;
            }



            //Pfingstmonntag
            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(20)) ||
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
               (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(20))
               )
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Pfingst\nmontag";
                }
                else
                {
                    m_strHolidayText = "Pfingstmontag";
                }

                return true;
            }




            //Fronleichnam

            if ((nYear.Equals(2013) && nMonth.Equals(5) && nDay.Equals(30)) ||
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
               (nYear.Equals(2024) && nMonth.Equals(5) && nDay.Equals(30))
               )
            {
                // Corpus Christi counts nationwide here, unlike the German and Swiss tables.
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Fron\nleich\nnam";
                }
                else
                {
                    m_strHolidayText = "Fronleichnam";
                }

                return true;
            }



            //Mariä Himmelfahrt
            if (nMonth.Equals(8) && nDay.Equals(15))
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Mariä\nHimmel\nfahrt";
                }
                else
                {
                    m_strHolidayText = "Mariä Himmelfahrt";
                }

                return true;
            }


            //St. Rupert

            if (nMonth.Equals(9) && nDay.Equals(24))
            {
                if(m_strPublicHolidaysCountry.Equals("Salzburg"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "St.\nRupert";
                    }
                    else
                    {
                        m_strHolidayText = "St.Rupert";
                    }

                    return true;
                }

            }


            //Kärntner Volksabstimmung

            if (nMonth.Equals(10) && nDay.Equals(10))
            {
                if(m_strPublicHolidaysCountry.Equals("Kärnten"))
                { 
                        // This note uses the same two-line text in every layout.
                        m_strHolidayText = "Kärntner\nVolksabstimmung";
                   

                    return true;
                }

            }



            //Nationalfeiertag

            if (nMonth.Equals(10) && nDay.Equals(26))
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "National\nfeiertag";
                }
                else
                {
                    m_strHolidayText = "Nationalfeiertag";
                }

                return true;
            }


            //Allerheiligen

            if (nMonth.Equals(11) && nDay.Equals(1))
            {
                if (m_nLayout == 1)
                {
                        m_strHolidayText = "Aller\nheiligen";
                }
                else
                { 
                        m_strHolidayText = "Allerheiligen";
                }

                return true;
            }


            //St.Martin
            if (nMonth.Equals(11) && nDay.Equals(11))
            {
                // St. Martin's Day counts only for Burgenland.
                if (m_strPublicHolidaysCountry.Equals("Burgenland"))
                {
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "St.\nMartin";
                    }
                    else
                    {
                        m_strHolidayText = "St.Martin";
                    }

                    return true;
                }
            }


            //St.Leopold

            if (nMonth.Equals(11) && nDay.Equals(15))
            {
                // St. Leopold's Day counts only for the two listed states.
                if(m_strPublicHolidaysCountry.Equals("Niederösterreich") ||
                    m_strPublicHolidaysCountry.Equals("Wien"))
                { 
                    if (m_nLayout == 1)
                    {
                        m_strHolidayText = "St.\nLeopold";
                    }
                    else
                    {
                        m_strHolidayText = "St.Leopold";
                    }

                    return true;
                }
            }



            //Mariä Empfängnis

            if (nMonth.Equals(12) && nDay.Equals(8))
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Mariä\nEmpfängnis";
                }
                else
                {
                    m_strHolidayText = "Mariä Empfängnis";
                }

                return true;
            }


            //Weihnachtstag

            if (nMonth.Equals(12) && nDay.Equals(25))
            {
                if (m_nLayout == 1)
                {
                    m_strHolidayText = "Weih\nnachten";
                }
                else
                {
                    m_strHolidayText = "Weihnachten";
                }

                return true;
            }



            //Stephanstag

            if (nMonth.Equals(12) && nDay.Equals(26))
            {
                if (m_nLayout == 1)
                {
                    // The Austrian note for 26 December is spelled differently from the Swiss one;
                    // the clearing list in SetDates contains both forms.
                    m_strHolidayText = "Stefani\ntag";
                }
                else
                {
                    m_strHolidayText = "Stefanitag";
                }

                return true;
            }






            return false;
        }



        /// <summary>
        /// Returns true when exactly one event of the loaded calendar covers the date, and sets
        /// m_strHolidayText as a side effect. Errors are shown to the user and give false.
        /// </summary>
        private bool IsDaySchoolHoliday(int nYear, int nMonth, int nDay)
        {
            bool bSchoolHolidayFound = false;

            try
            {
                // If no school-holiday calendar has been loaded, no day is a school holiday.
                if (m_CalendarCollection == null) return bSchoolHolidayFound;

                // A date without a time, so the comparisons below work on whole days.
                Ical.Net.DataTypes.CalDateTime myDate = new CalDateTime(nYear, nMonth, nDay);


                // TakeWhile keeps occurrences in the order GetOccurrences returns them and stops
                // at the first one whose start date is after this day, so only occurrences that
                // started on or before it are counted.
                var occurrences = m_CalendarCollection.GetOccurrences(myDate).TakeWhile(o => o.Period.StartTime.Date <= myDate.Date).ToList();

                // With no occurrence the day is not a school holiday, and m_strHolidayText is left
                // as it was.
                if (occurrences.Count.Equals(0)) return bSchoolHolidayFound;

                // Overlapping entries for one date are treated as an error. The user is shown a
                // message and the day is reported as no school holiday.
                if (occurrences.Count > 1)
                {
                    string strMessage = "IsDaySchoolHoliday: mehrere Einträge von " + myDate.ToString();
                    MessageBox.Show(strMessage);

                    return bSchoolHolidayFound;
                }

               

                //Nur einen Eintrag annehmen
                foreach (var occurrence in occurrences)
                {
                 

                    // An occurrence whose source is not a calendar event ends the loop, and the
                    // method returns false.
                    CalendarEvent e = occurrence.Source as CalendarEvent;
                    if (e == null) break;


                    bool BeginOfHoliday = false;

                    // The start is compared on date only, so the first day of the event counts as
                    // the beginning.
                    CalDateTime startDateTime = new CalDateTime(occurrence.Period.StartTime.Date);

                    if (myDate.Equals(startDateTime))
                    {
                        BeginOfHoliday = true;
                    }

                    bool EndOfHoliday = false;
                    
                    // All-day events in iCalendar end on the day after the last holiday, because
                    // the end date is exclusive. Subtracting one day gives the last day that is
                    // actually free. For example, an event from 1 to 5 August covers 1 to 4
                    // August.
                    CalDateTime endDateTime = e.End.AddDays(-1) as CalDateTime;

                    // Example: an event from 10 to 12 October, with an exclusive end, has start 10
                    // and last day 11. Day 10 is marked as the beginning and day 11 as the end.
                    if (myDate.Equals(endDateTime))
                    {
                        EndOfHoliday = true;
                    }

                    // A holiday that starts and ends on the same day gets neither a "Beginn" nor
                    // an "Ende" prefix.
                    bool OneDayHoliday = endDateTime.Equals(startDateTime);

                    string strHolidayType = "";
                    
                    // Without a summary the holiday type stays empty, and SetDates then clears the
                    // note for this day.
                    if (e.Summary != null)
                    {
                        string strTest = e.Summary;

                        // The names are tested in this order and the first match wins. A summary
                        // that contains none of them leaves the type empty and gets no note.
                        if (strTest.Contains("Winterferien"))
                        {
                            strHolidayType = "Winterferien";
                        }
                        else if (strTest.Contains("Osterferien"))
                        {
                            strHolidayType = "Osterferien";
                        }
                        else if (strTest.Contains("Pfingstferien"))
                        {
                            strHolidayType = "Pfingstferien";
                        }
                        else if (strTest.Contains("Sommerferien"))
                        {
                            strHolidayType = "Sommerferien";
                        }
                        else if (strTest.Contains("Herbstferien"))
                        {
                            strHolidayType = "Herbstferien";
                        }
                        else if (strTest.Contains("Weihnachtsferien") || strTest.Contains("Weihnachstferien"))
                        {
                            strHolidayType = "Weihnachtsferien";
                        }


                        // The beginning takes precedence over the end, which can only matter for a
                        // one-day holiday, and that case is excluded here.
                        if (BeginOfHoliday == true && strHolidayType.Length>0 && OneDayHoliday == false)
                        {
                            // Example: the first day of a summer holiday gets the note "Beginn
                            // Sommerferien".
                            strHolidayType = "Beginn " + strHolidayType;
                        }
                        else if (EndOfHoliday == true && strHolidayType.Length > 0 && OneDayHoliday == false)
                        {
                            strHolidayType = "Ende " + strHolidayType;
                        }
                        else if(BeginOfHoliday == false && EndOfHoliday == false)
                        {
                            // This branch is reached for the middle days of a holiday. A one-day
                            // holiday has both flags set, skips it and keeps the plain type name
                            // as its note.
                            strHolidayType = "";
                        }
                    }

                    // The note for the day is passed back through this shared field, not through
                    // the return value. SetDates reads it straight after the call, so no other
                    // holiday check may run in between.
                    m_strHolidayText = strHolidayType;

                    // Set even when the note text is empty, so the day is still coloured as a
                    // school holiday.
                    bSchoolHolidayFound = true;

                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("IsDaySchoolHoliday:  " + ex.Message);
            }

            return bSchoolHolidayFound;
        }

        /// <summary>
        /// Loads the school holidays for the year in m_nYear and the subdivision in
        /// m_strSchoolHolidaysCountryCode into m_CalendarCollection. A cached iCalendar file in the
        /// user's isolated storage is used if it exists; otherwise the data is downloaded and
        /// written to that cache before it is parsed. SetDates calls it when reloading is
        /// requested, and it can also be called on its own.
        /// </summary>
        public bool ReloadCalendarCollection()
        {
            bool bRet = false;

            try
            {
                if (this.m_bSchoolHolidays == true)
                {
                    // Holds the raw iCalendar text from the cache or the download; it stays empty
                    // if neither gives any text.
                    string strXMLText = "";
                    bool bReadFromFile = false;
                    // Folder inside the user's isolated store, created on the first write.
                    string strApplicationDataStoreFolder = "school_holidays";
                    // The file name holds the subdivision code and m_nYear, e.g.
                    // "DE_DE-SN_<year>.ics". m_nYear comes from the last SetDates, so after a year
                    // change call this method and then SetDates again.
                    string strApplicationDataStoreFile = "DE" + "_" + m_strSchoolHolidaysCountryCode + "_" + m_nYear.ToString() + ".ics";
                    string strApplicationDataStorePath = strApplicationDataStoreFolder + "/" + strApplicationDataStoreFile;

                    // ReadApplicationDataStoreFile >>>
                    using (var iStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // A cached file is used whenever it exists, with no age check. The
                        // download below happens only when the file for this code and year is
                        // missing.
                        if (iStore.FileExists(strApplicationDataStorePath) == true)
                        {
                            using (IsolatedStorageFileStream iStream = iStore.OpenFile(strApplicationDataStorePath, FileMode.Open, FileAccess.Read))
                            {
                                using (StreamReader iReader = new StreamReader(iStream))
                                {
                                    strXMLText = iReader.ReadToEnd();
                                }
                                iStream.Close();
                                // Set only after a complete read. A failed read throws into the
                                // catch block, so no download is attempted and the method returns
                                // false.
                                bReadFromFile = true;
                            }
                        }
                    }
                    // ReadApplicationDataStoreFile <<<

                    if (bReadFromFile == false)
                    {
                        System.Net.ServicePointManager.Expect100Continue = true;
                        // ServicePointManager settings apply to the whole process. This assignment
                        // replaces the protocol list, so later connections from this process offer
                        // only TLS 1.2.
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                        // Asks for the German school holidays of one subdivision over the whole
                        // calendar year in m_nYear, with German names, which are what the summary
                        // matching in IsDaySchoolHoliday looks for.
                        string nUrl = "https://openholidaysapi.org/SchoolHolidays?countryIsoCode=DE&subdivisionCode=" + m_strSchoolHolidaysCountryCode + "&languageIsoCode=DE&validFrom=" + m_nYear.ToString() + "-01-01&validTo=" + m_nYear.ToString() + "-12-31";
                        // A failed download throws and is caught at the end of the method, leaving
                        // both the cache and the collection unchanged.
                        using (var wb = new WebClient())
                        {
                            // Requests iCalendar text so the response can go straight into
                            // CalendarCollection.Load and into the .ics cache file.
                            wb.Headers.Add("accept", "text/calendar");
                            // The whole response is read into memory before the cache file is
                            // written.
                            using (Stream o = wb.OpenRead(nUrl))
                            using (var sr = new StreamReader(o))
                                strXMLText = sr.ReadToEnd();
                        }

                        // >>> WriteApplicationDataStoreFile:
                        using (var iStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            if (iStore.DirectoryExists(strApplicationDataStoreFolder) == false)
                            {
                                iStore.CreateDirectory(strApplicationDataStoreFolder);
                            }
                            // CreateFile overwrites an existing file of the same name.
                            using (IsolatedStorageFileStream iStream = iStore.CreateFile(strApplicationDataStorePath))
                            {
                                using (StreamWriter iWriter = new StreamWriter(iStream))
                                {
                                    // The text is cached exactly as received, even a very short
                                    // response, so the next call for the same code and year reads
                                    // the file and does not download again.
                                    iWriter.Write(strXMLText);
                                    iWriter.Flush();
                                    iWriter.Close();
                                }
                                iStream.Close();
                            }
                        }
                        // <<< WriteApplicationDataStoreFile:
                    }
                    // Texts of two characters or fewer leave m_CalendarCollection as it was. When
                    // school holidays are off, it is also left unchanged. The collection from an
                    // earlier load can therefore remain.
                    if (strXMLText.Length > 2)
                        m_CalendarCollection = CalendarCollection.Load(strXMLText);
                }
                // Returns true also when school holidays are off. Only an exception, whose message
                // is discarded, gives false.
                bRet = true;
            }
            catch (Exception ex)
            {
                string strError = ex.Message;
            }
            return bRet;
        }




        /// <summary>
        /// Each call adds new lines and removes none, so it has to run on a freshly rebuilt grid.
        /// SetDates calls it only after clearing and filling the grid, once the layout pass is
        /// done.
        /// </summary>
        public void SetLinesH()
        {
            // A line is drawn at the top of every row except the first, so there is no line above
            // the first row. A negative top margin of one third of the thickness moves each line
            // up towards the row boundary. Example: a thickness of 9 gives a shift of 3.
            for (int i = 0; i < LayoutRoot.RowDefinitions.Count-1; i++)
            {

                Line line = new Line();
                line.StrokeThickness = m_dLinesHThickness;
                line.Margin = new Thickness(0, -m_dLinesHThickness / 3, 0, 0);
                line.Stroke = new SolidColorBrush(m_colorLinesH);

                // The length is fixed to the grid width at the moment of the call. The lines are
                // not stretched later if columns change.
                line.X2 = LayoutRoot.ActualWidth;

                LayoutRoot.Children.Add(line);
                // Row i + 1 puts the line on the boundary between row i and row i + 1. Example: a
                // grid of 6 rows gets 5 lines, in rows 1 to 5.
                Grid.SetRow(line, i + 1);
                // Spanning every column makes the line start at the left edge of the grid.
                Grid.SetColumnSpan(line, LayoutRoot.ColumnDefinitions.Count);
            }

        }


        /// <summary>
        /// Stores the relative and absolute column width and resizes the existing columns in place,
        /// without rebuilding the grid or recreating its children.
        /// </summary>
        public void SetColumnWidth(double dValue)
        {

            m_dColumnWidthRel = dValue;

            // The width is given in thousandths of the page width. Example: a page 2000 wide and a
            // value of 40 give a width of 80.
            m_dColumnWidth = (m_dCanvasPageWidth / 1000) * dValue;

            //set all ColumnDefinitions

            for (int i = 0; i < LayoutRoot.ColumnDefinitions.Count; i++)
            {
                if (m_nLayout == 2 && i == 2)
                {
                    // This keeps the notes column of the diagonal layout at a quarter of the
                    // parent width, the same as SetDates builds it.
                    LayoutRoot.ColumnDefinitions[i].Width = new GridLength(m_dParentWidth / 4);
                }
                else
                {
                    LayoutRoot.ColumnDefinitions[i].Width = new GridLength(m_dColumnWidth);
                }
            }
        }




        /// <summary>
        /// Stores the relative and absolute row height and applies it to the title bar and to the
        /// existing rows, without a rebuild. Example: a page 1500 wide and a value of 30 give a
        /// height of 45.
        /// </summary>
        public void SetRowHeight(double dValue)
        {
            m_dRowHeightRel = dValue;

            // Like the column width, this is in thousandths of the page width. The title bar row
            // uses the same height.
            m_dRowHeight = (m_dCanvasPageWidth / 1000) * dValue;


            TitleBar.RowDefinitions[0].Height = new GridLength(m_dRowHeight);


            //set all RowDefinitions
            for (int i = 0; i < LayoutRoot.RowDefinitions.Count; i++)
            {
                double dRowHeight = m_dRowHeight;

                // Keeps the taller first row that SetDates gives layout 0 with notes, so both
                // methods produce the same heights. Example: a height of 80 gives 140.
                if (i == 0 && m_bTextBelowDays && m_nLayout == 0)
                {
                    dRowHeight = dRowHeight + dRowHeight * 3 / 4;
                }

                LayoutRoot.RowDefinitions[i].Height = new GridLength(dRowHeight);
            }
        }


        /// <summary>
        /// Like SetLinesH, it needs a finished layout pass, because each line's length comes from
        /// ActualHeight.
        /// </summary>
        public void SetLinesV()
        {
            // This mirrors SetLinesH for columns: a line at the left edge of every column except
            // the first, moved left by one third of its thickness.
            for (int i = 0; i < LayoutRoot.ColumnDefinitions.Count-1; i++)
            {

                Line lineV = new Line();

                lineV.StrokeThickness = m_dLinesVThickness;
                lineV.Margin = new Thickness(-m_dLinesVThickness / 3, 0, 0, 0);
                lineV.Stroke = new SolidColorBrush(m_colorLinesV);

                lineV.Y2 = LayoutRoot.ActualHeight;

                LayoutRoot.Children.Add(lineV);
                // Column i + 1. Example: 8 columns give 7 lines, and with week numbers the last
                // one separates Sunday from the week-number column.
                Grid.SetColumn(lineV, i + 1);
                Grid.SetRowSpan(lineV, LayoutRoot.RowDefinitions.Count);
            }

        }

        /// <summary>
        /// Moves the control horizontally and stores both the percentage and the absolute value. No
        /// drag limit is applied here.
        /// </summary>
        public void SetPosX(double dValue)
        {

            m_PosXRel = dValue;

            // The position is given in percent of the page width. Example: a page 2000 wide and 10
            // % give Left = 200.
            m_PosX = (m_dCanvasPageWidth / 100) * m_PosXRel;

            this.SetValue(Canvas.LeftProperty, m_PosX);
        }

        /// <summary>
        /// The vertical counterpart of SetPosX, also without checking the drag limits. SetThumbSize
        /// calls it again with m_PosYRel after the bar height changes.
        /// </summary>
        public void SetPosY(double dValue)
        {

            m_PosYRel = dValue;

            // This is in percent of the page height. The height must be set beforehand; if it is
            // 0, the position is always 0.
            m_PosY = m_dCanvasPageHeight / 100 * dValue;

            // Canvas.Top is set to the top of the grab bar, so the calendar below the bar starts
            // exactly at m_PosY. ThumbTopBar_DragStarted adds the bar height back when it reads
            // the position.
            this.SetValue(Canvas.TopProperty, m_PosY - this.GridTopBar.Height);
        }

        /// <summary>
        /// The position at drag start is recorded, so that DragCompleted can tell whether anything
        /// changed.
        /// </summary>
        private void ThumbTopBar_DragStarted(object sender, DragStartedEventArgs e)
        {
            m_bIsDragging = true;

            // The start position is read back from the canvas, so the drag continues from where
            // the control actually is.
            m_PosX = Convert.ToDouble(this.GetValue(Canvas.LeftProperty));
            // The bar height is added back so that m_PosY has the same meaning as in SetPosY.
            m_PosY = Convert.ToDouble(this.GetValue(Canvas.TopProperty)) + this.GridTopBar.Height;

            m_PosX_Temp = m_PosX;
            m_PosY_Temp = m_PosY;
        }

        /// <summary>
        /// Applies each drag step to the stored position and moves the control. The two axes are
        /// checked separately, so one can still move while the other is held at its limit.
        /// </summary>
        private void ThumbTopBar_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double dTestPosX = m_PosX + e.HorizontalChange;

            // A horizontal step that would leave the allowed range is dropped completely, not
            // clamped. A fast drag can therefore stop short of the edge.
            if (dTestPosX >= m_dMinPosX && dTestPosX <= m_dMaxPosX)
            {
                m_PosX = dTestPosX;
                this.SetValue(Canvas.LeftProperty, m_PosX);
            }


            double dTestPosY = m_PosY + e.VerticalChange;

            // At or above the upper limit, only downward moves are accepted. A control that has
            // been placed beyond the limit can still be dragged back, but it cannot be moved
            // further up.
            if (dTestPosY <= m_dMinPosY)
            {
                if (e.VerticalChange > 0)
                {
                    m_PosY = dTestPosY;
                    this.SetValue(Canvas.TopProperty, m_PosY - this.GridTopBar.Height);
                }
            }
            else if (dTestPosY <= m_dMaxPosY)
            {
                // Between the two limits the step is taken. A step past m_dMaxPosY is dropped, as
                // on the horizontal axis.
                m_PosY = dTestPosY;
                this.SetValue(Canvas.TopProperty, m_PosY - this.GridTopBar.Height);
            }
        }

        private void ThumbTopBar_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            m_bIsDragging = false;

            // The change event is raised only if the drag actually moved the control, compared
            // with the position at drag start.
            if (m_PosX_Temp != m_PosX || m_PosY_Temp != m_PosY)
            {

                // The arguments carry no position; the new values are in m_PosX and m_PosY of the
                // sender.
                MyEventDataChanged?.Invoke(this, new MyEventArgs02());

            }
        }


        /// <summary>
        /// Returns the German month name for 1 to 12. Month 0, the initialisation value, and any
        /// other value give an empty string.
        /// </summary>
        private string GetMonthName(int nMonth)
        {
            string monthname = "";

            // German names regardless of the current culture, like the fixed German weekday
            // headers used elsewhere in this control.
            switch (nMonth)
            {
                case (0):
                    monthname = "";

                    break;
                case (1):
                    monthname = "Januar";

                    break;
                case (2):
                    monthname = "Februar";

                    break;
                case (3):
                    monthname = "März";

                    break;
                case (4):
                    monthname = "April";

                    break;
                case (5):
                    monthname = "Mai";

                    break;
                case (6):
                    monthname = "Juni";

                    break;
                case (7):
                    monthname = "Juli";

                    break;
                case (8):
                    monthname = "August";

                    break;
                case (9):
                    monthname = "September";

                    break;
                case (10):
                    monthname = "Oktober";

                    break;
                case (11):
                    monthname = "November";

                    break;
                case (12):
                    monthname = "Dezember";

                    break;

            }
            return monthname;

        }



        /// <summary>
        /// The bar sits above the calendar, so the deletion is announced through the event. The
        /// parent does the actual removal.
        /// </summary>
        private void ButtonDeleteControl_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            e.Handled = true; //sonst wird auch das selektierte Control gelöscht

            // With no handler attached, the click only gets marked as handled.
            MyEventDeleteControl?.Invoke(this, new MyEventArgs02());
        }








    }
}
