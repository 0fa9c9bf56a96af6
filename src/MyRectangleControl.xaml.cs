/*
 * Implements a rectangle on a canvas page that can be moved by dragging its body, resized from
 * four edge thumbs, and given rounded corners, a stroke, a fill colour and an opacity mask taken
 * from a grayscale image. SetInitialValues should run before the sizing setters, because width,
 * corner radius and stroke thickness scale by m_dCanvasPageWidth, height by m_dCanvasPageHeight,
 * and the minimum size is derived there. Each move or resize gesture saves the affected value when
 * it starts and raises MyEventDataChanged at the end only if that value changed. Every size change
 * of LoadedImage raises MyEventSizeChanged, and the delete button raises MyEventDeleteControl.
 * Position and size are kept in m_PosX, m_PosY, m_Width and m_Height alongside Canvas.Left,
 * Canvas.Top and LoadedImage's Width and Height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MyRectangleControl.xaml
    /// </summary>
    public partial class MyRectangleControl : UserControl
    {
            /// <summary>
            /// Pointer position inside this control at press; subtracted during a drag so the
            /// grabbed point stays under the cursor.
            /// </summary>
            Point _imageOffset;
            /// <summary>
            /// Bounds for Canvas.Left and Canvas.Top during a body drag; nothing in this class
            /// assigns them.
            /// </summary>
            public double m_dMinPosX;
            public double m_dMaxPosX;
            /// <summary>
            /// When true, body drags change only the vertical position and the left edge stays put.
            /// </summary>
            public bool m_bCenterX;
            public double m_dMinPosY;
            public double m_dMaxPosY;
            public int m_nZIndex;
            public double m_ProjectionZ;
            
            public double m_PosXRel;
            public double m_PosYRel;
            /// <summary>
            /// m_WidthRel and m_HeightRel hold the last percentages passed to SetWidth and
            /// SetHeight.
            /// </summary>
            public double m_WidthRel;
            public double m_HeightRel;

            public Color m_colorBackground1 = Colors.LightGray;


            /// <summary>
            /// Saved at drag start; the left and right thumbs share m_Width_Temp, and the top and
            /// bottom thumbs share m_Height_Temp.
            /// </summary>
            private double m_Width_Temp;
            private double m_Height_Temp;

            private double m_PosX_Temp;
            private double m_PosY_Temp;

            // absolute values
            public double m_PosX;
            public double m_PosY;
            public double m_Width;
            public double m_Height;

            /// <summary>
            /// Smallest size a thumb drag may leave, set in SetInitialValues.
            /// </summary>
            private double m_dMinHeight;
            private double m_dMinWidth;
            public double m_dCanvasPageWidth;
            public double m_dCanvasPageHeight;

            public bool m_bIsDragging;
            public bool m_bIsDraggingXRight;
            public bool m_bIsDraggingXLeft;
            public bool m_bIsDraggingYTop;
            public bool m_bIsDraggingYBottom;

            public bool m_bHasFocus;
            public bool m_bHadFocus;
            public bool m_bMouseLeftButtonDown;

            public bool m_bShowStroke;
            /// <summary>
            /// Thickness and radius are unitless settings that DrawStroke and SetStrokeRadius scale
            /// by the page width.
            /// </summary>
            public double m_dStrokeThickness = 10;
            public Color m_StrokeColor = Colors.Gray;
            public double m_dStrokeRadius;

            public bool m_bShowOpacityBrushImage;
            /// <summary>
            /// Name of the mask image under Masks, without the .jpg extension; reset to this
            /// default when the mask is switched off.
            /// </summary>
            public string m_strOpacityBrushImage = "mask01";

            // Declare the event using EventHandler<T>
            public event EventHandler<MyEventArgs02> MyEventDeleteControl;
            public event EventHandler<MyEventArgs02> MyEventDataChanged;
            public event EventHandler<MyEventArgs02> MyEventSizeChanged;

            // This class extends System.EventArgs
            public class MyEventArgs02 : EventArgs
            {
                public MyEventArgs02()
                {
                }
            }

            
            public MyRectangleControl()
            {
                InitializeComponent();
            }

            public void SetInitialValues(double dCanvasPageWidth, double dCanvasPageHeight)
            {
                m_dCanvasPageWidth = dCanvasPageWidth;
                m_dCanvasPageHeight = dCanvasPageHeight;

                // Both minimums use the page width, so an 800 wide page gives 4 pixels for height
                // and width alike.
                m_dMinHeight = m_dCanvasPageWidth * 0.5 / 100.0;
                m_dMinWidth = m_dCanvasPageWidth * 0.5 / 100.0;
            }

            public void UpdateActivation()
            {
                // The bars are faded with Opacity and keep their layout space, while the thumbs
                // and delete button are collapsed and drop out of layout and hit testing.
                this.GridHorizontalBar.Opacity = this.GridVerticalBar.Opacity = m_bHasFocus ? 1 : 0;

                this.ThumbLeft.Visibility = this.ThumbTop.Visibility = this.ThumbRight.Visibility = this.ThumbBottom.Visibility = this.ButtonDeleteControl.Visibility = m_bHasFocus ? Visibility.Visible : Visibility.Collapsed;

                // A null cursor on unfocused thumbs keeps resize cursors from appearing.
                this.ThumbTop.Cursor = m_bHasFocus ? Cursors.SizeNS: null;
                this.ThumbBottom.Cursor = m_bHasFocus ? Cursors.SizeNS : null;

                this.ThumbLeft.Cursor = m_bHasFocus ? Cursors.SizeWE : null;
                this.ThumbRight.Cursor = m_bHasFocus ? Cursors.SizeWE : null;
            }

            public void SetWidth(double dValue) // vm 0-100
            {
                m_WidthRel = dValue;
                // Width is a percentage of page width and height a percentage of page height: an
                // 800 x 600 page with 50 gives 400 x 300.
                double dWidth = m_dCanvasPageWidth * dValue / 100.0;
                this.LoadedImage.Width = dWidth;
                m_Width = dWidth;           
            }

            
            public void SetHeight(double dValue) // vm 0-100
            {
                m_HeightRel = dValue;
                double dHeight = m_dCanvasPageHeight * dValue / 100.0;
                this.LoadedImage.Height = dHeight;
                m_Height = dHeight;          
            }

            public void SetThumbSize(double dValue) // vm 0-100
            {
                try
                {
                    // dValue is used directly as a pixel size for three columns of the horizontal
                    // bar, two rows of the vertical bar and the thickness of both bars.
                    GridLength gl = new GridLength(dValue);
                    this.GridHorizontalBar.ColumnDefinitions[0].Width = gl;
                    this.GridHorizontalBar.ColumnDefinitions[2].Width = gl;
                    this.GridHorizontalBar.ColumnDefinitions[3].Width = gl;
                    this.GridHorizontalBar.Height = dValue;

                    
                    this.GridVerticalBar.RowDefinitions[0].Height = gl;
                    this.GridVerticalBar.RowDefinitions[2].Height = gl;
                    this.GridVerticalBar.Width = dValue;
                }
                catch(Exception ex1)
                {
                    MessageBox.Show("Ausnahme bei SetThumbSize:\n" + ex1.Message);
                }
            }

            public void SetProjectionZ(double dValue) // relativ vm 0-360°
            {
                this.PlaneProjectionImage.Angle = dValue;

                // The projection centre is moved to the middle only once layout has given
                // TransformerImage a size; before that, both values are zero.
                if ((this.TransformerImage.ActualWidth > 0) && (this.TransformerImage.ActualHeight > 0))
                {
                    this.PlaneProjectionImage.CenterX = this.TransformerImage.ActualWidth / 2.0;
                    this.PlaneProjectionImage.CenterY = this.TransformerImage.ActualHeight / 2.0;

                }
                
                m_ProjectionZ = dValue;
            }

            public void SetBGColor(System.Windows.Media.Color theColor)
            {
                if (this.LoadedImage != null)
                {
                    // Fill carries the background colour; the outline uses the separate Stroke
                    // brush.
                    this.LoadedImage.Fill = new SolidColorBrush(theColor);
                    m_colorBackground1 = theColor;
                }
            }

            public void ShowOpacityBrushFromImage(bool bValue, string strImage)
            {
                m_bShowOpacityBrushImage = bValue;

                if (m_bShowOpacityBrushImage)
                {
                    m_strOpacityBrushImage = strImage;
                }
                else
                {
                    // Switching the mask off clears OpacityMask and restores the default name,
                    // returning before any image is loaded.
                    this.LoadedImage.OpacityMask=null;
                    m_strOpacityBrushImage = "mask01";
                    return;
                }

                BitmapImage bi1 = new BitmapImage();

                bi1.BeginInit();
                // The file is resolved relative to this control's base URI.
                bi1.UriSource = new Uri(BaseUriHelper.GetBaseUri(this), "Masks\\" + strImage + ".jpg");
                bi1.EndInit();

                

                // Converting to Bgra32 fixes the pixel layout at four bytes each, in blue, green,
                // red and alpha order, which the loop below relies on.
                FormatConvertedBitmap fcb = new FormatConvertedBitmap();
                fcb.BeginInit();
                fcb.Source = bi1;
                fcb.DestinationFormat = PixelFormats.Bgra32;
                fcb.EndInit();

                int nImageHeight=fcb.PixelHeight;
                int nImageWidth = fcb.PixelWidth;
             
                // Bytes per row, rounded up to whole bytes: 101 pixels at 32 bits give (3232 + 7)
                // / 8 = 404.
                int stride = (fcb.PixelWidth * fcb.Format.BitsPerPixel + 7) / 8; 

                // Create data array to hold source pixel data 
                byte[] colorsFrom = new byte[fcb.PixelHeight * stride];

                // Copies the whole converted image into colorsFrom, which the loop edits in place.
                fcb.CopyPixels(colorsFrom, stride, 0);



                // Writable copy of the converted bitmap; its pixels are overwritten from
                // colorsFrom after the loop.
                WriteableBitmap wb = new WriteableBitmap(fcb);


                for (int nRow = 0; nRow < bi1.PixelHeight; nRow++)
                {
                    int rowoffset = nRow * stride;
                    for (int nPixel = 0; nPixel < bi1.PixelWidth; nPixel++)
                    {
                        // Byte offset of the pixel's blue byte: row 2, pixel 3 with stride 404
                        // gives 808 + 12 = 820.
                        int location = rowoffset + (nPixel * 4);

                        byte b = colorsFrom[location];
                        byte g = colorsFrom[location + 1];
                        byte r = colorsFrom[location + 2];
                        byte alpha = colorsFrom[location + 3];

                        // http://stackoverflow.com/questions/596216/formula-to-determine-brightness-of-rgb-color
                        int brightness = (b + g + r) / 3;

                        // Alpha becomes the plain average of blue, green and red, so white areas
                        // stay opaque and black areas become transparent; (30, 60, 90) gives 60.
                        // The average never exceeds 255, so the conversion cannot overflow.
                        colorsFrom[location + 3] = Convert.ToByte(brightness);

                    }
                }

                // Writes the edited buffer back over the whole image in one call.
                wb.WritePixels(new Int32Rect(0, 0, bi1.PixelWidth, bi1.PixelHeight), colorsFrom, stride, 0);


                ImageBrush ib = new ImageBrush();
                ib.ImageSource = wb;
                // An opacity mask uses only the alpha channel, so the colour values left in the
                // pixels have no visible effect.
                this.LoadedImage.OpacityMask = ib;

            }

            public void SetStrokeRadius(double dValue) // 0-100
            {
                m_dStrokeRadius = dValue;
                // Radius scales with page width: a width of 1000 and a value of 10 give 1000 / 250
                // * 10 = 40 pixels for both RadiusX and RadiusY.
                double dRadius = m_dCanvasPageWidth / 250.0 * m_dStrokeRadius;
                this.LoadedImage.RadiusX = dRadius;
                this.LoadedImage.RadiusY = dRadius;
            }

            public void SetStrokeColor(System.Windows.Media.Color theColor)
            {
                // The brush is set even while the stroke is hidden; whether the stroke shows is
                // decided only through StrokeThickness in DrawStroke.
                this.LoadedImage.Stroke = new SolidColorBrush(theColor);
                m_StrokeColor = theColor;
            }

            public void ShowStroke(bool bValue)
            {
                m_bShowStroke = bValue;
                DrawStroke();
            }

            public void SetStrokeThickness(double dValue)
            {
                m_dStrokeThickness = dValue;
                DrawStroke();
            }

            private void DrawStroke()
            {
                // While the control is collapsed, or ImageContainer's Width is below 10, the
                // previous thickness is kept.
                if (this.Visibility.Equals(Visibility.Collapsed))
                    return;

                if (this.ImageContainer.Width < 10) return;

                // Thickness scales with page width and is at least one pixel: width 800 and value
                // 10 give 8; width 50 and value 10 give 0.5, raised to 1.
                double dValue = m_dCanvasPageWidth / 1000.0 * m_dStrokeThickness;
                if (dValue < 1)
                    dValue = 1;
                // Hiding the stroke sets its thickness to zero rather than removing the brush, so
                // the colour survives toggling.
                this.LoadedImage.StrokeThickness = m_bShowStroke ? dValue : 0;
            }

            private void ButtonDeleteControl_Click(object sender, RoutedEventArgs e)
            {
                // Marked handled so the click does not route further up the element tree.
                e.Handled = true;
                // Raise the event by using the () operator.
                if (MyEventDeleteControl != null)
                    MyEventDeleteControl(this, new MyEventArgs02());
            }

            void LoadedImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                _imageOffset.X = e.GetPosition(this).X;
                _imageOffset.Y = e.GetPosition(this).Y;

                m_bIsDragging = true;

                m_bMouseLeftButtonDown = true;

                // Capture keeps move and button-up events arriving even when the pointer leaves
                // the rectangle.
                this.LoadedImage.CaptureMouse();

                // Saved so the button-up handler can tell whether the drag moved the control.
                m_PosX_Temp = m_PosX;
                m_PosY_Temp = m_PosY;
            }


            void LoadedImage_MouseMove(object sender, MouseEventArgs e)
            {
                try
                {
                    if (m_bIsDragging)
                    {
                        // The parent must be a Canvas; otherwise the cast throws and the catch
                        // shows a message box.
                        Point currentPosition = e.GetPosition((Canvas)this.Parent);

                        double dPos = (currentPosition.X - _imageOffset.X);
                        // With m_bCenterX set, X is left alone and only Y follows the pointer.
                        if (!m_bCenterX)
                        {
                            if ((dPos >= m_dMinPosX) && (dPos <= m_dMaxPosX))
                            {
                                m_PosX = dPos;
                                this.SetValue(Canvas.LeftProperty, m_PosX);
                            }
                            else if (dPos <= m_dMinPosX)
                            {
                                m_PosX = m_dMinPosX;
                                this.SetValue(Canvas.LeftProperty, m_PosX);
                            }
                            else if (((dPos >= m_dMaxPosX) && m_dMaxPosX > 0))
                            {
                                // The upper clamp applies only when m_dMaxPosX is positive; with a
                                // zero maximum, an X past it leaves the position unchanged.
                                m_PosX = m_dMaxPosX;
                                this.SetValue(Canvas.LeftProperty, m_PosX);
                            }
                        }

                        // Y has no clamp: outside m_dMinPosY..m_dMaxPosY the top edge stops
                        // following the pointer.
                        dPos = (currentPosition.Y - _imageOffset.Y);
                        if ((dPos >= m_dMinPosY) && (dPos <= m_dMaxPosY))
                        {
                            m_PosY = dPos;
                            this.SetValue(Canvas.TopProperty, m_PosY);
                        }
                    }
                }
                catch (Exception ex1)
                {
                    MessageBox.Show("LoadedImage_MouseMove " + ex1.Message);
                }
            }

            void LoadedImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
                m_bIsDragging = false;
                m_bMouseLeftButtonDown = false;

                this.LoadedImage.ReleaseMouseCapture();

                // A click without movement leaves the saved and current positions equal and raises
                // nothing.
                if ((m_PosX_Temp != m_PosX) || (m_PosY_Temp != m_PosY))
                {
                    // Raise the event by using the () operator.
                    if (MyEventDataChanged != null)
                        MyEventDataChanged(this, new MyEventArgs02());

                }

            }

            /// <summary>
            /// Fires for every size change of LoadedImage, whether from a thumb drag or from
            /// SetWidth and SetHeight, so listeners see each step of a resize.
            /// </summary>
            private void LoadedImage_SizeChanged(object sender, SizeChangedEventArgs e)
            {
                // Raise the event by using the () operator.
                if (MyEventSizeChanged != null)
                    MyEventSizeChanged(this, new MyEventArgs02());
            }


            private void LoadedImage_MouseEnter(object sender, MouseEventArgs e)
            {
                this.LoadedImage.Cursor = Cursors.SizeAll;
            }

            private void LoadedImage_MouseLeave(object sender, MouseEventArgs e)
            {
                this.LoadedImage.Cursor = Cursors.Arrow;
            }

            private void ThumbTop_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
            {
                // Dragging up gives a negative change: the height grows by its size and the top
                // moves up by it, keeping the bottom edge fixed; PosY 100, height 50 and change
                // -10 give top 90 and height 60.
                double dMoveY = e.VerticalChange;

                // The whole step is rejected if the height would drop below the minimum or the top
                // would move above 0.
                if (m_Height - dMoveY < m_dMinHeight) return;
                double dTempPosY = m_PosY + dMoveY;
                if (dTempPosY < 0) return;

                m_bIsDraggingYTop = true;

                this.LoadedImage.Height -= dMoveY;
                m_Height = this.LoadedImage.Height;
                m_PosY = dTempPosY;

                this.SetValue(Canvas.TopProperty, m_PosY);
             
            }

            private void ThumbBottom_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
            {
                double dMoveY = e.VerticalChange;

                // The step is dropped if the new height is under the minimum or the bottom edge
                // would pass the page height; PosY 500, height 90 and change +20 on a 600 high
                // page give 610, so the step is ignored.
                double dNewHeight = m_Height + dMoveY;

                if (dNewHeight < m_dMinHeight) return;
                if (m_PosY + dNewHeight > m_dCanvasPageHeight) return;

                m_bIsDraggingYBottom = true;

                this.LoadedImage.Height += dMoveY;
                m_Height = this.LoadedImage.Height;
            }

            private void ThumbRight_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
            {
                double dMoveX = e.HorizontalChange;
              
                // This is the new right edge on the canvas, not a width.
                double dNewWidth = m_PosX + m_Width + dMoveX;

                // The right edge may overshoot the page by 2% of its width, so an 800 wide page
                // allows 816.
                double dAdd = m_dCanvasPageWidth / 50.0;

                if (dNewWidth > (m_dCanvasPageWidth + dAdd))
                    dNewWidth = (m_dCanvasPageWidth + dAdd);

                // Smallest allowed right edge: the left edge plus the minimum width.
                double dTempPosX = m_PosX + m_dMinWidth;

                if (dNewWidth >= dTempPosX)
                {
                    m_bIsDraggingXRight = true;

                    // When capped, the width is set so the right edge lands exactly on the limit;
                    // PosX 700 and width 100 with +30 give 830, capped to 816, so the width
                    // becomes 116. Otherwise the width changes by the raw delta.
                    if (dNewWidth.Equals(m_dCanvasPageWidth + dAdd))
                    {
                        this.LoadedImage.Width = (m_dCanvasPageWidth + dAdd) - m_PosX;
                    }
                    else
                    {
                        this.LoadedImage.Width += dMoveX;
                    }

                    m_Width = this.LoadedImage.Width;
                }
            }


            private void ThumbLeft_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
            {
                double dMoveX = e.HorizontalChange;

                // Dragging left gives a negative change, widening the rectangle while moving its
                // left edge by the same amount so the right edge stays fixed; a step that would
                // leave less than the minimum width is ignored.
                if (m_Width - dMoveX < m_dMinWidth) return;


                double dTempPosX = m_PosX + dMoveX;

                if (dTempPosX > m_dCanvasPageWidth + m_Width)
                {
                    dTempPosX = m_dCanvasPageWidth + m_Width;
                }

                // The step is applied only while the new left edge stays at or to the right of
                // m_dMinPosX.
                if (dTempPosX >= m_dMinPosX)
                {
                    m_bIsDraggingXLeft = true;

                    this.LoadedImage.Width -= dMoveX;
                    m_Width = this.LoadedImage.Width;
                    m_PosX = dTempPosX;
                    this.SetValue(Canvas.LeftProperty, m_PosX);
                }
            }

            private void ThumbLeft_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
            {
                // Shared with the right thumb; DragCompleted compares against it.
                m_Width_Temp = m_Width;
            }

            private void ThumbRight_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
            {
                m_Width_Temp = m_Width;
            }

            private void ThumbLeft_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
            {
                // Only a changed width raises MyEventDataChanged.
                if (m_Width_Temp != m_Width)
                {
                    // Raise the event by using the () operator.
                    if (MyEventDataChanged != null)
                        MyEventDataChanged(this, new MyEventArgs02());
                }
            }

            private void ThumbRight_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
            {
                if (m_Width_Temp != m_Width)
                {
                    // Raise the event by using the () operator.
                    if (MyEventDataChanged != null)
                        MyEventDataChanged(this, new MyEventArgs02());
                }
            }

            private void ThumbTop_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
            {
                // Shared with the bottom thumb; DragCompleted compares against it.
                m_Height_Temp = m_Height;
            }

            private void ThumbTop_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
            {
                // Only a changed height raises MyEventDataChanged.
                if (m_Height_Temp != m_Height)
                {
                    // Raise the event by using the () operator.
                    if (MyEventDataChanged != null)
                        MyEventDataChanged(this, new MyEventArgs02());
                }
            }

            private void ThumbBottom_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
            {
                m_Height_Temp = m_Height;
            }

            private void ThumbBottom_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
            {
                if (m_Height_Temp != m_Height)
                {
                    // Raise the event by using the () operator.
                    if (MyEventDataChanged != null)
                        MyEventDataChanged(this, new MyEventArgs02());
                }
            }
    }
}
