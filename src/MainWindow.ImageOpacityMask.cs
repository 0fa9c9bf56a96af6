/*
 * Handles the window's image-editing controls for opacity, transparent borders, opacity masks and
 * cropping, and passes each change to the image control that has focus. Each handler scans
 * ArrayImages for the first entry with m_bHasFocus set and calls one setter on it with the
 * control's current value. Most handlers then refresh the panel with UpdateControls and record the
 * state with SaveUndoSettings(false). Many handlers first check the window-wide flags
 * m_bInitReady, m_bUpdateControls and m_bUpdateControlsRunning, and do nothing while those flags
 * block. Cropping also copies the image file in isolated storage into numbered undo folders before
 * and after the crop, and errors are caught and passed to AddError with the handler's name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace Designer
{
    public partial class MainWindow : Window
    {
        #region OPACITY-MASK   

        /// <summary>
        /// Turns the transparent border of the focused image on or off from the checkbox, then
        /// refreshes the panel and saves an undo step.
        /// </summary>
        private void CheckImageOpacityTransparentBorder_Click(object sender, RoutedEventArgs e)
        {

            // The handler does nothing until the page and both border controls exist. It also does
            // nothing while m_bUpdateControls is false or m_bUpdateControlsRunning is true, so
            // values written into the controls at those times are not applied to the image or
            // recorded in undo. The three border value handlers below open with the same guard.
            if (CanvasPage == null 
                || CheckImageOpacityTransparentBorder == null 
                || GridImageTransparentBorder == null 
                || m_bUpdateControls == false
                || m_bUpdateControlsRunning == true)
            {
                return;
            }

            try
            {
                // Only the first focused image is changed; the break below stops the scan after
                // it.
                foreach (MyImageControl customImage in ArrayImages)
                {
                    // A null entry ends the handler at once, so images after it in ArrayImages are
                    // not looked at and no undo step is saved.
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        // IsChecked is a nullable bool, so an indeterminate (null) checkbox state
                        // makes .Value throw, and the catch below sends that to AddError.
                        customImage.ShowTransparentBorder(CheckImageOpacityTransparentBorder.IsChecked.Value, true);
                        // The panel is refreshed after the border is switched on or off; the three
                        // border value handlers below skip this call and only save undo.
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }

            }

            catch (Exception ex)
            {
                // Only the exception message reaches AddError, tagged with the handler name, and
                // the exception is not rethrown.
                AddError("CheckImageOpacityTransparentBorder_Click", ex.Message);
            }
        }

        /// <summary>
        /// Applies the border depth from the up-down control to the focused image and saves an undo
        /// step, behind the same guard as the checkbox handler.
        /// </summary>
        private void UpDownImageTransparentBorder_Deepth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CanvasPage == null
                || CheckImageOpacityTransparentBorder == null
                || GridImageTransparentBorder == null
                || m_bUpdateControls == false
                || m_bUpdateControlsRunning == true)
            {
                return;
            }

            try
            {
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        // The control's Value is converted and passed on as it is; no range check
                        // is done here.
                        customImage.SetTransparentBorder_Deepth(Convert.ToDouble(UpDownImageTransparentBorder_Deepth.Value),true);
                        SaveUndoSettings(false);
                        break;
                    }    
                }
            }

            catch (Exception ex)
            {
                AddError("UpDownImageTransparentBorder_Deepth_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as the depth handler, for the Abstufung value of the border.
        /// </summary>
        private void UpDownImageTransparentBorder_Abstufung_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CanvasPage == null
                || CheckImageOpacityTransparentBorder == null
                || GridImageTransparentBorder == null
                || m_bUpdateControls == false
                || m_bUpdateControlsRunning == true)
            {
                return;
            }


            try
            {
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        customImage.SetTransparentBorder_Abstufung(Convert.ToDouble(UpDownImageTransparentBorder_Abstufung.Value),true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("UpDownImageTransparentBorder_Abstufung_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern again, for the Rundung value of the border.
        /// </summary>
        private void UpDownImageTransparentBorder_Rundung_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CanvasPage == null
                || CheckImageOpacityTransparentBorder == null
                || GridImageTransparentBorder == null
                || m_bUpdateControls == false
                || m_bUpdateControlsRunning == true)
            {
                return;
            }

            try
            {
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        customImage.SetTransparentBorder_Rundung(Convert.ToDouble(UpDownImageTransparentBorder_Rundung.Value),true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("UpDownImageTransparentBorder_Rundung_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Selects the combo entry whose Tag text equals strImage, using an exact, case-sensitive
        /// comparison; with no match the selection stays as it was. Setting SelectedItem to a
        /// different item raises the combo's SelectionChanged event.
        /// </summary>
        public void SelectImageOpacityBrushImage(string strImage)
        {
            foreach (ComboBoxItem item in ComboImageOpacityBrushFromImage.Items)
            {
                // Every item must be a ComboBoxItem with a non-null Tag, because both the foreach
                // cast and Tag.ToString() depend on that.
                if (item.Tag.ToString().Equals(strImage))
                {
                    ComboImageOpacityBrushFromImage.SelectedItem = item;
                    // The first matching item wins, and later items with the same Tag are ignored.
                    return;
                }
            }
        }

        /// <summary>
        /// The checkbox toggle and the combo selection below both route to
        /// SetImageOpacityBrushFromImage, and each is gated by m_bInitReady and the two update
        /// flags.
        /// </summary>
        private void CheckImageOpacityBrushFromImage_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_bInitReady == false
                || m_bUpdateControls == false
                || m_bUpdateControlsRunning == true)
            {
                return;
            }

            SetImageOpacityBrushFromImage();
        }

        private void ComboImageOpacityBrushFromImage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bInitReady == false
                || m_bUpdateControls == false
                || m_bUpdateControlsRunning == true)
            {
                return;
            }

            SetImageOpacityBrushFromImage();
        }

        /// <summary>
        /// Lets the user pick an image file for the focused image's opacity brush and applies it
        /// through ShowOpacityBrushFromImageOwn.
        /// </summary>
        private void ButtonImageOpacityBrushFromImage_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CanvasPage == null || ButtonImageOpacityBrushFromImage == null) return;

            try
            {
                Microsoft.Win32.OpenFileDialog openBackground = new Microsoft.Win32.OpenFileDialog();
                openBackground.Multiselect = false;
                // The filter offers one entry with the listed image extensions, so by default the
                // dialog shows only those files.
                openBackground.Filter = "Bilddateien (*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif";

                // ShowDialog returns a nullable bool; cancelling or closing the dialog gives
                // false, so nothing changes and no undo step is saved.
                if (openBackground.ShowDialog().Value == true)
                {
                    foreach (MyImageControl customImage in ArrayImages)
                    {
                        if (customImage == null) return;

                        if (customImage.m_bHasFocus == true)
                        {
                            // With Multiselect off, FileName holds exactly one full path, and that
                            // path is passed on.
                            customImage.ShowOpacityBrushFromImageOwn(openBackground.FileName);
                            UpdateControls();
                            SaveUndoSettings(false);
                            break;
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("ButtonImageOpacityBrushFromImage_Click", ex.Message);
            }  
        }

        /// <summary>
        /// Applies the checkbox state and the Tag text of the selected combo item to the focused
        /// image, then refreshes the panel and saves undo. It does not check the update flags
        /// itself; both callers do that first.
        /// </summary>
        private void SetImageOpacityBrushFromImage()
        {
            if (CanvasPage == null
                || CheckImageOpacityBrushFromImage == null
                || ComboImageOpacityBrushFromImage == null)
            {
                return;
            }

            try
            {
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        // If nothing is selected, or the selected item is not a ComboBoxItem, the
                        // as-cast yields null and reading Tag throws, which the catch sends to
                        // AddError.
                        customImage.ShowOpacityBrushFromImage(CheckImageOpacityBrushFromImage.IsChecked.Value, (ComboImageOpacityBrushFromImage.SelectedItem as ComboBoxItem).Tag.ToString());
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("SetImageOpacityBrushFromImage", ex.Message);
            } 
        }

        /// <summary>
        /// Toggling whole-image opacity applies it, refreshes the panel and saves undo. A
        /// transparency value change (below) applies and saves without calling UpdateControls.
        /// </summary>
        private void CheckImageOpacityWholeImage_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_bInitReady == false 
                || m_bUpdateControls == false
                || m_bUpdateControlsRunning == true)
            {
                return;
            }

            SetImageOpacity();
            UpdateControls();
            SaveUndoSettings(false);
        }

        private void UpDownImageTransparency_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if(m_bInitReady == false 
                || m_bUpdateControls == false
                || m_bUpdateControlsRunning == true)
            {
                return;
            }

            SetImageOpacity();
            SaveUndoSettings(false);
        }

        /// <summary>
        /// Passes the checkbox state and the transparency value to the focused image. The flag
        /// guard repeats the callers' check, so any caller is blocked in the same states.
        /// </summary>
        private void SetImageOpacity()
        {
            if (m_bInitReady == false
                || m_bUpdateControls == false
                || m_bUpdateControlsRunning == true)
            {
                return;
            }


            if (CanvasPage == null 
                || CheckImageOpacityWholeImage == null 
                || UpDownImageTransparency == null)
            {
                return;
            }

            try
            {
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        // Convert.ToInt32 rounds halves to the even neighbour, so 42.5 becomes 42
                        // and 43.5 becomes 44. No undo step or panel refresh happens here; the
                        // callers do that.
                        customImage.SetOpacity(CheckImageOpacityWholeImage.IsChecked.Value, Convert.ToInt32(UpDownImageTransparency.Value));
                        break;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("SetImageOpacity", ex.Message);
            }
        }

        /// <summary>
        /// Shows the hint text for free cropping and sets the focused image's three crop mode flags
        /// so that only the free mode is on.
        /// </summary>
        private void RadioCropImage_Free_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                TextInfoCrop.Text = "Markieren Sie durch Ziehen mit der rechten Maustaste den Bereich, den Sie ausschneiden möchten.";

                // Unlike the other handlers, the crop mode loops have no null check and no break.
                // Every focused image gets the flags, and a null entry throws into AddError.
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage.m_bHasFocus == true)
                    {
                        customImage.m_bIsCroppingFree = true;
                        customImage.m_bIsCroppingEllipse = false;
                        customImage.m_bIsCroppingRect = false;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("RadioCropImage_Free_Checked", ex.Message);
            }

        }

        /// <summary>
        /// Works like the free mode handler, except that only the ellipse flag ends up set.
        /// </summary>
        private void RadioCropImage_Ellipse_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                TextInfoCrop.Text = "Klicken Sie mit der rechten Maustaste auf den Mittelpunkt des gewünschten Ausschnitts und ziehen Sie die Ellipse mit gedrückter rechter Maustaste auf.";

                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage.m_bHasFocus == true)
                    {
                        customImage.m_bIsCroppingFree = false;
                        customImage.m_bIsCroppingEllipse = true;
                        customImage.m_bIsCroppingRect = false;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("RadioCropImage_Ellipse_Checked", ex.Message);
            }
        }

        /// <summary>
        /// Works like the free mode handler, except that only the rectangle flag ends up set.
        /// </summary>
        private void RadioCropImage_Rect_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                TextInfoCrop.Text = "Klicken Sie mit der rechten Maustaste auf die linke obere Ecke des gewünschten Ausschnitts und ziehen Sie das Rechteck mit gedrückter rechter Maustaste auf.";

                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage.m_bHasFocus == true)
                    {
                        customImage.m_bIsCroppingFree = false;
                        customImage.m_bIsCroppingEllipse = false;
                        customImage.m_bIsCroppingRect = true;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("RadioCropImage_Rect_Checked", ex.Message);
            }
        }

        /// <summary>
        /// Crops the focused image in the selected mode. It keeps copies of the image file from
        /// before and after the crop in numbered undo folders in the user's isolated storage.
        /// </summary>
        private void ButtonImageStartCropping_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // strImage is assigned only inside the first using block, which runs before any
                // crop call reads it.
                string strImage;
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        // First pass: the file as it is now is copied into the folder for the
                        // current undo step, m_nUndoStep.
                        using (System.IO.IsolatedStorage.IsolatedStorageFile isoFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string strPathFolder = m_strProjectName + "/" + "images/";
                            string strPathUndo = m_strProjectName + "/" + "undo/";
                            string strStep = "";

                            // The step number is padded to four digits, so step 7 gives 0007, step
                            // 42 gives 0042 and step 123 gives 0123. From 1000 up to below
                            // NR_OF_MAX_UNDO_STEPS, the number is used as it is.
                            if (m_nUndoStep < 10)
                            {
                                strStep = "000" + m_nUndoStep.ToString();
                            }
                            else if (m_nUndoStep < 100)
                            {
                                strStep = "00" + m_nUndoStep.ToString();
                            }
                            else if (m_nUndoStep < 1000)
                            {
                                strStep = "0" + m_nUndoStep.ToString();
                            }
                            else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                            {
                                strStep = m_nUndoStep.ToString();
                            }

                            strPathUndo = strPathUndo + strStep + "/";

                            // The step folder under <project>/undo/ is created if it does not
                            // exist yet.
                            if (isoFile.DirectoryExists(strPathUndo) == false) isoFile.CreateDirectory(strPathUndo);

                            // The file name is built from m_nYear, m_nMonth and the image's
                            // m_nArrayNr without padding. For month 3 and array number 2 it reads
                            // image_<m_nYear>_3_2.png.
                            string strImageFile = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + customImage.m_nArrayNr.ToString() + ".png";
                            string strImageBefore = strPathFolder + strImageFile;
                            string strNewImage = strPathUndo + strImageFile;

                            // If no image file exists yet, nothing is copied. An older copy in the
                            // undo folder is deleted first, because CopyFile without overwrite
                            // fails when the target already exists.
                            if (isoFile.FileExists(strImageBefore))
                            {
                                if (isoFile.FileExists(strNewImage))
                                {
                                    isoFile.DeleteFile(strNewImage);
                                }

                                isoFile.CopyFile(strImageBefore, strNewImage);
                            }

                            // strImage is the same path as strImageBefore: the live image file,
                            // which the crop call receives along with the project name.
                            strImage = m_strProjectName + "/" + "images/" + "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + customImage.m_nArrayNr.ToString() + ".png";
                        }

                        // Only the crop call for the first checked radio button runs. If none is
                        // checked, no crop is made, but both undo copies are still written.
                        if (RadioCropImage_Free.IsChecked == true)
                        {                            
                            customImage.StartCroppingFree(m_strProjectName, strImage);
                        }

                        else if (RadioCropImage_Ellipse.IsChecked == true)
                        {
                            customImage.StartCroppingEllipse(m_strProjectName, strImage);
                        }

                        else if (RadioCropImage_Rect.IsChecked == true)
                        {
                            customImage.StartCroppingRect(m_strProjectName, strImage);
                        }

                        // Second pass: the file as it is after the crop call is copied into the
                        // folder for the next step, m_nUndoStep + 1, with the same padding (step 9
                        // gives 0010).
                        using (System.IO.IsolatedStorage.IsolatedStorageFile isoFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string strPathFolder = m_strProjectName + "/" + "images/";
                            string strPathUndo = m_strProjectName + "/" + "undo/";
                            string strStep = "";

                            int nStep = m_nUndoStep + 1;

                            if (nStep < 10)
                            {
                                strStep = "000" + nStep.ToString();
                            }
                            else if (nStep < 100)
                            {
                                strStep = "00" + nStep.ToString();
                            }
                            else if (nStep < 1000)
                            {
                                strStep = "0" + nStep.ToString();
                            }
                            else if (nStep < NR_OF_MAX_UNDO_STEPS)
                            {
                                strStep = nStep.ToString();
                            }

                            strPathUndo = strPathUndo + strStep + "/";

                            if (isoFile.DirectoryExists(strPathUndo) == false) isoFile.CreateDirectory(strPathUndo);

                            string strImageFile = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + customImage.m_nArrayNr.ToString() + ".png";
                            string strImageBefore = strPathFolder + strImageFile;
                            string strNewImage = strPathUndo + strImageFile;

                            if (isoFile.FileExists(strImageBefore))
                            {
                                if (isoFile.FileExists(strNewImage))
                                {
                                    isoFile.DeleteFile(strNewImage);
                                }

                                isoFile.CopyFile(strImageBefore, strNewImage);
                            }
                        }

                        // Hides the start and cancel crop buttons and re-enables the crop mode
                        // radio buttons.
                        ButtonImageStartCropping.Visibility = ButtonImageNoCropping.Visibility = System.Windows.Visibility.Hidden;
                        RadioCropImage_Free.IsEnabled = RadioCropImage_Ellipse.IsEnabled = RadioCropImage_Rect.IsEnabled = true;

                        // The image's zoom and zoom offsets are reset to 0, the matching sliders
                        // are set to 0 as well, and the offset controls are hidden.
                        customImage.m_nImageZoom = customImage.m_nImageZoomMoveH = customImage.m_nImageZoomMoveV = 0;
                        SliderImageZoom.Value = SliderImageZoomMoveH.Value = SliderImageZoomMoveV.Value = 0;
                        ImageZoomMoveH.Visibility = ImageZoomMoveV.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    }
                }

                // This call sits after the loop, so it runs even when no image has focus; a null
                // entry returns before it is reached.
                SaveUndoSettings(false);

            }

            catch (Exception ex)
            {
                AddError("ButtonImageStartCropping_Click", ex.Message);
            }
        }

        /// <summary>
        /// Calls NoCropping on the first focused image and resets the crop buttons and radio
        /// buttons as after a crop. It writes no undo files and saves no undo step.
        /// </summary>
        private void ButtonImageNoCropping_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {

                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        customImage.NoCropping();
                        ButtonImageStartCropping.Visibility = ButtonImageNoCropping.Visibility = System.Windows.Visibility.Hidden;
                        RadioCropImage_Free.IsEnabled = RadioCropImage_Ellipse.IsEnabled = RadioCropImage_Rect.IsEnabled = true;
                        break;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("ButtonImageNoCropping_Click", ex.Message);
            }
        }

        /// <summary>
        /// Toggles the opacity mask of the focused image. Unlike most handlers it has no flag
        /// guard, so it also applies changes made while the update flags are set.
        /// </summary>
        private void CheckImageOpacityMask_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckImageOpacityMask == null)
            {
                return;
            }

            try
            {
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        customImage.ShowOpacityMask(CheckImageOpacityMask.IsChecked.Value);
                        // The mirror is applied again with the image's current m_bShowMirror state
                        // after the mask change; every mask handler in this file does the same.
                        customImage.ShowMirror(customImage.m_bShowMirror,true);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("CheckImageOpacityMask_Click", ex.Message);
            }
        }

        /// <summary>
        /// The gradient stop, radius and origin handlers check m_bUpdateControls but not
        /// m_bUpdateControlsRunning or m_bInitReady, so they still act while
        /// m_bUpdateControlsRunning is set.
        /// </summary>
        private void UpDownImageOpacityMaskGradientStop01_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CanvasPage == null || UpDownImageOpacityMaskGradientStop01 == null || m_bUpdateControls == false)
            {
                return;
            }

            try
            {
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        // The value is passed on as it is, and neither this handler nor the other
                        // mask value handlers below call UpdateControls.
                        customImage.SetOpacityMaskGradientStop01(Convert.ToDouble(UpDownImageOpacityMaskGradientStop01.Value));
                        customImage.ShowMirror(customImage.m_bShowMirror, true);

                        SaveUndoSettings(false);
                        break;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("UpDownImageOpacityMaskGradientStop01_ValueChanged", ex.Message);
            }
        }

        private void UpDownImageOpacityMaskGradientStop02_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CanvasPage == null || UpDownImageOpacityMaskGradientStop02 == null || m_bUpdateControls == false)
            {
                return;
            }

            try
            {
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        customImage.SetOpacityMaskGradientStop02(Convert.ToDouble(UpDownImageOpacityMaskGradientStop02.Value));
                        // Here the undo step is saved before ShowMirror runs, while the other mask
                        // value handlers save it afterwards.
                        SaveUndoSettings(false);

                        customImage.ShowMirror(customImage.m_bShowMirror, true);
                        break;
                    }
                }

            }

            catch (Exception ex)
            {
                AddError("UpDownImageOpacityMaskGradientStop02_ValueChanged", ex.Message);
            }

        }

        /// <summary>
        /// Sets the mask's X radius on the focused image, applies its mirror again and saves undo.
        /// </summary>
        private void UpDownImageOpacityMaskRadiusX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CanvasPage == null || UpDownImageOpacityMaskRadiusX == null || m_bUpdateControls == false)
            {
                return;
            }

            try
            {
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        customImage.SetOpacityMaskRadiusX(Convert.ToDouble(UpDownImageOpacityMaskRadiusX.Value));
                   

                        customImage.ShowMirror(customImage.m_bShowMirror, true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("UpDownImageOpacityMaskRadiusX_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Works like the X radius handler, for the Y radius.
        /// </summary>
        private void UpDownImageOpacityMaskRadiusY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CanvasPage == null || UpDownImageOpacityMaskRadiusY == null || m_bUpdateControls == false)
            {
                return;
            }

            try
            {
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        customImage.SetOpacityMaskRadiusY(Convert.ToDouble(UpDownImageOpacityMaskRadiusY.Value));
                  

                        customImage.ShowMirror(customImage.m_bShowMirror, true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("UpDownImageOpacityMaskRadiusY_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Sets the X origin of the mask gradient, then applies the mirror again and saves undo,
        /// like the radius handlers.
        /// </summary>
        private void UpDownImageOpacityGradientOriginX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CanvasPage == null || UpDownImageOpacityGradientOriginX == null || m_bUpdateControls == false)
            {
                return;
            }

            try
            {
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        customImage.SetOpacityGradientOriginX(Convert.ToDouble(UpDownImageOpacityGradientOriginX.Value));
                    

                        customImage.ShowMirror(customImage.m_bShowMirror, true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("UpDownImageOpacityGradientOriginX_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Works like the X origin handler, for the Y origin.
        /// </summary>
        private void UpDownImageOpacityGradientOriginY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CanvasPage == null || UpDownImageOpacityGradientOriginY == null || m_bUpdateControls == false)
            {
                return;
            }

            try
            {
                foreach (MyImageControl customImage in ArrayImages)
                {
                    if (customImage == null) return;

                    if (customImage.m_bHasFocus == true)
                    {
                        customImage.SetOpacityGradientOriginY(Convert.ToDouble(UpDownImageOpacityGradientOriginY.Value));
                        
                        customImage.ShowMirror(customImage.m_bShowMirror, true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }

            catch (Exception ex)
            {
                AddError("UpDownImageOpacityGradientOriginY_ValueChanged", ex.Message);
            }
        }

        #endregion
    }
}
