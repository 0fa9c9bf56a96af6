/*
 * Event handlers for the calendar date matrix: the text below the days, the matrix border and
 * background, horizontal and vertical grid lines, and the Z rotation of the second date control.
 * Most handlers read one control, write the same value into both m_DateControl and
 * m_DateControl02, redraw them through SetDates or SetDateControl/SetDateControl02, and finish
 * with SaveUndoSettings so the undo snapshot holds the new state. The flags m_bInitReady,
 * m_bUpdateControlsRunning and m_bUpdateControls make handlers return early during start-up and
 * while code sets control values itself. Color picker handlers store a numeric code in
 * m_nColorButtonPressed and pass the current color to SetSelectedColor; they do not store a color
 * themselves.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Xceed.Wpf.Toolkit;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region -------------------------------- ROW 02 - Rotation um die dritte Achse

        /// <summary>
        /// Applies the Z rotation to m_DateControl02 only; the first date control is not touched
        /// here. The value is stored before SaveUndoSettings, so the undo snapshot already contains
        /// the new rotation.
        /// </summary>
        private void UpDownDays02RotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return; // Prevents crash: DoubleUpDown_ValueChanged is called before loading the form in xaml. CanvasPage is not existing, so ignore

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownDays02RotationZ.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                m_DateControl02.SetProjectionZ(Convert.ToDouble(UpDownDays02RotationZ.Value));
                SaveUndoSettings();
                // In split mode, editing this second-row setting while the first control has focus
                // moves the focus to m_DateControl02 and refreshes the activation display, so the
                // panel then shows the control that was just changed.
                if (m_DateControl.m_bSplit && m_DateControl.m_bHasFocus)
                {
                    m_DateControl.m_bHasFocus = false;
                    m_DateControl02.m_bHasFocus = true;
                    if (m_bUpdateControls)
                        UpdateActivation(true);
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownDays02RotationZ_ValueChanged", ex.Message);
            }
        }

        #endregion
        /// <summary>
        /// Turns the text below the days on or off for both date controls and resets its font size
        /// to a default that depends on the layout. For example, a working-days size of 30 gives 15
        /// in layout 2 and 10 in any other layout; the relative size is halved or divided by three
        /// the same way.
        /// </summary>
        private void CheckTextBelowDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore

            try
            {
                // IsChecked is a nullable bool; if it were null, .Value would throw and the catch
                // below would log the error through AddError.
                m_DateControl.m_bTextBelowDays = m_DateControl02.m_bTextBelowDays = CheckTextBelowDays.IsChecked.Value;
                // Default Size setting of text below working days depending on layout
                if (m_DateControl.m_nLayout.Equals(2))
                {
                    m_DateControl.m_dFontSizeTextBelowDays = (double)m_DateControl.m_dFontSizeWorkingDays / 2;
                    m_DateControl.m_dFontSizeTextBelowDaysRel = (double)m_DateControl.m_dFontSizeWorkingDaysRel / 2;
                }
                else
                {
                    m_DateControl.m_dFontSizeTextBelowDays = (double)m_DateControl.m_dFontSizeWorkingDays / 3;
                    m_DateControl.m_dFontSizeTextBelowDaysRel = (double)m_DateControl.m_dFontSizeWorkingDaysRel / 3;
                }
                // Only m_DateControl is computed above, so its values are copied to
                // m_DateControl02. The scale is copied unchanged, keeping both controls equal.
                m_DateControl02.m_dFontSizeTextBelowDays = m_DateControl.m_dFontSizeTextBelowDays;
                m_DateControl02.m_dFontSizeTextBelowDaysRel = m_DateControl.m_dFontSizeTextBelowDaysRel;
                m_DateControl02.m_dTextBelowDays_Scale = m_DateControl.m_dTextBelowDays_Scale;

                // m_bUpdateControls is cleared while the two controls are set from code, so their
                // ValueChanged handlers return at their guard and do not write the values back or
                // save a second undo step.
                m_bUpdateControls = false;
                RadioTextBelowDays.Value = (double)m_DateControl.m_dFontSizeTextBelowDaysRel;
                UpDownTextBelowDays_Scale.Value = m_DateControl.m_dTextBelowDays_Scale;
                m_bUpdateControls = true;
                SetDateControl(true);
                SetDateControl02(true);
                // In split mode, UpdateControls runs once with the first control focused and once
                // with the second, so the panel is refreshed for both. The second control keeps
                // the focus afterwards.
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

                // The undo snapshot is taken last, after both controls and the panel show the new
                // state.
                SaveUndoSettings();
            }
            catch (Exception ex)
            {
                AddError("CheckTextBelowDays_Click", ex.Message);
            }
        }

        /// <summary>
        /// Sets the text-below-days size from the relative value in RadioTextBelowDays. The
        /// absolute size is CanvasPage.Height / 2000 times that value; for example, a height of
        /// 1000 and a relative value of 40 give 20. Both date controls get the same sizes, then
        /// SetDates redraws them and UpdateControls refreshes the panel.
        /// </summary>
        private void DoubleUpDownTextBelowDays_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                    return; // Prevents crash: DoubleUpDown_ValueChanged is called before loading the form in xaml. CanvasPage is not existing, so ignore
                // Beyond the flag guard, returns if the date control, canvas or source control
                // does not exist yet, because CanvasPage.Height is read below.
                if (m_DateControl == null || CanvasPage == null || RadioTextBelowDays == null)
                    return;
                // TextBelowDays might have changed, so set all
                m_DateControl.m_dFontSizeTextBelowDaysRel = m_DateControl02.m_dFontSizeTextBelowDaysRel = Convert.ToDouble(RadioTextBelowDays.Value);
                m_DateControl.m_dFontSizeTextBelowDays = m_DateControl02.m_dFontSizeTextBelowDays = CanvasPage.Height / 2000 * Convert.ToDouble(RadioTextBelowDays.Value);
                m_DateControl.SetDates(m_nYear, m_nMonth);
                m_DateControl02.SetDates(m_nYear, m_nMonth);
                UpdateControls();
                SaveUndoSettings();
            }
            catch (Exception ex)
            {
                AddError("DoubleUpDownTextBelowDays_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Copies the scale for the text below the days to both date controls and redraws them.
        /// Unlike the font-size handler, it does not call UpdateControls.
        /// </summary>
        private void UpDownTextBelowDays_Scale_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                    return; // Prevents crash: DoubleUpDown_ValueChanged is called before loading the form in xaml. CanvasPage is not existing, so ignore
                if (m_DateControl == null || CanvasPage == null || UpDownTextBelowDays_Scale == null)
                    return;
                m_DateControl.m_dTextBelowDays_Scale = m_DateControl02.m_dTextBelowDays_Scale = Convert.ToDouble(UpDownTextBelowDays_Scale.Value);
                // SetDates gets a third argument of true here, while the other handlers in this
                // file call it with year and month only.
                m_DateControl.SetDates(m_nYear, m_nMonth, true);
                m_DateControl02.SetDates(m_nYear, m_nMonth, true);
                SaveUndoSettings();
            }
            catch (Exception ex)
            {
                AddError("UpDownTextBelowDays_Scale_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Both color-mode radio handlers read the state of the Separate button, so clicking either
        /// one gives the same result: the flag is true only while Separate is checked.
        /// </summary>
        private void RadioTextBelowDaysColor_AsDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
            if (m_DateControl == null || CanvasPage == null || RadioTextBelowDaysColor_AsDays == null || RadioTextBelowDaysColor_Separate == null)
                return;
            // The flag goes to both controls before SetDateControl and SetDates redraw them, so
            // both rows use the same color mode.
            m_DateControl.m_bTextBelowDays_FontColorSeparate = m_DateControl02.m_bTextBelowDays_FontColorSeparate = RadioTextBelowDaysColor_Separate.IsChecked.Value;
            SetDateControl();
            SetDateControl02();
            m_DateControl.SetDates(m_nYear, m_nMonth);
            m_DateControl02.SetDates(m_nYear, m_nMonth);
            SaveUndoSettings();
        }

        /// <summary>
        /// Same as the AsDays handler; it also derives the flag from
        /// RadioTextBelowDaysColor_Separate.
        /// </summary>
        private void RadioTextBelowDaysColor_Separate_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
            if (m_DateControl == null || CanvasPage == null || RadioTextBelowDaysColor_AsDays == null || RadioTextBelowDaysColor_Separate == null)
                return;
            m_DateControl.m_bTextBelowDays_FontColorSeparate = m_DateControl02.m_bTextBelowDays_FontColorSeparate = RadioTextBelowDaysColor_Separate.IsChecked.Value;
            SetDateControl();
            SetDateControl02();
            m_DateControl.SetDates(m_nYear, m_nMonth);
            m_DateControl02.SetDates(m_nYear, m_nMonth);
            SaveUndoSettings();
        }

        /// <summary>
        /// Opens color selection for the separate text-below-days color. Code 26 in
        /// m_nColorButtonPressed marks which color the selection belongs to, and the current color
        /// of the first date control is passed as the starting value.
        /// </summary>
        private void ColorPickerTextBelowDaysColor_Separate_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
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

        /// <summary>
        /// The handler writes no setting itself; the border change reaches the date controls only
        /// through SetDateControl and SetDateControl02, which run for both rows before the undo
        /// snapshot.
        /// </summary>
        private void CheckMatrixBorder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                    return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
                if (m_DateControl == null || CanvasPage == null || CheckMatrixBorder == null)
                    return;
                SetDateControl();
                SetDateControl02();
                SaveUndoSettings();
            }
            catch (Exception ex)
            {
                AddError("CheckMatrixBorder_Click", ex.Message);
            }
        }

        /// <summary>
        /// Border thickness handler; a cleared field restores the old value. The null check comes
        /// after the flag guards, so no message box appears during start-up.
        /// </summary>
        private void UpDownMatrixBorderThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                    return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
                if (m_DateControl == null || CanvasPage == null || UpDownMatrixBorderThickness == null)
                    return;

                if (e.NewValue == null)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                    UpDownMatrixBorderThickness.Value = Convert.ToDouble(e.OldValue);
                    return;
                }
                // As with the border checkbox, no value is stored here directly; both date
                // controls are refreshed through SetDateControl and SetDateControl02.
                SetDateControl();
                SetDateControl02();
                SaveUndoSettings();
            }
            catch (Exception ex)
            {
                AddError("UpDownMatrixBorderThickness_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Border radius handler, same pattern as thickness: reject an empty value, then refresh
        /// both date controls and save undo.
        /// </summary>
        private void UpDownMatrixBorderRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                    return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
                if (m_DateControl == null || CanvasPage == null || UpDownMatrixBorderRadius == null)
                    return;

                if (e.NewValue == null)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                    UpDownMatrixBorderRadius.Value = Convert.ToDouble(e.OldValue);
                    return;
                }
                SetDateControl();
                SetDateControl02();
                SaveUndoSettings();
            }
            catch (Exception ex)
            {
                AddError("UpDownMatrixBorderRadius_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Only m_bInitReady is checked, so this runs even while m_bUpdateControls is false. Code 9
        /// marks the border color.
        /// </summary>
        private void ColorPickerMatrixBorder_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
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
        /// Background checkbox: like the border checkbox, it only refreshes both date controls and
        /// saves undo. The null check is on the background color picker, not the checkbox.
        /// </summary>
        private void CheckMatrixBackground_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                    return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
                if (m_DateControl == null || CanvasPage == null || ColorPickerMatrixBackground == null)
                    return;
                SetDateControl();
                SetDateControl02();
                SaveUndoSettings();
            }
            catch (Exception ex)
            {
                AddError("CheckMatrixBackground_Click", ex.Message);
            }
        }

        /// <summary>
        /// Code 10 marks the matrix background color; the first control's background color is the
        /// starting value.
        /// </summary>
        private void ColorPickerMatrixBackground_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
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
        /// Shows or hides horizontal grid lines in both rows. SetDates redraws the dates before
        /// SetDateControl and SetDateControl02 refresh the controls.
        /// </summary>
        private void CheckMatrixLinesH_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                    return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
                if (m_DateControl == null || CanvasPage == null || CheckMatrixLinesH == null)
                    return;
                m_DateControl.m_bShowLinesH = m_DateControl02.m_bShowLinesH = CheckMatrixLinesH.IsChecked.Value;
                m_DateControl.SetDates(m_nYear, m_nMonth);
                m_DateControl02.SetDates(m_nYear, m_nMonth);
                SetDateControl();
                SetDateControl02();
                SaveUndoSettings();
            }
            catch (Exception ex)
            {
                AddError("CheckMatrixLinesH_Click", ex.Message);
            }
        }

        /// <summary>
        /// Horizontal line thickness: an empty value is rejected and the old one restored;
        /// otherwise the thickness goes to both controls, which are redrawn before undo is saved.
        /// </summary>
        private void UpDownMatrixLinesHThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                    return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
                if (m_DateControl == null || CanvasPage == null || UpDownMatrixLinesHThickness == null)
                    return;

                if (e.NewValue == null)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                    UpDownMatrixLinesHThickness.Value = Convert.ToDouble(e.OldValue);
                    return;
                }
                m_DateControl.m_dLinesHThickness = m_DateControl02.m_dLinesHThickness = Convert.ToDouble(UpDownMatrixLinesHThickness.Value);
                m_DateControl.SetDates(m_nYear, m_nMonth);
                m_DateControl02.SetDates(m_nYear, m_nMonth);
                SaveUndoSettings();
            }
            catch (Exception ex)
            {
                AddError("UpDownMatrixLinesHThickness_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Code 11 marks the first horizontal line color.
        /// </summary>
        private void ColorPickerMatrixLinesH_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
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
        /// Code 31 marks the second horizontal line color, which is used when a linear gradient is
        /// chosen.
        /// </summary>
        private void ColorPickerMatrixLinesH2_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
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
        /// Solid and gradient flags are both read from their radio buttons, so they always mirror
        /// the current choice. The picker for the second line color is shown only for the gradient.
        /// There is no try/catch, so an exception here is not passed to AddError.
        /// </summary>
        private void RadioMatrixLinesHBackgroundSolid_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            m_DateControl.m_bLinesH_Color_Solid = RadioMatrixLinesHBackgroundSolid.IsChecked.Value;
            m_DateControl.m_bLinesH_Color_Linear = RadioMatrixLinesHBackgroundLinearGradient.IsChecked.Value;
            if (RadioMatrixLinesHBackgroundLinearGradient.IsChecked.Value)
                ColorPickerMatrixLinesH2.Visibility = Visibility.Visible;
            else
                ColorPickerMatrixLinesH2.Visibility = Visibility.Collapsed;
            // The first control is redrawn before the flags are copied to m_DateControl02, and the
            // second control is redrawn after.
            m_DateControl.SetDates(m_nYear, m_nMonth);
            m_DateControl02.m_bLinesH_Color_Solid = m_DateControl.m_bLinesH_Color_Solid;
            m_DateControl02.m_bLinesH_Color_Linear = m_DateControl.m_bLinesH_Color_Linear;
            m_DateControl02.SetDates(m_nYear, m_nMonth);
            SaveUndoSettings();
        }

        /// <summary>
        /// Same logic as the solid handler; both radio handlers compute the flags from both
        /// buttons, not from which one raised the event.
        /// </summary>
        private void RadioMatrixLinesHBackgroundLinearGradient_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            m_DateControl.m_bLinesH_Color_Solid = RadioMatrixLinesHBackgroundSolid.IsChecked.Value;
            m_DateControl.m_bLinesH_Color_Linear = RadioMatrixLinesHBackgroundLinearGradient.IsChecked.Value;
            if (RadioMatrixLinesHBackgroundLinearGradient.IsChecked.Value)
                ColorPickerMatrixLinesH2.Visibility = Visibility.Visible;
            else
                ColorPickerMatrixLinesH2.Visibility = Visibility.Collapsed;
            m_DateControl.SetDates(m_nYear, m_nMonth);
            m_DateControl02.m_bLinesH_Color_Solid = m_DateControl.m_bLinesH_Color_Solid;
            m_DateControl02.m_bLinesH_Color_Linear = m_DateControl.m_bLinesH_Color_Linear;
            m_DateControl02.SetDates(m_nYear, m_nMonth);
            SaveUndoSettings();
        }

        /// <summary>
        /// Code 33 marks the second vertical line color, the one visible only in gradient mode.
        /// </summary>
        private void ColorPickerMatrixLinesV2_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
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
        /// Vertical counterpart of the horizontal solid handler: it sets both color-mode flags,
        /// toggles the second color picker and redraws each control in turn.
        /// </summary>
        private void RadioMatrixLinesVBackgroundSolid_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            m_DateControl.m_bLinesV_Color_Solid = RadioMatrixLinesVBackgroundSolid.IsChecked.Value;
            m_DateControl.m_bLinesV_Color_Linear = RadioMatrixLinesVBackgroundLinearGradient.IsChecked.Value;
            if (RadioMatrixLinesVBackgroundLinearGradient.IsChecked.Value)
                ColorPickerMatrixLinesV2.Visibility = Visibility.Visible;
            else
                ColorPickerMatrixLinesV2.Visibility = Visibility.Collapsed;
            m_DateControl.SetDates(m_nYear, m_nMonth);
            m_DateControl02.m_bLinesV_Color_Solid = m_DateControl.m_bLinesV_Color_Solid;
            m_DateControl02.m_bLinesV_Color_Linear = m_DateControl.m_bLinesV_Color_Linear;
            m_DateControl02.SetDates(m_nYear, m_nMonth);
            SaveUndoSettings();
        }

        /// <summary>
        /// Same as the vertical solid handler; the result depends only on the radio buttons'
        /// checked states.
        /// </summary>
        private void RadioMatrixLinesVBackgroundLinearGradient_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;
            m_DateControl.m_bLinesV_Color_Solid = RadioMatrixLinesVBackgroundSolid.IsChecked.Value;
            m_DateControl.m_bLinesV_Color_Linear = RadioMatrixLinesVBackgroundLinearGradient.IsChecked.Value;
            if (RadioMatrixLinesVBackgroundLinearGradient.IsChecked.Value)
                ColorPickerMatrixLinesV2.Visibility = Visibility.Visible;
            else
                ColorPickerMatrixLinesV2.Visibility = Visibility.Collapsed;
            m_DateControl.SetDates(m_nYear, m_nMonth);
            m_DateControl02.m_bLinesV_Color_Solid = m_DateControl.m_bLinesV_Color_Solid;
            m_DateControl02.m_bLinesV_Color_Linear = m_DateControl.m_bLinesV_Color_Linear;
            m_DateControl02.SetDates(m_nYear, m_nMonth);
            SaveUndoSettings();
        }

        /// <summary>
        /// Shows or hides vertical grid lines in both rows. Here the guards sit outside the try
        /// block, unlike the horizontal handler.
        /// </summary>
        private void CheckMatrixLinesV_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
            if (m_DateControl == null || CanvasPage == null || CheckMatrixLinesV == null)
                return;
            try
            {
                m_DateControl.m_bShowLinesV = m_DateControl02.m_bShowLinesV = CheckMatrixLinesV.IsChecked.Value;
                m_DateControl.SetDates(m_nYear, m_nMonth);
                m_DateControl02.SetDates(m_nYear, m_nMonth);
                SetDateControl();
                SetDateControl02();
                SaveUndoSettings();
            }
            catch (Exception ex)
            {
                AddError("CheckMatrixLinesV_Click", ex.Message);
            }
        }

        /// <summary>
        /// Vertical line thickness: reject an empty value and restore the old one, otherwise apply
        /// it to both controls, redraw and save undo.
        /// </summary>
        private void UpDownMatrixLinesVThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                    return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
                if (m_DateControl == null || CanvasPage == null || UpDownMatrixLinesVThickness == null)
                    return;

                if (e.NewValue == null)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                    UpDownMatrixLinesVThickness.Value = Convert.ToDouble(e.OldValue);
                    return;
                }
                m_DateControl.m_dLinesVThickness = m_DateControl02.m_dLinesVThickness = Convert.ToDouble(UpDownMatrixLinesVThickness.Value);
                m_DateControl.SetDates(m_nYear, m_nMonth);
                m_DateControl02.SetDates(m_nYear, m_nMonth);
                SaveUndoSettings();
            }
            catch (Exception ex)
            {
                AddError("UpDownMatrixLinesVThickness_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Code 14 marks the first vertical line color; the first date control's current value is
        /// passed to SetSelectedColor.
        /// </summary>
        private void ColorPickerMatrixLinesV_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return; // Prevents crash: Eventhandler is called before loading the form in xaml. CanvasPage is not existing, so ignore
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
    }
}
