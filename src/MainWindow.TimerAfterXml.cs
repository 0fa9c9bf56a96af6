/*
 * Finishes setting up the main window after a project has been loaded from XML, and keeps the
 * date-matrix control and its settings panel in step. The timer handler runs once per start. It
 * redraws the reflections of visible image and text controls, recentres the date control
 * horizontally when that option is on, resumes a pending page upload, marks the project as loaded
 * and restores the cursor. SetDateControl copies the state of m_DateControl into the panel's
 * widgets, and a few widget values and canvas sizes back into the control. It sets
 * m_bUpdateControlsRunning while it writes and finishes by calling SetDates.
 * SetDateControl01AfterNoSplit moves per-day texts and day kinds from the second date control into
 * the first, shifted by 15 days.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Tick handler for m_TimerAfterXML. It stops the timer on entry, so each Start gives
        /// exactly one pass of the post-load work below.
        /// </summary>
        private void m_TimerAfterXML_Tick(Object sender, EventArgs e)
        {
            // Stopping first means a later Start is needed to run this again; without it the
            // reflection redraw and the upload would repeat on every interval.
            m_TimerAfterXML.Stop();
            // The wait cursor set here is only cleared at the end when neither an upload nor an
            // apply-settings pass is running, so it stays for the whole upload.
            if (m_DateControl.m_bUploadRunning)
            {
                //Wenn der Upload läuft, dann muss der Mauszeiger für den Hauptdesigner dauerhaft als Stundenglas angezeigt werden.

                this.Cursor = Cursors.Wait;
            }
            // Haben im Canvas im Code erstellte MyImageControls ein Reflection Kind. Diese müssen nun auch bearbeitet werden.
            foreach (MyImageControl u in ArrayImages)
            {
                // Only visible image controls redraw their reflection; collapsed or hidden ones
                // keep whatever reflection they had.
                if (u.Visibility.Equals(Visibility.Visible))
                {
                    u.DrawReflection();
                }
            }

            // The same rule applies to text controls: a reflection is redrawn only for visible
            // ones.
            foreach (MyTextControl u in ArrayTexts)
            {
                if (u.Visibility.Equals(Visibility.Visible))
                {
                    u.DrawReflection();
                }
            }

            // ActualWidth is 0 until the control has been laid out, so centring is skipped rather
            // than computed from a zero width.
            if (m_DateControl.m_bCenterX && m_DateControl.ActualWidth > 0)
            {
                // The flag is raised while the X spinner is written, and the control is then
                // positioned from that spinner value.
                m_bUpdateControlsRunning = true;
                // Left offset that centres the control. For a canvas 1000 wide and a control 400
                // wide this gives (1000 - 400) / 2 = 300.
                Double dPosX = (this.CanvasPage.Width - m_DateControl.ActualWidth) / 2;
                // The offset is stored as a percentage of the canvas width, so the example gives
                // 300 / 1000 * 100 = 30.
                UpDownDaysPosX.Value = dPosX / this.CanvasPage.Width * 100;
                // The control is positioned from the spinner's value rather than from dPosX, so
                // the control and the spinner agree on the same percentage.
                m_DateControl.SetPosX(Convert.ToDouble(UpDownDaysPosX.Value));
                m_bUpdateControlsRunning = false;
            }
            // A pending page upload resumes here once the project is loaded, unless a cancel has
            // been requested.
            if (m_bUploadingFile && !m_bCancelUpload)
            {
                UploadPage();
            }
            // From here on the project counts as loaded, whether or not an upload was started.
            m_bProjectLoaded = true;
            // Non-short-circuit & evaluates both flags, which gives the same result as && here.
            // Setting Cursor to null drops the window's own cursor instead of forcing an arrow.
            if (!m_DateControl.m_bUploadRunning & !m_bApplySettingsRunning)
            {
                this.Cursor = null;
            }
        } ///////////// End of m_TimerAfterXML_Tick

        /// <summary>
        /// Pushes the date control's settings into the date panel and hides parts of it depending
        /// on product type, layout and m_bShow. bAnimationTextsBelowDays is passed through
        /// unchanged to SetDates at the end. It does nothing when m_DateControl is null.
        /// </summary>
        private void SetDateControl(Boolean bAnimationTextsBelowDays = false)
        {
            try
            {
                if (m_DateControl != null)
                {
                    // The date expander is shown only when the product type is none of 2, 10, 11
                    // or 20 and m_nMonth is not 0. Either exclusion hides it.
                    ExpanderDays.Visibility = !m_nProductType.Equals(2) && !m_nProductType.Equals(10) && !m_nProductType.Equals(11) && !m_nProductType.Equals(20) && !m_nMonth.Equals(0) ? Visibility.Visible : Visibility.Collapsed;
                    // Hiding the expander also clears m_bShow. For product type 0 with month 0,
                    // m_bShow becomes false, and the next block still runs and collapses every
                    // expander that depends on it.
                    if (!ExpanderDays.Visibility.Equals(Visibility.Visible))
                    {
                        m_DateControl.m_bShow = false;
                        m_DateControl.Visibility = Visibility.Collapsed;
                        // The data-matrix checkbox is cleared only for the four product types, not
                        // when the expander is hidden because of month 0.
                        if (m_nProductType.Equals(2) || m_nProductType.Equals(10) || m_nProductType.Equals(11) || m_nProductType.Equals(20))
                        {
                            CheckApply_DataMatrix.IsChecked = false; // Bei einem Change1/2/Event1/2-LL muss die Checkbox Apply_Data_Matrix deaktiviert werden
                        }
                    }
                    // Same product-type test as for the expander, but without the month, so a
                    // month-0 project still gets its widgets filled in.
                    if (!m_nProductType.Equals(2) && !m_nProductType.Equals(10) && !m_nProductType.Equals(11) && !m_nProductType.Equals(20))
                    {
                        m_DateControl.Visibility = m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
                        // Stays true until just before the end of this block. If an exception is
                        // thrown in between, the catch does not reset it.
                        m_bUpdateControlsRunning = true;
                        m_DateControl.m_nProductType = m_nProductType;
                        m_DateControl.SetPosX(Convert.ToDouble(UpDownDaysPosX.Value));
                        CheckDaysCenterX.IsChecked = m_DateControl.m_bCenterX;
                        // With horizontal centring on, the X spinner is disabled, because the
                        // timer handler recomputes that value from the control's width.
                        UpDownDaysPosX.IsEnabled = !CheckDaysCenterX.IsChecked.Value;
                        m_DateControl.SetPosY(Convert.ToDouble(UpDownDaysPosY.Value));
                        CheckShowDays.IsChecked = m_DateControl.m_bShow;
                        CheckShowDays.Content = m_DateControl.m_bSplit ? "Datenfelder anzeigen" : "Datenfeld anzeigen";
                        ExpanderDaysPosition.Header = m_DateControl.m_bSplit ? "Position des ersten Datenfeldes" : "Position";
                        ExpanderDays.Header = m_DateControl.m_bSplit ? "Datenfelder" : "Datenfeld";
                        m_DateControl.SetProjectionZ(Convert.ToDouble(UpDownDaysRotationZ.Value));
                        m_DateControl.SetSkewX(Convert.ToDouble(UpDownDaysSkewX.Value));
                        m_DateControl.SetSkewY(Convert.ToDouble(UpDownDaysSkewY.Value));
                        ColorPickerDayNames.Background = new SolidColorBrush(m_DateControl.m_colorDayNames);
                        NumericSizeDayNames.Value = Convert.ToInt32(m_DateControl.m_dFontSizeDayNamesRel);
                        // The absolute font size scales with the canvas height: height / 2000 *
                        // relative size. For a height of 1000 and a relative size of 40 this gives
                        // 20. Week numbers and working days use the same rule.
                        m_DateControl.m_dFontSizeDayNames = CanvasPage.Height / 2000 * m_DateControl.m_dFontSizeDayNamesRel;
                        ButtonBoldDayNames.IsChecked = m_DateControl.m_bBoldDayNames;
                        PanelSettingsDayNames.Visibility = m_DateControl.m_bShowDayNames ? Visibility.Visible : Visibility.Collapsed;

                        // "Day names coloured like numbers" is offered only when day names are
                        // shown and the layout is 1 or 2.
                        CheckDayNamesColor_LikeNumbers.Visibility = (m_DateControl.m_bShowDayNames && (m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2))) ? Visibility.Visible : Visibility.Collapsed;
                        CheckDayNamesColor_LikeNumbers.IsChecked = m_DateControl.m_bDayNamesColor_LikeNumbers;
                        // The single day-name colour picker is hidden when either the like-numbers
                        // option or the per-weekday colours are active.
                        ColorPickerDayNames.Visibility = (m_DateControl.m_bDayNamesColor_LikeNumbers || m_DateControl.m_bDayNames_SeparateColors) ? Visibility.Collapsed : Visibility.Visible;
                        CheckDayNamesSeparateColors.IsChecked = m_DateControl.m_bDayNames_SeparateColors;
                        GridDayNamesSeparateColors.Visibility = m_DateControl.m_bDayNames_SeparateColors ? Visibility.Visible : Visibility.Collapsed;
                        ColorPickerDayNames_MO.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_MO);
                        ColorPickerDayNames_DI.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_DI);
                        ColorPickerDayNames_MI.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_MI);
                        ColorPickerDayNames_DO.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_DO);
                        ColorPickerDayNames_FR.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_FR);
                        ColorPickerDayNames_SA.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_SA);
                        ColorPickerDayNames_SO.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_SO);
                        ColorPickerWorkingDays.Background = new SolidColorBrush(m_DateControl.m_colorWorkingDays);
                        NumericSizeWorkingDays.Value = Convert.ToInt32(m_DateControl.m_dFontSizeWorkingDaysRel);
                        m_DateControl.m_dFontSizeWorkingDays = CanvasPage.Height / 2000 * m_DateControl.m_dFontSizeWorkingDaysRel;
                        ButtonBoldWorkingDays.IsChecked = m_DateControl.m_bBoldWorkingDays;
                        ColorPickerFreeDays.Background = new SolidColorBrush(m_DateControl.m_colorFreeDays);
                        ColorPickerSchoolHolidays.Background = new SolidColorBrush(m_DateControl.m_colorSchoolHolidays);
                        ColorPickerSpecialDays.Background = new SolidColorBrush(m_DateControl.m_colorSpecialDays);
                        // For product type 1, public holidays and both weekend-as-free-day options
                        // are cleared in the control itself, not only in the checkboxes.
                        if (1 == m_nProductType)
                        {
                            m_DateControl.m_bPublicHolidays = false;
                            CheckPublicHolidays.IsChecked = false;
                            m_DateControl.m_bSaturdaysAsFreedays = false;
                            m_DateControl.m_bSundaysAsFreedays = false;
                        }
                        CheckSaturdaysAsFreedays.IsChecked = m_DateControl.m_bSaturdaysAsFreedays;
                        CheckSundaysAsFreedays.IsChecked = m_DateControl.m_bSundaysAsFreedays;
                        // The checkbox shows week numbers only for layouts 0 to 2.
                        // m_bShowWeekNumbers itself is left as it is for other layouts.
                        CheckShowWeekNumbers.IsChecked = m_DateControl.m_bShowWeekNumbers && (m_DateControl.m_nLayout.Equals(0) || m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2));
                        ColorPickerWeekNumbers.Background = new SolidColorBrush(m_DateControl.m_colorWeekNumbers);
                        NumericSizeWeekNumbers.Value = Convert.ToInt32(m_DateControl.m_dFontSizeWeekNumbersRel);
                        m_DateControl.m_dFontSizeWeekNumbers = CanvasPage.Height / 2000 * m_DateControl.m_dFontSizeWeekNumbersRel;
                        ButtonBoldWeekNumbers.IsChecked = m_DateControl.m_bBoldWeekNumbers;
                        // A position string other than "left" or "right" leaves both radios
                        // unchecked. A null string throws and ends the method through the catch.
                        RadioWeekNumbersPosition_Left.IsChecked = m_DateControl.m_strWeekNumbersPosition.Equals("left");
                        RadioWeekNumbersPosition_Right.IsChecked = m_DateControl.m_strWeekNumbersPosition.Equals("right");
                        m_DateControl.m_dParentWidth = CanvasPage.Width;
                        m_DateControl.m_dParentHeight = CanvasPage.Height;
                        // Column width is canvas width * spinner value / 400. For a width of 2000
                        // and a value of 10 this is 50. Row height uses the canvas height in the
                        // same way.
                        m_DateControl.m_dColumnWidth = CanvasPage.Width * Convert.ToDouble(UpDownDaysColumns.Value) / 400;
                        m_DateControl.m_dRowHeight = CanvasPage.Height * Convert.ToDouble(UpDownDaysRows.Value) / 400;
                        m_DateControl.m_dColumn2WidthZusatz = Convert.ToDouble(UpDownDaysColumn1Width.Value);
                        m_DateControl.m_nNumberOfAdditionalColumns = Convert.ToInt32(UpDownDays_NumberOfZusatzspalten.Value);
                        CheckShowDayNames.IsChecked = m_DateControl.m_bShowDayNames;
                        // Only layout 0 supports a separate row height for the day-name row. Other
                        // layouts hide that option and clear its checkbox.
                        if (m_DateControl.m_nLayout.Equals(0))
                        {
                            CheckDayNamesRowHeight.Visibility = Visibility.Visible;
                            CheckDayNamesRowHeight.IsChecked = m_DateControl.m_bDayNames_SeparateRowHeight;
                            if (!m_DateControl.m_bDayNames_SeparateRowHeight)
                            {
                                // Without a separate height, the day-name spinner mirrors the
                                // days' row spinner, so the derived day-name height equals the day
                                // row height.
                                UpDownDayNamesRowHeight.Value = UpDownDaysRows.Value; // Der Wert der Zeilenhöhe für die Wochentage wird auf die Zeilenhöhe der Tage gesetzt
                            }
                            m_DateControl.m_dDayNames_SeparateRowHeight = CanvasPage.Height * Convert.ToDouble(UpDownDayNamesRowHeight.Value) / 400;
                        }
                        else
                        {
                            CheckDayNamesRowHeight.Visibility = Visibility.Collapsed;
                            CheckDayNamesRowHeight.IsChecked = false;
                        }
                        // This reads the checkbox state just set in either branch, so the spinner
                        // is hidden for every layout except 0 with the option on.
                        UpDownDayNamesRowHeight.Visibility = CheckDayNamesRowHeight.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                        CheckTextBelowDays.IsChecked = m_DateControl.m_bTextBelowDays;
                        PanelTextBelowDays_Settings.Visibility = m_DateControl.m_bTextBelowDays ? Visibility.Visible : Visibility.Collapsed;
                        CheckmatrixSplitt.IsChecked = m_DateControl.m_bSplit;
                        if (m_nProductType.Equals(3) || m_nProductType.Equals(4)) // Automate und Autopoint
                        {
                            CheckmatrixSplitt.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            // For other product types the "split matrix" checkbox appears only for
                            // layouts 1 and 2 while the matrix is shown.
                            CheckmatrixSplitt.Visibility = ((m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl.m_bShow) ? Visibility.Visible : Visibility.Collapsed; // Mit der Checkbox "Beide Monate in einer Matrix" überlassen wir es dem Anwender, 
                                                                                                                                                                                                       // ob die Monate aufgeteilt oder zusammengefügt werden.
                        }
                        CheckSeparateColor4ThisDay.Visibility = m_nProductType.Equals(4) ? Visibility.Collapsed : Visibility.Visible; // Automate Basis kann alle Tage einzeln einfärben
                        // The position panel for the second field appears only when the matrix is
                        // split and shown.
                        ExpanderDays02Position.Visibility = (m_DateControl.m_bSplit && m_DateControl.m_bShow) ? Visibility.Visible : Visibility.Collapsed;
                        RadioTextBelowDays.Value = m_DateControl.m_dFontSizeTextBelowDaysRel;
                        UpDownTextBelowDays_Scale.Value = m_DateControl.m_dTextBelowDays_Scale;
                        ColorPickerTextBelowDaysColor_Separate.Background = new SolidColorBrush(m_DateControl.m_colorTextBelowDays_FontColorSeparate);
                        // Extra text columns exist only for layout 2 with text below the days.
                        // Layout 2 hides the scale controls.
                        GridZusatztexteColumns.Visibility = 2 == m_DateControl.m_nLayout && m_DateControl.m_bTextBelowDays ? Visibility.Visible : Visibility.Collapsed;
                        this.TextBelowDays_Scale.Visibility = this.UpDownTextBelowDays_Scale.Visibility = m_DateControl.m_nLayout.Equals(2) ? Visibility.Collapsed : Visibility.Visible;
                        this.ColorPickerTextBelowDaysColor_Separate.Visibility = m_DateControl.m_bTextBelowDays_FontColorSeparate ? Visibility.Visible : Visibility.Collapsed;
                        RadioTextBelowDaysColor_AsDays.IsChecked = !m_DateControl.m_bTextBelowDays_FontColorSeparate;
                        RadioTextBelowDaysColor_Separate.IsChecked = m_DateControl.m_bTextBelowDays_FontColorSeparate;
                        // The free-day colour matters only if some day kind is free. The weekend
                        // checkboxes were just set, while the public-holiday checkbox keeps its
                        // current UI state unless product type 1 cleared it.
                        ColorPickerFreeDays.Visibility = (CheckSaturdaysAsFreedays.IsChecked.Value || CheckSundaysAsFreedays.IsChecked.Value || CheckPublicHolidays.IsChecked.Value) ? Visibility.Visible : Visibility.Collapsed;
                        GridMatrixBorder.Visibility = CheckMatrixBorder.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                        // Border thickness and background are taken from the panel's checkboxes,
                        // not from fields of the control. An unchecked border is applied as
                        // thickness 0.
                        if (!CheckMatrixBorder.IsChecked.Value)
                        {
                            m_DateControl.SetBorderThickness(0);
                        }
                        else
                        {
                            m_DateControl.SetBorderThickness(Convert.ToDouble(UpDownMatrixBorderThickness.Value));
                        }
                        m_DateControl.SetBorderRadius(Convert.ToDouble(UpDownMatrixBorderRadius.Value));
                        ColorPickerMatrixBorder.Background = new SolidColorBrush(m_DateControl.m_colorBorder);
                        GridMatrixBackground.Visibility = CheckMatrixBackground.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                        // An unchecked background is drawn transparent while m_colorBackground is
                        // kept, so checking it again restores the stored colour.
                        if (!CheckMatrixBackground.IsChecked.Value)
                        {
                            m_DateControl.SetBackgroundColor(Colors.Transparent);
                        }
                        else
                        {
                            m_DateControl.SetBackgroundColor(m_DateControl.m_colorBackground);
                        }
                        ColorPickerMatrixBackground.Background = new SolidColorBrush(m_DateControl.m_colorBackground);

                        CheckMatrixLinesH.IsChecked = m_DateControl.m_bShowLinesH;
                        GridMatrixLinesH.Visibility = m_DateControl.m_bShowLinesH ? Visibility.Visible : Visibility.Collapsed;
                        UpDownMatrixLinesHThickness.Value = Convert.ToDouble(m_DateControl.m_dLinesHThickness);
                        RadioMatrixLinesHBackgroundSolid.IsChecked = m_DateControl.m_bLinesH_Color_Solid;
                        RadioMatrixLinesHBackgroundLinearGradient.IsChecked = m_DateControl.m_bLinesH_Color_Linear;
                        // The second line colour is offered only for the linear-gradient style.
                        // The vertical lines below follow the same rule.
                        ColorPickerMatrixLinesH2.Visibility = RadioMatrixLinesHBackgroundLinearGradient.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                        ColorPickerMatrixLinesH.Background = new SolidColorBrush(m_DateControl.m_colorLinesH);
                        ColorPickerMatrixLinesH2.Background = new SolidColorBrush(m_DateControl.m_colorLinesH2);

                        CheckMatrixLinesV.IsChecked = m_DateControl.m_bShowLinesV;
                        GridMatrixLinesV.Visibility = m_DateControl.m_bShowLinesV ? Visibility.Visible : Visibility.Collapsed;
                        UpDownMatrixLinesVThickness.Value = Convert.ToDouble(m_DateControl.m_dLinesVThickness);
                        RadioMatrixLinesVBackgroundSolid.IsChecked = m_DateControl.m_bLinesV_Color_Solid;
                        RadioMatrixLinesVBackgroundLinearGradient.IsChecked = m_DateControl.m_bLinesV_Color_Linear;
                        ColorPickerMatrixLinesV2.Visibility = RadioMatrixLinesVBackgroundLinearGradient.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                        ColorPickerMatrixLinesV.Background = new SolidColorBrush(m_DateControl.m_colorLinesV);
                        ColorPickerMatrixLinesV2.Background = new SolidColorBrush(m_DateControl.m_colorLinesV2);

                        // Corner rounding is offered only when there is a border or a background
                        // to round.
                        PanelMatrixRundung.Visibility = (CheckMatrixBorder.IsChecked.Value || CheckMatrixBackground.IsChecked.Value) ? Visibility.Visible : Visibility.Collapsed;
                        TextBox_MO.Text = m_DateControl.m_DayNames.Mo;
                        TextBox_DI.Text = m_DateControl.m_DayNames.Di;
                        TextBox_MI.Text = m_DateControl.m_DayNames.Mi;
                        TextBox_DO.Text = m_DateControl.m_DayNames.Do;
                        TextBox_FR.Text = m_DateControl.m_DayNames.Fr;
                        TextBox_SA.Text = m_DateControl.m_DayNames.Sa;
                        TextBox_SO.Text = m_DateControl.m_DayNames.So;
                        // Expanders that depend on the matrix being shown collapse whenever
                        // m_bShow is false, in addition to their product-type rules.
                        ExpanderDayNames.Visibility = m_nProductType == 1 || !(m_DateControl.m_bShow) ? Visibility.Collapsed : Visibility.Visible; // Bei Häusermarkierungen kann man die Wochentage nicht einblenden, da dort keine Datumsfelder sind.
                        // Week numbers are offered only for product types 0 and 3, in layouts 0 to
                        // 2, with the matrix shown.
                        ExpanderWeekNumbers.Visibility = (m_nProductType == 0 || m_nProductType == 3) && ((m_DateControl.m_nLayout.Equals(0) || m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl.m_bShow) ? Visibility.Visible : Visibility.Collapsed; // Wochennummern gibt es auch nur für die monatlichen Matrizen.
                        ExpanderZusatztexte.Visibility = m_nProductType == 2 || !(m_DateControl.m_bShow) ? Visibility.Collapsed : Visibility.Visible; // Bei den Lernlandschaften Wochenplaner und Lernfortschritte gibt es keine Datumsfelder.
                        ExpanderFreeDays.Visibility = m_nProductType == 1 || !(m_DateControl.m_bShow) ? Visibility.Collapsed : Visibility.Visible; // Bei Häusermarkierungen kann man die Wochentage nicht einblenden, da dort keine Datumsfelder sind.
                        ExpanderDaysPosition.Visibility = ExpanderDaysSize.Visibility = ExpanderWeekDays.Visibility = ExpanderDaysLayout.Visibility = ExpanderDaysBackground.Visibility = m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
                        ExpanderSpecialDays.Visibility = m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
                        ExpanderSchoolHolidays.Visibility = m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
                        ExpanderDaysSkew.Visibility = m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
                        // The active-day panel is only collapsed here, never made visible, so
                        // showing it is left to other code.
                        if (!m_DateControl.m_bShow)
                        {
                            PanelActiveDay.Visibility = Visibility.Collapsed;
                        }
                        // SetDates runs last, after sizes, fonts, colours and flags have been
                        // written, so the dates are laid out with the final settings.
                        m_DateControl.SetDates(m_nYear, m_nMonth, bAnimationTextsBelowDays);
                        m_bUpdateControlsRunning = false;
                    } //////////// Ende if nicht Change2
                }
            }
            catch (Exception err)
            {
                // Any exception is logged under this method's name, and the remaining assignments
                // are skipped.
                AddError("SetDateControl", err.Message);
            }
        } //////////// Ende Funktion

        /// <summary>
        /// Copies day data from m_DateControl02 into m_DateControl: for each of its days 0 to 15,
        /// ten below-day texts and the day kind, written to days 15 to 30 of the first control. It
        /// returns early only when the first control is null.
        /// </summary>
        private void SetDateControl01AfterNoSplit()
        {
            if (m_DateControl == null)
            {
                return;
            }
            // The inclusive bound gives 16 source days. Source day 0 lands on day 15 and source
            // day 15 on day 30.
            for (Int32 nDay = 0; nDay <= 15; nDay++)
            {
                // Ten text slots per day, indices 0 to 9, copied one by one.
                for (Int32 nTxt = 0; nTxt < 10; nTxt++)
                {
                    String strText = m_DateControl02.GetTextBelowDay(nDay, nTxt);
                    m_DateControl.SetTextBelowDay(nDay + 15, nTxt, strText);
                }
                // The day kind is copied once per day, after that day's ten texts.
                m_DateControl.SetDayKindOfDay(nDay + 15, m_DateControl02.GetDayKindCustomer(nDay));
            }
        }
    }
}
