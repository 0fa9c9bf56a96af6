/*
 * Handles page navigation and page restructuring for the designer's main window, with most of the
 * code for collage projects. Collage pages live as "page_<year>_<n>" nodes in the project's
 * CalendarSettings.xml in isolated storage, and their pictures live as "image_<year>_<n>_<suffix>"
 * files under the project's images folder. Reordering and deleting pages therefore rewrite both.
 * The XML is copied line by line into CalendarSettingsTemp.xml and copied back, and the image
 * files are then renamed. GetPageCollage loads or creates one page and syncs ComboPage, m_nMonth
 * and m_nNrOfPages. The m_bHandleDateSelection and m_bUpdateControlsRunning flags coordinate these
 * methods with selection changes.
 */
using PdfSharp.Pdf;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml.Serialization;
using WinSCP;
using Xceed;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Windows.Controls.Ribbon;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Advances to the next page, month, day or year, depending on m_nProductType. It does
        /// nothing until both the init flag and the project-loaded flag are set.
        /// </summary>
        private void PageForward_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || !m_bProjectLoaded) return;
            // Page switching is turned off for the whole step and turned back on at the end. The
            // early return above happens before this, so it never leaves switching disabled.
            EnableSeitenwechsel(false);
            // pages is the highest combo index that may still be stepped past. Index i moves to
            // i+1 only while i < pages, so with 12 the index can reach 12. The default of 1
            // applies to types not listed here, including COLLAGE, which does not use it.
            int pages = 1;
            switch (m_nProductType)
            {
                case (int)enumProductTyp.KALENDER:
                case (int)enumProductTyp.EWIG_KALENDER:
                    pages = 12;
                    break;
                case (int)enumProductTyp.GRUSSKARTE:
                    pages = 24;
                    break;
                case (int)enumProductTyp.TERMIN_WOCHENKALENDER_A5:
                    pages = m_nNumberOfWeeks;
                    break;
                case (int)enumProductTyp.COUNTDOWN:
                    pages = 19;
                    break;

                default:
                    break;
            }

            // The date-selection flag is set before any combo index changes, so the next
            // GetPageCollage call is not swallowed by its guard.
            m_bHandleDateSelection = true;
            // Countdown pages step through ComboDay instead of ComboMonth.
            if (m_nProductType.Equals((byte)enumProductTyp.COUNTDOWN) && ComboDay.SelectedIndex < pages)
            {
                ComboDay.SelectedIndex += 1;
            }
            else if (m_nProductType.Equals((byte)enumProductTyp.COLLAGE))
            {
                // The current collage page's thumbnail is stored before leaving it.
                SaveThumbnailImage(false);
                // SelectedIndex is zero-based, so +1 gives the current page number and +2 the next
                // one. For example, index 0 (page 1) loads page 2. GetPageCollage creates the page
                // if it does not exist yet.
                GetPageCollage(ComboPage.SelectedIndex + 2);
            }
            else
                if (!m_nProductType.Equals((byte)enumProductTyp.COUNTDOWN) && ComboMonth.SelectedIndex < pages)
                {
                    // The non-collage, non-countdown month step applies while the month index is
                    // still below the type's limit. The branches below handle the end of the
                    // range.
                    ComboMonth.SelectedIndex += 1;
                }
                else if ((byte)enumProductTyp.EWIG_KALENDER == m_nProductType)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ewige Kalender können nur bis Dezember erstellt werden.", "", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else if ((byte)enumProductTyp.COUNTDOWN == m_nProductType)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Letzte Seite des Countdown-Kalenders erreicht.", "", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else if ((int)enumProductTyp.TERMIN_WOCHENKALENDER_A5 == m_nProductType)
                {
                    // Week planners roll over into the next year entry, if there is one. On the
                    // last year nothing happens.
                    if (ComboYear.SelectedIndex < ComboYear.Items.Count - 1)
                    {
                        // The flag is lowered while the year changes and AddMonthItems runs. The
                        // month index is reset to 0 only after the flag is raised again, so that
                        // last change is handled as a normal date selection.
                        m_bHandleDateSelection = false;
                        ComboYear.SelectedIndex += 1;
                        AddMonthItems();
                        m_bHandleDateSelection = true;
                        ComboMonth.SelectedIndex = 0;
                    }
                }
                else if (m_nProductType == (int)enumProductTyp.KALENDER || (int)enumProductTyp.GRUSSKARTE == m_nProductType)
                {
                    // Calendars and greeting cards roll over to the first month of the next year
                    // entry in the same way, without rebuilding the month items.
                    if (ComboYear.SelectedIndex < ComboYear.Items.Count - 1)
                    {
                        m_bHandleDateSelection = false;
                        ComboYear.SelectedIndex += 1;
                        m_bHandleDateSelection = true;
                        ComboMonth.SelectedIndex = 0;
                    }
                }


            EnableSeitenwechsel(true);
        }

        /// <summary>
        /// Appends a new collage page after the last one.
        /// </summary>
        private void ButtonAddPage_Click(object sender, RoutedEventArgs e)
        {
            // Saving first stores the page being left before GetPageCollage switches m_nMonth to
            // the new page.
            SaveSettings2XML(m_strProjectName, false);

            // m_nNrOfPages mirrors ComboPage's item count (set in GetPageCollage), so +1 is the
            // next free page number. For example, 3 pages gives page 4.
            int nPage = m_nNrOfPages + 1;
            GetPageCollage(nPage);

            // The second save stores the newly created page.
            SaveSettings2XML(m_strProjectName, false);
            // The remove button is shown only when a second page exists (see
            // GetNumberOfPagesCollage).
            ButtonRemovePage.Visibility = (GetNumberOfPagesCollage() > 1) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Moves collage page nPageNrSource to position nPageNrDest of the current year and shifts
        /// the pages in between by one. Both the settings XML and the image files are updated. For
        /// example, source 5 and dest 2 turns pages 2,3,4 into 3,4,5 and page 5 into 2. Source 2
        /// and dest 5 turns pages 3,4,5 into 2,3,4 and page 2 into 5. Equal numbers only copy the
        /// file and rename the source images to themselves.
        /// </summary>
        private void CollageChangePageNumber(int nPageNrSource, int nPageNrDest)
        {
            try
            {
                // Busy state: wait cursor, dimmed tabs and an info panel. EndBusyInfo at the end
                // of the method runs on both the success and the error path.
                this.Cursor = Cursors.Wait;
                MainTabControl.Opacity = 0.5;

                InfoPanel.Visibility = Visibility.Visible;
                InfoPanel_Text.Text = "Bearbeite Einstellungen...";
                DoEvents(true);

                // The new XML is written to a temp file and copied over the original afterwards.
                // The original is never written while it is being read.
                string strFileOrig = m_strProjectName + "/" + "CalendarSettings.xml";
                string strFileTemp = m_strProjectName + "/" + "CalendarSettingsTemp.xml";

                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (var fileTemp = storage.CreateFile(strFileTemp))
                    {
                        using (var fileSettingsOrig = storage.OpenFile(strFileOrig, FileMode.Open, FileAccess.Read))
                        {
                            using (var writer = new StreamWriter(fileTemp))
                            using (var reader = new StreamReader(fileSettingsOrig))
                            {
                                string line;
                                string strNewLine;

                                // Only nodes of the current m_nYear are matched. Pages of other
                                // years pass through unchanged.
                                string strNewNodeStart = "<page_" + m_nYear.ToString() + "_" + nPageNrDest.ToString() + ">";
                                string strNewNodeEnd = "</page_" + m_nYear.ToString() + "_" + nPageNrDest.ToString() + ">";

                                string strOldNodeStart = "<page_" + m_nYear.ToString() + "_" + nPageNrSource.ToString() + ">";
                                string strOldNodeEnd = "</page_" + m_nYear.ToString() + "_" + nPageNrSource.ToString() + ">";

                                while ((line = reader.ReadLine()) != null)
                                {
                                    strNewLine = line;
                                    // The moved page's own tags are replaced in place, so
                                    // indentation and any other text on the line are kept.
                                    if (line.Contains(strOldNodeStart))
                                    {
                                        strNewLine = line.Replace(strOldNodeStart, strNewNodeStart);
                                    }
                                    else if (line.Contains(strOldNodeEnd))
                                    {
                                        strNewLine = line.Replace(strOldNodeEnd, strNewNodeEnd);
                                    }
                                    // The shift checks test the unmodified line against numbers in
                                    // the shifted range only. That range excludes the source
                                    // number, so the moved page's tags are never shifted a second
                                    // time. A line that matches is written as the bare new tag.
                                    if (nPageNrDest < nPageNrSource)
                                    {
                                        // Moving up the list (dest < source): each page from dest
                                        // to source-1 moves one number higher.
                                        for (int nCount = nPageNrDest; nCount < nPageNrSource; nCount++)
                                        {
                                            string strTemp = "<page_" + m_nYear.ToString() + "_" + nCount.ToString() + ">";
                                            if (line.Contains(strTemp)) strNewLine = "<page_" + m_nYear.ToString() + "_" + (nCount + 1).ToString() + ">";

                                            strTemp = "</page_" + m_nYear.ToString() + "_" + nCount.ToString() + ">";
                                            if (line.Contains(strTemp)) strNewLine = "</page_" + m_nYear.ToString() + "_" + (nCount + 1).ToString() + ">";
                                        }
                                    }
                                    else if (nPageNrDest > nPageNrSource)
                                    {
                                        // Moving down the list (dest > source): each page from
                                        // source+1 to dest moves one number lower.
                                        for (int nCount = nPageNrSource + 1; nCount <= nPageNrDest; nCount++)
                                        {
                                            string strTemp = "<page_" + m_nYear.ToString() + "_" + nCount.ToString() + ">";
                                            if (line.Contains(strTemp)) strNewLine = "<page_" + m_nYear.ToString() + "_" + (nCount - 1).ToString() + ">";

                                            strTemp = "</page_" + m_nYear.ToString() + "_" + nCount.ToString() + ">";
                                            if (line.Contains(strTemp)) strNewLine = "</page_" + m_nYear.ToString() + "_" + (nCount - 1).ToString() + ">";
                                        }
                                    }

                                    writer.WriteLine(strNewLine);
                                }

                                reader.Close();
                            }

                            fileTemp.Close();
                            fileSettingsOrig.Close();
                        }

                        InfoPanel_Text.Text = "Ändere Einstellungen...";
                        DoEvents(true);
                        try
                        {
                            // The original is overwritten only if the temp file was created. A
                            // copy failure is shown to the user but does not stop the image
                            // renaming below.
                            if (storage.FileExists(strFileTemp)) storage.CopyFile(strFileTemp, strFileOrig, true);
                        }
                        catch (Exception eFileCopy)
                        {
                            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Fehler bei CollageChangePageNumber:" + "\n" + eFileCopy.Message + "\n\nstorage.CopyFile(strFileTemp, strFileOrig, true).");
                        }

                        //move images
                        InfoPanel_Text.Text = "Verschiebe Bilder...";
                        DoEvents(true);
                        // GetFileNames returns bare file names, so each move rebuilds the full
                        // path by prefixing the images folder.
                        string strImgPath = m_strProjectName + "/images";
                        string strName = "";
                        
                        // Renaming happens in two phases. Every file that changes number first
                        // gets a "temp_" prefix, and the prefix is removed only at the end.
                        // Without this, a file could be moved onto a name still held by a page
                        // that has not been shifted yet.
                        strName = "/image_" + m_nYear.ToString() + "_" + nPageNrSource.ToString() + "_*";
                        if (storage.DirectoryExists(strImgPath))
                        {
                            foreach (var path in storage.GetFileNames(strImgPath + strName))
                            {
                                 // Only the "<year>_<page>_" part of the name is replaced, so the
                                 // suffix after the page number, which tells the images of a page
                                 // apart, is kept.
                                 string strNewName = path.Replace(m_nYear.ToString() + "_" + nPageNrSource.ToString() + "_", m_nYear.ToString() + "_" + nPageNrDest.ToString() + "_");
                                 strNewName = "temp_" + strNewName;
                                 storage.MoveFile(strImgPath + "/" + path, strImgPath + "/" + strNewName);
                            }
                        }

                        //rename images
                        if (nPageNrDest < nPageNrSource)
                        {
                            if (storage.DirectoryExists(strImgPath))
                            {
                                // This loop covers the same page range as the XML shift for dest <
                                // source. Each number goes up by one.
                                for (int nCount = nPageNrDest; nCount < nPageNrSource; nCount++)
                                {
                                    strName = "/image_" + m_nYear.ToString() + "_" + nCount.ToString() + "_*";
                                    foreach (var path in storage.GetFileNames(strImgPath + strName))
                                    {
                                        string strNewName = path.Replace(m_nYear.ToString() + "_" + nCount.ToString() + "_", m_nYear.ToString() + "_" + (nCount + 1).ToString() + "_");
                                        strNewName = "temp_" + strNewName;
                                        storage.MoveFile(strImgPath + "/" + path, strImgPath + "/" + strNewName);
                                    }
                                }
                            }
                        }
                        else if (nPageNrDest > nPageNrSource)
                        {
                            if (storage.DirectoryExists(strImgPath))
                            {
                                // This loop covers the same page range as the XML shift for dest >
                                // source. Each number goes down by one.
                                for (int nCount = nPageNrSource + 1; nCount <= nPageNrDest; nCount++)
                                {
                                    strName = "/image_" + m_nYear.ToString() + "_" + nCount.ToString() + "_*";
                                    foreach (var path in storage.GetFileNames(strImgPath + strName))
                                    {
                                        string strNewName = path.Replace(m_nYear.ToString() + "_" + nCount.ToString() + "_", m_nYear.ToString() + "_" + (nCount - 1).ToString() + "_");
                                        strNewName = "temp_" + strNewName;
                                        storage.MoveFile(strImgPath + "/" + path, strImgPath + "/" + strNewName);
                                    }
                                }
                            }
                        }

                        if (storage.DirectoryExists(strImgPath))
                        {
                            // Second phase: every "temp_" file gets its final name. By now the old
                            // names of all moved pages have been vacated.
                            strName = "/temp_*";
                            foreach (var path in storage.GetFileNames(strImgPath + strName))
                            {
                                string strNewName = path.Replace("temp_", "");
                                storage.MoveFile(strImgPath + "/" + path, strImgPath + "/" + strNewName);
                            }
                        }
                    }
                }

                // The editor tab is selected before thumbnails are regenerated. The view then
                // returns to the overview.
                TabEditor.IsSelected = true;
                DoEvents(true);

                //refresh thumbs
                SaveAllThumbnailImages(false);
                TabOverview.IsSelected = true;
            }
            catch (Exception exp)
            {
                // Any failure is logged through AddError. Work already done in storage stays as it
                // is.
                AddError("CollageChangePageNumber", exp.Message);
            }

            EndBusyInfo();
        }

        /// <summary>
        /// Deletes the currently selected collage page after the user confirms. Later pages of the
        /// same year, with their XML nodes and image files, are renumbered one lower.
        /// </summary>
        private void ButtonRemovePage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedIndex is zero-based, so index 2 means page 3.
                int nPageNr = ComboPage.SelectedIndex + 1;

                if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow,
                                    "Möchten Sie die Seite " + nPageNr.ToString() + " wirklich löschen?",
                                    "Seite löschen", MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
                {
                    // On cancel only the busy UI is reset. Nothing in storage is touched.
                    EndBusyInfo();
                    return;
                }

                this.Cursor = Cursors.Wait;
                MainTabControl.Opacity = 0.5;

                InfoPanel.Visibility = Visibility.Visible;
                InfoPanel_Text.Text = "Bearbeite Einstellungen...";
                DoEvents(true);

                string strFileOrig = m_strProjectName + "/" + "CalendarSettings.xml";
                string strFileTemp = m_strProjectName + "/" + "CalendarSettingsTemp.xml";

                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (var fileTemp = storage.CreateFile(strFileTemp))
                    {
                        using (var fileSettingsOrig = storage.OpenFile(strFileOrig, FileMode.Open, FileAccess.Read))
                        {
                            using (var writer = new StreamWriter(fileTemp))
                            using (var reader = new StreamReader(fileSettingsOrig))
                            {
                                string line;
                                string strNewLine;
                                // bOkToWrite turns the copy into a filter that drops the deleted
                                // page's whole node.
                                bool bOkToWrite = true;

                                string strNodeStart = "<page_" + m_nYear.ToString() + "_" + nPageNr.ToString() + ">";
                                string strNodeEnd = "</page_" + m_nYear.ToString() + "_" + nPageNr.ToString() + ">";

                                while ((line = reader.ReadLine()) != null)
                                {
                                    strNewLine = line;
                                    // The flag is lowered before writing, so the start tag is
                                    // dropped. It is raised again only after the end tag's line
                                    // has been skipped.
                                    if (line.Contains(strNodeStart)) bOkToWrite = false;

                                    // The lastOpened entry is always rewritten to this fixed
                                    // value.
                                    if (line.Contains("lastOpened")) strNewLine = "  <lastOpened>201401</lastOpened>";

                                    // Renumbering covers the 99 page numbers after the deleted
                                    // one. For example, deleting page 2 turns pages 3..101 into
                                    // 2..100. A matching line is written as the bare shifted tag.
                                    for (int nCount = 1; nCount < 100; nCount++)
                                    {
                                        string strTemp = "<page_" + m_nYear.ToString() + "_" + (nPageNr + nCount).ToString() + ">";
                                        if (line.Contains(strTemp)) strNewLine = "<page_" + m_nYear.ToString() + "_" + (nPageNr + nCount - 1).ToString() + ">";

                                        strTemp = "</page_" + m_nYear.ToString() + "_" + (nPageNr + nCount).ToString() + ">";
                                        if (line.Contains(strTemp)) strNewLine = "</page_" + m_nYear.ToString() + "_" + (nPageNr + nCount - 1).ToString() + ">";
                                    }

                                    if (bOkToWrite)
                                        writer.WriteLine(strNewLine);

                                    if (line.Contains(strNodeEnd)) bOkToWrite = true;
                                }

                                reader.Close();
                            }

                            fileTemp.Close();
                            fileSettingsOrig.Close();
                        }

                        InfoPanel_Text.Text = "Ändere Einstellungen...";
                        DoEvents(true);
                        try
                        {
                            if (storage.FileExists(strFileTemp)) storage.CopyFile(strFileTemp, strFileOrig, true);
                        }
                        catch (Exception eFileCopy)
                        {
                            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Fehler bei ButtonRemovePage_Click:" + "\n" + eFileCopy.Message + "\n\nstorage.CopyFile(strFileTemp, strFileOrig, true).");
                        }

                        InfoPanel_Text.Text = "Lösche Vorschaubilder...";
                        DoEvents(true);
                        // The thumbnail name is "<year>_<month>.jpg" with a two-digit month, so
                        // month 3 gives "<year>_03.jpg". Only the thumbnail of the current
                        // m_nMonth is deleted.
                        string strDbMonth = m_nMonth.ToString();
                        if (m_nMonth < 10) strDbMonth = "0" + strDbMonth;
                        string strDbFilename = m_nYear.ToString() + "_" + strDbMonth + ".jpg";

                        if (storage.FileExists(m_strProjectName + "/thumbs/" + strDbFilename))
                        {
                            storage.DeleteFile(m_strProjectName + "/thumbs/" + strDbFilename);
                        }

                        // After renumbering, the pages are always 1..n-1, so the last combo item
                        // is the one that goes. The update flag is held around the removal, as
                        // GetPageCollage does around its own ComboPage change.
                        m_bUpdateControlsRunning = true;
                        ComboPage.Items.RemoveAt(ComboPage.Items.Count - 1);
                        m_bUpdateControlsRunning = false;

                        InfoPanel_Text.Text = "Lösche Bilder...";
                        DoEvents(true);
                        string strImgPath = m_strProjectName + "/images";
                        // All images of the deleted page are removed first. This frees its number
                        // for the page that follows.
                        string strName = "/image_" + m_nYear.ToString() + "_" + nPageNr.ToString() + "_*";
                        
                        if (storage.DirectoryExists(strImgPath))
                        {
                            foreach (var path in storage.GetFileNames(strImgPath + strName))
                            {
                                storage.DeleteFile(strImgPath + "/" + path);
                            }
                        }

                        //Verschiebung der Bilddateien
                        if (storage.DirectoryExists(strImgPath))
                        {
                            InfoPanel_Text.Text = "Verschiebe Bilder...";
                            DoEvents(true);
                            // No temp prefix is needed here. Pages are shifted in ascending order,
                            // and each target name was freed just before. Page nPageNr+1 moves
                            // into the deleted page's number, then page nPageNr+2 moves into the
                            // number just vacated, and so on.
                            for (int nCount = 1; nCount < 100; nCount++)
                            {
                                strName = "/image_" + m_nYear.ToString() + "_" + (nPageNr + nCount).ToString() + "_*";
                                foreach (var path in storage.GetFileNames(strImgPath + strName))
                                {
                                    string strNewName = path.Replace(m_nYear.ToString() + "_" + (nPageNr + nCount).ToString() + "_", m_nYear.ToString() + "_" + (nPageNr + nCount - 1).ToString() + "_");
                                    storage.MoveFile(strImgPath + "/" + path, strImgPath + "/" + strNewName);
                                }
                            }
                        }
                    }
                    
                    // The page count and the end of the order range follow the smaller page count.
                    m_nNrOfPages--;
                    RadioOrderMonthEnd.Value = m_nNrOfPages;
                    InfoPanel_Text.Text = "Lese Einstellungen...";
                    DoEvents(true);

                    // m_nMonth holds the current page number for collages, so this points it at
                    // page 1.
                    m_nMonth = 1;

                    // With the flag lowered, a GetPageCollage call caused by this selection change
                    // only raises the flag again and returns. The flag is then raised here in any
                    // case.
                    m_bHandleDateSelection = false;
                    ComboPage.SelectedIndex = 0;
                    m_bHandleDateSelection = true;

                    //refresh thumbs
                    SaveAllThumbnailImages(false);
                }
            }
            catch (Exception exp)
            {
                AddError("ButtonRemovePage_Click", exp.Message);
            }

            EndBusyInfo();
        }

        /// <summary>
        /// Loads collage page nPage or creates it, then makes it the current page. m_nMonth is used
        /// as the page number. An existing page is read from CalendarSettings.xml. A new page is
        /// built from the selected template, or from the previous page's images, depending on the
        /// NewPage radio buttons.
        /// </summary>
        private void GetPageCollage(int nPage)
        {
            // A lowered flag consumes exactly one call. The flag is reset and nothing is loaded.
            // Callers lower it to make a selection change skip loading.
            if (!m_bHandleDateSelection)
            {
                m_bHandleDateSelection = true;
                return;
            }

            try
            {
                bool bNewPage = false;
                // The page being left is kept so that CopyImagesIS can copy its images into the
                // new page.
                int nOldMonth = m_nMonth;
                m_nMonth = nPage;
                if (IsPageInXML(m_nYear, nPage))
                {
                    GetSettingsFromXML("CalendarSettings.xml", false, true, false);
                }
                else
                {
                    if (NewPage_LayoutTemplate.IsChecked.Value)
                    {
                        // The template's file extension decides the loader: ".dwv" archives or
                        // plain ".xml" settings. Any other extension loads no settings, but
                        // GetVorgabenFromXML still runs.
                        FileInfo fi = new FileInfo(m_strSelectedTemplate);
                        if (fi.Extension.Equals(".dwv"))
                        {
                            // Year and month are set to these fixed values before the archive is
                            // unpacked and its settings are read, and m_nMonth is set back to
                            // nPage afterwards.
                            m_nYear = 2016;
                            m_nMonth = 1;
                            OpenTemplateFromZip(m_strSelectedTemplate);

                            string strPath = "templates/temp";
                            GetSettingsFromXML(strPath + "/CalendarSettings.xml", true, false, true);

                            m_nMonth = nPage;

                            //move images
                            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                string strImgPath = strPath + "/images";
                                if (storage.DirectoryExists(strImgPath))
                                {
                                    // Each template image is copied into the project under the
                                    // current year and the new page number. Its suffix comes from
                                    // the fourth '_'-separated part of the name without its
                                    // extension. For example, "image_2016_1_3.png" gives parts
                                    // image, 2016, 1, 3 and keeps "3".
                                    foreach (var path in storage.GetFileNames(strImgPath + "\\image_*.png"))
                                    {
                                        FileInfo fiImage = new FileInfo(path);
                                        string strRealName = fiImage.Name;

                                        //if folder doesn't exist
                                        string strImpPath = m_strProjectName + "/images";
                                        if (!storage.DirectoryExists(strImpPath)) storage.CreateDirectory(strImpPath);

                                        string strTemp = fiImage.Name.Substring(0, fiImage.Name.Length - fiImage.Extension.Length).Split(new char[] { '_' })[3];
                                        string strName = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + strTemp + ".png";
                                        // An existing image with the target name is deleted first,
                                        // because CopyFile is called without overwrite.
                                        if (storage.FileExists(strName)) storage.DeleteFile(strName);
                                        storage.CopyFile(strImgPath + "/" + strRealName, strName);
                                    }
                                }
                            }
                        }
                        else if (fi.Extension.Equals(".xml"))
                        {
                            GetSettingsFromXML(m_strSelectedTemplate, true, false, true);
                        }

                        GetVorgabenFromXML();
                    }
                    else if (NewPage_LayoutPage.IsChecked.Value)
                    {
                        // The "same layout as page" option copies the images of the page that was
                        // shown before into the new page.
                        CopyImagesIS(nOldMonth, nPage);
                    }

                    // Page 1 is never announced as added. The message and range updates further
                    // down apply only to pages 2 and up.
                    if (nPage > 1) bNewPage = true;
                }   

                // Only one item is added, so nPage is at most one more than the current item
                // count. For example, 3 items and nPage 4 adds item "4".
                if (ComboPage.Items.Count < nPage)
                {
                    ComboBoxItem cbiPage = new ComboBoxItem();
                    TextBlock oPage = new TextBlock();
                    oPage.Text = nPage.ToString();
                    cbiPage.Content = oPage;
                    ComboPage.Items.Add(cbiPage);
                }

                // The page count always equals the combo's item count after a call, including for
                // pages that already existed.
                m_nNrOfPages = ComboPage.Items.Count;

                if (m_bHandleDateSelection)
                {
                    SaveUndoSettings(false);
                }

                LoadImageFromTemp(false);

                // The update flag stays raised while the selection changes. It is cleared at the
                // end of the method, after the catch, so it is cleared on the error path too.
                m_bUpdateControlsRunning = true;
                ComboPage.SelectedIndex = nPage - 1;

                if (bNewPage)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Seite " + nPage.ToString() + " hinzugefügt.", "neue Seite", MessageBoxButton.OK, MessageBoxImage.Information);
                    // Both order range maxima follow the new page count, and the end value jumps
                    // to the last page.
                    RadioOrderMonthEnd.Maximum = RadioOrderMonthStart.Maximum = m_nNrOfPages;
                    RadioOrderMonthEnd.Value = m_nNrOfPages;
                }

                ButtonRemovePage.Visibility = (GetNumberOfPagesCollage() > 1) ? Visibility.Visible : Visibility.Collapsed;

                int nCount = 0;
                // Visible thumbnails are counted until the first null slot in the array. Later
                // slots are not examined.
                foreach (MyMonthThumbControl thumb in ArrayMonthThumbs)
                {
                    if (thumb == null) break;
                    if (thumb.Visibility.Equals(Visibility.Visible)) nCount++;
                }
                // The thumbnail data panel is shown only if at least one visible thumbnail was
                // counted.
                PanelMonthThumbsData.Visibility = (nCount > 0) ? Visibility.Visible : Visibility.Collapsed;

                SetZoom();
            }

            catch (Exception exp)
            {
                AddError("GetPageCollage", exp.Message);
            }

            m_bUpdateControlsRunning = false;
        }

        /// <summary>
        /// Returns 2 when a page 2 exists for the current year and 1 otherwise, including when the
        /// check throws. It only tells whether more than one page exists, not how many pages there
        /// are.
        /// </summary>
        private int GetNumberOfPagesCollage()
        {
            int nPages = 1;
            try
            {
                nPages = (IsPageInXML(m_nYear, 2)) ? 2 : 1;
            }
            catch (Exception exp)
            {
                AddError("GetNumberOfPagesCollage", exp.Message);
            }

            return nPages;
        }

    }
}
