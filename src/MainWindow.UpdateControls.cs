/*
 * Keeps the designer's side panels in step with whichever canvas object has focus, and keeps each
 * object's allowed position range in step with the page size. UpdateControls walks the rectangle,
 * line, image, stamp, clip-art, text and month-thumb arrays, then both date controls. For each
 * focused object it turns canvas coordinates into percentages of CanvasPage.Width or Height,
 * clamps the matching spinner's Value, Minimum and Maximum, and writes the limits in canvas units
 * back into the object's m_dMin/m_dMax fields. Visible-object counts and focus flags gathered on
 * the way decide which Add, Apply, copy and paste controls show. Collapsed text and image entries
 * count as free slots. Any exception is logged through AddError instead of propagating.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;
using System.Windows.Threading;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Rebuilds panel state from the current check boxes, spinners and object fields, and
        /// writes back both spinner values and object fields. Spinner values are percentages of the
        /// page: a canvas x of 150 on a 600-wide page shows as 25. m_bUpdateControlsRunning is set
        /// true only after both guards pass and is reset after the try/catch.
        /// </summary>
        private void UpdateControls()
        {
            // With m_bUpdateControls false the whole refresh does nothing and
            // m_bUpdateControlsRunning is left untouched.
            if (m_bUpdateControls == false)
                return;

            try
            {
                // This return comes before the running flag is set, so leaving here cannot leave
                // m_bUpdateControlsRunning at true.
                if (m_bInitReady == false)
                    return;

                // Cleared again after the catch, so it also returns to false when a later step
                // throws.
                m_bUpdateControlsRunning = true;

                // Init
                double dMinX = 0;
                // Scratch limits in canvas units, not percentages, reassigned by each section
                // below for the object it handles.
                double dMaxX = 0;
                double dMaxY = 0;
                Boolean bRectFocus = false;
                // Counts visible rectangles whether focused or not; the total decides
                // ButtonAddRectangle (under 30) and the rectangle Apply check box further down.
                int nRectCounter = 0;

                // Rectangles
                foreach (MyRectangleControl CurrentRect in ArrayRectangles)
                {
                    // The count comes before the focus test so unfocused rectangles are counted
                    // too.
                    if (CurrentRect.Visibility.Equals(Visibility.Visible))
                        nRectCounter++;

                    if (CurrentRect.m_bHasFocus == false)
                        continue;

                    // A zero or negative page width would make every percent division meaningless,
                    // so the focused rectangle is skipped until the page has a size.
                    if (CanvasPage.Width <= 0)
                        continue;

                    bRectFocus = true;
                    // Offset is 2 % of the page width, 10 on a 500-wide page. A focused rectangle
                    // may reach this far past the right edge and start this far left of zero.
                    double Offset = CanvasPage.Width / 50;

                    // Pos X
                    UpDownRectanglePosX.IsEnabled = !(CheckRectangleCenterX.IsChecked.Value);
                    // The check box state is copied onto the rectangle. The X spinner is disabled
                    // while centring decides X.
                    CurrentRect.m_bCenterX = CheckRectangleCenterX.IsChecked.Value;
                    if (CheckRectangleCenterX.IsChecked.Value)
                    {
                        // Center PosX
                        double d = 0;

                        // Product type 12 with card type 1 or 3 centres within one half of the
                        // page, picked by whether the spinner is under 50 %. Page 500, rectangle
                        // 100: the half is 250, the left half gives (250-100)/2 = 75 (15 %), the
                        // right half gives 250 + 75 = 325 (65 %).
                        if (m_nProductType.Equals((byte)12) && (m_nCardType.Equals((byte)1) || m_nCardType.Equals((byte)3)))
                        {
                            // New year's card, Hochformat
                            double dNY_CenterX = CanvasPage.Width / 2;
                            if (UpDownRectanglePosX.Value < 50)
                                d = (dNY_CenterX - CurrentRect.m_Width) / 2;
                            else
                                d = dNY_CenterX + ((dNY_CenterX - CurrentRect.m_Width) / 2);
                        }
                        else
                        {
                            // Ordinary centring: page 500 and rectangle 100 give 200, which is 40
                            // %.
                            d = (CanvasPage.Width - CurrentRect.m_Width) / 2;
                        }

                        // A rectangle wider than the page would get a negative start, so it is
                        // pinned to the left edge instead.
                        if (d < 0) d = 0;
                        // The same percentage goes to both the spinner and m_PosXRel. The canvas
                        // value is applied directly through Canvas.SetLeft.
                        UpDownRectanglePosX.Value = (CurrentRect.m_PosXRel = (d / CanvasPage.Width) * 100.0);
                        CurrentRect.m_PosX = d;
                        Canvas.SetLeft(CurrentRect, CurrentRect.m_PosX);
                    }
                    else // UpDownRectanglePosX
                    {
                        // Largest start that keeps the right edge within Offset of the page edge:
                        // page 500, width 100 and Offset 10 give 410, a spinner maximum of 82 %.
                        dMaxX = CanvasPage.Width - CurrentRect.m_Width + Offset;
                        if (dMaxX < 0) dMaxX = 0;
                        // The value is pulled down before Maximum is lowered, so a value above the
                        // new limit becomes the limit itself.
                        if (((CanvasPage.Width * UpDownRectanglePosX.Value) / 100.0) > dMaxX)
                            UpDownRectanglePosX.Value = (dMaxX / CanvasPage.Width) * 100.0;
                        UpDownRectanglePosX.Maximum = (dMaxX / CanvasPage.Width) * 100.0;
                        // Kept on the rectangle in canvas units next to the spinner's percentage
                        // limit.
                        CurrentRect.m_dMaxPosX = dMaxX;
                    }

                    // Pos X min
                    dMinX = CanvasPage.Width + Offset - CurrentRect.m_PosX;
                    // dMinX briefly holds the room from the current left edge to Offset past the
                    // page edge, and this caps the width spinner: page 500, PosX 100 and Offset 10
                    // give 410, which is 82 %. It is then reused for the minimum X.
                    UpDownRectangleWidth.Maximum = (dMinX / CanvasPage.Width) * 100.0;
                    // The left limit is -Offset, so a rectangle may start Offset left of the page:
                    // -10 on a 500 page is -2 %.
                    dMinX = -Offset;
                    // When the spinner points left of that limit, the canvas position is pinned to
                    // -Offset. The spinner snaps to its current Minimum, which the next statement
                    // then recomputes.
                    if(((CanvasPage.Width * UpDownRectanglePosX.Value) / 100.0) < dMinX)
                    {
                        CurrentRect.m_PosX = dMinX;
                        UpDownRectanglePosX.Value = UpDownRectanglePosX.Minimum;
                    }
                    UpDownRectanglePosX.Minimum = (dMinX / CanvasPage.Width) * 100.0;
                    CurrentRect.m_dMinPosX = dMinX;

                    // Pos Y
                    dMaxY = CanvasPage.Height - CurrentRect.m_Height;
                    if (dMaxX < 0) dMaxX = 0;
                    // The vertical limit has no overhang: page height 700 and rectangle height 100
                    // give 600, about 85.7 %. No lower Y limit is set for rectangles here.
                    if (((CanvasPage.Height * UpDownRectanglePosY.Value) / 100.0) > dMaxY)
                        UpDownRectanglePosY.Value = (dMaxY / CanvasPage.Height) * 100.0;
                    UpDownRectanglePosY.Maximum = (dMaxY / CanvasPage.Height) * 100.0;
                    CurrentRect.m_dMaxPosY = dMaxY;

                    // Records on the focused rectangle the page width that the limits above were
                    // computed against.
                    CurrentRect.m_dCanvasPageWidth = CanvasPage.Width;
                    
                }

                // Lines
                int nLineCounter = 0;
                Boolean bLineFocus = false;
                // Follows the rectangle pattern but uses the line's container box and no overhang,
                // so the spinner maxima keep the whole box on the page.
                foreach (MyLineControl CurrentLine in ArrayLines)
                {
                    if (CurrentLine.Visibility.Equals(Visibility.Visible))
                        nLineCounter++;

                    if (CurrentLine.m_bHasFocus == false)
                        continue;

                    if (CanvasPage.Width <= 0)
                        continue;

                    bLineFocus = true;

                    // Lines get no overhang: both maxima are the page size minus the container
                    // size.
                    double Offset = 0;

                    // Pos X
                    dMaxX = CanvasPage.Width - CurrentLine.m_dContainerWidth + Offset;
                    // Page 500 and container width 120 give 380, a maximum of 76 %.
                    if (dMaxX < 0) dMaxX = 0;
                    if (((CanvasPage.Width * UpDownLinePosX.Value) / 100.0) > dMaxX)
                        UpDownLinePosX.Value = (dMaxX / CanvasPage.Width) * 100.0;
                    UpDownLinePosX.Maximum = (dMaxX / CanvasPage.Width) * 100.0;                    
                    CurrentLine.m_dMaxPosX = dMaxX;

                    // Pos Y
                    dMaxY = CanvasPage.Height - CurrentLine.m_dContainerHeight + Offset;
                    if (dMaxX < 0) dMaxX = 0;
                    if (((CanvasPage.Height * UpDownLinePosY.Value) / 100.0) > dMaxY)
                        UpDownLinePosY.Value = (dMaxY / CanvasPage.Height) * 100.0;
                    UpDownLinePosY.Maximum = (dMaxY / CanvasPage.Height) * 100.0;
                    CurrentLine.m_dMaxPosY = dMaxY;

                    // Length
                    double OffsetLength = (CanvasPage.Width * 8)  / 100; // 8 % Width
                    // OffsetLength is 8 % of the page width, 40 on a 500 page. A spinner length
                    // below it is reset, and the same value is handed to the line as m_dMinLength.
                    if (((CanvasPage.Width * UpDownLineLength.Value) / 100.0) < OffsetLength)
                        UpDownLineLength.Value = (OffsetLength / CanvasPage.Height) * 100.0;

                    CurrentLine.m_dMinLength = OffsetLength;


                    // Rotation limits
                    if ((CurrentLine.m_PosX + CurrentLine.m_dContainerWidth) >= CanvasPage.Width)
                    {
                        // Not for right side
                        if (UpDownLinesRotationZ.Value > 0)
                            UpDownLinesRotationZ.Minimum = UpDownLinesRotationZ.Value;
                        else if (UpDownLinesRotationZ.Value < 0)
                            UpDownLinesRotationZ.Maximum = UpDownLinesRotationZ.Value;
                    }
                    else if ((CurrentLine.m_PosY + CurrentLine.m_dContainerHeight) >= CanvasPage.Height)
                    {
                        // Not for bottom side
                        if (UpDownLinesRotationZ.Value > 0)
                            UpDownLinesRotationZ.Maximum = UpDownLinesRotationZ.Value;
                        else if (UpDownLinesRotationZ.Value < 0)
                            UpDownLinesRotationZ.Minimum = UpDownLinesRotationZ.Value;
                    }
                    else
                    {
                        // The full ±90 range comes back only when the box touches neither the
                        // right nor the bottom edge. At the right edge a non-zero angle becomes a
                        // bound, so the angle can only move further from zero. At the bottom edge
                        // it becomes the opposite bound, so the angle can only move back toward
                        // zero. An angle of 0 leaves earlier bounds in place, and narrowed bounds
                        // stay until this branch runs.
                        UpDownLinesRotationZ.Maximum = 90;
                        UpDownLinesRotationZ.Minimum = -90;
                    }
                    
                    CurrentLine.m_dCanvasPageWidth = CanvasPage.Width;

                }

                // Counts all visible lines, focused or not. The Add button disappears at 30 lines,
                // and the line panel shows whenever at least one line is visible.
                if (nLineCounter < 30)
                    ButtonAddLine.Visibility = System.Windows.Visibility.Visible;
                else
                    ButtonAddLine.Visibility = System.Windows.Visibility.Collapsed;

                if (nLineCounter > 0)
                    PanelLinesControls.Visibility = System.Windows.Visibility.Visible;
                else
                    PanelLinesControls.Visibility = System.Windows.Visibility.Collapsed;

                // Images
                Boolean bImageFocus = false;
                int nImageCounter = 0;
                // The scan stops at the first null entry, and also at the first focused image
                // because of the break at the end of its block. Entries after either point are not
                // counted or examined.
                foreach (MyImageControl CurrentImage in ArrayImages)
                {
                    if (CurrentImage == null)
                        break;

                    if (CurrentImage.Visibility.Equals(Visibility.Visible))
                        nImageCounter++;

                    if (CurrentImage.m_bHasFocus == false)
                        continue;

                    bImageFocus = true;
                    // Images may overhang by their full width on either side, so the right limit
                    // becomes the page width itself and the left limit is minus the width. Page
                    // 500 and width 120 give a maximum of 500 (100 %) and a minimum of -120.
                    double Offset = CurrentImage.m_Width;

                    // Pos X
                    UpDownImagePosX.IsEnabled = !(CheckImageCenterX.IsChecked.Value);
                    CurrentImage.m_bCenterX = CheckImageCenterX.IsChecked.Value;

                    if (CheckImageCenterX.IsChecked.Value)
                    {
                        // Center PosX
                        double d = 0;

                        // Same half-page centring as for rectangles, but with no clamp to 0
                        // afterwards. An image wider than the page gets a negative start: page 500
                        // and width 600 give -50, which is -10 %.
                        if (m_nProductType.Equals((byte)12) && (m_nCardType.Equals((byte)1) || m_nCardType.Equals((byte)3)))
                        {
                            // New year's card, Hochformat
                            double dNY_CenterX = CanvasPage.Width / 2;
                            if (UpDownImagePosX.Value < 50)
                                d = (dNY_CenterX - CurrentImage.m_Width) / 2;
                            else
                                d = dNY_CenterX + ((dNY_CenterX - CurrentImage.m_Width) / 2);
                        }
                        else
                        {
                            d = (CanvasPage.Width - CurrentImage.m_Width) / 2;
                        }

                        UpDownImagePosX.Value = (CurrentImage.m_PosXRel = (d / CanvasPage.Width) * 100.0);
                        CurrentImage.m_PosX = d;
                        Canvas.SetLeft(CurrentImage, CurrentImage.m_PosX);
                    }
                    else // UpDownImagePosX
                    {
                        // max
                        dMaxX = CanvasPage.Width - CurrentImage.m_Width + Offset;
                        if (((CanvasPage.Width * UpDownImagePosX.Value) / 100.0) > dMaxX)
                            UpDownImagePosX.Value = (dMaxX / CanvasPage.Width) * 100.0;
                        UpDownImagePosX.Maximum = (dMaxX / CanvasPage.Width) * 100.0;
                        CurrentImage.m_dMaxPosX = dMaxX;

                        // min
                        dMinX = -Offset;
                        // Mirrors the rectangle's below-limit handling. Only m_dMinPosX is stored
                        // here; the spinner Minimum is not changed in this section.
                        if (((CanvasPage.Width * UpDownImagePosX.Value) / 100.0) < dMinX)
                        {
                            CurrentImage.m_PosX = dMinX;
                            UpDownImagePosX.Value = UpDownImagePosX.Minimum;
                        }
                        CurrentImage.m_dMinPosX = dMinX;
                    }
                    
                    // Pos Y
                    UpDownImagePosY.IsEnabled = !(CheckImageCenterY.IsChecked.Value);
                    CurrentImage.m_bCenterY = CheckImageCenterY.IsChecked.Value;
                    // Y centring has no half-page variant: page 700 and image height 300 give 200,
                    // about 28.6 %. Without centring, the Y limits are not touched here.
                    if (CheckImageCenterY.IsChecked.Value)
                    {
                        // Center PosY
                        double d = (CanvasPage.Height - CurrentImage.m_dHeight) / 2;
                        UpDownImagePosY.Value = (CurrentImage.m_PosYRel = (d / CanvasPage.Height) * 100.0);
                        CurrentImage.m_PosY = d;
                        Canvas.SetTop(CurrentImage, CurrentImage.m_PosY);
                    }

                    // Width
                    double dMaxImageWidth = CanvasPage.Width - CurrentImage.m_PosX + Offset;
                    // The width cap is the room from PosX to the page edge plus the overhang.
                    // Within the cap, the spinner is refreshed from the image's actual width, so
                    // m_WidthRel follows the displayed size. Page 500, PosX 100 and width 120: the
                    // cap is 520 and the spinner shows 24 %.
                    if (((CanvasPage.Width * UpDownImageWidth.Value) / 100.0) > dMaxImageWidth)
                        UpDownImageWidth.Value = (dMaxImageWidth / CanvasPage.Width) * 100.0;
                    else
                        UpDownImageWidth.Value = (CurrentImage.m_Width / CanvasPage.Width) * 100.0;
                    CurrentImage.m_WidthRel = (Convert.ToDouble(UpDownImageWidth.Value));

                    // Quality bar
                    double dQuality = CurrentImage.m_Width / Convert.ToDouble(CurrentImage.m_nWidthImageFile);
                    // dQuality is the ratio of the displayed width to the file's pixel width. Up
                    // to a ratio of 1 the bar stays Colors.Green.
                    Color frameColor = Colors.Green;

                    // 170+ = yellow -> 255 red
                    if (dQuality > 1)
                    {
                        // Above 1 the colour shifts toward red. Ratio 1.5 gives R 155, G 78; ratio
                        // 2 gives R 240, G 28. Past about 2.09 R is capped at 255, past 2.28 G
                        // floors at 0, and blue stays 0 throughout.
                        int r = Convert.ToInt32((dQuality * 170.0) - 100.0);
                        if (r > 255) r = 255;
                        frameColor.R = Convert.ToByte(r);
                        int g = 228 - Convert.ToInt32(dQuality * 100.0);
                        if (g < 0) g = 0;
                        frameColor.G = Convert.ToByte(g);
                    }

                    ShapeImageQuality.Fill = new SolidColorBrush(frameColor);


                    // text
                    double dResolution = 300;
                    // The base of 300 drops to 260 for the three listed page sizes. The reported
                    // dpi is that base divided by dQuality: ratio 1.5 on another page size reports
                    // 200 dpi, and ratio 0.5 reports 600.
                    if(m_sizePage.Equals(m_sizePage_61x41) || m_sizePage.Equals(m_sizePage_41x61) || m_sizePage.Equals(m_sizePage_61x61))
                        dResolution = 300 - 40;

                    int nRes = Convert.ToInt32(dResolution / dQuality);
                    InfoImageQuality.Text = "Auflösung des Bildes bei dieser Größe: " + nRes.ToString() + " dpi";

                    // Sub Panels
                    GridImageStroke.Visibility = CheckImageBorder.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    // Each effect sub-panel follows its own check box alone.
                    GridImageEffektShadow.Visibility = CheckImageEffektShadow.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    GridImageEffektFrame.Visibility = CheckImageEffektFrame.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    GridImageMirror.Visibility = CheckImageMirror.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    GridImageOpacityMask.Visibility = CheckImageOpacityMask.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    GridImageTransparentBorder.Visibility = CheckImageOpacityTransparentBorder.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    PanelImageOpacityBrushFromImage.Visibility = CheckImageOpacityBrushFromImage.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    UpDownImageTransparency.Visibility = CheckImageOpacityWholeImage.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    // The crop expander shows only when whole-image transparency is off and the
                    // "none" opacity option is checked.
                    ExpanderImageCrop.Visibility = CheckImageOpacityWholeImage.IsChecked.Value == false && CheckImageOpacityNone.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    // Ends the loop after the first focused image, so only one image is processed
                    // per call.
                    break;
                }

                // Stamps
                Boolean bStampFocus = false;
                int nStampCounter = 0;
                // Unlike the image loop, this one keeps going past a focused stamp, so every
                // non-null entry before the first null counts toward the limit of 20.
                foreach (MyImageControl CurrentStamp in ArrayStamps)
                {
                    if (CurrentStamp == null)
                        break;

                    if (CurrentStamp.Visibility.Equals(Visibility.Visible))
                        nStampCounter++;

                    if (CurrentStamp.m_bHasFocus == false)
                        continue;

                    if (CanvasPage.Width <= 0)
                        continue;

                    bStampFocus = true;

                    // Pos X
                    dMaxX = CanvasPage.Width - CurrentStamp.m_Width;
                    // A stamp may hang a quarter of its width off either side: page 500 and stamp
                    // 80 give a maximum of 440 (88 %) and a minimum of -20 (-4 %).
                    dMaxX = dMaxX + (CurrentStamp.m_Width / 4);                    
                    if (dMaxX < 0) dMaxX = 0;

                    if (((CanvasPage.Width * UpDownStampPosX.Value) / 100.0) > dMaxX)
                        UpDownStampPosX.Value = (dMaxX / CanvasPage.Width) * 100.0;
                    UpDownStampPosX.Maximum = (dMaxX / CanvasPage.Width) * 100.0;
                    CurrentStamp.m_dMaxPosX = dMaxX;
                    CurrentStamp.m_dCanvasPageWidth = CanvasPage.Width;

                    CurrentStamp.m_dMinPosX = -CurrentStamp.m_Width / 4;
                    // The spinner minimum follows the quarter-width overhang. No Y limits are set
                    // for stamps in this method.
                    UpDownStampPosX.Minimum = (CurrentStamp.m_dMinPosX / CanvasPage.Width) * 100.0;
                }


                // ClipArts
                Boolean bClipArtFocus = false;
                int nClipArtCounter = 0;
                foreach (MyClipArtControl CurrentClipArt in ArrayClipArts)
                {
                    if (CurrentClipArt == null)
                        break;

                    if (CurrentClipArt.Visibility.Equals(Visibility.Visible))
                        nClipArtCounter++;

                    if (CurrentClipArt.m_bHasFocus == false)
                        continue;

                    if (CanvasPage.Width <= 0)
                        continue;

                    bClipArtFocus = true;

                    // Pos X
                    dMaxX = CanvasPage.Width - CurrentClipArt.m_Width;
                    // Same quarter-width overhang as stamps on the X axis.
                    dMaxX = dMaxX + (CurrentClipArt.m_Width / 4);
                    if (dMaxX < 0) dMaxX = 0;

                    if (((CanvasPage.Width * UpDownClipArtPosX.Value) / 100.0) > dMaxX)
                        UpDownClipArtPosX.Value = (dMaxX / CanvasPage.Width) * 100.0;
                    UpDownClipArtPosX.Maximum = (dMaxX / CanvasPage.Width) * 100.0;
                    CurrentClipArt.m_dMaxPosX = dMaxX;

                    CurrentClipArt.m_dMinPosX = -(CurrentClipArt.m_Width / 4);

                    // Pos Y
                    dMaxY = CanvasPage.Height - CurrentClipArt.m_dHeight;
                    // The Y spinner maximum keeps the clip art fully on the page. Only the stored
                    // m_dMaxPosY gets an extra margin, and that margin is a quarter of the width:
                    // page 700, height 200 and width 80 give a spinner maximum of 500 (about 71.4
                    // %) and an m_dMaxPosY of 520.
                    if (dMaxY < 0) dMaxY = 0;

                    if (((CanvasPage.Height * UpDownClipArtPosY.Value) / 100.0) > dMaxY)
                        UpDownClipArtPosY.Value = (dMaxY / CanvasPage.Height) * 100.0;
                    UpDownClipArtPosY.Maximum = (dMaxY / CanvasPage.Height) * 100.0;

                    dMaxY = dMaxY + (CurrentClipArt.m_Width / 4);
                    CurrentClipArt.m_dMaxPosY = dMaxY;

                    // The minimum Y also uses a quarter of the width, so width 80 gives -20.
                    CurrentClipArt.m_dMinPosY = -(CurrentClipArt.m_Width / 4);

                    CurrentClipArt.m_dCanvasPageWidth = CanvasPage.Width;

                    // Both minima are set last. Unlike the maxima, values below them are not
                    // pulled up here.
                    UpDownClipArtPosX.Minimum = (CurrentClipArt.m_dMinPosX / CanvasPage.Width) * 100.0;
                    UpDownClipArtPosY.Minimum = (CurrentClipArt.m_dMinPosY / CanvasPage.Height) * 100.0;
                }

                // Texts
                Boolean bTextFocus = false;
                // Ends up reflecting the last focused text. Later it decides whether the content
                // Apply option is offered.
                Boolean bIsDaysTextBox = false;
                // Stays 0 throughout this method. Math.Max below therefore only keeps centred
                // starts from going negative, and the maximum formulas reduce to page size minus
                // text size.
                double dTextPosXFramePanel = 0;
                // Set whenever clamping moves a text, so one undo snapshot is taken after the loop
                // even if several texts moved.
                Boolean bNewRTB_Pos = false;
                int nTextCounter = 0;
                foreach (MyTextControl CurrentText in ArrayTexts)
                {
                    if (CurrentText.Visibility.Equals(Visibility.Visible))
                        nTextCounter++;

                    if (CurrentText.m_bHasFocus == false)
                        continue;

                    bTextFocus = true;
                    bIsDaysTextBox = CurrentText.m_bIsFreeDaysTextField;

                    // Pos X

                    UpDownTextPosX.IsEnabled = !(CheckTextCenterX.IsChecked.Value);
                    CurrentText.m_bCenterX = CheckTextCenterX.IsChecked.Value;
                    // Centring opens the spinner to 100 % and the stored maximum to the full page
                    // width, then places the text with SetPosX in canvas units. The half-page rule
                    // matches the rectangle section, but only the left-half case is held at 0 or
                    // above.
                    if (CurrentText.m_bCenterX)
                    {
                        UpDownTextPosX.Maximum = 100;
                        CurrentText.m_dMaxPosX = CanvasPage.Width;


                        double d = 0;

                        if (m_nProductType.Equals((byte)12) && (m_nCardType.Equals((byte)1) || m_nCardType.Equals((byte)3)))
                        {
                            // New year's card, Hochformat
                            double dNY_CenterX = CanvasPage.Width / 2;
                            if (UpDownTextPosX.Value < 50)
                                d = Math.Max(dTextPosXFramePanel, (dNY_CenterX - CurrentText.m_dRTB_Width) / 2);
                            else
                                d = dNY_CenterX + ((dNY_CenterX - CurrentText.m_dRTB_Width) / 2);
                        }
                        else
                        {
                            d = Math.Max(dTextPosXFramePanel, (CanvasPage.Width - CurrentText.m_dRTB_Width) / 2);
                        }

                        UpDownTextPosX.Value = (CurrentText.m_PosXRel = (d / CanvasPage.Width) * 100.0);
                        CurrentText.SetPosX(d);
                    }
                    else // UpDownTextPosX
                    {
                        // Free positioning allows a start up to 300 canvas units left of the page.
                        // In percent this depends on page size: -50 % on a 600-wide page.
                        dMinX = -300;
                        UpDownTextPosX.Minimum = (dMinX / CanvasPage.Width) * 100.0;
                        CurrentText.m_dMinPosX = dMinX;

                        // check max
                        dMaxX = CanvasPage.Width - CurrentText.m_dRTB_Width - dTextPosXFramePanel;
                        // Limits are applied only while the text is narrower than the page; a
                        // wider text keeps its previous maximum. Page 600 and text width 200 give
                        // a maximum of 400, about 66.7 %.
                        if ((dMaxX > dMinX) && (CanvasPage.Width > (CurrentText.m_dRTB_Width - dTextPosXFramePanel)))
                        {
                            // The comparison uses the stored m_PosXRel, not the spinner value.
                            if (((CanvasPage.Width * CurrentText.m_PosXRel) / 100.0) > dMaxX)
                            {
                                // Adjust pos x
                                CurrentText.SetPosX(dMaxX);
                                UpDownTextPosX.Value = (CurrentText.m_PosXRel = (dMaxX / CanvasPage.Width) * 100.0);
                                bNewRTB_Pos = true;
                            }
                            UpDownTextPosX.Maximum = (dMaxX / CanvasPage.Width) * 100.0;
                            CurrentText.m_dMaxPosX = dMaxX;
                        }
                    }

                    // Pos Y
                    if (m_nProductType.Equals((byte)2) 
                        || m_nProductType.Equals((byte)10) || m_nProductType.Equals((byte)11)
                        || m_nProductType.Equals((byte)12))
                        UpDownTextPosY.Minimum = -50;
                    else
                        UpDownTextPosY.Minimum = 0;
                    // Product types 2, 10, 11 and 12 let text start up to half a page above the
                    // top; all others stop at 0. The minimum is converted to canvas units, so -50
                    // % of 800 is -400.
                    CurrentText.m_dMinPosY = CanvasPage.Height * Convert.ToDouble(UpDownTextPosY.Minimum) / 100;
                    
                    // Text may hang half its height below the bottom: page 800 and text height 100
                    // give 750, which is 93.75 %. As for X, the limits update only while the text
                    // is shorter than the page and the maximum lies above the minimum.
                    dMaxY = (CanvasPage.Height - CurrentText.m_dRTB_Height / 2);
                    if ((dMaxY > CurrentText.m_dMinPosY) && (CanvasPage.Height > (CurrentText.m_dRTB_Height - dTextPosXFramePanel)))
                    {
                        if (((CanvasPage.Height * UpDownTextPosY.Value) / 100.0) > dMaxY)
                        {
                            CurrentText.SetPosY(dMaxY);
                            UpDownTextPosY.Value = (CurrentText.m_PosYRel = (dMaxY / CanvasPage.Height) * 100.0);
                            bNewRTB_Pos = true;
                        }

                        UpDownTextPosY.Maximum = (dMaxY / CanvasPage.Height) * 100.0;
                        CurrentText.m_dMaxPosY = dMaxY;
                    }

                    // Width / FixedWidth
                    CurrentText.m_bFixedWidth = CheckTextFixedWidth.IsChecked.Value;
                    UpDownTextWidth.IsEnabled = CurrentText.m_bFixedWidth;
                    // The minimum width is 2 % of the page, 12 on a 600-wide page. It is stored
                    // whatever the width mode.
                    CurrentText.m_dRTB_WidthMin = (CanvasPage.Width * 2) / 100; // 2 %
                    // Without fixed width the spinner is disabled and mirrors the measured width.
                    // m_WidthRel is copied only when that width is at most 100 %, so a text wider
                    // than the page keeps its previous relative width.
                    if (CurrentText.m_bFixedWidth == false)
                    {
                        // show width percent in UpDownTextWidth
                        UpDownTextWidth.Value = (CurrentText.m_dTextBox_ActualWidth / CanvasPage.Width) * 100.0;
                        if (UpDownTextWidth.Value <= 100)
                            CurrentText.m_WidthRel = Convert.ToDouble(UpDownTextWidth.Value);
                    }
                    else
                    {
                        // With fixed width, dragging feeds the spinner from the measured width,
                        // clamped to 2–100 %. Otherwise the stored m_WidthRel drives the spinner.
                        if (CurrentText.m_bIsDraggingX)
                        {
                            double dWidthPercent = (CurrentText.m_dTextBox_ActualWidth / CanvasPage.Width) * 100.0;

                            if (dWidthPercent < 2) dWidthPercent = 2;
                            if (dWidthPercent > 100) dWidthPercent = 100;
                            UpDownTextWidth.Value = dWidthPercent;

                            if (UpDownTextWidth.Value <= 100)
                                CurrentText.m_WidthRel = Convert.ToDouble(UpDownTextWidth.Value);
                        }
                        else 
                        {
                            UpDownTextWidth.Value = CurrentText.m_WidthRel;
                        }
                    }

                    // Colors
                    if (CheckTextBackground.IsChecked.Value)
                    {
                        // The colour swatch shows the focused text's stored background colour.
                        ColorPickerTextBackground.Visibility = System.Windows.Visibility.Visible;
                        Text_TextBackground.Visibility = System.Windows.Visibility.Visible;
                        ColorPickerTextBackground.Background = new SolidColorBrush(CurrentText.m_colorBackground);
                    }
                    else
                    {
                        ColorPickerTextBackground.Visibility = System.Windows.Visibility.Collapsed;
                        Text_TextBackground.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    if (CheckTextBorder.IsChecked.Value)
                    {
                        GridTextBorder.Visibility = System.Windows.Visibility.Visible;
                        ColorPickerTextBorder.Background = new SolidColorBrush(CurrentText.m_colorBorder);
                    }
                    else
                    {
                        GridTextBorder.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    // The shared border panel hides only when neither background nor border is
                    // checked.
                    PanelTextBorder.Visibility = (CheckTextBackground.IsChecked.Value == false) && (CheckTextBorder.IsChecked.Value == false) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

                    // Sub Panels
                    GridTextEffektShadow.Visibility = CheckTextEffektShadow.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    GridTextMirror.Visibility = CheckTextMirror.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
                // One undo snapshot covers every text clamped in this pass. It is taken before the
                // thumb and date sections run.
                if (bNewRTB_Pos)
                    SaveUndoSettings(false);

                // Thumbs
                Boolean bMonthThumbsFocus = false;
                int nMonthThumbsCounter = 0;
                // Month thumbs use their rendered ActualWidth and ActualHeight. dThumbTextGridDays
                // is 0, so the limits are page size minus thumb size with no overhang.
                foreach (MyMonthThumbControl CurrentThumb in ArrayMonthThumbs)
                {
                    if (CurrentThumb.Visibility.Equals(Visibility.Visible))
                        nMonthThumbsCounter++;

                    if (CurrentThumb.m_bHasFocus == false)
                        continue;

                    bMonthThumbsFocus = true;
                    
                    // Pos X
                    double dThumbTextGridDays = 0;
                    dMaxX = CanvasPage.Width - CurrentThumb.ActualWidth + dThumbTextGridDays;
                    // X clamping updates m_PosXRel as well as the spinner; Y clamping below
                    // updates only the spinner.
                    if (((CanvasPage.Width * UpDownMonthThumbDaysPosX.Value) / 100.0) > dMaxX)
                    {
                        CurrentThumb.m_PosXRel = (dMaxX / CanvasPage.Width) * 100.0;
                        UpDownMonthThumbDaysPosX.Value = CurrentThumb.m_PosXRel;
                    }
                    UpDownMonthThumbDaysPosX.Maximum = (dMaxX / CanvasPage.Width) * 100.0;
                    CurrentThumb.m_dMaxPosX = dMaxX;

                    // Pos Y
                    if (m_nProductType.Equals((byte)2) 
                        || m_nProductType.Equals((byte)10) || m_nProductType.Equals((byte)11))
                        CurrentThumb.m_dMinPosY = 0;
                    else
                        CurrentThumb.m_dMinPosY = 122;
                    
                    // The minimum Y is 0 for product types 2, 10 and 11 and a fixed 122 canvas
                    // units otherwise. It is stored on the thumb but not put into the spinner. For
                    // Y, page 800 and thumb height 200 give 600, which is 75 %.
                    dMaxY = CanvasPage.Height - CurrentThumb.ActualHeight + dThumbTextGridDays;
                    if (((CanvasPage.Height * UpDownMonthThumbDaysPosY.Value) / 100.0) > dMaxY)
                        UpDownMonthThumbDaysPosY.Value = (dMaxY / CanvasPage.Height) * 100.0;
                    UpDownMonthThumbDaysPosY.Maximum = (dMaxY / CanvasPage.Height) * 100.0;
                    CurrentThumb.m_dMaxPosY = dMaxY;

                    // School Holidays
                    ComboMonthThumbsSchoolHolidaysLaender.Visibility = CurrentThumb.m_bSchoolHolidays == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    // week numbers
                    PanelSettingsWeekNumbers_MonthThumbs.Visibility = CheckMonthThumbsShowWeekNumbers.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }

                // ButtonOpenImage / PanelImageSettings
                ButtonOpenImage.Visibility = PanelImageSettings.Visibility = bImageFocus == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                PanelTextSettings.Visibility = bTextFocus == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                

                // Up to 12 visible month thumbs can be added.
                ButtonAddMonthThumb.Visibility = nMonthThumbsCounter < 12 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                PanelMonthThumbsData.Visibility = bMonthThumbsFocus == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                // Apply SchoolHolidays
                ColorPickerMonthThumbsSchoolHolidaysBackground.Visibility = CheckMonthThumbsSchoolHolidaysBackground.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                // ExpanderThumbWeekNumbers
                MyMonthThumbControl firstMonthThumb = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
                // Reads element 0 of ArrayMonthThumbs whether or not it is visible or focused. The
                // week-number expander shows only for its layout 0.
                ExpanderMonthThumbWeekNumbers.Visibility = firstMonthThumb.m_nLayout.Equals(0) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                // Stamps
                ButtonAddStamp.Visibility = nStampCounter < 20 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                // ClipArts
                ButtonAddClipArt.Visibility = nClipArtCounter < 20 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                // Rectangles
                ButtonAddRectangle.Visibility = nRectCounter < 30 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                // Stamps and clip arts allow 20 visible items and rectangles 30; the rectangle
                // panel needs a focused rectangle.
                PanelRectanglesControls.Visibility = bRectFocus == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                // Sub Panels
                GridRectangleStroke.Visibility = CheckRectangleBorder.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                ComboRectangleOpacityBrushFromImage.Visibility = CheckRectangleOpacityBrushFromImage.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;


                // m_DateControl
                m_DateControl.UpdateLayout();
                // UpdateLayout runs first so the ActualWidth and ActualHeight read below match the
                // current content.
                if (m_DateControl != null && m_DateControl.m_bShow == true && m_DateControl.m_bHasFocus == true)
                {
                    // Pos X
                    UpDownDaysPosX.IsEnabled = !(CheckDaysCenterX.IsChecked.Value);
                    m_DateControl.m_bCenterX = CheckDaysCenterX.IsChecked.Value;
                    // Unlike the text section, SetPosX and SetPosY receive the spinner percentage
                    // here, not canvas units.
                    if (CheckDaysCenterX.IsChecked.Value)
                    {
                        // Center PosX
                        double d = (CanvasPage.Width - m_DateControl.ActualWidth) / 2;
                        UpDownDaysPosX.Value = (d / CanvasPage.Width) * 100.0;
                        m_DateControl.SetPosX(Convert.ToDouble(UpDownDaysPosX.Value));
                    }
                    else // UpDownDaysPosX
                    {
                        // The right limit leaves 1 % of the page free: page 600 and width 400 give
                        // 600 - 400 - 6 = 194, about 32.3 %. A clamped value never goes below the
                        // spinner Minimum.
                        dMaxX = CanvasPage.Width - m_DateControl.ActualWidth - CanvasPage.Width / 100;
                        if (((CanvasPage.Width * UpDownDaysPosX.Value) / 100.0) > dMaxX)
                        {
                            double value = (dMaxX / CanvasPage.Width) * 100.0;
                            if (value < UpDownDaysPosX.Minimum)
                                UpDownDaysPosX.Value = UpDownDaysPosX.Minimum;
                            else
                                UpDownDaysPosX.Value = value;

                            m_DateControl.SetPosX(Convert.ToDouble(UpDownDaysPosX.Value));
                        }
                        UpDownDaysPosX.Maximum = (dMaxX / CanvasPage.Width) * 100.0;
                        m_DateControl.m_dMaxPosX = dMaxX;
                    }

                    // Pos Y
                    double dDayTopbarHight = m_DateControl.m_dTopBarHight;
                    // The Y limit lets the control reach past the bottom by its top bar height
                    // minus 20: top bar 50, height 300 and page 800 give 800 - 300 + 30 = 530. A
                    // text row below the days adds one more row height unless the layout is 2.
                    dDayTopbarHight -= 20;

                    dMaxY = CanvasPage.Height - m_DateControl.ActualHeight + dDayTopbarHight;

                    if (!m_DateControl.m_nLayout.Equals(2) && m_DateControl.m_bTextBelowDays)
                        dMaxY += m_DateControl.m_dRowHeight;

                    if (((CanvasPage.Height * UpDownDaysPosY.Value) / 100.0) > dMaxY)
                    {
                        UpDownDaysPosY.Value = (dMaxY / CanvasPage.Height) * 100.0;
                        m_DateControl.SetPosY(Convert.ToDouble(UpDownDaysPosY.Value));
                    }
                    // Only the stored maximum changes; the Y spinner's Maximum is not set here.
                    m_DateControl.m_dMaxPosY = dMaxY;

                    PanelSettingsWeekNumbers.Visibility = CheckShowWeekNumbers.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    PanelWeekNumbersPosition.Visibility = (CheckShowWeekNumbers.IsChecked.Value == true) && (m_DateControl.m_nLayout.Equals(0)) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    // The week-number expander needs product type 0 or 3, layout 0, 1 or 2, and a
                    // shown control.
                    ExpanderWeekNumbers.Visibility = ((m_nProductType == 0 || m_nProductType == 3) && ((m_DateControl.m_nLayout.Equals(0) || m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl.m_bShow == true)) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    // School Holidays
                    ComboSchoolHolidaysLaender.Visibility = m_DateControl.m_bSchoolHolidays == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }

                // m_DateControl02
                m_DateControl02.UpdateLayout();
                // The second date control follows the same steps without the text-below-days
                // adjustment. It writes the same shared week-number and holiday panels, so when
                // both controls have focus, this block's settings are the ones left.
                if (m_DateControl02 != null && m_DateControl02.m_bShow == true && m_DateControl02.m_bHasFocus == true)
                {
                    // Pos X
                    UpDownDays02PosX.IsEnabled = !(CheckDays02CenterX.IsChecked.Value);
                    m_DateControl02.m_bCenterX = CheckDays02CenterX.IsChecked.Value;
                    if (CheckDays02CenterX.IsChecked.Value)
                    {
                        // Center PosX
                        double d = (CanvasPage.Width - m_DateControl02.ActualWidth) / 2;
                        UpDownDays02PosX.Value = (d / CanvasPage.Width) * 100.0;
                        m_DateControl02.SetPosX(Convert.ToDouble(UpDownDays02PosX.Value));
                    }
                    else // UpDownDays02PosX
                    {
                        dMaxX = CanvasPage.Width - m_DateControl02.ActualWidth - CanvasPage.Width / 100;
                        if (((CanvasPage.Width * UpDownDays02PosX.Value) / 100.0) > dMaxX)
                        {
                            double value = (dMaxX / CanvasPage.Width) * 100.0;
                            if (value < UpDownDays02PosX.Minimum)
                                UpDownDays02PosX.Value = UpDownDays02PosX.Minimum;
                            else
                                UpDownDays02PosX.Value = value;

                            m_DateControl02.SetPosX(Convert.ToDouble(UpDownDays02PosX.Value));
                        }
                        UpDownDays02PosX.Maximum = (dMaxX / CanvasPage.Width) * 100.0;
                        m_DateControl02.m_dMaxPosX = dMaxX;
                    }

                    // Pos Y
                    double dDayTopbarHight = m_DateControl02.m_dTopBarHight;
                    dDayTopbarHight -= 20;

                    dMaxY = CanvasPage.Height - m_DateControl02.ActualHeight + dDayTopbarHight;
                    if (((CanvasPage.Height * UpDownDays02PosY.Value) / 100.0) > dMaxY)
                    {
                        UpDownDays02PosY.Value = (dMaxY / CanvasPage.Height) * 100.0;
                        m_DateControl02.SetPosY(Convert.ToDouble(UpDownDays02PosY.Value));
                    }
                    m_DateControl02.m_dMaxPosY = dMaxY;

                    PanelSettingsWeekNumbers.Visibility = CheckShowWeekNumbers.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    PanelWeekNumbersPosition.Visibility = (CheckShowWeekNumbers.IsChecked.Value == true) && (m_DateControl.m_nLayout.Equals(0)) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    ExpanderWeekNumbers.Visibility = ((m_nProductType == 0 || m_nProductType == 3) && ((m_DateControl02.m_nLayout.Equals(0) || m_DateControl02.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl02.m_bShow == true)) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    // School Holidays
                    ComboSchoolHolidaysLaender.Visibility = m_DateControl02.m_bSchoolHolidays == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }

                // Apply MonthThumbs
                if (nMonthThumbsCounter > 0)
                    CheckApply_MonthThumbs.Visibility = System.Windows.Visibility.Visible;
                else
                    CheckApply_MonthThumbs.Visibility = System.Windows.Visibility.Collapsed;
                // With no visible thumbs the Apply box is also unchecked, so a hidden box cannot
                // stay selected.
                if (nMonthThumbsCounter.Equals(0))
                    CheckApply_MonthThumbs.IsChecked = false;

                // Apply Rectangles
                if (nRectCounter > 0)
                    CheckApply_Rectangles.Visibility = System.Windows.Visibility.Visible;
                else
                    CheckApply_Rectangles.Visibility = System.Windows.Visibility.Collapsed;
                if (nRectCounter.Equals(0))
                    CheckApply_Rectangles.IsChecked = false;

                // Apply Lines
                if (nLineCounter > 0)
                    CheckApply_Lines.Visibility = System.Windows.Visibility.Visible;
                else
                    CheckApply_Lines.Visibility = System.Windows.Visibility.Collapsed;
                if (nLineCounter.Equals(0))
                    CheckApply_Lines.IsChecked = false;

                // Apply Images
                if (bImageFocus)
                    CheckApply_Images.Visibility = System.Windows.Visibility.Visible;
                else
                    CheckApply_Images.Visibility = System.Windows.Visibility.Collapsed;
                // The image Apply options depend on focus rather than a count. The content box
                // shows only under a checked parent, and both are cleared once no image is
                // focused.
                CheckApply_Images_Content.Visibility = (bImageFocus && CheckApply_Images.IsChecked.Value == true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                if (!bImageFocus)
                {
                    CheckApply_Images.IsChecked = CheckApply_Images_Content.IsChecked = false;
                }

                // Apply Text
                if (bTextFocus)
                    CheckApply_TextBox.Visibility = System.Windows.Visibility.Visible;
                else
                    CheckApply_TextBox.Visibility = System.Windows.Visibility.Collapsed;
                
                // Content of Text
                
                if ((bTextFocus) && bIsDaysTextBox == false)
                    CheckApply_TextBox_Content.Visibility = CheckApply_TextBox.IsChecked.Value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                else
                    CheckApply_TextBox_Content.Visibility = System.Windows.Visibility.Collapsed;

                // A days text field never keeps the content option checked.
                if (bIsDaysTextBox == true)
                    CheckApply_TextBox_Content.IsChecked = false;

                if (!bTextFocus)
                {
                    CheckApply_TextBox.IsChecked = CheckApply_TextBox_Content.IsChecked = false;
                }


                // Called only after every Apply check box has its final visibility and checked
                // state for this pass.
                UpdateApplyButton();

                // Object Sort Buttons
                Boolean bObjectSelected = false;
                // Both date controls count as selected objects through their focus flags alone.
                if (bImageFocus || bTextFocus || bStampFocus || bClipArtFocus || bRectFocus || bLineFocus || bMonthThumbsFocus || m_DateControl.m_bHasFocus || m_DateControl02.m_bHasFocus)
                    bObjectSelected = true;
                ButtonObject2Front.Visibility = ButtonObject2Back.Visibility = ButtonObjectDelete.Visibility = bObjectSelected == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                // ButtonObjectCopy / ButtonObjectPaste
                ButtonObjectCopy.Visibility = (bTextFocus || bImageFocus) == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                // Collapsed entries in ArrayTexts count as free slots; one is enough to offer
                // adding or pasting a text.
                Boolean bTextCanvasItemNotVisible = false;
                foreach (MyTextControl CurrentText in ArrayTexts)
                {
                    if (CurrentText.Visibility.Equals(Visibility.Collapsed))
                    {
                        bTextCanvasItemNotVisible = true;
                        break;
                    }
                }

                Boolean bImageCanvasItemNotVisible = false;
                foreach (MyImageControl CurrentImage in ArrayImages)
                {
                    if (CurrentImage.Visibility.Equals(Visibility.Collapsed))
                    {
                        bImageCanvasItemNotVisible = true;
                        break;
                    }
                }

                // && binds tighter than ||, so paste shows when there is a copied text and a free
                // text slot, or a copied image and a free image slot.
                if ((m_bTextInClipboard) && bTextCanvasItemNotVisible || (m_bImageInClipboard) && bImageCanvasItemNotVisible)
                    ButtonObjectPaste.Visibility = System.Windows.Visibility.Visible;
                else
                    ButtonObjectPaste.Visibility = System.Windows.Visibility.Collapsed;

                // Add Text
                ButtonAddText.Visibility = ButtonFreeDaysAddTextField.Visibility = bTextCanvasItemNotVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                // Add Image
                ButtonAddImage.Visibility = bImageCanvasItemNotVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            }
            catch (Exception Ex)
            {
                // Logs the method name and message. The remaining steps of this pass are skipped.
                AddError("UpdateControls", Ex.Message);
            }

            // Runs after the catch, so the flag clears whether the body finished or threw. The
            // early returns above exit before the flag was set.
            m_bUpdateControlsRunning = false;
        }


    }
}
