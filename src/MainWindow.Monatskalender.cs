/*
 * Edits the month-thumbnail calendars kept in ArrayMonthThumbs through spinners, toggles,
 * checkboxes, font and colour buttons, holiday selectors and two layout presets. A typical setting
 * handler returns early unless m_bInitReady, CanvasPage and m_bUpdateControls allow it and
 * m_bUpdateControlsRunning is clear. It then writes the value into each thumb, calls SetDates with
 * the thumb's own year and month, and calls SaveUndoSettings(false) once. Font and colour buttons
 * change no thumb; they store a button number and seed ShowFontSelector or SetSelectedColor,
 * mostly from the first thumb. Holiday controls funnel into SetPublicHolidaysMonthThumbs or
 * SetSchoolHolidaysMonthThumbs, which reread the related controls and also set panel visibility.
 */
using Ical.Net.CalendarComponents;
using Microsoft.Win32;
using Renci.SshNet;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Xml.Serialization;
using Xceed.Wpf.Toolkit;
using Image = System.Windows.Controls.Image;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;
using Path = System.Windows.Shapes.Path;
using WinSCP;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using System.Security.Cryptography;
using WinForms = System.Windows.Forms;
using System.Windows.Threading;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Monatskalender
        /// <summary>
        /// Applies the title size spinner to every thumb up to the first null slot. It stores the
        /// relative value, derives the absolute one from the page height, and then makes a single
        /// SaveUndoSettings call for the whole change.
        /// </summary>
        private void NumericSizeMonthThumbsTitle_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Events that arrive before m_bInitReady is set are dropped without any message.
            if (!m_bInitReady) return;

            // Nothing is applied or recorded for undo when the page is missing, when
            // m_bUpdateControls is cleared, or while m_bUpdateControlsRunning is set.
            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                NumericSizeMonthThumbsTitle.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    // The loop stops at the first empty slot, so thumbs after a null entry are
                    // never updated. Every loop here that breaks on null behaves the same way.
                    if (dateControl == null) break;

                    // The same e.NewValue is converted for each thumb, so every thumb reached gets
                    // the same relative size.
                    dateControl.m_dFontSizeTitelRel = Convert.ToDouble(e.NewValue);
                    // Relative and absolute sizes are kept together: absolute = page height / 2000
                    // * relative. A 1400-high page with size 20 gives 14. Both fields are written
                    // so they stay consistent for the current page height.
                    dateControl.m_dFontSizeTitel = CanvasPage.Height / 2000 * Convert.ToDouble(e.NewValue);
                    // SetDates gets the thumb's current year and month back, so the shown month
                    // does not move. Every handler in this region makes this call after changing a
                    // thumb field.
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }
                // SaveUndoSettings runs once after the loop rather than once per thumb, so the
                // whole change is recorded by a single call.
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                // If a thumb throws midway, the thumbs handled before it keep the new size,
                // SaveUndoSettings is skipped, and only the message reaches AddError.
                AddError("NumericSizeMonthThumbsDayNames_ValueChanged", ex.Message);
            }
        }
        private void Check_ShowMonthThumbsYear_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            try
            {
                // This loop has no null check. A null slot reached before the focused thumb makes
                // the m_bHasFocus read throw, and the catch below logs it.
                foreach (MyMonthThumbControl obj in ArrayMonthThumbs)
                {
                    // Only the focused thumb takes the year setting, and the loop stops after it.
                    // When no thumb has focus, nothing changes and no undo step is saved.
                    if (obj.m_bHasFocus)
                    {
                        // IsChecked is a nullable bool, and .Value throws when it holds no value.
                        // The catch below turns that into an AddError entry, as in every handler
                        // here that reads IsChecked.Value inside a try.
                        obj.m_bShowYear = Check_ShowMonthThumbsYear.IsChecked.Value;
                        obj.SetDates(obj.m_nYear, obj.m_nMonth);
                        SaveUndoSettings(false);
                        // The break ensures that at most one thumb changes and that
                        // SaveUndoSettings runs at most once per click.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("Check_ShowMonthThumbsYear_Click", ex.Message);
            }
        }
        /// <summary>
        /// Sets every thumb's title alignment to Left. The value comes from the button, not from a
        /// control, so a repeated click changes nothing visible but still makes another
        /// SaveUndoSettings call.
        /// </summary>
        private void ButtonMonthThumbs_TitelAlignmentLeft_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            try
            {
                foreach (MyMonthThumbControl p in ArrayMonthThumbs)
                {
                    if (p == null) break;
                    p.m_TitelAlignment = HorizontalAlignment.Left;
                    p.SetDates(p.m_nYear, p.m_nMonth);
                }
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ButtonMonthThumbs_TitelAlignmentLeft_Click", ex.Message);
            }
        }
        /// <summary>
        /// Same path as the Left button, using HorizontalAlignment.Center. Both write
        /// m_TitelAlignment on all thumbs up to the first null slot.
        /// </summary>
        private void ButtonMonthThumbs_TitelAlignmentCenter_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            try
            {
                foreach (MyMonthThumbControl p in ArrayMonthThumbs)
                {
                    if (p == null) break;
                    p.m_TitelAlignment = HorizontalAlignment.Center;
                    p.SetDates(p.m_nYear, p.m_nMonth);
                }
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ButtonMonthThumbs_TitelAlignmentCenter_Click", ex.Message);
            }
        }
        private void Check_ShowMonthThumbsDayNames_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            try
            {
                foreach (MyMonthThumbControl obj in ArrayMonthThumbs)
                {
                    // Same rule as the year checkbox: only the focused thumb changes, and without
                    // a focused thumb there is no change and no undo step.
                    if (obj.m_bHasFocus)
                    {
                        obj.m_bShowDayNames = Check_ShowMonthThumbsDayNames.IsChecked.Value;
                        obj.SetDates(obj.m_nYear, obj.m_nMonth);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("Check_ShowMonthThumbsDayNames_Click", ex.Message);
            }
        }
        /// <summary>
        /// Prepares the font dialog for the day-name font. The eFont value is stored in
        /// m_nFontButtonPressed before ShowFontSelector is called, and no thumb is changed here.
        /// </summary>
        private void ButtonSelectFont_MonthThumbsDayNames_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            try
            {
                m_nFontButtonPressed = (int)eFont.MonthThumbsDayNames;
                // The font dialog is seeded from the thumb at index 0 only; the other thumbs are
                // not consulted.
                MyMonthThumbControl p = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
                // An empty ArrayMonthThumbs makes GetValue(0) throw, and a null first slot makes
                // the field read throw. Both end in AddError with no dialog shown.
                ShowFontSelector(p.m_strFontFamilyDayNames);
            }
            catch (Exception ex)
            {
                AddError("ButtonSelectFont_MonthThumbsDayNames_Click", ex.Message);
            }
        }
        private void ColorPickerMonthThumbsDayNames_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            try
            {
                // The colour buttons in this region each write a different number into
                // m_nColorButtonPressed before the picker is seeded.
                m_nColorButtonPressed = 21;
                // This picker is seeded from m_DateControl, not from a month thumb.
                SetSelectedColor(m_DateControl.m_colorDayNames);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMonthThumbsDayNames_Click", ex.Message);
            }
        }
        /// <summary>
        /// Toggles bold day names on every thumb. Only m_bInitReady is checked, so this runs when
        /// CanvasPage is null, when m_bUpdateControls is cleared or while m_bUpdateControlsRunning
        /// is set; the size and checkbox handlers refuse all three cases.
        /// </summary>
        private void ButtonBoldMonthThumbsDayNames_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            try
            {
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    if (dateControl == null) break;

                    // Each thumb inverts its own flag instead of taking one shared value. Thumbs
                    // that differ before the click still differ after it.
                    dateControl.m_bBoldDayNames = !dateControl.m_bBoldDayNames;
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ButtonBoldMonthThumbsDayNames_Click", ex.Message);
            }
        }
        /// <summary>
        /// Day-name size spinner. It follows the title size handler step by step but writes
        /// m_dFontSizeDayNamesRel and m_dFontSizeDayNames instead.
        /// </summary>
        private void NumericSizeMonthThumbsDayNames_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                NumericSizeMonthThumbsDayNames.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                // Same scheme as the title size: the relative value is stored, and the absolute
                // size is derived from page height / 2000.
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    if (dateControl == null) break;

                    dateControl.m_dFontSizeDayNamesRel = Convert.ToDouble(e.NewValue);
                    // With page height 2800 and size 15, the factor 2800 / 2000 is 1.4, and 1.4 *
                    // 15 gives 21.
                    dateControl.m_dFontSizeDayNames = CanvasPage.Height / 2000 * Convert.ToDouble(e.NewValue);
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("NumericSizeMonthThumbsDayNames_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Font button for working days. It has no m_bInitReady check, so it can run before
        /// initialisation; if the array or its first slot is not ready, the exception ends in
        /// AddError.
        /// </summary>
        private void ButtonSelectFont_MonthThumbsWorkingDays_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_nFontButtonPressed = (int)eFont.MonthThumbsWorkingDays;
                MyMonthThumbControl p = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
                ShowFontSelector(p.m_strFontFamilyWorkingDays);
            }
            catch (Exception ex)
            {
                AddError("ButtonSelectFont_MonthThumbsWorkingDays_Click", ex.Message);
            }
        }
        private void ColorPickerMonthThumbsWorkingDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            try
            {
                m_nColorButtonPressed = 22;
                // The picker starts from the first thumb's working-day colour; the other thumbs
                // are not read.
                MyMonthThumbControl p = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
                SetSelectedColor(p.m_colorWorkingDays);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMonthThumbsWorkingDays_Click", ex.Message);
            }
        }
        /// <summary>
        /// Flips m_bBoldWorkingDays on each thumb, with the same m_bInitReady-only guard as the
        /// day-name bold button. Two clicks restore every reached thumb to its starting state.
        /// </summary>
        private void ButtonBoldMonthThumbsWorkingDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            try
            {
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    if (dateControl == null) break;

                    dateControl.m_bBoldWorkingDays = !dateControl.m_bBoldWorkingDays;
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ButtonBoldMonthThumbsWorkingDays_Click", ex.Message);
            }
        }
        /// <summary>
        /// Working-day size spinner, with the same guard, empty-value handling and conversion as
        /// the title spinner.
        /// </summary>
        private void NumericSizeMonthThumbsWorkingDays_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                NumericSizeMonthThumbsWorkingDays.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    if (dateControl == null) break;

                    dateControl.m_dFontSizeWorkingDaysRel = Convert.ToDouble(e.NewValue);
                    // The factor is 1 on a 2000-high page, so size 18 stays 18; on a 1000-high
                    // page the same size becomes 9.
                    dateControl.m_dFontSizeWorkingDays = CanvasPage.Height / 2000 * Convert.ToDouble(e.NewValue);
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("NumericSizeMonthThumbsWorkingDays_ValueChanged", ex.Message);
            }
        }
        /// <summary>
        /// Stores 23 and seeds the picker with the first thumb's free-day colour. No thumb is
        /// changed in this handler.
        /// </summary>
        private void ColorPickerMonthThumbsFreeDays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            try
            {
                m_nColorButtonPressed = 23;
                MyMonthThumbControl p = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
                SetSelectedColor(p.m_colorFreeDays);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMonthThumbsFreeDays_Click", ex.Message);
            }
        }
        /// <summary>
        /// Unlike the bold buttons, this copies the checkbox state into every thumb. After a click,
        /// all reached thumbs agree on m_bSaturdaysAsFreedays.
        /// </summary>
        private void CheckMonthThumbsSaturdaysAsFreedays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            try
            {
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    if (dateControl == null) break;

                    dateControl.m_bSaturdaysAsFreedays = CheckMonthThumbsSaturdaysAsFreedays.IsChecked.Value;
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("CheckMonthThumbsSaturdaysAsFreedays_Click", ex.Message);
            }
        }
        /// <summary>
        /// Sunday counterpart of the Saturday checkbox. The two flags are set independently, so
        /// either day, both days or neither can be marked.
        /// </summary>
        private void CheckMonthThumbsSundaysAsFreedays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            try
            {
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    if (dateControl == null) break;

                    dateControl.m_bSundaysAsFreedays = CheckMonthThumbsSundaysAsFreedays.IsChecked.Value;
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("CheckMonthThumbsSundaysAsFreedays_Click", ex.Message);
            }
        }
        private void CheckMonthThumbsPublicHolidays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }
            // The checkbox and all state and region combos share one refresh path.
            // SetPublicHolidaysMonthThumbs rereads every control, so the order in which they were
            // changed does not matter.
            SetPublicHolidaysMonthThumbs();
            // SaveUndoSettings runs even when SetPublicHolidaysMonthThumbs logged an error,
            // because that method catches its own exceptions and these handlers have no try block.
            SaveUndoSettings(false);
        }
        /// <summary>
        /// A state change also switches which region combo is visible, because the refresh derives
        /// that from the selected state.
        /// </summary>
        private void ComboMonthThumbsFeiertageStaat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }
            SetPublicHolidaysMonthThumbs();
            SaveUndoSettings(false);
        }
        /// <summary>
        /// Region combo for Germany. Its selection is copied into the thumbs only while the state
        /// is Deutschland, although the refresh runs on every change.
        /// </summary>
        private void ComboMonthThumbsFeiertageLaender_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }
            SetPublicHolidaysMonthThumbs();
            SaveUndoSettings(false);
        }
        /// <summary>
        /// Region combo for Switzerland. Its selection is copied only while the state is Schweiz.
        /// </summary>
        private void ComboMonthThumbsFeiertageLaenderSchweiz_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }
            SetPublicHolidaysMonthThumbs();
            SaveUndoSettings(false);
        }
        /// <summary>
        /// Region combo for Austria. Its selection is copied only while the state is Österreich.
        /// </summary>
        private void ComboMonthThumbsFeiertageLaenderAu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }
            SetPublicHolidaysMonthThumbs();
            SaveUndoSettings(false);
        }
        /// <summary>
        /// Toggles the public-holiday background flag on every thumb. This handler checks that the
        /// checkbox field itself is not null and has no m_bInitReady check.
        /// </summary>
        private void CheckMonthThumbsPublicHolidaysBackground_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckMonthThumbsPublicHolidaysBackground == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            try
            {
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    if (dateControl == null) break;
                    dateControl.m_bcolorBackgroundPublicHolidays = CheckMonthThumbsPublicHolidaysBackground.IsChecked.Value;
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }
                // The thumbs are redrawn above with the new background flag and again inside
                // SetPublicHolidaysMonthThumbs. Its visibility pass is what shows or hides the
                // background colour picker.
                SetPublicHolidaysMonthThumbs();
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerTextBackground_Click", ex.Message);
            }
        }
        /// <summary>
        /// Stores 28 and seeds the picker with the first thumb's m_colorBackgroundPublicHolidays.
        /// SetPublicHolidaysMonthThumbs controls the visibility of this picker.
        /// </summary>
        private void ColorPickerMonthThumbsFreeDaysBackground_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            try
            {
                m_nColorButtonPressed = 28;
                MyMonthThumbControl dateControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
                SetSelectedColor(dateControl.m_colorBackgroundPublicHolidays);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMonthThumbsSchoolHolidays_Click", ex.Message);
            }
        }

        /// <summary>
        /// Copies the holiday checkbox, the state and the matching region from the controls into
        /// each thumb, then sets the holiday controls' visibility from the same inputs. Because
        /// every value is reread each time, any handler can call it after changing a single
        /// control.
        /// </summary>
        private void SetPublicHolidaysMonthThumbs()
        {
            // A null SelectedItem in any combo throws inside this try. The error is logged, and
            // the rest of the method is skipped, including the visibility updates.
            try
            {
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    if (dateControl == null) break;
                    dateControl.m_bPublicHolidays = CheckMonthThumbsPublicHolidays.IsChecked.Value;
                    dateControl.m_strPublicHolidaysStaat = ComboMonthThumbsFeiertageStaat.SelectedItem.ToString();
                    // The region comes from the combo of the selected state. For any other state,
                    // m_strPublicHolidaysCountry keeps its previous value. The literal state names
                    // must match the ToString text of the combo entries.
                    if (dateControl.m_strPublicHolidaysStaat.Equals("Deutschland"))
                        dateControl.m_strPublicHolidaysCountry = ComboMonthThumbsFeiertageLaender.SelectedItem.ToString();
                    else if (dateControl.m_strPublicHolidaysStaat.Equals("Schweiz"))
                        dateControl.m_strPublicHolidaysCountry = ComboMonthThumbsFeiertageLaenderSchweiz.SelectedItem.ToString();
                    else if (dateControl.m_strPublicHolidaysStaat.Equals("Österreich"))
                        dateControl.m_strPublicHolidaysCountry = ComboMonthThumbsFeiertageLaenderAu.SelectedItem.ToString();
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }

                // The state combo, the region combo of the chosen state and the background
                // checkbox appear only while public holidays are on. The background colour picker
                // also needs that checkbox ticked.
                ComboMonthThumbsFeiertageStaat.Visibility = (CheckMonthThumbsPublicHolidays.IsChecked.Equals(true)) ? Visibility.Visible : Visibility.Collapsed;
                // Example: with holidays on and state Schweiz, only the Swiss region combo is
                // visible; with holidays off, all three region combos collapse whatever state is
                // selected.
                ComboMonthThumbsFeiertageLaender.Visibility = (ComboMonthThumbsFeiertageStaat.SelectedItem.ToString().Equals("Deutschland") && CheckMonthThumbsPublicHolidays.IsChecked.Equals(true)) ? Visibility.Visible : Visibility.Collapsed;
                ComboMonthThumbsFeiertageLaenderSchweiz.Visibility = (ComboMonthThumbsFeiertageStaat.SelectedItem.ToString().Equals("Schweiz") && CheckMonthThumbsPublicHolidays.IsChecked.Equals(true)) ? Visibility.Visible : Visibility.Collapsed;
                ComboMonthThumbsFeiertageLaenderAu.Visibility = (ComboMonthThumbsFeiertageStaat.SelectedItem.ToString().Equals("Österreich") && CheckMonthThumbsPublicHolidays.IsChecked.Equals(true)) ? Visibility.Visible : Visibility.Collapsed;

                // The background checkbox's visibility is set here, and the next line reads that
                // new value, so these two lines must stay in this order.
                CheckMonthThumbsPublicHolidaysBackground.Visibility = CheckMonthThumbsPublicHolidays.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                // With holidays on and the background box unticked, the picker collapses; with
                // holidays off it collapses even if the box is ticked.
                ColorPickerMonthThumbsFreeDaysBackground.Visibility = (CheckMonthThumbsPublicHolidaysBackground.Visibility.Equals(Visibility.Visible) && CheckMonthThumbsPublicHolidaysBackground.IsChecked.Value) ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                AddError("SetPublicHolidaysMonthThumbs", ex.Message);
            }
        }
        /// <summary>
        /// Toggles the school-holiday background flag on every thumb. Like the public-holiday
        /// version, it checks that its own checkbox exists and skips the m_bInitReady check.
        /// </summary>
        private void CheckMonthThumbsSchoolHolidaysBackground_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckMonthThumbsSchoolHolidaysBackground == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            try
            {
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    if (dateControl == null) break;
                    dateControl.m_bcolorBackgroundSchoolHolidays = CheckMonthThumbsSchoolHolidaysBackground.IsChecked.Value;
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }

                // The school-holiday background uses UpdateControls for the follow-up refresh. It
                // does not reload the holiday collections the way SetSchoolHolidaysMonthThumbs
                // does.
                UpdateControls();
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerTextBackground_Click", ex.Message);
            }
        }
        /// <summary>
        /// Stores 27 and seeds the picker with the first thumb's school-holiday background colour.
        /// </summary>
        private void ColorPickerMonthThumbsSchoolHolidaysBackground_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            try
            {
                m_nColorButtonPressed = 27;
                MyMonthThumbControl dateControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
                SetSelectedColor(dateControl.m_colorBackgroundSchoolHolidays);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMonthThumbsSchoolHolidays_Click", ex.Message);
            }
        }
        /// <summary>
        /// Stores 25 and seeds the picker with the first thumb's m_colorSchoolHolidays.
        /// </summary>
        private void ColorPickerMonthThumbsSchoolHolidays_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            try
            {
                m_nColorButtonPressed = 25;
                MyMonthThumbControl dateControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
                SetSelectedColor(dateControl.m_colorSchoolHolidays);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMonthThumbsSchoolHolidays_Click", ex.Message);
            }
        }
        /// <summary>
        /// The checkbox and the region combo share SetSchoolHolidaysMonthThumbs, which rereads
        /// both. Here m_bInitReady is tested in the same condition as the other guard flags.
        /// </summary>
        private void CheckMonthThumbsSchoolHolidays_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || !m_bInitReady || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }
            // Every thumb's holiday collection is reloaded even when the box is being unticked,
            // because SetSchoolHolidaysMonthThumbs reloads regardless of the checkbox state.
            SetSchoolHolidaysMonthThumbs();
            SaveUndoSettings(false);
        }
        /// <summary>
        /// Changing the region reloads each thumb's collection for the new code. SaveUndoSettings
        /// then runs even if the reload failed.
        /// </summary>
        private void ComboMonthThumbsSchoolHolidaysLaender_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CanvasPage == null || !m_bInitReady || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }
            SetSchoolHolidaysMonthThumbs();
            SaveUndoSettings(false);
        }
        /// <summary>
        /// Copies the school-holiday checkbox and the selected region into every thumb and reloads
        /// each thumb's collection. It reports the outcome through InfoSchoolHolidaysMonthThumbs
        /// and the grid's visibility, then ends with UpdateControls.
        /// </summary>
        private void SetSchoolHolidaysMonthThumbs()
        {
            // This method checks m_bInitReady itself, so calls made before initialisation do
            // nothing. UpdateControls runs once, after all thumbs are handled.
            if (!m_bInitReady) return;

            try
            {
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    if (dateControl == null) break;
                    dateControl.m_bSchoolHolidays = CheckMonthThumbsSchoolHolidays.IsChecked.Value;
                    // The cast needs the combo to hold ComboBoxItem objects. A null SelectedItem
                    // casts to null and then fails on Content, which sends the method into
                    // AddError.
                    ComboBoxItem comboBoxItem = (ComboBoxItem)ComboMonthThumbsSchoolHolidaysLaender.SelectedItem;
                    // Content supplies the displayed region name and Tag the code handed to the
                    // thumb. Every item in the combo needs both, or ToString fails on null.
                    dateControl.m_strSchoolHolidaysCountry = comboBoxItem.Content.ToString();
                    dateControl.m_strSchoolHolidaysCountryCode = comboBoxItem.Tag.ToString();
                    // Each thumb reloads its own holiday collection. The info text and grid
                    // visibility are overwritten on every pass, so they show the result of the
                    // last thumb reached.
                    bool bRes = dateControl.ReloadCalendarCollection();
                    // If the first thumb loads and the last fails, the panel shows the failure
                    // text and hides the grid, because only the last result remains.
                    InfoSchoolHolidaysMonthThumbs.Text = (bRes) ? "Quelle: https://www.openholidaysapi.org" : "Termine können nicht vom Server gelesen werden";
                    GridMonthThumbsSchoolHolidays.Visibility = (bRes == true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    // SetDates is called after the reload, so it runs against the freshly loaded
                    // collection.
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }
                // UpdateControls runs only when the loop finishes without an exception.
                UpdateControls();
            }
            catch (Exception ex)
            {
                AddError("SetSchoolHolidaysMonthThumbs", ex.Message);
            }
        }
        /// <summary>
        /// Shows or hides week numbers on every thumb, then calls UpdateActivation(true) before
        /// SaveUndoSettings. No other handler in this region calls UpdateActivation.
        /// </summary>
        private void CheckMonthThumbsShowWeekNumbers_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || !m_bInitReady || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            try
            {
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    if (dateControl == null) break;
                    dateControl.m_bShowWeekNumbers = CheckMonthThumbsShowWeekNumbers.IsChecked.Value;
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }
                UpdateActivation(true);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("CheckMonthThumbsShowWeekNumbers_Click", ex.Message);
            }
        }
        /// <summary>
        /// Font button for week numbers. Like the working-days font button, it runs without the
        /// m_bInitReady check.
        /// </summary>
        private void ButtonSelectFont_MonthThumbsWeekNumbers_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_nFontButtonPressed = (int)eFont.MonthThumbsWeekNumbers;
                MyMonthThumbControl p = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
                ShowFontSelector(p.m_strFontFamilyWeekNumbers);
            }
            catch (Exception ex)
            {
                AddError("ButtonSelectFont_MonthThumbsWeekNumbers_Click", ex.Message);
            }
        }
        /// <summary>
        /// Stores 24 and seeds the picker from the first thumb's m_colorWeekNumbers.
        /// </summary>
        private void ColorPickerMonthThumbsWeekNumbers_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            try
            {
                m_nColorButtonPressed = 24;
                MyMonthThumbControl p = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
                SetSelectedColor(p.m_colorWeekNumbers);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMonthThumbsWeekNumbers_Click", ex.Message);
            }
        }
        /// <summary>
        /// Flips m_bBoldWeekNumbers on each thumb, with the same m_bInitReady-only guard as the
        /// other bold buttons.
        /// </summary>
        private void ButtonBoldMonthThumbsWeekNumbers_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            try
            {
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    if (dateControl == null) break;
                    dateControl.m_bBoldWeekNumbers = !dateControl.m_bBoldWeekNumbers;
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ButtonBoldMonthThumbsWeekNumbers_Click", ex.Message);
            }
        }
        /// <summary>
        /// Week-number size spinner. Layout 1 resets the title, day-name and working-day sizes but
        /// leaves this one unchanged.
        /// </summary>
        private void NumericSizeMonthThumbsWeekNumbers_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady) return;

            if (CanvasPage == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                NumericSizeMonthThumbsWeekNumbers.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
                {
                    if (dateControl == null) break;
                    dateControl.m_dFontSizeWeekNumbersRel = Convert.ToDouble(e.NewValue);
                    // On a 3000-high page, size 10 gives 3000 / 2000 * 10 = 15.
                    dateControl.m_dFontSizeWeekNumbers = CanvasPage.Height / 2000 * Convert.ToDouble(e.NewValue);
                    dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
                }
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("NumericSizeMonthThumbsWeekNumbers_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// This handler has no m_bInitReady or update-flag guard, and it changes thumb positions
        /// and sizes directly.
        /// </summary>
        private void ButtonMonthThumbLayout01_Click(object sender, RoutedEventArgs e)
        {
            // The active selection is cleared even when the method later returns at a thumb
            // already in layout 1.
            DeactivateAllObjects();
            // Layout 1 stacks the thumbs in one column at X 5, each 6 units below the one before.
            // Y runs 10, 16, 22 and so on.
            double PosYRel = 10;
            // CanvasPage is read without a null check, and there is no try block, so an exception
            // here reaches the caller instead of AddError.
            bool bPortrait = (CanvasPage.Height > CanvasPage.Width);

            foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
            {
                if (dateControl == null) break;

                // The check sits inside the loop, so it returns at the first thumb already on
                // layout 1. A repeated click therefore stops before touching anything, and neither
                // UpdateControls nor an undo record runs. Thumbs handled before that one keep the
                // values the loop gave them.
                if (dateControl.m_nLayout.Equals(1)) return;
                // Portrait pages get row height 22 and landscape pages 11. A square page counts as
                // landscape because the test is strictly greater.
                UpDownMonthThumbDaysRows.Value = ((bPortrait) ? 22 : 11);
                dateControl.m_dRowHeightRel = (bPortrait) ? 22 : 11;
                dateControl.SetRowHeight(dateControl.m_dRowHeightRel);
                // Column width 26 is used for both orientations.
                UpDownMonthThumbDaysColumns.Value = 26;
                dateControl.m_dColumnWidthRel = 26;
                dateControl.SetColumnWidth(dateControl.m_dColumnWidthRel);
                // Each spinner is set to the value the thumb receives on the same pass, so the
                // panel ends up showing what layout 1 applied. These writes repeat for every thumb
                // with identical values.
                NumericSizeMonthThumbsTitle.Value = 22;
                dateControl.m_dFontSizeTitelRel = 22;
                // Absolute sizes use the same rule as the size spinners: page height / 2000 *
                // relative size. A size of 22 on a 1000-high page gives 11.
                dateControl.m_dFontSizeTitel = CanvasPage.Height / 2000 * dateControl.m_dFontSizeTitelRel;
                NumericSizeMonthThumbsDayNames.Value = 22;
                dateControl.m_dFontSizeDayNamesRel = 22;
                dateControl.m_dFontSizeDayNames = CanvasPage.Height / 2000 * dateControl.m_dFontSizeDayNamesRel;
                NumericSizeMonthThumbsWorkingDays.Value = 22;
                dateControl.m_dFontSizeWorkingDaysRel = 22;
                dateControl.m_dFontSizeWorkingDays = CanvasPage.Height / 2000 * dateControl.m_dFontSizeWorkingDaysRel;
                // Every thumb gets X 5, so in layout 1 the thumbs share one left edge and differ
                // only in Y.
                UpDownMonthThumbDaysPosX.Value = 5;
                dateControl.m_PosXRel = 5;
                dateControl.SetPosX(dateControl.m_PosXRel);
                dateControl.m_PosYRel = PosYRel;
                dateControl.SetPosY(dateControl.m_PosYRel);
                // PosYRel grows after the thumb is placed, so the first thumb sits at 10 and the
                // fourth at 28.
                PosYRel += 6;
                // Marking the thumb as layout 1 is what makes a later click on this button return
                // at this thumb.
                dateControl.m_nLayout = 1;
                dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
            }
            // UpdateControls and SaveUndoSettings are reached only when no thumb was already on
            // layout 1.
            UpdateControls();
            SaveUndoSettings(false);
        }
        private void ButtonMonthThumbLayout00_Click(object sender, RoutedEventArgs e)
        {
            // DeactivateAllObjects runs first, and every position is then set from the running
            // counters rather than from the thumbs' current places.
            DeactivateAllObjects();
            // Orientation decides only the starting Y, and a square page counts as landscape and
            // starts at 10.
            bool bPortrait = (CanvasPage.Height > CanvasPage.Width);
            // Layout 0 staggers the thumbs diagonally. X runs 2, 8, 14, and Y starts at 5 in
            // portrait or 10 in landscape, both rising by 6 per thumb. Row heights, column widths
            // and font sizes are left as they are.
            double PosYRel = (bPortrait) ? 5 : 10;
            double PosXRel = 2;

            foreach (MyMonthThumbControl dateControl in ArrayMonthThumbs)
            {
                if (dateControl == null) break;

                // Same early exit as the other layout: the first thumb already on layout 0 ends
                // the method, with no UpdateControls and no undo record.
                if (dateControl.m_nLayout.Equals(0)) return;

                // A thumb just set to 0 does not stop the layout 1 button, which tests for 1, so
                // switching between the two presets gets past its own check.
                dateControl.m_nLayout = 0;
                dateControl.m_PosXRel = PosXRel;
                dateControl.SetPosX(dateControl.m_PosXRel);
                // Both counters rise after use: the third thumb lands at X 14 and, on a portrait
                // page, at Y 17 (5, 11, 17).
                PosXRel += 6;
                dateControl.m_PosYRel = PosYRel;
                dateControl.SetPosY(dateControl.m_PosYRel);
                PosYRel += 6;
                dateControl.SetDates(dateControl.m_nYear, dateControl.m_nMonth);
            }
            UpdateControls();
            SaveUndoSettings(false);
        }
        #endregion
    }
}
