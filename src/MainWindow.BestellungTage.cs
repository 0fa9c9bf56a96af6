/*
 * Checks a calendar or card project for leftover placeholder content before upload, and handles
 * the order, day-layout and split-matrix controls of the main window. CheckDefaultObjects walks
 * every page in the ordered range (and the cover if one is ordered). For each page it sets
 * m_nMonth/m_nYear, reloads the page settings and then inspects ArrayTexts and ArrayImages, asking
 * the user whether to abort at each finding. The order handlers share one pattern: they skip while
 * m_bInitReady is false or m_bUpdateControlsRunning is set, let CheckTimespan veto the change, and
 * then refresh the price overview. The layout buttons raise m_bUpdateControlsRunning while they
 * write the up-down controls, so the handlers here that test it ignore those writes; they then
 * resync both date controls and store an undo step.
 */
using System;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using Xceed.Wpf.Toolkit;
using FileDialog = Microsoft.Win32.FileDialog;
using Microsoft.Win32;

namespace Designer
{
    public partial class MainWindow : Window
    {
        #region "------------------Prüfen vor dem Upload-------------------------"

        /// <summary>
        /// Returns false only when the user answers Yes to an abort prompt; in every other case it
        /// returns true, including when checking is off or the range spans more than two years. It
        /// leaves m_nMonth and m_nYear on the last page it inspected (month 0 after a cover check),
        /// so callers that rely on the current page must set them again.
        /// </summary>
        private bool CheckDefaultObjects()
        {
            // IsChecked is a bool?, so an unchecked box gives !false == true and skips all checks,
            // while a checked or indeterminate (null) box falls through because !null is null and
            // null == true is false.
            if (!CheckTestPagesBeforeUpload.IsChecked == true) return true;

            Int32 nYearStart = 0;
            Int32 nYearEnd = 0;
            Boolean bCheckCover = false;
            Int32 nCoverYear = 0;
            Int32 nMonthStart = 0;
            Int32 nMonthEnd = 0;

            // Product types below 10 take the range from the order controls. For Kalenderbuch,
            // pages count two per month, so start month 3 becomes page 5 here; the loop below
            // recomputes both bounds per year anyway.
            if (m_nProductType < 10)
            {
                nYearStart = Convert.ToInt32(RadioOrderYearStart.Value);
                nYearEnd = Convert.ToInt32(RadioOrderYearEnd.Value);
                bCheckCover = CheckPrintCover.IsChecked == true;
                nCoverYear = Convert.ToInt32(RadioOrderYearCover.Value);
                nMonthStart = Convert.ToInt32(RadioOrderMonthStart.Value);
                nMonthEnd = Convert.ToInt32(RadioOrderMonthEnd.Value);

                if (m_nProductType.Equals(Designer.Product.Kalenderbuch))
                {
                    nMonthStart = nMonthStart * 2 - 1;
                }
            }
            else if (m_nProductType.Equals(Designer.Product.Schreibunterlage) || m_nProductType.Equals(Designer.Product.Tischunterlage) || m_nProductType.Equals(Designer.Product.Grusskarte))
            {
                // These products are checked only within m_nYear, with no cover. Any other product
                // type of 10 or more keeps every bound at zero, so the loops run once, with year 0
                // and month 0.
                nYearStart = nYearEnd = m_nYear;
                bCheckCover = false;
                nMonthStart = Convert.ToInt32(RadioOrderMonthStart.Value);
                nMonthEnd = Convert.ToInt32(RadioOrderMonthEnd.Value);
            }
            else if (m_nProductType.Equals(Designer.Product.Adventskalender))
            {
                // Advent calendar pages 1 to 19 are checked, plus the cover in m_nYear. The
                // messages below name page n as day n+5, so page 1 is "6.Dezember" and page 19 is
                // "24.Dezember".
                nYearStart = nYearEnd = m_nYear;
                bCheckCover = true;
                nCoverYear = m_nYear;
                nMonthStart = 1;
                nMonthEnd = 19;
            }

            // If nYearEnd is below nYearStart the loop body never runs, and with it the cover
            // check is skipped unless m_nYear already equals the cover year.
            for (Int32 nYear = nYearStart; nYear <= nYearEnd; nYear++)
            {
                if (m_nProductType < 10)
                {
                    // A single year uses the chosen months as they stand. For Kalenderbuch, months
                    // 2 to 4 become pages 3 to 8.
                    if (nYearStart.Equals(nYearEnd))
                    { // nur vollständiges Jahr hintereinander
                        nMonthStart = Convert.ToInt32(RadioOrderMonthStart.Value);
                        nMonthEnd = Convert.ToInt32(RadioOrderMonthEnd.Value);

                        if (m_nProductType.Equals(Designer.Product.Kalenderbuch))
                        {
                            nMonthStart = nMonthStart * 2 - 1;
                            nMonthEnd = nMonthEnd * 2;
                        }
                    }
                    else if (nYearStart.Equals(nYearEnd - 1))
                    { // über 2 Jahre
                        // In a two-year order the first year runs from the start month to the year
                        // end (page 24 for Kalenderbuch, month 12 otherwise) and the second year
                        // runs from 1 to the end month.
                        if (nYear.Equals(nYearStart))
                        {
                            nMonthStart = Convert.ToInt32(RadioOrderMonthStart.Value); // und bis Ende des Jahres
                            nMonthEnd = m_nProductType.Equals(Designer.Product.Kalenderbuch) ? 24 : 12;
                            if (m_nProductType.Equals(Designer.Product.Kalenderbuch))
                            {
                                nMonthStart = nMonthStart * 2 - 1;
                            }
                        }
                        else
                        {
                            nMonthStart = 1; // Anfang des Jahres und
                            nMonthEnd = Convert.ToInt32(RadioOrderMonthEnd.Value);
                            if (m_nProductType.Equals(Designer.Product.Kalenderbuch))
                            {
                                nMonthEnd *= 2;
                            }
                        }
                    }
                    else
                    {
                        // Spans of three or more years return true at once, so no page and no
                        // cover gets checked.
                        return true; // zuviele Jahre überprüfen
                    }
                }

                for (Int32 nMonth = nMonthStart; nMonth <= nMonthEnd; nMonth++)
                {
                    // The page under test is selected by writing these fields, which the settings
                    // reload and the image file names below both read.
                    m_nMonth = nMonth;
                    m_nYear = nYear;
                    String strM = m_nMonth.ToString();
                    // Zero-pads the displayed number, so 5 shows as "05" and 12 stays "12"; the
                    // image file name below uses the unpadded value.
                    if (m_nMonth < 10) strM = "0" + strM;

                    // These product types label pages without a year, and the others add "/year".
                    if (m_nProductType.Equals(Designer.Product.Kalendermotiv) || m_nProductType.Equals(Designer.Product.Schreibunterlage) || m_nProductType.Equals(Designer.Product.Tischunterlage))
                    {
                        AddUploadInfoListBox("Überprüfe Seite " + strM, 0);
                    }
                    else
                    {
                        AddUploadInfoListBox("Überprüfe Seite " + strM + "/" + m_nYear.ToString(), 0);
                    }
                    DoEvents(true);

                    GetSettingsFromXML("CalendarSettings.xml", false, false, false);

                    // Each visible text still holding the placeholder gets its own prompt, so a
                    // page with two such texts can ask twice; answering No just moves on to the
                    // next element.
                    foreach (MyTextControl textElement in ArrayTexts)
                    {
                        if (textElement.Visibility.Equals(Visibility.Visible) && textElement.GetText().Contains("Hier Text einfügen"))
                        {
                            // The initial Yes is always replaced, because one of the four branches
                            // below always assigns the result.
                            MessageBoxResult result = MessageBoxResult.Yes;

                            String strF = "Möchten Sie die Übertragung abbrechen und diese Seite korrigieren?";
                            if (m_nProductType.Equals(Designer.Product.Adventskalender))
                            {
                                result = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Auf der Seite " + (nMonth + 5).ToString() + ".Dezember befindet sich noch der Standardtext 'Hier Text einfügen'!\n" + strF, "Bearbeitungsfehler", MessageBoxButton.YesNo, MessageBoxImage.Error);
                            }
                            else if (m_nProductType.Equals(Designer.Product.Kalendermotiv) || m_nProductType.Equals(Designer.Product.Schreibunterlage) || m_nProductType.Equals(Designer.Product.Tischunterlage))
                            {
                                result = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Auf der Seite " + nMonth.ToString() + " befindet sich noch der Standardtext 'Hier Text einfügen'!\n" + strF, "Bearbeitungsfehler", MessageBoxButton.YesNo, MessageBoxImage.Error);
                            }
                            else if (m_nProductType.Equals(Designer.Product.Grusskarte))
                            {
                                result = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Auf Ihrer Karte befindet sich noch der Standardtext 'Hier Text einfügen'!\n" + strF, "Bearbeitungsfehler", MessageBoxButton.YesNo, MessageBoxImage.Error);
                            }
                            else
                            {
                                result = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Auf der Seite " + nMonth.ToString() + "/" + nYear.ToString() + " befindet sich noch der Standardtext 'Hier Text einfügen'!\n" + strF, "Bearbeitungsfehler", MessageBoxButton.YesNo, MessageBoxImage.Error);
                            }

                            if (result == MessageBoxResult.Yes)
                            {
                                return false;
                            }
                        }
                    }

                    // nImage counts every element, hidden ones included, so the index in the file
                    // name matches the element's position in ArrayImages; if element 2 is hidden,
                    // element 3 is still looked up as image_<year>_<month>_3.png.
                    Int32 nImage = 0;
                    foreach (MyImageControl imageElement in ArrayImages)
                    {
                        if (imageElement.Visibility.Equals(Visibility.Visible))
                        {
                            // A visible image counts as still showing the default picture when no
                            // stored PNG exists for its page and index in the user's isolated
                            // store.
                            using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                String strPicFileName = this.m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + nImage.ToString() + ".png";
                                if (!myIsolatedStorage.FileExists(strPicFileName))
                                {
                                    MessageBoxResult result = MessageBoxResult.Yes;

                                    String strF = "Möchten Sie die Übertragung abbrechen und diese Seite korrigieren?";
                                    if (m_nProductType.Equals(Designer.Product.Adventskalender))
                                    {
                                        result = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Auf der Seite " + (nMonth + 5).ToString() + ".Dezember befindet sich noch das Standardbild!\n" + strF, "Bearbeitungsfehler", MessageBoxButton.YesNo, MessageBoxImage.Error);
                                    }
                                    else if (m_nProductType.Equals(Designer.Product.Kalendermotiv) || m_nProductType.Equals(Designer.Product.Schreibunterlage) || m_nProductType.Equals(Designer.Product.Tischunterlage))
                                    {
                                        result = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Auf der Seite " + nMonth.ToString() + " befindet sich noch das Standardbild!\n" + strF, "Bearbeitungsfehler", MessageBoxButton.YesNo, MessageBoxImage.Error);
                                    }
                                    else if (m_nProductType.Equals(Designer.Product.Grusskarte))
                                    {
                                        result = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Auf Ihrer Karte befindet sich noch das Standardbild!\n" + strF, "Bearbeitungsfehler", MessageBoxButton.YesNo, MessageBoxImage.Error);
                                    }
                                    else
                                    {
                                        result = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Auf der Seite " + nMonth.ToString() + "/" + nYear.ToString() + " befindet sich noch das Standardbild!\n" + strF, "Bearbeitungsfehler", MessageBoxButton.YesNo, MessageBoxImage.Error);
                                    }
                                    if (result == MessageBoxResult.Yes)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        nImage++;
                    }
                }
            }

            // m_nYear now holds the last year the loop visited, so with an order covering two
            // years and cover year equal to the second year the cover is checked, but with cover
            // year equal to the first year it is not. For the Advent calendar the cover year
            // equals m_nYear, so the cover is checked whenever the loop left m_nYear unchanged.
            if (bCheckCover && nCoverYear.Equals(m_nYear))
            {
                if (m_nProductType.Equals(Designer.Product.Kalendermotiv) || m_nProductType.Equals(Designer.Product.Schreibunterlage) || m_nProductType.Equals(Designer.Product.Tischunterlage))
                {
                    AddUploadInfoListBox("Überprüfe Seite 00", 0);
                }
                else
                {
                    AddUploadInfoListBox("Überprüfe Seite 00/" + m_nYear.ToString(), 0);
                }

                // Month 0 denotes the cover page; it selects the cover for the reload below and
                // gives file names of the form image_<year>_0_<index>.png.
                m_nMonth = 0;

                GetSettingsFromXML("CalendarSettings.xml", false, false, false);

                foreach (MyTextControl textElement in ArrayTexts)
                {
                    if (textElement.Visibility.Equals(Visibility.Visible) && textElement.GetText().Contains("Hier Text einfügen"))
                    {
                        String strF = "Möchten Sie die Übertragung abbrechen und diese Seite korrigieren?";
                        MessageBoxResult result = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Auf dem Deckblatt " + m_nYear.ToString() + " befindet sich noch der Standardtext 'Hier Text einfügen'!\n" + strF, "Bearbeitungsfehler", MessageBoxButton.YesNo, MessageBoxImage.Error);

                        if (result == MessageBoxResult.Yes)
                        {
                            return false;
                        }
                    }
                }

                // The same index rule applies as for pages: hidden elements still advance nImage.
                Int32 nImage = 0;
                foreach (MyImageControl imageElement in ArrayImages)
                {
                    if (imageElement.Visibility.Equals(Visibility.Visible))
                    {
                        using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            String strPicFileName = this.m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + nImage.ToString() + ".png";
                            if (!myIsolatedStorage.FileExists(strPicFileName))
                            {
                                String strF = "Möchten Sie die Übertragung abbrechen und diese Seite korrigieren?";
                                MessageBoxResult result = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Auf dem Deckblatt befindet sich noch das Standardbild!\n" + strF, "Bearbeitungsfehler", MessageBoxButton.YesNo, MessageBoxImage.Error);
                                if (result == MessageBoxResult.Yes)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    nImage++;
                }
            }

            return true;
        }

        #endregion // Prüfen vor dem Upload

        #region "----------------------IntegerUpDown Handling----------------------"

        /// <summary>
        /// All order handlers below drop events during initialisation and during programmatic
        /// control updates. If CheckTimespan returns false, the price overview is left as it was.
        /// </summary>
        private void RadioOrderMonthStart_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning) return;

            if (!CheckTimespan()) return;

            UpdatePriceOverview();
        }

        private void RadioOrderYearStart_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning) return;

            if (!CheckTimespan()) return;

            // For product type 2 the end year is forced to the new start year, so the order stays
            // within one year. If the value changes, the Xceed control raises the end-year
            // handler, which runs its own check and price update before this one runs again.
            if (m_nProductType == 2)
            {
                RadioOrderYearEnd.Value = Convert.ToInt32(e.NewValue);
            }

            UpdatePriceOverview();
        }

