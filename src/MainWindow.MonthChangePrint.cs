/*
 * Switches the calendar page shown in the designer when the month, day or year selection changes,
 * builds the header text for the new page, and prints the page. Date_SelectionChanged reads the
 * new month and year from the combo boxes. It then either reloads a page already stored in the XML
 * settings or creates a new page, from the selected template or by clearing the previous page and
 * copying its images. In both cases it calls MonthChanged to set the header text and panel
 * visibility. For weekly pages MonthChanged uses GetMyWeekOfYear, which uses GetMonthName.
 * ButtonPrint_Click renders the page canvas to a bitmap, rotates it if needed, places it on a
 * canvas the size of the printer's printable area and prints it. All methods share the window
 * fields m_nProductType, m_nMonth and m_nYear.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
 
namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Handles a change of the page selection; bReadPageSize is passed on to GetSettingsFromXML
        /// only when the page already exists in the XML settings.
        /// </summary>
        private void Date_SelectionChanged(bool bReadPageSize= true)
        {
            // Product types 10 and 11 ignore page selection completely, before any state is
            // touched.
            if (m_nProductType.Equals(10)||m_nProductType.Equals(11))
            { 
                return;
            }
            // For product type 12 the year is set to 2014 first; unless a guard below returns,
            // this value is copied into m_nYearOld before ComboYear overwrites m_nYear.
            if (m_nProductType.Equals(12))
            {
                m_nYear = 2014;
            }
            // Both combo boxes are read below; if either is null the call does nothing.
            if (ComboMonth == null || ComboYear == null)
            {
                return;
            }
            // A cleared m_bHandleDateSelection swallows exactly one call and re-arms itself, so
            // the next selection change is handled normally.
            if (!m_bHandleDateSelection)
            {
                m_bHandleDateSelection = true;
                return;
            }

            // Raised for the whole page change and lowered again after the page is loaded.
            m_bChangingPage = true;
            try
            {
                Cursor = Cursors.Wait;

                // Product type 2 is pinned to month 1, type 20 takes its page index from ComboDay,
                // and all others from ComboMonth. Only the last case records m_nMonthOld, which
                // the image copy further down uses to find the previous page's files.
                if (m_nProductType.Equals(2))
                {                  
                    m_nMonth = 1;
                }
                else if (m_nProductType.Equals(20))
                {
                    m_nMonth = ComboDay.SelectedIndex;
                }
                else
                {
                    m_nMonthOld = m_nMonth;
                    m_nMonth = ComboMonth.SelectedIndex;
                }

                // Product type 1 fixes both years to 2014. The other types parse the selected
                // ComboYear item's text, so non-numeric content throws and ends in the catch
                // block. ComboYearSaveAsImage is then set to the item with the same text.
                if (m_nProductType.Equals(1))
                {
                    m_nYear = m_nYearOld = 2014;
                }
                else
                {
                    m_nYearOld = m_nYear;
                    ComboBoxItem item = (ComboBoxItem)ComboYear.SelectedItem;
                    m_nYear = Convert.ToInt32(item.Content.ToString());
                    foreach (ComboBoxItem itm in ComboYearSaveAsImage.Items)
                    {
                        if (itm.Content.ToString().Equals(m_nYear.ToString()))
                        {
                            ComboYearSaveAsImage.SelectedItem = itm;
                            break;
                        }
                    }
                }
                // A page already stored for this year and month is restored from the settings;
                // otherwise a new page is built below.
                bool bIsPageInXML = IsPageInXML(m_nYear, m_nMonth);
                if (bIsPageInXML)
                {
                    // Images are made invisible before MonthChanged runs and the stored page
                    // settings are read back in.
                    foreach (MyImageControl image in ArrayImages)
                    {
                        image.Opacity = 0;
                    }

                    MonthChanged();
                    GetSettingsFromXML("CalendarSettings.xml", false, bReadPageSize, false);
                }
                else
                {
                    // A template name longer than two characters counts as a selected template;
                    // shorter names skip all of the page setup and go straight to the header
                    // update.
                    if (m_strSelectedTemplate.Length > 2)
                    {                        
                        // The holiday flag and region are saved here and written back after the
                        // template or page reset, so the user's current holiday choice survives
                        // loading the template.
                        bool bSaveShowPublicHolidays = m_DateControl.m_bPublicHolidays;
                        string strSaveCountry = m_DateControl.m_strPublicHolidaysCountry;

                        // The template is applied when the layout-template option is checked, or
                        // when the basic panel is collapsed, which MonthChanged does for product
                        // types other than 0, 1 and 3.
                        if (NewPageCalendar_LayoutTemplate.IsChecked.Value || PanelBasic4NewPages.Visibility.Equals(Visibility.Collapsed))
                        {
                            // The page stays hidden while the template is applied and is shown
                            // again after the storage block; the catch block also restores it.
                            CanvasPage.Opacity = 0;
                            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                // A missing template file is first created from the current page
                                // under the same name, so the steps below have a file to read.
                                if (!store.FileExists(m_strSelectedTemplate))
                                {
                                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Vorlage [" + m_strSelectedTemplate + "] wird neu erstellt.", "Vorlage nicht gefunden", MessageBoxButton.OK, MessageBoxImage.Warning);
                                    SaveAsTemplate(m_strSelectedTemplate);                                   
                                }
                                FileInfo finfo = new FileInfo(m_strSelectedTemplate);
                                // A .dwv template goes through OpenTemplateFromZip, and its
                                // settings and images are then read from templates/temp.
                                if (finfo.Extension.Equals(".dwv"))
                                {                                    
                                    OpenTemplateFromZip(m_strSelectedTemplate);
                                    // The chosen month and year are kept because the settings
                                    // reads below can replace m_nMonth and m_nYear; both are
                                    // written back afterwards.
                                    int nSelectedMonth = m_nMonth;
                                    int nSelectedYear = m_nYear;

                                    string strTempDir = "templates/temp";

                                    GetLastOpenedPage(strTempDir + "/CalendarSettings.xml");

                                    // For the cover page (month 0) of product types 0, 1, 3 and 4,
                                    // m_nMonth is set back to 0 in case the call above changed it,
                                    // but only when the template actually contains a cover page
                                    // for this year.
                                    if (nSelectedMonth.Equals(0))
                                    {
                                        if (m_nProductType.Equals(0) || m_nProductType.Equals(1) || m_nProductType.Equals(3)|| m_nProductType.Equals(4))
                                        {
                                            if (IsPageInTemplate(m_nYear, 0, strTempDir+"/CalendarSettings.xml"))
                                            {
                                                m_nMonth = 0;
                                            }
                                        }
                                    }                                    

                                    // Applies the unpacked template settings to the page.
                                    GetSettingsFromXML(strTempDir + "/CalendarSettings.xml", true, false, true);

                                    // The chosen month is also written into
                                    // ComboDay.SelectedIndex, whatever the product type.
                                    ComboDay.SelectedIndex = m_nMonth = nSelectedMonth;
                                    m_nYear = nSelectedYear;
                                    foreach (ComboBoxItem itm in ComboYear.Items)
                                    {
                                        if (itm.Content.ToString().Equals(m_nYear.ToString()))
                                        {
                                            // m_bUpdateControlsRunning is held true only while the
                                            // year selection is set.
                                            m_bUpdateControlsRunning = true;
                                            ComboYear.SelectedItem = itm;
                                            m_bUpdateControlsRunning = false;
                                            break;
                                        }
                                    }
                                    // Template images are copied into the project's images folder
                                    // and renamed for the current page. Example:
                                    // image_2013_0_5.png splits into image, 2013, 0 and 5, so for
                                    // year 2024 and month 3 it becomes image_2024_3_5.png. A name
                                    // with fewer than four parts throws and ends in the catch
                                    // block.
                                    string strSourceDir = strTempDir + "/images";
                                    if (store.DirectoryExists(strSourceDir))
                                    {
                                        string[] strFiles = store.GetFileNames(strSourceDir + "\\image_*.png");
                                        for (int f = 0; f < strFiles.Length; f++)
                                        {
                                            FileInfo fileInfo = new FileInfo(strFiles[f]);
                                            string strFile = fileInfo.Name;
                                            string strDestDir = m_strProjectName + "/images";
                                            if (!store.DirectoryExists(strDestDir))
                                            {
                                                store.CreateDirectory(strDestDir);
                                            }
                                            string[] strFilenameParts = fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length).Split('_');
                                            string strImageNr = strFilenameParts[3];

                                            string strNewFilename = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + strImageNr + ".png";
                                            // The existing target is deleted first because the
                                            // two-argument IsolatedStorageFile.CopyFile does not
                                            // overwrite.
                                            if (store.FileExists(strNewFilename))
                                            {
                                                store.DeleteFile(strNewFilename);

                                            }
                                            store.CopyFile(strSourceDir + "/" + strFile, strNewFilename);
                                        }
                                    }
                                }
                                else if (finfo.Extension.Equals(".xml"))
                                {
                                    // A plain .xml template is read directly; other extensions
                                    // load no settings, but the day kinds are still reset.
                                    GetSettingsFromXML(m_strSelectedTemplate, true, false, true);
                                }
                                // Day kinds on both date controls are cleared before
                                // GetVorgabenFromXML runs.
                                m_DateControl.ResetDayKinds();
                                m_DateControl02.ResetDayKinds();
                                GetVorgabenFromXML();
                            }
                            CanvasPage.Opacity = 1;
                        }
                        else
                        {                          
                            // Without a template, the new page starts from the previous one: the
                            // colour and all ten text rows below each of the 31 days are cleared
                            // on both date controls.
                            for (int day = 0; day < 31; day++)
                            {
                                m_DateControl.SetDayColor(day, System.Windows.Media.Colors.Transparent);
                                m_DateControl02.SetDayColor(day, System.Windows.Media.Colors.Transparent);
                                for (int text = 0; text < 10; text++)
                                {
                                    m_DateControl.SetTextBelowDay(day, text, "");
                                    m_DateControl02.SetTextBelowDay(day, text, "");
                                }
                            }
                            m_DateControl.ResetDayKinds();
                            m_DateControl02.ResetDayKinds();                            
                            SetBackgroundColor(false,false);
                            // Each visible free-days text field gets the holiday list, or the
                            // placeholder "Hier Text einfügen" when there are no holidays.
                            foreach (MyTextControl text in ArrayTexts)
                            {
                                if (text.Visibility.Equals(Visibility.Visible) && text.m_bIsFreeDaysTextField)
                                {                          
                                    string strHoliday = GetHolidays4Textfield();
                                    if (strHoliday.Length < 1)
                                    {
                                        strHoliday = "Hier Text einfügen";
                                    }
                                    text.SetText(strHoliday, 0);
                                }
                            }
                            // Images 0 to 39 of the previous page are copied, with overwrite, to
                            // the new page's names. Example: image_2024_3_7.png becomes
                            // image_2024_4_7.png when moving from month 3 to 4. When the names are
                            // equal the copy is skipped, since a file would be copied onto itself.
                            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                for (int image = 0; image < 40; image++)
                                {
                                    string strFilename1 = m_strProjectName + "/images/image_" + m_nYearOld.ToString() + "_" + m_nMonthOld.ToString() + "_" + image.ToString() + ".png";
                                    if (store.FileExists(strFilename1))
                                    {
                                        string strFilename2 = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + image.ToString() + ".png";
                                        if (!strFilename1.Equals(strFilename2))
                                        {
                                            store.CopyFile(strFilename1, strFilename2,true);
                                        }
                                    }
                                }
                            }                              
                        }                        
                        // Restores the holiday settings saved before the page setup and selects
                        // the matching region in the combo box for the stored state; any state
                        // other than these three selects nothing.
                        CheckPublicHolidays.IsChecked = bSaveShowPublicHolidays;
                        m_DateControl.m_strPublicHolidaysCountry = strSaveCountry;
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
                        SetPublicHolidays(true);
                    }
                    // Product type 2 re-dates every month thumbnail to the new year while keeping
                    // each thumbnail's own month.
                    if (m_nProductType.Equals(2))
                    {
                        foreach (MyMonthThumbControl thumb in ArrayMonthThumbs)
                        {
                            thumb.SetDates(m_nYear, thumb.m_nMonth);
                        }
                    }
                    // After the header is updated, UpdateControls runs once for each visible date
                    // control with that control's m_bHasFocus temporarily set, so it can run
                    // twice. m_bPageLoading is raised around these calls.
                    MonthChanged();
                    m_bPageLoading = true;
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
                    m_bPageLoading = false;
                }
                // Runs for both stored and new pages, keeping the thumbnail year selector in step
                // with m_nYear.
                foreach (ComboBoxItem itm in ComboMonthThumbSelectYear.Items)
                {
                    if (itm.Content.ToString().Equals(m_nYear.ToString()))
                    {
                        ComboMonthThumbSelectYear.SelectedItem = itm;
                        break;
                    }
                }
                // An undo snapshot is taken for user-driven changes, but not while a settings
                // apply is running.
                if (m_bHandleDateSelection && !m_bApplySettingsRunning)
                {
                    SaveUndoSettings(false);
                }
                // DoEvents lets the UI repaint before the images load. During a settings apply the
                // info panel shows the page being refreshed, for example "Aktualisiere 3 / 2024".
                Cursor = Cursors.Wait;
                DoEvents(true);
                if (m_bApplySettingsRunning)
                {
                    InfoPanel_Text.Text = ("Aktualisiere " + m_nMonth + " / " + m_nYear);
                    DoEvents(true);
                }
                LoadImageFromTemp(false);
                if (m_bApplySettingsRunning)
                {
                    DoEvents(true);
                }
                SetZoom();
                UpdateActivation(true);

                m_bChangingPage = false;
                // The wait cursor is left on while an upload or a settings apply is running, so
                // those processes control when it is cleared.
                if (!m_DateControl.m_bUploadRunning && !m_bApplySettingsRunning)
                {
                    Cursor = null;
                }
            }
            catch (Exception mye)
            {
                // On failure the cursor and page opacity are restored, so the page cannot stay
                // hidden after an error in the template branch.
                Cursor = null;
                CanvasPage.Opacity = 1;
                AddError("Date_SelectionChanged", mye.Message);
            }
        }
        /// <summary>
        /// Maps 1 to 12 to German month names; 0 and any other value give an empty string.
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
                default:
                    break;
            }
            return strRet;
        }
        /// <summary>
        /// Builds a weekly-page header, "Woche N" on one line and the month(s) and year on the
        /// next. nPage is the 1-based count of weeks in nYear, not a week number. Each day of the
        /// year is visited, and nWeek is counted up whenever the calendar's week number (first
        /// four-day week, Monday start) changes. Page 1 is therefore the week containing January 1,
        /// whatever number the calendar gives it. A page beyond the last week returns an empty
        /// string.
        /// </summary>
        private string GetMyWeekOfYear(int nPage, int nYear)
        {
            string strRet = "";
            System.Globalization.Calendar calendar = DateTimeFormatInfo.CurrentInfo.Calendar;
            int WeekOfYear = 0;
            int nWeek = 0;
            int nLastWeek = 0;
            bool bBreak = false;
            for (int m = 1; m <= 12; m++)
            {
                int days = calendar.GetDaysInMonth(nYear, m);
                for (int d = 1; d <= days; d++)
                {
                    DateTime date = new DateTime(nYear, m, d);
                    WeekOfYear = calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                    if (WeekOfYear != nLastWeek)
                    {
                        nLastWeek = WeekOfYear;
                        nWeek++;
                        if (nWeek.Equals(nPage))
                        {
                            bool bIsFirst = false;

                            // From the found month onward, the first day of each month that falls
                            // in the matched week adds that month's name, so a week crossing from
                            // May into June gives "Mai / Juni".
                            for (int m2 = m; m2 <= 12; m2++)
                            {
                                int days2 = calendar.GetDaysInMonth(nYear, m2);
                                for (int d2 = 1; d2 <= days2; d2++)
                                {
                                    DateTime date2 = new DateTime(nYear, m2, d2);
                                    if (calendar.GetWeekOfYear(date2, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday).Equals(WeekOfYear))
                                    {
                                        if (!bIsFirst)
                                        {
                                            strRet = GetMonthName(m2);
                                        }
                                        else
                                        {
                                            strRet += " / " + GetMonthName(m2);
                                        }
                                        bIsFirst = true;
                                        break;
                                    }
                                }
                            }
                            strRet += " " + nYear.ToString();
                            // A first week that does not start on Monday 1 January is labelled as
                            // spanning the old and new year, for example "Dezember 2023 / Januar
                            // 2024".
                            if (nWeek.Equals(1))
                            {
                                DateTime date2 = new DateTime(nYear, 1, 1);
                                DayOfWeek dow = calendar.GetDayOfWeek(date2);
                                if (!dow.Equals(DayOfWeek.Monday))
                                {
                                    strRet = "Dezember " + (nYear - 1).ToString() + " / Januar " + nYear;
                                }
                            }
                            else if (nWeek.Equals(m_DateControl.GetNumberOfWeeks(nYear)))
                            {
                                DateTime date2 = new DateTime(nYear, 12, 31);
                                if (!calendar.GetDayOfWeek(date2).Equals(DayOfWeek.Sunday))
                                {
                                    strRet = "Dezember " + nYear.ToString() + " / Januar " + (nYear + 1).ToString();
                                }
                            }
                            // The label uses the calendar's week number, which can differ from
                            // nPage.
                            strRet = ("Woche " + WeekOfYear + "\n" + strRet);
                            bBreak = true;
                            break;
                        }
                    }
                }
                if (bBreak)
                {
                    break;
                }
            }
            return strRet;
        }
        /// <summary>
        /// Sets the header text of the current page and the visibility of page-related options.
        /// Product types above 9 other than 20 return immediately.
        /// </summary>
        private void MonthChanged()
        {
            if ((m_nProductType > 9) && !m_nProductType.Equals(20))
            {
                return;
            }
            try
            {               
                string strHeader = "";
                // Product types 0 and 1 use one page per month; month 0 gives an empty header.
                if (m_nProductType.Equals(0) || m_nProductType.Equals(1))
                {
                    switch (m_nMonth)
                    {
                        case 0:
                            strHeader = "";
                            break;
                        case 1:
                            strHeader = "Januar";
                            break;
                        case 2:
                            strHeader = "Februar";
                            break;
                        case 3:
                            strHeader = "März";
                            break;
                        case 4:
                            strHeader = "April";
                            break;
                        case 5:
                            strHeader = "Mai";
                            break;
                        case 6:
                            strHeader = "Juni";
                            break;
                        case 7:
                            strHeader = "Juli";
                            break;
                        case 8:
                            strHeader = "August";
                            break;
                        case 9:
                            strHeader = "September";
                            break;
                        case 10:
                            strHeader = "Oktober";
                            break;
                        case 11:
                            strHeader = "November";
                            break;
                        case 12:
                            strHeader = "Dezember";
                            break;
                        default:
                            break;
                    }
                }
                else if (m_nProductType.Equals(3))
                {
                    // Product type 3 has two pages per month: page n shows month (n + 1) / 2, so
                    // pages 7 and 8 both show "April".
                    switch (m_nMonth)
                    {
                        case 0:
                            strHeader = "";
                            break;
                        case 1:
                        case 2:
                            strHeader = "Januar";
                            break;
                        case 3:
                        case 4:
                            strHeader = "Februar";
                            break;
                        case 5:
                        case 6:
                            strHeader = "März";
                            break;
                        case 7:
                        case 8:
                            strHeader = "April";
                            break;
                        case 9:
                        case 10:
                            strHeader = "Mai";
                            break;
                        case 11:
                        case 12:
                            strHeader = "Juni";
                            break;
                        case 13:
                        case 14:
                            strHeader = "Juli";
                            break;
                        case 15:
                        case 16:
                            strHeader = "August";
                            break;
                        case 17:
                        case 18:
                            strHeader = "September";
                            break;
                        case 19:
                        case 20:
                            strHeader = "Oktober";
                            break;
                        case 21:
                        case 22:
                            strHeader = "November";
                            break;
                        case 23:
                        case 24:
                            strHeader = "Dezember";
                            break;
                        default:
                            break;
                    }
                }
                else if (m_nProductType.Equals(4))
                {
                    // Product type 4 is weekly; page 0 is the cover.
                    if (m_nMonth.Equals(0))
                    {
                        strHeader = "Wochenkalender ";
                    }
                    else
                    {
                        strHeader = GetMyWeekOfYear(m_nMonth, m_nYear);
                    }
                }
                else if (m_nProductType.Equals(20))
                {
                    if (m_nMonth.Equals(0))
                    {
                        strHeader = "Weihnachts\nCountdown\nKalender";
                    }
                    else
                    {
                        int nDay = m_nMonth + 5;
                        int nDaysRest = 24 - nDay;
                        DateTime dtAdvent = new DateTime(m_nYear, 12, nDay);
                        // The weekday name is always formatted in German, independent of the
                        // user's culture.
                        string strWeekdayName = dtAdvent.ToString("dddd", new CultureInfo("de-DE"));
                        if (nDay.Equals(24))
                        {
                            strHeader = strWeekdayName + ", 24. Dezember " + m_nYear + "\n" + "Heilig Abend"; ;
                        }
                        else if(nDay.Equals(23))
                        {
                            strHeader = strWeekdayName + ", " + nDay + ". Dezember " + m_nYear + "\n" + "Morgen ist Weihnachten"; ;
                        }
                        else
                        {
                            strHeader = strWeekdayName + ", " + nDay + ". Dezember " + m_nYear + "\n" + "Noch " + nDaysRest + " Tage bis Weihnachten"; ;
                        }
                    }
                }
                int text = 0;
                // Only the element at index 0 receives the header, and the loop stops once it is
                // set. If that element is null, nothing is set and the rest of the array is walked
                // for nothing.
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt != null)
                    {
                        // The font size scales with page height. Example: height 4000 and relative
                        // size 50 give 4000 / 2000 × 50 = 100.
                        double fontsize = CanvasPage.Height / 2000 * txt.m_dFontSizeRel;
                        if (text == 0)
                        {
                            // Types 0 and 3 show only the year on the cover; weekly pages show
                            // "Wochenkalender" plus the year on the cover and the week label
                            // elsewhere; type 1 falls back to "Kalender" when the header is empty;
                            // type 2 shows just the year.
                            if (0 == m_nProductType || 3 == m_nProductType)
                            {
                                if (m_nMonth.Equals(0))
                                {
                                    txt.SetText(m_nYear.ToString(), fontsize);
                                }
                                else
                                {
                                    txt.SetText(strHeader + " " + m_nYear.ToString(), fontsize);
                                }
                            }
                            else if (4 == m_nProductType)
                            {
                                if (m_nMonth.Equals(0))
                                {
                                    txt.SetText(strHeader + " " + m_nYear.ToString(), fontsize);
                                }
                                else
                                {
                                    txt.SetText(strHeader, fontsize);
                                }
                            }
                            else if (1 == m_nProductType)
                            {
                                if (strHeader.Length < 1)
                                {
                                    strHeader = "Kalender";
                                }
                                txt.SetText(strHeader, fontsize);
                            }
                            else if (2 == m_nProductType)
                            {
                                txt.SetText(m_nYear.ToString(), fontsize);
                            }
                            else if (20 == m_nProductType)
                            {
                                txt.SetText(strHeader, fontsize);
                            }
                            break;
                        }
                    }
                    text++;
                }
 
                // Both options are hidden for product types 2, 10, 11 and 20 and on any cover
                // page. The data-matrix check is cleared only for the product-type cases, so on a
                // cover it keeps its state while hidden.
                CheckApply_2Cover.Visibility = CheckApply_DataMatrix.Visibility = (m_nProductType.Equals(2) || m_nProductType.Equals(10) || m_nProductType.Equals(11) || m_nProductType.Equals(20) || m_nMonth.Equals(0)) ? Visibility.Collapsed : Visibility.Visible;
                if (CheckApply_DataMatrix.Visibility.Equals(Visibility.Collapsed))
                {
                    if (m_nProductType.Equals(2) || m_nProductType.Equals(10) || m_nProductType.Equals(11) || m_nProductType.Equals(20))
                    {
                        CheckApply_DataMatrix.IsChecked = false;
                    }
                }
                // The basic-page panel exists for product types 0, 1 and 3 and is disabled on the
                // cover.
                PanelBasic4NewPages.Visibility = (m_nProductType.Equals(0) || m_nProductType.Equals(1) || m_nProductType.Equals(3)) ? Visibility.Visible : Visibility.Collapsed;
                PanelBasic4NewPages.IsEnabled = (m_nMonth != 0);
                
                CloseColorSelector();
                CloseFontSelector();
            }
            catch (Exception mye)
            {
                AddError("MonthChanged", mye.Message);
            }
        }
        /// <summary>
        /// Prints the current page as a bitmap. Binding, smart guides and object selection are
        /// hidden first so they do not show up in the rendered image, and they are shown again
        /// after printing or cancelling.
        /// </summary>
        private void ButtonPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
                if (printDialog.ShowDialog() == true)
                {
                    CanvasBinding.Visibility = Visibility.Hidden;
                    MakeSmartGuidesVisible(false);
                    DeactivateAllObjects();
                    m_SmartGuideV.Visibility = Visibility.Hidden;
                    m_SmartGuideH.Visibility = Visibility.Hidden;
                    UpdateActivation(true);
                    // Rotation applies only when the printable area and the page have different
                    // orientations; a square page counts as portrait. Example: a portrait
                    // printable area of 793 × 1122 with a landscape page rotates only if
                    // CheckPrintRotateAuto is checked.
                    var bPrintRotated = (printDialog.PrintableAreaHeight > printDialog.PrintableAreaWidth) == (CanvasPage.Height >= CanvasPage.Width) ? false : (bool)CheckPrintRotateAuto.IsChecked;
                    var ctrlCanvasPage = new System.Windows.Controls.Canvas();
                    var ctrlImage = new System.Windows.Controls.Image();
                    RenderOptions.SetBitmapScalingMode(ctrlImage, BitmapScalingMode.NearestNeighbor);
                    ctrlImage.Stretch = System.Windows.Media.Stretch.Uniform;
                    ctrlCanvasPage.Width = printDialog.PrintableAreaWidth;
                    ctrlCanvasPage.Height = printDialog.PrintableAreaHeight;

                    // Fit mode sizes the image to the whole printable area, and the Uniform
                    // stretch keeps the page's aspect ratio.
                    if (RadioPrintFit.IsChecked.Value)
                    {
                        ctrlImage.Width = printDialog.PrintableAreaWidth;
                        ctrlImage.Height = printDialog.PrintableAreaHeight;
                    }
                    else//RadioPrintNoResize
                    {
                        // Canvas units are treated as 300-dpi pixels and converted to WPF's
                        // 1/96-inch units, the same unit as PrintableAreaWidth. Example: 2480 × 96
                        // / 300 = 793.6, about 8.27 inches. When rotated, width and height are
                        // swapped to match the turned bitmap.
                        var img_print_image_width_inch = (CanvasPage.Width * 96) / 300;
                        var img_print_image_height_inch = (CanvasPage.Height * 96) / 300;
                        if (bPrintRotated)
                        {
                            img_print_image_width_inch = (CanvasPage.Height * 96) / 300;
                            img_print_image_height_inch = (CanvasPage.Width * 96) / 300;
                        }
                        // A page larger than the printable area needs confirmation. Answering No
                        // restores the binding canvas and smart guides and cancels the print.
                        if (img_print_image_width_inch > printDialog.PrintableAreaWidth)
                        {

                            if (!Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Die Größe der zu druckenden Datei überschreitet den druckbaren Bereichs.\nTrotzdem drucken?", "Drucken", MessageBoxButton.YesNo, MessageBoxImage.Question).Equals(MessageBoxResult.Yes))
                            {
                                CanvasBinding.Visibility = Visibility.Visible;
                                MakeSmartGuidesVisible(true);
                                return;
                            }
                        }
                        if (img_print_image_height_inch > printDialog.PrintableAreaHeight)
                        {
                            if (!Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Die Größe der zu druckenden Datei überschreitet den druckbaren Bereichs.\nTrotzdem drucken?", "Drucken", MessageBoxButton.YesNo, MessageBoxImage.Question).Equals(MessageBoxResult.Yes))
                            {
                                CanvasBinding.Visibility = Visibility.Visible;
                                MakeSmartGuidesVisible(true);
                                return;
                            }
                        }
                        ctrlImage.Width = img_print_image_width_inch;
                        ctrlImage.Height = img_print_image_height_inch;
                    }

                    // The bitmap is created at the current page size and reused until the page
                    // size changes. At 96 dpi each canvas unit is one pixel.
                    if (m_RenderTargetBitmap == null || m_RenderTargetBitmap.PixelWidth != Convert.ToInt32(CanvasPage.Width) || m_RenderTargetBitmap.PixelHeight != Convert.ToInt32(CanvasPage.Height))
                    {
                        m_RenderTargetBitmap = new RenderTargetBitmap(Convert.ToInt32(CanvasPage.Width), Convert.ToInt32(CanvasPage.Height), 96, 96, PixelFormats.Default);
                    }
                    // Draws the current page, without binding or guides, into the bitmap.
                    m_RenderTargetBitmap.Render(CanvasPage);

                    // A 90-degree TransformedBitmap swaps the bitmap's width and height, matching
                    // the swapped print size computed above.
                    if (bPrintRotated)
                    {
                        TransformedBitmap tb = new System.Windows.Media.Imaging.TransformedBitmap();
                        tb.BeginInit();
                        tb.Source = m_RenderTargetBitmap;
                        RotateTransform transform = new RotateTransform(90);
                        tb.Transform = transform;
                        tb.EndInit();
                        ctrlImage.Source = tb;
                    }
                    else
                    {
                        ctrlImage.Source = m_RenderTargetBitmap;
                    }

                    ctrlCanvasPage.Children.Add(ctrlImage);

                    // In no-resize mode the image is centred. Example: printable width 793 and
                    // image width 600 give a left offset of 96.5; in fit mode it stays at the
                    // top-left.
                    if (RadioPrintNoResize.IsChecked.Value)
                    {
                        Canvas.SetLeft(ctrlImage, (ctrlCanvasPage.Width - ctrlImage.Width) / 2);
                        Canvas.SetTop(ctrlImage, (ctrlCanvasPage.Height - ctrlImage.Height) / 2);
                    }

                    // The print canvas is not part of any window, so it must be measured and
                    // arranged by hand or PrintVisual would lay it out with zero size.
                    ctrlCanvasPage.Measure(new Size(ctrlCanvasPage.Width, ctrlCanvasPage.Height));
                    ctrlCanvasPage.Arrange(new Rect(new Size(ctrlCanvasPage.Width, ctrlCanvasPage.Height)));
                    // The project name is used as the print job description.
                    printDialog.PrintVisual(ctrlCanvasPage, m_strProjectName);

                    ctrlImage = null;
                    ctrlCanvasPage = null;
                }

                CanvasBinding.Visibility = Visibility.Visible;
                MakeSmartGuidesVisible(true);
            }
            catch (Exception mye)
            {
                AddError("ButtonPrint_Click", mye.Message);
            }
        }
    }
}
