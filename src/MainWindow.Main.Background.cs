/*
 * Builds the fill of the page background rectangle from whichever background radio is checked: a
 * solid colour, a linear or radial gradient, an image from isolated storage, or a tiled pattern.
 * It also shows only the settings rows that mode uses. Handlers for the radios, the pattern combo,
 * BackgroundPatternsAnzahl, the colour buttons and the position sliders all lead into
 * SetBackgroundColor or SetBGImagePos, and most of them wait until a project is loaded. Picking an
 * image file scales it to the canvas, stores it as PNG at the project's year and month path that
 * SetBackgroundColor reads later, and applies it at once. SetBGImagePos crops an image whose
 * aspect differs from the page by enlarging the rectangle and shifting its margin; ResetBGImagePos
 * puts the rectangle back to page size.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Rebuilds m_RectangleBG.Fill for the checked background mode and adjusts the settings
        /// grids to match. With bSetBGOpacity it only changes the opacity of the current fill.
        /// bIsTemplate switches the image lookup to the template folder.
        /// </summary>
        private void SetBackgroundColor(bool bSetBGOpacity = false, bool bIsTemplate = false)
        {
            try
            {
                // This runs before the opacity-only early return, so the image panel follows
                // RadioBackgroundImage in both paths.
                PanelSettings_BackgroundImage.Visibility = RadioBackgroundImage.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;

                // The opacity-only path keeps the existing brush and changes its Opacity, so
                // gradients, images and patterns keep their other settings.
                if (bSetBGOpacity == true)
                {
                    Brush b = m_RectangleBG.Fill;
                    // Without a fill there is nothing to fade, and the method returns without
                    // recording undo.
                    if (b == null) return;

                    // The opacity is the inverse of BGImageTransparenz as a fraction: a value of
                    // 30 gives (100 - 30) / 100 = 0.7, 0 is fully opaque and 100 is invisible.
                    b.Opacity = (100.0 - Convert.ToDouble(BGImageTransparenz.Value)) / 100.0;
                    m_RectangleBG.Fill = b;

                    // Undo is saved only when no undo is being replayed, control updates are
                    // enabled and not already running, and a project is loaded. This keeps
                    // programmatic changes out of the undo history.
                    if (!m_bUndoRunning && m_bUpdateControls == true && !m_bUpdateControlsRunning == true && m_bProjectLoaded == true) SaveUndoSettings();

                    return;
                }

                // Commits the pending first colour. The second colour, m_colorBG02, is used as it
                // stands.
                m_colorBG01 = m_colorBG01New;                

                // nApplauseMarginTop holds the row height in use: 0 collapses a row and 26 shows
                // it.
                int nApplauseMarginTop = 0;
                if (RadioBackgroundSolid.IsChecked == true)
                {
                    // Modes other than image reset the sliders and the rectangle to page size, so
                    // a crop offset left from an earlier image cannot shift this fill.
                    ResetBGImagePos();

                    GridBackgroundSettings.Visibility = Visibility.Hidden;
                    ColorPickerBackground1.Visibility = Visibility.Visible;
                    ColorPickerBackground2.Visibility = Visibility.Hidden;
                    ButtonBackgroundImage.Visibility = Visibility.Hidden;
                    ComboBackgroundPatterns.Visibility = Visibility.Hidden;
                    // Row 5 of GridBackgroundRadios is opened only in pattern mode; every other
                    // mode closes it.
                    GridBackgroundRadios.RowDefinitions[5].Height = new GridLength(0);

                    SolidColorBrush b = new SolidColorBrush(m_colorBG01);
                    m_RectangleBG.Fill = b;
                }
                else if (RadioBackgroundLinearGradient.IsChecked == true)
                {
                    ResetBGImagePos();

                    // In linear mode, rows 0–3 of the settings grid open at 26 and rows 4–8 close.
                    GridBackgroundSettings.Visibility = Visibility.Visible;
                    nApplauseMarginTop = 26;
                    GridBackgroundSettings.RowDefinitions[0].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[0].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[1].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[2].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[3].Height = new GridLength(nApplauseMarginTop);
                    nApplauseMarginTop = 0;
                    GridBackgroundSettings.RowDefinitions[4].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[5].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[6].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[7].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[8].Height = new GridLength(nApplauseMarginTop);
                    ColorPickerBackground1.Visibility = Visibility.Visible;
                    ColorPickerBackground2.Visibility = Visibility.Visible;
                    ButtonBackgroundImage.Visibility = Visibility.Hidden;
                    ComboBackgroundPatterns.Visibility = Visibility.Hidden;
                    GridBackgroundRadios.RowDefinitions[5].Height = new GridLength(0);

                    LinearGradientBrush b = new LinearGradientBrush();
                    // Slider values are percentages turned into relative brush coordinates. For
                    // example, a start of (0, 0) and an end of (100, 100) give a diagonal from (0,
                    // 0) at the top left to (1, 1) at the bottom right.
                    b.StartPoint = new Point(Convert.ToDouble(LinearGradientStartX.Value) / 100, Convert.ToDouble(LinearGradientStartY.Value) / 100);
                    b.EndPoint = new Point(Convert.ToDouble(LinearGradientEndX.Value) / 100, Convert.ToDouble(LinearGradientEndY.Value) / 100);

                    // There are two stops: the first colour at offset 0 and the second colour at
                    // offset 1, blended evenly between them.
                    GradientStop gs = new GradientStop();
                    gs.Color = m_colorBG01;
                    gs.Offset = 0;
                    b.GradientStops.Add(gs);

                    GradientStop gs2 = new GradientStop();
                    gs2.Color = m_colorBG02;
                    gs2.Offset = 1;
                    b.GradientStops.Add(gs2);

                    m_RectangleBG.Fill = b;
                }
                else if (RadioBackgroundRadialGradient.IsChecked == true)
                {
                    ResetBGImagePos();

                    // nApplauseMarginTop is still 0 here, so rows 0–3 and 8 close. After it is set
                    // to 26, rows 4–7 open for the radial settings.
                    GridBackgroundSettings.Visibility = Visibility.Visible;
                    GridBackgroundSettings.RowDefinitions[0].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[0].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[1].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[2].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[3].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[8].Height = new GridLength(nApplauseMarginTop);
                    nApplauseMarginTop = 26;
                    GridBackgroundSettings.RowDefinitions[4].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[5].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[6].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[7].Height = new GridLength(nApplauseMarginTop);
                    ColorPickerBackground1.Visibility = Visibility.Visible;
                    ColorPickerBackground2.Visibility = Visibility.Visible;
                    ButtonBackgroundImage.Visibility = Visibility.Hidden;
                    ComboBackgroundPatterns.Visibility = Visibility.Hidden;
                    GridBackgroundRadios.RowDefinitions[5].Height = new GridLength(0);

                    RadialGradientBrush b = new RadialGradientBrush();
                    // Center and GradientOrigin use the same slider values, so the gradient
                    // spreads out from its own centre. A radius slider at 50 gives 0.5, which is
                    // half the rectangle in that axis.
                    b.Center = new Point(Convert.ToDouble(RadialGradientCenterX.Value) / 100, Convert.ToDouble(RadialGradientCenterY.Value) / 100);
                    b.GradientOrigin = new Point(Convert.ToDouble(RadialGradientCenterX.Value) / 100, Convert.ToDouble(RadialGradientCenterY.Value) / 100);
                    b.RadiusX = Convert.ToDouble(RadialGradientRadiusX.Value) / 100;
                    b.RadiusY = Convert.ToDouble(RadialGradientRadiusY.Value) / 100;

                    GradientStop gs = new GradientStop();
                    gs.Color = m_colorBG01;
                    gs.Offset = 0;
                    b.GradientStops.Add(gs);

                    GradientStop gs2 = new GradientStop();
                    gs2.Color = m_colorBG02;
                    gs2.Offset = 1;
                    b.GradientStops.Add(gs2);

                    m_RectangleBG.Fill = b;
                }
                else if (RadioBackgroundImage.IsChecked == true)
                {
                    // In image mode, rows 0–7 close and only row 8 opens. ResetBGImagePos is not
                    // called here, because SetBGImagePos at the end rebuilds the rectangle
                    // geometry and keeps the slider positions.
                    GridBackgroundSettings.Visibility = Visibility.Visible;
                    GridBackgroundSettings.RowDefinitions[0].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[1].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[2].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[3].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[4].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[5].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[6].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[7].Height = new GridLength(nApplauseMarginTop);
                    nApplauseMarginTop = 26;
                    GridBackgroundSettings.RowDefinitions[8].Height = new GridLength(nApplauseMarginTop);
                    ColorPickerBackground1.Visibility = Visibility.Hidden;
                    ColorPickerBackground2.Visibility = Visibility.Hidden;
                    ButtonBackgroundImage.Visibility = Visibility.Visible;
                    ComboBackgroundPatterns.Visibility = Visibility.Hidden;
                    GridBackgroundRadios.RowDefinitions[5].Height = new GridLength(0);

                    ImageBrush b = new ImageBrush();

                    using (IsolatedStorageFile fStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // Year and month are written without padding, so month 3 gives "_3_".
                        // ButtonBackgroundImage_Click writes to this same project path.
                        string strPath = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_bg.png";
                        // The template path replaces the project path completely; it is not
                        // prefixed with m_strProjectName.
                        if (bIsTemplate == true) strPath = "/templates/temp/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_bg.png";

                        string strPathDef = m_strProjectName + "/images/default_bg.png";

                        // The lookup order is: the stored month image; if that is missing, the
                        // project's default_bg.png copied to the month path; if that is missing
                        // too, the image bundled with the application.
                        if (fStore.FileExists(strPath) == true)
                        {
                            using (IsolatedStorageFileStream isoStream = fStore.OpenFile(strPath, FileMode.Open, FileAccess.Read))
                            {
                                BitmapImage bim = new BitmapImage();
                                RenderOptions.SetBitmapScalingMode(bim, BitmapScalingMode.NearestNeighbor);
                                bim.BeginInit();
                                // OnLoad decodes the whole image during EndInit, so the bitmap
                                // stays usable after the using block closes the isolated storage
                                // stream.
                                bim.CacheOption = BitmapCacheOption.OnLoad;
                                bim.StreamSource = isoStream;
                                bim.EndInit();
                                GC.Collect();

                                b.ImageSource = bim;

                                // The pixel size is kept so that SetBGImagePos can compare the
                                // image aspect with the page aspect.
                                m_SizeBGImage.Width = bim.PixelWidth;
                                m_SizeBGImage.Height = bim.PixelHeight;

                                bim = null;
                            }
                        }
                        else
                        {
                            if (fStore.FileExists(strPathDef) == true)
                            {
                                // The default image is copied over the month path with overwrite
                                // on, and existence is checked again before the file is opened.
                                fStore.CopyFile(strPathDef, strPath, true);
                                if (fStore.FileExists(strPath) == true)
                                {
                                    using (IsolatedStorageFileStream isoStream = fStore.OpenFile(strPath, FileMode.Open, FileAccess.Read))
                                    {
                                        BitmapImage bim = new BitmapImage();
                                        RenderOptions.SetBitmapScalingMode(bim, BitmapScalingMode.NearestNeighbor);
                                        bim.BeginInit();
                                        bim.CacheOption = BitmapCacheOption.OnLoad;
                                        bim.StreamSource = isoStream;
                                        bim.EndInit();

                                        b.ImageSource = bim;

                                        m_SizeBGImage.Width = bim.PixelWidth;
                                        m_SizeBGImage.Height = bim.PixelHeight;

                                        bim = null;
                                    }
                                }
                            }
                            else b.ImageSource = new BitmapImage(new Uri(BaseUriHelper.GetBaseUri(this), "Images\\001.jpg"));
                        }
                    }

                    // UniformToFill keeps the image aspect and covers the rectangle. SetBGImagePos
                    // then sizes the rectangle to that aspect, so the visible crop is set by the
                    // margin.
                    b.Stretch = Stretch.UniformToFill;
                    b.Opacity = (100.0 - Convert.ToDouble(BGImageTransparenz.Value)) / 100.0;
                    m_RectangleBG.Fill = b;

                    // This must follow the Fill assignment and the size update above, because it
                    // sizes and offsets the rectangle for this image.
                    SetBGImagePos();
                }
                else if (RadioBackgroundPattern.IsChecked == true)
                {
                    // In pattern mode, the tiles start from the page origin, so any image offset
                    // is cleared first.
                    ResetBGImagePos();

                    GridBackgroundSettings.Visibility = Visibility.Visible;
                    GridBackgroundSettings.RowDefinitions[0].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[1].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[2].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[3].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[4].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[5].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[6].Height = new GridLength(nApplauseMarginTop);
                    GridBackgroundSettings.RowDefinitions[7].Height = new GridLength(nApplauseMarginTop);
                    nApplauseMarginTop = 26;
                    GridBackgroundSettings.RowDefinitions[8].Height = new GridLength(nApplauseMarginTop);
                    ColorPickerBackground1.Visibility = Visibility.Hidden;
                    ColorPickerBackground2.Visibility = Visibility.Hidden;
                    ButtonBackgroundImage.Visibility = Visibility.Hidden;
                    ComboBackgroundPatterns.Visibility = Visibility.Visible;                
                    // Row 5 of GridBackgroundRadios opens only for the pattern controls.
                    GridBackgroundRadios.RowDefinitions[5].Height = new GridLength(26);

                    // The selected item's Tag names a png file in the Pattern folder. The same
                    // string is stored in m_strBGpatternImage and matched by
                    // SelectImageBackgroundPattern.
                    string strItemSelected = (ComboBackgroundPatterns.SelectedItem as ComboBoxItem).Tag.ToString();
                    
                    BitmapImage bim = new BitmapImage();
                    bim.BeginInit();
                    bim.UriSource = new Uri(BaseUriHelper.GetBaseUri(this), "Pattern\\" + strItemSelected + ".png");
                    bim.EndInit();

                    ImageBrush b = new ImageBrush(bim);

                    // Tile width is the canvas width divided by BackgroundPatternsAnzahl, and tile
                    // height keeps the pattern's aspect. For example, a 2000-wide canvas with a
                    // value of 10 gives 200-wide tiles, and a 100×50 pattern then gives tiles 100
                    // high.
                    int nAnzahlMuster = Convert.ToInt32(BackgroundPatternsAnzahl.Value);
                    int nWidthTracker = Convert.ToInt32(CanvasPage.Width) / nAnzahlMuster;
                    int nHeightTracker = (nWidthTracker * bim.PixelHeight) / bim.PixelWidth;
                    b.Viewport = new Rect(0, 0, nWidthTracker, nHeightTracker);
                    // Absolute units put the viewport in page pixels rather than fractions of the
                    // rectangle, and Tile repeats it across the whole fill.
                    b.ViewportUnits = BrushMappingMode.Absolute;
                    b.TileMode = TileMode.Tile;
                    b.Opacity = (100.0 - Convert.ToDouble(BGImageTransparenz.Value)) / 100.0;

                    m_RectangleBG.Fill = b;

                    // Stored so the chosen pattern can be reselected by its Tag later.
                    m_strBGpatternImage = strItemSelected;
                }

                // Undo is recorded once after the fill has been replaced, under the same guard as
                // the opacity path.
                if (!m_bUndoRunning && m_bUpdateControls == true && !m_bUpdateControlsRunning == true && m_bProjectLoaded == true) SaveUndoSettings();
            }
            catch(Exception ex)
            {
                // Any exception is logged under this method's name. Fill and grid changes made
                // before the failure stay in place.
                AddError("SetBackgroundColor", ex.Message);
            }
        }

        /// <summary>
        /// m_nColorButtonPressed set to 0 marks the first background colour as the target of the
        /// shared picker, which is seeded with that colour's current value.
        /// </summary>
        private void ColorPickerBackground1_Click(object sender, RoutedEventArgs e)
        {
            m_nColorButtonPressed = 0;
            SetSelectedColor(m_colorBG01);
        }

        /// <summary>
        /// A value of 1 marks the second colour, used as the end stop of both gradients.
        /// </summary>
        private void ColorPickerBackground2_Click(object sender, RoutedEventArgs e)
        {
            m_nColorButtonPressed = 1;
            SetSelectedColor(m_colorBG02);
        }

        /// <summary>
        /// Radio clicks do nothing until a project is loaded. After that, each click rebuilds the
        /// fill for the newly checked mode.
        /// </summary>
        private void RadioBackgroundSolid_Click(object sender, RoutedEventArgs e)
        {
            if (m_bProjectLoaded == false) return;

            SetBackgroundColor();
        }

        private void RadioBackgroundLinearGradient_Click(object sender, RoutedEventArgs e)
        {
            if (m_bProjectLoaded == false) return;

            SetBackgroundColor();
        }

        private void RadioBackgroundRadialGradient_Click(object sender, RoutedEventArgs e)
        {
            if (m_bProjectLoaded == false) return;

            SetBackgroundColor();
        }

        private void RadioBackgroundImage_Click(object sender, RoutedEventArgs e)
        {
            if (m_bProjectLoaded == false) return;

            SetBackgroundColor();
        }

        private void RadioBackgroundPattern_Click(object sender, RoutedEventArgs e)
        {
            if (m_bProjectLoaded == false) return;

            SetBackgroundColor();
        }

        /// <summary>
        /// A new pattern choice rebuilds the tiled fill with that pattern once a project is loaded.
        /// </summary>
        private void ComboBackgroundPatterns_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bProjectLoaded == false) return;

            SetBackgroundColor();
        }

        /// <summary>
        /// Updates m_strBGpatternImage first, then selects the first combo item whose Tag matches
        /// exactly. Changing the selection raises SelectionChanged, which rebuilds the fill once a
        /// project is loaded. With no match, the combo selection stays as it was but the field is
        /// still updated.
        /// </summary>
        public void SelectImageBackgroundPattern(string strImage)
        {
            m_strBGpatternImage = strImage;

            foreach (ComboBoxItem item in ComboBackgroundPatterns.Items)
            {
                string strCountry = item.Tag.ToString();
                if (strCountry.Equals(strImage) == true)
                {
                    ComboBackgroundPatterns.SelectedItem = item;
                    return;
                }
            }
        }

        /// <summary>
        /// A null NewValue, such as from a cleared field, shows a message and restores the old
        /// value. That restore raises ValueChanged again with a real value, and that second call
        /// rebuilds the tiling.
        /// </summary>
        private void BackgroundPatternsAnzahl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (m_bProjectLoaded == false) return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);                
                BackgroundPatternsAnzahl.Value = Convert.ToInt32(e.OldValue);
                return;
            }

            SetBackgroundColor();
        }

        /// <summary>
        /// Lets the user pick an image file, scales it down to fit the canvas, saves it as the
        /// project's background for the current year and month, and applies it as the fill.
        /// </summary>
        private void ButtonBackgroundImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                openFileDialog.Filter = "Bilddateien (*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif";

                // ShowDialog returns a nullable bool. Cancelling yields false and leaves
                // everything unchanged.
                if (openFileDialog.ShowDialog().Value == true)
                {
                    FileInfo fiImage = new FileInfo(openFileDialog.FileName);
                    // This is the same path that SetBackgroundColor's image branch reads, so a
                    // later rebuild finds this file.
                    string strPath = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_bg.png";

                    // The frame is read only to learn the original pixel width before deciding
                    // whether to decode smaller.
                    BitmapFrame bmpInfo = BitmapFrame.Create(fiImage.OpenRead());
                    int nWidth = bmpInfo.PixelWidth;
                    int nHeight = bmpInfo.PixelHeight;

                    // The limit is the larger canvas side, for example 3000 on a 3000×2000 canvas.
                    // If the canvas is wider than 5362, the limit becomes two-thirds of the width,
                    // for example 4200 on a 6300-wide canvas.
                    int nResizeMax = Math.Max(Convert.ToInt32(this.CanvasPage.Width), Convert.ToInt32(this.CanvasPage.Height));
                    if (CanvasPage.Width > 5362) nResizeMax = Convert.ToInt32(CanvasPage.Width * 2.0 / 3.0);

                    using (Stream imageStreamSource = fiImage.OpenRead())
                    {
                        BitmapImage bim = new BitmapImage();
                        RenderOptions.SetBitmapScalingMode(bim, BitmapScalingMode.NearestNeighbor);
                        bim.BeginInit();
                        // Only the width is limited; WPF keeps the aspect ratio when only
                        // DecodePixelWidth is set. A 5000×2500 image with a 3000 limit decodes to
                        // 3000×1500.
                        if (nWidth > nResizeMax) bim.DecodePixelWidth = nResizeMax;
                        bim.CacheOption = BitmapCacheOption.OnLoad;
                        bim.StreamSource = imageStreamSource;
                        bim.EndInit();

                        // The decoded size, not the file's original size, drives the crop
                        // calculation.
                        m_SizeBGImage.Width = bim.PixelWidth;
                        m_SizeBGImage.Height = bim.PixelHeight;

                        // The sliders are centred and the rectangle reset first, then the crop is
                        // recomputed for the new image's aspect.
                        ResetBGImagePos();
                        SetBGImagePos();

                        // The decoded bitmap is re-encoded as PNG whatever the source format, so
                        // the stored file matches its .png path.
                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(bim));
                        
                        using (IsolatedStorageFile fStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // The project's images folder is created if it is missing, so
                            // CreateFile can succeed.
                            if (!fStore.DirectoryExists(m_strProjectName + "/images")) fStore.CreateDirectory(m_strProjectName + "/images");

                            // Write errors are logged but not passed on, so the brush below is
                            // still applied and the page shows the image even when saving fails.
                            try
                            {
                                using (IsolatedStorageFileStream fStream = fStore.CreateFile(strPath))
                                {
                                    try { encoder.Save(fStream); }
                                    catch (Exception exStream)
                                    {
                                        AddError("ButtonBackgroundImage_Click", exStream.Message);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                AddError("ButtonBackgroundImage_Click", ex.Message);
                            }
                        }

                        // The brush uses the same stretch and the same transparency-to-opacity
                        // formula as the image branch of SetBackgroundColor.
                        ImageBrush b = new ImageBrush();
                        b.ImageSource = bim;
                        b.Stretch = Stretch.UniformToFill;
                        b.Opacity = (100.0 - Convert.ToDouble(BGImageTransparenz.Value)) / 100.0;
                        m_RectangleBG.Fill = b;
                    }

                    GetAvailableIS();
                }
            }
            catch(Exception ex)
            {
                AddError("ButtonBackgroundImage_Click", ex.Message);
            }
        }

        /// <summary>
        /// Slider moves are ignored while control updates are disabled or running, so programmatic
        /// slider changes do not reposition the image.
        /// </summary>
        private void SliderBGImageSectionV_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true) return;

            SetBGImagePos();
        }
        private void SliderBGImageSectionH_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true) return;

            SetBGImagePos();
        }

        /// <summary>
        /// Centres both sliders (0 means centred in SetBGImagePos) and returns the rectangle to
        /// page size with no offset. Setting the slider values raises their ValueChanged handlers,
        /// and SetBGImagePos returns early unless image mode is active.
        /// </summary>
        private void ResetBGImagePos()
        {
            SliderBGImageSectionV.Value = 0;
            SliderBGImageSectionH.Value = 0;
            m_RectangleBG.Width = m_sizePage.Width;
            m_RectangleBG.Height = m_sizePage.Height;
            m_RectangleBG.Margin = new Thickness(0);
        }

        /// <summary>
        /// Crops the background image to the page. The rectangle is scaled to the image aspect
        /// along the page's shorter-fitting side, and the overflow is shifted by a margin taken
        /// from the vertical or horizontal slider. Only the slider for the overflowing axis is
        /// shown.
        /// </summary>
        private void SetBGImagePos()
        {
            if (m_bUpdateControls == false || RadioBackgroundImage.IsChecked == false) return;

            try
            {
                bool bPortrait = false;
                bool bLandscape = false;

                // The half overflow is split into 50 slider steps, so slider values from -50 to
                // +50 span the full crop.
                byte nIntervals = 50;

                m_RectangleBG.Width = m_sizePage.Width;
                m_RectangleBG.Height = m_sizePage.Height;
                m_RectangleBG.Margin = new Thickness(0);

                // Comparing aspects decides the crop axis. A relatively taller image overflows
                // vertically and a relatively wider one overflows horizontally; equal ratios set
                // neither flag and hide the sliders.
                double fRatioImage = m_SizeBGImage.Width / m_SizeBGImage.Height;
                double fRatioPage = m_sizePage.Width / m_sizePage.Height;

                if (fRatioImage > fRatioPage) bLandscape = true;
                else if (fRatioPage > fRatioImage) bPortrait = true;

                //  Wenn der Ratio halle, keine Verschiebung notwendig!
                if (bPortrait == true)
                {
                    // The image height is scaled to the page width. For example, a 1000×1000 page
                    // and a 1000×2000 image give a height of 2000 and a half overflow of 500,
                    // which is 25% and so over the 1% threshold.
                    double fBGImageHeightCalc = m_sizePage.Width * m_SizeBGImage.Height / m_SizeBGImage.Width;
                    double fYoffset = fBGImageHeightCalc - m_sizePage.Height;
                    fYoffset /= 2;

                    double fFehlerProzent = (fYoffset / fBGImageHeightCalc) * 100.0;
                    // An overflow of 1% or less of the scaled height is not offered for cropping,
                    // and the rectangle stays at page size.
                    if (fFehlerProzent > 1)
                    {
                        SliderBGImageSectionV.Visibility = TextBGImageSectionPosition.Visibility = Visibility.Visible;
                        SliderBGImageSectionH.Visibility = Visibility.Hidden;

                        m_RectangleBG.Width = m_sizePage.Width;
                        m_RectangleBG.Height = m_sizePage.Width * m_SizeBGImage.Height / m_SizeBGImage.Width;

                        double fOffsetStep = fYoffset / nIntervals;
                        // The top margin is -yoffset - step × slider. With a step of 10: a slider
                        // at 0 gives -500 (centred), -50 gives 0 (top edge) and +50 gives -1000
                        // (bottom edge).
                        double fOffsetTop = (fOffsetStep * -nIntervals) - (fOffsetStep * Convert.ToInt16(SliderBGImageSectionV.Value));
                        
                        m_RectangleBG.Margin = new Thickness(0, fOffsetTop, 0, 0);
                    }
                    else SliderBGImageSectionV.Visibility = SliderBGImageSectionH.Visibility = TextBGImageSectionPosition.Visibility = Visibility.Hidden;
                }
                else if (bLandscape == true)
                {
                    // The image width is scaled to the page height. For example, a 1000×1000 page
                    // and a 2000×1000 image give a width of 2000 and a half overflow of 500.
                    double fBGImageWidthCalc = m_sizePage.Height * m_SizeBGImage.Width / m_SizeBGImage.Height;
                    double fXoffset = fBGImageWidthCalc - m_sizePage.Width;
                    fXoffset /= 2;

                    double fFehlerProzent = (fXoffset / fBGImageWidthCalc) * 100.0;
                    if (fFehlerProzent > 1)
                    {
                        SliderBGImageSectionV.Visibility = Visibility.Hidden;
                        SliderBGImageSectionH.Visibility = TextBGImageSectionPosition.Visibility = Visibility.Visible;

                        m_RectangleBG.Height = m_sizePage.Height;
                        m_RectangleBG.Width = m_sizePage.Height * m_SizeBGImage.Width / m_SizeBGImage.Height;

                        double fOffsetStep = fXoffset / nIntervals;
                        // The sign is the opposite of the vertical case: a slider at +50 gives a
                        // margin of 0 (left edge), 0 gives -500 (centred) and -50 gives -1000
                        // (right edge).
                        double fOffsetLeft = (fOffsetStep * -nIntervals) + (fOffsetStep * Convert.ToInt16(SliderBGImageSectionH.Value));

                        m_RectangleBG.Margin = new Thickness(fOffsetLeft, 0, 0, 0);
                    }
                    else SliderBGImageSectionV.Visibility = SliderBGImageSectionH.Visibility = TextBGImageSectionPosition.Visibility = Visibility.Hidden;
                }
                else SliderBGImageSectionV.Visibility = SliderBGImageSectionH.Visibility = TextBGImageSectionPosition.Visibility = Visibility.Hidden;

                // Each repositioning is recorded for undo under the same guard used in
                // SetBackgroundColor.
                if (!m_bUndoRunning && m_bUpdateControls == true && !m_bUpdateControlsRunning == true && m_bProjectLoaded == true) SaveUndoSettings();
            }
            catch(Exception ex)
            {
                AddError("SetBGImagePos", ex.Message);
            }
        }

        /// <summary>
        /// The slider offsets and the rectangle are reset to page size before RotateBackgroundImage
        /// is called with 90.
        /// </summary>
        private void ButtonRotateBackgroundImage90Right_Click(object sender, RoutedEventArgs e)
        {
            ResetBGImagePos();
            RotateBackgroundImage(90);
        }

        private void ButtonRotateBackgroundImage90Left_Click(object sender, RoutedEventArgs e)
        {
            RotateBackgroundImage(-90);
        }
    }
}