        private void RadioOrderMonthEnd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning) return;

            if (!CheckTimespan()) return;

            UpdatePriceOverview();
        }

        private void RadioOrderYearEnd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning) return;

            if (!CheckTimespan()) return;

            UpdatePriceOverview();
        }

        private void CheckPrintCover_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning) return;

            if (!CheckTimespan()) return;

            UpdatePriceOverview();
        }

        private void RadioOrderYearCover_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning) return;

            if (!CheckTimespan()) return;

            UpdatePriceOverview();
        }

        /// <summary>
        /// Unlike the handlers above, this one does not test m_bUpdateControlsRunning, so
        /// programmatic changes to the quantity also recalculate the price.
        /// </summary>
        private void NumericAnzahlProducts_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady) return;

            if (!CheckTimespan()) return;

            UpdatePriceOverview();
        }

        #endregion // IntegerUpDown Handling

        #region "------------------------Bestellung-----------------------------"

        private void ComboCalendarPremiumEco_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady) return;

            // Premium shows the paper choice, and Eco shows the fixed album paper text in its
            // place.
            ComboPaper.Visibility = ComboItemCalendarPremium.IsSelected ? Visibility.Visible : Visibility.Collapsed;
            TextPaperAlbum.Visibility = ComboItemCalendarEco.IsSelected ? Visibility.Visible : Visibility.Collapsed;

            UpdatePriceOverview();
        }

        private void ComboPaper_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady) return;

            // Glossy, lustre and silk show the back-side note, and the two cardboard weights show
            // the cardboard note; any other paper hides both.
            InfoRueckseitePearl.Visibility = (ItemPaperGlossy.IsSelected || ItemPaperLustre.IsSelected || ItemPaperSilk.IsSelected) ? Visibility.Visible : Visibility.Collapsed;

            InfoKarton.Visibility = (ItemPaperKarton230.IsSelected || ItemPaperKarton305.IsSelected) ? Visibility.Visible : Visibility.Collapsed;

            // Only greeting cards recalculate the price on a paper change; the other products
            // leave the price overview untouched here.
            if (m_nProductType.Equals(Designer.Product.Grusskarte))
            {
                UpdatePriceOverviewGrusskarte();
            }
        }

        private void ComboBindungUse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bInitReady) return;

            // Expects every item to be a ComboBoxItem; its displayed content "keine" hides the
            // binding colour choice, and any other entry shows it.
            String strUse = (ComboBindungUse.SelectedItem as ComboBoxItem).Content.ToString();
            TextBindungFarbe.Visibility = ComboBindungFarbe.Visibility = Visibility.Visible;
            if (strUse.Equals("keine"))
            {
                TextBindungFarbe.Visibility = ComboBindungFarbe.Visibility = Visibility.Collapsed;
            }

            // Calls the discount-stage update rather than the full UpdatePriceOverview used
            // elsewhere.
            UpdatePriceOverviewAfterRabatt();

            if (m_nProductType == 2)
            {
                UpdateOrderSettings();
            }
        }

        /// <summary>
        /// Runs only when the radio becomes checked. Switching between wall and desk calendar
        /// therefore fires the handler of the newly chosen one.
        /// </summary>
        private void RadioWandkalender_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (!CheckTimespan()) return;

            UpdatePriceOverview();
        }

        private void RadioTischkalender_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (!CheckTimespan()) return;

            UpdatePriceOverview();
        }

        private void CheckFolie_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady) return;

            if (!CheckTimespan()) return;

            UpdatePriceOverview();
        }

        #endregion // "Bestellung"

        #region "-----------------------Tage-----------------------------------"

        /// <summary>
        /// Layout 0. UpDownDaysColumns is read as 400ths of the page width, so 44 on an 800-wide
        /// canvas gives a column width of 88. The row height comes from the current rows value in
        /// the same way.
        /// </summary>
        private void ButtonDataLayout00_Click(object sender, RoutedEventArgs e)
        {
            m_bUpdateControlsRunning = true;

            m_DateControl.m_nLayout = 0;
            UpDownDaysColumns.Value = 44;
            m_DateControl.m_dColumnWidth = CanvasPage.Width * Convert.ToDouble(UpDownDaysColumns.Value) / 400;
            m_DateControl.m_dRowHeight = CanvasPage.Height * Convert.ToDouble(UpDownDaysRows.Value) / 400;
            // SetDates is called after width and height are set, so it works with the new cell
            // sizes.
            m_DateControl.SetDates(m_nYear, m_nMonth, false, false);

            CheckShowWeekNumbers.IsChecked = m_DateControl.m_bShowWeekNumbers;
            CheckShowWeekNumbers.IsEnabled = true;
            // Layout 0 hides and clears the day-name colour option and the split option, so the
            // split state is reset both in the checkbox and in m_DateControl.
            CheckDayNamesColor_LikeNumbers.Visibility = Visibility.Hidden;
            CheckDayNamesColor_LikeNumbers.IsChecked = false;
            m_DateControl.m_bDayNamesColor_LikeNumbers = false;

            CheckmatrixSplitt.Visibility = Visibility.Hidden;
            CheckmatrixSplitt.IsChecked = false;

            // Aufspaltung gleichziehen
            SetDateControl02(false);

            // The flag is cleared before UpdateControls so that the panel refresh proceeds
            // normally.
            m_bUpdateControlsRunning = false;

            UpdateControls();

            SetDateControl(false);

            SaveUndoSettings(false);
        }

        /// <summary>
        /// Layout 1 turns splitting off and sets both date controls to layout 1.
        /// </summary>
        private void ButtonDataLayout01_Click(object sender, RoutedEventArgs e)
        {
            m_bUpdateControlsRunning = true;

            // Aufspaltung aus
            m_DateControl.m_bSplit = false;
            CheckmatrixSplitt.IsChecked = false;

            m_DateControl.m_nLayout = m_DateControl02.m_nLayout = 1;
            // Column value = 400 / nX with integer division: 31 gives 12, type 4 (nX 10) gives 40,
            // Kalenderbuch (nX 20) gives 20. On a 1000-wide canvas, 12 then means a column width
            // of 30.
            Int32 nX = 31;
            if (m_nProductType == 4)
            {
                nX = 10;
            }
            else if (m_nProductType.Equals(Designer.Product.Kalenderbuch))
            {
                nX = 20;
            }
            UpDownDaysColumns.Value = 400 / nX;
            m_DateControl.SetColumnWidth(CanvasPage.Width * Convert.ToDouble(UpDownDaysColumns.Value) / 400);
            m_DateControl.SetDates(m_nYear, m_nMonth, false, false);

            CheckShowWeekNumbers.IsChecked = m_DateControl.m_bShowWeekNumbers;
            CheckShowWeekNumbers.IsEnabled = true;

            if (m_nProductType.Equals(Designer.Product.Kalenderbuch) || m_nProductType == 4)
            {
                CheckmatrixSplitt.Visibility = Visibility.Hidden;
            }
            else
            {
                // The split option is offered only for layouts 1 and 2 while the date block is
                // shown. Otherwise it is collapsed, and for Kalenderbuch and type 4 it is only
                // hidden.
                CheckmatrixSplitt.Visibility = (m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
            }

            m_bUpdateControlsRunning = false;

            SetDateControl(false);

            SetDateControl02(false);

            UpdateControls();

            SaveUndoSettings(false);
        }

        /// <summary>
        /// Layout 2 turns splitting off and sets both date controls to layout 2.
        /// </summary>
        private void ButtonDataLayout02_Click(object sender, RoutedEventArgs e)
        {
            m_bUpdateControlsRunning = true;

            // Aufspaltung aus
            m_DateControl.m_bSplit = false;
            CheckmatrixSplitt.IsChecked = false;

            m_DateControl.m_nLayout = m_DateControl02.m_nLayout = 2;
            // Rows value = 400 / nY with integer division: 34 gives 11, and type 4 (nY 17) gives
            // 23.
            Int32 nY = 34;
            if (m_nProductType == 4)
            {
                nY = 17;
            }
            UpDownDaysRows.Value = 400 / nY;
            // Unlike layouts 0, 1 and 3, no cell size is assigned before SetDates; only the rows
            // control has been updated at this point.
            m_DateControl.SetDates(m_nYear, m_nMonth, false, false);

            // Landscape pages get column value 12 and portrait or square pages 22, both written
            // after SetDates.
            if (CanvasPage.Width > CanvasPage.Height)
            {
                UpDownDaysColumns.Value = 12;
            }
            else
            {
                UpDownDaysColumns.Value = 22;
            }
            UpDownDaysPosY.Value = 7;
            // UpDownDaysPosY is a percentage of page height, so 7 on a 600-high canvas puts the
            // block at 42.
            m_DateControl.m_PosY = CanvasPage.Height * Convert.ToDouble(UpDownDaysPosY.Value) / 100;

            CheckShowWeekNumbers.IsChecked = m_DateControl.m_bShowWeekNumbers;
            CheckShowWeekNumbers.IsEnabled = true;

            if (m_nProductType.Equals(Designer.Product.Kalenderbuch) || m_nProductType == 4)
            {
                CheckmatrixSplitt.Visibility = Visibility.Hidden;
            }
            else
            {
                CheckmatrixSplitt.Visibility = (m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
            }

            m_bUpdateControlsRunning = false;

            SetDateControl(false);

            SetDateControl02(false);

            UpdateControls();

            SaveUndoSettings(false);
        }

        /// <summary>
        /// Layout 3 uses column value 26 and disables week numbers, clearing them in the checkbox;
        /// the split option is hidden and cleared as in layout 0.
        /// </summary>
        private void ButtonDataLayout03_Click(object sender, RoutedEventArgs e)
        {
            m_bUpdateControlsRunning = true;

            m_DateControl.m_nLayout = 3;
            UpDownDaysColumns.Value = 26;
            m_DateControl.m_dColumnWidth = CanvasPage.Width * Convert.ToDouble(UpDownDaysColumns.Value) / 400;
            m_DateControl.m_dRowHeight = CanvasPage.Height * Convert.ToDouble(UpDownDaysRows.Value) / 400;
            m_DateControl.SetDates(m_nYear, m_nMonth, false, false);

            CheckShowWeekNumbers.IsChecked = false;
            CheckShowWeekNumbers.IsEnabled = false;
            CheckDayNamesColor_LikeNumbers.Visibility = Visibility.Hidden;
            CheckDayNamesColor_LikeNumbers.IsChecked = false;
            m_DateControl.m_bDayNamesColor_LikeNumbers = false;

            CheckmatrixSplitt.Visibility = Visibility.Hidden;
            CheckmatrixSplitt.IsChecked = false;

            // Aufspaltung gleichziehen
            SetDateControl02(false);

            m_bUpdateControlsRunning = false;

            UpdateControls();

            SetDateControl(false);

            SaveUndoSettings(false);
        }

        /// <summary>
        /// Both date controls get focus and are raised to the front before the split state changes,
        /// so both stay visible and selectable above the other page objects.
        /// </summary>
        private void CheckmatrixSplitt_Click(object sender, RoutedEventArgs e)
        {
            DeactivateAllObjects();

            m_DateControl.m_bHasFocus = true;
            m_DateControl.UpdateActivation();
            BringObject2Front(m_DateControl.m_nZIndex);
            m_DateControl02.m_bHasFocus = true;
            m_DateControl02.UpdateActivation();
            BringObject2Front(m_DateControl02.m_nZIndex);

            // Turning the split off hands control back to the first matrix through
            // SetDateControl01AfterNoSplit before both controls are laid out again.
            m_DateControl.m_bSplit = (Boolean)CheckmatrixSplitt.IsChecked;
            if (!m_DateControl.m_bSplit)
            {
                SetDateControl01AfterNoSplit();
            }

            SetDateControl(false);
            SetDateControl02(false);

            // horizontale Lage des ausgaltenen Kalenders bestimmen
            Double columnWidth = m_DateControl.ActualWidth / CanvasPage.Width * 100;
            Double nAbstandX = m_DateControl.m_PosXRel + columnWidth;

            if (m_DateControl.m_bSplit)
            {
                // The second matrix takes over the first one's horizontal centering, in the
                // control and in its checkbox.
                m_DateControl02.m_bCenterX = m_DateControl.m_bCenterX;
                CheckDays02CenterX.IsChecked = CheckDaysCenterX.IsChecked;

                // alle im DateControl aufgetauchten Werte nachhalten
                m_DateControl.m_bHasFocus = true;
                m_DateControl02.m_bHasFocus = false;
                UpdateControls();

                // Fokus wechselt auf "0.5-Matrix"
                m_DateControl.m_bHasFocus = false;
                m_DateControl02.m_bHasFocus = true;
                UpdateControls();

                UpdateActivation(true);

                // In the row layout the second matrix shares the first one's X; in the column
                // layout it starts 1 percent right of the first block's right edge (41 in the
                // example above).
                if (m_DateControl.m_nLayout.Equals(2)) // Tage GF Zeilenlayout
                {
                    UpDownDays02PosX.Value = m_DateControl02.m_PosXRel = m_DateControl.m_PosXRel;
                }
                else if (m_DateControl.m_nLayout.Equals(1)) // Tage GF Spaltenlayout
                {
                    // horizonal versetzt unterhalb
                    UpDownDays02PosX.Value = m_DateControl02.m_PosXRel = nAbstandX + 1;
                }
                // Any other layout leaves m_PosXRel as it was and just re-applies it.
                m_DateControl02.SetPosX(m_DateControl02.m_PosXRel);

                if (m_DateControl.m_nLayout.Equals(2)) // Tage GF Zeilenlayout
                {
                    // vertikaler Abstand vom DateControl
                    Double rowHeight = m_DateControl.ActualHeight / CanvasPage.Height * 100;
                    // nAbstandY is the first block's bottom edge in percent of page height, so the
                    // second block starts directly below it.
                    Double nAbstandY = m_DateControl.m_PosYRel + rowHeight;

                    // vertikal versetzt unterhalb   
                    UpDownDays02PosY.Value = m_DateControl02.m_PosYRel = nAbstandY;
                }
                else if (m_DateControl.m_nLayout.Equals(1)) // Tage GF Spaltenlayout
                {
                    // In the column layout, a first block lower than 40 percent (e.g. 50) hands
                    // its Y to the second block and moves up 10 to 40. A higher one (e.g. 20)
                    // stays, and the second block goes 10 lower to 30.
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
            }
            else
            {
                // With splitting off, one refresh is enough, since only the first matrix remains.
                UpdateControls();
            }

            // Switches the side panel to the day settings, where the split controls live.
            ExpanderBackground.IsExpanded = false;
            ExpanderDays.IsExpanded = true;
        }

        /// <summary>
        /// Handles the second matrix's X; it runs only outside initialisation and programmatic
        /// updates and while m_bUpdateControls allows updates.
        /// </summary>
        private void UpDownDays02PosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            // An emptied field shows an error and restores the previous value. That assignment can
            // raise this handler again with a non-null value.
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownDays02PosX.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                // Returns quietly when either named element is null, before any position change.
                if (null == CanvasPage || null == UpDownDaysPosX) return;

                m_DateControl02.SetPosX(Convert.ToDouble(UpDownDays02PosX.Value));

                // Änderungen vom m_DateControl.02 an m_DateControl übermitteln
                UpdateControls();

                SaveUndoSettings(false);

                // Fokus auf den 0.5-Kalender wechseln
                if (m_DateControl.m_bSplit && m_DateControl.m_bHasFocus)
                {
                    m_DateControl.m_bHasFocus = false;
                    m_DateControl02.m_bHasFocus = true;
                    if (m_bUpdateControls)
                    {
                        UpdateActivation(true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged through AddError with the handler name and not rethrown, so
                // the UI keeps running with whatever state was reached.
                AddError("UpDownDays02PosX_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Same flow as the X handler, but with no null check on CanvasPage before SetPosY.
        /// </summary>
        private void UpDownDays02PosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls) return;
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownDays02PosY.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                // SetPosY takes the percentage from the control, not e.NewValue. After the null
                // check above, both hold the same value.
                m_DateControl02.SetPosY(Convert.ToDouble(UpDownDays02PosY.Value));
                // Änderungen vom m_DateControl.02 an m_DateControl übermitteln
                UpdateControls();

                SaveUndoSettings(false);

                // Fokus auf den 0.5-Kalender wechseln
                if (m_DateControl.m_bSplit && m_DateControl.m_bHasFocus)
                {
                    m_DateControl.m_bHasFocus = false;
                    m_DateControl02.m_bHasFocus = true;
                    if (m_bUpdateControls)
                    {
                        UpdateActivation(true);
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownDays02PosY_ValueChanged", ex.Message);
            }
        }

        #endregion // "Tage"
    }
}
