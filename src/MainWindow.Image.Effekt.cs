using Designer.Classes.UndoRedo;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;

namespace Designer
{
    public partial class MainWindow
    {
        private void CheckImageKeepRatio_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the first image that has focus is changed; break ends the search there.
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img.m_bHasFocus)
                    {
                        // IsChecked.Value throws if the box is ever indeterminate; the exception
                        // is caught below and passed to AddError.
                        img.SetKeepImageRatio(CheckImageKeepRatio.IsChecked.Value, true);
                        img.UpdateActivation();
                        SaveUndoSettings(false);

                        UpdateControls();
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("CheckImageKeepRatio_Click", Ex.Message);
            }
        }
        private void SliderImageOtherRatioMove_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            // WPF can raise ValueChanged while the window's XAML is still loading, before later
            // named elements are assigned, so the handler returns until they exist.
            if (CanvasPage == null || UpDownImageRotationZ == null)
                return;

            // Events raised while m_bUpdateControls is false or an update pass is running are
            // ignored, so only edits made outside those passes reach the image and the undo
            // settings.
            if (m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img.m_bHasFocus)
                    {
                        // Both offsets are sent together from their sliders, so a change to either
                        // slider reapplies both. The other-ratio area is drawn before the
                        // reflection.
                        img.SetOtherRatioMove(Convert.ToInt32(SliderImageOtherRatioMoveH.Value), Convert.ToInt32(SliderImageOtherRatioMoveV.Value));
                        img.DrawOtherRatioAreaFromMember();
                        img.DrawReflection();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("SliderImageZoom_ValueChanged", Ex.Message);
            }
        }
        /// <summary>
        /// Applies the zoom value and the horizontal and vertical offsets to the focused image.
        /// Each offset is kept between minus and plus the zoom value.
        /// </summary>
        private void SliderImageZoom_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageRotationZ == null)
                return;

            if (m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img.m_bHasFocus)
                    {
                        // At zoom 0 the offset controls are hidden, and their slider ranges below
                        // collapse to 0..0.
                        ImageZoomMoveH.Visibility = SliderImageZoom.Value.Equals(0) ? Visibility.Collapsed : Visibility.Visible;
                        ImageZoomMoveV.Visibility = SliderImageZoom.Value.Equals(0) ? Visibility.Collapsed : Visibility.Visible;

                        // Slider-Range
                        if (SliderImageZoomMoveH.Value < 0)
                        {
                            // The offset value is pulled in before Minimum and Maximum are
                            // narrowed. For example, zoom 20 with offset -35 sets the offset to
                            // -20, and the range then becomes -20..20. An offset of 0 is left
                            // alone.
                            if (Math.Abs(SliderImageZoomMoveH.Value) > Math.Abs(SliderImageZoom.Value))
                                SliderImageZoomMoveH.Value = -SliderImageZoom.Value;
                        }
                        else if (SliderImageZoomMoveH.Value > 0)
                        {
                            if (Math.Abs(SliderImageZoomMoveH.Value) > Math.Abs(SliderImageZoom.Value))
                                SliderImageZoomMoveH.Value = SliderImageZoom.Value;
                        }
                        SliderImageZoomMoveH.Minimum = -SliderImageZoom.Value;
                        SliderImageZoomMoveH.Maximum = SliderImageZoom.Value;

                        if (SliderImageZoomMoveV.Value < 0)
                        {
                            if (Math.Abs(SliderImageZoomMoveV.Value) > Math.Abs(SliderImageZoom.Value))
                                SliderImageZoomMoveV.Value = -SliderImageZoom.Value;
                        }
                        else if (SliderImageZoomMoveV.Value > 0)
                        {
                            if (Math.Abs(SliderImageZoomMoveV.Value) > Math.Abs(SliderImageZoom.Value))
                                SliderImageZoomMoveV.Value = SliderImageZoom.Value;
                        }
                        SliderImageZoomMoveV.Minimum = -SliderImageZoom.Value;
                        SliderImageZoomMoveV.Maximum = SliderImageZoom.Value;

                        // Convert.ToInt32 rounds to the nearest integer, and halves go to the even
                        // neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
                        img.SetZoom(Convert.ToInt32(SliderImageZoom.Value), Convert.ToInt32(SliderImageZoomMoveH.Value), Convert.ToInt32(SliderImageZoomMoveV.Value));

                        // The image is reloaded from its per-slot file after SetZoom. The
                        // reflection is redrawn only after the reload.
                        string strImageFileNoZoom = m_strProjectName + "/images/" + "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + img.m_nArrayNr.ToString() + ".png";
                        img.SetSourceStreamEx(strImageFileNoZoom, false, false);

                        img.DrawReflection();

                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("SliderImageZoom_ValueChanged", Ex.Message);
            }
        }
        private void UpDownImageRotationZ_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            if (CanvasPage == null || UpDownImageRotationZ == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null) 
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownImageRotationZ.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img.m_bHasFocus)
                    {
                        img.SetProjectionZ(Convert.ToDouble(UpDownImageRotationZ.Value), true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageRotationZ_ValueChanged", Ex.Message);
            }
        }
        /// <summary>
        /// Copies the focused image into the undo folder for step m_nUndoStep, calls
        /// RotateImage(90), then copies the rotated file into the folder for step m_nUndoStep + 1.
        /// The order matters: the existing comment says RotateImage writes the rotated image back
        /// into isolated storage, so the unrotated copy has to be taken before it runs.
        /// </summary>
        private void ButtonRotateImage90Right_Click(Object sender, RoutedEventArgs e)
        {
            if (m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img.m_bHasFocus)
                    {
                        // Schreibt das Bild in den Undo-Ordner (als letzter schritt)
                        using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string directory = m_strProjectName + "/images/";
                            string directoryUndo = m_strProjectName + "/undo/";
                            string undoNr = "";
                            {
                                // Step numbers are zero-padded to four digits so every step folder
                                // name has the same width: 7 gives "0007", 42 gives "0042", 123
                                // gives "0123", and 1234 stays "1234".
                                if (m_nUndoStep < 10)
                                    undoNr = "000" + m_nUndoStep.ToString();
                                else if (m_nUndoStep < 100)
                                    undoNr = "00" + m_nUndoStep.ToString();
                                else if (m_nUndoStep < 1000)
                                    undoNr = "0" + m_nUndoStep.ToString();
                                else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                                    undoNr = m_nUndoStep.ToString();
                            }
                            directoryUndo = directoryUndo + undoNr + "/";

                            if (!myIsolatedStorage.DirectoryExists(directoryUndo))
                            {
                                myIsolatedStorage.CreateDirectory(directoryUndo);
                            }
                            
                            // This is the per-month, per-slot file name that the zoom handler also
                            // reloads: project/images/image_<year>_<month>_<slot>.png.
                            string filenameOld = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + img.m_nArrayNr.ToString() + ".png";
                            string fileFromOld = directory + filenameOld;
                            string fileToOld = directoryUndo + filenameOld;
                            if (myIsolatedStorage.FileExists(fileFromOld))
                            {
                                // Overwrite is allowed here, so an existing copy for this step and
                                // slot is replaced by the current image.
                                myIsolatedStorage.CopyFile(fileFromOld, fileToOld, true);
                            }
                        }

                        // Schreibt das Bild um 90 Grad gedreht ins IsolatedStorage
                        img.RotateImage(90);

                        // Kopiere Neues gedrehtes Bild in den Undo-Ordner (dieses ist jetzt der letzte Undo Schritt)
                        using (IsolatedStorageFile myIsolatedStorage_2 = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string directory_2 = m_strProjectName + "/images/";
                            string directoryUndo_2 = m_strProjectName + "/undo/";
                            string undoNr_2 = "";
                            {
                                // The rotated image is stored one step ahead of the pre-rotation
                                // copy. With m_nUndoStep 41, the old image goes to undo/0041/ and
                                // the new one to undo/0042/.
                                int nUndoStepNew = m_nUndoStep + 1;
                                if (nUndoStepNew < 10)
                                    undoNr_2 = "000" + nUndoStepNew.ToString();
                                else if (nUndoStepNew < 100)
                                    undoNr_2 = "00" + nUndoStepNew.ToString();
                                else if (nUndoStepNew < 1000)
                                    undoNr_2 = "0" + nUndoStepNew.ToString();
                                else if (nUndoStepNew < NR_OF_MAX_UNDO_STEPS)
                                    undoNr_2 = nUndoStepNew.ToString();
                            }
                            directoryUndo_2 = directoryUndo_2 + undoNr_2 + "/";

                            if (!myIsolatedStorage_2.DirectoryExists(directoryUndo_2))
                            {
                                myIsolatedStorage_2.CreateDirectory(directoryUndo_2);
                            }

                            string filenameNew = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + img.m_nArrayNr.ToString() + ".png";
                            string fileFromNew = directory_2 + filenameNew;
                            string fileToNew = directoryUndo_2 + filenameNew;
                            if (myIsolatedStorage_2.FileExists(fileFromNew))
                            {
                                // The two-argument CopyFile throws if the target already exists,
                                // so any earlier copy is deleted first.
                                if (myIsolatedStorage_2.FileExists(fileToNew))
                                    myIsolatedStorage_2.DeleteFile(fileToNew);
                                myIsolatedStorage_2.CopyFile(fileFromNew, fileToNew);
                            }

                        }

                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("ButtonRotateImage90Right_Click", Ex.Message);
            }
        }
        /// <summary>
        /// This follows the same sequence as the right rotation but calls RotateImage(-90). Both
        /// handlers build identical undo paths, so a change to the folder layout must be made in
        /// both.
        /// </summary>
        private void ButtonRotateImage90Left_Click(Object sender, RoutedEventArgs e)
        {
            if (m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img.m_bHasFocus)
                    {
                        using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string directory = m_strProjectName + "/images/";
                            string directoryUndo = m_strProjectName + "/undo/";
                            string undoNr = "";
                            {
                                if (m_nUndoStep < 10)
                                    undoNr = "000" + m_nUndoStep.ToString();
                                else if (m_nUndoStep < 100)
                                    undoNr = "00" + m_nUndoStep.ToString();
                                else if (m_nUndoStep < 1000)
                                    undoNr = "0" + m_nUndoStep.ToString();
                                else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                                    undoNr = m_nUndoStep.ToString();
                            }
                            directoryUndo = directoryUndo + undoNr + "/";

                            if (!myIsolatedStorage.DirectoryExists(directoryUndo))
                            {
                                myIsolatedStorage.CreateDirectory(directoryUndo);
                            }
                            
                            string filenameOld = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + img.m_nArrayNr.ToString() + ".png";
                            string fileFromOld = directory + filenameOld;
                            string fileToOld = directoryUndo + filenameOld;
                            if (myIsolatedStorage.FileExists(fileFromOld))
                            {
                                myIsolatedStorage.CopyFile(fileFromOld, fileToOld, true);
                            }
                        }

                        // Schreibt das Bild um 90 Grad gedreht ins IsolatedStorage
                        img.RotateImage(-90);

                        // Kopiere Neues gedrehtes Bild in den Undo-Ordner (dieses ist jetzt der letzte Undo Schritt)
                        using (IsolatedStorageFile myIsolatedStorage_2 = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string directory_2 = m_strProjectName + "/images/";
                            string directoryUndo_2 = m_strProjectName + "/undo/";
                            string undoNr_2 = "";
                            {
                                int nUndoStepNew = m_nUndoStep + 1;
                                if (nUndoStepNew < 10)
                                    undoNr_2 = "000" + nUndoStepNew.ToString();
                                else if (nUndoStepNew < 100)
                                    undoNr_2 = "00" + nUndoStepNew.ToString();
                                else if (nUndoStepNew < 1000)
                                    undoNr_2 = "0" + nUndoStepNew.ToString();
                                else if (nUndoStepNew < NR_OF_MAX_UNDO_STEPS)
                                    undoNr_2 = nUndoStepNew.ToString();
                            }
                            directoryUndo_2 = directoryUndo_2 + undoNr_2 + "/";

                            if (!myIsolatedStorage_2.DirectoryExists(directoryUndo_2))
                            {
                                myIsolatedStorage_2.CreateDirectory(directoryUndo_2);
                            }

                            string filenameNew = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + img.m_nArrayNr.ToString() + ".png";
                            string fileFromNew = directory_2 + filenameNew;
                            string fileToNew = directoryUndo_2 + filenameNew;
                            if (myIsolatedStorage_2.FileExists(fileFromNew))
                            {
                                if (myIsolatedStorage_2.FileExists(fileToNew))
                                    myIsolatedStorage_2.DeleteFile(fileToNew);
                                myIsolatedStorage_2.CopyFile(fileFromNew, fileToNew);
                            }

                        }

                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("ButtonRotateImage90Left_Click", Ex.Message);
            }
        }
        /// <summary>
        /// Enforces which picture effects may be combined. Each checked option switches off the
        /// options it conflicts with: those are unchecked and disabled, and options that no checked
        /// box forbids are enabled again. All flags are worked out from the state on entry before
        /// any box changes, and flags are only ever cleared, so the order of the blocks below does
        /// not change the result.
        /// </summary>
        private void UpdateControlsEffects()
        {
            Boolean bCornerRadius = true;
            Boolean bBorder = true;
            Boolean bBorderDistance = true;
            Boolean bShadow = true;
            Boolean bMirror = true;
            Boolean bOpacityWholeImage = true;
            Boolean bOpacityTransparentBorder = true;
            Boolean bOpacityMask = true;
            Boolean bOpacityBrushFromImage = true;
            Boolean bFrame = true;

            // Deaktivieren
            if (CheckImageCornerRadius.IsChecked.Value)
            {
                // For example, with rounded corners checked, border distance, transparent border,
                // opacity mask, brush from image and frame all become unavailable.
                bBorderDistance = false;
                bOpacityTransparentBorder = false;
                bOpacityMask = false;
                bOpacityBrushFromImage = false;
                bFrame = false;
            }
            if (CheckImageBorder.IsChecked.Value)
            {
                bOpacityMask = false;
                bFrame = false;
            }
            if (CheckImageEffektShadow.IsChecked.Value)
            {
                bOpacityWholeImage = false;
                bMirror = false;
            }
            if (CheckImageMirror.IsChecked.Value)
            {
                bShadow = false;
            }
            if (CheckImageOpacityWholeImage.IsChecked.Value)
            {
                bOpacityMask = false;
                bShadow = false;
            }
            if (CheckImageOpacityTransparentBorder.IsChecked.Value)
            {
                bCornerRadius = false;
                bOpacityMask = false;
                bOpacityBrushFromImage = false;
            }
            if (CheckImageOpacityMask.IsChecked.Value)
            {
                bCornerRadius = false;
                bBorder = false;
                bOpacityWholeImage = false;
                bOpacityTransparentBorder = false;
                bOpacityBrushFromImage = false;
            }
            if (CheckImageOpacityBrushFromImage.IsChecked.Value)
            {
                bCornerRadius = false;
                bOpacityTransparentBorder = false;
                bOpacityMask = false;
            }
            if (CheckImageEffektFrame.IsChecked.Value)
            {
                bCornerRadius = false;
                bBorder = false;
            }



            // Checkboxen aktivieren / deaktivieren
            if (bCornerRadius)
            { 
                CheckImageCornerRadius.IsEnabled = true;
            }
            else
            {
                // Setting IsChecked in code raises Checked and Unchecked but not Click, so the
                // Click handlers that change the image do not run from here. This method changes
                // only the controls.
                CheckImageCornerRadius.IsChecked = false;
                CheckImageCornerRadius.IsEnabled = false;
            }
            if (bBorder)
            {
                CheckImageBorder.IsEnabled = true;
            }
            else
            {
                CheckImageBorder.IsChecked = false;
                CheckImageBorder.IsEnabled = false;
            }
            // Border distance is only disabled, never reset here, so its value is kept. The corner
            // radius handler sets it to 0 itself.
            if (bBorderDistance)
            {
                UpDownImageBorderDistance.IsEnabled = true;
            }
            else
            {
                UpDownImageBorderDistance.IsEnabled = false;
            }
            if (bShadow)
            {
                CheckImageEffektShadow.IsEnabled = true;
            }
            else
            {
                CheckImageEffektShadow.IsChecked = false;
                CheckImageEffektShadow.IsEnabled = false;
            }
            if (bMirror)
            {
                CheckImageMirror.IsEnabled = true;
            }
            else
            {
                CheckImageMirror.IsChecked = false;
                CheckImageMirror.IsEnabled = false;
            }
            if (bOpacityWholeImage)
            {
                CheckImageOpacityWholeImage.IsEnabled = true;
            }
            else
            {
                CheckImageOpacityWholeImage.IsChecked = false;
                CheckImageOpacityWholeImage.IsEnabled = false;
            }
            if (bOpacityTransparentBorder)
            {
                CheckImageOpacityTransparentBorder.IsEnabled = true;
            }
            else
            {
                CheckImageOpacityTransparentBorder.IsChecked = false;
                CheckImageOpacityTransparentBorder.IsEnabled = false;
            }
            if (bOpacityMask)
            {
                CheckImageOpacityMask.IsEnabled = true;
            }
            else
            {
                CheckImageOpacityMask.IsChecked = false;
                CheckImageOpacityMask.IsEnabled = false;
            }
            if (bOpacityBrushFromImage)
            {
                CheckImageOpacityBrushFromImage.IsEnabled = true;
            }
            else
            {
                CheckImageOpacityBrushFromImage.IsChecked = false;
                CheckImageOpacityBrushFromImage.IsEnabled = false;
            }
            if (bFrame)
            {
                CheckImageEffektFrame.IsEnabled = true;
            }
            else
            {
                CheckImageEffektFrame.IsChecked = false;
                CheckImageEffektFrame.IsEnabled = false;
            }
        }
        private void CheckImageSkew_Click(Object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckImageSkew == null)
                return;

            if (m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            // Schieben
            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    // A null entry ends the search with return, so images after it are not
                    // reached.
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.ShowSkew(CheckImageSkew.IsChecked.Value, true);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("CheckImageSkew_Click", Ex.Message);
            }
        }
        private void UpDownImageSkewX_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageSkewX == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img.m_bHasFocus)
                    {
                        img.SetSkewX(Convert.ToDouble(UpDownImageSkewX.Value), true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageSkewX_ValueChanged", Ex.Message);
            }
        }
        private void UpDownImageSkewY_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageSkewY == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img.m_bHasFocus)
                    {
                        img.SetSkewY(Convert.ToDouble(UpDownImageSkewY.Value), true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageSkewY_ValueChanged", Ex.Message);
            }
        }
        private void CheckImageBorder_Click(Object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckImageBorder == null)
                return;

            if (m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            // Rand
            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        // The border checkbox takes part in the conflicts in
                        // UpdateControlsEffects, so UpdateControls runs before the undo settings
                        // are saved.
                        img.ShowStroke(CheckImageBorder.IsChecked.Value, true);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("CheckImageBorder_Click", Ex.Message);
            }
        }
        private void UpDownImageBorderThickness_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageBorderThickness == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.SetStrokeThickness(Convert.ToDouble(UpDownImageBorderThickness.Value), true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageBorderThickness_ValueChanged", Ex.Message);
            }
        }
        private void UpDownImageBorderDistance_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageBorderDistance == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.SetStrokeDistance(Convert.ToDouble(UpDownImageBorderDistance.Value), true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageBorderThickness_ValueChanged", Ex.Message);
            }
        }
        private void CheckImageCornerRadius_Click(Object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null)
                return;

            if (m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            // Radius
            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.ShowRoundedCorners(CheckImageCornerRadius.IsChecked.Value, true);
                        // When a border is shown, the border distance is forced to 0 whether
                        // corners are being switched on or off. UpdateControlsEffects disables the
                        // distance control while corners are checked.
                        if (CheckImageBorder.IsChecked.Value)
                        {
                            UpDownImageBorderDistance.Value = 0;
                            // The value is read back from the control rather than passed as 0, so
                            // the image gets whatever value the control holds after the
                            // assignment.
                            img.SetStrokeDistance(Convert.ToDouble(UpDownImageBorderDistance.Value), true);
                        }

                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("CheckImageCornerRadius_Click", Ex.Message);
            }
        }
        private void SliderImageCornerRadius_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || SliderImageCornerRadius == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.SetRoundedCorners(Convert.ToDouble(SliderImageCornerRadius.Value), true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageBorderRadius_ValueChanged", Ex.Message);
            }
        }
        private void ColorPickerImageBorder_Click(Object sender, RoutedEventArgs e)
        {
            foreach (MyImageControl img in ArrayImages)
            {
                if (img == null)
                    return;
                if (img.m_bHasFocus)
                {
                    // 2 is the code this button stores in m_nColorButtonPressed, and the shadow
                    // color button stores 3. The picker starts from the image's current border
                    // color. This handler has no update guard and no try/catch.
                    m_nColorButtonPressed = 2;
                    SetSelectedColor(img.m_StrokeColor);
                    break;
                }
            }
        }
        private void CheckImageEffektShadow_Click(Object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckImageBorder == null)
                return;

            if (m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            // Schatten
            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        // Shadow conflicts with mirror and whole-image opacity in
                        // UpdateControlsEffects, so the controls are refreshed before the undo
                        // settings are saved.
                        img.ShowShadow(CheckImageEffektShadow.IsChecked.Value, true);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("CheckImageBorder_Click", Ex.Message);
            }
        }
        private void UpDownImageEffektShadowDepth_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageEffektShadowDepth == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.SetShadowDepth(Convert.ToDouble(UpDownImageEffektShadowDepth.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageEffektShadowDepth_ValueChanged", Ex.Message);
            }
        }
        private void UpDownImageEffektBlurRadius_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageEffektBlurRadius == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.SetShadowBlurRadius(Convert.ToDouble(UpDownImageEffektBlurRadius.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageEffektBlurRadius_ValueChanged", Ex.Message);
            }
        }
        private void UpDownImageEffektDirection_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageEffektDirection == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.SetShadowDirection(Convert.ToDouble(UpDownImageEffektDirection.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageEffektDirection_ValueChanged", Ex.Message);
            }
        }
        private void ColorPickerImageEffekt_Click(Object sender, RoutedEventArgs e)
        {
            foreach (MyImageControl img in ArrayImages)
            {
                if (img == null)
                    return;
                if (img.m_bHasFocus)
                {
                    m_nColorButtonPressed = 3;
                    // The picker starts from the image's current shadow color.
                    SetSelectedColor(img.m_ShadowColor);
                    break;
                }
            }
        }
        private void CheckImageEffektFrame_Click(Object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckImageEffektFrame == null)
                return;

            if (m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            SetImageEffektFrame();
        }
        private void UpDownImageFrameDistance_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageFrameDistance == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            SetImageEffektFrame();
        }
        private void ListImageFramesThumbs_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            if (CanvasPage == null || ListImageFramesThumbs == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            SetImageEffektFrame();
        }
        /// <summary>
        /// Shared by the frame checkbox, frame distance and thumbnail list handlers. It always
        /// sends all three settings, so a change to any one of them reapplies the whole frame.
        /// </summary>
        private void SetImageEffektFrame()
        {
            foreach (MyImageControl img in ArrayImages)
            {
                if (img == null)
                    return;
                if (img.m_bHasFocus)
                {
                    // Unless exactly one thumbnail is selected, "Frames/001.png" is used. Each
                    // thumbnail's Tag holds its frame path.
                    string imagesapth = "Frames/001.png";
                    if (ListImageFramesThumbs.SelectedItems.Count == 1)
                    {
                        imagesapth = ((System.Windows.Controls.Image)ListImageFramesThumbs.SelectedItem).Tag.ToString();
                    }
                    img.ShowFrame(CheckImageEffektFrame.IsChecked.Value, Convert.ToDouble(UpDownImageFrameDistance.Value), imagesapth, true);

                    UpdateControls();
                    SaveUndoSettings(false);
                    break;
                }
            }
        }
        /// <summary>
        /// Selects the thumbnail whose Tag equals strImage, compared case-sensitively and
        /// ordinally; if nothing matches, the selection stays as it was. Changing the selection
        /// raises SelectionChanged, which reapplies the frame unless the update guards block it.
        /// </summary>
        public void SelectImageFrame(String strImage)
        {
            foreach (System.Windows.Controls.Image imgImg in ListImageFramesThumbs.Items)
            {
                if (imgImg.Tag.ToString().Equals(strImage))
                {
                    ListImageFramesThumbs.SelectedItem = imgImg;
                    return;
                }
            }
        }
        private void CheckImageMirror_Click(Object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckImageMirror == null)
                return;

            if (m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            // Spiegeln
            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        // Mirror conflicts with shadow in UpdateControlsEffects, so the controls
                        // are refreshed before the undo settings are saved.
                        img.ShowMirror(CheckImageMirror.IsChecked.Value, true);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("CheckImageMirror_Click", Ex.Message);
            }
        }
        private void UpDownImageMirrorAngle_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageMirrorAngle == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.SetMirrorAngle(Convert.ToDouble(UpDownImageMirrorAngle.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageMirrorAngle_ValueChanged", Ex.Message);
            }
        }
        private void UpDownImageMirrorHeight_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageMirrorHeight == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.SetMirrorHeight(Convert.ToDouble(UpDownImageMirrorHeight.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageMirrorHeight_ValueChanged", Ex.Message);
            }
        }
        private void UpDownImageMirrorDistance_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageMirrorDistance == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.SetMirrorDistance(Convert.ToDouble(UpDownImageMirrorDistance.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageMirrorDistance_ValueChanged", Ex.Message);
            }
        }
        private void UpDownImageMirrorStrength_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageMirrorStrength == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.SetMirrorStrength(Convert.ToDouble(UpDownImageMirrorStrength.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageMirrorStrength_ValueChanged", Ex.Message);
            }
        }
        private void UpDownImageMirrorGradientStop01_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageMirrorGradientStop01 == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.SetMirrorGradientStop01(Convert.ToDouble(UpDownImageMirrorGradientStop01.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageMirrorGradientStop01_ValueChanged", Ex.Message);
            }
        }
        private void UpDownImageMirrorGradientStop02_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            if (CanvasPage == null || UpDownImageMirrorGradientStop02 == null || m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        return;
                    if (img.m_bHasFocus)
                    {
                        img.SetMirrorGradientStop02(Convert.ToDouble(UpDownImageMirrorGradientStop02.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                AddError("UpDownImageMirrorGradientStop02_ValueChanged", Ex.Message);
            }
        }
    }
}
