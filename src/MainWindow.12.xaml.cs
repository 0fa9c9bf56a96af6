using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.Mime;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents.Serialization;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Ical.Net;
using Microsoft.Win32;
using Renci.SshNet;
using WinSCP;
using Xceed.Wpf.Toolkit;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Rebuilds the project list from the user's isolated storage. Every top-level folder that
        /// is not reserved and holds CalendarSettings.xml becomes one entry. The last opened
        /// project is reselected.
        /// </summary>
        private void GetExistingProjects(bool bDeleteUndoFolders = false)
        {
            try
            {
                string strLastOpendProject = Properties.Settings.Default.LastOpendProject;
                int nSelectedIndex = -1;

                TextExistingProjects.Text = "Suche Projekte...";
                TextExistingProjects.UpdateLayout();

                ComboExistingProjects.Items.Clear();

                // Check if the Isolated Storage is enabled.
                if (!IsolatedStorageFile.IsEnabled)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Isolierter Speicher für .NET Framework-Anwendungen nicht aktiviert", "", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                else    // Get the existing projects
                {
                    using (IsolatedStorageFile storeForApplication = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        string[] directoryNames = storeForApplication.GetDirectoryNames();
                        for (int i = 0; i < directoryNames.Length; i++)
                        {
                            try
                            {
                                // These folders hold shared data, not projects. Skipping them here
                                // also keeps them out of the undo-folder deletion below.
                                if (directoryNames[i].Equals("school_holidays") || directoryNames[i].Equals("templates_1_1") || directoryNames[i].Equals("templates_2_3") || directoryNames[i].Equals("templates_3_2") || directoryNames[i].Equals("images") || directoryNames[i].Equals("templates") || directoryNames[i].Equals("thumbs") || directoryNames[i].Equals("large_thumbs") || directoryNames[i].Equals("undo") || directoryNames[i].Equals("clipboard"))
                                {
                                    continue;
                                }
                                string pSettingsFile = directoryNames[i] + "/CalendarSettings.xml";
                                string pSettingsFileTemp = directoryNames[i] + "/CalendarSettingsTemp.xml";
                                if (storeForApplication.FileExists(pSettingsFile))
                                {
                                    // New method with new thumbnail
                                    ComboBoxItem nComboBoxItem = new ComboBoxItem();
                                    nComboBoxItem.Width = 400;
                                    StackPanel nComboBoxItemPanel = new StackPanel();
                                    nComboBoxItemPanel.Orientation = Orientation.Horizontal;

                                    Image nImage = new Image();
                                    nImage.Width = 100.0;
                                    nImage.Height = 100.0;
                                    nImage.Stretch = Stretch.Uniform;

                                    bool bImageAvailable = false;
                                    string strPreViewFolder = directoryNames[i] + "/preview";
                                    if (storeForApplication.DirectoryExists(strPreViewFolder))
                                    {
                                        string strPreViewImageFile = strPreViewFolder + "/preview.jpg";
                                        if (storeForApplication.FileExists(strPreViewImageFile))
                                        {
                                            try
                                            {
                                                using (var isoFileStream = storeForApplication.OpenFile(strPreViewImageFile, FileMode.Open, FileAccess.Read))
                                                {
                                                    BitmapImage src = new BitmapImage();
                                                    // Decodes at the 100-pixel display width to keep
                                                    // memory small; the height scales in proportion.
                                                    src.DecodePixelWidth = 100;
                                                    // OnLoad reads the whole image during EndInit, so
                                                    // the stream can be disposed when the using block
                                                    // ends.
                                                    src.CacheOption = BitmapCacheOption.OnLoad;
                                                    src.BeginInit();
                                                    src.StreamSource = isoFileStream;
                                                    src.EndInit();
                                                    nImage.Source = src;
                                                    bImageAvailable = true;
                                                }
                                            }
                                            catch
                                            {
                                                // Any failure reading the preview falls through to
                                                // the older thumbs folder.
                                                bImageAvailable = false;
                                            }
                                        }
                                    }
                                    if (!bImageAvailable)
                                    {
                                        // Fall back to old thumbs
                                        string strThumbsPath = directoryNames[i] + "/thumbs";
                                        if (storeForApplication.DirectoryExists(strThumbsPath))
                                        {
                                            // Only the first file found is used. A failure here is
                                            // not caught locally and reaches the per-project catch
                                            // below.
                                            string[] filenames = storeForApplication.GetFileNames(strThumbsPath + "\\*.*");

                                            for (int j = 0; j < (int)filenames.Length; j++)
                                            {
                                                string file = filenames[j];

                                                using (var isoFileStream = storeForApplication.OpenFile(strThumbsPath + "//" + file, FileMode.Open, FileAccess.Read))
                                                {
                                                    BitmapImage src = new BitmapImage();
                                                    src.DecodePixelWidth = 100;
                                                    src.CacheOption = BitmapCacheOption.OnLoad;
                                                    src.BeginInit();
                                                    src.StreamSource = isoFileStream;
                                                    src.EndInit();
                                                    nImage.Source = src;
                                                    bImageAvailable = true;
                                                    // Leaving the loop inside the using block still
                                                    // disposes the stream.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (!bImageAvailable)
                                    {
                                        // Fall back to default thumbs
                                        BitmapImage src = new BitmapImage();
                                        src.DecodePixelWidth = 100;
                                        src.CacheOption = BitmapCacheOption.OnLoad;
                                        src.BeginInit();
                                        src.UriSource = new Uri(BaseUriHelper.GetBaseUri(this), "Images\\tkexe.png");
                                        src.EndInit();
                                        nImage.Source = src;
                                    }
                                    nComboBoxItemPanel.Children.Add(nImage);



                                    TextBlock nTextBlock = new TextBlock();
                                    nTextBlock.Width = 300;
                                    nTextBlock.Height = 90;
                                    nTextBlock.Padding = new Thickness(0.0, 30.0, 0.0, 0.0);
                                    nTextBlock.Text = directoryNames[i];
                                    nTextBlock.FontSize = 18.0;
                                    nTextBlock.VerticalAlignment = VerticalAlignment.Center;
                                    nTextBlock.Margin = new Thickness(4);

                                    nComboBoxItemPanel.Children.Add(nTextBlock);
                                    nComboBoxItem.Content = nComboBoxItemPanel;
                                    // Tag carries the folder name, because Content is a visual
                                    // panel.
                                    nComboBoxItem.Tag = directoryNames[i];

                                    nComboBoxItem.UpdateLayout();
                                    ComboExistingProjects.Items.Add(nComboBoxItem);
                                    if (directoryNames[i].Equals(strLastOpendProject))
                                    {
                                        // Count − 1 is the index of the item just added, since
                                        // items are only appended.
                                        nSelectedIndex = ComboExistingProjects.Items.Count - 1;
                                    }
                                }
                                else if (storeForApplication.FileExists(pSettingsFileTemp))
                                {
                                    // Recovers a project that has only the temporary settings
                                    // file. It is listed as a plain name without a thumbnail and
                                    // is never preselected.
                                    storeForApplication.CopyFile(pSettingsFileTemp, pSettingsFile);
                                    ComboExistingProjects.Items.Add(directoryNames[i]);
                                }
                                else if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Fehlerhafte Daten in Projekt [" + directoryNames[i] + "].\nProjekt löschen?", "", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
                                {
                                    DeleteProject(directoryNames[i]);
                                }
                                // Runs for every folder that is not reserved, whichever branch
                                // above was taken.
                                if (bDeleteUndoFolders)
                                {
                                    DeleteUndoFolder(directoryNames[i]);	// Delete Undo Folder in Projekt
                                }
                            }
                            catch (Exception ex)
                            {
                                // Caught per folder, so one broken project does not stop the scan
                                // of the rest.
                                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Fehlerhafte Daten in Projekt [" + directoryNames[i] + "]\n" + ex.Message);
                            }
                        }
                    }
                }
                // Are existing Projects found?
                if (ComboExistingProjects.Items.Count > 0)
                {
                    BoxOpenProject.Visibility = (ExpanderExistingProjects.Visibility = Visibility.Visible);
                    TextExistingProjects.Text = "Vorhandene Projekte";
                    if (nSelectedIndex > -1)
                    {
                        ComboExistingProjects.SelectedIndex = nSelectedIndex;
                    }
                    else
                    {
                        // With no match for the last opened project, the first entry is selected.
                        ComboExistingProjects.SelectedIndex = 0;
                    }

                    DoEvents ();
                    ComboExistingProjects.Measure(new Size(200.0, 200.0));
                    ComboExistingProjects.Arrange(new Rect(new Size(200.0, 200.0)));
                }
                else
                {
                    // With no projects, only the list is hidden; opening a project stays
                    // available.
                    TextExistingProjects.Text = "";
                    ExpanderExistingProjects.Visibility = Visibility.Collapsed;
                    BoxOpenProject.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "GetExistingProjects:\n" + ex.Message);
            }
        }

        private void ButtonOpenImage_Click(object sender, RoutedEventArgs e)
        {
            OnOpenImage();
        }

        /// <summary>
        /// Replaces the picture of the first focused image control with a chosen file. The old
        /// picture is saved to undo step m_nUndoStep and the new one to m_nUndoStep + 1.
        /// </summary>
        private void OnOpenImage()
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                openFileDialog.Filter = "Bilddateien (*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif";
                if (Directory.Exists(Properties.Settings.Default.Default_OpenImage))
                {
                    openFileDialog.InitialDirectory = Properties.Settings.Default.Default_OpenImage;
                }
                // ShowDialog returns false on cancel, so nothing changes.
                if (openFileDialog.ShowDialog().Value)
                {
                    FileInfo fileInfo = new FileInfo(openFileDialog.FileName);
                    // The folder is remembered even if the image is then rejected.
                    Properties.Settings.Default.Default_OpenImage = fileInfo.DirectoryName;
                    Properties.Settings.Default.Save();
                    foreach (MyImageControl mImg in ArrayImages)
                    {
                        if (mImg.m_bHasFocus)
                        {
                            string strImageFile;
                            try
                            {
                                using (Stream imageStreamSource = fileInfo.OpenRead())
                                {
                                    BitmapFrame bMap = BitmapFrame.Create(imageStreamSource);
                                    // Images narrower or lower than 2 pixels are rejected.
                                    if (bMap.PixelWidth < 2 || bMap.PixelHeight < 2)
                                    {
                                        System.Windows.MessageBox.Show("Bild kann nicht geöffnet werden.", "Fehler beim Laden", MessageBoxButton.OK, MessageBoxImage.Hand);
                                        return;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                System.Windows.MessageBox.Show(
                                    "Bild kann nicht geöffnet werden. Fehlermeldung vom System:\n" +
                                    ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
                                return;
                            }
                            // The wait cursor is set only after validation, so the early returns
                            // above leave the cursor unchanged.
                            this.Cursor = Cursors.Wait;
                            DoEvents ();
                            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                // Undo speichern
                                string sTemplatePath = "" + m_strProjectName + "/images/";
                                string sUndoPath = "" + m_strProjectName + "/undo/";
                                string sStep = "";
                                // Pads the step to four digits, e.g. 7 gives "0007", 42 gives
                                // "0042", 123 gives "0123". Values from 1000 up to below
                                // NR_OF_MAX_UNDO_STEPS are used as they are.
                                if (m_nUndoStep < 10)
                                {
                                    sStep = "000" + m_nUndoStep.ToString();
                                }
                                else if (m_nUndoStep < 100)
                                {
                                    sStep = "00" + m_nUndoStep.ToString();
                                }
                                else if (m_nUndoStep < 1000)
                                {
                                    sStep = "0" + m_nUndoStep.ToString();
                                }
                                else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                                {
                                    sStep = m_nUndoStep.ToString();
                                }
                                sUndoPath = sUndoPath + sStep + "/";
                                if (!isf.DirectoryExists(sUndoPath))
                                {
                                    isf.CreateDirectory(sUndoPath);
                                }

                                // Remove old Undo Image
                                string strImageFileName = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + mImg.m_nArrayNr.ToString() + ".png";
                                string strImageFileNameSource = sTemplatePath + strImageFileName;
                                string strImageFileNameTarget = sUndoPath + strImageFileName;
                                if (isf.FileExists(strImageFileNameSource))
                                {
                                    if (isf.FileExists(strImageFileNameTarget))
                                    {
                                        isf.DeleteFile(strImageFileNameTarget);
                                    }
                                    // The file is moved, not copied, so the previous picture
                                    // survives only in the undo folder for step m_nUndoStep.
                                    isf.MoveFile(strImageFileNameSource, strImageFileNameTarget);
                                }
                            }

                            // A new picture starts without zoom or panning, so the pan controls
                            // are hidden.
                            mImg.m_nImageZoom = (mImg.m_nImageZoomMoveH = (mImg.m_nImageZoomMoveV = 0));
                            SliderImageZoom.Value = (SliderImageZoomMoveH.Value = (SliderImageZoomMoveV.Value = 0.0));
                            ImageZoomMoveH.Visibility = (ImageZoomMoveV.Visibility = Visibility.Collapsed);
                            strImageFile = string.Concat(new string[]
                            {
                                m_strProjectName,
                                "/images/image_" ,m_nYear.ToString() , "_" , m_nMonth.ToString() , "_", mImg.m_nArrayNr.ToString(),".png"
                            });
                            mImg.SetSource(fileInfo, m_strProjectName, strImageFile);
                            double pAvailHeight = CanvasPage.Height - mImg.m_PosY;
                            if (pAvailHeight > 0.0)
                            {
                                // The image's height at the current width is page width × width% ÷
                                // ratio. If the space below its top edge is smaller, the width is
                                // reduced to fit. Example: page 1000×800, top at 500, width 50%,
                                // ratio 1.25: height 500 ÷ 1.25 = 400 > 300 free, so width becomes
                                // 300 × 1.25 = 375, i.e. 37.5%.
                                double pAvailWidth = CanvasPage.Width * Convert.ToDouble(UpDownImageWidth.Value) / 100.0 / mImg.m_dImageSizeRatio;
                                if (pAvailHeight < pAvailWidth && mImg.m_bKeepImageRatio)
                                {
                                    double pNewWidth = pAvailHeight * mImg.m_dImageSizeRatio;
                                    // Setting the field raises UpDownImageWidth_ValueChanged,
                                    // which applies the new width to the focused control when the
                                    // update flags allow it.
                                    UpDownImageWidth.Value = pNewWidth / CanvasPage.Width * 100.0;
                                }
                            }
                            else
                            {
                                // An image whose top is at or below the page bottom skips the
                                // second undo copy. SaveUndoSettings still runs afterwards.
                                break;
                            }

                            // Undo speichern
                            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                string sTemplatePath = "" + m_strProjectName + "/images/";
                                string sUndoPath = "" + m_strProjectName + "/undo/";
                                string sStep = "";
                                // The state after the change goes to the next step. Copying here
                                // leaves the image in the images folder for the page to use.
                                int nStep = m_nUndoStep + 1;
                                if (nStep < 10)
                                {
                                    sStep = "000" + nStep.ToString();
                                }
                                else if (nStep < 100)
                                {
                                    sStep = "00" + nStep.ToString();
                                }
                                else if (nStep < 1000)
                                {
                                    sStep = "0" + nStep.ToString();
                                }
                                else if (nStep < NR_OF_MAX_UNDO_STEPS)
                                {
                                    sStep = nStep.ToString();
                                }
                                sUndoPath = sUndoPath + sStep + "/";
                                if (!isf.DirectoryExists(sUndoPath))
                                {
                                    isf.CreateDirectory(sUndoPath);
                                }

                                // Remove old Undo Image
                                string strImageFileName = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + mImg.m_nArrayNr.ToString() + ".png";
                                string strImageFileNameSource = sTemplatePath + strImageFileName;
                                string strImageFileNameTarget = sUndoPath + strImageFileName;
                                if (isf.FileExists(strImageFileNameSource))
                                {
                                    if (isf.FileExists(strImageFileNameTarget))
                                    {
                                        isf.DeleteFile(strImageFileNameTarget);
                                    }
                                    isf.CopyFile(strImageFileNameSource, strImageFileNameTarget);
                                }
                            }
                            // Only the first focused control is changed.
                            break;
                        }
                    }
                    // Runs even when no image control had focus.
                    SaveUndoSettings(false);
                    this.Cursor = null;
                }
            }
            catch (Exception ex)
            {
                // The cursor is reset here, because an exception skips the reset above.
                this.Cursor = null;
                AddError("ButtonOpenImage_Click", ex.Message);
            }
        }

        /// <summary>
        /// Puts the chosen file into the first hidden image slot and gives it the default look for
        /// a new photo.
        /// </summary>
        private void ButtonAddImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                openFileDialog.Filter = "Bilddateien (*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif";
                if (Directory.Exists(Properties.Settings.Default.Default_OpenImage))
                {
                    openFileDialog.InitialDirectory = Properties.Settings.Default.Default_OpenImage;
                }
                if (openFileDialog.ShowDialog().Value)
                {
                    // Blocks the ValueChanged handlers while the defaults below are written into
                    // the fields, so each assignment does not save its own undo step.
                    m_bUpdateControls = false;
                    FileInfo fileInfo = new FileInfo(openFileDialog.FileName);
                    Properties.Settings.Default.Default_OpenImage = fileInfo.DirectoryName;
                    Properties.Settings.Default.Save();
                    try
                    {
                        using (Stream imageStreamSource = fileInfo.OpenRead())
                        {
                            BitmapFrame bMap = BitmapFrame.Create(imageStreamSource);
                            if (bMap.PixelWidth < 2 || bMap.PixelHeight < 2)
                            {
                                System.Windows.MessageBox.Show("Bild kann nicht geöffnet werden.", "Fehler beim Laden", MessageBoxButton.OK, MessageBoxImage.Hand);
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show("Bild kann nicht geöffnet werden. Fehlermeldung vom System:\n" + ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    this.Cursor = Cursors.Wait;
                    DoEvents ();
                    // Finds the first collapsed slot, e.g. three visible controls and then a
                    // collapsed one give 3. The count also ends at a visible control that follows
                    // only visible ones.
                    int firstAvailableImageControlNr = 0;
                    foreach (MyImageControl myImageControl in ArrayImages)
                    {
                        Visibility visibility = myImageControl.Visibility;
                        if (visibility.Equals(Visibility.Collapsed))
                        {
                            break;
                        }
                        firstAvailableImageControlNr++;
                    }
                    // Focus is cleared everywhere first, so the new image is the only focused
                    // object. The handlers act on the first focused image they find.
                    DeactivateAllObjects();
                    // A null slot at that index skips the setup, but activation and the cursor
                    // reset below still run.
                    if (ArrayImages.GetValue(firstAvailableImageControlNr) != null)
                    {
                        MyImageControl mImg = (MyImageControl)ArrayImages.GetValue(firstAvailableImageControlNr);
                        mImg.Visibility = Visibility.Visible;
                        mImg.m_bHasFocus = true;
                        string strImageFile = string.Concat(new string[]
                        {
                            m_strProjectName,
                            "/images/image_" , m_nYear.ToString() , "_" , m_nMonth.ToString() , "_", firstAvailableImageControlNr.ToString(),".png"
                        });
                        mImg.m_bKeepImageRatio = true;
                        mImg.m_nImageZoom = (mImg.m_nImageZoomMoveH = (mImg.m_nImageZoomMoveV = 0));
                        SliderImageZoom.Value = (SliderImageZoomMoveH.Value = (SliderImageZoomMoveV.Value = 0.0));
                        ImageZoomMoveH.Visibility = (ImageZoomMoveV.Visibility = Visibility.Collapsed);
                        mImg.SetSource(fileInfo, m_strProjectName, strImageFile);
                        // The handlers also check this flag. Both flags stay set until every
                        // default is in place.
                        m_bUpdateControlsRunning = true;
                        double dImageWidthPercent = 50.0;
                        // The default width makes the image 80% of the page height, expressed as a
                        // percent of page width and capped at 50. Example: page 1000×800, ratio
                        // 0.75: 800 × 0.8 × 0.75 = 480, so 48%. With ratio 1.5 it is 96%, capped
                        // to 50%.
                        dImageWidthPercent = CanvasPage.Height * 0.8 * mImg.m_dImageSizeRatio / CanvasPage.Width * 100.0;
                        if (dImageWidthPercent > 50.0)
                        {
                            dImageWidthPercent = 50.0;
                        }
                        UpDownImageWidth.Value = mImg.m_WidthRel = dImageWidthPercent;
                        mImg.SetWidth(Convert.ToDouble(UpDownImageWidth.Value));

                        CheckImageCenterX.IsChecked = (CheckImageCenterY.IsChecked = false);
                        mImg.m_bCenterX = (mImg.m_bCenterY = false);
                        UpDownImagePosX.Value = mImg.m_PosXRel = 0.0;
                        // Position 0% places the image at the left page edge; 20% below puts it a
                        // fifth of the page height down.
                        mImg.m_PosX = CanvasPage.Width * Convert.ToDouble(UpDownImagePosX.Value) / 100.0;
                        Canvas.SetLeft(mImg, mImg.m_PosX);
                        UpDownImagePosY.Value = mImg.m_PosYRel = 20.0;
                        mImg.m_PosY = CanvasPage.Height * Convert.ToDouble(UpDownImagePosY.Value) / 100.0;
                        Canvas.SetTop(mImg, mImg.m_PosY);
                        UpDownImageRotationZ.Value = 0.0;
                        mImg.SetProjectionZ(Convert.ToDouble(UpDownImageRotationZ.Value), true);
                        CheckImageKeepRatio.IsChecked = true;
                        mImg.SetKeepImageRatio(true, false);
                        CheckImageSkew.IsChecked = false;
                        mImg.ShowSkew(false);
                        UpDownImageSkewX.Value = 0.0;
                        mImg.SetSkewX(Convert.ToDouble(UpDownImageSkewX.Value), true);
                        UpDownImageSkewY.Value = 0.0;
                        mImg.SetSkewY(Convert.ToDouble(UpDownImageSkewY.Value), true);
                        CheckImageCornerRadius.IsChecked = false;
                        mImg.ShowRoundedCorners(false);
                        SliderImageCornerRadius.Value = 20.0;
                        mImg.SetRoundedCorners(Convert.ToDouble(SliderImageCornerRadius.Value), true);
                        CheckImageBorder.IsChecked = false;
                        mImg.ShowStroke(false);
                        UpDownImageBorderThickness.Value = 10.0;
                        mImg.SetStrokeThickness(Convert.ToDouble(UpDownImageBorderThickness.Value), true);
                        UpDownImageBorderDistance.Value = 0.0;
                        mImg.SetStrokeDistance(Convert.ToDouble(UpDownImageBorderDistance.Value), true);
                        ColorPickerImageBorder.Background = new SolidColorBrush(Colors.Gray);
                        mImg.SetStrokeColor(Colors.Gray);
                        CheckImageEffektShadow.IsChecked = false;
                        mImg.ShowShadow(false);
                        UpDownImageEffektShadowDepth.Value = 20.0;
                        mImg.SetShadowDepth(Convert.ToDouble(UpDownImageEffektShadowDepth.Value));
                        UpDownImageEffektBlurRadius.Value = 0.0;
                        mImg.SetShadowBlurRadius(Convert.ToDouble(UpDownImageEffektBlurRadius.Value));
                        UpDownImageEffektDirection.Value = 45.0;
                        mImg.SetShadowDirection(Convert.ToDouble(UpDownImageEffektDirection.Value));
                        ColorPickerImageEffekt.Background = new SolidColorBrush(Colors.Gray);
                        mImg.SetShadowColor(Colors.Gray);
                        CheckImageEffektFrame.IsChecked = false;
                        ListImageFramesThumbs.SelectedIndex = 0;
                        UpDownImageFrameDistance.Value = 0.0;
                        // Frame index 0 in the list corresponds to "Frames/001.png", which is
                        // shown off.
                        mImg.ShowFrame(false, 0.0, "Frames/001.png");
                        CheckImageMirror.IsChecked = false;
                        mImg.ShowMirror(false, true);
                        UpDownImageMirrorAngle.Value = 0.0;
                        mImg.SetMirrorAngle(Convert.ToDouble(UpDownImageMirrorAngle.Value));
                        UpDownImageMirrorHeight.Value = 100.0;
                        mImg.SetMirrorHeight(Convert.ToDouble(UpDownImageMirrorHeight.Value));
                        UpDownImageMirrorDistance.Value = 10.0;
                        mImg.SetMirrorDistance(Convert.ToDouble(UpDownImageMirrorDistance.Value));
                        UpDownImageMirrorStrength.Value = 50.0;
                        mImg.SetMirrorStrength(Convert.ToDouble(UpDownImageMirrorStrength.Value));
                        UpDownImageMirrorGradientStop01.Value = 50.0;
                        mImg.SetMirrorGradientStop01(Convert.ToDouble(UpDownImageMirrorGradientStop01.Value));
                        UpDownImageMirrorGradientStop02.Value = 100.0;
                        mImg.SetMirrorGradientStop02(Convert.ToDouble(UpDownImageMirrorGradientStop02.Value));
                        // The crop mode is taken from the current radio buttons and is not reset
                        // to a default.
                        mImg.m_bIsCroppingFree = (bool)RadioCropImage_Free.IsChecked;
                        mImg.m_bIsCroppingEllipse = (bool)RadioCropImage_Ellipse.IsChecked;
                        mImg.m_bIsCroppingRect = (bool)RadioCropImage_Rect.IsChecked;
                        // Brings the new image above the other objects.
                        BringObject2Front(mImg.m_nZIndex);
                        // Handlers are re-enabled only now, after all fields match the new
                        // control.
                        m_bUpdateControlsRunning = false;
                        m_bUpdateControls = true;

                        // The extension check is lower-cased, so ".GIF" also matches.
                        if (fileInfo.Extension.ToLower().Equals(".gif"))
                        {
                            // GIFs need some extra time and another reload to show up
                            mImg.UpdateLayout();
                            DoEvents ();
                            mImg.SetSource(fileInfo, m_strProjectName, strImageFile);
                        }
                    }
                    // Runs even when no free slot was found.
                    UpdateActivation (true);
                    GetAvailableIS();
                    this.Cursor = null;
                }
            }
            catch (Exception ex)
            {
                this.Cursor = null;
                AddError("ButtonAddImage_Click", ex.Message);
            }
        }

        private void UpDownImageWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // ValueChanged can fire while the XAML is still loading, before these fields are
            // assigned. The flags make programmatic updates skip this handler.
            if (CanvasPage == null || UpDownImageWidth == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }
            // A cleared field gives null. Restoring the old value raises this handler again with a
            // valid number.
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownImageWidth.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl mImg in ArrayImages)
                {
                    // A null slot ends the search, so slots after it are never checked.
                    if (mImg == null)
                    {
                        break;
                    }
                    if (mImg.m_bHasFocus)
                    {
                        mImg.m_WidthRel = Convert.ToDouble(UpDownImageWidth.Value);
                        mImg.SetWidth(Convert.ToDouble(UpDownImageWidth.Value));
                        UpdateControls();
                        // While the slider is being dragged, the width is applied but no undo step
                        // is saved for each change.
                        if (m_bSliderActive)
                        {
                            break;
                        }
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImageWidth_ValueChanged", ex.Message);
            }
        }

        private void UpDownImagePosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImagePosX == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownImagePosX.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl mImg in ArrayImages)
                {
                    if (mImg == null)
                    {
                        break;
                    }
                    if (mImg.m_bHasFocus)
                    {
                        // During a drag the drag code owns the position, so field changes are
                        // ignored.
                        if (mImg.m_bIsDragging)
                        {
                            return;
                        }
                        mImg.m_PosXRel = Convert.ToDouble(UpDownImagePosX.Value);
                        // Percent to pixels, e.g. 25% of a 1000-wide page puts the left edge at
                        // 250.
                        mImg.m_PosX = CanvasPage.Width * Convert.ToDouble(UpDownImagePosX.Value) / 100.0;
                        Canvas.SetLeft(mImg, mImg.m_PosX);
                        UpdateControls();
                        CheckImageBlitzer();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImagePosX_ValueChanged", ex.Message);
            }
        }

        private void UpDownImagePosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImagePosY == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownImagePosY.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl mImg in ArrayImages)
                {
                    if (mImg == null)
                    {
                        break;
                    }
                    if (mImg.m_bHasFocus)
                    {
                        if (mImg.m_bIsDragging)
                        {
                            return;
                        }
                        mImg.m_PosYRel = Convert.ToDouble(UpDownImagePosY.Value);
                        // Percent of page height, e.g. 20% of 800 puts the top edge at 160.
                        mImg.m_PosY = CanvasPage.Height * Convert.ToDouble(UpDownImagePosY.Value) / 100.0;
                        Canvas.SetTop(mImg, mImg.m_PosY);
                        UpdateControls();
                        CheckImageBlitzer();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImagePosY_ValueChanged", ex.Message);
            }
        }



        private void CheckImageCenterX_Click(object sender, RoutedEventArgs e)
        {
            UpdateControls();
            SaveUndoSettings(false);
            CheckImageBlitzer();
        }

        private void CheckImageCenterY_Click(object sender, RoutedEventArgs e)
        {
            UpdateControls();
            SaveUndoSettings(false);
            CheckImageBlitzer();
        }



        /// <summary>
        /// Clears focus on every kind of page object, including both date controls, and lets each
        /// one redraw its activation state.
        /// </summary>
        private void DeactivateAllObjects()
        {
            foreach (MyImageControl mImg in ArrayImages)
            {
                mImg.m_bHasFocus = false;
                mImg.UpdateActivation();
            }
            foreach (MyTextControl mTxt in ArrayTexts)
            {
                mTxt.m_bHasFocus = false;
                mTxt.UpdateActivation();
            }
            foreach(MyMonthThumbControl mThumb in ArrayMonthThumbs)
            {
                mThumb.m_bHasFocus = false;
                mThumb.UpdateActivation();
            }
            foreach (MyImageControl mImg in ArrayStamps)
            {
                mImg.m_bHasFocus = false;
                mImg.UpdateActivation();
            }
            foreach(MyClipArtControl mClipArt in ArrayClipArts)
            {
                mClipArt.m_bHasFocus = false;
                mClipArt.UpdateActivation();
            }
            foreach(MyRectangleControl mRect in ArrayRectangles)
            {
                mRect.m_bHasFocus = false;
                mRect.UpdateActivation();
            }
            foreach (MyLineControl mLine in ArrayLines)
            {
                mLine.m_bHasFocus = false;
                mLine.UpdateActivation();
            }
            m_DateControl.m_bHasFocus = false;
            m_DateControl.UpdateActivation();
            m_DateControl02.m_bHasFocus = false;
            m_DateControl02.UpdateActivation();            
        }
    }
}
