/*
 * Checks a calendar or card order before upload and handles the order and date-layout controls of
 * the designer window. CheckDefaultObjects derives the pages an order covers from the product type
 * and the order year and month controls. For each page it reloads the page's settings and asks
 * whether to cancel if a visible text still shows the placeholder 'Hier Text einfügen' or a
 * visible image has no stored PNG. It then checks the cover the same way. The order handlers share
 * the guards m_bInitReady and m_bUpdateControlsRunning, stop when CheckTimespan fails and
 * otherwise refresh prices. The layout and split handlers reshape m_DateControl and
 * m_DateControl02, then refresh the panel and save an undo state.
 */
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Ical.Net;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Management;
using System.Net.Mail;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents.Serialization;
using System.Windows.Markup;
using System.Windows.Threading;
using WinSCP;
using Xceed.Wpf.Toolkit;
using Microsoft.Win32.SafeHandles;
using System.Windows.Media.Effects;
using System.Xml.Serialization;
namespace Designer
{
    // Main-Class, Startet das Designer-Fenster
    // ----------------------------------------
    public partial class MainWindow : System.Windows.Window
    {
        // ############################################
        // check BEFORE upload if test pages are missing sets; return false = to cancel the upload
        private bool CheckDefaultObjects()
        {
            // An unchecked option skips every page check and returns true, so the upload goes
            // ahead.
            if (!CheckTestPagesBeforeUpload.IsChecked.Value)
                return true;
            // These stay 0 for a product type that none of the branches below matches; nSeitenMax
            // is only assigned here and never read in this method.
            int nYearStart = 0, nYearEnd = 0, nYearCover = 0, nMonthStart = 0, nMonthEnd = 0, nSeitenMax = 0;
            bool bPrintCover = false;
            // Product types below 10 take their range from the order controls; for them the month
            // range set here is computed again per year inside the loop.
            if (m_nProductType < 10)
            {
                nYearStart = System.Convert.ToInt32(RadioOrderYearStart.Value);
                nYearEnd   = System.Convert.ToInt32(RadioOrderYearEnd.Value);

                bPrintCover = CheckPrintCover.IsChecked.Value;
                nYearCover = System.Convert.ToInt32(RadioOrderYearCover.Value);

                nMonthStart = System.Convert.ToInt32(RadioOrderMonthStart.Value);
                nMonthEnd = System.Convert.ToInt32(RadioOrderMonthEnd.Value);
                // Type 3 counts two pages per month, so month m maps to pages 2m-1 and 2m; for
                // example, start month 3 becomes page 5.
                if (m_nProductType.Equals((byte)3))
                {
                    nMonthStart = nMonthStart * 2 - 1;
                    if (nYearStart < nYearEnd)
                        nSeitenMax = 24;
                    else
                        nSeitenMax = nMonthEnd * 2;
                }
                else
                {
                    if (nYearStart < nYearEnd)
                        nSeitenMax = 12;
                    else
                        nSeitenMax = nMonthEnd;
                }
            }
            else if (m_nProductType.Equals((byte)10) || m_nProductType.Equals((byte)11) || m_nProductType.Equals((byte)12))
            {
                // Types 10 to 12 read the current m_nYear before the loop overwrites it, check no
                // cover and take their months from the controls.
                nYearStart = nYearEnd = m_nYear;
                bPrintCover = false;

                nMonthStart = System.Convert.ToInt32(RadioOrderMonthStart.Value);
                nMonthEnd = System.Convert.ToInt32(RadioOrderMonthEnd.Value);
            }
            else if (m_nProductType.Equals((byte)20))
            {
                // Type 20 always checks pages 1 to 19 of the current year plus a cover whose year
                // equals that year.
                nYearStart = nYearEnd = m_nYear;
                bPrintCover = true;
                nYearCover = m_nYear;
                nMonthStart = 1;
                nMonthEnd = 19;
            }
            // The outer loop runs once per order year; for types 10 and above it runs exactly
            // once.
            for (int i = nYearStart; i <= nYearEnd; i++)
            {
                if (m_nProductType < 10)
                {
                    // For a single-year order the month range is read again from the controls; for
                    // type 3 both ends are doubled, so months 2 to 4 become pages 3 to 8.
                    if (nYearStart.Equals(nYearEnd))
                    {
                        nMonthStart = System.Convert.ToInt32(RadioOrderMonthStart.Value);
                        nMonthEnd = System.Convert.ToInt32(RadioOrderMonthEnd.Value);
                        if (m_nProductType.Equals((byte)3))
                        {
                            nMonthStart = nMonthStart * 2 - 1;
                            nMonthEnd = nMonthEnd * 2;
                        }
                    }
                    else
                    {
                        // For a two-year order, the first year runs from the start month to the
                        // last page, 24 for type 3 and 12 otherwise, and the second year runs from
                        // page 1 to the end month; for type 3, months 11 to 2 give pages 21 to 24,
                        // then 1 to 4.
                        if (nYearStart.Equals(nYearEnd - 1))
                        {
                            if (i.Equals(nYearStart))
                            {
                                nMonthStart = System.Convert.ToInt32(RadioOrderMonthStart.Value);
                                nMonthEnd = m_nProductType.Equals((byte)3) ? 24 : 12;
                                if (m_nProductType.Equals((byte)3))
                                    nMonthStart = nMonthStart * 2 - 1;
                            }
                            else
                            {
                                nMonthStart = 1;
                                nMonthEnd = System.Convert.ToInt32(RadioOrderMonthEnd.Value);
                                if (m_nProductType.Equals((byte)3))
                                {
                                    nMonthEnd = nMonthEnd * 2;
                                }
                            }
                        }
                        else
                        {
                            // A range spanning three or more years returns true at once, so no
                            // page is checked.
                            return true;
                        }
                    }
                }
                for (int nPageMonth = nMonthStart; nPageMonth <= nMonthEnd; nPageMonth++)
                {
                    // The settings load below uses m_nMonth and m_nYear, so they are set first;
                    // both stay at the last checked page when the method returns.
                    m_nMonth = nPageMonth;
                    m_nYear = i;
                    string strMonat = m_nMonth.ToString();
                    // Zero-padding applies only to the status text; the image path built further
                    // down uses the unpadded month, e.g. "3" rather than "03".
                    if (m_nMonth < 10)
                        strMonat = "0" + strMonat;

                    // Types 1, 10 and 11 label pages without a year; all other types add "/year".
                    if (m_nProductType.Equals((byte)1) || m_nProductType.Equals((byte)10) || m_nProductType.Equals((byte)11))
                        AddUploadInfoListBox("Überprüfe Seite " + strMonat, 0);
                    else
                        AddUploadInfoListBox("Überprüfe Seite " + strMonat + "/" + m_nYear.ToString(), 0);
                    DoEvents(true);

                    // ArrayTexts and ArrayImages are scanned right after this call, so the checks
                    // below see the objects as they stand once this page's settings are loaded.
                    GetSettingsFromXML("CalendarSettings.xml", false, false, false);

                    foreach (Designer.MyTextControl oText in ArrayTexts)
                    {
                        // Only visible text controls count, so a hidden control that still holds
                        // the placeholder text passes.
                        if (oText.Visibility.Equals(System.Windows.Visibility.Visible) && oText.GetText().Contains("Hier Text einfügen"))
                        {
                            // The Yes default is replaced in every branch below.
                            System.Windows.MessageBoxResult messageBoxResult = System.Windows.MessageBoxResult.Yes;
                            string sMessage = "Möchten Sie die Übertragung abbrechen und diese Seite korrigieren?";
                            // Type 20 shows page numbers shifted by five before "Dezember": page 1
                            // is reported as "6.Dezember" and page 19 as "24.Dezember".
                            if (m_nProductType.Equals((byte)20))
                            {
                                messageBoxResult = Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Auf der Seite " + (nPageMonth + 5).ToString() + ".Dezember befindet sich noch der Standardtext 'Hier Text einfügen'!\n" + sMessage, "Bearbeitungsfehler", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Hand);
                            }
                            else
                            {
                                // Type 12 names no page at all; types 1, 10 and 11 show only the
                                // page number; other types show page/year.
                                if (m_nProductType.Equals((byte)1) || m_nProductType.Equals((byte)10) || m_nProductType.Equals((byte)11))
                                    messageBoxResult = Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Auf der Seite " + nPageMonth.ToString() + " befindet sich noch der Standardtext 'Hier Text einfügen'!\n" + sMessage, "Bearbeitungsfehler", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Hand);
                                else if (m_nProductType.Equals((byte)12))
                                    messageBoxResult = Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Auf Ihrer Karte befindet sich noch der Standardtext 'Hier Text einfügen'!\n" + sMessage, "Bearbeitungsfehler", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Hand);
                                else
                                    messageBoxResult = Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Auf der Seite " + nPageMonth.ToString() + "/" + m_nYear.ToString() + " befindet sich noch der Standardtext 'Hier Text einfügen'!\n" + sMessage, "Bearbeitungsfehler", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Hand);
                            }
                            // Yes cancels the whole upload by returning false; No moves on to the
                            // next object, so one page can raise several prompts.
                            if (messageBoxResult == System.Windows.MessageBoxResult.Yes)
                            {
                                return false;
                            }
                        }
                    }
                    // nImageCount is incremented for every image, visible or not, because the
                    // increment sits outside the visibility test, so the index in the file name is
                    // the image's position in ArrayImages.
                    int nImageCount = 0;
                    foreach (Designer.MyImageControl oImage in ArrayImages)
                    {
                        if (oImage.Visibility.Equals(System.Windows.Visibility.Visible))
                        {
                            // A user store for the application is opened for each visible image
                            // and disposed right after the existence test.
                            using (IsolatedStorageFile isoStoreFile = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                // For project "Demo", month 3 and the third image, the path is
                                // "Demo/images/image_<year>_3_2.png".
                                string strFilename = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + nImageCount.ToString() + ".png";
                                // A visible image with no stored PNG under that name is reported
                                // as still showing the default image.
                                if (!isoStoreFile.FileExists(strFilename))
                                {
                                    System.Windows.MessageBoxResult messageBoxResult = System.Windows.MessageBoxResult.Yes;
                                    string sMessage = "Möchten Sie die Übertragung abbrechen und diese Seite korrigieren?";
                                    if (m_nProductType.Equals((byte)20))
                                    {
                                        messageBoxResult = Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Auf der Seite " + (nPageMonth + 5).ToString() + ".Dezember befindet sich noch das Standardbild!\n" + sMessage, "Bearbeitungsfehler", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Hand);
                                    }
                                    else
                                    {
                                        if (m_nProductType.Equals((byte)1) || m_nProductType.Equals((byte)10) || m_nProductType.Equals((byte)11))
                                            messageBoxResult = Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Auf der Seite " + nPageMonth.ToString() + " befindet sich noch das Standardbild!\n" + sMessage, "Bearbeitungsfehler", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Hand);
                                        else if (m_nProductType.Equals((byte)12))
                                            messageBoxResult = Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Auf Ihrer Karte befindet sich noch das Standardbild!\n" + sMessage, "Bearbeitungsfehler", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Hand);
                                        else
                                            messageBoxResult = Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Auf der Seite " + nPageMonth.ToString() + "/" + m_nYear.ToString() + " befindet sich noch das Standardbild!\n" + sMessage, "Bearbeitungsfehler", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Hand);
                                    }
                                    if (messageBoxResult == System.Windows.MessageBoxResult.Yes)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        nImageCount++;
                    }
                }
            }
            // The cover is checked after all pages only when cover printing is on and the cover
            // year equals m_nYear, which after the loop holds the last year checked; for type 20
            // both come from the same year.
            if (bPrintCover && nYearCover.Equals(m_nYear))
            {
                if (m_nProductType.Equals((byte)1) || m_nProductType.Equals((byte)10) || m_nProductType.Equals((byte)11))
                    AddUploadInfoListBox("Überprüfe Seite 00", 0);
                else
                    AddUploadInfoListBox("Überprüfe Seite 00/" + m_nYear.ToString(), 0);

                // The cover is stored as month 0, so its settings load and its image names use 0,
                // e.g. "image_<year>_0_0.png".
                m_nMonth = 0;
                GetSettingsFromXML("CalendarSettings.xml", false, false, false);

                foreach (Designer.MyTextControl oText in ArrayTexts)
                {
                    if (oText.Visibility.Equals(System.Windows.Visibility.Visible) && oText.GetText().Contains("Hier Text einfügen"))
                    {
                        string sMessage = "Möchten Sie die Übertragung abbrechen und diese Seite korrigieren?";
                        // Cover prompts use the same wording for every product type; as with the
                        // pages, Yes returns false and No continues.
                        System.Windows.MessageBoxResult messageBoxResult = Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Auf dem Deckblatt " + m_nYear.ToString() + " befindet sich noch der Standardtext 'Hier Text einfügen'!\n" + sMessage, "Bearbeitungsfehler", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Hand);
                        if (messageBoxResult == System.Windows.MessageBoxResult.Yes)
                        {
                            return false;
                        }
                    }
                }
                {
                    // The extra block gives the cover's image counter its own scope; the counting
                    // rule is the same as for the pages.
                    int nImageCount = 0;
                    foreach (Designer.MyImageControl oImage in ArrayImages)
                    {
                        if (oImage.Visibility.Equals(System.Windows.Visibility.Visible))
                        {
                            using (IsolatedStorageFile isoStoreFile = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                string strFilename = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + nImageCount.ToString() + ".png";
                                if (!isoStoreFile.FileExists(strFilename))
                                {
                                    string sMessage = "Möchten Sie die Übertragung abbrechen und diese Seite korrigieren?";
                                    System.Windows.MessageBoxResult messageBoxResult = Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Auf dem Deckblatt befindet sich noch das Standardbild!\n" + sMessage, "Bearbeitungsfehler", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Hand);
                                    if (messageBoxResult == System.Windows.MessageBoxResult.Yes)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        nImageCount++;
                    }
                }
            }
            // This is reached only if no prompt was answered with Yes, or if every placeholder and
            // image check passed.
            return true;
        }

        /// <summary>
        /// The order handlers do nothing before initialization or while code writes control values.
        /// When CheckTimespan returns false, the price overview is not refreshed.
        /// </summary>
        private void RadioOrderMonthStart_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
                return;

            if (!CheckTimespan())
                return;

            UpdatePriceOverview();
        }
        private void RadioOrderYearStart_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
                return;

            if (!CheckTimespan())
                return;

            // For product type 2 the end year is forced to follow the start year, so the order
            // stays within one year.
            if (2 == m_nProductType)
                RadioOrderYearEnd.Value = System.Convert.ToInt32(e.NewValue);
            UpdatePriceOverview();
        }
        private void RadioOrderMonthEnd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
                return;

            if (!CheckTimespan())
                return;

            UpdatePriceOverview();
        }
        private void RadioOrderYearEnd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            if (!m_bInitReady || m_bUpdateControlsRunning)
                return;

            if (!CheckTimespan())
                return;

            UpdatePriceOverview();
        }
        private void CheckPrintCover_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
                return;

            if (!CheckTimespan())
                return;

            UpdatePriceOverview();
        }
        private void RadioOrderYearCover_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
                return;

            if (!CheckTimespan())
                return;

            UpdatePriceOverview();
        }
        private void NumericAnzahlProducts_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Unlike the year, month and cover handlers, this one does not test
            // m_bUpdateControlsRunning.
            if (!m_bInitReady)
                return;

