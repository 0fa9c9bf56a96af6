/*
 * Builds and applies the page background rectangle m_RectangleBG from the background controls: a
 * solid colour, a linear or radial gradient, an image from isolated storage, or a tiled pattern.
 * SetBackgroundColor is the central routine. The radio buttons, the pattern combo and the
 * pattern-count control call it once m_bProjectLoaded is set. It chooses the brush from the
 * checked radio button, shows the settings rows that fit that mode, and records an undo step. For
 * image backgrounds, ButtonBackgroundImage_Click imports and saves a picture, and m_SizeBGImage
 * keeps its pixel size. SetBGImagePos then uses m_SizeBGImage and the page size m_sizePage to
 * resize and offset the rectangle, so the image covers the page and the hidden part can be moved
 * with the sliders. ResetBGImagePos sets the rectangle back to page size with no offset.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Win32;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// With bSetBGOpacity set, only the opacity of the current fill changes. Otherwise the
        /// whole brush is rebuilt for the checked mode. bIsTemplate makes image mode read the
        /// monthly image from the template folder instead of the project folder. Any exception is
        /// reported through AddError and not thrown on.
        /// </summary>
        private void SetBackgroundColor(bool bSetBGOpacity = false, bool bIsTemplate = false)
        {
            try
            {
                // The image-specific settings panel is visible only while the image radio button
                // is checked, whichever branch runs below.
                PanelSettings_BackgroundImage.Visibility = RadioBackgroundImage.IsChecked.Value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                // Opacity-only path: the existing brush is changed in place, so the mode, colours
                // and image stay as they are.
                if (bSetBGOpacity)
                {
                    var opacity = m_RectangleBG.Fill;
                    if (opacity is null) return;
                    // The slider value is a transparency percentage turned into opacity, e.g. 30
                    // gives (100 - 30) / 100 = 0.7.
                    opacity.Opacity = (100 - System.Convert.ToDouble(BGImageTransparenz.Value)) / 100.0;
                    m_RectangleBG.Fill = opacity;

                    // An undo step is recorded only when m_bUndoRunning and
                    // m_bUpdateControlsRunning are clear, m_bUpdateControls is set and a project
                    // is loaded. Changes made while those flags block it are not recorded.
                    if (!m_bUndoRunning && m_bUpdateControls && !m_bUpdateControlsRunning && m_bProjectLoaded)
                    {
                        SaveUndoSettings();
                    }

                    return;
                }

                // The pending first colour is taken over here. m_colorBG02 is used as it stands.
                m_colorBG01 = m_colorBG01New;

                // Row height used for the settings rows. 0 collapses a row and 26 shows it. Each
                // branch sets it before assigning each group of rows.
                int nRowMargin = 0;
                // Solid mode: the settings grid is hidden and only the first colour picker stays
                // visible.
                if (RadioBackgroundSolid.IsChecked.Value)
                {
                    ResetBGImagePos();

                    GridBackgroundSettings.Visibility = System.Windows.Visibility.Hidden;
                    ColorPickerBackground1.Visibility = System.Windows.Visibility.Visible;
                    ColorPickerBackground2.Visibility = System.Windows.Visibility.Hidden;
                    ButtonBackgroundImage.Visibility = System.Windows.Visibility.Hidden;
                    ComboBackgroundPatterns.Visibility = System.Windows.Visibility.Hidden;

                    this.GridBackgroundRadios.RowDefinitions[5].Height = new GridLength(0);

                    // Only m_colorBG01 is used. The second colour is ignored in this mode.
                    SolidColorBrush semiTransBrush = new SolidColorBrush(m_colorBG01);
                    m_RectangleBG.Fill = semiTransBrush;

                }
                else if (RadioBackgroundLinearGradient.IsChecked.Value)
                {
                    ResetBGImagePos();
                    GridBackgroundSettings.Visibility = System.Windows.Visibility.Visible;

                    // Linear mode shows settings rows 0–3 and collapses rows 4–8.
                    nRowMargin = 26;
                    GridBackgroundSettings.RowDefinitions[0].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[0].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[1].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[2].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[3].Height = new GridLength(nRowMargin);

                    nRowMargin = 0;
                    GridBackgroundSettings.RowDefinitions[4].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[5].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[6].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[7].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[8].Height = new GridLength(nRowMargin);

                    ColorPickerBackground1.Visibility = System.Windows.Visibility.Visible;
                    ColorPickerBackground2.Visibility = System.Windows.Visibility.Visible;
                    ButtonBackgroundImage.Visibility = System.Windows.Visibility.Hidden;
                    ComboBackgroundPatterns.Visibility = System.Windows.Visibility.Hidden;

                    GridBackgroundRadios.RowDefinitions[5].Height = new GridLength(0);

                    LinearGradientBrush newLinGrBrush = new LinearGradientBrush();

                    // The percentage controls become relative brush coordinates, e.g. StartX 0,
                    // StartY 50, EndX 100, EndY 50 give a left-to-right gradient through the
                    // vertical middle.
                    newLinGrBrush.StartPoint = new Point(System.Convert.ToDouble(LinearGradientStartX.Value)/100.0, System.Convert.ToDouble(LinearGradientStartY.Value)/100.0);
                    newLinGrBrush.EndPoint = new Point(System.Convert.ToDouble(LinearGradientEndX.Value)/100.0, System.Convert.ToDouble(LinearGradientEndY.Value)/100.0);

                    // Two stops: the first colour at offset 0 and the second at offset 1, blended
                    // evenly in between.
                    GradientStop stop01 = new GradientStop();
                    stop01.Color = m_colorBG01;
                    stop01.Offset = 0.0;

                    newLinGrBrush.GradientStops.Add(stop01);

                    GradientStop stop02 = new GradientStop();
                    stop02.Color = m_colorBG02;
                    stop02.Offset = 1.0;
                    newLinGrBrush.GradientStops.Add(stop02);

                    m_RectangleBG.Fill = newLinGrBrush;
                }
                else if (RadioBackgroundRadialGradient.IsChecked.Value)
                {
                    ResetBGImagePos();
                    GridBackgroundSettings.Visibility = System.Windows.Visibility.Visible;
                    // nRowMargin is still 0 here, so rows 0–3 and 8 collapse. Rows 4–7 are shown
                    // with height 26.
                    GridBackgroundSettings.RowDefinitions[0].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[0].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[1].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[2].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[3].Height = new GridLength(nRowMargin);

                    GridBackgroundSettings.RowDefinitions[8].Height = new GridLength(nRowMargin);

                    nRowMargin = 26;
                    GridBackgroundSettings.RowDefinitions[4].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[5].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[6].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[7].Height = new GridLength(nRowMargin);

                    ColorPickerBackground1.Visibility = System.Windows.Visibility.Visible;
                    ColorPickerBackground2.Visibility = System.Windows.Visibility.Visible;
                    ButtonBackgroundImage.Visibility = System.Windows.Visibility.Hidden;
                    ComboBackgroundPatterns.Visibility = System.Windows.Visibility.Hidden;

                    GridBackgroundRadios.RowDefinitions[5].Height = new GridLength(0);

                    RadialGradientBrush newRadGrBrush = new RadialGradientBrush();

                    // Center and GradientOrigin come from the same controls, so the gradient
                    // spreads evenly from its centre. Both are percentages divided by 100.
                    newRadGrBrush.Center = new Point(System.Convert.ToDouble(RadialGradientCenterX.Value) / 100.0, System.Convert.ToDouble(RadialGradientCenterY.Value) / 100.0);
                    newRadGrBrush.GradientOrigin = new Point(System.Convert.ToDouble(RadialGradientCenterX.Value) / 100.0, System.Convert.ToDouble(RadialGradientCenterY.Value) / 100.0);
                    // Radii are also relative, e.g. a RadiusX value of 50 covers half the
                    // rectangle's width.
                    newRadGrBrush.RadiusX = System.Convert.ToDouble(RadialGradientRadiusX.Value) / 100.0;
                    newRadGrBrush.RadiusY = System.Convert.ToDouble(RadialGradientRadiusY.Value) / 100.0;

                    GradientStop stop01 = new GradientStop();
                    stop01.Color = m_colorBG01;
                    stop01.Offset = 0.0;

                    newRadGrBrush.GradientStops.Add(stop01);

                    GradientStop stop02 = new GradientStop();
                    stop02.Color = m_colorBG02;
                    stop02.Offset = 1.0;
                    newRadGrBrush.GradientStops.Add(stop02);

                    m_RectangleBG.Fill = newRadGrBrush;
                }
                else if (RadioBackgroundImage.IsChecked.Value)
                {
                    // Image mode collapses rows 0–7 and shows only row 8. The colour pickers are
                    // hidden and the image button is shown.
                    GridBackgroundSettings.Visibility = System.Windows.Visibility.Visible;
                    GridBackgroundSettings.RowDefinitions[0].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[1].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[2].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[3].Height = new GridLength(nRowMargin);

                    GridBackgroundSettings.RowDefinitions[4].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[5].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[6].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[7].Height = new GridLength(nRowMargin);

                    nRowMargin = 26;
                    GridBackgroundSettings.RowDefinitions[8].Height = new GridLength(nRowMargin);

                    ColorPickerBackground1.Visibility = System.Windows.Visibility.Hidden;
                    ColorPickerBackground2.Visibility = System.Windows.Visibility.Hidden;
                    ButtonBackgroundImage.Visibility = System.Windows.Visibility.Visible;
                    ComboBackgroundPatterns.Visibility = System.Windows.Visibility.Hidden;

                    GridBackgroundRadios.RowDefinitions[5].Height = new GridLength(0);

                    ImageBrush bgBrush = new ImageBrush();

                    using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // The image for the current year and month is stored per project as
                        // images/image_<year>_<month>_bg.png. The default image path below always
                        // uses the project folder, even for templates.
                        string strIsolatedStorageImage = m_strProjectName + @"/images/image_" + m_nYear.ToString() + @"_" + m_nMonth.ToString() + @"_bg.png";
                        if (bIsTemplate)
                        {
                            strIsolatedStorageImage = @"/templates/temp/images/image_" + m_nYear.ToString() + @"_" + m_nMonth.ToString() + @"_bg.png";
                        }
                        string strIsolatedStorageDefaultImage = m_strProjectName + @"/images/default_bg.png";
                        if (isoFile.FileExists(strIsolatedStorageImage))
                        {
                            using (var isoStream = isoFile.OpenFile(strIsolatedStorageImage, FileMode.Open, FileAccess.Read))
                            {
                                BitmapImage imgSource = new BitmapImage();
                                RenderOptions.SetBitmapScalingMode(imgSource, BitmapScalingMode.NearestNeighbor);
                                imgSource.BeginInit();
                                // OnLoad decodes the whole bitmap during EndInit, so the stream
                                // can be closed when the using block ends.
                                imgSource.CacheOption = BitmapCacheOption.OnLoad;
                                imgSource.StreamSource = isoStream;
                                imgSource.EndInit();
                                GC.Collect();

                                bgBrush.ImageSource = imgSource;
                                // The pixel size is stored for SetBGImagePos, which uses it to
                                // work out the crop offset.
                                m_SizeBGImage.Width = imgSource.PixelWidth;
                                m_SizeBGImage.Height = imgSource.PixelHeight;

                                imgSource = null;
                            }
                        }
                        else if (isoFile.FileExists(strIsolatedStorageDefaultImage))
                        {
                            // If there is no monthly image, the project's default image is copied
                            // to the monthly path (overwriting) and loaded from there. Later calls
                            // then find the monthly file directly.
                            isoFile.CopyFile(strIsolatedStorageDefaultImage, strIsolatedStorageImage, true);

                            if (isoFile.FileExists(strIsolatedStorageImage))
                            {
                                using (var isoStream = isoFile.OpenFile(strIsolatedStorageImage, FileMode.Open, FileAccess.Read))
                                {

                                    BitmapImage imgSource = new BitmapImage();
                                    RenderOptions.SetBitmapScalingMode(imgSource, BitmapScalingMode.NearestNeighbor);
                                    imgSource.BeginInit();
                                    imgSource.CacheOption = BitmapCacheOption.OnLoad;
                                    imgSource.StreamSource = isoStream;
                                    imgSource.EndInit();

                                    bgBrush.ImageSource = imgSource;
                                    m_SizeBGImage.Width = imgSource.PixelWidth;
                                    m_SizeBGImage.Height = imgSource.PixelHeight;

                                    imgSource = null;
                                }
                            }
                        }
                        else
                        {
                            // Last fallback is the bundled Images\001.jpg. m_SizeBGImage is not
                            // updated here, so positioning uses the size already stored.
                            bgBrush.ImageSource = new BitmapImage(new System.Uri(BaseUriHelper.GetBaseUri(this), @"Images\001.jpg"));
                        }

                        // UniformToFill keeps the aspect ratio and crops the overflow.
                        // SetBGImagePos then enlarges and shifts the rectangle to choose which
                        // part shows.
                        bgBrush.Stretch = Stretch.UniformToFill;
                        bgBrush.Opacity = (100 - System.Convert.ToDouble(BGImageTransparenz.Value)) / 100.0;
                        m_RectangleBG.Fill = bgBrush;

                        // Called only after the new brush is assigned. It returns at once unless
                        // m_bUpdateControls is set.
                        SetBGImagePos();
                    }

                    bgBrush = null;
                }
                else if (RadioBackgroundPattern.IsChecked.Value)
                {
                    // Pattern mode shows row 8 of the settings grid and row 5 of the radio grid,
                    // where the pattern combo sits.
                    ResetBGImagePos();

                    GridBackgroundSettings.Visibility = System.Windows.Visibility.Visible;
                    GridBackgroundSettings.RowDefinitions[0].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[1].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[2].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[3].Height = new GridLength(nRowMargin);

                    GridBackgroundSettings.RowDefinitions[4].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[5].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[6].Height = new GridLength(nRowMargin);
                    GridBackgroundSettings.RowDefinitions[7].Height = new GridLength(nRowMargin);

                    nRowMargin = 26;
                    GridBackgroundSettings.RowDefinitions[8].Height = new GridLength(nRowMargin);

                    ColorPickerBackground1.Visibility = System.Windows.Visibility.Hidden;
                    ColorPickerBackground2.Visibility = System.Windows.Visibility.Hidden;
                    ButtonBackgroundImage.Visibility = System.Windows.Visibility.Hidden;
                    ComboBackgroundPatterns.Visibility = System.Windows.Visibility.Visible;

                    GridBackgroundRadios.RowDefinitions[5].Height = new GridLength(nRowMargin);

                    // Schraffur erstellen
                    string strPattern = (ComboBackgroundPatterns.SelectedItem as ComboBoxItem).Tag.ToString();
                    BitmapImage bitmapImageFill = new BitmapImage();
                    bitmapImageFill.BeginInit();
                    bitmapImageFill.UriSource = new System.Uri(BaseUriHelper.GetBaseUri(this), @"Pattern\" + strPattern + @".png");
                    bitmapImageFill.EndInit();

                    ImageBrush imgBrush = new ImageBrush(bitmapImageFill);

                    // The control value is the number of tiles across the canvas. Integer division
                    // gives the tile width, and the height keeps the pattern's aspect ratio. E.g.
                    // canvas 2000 wide, 8 tiles, 100×50 pattern: 2000 / 8 = 250 wide and 250 × 50
                    // / 100 = 125 high. A value of 0 throws and is reported by the catch.
                    int nNewDrawingWidth = System.Convert.ToInt32(BackgroundPatternsAnzahl.Value);
                    int nDrawVeryWidth = System.Convert.ToInt32(CanvasPage.Width) / nNewDrawingWidth;
                    int nDrawVeryHeight = nDrawVeryWidth * bitmapImageFill.PixelHeight / bitmapImageFill.PixelWidth;
                    imgBrush.Viewport = new Rect(0, 0, nDrawVeryWidth, nDrawVeryHeight);
                    // Absolute units make the viewport size in canvas pixels, so the tile size
                    // does not depend on the rectangle's bounds.
                    imgBrush.ViewportUnits = BrushMappingMode.Absolute;
                    imgBrush.TileMode = TileMode.Tile;

                    imgBrush.Opacity = (100 - System.Convert.ToDouble(BGImageTransparenz.Value)) / 100.0;
                    m_RectangleBG.Fill = imgBrush;
                    // The chosen pattern name is kept so SelectImageBackgroundPattern can restore
                    // the combo selection.
                    m_strBGpatternImage = strPattern;
                }

                if (!m_bUndoRunning && m_bUpdateControls && !m_bUpdateControlsRunning && m_bProjectLoaded)
                {
                    SaveUndoSettings();
                }

            }
            catch (Exception ex)
            {
                // Errors are reported under the method name instead of being thrown, so a failed
                // brush leaves the previous fill in place.
                AddError("SetBackgroundColor", ex.Message);
            }
        }

        /// <summary>
        /// m_nColorButtonPressed records which button opened the picker, 0 for the first colour and
        /// 1 for the second. SetSelectedColor starts from that colour.
        /// </summary>
        private void ColorPickerBackground1_Click(object sender, RoutedEventArgs e)
        {
            m_nColorButtonPressed = 0;
            SetSelectedColor(m_colorBG01);
        }

        private void ColorPickerBackground2_Click(object sender, RoutedEventArgs e)
        {
            m_nColorButtonPressed = 1;
            SetSelectedColor(m_colorBG02);
        }

        /// <summary>
        /// All radio handlers ignore clicks until a project is loaded and then rebuild the
        /// background from the newly checked mode.
        /// </summary>
        private void RadioBackgroundSolid_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bProjectLoaded)
            {
                return;
            }

            SetBackgroundColor();
        }

        private void RadioBackgroundLinearGradient_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bProjectLoaded)
            {
                return;
            }

            SetBackgroundColor();
        }

        private void RadioBackgroundRadialGradient_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bProjectLoaded)
            {
                return;
            }

            SetBackgroundColor();
        }

        private void RadioBackgroundImage_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bProjectLoaded)
            {
                return;
            }

            SetBackgroundColor();
        }

        private void RadioBackgroundPattern_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bProjectLoaded)
            {
                return;
            }

            SetBackgroundColor();
        }

        /// <summary>
        /// Ignored before a project is loaded, so filling or selecting the combo during loading
        /// does not rebuild the background.
        /// </summary>
        private void ComboBackgroundPatterns_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bProjectLoaded)
            {
                return;
            }

            SetBackgroundColor();
        }

        /// <summary>
        /// Matches by exact, case-sensitive Tag text and stops at the first match. The field is set
        /// even when no item matches, and then the combo selection stays as it was. Changing the
        /// selection raises SelectionChanged, which rebuilds the brush once a project is loaded.
        /// </summary>
        public void SelectImageBackgroundPattern(string strImage)
        {
            m_strBGpatternImage = strImage;
            foreach (ComboBoxItem item in ComboBackgroundPatterns.Items)
            {
                if (item.Tag.ToString().Equals(strImage))
                {
                    ComboBackgroundPatterns.SelectedItem = item;
                    break;
                }
            }
        }

        private void BackgroundPatternsAnzahl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bProjectLoaded)
            {
                return;
            }

            // An empty input gives a null value. The previous value is written back, which raises
            // this handler again with a valid value.
            if (e.NewValue is null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                BackgroundPatternsAnzahl.Value = System.Convert.ToInt32(e.OldValue);
                return;
            }

            SetBackgroundColor();
        }

        /// <summary>
        /// Imports a user-chosen picture, scales it down if needed, saves it as the PNG for the
        /// current year and month in isolated storage, and applies it as the background brush.
        /// </summary>
        private void ButtonBackgroundImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                openFileDialog.Filter = "Bilddateien (*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif";
                if (openFileDialog.ShowDialog().Value)
                {
                    FileInfo fileInfo = new FileInfo(openFileDialog.FileName);
                    string newFileWithPath = m_strProjectName + @"/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_bg.png";

                    // This frame is used only to read the original pixel size before deciding
                    // whether to scale.
                    BitmapFrame originalImage = BitmapFrame.Create(fileInfo.OpenRead());
                    int nImgW = originalImage.PixelWidth;
                    int nImgH = originalImage.PixelHeight;
                    // The target width is the larger canvas side. Above a canvas width of 5362 it
                    // is two thirds of the width instead. E.g. 3000×4200 gives 4200, while
                    // 6000×4000 gives 4000.
                    int nPageSize = Math.Max(System.Convert.ToInt32(CanvasPage.Width), System.Convert.ToInt32(CanvasPage.Height));
                    if (CanvasPage.Width > 5362.0)
                    {
                        nPageSize = System.Convert.ToInt32(CanvasPage.Width * 2 / 3);
                    }
                    using (Stream sourceStream = fileInfo.OpenRead())
                    {

                        BitmapImage bMapImage = new BitmapImage();
                        RenderOptions.SetBitmapScalingMode(bMapImage, BitmapScalingMode.NearestNeighbor);
                        bMapImage.BeginInit();
                        // Only images wider than the target are scaled. With only DecodePixelWidth
                        // set, the decoder keeps the aspect ratio, so the height shrinks in
                        // proportion.
                        if (nImgW > nPageSize)
                        {
                            bMapImage.DecodePixelWidth = nPageSize;
                        }
                        bMapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bMapImage.StreamSource = sourceStream;
                        bMapImage.EndInit();

                        // The size stored is the decoded (possibly reduced) size, and it is the
                        // same size that is saved to storage.
                        m_SizeBGImage.Width = bMapImage.PixelWidth;
                        m_SizeBGImage.Height = bMapImage.PixelHeight;

                        // The reset centres the sliders and the rectangle, and SetBGImagePos then
                        // sizes it for the new image's aspect ratio. SetBGImagePos does nothing
                        // unless image mode is checked.
                        ResetBGImagePos();
                        SetBGImagePos();

                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(bMapImage));

                        using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // The project's images folder is created on first use so CreateFile
                            // does not fail on a missing directory.
                            if (!isoFile.DirectoryExists(m_strProjectName + @"/images"))
                            {
                                isoFile.CreateDirectory(m_strProjectName + @"/images");
                            }

                            try
                            {
                                using (var isoStream = isoFile.CreateFile(newFileWithPath))
                                {
                                    try
                                    {
                                        // A failed save is only reported. The brush below is still
                                        // applied from the in-memory bitmap, so the display can
                                        // differ from what is stored.
                                        encoder.Save(isoStream);
                                    }
                                    catch (Exception ex)
                                    {
                                        AddError("ButtonBackgroundImage_Click", ex.Message);
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                AddError("ButtonBackgroundImage_Click", ex.Message);
                            }

                        }

                        ImageBrush bgBrush = new ImageBrush();
                        bgBrush.ImageSource = bMapImage;
                        bgBrush.Stretch = Stretch.UniformToFill;
                        bgBrush.Opacity = (100 - System.Convert.ToDouble(BGImageTransparenz.Value)) / 100.0;
                        m_RectangleBG.Fill = bgBrush;
                    }

                    // Runs only after a file was chosen and processed without an exception
                    // escaping to the outer catch.
                    GetAvailableIS();
                }
            }
            catch (Exception ex)
            {
                AddError("ButtonBackgroundImage_Click", ex.Message);
            }
        }

        /// <summary>
        /// Both slider handlers ignore changes while updates are off or running, so values set by
        /// code do not move the image.
        /// </summary>
        private void SliderBGImageSectionV_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            SetBGImagePos();
        }

        private void SliderBGImageSectionH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            SetBGImagePos();
        }

        /// <summary>
        /// Sets the rectangle back to exactly page size with zero margin and centres both sliders.
        /// Each branch in SetBackgroundColor except image mode calls it first, so a crop offset
        /// never carries over into the other modes.
        /// </summary>
        private void ResetBGImagePos()
        {
            SliderBGImageSectionV.Value = 0.0;
            SliderBGImageSectionH.Value = 0.0;

            m_RectangleBG.Width = m_sizePage.Width;
            m_RectangleBG.Height = m_sizePage.Height;


            m_RectangleBG.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
        }

        /// <summary>
        /// Enlarges the rectangle along one axis so the image fills the page without distortion,
        /// and shifts it by a margin taken from the matching slider. It acts only in image mode
        /// with m_bUpdateControls set.
        /// </summary>
        private void SetBGImagePos()
        {
            if (!m_bUpdateControls || !RadioBackgroundImage.IsChecked.Value)
            {
                return;
            }

            try
            {

                bool bAdjustWidth = false;
                bool bAdjustHeight = false;

                // The rectangle starts at page size with zero margin on every call, so the margins
                // below are absolute and never add up.
                m_RectangleBG.Width = m_sizePage.Width;
                m_RectangleBG.Height = m_sizePage.Height;
                m_RectangleBG.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);

                // Comparing aspect ratios decides which axis overflows. A relatively wider image
                // overflows horizontally, and a relatively taller image overflows vertically.
                // Equal ratios need no adjustment.
                double dRatioImg = m_SizeBGImage.Width / m_SizeBGImage.Height;
                double dRatioSite = m_sizePage.Width / m_sizePage.Height;

                //Breiter als hoch = X Anpassen
                if (dRatioImg > dRatioSite)
                {
                    bAdjustHeight = true;
                }
                else if (dRatioSite > dRatioImg)
                {
                    bAdjustWidth = true;
                }


                if (bAdjustWidth) 
                {
                    // Despite the name, this is the rectangle height when it has page width.
                    // dDiffX is half the vertical overflow. E.g. page 1000×700 with a 1000×1400
                    // image gives 1400, so dDiffX = (1400 - 700) / 2 = 350.
                    double dImgSizeW = m_sizePage.Width * m_SizeBGImage.Height / m_SizeBGImage.Width;

                    double dDiffX = dImgSizeW - m_sizePage.Height;
                    dDiffX = dDiffX / 2.0;

                    double dDiffXPercent = dDiffX / dImgSizeW * 100.0;
                    // An overflow of 1% or less of the scaled size is not worth offering, so the
                    // sliders are hidden and the rectangle stays page-sized.
                    if (dDiffXPercent > 1.0)
                    {
                        SliderBGImageSectionV.Visibility = TextBGImageSectionPosition.Visibility = System.Windows.Visibility.Visible;
                        SliderBGImageSectionH.Visibility = System.Windows.Visibility.Hidden;

                        m_RectangleBG.Width = m_sizePage.Width;
                        m_RectangleBG.Height = m_sizePage.Width * m_SizeBGImage.Height / m_SizeBGImage.Width;
                        // The offset is split into tenths. A slider value of 0 gives a top margin
                        // of -dDiffX, which centres the image. 10 gives -2·dDiffX, showing the
                        // bottom edge, and -10 gives 0, showing the top edge. ToInt16 rounds the
                        // slider to whole steps.
                        double dStep = dDiffX / 10;
                        m_RectangleBG.Margin = new Thickness(0.0, (dStep * -10.0) - (dStep * System.Convert.ToInt16(SliderBGImageSectionV.Value)), 0.0, 0.0);
                    }
                    else
                    {
                        SliderBGImageSectionV.Visibility = SliderBGImageSectionH.Visibility = TextBGImageSectionPosition.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                else if (bAdjustHeight)
                {
                    // Horizontal case: the rectangle width at page height. E.g. page 1000×700 with
                    // a 2000×1000 image gives 1400, so dDiffY = 200 and the overflow is 200 / 1400
                    // ≈ 14%.
                    double dImgSizeH = m_sizePage.Height * m_SizeBGImage.Width / m_SizeBGImage.Height;

                    double dDiffY = dImgSizeH - m_sizePage.Width;
                    dDiffY = dDiffY / 2.0;

                    double dDiffYPercent = dDiffY / dImgSizeH * 100.0;
                    if (dDiffYPercent > 1.0)
                    {
                        SliderBGImageSectionV.Visibility = System.Windows.Visibility.Hidden;
                        SliderBGImageSectionH.Visibility = System.Windows.Visibility.Visible;
                        TextBGImageSectionPosition.Visibility = System.Windows.Visibility.Visible;

                        m_RectangleBG.Height = m_sizePage.Height;
                        m_RectangleBG.Width = m_sizePage.Height * m_SizeBGImage.Width / m_SizeBGImage.Height;
                        // In the example above dStep is 20. A slider value of 0 gives a left
                        // margin of -200 (centred), 10 gives 0 (left edge shown) and -10 gives
                        // -400 (right edge shown). The sign runs opposite to the vertical slider.
                        double dStep = dDiffY / 10;
                        m_RectangleBG.Margin = new Thickness((dStep * -10.0) + (dStep * System.Convert.ToInt16(SliderBGImageSectionH.Value)), 0.0, 0.0, 0.0);
                    }
                    else
                    {
                        SliderBGImageSectionV.Visibility = SliderBGImageSectionH.Visibility = TextBGImageSectionPosition.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                else
                {
                    SliderBGImageSectionV.Visibility = SliderBGImageSectionH.Visibility = TextBGImageSectionPosition.Visibility = System.Windows.Visibility.Hidden;
                }

                // The same undo conditions as in SetBackgroundColor apply, so each slider move
                // that passes the guards records one undo step.
                if (!m_bUndoRunning && m_bUpdateControls && !m_bUpdateControlsRunning && m_bProjectLoaded)
                {
                    SaveUndoSettings();
                }

            }
            catch (Exception ex)
            {
                AddError("SetBGImagePos", ex.Message);
            }

        }

        /// <summary>
        /// The position is reset before rotating by 90.0. The left rotation passes -90.0 with no
        /// reset.
        /// </summary>
        private void ButtonRotateBackgroundImage90Right_Click(object sender, RoutedEventArgs e)
        {
            ResetBGImagePos();

            RotateBackgroundImage(90.0);
        }

        private void ButtonRotateBackgroundImage90Left_Click(object sender, RoutedEventArgs e)
        {
            RotateBackgroundImage(-90.0);
        }
    }
}
