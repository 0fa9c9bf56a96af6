/*
 * Handlers for the image controls of the main window apply the value of one control to the focused
 * image. Each handler takes the first entry in ArrayImages whose m_bHasFocus is set, calls that
 * image's setter and then SaveUndoSettings(false). Nearly all handlers first require
 * m_bUpdateControls to be true and m_bUpdateControlsRunning to be false; the two colour-picker
 * handlers and SetImageEffektFrame have no such check. The two rotate handlers also copy the image
 * PNG in the application's isolated storage, from "<project>/images/" into numbered folders under
 * "<project>/undo/". The copy made before the turn goes into the folder for the current undo step,
 * and the copy made after it goes into the folder for the next step. The checkbox handlers and the
 * frame path call UpdateControls before SaveUndoSettings, so the panel is refreshed before the
 * undo state is written.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;

namespace Designer
{
    public partial class MainWindow : Window
    {
#region Member Variables
        /// <summary>
        /// Turns the focused image by +90 and places a copy of its PNG before and after the turn
        /// into the undo store. If no image has focus, nothing is copied or turned and
        /// SaveUndoSettings is not called. The work is done on the first focused image in
        /// ArrayImages only.
        /// </summary>
        private void ButtonRotateImage90Right_Click(object sender, RoutedEventArgs e)
        {
            // This check runs before the try block, so if the flags block the call the handler
            // returns without touching storage or reporting an error.
            if (!m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            try
            {
                // The break after the work means that if more than one image has m_bHasFocus set,
                // only the first one in ArrayImages order is turned.
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl.m_bHasFocus)
                    {
                        //save existing image into undo folder
                        using (IsolatedStorageFile IsoFileCopy = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // Paths are relative to the user's isolated store for the application.
                            // For a project named "P", the source is "P/images/" and the undo root
                            // is "P/undo/".
                            string strImageFileFrom = m_strProjectName + "/images/";
                            string strImageFileTo = m_strProjectName + "/undo/";
                            string strIndex = "";
                            // Pads the current undo step to four digits so that folder names sort
                            // in order. Step 7 gives "0007", 42 gives "0042" and 512 gives "0512",
                            // which puts the pre-rotation copy in "P/undo/0007/" for step 7.
                            if (m_nUndoStep < 10) { strIndex = "000" + m_nUndoStep.ToString(); }
                            else if (m_nUndoStep < 100) { strIndex = "00" + m_nUndoStep.ToString(); }
                            else if (m_nUndoStep < 1000) { strIndex = "0" + m_nUndoStep.ToString(); }
                            else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS) { strIndex = m_nUndoStep.ToString(); }
                            // The trailing slash lets the file name be added straight on, just as
                            // with strImageFileFrom.
                            strImageFileTo += strIndex + "/";
                            // The step folder must exist before CopyFile writes into it, so it is
                            // created here when it is missing.
                            if (!IsoFileCopy.DirectoryExists(strImageFileTo))
                            {
                                IsoFileCopy.CreateDirectory(strImageFileTo);
                            }
                            // The same name, "image_<year>_<month>_<array number>.png", is used in
                            // both folders. A copy in an undo folder therefore matches its
                            // images-folder file by name alone.
                            string strFile = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + MyImageControl.m_nArrayNr.ToString() + ".png";
                            string strFileOld = strImageFileFrom + strFile;
                            string strFileNew = strImageFileTo + strFile;
                            // The overwrite flag replaces a file that is already in this step's
                            // folder. If the images folder has no such file, no copy is made and
                            // the rotation still goes ahead.
                            if (IsoFileCopy.FileExists(strFileOld)) { IsoFileCopy.CopyFile(strFileOld, strFileNew, true); }
                        }
                        //rotate image
                        MyImageControl.RotateImage(90);
                        //save rotated image
                        using (IsolatedStorageFile IsoFileCopy = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // This second storage block runs after RotateImage returns, so it
                            // copies the images-folder file as it stands at that point.
                            string strImageFileFrom = m_strProjectName + "/images/";
                            string strImageFileTo = m_strProjectName + "/undo/";
                            string strIndex = "";
                            // The post-rotation copy goes one step ahead. With m_nUndoStep at 7,
                            // nIndexUndo is 8 and the folder is "P/undo/0008/". This method does
                            // not change m_nUndoStep.
                            int nIndexUndo = m_nUndoStep + 1;
                            if (nIndexUndo < 10) { strIndex = "000" + nIndexUndo.ToString(); }
                            else if (nIndexUndo < 100) { strIndex = "00" + nIndexUndo.ToString(); }
                            else if (nIndexUndo < 1000) { strIndex = "0" + nIndexUndo.ToString(); }
                            else if (nIndexUndo < NR_OF_MAX_UNDO_STEPS) { strIndex = nIndexUndo.ToString(); }
                            // The same four-digit padding as above is applied to the next-step
                            // index.
                            strImageFileTo += strIndex + "/";
                            // The next-step folder may not exist yet, so it is created on demand
                            // in the same way.
                            if (!IsoFileCopy.DirectoryExists(strImageFileTo))
                            {
                                IsoFileCopy.CreateDirectory(strImageFileTo);
                            }
                            // The name is built again from the same fields, so it matches the name
                            // used for the pre-rotation copy.
                            string strFile = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + MyImageControl.m_nArrayNr.ToString() + ".png";
                            string strFileOld = strImageFileFrom + strFile;
                            string strFileNew = strImageFileTo + strFile;                            
                            // When the images folder has no file for this image, no post-rotation
                            // copy is made and neither step folder receives a file.
                            if (IsoFileCopy.FileExists(strFileOld))
                            {
                                // The two-argument CopyFile of IsolatedStorageFile throws if the
                                // target already exists. The old copy is therefore deleted first,
                                // so a later copy into the same step replaces the earlier one.
                                if (IsoFileCopy.FileExists(strFileNew))
                                {
                                    IsoFileCopy.DeleteFile(strFileNew);
                                }
                                IsoFileCopy.CopyFile(strFileOld, strFileNew);
                            }
                        }
                        // Runs only after both copies and the rotation, so the saved undo settings
                        // come after the files are in place.
                        SaveUndoSettings(false);
                        // Stops the search once one image has been handled.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from storage, path building or RotateImage are passed to AddError under
                // this handler's name. Whatever was copied before the error stays in the undo
                // folders.
                AddError("ButtonRotateImage90Right_Click", ex.Message);
            }
        }
        /// <summary>
        /// Counterpart of the right rotation with -90. The same pre-copy into the current step's
        /// folder and post-copy into the next step's folder surround the turn, and only the first
        /// focused image is handled.
        /// </summary>
        private void ButtonRotateImage90Left_Click(object sender, RoutedEventArgs e)
        {
            // With the flags set to block, the handler returns before any storage is opened.
            if (!m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            try
            {
                // The break below ends the search at the first image that has focus.
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl.m_bHasFocus)
                    {
                        //save existing image into undo folder
                        using (IsolatedStorageFile IsoFileCopy = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // The source and undo-root paths are relative to the application's
                            // isolated store, as in the right rotation.
                            string strImageFileFrom = m_strProjectName + "/images/";
                            string strImageFileTo = m_strProjectName + "/undo/";
                            string strIndex = "";
                            // Four-digit padding: step 3 gives "0003" and step 250 gives "0250".
                            if (m_nUndoStep < 10) { strIndex = "000" + m_nUndoStep.ToString(); }
                            else if (m_nUndoStep < 100) { strIndex = "00" + m_nUndoStep.ToString(); }
                            else if (m_nUndoStep < 1000) { strIndex = "0" + m_nUndoStep.ToString(); }
                            else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS) { strIndex = m_nUndoStep.ToString(); }
                            // The step folder path ends in a slash, ready for the file name.
                            strImageFileTo += strIndex + "/";
                            // The folder is created if it is missing, because CopyFile does not
                            // create folders.
                            if (!IsoFileCopy.DirectoryExists(strImageFileTo))
                            {
                                IsoFileCopy.CreateDirectory(strImageFileTo);
                            }
                            // The same image name as used by the right rotation, so both
                            // directions write to the same undo file for a given step.
                            string strFile = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + MyImageControl.m_nArrayNr.ToString() + ".png";
                            string strFileOld = strImageFileFrom + strFile;
                            string strFileNew = strImageFileTo + strFile;
                            // The overwrite flag lets a second rotation at the same step replace
                            // the earlier pre-rotation copy.
                            if (IsoFileCopy.FileExists(strFileOld)) { IsoFileCopy.CopyFile(strFileOld, strFileNew, true); }
                        }
                        //rotate image
                        MyImageControl.RotateImage(-90);
                        // The copy taken after the turn goes into the next step's folder, opened
                        // in a fresh store handle.
                        using (IsolatedStorageFile IsoFileCopy = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string strImageFileFrom = m_strProjectName + "/images/";
                            string strImageFileTo = m_strProjectName + "/undo/";
                            string strIndex = "";
                            // With m_nUndoStep at 12, nIndexUndo is 13 and the folder is
                            // "P/undo/0013/".
                            int nIndexUndo = m_nUndoStep + 1;
                            if (nIndexUndo < 10) { strIndex = "000" + nIndexUndo.ToString(); }
                            else if (nIndexUndo < 100) { strIndex = "00" + nIndexUndo.ToString(); }
                            else if (nIndexUndo < 1000) { strIndex = "0" + nIndexUndo.ToString(); }
                            else if (nIndexUndo < NR_OF_MAX_UNDO_STEPS) { strIndex = nIndexUndo.ToString(); }
                            // The next-step folder path ends in a slash.
                            strImageFileTo += strIndex + "/";
                            // The next-step folder is created when it does not exist yet.
                            if (!IsoFileCopy.DirectoryExists(strImageFileTo))
                            {
                                IsoFileCopy.CreateDirectory(strImageFileTo);
                            }
                            // The name matches the pre-rotation copy, so the two copies differ
                            // only by folder.
                            string strFile = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + MyImageControl.m_nArrayNr.ToString() + ".png";
                            string strFileOld = strImageFileFrom + strFile;
                            string strFileNew = strImageFileTo + strFile;
                            // With no file in the images folder, the post-rotation copy is
                            // skipped.
                            if (IsoFileCopy.FileExists(strFileOld))
                            {
                                // The existing file is deleted because the non-overwriting
                                // CopyFile overload would throw on an existing target.
                                if (IsoFileCopy.FileExists(strFileNew))
                                {
                                    IsoFileCopy.DeleteFile(strFileNew);
                                }
                                IsoFileCopy.CopyFile(strFileOld, strFileNew);
                            }
                        }
                        // The undo settings are saved only after both copies and the turn.
                        SaveUndoSettings(false);
                        // Only the first focused image is handled.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported under this handler's name. Files already copied are
                // left in place.
                AddError("ButtonRotateImage90Left_Click", ex.Message);
            }
        }
#endregion
#region Image
        /// <summary>
        /// Applies the skew-X value to the focused image. A null new value, as from an emptied
        /// field, is rejected with a German error box and the previous value is put back.
        /// </summary>
        private void UpDownImageSkewX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The null checks on CanvasPage and the up-down field let the handler return while
            // either is still unset. The flag check blocks calls while controls are being filled.
            if (CanvasPage == null || UpDownImageSkewX == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            // NewValue is null when the field holds no valid number, and in that case nothing is
            // applied to the image.
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                UpDownImageSkewX.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                // Only the first focused image in ArrayImages receives the value.
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The value is read from the control's Value and not from e.NewValue. Both
                        // hold the same value here because the null case has already returned.
                        MyImageControl.SetSkewX(Convert.ToDouble(UpDownImageSkewX.Value), true);
                        // The undo state is saved only when a focused image was found and changed.
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from conversion or from SetSkewX are logged under this handler's name.
                AddError("UpDownImageSkewX_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Same flow as the skew-X handler, applied to SetSkewY.
        /// </summary>
        private void UpDownImageSkewY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Returns early while CanvasPage or the up-down is null, or while the flags block
            // updates.
            if (CanvasPage == null || UpDownImageSkewY == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // Restores the prior value, which is 0 if OldValue is null. The assignment raises
                // ValueChanged again with a valid number.
                UpDownImageSkewY.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                // Only the first focused image is changed.
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The control's current Value is passed to SetSkewY.
                        MyImageControl.SetSkewY(Convert.ToDouble(UpDownImageSkewY.Value), true);
                        // The undo state is saved after the skew is applied.
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under the skew-Y handler's name.
                AddError("UpDownImageSkewY_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Turns the border of the focused image on or off from the checkbox, then refreshes the
        /// controls and saves the undo state.
        /// </summary>
        private void CheckImageBorder_Click(object sender, RoutedEventArgs e)
        {
            // Returns while the page or the checkbox is null, or while the flags block updates.
            if (CanvasPage == null || CheckImageBorder == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    // A null entry ends the whole handler, not just that step of the loop, so
                    // images after it are never examined.
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // IsChecked is a nullable bool. Casting a null value throws
                        // InvalidOperationException, which the catch below passes to AddError.
                        MyImageControl.ShowStroke((bool)CheckImageBorder.IsChecked, true);
                        // UpdateControls runs between the change and the undo save, so the panel
                        // is refreshed after the border setting is applied and before the undo
                        // state is written.
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including a failed IsChecked cast, are logged under this handler's
                // name.
                AddError("CheckImageBorder_Click", ex.Message);
            }
        }
        /// <summary>
        /// Sets the border thickness of the focused image from the up-down. A null value is
        /// rejected and the old value is put back.
        /// </summary>
        private void UpDownImageBorderThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Returns while CanvasPage or the up-down is null, or while the flags block updates.
            if (CanvasPage == null || UpDownImageBorderThickness == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                UpDownImageBorderThickness.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    // A null entry stops the search entirely.
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The thickness is taken from Value after the null case has been handled,
                        // so the conversion gets a number.
                        MyImageControl.SetStrokeThickness(Convert.ToDouble(UpDownImageBorderThickness.Value), true);
                        // The undo state is saved only after a thickness change.
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImageBorderThickness_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Sets the border distance of the focused image. Validation, null handling and the
        /// first-focused rule are the same as for the thickness handler.
        /// </summary>
        private void UpDownImageBorderDistance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Returns while CanvasPage or the up-down is null, or while the flags block updates.
            if (CanvasPage == null || UpDownImageBorderDistance == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // The prior value is restored, and a null OldValue becomes 0.
                UpDownImageBorderDistance.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    // A null entry ends the handler before any later image is checked.
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The converted Value is passed to SetStrokeDistance.
                        MyImageControl.SetStrokeDistance(Convert.ToDouble(UpDownImageBorderDistance.Value), true);
                        // The undo state is saved after the distance change.
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImageBorderThickness_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Sets the border corner radius of the focused image, with the same null check and restore
        /// as the other border inputs.
        /// </summary>
        private void UpDownImageBorderRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Returns while CanvasPage or the up-down is null, or while the flags block updates.
            if (CanvasPage == null || UpDownImageBorderRadius == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                UpDownImageBorderRadius.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    // A null entry stops the handler at once.
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The converted Value is passed to SetStrokeRadius.
                        MyImageControl.SetStrokeRadius(Convert.ToDouble(UpDownImageBorderRadius.Value), true);
                        // The undo state is saved after the radius change.
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under the radius handler's name.
                AddError("UpDownImageBorderRadius_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Opens the colour choice for the border of the focused image. This handler has no guard
        /// flags and no try block, so an exception from SetSelectedColor reaches the event caller.
        /// </summary>
        private void ColorPickerImageBorder_Click(object sender, RoutedEventArgs e)
        {
            foreach (MyImageControl MyImageControl in ArrayImages)
            {
                // A null entry ends the handler before any colour is chosen.
                if (MyImageControl == null) { return; }
                if (MyImageControl.m_bHasFocus)
                {
                    // The code is stored before SetSelectedColor is called, so it is already set
                    // when that call runs.
                    m_nColorButtonPressed = 2;
                    // The focused image's current stroke colour is passed to SetSelectedColor.
                    SetSelectedColor(MyImageControl.m_StrokeColor);
                    break;
                }
            }
        }
        /// <summary>
        /// Turns the drop shadow of the focused image on or off from its checkbox, then refreshes
        /// the controls and saves the undo state.
        /// </summary>
        private void CheckImageEffektShadow_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckImageBorder == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            try
            {
                // Only the first focused image is changed, and a null entry ends the handler.
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // A null IsChecked makes the bool cast throw, and the catch below logs it.
                        MyImageControl.ShowShadow((bool)CheckImageEffektShadow.IsChecked, true);
                        // UpdateControls runs before the undo save, as in the other checkbox
                        // handlers.
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("CheckImageBorder_Click", ex.Message);
            }
        }
        /// <summary>
        /// Sets the shadow depth of the focused image. Unlike the border setters, SetShadowDepth
        /// takes only the value, with no second argument.
        /// </summary>
        private void UpDownImageEffektShadowDepth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Returns while CanvasPage or the up-down is null, or while the flags block updates.
            if (CanvasPage == null || UpDownImageEffektShadowDepth == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // A null entry is replaced by the previous value, or by 0 if that is also null.
                UpDownImageEffektShadowDepth.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The value is read from the control once the null case has returned.
                        MyImageControl.SetShadowDepth(Convert.ToDouble(UpDownImageEffektShadowDepth.Value));
                        // The undo state is saved after the depth change.
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImageEffektShadowDepth_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Sets the shadow blur radius of the focused image, with the same null check and restore
        /// as the other numeric inputs.
        /// </summary>
        private void UpDownImageEffektBlurRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImageEffektBlurRadius == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // Restores the prior blur value; a null old value becomes 0.
                UpDownImageEffektBlurRadius.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The converted Value is passed to SetShadowBlurRadius.
                        MyImageControl.SetShadowBlurRadius(Convert.ToDouble(UpDownImageEffektBlurRadius.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImageEffektBlurRadius_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Sets the shadow direction of the focused image from its up-down.
        /// </summary>
        private void UpDownImageEffektDirection_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImageEffektDirection == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // Restores the previous direction; a null old value becomes 0.
                UpDownImageEffektDirection.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The converted Value is passed to SetShadowDirection, then the undo state
                        // is saved.
                        MyImageControl.SetShadowDirection(Convert.ToDouble(UpDownImageEffektDirection.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImageEffektDirection_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Shadow-colour counterpart of the border colour picker. It stores 3 in
        /// m_nColorButtonPressed and passes m_ShadowColor. It has no guard flags and no try block.
        /// </summary>
        private void ColorPickerImageEffekt_Click(object sender, RoutedEventArgs e)
        {
            foreach (MyImageControl MyImageControl in ArrayImages)
            {
                // A null entry ends the handler before any colour is set.
                if (MyImageControl == null) { return; }
                if (MyImageControl.m_bHasFocus)
                {
                    // The code is set before SetSelectedColor runs, in the same way as the border
                    // picker sets 2.
                    m_nColorButtonPressed = 3;
                    SetSelectedColor(MyImageControl.m_ShadowColor);
                    break;
                }
            }
        }
        /// <summary>
        /// The frame checkbox, the frame-distance up-down and the frame list all hand off to
        /// SetImageEffektFrame. Any of the three therefore re-applies on/off, distance and frame
        /// file together.
        /// </summary>
        private void CheckImageEffektFrame_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckImageEffektFrame == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            SetImageEffektFrame();
        }
        private void UpDownImageFrameDistance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImageFrameDistance == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            SetImageEffektFrame();
        }
        /// <summary>
        /// A change of list selection, including one made through SelectImageFrame, re-applies the
        /// frame while the guard allows it.
        /// </summary>
        private void ListImageFramesThumbs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CanvasPage == null || ListImageFramesThumbs == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            SetImageEffektFrame();
        }        
        /// <summary>
        /// Builds the frame settings from the checkbox, the distance up-down and the selected list
        /// item, and applies them to the first focused image. It has no try block, so exceptions
        /// reach the calling event handler.
        /// </summary>
        private void SetImageEffektFrame()
        {
            foreach (MyImageControl MyImageControl in ArrayImages)
            {
                if (MyImageControl == null) { return; }
                if (MyImageControl.m_bHasFocus)
                {
                    // "Frames/001.png" is used unless exactly one list item is selected. This
                    // covers both no selection and a selection of more than one item.
                    string strFrame = "Frames/001.png";
                    if (ListImageFramesThumbs.SelectedItems.Count.Equals(1))
                    {
                        // List items must be Image elements whose Tag holds the frame path,
                        // because the item is cast and its Tag string is used as the path.
                        Image ImageSelect = (Image)ListImageFramesThumbs.SelectedItem;
                        strFrame = ImageSelect.Tag.ToString();
                    }
                    // The on/off state, the distance and the path are passed in one call. A null
                    // IsChecked makes the bool cast throw here.
                    MyImageControl.ShowFrame((bool)CheckImageEffektFrame.IsChecked, Convert.ToDouble(UpDownImageFrameDistance.Value), strFrame, true);
                    // The controls are refreshed before the undo save, as in the checkbox
                    // handlers.
                    UpdateControls();
                    SaveUndoSettings(false);
                    break;
                }
            }
        }
        /// <summary>
        /// Selects the first list image whose Tag text equals strImage, using the ordinal,
        /// case-sensitive string.Equals. If no item matches, the selection is left unchanged. Every
        /// item before the match must have a non-null Tag, since Tag.ToString() is called on each
        /// in turn.
        /// </summary>
        public void SelectImageFrame(string strImage)
        {            
            foreach (Image Image in ListImageFramesThumbs.Items)
            {
                if (Image.Tag.ToString().Equals(strImage))
                {
                    // Setting SelectedItem raises SelectionChanged. Whether that reaches
                    // SetImageEffektFrame depends on the guard flags at that moment.
                    ListImageFramesThumbs.SelectedItem = Image;
                    break;
                }
            }
        }
        /// <summary>
        /// Turns the mirror image of the focused image on or off from its checkbox, then refreshes
        /// the controls and saves the undo state.
        /// </summary>
        private void CheckImageMirror_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckImageMirror == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            try
            {
                // A null entry ends the handler, and only the first focused image is changed.
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // A null IsChecked makes the bool cast throw, and the catch logs it.
                        MyImageControl.ShowMirror((bool)CheckImageMirror.IsChecked, true);
                        // UpdateControls runs between the change and SaveUndoSettings.
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("CheckImageMirror_Click", ex.Message);
            }
        }
        /// <summary>
        /// Sets the mirror angle of the focused image. A null entry is rejected and the previous
        /// value is restored.
        /// </summary>
        private void UpDownImageMirrorAngle_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImageMirrorAngle == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // A null OldValue is restored as 0.
                UpDownImageMirrorAngle.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The converted Value is passed to SetMirrorAngle, then the undo state is
                        // saved.
                        MyImageControl.SetMirrorAngle(Convert.ToDouble(UpDownImageMirrorAngle.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImageMirrorAngle_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Sets the mirror height, with the same validation and first-focused rule.
        /// </summary>
        private void UpDownImageMirrorHeight_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImageMirrorHeight == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // The previous height is restored; null becomes 0.
                UpDownImageMirrorHeight.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The converted Value is passed to SetMirrorHeight.
                        MyImageControl.SetMirrorHeight(Convert.ToDouble(UpDownImageMirrorHeight.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImageMirrorHeight_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Sets the gap of the mirror image, following the same pattern.
        /// </summary>
        private void UpDownImageMirrorDistance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImageMirrorDistance == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // The previous distance is restored; null becomes 0.
                UpDownImageMirrorDistance.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The converted Value is passed to SetMirrorDistance.
                        MyImageControl.SetMirrorDistance(Convert.ToDouble(UpDownImageMirrorDistance.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImageMirrorDistance_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Sets the mirror strength of the focused image.
        /// </summary>
        private void UpDownImageMirrorStrength_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImageMirrorStrength == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // The previous strength is restored; null becomes 0.
                UpDownImageMirrorStrength.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The converted Value is passed to SetMirrorStrength, then the undo state
                        // is saved.
                        MyImageControl.SetMirrorStrength(Convert.ToDouble(UpDownImageMirrorStrength.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImageMirrorStrength_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Sets the first gradient stop of the mirror image from its up-down.
        /// </summary>
        private void UpDownImageMirrorGradientStop01_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImageMirrorGradientStop01 == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // The previous stop value is restored; null becomes 0.
                UpDownImageMirrorGradientStop01.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The converted Value is passed to SetMirrorGradientStop01.
                        MyImageControl.SetMirrorGradientStop01(Convert.ToDouble(UpDownImageMirrorGradientStop01.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImageMirrorGradientStop01_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Sets the second gradient stop of the mirror image, with the same handling as the first.
        /// </summary>
        private void UpDownImageMirrorGradientStop02_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImageMirrorGradientStop02 == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // The previous stop value is restored; null becomes 0.
                UpDownImageMirrorGradientStop02.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // The converted Value is passed to SetMirrorGradientStop02.
                        MyImageControl.SetMirrorGradientStop02(Convert.ToDouble(UpDownImageMirrorGradientStop02.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImageMirrorGradientStop02_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Turns the transparent border of the focused image on or off from its checkbox.
        /// </summary>
        private void CheckImageOpacityTransparentBorder_Click(object sender, RoutedEventArgs e)
        {
            // Besides the checkbox, GridImageTransparentBorder must also be non-null for the
            // handler to proceed, even though it is not used below.
            if (CanvasPage == null || CheckImageOpacityTransparentBorder == null || GridImageTransparentBorder == null || !m_bUpdateControls || m_bUpdateControlsRunning) { return; }
            try
            {
                foreach (MyImageControl MyImageControl in ArrayImages)
                {
                    if (MyImageControl == null) { return; }
                    if (MyImageControl.m_bHasFocus)
                    {
                        // A null IsChecked makes the bool cast throw, and the catch logs it.
                        MyImageControl.ShowTransparentBorder((bool)CheckImageOpacityTransparentBorder.IsChecked, true);
                        // The controls are refreshed after the change and before the undo save.
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under this handler's name.
                AddError("CheckImageOpacityTransparentBorder_Click", ex.Message);
            }
        }
#endregion
    }
}
