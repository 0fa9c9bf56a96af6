/*
 * Event handlers for the main window's image controls, plus the rules that decide which image
 * effects can be combined. Each handler applies its control's value to the first image in
 * ArrayImages whose m_bHasFocus is set, redraws where needed, and then records an undo step with
 * SaveUndoSettings(false). Most handlers return at once while m_bUpdateControls is false or
 * m_bUpdateControlsRunning is true, so values the window sets itself are not written back into the
 * image. UpdateControlsEffects reads the effect checkboxes and unchecks and disables the effects
 * that conflict with a checked one. Exceptions are caught and passed to AddError with a label.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;

namespace Designer
{
    public partial class MainWindow
    {
        /// <summary>
        /// Sets keep-ratio on the focused image, then calls UpdateActivation and UpdateControls so
        /// the window matches the new setting. Unlike the other handlers here, it has no CanvasPage
        /// or m_bUpdateControls guard.
        /// </summary>
        private void CheckImageKeepRatio_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                // The break after the first match means only one focused image is ever changed,
                // even if several have m_bHasFocus set.
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img.m_bHasFocus)
                    {
                        // IsChecked is a nullable bool, and .Value throws when it is null; the
                        // catch below reports that through AddError.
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
        /// <summary>
        /// Sends the horizontal and vertical "other ratio" slider positions to the focused image as
        /// integers. Convert.ToInt32 on a double rounds to even, so 2.5 becomes 2 and 3.5 becomes
        /// 4.
        /// </summary>
        private void SliderImageOtherRatioMove_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            // These null checks return while the referenced controls do not exist yet, for example
            // when a slider raises ValueChanged before the window's controls are all created.
            if (CanvasPage == null || UpDownImageRotationZ == null)
                return;

            // Skips the handler while the window is refreshing its own controls, so programmatic
            // slider moves neither change the image nor add undo entries.
            if (m_bUpdateControls == false || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img.m_bHasFocus)
                    {
                        img.SetOtherRatioMove(Convert.ToInt32(SliderImageOtherRatioMoveH.Value), Convert.ToInt32(SliderImageOtherRatioMoveV.Value));
                        // The redraw calls come after SetOtherRatioMove so they use the new
                        // offsets; the reflection is redrawn last because it depends on the image
                        // just drawn.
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
        /// Applies zoom together with the horizontal and vertical move offsets, which must stay
        /// within -zoom..zoom. After zooming it reloads the image source from the project folder
        /// and redraws the reflection.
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
                        // At zoom 0 there is nothing to pan, so both move panels are hidden; any
                        // other zoom shows them.
                        ImageZoomMoveH.Visibility = SliderImageZoom.Value.Equals(0) ? Visibility.Collapsed : Visibility.Visible;
                        ImageZoomMoveV.Visibility = SliderImageZoom.Value.Equals(0) ? Visibility.Collapsed : Visibility.Visible;

                        // Slider-Range
                        if (SliderImageZoomMoveH.Value < 0)
                        {
                            // Clamps the move value before the new range is set. For example, with
                            // zoom 20 and move H at -35, |-35| > 20, so H becomes -20 and the
                            // range then becomes -20..20.
                            if (Math.Abs(SliderImageZoomMoveH.Value) > Math.Abs(SliderImageZoom.Value))
                                SliderImageZoomMoveH.Value = -SliderImageZoom.Value;
                        }
                        else if (SliderImageZoomMoveH.Value > 0)
                        {
                            if (Math.Abs(SliderImageZoomMoveH.Value) > Math.Abs(SliderImageZoom.Value))
                                SliderImageZoomMoveH.Value = SliderImageZoom.Value;
                        }
                        // The move range is symmetric around 0 and always equals the current zoom,
                        // so a larger zoom allows a larger pan.
                        SliderImageZoomMoveH.Minimum = -SliderImageZoom.Value;
                        SliderImageZoomMoveH.Maximum = SliderImageZoom.Value;

                        // The vertical move slider gets the same clamping and range as the
                        // horizontal one.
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

                        // All three values are rounded to int; the move values have already been
                        // clamped above, so they lie within ±zoom.
                        img.SetZoom(Convert.ToInt32(SliderImageZoom.Value), Convert.ToInt32(SliderImageZoomMoveH.Value), Convert.ToInt32(SliderImageZoomMoveV.Value));

                        // The path is
                        // m_strProjectName/images/image_<m_nYear>_<m_nMonth>_<m_nArrayNr>.png, so
                        // each image slot of a given month has its own file, addressed by its
                        // array number.
                        string strImageFileNoZoom = m_strProjectName + "/images/" + "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + img.m_nArrayNr.ToString() + ".png";
                        img.SetSourceStreamEx(strImageFileNoZoom, false, false);

                        // The reflection is drawn after the source is reloaded, so it shows the
                        // newly zoomed image.
                        img.DrawReflection();

                        // UpdateControls runs before the undo step, so controls that depend on
                        // zoom are refreshed first.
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
        /// <summary>
        /// Applies the Z rotation from the up-down control to the focused image's projection. An
        /// empty input is rejected with a message box and the previous value is put back.
        /// </summary>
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
                        // Reads the control's Value rather than e.NewValue; the second argument
                        // true is passed on to SetProjectionZ.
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
        /// Works in two phases. First, every effect starts as allowed, and each checked effect
        /// forbids the effects it conflicts with. Second, each forbidden checkbox is unchecked and
        /// disabled, and each allowed one is enabled again. All flags come from the checkbox states
        /// before any unchecking, so if Shadow and Mirror are both checked, each forbids the other
        /// and both end up unchecked and disabled. Assigning IsChecked does not raise Click, so
        /// Click handlers such as those in this file do not run here.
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
                // A corner radius excludes border distance, transparent border, opacity mask,
                // brush-from-image and frame.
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
            // The opacity mask is the most restrictive effect: it excludes corner radius, border,
            // whole-image opacity, transparent border and brush-from-image.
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
            // A frame excludes corner radius and border, just as each of those excludes the frame.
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
            // Border distance is an up-down control, not a checkbox, so it is only enabled or
            // disabled here and keeps its value.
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
        /// <summary>
        /// Turns skew display on or off for the focused image and refreshes the controls.
        /// </summary>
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
                    // A null entry ends the handler at once, so images after it in ArrayImages are
                    // not checked.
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
        /// <summary>
        /// Turns rounded corners on or off for the focused image. While a border is checked, it
        /// also resets the border distance to 0 and applies that to the image.
        /// </summary>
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
                        if (CheckImageBorder.IsChecked.Value)
                        {
                            // The control is set to 0 first, and that 0 is read back and converted
                            // to pass to SetStrokeDistance.
                            UpDownImageBorderDistance.Value = 0;
                            img.SetStrokeDistance(Convert.ToDouble(UpDownImageBorderDistance.Value), true);
                        }

                        // UpdateControls runs after both image changes, so the effect checkboxes
                        // and distance control reflect the new state.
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
        /// <summary>
        /// Applies the corner radius slider to the focused image. Unlike the zoom and skew
        /// handlers, it calls no UpdateControls and only records the undo step.
        /// </summary>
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
                        // The second argument true matches the one passed to ShowRoundedCorners in
                        // the checkbox handler.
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
    }
}
