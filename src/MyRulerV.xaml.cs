/*
 * Draws a vertical centimetre scale into the Ruler01 canvas, counting downward, and lets the user
 * drag the control sideways over a page canvas by a thumb panel. SetInitialValues stores the page
 * size and makes the scale as tall as the page. SetThumbSize then sets the ruler width, the thumb
 * size and the zoom level and rebuilds the marks with DrawMarkings, which reads all of them. The
 * mouse handlers on PanelMoveRuler share the grab offset and dragging flag, moving the control's
 * Canvas.Left while the left button is held.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media.Effects;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MyRulerV.xaml
    /// </summary>
    public partial class MyRulerV : UserControl
    {
        public double m_dCanvasPageWidth = 0;
        /// <summary>
        /// Page size from SetInitialValues; here only the width limits dragging, since the ruler
        /// moves left and right.
        /// </summary>
        public double m_dCanvasPageHeight = 0;

        /// <summary>
        /// Pixel distance between centimetre marks, with one tenth of it between millimetre ticks;
        /// restored to these values on each SetInitialValues call.
        /// </summary>
        private double m_dPixelPerCM = 118.11;
        private double m_dPixelPerMM = 11.811;

        /// <summary>
        /// Where inside this control the mouse grabbed it; subtracted from the parent position so
        /// the control does not jump to put its corner under the cursor.
        /// </summary>
        private Point _imageOffset;
        private bool m_bIsDragging = false;
        /// <summary>
        /// Zoom level from SetThumbSize; DrawMarkings compares it against fixed thresholds to
        /// choose the text style and which sets of marks to draw.
        /// </summary>
        private double m_dZoomLevel = 0;

        public MyRulerV()
        {
            InitializeComponent();
        }

        public void SetInitialValues(double dCanvasPageWidth, double dCanvasPageHeight)
        {
            this.m_dCanvasPageWidth = dCanvasPageWidth;
            this.m_dCanvasPageHeight = dCanvasPageHeight;
            // The page height becomes the scale length that bounds every loop in DrawMarkings. No
            // redraw happens here, so SetThumbSize has to be called afterwards.
            this.Ruler01.Height = dCanvasPageHeight;

            this.m_dPixelPerCM = 118.11;
            this.m_dPixelPerMM = 11.811;
        }

        private void DrawMarkings()
        {
            // Old marks are cleared first so each redraw replaces the previous scale rather than
            // adding to it.
            this.Ruler01.Children.Clear();

            // Horizontal gradient across the ruler, gray at the left and right edges and gold from
            // 40% to 60% of the width, used for the centimetre lines.
            LinearGradientBrush myGradientBrush = new LinearGradientBrush();

            myGradientBrush.StartPoint = new Point(0, 0.5);
            myGradientBrush.EndPoint = new Point(1, 0.5);

            GradientStop startStop = new GradientStop();
            startStop.Color = Colors.Gray;
            startStop.Offset = 0.0;
            GradientStop startMiddelStop = new GradientStop();
            startMiddelStop.Color = Colors.Gold;
            startMiddelStop.Offset = 0.4;
            GradientStop endMiddelStop = new GradientStop();
            endMiddelStop.Color = Colors.Gold;
            endMiddelStop.Offset = 0.6;
            GradientStop endStop = new GradientStop();
            endStop.Color = Colors.Gray;
            endStop.Offset = 1;

            myGradientBrush.GradientStops.Add(startStop);
            myGradientBrush.GradientStops.Add(startMiddelStop);
            myGradientBrush.GradientStops.Add(endMiddelStop);
            myGradientBrush.GradientStops.Add(endStop);

            double ix = this.m_dPixelPerCM;
            int icountedCMs = 1;

            // In this orientation the ruler width sets the text size: below zoom 2.0 it is a
            // quarter of the width, otherwise a sixth. A 48 pixel wide ruler gives 12 or 8, and a
            // blur radius of 2.4 or 1.6.
            double doubleTextHeight = (this.m_dZoomLevel < 2.0 ? this.Ruler01.Width / 4.0 : this.Ruler01.Width / 6.0);

            BlurEffect myBlurEffect = new BlurEffect();
            myBlurEffect.Radius = doubleTextHeight / 5.0;
            myBlurEffect.KernelType = KernelType.Box;

            // Gray unit label near the top of the ruler, ahead of the first centimetre line at
            // 118.11.
            TextBlock tbCM = new TextBlock();
            tbCM.Text = "cm";
            tbCM.FontSize = doubleTextHeight;
            tbCM.FontWeight = FontWeights.Normal;
            tbCM.FontFamily = new System.Windows.Media.FontFamily("Arial");
            tbCM.Foreground = new SolidColorBrush(Colors.Gray);
            tbCM.HorizontalAlignment = HorizontalAlignment.Left;
            tbCM.VerticalAlignment = VerticalAlignment.Center;
            Canvas.SetTop(tbCM, this.Ruler01.Width / 2 - tbCM.FontSize / 2);
            Canvas.SetLeft(tbCM, 2);
            this.Ruler01.Children.Add(tbCM);

            // Steps down one centimetre at a time. With a height of 400 the lines land at 118.11,
            // 236.22 and 354.33; labels 1 and 2 are drawn, but not at 354.33 because 354.33 +
            // 118.11 = 472.44 passes 400.
            while (ix < this.Ruler01.Height)
            {
                bool blnIsPair = false;
                // At zoom 8000 or more only even centimetres get a line and number; below that
                // every centimetre does.
                if (this.m_dZoomLevel < 8000.0)
                {
                    blnIsPair = true;
                }
                else
                {
                    Int32 iPair = icountedCMs % 2;
                    blnIsPair = iPair.Equals(0);
                }

                if (blnIsPair)
                {
                    Line line = new Line();
                    line.StrokeThickness = this.Ruler01.Width / 30;
                    line.Stroke = myGradientBrush;
                    line.Y1 = line.Y2 = ix;
                    line.X1 = 0;
                    line.X2 = this.Ruler01.Width;
                    this.Ruler01.Children.Add(line);
                }

                // A number is placed only if another whole centimetre fits below it, so the last
                // mark near the bottom stays unlabelled. The count still rises on skipped odd
                // centimetres, keeping each label equal to its distance in centimetres.
                if (ix + this.m_dPixelPerCM < this.Ruler01.Height)
                {

                    // Blurred white copy first and sharp black copy second at the same point, so
                    // the black digits appear over a soft light halo.
                    if (blnIsPair)
                    {
                        // DROP SHADOW FOR TEXT
                        TextBlock myTextBlockGold = new TextBlock();
                        myTextBlockGold.Text = icountedCMs.ToString();
                        myTextBlockGold.FontSize = doubleTextHeight;
                        myTextBlockGold.FontWeight = (this.m_dZoomLevel < 2.0 ? FontWeights.Bold : FontWeights.Normal);
                        myTextBlockGold.FontFamily = new System.Windows.Media.FontFamily("Arial");
                        myTextBlockGold.Foreground = new SolidColorBrush(Colors.White);
                        myTextBlockGold.HorizontalAlignment = HorizontalAlignment.Left;
                        myTextBlockGold.VerticalAlignment = VerticalAlignment.Center;
                        myTextBlockGold.Effect = myBlurEffect;
                        // Numbers are centred across the ruler's width and start 2 pixels below
                        // their line.
                        Canvas.SetLeft(myTextBlockGold, this.Ruler01.Width / 2 - myTextBlockGold.FontSize / 2);
                        Canvas.SetTop(myTextBlockGold, ix + 2);
                        this.Ruler01.Children.Add(myTextBlockGold);

                        // NUMBER
                        TextBlock myTextBlock = new TextBlock();
                        myTextBlock.Text = icountedCMs.ToString();
                        myTextBlock.FontSize = doubleTextHeight;
                        myTextBlock.FontWeight = (this.m_dZoomLevel < 2.0 ? FontWeights.Bold : FontWeights.Normal);
                        myTextBlock.FontFamily = new System.Windows.Media.FontFamily("Arial");
                        myTextBlock.Foreground = new SolidColorBrush(Colors.Black);
                        myTextBlock.HorizontalAlignment = HorizontalAlignment.Left;
                        myTextBlock.VerticalAlignment = VerticalAlignment.Center;
                        Canvas.SetLeft(myTextBlock, this.Ruler01.Width / 2 - myTextBlockGold.FontSize / 2);
                        Canvas.SetTop(myTextBlock, ix + 2);
                        this.Ruler01.Children.Add(myTextBlock);
                    }

                    icountedCMs++;
                }

                ix += this.m_dPixelPerCM;
            }

            // Below zoom 4000, extra lines are drawn halfway between the centimetre lines,
            // starting at 59.055.
            if (this.m_dZoomLevel < 4000.0)
            {
                // Gray at both edges and transparent in the centre, so these half-centimetre lines
                // show mostly at the left and right edges; their stroke, a fortieth of the width,
                // is thinner than the thirtieth used for centimetre lines.
                LinearGradientBrush myGradientBrush2 = new LinearGradientBrush();

                myGradientBrush2.StartPoint = new Point(0, 0.5);
                myGradientBrush2.EndPoint = new Point(1, 0.5);

                GradientStop mstartStop = new GradientStop();
                mstartStop.Color = Colors.Gray;
                mstartStop.Offset = 0.0;
                GradientStop mMiddelStop = new GradientStop();
                mMiddelStop.Color = Colors.Gray;
                mMiddelStop.Offset = 0.1;
                GradientStop mMiddelStop2 = new GradientStop();
                mMiddelStop2.Color = Colors.Transparent;
                mMiddelStop2.Offset = 0.5;
                GradientStop mMiddelStop3 = new GradientStop();
                mMiddelStop3.Color = Colors.Gray;
                mMiddelStop3.Offset = 0.9;
                GradientStop mendStop = new GradientStop();
                mendStop.Color = Colors.Gray;
                mendStop.Offset = 1;

                myGradientBrush2.GradientStops.Add(mstartStop);
                myGradientBrush2.GradientStops.Add(mMiddelStop);
                myGradientBrush2.GradientStops.Add(mMiddelStop2);
                myGradientBrush2.GradientStops.Add(mMiddelStop3);
                myGradientBrush2.GradientStops.Add(mendStop);

                ix = this.m_dPixelPerCM / 2.0;

                while (ix < this.Ruler01.Height)
                {
                    Line line = new Line();
                    line.StrokeThickness = this.Ruler01.Width / 40;
                    line.Stroke = myGradientBrush2;
                    line.Y1 = line.Y2 = ix;
                    line.X1 = 0;
                    line.X2 = this.Ruler01.Width;
                    this.Ruler01.Children.Add(line);

                    ix += this.m_dPixelPerCM;
                }
            }

            // Below zoom 2500, millimetre ticks follow every 11.811 pixels, each a pair of short
            // gray strokes covering the outer tenth of the width on either side.
            if (this.m_dZoomLevel < 2500.0)
            {
                ix = this.m_dPixelPerMM;

                while (ix < this.Ruler01.Height)
                {
                    // In this orientation myLineTop runs from the left edge inward and
                    // myLineBottom from the right edge, both at the same height.
                    Line myLineTop = new Line();
                    myLineTop.StrokeThickness = this.Ruler01.Width / 50;
                    myLineTop.Stroke = new SolidColorBrush(Colors.Gray);
                    myLineTop.Y1 = myLineTop.Y2 = ix;
                    myLineTop.X1 = 0;
                    myLineTop.X2 = this.Ruler01.Width / 10;
                    this.Ruler01.Children.Add(myLineTop);

                    Line myLineBottom = new Line();
                    myLineBottom.StrokeThickness = this.Ruler01.Width / 50;
                    myLineBottom.Stroke = new SolidColorBrush(Colors.Gray);
                    myLineBottom.Y1 = myLineBottom.Y2 = ix;
                    myLineBottom.X1 = this.Ruler01.Width - this.Ruler01.Width / 10;
                    myLineBottom.X2 = this.Ruler01.Width;
                    this.Ruler01.Children.Add(myLineBottom);

                    ix += this.m_dPixelPerMM;
                }
            }
        }

        public void SetThumbSize(double dThumbSize, double dRulerSize, double dZoomLevel)
        {
            try
            {
                // Does nothing while the control is hidden or collapsed, leaving the zoom level
                // and sizes unchanged until a call made while visible.
                if (this.Visibility.Equals(System.Windows.Visibility.Visible))
                {
                    this.m_dZoomLevel = dZoomLevel;
                    // The width is set before drawing because text size, stroke widths and tick
                    // lengths are all derived from Ruler01.Width.
                    this.Ruler01.Width = dRulerSize;
                    this.PanelMoveRuler.Width = this.PanelMoveRuler.Height = dThumbSize;

                    DrawMarkings();
                }
            }
            catch (Exception exc)
            {
				// Errors from resizing or drawing are reported in a message box and not rethrown
				// to the caller.
				MessageBox.Show("Ausnahme bei SetThumbSize:\n" + exc.Message);
            }
        }

        private void PanelMoveRuler_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The grab point is measured relative to this control, so subtracting it from the
            // parent position yields the control's new left edge.
            this._imageOffset.X = e.GetPosition(this).X;
            this._imageOffset.Y = e.GetPosition(this).Y;

            this.m_bIsDragging = true;
            // Capture keeps move and button-up events arriving at the thumb even if the cursor
            // outruns it.
            this.PanelMoveRuler.CaptureMouse();
        }

        private void PanelMoveRuler_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.m_bIsDragging)
            {
                return;
            }

            // The control's parent must be a Canvas; any other parent makes this cast throw.
            Point parentMousePos = e.GetPosition((Canvas)this.Parent);

            // The value named top holds the new horizontal position: the mouse X in the parent
            // minus the grab offset.
            double top = parentMousePos.X - _imageOffset.X;

            // Positions outside 0 to page width minus ruler and thumb width are dropped rather
            // than clamped. With page width 800, ruler 48 and thumb 32, the left edge may range
            // from 0 to 720.
            if (top >= 0 &&
                top <= this.m_dCanvasPageWidth - (this.Ruler01.Width + this.PanelMoveRuler.Width))
            {
                this.SetValue(Canvas.LeftProperty, top);
            }
        }

        private void PanelMoveRuler_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the flag makes later move events return early, and releasing capture gives
            // the mouse back to other elements.
            this.m_bIsDragging = false;
            this.PanelMoveRuler.ReleaseMouseCapture();
        }
    }
}
