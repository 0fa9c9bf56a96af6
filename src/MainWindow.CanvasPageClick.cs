/*
 * Handles mouse and keyboard input on the design canvas and sets the stacking order of its
 * elements. The Delete key removes one focused element. A double-click on a focused image opens
 * the image picker. Releasing the right button ends an active crop. A left click either samples a
 * pixel color (pipette mode) or moves focus. Focus is tracked by two flags on each element,
 * m_bHasFocus and m_bMouseLeftButtonDown. SetCanvasPageMouseLeftButtonDown reads and clears the
 * press flag and turns it into focus, which the Delete and double-click handlers then read.
 * SetMyZIndex gives every element a stacking index.
 */
namespace Designer
{
    public partial class MainWindow : System.Windows.Window
    {
        // Keyboard Control over Elements
        private void ViewBox01_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only the Delete key is handled. Collections are searched in a fixed order: images,
            // month thumbs, stamps, cliparts, rectangles, lines. Texts and date controls are not
            // searched here.
            if (e.Key.Equals(System.Windows.Input.Key.Delete))
            {
                // Each loop returns right after its delete call. So at most one element is removed
                // per key press, even if several carry the focus flag, and no loop keeps
                // enumerating after a delete.
                foreach (MyImageControl obj in ArrayImages)
                {
                    if (obj.m_bHasFocus)
                    {
                        DeleteImage(obj);
                        return;
                    }
                }
                foreach (MyMonthThumbControl obj in ArrayMonthThumbs)
                {
                    if (obj.m_bHasFocus)
                    {
                        DeleteMonthThumb(obj);
                        return;
                    }
                }
                foreach (MyImageControl obj in ArrayStamps)
                {
                    if (obj.m_bHasFocus)
                    {
                        DeleteStamp(obj);
                        return;
                    }
                }
                foreach (MyClipArtControl obj in ArrayClipArts)
                {
                    if (obj.m_bHasFocus)
                    {
                        DeleteClipart(obj);
                        return;
                    }
                }
                foreach (MyRectangleControl obj in ArrayRectangles)
                {
                    if (obj.m_bHasFocus)
                    {
                        DeleteRectangle(obj);
                        return;
                    }
                }
                foreach (MyLineControl obj in ArrayLines)
                {
                    if (obj.m_bHasFocus)
                    {
                        DeleteLine(obj);
                        return;
                    }
                }
            }
        }


