/*
 * Copies the settings of the main date matrix (m_DateControl) onto a second matrix
 * (m_DateControl02) that shows the other part of a split calendar grid. One checkbox turns the
 * split on or off for both controls, and visibility is then decided from product type, month and
 * that flag. When the second matrix is shown, the code copies geometry, fonts, colours, custom day
 * data, holiday options, border, background, lines and day names from the first matrix. Position,
 * centering and rotation come from the second matrix's own stored values. The UI spinners are
 * updated to show those values. SetDates runs last, so the dates are laid out with all copied
 * settings in place.
 */
namespace Designer
{
    using System;
    using System.ComponentModel;
    using System.IO.Compression;
    using System.Media;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Runtime;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Threading;
    using System.Xml.Serialization;
    using System.Xml.Xsl;

    using Renci.SshNet;
    using PdfSharp.Pdf;
    using PdfSharp.Pdf.IO;
    using PdfSharp.Drawing;
    using PdfSharp.Drawing.Layout;
    using Xceed.Wpf.Toolkit;
    using Xceed.Wpf.Toolkit.Primitives;
    using WinSCP;
    using System.Windows.Forms;
    using ICSharpCode.SharpZipLib.GZip;
    using Ical.Net;
    using ICal = Ical.Net;
    using Ical.Net.Serialization;
    using ICSharpCode.SharpZipLib.Tar;
    using System.Management;
    using System.ComponentModel.DataAnnotations;
    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Brings the second matrix in line with the first and the current UI state;
        /// bAnimationTextsBelowDays is only passed on to SetDates at the end.
        /// </summary>
        private void SetDateControl02(bool bAnimationTextsBelowDays = false)
        {
            // When no second matrix exists, the method returns before the split checkbox is read,
            // so m_DateControl.m_bSplit keeps its previous value.
            if (m_DateControl02 == null)
                return;

            // The chained assignment stores one checkbox state in two places: the first matrix
            // learns it is split, and the second matrix learns it should be shown.
            m_DateControl.m_bSplit = m_DateControl02.m_bShow = CheckmatrixSplitt.IsChecked.Value;
            // Being shown is not enough to be visible; product types 2, 10, 11 and 20 and month 0
            // collapse the control. For example, product type 2 with split checked gives
            // Collapsed, yet m_bShow is still true.
            m_DateControl02.Visibility = ((m_nProductType != 2) && (m_nProductType != 10) && (m_nProductType != 11) && (m_nProductType != 20) && (m_nMonth != 0) && (m_DateControl02.m_bShow == true)) ? Visibility.Visible : Visibility.Collapsed;
            // The position panel for the second matrix appears only when the split is on and the
            // first matrix itself is shown.
            ExpanderDays02Position.Visibility = (m_DateControl.m_bSplit == true) && (m_DateControl.m_bShow == true) ? Visibility.Visible : Visibility.Collapsed;

            try
            {
                // Copying depends on m_bShow, not on Visibility, so a collapsed second matrix
                // (e.g. product type 2) is still fully updated.
                if (m_DateControl02.m_bShow == true)
                {
                    // Marks that controls are being set by code; the flag is cleared only after
                    // SetDates below.
                    m_bUpdateControlsRunning = true;

                    // Control number 1 and m_bSplit true identify this instance as the second part
                    // of a split matrix.
                    m_DateControl02.m_nControlNr          = 1;
                    m_DateControl02.m_bSplit              = true;

                    // Layout, page size and product type are taken from the first matrix so both
                    // parts are sized against the same canvas.
                    m_DateControl02.m_nLayout             = m_DateControl.m_nLayout;
                    m_DateControl02.m_dCanvasPageWidth    = m_DateControl.m_dCanvasPageWidth;
                    m_DateControl02.m_dCanvasPageHeight   = m_DateControl.m_dCanvasPageHeight;
                    m_DateControl02.m_nProductType        = m_DateControl.m_nProductType;

                    // ----------------------------------- SetPosX
                    UpDownDays02PosX.Value = m_DateControl02.m_PosXRel;
                    // Position comes from the second matrix's own stored relative value. The
                    // spinner is set first so the UI shows what is applied.
                    m_DateControl02.SetPosX(m_DateControl02.m_PosXRel);

                    // ----------------------------------- SetCenterX

                    CheckDays02CenterX.IsChecked = m_DateControl02.m_bCenterX;
                    // While centering is checked, the X spinner is disabled because the horizontal
                    // position is not set by hand.
                    UpDownDays02PosX.IsEnabled = (CheckDays02CenterX.IsChecked.Value == false);

                    // ----------------------------------- SetPosY
                    UpDownDays02PosY.Value = m_DateControl02.m_PosYRel;
                    // Vertical position follows the same pattern as X: stored value to spinner,
                    // then applied.
                    m_DateControl02.SetPosY(m_DateControl02.m_PosYRel);

                    // ----------------------------------- SetProjectionZ
                    m_DateControl02.SetProjectionZ(m_DateControl02.m_ProjectionZ);
                    // Rotation is applied from the stored value and then mirrored into the second
                    // matrix's rotation spinner.
                    UpDownDays02RotationZ.Value = m_DateControl02.m_ProjectionZ;

                    // ----------------------------------- SetSkewX
                    m_DateControl02.SetSkewX(Convert.ToDouble(UpDownDaysSkewX.Value));

                    // ----------------------------------- SetSkewY
                    m_DateControl02.SetSkewY(Convert.ToDouble(UpDownDaysSkewY.Value));

                    // ----------------------------------- DayNames
                    m_DateControl02.m_bShowDayNames               = m_DateControl.m_bShowDayNames;
                    m_DateControl02.m_strFontFamilyDayNames       = m_DateControl.m_strFontFamilyDayNames;
                    m_DateControl02.m_colorDayNames               = m_DateControl.m_colorDayNames;
                    m_DateControl02.m_bBoldDayNames               = m_DateControl.m_bBoldDayNames;
                    m_DateControl02.m_dFontSizeDayNamesRel        = m_DateControl.m_dFontSizeDayNamesRel;
                    m_DateControl02.m_dFontSizeDayNames           = m_DateControl.m_dFontSizeDayNames;
                    m_DateControl02.m_bDayNamesColor_LikeNumbers  = m_DateControl.m_bDayNamesColor_LikeNumbers;
                    m_DateControl02.m_bDayNames_SeparateColors    = m_DateControl.m_bDayNames_SeparateColors;

                    m_DateControl02.m_colorDayNames_MO            = m_DateControl.m_colorDayNames_MO;
                    m_DateControl02.m_colorDayNames_DI            = m_DateControl.m_colorDayNames_DI;
                    m_DateControl02.m_colorDayNames_MI            = m_DateControl.m_colorDayNames_MI;
                    m_DateControl02.m_colorDayNames_DO            = m_DateControl.m_colorDayNames_DO;
                    m_DateControl02.m_colorDayNames_FR            = m_DateControl.m_colorDayNames_FR;
                    m_DateControl02.m_colorDayNames_SA            = m_DateControl.m_colorDayNames_SA;
                    m_DateControl02.m_colorDayNames_SO            = m_DateControl.m_colorDayNames_SO;

                    // ----------------------------------- WorkingDays
                    m_DateControl02.m_strFontFamilyWorkingDays    = m_DateControl.m_strFontFamilyWorkingDays;
                    m_DateControl02.m_colorWorkingDays            = m_DateControl.m_colorWorkingDays;
                    m_DateControl02.m_bBoldWorkingDays            = m_DateControl.m_bBoldWorkingDays;
                    m_DateControl02.m_dFontSizeWorkingDaysRel     = m_DateControl.m_dFontSizeWorkingDaysRel;
                    m_DateControl02.m_dFontSizeWorkingDays        = m_DateControl.m_dFontSizeWorkingDays;

                    // ----------------------------------- WeekNumbers
                    m_DateControl02.m_bShowWeekNumbers            = m_DateControl.m_bShowWeekNumbers;
                    m_DateControl02.m_strFontFamilyWeekNumbers    = m_DateControl.m_strFontFamilyWeekNumbers;
                    m_DateControl02.m_colorWeekNumbers            = m_DateControl.m_colorWeekNumbers;
                    m_DateControl02.m_dFontSizeWeekNumbersRel     = m_DateControl.m_dFontSizeWeekNumbersRel;
                    m_DateControl02.m_dFontSizeWeekNumbers        = m_DateControl.m_dFontSizeWeekNumbers;

                    // ----------------------------------- Matrix
                    m_DateControl02.m_dParentWidth                = m_DateControl.m_dParentWidth;
                    m_DateControl02.m_dParentHeight               = m_DateControl.m_dParentHeight;
                    m_DateControl02.m_dColumnWidth                = m_DateControl.m_dColumnWidth;
                    m_DateControl02.m_dRowHeight                  = m_DateControl.m_dRowHeight;
                    m_DateControl02.m_dColumn2WidthZusatz         = m_DateControl.m_dColumn2WidthZusatz;
                    m_DateControl02.m_nNumberOfAdditionalColumns  = m_DateControl.m_nNumberOfAdditionalColumns;

                    m_DateControl02.m_bTextBelowDays                          = m_DateControl.m_bTextBelowDays;
                    m_DateControl02.m_dFontSizeTextBelowDaysRel               = m_DateControl.m_dFontSizeTextBelowDaysRel;
                    m_DateControl02.m_dFontSizeTextBelowDays                  = m_DateControl.m_dFontSizeTextBelowDays;
                    m_DateControl02.m_bTextBelowDays_FontColorSeparate          = m_DateControl.m_bTextBelowDays_FontColorSeparate;
                    m_DateControl02.m_colorTextBelowDays_FontColorSeparate      = m_DateControl.m_colorTextBelowDays_FontColorSeparate;
                    m_DateControl02.m_dTextBelowDays_Scale                      = m_DateControl.m_dTextBelowDays_Scale;

                    // Copies 16 day slots (i = 0..15) from the first matrix's slots 15..30. For
                    // example, i = 0 reads slot 15 and i = 15 reads slot 30. Each slot carries ten
                    // text-below-day entries (j = 0..9).
                    for (int i = 0; i <= 15; i++)    // kopiert die CustomDays
                    {
                        for (int j = 0; j < 10; j++)
                        {
                            m_DateControl02.SetTextBelowDay(i, j, m_DateControl.GetTextBelowDay(i + 15, j));
                        }

                        m_DateControl02.SetDayKindOfDay(i, m_DateControl.GetDayKind(i + 15));
                        m_DateControl02.SetDayKindOfDay(i, m_DateControl.GetDayKindCustomer(i + 15));
                    }

                    // Free-day, special-day, public and school holiday options are copied,
                    // including region strings, so both parts mark the same days.
                    m_DateControl02.m_colorFreeDays               = m_DateControl.m_colorFreeDays;
                    m_DateControl02.m_bSaturdaysAsFreedays        = m_DateControl.m_bSaturdaysAsFreedays;
                    m_DateControl02.m_bSundaysAsFreedays          = m_DateControl.m_bSundaysAsFreedays;
                    m_DateControl02.m_colorSpecialDays            = m_DateControl.m_colorSpecialDays;
                    m_DateControl02.m_bPublicHolidays             = m_DateControl.m_bPublicHolidays;
                    m_DateControl02.m_strPublicHolidaysStaat      = m_DateControl.m_strPublicHolidaysStaat;
                    m_DateControl02.m_strPublicHolidaysCountry    = m_DateControl.m_strPublicHolidaysCountry;
                    m_DateControl02.m_bSchoolHolidays             = m_DateControl.m_bSchoolHolidays;
                    m_DateControl02.m_strSchoolHolidaysCountry    = m_DateControl.m_strSchoolHolidaysCountry;
                    m_DateControl02.m_colorSchoolHolidays         = m_DateControl.m_colorSchoolHolidays;

                    // ----------------------------------- Border

                    if (CheckMatrixBorder.IsChecked.Value == false)
                        m_DateControl02.SetBorderThickness(0);
                    else
                        m_DateControl02.SetBorderThickness(Convert.ToDouble(UpDownMatrixBorderThickness.Value));

                    // Border radius is read from the shared matrix spinner and border colour from
                    // the first matrix, so both parts share one frame style.
                    m_DateControl02.SetBorderRadius(Convert.ToDouble(UpDownMatrixBorderRadius.Value));
                    m_DateControl02.SetBorderColor(m_DateControl.m_colorBorder);

                    // An unchecked background option makes the second matrix transparent instead
                    // of copying the first matrix's background colour.
                    if (CheckMatrixBackground.IsChecked.Value == false)
                        m_DateControl02.SetBackgroundColor(System.Windows.Media.Colors.Transparent);
                    else
                        m_DateControl02.SetBackgroundColor(m_DateControl.m_colorBackground);

                    // ----------------------------------- Linien

                    // SetLinesH
                    m_DateControl02.m_bShowLinesH         = m_DateControl.m_bShowLinesH;
                    // Horizontal line settings, including the two colours and the solid/linear
                    // flags, are copied unchanged.
                    m_DateControl02.m_dLinesHThickness    = m_DateControl.m_dLinesHThickness;
                    m_DateControl02.m_bLinesH_Color_Solid = m_DateControl.m_bLinesH_Color_Solid;
                    m_DateControl02.m_bLinesH_Color_Linear = m_DateControl.m_bLinesH_Color_Linear;
                    m_DateControl02.m_colorLinesH         = m_DateControl.m_colorLinesH;
                    m_DateControl02.m_colorLinesH2        = m_DateControl.m_colorLinesH2;

                    // SetLinesV
                    m_DateControl02.m_bShowLinesV         = m_DateControl.m_bShowLinesV;
                    // Vertical line settings are copied in the same way as the horizontal ones.
                    m_DateControl02.m_dLinesVThickness    = m_DateControl.m_dLinesVThickness;
                    m_DateControl02.m_colorLinesV         = m_DateControl.m_colorLinesV;
                    m_DateControl02.m_bLinesV_Color_Solid = m_DateControl.m_bLinesV_Color_Solid;
                    m_DateControl02.m_bLinesV_Color_Linear = m_DateControl.m_bLinesV_Color_Linear;
                    m_DateControl02.m_colorLinesV         = m_DateControl.m_colorLinesV;
                    m_DateControl02.m_colorLinesV2        = m_DateControl.m_colorLinesV2;

                    // ----------------------------- set DaysNames, because it can be a different language between the m_DateControl01 and m_DateControl02
                    m_DateControl02.m_DayNames.Mo = m_DateControl.m_DayNames.Mo;
                    m_DateControl02.m_DayNames.Di = m_DateControl.m_DayNames.Di;
                    m_DateControl02.m_DayNames.Mi = m_DateControl.m_DayNames.Mi;
                    m_DateControl02.m_DayNames.Do = m_DateControl.m_DayNames.Do;
                    m_DateControl02.m_DayNames.Fr = m_DateControl.m_DayNames.Fr;
                    m_DateControl02.m_DayNames.Sa = m_DateControl.m_DayNames.Sa;
                    m_DateControl02.m_DayNames.So = m_DateControl.m_DayNames.So;

                    // SetDates runs after every property has been copied. The year and month come
                    // from the window, and the school-holiday force flag comes straight from its
                    // checkbox.
                    m_DateControl02.SetDates(m_nYear, m_nMonth, bAnimationTextsBelowDays, CheckSchoolHolidays_Force.IsChecked.Value);

                    m_bUpdateControlsRunning = false;
                }
            }
            catch (Exception exc)
            {
                // Any exception raised while copying or setting dates is reported through AddError
                // under the name "SetDateControl" instead of being passed to the caller.
                AddError("SetDateControl", exc.Message);
            }
        }
    }
}
