/*
 * Event handlers for a designer window's property panel that push spin-box, check-box and
 * color-button values into the focused text element, or into one of two date controls. Each text
 * handler scans ArrayTexts for the entry whose m_bHasFocus is set and calls one of that text's
 * setters with the panel value. It may then call UpdateControls and SaveUndoSettings(false) so the
 * panel is refreshed and the change can be undone. The guard flags m_bUpdateControls and
 * m_bUpdateControlsRunning stop a handler from writing back while the panel is being refilled.
 * Color buttons only record a number in m_nColorButtonPressed and pass the current color to
 * SetSelectedColor; they do not apply a color themselves. The day-kind and per-day color handlers
 * act on m_DateControl, or on m_DateControl02 when the first has no focus, and redraw it with
 * SetDates for the current m_nYear and m_nMonth.
 */
using Ical.Net.Serialization;
using Ical.Net.Serialization.iCalendar.Serializers;
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Text;
using System.IO.Packaging;
using System.Management;
using System.Media;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using WinSCP;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sets the vertical position of the focused text as a percentage of the page height: the
        /// spin-box value is stored in m_PosYRel and turned into a pixel offset for SetPosY.
        /// </summary>
        private void UpDownTextPosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Returns early while the window is not built or the panel is being filled, so values
            // loaded into the spin box are not written back to a text and no undo step is
            // recorded.
            if (CanvasPage == null || UpDownTextPosY == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            // A null NewValue means the spin box was cleared; the user is asked for a valid value
            // and the old value is put back.
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextPosY.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                // There is no break in this loop, so every text with m_bHasFocus gets the new
                // value, and UpdateControls and SaveUndoSettings run once for each of them.
                foreach (MyTextControl txt in ArrayTexts)
                {
                    // A null entry ends the scan, so entries after the first null slot are never
                    // looked at.
                    if (txt == null)
                        break;

                    if (txt.m_bHasFocus)
                    {
                        // While a focused text is being dragged the whole handler stops; texts
                        // earlier in the array may already have been moved.
                        if (txt.m_bIsDragging)
                            return;

                        txt.m_PosYRel = Convert.ToDouble(UpDownTextPosY.Value);
                        // Percentage to pixels: with a page 800 high and a value of 25, the text
                        // is placed at 800 * 25 / 100 = 200.
                        double val = (CanvasPage.Height * txt.m_PosYRel) / 100.0;
                        txt.SetPosY(val);
                        UpdateControls();
                        SaveUndoSettings(false);
                    }
                }
            }
            catch (Exception err)
            {
                // Any exception in the loop, including a failed conversion, is logged under the
                // handler's name rather than passed to WPF.
                AddError("UpDownTextPosY_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Passes the Z rotation from the spin box to SetProjectionZ of the first focused text; the
        /// panel is not refreshed afterwards.
        /// </summary>
        private void UpDownTextRotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextRotationZ == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextRotationZ.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                // This loop has no null check, so it touches every entry up to the focused text.
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt.m_bHasFocus)
                    {
                        txt.SetProjectionZ(Convert.ToDouble(UpDownTextRotationZ.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextRotationZ_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Toggles fixed width on the focused text and re-runs its activation logic so the text
        /// reflects the new mode.
        /// </summary>
        private void CheckTextFixedWidth_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckTextFixedWidth == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt == null)
                        break;

                    if (txt.m_bHasFocus)
                    {
                        // The cast from bool? throws if the check box reports an indeterminate
                        // state; the catch below logs that.
                        txt.m_bFixedWidth = (bool)CheckTextFixedWidth.IsChecked;
                        txt.UpdateActivation();
                        // When fixed width is turned off, 0 is passed to SetWidth; UpdateControls
                        // then reloads the panel from the text.
                        if (!txt.m_bFixedWidth)
                            txt.SetWidth(0);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                // Errors are logged under the tag given here.
                AddError("ColorPickerTextBackground_Click", err.Message);
            }
        }

        /// <summary>
        /// Applies the width from the spin box to the first focused text and refreshes the panel,
        /// so controls that depend on the width show the new state.
        /// </summary>
        private void UpDownTextWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextWidth == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextWidth.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    // A null slot ends the handler at once; since nothing follows the loop, this
                    // has the same effect as ending the scan.
                    if (txt == null)
                        return;

                    if (txt.m_bHasFocus)
                    {
                        txt.SetWidth(Convert.ToDouble(UpDownTextWidth.Value));
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextWidth_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Turns the background fill of the focused text on or off; the chosen color stays in
        /// m_colorBackground either way.
        /// </summary>
        private void CheckTextBackground_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckTextBackground == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt == null)
                        break;

                    if (txt.m_bHasFocus)
                    {
                        txt.m_bcolorBackground = (bool)CheckTextBackground.IsChecked;
                        // The corner radius from the panel is applied again after the flag
                        // changes, so the background shape matches the panel settings.
                        txt.SetBorderStrokeRadius(Convert.ToDouble(UpDownTextBorderRadius.Value));
                        // Turning the background off only paints it Transparent; m_colorBackground
                        // is left as it is, so checking the box again restores the earlier color.
                        if (!(bool)CheckTextBackground.IsChecked)
                            txt.SetBGColor(Colors.Transparent);
                        else
                            txt.SetBGColor(txt.m_colorBackground);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                // Errors are logged under the ColorPickerTextBackground_Click tag.
                AddError("ColorPickerTextBackground_Click", err.Message);
            }
        }

        /// <summary>
        /// Records 12 in m_nColorButtonPressed and passes the focused text's background color to
        /// SetSelectedColor; the text itself is not changed here and no undo step is saved.
        /// </summary>
        private void ColorPickerTextBackground_Click(object sender, RoutedEventArgs e)
        {
            // This handler has no guard on CanvasPage or the update flags, so it also runs while
            // the panel is being filled.
            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt == null)
                        break;

                    if (txt.m_bHasFocus)
                    {
                        m_nColorButtonPressed = 12;
                        SetSelectedColor(txt.m_colorBackground);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("ColorPickerTextBackground_Click", err.Message);
            }
        }

        /// <summary>
        /// Turns the border of the focused text on or off.
        /// </summary>
        private void CheckTextBorder_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckTextBorder == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt == null)
                        break;

                    if (txt.m_bHasFocus)
                    {
                        // The flag is set first; then thickness and radius are taken from their
                        // spin boxes and applied again, so the border is rebuilt from the current
                        // panel values after the change.
                        txt.m_bcolorBorder = (bool)CheckTextBorder.IsChecked;
                        txt.SetBorderThickness(Convert.ToDouble(UpDownTextBorderThickness.Value));
                        txt.SetBorderStrokeRadius(Convert.ToDouble(UpDownTextBorderRadius.Value));
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("CheckTextBorder_Click", err.Message);
            }
        }

        /// <summary>
        /// Applies the border thickness from the spin box to the first focused text and records an
        /// undo step; the border flag is not changed here.
        /// </summary>
        private void UpDownTextBorderThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextBorderThickness == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextBorderThickness.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt == null)
                        break;

                    if (txt.m_bHasFocus)
                    {
                        txt.SetBorderThickness(Convert.ToDouble(UpDownTextBorderThickness.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextBorderThickness_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Records 13 in m_nColorButtonPressed and passes the focused text's border color to
        /// SetSelectedColor; no color is applied and no undo step is saved here.
        /// </summary>
        private void ColorPickerTextBorder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt == null)
                        break;

                    if (txt.m_bHasFocus)
                    {
                        m_nColorButtonPressed = 13;
                        SetSelectedColor(txt.m_colorBorder);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("ColorPickerTextBorder_Click", err.Message);
            }
        }

        /// <summary>
        /// Applies the border corner radius to the first focused text; CheckTextBackground_Click
        /// and CheckTextBorder_Click push this same spin-box value again when their flags change.
        /// </summary>
        private void UpDownTextBorderRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextBorderRadius == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextBorderRadius.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt == null)
                        break;

                    if (txt.m_bHasFocus)
                    {
                        txt.SetBorderStrokeRadius(Convert.ToDouble(UpDownTextBorderRadius.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextBorderRadius_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Shows or hides the drop shadow of the focused text, then refreshes the panel so the
        /// shadow controls match the new state.
        /// </summary>
        private void CheckTextEffektShadow_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckTextEffektShadow == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt == null)
                        return;

                    if (txt.m_bHasFocus)
                    {
                        txt.ShowShadow((bool)CheckTextEffektShadow.IsChecked);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("CheckTextEffektShadow_Click", err.Message);
            }
        }

        /// <summary>
        /// Passes the blur radius from the spin box to SetShadowBlurRadius on the first focused
        /// text, then records an undo step.
        /// </summary>
        private void UpDownTextEffektBlurRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextEffektBlurRadius == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextEffektBlurRadius.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt == null)
                        return;

                    if (txt.m_bHasFocus)
                    {
                        txt.SetShadowBlurRadius(Convert.ToDouble(UpDownTextEffektBlurRadius.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextEffektBlurRadius_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Passes the shadow depth from the spin box to SetShadowDepth on the first focused text,
        /// then records an undo step.
        /// </summary>
        private void UpDownTextEffektShadowDepth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextEffektShadowDepth == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null) {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextEffektShadowDepth.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt == null)
                        return;

                    if (txt.m_bHasFocus)
                    {
                        txt.SetShadowDepth(Convert.ToDouble(UpDownTextEffektShadowDepth.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextEffektShadowDepth_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Passes the shadow direction from the spin box to SetShadowDirection on the first focused
        /// text, then records an undo step.
        /// </summary>
        private void UpDownTextEffektDirection_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextEffektDirection == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextEffektDirection.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt == null)
                        return;

                    if (txt.m_bHasFocus)
                    {
                        txt.SetShadowDirection(Convert.ToDouble(UpDownTextEffektDirection.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextEffektDirection_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Records 15 in m_nColorButtonPressed and passes the focused text's m_ShadowColor to
        /// SetSelectedColor; unlike the background and border buttons, this one is blocked by the
        /// guard while the panel is being filled.
        /// </summary>
        private void ColorPickerTextEffekt_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || ColorPickerTextEffekt == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    // Returns at the first null slot, so a focused text after it is not found.
                    if (txt == null)
                        return;

                    if (txt.m_bHasFocus)
                    {
                        m_nColorButtonPressed = 15;
                        SetSelectedColor(txt.m_ShadowColor);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("ColorPickerTextEffekt_Click", err.Message);
            }
        }


        /// <summary>
        /// Shows or hides the mirror image of the focused text, then refreshes the panel so the
        /// mirror settings match the new state.
        /// </summary>
        private void CheckTextMirror_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckTextMirror == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            try
            {
                // There is no null check, so every entry up to the focused text is read.
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt.m_bHasFocus)
                    {
                        txt.ShowMirror((bool)CheckTextMirror.IsChecked);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("CheckTextMirror_Click", err.Message);
            }
        }

        /// <summary>
        /// Passes the mirror angle from the spin box to SetMirrorAngle on the first focused text
        /// and records an undo step.
        /// </summary>
        private void UpDownTextMirrorAngle_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextMirrorAngle == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorAngle.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt.m_bHasFocus)
                    {
                        txt.SetMirrorAngle(Convert.ToDouble(UpDownTextMirrorAngle.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                // Errors are logged under the tag given here.
                AddError("UpDownImageMirrorAngle_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Passes the mirror height from the spin box to SetMirrorHeight on the first focused text
        /// and records an undo step.
        /// </summary>
        private void UpDownTextMirrorHeight_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextMirrorHeight == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorHeight.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt.m_bHasFocus)
                    {
                        txt.SetMirrorHeight(Convert.ToDouble(UpDownTextMirrorHeight.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextMirrorHeight_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Passes the mirror distance from the spin box to SetMirrorDistance on the first focused
        /// text and records an undo step.
        /// </summary>
        private void UpDownTextMirrorDistance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextMirrorDistance == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorDistance.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt.m_bHasFocus)
                    {
                        txt.SetMirrorDistance(Convert.ToDouble(UpDownTextMirrorDistance.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextMirrorDistance_ValueChanged", err.Message);
            }
        }


        /// <summary>
        /// Passes the horizontal mirror offset from the spin box to SetMirrorPosX on the first
        /// focused text and records an undo step.
        /// </summary>
        private void UpDownTextMirrorPosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextMirrorPosX == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorPosX.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt.m_bHasFocus)
                    {
                        txt.SetMirrorPosX(Convert.ToDouble(UpDownTextMirrorPosX.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextMirrorPosX_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Passes the mirror strength from the spin box to SetMirrorStrength on the first focused
        /// text and records an undo step.
        /// </summary>
        private void UpDownTextMirrorStrength_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextMirrorStrength == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorStrength.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt.m_bHasFocus)
                    {
                        txt.SetMirrorStrength(Convert.ToDouble(UpDownTextMirrorStrength.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextMirrorStrength_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Passes the first mirror gradient stop from the spin box to SetMirrorGradientStop01 on
        /// the first focused text; the second stop has its own handler below.
        /// </summary>
        private void UpDownTextMirrorGradientStop01_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextMirrorGradientStop01 == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorGradientStop01.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt.m_bHasFocus)
                    {
                        txt.SetMirrorGradientStop01(Convert.ToDouble(UpDownTextMirrorGradientStop01.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextMirrorGradientStop01_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Passes the second mirror gradient stop from the spin box to SetMirrorGradientStop02 on
        /// the first focused text and records an undo step.
        /// </summary>
        private void UpDownTextMirrorGradientStop02_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownTextMirrorGradientStop02 == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownTextMirrorGradientStop02.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyTextControl txt in ArrayTexts)
                {
                    if (txt.m_bHasFocus)
                    {
                        txt.SetMirrorGradientStop02(Convert.ToDouble(UpDownTextMirrorGradientStop02.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextMirrorGradientStop02_ValueChanged", err.Message);
            }
        }


        /// <summary>
        /// Sets day kind 0 on the focused date control when this radio button is checked, then
        /// redraws that control for the current month.
        /// </summary>
        private void RadioDays_WorkingDay_Checked(object sender, RoutedEventArgs e)
        {
            // Does nothing before initialisation is finished or while panel updates are off, so
            // checking the radio during setup does not change a date control.
            if (!m_bInitReady || !m_bUpdateControls)
                return;

            try
            {
                // m_DateControl is checked first; m_DateControl02 is changed only when the first
                // has no focus, and at most one control is changed.
                if (m_DateControl.m_bHasFocus)
                {
                    m_DateControl.SetDayKind(0);
                    // SetDates rebuilds the control for m_nYear and m_nMonth so the new day kind
                    // shows at once; the two false arguments are passed the same way in every
                    // handler here.
                    m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                }
                else if (m_DateControl02.m_bHasFocus)
                {
                    m_DateControl02.SetDayKind(0);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                }
                // An undo step is saved even when neither date control has focus and nothing was
                // changed.
                SaveUndoSettings(false);
            }
            catch (Exception err)
            {
                this.AddError("RadioDays_WorkingDay_Checked", err.Message);
            }
        }

        /// <summary>
        /// Same flow as the working-day handler, with day kind 1.
        /// </summary>
        private void RadioDays_FreeDay_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || !m_bUpdateControls)
                return;

            try
            {
                if (m_DateControl.m_bHasFocus)
                {
                    m_DateControl.SetDayKind(1);
                    m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                }
                else if (m_DateControl02.m_bHasFocus)
                {
                    m_DateControl02.SetDayKind(1);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                }
                SaveUndoSettings(false);
            }
            catch (Exception err)
            {
                this.AddError("RadioDays_FreeDay_Checked", err.Message);
            }
        }

        /// <summary>
        /// Same flow as the working-day handler, with day kind 2.
        /// </summary>
        private void RadioDays_SpecialDay_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || !m_bUpdateControls)
                return;

            try
            {
                if (m_DateControl.m_bHasFocus)
                {
                    m_DateControl.SetDayKind(2);
                    m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                }
                else if (m_DateControl02.m_bHasFocus)
                {
                    m_DateControl02.SetDayKind(2);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                }
                SaveUndoSettings(false);
            }
            catch (Exception err)
            {
                this.AddError("RadioDays_SpecialDay_Checked", err.Message);
            }
        }

        /// <summary>
        /// Same flow as the working-day handler, with day kind 3.
        /// </summary>
        private void RadioDays_SchoolHoliday_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || !m_bUpdateControls)
                return;

            try
            {
                if (m_DateControl.m_bHasFocus)
                {
                    m_DateControl.SetDayKind(3);
                    m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                }
                else if (m_DateControl02.m_bHasFocus)
                {
                    m_DateControl02.SetDayKind(3);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                }
                SaveUndoSettings(false);
            }
            catch (Exception err)
            {
                this.AddError("RadioDays_SchoolHoliday_Checked", err.Message);
            }
        }

        /// <summary>
        /// Gives the active day its own color, or removes it, depending on the check box;
        /// Transparent in a day's color slot is the value used here for "no separate color".
        /// </summary>
        private void CheckSeparateColor4ThisDay_Click(object sender, RoutedEventArgs e)
        {
            // Only m_bInitReady is checked, so this runs even while panel updates are off.
            if (!m_bInitReady)
                return;

            try
            {
                System.Windows.Media.Color color = System.Windows.Media.Colors.Transparent;
                int nDay = 0;

                if (m_DateControl.m_bHasFocus)
                {
                    nDay = m_DateControl.m_ActiveDay.m_nNumber;
                    // The first date control indexes its days from zero, so day n sits at index n
                    // - 1.
                    color = m_DateControl.GetDayColor(nDay - 1);
                }
                else if (m_DateControl02.m_bHasFocus)
                {
                    nDay = m_DateControl02.m_ActiveDay.m_nNumber;
                    // The second control holds days from 16 on, so 15 more is taken off: day 20 is
                    // read at index 20 - 1 - 15 = 4.
                    color = m_DateControl02.GetDayColor(nDay - 1 - 15);
                }

                if ((bool)CheckSeparateColor4ThisDay.IsChecked)
                {
                    ColorPicker_THIS_Day.Visibility = Visibility.Visible;

                    // When the day has no color yet, it starts with the first control's
                    // m_colorSpecialDays, so turning the option on shows a visible color.
                    if (color.Equals(System.Windows.Media.Colors.Transparent))
                    {
                        color = m_DateControl.m_colorSpecialDays;
                        m_DateControl.SetDayColor(nDay - 1, color);
                    }
                    ColorPicker_THIS_Day.Background = new SolidColorBrush(color);
                }
                else
                {
                    // Unchecking writes Transparent back, which clears the day's own color, and
                    // hides the picker button.
                    color = System.Windows.Media.Colors.Transparent;
                    ColorPicker_THIS_Day.Visibility = Visibility.Collapsed;
                }

                // The color is written to the first control at index nDay - 1 for every day
                // number, even when the second control has focus, so the first control stays the
                // full record of day colors.
                m_DateControl.SetDayColor(nDay - 1, color);
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);

                // Only days after 15 are also written to the second control; for day 20 that is
                // index 4 there and index 19 in the first control.
                if (nDay > 15)
                {
                    m_DateControl02.SetDayColor(nDay - 1 - 15, color);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                }
            }
            catch (Exception err)
            {
                this.AddError("CheckSeparateColor4ThisDay_Click", err.Message);
            }
        }

        /// <summary>
        /// Records 70 in m_nColorButtonPressed and passes the active day's m_Color from the focused
        /// date control to SetSelectedColor; the number is set even when neither control has focus
        /// and no color is passed on.
        /// </summary>
        private void ColorPicker_THIS_Day_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            try
            {
                m_nColorButtonPressed = 70;
                if (m_DateControl.m_bHasFocus)
                    SetSelectedColor(m_DateControl.m_ActiveDay.m_Color);
                else if (m_DateControl02.m_bHasFocus)
                    SetSelectedColor(m_DateControl02.m_ActiveDay.m_Color);
            }
            catch (Exception error)
            {
                AddError("ColorPicker_THIS_Day_Click", error.Message);
            }
        }
    }
}
