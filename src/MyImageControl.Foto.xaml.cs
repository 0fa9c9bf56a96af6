/*
 * Implements a picture element on a page Canvas: a rectangle, LoadedImage, painted by
 * theImageBrush inside a resizable container, or instead a single text glyph shown as a stamp. The
 * loaders decode a disk file, a download or an isolated-storage copy, write imports as PNG under
 * the project's images folder, and set the brush, m_dImageSizeRatio and m_nWidthImageFile. Effect
 * setters keep their raw values in public fields and apply them scaled by the page width, and most
 * finish with DrawReflection, which renders the container into the mirror. Mouse and thumb
 * handlers move, resize and crop, then raise events so the host can store the new state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Windows.Threading;



#pragma warning disable CA1416 // Diese Aufrufsite ist auf allen Plattformen überprüfbar.

namespace Designer
    {
    /// <summary>
    /// Interaktionslogik für myImageControl.xaml
    /// </summary>
    public partial class MyImageControl : UserControl
        {
        /// <summary>
        /// InitializeComponent has to come first, since LoadedImage and the other named parts are
        /// only created by it.
        /// </summary>
        public MyImageControl()
            {
            InitializeComponent();

            LoadedImage.Clip = null;

            // Default ratio until an image is loaded.
            m_dImageSizeRatio = 4.0 / 3.0;
            }

        /// <summary>
        /// The host subscribes to these. Each is raised with an empty MyEventArgs02, so a handler
        /// reads the new state from the sender's public fields. The size event fires on every size
        /// change of the image; the data event fires only after a drag that really moved or resized
        /// the control.
        /// </summary>
        public event EventHandler<MyEventArgs02> MyEventDeleteControl;
        public event EventHandler<MyEventArgs02> MyEventSizeChanged;
        public event EventHandler<MyEventArgs02> MyEventCropStarted;
        public event EventHandler<MyEventArgs02> MyEventCropCompleted;
        public event EventHandler<MyEventArgs02> MyEventDataChanged;
        public event EventHandler<MyEventArgs02> MyEventDropCompleted;
        /// <summary>
        /// When true, the image height follows its width through m_dImageSizeRatio and the
        /// container height is NaN. When false, the container has an explicit height, the image is
        /// fitted to the container's ratio, and the top and bottom thumbs work.
        /// </summary>
        public bool m_bKeepImageRatio = true;
        /// <summary>
        /// Width divided by height of the shown bitmap, or 1 for a stamp or the empty source. It is
        /// the divisor wherever a height is derived from a width, for example 2000 / 1.5 = 1333.
        /// </summary>
        public double m_dImageSizeRatio = 1.0;
        /// <summary>
        /// Isolated-storage path of the image on show, set by the loaders; RotateImage overwrites
        /// this same file and reloads it.
        /// </summary>
        public string m_strFilePathName = "";
        /// <summary>
        /// Disk path of the last accepted drop; the host reads it after MyEventDropCompleted.
        /// </summary>
        public string m_strFilePathNameHDD = "";
        /// <summary>
        /// Smallest container height the top and bottom thumbs may produce; SetThumbSize sets it to
        /// twice the thumb size.
        /// </summary>
        private double m_dMinHeight = 10.0;
        public double m_dStrokeThickness = 10;
        public Color m_StrokeColor = Colors.Gray;
        /// <summary>
        /// Path of the frame picture relative to the control's base URI; DrawFrame loads it again
        /// on every call.
        /// </summary>
        public string m_strFrameImage = "Frames/001.png";
        public double m_dShadowDepth = 10.0;
        public double m_dBlurRadius = 10;
        public double m_dShadowDirection = 45;
        public Color m_ShadowColor = Colors.Gray;
        /// <summary>
        /// Reflection height as a percentage of the container's height.
        /// </summary>
        public double m_dMirrorHeight = 100.0;
        public double m_dMirrorDistance = 10;
        /// <summary>
        /// Reflection strength in percent; SetMirrorStrength turns it into the alpha of two
        /// gradient stops.
        /// </summary>
        public double m_dMirrorStrength = 50;
        public double m_dMirrorGradientStop01 = 50.0;
        public double m_dMirrorGradientStop02 = 100;
        /// <summary>
        /// Transparency in percent, applied only while m_bOpacity is true.
        /// </summary>
        public int m_nOpacity = 10;
        /// <summary>
        /// These opacity-mask values are percentages; their setters divide them by 100 into the
        /// brush's relative coordinates.
        /// </summary>
        public double m_dOpacityMaskGradientStop01 = 80.0;
        public double m_dOpacityMaskGradientStop02 = 100;
        public double m_dOpacityMaskRadiusX = 50.0;
        public double m_dOpacityMaskRadiusY = 50;
        public double m_dOpacityGradientOriginX = 50;
        public double m_dOpacityGradientOriginY = 50;
        /// <summary>
        /// Settings read by ShowTransparentBorder each time it rebuilds the border mask. Depth is a
        /// percentage of half the mask width, m_dTransparentBorder_Abstufung is the number of
        /// rectangle steps, and m_dTransparentBorder_Rundung is their corner radius.
        /// </summary>
        public double m_dTransparentBorder_Deepth = 20;
        public double m_dTransparentBorder_Abstufung = 50;
        public double m_dTransparentBorder_Rundung = 20;
        /// <summary>
        /// Name of a built-in mask under Masks\ without the .jpg extension; it returns to "mask01"
        /// when that mask is switched off.
        /// </summary>
        public string m_strOpacityBrushImage = "mask01";
        /// <summary>
        /// Holds the path of an own mask file after ShowOpacityBrushFromImageOwn, and goes back to
        /// "n" when a built-in mask is chosen.
        /// </summary>
        public string m_strOpacityBrushImageOwn = "n";
        /// <summary>
        /// Color, character and font family of the stamp glyph, all applied by ShowStamp.
        /// </summary>
        public Color m_colorStamp = Colors.Red;
        public string m_strStampChar = "Y";
        public string m_strStampFontFamily = "Webdings";

        /// <summary>
        /// Carries no data; listeners read the sender's fields instead.
        /// </summary>
        public class MyEventArgs02 : EventArgs
            {
            }

        /// <summary>
        /// m_bIsDragging is true from a left-button press until its release, while mouse moves
        /// shift the control. The X flags are set when a horizontal thumb drag is accepted.
        /// </summary>
        public bool m_bIsDragging = false;
        public bool m_bIsDraggingX = false;
        public bool m_bIsDraggingXLeft = false;
        public bool m_bIgnoreColorProfile = false;
        /// <summary>
        /// Zero-based position of this element, shown one-based in the load error message.
        /// </summary>
        public int m_nArrayNr;
        /// <summary>
        /// Last nonzero rendered height, kept by LoadedImage_SizeChanged and used as the start
        /// height by the top and bottom thumbs.
        /// </summary>
        public double m_dHeight;

        /// <summary>
        /// Must run before any loading or sizing: every pixel width and every stroke, shadow and
        /// mirror value is derived from m_dCanvasPageWidth, and with the initial 0 the loaders
        /// would give the image a width of 0.
        /// </summary>
        public void SetInitialValues(double dCanvasPageWidth, double dCanvasPageHeight)
            {
            this.m_dCanvasPageWidth = dCanvasPageWidth;
            this.m_dCanvasPageHeight = dCanvasPageHeight;
            }

        /// <summary>
        /// Pixel width of the bitmap now in use: the decoded or cropped width, or 20 for the empty
        /// source.
        /// </summary>
        public int m_nWidthImageFile;
        /// <summary>
        /// m_Width is the displayed width in page units; m_PosX and m_PosY follow Canvas.Left and
        /// Canvas.Top of the control.
        /// </summary>
        public double m_Width = 0;
        public double m_PosX = 0;
        public double m_PosY = 0;

        /// <summary>
        /// Snapshots taken when a drag starts and compared when it ends to decide whether
        /// MyEventDataChanged is raised.
        /// </summary>
        double m_Width_Temp = 0;
        double m_PosX_Temp = 0;
        double m_PosY_Temp = 0;

        public bool m_bUseDefaultImage = false;

        /// <summary>
        /// Shows or hides the resize thumbs and their cursors according to m_bHasFocus, which the
        /// host sets before calling. dOuterGridWidth adds the widths of columns 0, 2 and 3 of the
        /// horizontal bar; it uses ActualWidth, so it reflects the last layout pass.
        /// </summary>
        public void UpdateActivation()
            {
            // Both bars start at 0.8; the horizontal one gets its final opacity in the branch
            // below.
            GridHorizontalBar.Opacity = GridVerticalBar.Opacity = 0.8;
            double dOuterGridWidth = GridHorizontalBar.ColumnDefinitions[0].ActualWidth + GridHorizontalBar.ColumnDefinitions[2].ActualWidth + GridHorizontalBar.ColumnDefinitions[3].ActualWidth;
            // When the container is narrower than the three thumb columns, the bar stays laid out
            // but only becomes transparent when the control has no focus.
            if (this.ImageContainer.ActualWidth > dOuterGridWidth)
                {
                this.GridHorizontalBar.Opacity = 0.8;
                // With enough room, the horizontal bar is collapsed while the control has no
                // focus.
                this.GridHorizontalBar.Visibility = m_bHasFocus ? Visibility.Visible : Visibility.Collapsed;
                }
            else
                {
                this.GridHorizontalBar.Opacity = m_bHasFocus ? 0.8 : 0.0;
                this.GridHorizontalBar.Visibility = Visibility.Visible;
                }

            // The vertical height thumbs appear only when the ratio is free, since height follows
            // width otherwise.
            this.GridVerticalBar.Visibility = m_bHasFocus && !m_bKeepImageRatio ? Visibility.Visible : Visibility.Collapsed;

            // A null cursor lets the cursor of the element below show through, so thumbs without
            // focus give no resize hint.
            this.ThumbTop.Cursor = m_bHasFocus ? System.Windows.Input.Cursors.SizeNS : null;
            this.ThumbBottom.Cursor = m_bHasFocus ? System.Windows.Input.Cursors.SizeNS : null;
            this.ThumbLeft.Cursor = m_bHasFocus ? System.Windows.Input.Cursors.SizeWE : null;
            this.ThumbRight.Cursor = m_bHasFocus ? System.Windows.Input.Cursors.SizeWE : null;
            }

        /// <summary>
        /// Shows an empty black 20x20 rectangle without a bitmap. The ratio of 1 keeps later
        /// divisions by m_dImageSizeRatio finite. m_strFilePathName is left as it was.
        /// </summary>
        public void SetSourceNull()
            {
            try
                {
                LoadedImage.Clip = null;

                LoadedImage.Fill = new SolidColorBrush(Colors.Black);
                theImageBrush.ImageSource = null;
                m_nWidthImageFile = 20;
                m_dImageSizeRatio = 1.0;
                this.LoadedImage.Width = this.LoadedImage.Height = 20;
                }
            catch (Exception ex)
                {
                MessageBox.Show("SetSourceNull:\n" + ex.Message);
                }
            }

        /// <summary>
        /// Shows the packaged picture Images\001.jpg, loaded relative to the control's base URI. It
        /// sizes the image like SetSourceStreamEx, but it writes nothing to isolated storage and
        /// leaves m_strFilePathName unchanged.
        /// </summary>
        public void SetSourceDefault()
            {
            try
                {
                LoadedImage.Clip = null;
                
                var bi3 = new BitmapImage();
                
                RenderOptions.SetBitmapScalingMode(bi3, BitmapScalingMode.NearestNeighbor);
                bi3.BeginInit();
                // OnLoad decodes at EndInit, so the bitmap keeps its pixels without holding the
                // source open.
                bi3.CacheOption = BitmapCacheOption.OnLoad;

                bi3.UriSource = new Uri(BaseUriHelper.GetBaseUri(this), @"Images\001.jpg");

                bi3.EndInit();

                // LoadedImage is laid out at page-width size, and the Viewbox container then
                // scales it to the displayed width.
                int nWidth = Convert.ToInt32(m_dCanvasPageWidth);

                // Limit the DPI of the Canvas (large monitore > FHD etc.)
                if (m_dCanvasPageWidth > 5362)
                    {
                    // Wide pages cap the image width at two thirds. Example: 6000 gives 4000.
                    nWidth = Convert.ToInt32(m_dCanvasPageWidth * 2 / 3);
                    }

                LoadedImage.Width = nWidth;
                theImageBrush.ImageSource = null;
                GC.Collect();
                theImageBrush.ImageSource = bi3;
                // Example: a 4000x3000 picture gives 1.333, so a width of 2000 gets a height of
                // 1500.
                m_dImageSizeRatio = Convert.ToDouble(bi3.PixelWidth) / Convert.ToDouble(bi3.PixelHeight);

                if (m_bKeepImageRatio)
                    {
                    LoadedImage.Height = LoadedImage.Width / m_dImageSizeRatio;
                    }
                else
                    {
                    // With a free ratio the image takes the container's width-to-height ratio
                    // instead of its own, so it fills the box. Example: a container 400x200 gives
                    // ratio 2, and an image 2000 wide gets height 1000.
                    double imageRatio = this.ImageContainer.Width / this.ImageContainer.Height;
                    LoadedImage.Height = LoadedImage.Width / imageRatio;
                    }

                LoadedImage.UpdateLayout();
                LoadedImage.Fill = theImageBrush;
                this.m_nWidthImageFile = bi3.PixelWidth;

                if (m_bKeepImageRatio)
                    {
                    // NaN lets the container size itself from the image; in free mode its explicit
                    // height is kept.
                    ImageContainer.Height = double.NaN;
                    }
                ImageContainer.UpdateLayout();
                bi3 = null;
                this.Opacity = 1.0;
                // Stroke and frame insets depend on the new ratio, so both are recomputed; the
                // reflection is not rebuilt here.
                DrawStroke(false);
                DrawFrame(false);
                }
            catch (Exception ex)
                {
                MessageBox.Show("SetSourceDefault:\n" + ex.Message);
                }
            }

        /// <summary>
        /// Displays an image already stored in isolated storage under strFile and records strFile
        /// as m_strFilePathName. With bFromClipboard and a free ratio, the caller must have set
        /// m_WidthRel and m_HeightRel first. Any exception shows a message naming the image number
        /// and falls back to the default picture or the empty source.
        /// </summary>
        public void SetSourceStreamEx(string strFile, bool bFromClipboard = false)
            {
            try
                {
                // Inner using blocks close their streams before this store is disposed at the end
                // of the block.
                using (IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                    LoadedImage.Clip = null;

                    if (isStore.FileExists(strFile))
                        {
                        using (IsolatedStorageFileStream isStream = isStore.OpenFile(strFile, FileMode.Open, FileAccess.Read))
                            {
                            var bmi = new BitmapImage();
                            RenderOptions.SetBitmapScalingMode(bmi, BitmapScalingMode.NearestNeighbor);

                            bmi.BeginInit();
                            // OnLoad decodes the whole image at EndInit, so the bitmap stays valid
                            // after the using block closes the stream.
                            bmi.CacheOption = BitmapCacheOption.OnLoad;
                            bmi.StreamSource = isStream;
                            bmi.EndInit();

                            int nWidth = Convert.ToInt32(m_dCanvasPageWidth);

                            // Limit the DPI of the Canvas (large monitore > FHD etc.)
                            if (m_dCanvasPageWidth > 5362)
                                {
                                nWidth = Convert.ToInt32(m_dCanvasPageWidth * 2 / 3);
                                }

                            LoadedImage.Width = nWidth;
                            // The old source is released and collected before the new bitmap is
                            // attached, so two large images are not held at the same time.
                            theImageBrush.ImageSource = null;
                            GC.Collect();
                            theImageBrush.ImageSource = bmi;
                            // The ratio comes from the decoded pixels. A PNG written by SetSource
                            // already has its orientation applied, so no rotation is needed here.
                            m_dImageSizeRatio = Convert.ToDouble(bmi.PixelWidth) / Convert.ToDouble(bmi.PixelHeight);

                            if (m_bKeepImageRatio)
                                {
                                LoadedImage.Height = LoadedImage.Width / m_dImageSizeRatio;
                                }
                            else
                                {
                                if (!bFromClipboard)
                                    {
                                    double imageRatio = this.ImageContainer.Width / this.ImageContainer.Height;
                                    LoadedImage.Height = LoadedImage.Width / imageRatio;
                                    }
                                // Import from clipboard
                                else
                                    {
                                    // A clipboard import takes its height from the stored relative
                                    // sizes rather than from the container. Example: width 400,
                                    // relative 50 x 25 gives a height of 200.
                                    LoadedImage.Height = LoadedImage.Width * m_HeightRel / m_WidthRel;
                                    }
                                }
                            
                            LoadedImage.Fill = theImageBrush;
                            LoadedImage.UpdateLayout();
                            m_nWidthImageFile = bmi.PixelWidth;
                            // The path is only recorded after a successful decode.
                            this.m_strFilePathName = strFile;
                            bmi = null;
                            this.Opacity = 1;
                            DrawStroke(false);
                            DrawFrame(false); 
                            }
                        }
                    else
                        {
                        // A missing file falls back to the default picture while the control is
                        // visible, and to an empty 20x20 black box otherwise.
                        if (this.Visibility.Equals(Visibility.Visible))
                            SetSourceDefault();
                        else
                            SetSourceNull();
                        }
                    }
                }
            catch (Exception ex)
                {
                // The dialog is modal, so the fallback below runs only after the user has closed
                // it.
                System.Windows.MessageBox.Show("Bild Nummer " + (m_nArrayNr + 1) + " kann nicht gelesen werden. Bitte laden Sie ein neues Bild." + "\n" + ex.Message, "Fehler beim Laden eines Bildes", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                if (this.Visibility.Equals(Visibility.Visible))
                    SetSourceDefault();
                else
                    SetSourceNull();
                }
            }

        /// <summary>
        /// Rotates the stored image by dAngle degrees in place: decode, rotate, encode as PNG over
        /// the same isolated-storage file, then reload through SetSourceStreamEx, which recomputes
        /// size and ratio. TransformedBitmap accepts only rotations in steps of 90 degrees; any
        /// other angle throws and ends in the message box. If the file does not exist, only the
        /// reload runs, and it falls back to the default or empty source.
        /// </summary>
        public void RotateImage(double dAngle)
            {
            try
                {
                using (IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                    LoadedImage.Clip = null;

                    if (isStore.FileExists(this.m_strFilePathName))
                        {
                        using (IsolatedStorageFileStream isStream = isStore.OpenFile(this.m_strFilePathName, FileMode.Open, FileAccess.Read))
                            {
                            var bmi = new BitmapImage();
                            bmi.BeginInit();
                            bmi.CacheOption = BitmapCacheOption.OnLoad;
                            bmi.StreamSource = isStream;
                            bmi.EndInit();

                            var transformedBmp = new TransformedBitmap();
                            transformedBmp.BeginInit();
                            transformedBmp.Source = bmi;
                            var transform = new RotateTransform(dAngle);
                            transformedBmp.Transform = transform;
                            transformedBmp.EndInit();
                            // The input stream is closed before CreateFile reopens the same path
                            // for writing. CacheOption OnLoad has already read the whole image, so
                            // the bitmap no longer needs the stream.
                            isStream.Close();

                            // The result is PNG whatever the original format was, since the file
                            // name is reused as it is.
                            var encoder = new PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(transformedBmp));

                            using (IsolatedStorageFileStream output = isStore.CreateFile(this.m_strFilePathName))
                                {
                                encoder.Save(output);
                                }
                            }
                        }
                    }

                // The rotated file replaces the original under the same name and is reloaded from
                // there.
                this.SetSourceStreamEx(this.m_strFilePathName);
                // The reflection is a rendered copy of the container, so it must be rebuilt after
                // the reload.
                this.DrawReflection();
                }
            catch (Exception ex)
                {
                MessageBox.Show("RotateImage:\n" + ex.Message);
                }
            }

        /// <summary>
        /// This copies the pixels into a new bitmap at 96 DPI, so its layout size equals its pixel
        /// size.
        /// </summary>
        static public System.Windows.Media.Imaging.BitmapSource ConvertBitmapTo96DPI(System.Windows.Media.Imaging.BitmapImage bitmapImage)
            {
            const double dpi = 96;

            int width = bitmapImage.PixelWidth;
            int height = bitmapImage.PixelHeight;
            // Bytes per row, rounded up to whole bytes. Example: 100 px at 32 bits gives 400, at
            // 24 bits 300, and 10 px at 1 bit gives (10 + 7) / 8 = 2.
            int stride = (width * bitmapImage.Format.BitsPerPixel + 7) / 8;
            byte[] pixelData = new byte[stride * height];

            bitmapImage.CopyPixels(pixelData, stride, 0);

            // Only the DPI changes; width, height, format and pixel bytes are those of the source.
            return BitmapSource.Create(width, height, dpi, dpi, bitmapImage.Format, null, pixelData, stride);
            }

        /// <summary>
        /// Imports a disk file: reads its size and EXIF orientation, decodes it at most
        /// nMaxPixelWidth wide, turns it upright, saves it as PNG to strFilePathNameIS in isolated
        /// storage and shows it. A null fi returns at once, after only the clip has been cleared.
        /// Errors while saving are shown, and the image is still displayed; other errors end in the
        /// outer message box.
        /// </summary>
        public void SetSource(FileInfo fi, string strProjectName, string strFilePathNameIS)
            {
            try
                {
                LoadedImage.Clip = null;

                if (fi == null)
                    return;

                // nOrgPixelWidth and nPixelHeight keep the file's own size; nPixelWidth becomes
                // the decoded width if the image is reduced.
                int nOrgPixelWidth = 0;
                int nPixelWidth = 0;
                int nPixelHeight = 0;
                int nAngle = 0;

                // The file is opened twice. This first pass only reads the frame header and
                // metadata for size and orientation; the second pass decodes the pixels.
                using (Stream originalImageStream = fi.OpenRead())
                    {
                    var frame = BitmapFrame.Create(originalImageStream);

                    nOrgPixelWidth = frame.PixelWidth;
                    nPixelWidth = nOrgPixelWidth;
                    nPixelHeight = frame.PixelHeight;

                    // GIF files skip the orientation query. For all other files, a failed query
                    // leaves the angle at 0.
                    if (!fi.Extension.ToLower().Equals(".gif"))
                        {
                        try
                            {
                            // to read the JPEG orientation EXIF data:
                            // http://stackoverflow.com/questions/11490518/how-to-get-orientation-of-a-jpeg-image-without-loading-whole-file-in-net 
                            var orientationQuery = "System.Photo.Orientation";
                            object orientation = ((BitmapMetadata)frame.Metadata).GetQuery(orientationQuery);
                            if (orientation != null)
                                {
                                // Any value other than 3 or 6 leaves nAngle at 0, so the picture
                                // is used as stored.
                                ushort orient = (ushort)orientation;
                                // orient 1: landscape
                                // orient 3: 180° rotate right
                                // orient 6: 90° rotate right
                                if (orient == 3)
                                    nAngle = 180;
                                else if (orient == 6)
                                    {
                                    nAngle = 90;
                                    }
                                }
                            }
                        catch (Exception exm)
                            {
                            String str = exm.Message;
                            }
                        }
                    }

                // The decode limit follows the page width. Example: a page 3000 wide allows 3000
                // px, and one 6000 wide allows 4000.
                int nMaxPixelWidth;

                // Limit the DPI of the Canvas (large monitore > FHD etc.)
                if (m_dCanvasPageWidth > 5462)
                    {
                    nMaxPixelWidth = Convert.ToInt32(m_dCanvasPageWidth * 2 / 3);
                    }
                else
                    {
                    nMaxPixelWidth = Convert.ToInt32(m_dCanvasPageWidth);
                    }

                using (Stream originalImageStream = fi.OpenRead())
                    {
                    var bmi = new BitmapImage();
                    RenderOptions.SetBitmapScalingMode(bmi, BitmapScalingMode.NearestNeighbor);

                    if (this.m_bIgnoreColorProfile)
                        bmi.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;

                    bmi.BeginInit();

                    // Only larger images are decoded down, so m_nWidthImageFile records the
                    // decoded width rather than the file width.
                    if (nOrgPixelWidth > nMaxPixelWidth)
                        {
                        // Setting only DecodePixelWidth keeps the aspect ratio. Example: an
                        // 8000x6000 photo on a page 3000 wide decodes to 3000x2250.
                        bmi.DecodePixelWidth = nMaxPixelWidth;
                        nPixelWidth = nMaxPixelWidth;
                        }

                    bmi.StreamSource = originalImageStream;
                    bmi.EndInit();

                    // In free mode LoadedImage keeps its current width, and only its height is
                    // recomputed further down.
                    if (m_bKeepImageRatio)
                        LoadedImage.Width = nMaxPixelWidth;

                    theImageBrush.ImageSource = null;
                    GC.Collect();

                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    // There are three outputs. An upright image with equal DPI is used as decoded,
                    // one with unequal DPI is copied at 96 DPI, and one that needs turning is
                    // wrapped in a TransformedBitmap. The brush and the PNG encoder always get the
                    // same picture.
                    if (nAngle.Equals(0))
                        {
                        if (bmi.DpiX.Equals(bmi.DpiY))
                            {
                            theImageBrush.ImageSource = bmi;

                            if (!fi.Extension.ToLower().Equals(".gif"))
                                {
                                encoder.Frames.Add(BitmapFrame.Create(bmi));
                                }
                            else
                                {
                                // GIFs are stored by rendering the sized rectangle at 96 DPI
                                // instead of encoding the decoded frame.
                                LoadedImage.Height = m_bKeepImageRatio ? LoadedImage.Width * nPixelHeight / nOrgPixelWidth : LoadedImage.Width * this.ImageContainer.Height / this.ImageContainer.Width;
                                LoadedImage.Fill = theImageBrush;
                                LoadedImage.UpdateLayout();
                                // The saved PNG has the layout size of LoadedImage, not the GIF's
                                // pixel size. Example: a 400x300 GIF in an image 2000 wide is
                                // saved at 2000x1500.
                                RenderTargetBitmap theRenderTargetBitmap = new RenderTargetBitmap(Convert.ToInt32(LoadedImage.Width), Convert.ToInt32(LoadedImage.Height), 96, 96, PixelFormats.Default);
                                theRenderTargetBitmap.Render(LoadedImage);
                                encoder.Frames.Add(BitmapFrame.Create(theRenderTargetBitmap));
                                }
                            }
                        else
                            {
                            //// Umwandeln der DPI wegen falscher Darstellung beim Laden unter .NET
                            ////////https://social.msdn.microsoft.com/Forums/vstudio/de-DE/8f68304c-4dcb-43c6-afda-d2e404ca86f8/wpf-bitmappixelwidth-falsch?forum=winde
                            theImageBrush.ImageSource = ConvertBitmapTo96DPI(bmi);
                            // Brush and encoder each receive their own 96-DPI copy.
                            encoder.Frames.Add(BitmapFrame.Create(ConvertBitmapTo96DPI(bmi)));
                            }
                        }
                    else
                        {
                        var transformedBmp = new TransformedBitmap();
                        transformedBmp.BeginInit();
                        transformedBmp.Source = bmi;
                        var transform = new RotateTransform(nAngle);
                        transformedBmp.Transform = transform;
                        transformedBmp.EndInit();
                        // For 90 degrees the transformed bitmap has width and height swapped,
                        // which the ratio below takes into account.
                        theImageBrush.ImageSource = transformedBmp;
                        encoder.Frames.Add(BitmapFrame.Create(transformedBmp));
                        }
                    bmi = null;

                    using (IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                        // The project image folder must exist before CreateFile can write into it.
                        if (!isStore.DirectoryExists(strProjectName + "/images"))
                            isStore.CreateDirectory(strProjectName + "/images");
                        try
                            {
                            // CreateFile replaces any existing file of that name.
                            using (IsolatedStorageFileStream output = isStore.CreateFile(strFilePathNameIS))
                                {
                                try
                                    {
                                    encoder.Save(output);
                                    }
                                catch (Exception ex)
                                    {
                                    MessageBox.Show(ex.Message);
                                    }
                                }
                            }
                        catch (Exception ex)
                            {
                            MessageBox.Show(ex.Message);
                            }
                        // Clearing the frames drops the encoder's reference to the bitmap.
                        encoder.Frames.Clear();
                        encoder = null;
                        }
                    }

                // The ratio uses the original pixel width and height, so a reduced decode width
                // does not change it.
                this.m_dImageSizeRatio = nAngle.Equals(90) ? Convert.ToDouble(nPixelHeight) / Convert.ToDouble(nOrgPixelWidth) : Convert.ToDouble(nOrgPixelWidth) / Convert.ToDouble(nPixelHeight);

                // Example: a 4000x3000 file tagged 6 gets nAngle 90 and ratio 3000 / 4000 = 0.75,
                // so an image 2000 wide becomes about 2667 high.
                if (m_bKeepImageRatio)
                    {
                    LoadedImage.Height = LoadedImage.Width / m_dImageSizeRatio;
                    }
                else
                    {
                    double imageRatio = this.ImageContainer.Width / this.ImageContainer.Height;
                    LoadedImage.Height = LoadedImage.Width / imageRatio;
                    }
                LoadedImage.Fill = theImageBrush;
                // For a turned image this is still the decoded width before rotation.
                this.m_nWidthImageFile = nPixelWidth;
                this.m_strFilePathName = strFilePathNameIS;
                this.Opacity = 1.0;
                DrawStroke(false);
                DrawFrame(false);
                // Unlike the stream loaders, this loader also rebuilds the reflection.
                DrawReflection();
                }
            catch (Exception ex)
                {
                System.Windows.MessageBox.Show("SetSource:\n" + ex.Message);
                }
            }

        /// <summary>
        /// Accepts one picture file by its extension and only records its path; loading is left to
        /// the MyEventDropCompleted handlers. Files with other extensions are ignored without a
        /// message.
        /// </summary>
        private void ImageContainer_Drop(object sender, System.Windows.DragEventArgs e)
            {
            try
                {
                // Only the first dropped file is used. Data other than a file list throws, and the
                // exception is reported below.
                var filePath = ((System.String[])e.Data.GetData(System.Windows.DataFormats.FileDrop))[0];
                FileInfo fi = new FileInfo(filePath);
                // Extensions are compared in upper case, so ".jpg" and ".JPG" both pass.
                if (new System.Collections.Generic.List<string> { ".JPG", ".JPE", ".JPEG", ".BMP", ".GIF", ".PNG", ".TIF", ".TIFF" }.Contains(fi.Extension.ToUpperInvariant()))
                    {
                    this.m_strFilePathNameHDD = filePath;
                    if (MyEventDropCompleted != null)
                        {
                        MyEventDropCompleted(this, new MyEventArgs02());
                        }
                    }
                }
            catch (Exception ex)
                { System.Windows.MessageBox.Show("Fehler bei Drag and Drop:\n" + ex.Message); };
            // Set even after an error, so the drop is not handled again further up the element
            // tree.
            e.Handled = true;
            }

        /// <summary>
        /// Shows a downloaded image stored in isolated storage. It works like SetSourceStreamEx but
        /// also removes a transparent border mask and rebuilds the reflection. A missing file falls
        /// back like the other loaders, and any exception is shown with the file name.
        /// </summary>
        public void LoadImageOnlineFromIS(string strFile)
            {
            try
                {
                using (IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                    LoadedImage.Clip = null;

                    if (isStore.FileExists(strFile))
                        {
                        using (IsolatedStorageFileStream isStream = isStore.OpenFile(strFile, FileMode.Open, FileAccess.Read))
                            {
                            var bmi = new BitmapImage();
                            RenderOptions.SetBitmapScalingMode(bmi, BitmapScalingMode.NearestNeighbor);

                            bmi.BeginInit();
                            bmi.CacheOption = BitmapCacheOption.OnLoad;
                            bmi.StreamSource = isStream;
                            bmi.EndInit();

                            int nWidth = Convert.ToInt32(m_dCanvasPageWidth);

                            // Limit the DPI of the Canvas (large monitore > FHD etc.)
                            if (m_dCanvasPageWidth > 5362)
                                {
                                nWidth = Convert.ToInt32(m_dCanvasPageWidth * 2 / 3);
                                }

                            LoadedImage.Width = nWidth;
                            theImageBrush.ImageSource = null;
                            GC.Collect();
                            theImageBrush.ImageSource = bmi;
                            m_dImageSizeRatio = Convert.ToDouble(bmi.PixelWidth) / Convert.ToDouble(bmi.PixelHeight);
                            // This line is overwritten by the branch below whenever the ratio is
                            // not kept.
                            LoadedImage.Height = LoadedImage.Width / m_dImageSizeRatio;

                            if (m_bKeepImageRatio)
                                {
                                LoadedImage.Height = LoadedImage.Width / m_dImageSizeRatio;
                                }
                            else
                                {
                                double imageRatio = this.ImageContainer.Width / this.ImageContainer.Height;
                                LoadedImage.Height = LoadedImage.Width / imageRatio;
                                }
                            LoadedImage.Fill = theImageBrush;
                            LoadedImage.UpdateLayout();
                            this.m_nWidthImageFile = bmi.PixelWidth;
                            m_strFilePathName = strFile;
                            // Loading a new image removes any transparent border mask.
                            this.ShowTransparentBorder(false, false);
                            bmi = null;
                            this.Opacity = 1;
                            DrawStroke(false);
                            DrawFrame(false);
                            DrawReflection();
                            }
                        }
                    else
                        {
                        if (this.Visibility.Equals(Visibility.Visible))
                            SetSourceDefault();
                        else
                            SetSourceNull();
                        }
                    }
                }
            catch (Exception ex)
                {
                MessageBox.Show("LoadImageOnlineFromIS:\n" + strFile + "\n" + ex.Message);
                }
            }

        /// <summary>
        /// Downloads strURL into strFilePathNameIS inside the project's images folder and then
        /// shows it through LoadImageOnlineFromIS. An invalid URL throws when the Uri is built and
        /// ends in the outer message box.
        /// </summary>
        public void SetSourceImageOnline(string strURL, string strProjectName, string strFilePathNameIS)
            {
            try
                {
                // URL of the user image:
                WebRequest webRequest = WebRequest.CreateDefault(new Uri(strURL));

                // The response is copied in 4 KB pieces, and only the bytes actually read are
                // written.
                byte[] imageBuffer = new byte[4096];

                string strPath = strProjectName + "/images";
                using (IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                    if (!isStore.DirectoryExists(strPath))
                        isStore.CreateDirectory(strPath);

                    try
                        {
                        using (WebResponse webResponse = webRequest.GetResponse())
                            {
                            using (Stream stream = webResponse.GetResponseStream())
                                {
                                using (IsolatedStorageFileStream output = isStore.CreateFile(strFilePathNameIS))
                                    {
                                    // Read returns 0 at the end of the stream. Example: 10,000
                                    // bytes arrive as writes of 4096, 4096 and 1808 bytes.
                                    int bytesRead;
                                    while ((bytesRead = stream.Read(imageBuffer, 0, imageBuffer.Length)) > 0) output.Write(imageBuffer, 0, bytesRead);
                                    }
                                }
                            }
                        }
                    catch (System.Exception ex)
                        {
                        MessageBox.Show("Fehler:\n" + ex.Message + "\nDer Server antwortet nicht.", "Bilder herunterladen", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                        // On a failed download nothing is loaded, and the previous image stays
                        // shown.
                        return;
                        }

                    // Reached only after a complete download.
                    LoadImageOnlineFromIS(strFilePathNameIS);
                }
            }
            catch (Exception ex)
                {
                MessageBox.Show("SetSourceImageOnline:\n" + ex.Message);
                }
            }

        /// <summary>
        /// When set, a mouse drag does not move the control along that axis.
        /// </summary>
        public bool m_bCenterX;
        public bool m_bCenterY;
        /// <summary>
        /// Bounds for Canvas.Left during a mouse drag; m_dMinPosX also bounds the left thumb.
        /// </summary>
        public double m_dMaxPosX;
        public double m_dMinPosX;
        /// <summary>
        /// Last angle given to SetProjectionZ.
        /// </summary>
        public double m_ProjectionZ;
        public int m_nZIndex;
        /// <summary>
        /// Page size in page pixels, set by SetInitialValues; the width is the base of almost every
        /// scaled value.
        /// </summary>
        public double m_dCanvasPageWidth = 0;
        public double m_dCanvasPageHeight = 0;
        public double m_PosXRel;
        public double m_PosYRel;
        /// <summary>
        /// Width and height as percentages of the page width. Example: 25 on a page 2000 wide means
        /// 500.
        /// </summary>
        public double m_WidthRel;
        public double m_HeightRel;

        /// <summary>
        /// Mouse position inside the control at the press, subtracted on each move so the control
        /// keeps its grab point under the cursor.
        /// </summary>
        private System.Windows.Point _imageOffset;

        /// <summary>
        /// Sets the displayed width from a percentage of the page width and stores it in
        /// m_WidthRel. A stamp is resized as a square; otherwise the container width changes, and
        /// in free mode the image is fitted to the container's new ratio. The reflection height is
        /// refreshed while the mirror is on.
        /// </summary>
        public void SetWidth(double dValue)
            {
            m_WidthRel = dValue;
            // The value is a percentage of the page width. Example: 25 on a 2000 page gives 500.
            double dNewValue = m_dCanvasPageWidth * dValue / 100.0;

            if (m_bShowStamp)
                {
                this.LoadedStamp.Height = this.LoadedStamp.Width = dNewValue;
                }
            else
                {
                this.ImageContainer.Width = dNewValue;
                if (!m_bKeepImageRatio && !double.IsNaN(this.ImageContainer.Height))
                    {
                    // Example: a container 500 wide and 250 high gives ratio 2, so an image 2000
                    // wide becomes 1000 high. A NaN container height is skipped, because the ratio
                    // would be NaN.
                    double imageRatio = this.ImageContainer.Width / this.ImageContainer.Height;
                    LoadedImage.Height = LoadedImage.Width / imageRatio;
                    }
                }
            m_Width = dNewValue;

            // Update the size of the Reflection element:
            if (this.m_bShowMirror)
                    this.SetMirrorHeight(this.m_dMirrorHeight);
            }

        /// <summary>
        /// Sets the container height from a percentage of the page width. A stamp ignores it, and
        /// with a kept ratio the height goes back to NaN without dValue being stored.
        /// </summary>
        public void SetHeight(double dValue)
            {
            if (m_bShowStamp)
                return;

            if (this.m_bKeepImageRatio)
                {
                // NaN lets the Viewbox take its height from the content, which already has the
                // image ratio.
                this.ImageContainer.Height = double.NaN;
                return;
                }

            m_HeightRel = dValue;
            // Height is also a percentage of the page width, not of the page height.
            double dNewValue = m_dCanvasPageWidth * dValue / 100.0;
            // Example: 10 on a page 2000 wide gives 200.
            this.ImageContainer.Height = dNewValue;
            }

        /// <summary>
        /// Switches between a kept and a free ratio. Turning the ratio free gives the container an
        /// explicit height equal to its width divided by the ratio, which is the height it already
        /// showed.
        /// </summary>
        public void SetKeepImageRatio(bool bKeepImageRatio)
            {
            m_bKeepImageRatio = bKeepImageRatio;
            if (m_bKeepImageRatio)
                {
                this.ImageContainer.Height = double.NaN;
                // Restores the image height from its own ratio, undoing any fitting done in free
                // mode.
                this.LoadedImage.Height = LoadedImage.Width / m_dImageSizeRatio;
                }
            else
                {
                // Example: width 400 with ratio 4/3 gives height 300. The relative height is
                // derived the same way.
                this.ImageContainer.Height = this.ImageContainer.Width / this.m_dImageSizeRatio;
                this.m_HeightRel = this.m_WidthRel / m_dImageSizeRatio;
                }
            }

        /// <summary>
        /// Sizes the thumb columns and rows. A negative dValue makes GridLength throw, which ends
        /// in the message box.
        /// </summary>
        public void SetThumbSize(double dValue)
            {
            try
                {
                var gl = new GridLength(dValue);
                GridHorizontalBar.ColumnDefinitions[0].Width = gl;
                GridHorizontalBar.ColumnDefinitions[2].Width = gl;
                GridHorizontalBar.ColumnDefinitions[3].Width = gl;
                GridHorizontalBar.Height = dValue;
                GridVerticalBar.RowDefinitions[0].Height = gl;
                GridVerticalBar.RowDefinitions[2].Height = gl;
                GridVerticalBar.Width = dValue;
                // The minimum height is two thumb sizes, so the top and bottom thumbs never
                // overlap.
                m_dMinHeight = 2 * dValue;
                }
            catch (Exception ex)
                {
                MessageBox.Show("Ausnahme bei SetThumbSize:\n" + ex.Message);
                }
            }

        /// <summary>
        /// Sets the angle of the plane projections. A stamp uses its own; the picture and its frame
        /// share one angle, so both tilt together. The centre is the middle of TransformerImage.
        /// The reflection is rebuilt unless bDrawReflection is false.
        /// </summary>
        public void SetProjectionZ(double dValue, bool bDrawReflection = true)
            {
            if (this.m_bShowStamp)
                {
                this.PlaneProjectionStamp.Angle = dValue;
                // The rotation center is only updated once layout has given the transformer a
                // size; before that, the previous center stays.
                if (this.TransformerImage.ActualWidth > 0 && this.TransformerImage.ActualHeight > 0)
                    {
                    this.PlaneProjectionStamp.CenterX = this.TransformerImage.ActualWidth / 2;
                    this.PlaneProjectionStamp.CenterY = this.TransformerImage.ActualHeight / 2;
                    }
                }
            else
                {
                this.PlaneProjectionImage.Angle = dValue;
                this.PlaneProjectionImageFrame.Angle = dValue;
                if (this.TransformerImage.ActualWidth > 0 && this.TransformerImage.ActualHeight > 0)
                    {
                    this.PlaneProjectionImage.CenterX = this.PlaneProjectionImageFrame.CenterX = this.TransformerImage.ActualWidth / 2;
                    this.PlaneProjectionImage.CenterY = this.PlaneProjectionImageFrame.CenterY = this.TransformerImage.ActualHeight / 2;
                    }
                }
            m_ProjectionZ = dValue;

            if (bDrawReflection)
                DrawReflection();
            }

        public double m_dSkewX;

        /// <summary>
        /// Skews the picture horizontally; a stamp is never skewed. The value is stored and applied
        /// in one expression.
        /// </summary>
        public void SetSkewX(double dValue, bool bDrawReflection = true)
            {
            if (m_bShowStamp)
                return;

            SkewTransformImage.AngleX = (m_dSkewX = dValue);

            if (bDrawReflection)
                DrawReflection();
            }

        public double m_dSkewY;

        /// <summary>
        /// Vertical counterpart of SetSkewX, with the same stamp rule.
        /// </summary>
        public void SetSkewY(double dValue, bool bDrawReflection = true)
            {
            if (m_bShowStamp)
                return;

            SkewTransformImage.AngleY = (m_dSkewY = dValue);

            if (bDrawReflection)
                DrawReflection();
            }

        /// <summary>
        /// Stroke settings are kept while the stroke is off and applied by DrawStroke.
        /// </summary>
        public bool m_bShowStroke = false;

        public double m_dStrokeDistance;

        public double m_dStrokeRadius;

        /// <summary>
        /// These setters store one value and redraw the stroke through DrawStroke.
        /// </summary>
        public void ShowStroke(bool bValue, bool bDrawReflection = true)
            {
            m_bShowStroke = bValue;
            DrawStroke(bDrawReflection);
            }

        public void SetStrokeThickness(double dValue, bool bDrawReflection = true)
            {
            m_dStrokeThickness = dValue;
            DrawStroke(bDrawReflection);
            }

        public void SetStrokeDistance(double dValue, bool bDrawReflection = true)
            {
            m_dStrokeDistance = dValue;
            DrawStroke(bDrawReflection);
            }

        /// <summary>
        /// Applies the stroke as the rectangle's StrokeThickness and shrinks theImageBrush's
        /// viewport so the picture sits inside the stroke plus distance. It does nothing while the
        /// control is collapsed, fully transparent or narrower than 10, so such changes take effect
        /// on a later call, for example from LoadedImage_SizeChanged.
        /// </summary>
        private void DrawStroke(bool bDrawReflection = true)
            {
            if (this.Visibility.Equals(Visibility.Collapsed))
                return;
            if (this.Opacity.Equals(0))
                return;

            if (ImageContainer.Width < 10)
                return;

            // Stroke width scales with page width and inversely with the control's share of it, so
            // it looks the same on paper at any control size. Example: page 2000, thickness 10,
            // width 50 % gives 2000/1000*10*100/50 = 40.
            double dStrokeThickness = m_dCanvasPageWidth / 1000 * m_dStrokeThickness * 100 / this.m_WidthRel;


            // A minimum of 1 keeps the line visible on small pages.
            if (dStrokeThickness < 1)
                dStrokeThickness = 1;

            LoadedImage.StrokeThickness = m_bShowStroke ? dStrokeThickness : 0;

            // The inset uses the raw setting, not the scaled thickness, because the inset is a
            // fraction of the brush box and is scaled by m_WidthRel below.
            double dWidth = m_bShowStroke ? m_dStrokeThickness : 0;
            double dDistance = m_bShowStroke ? this.m_dStrokeDistance : 0;

            if (m_bShowStroke)
                {
                double x = 0;
                if (dDistance > 0)
                    {
                    // Inset of the image inside the stroke, as a fraction of the brush box.
                    // Example: thickness 10, distance 5, width 50 % gives (10+10)/1000/2*100/50 =
                    // 0.02, so the viewport is (0.02, 0.02*ratio, 0.96, 1-0.04*ratio).
                    x = (dWidth + dDistance * 2) / 1000 / 2 * 100 / this.m_WidthRel;
                    }
                // The vertical inset is multiplied by the aspect ratio so the margin is equal in
                // page units on all sides. The viewport is only applied while both extents stay
                // positive; otherwise the previous viewport is kept.
                if (1 - x * 2 > 0 && 1 - x * m_dImageSizeRatio * 2 > 0)
                    theImageBrush.Viewport = new System.Windows.Rect(x, x * m_dImageSizeRatio, 1 - x * 2, 1 - x * m_dImageSizeRatio * 2);
                }

            // The full viewport is restored only when neither stroke nor frame is shown, because
            // either of them may have set its own inset.
            if (!m_bShowStroke && !this.m_bShowFrame)
                theImageBrush.Viewport = new System.Windows.Rect(0, 0, 1, 1);

            // Relative units make the viewport a fraction of the rectangle, so the insets hold at
            // any size.
            theImageBrush.ViewportUnits = System.Windows.Media.BrushMappingMode.RelativeToBoundingBox;

            if (bDrawReflection)
                DrawReflection();
            }

        /// <summary>
        /// Sets the corner radius of the rectangle, scaled by page width. The picture is rounded as
        /// well, since the brush fills the rounded shape.
        /// </summary>
        public void SetStrokeRadius(double dValue, bool bDrawReflection = true)
            {
            m_dStrokeRadius = dValue;
            // Corner radius scales with page width. Example: page 2000 gives 8 per unit, so 5
            // gives 40.
            double cornerRadius = m_dCanvasPageWidth / 250;
            cornerRadius *= m_dStrokeRadius;
            LoadedImage.RadiusX = cornerRadius;
            LoadedImage.RadiusY = cornerRadius;

            if (bDrawReflection)
                DrawReflection();
            }

        /// <summary>
        /// The color applies at once, also while the stroke is off, because a hidden stroke has
        /// thickness 0. No reflection is rebuilt.
        /// </summary>
        public void SetStrokeColor(Color theColor)
            {
            LoadedImage.Stroke = new SolidColorBrush(theColor);
            this.m_StrokeColor = theColor;
            }

        public bool m_bShowFrame;

        public double m_dFrameDistance;

        /// <summary>
        /// Stores the frame settings and redraws the frame.
        /// </summary>
        public void ShowFrame(bool bShowFrame, double dFrameDistance, string strFrameImage, bool bDrawReflection = true)
            {
            m_bShowFrame = bShowFrame;
            m_dFrameDistance = dFrameDistance;
            m_strFrameImage = strFrameImage;
            DrawFrame(bDrawReflection);
            }
        /// <summary>
        /// Shows or hides the frame picture and insets the image inside it. When stroke and frame
        /// are both on, the viewport comes from whichever of DrawStroke and DrawFrame ran last.
        /// </summary>
        public void DrawFrame(bool bDrawReflection = true)
            {
            ImageFrame.Visibility = this.m_bShowFrame ? Visibility.Visible : Visibility.Collapsed;
            if (m_bShowFrame)
                {
                BitmapImage bmi = new BitmapImage();
                // The frame picture is decoded only 80 px wide, whatever the size of its file.
                bmi.DecodePixelWidth = 80;
                bmi.CacheOption = BitmapCacheOption.OnLoad;
                bmi.BeginInit();
                bmi.UriSource = new Uri(BaseUriHelper.GetBaseUri(this), m_strFrameImage);
                bmi.EndInit();
                this.ImageFrame.Source = bmi;

                double x = this.m_bShowFrame ? this.m_dFrameDistance : 0;
                double dFramewidth = 0;
                if (x > 0)
                    {
                    // Frame inset as a fraction of the brush box, computed like the stroke inset
                    // but with three times the distance. Example: distance 10, width 50 % gives
                    // (10+20)/1000/2*100/50 = 0.03.
                    dFramewidth = (x + x * 2) / 1000 / 2 * 100 / this.m_WidthRel;
                    }
                if (1 - dFramewidth * 2 > 0 && 1 - dFramewidth * m_dImageSizeRatio * 2 > 0)
                    theImageBrush.Viewport = new System.Windows.Rect(dFramewidth, dFramewidth * m_dImageSizeRatio, 1 - dFramewidth * 2, 1 - dFramewidth * m_dImageSizeRatio * 2);
                }

            if (!m_bShowStroke && !m_bShowFrame)
                theImageBrush.Viewport = new System.Windows.Rect(0, 0, 1, 1);

            theImageBrush.ViewportUnits = System.Windows.Media.BrushMappingMode.RelativeToBoundingBox;

            if (bDrawReflection)
                DrawReflection();
            }

        public bool m_bShowShadow = false;

        /// <summary>
        /// Switches the shadow by its opacity, so the effect stays attached and keeps its settings.
        /// </summary>
        public void ShowShadow(bool bValue, bool bDrawReflection = true)
            {
            // Shadow opacity comes from the color's alpha. Example: A = 128 gives about 0.5.
            this.ShadowEffectImage.Opacity = bValue ? Convert.ToDouble(this.m_ShadowColor.A) / 255 : 0;
            m_bShowShadow = bValue;
            if (bDrawReflection)
                DrawReflection();
            }

        /// <summary>
        /// Depth and blur are stored raw and multiplied by a factor of the page width, so they look
        /// the same at any page resolution.
        /// </summary>
        public void SetShadowDepth(double dValue)
            {
            m_dShadowDepth = dValue;
            // Example: page 2000 gives 1 unit of depth per step; blur below uses 2 per step.
            double dMaxValue = m_dCanvasPageWidth / 2000;
            double Value = dMaxValue * dValue;
            ShadowEffectImage.ShadowDepth = Value;
            }

        /// <summary>
        /// Example: page 2000 and radius 10 give a blur of 20.
        /// </summary>
        public void SetShadowBlurRadius(double dValue)
            {
            m_dBlurRadius = dValue;
            double dMaxValue = m_dCanvasPageWidth / 1000;
            double Value = dMaxValue * dValue;
            ShadowEffectImage.BlurRadius = Value;
            }

        public void SetShadowDirection(double dValue)
            {
            // The direction is mirrored. Example: 45 becomes 315, which is the XAML default.
            this.ShadowEffectImage.Direction = 360 - dValue;
            this.m_dShadowDirection = dValue;
            }

        /// <summary>
        /// A new color also updates the opacity from its alpha while the shadow is on.
        /// </summary>
        public void SetShadowColor(Color theColor)
            {
            ShadowEffectImage.Color = theColor;
            this.ShadowEffectImage.Opacity = this.m_bShowShadow ? Convert.ToDouble(theColor.A) / 255 : 0;
            this.m_ShadowColor = theColor;
            }

        public bool m_bShowMirror = false;

        /// <summary>
        /// The reflection rectangle is collapsed when off, and DrawReflection then returns at once.
        /// </summary>
        public void ShowMirror(bool bValue, bool bDrawReflection = true)
            {
            LoadedImageReflection.Visibility = bValue ? Visibility.Visible : Visibility.Collapsed;
            m_bShowMirror = bValue;

            if (bDrawReflection)
                DrawReflection();
            }



        public double m_dMirrorAngle;

        /// <summary>
        /// Skews the reflection horizontally; the pivot is set in
        /// LoadedImageReflection_SizeChanged.
        /// </summary>
        public void SetMirrorAngle(double dValue)
            {
            SkewMirror.AngleX = m_dMirrorAngle = dValue;
            }

        /// <summary>
        /// Applies only once the container has a laid-out height; otherwise the value is stored,
        /// and DrawReflection applies it later. Example: 400 high and 25 give 100.
        /// </summary>
        public void SetMirrorHeight(double dValue)
            {
            m_dMirrorHeight = dValue;

            if (this.ImageContainer.ActualHeight > 0)
                this.LoadedImageReflection.Height = this.ImageContainer.ActualHeight * dValue / 100;
            }

        /// <summary>
        /// Moves the reflection down by a page-scaled distance. Example: page 2000 and 10 give 20.
        /// </summary>
        public void SetMirrorDistance(double dValue)
            {
            m_dMirrorDistance = dValue;
            double dMaxValue = m_dCanvasPageWidth / 1000;
            double Value = dMaxValue * dValue;
            ImageMirror_TranslateTransform.Y = Value;
            }

        /// <summary>
        /// Convert.ToInt32 rounds the value first; anything above 100 gives more than 255, and
        /// Convert.ToByte throws.
        /// </summary>
        public void SetMirrorStrength(double dValue)
            {
            m_dMirrorStrength = dValue;
            // Only the alpha of the stop's current color changes; its red, green and blue stay as
            // they are.
            Color clr = ImageMirrorGradientStop01.Color;
            // Example: strength 50 gives alpha 255*50/100 = 127, applied to the two lower stops.
            clr.A = Convert.ToByte(255 * Convert.ToInt32(dValue) / 100);
            ImageMirrorGradientStop01.Color = ImageMirrorGradientStop02.Color = clr;
            }

        public void SetMirrorGradientStop01(double dValue)
            {
            m_dMirrorGradientStop01 = dValue;
            // Stops are counted from the bottom. Example: 30 places the stop at offset 0.7.
            ImageMirrorGradientStop02.Offset = 1 - dValue / 100;
            }

        /// <summary>
        /// Same as SetMirrorGradientStop01, counted from the bottom, but for the third stop.
        /// </summary>
        public void SetMirrorGradientStop02(double dValue)
            {
            m_dMirrorGradientStop02 = dValue;
            ImageMirrorGradientStop03.Offset = 1 - dValue / 100;
            }

        /// <summary>
        /// Runs only while the mirror is shown and the skew transform exists.
        /// </summary>
        private void LoadedImageReflection_SizeChanged(object sender, SizeChangedEventArgs e)
            {
            if (!this.m_bShowMirror)
                return;

            if (this.SkewMirror == null)
                return;

            // This is recomputed on every size change so the skew pivot follows the reflection's
            // current height.
            this.SkewMirror.CenterY = -this.LoadedImageReflection.ActualHeight / 2;
            }

        /// <summary>
        /// Rebuilds the mirror image by rendering the container into a bitmap and filling the
        /// reflection rectangle with it. It returns when the mirror is off or the container has no
        /// layout size yet. Any exception is shown in a message box.
        /// </summary>
        public void DrawReflection()
            {
            try
                {
                if (!m_bShowMirror)
                    return;

                GC.Collect();

                // Layout is forced first so that ActualWidth and ActualHeight reflect the latest
                // size changes before they are measured and rendered.
                this.LoadedImage.UpdateLayout();
                this.ImageContainer.UpdateLayout();

                if (this.ImageContainer.ActualWidth < 1 || this.ImageContainer.ActualHeight < 1)
                    return;

                // SetMirrorHeight needs the container's ActualHeight, which is valid after the
                // layout pass above.
                this.SetMirrorHeight(this.m_dMirrorHeight);

                this.ImageContainer.UpdateLayout();

                double dbWidth = 0;
                double dbHeight = 0;

                dbWidth = this.ImageContainer.ActualWidth;
                dbHeight = this.ImageContainer.ActualHeight;

                LoadedImageReflection.Width = dbWidth;
                // Mirror height is a percentage of the image height. Example: 300 high at 50 gives
                // 150.
                LoadedImageReflection.Height = dbHeight * this.m_dMirrorHeight / 100;

                const int iResize = 2;

                // The reflection is captured at half size and half DPI (48), so the bitmap still
                // covers the whole container. Example: 400x300 gives a 200x150 bitmap. The brush
                // stretches it back to full size.
                RenderTargetBitmap rtb = new RenderTargetBitmap(Convert.ToInt32(dbWidth) / iResize, Convert.ToInt32(dbHeight) / iResize, 96 / iResize, 96 / iResize, PixelFormats.Default);
                rtb.Render(this.ImageContainer);
                // A fresh brush replaces the previous one each time, so the reflection no longer
                // refers to the old bitmap.
                var imgBrush = new ImageBrush();
                imgBrush.Stretch = Stretch.Fill;
                imgBrush.ImageSource = rtb;
                LoadedImageReflection.Fill = imgBrush;

                LoadedImageReflection.UpdateLayout();
                rtb = null;
                imgBrush = null;
                }

            catch (Exception ex)
                {
                MessageBox.Show("Fehler beim Anzeigen der Spiegelung:\n" + ex.Message + "\nBitte verwenden Sie - wenn möglich - die 64 Bit-Version.");
                }
            }

        public bool m_bShowTransparentBorder = false;

        /// <summary>
        /// Builds the soft-edge mask: nested rounded rectangles on a transparent 800x800 canvas,
        /// growing outward with falling alpha, rendered to a bitmap and set as
        /// LoadedImage.OpacityMask. The ImageBrush stretches the square mask over the image.
        /// Turning it off clears the mask unless another mask mode still holds it.
        /// </summary>
        public void ShowTransparentBorder(bool bValue, bool bDrawReflection = true)
            {
            this.m_bShowTransparentBorder = bValue;
            // The transparent border, the radial mask and the image mask share OpacityMask, so
            // enabling one clears the others' flags.
            if (this.m_bShowTransparentBorder)
                {
                this.m_bShowOpacityMask = false;
                this.m_bShowOpacityBrushImage = false;
                }

            if (!bValue)
                {
                // The mask is only removed when no other mask mode still claims it.
                if (!this.m_bShowOpacityMask && !this.m_bShowOpacityBrushImage)
                    LoadedImage.OpacityMask = null;
                return;
                }

            // The canvas size is fixed; only its proportions matter, since the brush stretches it.
            Canvas cvs = new Canvas();
            cvs.Width = 800;
            cvs.Height = 800;
            cvs.Background = new SolidColorBrush(Colors.Transparent);
            // Example: depth 20 on the 800 canvas gives an 80 px fade band and an innermost 640 px
            // square. Steps 50 give 51 rectangles, each 1.6 px apart.
            double dRangeMax = cvs.Width / 2 * this.m_dTransparentBorder_Deepth / 100;
            double dSquareSizeMin = cvs.Width - dRangeMax * 2;
            // The loop counter is a byte, so m_dTransparentBorder_Abstufung above 254 makes
            // Convert.ToByte throw.
            double iMaxRectCount = this.m_dTransparentBorder_Abstufung + 1;

            // Opacity step per rectangle. Example: 51 rectangles give 255 / 52 = 4.9.
            double dOpacityMiddle = (255 / (iMaxRectCount + 1));
            byte bOpacity = 255;
            double dPer = dRangeMax / (iMaxRectCount - 1);
            // The rectangles are drawn from the largest to the smallest, so each smaller, more
            // opaque one lies on top. The byte loop ends after i reaches 1.
            for (byte i = System.Convert.ToByte(iMaxRectCount); i >= 1; i--)
                {
                Rectangle rct = new Rectangle();
                // Example: with 640 and 1.6, sizes run from 640 for i = 1 up to 800 for i = 51.
                rct.Width = dSquareSizeMin + dPer * 2 * (i - 1);
                rct.Height = dSquareSizeMin + dPer * 2 * (i - 1);

                // Example with 51 rectangles: i = 2 gives 245 and i = 51 gives 5, before the
                // division below.
                bOpacity = Convert.ToByte(255 - dOpacityMiddle * i);

                // With 8 or more steps, opacities are divided by steps/8 to keep the outer rings
                // faint. Example: 51 rectangles divide by 6.375.
                if (iMaxRectCount >= 8)
                    bOpacity = Convert.ToByte(bOpacity / (iMaxRectCount / 8));

                // The innermost rectangle is always fully opaque, so the image center is never
                // faded.
                if (1 == i)
                    bOpacity = 255;

                // Only the alpha counts in an opacity mask, so the color is plain black.
                rct.Fill = new SolidColorBrush(Color.FromArgb(bOpacity, 0, 0, 0));
                rct.RadiusX = m_dTransparentBorder_Rundung;
                rct.RadiusY = m_dTransparentBorder_Rundung;
                // Centring each rectangle makes the rings equally wide on all sides.
                Canvas.SetLeft(rct, (cvs.Width - rct.Width) / 2);
                Canvas.SetTop(rct, (cvs.Height - rct.Height) / 2);
                cvs.Children.Add(rct);
                }

            // The canvas is not in the visual tree, so Measure and Arrange must lay it out before
            // it can be rendered.
            cvs.Measure(new System.Windows.Size(cvs.Width, cvs.Height));
            cvs.Arrange(new Rect(new System.Windows.Size(cvs.Width, cvs.Height)));

            var rtb = new RenderTargetBitmap(
                Convert.ToInt32(cvs.Width),
                Convert.ToInt32(cvs.Height), 96, 96,
                PixelFormats.Default);
            rtb.Render(cvs);

            ImageBrush ib_1 = new ImageBrush();
            ib_1.ImageSource = rtb;
            LoadedImage.OpacityMask = ib_1;

            if (bDrawReflection)
                DrawReflection();

            rtb = null;
            }

        /// <summary>
        /// These setters rebuild the mask through ShowTransparentBorder with the current flag;
        /// while the border is off, that only clears the mask if no other mode holds it.
        /// </summary>
        public void SetTransparentBorder_Deepth(double dValue, bool bDrawReflection = true)
            {
            m_dTransparentBorder_Deepth = dValue;
            ShowTransparentBorder(this.m_bShowTransparentBorder, true);

            if (bDrawReflection)
                DrawReflection();
            }

        public void SetTransparentBorder_Abstufung(double dValue, bool bDrawReflection = true)
            {
            m_dTransparentBorder_Abstufung = dValue;
            ShowTransparentBorder(this.m_bShowTransparentBorder, true);

            if (bDrawReflection)
                DrawReflection();
            }

        public void SetTransparentBorder_Rundung(double dValue, bool bDrawReflection = true)
            {
            m_dTransparentBorder_Rundung = dValue;
            ShowTransparentBorder(this.m_bShowTransparentBorder, true);

            if (bDrawReflection)
                DrawReflection();
            }

        public bool m_bShowStamp = false;

        /// <summary>
        /// Switches between picture and stamp. Hidden, unlike Collapsed, keeps both elements in the
        /// layout. Text, color and font are applied again on every call, which is why the stamp
        /// setters go through here.
        /// </summary>
        public void ShowStamp(bool bValue)
            {
            try
                {
                m_bShowStamp = bValue;
                LoadedImage.Visibility = bValue ? Visibility.Hidden : Visibility.Visible;
                LoadedStamp.Visibility = bValue ? Visibility.Visible : Visibility.Hidden;
                this.TextStamp.Foreground = new SolidColorBrush(m_colorStamp);
                this.TextStamp.Text = this.m_strStampChar;
                this.TextStamp.FontFamily = new System.Windows.Media.FontFamily(this.m_strStampFontFamily);

                // A stamp is always square.
                if (bValue)
                    this.m_dImageSizeRatio = 1;
                }
            catch (Exception ex)
                {
                MessageBox.Show("Ausnahme bei ShowStamp: " + ex.Message);
                }
            }

        public void SetStampTextColor(Color theColor)
            {
            this.m_colorStamp = theColor;
            ShowStamp(this.m_bShowStamp);
            }

        public void SetStampText(string strText, string strFontFamily)
            {
            this.m_strStampChar = strText;
            this.m_strStampFontFamily = strFontFamily;
            ShowStamp(this.m_bShowStamp);
            }

        public bool m_bShowOpacityBrushImage = false;

        /// <summary>
        /// Uses a built-in grayscale picture from Masks\ as the opacity mask: it converts it to
        /// Bgra32, copies each pixel's average brightness into its alpha, clears the bottom row and
        /// sets the result as LoadedImage.OpacityMask. Turning it off clears the mask unless
        /// another mode holds it. Errors are not caught here.
        /// </summary>
        public void ShowOpacityBrushFromImage(bool bValue, string strImage)
            {
            m_bShowOpacityBrushImage = bValue;
            if (m_bShowOpacityBrushImage)
                {
                m_bShowOpacityMask = false;
                m_bShowTransparentBorder = false;
                m_strOpacityBrushImage = strImage;
                m_strOpacityBrushImageOwn = "n";
                }

            if (!bValue)
                {
                if (!m_bShowOpacityMask && !m_bShowTransparentBorder)
                    LoadedImage.OpacityMask = null;
                m_strOpacityBrushImage = "mask01";
                return;
                }

            BitmapImage myImage_MaskImage = new BitmapImage();
            myImage_MaskImage.BeginInit();
                myImage_MaskImage.UriSource = new Uri(BaseUriHelper.GetBaseUri(this), @"Masks\" + strImage + ".jpg");
            myImage_MaskImage.EndInit();


            // Converting to Bgra32 gives four bytes per pixel in blue, green, red, alpha order,
            // which the index arithmetic below relies on.
            FormatConvertedBitmap fcb = new FormatConvertedBitmap();
            fcb.BeginInit();
            fcb.Source = myImage_MaskImage;
            fcb.DestinationFormat = PixelFormats.Bgra32;

            fcb.EndInit();


            int height = fcb.PixelHeight;
            int width = fcb.PixelWidth;

            // Bgra32 has 32 bits per pixel, so a row is width * 4 bytes.
            int stride = (fcb.PixelWidth * fcb.Format.BitsPerPixel + 7) / 8;

            byte[] pixelsLeft = new byte[fcb.PixelHeight * stride];
            fcb.CopyPixels(pixelsLeft, stride, 0);


            // The WriteableBitmap starts as a copy of the converted picture; the edited bytes are
            // written back into it below.
            WriteableBitmap wb_left = new WriteableBitmap(fcb);

            for (int y = 0; y < myImage_MaskImage.PixelHeight; y++)
                {
                for (int x = 0; x < myImage_MaskImage.PixelWidth; x++)
                    {
                    // Byte offset of the pixel. Example: stride 400, row 2, column 3 give 800 + 12
                    // = 812.
                    int z = (y * stride) + (4 * x);
                    byte blue = pixelsLeft[z];
                    byte green = pixelsLeft[z + 1];
                    byte red = pixelsLeft[z + 2];
                    byte alpha = pixelsLeft[z + 3];
                    // The pixel brightness becomes the mask alpha. Example: B 200, G 100, R 0
                    // gives alpha 100. White keeps the image; black hides it.
                    int iPixelColor = (blue + green + red) / 3;
                    pixelsLeft[z + 3] = Convert.ToByte(iPixelColor);
                    }
                }


            for (int y = 0; y < myImage_MaskImage.PixelHeight; y++)
                {
                // The bottom row is made fully transparent.
                if (y.Equals(myImage_MaskImage.PixelHeight - 1))
                    {
                    for (int x = 0; x < myImage_MaskImage.PixelWidth; x++)
                        {
                        int z = (y * stride) + (4 * x);
                        int iPixelColor = 0;
                        pixelsLeft[z + 3] = Convert.ToByte(iPixelColor);
                        }
                    }
                }

            // The whole picture is replaced in one call with the edited buffer.
            wb_left.WritePixels(new Int32Rect(0, 0, myImage_MaskImage.PixelWidth, myImage_MaskImage.PixelHeight), pixelsLeft, stride, 0);
            ImageBrush ib_1 = new ImageBrush();
            ib_1.ImageSource = wb_left;
            LoadedImage.OpacityMask = ib_1;


            DrawReflection();
            }


        /// <summary>
        /// Works like ShowOpacityBrushFromImage but reads the mask from strImage as an absolute URI
        /// or file path and keeps the bottom row. Any error, including a relative path that Uri
        /// rejects, ends in the message box.
        /// </summary>
        public void ShowOpacityBrushFromImageOwn(string strImage)
            {
            try
                {
                m_bShowOpacityBrushImage = true;
                m_bShowOpacityMask = false;
                m_bShowTransparentBorder = false;
                m_strOpacityBrushImageOwn = strImage;
                BitmapImage myImage_MaskImage = new BitmapImage();
                myImage_MaskImage.BeginInit();
                myImage_MaskImage.UriSource = new Uri(strImage);
                myImage_MaskImage.EndInit();


                FormatConvertedBitmap fcb = new FormatConvertedBitmap();
                fcb.BeginInit();
                fcb.Source = myImage_MaskImage;
                fcb.DestinationFormat = PixelFormats.Bgra32;

                fcb.EndInit();


                int height = fcb.PixelHeight;
                int width = fcb.PixelWidth;

                int stride = (fcb.PixelWidth * fcb.Format.BitsPerPixel + 7) / 8;

                byte[] pixelsLeft = new byte[fcb.PixelHeight * stride];
                fcb.CopyPixels(pixelsLeft, stride, 0);


                WriteableBitmap wb_left = new WriteableBitmap(fcb);


                for (int y = 0; y < myImage_MaskImage.PixelHeight; y++)
                    {
                    for (int x = 0; x < myImage_MaskImage.PixelWidth; x++)
                        {
                        int z = (y * stride) + (4 * x);
                        byte blue = pixelsLeft[z];
                        byte green = pixelsLeft[z + 1];
                        byte red = pixelsLeft[z + 2];
                        byte alpha = pixelsLeft[z + 3];
                        int iPixelColor = (blue + green + red) / 3;
                        pixelsLeft[z + 3] = Convert.ToByte(iPixelColor);
                        }
                    }

                wb_left.WritePixels(new Int32Rect(0, 0, myImage_MaskImage.PixelWidth, myImage_MaskImage.PixelHeight), pixelsLeft, stride, 0);
                ImageBrush ib_1 = new ImageBrush();
                ib_1.ImageSource = wb_left;
                LoadedImage.OpacityMask = ib_1;

                DrawReflection();
                }
            catch (Exception ex)
                {
                MessageBox.Show(ex.Message);
                }
            }

        public bool m_bOpacity = false;

        /// <summary>
        /// Changes the opacity of LoadedImage only, so the rest of the control stays opaque. While
        /// m_bOpacity is true, a right-button press does not start cropping.
        /// </summary>
        public void SetOpacity(bool bOpacity, int nValue)
            {
            m_bOpacity = bOpacity;
            m_nOpacity = nValue;

            // The value is a transparency percentage. Example: 30 gives opacity 0.7.
            LoadedImage.Opacity = bOpacity ? (100 - Convert.ToDouble(nValue)) / 100 : 1;
            }

        /// <summary>
        /// Cuts the image to the drawn ellipse. The ellipse clips LoadedImage, the container is
        /// rendered at its displayed size, the ellipse's bounding box is cut out and saved as PNG
        /// to strFilePathName in isolated storage, and that cut becomes the new picture. Corners
        /// outside the ellipse stay transparent. The finally block removes scale and clip and
        /// rebuilds the reflection, even after an error.
        /// </summary>
        public void StartCroppingEllipse(string strProjectName, string strFilePathName)
            {
            System.Windows.Shapes.Path mypath = new System.Windows.Shapes.Path();

            try
                {
                mypath.Data = theEllipseGeometry;

                // The crop geometry is drawn in container coordinates and is scaled to the image
                // rectangle's own coordinates for the clip.
                double dFactor = LoadedImage.ActualWidth / ImageContainer.ActualWidth;
                // Example: an image 2000 wide in a container 500 wide gives factor 4, so an
                // ellipse centred at (100, 50) clips around (400, 200) in image coordinates.
                mypath.Data.Transform = new ScaleTransform(dFactor, dFactor);
                LoadedImage.Clip = mypath.Data;

                // The outline must not appear in the rendered bitmap.
                thePaintPath.Visibility = Visibility.Hidden;
                ImageContainer.UpdateLayout();
                // Rendering at 96 DPI makes one bitmap pixel equal one container unit, so the
                // geometry's coordinates index the bitmap directly. The cut therefore has the
                // displayed resolution, not the file's.
                var rtb = new RenderTargetBitmap(
                    Convert.ToInt32(ImageContainer.ActualWidth),
                    Convert.ToInt32(ImageContainer.ActualHeight), 96, 96,
                    PixelFormats.Default);
                rtb.Render(ImageContainer);

                // The radius is negative when the drag went left or up, hence Abs. The bounds are
                // then clamped to the rendered bitmap.
                int nMinX = Convert.ToInt32((theEllipseGeometry.Center.X - Math.Abs(theEllipseGeometry.RadiusX)));
                nMinX = Math.Max(0, nMinX);

                int nWidth = Convert.ToInt32(2 * Math.Abs(theEllipseGeometry.RadiusX));
                // Example: a bitmap 500 wide with nMinX 450 and nWidth 100 gives nWidth 50.
                if (nMinX + nWidth > Convert.ToInt32(rtb.Width))
                    nWidth = Convert.ToInt32(rtb.Width) - nMinX;


                int nMinY = Convert.ToInt32((theEllipseGeometry.Center.Y - Math.Abs(theEllipseGeometry.RadiusY)));
                nMinY = Math.Max(0, nMinY);

                int nHeight = Convert.ToInt32(2 * Math.Abs(theEllipseGeometry.RadiusY));
                if (nMinY + nHeight > Convert.ToInt32(rtb.Height))
                    nHeight = Convert.ToInt32(rtb.Height) - nMinY;


                CroppedBitmap cb = new CroppedBitmap(rtb,
                                            new Int32Rect(nMinX, nMinY, nWidth, nHeight));

                using (IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                    if (!isStore.DirectoryExists(strProjectName + "/images"))
                        isStore.CreateDirectory(strProjectName + "/images");
                    using (IsolatedStorageFileStream output = isStore.OpenFile(strFilePathName, FileMode.Create, FileAccess.Write))
                        {
                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(cb));
                        encoder.Save(output);
                        }
                    }

                theImageBrush.ImageSource = null;
                GC.Collect();

                // The cut in memory is shown; the saved file holds the same pixels.
                theImageBrush.ImageSource = cb;
                LoadedImage.Fill = theImageBrush;
                // The cropped bitmap replaces the source, and its ratio drives the new height when
                // the ratio is kept.
                m_dImageSizeRatio = Convert.ToDouble(cb.PixelWidth) / Convert.ToDouble(cb.PixelHeight);

                if (m_bKeepImageRatio)
                    {
                    LoadedImage.Height = LoadedImage.Width / m_dImageSizeRatio;
                    }
                this.m_nWidthImageFile = cb.PixelWidth;
                rtb = null;
                cb = null;
                }
            catch (Exception ex)
                {
                MessageBox.Show(ex.Message);
                }
            finally
                {
                // The geometry object is kept for the next crop, so its scale returns to 1.
                mypath.Data.Transform = new ScaleTransform(1, 1);
                LoadedImage.Clip = null;
                DrawReflection();
                }
            }

        /// <summary>
        /// Rectangle version of StartCroppingEllipse with the same steps. It returns early for
        /// Rect.Empty or a cut under 3 px, and shows errors together with the computed bounds.
        /// </summary>
        public void StartCroppingRect(string strProjectName, string strFilePathName)
            {
            System.Windows.Shapes.Path mypath = new System.Windows.Shapes.Path();
            int nMinX = 0;
            int nMinY = 0;
            int nWidth = 0;
            int nHeight = 0;
            string strCrop = "";

            try
                {
                // Rect.Empty has infinite coordinates, so these checks stop when the geometry
                // holds it.
                if (double.IsInfinity(theRectangleGeometry.Rect.X)) return;
                if (double.IsInfinity(theRectangleGeometry.Rect.Y)) return;
                if (double.IsInfinity(theRectangleGeometry.Rect.Width)) return;
                if (double.IsInfinity(theRectangleGeometry.Rect.Height)) return;

                mypath.Data = theRectangleGeometry;
                double dFactor = LoadedImage.ActualWidth / ImageContainer.ActualWidth;
                mypath.Data.Transform = new ScaleTransform(dFactor, dFactor);
                LoadedImage.Clip = mypath.Data;


                thePaintPath.Visibility = Visibility.Hidden;
                ImageContainer.UpdateLayout();
                var rtb = new RenderTargetBitmap(
                    Convert.ToInt32(ImageContainer.ActualWidth),
                    Convert.ToInt32(ImageContainer.ActualHeight), 96, 96,
                    PixelFormats.Default);
                rtb.Render(ImageContainer);

                nMinX = Convert.ToInt32(theRectangleGeometry.Rect.X);
                nMinX = Math.Max(0, nMinX);
                nWidth = Convert.ToInt32(theRectangleGeometry.Rect.Width);
                if (nMinX + nWidth > Convert.ToInt32(rtb.Width))
                    nWidth = Convert.ToInt32(rtb.Width) - nMinX;

                nMinY = Convert.ToInt32(theRectangleGeometry.Rect.Y);
                nMinY = Math.Max(0, nMinY);
                nHeight = Convert.ToInt32(theRectangleGeometry.Rect.Height);
                if (nMinY + nHeight > Convert.ToInt32(rtb.Height))
                    nHeight = Convert.ToInt32(rtb.Height) - nMinY;

                // Crops smaller than 3 px, or starting outside the image, are dropped without
                // saving.
                if (nMinX < 0 || nMinY < 0 || nWidth < 3 || nHeight < 3) return;

                // The bounds text is kept for the error message below.
                strCrop = "nMinX: " + nMinX.ToString() + "\nnMinY: " + nMinY.ToString() + "\nnWidth: " + nWidth.ToString() + "\nnHeight: " + nHeight.ToString();

                CroppedBitmap cb = new CroppedBitmap(rtb,
                                            new Int32Rect(nMinX, nMinY, nWidth, nHeight));

                using (IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                    if (!isStore.DirectoryExists(strProjectName + "/images"))
                        isStore.CreateDirectory(strProjectName + "/images");
                    using (IsolatedStorageFileStream output = isStore.OpenFile(strFilePathName, FileMode.Create, FileAccess.Write))
                        {
                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(cb));
                        encoder.Save(output);
                        }
                    }

                theImageBrush.ImageSource = null;
                GC.Collect();

                theImageBrush.ImageSource = cb;
                LoadedImage.Fill = theImageBrush;
                m_dImageSizeRatio = Convert.ToDouble(cb.PixelWidth) / Convert.ToDouble(cb.PixelHeight);

                if (m_bKeepImageRatio)
                    {
                    LoadedImage.Height = LoadedImage.Width / m_dImageSizeRatio;
                    }
                this.m_nWidthImageFile = cb.PixelWidth;

                rtb = null;
                cb = null;
                }
            catch (Exception ex)
                {
                MessageBox.Show(ex.Message + "\n" + strCrop);
                }

            mypath.Data.Transform = new ScaleTransform(1, 1);
            LoadedImage.Clip = null;
            DrawReflection();
            }

        /// <summary>
        /// Freehand version: the drawn path clips LoadedImage, and the box gathered in
        /// LoadedImage_MouseMove gives the cut. Saving and display work as in StartCroppingEllipse.
        /// </summary>
        public void StartCroppingFree(string strProjectName, string strFilePathName)
            {
            try
                {
                System.Windows.Shapes.Path myPath = new System.Windows.Shapes.Path();
                myPath.Data = thePaintPath.Data;

                double dFactor = LoadedImage.ActualWidth / ImageContainer.ActualWidth;
                // myPath.Data and thePaintPath.Data are the same geometry, so the scale set here
                // applies to the clip on the next line.
                myPath.Data.Transform = new ScaleTransform(dFactor, dFactor);
                LoadedImage.Clip = thePaintPath.Data;

                thePaintPath.Visibility = Visibility.Hidden;
                ImageContainer.UpdateLayout();
                var rtb = new RenderTargetBitmap(
                    Convert.ToInt32(ImageContainer.ActualWidth),
                    Convert.ToInt32(ImageContainer.ActualHeight), 96, 96,
                    PixelFormats.Default);
                rtb.Render(ImageContainer);

                // The free crop uses the bounding box collected while drawing. The clip makes
                // everything outside the path transparent.
                int nMinX = Convert.ToInt32(m_dCroppingMinX);
                int nWidth = Convert.ToInt32(m_dCroppingMaxX) - nMinX;
                int nMinY = Convert.ToInt32(m_dCroppingMinY);
                int nHeight = Convert.ToInt32(m_dCroppingMaxY) - nMinY;

                CroppedBitmap cb = new CroppedBitmap(rtb,
                                            new Int32Rect(nMinX, nMinY, nWidth, nHeight));

                using (IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                    if (!isStore.DirectoryExists(strProjectName + "/images"))
                        isStore.CreateDirectory(strProjectName + "/images");
                    using (IsolatedStorageFileStream output = isStore.OpenFile(strFilePathName, FileMode.Create, FileAccess.Write))
                        {
                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(cb));
                        encoder.Save(output);
                        }
                    }

                theImageBrush.ImageSource = null;
                GC.Collect();
                theImageBrush.ImageSource = cb;
                LoadedImage.Fill = theImageBrush;
                m_dImageSizeRatio = Convert.ToDouble(cb.PixelWidth) / Convert.ToDouble(cb.PixelHeight);

                if (m_bKeepImageRatio)
                    {
                    LoadedImage.Height = LoadedImage.Width / m_dImageSizeRatio;
                    }
                this.m_nWidthImageFile = cb.PixelWidth;

                // Scale and clip are undone after the new picture is set.
                myPath.Data.Transform = new ScaleTransform(1, 1);
                LoadedImage.Clip = null;
                DrawReflection();
                cb = null;
                }

            catch (Exception ex)
                {
                MessageBox.Show(ex.Message);
                }
            }

        /// <summary>
        /// m_bIsCropping is true from the right-button press until release. The host selects the
        /// mode by setting one of the three mode flags, which are checked in the order free,
        /// ellipse, rectangle.
        /// </summary>
        public bool m_bIsCropping;
        public bool m_bIsCroppingFree = false;
        public bool m_bIsCroppingEllipse = false;
        public bool m_bIsCroppingRect = false;

        public bool m_bIsDraggingYTop = false;
        public bool m_bIsDraggingYBottom = false;

        /// <summary>
        /// Bounding box of the freehand path in container coordinates, seeded with the start point
        /// on the right-button press.
        /// </summary>
        double m_dCroppingMinX = 0;
        double m_dCroppingMaxX = 0;
        double m_dCroppingMinY = 0;
        double m_dCroppingMaxY = 0;

        /// <summary>
        /// Cancels a crop: clears the freehand segments and hides the outline. Ellipse and
        /// rectangle keep their values until the next press resets them.
        /// </summary>
        public void NoCropping()
            {
            m_bIsCropping = false;
            thePathFigure.Segments.Clear();
            thePaintPath.Visibility = Visibility.Hidden;
            }

        public bool m_bShowOpacityMask = false;

        /// <summary>
        /// Uses the radial gradient brush OpacityMaskBrush as mask and clears the flags of the
        /// other two mask modes.
        /// </summary>
        public void ShowOpacityMask(bool bValue)
            {
            m_bShowOpacityMask = bValue;
            if (m_bShowOpacityMask)
                {
                this.m_bShowTransparentBorder = false;
                this.m_bShowOpacityBrushImage = false;
                }

            if (!bValue)
                {
                if (!this.m_bShowTransparentBorder && !this.m_bShowOpacityBrushImage)
                    LoadedImage.OpacityMask = null;
                return;
                }
            LoadedImage.OpacityMask = OpacityMaskBrush;
            }

        /// <summary>
        /// Offsets and radii are relative to the image box, so 100 means its full size and 50 its
        /// middle.
        /// </summary>
        public void SetOpacityMaskGradientStop01(double dValue)
            {
            m_dOpacityMaskGradientStop01 = dValue;
            OpacityStop01.Offset = dValue / 100;
            }

        public void SetOpacityMaskGradientStop02(double dValue)
            {
            m_dOpacityMaskGradientStop02 = dValue;
            OpacityStop02.Offset = dValue / 100;
            }

        public void SetOpacityMaskRadiusX(double dValue)
            {
            m_dOpacityMaskRadiusX = dValue;
            OpacityMaskBrush.RadiusX = dValue / 100;
            }

        public void SetOpacityMaskRadiusY(double dValue)
            {
            m_dOpacityMaskRadiusY = dValue;
            OpacityMaskBrush.RadiusY = dValue / 100;
            }

        /// <summary>
        /// Both origin setters rebuild the point from both stored values, so each changes one axis
        /// only. Example: 50 and 50 give (0.5, 0.5), the centre.
        /// </summary>
        public void SetOpacityGradientOriginX(double dValue)
            {
            m_dOpacityGradientOriginX = dValue;
            OpacityMaskBrush.GradientOrigin = new Point(m_dOpacityGradientOriginX / 100, m_dOpacityGradientOriginY / 100);
            }

        public void SetOpacityGradientOriginY(double dValue)
            {
            m_dOpacityGradientOriginY = dValue;
            OpacityMaskBrush.GradientOrigin = new Point(m_dOpacityGradientOriginX / 100, m_dOpacityGradientOriginY / 100);
            }

        /// <summary>
        /// Moves the right edge by the drag. dValue is the new right edge in page units, capped at
        /// the page width when no stamp is shown. The edge must stay at least the thumb columns'
        /// width right of m_PosX. A stamp keeps height equal to width divided by the ratio;
        /// otherwise the container widens and, in free mode, the image is refitted.
        /// </summary>
        private void ThumbRight_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
            {
            double dChange = e.HorizontalChange;
            double dValue = m_PosX + m_Width + dChange;
            // Without a stamp the right edge is limited to the page width; the container is then
            // sized to end exactly there.
            if (dValue > m_dCanvasPageWidth && !m_bShowStamp)
                dValue = m_dCanvasPageWidth;

            double dOuterGridWidth = GridHorizontalBar.ColumnDefinitions[0].ActualWidth /*ColW 1*/ + GridHorizontalBar.ColumnDefinitions[2].ActualWidth /*ColW 3*/ + GridHorizontalBar.ColumnDefinitions[3].ActualWidth /*ColW 4*/;
            double dMinValue = m_PosX + dOuterGridWidth;

            if (dValue >= dMinValue)
                {
                this.m_bIsDraggingX = true;

                if (this.m_bShowStamp)
                    {
                    if (dValue.Equals(m_dCanvasPageWidth))
                        this.LoadedStamp.Width = m_dCanvasPageWidth - m_PosX;
                    else
                        this.LoadedStamp.Width += dChange;

                    // Example: width 300 with ratio 1 gives height 300.
                    this.LoadedStamp.Height = Convert.ToDouble(this.LoadedStamp.Width) / this.m_dImageSizeRatio;
                    m_Width = this.LoadedStamp.Width;
                    }
                else
                    {
                    // At the cap the width becomes the page width minus m_PosX; otherwise the drag
                    // amount is added. Example: width 400 dragged by 25 becomes 425.
                    if (dValue.Equals(m_dCanvasPageWidth))
                        this.ImageContainer.Width = m_dCanvasPageWidth - m_PosX;
                    else
                        this.ImageContainer.Width += dChange;

                    if (!m_bKeepImageRatio)
                        {
                        double imageRatio = this.ImageContainer.Width / this.ImageContainer.Height;
                        LoadedImage.Height = LoadedImage.Width / imageRatio;
                        }
                    m_Width = this.ImageContainer.Width;
                    }

                // Update the size of the Reflection element:
                if (this.m_bShowMirror)
                    this.SetMirrorHeight(this.m_dMirrorHeight);
                }
            }

        /// <summary>
        /// Moves the left edge: Canvas.Left shifts by the drag and the width changes by the
        /// opposite amount, so the right edge stays. Example: m_PosX 100, width 400 and a drag of
        /// -30 give m_PosX 70 and width 430. The new left must not be below m_dMinPosX.
        /// </summary>
        private void ThumbLeft_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
            {
            double dChange = e.HorizontalChange;

            double dValue = m_PosX + dChange;

            // Without a stamp the left edge stops at the page edge, and the width change is
            // dropped with it.
            if (dValue < 0 && !m_bShowStamp)
                {
                dValue = 0;
                dChange = 0;
                }

            // The left edge cannot come within 100 of the right edge, so dragging keeps a minimum
            // width.
            double dMaxValue = m_PosX + m_Width - 100;
            if (dValue >= m_dMinPosX && dValue <= dMaxValue)
                {
                this.m_bIsDraggingXLeft = true;
                m_PosX = dValue;
                this.SetValue(Canvas.LeftProperty, m_PosX);

                if (m_bShowStamp)
                    {
                    this.LoadedStamp.Width -= dChange;
                    this.LoadedStamp.Height = Convert.ToDouble(this.LoadedStamp.Width) / this.m_dImageSizeRatio;
                    m_Width = this.LoadedStamp.Width;
                    }
                else
                    {
                    this.ImageContainer.Width -= dChange;
                    if (!this.m_bKeepImageRatio)
                        {
                        double imageRatio = this.ImageContainer.Width / this.ImageContainer.Height;
                        LoadedImage.Height = LoadedImage.Width / imageRatio;
                        }
                    m_Width = this.ImageContainer.Width;
                    }

                // Update the size of the Reflection element:
                if (this.m_bShowMirror)
                    this.SetMirrorHeight(this.m_dMirrorHeight);
                }
            }

        /// <summary>
        /// Works in free mode only. A drag that would put the top above the page is ignored.
        /// </summary>
        private void ThumbTop_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
            {
            if (this.m_bKeepImageRatio)
                return;

            double dChange = e.VerticalChange;

            // The height may not fall below m_dMinHeight. Moving the top edge also moves the
            // control's Canvas position.
            if (m_dHeight - dChange < this.m_dMinHeight)
                return;

            double dValue = m_PosY + dChange;

            if (dValue < 0)
                return;

            m_bIsDraggingYTop = true;
            this.ImageContainer.Height -= dChange;

            // Example: a container 500 wide and now 250 high gives ratio 2; an image 1000 high
            // then becomes 2000 wide, and m_WidthRel 25 gives m_HeightRel 12.5.
            double imageRatio = this.ImageContainer.Width / this.ImageContainer.Height;

            // The image width follows the new container ratio, and the relative height is updated
            // to match.
            LoadedImage.Width = LoadedImage.Height * imageRatio;

            this.m_HeightRel = this.m_WidthRel / imageRatio;

            m_PosY = dValue;
            this.SetValue(Canvas.TopProperty, m_PosY);
            }

        private void ThumbTop_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
            {
            if (MyEventDataChanged != null)
                MyEventDataChanged(this, new MyEventArgs02());
            }

        /// <summary>
        /// Moves the bottom edge in free mode only; the position stays, and only the container
        /// height changes.
        /// </summary>
        private void ThumbBottom_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
            {
            if (this.m_bKeepImageRatio)
                return;

            double dChange = e.VerticalChange;

            double dValue = m_dHeight + dChange;

            if (dValue < this.m_dMinHeight)
                return;

            // The bottom edge may not go past the page height.
            if (m_PosY + dValue > m_dCanvasPageHeight)
                return;

            m_bIsDraggingYBottom = true;

            this.ImageContainer.Height += dChange;

            // Same fitting as in ThumbTop_DragDelta: the image width follows the new ratio, and
            // m_HeightRel is recomputed.
            double imageRatio = this.ImageContainer.Width / this.ImageContainer.Height;

            LoadedImage.Width = LoadedImage.Height * imageRatio;

            this.m_HeightRel = this.m_WidthRel / imageRatio;
            }

        private void ThumbBottom_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
            {
            if (MyEventDataChanged != null)
                MyEventDataChanged(this, new MyEventArgs02());
            }

        /// <summary>
        /// Marking the click handled stops it from bubbling further.
        /// </summary>
        private void ButtonDeleteControl_Click(object sender, RoutedEventArgs e)
            {
            e.Handled = true;
            if (MyEventDeleteControl != null)
                MyEventDeleteControl(this, new MyEventArgs02());
            }

        /// <summary>
        /// Shows the move cursor over the picture.
        /// </summary>
        private void LoadedImage_MouseEnter(object sender, MouseEventArgs e)
            {
            ImageContainer.Cursor = System.Windows.Input.Cursors.SizeAll;
            }

        private void LoadedImage_MouseLeave(object sender, MouseEventArgs e)
            {
            ImageContainer.Cursor = null;
            }

        private void ThumbLeft_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
            {
            m_Width_Temp = m_Width;
            }

        /// <summary>
        /// On a real change the reflection is also rebuilt.
        /// </summary>
        private void ThumbLeft_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
            {
            // Listeners are only told when the width really changed between drag start and end.
            if (m_Width_Temp != m_Width)
                {
                if (MyEventDataChanged != null)
                    MyEventDataChanged(this, new MyEventArgs02());
                DrawReflection();
                }
            }

        private void ThumbRight_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
            {
            m_Width_Temp = m_Width;
            }

        private void ThumbRight_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
            {
            if (m_Width_Temp != m_Width)
                {
                if (MyEventDataChanged != null)
                    MyEventDataChanged(this, new MyEventArgs02());
                }
            }

        /// <summary>
        /// Starts moving the control with the left button. The mouse is captured on whichever of
        /// picture or stamp is visible, so moves outside it still arrive, and the start position is
        /// stored for the comparison on release.
        /// </summary>
        private void Image_MouseLeftButtonDown(
                    object sender, MouseButtonEventArgs e)
            {
            // Grab the position of the mouse in relation to the parent Grid
            this._imageOffset.X = e.GetPosition(this).X;
            this._imageOffset.Y = e.GetPosition(this).Y;

            // Start dragging the Image
            m_bIsDragging = true;

            m_bMouseLeftButtonDown = true;

            if (LoadedImage.Visibility.Equals(Visibility.Visible))
                this.LoadedImage.CaptureMouse();
            else
            if (this.LoadedStamp.Visibility.Equals(Visibility.Visible))
                this.LoadedStamp.CaptureMouse();

            m_PosX_Temp = m_PosX;
            m_PosY_Temp = m_PosY;
            }

        /// <summary>
        /// While a crop is active, the mouse updates the current shape. The freehand mode returns
        /// after adding its point; the ellipse and rectangle modes fall through, and the moving
        /// code below runs only when a left-button drag is also active.
        /// </summary>
        private void LoadedImage_MouseMove(object sender, MouseEventArgs e)
            {
            try
                {
                if (m_bIsCropping)
                    {
                    if (m_bIsCroppingFree)
                        {
                        LineSegment pLineSegment = new LineSegment();
                        // Each move adds a straight segment, so the path follows the mouse in
                        // short lines.
                        pLineSegment.Point = e.GetPosition(ImageContainer);
                        thePathFigure.Segments.Add(pLineSegment);

                        // The bounding box of the freehand path grows with each point and is used
                        // as the crop rectangle.
                        m_dCroppingMinX = Math.Min(m_dCroppingMinX, pLineSegment.Point.X);
                        m_dCroppingMaxX = Math.Max(m_dCroppingMaxX, pLineSegment.Point.X);
                        m_dCroppingMinY = Math.Min(m_dCroppingMinY, pLineSegment.Point.Y);
                        m_dCroppingMaxY = Math.Max(m_dCroppingMaxY, pLineSegment.Point.Y);
                        return;
                        }
                    else if (m_bIsCroppingEllipse)
                        {
                        Point pEllipsePoint = e.GetPosition(ImageContainer);
                        // Example: centre (100, 100) and mouse (60, 130) give RadiusX -40 and
                        // RadiusY 30; the signs are dropped later with Math.Abs.
                        theEllipseGeometry.RadiusX = pEllipsePoint.X - this.theEllipseGeometry.Center.X;
                        theEllipseGeometry.RadiusY = pEllipsePoint.Y - this.theEllipseGeometry.Center.Y;
                        }
                    else if (m_bIsCroppingRect)
                        {
                        Point pPoint = e.GetPosition(ImageContainer);
                        System.Windows.Rect theRect = new System.Windows.Rect();
                        theRect.X = theRectangleGeometry.Rect.X;
                        theRect.Y = theRectangleGeometry.Rect.Y;
                        double dWidth = pPoint.X - theRectangleGeometry.Rect.X;
                        double dHeight = pPoint.Y - theRectangleGeometry.Rect.Y;

                        // A rectangle only grows right and down from its start point; moves up or
                        // left are ignored.
                        if (dWidth < 2 || dHeight < 2)
                            return;

                        theRect.Width = dWidth;
                        theRect.Height = dHeight;
                        theRectangleGeometry.Rect = theRect;
                        }
                    }

                if (!m_bIsDragging)
                    return;

                // Retrieve the position of the mouse
                System.Windows.Point position = e.GetPosition((Canvas)this.Parent);
                // Update position of Image.
                double posX = position.X - this._imageOffset.X;
                // The position comes from the parent Canvas; any other parent makes the cast
                // throw, which ends in the message box. Example: mouse at x 300 with a grab offset
                // of 40 gives 260.
                if (!m_bCenterX)
                    {
                    // Inside the bounds the control follows the mouse. Outside, it is held at the
                    // nearest bound; past the upper bound this only happens while m_dMaxPosX is
                    // positive.
                    if (posX >= m_dMinPosX && posX <= m_dMaxPosX)
                        {
                        m_PosX = posX;
                        this.SetValue(Canvas.LeftProperty, m_PosX);
                        }
                    else if (posX <= m_dMinPosX)
                        this.SetValue(Canvas.LeftProperty, m_PosX = m_dMinPosX);
                    else if (posX >= m_dMaxPosX && m_dMaxPosX > 0)
                        this.SetValue(Canvas.LeftProperty, m_PosX = m_dMaxPosX);
                    }

                double posY = position.Y - this._imageOffset.Y;
                // Vertical moves are not clamped.
                if (!this.m_bCenterY)
                    {
                    m_PosY = posY;
                    this.SetValue(Canvas.TopProperty, m_PosY);
                    }
                }
            catch (Exception ex)
                {
                MessageBox.Show("LoadedImage_MouseMove " + ex.Message);
                }
            }

        /// <summary>
        /// Ends a move and releases capture from both elements, since either may hold it.
        /// </summary>
        private void LoadedImage_MouseLeftButtonUp(
                    object sender, MouseButtonEventArgs e)
            {
            // Stop dragging the image around
            m_bIsDragging = false;
            m_bMouseLeftButtonDown = false;

            this.LoadedImage.ReleaseMouseCapture();
            this.LoadedStamp.ReleaseMouseCapture();

            // Data changes are reported only if the position actually moved during the drag.
            if (this.m_PosX_Temp != this.m_PosX || this.m_PosY_Temp != this.m_PosY)
                {
                if (MyEventDataChanged != null)
                    MyEventDataChanged(this, new MyEventArgs02());
                }
            }

        private void TransformerImage_LayoutUpdated(object sender, EventArgs e)
            {
            // The net Direction stays the same. Changing it and restoring it makes the drop shadow
            // render again after each layout pass of the transformer.
            this.ShadowEffectImage.Direction += 1;
            this.ShadowEffectImage.Direction -= 1;
            }

        /// <summary>
        /// Keeps m_dHeight at the last real height and redraws stroke and frame, and the frame call
        /// also rebuilds the reflection. MyEventSizeChanged fires on every call, even when the
        /// height is zero.
        /// </summary>
        private void LoadedImage_SizeChanged(object sender, SizeChangedEventArgs e)
            {
            if (this.m_bShowStamp)
                {
                if (LoadedStamp.ActualHeight > 0)
                    m_dHeight = this.LoadedStamp.ActualHeight;
                }
            else
                {
                // A zero height during the first layout is skipped, so m_dHeight keeps its last
                // real value.
                if (ImageContainer.ActualHeight > 0)
                    {
                    m_dHeight = ImageContainer.ActualHeight;
                    DrawStroke(false);
                    DrawFrame();
                    }
                }
            if (MyEventSizeChanged != null)
                MyEventSizeChanged(this, new MyEventArgs02());
            }

        /// <summary>
        /// Starts a crop with the right button. Every geometry is reset, then the one for the
        /// chosen mode is seeded with the press point in container coordinates, and
        /// MyEventCropStarted fires.
        /// </summary>
        private void LoadedImage_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
            {
            // Cropping is not started while any opacity or mask mode is active.
            if (this.m_bOpacity || this.m_bShowOpacityMask || this.m_bShowTransparentBorder || this.m_bShowOpacityBrushImage)
                return;

            m_bIsCropping = true;

            thePaintPath.Visibility = Visibility.Visible;
            thePathFigure.Segments.Clear();

            // Ellipse
            this.theEllipseGeometry.RadiusX = 0;
            this.theEllipseGeometry.RadiusY = 0;

            // Rect
            this.theRectangleGeometry.Rect = new System.Windows.Rect(
                                                 0,
                                                 0,
                                                 0,
                                                 0);

            // The crop mode flags select which geometry is seeded with the press point; the other
            // geometries stay reset to zero.
            if (m_bIsCroppingFree)
                {
                thePathFigure.StartPoint = e.GetPosition(ImageContainer);
                m_dCroppingMinX = m_dCroppingMaxX = thePathFigure.StartPoint.X;
                m_dCroppingMinY = m_dCroppingMaxY = thePathFigure.StartPoint.Y;
                }
            else if (m_bIsCroppingEllipse)
                {
                this.theEllipseGeometry.Center = e.GetPosition(ImageContainer);
                }
            else if (m_bIsCroppingRect)
                {
                Point pPoint = e.GetPosition(ImageContainer);
                // The rectangle starts at the press point with zero size and grows in
                // LoadedImage_MouseMove.
                System.Windows.Rect theRect = new System.Windows.Rect(pPoint.X, pPoint.Y, 0, 0);
                this.theRectangleGeometry.Rect = theRect;
                }

            if (MyEventCropStarted != null)
                MyEventCropStarted(this, new MyEventArgs02());
            }

        private void LoadedImage_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
            {
            EndCropping();
            }

        /// <summary>
        /// Ends the gesture and raises MyEventCropCompleted only if the shape is large enough. No
        /// pixels change here; the StartCropping methods do the cut.
        /// </summary>
        public void EndCropping()
            {
            m_bIsCropping = false;

            if (m_bIsCroppingFree)
                {
                // Short gestures are ignored: more than 3 path segments, or more than 3 px of
                // radius or side length, are needed before cropping is reported.
                if (this.thePathFigure.Segments.Count() > 3)
                    if (MyEventCropCompleted != null)
                        MyEventCropCompleted(this, new MyEventArgs02());
                }
            else if (m_bIsCroppingEllipse)
                {
                if (Math.Abs(this.theEllipseGeometry.RadiusX) > 3 && Math.Abs(this.theEllipseGeometry.RadiusY) > 3)
                    if (MyEventCropCompleted != null)
                        MyEventCropCompleted(this, new MyEventArgs02());
                }
            else if (m_bIsCroppingRect)
                {
                if (this.theRectangleGeometry.Rect.Width > 3)
                    if (this.theRectangleGeometry.Rect.Height > 3)
                        if (MyEventCropCompleted != null)
                            MyEventCropCompleted(this, new MyEventArgs02());
                }
            }

        /// <summary>
        /// Set by the host and read by UpdateActivation.
        /// </summary>
        public bool m_bHasFocus;

        public bool m_bHadFocus;

        public bool m_bMouseLeftButtonDown = false;

        private void DoEvents(bool bWait = true)
            {
            // An empty delegate at Background priority returns only after the pending
            // higher-priority work, such as rendering and input, has run.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
            if (bWait)
                {
                // The sleep blocks the calling thread, so the second Invoke handles whatever was
                // queued in the meantime.
                System.Threading.Thread.Sleep(100);
                this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { })); //for UI responsiveness
                }
            }
        }
    }
