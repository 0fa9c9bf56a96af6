/*
 * Shows one clip art picture loaded from a XAML resource and lets the user move it on its parent
 * Canvas by dragging, or resize it with the left and right thumbs of a bottom bar. Position and
 * width are kept in fields and mirrored into Canvas.Left/Top and TransformerImage, and height
 * follows width through the stored size ratio. The host sets the page width and the min/max
 * position fields before dragging, and calls SetContent before SetWidth so the ratio is known. The
 * events tell the host about deletion, height changes, and a finished drag that actually changed
 * width or position.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Designer
{
    public partial class MyClipArtControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Read by UpdateActivation to show or hide the bottom bar and the resize cursors.
        /// </summary>
        public bool m_bHasFocus, m_bHadFocus;
        /// <summary>
        /// Set by SetAsItem: it forces a square ratio and makes the mouse handlers and the size
        /// event return early.
        /// </summary>
        bool m_bIsItem;
        /// <summary>
        /// Holds the last resource name that loaded; a failed SetContent leaves it unchanged.
        /// </summary>
        public string m_strContent = "fish01";
        public bool m_bMouseLeftButtonDown;
        /// <summary>
        /// m_bIsDragging gates MouseMove and is set on left button down and cleared on button up;
        /// the X flags are set by the thumb drag handlers.
        /// </summary>
        public bool m_bIsDragging, m_bIsDraggingX, m_bIsDraggingXLeft;

        /// <summary>
        /// Absolute width in page pixels, kept equal to TransformerImage.Width after each resize.
        /// </summary>
        public double m_Width;
        public double m_dHeight;
        /// <summary>
        /// Height divided by width of the loaded picture; it stays 0 until SetContent runs.
        /// </summary>
        double m_dSizeRatio;
        public double m_PosX, m_PosY;
        /// <summary>
        /// Bounds for Canvas.Left/Top, used by MouseMove and by ThumbLeft_DragDelta.
        /// </summary>
        public double m_dMaxPosX, m_dMaxPosY, m_dMinPosX, m_dMinPosY;
        public double m_dCanvasPageWidth;

        /// <summary>
        /// Pointer position inside this control at button down, subtracted during MouseMove so the
        /// grabbed point stays under the cursor.
        /// </summary>
        System.Windows.Point _imageOffset;

        public int m_nZIndex;

        /// <summary>
        /// Last angle passed to SetProjectionZ.
        /// </summary>
        public double m_ProjectionZ;

        double m_Width_Temp; // Hilfsvariable fuer DragCompleted
        /// <summary>
        /// Captured on left button down and compared on button up to decide whether to raise
        /// MyEventDataChanged.
        /// </summary>
        double m_PosX_Temp; // dito
        double m_PosY_Temp; // dito
        public double m_WidthRel;  // relative WIdth zur Canvas-Breite
        public double m_PosXRel, m_PosYRel; // relative Top/Left-Werte zur Seite


        /// <summary>
        /// The event args carry no data, so handlers read the fields of the sender.
        /// </summary>
        public event EventHandler<MyEventArgs02> MyEventDeleteControl, MyEventSizeChanged, MyEventDataChanged;

        public MyClipArtControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The page width converts the relative width in SetWidth and caps the right edge in
        /// ThumbRight_DragDelta.
        /// </summary>
        public void SetInitialValues(double dCanvasPageWidth)
        {
            m_dCanvasPageWidth = dCanvasPageWidth;
        }

        /// <summary>
        /// Sets grid columns 0, 2 and 3 and the bar height to the same size; any failure, such as
        /// fewer than four columns, is shown in a message box.
        /// </summary>
        public void SetThumbSize(double dValue)
        {
            try
            {

                System.Windows.GridLength myGridThumbSize = new System.Windows.GridLength(dValue);

                GridBottomBar.ColumnDefinitions[0].Width = myGridThumbSize;
                GridBottomBar.ColumnDefinitions[2].Width = myGridThumbSize;
                GridBottomBar.ColumnDefinitions[3].Width = myGridThumbSize;
                GridBottomBar.Height = dValue;
            }
            catch (Exception exc)
            {
                MessageBox.Show("Ausnahme bei SetThumbSize:\n" + exc.Message);
            }
        }



        /// <summary>
        /// The caller sets m_bHasFocus first; without focus the bar collapses and the thumbs lose
        /// their resize cursor.
        /// </summary>
        public void UpdateActivation()
        {

            GridBottomBar.Opacity = 0.8;
            GridBottomBar.Visibility = (m_bHasFocus) ? Visibility.Visible : Visibility.Collapsed;
            ThumbLeft.Cursor = (m_bHasFocus) ? Cursors.SizeWE : null;
            ThumbRight.Cursor = (m_bHasFocus) ? Cursors.SizeWE : null;

        }

        /// <summary>
        /// Loads "/Designer;component/Cliparts/&lt;name&gt;.xaml", expecting a Viewbox whose child
        /// is a Canvas, and derives the ratio from that canvas: 200 wide and 100 high gives 0.5, so
        /// a width of 300 becomes a height of 150.
        /// </summary>
        public void SetContent(string strContent)
        {
            try
            {
                // Cleared before loading, so a failed load leaves the panel empty.
                PanelImages.Children.Clear();

                string strResFolderName = "Cliparts";
                string strFileName = strContent + ".xaml";
                Viewbox myViewBox;
                Canvas myPosterCanvas;
                using (Stream myStreamFX = Application.GetResourceStream(new Uri("/Designer;component/" + strResFolderName + "/" + strFileName, UriKind.Relative)).Stream)
                {
                    myViewBox = (Viewbox)System.Windows.Markup.XamlReader.Load(myStreamFX);
                    myPosterCanvas = (Canvas)myViewBox.Child;
                }

                // Items stay square whatever the picture's proportions are.
                m_dSizeRatio = (m_bIsItem) ? 1.0 : (myPosterCanvas.Height / myPosterCanvas.Width);
                TransformerImage.Height = TransformerImage.Width * m_dSizeRatio;

                PanelImages.Children.Add(myViewBox);

                m_strContent = strContent;
            }
            catch (Exception exc)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme in SetContent:\n" + exc.Message);
            }
        }

        /// <summary>
        /// The value is a percentage of the page width: with a page width of 800, a value of 25
        /// gives 200 pixels.
        /// </summary>
        public void SetWidth(double dValue)
        {
            m_WidthRel = dValue;// relative WIdth zur Canvas-Breite
            double dValue2 = (m_dCanvasPageWidth * dValue) / 100.0;
            TransformerImage.Width = dValue2;
            TransformerImage.Height = TransformerImage.Width * m_dSizeRatio;

            m_Width = dValue2;
        }

        public void SetAsItem(string strContent, double dItemHeight)
        {
            // Set before SetContent so that the ratio there becomes 1.0.
            m_bIsItem = true;

            TransformerImage.Width = TransformerImage.Height = dItemHeight;

            ImageContainer.Width = ImageContainer.Height = dItemHeight;


            SetContent(strContent);

            GridBottomBar.Visibility = Visibility.Hidden;
            Rect_Background.Visibility = Visibility.Visible;

        }




        /// <summary>
        /// The centre is moved only once layout has given the image a size; before that the
        /// previous centre stays.
        /// </summary>
        public void SetProjectionZ(double dValue)
        {
            // zentriert rotieren
            if (TransformerImage.ActualWidth > 0 && TransformerImage.ActualHeight > 0)
            {
                PlaneProjectionImage.CenterX = TransformerImage.ActualWidth / 2.0;
                PlaneProjectionImage.CenterY = TransformerImage.ActualHeight / 2.0;
            }

            PlaneProjectionImage.Angle = dValue;
            m_ProjectionZ = dValue;
        }

        /// <summary>
        /// dNewWidth is really the new right edge. With PosX 100, Width 300, a change of +50 and a
        /// page width of 420, the edge of 450 is capped to 420 and the width becomes 420 - 100 =
        /// 320. Edges less than 100 past PosX are ignored, which keeps the width at 100 or more.
        /// </summary>
        private void ThumbRight_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            double dHorzDelta = e.HorizontalChange;
            double dNewWidth = m_PosX + m_Width + dHorzDelta;
            if (dNewWidth > m_dCanvasPageWidth)
                dNewWidth = m_dCanvasPageWidth;

            double dMinThumbWidth = m_PosX + 100;
            if (dNewWidth >= dMinThumbWidth)
            {
                m_bIsDraggingX = true;

                if (dNewWidth.Equals(m_dCanvasPageWidth))
                {
                    TransformerImage.Width = m_dCanvasPageWidth - m_PosX;

                }
                else
                    TransformerImage.Width += dHorzDelta;

                m_Width = TransformerImage.Width;
                TransformerImage.Height = TransformerImage.Width * m_dSizeRatio;
            }
        }

        /// <summary>
        /// Moving the left edge shifts PosX and changes the width by the opposite amount, so the
        /// right edge stays put: PosX 50, Width 200 and a change of -20 give left 30 and width 220.
        /// </summary>
        private void ThumbLeft_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            double dHorzDelta = e.HorizontalChange;
            double dNewLeft = m_PosX + dHorzDelta;

            if (dNewLeft < m_dMinPosX)
            {
                // The left edge snaps to 0 with no width change; the next check accepts this only
                // when m_dMinPosX is at most 0.
                dNewLeft = 0;
                dHorzDelta = 0;
            }


            // Keeps at least 100 pixels between the left and right edges.
            double dMaxLeft = (m_PosX + m_Width) - 100;

            if (dNewLeft >= m_dMinPosX && dNewLeft <= dMaxLeft)
            {
                m_bIsDraggingXLeft = true;
                m_PosX = dNewLeft;
                SetValue(Canvas.LeftProperty, m_PosX);

                TransformerImage.Width -= dHorzDelta;
                m_Width = TransformerImage.Width;
                TransformerImage.Height = TransformerImage.Width * m_dSizeRatio;
            }
        }



        /// <summary>
        /// Snapshot compared in DragCompleted.
        /// </summary>
        private void ThumbLeft_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            m_Width_Temp = m_Width;
        }

        private void ThumbRight_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            m_Width_Temp = m_Width;
        }

        /// <summary>
        /// Fires only if the drag actually changed the width.
        /// </summary>
        private void ThumbLeft_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            if (m_Width_Temp != m_Width)// wenn sich die Breite geaendert hat
                if (MyEventDataChanged != null)
                    MyEventDataChanged(this, new MyEventArgs02());

        }

        private void ThumbRight_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            if (m_Width_Temp != m_Width)// wenn sich die Breite geaendert hat
                if (MyEventDataChanged != null)
                    MyEventDataChanged(this, new MyEventArgs02());
        }

        private void ButtonDeleteControl_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Stops the routed click from bubbling further up the tree.
            e.Handled = true;
            if (MyEventDeleteControl != null)
                MyEventDeleteControl(this, new MyEventArgs02());
        }

        /// <summary>
        /// Records the laid-out height for the host and notifies it; skipped for items.
        /// </summary>
        private void TransformerImage_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (m_bIsItem)
                return;

            m_dHeight = TransformerImage.ActualHeight;

            if (MyEventSizeChanged != null)
                MyEventSizeChanged(this, new MyEventArgs02());

        }




        private void ImageContainer_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_bIsItem)
                return;

            ImageContainer.Cursor = Cursors.SizeAll;
        }

        private void ImageContainer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_bIsItem)
                return;


            _imageOffset.X = e.GetPosition(this).X;
            _imageOffset.Y = e.GetPosition(this).Y;
            m_bIsDragging = true;
            m_bMouseLeftButtonDown = true;

            // Capture keeps MouseMove arriving while the pointer is outside the control.
            if (ImageContainer.Visibility.Equals(Visibility.Visible))
                ImageContainer.CaptureMouse();

            m_PosX_Temp = m_PosX;
            m_PosY_Temp = m_PosY;
        }

        private void ImageContainer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_bIsItem)
                return;

            m_bIsDragging = false;
            m_bMouseLeftButtonDown = false;

            // Released before notifying, so the host's handler runs without capture held.
            ImageContainer.ReleaseMouseCapture();
            if (m_PosX_Temp != m_PosX || m_PosY_Temp != m_PosY)// wenn sich die Position geaendert hat
                if (MyEventDataChanged != null)
                    MyEventDataChanged(this, new MyEventArgs02());
        }

        private void ImageContainer_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_bIsItem)
                return;

            try
            {
                if (!m_bIsDragging)
                    return;

                // The pointer is measured in the parent Canvas; if the parent is not a Canvas the
                // cast throws and the catch below reports it.
                System.Windows.Point myMousePos = e.GetPosition((Canvas)(this.Parent));

                // X-Offset
                double y3 = myMousePos.X - _imageOffset.X;

                // Pointer at 250 with an offset of 30 gives Left 220; with m_dMaxPosX at 200 it
                // clamps to 200.
                if (y3 >= m_dMinPosX && y3 <= m_dMaxPosX)
                {
                    m_PosX = y3;
                    SetValue(Canvas.LeftProperty, m_PosX);
                }
                else
                {
                    if (y3 <= m_dMinPosX)
                    {
                        m_PosX = m_dMinPosX;
                        SetValue(Canvas.LeftProperty, m_dMinPosX);
                    }
                    else
                    {
                        // When m_dMaxPosX is 0 or less, a position above it leaves Left unchanged.
                        if (y3 >= m_dMaxPosX && m_dMaxPosX > 0)
                        {
                            m_PosX = m_dMaxPosX;
                            SetValue(Canvas.LeftProperty, m_dMaxPosX);
                        }
                    }
                }

                // Y-Offset
                double y4 = myMousePos.Y - _imageOffset.Y;

                // Same clamping as for X, applied to Canvas.Top with the Y bounds.
                if (y4 >= m_dMinPosY && y4 <= m_dMaxPosY)
                {
                    m_PosY = y4;
                    SetValue(Canvas.TopProperty, m_PosY);
                }
                else
                {
                    if (y4 <= m_dMinPosY)
                    {
                        m_PosY = m_dMinPosY;
                        SetValue(Canvas.TopProperty, m_dMinPosY);
                    }
                    else
                    {
                        // When m_dMaxPosY is 0 or less, a position above it leaves Top unchanged.
                        if (y4 >= m_dMaxPosY && m_dMaxPosY > 0)
                        {
                            m_PosY = m_dMaxPosY;
                            SetValue(Canvas.TopProperty, m_dMaxPosY);
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show("ImageContainer_MouseMove " + exc.Message);
            }
        }

        /// <summary>
        /// Empty payload shared by all three events.
        /// </summary>
        public class MyEventArgs02 : EventArgs
        {
            public MyEventArgs02()
            {

            }
        }

    }
}
