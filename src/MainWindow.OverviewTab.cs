/*
 * Drives the main window's overview tab and the project backup export and import. UpdateOverview
 * reads each page's JPEG thumbnail from the project's "thumbs" folder in isolated storage. It
 * fills an interactive thumbnail grid and a plain image panel, while the save button renders a
 * larger panel built from "large_thumbs" to PNG. In collage mode, numbered drop targets between
 * thumbnails let a page be dragged, carrying its page number as text, to a new position. Deleting
 * a page rewrites CalendarSettings.xml and removes its thumbnail and images before the grid is
 * rebuilt. ExportProjekt zips images, thumbnails and the project's XML files into a .dew archive,
 * and import accepts an archive only if it holds CalendarSettings.xml at its root.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Designer.Properties;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;
using ZipEntry = ICSharpCode.SharpZipLib.Zip.ZipEntry;
using ZipOutputStream = ICSharpCode.SharpZipLib.Zip.ZipOutputStream;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Overview tab

        /// <summary>
        /// Builds a large overview from the large_thumbs images of year m_nYear and writes it as a
        /// PNG. The editor tab is selected and SaveAllThumbnailImages(true) is called first, with
        /// DoEvents letting pending UI work run. The overview tab is selected again afterwards so
        /// the shown Viewbox gets laid out before rendering.
        /// </summary>
        private void ButtonSaveOverviewImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TabEditor.IsSelected = true;

                DoEvents();
                SaveAllThumbnailImages(true);
                
                // The Viewbox has to be visible for the panel to get a layout size; it is
                // collapsed again once the PNG is written or the dialog is cancelled.
                Viewbox_OverviewImageLarge.Visibility = Visibility.Visible;
                WrapPanel_OverviewImageLarge.Children.Clear();

                // Example: project folder P and year Y give the prefix P/large_thumbs/Y_, so index
                // 3 is read from P/large_thumbs/Y_03.jpg.
                string folder = m_strProjectName + "/large_thumbs";
                string prefix = folder + "/" + m_nYear.ToString() + "_";

                using (var storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!storage.DirectoryExists(folder)) return;

                    // nStart is the last index read, inclusive, and nOfs the first. Type 3 reads 0
                    // to 24, type 4 reads 0 to m_nNumberOfWeeks, type 10 reads 1 to m_nNrOfPages,
                    // type 20 reads 0 to 19, and every other type reads 0 to 12.
                    var nStart = 12;
                    var nOfs = 0;

                    switch (m_nProductType)
                    {
                        case 3:
                            nStart = 24;
                            break;
                        case 4:
                            nStart = m_nNumberOfWeeks;
                            break;
                        case 10:
                            nStart = m_nNrOfPages;
                            nOfs = 1;
                            break;
                        case 20:
                            nStart = 19;
                            break;
                        default:
                            nStart = 12;
                            break;
                    }

                    // Indexes without a file are skipped, so the panel holds only the images that
                    // exist.
                    for (var i = nOfs; i <= nStart; i++)
                    {
                        StackPanel stackPanel = new StackPanel();
                        stackPanel.Orientation = Orientation.Horizontal;

                        var value = i.ToString();

                        // Indexes below 10 are padded to two digits to match the file names, e.g.
                        // 7 becomes 07; 10 and above are used as they are.
                        if (i < 10) value = "0" + value;

                        var filename = prefix + value + ".jpg";

                        if (storage.FileExists(filename))
                        {
                            using (var stream = storage.OpenFile(filename, FileMode.Open, FileAccess.Read))
                            {
                                var image = new BitmapImage();

                                image.BeginInit();
                                // OnLoad makes the bitmap decode the whole stream during EndInit,
                                // so it stays usable after the using block closes the file.
                                image.CacheOption = BitmapCacheOption.OnLoad;
                                image.StreamSource = stream;
                                image.EndInit();

                                var w = image.PixelWidth;
                                var h = image.PixelHeight;

                                // Index 0 is read but not placed in the panel; only indexes from 1
                                // up appear in the saved picture.
                                if (i > 0)
                                {
                                    var img = new System.Windows.Controls.Image();
                                    img.Width = 500;
                                    img.Margin = new Thickness(5);
                                    img.Source = image;

                                    WrapPanel_OverviewImageLarge.Children.Add(img);
                                    img = null;
                                }
                                image = null;
                            }
                        }
                    }
                }

                // Switching back to the overview tab and pumping the dispatcher before and after
                // UpdateLayout gives the WrapPanel its final ActualWidth and ActualHeight for the
                // render below.
                TabOverview.IsSelected = true;

                DoEvents();

                WrapPanel_OverviewImageLarge.UpdateLayout();
                Viewbox_OverviewImageLarge.UpdateLayout();

                DoEvents();

                var filter = "Bilddateien (*.png)|*.png";
                var ext = ".png";

                var filedialog = new SaveFileDialog();
                filedialog.Filter = filter;
                filedialog.DefaultExt = ext;

                // ShowDialog returns a nullable bool; false means the user cancelled, and the
                // large view is hidden without saving anything.
                if (!filedialog.ShowDialog().Value)
                {
                    Viewbox_OverviewImageLarge.Visibility = Visibility.Collapsed;
                    return;
                }

                // RenderTargetBitmap takes its size from the WrapPanel's ActualWidth and
                // ActualHeight, which are only non-zero after the Viewbox has been made visible
                // and laid out above. The WrapPanel is rendered at that size.
                var bitmap = new RenderTargetBitmap(Convert.ToInt32(WrapPanel_OverviewImageLarge.ActualWidth), Convert.ToInt32(WrapPanel_OverviewImageLarge.ActualHeight), 96, 96, PixelFormats.Default);
                bitmap.Render(WrapPanel_OverviewImageLarge);
                var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));

                // The stream from OpenFile writes to the file the user chose; the encoder puts the
                // single PNG frame into it.
                using (var stream = filedialog.OpenFile())
                {
                    encoder.Save(stream);
                    stream.Close();
                }
                bitmap = null;

                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Die Übersicht wurde als Bilddatei gespeichert.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                Viewbox_OverviewImageLarge.Visibility = Visibility.Collapsed;
            }
            catch (Exception exc)
            {
                // Any failure is logged through AddError with the method name instead of reaching
                // the caller.
                AddError("ButtonSaveOverviewImage_Click", exc.Message);
            }
        }

        /// <summary>
        /// Applies the picked colour to both image panels, so the small preview and the large
        /// rendered picture share one background. Nothing happens before initialisation, with no
        /// project loaded, or while control updates or an upload are running.
        /// </summary>
        private void ColorPicker_OverviewImage_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            try
            {
                if (!m_bInitReady) return;
                if (!m_bProjectLoaded) return;
                if (m_bUpdateControlsRunning) return;
                if (m_bUploadRunning) return;

                if (WrapPanel_OverviewImage == null) return;
                if (ColorPicker_OverviewImage == null) return;

                WrapPanel_OverviewImage.Background = (Brush)new SolidColorBrush(ColorPicker_OverviewImage.SelectedColor);
                WrapPanel_OverviewImageLarge.Background = (Brush)new SolidColorBrush(ColorPicker_OverviewImage.SelectedColor);
            }
            catch (Exception exc)
            {
                AddError("ColorPicker_OverviewImage_SelectedColorChanged", exc.Message);
            }
        }

        /// <summary>
        /// Rebuilds the overview grid and the small image panel for the year chosen in
        /// ComboYearOverview. With bSaveNew the settings are first written through
        /// SaveSettings2XML; the delete handler passes false because it has just rewritten the
        /// settings file itself.
        /// </summary>
        private void UpdateOverview(bool bSaveNew = true)
        {
            try
            {
                // The drag hint shows only for type 10 with more than one page, the same condition
                // that turns on collage mode below; the year combo shows only for types 0, 3 and
                // 4.
                TextOverViewDragPage.Visibility = (m_nProductType.Equals(10) && m_nNrOfPages > 1) ? Visibility.Visible : Visibility.Collapsed;
                ComboYearOverview.Visibility = ((m_nProductType.Equals(0)) || (m_nProductType.Equals(3)) || (m_nProductType.Equals(4))) ? Visibility.Visible : Visibility.Collapsed;

                WrapPanel_Overview.Children.Clear();
                WrapPanel_OverviewImage.Children.Clear();

                if (bSaveNew) SaveSettings2XML(m_strProjectName, false);

                // The year is parsed from the text of the selected ComboBoxItem; no selection or
                // non-numeric content throws, is logged by the catch below, and leaves both panels
                // empty because they were cleared above.
                var year = Convert.ToInt32(((ComboBoxItem)ComboYearOverview.SelectedItem).Content.ToString());

                //Desginer bild
                string folder = m_strProjectName + "/thumbs";
                string prefix = folder + "/" + year.ToString() + "_";

                using (var storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!storage.DirectoryExists(folder)) return;

                    // Same index ranges as in ButtonSaveOverviewImage_Click, so both views list
                    // the same indexes as long as the two switches match.
                    var nStart = 12;
                    var nOfs = 0;

                    switch (m_nProductType)
                    {
                        case 3:
                            nStart = 24;
                            break;
                        case 4:
                            nStart = m_nNumberOfWeeks;
                            break;
                        case 10:
                            nStart = m_nNrOfPages;
                            nOfs = 1;
                            break;
                        case 20:
                            nStart = 19;
                            break;
                        default:
                            nStart = 12;
                            break;
                    }
                                        
                    // theIndex numbers the drop targets from 1. Collage mode reads pages 1 to
                    // m_nNrOfPages, so each page is preceded by a target with its own number and a
                    // final target follows the last page; e.g. three pages get targets 1, 2, 3 and
                    // 4.
                    var theIndex = 1;
                    var bCollage = m_nProductType.Equals(10) && m_nNrOfPages > 1;
                    // Dropping on the grid is enabled only in collage mode, the only mode that
                    // creates drop targets.
                    WrapPanel_Overview.AllowDrop = bCollage;

                    for (var i = nOfs; i <= nStart; i++)
                    {
                        StackPanel stackPanel = new StackPanel();
                        stackPanel.Orientation = Orientation.Horizontal;
                                                
                        // Each index gets its own horizontal StackPanel, so in collage mode a drop
                        // target and the page it precedes stay side by side when the WrapPanel
                        // wraps.
                        if (bCollage)
                        {
                            //erster Drop-Target
                            var theDropTarget = new MyDropTarget();
                            theDropTarget.m_nDestPage = theIndex;
                            theDropTarget.Drop += theDropTarget_Drop;
                            stackPanel.Children.Add(theDropTarget);
                            theIndex++;
                        }

                        var value = i.ToString();

                        if (i < 10) value = "0" + value;

                        var filename = prefix + value + ".jpg";

                        if (storage.FileExists(filename))
                        {
                            using (var stream = storage.OpenFile(filename, FileMode.Open, FileAccess.Read))
                            {
                                var image = new BitmapImage();

                                image.BeginInit();
                                image.CacheOption = BitmapCacheOption.OnLoad;
                                image.StreamSource = stream;
                                image.EndInit();

                                // A found thumbnail gets the double-click handler that opens its
                                // page in the editor and the delete-page handler; its size follows
                                // the current slider value.
                                var imageControl = new MyOverviewImage();
                                imageControl.SetImageSource(image, year, i, m_nProductType);
                                imageControl.ChangeSize(Slider_Overview.Value);
                                imageControl.MouseDoubleClick += new MouseButtonEventHandler(theOverviewThumb_MouseDoubleClick);
                                imageControl.MyEventDeletePage += new EventHandler<MyOverviewImage.MyEventArgs>(theOverviewThumb_MyEventDeletePage);

                                // In collage mode the side margins are left out so the thumbnails
                                // sit against their drop targets.
                                if (!bCollage)
                                    imageControl.Margin = new Thickness(4);
                                else
                                    imageControl.Margin = new Thickness(0, 4, 0, 4);

                                stackPanel.Children.Add(imageControl);

                                //Fürs Bildelement
                                if (i > 0)
                                {
                                    // Only indexes from 1 up go into the image panel, at 200
                                    // pixels wide, sharing the decoded bitmap with the thumbnail.
                                    var img = new System.Windows.Controls.Image();
                                    img.Width = 200;
                                    img.Margin = new Thickness(5);
                                    img.Source = image;

                                    WrapPanel_OverviewImage.Children.Add(img);
                                    img = null;
                                }
                                image = null;
                            }
                        }
                        else
                        {
                            // A missing file still gets a placeholder thumbnail, so the grid keeps
                            // one slot per index and a double-click can open that page; no delete
                            // handler is attached to it.
                            MyOverviewImage theImage = new MyOverviewImage();
                            theImage.SetImageSourceNull(year, i, m_nProductType);
                            theImage.ChangeSize(Slider_Overview.Value);
                            theImage.MouseDoubleClick += theOverviewThumb_MouseDoubleClick;

                            if (!bCollage)
                                theImage.Margin = new Thickness(4);
                            else
                                theImage.Margin = new Thickness(0, 4, 0, 4);

                            stackPanel.Children.Add(theImage);
                        }

                        WrapPanel_Overview.Children.Add(stackPanel);

                    }

                    // The trailing target lets a page be moved behind the last page; it is added
                    // directly to the WrapPanel, not inside a StackPanel.
                    if (bCollage)
                    {
                        //zweiter Drop-Target
                        var theDropTarget = new MyDropTarget();
                        theDropTarget.m_nDestPage = theIndex;
                        theDropTarget.Drop += new DragEventHandler(theDropTarget_Drop);
                        WrapPanel_Overview.Children.Add(theDropTarget);
                        theIndex++;
                    }



                }

                // The save group is shown only when at least one image of index 1 or more was
                // found; the early return for a missing thumbs folder skips this line and leaves
                // the group as it was.
                GroupBoxSaveOverviewImage.Visibility = (WrapPanel_OverviewImage.Children.Count > 0) ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception exc)
            {
                AddError("UpdateOverview", exc.Message);
            }
        }

        /// <summary>
        /// Removes one page after its delete event. CalendarSettings.xml is copied line by line
        /// into a temporary file without that page's section, and the copy replaces the original.
        /// The page's thumbnail and image files are then deleted and the overview is rebuilt
        /// without saving settings again. The editor tab is disabled here and enabled again by the
        /// double-click handler.
        /// </summary>
        private void theOverviewThumb_MyEventDeletePage(object sender, MyOverviewImage.MyEventArgs e)
        {
            try
            {
                TabEditor.IsEnabled = false;

                MyOverviewImage theS = (MyOverviewImage)sender;
                var nYear = theS.m_nYear;
                var nMonth = theS.m_nMonth;

                var strFileOrig = m_strProjectName + "/CalendarSettings.xml";
                var strFileTemp = m_strProjectName + "/CalendarSettingsTemp.xml";

                bool bCopy = true;

                // Example: year Y and page 3 give the tags <page_Y_3> and </page_Y_3>; the number
                // is not zero-padded here.
                var strFindStart = "<page_" + nYear.ToString() + "_" + nMonth.ToString() + ">";
                var strFindEnd = "</page_" + nYear.ToString() + "_" + nMonth.ToString() + ">";

                var strLine = "";

                using (var storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (var stream2 = storage.CreateFile(strFileTemp))
                    {
                        using (var stream = storage.OpenFile(strFileOrig, FileMode.Open, FileAccess.Read))
                        {
                            using (var writer = new StreamWriter(stream2))
                            {
                                using (var reader = new StreamReader(stream))
                                {
                                    // Lines are matched by substring. The start-tag line sets
                                    // bCopy to false and is not written, and the lines after it
                                    // are dropped. The end-tag line restores copying and is
                                    // skipped by continue, so the whole section, including both
                                    // tags, is left out.
                                    while ((strLine = reader.ReadLine()) != null)
                                    {
                                        if (strLine.Contains(strFindStart))
                                        {
                                            bCopy = false;
                                        }
                                        else if (strLine.Contains(strFindEnd))
                                        {
                                            bCopy = true;
                                            continue;
                                        }
                                        if (bCopy) writer.WriteLine(strLine);
                                    }
                                    reader.Close();
                                }
                                writer.Flush();
                                writer.Close();
                            }

                            stream.Close();
                        }
                        stream2.Close();
                    }

                    InfoPanel_Text.Text = "Ändere Einstellungen...";

                    DoEvents();

                    // A failed copy is only reported in a message box; the thumbnail and image
                    // files are still deleted below and the overview rebuilt.
                    try
                    {
                        if (storage.FileExists(strFileTemp))
                            storage.CopyFile(strFileTemp, strFileOrig, true);
                    }
                    catch (Exception exc)
                    {
                        Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Fehler bei theOverviewThumb_MyEventDeletePage:\n" + exc.Message + "\n\nstorage.CopyFile(strFileTemp, strFileOrig, true).");
                    }

                    //Produktbild entfernen
                    var strTempMonth = nMonth.ToString();
                    // Thumbnail names pad the number to two digits, e.g. page 3 is Y_03.jpg,
                    // unlike the XML tags and image names.
                    if (nMonth < 10) strTempMonth = "0" + strTempMonth;

                    var strFileImage = nYear.ToString() + "_" + strTempMonth + ".jpg";

                    if (storage.FileExists(m_strProjectName + "/thumbs/" + strFileImage))
                        storage.DeleteFile(m_strProjectName + "/thumbs/" + strFileImage);

                    //Rahmenbild löschen
                    string imagefolder = m_strProjectName + "/images";
                    // The pattern keeps the underscore after the number, so for page 3 it matches
                    // image_Y_3_* but not image_Y_30_*.
                    string fileFilter = "/image_" + nYear.ToString() + "_" + nMonth.ToString() + "_*";

                    if (storage.DirectoryExists(imagefolder))
                    {

                        // GetFileNames returns bare file names, so the folder is prefixed again
                        // for each delete.
                        string[] files = storage.GetFileNames(imagefolder + fileFilter);

                        foreach (string file in files)
                        {
                            storage.DeleteFile(imagefolder + "/" + file);
                        }
                    }

                    UpdateOverview(false);
                }
            }
            catch (Exception exc)
            {
                AddError("theOverviewThumb_MyEventDeletePage", exc.Message);
            }
        }

        /// <summary>
        /// Changing the overview year saves the settings and rebuilds the grid, but only once a
        /// project is loaded.
        /// </summary>
        private void ComboYearOverview_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bProjectLoaded) UpdateOverview(true);
        }

        /// <summary>
        /// Moves a collage page when a thumbnail is dropped on a drop target. Target n sits
        /// directly before page n, so targets iSrc and iSrc + 1 both leave the page where it is and
        /// nothing happens. Example: with page 3 dragged, target 1 gives CollageChangePageNumber(3,
        /// 1). Target 6, before page 6, gives CollageChangePageNumber(3, 5), one less because the
        /// target numbers still count the moved page's own slot.
        /// </summary>
        private void theDropTarget_Drop(object sender, DragEventArgs e)
        {
            if (!m_bInitReady) return;
            if (!m_bProjectLoaded) return;
            if (m_bUpdateControlsRunning) return;
            if (m_bUploadRunning) return;

            MyDropTarget t = (MyDropTarget)sender;


            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                string strText = e.Data.GetData(DataFormats.Text) as string;

                // The drag data is the page number set in WrapPanel_Overview_PreviewMouseMove.
                // Non-numeric text, such as text dragged from another application, is ignored.
                int iSrc;
                if (!int.TryParse(strText, out iSrc)) return;
                var iDst = t.m_nDestPage;

                var bCollage = false;

                if (iDst < iSrc)
                    bCollage = true;
                else if (iDst > iSrc + 1)
                    bCollage = true;

                if (bCollage)
                {
                    // The move only happens after the user confirms; the question shows the
                    // dragged page number.
                    if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Seite " + strText + " an diese Position verschieben?", "Seite verschieben", MessageBoxButton.YesNo).Equals(MessageBoxResult.Yes))
                    {
                        if (iDst < iSrc)
                            CollageChangePageNumber(iSrc, iDst);
                        else
                            CollageChangePageNumber(iSrc, iDst - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the double-clicked thumbnail's page in the editor. For type 10, m_nMonth is a page
        /// number starting at 1, so it is reduced by one for ComboPage and the page is loaded
        /// through GetPageCollage. Type 20 selects the index in ComboDay. Every other type selects
        /// the month and copies the overview year index to ComboYear before
        /// Date_SelectionChanged(true) loads the page.
        /// </summary>
        private void theOverviewThumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!m_bInitReady) return;
                if (!m_bProjectLoaded) return;
                if (m_bUpdateControlsRunning) return;
                if (m_bUploadRunning) return;

                // The overview is dimmed while the page loads and set back to full opacity once
                // the editor is shown.
                ScrollViewerTabOverview.Opacity = 0.1;

                MyOverviewImage theS = (MyOverviewImage)sender;
                // Date handling is switched off while the combos are set and switched back on just
                // before the page is loaded.
                m_bHandleDateSelection = false;

                // Marking the event handled stops the double-click from travelling further up the
                // element tree.
                e.Handled = true;

                if (m_nProductType.Equals(10))
                {
                    ComboPage.SelectedIndex = theS.m_nMonth - 1;
                    m_bHandleDateSelection = true;

                    GetPageCollage(ComboPage.SelectedIndex + 1);

                    TabEditor.IsEnabled = true;
                    TabEditor.IsSelected = true;

                    ScrollViewerTabOverview.Opacity = 1;

                    return;
                }

                if (m_nProductType.Equals(20))
                    ComboDay.SelectedIndex = theS.m_nMonth;
                else
                {
                    ComboMonth.SelectedIndex = theS.m_nMonth;
                    ComboYear.SelectedIndex = ComboYearOverview.SelectedIndex;
                }

                TabEditor.IsEnabled = true;
                TabEditor.IsSelected = true;
                m_bHandleDateSelection = true;

                Date_SelectionChanged(true);
                ScrollViewerTabOverview.Opacity = 1;
            }
            catch (Exception exc)
            {
                AddError("theOverviewThumb_MouseDoubleClick", exc.Message);
            }
        }

        /// <summary>
        /// Starts a drag when the left button is held over a thumbnail. The thumbnail's m_nMonth is
        /// sent as text, which theDropTarget_Drop parses back as the source page. DoDragDrop blocks
        /// until the drop is finished.
        /// </summary>
        private void WrapPanel_Overview_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed) return;

            // The element under the mouse may be a child inside the thumbnail, so the visual tree
            // is walked upward to the MyOverviewImage that holds it.
            var dp = FindAnchestor<MyOverviewImage>((DependencyObject)e.OriginalSource);

            if (dp != null)
            {
                var data = dp.m_nMonth.ToString();
                DataObject dataObject = new DataObject(DataFormats.Text, data);

                DragDrop.DoDragDrop(dp, dataObject, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Returns the starting element or its nearest visual ancestor of type T, or null when the
        /// walk reaches the root without a match.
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
            } while (current != null);
            return null;
        }

        /// <summary>
        /// Resizes thumbnails and drop targets to the slider value. The grid holds StackPanels with
        /// a page and, in collage mode, its drop target, plus the trailing drop target directly, so
        /// both levels are checked. Types are compared exactly, so subclasses of these controls are
        /// not resized.
        /// </summary>
        private void Slider_Overview_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                foreach (var child in WrapPanel_Overview.Children)
                {
                    if (child.GetType().Equals(typeof(MyOverviewImage)))
                    {
                        ((MyOverviewImage)child).ChangeSize(e.NewValue);
                    }
                    else if (child.GetType().Equals(typeof(MyDropTarget)))
                    {
                        ((MyDropTarget)child).ChangeSize(e.NewValue);
                    }
                    else if (child.GetType().Equals(typeof(StackPanel)))
                    {
                        foreach (var c in ((StackPanel)child).Children)
                        {
                            if (c.GetType().Equals(typeof(MyOverviewImage)))
                            {
                                ((MyOverviewImage)c).ChangeSize(e.NewValue);
                            }
                            else if (c.GetType().Equals(typeof(MyDropTarget)))
                            {
                                ((MyDropTarget)c).ChangeSize(e.NewValue);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                AddError("Slider_Overview_ValueChanged", exc.Message);
            }
        }

        /// <summary>
        /// Invoking an empty action at Background priority blocks until queued work of higher
        /// priority, such as layout and rendering, has been processed, so status text and layout
        /// changes appear before the caller continues.
        /// </summary>
        private void DoEvents(bool bWait = true)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Background, new System.Action(() => { }));
        }
        #endregion Overview tab

        #region Main

        #region TimerTasks

        /// <summary>
        /// Undoes the busy display that ExportProjekt sets up: default cursor, full opacity and a
        /// hidden info panel.
        /// </summary>
        private void EndBusyInfo()
        {
            Cursor = null;
            MainTabControl.Opacity = 1;
            InfoPanel.Visibility = Visibility.Collapsed;
        }
        #endregion

        #endregion Main

        #region ExportSave

        /// <summary>
        /// Stores the auto-export checkbox state in the application settings, shows the folder
        /// panel only when checked, and recolours the folder display through
        /// CheckProjektAutoFolder.
        /// </summary>
        private void CheckExportProjektAuto_Click(object sender, RoutedEventArgs e)
        {
            var _checked = CheckExportProjektAuto.IsChecked.Value;
            PanelExportProjektAutoFolder.Visibility = _checked == true ? Visibility.Visible : Visibility.Collapsed;

            Designer.Properties.Settings.Default.AutoExport = _checked;
            Designer.Properties.Settings.Default.Save();

            CheckProjektAutoFolder();
        }

        /// <summary>
        /// Lets the user pick the backup folder. On OK the path is written to both the setting and
        /// the displayed text and saved; the display is checked again even after a cancel.
        /// </summary>
        private void ButtonExportProjektAutoFolder_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "Verzeichnis für Sicherungskopien:";

            //schon vorhandenen Ordner vorgeben, falls man den Pfad bereits angegeben hat.
            if (Directory.Exists(Designer.Properties.Settings.Default.AutoExportFolder))
                dialog.SelectedPath = Designer.Properties.Settings.Default.AutoExportFolder;

            var result = dialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                Designer.Properties.Settings.Default.AutoExportFolder = TextExportProjektAutoFolder.Text = dialog.SelectedPath;
                Designer.Properties.Settings.Default.Save();
            }
            CheckProjektAutoFolder();
        }

        /// <summary>
        /// Colours the folder text and its button light green when the path has more than one
        /// character and names an existing directory, light pink otherwise, and returns that
        /// result. The check reads the displayed text, not the stored setting.
        /// </summary>
        private bool CheckProjektAutoFolder()
        {
            var bOk = false;
            var strFolder = TextExportProjektAutoFolder.Text;

            if (strFolder.Length > 1)
            {
                if (Directory.Exists(strFolder)) bOk = true;
            }

            var color = bOk ? new SolidColorBrush(Colors.LightGreen) : new SolidColorBrush(Colors.LightPink);

            Button b = ButtonExportProjektAutoFolder;
            TextBlock t = TextExportProjektAutoFolder;
            var brush = color;


            t.Foreground = brush;
            b.Foreground = brush;

            return (bOk);
        }

        /// <summary>
        /// Writes a zip archive of the current project to the given stream. Files in the images
        /// folder go under images/ and thumbnails under thumbs/. The project's XML files go to the
        /// archive root, where the import check looks for CalendarSettings.xml. The busy panel is
        /// shown during the export, and the info text names each image as it is copied.
        /// </summary>
        private void ExportProjekt(Stream theFileSteam)
        {
            try
            {
                Cursor = Cursors.Wait;
                MainTabControl.Opacity = 0.5;
                InfoPanel.Visibility = Visibility.Visible;
                InfoPanel_Text.Text = "Erstelle Sicherungskopie...";

                DoEvents();

                using (var storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (ZipOutputStream zipStream = new ZipOutputStream(theFileSteam))
                    {
                        //Bilder
                        var strFolder = m_strProjectName + "/images";
                        if (storage.DirectoryExists(strFolder))
                        {
                            string[] files = storage.GetFileNames(strFolder + "\\*.*");

                            foreach (var filename in files)
                            {
                                InfoPanel_Text.Text = "Erstelle Sicherungskopie - kopiere Bild " + filename;

                                DoEvents();

                                using (var stream = storage.OpenFile(strFolder + "//" + filename, FileMode.Open, FileAccess.Read))
                                {
                                    // Each file is read into one buffer of its stream length, the
                                    // entry size is set from that buffer before PutNextEntry, and
                                    // the entry gets the current time rather than the file's own
                                    // time.
                                    var buffer = new byte[stream.Length];
                                    stream.Read(buffer, 0, buffer.Length);

                                    var entry = new ZipEntry("images/" + filename);
                                    entry.DateTime = DateTime.Now;
                                    entry.Size = buffer.Length;
                                    zipStream.PutNextEntry(entry);
                                    zipStream.Write(buffer, 0, buffer.Length);
                                }
                            }
                        }

                        //Bilder klein
                        strFolder = m_strProjectName + "/thumbs";
                        if (storage.DirectoryExists(strFolder))
                        {
                            string[] files = storage.GetFileNames(strFolder + "\\*.*");

                            foreach (var filename in files)
                            {
                                using (var stream = storage.OpenFile(strFolder + "//" + filename, FileMode.Open, FileAccess.Read))
                                {
                                    var buffer = new byte[stream.Length];
                                    stream.Read(buffer, 0, buffer.Length);

                                    var entry = new ZipEntry("thumbs/" + filename);
                                    entry.DateTime = DateTime.Now;
                                    entry.Size = buffer.Length;
                                    zipStream.PutNextEntry(entry);
                                    zipStream.Write(buffer, 0, buffer.Length);
                                }
                            }
                        }

                        //XML
                        strFolder = m_strProjectName;
                        if (storage.DirectoryExists(strFolder))
                        {
                            string[] files = storage.GetFileNames(strFolder + "\\*.xml");

                            foreach (var filename in files)
                            {
                                using (var stream = storage.OpenFile(strFolder + "//" + filename, FileMode.Open, FileAccess.Read))
                                {
                                    var buffer = new byte[stream.Length];
                                    stream.Read(buffer, 0, buffer.Length);

                                    var entry = new ZipEntry(filename);
                                    entry.DateTime = DateTime.Now;
                                    entry.Size = buffer.Length;
                                    zipStream.PutNextEntry(entry);
                                    zipStream.Write(buffer, 0, buffer.Length);
                                }
                            }
                        }

                        // Finish writes the archive's central directory, which a zip reader needs
                        // to list the entries.
                        zipStream.Finish();

                        EndBusyInfo();
                    }
                }
            }
            catch (Exception exc)
            {
                // The busy display is cleared on failure as well, so the window is not left dimmed
                // with the wait cursor. The error is rethrown so the caller does not report the
                // broken archive as a backup made.
                EndBusyInfo();
                AddError("ExportProjekt", exc.Message);
                throw;
            }
        }

        /// <summary>
        /// Asks for a .dew target, starting in the last manual export folder if it still exists.
        /// The success message and the folder setting come only after ExportProjekt returns.
        /// Because ExportProjekt rethrows on failure, a failed export lands in the catch here,
        /// which clears the busy display and logs again.
        /// </summary>
        private void ButtonExportProjekt_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var x = new SaveFileDialog();
                x.Filter = "Designer Archiv [Windows] (*.dew)|*.dew";

                if (Directory.Exists(Settings.Default.ManuExportFolder))
                    x.InitialDirectory = Settings.Default.ManuExportFolder;

                if (x.ShowDialog().Value)
                {
                    ExportProjekt(x.OpenFile());

                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Sicherungskopie erstellt.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                    var a = new FileInfo(x.FileName);
                    Settings.Default.ManuExportFolder = a.DirectoryName;
                    Settings.Default.Save();
                }
            }
            catch (Exception exc)
            {
                EndBusyInfo();
                AddError("ButtonExportProjekt_Click", exc.Message);
            }
        }

        /// <summary>
        /// Checks that the chosen archive holds CalendarSettings.xml at its root, the entry
        /// ExportProjekt writes there; entries in subfolders such as images/ never match. The
        /// shared dialog is reset to single selection and the archive filter on each use. A valid
        /// archive opens EnterTextWindow modally, and the subscribed dlg_Closed02 runs when that
        /// window closes.
        /// </summary>
        private void ButtonImportProjekt_Click(object sender, RoutedEventArgs e)
        {
            m_OpenFileDialog.Multiselect = false;
            m_OpenFileDialog.Filter = "Designer Archiv [Windows] (*.dew)|*.dew";

            if (Directory.Exists(Settings.Default.ManuExportFolder))
                m_OpenFileDialog.InitialDirectory = Settings.Default.ManuExportFolder;

            if (m_OpenFileDialog.ShowDialog().Value)
            {
                //Prüfen ob es eine gültige Datei ist, im Zip muss die Datei CalendarSettings.xml vorhanden sein.
                bool bFound = false;

                ZipEntry theEntry;
                using (ZipInputStream zipFile = new ZipInputStream(m_OpenFileDialog.OpenFile()))
                {
                    while ((theEntry = zipFile.GetNextEntry()) != null)
                    {
                        if (theEntry.Name.Equals("CalendarSettings.xml"))
                        {
                            bFound = true;
                            break;
                        }
                    }
                }

                if (!bFound)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Kein gültiges Archiv!", "", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                //nachfragen ob Projekt übernommen werden soll.
                EnterTextWindow theWin_EnterText = new EnterTextWindow();
                theWin_EnterText.Closed += new EventHandler(dlg_Closed02);
                theWin_EnterText.ShowDialog();
            }
        }
    }
    #endregion
}
