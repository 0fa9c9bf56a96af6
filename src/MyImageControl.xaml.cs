/*
 * A WPF user control that places one picture, or a single text glyph called the stamp, on a page
 * canvas. The user can move it, resize it with thumbs, crop it by right-dragging, and give it
 * stroke, frame, shadow, reflection, skew, projection and opacity-mask effects. Pictures come from
 * disk, isolated storage, a URL or a bundled default. They are decoded to roughly the page width
 * and stored as PNG in isolated storage under a project folder. State lives in public m_ fields
 * that the host reads and writes, and the control raises parameterless events after drags, drops
 * and crops. SetInitialValues should run before any load, since every size and effect is scaled
 * from m_dCanvasPageWidth. Two layout modes exist: keep-image-ratio, and a fixed container ratio
 * in which the full bitmap kept in m_BitmapImage is cropped to fit by
 * DrawOtherRatioAreaFromMember.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;


using System.Net;
using System.IO;

using System.IO.Packaging;

using System.Windows.Media.Effects;

using System.IO.IsolatedStorage;

using System.Windows.Navigation;

namespace Designer
{
    public partial class MyImageControl : UserControl
    {
        /// <summary>
        /// Empty payload shared by every event below; it carries no data, so a handler reads what
        /// changed from the sender's public fields.
        /// </summary>
        public class MyEventArgs02 : EventArgs
        {
        }

        #region Events
        // https://www.red-gate.com/simple-talk/dotnet/net-development/the-case-for-customising-raised-net-events/

        // When the user clicked the Delete button
        public event EventHandler<MyEventArgs02> MyEventDeleteControl;

        /// <summary>
        /// Raised at the end of LoadedImage_SizeChanged, after m_dHeight and the stroke and frame
        /// have been refreshed.
        /// </summary>
        public event EventHandler<MyEventArgs02> MyEventSizeChanged;
        /// <summary>
        /// Raised on right-button press once a crop gesture has begun, that is, when no opacity
        /// effect blocks cropping.
        /// </summary>
        public event EventHandler<MyEventArgs02> MyEventCropStarted;
        /// <summary>
        /// Raised by EndCropping only when the drawn selection passes its minimum size; the control
        /// does not crop by itself, so the handler decides whether to call a StartCropping method.
        /// </summary>
        public event EventHandler<MyEventArgs02> MyEventCropCompleted;
        /// <summary>
        /// Raised after a thumb drag or a mouse move has finished; the left, right and move
        /// handlers compare against snapshots and raise it only when something changed.
        /// </summary>
        public event EventHandler<MyEventArgs02> MyEventDataChanged;
        /// <summary>
        /// Raised when a dropped file has a supported picture extension; its path is left in
        /// m_strFilePathNameHDD and the image is not loaded here.
        /// </summary>
        public event EventHandler<MyEventArgs02> MyEventDropCompleted;
        #endregion

        #region Global variables
        /// <summary>
        /// True between left-button down and up; LoadedImage_MouseMove moves the control only while
        /// this is set.
        /// </summary>
        public bool m_bIsDragging = false;
        /// <summary>
        /// Set true by ThumbRight_DragDelta whenever it accepts a width change.
        /// </summary>
        public bool m_bIsDraggingX = false;
        /// <summary>
        /// Set true by ThumbLeft_DragDelta whenever it accepts a move of the left edge.
        /// </summary>
        public bool m_bIsDraggingXLeft = false;
        /// <summary>
        /// Selects the layout mode: true lets the container height follow the image, false keeps a
        /// container ratio of its own and crops the picture to it.
        /// </summary>
        public bool m_bKeepImageRatio = true;
        /// <summary>
        /// Width divided by height of the bitmap currently shown. The constructor sets 4:3;
        /// SetSourceNull and ShowStamp set 1.0, so divisions by it stay finite.
        /// </summary>
        public double m_dImageSizeRatio = 1.0;
        /// <summary>
        /// Isolated-storage path of the image now shown; RotateImage and SetKeepImageRatio reload
        /// from it.
        /// </summary>
        public string m_strFilePathName = "";
        /// <summary>
        /// Local disk path of the last accepted drop, left for the DropCompleted handler.
        /// </summary>
        public string m_strFilePathNameHDD = "";

        /// <summary>
        /// When true, SetSource decodes with BitmapCreateOptions.IgnoreColorProfile.
        /// </summary>
        public bool m_bIgnoreColorProfile = false;

        /// <summary>
        /// ImageContainer width divided by height; in keep-ratio mode it is copied from
        /// m_dImageSizeRatio.
        /// </summary>
        public double m_dContainerRatio = 1.0;
        /// <summary>
        /// Lowest height that the top and bottom thumbs accept; SetThumbSize sets it to twice the
        /// thumb size.
        /// </summary>
        private double m_dMinHeight = 10;
        /// <summary>
        /// Control width as a percentage of page width. SetWidth stores it, and DrawStroke and
        /// DrawFrame divide by it.
        /// </summary>
        public double m_WidthRel = 5.0;
        public int m_nYearCopied = 0;
        public int m_nMonthCopied = 0;

        /// <summary>
        /// Zero-based number of this control, shown one-based in the load error message.
        /// </summary>
        public int m_nArrayNr = 0;
        /// <summary>
        /// Full, uncropped bitmap kept only in container-ratio mode, so that thumb drags can crop
        /// it again without rereading the file.
        /// </summary>
        private BitmapImage m_BitmapImage = null;
        /// <summary>
        /// Horizontal offset of the container-ratio crop. Plus or minus 50 reaches the right or
        /// left edge, and 0 centres the crop.
        /// </summary>
        public int m_nImageOtherRatioMoveH = 0;
        /// <summary>
        /// Vertical offset of the container-ratio crop, scaled the same way as the horizontal one:
        /// plus or minus 50 reaches an edge.
        /// </summary>
        public int m_nImageOtherRatioMoveV = 0;
        /// <summary>
        /// Last measured actual height of the container or stamp, updated in
        /// LoadedImage_SizeChanged and used as the base for vertical thumb drags.
        /// </summary>
        public double m_dHeight = 0.0;
        /// <summary>
        /// Pixel width of the bitmap behind the brush, after any decode scaling or crop.
        /// </summary>
        public int m_nWidthImageFile = 0;
        /// <summary>
        /// Current width of the container, or of the stamp, in canvas units.
        /// </summary>
        public double m_Width = 0.0;

        public double m_PosX = 0.0;
        public double m_PosY = 0.0;

        /// <summary>
        /// Zoom level in keep-ratio mode: each step trims 1/150 of the image from every side.
        /// </summary>
        public int m_nImageZoom = 0;
        public int m_nImageZoomMoveH = 0;
        public int m_nImageZoomMoveV = 0;

        /// <summary>
        /// Width snapshot taken at the start of a left or right thumb drag; if it differs at the
        /// end, DataChanged is raised.
        /// </summary>
        private double m_Width_Temp = 0.0;
        /// <summary>
        /// Position snapshot taken on left-button down; compared on button up to decide whether the
        /// move is reported.
        /// </summary>
        private double m_PosX_Temp = 0.0;
        private double m_PosY_Temp = 0.0;

        public bool m_bUseDefaultImage = false;

        /// <summary>
        /// Upper bound for the left position during a mouse move; it is only enforced when it is
        /// greater than 0.
        /// </summary>
        public double m_dMaxPosX = 0.0;
        /// <summary>
        /// Lower bound for the left position, used by both the mouse move and the left thumb.
        /// </summary>
        public double m_dMinPosX = 0.0;

        /// <summary>
        /// When set, mouse moves leave the horizontal position alone.
        /// </summary>
        public bool m_bCenterX = false;
        /// <summary>
        /// When set, mouse moves leave the vertical position alone.
        /// </summary>
        public bool m_bCenterY = false;

        /// <summary>
        /// Cursor position inside the control at button press, so the grabbed point stays under the
        /// cursor while dragging.
        /// </summary>
        private Point _imageOffset;
        
        public int m_nZIndex = 0;
        /// <summary>
        /// Page width that all relative sizes and effect strengths are scaled from.
        /// </summary>
        public double m_dCanvasPageWidth = 0.0;
        public double m_dCanvasPageHeight = 0.0;

        /// <summary>
        /// Relative position and height kept for the host. SetHeight and the vertical thumbs keep
        /// m_HeightRel in the same page-width percent units as m_WidthRel.
        /// </summary>
        public double m_PosXRel = 0;
        public double m_PosYRel = 0;
        public double m_HeightRel = 0;

        /// <summary>
        /// Stroke width before scaling; DrawStroke turns it into device units.
        /// </summary>
        public double m_dStrokeThickness = 10.0;
        public Color m_StrokeColor = (Color)ColorConverter.ConvertFromString("Gray");

        /// <summary>
        /// Frame picture as a URI relative to the control's base URI, loaded by DrawFrame.
        /// </summary>
        public string m_strFrameImage = "Frames/001.png";

        /// <summary>
        /// Projection angle last applied by SetProjectionZ.
        /// </summary>
        public double m_ProjectionZ = 0.0;

        public bool m_bSkew = false;
        public double m_dSkewX = 0.0;
        public double m_dSkewY = 0.0;

        public bool m_bRoundedCorners = false;
        public double m_dStrokeRadius = 0.0;
        public bool m_bShowStroke = false;
        public double m_dStrokeDistance = 0.0;

        public bool m_bShowFrame = false;
        public double m_dFrameDistance = 0.0;

        public bool m_bShowShadow = false;
        public double m_dShadowDepth = 10.0;
        public double m_dBlurRadius = 10.0;
        public double m_dShadowDirection = 45.0;
        public Color m_ShadowColor = (Color)ColorConverter.ConvertFromString("Gray");

        public bool m_bShowMirror = false;
        public double m_dMirrorHeight = 100.0;
        public double m_dMirrorAngle = 0.0;
        public double m_dMirrorDistance = 10.0;
        public double m_dMirrorStrength = 50.0;
        public double m_dMirrorGradientStop01 = 50.0;
        public double m_dMirrorGradientStop02 = 100.0;

        public bool m_bOpacity = false;
        public int  m_nOpacity = 10;

        public bool m_bShowOpacityMask = false;

        public bool m_bShowTransparentBorder = false;
        /// <summary>
        /// Transparent border parameters used by ShowTransparentBorder: depth as a percentage of
        /// half the mask canvas, a step count, and a corner radius.
        /// </summary>
        public double m_dTransparentBorder_Deepth = 20.0;
        public double m_dTransparentBorder_Abstufung = 50.0;
        public double m_dTransparentBorder_Rundung = 20.0;

        /// <summary>
        /// Opacity-mask settings held as 0 to 100 and divided by 100 when applied to the brush.
        /// </summary>
        public double m_dOpacityMaskGradientStop01 = 80.0;
        public double m_dOpacityMaskGradientStop02 = 100.0;
        public double m_dOpacityMaskRadiusX = 50.0;
        public double m_dOpacityMaskRadiusY = 50.0;
        public double m_dOpacityGradientOriginX = 50.0;
        public double m_dOpacityGradientOriginY = 50.0;

        public bool m_bShowOpacityBrushImage = false;
        /// <summary>
        /// Name of a bundled mask under Masks\ without its .jpg extension.
        /// </summary>
        public string m_strOpacityBrushImage = "mask01";
        /// <summary>
        /// Path of a user-chosen mask, or "n" while a bundled mask is in use.
        /// </summary>
        public string m_strOpacityBrushImageOwn = "n";

        public bool m_bShowStamp = false;
        public Color m_colorStamp = (Color)ColorConverter.ConvertFromString("Red");
        public string m_strStampChar = "Y";
        /// <summary>
        /// Font family used to draw m_strStampChar.
        /// </summary>
        public string m_strStampFontFamily = "Webdings";

        /// <summary>
        /// True while a right-button crop gesture is in progress; LoadedImage_MouseMove then
        /// extends the current selection.
        /// </summary>
        public bool m_bIsCropping = false;
        public bool m_bIsCroppingFree = false;
        public bool m_bIsCroppingEllipse = false;
        public bool m_bIsCroppingRect = false;
        public bool m_bIsDraggingYTop = false;
        public bool m_bIsDraggingYBottom = false;

        /// <summary>
        /// Bounding box of the freehand crop path in ImageContainer coordinates, grown point by
        /// point in LoadedImage_MouseMove.
        /// </summary>
        private double m_dCroppingMinX = 0.0;
        private double m_dCroppingMaxX = 0.0;
        private double m_dCroppingMinY = 0.0;
        private double m_dCroppingMaxY = 0.0;

        /// <summary>
        /// Focus state read by UpdateActivation to show or hide the resize bars and thumb cursors.
        /// </summary>
        public bool m_bHasFocus = false;
        public bool m_bHadFocus = false;
        public bool m_bMouseLeftButtonDown = false;
        #endregion

        public MyImageControl()
        {
            InitializeComponent();

            // Starts with no clip, so an earlier crop geometry cannot hide the picture.
            this.LoadedImage.Clip = null;
            
            // Placeholder ratio until the first bitmap sets the real one, so height calculations
            // never divide by zero.
            m_dImageSizeRatio = 1024.0 / 768.0;   // default ratio
        }


        /// <summary>
        /// Must run before any load, SetWidth or effect setter; with a page width of 0, images get
        /// width 0 and every scaled effect becomes 0.
        /// </summary>
        public void SetInitialValues(double dCanvasPageWidth, double dCanvasPageHeight)
        {
            m_dCanvasPageWidth = dCanvasPageWidth;
            m_dCanvasPageHeight = dCanvasPageHeight;
        }

        /// <summary>
        /// Shows or hides the resize bars and thumb cursors by focus. The horizontal bar is kept in
        /// layout but transparent when the container is narrower than its three fixed columns.
        /// </summary>
        public void UpdateActivation()
        {

            // Both bars reset to 0.8 first; only the horizontal bar is then changed by the branch
            // below.
            this.GridHorizontalBar.Opacity = this.GridVerticalBar.Opacity = 0.8;

            // set new GridSize
            double dNewBarSize = this.GridHorizontalBar.ColumnDefinitions[0].ActualWidth
                + this.GridHorizontalBar.ColumnDefinitions[2].ActualWidth
                + this.GridHorizontalBar.ColumnDefinitions[3].ActualWidth;

            // set opacity of horizontal navigation bar
            if (this.ImageContainer.ActualWidth > dNewBarSize)
            {
                // The container is wide enough for the bar's fixed columns, so the bar is
                // collapsed when unfocused.
                this.GridHorizontalBar.Opacity = 0.8;
                this.GridHorizontalBar.Visibility = (m_bHasFocus == true) ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                // The container is too narrow, so the bar keeps its layout slot and is only made
                // transparent when unfocused.
                this.GridHorizontalBar.Opacity = (m_bHasFocus == true) ? 0.8 : 0;
                this.GridHorizontalBar.Visibility = Visibility.Visible;
            }

            // vertical bar is only shown when not in KeepImageRatio mode
            this.GridVerticalBar.Visibility = (m_bHasFocus == true && m_bKeepImageRatio == false) ? Visibility.Visible : Visibility.Collapsed;

            // set the cursor
            this.ThumbTop.Cursor = (m_bHasFocus == true) ? Cursors.SizeNS : null;
            // A null cursor falls back to the inherited one, so unfocused thumbs show no resize
            // arrow.
            this.ThumbBottom.Cursor = (m_bHasFocus == true) ? Cursors.SizeNS : null;
            this.ThumbLeft.Cursor = (m_bHasFocus == true) ? Cursors.SizeWE : null;
            this.ThumbRight.Cursor = (m_bHasFocus == true) ? Cursors.SizeWE : null;
        }

        /// <summary>
        /// Replaces the picture with a 20 by 20 black rectangle; used when a stored file is missing
        /// while the control is not visible.
        /// </summary>
        public void SetSourceNull()
        {
            try
            {
                this.m_BitmapImage = null;

                this.LoadedImage.Clip = null;

                this.LoadedImage.Fill = new SolidColorBrush(System.Windows.Media.Colors.Black);
                this.theImageBrush.ImageSource = null;

                // A ratio of 1.0 and width 20 keep later height and stroke calculations finite
                // while there is no image.
                m_nWidthImageFile = 20;
                m_dImageSizeRatio = 1.0;

                this.LoadedImage.Width = this.LoadedImage.Height = 20;
            }
            catch (Exception ee)
            {
                MessageBox.Show("SetSourceNull:\n" + ee.Message);
            }
        }

        /// <summary>
        /// Loads the bundled default picture and sizes the control the same way as a file load,
        /// including zoom in keep-ratio mode.
        /// </summary>
        public void SetSourceDefault()
        {
            try
            {
                this.LoadedImage.Clip = null;

                BitmapImage theBitmapImage = new BitmapImage();
                // Nearest-neighbor scaling is set on the bitmap object before it is decoded.
                System.Windows.Media.RenderOptions.SetBitmapScalingMode(theBitmapImage, System.Windows.Media.BitmapScalingMode.NearestNeighbor);
                theBitmapImage.BeginInit();
                theBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                // The relative path is resolved against the control's base URI, so the picture
                // comes from the application's own resources or files.
                theBitmapImage.UriSource = new System.Uri(BaseUriHelper.GetBaseUri(this), "Images\\001.jpg");
                theBitmapImage.EndInit();

                // The image element is as wide as the page. Above 5362 it becomes two thirds of
                // that, e.g. a 6000 wide page gives 4000.
                int nImageWidth = Convert.ToInt32(m_dCanvasPageWidth);
                if (m_dCanvasPageWidth > 5362) 
                { 
                   nImageWidth = Convert.ToInt32(m_dCanvasPageWidth * 2.0 / 3.0);
                }

                this.LoadedImage.Width = nImageWidth;

                // The old source is dropped and a collection forced before the new bitmap is
                // assigned, so two large decoded images do not overlap in memory.
                this.theImageBrush.ImageSource = null;

                GC.Collect();
                this.theImageBrush.ImageSource = theBitmapImage;

                // calculate the ratio of the image
                m_dImageSizeRatio = Convert.ToDouble(theBitmapImage.PixelWidth) / Convert.ToDouble(theBitmapImage.PixelHeight);
                
                // image ratio
                if (m_bKeepImageRatio == true)
                {
                    // In keep-ratio mode the height follows the picture: width 2000 with a
                    // 1024x768 picture gives ratio 1.333 and height 1500.
                    this.LoadedImage.Height = this.LoadedImage.Width / m_dImageSizeRatio;

                    m_dContainerRatio = m_dImageSizeRatio;
                }
                else
                {
                    // The container ratio became the image ratio -> correct it 
                    m_dContainerRatio = ImageContainer.Width / ImageContainer.Height;

                     // In container mode the height follows the container's own ratio, so the
                     // picture is stretched or cropped into it.
                     this.LoadedImage.Height = this.LoadedImage.Width / m_dContainerRatio;
                }

                // zoom
                if (m_bKeepImageRatio == true)
                {
                    // move image on image
                    if (m_nImageZoom.Equals(0))
                    {
                        this.theImageBrush.ImageSource = theBitmapImage;
                    }
                    else
                    {
                        // Zoom trims width/150 times m_nImageZoom from each side: a 1500 wide
                        // image at zoom 10 loses 100 px per side, leaving 1300. The move values
                        // shift the crop origin by the same step size.
                        int nStep = 150;
                        int nZoomGrid = Convert.ToInt32((theBitmapImage.Width / nStep) * m_nImageZoom);
                        int nZoomGridHeight = Convert.ToInt32((theBitmapImage.Height / nStep) * m_nImageZoom);
                        int nMoveH = Convert.ToInt32((theBitmapImage.Width / nStep) * m_nImageZoomMoveH);
                        int nMoveV = Convert.ToInt32((theBitmapImage.Height / nStep) * m_nImageZoomMoveV);
                        // The crop rectangle is the image shrunk by twice the zoom grid, with its
                        // origin moved by the move offsets.
                        CroppedBitmap theCroppedBitmap = new CroppedBitmap(theBitmapImage, new Int32Rect(nZoomGrid - nMoveH, nZoomGridHeight - nMoveV, theBitmapImage.PixelWidth - (2 * nZoomGrid), theBitmapImage.PixelHeight - (2 * nZoomGridHeight)));
                        this.theImageBrush.ImageSource = theCroppedBitmap;
                    }
                }
                else
                {
                    // A second decode is kept in m_BitmapImage, so DrawOtherRatioAreaFromMember
                    // can crop the full image later.
                    m_BitmapImage = null;

                    m_BitmapImage = new BitmapImage();
                    m_BitmapImage.BeginInit();
                    m_BitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    m_BitmapImage.UriSource = new System.Uri(BaseUriHelper.GetBaseUri(this), "Images\\001.jpg");
                    m_BitmapImage.EndInit();

                    if ((m_nImageZoomMoveH.Equals(0)) && (m_nImageZoomMoveV.Equals(0)))
                    {
                        // With no offsets the whole image is used; with offsets the brush keeps
                        // its previous source until a crop is drawn.
                        this.theImageBrush.ImageSource = theBitmapImage;
                    }
                }
                this.LoadedImage.Fill = this.theImageBrush;
                this.LoadedImage.UpdateLayout();

                m_nWidthImageFile = theBitmapImage.PixelWidth;

                if (m_bKeepImageRatio == true)
                {
                    // NaN lets the container size itself to the image height in keep-ratio mode.
                    this.ImageContainer.Height = double.NaN;
                }

                this.ImageContainer.UpdateLayout();

                theBitmapImage = null;

                this.Opacity = 1.0;
                
                // Stroke and frame are re-applied for the new ratio, with the reflection update
                // suppressed.
                this.DrawStroke(false);
                this.DrawFrame(false);
            }
            catch (Exception ee)
            {
                MessageBox.Show("SetSourceDefault:\n" + ee.Message);
            }
        }

        // special because of unusal aspect ratio: when image is drawn, it is cropped into the image container
        // this procedure moves the crop area
        public void DrawOtherRatioAreaFromMember()
        {
            // Crops m_BitmapImage to m_dContainerRatio and puts the result in the brush. The thumb
            // drag handlers call it after every container resize in container-ratio mode.
            try
            {
                if (m_bKeepImageRatio == true)
                {
                    MessageBox.Show("DrawOtherRatioAreaFromMember m_bKeepImageRatio");
                }

                // Without a stored full bitmap there is nothing to crop, so the brush is left
                // unchanged.
                if (m_BitmapImage == null)
                {
                    MessageBox.Show("DrawOtherRatioAreaFromMember m_BitmapImage.Equals(null)");
                    return;
                }
                // move image on image
                if ((m_nImageOtherRatioMoveH.Equals(0)) && (m_nImageOtherRatioMoveV.Equals(0)))
                {
                    // Both offsets are 0, so the full stored bitmap is shown as it is.
                    this.theImageBrush.ImageSource = m_BitmapImage;
                }
                else
                {

                    int nCroppedX = 0;
                    int nCroppedY = 0;

                    int nCroppedWidth = m_BitmapImage.PixelWidth;
                    int nCroppedHeight = m_BitmapImage.PixelHeight;

                    // The image is wider than the container, so it is cut horizontally. For a
                    // 2000x1000 image and container ratio 1 the crop is 1000 wide with a centred
                    // left of 500.
                    if (m_dImageSizeRatio > m_dContainerRatio)
                    {
                        nCroppedWidth = Convert.ToInt32(m_BitmapImage.PixelHeight * m_dContainerRatio);
                        int nLeftX = (m_BitmapImage.PixelWidth - nCroppedWidth) / 2;

                        // Integer math scales the offset: a move of 50 gives +500, so left is 1000
                        // (right edge); -50 gives 0; 25 gives 750.
                        int nNewLeftX = nLeftX * m_nImageOtherRatioMoveH / 50;

                        if (nNewLeftX < 0)
                        {
                            nCroppedX = nLeftX - Math.Abs(nNewLeftX);
                        }
                        else
                        {
                            nCroppedX = nLeftX + nNewLeftX;
                        }
                    }
                    else 
                    {
                        // The image is taller than the container, so it is cut vertically. For
                        // 1000x2000 and ratio 1 the crop is 1000 high, centred at top 500; a move
                        // of -25 gives a top of 250.
                        nCroppedHeight = Convert.ToInt32(m_BitmapImage.PixelWidth / m_dContainerRatio);
                        int nTopY = (m_BitmapImage.PixelHeight - nCroppedHeight) / 2;
                        int nNewTopY = nTopY * m_nImageOtherRatioMoveV / 50;
                        if (nNewTopY < 0)
                        {
                            nCroppedY = nTopY - Math.Abs(nNewTopY);
                        }
                        else
                        {
                            nCroppedY = nTopY + nNewTopY;
                        }
                    }
                    // The rectangle always keeps one full dimension of the source and the
                    // container ratio for the other.
                    var theCroppedBitmap = new CroppedBitmap(m_BitmapImage, new Int32Rect(nCroppedX, nCroppedY, nCroppedWidth, nCroppedHeight));
                    this.theImageBrush.ImageSource = theCroppedBitmap;
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("SetSourceDefault:\n" + ee.Message);
            }
        }

        /// <summary>
        /// Loads an image stored in isolated storage and sizes it for the current mode.
        /// bFromClipboard keeps the current relative frame size in container mode;
        /// bStoreBMP_inMemory also keeps an uncropped copy for later re-cropping. A missing file,
        /// or any exception, falls back to the default picture or the placeholder, depending on
        /// visibility.
        /// </summary>
        public void SetSourceStreamEx(string strFile, bool bFromClipboard = false, bool bStoreBMP_inMemory = false)
        {
            try
            {
                using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    this.LoadedImage.Clip = null;

                    // The path is recorded before the existence check, so it is set even when the
                    // fallback picture ends up being shown.
                    this.m_strFilePathName = strFile;

                    // The store is opened per call and disposed at the end of the using block; the
                    // file stream lives only for the decode.
                    if (userStore.FileExists(strFile))
                    {
                        using (FileStream fs = userStore.OpenFile(strFile, FileMode.Open, FileAccess.Read))
                        {
                            if (bStoreBMP_inMemory == true)
                            {
                                // only needed for the "otherimageratio" (when the image must be cropped, 
                                // because it doesn't fit into the defined container
                                m_BitmapImage = null;
                                this.m_BitmapImage = new BitmapImage();
                                RenderOptions.SetBitmapScalingMode(m_BitmapImage, BitmapScalingMode.NearestNeighbor);
                                this.m_BitmapImage.BeginInit();
                                this.m_BitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                                this.m_BitmapImage.StreamSource = fs;
                                this.m_BitmapImage.EndInit();

                                // The first decode read the stream to its end; rewinding lets the
                                // second BitmapImage decode the same bytes.
                                fs.Position = 0;
                            }

                            // This decode feeds the brush; OnLoad reads all pixels during EndInit,
                            // so the stream can be closed afterwards.
                            BitmapImage theBitmapImage = new BitmapImage();
                            RenderOptions.SetBitmapScalingMode(theBitmapImage, BitmapScalingMode.NearestNeighbor);
                            theBitmapImage.BeginInit();
                            theBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                            theBitmapImage.StreamSource = fs;
                            theBitmapImage.EndInit();

                            // Same width rule as SetSourceDefault: page width, or two thirds of it
                            // above 5362.
                            int nImageWidth = Convert.ToInt32(m_dCanvasPageWidth);
                            if (m_dCanvasPageWidth > 5362)
                            {
                                nImageWidth = Convert.ToInt32(m_dCanvasPageWidth * 2.0 / 3.0);
                            }

                            this.LoadedImage.Width = nImageWidth;

                            // Clears the brush and collects before the new source is set, limiting
                            // peak memory for large pictures.
                            this.theImageBrush.ImageSource = null;

                            GC.Collect();

                            // calculate the ratio of the image
                            this.m_dImageSizeRatio = Convert.ToDouble(theBitmapImage.PixelWidth) / Convert.ToDouble(theBitmapImage.PixelHeight);

                            // image ratio
                            if (m_bKeepImageRatio == true)
                            {
                                // Keep-ratio mode: height from the picture itself, and the
                                // container ratio follows the image.
                                this.LoadedImage.Height = this.LoadedImage.Width / m_dImageSizeRatio;

                                m_dContainerRatio = m_dImageSizeRatio;
                            }
                            else
                            {
                                // Bei SetSourceStreamEx im Falle von "FromClipboard"
                                // wird das neue Bild in den "Rahmen" geholt, der jetzt schon definiert ist. Andernfalls springt das Bild viel zu gross 
                                // auf und bleibt es auch. Und zwar so gross, wie in der voreingestellten Default-Grösse.  

                                if (bFromClipboard == false)
                                {
                                    // The container ratio became the image ratio -> correct it 
                                    m_dContainerRatio = this.ImageContainer.Width / this.ImageContainer.Height;

                                    this.LoadedImage.Height = this.LoadedImage.Width / m_dContainerRatio;
                                }
                                else
                                {
                                    // From the clipboard the existing relative frame is kept:
                                    // m_WidthRel 40 and m_HeightRel 30 on width 2000 give height
                                    // 1500.
                                    this.LoadedImage.Height = this.LoadedImage.Width * m_HeightRel / m_WidthRel;
                                }
                            }
                            if (m_bKeepImageRatio == true)
                            {
                                // move image on image
                                if (m_nImageZoom.Equals(0))
                                {
                                    this.theImageBrush.ImageSource = theBitmapImage;
                                }
                                else
                                {
                                    int nStep = 150;
                                    // Same zoom trim as in SetSourceDefault, based on pixel sizes:
                                    // a 3000 px image at zoom 5 trims 100 px per side.
                                    int nZoomGrid = Convert.ToInt32((theBitmapImage.PixelWidth / nStep) * m_nImageZoom);
                                    int nZoomGridHeight = Convert.ToInt32((theBitmapImage.PixelHeight / nStep) * m_nImageZoom);
                                    int nMoveH = Convert.ToInt32((theBitmapImage.PixelWidth / nStep) * m_nImageZoomMoveH);
                                    int nMoveV = Convert.ToInt32((theBitmapImage.PixelHeight / nStep) * m_nImageZoomMoveV);
                                    CroppedBitmap theCroppedBitmap = new CroppedBitmap(theBitmapImage, new Int32Rect(nZoomGrid - nMoveH, nZoomGridHeight - nMoveV, theBitmapImage.PixelWidth - (2 * nZoomGrid), theBitmapImage.PixelHeight - (2 * nZoomGridHeight)));
                                    this.theImageBrush.ImageSource = theCroppedBitmap;
                                }
                            }
                            else // different ratio
                            {
                                // move image on image
                                if ((m_nImageOtherRatioMoveH.Equals(0)) && (m_nImageOtherRatioMoveV.Equals(0)))
                                {
                                    // Container mode with no offset shows the full image;
                                    // otherwise the crop below uses the same math as
                                    // DrawOtherRatioAreaFromMember, applied to this fresh decode.
                                    this.theImageBrush.ImageSource = theBitmapImage;
                                }
                                else
                                {
                                    int nCroppedX = 0;
                                    int nCroppedY = 0;

                                    int nCroppedWidth = theBitmapImage.PixelWidth;
                                    int nCroppedHeight = theBitmapImage.PixelHeight;

                                    // A wider image keeps its full height and moves its crop
                                    // horizontally; a taller one keeps its full width and moves
                                    // vertically.
                                    if (m_dImageSizeRatio > m_dContainerRatio)
                                    {
                                        nCroppedWidth = Convert.ToInt32(theBitmapImage.PixelHeight * m_dContainerRatio);
                                        int nLeftX = (theBitmapImage.PixelWidth - nCroppedWidth) / 2;

                                        int nNewLeftX = nLeftX * m_nImageOtherRatioMoveH / 50;

                                        if (nNewLeftX < 0)
                                        {
                                            nCroppedX = nLeftX - Math.Abs(nNewLeftX);
                                        }
                                        else
                                        {
                                            nCroppedX = nLeftX + nNewLeftX;
                                        }
                                    }
                                    else
                                    {
                                        nCroppedHeight = Convert.ToInt32(theBitmapImage.PixelWidth / m_dContainerRatio);
                                        int nTopY = (theBitmapImage.PixelHeight - nCroppedHeight) / 2;
                                        int nNewTopY = nTopY * m_nImageOtherRatioMoveV / 50;
                                        if (nNewTopY < 0)
                                        {
                                            nCroppedY = nTopY - Math.Abs(nNewTopY);
                                        }
                                        else
                                        {
                                            nCroppedY = nTopY + nNewTopY;
                                        }
                                    }
                                    // The crop takes effect right away here, independent of
                                    // whether m_BitmapImage was filled.
                                    var theCroppedBitmap = new CroppedBitmap(theBitmapImage, new Int32Rect(nCroppedX, nCroppedY, nCroppedWidth, nCroppedHeight));
                                    this.theImageBrush.ImageSource = theCroppedBitmap;
                                }
                            }
                            this.LoadedImage.Fill = this.theImageBrush;
                            this.LoadedImage.UpdateLayout();

                            m_nWidthImageFile = theBitmapImage.PixelWidth;

                            // The local reference is dropped; the brush still holds the bitmap or
                            // crop it needs.
                            theBitmapImage = null;

                            this.Opacity = 1.0;

                            this.DrawStroke(false);
                            this.DrawFrame(false);
                        }
                    }
                    else
                    {
                        // For a missing file a visible control shows the bundled default, and a
                        // hidden one gets the small black placeholder.
                        if (this.Visibility.Equals(Visibility.Visible))
                        {
                            this.SetSourceDefault();
                        }
                        else
                        {
                            // is not displayed, there are only Gridlenghts to be corrected.
                            // when it was really too small, there is no background to grab

                            this.SetSourceNull();
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                // Any load error shows a message numbered with m_nArrayNr + 1, then falls back in
                // the same way as a missing file.
                MessageBox.Show("Bild Nummer " + (m_nArrayNr + 1) + " kann nicht gelesen werden. Bitte laden Sie ein neues Bild." + "\n" + ee.Message, "Fehler beim Laden eines Bildes", MessageBoxButton.OK, MessageBoxImage.Hand);

                if (this.Visibility.Equals(Visibility.Visible))
                {
                    this.SetSourceDefault();
                }
                else
                {
                    this.SetSourceNull();
                }
            }
        }

        /// <summary>
        /// Rotates the stored picture by dAngle, writes it back as PNG under the same path, and
        /// reloads it with default flags.
        /// </summary>
        public void RotateImage(double dAngle)
        {
            try
            {
                using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    this.LoadedImage.Clip = null;
                    if (userStore.FileExists(m_strFilePathName))
                    {
                        // Decoding with OnLoad caches all pixels, so the source file can be
                        // overwritten once the read stream is closed.
                        using (FileStream fs = userStore.OpenFile(m_strFilePathName, FileMode.Open, FileAccess.Read))
                        {
                            BitmapImage theBitmapImageSource = new BitmapImage();
                            theBitmapImageSource.BeginInit();
                            theBitmapImageSource.CacheOption = BitmapCacheOption.OnLoad;
                            theBitmapImageSource.StreamSource = fs;
                            theBitmapImageSource.EndInit();

                            TransformedBitmap theTransformedBitmap = new TransformedBitmap();
                            theTransformedBitmap.BeginInit();
                            theTransformedBitmap.Source = theBitmapImageSource;

                            // The transform is set between BeginInit and EndInit, as
                            // TransformedBitmap requires.
                            RotateTransform theRotateTransform = new RotateTransform(dAngle);
                            theTransformedBitmap.Transform = theRotateTransform;

                            theTransformedBitmap.EndInit();

                            // The read stream is closed before CreateFile opens the same path for
                            // writing.
                            fs.Close();

                            var encoder = new PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(theTransformedBitmap));

                            // CreateFile replaces the old contents with the rotated PNG.
                            using (IsolatedStorageFileStream stream = userStore.CreateFile(m_strFilePathName))
                            {
                                encoder.Save(stream);

                            }
                        }
                    }
                }

                // The reload reads the rewritten file and recomputes ratio, size and effects; with
                // default flags m_BitmapImage is not refreshed.
                this.SetSourceStreamEx(m_strFilePathName);

                DrawReflection();
            }
            catch (Exception ee)
            {
                MessageBox.Show("RotateImage:\n" + ee.Message);
            }
        }

        // https://docs.microsoft.com/en-us/dotnet/desktop/wpf/graphics-multimedia/how-to-decode-and-scale-a-bitmapimage
        // https://stackoverflow.com/questions/27278332/bitmapsource-is-not-rendering-for-high-resolution-images-while-it-rendered-fine
        // https://stackoverflow.com/questions/6223464/problem-loading-a-high-resolution-bitmapimage-using-wpf

        public static BitmapSource ConvertBitmapTo96DPI(BitmapImage bitmapImage)
        {
            // Copies the raw pixels into a new BitmapSource tagged 96 dpi, so WPF sizes it by
            // pixel count rather than by the file's dpi.
            double dpi = 96.0;

            int width = bitmapImage.PixelWidth;
            int height = bitmapImage.PixelHeight;
            // Bits are rounded up to whole bytes: 24 bpp gives 3 bytes, 32 bpp gives 4, so a 1000
            // px row at 32 bpp has a stride of 4000.
            int bytesPerPixel = (bitmapImage.Format.BitsPerPixel + 7) / 8;
            int stride = bytesPerPixel * width;
            byte[] pixelData = new byte[stride * height];

            bitmapImage.CopyPixels(pixelData, stride, 0);
            // The palette is null, so palette-based formats are not handled by this copy.
            return BitmapSource.Create(
                width,
                height,
                dpi,
                dpi,
                bitmapImage.Format,
                null,
                pixelData,
                stride);
        }

        /// <summary>
        /// Imports a disk file. It reads size and EXIF orientation, decodes down to the page width,
        /// turns GIFs, other-dpi and rotated images into 96-dpi bitmaps, and saves the result as
        /// PNG at strFilePathNameIS. Then it sets the ratio and, in container mode, re-reads the
        /// PNG for cropping. A null file returns before anything changes.
        /// </summary>
        public void SetSource(FileInfo fi, string strProjectName, string strFilePathNameIS)
        {
            try
            {
                this.LoadedImage.Clip = null;

                if (fi == null)
                    return;

                int nPixelWidthImageSource = 0;
                int nPixelWidthImageTarget = 0;
                int nPixelHeightImageSource = 0;
                int nAngle = 0;

                // calculate angle - see https://codereview.stackexchange.com/questions/105860/wpf-image-viewer
                // calculate image dimensions above the upper limit
                // resize image which are too large to a useful upper limit

                using (Stream stream = fi.OpenRead())
                {
                    // The first open reads only the frame header for pixel size and metadata; the
                    // picture is decoded in the second open below.
                    BitmapFrame bmpFrame = BitmapFrame.Create(stream);

                    nPixelWidthImageSource = bmpFrame.PixelWidth;
                    nPixelWidthImageTarget = nPixelWidthImageSource;
                   
                    nPixelHeightImageSource = bmpFrame.PixelHeight;

                    //For not orientation aware programs like MS Paint
                    if (!fi.Extension.ToLower().Equals(".gif"))
                    {
                        try
                        {
                            // A missing metadata object or query throws, and the catch treats that
                            // as no orientation, so the angle stays 0.
                            var metadata = bmpFrame.Metadata as System.Windows.Media.Imaging.BitmapMetadata;
                            var o = metadata.GetQuery("System.Photo.Orientation");
                            if (o != null)
                            {
                                // Orientation 3 means a 180 degree turn; 6 means a 90 degree turn
                                // with width and height swapped, so later ratio math uses the
                                // upright size. Other values are ignored.
                                ushort value = (ushort)o;
                                if (value == 3) nAngle = 180;
                                if (value == 6)
                                {
                                    int nTemp = nPixelWidthImageSource;
                                    nPixelWidthImageSource = nPixelHeightImageSource;
                                    nPixelHeightImageSource = nTemp;

                                    nAngle = 90;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // no orientation information
                        }
                    }
                }

                // Target width rule for imports: the page width, or two thirds of it above 5462.
                int nImageWidth = Convert.ToInt32(m_dCanvasPageWidth);   // to prevent, that the image is
                                                                        // smaller in independent version than on the device...                                                                       
                if (m_dCanvasPageWidth > 5462)
                {
                    nImageWidth = Convert.ToInt32(m_dCanvasPageWidth * 2.0 / 3.0);
                }
                else
                {
                    nImageWidth = Convert.ToInt32(m_dCanvasPageWidth);   // to prevent, that the image is
                }

                using (Stream stream = fi.OpenRead())
                {
                    BitmapImage bmp = new System.Windows.Media.Imaging.BitmapImage();
                    RenderOptions.SetBitmapScalingMode(bmp, BitmapScalingMode.NearestNeighbor);
                    // Create options must be set before EndInit to affect decoding.
                    if (m_bIgnoreColorProfile == true)
                    {
                        bmp.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    }

                    bmp.BeginInit();
                    // Decode scaling only shrinks: a 6000 px source on a 2000 wide page decodes at
                    // 2000, and a 1200 px source stays 1200. The actual target width is recorded.
                    if (nPixelWidthImageSource > nImageWidth)
                    {
                        bmp.DecodePixelWidth = nImageWidth;
                        nPixelWidthImageTarget = nImageWidth;
                    }

                    bmp.StreamSource = stream;

                    bmp.EndInit();

                    // Only keep-ratio mode widens the image element to the page width here;
                    // container mode keeps its current width.
                    if (m_bKeepImageRatio == true)
                    {
                        this.LoadedImage.Width = nImageWidth;
                    }

                    // goal: not to load the image twice - or more times
                    this.theImageBrush.ImageSource = null;

                    GC.Collect();

                    // save the X needed file
                    PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
                    // No rotation. Equal horizontal and vertical dpi lets the decoded bitmap be
                    // used directly; otherwise it is re-tagged at 96 dpi.
                    if (nAngle == 0)
                    {
                        if (bmp.DpiX.Equals(bmp.DpiY))
                        {
                            this.theImageBrush.ImageSource = bmp;
                            if (!fi.Extension.ToLower().Equals(".gif"))
                            {
                                pngBitmapEncoder.Frames.Add(BitmapFrame.Create(bmp));
                            }
                            else
                            {
                                // GIFs are stored as a rendering of the element itself, so the
                                // element is first sized: height from the source dims in
                                // keep-ratio mode, from the container ratio otherwise.
                                this.LoadedImage.Height = (m_bKeepImageRatio == true) ? this.LoadedImage.Width * nPixelHeightImageSource / nPixelWidthImageSource : this.LoadedImage.Width * this.ImageContainer.Height / this.ImageContainer.Width;
                                this.LoadedImage.Fill = this.theImageBrush;
                                this.LoadedImage.UpdateLayout();
                                // Renders the sized element at 96 dpi into a bitmap, which is what
                                // the PNG stores for GIF input.
                                RenderTargetBitmap bmp2 = new RenderTargetBitmap(Convert.ToInt32(LoadedImage.Width), Convert.ToInt32(LoadedImage.Height), 96d, 96d, PixelFormats.Default);
                                bmp2.Render(LoadedImage);

                                pngBitmapEncoder.Frames.Add(BitmapFrame.Create(bmp2));
                            }
                        }
                        else
                        {
                            // The brush and the saved PNG both get 96-dpi copies, so stored and
                            // shown pictures have the same pixel size.
                            this.theImageBrush.ImageSource = ConvertBitmapTo96DPI(bmp);    // sets the resolution: 96 dpi
                            pngBitmapEncoder.Frames.Add(BitmapFrame.Create(ConvertBitmapTo96DPI(bmp)));    // sets the resolution: 96 dpi
                        }
                    }
                    else // with rotation
                    {
                        // Rotated input is turned upright with a TransformedBitmap by the angle
                        // read from metadata, for both the brush and the PNG.
                        TransformedBitmap theTransformedBitmap = new TransformedBitmap();
                        theTransformedBitmap.BeginInit();
                        theTransformedBitmap.Source = bmp;

                        RotateTransform theRotateTransform = new RotateTransform(Convert.ToDouble(nAngle));
                        theTransformedBitmap.Transform = theRotateTransform;

                        theTransformedBitmap.EndInit();

                        this.theImageBrush.ImageSource = theTransformedBitmap;

                        pngBitmapEncoder.Frames.Add(BitmapFrame.Create(theTransformedBitmap));
                    }

                    bmp = null;

                    using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // The project's images folder is created on demand, so CreateFile below
                        // has a directory to write into.
                        if (!userStore.DirectoryExists(strProjectName + "/" + "images"))
                        {
                            userStore.CreateDirectory(strProjectName + "/" + "images");
                        }

                        try
                        {
                            // CreateFile overwrites any earlier file. Save errors are shown but
                            // not rethrown, so sizing below still runs.
                            using (IsolatedStorageFileStream isfStream = userStore.CreateFile(strFilePathNameIS))
                            {
                                try
                                {
                                    pngBitmapEncoder.Save(isfStream);

                                }
                                catch (Exception ee)
                                {
                                    MessageBox.Show(ee.Message);
                                }
                            }
                        }
                        catch (Exception ee)
                        {
                            MessageBox.Show(ee.Message);
                        }
                        // Frames are cleared after saving, so the encoder releases its reference
                        // to the bitmap.
                        pngBitmapEncoder.Frames.Clear();
                        pngBitmapEncoder = null;
                    }
                }
                // The ratio comes from the source dims, swapped for orientation 6: a 4000x3000
                // photo tagged 6 gives 0.75.
                m_dImageSizeRatio = Convert.ToDouble(nPixelWidthImageSource) / Convert.ToDouble(nPixelHeightImageSource);

                // image ratio
                if (m_bKeepImageRatio == true)
                {
                    this.LoadedImage.Height = this.LoadedImage.Width / m_dImageSizeRatio;

                    m_dContainerRatio = m_dImageSizeRatio;
                }
                else
                {
                    // container ratio comes to the image ratio -> correct it 
                    m_dContainerRatio = this.ImageContainer.Width / this.ImageContainer.Height;

                    // Container mode keeps the existing container shape and scales the element to
                    // it.
                    this.LoadedImage.Height = this.LoadedImage.Width / m_dContainerRatio;

                    // the image must be read again, and it must be converted into the container ratio
                    using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // The PNG just written is read back into m_BitmapImage, so the crop is
                        // made from the stored, upright, 96-dpi version.
                        if (userStore.FileExists(strFilePathNameIS))
                        {
                            using (FileStream fs = userStore.OpenFile(strFilePathNameIS, FileMode.Open, FileAccess.Read))
                            {
                                this.m_BitmapImage = new BitmapImage();
                                RenderOptions.SetBitmapScalingMode(this.m_BitmapImage, BitmapScalingMode.NearestNeighbor);
                                this.m_BitmapImage.BeginInit();
                                this.m_BitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                                this.m_BitmapImage.StreamSource = fs;
                                this.m_BitmapImage.EndInit();

                                // Applies the crop using the current other-ratio offsets.
                                this.DrawOtherRatioAreaFromMember();
                            }
                        }
                    }
                }

                this.LoadedImage.Fill = this.theImageBrush;

                // Records the decoded width rather than the source width, e.g. 2000 for a 6000 px
                // photo on a 2000 wide page.
                this.m_nWidthImageFile = nPixelWidthImageTarget;
                // From now on the control refers to the isolated-storage copy, so rotate and
                // reload use the PNG and not the original disk file.
                this.m_strFilePathName = strFilePathNameIS;
                
                this.Opacity = 1.0;

                this.DrawStroke(false);
                this.DrawFrame(false);

                DrawReflection();
            }
            catch (Exception ee)
            {
                MessageBox.Show("SetSource:\n" + ee.Message);
            }
        }

        private void ImageContainer_Drop(object sender, DragEventArgs e)
        {
            // https://stackoverflow.com/questions/21416068/how-could-i-drag-and-drop-a-file-pulled-from-outlook-with-c-sharp-onto-a-wpf-w/25185956#25185956
            try
            {
                // Reads the file list of a shell drop and uses only the first path; other drop
                // data makes the cast or index fail and ends in the catch.
                var dataObject = e.Data;
                var fileNames = (string[])dataObject.GetData(DataFormats.FileDrop);
                var path = fileNames[0];
                FileInfo fi = new FileInfo(path);
                // The extension test is case-insensitive because the extension is upper-cased
                // before Contains.
                List<string> alExtensions = new List<string>() { ".JPG", ".JPE", ".JPEG", ".BMP", ".GIF", ".PNG", ".TIF", ".TIFF" };
                if (alExtensions.Contains(fi.Extension.ToUpperInvariant()))
                {
                    // Only the path is stored and the event raised; loading is left to the
                    // handler, e.g. through SetSource.
                    this.m_strFilePathNameHDD = path;
                    if (MyEventDropCompleted != null)
                    {
                        // call our event MyEvent
                        MyEventDropCompleted(this, new MyEventArgs02());
                    }
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("Fehler bei Drag and Drop:\n" + ee.Message);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Loads a downloaded image from isolated storage like SetSourceStreamEx, but without zoom
        /// or ratio cropping. It also clears the transparent border and redraws the reflection.
        /// </summary>
        public void LoadImageOnlineFromIS(string strFile)
        {
            try
            {
                using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    this.LoadedImage.Clip = null;
                    if (userStore.FileExists(strFile))
                    {
                        using (FileStream fs = userStore.OpenFile(strFile, FileMode.Open, FileAccess.Read))
                        {
                            BitmapImage theBitmapImage = new BitmapImage();
                            RenderOptions.SetBitmapScalingMode(theBitmapImage, BitmapScalingMode.NearestNeighbor);
                            theBitmapImage.BeginInit();
                            theBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                            theBitmapImage.StreamSource = fs;
                            theBitmapImage.EndInit();

                            int nImageWidth = Convert.ToInt32(m_dCanvasPageWidth);
                            if (m_dCanvasPageWidth > 5362)
                            {
                                nImageWidth = Convert.ToInt32(m_dCanvasPageWidth * 2.0 / 3.0);
                            }

                            this.LoadedImage.Width = nImageWidth;

                            this.theImageBrush.ImageSource = null;

                            GC.Collect();

                            this.theImageBrush.ImageSource = theBitmapImage;

                            // calculate the ratio of the image
                            m_dImageSizeRatio = Convert.ToDouble(theBitmapImage.PixelWidth) / Convert.ToDouble(theBitmapImage.PixelHeight);

                            // The height is first set from the picture, then recomputed in
                            // whichever mode branch applies.
                            this.LoadedImage.Height = this.LoadedImage.Width / m_dImageSizeRatio;

                            // image ratio
                            if (m_bKeepImageRatio == true)
                            {
                                this.LoadedImage.Height = this.LoadedImage.Width / m_dImageSizeRatio;

                                m_dContainerRatio = m_dImageSizeRatio;
                            }
                            else
                            {
                                // container ratio becomes image ratio -> correct it 
                                m_dContainerRatio = this.ImageContainer.Width / this.ImageContainer.Height;

                                this.LoadedImage.Height = this.LoadedImage.Width / m_dContainerRatio;
                            }

                            this.LoadedImage.Fill = this.theImageBrush;
                            this.LoadedImage.UpdateLayout();

                            m_nWidthImageFile = theBitmapImage.PixelWidth;

                            this.m_strFilePathName = strFile;

                            // Turns the transparent border off without a reflection redraw; the
                            // mask is removed only if no other mask mode is active.
                            this.ShowTransparentBorder(false, false);

                            theBitmapImage = null;

                            this.Opacity = 1.0;

                            this.DrawStroke(false);
                            this.DrawFrame(false);

                            this.DrawReflection();
                        }
                    }
                    else
                    {
                        // A missing file follows the same fallback as SetSourceStreamEx: default
                        // picture when visible, placeholder when hidden.
                        if (this.Visibility.Equals(Visibility.Visible))
                        {
                            this.SetSourceDefault();
                        }
                        else
                        {
                            // Visibility =! Visibile: there are only lists of Gridlengths to be readjusted - no image
                            // when it is really too small, there is nothing in the first place to grab

                            this.SetSourceNull();
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("LoadImageOnlineFromIS:\n" + strFile + "\n" + ee.Message);
            }
        }

        /// <summary>
        /// Downloads strURL into isolated storage at strFilePathNameIS and then loads it with
        /// LoadImageOnlineFromIS. A failed request shows a message and returns without loading.
        /// </summary>
        public void SetSourceImageOnline(string strURL, string strProjectName, string strFilePathNameIS)
        {
            try
            {
                // create new reference for file read
                WebRequest theWebRequest = WebRequest.CreateDefault(new Uri(strURL));

                // size of file manipulator
                Byte[] buffer = new byte[4096];  // read-size X byte

                // specify download path
                string strFolderName = strProjectName + "/" + "images";

                // Creates the project's images folder before writing the download into it.
                using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!userStore.DirectoryExists(strFolderName))
                    {
                        userStore.CreateDirectory(strFolderName);
                    }

                    try
                    {
                        using (WebResponse theWebResponse = theWebRequest.GetResponse())
                        {
                            using (Stream theStream = theWebResponse.GetResponseStream())
                            {
                                // create the file, or overwrite it if it already exists
                                using (IsolatedStorageFileStream targetStream = userStore.CreateFile(strFilePathNameIS))
                                {
                                    // count of downloaded bytes 
                                    int Success;

                                    // Copies in 4096 byte blocks until Read returns 0 at end of
                                    // stream; only the bytes read are written each time.
                                    while ((Success = theStream.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        targetStream.Write(buffer, 0, Success);
                                    }
                                }
                            }
                        }
                    }

                    catch (Exception ee)
                    {
                        MessageBox.Show("Fehler:\n" + ee.Message + "\n" + "Der Server antwortet nicht.", "Bilder herunterladen", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    // Runs after the file streams are disposed, so the load reads a complete,
                    // closed file.
                    this.LoadImageOnlineFromIS(strFilePathNameIS);
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("SetSourceImageOnline:\n" + ee.Message);
            }
        }

        /// <summary>
        /// Sets the width as a percent of page width: page 2000 and 25 give 500. For a stamp it
        /// sizes the square stamp; otherwise it sizes the container and refreshes the ratio.
        /// </summary>
        public void SetWidth(double dValue)
        {
            m_WidthRel = dValue;

            // The relative value is stored first, so DrawStroke and DrawFrame see the new
            // m_WidthRel.
            double dNewWidth = m_dCanvasPageWidth * dValue / 100.0;

            if (m_bShowStamp == true)
            {
                // A stamp is kept square, whatever its ratio.
                this.LoadedStamp.Height = this.LoadedStamp.Width = dNewWidth;
            }
            else
            {
                this.ImageContainer.Width = dNewWidth;

                if (m_bKeepImageRatio == false)
                {
                    // During document loading the container height is still NaN, so the ratio
                    // update waits for a real height.
                    if (!double.IsNaN(this.ImageContainer.Height))
                    {
                        // in document load the container height is NaN. calculating ratio leads to error
                        m_dContainerRatio = this.ImageContainer.Width / this.ImageContainer.Height;

                        this.LoadedImage.Height = this.LoadedImage.Width / m_dContainerRatio;
                    }
                }
                else
                {
                    // In keep-ratio mode the container shape follows the image, so the two ratios
                    // are kept equal.
                    m_dContainerRatio = m_dImageSizeRatio;
                }
            }

            this.m_Width = dNewWidth;

            // set mirror
            if (this.m_bShowMirror == true)
            {
                // The mirror height is a percentage of container height, so it is refreshed after
                // a size change.
                this.SetMirrorHeight(m_dMirrorHeight);
            }
        }

        /// <summary>
        /// Sets the container height in container mode only, measured as a percent of page width
        /// like SetWidth: page 2000 and 30 give 600. Stamps ignore it.
        /// </summary>
        public void SetHeight(double dValue)
        {
            if (m_bShowStamp == true)
                return;
            
            if (m_bKeepImageRatio == true)
            {
                // Keep-ratio mode discards the value and lets the container follow the image
                // height.
                this.ImageContainer.Height = double.NaN;
            }
            else
            {
                m_HeightRel = dValue;

                double dNewHeight = m_dCanvasPageWidth * dValue / 100.0;
                
                this.ImageContainer.Height = dNewHeight;
            }
        }

        /// <summary>
        /// Switches between keep-ratio and container-ratio mode, and can reload the stored file.
        /// The reload stores the full bitmap only when entering container mode, where cropping
        /// needs it.
        /// </summary>
        public void SetKeepImageRatio(bool bKeepImageRatio = true, bool bReloadImage = false)
        {
            m_bKeepImageRatio = bKeepImageRatio;

            if (m_bKeepImageRatio == true)
            {
                // Entering keep-ratio mode returns container height to auto and drops the full
                // bitmap, which only container mode uses.
                this.ImageContainer.Height = double.NaN;

                this.LoadedImage.Height = this.LoadedImage.Width / m_dImageSizeRatio;

                m_BitmapImage = null;

                if (bReloadImage == true)
                {
                    this.SetSourceStreamEx(m_strFilePathName, false, false);
                }
            }
            else
            {
                // Leaving keep-ratio mode gives the container the image's current shape, so
                // nothing is cropped until the user resizes.
                this.ImageContainer.Height = (this.ImageContainer.Width / m_dImageSizeRatio);
                // Keeps the relative height in step: m_WidthRel 40 with ratio 4/3 gives
                // m_HeightRel 30.
                m_HeightRel = m_WidthRel / m_dImageSizeRatio;

                if (bReloadImage == true)
                {
                    this.SetSourceStreamEx(m_strFilePathName, false, true);
                }
            }
        }

        /// <summary>
        /// Only stores the zoom values; they take effect on the next SetSourceDefault or
        /// SetSourceStreamEx in keep-ratio mode.
        /// </summary>
        public void SetZoom(int nImageZoom, int nImageZoomMoveH, int nImageZoomMoveV)
        {
            m_nImageZoom = nImageZoom;
            m_nImageZoomMoveH = nImageZoomMoveH;
            m_nImageZoomMoveV = nImageZoomMoveV;
        }

        /// <summary>
        /// Only stores the offsets; DrawOtherRatioAreaFromMember or the next load applies them.
        /// </summary>
        public void SetOtherRatioMove(int nImageOtherRatioMoveH, int nImageOtherRatioMoveV)
        {
            m_nImageOtherRatioMoveH = nImageOtherRatioMoveH;
            m_nImageOtherRatioMoveV = nImageOtherRatioMoveV;
        }

        /// <summary>
        /// Sizes the fixed columns 0, 2 and 3 of the horizontal bar and rows 0 and 2 of the
        /// vertical bar. UpdateActivation reads the same three columns as the bar's minimum width.
        /// </summary>
        public void SetThumbSize(double dValue)
        {
            try
            {
                GridLength theGridLength = new GridLength(dValue);
                this.GridHorizontalBar.ColumnDefinitions[0].Width = theGridLength;
                this.GridHorizontalBar.ColumnDefinitions[2].Width = theGridLength;
                this.GridHorizontalBar.ColumnDefinitions[3].Width = theGridLength;
                this.GridHorizontalBar.Height = dValue;

                this.GridVerticalBar.RowDefinitions[0].Height = theGridLength;
                this.GridVerticalBar.RowDefinitions[2].Height = theGridLength;
                this.GridVerticalBar.Width = dValue;

                // The minimum height fits two thumbs: a thumb size of 20 gives 40.
                m_dMinHeight = 2 * dValue;
            }
            catch (Exception ee)
            {
                MessageBox.Show("Ausnahme bei SetThumbSize:\n" + ee.Message);
            }
        }

        /// <summary>
        /// Sets the plane projection angle for the stamp, or for the image and its frame together,
        /// centred on the measured control.
        /// </summary>
        public void SetProjectionZ(double dValue, bool bDrawReflection = true)
        {
            if (m_bShowStamp == true)
            {
                this.PlaneProjectionStamp.Angle = dValue;
                // Centres are set only after layout has given a real size; before that the
                // previous centre is kept.
                if (this.TransformerImage.ActualWidth > 0 && this.TransformerImage.ActualHeight > 0)
                {
                    this.PlaneProjectionStamp.CenterX = this.TransformerImage.ActualWidth / 2.0;
                    this.PlaneProjectionStamp.CenterY = this.TransformerImage.ActualHeight / 2.0;
                }
            }
            else
            {
                this.PlaneProjectionImage.Angle = dValue;
                // The frame uses the same angle and centre as the image, so both tilt together.
                this.PlaneProjectionImageFrame.Angle = dValue;
                if (this.TransformerImage.ActualWidth > 0 && this.TransformerImage.ActualHeight > 0)
                {
                    this.PlaneProjectionImage.CenterX = this.PlaneProjectionImageFrame.CenterX = this.TransformerImage.ActualWidth / 2.0;
                    this.PlaneProjectionImage.CenterY = this.PlaneProjectionImageFrame.CenterY = this.TransformerImage.ActualHeight / 2.0;
                }
            }
            m_ProjectionZ = dValue;

            // set mirror
            if (bDrawReflection == true)
            {
                this.DrawReflection();
            }
        }

        /// <summary>
        /// Re-applies both stored skew angles with the new switch, so turning skew off zeroes the
        /// transform but keeps the values.
        /// </summary>
        public void ShowSkew(bool bSkew, bool bDrawReflection = true)
        {
            m_bSkew = bSkew;
            this.SetSkewX(m_dSkewX, bDrawReflection);
            this.SetSkewY(m_dSkewY, bDrawReflection);
        }

        /// <summary>
        /// Stamps are never skewed. The value is stored even while skew is off, and the transform
        /// gets it only when m_bSkew is set.
        /// </summary>
        public void SetSkewX(double dValue, bool bDrawReflection = true)
        {
            if (m_bShowStamp == true)
                return;

            m_dSkewX = dValue;
            SkewTransformImage.AngleX = (m_bSkew == true) ? dValue : 0;

            // set mirror
            if (bDrawReflection == true)
            {
                this.DrawReflection();
            }
        }

        /// <summary>
        /// Vertical counterpart of SetSkewX, with the same rules for stamps and the skew switch.
        /// </summary>
        public void SetSkewY(double dValue, bool bDrawReflection = true)
        {
            if (m_bShowStamp == true)
                return;

            m_dSkewY = dValue;
            SkewTransformImage.AngleY = (m_bSkew == true) ? dValue : 0;

            // set mirror
            if (bDrawReflection == true)
            {
                this.DrawReflection();
            }
        }

        /// <summary>
        /// This setter and the two below store their value and rebuild stroke and image inset
        /// through DrawStroke.
        /// </summary>
        public void ShowStroke(bool bValue, bool bDrawReflection = true)
        {
            m_bShowStroke = bValue;

            this.DrawStroke(bDrawReflection);
        }

        public void SetStrokeThickness(double dValue, bool bDrawReflection = true)
        {
            m_dStrokeThickness = dValue;

            this.DrawStroke(bDrawReflection);
        }

        public void SetStrokeDistance(double dValue, bool bDrawReflection = true)
        {
            m_dStrokeDistance = dValue;

            this.DrawStroke(bDrawReflection);
        }

        /// <summary>
        /// Applies the stroke width and insets the image brush by the stroke distance. Without
        /// stroke or frame the brush fills the whole box. It skips collapsed or fully transparent
        /// controls and containers narrower than 10.
        /// </summary>
        private void DrawStroke(bool bDrawReflection = true)
        {
            if (this.Visibility.Equals(Visibility.Collapsed))
            {
                return;
            }
            if (this.Opacity.Equals(0))
            {
                return;
            }
            // Below 10 units of width the stroke math is skipped, and whatever stroke was set
            // before stays.
            if (this.ImageContainer.Width < 10)
            {
                return;
            }
            double dWidthScale = (m_dCanvasPageWidth / 1000.0);

            // The thickness grows with page width and shrinks as the control gets wider: page
            // 2000, thickness 10 and m_WidthRel 50 give 2 * 10 * 100 / 50 = 40.
            double dStrokeWidth = dWidthScale * m_dStrokeThickness * 100 / m_WidthRel;
            this.LoadedImage.StrokeThickness = (m_bShowStroke == true) ?  dStrokeWidth : 0;

            // The distance only matters while the stroke is shown.
            double dImageMargin = (m_bShowStroke == true) ? m_dStrokeDistance : 0;

            if (m_bShowStroke == true)
            {
                // The vertical inset uses the shape of the box the brush fills: the image ratio in
                // keep-ratio mode, the container ratio otherwise.
                double dImageRatio = m_dImageSizeRatio;
                if (m_bKeepImageRatio == false)
                {
                    dImageRatio = m_dContainerRatio;
                }

                double dImageMarginRel = 0;
                if (dImageMargin > 0)
                {
                    // Simplifies to distance * 0.1 / m_WidthRel: distance 10 and m_WidthRel 50
                    // give 0.02 of the box width per side.
                    dImageMarginRel = ((dImageMargin * 2) / 1000.0) / 2.0 * 100.0 / m_WidthRel;
                }

                // Only valid insets are applied. With 0.02 and ratio 1.5 the viewport is (0.02,
                // 0.03, 0.96, 0.94), the same absolute margin on all four sides.
                if ((1.0 - (dImageMarginRel * 2)) > 0 && (1.0 - (dImageMarginRel * dImageRatio * 2)) > 0)
                {
                     this.theImageBrush.Viewport = new Rect(dImageMarginRel, dImageMarginRel * dImageRatio, (1.0 - (dImageMarginRel * 2)), (1.0 - (dImageMarginRel * dImageRatio * 2)));
                }
            }

            if (m_bShowStroke == false && m_bShowFrame == false)
            {
                // With neither stroke nor frame the viewport is reset, undoing any earlier inset.
                this.theImageBrush.Viewport = new Rect(0, 0, 1.0, 1.0);
            }

            this.theImageBrush.ViewportUnits = BrushMappingMode.RelativeToBoundingBox;

            // set mirror
            if (bDrawReflection == true)
            {
                this.DrawReflection();
            }
        }

        /// <summary>
        /// Applies or removes the rounded corners with the stored radius, then refreshes the
        /// stroke.
        /// </summary>
        public void ShowRoundedCorners(bool bValue, bool bDrawReflection = true)
        {
            m_bRoundedCorners = bValue;
            this.SetRoundedCorners(m_dStrokeRadius, bDrawReflection);
            this.DrawStroke(bDrawReflection);
        }

        public void SetRoundedCorners(double dValue, bool bDrawReflection = true)
        {
            m_dStrokeRadius = dValue;
            // The radius scales with page width only while rounded corners are on: page 2500 and
            // value 4 give 40.
            double dStrokeRadius = (m_bRoundedCorners == true) ? m_dCanvasPageWidth / 250.0 * m_dStrokeRadius : 0;

            this.LoadedImage.RadiusX = dStrokeRadius;
            this.LoadedImage.RadiusY = dStrokeRadius;

            // set mirror
            if (bDrawReflection == true)
            {
                this.DrawReflection();
            }
        }

        /// <summary>
        /// Unlike SetRoundedCorners, this applies the radius without checking m_bRoundedCorners.
        /// </summary>
        public void SetStrokeRadius(double dValue, bool bDrawReflection = true)
        {
            m_dStrokeRadius = dValue;
            // Corner radius scales with page width, whether or not rounded corners are on.
            // Example: page 2000 gives 8 per unit, so 5 gives 40.
            double dStrokeRadius = m_dCanvasPageWidth / 250.0 * m_dStrokeRadius;

            this.LoadedImage.RadiusX = dStrokeRadius;
            this.LoadedImage.RadiusY = dStrokeRadius;

            // set mirror
            if (bDrawReflection == true)
            {
                this.DrawReflection();
            }
        }

        /// <summary>
        /// Sets the outline brush right away; the thickness is still decided by DrawStroke.
        /// </summary>
        public void SetStrokeColor(Color theColor)
        {
            this.LoadedImage.Stroke = new SolidColorBrush(theColor);
            m_StrokeColor = theColor;
        }

        /// <summary>
        /// Stores all frame settings, then redraws the frame and brush inset.
        /// </summary>
        public void ShowFrame(bool bShowFrame, double dFrameDistance, string strFrameImage, bool bDrawReflection = true)
        {
            m_bShowFrame = bShowFrame;
            m_dFrameDistance = dFrameDistance;
            m_strFrameImage = strFrameImage;
            this.DrawFrame(bDrawReflection);
        }

        /// <summary>
        /// Shows or hides the frame picture and insets the brush so the picture sits inside it. It
        /// runs after DrawStroke in the loaders and the size handler, so when both are on its inset
        /// is the one that stays.
        /// </summary>
        public void DrawFrame(bool bDrawReflection = true)
        {
            this.ImageFrame.Visibility = (m_bShowFrame == true) ? Visibility.Visible : Visibility.Collapsed;

            if (m_bShowFrame == true)
            {
                BitmapImage bi = new System.Windows.Media.Imaging.BitmapImage();
                // The frame picture is decoded at only 80 px wide, which is enough for the frame
                // graphic and keeps it small.
                bi.DecodePixelWidth = 80;
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.BeginInit();
                // Frame paths such as the default Frames/001.png resolve against the control's
                // base URI.
                bi.UriSource = new System.Uri(BaseUriHelper.GetBaseUri(this), m_strFrameImage);
                bi.EndInit();

                this.ImageFrame.Source = bi;

                double dImageMargin = (m_bShowFrame == true) ? m_dFrameDistance : 0;

                double dImageMarginRel = 0;
                if (dImageMargin > 0)
                {
                    // Simplifies to distance * 0.15 / m_WidthRel: distance 10 and m_WidthRel 50
                    // give 0.03 per side, half again the stroke inset.
                    dImageMarginRel = ((dImageMargin + dImageMargin * 2) / 1000.0) / 2.0 * 100.0 / m_WidthRel;
                }

                // The vertical inset here always uses the image ratio, whichever layout mode is
                // active.
                if ((1.0 - (dImageMarginRel * 2)) > 0 && (1.0 - (dImageMarginRel * m_dImageSizeRatio * 2)) > 0)
                {
                    this.theImageBrush.Viewport = new Rect(dImageMarginRel, dImageMarginRel * m_dImageSizeRatio, (1.0 - (dImageMarginRel * 2)), (1.0 - (dImageMarginRel * m_dImageSizeRatio * 2)));
                }
            }
            // Neither effect is on, so the brush goes back to filling the whole rectangle.
            if (m_bShowStroke == false && m_bShowFrame == false)
            {
                this.theImageBrush.Viewport = new Rect(0, 0, 1.0, 1.0);
            }
            this.theImageBrush.ViewportUnits = BrushMappingMode.RelativeToBoundingBox;

            // set mirror
            if (bDrawReflection == true)
            {
                this.DrawReflection();
            }
        }

        /// <summary>
        /// The shadow is switched by opacity, not by removing the effect. Its strength is the
        /// shadow color's alpha, so alpha 128 gives about 0.50.
        /// </summary>
        public void ShowShadow(bool bValue, bool bDrawReflection = true)
        {
            this.ShadowEffectImage.Opacity = (bValue == true) ?  Convert.ToDouble(m_ShadowColor.A) / 255.0 : 0;
            m_bShowShadow = bValue;

            // set mirror
            if (bDrawReflection == true)
            {
                this.DrawReflection();
            }
        }

        public void SetShadowDepth(double dValue)
        {
            m_dShadowDepth = dValue;

            // Depth scales with page width: page 4000 and value 10 give 20.
            double dShadowDepth = m_dCanvasPageWidth / 2000.0 * dValue;
            ShadowEffectImage.ShadowDepth = dShadowDepth;
        }

        public void SetShadowBlurRadius(double dValue)
        {
            m_dBlurRadius = dValue;

            // Blur scales twice as fast as depth: page 4000 and value 10 give 40.
            double dBlurRadius = m_dCanvasPageWidth / 1000.0 * dValue;
            ShadowEffectImage.BlurRadius = dBlurRadius;
        }

        public void SetShadowDirection(double dValue)
        {
            // The direction is mirrored: 45 becomes 315, so the stored value runs the other way to
            // the effect's own angle.
            this.ShadowEffectImage.Direction = 360 - dValue;
            m_dShadowDirection = dValue;
        }

        public void SetShadowColor(Color theColor)
        {
            this.ShadowEffectImage.Color = theColor;
            // A color change also refreshes opacity from its alpha, but only while the shadow is
            // shown.
            this.ShadowEffectImage.Opacity = (m_bShowShadow == true) ? Convert.ToDouble(theColor.A) / 255.0 : 0;

            m_ShadowColor = theColor;
        }

        /// <summary>
        /// Shows or hides the reflection and, if asked, redraws it; DrawReflection returns at once
        /// when the mirror is off.
        /// </summary>
        public void ShowMirror(bool bValue, bool bDrawReflection = true)
        {
            this.LoadedImageReflection.Visibility = (bValue == true) ? Visibility.Visible : Visibility.Collapsed;
            m_bShowMirror = bValue;
            if (bDrawReflection == true)
            {
                this.DrawReflection();
                this.DrawReflection();
            }
        }

        public void SetMirrorAngle(double dValue)
        {
            // Stores the angle and applies it as a horizontal shear of the reflection.
            this.SkewMirror.AngleX = m_dMirrorAngle = dValue;
        }

        public void SetMirrorHeight(double dValue)
        {
            m_dMirrorHeight = dValue;

            // Before layout the actual height is 0, so the reflection is only resized once the
            // container has been measured.
            if (this.ImageContainer.ActualHeight > 0)
            {
                this.LoadedImageReflection.Height = this.ImageContainer.ActualHeight * dValue / 100.0;
            }
        }

        public void SetMirrorDistance(double dValue)
        {
            m_dMirrorDistance = dValue;

            // The gap between image and reflection scales with page width: page 2000 and value 10
            // give 20.
            double dMarginTopBottom = m_dCanvasPageWidth / 1000.0 * dValue;
            this.ImageMirror_TranslateTransform.Y = dMarginTopBottom;
        }

        public void SetMirrorStrength(double dValue)
        {
            m_dMirrorStrength = dValue;

            Color theColor = this.ImageMirrorGradientStop01.Color;
            // Strength becomes the alpha of the first stop's color in integer math: 50 gives 127,
            // 100 gives 255.
            theColor.A = Convert.ToByte(255 * Convert.ToInt32(dValue) / 100);

            // Both stops get the same color, so the fade is shaped only by stop offsets and the
            // third stop.
            this.ImageMirrorGradientStop01.Color = this.ImageMirrorGradientStop02.Color = theColor;
        }

        /// <summary>
        /// This setting moves ImageMirrorGradientStop02, and the next one moves stop 03, with the
        /// inverted offset shown.
        /// </summary>
        public void SetMirrorGradientStop01(double dValue)
        {
            m_dMirrorGradientStop01 = dValue;

            // dValue = 0 is 1.0
            // dValue = 100 is 0.0
            this.ImageMirrorGradientStop02.Offset = 1.0 - (dValue / 100.0);
        }

        public void SetMirrorGradientStop02(double dValue)
        {
            m_dMirrorGradientStop02 = dValue;

            // dValue = 0 is 1.0
            // dValue = 100 is 0.0
            this.ImageMirrorGradientStop03.Offset = 1.0 - (dValue / 100.0);
        }

        private void LoadedImageReflection_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (m_bShowMirror == false)
            {
                return;
            }
            if (SkewMirror == null)
            {
                return;
            }
            // Shear pivot is placed above the reflection at half its height, applied only while
            // the mirror is shown.
            SkewMirror.CenterY = -LoadedImageReflection.ActualHeight / 2;
        }

        /// <summary>
        /// Rebuilds the reflection by rendering ImageContainer into a half-resolution bitmap and
        /// filling the reflection shape with it. Callers run it after nearly every visual change,
        /// and it returns at once when the mirror is off.
        /// </summary>
        public void DrawReflection()
        {
            try
            {
                if (m_bShowMirror == false)
                {
                    return;
                }

                // The shadow is hidden so the snapshot has no shadow in it; ShowShadow at the end
                // restores it from m_bShowShadow.
                this.ShadowEffectImage.Opacity = 0;

                // Forces layout so the actual sizes read below match the latest changes.
                this.LoadedImage.UpdateLayout();
                this.ImageContainer.UpdateLayout();

                // A container not yet measured cannot be rendered, so the reflection is left as it
                // is.
                if (ImageContainer.ActualWidth < 1 || ImageContainer.ActualHeight < 1)
                {
                    return;
                }

                this.SetMirrorHeight(this.m_dMirrorHeight);

                this.ImageContainer.UpdateLayout();

                double dUserWidth = 0;
                double dUserHeight = 0;

                // define the size of the image on the display
                dUserWidth = ImageContainer.ActualWidth;
                dUserHeight = ImageContainer.ActualHeight;

                this.LoadedImageReflection.Width = dUserWidth;
                this.LoadedImageReflection.Height = dUserHeight * m_dMirrorHeight / 100.0;

                // Half the pixels at half the dpi gives a bitmap with the same logical size: a
                // 1000x600 container renders to 500x300 at 48 dpi.
                int nQuality = 2;

                // Pixel sizes use integer division, so an odd width of 1001 gives 500.
                RenderTargetBitmap bmp = new RenderTargetBitmap(Convert.ToInt32(dUserWidth) / nQuality, Convert.ToInt32(dUserHeight) / nQuality, 96 / nQuality, 96 / nQuality, PixelFormats.Default);
                bmp.Render(this.ImageContainer);

                ImageBrush theImageBrush = new ImageBrush();
                theImageBrush.Stretch = Stretch.Fill;
                theImageBrush.ImageSource = bmp;

                // mirror the image
                LoadedImageReflection.Fill = theImageBrush;
                LoadedImageReflection.UpdateLayout();

                bmp = null;
                theImageBrush = null;

                // Restores the shadow hidden above, without a second reflection pass.
                ShowShadow(m_bShowShadow, false);
            }
            catch (Exception ee)
            {
                MessageBox.Show("Fehler beim Anzeigen der Spiegelung:\n" + ee.Message + "\n" + "Bitte verwenden Sie - wenn möglich - die 64 Bit-Version.");
            }
        }

        /// <summary>
        /// Builds a soft transparent edge as an opacity mask. Turning it on switches off the other
        /// two mask modes; turning it off removes the mask only when no other mask mode is active.
        /// </summary>
        public void ShowTransparentBorder(bool bValue, bool bDrawReflection = true)
        {
            m_bShowTransparentBorder = bValue;
            // Only one mask mode can be active at a time, since all three write
            // LoadedImage.OpacityMask.
            if (m_bShowTransparentBorder == true)
            {
                m_bShowOpacityMask = false;
                m_bShowOpacityBrushImage = false;
            }
            if (bValue == false)
            {
                if (m_bShowOpacityMask == false && m_bShowOpacityBrushImage == false)
                {
                    this.LoadedImage.OpacityMask = null;
                }

                return;
            }

            // The mask is drawn on an offscreen 800x800 canvas; the image brush stretches it over
            // the element.
            Canvas theCanvas = new Canvas();
            theCanvas.Width = theCanvas.Height = 800;
            theCanvas.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);

            // Depth is a percentage of half the canvas: 20 gives an edge band of 80 and an inner
            // square of 640.
            double dWidthEffect = (theCanvas.Width / 2) * (m_dTransparentBorder_Deepth / 100.0);
            double dWidthForAll = theCanvas.Width - (dWidthEffect * 2);
            double dSteps = Convert.ToDouble(m_dTransparentBorder_Abstufung + 1);  // must be at least 2! 

            // With the default 50 this is 51 steps and an alpha step of 255 / 52, about 4.9.
            double dSectorStep = 255.0 / (dSteps + 1);

            byte nCurrentAlpha = 255;
            // Each ring is 80 / 50 = 1.6 units wide per side with the defaults.
            double dStepWidth = (dWidthEffect / (dSteps - 1));
            // A byte counter counts down to 1, so the largest, most transparent ring is added
            // first and later smaller rings are drawn over it.
            for (byte nCurrentStep = Convert.ToByte(dSteps); nCurrentStep >= 1; nCurrentStep--)
            {
                Rectangle rect = new Rectangle();
                // Ring n has side 640 + 3.2 * (n - 1) with the defaults, so ring 51 fills the full
                // 800.
                rect.Width = dWidthForAll + (dStepWidth * 2 * (nCurrentStep - 1));
                rect.Height = dWidthForAll + (dStepWidth * 2 * (nCurrentStep - 1));

                // Outer rings get lower alpha: ring 51 gives 255 - 4.9 * 51, about 5.
                nCurrentAlpha = Convert.ToByte(255.0 - (dSectorStep * nCurrentStep));
                if (dSteps >= 8)
                {
                    // From 8 steps on, alpha is divided by steps/8; with 51 steps ring 51 drops
                    // from 5 to about 1.
                    nCurrentAlpha = Convert.ToByte(nCurrentAlpha / (dSteps / 8.0));
                }
                if (1 == nCurrentStep)
                {
                    // The innermost ring is fully opaque, so the centre of the image is not faded.
                    nCurrentAlpha = 255;
                }

                // Only alpha matters for an opacity mask, so the black color has no visible
                // effect.
                rect.Fill = new SolidColorBrush(Color.FromArgb((nCurrentAlpha), 0, 0, 0));
                rect.RadiusX = m_dTransparentBorder_Rundung;
                rect.RadiusY = m_dTransparentBorder_Rundung;
                Canvas.SetLeft(rect, (theCanvas.Width - rect.Width) / 2);
                Canvas.SetTop(rect, (theCanvas.Height - rect.Height) / 2);
                theCanvas.Children.Add(rect);
            }

            // The canvas is not in the visual tree, so it is measured and arranged by hand before
            // rendering.
            theCanvas.Measure(new Size(theCanvas.Width, theCanvas.Height));
            theCanvas.Arrange(new Rect(new Size(theCanvas.Width, theCanvas.Height)));
            var bmp = new RenderTargetBitmap(Convert.ToInt32(theCanvas.Width), Convert.ToInt32(theCanvas.Height), 96d, 96d, PixelFormats.Default);
            bmp.Render(theCanvas);

            ImageBrush bb = new ImageBrush();
            bb.ImageSource = bmp;

            // The rendered canvas becomes the mask, stretched over the element by the image brush.
            this.LoadedImage.OpacityMask = bb;
            if (bDrawReflection == true)
            {
                this.DrawReflection();
            }
            bmp = null;
        }
        /// <summary>
        /// This setter and the two below store their value, rebuild the mask if it is shown, and
        /// may redraw the reflection.
        /// </summary>
        public void SetTransparentBorder_Deepth(double dValue, bool bDrawReflection = true)
        {
            m_dTransparentBorder_Deepth = dValue;
            this.ShowTransparentBorder(m_bShowTransparentBorder, true);
            if (bDrawReflection == true)
            {
                this.DrawReflection();
            }
        }

        public void SetTransparentBorder_Abstufung(double dValue, bool bDrawReflection = true)
        {
            m_dTransparentBorder_Abstufung = dValue;
            this.ShowTransparentBorder(m_bShowTransparentBorder, true);
            if (bDrawReflection == true)
            {
                this.DrawReflection();
            }
        }

        public void SetTransparentBorder_Rundung(double dValue, bool bDrawReflection = true)
        {
            m_dTransparentBorder_Rundung = dValue;
            this.ShowTransparentBorder(m_bShowTransparentBorder, true);
            if (bDrawReflection == true)
            {
                this.DrawReflection();
            }
        }

        /// <summary>
        /// Switches the display to the text stamp: the image is collapsed and the glyph shown with
        /// the stored color, text and font.
        /// </summary>
        public void ShowStamp(bool bValue)
        {
            try
            {
                m_bShowStamp = bValue;
                this.LoadedImage.Visibility = Visibility.Collapsed;
                this.LoadedStamp.Visibility = Visibility.Visible;

                this.TextStamp.Foreground = new SolidColorBrush(m_colorStamp);
                this.TextStamp.Text = m_strStampChar;
                this.TextStamp.FontFamily = new FontFamily(m_strStampFontFamily);

                // A ratio of 1 keeps the stamp square when the left and right thumbs resize it.
                m_dImageSizeRatio = 1.0;
            }
            catch (Exception ee)
            {
                MessageBox.Show("Ausnahme bei ShowStamp: " + ee.Message);
            }
        }

        /// <summary>
        /// Stores the color, then re-runs ShowStamp to push it to the text block.
        /// </summary>
        public void SetStampTextColor(Color theColor)
        {
            this.m_colorStamp = theColor;
            this.ShowStamp(this.m_bShowStamp);
        }

        /// <summary>
        /// Stores text and font, then re-runs ShowStamp to apply them.
        /// </summary>
        public void SetStampText(string strText, string strFontFamily)
        {
            this.m_strStampChar = strText;
            this.m_strStampFontFamily = strFontFamily;
            this.ShowStamp(m_bShowStamp);
        }

        /// <summary>
        /// Turns a bundled grayscale mask under Masks\ into an opacity mask: brighter pixels keep
        /// the image, darker ones fade it. Turning it on clears the other mask modes; turning it
        /// off removes the mask only when neither other mode is active.
        /// </summary>
        public void ShowOpacityBrushFromImage(bool bValue, string strImage)
        {
            m_bShowOpacityBrushImage = bValue;
            if (m_bShowOpacityBrushImage == true)
            {
                m_bShowOpacityMask = false;
                m_bShowTransparentBorder = false;
                m_strOpacityBrushImage = strImage;
                m_strOpacityBrushImageOwn = "n";
            }
            if (bValue == false)
            {
                if (m_bShowOpacityMask == false && m_bShowTransparentBorder == false)
                {
                    this.LoadedImage.OpacityMask = null;
                }

                // Turning the mode off also stores a fixed mask name for next time.
                m_strOpacityBrushImage = "mask02";

                return;
            }
            BitmapImage theBitmapImage = new BitmapImage();
            theBitmapImage.BeginInit();
            // Masks are bundled .jpg files addressed by name, resolved against the control's base
            // URI.
            theBitmapImage.UriSource = new System.Uri(BaseUriHelper.GetBaseUri(this), "Masks\\" + strImage + ".jpg");
            theBitmapImage.EndInit();


            // Converting to Bgra32 makes every pixel four bytes, with alpha in the fourth.
            FormatConvertedBitmap newFormatedBitmapSource = new FormatConvertedBitmap();
            newFormatedBitmapSource.BeginInit();
            newFormatedBitmapSource.Source = theBitmapImage;
            newFormatedBitmapSource.DestinationFormat = PixelFormats.Bgra32;
            newFormatedBitmapSource.EndInit();

            // For Bgra32 the stride is 4 * width: a 300 px mask has rows of 1200 bytes.
            int nStride = (newFormatedBitmapSource.PixelWidth * newFormatedBitmapSource.Format.BitsPerPixel + 7) / 8;
            byte[] anBuffer = new byte[newFormatedBitmapSource.PixelHeight * nStride];
            newFormatedBitmapSource.CopyPixels(anBuffer, nStride, 0);
          
            // The writable bitmap starts as a copy of the converted mask and is overwritten with
            // the edited buffer after the loops.
            WriteableBitmap b = new WriteableBitmap(newFormatedBitmapSource);

            // write the black and white values in transparency of the picture (edit the byte array)
            for (int nV = 0; nV < theBitmapImage.PixelHeight; nV += 1)
            {
                for (int nH = 0; nH < theBitmapImage.PixelWidth; nH += 1)
                {
                    //calculate pixel offset
                    int nPixelOffset = nV * nStride + 4 * nH;
                    //store the value for each color
                    byte redValue = anBuffer[nPixelOffset + 0];
                    byte greenValue = anBuffer[nPixelOffset + 1];
                    byte blueValue = anBuffer[nPixelOffset + 2];

                    // Alpha becomes the average of the three color bytes: (200, 100, 0) gives 100.
                    // In Bgra32 the byte order is blue, green, red, but the average is the same.
                    int nNewAlpha = (redValue + greenValue + blueValue) / 3;
                    anBuffer[nPixelOffset + 3] = Convert.ToByte(nNewAlpha);
                }
            }

            // last line always black (d.h. transparent)
            for (int nV = 0; nV < theBitmapImage.PixelHeight; nV += 1)
            {
                // Only the last row is changed, to alpha 0, so the bottom edge of the mask is
                // always fully transparent.
                if (nV.Equals(theBitmapImage.PixelHeight - 1))
                {
                    for (int nH = 0; nH < theBitmapImage.PixelWidth; nH++)
                    {
                        //calculate pixel offset
                        int nPixelOffset = nV * nStride + 4 * nH;

                        int nNewAlpha = 0;
                        anBuffer[nPixelOffset + 3] = Convert.ToByte(nNewAlpha);
                    }
                }
            }

            // draw again
            b.WritePixels(new Int32Rect(0, 0, theBitmapImage.PixelWidth, theBitmapImage.PixelHeight), anBuffer, nStride, 0);

            ImageBrush bb = new ImageBrush();
            bb.ImageSource = b;
            // Sets the edited bitmap as the mask, then redraws the reflection to show it.
            this.LoadedImage.OpacityMask = bb;
            this.DrawReflection();
        }

        /// <summary>
        /// Same brightness-to-alpha conversion as ShowOpacityBrushFromImage, but for a picture
        /// given by absolute path or URI and without clearing the last row.
        /// </summary>
        public void ShowOpacityBrushFromImageOwn(string strImage)
        {
            try
            {
                m_bShowOpacityBrushImage = true;
                m_bShowOpacityMask = false;
                m_bShowTransparentBorder = false;
                m_strOpacityBrushImageOwn = strImage;

                BitmapImage theBitmapImage = new BitmapImage();
                theBitmapImage.BeginInit();
                // A plain relative path makes new Uri throw; the catch shows the message, but the
                // mode flags above are already set.
                theBitmapImage.UriSource = new Uri(strImage);
                theBitmapImage.EndInit();

                FormatConvertedBitmap newFormatedBitmapSource = new FormatConvertedBitmap();
                newFormatedBitmapSource.BeginInit();
                newFormatedBitmapSource.Source = theBitmapImage;
                newFormatedBitmapSource.DestinationFormat = PixelFormats.Bgra32;
                newFormatedBitmapSource.EndInit();

                int nStride = (newFormatedBitmapSource.PixelWidth * newFormatedBitmapSource.Format.BitsPerPixel + 7) / 8;
                byte[] anBuffer = new byte[newFormatedBitmapSource.PixelHeight * nStride];
                newFormatedBitmapSource.CopyPixels(anBuffer, nStride, 0);

                WriteableBitmap b = new WriteableBitmap(newFormatedBitmapSource);

                // write the black and white values in transparency of the picture (edit the byte array)
                for (int nV = 0; nV < theBitmapImage.PixelHeight; nV += 1)
                {
                    for (int nH = 0; nH < theBitmapImage.PixelWidth; nH += 1)
                    {
                        //calculate pixel offset
                        int nPixelOffset = nV * nStride + 4 * nH;
                        //store the value for each color
                        byte redValue = anBuffer[nPixelOffset + 0];
                        byte greenValue = anBuffer[nPixelOffset + 1];
                        byte blueValue = anBuffer[nPixelOffset + 2];

                        // White pixels become opaque and black ones transparent, as for the
                        // bundled masks.
                        int nNewAlpha = (redValue + greenValue + blueValue) / 3;
                        anBuffer[nPixelOffset + 3] = Convert.ToByte(nNewAlpha);
                    }
                }

                // draw again
                b.WritePixels(new Int32Rect(0, 0, theBitmapImage.PixelWidth, theBitmapImage.PixelHeight), anBuffer, nStride, 0);

                ImageBrush bb = new ImageBrush();
                bb.ImageSource = b;
                this.LoadedImage.OpacityMask = bb;
                this.DrawReflection();
            }
            catch(Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }

        /// <summary>
        /// nValue is a transparency percentage: 30 gives element opacity 0.70; switching off
        /// restores 1.0.
        /// </summary>
        public void SetOpacity(bool bOpacity, int nValue)
        {
            m_bOpacity = bOpacity;
            m_nOpacity = nValue;
            this.LoadedImage.Opacity = (bOpacity == true) ? (100.0 - Convert.ToDouble(nValue)) / 100.0 : 1.0;
        }

        /// <summary>
        /// Crops to the drawn ellipse. It clips the element, renders the container, cuts the
        /// ellipse's bounding box, saves it as PNG at strFilePathName, and shows the crop as the
        /// new picture. The finally block always removes the clip and redraws the reflection.
        /// </summary>
        public void StartCroppingEllipse(string strProjectName, string strFilePathName)
        {
            System.Windows.Shapes.Path thePath = new System.Windows.Shapes.Path();
            try
            {
                // thePath.Data is the shared ellipse geometry itself, so its Transform is changed
                // in place; finally resets it to scale 1.
                thePath.Data = this.theEllipseGeometry;
                // The ellipse was drawn in container coordinates, and the element is larger, so
                // the geometry is scaled up by element width / container width.
                double dScaling = this.LoadedImage.ActualWidth / this.ImageContainer.ActualWidth;  // adjust drawings on LoadedImage to ImageContainer (rendered bitmap is smaller)
                thePath.Data.Transform = new ScaleTransform(dScaling, dScaling);
                this.LoadedImage.Clip = thePath.Data;
                this.thePaintPath.Visibility = Visibility.Collapsed;

                this.ImageContainer.UpdateLayout();
                // The snapshot is taken at 96 dpi and container size, in the same coordinates the
                // ellipse was drawn in.
                RenderTargetBitmap bmp = new RenderTargetBitmap(Convert.ToInt32(ImageContainer.ActualWidth), Convert.ToInt32(ImageContainer.ActualHeight), 96d, 96d, PixelFormats.Default);
                
                bmp.Render(ImageContainer);

                // Radii can be negative when the drag went left or up, so their absolute values
                // are used: centre X 300 and RadiusX -100 give left 200 and width 200.
                int nCroppedX = Convert.ToInt32(theEllipseGeometry.Center.X - Math.Abs(theEllipseGeometry.RadiusX));
                nCroppedX = Math.Max(0, nCroppedX);
                int nCroppedWidth = Convert.ToInt32(2.0 * Math.Abs(theEllipseGeometry.RadiusX));
                // The box is clamped to the snapshot, so dragging past the edge cuts the crop
                // short instead of failing.
                if ((nCroppedX+ nCroppedWidth) > (Convert.ToInt32(bmp.Width)))
                {
                    nCroppedWidth = Convert.ToInt32(bmp.Width) - nCroppedX;
                }

                int nCroppedY = Convert.ToInt32(theEllipseGeometry.Center.Y - Math.Abs(theEllipseGeometry.RadiusY));
                nCroppedY = Math.Max(0, nCroppedY);
                int nCroppedHeight = Convert.ToInt32(2.0 * Math.Abs(theEllipseGeometry.RadiusY));
                if ((nCroppedY + nCroppedHeight) > (Convert.ToInt32(bmp.Height)))
                {
                    nCroppedHeight = Convert.ToInt32(bmp.Height) - nCroppedY;
                }

                // The crop is the rendered container, so the clip and anything else drawn inside
                // the container are part of the saved picture.
                var theCroppedBitmap = new CroppedBitmap(bmp, new Int32Rect(nCroppedX, nCroppedY, nCroppedWidth, nCroppedHeight));

                using (var userStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!userStore.DirectoryExists(strProjectName + "/" + "images"))
                    {
                        userStore.CreateDirectory(strProjectName + "/" + "images");
                    }
                    // FileMode.Create replaces an earlier file at this path.
                    using (var stream = userStore.OpenFile(strFilePathName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        var encoder1 = new PngBitmapEncoder();
                        encoder1.Frames.Add(BitmapFrame.Create(theCroppedBitmap));
                        encoder1.Save(stream);
                    }
                }

                // The brush is cleared and memory collected before the crop takes over.
                this.theImageBrush.ImageSource = null;
                GC.Collect();
                this.theImageBrush.ImageSource = theCroppedBitmap;

                this.LoadedImage.Fill = this.theImageBrush;

                // The new ratio comes from the crop: a 200x100 crop gives 2.0, and in keep-ratio
                // mode the element height follows it.
                m_dImageSizeRatio = Convert.ToDouble(theCroppedBitmap.PixelWidth) / Convert.ToDouble(theCroppedBitmap.PixelHeight);

                if (m_bKeepImageRatio == true)
                {
                    this.LoadedImage.Height = this.LoadedImage.Width / m_dImageSizeRatio;
                }

                m_nWidthImageFile = theCroppedBitmap.PixelWidth;

                bmp = null;
                theCroppedBitmap = null;
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
            finally
            {
                // Runs on success and failure, so the element is never left clipped.
                thePath.Data.Transform = new ScaleTransform(1, 1);
                this.LoadedImage.Clip = null;
                DrawReflection();
            }
        }
        /// <summary>
        /// Crops to the drawn rectangle in the same way as StartCroppingEllipse, and writes the
        /// crop bounds into the error message to help diagnose a failure.
        /// </summary>
        public void StartCroppingRect(string strProjectName, string strFilePathName)
        {
            System.Windows.Shapes.Path thePath = new System.Windows.Shapes.Path();

            int nCroppedX = 0;
            int nCroppedY = 0;
            int nCroppedWidth = 0;
            int nCroppedHeight = 0;
            string strTest = "";
            try
            {
                // Rect.Empty has infinite coordinates, so these checks return when no rectangle
                // has been drawn, before any clip is set.
                if (double.IsInfinity(this.theRectangleGeometry.Rect.X))
                {
                    return;
                }
                if (double.IsInfinity(this.theRectangleGeometry.Rect.Y))
                {
                    return;
                }
                if (double.IsInfinity(this.theRectangleGeometry.Rect.Width))
                {
                    return;
                }
                if (double.IsInfinity(this.theRectangleGeometry.Rect.Height))
                {
                    return;
                }

                thePath.Data = this.theRectangleGeometry;
                double dScaling = this.LoadedImage.ActualWidth / this.ImageContainer.ActualWidth;  // adjust drawings on LoadedImage to ImageContainer (rendered bitmap is smaller)
                thePath.Data.Transform = new ScaleTransform(dScaling, dScaling);
                this.LoadedImage.Clip = thePath.Data;
                this.thePaintPath.Visibility = Visibility.Collapsed;

                this.ImageContainer.UpdateLayout();
                RenderTargetBitmap bmp = new RenderTargetBitmap(Convert.ToInt32(ImageContainer.ActualWidth), Convert.ToInt32(ImageContainer.ActualHeight), 96d, 96d, PixelFormats.Default);

                bmp.Render(ImageContainer);

                // The rectangle grows only right and down, so X and Y are its top-left corner; the
                // size is clamped to the snapshot as for the ellipse.
                nCroppedX = Convert.ToInt32(this.theRectangleGeometry.Rect.X);
                nCroppedX = Math.Max(0, nCroppedX);
                nCroppedWidth = Convert.ToInt32(this.theRectangleGeometry.Rect.Width);
                if ((nCroppedX + nCroppedWidth) > (Convert.ToInt32(bmp.Width)))
                {
                    nCroppedWidth = Convert.ToInt32(bmp.Width) - nCroppedX;
                }

                nCroppedY = Convert.ToInt32(this.theRectangleGeometry.Rect.Y);
                nCroppedY = Math.Max(0, nCroppedY);
                nCroppedHeight = Convert.ToInt32(this.theRectangleGeometry.Rect.Height);
                if ((nCroppedY + nCroppedHeight) > (Convert.ToInt32(bmp.Height)))
                {
                    nCroppedHeight = Convert.ToInt32(bmp.Height) - nCroppedY;
                }

                // Crops smaller than 3 px in either direction are dropped.
                if ((nCroppedX < 0) || (nCroppedY < 0) || nCroppedWidth < 3 || nCroppedHeight < 3)
                {
                    return;
                }

                // Holds the crop bounds so the catch can show them with the error.
                strTest = "nMinX: " + nCroppedX.ToString() + "\nnMinY: " + nCroppedY.ToString() + "\nnWidth: " + nCroppedWidth.ToString() + "\nnHeight: " + nCroppedHeight.ToString();
                var theCroppedBitmap = new CroppedBitmap(bmp, new Int32Rect(nCroppedX, nCroppedY, nCroppedWidth, nCroppedHeight));
                
                using (var userStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!userStore.DirectoryExists(strProjectName + "/" + "images"))
                    {
                        userStore.CreateDirectory(strProjectName + "/" + "images");
                    }
                    using (var stream = userStore.OpenFile(strFilePathName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        var encoder1 = new PngBitmapEncoder();
                        encoder1.Frames.Add(BitmapFrame.Create(theCroppedBitmap));
                        encoder1.Save(stream);
                    }
                }

                this.theImageBrush.ImageSource = null;
                GC.Collect();
                this.theImageBrush.ImageSource = theCroppedBitmap;

                this.LoadedImage.Fill = this.theImageBrush;

                m_dImageSizeRatio = Convert.ToDouble(theCroppedBitmap.PixelWidth) / Convert.ToDouble(theCroppedBitmap.PixelHeight);

                if (m_bKeepImageRatio == true)
                {
                    this.LoadedImage.Height = this.LoadedImage.Width / m_dImageSizeRatio;
                }

                m_nWidthImageFile = theCroppedBitmap.PixelWidth;

                bmp = null;
                theCroppedBitmap = null;
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message + "\n" + strTest);
            }
            // After the try block the shared geometry's scale is reset and the clip removed, then
            // the reflection redrawn.
            thePath.Data.Transform = new ScaleTransform(1, 1);

            this.LoadedImage.Clip = null;

            DrawReflection();
        }

        /// <summary>
        /// Crops to the freehand path, using the bounding box that LoadedImage_MouseMove collected
        /// while drawing. The rest follows the same sequence as the other crop methods.
        /// </summary>
        public void StartCroppingFree(string strProjectName, string strFilePathName)
        {
            try
            {
                System.Windows.Shapes.Path thePath = new System.Windows.Shapes.Path();
                // The path and the element's clip share one geometry, so scaling it also scales
                // the clip.
                thePath.Data = this.thePaintPath.Data;
                double dScaling = this.LoadedImage.ActualWidth / this.ImageContainer.ActualWidth;  // adjust drawings on LoadedImage to ImageContainer (rendered bitmap is smaller)
                thePath.Data.Transform = new ScaleTransform(dScaling, dScaling);
                this.LoadedImage.Clip = this.thePaintPath.Data;

                this.thePaintPath.Visibility = Visibility.Collapsed;

                this.ImageContainer.UpdateLayout();
                RenderTargetBitmap bmp = new RenderTargetBitmap(Convert.ToInt32(ImageContainer.ActualWidth), Convert.ToInt32(ImageContainer.ActualHeight), 96d, 96d, PixelFormats.Default);

                bmp.Render(ImageContainer);

                // The box comes from the tracked min and max: X from 120 to 420 gives left 120 and
                // width 300. It is not clamped to the snapshot.
                int nCroppedX = Convert.ToInt32(m_dCroppingMinX);
                int nCroppedWidth = Convert.ToInt32(m_dCroppingMaxX) - nCroppedX;
                int nCroppedY = Convert.ToInt32(m_dCroppingMinY);
                int nCroppedHeight = Convert.ToInt32(m_dCroppingMaxY) - nCroppedY;

                // Saved and shown like the other crops; on failure the catch shows a message.
                var theCroppedBitmap = new CroppedBitmap(bmp, new Int32Rect(nCroppedX, nCroppedY, nCroppedWidth, nCroppedHeight));

                using (var userStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!userStore.DirectoryExists(strProjectName + "/" + "images"))
                    {
                        userStore.CreateDirectory(strProjectName + "/" + "images");
                    }
                    using (var stream = userStore.OpenFile(strFilePathName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        var encoder1 = new PngBitmapEncoder();
                        encoder1.Frames.Add(BitmapFrame.Create(theCroppedBitmap));
                        encoder1.Save(stream);
                    }
                }

                this.theImageBrush.ImageSource = null;
                GC.Collect();
                this.theImageBrush.ImageSource = theCroppedBitmap;

                this.LoadedImage.Fill = this.theImageBrush;

                m_dImageSizeRatio = Convert.ToDouble(theCroppedBitmap.PixelWidth) / Convert.ToDouble(theCroppedBitmap.PixelHeight);

                if (m_bKeepImageRatio == true)
                {
                    this.LoadedImage.Height = this.LoadedImage.Width / m_dImageSizeRatio;
                }

                m_nWidthImageFile = theCroppedBitmap.PixelWidth;

                thePath.Data.Transform = new ScaleTransform(1, 1);

                this.LoadedImage.Clip = null;

                DrawReflection();

                theCroppedBitmap = null;
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }

        /// <summary>
        /// Ends a crop gesture without cropping: the freehand segments are cleared and the outline
        /// hidden.
        /// </summary>
        public void NoCropping()
        {
            m_bIsCropping = false;

            this.thePathFigure.Segments.Clear();
            this.thePaintPath.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Turns the radial OpacityMaskBrush defined in markup into the element's mask, with the
        /// same exclusive rules as the other two mask modes.
        /// </summary>
        public void ShowOpacityMask(bool bValue)
        {
            m_bShowOpacityMask = bValue;
            if (m_bShowOpacityMask == true)
            {
                m_bShowTransparentBorder = false;
                m_bShowOpacityBrushImage = false;
            }
            // Turning it off removes the mask only when neither of the other mask modes is active.
            if (bValue == false)
            {
                if (m_bShowTransparentBorder == false && m_bShowOpacityBrushImage == false)
                {
                    this.LoadedImage.OpacityMask = null;
                }

                return;
            }

            // The shared markup brush is used directly, so the setters below change the live mask.
            this.LoadedImage.OpacityMask = this.OpacityMaskBrush;
        }

        /// <summary>
        /// Each percentage setter here maps 0 to 100 onto the brush's 0 to 1 range: 80 puts the
        /// stop at 0.8.
        /// </summary>
        public void SetOpacityMaskGradientStop01(double dValue)
        {
            m_dOpacityMaskGradientStop01 = dValue;
            this.OpacityStop01.Offset = dValue / 100.0;
        }

        public void SetOpacityMaskGradientStop02(double dValue)
        {
            m_dOpacityMaskGradientStop02 = dValue;
            this.OpacityStop02.Offset = dValue / 100;
        }

        /// <summary>
        /// Radius as a fraction of the element's box: 50 gives 0.5.
        /// </summary>
        public void SetOpacityMaskRadiusX(double dValue)
        {
            m_dOpacityMaskRadiusX = dValue;
            this.OpacityMaskBrush.RadiusX = dValue / 100.0;
        }

        public void SetOpacityMaskRadiusY(double dValue)
        {
            m_dOpacityMaskRadiusY = dValue;
            this.OpacityMaskBrush.RadiusY = dValue / 100.0;
        }
        /// <summary>
        /// Both origin setters rebuild the whole point from the two stored values, so changing one
        /// keeps the other.
        /// </summary>
        public void SetOpacityGradientOriginX(double dValue)
        {
            m_dOpacityGradientOriginX = dValue;
            this.OpacityMaskBrush.GradientOrigin = new Point(m_dOpacityGradientOriginX / 100.0, m_dOpacityGradientOriginY / 100.0);
        }

        public void SetOpacityGradientOriginY(double dValue)
        {
            m_dOpacityGradientOriginY = dValue;
            this.OpacityMaskBrush.GradientOrigin = new Point(m_dOpacityGradientOriginX / 100.0, m_dOpacityGradientOriginY / 100.0);
        }

        /// <summary>
        /// Moves the right edge. Images stop at the page's right edge, stamps may go past it, and
        /// the width must stay at least the three bar columns. Container mode re-crops after each
        /// step.
        /// </summary>
        private void ThumbRight_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double dHorizontalChange = e.HorizontalChange;
            // Despite its name this is the new right-edge position: left 200, width 500 and a drag
            // of 30 give 730.
            double dNewWidth = m_PosX + m_Width + dHorizontalChange;    // new position of the control
            if (dNewWidth > this.m_dCanvasPageWidth)
            {
                if (m_bShowStamp == false)
                {
                    dNewWidth = this.m_dCanvasPageWidth;
                }
            }

            // set new GridSize
            double dNewBarSize = this.GridHorizontalBar.ColumnDefinitions[0].ActualWidth
                + this.GridHorizontalBar.ColumnDefinitions[2].ActualWidth
                + this.GridHorizontalBar.ColumnDefinitions[3].ActualWidth;

            // The right edge may not come closer to the left edge than the bar's fixed columns
            // need, so the bar always fits.
            double dMinimalPosX = this.m_PosX + dNewBarSize;

            if (dNewWidth >= dMinimalPosX)
            {
                this.m_bIsDraggingX = true;

                if (m_bShowStamp == true)
                {
                    // When clamped, the width is exactly what reaches the page edge; otherwise the
                    // drag delta is added.
                    if (dNewWidth.Equals(this.m_dCanvasPageWidth))
                    {
                        this.LoadedStamp.Width = this.m_dCanvasPageWidth - m_PosX;
                    }
                    else
                    {
                        this.LoadedStamp.Width += dHorizontalChange;
                    }
                    this.LoadedStamp.Height = Convert.ToDouble(LoadedStamp.Width) / m_dImageSizeRatio;

                    m_Width = LoadedStamp.Width;
                }
                else
                {
                    // change width
                    if (dNewWidth.Equals(this.m_dCanvasPageWidth))
                    {
                        // A clamped image container ends exactly at the page edge: page 2000 and
                        // left 1600 give width 400.
                        this.ImageContainer.Width = this.m_dCanvasPageWidth - m_PosX;
                    }
                    else
                    {
                        this.ImageContainer.Width += dHorizontalChange;
                    }
                    // image ratio
                    if (m_bKeepImageRatio == false)
                    {
                        // A new width changes the container ratio, so the element height and the
                        // crop of the full bitmap are redone.
                        m_dContainerRatio = this.ImageContainer.Width / this.ImageContainer.Height;

                        this.LoadedImage.Height = this.LoadedImage.Width / m_dContainerRatio;

                        // draw own area around the image
                        this.DrawOtherRatioAreaFromMember();
                    }

                    // m_Width keeps the container width for the next drag step and the change
                    // check at drag end.
                    m_Width = ImageContainer.Width;
                }
                // set mirror
                if (m_bShowMirror == true)
                {
                    this.SetMirrorHeight(m_dMirrorHeight);
                }
            }
        }

        /// <summary>
        /// Moves the left edge while the right edge stays put. Images stop at 0, and the width may
        /// not fall below 100.
        /// </summary>
        private void ThumbLeft_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double dHorizontalChange = e.HorizontalChange;
            double dNewLeft = m_PosX + dHorizontalChange;

            // For images a move past 0 is turned into no move at all, so the width does not grow
            // either.
            if (dNewLeft < 0)
            {
                if (m_bShowStamp == false)
                {
                    dNewLeft = 0;
                    dHorizontalChange = 0;
                }
            }

            // The left edge must stay at least 100 units left of the right edge.
            double dLimitedRight = m_PosX + m_Width - 100;

            if (dNewLeft >= m_dMinPosX && dNewLeft <= dLimitedRight)  // 100 is the minimal width
            {
                this.m_bIsDraggingXLeft = true;

                // change Left position
                m_PosX = dNewLeft;
                // The control moves by the same delta that the width shrinks, so the right edge
                // stays: left 200, width 500 and delta -50 give left 150, width 550.
                this.SetValue(Canvas.LeftProperty, m_PosX);

                // change width
                if (m_bShowStamp == true)
                {
                    this.LoadedStamp.Width -= dHorizontalChange;
                    this.LoadedStamp.Height = Convert.ToDouble(LoadedStamp.Width) / m_dImageSizeRatio;
                    m_Width = this.LoadedStamp.Width;
                }
                else
                {
                    // The container gets wider by the amount the left edge moved left.
                    this.ImageContainer.Width -= dHorizontalChange;
                    // image ratio
                    if (m_bKeepImageRatio == false)
                    {
                        m_dContainerRatio = this.ImageContainer.Width / this.ImageContainer.Height;

                        this.LoadedImage.Height = this.LoadedImage.Width / m_dContainerRatio;

                        // draw own area around the image
                        this.DrawOtherRatioAreaFromMember();
                    }

                    m_Width = ImageContainer.Width;
                }
                // set mirror
                if (m_bShowMirror == true)
                {
                    this.SetMirrorHeight(m_dMirrorHeight);
                }
            }
        }

        /// <summary>
        /// Moves the top edge in container mode only; keep-ratio mode takes its height from the
        /// image. The bottom edge stays put.
        /// </summary>
        private void ThumbTop_DragDelta(object sender, DragDeltaEventArgs e)
        {

            if (m_bKeepImageRatio == true)
            {
                return;
            }

            double dVerticalChange = e.VerticalChange;

            // Checked against the height from the last size change, so each step has to leave at
            // least m_dMinHeight.
            if ((m_dHeight - dVerticalChange) < m_dMinHeight)
            {
                return;
            }

             double dNewTop = m_PosY + dVerticalChange;

            // The top edge may not go above the page.
            if (dNewTop < 0)
            {
                return;
            }

            this.m_bIsDraggingYTop = true;

            // Moving the top down by 10 shrinks the container by 10.
            this.ImageContainer.Height -= dVerticalChange;
            // image ratio
            m_dContainerRatio = this.ImageContainer.Width / this.ImageContainer.Height;

            // The element width is set from its height and the new container ratio, so both keep
            // the same shape.
            this.LoadedImage.Width = this.LoadedImage.Height * m_dContainerRatio;
            // The relative height follows the ratio: m_WidthRel 40 with ratio 2 gives 20.
            m_HeightRel = m_WidthRel / m_dContainerRatio;

            // draw own area around the image
            this.DrawOtherRatioAreaFromMember();

            // The control moves by the drag amount, so the bottom edge stays where it was.
            m_PosY = dNewTop;
            this.SetValue(Canvas.TopProperty, m_PosY);
        }

        /// <summary>
        /// Reports every finished top drag; unlike the left and right thumbs there is no check that
        /// something changed.
        /// </summary>
        private void ThumbTop_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (MyEventDataChanged != null)
            {
                // call our event MyEvent
                MyEventDataChanged(this, new MyEventArgs02());
            }
        }

        /// <summary>
        /// Moves the bottom edge in container mode only, between m_dMinHeight and the page bottom.
        /// </summary>
        private void ThumbBottom_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (m_bKeepImageRatio == true)
            {
                return;
            }

            double dVerticalChange = e.VerticalChange;
            // The new height is based on m_dHeight, which LoadedImage_SizeChanged keeps current.
            double dNewHeight = m_dHeight + dVerticalChange;

            if (dNewHeight < m_dMinHeight)
            {
                return;
            }

            // The bottom edge may not go past the page height.
            if (m_PosY + dNewHeight > this.m_dCanvasPageHeight)
            {
                return;
            }

            this.m_bIsDraggingYBottom = true;

            // Moving the bottom down by 10 makes the container 10 taller, then ratio, element
            // width and crop are redone as for the top thumb.
            this.ImageContainer.Height += dVerticalChange;
            // image ratio
            m_dContainerRatio = this.ImageContainer.Width / this.ImageContainer.Height;

            this.LoadedImage.Width = this.LoadedImage.Height * m_dContainerRatio;
            m_HeightRel = m_WidthRel / m_dContainerRatio;

            // draw own area around the image
            this.DrawOtherRatioAreaFromMember();
        }

        private void ThumbBottom_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (MyEventDataChanged != null)
            {
                // call our event MyEvent
                MyEventDataChanged(this, new MyEventArgs02());
            }
        }

        /// <summary>
        /// Marks the click handled so it does not start a drag, and asks the host to remove the
        /// control.
        /// </summary>
        private void ButtonDeleteControl_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            if (MyEventDeleteControl != null)
            {
                // call our event MyEvet
                MyEventDeleteControl(this, new MyEventArgs02());
            }
        }
       
        /// <summary>
        /// A move cursor hints that the picture can be dragged.
        /// </summary>
        private void LoadedImage_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ImageContainer.Cursor = Cursors.SizeAll;
        }

        private void LoadedImage_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ImageContainer.Cursor = null;
        }
        /// <summary>
        /// The width is recorded when the drag starts, so its end can tell whether anything
        /// changed.
        /// </summary>
        private void ThumbLeft_DragStarted(object sender, DragStartedEventArgs e)
        {
            m_Width_Temp = m_Width;
        }

        /// <summary>
        /// A left drag that changed the width is reported and the reflection redrawn.
        /// </summary>
        private void ThumbLeft_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (m_Width_Temp != m_Width)
            {
                if (MyEventDataChanged != null)
                {
                    // call our event MyEvent
                    MyEventDataChanged(this, new MyEventArgs02());
                }
                this.DrawReflection();
            }
        }

        private void ThumbRight_DragStarted(object sender, DragStartedEventArgs e)
        {
            m_Width_Temp = m_Width;
        }

        /// <summary>
        /// A right drag that changed the width is reported; the reflection is not redrawn here.
        /// </summary>
        private void ThumbRight_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (m_Width_Temp != m_Width)
            {
                if (MyEventDataChanged != null)
                {
                    // call our event MyEvet
                    MyEventDataChanged(this, new MyEventArgs02());
                }
            }
        }
        /// <summary>
        /// Starts a move: the grab offset inside the control is stored and the mouse captured, so
        /// moves keep arriving when the cursor leaves the element.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _imageOffset.X = e.GetPosition(this).X;
            _imageOffset.Y = e.GetPosition(this).Y;
            m_bIsDragging = true;

            this.m_bMouseLeftButtonDown = true;
            // The visible one of image or stamp captures the mouse.
            if (this.LoadedImage.Visibility.Equals(Visibility.Visible))
            {
                this.LoadedImage.CaptureMouse();
            }
            else if (this.LoadedStamp.Visibility.Equals(Visibility.Visible))
            { 
                this.LoadedStamp.CaptureMouse();
            }

            // The position is recorded so button up can tell whether the control moved.
            m_PosX_Temp = m_PosX;
            m_PosY_Temp = m_PosY;
        }

        /// <summary>
        /// Serves both crop drawing and moving. During a crop it extends the selection; moving then
        /// applies only while the left button is down, within the horizontal bounds.
        /// </summary>
        private void LoadedImage_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (m_bIsCropping == true)
                {
                    // Freehand: each move adds a line segment and grows the bounding box, then
                    // returns so the control does not move.
                    if (m_bIsCroppingFree == true)
                    {
                        LineSegment theLineSegment = new LineSegment();
                        theLineSegment.Point = e.GetPosition(ImageContainer);
                        this.thePathFigure.Segments.Add(theLineSegment);

                        m_dCroppingMinX = Math.Min(m_dCroppingMinX, theLineSegment.Point.X);
                        m_dCroppingMaxX = Math.Max(m_dCroppingMaxX, theLineSegment.Point.X);

                        m_dCroppingMinY = Math.Min(m_dCroppingMinY, theLineSegment.Point.Y);
                        m_dCroppingMaxY = Math.Max(m_dCroppingMaxY, theLineSegment.Point.Y);

                        return;
                    }
                    if (m_bIsCroppingEllipse == true)
                    {
                        Point thePoint = e.GetPosition(ImageContainer);

                        // The ellipse radius is the signed distance from its centre, so dragging
                        // left or up gives a negative radius; the crop methods use its absolute
                        // value.
                        theEllipseGeometry.RadiusX = thePoint.X - theEllipseGeometry.Center.X;
                        theEllipseGeometry.RadiusY = thePoint.Y - theEllipseGeometry.Center.Y;
                    }
                    else if (m_bIsCroppingRect == true)
                    {
                        Point thePoint = e.GetPosition(ImageContainer);

                        Rect theRect = new Rect();
                        theRect.X = theRectangleGeometry.Rect.X;
                        theRect.Y = theRectangleGeometry.Rect.Y;

                        // The rectangle's top-left stays where the crop started, and the cursor
                        // sets its size.
                        double dNewWidth = thePoint.X - theRectangleGeometry.Rect.X;
                        double dNewHeight = thePoint.Y - theRectangleGeometry.Rect.Y;

                        // Moves that give a size below 2 are ignored, so the rectangle only grows
                        // right and down from its start.
                        if (dNewWidth < 2 || dNewHeight < 2)
                        {
                            return;
                        }
                        theRect.Width = dNewWidth;
                        theRect.Height = dNewHeight;


                        theRectangleGeometry.Rect = theRect;
                    }
                }

                {
                    // Crop updates fall through to here, and without a left-button drag the method
                    // ends.
                    if (m_bIsDragging == false)
                    {
                        return;
                    }

                    // The position is read relative to the parent, which must be a Canvas; any
                    // other parent makes the cast throw, and the catch shows a message.
                    Point cursorPosition = e.GetPosition((Canvas)this.Parent);

                    // horizontal restricted moving:
                    double dLeft = (cursorPosition.X - _imageOffset.X);
                    if (m_bCenterX == false)
                    {
                        // Inside the bounds the left edge follows the cursor minus the grab
                        // offset.
                        if (dLeft >= m_dMinPosX && dLeft <= m_dMaxPosX)
                        {
                            m_PosX = dLeft;
                            this.SetValue(Canvas.LeftProperty, m_PosX);
                        }
                        else
                        {
                            // Outside the bounds the edge snaps to the nearest one. The maximum
                            // only counts when it is above 0, so 0 means no right limit.
                            if (dLeft <= m_dMinPosX)
                            {
                                m_PosX = m_dMinPosX;
                                this.SetValue(Canvas.LeftProperty, m_PosX);
                            }
                            else if (dLeft >= m_dMaxPosX && m_dMaxPosX > 0)
                            {
                                m_PosX = m_dMaxPosX;
                                this.SetValue(Canvas.LeftProperty, m_PosX);
                            }
                        }
                    }

                    // vertical moving:
                    double dTop = (cursorPosition.Y - _imageOffset.Y);
                    // Vertical moves have no bounds; only m_bCenterY blocks them.
                    if (m_bCenterY == false)
                    {
                        m_PosY = dTop;
                        this.SetValue(Canvas.TopProperty, m_PosY);
                    }
                }
            }
            catch(Exception ee)
            {
                MessageBox.Show("LoadedImage_MouseMove " + ee.Message);
            }
        }

        /// <summary>
        /// Ends a move: both possible captures are released, and DataChanged is raised only if the
        /// position changed.
        /// </summary>
        private void LoadedImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_bIsDragging = false;
            this.m_bMouseLeftButtonDown = false;
            this.LoadedImage.ReleaseMouseCapture();
            this.LoadedStamp.ReleaseMouseCapture();

            // Comparing both coordinates means a click without movement raises no event.
            if (m_PosX_Temp != m_PosX || m_PosY_Temp != m_PosY)
            {
                if (MyEventDataChanged != null)
                {
                    // call our event MyEvet
                    MyEventDataChanged(this, new MyEventArgs02());
                }
            }
        }

        private void TransformerImage_LayoutUpdated(object sender, EventArgs e)
        {
            // Writes the shadow direction up and back down on every layout pass, leaving the value
            // unchanged.
            this.ShadowEffectImage.Direction += 1;
            this.ShadowEffectImage.Direction -= 1;
        }

        /// <summary>
        /// Records the new height for the vertical thumbs, refreshes stroke and frame for non-stamp
        /// content, and tells the host the size changed.
        /// </summary>
        private void LoadedImage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (m_bShowStamp == true)
            {
                if (LoadedStamp.ActualHeight > 0)
                {
                    this.m_dHeight = LoadedStamp.ActualHeight;
                }
            }
            else
            {
                if (ImageContainer.ActualHeight > 0)
                {
                    // A height of 0 before layout is skipped, so m_dHeight keeps the last real
                    // value.
                    this.m_dHeight = this.ImageContainer.ActualHeight;

                    // set stroke
                    this.DrawStroke(false);
                    // The stroke is drawn without a reflection and the frame with one, so this
                    // size change redraws the reflection once.
                    this.DrawFrame();
                }
            }

            if (MyEventSizeChanged != null)
            {
                // call our event MyEvent
                MyEventSizeChanged(this, new MyEventArgs02());
            }
        }

        /// <summary>
        /// Starts a crop gesture in the mode chosen by the m_bIsCropping flags. It is refused while
        /// any opacity effect is on, and the old selection is cleared first.
        /// </summary>
        private void LoadedImage_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_bOpacity == true)
            {
                return;
            }
            if (m_bShowOpacityMask == true)
            {
                return;
            }
            if (m_bShowTransparentBorder == true)
            {
                return;
            }
            if (m_bShowOpacityBrushImage == true)
            {
                return;
            }

            // Shows the outline and resets all three geometries, so no earlier selection shows
            // through.
            m_bIsCropping = true;
            this.thePaintPath.Visibility = Visibility.Visible;

            this.thePathFigure.Segments.Clear();

            theEllipseGeometry.RadiusX = 0;
            theEllipseGeometry.RadiusY = 0;

            theRectangleGeometry.Rect = new Rect(0, 0, 0, 0);

            // Freehand starts its path and bounding box at the press point.
            if (m_bIsCroppingFree == true)
            {
                thePathFigure.StartPoint = e.GetPosition(this.ImageContainer);
                m_dCroppingMinX = m_dCroppingMaxX = thePathFigure.StartPoint.X;
                m_dCroppingMinY = m_dCroppingMaxY = thePathFigure.StartPoint.Y;
            }
            else if (m_bIsCroppingEllipse == true)
            {
                // The ellipse is centred at the press point with radius 0 until the mouse moves.
                theEllipseGeometry.Center = e.GetPosition(this.ImageContainer);
            }
            else if (m_bIsCroppingRect == true)
            {
                Point thePoint = e.GetPosition(this.ImageContainer);

                // The rectangle starts as a zero-size box at the press point.
                Rect theRect = new Rect(thePoint.X, thePoint.Y, 0, 0);
                theRectangleGeometry.Rect = theRect;
            }
            if (MyEventCropStarted != null)
            {
                // call our event MyEvent
                MyEventCropStarted(this, new MyEventArgs02());
            }
        }

        private void LoadedImage_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            EndCropping();
        }
        
        /// <summary>
        /// Ends the gesture and raises CropCompleted only when the selection is big enough. Too
        /// small a selection raises nothing and leaves the outline as it is.
        /// </summary>
        public void EndCropping()
        {
            m_bIsCropping = false;

            if (m_bIsCroppingFree == true)
            {
                // A freehand path needs more than three segments.
                if (thePathFigure.Segments.Count() > 3)
                {
                    if (MyEventCropCompleted != null)
                    {
                        // call our event MyEvent
                        MyEventCropCompleted(this, new MyEventArgs02());
                    }
                    return;
                }
            }
            else if (m_bIsCroppingEllipse == true)
            {
                // Both radii must be more than 3 in magnitude, in either direction.
                if (Math.Abs(theEllipseGeometry.RadiusX) > 3 && Math.Abs(theEllipseGeometry.RadiusY) > 3)
                {
                    if (MyEventCropCompleted != null)
                    {
                        // call our event MyEvent
                        MyEventCropCompleted(this, new MyEventArgs02());
                    }
                    return;
                }
            }
            else if (m_bIsCroppingRect == true)
            {
                // The rectangle must be more than 3 wide and more than 3 high.
                if (theRectangleGeometry.Rect.Width > 3)
                {
                    if (theRectangleGeometry.Rect.Height > 3)
                    {
                        if (MyEventCropCompleted != null)
                        {
                            // call our event MyEvent
                            MyEventCropCompleted(this, new MyEventArgs02());
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Lets the UI thread catch up: an empty call at Background priority returns only after the
        /// higher-priority layout and render work queued before it has run.
        /// </summary>
        private void DoEvents(bool bWait=true)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
            if (bWait==true)
            {
                // The optional wait sleeps 100 ms, then pumps once more for work queued during the
                // sleep.
                System.Threading.Thread.Sleep(100);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
            }
        }       
    }
}
