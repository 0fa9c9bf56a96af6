/*
 * Computes the price table of the order page for the selected product and decides whether the
 * order buttons may be shown. UpdatePriceOverview waits until the window is ready and then calls
 * UpdatePriceOverviewAfterRabatt. That method either hands card and countdown products to their
 * own routines, or counts calendar pages, checks each page's XML entry with IsPageInXML and prices
 * the pages. Each pricing path stores its page result in m_bOrderDataOK and then calls
 * CheckOrderData. CheckOrderData adds the address, phone and consent checks and sets the order
 * buttons and the message text. CheckTimespan separately checks the chosen start and end period.
 */
using System;
using System.Drawing.Imaging;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Vorlagen;
using Xceed.Wpf.Toolkit;
using System.Windows.Controls;
using System.Windows;
using Control = System.Windows.Controls.Control;
using Application = System.Windows.Application;


namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Prices the countdown calendar. Its page count is fixed instead of taken from the period
        /// controls. It checks the page entries and the cover of the year before m_nYearDefault,
        /// prices 19 pages at the size-dependent page price, and fills the same price fields as the
        /// general calendar path. With no size match, the default 12,35 per page gives 19 × 12,35 =
        /// 234,65 before the film surcharge and the quantity.
        /// </summary>
        private void UpdatePriceOverviewCountdownCalendar()
        {
            // Starts true and is cleared by the first missing page or by a missing cover. Its
            // final value becomes m_bOrderDataOK below.
            bool bAllOk = true;

            // An exception anywhere below stops the update at that point and shows a message box.
            // Price fields already written keep their new text.
            try
            {
                // CheckOrderData runs here with the m_bOrderDataOK left by the previous pass,
                // and again once the page result is stored further down, so its final message
                // and button visibility follow this page check.
                CheckOrderData();

                // These defaults stay in force when the page size matches no case in the switches
                // below. The switches overwrite the page price, and for larger sizes the shipping
                // base too.
                decimal dPrice = new decimal(12.35);                    // Kalendarblatt: 12,35
                decimal dShippingPrice = new decimal(3.5);              // Versandkosten
                decimal dSum = 0;

                // Fixed page count for this product. Neither the period controls nor the cover
                // checkbox change it.
                int nNumberPages = 19;

                // prüfen ob alle XML-Einträge vorhanden sind

                int nFirstMonth = 0, nLastMonth = 19;
                // All three years are the year before m_nYearDefault, so every page and the cover
                // are looked up in that one year.
                int nFirstYear = m_nYearDefault - 1, nLastYear = m_nYearDefault - 1, nYearCover = m_nYearDefault - 1;

			    // Kalenderblätter prüfen
                for (int i = nFirstMonth; i <= nLastMonth; i++)
                {
                    // The first missing entry writes its message and ends the loop, so only one
                    // missing page is reported. Indices 0 through 19 are checked.
                    if (!IsPageInXML(nFirstYear, i))
                    {
                        TextIsPageInXML.Text = "Kein Eintrag für " + (i +5) + ".Dezember";
                        bAllOk = false;
                        break;
                    }
                }

                // Deckblatt prüfen
                if (!IsPageInXML(nYearCover, 0))
                {
                    // Index 0 is the cover entry. This check also runs after a missing page, so
                    // its message then replaces the page message.
                    TextIsPageInXML.Text = "Kein Eintrag für Deckblatt " + nYearCover;
                    bAllOk = false;
                }

                // Publishes the page result for CheckOrderData, which writes its own address or
                // consent message only while this flag is true.
                m_bOrderDataOK = bAllOk;

                CheckOrderData();

                // Builds the size key from m_sizePage: a width of 2421 and a height of 3626 give
                // "2421x3626". Both orientations of a non-square size share one case in every
                // switch below.
                string strTemp = m_sizePage.Width + "x" + m_sizePage.Height;

                // Premium pages take the price-list key ending in SU. Some sizes also replace the
                // 3,5 shipping base with 5,5 or 8,5.
                if (ComboItemCalendarPremium.IsSelected)
                {
                    switch (strTemp)
                    {
                        case "1228x1819":
                        case "1819x1228": dPrice = GetPriceFromList("10x15SU");
                            break;
                        case "1524x2268":
                        case "2268x1524": dPrice = GetPriceFromList("13x19SU");
                            break;
                        case "1819x2717":
                        case "2717x1819": dPrice = GetPriceFromList("15x23SU");
                            break;
                        case "2421x3626":
                        case "3626x2421": dPrice = GetPriceFromList("20x30SU");
                            break;
                        case "3626x5362":
                        case "5362x3626": dPrice = GetPriceFromList("30x45SU");
                            dShippingPrice = (decimal)(5.5);
                            break;
                        case "4163x6244":
                        case "6244x4163":
                        case "4795x7193":
                        case "7193x4795": dPrice = GetPriceFromList("41x61SU");
                            dShippingPrice = (decimal)(8.5);
                            break;
                        case "1228x1228": dPrice = GetPriceFromList("10x10SU"); // SuperSoft
                            break;
                        case "1524x1524": dPrice = GetPriceFromList("13x13SU");
                            break;
                        case "1819x1819": dPrice = GetPriceFromList("15x15SU");
                            break;
                        case "3626x3626": dPrice = GetPriceFromList("30x30SU");
                            dShippingPrice = (decimal)(5.5);
                            break;
                        case "6244x6244":
                        case "7193x7193": dPrice = GetPriceFromList("61x61SU");
                            dShippingPrice = (decimal)(8.5);
                            break;
                        case "1228x2421":
                        case "2421x1228": dPrice = GetPriceFromList("10x20SU");
                            break;
                        case "1524x3626":
                        case "3626x1524": dPrice = GetPriceFromList("13x30SU");
                            break;
                        case "1819x3626":
                        case "3626x1819": dPrice = GetPriceFromList("15x30SU");
                            break;
                        case "3626x7264":
                        case "7264x3626": dPrice = GetPriceFromList("30x61SU");
                            dShippingPrice = (decimal)(8.5);
                            break;
                        case "1524x5362":
                        case "5362x1524": dPrice = GetPriceFromList("13x45SU");
                            dShippingPrice = (decimal)(5.5);
                            break;
                        case "1819x5362":
                        case "5362x1819": dPrice = GetPriceFromList("15x45SU");
                            dShippingPrice = (decimal)(5.5);
                            break;

                        // An unlisted size keeps the default page price of 12,35 and the base
                        // shipping of 3,5.
                        default:
                            break;
                    }


                }
                else // Standard-ALBEN
                {
                    // The non-premium branch knows only five sizes. This switch has no default, so
                    // any other size keeps the default page price and base shipping.
                    switch (strTemp)
                    {
                        case "2421x3626":
                        case "3626x2421": dPrice = GetPriceFromList("20x30ALBUM");
                            break;

                        case "3626x5362":
                        case "5362x3626": dPrice = GetPriceFromList("30x45ALBUM");
                            dShippingPrice = (decimal)(5.5);
                            break;

                        case "1819x3626":
                        case "3626x1819": dPrice = GetPriceFromList("15x30ALBUM");
                            break;

                        case "3626x7264":
                        case "7264x3626": dPrice = GetPriceFromList("30x61ALBUM");
                            dShippingPrice = (decimal)(8.5);
                            break;

                        case "3626x3626": dPrice = GetPriceFromList("30x30ALBUM");
                            dShippingPrice = (decimal)(5.5);
                            break;
                    }    
                }



                // Rabatt
                decimal dRabatt = 0;


                // The value chosen here depends only on the size, not on premium or standard. It
                // is used only as the film surcharge further down. Unlisted sizes give 0, so the
                // film option then adds nothing.
                switch (strTemp)
                {
                    case "1228x1819":
                    case "1819x1228": dRabatt = (decimal)(0.15);
                        break;
                    case "1524x2268":
                    case "2268x1524": dRabatt = (decimal)(0.20);
                        break;
                    case "1819x2717":
                    case "2717x1819": dRabatt = (decimal)(0.25);
                        break;
                    case "2421x3626":
                    case "3626x2421": dRabatt = (decimal)(0.35);
                        break;
                    case "3626x5362":
                    case "5362x3626": dRabatt = (decimal)(0.6);
                        break;

                    case "1228x1228": dRabatt = (decimal)(0.10);
                        break;
                    case "1524x1524": dRabatt = (decimal)(0.15);
                        break;
                    case "1819x1819": dRabatt = (decimal)(0.20);
                        break;
                    case "3626x3626": dRabatt = (decimal)(0.50);
                        break;

                    case "1228x2421":
                    case "2421x1228": dRabatt = (decimal)(0.20);
                        break;
                    case "1524x3626":
                    case "3626x1524": dRabatt = (decimal)(0.20);
                        break;
                    case "1819x3626":
                    case "3626x1819": dRabatt = (decimal)(0.25);
                        break;

                    case "1524x5362":
                    case "5362x1524": dRabatt = (decimal)(0.30);
                        break;

                    case "1819x5362":
                    case "5362x1819": dRabatt = (decimal)(0.35);
                        break;

                    default: break;
                }


                // Page price times page count, e.g. 19 × 12,35 = 234,65.
                dPrice *= nNumberPages;

                if (CheckFolie.IsChecked.Value) dPrice += dRabatt;          // dann gilt hier dRabatt = Preis für Folie

                // Shows the price of one product in German currency format, e.g. 234,65 €, before
                // the quantity is applied.
                TextProductPrice.Text = dPrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));

                // From here on dPrice is the total for all products, e.g. 234,65 × 2 = 469,30.
                dPrice *= Convert.ToDecimal(NumericAnzahlProducts.Value);

                TextPriceProducts.Text = dPrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));


                // Versandadresse ist Lieferadresse
                string strAdressTyp = "Abholung";
                // Takes the billing country when RadioLief01 is checked and the delivery country
                // when RadioLief02 is checked. Otherwise the order stays a pickup.
                if (RadioLief01.IsChecked.Value) strAdressTyp = BoxLand.SelectedItem.ToString();
                else if (RadioLief02.IsChecked.Value) strAdressTyp = BoxLandLief.SelectedItem.ToString();

                // Express is added before the country switch, so the pickup case below resets it
                // together with the rest of the shipping.
                if (CheckExpressversand.IsChecked.Value) dShippingPrice += (decimal)(19.9);

                // Country surcharges add to the size-dependent base, and countries not listed add
                // nothing. Example: base 3,5 + express 19,9 + Schweiz 11,0 = 34,4.
                switch (strAdressTyp)
                {
                    case "Abholung": dShippingPrice = 0;
                        break;
                    case "Frankreich":
                    case "Holland":
                    case "Schweden":
                    case "Österreich":
                        dShippingPrice += (decimal)(7.0);
                        break;

                    case "Schweiz": dShippingPrice += (decimal)(11.0);
                        break;
                }


                TextPriceShipping.Text = dShippingPrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));

                // The sum uses the quantity-multiplied product price plus one shipping charge,
                // e.g. 469,30 + 3,50 = 472,80.
                dSum = dPrice + dShippingPrice;
                TextPriceSum.Text = dSum.ToString("C", new System.Globalization.CultureInfo("de-DE"));
            }
            catch (Exception ex)
            {
                // Reports only the exception message, with the application's main window as owner.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme in UpdatePriceOverviewCountdownCalendar.\nFehlerbeschreibung: " + ex.Message);
            }
        }


        // Tabelle am Ende [OverView], nachdem eine Bestellung aufgegeben wurde
        private void UpdatePriceOverviewAfterRabatt()
        {
            // Product types 10, 12, 11 and 20 are handed to their own routines, which then return.
            // Every other type is priced here as a period calendar, with its page count taken from
            // the start, end and cover controls.
            try
            {

                // Types 10 and 12 set m_bOrderDataOK to true before CheckOrderData. For them, only
                // the address, phone and consent checks decide whether the order buttons show.
                if(m_nProductType.Equals((byte)10))         
                {
                    m_bOrderDataOK = true;

                    CheckOrderData();
                    UpdatePriceOverviewCard();
                    return;
                }

                else if(m_nProductType.Equals((byte)12))    // Standard-Grußkarte
                {
                    m_bOrderDataOK = true;

                    CheckOrderData();
                    UpdatePriceOverviewGrusskarte();
                    return;
                }

                else if (m_nProductType.Equals((byte)11))    // PVC-Karte
                {
                    // Type 11 keeps whatever m_bOrderDataOK value earlier calls left when
                    // CheckOrderData runs.
                    CheckOrderData();
                    UpdatePriceOverviewPVCCard();
                    return;
                }
                else if(m_nProductType.Equals((byte)20))    // Kalenderkarte
                {
                    // UpdatePriceOverviewCountdownCalendar stores its own page result and then
                    // calls CheckOrderData again itself.
                    CheckOrderData();
                    UpdatePriceOverviewCountdownCalendar();
                    return;
                }
                
                // From here on the period-calendar path runs. bAllOk collects the results of the
                // page and cover checks.
                bool bAllOk = true;

                // Same defaults as in the countdown path. They remain when the size switches below
                // match nothing.
                decimal dPrice = new decimal(12.35);
                decimal dShippingPrice = new decimal(3.5);              // Versandkosten
                decimal dSum = 0;

                // Each period branch below overwrites this value. If the end year is before the
                // start year, no branch applies and the count stays 1, plus one if a cover is
                // printed.
                int nNumberPages = 1;

                // Seitenanzahl berechnen
                var vMonthStart = RadioOrderMonthStart.Value;
                var vYearStart = RadioOrderYearStart.Value;
                var vMonthEnd = RadioOrderMonthEnd.Value;
                var vYearEnd = RadioOrderYearEnd.Value;
                var vYearCover = RadioOrderYearCover.Value;

                // The period is read once into integers, and every count and check below uses
                // these copies.
                int nMonthStart = Convert.ToInt32(vMonthStart);
                int nYearStart = Convert.ToInt32(vYearStart);
                int nMonthEnd = Convert.ToInt32(vMonthEnd);
                int nYearEnd = Convert.ToInt32(vYearEnd);
                int nYearCover = Convert.ToInt32(vYearCover);
                
                // nMax is the highest index within one year, taken from the start control's
                // Maximum. It bounds the first-year and middle-year loops and the number of pages
                // per full year.
                int nMax = Convert.ToInt32(RadioOrderMonthStart.Maximum);

                if (m_nProductType.Equals((byte)3))                 // 2019-Fotokalender
                {
                    // Each month takes two page indices: month m covers 2m−1 and 2m. Months 2 to 3
                    // become indices 3 to 6, which is four pages, and nMax doubles with them, e.g.
                    // from 12 to 24.
                    nMonthStart = nMonthStart * 2 - 1;
                    nMonthEnd *= 2;
                    nMax *= 2;
                }
                else if (m_nProductType.Equals((byte)4))            // 2019-Wochenkalender
                {
                    // TextOrderWeekNumber: Kalenderwoche anzeigen lassen
                    // DE: 2019-W01-1 is the first Monday of the first ISO week with at least 4 ISO working days

                    TextOrderWeekNumberStart.Text = GetMyWeekOfYear(nMonthStart, nYearStart).Replace("\n", "  ");
                    // For type 4 only the displayed week text changes. GetMyWeekOfYear's line
                    // breaks become two spaces, and the indices are used unchanged for the count.
                    TextOrderWeekNumberEnd.Text = GetMyWeekOfYear(nMonthEnd, nYearEnd).Replace("\n", "  ");
                }
                                               


                // Generell Anzahl der Seiten fuer den Zeitraum berechnen
                if (nYearStart.Equals(nYearEnd))
                {
                    nNumberPages = nMonthEnd + 1 - nMonthStart; // also 01.2017 bis 06.2017,  month7-month1 = 6

                    // Test, ob Eintraege in XML fuer alle Seiten vorhanden sind
                    for (int i = nMonthStart; i <= nMonthEnd; i++)
                    {
                        // Every index from start to end is looked up in the start year. The first
                        // miss writes a message and ends the loop.
                        if (!IsPageInXML(nYearStart, i))
                        {
                            // Type 2 messages name only the year, type 1 messages name the month,
                            // and other types name the page and the year.
                            if(m_nProductType == 2) TextIsPageInXML.Text = "Kein Eintrag für Jahr" + nYearStart;
                            else if(m_nProductType == 1) TextIsPageInXML.Text = "Kein Eintrag für Monat " + i;
                            else TextIsPageInXML.Text = "Kein Eintrag für Seite " + i + " / " + nYearStart;

                            bAllOk = false;
                            break;
                        }
                    }
                }
                else if(nYearEnd == nYearStart + 1)     // Grenzfall: von 12.2016 bis 02.2017 = 1 + 2 = 3
                {
                    int nPages1 = nMax - nMonthStart + 1;        // von start bis zum jahreswechsel, also 12.2016 bis 31.12.2016, = 1; == nMax = 12 - nMonthStart = 0 + 1
                    int nPages2 = nMonthEnd;                     // von 01.2017 bis nMonthEnd      12.2016 bis 02.2017 also nMonthEnd = 2

                    // Example with nMax 12, start 11 and end 2: 2 + 2 = 4 pages.
                    nNumberPages = nPages1 + nPages2;

                    // 1. Jahr: nMonthStart bis nMax
                    for (int i = nMonthStart; i <= nMax; i++)
                    {
                        // Each year's loop stops at its own first miss. When both years miss
                        // entries, the second year's message is the one left showing.
                        if(!IsPageInXML(nYearStart, i))
                        {
                            if (m_nProductType == 2)
                            {
                                TextIsPageInXML.Text = "Kein Eintrag für " + nYearStart;
                            }
                            else
                            {
                                TextIsPageInXML.Text = "Kein Eintrag für " + i + " / " + nYearStart;
                            }

                            bAllOk = false;
                            break;
                        }
                    }

                    // 2. Jahr: 1. Monat bis nMonthEnd
                    for (int i = 1; i <= nMonthEnd; i++)
                    {
                        if (!IsPageInXML(nYearEnd, i))
                        {
                            if (m_nProductType == 2)
                            {
                                TextIsPageInXML.Text = "Kein Eintrag für " + nYearEnd;
                            }
                            else
                            {
                                TextIsPageInXML.Text = "Kein Eintrag für Seite " + i + " / " + nYearEnd;
                            }
                            bAllOk = false;
                            break;
                        }
                    }
                }
                else if (nYearEnd > nYearStart + 1)
                {
                    int nPages1 = nMax - nMonthStart + 1;               // von start bis zum jahreswechsel, also 12.2016 bis 31.12.2016, = 1; == nMax = 12 - nMonthStart = 0 + 1
                    int nPages2 = nMonthEnd;                            // von 01.2017 bis nMonthEnd      12.2016 bis 02.2017 also nMonthEnd = 2

                    // Each full year between start and end adds nMax pages. With nMax 12,
                    // 2016 to 2019 adds 2 × 12 = 24.
                    int nPages3 = (nYearEnd - 1 - nYearStart) * nMax;

                    // Example with nMax 12, start 11, end 2 and two full years between: 2 + 2 + 24
                    // = 28 pages. That count also makes the two-part binding option appear below.
                    nNumberPages = nPages1 + nPages2 + nPages3;

                    // 1. Jahr: nMonthStart bis nMax
                    for (int i = nMonthStart; i <= nMax; i++)
                    {
                        if (!IsPageInXML(nYearStart, i))
                        {
                            if (m_nProductType == 2)
                            {
                                TextIsPageInXML.Text = "Kein Eintrag für " + nYearStart;
                            }
                            else
                            {
                                TextIsPageInXML.Text = "Kein Eintrag für " + i + " / " + nYearStart;
                            }

                            bAllOk = false;
                            break;
                        }
                    }

                    // Zwischenjahre: 1 bis 12
                    for (int j = nYearStart + 1; j < nYearEnd; j++)
                    {

                        // Each middle year is checked over all indices 1 to nMax, with j as the
                        // XML year.
                        for (int i = 1; i <= nMax; i++)
                        {
                            if (!IsPageInXML(j, i))
                            {
                                if (m_nProductType == 2)
                                {
                                    TextIsPageInXML.Text = "Kein Eintrag für " + j;
                                }
                                else
                                {
                                    TextIsPageInXML.Text = "Kein Eintrag für " + i + " / " + j;
                                }
                                bAllOk = false;
                                break;
                            }
                        }
                    }

                    // 2. Jahr: 1. Monat bis nMonthEnd
                    for (int i = 1; i <= nMonthEnd; i++)
                    {
                        // Later loops overwrite the text of earlier ones, so the message shown
                        // comes from the last year with a miss.
                        if (!IsPageInXML(nYearEnd, i))
                        {
                            if(m_nProductType == 2)
                            {
                                TextIsPageInXML.Text = "Kein Eintrag für " + nYearEnd;
                            }
                            else
                            {
                                TextIsPageInXML.Text = "Kein Eintrag für " + i + " / " + nYearEnd;
                            }
                            bAllOk = false;
                            break;
                        }
                    }
                }



                // CHECKBOX Deckblatt: gibt es in der XML einen Eintrag dafuer?
                if (CheckPrintCover.IsChecked.Value)
                {
                    // Index 0 is the cover. A miss here also overwrites any page message written
                    // above.
                    if (!IsPageInXML(nYearCover, 0))
                    {
                        TextIsPageInXML.Text = "Kein Eintrag für Deckblatt " + nYearCover;
                        bAllOk = false;
                    }

                    // The cover counts as one page even when its XML entry is missing.
                    nNumberPages += 1;
                }

                // m_bOrderDataOK holds only the page and cover result. CheckOrderData combines it
                // with the form checks.
                m_bOrderDataOK = bAllOk;

                CheckOrderData();

                // Same size key as in the countdown path. The premium, standard and surcharge
                // switches below match that path case by case.
                string strTemp = m_sizePage.Width + "x" + m_sizePage.Height;

                if (ComboItemCalendarPremium.IsSelected)
                {
                    switch (strTemp)
                    {
                        case "1228x1819":
                        case "1819x1228": dPrice = GetPriceFromList("10x15SU");
                            break;
                        case "1524x2268":
                        case "2268x1524": dPrice = GetPriceFromList("13x19SU");
                            break;
                        case "1819x2717":
                        case "2717x1819": dPrice = GetPriceFromList("15x23SU");
                            break;
                        case "2421x3626":
                        case "3626x2421": dPrice = GetPriceFromList("20x30SU");
                            break;
                        case "3626x5362":
                        case "5362x3626": dPrice = GetPriceFromList("30x45SU");
                            dShippingPrice = (decimal)(5.5);
                            break;
                        case "4163x6244":
                        case "6244x4163":
                        case "4795x7193":
                        case "7193x4795": dPrice = GetPriceFromList("41x61SU");
                            dShippingPrice = (decimal)(8.5);
                            break;
                        case "1228x1228": dPrice = GetPriceFromList("10x10SU"); // SuperSoft
                            break;
                        case "1524x1524": dPrice = GetPriceFromList("13x13SU");
                            break;
                        case "1819x1819": dPrice = GetPriceFromList("15x15SU");
                            break;
                        case "3626x3626": dPrice = GetPriceFromList("30x30SU");
                            dShippingPrice = (decimal)(5.5);
                            break;
                        case "6244x6244":
                        case "7193x7193": dPrice = GetPriceFromList("61x61SU");
                            dShippingPrice = (decimal)(8.5);
                            break;
                        case "1228x2421":
                        case "2421x1228": dPrice = GetPriceFromList("10x20SU");
                            break;
                        case "1524x3626":
                        case "3626x1524": dPrice = GetPriceFromList("13x30SU");
                            break;
                        case "1819x3626":
                        case "3626x1819": dPrice = GetPriceFromList("15x30SU");
                            break;
                        case "3626x7264":
                        case "7264x3626": dPrice = GetPriceFromList("30x61SU");
                            dShippingPrice = (decimal)(8.5);
                            break;
                        case "1524x5362":
                        case "5362x1524": dPrice = GetPriceFromList("13x45SU");
                            dShippingPrice = (decimal)(5.5);
                            break;
                        case "1819x5362":
                        case "5362x1819": dPrice = GetPriceFromList("15x45SU");
                            dShippingPrice = (decimal)(5.5);
                            break;

                        default:
                            break;
                    }


                }
                else // Standard-ALBEN
                {
                    // Only five sizes have a standard price. Any other size keeps 12,35 per page
                    // and the base shipping.
                    switch (strTemp)
                    {
                        case "2421x3626":
                        case "3626x2421": dPrice = GetPriceFromList("20x30ALBUM");
                            break;

                        case "3626x5362":
                        case "5362x3626": dPrice = GetPriceFromList("30x45ALBUM");
                            dShippingPrice = (decimal)(5.5);
                            break;

                        case "1819x3626":
                        case "3626x1819": dPrice = GetPriceFromList("15x30ALBUM");
                            break;

                        case "3626x7264":
                        case "7264x3626": dPrice = GetPriceFromList("30x61ALBUM");
                            dShippingPrice = (decimal)(8.5);
                            break;
                        case "3626x3626": dPrice = GetPriceFromList("30x30ALBUM");
                            dShippingPrice = (decimal)(5.5);
                            break;
                    }    
                }



                // Rabatt
                decimal dRabatt = 0;


                // Same size-to-surcharge table as in the countdown path. Unlisted sizes give 0.
                switch (strTemp)
                {
                    case "1228x1819":
                    case "1819x1228": dRabatt = (decimal)(0.15);
                        break;
                    case "1524x2268":
                    case "2268x1524": dRabatt = (decimal)(0.20);
                        break;
                    case "1819x2717":
                    case "2717x1819": dRabatt = (decimal)(0.25);
                        break;
                    case "2421x3626":
                    case "3626x2421": dRabatt = (decimal)(0.35);
                        break;
                    case "3626x5362":
                    case "5362x3626": dRabatt = (decimal)(0.6);
                        break;

                    case "1228x1228": dRabatt = (decimal)(0.10);
                        break;
                    case "1524x1524": dRabatt = (decimal)(0.15);
                        break;
                    case "1819x1819": dRabatt = (decimal)(0.20);
                        break;
                    case "3626x3626": dRabatt = (decimal)(0.50);
                        break;

                    case "1228x2421":
                    case "2421x1228": dRabatt = (decimal)(0.20);
                        break;
                    case "1524x3626":
                    case "3626x1524": dRabatt = (decimal)(0.20);
                        break;
                    case "1819x3626":
                    case "3626x1819": dRabatt = (decimal)(0.25);
                        break;

                    case "1524x5362":
                    case "5362x1524": dRabatt = (decimal)(0.30);
                        break;

                    case "1819x5362":
                    case "5362x1819": dRabatt = (decimal)(0.35);
                        break;

                    default: break;
                }


                // Example: 12 months plus a cover give 13 pages, and 13 × 12,35 = 160,55.
                dPrice *= nNumberPages;

                // Zusatzfolie
                if (CheckFolie.IsChecked.Value) dPrice += dRabatt;

            	//Web-Shop-Aufsteller ab 01.08.2019 auch für 2020 verfügbar
            	if ((RadioTischkalender.IsChecked == true) || (m_bIsBoxCalendar == true)) 
            	{
                	// A flat 1,00 is added to the price of one product before the quantity is
                	// applied, so it is multiplied with the quantity: two such calendars cost 2,00
                	// more.
                	dPrice += (decimal)(1.0);
            	}
            
				// Shows the price of one product, including the film and stand surcharges.
				TextProductPrice.Text = dPrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));

                dPrice *= Convert.ToDecimal(NumericAnzahlProducts.Value);
                TextPriceProducts.Text = dPrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));



                // Shipping is worked out as in the countdown path: the size base, then express,
                // then either the pickup reset or the country surcharge.
                string strAdressTyp = "Abholung";
                if (RadioLief01.IsChecked.Value) strAdressTyp = BoxLand.SelectedItem.ToString();
                else if (RadioLief02.IsChecked.Value) strAdressTyp = BoxLandLief.SelectedItem.ToString();

                if (CheckExpressversand.IsChecked.Value) dShippingPrice += (decimal)(19.9);

                switch (strAdressTyp)
                {
                    case "Abholung": dShippingPrice = 0;
                        break;
                    case "Frankreich":
                    case "Holland":
                    case "Schweden":
                    case "Österreich":
                        dShippingPrice += (decimal)(7.0);
                        break;

                    case "Schweiz": dShippingPrice += (decimal)(11.0);
                        break;
                }

                TextPriceShipping.Text = dShippingPrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));

                // The total is all products plus a single shipping charge. Shipping does not grow
                // with the quantity.
                dSum = dPrice + dShippingPrice;
                TextPriceSum.Text = dSum.ToString("C", new System.Globalization.CultureInfo("de-DE"));


                // More than 26 pages shows the option to bind in two parts. 26 pages or fewer
                // hides it.
                if (nNumberPages > 26) CheckBind2Parts.Visibility = Visibility.Visible;
                else CheckBind2Parts.Visibility = Visibility.Collapsed;
            }
            catch(Exception ex)
            {
                // Shows the full exception text, including the stack trace, without an owner
                // window.
                Xceed.Wpf.Toolkit.MessageBox.Show("Ausnahme in UpdatePriceOverviewAfterRabatt\n" + ex.ToString());
            }
        }



        /// <summary>
        /// Entry point for recalculating prices. It does nothing until m_bInitReady is set and the
        /// period and cover controls exist, since UpdatePriceOverviewAfterRabatt reads those
        /// controls without checking them for null.
        /// </summary>
        private void UpdatePriceOverview()
        {
            // sind wir schon fertig mit init?
            if (!m_bInitReady) return;

            // Controls subcontrols sind null bzw. existieren nicht
            if (RadioOrderMonthStart == null) return;
            if (RadioOrderYearStart == null) return;
            if (RadioOrderMonthEnd == null) return;
            if (RadioOrderYearEnd == null) return;
            if (CheckPrintCover == null) return;

            UpdatePriceOverviewAfterRabatt();
        }

        // Preisverwaltung ObenRechts: Aenderung vom Tabreiter -> Datenschutzhinweise, Name + Anschrift...
        private void TabOrderData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the third tab runs the check, so the order buttons and the message are
            // refreshed when that tab opens. SelectionChanged raised by selectors inside the tab
            // control also reaches this handler and runs the check again while that tab is
            // selected.
            if (TabOrderData.SelectedIndex.Equals(2))   // Datenschutzhinweise, AGB und Bestellung absenden werden angezeigt
            {
                CheckOrderData();
            }
        }


        // Ist der Header voll, ohne Fehlermeldungen? Also >= AllOK
        private bool CheckOrderData()
        {
            // Starts true, and each failing rule clears it. It is returned even after an
            // exception, and then reflects only the checks done up to that point.
            bool bAllOk = true;

            try
            {
                // The message and the field label come from the last failing rule that writes
                // them. The label is appended after a space, e.g. "Bitte überprüfen Sie die
                // Rechnungsanschrift (PLZ)".
                string strErrorMessage = "Bitte überprüfen Sie die Rechnungsanschrift";
                string strField = "";

                // The else-if chain stops at the first empty or invalid billing field, so only
                // that field is named. Validation.GetHasError reports WPF binding validation
                // errors on the box.
                if (BoxVorname.Text.Length < 1 || Validation.GetHasError(BoxVorname))
                {
                    strField = "(Vorname)";
                    bAllOk = false;
                }
                else if (BoxNachname.Text.Length < 1 || Validation.GetHasError(BoxNachname))
                {
                    strField = "(Nachname)";
                    bAllOk = false;
                }
                else if (BoxStrasse.Text.Length < 1 || Validation.GetHasError(BoxStrasse))
                {
                    strField = "(Straße)";
                    bAllOk = false;
                }
                else if (BoxHausnummer.Text.Length < 1 || Validation.GetHasError(BoxHausnummer))
                {
                    strField = "(Hausnummer)";
                    bAllOk = false;
                }
                else if (BoxPLZ.Text.Length < 1 || Validation.GetHasError(BoxPLZ))
                {
                    strField = "(PLZ)";
                    bAllOk = false;
                }
                else if (BoxOrt.Text.Length < 1 || Validation.GetHasError(BoxOrt))
                {
                    strField = "(Ort)";
                    bAllOk = false;
                }
                else if (BoxMail.Text.Length < 1 || Validation.GetHasError(BoxMail))
                {
                    strField = "(eMail)";
                    bAllOk = false;
                }

                // Lieferanschrift ausgewaehlt
                if (RadioLief02.IsChecked.Value)
                {
                    // Delivery fields are checked only when the separate delivery address is
                    // chosen. A failure here replaces the billing field label but keeps the
                    // billing message text.
                    if (BoxVornameLief.Text.Length < 1 || Validation.GetHasError(BoxVornameLief))
                    {
                        strField = "(Lieferanschrift Vorname)";
                        bAllOk = false;
                    }
                    else if (BoxNachnameLief.Text.Length < 1 || Validation.GetHasError(BoxNachnameLief))
                    {
                        strField = "(Lieferanschrift Nachname)";
                        bAllOk = false;
                    }
                    else if (BoxStrasseLief.Text.Length < 1 || Validation.GetHasError(BoxStrasseLief))
                    {
                        strField = "(Lieferanschrift Strasse)";
                        bAllOk = false;
                    }
                    else if (BoxHausnummerLief.Text.Length < 1 || Validation.GetHasError(BoxHausnummerLief))
                    {
                        strField = "(Lieferanschrift Hausnummer)";
                        bAllOk = false;
                    }
                    else if (BoxPLZLief.Text.Length < 1 || Validation.GetHasError(BoxPLZLief))
                    {
                        strField = "(Lieferanschrift PLZ)";
                        bAllOk = false;
                    }
                    else if (BoxOrtLief.Text.Length < 1 || Validation.GetHasError(BoxOrtLief))
                    {
                        strField = "(Lieferanschrift Ort)";
                        bAllOk = false;
                    }
                }

                // Express shipping needs a phone number of at least five characters. This rule
                // replaces both the message and the label, so an earlier address failure is no
                // longer named.
                if (CheckExpressversand.IsChecked.Value && TextBox_Telefon.Text.Length < 5)
                {
                    strErrorMessage = "Bei Express-Versand bitte Telefonnummer angeben";
                    strField = "";
                    bAllOk = false;
                }

                // 2. Teil: Check-Box
                if (!CheckAGBAccepted.IsChecked.Value)
                {
                    // Consent messages are chosen only when the page result is good and no earlier
                    // rule failed. They therefore appear only after every address problem is
                    // solved.
                    if (m_bOrderDataOK && (bAllOk)) strErrorMessage = "Bitte AGB akzeptieren";
                    bAllOk = false;
                }

                if (!CheckDatenschutzAccepted.IsChecked.Value)
                {
                    // When both consents are missing, the AGB message stays, because bAllOk is
                    // already false by the time this line runs.
                    if (m_bOrderDataOK && (bAllOk)) strErrorMessage = "Bitte Datenschutzerklärung akzeptieren";

                    bAllOk = false;
                }


                // 3. PageCountOK? erst prüfen, wenn der Header soweit OK ist
                if (m_bOrderDataOK && !bAllOk)
                {
                    // While the page result is bad, the message written by the pricing path stays
                    // visible instead of this one.
                    TextIsPageInXML.Text = strErrorMessage + " " + strField;
                }

                // Bestellen-Button Sichtbarkeit
                ButtonOrder.Visibility = ButtonOrderSaveLocal.Visibility = (m_bOrderDataOK && bAllOk) ? Visibility.Visible : Visibility.Collapsed;
                // The message text is visible exactly when the order buttons are hidden, whether
                // the cause is the pages or the form.
                TextIsPageInXML.Visibility = (m_bOrderDataOK && bAllOk) ? Visibility.Collapsed : Visibility.Visible;
            }
            catch(Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme in CheckOrderData.\nFehlerbeschreibung: " + ex.Message);
            }
         
            return bAllOk;
        }




        // prüft nur den Zeitraum
        private bool CheckTimespan()
        {

			// Only reads the period controls and may show a message box. It changes no price, flag
			// or visibility. Controls that do not exist yet count as an invalid period.
			if (RadioOrderMonthStart == null) return false;
            if (RadioOrderYearStart == null) return false;
            if (RadioOrderMonthEnd == null) return false;
            if (RadioOrderYearEnd == null) return false;
            if (CheckPrintCover == null) return false;

            // Bildkalender hat keine Zeiteinschränkung
            if (m_nProductType.Equals((byte)2)) return true;

            // Stays empty when the period is valid. Any text here means failure.
            string strErrorMsg = "";

            // fehlerhaft: Startmonat > Endmonat
            if(m_nProductType.Equals((byte)10))  // Karten gehen von 1 bis 4
            {
                // Startmonat > Endmonat
                if (RadioOrderMonthStart.Value > RadioOrderMonthEnd.Value)
                {
                    // For type 10 only the start and end values are compared, and the years are
                    // not looked at.
                    strErrorMsg = "Bitte überprüfen Sie die gewählten Seitenzahlen\nerste Seite > letzte Seite";
                }
            }
            else
            {
                // Startjahr > Endjahr
                if (RadioOrderYearStart.Value > RadioOrderYearEnd.Value)
                {
                    // Years are compared first, and months matter only when both years are equal.
                    // Start month 11 of one year to month 2 of the next year is therefore valid.
                    strErrorMsg = "Bitte überprüfen Sie den Zeitraum\nStartJahr > EndJahr";
                }
                    // Gleiches Jahr, aber StartMonat > EndMonat
                else if (RadioOrderYearStart.Value == RadioOrderYearEnd.Value)
                {
                    if (RadioOrderMonthStart.Value > RadioOrderMonthEnd.Value)
                    {
                        strErrorMsg = "Bitte überprüfen Sie den Zeitraum\nStartMonat > EndMonat";
                    }
                }
            }


            // Each of the three messages is longer than two characters, so this is true exactly
            // when a message was set.
            if (strErrorMsg.Length > 2)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(strErrorMsg);
                return false;
            }


            // Reached for valid periods. When the end year is later than the start year, any
            // months are accepted.
            return true;
        }





    }
}
