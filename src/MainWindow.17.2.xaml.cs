using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        private void ButtonImagesOnlineSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                DoEvents(true);

                string strDownLoad = "";
                string strThema = "";
                int nZaehler = 0;
                string strLang = "en";
                if (RadioImagesOnline_ThemaStandard.IsChecked == true)
                {
                    strThema = ((ComboBoxItem)ComboImagesOnline_Selection.SelectedItem).Tag.ToString();
                }
                else
                {
                    strThema = TextBoxImagesOnline_Selection.Text;
                    strLang = "de";
                }

                if (strThema.Length < 1)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte Thema vorgeben", "Suche", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                try
                {
                    using (WebClient client = new WebClient())
                    {
                        TextBoxImagesOnline_DownloadInfo.Text = "Verbinde mit https://pixabay.com";
                        DoEvents(true);
                        System.Net.ServicePointManager.Expect100Continue = true;
                        System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                        using (Stream data = client.OpenRead("https://pixabay.com/api/?key=YOUR_PIXABAY_API_KEY&q=" + Uri.EscapeDataString(strThema) + "&lang=" + strLang + "&per_page=" + UpDownImagesOnlineAmount.Value))
                        {
                            TextBoxImagesOnline_DownloadInfo.Text = "Öffne https://pixabay.com";
                            DoEvents(true);
                            using (StreamReader reader = new StreamReader(data))
                            {
                                TextBoxImagesOnline_DownloadInfo.Text = "Lese Daten von https://pixabay.com";
                                DoEvents(true);
                                strDownLoad = reader.ReadToEnd();
                            }
                        }
                    }
                }
                catch (WebException ex)
                {
                    this.Cursor = null;
                    MessageBox.Show(Application.Current.MainWindow, ex.Message, "Bilder herunterladen", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                catch (Exception ex)
                {
                    this.Cursor = null;
                    MessageBox.Show(Application.Current.MainWindow, ex.Message, "Bilder herunterladen", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                // The response is parsed with the framework's JSON-as-XML reader, so every JSON
                // property becomes an element named after its key and array entries become
                // elements named "item"; the search below relies on that mapping.
                XmlDictionaryReader jsonReader = JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(strDownLoad), new XmlDictionaryReaderQuotas());
                string strTotalNr = "";
                int nTotalNr = 0;
                // Only the first "totalHits" element is read; it caps how many thumbnails the
                // second loop will try to load. If the key never appears, nTotalNr stays 0 and no
                // thumbnails are loaded.
                while (jsonReader.Read())
                {
                    if (jsonReader.NodeType.Equals(XmlNodeType.Element) && jsonReader.Name.Equals("totalHits"))
                    {
                        // Steps from the element to its text node so that Value holds the number
                        // rather than an empty element value.
                        jsonReader.Read();
                        strTotalNr = jsonReader.Value.ToString();
                        try
                        {
                            nTotalNr = Convert.ToInt32(strTotalNr);
                            break;
                        }
                        catch (Exception)
                        {
                            this.Cursor = null;
                            MessageBox.Show(Application.Current.MainWindow, "Anzahl der Treffer kann nicht gelesen werden", "Bilder herunterladen", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }
                    }
                }

                ListImagesOnlineThumbs.Items.Clear();
                bool bFoundPreview = false;
                bool bFoundLarge = false;
                string strPreviewURL = "";
                string strLargeURL = "";
                // The reader continues from where the totalHits scan stopped, so this relies on
                // totalHits coming before the hits array in the response. The loop ends after the
                // requested amount or the reported total, whichever is smaller; a null amount
                // counts as 0 and loads nothing.
                while ((nZaehler < (UpDownImagesOnlineAmount.Value ?? 0)) && (nZaehler < nTotalNr))
                {
                    // The return value of Read is not checked here; once the document is exhausted
                    // the loop only ends through the two counters.
                    jsonReader.Read();
                    if (jsonReader.NodeType.Equals(XmlNodeType.Element) && jsonReader.Name.Equals("item"))
                    {
                        TextBoxImagesOnline_DownloadInfo.Text = "Lese Bild Nr. " + (nZaehler + 1);
                        // Both flags are reset per hit so that URLs from the previous hit cannot
                        // complete the current one.
                        bFoundPreview = bFoundLarge = false;
                        // Reads forward inside one hit until both URLs have been seen, then breaks
                        // back to the outer loop to look for the next "item".
                        while (jsonReader.Read())
                        {
                            if (jsonReader.NodeType.Equals(XmlNodeType.Element) && jsonReader.Name.Equals("previewURL"))
                            {
                                TextBoxImagesOnline_DownloadInfo.Text = "Lese Bild Nr. " + (nZaehler + 1) + " previewURL";
                                jsonReader.Read();
                                strPreviewURL = jsonReader.Value.ToString();
                                // A URL of two characters or fewer is treated as absent, so the
                                // hit is not counted until a usable value appears.
                                if (strPreviewURL.Length > 2)
                                {
                                    bFoundPreview = true;
                                }
                            }
                            else if (jsonReader.NodeType.Equals(XmlNodeType.Element) && jsonReader.Name.Equals("largeImageURL"))
                            {
                                jsonReader.Read();
                                TextBoxImagesOnline_DownloadInfo.Text = "Lese Bild Nr. " + (nZaehler + 1) + " largeImageURL";
                                strLargeURL = jsonReader.Value.ToString();
                                if (strLargeURL.Length > 2)
                                {
                                    bFoundLarge = true;
                                }
                            }

                            // A thumbnail is only added when both the preview and the large URL
                            // are known; the large URL is kept in the Tag for placing the picture
                            // later.
                            if (bFoundPreview && bFoundLarge)
                            {
                                nZaehler++;
                                TextBoxImagesOnline_DownloadInfo.Text = "Lese Bild Nr. " + nZaehler + " Vorschaubild";
                                var bi3 = new BitmapImage();
                                bi3.BeginInit();
                                // Decoding at 70 pixels wide keeps memory low for the 72x72 list
                                // cells instead of holding full-size previews.
                                bi3.DecodePixelWidth = 70;
                                // OnLoad caches the pixels in memory so the bitmap no longer
                                // depends on the download stream once loaded.
                                bi3.CacheOption = BitmapCacheOption.OnLoad;
                                RenderOptions.SetBitmapScalingMode(bi3, BitmapScalingMode.LowQuality);
                                bi3.UriSource = new Uri(strPreviewURL);
                                bi3.EndInit();
                                // Pumps the UI message loop until the preview download finishes,
                                // so the image is complete before it is frozen and added.
                                while (bi3.IsDownloading == true)
                                {
                                    DoEvents(true);
                                }

                                // Freezing makes the bitmap read-only and usable across threads,
                                // and avoids change tracking on each list item.
                                bi3.Freeze();
                                Image image = new Image();
                                image.Width = image.Height = 72;
                                image.Stretch = Stretch.Uniform;
                                image.Source = bi3;
                                image.Tag = strLargeURL;
                                ListImagesOnlineThumbs.Items.Add(image);
                                // Scrolls to the newest thumbnail so the user sees progress while
                                // the list fills.
                                ListImagesOnlineThumbs.ScrollIntoView(ListImagesOnlineThumbs.Items[ListImagesOnlineThumbs.Items.Count - 1]);
                                TextBoxImagesOnline_DownloadInfo.Text = "Lese Bild Nr. " + nZaehler + " fertig";
                                break;
                            }

                        }
                    }
                }

                TextBoxImagesOnline_DownloadInfo.Text = "";
                this.Cursor = null;

                if (ListImagesOnlineThumbs.Items.Count.Equals(0))
                {
                    MessageBox.Show(Application.Current.MainWindow, "Keine Bilder für dieses Thema gefunden.", "Online-Bilder", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // Selects the last loaded thumbnail so the add and replace buttons become
                    // available right away.
                    ListImagesOnlineThumbs.SelectedIndex = ListImagesOnlineThumbs.Items.Count - 1;
                }
            }
            catch (Exception ex)
            {
                this.Cursor = null;
                AddError("ButtonImagesOnlineSearch_Click", ex.Message);
            }

            // Runs after success and after errors alike so button visibility matches the new list
            // state.
            UpdateControlsImagesOnline();
        }

        private void ListImagesOnlineThumbs_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ListImagesOnlineThumbs.SelectedItems.Count.Equals(1))
                {
                    return;
                }

                bool bReplaceActiveImage = false;
                // If any page image has focus, double-click replaces that image; otherwise a new
                // image is added.
                foreach (MyImageControl my in ArrayImages)
                {
                    if (my.m_bHasFocus)
                    {
                        bReplaceActiveImage = true;
                        break;
                    }
                }

                if (bReplaceActiveImage)
                {
                    ReplaceImageOnline();
                }
                else
                {
                    AddImageOnline();
                }
            }
            catch (Exception ex)
            {
                AddError("ListImagesOnlineThumbs_MouseDoubleClick", ex.Message);
            }
        }

        private void ButtonReplaceOnlineImage_Click(object sender, RoutedEventArgs e)
        {
            ReplaceImageOnline();
        }

        private void ReplaceImageOnline()
        {
            try
            {
                if (!ListImagesOnlineThumbs.SelectedItems.Count.Equals(1))
                {
                    return;
                }

                // Set while the image is changed so that control change handlers triggered
                // meanwhile can tell an update is in progress; it is cleared at the end even after
                // an exception.
                m_bUpdateControlsRunning = true;
                this.Cursor = Cursors.Wait;

                // Only the first focused image is replaced; the loop breaks after it.
                foreach (MyImageControl my in ArrayImages)
                {
                    if (my.m_bHasFocus)
                    {
                        // Datei sichern im Undo-Ordner
                        using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string strImageDir = m_strProjectName + "/" + "images/";
                            string strUndoDir = m_strProjectName + "/" + "undo/";
                            string strUndoStep = "";
                            // The undo step becomes a four-digit folder name, for example step 7
                            // gives "0007" and step 42 gives "0042". At or above
                            // NR_OF_MAX_UNDO_STEPS the name stays empty and the file goes directly
                            // into the undo folder.
                            if (m_nUndoStep < 10)
                            {
                                strUndoStep = "000" + m_nUndoStep.ToString();
                            }
                            else if (m_nUndoStep < 100)
                            {
                                strUndoStep = "00" + m_nUndoStep.ToString();
                            }
                            else if (m_nUndoStep < 1000)
                            {
                                strUndoStep = "0" + m_nUndoStep.ToString();
                            }
                            else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                            {
                                strUndoStep = m_nUndoStep.ToString();
                            }
                            strUndoDir = strUndoDir + strUndoStep + "/";
                            if (!myIsolatedStorage.DirectoryExists(strUndoDir))
                            {
                                myIsolatedStorage.CreateDirectory(strUndoDir);
                            }

                            string strFileName = "image_" + m_nYear + "_" + m_nMonth + "_" + my.m_nArrayNr + ".png";
                            string strImagePath = strImageDir + strFileName;
                            string strSavePath = strUndoDir + strFileName;
                            // The current picture is moved, not copied, into the folder of the
                            // present undo step, so the images folder is free for the download and
                            // the old state can be restored.
                            if (myIsolatedStorage.FileExists(strImagePath))
                            {
                                if (myIsolatedStorage.FileExists(strSavePath))
                                {
                                    myIsolatedStorage.DeleteFile(strSavePath);
                                }

                                myIsolatedStorage.MoveFile(strImagePath, strSavePath);
                            }
                        }

                        string strDownloadUrl = ((Image)ListImagesOnlineThumbs.SelectedItem).Tag.ToString();
                        string strLocalFile = m_strProjectName + "/" + "images/image_" + m_nYear + "_" + m_nMonth + "_" + my.m_nArrayNr + ".png";
                        // The downloaded picture is stored under the same per-year, per-month,
                        // per-slot file name as the one just moved away.
                        my.SetSourceImageOnline(strDownloadUrl, m_strProjectName, strLocalFile);

                        using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string strImageDir = m_strProjectName + "/images/";
                            string strUndoDir = m_strProjectName + "/undo/";
                            string strUndoStep = "";
                            // The new picture is copied into the next step's folder, so the undo
                            // history holds both the state before and the state after the
                            // replacement.
                            if ((m_nUndoStep + 1) < 10)
                            {
                                strUndoStep = "000" + (m_nUndoStep + 1).ToString();
                            }
                            else if ((m_nUndoStep + 1) < 100)
                            {
                                strUndoStep = "00" + (m_nUndoStep + 1).ToString();
                            }
                            else if ((m_nUndoStep + 1) < 1000)
                            {
                                strUndoStep = "0" + (m_nUndoStep + 1).ToString();
                            }
                            else if ((m_nUndoStep + 1) < NR_OF_MAX_UNDO_STEPS)
                            {
                                strUndoStep = (m_nUndoStep + 1).ToString();
                            }
                            strUndoDir = strUndoDir + strUndoStep + "/";
                            if (!myIsolatedStorage.DirectoryExists(strUndoDir))
                            {
                                myIsolatedStorage.CreateDirectory(strUndoDir);
                            }

                            string strFileName = "image_" + m_nYear + "_" + m_nMonth + "_" + my.m_nArrayNr + ".png";
                            string strImagePath = strImageDir + strFileName;
                            string strSavePath = strUndoDir + strFileName;
                            if (myIsolatedStorage.FileExists(strImagePath))
                            {
                                if (myIsolatedStorage.FileExists(strSavePath))
                                {
                                    myIsolatedStorage.DeleteFile(strSavePath);
                                }

                                myIsolatedStorage.CopyFile(strImagePath, strSavePath);
                            }
                        }
                        break;
                    }
                }

                // Undo settings are saved only after both undo copies exist.
                SaveUndoSettings(false);
                GetAvailableIS();
                this.Cursor = null;
            }
            catch (Exception ex)
            {
                AddError("ReplaceImageOnline", ex.Message);
            }
            m_bUpdateControlsRunning = false;
        }

        private void ButtonAddOnlineImage_Click(object sender, RoutedEventArgs e)
        {
            AddImageOnline();
        }

        private void AddImageOnline()
        {
            try
            {
                if (!ListImagesOnlineThumbs.SelectedItems.Count.Equals(1))
                {
                    return;
                }

                m_bUpdateControlsRunning = true;
                this.Cursor = Cursors.Wait;

                int nCount = 0;
                // Counts visible images up to the first collapsed one; that slot index receives
                // the new image.
                foreach (MyImageControl my in ArrayImages)
                {
                    if (my.Visibility.Equals(Visibility.Collapsed))
                    {
                        break;
                    }
                    nCount++;
                }

                DeactivateAllObjects();
                // GetValue throws for an index past the array end, which is reported through the
                // catch block.
                if ((MyImageControl)ArrayImages.GetValue(nCount) != null)
                {
                    MyImageControl my = (MyImageControl)ArrayImages.GetValue(nCount);
                    my.Visibility = Visibility.Visible;
                    my.m_bHasFocus = true;
                    my.m_bKeepImageRatio = true;

                    string strDownloadUrl = ((Image)ListImagesOnlineThumbs.SelectedItem).Tag.ToString();
                    string strLocalFile = m_strProjectName + "/images/image_" + m_nYear + "_" + m_nMonth + "_" + my.m_nArrayNr + ".png";
                    my.SetSourceImageOnline(strDownloadUrl, m_strProjectName, strLocalFile);

                    m_bUpdateControlsRunning = true;
                    double dImageWidth = 50;
                    // The width in percent of the page aims for a height of 80 % of the page,
                    // scaled by the image's size ratio. For example with a 1000 high, 700 wide
                    // page and ratio 0.5: 1000 × 0.8 × 0.5 / 700 × 100 ≈ 57, which is then capped
                    // at 50.
                    dImageWidth = (CanvasPage.Height * 0.8 * my.m_dImageSizeRatio / CanvasPage.Width) * 100;
                    if (dImageWidth > 50)
                    {
                        dImageWidth = 50;
                    }
                    UpDownImageWidth.Value = my.m_WidthRel = dImageWidth;
                    my.SetWidth(Convert.ToDouble(UpDownImageWidth.Value));
                    CheckImageCenterX.IsChecked = CheckImageCenterY.IsChecked = false; my.m_bCenterX = my.m_bCenterY = false;
                    // The position is kept both as a percentage for the controls and in pixels for
                    // the canvas; for example Y 20 % on a page 1000 high gives 200 pixels.
                    UpDownImagePosX.Value = my.m_PosXRel = 0; my.m_PosX = (CanvasPage.Width * Convert.ToDouble(UpDownImagePosX.Value)) / 100; Canvas.SetLeft(my, my.m_PosX);
                    UpDownImagePosY.Value = my.m_PosYRel = 20; my.m_PosY = (CanvasPage.Height * Convert.ToDouble(UpDownImagePosY.Value)) / 100; Canvas.SetTop(my, my.m_PosY);
                    UpDownImageRotationZ.Value = 0; my.SetProjectionZ(Convert.ToDouble(UpDownImageRotationZ.Value), true);

                    CheckImageKeepRatio.IsChecked = true; my.SetKeepImageRatio(true);

                    // Each control is reset first and the same value is then applied to the image,
                    // so panel and new image start from identical defaults.
                    CheckImageBorderNONE.IsChecked = true;
                    CheckImageBorder.IsChecked = false; my.ShowStroke(false, true);
                    UpDownImageBorderThickness.Value = 10; my.SetStrokeThickness(Convert.ToDouble(UpDownImageBorderThickness.Value), true);
                    UpDownImageBorderDistance.Value = 0; my.SetStrokeDistance(Convert.ToDouble(UpDownImageBorderDistance.Value), true);
                    UpDownImageBorderRadius.Value = 0; my.SetStrokeRadius(Convert.ToDouble(UpDownImageBorderRadius.Value), true);
                    ColorPickerImageBorder.Background = new SolidColorBrush(System.Windows.Media.Colors.Gray); my.SetStrokeColor(Colors.Gray);

                    CheckImageEffektShadow.IsChecked = false; my.ShowShadow(false, true);
                    UpDownImageEffektShadowDepth.Value = 20; my.SetShadowDepth(Convert.ToDouble(UpDownImageEffektShadowDepth.Value));
                    UpDownImageEffektBlurRadius.Value = 0; my.SetShadowBlurRadius(Convert.ToDouble(UpDownImageEffektBlurRadius.Value));
                    UpDownImageEffektDirection.Value = 45; my.SetShadowDirection(Convert.ToDouble(UpDownImageEffektDirection.Value));
                    ColorPickerImageEffekt.Background = new SolidColorBrush(System.Windows.Media.Colors.Gray); my.SetShadowColor(Colors.Gray);

                    CheckImageEffektFrame.IsChecked = false;
                    ListImageFramesThumbs.SelectedIndex = 0;
                    UpDownImageFrameDistance.Value = 0;
                    my.ShowFrame(false, 0, "Frames/001.png", true);

                    CheckImageMirror.IsChecked = false; my.ShowMirror(false, true);
                    UpDownImageMirrorAngle.Value = 0; my.SetMirrorAngle(Convert.ToDouble(UpDownImageMirrorAngle.Value));
                    UpDownImageMirrorHeight.Value = 100; my.SetMirrorHeight(Convert.ToDouble(UpDownImageMirrorHeight.Value));
                    UpDownImageMirrorDistance.Value = 10; my.SetMirrorDistance(Convert.ToDouble(UpDownImageMirrorDistance.Value));
                    UpDownImageMirrorStrength.Value = 50; my.SetMirrorStrength(Convert.ToDouble(UpDownImageMirrorStrength.Value));
                    UpDownImageMirrorGradientStop01.Value = 50; my.SetMirrorGradientStop01(Convert.ToDouble(UpDownImageMirrorGradientStop01.Value));
                    UpDownImageMirrorGradientStop02.Value = 100; my.SetMirrorGradientStop02(Convert.ToDouble(UpDownImageMirrorGradientStop02.Value));

                    my.m_bIsCroppingFree = (bool)RadioCropImage_Free.IsChecked;
                    my.m_bIsCroppingEllipse = (bool)RadioCropImage_Ellipse.IsChecked;
                    my.m_bIsCroppingRect = (bool)RadioCropImage_Rect.IsChecked;

                    // Brings the new image to the front so it is not hidden behind existing
                    // objects.
                    BringObject2Front(my.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + my.m_nZIndex;

                    m_bUpdateControlsRunning = false;
                }

                UpdateActivation(true);
                GetAvailableIS();
                this.Cursor = null;
            }
            catch (Exception ex)
            {
                AddError("ButtonAddImageOnline_Click", ex.Message);
            }
            m_bUpdateControlsRunning = false;
        }

        private void UpdateControlsImagesOnline()
        {
            int nCount = 0;
            bool bObjectActive = false;
            foreach (MyImageControl my in ArrayImages)
            {
                if (my.Visibility.Equals(Visibility.Visible))
                {
                    nCount++;
                }

                if (my.m_bHasFocus)
                {
                    bObjectActive = true;
                }
            }

            // Adding is offered only while fewer than 40 images are visible.
            ButtonAddOnlineImage.Visibility = ListImagesOnlineThumbs.SelectedItems.Count > 0 && nCount < 40 ? Visibility.Visible : Visibility.Collapsed;

            ButtonReplaceOnlineImage.Visibility = ListImagesOnlineThumbs.SelectedItems.Count > 0 && bObjectActive ? Visibility.Visible : Visibility.Collapsed;
            ComboImagesOnline_Selection.Visibility = RadioImagesOnline_ThemaStandard.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            TextBoxImagesOnline_Selection.Visibility = RadioImagesOnline_ThemaCustomer.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
        }

        private void RadioImagesOnline_ThemaStandard_Click(object sender, RoutedEventArgs e)
        {
            UpdateControlsImagesOnline();
        }

        private void RadioImagesOnline_ThemaCustomer_Click(object sender, RoutedEventArgs e)
        {
            UpdateControlsImagesOnline();
            TextBoxImagesOnline_Selection.Focus();
        }

        private void ButtonApplySettings_Click(object sender, RoutedEventArgs e)
        {
            ButtonApplySettings.IsEnabled = false;
            bool bObjectImageActive = false;
            // The counters start at -1 so that after the loop each one holds the index of the
            // focused object. If none has focus, the index ends at the last element.
            int nObjectImageActive = -1;
            foreach (MyImageControl my in ArrayImages)
            {
                nObjectImageActive++;
                if (my.m_bHasFocus)
                {
                    bObjectImageActive = true;
                    break;
                }
            }
            bool bObjectTextActive = false;
            int nObjectTextActive = -1;
            foreach (MyTextControl my in ArrayTexts)
            {
                nObjectTextActive++;
                if (my.m_bHasFocus)
                {
                    bObjectTextActive = true;
                    break;
                }
            }

            m_bApplySettingsRunning = true;

            TextButtonApplySettings.Text = "Speichere aktuelle Seite...";
            // Saving the page may drop the focus flag, so it is set again on the same image and
            // text afterwards.
            SaveSettings2XML(m_strProjectName, false);
            if (bObjectImageActive)
            {
                ((MyImageControl)ArrayImages.GetValue(nObjectImageActive)).m_bHasFocus = true;
            }
            if (bObjectTextActive)
            {
                ((MyTextControl)ArrayTexts.GetValue(nObjectTextActive)).m_bHasFocus = true;
            }

            TextButtonApplySettings.Text = "Speichere Vorgaben...";
            SetVorgaben("CalendarSettings.xml", true);
            SetVorgaben("Vorgaben.xml", false);

            if ((bool)CheckApply_Images.IsChecked)
            {
                if ((bool)CheckApply_Images_Content.IsChecked)
                {
                    int nPageEnd = 1;
                    // Page 0 is only included when the cover option is checked; collages always
                    // start at page 1.
                    int nStart = (bool)CheckApply_2Cover.IsChecked ? 0 : 1;
                    switch (m_nProductType)
                    {
                        case 0:
                            nPageEnd = 12;
                            break;
                        case 1:
                            nPageEnd = 12;
                            break;
                        case PRODUCT_FOTOBUCH:
                            nPageEnd = 24;
                            break;
                        case PRODUCT_PLANER_WOCHEN:
                            nPageEnd = m_nNumberOfWeeks;
                            break;
                        case PRODUCT_COLLAGE:
                            nPageEnd = m_nNrOfPages;
                            nStart = 1;
                            break;
                        case PRODUCT_JAHRESUHR:
                            nPageEnd = 19;
                            break;
                        case PRODUCT_USER:
                            break;
                    }
                    using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // The active image's file of the current month is copied to the same slot
                        // on every other page. Without a focused image the index points at the
                        // last slot.
                        string strImagePath = m_strProjectName + "/" + "images/image_" + m_nYear + "_" + m_nMonth + "_" + nObjectImageActive + ".png";
                        if (myIsolatedStorage.FileExists(strImagePath))
                        {
                            for (int i = nStart; i <= nPageEnd; i++)
                            {
                                string strSavePath = m_strProjectName + "/" + "images/image_" + m_nYear + "_" + i + "_" + nObjectImageActive + ".png";
                                // Skips the current page so the file is not copied onto itself.
                                if (!strImagePath.Equals(strSavePath))
                                {
                                    // Overwrites any existing image in that slot on the target
                                    // pages.
                                    myIsolatedStorage.CopyFile(strImagePath, strSavePath, true);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(Application.Current.MainWindow, "Noch keine Bilddatei zur Übernahme gewählt");
                        }
                    }
                }
            }

            TextButtonApplySettings.Text = "Aktualisiere Vorschaubilder...";
            InfoPanel.Visibility = System.Windows.Visibility.Visible;
            SaveAllThumbnailImages();
            InfoPanel.Visibility = System.Windows.Visibility.Hidden;

            Storyboard myStoryboard = (Storyboard)this.TryFindResource("Storyboard_TextApplySetting");
            myStoryboard.Begin();

            ButtonApplySettings.IsEnabled = true;
            TextButtonApplySettings.Text = "Einstellungen übernehmen";

            m_bApplySettingsRunning = false;
            // Saved after the bulk changes so that the whole operation forms one undo step.
            SaveUndoSettings(true);

            this.Cursor = null;
        }

        private void SaveAllThumbnailImages(bool bLargeThumb = false)
        {
            try
            {
                // The current page is stored because the loop below switches through every page to
                // render its preview.
                int nMonth = m_nMonth;
                int nStart = 0;
                int nEnd = 1;

                switch (m_nProductType)
                {
                    case 0:
                    case 1:
                        nEnd = 13;
                        break;
                    case PRODUCT_FOTOBUCH:
                        nEnd = 25;
                        break;
                    case PRODUCT_PLANER_WOCHEN:
                        nEnd = m_nNumberOfWeeks;
                        break;
                    case PRODUCT_COLLAGE:
                    case 11:
                        nEnd = m_nNrOfPages + 1;
                        nStart = 1;
                        break;
                    case PRODUCT_JAHRESUHR:
                        nEnd = 20;
                        break;
                }

                // The upper bound is exclusive. For example 0..12 gives 13 calendar pages
                // including the cover; collages run 1..m_nNrOfPages.
                for (int i = nStart; i < nEnd; i++)
                {
                    if (IsPageInXML(m_nYear, i))
                    {
                        // Turned off while a combo box index is set so the selection handler does
                        // not load the page a second time; the page is then loaded explicitly.
                        m_bHandleDateSelection = false;
                        if (m_nProductType.Equals(PRODUCT_JAHRESUHR))
                        {
                            ComboDay.SelectedIndex = i;
                        }
                        else if (m_nProductType.Equals(PRODUCT_COLLAGE))
                        {
                            // Collage pages start at 1, while the combo box index starts at 0.
                            ComboPage.SelectedIndex = i - 1;
                        }
                        else
                        {
                            ComboMonth.SelectedIndex = i;
                        }
                        m_bHandleDateSelection = true;
                        if (m_nProductType.Equals(PRODUCT_COLLAGE))
                        {
                            GetPageCollage(i);
                        }
                        else
                        {
                            Date_SelectionChanged(false);
                            m_DateControl.UpdateLayout();
                        }
                        // The layout is forced so the preview captures the newly loaded page, not
                        // the previous one.
                        CanvasPage.UpdateLayout();
                        SaveThumbnailImage(bLargeThumb);
                    }
                }

                CanvasBinding.Visibility = Visibility.Visible;

                MakeSmartGuidesVisible(true);

                // Brings back the page that was open before the previews were rendered.
                m_nMonth = nMonth;
                m_bHandleDateSelection = false;
                if (m_nProductType.Equals(PRODUCT_COLLAGE))
                {
                    ComboPage.SelectedIndex = m_nMonth - 1;
                    m_bHandleDateSelection = true;
                    GetPageCollage(ComboPage.SelectedIndex + 1);
                }
                else if (m_nProductType.Equals(PRODUCT_JAHRESUHR))
                {
                    ComboDay.SelectedIndex = m_nMonth;
                    // Sets the year-clock month combo box to a fixed index 12.
                    ComboMonth.SelectedIndex = 12;
                }
                else
                {
                    ComboMonth.SelectedIndex = m_nMonth;
                    m_bHandleDateSelection = true;
                    Date_SelectionChanged(false);
                }
            }
            catch (Exception ex)
            {
                AddError("SaveAllThumbnailImages", ex.Message);
            }
        }
    }
}
