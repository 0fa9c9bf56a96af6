/*
 * Copies the school-holiday checkbox state and selected region into both date controls and the
 * month thumbnails, redraws them, then refreshes the window controls.
 */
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







        private void SetSchoolHolidays(bool bRefresh = true)
        {
            // Does nothing until initialization has finished.
            if (!m_bInitReady) return;
            try
            {
                // When bRefresh is false, only UpdateControls runs.
                if (bRefresh)
                {
                    m_DateControl.m_bSchoolHolidays = m_DateControl02.m_bSchoolHolidays=(bool)CheckSchoolHolidays.IsChecked;
                    m_DateControl.m_strSchoolHolidaysCountry = m_DateControl02.m_strSchoolHolidaysCountry = ComboSchoolHolidaysLaender.SelectedItem.ToString();
                    foreach (MyMonthThumbControl item in ArrayMonthThumbs)
                    {
                        // Stops at the first null entry, so any thumbnails after it keep their old
                        // settings.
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
                // A null checkbox state or no selected region lands here and is only logged.
                AddError("SetPublicHolidays", ex.Message);
            }
        }
    }
}
