/*
 * A user control for one text element on a canvas page: it shows editable text and lets code set
 * its font, solid or gradient color, background, border, shadow, a projection angle and a mirrored
 * reflection, while thumbs let the user move it and widen it. Every style choice is kept in public
 * fields so the host can read it back, and most setters end by calling DrawReflection, which
 * reapplies the projection and re-renders the reflection. Lengths given to setters are in
 * thousandths of m_dCanvasPageWidth, so SetInitialValues must be called first; with a page width
 * of 0 they all become 0. The host learns of deletion, clicks, size changes and data changes
 * through four events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.Toolkit;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MyTextControl.xaml
    /// </summary>
    public partial class MyTextControl : UserControl
    {
        /// <summary>
        /// Carries a font size, a color and a font family name together.
        /// </summary>
        public class MyEventArgs : EventArgs
        {
            public double dSize;
            public Color theColor;
            public string strFontFamily;
            public MyEventArgs(double dSize, Color theColor, string strFontFamily)
            {
                this.dSize = dSize;
                this.theColor = theColor;
                this.strFontFamily = strFontFamily;
            }
        }
        /// <summary>
        /// Carries no data; the events below only signal that something happened, and handlers read
        /// the control's fields.
        /// </summary>
        public class MyEventArgs02 : EventArgs
        {
            public MyEventArgs02()
            {
            }
        }

        public event EventHandler<MyEventArgs02> MyEventDeleteControl;
        public event EventHandler<MyEventArgs02> MyEventMouseLeftButtonDown;
        public event EventHandler<MyEventArgs02> MyEventSizeChanged;
        public event EventHandler<MyEventArgs02> MyEventDataChanged;
        public int m_nArrayNr = 0;
        public bool m_bIsDragging = false;
        public bool m_bIsDraggingX = false;
        /// <summary>
        /// Drag bounds for the top-left position. A vertical maximum of 0 blocks every downward
        /// drag, because ThumbTopBar_DragDelta also requires it to be above 0; the large negative
        /// minima allow almost any move to the left or upward.
        /// </summary>
        public double m_dMaxPosX = 0;
        public double m_dMaxPosY = 0;
        public double m_dMinPosX = -9999999;
        public double m_dMinPosY = -9999999;
        public bool m_bFixedWidth = false;
        /// <summary>
        /// Fixed width as a percentage of the page width, used only while m_bFixedWidth is set.
        /// </summary>
        public double m_WidthRel = 0;
        public bool m_bCenterX = false;
        public String m_strFont_Family = "Arial";
        public Color m_Font_Color = Colors.Blue;
        public Color m_Font_Color2 = Colors.Green;
        public bool m_bFont_Color_Solid = true;// Farbe ist einfarbig
        public bool m_bFont_Color_Linear = false;
        /// <summary>
        /// Gradient endpoints in percent of the text bounds; they are divided by 100 for the brush,
        /// so the defaults run from (0.5, 0) to (0.5, 1), a vertical gradient.
        /// </summary>
        public double m_FontLinearGradientStartX = 50;
        public double m_FontLinearGradientStartY = 0;
        public double m_FontLinearGradientEndX = 50;
        public double m_FontLinearGradientEndY = 100;
        public double m_dFontSizeRel = 50;
        /// <summary>
        /// Measured size of the text column, kept current by OnTextBox_SizeChanged and the right
        /// thumb; m_dRTB_WidthMin is the smallest width that thumb allows.
        /// </summary>
        public double m_dRTB_WidthMin;
        public double m_dRTB_Width;
        public double m_dRTB_Height;
        public double m_dCanvasPageWidth;
        public double m_dThumbSize;
        public double m_dTextBox_ActualWidth = 0;
        public bool m_bIsFreeDaysTextField = false;
        public int m_nZIndex = 1;
        public int m_nYearCopied = 0;
        public int m_nMonthCopied = 0;
        /// <summary>
        /// Position when the top-bar drag started, compared at drag end to decide whether to report
        /// a change.
        /// </summary>
        private double m_PosX_Temp = 0;
        private double m_PosY_Temp = 0;

        public bool m_bFont_Bold = false;
        public bool m_bFont_Italic = false;
        public bool m_bFont_Underline = false;
        public TextAlignment m_Font_TextAlignment = TextAlignment.Center;
        // background
        public double m_PosXRel = 0;
        public double m_PosYRel = 0;
        public double m_PosX = 0;
        public double m_PosY = 0;
        public double m_ProjectionZ = 0;
        public Color m_colorBackground = Colors.LightGray;
        public Color m_colorBorder = Colors.Magenta;
        public bool m_bcolorBackground = false;
        public bool m_bcolorBorder = false;
        /// <summary>
        /// Border thickness and corner radius in thousandths of the page width, converted in
        /// SetBorderThickness and SetBorderStrokeRadius.
        /// </summary>
        public double m_dBorderThickness = 10;
        public double m_dStrokeRadius = 10;
        // shadow
        public bool m_bShowShadow = false;
        public double m_dShadowDepth = 10;
        public double m_dBlurRadius = 10;
        public double m_dShadowDirection = 45;
        public Color m_ShadowColor = Colors.Gray;
        // mirror
        public bool m_bShowMirror = false;
        /// <summary>
        /// Mirror height is a percentage of the rendered border height; strength and both gradient
        /// stops are also percentages.
        /// </summary>
        public double m_dMirrorHeight = 100;
        public double m_dMirrorAngle = 0;
        public double m_dMirrorStrength = 50;
        public double m_dMirrorDistance = 0;
        public double m_dMirrorPosX = 0;
        public double m_dMirrorGradientStop01 = 50;
        public double m_dMirrorGradientStop02 = 100;
        public bool m_bHasFocus = false;
        public MyTextControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Stores the page width that every relative length and the drag limits are scaled against.
        /// </summary>
        public void SetInitialValues(double dCanvasPageWidth)
        {
            m_dCanvasPageWidth = dCanvasPageWidth;
        }
        /// <summary>
        /// Shows the top bar and a gray frame only while m_bHasFocus is set, and gives column 2 of
        /// the top bar the thumb size only for fixed-width text. Without focus the thumbs lose
        /// their move and resize cursors.
        /// </summary>
        public void UpdateActivation()
        {
            GridTopBar.Opacity = m_bHasFocus ? 1 : 0;
            BorderActive.BorderBrush = m_bHasFocus ? new SolidColorBrush(Colors.Gray) : new SolidColorBrush(Colors.Transparent);
            GridTopBar.ColumnDefinitions[2].Width = m_bFixedWidth ? new GridLength(m_dThumbSize) : new GridLength(0);
            ThumbTopBar.Cursor = m_bHasFocus ? Cursors.SizeAll : null;
            ThumbRight.Cursor = m_bHasFocus ? Cursors.SizeWE : null;
        }
        /// <summary>
        /// One value sizes the left text column, both top-bar rows and columns 0 and 2, and the
        /// active frame at a fourteenth of it (14 gives 1). The position is set again because
        /// Canvas.Left depends on the thumb size.
        /// </summary>
        public void SetThumbSize(double dValue)
        {
            try
            {
                m_dThumbSize = dValue;
                GridLength theGridLength = new GridLength(dValue);
                TextBox_Grid.ColumnDefinitions[0].Width = theGridLength;
                GridTopBar.RowDefinitions[0].Height = theGridLength;
                GridTopBar.RowDefinitions[1].Height = theGridLength;
                GridTopBar.ColumnDefinitions[0].Width = theGridLength;
                GridTopBar.ColumnDefinitions[2].Width = theGridLength;
                BorderActive.BorderThickness = new Thickness(dValue / 14);
                SetPosX(m_PosX);
                SetPosY(m_PosY);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Ausnahme bei SetThumbSize:\n" + ex.Message);
            }
        }
        /// <summary>
        /// A font size of 0 or less leaves the current size in place, so callers can change only
        /// the text.
        /// </summary>
        public void SetText(String strText, double dFontSize = 0)
        {
            try
            {
                TheTextBox.Text = strText;
                if (dFontSize > 0)
                {
                    TheTextBox.FontSize = dFontSize;
                }
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei SetText:\n" + ex.Message);
            }
        }
        public String GetText()
        {
            return TheTextBox.Text;
        }
        /// <summary>
        /// dSize is applied as the actual font size; dFontSizeRel is only stored. Pass false for
        /// bDrawReflection when several settings change in a row, to avoid re-rendering the
        /// reflection each time.
        /// </summary>
        public void SetSize(double dSize, double dFontSizeRel, bool bDrawReflection = true)
        {
            try
            {
                TheTextBox.FontSize = dSize;
                m_dFontSizeRel = dFontSizeRel;
                SetTextBoxSize(bDrawReflection);
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei SetSize:\n" + ex.Message);
            }
        }
        /// <summary>
        /// Font family, weight and style change the text width, so these setters go through
        /// SetTextBoxSize; underline and alignment do not, and only redraw the reflection.
        /// </summary>
        public void SetFont(String strFont, bool bDrawReflection = true)
        {
            try
            {
                m_strFont_Family = strFont;
                TheTextBox.FontFamily = new FontFamily(strFont);
                SetTextBoxSize(bDrawReflection);
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei SetFont:\n" + ex.Message);
            }
        }
        public void SetBold(bool bBold, bool bDrawReflection = true)
        {
            try
            {
                m_bFont_Bold = bBold;
                TheTextBox.FontWeight = bBold ? FontWeights.Bold : FontWeights.Normal;
                SetTextBoxSize(bDrawReflection);
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei SetBold:\n" + ex.Message);
            }
        }
        public void SetItalic(bool bItalic, bool bDrawReflection = true)
        {
            try
            {
                m_bFont_Italic = bItalic;
                TheTextBox.FontStyle = bItalic ? FontStyles.Italic : FontStyles.Normal;
                SetTextBoxSize(bDrawReflection);
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei SetItalic:\n" + ex.Message);
            }
        }
        public void SetUnderline(bool bUnderline, bool bDrawReflection = true)
        {
            try
            {
                m_bFont_Underline = bUnderline;
                TheTextBox.TextDecorations = bUnderline ? TextDecorations.Underline : null;
                if (bDrawReflection)
                {
                    DrawReflection();
                }
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei SetUnderline:\n" + ex.Message);
            }
        }
        public void SetTextAlignment(TextAlignment theValue, bool bDrawReflection = true)
        {
            try
            {
                m_Font_TextAlignment = theValue;
                TheTextBox.TextAlignment = theValue;
                if (bDrawReflection)
                {
                    DrawReflection();
                }
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei SetTextAlignment:\n" + ex.Message);
            }
        }
        /// <summary>
        /// Switches the style flags to solid so the saved state matches the brush. UpdateLayout
        /// runs before DrawReflection so the snapshot shows the new color.
        /// </summary>
        public void SetColor(Color theColor)
        {
            try
            {
                m_bFont_Color_Solid = true;
                m_bFont_Color_Linear = false;
                m_Font_Color = theColor;
                TheTextBox.Foreground = new SolidColorBrush(theColor);
                TheTextBox.UpdateLayout();
                DrawReflection();
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei SetColor:\n" + ex.Message);
            }
        }
        /// <summary>
        /// Coordinates arrive in percent and become relative brush coordinates; e.g. a start of (0,
        /// 50) and an end of (100, 50) give (0, 0.5) to (1, 0.5), a left-to-right gradient. Color 1
        /// sits at offset 0 and color 2 at offset 1.
        /// </summary>
        public void SetColorLinearGradient(Color theColor1, Color theColor2, double LinearGradientStartX, double LinearGradientStartY, double LinearGradientEndX, double LinearGradientEndY)
        {
            try
            {
                m_bFont_Color_Solid = false;
                m_bFont_Color_Linear = true;
                m_Font_Color = theColor1;
                m_Font_Color2 = theColor2;

                m_FontLinearGradientStartX = LinearGradientStartX;
                m_FontLinearGradientStartY = LinearGradientStartY;
                m_FontLinearGradientEndX = LinearGradientEndX;
                m_FontLinearGradientEndY = LinearGradientEndY;

                LinearGradientBrush theLinearGradientBrush = new LinearGradientBrush();
                theLinearGradientBrush.StartPoint = new Point(m_FontLinearGradientStartX / 100, m_FontLinearGradientStartY / 100);
                theLinearGradientBrush.EndPoint = new Point(m_FontLinearGradientEndX / 100, m_FontLinearGradientEndY / 100);
                GradientStop theGradientStop1 = new GradientStop();
                theGradientStop1.Color = theColor1;
                theGradientStop1.Offset = 0;
                theLinearGradientBrush.GradientStops.Add(theGradientStop1);
                GradientStop theGradientStop2 = new GradientStop();
                theGradientStop2.Color = theColor2;
                theGradientStop2.Offset = 1;
                theLinearGradientBrush.GradientStops.Add(theGradientStop2);
                TheTextBox.Foreground = theLinearGradientBrush;
                TheTextBox.UpdateLayout();
                DrawReflection();
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei SetColor:\n" + ex.Message);
            }
        }
        /// <summary>
        /// The color shows only when m_bcolorBackground is set; otherwise the background is
        /// transparent. A transparent color is applied but not stored, so m_colorBackground keeps
        /// the last visible color.
        /// </summary>
        public void SetBGColor(Color theColor)
        {
            if (BorderRoot != null)
            {
                if (m_bcolorBackground)
                {
                    BorderRoot.Background = new SolidColorBrush(theColor);
                    if (!theColor.Equals(Colors.Transparent))
                    {
                        m_colorBackground = theColor;
                    }
                }
                else
                {
                    BorderRoot.Background = new SolidColorBrush(Colors.Transparent);
                }
                DrawReflection();
            }
        }
        public void SetBorderColor(Color theColor)
        {
            if (BorderRoot != null)
            {
                BorderRoot.BorderBrush = new SolidColorBrush(theColor);
                m_colorBorder = theColor;
                DrawReflection();
            }
        }
        /// <summary>
        /// The stored thickness changes only while the border is enabled; a disabled border shows 0
        /// but keeps the saved value. With a page width of 800 and a value of 10 the thickness is
        /// 800 / 1000 * 10 = 8.
        /// </summary>
        public void SetBorderThickness(double dValue)
        {
            if (BorderRoot != null)
            {
                if (m_bcolorBorder)
                {
                    m_dBorderThickness = dValue;
                    double dThickness = m_dCanvasPageWidth / 1000 * dValue;
                    BorderRoot.BorderThickness = new Thickness(dThickness);
                }
                else
                {
                    BorderRoot.BorderThickness = new Thickness(0);
                }
                DrawReflection();
            }
        }
        /// <summary>
        /// The corner radius applies if either border or background is enabled, since either one
        /// makes the rounded outline visible.
        /// </summary>
        public void SetBorderStrokeRadius(double dValue)
        {
            if (BorderRoot != null)
            {
                if (m_bcolorBorder || m_bcolorBackground)
                {
                    m_dStrokeRadius = dValue;
                    double dRadius = m_dCanvasPageWidth / 1000 * dValue;
                    BorderRoot.CornerRadius = new CornerRadius(dRadius);
                }
                else
                {
                    BorderRoot.CornerRadius = new CornerRadius(0);
                }
                DrawReflection();
            }
        }
        /// <summary>
        /// Shadow opacity comes from the alpha of the shadow color, e.g. alpha 128 gives about 0.5,
        /// so a hidden shadow keeps its color for later.
        /// </summary>
        public void ShowShadow(bool bValue)
        {
            TheTextBox.ShadowEffectText.Opacity = bValue ? Convert.ToDouble(m_ShadowColor.A) / 255 : 0;
            m_bShowShadow = bValue;
            DrawReflection();
        }
        public void SetShadowDepth(double dValue)
        {
            m_dShadowDepth = dValue;
            double dValue2 = m_dCanvasPageWidth / 1000 * dValue;
            TheTextBox.ShadowEffectText.ShadowDepth = dValue2;
            DrawReflection();
        }
        public void SetShadowBlurRadius(double dValue)
        {
            m_dBlurRadius = dValue;
            double dValue2 = m_dCanvasPageWidth / 1000 * dValue;
            TheTextBox.ShadowEffectText.BlurRadius = dValue2;
            DrawReflection();
        }
        /// <summary>
        /// WPF measures the shadow direction counterclockwise from the right, so the value is
        /// mirrored; an input of 45 becomes 315.
        /// </summary>
        public void SetShadowDirection(double dValue)
        {
            TheTextBox.ShadowEffectText.Direction = 360 - dValue;
            m_dShadowDirection = dValue;
            DrawReflection();
        }
        public void SetShadowColor(Color theColor)
        {
            TheTextBox.ShadowEffectText.Color = theColor;
            TheTextBox.ShadowEffectText.Opacity = m_bShowShadow ? Convert.ToDouble(theColor.A) / 255 : 0;
            m_ShadowColor = theColor;
            DrawReflection();
        }
        /// <summary>
        /// Sets the rotation angle, and once the text has been measured it centres the rotation on
        /// the text column and refreshes the stored size. Before the first layout the angle alone
        /// is applied.
        /// </summary>
        public void SetProjectionZ(double dValue)
        {
            m_ProjectionZ = dValue;
            PlaneProjection.Angle = dValue;
            if (TextBox_Column02.ActualWidth > 0 && TextBox_Grid.ActualHeight > 0)
            {
                PlaneProjection.CenterX = TextBox_Column02.ActualWidth / 2;
                PlaneProjection.CenterY = TextBox_Grid.ActualHeight / 2;
                OnTextBox_SizeChanged();
            }
        }
        public void ShowMirror(bool bValue)
        {
            LoadedTextReflection.Visibility = bValue ? Visibility.Visible : Visibility.Collapsed;
            m_bShowMirror = bValue;
            DrawReflection();
        }
        /// <summary>
        /// Reapplies the projection even when the mirror is hidden, then renders BorderRoot into a
        /// 96 dpi bitmap at its rounded pixel size and uses it as the fill of the reflection shape.
        /// Layout is forced first so the snapshot matches the current state, and sizes under 1
        /// pixel return early because a bitmap needs a positive size.
        /// </summary>
        public void DrawReflection()
        {
            SetProjectionZ(m_ProjectionZ);

            if (!m_bShowMirror)
            {
                return;
            }
            BorderRoot.UpdateLayout();
            if (BorderRoot.ActualWidth < 1 || BorderRoot.ActualHeight < 1)
            {
                return;
            }
            SetMirrorHeight(m_dMirrorHeight);
            RenderTargetBitmap theRenderTargetBitmap = new RenderTargetBitmap(Convert.ToInt32(BorderRoot.ActualWidth), Convert.ToInt32(BorderRoot.ActualHeight), 96, 96, PixelFormats.Default);
            theRenderTargetBitmap.Render(BorderRoot);
            ImageBrush refImageBrush = new ImageBrush();
            refImageBrush.ImageSource = theRenderTargetBitmap;
            LoadedTextReflection.Fill = refImageBrush;
            LoadedTextReflection.UpdateLayout();
            theRenderTargetBitmap = null;
        }

        public void SetMirrorAngle(double dValue)
        {
            SkewMirror.AngleX = m_dMirrorAngle = dValue;
        }
        /// <summary>
        /// The reflection height is a percentage of the border height: 100 copies it fully, 50
        /// gives half. Before the first layout only the value is stored.
        /// </summary>
        public void SetMirrorHeight(double dValue)
        {
            m_dMirrorHeight = dValue;
            if (BorderRoot.ActualHeight > 0)
            {
                LoadedTextReflection.Height = BorderRoot.ActualHeight * dValue / 100;
            }
        }
        /// <summary>
        /// Offsets the reflection in thousandths of the page width; with a page width of 1000, 1
        /// unit is 1 pixel.
        /// </summary>
        public void SetMirrorDistance(double dValue)
        {
            m_dMirrorDistance = dValue;
            double dValue2 = (m_dCanvasPageWidth / 1000) * dValue;
            MoveTextMirror.Y = dValue2;
        }
        public void SetMirrorPosX(double dValue)
        {
            m_dMirrorPosX = dValue;
            double dValue2 = (m_dCanvasPageWidth / 1000) * dValue;
            MoveTextMirror.X = dValue2;
        }
        /// <summary>
        /// Only the alpha of the first two gradient stops changes, using integer math: 50 gives 255
        /// * 50 / 100 = 127. Values above 100 give more than 255, which Convert.ToByte rejects with
        /// an exception.
        /// </summary>
        public void SetMirrorStrength(double dValue)
        {
            m_dMirrorStrength = dValue;
            Color theColor = ImageMirrorGradientStop01.Color;
            theColor.A = Convert.ToByte(255 * Convert.ToInt32(dValue) / 100);
            ImageMirrorGradientStop01.Color = ImageMirrorGradientStop02.Color = theColor;
        }
        /// <summary>
        /// Offsets count down from the bottom of the gradient: 50 gives 0.5 and 100 gives 0.
        /// </summary>
        public void SetMirrorGradientStop01(double dValue)
        {
            m_dMirrorGradientStop01 = dValue;
            ImageMirrorGradientStop02.Offset = 1 - dValue / 100;
        }
        public void SetMirrorGradientStop02(double dValue)
        {
            m_dMirrorGradientStop02 = dValue;
            ImageMirrorGradientStop03.Offset = 1 - dValue / 100;
        }
        /// <summary>
        /// Keeps the skew centre at minus half the reflection height, e.g. -40 for a height of 80,
        /// whenever that height changes.
        /// </summary>
        private void LoadedTextReflection_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!m_bShowMirror)
            {
                return;
            }
            if (SkewMirror == null)
            {
                return;
            }
            SkewMirror.CenterY = -LoadedTextReflection.ActualHeight / 2;
        }
        /// <summary>
        /// Canvas.Left lies one thumb size to the left of m_PosX, and DragStarted adds the thumb
        /// size back, so both methods must keep that offset.
        /// </summary>
        public void SetPosX(double dValue)
        {
            m_PosX = dValue;
            SetValue(Canvas.LeftProperty, m_PosX - m_dThumbSize);
        }
        public void SetPosY(double dValue)
        {
            m_PosY = dValue;
            SetValue(Canvas.TopProperty, m_PosY);
        }
        public void SetWidth(double dValue)
        {
            if (m_bFixedWidth)
            {
                if (!dValue.Equals(0))
                {
                    m_WidthRel = dValue;
                }
                TheTextBox.Width = m_dCanvasPageWidth * m_WidthRel / 100;
            }
            else
            {
                SetTextBoxSize();
            }
        }
        /// <summary>
        /// Reads the position back from the canvas, undoing the thumb offset from SetPosX, and
        /// keeps a copy so DragCompleted can tell whether anything moved.
        /// </summary>
        private void ThumbTopBar_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            m_bIsDragging = true;
            m_PosX = Convert.ToDouble(GetValue(Canvas.LeftProperty)) + m_dThumbSize;
            m_PosY = Convert.ToDouble(GetValue(Canvas.TopProperty));
            m_PosX_Temp = m_PosX;
            m_PosY_Temp = m_PosY;
        }
        /// <summary>
        /// Each axis moves only while the new value stays within its bound for the direction moved.
        /// Centred text never moves horizontally, and downward moves also need a positive vertical
        /// maximum. A change outside the bounds is dropped, not clamped.
        /// </summary>
        private void ThumbTopBar_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // X-Achse
            double dX = m_PosX + e.HorizontalChange;
            if (e.HorizontalChange < 0)
            {
                if (dX >= m_dMinPosX && !m_bCenterX)
                {
                    SetPosX(dX);
                }
            }
            else
            {
                if (dX <= m_dMaxPosX && !m_bCenterX)
                {
                    SetPosX(dX);
                }
            }
            // Y-Achse
            double dY = m_PosY + e.VerticalChange;
            if (e.VerticalChange < 0)
            {
                if (dY >= m_dMinPosY)
                {
                    SetPosY(dY);
                }
            }
            else
            {
                if (dY <= m_dMaxPosY && m_dMaxPosY > 0)
                {
                    SetPosY(dY);
                }
            }
        }
        /// <summary>
        /// Reports a data change only if the drag ended away from its start point, so a click on
        /// the bar raises nothing.
        /// </summary>
        private void ThumbTopBar_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            m_bIsDragging = false;
            if (m_PosX_Temp != m_PosX || m_PosY_Temp != m_PosY)
            {
                if (MyEventDataChanged != null)
                {
                    MyEventDataChanged(this, new MyEventArgs02());
                }
            }
        }
        /// <summary>
        /// While this flag is set, OnTextBox_SizeChanged ignores the size changes that the width
        /// drag itself causes.
        /// </summary>
        private void ThumbRight_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            m_bIsDraggingX = true;
        }
        /// <summary>
        /// Unlike the top bar, the change is added to the text box width directly. Only the width
        /// is refreshed here; the stored height keeps the value from the last size update.
        /// </summary>
        private void ThumbRight_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // X-Achse
            double dX = e.HorizontalChange;
            // The width change is dropped if it would go below m_dRTB_WidthMin or push the right
            // edge past the page width.
            if (m_dRTB_Width + dX < m_dRTB_WidthMin)
            {
                return;
            }
            if (m_PosX + m_dRTB_Width + dX > m_dCanvasPageWidth)
            {
                return;
            }
            TheTextBox.Width += dX;
            // Breite und Höhe aktualisieren
            m_dRTB_Width = TextBox_Column02.ActualWidth;
            m_dTextBox_ActualWidth = TheTextBox.ActualWidth;
            if (m_dRTB_Width > 0 && m_dRTB_Height > 0 && MyEventSizeChanged != null)
            {
                MyEventSizeChanged(this, new MyEventArgs02());
            }
        }
        private void ThumbRight_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            m_bIsDraggingX = false;
        }
        private void ButtonDeleteControl_Click(object sender, RoutedEventArgs e)
        {
            if (MyEventDeleteControl != null)
            {
                MyEventDeleteControl(this, new MyEventArgs02());
            }
        }
        /// <summary>
        /// Marks the press handled so it does not bubble to parent elements after the host has been
        /// told about it.
        /// </summary>
        private void Viewbox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (MyEventMouseLeftButtonDown != null)
            {
                MyEventMouseLeftButtonDown(this, new MyEventArgs02());
            }
            e.Handled = true;
        }
        public void _SetFocus()
        {
            TheTextBox.Focus();
        }
        private void TheTextBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            OnTextBox_SizeChanged();
        }
        /// <summary>
        /// Skipped during a width drag. Fixed-width text gets its width back from the percentage,
        /// then layout is forced so the measured sizes are current. Only when the page is wider
        /// than the transformed element are the sizes stored and MyEventSizeChanged raised;
        /// otherwise width is stored as the page width with no event.
        /// </summary>
        private void OnTextBox_SizeChanged()
        {
            if (m_bIsDraggingX)
            {
                return;
            }
            if (m_bFixedWidth)
            {
                TheTextBox.Width = m_dCanvasPageWidth * m_WidthRel / 100;
            }
            Transformer.UpdateLayout();
            this.UpdateLayout();
            if (m_dCanvasPageWidth > Transformer.ActualWidth)
            {
                // Breite und Höhe aktualisieren
                m_dRTB_Width = TextBox_Column02.ActualWidth;
                m_dRTB_Height = TextBox_Grid.ActualHeight;
                m_dTextBox_ActualWidth = TheTextBox.ActualWidth;
                if (m_dRTB_Width > 0 && m_dRTB_Height > 0 && MyEventSizeChanged != null)
                {
                    MyEventSizeChanged(this, new MyEventArgs02());
                }
            }
            else
            {
                m_dRTB_Width = m_dCanvasPageWidth;
                m_dRTB_Height = Transformer.ActualHeight;
            }
        }
        /// <summary>
        /// Every keystroke resizes the box and redraws the reflection before the host is told the
        /// data changed.
        /// </summary>
        private void TheTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            SetTextBoxSize();
            if (MyEventDataChanged != null)
            {
                MyEventDataChanged(this, new MyEventArgs02());
            }
        }
        /// <summary>
        /// Margins follow the font size: at 60 they are 6 left and right and 5 top and bottom.
        /// Italic text gets an explicit width of the measured text plus a fifth of the font size
        /// (12 at 60) to leave room for the slant. Other text returns to automatic width.
        /// </summary>
        private void SetTextBoxSize(bool bDrawReflection = true)
        {
            double dLeftRightMargin = TheTextBox.FontSize / 10;
            double dTopBottomMargin = TheTextBox.FontSize / 12;
            TheTextBox.Margin = new Thickness(dLeftRightMargin, dTopBottomMargin, dLeftRightMargin, dTopBottomMargin);
            if (m_bFont_Italic)
            {
                double dKursivMargin = m_bFont_Italic ? TheTextBox.FontSize / 5 : 0;
                TheTextBox.Width = MeasureString() + dKursivMargin;

            }
            else
            {
                TheTextBox.ClearValue(FrameworkElement.WidthProperty);
            }
            SetProjectionZ(m_ProjectionZ);
            if (bDrawReflection)
            {
                DrawReflection();
            }
        }
        /// <summary>
        /// Measures the text with the box's current family, style, weight, stretch and size; the
        /// brush is needed only by the FormattedText constructor and has no effect on the width.
        /// </summary>
        private double MeasureString()
        {
            FormattedText formattedText = new FormattedText(TheTextBox.Text, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
                new Typeface(TheTextBox.FontFamily, TheTextBox.FontStyle, TheTextBox.FontWeight, TheTextBox.FontStretch), TheTextBox.FontSize, Brushes.Black);
            return formattedText.Width;
        }
    }
}
