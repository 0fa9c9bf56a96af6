/*
 * Draws a horizontal centimetre scale into the Ruler01 canvas and lets the user drag the whole
 * control up and down over a page canvas by a thumb panel. SetInitialValues stores the page size
 * and sets the scale length to the page width. SetThumbSize then sets the ruler and thumb size and
 * the zoom level, and rebuilds every marking through DrawMarkings, so the width should be set
 * first for marks to span the page. The three PanelMoveRuler mouse handlers share the grab offset
 * and dragging flag: button down starts a captured drag, move repositions the control, and button
 * up ends it.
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
    /// Interaktionslogik für MyRuler.xaml
    /// </summary>
    public partial class MyRuler : UserControl
    {
        /// <summary>
        /// Page size from SetInitialValues; the height limits how far down the ruler can be
        /// dragged.
        /// </summary>
        public double m_dCanvasPageWidth = 0;
        public double m_dCanvasPageHeight = 0;

        /// <summary>
        /// Spacing in pixels between centimetre marks, with one tenth of it between millimetre
        /// ticks; SetInitialValues resets both to these values.
        /// </summary>
        private double m_dPixelPerCM = 118.11;
        private double m_dPixelPerMM = 11.811;

        /// <summary>
        /// Mouse position inside this control when the drag began, subtracted later so the grabbed
        /// point stays under the cursor instead of the control jumping.
        /// </summary>
        private Point _imageOffset;
        private bool m_bIsDragging = false;
        /// <summary>
        /// Stored by SetThumbSize and read by DrawMarkings to pick the text size and weight and
        /// which sets of marks to draw.
        /// </summary>
        private double m_dZoomLevel = 0;

        public MyRuler()
        {
            InitializeComponent();
        }

        public void SetInitialValues(double dCanvasPageWidth, double dCanvasPageHeight)
        {
            this.m_dCanvasPageWidth = dCanvasPageWidth;
            this.m_dCanvasPageHeight = dCanvasPageHeight;
            // The scale length equals the page width, and every loop in DrawMarkings stops at this
            // width. Nothing is redrawn here, so SetThumbSize must follow for the marks to match.
            this.Ruler01.Width = dCanvasPageWidth;

            this.m_dPixelPerCM = 118.11;
            this.m_dPixelPerMM = 11.811;
        }

        public void SetThumbSize(double dThumbSize, double dRulerSize, double dZoomLevel)
        {
            try
            {
                // While the control is not Visible nothing is stored or drawn, so the zoom level
                // and sizes keep their previous values until a call made while visible.
                if (this.Visibility.Equals(System.Windows.Visibility.Visible))
                {
                    this.m_dZoomLevel = dZoomLevel;
                    // The ruler height must be set before DrawMarkings, which derives text size,
                    // stroke widths and tick lengths from it.
                    this.Ruler01.Height = dRulerSize;
                    this.PanelMoveRuler.Width = this.PanelMoveRuler.Height = dThumbSize;

                    DrawMarkings();
                }
            }
            catch (Exception exc)
            {
				// Any exception from resizing or drawing is shown to the user in a message box
				// instead of reaching the caller.
				MessageBox.Show("Ausnahme bei SetThumbSize:\n" + exc.Message);
            }
        }

        private void DrawMarkings()
        {
            // Each call rebuilds the scale from scratch, so repeated calls do not stack marks.
            this.Ruler01.Children.Clear();

            // Vertical gradient that is gray at the top and bottom edges and gold from 40% to 60%
            // of the height, used for the full-height centimetre lines.
            LinearGradientBrush myGradientBrush = new LinearGradientBrush();

            myGradientBrush.StartPoint = new Point(0.5, 0);
            myGradientBrush.EndPoint = new Point(0.5, 1);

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

            // Text size depends on zoom: below 2.0 it is a quarter of the ruler height, otherwise
            // a sixth. For a 60 pixel ruler that gives 15 or 10, and a blur radius of 3 or 2.
            double doubleTextHeight = (this.m_dZoomLevel < 2.0 ? this.Ruler01.Height / 4.0 : this.Ruler01.Height / 6.0);

            BlurEffect myBlurEffect = new BlurEffect();
            myBlurEffect.Radius = doubleTextHeight / 5.0;
            myBlurEffect.KernelType = KernelType.Box;

            // Gray unit label at the left end, vertically centred, ahead of the first centimetre
            // line at 118.11.
            TextBlock tbCM = new TextBlock();
            tbCM.Text = "cm";
            tbCM.FontSize = doubleTextHeight;
            tbCM.FontWeight = FontWeights.Normal;
            tbCM.FontFamily = new System.Windows.Media.FontFamily("Arial");
            tbCM.Foreground = new SolidColorBrush(Colors.Gray);
            tbCM.HorizontalAlignment = HorizontalAlignment.Left;
            tbCM.VerticalAlignment = VerticalAlignment.Center;
            Canvas.SetTop(tbCM, this.Ruler01.Height / 2 - tbCM.FontSize / 2);
            Canvas.SetLeft(tbCM, 2);
            this.Ruler01.Children.Add(tbCM);

            // Walks the centimetre positions starting at one centimetre. With a width of 500 the
            // lines fall at 118.11, 236.22, 354.33 and 472.44; the last gets no number because
            // 472.44 + 118.11 passes 500, leaving labels 1 to 3.
            while (ix < this.Ruler01.Width)
            {
                bool blnIsPair = false;
                // Below zoom 8000 every centimetre gets a line; at 8000 or more only even counts
                // do, so 2, 4, 6 and so on appear.
                if(this.m_dZoomLevel < 8000.0)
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
                    line.StrokeThickness = this.Ruler01.Height / 30;
                    line.Stroke = myGradientBrush;
                    line.X1 = line.X2 = ix;
                    line.Y1 = 0;
                    line.Y2 = this.Ruler01.Height;
                    this.Ruler01.Children.Add(line);
                }

                // A number is placed only when another whole centimetre fits to the right, so the
                // last mark near the end stays unlabelled. The counter still advances on odd
                // centimetres skipped at high zoom, so each label equals its distance in
                // centimetres.
                if (ix + this.m_dPixelPerCM < this.Ruler01.Width)
                {

					// Each number is drawn twice at the same spot: a blurred white copy first,
					// then a sharp black copy, so the black digits sit over a soft light halo
					// because later children draw on top.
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
						Canvas.SetTop(myTextBlockGold, this.Ruler01.Height / 2 - myTextBlockGold.FontSize / 2);
						Canvas.SetLeft(myTextBlockGold, ix + 2);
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
						Canvas.SetTop(myTextBlock, this.Ruler01.Height / 2 - myTextBlock.FontSize / 2);
						Canvas.SetLeft(myTextBlock, ix + 2);
						this.Ruler01.Children.Add(myTextBlock);
					}

                    icountedCMs++;
                }

                ix += this.m_dPixelPerCM;
            }

            // Half-centimetre lines appear only below zoom 4000, starting half a centimetre in so
            // they fall midway between the main lines.
            if (this.m_dZoomLevel < 4000.0)
            {
                // Gray at both ends fading to transparent in the middle, so the half-centimetre
                // lines show mainly near the top and bottom edges.
                LinearGradientBrush myGradientBrush2 = new LinearGradientBrush();

                myGradientBrush2.StartPoint = new Point(0.5, 0);
                myGradientBrush2.EndPoint = new Point(0.5, 1);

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

				while (ix < this.Ruler01.Width)
				{
					Line line = new Line();
					line.StrokeThickness = this.Ruler01.Height / 40;
					line.Stroke = myGradientBrush2;
					line.X1 = line.X2 = ix;
					line.Y1 = 0;
					line.Y2 = this.Ruler01.Height;
					this.Ruler01.Children.Add(line);

					ix += this.m_dPixelPerCM;
				}
            }

            // Millimetre ticks appear only below zoom 2500: short gray strokes covering the top
            // and bottom tenth of the ruler height every 11.811 pixels, with no skipping at
            // centimetre positions.
            if (this.m_dZoomLevel < 2500.0)
            {
                ix = this.m_dPixelPerMM;

                while (ix < this.Ruler01.Width)
                {
                    Line myLineTop = new Line();
                    myLineTop.StrokeThickness = this.Ruler01.Height / 50;
                    myLineTop.Stroke = new SolidColorBrush(Colors.Gray);
                    myLineTop.X1 = myLineTop.X2 = ix;
                    myLineTop.Y1 = 0;
                    myLineTop.Y2 = this.Ruler01.Height / 10;
                    this.Ruler01.Children.Add(myLineTop);

                    Line myLineBottom = new Line();
                    myLineBottom.StrokeThickness = this.Ruler01.Height / 50;
                    myLineBottom.Stroke = new SolidColorBrush(Colors.Gray);
                    myLineBottom.X1 = myLineBottom.X2 = ix;
                    myLineBottom.Y1 = this.Ruler01.Height - this.Ruler01.Height / 10;
                    myLineBottom.Y2 = this.Ruler01.Height;
                    this.Ruler01.Children.Add(myLineBottom);

                    ix += this.m_dPixelPerMM;
                }
            }
        }

        private void PanelMoveRuler_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The grab point is measured relative to this control, not the thumb, so subtracting
            // it from the parent position gives the control's new top edge.
            this._imageOffset.X = e.GetPosition(this).X;
            this._imageOffset.Y = e.GetPosition(this).Y;

            this.m_bIsDragging = true;
            // Capturing the mouse keeps move and button-up events coming to the thumb even when
            // the cursor leaves it during a fast drag.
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

            double top = parentMousePos.Y - _imageOffset.Y;

            // Positions outside 0 to page height minus ruler and thumb height are ignored rather
            // than clamped, so the ruler stays at its last valid spot. With page height 1000,
            // ruler 60 and thumb 40, top may range from 0 to 900.
            if (top >= 0 &&
                top <= this.m_dCanvasPageHeight - (this.Ruler01.Height + this.PanelMoveRuler.Height))
            {
                this.SetValue(Canvas.TopProperty, top); 
            }
        }

        private void PanelMoveRuler_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the flag makes later move events return early, and releasing capture lets
            // other elements receive the mouse again.
            this.m_bIsDragging = false;
            this.PanelMoveRuler.ReleaseMouseCapture();
        }
    }
}
