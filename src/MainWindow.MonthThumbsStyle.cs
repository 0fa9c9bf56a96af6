/*
 * Event handlers that push month-thumbnail styling from the side-panel widgets onto every
 * MyMonthThumbControl in ArrayMonthThumbs. Most handlers first check m_bInitReady, CanvasPage,
 * m_bUpdateControls and m_bUpdateControlsRunning. They then write a field on each thumb, stopping
 * at the first null array slot, and call SetDates to redraw it. Last, they record the change with
 * SaveUndoSettings(false). Font and color buttons only note which button was pressed in a shared
 * field and open a picker seeded from the first thumb. The two layout buttons reposition and
 * resize all thumbs at once.
 */
using ICSharpCode.SharpZipLib.Zip;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using WinSCP;
using Clipboard = System.Windows.Clipboard;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using FontFamily = System.Windows.Media.FontFamily;
using Image = System.Windows.Controls.Image;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;
using ParserContext = System.Windows.Markup.ParserContext;
using Path = System.IO.Path;
using Point = System.Windows.Point;
using StringReader = System.IO.StringReader;

namespace Designer
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		//! MonthThumbs
		private void NumericSizeMonthThumbsTitle_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// Widget events that fire while the window is still being built are ignored, so thumbs
			// are not touched before they exist.
			if (m_bInitReady == false)
				return;

			// While m_bUpdateControlsRunning is true, or m_bUpdateControls is false, the event is
			// dropped. Widget changes made in those states are then neither copied into the thumbs
			// nor added to the undo history.
			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			if (e.NewValue == null)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
				// Restoring the old value raises ValueChanged again, this time with a non-null
				// NewValue.
				NumericSizeMonthThumbsTitle.Value = Convert.ToDouble(e.OldValue);
				return;
			}

			try
			{
				// The array may hold trailing null slots. The loop stops at the first null, so
				// only the thumbs before it are updated.
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					monthThumbControl.m_dFontSizeTitelRel = Convert.ToDouble(e.NewValue);
					// The absolute size scales with page height, while the relative value is kept
					// beside it. Example: a page 1400 high with value 22 gives 1400 / 2000 × 22 =
					// 15.4. A page 2000 high gives exactly 22.
					monthThumbControl.m_dFontSizeTitel = CanvasPage.Height / 2000d * Convert.ToDouble(e.NewValue);
					// SetDates is called with the thumb's own year and month, so only the look
					// changes and the shown month stays the same.
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, false);
				}

				// One undo entry is recorded after all thumbs are changed, not one per thumb.
				SaveUndoSettings(false);
			}
			catch (Exception ex)
			{
				AddError("NumericSizeMonthThumbsDayNames_ValueChanged", ex.Message);
			}
		}

		private void Check_ShowMonthThumbsYear_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					// Unlike the other handlers, this one changes only the thumb that has focus.
					// There is no null check here, so a null slot reached before a focused thumb
					// throws and is logged by the catch.
					if (monthThumbControl.m_bHasFocus == false)
						continue;

					// Casting the nullable IsChecked to bool throws if the checkbox is in its
					// indeterminate state. That exception goes to the catch.
					monthThumbControl.m_bShowYear = (bool)Check_ShowMonthThumbsYear.IsChecked;
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, false);
					// Undo is saved only when a focused thumb was found; with no focused thumb
					// nothing is recorded.
					SaveUndoSettings(false);
					break;
				}
			}
			catch (Exception ex)
			{
				AddError("Check_ShowMonthThumbsYear_Click", ex.Message);
			}
		}

		private void ButtonMonthThumbs_TitelAlignmentLeft_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					monthThumbControl.m_TitelAlignment = HorizontalAlignment.Left;
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, false);
				}

				SaveUndoSettings(false);
			}
			catch (Exception ex)
			{
				AddError("ButtonMonthThumbs_TitelAlignmentLeft_Click", ex.Message);
			}
		}

		private void ButtonMonthThumbs_TitelAlignmentCenter_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					monthThumbControl.m_TitelAlignment = HorizontalAlignment.Center;
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, false);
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
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl.m_bHasFocus == false)
						continue;

					monthThumbControl.m_bShowDayNames = (bool)Check_ShowMonthThumbsDayNames.IsChecked;
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, false);
					SaveUndoSettings(false);
					break;
				}
			}
			catch (Exception ex)
			{
				AddError("Check_ShowMonthThumbsDayNames_Click", ex.Message);
			}
		}

		private void ButtonSelectFont_MonthThumbsDayNames_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			try
			{
				m_nFontButtonPressed = 5;
				// The first thumb stands in for all of them when seeding the font dialog. An empty
				// array or a null first slot throws, and the catch logs it.
				MyMonthThumbControl monthThumbControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
				// m_nFontButtonPressed is set before the selector opens. It records which thumb
				// text part the chosen font is meant for.
				ShowFontSelector(monthThumbControl.m_strFontFamilyDayNames);
			}
			catch (Exception ex)
			{
				AddError("ButtonSelectFont_MonthThumbsDayNames_Click", ex.Message);
			}
		}

		private void ColorPickerMonthThumbsDayNames_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			try
			{
				// The color code is stored in the shared m_nColorButtonPressed field before the
				// picker opens. Here the starting color is read from m_DateControl, not from a
				// thumb.
				m_nColorButtonPressed = 21;
				SetSelectedColor(m_DateControl.m_colorDayNames);
			}
			catch (Exception ex)
			{
				AddError("ColorPickerMonthThumbsDayNames_Click", ex.Message);
			}
		}

		private void ButtonBoldMonthThumbsDayNames_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					// Each thumb's bold flag is flipped on its own. Thumbs whose flags differed
					// before still differ afterwards.
					monthThumbControl.m_bBoldDayNames = !monthThumbControl.m_bBoldDayNames;
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, true);
				}

				SaveUndoSettings(false);
			}
			catch (Exception ex)
			{
				AddError("ButtonBoldMonthThumbsDayNames_Click", ex.Message);
			}
		}

		private void NumericSizeMonthThumbsDayNames_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			if (e.NewValue == null)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
				NumericSizeMonthThumbsDayNames.Value = Convert.ToDouble(e.OldValue);
				return;
			}

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					monthThumbControl.m_dFontSizeDayNamesRel = Convert.ToDouble(e.NewValue);
					// Same scaling as the title size: CanvasPage.Height / 2000 × spinner value,
					// kept next to the relative value.
					monthThumbControl.m_dFontSizeDayNames = CanvasPage.Height / 2000d * Convert.ToDouble(e.NewValue);
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, false);
				}

				SaveUndoSettings(false);
			}
			catch (Exception ex)
			{
				AddError("NumericSizeMonthThumbsDayNames_ValueChanged", ex.Message);
			}
		}

		private void ButtonSelectFont_MonthThumbsWorkingDays_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// This handler has no m_bInitReady guard. Its only protection is the try/catch
				// around the lookup of thumb 0.
				m_nFontButtonPressed = 6;
				MyMonthThumbControl monthThumbControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
				ShowFontSelector(monthThumbControl.m_strFontFamilyWorkingDays);
			}
			catch (Exception ex)
			{
				AddError("ButtonSelectFont_MonthThumbsWorkingDays_Click", ex.Message);
			}
		}

		private void ColorPickerMonthThumbsWorkingDays_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			try
			{
				// The picker is seeded with the first thumb's working-day color; the stored code
				// marks which color the pick belongs to.
				m_nColorButtonPressed = 22;
				MyMonthThumbControl monthThumbControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
				SetSelectedColor(monthThumbControl.m_colorWorkingDays);
			}
			catch (Exception ex)
			{
				AddError("ColorPickerMonthThumbsWorkingDays_Click", ex.Message);
			}
		}

		private void ButtonBoldMonthThumbsWorkingDays_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					// Same per-thumb toggle as for day names, but SetDates receives true here.
					monthThumbControl.m_bBoldWorkingDays = !monthThumbControl.m_bBoldWorkingDays;
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, true);
				}

				SaveUndoSettings(false);
			}
			catch (Exception ex)
			{
				AddError("ButtonBoldMonthThumbsWorkingDays_Click", ex.Message);
			}
		}

		private void NumericSizeMonthThumbsWorkingDays_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			if (e.NewValue == null)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
				NumericSizeMonthThumbsWorkingDays.Value = Convert.ToDouble(e.OldValue);
				return;
			}

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					monthThumbControl.m_dFontSizeWorkingDaysRel = Convert.ToDouble(e.NewValue);
					// Working-day font size uses the same page-height scaling: a page 1000 high
					// with value 22 gives 11.
					monthThumbControl.m_dFontSizeWorkingDays = CanvasPage.Height / 2000d * Convert.ToDouble(e.NewValue);
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, false);
				}

				SaveUndoSettings(false);
			}
			catch (Exception ex)
			{
				AddError("NumericSizeMonthThumbsWorkingDays_ValueChanged", ex.Message);
			}
		}

		private void ColorPickerMonthThumbsFreeDays_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			try
			{
				m_nColorButtonPressed = 23;
				MyMonthThumbControl monthThumbControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
				SetSelectedColor(monthThumbControl.m_colorFreeDays);
			}
			catch (Exception ex)
			{
				AddError("ColorPickerMonthThumbsFreeDays_Click", ex.Message);
			}
		}

		private void CheckMonthThumbsSaturdaysAsFreedays_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					// Saturdays are marked as free days on every thumb before the first null slot,
					// then each thumb is redrawn with SetDates(..., true).
					monthThumbControl.m_bSaturdaysAsFreedays = (bool)CheckMonthThumbsSaturdaysAsFreedays.IsChecked;
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, true);
				}

				SaveUndoSettings(false);
			}
			catch (Exception ex)
			{
				AddError("CheckMonthThumbsSaturdaysAsFreedays_Click", ex.Message);
			}
		}

		private void CheckMonthThumbsSundaysAsFreedays_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					monthThumbControl.m_bSundaysAsFreedays = (bool)CheckMonthThumbsSundaysAsFreedays.IsChecked;
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, true);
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
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			// The checkbox and all four holiday combos share one routine. It re-reads every widget
			// and reapplies the full holiday setup.
			SetPublicHolidaysMonthThumbs();
			SaveUndoSettings(false);
		}

		private void ComboMonthThumbsFeiertageStaat_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			// Changing the country combo reruns the full holiday setup. That also switches which
			// region combo is visible.
			SetPublicHolidaysMonthThumbs();
			SaveUndoSettings(false);
		}

		private void ComboMonthThumbsFeiertageLaender_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			SetPublicHolidaysMonthThumbs();
			SaveUndoSettings(false);
		}

		private void ComboMonthThumbsFeiertageLaenderSchweiz_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			SetPublicHolidaysMonthThumbs();
			SaveUndoSettings(false);
		}

		private void ComboMonthThumbsFeiertageLaenderAu_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			SetPublicHolidaysMonthThumbs();
			SaveUndoSettings(false);
		}

		private void CheckMonthThumbsPublicHolidaysBackground_Click(object sender, RoutedEventArgs e)
		{
			// This handler checks that the checkbox itself is not null instead of checking
			// m_bInitReady. A Click raised before the control is assigned therefore returns early.
			if (CanvasPage == null || CheckMonthThumbsPublicHolidaysBackground == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					// After the flag is stored, each thumb is redrawn here and again inside
					// SetPublicHolidaysMonthThumbs. The second pass also shows or hides the
					// background color picker.
					monthThumbControl.m_bcolorBackgroundPublicHolidays = (bool)CheckMonthThumbsPublicHolidaysBackground.IsChecked;
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, true);
				}

				// This call re-reads the holiday checkbox and combos. It also recomputes whether
				// ColorPickerMonthThumbsFreeDaysBackground is visible.
				SetPublicHolidaysMonthThumbs();
				SaveUndoSettings(false);
			}
			catch (Exception ex)
			{
				AddError("ColorPickerTextBackground_Click", ex.Message);
			}
		}

		private void ColorPickerMonthThumbsFreeDaysBackground_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			try
			{
				m_nColorButtonPressed = 28;
				MyMonthThumbControl monthThumbControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
				// Despite the button's name, the picker is seeded with the public-holiday
				// background color of the first thumb. The stored code marks which color the pick
				// belongs to.
				SetSelectedColor(monthThumbControl.m_colorBackgroundPublicHolidays);
			}
			catch (Exception ex)
			{
				AddError("ColorPickerMonthThumbsSchoolHolidays_Click", ex.Message);
			}
		}

		/// <summary>
		/// Copies the public-holiday checkbox and country/region combos into each thumb and redraws
		/// it. It then shows or hides the dependent widgets. The region is read from the combo that
		/// matches the chosen country. For a country that matches none of the three names, a
		/// thumb's previous region string is left unchanged. A null SelectedItem on any combo that
		/// is read throws; the catch logs it and stops the rest of the update, including the
		/// visibility changes.
		/// </summary>
		private void SetPublicHolidaysMonthThumbs()
		{
			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					monthThumbControl.m_bPublicHolidays = (bool)CheckMonthThumbsPublicHolidays.IsChecked;
					// The country is compared by its ToString text, so the items' string form must
					// match the literals below exactly.
					monthThumbControl.m_strPublicHolidaysStaat = ComboMonthThumbsFeiertageStaat.SelectedItem.ToString();

					if (monthThumbControl.m_strPublicHolidaysStaat.Equals("Deutschland"))
						monthThumbControl.m_strPublicHolidaysCountry = ComboMonthThumbsFeiertageLaender.SelectedItem.ToString();
					else if (monthThumbControl.m_strPublicHolidaysStaat.Equals("Schweiz"))
						monthThumbControl.m_strPublicHolidaysCountry = ComboMonthThumbsFeiertageLaenderSchweiz.SelectedItem.ToString();
					else if (monthThumbControl.m_strPublicHolidaysStaat.Equals("Österreich"))
						monthThumbControl.m_strPublicHolidaysCountry = ComboMonthThumbsFeiertageLaenderAu.SelectedItem.ToString();

					// Redraw after both the flag and the region are set, so SetDates sees a
					// consistent pair.
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, true);
				}

				// The country combo is shown only while holidays are enabled. Equals(true) on the
				// nullable treats both null and false as off.
				ComboMonthThumbsFeiertageStaat.Visibility = (CheckMonthThumbsPublicHolidays.IsChecked.Equals(true)) ? Visibility.Visible : Visibility.Collapsed;
				// A region combo is shown only when holidays are on and its country is selected,
				// so at most one of the three is visible at a time.
				ComboMonthThumbsFeiertageLaender.Visibility = (ComboMonthThumbsFeiertageStaat.SelectedItem.ToString().Equals("Deutschland") && (CheckMonthThumbsPublicHolidays.IsChecked.Equals(true))) ? Visibility.Visible : Visibility.Collapsed;
				ComboMonthThumbsFeiertageLaenderSchweiz.Visibility = (ComboMonthThumbsFeiertageStaat.SelectedItem.ToString().Equals("Schweiz") && (CheckMonthThumbsPublicHolidays.IsChecked.Equals(true))) ? Visibility.Visible : Visibility.Collapsed;
				ComboMonthThumbsFeiertageLaenderAu.Visibility = (ComboMonthThumbsFeiertageStaat.SelectedItem.ToString().Equals("Österreich") && (CheckMonthThumbsPublicHolidays.IsChecked.Equals(true))) ? Visibility.Visible : Visibility.Collapsed;
				// The (bool) cast throws if IsChecked is null. The catch then skips this line and
				// the next one.
				CheckMonthThumbsPublicHolidaysBackground.Visibility = (bool)CheckMonthThumbsPublicHolidays.IsChecked ? Visibility.Visible : Visibility.Collapsed;
				// The background color picker depends on two conditions. The background checkbox
				// must be visible, which needs holidays on, and it must be ticked. Unticking
				// holidays hides both.
				ColorPickerMonthThumbsFreeDaysBackground.Visibility = (CheckMonthThumbsPublicHolidaysBackground.Visibility.Equals(Visibility.Visible) && (bool)CheckMonthThumbsPublicHolidaysBackground.IsChecked) ? Visibility.Visible : Visibility.Collapsed;
			}
			catch (Exception ex)
			{
				AddError("SetPublicHolidaysMonthThumbs", ex.Message);
			}
		}

		private void CheckMonthThumbsSchoolHolidaysBackground_Click(object sender, RoutedEventArgs e)
		{
			// As with the public-holiday background, the checkbox is checked for null in place of
			// the m_bInitReady guard.
			if (CanvasPage == null || CheckMonthThumbsSchoolHolidaysBackground == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					monthThumbControl.m_bcolorBackgroundSchoolHolidays = (bool)CheckMonthThumbsSchoolHolidaysBackground.IsChecked;
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, true);
				}

				// UpdateControls runs after the thumbs change, so the panel widgets are refreshed
				// from the new state before the undo snapshot is taken.
				UpdateControls();
				SaveUndoSettings(false);
			}
			catch (Exception ex)
			{
				AddError("ColorPickerTextBackground_Click", ex.Message);
			}
		}

		private void ColorPickerMonthThumbsSchoolHolidaysBackground_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			try
			{
				// The code 27 marks the school-holiday background color; 25 below marks the
				// school-holiday text color. Both pickers are seeded from thumb 0.
				m_nColorButtonPressed = 27;
				MyMonthThumbControl monthThumbControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
				SetSelectedColor(monthThumbControl.m_colorBackgroundSchoolHolidays);
			}
			catch (Exception ex)
			{
				AddError("ColorPickerMonthThumbsSchoolHolidays_Click", ex.Message);
			}
		}

		private void ColorPickerMonthThumbsSchoolHolidays_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			try
			{
				m_nColorButtonPressed = 25;
				MyMonthThumbControl monthThumbControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
				SetSelectedColor(monthThumbControl.m_colorSchoolHolidays);
			}
			catch (Exception ex)
			{
				AddError("ColorPickerMonthThumbsSchoolHolidays_Click", ex.Message);
			}
		}

		private void CheckMonthThumbsSchoolHolidays_Click(object sender, RoutedEventArgs e)
		{
			// All four guard conditions are combined into one test here. Any failing condition
			// drops the click.
			if (m_bInitReady == false || CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			SetSchoolHolidaysMonthThumbs();
			SaveUndoSettings(false);
		}

		private void ComboMonthThumbsSchoolHolidaysLaender_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (m_bInitReady == false || CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			SetSchoolHolidaysMonthThumbs();
			SaveUndoSettings(false);
		}

		/// <summary>
		/// Copies the school-holiday checkbox and the selected region into every thumb, then
		/// redraws each thumb. It has its own m_bInitReady guard because it can also be called from
		/// elsewhere. A selection that is not a ComboBoxItem makes the cast throw, and a missing
		/// Tag makes ToString throw. Either way the catch logs it, and UpdateControls is skipped.
		/// </summary>
		private void SetSchoolHolidaysMonthThumbs()
		{
			if (m_bInitReady == false)
				return;

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					monthThumbControl.m_bSchoolHolidays = (bool)CheckMonthThumbsSchoolHolidays.IsChecked;
					// The item's visible Content becomes the region name, and its Tag becomes the
					// region code. Both come from the same selected item, so they stay paired.
					monthThumbControl.m_strSchoolHolidaysCountry = ((ComboBoxItem)ComboMonthThumbsSchoolHolidaysLaender.SelectedItem).Content.ToString();
					monthThumbControl.m_strSchoolHolidaysCountryCode = ((ComboBoxItem)ComboMonthThumbsSchoolHolidaysLaender.SelectedItem).Tag.ToString();
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, true);
				}

				// UpdateControls runs once after the loop, not per thumb.
				UpdateControls();
			}
			catch (Exception ex)
			{
				AddError("SetSchoolHolidaysMonthThumbs", ex.Message);
			}
		}

		private void CheckMonthThumbsShowWeekNumbers_Click(object sender, RoutedEventArgs e)
		{
			if (CanvasPage == null || m_bInitReady == false || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					// The week-number flag is set on every thumb before the first null slot, and
					// each thumb is redrawn.
					monthThumbControl.m_bShowWeekNumbers = (bool)CheckMonthThumbsShowWeekNumbers.IsChecked;
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, true);
				}

				// UpdateActivation(true) runs after the flag changes and before the undo snapshot.
				UpdateActivation(true);
				SaveUndoSettings(false);
			}
			catch (Exception ex)
			{
				AddError("CheckMonthThumbsShowWeekNumbers_Click", ex.Message);
			}
		}

		private void ButtonSelectFont_MonthThumbsWeekNumbers_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Code 7 goes into m_nFontButtonPressed, the same field the day-name (5) and
				// working-day (6) font buttons use. Only the last button pressed is remembered.
				m_nFontButtonPressed = 7;
				MyMonthThumbControl monthThumbControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
				ShowFontSelector(monthThumbControl.m_strFontFamilyWeekNumbers);
			}
			catch (Exception ex)
			{
				AddError("ButtonSelectFont_MonthThumbsWeekNumbers_Click", ex.Message);
			}
		}

		private void ColorPickerMonthThumbsWeekNumbers_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			try
			{
				m_nColorButtonPressed = 24;
				MyMonthThumbControl monthThumbControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
				SetSelectedColor(monthThumbControl.m_colorWeekNumbers);
			}
			catch (Exception ex)
			{
				AddError("ColorPickerMonthThumbsWeekNumbers_Click", ex.Message);
			}
		}

		private void ButtonBoldMonthThumbsWeekNumbers_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					// Toggles each thumb's week-number bold flag on its own, as with the other
					// bold buttons.
					monthThumbControl.m_bBoldWeekNumbers = !monthThumbControl.m_bBoldWeekNumbers;
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, true);
				}

				SaveUndoSettings(false);
			}
			catch (Exception ex)
			{
				AddError("ButtonBoldMonthThumbsWeekNumbers_Click", ex.Message);
			}
		}

		private void NumericSizeMonthThumbsWeekNumbers_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (m_bInitReady == false)
				return;

			if (CanvasPage == null || m_bUpdateControls == false || m_bUpdateControlsRunning == true)
				return;

			if (e.NewValue == null)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
				NumericSizeMonthThumbsWeekNumbers.Value = Convert.ToDouble(e.OldValue);
				return;
			}

			try
			{
				foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
				{
					if (monthThumbControl == null)
						break;

					monthThumbControl.m_dFontSizeWeekNumbersRel = Convert.ToDouble(e.NewValue);
					// Week-number size uses the same CanvasPage.Height / 2000 scaling as the other
					// text sizes.
					monthThumbControl.m_dFontSizeWeekNumbers = CanvasPage.Height / 2000d * Convert.ToDouble(e.NewValue);
					monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, false);
				}

				SaveUndoSettings(false);
			}
			catch (Exception ex)
			{
				AddError("NumericSizeMonthThumbsWeekNumbers_ValueChanged", ex.Message);
			}
		}

		private void ButtonMonthThumbLayout00_Click(object sender, RoutedEventArgs e)
		{
			// Every object is deactivated first. This clears thumb focus before the thumbs are
			// moved.
			DeactivateAllObjects();

			// The page counts as portrait only when it is strictly taller than wide. A square page
			// takes the landscape start offset.
			bool bVertical = CanvasPage.Height > CanvasPage.Width;

			double nPosX = 2;
			// Thumbs are cascaded diagonally. X starts at 2 and Y at 5 in portrait or 10 in
			// landscape, and each step adds 6 to both. Example in portrait: the third thumb gets X
			// 14, Y 17.
			double nPosY = bVertical ? 5 : 10;

			foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
			{
				if (monthThumbControl == null)
					break;

				// If the thumb already has layout 0, the whole handler returns. Later thumbs,
				// UpdateControls and the undo save are skipped. So if the first thumb is already
				// layout 0, clicking changes nothing.
				if (monthThumbControl.m_nLayout.Equals(0))
					return;

				monthThumbControl.m_nLayout = 0;

				// The relative position is stored, then passed to SetPosX, which places the thumb.
				monthThumbControl.m_PosXRel = nPosX;
				monthThumbControl.SetPosX(monthThumbControl.m_PosXRel);
				// Advance the cascade for the next thumb.
				nPosX += 6;

				monthThumbControl.m_PosYRel = nPosY;
				monthThumbControl.SetPosY(monthThumbControl.m_PosYRel);
				nPosY += 6;

				monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, false);
			}

			UpdateControls();
			SaveUndoSettings(false);
		}

		private void ButtonMonthThumbLayout01_Click(object sender, RoutedEventArgs e)
		{
			DeactivateAllObjects();

			// In this layout every thumb stays at X 5, and Y starts at 10 and grows by 6: 10, 16,
			// 22 and so on.
			double nPosY = 10;

			bool bVertical = CanvasPage.Height > CanvasPage.Width;

			foreach (MyMonthThumbControl monthThumbControl in ArrayMonthThumbs)
			{
				if (monthThumbControl == null)
					break;

				// As in layout 0, a thumb already on layout 1 ends the handler at once, with no
				// redraw, UpdateControls or undo entry.
				if (monthThumbControl.m_nLayout.Equals(1))
					return;

				// Zeilenhoehe anpassen
				UpDownMonthThumbDaysRows.Value = bVertical ? 22 : 11;
				// Row height is 22 on a portrait page and 11 on landscape. The spinner is set to
				// the same value so the panel matches the thumb.
				monthThumbControl.m_dRowHeightRel = bVertical ? 22 : 11;
				monthThumbControl.SetRowHeight(monthThumbControl.m_dRowHeightRel);

				// Column width is fixed at 26 whatever the orientation.
				UpDownMonthThumbDaysColumns.Value = 26;
				monthThumbControl.m_dColumnWidthRel = 26;
				monthThumbControl.SetColumnWidth(monthThumbControl.m_dColumnWidthRel);

				// Title, day-name and working-day sizes are reset to 22 and rescaled by page
				// height. Week-number size is left as it was.
				NumericSizeMonthThumbsTitle.Value = 22;
				monthThumbControl.m_dFontSizeTitelRel = 22;
				monthThumbControl.m_dFontSizeTitel = CanvasPage.Height / 2000d * monthThumbControl.m_dFontSizeTitelRel;

				NumericSizeMonthThumbsDayNames.Value = 22;
				monthThumbControl.m_dFontSizeDayNamesRel = 22;
				monthThumbControl.m_dFontSizeDayNames = CanvasPage.Height / 2000d * monthThumbControl.m_dFontSizeDayNamesRel;

				NumericSizeMonthThumbsWorkingDays.Value = 22;
				monthThumbControl.m_dFontSizeWorkingDaysRel = 22;
				// On a page 1600 high, 1600 / 2000 × 22 gives 17.6 for each of the three text
				// sizes.
				monthThumbControl.m_dFontSizeWorkingDays = CanvasPage.Height / 2000d * monthThumbControl.m_dFontSizeWorkingDaysRel;

				// X-und Y-Position setzen
				UpDownMonthThumbDaysPosX.Value = 5;
				// X is the same for every thumb, so the thumbs line up in one column.
				monthThumbControl.m_PosXRel = 5;
				monthThumbControl.SetPosX(monthThumbControl.m_PosXRel);

				// Y comes from the running counter, so each thumb sits 6 below the previous one.
				monthThumbControl.m_PosYRel = nPosY;
				monthThumbControl.SetPosY(monthThumbControl.m_PosYRel);

				// Der naechste MonthThumbControl wird um 6 verschoben
				nPosY += 6;

				// The layout number is set only after position and size are applied. The SetDates
				// call below then redraws with the new values.
				monthThumbControl.m_nLayout = 1;
				monthThumbControl.SetDates(monthThumbControl.m_nYear, monthThumbControl.m_nMonth, false);
			}

			// Panel widgets are refreshed and one undo entry is saved only when the loop ran
			// through without the early return.
			UpdateControls();
			SaveUndoSettings(false);
		}
	}
}
