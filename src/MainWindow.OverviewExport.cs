/*
 * Builds the overview tab of the designer from the project's folder in isolated storage: one
 * thumbnail per date or page, drag-and-drop reordering of collage pages, deleting a page, opening
 * a page in the editor by double-click, and exporting the thumbnails as one PNG. It also writes
 * the whole project folder into a zip archive for backups, checks a zip before import, and keeps
 * the auto-backup folder setting in step with its text box and colours. Thumbnail files are named
 * "<year>_<two-digit number>.jpg", and UpdateOverview, the PNG export and the delete handler all
 * build names by that pattern. Long steps call DoEvents so busy text and layout reach the screen
 * before the work goes on, and many handlers pass failures to AddError instead of letting them
 * escape.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Builds a large export image from the large_thumbs folder and saves it as a PNG. The
        /// overview tab is selected before rendering so the large wrap panel gets a real layout;
        /// RenderTargetBitmap takes its pixel size from ActualWidth and ActualHeight, which stay
        /// zero for an element that was never measured and arranged.
        /// </summary>
        private void ButtonSaveOverviewImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selecting the editor tab and pumping the dispatcher lets the tab switch take
                // effect before SaveAllThumbnailImages runs.
                TabEditor.IsSelected = true;
                DoEvents();

                SaveAllThumbnailImages(true);

                ////// create final image
                Viewbox_OverviewImageLarge.Visibility = Visibility.Visible;
                // Cleared first so repeated exports do not append a second set of images to the
                // panel.
                WrapPanel_OverviewImageLarge.Children.Clear();

                // Uses the field m_nYear, not the year chosen in ComboYearOverview as
                // UpdateOverview does; for m_nYear 2020 the files read are
                // "<project>/large_thumbs/2020_01.jpg" and so on.
                string path = m_strProjectName + "/large_thumbs";
                string strFilenameBase = path + "/" + m_nYear.ToString() + "_";

                using (var storage = IsolatedStorageFile.GetUserStoreForApplication())
                {// check dir exist
                    // Returns with no dialog and no image when the folder does not exist.
                    if (storage.DirectoryExists(path) == false)
                        return;

                    ////// fill large_thumbs wrap panel
                    int nNrOfDates = 12;
                    int nNrFirst = 0;
                    // Sets the last number to load; the loop below is inclusive, so the default of
                    // 12 reads the 13 files 00 through 12 and case 20 reads 00 through 19. Collage
                    // numbers start at 1, so 00 is never looked up for type 10.
                    switch (m_nProductType)
                    {
                        case 3:
                            // double page year planner
                            nNrOfDates = 24;
                            break;
                        case 4:
                            // calendar by week
                            nNrOfDates = m_nNumberOfWeeks;
                            break;
                        case 10:
                            // collage of images
                            nNrOfDates = m_nNrOfPages;
                            nNrFirst = 1;
                            break;
                        case 20:
                            nNrOfDates = 19; // December + Jan - Aug from next year
                            break;
                        default:
                            nNrOfDates = 12;
                            break;
                    }

                    for (int j = nNrFirst; j <= nNrOfDates; j++)
                    {
                        StackPanel sp = new StackPanel();
                        sp.Orientation = Orientation.Horizontal;

                        // Pads to two digits to match the file names: 3 becomes "03", while 10 and
                        // above, such as a week number 52, stay as they are.
                        string strNr = j.ToString();
                        if (j < 10)
                            strNr = "0" + strNr;
                        string strFilename = strFilenameBase + strNr + ".jpg";

                        if (storage.FileExists(strFilename))
                        {
                            using (IsolatedStorageFileStream LoadClass = storage.OpenFile(strFilename, FileMode.Open, FileAccess.Read))
                            {
                                BitmapImage anImage = new BitmapImage();
                                anImage.BeginInit();
                                // OnLoad caching decodes the whole image during EndInit, so the
                                // bitmap stays usable after the using block disposes the stream it
                                // was read from.
                                anImage.CacheOption = BitmapCacheOption.OnLoad;
                                anImage.StreamSource = LoadClass;
                                anImage.EndInit();
                                int nWidth = anImage.PixelWidth;
                                int nHeight = anImage.PixelHeight;

                                // Number 00 is read but never placed in the export image; only 01
                                // and up are added.
                                if (j > 0)
                                {
                                    Image imgTemp = new Image();
                                    // Each image is 500 units wide; its height follows from the
                                    // bitmap's aspect ratio because the Image keeps its default
                                    // uniform stretch.
                                    imgTemp.Width = 500;
                                    imgTemp.Margin = new Thickness(5);
                                    imgTemp.Source = anImage;

                                    WrapPanel_OverviewImageLarge.Children.Add(imgTemp);

                                    imgTemp = null;
                                }

                                anImage = null;
                            }
                        }
                    }
                    ////// END fill wrap panel
                }
                ////// END end of storage

                TabOverview.IsSelected = true;
                DoEvents();

                // UpdateLayout forces measure and arrange now, so the ActualWidth and ActualHeight
                // read for the render target hold final values; the DoEvents calls around it let
                // the tab switch and the newly visible viewbox be processed first.
                WrapPanel_OverviewImageLarge.UpdateLayout();
                Viewbox_OverviewImageLarge.UpdateLayout();

                DoEvents();

                ////// prepare save file dialog
                string filter = "Bilddateien (*.png)|*.png";
                String sDefaultExt = ".png";
                var dialog = new SaveFileDialog();
                dialog.Filter = filter;
                dialog.DefaultExt = sDefaultExt;

                // ShowDialog returns a nullable bool and a cancelled dialog gives false; the large
                // viewbox is hidden again before leaving, so it only shows while an export is in
                // progress.
                if (!dialog.ShowDialog().Value)
                {
                    Viewbox_OverviewImageLarge.Visibility = Visibility.Collapsed;
                    return;
                }

                ////// create PNG image
                RenderTargetBitmap renderTarget = new RenderTargetBitmap(Convert.ToInt32(WrapPanel_OverviewImageLarge.ActualWidth),
                                                                        Convert.ToInt32(WrapPanel_OverviewImageLarge.ActualHeight),
                                                                        96, 96, PixelFormats.Default);
                // The size comes from the wrap panel, which is what gets rendered, at 96
                // dpi, one pixel per device-independent unit.
                renderTarget.Render(WrapPanel_OverviewImageLarge);

                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(renderTarget));

                // OpenFile creates or overwrites the file the user chose, and the encoder writes
                // its single frame into that stream.
                using (var stream = dialog.OpenFile())
                {
                    encoder.Save(stream);
                    stream.Close();
                }

                ////// finish image creation
                renderTarget = null;

                MessageBox.Show(Application.Current.MainWindow, "Die Übersicht wurde als Bilddatei gespeichert.", "", MessageBoxButton.OK, MessageBoxImage.Information);
                // The large viewbox is only needed for rendering, so it is collapsed again after a
                // successful save.
                Viewbox_OverviewImageLarge.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                // Any exception from loading, layout, rendering or writing ends up here and is
                // passed to AddError with the method name.
                AddError("ButtonSaveOverviewImage_Click", ex.Message);
            }
        }

        /// <summary>
        /// Copies the picked colour to both the small and the large overview panels, so the
        /// exported PNG, which renders the large panel with its background, matches the on-screen
        /// preview.
        /// </summary>
        private void ColorPicker_OverviewImage_SelectedColorChanged(object senderW, RoutedPropertyChangedEventArgs<System.Windows.Media.Color?> e)
        {
            try
            {
                // ignore event user input
                if (!m_bInitReady || !m_bProjectLoaded || m_bUpdateControlsRunning || m_bUploadRunning) { return; }

                if (WrapPanel_OverviewImage == null || ColorPicker_OverviewImage == null)
                    return;

                // SelectedColor is nullable; when no colour is selected, reading Value throws, the
                // catch below logs it and both backgrounds stay as they were.
                WrapPanel_OverviewImage.Background = new SolidColorBrush(ColorPicker_OverviewImage.SelectedColor.Value);
                WrapPanel_OverviewImageLarge.Background = new SolidColorBrush(ColorPicker_OverviewImage.SelectedColor.Value);
            }
            catch (Exception ex)
            {
                AddError("ColorPicker_OverviewImage_SelectedColorChanged", ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds WrapPanel_Overview, holding interactive thumbnails and, for multi-page
        /// collages, drop targets, and WrapPanel_OverviewImage, holding small plain images for the
        /// PNG preview, from the thumbs folder. bSaveNew first saves the settings XML; the delete
        /// handler passes false because it has just rewritten that file itself. The save-image
        /// group box is shown only when at least one small image was added.
        /// </summary>
        private void UpdateOverview(bool bSaveNew = true)
        {
            try
            {
                // Page dragging is offered only for collages with more than one page. The year
                // combo is visible only for types 0, 3 and 4, yet its selected item is still read
                // below for every type; only types 10 and 1 replace that value.
                if (m_nProductType.Equals(10))
                {
                    // collage
                    TextOverViewDragPage.Visibility = m_nNrOfPages > 1 ? Visibility.Visible : Visibility.Collapsed;
                    ComboYearOverview.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TextOverViewDragPage.Visibility = Visibility.Collapsed;
                    ComboYearOverview.Visibility = m_nProductType.Equals(0) || m_nProductType.Equals(3) || m_nProductType.Equals(4) ? Visibility.Visible : Visibility.Collapsed;
                }

                WrapPanel_Overview.Children.Clear();
                WrapPanel_OverviewImage.Children.Clear();

                if (bSaveNew)
                {
                    SaveSettings2XML(m_strProjectName, false);
                }

                // default year for thumbs
                int nYearInt = Convert.ToInt32(((ComboBoxItem)ComboYearOverview.SelectedItem).Content.ToString());
                // collage = 2016
                if (m_nProductType.Equals(10))
                {
                    // Collage and type 1 thumbnails are read under a fixed year, so the combo
                    // value is replaced: collage page 3 is read from
                    // "<project>/thumbs/2016_03.jpg".
                    nYearInt = 2016;
                }
                else if (m_nProductType.Equals(1))
                {
                    nYearInt = 2014;
                }

                // These are the small thumbnails, not the large_thumbs used for the PNG export;
                // the naming rule is the same.
                string path = m_strProjectName + "/thumbs";
                string strFilenameBase = path + "/" + nYearInt.ToString() + "_";

                using (var storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // check dir exist
                    if (storage.DirectoryExists(path) == false)
                        return;

                    ////// fill wrap panel
                    int nNrOfDates = 12, nNrFirst = 0, nColOrgPos;
                    bool bHasWrapPanel;
                    // Same range rule as the export: the loop is inclusive, so the default reads
                    // 00 to 12 and a 5-page collage reads 01 to 05.
                    switch (m_nProductType)
                    {
                        case 3:
                            // double page year planner
                            nNrOfDates = 24;
                            break;
                        case 4:
                            // calendar by week
                            nNrOfDates = m_nNumberOfWeeks;
                            break;
                        case 10:
                            // collage of images
                            nNrOfDates = m_nNrOfPages;
                            nNrFirst = 1;
                            break;
                        case 20:
                            nNrOfDates = 19; // December + Jan - Aug from next year
                            break;
                        default:
                            nNrOfDates = 12;
                            break;
                    }

                    // Drop target numbers start at 1 and count up by one per row, which matches
                    // the collage page numbers because collage rows start at j = 1.
                    nColOrgPos = 1;
                    bHasWrapPanel = m_nProductType.Equals(10) && m_nNrOfPages > 1;
                    WrapPanel_Overview.AllowDrop = bHasWrapPanel;

                    for (int j = nNrFirst; j <= nNrOfDates; j++)
                    {
                        StackPanel sp = new StackPanel();
                        sp.Orientation = Orientation.Horizontal;

                        // Each row starts with a drop target in front of its thumbnail, and one
                        // more target follows the last row. For 3 pages the rows carry targets 1,
                        // 2 and 3 and the trailing one carries 4, so dropping on target n means
                        // placing the page before page n.
                        if (bHasWrapPanel)
                        {
                            MyDropTarget theDropTarget = new MyDropTarget();
                            theDropTarget.m_nDestPage = nColOrgPos;
                            theDropTarget.Drop += theDropTarget_Drop;
                            sp.Children.Add(theDropTarget);
                            nColOrgPos++;
                        }

                        string strNr = j.ToString();
                        if (j < 10)
                            strNr = "0" + strNr;
                        string strFilename = strFilenameBase + strNr + ".jpg";

                        if (storage.FileExists(strFilename))
                        {
                            using (IsolatedStorageFileStream LoadClass = storage.OpenFile(strFilename, FileMode.Open, FileAccess.Read))
                            {
                                BitmapImage anImage = new BitmapImage();
                                anImage.BeginInit();
                                anImage.CacheOption = BitmapCacheOption.OnLoad;
                                anImage.StreamSource = LoadClass;
                                anImage.EndInit();

                                MyOverviewImage curImage = new MyOverviewImage();
                                // The thumbnail keeps its year, number and product type; the
                                // delete, double-click and drag handlers read m_nYear and m_nMonth
                                // back from it.
                                curImage.SetImageSource(anImage, nYearInt, j, m_nProductType);
                                curImage.ChangeSize(Slider_Overview.Value);
                                curImage.MouseDoubleClick += theOverviewThumb_MouseDoubleClick;
                                // Only thumbnails that have an image file get the delete handler;
                                // the placeholders built below do not.
                                curImage.MyEventDeletePage += theOverviewThumb_MyEventDeletePage;

                                // Without drop targets a thumbnail has a margin of 4 all round;
                                // with them the left and right margins are 0 so the target and the
                                // thumbnail sit directly side by side.
                                if (!bHasWrapPanel)
                                {
                                    curImage.Margin = new Thickness(4);
                                }
                                else
                                {
                                    curImage.Margin = new Thickness(0, 4, 0, 4);
                                }

                                sp.Children.Add(curImage);

                                // Number 00 gets a thumbnail in the overview but, as in the
                                // export, no small image.
                                if (j > 0)
                                {
                                    Image imgSmallThumb = new Image();
                                    imgSmallThumb.Width = 200;
                                    imgSmallThumb.Margin = new Thickness(5);
                                    imgSmallThumb.Source = anImage;

                                    WrapPanel_OverviewImage.Children.Add(imgSmallThumb);

                                    imgSmallThumb = null;
                                }

                                anImage = null;
                            }
                        }
                        else
                        {
                            // A missing file still gets a placeholder row, which can be
                            // double-clicked to open that date or page in the editor.
                            MyOverviewImage curImage = new MyOverviewImage();
                            curImage.SetImageSourceNull(nYearInt, j, m_nProductType);
                            curImage.ChangeSize(Slider_Overview.Value);
                            curImage.MouseDoubleClick += theOverviewThumb_MouseDoubleClick;

                            if (!bHasWrapPanel)
                            {
                                curImage.Margin = new Thickness(4);
                            }
                            else
                            {
                                curImage.Margin = new Thickness(0, 4, 0, 4);
                            }

                            sp.Children.Add(curImage);
                        }

                        WrapPanel_Overview.Children.Add(sp);
                    }

                    // The trailing target carries the number after the last row, so a page can be
                    // moved to the end.
                    if (bHasWrapPanel)
                    {
                        MyDropTarget theDropTarget = new MyDropTarget();
                        theDropTarget.m_nDestPage = nColOrgPos;
                        theDropTarget.Drop += theDropTarget_Drop;
                        WrapPanel_Overview.Children.Add(theDropTarget);
                        nColOrgPos++;
                    }

                    ////// END fill wrap panel

                }
                ////// END end of storage

                GroupBoxSaveOverviewImage.Visibility = WrapPanel_OverviewImage.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                AddError("UpdateOverview", ex.Message);
            }
        }

        /// <summary>
        /// Deletes one page or date: removes its block from CalendarSettings.xml, deletes its
        /// thumbnail and its images, then rebuilds the overview without resaving settings. The
        /// settings file is filtered into CalendarSettingsTemp.xml and then copied over the
        /// original, so the original is only replaced after the whole filtered copy has been
        /// written and closed.
        /// </summary>
        private void theOverviewThumb_MyEventDeletePage(object sender, MyOverviewImage.MyEventArgs e)
        {
            try
            {
                // The editor tab is disabled here; the double-click handler enables it again when
                // a page is opened.
                TabEditor.IsEnabled = false;

                MyOverviewImage currentThumb = (MyOverviewImage)sender;
                int nYear = currentThumb.m_nYear;
                int nMonth = currentThumb.m_nMonth;

                ////// CalendarSettings.xml
                string strFilenameOrig = m_strProjectName + "/CalendarSettings.xml";
                string strFileTemp = m_strProjectName + "/CalendarSettingsTemp.xml";
                bool bSaveLine = true;
                // The closing angle bracket is part of each tag, so the block for month 1,
                // "<page_2020_1>", does not match "<page_2020_10>" or "<page_2020_11>".
                string strTag1 = "<page_" + nYear.ToString() + "_" + nMonth.ToString() + ">";
                string strTag2 = "</page_" + nYear.ToString() + "_" + nMonth.ToString() + ">";
                string currentLine = "";

                using (var storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (var writeStream = storage.CreateFile(strFileTemp))
                    {
                        using (var settingsStream = storage.OpenFile(strFilenameOrig, FileMode.Open, FileAccess.Read))
                        {

                            // Write to datafile, line by line.
                            using (var writeFile = new StreamWriter(writeStream))
                            using (var settingsFile = new StreamReader(settingsStream))
                            {
                                // Lines from the opening tag up to and including the closing tag
                                // are left out of the copy. The opening tag is tested first, so a
                                // closing tag standing on the same line as the opening one does
                                // not end the skipped block.
                                while ((currentLine = settingsFile.ReadLine()) != null)
                                {
                                    ////// delete from settings file
                                    if (currentLine.Contains(strTag1))
                                        bSaveLine = false;
                                    else if (currentLine.Contains(strTag2))
                                    {
                                        bSaveLine = true;
                                        // do not save line with tag "</page_....>" too
                                        continue;
                                    }

                                    if (bSaveLine)
                                        writeFile.WriteLine(currentLine);
                                }
                                settingsFile.Close();
                            }

                            settingsStream.Close();
                        }

                        writeStream.Close();
                    }

                    InfoPanel_Text.Text = "Ändere Einstellungen...";
                    DoEvents();

                    try
                    {
                        if (storage.FileExists(strFileTemp))
                        {
                            // Overwrite is true so the original is replaced. A failure here is
                            // shown in a message box, and the thumbnail and image deletion below
                            // still run.
                            storage.CopyFile(strFileTemp, strFilenameOrig, true);
                        }
                    }
                    catch (Exception eFile)
                    {
                        MessageBox.Show(Application.Current.MainWindow, "Fehler bei theOverviewThumb_MyEventDeletePage:\n" + eFile.Message + "\n\nstorage.CopyFile(strFileTemp, strFileOrig, true).");
                    }

                    // Pads the number to two digits, so month 3 deletes "2020_03.jpg" from the
                    // thumbs folder while the settings tag and the image mask use "3".
                    string month = nMonth.ToString();
                    if (nMonth < 10)
                        month = "0" + month;
                    // The thumb name uses the thumb's own year and a two-digit month, e.g.
                    // "2020_03.jpg", while the settings tag and the image mask use the
                    // unpadded month.
                    string strFilename = nYear.ToString() + "_" + month + ".jpg";

                    ////// delete thumb from thumbs dir
                    if (storage.FileExists(m_strProjectName + "/thumbs/" + strFilename))
                    {
                        storage.DeleteFile(m_strProjectName + "/thumbs/" + strFilename);
                    }

                    string strDirPath = m_strProjectName + "/images";
                    // The underscore after the number keeps the mask exact: for month 3 it matches
                    // names starting "image_2020_3_" but not "image_2020_31_".
                    string strFilenameMask = "/image_" + nYear.ToString() + "_" + nMonth.ToString() + "_*";

                    //delete corresponding images
                    if (storage.DirectoryExists(strDirPath))
                    {
                        // GetFileNames returns bare names, so the folder path is put back in front
                        // of each one before deleting.
                        var namefiles = storage.GetFileNames(strDirPath + strFilenameMask);
                        foreach (string filename in namefiles)
                        {
                            storage.DeleteFile(strDirPath + "/" + filename);
                        }
                    }

                    // false skips SaveSettings2XML, so the settings file rewritten above is what
                    // the rebuilt overview is based on.
                    UpdateOverview(false);
                }
                ////// END end of storage

            }
            catch (Exception ex)
            {
                AddError("theOverviewThumb_MyEventDeletePage", ex.Message);
            }
        }

        /// <summary>
        /// A new year reloads the thumbnails for that year and saves the settings first; selection
        /// changes while no project is loaded are ignored.
        /// </summary>
        private void ComboYearOverview_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bProjectLoaded)
                return;

            UpdateOverview(true);
        }
           
        /// <summary>
        /// Handles a drop on a collage drop target: the dragged page number arrives as text, and
        /// the target's m_nDestPage is the slot the page should be placed in front of.
        /// </summary>
        private void theDropTarget_Drop(object sender, DragEventArgs e)
        {
            // ignore event user input
            if (!m_bInitReady || !m_bProjectLoaded || m_bUpdateControlsRunning || m_bUploadRunning) { return; }

            MyDropTarget currentThumb = (MyDropTarget)sender;

            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                string strText = (e.Data.GetData(DataFormats.Text) as string);

                int nOrgPos;
                // Text that is not a whole number, for example from a drag started outside this
                // window, is ignored.
                if (!int.TryParse(strText, out nOrgPos)) { return; }
                int nDestPos = currentThumb.m_nDestPage;

                // target position is different from source postion?
                bool bAsk = false;
                // Dropping page n on target n or n + 1 would leave it where it is, so no question
                // is asked. For page 2, targets 2 and 3 do nothing, target 1 moves it to 1, and
                // target 4 moves it to 3.
                if (nDestPos < nOrgPos)
                    bAsk = true;
                else if (nDestPos > (nOrgPos + 1))
                    bAsk = true;

                if (bAsk)
                {
                    if (MessageBox.Show(Application.Current.MainWindow, "Seite " + strText + " an diese Position verschieben?", "Seite verschieben", MessageBoxButton.YesNo).Equals(MessageBoxResult.Yes))
                    {
                        ////// change positions
                        if (nDestPos < nOrgPos)
                        {
                            CollageChangePageNumber(nOrgPos, nDestPos);
                        }
                        else
                        {
                            // when target has higher position then source: the new page number is one less than the drop position
                            CollageChangePageNumber(nOrgPos, nDestPos - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the double-clicked thumbnail's date or page in the editor. m_bHandleDateSelection
        /// is false while the page, day, month and year combos are changed, and true again just
        /// before the one explicit load call.
        /// </summary>
        private void theOverviewThumb_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // ignore event user input
                if (!m_bInitReady || !m_bProjectLoaded || m_bUpdateControlsRunning || m_bUploadRunning) { return; }

                // The overview is dimmed while the page loads and set back to full opacity at the
                // end of both the collage and the date path.
                ScrollViewerTabOverview.Opacity = 0.1;

                MyOverviewImage currentThumb = (MyOverviewImage)sender;
                m_bHandleDateSelection = false;

                // Marks the double-click as handled so it stops bubbling up the element tree.
                e.Handled = true;

                // Collage page numbers start at 1 and the combo index at 0, so page 3 selects
                // index 2, and GetPageCollage receives 3 again.
                if (m_nProductType.Equals(10))
                {
                    // collage
                    ComboPage.SelectedIndex = currentThumb.m_nMonth - 1;

                    ////// avoid updating more then one thumb!
                    m_bHandleDateSelection = true;
                    GetPageCollage(ComboPage.SelectedIndex + 1);
                    TabEditor.IsEnabled = true;
                    TabEditor.IsSelected = true;
                    ScrollViewerTabOverview.Opacity = 1.0;
                    return;
                }

                if (m_nProductType.Equals(20))
                {
                    // For type 20 the thumbnail number is used directly as the day combo index, so
                    // number 00 selects the first entry.
                    ComboDay.SelectedIndex = currentThumb.m_nMonth;
                }
                else
                {
                    // The month index equals the thumbnail number, 00 through 12, and the year
                    // index is copied from the overview combo, so both year combos must list the
                    // same years in the same order.
                    ComboMonth.SelectedIndex = currentThumb.m_nMonth;
                    ComboYear.SelectedIndex = ComboYearOverview.SelectedIndex;
                }

                TabEditor.IsEnabled = true;
                TabEditor.IsSelected = true;

                ////// avoid updating more then one thumb!
                m_bHandleDateSelection = true;
                Date_SelectionChanged(true);
                
                ScrollViewerTabOverview.Opacity = 1.0;
            }
            catch (Exception ex)
            {
                AddError("theOverviewThumb_MouseDoubleClick", ex.Message);
            }
        }

        ////// thumb draggable
        private void WrapPanel_Overview_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Any mouse move with the left button down over a thumbnail starts a drag, even when
            // the panel has no drop targets; DoDragDrop blocks until the drag ends.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // OriginalSource can be an inner element of the thumbnail, so the visual tree is
                // walked upward to the MyOverviewImage that contains it.
                MyOverviewImage thumb = FindAnchestor<MyOverviewImage>((DependencyObject)e.OriginalSource);
                if (thumb != null)
                {
                    // The thumbnail's m_nMonth is the collage page number here, since collage rows
                    // are built from j = 1 upward.
                    string nNumber = thumb.m_nMonth.ToString();

                    // The page number travels as text; theDropTarget_Drop parses it back with
                    // int.TryParse.
                    DataObject data = new DataObject(DataFormats.Text, nNumber);
                    DragDrop.DoDragDrop(thumb, data, DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// Returns current itself when it is a T, otherwise the nearest visual ancestor of type T,
        /// or null once the root is passed without finding one.
        /// </summary>
        private static T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }
        
        ////// resize thumb images
        private void Slider_Overview_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Resizes thumbnails and drop targets on both levels the overview uses: the
                // trailing drop target sits directly in the wrap panel, and each row is a
                // StackPanel holding a target and a thumbnail. The type test is exact, so derived
                // types would be skipped.
                foreach (UIElement uiElem in WrapPanel_Overview.Children)
                {
                    if (uiElem.GetType().Equals(typeof(MyOverviewImage)))
                    {
                        ((MyOverviewImage)uiElem).ChangeSize(e.NewValue);
                    }
                    else
                    {
                        if (uiElem.GetType().Equals(typeof(MyDropTarget)))
                        {
                            ((MyDropTarget)uiElem).ChangeSize(e.NewValue);
                        }
                        else
                        {
                            if (uiElem.GetType().Equals(typeof(StackPanel)))
                            {
                                StackPanel sp = (StackPanel)uiElem;

                                foreach (UIElement uiElem2 in sp.Children)
                                {
                                    if (uiElem2.GetType().Equals(typeof(MyOverviewImage)))
                                    {
                                        ((MyOverviewImage)uiElem2).ChangeSize(e.NewValue);
                                    }
                                    else
                                    {
                                        if (uiElem2.GetType().Equals(typeof(MyDropTarget)))
                                        {
                                            ((MyDropTarget)uiElem2).ChangeSize(e.NewValue);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("Slider_Overview_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Invoke at Background priority waits until the dispatcher has processed queued work of
        /// higher priority, which includes input, layout and rendering, and then runs an empty
        /// delegate. Callers use it to let text, cursor and tab changes reach the screen before a
        /// long step.
        /// </summary>
        private void DoEvents(bool bWait = true)
        {
            // do actions in dispatcher queue with this priority or higher
            // DispatcherPriority.Background = 4

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
        }

        /// <summary>
        /// Undoes the busy state set by ExportProjekt; a null Cursor lets the window fall back to
        /// its default cursor.
        /// </summary>
        private void EndBusyInfo()
        {
            this.Cursor = null;

            MainTabControl.Opacity = 1.0;
            InfoPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Saves the auto-backup flag at once, shows the folder row only while the box is checked,
        /// and recolours the folder controls.
        /// </summary>
        private void CheckExportProjektAuto_Click(object sender, RoutedEventArgs e)
        {
            bool bChecked = (bool)CheckExportProjektAuto.IsChecked;

            PanelExportProjektAutoFolder.Visibility = bChecked == false ? Visibility.Collapsed : Visibility.Visible;

            Properties.Settings.Default.AutoExport = bChecked;
            Properties.Settings.Default.Save();

            CheckProjektAutoFolder();
        }

        /// <summary>
        /// Starts the folder browser in the saved folder when it still exists. On OK the folder
        /// goes into both the text box and the settings; CheckProjektAutoFolder runs whether or not
        /// a folder was picked, so a cancelled dialog still refreshes the colours.
        /// </summary>
        private void ButtonExportProjektAutoFolder_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderDialog.Description = "Verzeichnis für Sicherungskopien:";
            if (System.IO.Directory.Exists(Designer.Properties.Settings.Default.AutoExportFolder))
                folderDialog.SelectedPath = Designer.Properties.Settings.Default.AutoExportFolder;
            System.Windows.Forms.DialogResult result = folderDialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string strFolder = folderDialog.SelectedPath;

                Properties.Settings.Default.AutoExportFolder = TextExportProjektAutoFolder.Text = strFolder;
                Properties.Settings.Default.Save();
            }

            CheckProjektAutoFolder();
        }

        /// <summary>
        /// A folder counts as valid when the text box holds more than one character and names an
        /// existing directory; button and text box turn light green when valid and light pink
        /// otherwise. The text box, not the saved setting, is tested.
        /// </summary>
        private bool CheckProjektAutoFolder()
        {
            bool res = false;

            string strFolder = TextExportProjektAutoFolder.Text;

            if (strFolder.Length > 1 && Directory.Exists(strFolder))
            {
                res = true;
            }

            ButtonExportProjektAutoFolder.Foreground = TextExportProjektAutoFolder.Foreground = res == true ? new SolidColorBrush(Colors.LightGreen) : new SolidColorBrush(Colors.LightPink);

            return (res);
        }

        /// <summary>
        /// Uses the same validity rule as CheckProjektAutoFolder, but switches the start view
        /// instead of colours: with no valid folder only the folder prompt is shown, and the
        /// new-project and open-project boxes stay hidden until one is chosen.
        /// </summary>
        private void CheckProjektAutoFolderOnStartup()
        {
            string strFolder = TextExportProjektAutoFolder.Text;

            bool bEnabled = false;

            if (strFolder.Length > 1 && Directory.Exists(strFolder))
            {
                bEnabled = true;
            }

            ExportProjektAutoFolder.Visibility = bEnabled == true ? Visibility.Collapsed : Visibility.Visible;

            BoxNewProjects.Visibility = BoxOpenProject.Visibility = bEnabled == true ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Choosing a folder from the startup prompt also turns auto-backup on and shows its folder
        /// row; CheckProjektAutoFolderOnStartup then decides from the text box whether the project
        /// boxes appear.
        /// </summary>
        private void ButtonExportProjektAutoFolder_AfterStart_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderDialog.Description = "Verzeichnis für Sicherungskopien:";
            if (System.IO.Directory.Exists(Designer.Properties.Settings.Default.AutoExportFolder))
                folderDialog.SelectedPath = Designer.Properties.Settings.Default.AutoExportFolder;
            System.Windows.Forms.DialogResult result = folderDialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string strFolder = folderDialog.SelectedPath;

                PanelExportProjektAutoFolder.Visibility = Visibility.Visible;
                CheckExportProjektAuto.IsChecked = true;
                // The single Save below stores both AutoExport and the folder.
                Properties.Settings.Default.AutoExport = true;

                Properties.Settings.Default.AutoExportFolder = TextExportProjektAutoFolder.Text = strFolder;
                Properties.Settings.Default.Save();
            }

            CheckProjektAutoFolderOnStartup();
        }

        /// <summary>
        /// Writes images/, thumbs/ and the project's xml files at the root into a zip on the given
        /// stream; disposing the ZipOutputStream also closes that stream by default, and errors are
        /// logged and rethrown, so the caller does not report a broken archive as a backup made.
        /// </summary>
        private void ExportProjekt(System.IO.Stream theFileSteam)
        {
            try
            {
                // Sets the busy state of wait cursor, dimmed tabs and info text; EndBusyInfo
                // undoes all three on both the success and the error path.
                this.Cursor = System.Windows.Input.Cursors.Wait;
                MainTabControl.Opacity = 0.5;

                InfoPanel.Visibility = Visibility.Visible;
                InfoPanel_Text.Text = "Erstelle Sicherungskopie...";
                DoEvents();

                //create zip
                using (var storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    ////// create zip
                    using (var stream = new ZipOutputStream(theFileSteam))
                    {
                        string strDirPath;

                        ////// add images of project
                        strDirPath = m_strProjectName + "/images";
                        if (storage.DirectoryExists(strDirPath))
                        {
                            // GetFileNames returns bare names, so each file is reopened by folder
                            // plus name and stored under "images/" plus that name in the zip.
                            var namefiles = storage.GetFileNames(strDirPath + "\\*.*");
                            foreach (string filename in namefiles)
                            {
                                // Only image files update the progress text, with one DoEvents per
                                // file; thumbnails and xml files are copied without it.
                                InfoPanel_Text.Text = "Erstelle Sicherungskopie - kopiere Bild " + filename;
                                DoEvents();

                                using (var fileStream = storage.OpenFile(strDirPath + "//" + filename, FileMode.Open, FileAccess.Read))
                                {
                                    // Each file is read whole into memory, and its length is set
                                    // on the entry before PutNextEntry so the entry carries its
                                    // size.
                                    byte[] bytes = new byte[fileStream.Length];
                                    fileStream.Read(bytes, 0, bytes.Length);
                                    // create an entry for each file
                                    ZipEntry entry = new ZipEntry("images/" + filename);
                                    entry.DateTime = DateTime.Now;
                                    entry.Size = bytes.Length;
                                    stream.PutNextEntry(entry);
                                    // the "using" will close the stream even if an exception occurs
                                    stream.Write(bytes, 0, bytes.Length);
                                }
                            }
                        }

                        ////// add thumbs
                        strDirPath = m_strProjectName + "/thumbs";
                        if (storage.DirectoryExists(strDirPath))
                        {
                            var namefiles = storage.GetFileNames(strDirPath + "\\*.*");
                            foreach (string filename in namefiles)
                            {
                                using (var fileStream = storage.OpenFile(strDirPath + "//" + filename, FileMode.Open, FileAccess.Read))
                                {
                                    byte[] bytes = new byte[fileStream.Length];
                                    fileStream.Read(bytes, 0, bytes.Length);
                                    // create an entry for each file
                                    ZipEntry entry = new ZipEntry("thumbs/" + filename);
                                    entry.DateTime = DateTime.Now;
                                    entry.Size = bytes.Length;
                                    stream.PutNextEntry(entry);
                                    // the "using" will close the stream even if an exception occurs
                                    stream.Write(bytes, 0, bytes.Length);
                                }
                            }
                        }

                        ////// add config files
                        strDirPath = m_strProjectName;
                        if (storage.DirectoryExists(strDirPath))
                        {
                            // Only xml files directly in the project folder are added, and at the
                            // zip root, which is where the import check looks for
                            // CalendarSettings.xml.
                            var namefiles = storage.GetFileNames(strDirPath + "\\*.xml");
                            foreach (string filename in namefiles)
                            {
                                using (var fileStream = storage.OpenFile(strDirPath + "//" + filename, FileMode.Open, FileAccess.Read))
                                {
                                    byte[] bytes = new byte[fileStream.Length];
                                    fileStream.Read(bytes, 0, bytes.Length);
                                    // create an entry for each file
                                    ZipEntry entry = new ZipEntry(filename);
                                    entry.DateTime = DateTime.Now;
                                    entry.Size = bytes.Length;
                                    stream.PutNextEntry(entry);
                                    // the "using" will close the stream even if an exception occurs
                                    stream.Write(bytes, 0, bytes.Length);
                                }
                            }
                        }

                        // Finish writes the zip's central directory; the archive is only complete
                        // after this call.
                        stream.Finish();

                        EndBusyInfo();
                    }
                    /////// ENDOF end of stream
                }
                ////// END end of storage
            }
            catch (Exception ex)
            {
                EndBusyInfo();
                AddError("ExportProjekt", ex.Message);
                // After rethrowing, the caller's catch runs instead of its success message, so
                // ManuExportFolder is not updated for a failed backup.
                throw;
            }
        }

        /// <summary>
        /// Asks for a .dew file, starting in the folder of the last manual backup if it still
        /// exists, and hands the opened file stream to ExportProjekt, whose zip stream closes it.
        /// </summary>
        private void ButtonExportProjekt_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ////// init dialog (save file)
                string filter = "Designer Archiv [Windows] (*.dew)|*.dew";

                var dialog = new SaveFileDialog();
                dialog.Filter = filter;
                if (Directory.Exists(Properties.Settings.Default.ManuExportFolder))
                    dialog.InitialDirectory = Properties.Settings.Default.ManuExportFolder;

                if (dialog.ShowDialog().Value)
                {
                    ExportProjekt(dialog.OpenFile());
                    MessageBox.Show(Application.Current.MainWindow, "Sicherungskopie erstellt.", "", MessageBoxButton.OK, MessageBoxImage.Information);

                    // The folder is remembered only after ExportProjekt returned without an
                    // exception.
                    FileInfo fi = new FileInfo(dialog.FileName);
                    Properties.Settings.Default.ManuExportFolder = fi.DirectoryName;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                EndBusyInfo();
                AddError("ButtonExportProjekt_Click", ex.Message);
            }
        }

        /// <summary>
        /// Checks that the chosen archive holds CalendarSettings.xml at its root before asking for
        /// a project name. The comparison is exact and case-sensitive, so that file inside a
        /// subfolder or with other letter case fails the check.
        /// </summary>
        private void ButtonImportProjekt_Click(object sender, RoutedEventArgs e)
        {
            ////// init dialog (open file)
            m_OpenFileDialog.Multiselect = false;
            m_OpenFileDialog.Filter = "Designer Archiv [Windows] (*.dew)|*.dew";
            if (Directory.Exists(Properties.Settings.Default.ManuExportFolder))
                m_OpenFileDialog.InitialDirectory = Properties.Settings.Default.ManuExportFolder;

            if (m_OpenFileDialog.ShowDialog().Value)
            {
                ////// verify zip
                bool bGoodZip = false;
                ZipEntry theEntry;
                // Reads entries in order until the settings file is found or the archive ends; the
                // stream is disposed before the name window opens.
                using (ZipInputStream verifyZipStream = new ZipInputStream(m_OpenFileDialog.OpenFile()))
                {
                    var defaultFile = "CalendarSettings.xml";
                    while ((theEntry = verifyZipStream.GetNextEntry()) != null)
                    {
                        if (theEntry.Name.Equals(defaultFile))
                        {
                            bGoodZip = true;
                            break;
                        }
                    }
                }

                if (!bGoodZip)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Kein gültiges Archiv!", "", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                ////// get project name from user
                EnterTextWindow dlg = new EnterTextWindow();
                dlg.Closed += dlg_Closed02;
                // ShowDialog blocks until the name window closes, and dlg_Closed02 runs from its
                // Closed event.
                dlg.ShowDialog();
            }
        }
    }
}
