/*
 * Applies edits from the property panel's text and calendar controls to the page element that
 * currently has focus, and records an undo step after each change. The text handlers search
 * ArrayTexts for a MyTextControl whose m_bHasFocus is set and pass the panel value to one of its
 * setters. The calendar handlers do the same for m_DateControl and m_DateControl02. Most handlers
 * return early while the window is still being built or while m_bUpdateControls or
 * m_bUpdateControlsRunning says panel changes should not be written back. Colour buttons do not
 * change anything directly: they store a code in m_nColorButtonPressed and then call
 * SetSelectedColor with the current colour.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    public partial class MainWindow : Window
    {
        #region Print - Text settings
        /// <summary>
        /// Converts the vertical position from the panel into canvas coordinates for the focused
        /// text. The panel value is kept in m_PosYRel as a percentage of the page height, so a page
        /// resize can recompute the absolute position.
        /// </summary>
        private void UpDownTextPosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextPosY == null)
                return; // not yet initialized
            // A cleared m_bUpdateControls turns panel edits off entirely. m_bUpdateControlsRunning
            // is checked separately, so a value written into this control by code is not applied
            // back to the text as if the user had typed it.
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextPosY.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                // Unlike the other text handlers, this loop has no break. Every focused text
                // before the first null slot gets the new position, and each one gets its own
                // UpdateControls and undo step.
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text == null) break;
                    if (text.m_bHasFocus == false) continue;
                    // A focused text that is being dragged stops the whole handler, so the drag
                    // keeps control of the position. Texts that come earlier in the array may
                    // already have been moved by then.
                    if (text.m_bIsDragging == true) return;
                    text.m_PosYRel = Convert.ToDouble(UpDownTextPosY.Value);
                    // The percentage is turned into canvas units. For example, a page height of
                    // 800 and a value of 25 give y = 800 * 25 / 100 = 200.
                    double y = (CanvasPage.Height * text.m_PosYRel) / 100;
                    text.SetPosY(y);
                    // The panel is refreshed from the text after the move, so any value SetPosY
                    // changed is shown again.
                    UpdateControls();
                    SaveUndoSettings(false);
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextPosY_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Sends the Z rotation to the first focused text as its projection angle. It does not call
        /// UpdateControls, so the rest of the panel stays as it is.
        /// </summary>
        private void UpDownTextRotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextRotationZ == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextRotationZ.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    // The first text with focus takes the value. The break after it means any
                    // other focused texts are left unchanged.
                    if (text.m_bHasFocus == false) continue;
                    text.SetProjectionZ(Convert.ToDouble(UpDownTextRotationZ.Value));
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextRotationZ_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Switches fixed width on or off for the focused text. The flag is stored before
        /// UpdateActivation runs, so that call sees the new state.
        /// </summary>
        private void CheckTextFixedWidth_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (CheckTextFixedWidth == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text == null) break;
                    if (text.m_bHasFocus == false) continue;
                    // IsChecked is a nullable bool. If the box is ever indeterminate, .Value
                    // throws, and the exception is caught and logged below, leaving the text
                    // unchanged.
                    text.m_bFixedWidth = CheckTextFixedWidth.IsChecked.Value;
                    text.UpdateActivation();
                    // When fixed width is turned off, the stored width is reset to 0. The call to
                    // UpdateControls then lets the panel show the text's new width.
                    if (text.m_bFixedWidth == false)
                    {
                        text.SetWidth(0);
                    }
                    UpdateControls();
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("ColorPickerTextBackground_Click", ex.Message);
            }
            return;
        }


        /// <summary>
        /// Applies a typed width to the focused text, then refreshes the panel and records an undo
        /// step.
        /// </summary>
        private void UpDownTextWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextWidth == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextWidth.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    // Here a null slot ends the handler with return, not break. Nothing follows
                    // the loop, so the result is the same: later slots are not searched.
                    if (text == null)
                        return;
                    if (text.m_bHasFocus == false) continue;
                    text.SetWidth(Convert.ToDouble(UpDownTextWidth.Value));
                    UpdateControls();
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextWidth_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Turns the background fill of the focused text on or off.
        /// </summary>
        private void CheckTextBackground_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (CheckTextBackground == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text == null) break;
                    if (text.m_bHasFocus == false) continue;
                    text.m_bcolorBackground = CheckTextBackground.IsChecked.Value;
                    // The border radius is applied again from the panel's current value, so the
                    // corners match whether the fill is on or off.
                    text.SetBorderStrokeRadius(Convert.ToDouble(UpDownTextBorderRadius.Value));
                    // When unchecked, the text is painted transparent, but m_colorBackground is
                    // left alone. Checking the box again restores the colour that was chosen
                    // before.
                    if (CheckTextBackground.IsChecked.Value == false)
                    {
                        text.SetBGColor(Colors.Transparent);
                    }
                    else
                    {
                        text.SetBGColor(text.m_colorBackground);
                    }
                    UpdateControls();
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("ColorPickerTextBackground_Click", ex.Message);
            }
            return;
        }


        /// <summary>
        /// Unlike the other text handlers, this one has no initialization or m_bUpdateControls
        /// guards. If no text has focus, it changes nothing.
        /// </summary>
        private void ColorPickerTextBackground_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text == null) break;
                    if (text.m_bHasFocus == false) continue;
                    // The code is stored before SetSelectedColor is called, so code that reacts to
                    // the picked colour can tell that it belongs to this button. Border uses 13,
                    // shadow uses 15 and the calendar day uses 70.
                    m_nColorButtonPressed = 12;
                    SetSelectedColor(text.m_colorBackground);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("ColorPickerTextBackground_Click", ex.Message);
            }
            return;
        }


        /// <summary>
        /// Turns the border of the focused text on or off.
        /// </summary>
        private void CheckTextBorder_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (CheckTextBorder == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text == null) break;
                    if (text.m_bHasFocus == false) continue;
                    text.m_bcolorBorder = CheckTextBorder.IsChecked.Value;
                    // Thickness and radius are applied again from the panel right after the flag
                    // changes, so the border appears or disappears using the values currently
                    // shown.
                    text.SetBorderThickness(Convert.ToDouble(UpDownTextBorderThickness.Value));
                    text.SetBorderStrokeRadius(Convert.ToDouble(UpDownTextBorderRadius.Value));
                    UpdateControls();
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("CheckTextBorder_Click", ex.Message);
            }
            return;
        }


        /// <summary>
        /// Applies the border thickness only. Unlike the check-box handlers, it does not call
        /// UpdateControls.
        /// </summary>
        private void UpDownTextBorderThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextBorderThickness == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextBorderThickness.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text == null) break;
                    if (text.m_bHasFocus == false) continue;
                    text.SetBorderThickness(Convert.ToDouble(UpDownTextBorderThickness.Value));
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextBorderThickness_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Opens colour selection for the border of the focused text, starting from its current
        /// border colour.
        /// </summary>
        private void ColorPickerTextBorder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text == null) break;
                    if (text.m_bHasFocus == false) continue;
                    // This code picks the border as the target for the colour that comes back
                    // through the shared m_nColorButtonPressed field.
                    m_nColorButtonPressed = 13;
                    SetSelectedColor(text.m_colorBorder);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("ColorPickerTextBorder_Click", ex.Message);
            }
            return;
        }


        /// <summary>
        /// Applies the corner radius of the border and background to the focused text. The same
        /// value is also read by the background and border check-box handlers.
        /// </summary>
        private void UpDownTextBorderRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextBorderRadius == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextBorderRadius.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text == null) break;
                    if (text.m_bHasFocus == false) continue;
                    text.SetBorderStrokeRadius(Convert.ToDouble(UpDownTextBorderRadius.Value));
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextBorderRadius_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Turns the drop shadow of the focused text on or off. UpdateControls refreshes the panel
        /// afterwards, so the shadow fields reflect the new state.
        /// </summary>
        private void CheckTextEffektShadow_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (CheckTextEffektShadow == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    // A null slot ends the search. The texts are expected to fill the array from
                    // the start.
                    if (text == null) return;
                    if (text.m_bHasFocus == false) continue;
                    text.ShowShadow(CheckTextEffektShadow.IsChecked.Value);
                    UpdateControls();
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("CheckTextEffektShadow_Click", ex.Message);
            }
            return;
        }


        /// <summary>
        /// Passes the shadow blur radius to the focused text and records an undo step, without
        /// refreshing the panel.
        /// </summary>
        private void UpDownTextEffektBlurRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextEffektBlurRadius == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextEffektBlurRadius.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text == null) return;
                    if (text.m_bHasFocus == false) continue;
                    text.SetShadowBlurRadius(Convert.ToDouble(UpDownTextEffektBlurRadius.Value));
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextEffektBlurRadius_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Passes the shadow depth, the offset between text and shadow, to the focused text. Only
        /// the first focused text is changed.
        /// </summary>
        private void UpDownTextEffektShadowDepth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextEffektShadowDepth == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextEffektShadowDepth.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text == null) return;
                    if (text.m_bHasFocus == false) continue;
                    text.SetShadowDepth(Convert.ToDouble(UpDownTextEffektShadowDepth.Value));
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextEffektShadowDepth_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Passes the shadow direction to the focused text. The value goes straight from the
        /// up-down control to SetShadowDirection without conversion.
        /// </summary>
        private void UpDownTextEffektDirection_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextEffektDirection == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextEffektDirection.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text == null) return;
                    if (text.m_bHasFocus == false) continue;
                    text.SetShadowDirection(Convert.ToDouble(UpDownTextEffektDirection.Value));
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextEffektDirection_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Starts colour selection for the shadow. Unlike the background and border pickers, this
        /// one uses the same initialization and update guards as the value handlers.
        /// </summary>
        private void ColorPickerTextEffekt_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (ColorPickerTextEffekt == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text == null) return;
                    if (text.m_bHasFocus == false) continue;
                    // Code 15 links the colour that comes back to m_ShadowColor of the focused
                    // text.
                    m_nColorButtonPressed = 15;
                    SetSelectedColor(text.m_ShadowColor);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("ColorPickerTextEffekt_Click", ex.Message);
            }
            return;
        }


        /// <summary>
        /// Turns the mirror reflection of the focused text on or off and refreshes the panel, so
        /// the mirror settings match the text.
        /// </summary>
        private void CheckTextMirror_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (CheckTextMirror == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text.m_bHasFocus == false) continue;
                    text.ShowMirror(CheckTextMirror.IsChecked.Value);
                    UpdateControls();
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("CheckTextMirror_Click", ex.Message);
            }
            return;
        }


        /// <summary>
        /// Sets the angle of the mirror reflection on the first focused text.
        /// </summary>
        private void UpDownTextMirrorAngle_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextMirrorAngle == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorAngle.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text.m_bHasFocus == false) continue;
                    text.SetMirrorAngle(Convert.ToDouble(UpDownTextMirrorAngle.Value));
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImageMirrorAngle_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Sets the height of the mirror reflection on the first focused text. Like the other
        /// mirror value handlers, it records an undo step but does not refresh the panel.
        /// </summary>
        private void UpDownTextMirrorHeight_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextMirrorHeight == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorHeight.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text.m_bHasFocus == false) continue;
                    text.SetMirrorHeight(Convert.ToDouble(UpDownTextMirrorHeight.Value));
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextMirrorHeight_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Sets the distance between the text and its mirror reflection.
        /// </summary>
        private void UpDownTextMirrorDistance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextMirrorDistance == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorDistance.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text.m_bHasFocus == false) continue;
                    text.SetMirrorDistance(Convert.ToDouble(UpDownTextMirrorDistance.Value));
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextMirrorDistance_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Sets the horizontal offset of the mirror reflection.
        /// </summary>
        private void UpDownTextMirrorPosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextMirrorPosX == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorPosX.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text.m_bHasFocus == false) continue;
                    text.SetMirrorPosX(Convert.ToDouble(UpDownTextMirrorPosX.Value));
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextMirrorPosX_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Sets the strength of the mirror reflection. The panel value is passed through unchanged.
        /// </summary>
        private void UpDownTextMirrorStrength_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextMirrorStrength == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorStrength.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text.m_bHasFocus == false) continue;
                    text.SetMirrorStrength(Convert.ToDouble(UpDownTextMirrorStrength.Value));
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextMirrorStrength_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Sets the first gradient stop of the mirror fade on the focused text.
        /// </summary>
        private void UpDownTextMirrorGradientStop01_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextMirrorGradientStop01 == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorGradientStop01.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text.m_bHasFocus == false) continue;
                    text.SetMirrorGradientStop01(Convert.ToDouble(UpDownTextMirrorGradientStop01.Value));
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextMirrorGradientStop01_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Sets the second gradient stop of the mirror fade. It works like the handler for the
        /// first stop, and the two values are kept independent of each other.
        /// </summary>
        private void UpDownTextMirrorGradientStop02_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return; // not yet initialized
            if (UpDownTextMirrorGradientStop02 == null)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorGradientStop02.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text.m_bHasFocus == false) continue;
                    text.SetMirrorGradientStop02(Convert.ToDouble(UpDownTextMirrorGradientStop02.Value));
                    SaveUndoSettings(false);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextMirrorGradientStop02_ValueChanged", ex.Message);
            }
        }


        #endregion

        #region Print - Calender settings

        /// <summary>
        /// Gives the active day of the focused calendar the day kind 0. The four radio handlers
        /// differ only in the number: 0 here, 1 for free day, 2 for special day and 3 for school
        /// holiday.
        /// </summary>
        private void RadioDays_WorkingDay_Checked(object sender, RoutedEventArgs e)
        {
            // The calendar handlers check m_bInitReady instead of CanvasPage, because they work on
            // the two date controls and not on the canvas texts.
            if (m_bInitReady == false)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            try
            {
                // If both calendars report focus, the first one wins. SetDates redraws the month
                // so the new day kind shows at once.
                if (m_DateControl.m_bHasFocus == true)
                {
                    m_DateControl.SetDayKind(0);
                    m_DateControl.SetDates(m_nYear, m_nMonth, false);
                }
                else if (m_DateControl02.m_bHasFocus == true)
                {
                    m_DateControl02.SetDayKind(0);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                }
                // An undo step is saved even when neither calendar has focus and nothing was
                // changed.
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("RadioDays_WorkingDay_Checked", ex.Message);
            }
        }

        /// <summary>
        /// Gives the active day of the focused calendar the day kind 1 and redraws that month.
        /// </summary>
        private void RadioDays_FreeDay_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bInitReady == false)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            try
            {
                if (m_DateControl.m_bHasFocus == true)
                {
                    m_DateControl.SetDayKind(1);
                    m_DateControl.SetDates(m_nYear, m_nMonth, false);
                }
                else if (m_DateControl02.m_bHasFocus == true)
                {
                    m_DateControl02.SetDayKind(1);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                }
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("RadioDays_FreeDay_Checked", ex.Message);
            }
        }

        /// <summary>
        /// Gives the active day of the focused calendar the day kind 2. The selection order between
        /// the two calendars is the same as in the working-day handler.
        /// </summary>
        private void RadioDays_SpecialDay_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bInitReady == false)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            try
            {
                if (m_DateControl.m_bHasFocus == true)
                {
                    m_DateControl.SetDayKind(2);
                    m_DateControl.SetDates(m_nYear, m_nMonth, false);
                }
                else if (m_DateControl02.m_bHasFocus == true)
                {
                    m_DateControl02.SetDayKind(2);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                }
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("RadioDays_SpecialDay_Checked", ex.Message);
            }
        }

        /// <summary>
        /// Gives the active day of the focused calendar the day kind 3 and records an undo step.
        /// </summary>
        private void RadioDays_SchoolHoliday_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bInitReady == false)
                return; // not yet initialized
            if (!m_bUpdateControls)
                return;
            try
            {
                if (m_DateControl.m_bHasFocus == true)
                {
                    m_DateControl.SetDayKind(3);
                    m_DateControl.SetDates(m_nYear, m_nMonth, false);
                }
                else if (m_DateControl02.m_bHasFocus == true)
                {
                    m_DateControl02.SetDayKind(3);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                }
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("RadioDays_SchoolHoliday_Checked", ex.Message);
            }
        }

        /// <summary>
        /// Gives the active day its own colour, or removes it. The result is written to both
        /// calendars so that they stay in step. m_DateControl holds a colour for every day of the
        /// month, while m_DateControl02 holds colours only from day 16 on.
        /// </summary>
        private void CheckSeparateColor4ThisDay_Click(object sender, RoutedEventArgs e)
        {
            if (m_bInitReady == false)
                return; // not yet initialized
            try
            {
                Color c = Colors.Transparent;
                int nDay = 0;

                if (m_DateControl.m_bHasFocus == true)
                {
                    // Day numbers start at 1, so the first calendar's colour index is one less
                    // than the day number.
                    nDay = m_DateControl.m_ActiveDay.m_nNumber;
                    c = m_DateControl.GetDayColor(nDay - 1);
                }
                else if (m_DateControl02.m_bHasFocus == true)
                {
                    nDay = m_DateControl02.m_ActiveDay.m_nNumber;
                    // The second calendar's indices start at day 16. For example, day 20 is index
                    // 4 here and index 19 in m_DateControl.
                    c = m_DateControl02.GetDayColor(nDay - 16);
                }

                if (CheckSeparateColor4ThisDay.IsChecked.Value == true)
                {
                    ColorPicker_THIS_Day.Visibility = Visibility.Visible;
                    // A day without its own colour is stored as transparent. When the box is
                    // checked for such a day, the first calendar's special-day colour is used as
                    // the starting colour and saved for that day.
                    if (c.Equals(Colors.Transparent))
                    {
                        c = m_DateControl.m_colorSpecialDays;
                        m_DateControl.SetDayColor(nDay - 1, c);
                    }
                    ColorPicker_THIS_Day.Background = new SolidColorBrush(c);
                }
                else
                {
                    // Unchecking stores transparent, which marks the day as having no colour of
                    // its own, and hides the picker button.
                    c = Colors.Transparent;
                    ColorPicker_THIS_Day.Visibility = Visibility.Collapsed;
                }

                // The first calendar is always updated and redrawn, whichever calendar has focus,
                // because its table covers every day.
                m_DateControl.SetDayColor(nDay - 1, c);
                m_DateControl.SetDates(m_nYear, m_nMonth, false);


                // Days after 15 also exist in the second calendar. For example, day 20 writes c at
                // index 19 in the first calendar and at index 4 in the second, and both are
                // redrawn.
                if (nDay > 15)
                {
                    m_DateControl02.SetDayColor(nDay - 16, c);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                }
            }
            catch (Exception ex)
            {
                AddError("CheckSeparateColor4ThisDay_Click", ex.Message);
            }
        }

        /// <summary>
        /// Starts colour selection for the active day, starting from that day's stored colour in
        /// whichever calendar has focus.
        /// </summary>
        private void ColorPicker_THIS_Day_Click(object sender, RoutedEventArgs e)
        {
            if (m_bInitReady == false)
                return; // not yet initialized
            try
            {
                // Code 70 is stored before the focus check, so it is set even when neither
                // calendar has focus and no colour is passed on.
                m_nColorButtonPressed = 70;
                if (m_DateControl.m_bHasFocus == true)
                {
                    SetSelectedColor(m_DateControl.m_ActiveDay.m_Color);
                }
                else if (m_DateControl02.m_bHasFocus == true)
                {
                    SetSelectedColor(m_DateControl02.m_ActiveDay.m_Color);
                }
            }
            catch (Exception ex)
            {
                AddError("ColorPicker_THIS_Day_Click", ex.Message);
            }
        }

        #endregion

    }
}
