/*
 * Implements a draggable horizontal line on a canvas page whose length and thickness are given as
 * percentages of the page width and converted to pixels. SetInitialValues should run before
 * SetLength, SetThickness and SetThumbSize, because they scale by m_dCanvasPageWidth, which is
 * zero until assigned. Dragging the line body moves the control through Canvas.Left and Canvas.Top
 * within the min/max bounds, and dragging the right thumb moves the line's end point X2. Each
 * gesture saves position or length when it starts and raises MyEventDataChanged on release only if
 * that value changed. While the body is dragged, MyEventUpdateControls fires on every move, and
 * the delete button raises MyEventDeleteControl.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MyLineControl.xaml
    /// </summary>
    public partial class MyLineControl : UserControl
    {
		/// <summary>
		/// Pointer position inside this control at the moment of press; subtracted from the
		/// pointer's canvas position during a drag so the grabbed point stays under the cursor.
		/// </summary>
		private Point _imageOffset;

		/// <summary>
		/// Bounds for Canvas.Left and Canvas.Top during a body drag; nothing in this class assigns
		/// them.
		/// </summary>
		public double m_dMinPosX;
		public double m_dMaxPosX;
		public double m_dMinPosY;
		public double m_dMaxPosY;
        public int m_nZIndex;
        public int m_nYearCopied = 0;
        public int m_nMonthCopied = 0;
        /// <summary>
        /// Last read ActualWidth and ActualHeight of TransformerImage, refreshed after each call
        /// that can change its size.
        /// </summary>
        public double m_dContainerWidth;
        public double m_dContainerHeight;
       
		/// <summary>
		/// m_LengthRel and m_ThicknessRel hold the last percentages of page width passed to
		/// SetLength and SetThickness.
		/// </summary>
		public double m_LengthRel = 40f;
		public double m_ThicknessRel = 1f;
		public double m_PosXRel = 10f;
		public double m_PosYRel = 20f;

		/// <summary>
		/// Absolute canvas position in pixels, kept equal to Canvas.Left and Canvas.Top by the drag
		/// handler.
		/// </summary>
		public double m_PosX;
		public double m_PosY;

		public double m_Length;
		public double m_Thickness;
		public double m_dMinLength;
		public double m_ProjectionZ;
		/// <summary>
		/// Values saved when a gesture starts and compared on release to decide whether
		/// MyEventDataChanged fires.
		/// </summary>
		private double m_Length_Temp;
		private double m_PosX_Temp;
		private double m_PosY_Temp;

		//Color Linear
		public bool m_bColor_Linear;
		public bool m_bColor_Solid = true;
		public Color m_colorBackground1 = Colors.Red;
		public Color m_colorBackground2 = Colors.BlueViolet;
		
		//Veschiedenes
		public bool m_bHasFocus;
		public bool m_bHadFocus;
		public bool m_bMouseLeftButtonDown;
        public bool m_bIsDragging;
        public bool m_bIsDraggingXRight;
        public bool m_bIsDraggingYTop;
        public bool m_bIsDraggingYBottom;
        /// <summary>
        /// Cleared by the delete button, so the next mouse-down on the line only sets it again and
        /// does not start a drag.
        /// </summary>
        private bool m_bHandleMouseMoveEvents = true;

        public double m_dCanvasPageWidth;
        public double m_dCanvasPageHeight;

        public event EventHandler<MyEventArgs02> MyEventDeleteControl;
        public event EventHandler<MyEventArgs02> MyEventDataChanged;
        public event EventHandler<MyEventArgs02> MyEventUpdateControls;

        public class MyEventArgs02 : EventArgs
        {
            /// <summary>
            /// Standard-Constructor
            /// </summary>
            public MyEventArgs02() { }
        }

        public MyLineControl()
        {
            InitializeComponent();
        }

        public void SetInitialValues(double dCanvasPageWidth, double dCanvasPageHeight)
        {
            m_dCanvasPageWidth = dCanvasPageWidth;
            m_dCanvasPageHeight = dCanvasPageHeight;

			this.UpdateActivation();
        }

        public void UpdateActivation()
        {
			// Delete button, arrow and right thumb are collapsed rather than hidden when
			// unfocused, so they take no layout space and receive no clicks.
			this.ButtonDeleteControl.Visibility = this.RectArrowRight.Visibility = this.m_bHasFocus ? Visibility.Visible : Visibility.Collapsed;
			this.ThumbRight.Visibility = this.m_bHasFocus ? Visibility.Visible : Visibility.Collapsed;
			this.ThumbRight.Cursor = this.m_bHasFocus ? Cursors.ScrollWE : null;
		}

		public void SetThumbSize(double dValue)
		{
			try
			{
				// dValue is an absolute pixel size: columns 1 and 2 get the full value and column
				// 3 gets half of it.
				GridLength GridLength = new GridLength(dValue);
				GridLength GridLengthHalf = new GridLength(dValue / 2);

				this.GridHorizontalBar.ColumnDefinitions[1].Width = GridLength;
				this.GridHorizontalBar.ColumnDefinitions[2].Width = GridLength;

				this.GridHorizontalBar.ColumnDefinitions[3].Width = GridLengthHalf;

				// Bar height is 2% of the page width regardless of dValue; a page width of 800
				// gives 16 pixels.
				double dHeight = 2 * this.m_dCanvasPageWidth / 100f;
				this.GridHorizontalBar.Height = dHeight;

				this.m_dContainerWidth = this.TransformerImage.ActualWidth;
				this.m_dContainerHeight = this.TransformerImage.ActualHeight;
			}
			catch (Exception e)
			{
				MessageBox.Show("Ausnahme bei SetThumbSize:\n" + e.Message);
			}
		}

		public void SetLength(double dValue)
		{
			try
			{
				m_LengthRel = dValue;

				//Depends on Page Width!
				double dLength = this.m_dCanvasPageWidth * dValue / 100f;

				this.LoadedImage.X2 = this.LoadedImage.X1 + dLength;
				this.m_Length = dLength;

				// Forces a layout pass so that TransformerImage's ActualWidth and ActualHeight
				// already reflect the new length when read below.
				this.UpdateLayout();

				this.m_dContainerWidth = this.TransformerImage.ActualWidth;
				this.m_dContainerHeight = this.TransformerImage.ActualHeight;
			}
			catch (Exception e)
			{
				MessageBox.Show("Line SetLength " + e.Message);
			}
        }

        public void SetThickness(double dValue)
        {
			m_ThicknessRel = dValue;

			//Depends on Page Width!
			double dThickness = this.m_dCanvasPageWidth * dValue / 100f;

            this.LoadedImage.StrokeThickness = dThickness;
            m_Thickness = dThickness;

			// A stroke is centred on its geometry, so placing the line at half the thickness keeps
			// the top of the stroke at y = 0; with 8 pixels, Y1 = Y2 = 4.
			this.LoadedImage.Y1 = this.LoadedImage.Y2 = this.LoadedImage.StrokeThickness / 2;
		}

		public void SetProjectionZ(double dValue)
		{
			this.PlaneProjectionImage.Angle = dValue;

			// ActualWidth and ActualHeight are zero before the first layout pass, so the rotation
			// centre is moved to the middle only once the element has a size.
			if ((this.TransformerImage.ActualWidth > 0) && (this.TransformerImage.ActualHeight > 0))
			{
				PlaneProjectionImage.CenterX = this.TransformerImage.ActualWidth / 2f;
				PlaneProjectionImage.CenterY = this.TransformerImage.ActualHeight / 2f;

				this.UpdateLayout();

				this.m_dContainerWidth = this.TransformerImage.ActualWidth;
				this.m_dContainerHeight = this.TransformerImage.ActualHeight;
			}

			this.m_ProjectionZ = dValue;

			// Beyond ±45 degrees the thumb shows a north-south cursor; 60 or -50 gives ScrollNS,
			// 30 gives ScrollWE.
			if ((this.m_ProjectionZ > 45f) || (this.m_ProjectionZ < -45))
			{
				this.ThumbRight.Cursor = System.Windows.Input.Cursors.ScrollNS;
			}
			else
			{
				this.ThumbRight.Cursor = System.Windows.Input.Cursors.ScrollWE;
			}
		}

		public void SetBGColor(Color theColor)
        {
            if (this.LoadedImage != null)
            {
				// The solid and linear flags are kept mutually exclusive; m_colorBackground2 keeps
				// its previous value.
				this.m_bColor_Solid = true;
				this.m_bColor_Linear = false;

				this.LoadedImage.Stroke = new SolidColorBrush(theColor);
                this.m_colorBackground1 = theColor;
            }
        }

        public void SetBGColorLinearGradient(Color theColor1, Color theColor2)
        {
            if (this.LoadedImage != null)
            {
				this.m_bColor_Solid = false;
				this.m_bColor_Linear = true;

                // Angle 0.0 runs the gradient horizontally from theColor1 at the start of the line
                // to theColor2 at its end.
                LinearGradientBrush newBrush = new LinearGradientBrush(theColor1, theColor2, 0.0);

                this.LoadedImage.Stroke = newBrush;
                this.m_colorBackground1 = theColor1;
                this.m_colorBackground2 = theColor2;
            }
        }

        #region Maussteuerung

        private void LoadedImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The first press after a delete click only re-arms mouse handling and returns without
			// capturing the mouse.
			if (!this.m_bHandleMouseMoveEvents)
			{
				this.m_bHandleMouseMoveEvents = true;
				return;
			}

            _imageOffset.X = e.GetPosition(this).X;
			_imageOffset.Y = e.GetPosition(this).Y;

			m_bIsDragging = true;
			m_bMouseLeftButtonDown = true;

			// Capture keeps MouseMove and MouseLeftButtonUp arriving even when the pointer leaves
			// the line.
			this.LoadedImage.CaptureMouse();

			// Saved so the button-up handler can tell whether the drag actually moved the control.
			this.m_PosX_Temp = m_PosX;
			this.m_PosY_Temp = m_PosY;
		}

		private void LoadedImage_MouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				if (!m_bIsDragging) return;

				// The parent must be a Canvas; otherwise the cast throws and the catch below shows
				// a message box.
				var _currentLocation = e.GetPosition((Canvas)this.Parent);

				// Target left edge: a pointer at 230 in the canvas with a grab offset of 30 gives
				// 200.
				double dTest = _currentLocation.X - _imageOffset.X;
				// When clamped, Canvas.Left and m_PosX both move to the limit.
				if ((dTest >= (this.m_dMinPosX)) && (dTest <= (this.m_dMaxPosX)))
				{
					this.m_PosX = dTest;
					this.SetValue(Canvas.LeftProperty, m_PosX);
				}
				else if (dTest <= (this.m_dMinPosX))
				{
					this.m_PosX = m_dMinPosX;
					this.SetValue(Canvas.LeftProperty, m_dMinPosX);
				}
				else if ((dTest >= (this.m_dMaxPosX)) && (this.m_dMaxPosX > 0))
				{
					// The upper clamp applies only when m_dMaxPosX is positive; with a zero
					// maximum, an X past it leaves the position unchanged.
					this.m_PosX = m_dMaxPosX;
					this.SetValue(Canvas.LeftProperty, m_dMaxPosX);
				}

				// Vertical movement has no clamp: outside m_dMinPosY..m_dMaxPosY the top stays
				// where it was.
				dTest = _currentLocation.Y - _imageOffset.Y;
				if ((dTest >= (this.m_dMinPosY)) && (dTest <= (this.m_dMaxPosY)))
				{
					this.m_PosY = dTest;
					this.SetValue(Canvas.TopProperty, m_PosY);
				}

                //inform other objects
				if (MyEventUpdateControls != null)
				{
					// Raised on every move while dragging, even when the position was clamped and
					// did not change.
					MyEventUpdateControls(this, new MyEventArgs02());
				}
			}
			catch (Exception e2)
			{
				MessageBox.Show("LoadedImage_MouseMove " + e2.Message);
			}
		}

		private void LoadedImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			m_bIsDragging = false;
			m_bMouseLeftButtonDown = false;

            this.LoadedImage.ReleaseMouseCapture();

			//Inform other objects
			if ((this.m_PosX_Temp != this.m_PosX) || (this.m_PosY_Temp != this.m_PosY))
			{
				// A click without movement leaves the saved and current positions equal and raises
				// nothing.
				if (MyEventDataChanged != null)
				{
					MyEventDataChanged(this, new MyEventArgs02());
				}
			}
		}

        private void LoadedImage_MouseEnter(object sender, MouseEventArgs e)
        {
			// The delete button gets its own arrow cursor so the move cursor set on this control
			// does not appear over it.
			this.Cursor = this.LoadedImage.Cursor = Cursors.SizeAll;
			this.ButtonDeleteControl.Cursor = Cursors.Arrow;
		}

        private void LoadedImage_MouseLeave(object sender, MouseEventArgs e)
        {
			this.Cursor = this.LoadedImage.Cursor = Cursors.Arrow;
		}

		private void ButtonDeleteControl_Click(object sender, RoutedEventArgs e)
		{
			// Marked handled so the click does not route further up the element tree.
			e.Handled = true;

			// Ends any drag in progress and releases capture before MyEventDeleteControl is
			// raised.
			this.m_bIsDragging = false;
			this.m_bMouseLeftButtonDown = false;
			this.LoadedImage.ReleaseMouseCapture();

			this.m_bHandleMouseMoveEvents = false;

			if (MyEventDeleteControl != null)
			{
				MyEventDeleteControl(this, new MyEventArgs02());
			}
		}

		private void ThumbRight_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
		{
			// update control size.
			double dHorChange = e.HorizontalChange;
			// Despite the name, this is the new right-edge X on the canvas: PosX 100, length 300
			// and change +50 give 450, capped to 400 on a 400 wide page.
			double dNewWidth = this.m_PosX + m_Length + dHorChange;
			double dPageLeftBorder = 0;

			if ((dNewWidth) > this.m_dCanvasPageWidth + dPageLeftBorder)
			{
				dNewWidth = this.m_dCanvasPageWidth + dPageLeftBorder;
			}

			// Steps that would leave the line shorter than m_dMinLength are ignored; the cap above
			// only affects this test, while X2 below moves by the raw change.
			double dMinWidth = this.m_PosX + m_dMinLength;
			if (dNewWidth >= dMinWidth)
			{
				m_bIsDraggingXRight = true;

				double dRightEdge = this.m_PosX + this.TransformerImage.ActualWidth;
				double dBottomEdge = this.m_PosY + this.TransformerImage.ActualHeight;

				// Growth is applied only while TransformerImage's right edge is still inside the
				// page width; a negative change is gated on its bottom edge instead.
				if (e.HorizontalChange > 0)
				{
					if (dRightEdge < (this.m_dCanvasPageWidth + dPageLeftBorder))
					{
						this.LoadedImage.X2 = this.LoadedImage.X2 + dHorChange;
						this.m_Length = this.LoadedImage.X2 - this.LoadedImage.X1;
					}
				}
				else
				{
					if (dBottomEdge < (this.m_dCanvasPageHeight + dPageLeftBorder))
					{
						this.LoadedImage.X2 = this.LoadedImage.X2 + dHorChange;
						this.m_Length = this.LoadedImage.X2 - this.LoadedImage.X1;
					}
				}
			}

			// Refreshed on every delta, including steps that were ignored.
			this.m_dContainerWidth = this.TransformerImage.ActualWidth;
			this.m_dContainerHeight = this.TransformerImage.ActualHeight;
        }

        private void ThumbRight_DragStarted(object sender, DragStartedEventArgs e)
		{
			// The arrow is hidden during the drag and restored in DragCompleted.
			this.RectArrowRight.Opacity = 0.0f;

			//Save Properties until Drag is completed (for the EventHandler)
            this.m_Length_Temp = this.m_Length;
        }

        private void ThumbRight_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			//Inform other objects
			this.RectArrowRight.Opacity = 1.0f;
			// Only a changed length raises MyEventDataChanged; releasing the thumb without net
			// change raises nothing.
			if (this.m_Length_Temp != this.m_Length)
			{
				if (MyEventDataChanged != null)
				{
					MyEventDataChanged(this, new MyEventArgs02());
				}
			}
		}

		#endregion Maussteuerung
	}
}
