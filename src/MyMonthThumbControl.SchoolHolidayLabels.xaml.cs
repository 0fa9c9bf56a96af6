/*
 * Draws one month of a printable calendar as a movable WPF control. SetDates rebuilds the
 * LayoutRoot grid for a year and month in one of three arrangements: weeks by weekdays, days side
 * by side, or days stacked. It marks each day as working, free or school holiday, and fills
 * optional note boxes next to the digits. Public holidays come from hard-coded date tables for
 * three countries; school holidays come from an iCalendar collection that ReloadCalendarCollection
 * reads from isolated storage or downloads and caches. The holiday lookups return a flag and leave
 * their label in the shared field m_strHolidayText, which SetDates reads right after each call, so
 * each call and its read must stay paired. Setters turn relative sizes and positions into page
 * units, and dragging the top-bar thumb moves the control within bounds and raises
 * MyEventDataChanged when it moved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Ical.Net;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;

namespace Designer
{


    public partial class MyMonthThumbControl : UserControl
    {

        #region Felder, Objekte, Kontruktor

        /// <summary>
        /// Page size in page units. SetColumnWidth, SetRowHeight and SetPosX scale their relative
        /// inputs by the width, and SetPosY scales by the height. While either value is still 0,
        /// every size or position derived from it is 0 as well.
        /// </summary>
        public double m_dCanvasPageWidth = 0;
        public double m_dCanvasPageHeight = 0;

        /// <summary>
        /// SetDates overwrites m_nDaysInMonth from the current calendar and records the month and
        /// year last drawn. ReloadCalendarCollection also uses m_nYear to choose which year's
        /// school holidays to load and cache.
        /// </summary>
        public int m_nDaysInMonth = 31;
        public int m_nMonth = 1;
        public int m_nYear = 2018;
        public int m_nZIndex = 0;
        private double m_PosX_Temp = 0;
        private double m_PosY_Temp = 0;

        /// <summary>
        /// SetDates applies these title settings to TitleMonth. m_bShowYear appends the year after
        /// the month name, and Left alignment adds an indent worked out from the day-name font.
        /// </summary>
        public string m_strFontFamilyTitel = "Arial";
        public Color m_colorTitel = Colors.Green;
        public double m_dFontSizeTitel = 54;
        public double m_dFontSizeTitelRel = 54;
        public bool m_bBoldTitel = false;
        public bool m_bShowYear = true;
        public HorizontalAlignment m_TitelAlignment = HorizontalAlignment.Center;

        /// <summary>
        /// When day names are off, SetDates drops the header row in layout 0 and shifts every row
        /// up by one; SetDayNames then returns without adding anything.
        /// </summary>
        public bool m_bShowDayNames = true;
        public string m_strFontFamilyDayNames = "Arial";
        public Color m_colorDayNames = Colors.Green;
        public double m_dFontSizeDayNames = 54;
        public double m_dFontSizeDayNamesRel = 54;
        public bool m_bBoldDayNames = false;

        /// <summary>
        /// Digits use m_colorWorkingDays by default. Saturdays and Sundays switch to
        /// m_colorFreeDays when their flags are set, and so do days that end up classed as public
        /// holidays.
        /// </summary>
        public string m_strFontFamilyWorkingDays = "Arial";
        public Color m_colorWorkingDays = Colors.Blue;
        public Color m_colorFreeDays = Colors.Red;
        public double m_dFontSizeWorkingDays = 60;
        public double m_dFontSizeWorkingDaysRel = 60;
        public bool m_bBoldWorkingDays = false;
        public bool m_bSaturdaysAsFreedays = true;
        public bool m_bSundaysAsFreedays = true;

        /// <summary>
        /// SetDates compares m_strPublicHolidaysStaat by exact string to choose one of three lookup
        /// methods; any other value makes every day a non-holiday. m_strPublicHolidaysCountry is
        /// the region name those methods test. The German method also accepts the value "Alle" in
        /// most of its region lists.
        /// </summary>
        public bool m_bPublicHolidays = false;
        public string m_strPublicHolidaysStaat = "Deutschland";
        public string m_strPublicHolidaysCountry = "";
        public bool m_bcolorBackgroundPublicHolidays = false;
        /// <summary>
        /// Label left by the last holiday lookup that returned true. SetDates copies it into the
        /// day's note box immediately after the call, before the next lookup can overwrite it.
        /// </summary>
        private string m_strHolidayText = "";
        public Color m_colorBackgroundPublicHolidays = Colors.LightPink;

        /// <summary>
        /// ReloadCalendarCollection only loads school holidays when m_bSchoolHolidays is set.
        /// CheckSchoolHolidaysCountryCode turns the state name in m_strSchoolHolidaysCountry into
        /// the subdivision code, which then goes into both the cache file name and the download
        /// query.
        /// </summary>
        public bool m_bSchoolHolidays = false;
        public string m_strSchoolHolidaysCountry = "Sachsen";
        public string m_strSchoolHolidaysCountryCode = "";
        public bool m_bcolorBackgroundSchoolHolidays = false;
        public Color m_colorSchoolHolidays = Colors.Green;
        public Color m_colorBackgroundSchoolHolidays = Colors.LightGreen;
        /// <summary>
        /// Stays null until ReloadCalendarCollection parses some calendar text. While it is null,
        /// IsDaySchoolHoliday reports no school holidays.
        /// </summary>
        private CalendarCollection m_CalendarCollection = null;

        public string m_strFontFamilyWeekNumbers = "Arial";
        /// <summary>
        /// In layout 0, turning on week numbers adds an eighth grid column (index 7) for the week
        /// labels and a "W" header above them.
        /// </summary>
        public bool m_bShowWeekNumbers = true;
        public Color m_colorWeekNumbers = Colors.Gray;
        public double m_dFontSizeWeekNumbers = 54;
        public double m_dFontSizeWeekNumbersRel = 54;
        public bool m_bBoldWeekNumbers = false;

        /// <summary>
        /// Absolute position of the control on the page, where m_PosY is measured below the top
        /// bar. The Rel fields are percentages stored by SetPosX and SetPosY. ThumbTopBar_DragDelta
        /// accepts moves only inside the Min/Max bounds.
        /// </summary>
        public double m_PosX = 100;
        public double m_PosY = 2000;
        public double m_PosXRel = 0;
        public double m_PosYRel = 0;
        public double m_dMaxPosX = 0;
        public double m_dMaxPosY = 2000;
        public double m_dMinPosX = 0;
        public double m_dMinPosY = 122;
        public double m_dFontSizeRel = 0;

        /// <summary>
        /// Cell sizes in page units. The Rel values are per-mille of the page width, as stored by
        /// SetRowHeight and SetColumnWidth, which derive the absolute values from them.
        /// </summary>
        public double m_dRowHeight = 40;
        public double m_dRowHeightRel = 40;
        public double m_dColumnWidth = 40;
        public double m_dColumnWidthRel = 40;
        /// <summary>
        /// The constructor creates all 31 note boxes once, and SetDates reuses them by day index
        /// (day 1 at index 0). Because of this, text a user typed survives every rebuild of the
        /// grid. ArrayDays holds the matching DayData for each index.
        /// </summary>
        private Array ArrayTexts = Array.CreateInstance(typeof(TextBox), 31);
        private Array ArrayDays = Array.CreateInstance(typeof(DayData), 31);
        /// <summary>
        /// m_nLayout 0 is the weeks-by-weekday grid, 1 gives one column per day, and 2 gives one
        /// row per day. Any other value leaves the grid with no row or column definitions. In
        /// layout 2 the note column is sized to a quarter of m_dParentWidth.
        /// </summary>
        public int m_nLayout = 0;
        public double m_dParentWidth = 0;

        /// <summary>
        /// Note boxes add a second row per week in layout 0, a third row in layout 1 or a third
        /// column in layout 2. In layout 0 they also make the first grid row taller.
        /// </summary>
        public bool m_bTextBelowDays = false;
        public double m_dFontSizeTextBelowDays = 90; 
        public double m_dFontSizeTextBelowDaysRel = 90;

        /// <summary>
        /// UpdateActivation reads m_bHasFocus. m_bIsDragging is true from DragStarted until
        /// DragCompleted.
        /// </summary>
        public bool m_bHasFocus = false;
        public bool m_bHadFocus = false;
        public bool m_bIsDragging = false;

        public Color m_colorBorder = Color.FromArgb(255, 240, 248, 255);
        public Color m_colorBackground = Colors.Gray;

        /// <summary>
        /// After each rebuild, SetDates calls SetLinesH and SetLinesV when these flags are set.
        /// Each line's thickness also sets how far it is pulled back over the cell edge.
        /// </summary>
        public bool m_bShowLinesH = false;
        public double m_dLinesHThickness = 10; 
        public Color m_colorLinesH = Color.FromArgb(255, 240, 248, 255);
        public bool m_bShowLinesV = false;
        public double m_dLinesVThickness = 10; 
        public Color m_colorLinesV = Color.FromArgb(255, 240, 248, 255);

        /// <summary>
        /// Holds the classification of one day. SetDates resets and recomputes m_nDayKind on every
        /// rebuild.
        /// </summary>
        public class DayData
        {
            public int m_nNumber;
            public string m_strDay;
            public string m_strMonth;
            public byte m_nDayKind; // 0 = Arbeitstag, 1 = freier Tag (Sams/Sonn-/Feiertag), 2 = Ferientag-Beginn/Ende, 3 = Ferientag ohne Beginn oder Ende
            public byte m_nDayKindCustomer; // 0 = Arbeitstag, 1 = freier Tag (Sams/Sonn-/Feiertag), 2 = Ferientag-Beginn/Ende, 3 = Ferientag ohne Beginn oder Ende

            /// <summary>
            /// Starts m_nDayKindCustomer at 100, the value SetDates treats as "no override". Any
            /// other value replaces the kind that SetDates computes for a public or school holiday.
            /// </summary>
            public DayData(int nNumber, string strDay, string strMonth, byte nDayKind)
            {
                m_nNumber = nNumber;
                m_strDay = strDay;
                m_strMonth = strMonth;
                m_nDayKind = nDayKind;
                m_nDayKindCustomer = 100;
            }
        }

        /// <summary>
        /// Fills both 31-slot arrays once so later rebuilds only reposition and restyle existing
        /// objects. The control starts collapsed, and SetDates does nothing until a caller makes it
        /// visible.
        /// </summary>
        public MyMonthThumbControl()
        {
            InitializeComponent();

            for (int nI = 0; nI < 31; nI++)
            {
                DayData iD = new DayData(nI, "", "", 0);
                ArrayDays.SetValue(iD, nI);
            }
            // SetDates returns at once while the control is collapsed, so it must be made visible
            // before dates are set.
            this.Visibility = Visibility.Collapsed;

            for (int nI = 0; nI < 31; nI++)
            {
                // The boxes wrap text on a transparent background with the scroll bar hidden, so
                // multi-line holiday labels and notes fit inside a day cell.
                TextBox iTextBox = new TextBox();
                ArrayTexts.SetValue(iTextBox, nI);
                iTextBox.TextWrapping = TextWrapping.Wrap;
                iTextBox.Background = new SolidColorBrush(Colors.Transparent);
                iTextBox.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
        }

        /// <summary>
        /// Stores only the page width. The setters that scale relative values by it must be called
        /// after this.
        /// </summary>
        public void SetInitialValues(double dCanvasPageWidth)
        {
            m_dCanvasPageWidth = dCanvasPageWidth;
        }

        /// <summary>
        /// Sizes both top-bar columns and the bar height to dValue. Any exception is shown in a
        /// message box instead of being thrown.
        /// </summary>
        public void SetThumbSize(double dValue)
        {
            try
            {
                GridLength iGridLength = new GridLength(dValue);
                GridTopBar.ColumnDefinitions[0].Width = iGridLength;
                GridTopBar.ColumnDefinitions[1].Width = iGridLength;
                GridTopBar.Height = dValue;
                // Re-applies the stored relative Y so that Canvas.Top becomes m_PosY minus the new
                // bar height, which keeps the calendar grid fixed on the page while the bar grows
                // or shrinks. For example, m_PosY 500 with a bar of 30 gives a top of 470.
                this.SetPosY(m_PosYRel);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ausnahme bei SetThumbSize:\n" + ex.Message);
            }
        }

        /// <summary>
        /// MyEventDeleteControl is raised by the delete button, and MyEventDataChanged is raised
        /// after a drag that changed the position.
        /// </summary>
        public event EventHandler<MyEventArgs02> MyEventDeleteControl;
        public event EventHandler<MyEventArgs02> MyEventDataChanged;

        /// <summary>
        /// Carries no data; handlers identify the control through the sender argument.
        /// </summary>
        public class MyEventArgs02 : EventArgs
        {
            public MyEventArgs02()
            {
            }
        }

        #endregion


        #region Methoden

        /// <summary>
        /// A focused control shows its top bar at full opacity with a move cursor. Without focus
        /// the bar gets opacity 0 and the cursor is cleared.
        /// </summary>
        public void UpdateActivation()
        {
            double dOpacity = 0;
            if (this.m_bHasFocus == true)
                dOpacity = 1;
            this.GridTopBar.Opacity = dOpacity;
            if (this.m_bHasFocus == true)
                this.ThumbTopBar.Cursor = Cursors.SizeAll;
            else
                this.ThumbTopBar.Cursor = null;
        }

        /// <summary>
        /// Rebuilds the whole month. It styles the title, recreates the grid definitions, and
        /// places a border, a digit and, optionally, a note box for each day. It then classifies
        /// each day via the holiday lookups and finally adds day names and grid lines. Every call
        /// starts from a cleared LayoutRoot, so calling it repeatedly does not stack elements.
        /// </summary>
        public void SetDates(int nYear, int nMonth)
        {
            // Months below 1 are ignored. A month above 12 makes the DateTime constructor throw
            // inside the try, which ends in the message box at the end of the method.
            if (nMonth < 1)
                return;
            // This early return runs before m_nMonth and m_nYear are updated, so a collapsed
            // control keeps its previous month.
            if (this.Visibility.Equals(Visibility.Collapsed))
                return;
            try
            {
                m_nMonth = nMonth;
                m_nYear = nYear;

                if (m_bShowYear == true)
                    TitleMonth.Text = GetMonthName(nMonth) + " " + nYear.ToString();
                else
                    TitleMonth.Text = GetMonthName(nMonth);
                TitleMonth.FontSize = m_dFontSizeTitel;
                TitleMonth.FontWeight = m_bBoldTitel ? FontWeights.Bold : FontWeights.Normal;
                TitleMonth.FontFamily = new FontFamily(m_strFontFamilyTitel);
                TitleMonth.Foreground = new SolidColorBrush(m_colorTitel);
                TitleMonth.HorizontalAlignment = m_TitelAlignment;
                // Left alignment indents the title by half a column minus half the width of "Mo"
                // in the day-name font, so it lines up with the centered first day name. For
                // example, a column of 80 and a text width of 40 give a margin of 20.
                if (this.m_TitelAlignment.Equals(HorizontalAlignment.Left))
                {
                    FontFamily iFontFamily = new FontFamily(m_strFontFamilyDayNames);
                    FormattedText iFormattedText = new FormattedText("Mo", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(iFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), m_dFontSizeDayNames, Brushes.Black);
                    double dTextMargin = m_dColumnWidth / 2 - iFormattedText.Width / 2;
                    TitleMonth.Margin = new Thickness(dTextMargin, 0, 0, 0);
                }
                else
                {
                    TitleMonth.Margin = new Thickness(0);
                }

                // Clearing the children removes the old borders, digits, labels, lines and note
                // boxes. Clearing the definitions lets the row and column counts change with the
                // month and layout.
                LayoutRoot.Children.Clear();
                LayoutRoot.ColumnDefinitions.Clear();
                LayoutRoot.RowDefinitions.Clear();
                DateTime iDateTime;
                iDateTime = new DateTime(nYear, nMonth, 1);
                System.Globalization.Calendar iCalendar = DateTimeFormatInfo.CurrentInfo.Calendar;
                // The FirstDay rule counts weeks from January 1, so week numbers only rise within
                // a year and never wrap inside a month. Example with a Gregorian calendar: March
                // 2018 runs from week 9 (March 1) to week 13 (March 31).
                int nWeek1 = iCalendar.GetWeekOfYear(iDateTime, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                m_nDaysInMonth = iCalendar.GetDaysInMonth(nYear, nMonth);
                DateTime iDateTimeEnd;
                iDateTimeEnd = new DateTime(nYear, nMonth, m_nDaysInMonth);
                int nWeek2 = iCalendar.GetWeekOfYear(iDateTimeEnd, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                int nColumns = 0;
                int nRows = 0;
                // Layout 0 needs one row per week spanned plus one header row. Doubling the week
                // rows leaves room for the notes. For March 2018 that is 5 weeks, so 6 rows, or 11
                // rows with notes; without day names each total drops by one. Layouts 1 and 2 use
                // one cell per day.
                switch (m_nLayout)
                {
                    case 0: // >>> ORIGINAL:
                        nColumns = m_bShowWeekNumbers ? 8 : 7;
                        if (m_bTextBelowDays == true)
                        {
                            nRows = (nWeek2 - nWeek1 + 1) * 2 + 1;
                            if (m_bShowDayNames == false)
                                nRows--;
                        }
                        else
                        {
                            nRows = (nWeek2 - nWeek1 + 1) + 1;
                            if (m_bShowDayNames == false)
                                nRows--;
                        }
                        break;
                    case 1: // Kalenderwoche / Tage  horizontal
                        nColumns = m_nDaysInMonth;
                        if (m_bTextBelowDays == true)
                            nRows = 3;
                        else
                            nRows = 2;
                        break;
                    case 2: // Tage / Kalenderwoche   vertikal
                        nRows = m_nDaysInMonth;
                        if (m_bTextBelowDays == true)
                            nColumns = 3;
                        else
                            nColumns = 2;
                        break;
                }

                for (int nI = 0; nI < nColumns; nI++)
                {
                    ColumnDefinition iCD;
                    iCD = new ColumnDefinition();

                    // In layout 2 the third column holds the notes, so it takes a quarter of
                    // m_dParentWidth instead of the day column width.
                    if (2 == m_nLayout && 2 == nI)
                        iCD.Width = new GridLength(m_dParentWidth / 4);
                    else
                        iCD.Width = new GridLength(m_dColumnWidth);

                    LayoutRoot.ColumnDefinitions.Add(iCD);
                }
                for (int nI = 0; nI < nRows; nI++)
                {
                    double dRowHeight = m_dRowHeight;
                    RowDefinition iRD;
                    iRD = new RowDefinition();

                    // With notes in layout 0, the first row is made 1.75 times as tall; for
                    // example, a row height of 40 becomes 70. SetRowHeight repeats this same rule.
                    if (nI == 0 && m_bTextBelowDays == true && m_nLayout == 0)
                    {
                        dRowHeight = dRowHeight + (dRowHeight * 3) / 4;
                    }
                    iRD.Height = new GridLength(dRowHeight);

                    LayoutRoot.RowDefinitions.Add(iRD);
                }
                // Holds the last week that received a week-number label, so each week row gets
                // exactly one label, at its first day.
                int nWeek3 = 0;
                for (int nDay = 1; nDay <= m_nDaysInMonth; nDay++)
                {
                    // DayData objects are reused between months, so the kind is reset to working
                    // day here before weekend and holiday rules raise it.
                    DayData iDayData = (DayData)ArrayDays.GetValue(nDay - 1);
                    iDateTime = new DateTime(nYear, nMonth, nDay);
                    iDayData.m_nDayKind = 0; // Arbeitstag
                    TextBlock iTextBlock = new TextBlock();
                    iTextBlock.FontSize = m_dFontSizeWorkingDays;
                    iTextBlock.FontWeight = m_bBoldWorkingDays ? FontWeights.Bold : FontWeights.Normal;
                    iTextBlock.FontFamily = new FontFamily(m_strFontFamilyWorkingDays);
                    iTextBlock.Foreground = new SolidColorBrush(m_colorWorkingDays);
                    iTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    iTextBlock.VerticalAlignment = VerticalAlignment.Center;
                    // Weeks start on Monday: Monday goes in column 0 and Sunday in column 6. Only
                    // layout 0 uses this column.
                    int nColumn = 0;
                    switch (iDateTime.DayOfWeek)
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
                            if (this.m_bSaturdaysAsFreedays == true)
                            {
                                iDayData.m_nDayKind = 1; // freier Tag
                                iTextBlock.Foreground = new SolidColorBrush(m_colorFreeDays);
                            }
                            break;
                        case DayOfWeek.Sunday:
                            nColumn = 6;
                            if (this.m_bSundaysAsFreedays == true)
                            {
                                iDayData.m_nDayKind = 1; // freier Tag
                                iTextBlock.Foreground = new SolidColorBrush(m_colorFreeDays);
                            }
                            break;
                    }
                    // nRow counts weeks from the month's first week, starting at 1. For March
                    // 2018, March 31 falls in week 13, giving 13 - 9 + 1 = 5.
                    int nWeek = iCalendar.GetWeekOfYear(iDateTime, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                    int nRow = (nWeek - nWeek1 + 1);
                    iTextBlock.Text = nDay.ToString();
                    // Digits are padded to two characters, so day 5 shows as "05".
                    if (nDay < 10)
                    {
                        iTextBlock.Text = "0" + nDay.ToString();
                    }
                    // The border is added before the digit so the digit is drawn on top of any
                    // background color. The margin of -1 lets neighbouring backgrounds overlap
                    // rather than leave a seam.
                    Border iBorder = new Border();
                    iBorder.Background = new SolidColorBrush(Colors.Transparent);
                    iBorder.Margin = new Thickness(-1);
                    LayoutRoot.Children.Add(iBorder);
                    LayoutRoot.Children.Add(iTextBlock);

                    // Because this box is reused, it still holds whatever it showed last time. The
                    // following chain clears it only when its text exactly matches a label that
                    // the three public-holiday methods or the school-holiday lookup produce, in
                    // one-line or multi-line form. User notes are kept, and stale generated labels
                    // disappear before this month's lookups write new ones.
                    TextBox iTextBox = (TextBox)ArrayTexts.GetValue(nDay - 1);
                    // The box joins the grid only when notes are on. Because Children.Clear above
                    // detached it from its previous parent, it can be added again here.
                    if (this.m_bTextBelowDays == true)
                    {
                        // In layout 2 the box fills the wide note column and is centered
                        // vertically. Otherwise it takes one column width and sticks to the top of
                        // the note row.
                        if (2 == m_nLayout)
                        {
                            iTextBox.Width = m_dParentWidth / 4;
                            iTextBox.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        }
                        else
                        {
                            iTextBox.Width = m_dColumnWidth;
                            iTextBox.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                        }
                        iTextBox.BorderThickness = new Thickness(0);
                        iTextBox.BorderBrush = new SolidColorBrush(Colors.Orange);
                        iTextBox.FontSize = m_dFontSizeTextBelowDays;
                        iTextBox.Foreground = new SolidColorBrush(m_colorWorkingDays);
                        // The note's text color follows the same weekend rule as the digit, so
                        // notes on free Saturdays and Sundays use the free-day color.
                        switch (iDateTime.DayOfWeek)
                        {
                            case DayOfWeek.Sunday:
                                if (this.m_bSundaysAsFreedays == true)
                                    iTextBox.Foreground = new SolidColorBrush(m_colorFreeDays);
                                break;
                            case DayOfWeek.Saturday:
                                if (this.m_bSaturdaysAsFreedays == true)
                                    iTextBox.Foreground = new SolidColorBrush(m_colorFreeDays);
                                break;
                        }
                        if (2 == m_nLayout)
                        {
                            iTextBox.TextAlignment = TextAlignment.Left;
                        }
                        else
                        {
                            iTextBox.TextAlignment = TextAlignment.Center;
                        }
                        LayoutRoot.Children.Add(iTextBox);
                    }

                    // >>> Neuen Text an alten anhängen:
                    if (iTextBox.Text.Equals("Neujahr"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Hl. Drei Könige"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Karfreitag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Ostermontag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Maifeiertag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Chr. Himmelfahrt"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Pfingstsonntag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Pfingstmontag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Fronleichnam"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Mariä Himmelfahrt"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Weltkindertag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Tag der dt. Einheit"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Reformationstag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Allerheiligen"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Buß-u.Bettag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Weihnachten"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Berchtolds\ntag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Berchtoldstag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Tag\nder\nArbeit"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Tag der Arbeit"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Auf\nfahrt"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Auffahrt"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Bundes\nfeier"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Bundesfeier"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Stephans\ntag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Stephanstag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Mariä\nEmpfängnis"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Mariä Empfängnis"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("St.\nJosef"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("St.Josef"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Staats\nfeiertag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Staatsfeiertag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("St.\nFlorian"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("St.Florian"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("St.\nRupert"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("St.Rupert"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Kärntner\nVolksabstimmung"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("National\nfeiertag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Nationalfeiertag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("St.\nMartin"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("St.Martin"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("St.\nLeopold"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("St.Leopold"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Stefani\ntag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Stefanitag"))
                        iTextBox.Text = "";
                    // mehrzeilig:
                    else if (iTextBox.Text.Equals("Neu\njahr"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Hl.\nDrei\nKönige"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Kar\nfrei\ntag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Oster\nmontag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Mai\nfeier\ntag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Chr.\nHimmel\nfahrt"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Pfingst\nsonntag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Pfingst\nmontag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Fron\nleich\nnam"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Mariä\nHimmel\nfahrt"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Welt\nkinder\ntag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Tag\nder dt.\nEinheit"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Refor\nmations\ntag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Aller\nheiligen"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Buß-u.\nBettag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Weih\nnachten"))
                        iTextBox.Text = "";

                    else if (iTextBox.Text.Equals("Winterferien"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Fastnachtsferien"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Frühjahrsferien"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Osterferien"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Pfingstferien"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Sommerferien"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Herbstferien"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Weihnachtsferien"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Ostersonntag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Oster\nsonntag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Frauentag"))
                        iTextBox.Text = "";
                    else if (iTextBox.Text.Equals("Frauen\ntag"))
                        iTextBox.Text = "";
                    else if (IsSchoolHolidayStartEndLabel(iTextBox.Text))
                        iTextBox.Text = "";

                    // A matching lookup sets the day to free (kind 1). The method also sets
                    // m_strHolidayText as a side effect, and the branch below copies it into the
                    // note box.
                    if (this.m_bPublicHolidays == true)
                    {
                        bool bRet = false;
                        // The country names are compared exactly; for example, a value with a
                        // trailing space matches none of the three branches.
                        if (m_strPublicHolidaysStaat.Equals("Deutschland"))
                        {
                            bRet = IsDayPublicHolidayDeutschland(nYear, nMonth, nDay);
                        }
                        else if (m_strPublicHolidaysStaat.Equals("Schweiz"))
                        {
                            bRet = IsDayPublicHolidaySchweiz(nYear, nMonth, nDay);
                        }
                        else if (m_strPublicHolidaysStaat.Equals("Österreich"))
                        {
                            bRet = IsDayPublicHolidayAu(nYear, nMonth, nDay);
                        }
                        if (bRet == true)
                        {
                            iDayData.m_nDayKind = 1; // freier Tag
                            // A customer override other than 100 replaces the computed kind.
                            // Holiday styling is applied only if the resulting kind is still 1.
                            if (iDayData.m_nDayKindCustomer != 100)
                            {
                                if (iDayData.m_nDayKind.Equals(iDayData.m_nDayKindCustomer) == false)
                                    iDayData.m_nDayKind = iDayData.m_nDayKindCustomer;
                            }
                            if (iDayData.m_nDayKind.Equals((byte)1))
                            {
                                iTextBlock.Foreground = new SolidColorBrush(m_colorFreeDays);
                                iTextBox.Text = m_strHolidayText;
                                iTextBox.Foreground = new SolidColorBrush(m_colorFreeDays);
                                if (this.m_bcolorBackgroundPublicHolidays == true)
                                    iBorder.Background = new SolidColorBrush(m_colorBackgroundPublicHolidays);
                            }
                        }
                    }

                    // This check runs after the public holiday check on purpose: a day already at
                    // kind 1, whether a public holiday or a free weekend day, keeps its free-day
                    // styling and never gets the school holiday look.
                    if (this.m_bSchoolHolidays == true)
                    {
                        bool bRet = false;
                        bRet = IsDaySchoolHoliday(nYear, nMonth, nDay);
                        if (bRet == true)
                        {
                            // School holiday styling therefore lands only on days that are still
                            // kind 0, such as weekdays, or weekends that are not treated as free.
                            if (iDayData.m_nDayKind.Equals((byte)1) == false) // wenn public holiday, dann diese Formatierung behalten
                            {
                                iDayData.m_nDayKind = 3; // Ferientag
                                if (iDayData.m_nDayKindCustomer != 100)
                                {
                                    if (iDayData.m_nDayKind.Equals(iDayData.m_nDayKindCustomer) == false)
                                        iDayData.m_nDayKind = iDayData.m_nDayKindCustomer;
                                }
                                if (iDayData.m_nDayKind.Equals((byte)3))
                                {
                                    iTextBlock.Foreground = new SolidColorBrush(m_colorSchoolHolidays);
                                    if (this.m_bcolorBackgroundSchoolHolidays == true)
                                        iBorder.Background = new SolidColorBrush(m_colorBackgroundSchoolHolidays);
                                    // The label depends on the day's position in the event:
                                    // "Beginn …" on the first day, "Ende …" on the last, and empty
                                    // on days in between, as set by IsDaySchoolHoliday.
                                    iTextBox.Text = m_strHolidayText;
                                    iTextBox.Foreground = new SolidColorBrush(m_colorSchoolHolidays);
                                }
                            }
                        }
                    }

                    // Layout 0 places items by weekday column and week row. The row formulas move
                    // by one depending on whether the day-name header row exists.
                    if (m_nLayout == 0)
                    {
                        if (this.m_bTextBelowDays == true)
                        {
                            Grid.SetColumn(iTextBox, nColumn);
                            // Trace for March 1, 2018 (nRow 1) with notes: with day names the
                            // digit goes to row 1 and the note to row 2; without day names, to
                            // rows 0 and 1.
                            if (this.m_bShowDayNames == true)
                                Grid.SetRow(iTextBox, nRow * 2);
                            else
                                Grid.SetRow(iTextBox, nRow * 2 - 1);
                        }
                        Grid.SetColumn(iBorder, nColumn);
                        Grid.SetColumn(iTextBlock, nColumn);
                        if (this.m_bTextBelowDays == true)
                        {
                            if (this.m_bShowDayNames == true)
                            {
                                Grid.SetRow(iBorder, nRow * 2 - 1);
                                Grid.SetRow(iTextBlock, nRow * 2 - 1);
                            }
                            else
                            {
                                Grid.SetRow(iBorder, nRow * 2 - 2);
                                Grid.SetRow(iTextBlock, nRow * 2 - 2);
                            }
                        }
                        else
                        {
                            if (this.m_bShowDayNames == true)
                            {
                                Grid.SetRow(iBorder, nRow);
                                Grid.SetRow(iTextBlock, nRow);
                            }
                            else
                            {
                                Grid.SetRow(iBorder, nRow - 1);
                                Grid.SetRow(iTextBlock, nRow - 1);
                            }
                        }
                        // The check on nWeek3 sits outside the show flag, but nWeek3 only advances
                        // when labels are shown. That is harmless because the whole branch is
                        // skipped when they are off.
                        if (nWeek != nWeek3)
                        {
                            if (this.m_bShowWeekNumbers == true)
                            {
                                nWeek3 = nWeek;
                                // The label uses the FirstFourDayWeek rule, while row grouping
                                // uses FirstDay. The displayed number can therefore differ from
                                // the grouping week; for example, Friday January 1, 2021 is
                                // grouped as week 1 but labelled 53.
                                nWeek = iCalendar.GetWeekOfYear(iDateTime, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                                TextBlock iTextBlock2 = new TextBlock();
                                iTextBlock2.Text = nWeek.ToString();
                                if (nWeek < 10)
                                {
                                    iTextBlock2.Text = "0" + nWeek.ToString();
                                }
                                iTextBlock2.FontSize = m_dFontSizeWeekNumbers;
                                iTextBlock2.FontWeight = m_bBoldWeekNumbers ? FontWeights.Bold : FontWeights.Normal;
                                iTextBlock2.FontFamily = new FontFamily(m_strFontFamilyWeekNumbers);
                                iTextBlock2.Foreground = new SolidColorBrush(m_colorWeekNumbers);
                                iTextBlock2.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                iTextBlock2.VerticalAlignment = VerticalAlignment.Center;
                                LayoutRoot.Children.Add(iTextBlock2);
                                // Column 7 exists only when m_bShowWeekNumbers added the eighth
                                // column, which is the same condition that guards this code.
                                Grid.SetColumn(iTextBlock2, 7);
                                if (this.m_bTextBelowDays == true)
                                {
                                    if (this.m_bShowDayNames == true)
                                        Grid.SetRow(iTextBlock2, nRow * 2 - 1);
                                    else
                                        Grid.SetRow(iTextBlock2, nRow * 2 - 2);
                                }
                                else
                                {
                                    if (this.m_bShowDayNames == true)
                                        Grid.SetRow(iTextBlock2, nRow);
                                    else
                                        Grid.SetRow(iTextBlock2, nRow - 1);
                                }
                            }
                        }
                    }
                    else if (1 == m_nLayout)
                    {
                        // Layout 1 puts day names in row 0, digits in row 1 and notes in row 2,
                        // with one column per day (day 1 in column 0).
                        int nR = 1;
                        Grid.SetColumn(iTextBlock, nDay - 1);
                        Grid.SetRow(iTextBlock, nR);
                        Grid.SetColumn(iBorder, nDay - 1);
                        Grid.SetRow(iBorder, nR);
                        if (this.m_bTextBelowDays == true)
                        {
                            Grid.SetColumn(iTextBox, nDay - 1);
                            Grid.SetRow(iTextBox, 2);
                        }
                    }
                    else if (2 == m_nLayout)
                    {
                        // Layout 2 mirrors layout 1 with rows and columns swapped: day names in
                        // column 0, digits in column 1 and notes in column 2.
                        int nC = 1;
                        Grid.SetColumn(iTextBlock, nC);
                        Grid.SetRow(iTextBlock, nDay - 1);
                        Grid.SetColumn(iBorder, nC);
                        Grid.SetRow(iBorder, nDay - 1);
                        if (this.m_bTextBelowDays == true)
                        {
                            Grid.SetColumn(iTextBox, 2);
                            Grid.SetRow(iTextBox, nDay - 1);
                        }
                    }
                }

                // Day names must be added after the grid is rebuilt, because SetDayNames only adds
                // children. UpdateLayout must run before the lines, since SetLinesH and SetLinesV
                // size each line from the grid's ActualWidth and ActualHeight.
                SetDayNames(nYear, nMonth);
                this.UpdateLayout();
                if (this.m_bShowLinesH == true)
                    this.SetLinesH();

                if (this.m_bShowLinesV == true)
                    this.SetLinesV();
            }
            catch (Exception ex)
            {
                // Any failure in the rebuild, such as an invalid month, is reported in a message
                // box, and the grid may be left partly built.
                MessageBox.Show("SetDates:  " + ex.Message);
            }
        }

        /// <summary>
        /// Adds header texts to a grid that SetDates has just rebuilt. Calling it on its own would
        /// add a second set of names on top of the existing ones.
        /// </summary>
        public void SetDayNames(int nYear, int nMonth)
        {
            // Returning here also skips the "W" header for the week-number column.
            if (this.m_bShowDayNames == false)
                return;
            int iCount = 0;

            System.Globalization.Calendar iCalendar = DateTimeFormatInfo.CurrentInfo.Calendar;
            DateTime iDateTime;
            iDateTime = new DateTime(nYear, nMonth, 1);
            int nWeek1 = iCalendar.GetWeekOfYear(iDateTime, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
            int nDaysInMonth = iCalendar.GetDaysInMonth(nYear, nMonth);
            switch (m_nLayout)
            {
                case 0:
                    // Layout 0 needs seven fixed weekday names. Layouts 1 and 2 need one name per
                    // date, so the count is the number of days in the month.
                    iCount = 7;
                    break;
                case 1:
                case 2:
                    iCount = nDaysInMonth;
                    break;
            }

            for (int nI = 1; nI <= iCount; nI++)
            {
                TextBlock iTextBlock = new TextBlock();
                iTextBlock.FontSize = m_dFontSizeDayNames;
                iTextBlock.FontWeight = m_bBoldDayNames ? FontWeights.Bold : FontWeights.Normal;
                iTextBlock.FontFamily = new FontFamily(m_strFontFamilyDayNames);
                iTextBlock.Foreground = new SolidColorBrush(m_colorDayNames);
                iTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                // In layout 0 with notes, the first row is taller, so the names sit at the top of
                // it rather than in the middle.
                if (this.m_bTextBelowDays == true && m_nLayout == 0)
                    iTextBlock.VerticalAlignment = VerticalAlignment.Top;
                else
                    iTextBlock.VerticalAlignment = VerticalAlignment.Center;
                // Names 1 to 7 map to columns 0 to 6 (Monday to Sunday), matching the column
                // mapping that SetDates uses for the digits.
                if (m_nLayout == 0)
                {
                    switch (nI)
                    {
                        case 1:
                            iTextBlock.Text = "Mo";
                            break;
                        case 2:
                            iTextBlock.Text = "Di";
                            break;
                        case 3:
                            iTextBlock.Text = "Mi";
                            break;
                        case 4:
                            iTextBlock.Text = "Do";
                            break;
                        case 5:
                            iTextBlock.Text = "Fr";
                            break;
                        case 6:
                            iTextBlock.Text = "Sa";
                            if (this.m_bSaturdaysAsFreedays == true)
                                iTextBlock.Foreground = new SolidColorBrush(m_colorFreeDays);
                            break;
                        case 7:
                            iTextBlock.Text = "So";
                            if (this.m_bSundaysAsFreedays == true)
                                iTextBlock.Foreground = new SolidColorBrush(m_colorFreeDays);
                            break;
                    }
                    LayoutRoot.Children.Add(iTextBlock);
                    Grid.SetColumn(iTextBlock, nI - 1);
                    Grid.SetRow(iTextBlock, 0);
                }
                else if (1 == m_nLayout)
                {
                    // Each date's short German weekday name comes from the de-DE culture, with any
                    // dot removed, no matter what the current UI culture is. Weekend names follow
                    // the free-day color flags.
                    DateTime iDT = new DateTime(nYear, nMonth, nI);
                    iTextBlock.Text = iDT.ToString("ddd", new CultureInfo("de-DE"));
                    iTextBlock.Text = iTextBlock.Text.Replace(".", "");
                    switch (iDT.DayOfWeek)
                    {
                        case DayOfWeek.Sunday:
                            if (this.m_bSundaysAsFreedays == true)
                                iTextBlock.Foreground = new SolidColorBrush(m_colorFreeDays);
                            break;
                        case DayOfWeek.Saturday:
                            if (this.m_bSaturdaysAsFreedays == true)
                                iTextBlock.Foreground = new SolidColorBrush(m_colorFreeDays);
                            break;
                    }
                    LayoutRoot.Children.Add(iTextBlock);
                    Grid.SetColumn(iTextBlock, nI - 1);
                    Grid.SetRow(iTextBlock, 0);
                }
                else if (2 == m_nLayout)
                {
                    // Layout 2 uses the same naming as layout 1, placed down column 0 with one row
                    // per date.
                    DateTime iDT = new DateTime(nYear, nMonth, nI);
                    iTextBlock.Text = iDT.ToString("ddd", new CultureInfo("de-DE"));
                    iTextBlock.Text = iTextBlock.Text.Replace(".", "");
                    switch (iDT.DayOfWeek)
                    {
                        case DayOfWeek.Sunday:
                            if (this.m_bSundaysAsFreedays == true)
                                iTextBlock.Foreground = new SolidColorBrush(m_colorFreeDays);
                            break;
                        case DayOfWeek.Saturday:
                            if (this.m_bSaturdaysAsFreedays == true)
                                iTextBlock.Foreground = new SolidColorBrush(m_colorFreeDays);
                            break;
                    }
                    LayoutRoot.Children.Add(iTextBlock);
                    Grid.SetColumn(iTextBlock, 0);
                    Grid.SetRow(iTextBlock, nI - 1);
                }
            }
            // The "W" header goes above the week-number column, so it is added only in layout 0
            // with week numbers shown.
            if (this.m_nLayout == 0)
            {
                if (this.m_bShowWeekNumbers == true)
                {
                    TextBlock iTextBlock = new TextBlock();
                    iTextBlock.Text = "W";
                    iTextBlock.FontSize = m_dFontSizeWeekNumbers;
                    iTextBlock.FontWeight = m_bBoldWeekNumbers ? FontWeights.Bold : FontWeights.Normal;
                    iTextBlock.FontFamily = new FontFamily(m_strFontFamilyWeekNumbers);
                    iTextBlock.Foreground = new SolidColorBrush(m_colorWeekNumbers);
                    iTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    if (this.m_bTextBelowDays == true)
                        iTextBlock.VerticalAlignment = VerticalAlignment.Top;
                    else
                        iTextBlock.VerticalAlignment = VerticalAlignment.Center;
                    LayoutRoot.Children.Add(iTextBlock);
                    Grid.SetColumn(iTextBlock, 7);
                    Grid.SetRow(iTextBlock, 0);
                }
            }

        }

        /// <summary>
        /// Checks a German date against fixed-date rules and per-year tables. On a match it sets
        /// m_strHolidayText to the label and returns true. Dates that move from year to year match
        /// only in the years listed. Some holidays apply only if m_strPublicHolidaysCountry names a
        /// listed state, or "Alle" for most of them. The method is built from several separate
        /// if-chains, so a date that fails its region test inside one chain still reaches the
        /// chains after it.
        /// </summary>
        public bool IsDayPublicHolidayDeutschland(int nYear, int nMonth, int nDay)
        {
            // Feiertage Deutschland  >>>
            if (nMonth.Equals(1) && nDay.Equals(1))
            {
                // Layout 1 has narrow day columns, so every lookup stores a variant with line
                // breaks there and the single-line label otherwise.
                if (1 == m_nLayout)
                    m_strHolidayText = "Neu\njahr";
                else
                    m_strHolidayText = "Neujahr";
                return true;
            }
            else if (nMonth.Equals(1) && nDay.Equals(6))
            {
                // These region lists compare exact state names. A region that is not listed makes
                // the branch fall through without returning, and the next separate chain is
                // tested.
                if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Baden-Württemberg") || m_strPublicHolidaysCountry.Equals("Bayern") || m_strPublicHolidaysCountry.Equals("Sachsen-Anhalt"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Hl.\nDrei\nKönige";
                    else
                        m_strHolidayText = "Hl. Drei Könige";
                    return true;
                }
            }
            else if (nMonth.Equals(3) && nDay.Equals(8))
            {
                if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Berlin") || m_strPublicHolidaysCountry.Equals("Mecklenburg-Vorpommern"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Frauen\ntag";
                    else
                        m_strHolidayText = "Frauentag";
                    return true;
                }
            }
            // Starts a new chain for holidays tied to per-year date tables. Each table holds
            // explicit year, month and day triples, so any year not written in the table never
            // matches.
            if ((nYear.Equals(2013) && nMonth.Equals(3) &&
                nDay.Equals(29)) ||
            (nYear.Equals(2014) && nMonth.Equals(4) &&
                nDay.Equals(18)) ||
           (nYear.Equals(2015) && nMonth.Equals(4) &&
                nDay.Equals(3)) ||
            (nYear.Equals(2016) && nMonth.Equals(3) &&
                nDay.Equals(25)) ||
            (nYear.Equals(2017) && nMonth.Equals(4) &&
                nDay.Equals(14)) ||
            (nYear.Equals(2018) && nMonth.Equals(3) &&
                nDay.Equals(30)) ||
            (nYear.Equals(2019) && nMonth.Equals(4) &&
                nDay.Equals(19)) ||
            (nYear.Equals(2020) && nMonth.Equals(4) &&
                nDay.Equals(10)) ||
            (nYear.Equals(2021) && nMonth.Equals(4) &&
                nDay.Equals(2)) ||
            (nYear.Equals(2022) && nMonth.Equals(4) &&
                nDay.Equals(15)) ||
            (nYear.Equals(2023) && nMonth.Equals(4) &&
                nDay.Equals(7)) ||
            (nYear.Equals(2024) && nMonth.Equals(3) &&
                nDay.Equals(29)) ||
            (nYear.Equals(2025) && nMonth.Equals(4) &&
                nDay.Equals(18)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Kar\nfrei\ntag";
                else
                    m_strHolidayText = "Karfreitag";
                return true;
            }
            else if ((nYear.Equals(2019) && nMonth.Equals(4) &&
                nDay.Equals(21)) ||
            (nYear.Equals(2020) && nMonth.Equals(4) &&
                nDay.Equals(12)) ||
            (nYear.Equals(2021) && nMonth.Equals(4) &&
                nDay.Equals(4)) ||
            (nYear.Equals(2022) && nMonth.Equals(4) &&
                nDay.Equals(17)) ||
            (nYear.Equals(2023) && nMonth.Equals(4) &&
                nDay.Equals(9)) ||
            (nYear.Equals(2024) && nMonth.Equals(3) &&
                nDay.Equals(31)) ||
            (nYear.Equals(2025) && nMonth.Equals(4) &&
                nDay.Equals(20)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Oster\nsonntag";
                else
                    m_strHolidayText = "Ostersonntag";
                return true;
            }
            else if ((nYear.Equals(2013) && nMonth.Equals(4) &&
                nDay.Equals(1)) ||
            (nYear.Equals(2014) && nMonth.Equals(4) &&
                nDay.Equals(21)) ||
            (nYear.Equals(2015) && nMonth.Equals(4) &&
                nDay.Equals(6)) ||
            (nYear.Equals(2016) && nMonth.Equals(3) &&
                nDay.Equals(28)) ||
            (nYear.Equals(2017) && nMonth.Equals(4) &&
                nDay.Equals(17)) ||
            (nYear.Equals(2018) && nMonth.Equals(4) &&
                nDay.Equals(2)) ||
            (nYear.Equals(2019) && nMonth.Equals(4) &&
                nDay.Equals(22)) ||
            (nYear.Equals(2020) && nMonth.Equals(4) &&
                nDay.Equals(13)) ||
            (nYear.Equals(2021) && nMonth.Equals(4) &&
                nDay.Equals(5)) ||
            (nYear.Equals(2022) && nMonth.Equals(4) &&
                nDay.Equals(18)) ||
            (nYear.Equals(2023) && nMonth.Equals(4) &&
                nDay.Equals(10)) ||
            (nYear.Equals(2024) && nMonth.Equals(4) &&
                nDay.Equals(1)) ||
            (nYear.Equals(2025) && nMonth.Equals(4) &&
                nDay.Equals(21)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Oster\nmontag";
                else
                    m_strHolidayText = "Ostermontag";
                return true;
            }
            else if (nMonth.Equals(5) && nDay.Equals(1))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Mai\nfeier\ntag";
                else
                    m_strHolidayText = "Maifeiertag";
                return true;
            }
            else if ((nYear.Equals(2013) && nMonth.Equals(5) &&
                nDay.Equals(9)) ||
            (nYear.Equals(2014) && nMonth.Equals(5) &&
                nDay.Equals(29)) ||
            (nYear.Equals(2015) && nMonth.Equals(5) &&
                nDay.Equals(14)) ||
            (nYear.Equals(2016) && nMonth.Equals(5) &&
                nDay.Equals(5)) ||
            (nYear.Equals(2017) && nMonth.Equals(5) &&
                nDay.Equals(25)) ||
            (nYear.Equals(2018) && nMonth.Equals(5) &&
                nDay.Equals(10)) ||
            (nYear.Equals(2019) && nMonth.Equals(5) &&
                nDay.Equals(30)) ||
            (nYear.Equals(2020) && nMonth.Equals(5) &&
                nDay.Equals(21)) ||
            (nYear.Equals(2021) && nMonth.Equals(5) &&
                nDay.Equals(13)) ||
            (nYear.Equals(2022) && nMonth.Equals(5) &&
                nDay.Equals(26)) ||
            (nYear.Equals(2023) && nMonth.Equals(5) &&
                nDay.Equals(18)) ||
            (nYear.Equals(2024) && nMonth.Equals(5) &&
                nDay.Equals(9)) ||
            (nYear.Equals(2025) && nMonth.Equals(5) &&
                nDay.Equals(29)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Chr.\nHimmel\nfahrt";
                else
                    m_strHolidayText = "Chr. Himmelfahrt";
                return true;
            }
            else if ((nYear.Equals(2018) && nMonth.Equals(5) &&
                nDay.Equals(20)) ||
            (nYear.Equals(2019) && nMonth.Equals(6) &&
                nDay.Equals(9)) ||
            (nYear.Equals(2020) && nMonth.Equals(5) &&
                nDay.Equals(31)) ||
            (nYear.Equals(2021) && nMonth.Equals(5) &&
                nDay.Equals(23)) ||
            (nYear.Equals(2022) && nMonth.Equals(6) &&
                nDay.Equals(5)) ||
            (nYear.Equals(2023) && nMonth.Equals(5) &&
                nDay.Equals(28)) ||
            (nYear.Equals(2024) && nMonth.Equals(5) &&
                nDay.Equals(19)) ||
            (nYear.Equals(2025) && nMonth.Equals(6) &&
                nDay.Equals(8)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Pfingst\nsonntag";
                else
                    m_strHolidayText = "Pfingstsonntag";
                return true;
            }
            else if ((nYear.Equals(2013) && nMonth.Equals(5) &&
                nDay.Equals(20)) ||
            (nYear.Equals(2014) && nMonth.Equals(6) &&
                nDay.Equals(9)) ||
            (nYear.Equals(2015) && nMonth.Equals(5) &&
                nDay.Equals(25)) ||
            (nYear.Equals(2016) && nMonth.Equals(5) &&
                nDay.Equals(16)) ||
            (nYear.Equals(2017) && nMonth.Equals(6) &&
                nDay.Equals(5)) ||
            (nYear.Equals(2018) && nMonth.Equals(5) &&
                nDay.Equals(21)) ||
            (nYear.Equals(2019) && nMonth.Equals(6) &&
                nDay.Equals(10)) ||
            (nYear.Equals(2020) && nMonth.Equals(6) &&
                nDay.Equals(1)) ||
            (nYear.Equals(2021) && nMonth.Equals(5) &&
                nDay.Equals(24)) ||
            (nYear.Equals(2022) && nMonth.Equals(6) &&
                nDay.Equals(6)) ||
            (nYear.Equals(2023) && nMonth.Equals(5) &&
                nDay.Equals(29)) ||
            (nYear.Equals(2024) && nMonth.Equals(5) &&
                nDay.Equals(20)) ||
            (nYear.Equals(2025) && nMonth.Equals(6) &&
                nDay.Equals(9)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Pfingst\nmontag";
                else
                    m_strHolidayText = "Pfingstmontag";
                return true;
            }
            else if ((nYear.Equals(2013) && nMonth.Equals(5) &&
                nDay.Equals(30)) ||
            (nYear.Equals(2014) && nMonth.Equals(6) &&
                nDay.Equals(19)) ||
            (nYear.Equals(2015) && nMonth.Equals(6) &&
                nDay.Equals(4)) ||
            (nYear.Equals(2016) && nMonth.Equals(5) &&
                nDay.Equals(26)) ||
            (nYear.Equals(2017) && nMonth.Equals(6) &&
                nDay.Equals(15)) ||
            (nYear.Equals(2018) && nMonth.Equals(5) &&
                nDay.Equals(31)) ||
            (nYear.Equals(2019) && nMonth.Equals(6) &&
                nDay.Equals(20)) ||
            (nYear.Equals(2020) && nMonth.Equals(6) &&
                nDay.Equals(11)) ||
            (nYear.Equals(2021) && nMonth.Equals(6) &&
                nDay.Equals(3)) ||
            (nYear.Equals(2022) && nMonth.Equals(6) &&
                nDay.Equals(16)) ||
            (nYear.Equals(2023) && nMonth.Equals(6) &&
                nDay.Equals(8)) ||
            (nYear.Equals(2024) && nMonth.Equals(5) &&
                nDay.Equals(30)) ||
            (nYear.Equals(2025) && nMonth.Equals(6) &&
                nDay.Equals(19)))
            {
                // Unlike the other table-driven holidays in this chain, this one also needs the
                // region to be in the list that follows.
                if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Baden-Württemberg") || m_strPublicHolidaysCountry.Equals("Bayern") || m_strPublicHolidaysCountry.Equals("Hessen") || m_strPublicHolidaysCountry.Equals("Nordrhein-Westfalen") || m_strPublicHolidaysCountry.Equals("Rheinland-Pfalz") || m_strPublicHolidaysCountry.Equals("Saarland") || m_strPublicHolidaysCountry.Equals("Thüringen"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Fron\nleich\nnam";
                    else
                        m_strHolidayText = "Fronleichnam";
                    return true;
                }
            }
            else if (nMonth.Equals(8) && nDay.Equals(15))
            {
                if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Bayern") || m_strPublicHolidaysCountry.Equals("Saarland"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Mariä\nHimmel\nfahrt";
                    else
                        m_strHolidayText = "Mariä Himmelfahrt";
                    return true;
                }
            }
            else if (nMonth.Equals(9) && nDay.Equals(20))
            {
                if (m_strPublicHolidaysCountry.Equals("Thüringen"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Welt\nkinder\ntag";
                    else
                        m_strHolidayText = "Weltkindertag";
                    return true;
                }
            }
            else if (nMonth.Equals(10) && nDay.Equals(3))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Tag\nder dt.\nEinheit";
                else
                    m_strHolidayText = "Tag der dt. Einheit";
                return true;
            }
            else if (nMonth.Equals(10) && nDay.Equals(31))
            {
                // In 2017 this date counts for every region. In other years it counts only for
                // "Alle" or the listed states.
                if (nYear.Equals(2017))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Refor\nmations\ntag";
                    else
                        m_strHolidayText = "Reformationstag";
                    return true;
                }
                else
                {
                    if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Brandenburg") || m_strPublicHolidaysCountry.Equals("Mecklenburg-Vorpommern") || m_strPublicHolidaysCountry.Equals("Sachsen") || m_strPublicHolidaysCountry.Equals("Sachsen-Anhalt") || m_strPublicHolidaysCountry.Equals("Thüringen") || m_strPublicHolidaysCountry.Equals("Hamburg") || m_strPublicHolidaysCountry.Equals("Schleswig-Holstein") || m_strPublicHolidaysCountry.Equals("Niedersachsen") || m_strPublicHolidaysCountry.Equals("Bremen"))
                    {
                        if (1 == m_nLayout)
                            m_strHolidayText = "Refor\nmations\ntag";
                        else
                            m_strHolidayText = "Reformationstag";
                        return true;
                    }
                }
            }
            else if (nMonth.Equals(11) && nDay.Equals(1))
            {
                if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Baden-Württemberg") || m_strPublicHolidaysCountry.Equals("Bayern") || m_strPublicHolidaysCountry.Equals("Nordrhein-Westfalen") || m_strPublicHolidaysCountry.Equals("Rheinland-Pfalz") || m_strPublicHolidaysCountry.Equals("Saarland"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Aller\nheiligen";
                    else
                        m_strHolidayText = "Allerheiligen";
                    return true;
                }
            }
            // A separate if, so it is still tested after the chain above ends without a match. It
            // needs "Alle" or Sachsen.
            if ((nYear.Equals(2013) && nMonth.Equals(11) &&
                nDay.Equals(20)) ||
            (nYear.Equals(2014) && nMonth.Equals(11) &&
                nDay.Equals(19)) ||
            (nYear.Equals(2015) && nMonth.Equals(11) &&
                nDay.Equals(18)) ||
            (nYear.Equals(2016) && nMonth.Equals(11) &&
                nDay.Equals(16)) ||
            (nYear.Equals(2017) && nMonth.Equals(11) &&
                nDay.Equals(22)) ||
            (nYear.Equals(2018) && nMonth.Equals(11) &&
                nDay.Equals(21)) ||
            (nYear.Equals(2019) && nMonth.Equals(11) &&
                nDay.Equals(20)) ||
            (nYear.Equals(2020) && nMonth.Equals(11) &&
                nDay.Equals(18)) ||
            (nYear.Equals(2021) && nMonth.Equals(11) &&
                nDay.Equals(17)) ||
            (nYear.Equals(2022) && nMonth.Equals(11) &&
                nDay.Equals(16)) ||
            (nYear.Equals(2023) && nMonth.Equals(11) &&
                nDay.Equals(22)) ||
            (nYear.Equals(2024) && nMonth.Equals(11) &&
                nDay.Equals(20)) ||
            (nYear.Equals(2025) && nMonth.Equals(11) &&
                nDay.Equals(19)))
            {
                if (m_strPublicHolidaysCountry.Equals("Alle") || m_strPublicHolidaysCountry.Equals("Sachsen"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Buß-u.\nBettag";
                    else
                        m_strHolidayText = "Buß-u.Bettag";
                    return true;
                }
            }
            // Both Christmas days get the same label and count for every region.
            if (nMonth.Equals(12) && nDay.Equals(25))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Weih\nnachten";
                else
                    m_strHolidayText = "Weihnachten";
                return true;
            }
            else if (nMonth.Equals(12) && nDay.Equals(26))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Weih\nnachten";
                else
                    m_strHolidayText = "Weihnachten";
                return true;
            }
            // <<< Feiertage Deutschland
            return false;
        }

        /// <summary>
        /// Swiss version of the lookup, with the same contract: it returns true and sets
        /// m_strHolidayText on a match. Region checks test exact canton names, and there is no
        /// "Alle" value here. The per-year tables only list dates up to 2024.
        /// </summary>
        private bool IsDayPublicHolidaySchweiz(int nYear, int nMonth, int nDay)
        {
            if (nMonth.Equals(1) && nDay.Equals(1))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Neu\njahr";
                else
                    m_strHolidayText = "Neujahr";
                return true;
            }
            else if (nMonth.Equals(1) && nDay.Equals(2))
            {
                // Only Aargau, Bern or Zürich have this day. In the shown lists, Aargau and Tessin
                // get most of the regional holidays.
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Bern") || m_strPublicHolidaysCountry.Equals("Zürich"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Berchtolds\ntag";
                    else
                        m_strHolidayText = "Berchtoldstag";
                    return true;
                }
            }
            else if (nMonth.Equals(1) && nDay.Equals(6))
            {
                if (m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Hl.\nDrei\nKönige";
                    else
                        m_strHolidayText = "Hl. Drei Könige";
                    return true;
                }
            }
            else if (nMonth.Equals(3) && nDay.Equals(19))
            {
                if (m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "St.\nJosef";
                    else
                        m_strHolidayText = "St.Josef";
                    return true;
                }
            }
            else if (((nYear.Equals(2013) && nMonth.Equals(3) &&
                nDay.Equals(29)) ||
            (nYear.Equals(2014) && nMonth.Equals(4) &&
                nDay.Equals(18)) ||
           (nYear.Equals(2015) && nMonth.Equals(4) &&
                nDay.Equals(3)) ||
            (nYear.Equals(2016) && nMonth.Equals(3) &&
                nDay.Equals(25)) ||
            (nYear.Equals(2017) && nMonth.Equals(4) &&
                nDay.Equals(14)) ||
            (nYear.Equals(2018) && nMonth.Equals(3) &&
                nDay.Equals(30)) ||
            (nYear.Equals(2019) && nMonth.Equals(4) &&
                nDay.Equals(19)) ||
            (nYear.Equals(2020) && nMonth.Equals(4) &&
                nDay.Equals(10)) ||
            (nYear.Equals(2021) && nMonth.Equals(4) &&
                nDay.Equals(2)) ||
            (nYear.Equals(2022) && nMonth.Equals(4) &&
                nDay.Equals(15)) ||
            (nYear.Equals(2023) && nMonth.Equals(4) &&
                nDay.Equals(7)) ||
            (nYear.Equals(2024) && nMonth.Equals(3) &&
                nDay.Equals(29))))
            {
                // Inside the matched date table this holiday still needs one of the three listed
                // cantons; for any other canton, false is returned at the end.
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Bern") || m_strPublicHolidaysCountry.Equals("Zürich"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Kar\nfrei\ntag";
                    else
                        m_strHolidayText = "Karfreitag";
                    return true;
                }
            }
            else if ((nYear.Equals(2019) && nMonth.Equals(4) &&
                nDay.Equals(21)) ||
             (nYear.Equals(2020) && nMonth.Equals(4) &&
                nDay.Equals(12)) ||
            (nYear.Equals(2021) && nMonth.Equals(4) &&
                nDay.Equals(4)) ||
            (nYear.Equals(2022) && nMonth.Equals(4) &&
                nDay.Equals(17)) ||
            (nYear.Equals(2023) && nMonth.Equals(4) &&
                nDay.Equals(9)) ||
            (nYear.Equals(2024) && nMonth.Equals(3) &&
                nDay.Equals(31)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Oster\nsonntag";
                else
                    m_strHolidayText = "Ostersonntag";
                return true;
            }
            else if ((nYear.Equals(2013) && nMonth.Equals(4) &&
                nDay.Equals(1)) ||
            (nYear.Equals(2014) && nMonth.Equals(4) &&
                nDay.Equals(21)) ||
            (nYear.Equals(2015) && nMonth.Equals(4) &&
                nDay.Equals(6)) ||
            (nYear.Equals(2016) && nMonth.Equals(3) &&
                nDay.Equals(28)) ||
            (nYear.Equals(2017) && nMonth.Equals(4) &&
                nDay.Equals(17)) ||
            (nYear.Equals(2018) && nMonth.Equals(4) &&
                nDay.Equals(2)) ||
            (nYear.Equals(2019) && nMonth.Equals(4) &&
                nDay.Equals(22)) ||
            (nYear.Equals(2020) && nMonth.Equals(4) &&
                nDay.Equals(13)) ||
            (nYear.Equals(2021) && nMonth.Equals(4) &&
                nDay.Equals(5)) ||
            (nYear.Equals(2022) && nMonth.Equals(4) &&
                nDay.Equals(18)) ||
            (nYear.Equals(2023) && nMonth.Equals(4) &&
                nDay.Equals(10)) ||
            (nYear.Equals(2024) && nMonth.Equals(4) &&
                nDay.Equals(1)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Oster\nmontag";
                else
                    m_strHolidayText = "Ostermontag";
                return true;
            }
            else if (nMonth.Equals(5) && nDay.Equals(1))
            {
                // May 1 counts only in the three listed cantons, and then uses its own label
                // rather than the German one.
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Tessin") || m_strPublicHolidaysCountry.Equals("Zürich"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Tag\nder\nArbeit";
                    else
                        m_strHolidayText = "Tag der Arbeit";
                    return true;
                }
            }
            else if ((nYear.Equals(2013) && nMonth.Equals(5) &&
                nDay.Equals(9)) ||
            (nYear.Equals(2014) && nMonth.Equals(5) &&
                nDay.Equals(29)) ||
            (nYear.Equals(2015) && nMonth.Equals(5) &&
                nDay.Equals(14)) ||
            (nYear.Equals(2016) && nMonth.Equals(5) &&
                nDay.Equals(5)) ||
            (nYear.Equals(2017) && nMonth.Equals(5) &&
                nDay.Equals(25)) ||
            (nYear.Equals(2018) && nMonth.Equals(5) &&
                nDay.Equals(10)) ||
            (nYear.Equals(2019) && nMonth.Equals(5) &&
                nDay.Equals(30)) ||
            (nYear.Equals(2020) && nMonth.Equals(5) &&
                nDay.Equals(21)) ||
            (nYear.Equals(2021) && nMonth.Equals(5) &&
                nDay.Equals(13)) ||
            (nYear.Equals(2022) && nMonth.Equals(5) &&
                nDay.Equals(26)) ||
            (nYear.Equals(2023) && nMonth.Equals(5) &&
                nDay.Equals(18)) ||
            (nYear.Equals(2024) && nMonth.Equals(5) &&
                nDay.Equals(9)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Auf\nfahrt";
                else
                    m_strHolidayText = "Auffahrt";
                return true;
            }
            else if ((nYear.Equals(2018) && nMonth.Equals(5) &&
                nDay.Equals(20)) ||
            (nYear.Equals(2019) && nMonth.Equals(6) &&
                nDay.Equals(9)) ||
            (nYear.Equals(2020) && nMonth.Equals(5) &&
                nDay.Equals(31)) ||
            (nYear.Equals(2021) && nMonth.Equals(5) &&
                nDay.Equals(23)) ||
            (nYear.Equals(2022) && nMonth.Equals(6) &&
                nDay.Equals(5)) ||
            (nYear.Equals(2023) && nMonth.Equals(5) &&
                nDay.Equals(28)) ||
            (nYear.Equals(2024) && nMonth.Equals(5) &&
                nDay.Equals(19)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Pfingst\nsonntag";
                else
                    m_strHolidayText = "Pfingstsonntag";
                return true;
            }
            else if ((nYear.Equals(2013) && nMonth.Equals(5) &&
                nDay.Equals(20)) ||
            (nYear.Equals(2014) && nMonth.Equals(6) &&
                nDay.Equals(9)) ||
            (nYear.Equals(2015) && nMonth.Equals(5) &&
                nDay.Equals(25)) ||
            (nYear.Equals(2016) && nMonth.Equals(5) &&
                nDay.Equals(16)) ||
            (nYear.Equals(2017) && nMonth.Equals(6) &&
                nDay.Equals(5)) ||
            (nYear.Equals(2018) && nMonth.Equals(5) &&
                nDay.Equals(21)) ||
            (nYear.Equals(2019) && nMonth.Equals(6) &&
                nDay.Equals(10)) ||
            (nYear.Equals(2020) && nMonth.Equals(6) &&
                nDay.Equals(1)) ||
            (nYear.Equals(2021) && nMonth.Equals(5) &&
                nDay.Equals(24)) ||
            (nYear.Equals(2022) && nMonth.Equals(6) &&
                nDay.Equals(6)) ||
            (nYear.Equals(2023) && nMonth.Equals(5) &&
                nDay.Equals(29)) ||
            (nYear.Equals(2024) && nMonth.Equals(5) &&
                nDay.Equals(20)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Pfingst\nmontag";
                else
                    m_strHolidayText = "Pfingstmontag";
                return true;
            }
            else if ((nYear.Equals(2013) && nMonth.Equals(5) &&
                nDay.Equals(30)) ||
            (nYear.Equals(2014) && nMonth.Equals(6) &&
                nDay.Equals(19)) ||
            (nYear.Equals(2015) && nMonth.Equals(6) &&
                nDay.Equals(4)) ||
            (nYear.Equals(2016) && nMonth.Equals(5) &&
                nDay.Equals(26)) ||
            (nYear.Equals(2017) && nMonth.Equals(6) &&
                nDay.Equals(15)) ||
            (nYear.Equals(2018) && nMonth.Equals(5) &&
                nDay.Equals(31)) ||
            (nYear.Equals(2019) && nMonth.Equals(6) &&
                nDay.Equals(20)) ||
            (nYear.Equals(2020) && nMonth.Equals(6) &&
                nDay.Equals(11)) ||
            (nYear.Equals(2021) && nMonth.Equals(6) &&
                nDay.Equals(3)) ||
            (nYear.Equals(2022) && nMonth.Equals(6) &&
                nDay.Equals(16)) ||
            (nYear.Equals(2023) && nMonth.Equals(6) &&
                nDay.Equals(8)) ||
            (nYear.Equals(2024) && nMonth.Equals(5) &&
                nDay.Equals(30)))
            {
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Fron\nleich\nnam";
                    else
                        m_strHolidayText = "Fronleichnam";
                    return true;
                }
            }
            else if (nMonth.Equals(8) && nDay.Equals(1))
            {
                // This national day applies to every canton.
                if (1 == m_nLayout)
                    m_strHolidayText = "Bundes\nfeier";
                else
                    m_strHolidayText = "Bundesfeier";
                return true;
            }
            else if (nMonth.Equals(8) && nDay.Equals(15))
            {
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Mariä\nHimmel\nfahrt";
                    else
                        m_strHolidayText = "Mariä Himmelfahrt";
                    return true;
                }
            }
            else if (nMonth.Equals(11) && nDay.Equals(1))
            {
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Aller\nheiligen";
                    else
                        m_strHolidayText = "Allerheiligen";
                    return true;
                }
            }
            else if (nMonth.Equals(12) && nDay.Equals(8))
            {
                if (m_strPublicHolidaysCountry.Equals("Aargau") || m_strPublicHolidaysCountry.Equals("Tessin"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "Mariä\nEmpfängnis";
                    else
                        m_strHolidayText = "Mariä Empfängnis";
                    return true;
                }
            }
            else if (nMonth.Equals(12) && nDay.Equals(25))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Weih\nnachten";
                else
                    m_strHolidayText = "Weihnachten";
                return true;
            }
            else if (nMonth.Equals(12) && nDay.Equals(26))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Stephans\ntag";
                else
                    m_strHolidayText = "Stephanstag";
                return true;
            }
            return false;
        }

        /// <summary>
        /// Austrian version of the lookup, with the same contract. Most holidays apply nationwide;
        /// the saints' days and the Carinthian date are limited to named states. The per-year
        /// tables only list dates up to 2024.
        /// </summary>
        private bool IsDayPublicHolidayAu(int nYear, int nMonth, int nDay)
        {
            if (nMonth.Equals(1) && nDay.Equals(1))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Neu\njahr";
                else
                    m_strHolidayText = "Neujahr";
                return true;
            }
            else if (nMonth.Equals(1) && nDay.Equals(6))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Hl.\nDrei\nKönige";
                else
                    m_strHolidayText = "Hl. Drei Könige";
                return true;
            }
            else if (nMonth.Equals(3) && nDay.Equals(19))
            {
                // This holiday applies only to the four listed states.
                if (m_strPublicHolidaysCountry.Equals("Kärnten") || m_strPublicHolidaysCountry.Equals("Steiermark") || m_strPublicHolidaysCountry.Equals("Tirol") || m_strPublicHolidaysCountry.Equals("Vorarlberg"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "St.\nJosef";
                    else
                        m_strHolidayText = "St.Josef";
                    return true;
                }
            }
            else if (((nYear.Equals(2013) && nMonth.Equals(3) &&
                nDay.Equals(29)) ||
            (nYear.Equals(2014) && nMonth.Equals(4) &&
                nDay.Equals(18)) ||
           (nYear.Equals(2015) && nMonth.Equals(4) &&
                nDay.Equals(3)) ||
            (nYear.Equals(2016) && nMonth.Equals(3) &&
                nDay.Equals(25)) ||
            (nYear.Equals(2017) && nMonth.Equals(4) &&
                nDay.Equals(14)) ||
            (nYear.Equals(2018) && nMonth.Equals(3) &&
                nDay.Equals(30)) ||
            (nYear.Equals(2019) && nMonth.Equals(4) &&
                nDay.Equals(19)) ||
            (nYear.Equals(2020) && nMonth.Equals(4) &&
                nDay.Equals(10)) ||
            (nYear.Equals(2021) && nMonth.Equals(4) &&
                nDay.Equals(2)) ||
            (nYear.Equals(2022) && nMonth.Equals(4) &&
                nDay.Equals(15)) ||
            (nYear.Equals(2023) && nMonth.Equals(4) &&
                nDay.Equals(7)) ||
            (nYear.Equals(2024) && nMonth.Equals(3) &&
                nDay.Equals(29))))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Kar\nfrei\ntag";
                else
                    m_strHolidayText = "Karfreitag";
                return true;
            }
            else if ((nYear.Equals(2019) && nMonth.Equals(4) &&
                nDay.Equals(21)) ||
             (nYear.Equals(2020) && nMonth.Equals(4) &&
                nDay.Equals(12)) ||
            (nYear.Equals(2021) && nMonth.Equals(4) &&
                nDay.Equals(4)) ||
            (nYear.Equals(2022) && nMonth.Equals(4) &&
                nDay.Equals(17)) ||
            (nYear.Equals(2023) && nMonth.Equals(4) &&
                nDay.Equals(9)) ||
            (nYear.Equals(2024) && nMonth.Equals(3) &&
                nDay.Equals(31)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Oster\nsonntag";
                else
                    m_strHolidayText = "Ostersonntag";
                return true;
            }
            else if ((nYear.Equals(2013) && nMonth.Equals(4) &&
                nDay.Equals(1)) ||
            (nYear.Equals(2014) && nMonth.Equals(4) &&
                nDay.Equals(21)) ||
            (nYear.Equals(2015) && nMonth.Equals(4) &&
                nDay.Equals(6)) ||
            (nYear.Equals(2016) && nMonth.Equals(3) &&
                nDay.Equals(28)) ||
            (nYear.Equals(2017) && nMonth.Equals(4) &&
                nDay.Equals(17)) ||
            (nYear.Equals(2018) && nMonth.Equals(4) &&
                nDay.Equals(2)) ||
            (nYear.Equals(2019) && nMonth.Equals(4) &&
                nDay.Equals(22)) ||
            (nYear.Equals(2020) && nMonth.Equals(4) &&
                nDay.Equals(13)) ||
            (nYear.Equals(2021) && nMonth.Equals(4) &&
                nDay.Equals(5)) ||
            (nYear.Equals(2022) && nMonth.Equals(4) &&
                nDay.Equals(18)) ||
            (nYear.Equals(2023) && nMonth.Equals(4) &&
                nDay.Equals(10)) ||
            (nYear.Equals(2024) && nMonth.Equals(4) &&
                nDay.Equals(1)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Oster\nmontag";
                else
                    m_strHolidayText = "Ostermontag";
                return true;
            }
            else if (nMonth.Equals(5) && nDay.Equals(1))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Staats\nfeiertag";
                else
                    m_strHolidayText = "Staatsfeiertag";
                return true;
            }
            else if (nMonth.Equals(5) && nDay.Equals(4))
            {
                if (m_strPublicHolidaysCountry.Equals("Oberösterreich"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "St.\nFlorian";
                    else
                        m_strHolidayText = "St.Florian";
                    return true;
                }
            }
            else if ((nYear.Equals(2013) && nMonth.Equals(5) &&
                nDay.Equals(9)) ||
            (nYear.Equals(2014) && nMonth.Equals(5) &&
                nDay.Equals(29)) ||
            (nYear.Equals(2015) && nMonth.Equals(5) &&
                nDay.Equals(14)) ||
            (nYear.Equals(2016) && nMonth.Equals(5) &&
                nDay.Equals(5)) ||
            (nYear.Equals(2017) && nMonth.Equals(5) &&
                nDay.Equals(25)) ||
            (nYear.Equals(2018) && nMonth.Equals(5) &&
                nDay.Equals(10)) ||
            (nYear.Equals(2019) && nMonth.Equals(5) &&
                nDay.Equals(30)) ||
            (nYear.Equals(2020) && nMonth.Equals(5) &&
                nDay.Equals(21)) ||
            (nYear.Equals(2021) && nMonth.Equals(5) &&
                nDay.Equals(13)) ||
            (nYear.Equals(2022) && nMonth.Equals(5) &&
                nDay.Equals(26)) ||
            (nYear.Equals(2023) && nMonth.Equals(5) &&
                nDay.Equals(18)) ||
            (nYear.Equals(2024) && nMonth.Equals(5) &&
                nDay.Equals(9)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Chr.\nHimmel\nfahrt";
                else
                    m_strHolidayText = "Chr. Himmelfahrt";
                return true;
            }
            else if ((nYear.Equals(2018) && nMonth.Equals(5) &&
                nDay.Equals(20)) ||
            (nYear.Equals(2019) && nMonth.Equals(6) &&
                nDay.Equals(9)) ||
            (nYear.Equals(2020) && nMonth.Equals(5) &&
                nDay.Equals(31)) ||
            (nYear.Equals(2021) && nMonth.Equals(5) &&
                nDay.Equals(23)) ||
            (nYear.Equals(2022) && nMonth.Equals(6) &&
                nDay.Equals(5)) ||
            (nYear.Equals(2023) && nMonth.Equals(5) &&
                nDay.Equals(28)) ||
            (nYear.Equals(2024) && nMonth.Equals(5) &&
                nDay.Equals(19)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Pfingst\nsonntag";
                else
                    m_strHolidayText = "Pfingstsonntag";
                return true;
            }
            else if ((nYear.Equals(2013) && nMonth.Equals(5) &&
                nDay.Equals(20)) ||
            (nYear.Equals(2014) && nMonth.Equals(6) &&
                nDay.Equals(9)) ||
            (nYear.Equals(2015) && nMonth.Equals(5) &&
                nDay.Equals(25)) ||
            (nYear.Equals(2016) && nMonth.Equals(5) &&
                nDay.Equals(16)) ||
            (nYear.Equals(2017) && nMonth.Equals(6) &&
                nDay.Equals(5)) ||
            (nYear.Equals(2018) && nMonth.Equals(5) &&
                nDay.Equals(21)) ||
            (nYear.Equals(2019) && nMonth.Equals(6) &&
                nDay.Equals(10)) ||
            (nYear.Equals(2020) && nMonth.Equals(6) &&
                nDay.Equals(1)) ||
            (nYear.Equals(2021) && nMonth.Equals(5) &&
                nDay.Equals(24)) ||
            (nYear.Equals(2022) && nMonth.Equals(6) &&
                nDay.Equals(6)) ||
            (nYear.Equals(2023) && nMonth.Equals(5) &&
                nDay.Equals(29)) ||
            (nYear.Equals(2024) && nMonth.Equals(5) &&
                nDay.Equals(20)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Pfingst\nmontag";
                else
                    m_strHolidayText = "Pfingstmontag";
                return true;
            }
            else if ((nYear.Equals(2013) && nMonth.Equals(5) &&
                nDay.Equals(30)) ||
            (nYear.Equals(2014) && nMonth.Equals(6) &&
                nDay.Equals(19)) ||
            (nYear.Equals(2015) && nMonth.Equals(6) &&
                nDay.Equals(4)) ||
            (nYear.Equals(2016) && nMonth.Equals(5) &&
                nDay.Equals(26)) ||
            (nYear.Equals(2017) && nMonth.Equals(6) &&
                nDay.Equals(15)) ||
            (nYear.Equals(2018) && nMonth.Equals(5) &&
                nDay.Equals(31)) ||
            (nYear.Equals(2019) && nMonth.Equals(6) &&
                nDay.Equals(20)) ||
            (nYear.Equals(2020) && nMonth.Equals(6) &&
                nDay.Equals(11)) ||
            (nYear.Equals(2021) && nMonth.Equals(6) &&
                nDay.Equals(3)) ||
            (nYear.Equals(2022) && nMonth.Equals(6) &&
                nDay.Equals(16)) ||
            (nYear.Equals(2023) && nMonth.Equals(6) &&
                nDay.Equals(8)) ||
            (nYear.Equals(2024) && nMonth.Equals(5) &&
                nDay.Equals(30)))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Fron\nleich\nnam";
                else
                    m_strHolidayText = "Fronleichnam";
                return true;
            }
            else if (nMonth.Equals(8) && nDay.Equals(15))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Mariä\nHimmel\nfahrt";
                else
                    m_strHolidayText = "Mariä Himmelfahrt";
                return true;
            }
            else if (nMonth.Equals(9) && nDay.Equals(24))
            {
                if (m_strPublicHolidaysCountry.Equals("Salzburg"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "St.\nRupert";
                    else
                        m_strHolidayText = "St.Rupert";
                    return true;
                }
            }
            else if (nMonth.Equals(10) && nDay.Equals(10))
            {
                if (m_strPublicHolidaysCountry.Equals("Kärnten"))
                {
                    // Both layouts get the same two-line text, and the clearing chain in SetDates
                    // matches exactly that text.
                    if (1 == m_nLayout)
                        m_strHolidayText = "Kärntner\nVolksabstimmung";
                    else
                        m_strHolidayText = "Kärntner\nVolksabstimmung";
                    return true;
                }
            }
            else if (nMonth.Equals(10) && nDay.Equals(26))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "National\nfeiertag";
                else
                    m_strHolidayText = "Nationalfeiertag";
                return true;
            }
            else if (nMonth.Equals(11) && nDay.Equals(1))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Aller\nheiligen";
                else
                    m_strHolidayText = "Allerheiligen";
                return true;
            }
            else if (nMonth.Equals(11) && nDay.Equals(11))
            {
                if (m_strPublicHolidaysCountry.Equals("Burgenland"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "St.\nMartin";
                    else
                        m_strHolidayText = "St.Martin";
                    return true;
                }
            }
            else if (nMonth.Equals(11) && nDay.Equals(15))
            {
                if (m_strPublicHolidaysCountry.Equals("Niederösterreich") || m_strPublicHolidaysCountry.Equals("Wien"))
                {
                    if (1 == m_nLayout)
                        m_strHolidayText = "St.\nLeopold";
                    else
                        m_strHolidayText = "St.Leopold";
                    return true;
                }
            }
            else if (nMonth.Equals(12) && nDay.Equals(8))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Mariä\nEmpfängnis";
                else
                    m_strHolidayText = "Mariä Empfängnis";
                return true;
            }
            else if (nMonth.Equals(12) && nDay.Equals(25))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Weih\nnachten";
                else
                    m_strHolidayText = "Weihnachten";
                return true;
            }
            else if (nMonth.Equals(12) && nDay.Equals(26))
            {
                if (1 == m_nLayout)
                    m_strHolidayText = "Stefani\ntag";
                else
                    m_strHolidayText = "Stefanitag";
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recognises the "Beginn …" and "Ende …" labels that IsDaySchoolHoliday builds from the
        /// six vacation names. The plain names are matched directly in the clearing chain in
        /// SetDates.
        /// </summary>
        private static bool IsSchoolHolidayStartEndLabel(string strText)
        {
            string[] arrNames = { "Winterferien", "Osterferien", "Pfingstferien", "Sommerferien", "Herbstferien", "Weihnachtsferien" };
            foreach (string strName in arrNames)
            {
                if (strText.Equals("Beginn " + strName) || strText.Equals("Ende " + strName))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reports whether the day lies in a school holiday event of m_CalendarCollection and sets
        /// m_strHolidayText to a label derived from the event summary. Only the first occurrence
        /// found for the day is looked at. Exceptions are shown in a message box and the method
        /// returns false.
        /// </summary>
        private bool IsDaySchoolHoliday(int nYear, int nMonth, int nDay)
        {
            bool bRet = false;
            try
            {
                if (m_CalendarCollection == null)
                    return bRet;
                CalDateTime iDT = new CalDateTime(nYear, nMonth, nDay);
                // Asks the collection for the occurrences that fall on this day; an empty set
                // means the day is not a school holiday.
                HashSet<Occurrence> iOcc = m_CalendarCollection.GetOccurrences(iDT);
                if (iOcc.Count.Equals(0))
                    return bRet;
                foreach (var occurence in iOcc)
                {
                    // If the first occurrence does not come from a calendar event, the loop stops
                    // and the method returns false without looking at others.
                    var eve = occurence.Source as CalendarEvent;
                    if (eve == null)
                        break;
                    bool bSame = false;
                    // bSame marks the occurrence's first day.
                    CalDateTime iDT2 = (CalDateTime)occurence.Period.StartTime.Date;
                    if (iDT.Equals(iDT2) == true)
                        bSame = true;

                    bool bLast = false;
                    // The all-day event's end is exclusive, so the last holiday day is the end
                    // date minus one day; bLast marks that day.
                    CalDateTime iDT3 = eve.End.AddDays(-1) as Ical.Net.DataTypes.CalDateTime;
                    if (iDT.Equals(iDT3) == true)
                        bLast = true;

                    // bSame2 marks a one-day event, whose first and last day coincide.
                    bool bSame2 = iDT3.Equals(iDT2);

                    string strText = "";
                    if (((RecurringComponent)(eve)).Summary != null)
                    {
                        //eve.Summary:   Schulferien Norddeutschland - Winterferien
                        string str = ((RecurringComponent)(eve)).Summary;
                        // Maps the summary to one vacation name by substring, checked in this
                        // order; the final test accepts either of the two spellings written there.
                        // A summary containing none of the names leaves the label empty, yet the
                        // day still counts as a holiday.
                        if (str.Contains("Winterferien"))
                            strText = "Winterferien";
                        else if (str.Contains("Osterferien"))
                            strText = "Osterferien";
                        else if (str.Contains("Pfingstferien"))
                            strText = "Pfingstferien";
                        else if (str.Contains("Sommerferien"))
                            strText = "Sommerferien";
                        else if (str.Contains("Herbstferien"))
                            strText = "Herbstferien";
                        else if (str.Contains("Weihnachtsferien") || str.Contains("Weihnachstferien"))
                            strText = "Weihnachtsferien";

                        // Builds the label from the day's position in the event. A multi-day event
                        // gets "Beginn Herbstferien" on its first day, "Ende Herbstferien" on its
                        // last and an empty label in between. A one-day event fails the first two
                        // tests and keeps the plain name "Herbstferien".
                        if (bSame == true && strText.Length > 0 && bSame2 == false)
                            strText = "Beginn " + strText;
                        else if (bLast == true && strText.Length > 0 && bSame2 == false)
                            strText = "Ende " + strText;
                        else if (bSame == false && bLast == false)
                            strText = "";
                    }
                    // The label is written even when it is empty. SetDates then puts this empty
                    // text into the note box, so middle days show no note label.
                    m_strHolidayText = strText;

                    bRet = true;
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("IsDaySchoolHoliday:  " + ex.Message);
            }
            return bRet;
        }

        /// <summary>
        /// Fills the subdivision code from the German state name, using codes of the form DE-xx as
        /// in ISO 3166-2. It runs only while the code is shorter than two characters, so after
        /// changing the state a caller must clear the code before calling this again. Unknown names
        /// leave the code unchanged.
        /// </summary>
        public void CheckSchoolHolidaysCountryCode()
        {
            if (m_strSchoolHolidaysCountryCode.Length < 2)
            {
                switch (m_strSchoolHolidaysCountry)
                {
                    case "Baden-Württemberg":
                        m_strSchoolHolidaysCountryCode = "DE-BW";
                        break;
                    case "Bayern":
                        m_strSchoolHolidaysCountryCode = "DE-BY";
                        break;
                    case "Berlin":
                        m_strSchoolHolidaysCountryCode = "DE-BE";
                        break;
                    case "Brandenburg":
                        m_strSchoolHolidaysCountryCode = "DE-BB";
                        break;
                    case "Bremen":
                        m_strSchoolHolidaysCountryCode = "DE-HB";
                        break;
                    case "Hamburg":
                        m_strSchoolHolidaysCountryCode = "DE-HH";
                        break;
                    case "Hessen":
                        m_strSchoolHolidaysCountryCode = "DE-HE";
                        break;
                    case "Mecklenburg-Vorpommern":
                        m_strSchoolHolidaysCountryCode = "DE-MV";
                        break;
                    case "Niedersachsen":
                        m_strSchoolHolidaysCountryCode = "DE-NI";
                        break;
                    case "Nordrhein-Westfalen":
                        m_strSchoolHolidaysCountryCode = "DE-NW";
                        break;
                    case "Rheinland-Pfalz":
                        m_strSchoolHolidaysCountryCode = "DE-RP";
                        break;
                    case "Saarland":
                        m_strSchoolHolidaysCountryCode = "DE-SL";
                        break;
                    case "Sachsen":
                        m_strSchoolHolidaysCountryCode = "DE-SN";
                        break;
                    case "Sachsen-Anhalt":
                        m_strSchoolHolidaysCountryCode = "DE-ST";
                        break;
                    case "Schleswig-Holstein":
                        m_strSchoolHolidaysCountryCode = "DE-SH";
                        break;   
                    case "Thüringen":
                        m_strSchoolHolidaysCountryCode = "DE-TH";
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the school holiday calendar for m_nYear and the current subdivision code. It reads
        /// a cached file from the user's isolated storage or downloads and caches it, then parses
        /// the text into m_CalendarCollection. It returns true when no exception occurred,
        /// including when school holidays are off; on failure it returns false and the previous
        /// collection stays in place.
        /// </summary>
        public bool ReloadCalendarCollection()
        {
            bool bRet = false;

            try
            {
                if (this.m_bSchoolHolidays == true)
                {
                    string strXMLText = "";
                    bool bReadFromFile = false;
                    string strApplicationDataStoreFolder = "school_holidays";
                    // For example, subdivision code DE-SN and year 2018 give the cache file
                    // "DE_DE-SN_2018.ics" inside the "school_holidays" folder.
                    string strApplicationDataStoreFile = "DE" + "_" + m_strSchoolHolidaysCountryCode + "_" + m_nYear.ToString() + ".ics";
                    string strApplicationDataStorePath = strApplicationDataStoreFolder + "/" + strApplicationDataStoreFile;

                    // ReadApplicationDataStoreFile >>>
                    using (var iStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // A cached file is used as is, whatever its content, so the web service is
                        // contacted only when no file exists for that code and year.
                        if (iStore.FileExists(strApplicationDataStorePath) == true)
                        {
                            using (IsolatedStorageFileStream iStream = iStore.OpenFile(strApplicationDataStorePath, FileMode.Open, FileAccess.Read))
                            {
                                using (StreamReader iReader = new StreamReader(iStream))
                                {
                                    strXMLText = iReader.ReadToEnd();
                                }
                                iStream.Close();
                                bReadFromFile = true;
                            }
                        }
                    }
                    // ReadApplicationDataStoreFile <<<

                    if (bReadFromFile == false)
                    {
                        // These ServicePointManager settings are static and apply to every later
                        // request the process makes, not only this one.
                        System.Net.ServicePointManager.Expect100Continue = true;
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                        // Requests the German school holidays for the subdivision from January 1
                        // to December 31 of m_nYear, asking for iCalendar text.
                        string nUrl = "https://openholidaysapi.org/SchoolHolidays?countryIsoCode=DE&subdivisionCode=" + m_strSchoolHolidaysCountryCode + "&languageIsoCode=DE&validFrom=" + m_nYear.ToString() + "-01-01&validTo=" + m_nYear.ToString() + "-12-31";
                        using (var wb = new WebClient())
                        {
                            wb.Headers.Add("accept", "text/calendar");
                            using (Stream o = wb.OpenRead(nUrl))
                            using (var sr = new StreamReader(o))
                                strXMLText = sr.ReadToEnd();
                        }

                        // >>> WriteApplicationDataStoreFile:
                        using (var iStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // The folder must exist before CreateFile can write the cache file
                            // inside it. If the download threw an exception, execution never gets
                            // here and nothing is cached.
                            if (iStore.DirectoryExists(strApplicationDataStoreFolder) == false)
                            {
                                iStore.CreateDirectory(strApplicationDataStoreFolder);
                            }
                            using (IsolatedStorageFileStream iStream = iStore.CreateFile(strApplicationDataStorePath))
                            {
                                using (StreamWriter iWriter = new StreamWriter(iStream))
                                {
                                    iWriter.Write(strXMLText);
                                    iWriter.Flush();
                                    iWriter.Close();
                                }
                                iStream.Close();
                            }
                        }
                        // <<< WriteApplicationDataStoreFile:
                    }
                    // Text of two characters or fewer, such as an empty cached file, is not
                    // parsed, and the previous collection is kept.
                    if (strXMLText.Length > 2)
                        m_CalendarCollection = CalendarCollection.Load(strXMLText);
                }
                bRet = true;
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed here; the only sign of failure is the false return
                // value.
                string strError = ex.Message;
            }
            return bRet;
        }

        /// <summary>
        /// Adds one horizontal line at the top of each row after the first, spanning all columns.
        /// It needs an up-to-date ActualWidth, which is why SetDates calls UpdateLayout before
        /// this.
        /// </summary>
        public void SetLinesH()
        {
            for (int nI = 0; nI < LayoutRoot.RowDefinitions.Count - 1; nI++)
            {
                Line iLine = new Line();
                iLine.StrokeThickness = this.m_dLinesHThickness;
                // Pulls the line up by a third of its thickness so it sits over the boundary
                // between rows. A thickness of 10 gives an offset of about -3.33.
                iLine.Margin = new Thickness(0, -this.m_dLinesHThickness / 3, 0, 0);
                iLine.Stroke = new SolidColorBrush(this.m_colorLinesH);
                // The line runs across the grid's measured width. With default coordinates
                // otherwise, it is horizontal at the row's top edge.
                iLine.X2 = LayoutRoot.ActualWidth;
                LayoutRoot.Children.Add(iLine);
                Grid.SetRow(iLine, nI + 1);
                Grid.SetColumnSpan(iLine, LayoutRoot.ColumnDefinitions.Count);
            }
        }

        /// <summary>
        /// Stores the relative width and resizes the existing columns in place without rebuilding
        /// the grid.
        /// </summary>
        public void SetColumnWidth(double dValue)
        {
            m_dColumnWidthRel = dValue;
            // The width is per-mille of the page width; for example, a page 2000 wide and a value
            // of 40 give a column width of 80.
            m_dColumnWidth = m_dCanvasPageWidth / 1000 * dValue;
            for (int nI = 0; nI < LayoutRoot.ColumnDefinitions.Count; nI++)
            {
                // The note column of layout 2 keeps its quarter of m_dParentWidth, the same rule
                // SetDates uses.
                if (2 == m_nLayout && 2 == nI)
                    LayoutRoot.ColumnDefinitions[nI].Width = new GridLength(m_dParentWidth / 4);
                else
                    LayoutRoot.ColumnDefinitions[nI].Width = new GridLength(m_dColumnWidth);
            }
        }

        /// <summary>
        /// Stores the relative height and resizes the title row and every grid row in place.
        /// </summary>
        public void SetRowHeight(double dValue)
        {
            m_dRowHeightRel = dValue;
            m_dRowHeight = m_dCanvasPageWidth / 1000 * dValue;
            // The title row follows the same height as the grid rows.
            TitleBar.RowDefinitions[0].Height = new GridLength(m_dRowHeight);
            for (int nI = 0; nI < LayoutRoot.RowDefinitions.Count; nI++)
            {
                double dRowHeight = m_dRowHeight;
                // Uses the same taller-first-row rule as SetDates; for example, a height of 80
                // becomes 140.
                if (nI == 0 && m_bTextBelowDays == true && m_nLayout == 0)
                {
                    dRowHeight = dRowHeight + (dRowHeight * 3) / 4;
                }

                LayoutRoot.RowDefinitions[nI].Height = new GridLength(dRowHeight);
            }
        }

        /// <summary>
        /// Vertical counterpart of SetLinesH: one line at the left edge of each column after the
        /// first, spanning all rows and as tall as ActualHeight. The same third-of-thickness offset
        /// applies.
        /// </summary>
        public void SetLinesV()
        {
            for (int nI = 0; nI < LayoutRoot.ColumnDefinitions.Count - 1; nI++)
            {
                Line iLine = new Line();
                iLine.StrokeThickness = m_dLinesVThickness;
                iLine.Margin = new Thickness(-this.m_dLinesVThickness / 3, 0, 0, 0);
                iLine.Stroke = new SolidColorBrush(this.m_colorLinesV);
                iLine.Y2 = LayoutRoot.ActualHeight;
                LayoutRoot.Children.Add(iLine);
                Grid.SetColumn(iLine, nI + 1);
                Grid.SetRowSpan(iLine, LayoutRoot.RowDefinitions.Count);
            }
        }

        /// <summary>
        /// X is a percentage of the page width; for example, width 2000 and a value of 5 place the
        /// control at 100.
        /// </summary>
        public void SetPosX(double dValue)
        {
            m_PosXRel = dValue;
            m_PosX = m_dCanvasPageWidth / 100 * m_PosXRel;
            this.SetValue(Canvas.LeftProperty, m_PosX);
        }

        /// <summary>
        /// Y is a percentage of m_dCanvasPageHeight. Canvas.Top is set above it by the bar height
        /// so that m_PosY marks where the calendar below the bar starts.
        /// </summary>
        public void SetPosY(double dValue)
        {
            m_PosYRel = dValue;
            m_PosY = m_dCanvasPageHeight / 100 * dValue;
            this.SetValue(Canvas.TopProperty, m_PosY - GridTopBar.Height);
        }

        #endregion

        #region Event_Handler

        /// <summary>
        /// Takes the current position from the Canvas properties, adding the bar height back to Y.
        /// It also keeps a copy so DragCompleted can tell whether anything moved.
        /// </summary>
        private void ThumbTopBar_DragStarted(object sender, DragStartedEventArgs e)
        {
            m_bIsDragging = true;
            m_PosX = Convert.ToDouble(this.GetValue(Canvas.LeftProperty));
            // Converting back to the coordinates below the bar keeps DragDelta and SetPosY
            // consistent.
            m_PosY = Convert.ToDouble(this.GetValue(Canvas.TopProperty)) + GridTopBar.Height;
            m_PosX_Temp = m_PosX;
            m_PosY_Temp = m_PosY;
        }

        /// <summary>
        /// Applies each drag change separately in both directions. A move that would leave the
        /// allowed range is ignored, not clamped, so the control stops at its last accepted spot.
        /// </summary>
        private void ThumbTopBar_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double newPosX = m_PosX + e.HorizontalChange;
            // Horizontal moves are accepted only when the result stays within m_dMinPosX to
            // m_dMaxPosX inclusive.
            if (newPosX >= m_dMinPosX && newPosX <= m_dMaxPosX)
            {
                m_PosX = newPosX;
                this.SetValue(Canvas.LeftProperty, m_PosX);
            }

            double newPosY = m_PosY + e.VerticalChange;
            // At or above the minimum Y, only downward moves are accepted, which lets a control
            // lying above the limit move back into range. For example, with a minimum of 122, a
            // position of 100 plus a change of 10 gives 110 and is accepted. Below the limit,
            // moves are accepted up to m_dMaxPosY.
            if (newPosY <= m_dMinPosY)
            {
                if (e.VerticalChange > 0)
                {
                    m_PosY = newPosY;
                    this.SetValue(Canvas.TopProperty, m_PosY - GridTopBar.Height);
                }
            }
            else if (newPosY <= m_dMaxPosY)
            {
                m_PosY = newPosY;
                this.SetValue(Canvas.TopProperty, m_PosY - GridTopBar.Height);
            }
        }

        /// <summary>
        /// Raises MyEventDataChanged only if the position changed from what DragStarted recorded,
        /// so a click without movement raises nothing.
        /// </summary>
        private void ThumbTopBar_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            m_bIsDragging = false;
            if (m_PosX_Temp != m_PosX || m_PosY_Temp != m_PosY)
            {
                if (this.MyEventDataChanged != null)
                {
                    this.MyEventDataChanged(this, new MyEventArgs02());
                }
            }
        }

        /// <summary>
        /// Returns the German month name for 1 to 12, and an empty string for 0 or any other value.
        /// </summary>
        private string GetMonthName(int nMonth)
        {
            string strRet = "";
            switch (nMonth)
            {
                case 0:
                    strRet = "";
                    break;
                case 1:
                    strRet = "Januar";
                    break;
                case 2:
                    strRet = "Februar";
                    break;
                case 3:
                    strRet = "März";
                    break;
                case 4:
                    strRet = "April";
                    break;
                case 5:
                    strRet = "Mai";
                    break;
                case 6:
                    strRet = "Juni";
                    break;
                case 7:
                    strRet = "Juli";
                    break;
                case 8:
                    strRet = "August";
                    break;
                case 9:
                    strRet = "September";
                    break;
                case 10:
                    strRet = "Oktober";
                    break;
                case 11:
                    strRet = "November";
                    break;
                case 12:
                    strRet = "Dezember";
                    break;
            }
            return strRet;
        }

        #endregion

        /// <summary>
        /// Forwards the delete request to subscribers; the control does not remove itself.
        /// </summary>
        private void ButtonDeleteControl_Click(object sender, RoutedEventArgs e)
        {
            // Marking the routed event as handled stops it from bubbling to ancestor elements.
            e.Handled = true;
            if (this.MyEventDeleteControl != null)
            {
                this.MyEventDeleteControl(this, new MyEventArgs02());
            }
        }
    }
}
