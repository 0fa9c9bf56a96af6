/*
 * Finishes a project load and keeps the date-grid settings panel in step with m_DateControl. The
 * timer tick does the following in order: it draws reflections for visible images and texts,
 * centres the grid horizontally if asked, resumes a pending upload, marks the project as loaded
 * and restores the cursor. SetDateControl copies the grid's fields into the panel's checkboxes,
 * colour pickers and up-downs. It also works out pixel sizes from the page size and the panel's
 * relative values, decides which expanders are shown, and ends by building the grid's dates.
 * SetDateControl01AfterNoSplit copies per-day texts and day kinds from the second grid into the
 * first. The tick and SetDateControl both raise the shared m_bUpdateControlsRunning flag while
 * they write control values.
 */
using System;
using System.Windows.Media;

namespace Designer {
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : System.Windows.Window {
        /// <summary>
        /// Handles the tick of m_TimerAfterXML. The timer is stopped before anything else, so each
        /// Start of the timer produces one pass through this method, however long the pass takes.
        /// </summary>
        private void m_TimerAfterXML_Tick(object sender, System.EventArgs e) {
            m_TimerAfterXML.Stop();
            // A running upload on the grid gets the wait cursor. The end of the method removes the
            // cursor only when neither that upload nor an apply-settings pass is still running.
            if (m_DateControl.m_bUploadRunning) {
                this.Cursor = System.Windows.Input.Cursors.Wait;
            }

            System.Windows.Visibility v;
            // Reflections are drawn only for controls whose Visibility is exactly Visible. Hidden
            // and Collapsed images and texts are left untouched, and the text loop below uses the
            // same rule.
            foreach (MyImageControl ctrl in ArrayImages) {
                v = ctrl.Visibility;
                if (v.Equals(System.Windows.Visibility.Visible)) {
                    ctrl.DrawReflection();
                }
            }

            foreach (MyTextControl ctrl in ArrayTexts) {
                v = ctrl.Visibility;
                if (v.Equals(System.Windows.Visibility.Visible)) {
                    ctrl.DrawReflection();
                }
            }

            // ActualWidth stays 0 until WPF has measured and arranged the grid, so the centring is
            // skipped when the tick comes before layout. Example: a page 1000 wide and a grid 400
            // wide give posX = (1000 − 400) / 2 = 300. That is written to UpDownDaysPosX as 300 /
            // 1000 × 100 = 30.
            if (m_DateControl.m_bCenterX && m_DateControl.ActualWidth > 0) {
                // The shared flag is also raised by SetDateControl and GetVorgabenFromXML. It is
                // held true here only while the position up-down is written and applied.
                m_bUpdateControlsRunning = true;

                double posX = (CanvasPage.Width - m_DateControl.ActualWidth) / 2;
                UpDownDaysPosX.Value = (posX / CanvasPage.Width) * 100;
                // The grid is positioned from the percentage just written to the up-down, not from
                // the pixel value posX, so the up-down and the grid show the same position.
                m_DateControl.SetPosX(Convert.ToDouble(UpDownDaysPosX.Value));

                m_bUpdateControlsRunning = false;
            }

            // An upload that was requested before the load continues here unless it has been
            // cancelled meanwhile. UploadPage runs before m_bProjectLoaded is set.
            if (m_bUploadingFile && !m_bCancelUpload) {
                UploadPage();
            }

            // Set on every tick, whether or not centring or an upload took place.
            m_bProjectLoaded = true;

            // Setting Cursor to null returns the window to its default cursor. While either flag
            // is still true, the current cursor, possibly the wait cursor, stays in place.
            if (!m_DateControl.m_bUploadRunning && !m_bApplySettingsRunning) {
                this.Cursor = null;
            }
        }

        /// <summary>
        /// Pushes m_DateControl's fields into the panel controls and computes the grid's pixel
        /// sizes from CanvasPage and the panel's up-downs. bAnimationTextsBelowDays is only handed
        /// on to m_DateControl.SetDates at the end. Nothing happens when m_DateControl is null. Any
        /// exception is logged through AddError and not rethrown, so a caller carries on with its
        /// own next steps.
        /// </summary>
        private void SetDateControl(bool bAnimationTextsBelowDays = false)
        {
            try {
                if (m_DateControl != null) {
                    // visi is true for product types 2, 10, 11 and 20, or when m_nMonth is 0. The
                    // conditional operator binds more weakly than ||, so the whole chain is its
                    // condition. When visi is true, the days expander is collapsed.
                    bool visi = m_nProductType.Equals((byte)2) || m_nProductType.Equals((byte)10) || m_nProductType.Equals((byte)11) || m_nProductType.Equals((byte)20) || m_nMonth.Equals(0) ? true : false;

                    ExpanderDays.Visibility = visi ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

                    // Turning m_bShow off here means the expander visibilities below also treat
                    // the grid as hidden. For month 0 with any other product type, the method
                    // continues past this block with the grid hidden.
                    if (visi) {
                        m_DateControl.m_bShow = false;
                        m_DateControl.Visibility = System.Windows.Visibility.Collapsed;

                        // Only the four product types also clear CheckApply_DataMatrix. Month 0 on
                        // its own leaves that checkbox unchanged.
                        if (m_nProductType.Equals((byte)2) || m_nProductType.Equals((byte)10) || m_nProductType.Equals((byte)11) || m_nProductType.Equals((byte)20))
                            CheckApply_DataMatrix.IsChecked = false;
                    }

                    // These four product types stop here, before m_bUpdateControlsRunning is
                    // raised, so none of the panel controls below are updated for them. For every
                    // other type, the grid's visibility follows m_bShow.
                    if (m_nProductType.Equals((byte)2) || m_nProductType.Equals((byte)10) || m_nProductType.Equals((byte)11) || m_nProductType.Equals((byte)20))
                        return;
                    else
                        m_DateControl.Visibility = m_DateControl.m_bShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    // Raised while the panel is written. It is lowered only at the end of the try
                    // body, after SetDates.
                    m_bUpdateControlsRunning = true;

                    // Datum

                    m_DateControl.m_nProductType = m_nProductType;

                    // Position, rotation and skew flow from the up-downs into the grid, which is
                    // the reverse of most settings below. GetVorgabenFromXML fills these up-downs
                    // from the file before it calls this method.
                    m_DateControl.SetPosX(Convert.ToDouble(UpDownDaysPosX.Value));

                    CheckDaysCenterX.IsChecked = m_DateControl.m_bCenterX;
                    // The manual X position can only be edited while centring is off. IsChecked
                    // was assigned a bool just before, so the cast has a value to unwrap.
                    UpDownDaysPosX.IsEnabled = !(bool)CheckDaysCenterX.IsChecked;

                    m_DateControl.SetPosY(Convert.ToDouble(UpDownDaysPosY.Value));

                    CheckShowDays.IsChecked = m_DateControl.m_bShow;
                    // The checkbox label and the two expander headers each use one text when the
                    // grid is split and another when it is not.
                    CheckShowDays.Content = m_DateControl.m_bSplit ? "Datenfelder anzeigen" : "Datenfeld anzeigen";
                    ExpanderDaysPosition.Header = m_DateControl.m_bSplit ? "Position des ersten Datenfeldes" : "Position";
                    ExpanderDays.Header= m_DateControl.m_bSplit ? "Datenfelder" : "Datenfeld";

                    m_DateControl.SetProjectionZ(Convert.ToDouble(UpDownDaysRotationZ.Value));

                    m_DateControl.SetSkewX(Convert.ToDouble(UpDownDaysSkewX.Value));
                    m_DateControl.SetSkewY(Convert.ToDouble(UpDownDaysSkewY.Value));

                    ColorPickerDayNames.Background = new SolidColorBrush(m_DateControl.m_colorDayNames);
                    // Convert.ToInt32 rounds halves to the even neighbour, so a relative size of
                    // 22.5 shows as 22 in the up-down while the field keeps 22.5.
                    NumericSizeDayNames.Value = Convert.ToInt32(m_DateControl.m_dFontSizeDayNamesRel);
                    // The absolute size is page height over 2000 times the relative size. A page
                    // 1600 high and a relative size of 25 give 0.8 × 25 = 20. Working days and
                    // week numbers below use the same rule.
                    m_DateControl.m_dFontSizeDayNames = (CanvasPage.Height / 2000) * m_DateControl.m_dFontSizeDayNamesRel;
                    ButtonBoldDayNames.IsChecked = m_DateControl.m_bBoldDayNames;

                    PanelSettingsDayNames.Visibility = m_DateControl.m_bShowDayNames ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    // The like-numbers option is offered only when day names are shown and the
                    // layout is 1 or 2.
                    CheckDayNamesColor_LikeNumbers.Visibility = m_DateControl.m_bShowDayNames && (m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    CheckDayNamesColor_LikeNumbers.IsChecked = m_DateControl.m_bDayNamesColor_LikeNumbers;
                    // The single day-name colour picker is hidden when either alternative colour
                    // rule is on. When separate colours are on, the per-day pickers in
                    // GridDayNamesSeparateColors are shown instead.
                    ColorPickerDayNames.Visibility = m_DateControl.m_bDayNamesColor_LikeNumbers || m_DateControl.m_bDayNames_SeparateColors ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    CheckDayNamesSeparateColors.IsChecked = m_DateControl.m_bDayNames_SeparateColors;
                    GridDayNamesSeparateColors.Visibility = m_DateControl.m_bDayNames_SeparateColors ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    // All seven per-day brushes are rebuilt from the fields even while separate
                    // colours are off, so they already show the current colours when the option is
                    // turned on.
                    ColorPickerDayNames_MO.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_MO);
                    ColorPickerDayNames_DI.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_DI);
                    ColorPickerDayNames_MI.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_MI);
                    ColorPickerDayNames_DO.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_DO);
                    ColorPickerDayNames_FR.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_FR);
                    ColorPickerDayNames_SA.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_SA);
                    ColorPickerDayNames_SO.Background = new SolidColorBrush(m_DateControl.m_colorDayNames_SO);

                    ColorPickerWorkingDays.Background = new SolidColorBrush(m_DateControl.m_colorWorkingDays);
                    NumericSizeWorkingDays.Value = Convert.ToInt32(m_DateControl.m_dFontSizeWorkingDaysRel);
                    m_DateControl.m_dFontSizeWorkingDays = (CanvasPage.Height / 2000) * m_DateControl.m_dFontSizeWorkingDaysRel;
                    ButtonBoldWorkingDays.IsChecked = m_DateControl.m_bBoldWorkingDays;

                    ColorPickerFreeDays.Background = new SolidColorBrush(m_DateControl.m_colorFreeDays);
                    ColorPickerSchoolHolidays.Background = new SolidColorBrush(m_DateControl.m_colorSchoolHolidays);
                    ColorPickerSpecialDays.Background = new SolidColorBrush(m_DateControl.m_colorSpecialDays);
                    // For product type 1, public holidays and Saturdays and Sundays as free days
                    // are forced off in both the fields and the checkbox. This overrides whatever
                    // the file held, and it runs before the two checkboxes below read those
                    // fields.
                    if (1 == m_nProductType) {
                        m_DateControl.m_bPublicHolidays = false;
                        CheckPublicHolidays.IsChecked = false;
                        m_DateControl.m_bSaturdaysAsFreedays = false;
                        m_DateControl.m_bSundaysAsFreedays = false;
                    }
                    CheckSaturdaysAsFreedays.IsChecked = m_DateControl.m_bSaturdaysAsFreedays;
                    CheckSundaysAsFreedays.IsChecked = m_DateControl.m_bSundaysAsFreedays;

                    // The week-number checkbox is ticked only for layouts 0, 1 and 2. For other
                    // layouts it shows unticked, while m_bShowWeekNumbers itself keeps its value.
                    CheckShowWeekNumbers.IsChecked = m_DateControl.m_bShowWeekNumbers && (m_DateControl.m_nLayout.Equals(0) || m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) ? true : false;
                    ColorPickerWeekNumbers.Background = new SolidColorBrush(m_DateControl.m_colorWeekNumbers);
                    NumericSizeWeekNumbers.Value = Convert.ToInt32(m_DateControl.m_dFontSizeWeekNumbersRel);
                    m_DateControl.m_dFontSizeWeekNumbers = (CanvasPage.Height / 2000) * m_DateControl.m_dFontSizeWeekNumbersRel;
                    ButtonBoldWeekNumbers.IsChecked = m_DateControl.m_bBoldWeekNumbers;
                    // The comparisons are ordinal and case-sensitive. Any stored position other
                    // than exactly left or right leaves both radios unticked.
                    RadioWeekNumbersPosition_Left.IsChecked = m_DateControl.m_strWeekNumbersPosition.Equals("left") ? true : false;
                    RadioWeekNumbersPosition_Right.IsChecked = m_DateControl.m_strWeekNumbersPosition.Equals("right") ? true : false;

                    // The grid receives the page size, and cell sizes as pixels. Column width and
                    // row height are the page size times the up-down value over 400. Example: a
                    // page 800 wide and a column value of 10 give 800 × 10 / 400 = 20.
                    m_DateControl.m_dParentWidth = CanvasPage.Width;
                    m_DateControl.m_dParentHeight = CanvasPage.Height;
                    m_DateControl.m_dColumnWidth = CanvasPage.Width * Convert.ToDouble(UpDownDaysColumns.Value) / 400;
                    m_DateControl.m_dRowHeight = CanvasPage.Height * Convert.ToDouble(UpDownDaysRows.Value) / 400;

                    // These two values are passed through as they are, with no scaling by page
                    // size.
                    m_DateControl.m_dColumn2WidthZusatz = Convert.ToDouble(UpDownDaysColumn1Width.Value);
                    m_DateControl.m_nNumberOfAdditionalColumns = Convert.ToInt32(UpDownDays_NumberOfZusatzspalten.Value);

                    CheckShowDayNames.IsChecked = m_DateControl.m_bShowDayNames;
                    // A separate row height for day names applies only to layout 0. Without the
                    // separate option, the up-down is first set to the ordinary row value, so the
                    // computed height equals the ordinary row height. Example: a page 1200 high
                    // and a value of 8 give 1200 × 8 / 400 = 24.
                    if (m_DateControl.m_nLayout.Equals(0)) {
                        CheckDayNamesRowHeight.Visibility = System.Windows.Visibility.Visible;
                        CheckDayNamesRowHeight.IsChecked = m_DateControl.m_bDayNames_SeparateRowHeight;
                        if (!m_DateControl.m_bDayNames_SeparateRowHeight) {
                            UpDownDayNamesRowHeight.Value = UpDownDaysRows.Value;
                        }
                        m_DateControl.m_dDayNames_SeparateRowHeight = CanvasPage.Height * Convert.ToDouble(UpDownDayNamesRowHeight.Value) / 400;
                    }
                    else {
                        // Other layouts hide and untick the option, so the up-down below is hidden
                        // too, and m_dDayNames_SeparateRowHeight is not recomputed.
                        CheckDayNamesRowHeight.Visibility = System.Windows.Visibility.Collapsed;
                        CheckDayNamesRowHeight.IsChecked = false;
                    }
                    // Reads the checkbox state set by whichever branch ran above.
                    UpDownDayNamesRowHeight.Visibility = (bool)CheckDayNamesRowHeight.IsChecked ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    CheckTextBelowDays.IsChecked = m_DateControl.m_bTextBelowDays;
                    PanelTextBelowDays_Settings.Visibility = m_DateControl.m_bTextBelowDays ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    CheckmatrixSplitt.IsChecked = m_DateControl.m_bSplit;
                    // Product types 3 and 4 never offer the split option. Other types offer it
                    // only for layouts 1 and 2 while the grid is shown.
                    if (m_nProductType.Equals((byte)3) || (m_nProductType.Equals((byte)4)))
                        CheckmatrixSplitt.Visibility = System.Windows.Visibility.Collapsed;
                    else
                        CheckmatrixSplitt.Visibility = (m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl.m_bShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    CheckSeparateColor4ThisDay.Visibility = m_nProductType.Equals((byte)4) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

                    // The position expander for the second field appears only when the grid is
                    // both split and shown.
                    ExpanderDays02Position.Visibility = m_DateControl.m_bSplit && m_DateControl.m_bShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    // Zusatztexte
                    RadioTextBelowDays.Value = m_DateControl.m_dFontSizeTextBelowDaysRel;
                    // Size and scale of the texts below days are copied to the panel without
                    // conversion.
                    UpDownTextBelowDays_Scale.Value = m_DateControl.m_dTextBelowDays_Scale;
                    ColorPickerTextBelowDaysColor_Separate.Background = new SolidColorBrush(m_DateControl.m_colorTextBelowDays_FontColorSeparate);

                    // The column settings for these texts are offered only in layout 2, and the
                    // scale control is shown in every layout except 2, so the two never appear
                    // together.
                    GridZusatztexteColumns.Visibility = (2 == m_DateControl.m_nLayout) && m_DateControl.m_bTextBelowDays ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    // The chained assignment gives the label and the up-down the same visibility.
                    TextBelowDays_Scale.Visibility = UpDownTextBelowDays_Scale.Visibility = m_DateControl.m_nLayout.Equals(2) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    
                    // The separate-colour picker and the two radios all follow
                    // m_bTextBelowDays_FontColorSeparate, so exactly one radio ends up ticked.
                    ColorPickerTextBelowDaysColor_Separate.Visibility = m_DateControl.m_bTextBelowDays_FontColorSeparate ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    RadioTextBelowDaysColor_AsDays.IsChecked = !m_DateControl.m_bTextBelowDays_FontColorSeparate;
                    RadioTextBelowDaysColor_Separate.IsChecked = m_DateControl.m_bTextBelowDays_FontColorSeparate;

                    // Design
                    ColorPickerFreeDays.Visibility = CheckSaturdaysAsFreedays.IsChecked == true || CheckSundaysAsFreedays.IsChecked == true || CheckPublicHolidays.IsChecked == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    // With the border unticked, thickness 0 is applied while
                    // UpDownMatrixBorderThickness keeps its value, so ticking the border again
                    // restores it. The radius is applied either way.
                    GridMatrixBorder.Visibility = (bool)CheckMatrixBorder.IsChecked ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    if (!(bool)CheckMatrixBorder.IsChecked) {
                        m_DateControl.SetBorderThickness(0);
                    } else {
                        m_DateControl.SetBorderThickness(Convert.ToDouble(UpDownMatrixBorderThickness.Value));
                    }
                    m_DateControl.SetBorderRadius(Convert.ToDouble(UpDownMatrixBorderRadius.Value));
                    ColorPickerMatrixBorder.Background = new SolidColorBrush(m_DateControl.m_colorBorder);

                    // An unticked background is drawn transparent, but m_colorBackground is kept
                    // and still shown on its picker, so ticking it again brings the stored colour
                    // back. This also replaces the colour GetVorgabenFromXML applies when it reads
                    // MatrixBackgroundColor.
                    GridMatrixBackground.Visibility = (bool)CheckMatrixBackground.IsChecked ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    if (!(bool)CheckMatrixBackground.IsChecked) {
                        m_DateControl.SetBackgroundColor(Colors.Transparent);
                    } else {
                        m_DateControl.SetBackgroundColor(m_DateControl.m_colorBackground);
                    }
                    ColorPickerMatrixBackground.Background = new SolidColorBrush(m_DateControl.m_colorBackground);

                    // Linien
                    CheckMatrixLinesH.IsChecked = m_DateControl.m_bShowLinesH;
                    // Horizontal and vertical lines are set up the same way. The settings grid is
                    // shown together with the lines, and the second colour picker only when the
                    // linear-gradient radio is ticked.
                    GridMatrixLinesH.Visibility = m_DateControl.m_bShowLinesH ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    UpDownMatrixLinesHThickness.Value = Convert.ToDouble(m_DateControl.m_dLinesHThickness);
                    RadioMatrixLinesHBackgroundSolid.IsChecked = m_DateControl.m_bLinesH_Color_Solid;
                    RadioMatrixLinesHBackgroundLinearGradient.IsChecked = m_DateControl.m_bLinesH_Color_Linear;
                    ColorPickerMatrixLinesH2.Visibility = (bool)RadioMatrixLinesHBackgroundLinearGradient.IsChecked ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    ColorPickerMatrixLinesH.Background = new SolidColorBrush(m_DateControl.m_colorLinesH);
                    ColorPickerMatrixLinesH2.Background = new SolidColorBrush(m_DateControl.m_colorLinesH2);

                    CheckMatrixLinesV.IsChecked = m_DateControl.m_bShowLinesV;
                    GridMatrixLinesV.Visibility = m_DateControl.m_bShowLinesV ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    UpDownMatrixLinesVThickness.Value = Convert.ToDouble(m_DateControl.m_dLinesVThickness);
                    RadioMatrixLinesVBackgroundSolid.IsChecked = m_DateControl.m_bLinesV_Color_Solid;
                    RadioMatrixLinesVBackgroundLinearGradient.IsChecked = m_DateControl.m_bLinesV_Color_Linear;
                    ColorPickerMatrixLinesV2.Visibility = (bool)RadioMatrixLinesVBackgroundLinearGradient.IsChecked ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    ColorPickerMatrixLinesV.Background = new SolidColorBrush(m_DateControl.m_colorLinesV);
                    ColorPickerMatrixLinesV2.Background = new SolidColorBrush(m_DateControl.m_colorLinesV2);

                    // The rounding panel applies to both border and background, so it is shown if
                    // either one is ticked.
                    PanelMatrixRundung.Visibility = (bool)CheckMatrixBorder.IsChecked || (bool)CheckMatrixBackground.IsChecked ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    // Tagesnamen
                    TextBox_MO.Text = m_DateControl.m_DayNames.Mo;
                    TextBox_DI.Text = m_DateControl.m_DayNames.Di;
                    TextBox_MI.Text = m_DateControl.m_DayNames.Mi;
                    TextBox_DO.Text = m_DateControl.m_DayNames.Do;
                    TextBox_FR.Text = m_DateControl.m_DayNames.Fr;
                    TextBox_SA.Text = m_DateControl.m_DayNames.Sa;
                    TextBox_SO.Text = m_DateControl.m_DayNames.So;

                    // Ausblenden
                    ExpanderDayNames.Visibility = m_nProductType == 1 || !m_DateControl.m_bShow ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    // Week numbers are offered only for product types 0 and 3, with layout 0, 1 or
                    // 2, and with the grid shown.
                    ExpanderWeekNumbers.Visibility = (m_nProductType == 0 || m_nProductType == 3) && ((m_DateControl.m_nLayout.Equals(0) || m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl.m_bShow) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    ExpanderZusatztexte.Visibility = m_nProductType == 2 || !m_DateControl.m_bShow ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    ExpanderFreeDays.Visibility = m_nProductType == 1 || !m_DateControl.m_bShow ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

                    // The chained assignment gives all five expanders the visibility of m_bShow.
                    // The three lines after it do the same for three more expanders.
                    ExpanderDaysPosition.Visibility = ExpanderDaysSize.Visibility = ExpanderWeekDays.Visibility = ExpanderDaysLayout.Visibility = ExpanderDaysBackground.Visibility = m_DateControl.m_bShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    ExpanderSpecialDays.Visibility = m_DateControl.m_bShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    ExpanderSchoolHolidays.Visibility = m_DateControl.m_bShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    ExpanderDaysSkew.Visibility = m_DateControl.m_bShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                    // PanelActiveDay is only hidden here, never made visible.
                    if (!m_DateControl.m_bShow)
                        PanelActiveDay.Visibility = System.Windows.Visibility.Collapsed;

                    // SetDates runs last, after every field, size and colour above is in place.
                    // Its school-holiday argument comes from CheckSchoolHolidays_Force.
                    m_DateControl.SetDates(m_nYear, m_nMonth, bAnimationTextsBelowDays, (bool)CheckSchoolHolidays_Force.IsChecked);

                    m_bUpdateControlsRunning = false;
                }
            }
            catch (Exception ex) {
                // Only the message is logged, under the name SetDateControl. The exception is not
                // passed on to the caller.
                AddError("SetDateControl", ex.Message);
            }
        }

        /// <summary>
        /// Copies per-day data from m_DateControl02 into m_DateControl, shifted by 15. Index i of
        /// the second grid goes to index i + 15 of the first, for i from 0 to 15, so indexes 15 to
        /// 30 are written. Example: index 3 of the second grid lands on index 18. Each index
        /// carries ten texts, with j from 0 to 9, and one day kind.
        /// </summary>
        private void SetDateControl01AfterNoSplit() {
            // Returns without changing anything when the first grid is absent.
            if (m_DateControl == null)
                return;

            for (int i=0; i<=15; i++) {
                for (int j=0; j<10; j++) {
                    string strText = m_DateControl02.GetTextBelowDay(i, j);
                    m_DateControl.SetTextBelowDay(i + 15, j, strText);
                }
				// The day kind for each index is copied once, after its ten texts.
				m_DateControl.SetDayKindOfDay(i + 15, m_DateControl02.GetDayKindCustomer(i));
            }
        }
    }
}
