/*
 * Copies packaged template resources into the application's isolated storage and builds the
 * template picker from what is stored there. CopyFile2IS writes one resource file into a storage
 * folder and first deletes any .xml file that shares the name of an incoming .dwv file.
 * GetTemplatesFromIS walks a storage folder and loads each template that fits the current product
 * type into the shared editor canvas. It renders that canvas to a bitmap and adds it as a preview
 * tile to one of several viewer panels, chosen by product type. The paired mouse handlers keep one
 * tile selected per panel and show its name in a text field; on double-click they open
 * EnterTextWindow, whose Closed handler differs by product type. All of this reads and writes
 * MainWindow state such as m_nProductType, m_nMonth, m_nYear and the control arrays.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Copies the resource at /Designer;component/{strFolder}/{strFile} into isolated storage
        /// at strFolder/strFile. For example, strFolder "templates" and strFile "Spring.dwv" read
        /// "/Designer;component/templates/Spring.dwv" and write "templates/Spring.dwv", after
        /// deleting "templates/Spring.xml" if it exists. Exceptions are caught below and not
        /// rethrown, so callers get no failure signal.
        /// </summary>
        void CopyFile2IS(string strFolder, string strFile)
        {
            try
            {
                // Resolves the resource inside the Designer assembly through a relative pack URI
                // built from the folder and the file name, joined with '/'.
                StreamResourceInfo stream = System.Windows.Application.GetResourceStream(new Uri("/Designer;component/" + strFolder + "/" + strFile, UriKind.Relative));
                // A null result returns before the store is opened, so storage is left untouched.
                if(stream == null)
                {
                    return;
                }

                // Opens the per-user store scoped to the application; it is disposed when this
                // block ends, after the written file has been closed.
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Contains matches ".dwv" anywhere in the name, and Replace swaps every
                    // occurrence, so "Spring.dwv" maps to "Spring.xml". Deleting the .xml twin
                    // before writing the .dwv means this call leaves only the .dwv form of that
                    // name in the folder. GetTemplatesFromIS turns every .dwv and every .xml file
                    // into its own preview.
                    if(strFile.Contains(".dwv") == true)
                    {
                        string strXMLFile = strFile.Replace(".dwv", ".xml");
                        if(isoFile.FileExists(strFolder + "/" + strXMLFile) == true)
                        {
                            isoFile.DeleteFile(strFolder + "/" + strXMLFile);
                        }
                    }

                    // CreateFile below needs the folder to exist, so it is created here. The .xml
                    // deletion above can only find a file when the folder already existed.
                    if (!isoFile.DirectoryExists(strFolder))
                    {
                        isoFile.CreateDirectory(strFolder);
                    }

                    // CreateFile creates or truncates the target, so a repeated copy replaces the
                    // earlier file.
                    using (var file = isoFile.CreateFile(strFolder + "/" + strFile))
                    {
                        // The buffer is sized from the resource stream's Length. The whole
                        // resource is held in memory at once and written with a single Write call.
                        byte[] data = new byte[stream.Stream.Length];
                        stream.Stream.Read(data, 0, data.Length);
                        file.Write(data, 0, data.Length);
                    }
                }
            }
            catch (IsolatedStorageException ex)
            {
                // Shown over the application's main window; the text reports that there is not
                // enough application storage, followed by the exception message.
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "CopyFile2IS: Nicht genügend Anwendungsspeicher!\n" + ex.Message, "Datenimport", MessageBoxButton.OK);
            }
            catch (IOException)
            {
                // GetResourceStream reports a resource that is not in the assembly with this
                // exception, not with null: as above, nothing is written.
            }
            catch (Exception ex)
            {
                // Any other failure is both shown to the user and passed to AddError, with the
                // method name as its source.
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "CopyFile2IS:\n" + ex.Message, "Datenimport", MessageBoxButton.OK);
                AddError("CopyFile2IS", ex.Message);
            }
        }

        /// <summary>
        /// Fills the template picker from the isolated-storage folder strDirIS. Each file is loaded
        /// into the live editor canvas, checked against the current product type, rendered and
        /// added as a preview tile. Afterwards the first tile of the active panel is selected, the
        /// Templates tab is shown, and the Editor and Order tabs are disabled. An exception is
        /// passed to AddError and ends the method where it occurs.
        /// </summary>
        void GetTemplatesFromIS(string strDirIS)
        {
            try
            {
                // set new width for image container
                foreach (MyImageControl imageControl in ArrayImages)
                {
                    // The loop stops at the first null entry, so entries after it do not get the
                    // new canvas width.
                    if (imageControl == null)
                    {
                        break;
                    }
                    imageControl.m_dCanvasPageWidth = CanvasPage.Width;
                }


                // Runs after the image widths are set and before the thumb sizes are reset and any
                // template is loaded.
                InitControls();


                this.Cursor = System.Windows.Input.Cursors.Wait;

                // Every control family, and both date controls, get SetThumbSize(0) before any
                // template loads.
                double dScale = 0;

                foreach (MyLineControl lineControl in ArrayLines)
                {
                    lineControl.SetThumbSize(dScale);
                }

                foreach (MyRectangleControl rectangleControl in ArrayRectangles)
                {
                    rectangleControl.SetThumbSize(dScale);
                }

                foreach (MyImageControl imageControl in ArrayImages)
                {
                    imageControl.SetThumbSize(dScale);
                }
                foreach (MyImageControl imageControl in ArrayStamps)
                {
                    imageControl.SetThumbSize(dScale);
                }
                foreach (MyClipArtControl clipArtControl in ArrayClipArts)
                {
                    clipArtControl.SetThumbSize(dScale);
                }
                foreach (MyTextControl textControl in ArrayTexts)
                {
                    textControl.SetThumbSize(dScale);
                }

                foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
                {
                    monthThumbControl.SetThumbSize(dScale);
                }

                // The two date controls are single fields, not array entries, so they are handled
                // one by one.
                m_DateControl.SetThumbSize(dScale);
                m_DateControl02.SetThumbSize(dScale);


                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // GetFileNames returns bare file names without the folder, which is why
                    // strDirIS is put in front again whenever a file is opened below.
                    string[] fileNames = isoFile.GetFileNames(strDirIS + @"\*.*");
                    foreach (string strFile in fileNames)
                    {
                        // Split by file name. For WallCalendarLandscape only names containing
                        // "yearly" are loaded; for every other product type those names are
                        // skipped. For example, "yearly_blue.dwv" is kept for
                        // WallCalendarLandscape and skipped for Photo.
                        if (m_nProductType.Equals((int)CalendarType.WallCalendarLandscape))
                        {
                            if (!strFile.Contains(@"yearly"))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (strFile.Contains(@"yearly"))
                            {
                                continue;
                            }
                        }

                        // Month and year are reset at the start of each file, so values left by
                        // the previous template do not carry over. The year depends on the product
                        // type. Collage uses 2016. DinABreitKalender, WorkCalendar and
                        // GreetingCard use 2014. CountdownCalendar uses m_nYearDefault minus one,
                        // and every other type uses m_nYearDefault.
                        m_nMonth = 1;
                        if(m_nProductType.Equals((int)CalendarType.Collage))
                        {
                            m_nYear = 2016;
                        }
                        else if (m_nProductType.Equals((int)CalendarType.DinABreitKalender) || m_nProductType.Equals((int)CalendarType.WorkCalendar) || m_nProductType.Equals((int)CalendarType.GreetingCard))
                        {
                            m_nYear = 2014;
                        }
                        else if(m_nProductType.Equals((int)CalendarType.CountdownCalendar))
                        {
                            m_nYear = m_nYearDefault - 1;
                        }
                        else
                        {
                            m_nYear = m_nYearDefault;
                        }

                        // FileInfo is used only for Extension, and the comparison is
                        // case-sensitive. A name with any other extension is loaded by neither
                        // branch but still goes through MonthChanged and the render step below.
                        FileInfo fileInfo = new FileInfo(strFile);
                        if (fileInfo.Extension.Equals(@".dwv"))
                        {
                            // The status line shows the template name without ".dwv";
                            // DoEvents(false) is called after the text is set and before the load
                            // starts.
                            InfoPanel_Text02.Text = "Lade Vorlage " + strFile.Replace(@".dwv", "");
                            DoEvents(false);

                            // Opens the .dwv template. Its settings are then read from
                            // templates/temp/CalendarSettings.xml, not from strDirIS.
                            OpenTemplateFromZip(strDirIS + "/" + strFile);
                            // m_nMonth and m_nYear are captured after the template opens and
                            // before the settings file is read. Both are written back further
                            // down, once the images have loaded.
                            int nMonthTemp = m_nMonth;
                            int nYearTemp = m_nYear;
                            string strDirTempIS = @"templates/temp";
                            GetLastOpenedPage(strDirTempIS + "/CalendarSettings.xml");
                            GetSettingsFromXML(strDirTempIS + "/CalendarSettings.xml", true, false, false);

                            // Skips the template without a preview in three cases:
                            // DinABreitKalender with layout Page01 or Page02, Photo with layout
                            // Page02, or exactly one of m_nProductType and m_nProductTypeTemplate
                            // is WallCalendarLandscape. The layout and m_nProductTypeTemplate are
                            // tested after GetSettingsFromXML has run. && binds tighter than ||,
                            // so each line is one complete case. A skipped file leaves m_nMonth
                            // and m_nYear as the settings read set them, until the next file
                            // resets them.
                            if (m_nProductType.Equals((int)CalendarType.DinABreitKalender) && (m_DateControl.m_nLayout.Equals((int)CalendarLayoutType.Page01) || m_DateControl.m_nLayout.Equals((int)CalendarLayoutType.Page02)) ||
                                m_nProductType.Equals((int)CalendarType.Photo) && m_DateControl.m_nLayout.Equals((int)CalendarLayoutType.Page02) ||
                                m_nProductType != (int)CalendarType.WallCalendarLandscape && m_nProductTypeTemplate == (int)CalendarType.WallCalendarLandscape ||
                                m_nProductType == (int)CalendarType.WallCalendarLandscape && m_nProductTypeTemplate != (int)CalendarType.WallCalendarLandscape)
                            {
                                continue;
                            }

                            // Images are loaded from the temp folder only once the skip check has
                            // passed.
                            LoadImageFromTemp(true);

                            // Both combo boxes get the captured month as their selected index, and
                            // m_nMonth is set to the same value. Each box is touched only when it
                            // has items.
                            if (ComboDay.Items.Count > 0)
                            {
                                ComboDay.SelectedIndex = m_nMonth = nMonthTemp;
                            }
                            if (ComboMonth.Items.Count > 0)
                            {
                                ComboMonth.SelectedIndex = m_nMonth = nMonthTemp;
                            }

                            m_nYear = nYearTemp;
                            // Selects the ComboYear item whose content text equals the restored
                            // year. For example, an m_nYear of 2016 selects the item showing
                            // "2016". If no item matches, the year selection stays as it was.
                            foreach (ComboBoxItem item in ComboYear.Items)
                            {
                                if (item.Content.ToString().Equals(m_nYear.ToString()))
                                {
                                    ComboYear.SelectedItem = item;
                                    break;
                                }
                            }
                        }
                        else if (fileInfo.Extension.Equals(@".xml"))
                        {
                            // An .xml template is read directly from strDirIS, with no zip step
                            // and no temp image load. It then goes through the same skip rules as
                            // the .dwv branch.
                            GetSettingsFromXML(strDirIS + "/" + strFile, true, false, false);
                            if (m_nProductType.Equals((int)CalendarType.DinABreitKalender) && (m_DateControl.m_nLayout.Equals((int)CalendarLayoutType.Page01) || m_DateControl.m_nLayout.Equals((int)CalendarLayoutType.Page02)) ||
                                m_nProductType.Equals((int)CalendarType.Photo) && m_DateControl.m_nLayout.Equals((int)CalendarLayoutType.Page02) ||
                                m_nProductType != (int)CalendarType.WallCalendarLandscape && m_nProductTypeTemplate == (int)CalendarType.WallCalendarLandscape ||
                                m_nProductType == (int)CalendarType.WallCalendarLandscape && m_nProductTypeTemplate != (int)CalendarType.WallCalendarLandscape)
                            {
                                continue;
                            }
                            // Visible image controls get SetSourceDefault; hidden ones are left
                            // unchanged.
                            foreach (MyImageControl imageControl in ArrayImages)
                            {
                                if (imageControl.Visibility.Equals(System.Windows.Visibility.Visible))
                                {
                                    imageControl.SetSourceDefault();
                                }
                            }
                        }
                        // MonthChanged runs for every file that passed the filters, whichever
                        // branch loaded it, and always before the canvas is rendered.
                        MonthChanged();

                        // The wait cursor is set again after MonthChanged, just before the render.
                        this.Cursor = System.Windows.Input.Cursors.Wait;
                        {
                            // The bitmap takes the canvas's laid-out ActualWidth and ActualHeight,
                            // truncated to whole pixels. At 96 DPI, one bitmap pixel matches one
                            // device-independent unit.
                            RenderTargetBitmap bmp = new RenderTargetBitmap((int)CanvasPage.ActualWidth, (int)CanvasPage.ActualHeight, 96, 96, PixelFormats.Default);
                            {
                                Visual source = CanvasPage as Visual;

                                // Captures the canvas as this file's load left it, so each tile
                                // shows its own template.
                                bmp.Render(source);
                                {
                                    MyPreviewImage prevImage = new MyPreviewImage();
                                    // The tile stores the file name for later selection. Its size
                                    // is half the canvas, plus 20 in height: a canvas of 800 by
                                    // 600 gives a tile of 400 by 320.
                                    prevImage.SetImageSource(bmp, CanvasPage.ActualHeight);
                                    prevImage.m_strTemplateFile = strFile;
                                    prevImage.Width = CanvasPage.ActualWidth / 2;
                                    prevImage.Height = (CanvasPage.ActualHeight / 2) + 20;

                                    // Picks the panel by product type. Every type numerically
                                    // below Notepad goes to a calendar panel, standard or box
                                    // depending on m_bIsBoxCalendar. Because of the else-if order,
                                    // such a type never reaches the later checks.
                                    // CountdownCalendar, Collage and GreetingCard each have their
                                    // own panel and handler pair. For any other type the tile is
                                    // created but added to no panel.
                                    if (m_nProductType < (byte)CalendarType.Notepad)
                                    {
                                        if(!m_bIsBoxCalendar)
                                        {
                                            ViewerTemplates.Children.Add(prevImage);

                                            // Handlers are attached per tile, so a click on a tile
                                            // reaches the handler pair that belongs to the panel
                                            // holding it.
                                            prevImage.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(thePrevImage_MouseLeftButtonDown);
                                            prevImage.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(thePrevImage_MouseDoubleClick);
                                        }
                                        else
                                        {
                                            // Box calendars get their own panel and handler pair,
                                            // separate from the standard calendar panel.
                                            ViewerTemplates_BoxCalendar.Children.Add(prevImage);

                                            prevImage.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(thePrevImageBoxCalendar_MouseLeftButtonDown);
                                            prevImage.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(thePrevImageBoxCalendar_MouseDoubleClick);
                                        }

                                    }
                                    else if (m_nProductType.Equals((int)CalendarType.CountdownCalendar))
                                    {
                                        ViewerTemplatesCountdownCalendar.Children.Add(prevImage);

                                        prevImage.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(thePrevImageCountdownCalendar_MouseLeftButtonDown);
                                        prevImage.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(thePrevImageCountdownCalendar_MouseDoubleClick);
                                    }
                                    else if (m_nProductType.Equals((int)CalendarType.Collage))
                                    {
                                        ViewerTemplatesCollage.Children.Add(prevImage);

                                        prevImage.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(thePrevImageCollage_MouseLeftButtonDown);
                                        prevImage.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(thePrevImageCollage_MouseDoubleClick);
                                    }
                                    else if (m_nProductType.Equals((int)CalendarType.GreetingCard))
                                    {
                                        ViewerTemplatesGreetingCard.Children.Add(prevImage);

                                        prevImage.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(thePrevImageGreetingCard_MouseLeftButtonDown);
                                        prevImage.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(thePrevImageGreetingCard_MouseDoubleClick);
                                    }
                                    bmp = null;
                                }
                            }
                        }
                    }

                    // first image is selected
                    if (m_nProductType < (byte)CalendarType.Notepad)
                    {
                        // After all files are processed, the first tile of the active panel is
                        // selected and its name goes into that panel's text field. An empty panel
                        // leaves both unchanged. Children[0] is cast directly, so the first child
                        // must be a MyPreviewImage.
                        if (!m_bIsBoxCalendar)
                        {
                            if (ViewerTemplates.Children.Count > 0)
                            {
                                MyPreviewImage prevImage = (MyPreviewImage)ViewerTemplates.Children[0];
                                if (prevImage != null)
                                {
                                    // The two Replace calls remove every occurrence of ".xml" and
                                    // ".dwv", wherever it appears, so "Spring.dwv" becomes
                                    // "Spring".
                                    TextSelectedTemplate.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
                                    TextSelectedTemplate.Text = TextSelectedTemplate.Text.Replace(@".dwv", "");
                                    prevImage.SetImageSelected(true);
                                }
                            }
                        }
                        else
                        {
                            if (ViewerTemplates_BoxCalendar.Children.Count > 0)
                            {
                                MyPreviewImage prevImage = (MyPreviewImage)ViewerTemplates_BoxCalendar.Children[0];
                                if (prevImage != null)
                                {
                                    TextSelectedTemplate_BoxCalendar.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
                                    TextSelectedTemplate_BoxCalendar.Text = TextSelectedTemplate_BoxCalendar.Text.Replace(@".dwv", "");
                                    prevImage.SetImageSelected(true);
                                }
                            }
                        }

                    }
                    else if (m_nProductType.Equals((int)CalendarType.CountdownCalendar))
                    {
                        // Same first-tile selection as above, for the countdown panel and its text
                        // field.
                        if (ViewerTemplatesCountdownCalendar.Children.Count > 0)
                        {
                            MyPreviewImage prevImage = (MyPreviewImage)ViewerTemplatesCountdownCalendar.Children[0];
                            if (prevImage != null)
                            {
                                TextSelectedTemplateCountdownCalendar.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
                                TextSelectedTemplateCountdownCalendar.Text = TextSelectedTemplateCountdownCalendar.Text.Replace(@".dwv", "");
                                prevImage.SetImageSelected(true);
                            }
                        }
                    }
                    else if (m_nProductType.Equals((int)CalendarType.Collage))
                    {
                        // Same first-tile selection, for the collage panel.
                        if (ViewerTemplatesCollage.Children.Count > 0)
                        {
                            MyPreviewImage prevImage = (MyPreviewImage)ViewerTemplatesCollage.Children[0];
                            if (prevImage != null)
                            {
                                TextSelectedTemplateCollage.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
                                TextSelectedTemplateCollage.Text = TextSelectedTemplateCollage.Text.Replace(@".dwv", "");
                                prevImage.SetImageSelected(true);
                            }
                        }
                    }
                    else if (m_nProductType.Equals((int)CalendarType.GreetingCard))
                    {
                        // Same first-tile selection, for the greeting card panel.
                        if (ViewerTemplatesGreetingCard.Children.Count > 0)
                        {
                            MyPreviewImage prevImage = (MyPreviewImage)ViewerTemplatesGreetingCard.Children[0];
                            if (prevImage != null)
                            {
                                TextSelectedTemplateGreetingCard.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
                                TextSelectedTemplateGreetingCard.Text = TextSelectedTemplateGreetingCard.Text.Replace(@".dwv", "");
                                prevImage.SetImageSelected(true);
                            }
                        }
                    }

                    // Templates tab is selected
                    TabTemplates.IsSelected = true;
                    // These tab changes, together with selecting the Templates tab, sit inside the
                    // using block. They only happen when the whole loop completed without an
                    // exception.
                    TabEditor.IsEnabled = false;
                    TabOrder.IsEnabled = false;
                    TabOverview.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one partway through the loop, is only logged. Tiles added
                // before it stay in their panels, and the tab changes above are not made.
                AddError("GetTemplatesFromIS", ex.Message);
            }
        }

        /// <summary>
        /// Single-click selection for the standard calendar panel. A click on a tile that is
        /// already selected returns at once. Otherwise the clicked tile is marked, its name without
        /// ".xml" and ".dwv" is shown, and every other tile in ViewerTemplates is unmarked, leaving
        /// one selected tile. The foreach casts each child, so the panel must hold only
        /// MyPreviewImage instances.
        /// </summary>
        private void thePrevImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MyPreviewImage prevImage = (MyPreviewImage)sender;
            if (prevImage.m_bIsSelected)
            {
                return;
            }

            prevImage.SetImageSelected(true);
            TextSelectedTemplate.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
            TextSelectedTemplate.Text = TextSelectedTemplate.Text.Replace(@".dwv", "");

            foreach (MyPreviewImage myImage in ViewerTemplates.Children)
            {
                if (!myImage.Equals((MyPreviewImage)sender))
                {
                    myImage.SetImageSelected(false);
                }
            }
        }

        /// <summary>
        /// Double-click runs the same selection without the early return, then opens
        /// EnterTextWindow. The event is marked handled before any other work.
        /// </summary>
        private void thePrevImage_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            MyPreviewImage prevImage = (MyPreviewImage)sender;
            prevImage.SetImageSelected(true);

            TextSelectedTemplate.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
            TextSelectedTemplate.Text = TextSelectedTemplate.Text.Replace(@".dwv", "");

            foreach (MyPreviewImage myImage in ViewerTemplates.Children)
            {
                if (!myImage.Equals((MyPreviewImage)sender))
                {
                    myImage.SetImageSelected(false);
                }
            }

            EnterTextWindow dlg = new EnterTextWindow();
            // The dialog gets the current project name only when m_bProjectLoaded is set;
            // otherwise it gets an empty string.
            dlg.m_strProjectOpen = m_bProjectLoaded ? m_strProjectName : "";
            // Closed is subscribed before ShowDialog, because ShowDialog blocks until the window
            // has closed.
            dlg.Closed += new EventHandler(dlg_Closed_Calendar);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Box-calendar version of the single-click selection. It works on
        /// ViewerTemplates_BoxCalendar and TextSelectedTemplate_BoxCalendar, with the same early
        /// return for an already selected tile.
        /// </summary>
        private void thePrevImageBoxCalendar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MyPreviewImage prevImage = (MyPreviewImage)sender;
            if (prevImage.m_bIsSelected)
            {
                return;
            }

            prevImage.SetImageSelected(true);
            TextSelectedTemplate_BoxCalendar.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
            TextSelectedTemplate_BoxCalendar.Text = TextSelectedTemplate_BoxCalendar.Text.Replace(@".dwv", "");

            foreach (MyPreviewImage myImage in ViewerTemplates_BoxCalendar.Children)
            {
                if (!myImage.Equals((MyPreviewImage)sender))
                {
                    myImage.SetImageSelected(false);
                }
            }
        }

        /// <summary>
        /// Box-calendar double-click. It selects the tile like the handler above and then opens
        /// EnterTextWindow with the same dlg_Closed_Calendar handler as the standard panel.
        /// </summary>
        private void thePrevImageBoxCalendar_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            MyPreviewImage prevImage = (MyPreviewImage)sender;
            prevImage.SetImageSelected(true);

            TextSelectedTemplate_BoxCalendar.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
            TextSelectedTemplate_BoxCalendar.Text = TextSelectedTemplate_BoxCalendar.Text.Replace(@".dwv", "");

            foreach (MyPreviewImage myImage in ViewerTemplates_BoxCalendar.Children)
            {
                if (!myImage.Equals((MyPreviewImage)sender))
                {
                    myImage.SetImageSelected(false);
                }
            }

            EnterTextWindow dlg = new EnterTextWindow();
            dlg.m_strProjectOpen = m_bProjectLoaded ? m_strProjectName : "";
            dlg.Closed += new EventHandler(dlg_Closed_Calendar);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Countdown-panel single click: selects the tile, shows its name in
        /// TextSelectedTemplateCountdownCalendar, and unmarks the other tiles in
        /// ViewerTemplatesCountdownCalendar.
        /// </summary>
        private void thePrevImageCountdownCalendar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MyPreviewImage prevImage = (MyPreviewImage)sender;
            if (prevImage.m_bIsSelected)
            {
                return;
            }

            prevImage.SetImageSelected(true);
            TextSelectedTemplateCountdownCalendar.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
            TextSelectedTemplateCountdownCalendar.Text = TextSelectedTemplateCountdownCalendar.Text.Replace(@".dwv", "");

            foreach (MyPreviewImage myImage in ViewerTemplatesCountdownCalendar.Children)
            {
                if (!myImage.Equals((MyPreviewImage)sender))
                {
                    myImage.SetImageSelected(false);
                }
            }
        }

        /// <summary>
        /// Countdown-panel double-click. Its dialog closes into dlg_Closed_CountdownCalendar
        /// instead of the calendar handler.
        /// </summary>
        private void thePrevImageCountdownCalendar_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            MyPreviewImage prevImage = (MyPreviewImage)sender;
            prevImage.SetImageSelected(true);

            TextSelectedTemplateCountdownCalendar.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
            TextSelectedTemplateCountdownCalendar.Text = TextSelectedTemplateCountdownCalendar.Text.Replace(@".dwv", "");

            foreach (MyPreviewImage myImage in ViewerTemplatesCountdownCalendar.Children)
            {
                if (!myImage.Equals((MyPreviewImage)sender))
                {
                    myImage.SetImageSelected(false);
                }
            }

            EnterTextWindow dlg = new EnterTextWindow();
            dlg.m_strProjectOpen = m_bProjectLoaded ? m_strProjectName : "";
            dlg.Closed += new EventHandler(dlg_Closed_CountdownCalendar);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Collage-panel single click, with the same select-one, show-name and unmark-others steps
        /// on the collage controls.
        /// </summary>
        private void thePrevImageCollage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MyPreviewImage prevImage = (MyPreviewImage)sender;
            if (prevImage.m_bIsSelected)
            {
                return;
            }

            prevImage.SetImageSelected(true);
            TextSelectedTemplateCollage.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
            TextSelectedTemplateCollage.Text = TextSelectedTemplateCollage.Text.Replace(@".dwv", "");

            foreach (MyPreviewImage myImage in ViewerTemplatesCollage.Children)
            {
                if (!myImage.Equals((MyPreviewImage)sender))
                {
                    myImage.SetImageSelected(false);
                }
            }
        }

        /// <summary>
        /// Collage-panel double-click, whose dialog closes into dlg_Closed_Collage.
        /// </summary>
        private void thePrevImageCollage_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            MyPreviewImage prevImage = (MyPreviewImage)sender;
            prevImage.SetImageSelected(true);

            TextSelectedTemplateCollage.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
            TextSelectedTemplateCollage.Text = TextSelectedTemplateCollage.Text.Replace(@".dwv", "");

            foreach (MyPreviewImage myImage in ViewerTemplatesCollage.Children)
            {
                if (!myImage.Equals((MyPreviewImage)sender))
                {
                    myImage.SetImageSelected(false);
                }
            }

            EnterTextWindow dlg = new EnterTextWindow();
            dlg.m_strProjectOpen = m_bProjectLoaded ? m_strProjectName : "";
            dlg.Closed += new EventHandler(dlg_Closed_Collage);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Greeting-card-panel single click, with the same steps on the greeting card controls.
        /// </summary>
        private void thePrevImageGreetingCard_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MyPreviewImage prevImage = (MyPreviewImage)sender;
            if (prevImage.m_bIsSelected)
            {
                return;
            }

            prevImage.SetImageSelected(true);
            TextSelectedTemplateGreetingCard.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
            TextSelectedTemplateGreetingCard.Text = TextSelectedTemplateGreetingCard.Text.Replace(@".dwv", "");

            foreach (MyPreviewImage myImage in ViewerTemplatesGreetingCard.Children)
            {
                if (!myImage.Equals((MyPreviewImage)sender))
                {
                    myImage.SetImageSelected(false);
                }
            }
        }

        /// <summary>
        /// Greeting-card-panel double-click, whose dialog closes into dlg_Closed_GreetingCard.
        /// </summary>
        private void thePrevImageGreetingCard_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            MyPreviewImage prevImage = (MyPreviewImage)sender;
            prevImage.SetImageSelected(true);

            TextSelectedTemplateGreetingCard.Text = prevImage.m_strTemplateFile.Replace(@".xml", "");
            TextSelectedTemplateGreetingCard.Text = TextSelectedTemplateGreetingCard.Text.Replace(@".dwv", "");

            foreach (MyPreviewImage myImage in ViewerTemplatesGreetingCard.Children)
            {
                if (!myImage.Equals((MyPreviewImage)sender))
                {
                    myImage.SetImageSelected(false);
                }
            }

            EnterTextWindow dlg = new EnterTextWindow();
            dlg.m_strProjectOpen = m_bProjectLoaded ? m_strProjectName : "";
            dlg.Closed += new EventHandler(dlg_Closed_GreetingCard);
            dlg.ShowDialog();
        }
    }
}
