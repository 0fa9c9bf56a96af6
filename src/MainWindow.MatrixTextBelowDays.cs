/*
 * These handlers connect the side-panel controls for the second date control's Z rotation, the
 * text below the days and the matrix (border, background, horizontal and vertical lines) to the
 * two date controls m_DateControl and m_DateControl02. Most handlers return early unless
 * m_bInitReady is set, m_bUpdateControlsRunning is clear and m_bUpdateControls is set, so values
 * that code writes into the panel do not echo back into the date controls. The usual path copies
 * the panel value into both date controls, redraws them through SetDates or
 * SetDateControl/SetDateControl02, and then records an undo step with SaveUndoSettings(false).
 * Color buttons only store a numeric code in m_nColorButtonPressed and call SetSelectedColor with
 * the current color from m_DateControl.
 */
using ICSharpCode.SharpZipLib.Zip;
using Ical.Net;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;
using Microsoft.Win32;
using System;
using System.IO;
using System.Management;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Xceed.Wpf.Toolkit;
using Border = System.Windows.Controls.Border;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using DataObject = System.Windows.DataObject;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;
using Path = System.IO.Path;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Event Handling rotation of the second date control
        /// <summary>
        /// Applies the Z rotation to m_DateControl02 only. In split mode it also moves focus from
        /// the first date control to the second, because that is the control being rotated.
        /// </summary>
        private void UpDownDays02RotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
                return;
            if (!m_bUpdateControls)
                return;
            // An empty spinner gives a null NewValue. The user is told, and the previous value is
            // written back instead of being applied.
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownDays02RotationZ.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                m_DateControl02.SetProjectionZ(Convert.ToDouble(UpDownDays02RotationZ.Value));
                SaveUndoSettings(false);
                //--Now set the focus
                if (m_DateControl.m_bSplit)
                {
                    // Focus moves only when the first control had it. If the second control is
                    // already focused, activation is not refreshed again.
                    if (m_DateControl.m_bHasFocus)
                    {
                        m_DateControl.m_bHasFocus = false;
                        m_DateControl02.m_bHasFocus = true;
                        if (m_bUpdateControls)
                            UpdateActivation(true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged under the handler's name and not rethrown, so the panel
                // stays usable after a failed update.
                AddError("UpDownDays02RotationZ_ValueChanged", ex.Message);
            }
        }
        #endregion

        #region Event Handling TextBelowDays
        /// <summary>
        /// Turns the text below the days on or off for both date controls. It resets that text's
        /// font size from the working-days font size and then refreshes the layout and the panel.
        /// </summary>
        private void CheckTextBelowDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
                return;
            if (!m_bUpdateControls)
                return;
            try
            {
                // IsChecked is a nullable bool. For a three-state check box, .Value would throw on
                // the indeterminate state, and the catch below would log it.
                m_DateControl.m_bTextBelowDays = m_DateControl02.m_bTextBelowDays = CheckTextBelowDays.IsChecked.Value;
                // Layout 2 gives the text half the working-days size, and every other layout gives
                // a third. For example, a working-days size of 30 gives 15 in layout 2 and 10
                // otherwise. The relative size is divided the same way.
                if (m_DateControl.m_nLayout.Equals(2))
                {
                    m_DateControl.m_dFontSizeTextBelowDays = m_DateControl.m_dFontSizeWorkingDays / 2;
                    m_DateControl.m_dFontSizeTextBelowDaysRel = m_DateControl.m_dFontSizeWorkingDaysRel / 2;
                }
                else
                {
                    m_DateControl.m_dFontSizeTextBelowDays = m_DateControl.m_dFontSizeWorkingDays / 3;
                    m_DateControl.m_dFontSizeTextBelowDaysRel = m_DateControl.m_dFontSizeWorkingDaysRel / 3;
                }
                // The second control takes all three values from the first, including the scale,
                // so both halves of a split page match.
                m_DateControl02.m_dFontSizeTextBelowDays = m_DateControl.m_dFontSizeTextBelowDays;
                m_DateControl02.m_dFontSizeTextBelowDaysRel = m_DateControl.m_dFontSizeTextBelowDaysRel;
                m_DateControl02.m_dTextBelowDays_Scale = m_DateControl.m_dTextBelowDays_Scale;
                //--Update the controls without SetDates
                m_bUpdateControls = false;
                RadioTextBelowDays.Value = m_DateControl.m_dFontSizeTextBelowDaysRel;
                UpDownTextBelowDays_Scale.Value = m_DateControl.m_dTextBelowDays_Scale;
                m_bUpdateControls = true;
                //--Now update the layout
                SetDateControl(true);
                SetDateControl02(true);
                // In split mode UpdateControls runs once with each control focused, so the panel
                // passes over both. The second control is left holding focus. Without split there
                // is a single pass.
                if (m_DateControl.m_bSplit)
                {
                    m_DateControl.m_bHasFocus = true;
                    m_DateControl02.m_bHasFocus = false;
                    UpdateControls();
                    m_DateControl.m_bHasFocus = false;
                    m_DateControl02.m_bHasFocus = true;
                    UpdateControls();
                }
                else
                    UpdateControls();
                //--Now save last Settings
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("CheckTextBelowDays_Click", ex.Message);
            }
        }

        /// <summary>
        /// Sets the relative font size for the text below the days on both controls and derives the
        /// absolute size from the page height. It then redraws both controls and refreshes the
        /// panel.
        /// </summary>
        private void DoubleUpDownTextBelowDays_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning)
                    return;
                if (!m_bUpdateControls)
                    return;
                // The null checks cover events raised while the window is still building its
                // controls, before these fields exist.
                if (m_DateControl == null || CanvasPage == null || RadioTextBelowDays == null)
                    return;
                m_DateControl.m_dFontSizeTextBelowDaysRel = m_DateControl02.m_dFontSizeTextBelowDaysRel = Convert.ToDouble(RadioTextBelowDays.Value);
                // The absolute size is the page height divided by 2000, times the relative value.
                // For example, a page height of 1000 and a relative value of 40 give 0.5 × 40 =
                // 20. At a height of 2000, one relative unit equals one unit of size.
                m_DateControl.m_dFontSizeTextBelowDays = m_DateControl02.m_dFontSizeTextBelowDays = CanvasPage.Height / 2000 * Convert.ToDouble(RadioTextBelowDays.Value);
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                UpdateControls();
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("DoubleUpDownTextBelowDays_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Copies the scale for the text below the days into both controls and redraws them. Unlike
        /// the font-size handler, it passes true to SetDates and does not call UpdateControls.
        /// </summary>
        private void UpDownTextBelowDays_Scale_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning)
                    return;
                if (!m_bUpdateControls)
                    return;
                if (m_DateControl == null || CanvasPage == null || UpDownTextBelowDays_Scale == null)
                    return;
                m_DateControl.m_dTextBelowDays_Scale = m_DateControl02.m_dTextBelowDays_Scale = Convert.ToDouble(UpDownTextBelowDays_Scale.Value);
                m_DateControl.SetDates(m_nYear, m_nMonth, true);
                m_DateControl02.SetDates(m_nYear, m_nMonth, true);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("UpDownTextBelowDays_Scale_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Both color radio buttons read RadioTextBelowDaysColor_Separate. The flag therefore
        /// follows the state of the Separate button, whichever button was clicked.
        /// </summary>
        private void RadioTextBelowDaysColor_AsDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
                return;
            if (!m_bUpdateControls)
                return;
            if (m_DateControl == null || CanvasPage == null || RadioTextBelowDaysColor_AsDays == null || RadioTextBelowDaysColor_Separate == null)
                return;
            m_DateControl.m_bTextBelowDays_FontColorSeparate = m_DateControl02.m_bTextBelowDays_FontColorSeparate = RadioTextBelowDaysColor_Separate.IsChecked.Value;
            // SetDateControl runs before SetDates, as in the other color handler, and both date
            // controls get the same sequence.
            SetDateControl(false);
            SetDateControl02(false);
            m_DateControl.SetDates(m_nYear, m_nMonth, false);
            m_DateControl02.SetDates(m_nYear, m_nMonth, false);
            SaveUndoSettings(false);
        }

        /// <summary>
        /// Same as the "as days" handler. The separate-color flag is taken from the Separate radio
        /// button and applied to both controls before they are redrawn.
        /// </summary>
        private void RadioTextBelowDaysColor_Separate_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
                return;
            if (!m_bUpdateControls)
                return;
            if (m_DateControl == null || CanvasPage == null || RadioTextBelowDaysColor_AsDays == null || RadioTextBelowDaysColor_Separate == null)
                return;
            m_DateControl.m_bTextBelowDays_FontColorSeparate = m_DateControl02.m_bTextBelowDays_FontColorSeparate = RadioTextBelowDaysColor_Separate.IsChecked.Value;
            SetDateControl(false);
            SetDateControl02(false);
            m_DateControl.SetDates(m_nYear, m_nMonth, false);
            m_DateControl02.SetDates(m_nYear, m_nMonth, false);
            SaveUndoSettings(false);
        }

        /// <summary>
        /// Opens the color selection for the separate color of the text below the days, using code
        /// 26. The current color comes from the first date control only.
        /// </summary>
        private void ColorPickerTextBelowDaysColor_Separate_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
                return;
            if (!m_bUpdateControls)
                return;
            if (m_DateControl == null || CanvasPage == null || RadioTextBelowDaysColor_AsDays == null || ColorPickerTextBelowDaysColor_Separate == null)
                return;
            try
            {
                m_nColorButtonPressed = 26;
                SetSelectedColor(m_DateControl.m_colorTextBelowDays_FontColorSeparate);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerTextBelowDaysColor_Separate_Click", ex.Message);
            }
        }
        #endregion

        #region Event Handling Matrix
        /// <summary>
        /// Writes no field itself. It redraws both controls through SetDateControl and
        /// SetDateControl02 and then saves an undo step.
        /// </summary>
        private void CheckMatrixBorder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning)
                    return;
                if (!m_bUpdateControls)
                    return;
                if (m_DateControl == null || CanvasPage == null || CheckMatrixBorder == null)
                    return;
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("CheckMatrixBorder_Click", ex.Message);
            }
        }
        /// <summary>
        /// Empty spinner input is rejected with a message and the old value is restored. Otherwise
        /// both controls are redrawn through SetDateControl and SetDateControl02, which receive no
        /// thickness from this handler.
        /// </summary>
        private void UpDownMatrixBorderThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning)
                    return;
                if (!m_bUpdateControls)
                    return;
                if (m_DateControl == null || CanvasPage == null || UpDownMatrixBorderThickness == null)
                    return;
                if (e.NewValue == null)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    UpDownMatrixBorderThickness.Value = Convert.ToDouble(e.OldValue);
                    return;
                }
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("UpDownMatrixBorderThickness_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Same flow as the border thickness handler: a null value is rejected and restored,
        /// otherwise both controls are redrawn and an undo step is saved.
        /// </summary>
        private void UpDownMatrixBorderRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning)
                    return;
                if (!m_bUpdateControls)
                    return;
                if (m_DateControl == null || CanvasPage == null || UpDownMatrixBorderRadius == null)
                    return;
                if (e.NewValue == null)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    UpDownMatrixBorderRadius.Value = Convert.ToDouble(e.OldValue);
                    return;
                }
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("UpDownMatrixBorderRadius_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Uses code 9 for the matrix border color. Only m_bInitReady is checked here, so the
        /// picker can still open while m_bUpdateControls is cleared.
        /// </summary>
        private void ColorPickerMatrixBorder_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            try
            {
                m_nColorButtonPressed = 9;
                SetSelectedColor(m_DateControl.m_colorBorder);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMatrixBorder_Click", ex.Message);
            }
        }

        /// <summary>
        /// Guarded on the background color picker's existence rather than the check box. Like the
        /// border check box, it only redraws both controls and saves an undo step.
        /// </summary>
        private void CheckMatrixBackground_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning)
                    return;
                if (!m_bUpdateControls)
                    return;
                if (m_DateControl == null || CanvasPage == null || ColorPickerMatrixBackground == null)
                    return;
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("CheckMatrixBackground_Click", ex.Message);
            }
        }
        /// <summary>
        /// Uses code 10 for the matrix background color, seeded from
        /// m_DateControl.m_colorBackground.
        /// </summary>
        private void ColorPickerMatrixBackground_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            try
            {
                m_nColorButtonPressed = 10;
                SetSelectedColor(m_DateControl.m_colorBackground);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMatrixBackground_Click", ex.Message);
            }
        }
        /// <summary>
        /// Copies the horizontal-lines flag into both controls. SetDates runs first, and then
        /// SetDateControl/SetDateControl02 apply the layout.
        /// </summary>
        private void CheckMatrixLinesH_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning)
                    return;
                if (!m_bUpdateControls)
                    return;
                if (m_DateControl == null || CanvasPage == null || CheckMatrixLinesH == null)
                    return;
                m_DateControl.m_bShowLinesH = m_DateControl02.m_bShowLinesH = CheckMatrixLinesH.IsChecked.Value;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("CheckMatrixLinesH_Click", ex.Message);
            }
        }
        /// <summary>
        /// A null value is rejected and the previous thickness restored. Otherwise the new
        /// thickness goes to both controls, which are redrawn through SetDates.
        /// </summary>
        private void UpDownMatrixLinesHThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning)
                    return;
                if (!m_bUpdateControls)
                    return;
                if (m_DateControl == null || CanvasPage == null || UpDownMatrixLinesHThickness == null)
                    return;
                if (e.NewValue == null)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    UpDownMatrixLinesHThickness.Value = Convert.ToDouble(e.OldValue);
                    return;
                }
                m_DateControl.m_dLinesHThickness = m_DateControl02.m_dLinesHThickness = Convert.ToDouble(UpDownMatrixLinesHThickness.Value);
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("UpDownMatrixLinesHThickness_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Uses code 11 for the first horizontal-line color.
        /// </summary>
        private void ColorPickerMatrixLinesH_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            try
            {
                m_nColorButtonPressed = 11;
                SetSelectedColor(m_DateControl.m_colorLinesH);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMatrixLinesH_Click", ex.Message);
            }
        }
        /// <summary>
        /// Uses code 31 for the second horizontal-line color, the one whose picker is shown only in
        /// linear-gradient mode.
        /// </summary>
        private void ColorPickerMatrixLinesH2_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            try
            {
                m_nColorButtonPressed = 31;
                SetSelectedColor(m_DateControl.m_colorLinesH2);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMatrixLinesH_Click", ex.Message);
            }
        }
        /// <summary>
        /// Both flags are read from their radio buttons, so solid and linear mirror the radio group
        /// whichever button was clicked. The first control is redrawn before its flags are copied
        /// to the second. Unlike the other handlers, this one checks only m_bInitReady and has no
        /// try/catch.
        /// </summary>
        private void RadioMatrixLinesHBackgroundSolid_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            m_DateControl.m_bLinesH_Color_Solid = RadioMatrixLinesHBackgroundSolid.IsChecked.Value;
            m_DateControl.m_bLinesH_Color_Linear = RadioMatrixLinesHBackgroundLinearGradient.IsChecked.Value;
            // The second color picker is shown only for a linear gradient. Collapsed, not Hidden,
            // so it takes no space.
            ColorPickerMatrixLinesH2.Visibility = RadioMatrixLinesHBackgroundLinearGradient.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            m_DateControl.SetDates(m_nYear, m_nMonth, false);
            m_DateControl02.m_bLinesH_Color_Solid = m_DateControl.m_bLinesH_Color_Solid;
            m_DateControl02.m_bLinesH_Color_Linear = m_DateControl.m_bLinesH_Color_Linear;
            m_DateControl02.SetDates(m_nYear, m_nMonth, false);
            SaveUndoSettings(false);
        }

        /// <summary>
        /// Same as the solid handler. Both horizontal-line flags follow the radio group, the second
        /// picker's visibility follows the gradient button, and both controls are redrawn in turn.
        /// </summary>
        private void RadioMatrixLinesHBackgroundLinearGradient_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            m_DateControl.m_bLinesH_Color_Solid = RadioMatrixLinesHBackgroundSolid.IsChecked.Value;
            m_DateControl.m_bLinesH_Color_Linear = RadioMatrixLinesHBackgroundLinearGradient.IsChecked.Value;
            ColorPickerMatrixLinesH2.Visibility = RadioMatrixLinesHBackgroundLinearGradient.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            m_DateControl.SetDates(m_nYear, m_nMonth, false);
            m_DateControl02.m_bLinesH_Color_Solid = m_DateControl.m_bLinesH_Color_Solid;
            m_DateControl02.m_bLinesH_Color_Linear = m_DateControl.m_bLinesH_Color_Linear;
            m_DateControl02.SetDates(m_nYear, m_nMonth, false);
            SaveUndoSettings(false);
        }
        /// <summary>
        /// Uses code 33 for the second vertical-line color. Like the other color buttons, it only
        /// checks m_bInitReady.
        /// </summary>
        private void ColorPickerMatrixLinesV2_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            try
            {
                m_nColorButtonPressed = 33;
                SetSelectedColor(m_DateControl.m_colorLinesV2);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMatrixLinesV_Click", ex.Message);
            }
        }
        /// <summary>
        /// The vertical-line version of the solid/gradient switch. It reads both radio buttons,
        /// shows the second picker only for a gradient, then updates and redraws the first control
        /// before the second.
        /// </summary>
        private void RadioMatrixLinesVBackgroundSolid_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            m_DateControl.m_bLinesV_Color_Solid = RadioMatrixLinesVBackgroundSolid.IsChecked.Value;
            m_DateControl.m_bLinesV_Color_Linear = RadioMatrixLinesVBackgroundLinearGradient.IsChecked.Value;
            ColorPickerMatrixLinesV2.Visibility = RadioMatrixLinesVBackgroundLinearGradient.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            m_DateControl.SetDates(m_nYear, m_nMonth, false);
            m_DateControl02.m_bLinesV_Color_Solid = m_DateControl.m_bLinesV_Color_Solid;
            m_DateControl02.m_bLinesV_Color_Linear = m_DateControl.m_bLinesV_Color_Linear;
            m_DateControl02.SetDates(m_nYear, m_nMonth, false);
            SaveUndoSettings(false);
        }

        /// <summary>
        /// Identical to the vertical solid handler, so the result depends only on which radio
        /// button is checked, not on which one raised the event.
        /// </summary>
        private void RadioMatrixLinesVBackgroundLinearGradient_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            m_DateControl.m_bLinesV_Color_Solid = RadioMatrixLinesVBackgroundSolid.IsChecked.Value;
            m_DateControl.m_bLinesV_Color_Linear = RadioMatrixLinesVBackgroundLinearGradient.IsChecked.Value;
            ColorPickerMatrixLinesV2.Visibility = RadioMatrixLinesVBackgroundLinearGradient.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            m_DateControl.SetDates(m_nYear, m_nMonth, false);
            m_DateControl02.m_bLinesV_Color_Solid = m_DateControl.m_bLinesV_Color_Solid;
            m_DateControl02.m_bLinesV_Color_Linear = m_DateControl.m_bLinesV_Color_Linear;
            m_DateControl02.SetDates(m_nYear, m_nMonth, false);
            SaveUndoSettings(false);
        }

        /// <summary>
        /// Copies the vertical-lines flag into both controls, redraws them through SetDates and
        /// then applies the layout. Guards sit outside the try, unlike the horizontal version.
        /// </summary>
        private void CheckMatrixLinesV_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
                return;
            if (!m_bUpdateControls)
                return;
            if (m_DateControl == null || CanvasPage == null || CheckMatrixLinesV == null)
                return;
            try
            {
                m_DateControl.m_bShowLinesV = m_DateControl02.m_bShowLinesV = CheckMatrixLinesV.IsChecked.Value;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("CheckMatrixLinesV_Click", ex.Message);
            }
        }
        /// <summary>
        /// A null value is rejected and the previous thickness restored. Otherwise the
        /// vertical-line thickness goes to both controls before they are redrawn.
        /// </summary>
        private void UpDownMatrixLinesVThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning)
                    return;
                if (!m_bUpdateControls)
                    return;
                if (m_DateControl == null || CanvasPage == null || UpDownMatrixLinesVThickness == null)
                    return;
                if (e.NewValue == null)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    UpDownMatrixLinesVThickness.Value = Convert.ToDouble(e.OldValue);
                    return;
                }
                m_DateControl.m_dLinesVThickness = m_DateControl02.m_dLinesVThickness = Convert.ToDouble(UpDownMatrixLinesVThickness.Value);
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("UpDownMatrixLinesVThickness_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Uses code 14 for the first vertical-line color, seeded from m_DateControl.m_colorLinesV.
        /// </summary>
        private void ColorPickerMatrixLinesV_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            try
            {
                m_nColorButtonPressed = 14;
                SetSelectedColor(m_DateControl.m_colorLinesV);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMatrixLinesV_Click", ex.Message);
            }
        }
        #endregion
    }
}
