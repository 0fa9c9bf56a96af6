/*
 * Keeps the side panel's numeric up-down fields in step with elements the user drags or resizes on
 * the page canvas. Pixel positions and sizes become percentages of the canvas width or height, and
 * each percentage is written back into the element's relative fields. Element collections are
 * scanned in a fixed order: rectangles, lines, images, stamps, clip arts, texts and month thumbs,
 * and the first element found moving or resizing ends the handler. The two date controls are
 * synced without ending it, and when no focused element was seen, a left-button drag steps the
 * background-image section slider instead. Image moves and resizes call CheckImageBlitzer, which
 * colours the image fields by the distance from the image edges to the page edges.
 */
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Renci.SshNet;
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Management;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xaml;
using System.Xml.Serialization;
using System.Xml.XPath;
using WinSCP;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private void CanvasPage_MouseMove(object sender, MouseEventArgs e)
        {
            // In pipette mode the handler leaves at once, before the flag and cursor below are
            // touched.
            if (m_bPipetteEnabled == true)
            {
                return;
            }
            // Stays false while the up-down values are written, and is set back to true on every
            // exit path below.
            m_bUpdateControls = false;

            // Set when any element visited before an exit has focus; it is read only at the end,
            // where it blocks background-section dragging.
            bool bIsUpdateControls = false;

            // A null cursor falls back to the inherited one; only the background-slider branch
            // sets a resize cursor again.
            CanvasPage.Cursor = null;

            // A null entry stops the scan of this array, so elements stored after a null slot are
            // never visited.
            foreach (MyRectangleControl myRectangleControl in ArrayRectangles)
            {
                if (myRectangleControl == null)
                {
                    break;
                }
                if (myRectangleControl.m_bHasFocus == true)
                {
                    bIsUpdateControls = true;
                }
                // A move syncs both coordinates. For example, m_PosX = 150 on a 600-wide canvas
                // gives 150 / 600 * 100 = 25 in the X field. Unlike the resize flags, the dragging
                // flag is left set here.
                if (myRectangleControl.m_bIsDragging == true)
                {
                    UpdateControls();
                    UpDownRectanglePosX.Value = myRectangleControl.m_PosX / CanvasPage.Width * 100;
                    // The relative value is read back from the up-down rather than taken from the
                    // quotient, so the stored percentage equals what the field holds.
                    myRectangleControl.m_PosXRel = Convert.ToDouble(UpDownRectanglePosX.Value);
                    UpDownRectanglePosY.Value = myRectangleControl.m_PosY / CanvasPage.Height * 100;
                    myRectangleControl.m_PosYRel = Convert.ToDouble(UpDownRectanglePosY.Value);

                    m_bUpdateControls = true;
                    return;
                }
                // Either horizontal edge changes the width; only a left-edge drag also moves the X
                // origin, so the X position is resynced only in that case.
                if (myRectangleControl.m_bIsDraggingXRight == true || myRectangleControl.m_bIsDraggingXLeft == true)
                {
                    UpdateControls();

                    UpDownRectangleWidth.Value = myRectangleControl.m_Width / CanvasPage.Width * 100;
                    myRectangleControl.m_WidthRel = Convert.ToDouble(UpDownRectangleWidth.Value);
                    if (myRectangleControl.m_bIsDraggingXLeft == true)
                    {
                        UpDownRectanglePosX.Value = myRectangleControl.m_PosX / CanvasPage.Width * 100;
                        myRectangleControl.m_PosXRel = Convert.ToDouble(UpDownRectanglePosX.Value);
                    }
                    // Resize flags are cleared after one sync, so a later move event updates the
                    // fields again only if the flag has been set again.
                    myRectangleControl.m_bIsDraggingXRight = false;
                    myRectangleControl.m_bIsDraggingXLeft = false;
                    m_bUpdateControls = true;
                    return;
                }
                else if (myRectangleControl.m_bIsDraggingYTop == true || myRectangleControl.m_bIsDraggingYBottom == true)
                {
                    // A vertical resize syncs the height as a percentage of canvas height, and a
                    // top-edge drag also moves Y. All four resize flags are cleared, not just the
                    // vertical ones.
                    UpdateControls();

                    UpDownRectangleHeight.Value = myRectangleControl.m_Height / CanvasPage.Height * 100;
                    myRectangleControl.m_HeightRel = Convert.ToDouble(UpDownRectangleHeight.Value);

                    if (myRectangleControl.m_bIsDraggingYTop == true)
                    {
                        UpDownRectanglePosY.Value = myRectangleControl.m_PosY / CanvasPage.Height * 100;
                        myRectangleControl.m_PosYRel = Convert.ToDouble(UpDownRectanglePosY.Value);
                    }
                    myRectangleControl.m_bIsDraggingXRight = false;
                    myRectangleControl.m_bIsDraggingXLeft = false;
                    myRectangleControl.m_bIsDraggingYTop = false;
                    myRectangleControl.m_bIsDraggingYBottom = false;
                    m_bUpdateControls = true;
                    return;
                }
            }
            // Lines follow the rectangle pattern, with the same null-terminated scan.
            foreach (MyLineControl myLineControl in ArrayLines)
            {
                if (myLineControl == null)
                {
                    break;
                }
                if (myLineControl.m_bHasFocus == true)
                {
                    bIsUpdateControls = true;
                }
                if (myLineControl.m_bIsDragging == true)
                {
                    UpdateControls();
                    UpDownLinePosX.Value = myLineControl.m_PosX / CanvasPage.Width * 100;
                    myLineControl.m_PosXRel = Convert.ToDouble(UpDownLinePosX.Value);
                    UpDownLinePosY.Value = myLineControl.m_PosY / CanvasPage.Height * 100;
                    myLineControl.m_PosYRel = Convert.ToDouble(UpDownLinePosY.Value);

                    m_bUpdateControls = true;
                    return;
                }
                else if (myLineControl.m_bIsDraggingXRight == true)
                {
                    // Dragging the right end changes only the length, which is measured against
                    // the canvas width; the X origin stays put.
                    UpdateControls();

                    UpDownLineLength.Value = myLineControl.m_Length / CanvasPage.Width * 100;
                    myLineControl.m_LengthRel = Convert.ToDouble(UpDownLineLength.Value);
                    myLineControl.m_bIsDraggingXRight = false;

                    m_bUpdateControls = true;
                    return;
                }
                else if (myLineControl.m_bIsDraggingYTop == true || myLineControl.m_bIsDraggingYBottom == true)
                {
                    UpdateControls();

                    // Thickness is taken relative to canvas height. For example, a thickness of 8
                    // on an 800-high canvas gives 1 in the thickness field.
                    UpDownLineThickness.Value = myLineControl.m_Thickness / CanvasPage.Height * 100;
                    myLineControl.m_ThicknessRel = Convert.ToDouble(UpDownLineThickness.Value);

                    if (myLineControl.m_bIsDraggingYTop == true)
                    {
                        UpDownLinePosY.Value = myLineControl.m_PosY / CanvasPage.Height * 100;
                        myLineControl.m_PosYRel = Convert.ToDouble(UpDownLinePosY.Value);
                    }
                    myLineControl.m_bIsDraggingXRight = false;
                    myLineControl.m_bIsDraggingYTop = false;
                    myLineControl.m_bIsDraggingYBottom = false;

                    m_bUpdateControls = true;
                    return;
                }
            }
            // This loop has no null check, so every entry of ArrayImages must be non-null when the
            // handler runs.
            foreach (MyImageControl myImageControl in ArrayImages)
            {
                if (myImageControl.m_bHasFocus == true)
                {
                    bIsUpdateControls = true;
                }
                if (myImageControl.m_bIsDragging == true)
                {
                    UpdateControls();
                    // Image positions are rounded to one decimal on a move. For example, 100 / 600
                    // * 100 = 16.666… becomes 16.7, and the rounded value is what reaches
                    // m_PosXRel. The left-edge resize branch below does not round.
                    UpDownImagePosX.Value = Math.Round(myImageControl.m_PosX / CanvasPage.Width * 100, 1);
                    myImageControl.m_PosXRel = Convert.ToDouble(UpDownImagePosX.Value);
                    UpDownImagePosY.Value = Math.Round(myImageControl.m_PosY / CanvasPage.Height * 100, 1);
                    myImageControl.m_PosYRel = Convert.ToDouble(UpDownImagePosY.Value);

                    // Called after the relative fields are stored, so the edge check sees the new
                    // position.
                    CheckImageBlitzer();

                    m_bUpdateControls = true;
                    return;
                }
                // Either horizontal flag resyncs the width. The X origin is resynced only for a
                // left-edge drag, after which both flags are cleared.
                if (myImageControl.m_bIsDraggingX == true || myImageControl.m_bIsDraggingXLeft == true)
                {
                    UpdateControls();

                    UpDownImageWidth.Value = myImageControl.m_Width / CanvasPage.Width * 100;
                    myImageControl.m_WidthRel = Convert.ToDouble(UpDownImageWidth.Value);
                    if (myImageControl.m_bIsDraggingXLeft == true)
                    {
                        UpDownImagePosX.Value = myImageControl.m_PosX / CanvasPage.Width * 100;
                        myImageControl.m_PosXRel = Convert.ToDouble(UpDownImagePosX.Value);
                    }
                    myImageControl.m_bIsDraggingX = false;
                    myImageControl.m_bIsDraggingXLeft = false;

                    CheckImageBlitzer();

                    m_bUpdateControls = true;
                    return;
                }
                else if (myImageControl.m_bIsDraggingYTop == true)
                {
                    // A top-edge drag resyncs only the Y position; no height field is written in
                    // this branch.
                    UpdateControls();
                    UpDownImagePosY.Value = myImageControl.m_PosY / CanvasPage.Height * 100;
                    myImageControl.m_PosYRel = Convert.ToDouble(UpDownImagePosY.Value);
                    myImageControl.m_bIsDraggingYTop = false;

                    CheckImageBlitzer();

                    m_bUpdateControls = true;
                    return;
                }
            }
            // Stamps are scanned as image controls, and a null entry ends this scan.
            foreach (MyImageControl myImageControl in ArrayStamps)
            {
                if (myImageControl == null)
                {
                    break;
                }

                if (myImageControl.m_bHasFocus == true)
                {
                    bIsUpdateControls = true;
                }
                if (myImageControl.m_bIsDragging == true)
                {
                    UpdateControls();
                    UpDownStampPosX.Value = myImageControl.m_PosX / CanvasPage.Width * 100;
                    myImageControl.m_PosXRel = Convert.ToDouble(UpDownStampPosX.Value);
                    UpDownStampPosY.Value = myImageControl.m_PosY / CanvasPage.Height * 100;
                    myImageControl.m_PosYRel = Convert.ToDouble(UpDownStampPosY.Value);

                    m_bUpdateControls = true;
                    return;
                }
                if (myImageControl.m_bIsDraggingX == true || myImageControl.m_bIsDraggingXLeft == true)
                {
                    UpdateControls();

                    UpDownStampWidth.Value = myImageControl.m_Width / CanvasPage.Width * 100;

                    // For stamps the width percentage goes through SetWidth instead of being
                    // assigned to m_WidthRel directly.
                    myImageControl.SetWidth(Convert.ToDouble(UpDownStampWidth.Value));

                    if (myImageControl.m_bIsDraggingXLeft == true)
                    {
                        UpDownStampPosX.Value = myImageControl.m_PosX / CanvasPage.Width * 100;
                        myImageControl.m_PosXRel = Convert.ToDouble(UpDownStampPosX.Value);
                    }
                    myImageControl.m_bIsDraggingX = false;
                    myImageControl.m_bIsDraggingXLeft = false;

                    m_bUpdateControls = true;
                    return;

                }
            }
            // Clip arts stop their scan at a null entry; their resize branch stores m_WidthRel
            // first and then passes that stored value to SetWidth.
            foreach (MyClipArtControl myClipArtControl in ArrayClipArts)
            {
                if (myClipArtControl == null)
                {
                    break;
                }

                if (myClipArtControl.m_bHasFocus == true)
                {
                    bIsUpdateControls = true;
                }

                if (myClipArtControl.m_bIsDragging == true)
                {
                    UpdateControls();
                    UpDownClipArtPosX.Value = myClipArtControl.m_PosX / CanvasPage.Width * 100;
                    myClipArtControl.m_PosXRel = Convert.ToDouble(UpDownClipArtPosX.Value);
                    UpDownClipArtPosY.Value = myClipArtControl.m_PosY / CanvasPage.Height * 100;
                    myClipArtControl.m_PosYRel = Convert.ToDouble(UpDownClipArtPosY.Value);

                    m_bUpdateControls = true;
                    return;
                }
                if (myClipArtControl.m_bIsDraggingX == true || myClipArtControl.m_bIsDraggingXLeft == true)
                {
                    UpdateControls();

                    UpDownClipArtWidth.Value = myClipArtControl.m_Width / CanvasPage.Width * 100;
                    myClipArtControl.m_WidthRel = Convert.ToDouble(UpDownClipArtWidth.Value);
                    myClipArtControl.SetWidth(myClipArtControl.m_WidthRel);

                    if (myClipArtControl.m_bIsDraggingXLeft == true)
                    {
                        UpDownClipArtPosX.Value = myClipArtControl.m_PosX / CanvasPage.Width * 100;
                        myClipArtControl.m_PosXRel = Convert.ToDouble(UpDownClipArtPosX.Value);
                    }
                    myClipArtControl.m_bIsDraggingX = false;
                    myClipArtControl.m_bIsDraggingXLeft = false;

                    m_bUpdateControls = true;
                    return;
                }
            }
            // Texts are synced only while being moved; no resize flags are checked here, and
            // entries must be non-null.
            foreach (MyTextControl myTextControl in ArrayTexts)
            {
                if (myTextControl.m_bHasFocus == true)
                {
                    bIsUpdateControls = true;
                }

                if (myTextControl.m_bIsDragging == true)
                {
                    UpdateControls();
                    UpDownTextPosX.Value = myTextControl.m_PosX / CanvasPage.Width * 100;
                    myTextControl.m_PosXRel = Convert.ToDouble(UpDownTextPosX.Value);
                    UpDownTextPosY.Value = myTextControl.m_PosY / CanvasPage.Height * 100;
                    myTextControl.m_PosYRel = Convert.ToDouble(UpDownTextPosY.Value);

                    m_bUpdateControls = true;
                    return;
                }
            }
            // Month thumbs are synced only while being moved, into their own Days position fields.
            foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
            {
                if (myMonthThumbControl.m_bHasFocus == true)
                {
                    bIsUpdateControls = true;
                }

                if (myMonthThumbControl.m_bIsDragging == true)
                {
                    UpdateControls();
                    UpDownMonthThumbDaysPosX.Value = myMonthThumbControl.m_PosX / CanvasPage.Width * 100;
                    myMonthThumbControl.m_PosXRel = Convert.ToDouble(UpDownMonthThumbDaysPosX.Value);
                    UpDownMonthThumbDaysPosY.Value = myMonthThumbControl.m_PosY / CanvasPage.Height * 100;
                    myMonthThumbControl.m_PosYRel = Convert.ToDouble(UpDownMonthThumbDaysPosY.Value);

                    m_bUpdateControls = true;
                    return;
                }
            }
            // The date controls count only when both dragging and shown. They neither call
            // UpdateControls nor return, so both can update in one event and control still reaches
            // the background-section step.
            if (m_DateControl != null)
            {
                if (m_DateControl.m_bIsDragging == true && m_DateControl.m_bShow == true)
                {
                    if (m_DateControl.m_bHasFocus == true)
                    {
                        bIsUpdateControls = true;
                    }

                    // Focus on a date control counts only inside this dragging-and-shown check.
                    UpDownDaysPosX.Value = m_DateControl.m_PosX / CanvasPage.Width * 100;
                    m_DateControl.m_PosXRel = Convert.ToDouble(UpDownDaysPosX.Value);
                    UpDownDaysPosY.Value = m_DateControl.m_PosY / CanvasPage.Height * 100;
                    m_DateControl.m_PosYRel = Convert.ToDouble(UpDownDaysPosY.Value);
                }
            }
            if (m_DateControl02 != null)
            {
                if (m_DateControl02.m_bIsDragging == true && m_DateControl02.m_bShow == true)
                {
                    if (m_DateControl02.m_bHasFocus == true)
                    {
                        bIsUpdateControls = true;
                    }

                    UpDownDays02PosX.Value = m_DateControl02.m_PosX / CanvasPage.Width * 100;
                    m_DateControl02.m_PosXRel = Convert.ToDouble(UpDownDays02PosX.Value);
                    UpDownDays02PosY.Value = m_DateControl02.m_PosY / CanvasPage.Height * 100;
                    m_DateControl02.m_PosYRel = Convert.ToDouble(UpDownDays02PosY.Value);
                }
            }

            // Background-section dragging runs only when no element visited above has focus, so
            // dragging a selected element never pans the background.
            if (bIsUpdateControls == false)
            {
                if (RadioBackgroundImage.IsChecked == true)
                {
                    // The vertical section slider takes priority; the horizontal one is handled
                    // only while the vertical one is hidden.
                    if (SliderBGImageSectionV.Visibility == Visibility.Visible)
                    {
                        CanvasPage.Cursor = Cursors.SizeNS;
                        if (e.LeftButton == MouseButtonState.Pressed)
                        {
                            // The position is taken relative to the window's parent as a Viewbox.
                            // m_previousMousePosition is stored only while the button is down, so
                            // the first pressed move compares against the last position of the
                            // previous drag.
                            Point position = e.GetPosition(this.Parent as Viewbox);
                            // Moving the mouse upward (Y decreasing) raises the slider by one step
                            // per event, whatever the distance moved. For example, Y 120 → 118
                            // moves Value from 10 to 11 unless Value is already at Maximum.
                            if (position.Y < m_previousMousePosition.Y)
                            {
                                if (SliderBGImageSectionV.Value < SliderBGImageSectionV.Maximum)
                                {
                                    // Raised before the slider changes, unlike the up-down writes
                                    // above, which happen while the flag is false.
                                    m_bUpdateControls = true;
                                    SliderBGImageSectionV.Value++;
                                }
                            }
                            else if (position.Y > m_previousMousePosition.Y)
                            {
                                if (SliderBGImageSectionV.Value > SliderBGImageSectionV.Minimum)
                                {
                                    m_bUpdateControls = true;
                                    SliderBGImageSectionV.Value--;
                                }
                            }
                            m_previousMousePosition = position;
                        }
                    }
                    else if (SliderBGImageSectionH.Visibility == Visibility.Visible)
                    {
                        CanvasPage.Cursor = Cursors.SizeWE;
                        if (e.LeftButton == MouseButtonState.Pressed)
                        {
                            Point position = e.GetPosition(this.Parent as Viewbox);
                            // Horizontally, moving left lowers the value and moving right raises
                            // it, one step per event within Minimum and Maximum.
                            if (position.X < m_previousMousePosition.X)
                            {
                                if (SliderBGImageSectionH.Value > SliderBGImageSectionH.Minimum)
                                {
                                    m_bUpdateControls = true;
                                    SliderBGImageSectionH.Value--;
                                }
                            }
                            else if (position.X > m_previousMousePosition.X)
                            {
                                if (SliderBGImageSectionH.Value < SliderBGImageSectionH.Maximum)
                                {
                                    m_bUpdateControls = true;
                                    SliderBGImageSectionH.Value++;
                                }
                            }
                            m_previousMousePosition = position;
                        }
                    }
                }
            }
            // Reached when no element was moving or resizing, after any date-control sync or
            // slider step.
            m_bUpdateControls = true;
        }

        /// <summary>
        /// Colours the focused image's position and width fields red or green and toggles the
        /// warning text against the whole-page button. Each gap from an image edge to a page edge
        /// is converted as pixels × 25.4 / dPPI, and a gap strictly between 0.05 and 5 in those
        /// units marks a hit; a gap of exactly 0, meaning flush with the edge, or of 5 and above
        /// stays green. For example, m_PosX = 30 at 300 gives 30 × 25.4 / 300 = 2.54, which is red.
        /// </summary>
        private void CheckImageBlitzer()
        {
            bool bIsBlitzer = false;
            // Defaults to 300; the three listed page sizes use 260, where the same 30-pixel gap
            // gives about 2.93.
            double dPPI = 300;

            if (m_sizePage.Equals(m_sizePage_61x41) == true
                || m_sizePage.Equals(m_sizePage_41x61) == true
                || m_sizePage.Equals(m_sizePage_61x61) == true)
            {
                dPPI = 260;
            }

            // Every focused image is checked. With several focused, the colours show the last one,
            // while bIsBlitzer keeps any hit from all of them. With none focused, the field
            // colours stay as they were.
            foreach (MyImageControl myImageControl in ArrayImages)
            {
                if (myImageControl.m_bHasFocus == true)
                {
                    double dInch = myImageControl.m_PosX * 25.4 / dPPI;
                    if (dInch > 0.05 && dInch < 5)
                    {
                        UpDownImagePosX.Background = new SolidColorBrush(Colors.Red);
                        bIsBlitzer = true;
                    }
                    else
                    {
                        UpDownImagePosX.Background = new SolidColorBrush(Colors.Green);
                    }
                    // The right gap is the canvas width minus the image's right edge, m_PosX +
                    // m_Width.
                    double dInchRight = (CanvasPage.Width - (myImageControl.m_PosX + myImageControl.m_Width)) * 25.4 / dPPI;
                    if (dInchRight > 0.05 && dInchRight < 5)
                    {
                        UpDownImageWidth.Background = new SolidColorBrush(Colors.Red);
                        // A right-gap hit colours both the width field and the X field red.
                        UpDownImagePosX.Background = new SolidColorBrush(Colors.Red);
                        bIsBlitzer = true;
                    }
                    else
                    {
                        // When the right gap is fine, X is recoloured from the left gap alone. So
                        // the X field ends red if either horizontal gap hits, while the width
                        // field reflects only the right gap.
                        UpDownImageWidth.Background = new SolidColorBrush(Colors.Green);
                        if (dInch > 0.05 && dInch < 5)
                        {
                            UpDownImagePosX.Background = new SolidColorBrush(Colors.Red);
                            bIsBlitzer = true;
                        }
                        else
                        {
                            UpDownImagePosX.Background = new SolidColorBrush(Colors.Green);
                        }
                    }
                    dInch = myImageControl.m_PosY * 25.4 / dPPI;
                    if (dInch > 0.05 && dInch < 5)
                    {
                        UpDownImagePosY.Background = new SolidColorBrush(Colors.Red);
                        bIsBlitzer = true;
                    }
                    else
                    {
                        UpDownImagePosY.Background = new SolidColorBrush(Colors.Green);
                    }
                    // The bottom gap uses m_dHeight. Its else-if re-tests the top gap, so the Y
                    // field ends red if either vertical gap hits.
                    double dInchBottom = (CanvasPage.Height - (myImageControl.m_PosY + myImageControl.m_dHeight)) * 25.4 / dPPI;
                    if (dInchBottom > 0.05 && dInchBottom < 5)
                    {
                        UpDownImagePosY.Background = new SolidColorBrush(Colors.Red);
                        bIsBlitzer = true;
                    }
                    else if (dInch > 0.05 && dInch < 5)
                    {
                        UpDownImagePosY.Background = new SolidColorBrush(Colors.Red);
                        bIsBlitzer = true;
                    }
                    else
                    {
                        UpDownImagePosY.Background = new SolidColorBrush(Colors.Green);
                    }
                }
            }
            // With any hit, the warning text is shown and the whole-page button is collapsed. With
            // no hit, including when no image is focused, the text is collapsed and the button is
            // shown.
            TextInfoBlitzer.Visibility = (bIsBlitzer ? Visibility.Visible : Visibility.Collapsed);
            ButtonInfoImageWholePage.Visibility = (!bIsBlitzer ? Visibility.Visible : Visibility.Collapsed);
        }
    }
}
