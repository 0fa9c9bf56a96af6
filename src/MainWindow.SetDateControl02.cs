/*
 * Keeps a second date matrix in step with the main one when the calendar matrix is split into two
 * parts. The split check box sets the flags on both controls, and a product-type and month test
 * decides whether the second matrix is visible at all. When it is shown, the method reads its
 * position and rotation from the second control's own stored values and pushes them into the
 * spinners. Layout, fonts, colours, lines, day names and holiday settings are copied from
 * m_DateControl, along with the texts and day kinds of its later days. SetDates runs last so the
 * dates are set after every copied setting is in place. Any exception is caught and passed to
 * AddError.
 */
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Security;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// bAnimationTextsBelowDays is only forwarded to SetDates at the end; nothing else in this
        /// method reads it.
        /// </summary>
        private void SetDateControl02(bool bAnimationTextsBelowDays = false)
        {
            // With no second control there is nothing to update, so even the split check box state
            // is ignored.
            if (m_DateControl02 == null)
                return;

            // One check box drives two flags: the main control learns it is split, and the second
            // control learns it should be shown.
            m_DateControl.m_bSplit = m_DateControl02.m_bShow = (bool)CheckmatrixSplitt.IsChecked;
            // The second matrix can only become visible when the product type is not 2, 10, 11 or
            // 20 and a month is set. For example, product type 10 keeps it collapsed even with the
            // split box checked, and so does m_nMonth of 0.
            if (m_nProductType != 2 && m_nProductType != 10 && m_nProductType != 11 && m_nProductType != 20 && m_nMonth != 0)
                m_DateControl02.Visibility = m_DateControl02.m_bShow ? Visibility.Visible : Visibility.Collapsed;
            else
                m_DateControl02.Visibility = Visibility.Collapsed;

            // The position expander for the second matrix appears only when the main control is
            // both split and shown.
            ExpanderDays02Position.Visibility = m_DateControl.m_bSplit && m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;

            try
            {
                // When the second matrix is hidden, nothing below runs, so it keeps whatever
                // settings it had before.
                if (m_DateControl02.m_bShow == true)
                {
                    // The flag is raised before the spinners and check boxes below are written and
                    // is cleared again after SetDates.
                    m_bUpdateControlsRunning = true;
                    // Control number 1 and a forced split flag identify this control as the second
                    // half. Layout and canvas size are then copied so both halves share the same
                    // page geometry.
                    m_DateControl02.m_nControlNr = 1;
                    m_DateControl02.m_bSplit = true;
                    m_DateControl02.m_nLayout = m_DateControl.m_nLayout;
                    m_DateControl02.m_dCanvasPageWidth = m_DateControl.m_dCanvasPageWidth;
                    m_DateControl02.m_dCanvasPageHeight = m_DateControl.m_dCanvasPageHeight;
                    m_DateControl02.m_nProductType = m_DateControl.m_nProductType;

                    // The relative X position stored on the second control is shown in its spinner
                    // and applied again to place the control.
                    UpDownDays02PosX.Value = m_DateControl02.m_PosXRel;
                    m_DateControl02.SetPosX(m_DateControl02.m_PosXRel);
                    CheckDays02CenterX.IsChecked = m_DateControl02.m_bCenterX;
                    // With horizontal centering on, the X spinner is disabled because a manual X
                    // value has no effect then.
                    UpDownDays02PosX.IsEnabled = CheckDays02CenterX.IsChecked.Value == true ? false : true;

                    // Y works like X but has no centering option, so its spinner stays enabled.
                    UpDownDays02PosY.Value = m_DateControl02.m_PosYRel;
                    m_DateControl02.SetPosY(m_DateControl02.m_PosYRel);
                                        
                    // The stored Z projection is applied first and then shown in the rotation
                    // spinner.
                    m_DateControl02.SetProjectionZ(m_DateControl02.m_ProjectionZ);
                    UpDownDays02RotationZ.Value = m_DateControl02.m_ProjectionZ;

                    // Skew is read from the main matrix's spinners, not from values stored on the
                    // second control. Both halves therefore always share the same skew.
                    m_DateControl02.SetSkewX(Convert.ToDouble(UpDownDaysSkewX.Value));
                    m_DateControl02.SetSkewY(Convert.ToDouble(UpDownDaysSkewY.Value));

                    // The day-name style is copied in full, including the separate per-weekday
                    // colours, so both halves render weekday headers the same way.
                    m_DateControl02.m_bShowDayNames = m_DateControl.m_bShowDayNames;
                    m_DateControl02.m_strFontFamilyDayNames = m_DateControl.m_strFontFamilyDayNames;
                    m_DateControl02.m_colorDayNames = m_DateControl.m_colorDayNames;
                    m_DateControl02.m_bBoldDayNames = m_DateControl.m_bBoldDayNames;
                    m_DateControl02.m_dFontSizeDayNamesRel = m_DateControl.m_dFontSizeDayNamesRel;
                    m_DateControl02.m_dFontSizeDayNames = m_DateControl.m_dFontSizeDayNames;
                    m_DateControl02.m_bDayNamesColor_LikeNumbers = m_DateControl.m_bDayNamesColor_LikeNumbers;
                    m_DateControl02.m_bDayNames_SeparateColors = m_DateControl.m_bDayNames_SeparateColors;
                    m_DateControl02.m_colorDayNames_MO = m_DateControl.m_colorDayNames_MO;
                    m_DateControl02.m_colorDayNames_DI = m_DateControl.m_colorDayNames_DI;
                    m_DateControl02.m_colorDayNames_MI = m_DateControl.m_colorDayNames_MI;
                    m_DateControl02.m_colorDayNames_DO = m_DateControl.m_colorDayNames_DO;
                    m_DateControl02.m_colorDayNames_FR = m_DateControl.m_colorDayNames_FR;
                    m_DateControl02.m_colorDayNames_SA = m_DateControl.m_colorDayNames_SA;
                    m_DateControl02.m_colorDayNames_SO = m_DateControl.m_colorDayNames_SO;

                    // Working-day and week-number fonts and colours are copied so the numbers look
                    // the same in both halves.
                    m_DateControl02.m_strFontFamilyWorkingDays = m_DateControl.m_strFontFamilyWorkingDays;
                    m_DateControl02.m_colorWorkingDays = m_DateControl.m_colorWorkingDays;
                    m_DateControl02.m_bBoldWorkingDays = m_DateControl.m_bBoldWorkingDays;
                    m_DateControl02.m_dFontSizeWorkingDaysRel = m_DateControl.m_dFontSizeWorkingDaysRel;
                    m_DateControl02.m_dFontSizeWorkingDays = m_DateControl.m_dFontSizeWorkingDays;

                    m_DateControl02.m_bShowWeekNumbers = m_DateControl.m_bShowWeekNumbers;
                    m_DateControl02.m_strFontFamilyWeekNumbers = m_DateControl.m_strFontFamilyWeekNumbers;
                    m_DateControl02.m_colorWeekNumbers = m_DateControl.m_colorWeekNumbers;
                    m_DateControl02.m_dFontSizeWeekNumbersRel = m_DateControl.m_dFontSizeWeekNumbersRel;
                    m_DateControl02.m_dFontSizeWeekNumbers = m_DateControl.m_dFontSizeWeekNumbers;

                    // Parent size, column width, row height and the count of additional columns
                    // are copied so the cells line up with the main matrix.
                    m_DateControl02.m_dParentWidth = m_DateControl.m_dParentWidth;
                    m_DateControl02.m_dParentHeight = m_DateControl.m_dParentHeight;
                    m_DateControl02.m_dColumnWidth = m_DateControl.m_dColumnWidth;
                    m_DateControl02.m_dRowHeight = m_DateControl.m_dRowHeight;
                    m_DateControl02.m_dColumn2WidthZusatz = m_DateControl.m_dColumn2WidthZusatz;
                    m_DateControl02.m_nNumberOfAdditionalColumns = m_DateControl.m_nNumberOfAdditionalColumns;

                    // Text-below-days settings are copied here, but the texts themselves are
                    // copied in the loop that follows.
                    m_DateControl02.m_bTextBelowDays = m_DateControl.m_bTextBelowDays;
                    m_DateControl02.m_dFontSizeTextBelowDaysRel = m_DateControl.m_dFontSizeTextBelowDaysRel;
                    m_DateControl02.m_dFontSizeTextBelowDays = m_DateControl.m_dFontSizeTextBelowDays;
                    m_DateControl02.m_bTextBelowDays_FontColorSeparate = m_DateControl.m_bTextBelowDays_FontColorSeparate;
                    m_DateControl02.m_colorTextBelowDays_FontColorSeparate = m_DateControl.m_colorTextBelowDays_FontColorSeparate;
                    m_DateControl02.m_dTextBelowDays_Scale = m_DateControl.m_dTextBelowDays_Scale;

                    // The second control's days 0 to 15 take the main control's days 15 to 30. For
                    // example, nDay 0 reads source day 15 and nDay 15 reads source day 30, which
                    // is 16 days in all.
                    for (int nDay = 0; nDay <= 15; nDay++)
                    {
                        // Each day has 10 text slots, indexed 0 to 9, and all of them are copied.
                        for (int i = 0; i < 10; i++)
                        {
                            m_DateControl02.SetTextBelowDay(nDay, i, m_DateControl.GetTextBelowDay(nDay + 15, i));
                        }

                        // SetDayKindOfDay is called twice for the same day, first with GetDayKind
                        // and then with GetDayKindCustomer of the matching source day.
                        m_DateControl02.SetDayKindOfDay(nDay, m_DateControl.GetDayKind(nDay + 15));
                        m_DateControl02.SetDayKindOfDay(nDay, m_DateControl.GetDayKindCustomer(nDay + 15));
                    }

                    // Free-day, special-day, public-holiday and school-holiday settings are copied
                    // so both halves mark the same days.
                    m_DateControl02.m_colorFreeDays = m_DateControl.m_colorFreeDays;
                    m_DateControl02.m_bSaturdaysAsFreedays = m_DateControl.m_bSaturdaysAsFreedays;
                    m_DateControl02.m_bSundaysAsFreedays = m_DateControl.m_bSundaysAsFreedays;
                    m_DateControl02.m_colorSpecialDays = m_DateControl.m_colorSpecialDays;
                    m_DateControl02.m_bPublicHolidays = m_DateControl.m_bPublicHolidays;
                    m_DateControl02.m_strPublicHolidaysStaat = m_DateControl.m_strPublicHolidaysStaat;
                    m_DateControl02.m_strPublicHolidaysCountry = m_DateControl.m_strPublicHolidaysCountry;
                    m_DateControl02.m_bSchoolHolidays = m_DateControl.m_bSchoolHolidays;
                    m_DateControl02.m_strSchoolHolidaysCountry = m_DateControl.m_strSchoolHolidaysCountry;
                    m_DateControl02.m_colorSchoolHolidays = m_DateControl.m_colorSchoolHolidays;


                    // An unchecked border box gives a thickness of 0. The border is not removed
                    // any other way.
                    if (CheckMatrixBorder.IsChecked.Value == false)
                    {
                        m_DateControl02.SetBorderThickness(0);
                    }
                    else
                    {
                        m_DateControl02.SetBorderThickness(Convert.ToDouble(UpDownMatrixBorderThickness.Value));
                    }

                    // Radius and colour are applied whether or not the border box is checked.
                    m_DateControl02.SetBorderRadius(Convert.ToDouble(UpDownMatrixBorderRadius.Value));
                    m_DateControl02.SetBorderColor(m_DateControl.m_colorBorder);

                    // An unchecked background box makes the background transparent instead of
                    // using the main control's colour.
                    if (CheckMatrixBackground.IsChecked.Value == false)
                    {
                        m_DateControl02.SetBackgroundColor(System.Windows.Media.Colors.Transparent);
                    }
                    else
                    {
                        m_DateControl02.SetBackgroundColor(m_DateControl.m_colorBackground);
                    }

                    // Horizontal and vertical grid-line settings are copied, including both
                    // gradient colours used when a line is set to linear.
                    m_DateControl02.m_bShowLinesH = m_DateControl.m_bShowLinesH;
                    m_DateControl02.m_dLinesHThickness = m_DateControl.m_dLinesHThickness;
                    m_DateControl02.m_bLinesH_Color_Solid = m_DateControl.m_bLinesH_Color_Solid;
                    m_DateControl02.m_bLinesH_Color_Linear = m_DateControl.m_bLinesH_Color_Linear;
                    m_DateControl02.m_colorLinesH = m_DateControl.m_colorLinesH;
                    m_DateControl02.m_colorLinesH2 = m_DateControl.m_colorLinesH2;
                    m_DateControl02.m_bShowLinesV = m_DateControl.m_bShowLinesV;
                    m_DateControl02.m_dLinesVThickness = m_DateControl.m_dLinesVThickness;
                    m_DateControl02.m_colorLinesV = m_DateControl.m_colorLinesV;
                    m_DateControl02.m_bLinesV_Color_Solid = m_DateControl.m_bLinesV_Color_Solid;
                    m_DateControl02.m_bLinesV_Color_Linear = m_DateControl.m_bLinesV_Color_Linear;
                    m_DateControl02.m_colorLinesV = m_DateControl.m_colorLinesV;
                    m_DateControl02.m_colorLinesV2 = m_DateControl.m_colorLinesV2;

                    // The seven weekday name strings are copied one by one into the second
                    // control's day names.
                    m_DateControl02.m_DayNames.Mo = m_DateControl.m_DayNames.Mo;
                    m_DateControl02.m_DayNames.Di = m_DateControl.m_DayNames.Di;
                    m_DateControl02.m_DayNames.Mi = m_DateControl.m_DayNames.Mi;
                    m_DateControl02.m_DayNames.Do = m_DateControl.m_DayNames.Do;
                    m_DateControl02.m_DayNames.Fr = m_DateControl.m_DayNames.Fr;
                    m_DateControl02.m_DayNames.Sa = m_DateControl.m_DayNames.Sa;
                    m_DateControl02.m_DayNames.So = m_DateControl.m_DayNames.So;

                    // SetDates is called after all copying so the dates are laid out using the
                    // settings copied above.
                    m_DateControl02.SetDates(m_nYear, m_nMonth, bAnimationTextsBelowDays);

                    m_bUpdateControlsRunning = false;
                }
            }
            catch (Exception E)
            {
                // Errors are reported under the name "SetDateControl", not under this method's
                // name.
                AddError("SetDateControl", E.Message);
            }
        }

    }
}
