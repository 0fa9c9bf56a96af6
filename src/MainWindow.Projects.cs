/*
 * Manages project-level work in the main window: loading a saved project from isolated storage,
 * deleting project folders, changing page size or calendar type, converting a calendar to another
 * year, creating new projects through a name dialog, and unpacking a template zip. All projects
 * live in the user's isolated store as a folder named after the project, holding
 * CalendarSettings.xml plus the subfolders images, oclips, thumbs, large_thumbs, preview and undo.
 * The methods share m_strProjectName, m_nYear, m_nMonth and m_nProductType with the rest of the
 * window. While combo boxes are refilled, the flags m_bHandleDateSelection, m_bHandleSizeSelection
 * and m_bUpdateControlsRunning are switched off and then back on. Both the load path and the
 * new-project paths end by resetting the undo counters, calling SaveUndoSettings and storing the
 * project name in the application settings.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using System.ComponentModel;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.Management;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Reads the project folder name from the Tag of the selected combo item and loads it. The
        /// two selection flags are cleared first and stay false until LoadSettings sets them back
        /// to true near its end. LoadSettings is told to skip its own UpdateControlsAfterXML,
        /// because this handler calls it last, after the page size and binding have been drawn.
        /// </summary>
        private void ButtonLoadSettings_Click(object sender, RoutedEventArgs e)
        {
            // With no project selected the click does nothing.
            if (ComboExistingProjects.SelectedItem == null) return;
            try
            {
                m_bHandleDateSelection = false;
                m_bHandleSizeSelection = false;
                ComboBoxItem existingProject = (ComboBoxItem)ComboExistingProjects.SelectedItem;
                m_strProjectName = existingProject.Tag.ToString();
                Cursor = Cursors.Wait;
                DoEvents();
                // The arguments mean: not a template, read the page size from the XML, and leave
                // the control update to this handler.
                LoadSettings(false, true, false);
                ShowPageSize();
                DrawBinding();
                UpdateControlsAfterXML();
            }
            catch (Exception ex)
            {
                // Any exception from the load chain ends up here, so a failed load shows a message
                // instead of closing the window.
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "Ausnahme in ButtonLoadSettings_Click.\nFehlerbeschreibung: " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the editor from the project named in m_strProjectName. It resets the controls,
        /// reads the settings XML and images, and fills the page or month lists to suit the product
        /// type. It then enables the tabs, starts a fresh undo history, sets zoom and title,
        /// re-enables selection handling and saves the project name for the next start. Templates
        /// (bIsTemplate true) skip both the last-opened-page lookup and the final control update.
        /// </summary>
        private void LoadSettings(bool bIsTemplate = false, bool bReadPageSize = true, bool bUpdateControlsAfterXML = true)
        {
            InitControls();
            // The field and the checkbox are both cleared before the settings are read, so school
            // holidays from the previously open project are not carried over unless the read turns
            // them on again.
            m_DateControl.m_bSchoolHolidays = false;
            CheckSchoolHolidays.IsChecked = false;

            if (bIsTemplate == false)
            {
                // The page lookup uses the project-relative path of the settings file, while
                // GetSettingsFromXML below receives only the bare file name.
                GetLastOpenedPage(m_strProjectName + "/CalendarSettings.xml");
            }

            // bReadPageSize is passed straight through. ButtonChangeSize_Click calls the same
            // reader with false so that a size just taken from the controls is not overwritten.
            GetSettingsFromXML("CalendarSettings.xml",false, bReadPageSize);

            LoadImageFromTemp(false);

            m_bHandleDateSelection = false;
            // m_bUpdateControlsRunning stays true only while the page or month lists are rebuilt
            // and their indices set, and it is reset right after the branch.
            m_bUpdateControlsRunning = true;
            // Each product type gets its own list builder. Type 20 fills day items, puts m_nMonth
            // into the day combo and forces the month combo to index 12. Types 10, 12 and 11 each
            // fill a page list and set no index here. Any other value falls through to the month
            // list, with m_nMonth as its selected index.
            if (m_nProductType.Equals(20))
            {
                AddDaysItems();
                ComboDay.SelectedIndex = m_nMonth;
                ComboMonth.SelectedIndex = 12;
            }
            else if (m_nProductType.Equals(10))
            {
                AddPageItems();
            }
            else if (m_nProductType.Equals(12))
            {
                AddPageItemsGreetingCard();
            }
            else if (m_nProductType.Equals(11))
            {
                AddPageItemsPVC();
            }
            else
            {
                AddMonthItems();
                ComboMonth.SelectedIndex = m_nMonth;
            }
            m_bUpdateControlsRunning = false;

            // The order, tools and editor tabs are enabled together, and the editor is selected so
            // the loaded page is shown.
            TabOrder.IsEnabled = TabTools.IsEnabled = TabEditor.IsEnabled = true;
            TabEditor.IsSelected = true;
            NewPageCalendar_LayoutTemplate.IsChecked = true;
            TabEditor.UpdateLayout();
            // Both undo counters go to zero before SaveUndoSettings, so the loaded state becomes
            // the base of a new history and no redo from the previous project remains.
            m_nUndoStep = m_nRedoStepsAvailable = 0;
            SaveUndoSettings();
            // Only non-template loads that asked for it update the controls here.
            // ButtonLoadSettings_Click passes false and does it itself after drawing.
            if (bIsTemplate == false && bUpdateControlsAfterXML == true)
            {
                UpdateControlsAfterXML();
            }

            SetZoom();
            InfoOpenedProject.Text = m_strProjectName;
            // With a program title of "Designer" and a project "Alpha", the window title becomes
            // "Designer [Alpha]".
            Title = m_strProgramTitle + " [" + m_strProjectName + "]";

            // Selection handling comes back on only after every combo has its final index, so the
            // index changes made above do not reach the selection handlers.
            m_bHandleDateSelection = true;
            m_bHandleSizeSelection = true;

            // save current calendar for application quit
            Designer.Properties.Settings.Default.LastOpendProject = m_strProjectName;
            Designer.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Removes a project folder from the isolated store. IsolatedStorageFile.DeleteDirectory
        /// only removes empty directories, so each known subfolder is emptied file by file and
        /// deleted before the project root. Only images, oclips, thumbs, large_thumbs, preview and
        /// undo are walked. Any other subfolder would make the final DeleteDirectory throw, and the
        /// catch would then show the project name with the error.
        /// </summary>
        internal void DeleteProject(String strSelectedProject)
        {
            try
            {
                string strFile;
                string strSubDir;
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // A project folder that does not exist is a silent no-op.
                    if (storage.DirectoryExists(strSelectedProject))
                    {
                        // GetFileNames returns bare names, so each path is rebuilt as folder + "/"
                        // + name before deleting.
                        foreach (string file in storage.GetFileNames(strSelectedProject + @"\*.*"))
                        {
                            strFile = strSelectedProject + "/" + file;
                            storage.DeleteFile(strFile);
                        }

                        strSubDir = strSelectedProject + "/images";
                        if (storage.DirectoryExists(strSubDir))
                        {
                            foreach (string file in storage.GetFileNames(strSubDir + @"\*.*"))
                            {
                                strFile = strSubDir + "/" + file;
                                storage.DeleteFile(strFile);
                            }
                            storage.DeleteDirectory(strSubDir);
                        }

                        strSubDir = strSelectedProject + "/oclips";
                        if (storage.DirectoryExists(strSubDir))
                        {
                            foreach (string file in storage.GetFileNames(strSubDir + @"\*.*"))
                            {
                                strFile = strSubDir + "/" + file;
                                storage.DeleteFile(strFile);
                            }
                            storage.DeleteDirectory(strSubDir);
                        }

                        strSubDir = strSelectedProject + "/thumbs";
                        if (storage.DirectoryExists(strSubDir))
                        {
                            foreach (string file in storage.GetFileNames(strSubDir + @"\*.*"))
                            {
                                strFile = strSubDir + "/" + file;
                                storage.DeleteFile(strFile);
                            }
                            storage.DeleteDirectory(strSubDir);
                        }

                        strSubDir = strSelectedProject + "/large_thumbs";
                        if (storage.DirectoryExists(strSubDir))
                        {
                            foreach (string file in storage.GetFileNames(strSubDir + @"\*.*"))
                            {
                                strFile = strSubDir + "/" + file;
                                storage.DeleteFile(strFile);
                            }
                            storage.DeleteDirectory(strSubDir);
                        }

                        strSubDir = strSelectedProject + "/preview";
                        if (storage.DirectoryExists(strSubDir))
                        {
                            foreach (string file in storage.GetFileNames(strSubDir + @"\*.*"))
                            {
                                strFile = strSubDir + "/" + file;
                                storage.DeleteFile(strFile);
                            }
                            storage.DeleteDirectory(strSubDir);
                        }

                        // The undo folder is the only one walked two levels deep. Its own files go
                        // first, then every subfolder is emptied and removed, and only then the
                        // undo folder itself.
                        strSubDir = strSelectedProject + "/undo";
                        if (storage.DirectoryExists(strSubDir))
                        {
                            string subDirLvl2;
                            foreach (string file in storage.GetFileNames(strSubDir + @"\*.*"))
                            {
                                strFile = strSubDir + "/" + file;
                                storage.DeleteFile(strFile);
                            }

                            foreach (string strSubDirLvl2 in storage.GetDirectoryNames(strSubDir + @"\*"))
                            {
                                subDirLvl2 = strSubDir + "/" + strSubDirLvl2;
                                foreach (string file in storage.GetFileNames(subDirLvl2 + @"\*.*"))
                                {
                                    strFile = subDirLvl2 + "/" + file;
                                    storage.DeleteFile(strFile);
                                }
                                storage.DeleteDirectory(subDirLvl2);
                            }
                            storage.DeleteDirectory(strSubDir);
                        }

                        // The root can be deleted only now, after all known subfolders are gone.
                        storage.DeleteDirectory(strSelectedProject);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is shown and swallowed, so a caller such as
                // ButtonDeleteSettings_Click goes on to refresh its list even after a failed
                // delete.
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "Projekt " + strSelectedProject + " kann nicht gelöscht werden:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Clears only a project's undo folder, using the same two-level walk as DeleteProject and
        /// leaving all other project data in place. A missing project or undo folder does nothing.
        /// </summary>
        private void DeleteUndoFolder(String strProject)
        {
            try
            {
                string strSubDir;
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (storage.DirectoryExists(strProject))
                    {
                        strSubDir = strProject + "/undo";
                        if (storage.DirectoryExists(strSubDir))
                        {
                            string strFile;
                            string subDirLvl2;
                            foreach (string file in storage.GetFileNames(strSubDir + @"\*.*"))
                            {
                                strFile = strSubDir + "/" + file;
                                storage.DeleteFile(strFile);
                            }

                            foreach (string strSubDirLvl2 in storage.GetDirectoryNames(strSubDir + @"\*"))
                            {
                                subDirLvl2 = strSubDir + "/" + strSubDirLvl2;
                                foreach (string file in storage.GetFileNames(subDirLvl2 + @"\*.*"))
                                {
                                    strFile = subDirLvl2 + "/" + file;
                                    storage.DeleteFile(strFile);
                                }
                                storage.DeleteDirectory(subDirLvl2);
                            }

                            storage.DeleteDirectory(strSubDir);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "Projekt " + strProject + " kann Undo-Dateien nicht löschen:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Copies every image of one page of the current year to another page in the project's
        /// images folder and overwrites existing targets. Names are matched on
        /// "image_&lt;year&gt;_&lt;page&gt;_" and only that part is swapped. For year 2024, source
        /// 3 and destination 5, "image_2024_3_a.png" becomes "image_2024_5_a.png". The trailing
        /// underscore keeps "image_2024_13_b.png" from matching source page 3.
        /// </summary>
        private void CopyImagesIS(int nPageSource, int nPageDest)
        {
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (storage.DirectoryExists(m_strProjectName))
                    {
                        string strSubDir = m_strProjectName + "/images";
                        if (storage.DirectoryExists(strSubDir))
                        {
                            string strFileOrigPattern = "image_" + m_nYear.ToString() + "_" + nPageSource.ToString() + "_";
                            string strFileDestPattern = "image_" + m_nYear.ToString() + "_" + nPageDest.ToString() + "_";
                            foreach (string FileNameOrig in storage.GetFileNames(strSubDir + @"\*.*"))
                            {
                                if (FileNameOrig.Contains(strFileOrigPattern))
                                {
                                    string FileNameDest = FileNameOrig.Replace(strFileOrigPattern, strFileDestPattern);
                                    // The overwrite flag lets destination images that already
                                    // exist be replaced without an error.
                                    storage.CopyFile(strSubDir + "/" + FileNameOrig, strSubDir + "/" + FileNameDest, true);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "CopyImagesIS:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Deletes the project chosen in the combo after an OK/Cancel prompt and then reloads the
        /// project list. With nothing selected, the Tag access throws and the catch shows the
        /// message.
        /// </summary>
        private void ButtonDeleteSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ComboBoxItem existingProject = (ComboBoxItem)ComboExistingProjects.SelectedItem;
                string strSelectedProject = existingProject.Tag.ToString();
                // The open project cannot be deleted. string.Equals compares ordinally, so the
                // folder name must match m_strProjectName exactly, case included.
                if (strSelectedProject.Equals(m_strProjectName))
                {
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, "Ein geöffnetes Projekt kann nicht gelöscht werden");
                    return;
                }

                if (MessageBox.Show(System.Windows.Application.Current.MainWindow, "Klicken Sie auf OK, um das Projekt [" + strSelectedProject + "] zu löschen.", "", MessageBoxButton.OKCancel) != MessageBoxResult.OK) return;

                DeleteProject(strSelectedProject);
                GetExistingProjects(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "ButtonDeleteSettings_Click:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Switching to inch sizes shows the inch combo, hides the DIN combo and selects entry 9 of
        /// the inch list.
        /// </summary>
        private void RadioFormateInch_OpenedProduct_Checked(object sender, RoutedEventArgs e)
        {
            ComboOpenedProductSizes.Visibility = Visibility.Visible;
            ComboProductSizesDIN_OpenedProduct.Visibility = Visibility.Collapsed;
            ComboOpenedProductSizes.SelectedIndex = 9;
        }

        /// <summary>
        /// Switching to DIN sizes shows the DIN combo at entry 1 and always shows the format combo,
        /// since this branch has no square-size check.
        /// </summary>
        private void RadioFormateDIN_OpenedProduct_Checked(object sender, RoutedEventArgs e)
        {
            ComboOpenedProductSizes.Visibility = Visibility.Collapsed;
            ComboProductSizesDIN_OpenedProduct.Visibility = Visibility.Visible;
            ComboProductSizesDIN_OpenedProduct.SelectedIndex = 1;
            ComboOpenedProductFormat.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The handler can run while the window is still being initialised, before the other combo
        /// or m_bInitReady is set, hence the guard. The chosen size text is also stored in
        /// m_strPageSize. Square sizes hide the format combo: "30x30" sets "1_1" and collapses it,
        /// while a size such as "20x30" leaves the format visible.
        /// </summary>
        private void ComboOpenedProductSizes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboOpenedProductSizes == null || ComboOpenedProductFormat == null || m_bInitReady == false) return;
            string strSelectedSize = m_strPageSize = (ComboOpenedProductSizes.SelectedItem as ComboBoxItem).Content.ToString();
            string strFormat = "";
            if (strSelectedSize.Equals("10x10") || strSelectedSize.Equals("13x13") || strSelectedSize.Equals("15x15") || strSelectedSize.Equals("30x30") || strSelectedSize.Equals("61x61"))
            {
                strFormat = "1_1";
            }
            ComboOpenedProductFormat.Visibility = (strFormat.Equals("1_1") ? Visibility.Collapsed : Visibility.Visible);
        }

        /// <summary>
        /// Applies a new page size to the open project after a Yes/No prompt. The size is taken
        /// from the controls and saved to the XML before the XML is read back, and the read-back
        /// uses false for the page size so the value just saved is not replaced. For all product
        /// types except 12, thumbnails are regenerated while the info panel is shown.
        /// </summary>
        private void ButtonChangeSize_Click(object sender, RoutedEventArgs e)
        {
            if (!MessageBox.Show(System.Windows.Application.Current.MainWindow, "Größe / Format ändern?", "", MessageBoxButton.YesNo, MessageBoxImage.Question).Equals(MessageBoxResult.Yes)) return;
            // m_bApplySettingsRunning stays true for the whole change and is cleared just before
            // the final message.
            m_bApplySettingsRunning = true;
            Cursor = Cursors.Wait;
            DoEvents();
            InitControls();
            GetPageSize(true);
            SaveSettings2XML(m_strProjectName);
            GetSettingsFromXML("CalendarSettings.xml", false, false);
            LoadImageFromTemp(false);
            TabOrder.IsEnabled = TabTools.IsEnabled = TabEditor.IsEnabled = true;
            TabEditor.IsSelected = true;
            ShowPageSize();
            UpdatePriceOverview();
            UpdateControlsAfterXML();
            if (!m_nProductType.Equals(12))
            {
                InfoPanel.Visibility = Visibility.Visible;
                // Hit testing is turned off only for the duration of SaveAllThumbnailImages and
                // turned back on right after it.
                ChangeHitTestVisible(false);
                SaveAllThumbnailImages(false);
                ChangeHitTestVisible(true);
                InfoPanel.Visibility = Visibility.Collapsed;
            }
            Cursor = null;
            m_bApplySettingsRunning = false;
            MessageBox.Show(System.Windows.Application.Current.MainWindow, "Größe / Format geändert", "", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Flips between box and non-box calendar after a prompt. Pressing it twice returns to the
        /// first type. The binding is redrawn before the XML is saved, and the order settings are
        /// refreshed last.
        /// </summary>
        private void ButtonChangeCalendarType_Click(object sender, RoutedEventArgs e)
        {
            if (!MessageBox.Show(System.Windows.Application.Current.MainWindow, "Kalendertyp ändern?", "", MessageBoxButton.YesNo, MessageBoxImage.Question).Equals(MessageBoxResult.Yes)) return;
            m_bIsBoxCalendar = !m_bIsBoxCalendar;
            DrawBinding();
            SaveSettings2XML(m_strProjectName);
            UpdateControlsAfterXML();
            UpdateOrderSettings();
            MessageBox.Show(System.Windows.Application.Current.MainWindow, "Kalendertyp geändert", "", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Converts the open project from the source year to the destination year.
        /// CalendarSettings.xml is rewritten line by line into CalendarSettingsTemp.xml, and the
        /// temp file is then copied over the original. Afterwards the images of the source year are
        /// renamed, the source-year thumbnails are deleted, and the UI is switched to the
        /// destination year. All thumbnails are then rebuilt. Settings that already exist for the
        /// destination year are dropped, as the prompt warns.
        /// </summary>
        private void ButtonConvertYear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int nYearSource = System.Convert.ToInt32(UpDownConvertYear_SourceYear.Value);
                int nYearDest = System.Convert.ToInt32(UpDownConvertYear_DestYear.Value);
                // Converting a year onto itself is refused before any file is touched.
                if (nYearDest.Equals(nYearSource))
                {
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, "Ziel-Jahr darf nicht gleich dem Quell-Jahr sein!", "Jahr konvertieren", MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;
                }
                if (MessageBox.Show(System.Windows.Application.Current.MainWindow, "Kalender von " + nYearSource.ToString() + " nach " + nYearDest.ToString() + " konvertieren?\nBereits getätigte Einstellungen des Zieljahres werden überschrieben!", "Jahr konvertieren", MessageBoxButton.YesNo, MessageBoxImage.Question).Equals(MessageBoxResult.Yes))
                {
                    Cursor = Cursors.Wait;
                    InfoPanel.Visibility = Visibility.Visible;
                    InfoPanel_Text.Text = "Konvertiere...";
                    DoEvents();
                    string strFileOrig = m_strProjectName + @"/CalendarSettings.xml";
                    string strFileTemp = m_strProjectName + @"/CalendarSettingsTemp.xml";
                    using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // The temp file is created before the source is opened read-only, so the
                        // original is left unchanged until the copy step below.
                        using (IsolatedStorageFileStream storageFileStreamTarget = storage.CreateFile(strFileTemp))
                        {
                            using (IsolatedStorageFileStream storageFileStreamSource = storage.OpenFile(strFileOrig, FileMode.Open, FileAccess.Read))
                            {
                                using (StreamWriter myWriter = new StreamWriter(storageFileStreamTarget))
                                {
                                    using (StreamReader myReader = new StreamReader(storageFileStreamSource))
                                    {
                                        string line, strLine2;
                                        bool bPrintLine = true;
                                        bool bTBD = false;
                                        // nWeekOffset keeps the number from the last
                                        // "<page_<source>_N>" tag, so Text lines that follow
                                        // inside that page can be rebuilt for the same week. It
                                        // stays 0 until the first such tag.
                                        int nWeekOffset = 0;
                                        while ((line = myReader.ReadLine()) != null)
                                        {
                                            strLine2 = line;
                                            if (m_nProductType.Equals(4))
                                            {
                                                // wochenkalender
                                                // prüfen, ob wir an der stelle der Wochen-Angabe sind (<page_2016_?>)
                                                string strFindWeekItem = "<page_" + nYearSource.ToString() + "_";
                                                // Splitting "<page_2023_7>" on '_' gives "<page",
                                                // "2023" and "7>". That is three parts, so the
                                                // offset becomes 7. A tag with more underscores
                                                // gives another count and leaves the previous offset
                                                // in place. Closing tags start with "</" and never
                                                // match here.
                                                if (line.Contains(strFindWeekItem))
                                                {
                                                    string[] splitItems = line.Split('_');
                                                    int nSplitCount = splitItems.Length;
                                                    if (nSplitCount.Equals(3))
                                                    {
                                                        nWeekOffset = System.Convert.ToInt32(splitItems[2].Replace(">", ""));
                                                    }
                                                }
                                            }
                                            string strFind = "<page_" + nYearSource.ToString() + "_";
                                            string strFindClose = "</page_" + nYearSource.ToString() + "_";
                                            string strFindTextStart = "<Text>";
                                            string strFindTextEnd = "</Text>";
                                            // Page open and close tags of the source year are
                                            // renamed by replacing every occurrence of the year.
                                            // For 2023 to 2024, "<page_2023_7>" becomes
                                            // "<page_2024_7>".
                                            if (line.Contains(strFind) || line.Contains(strFindClose))
                                            {
                                                strLine2 = line.Replace(nYearSource.ToString(), nYearDest.ToString());
                                            }
                                            else if (line.Contains(strFindTextStart) && line.Contains(strFindTextEnd))
                                            {
                                                // Single-line Text elements of type 4 are touched
                                                // only if they hold the source year or "Woche".
                                                // Before any page tag (offset 0) the year is simply
                                                // swapped. Inside a page, the whole line is replaced
                                                // by a fresh Text element from GetMyWeekOfYear, with
                                                // no leading indentation.
                                                if (m_nProductType.Equals(4))
                                                {
                                                    // wochenkalender
                                                    // enthält der text unser quell-jahr?
                                                    if (line.Contains(nYearSource.ToString()) || line.Contains("Woche"))
                                                    {
                                                        // erste zeile?
                                                        if (nWeekOffset.Equals(0))
                                                        {
                                                            // jahr normal konvertieren
                                                            strLine2 = line.Replace(nYearSource.ToString(), nYearDest.ToString());
                                                        }
                                                        else
                                                        {
                                                            strLine2 = "<Text>" + GetMyWeekOfYear(nWeekOffset, nYearDest) + "</Text>";
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // For every other product type, all occurrences of
                                                    // the source year in a single-line text are swapped.
                                                    // For example, "<Text>Januar 2023</Text>" becomes
                                                    // "<Text>Januar 2024</Text>".
                                                    strLine2 = line.Replace(nYearSource.ToString(), nYearDest.ToString());
                                                }
                                            }
                                            else if (line.Contains(strFindTextStart) && !line.Contains(strFindTextEnd))
                                            {
                                                // mehrzeiliger text
                                                if (line.Contains("Woche") && m_nProductType.Equals(4))
                                                {
                                                    // This reads one extra line, which is never written
                                                    // out. If it closes the text, the opening line is
                                                    // replaced by a one-line Text element. Otherwise the
                                                    // opening line is written unchanged and the consumed
                                                    // line is lost.
                                                    if (myReader.ReadLine().Contains(strFindTextEnd))
                                                    {
                                                        // jahreszahl ersetzen
                                                        strLine2 = "<Text>" + GetMyWeekOfYear(nWeekOffset, nYearDest) + "</Text>";
                                                    }
                                                }
                                            }
                                            // last open page to page 1 because we have another setting for the years available
                                            if (line.Contains("lastOpened"))
                                            {
                                                // For a destination year of 2024 the line becomes "
                                                // <lastOpened>202401</lastOpened>", which is the
                                                // destination year followed by "01".
                                                strLine2 = "  <lastOpened>" + nYearDest.ToString() + "01</lastOpened>";
                                            }
                                            // skip strings from TBD (to-be-deleted) elements
                                            if (!line.Contains("<TBD") || !line.Contains("</TBD"))
                                            {
                                                if (line.Contains("<TBD") && !line.Contains("</TBD"))
                                                {
                                                    bTBD = true;
                                                }
                                                else if (!line.Contains("<TBD") && line.Contains("</TBD"))
                                                {
                                                    bTBD = false;
                                                    continue;
                                                }
                                                // skip pages of the destination year
                                                if (bTBD == false)
                                                {
                                                    strFind = "<page_" + nYearDest.ToString() + "_";
                                                    strFindClose = "</page_" + nYearDest.ToString() + "_";
                                                    if (line.Contains(strFind))
                                                    {
                                                        bPrintLine = false;
                                                    }
                                                    else if (line.Contains(strFindClose))
                                                    {
                                                        bPrintLine = true;
                                                    }
                                                    if (bPrintLine && !line.Contains(strFindClose)) myWriter.WriteLine(strLine2);
                                                }
                                            }
                                        }
                                    }
                                    // Writer and reader are closed here, before the temp file is
                                    // copied over CalendarSettings.xml below.
                                    myWriter.Flush();
                                    myWriter.Close();
                                }
                            }
                        }
                        // copy temp file to orig name
                        InfoPanel_Text.Text = "Ändere Einstellungen...";
                        DoEvents();
                        try
                        {
                            if (storage.FileExists(strFileTemp))
                            {
                                // A failed copy is reported on its own and the conversion
                                // continues, so images and thumbnails are still moved even if the
                                // XML kept the old year.
                                storage.CopyFile(strFileTemp, strFileOrig, true);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(System.Windows.Application.Current.MainWindow, "Fehler bei ButtonConvertYear_Click:\n" + ex.Message + "\n\nstorage.CopyFile(strFileTemp, strFileOrig, true).");
                        }
                        string strWildcard = "";
                        // move image-files to new year
                        InfoPanel_Text.Text = "Verschiebe Bilder...";
                        DoEvents();
                        string strDirExtra = m_strProjectName + @"/images";
                        if (storage.DirectoryExists(strDirExtra))
                        {
                            InfoPanel_Text.Text = "Verschiebe Bilder...";
                            DoEvents();
                            for (int nPageNr = 1; nPageNr < 100; ++nPageNr)
                            {
                                // The pattern "/image_2023*" matches every image of the source
                                // year. Replace swaps every occurrence of the year in the name, so
                                // "image_2023_7_a.jpg" becomes "image_2024_7_a.jpg".
                                strWildcard = "/" + @"image_" + nYearSource.ToString() + "*";
                                foreach (string file in storage.GetFileNames(strDirExtra + strWildcard))
                                {
                                    string strNewFilename = file.Replace(nYearSource.ToString(), nYearDest.ToString());
                                    // Does the file already exist? On the Intel-Win64 exe of the App the move command "silently" does nothing as long as the Destination-Filename already exist!
                                    if (storage.FileExists(strDirExtra + "/" + strNewFilename))
                                    {
                                        storage.DeleteFile(strDirExtra + "/" + strNewFilename);
                                    }
                                    storage.MoveFile(strDirExtra + "/" + file, strDirExtra + "/" + strNewFilename);
                                }
                            }
                        }

                        // delete some preview pictures because we dont need to rename them
                        strDirExtra = m_strProjectName + @"/thumbs/";
                        InfoPanel_Text.Text = "Lösche Vorschaubilder...";
                        DoEvents();
                        for (int nPageNr = 1; nPageNr < 100; ++nPageNr)
                        {
                            // Source-year thumbnails ("2023_*") are deleted rather than renamed,
                            // because SaveAllThumbnailImages rebuilds them further down.
                            strWildcard = nYearSource.ToString() + "_" + "*";
                            foreach (string file in storage.GetFileNames(strDirExtra + strWildcard))
                            {
                                storage.DeleteFile(strDirExtra + "/" + file);
                            }
                        }
                    }
                    InfoPanel_Text.Text = "Lese Einstellungen...";
                    DoEvents();
                    TabEditor.IsSelected = true;
                    // The UI is moved to the destination year only after the storage work is
                    // finished. Month 0 and the first month entry are selected with date handling
                    // switched off.
                    m_nMonth = 0;
                    m_nYear = nYearDest;
                    m_bHandleDateSelection = false;
                    ComboMonth.SelectedIndex = 0;
                    m_bHandleDateSelection = false;
                    // select the new year
                    foreach (ComboBoxItem item in ComboYear.Items)
                    {
                        if (item.Content.ToString().Equals(nYearDest.ToString()))
                        {
                            ComboYear.SelectedItem = item;
                            break;
                        }
                    }
                    // Date handling comes back on before the thumbnails are rebuilt and before
                    // EndBusyInfo hides the busy state. The catch calls EndBusyInfo as well, so an
                    // error does not leave the info panel shown.
                    m_bHandleDateSelection = true;
                    SaveAllThumbnailImages(false);
                    EndBusyInfo();
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, "Konvertierung beendet", "Jahr konvertieren", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                EndBusyInfo();
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "ButtonConvertYear_Click:\n" + ex.Message);
            }
        }

        private void ButtonApplyTemplate_Click(object sender, RoutedEventArgs e)
        {
            // Only the calendar variant passes the currently open project name, or an empty string
            // if none is loaded. The other template buttons open a plain dialog.
            EnterTextWindow enterTextWindow = new EnterTextWindow
            {
                m_strProjectOpen = (m_bProjectLoaded ? m_strProjectName : "")
            };
            // The Closed handler does all the work, so the new project is built only after the
            // dialog closes and only if its result is true.
            enterTextWindow.Closed += new EventHandler(dlg_Closed_Calendar);
            enterTextWindow.ShowDialog();
        }

        private void ButtonApplyTemplateCountdownCalendar_Click(object sender, RoutedEventArgs e)
        {
            EnterTextWindow enterTextWindow = new EnterTextWindow();
            enterTextWindow.Closed += new EventHandler(dlg_Closed_CountdownCalendar);
            enterTextWindow.ShowDialog();
        }

        private void ButtonApplyTemplateCollage_Click(object sender, RoutedEventArgs e)
        {
            EnterTextWindow enterTextWindow = new EnterTextWindow();
            enterTextWindow.Closed += new EventHandler(dlg_Closed_Collage);
            enterTextWindow.ShowDialog();
        }

        private void ButtonApplyTemplateGreetingCard_Click(object sender, RoutedEventArgs e)
        {
            EnterTextWindow enterTextWindow = new EnterTextWindow();
            enterTextWindow.Closed += new EventHandler(dlg_Closed_GreetingCard);
            enterTextWindow.ShowDialog();
        }

        private void ButtonApplyTemplatePVC_Click(object sender, RoutedEventArgs e)
        {
            EnterTextWindow enterTextWindow = new EnterTextWindow();
            enterTextWindow.Closed += new EventHandler(dlg_Closed_PVCCard);
            enterTextWindow.ShowDialog();
        }

        /// <summary>
        /// Creates a calendar project named from the dialog text. m_bProjectLoaded stays false
        /// while the template is applied and the canvas is hidden with opacity 0 until everything
        /// is drawn. The undo history then restarts at zero, and the name is stored as the last
        /// opened project.
        /// </summary>
        private void dlg_Closed_Calendar(object sender, EventArgs e)
        {
            EnterTextWindow enterTextWindow = (EnterTextWindow)sender;
            if (enterTextWindow.DialogResult == true)
            {
                Cursor = Cursors.Wait;
                m_bProjectLoaded = false;
                DoEvents();
                m_strProjectName = enterTextWindow.m_strText01;
                CanvasPage.Opacity = 0;
                // GetPageSize(false) runs before the template is applied. The same order holds in
                // every dialog handler below.
                GetPageSize(false);
                _ApplyTemplate_Calendar();
                m_nUndoStep = m_nRedoStepsAvailable = 0;
                SaveUndoSettings();
                m_bProjectLoaded = true;
                SetZoom();
                UpdateControlsAfterXML();
                ShowPageSize();
                DrawBinding();
                // save current calendar for application quit
                Designer.Properties.Settings.Default.LastOpendProject = m_strProjectName;
                Designer.Properties.Settings.Default.Save();
                CanvasPage.Opacity = 1;
            }
        }

        /// <summary>
        /// Builds a countdown project the same way as the calendar. It adds the day list after the
        /// template and skips the control update, the binding and the canvas fade.
        /// </summary>
        private void dlg_Closed_CountdownCalendar(object sender, EventArgs e)
        {
            EnterTextWindow enterTextWindow = (EnterTextWindow)sender;
            if (enterTextWindow.DialogResult == true)
            {
                Cursor = Cursors.Wait;
                m_bProjectLoaded = false;
                DoEvents();
                m_strProjectName = enterTextWindow.m_strText01;
                GetPageSize(false);
                _ApplyTemplate_CountdownCalendar();
                AddDaysItems();
                m_nUndoStep = m_nRedoStepsAvailable = 0;
                SaveUndoSettings();
                m_bProjectLoaded = true;
                SetZoom();
                ShowPageSize();
                // save current calendar for application quit
                Designer.Properties.Settings.Default.LastOpendProject = m_strProjectName;
                Designer.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Builds a collage project with exactly one page. The page combo is filled by hand with a
        /// single item "1", with m_bUpdateControlsRunning set so that selecting it does not trigger
        /// the page logic. The template and the page list come after, and a message confirms that
        /// page 1 exists.
        /// </summary>
        private void dlg_Closed_Collage(object sender, EventArgs e)
        {
            EnterTextWindow enterTextWindow = (EnterTextWindow)sender;
            if (enterTextWindow.DialogResult == true)
            {
                m_strProjectName = enterTextWindow.m_strText01;
                GetPageSize(false);
                m_bUpdateControlsRunning = true;
                ComboPage.Items.Clear();
                m_nNrOfPages = 1; // one page (PVC/Collage)
                m_nMonth = 1;
                int nPageIndex = 1;
                ComboBoxItem itemCboPage = new ComboBoxItem() ;
                TextBlock tb = new TextBlock();
                tb.Text = nPageIndex.ToString();
                itemCboPage.Content = tb;
                ComboPage.Items.Add(itemCboPage) ;
                ComboPage.SelectedIndex = 0;
                m_bUpdateControlsRunning = false;
                _ApplyTemplate_Collage();
                AddPageItems();
                m_nUndoStep = m_nRedoStepsAvailable = 0;
                SaveUndoSettings();
                m_bProjectLoaded = true;
                SetZoom();
                ShowPageSize();
                // save current calendar for application quit
                Designer.Properties.Settings.Default.LastOpendProject = m_strProjectName;
                Designer.Properties.Settings.Default.Save();
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "Seite 1 angelegt", "neues Projekt", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Builds a greeting card project. It follows the same steps as the countdown handler,
        /// apart from the day list.
        /// </summary>
        private void dlg_Closed_GreetingCard(object sender, EventArgs e)
        {
            EnterTextWindow enterTextWindow = (EnterTextWindow)sender;
            if (enterTextWindow.DialogResult == true)
            {
                Cursor = Cursors.Wait;
                DoEvents();
                m_strProjectName = enterTextWindow.m_strText01;
                GetPageSize(false);
                _ApplyTemplate_GreetingCard();
                m_nUndoStep = m_nRedoStepsAvailable = 0;
                SaveUndoSettings();
                m_bProjectLoaded = true;
                SetZoom();
                ShowPageSize();
                // save current calendar for application quit
                Designer.Properties.Settings.Default.LastOpendProject = m_strProjectName;
                Designer.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Builds a PVC card project. This is the only dialog handler here that sets m_nProductType
        /// (to 11) itself, and it does so before GetPageSize. It is also the only one that resets
        /// the cursor at the end.
        /// </summary>
        private void dlg_Closed_PVCCard(object sender, EventArgs e)
        {
            EnterTextWindow enterTextWindow = (EnterTextWindow)sender;
            if (enterTextWindow.DialogResult == true)
            {
                Cursor = Cursors.Wait;
                DoEvents();
                m_strProjectName = enterTextWindow.m_strText01;
                m_nProductType = 11;
                GetPageSize(false);
                _ApplyTemplate_PVCCard();
                m_nUndoStep = m_nRedoStepsAvailable = 0;
                SaveUndoSettings();
                m_bProjectLoaded = true;
                SetZoom();
                // save current calendar for application quit
                Designer.Properties.Settings.Default.LastOpendProject = m_strProjectName;
                Designer.Properties.Settings.Default.Save();
                Cursor = null;
            }
        }

        /// <summary>
        /// Unpacks a template zip from the isolated store into templates/temp. Both streams are
        /// opened first, so a missing zip throws before any temp folder is touched. The temp folder
        /// and its images and oclips subfolders are then emptied, or created if missing, and every
        /// entry with a relative name is written below templates/temp. Errors go to AddError
        /// instead of a message box.
        /// </summary>
        private void OpenTemplateFromZip(String strTemplateFile)
        {
            try
            {
                string strDirTemp = "templates/temp";
                string strDirExtra;
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Erstellen eines IsolatedStorageFileStream, der eine Datei im Stammverzeichnis des privaten isolierten Speichers 
                    // öffnet und zum Lesen öffnet.
                    using (IsolatedStorageFileStream storageFileStream = storage.OpenFile(strTemplateFile, FileMode.Open, FileAccess.Read))
                    using (ZipInputStream zipStream = new
                            ZipInputStream(storageFileStream))
                    {
                        // Only files are removed. Subfolders of templates/temp other than images
                        // and oclips are left as they are.
                        if (storage.DirectoryExists(strDirTemp))
                        {
                            foreach (string file in storage.GetFileNames(strDirTemp + @"\*.*"))
                            {
                                storage.DeleteFile(strDirTemp + "/" + file);
                            }
                        }
                        else
                        {
                            storage.CreateDirectory(strDirTemp);
                        }

                        strDirExtra = strDirTemp + "/images";
                        if (storage.DirectoryExists(strDirExtra))
                        {
                            foreach (string file in storage.GetFileNames(strDirExtra + @"\*.*"))
                            {
                                storage.DeleteFile(strDirExtra + "/" + file);
                            }
                        }
                        else
                        {
                            storage.CreateDirectory(strDirExtra);
                        }

                        strDirExtra = strDirTemp + "/oclips";
                        if (storage.DirectoryExists(strDirExtra))
                        {
                            foreach (string file in storage.GetFileNames(strDirExtra + @"\*.*"))
                            {
                                storage.DeleteFile(strDirExtra + "/" + file);
                            }
                        }
                        else
                        {
                            storage.CreateDirectory(strDirExtra);
                        }

                        ZipEntry entry;
                        int size = 0;
                        // The 1024-byte buffer is reused for all entries. ZipInputStream.Read
                        // returns 0 at the end of the current entry, which ends the loop, and that
                        // last zero-length Write adds nothing.
                        byte[] data = new byte[1024];

                        while ((entry = zipStream.GetNextEntry())
                                != null)
                        {
                            // Entries with unsafe names are skipped without any message, and
                            // extraction goes on with the next entry.
                            if (!IsRelativeEntryName(entry.Name))
                            {
                                continue;
                            }
                            using (FileStream outStream = storage.CreateFile(strDirTemp + "/" + entry.Name))
                            {
                                do
                                {
                                    size = zipStream.Read(data, 0, data.Length);
                                    outStream.Write(data, 0, size);
                                } while (size > 0);
                                outStream.Flush();
                                outStream.Close();
                            }
                        }
                        data = null;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("OpenTemplateFromZip", ex.Message);
            }
        }

        /// <summary>
        /// Accepts a zip entry name only if it stays inside the target folder. It rejects null or
        /// empty names, any colon, and a leading '/' or '\'. It then splits on both separators and
        /// rejects any part longer than one character that is only spaces and dots. Thus
        /// "images/a.png" and "./a.png" pass, while "../x.png", "C:/x" and "a/ ./b" fail.
        /// </summary>
        private static bool IsRelativeEntryName(string strEntryName)
        {
            if (string.IsNullOrEmpty(strEntryName) || strEntryName.Contains(':') || strEntryName.StartsWith("/") || strEntryName.StartsWith("\\"))
            {
                return false;
            }
            return !strEntryName.Split('/', '\\').Any(part => part.Length > 1 && part.Trim(' ', '.').Length == 0);
        }
    }
}
