/*
 * Switches the calendar designer to another page and prints pages, as part of the main window.
 * Date_SelectionChanged reads the month and year from the combo boxes. It then either restores a
 * page already stored in CalendarSettings.xml or builds a new page from the selected template or
 * from the previous page. Each branch ends in MonthChanged, which writes the page title and sets
 * which option panels show. Both print handlers render CanvasPage into the shared
 * m_RenderTargetBitmap. ButtonPrintAll_Click prints every stored page by driving the combo boxes
 * and calling Date_SelectionChanged for each page, and m_bHandleDateSelection gates which of those
 * calls do any work.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;
using Xceed.Wpf.Toolkit;
using System.Windows.Threading;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.Window;
using ICSharpCode;
using System.Windows.Media.Effects;
using WinSCP;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;
using Window = System.Windows.Window;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using ComboBoxItem = System.Windows.Controls.ComboBoxItem;
using Control = System.Windows.Controls.Control;
using Cursors = System.Windows.Input.Cursors;
using DataFormat = System.Windows.DataFormat;
using DragEventArgs = System.Windows.DragEventArgs;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Orientation = System.Windows.Controls.Orientation;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using RichTextBox = System.Windows.Controls.RichTextBox;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using Thumb = System.Windows.Controls.Primitives.Thumb;
using Image = System.Windows.Controls.Image;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Applies a new month or year selection to the page. bReadPageSize is passed on to
        /// GetSettingsFromXML when the page already exists, and the print loop passes false. When
        /// m_bHandleDateSelection is false, the call does nothing except set the flag back to true,
        /// so clearing the flag suppresses exactly one call. Errors are logged through AddError,
        /// and the cursor and page opacity are restored.
        /// </summary>
        private void Date_SelectionChanged(bool bReadPageSize = true)
        {

            // Product types 10 and 11 are never handled here; type 12 continues with the year
            // forced to 2014.
            if (m_nProductType.Equals(Convert.ToByte(10)) || m_nProductType.Equals(Convert.ToByte(11))) return;

            if (m_nProductType.Equals(Convert.ToByte(12))) m_nYear = 2014;

            // Runs before the flag check, so a call made before the combo boxes exist leaves
            // m_bHandleDateSelection unchanged.
            if (ComboMonth == null || ComboYear == null) return;

            if (!m_bHandleDateSelection) {
                m_bHandleDateSelection = true;
                return;
            }
           
            // m_bChangingPage stays set until the normal end of the try block.
            m_bChangingPage = true;
            try
            {

                this.Cursor = System.Windows.Input.Cursors.Wait;

                // The page index comes from a different source per product type. Type 2 always
                // uses index 1, type 20 uses ComboDay, and every other type uses ComboMonth. Only
                // the ComboMonth branch keeps the previous index in m_nMonthOld, which the
                // image-copy step further down relies on.
                if(m_nProductType.Equals(Convert.ToByte(2))) m_nMonth = 1;
                else if(m_nProductType.Equals(Convert.ToByte(20))) m_nMonth = ComboDay.SelectedIndex;
                else
                {
                    m_nMonthOld = m_nMonth;
                    m_nMonth = ComboMonth.SelectedIndex;
                }

                // Product type 1 pins both the current and the old year to 2014. Otherwise the old
                // year is kept and the new one is parsed from the selected ComboYear item's text.
                // A non-numeric item throws, and the catch block logs it.
                if (m_nProductType.Equals(Convert.ToByte(1))) m_nYear = m_nYearOld = 2014;
                else
                {
                    m_nYearOld = m_nYear;
                    System.Windows.Controls.ComboBoxItem comboItem = (System.Windows.Controls.ComboBoxItem)ComboYear.SelectedItem;
                    m_nYear = System.Convert.ToInt32(comboItem.Content.ToString());

                    // Mirrors the year into ComboYearSaveAsImage by matching item text. If no item
                    // matches, that combo keeps its selection.
                    foreach (System.Windows.Controls.ComboBoxItem item in ComboYearSaveAsImage.Items)
                    {
                        if (item.Content.ToString().Equals(m_nYear.ToString()))
                        {
                            ComboYearSaveAsImage.SelectedItem = item;
                            break;
                        }
                    }
                }

                // An existing page is restored from CalendarSettings.xml. The images are made
                // transparent first and MonthChanged sets the title before the stored settings are
                // applied.
                if (IsPageInXML(m_nYear, m_nMonth))
                {

                    foreach (MyImageControl image in ArrayImages) image.Opacity = 0;

                    MonthChanged();
                    GetSettingsFromXML("CalendarSettings.xml", false, bReadPageSize, false);
                }
                else
                {

                    // A template name of two characters or fewer means no template is selected. In
                    // that case the new page skips both template loading and the holiday restore
                    // below, and goes straight to MonthChanged.
                    if (m_strSelectedTemplate.Length > 2)
                    {

                        // Loading a template or resetting the page can overwrite the holiday
                        // settings on m_DateControl. They are captured here and written back after
                        // either branch.
                        bool bPublicHolidays = m_DateControl.m_bPublicHolidays;
                        string strPublicHolidaysCountry = m_DateControl.m_strPublicHolidaysCountry;

                        // The whole page comes from the template when the layout-template option
                        // is checked, or when PanelBasic4NewPages is collapsed. MonthChanged
                        // collapses that panel for every product type except 0, 1 and 3. Otherwise
                        // the current layout is kept and only day data is cleared.
                        if (NewPageCalendar_LayoutTemplate.IsChecked.Value ||
                            PanelBasic4NewPages.Visibility.Equals(Visibility.Collapsed))
                        {

                            // The page is hidden while the template is applied and shown again at
                            // the end of this branch. The catch block also resets it to 1.
                            CanvasPage.Opacity = 0;

                            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                            {

                                // A template missing from isolated storage triggers a warning. The
                                // code then calls SaveAsTemplate with the same name before reading
                                // it.
                                if (!isoStore.FileExists(m_strSelectedTemplate))
                                {

                                    MessageBox.Show(Application.Current.MainWindow, "Vorlage [" + m_strSelectedTemplate + "] wird neu erstellt.", "Vorlage nicht gefunden", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);

                                    SaveAsTemplate(m_strSelectedTemplate);
                                }

                                FileInfo fileInfo = new FileInfo(m_strSelectedTemplate);

                                // Only the extensions .dwv and .xml are handled. Any other
                                // extension skips straight to the day-kind reset.
                                if (fileInfo.Extension.Equals(".dwv"))
                                {

                                    // A .dwv template is opened through OpenTemplateFromZip, and
                                    // its settings are then read from templates/temp.
                                    // GetLastOpenedPage and GetSettingsFromXML can change m_nMonth
                                    // and m_nYear, so both are saved first and put back after
                                    // loading.
                                    OpenTemplateFromZip(m_strSelectedTemplate);

                                    int nOldMonth = m_nMonth;
                                    int nOldYear = m_nYear;

                                    const string strSettingsFile = "templates/temp";

                                    GetLastOpenedPage(strSettingsFile + "/CalendarSettings.xml");

                                    GetSettingsFromXML(strSettingsFile + "/CalendarSettings.xml", true, false, true);

                                    // Restores the page index into both m_nMonth and ComboDay.
                                    ComboDay.SelectedIndex = m_nMonth = nOldMonth;
                                    m_nYear = nOldYear;

                                    foreach (System.Windows.Controls.ComboBoxItem item in ComboYear.Items)
                                    {
                                        if (item.Content.ToString().Equals(m_nYear.ToString()))
                                        {
                                            // m_bUpdateControlsRunning is held true only while
                                            // ComboYear's selection is set back to the restored
                                            // year.
                                            m_bUpdateControlsRunning = true;
                                            ComboYear.SelectedItem = item;
                                            m_bUpdateControlsRunning = false;
                                            break;
                                        }
                                    }

                                    {
                                        // Copies the template's images into the project under the
                                        // current year and month. These are the same
                                        // image_{year}_{month}_{number}.png names used when
                                        // loading and copying page images elsewhere in this file.
                                        string strSourceDir = strSettingsFile + "/images";
                                        if (isoStore.DirectoryExists(strSourceDir))
                                        {
                                            string[] strFiles = isoStore.GetFileNames(strSourceDir + "\\image_*.png");
                                            for (int n = 0; n < strFiles.Length; n++)
                                            {
                                                FileInfo fileInfoTemp = new FileInfo(strFiles[n]);
                                                string strFile = fileInfoTemp.Name;

                                                string strDestinationDir = m_strProjectName + "/images";
                                                if (!isoStore.DirectoryExists(strDestinationDir)) isoStore.CreateDirectory(strDestinationDir);

                                                // The image number is the fourth
                                                // underscore-separated part of the name without its
                                                // extension. For example, image_2014_3_5.png gives
                                                // image_2014_3_5, which splits into image, 2014, 3
                                                // and 5, and the result is 5.
                                                string strImageNr = fileInfoTemp.Name.Substring(0, fileInfoTemp.Name.Length - fileInfoTemp.Extension.Length).Split('_')[3];
                                                string strNewFile = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + strImageNr + ".png";

                                                // An existing file with the target name is deleted
                                                // first, so the template image replaces it.
                                                if (isoStore.FileExists(strNewFile)) isoStore.DeleteFile(strNewFile);

                                                isoStore.CopyFile(strSourceDir + "/" + strFile, strNewFile);

                                            }
                                        }
                                    }
                                }
                                else if (fileInfo.Extension.Equals(".xml"))
                                {

                                    // A plain .xml template is read directly, with the same flags
                                    // as the settings read in the .dwv branch.
                                    GetSettingsFromXML(m_strSelectedTemplate, true, false, true);

                                }

                                // Day kinds on both date controls are reset after the template is
                                // applied, whichever extension it had.
                                m_DateControl.ResetDayKinds();
                                m_DateControl02.ResetDayKinds();

                                GetVorgabenFromXML();
                            }

                            CanvasPage.Opacity = 1;

                        }
                        else
                        {

                            // Keeps the current layout but clears the day data on both date
                            // controls: the colours of all 31 day cells and all 10 text lines
                            // under each day.
                            for (int n = 0; n < 31; n++)
                            {
                                m_DateControl.SetDayColor(n, Colors.Transparent);
                                m_DateControl02.SetDayColor(n, Colors.Transparent);
                                for (int nLine = 0; nLine < 10; nLine++)
                                {
                                    m_DateControl.SetTextBelowDay(n, nLine, "");
                                    m_DateControl02.SetTextBelowDay(n, nLine, "");
                                }
                            }

                            m_DateControl.ResetDayKinds();
                            m_DateControl02.ResetDayKinds();

                            // The first argument passed to SetBackgroundColor is false, in
                            // contrast to the template branch, which loads settings instead.
                            SetBackgroundColor(false, false);

                            foreach (MyTextControl textControl in ArrayTexts)
                            {
                                if(textControl.Visibility.Equals(Visibility.Visible))
                                {
                                    // Only a visible text field flagged as the free-days field is
                                    // refilled, with the holiday text for the new page. If that
                                    // text is empty, the placeholder "Hier Text einfügen" is used
                                    // instead.
                                    if(textControl.m_bIsFreeDaysTextField)
                                    {
                                        string strText = GetHolidays4Textfield();
                                        if (strText.Length < 1) strText = "Hier Text einfügen";
                                        textControl.SetText(strText, 0);
                                    }
                                }
                            }

                            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                // Carries the previous page's images to the new page by copying
                                // image numbers 0 to 39 from the old year and month names. The
                                // copy overwrites existing targets and is skipped when old and new
                                // names are the same. Numbers 40 and above are not copied.
                                for(int n = 0; n < 40; n++)
                                {
                                    string strPicFileOld = m_strProjectName + "/images/image_" + m_nYearOld.ToString() + "_" + m_nMonthOld.ToString() + "_" + n.ToString() + ".png";
                                    if (isoStore.FileExists(strPicFileOld))
                                    {
                                        string strPicFileNew = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + n.ToString() + ".png";
                                        if (!strPicFileOld.Equals(strPicFileNew))
                                        {
                                            isoStore.CopyFile(strPicFileOld, strPicFileNew, true);
                                        }
                                    }
                                }
                            }
                        }

                        // Writes back the holiday flag and region captured before the template was
                        // applied.
                        CheckPublicHolidays.IsChecked = bPublicHolidays;
                        m_DateControl.m_strPublicHolidaysCountry = strPublicHolidaysCountry;

                        // m_strPublicHolidaysStaat decides which region combo box is synced:
                        // Deutschland, Schweiz or Österreich. The items of these combos are plain
                        // strings, so they are compared directly rather than through
                        // ComboBoxItem.Content. Any other value leaves all three combos unchanged.
                        if (m_DateControl.m_strPublicHolidaysStaat.Equals("Deutschland"))
                        {
                            foreach (string item in ComboFeiertageLaender.Items)
                            {
                                if (item.Equals(m_DateControl.m_strPublicHolidaysCountry))
                                {
                                    ComboFeiertageLaender.SelectedItem = item;
                                    break;
                                }
                            }

                        }
                        else if (m_DateControl.m_strPublicHolidaysStaat.Equals("Schweiz"))
                        {
                            foreach (string item in ComboFeiertageLaenderSchweiz.Items)
                            {
                                if (item.Equals(m_DateControl.m_strPublicHolidaysCountry))
                                {
                                    ComboFeiertageLaenderSchweiz.SelectedItem = item;
                                    break;
                                }
                            }

                        }
                        else if (m_DateControl.m_strPublicHolidaysStaat.Equals("Österreich"))
                        {
                            foreach (string item in ComboFeiertageLaenderAu.Items)
                            {
                                if (item.Equals(m_DateControl.m_strPublicHolidaysCountry))
                                {
                                    ComboFeiertageLaenderAu.SelectedItem = item;
                                    break;
                                }
                            }

                        }

                        // The holidays are recomputed after the region selection has been
                        // restored.
                        SetPublicHolidays(true);
                    }

                    // Product type 2 shows month thumbnails. Each thumbnail keeps its own month
                    // and only takes the new year.
                    if (m_nProductType.Equals(Convert.ToByte(2)))
                    {

                        foreach (MyMonthThumbControl image in ArrayMonthThumbs)
                        {
                            image.SetDates(m_nYear, image.m_nMonth, true);
                        }
                    }

                    MonthChanged();

                    // UpdateControls runs once for each shown date control, with that control's
                    // m_bHasFocus set to true only for the duration of the call.
                    if (m_DateControl != null && m_DateControl.m_bShow)
                    {
                        m_DateControl.m_bHasFocus = true;
                        UpdateControls();
                        m_DateControl.m_bHasFocus = false;

                    }
                    if (m_DateControl02 != null && m_DateControl02.m_bShow)
                    {
                        m_DateControl02.m_bHasFocus = true;
                        UpdateControls();
                        m_DateControl02.m_bHasFocus = false;
                    }
                }

                // Syncs ComboMonthThumbSelectYear to the year by item text on both paths, existing
                // page and new page.
                foreach (System.Windows.Controls.ComboBoxItem item in ComboMonthThumbSelectYear.Items)
                {
                    if (item.Content.ToString().Equals(m_nYear.ToString()))
                    {
                        ComboMonthThumbSelectYear.SelectedItem = item;
                        break;
                    }
                }

                // An undo snapshot is taken for each page change unless settings are being applied
                // in bulk.
                if (m_bHandleDateSelection) if (!m_bApplySettingsRunning) SaveUndoSettings(false);

                this.Cursor = Cursors.Wait;

                DoEvents();

                // During a bulk apply, the info panel shows the page being updated, as month /
                // year.
                if(m_bApplySettingsRunning)
                {
                    InfoPanel_Text.Text = "Aktualisiere " + m_nMonth.ToString() + " / " + m_nYear.ToString();
                    DoEvents();
                }

                LoadImageFromTemp();

                if (m_bApplySettingsRunning) DoEvents();

                SetZoom();

                UpdateActivation();

                m_bChangingPage = false;

                // The wait cursor stays on while a bulk apply or an upload is running.
                // ButtonPrintAll_Click sets m_bUploadRunning for the whole print job.
                if(!m_DateControl.m_bUploadRunning && !m_bApplySettingsRunning) this.Cursor = null;

            }
            catch (Exception ex)
            {
                this.Cursor = null;
                CanvasPage.Opacity = 1;
                AddError("Date_SelectionChanged", ex.Message);
            }
        }
        /// <summary>
        /// Returns the German month name for 1 to 12. Month 0 and any value outside 1 to 12 return
        /// an empty string.
        /// </summary>
        private string GetMonthName(int nMonth)
        {
            string month = "";
            //deutsch
            switch (nMonth)
            {
                case 0: month = ""; break;
                case 1: month = "Januar"; break;
                case 2: month = "Februar"; break;
                case 3: month = "März"; break;
                case 4: month = "April"; break;
                case 5: month = "Mai"; break;
                case 6: month = "Juni"; break;
                case 7: month = "Juli"; break;
                case 8: month = "August"; break;
                case 9: month = "September"; break;
                case 10: month = "Oktober"; break;
                case 11: month = "November"; break;
                case 12: month = "Dezember"; break;
            }

            return month;
        }

        /// <summary>
        /// Builds the title for page nPage of a weekly calendar. The result has the form "Woche
        /// {week}", a line break, then the month or months the week touches and the year. It
        /// returns an empty string when nPage is 0 or larger than the number of distinct weeks in
        /// the year.
        /// </summary>
        private string GetMyWeekOfYear(int nPage, int nYear)
        {
            string strTextBefore = "";

            // Uses the current culture's calendar with first-four-day weeks starting on Monday.
            // Early January days can therefore carry the last week number of the previous year.
            System.Globalization.Calendar myCal = DateTimeFormatInfo.CurrentInfo.Calendar;
            int nWeekOfYear = 0, nWeekOfYearOld = 0, nCount = 0;
            bool bFound = false;
            for (int nCurrentMonth = 1; nCurrentMonth <= 12; nCurrentMonth++)
            {
                for (int nDay = myCal.GetDaysInMonth(nYear, nCurrentMonth), nNumDay = 1; nNumDay <= nDay; nNumDay++)
                {
                    DateTime myDT1 = new DateTime(nYear, nCurrentMonth, nNumDay);
                    nWeekOfYear = myCal.GetWeekOfYear(myDT1, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

                    // Walks every day of the year and counts a page each time the week number
                    // changes. nWeekOfYearOld starts at 0, so 1 January always counts as page 1,
                    // even when its week number is 52 or 53.
                    if (nWeekOfYear != nWeekOfYearOld)
                    {
                        nWeekOfYearOld = nWeekOfYear;
                        nCount++;

                        if (nCount.Equals(nPage))
                        {
                            bool b = false;
                            // Collects every month from the current one through December that has
                            // a day in the matched week. The break only leaves the day loop, so a
                            // week spanning two months yields a label such as "Januar / Februar".
                            for (int n2 = nCurrentMonth; n2 <= 12; n2++)
                            {
                                for (int nDay2 = myCal.GetDaysInMonth(nYear, n2), nNumDay2 = 1; nNumDay2 <= nDay2; nNumDay2++)
                                {
                                    DateTime myDT2 = new DateTime(nYear, n2, nNumDay2);
                                    if (myCal.GetWeekOfYear(myDT2, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday).Equals(nWeekOfYear))
                                    {

                                        if (!b) strTextBefore = GetMonthName(n2);
                                        else strTextBefore += " / " + GetMonthName(n2);
                                        b = true;
                                        break;
                                    }
                                }
                            }
                            strTextBefore += " " + nYear.ToString();

                            // The first page becomes "Dezember {year-1} / Januar {year}" unless 1
                            // January is a Monday. Page m_DateControl.GetNumberOfWeeks(nYear)
                            // becomes "Dezember {year} / Januar {year+1}" unless 31 December is a
                            // Sunday.
                            if (nCount.Equals(1))
                            {
                                DateTime dt = new DateTime(nYear, 1, 1); // der 1. Januar
                                DayOfWeek day = myCal.GetDayOfWeek(dt);
                                if (!day.Equals(DayOfWeek.Monday)) strTextBefore = "Dezember " + (nYear - 1).ToString() + " / Januar " + nYear.ToString();
                            }
                            else if (nCount.Equals(m_DateControl.GetNumberOfWeeks(nYear)))
                            {
                                DateTime dt = new DateTime(nYear, 12, 31); // der 31. Dezember
                                if (!myCal.GetDayOfWeek(dt).Equals(DayOfWeek.Sunday)) strTextBefore = "Dezember " + (nYear).ToString() + " / Januar " + (nYear + 1).ToString();

                            }

                            strTextBefore = "Woche " + nWeekOfYear.ToString() + "\n" + strTextBefore;
                            bFound = true;
                            break;
                        }
                    }
                }
                if (bFound) break;
            }

            return strTextBefore;
        }

        /// <summary>
        /// Sets the page title on the first text control and shows or hides the option panels for
        /// the current product type and page index. Product types above 9 return at once, except
        /// type 20.
        /// </summary>
        private void MonthChanged()
        {
            if (m_nProductType > 9 && !m_nProductType.Equals(Convert.ToByte(20))) return;
            
            try
            {
                string strMonth = "";

                // Product types 0 and 1 map the page index directly to a month name, with the same
                // table as GetMonthName.
                if(m_nProductType.Equals(Convert.ToByte(0)) || m_nProductType.Equals(Convert.ToByte(1)))
                {
                    switch (m_nMonth)
                    {
                        case 0: strMonth = ""; break;
                        case 1: strMonth = "Januar"; break;
                        case 2: strMonth = "Februar"; break;
                        case 3: strMonth = "März"; break;
                        case 4: strMonth = "April"; break;
                        case 5: strMonth = "Mai"; break;
                        case 6: strMonth = "Juni"; break;
                        case 7: strMonth = "Juli"; break;
                        case 8: strMonth = "August"; break;
                        case 9: strMonth = "September"; break;
                        case 10: strMonth = "Oktober"; break;
                        case 11: strMonth = "November"; break;
                        case 12: strMonth = "Dezember"; break;
                    }
                }

                // Product type 3 has two pages per month, so page p maps to month (p + 1) / 2. For
                // example, pages 5 and 6 both give März.
                if (m_nProductType.Equals(Convert.ToByte(3)))
                {
                    switch (m_nMonth)
                    {
                        case 0: strMonth = ""; break;
                        case 1:
                        case 2: strMonth = "Januar"; break;
                        case 3:
                        case 4: strMonth = "Februar"; break;
                        case 5:
                        case 6: strMonth = "März"; break;
                        case 7:
                        case 8: strMonth = "April"; break;
                        case 9:
                        case 10: strMonth = "Mai"; break;
                        case 11:
                        case 12: strMonth = "Juni"; break;
                        case 13:
                        case 14: strMonth = "Juli"; break;
                        case 15:
                        case 16: strMonth = "August"; break;
                        case 17:
                        case 18: strMonth = "September"; break;
                        case 19:
                        case 20: strMonth = "Oktober"; break;
                        case 21:
                        case 22: strMonth = "November"; break;
                        case 23:
                        case 24: strMonth = "Dezember"; break;
                    }
                }

                // Product type 4 labels page 0 "Wochenkalender " and every other page by its week
                // through GetMyWeekOfYear.
                if (m_nProductType.Equals(Convert.ToByte(4)))
                {
                    if(m_nMonth.Equals(0)) strMonth = "Wochenkalender ";
                    else strMonth = GetMyWeekOfYear(m_nMonth, m_nYear);
                }

                if (m_nProductType.Equals(Convert.ToByte(20)))
                {
                    if (m_nMonth.Equals(0)) strMonth =  "Weihnachts\nCountdown\nKalender";
                    else
                    {
                        // Product type 20 maps page p to day p + 5 of December in m_nYear. Page 1
                        // is 6 December with 18 days left, and page 19 is 24 December with the
                        // Heilig Abend line. An index above 26 would make the DateTime constructor
                        // throw, and the error is logged.
                        int n = m_nMonth + 5;
                        int nTageBisWeihnachten = 24 - n;

                        System.DateTime today = new System.DateTime(m_nYear, 12, n);
                        // The weekday name is always formatted in German, whatever the current
                        // culture.
                        var culture = new System.Globalization.CultureInfo("de-DE");
                        string strDay = today.ToString("dddd", culture);

                        if (n.Equals(24)) strMonth = strDay + ", 24. Dezember " + m_nYear.ToString() + "\nHeilig Abend";
                        else if (n.Equals(23)) strMonth = strDay + ", " + n.ToString() + ". Dezember " + m_nYear.ToString() + "\nMorgen ist Weihnachten";
                        else strMonth = strDay + ", " + n.ToString() + ". Dezember " + m_nYear.ToString() + "\nNoch " + nTageBisWeihnachten.ToString() + " Tage bis Weihnachten";
                    }
                }

                {
                    int n = 0;
                    foreach (MyTextControl textControl in ArrayTexts)
                    {
                        if (textControl != null)
                        {
                            // The font size scales with page height: height / 2000 ×
                            // m_dFontSizeRel. For example, a 4000-unit page with a relative size
                            // of 30 gives 60.
                            double dSize = (CanvasPage.Height / 2000d) * textControl.m_dFontSizeRel;

                            // Only the first entry of ArrayTexts gets the title. If that entry is
                            // null, n still advances and no text is set.
                            if (n == 0)
                            {
                                if (m_nProductType == 0 || 3 == m_nProductType) { if (m_nMonth.Equals(0)) textControl.SetText(m_nYear.ToString(), dSize); else textControl.SetText(strMonth + " " + m_nYear.ToString(), dSize); }
                                else if (4 == m_nProductType) { if (m_nMonth.Equals(0)) textControl.SetText(strMonth + " " + m_nYear.ToString(), dSize); else textControl.SetText(strMonth, dSize); }
                                else if (1 == m_nProductType) { if (strMonth.Length < 1) strMonth = "Kalender"; textControl.SetText(strMonth, dSize); }
                                else if (2 == m_nProductType) textControl.SetText(m_nYear.ToString(), dSize);
                                else if (20 == m_nProductType) textControl.SetText(strMonth, dSize);
                                break;
                            }
                        }
                        n++;
                    }
                }
                // The ternary applies to the whole || chain. Both checkboxes are collapsed for the
                // listed product types or whenever the page index is 0.
                CheckApply_2Cover.Visibility = CheckApply_DataMatrix.Visibility = m_nProductType.Equals(Convert.ToByte(2)) ||
                                                                                 m_nProductType.Equals(Convert.ToByte(10)) ||
                                                                                 m_nProductType.Equals(Convert.ToByte(11)) ||
                                                                                 m_nProductType.Equals(Convert.ToByte(20)) ||
                                                                                 m_nMonth.Equals(0) ? Visibility.Collapsed : Visibility.Visible;
                // DataMatrix is unchecked only when the product type hides it. Hiding it on page 0
                // keeps the user's choice.
                if(CheckApply_DataMatrix.Visibility.Equals(Visibility.Collapsed))
                {
                    if (m_nProductType.Equals(Convert.ToByte(2)) ||
                        m_nProductType.Equals(Convert.ToByte(10)) ||
                        m_nProductType.Equals(Convert.ToByte(11)) ||
                        m_nProductType.Equals(Convert.ToByte(20))) CheckApply_DataMatrix.IsChecked = false;
                }

                // Date_SelectionChanged reads this panel's visibility. When it is collapsed, new
                // pages are always built from the template.
                PanelBasic4NewPages.Visibility = m_nProductType.Equals(Convert.ToByte(0)) ||
                                                 m_nProductType.Equals(Convert.ToByte(1)) ||
                                                 m_nProductType.Equals(Convert.ToByte(3)) ? Visibility.Visible:Visibility.Collapsed;
                PanelBasic4NewPages.IsEnabled = m_nMonth == 0 ? false : true;

                CloseColorSelector();
                CloseFontSelector();
            }
            catch (Exception ex)
            {
                AddError("MonthChanged", ex.Message);
            }
        }

        /// <summary>
        /// Prints the current page as one bitmap, scaled to the printable area or at a fixed
        /// 300-per-inch size. Canvas helpers and selection are hidden while printing and restored
        /// afterwards, including when the dialog is cancelled.
        /// </summary>
        private void ButtonPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
                if (printDialog.ShowDialog() == true)
                {
                    {
                        CanvasBinding.Visibility = Visibility.Hidden;

                        MakeSmartGuidesVisible(false);

                        DeactivateAllObjects();

                        m_SmartGuideV.Visibility = Visibility.Hidden;
                        m_SmartGuideH.Visibility = Visibility.Hidden;

                        UpdateActivation();

                        // Rotation is considered only when the printable area and the page differ
                        // in orientation. For example, a portrait printable area with a landscape
                        // page leaves the choice to CheckPrintRotateAuto; matching orientations
                        // never rotate.
                        bool b1 = printDialog.PrintableAreaHeight > printDialog.PrintableAreaWidth;
                        bool b2 = CanvasPage.Height >= CanvasPage.Width;
                        bool bAutoRotate = b1.Equals(b2) ? false : (bool)CheckPrintRotateAuto.IsChecked;

                        System.Windows.Controls.Canvas printCanvas = new System.Windows.Controls.Canvas();
                        System.Windows.Controls.Image image = new System.Windows.Controls.Image();

                        // Nearest-neighbour scaling keeps the rendered pixels sharp. Uniform
                        // stretch keeps the page's aspect ratio when the image box is stretched to
                        // the whole printable area.
                        RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.NearestNeighbor);
                        image.Stretch = System.Windows.Media.Stretch.Uniform;

                        printCanvas.Width = printDialog.PrintableAreaWidth;
                        printCanvas.Height = printDialog.PrintableAreaHeight;

                        if ((bool)RadioPrintFit.IsChecked)
                        {
                            image.Width = printDialog.PrintableAreaWidth;
                            image.Height = printDialog.PrintableAreaHeight;
                        }
                        else
                        {
                            // In no-resize mode, canvas pixels are taken as 300 per inch and
                            // converted to WPF's 96-per-inch print units. For example, 3508 × 96 /
                            // 300 = 1122.56 units. When rotated, width and height are swapped to
                            // match the turned bitmap.
                            double d1 = CanvasPage.Width * 96d / 300d;
                            double d2 = CanvasPage.Height * 96d / 300d;

                            if (bAutoRotate)
                            {
                                d1 = CanvasPage.Height * 96d / 300d;
                                d2 = CanvasPage.Width * 96d / 300d;
                            }

                            // Separate Yes/No prompts appear for excessive width and for excessive
                            // height. Answering anything but Yes ends the method.
                            if (d1 > printDialog.PrintableAreaWidth)
                            {
                                MessageBoxResult msg = MessageBox.Show(Application.Current.MainWindow, "Die Größe der zu druckenden Datei überschreitet den druckbaren Bereichs.\nTrotzdem drucken?", "Drucken", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                if (!msg.Equals(MessageBoxResult.Yes)) return;
                            }

                            if (d2 > printDialog.PrintableAreaHeight)
                            {
                                if (!MessageBox.Show(Application.Current.MainWindow, "Die Größe der zu druckenden Datei überschreitet den druckbaren Bereichs.\nTrotzdem drucken?", "Drucken", MessageBoxButton.YesNo, MessageBoxImage.Question).Equals(MessageBoxResult.Yes)) return;

                            }

                            image.Width = d1;
                            image.Height = d2;
                        }

                        // The bitmap is created at the current page size and reused until the
                        // page size changes.
                        if (m_RenderTargetBitmap == null ||
                            m_RenderTargetBitmap.PixelWidth != System.Convert.ToInt32(CanvasPage.Width) ||
                            m_RenderTargetBitmap.PixelHeight != System.Convert.ToInt32(CanvasPage.Height))
                            m_RenderTargetBitmap = new RenderTargetBitmap((System.Convert.ToInt32(CanvasPage.Width)), (System.Convert.ToInt32(CanvasPage.Height)),
                                96d, 96d, PixelFormats.Default);

                        // The bitmap is 96 dpi with one pixel per canvas unit, so its pixel size
                        // equals CanvasPage's size.
                        m_RenderTargetBitmap.Render(CanvasPage);

                        if (bAutoRotate)
                        {
                            TransformedBitmap tempBitmap = new TransformedBitmap();
                            tempBitmap.BeginInit();
                            tempBitmap.Source = m_RenderTargetBitmap;
                            // A 90-degree turn swaps the bitmap's width and height, which matches
                            // the image box sizes swapped earlier.
                            RotateTransform transform = new RotateTransform(90);
                            tempBitmap.Transform = transform;
                            tempBitmap.EndInit();

                            image.Source = tempBitmap;
                        }
                        else
                        {
                            image.Source = m_RenderTargetBitmap;
                        }

                        printCanvas.Children.Add(image);

                        // In no-resize mode the image is centred with offsets of half the leftover
                        // space, which are negative when the page is larger than the area. In fit
                        // mode the image fills the canvas from its top left corner.
                        if ((bool)RadioPrintNoResize.IsChecked)
                        {
                            System.Windows.Controls.Canvas.SetLeft(image, (printCanvas.Width - image.Width) / 2);
                            System.Windows.Controls.Canvas.SetTop(image, (printCanvas.Height - image.Height) / 2);
                        }

                        // The print canvas is never placed in a window, so it has to be measured
                        // and arranged by hand before PrintVisual can lay it out at the printable
                        // size.
                        printCanvas.Measure(new System.Windows.Size(printCanvas.Width, printCanvas.Height));
                        printCanvas.Arrange(new Rect(new System.Windows.Size(printCanvas.Width, printCanvas.Height)));
                        printDialog.PrintVisual(printCanvas, m_strProjectName);
                        image = null;
                        printCanvas = null;
                    }
                }

                CanvasBinding.Visibility = Visibility.Visible;
                MakeSmartGuidesVisible(true);
            }
            catch (Exception ex)
            {
                AddError("ButtonPrint_Click", ex.Message);
            }
        }

        /// <summary>
        /// Prints every stored page of the project. It uses one print dialog and reuses one canvas
        /// and one image, with the same size and rotation setup as ButtonPrint_Click. Each page is
        /// shown in the editor through Date_SelectionChanged or GetPageCollage, rendered into
        /// m_RenderTargetBitmap and sent as its own PrintVisual job.
        /// </summary>
        private void ButtonPrintAll_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                CanvasBinding.Visibility = Visibility.Hidden;

                MakeSmartGuidesVisible(false);

                DeactivateAllObjects();

                UpdateActivation();

                bool bAutoRotate = (printDialog.PrintableAreaHeight > printDialog.PrintableAreaWidth).Equals(CanvasPage.Height >= CanvasPage.Width) ? false : (bool)CheckPrintRotateAuto.IsChecked;

                System.Windows.Controls.Canvas printCanvas = new System.Windows.Controls.Canvas();
                System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.NearestNeighbor);
                image.Stretch = System.Windows.Media.Stretch.Uniform;

                printCanvas.Width = printDialog.PrintableAreaWidth;
                printCanvas.Height = printDialog.PrintableAreaHeight;

                if ((bool)RadioPrintFit.IsChecked)
                {
                    image.Width = printDialog.PrintableAreaWidth;
                    image.Height = printDialog.PrintableAreaHeight;
                }
                else
                {
                    double d1 = CanvasPage.Width * 96d / 300d;
                    double d2 = CanvasPage.Height * 96d / 300d;

                    if (bAutoRotate)
                    {
                        d1 = CanvasPage.Height * 96d / 300d;
                        d2 = CanvasPage.Width * 96d / 300d;
                    }

                    if (d1 > printDialog.PrintableAreaWidth)
                    {
                        MessageBoxResult msg = MessageBox.Show(Application.Current.MainWindow, "Die Größe der zu druckenden Datei überschreitet den druckbaren Bereichs.\nTrotzdem drucken?", "Drucken", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (!msg.Equals(MessageBoxResult.Yes)) return;
                    }

                    if (d2 > printDialog.PrintableAreaHeight)
                    {
                        if (!MessageBox.Show(Application.Current.MainWindow, "Die Größe der zu druckenden Datei überschreitet den druckbaren Bereichs.\nTrotzdem drucken?", "Drucken", MessageBoxButton.YesNo, MessageBoxImage.Question).Equals(MessageBoxResult.Yes)) return;

                    }

                    image.Width = d1;
                    image.Height = d2;
                }

                // Every page is printed for the year that was selected when printing started.
                int nOldYear = m_nYear;
                m_bHandleDateSelection = true;

                // Setting m_bUploadRunning keeps Date_SelectionChanged from clearing the wait
                // cursor while the job runs.
                m_DateControl.m_bUploadRunning = true;

                TabEditor.IsEnabled = true;
                TabEditor.IsSelected = true;

                // The loop runs from nPageOffset through nNrOfPages inclusive. Types 0 and 1 give
                // pages 0 to 12, type 3 pages 0 to 24, and type 20 pages 0 to 19. Type 10 covers
                // pages 1 to m_nNrOfPages, and any other type covers pages 0 and 1.
                int nNrOfPages = 1;
                int nPageOffset = 0;

                switch (m_nProductType)
                {
                    case 0:
                    case 1: nNrOfPages = 12; break;
                    case 2: break;
                    case 3: nNrOfPages = 24; break;
                    case 4: nNrOfPages = m_nNumberOfWeeks; break;
                    case 10:
                        nNrOfPages = m_nNrOfPages;
                        nPageOffset = 1;
                        break;
                    case 20: nNrOfPages = 19; break;
                }

                bool bErr = false;

                for (int n = nPageOffset; n <= nNrOfPages; n++)
                {
                    // Pages not stored in the settings are skipped. Only the first skipped page
                    // shows a notice.
                    if (!IsPageInXML(nOldYear, n))
                    {
                        if (!bErr)
                        {
                            MessageBox.Show(Application.Current.MainWindow, "Die Seite " + n.ToString() + " / " + nOldYear.ToString() + " wurde noch nicht bearbeitet.\nDieser Hinweis wir nur einmal pro Druckauftrag angezeigt.", "Drucken", MessageBoxButton.OK, MessageBoxImage.Information);
                            bErr = true;
                        }
                        continue;
                    }

                    printCanvas.Children.Clear();
                    // Clearing m_bHandleDateSelection before changing a combo box makes the next
                    // Date_SelectionChanged call return without work. The flag is set back to true
                    // just before the explicit Date_SelectionChanged(false) call. That call passes
                    // false, so the stored page size is not read again.
                    m_bHandleDateSelection = false;

                    if (m_nProductType.Equals(Convert.ToByte(20)))
                    {
                        ComboDay.SelectedIndex = n;
                        m_bHandleDateSelection = true;
                        Date_SelectionChanged(false);
                    }
                    else if(m_nProductType.Equals(Convert.ToByte(10)))
                    {
                        // ComboPage is zero-based, while the loop for type 10 starts at 1.
                        ComboPage.SelectedIndex = n-1;
                        m_bHandleDateSelection = true;
                        GetPageCollage(ComboPage.SelectedIndex + 1);
                    }
                    else
                    {
                        ComboMonth.SelectedIndex = n;

                        // The flag is cleared again before the year combo is set, so that
                        // selection change is also swallowed.
                        m_bHandleDateSelection = false;

                        foreach (System.Windows.Controls.ComboBoxItem item in ComboYear.Items)
                        {
                            if (item.Content.ToString().Equals(nOldYear.ToString()))
                            {
                                ComboYear.SelectedItem = item;
                                break;
                            }
                        }

                        m_bHandleDateSelection = true;
                        Date_SelectionChanged(false);
                    }

                    m_DateControl.UpdateLayout();
                    // Blocks the UI thread for three seconds before each page is rendered, so a
                    // 13-page job waits at least 39 seconds. DoEvents then runs pending dispatcher
                    // work.
                    Thread.Sleep(3000);
                    CanvasPage.UpdateLayout();
                    DoEvents();

                    // The bitmap is recreated only when the page size differs from its pixel size,
                    // so pages of equal size reuse one bitmap.
                    if (m_RenderTargetBitmap == null ||
                        m_RenderTargetBitmap.PixelWidth != System.Convert.ToInt32(CanvasPage.Width) ||
                        m_RenderTargetBitmap.PixelHeight != System.Convert.ToInt32(CanvasPage.Height))
                        m_RenderTargetBitmap = new RenderTargetBitmap((System.Convert.ToInt32(CanvasPage.Width)), (System.Convert.ToInt32(CanvasPage.Height)),
                               96d, 96d, PixelFormats.Default);
                    m_RenderTargetBitmap.Render(CanvasPage);

                    if (bAutoRotate)
                    {
                        TransformedBitmap tempBitmap = new TransformedBitmap();
                        tempBitmap.BeginInit();
                        tempBitmap.Source = m_RenderTargetBitmap;
                        RotateTransform transform = new RotateTransform(90);
                        tempBitmap.Transform = transform;
                        tempBitmap.EndInit();

                        image.Source = tempBitmap;
                    }
                    else
                    {
                        image.Source = m_RenderTargetBitmap;
                    }

                    printCanvas.Children.Add(image);

                    if ((bool)RadioPrintNoResize.IsChecked)
                    {
                        System.Windows.Controls.Canvas.SetLeft(image, (printCanvas.Width - image.Width) / 2);
                        System.Windows.Controls.Canvas.SetTop(image, (printCanvas.Height - image.Height) / 2);
                    }

                    printCanvas.Measure(new System.Windows.Size(printCanvas.Width, printCanvas.Height));
                    printCanvas.Arrange(new Rect(new System.Windows.Size(printCanvas.Width, printCanvas.Height)));
                    printDialog.PrintVisual(printCanvas, m_strProjectName);

                    DoEvents();
                }

                image = null;
                printCanvas = null;

                CanvasBinding.Visibility = Visibility.Visible;
                MakeSmartGuidesVisible(true);

                // After the job, the selected tab switches to TabOrder, whereas the start of the
                // job had selected TabEditor.
                this.TabOrder.IsSelected = true;

                m_DateControl.m_bUploadRunning = false;

            }
        }
    }
}
