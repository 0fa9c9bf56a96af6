using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;
using System.Xml.Schema;
using ICSharpCode.SharpZipLib.Zip;
using WinSCP;

namespace Designer
{
    public partial class MainWindow : Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        private void ButtonLoadSettings_Click(object sender, RoutedEventArgs e)
        {
            if (ComboExistingProjects.SelectedItem == null) return;
            try
            {
                // Date and size selection handlers are turned off before loading. LoadSettings
                // switches them back on only after it succeeds, so an exception leaves them off
                // and the wait cursor in place.
                m_bHandleDateSelection = m_bHandleSizeSelection = false;
                ComboBoxItem sel = (ComboBoxItem)ComboExistingProjects.SelectedItem;
                m_strProjectName = sel.Tag.ToString();

                Cursor = Cursors.Wait;
                DoEvents();

                // bUpdateControlsAfterXML is false here because UpdateControlsAfterXML runs a few
                // lines later, after the page size and binding have been drawn.
                LoadSettings(false, true, false);
                ShowPageSize();
                DrawBinding();
                UpdateControlsAfterXML();
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Application.Current.MainWindow, "Ausnahme in ButtonLoadSettings_Click.\nFehlerbeschreibung: " + Ex.Message);
            }
        }

        private void LoadSettings(bool bIsTemplate = false, bool bReadPageSize = true,
                                    bool bUpdateControlsAfterXML = true)
        {
            InitControls();
            m_DateControl.m_bSchoolHolidays = false; CheckSchoolHolidays.IsChecked = false;
            // Templates have no project folder yet, so the last-opened page is read only for saved
            // projects.
            if (!bIsTemplate) GetLastOpenedPage(m_strProjectName + "/CalendarSettings.xml");
            GetSettingsFromXML("CalendarSettings.xml", false, bReadPageSize);
            LoadImageFromTemp();
            // Combo indices are set while m_bUpdateControlsRunning is true, so their change
            // handlers can tell these apart from user selections.
            m_bHandleDateSelection = false;
            m_bUpdateControlsRunning = true;
            // Product types are dispatched by number: 20 fills the day list and fixes the month
            // combo at index 12, while 10, 12 and 11 each fill their own page list. Any other type
            // is treated as a monthly calendar.
            if (m_nProductType == 20)
            {
                AddDaysItems();
                ComboDay.SelectedIndex = m_nMonth;
                ComboMonth.SelectedIndex = 12;
            }
            else if (m_nProductType == 10)
                AddPageItems();
            else if (m_nProductType == 12)
                AddPageItemsGreetingCard();
            else if (m_nProductType == 11)
                AddPageItemsPVC();
            else
            {
                AddMonthItems();
                ComboMonth.SelectedIndex = m_nMonth;
            }
            m_bUpdateControlsRunning = false;
            TabOrder.IsEnabled = TabTools.IsEnabled = TabEditor.IsEnabled = true;
            TabEditor.IsSelected = true;
            NewPageCalendar_LayoutTemplate.IsChecked = true;
            TabEditor.UpdateLayout();
            // Undo history is reset, and the loaded state becomes step 0 for SaveUndoSettings.
            m_nUndoStep = m_nRedoStepsAvailable = 0;
            SaveUndoSettings();
            // The non-short-circuit & evaluates both flags, which gives the same result here as &&
            // would.
            if (!bIsTemplate & bUpdateControlsAfterXML) UpdateControlsAfterXML();
            SetZoom();
            InfoOpenedProject.Text = m_strProjectName;
            Title = m_strProgramTitle + " [" + m_strProjectName + "]";
            m_bHandleDateSelection = m_bHandleSizeSelection = true;
            Designer.Properties.Settings.Default.LastOpendProject = m_strProjectName;
            Designer.Properties.Settings.Default.Save();
        }

        private void DeleteProject(string strSelectedProject)
        {
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (storage.DirectoryExists(strSelectedProject))
                    {
                        // Isolated storage can only delete empty directories, so files are removed
                        // first and each known subfolder is cleared before the project folder
                        // itself. A subfolder not listed here stays non-empty, which makes the
                        // final DeleteDirectory throw. That error is then reported in the message
                        // box.
                        foreach (string file in storage.GetFileNames(strSelectedProject + "\\*.*"))
                            storage.DeleteFile(strSelectedProject + "/" + file);
                        string strFolder = strSelectedProject + "/images";
                        if (storage.DirectoryExists(strFolder))
                        {
                            foreach (string file in storage.GetFileNames(strFolder + "\\*.*"))
                                storage.DeleteFile(strFolder + "/" + file);
                            storage.DeleteDirectory(strFolder);
                        }
                        strFolder = strSelectedProject + "/oclips";
                        if (storage.DirectoryExists(strFolder))
                        {
                            foreach (string file in storage.GetFileNames(strFolder + "\\*.*"))
                                storage.DeleteFile(strFolder + "/" + file);
                            storage.DeleteDirectory(strFolder);
                        }
                        strFolder = strSelectedProject + "/thumbs";
                        if (storage.DirectoryExists(strFolder))
                        {
                            foreach (string file in storage.GetFileNames(strFolder + "\\*.*"))
                                storage.DeleteFile(strFolder + "/" + file);
                            storage.DeleteDirectory(strFolder);
                        }
                        strFolder = strSelectedProject + "/large_thumbs";
                        if (storage.DirectoryExists(strFolder))
                        {
                            foreach (string file in storage.GetFileNames(strFolder + "\\*.*"))
                                storage.DeleteFile(strFolder + "/" + file);
                            storage.DeleteDirectory(strFolder);
                        }
                        strFolder = strSelectedProject + "/preview";
                        if (storage.DirectoryExists(strFolder))
                        {
                            foreach (string file in storage.GetFileNames(strFolder + "\\*.*"))
                                storage.DeleteFile(strFolder + "/" + file);
                            storage.DeleteDirectory(strFolder);
                        }
                        strFolder = strSelectedProject + "/undo";
                        if (storage.DirectoryExists(strFolder))
                        {
                            foreach (string file in storage.GetFileNames(strFolder + "\\*.*"))
                                storage.DeleteFile(strFolder + "/" + file);
                            // Undo keeps one level of subfolders. Each subfolder is emptied before
                            // it is removed, and anything nested deeper would make its
                            // DeleteDirectory throw.
                            foreach (string file in storage.GetDirectoryNames(strFolder + "\\*"))
                            {
                                string strSubFolder = strFolder + "/" + file;
                                foreach (string file2 in storage.GetFileNames(strSubFolder + "\\*.*"))
                                    storage.DeleteFile(strSubFolder + "/" + file2);
                                storage.DeleteDirectory(strSubFolder);
                            }
                            storage.DeleteDirectory(strFolder);
                        }
                        storage.DeleteDirectory(strSelectedProject);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Application.Current.MainWindow, "Projekt " + strSelectedProject + " kann nicht gelöscht werden:\n" + ex.Message);
            }
        }

        /// <summary>
        /// This removes only the project's undo tree and leaves settings and images in place. It
        /// uses the same two-level emptying as DeleteProject.
        /// </summary>
        private void DeleteUndoFolder(string strProject)
        {
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (storage.DirectoryExists(strProject))
                    {
                        string strFolder = strProject + "/undo";
                        if (storage.DirectoryExists(strFolder))
                        {
                            foreach (string file in storage.GetFileNames(strFolder + "\\*.*"))
                                storage.DeleteFile(strFolder + "/" + file);
                            foreach (string file in storage.GetDirectoryNames(strFolder + "\\*"))
                            {
                                string strSubFolder = strFolder + "/" + file;
                                foreach (string file2 in storage.GetFileNames(strSubFolder + "\\*.*"))
                                    storage.DeleteFile(strSubFolder + "/" + file2);
                                storage.DeleteDirectory(strSubFolder);
                            }
                            storage.DeleteDirectory(strFolder);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Application.Current.MainWindow, "Projekt " + strProject + " kann Undo-Dateien nicht löschen:\n" + ex.Message);
            }
        }

        private void CopyImagesIS(int nPageSource, int nPageDest)
        {
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (storage.DirectoryExists(m_strProjectName))
                    {
                        string strFolder = m_strProjectName + "/images";
                        if (storage.DirectoryExists(strFolder))
                        {
                            // The pattern includes the current year and a trailing underscore, so
                            // that page 1 does not also match page 10. For example,
                            // "image_2024_1_" copies to "image_2024_3_". Existing target files are
                            // overwritten.
                            string strFilePartSource = "image_" + m_nYear.ToString() + "_" + nPageSource.ToString() + "_", strFilePartDest = "image_" + m_nYear.ToString() + "_" + nPageDest.ToString() + "_";
                            foreach (string file in storage.GetFileNames(strFolder + "\\*.*"))
                            {
                                if (file.Contains(strFilePartSource))
                                {
                                    string strFileDest = file.Replace(strFilePartSource, strFilePartDest);
                                    storage.CopyFile(strFolder + "/" + file, strFolder + "/" + strFileDest, true);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Application.Current.MainWindow, "CopyImagesIS:\n" + ex.Message);
            }
        }

        private void ButtonDeleteSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If nothing is selected, item is null and the following line throws. The catch
                // reports that as an error.
                ComboBoxItem item = (ComboBoxItem)ComboExistingProjects.SelectedItem;
                string strSelectedProject = item.Tag.ToString();
                // The project that is currently open cannot be deleted, because its files are in
                // use by the editor.
                if (strSelectedProject.Equals(m_strProjectName))
                {
                    MessageBox.Show(Application.Current.MainWindow, "Ein geöffnetes Projekt kann nicht gelöscht werden");
                    return;
                }
                if (MessageBox.Show(Application.Current.MainWindow, "Klicken Sie auf OK, um das Projekt [" + strSelectedProject + "] zu löschen.", "",
                                MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                    return;
                DeleteProject(strSelectedProject);
                GetExistingProjects();
            }
            catch (Exception ex)
            {
                MessageBox.Show(Application.Current.MainWindow, "ButtonDeleteSettings_Click:\n" + ex.Message);
            }
        }

        private void RadioFormateInch_OpenedProduct_Checked(object sender, RoutedEventArgs e)
        {
            ComboOpenedProductSizes.Visibility = System.Windows.Visibility.Visible;
            ComboProductSizesDIN_OpenedProduct.Visibility = System.Windows.Visibility.Collapsed;
            // Index 9 of the inch list and index 1 of the DIN list are the defaults chosen when
            // switching unit systems.
            ComboOpenedProductSizes.SelectedIndex = 9;
        }

        private void RadioFormateDIN_OpenedProduct_Checked(object sender, RoutedEventArgs e)
        {
            ComboOpenedProductSizes.Visibility = System.Windows.Visibility.Collapsed;
            ComboProductSizesDIN_OpenedProduct.Visibility = System.Windows.Visibility.Visible;
            ComboProductSizesDIN_OpenedProduct.SelectedIndex = 1;
            ComboOpenedProductFormat.Visibility = System.Windows.Visibility.Visible;
        }

        private void ComboOpenedProductSizes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This handler also fires while XAML is still building the window, when the other
            // combos may be null or initialisation is not finished.
            if (ComboOpenedProductSizes == null || ComboOpenedProductFormat == null || !m_bInitReady)
                return;
            string strSize = m_strPageSize = (ComboOpenedProductSizes.SelectedItem as ComboBoxItem).Content.ToString();
            string strFormat = "";
            // Square sizes have only one orientation, so the format combo is hidden for them.
            if (strSize.Equals("10x10") || strSize.Equals("13x13") || strSize.Equals("15x15") || strSize.Equals("30x30") || strSize.Equals("61x61"))
                strFormat = "1_1";
            ComboOpenedProductFormat.Visibility = (strFormat.Equals("1_1")) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        private void ButtonChangeSize_Click(object sender, RoutedEventArgs e)
        {
            if (!MessageBox.Show(Application.Current.MainWindow, "Größe / Format ändern?", "", MessageBoxButton.YesNo, MessageBoxImage.Question).Equals(MessageBoxResult.Yes))
                return;
            m_bApplySettingsRunning = true;
            Cursor = Cursors.Wait;
            DoEvents();
            // The order matters here: the new size is saved to XML and then read back, so that all
            // controls reflect the resized project.
            InitControls();
            GetPageSize(true);
            SaveSettings2XML(m_strProjectName, false);
            GetSettingsFromXML("CalendarSettings.xml", false, false);
            LoadImageFromTemp();
            TabOrder.IsEnabled = TabTools.IsEnabled = TabEditor.IsEnabled = true;
            TabEditor.IsSelected = true;
            ShowPageSize();
            UpdatePriceOverview();
            UpdateControlsAfterXML();
            // Greeting cards (type 12) skip the thumbnail rebuild. For other types, hit testing is
            // switched off while thumbnails render, so clicks cannot change the page midway.
            if (m_nProductType != 12)
            {
                InfoPanel.Visibility = System.Windows.Visibility.Visible;
                ChangeHitTestVisible(false);
                SaveAllThumbnailImages(false);
                ChangeHitTestVisible(true);
                InfoPanel.Visibility = System.Windows.Visibility.Collapsed;
            }
            Cursor = null;
            m_bApplySettingsRunning = false;
            MessageBox.Show(Application.Current.MainWindow, "Größe / Format geändert", "", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void ButtonChangeCalendarType_Click(object sender, RoutedEventArgs e)
        {
            if (!MessageBox.Show(Application.Current.MainWindow, "Kalendertyp ändern?", "", MessageBoxButton.YesNo, MessageBoxImage.Question).Equals(MessageBoxResult.Yes))
                return;
            // This toggles between box and standard calendar, and the binding is redrawn before
            // saving so that the saved state matches the display.
            m_bIsBoxCalendar = !m_bIsBoxCalendar;
            DrawBinding();
            SaveSettings2XML(m_strProjectName, false);
            UpdateControlsAfterXML();
            UpdateOrderSettings();
            MessageBox.Show(Application.Current.MainWindow, "Kalendertyp geändert", "", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void ButtonConvertYear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The destination year must be later than the source year. Equal or earlier years
                // are rejected before anything is written.
                int nSourceYear = Convert.ToInt32(UpDownConvertYear_SourceYear.Value), nDestYear = Convert.ToInt32(UpDownConvertYear_DestYear.Value);
                if (nDestYear <= nSourceYear)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Ziel-Jahr muß größer sein als Quell-Jahr!", "Jahr konvertieren",
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                if (!MessageBox.Show(Application.Current.MainWindow, "Kalender von " + nSourceYear.ToString() + " nach " + nDestYear.ToString() + " konvertieren?\nBereits getätigte Einstellungen des Zieljahres werden überschrieben!",
                                    "Jahr konvertieren", MessageBoxButton.YesNo, MessageBoxImage.Question).Equals(MessageBoxResult.Yes))
                    return;
                Cursor = Cursors.Wait;
                InfoPanel.Visibility = System.Windows.Visibility.Visible;
                InfoPanel_Text.Text = "Konvertiere...";
                DoEvents();
                // The conversion is written to a separate temp file, and only afterwards copied
                // over the original. If anything fails while reading, the original settings file
                // is left unchanged.
                string strFileOrig = m_strProjectName + "/CalendarSettings.xml", strFileTemp = m_strProjectName + "/CalendarSettingsTemp.xml";
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream stream = storage.CreateFile(strFileTemp))
                    {
                        using (IsolatedStorageFileStream streamOrig = storage.OpenFile(strFileOrig, FileMode.Open, FileAccess.Read))
                        {
                            using (StreamWriter writer = new StreamWriter(stream))
                            {
                                using (StreamReader reader = new StreamReader(streamOrig))
                                {
                                    string strLine, strConverted;
                                    bool bAcceptLine = true, bTBDAvoid = false;
                                    int nWOY = 0;
                                    while ((strLine = reader.ReadLine()) != null)
                                    {
                                        strConverted = strLine;
                                        // Page tags look like "<page_YYYY_N>". For the week
                                        // calendar (type 4), splitting on '_' gives 3 parts, and
                                        // the third part with ">" removed is the page number. That
                                        // number is kept in nWOY and then used by GetMyWeekOfYear
                                        // for the text lines that follow. Example: "<page_2023_7>"
                                        // gives nWOY = 7.
                                        string strTagStart = "<page_" + nSourceYear.ToString() + "_", strTagEnd = "</page_" + nSourceYear.ToString() + "_";
                                        string strTextStart = "<Text>", strTextEnd = "</Text>";
                                        if (m_nProductType == 4 && strLine.Contains(strTagStart))
                                        {
                                            string[] strStart = strLine.Split('_');
                                            int nLen = strStart.Length;
                                            if (nLen.Equals(3))
                                                nWOY = Convert.ToInt32(strStart[2].Replace(">", ""));
                                        }
                                        // Only page tags of the source year are rewritten. Plain
                                        // Replace changes every occurrence of the year string on
                                        // the line, not only the one inside the tag name.
                                        if (strLine.Contains(strTagStart) || strLine.Contains(strTagEnd))
                                            strConverted = strLine.Replace(nSourceYear.ToString(), nDestYear.ToString());
                                        else if (strLine.Contains(strTextStart) && strLine.Contains(strTextEnd))
                                        {
                                            if (m_nProductType == 4)
                                            {
                                                // For the week calendar, text lines that hold the
                                                // year or "Woche" are rebuilt for the destination
                                                // year. When no page number has been seen yet (nWOY
                                                // is 0), the year is replaced as plain text instead.
                                                // Other text lines on type 4 are copied unchanged.
                                                if (strLine.Contains(nSourceYear.ToString()) || strLine.Contains("Woche"))
                                                {
                                                    if (nWOY.Equals(0))
                                                        strConverted = strLine.Replace(nSourceYear.ToString(), nDestYear.ToString());
                                                    else
                                                        strConverted = strTextStart + GetMyWeekOfYear(nWOY, nDestYear) + strTextEnd;
                                                }
                                            }
                                            else
                                                strConverted = strLine.Replace(nSourceYear.ToString(), nDestYear.ToString());
                                        }
                                        else if (strLine.Contains(strTextStart) && !strLine.Contains(strTextEnd) && strLine.Contains("Woche") && m_nProductType == 4)
                                        {
                                            // A week text split across two lines is merged into
                                            // one. The continuation line is consumed here and
                                            // never written. If the file ends at this point,
                                            // ReadLine returns null and Contains throws, which is
                                            // caught by the outer handler.
                                            string strNextLine = reader.ReadLine();
                                            if (strNextLine.Contains(strTextEnd))
                                                strConverted = strTextStart + GetMyWeekOfYear(nWOY, nDestYear) + strTextEnd;
                                        }
                                        // The last-opened marker is reset to the destination year
                                        // followed by "01". For example, converting to 2025 writes
                                        // 202501.
                                        if (strLine.Contains("lastOpened"))
                                            strConverted = "  <lastOpened>" + nDestYear.ToString() + "01</lastOpened>";
                                        // Lines that open and close a TBD element are dropped. A
                                        // multi-line TBD block is skipped from its opening line
                                        // through its closing line, because bTBDAvoid suppresses
                                        // writing and the closing line ends with continue.
                                        if (!strLine.Contains("<TBD") || !strLine.Contains("</TBD"))
                                        {
                                            if (strLine.Contains("<TBD") && !strLine.Contains("</TBD"))
                                                bTBDAvoid = true;
                                            else if (!strLine.Contains("<TBD") && strLine.Contains("</TBD"))
                                            {
                                                bTBDAvoid = false;
                                                continue;
                                            }
                                            if (!bTBDAvoid)
                                            {
                                                // Existing pages already tagged with the destination
                                                // year are left out of the new file. Their content
                                                // is replaced by the converted source pages, which
                                                // is why the prompt warns that destination settings
                                                // get overwritten. The closing tag of such a page is
                                                // also not written.
                                                strTagStart = "<page_" + nDestYear.ToString() + "_";
                                                strTagEnd = "</page_" + nDestYear.ToString() + "_";
                                                // This test uses the original line, not the
                                                // converted one, so source pages that were just
                                                // renamed to the destination year are still
                                                // accepted.
                                                if (strLine.Contains(strTagStart))
                                                    bAcceptLine = false;
                                                else if (strLine.Contains(strTagEnd))
                                                    bAcceptLine = true;
                                                if (bAcceptLine && !strLine.Contains(strTagEnd))
                                                    writer.WriteLine(strConverted);
                                            }
                                        }
                                    }
                                }
                                writer.Flush();
                                writer.Close();
                            }
                        }
                    }
                    InfoPanel_Text.Text = "Ändere Einstellungen...";
                    DoEvents();
                    try
                    {
                        // A copy failure is reported but does not stop the method. Image moving
                        // and thumbnail deletion still run afterwards, against the unchanged
                        // settings.
                        if (storage.FileExists(strFileTemp))
                            storage.CopyFile(strFileTemp, strFileOrig, true);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(Application.Current.MainWindow, "Fehler bei ButtonConvertYear_Click:\n" + ex.Message + "\n\nstorage.CopyFile(strFileTemp, strFileOrig, true).");
                    }
                    string strFileType;
                    // Move image files in project's images folder to the destination year:
                    string strFolder;
                    strFileType = "";
                    InfoPanel_Text.Text = "Verschiebe Bilder...";
                    DoEvents();
                    strFolder = m_strProjectName + "/images";
                    if (storage.DirectoryExists(strFolder))
                    {
                        InfoPanel_Text.Text = "Verschiebe Bilder...";
                        DoEvents();
                        // The outer loop repeats the same wildcard search 99 times. After the
                        // first pass no source-year images remain, so the later passes find
                        // nothing.
                        for (int nFile = 1; nFile < 100; nFile++)
                        {
                            strFileType = "/image_" + nSourceYear.ToString() + "*";
                            foreach (string file in storage.GetFileNames(strFolder + strFileType))
                            {
                                // Replace swaps every occurrence of the year string in the file
                                // name. Any existing destination-year file with the same name is
                                // deleted first, because MoveFile does not overwrite.
                                string strFileFound = file.Replace(nSourceYear.ToString(), nDestYear.ToString());
                                if (storage.FileExists(strFolder + "/" + strFileFound))
                                    storage.DeleteFile(strFolder + "/" + strFileFound);
                                storage.MoveFile(strFolder + "/" + file, strFolder + "/" + strFileFound);
                            }
                        }
                    }
                    // Delete preview images in project's thumbs folder to refresh them:
                    strFolder = m_strProjectName + "/thumbs/";
                    InfoPanel_Text.Text = "Lösche Vorschaubilder...";
                    DoEvents();
                    // Thumbnails of the source year are deleted so that SaveAllThumbnailImages
                    // regenerates them for the new year. As with the image loop, only the first of
                    // the 99 passes finds files.
                    for (int nFile = 1; nFile < 100; nFile++)
                    {
                        strFileType = nSourceYear.ToString() + "_*";
                        foreach (string file in storage.GetFileNames(strFolder + strFileType))
                        {
                            storage.DeleteFile(strFolder + "/" + file);
                        }
                    }
                }
                InfoPanel_Text.Text = "Lese Einstellungen...";
                DoEvents();
                TabEditor.IsSelected = true;
                m_nMonth = 0;
                m_nYear = nDestYear;
                // Date-selection handling is switched off while the month and year combos are set.
                // This stops their change handlers from reacting to these programmatic changes,
                // and it is switched back on only after the year item has been selected.
                m_bHandleDateSelection = false;
                ComboMonth.SelectedIndex = 0;
                m_bHandleDateSelection = false;
                foreach (ComboBoxItem item in ComboYear.Items)
                {
                    // If the destination year is not among the ComboYear items, no year gets
                    // selected, but m_nYear is still set to the destination year.
                    if (item.Content.ToString().Equals(nDestYear.ToString()))
                    {
                        ComboYear.SelectedItem = item;
                        break;
                    }
                }
                m_bHandleDateSelection = true;
                SaveAllThumbnailImages(false);
                EndBusyInfo();
                MessageBox.Show(Application.Current.MainWindow, "Konvertierung beendet", "Jahr konvertieren", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                EndBusyInfo();
                MessageBox.Show(Application.Current.MainWindow, "ButtonConvertYear_Click:\n" + ex.Message);
            }
        }

        #region Templates

        private void ButtonApplyTemplate_Click(object sender, RoutedEventArgs e)
        {
            EnterTextWindow dlg = new EnterTextWindow();
            // Only the calendar dialog is told which project is open. The other template dialogs
            // get no open project name.
            dlg.m_strProjectOpen = m_bProjectLoaded ? m_strProjectName : "";
            dlg.Closed += new EventHandler(dlg_Closed_Calendar);
            dlg.ShowDialog();
        }

        private void ButtonApplyTemplateCountdownCalendar_Click(object sender, RoutedEventArgs e)
        {
            EnterTextWindow dlg = new EnterTextWindow();
            dlg.Closed += new EventHandler(dlg_Closed_CountdownCalendar);
            dlg.ShowDialog();
        }

        private void ButtonApplyTemplateCollage_Click(object sender, RoutedEventArgs e)
        {
            EnterTextWindow dlg = new EnterTextWindow();
            dlg.Closed += new EventHandler(dlg_Closed_Collage);
            dlg.ShowDialog();
        }

        private void ButtonApplyTemplateGreetingCard_Click(object sender, RoutedEventArgs e)
        {
            EnterTextWindow dlg = new EnterTextWindow();
            dlg.Closed += new EventHandler(dlg_Closed_GreetingCard);
            dlg.ShowDialog();
        }

        private void ButtonApplyTemplatePVC_Click(object sender, RoutedEventArgs e)
        {
            EnterTextWindow dlg = new EnterTextWindow();
            dlg.Closed += new EventHandler(dlg_Closed_PVCCard);
            dlg.ShowDialog();
        }

        private void dlg_Closed_Calendar(object sender, EventArgs e)
        {
            EnterTextWindow dlg = (EnterTextWindow)sender;
            if (dlg.DialogResult == true)
            {
                Cursor = Cursors.Wait;
                m_bProjectLoaded = false;
                DoEvents();
                m_strProjectName = dlg.m_strText01;
                // The page is hidden while the template is built, so intermediate drawing is not
                // shown. It is made visible again only on success.
                CanvasPage.Opacity = 0;
                GetPageSize(false);
                _ApplyTemplate_Calendar();
                m_nUndoStep = m_nRedoStepsAvailable = 0;
                SaveUndoSettings();
                m_bProjectLoaded = true;
                SetZoom();
                UpdateControlsAfterXML();
                ShowPageSize();
                DrawBinding();
                Designer.Properties.Settings.Default.LastOpendProject = m_strProjectName;
                Designer.Properties.Settings.Default.Save();
                CanvasPage.Opacity = 1;
            }
        }

        private void dlg_Closed_CountdownCalendar(object sender, EventArgs e)
        {
            EnterTextWindow dlg = (EnterTextWindow)sender;
            if (dlg.DialogResult == true)
            {
                Cursor = Cursors.Wait;
                m_bProjectLoaded = false;
                DoEvents();
                m_strProjectName = dlg.m_strText01;
                GetPageSize(false);
                _ApplyTemplate_CountdownCalendar();
                AddDaysItems();
                m_nUndoStep = m_nRedoStepsAvailable = 0;
                SaveUndoSettings();
                m_bProjectLoaded = true;
                SetZoom();
                ShowPageSize();
                Designer.Properties.Settings.Default.LastOpendProject = m_strProjectName;
                Designer.Properties.Settings.Default.Save();
            }
        }

        private void dlg_Closed_Collage(object sender, EventArgs e)
        {
            EnterTextWindow dlg = (EnterTextWindow)sender;
            if (dlg.DialogResult == true)
            {
                m_strProjectName = dlg.m_strText01;
                GetPageSize(false);
                m_bUpdateControlsRunning = true;
                ComboPage.Items.Clear();
                // A collage starts with a single page. The page combo is filled while
                // m_bUpdateControlsRunning is set, so selecting index 0 does not trigger page
                // loading.
                m_nNrOfPages = 1;
                m_nMonth = 1;
                int nPage = 1;
                ComboBoxItem item = new ComboBoxItem();
                TextBlock text = new TextBlock();
                text.Text = nPage.ToString();
                item.Content = text;
                ComboPage.Items.Add(item);
                ComboPage.SelectedIndex = 0;
                m_bUpdateControlsRunning = false;
                _ApplyTemplate_Collage();
                AddPageItems();
                m_nUndoStep = m_nRedoStepsAvailable = 0;
                SaveUndoSettings();
                m_bProjectLoaded = true;
                SetZoom();
                ShowPageSize();
                Designer.Properties.Settings.Default.LastOpendProject = m_strProjectName;
                Designer.Properties.Settings.Default.Save();
                MessageBox.Show(Application.Current.MainWindow, "Seite 1 angelegt", "neues Projekt", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void dlg_Closed_GreetingCard(object sender, EventArgs e)
        {
            EnterTextWindow dlg = (EnterTextWindow)sender;
            if (dlg.DialogResult == true)
            {
                Cursor = Cursors.Wait;
                DoEvents();
                m_strProjectName = dlg.m_strText01;
                GetPageSize(false);
                _ApplyTemplate_GreetingCard();
                m_nUndoStep = m_nRedoStepsAvailable = 0;
                SaveUndoSettings();
                m_bProjectLoaded = true;
                SetZoom();
                ShowPageSize();
                Designer.Properties.Settings.Default.LastOpendProject = m_strProjectName;
                Designer.Properties.Settings.Default.Save();
            }
        }

        private void dlg_Closed_PVCCard(object sender, EventArgs e)
        {
            EnterTextWindow dlg = (EnterTextWindow)sender;
            if (dlg.DialogResult == true)
            {
                Cursor = Cursors.Wait;
                DoEvents();
                m_strProjectName = dlg.m_strText01;
                // The product type is fixed before GetPageSize, so that the size lookup uses the
                // plastic card type.
                m_nProductType = 11;
                GetPageSize(false);
                _ApplyTemplate_PVCCard();
                m_nUndoStep = m_nRedoStepsAvailable = 0;
                SaveUndoSettings();
                m_bProjectLoaded = true;
                SetZoom();
                Designer.Properties.Settings.Default.LastOpendProject = m_strProjectName;
                Designer.Properties.Settings.Default.Save();
                Cursor = null;
            }
        }

        private void OpenTemplateFromZip(string strTemplateFile)
        {
            try
            {
                string strFolder = @"templates/temp";
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream stream = storage.OpenFile(strTemplateFile, FileMode.Open, FileAccess.Read))
                    {
                        ZipEntry theEntry;
                        // The finally block disposes the zip stream on every path, including when
                        // an entry fails to extract. Failures are only logged through AddError,
                        // not shown, so the caller cannot tell whether the temp folder is
                        // complete.
                        ZipInputStream zipinputstream = new ZipInputStream(stream);
                        try
                        {
                            // Delete work folder if exists:
                            if (storage.DirectoryExists(strFolder))
                            {
                                foreach (string file in storage.GetFileNames(strFolder + "\\*.*"))
                                    storage.DeleteFile(strFolder + "/" + file);
                            }
                            else
                                storage.CreateDirectory(strFolder);
                            // Delete images folder if exists:
                            string strSubFolder = strFolder + "/images";
                            if (storage.DirectoryExists(strSubFolder))
                            {
                                foreach (string file in storage.GetFileNames(strSubFolder + "\\*.*"))
                                    storage.DeleteFile(strSubFolder + "/" + file);
                            }
                            else
                                storage.CreateDirectory(strSubFolder);
                            // Delete oclips folder if exists:
                            strSubFolder = strFolder + "/oclips";
                            if (storage.DirectoryExists(strSubFolder))
                            {
                                foreach (string file in storage.GetFileNames(strSubFolder + "\\*.*"))
                                    storage.DeleteFile(strSubFolder + "/" + file);
                            }
                            else
                                storage.CreateDirectory(strSubFolder);
                            // Extract template file in temp folder: 
                            int nSize = 0;
                            byte[] data = new byte[1024];
                            while ((theEntry = zipinputstream.GetNextEntry()) != null)
                            {
                                // Entries whose resolved path would leave the temp folder are
                                // skipped, not extracted. Entries inside subfolders other than
                                // images and oclips have no created directory here, so CreateFile
                                // may throw for them and end the whole extraction through the
                                // outer catch.
                                if (!IsEntryInsideFolder(strFolder, theEntry.Name))
                                    continue;
                                using (FileStream streamWriter = storage.CreateFile(strFolder + "/" + theEntry.Name))
                                {
                                    do
                                    {
                                        // Read returns 0 at the end of the current entry. The
                                        // final pass writes zero bytes, which is harmless, and
                                        // then the loop ends.
                                        nSize = zipinputstream.Read(data, 0, data.Length);
                                        streamWriter.Write(data, 0, nSize);
                                    } while (nSize > 0);
                                    streamWriter.Flush();
                                    streamWriter.Close();
                                }
                            }
                            data = null;
                        }
                        finally
                        {
                            if (zipinputstream != null)
                                zipinputstream.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("OpenTemplateFromZip", ex.Message);
            }
        }

        private static bool IsEntryInsideFolder(string strFolder, string strEntryName)
        {
            // Both sides go through Path.GetFullPath, so an entry name with ".." segments or a
            // rooted path resolves outside the base and fails the prefix test. The trailing
            // separator is appended so that a sibling folder such as "templates/tempX" does not
            // pass as a match for "templates/temp". The comparison ignores case, matching the
            // case-insensitive Windows file system.
            string strBase = Path.GetFullPath(strFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string strTarget = Path.GetFullPath(Path.Combine(strFolder, strEntryName));
            return strTarget.StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
