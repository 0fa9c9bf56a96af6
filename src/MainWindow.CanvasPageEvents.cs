/*
 * Handles keyboard and mouse events on the calendar page canvas, working on the per-type element
 * lists (ArrayImages, ArrayRectangles, ArrayLines, ArrayStamps, ArrayClipArts, ArrayTexts,
 * ArrayMonthThumbs) and the two date controls. Delete removes the focused element. A right-button
 * release ends an image crop. A left-button press either samples a pixel colour (pipette mode) or
 * moves the selection to whichever element has set its own m_bMouseLeftButtonDown flag. A mouse
 * move copies an element's drag or resize result into the matching up-down spinners as a
 * percentage of the canvas size. SetMyZIndex assigns the stacking order of all elements.
 */
using CalendarDesigner;
using GraphObjects;
using Microsoft.Win32;
using System;
using System.Management;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Time;
using Uploading;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Only the Delete key does anything. The lists are searched in a fixed order: images,
        /// month thumbs, stamps, cliparts, rectangles, lines. The first element with m_bHasFocus is
        /// deleted and the method returns, so one key press deletes at most one element. Texts and
        /// the date controls are never checked here.
        /// </summary>
        private void ViewBox01_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(System.Windows.Input.Key.Delete))
            {
                // Returning right after the delete also means the list is not enumerated again
                // after DeleteImage may have changed it.
                foreach (MyImageControl myImage in ArrayImages)
                    if (myImage.m_bHasFocus)
                    {
                        DeleteImage(myImage);
                        return;
                    }
                foreach (MyMonthThumbControl myMonthThumb in ArrayMonthThumbs)
                    if (myMonthThumb.m_bHasFocus)
                    {
                        DeleteMonthThumb(myMonthThumb);
                        return;
                    }
                foreach (MyImageControl myStamp in ArrayStamps)
                    if (myStamp.m_bHasFocus)
                    {
                        DeleteStamp(myStamp);
                        return;
                    }
                foreach (MyClipArtControl myClipArt in ArrayClipArts)
                    if (myClipArt.m_bHasFocus)
                    {
                        DeleteClipart(myClipArt);
                        return;
                    }
                foreach (MyRectangleControl myRectangle in ArrayRectangles)
                    if (myRectangle.m_bHasFocus)
                    {
                        DeleteRectangle(myRectangle);
                        return;
                    }
                foreach (MyLineControl myLine in ArrayLines)
                    if (myLine.m_bHasFocus)
                    {
                        DeleteLine(myLine);
                        return;
                    }
            }
        }

        /// <summary>
        /// Only the first image found in crop mode is ended; the break stops the search, so any
        /// other image still cropping is left as it is.
        /// </summary>
        private void CanvasPage_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            foreach (MyImageControl myImage in ArrayImages)
                if (myImage.m_bIsCropping)
                {
                    myImage.EndCropping();
                    break;

                }
        }

        #region CanvasPage

        /// <summary>
        /// In pipette mode the click samples the rendered colour under the pointer instead of
        /// changing the selection.
        /// </summary>
        private void CanvasPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_bPipetteEnabled)
            {
                try
                {
                    Point pos = e.GetPosition(CanvasPage);
                    // Convert.ToInt32 rounds half to even, so a position of 10.5 becomes 10 and
                    // 11.5 becomes 12.
                    int nX = Convert.ToInt32(pos.X);
                    int nY = Convert.ToInt32(pos.Y);

                    // The bitmap is created on the first pipette click, sized from
                    // CanvasPage.Width and Height at that moment, and then reused. At 96 dpi one
                    // bitmap pixel equals one device-independent unit, so the canvas position maps
                    // directly to a pixel.
                    if (m_RenderTargetBitmap == null)
                    {
                        m_RenderTargetBitmap = new RenderTargetBitmap(Convert.ToInt32(CanvasPage.Width), Convert.ToInt32(CanvasPage.Height), 96d, 96d, System.Windows.Media.PixelFormats.Default);
                    }
                    // The canvas is rendered again on every click, so the sample shows the current
                    // content and not the content at the time the bitmap was created.
                    m_RenderTargetBitmap.Render(CanvasPage);

                    // Crops a single 1×1 pixel at the click point. A point outside the bitmap
                    // throws, and the catch below reports the error.
                    CroppedBitmap cb = new CroppedBitmap(m_RenderTargetBitmap, new Int32Rect(nX, nY, 1, 1));

                    byte[] Pixels = new byte[4];

                    // One pixel of four bytes gives a stride of 4. The bytes come out in blue,
                    // green, red, alpha order, which is why index 2 is read as red and index 0 as
                    // blue. Alpha is ignored.
                    cb.CopyPixels(Pixels, 4, 0); //4 is stride

                    UpDownColorRed.Value = Pixels[2];
                    UpDownColorGreen.Value = Pixels[1];
                    UpDownColorBlue.Value = Pixels[0];

                    // Runs only after all three spinners hold the sampled values, so the colour
                    // added is built from the new red, green and blue.
                    onAddSelfDefinedColor();
                }
                catch (Exception ex)
                {
                    // The method name is put in front of the exception text in a message box shown
                    // over the main window.
                    Xceed.Wpf.Toolkit.MessageBox.Show(App.Current.MainWindow, "CanvasPage_MouseLeftButtonDown:\n" + ex.Message);
                }
            }
            else
                SetCanvasPageMouseLeftButtonDown();
        }

        /// <summary>
        /// Works in two phases. First every element loses focus. Then the first element in each
        /// list whose m_bMouseLeftButtonDown flag is set gets focus. Element controls must set that
        /// flag before this runs, and this method clears it again. If nothing takes focus, the
        /// editor switches to the page background panels.
        /// </summary>
        private void SetCanvasPageMouseLeftButtonDown()
        {
            try
            {
                // A date control keeps its focus only if the click started on it. Both flags are
                // then reset, so the next click is judged fresh.
                if (!m_DateControl.m_bMouseLeftButtonDown)
                    m_DateControl.m_bHasFocus = false;
                if (!m_DateControl02.m_bMouseLeftButtonDown)
                    m_DateControl02.m_bHasFocus = false;

                m_DateControl.m_bMouseLeftButtonDown = m_DateControl02.m_bMouseLeftButtonDown = false;

                // Texts and month thumbs are only unfocused here. The loops below never give them
                // focus again.
                foreach (MyTextControl MyText in ArrayTexts)
                {
                    MyText.m_bHasFocus = false;
                }
                foreach (MyMonthThumbControl MyMonthThumb in ArrayMonthThumbs)
                {
                    MyMonthThumb.m_bHasFocus = false;
                }
                foreach (MyRectangleControl MyRectangle in ArrayRectangles)
                {
                    MyRectangle.m_bHasFocus = false;
                }
                foreach (MyLineControl MyLine in ArrayLines)
                {
                    MyLine.m_bHasFocus = false;
                }
                foreach (MyImageControl MyImage in ArrayImages)
                {
                    MyImage.m_bHasFocus = false;
                    // Clicking the canvas also ends any image's crop mode. The crop buttons are
                    // hidden and the crop-shape radio buttons enabled again, to match.
                    MyImage.NoCropping();
                }
                ButtonImageStartCropping.Visibility = ButtonImageNoCropping.Visibility = System.Windows.Visibility.Hidden;
                RadioCropImage_Free.IsEnabled = RadioCropImage_Ellipse.IsEnabled = RadioCropImage_Rect.IsEnabled = true;

                foreach (MyImageControl MyStamp in ArrayStamps)
                {
                    MyStamp.m_bHasFocus = false;
                }
                foreach (MyClipArtControl MyClipArt in ArrayClipArts)
                {
                    MyClipArt.m_bHasFocus = false;
                }

                // These flags record whether any element took focus, so the background branch
                // below runs only when nothing was hit.
                bool bRectangleFocus = false;
                bool bLineFocus = false;
                bool bImageFocus = false;
                bool bStampFocus = false;
                bool bClipArtFocus = false;

                // Each loop stops at its first hit, but the lists are scanned on their own. If a
                // rectangle and an image both had the flag set, both would end up focused.
                // Clearing m_bMouseLeftButtonDown uses up the click, so it is not handled twice.
                foreach (MyRectangleControl MyRectangle in ArrayRectangles)
                {
                    if (MyRectangle.m_bMouseLeftButtonDown)
                    {
                        MyRectangle.m_bHasFocus = true;
                        UpdateActivation(true);
                        UpdateControls();
                        MyRectangle.Focus();
                        MyRectangle.m_bMouseLeftButtonDown = false;
                        bRectangleFocus = true;
                        break;
                    }
                }
                foreach (MyLineControl MyLine in ArrayLines)
                {
                    if (MyLine.m_bMouseLeftButtonDown)
                    {
                        MyLine.m_bHasFocus = true;
                        UpdateActivation(true);
                        UpdateControls();
                        MyLine.Focus();
                        MyLine.m_bMouseLeftButtonDown = false;
                        bLineFocus = true;
                        break;
                    }
                }
                foreach (MyImageControl MyImage in ArrayImages)
                {
                    if (MyImage.m_bMouseLeftButtonDown)
                    {
                        MyImage.m_bHasFocus = true;
                        UpdateActivation(true);
                        UpdateControls();
                        MyImage.Focus();
                        MyImage.m_bMouseLeftButtonDown = false;
                        bImageFocus = true;
                        // Only images call CheckImageBlitzer when they gain focus; the other
                        // element types do not.
                        CheckImageBlitzer();
                        break;
                    }
                }
                foreach (MyImageControl MyStamp in ArrayStamps)
                {
                    if (MyStamp.m_bMouseLeftButtonDown)
                    {
                        MyStamp.m_bHasFocus = true;
                        UpdateActivation(true);
                        UpdateControls();
                        MyStamp.Focus();
                        MyStamp.m_bMouseLeftButtonDown = false;
                        bStampFocus = true;
                        break;
                    }
                }
                foreach (MyClipArtControl MyClipArt in ArrayClipArts)
                {
                    if (MyClipArt.m_bMouseLeftButtonDown)
                    {
                        MyClipArt.m_bHasFocus = true;
                        UpdateActivation(true);
                        UpdateControls();
                        MyClipArt.Focus();
                        MyClipArt.m_bMouseLeftButtonDown = false;
                        bClipArtFocus = true;
                        break;
                    }
                }

                // With no element and neither date control focused, the page itself is being
                // edited. The colour and font panels are hidden, the expanders and the copy/paste
                // panel are shown, and the background expander gets keyboard focus.
                if (!bRectangleFocus && !bLineFocus && !bImageFocus && !bStampFocus && !bClipArtFocus && !m_DateControl.m_bHasFocus && !m_DateControl02.m_bHasFocus)
                {
                    UpdateActivation(true);

                    PanelEditorSelectColors.Visibility = PanelEditorSelectFont.Visibility = System.Windows.Visibility.Hidden;
                    PanelEditorExpanders.Visibility = Panel_ObjectCopyPaste.Visibility = System.Windows.Visibility.Visible;
                    ExpanderBackground.Focus();
                }

            }
            catch (Exception ex)
            {
                // Errors here are logged through AddError under this method's name, with no
                // message box.
                AddError("SetCanvasPageMouseLeftButtonDown", ex.Message);
            }
        }

        /// <summary>
        /// Assigns Canvas z-indices from a running counter that starts at 1 and goes up once for
        /// every element, whether or not that element already had a value. An element whose stored
        /// m_nZIndex is non-zero keeps it. Example: two rectangles with 0 and a line with stored 7
        /// give rect1=1 and rect2=2, the line stays 7, and the counter moves on to 4.
        /// </summary>
        private void SetMyZIndex(bool bIsTemplate)
        {
            try
            {
                int nZIndex = 1;

                // With every stored value at 0, the bottom-to-top order is rectangles, lines,
                // images, stamps, cliparts, texts, month thumbs, then the two date controls.
                foreach (MyRectangleControl MyRectangle in ArrayRectangles)
                {
                    if (MyRectangle.m_nZIndex.Equals(0))
                        MyRectangle.m_nZIndex = nZIndex;
                    Canvas.SetZIndex(MyRectangle, MyRectangle.m_nZIndex);
                    nZIndex++;
                }
                foreach (MyLineControl MyLine in ArrayLines)
                {
                    if (MyLine.m_nZIndex.Equals(0))
                        MyLine.m_nZIndex = nZIndex;
                    Canvas.SetZIndex(MyLine, MyLine.m_nZIndex);
                    nZIndex++;
                }
                foreach (MyImageControl MyImage in ArrayImages)
                {
                    if (MyImage.m_nZIndex.Equals(0))
                        MyImage.m_nZIndex = nZIndex;
                    Canvas.SetZIndex(MyImage, MyImage.m_nZIndex);
                    nZIndex++;
                }
                foreach (MyImageControl MyStamp in ArrayStamps)
                {
                    if (MyStamp.m_nZIndex.Equals(0))
                        MyStamp.m_nZIndex = nZIndex;
                    Canvas.SetZIndex(MyStamp, MyStamp.m_nZIndex);
                    nZIndex++;
                }
                foreach (MyClipArtControl MyClipArt in ArrayClipArts)
                {
                    if (MyClipArt.m_nZIndex.Equals(0))
                        MyClipArt.m_nZIndex = nZIndex;
                    Canvas.SetZIndex(MyClipArt, MyClipArt.m_nZIndex);
                    nZIndex++;
                }
                foreach (MyTextControl MyText in ArrayTexts)
                {
                    if (MyText.m_nZIndex.Equals(0))
                        MyText.m_nZIndex = nZIndex;
                    Canvas.SetZIndex(MyText, MyText.m_nZIndex);
                    nZIndex++;
                }
                foreach (MyMonthThumbControl MyMonthThumb in ArrayMonthThumbs)
                {
                    if (MyMonthThumb.m_nZIndex.Equals(0))
                        MyMonthThumb.m_nZIndex = nZIndex;
                    Canvas.SetZIndex(MyMonthThumb, MyMonthThumb.m_nZIndex);
                    nZIndex++;
                }
                if (m_DateControl.m_nZIndex.Equals(0))
                    m_DateControl.m_nZIndex = nZIndex;
                Canvas.SetZIndex(m_DateControl, m_DateControl.m_nZIndex);
                nZIndex++;
                if (m_DateControl02.m_nZIndex.Equals(0))
                    m_DateControl02.m_nZIndex = nZIndex;
                Canvas.SetZIndex(m_DateControl02, m_DateControl02.m_nZIndex);
                nZIndex++;

                // The background border and CanvasBinding take the last two counter values. They
                // sit above every element numbered by the counter, though an element with a larger
                // stored m_nZIndex can still be above them.
                Canvas.SetZIndex(m_BG_Border, nZIndex);
                nZIndex++;
                Canvas.SetZIndex(CanvasBinding, nZIndex);
            }
            catch (Exception ex)
            {
                AddError("SetZIndex", ex.Message);
            }
        }

        /// <summary>
        /// Runs on every mouse move and does nothing in pipette mode. The element controls move or
        /// resize themselves and set their m_bIsDragging* flags. This handler turns pixel values
        /// into percentages of the canvas, for example m_PosX 150 on a width of 600 gives 25, and
        /// writes them to the spinners. m_bUpdateControls is false while the spinners are written
        /// and is set back to true on every exit after the pipette check.
        /// </summary>
        private void CanvasPage_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_bPipetteEnabled)
                return;

            m_bUpdateControls = false;
            // Only the first element found dragging or resizing is handled. Each branch returns,
            // so later lists are not examined on that move.
            foreach (MyRectangleControl MyRectangle in ArrayRectangles)
            {
                // A null entry ends the scan of this list only (break, not continue). The later
                // lists are still checked.
                if (MyRectangle == null)
                    break;

                if (MyRectangle.m_bIsDragging)
                {
                    UpdateControls();

                    UpDownRectanglePosX.Value = MyRectangle.m_PosX / CanvasPage.Width * 100;
                    // The relative position is read back from the spinner, so the stored value
                    // matches what the spinner accepted and shows.
                    MyRectangle.m_PosXRel = Convert.ToDouble(UpDownRectanglePosX.Value);
                    UpDownRectanglePosY.Value = MyRectangle.m_PosY / CanvasPage.Height * 100;
                    MyRectangle.m_PosYRel = Convert.ToDouble(UpDownRectanglePosY.Value);

                    m_bUpdateControls = true;
                    return;
                }
                // Resize flags are cleared after one move is reported, unlike m_bIsDragging, which
                // is left set. Dragging the left edge changes the position as well as the width,
                // so X is updated too.
                if (MyRectangle.m_bIsDraggingXRight || MyRectangle.m_bIsDraggingXLeft)
                {
                    UpdateControls();

                    UpDownRectangleWidth.Value = MyRectangle.m_Width / CanvasPage.Width * 100;
                    MyRectangle.m_WidthRel = Convert.ToDouble(UpDownRectangleWidth.Value);
                    if (MyRectangle.m_bIsDraggingXLeft)
                    {
                        UpDownRectanglePosX.Value = MyRectangle.m_PosX / CanvasPage.Width * 100;
                        MyRectangle.m_PosXRel = Convert.ToDouble(UpDownRectanglePosX.Value);
                    }
                    MyRectangle.m_bIsDraggingXRight = MyRectangle.m_bIsDraggingXLeft = false;
                    m_bUpdateControls = true;
                    return;
                }
                if (MyRectangle.m_bIsDraggingYTop || MyRectangle.m_bIsDraggingYBottom)
                {
                    UpdateControls();

                    UpDownRectangleHeight.Value = MyRectangle.m_Height / CanvasPage.Height * 100;
                    MyRectangle.m_HeightRel = Convert.ToDouble(UpDownRectangleHeight.Value);
                    if (MyRectangle.m_bIsDraggingYTop)
                    {
                        UpDownRectanglePosY.Value = MyRectangle.m_PosY / CanvasPage.Height * 100;
                        MyRectangle.m_PosYRel = Convert.ToDouble(UpDownRectanglePosY.Value);
                    }
                    // A vertical resize clears the horizontal flags as well, so a diagonal resize
                    // is reported once through this branch.
                    MyRectangle.m_bIsDraggingXRight = MyRectangle.m_bIsDraggingXLeft = MyRectangle.m_bIsDraggingYTop = MyRectangle.m_bIsDraggingYBottom = false;
                    m_bUpdateControls = true;
                    return;
                }
            }
            foreach (MyLineControl MyLine in ArrayLines)
            {
                if (MyLine == null)
                    break;

                if (MyLine.m_bIsDragging)
                {
                    UpdateControls();

                    UpDownLinePosX.Value = MyLine.m_PosX / CanvasPage.Width * 100;
                    MyLine.m_PosXRel = Convert.ToDouble(UpDownLinePosX.Value);
                    UpDownLinePosY.Value = MyLine.m_PosY / CanvasPage.Height * 100;
                    MyLine.m_PosYRel = Convert.ToDouble(UpDownLinePosY.Value);

                    m_bUpdateControls = true;
                    return;
                }
                // For a line, the right handle changes its length, stored relative to the canvas
                // width. The top and bottom handles change its thickness, stored relative to the
                // canvas height.
                if (MyLine.m_bIsDraggingXRight)
                {
                    UpdateControls();

                    UpDownLineLength.Value = MyLine.m_Length / CanvasPage.Width * 100;
                    MyLine.m_LengthRel = Convert.ToDouble(UpDownLineLength.Value);

                    MyLine.m_bIsDraggingXRight = false;
                    m_bUpdateControls = true;
                    return;
                }
                if (MyLine.m_bIsDraggingYTop || MyLine.m_bIsDraggingYBottom)
                {
                    UpdateControls();

                    UpDownLineThickness.Value = MyLine.m_Thickness / CanvasPage.Height * 100;
                    MyLine.m_ThicknessRel = Convert.ToDouble(UpDownLineThickness.Value);

                    if (MyLine.m_bIsDraggingYTop)
                    {
                        UpDownLinePosY.Value = MyLine.m_PosY / CanvasPage.Height * 100;
                        MyLine.m_PosYRel = Convert.ToDouble(UpDownLinePosY.Value);
                    }
                    MyLine.m_bIsDraggingXRight = MyLine.m_bIsDraggingYTop = MyLine.m_bIsDraggingYBottom = false;
                    m_bUpdateControls = true;
                    return;
                }
            }

            // Image entries are not null-checked, unlike rectangles, lines, stamps and cliparts.
            foreach (MyImageControl MyImage in ArrayImages)
            {
                if (MyImage.m_bIsDragging)
                {
                    UpdateControls();

                    // Image drag positions are rounded to one decimal place. For example, 123 /
                    // 700 × 100 = 17.571… becomes 17.6. Resize values below are not rounded.
                    UpDownImagePosX.Value = Math.Round(MyImage.m_PosX / CanvasPage.Width * 100, 1);
                    MyImage.m_PosXRel = Convert.ToDouble(UpDownImagePosX.Value);
                    UpDownImagePosY.Value = Math.Round(MyImage.m_PosY / CanvasPage.Height * 100, 1);
                    MyImage.m_PosYRel = Convert.ToDouble(UpDownImagePosY.Value);

                    CheckImageBlitzer();
                    m_bUpdateControls = true;
                    return;
                }
                if (MyImage.m_bIsDraggingX || MyImage.m_bIsDraggingXLeft)
                {
                    UpdateControls();

                    UpDownImageWidth.Value = MyImage.m_Width / CanvasPage.Width * 100;
                    MyImage.m_WidthRel = Convert.ToDouble(UpDownImageWidth.Value);
                    if (MyImage.m_bIsDraggingXLeft)
                    {
                        UpDownImagePosX.Value = MyImage.m_PosX / CanvasPage.Width * 100;
                        MyImage.m_PosXRel = Convert.ToDouble(UpDownImagePosX.Value);
                    }

                    MyImage.m_bIsDraggingX = MyImage.m_bIsDraggingXLeft = false;

                    CheckImageBlitzer();
                    m_bUpdateControls = true;
                    return;
                }

                // A top-edge drag updates only the Y position here; no height spinner is written
                // for images.
                if (MyImage.m_bIsDraggingYTop)
                {
                    UpdateControls();
                    UpDownImagePosY.Value = MyImage.m_PosY / CanvasPage.Height * 100;
                    MyImage.m_PosYRel = Convert.ToDouble(UpDownImagePosY.Value);

                    MyImage.m_bIsDraggingYTop = false;

                    CheckImageBlitzer();
                    m_bUpdateControls = true;
                    return;
                }
            }

            foreach (MyImageControl MyStamp in ArrayStamps)
            {
                if (MyStamp == null)
                    break;

                if (MyStamp.m_bIsDragging)
                {
                    UpdateControls();

                    UpDownStampPosX.Value = MyStamp.m_PosX / CanvasPage.Width * 100;
                    MyStamp.m_PosXRel = Convert.ToDouble(UpDownStampPosX.Value);
                    UpDownStampPosY.Value = MyStamp.m_PosY / CanvasPage.Height * 100;
                    MyStamp.m_PosYRel = Convert.ToDouble(UpDownStampPosY.Value);

                    m_bUpdateControls = true;
                    return;
                }
                if (MyStamp.m_bIsDraggingX || MyStamp.m_bIsDraggingXLeft)
                {
                    UpdateControls();

                    UpDownStampWidth.Value = MyStamp.m_Width / CanvasPage.Width * 100;
                    // For stamps the width percentage goes through SetWidth and is not assigned to
                    // m_WidthRel directly.
                    MyStamp.SetWidth(Convert.ToDouble(UpDownStampWidth.Value));
                    if (MyStamp.m_bIsDraggingXLeft)
                    {
                        UpDownStampPosX.Value = MyStamp.m_PosX / CanvasPage.Width * 100;
                        MyStamp.m_PosXRel = Convert.ToDouble(UpDownStampPosX.Value);
                    }
                    MyStamp.m_bIsDraggingX = MyStamp.m_bIsDraggingXLeft = false;
                    m_bUpdateControls = true;
                    return;
                }
            }

            foreach (MyClipArtControl MyClipart in ArrayClipArts)
            {
                if (MyClipart == null)
                    break;

                if (MyClipart.m_bIsDragging)
                {
                    UpdateControls();

                    UpDownClipArtPosX.Value = MyClipart.m_PosX / CanvasPage.Width * 100;
                    MyClipart.m_PosXRel = Convert.ToDouble(UpDownClipArtPosX.Value);
                    UpDownClipArtPosY.Value = MyClipart.m_PosY / CanvasPage.Height * 100;
                    MyClipart.m_PosYRel = Convert.ToDouble(UpDownClipArtPosY.Value);

                    m_bUpdateControls = true;
                    return;
                }
                if (MyClipart.m_bIsDraggingX || MyClipart.m_bIsDraggingXLeft)
                {
                    UpdateControls();

                    UpDownClipArtWidth.Value = MyClipart.m_Width / CanvasPage.Width * 100;
                    MyClipart.m_WidthRel = Convert.ToDouble(UpDownClipArtWidth.Value);
                    // For cliparts the width percentage is stored in m_WidthRel and also passed to
                    // SetWidth.
                    MyClipart.SetWidth(MyClipart.m_WidthRel);
                    if (MyClipart.m_bIsDraggingXLeft)
                    {
                        UpDownClipArtPosX.Value = MyClipart.m_PosX / CanvasPage.Width * 100;
                        MyClipart.m_PosXRel = Convert.ToDouble(UpDownClipArtPosX.Value);
                    }
                    MyClipart.m_bIsDraggingX = MyClipart.m_bIsDraggingXLeft = false;
                    m_bUpdateControls = true;
                    return;
                }
            }

            // Texts and month thumbs are only moved, so only their position spinners are updated.
            foreach (MyTextControl MyText in ArrayTexts)
            {
                if (MyText.m_bIsDragging)
                {
                    UpdateControls();

                    UpDownTextPosX.Value = MyText.m_PosX / CanvasPage.Width * 100;
                    MyText.m_PosXRel = Convert.ToDouble(UpDownTextPosX.Value);
                    UpDownTextPosY.Value = MyText.m_PosY / CanvasPage.Height * 100;
                    MyText.m_PosYRel = Convert.ToDouble(UpDownTextPosY.Value);

                    m_bUpdateControls = true;
                    return;
                }
            }

            foreach (MyMonthThumbControl MyMonthThumb in ArrayMonthThumbs)
            {
                if (MyMonthThumb.m_bIsDragging)
                {
                    UpdateControls();

                    UpDownMonthThumbDaysPosX.Value = MyMonthThumb.m_PosX / CanvasPage.Width * 100;
                    MyMonthThumb.m_PosXRel = Convert.ToDouble(UpDownMonthThumbDaysPosX.Value);
                    UpDownMonthThumbDaysPosY.Value = MyMonthThumb.m_PosY / CanvasPage.Height * 100;
                    MyMonthThumb.m_PosYRel = Convert.ToDouble(UpDownMonthThumbDaysPosY.Value);

                    m_bUpdateControls = true;
                    return;
                }
            }
            // The date controls are checked only for null and m_bShow. Neither calls
            // UpdateControls nor returns, so both can update their spinners on the same move.
            if (m_DateControl != null && m_DateControl.m_bIsDragging && m_DateControl.m_bShow)
            {
                UpDownDaysPosX.Value = m_DateControl.m_PosX / CanvasPage.Width * 100;
                m_DateControl.m_PosXRel = Convert.ToDouble(UpDownDaysPosX.Value);
                UpDownDaysPosY.Value = m_DateControl.m_PosY / CanvasPage.Height * 100;
                m_DateControl.m_PosYRel = Convert.ToDouble(UpDownDaysPosY.Value);
            }
            if (m_DateControl02 != null && m_DateControl02.m_bIsDragging && m_DateControl02.m_bShow)
            {
                UpDownDays02PosX.Value = m_DateControl02.m_PosX / CanvasPage.Width * 100;
                m_DateControl02.m_PosXRel = Convert.ToDouble(UpDownDays02PosX.Value);
                UpDownDays02PosY.Value = m_DateControl02.m_PosY / CanvasPage.Height * 100;
                m_DateControl02.m_PosYRel = Convert.ToDouble(UpDownDays02PosY.Value);
            }
            // Reached when no list element matched, including after any date-control update.
            m_bUpdateControls = true;
        }
        #endregion CanvasPage
    }
}