        // Opens browser dialog when double clicked on an image
        private void ViewBox01_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only images are checked, and only the first one with focus acts. A double-click
            // anywhere else on the canvas does nothing.
            foreach (MyImageControl objImageControl in ArrayImages)
            {
                if (objImageControl.m_bHasFocus == true)
                {
                    // The press and drag flags are cleared before the dialog opens. This keeps the
                    // image from staying in a pressed or dragging state while the dialog has the
                    // mouse.
                    objImageControl.m_bMouseLeftButtonDown = false;
                    objImageControl.m_bIsDragging = false;
                    objImageControl.m_bIsDraggingX = false;
                    objImageControl.m_bIsDraggingXLeft = false;
                    OnOpenImage();
                    return;
                }
            }
        }


        private void CanvasPage_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Ends cropping on the first image found cropping and stops, so at most one crop is
            // ended per release.
            foreach (MyImageControl myImageControl in this.ArrayImages)
            {
                if (myImageControl.m_bIsCropping)
                {
                    myImageControl.EndCropping();
                    return;
                }
            }
        }


        private void CanvasPage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // In pipette mode a click reads the color under the cursor instead of changing focus.
            if (m_bPipetteEnabled)
            {
                try
                {
                    // get Position on Canvas
                    System.Windows.Point objPoint = e.GetPosition((System.Windows.IInputElement)CanvasPage);
                    // Convert.ToInt32 rounds to the nearest integer and sends halves to the even
                    // number. For example, X = 10.5 gives 10 and X = 11.5 gives 12.
                    int xpos = System.Convert.ToInt32(objPoint.X);
                    int ypos = System.Convert.ToInt32(objPoint.Y);
                    // The bitmap is created once, sized from CanvasPage.Width and Height at first
                    // use, and then reused. It is rendered again on every click, so it shows the
                    // current canvas content.
                    if (m_RenderTargetBitmap == null)
                    {
                        // At 96 DPI one canvas unit maps to one pixel, so the rounded canvas
                        // position can be used directly as a pixel coordinate.
                        m_RenderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(System.Convert.ToInt32(CanvasPage.Width), System.Convert.ToInt32(CanvasPage.Height), 96.0, 96.0, System.Windows.Media.PixelFormats.Default);
                    }
                    m_RenderTargetBitmap.Render(CanvasPage);
                    // Create a crop and copy pixel to a byte array
                    System.Windows.Media.Imaging.CroppedBitmap objCroppedBitmap = new System.Windows.Media.Imaging.CroppedBitmap(m_RenderTargetBitmap, new System.Windows.Int32Rect(xpos, ypos, 1, 1));
                    // RenderTargetBitmap stores pixels as Pbgra32: four bytes per pixel in blue,
                    // green, red, alpha order. A 1x1 crop therefore needs a 4-byte buffer with a
                    // stride of 4.
                    byte[] pixels = new byte[4];
                    objCroppedBitmap.CopyPixels(pixels, 4, 0);
                    // Read the extracted RGB Color Values
                    UpDownColorRed.Value = System.Convert.ToDouble(pixels[2]);
                    UpDownColorGreen.Value = System.Convert.ToDouble(pixels[1]);
                    UpDownColorBlue.Value = System.Convert.ToDouble(pixels[0]);
                    // Called only after all three channel values have been set from the sample.
                    onAddSelfDefinedColor();
                }
                catch (System.Exception ex)
                {
                    // Here a failure is shown to the user in a message box.
                    // SetCanvasPageMouseLeftButtonDown, by contrast, only logs through AddError.
                    Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "CanvasPage_MouseLeftButtonDown:\n" + ex.Message);
                }
            }
            else
            {
                SetCanvasPageMouseLeftButtonDown();
            }
        }


        /// <summary>
        /// Removes focus from every element, then gives focus to the elements whose press flag is
        /// set and clears those flags. If nothing ends up focused, it shows the background editing
        /// panels.
        /// </summary>
        private void SetCanvasPageMouseLeftButtonDown()
        {
            try
            {
                // A date control keeps focus only if it was pressed. Both press flags are cleared
                // afterwards, so this check must run before that assignment.
                if (m_DateControl.m_bMouseLeftButtonDown == false)
                {
                    m_DateControl.m_bHasFocus = false;
                }
                if (m_DateControl02.m_bMouseLeftButtonDown == false)
                {
                    m_DateControl02.m_bHasFocus = false;
                }
                m_DateControl.m_bMouseLeftButtonDown = m_DateControl02.m_bMouseLeftButtonDown = false;
                // Texts and month thumbs lose focus here but are never refocused by this method.
                // Only rectangles, lines, images, stamps and cliparts can gain focus below.
                foreach (MyTextControl obj in ArrayTexts)
                {
                    obj.m_bHasFocus = false;
                }
                foreach (MyMonthThumbControl obj in ArrayMonthThumbs)
                {
                    obj.m_bHasFocus = false;
                }
                foreach (MyRectangleControl obj in ArrayRectangles)
                {
                    obj.m_bHasFocus = false;
                }
                foreach (MyLineControl obj in ArrayLines)
                {
                    obj.m_bHasFocus = false;
                }
                foreach (MyImageControl obj in ArrayImages)
                {
                    obj.m_bHasFocus = false;
                    // Any crop in progress on any image is cancelled by a canvas click. The crop
                    // buttons are then hidden and all three crop shape choices are enabled again.
                    obj.NoCropping();
                }
                ButtonImageStartCropping.Visibility = (ButtonImageNoCropping.Visibility = System.Windows.Visibility.Collapsed);
                RadioCropImage_Ellipse.IsEnabled = (RadioCropImage_Rect.IsEnabled = (RadioCropImage_Free.IsEnabled = true));
                foreach (MyImageControl obj in ArrayStamps)
                {
                    obj.m_bHasFocus = false;
                }
                foreach (MyClipArtControl obj in ArrayClipArts)
                {
                    obj.m_bHasFocus = false;
                }
                // Each collection focuses only its first pressed element and breaks. Other pressed
                // elements in the same collection keep their flag set. Different collections can
                // each focus one element, and UpdateActivation and UpdateControls run once for
                // each.
                bool bHasFocus = false;
                foreach (MyRectangleControl obj in ArrayRectangles)
                {
                    if (obj.m_bMouseLeftButtonDown == true)
                    {
                        obj.m_bHasFocus = true;
                        UpdateActivation(true);
                        UpdateControls();
                        obj.Focus();
                        obj.m_bMouseLeftButtonDown = false;
                        bHasFocus = true;
                        break;
                    }
                }
                bool bTempHasFocus01 = false;
                foreach (MyLineControl obj in ArrayLines)
                {
                    if (obj.m_bMouseLeftButtonDown == true)
                    {
                        obj.m_bHasFocus = true;
                        UpdateActivation(true);
                        UpdateControls();
                        obj.Focus();
                        obj.m_bMouseLeftButtonDown = false;
                        bTempHasFocus01 = true;
                        break;
                    }
                }
                bool bTempHasFocus02 = false;
                foreach (MyImageControl obj in ArrayImages)
                {
                    if (obj.m_bMouseLeftButtonDown == true)
                    {
                        obj.m_bHasFocus = true;
                        UpdateActivation(true);
                        UpdateControls();
                        obj.Focus();
                        obj.m_bMouseLeftButtonDown = false;
                        bTempHasFocus02 = true;
                        // Of all element kinds, only images run CheckImageBlitzer after gaining
                        // focus.
                        CheckImageBlitzer();
                        break;
                    }
                }
                bool bTempHasFocus03 = false;
                foreach (MyImageControl obj in ArrayStamps)
                {
                    if (obj.m_bMouseLeftButtonDown == true)
                    {
                        obj.m_bHasFocus = true;
                        UpdateActivation(true);
                        UpdateControls();
                        obj.Focus();
                        obj.m_bMouseLeftButtonDown = false;
                        bTempHasFocus03 = true;
                        break;
                    }
                }
                bool bTempHasFocus04 = false;
                foreach (MyClipArtControl obj in ArrayClipArts)
                {
                    if (obj.m_bMouseLeftButtonDown == true)
                    {
                        obj.m_bHasFocus = true;
                        UpdateActivation(true);
                        UpdateControls();
                        obj.Focus();
                        obj.m_bMouseLeftButtonDown = false;
                        bTempHasFocus04 = true;
                        break;
                    }
                }
                // Runs only when no element and neither date control has focus. It hides the color
                // and font editors, shows the expanders and the copy/paste panel, and moves
                // keyboard focus to the background expander.
                if (!bHasFocus && !bTempHasFocus01 && !bTempHasFocus02 && !bTempHasFocus03 && !bTempHasFocus04 && !m_DateControl.m_bHasFocus && !m_DateControl02.m_bHasFocus)
                {
                    UpdateActivation(true);
                    PanelEditorSelectColors.Visibility = PanelEditorSelectFont.Visibility = System.Windows.Visibility.Collapsed;
                    PanelEditorExpanders.Visibility = Panel_ObjectCopyPaste.Visibility = System.Windows.Visibility.Visible;
                    ExpanderBackground.Focus();
                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged under the method name and are not shown to the user.
                AddError("SetCanvasPageMouseLeftButtonDown", ex.Message);
            }
        }


        private void SetMyZIndex(bool bIsTemplate)
        {
            try
            {
                // An index of 0 means none has been assigned yet; any nonzero value is kept and
                // applied again. The counter advances for every element, so a new element gets its
                // position in the overall order. For example, with two rectangles and one new
                // line, the line gets 3.
                int nZIndex = 1;
                foreach (MyRectangleControl obj in ArrayRectangles)
                {
                    if (obj.m_nZIndex.Equals(0))
                    {
                        obj.m_nZIndex = nZIndex;
                    }
                    System.Windows.Controls.Panel.SetZIndex((System.Windows.UIElement)obj, obj.m_nZIndex);
                    nZIndex++;
                }
                foreach (MyLineControl obj in ArrayLines)
                {
                    if (obj.m_nZIndex.Equals(0))
                    {
                        obj.m_nZIndex = nZIndex;
                    }
                    System.Windows.Controls.Panel.SetZIndex((System.Windows.UIElement)obj, obj.m_nZIndex);
                    nZIndex++;
                }
                foreach (MyImageControl obj in ArrayImages)
                {
                    if (obj.m_nZIndex.Equals(0))
                    {
                        obj.m_nZIndex = nZIndex;
                    }
                    System.Windows.Controls.Panel.SetZIndex((System.Windows.UIElement)obj, obj.m_nZIndex);
                    nZIndex++;
                }
                foreach (MyImageControl obj in ArrayStamps)
                {
                    if (obj.m_nZIndex.Equals(0))
                    {
                        obj.m_nZIndex = nZIndex;
                    }
                    System.Windows.Controls.Panel.SetZIndex((System.Windows.UIElement)obj, obj.m_nZIndex);
                    nZIndex++;
                }
                foreach (MyClipArtControl obj in ArrayClipArts)
                {
                    if (obj.m_nZIndex.Equals(0))
                    {
                        obj.m_nZIndex = nZIndex;
                    }
                    System.Windows.Controls.Panel.SetZIndex((System.Windows.UIElement)obj, obj.m_nZIndex);
                    nZIndex++;
                }
                foreach (MyTextControl obj in ArrayTexts)
                {
                    if (obj.m_nZIndex.Equals(0))
                    {
                        obj.m_nZIndex = nZIndex;
                    }
                    System.Windows.Controls.Panel.SetZIndex((System.Windows.UIElement)obj, obj.m_nZIndex);
                    nZIndex++;
                }
                foreach (MyMonthThumbControl obj in ArrayMonthThumbs)
                {
                    if (obj.m_nZIndex.Equals(0))
                    {
                        obj.m_nZIndex = nZIndex;
                    }
                    System.Windows.Controls.Panel.SetZIndex((System.Windows.UIElement)obj, obj.m_nZIndex);
                    nZIndex++;
                }
                // The two date controls come after every collection, so new ones get the next two
                // counter values.
                if (m_DateControl.m_nZIndex.Equals(0))
                {
                    m_DateControl.m_nZIndex = nZIndex;
                }
                System.Windows.Controls.Panel.SetZIndex(m_DateControl, m_DateControl.m_nZIndex);
                nZIndex++;
                if (m_DateControl02.m_nZIndex.Equals(0))
                {
                    m_DateControl02.m_nZIndex = nZIndex;
                }
                System.Windows.Controls.Panel.SetZIndex(m_DateControl02, m_DateControl02.m_nZIndex);
                nZIndex++;
                // Background Color
                System.Windows.Controls.Panel.SetZIndex(m_BG_Border, nZIndex);
                nZIndex++;
                // Background Template
                System.Windows.Controls.Panel.SetZIndex(CanvasBinding, nZIndex);
            }
            catch (System.Exception ex)
            {
                // The error is logged under the name SetZIndex, not under this method's name.
                AddError("SetZIndex", ex.Message);
            }
        }
    }
}