            if (!CheckTimespan())
                return;

            UpdatePriceOverview();
        }

        private void ComboCalendarPremiumEco_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            // The paper combo is shown only for Premium and the album text only for Eco; if
            // neither item is selected, both are collapsed.
            ComboPaper.Visibility = ComboItemCalendarPremium.IsSelected ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            TextPaperAlbum.Visibility = ComboItemCalendarEco.IsSelected ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            UpdatePriceOverview();
        }
        private void ComboPaper_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            // The Pearl back-side hint appears for the glossy, lustre and silk papers, and the
            // card hint for the two card weights.
            InfoRueckseitePearl.Visibility = ItemPaperGlossy.IsSelected || ItemPaperLustre.IsSelected || ItemPaperSilk.IsSelected ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            InfoKarton.Visibility = ItemPaperKarton230.IsSelected || ItemPaperKarton305.IsSelected ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            // In this handler only type 12 recalculates its price on a paper change.
            if (m_nProductType.Equals((byte)12))  // Grusskarte
            {
                UpdatePriceOverviewGrusskarte();
            }
        }
        private void ComboBindungUse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            // The choice is matched by its displayed text; "keine" hides both binding-colour
            // controls, and any other entry shows them.
            string sUse = (ComboBindungUse.SelectedItem as ComboBoxItem).Content.ToString();
            if (sUse.Equals("keine"))
                TextBindungFarbe.Visibility = ComboBindungFarbe.Visibility = System.Windows.Visibility.Collapsed;
            else
                TextBindungFarbe.Visibility = ComboBindungFarbe.Visibility = System.Windows.Visibility.Visible;

            // The price is refreshed after the discount; type 2 also updates its order settings.
            UpdatePriceOverviewAfterRabatt();

            if (m_nProductType.Equals((byte)2))
            {
                UpdateOrderSettings();
            }
        }

        /// <summary>
        /// The two calendar-format radios and the foil option share the same guard, timespan check
        /// and price refresh.
        /// </summary>
        private void RadioWandkalender_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            if (!CheckTimespan())
                return;

            UpdatePriceOverview();
        }
        private void RadioTischkalender_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            if (!CheckTimespan())
                return;

            UpdatePriceOverview();
        }
        private void CheckFolie_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            if (!CheckTimespan())
                return;

            UpdatePriceOverview();
        }

        // Auswahl der Tabellenvorlagen für Tage
        // -------------------------------------
        private void ButtonDataLayout00_Click(object sender, RoutedEventArgs e)
        {
            // While the flag is set, value-changed handlers that test it ignore the control writes
            // below; it is cleared before UpdateControls runs.
            m_bUpdateControlsRunning = true;
            m_DateControl.m_nLayout = 0;
            UpDownDaysColumns.Value = 44;
            // Column and row sizes are stored in quarter-percent units of the canvas: 44/400 is
            // 11%, so a canvas 800 wide gives 88.
            m_DateControl.m_dColumnWidth = CanvasPage.Width * System.Convert.ToDouble(UpDownDaysColumns.Value) / 400;
            m_DateControl.m_dRowHeight = CanvasPage.Height * System.Convert.ToDouble(UpDownDaysRows.Value) / 400;
            m_DateControl.SetDates(m_nYear, m_nMonth, false);
            // Layout 0 keeps week numbers as the date control has them and hides the day-name
            // colour and split options.
            CheckShowWeekNumbers.IsChecked = m_DateControl.m_bShowWeekNumbers;
            CheckShowWeekNumbers.IsEnabled = true;
            CheckDayNamesColor_LikeNumbers.Visibility = System.Windows.Visibility.Collapsed;
            CheckDayNamesColor_LikeNumbers.IsChecked = false;
            m_DateControl.m_bDayNamesColor_LikeNumbers = false;
            CheckmatrixSplitt.Visibility = System.Windows.Visibility.Collapsed;
            CheckmatrixSplitt.IsChecked = false;
            // The second date control is reapplied with split turned off; in this layout
            // UpdateControls runs before SetDateControl.
            SetDateControl02(false);
            m_bUpdateControlsRunning = false;
            UpdateControls();
            SetDateControl(false);
            SaveUndoSettings(false);
        }

        private void ButtonDataLayout01_Click(object sender, RoutedEventArgs e)
        {
            m_bUpdateControlsRunning = true;
            // Layouts 1 and 2 first leave split mode and give both date controls the same layout
            // number.
            m_DateControl.m_bSplit = false;
            CheckmatrixSplitt.IsChecked = false;
            m_DateControl.m_nLayout = m_DateControl02.m_nLayout = 1;
            // The column value is 400 divided by the count using integer division: 31 gives 12,
            // type 4 with 10 gives 40, and type 3 with 20 gives 20.
            int nSpalten = 31;
            if (m_nProductType.Equals((byte)4))
                nSpalten = 10;
            else if (m_nProductType.Equals((byte)3))
                nSpalten = 20;
            UpDownDaysColumns.Value = 400 / nSpalten;
            // Here the width goes through SetColumnWidth, while layouts 0 and 3 write
            // m_dColumnWidth directly.
            m_DateControl.SetColumnWidth(CanvasPage.Width * System.Convert.ToDouble(UpDownDaysColumns.Value) / 400);
            m_DateControl.SetDates(m_nYear, m_nMonth, false);
            CheckShowWeekNumbers.IsChecked = m_DateControl.m_bShowWeekNumbers;
            CheckShowWeekNumbers.IsEnabled = true;
            // The split option is offered only for layouts 1 and 2 when the date control is shown,
            // and never for types 3 and 4.
            if (m_nProductType.Equals((byte)3) || m_nProductType.Equals((byte)4))
                CheckmatrixSplitt.Visibility = System.Windows.Visibility.Collapsed;
            else
                CheckmatrixSplitt.Visibility = (m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl.m_bShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            m_bUpdateControlsRunning = false;
            SetDateControl(false);
            SetDateControl02(false);
            UpdateControls();
            SaveUndoSettings(false);
        }

        private void ButtonDataLayout02_Click(object sender, RoutedEventArgs e)
        {
            m_bUpdateControlsRunning = true;
            m_DateControl.m_bSplit = false;
            CheckmatrixSplitt.IsChecked = false;
            m_DateControl.m_nLayout = m_DateControl02.m_nLayout = 2;
            // The row value is 400 divided by the count: 34 gives 11, and type 4 with 17 gives 23.
            int nZeilen = 34;
            if (m_nProductType.Equals((byte)4))
                nZeilen = 17;
            UpDownDaysRows.Value = 400 / nZeilen;
            m_DateControl.SetDates(m_nYear, m_nMonth, false);
            // A landscape canvas gets a column value of 12; portrait or square gets 22.
            if (CanvasPage.Width > CanvasPage.Height)
                UpDownDaysColumns.Value = 12;
            else
                UpDownDaysColumns.Value = 22;
            UpDownDaysPosY.Value = 7;
            // The vertical position is a percentage of the canvas height: 7 on a canvas 1000 high
            // gives 70.
            m_DateControl.m_PosY = CanvasPage.Height * System.Convert.ToDouble(UpDownDaysPosY.Value) / 100;
            CheckShowWeekNumbers.IsChecked = m_DateControl.m_bShowWeekNumbers;
            CheckShowWeekNumbers.IsEnabled = true;
            if (m_nProductType.Equals((byte)3) || m_nProductType.Equals((byte)4))
                CheckmatrixSplitt.Visibility = System.Windows.Visibility.Collapsed;
            else
                CheckmatrixSplitt.Visibility = (m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl.m_bShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            m_bUpdateControlsRunning = false;
            SetDateControl(false);
            SetDateControl02(false);
            UpdateControls();
            SaveUndoSettings(false);
        }

        private void ButtonDataLayout03_Click(object sender, RoutedEventArgs e)
        {
            m_bUpdateControlsRunning = true;
            m_DateControl.m_nLayout = 3;
            UpDownDaysColumns.Value = 26;
            m_DateControl.m_dColumnWidth = CanvasPage.Width * System.Convert.ToDouble(UpDownDaysColumns.Value) / 400;
            m_DateControl.m_dRowHeight = CanvasPage.Height * System.Convert.ToDouble(UpDownDaysRows.Value) / 400;
            m_DateControl.SetDates(m_nYear, m_nMonth, false);
            // Layout 3 turns week numbers off and disables the checkbox, so they cannot be
            // switched back on in this layout.
            CheckShowWeekNumbers.IsChecked = false;
            CheckShowWeekNumbers.IsEnabled = false;
            CheckDayNamesColor_LikeNumbers.Visibility = System.Windows.Visibility.Collapsed;
            CheckDayNamesColor_LikeNumbers.IsChecked = false;
            m_DateControl.m_bDayNamesColor_LikeNumbers = false;
            CheckmatrixSplitt.Visibility = System.Windows.Visibility.Collapsed;
            CheckmatrixSplitt.IsChecked = false;
            SetDateControl02(false);
            m_bUpdateControlsRunning = false;
            UpdateControls();
            SetDateControl(false);
            SaveUndoSettings(false);
        }

        // ------------------
        // split date control
        // ------------------
        private void CheckmatrixSplitt_Click(object sender, RoutedEventArgs e)
        {
            // Both date controls are focused and brought forward, the second last, so the Z-index
            // shown is that of the second.
            DeactivateAllObjects();
            m_DateControl.m_bHasFocus = true;
            m_DateControl.UpdateActivation();
            BringObject2Front(m_DateControl.m_nZIndex);
            m_DateControl02.m_bHasFocus = true;
            m_DateControl02.UpdateActivation();
            BringObject2Front(m_DateControl02.m_nZIndex);
            InfoObjectZIndex.Text = "Z-Index: " + m_DateControl02.m_nZIndex.ToString();

            // The split state comes from the checkbox; turning split off first resets the first
            // control through SetDateControl01AfterNoSplit.
            m_DateControl.m_bSplit = CheckmatrixSplitt.IsChecked.Value;
            if (!m_DateControl.m_bSplit)
                SetDateControl01AfterNoSplit();
            SetDateControl(false);
            SetDateControl02(false);
            // The first control's right edge is computed as a percentage: with PosXRel 10,
            // ActualWidth 300 and a canvas 1000 wide, dWidthRel is 30 and dPosXRelNeu is 40.
            double dWidthRel = m_DateControl.ActualWidth / CanvasPage.Width * 100;
            double dPosXRelNeu = m_DateControl.m_PosXRel + dWidthRel;
            if (m_DateControl.m_bSplit)
            {
                // The second control inherits horizontal centring from the first, in the object
                // and on the checkbox.
                m_DateControl02.m_bCenterX = m_DateControl.m_bCenterX;
                CheckDays02CenterX.IsChecked = CheckDaysCenterX.IsChecked;
                // UpdateControls runs once with the first control focused and once with the
                // second, leaving the second focused before activation is refreshed.
                m_DateControl.m_bHasFocus = true;
                m_DateControl02.m_bHasFocus = false;
                UpdateControls();
                m_DateControl.m_bHasFocus = false;
                m_DateControl02.m_bHasFocus = true;
                UpdateControls();
                UpdateActivation(true);
                // Layout 2 stacks the parts at the same X; layout 1 places the second one point
                // right of the first's right edge, e.g. 41 in the example above.
                if (m_DateControl.m_nLayout.Equals(2))              // untereinander
                {
                    UpDownDays02PosX.Value = m_DateControl02.m_PosXRel = m_DateControl.m_PosXRel;
                }
                else if (m_DateControl.m_nLayout.Equals(1))         // nebeneinander
                {
                    UpDownDays02PosX.Value = m_DateControl02.m_PosXRel = dPosXRelNeu + 1;
                }
                m_DateControl02.SetPosX(m_DateControl02.m_PosXRel);

                // For layout 2 the second part starts where the first ends: PosYRel 20 plus a
                // height of 25% gives 45.
                if (m_DateControl.m_nLayout.Equals(2))              // untereinander
                {
                    double dHeightRel = m_DateControl.ActualHeight / CanvasPage.Height * 100;
                    double dPosYRelNeu = m_DateControl.m_PosYRel + dHeightRel;
                    UpDownDays02PosY.Value = m_DateControl02.m_PosYRel = dPosYRelNeu; ;
                }
                else if (m_DateControl.m_nLayout.Equals(1))         // nebeneinander
                {
                    // For layout 1 above 40%, the second part takes the first's Y and the first
                    // moves up 10, so 50 becomes 40 and 50; otherwise the second sits 10 below, so
                    // 20 gives 30.
                    if (m_DateControl.m_PosYRel > 40)
                    {
                        UpDownDays02PosY.Value = m_DateControl02.m_PosYRel = m_DateControl.m_PosYRel;
                        UpDownDaysPosY.Value = m_DateControl.m_PosYRel = m_DateControl.m_PosYRel - 10;
                    }
                    else
                    {
                        UpDownDays02PosY.Value = m_DateControl02.m_PosYRel = m_DateControl.m_PosYRel + 10;
                    }
                }
                m_DateControl02.SetPosY(m_DateControl02.m_PosYRel);
                InfoObjectZIndex.Text = "Z-Index: " + m_DateControl02.m_nZIndex.ToString();
            }
            else
            {
                UpdateControls();
            }
            // The days expander is opened and the background expander closed, so the date settings
            // are in view after the change.
            ExpanderBackground.IsExpanded = false;
            ExpanderDays.IsExpanded = true;
        }
        private void UpDownDays02PosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // This handler also returns early when m_bUpdateControls is false.
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;
            // An empty entry arrives as null; the user is told and the old value is put back.
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                UpDownDays02PosX.Value = System.Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                if (CanvasPage == null || UpDownDaysPosX == null)
                    return;

                // The position is read from the control itself, not from e.NewValue; the panel is
                // then refreshed and an undo state saved.
                m_DateControl02.SetPosX(System.Convert.ToDouble(UpDownDays02PosX.Value));
                UpdateControls();
                SaveUndoSettings(false);

                // Moving the second part while the first still has focus moves the focus to the
                // second part.
                if (m_DateControl.m_bSplit && m_DateControl.m_bHasFocus)
                {
                    m_DateControl.m_bHasFocus = false;
                    m_DateControl02.m_bHasFocus = true;
                    if(m_bUpdateControls)
                        UpdateActivation(true);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged under the handler's name and not rethrown.
                AddError("UpDownDays02PosX_ValueChanged", ex.Message);
            }
        }
        private void UpDownDays02PosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            // Same null handling as for X: warn, restore the old value and stop.
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                UpDownDays02PosY.Value = System.Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                // Unlike the X handler, there is no null check on CanvasPage here before the
                // position is set.
                m_DateControl02.SetPosY(System.Convert.ToDouble(UpDownDays02PosY.Value));
                UpdateControls();
                SaveUndoSettings(false);

                if (m_DateControl.m_bSplit && m_DateControl.m_bHasFocus)
                {
                    m_DateControl.m_bHasFocus = false;
                    m_DateControl02.m_bHasFocus = true;
                    if (m_bUpdateControls)
                        UpdateActivation(true);
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownDays02PosY_ValueChanged", ex.Message);
            }
        }
    }
}
