/*
 * Sets which designer controls are shown or enabled, which items they select and what their label
 * texts say, after project data has been loaded. It works from the current product type, card
 * type, page size, box-calendar and customer-size flags, and the state of the date controls. The
 * first part sets visibility and labels, the second fills the order range controls for each
 * product type, and the last part redraws guides, refreshes order settings, pumps pending UI work,
 * reloads the visible date controls and updates activation. m_bUpdateControlsRunning is true for
 * the whole run. An exception is logged through AddError, which skips every step after the one
 * that failed, but the flag is still cleared.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Designer {
  public partial class MainWindow : Window {
    /// <summary>
    /// Takes no parameters and reads only fields, so m_nProductType, m_nCardType, m_sizePage,
    /// m_nMonth, m_nYear and the date controls must already hold the loaded values before this is
    /// called.
    /// </summary>
    private void UpdateControlsAfterXML()
    {
      // Raised before any control is touched and lowered at the end, after the catch. Because the
      // catch swallows the exception, the flag is reset on failure too.
      m_bUpdateControlsRunning = true;
      try {
        // The overview tab is shown for product types 0, 1, 3, 4, 10 and 20. The next line must
        // come after this one, because a running upload overrides the result and collapses the
        // tab.
        TabOverview.Visibility = m_nProductType.Equals(0) || m_nProductType.Equals(1) || m_nProductType.Equals(3) || m_nProductType.Equals(4) || m_nProductType.Equals(10) || m_nProductType.Equals(20) ? Visibility.Visible : Visibility.Collapsed;
        if (m_bUploadRunning) { TabOverview.Visibility = Visibility.Collapsed; }
        ComboDay.Visibility = m_nProductType.Equals(20) ? Visibility.Visible : Visibility.Collapsed;

        // ComboPage is always shown for types 10 and 11. For type 12 it is shown only when the
        // card type is 2 or 3, so type 12 with card type 1 collapses it. Every other type
        // collapses it.
        if (m_nProductType.Equals(10) || m_nProductType.Equals(11)) { ComboPage.Visibility = Visibility.Visible; }
        else {
          if (m_nProductType.Equals(12)) {
            if (m_nCardType.Equals(2) || m_nCardType.Equals(3)) { ComboPage.Visibility = Visibility.Visible; }
            else { ComboPage.Visibility = Visibility.Collapsed; }
          }
          else { ComboPage.Visibility = Visibility.Collapsed; }
        }
        PanelAddPage.Visibility = m_nProductType.Equals(10) ? Visibility.Visible : Visibility.Collapsed;
        // The month combo is hidden for types 2, 10, 11 and 12. For type 20 it stays visible but
        // is forced to index 12, the thirteenth item, and then disabled, so the user cannot move
        // it.
        ComboMonth.Visibility = m_nProductType == 2 || m_nProductType == 10 || m_nProductType == 11 || m_nProductType == 12 ? Visibility.Collapsed : Visibility.Visible;
        if (m_nProductType.Equals(20)) { ComboMonth.SelectedIndex = 12; }
        ComboMonth.IsEnabled = m_nProductType == 20 ? false : true;

        // The two year combos use different rules. ComboYear hides for type 12 but shows for 20,
        // while the save-as-image year combo and its text do the reverse. Both hide for 1, 10 and
        // 11.
        ComboYear.Visibility = m_nProductType == 1 || m_nProductType == 10 || m_nProductType == 11 || m_nProductType == 12 ? Visibility.Collapsed : Visibility.Visible;
        ComboYearSaveAsImage.Visibility = TextYearSaveAsImage.Visibility = m_nProductType == 1 || m_nProductType == 10 || m_nProductType == 11 || m_nProductType == 20 ? Visibility.Collapsed : Visibility.Visible;
        // For type 20, both year combos select the item whose content text equals m_nYearCountdown
        // as a string, so a value of 7 matches an item reading "7". If no item matches, the
        // previous selection stays.
        if (m_nProductType.Equals(20)) {
          foreach (ComboBoxItem CBI in ComboYear.Items) {
            if (CBI.Content.ToString().Equals(m_nYearCountdown.ToString())) {
              ComboYear.SelectedItem = CBI;
              break;
            }
          }
          foreach (ComboBoxItem CBI in ComboYearSaveAsImage.Items) {
            if (CBI.Content.ToString().Equals(m_nYearCountdown.ToString())) {
              ComboYearSaveAsImage.SelectedItem = CBI;
              break;
            }
          }
        }
        // Disabled for type 20 only after the countdown year has been selected above.
        ComboYear.IsEnabled = m_nProductType == 20 ? false : true;

        PanelBasic4NewPages.Visibility = m_nProductType.Equals(0) || m_nProductType.Equals(1) || m_nProductType.Equals(3) ? Visibility.Visible : Visibility.Collapsed;
        // The new-pages panel can be visible yet disabled: it is enabled only when m_nMonth is not
        // 0.
        PanelBasic4NewPages.IsEnabled = m_nMonth != 0;
        // Types 2, 11 and 12 lose page navigation, the apply-settings expander and the print-all
        // button.
        ExpanderApplySettings.Visibility = PageBack.Visibility = PageForward.Visibility = m_nProductType == 2 || m_nProductType == 11 || m_nProductType == 12 ? Visibility.Collapsed : Visibility.Visible;
        ButtonPrintAll.Visibility = m_nProductType == 2 || m_nProductType == 11 || m_nProductType == 12 ? Visibility.Collapsed : Visibility.Visible;

        // Each date control is shown only when all of these hold: the type is not 2, 10, 11 or 20,
        // m_nMonth is not 0, and that control's own m_bShow flag is set.
        m_DateControl.Visibility = m_nProductType != 2 && m_nProductType != 10 && m_nProductType != 11 && m_nProductType != 20 && m_nMonth != 0 && m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
        m_DateControl02.Visibility = m_nProductType != 2 && m_nProductType != 10 && m_nProductType != 11 && m_nProductType != 20 && m_nMonth != 0 && m_DateControl02.m_bShow ? Visibility.Visible : Visibility.Collapsed;

        ExpanderMonthThumbs.Visibility = m_nProductType.Equals(1) ? Visibility.Collapsed : Visibility.Visible;
        // Starts true and is cleared by any one of three cases: the page size equals one of the
        // six A-size fields, type 10 with a collage customer size, or type 0 with a calendar
        // customer size.
        bool bIsCutCalendarSize = true;

        if (m_sizePage.Equals(m_sizePage_A5_hoch) || m_sizePage.Equals(m_sizePage_A5_quer) ||
            m_sizePage.Equals(m_sizePage_A4_hoch) || m_sizePage.Equals(m_sizePage_A4_quer) ||
            m_sizePage.Equals(m_sizePage_A3_hoch) || m_sizePage.Equals(m_sizePage_A3_quer)) {
          bIsCutCalendarSize = false;
        }
        if (m_nProductType.Equals(10) && m_bCollageCustomerSize) {
          bIsCutCalendarSize = false;
        }
        if (m_nProductType.Equals(0) && m_bCalendarCustomerSize) {
          bIsCutCalendarSize = false;
        }
        // The flag drives the order expander, the tab label and the tab button width (200 versus
        // 110). For example, type 0 at A4 portrait gives false, so the short label, width 110 and,
        // because 0 is below 5, a visible InfoDinNoTKexe.
        ExpanderOrderTKexe.Visibility = bIsCutCalendarSize ? Visibility.Visible : Visibility.Collapsed;
        Text_TabOrder.Text = bIsCutCalendarSize ? "Drucken / Bestellen" : "Drucken";
        ButtonTabOrder.Width = bIsCutCalendarSize ? 200 : 110;
        InfoDinNoTKexe.Visibility = !bIsCutCalendarSize && m_nProductType < 5 ? Visibility.Visible : Visibility.Collapsed;

        ButtonDataLayout00.Visibility = m_nProductType == 1 || m_nProductType == 4 ? Visibility.Collapsed : Visibility.Visible;

        // These date-related expanders all disappear when the main date control is hidden. Week
        // numbers also need type 0 or 3 and a date layout of 0, 1 or 2.
        ExpanderDayNames.Visibility = m_nProductType == 1 || !m_DateControl.m_bShow ? Visibility.Collapsed : Visibility.Visible;
        ExpanderWeekNumbers.Visibility = (m_nProductType == 0 || m_nProductType == 3) && (m_DateControl.m_nLayout.Equals(0) || m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
        ExpanderZusatztexte.Visibility = m_nProductType == 2 || !m_DateControl.m_bShow ? Visibility.Collapsed : Visibility.Visible;
        ExpanderFreeDays.Visibility = m_nProductType == 1 || !m_DateControl.m_bShow ? Visibility.Collapsed : Visibility.Visible;
        ExpanderSchoolHolidays.Visibility = m_nProductType == 1 || !m_DateControl.m_bShow ? Visibility.Collapsed : Visibility.Visible;

        ExpanderSpecialDays.Visibility = m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
        ExpanderDaysSkew.Visibility = m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
        // The split checkbox is always collapsed for types 3 and 4. Otherwise it shows only for
        // date layout 1 or 2 while the date control is shown.
        if (m_nProductType.Equals(3) || m_nProductType.Equals(4)) {
          CheckmatrixSplitt.Visibility = Visibility.Collapsed;
        }
        else {
          CheckmatrixSplitt.Visibility = (m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
        }
        CheckSeparateColor4ThisDay.Visibility = m_nProductType.Equals(4) ? Visibility.Collapsed : Visibility.Visible;
        // The position settings for the second day block need both a split and a shown main date
        // control.
        ExpanderDays02Position.Visibility = m_DateControl.m_bSplit && m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;

        // The image-save expander is hidden for 2, 11 and 12. Types 10 and 20 get the all-pages
        // texts on it and on the print-all button, and every other type gets the per-year texts.
        if (m_nProductType.Equals(2) || m_nProductType.Equals(11) || m_nProductType.Equals(12)) {
          ExpanderSaveAsImageFilesYear.Visibility = Visibility.Collapsed;
        }
        else {
          ExpanderSaveAsImageFilesYear.Visibility = Visibility.Visible;
          if (m_nProductType == 10 || m_nProductType == 20) {
            TextSaveAll2ImageFile.Text = "Alle Seiten als Bilddateien speichern";
            Text_ButtonPrintAll.Text = "Alle Seiten drucken";
          }
          else {
            TextSaveAll2ImageFile.Text = "Alle Seiten eines Jahres als Bilddateien speichern";
            Text_ButtonPrintAll.Text = "Ganzes Jahr drucken";
          }
        }
        // Resizing is hidden for type 20, type 11, collage customer sizes and box calendars. The
        // inch/DIN panel is hidden separately for types 10 and 12.
        ExpanderChangeSize.Visibility = m_nProductType.Equals(20) || m_nProductType.Equals(11) || m_bCollageCustomerSize || m_bIsBoxCalendar ? Visibility.Collapsed : Visibility.Visible;
        PanelChangeSize_InchDIN.Visibility = m_nProductType.Equals(10) || m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        // For a box calendar, all fifteen fixed-size items below are disabled but stay visible.
        ComoItemChangeSize_10x10.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_10x20.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_13x13.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_13x30.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_13x45.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_15x15.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_15x23.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_15x30.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_15x45.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_20x30.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_30x30.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_30x45.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_30x61.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_41x61.IsEnabled = !m_bIsBoxCalendar;
        ComoItemChangeSize_61x61.IsEnabled = !m_bIsBoxCalendar;

        // For type 12, fourteen size items are collapsed. The 10x20 item is not in this list, so
        // it stays visible for type 12.
        ComoItemChangeSize_10x10.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        ComoItemChangeSize_13x13.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        ComoItemChangeSize_13x30.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        ComoItemChangeSize_13x45.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        ComoItemChangeSize_15x15.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        ComoItemChangeSize_15x23.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        ComoItemChangeSize_15x30.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        ComoItemChangeSize_15x45.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        ComoItemChangeSize_20x30.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        ComoItemChangeSize_30x30.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        ComoItemChangeSize_30x45.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        ComoItemChangeSize_30x61.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        ComoItemChangeSize_41x61.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;
        ComoItemChangeSize_61x61.Visibility = m_nProductType.Equals(12) ? Visibility.Collapsed : Visibility.Visible;

        // Year conversion is offered for types 0, 3 and 4. When it is visible, source and
        // destination are seeded with consecutive years, so m_nYear = N gives N → N+1.
        ExpanderConvertYear.Visibility = m_nProductType.Equals(0) || m_nProductType.Equals(3) || m_nProductType.Equals(4) ? Visibility.Visible : Visibility.Collapsed;
        if (ExpanderConvertYear.Visibility.Equals(Visibility.Visible)) {
          UpDownConvertYear_SourceYear.Value = m_nYear; UpDownConvertYear_DestYear.Value = m_nYear + 1;
        }

        // Template saving is hidden for type 11, for type 12 with card type 0 or 1, and for type 0
        // with a calendar customer size. It is visible in every other case.
        if (m_nProductType.Equals(11)) {
          ExpanderSaveAsTemplate.Visibility = Visibility.Collapsed;
        }
        else {
          if (m_nProductType.Equals(12)) {
            if (m_nCardType.Equals(0) || m_nCardType.Equals(1)) {
              ExpanderSaveAsTemplate.Visibility = Visibility.Collapsed;
            }
            else {
              ExpanderSaveAsTemplate.Visibility = Visibility.Visible;
            }
          }
          else {
            if (m_nProductType.Equals(0) && m_bCalendarCustomerSize) {
              ExpanderSaveAsTemplate.Visibility = Visibility.Collapsed;
            }
            else {
              ExpanderSaveAsTemplate.Visibility = Visibility.Visible;
            }
          }
        }

        PanelTemplates2DefaultThemaGreetingCard.Visibility = m_nProductType.Equals(12) ? Visibility.Visible : Visibility.Collapsed;

        PanelMonthThumbsFreedays.Visibility = PanelMonthThumbsSchoolHolidays.Visibility = m_nProductType.Equals(2) || m_nProductType.Equals(11) ? Visibility.Visible : Visibility.Collapsed;

        // Reads element 0 of ArrayMonthThumbs. This requires the array to be non-empty and its
        // first element to be a MyMonthThumbControl, otherwise the cast throws and the catch skips
        // every later step. Only that first thumb's layout decides the week-number expander.
        MyMonthThumbControl m_DateControl_Dummy = (MyMonthThumbControl) ArrayMonthThumbs.GetValue( 0 );
        ExpanderMonthThumbWeekNumbers.Visibility = m_DateControl_Dummy.m_nLayout.Equals(0) ? Visibility.Visible : Visibility.Collapsed;
        // Both checkboxes hide for types 2, 10, 11 and 20, or when m_nMonth is 0.
        CheckApply_DataMatrix.Visibility = CheckApply_2Cover.Visibility = m_nProductType.Equals(2) || m_nProductType.Equals(10) || m_nProductType.Equals(11) || m_nProductType.Equals(20) || m_nMonth.Equals(0) ? Visibility.Collapsed : Visibility.Visible;
        // DataMatrix is unchecked only when the product type caused the hiding. If it was hidden
        // only because the month is 0, its checked state is kept.
        if (CheckApply_DataMatrix.Visibility.Equals(Visibility.Collapsed)) {
          if (m_nProductType.Equals(2) || m_nProductType.Equals(10) || m_nProductType.Equals(11) || m_nProductType.Equals(20)) { CheckApply_DataMatrix.IsChecked = false; }
        }
        TextOrderWeekNumberStart.Visibility = TextOrderWeekNumberEnd.Visibility = m_nProductType.Equals(4) ? Visibility.Visible : Visibility.Collapsed;

        // Each product type gets its own order range. Type 2 orders a single year: month 1 to 1,
        // both years set to m_nYear, and the cover unchecked and hidden.
        if (2 == m_nProductType) {
          ComboBindungUse.SelectedIndex = 0;
          TextOrderMonthStart.Text = "Jahr: ";
          RadioOrderMonthStart.Value = RadioOrderMonthEnd.Value = 1;
          RadioOrderYearEnd.Value = RadioOrderYearStart.Value = m_nYear;
          CheckPrintCover.IsChecked = false;
          InfoOrderCover.Visibility = Visibility.Collapsed;
          RadioOrderMonthStart.Visibility = RadioOrderMonthEnd.Visibility = RadioOrderYearEnd.Visibility = TextOrderMonthEnd.Visibility = CheckPrintCover.Visibility = Visibility.Collapsed;

          ComboBindungFarbe.SelectedIndex = 3;
        }
        else if (10 == m_nProductType) {
          ComboBindungUse.SelectedIndex = 0;
          TextOrderMonthStart.Text = "erste Seite: ";
          TextOrderMonthEnd.Text = "letzte Seite: ";
          RadioOrderMonthStart.Value = 1;
          CheckPrintCover.Visibility = Visibility.Collapsed;
          RadioOrderMonthEnd.Visibility = RadioOrderMonthStart.Visibility = Visibility.Visible;
          RadioOrderYearStart.Visibility = RadioOrderYearEnd.Visibility = Visibility.Collapsed;
          InfoOrderCover.Visibility = Visibility.Collapsed;
          RadioOrderMonthEnd.Maximum = RadioOrderMonthStart.Maximum = m_nNrOfPages;
          RadioOrderMonthEnd.Value = m_nNrOfPages;

          ComboBindungFarbe.SelectedIndex = 3;
          ButtonRemovePage.Visibility = ( GetNumberOfPagesCollage() > 1 ?  Visibility.Visible : Visibility.Collapsed );
        }
        else if (11 == m_nProductType) {
          ComboBindungUse.SelectedIndex = 0;
          RadioOrderMonthStart.Value = 1;
          CheckPrintCover.Visibility = Visibility.Collapsed;
          RadioOrderMonthEnd.Visibility = RadioOrderMonthStart.Visibility = Visibility.Visible;
          RadioOrderYearStart.Visibility = RadioOrderYearEnd.Visibility = Visibility.Collapsed;
          InfoOrderCover.Visibility = Visibility.Collapsed;
          RadioOrderMonthEnd.Maximum = 2;
          RadioOrderMonthEnd.Value = 2;

          ComboBindungFarbe.SelectedIndex = 3;
        }
        else if (12 == m_nProductType) {
          ComboBindungUse.SelectedIndex = 0;
          RadioOrderMonthStart.Value = 1;
          CheckPrintCover.Visibility = Visibility.Collapsed;
          RadioOrderMonthEnd.Visibility = RadioOrderMonthStart.Visibility = Visibility.Visible;
          RadioOrderYearStart.Visibility = RadioOrderYearEnd.Visibility = Visibility.Collapsed;
          InfoOrderCover.Visibility = Visibility.Collapsed;
          RadioOrderYearStart.Value = RadioOrderYearEnd.Value = RadioOrderYearCover.Value = 2014;
          if (m_nCardType.Equals(0) || m_nCardType.Equals(1)) {
            RadioOrderMonthEnd.Maximum = 1; RadioOrderMonthEnd.Value = 1;
          }
          else {
            RadioOrderMonthEnd.Maximum = 2; RadioOrderMonthEnd.Value = 2;
          }

          ComboBindungFarbe.SelectedIndex = 3;
        }
        else {
          // For the remaining types, a running upload leaves all range and cover values as they
          // are. Only the binding combo below is still set.
          if (!m_bUploadRunning) {
            RadioOrderYearEnd.Value = RadioOrderYearStart.Value = RadioOrderYearCover.Value = m_nYear;
            CheckPrintCover.IsChecked = true;

            RadioOrderMonthStart.Visibility = RadioOrderMonthEnd.Visibility = TextOrderMonthEnd.Visibility = Visibility.Visible;
            CheckPrintCover.Visibility = InfoOrderCover.Visibility = m_bIsBoxCalendar ? Visibility.Collapsed : Visibility.Visible;
            // Type 4 ranges over m_nNumberOfWeeks pages. All other types here range over months 1
            // to 12.
            if (m_nProductType.Equals(4)) {
              RadioOrderMonthEnd.Maximum = RadioOrderMonthStart.Maximum = m_nNumberOfWeeks;
              RadioOrderMonthEnd.Value = m_nNumberOfWeeks;
              TextOrderMonthStart.Text = "Erste Seite: ";
              TextOrderMonthEnd.Text = "Letzte Seite: ";
            }
            else {
              RadioOrderMonthEnd.Maximum = RadioOrderMonthStart.Maximum = 12;
              RadioOrderMonthEnd.Value = 12;
              TextOrderMonthStart.Text = "Erster Monat: ";
              TextOrderMonthEnd.Text = "Letzter Monat: ";
            }

            // Type 1 puts the fixed value 2014 into the three year controls, hides them, and uses
            // the cover label without "von".
            if (m_nProductType.Equals(1)) {
              RadioOrderYearStart.Value = RadioOrderYearEnd.Value = RadioOrderYearCover.Value = 2014;

              RadioOrderYearStart.Visibility = RadioOrderYearEnd.Visibility = RadioOrderYearCover.Visibility = Visibility.Collapsed;
              TextPrintCover.Text = "Deckblatt ";
            }
            else {
              RadioOrderYearStart.Visibility = RadioOrderYearEnd.Visibility = RadioOrderYearCover.Visibility = Visibility.Visible;
              TextPrintCover.Text = "Deckblatt von";
            }
          }

          // Runs even during an upload: index 0 for a box calendar, 1 otherwise.
          ComboBindungUse.SelectedIndex = m_bIsBoxCalendar ? 0 : 1;
        }

        ButtonDataLayout03.Visibility = m_nProductType.Equals(3) || m_nProductType.Equals(1) || m_nProductType.Equals(4) ? Visibility.Collapsed : Visibility.Visible;
        // Type 11 gets rounded background corners with radius 30. Every other type resets the
        // radius to 0, so a previous type's rounding does not remain.
        int nRadius = m_nProductType.Equals(11) ? 30 : 0;
        m_RectangleBG.RadiusX = m_RectangleBG.RadiusY = nRadius;

        // Switching the calendar type is offered only for type 0 at one of the four small page
        // sizes. The label picks its direction from m_bIsBoxCalendar.
        ExpanderChangeCalendarType.Visibility = m_nProductType.Equals(0) && (m_sizePage.Equals(m_sizePage_10x15) || m_sizePage.Equals(m_sizePage_15x10) || m_sizePage.Equals(m_sizePage_13x19) || m_sizePage.Equals(m_sizePage_19x13)) ? Visibility.Visible : Visibility.Collapsed;
        TextChangeCalendarType.Text = m_bIsBoxCalendar ? "Rahmenbox-Kalender -> Wandkalender" : "Wandkalender -> Rahmenbox-Kalender";

        DrawSmartLines();

        // Type 12 with card type 1 or 3 shows the vertical guide and checks it. The guide is
        // centred by subtracting half its width from half the canvas width: canvas 800 and guide 2
        // give left 399. During an upload, the guide is left exactly as it was.
        if (m_nProductType.Equals(12)) {
          if (m_nCardType.Equals(1) || m_nCardType.Equals(3)) {
            if (!m_bUploadRunning) {
              m_SmartGuideV.Visibility = CheckSmartGuideV_center.Visibility = Visibility.Visible;
              CheckSmartGuideV.IsChecked = CheckSmartGuideV_center.IsChecked = true;
              Canvas.SetLeft(m_SmartGuideV, CanvasPage.Width / 2d - (m_SmartGuideV.Width / 2d));
              DrawKlappkartenInfo(m_nMonth);
            }
          }
          else { m_SmartGuideV.Visibility = CheckSmartGuideV_center.Visibility = Visibility.Collapsed; }
        }
        else { m_SmartGuideV.Visibility = CheckSmartGuideV_center.Visibility = Visibility.Collapsed; }

        // Runs after every order control above has been given its range and value.
        UpdateOrderSettings();

        // Lets pending UI work run before the date controls reload their dates.
        DoEvents(true);

        // Only the date controls that are shown are reloaded for the current year and month.
        if (m_DateControl.m_bShow) { m_DateControl.SetDates(m_nYear, m_nMonth, false); }
        if (m_DateControl02.m_bShow) { m_DateControl02.SetDates(m_nYear, m_nMonth, false); }
        UpdateActivation(true);

      }
      catch (Exception ex) { AddError("UpdateControlsAfterXML ", ex.Message); }
      // Reached whether or not an exception was caught, so the running flag never stays set after
      // this method returns.
      m_bUpdateControlsRunning = false;
    }
  }
}
