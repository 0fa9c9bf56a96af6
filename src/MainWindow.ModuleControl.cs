using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using WinForms = System.Windows.Forms;
using WF = System.Windows.Forms;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Only m_DateControl receives the new flag here; m_DateControl02 is not written directly,
        /// and both are then redrawn through SetDateControl/SetDateControl02. The cast of IsChecked
        /// to bool throws if the checkbox is ever indeterminate (null), and the catch hands that to
        /// AddError.
        /// </summary>
        private void CheckShowDayNames_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_DateControl.m_bShowDayNames = (bool)CheckShowDayNames.IsChecked;
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("CheckShowDays_Click", ex.Message); }
        }

        /// <summary>
        /// Same pattern as the day-name toggle: the flag lands on m_DateControl only, and both
        /// views are then rebuilt. The row height itself is set by
        /// UpDownDayNamesRowHeight_ValueChanged.
        /// </summary>
        private void CheckDayNamesRowHeight_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_DateControl.m_bDayNames_SeparateRowHeight = (bool)CheckDayNamesRowHeight.IsChecked;
                
                SetDateControl(false);
                SetDateControl02(false);
                
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("CheckDayNamesRowHeight_Click", ex.Message); }
        }

        /// <summary>
        /// The spinner value is treated as a share of the page height, not as pixels. The absolute
        /// height is CanvasPage.Height * value / 400, e.g. a page height of 800 and a value of 20
        /// give 800 * 20 / 400 = 40. An empty entry (NewValue null) shows an error box and writes
        /// the previous value back instead of applying anything.
        /// </summary>
        private void UpDownDayNamesRowHeight_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            if (e.NewValue == null)
            {
                _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownDayNamesRowHeight.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                // Quietly does nothing while CanvasPage or UpDownDaysRows do not exist yet,
                // because the height is derived from the canvas.
                if (CanvasPage == null || UpDownDaysRows == null) return;
                m_DateControl.m_dDayNames_SeparateRowHeight = CanvasPage.Height * Convert.ToDouble(UpDownDayNamesRowHeight.Value) / 400.0 ;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);

                // m_DateControl02 takes the same absolute height, but as its general m_dRowHeight,
                // so its rows follow the day-name row height of the first control.
                m_DateControl02.m_dRowHeight = m_DateControl.m_dDayNames_SeparateRowHeight;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);

                // UpdateControls runs after both redraws so that the panel reflects the new
                // layout; the guard at the top keeps the resulting value writes from re-entering
                // this handler.
                UpdateControls();
                
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("UpDownDayNamesRowHeight_ValueChanged", ex.Message); }
        }

        /// <summary>
        /// Font target 1 stands for the day names (working days use 2). The picker opens with the
        /// day-name font family currently stored in m_DateControl. There is no init guard here.
        /// </summary>
        private void ButtonSelectFont_DayNames_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_nFontButtonPressed = 1;
                ShowFontSelector(m_DateControl.m_strFontFamilyDayNames);
            }
            catch (Exception ex) { AddError("ButtonSelectFont_DayNames_Click", ex.Message); }
        }

        /// <summary>
        /// The flag is toggled once on m_DateControl and then copied to m_DateControl02 rather than
        /// toggled there too, so both end up equal even if they differed before. Only m_bInitReady
        /// is checked, so this also works during an UpdateControls pass.
        /// </summary>
        private void ButtonBoldDayNames_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;
            try
            {
                m_DateControl.m_bBoldDayNames = !m_DateControl.m_bBoldDayNames;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_bBoldDayNames = m_DateControl.m_bBoldDayNames;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("FontPickerDayNames_MyEvent", ex.Message); }
        }

        /// <summary>
        /// Color target 5 selects the common day-name color; the picker starts from
        /// m_DateControl.m_colorDayNames.
        /// </summary>
        private void ColorPickerDayNames_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;
            try
            {
                m_nColorButtonPressed = 5;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex) { AddError("ColorPickerDayNames_Click", ex.Message); }
        }

        /// <summary>
        /// Separate colors and "like numbers" exclude each other: turning this option on or off
        /// always clears the other checkbox and its flag in both controls. Setting IsChecked from
        /// code does not raise Click in WPF, so CheckDayNamesColor_LikeNumbers_Click is not
        /// triggered by this.
        /// </summary>
        private void CheckDayNamesSeparateColors_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                CheckDayNamesColor_LikeNumbers.IsChecked = false;
                m_DateControl.m_bDayNamesColor_LikeNumbers = m_DateControl02.m_bDayNamesColor_LikeNumbers = false;
                // Both controls take the checkbox state in one chained assignment, so they cannot
                // drift apart for this flag.
                m_DateControl.m_bDayNames_SeparateColors = m_DateControl02.m_bDayNames_SeparateColors = (bool)CheckDayNamesSeparateColors.IsChecked;
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("CheckDayNamesSeparateColors_Click", ex.Message); }
        }

        /// <summary>
        /// Color targets 61 through 67 belong to the seven handlers _MO through _SO, one number per
        /// day. Every one of them opens the picker with the shared m_colorDayNames value, not with
        /// a color stored per day.
        /// </summary>
        private void ColorPickerDayNames_MO_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 61;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex) { AddError("ColorPickerDayNames_MO_Click", ex.Message); }
        }

        private void ColorPickerDayNames_DI_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 62;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex) { AddError("ColorPickerDayNames_DI_Click", ex.Message); }
        }

        private void ColorPickerDayNames_MI_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 63;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex) { AddError("ColorPickerDayNames_MI_Click", ex.Message); }
        }

        private void ColorPickerDayNames_DO_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 64;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex) { AddError("ColorPickerDayNames_DO_Click", ex.Message); }
        }

        private void ColorPickerDayNames_FR_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 65;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex) { AddError("ColorPickerDayNames_FR_Click", ex.Message); }
        }

        private void ColorPickerDayNames_SA_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 66;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex) { AddError("ColorPickerDayNames_SA_Click", ex.Message); }
        }

        private void ColorPickerDayNames_SO_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 67;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex) { AddError("ColorPickerDayNames_SO_Click", ex.Message); }
        }

        /// <summary>
        /// Mirror image of CheckDayNamesSeparateColors_Click: this clears the separate-colors
        /// checkbox and flags before storing its own state in both controls. Unlike that handler it
        /// checks only m_bInitReady.
        /// </summary>
        private void CheckDayNamesColor_LikeNumbers_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;
            try
            {
                CheckDayNamesSeparateColors.IsChecked = false;
                m_DateControl.m_bDayNames_SeparateColors = m_DateControl02.m_bDayNames_SeparateColors = false;
                m_DateControl.m_bDayNamesColor_LikeNumbers = m_DateControl02.m_bDayNamesColor_LikeNumbers = (bool)CheckDayNamesColor_LikeNumbers.IsChecked;
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("FontPickerDayNames_MyEvent", ex.Message); }
        }

        /// <summary>
        /// Both the relative spinner value and a derived absolute size are stored. The absolute
        /// size is CanvasPage.Height / 2000 * value, e.g. a page height of 1000 and a value of 30
        /// give 1000 / 2000 * 30 = 15. An empty entry restores the old value as in
        /// UpDownDayNamesRowHeight_ValueChanged.
        /// </summary>
        private void NumericSizeDayNames_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            if (e.NewValue == null)
            {
                _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                NumericSizeDayNames.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                m_DateControl.m_dFontSizeDayNamesRel = Convert.ToDouble(e.NewValue);
                m_DateControl.m_dFontSizeDayNames = CanvasPage.Height / 2000 * Convert.ToDouble(e.NewValue);
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_dFontSizeDayNamesRel = Convert.ToDouble(e.NewValue);
                m_DateControl02.m_dFontSizeDayNames = CanvasPage.Height / 2000 * Convert.ToDouble(e.NewValue);
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("NumericSizeDayNames_ValueChanged", ex.Message); }
        }

        /// <summary>
        /// Passes the seven day-name text boxes, in the order _MO to _SO, to both controls and
        /// redraws each one. The text is not checked here. This guard leaves out m_bUpdateControls,
        /// so the button still works when that flag is off.
        /// </summary>
        private void ButtonApplyDayNames_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning) return;
            try
            {
                m_DateControl.SetDayNamesText(TextBox_MO.Text, TextBox_DI.Text, TextBox_MI.Text, TextBox_DO.Text, TextBox_FR.Text, TextBox_SA.Text, TextBox_SO.Text);
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.SetDayNamesText(TextBox_MO.Text, TextBox_DI.Text, TextBox_MI.Text, TextBox_DO.Text, TextBox_FR.Text, TextBox_SA.Text, TextBox_SO.Text);
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("NumericSizeDayNames_ValueChanged", ex.Message); }
        }

        /// <summary>
        /// Font target 2 stands for the working days; the picker starts from
        /// m_DateControl.m_strFontFamilyWorkingDays. There is no init guard.
        /// </summary>
        private void ButtonSelectFont_WorkingDays_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_nFontButtonPressed = 2;
                ShowFontSelector(m_DateControl.m_strFontFamilyWorkingDays);
            }
            catch (Exception ex) { AddError("ButtonSelectFont_WorkingDays_Click", ex.Message); }
        }

        /// <summary>
        /// Color target 6 selects the working-day color.
        /// </summary>
        private void ColorPickerWorkingDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 6;
                SetSelectedColor(m_DateControl.m_colorWorkingDays);
            }
            catch (Exception ex) { AddError("ColorPickerWorkingDays_Click", ex.Message); }
        }

        /// <summary>
        /// Toggles the bold flag on m_DateControl and copies the result to m_DateControl02, so both
        /// end equal, then redraws each control.
        /// </summary>
        private void ButtonBoldWorkingDays_Click(object sender, RoutedEventArgs e)
        { 
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_DateControl.m_bBoldWorkingDays = !m_DateControl.m_bBoldWorkingDays;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_bBoldWorkingDays = m_DateControl.m_bBoldWorkingDays;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("ButtonBoldWorkingDays_Click", ex.Message); }
        }

        /// <summary>
        /// Uses the same size rule as the day names: the relative value is kept, and the absolute
        /// size is CanvasPage.Height / 2000 * value in both controls. An empty entry shows an error
        /// and restores the old value.
        /// </summary>
        private void NumericSizeWorkingDays_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            if (e.NewValue == null)
            {
                _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                NumericSizeWorkingDays.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                m_DateControl.m_dFontSizeWorkingDaysRel = Convert.ToDouble(e.NewValue);
                m_DateControl.m_dFontSizeWorkingDays = CanvasPage.Height / 2000 * Convert.ToDouble(e.NewValue);
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_dFontSizeWorkingDaysRel = Convert.ToDouble(e.NewValue);
                m_DateControl02.m_dFontSizeWorkingDays = CanvasPage.Height / 2000 * Convert.ToDouble(e.NewValue);
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("NumericSizeWorkingDays_ValueChanged", ex.Message); }
        }

        /// <summary>
        /// Color target 7 selects the free-day color.
        /// </summary>
        private void ColorPickerFreeDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 7;
                SetSelectedColor(m_DateControl.m_colorFreeDays);
            }
            catch (Exception ex) { AddError("ColorPickerFreeDays_Click", ex.Message); }
        }

        /// <summary>
        /// This option reaches further than the style options. After both date controls, every
        /// month thumbnail takes the flag and redraws for its own year and month.
        /// </summary>
        private void CheckSaturdaysAsFreedays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_DateControl.m_bSaturdaysAsFreedays = (bool)CheckSaturdaysAsFreedays.IsChecked;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_bSaturdaysAsFreedays = (bool)CheckSaturdaysAsFreedays.IsChecked;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                foreach (MyMonthThumbControl myMonthThumb in ArrayMonthThumbs)
                {
                    // ArrayMonthThumbs is walked only up to its first null slot; thumbnails stored
                    // after a null entry are not updated.
                    if (myMonthThumb == null) break;
                    myMonthThumb.m_bSaturdaysAsFreedays = m_DateControl.m_bSaturdaysAsFreedays;
                    myMonthThumb.SetDates(myMonthThumb.m_nYear, myMonthThumb.m_nMonth);
                }
                // Both controls are rebuilt again through SetDateControl/SetDateControl02 after
                // the direct SetDates calls.
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("CheckSaturdaysAsFreedays_Click", ex.Message); }
        }

        /// <summary>
        /// Same flow as the Saturday option, applied to Sundays: both controls first, then each
        /// thumbnail up to the first null slot, then a full rebuild.
        /// </summary>
        private void CheckSundaysAsFreedays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_DateControl.m_bSundaysAsFreedays = (bool)CheckSundaysAsFreedays.IsChecked;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_bSundaysAsFreedays = (bool)CheckSundaysAsFreedays.IsChecked;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                foreach (MyMonthThumbControl myMonthThumb in ArrayMonthThumbs)
                {
                    if (myMonthThumb == null) break;
                    myMonthThumb.m_bSundaysAsFreedays = m_DateControl.m_bSundaysAsFreedays;
                    myMonthThumb.SetDates(myMonthThumb.m_nYear, myMonthThumb.m_nMonth);
                }
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("CheckSundaysAsFreedays_Click", ex.Message); }
        }

        /// <summary>
        /// There is no try block here because SetPublicHolidays catches its own errors.
        /// SetPublicHolidays(true) reads the checkbox and the state and Land combos into all
        /// calendars before they are rebuilt.
        /// </summary>
        private void CheckPublicHolidays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            SetPublicHolidays(true);
            SetDateControl(false);
            SetDateControl02(false);
            SaveUndoSettings(false);
        }

        private void ComboFeiertageStaat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            
            // ArrayTexts entries are used without a null check.
            foreach (MyTextControl myTextControl in ArrayTexts)
            {
                // m_strPublicHolidaysStaat still holds the state stored before this change, so the
                // new state is read from the combo. Holiday text fields are hidden and reset to the
                // placeholder text unless the new state is Germany.
                if (myTextControl.Visibility.Equals(Visibility.Visible) && myTextControl.m_bIsFreeDaysTextField && !ComboFeiertageStaat.SelectedItem.ToString().Equals("Deutschland"))
                {
                    myTextControl.Visibility = Visibility.Collapsed;
                    myTextControl.SetText("Hier Text einfügen");
                }       
            }
            // While the holiday checkbox is off, the new state is not written to the date controls
            // here. It is picked up the next time SetPublicHolidays(true) runs.
            if (CheckPublicHolidays.IsChecked.Value) SetPublicHolidays(true);
            SaveUndoSettings(false);
        }

        /// <summary>
        /// Every visible holiday text field is refilled for the new Land. GetHolidays4Textfield is
        /// called once per such field, and an empty result is shown as "keine Feiertage", which is
        /// also what appears when the stored state is not Germany.
        /// </summary>
        private void ComboFeiertageLaender_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            foreach (MyTextControl myTextControl in ArrayTexts)
            {
                if (myTextControl.Visibility.Equals(Visibility.Visible) && myTextControl.m_bIsFreeDaysTextField)
                {
                    string strHolidays = GetHolidays4Textfield();
                    if (strHolidays.Length < 1) strHolidays = "keine Feiertage";
                    myTextControl.SetText(strHolidays);
                }
            }
            if (CheckPublicHolidays.IsChecked.Value) SetPublicHolidays(true);
            SaveUndoSettings(false);
        }

        /// <summary>
        /// The Swiss and Austrian Land combos only re-apply the holidays when the checkbox is on;
        /// text fields are not refreshed because GetHolidays4Textfield lists German holidays only.
        /// </summary>
        private void ComboFeiertageLaenderSchweiz_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            if (CheckPublicHolidays.IsChecked.Value) SetPublicHolidays(true);
            SaveUndoSettings(false);
        }

        /// <summary>
        /// Same as the Swiss combo, for the Austrian Land list.
        /// </summary>
        private void ComboFeiertageLaenderAu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            if (CheckPublicHolidays.IsChecked.Value) SetPublicHolidays(true);
            SaveUndoSettings(false);
        }

        /// <summary>
        /// There is no init guard. A text field is only added when at least one holiday line was
        /// found; otherwise an information box says that none exist for the current period.
        /// </summary>
        private void ButtonFreeDaysAddTextField_Click(object sender, RoutedEventArgs e)
        {
            string strHolidays = GetHolidays4Textfield();
            if (strHolidays.Length < 1) 
            {
                _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Keine Feiertage für den aktuellen Zeitraum gefunden.", "Feiertage", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            AddTextField(strHolidays, true);
        }

        /// <summary>
        /// Returns one line per holiday in the form "dd.mm: text", joined by "\n" with no trailing
        /// newline. It returns "" when none are found, when the stored state is not Germany, or
        /// when an exception stops the loop before the first match. Later matches are dropped if an
        /// exception occurs part way.
        /// </summary>
        private string GetHolidays4Textfield()
        {
            string strHolidays="";
            try
            {
                // The country is taken from the combo before the lookup, so a caller that has just
                // changed the Land gets the new list before SetPublicHolidays runs. Only German
                // holidays are listed, so any other state gives an empty list.
                if (!m_DateControl.m_strPublicHolidaysStaat.Equals("Deutschland")) return strHolidays;
                m_DateControl.m_strPublicHolidaysCountry = ComboFeiertageLaender.SelectedItem.ToString();
                string strDay = "";
                string strMonth = "";
                int nDaysFound = 0;
                int nMonth = m_nMonth;
                // For product type 3, m_nMonth counts 1 to 24, and each pair maps to one calendar
                // month, i.e. nMonth = (m_nMonth + 1) / 2. For example, 7 and 8 both give 4.
                // Values outside 1 to 24 leave nMonth equal to m_nMonth.
                if (m_nProductType.Equals(3))
                {
                    switch (m_nMonth)
                    {
                        case 1:
                        case 2:
                            nMonth = 1;
                            break;
                        case 3:
                        case 4:
                            nMonth = 2;
                            break;
                        case 5:
                        case 6:
                            nMonth = 3;
                            break;
                        case 7:
                        case 8:
                            nMonth = 4;
                            break;
                        case 9:
                        case 10:
                            nMonth = 5;
                            break;
                        case 11:
                        case 12:
                            nMonth = 6;
                            break;
                        case 13:
                        case 14:
                            nMonth = 7;
                            break;
                        case 15:
                        case 16:
                            nMonth = 8;
                            break;
                        case 17:
                        case 18:
                            nMonth = 9;
                            break;
                        case 19:
                        case 20:
                            nMonth = 10;
                            break;
                        case 21:
                        case 22:
                            nMonth = 11;
                            break;
                        case 23:
                        case 24:
                            nMonth = 12;
                            break;
                    }
                }
                // The day range comes from m_DateControl's m_nFirstDay and m_nDaysInMonth (for
                // product type 3 the days of the half month, e.g. 16 for days 16 to 31), not nMonth.
                for (int day = m_DateControl.m_nFirstDay; day < m_DateControl.m_nFirstDay + m_DateControl.m_nDaysInMonth; day++)
                {
                    // The check uses the mapped calendar month nMonth, while the day numbers come
                    // from m_DateControl's current range.
                    if (m_DateControl.IsDayPublicHolidayDeutschland(m_nYear, nMonth, day))
                    {
                        nDaysFound++;
                        // Day and month are zero-padded to two digits, e.g. day 3 of month 10
                        // gives "03.10: ".
                        if (day < 10) strDay = "0" + day; else strDay = day.ToString();
                        if (nMonth < 10) strMonth = "0" + nMonth; else strMonth = nMonth.ToString();
                        // nDaysFound only decides whether a newline goes before the entry, so the
                        // first match starts the text with no separator.
                        if (nDaysFound > 1) strHolidays += "\n";
                        // The description appended is m_strHolidayTextTextField as read right
                        // after IsDayPublicHolidayDeutschland returned true for this day.
                        strHolidays += strDay + "." + strMonth + ": " + m_DateControl.m_strHolidayTextTextField;
                    }
                }
            }
            catch (Exception ex) { AddError("GetHolidays4Textfield", ex.Message); }
            return strHolidays;
        }

        /// <summary>
        /// With bRefresh true, the checkbox, the state and the matching Land combo are copied into
        /// both date controls and into every thumbnail, and each is redrawn. With bRefresh false,
        /// only the combo and button visibility is recalculated from the state already stored in
        /// m_DateControl.
        /// </summary>
        private void SetPublicHolidays(bool bRefresh = true)
        {
            if (!m_bInitReady) return;
            try
            {
                if (bRefresh)
                {
                    m_DateControl.m_bPublicHolidays =  m_DateControl02.m_bPublicHolidays = (bool)CheckPublicHolidays.IsChecked;
                    m_DateControl.m_strPublicHolidaysStaat = m_DateControl02.m_strPublicHolidaysStaat = ComboFeiertageStaat.SelectedItem.ToString();
                    // The Land is read only from the combo that belongs to the chosen state. For
                    // any other state, m_strPublicHolidaysCountry keeps its previous value, which
                    // is still copied to m_DateControl02 and the thumbnails.
                    if (m_DateControl.m_strPublicHolidaysStaat.Equals("Deutschland"))
                        m_DateControl.m_strPublicHolidaysCountry = ComboFeiertageLaender.SelectedItem.ToString();
                    else if (m_DateControl.m_strPublicHolidaysStaat.Equals("Schweiz"))
                        m_DateControl.m_strPublicHolidaysCountry = ComboFeiertageLaenderSchweiz.SelectedItem.ToString();
                    else if (m_DateControl.m_strPublicHolidaysStaat.Equals("Österreich"))
                        m_DateControl.m_strPublicHolidaysCountry = ComboFeiertageLaenderAu.SelectedItem.ToString();
                    m_DateControl02.m_strPublicHolidaysCountry = m_DateControl.m_strPublicHolidaysCountry;
                    // bRefresh is passed on as the last SetDates argument; inside this branch it
                    // is always true.
                    m_DateControl.SetDates(m_nYear, m_nMonth, false, bRefresh);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false, bRefresh);
                    // Thumbnails take flag, state and Land from m_DateControl, and the walk stops
                    // at the first null slot.
                    foreach (MyMonthThumbControl myMonthThumb in ArrayMonthThumbs)
                    {
                        if (myMonthThumb == null) break;
                        myMonthThumb.m_bPublicHolidays = m_DateControl.m_bPublicHolidays;
                        myMonthThumb.m_strPublicHolidaysStaat = m_DateControl.m_strPublicHolidaysStaat;
                        myMonthThumb.m_strPublicHolidaysCountry = m_DateControl.m_strPublicHolidaysCountry;
                        myMonthThumb.SetDates(myMonthThumb.m_nYear, myMonthThumb.m_nMonth);
                    }
                }
                // IsChecked.Equals(true) is false for both unchecked and null, so the combos are
                // hidden in either case. Each Land combo shows only when its own state is chosen
                // and the checkbox is on.
                ComboFeiertageStaat.Visibility = CheckPublicHolidays.IsChecked.Equals(true) ? Visibility.Visible : Visibility.Collapsed;
                ComboFeiertageLaender.Visibility = m_DateControl.m_strPublicHolidaysStaat.Equals("Deutschland") && CheckPublicHolidays.IsChecked.Equals(true) ? Visibility.Visible : Visibility.Collapsed;
                ComboFeiertageLaenderSchweiz.Visibility = m_DateControl.m_strPublicHolidaysStaat.Equals("Schweiz") && CheckPublicHolidays.IsChecked.Equals(true) ? Visibility.Visible : Visibility.Collapsed;
                ComboFeiertageLaenderAu.Visibility = m_DateControl.m_strPublicHolidaysStaat.Equals("Österreich") && CheckPublicHolidays.IsChecked.Equals(true) ? Visibility.Visible : Visibility.Collapsed;
                // The add-text-field button depends on the free-days expander being visible and on
                // any product type other than 4, not on the holiday checkbox.
                ButtonFreeDaysAddTextField.Visibility = ExpanderFreeDays.Visibility.Equals(Visibility.Visible) && !m_nProductType.Equals(4) ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex) { AddError("SetPublicHolidays", ex.Message); }
        }

        /// <summary>
        /// The wait cursor is set, and DoEvents lets it show, before the work that may block. The
        /// subdivision list is fetched only on the first switch-on, while its combo is still empty;
        /// GetSubdivision4Holidays is not called when items exist.
        /// </summary>
        private void CheckSchoolHolidays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            this.Cursor = Cursors.Wait;
            DoEvents();
            if (CheckSchoolHolidays.IsChecked.Value)
            {
                // On a failed fetch the "connecting" text stays up for two seconds on the UI
                // thread before the error text replaces it. The options are then hidden, both
                // flags cleared and the checkbox unchecked.
                if (ComboSchoolHolidaysLaender.Items.Count.Equals(0) && !GetSubdivision4Holidays())
                {
                    InfoSchoolHolidays.Text = "Verbinde mit Server...";
                    DoEvents();
                    System.Threading.Thread.Sleep(2000);
                    InfoSchoolHolidays.Text = "Termine können nicht vom Server gelesen werden (Internet-Verbindung erforderlich)";
                    ControlsSchoolHolidays.Visibility = Visibility.Collapsed;
                    m_DateControl.m_bSchoolHolidays = m_DateControl02.m_bSchoolHolidays = false;
                    CheckSchoolHolidays.IsChecked = false;
                }
            }
            else
            {
                ControlsSchoolHolidays.Visibility = Visibility.Collapsed;
            }
            // SetSchoolHolidays runs on every path, so after a failed fetch it re-reads the now
            // unchecked box and applies "off" to all calendars.
            SetSchoolHolidays();
            SetDateControl(false);
            SetDateControl02(false);
            // Setting Cursor to null returns the window to its default cursor.
            this.Cursor = null;
            SaveUndoSettings(false);
        }

        /// <summary>
        /// A new Land reloads the school holidays for every calendar under a wait cursor, then
        /// rebuilds both date controls.
        /// </summary>
        private void ComboSchoolHolidaysLaender_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            this.Cursor = Cursors.Wait;
            DoEvents();
            SetSchoolHolidays();
            SetDateControl(false);
            SetDateControl02(false);
            this.Cursor = null;
            SaveUndoSettings(false);
        }

        /// <summary>
        /// Color target 16 selects the school-holiday color.
        /// </summary>
        private void ColorPickerSchoolHolidays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;
            try
            {
                m_nColorButtonPressed = 16;
                SetSelectedColor(m_DateControl.m_colorSchoolHolidays);
            }
            catch (Exception ex) { AddError("ColorPickerSchoolHolidays_Click", ex.Message); }
        }

        /// <summary>
        /// Reloads the school holidays only when the box becomes checked; unchecking does nothing
        /// here. SetSchoolHolidays itself checks m_bInitReady.
        /// </summary>
        private void CheckSchoolHolidays_Force_Click(object sender, RoutedEventArgs e)
        {
            if (CheckSchoolHolidays_Force.IsChecked.Value) SetSchoolHolidays();
        }

        /// <summary>
        /// Product types 2 and 11 work only through the thumbnails. Each thumbnail whose own
        /// m_bSchoolHolidays is set reloads its data, and all are redrawn, but the checkbox and
        /// combo are not read. For other types, the checkbox flag always goes to both date
        /// controls, and the remaining steps run only once the Land combo has items.
        /// </summary>
        private void SetSchoolHolidays()
        {
            if (!m_bInitReady) return;
            try
            {
                if (m_nProductType.Equals(2) || m_nProductType.Equals(11))
                {
                    // This walk has no null check, unlike the other thumbnail loops.
                    foreach (MyMonthThumbControl myMonthThumb in ArrayMonthThumbs)
                    {
                        if (myMonthThumb.m_bSchoolHolidays) myMonthThumb.ReloadCalendarCollection();
                        myMonthThumb.SetDates(myMonthThumb.m_nYear, myMonthThumb.m_nMonth, false);
                    }
                }
                else
                {
                    m_DateControl.m_bSchoolHolidays = m_DateControl02.m_bSchoolHolidays = CheckSchoolHolidays.IsChecked.Value;
                    if (ComboSchoolHolidaysLaender.Items.Count > 0)
                    {
                        // Each combo item carries the display name in Content and the code for the
                        // holiday lookup in Tag, and both are copied to the date controls.
                        ComboBoxItem cbi = (ComboBoxItem)ComboSchoolHolidaysLaender.SelectedItem;
                        m_DateControl.m_strSchoolHolidaysCountry = m_DateControl02.m_strSchoolHolidaysCountry = cbi.Content.ToString();
                        m_DateControl.m_strSchoolHolidaysCountryCode = m_DateControl02.m_strSchoolHolidaysCountryCode = cbi.Tag.ToString();
                        // Every thumbnail up to the first null slot takes flag, name and code,
                        // then reloads and redraws, even when the feature is off.
                        foreach (MyMonthThumbControl myMonthThumb in ArrayMonthThumbs)
                        {
                            if (myMonthThumb == null) break;
                            myMonthThumb.m_bSchoolHolidays = m_DateControl.m_bSchoolHolidays;
                            myMonthThumb.m_strSchoolHolidaysCountry = m_DateControl.m_strSchoolHolidaysCountry;
                            myMonthThumb.m_strSchoolHolidaysCountryCode = m_DateControl.m_strSchoolHolidaysCountryCode;
                            myMonthThumb.ReloadCalendarCollection();
                            myMonthThumb.SetDates(myMonthThumb.m_nYear, myMonthThumb.m_nMonth, false);
                        }
                        // Existing school-holiday texts are removed from both controls before any
                        // reload, so nothing of the previous Land or state is left behind.
                        m_DateControl.RemoveAllSchoolHolidaysTexts(m_nYear, m_nMonth);
                        m_DateControl02.RemoveAllSchoolHolidaysTexts(m_nYear, m_nMonth);
                        if (m_DateControl.m_bSchoolHolidays)
                        {
                            // Only m_DateControl's reload result decides the info text and whether
                            // the Land options stay visible; m_DateControl02's result is not used.
                            bool bResult = m_DateControl.ReloadCalendarCollection(m_nYear);
                            m_DateControl02.ReloadCalendarCollection(m_nYear);
                            InfoSchoolHolidays.Text = bResult ? "Quelle: https://www.openholidaysapi.org" : "Termine können nicht vom Server gelesen werden";
                            ControlsSchoolHolidays.Visibility = bResult ? Visibility.Visible : Visibility.Collapsed;
                        }
                        else ControlsSchoolHolidays.Visibility = Visibility.Collapsed;
                        m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                        m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                    }
                }
                // UpdateControls runs on every path that gets this far, including when the combo
                // is still empty, so the panel reflects whatever was applied.
                UpdateControls();
            }
            catch (Exception ex) { AddError("SetSchoolHolidays", ex.Message); }
        }

        /// <summary>
        /// Color target 17 selects the special-day color; the picker starts from
        /// m_DateControl.m_colorSpecialDays.
        /// </summary>
        private void ColorPickerSpecialDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;
            try
            {
                m_nColorButtonPressed = 17;
                SetSelectedColor(m_DateControl.m_colorSpecialDays);
            }
            catch (Exception ex) { AddError("ColorPickerSpecialDays_Click", ex.Message); }
        }
    }
}
