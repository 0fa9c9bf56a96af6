using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    partial class MainWindow : Window
    {
        private void CheckShowDayNames_Click(object sender, RoutedEventArgs e)
        {
            // Skip while the window is still initialising, or while UpdateControls is filling the
            // controls from stored settings, so programmatic changes are not written back and do
            // not create undo entries.
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                // The (bool) cast needs IsChecked to be non-null. A null value throws and ends up
                // in the catch below.
                m_DateControl.m_bShowDayNames = (bool)CheckShowDayNames.IsChecked;
                // Both date areas are refreshed so they keep showing the same settings. The undo
                // snapshot is taken last, after all changes are applied.
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("CheckShowDays_Click", ex.Message);
            }
        }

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
            catch (Exception ex)
            {
                AddError("CheckDayNamesRowHeight_Click", ex.Message);
            }
        }
        private void UpDownDayNamesRowHeight_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            // A cleared up-down field gives a null NewValue. The previous value is put back, and
            // nothing is applied in this call.
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                // Assigning Value here raises ValueChanged again with the old, non-null value,
                // which then runs through the normal path below.
                UpDownDayNamesRowHeight.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                // CanvasPage or the rows control can still be null early in the window's life. The
                // height cannot be derived until both exist.
                if ((CanvasPage == null) || (UpDownDaysRows == null)) return;

                // The row height is a share of the page height, so it scales with the page.
                // Example: page height 1600 and value 10 give 1600 * 10 / 400 = 40.
                m_DateControl.m_dDayNames_SeparateRowHeight = (CanvasPage.Height * Convert.ToDouble(UpDownDayNamesRowHeight.Value) / 400);
                m_DateControl.SetDates(m_nYear, m_nMonth, false);

                // The second date area keeps the same height in its general row height field, not
                // in a separate day-names field.
                m_DateControl02.m_dRowHeight = (CanvasPage.Height * Convert.ToDouble(UpDownDayNamesRowHeight.Value) / 400);
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);

                // UpdateControls runs before the undo snapshot, so the snapshot sees the refreshed
                // control state.
                UpdateControls();
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("UpDownDayNamesRowHeight_ValueChanged", ex.Message);
            }
        }
        private void ButtonSelectFont_DayNames_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The font selector is shared by several targets. This code tells the font-chosen
                // handler to apply the result to the day names.
                m_nFontButtonPressed = 1;
                ShowFontSelector(m_DateControl.m_strFontFamilyDayNames);
            }
            catch (Exception ex)
            {
                AddError("ButtonSelectFont_DayNames_Click", ex.Message);
            }
        }
        private void ButtonBoldDayNames_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;
            try
            {
                // The first date area is toggled, and the second copies its new value. Toggling
                // each one on its own could leave them out of step.
                m_DateControl.m_bBoldDayNames = !m_DateControl.m_bBoldDayNames;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_bBoldDayNames = m_DateControl.m_bBoldDayNames;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("FontPickerDayNames_MyEvent", ex.Message);
            }
        }
        private void ColorPickerDayNames_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;
            try
            {
                // The colour picker is shared. This code tells the colour-chosen handler which
                // element receives the picked colour.
                m_nColorButtonPressed = 5;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerDayNames_Click", ex.Message);
            }
        }
        private void CheckDayNamesSeparateColors_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                // "Separate colours" and "colour like numbers" exclude each other. Turning one on
                // clears the other in the UI and in both date areas.
                CheckDayNamesColor_LikeNumbers.IsChecked = false;
                m_DateControl.m_bDayNamesColor_LikeNumbers = m_DateControl02.m_bDayNamesColor_LikeNumbers = false;

                // The chained assignment gives both date areas the same value in one step.
                m_DateControl.m_bDayNames_SeparateColors = m_DateControl02.m_bDayNames_SeparateColors = (bool)CheckDayNamesSeparateColors.IsChecked;
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("CheckDayNamesSeparateColors_Click", ex.Message);
            }
        }

        private void ColorPickerDayNames_MO_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                // Each weekday has its own code from 61 to 67. Every weekday picker opens on the
                // common day-names colour as its starting value.
                m_nColorButtonPressed = 61;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerDayNames_MO_Click", ex.Message);
            }
        }
        private void ColorPickerDayNames_DI_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 62;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerDayNames_DI_Click", ex.Message);
            }
        }
        private void ColorPickerDayNames_MI_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 63;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerDayNames_MI_Click", ex.Message);
            }
        }
        private void ColorPickerDayNames_DO_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 64;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerDayNames_DO_Click", ex.Message);
            }
        }
        private void ColorPickerDayNames_FR_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 65;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerDayNames_FR_Click", ex.Message);
            }
        }
        private void ColorPickerDayNames_SA_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 66;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerDayNames_SA_Click", ex.Message);
            }
        }
        private void ColorPickerDayNames_SO_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 67;
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerDayNames_SO_Click", ex.Message);
            }
        }

        private void CheckDayNamesColor_LikeNumbers_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;
            try
            {
                // This is the counterpart of CheckDayNamesSeparateColors_Click: it clears separate
                // colours before applying "like numbers".
                CheckDayNamesSeparateColors.IsChecked = false;
                m_DateControl.m_bDayNames_SeparateColors = m_DateControl02.m_bDayNames_SeparateColors = false;

                m_DateControl.m_bDayNamesColor_LikeNumbers = m_DateControl02.m_bDayNamesColor_LikeNumbers = (bool)CheckDayNamesColor_LikeNumbers.IsChecked;
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("FontPickerDayNames_MyEvent", ex.Message);
            }
        }
        private void NumericSizeDayNames_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                NumericSizeDayNames.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                // The relative value is stored as typed so it can be restored. The absolute size
                // is derived from the page height.
                m_DateControl.m_dFontSizeDayNamesRel = Convert.ToDouble(e.NewValue);
                // Example: page height 2000 and value 30 give 2000 / 2000 * 30 = 30. Page height
                // 1000 with the same value gives 15.
                m_DateControl.m_dFontSizeDayNames = CanvasPage.Height / 2000 * Convert.ToDouble(e.NewValue);
                m_DateControl.SetDates(m_nYear, m_nMonth, false);

                m_DateControl02.m_dFontSizeDayNamesRel = Convert.ToDouble(e.NewValue);
                m_DateControl02.m_dFontSizeDayNames = CanvasPage.Height / 2000 * Convert.ToDouble(e.NewValue);
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("NumericSizeDayNames_ValueChanged", ex.Message);
            }
        }
        private void ButtonApplyDayNames_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning) return;
            try
            {
                // The seven boxes are passed in the weekday order the SetDayNamesText parameters
                // expect. The same texts go to both date areas.
                m_DateControl.SetDayNamesText(TextBox_MO.Text, TextBox_DI.Text, TextBox_MI.Text, TextBox_DO.Text, TextBox_FR.Text, TextBox_SA.Text, TextBox_SO.Text);
                m_DateControl.SetDates(m_nYear, m_nMonth, false);

                m_DateControl02.SetDayNamesText(TextBox_MO.Text, TextBox_DI.Text, TextBox_MI.Text, TextBox_DO.Text, TextBox_FR.Text, TextBox_SA.Text, TextBox_SO.Text);
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);

                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("NumericSizeDayNames_ValueChanged", ex.Message);
            }
        }
        private void ButtonSelectFont_WorkingDays_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_nFontButtonPressed = 2;
                ShowFontSelector(m_DateControl.m_strFontFamilyWorkingDays);
            }
            catch (Exception ex)
            {
                AddError("ButtonSelectFont_WorkingDays_Click", ex.Message);
            }
        }
        private void ColorPickerWorkingDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 6;
                SetSelectedColor(m_DateControl.m_colorWorkingDays);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerWorkingDays_Click", ex.Message);
            }
        }
        private void ButtonBoldWorkingDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                // This is a toggle like ButtonBoldDayNames_Click. The second date area copies the
                // result instead of toggling itself.
                m_DateControl.m_bBoldWorkingDays = !m_DateControl.m_bBoldWorkingDays;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);

                m_DateControl02.m_bBoldWorkingDays = m_DateControl.m_bBoldWorkingDays;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ButtonBoldWorkingDays_Click", ex.Message);
            }
        }
        private void NumericSizeWorkingDays_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                NumericSizeWorkingDays.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                m_DateControl.m_dFontSizeWorkingDaysRel = Convert.ToDouble(e.NewValue);
                // This uses the same page-relative scaling as the day-names size: absolute size =
                // page height / 2000 * value.
                m_DateControl.m_dFontSizeWorkingDays = CanvasPage.Height / 2000 * Convert.ToDouble(e.NewValue);
                m_DateControl.SetDates(m_nYear, m_nMonth, false);

                m_DateControl02.m_dFontSizeWorkingDaysRel = Convert.ToDouble(e.NewValue);
                m_DateControl02.m_dFontSizeWorkingDays = CanvasPage.Height / 2000 * Convert.ToDouble(e.NewValue);
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("NumericSizeWorkingDays_ValueChanged", ex.Message);
            }
        }
        private void ColorPickerFreeDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_nColorButtonPressed = 7;
                SetSelectedColor(m_DateControl.m_colorFreeDays);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerFreeDays_Click", ex.Message);
            }
        }
        private void CheckSaturdaysAsFreedays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                // Free-day flags go to the two date areas and to every month preview. The previews
                // must match or they would mark different days as free.
                m_DateControl.m_bSaturdaysAsFreedays = (bool)CheckSaturdaysAsFreedays.IsChecked;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);

                m_DateControl02.m_bSaturdaysAsFreedays = (bool)CheckSaturdaysAsFreedays.IsChecked;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);

                // The loop stops at the first null entry. Previews are expected to fill the array
                // from the start, and any entry after a null is not updated.
                foreach (MyMonthThumbControl item in ArrayMonthThumbs)
                {
                    if (item == null) break;
                    item.m_bSaturdaysAsFreedays = m_DateControl.m_bSaturdaysAsFreedays;
                    item.SetDates(item.m_nYear, item.m_nMonth, true);
                }

                // SetDateControl and SetDateControl02 run after the previews are updated, so the
                // date areas are redrawn with the final settings.
                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("CheckSaturdaysAsFreedays_Click", ex.Message);
            }
        }
        private void CheckSundaysAsFreedays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            try
            {
                m_DateControl.m_bSundaysAsFreedays = (bool)CheckSundaysAsFreedays.IsChecked;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);

                m_DateControl02.m_bSundaysAsFreedays = (bool)CheckSundaysAsFreedays.IsChecked;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);

                foreach (MyMonthThumbControl item in ArrayMonthThumbs)
                {
                    if (item == null) break;
                    item.m_bSundaysAsFreedays = m_DateControl.m_bSundaysAsFreedays;
                    item.SetDates(item.m_nYear, item.m_nMonth, true);
                }

                SetDateControl(false);
                SetDateControl02(false);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("CheckSundaysAsFreedays_Click", ex.Message);
            }
        }

        private void CheckPublicHolidays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            // SetPublicHolidays reads the checkbox and the combos itself. This handler only
            // triggers the refresh and the redraw.
            SetPublicHolidays();
            SetDateControl(false);
            SetDateControl02(false);
            SaveUndoSettings(false);
        }
        private void ComboFeiertageStaat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            foreach (MyTextControl tc in ArrayTexts)
            {
                // Visible holiday text fields are hidden and reset to placeholder text when the
                // stored country is not Deutschland. The stored country is read here before
                // SetPublicHolidays updates it two lines below.
                if (tc.Visibility.Equals(Visibility.Visible) && tc.m_bIsFreeDaysTextField && !m_DateControl.m_strPublicHolidaysStaat.Equals("Deutschland"))
                {
                    tc.Visibility = Visibility.Collapsed;
                    tc.SetText("Hier Text einfügen", 0);
                }
            }
            // Holidays are recomputed only when they are switched on. The undo snapshot is saved
            // either way.
            if ((bool)CheckPublicHolidays.IsChecked) SetPublicHolidays();
            SaveUndoSettings(false);
        }
        private void ComboFeiertageLaender_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            foreach (MyTextControl tc in ArrayTexts)
            {
                if (tc.Visibility.Equals(Visibility.Visible) && tc.m_bIsFreeDaysTextField)
                {
                    // Each visible holiday text field is rewritten for the newly chosen region,
                    // using the placeholder "keine Feiertage" when the list is empty.
                    string strFeiertage = GetHolidays4Textfield();
                    if (strFeiertage.Length < 1) strFeiertage = "keine Feiertage";
                    tc.SetText(strFeiertage, 0);
                }
            }
            if ((bool)CheckPublicHolidays.IsChecked) SetPublicHolidays();
            SaveUndoSettings(false);
        }
        private void ComboFeiertageLaenderSchweiz_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            if ((bool)CheckPublicHolidays.IsChecked) SetPublicHolidays();
            SaveUndoSettings(false);
        }
        private void ComboFeiertageLaenderAu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            if ((bool)CheckPublicHolidays.IsChecked) SetPublicHolidays();
            SaveUndoSettings(false);
        }



        private void ButtonFreeDaysAddTextField_Click(object sender, RoutedEventArgs e)
        {
            // An empty list means no holidays in the shown period. The user is told, and no text
            // field is added.
            string strFeiertage = GetHolidays4Textfield();
            if (strFeiertage.Length < 1)
            {
                MessageBox.Show(Application.Current.MainWindow, "Keine Feiertage für den aktuellen Zeitraum gefunden.", "Feiertage", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            AddTextField(strFeiertage, true);
        }
        private string GetHolidays4Textfield()
        {
            string strFeiertage = "";
            try
            {
                // This writes the selected region into the date control before the lookup, so the
                // list always follows that combo.
                m_DateControl.m_strPublicHolidaysCountry = ComboFeiertageLaender.SelectedItem.ToString();
                string strTag = "";
                string strMonat = "";
                int nAddTag = 0;
                int nAddMonat = m_nMonth;
                // For product type 3, m_nMonth counts two slots per calendar month. The slot maps
                // to month (m_nMonth + 1) / 2, so slots 5 and 6 both give month 3.
                if (m_nProductType == 3)
                {
                    switch (m_nMonth)
                    {
                        case 1:
                        case 2: nAddMonat = 1; break;
                        case 3:
                        case 4: nAddMonat = 2; break;
                        case 5:
                        case 6: nAddMonat = 3; break;
                        case 7:
                        case 8: nAddMonat = 4; break;
                        case 9:
                        case 10: nAddMonat = 5; break;
                        case 11:
                        case 12: nAddMonat = 6; break;
                        case 13:
                        case 14: nAddMonat = 7; break;
                        case 15:
                        case 16: nAddMonat = 8; break;
                        case 17:
                        case 18: nAddMonat = 9; break;
                        case 19:
                        case 20: nAddMonat = 10; break;
                        case 21:
                        case 22: nAddMonat = 11; break;
                        case 23:
                        case 24: nAddMonat = 12; break;
                    }
                }
                // The range runs from the date control's first day to its day count, so only the
                // days that control shows are listed.
                for (int i = m_DateControl.m_nFirstDay; i <= m_DateControl.m_nDaysInMonth; i++)
                {
                    if (m_DateControl.IsDayPublicHolidayDeutschland(m_nYear, nAddMonat, i))
                    {
                        nAddTag += 1;
                        // Day and month are padded to two digits. Example: day 3 of month 10 gives
                        // "03.10: " followed by the holiday text.
                        if (i < 10) strTag = "0" + i.ToString();
                        else strTag = i.ToString();
                        if (nAddMonat < 10) strMonat = "0" + nAddMonat.ToString();
                        else strMonat = nAddMonat.ToString();
                        // A line break is added only before the second and later entries, so the
                        // text has no leading or trailing empty line.
                        if (nAddTag > 1) strFeiertage += "\n";
                        strFeiertage += strTag + "." + strMonat + ": " + m_DateControl.m_strHolidayTextTextField;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("GetHolidays4Textfield", ex.Message);
            }
            return strFeiertage;
        }
        private void SetPublicHolidays(bool bRefresh = true)
        {
            if (!m_bInitReady) return;
            try
            {
                // When bRefresh is false, the settings are left as they are and only the
                // visibility of the dependent controls is brought up to date.
                if (bRefresh)
                {
                    m_DateControl.m_bPublicHolidays = m_DateControl02.m_bPublicHolidays= (bool)CheckPublicHolidays.IsChecked;
                    // The state decides which region combo supplies the region. For any other
                    // state, the previous region stays in place.
                    m_DateControl.m_strPublicHolidaysStaat = m_DateControl02.m_strPublicHolidaysStaat = ComboFeiertageStaat.SelectedItem.ToString();
                    if (m_DateControl.m_strPublicHolidaysStaat.Equals("Deutschland"))
                    {
                        m_DateControl.m_strPublicHolidaysCountry = ComboFeiertageLaender.SelectedItem.ToString();
                    }
                    else if (m_DateControl.m_strPublicHolidaysStaat.Equals("Schweiz"))
                    {
                        m_DateControl.m_strPublicHolidaysCountry = ComboFeiertageLaenderSchweiz.SelectedItem.ToString();
                    }
                    else if (m_DateControl.m_strPublicHolidaysStaat.Equals("Österreich"))
                    {
                        m_DateControl.m_strPublicHolidaysCountry = ComboFeiertageLaenderAu.SelectedItem.ToString();
                    }
                    // The second date area copies the region from the first, so both use the same
                    // value even when no branch matched.
                    m_DateControl02.m_strPublicHolidaysCountry = m_DateControl.m_strPublicHolidaysCountry;
                    m_DateControl.SetDates(m_nYear, m_nMonth, false);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                    foreach (MyMonthThumbControl item in ArrayMonthThumbs)
                    {
                        if (item == null) break;
                        item.m_bPublicHolidays = m_DateControl.m_bPublicHolidays;
                        item.m_strPublicHolidaysStaat = m_DateControl.m_strPublicHolidaysStaat;
                        item.m_strPublicHolidaysCountry = m_DateControl.m_strPublicHolidaysCountry;
                        item.SetDates(item.m_nYear, item.m_nMonth, true);
                    }
                }
                // The state combo shows only while holidays are on. A region combo shows only for
                // its own state.
                ComboFeiertageStaat.Visibility = (CheckPublicHolidays.IsChecked.Equals(true)) ? Visibility.Visible : Visibility.Collapsed;
                ComboFeiertageLaender.Visibility = ((m_DateControl.m_strPublicHolidaysStaat.Equals("Deutschland")) && (CheckPublicHolidays.IsChecked.Equals(true))) ? Visibility.Visible : Visibility.Collapsed;
                ComboFeiertageLaenderSchweiz.Visibility = ((m_DateControl.m_strPublicHolidaysStaat.Equals("Schweiz")) && (CheckPublicHolidays.IsChecked.Equals(true))) ? Visibility.Visible : Visibility.Collapsed;
                ComboFeiertageLaenderAu.Visibility = ((m_DateControl.m_strPublicHolidaysStaat.Equals("Österreich")) && (CheckPublicHolidays.IsChecked.Equals(true))) ? Visibility.Visible : Visibility.Collapsed;

                // The add-text-field button depends on the free-days expander being visible, and
                // it is hidden for product type 4.
                if (ExpanderFreeDays.Visibility.Equals(Visibility.Visible) && !m_nProductType.Equals((byte)4)) ButtonFreeDaysAddTextField.Visibility = Visibility.Visible;
                else ButtonFreeDaysAddTextField.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                AddError("SetPublicHolidays", ex.Message);
            }

        }
        private void CheckSchoolHolidays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            // The wait cursor is set and pending UI work is flushed, so the cursor is visible
            // before the potentially long recalculation starts.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            DoEvents(true);
            SetSchoolHolidays();
            SetDateControl(false);
            SetDateControl02(false);
            // Setting Cursor to null returns the window to its default cursor. This happens before
            // the undo save.
            this.Cursor = null;
            SaveUndoSettings(false);
        }
        private void ComboSchoolHolidaysLaender_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            this.Cursor = System.Windows.Input.Cursors.Wait;
            DoEvents(true);
            SetSchoolHolidays();
            SetDateControl(false);
            SetDateControl02(false);
            this.Cursor = null;
            SaveUndoSettings(false);
        }
        private void ColorPickerSchoolHolidays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;
            try
            {
                m_nColorButtonPressed = 16;
                SetSelectedColor(m_DateControl.m_colorSchoolHolidays);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerSchoolHolidays_Click", ex.Message);
            }
        }
        /// <summary>
        /// This follows the pattern of SetPublicHolidays: bRefresh copies the checkbox and region
        /// to the date areas and previews. Without bRefresh, only the controls are refreshed.
        /// </summary>
        private void SetSchoolHolidays(bool bRefresh = true)
        {
            if (!m_bInitReady) return;
            try
            {
                if (bRefresh)
                {
                    m_DateControl.m_bSchoolHolidays = m_DateControl02.m_bSchoolHolidays=(bool)CheckSchoolHolidays.IsChecked;
                    m_DateControl.m_strSchoolHolidaysCountry = m_DateControl02.m_strSchoolHolidaysCountry = ComboSchoolHolidaysLaender.SelectedItem.ToString();
                    // Here the previews are refreshed before the two date areas. The same
                    // null-stop rule applies as in the free-day handlers.
                    foreach (MyMonthThumbControl item in ArrayMonthThumbs)
                    {
                        if (item == null) break;
                        item.m_bSchoolHolidays = m_DateControl.m_bSchoolHolidays;
                        item.m_strSchoolHolidaysCountry = m_DateControl.m_strSchoolHolidaysCountry;
                        item.SetDates(item.m_nYear, item.m_nMonth, true);
                    }
                    m_DateControl.SetDates(m_nYear, m_nMonth, false);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                }
                UpdateControls();

            }
            catch (Exception ex)
            {
                AddError("SetPublicHolidays", ex.Message);
            }
        }
        private void ColorPickerSpecialDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;
            try
            {
                m_nColorButtonPressed = 17;
                SetSelectedColor(m_DateControl.m_colorSpecialDays);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerSpecialDays_Click", ex.Message);
            }
        }
    }
}
