/*
 * Computes and shows the order price for the current product, and checks whether the order form is
 * complete. UpdatePriceOverview first makes sure a discount keyword is held in m_strRabatt,
 * downloading it over HTTPS when none is held or the last attempt failed, and then always calls
 * UpdatePriceOverviewAfterRabatt. That method either hands off to a product-specific update method
 * or, for the remaining product types, counts pages over the chosen range, checks each page with
 * IsPageInXML, prices the pages by size and options, and fills the price text blocks. It stores
 * whether every page was found in m_bOrderDataOK before calling CheckOrderData, which validates
 * the address and consent fields and shows the order buttons only when both that flag and its own
 * checks pass. CheckTimespan separately rejects a range whose start lies after its end, using a
 * message box.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Markup;
using WinSCP;
using System.Net;
using System.Net.Mail;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.Toolkit;
using Ical.Net;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Management;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Interop;

namespace Designer
{
    /// <summary>
    /// Logik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Recalculates the price for the product selected by m_nProductType, using the discount
        /// keyword already held in m_strRabatt. Types 10, 12, 11 and 20 go to their own update
        /// methods, and every other type goes through the page count and size tables below. Any
        /// exception is caught and shown in a message box, and the price fields keep whatever had
        /// been written to them by then.
        /// </summary>
        private void UpdatePriceOverviewAfterRabatt()
        {
            try
            {
                // Types 10 and 12 set m_bOrderDataOK to true before validation, so CheckOrderData
                // judges them on the form fields alone. Types 11 and 20 leave m_bOrderDataOK at
                // whatever value it already has.
                if (m_nProductType == 10)
                {
                    m_bOrderDataOK = true;
                    CheckOrderData();
                    UpdatePriceOverviewCard();
                }
                else if (m_nProductType == 12)
                {
                    m_bOrderDataOK = true;
                    CheckOrderData();
                    UpdatePriceOverviewGrusskarte();
                }
                else if (m_nProductType == 11)
                {
                    CheckOrderData();
                    UpdatePriceOverviewPVCCard();
                }
                else if (m_nProductType == 20)
                {
                    CheckOrderData();
                    UpdatePriceOverviewCountdownCalendar();
                }
                else
                {
                    // These are the defaults when nothing below overrides them. The per-page price
                    // of 12.35 is kept for any page size missing from the price tables, and 3.5 is
                    // the base shipping.
                    bool bSizeKnown = true;
                    double dPrice = 12.35;
                    double dPriceShipping = 3.5;     // Kosten für Versand in Deutschland
                    double dPriceFolie = 0;
                    // nPagesOverLong starts at 1 and stays 1 when the end year lies before the
                    // start year, because none of the range branches below then matches and no
                    // page is checked.
                    int nPagesOverLong = 1;
                    int nMonthStart = System.Convert.ToInt32(RadioOrderMonthStart.Value);
                    int nYearStart = System.Convert.ToInt32(RadioOrderYearStart.Value);
                    int nMonthEnd = System.Convert.ToInt32(RadioOrderMonthEnd.Value);
                    int nYearEnd = System.Convert.ToInt32(RadioOrderYearEnd.Value);
                    int nYearCover = System.Convert.ToInt32(RadioOrderYearCover.Value);
                    // nMaxMonth is the highest value the start control allows, and it serves as
                    // the number of pages in one full year.
                    int nMaxMonth = System.Convert.ToInt32(RadioOrderMonthStart.Maximum);
                    // Type 3 counts two pages per selected unit, so the range runs from an odd
                    // first page to an even last page. For example, start 2 and end 4 with a
                    // maximum of 6 become pages 3 to 8 out of 12.
                    if (m_nProductType == 3)
                    {
                        nMonthStart = nMonthStart * 2 - 1;
                        nMonthEnd = nMonthEnd * 2;
                        nMaxMonth = nMaxMonth * 2;
                    }
                    else if (m_nProductType == 4)
                    {
                        // For type 4 the start and end values are passed to GetMyWeekOfYear, and
                        // each line break in its result is replaced by two spaces so the text fits
                        // on one line.
                        TextOrderWeekNumberStart.Text = GetMyWeekOfYear(nMonthStart, nYearStart).Replace("\n", "  ");
                        TextOrderWeekNumberEnd.Text = GetMyWeekOfYear(nMonthEnd, nYearEnd).Replace("\n", "  ");
                    }
                    // Seitenzahl
                    if (nYearStart.Equals(nYearEnd))
                    {
                        // Within one year the page count is the inclusive span, so pages 3 to 5
                        // give 3. Each page is then looked up with IsPageInXML, and the first gap
                        // ends the scan and sets bSizeKnown to false.
                        nPagesOverLong = nMonthEnd - nMonthStart + 1;
                        for (int nIndex = nMonthStart; nIndex <= nMonthEnd; nIndex++)
                        {
                            if (!IsPageInXML(nYearStart, nIndex))
                            {
                                // The message names only the year for type 2, the page for type 1,
                                // and both page and year for every other type.
                                if (m_nProductType == 2)
                                {
                                    TextIsPageInXML.Text = "Kein Eintrag für Jahr" + nYearStart.ToString();
                                }
                                else if (m_nProductType == 1)
                                {
                                    TextIsPageInXML.Text = "Kein Eintrag für Monat " + nIndex.ToString();
                                }
                                else
                                {
                                    TextIsPageInXML.Text = "Kein Eintrag für Seite " + nIndex.ToString() + " / " + nYearStart.ToString();
                                }
                                bSizeKnown = false;
                                break;
                            }
                        }
                    }
                    else if (nYearEnd == nYearStart + 1)
                    {
                        // Across one year boundary, the start year adds its pages from nMonthStart
                        // to nMaxMonth and the end year adds pages 1 to nMonthEnd. With a maximum
                        // of 12, start 11 and end 2 give 2 + 2 = 4 pages.
                        int nYearStartCount = nMaxMonth - nMonthStart + 1;
                        int nYearEndCount = nMonthEnd;
                        nPagesOverLong = nYearStartCount + nYearEndCount;
                        for (int nIndex = nMonthStart; nIndex <= nMaxMonth; nIndex++)
                        {
                            if (!IsPageInXML(nYearStart, nIndex))
                            {
                                TextIsPageInXML.Text = m_nProductType == 2 ? ("Kein Eintrag für " + nYearStart.ToString()) : ("Kein Eintrag für " + nIndex.ToString() + " / " + nYearStart.ToString());
                                bSizeKnown = false;
                                break;
                            }
                        }
                        // Both year loops run even after the first one found a gap, so the message
                        // left in TextIsPageInXML names the last gap found, not the first.
                        for (int nIndex = 1; nIndex <= nMonthEnd; nIndex++)
                        {
                            if (!IsPageInXML(nYearEnd, nIndex))
                            {
                                TextIsPageInXML.Text = m_nProductType == 2 ? ("Kein Eintrag für " + nYearEnd.ToString()) : ("Kein Eintrag für Seite " + nIndex.ToString() + " / " + nYearEnd.ToString());
                                bSizeKnown = false;
                                break;
                            }
                        }
                    }
                    else if (nYearEnd > nYearStart + 1)
                    {
                        int nYearStartCount = nMaxMonth - nMonthStart + 1;
                        int nYearEndCount = nMonthEnd;
                        // Each full year between start and end adds the pages per year (nMaxMonth)
                        // as its page count. With start year Y and end year Y+3, the two years Y+1 and
                        // Y+2 add 2 × nMaxMonth pages.
                        int nYearsInBetween = (nYearEnd - 1 - nYearStart) * nMaxMonth;
                        nPagesOverLong = nYearStartCount + nYearEndCount + nYearsInBetween;
                        // Pages are checked in the order they are counted: the rest of the start
                        // year, then every full year in between, then the end year up to
                        // nMonthEnd.
                        for (int nIndex = nMonthStart; nIndex <= nMaxMonth; nIndex++)
                        {
                            if (!IsPageInXML(nYearStart, nIndex))
                            {
                                TextIsPageInXML.Text = m_nProductType == 2 ? ("Kein Eintrag für " + nYearStart.ToString()) : ("Kein Eintrag für " + nIndex.ToString() + " / " + nYearStart.ToString());
                                bSizeKnown = false;
                                break;
                            }
                        }
                        for (int nIndex2 = nYearStart + 1; nIndex2 < nYearEnd; nIndex2++)
                        {
                            for (int nIndex3 = 1; nIndex3 <= nMaxMonth; nIndex3++)
                            {
                                if (!IsPageInXML(nIndex2, nIndex3))
                                {
                                    TextIsPageInXML.Text = m_nProductType == 2 ? ("Kein Eintrag für " + nIndex2.ToString()) : ("Kein Eintrag für " + nIndex3.ToString() + " / " + nIndex2.ToString());
                                    bSizeKnown = false;
                                    // This break leaves only the month loop, so the scan goes on
                                    // with the next middle year and a later gap replaces the
                                    // message.
                                    break;
                                }
                            }
                        }
                        for (int nIndex = 1; nIndex <= nMonthEnd; nIndex++)
                        {
                            if (!IsPageInXML(nYearEnd, nIndex))
                            {
                                TextIsPageInXML.Text = m_nProductType == 2 ? ("Kein Eintrag für " + nYearEnd.ToString()) : ("Kein Eintrag für " + nIndex.ToString() + " / " + nYearEnd.ToString());
                                bSizeKnown = false;
                                break;
                            }
                        }
                    }
                    // A printed cover is looked up as page 0 of the chosen cover year and adds one
                    // page to the count, so twelve months plus a cover give 13.
                    if (CheckPrintCover.IsChecked.Value)
                    {
                        if (!IsPageInXML(nYearCover, 0))
                        {
                            TextIsPageInXML.Text = "Kein Eintrag für Deckblatt " + nYearCover.ToString();
                            bSizeKnown = false;
                        }
                        nPagesOverLong++;
                    }
                    // m_bOrderDataOK must be set before CheckOrderData runs. While it is false,
                    // CheckOrderData keeps the missing-page message in TextIsPageInXML and hides
                    // the order buttons.
                    m_bOrderDataOK = bSizeKnown;
                    CheckOrderData();
                    // The page size becomes a "WidthxHeight" key for the tables below. A size with
                    // no matching case keeps the default per-page price and base shipping, and
                    // gets no foil surcharge.
                    string strSize = System.Convert.ToString(m_sizePage.Width) + "x" + System.Convert.ToString(m_sizePage.Height);
                    // These are the per-page prices for the premium item. Most formats are listed
                    // in both orientations so both cost the same, and some sizes also raise the
                    // base shipping to 5.5 or 8.5.
                    if (ComboItemCalendarPremium.IsSelected)
                    {
                        switch (strSize)
                        {
                            case "1228x1819":
                            case "1819x1228":
                                {
                                    dPrice = 0.4;
                                    break;
                                }
                            case "1524x2268":
                            case "2268x1524":
                                {
                                    dPrice = 0.5;
                                    break;
                                }
                            case "1819x2717":
                            case "2717x1819":
                                {
                                    dPrice = 0.75;
                                    break;
                                }
                            case "2421x3626":
                            case "3626x2421":
                                {
                                    // The lower price applies only when m_strRabatt equals
                                    // "sommer" exactly, under the ordinal, case-sensitive
                                    // comparison of string.Equals.
                                    dPrice = m_strRabatt.Equals("sommer") ? 0.85 : 0.95;
                                    break;
                                }
                            case "3626x5362":
                            case "5362x3626":
                                {
                                    dPrice = m_strRabatt.Equals("sommer") ? 1.7 : 1.9;
                                    dPriceShipping = 5.5;
                                    break;
                                }
                            case "4163x6244":
                            case "6244x4163":
                            case "4795x7193":
                            case "7193x4795":
                                {
                                    dPrice = 4.6;
                                    dPriceShipping = 8.5;
                                    break;
                                }
                            case "1228x1228":
                                {
                                    dPrice = 0.4;
                                    break;
                                }
                            case "1524x1524":
                                {
                                    dPrice = 0.45;
                                    break;
                                }
                            case "1819x1819":
                                {
                                    dPrice = 0.6;
                                    break;
                                }
                            case "3626x3626":
                                {
                                    dPrice = m_strRabatt.Equals("sommer") ? 1.1 : 1.3;
                                    dPriceShipping = 5.5;
                                    break;
                                }
                            case "6244x6244":
                            case "7193x7193":
                                {
                                    dPrice = 6.3;
                                    dPriceShipping = 8.5;
                                    break;
                                }
                            case "1228x2421":
                            case "2421x1228":
                                {
                                    dPrice = 0.45;
                                    break;
                                }
                            case "1524x3626":
                            case "3626x1524":
                                {
                                    dPrice = 0.75;
                                    break;
                                }
                            case "1819x3626":
                            case "3626x1819":
                                {
                                    dPrice = 0.8;
                                    break;
                                }
                            case "3626x7264":
                            case "7264x3626":
                                {
                                    dPrice = 2.1;
                                    dPriceShipping = 8.5;
                                    break;
                                }
                            case "1524x5362":
                            case "5362x1524":
                                {
                                    dPrice = 0.95;
                                    dPriceShipping = 5.5;
                                    break;
                                }
                            case "1819x5362":
                            case "5362x1819":
                                {
                                    dPrice = (m_strRabatt.Equals("sommer") ? 0.85 : 0.95);
                                    dPriceShipping = 5.5;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // The standard table covers fewer sizes than the premium one. A size found
                        // only in the premium table, such as 1524x2268, falls back to the default
                        // per-page price here.
                        switch (strSize)
                        {
                            case "1228x1819":
                            case "1819x1228":
                                {
                                    dPrice = 0.35;
                                    break;
                                }
                            case "1819x2717":
                            case "2717x1819":
                                {
                                    dPrice = 0.65;
                                    break;
                                }
                            case "2421x3626":
                            case "3626x2421":
                                {
                                    dPrice = 0.75;
                                    break;
                                }
                            case "3626x5362":
                            case "5362x3626":
                                {
                                    dPrice = 1.55;
                                    dPriceShipping = 5.5;
                                    break;
                                }
                            case "1819x3626":
                            case "3626x1819":
                                {
                                    dPrice = 0.7;
                                    break;
                                }
                            case "3626x7264":
                            case "7264x3626":
                                {
                                    dPrice = 2;
                                    dPriceShipping = 8.5;
                                    break;
                                }
                            case "1819x1819":
                                {
                                    dPrice = 0.5;
                                    break;
                                }
                            case "3626x3626":
                                {
                                    dPrice = 1;
                                    dPriceShipping = 5.5;
                                    break;
                                }
                        }
                    }
                    // The foil surcharge depends only on the size. It is added after the per-page
                    // multiplication, so it counts once per item and not once per page.
                    dPriceFolie = 0;
                    switch (strSize)
                    {
                        case "1228x1819":
                        case "1819x1228":
                            {
                                dPriceFolie = 0.15;
                                break;
                            }
                        case "1524x2268":
                        case "2268x1524":
                            {
                                dPriceFolie = 0.2;
                                break;
                            }
                        case "1819x2717":
                        case "2717x1819":
                            {
                                dPriceFolie = 0.25;
                                break;
                            }
                        case "2421x3626":
                        case "3626x2421":
                            {
                                dPriceFolie = 0.35;
                                break;
                            }
                        case "3626x5362":
                        case "5362x3626":
                            {
                                dPriceFolie = 0.6;
                                break;
                            }
                        case "1228x1228":
                            {
                                dPriceFolie = 0.1;
                                break;
                            }
                        case "1524x1524":
                            {
                                dPriceFolie = 0.15;
                                break;
                            }
                        case "1819x1819":
                            {
                                dPriceFolie = 0.2;
                                break;
                            }
                        case "3626x3626":
                            {
                                dPriceFolie = 0.5;
                                break;
                            }
                        case "1228x2421":
                        case "2421x1228":
                            {
                                dPriceFolie = 0.2;
                                break;
                            }
                        case "1524x3626":
                        case "3626x1524":
                            {
                                dPriceFolie = 0.2;
                                break;
                            }
                        case "1819x3626":
                        case "3626x1819":
                            {
                                dPriceFolie = 0.25;
                                break;
                            }
                        case "1524x5362":
                        case "5362x1524":
                            {
                                dPriceFolie = 0.3;
                                break;
                            }
                        case "1819x5362":
                        case "5362x1819":
                            {
                                dPriceFolie = 0.35;
                                break;
                            }
                    }
                    // The per-item price is the per-page price times the page count, plus foil,
                    // plus 1 when RadioTischkalender is checked or, failing that, when
                    // m_bIsBoxCalendar is set. For example, 0.85 × 13 = 11.05, plus 0.35 foil
                    // gives 11.40, plus 1 gives 12.40.
                    dPrice *= nPagesOverLong;
                    if (CheckFolie.IsChecked.Value)
                    {
                        dPrice += dPriceFolie;
                    }
                    if (RadioTischkalender.IsChecked.Value)
                    {
                        dPrice += 1;
                    }
                    else if (m_bIsBoxCalendar)
                    {
                        dPrice += 1;
                    }
                    // The per-item price is shown before the quantity is applied, and every amount
                    // is formatted as currency with the de-DE culture.
                    TextProductPrice.Text = dPrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));
                    // The quantity from NumericAnzahlProducts scales the item price, so 12.40 × 2
                    // = 24.80 goes to TextPriceProducts.
                    dPrice *= (double)(System.Convert.ToDouble(NumericAnzahlProducts.Value));

                    TextPriceProducts.Text = dPrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));
                    // The destination stays "Abholung" unless one of the two delivery radio
                    // buttons is checked. In that case the selected entry of BoxLand or
                    // BoxLandLief decides it.
                    string strLand = "Abholung";
                    if (RadioLief01.IsChecked.Value)
                    {
                        strLand = BoxLand.SelectedItem.ToString();
                    }
                    else if (RadioLief02.IsChecked.Value)
                    {
                        strLand = BoxLandLief.SelectedItem.ToString();
                    }
                    // Express adds 16 before the destination switch runs, so "Abholung" still
                    // resets shipping to 0 even when express is chosen.
                    if (CheckExpressversand.IsChecked.Value)
                    {
                        dPriceShipping += 16;
                    }
                    // Listed countries add a surcharge on top of base and express shipping, and
                    // any other destination text keeps the amount as it is. For example, 3.5 + 16
                    // express + 7 for "Österreich" = 26.5.
                    switch (strLand)
                    {
                        case "Abholung":
                            dPriceShipping = 0;
                            break;
                        case "Frankreich":
                        case "Holland":
                        case "Schweden":
                        case "Österreich":
                            dPriceShipping += 7;
                            break;
                        case "Schweiz":
                            dPriceShipping += 11;
                            break;
                    }
                    TextPriceShipping.Text = dPriceShipping.ToString("C", new System.Globalization.CultureInfo("de-DE"));
                    // Shipping is added once per order, after the quantity has been applied.
                    // Continuing the example, 24.80 + 26.50 = 51.30.
                    double dPriceAll = dPrice + dPriceShipping;
                    TextPriceSum.Text = dPriceAll.ToString("C", new System.Globalization.CultureInfo("de-DE"));
                    // CheckBind2Parts is offered only when the page count, cover included, exceeds
                    // 26.
                    CheckBind2Parts.Visibility = nPagesOverLong > 26 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
            }
            catch (System.Exception eee)
            {
                // Convert.ToString on the exception gives its full ToString text, including the
                // stack trace.
                Xceed.Wpf.Toolkit.MessageBox.Show("Ausnahme in UpdatePriceOverviewAfterRabatt\n" + System.Convert.ToString(eee));
            }
        }

        /// <summary>
        /// Does nothing until m_bInitReady is set and the range controls exist. Otherwise it
        /// refreshes the discount keyword when needed and then always runs
        /// UpdatePriceOverviewAfterRabatt, whether or not the download worked.
        /// </summary>
        private void UpdatePriceOverview()
        {
            if (m_bInitReady == false)
            {
                return;
            }
            if (((RadioOrderMonthStart == null) || (RadioOrderYearStart == null) || (RadioOrderMonthEnd == null) || (RadioOrderYearEnd == null) || (CheckPrintCover == null)))
            {
                return;
            }
            try
            {
                // A download happens only while m_strRabatt is empty or the no-connection notice
                // is visible. After one success the keyword is reused, and after a failure every
                // later call tries again.
                if (m_strRabatt.Length < 1 || InfoNoServerConnection.Visibility.Equals(System.Windows.Visibility.Visible))
                {
                    // These settings apply to the whole process through ServicePointManager and
                    // affect every later request made through it, limiting the protocol to TLS
                    // 1.2.
                    System.Net.ServicePointManager.Expect100Continue = true;
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                    // "dezember" is stored before the request. If the request fails, m_strRabatt
                    // is no longer empty and this value is used for pricing, so only the visible
                    // notice makes the next call retry.
                    m_strRabatt = "dezember";
                    using (WebClient webClient = new System.Net.WebClient())
                    {
                        using (System.IO.Stream stream = webClient.OpenRead("https://www.pricing-server.example/preise/rabatt.txt"))
                        {
                            using (System.IO.StreamReader stream2 = new System.IO.StreamReader(stream))
                            {
                                // The whole response body becomes the keyword, and the notice is
                                // hidden only after reading has succeeded. The call is
                                // synchronous, so the recalculation below already sees the new
                                // value.
                                m_strRabatt = stream2.ReadToEnd();
                                InfoNoServerConnection.Visibility = System.Windows.Visibility.Collapsed;
                            }
                        }
                    }
                }
            }
            catch (System.Exception eee)
            {
                // On failure the notice is shown with the exception message, and this visible
                // notice is what makes the next call try again.
                InfoNoServerConnection.Visibility = System.Windows.Visibility.Visible;
                InfoNoServerConnection.Text = "Rabatte können nicht vom Server gelesen werden!\n" + eee.Message;
            }
            UpdatePriceOverviewAfterRabatt();
        }

        /// <summary>
        /// Runs validation again whenever the tab at index 2 becomes selected, so the order buttons
        /// and the message match the current fields. The returned result is not used here.
        /// </summary>
        private void TabOrderData_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (TabOrderData.SelectedIndex.Equals(2))
            {
                CheckOrderData();
            }
        }
        /// <summary>
        /// Validates the billing address, the delivery address when RadioLief02 is checked, the
        /// phone number for express, and both consent boxes, and returns true only if all pass. It
        /// also sets the visibility of ButtonOrder, ButtonOrderSaveLocal and TextIsPageInXML from
        /// that result combined with m_bOrderDataOK, so callers must set that flag first.
        /// </summary>
        private bool CheckOrderData()
        {
            bool isAllOK = true;
            try
            {
                string text = "Bitte überprüfen Sie die Rechnungsanschrift";
                string text2 = "";
                // A field fails when it is empty or when WPF validation reports an error on it.
                // Because of the else-if chain, only the first failing billing field is named.
                if (BoxVorname.Text.Length < 1 || Validation.GetHasError(BoxVorname))
                {
                    text2 = "(Vorname)";
                    isAllOK = false;
                }
                else if (BoxNachname.Text.Length < 1 || Validation.GetHasError(BoxNachname))
                {
                    text2 = "(Nachname)";
                    isAllOK = false;
                }
                else if (BoxStrasse.Text.Length < 1 || Validation.GetHasError(BoxStrasse))
                {
                    text2 = "(Straße)";
                    isAllOK = false;
                }
                else if (BoxHausnummer.Text.Length < 1 || Validation.GetHasError(BoxHausnummer))
                {
                    text2 = "(Hausnummer)";
                    isAllOK = false;
                }
                else if (BoxPLZ.Text.Length < 1 || Validation.GetHasError(BoxPLZ))
                {
                    text2 = "(PLZ)";
                    isAllOK = false;
                }
                else if (BoxOrt.Text.Length < 1 || Validation.GetHasError(BoxOrt))
                {
                    text2 = "(Ort)";
                    isAllOK = false;
                }
                else if (BoxMail.Text.Length < 1 || Validation.GetHasError(BoxMail))
                {
                    text2 = "(eMail)";
                    isAllOK = false;
                }
                // A failing delivery field replaces any billing field name in text2, while text
                // still asks about the billing address.
                if (RadioLief02.IsChecked.Value)
                {
                    if (BoxVornameLief.Text.Length < 1 || Validation.GetHasError(BoxVornameLief))
                    {
                        text2 = "(Lieferanschrift Vorname)";
                        isAllOK = false;
                    }
                    else if (BoxNachnameLief.Text.Length < 1 || Validation.GetHasError(BoxNachnameLief))
                    {
                        text2 = "(Lieferanschrift Nachname)";
                        isAllOK = false;
                    }
                    else if (BoxStrasseLief.Text.Length < 1 || Validation.GetHasError(BoxStrasseLief))
                    {
                        text2 = "(Lieferanschrift Strasse)";
                        isAllOK = false;
                    }
                    else if (BoxHausnummerLief.Text.Length < 1 || Validation.GetHasError(BoxHausnummerLief))
                    {
                        text2 = "(Lieferanschrift Hausnummer)";
                        isAllOK = false;
                    }
                    else if (BoxPLZLief.Text.Length < 1 || Validation.GetHasError(BoxPLZLief))
                    {
                        text2 = "(Lieferanschrift PLZ)";
                        isAllOK = false;
                    }
                    else if (BoxOrtLief.Text.Length < 1 || Validation.GetHasError(BoxOrtLief))
                    {
                        text2 = "(Lieferanschrift Ort)";
                        isAllOK = false;
                    }
                }
                // Express requires at least 5 characters in TextBox_Telefon. This check replaces
                // both message parts, overriding any address message.
                if (CheckExpressversand.IsChecked.Value && TextBox_Telefon.Text.Length < 5)
                {
                    text = "Bei Express-Versand bitte Telefonnummer angeben";
                    text2 = "";
                    isAllOK = false;
                }
                // A consent message is set only when nothing else has failed so far, so an address
                // problem keeps its own message. If both boxes are unchecked, isAllOK is already
                // false at the second check, so the AGB message is the one shown.
                if (!CheckAGBAccepted.IsChecked.Value)
                {
                    if (m_bOrderDataOK && isAllOK)
                    {
                        text = "Bitte AGB akzeptieren";
                    }
                    isAllOK = false;
                }
                if (!CheckDatenschutzAccepted.IsChecked.Value)
                {
                    if (m_bOrderDataOK && isAllOK)
                    {
                        text = "Bitte Datenschutzerklärung akzeptieren";
                    }
                    isAllOK = false;
                }
                // When m_bOrderDataOK is false the text block is left alone, so a missing-page
                // message from the price calculation stays visible.
                if (m_bOrderDataOK && !isAllOK)
                {
                    TextIsPageInXML.Text = text + " " + text2;
                }
                // Both order buttons appear only when all pages were found and every form check
                // passed; otherwise the message block is shown instead.
                ButtonOrder.Visibility = ButtonOrderSaveLocal.Visibility = m_bOrderDataOK && isAllOK ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                TextIsPageInXML.Visibility = m_bOrderDataOK && isAllOK ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }
            catch (System.Exception eee)
            {
                // On an exception, the message box is owned by the application's main window, and
                // the method returns isAllOK as far as it had been worked out.
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Ausnahme in CheckOrderData.\nFehlerbeschreibung: " + eee.Message);
            }
            return isAllOK;
        }

        /// <summary>
        /// Checks that the chosen range runs forward, and if not shows a message box and returns
        /// false. It also returns false while any range control is null, and accepts type 2 without
        /// any checks.
        /// </summary>
        private bool CheckTimespan()
        {
            if (((RadioOrderMonthStart == null) || (RadioOrderYearStart == null) || (RadioOrderMonthEnd == null) || (RadioOrderYearEnd == null) || (CheckPrintCover == null)))
            {
                return false;
            }
            if (m_nProductType == 2)
            {
                return true;
            }
            string output = "";
            // For type 10 only the start and end values of the month controls are compared, as
            // page numbers, and the years are ignored.
            if (m_nProductType == 10)
            {
                if (RadioOrderMonthStart.Value > RadioOrderMonthEnd.Value)
                {
                    output = "Bitte überprüfen Sie die gewählten Seitenzahlen\nerste Seite > letzte Seite";
                }
            }
            else
            {
                // For other types the years are compared first, and the months only when the years
                // are equal. So start month 11 of one year to end month 2 of the next is accepted.
                if (RadioOrderYearStart.Value > RadioOrderYearEnd.Value)
                {
                    output = "Bitte überprüfen Sie den Zeitraum\nStartJahr > EndJahr";
                }
                else if (RadioOrderYearStart.Value.Equals(RadioOrderYearEnd.Value))
                {
                    if (RadioOrderMonthStart.Value > RadioOrderMonthEnd.Value)
                    {
                        output = "Bitte überprüfen Sie den Zeitraum\nStartMonat > EndMonat";
                    }
                }
            }
            // Every error text set above is longer than two characters, so this test is true
            // exactly when one of the checks failed.
            if (output.Length > 2)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(output);
                return false;
            }
            return true;
        }
    }
}
