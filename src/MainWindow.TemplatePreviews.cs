/*
 * Copies embedded application resources into the per-user isolated store, then builds template
 * preview thumbnails from the files stored there. For each stored file that passes the
 * product-type filters, the template is loaded into the live editor, the canvas page is rendered
 * to a bitmap, and the bitmap is added to the preview panel that matches m_nProductType. The
 * window's own fields are overwritten on every iteration: m_nProductType-dependent m_nMonth and
 * m_nYear, the control arrays and CanvasPage. After the loop, the first preview in the active
 * panel is selected and the templates tab is brought forward. Each panel has a pair of mouse
 * handlers: a click keeps the clicked preview as the only selected one and mirrors its name into
 * the panel's label, and a double click also opens EnterTextWindow.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq;
using System.Windows.Controls;
using System.IO.Compression;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using PdfSharp;
using System.Windows.Media.Imaging;
using WinSCP;
using Xceed.Wpf.Toolkit;
using System.Windows.Controls.Primitives;
using System.Windows.Resources;
using System.IO.IsolatedStorage;


namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Daten importieren

        /// <summary>
        /// Builds a relative component URI from the folder and file name, for example "templates"
        /// and "a.dwv" give "/Designer;component/templates/a.dwv". It then writes the resource's
        /// bytes to the same relative path in the user's isolated store, replacing any file already
        /// there.
        /// </summary>
        void CopyFile2IS(string strFolder, string strFile)
        {
            try
            {
                StreamResourceInfo streamInfo = Application.GetResourceStream(new Uri("/Designer;component/" + strFolder + "/" + strFile, UriKind.Relative));
                // A missing resource stream ends the method quietly, without a message and without
                // writing anything.
                if (streamInfo == null)
                    return;

                // In isolated storage speichern
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Veraltete XML-Datei im Isolated Storage löschen
                    if (strFile.Contains(".dwv"))
                    {
                        // Contains matches ".dwv" anywhere in the name, and Replace swaps every
                        // occurrence, so "a.dwv" maps to "a.xml". An .xml file with the same base
                        // name in the same folder is removed before the .dwv copy is written.
                        string strXmlFile = strFile.Replace(".dwv", ".xml");
                        if (isoFile.FileExists(strFolder + "/" + strXmlFile))
                            isoFile.DeleteFile(strFolder + "/" + strXmlFile);
                    }

                    // neue Datei erzeugen
                    if (!isoFile.DirectoryExists(strFolder))
                        isoFile.CreateDirectory(strFolder);

                    // The directory is created just above, because CreateFile needs its folder to
                    // exist.
                    using (IsolatedStorageFileStream fileStream = isoFile.CreateFile(strFolder + "/" + strFile))
                    {
                        // The whole resource is held in one buffer sized from the stream's Length,
                        // so the stream must report its length.
                        byte[] fileBytes = new byte[streamInfo.Stream.Length];
                        streamInfo.Stream.Read(fileBytes, 0, fileBytes.Length);
                        // The buffer is written in a single call, so the stored file has the same
                        // byte count as the buffer.
                        fileStream.Write(fileBytes, 0, fileBytes.Length);
                    }
                }
            }
            catch (IsolatedStorageException ex)
            {
                // Store failures only show a message box. Unlike the general case below, they are
                // not passed to AddError.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "CopyFile2IS: Nicht genügend Anwendungsspeicher!\n" + ex.Message, "Datenimport", MessageBoxButton.OK);
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "CopyFile2IS:\n" + ex.Message, "Datenimport", MessageBoxButton.OK);
                AddError("CopyFile2IS", ex.Message);
            }
        }

        /// <summary>
        /// Renders one preview per matching template in the isolated-store folder strDirIS. It
        /// filters files by product type and by the layout and format read from each template's
        /// settings. Every exception anywhere in the loop reaches the single catch at the end, so
        /// one failing template stops all the templates after it.
        /// </summary>
        void GetTemplatesFromIS(string strDirIS)
        {
            try
            {
                // The loop stops at the first null slot, so any image entries after a null keep
                // their previous page width. Widths are assigned before InitControls runs.
                foreach (MyImageControl theImage in ArrayImages)
                {
                    if (theImage == null)
                        break;

                    theImage.m_dCanvasPageWidth = CanvasPage.Width;
                }
                InitControls();

                this.Cursor = Cursors.Wait;

                // prepare the thumbs
                double dBreitePreview = 0;
                // dBreitePreview stays 0, so every line, rectangle, image, stamp, clip-art, text
                // and month-thumb control, and both date controls, receive a thumb size of 0
                // before any template is rendered.
                foreach (MyLineControl theLine in ArrayLines)
                {
                    theLine.SetThumbSize(dBreitePreview);
                }
                foreach (MyRectangleControl theRect in ArrayRectangles)
                {
                    theRect.SetThumbSize(dBreitePreview);
                }
                foreach (MyImageControl theImage in ArrayImages)
                {
                    theImage.SetThumbSize(dBreitePreview);
                }
                foreach (MyImageControl theImage in ArrayStamps)
                {
                    theImage.SetThumbSize(dBreitePreview);
                }
                foreach (MyClipArtControl theClipArt in ArrayClipArts)
                {
                    theClipArt.SetThumbSize(dBreitePreview);
                }
                foreach (MyTextControl theText in ArrayTexts)
                {
                    theText.SetThumbSize(dBreitePreview);
                }
                foreach (MyMonthThumbControl theMonthThumb in ArrayMonthThumbs)
                {
                    theMonthThumb.SetThumbSize(dBreitePreview);
                }
                m_DateControl.SetThumbSize(dBreitePreview);
                m_DateControl02.SetThumbSize(dBreitePreview);

                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // GetFileNames returns bare names without the folder, which is why strDirIS is
                    // put back in front of each name when a file is opened or read below.
                    string[] strFiles = isoFile.GetFileNames(strDirIS + "\\*.*");
                    // The name test is a case-sensitive substring match. With product type 2 only
                    // names containing "yearly" are kept, and with any other type those names are
                    // skipped.
                    foreach (string strFile in strFiles)
                    {
                        // in case of a yearly calendar, load only yearly templates
                        if (m_nProductType == 2 && !strFile.Contains("yearly"))
                            continue;

                        // in case of a non-yearly calendar, load only non-yearly templates
                        if (m_nProductType != 2 && strFile.Contains("yearly"))
                            continue;

                        // Month and year are reset for every file. Type 10 uses 2016; types 1, 11
                        // and 12 use 2014; type 20 uses one less than m_nYearDefault; every other
                        // type uses m_nYearDefault itself.
                        m_nMonth = 1;
                        if (m_nProductType == 10)
                            m_nYear = 2016;
                        else if (m_nProductType == 1 || m_nProductType == 11 || m_nProductType == 12)
                            m_nYear = 2014;
                        else if (m_nProductType == 20)
                            m_nYear = m_nYearDefault - 1;
                        else
                            m_nYear = m_nYearDefault;

                        // Only the extension is read from FileInfo, and the comparisons are
                        // case-sensitive. A file whose extension is neither ".dwv" nor ".xml"
                        // skips both branches but still reaches MonthChanged and the render step.
                        FileInfo info = new FileInfo(strFile);
                        if (info.Extension.Equals(".dwv"))
                        {
                            // The status text shows the name with ".dwv" removed. DoEvents lets
                            // the panel repaint before the template load starts.
                            InfoPanel_Text02.Text = "Lade Vorlage " + strFile.Replace(".dwv", "");
                            DoEvents(false);

                            // Vorlage laden
                            OpenTemplateFromZip(strDirIS + "/" + strFile);

                            // Jahr und Monat zwischenspeichern
                            int nMonth = m_nMonth;
                            // The month and year set above are kept here and written back after
                            // the images load.
                            int nYear = m_nYear;

                            // Settings-Datei auslesen
                            string strTempPath = "templates/temp";
                            // Settings come from the fixed path
                            // templates/temp/CalendarSettings.xml, not from strFile, so each .dwv
                            // iteration reads whatever that file holds after OpenTemplateFromZip.
                            // Either continue in the checks below skips only the preview; the
                            // loaded template stays in the editor. Because the skip comes before
                            // the restore step, m_nMonth and m_nYear also keep whatever the load
                            // left in them.
                            GetLastOpenedPage(strTempPath + "/CalendarSettings.xml");
                            GetSettingsFromXML(strTempPath + "/CalendarSettings.xml", true, false, false);

                            // Don't take layouts into account that should have been deprecated
                            if ( (m_nProductType == 1 && ( m_DateControl.m_nLayout.Equals(0) || m_DateControl.m_nLayout.Equals(3)) ) || (m_nProductType == 3 && m_DateControl.m_nLayout.Equals(3)) )
                                continue;

                            // Don't take layouts into account that don't match selected format
                            if ( (m_nProductType != 2 && m_nProductTypeTemplate == 2)
                                   || (m_nProductType == 2 && m_nProductTypeTemplate != 2) )
                                continue;

                            // Bilder laden
                            LoadImageFromTemp(true);

                            // Jahr und Monat wieder setzen
                            if (ComboDay.Items.Count > 0)
                                ComboDay.SelectedIndex = m_nMonth = nMonth;
                            // As with ComboDay, the saved month is used directly as a zero-based
                            // SelectedIndex, so nMonth = 1 selects the second entry, and the
                            // chained assignment writes m_nMonth back as well. A combo with no
                            // items is left untouched.
                            if (ComboMonth.Items.Count > 0)
                                ComboMonth.SelectedIndex = m_nMonth = nMonth;

                            // Jahr wieder setzen
                            m_nYear = nYear;
                            // The year is matched by comparing each item's Content text with
                            // m_nYear as a string. The first match wins; if none matches, the
                            // combo's selection is not changed.
                            foreach (ComboBoxItem comboItem in ComboYear.Items)
                            {
                                if (comboItem.Content.ToString().Equals(m_nYear.ToString()))
                                {
                                    ComboYear.SelectedItem = comboItem;
                                    break;
                                }
                            }
                        }
                        else if (info.Extension.Equals(".xml"))
                        {
                            // An .xml template carries settings only, so it is read straight from
                            // the store, and no archive or images are loaded for it.
                            GetSettingsFromXML(strDirIS + "/" + strFile, true, false, false);

                            // Don't take layouts into account that should have been deprecated
                            if ((m_nProductType == 1 && (m_DateControl.m_nLayout.Equals(0) || m_DateControl.m_nLayout.Equals(3))) || (m_nProductType == 3 && m_DateControl.m_nLayout.Equals(3)))
                                continue;

                            // Don't take layouts into account that don't match selected format
                            if ((m_nProductType != 2 && m_nProductTypeTemplate == 2) || (m_nProductType == 2 && m_nProductTypeTemplate != 2))
                                continue;

                            // Bilder auf die Default-Bilder zurücksetzen
                            foreach (MyImageControl theImage in ArrayImages)
                            {
                                // Only visible images are reset to their default source; hidden
                                // image controls keep whatever the previous template gave them.
                                if (theImage.Visibility.Equals(Visibility.Visible))
                                    theImage.SetSourceDefault();
                            }
                        }

                        // Runs for every file that gets this far, whatever its extension, and
                        // always before the canvas is captured.
                        MonthChanged();

                        this.Cursor = Cursors.Wait;

                        {
                            // Render bitmap from canvas
                            var _bitmap = new RenderTargetBitmap((int)CanvasPage.ActualWidth, (int)CanvasPage.ActualHeight, 96, 96, PixelFormats.Default);
                            // The bitmap size is the canvas's ActualWidth and ActualHeight
                            // truncated to whole pixels at 96 DPI, so the canvas must already have
                            // been laid out.
                            Visual _visual = CanvasPage as Visual;
                            _bitmap.Render(_visual);

                            // Vorschaubild erstellen
                            MyPreviewImage imgTheTemplate = new MyPreviewImage();
                            // The preview is given CanvasPage.Height, the set height rather than
                            // the rendered ActualHeight used for the bitmap. It stores the bare
                            // file name, which the click handlers later turn into the label text.
                            imgTheTemplate.SetImageSource(_bitmap, CanvasPage.Height);
                            imgTheTemplate.m_strTemplateFile = strFile;
                            _bitmap = null;

                            // Product types below 9 go to the standard or box-calendar panel,
                            // depending on m_bIsBoxCalendar. Types 20, 10 and 12 each have their
                            // own panel. Any other type of 9 or more, such as 11, gets no panel,
                            // so its rendered preview is dropped. Each panel is wired to its own
                            // pair of handlers.
                            if (m_nProductType < 9)
                            {
                                if (!m_bIsBoxCalendar)
                                {
                                    ViewerTemplates.Children.Add(imgTheTemplate);
                                    imgTheTemplate.MouseLeftButtonDown += new MouseButtonEventHandler(thePrevImage_MouseLeftButtonDown);
                                    imgTheTemplate.MouseDoubleClick += new MouseButtonEventHandler(thePrevImage_MouseDoubleClick);
                                }
                                else
                                {
                                    ViewerTemplates_BoxCalendar.Children.Add(imgTheTemplate);
                                    imgTheTemplate.MouseLeftButtonDown += new MouseButtonEventHandler(thePrevImageBoxCalendar_MouseLeftButtonDown);
                                    imgTheTemplate.MouseDoubleClick += new MouseButtonEventHandler(thePrevImageBoxCalendar_MouseDoubleClick);
                                }
                            }
                            else
                            {
                                if (m_nProductType == 20)
                                {
                                    ViewerTemplatesCountdownCalendar.Children.Add(imgTheTemplate);
                                    imgTheTemplate.MouseLeftButtonDown += new MouseButtonEventHandler(thePrevImageCountdownCalendar_MouseLeftButtonDown);
                                    imgTheTemplate.MouseDoubleClick += new MouseButtonEventHandler(thePrevImageCountdownCalendar_MouseDoubleClick);
                                }
                                else if (m_nProductType == 10)
                                {
                                    ViewerTemplatesCollage.Children.Add(imgTheTemplate);
                                    imgTheTemplate.MouseLeftButtonDown += new MouseButtonEventHandler(thePrevImageCollage_MouseLeftButtonDown);
                                    imgTheTemplate.MouseDoubleClick += new MouseButtonEventHandler(thePrevImageCollage_MouseDoubleClick);
                                }
                                else if (m_nProductType == 12)
                                {
                                    ViewerTemplatesGreetingCard.Children.Add(imgTheTemplate);
                                    imgTheTemplate.MouseLeftButtonDown += new MouseButtonEventHandler(thePrevImageGreetingCard_MouseLeftButtonDown);
                                    imgTheTemplate.MouseDoubleClick += new MouseButtonEventHandler(thePrevImageGreetingCard_MouseDoubleClick);
                                }
                            }
                        }
                    }

                    // select the first preview image
                    if (m_nProductType < 9)
                    {
                        // The panel chosen here follows the same routing as the loop, so the
                        // selection lands in the panel that just received the previews. An empty
                        // panel leaves its label unchanged.
                        if (!m_bIsBoxCalendar)
                        {
                            if (ViewerTemplates.Children.Count > 0)
                            {
                                MyPreviewImage imgViewer = (MyPreviewImage)ViewerTemplates.Children[0];
                                if (imgViewer != null)
                                {
                                    // Removing ".xml" and then ".dwv" strips either extension, for
                                    // example "summer.dwv" becomes "summer". Both calls remove
                                    // every occurrence of the text, not just a trailing one.
                                    TextSelectedTemplate.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
                                    TextSelectedTemplate.Text = TextSelectedTemplate.Text.Replace(".dwv", "");
                                    imgViewer.SetImageSelected(true);
                                }
                            }
                        }
                        else
                        {
                            if (ViewerTemplates_BoxCalendar.Children.Count > 0)
                            {
                                MyPreviewImage imgViewer = (MyPreviewImage)ViewerTemplates_BoxCalendar.Children[0];
                                if (imgViewer != null)
                                {
                                    TextSelectedTemplate_BoxCalendar.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
                                    TextSelectedTemplate_BoxCalendar.Text = TextSelectedTemplate_BoxCalendar.Text.Replace(".dwv", "");
                                    imgViewer.SetImageSelected(true);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (m_nProductType == 20)
                        {
                            if (ViewerTemplatesCountdownCalendar.Children.Count > 0)
                            {
                                MyPreviewImage imgViewer = (MyPreviewImage)ViewerTemplatesCountdownCalendar.Children[0];
                                if (imgViewer != null)
                                {
                                    TextSelectedTemplateCountdownCalendar.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
                                    TextSelectedTemplateCountdownCalendar.Text = TextSelectedTemplateCountdownCalendar.Text.Replace(".dwv", "");
                                    imgViewer.SetImageSelected(true);
                                }
                            }
                        }
                        else if (m_nProductType == 10)
                        {
                            if (ViewerTemplatesCollage.Children.Count > 0)
                            {
                                MyPreviewImage imgViewer = (MyPreviewImage)ViewerTemplatesCollage.Children[0];
                                if (imgViewer != null)
                                {
                                    TextSelectedTemplateCollage.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
                                    TextSelectedTemplateCollage.Text = TextSelectedTemplateCollage.Text.Replace(".dwv", "");
                                    imgViewer.SetImageSelected(true);
                                }
                            }
                        }
                        else if (m_nProductType == 12)
                        {
                            if (ViewerTemplatesGreetingCard.Children.Count > 0)
                            {
                                MyPreviewImage imgViewer = (MyPreviewImage)ViewerTemplatesGreetingCard.Children[0];
                                if (imgViewer != null)
                                {
                                    TextSelectedTemplateGreetingCard.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
                                    TextSelectedTemplateGreetingCard.Text = TextSelectedTemplateGreetingCard.Text.Replace(".dwv", "");
                                    imgViewer.SetImageSelected(true);
                                }
                            }
                        }
                    }

                    // These tab changes run after the loop even when no preview was added. The
                    // user is left on the templates tab with editor and order disabled and the
                    // overview hidden.
                    TabTemplates.IsSelected = true;
                    TabEditor.IsEnabled = false;
                    TabOrder.IsEnabled = false;
                    TabOverview.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged through AddError; no message box is shown, unlike
                // in CopyFile2IS.
                AddError("GetTemplatesFromIS", ex.Message);
            }
        }

        #endregion // Daten importieren

        #region Ereignisbehandlung Templates

        /// <summary>
        /// Clicking a preview that is already selected does nothing. Otherwise it is selected, its
        /// name without extension goes to TextSelectedTemplate, and every other child of
        /// ViewerTemplates is deselected. The foreach cast expects the panel to hold only
        /// MyPreviewImage children.
        /// </summary>
        private void thePrevImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MyPreviewImage imgViewer = (MyPreviewImage)sender;

            if (imgViewer.m_bIsSelected)
                return;

            imgViewer.SetImageSelected(true);
            TextSelectedTemplate.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
            TextSelectedTemplate.Text = TextSelectedTemplate.Text.Replace(".dwv", "");

            // remove selection from all others
            foreach (MyPreviewImage theImage in ViewerTemplates.Children)
            {
                if (!theImage.Equals((MyPreviewImage)sender))
                    theImage.SetImageSelected(false);
            }
        }

        /// <summary>
        /// Marking the event handled stops the double click from being routed further. Unlike the
        /// single click, this does not return early for a selected preview; it repeats the
        /// selection, then opens EnterTextWindow as a modal dialog.
        /// </summary>
        private void thePrevImage_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            MyPreviewImage imgViewer = (MyPreviewImage)sender;
            imgViewer.SetImageSelected(true);
            TextSelectedTemplate.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
            TextSelectedTemplate.Text = TextSelectedTemplate.Text.Replace(".dwv", "");

            // remove selection from all others
            foreach (MyPreviewImage theImage in ViewerTemplates.Children)
            {
                if (!theImage.Equals((MyPreviewImage)sender))
                    theImage.SetImageSelected(false);
            }

            EnterTextWindow dlg = new EnterTextWindow();
            // The dialog receives the project name only when a project is loaded, and an empty
            // string otherwise.
            dlg.m_strProjectOpen = (m_bProjectLoaded ? m_strProjectName : "");
            // The Closed handler is attached before ShowDialog, so it runs when the modal dialog
            // closes.
            dlg.Closed += new EventHandler(dlg_Closed_Calendar);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Same selection rule as the standard panel, applied to the box-calendar panel and its own
        /// label.
        /// </summary>
        private void thePrevImageBoxCalendar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MyPreviewImage imgViewer = (MyPreviewImage)sender;

            if (imgViewer.m_bIsSelected)
                return;

            imgViewer.SetImageSelected(true);
            TextSelectedTemplate_BoxCalendar.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
            TextSelectedTemplate_BoxCalendar.Text = TextSelectedTemplate_BoxCalendar.Text.Replace(".dwv", "");

            // remove selection from all others
            foreach (MyPreviewImage theImage in ViewerTemplates_BoxCalendar.Children)
            {
                if (!theImage.Equals((MyPreviewImage)sender))
                    theImage.SetImageSelected(false);
            }
        }

        /// <summary>
        /// The box calendar shares dlg_Closed_Calendar with the standard panel, so both panels end
        /// in the same close handling.
        /// </summary>
        private void thePrevImageBoxCalendar_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            MyPreviewImage imgViewer = (MyPreviewImage)sender;
            imgViewer.SetImageSelected(true);
            TextSelectedTemplate_BoxCalendar.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
            TextSelectedTemplate_BoxCalendar.Text = TextSelectedTemplate_BoxCalendar.Text.Replace(".dwv", "");

            // remove selection from all others
            foreach (MyPreviewImage theImage in ViewerTemplates_BoxCalendar.Children)
            {
                if (!theImage.Equals((MyPreviewImage)sender))
                    theImage.SetImageSelected(false);
            }

            EnterTextWindow dlg = new EnterTextWindow();
            dlg.m_strProjectOpen = (m_bProjectLoaded ? m_strProjectName : "");
            dlg.Closed += new EventHandler(dlg_Closed_Calendar);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Same selection rule, applied to the countdown-calendar panel and its label.
        /// </summary>
        private void thePrevImageCountdownCalendar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MyPreviewImage imgViewer = (MyPreviewImage)sender;

            if (imgViewer.m_bIsSelected)
                return;

            imgViewer.SetImageSelected(true);
            TextSelectedTemplateCountdownCalendar.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
            TextSelectedTemplateCountdownCalendar.Text = TextSelectedTemplateCountdownCalendar.Text.Replace(".dwv", "");

            // remove selection from all others
            foreach (MyPreviewImage theImage in ViewerTemplatesCountdownCalendar.Children)
            {
                if (!theImage.Equals((MyPreviewImage)sender))
                    theImage.SetImageSelected(false);
            }
        }

        /// <summary>
        /// Opens the text dialog with the countdown-specific close handler; the selection steps
        /// match the other panels.
        /// </summary>
        private void thePrevImageCountdownCalendar_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            MyPreviewImage imgViewer = (MyPreviewImage)sender;
            imgViewer.SetImageSelected(true);
            TextSelectedTemplateCountdownCalendar.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
            TextSelectedTemplateCountdownCalendar.Text = TextSelectedTemplateCountdownCalendar.Text.Replace(".dwv", "");

            // remove selection from all others
            foreach (MyPreviewImage theImage in ViewerTemplatesCountdownCalendar.Children)
            {
                if (!theImage.Equals((MyPreviewImage)sender))
                    theImage.SetImageSelected(false);
            }

            EnterTextWindow dlg = new EnterTextWindow();
            dlg.m_strProjectOpen = (m_bProjectLoaded ? m_strProjectName : "");
            dlg.Closed += new EventHandler(dlg_Closed_CountdownCalendar);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Same selection rule, applied to the collage panel and its label.
        /// </summary>
        private void thePrevImageCollage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MyPreviewImage imgViewer = (MyPreviewImage)sender;

            if (imgViewer.m_bIsSelected)
                return;

            imgViewer.SetImageSelected(true);
            TextSelectedTemplateCollage.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
            TextSelectedTemplateCollage.Text = TextSelectedTemplateCollage.Text.Replace(".dwv", "");

            // remove selection from all others
            foreach (MyPreviewImage theImage in ViewerTemplatesCollage.Children)
            {
                if (!theImage.Equals((MyPreviewImage)sender))
                    theImage.SetImageSelected(false);
            }
        }

        /// <summary>
        /// Opens the text dialog with the collage close handler after making this preview the only
        /// selected one.
        /// </summary>
        private void thePrevImageCollage_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            MyPreviewImage imgViewer = (MyPreviewImage)sender;
            imgViewer.SetImageSelected(true);
            TextSelectedTemplateCollage.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
            TextSelectedTemplateCollage.Text = TextSelectedTemplateCollage.Text.Replace(".dwv", "");

            // remove selection from all others
            foreach (MyPreviewImage theImage in ViewerTemplatesCollage.Children)
            {
                if (!theImage.Equals((MyPreviewImage)sender))
                    theImage.SetImageSelected(false);
            }

            EnterTextWindow dlg = new EnterTextWindow();
            dlg.m_strProjectOpen = (m_bProjectLoaded ? m_strProjectName : "");
            dlg.Closed += new EventHandler(dlg_Closed_Collage);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Same selection rule, applied to the greeting-card panel and its label.
        /// </summary>
        private void thePrevImageGreetingCard_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MyPreviewImage imgViewer = (MyPreviewImage)sender;

            if (imgViewer.m_bIsSelected)
                return;

            imgViewer.SetImageSelected(true);
            TextSelectedTemplateGreetingCard.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
            TextSelectedTemplateGreetingCard.Text = TextSelectedTemplateGreetingCard.Text.Replace(".dwv", "");

            // remove selection from all others
            foreach (MyPreviewImage theImage in ViewerTemplatesGreetingCard.Children)
            {
                if (!theImage.Equals((MyPreviewImage)sender))
                    theImage.SetImageSelected(false);
            }
        }

        /// <summary>
        /// Opens the text dialog with the greeting-card close handler. It follows the same order as
        /// the other double-click handlers: mark handled, select, relabel, deselect the others,
        /// then show the dialog.
        /// </summary>
        private void thePrevImageGreetingCard_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            MyPreviewImage imgViewer = (MyPreviewImage)sender;
            imgViewer.SetImageSelected(true);
            TextSelectedTemplateGreetingCard.Text = imgViewer.m_strTemplateFile.Replace(".xml", "");
            TextSelectedTemplateGreetingCard.Text = TextSelectedTemplateGreetingCard.Text.Replace(".dwv", "");

            // remove selection from all others
            foreach (MyPreviewImage theImage in ViewerTemplatesGreetingCard.Children)
            {
                if (!theImage.Equals((MyPreviewImage)sender))
                    theImage.SetImageSelected(false);
            }

            EnterTextWindow dlg = new EnterTextWindow();
            dlg.m_strProjectOpen = (m_bProjectLoaded ? m_strProjectName : "");
            dlg.Closed += new EventHandler(dlg_Closed_GreetingCard);
            dlg.ShowDialog();
        }

        #endregion // Ereignisbehandlung Templates
    }
}
