/*
 * Handles two groups of order-form actions in the main window: buttons that save and reload
 * address entries, and four price calculators that fill in the order summary for different product
 * kinds. Each calculator builds a "WxH" key from m_sizePage and looks up a per-item price, and
 * sometimes a higher base shipping price, in fixed tables. It multiplies that price by the
 * quantity in NumericAnzahlProducts and then applies one shared shipping rule based on delivery
 * choice, express option and country. Results go to TextProductPrice, TextPriceProducts,
 * TextPriceShipping and TextPriceSum as German euro strings, and each calculator also sets
 * m_bOrderDataOK. Any exception inside a calculator is caught and shown in a message box instead
 * of propagating.
 */
using System;
using System.Xml;
using System.Timers;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using System.Runtime.Serialization.Json;
using System.Windows.Media.Effects;
using Xceed.Wpf.Toolkit;
using System.Linq.Expressions;
using SAXReader = System.Xml.XmlDocument;
using SAXReaderText = System.Xml.XmlTextReader;
using SAXNode = System.Xml.XmlNode;
using Ical.Net;
using System.Runtime.Serialization.Formatters.Binary;


namespace Designer
{
    public partial class MainWindow : Window
    {
        #region AdressData
        /// <summary>
        /// Saves the address entries through SaveAdressData and confirms with a message box. The
        /// confirmation only appears when that call returns normally; any exception from it is
        /// shown with its message instead.
        /// </summary>
        private void SaveCookie_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveAdressData();
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Die Eingaben wurden im Anwendungsspeicher gesichert!");
            }
            catch (System.Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei SaveCookie_Click:\n" + ex.Message);
            }
        }

        private void SaveAdressData()
        {
        }

        /// <summary>
        /// Reloads the address entries by calling GetAdressData. Unlike the save handler it has no
        /// try/catch, so exceptions from the loader propagate out of this event handler.
        /// </summary>
        private void GetCookie_Click(object sender, RoutedEventArgs e)
        {
            GetAdressData();
        }

        private void GetAdressData()
        {
        }
        #endregion

        #region PriceCalc
        /// <summary>
        /// Computes the order summary for the month-based product: a page-size price times the
        /// inclusive month count, plus a flat binding surcharge, times the quantity, plus shipping.
        /// While m_bInitReady is false it returns at once and leaves the text blocks unchanged.
        /// </summary>
        private void UpdatePriceOverviewCard()
        {
            if (!m_bInitReady)
            {
                return;
            }

            try
            {
                // The flag is set to true unconditionally, because this calculator performs no
                // page checks that could clear it.
                m_bOrderDataOK = true;

                // These starting values are the fallback: a page size that matches no case below
                // keeps 12.35 per item and 3.5 shipping.
                Double dOnePrice = 12.35;
                Double dShippingPrice = 3.5;
                Double dSum = 0;

                string strPageSize;
                int nAnzahlMonat;
                string strLand;

                // The key is built from the numeric width and height, so only exact pixel pairs
                // match, and both orientations are listed for each non-square size. A width or
                // height that prints with a fractional part yields a key that matches no case and
                // falls back to the defaults.
                strPageSize = m_sizePage.Width.ToString()+"x"+ m_sizePage.Height.ToString();
                // Inclusive month count: start 3 and end 5 give 5 - 3 + 1 = 3 months, and an end
                // equal to the start gives 1.
                nAnzahlMonat = Convert.ToInt32(RadioOrderMonthEnd.Value - RadioOrderMonthStart.Value) + 1;

                // The larger formats raise base shipping to 5.5 or 8.5 together with the unit
                // price; all other sizes keep 3.5.
                switch (strPageSize)
                {
                    case "1228x1819":
                    case "1819x1228":
                        dOnePrice = 0.17;
                        break;
                    case "1524x2126":
                    case "2126x1524":
                    case "1524x2268":
                    case "2268x1524":
                        dOnePrice = 0.28;
                        break;
                    case "1819x2717":
                    case "2717x1819":
                        dOnePrice = 0.45;
                        break;
                    case "2421x3626":
                    case "3626x2421":
                        dOnePrice = 0.90;
                        break;
                    case "3626x5362":
                    case "5362x3626":
                        dOnePrice = 1.75;
                        dShippingPrice = 5.5;
                        break;
                    case "4163x6244":
                    case "6244x4163":
                    case "4795x7193":
                    case "7193x4795":
                        dOnePrice = 6.4;
                        dShippingPrice = 8.5;
                        break;
                    case "1228x1228":
                        dOnePrice = 0.15;
                        break;
                    case "1524x1524":
                        dOnePrice= 0.17;
                        break;
                    case "1819x1819":
                        dOnePrice = 0.25;
                        break;
                    case "3626x3626":
                        dOnePrice = 1.25;
                        dShippingPrice = 5.5;
                        break;
                    case "6244x6244":
                    case "7193x7193":
                        dOnePrice = 9.6;
                        dShippingPrice = 8.5;
                        break;
                    case "1228x2421":
                    case "2421x1228":
                        dOnePrice = 0.25;
                        break;
                    case "1819x3626":
                    case "3626x1819":
                        dOnePrice = 0.50;
                        break;
                    case "3626x7264":
                    case "7264x3626":
                        dOnePrice = 2.10;
                        dShippingPrice = 8.5;
                        break;
                }

                // The size price is a per-month price, so it is scaled here before the binding
                // surcharge. The 2.50 is therefore added once per item, whatever the month count.
                dOnePrice *= nAnzahlMonat;

                // Any selected binding text other than "keine" adds the surcharge. If nothing is
                // selected, the as-cast yields null, the Content access throws, and the catch
                // block reports it.
                if(!(ComboBindungUse.SelectedItem as ComboBoxItem).Content.ToString().Equals("keine"))
                {
                    dOnePrice += 2.50;
                }

                // The unit price is shown before it is multiplied by the quantity. Every display
                // uses German euro formatting, so 13.3 appears as "13,30 €".
                TextProductPrice.Text = dOnePrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));
                // Worked example: 2421x3626 over 12 months with a binding gives 0.90 × 12 + 2.50 =
                // 13.30 per item, and a quantity of 3 gives 39.90 here.
                dOnePrice *= Convert.ToDouble(NumericAnzahlProducts.Value);
                TextPriceProducts.Text = dOnePrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));

                // The destination defaults to pickup. RadioLief01 takes the country from BoxLand
                // and RadioLief02 from BoxLandLief. The string form of the selected item must
                // equal a case label below exactly, otherwise only the base shipping applies.
                strLand = "Abholung";
                if (RadioLief01.IsChecked == true)
                {
                    strLand = BoxLand.SelectedItem.ToString();
                }
                else if (RadioLief02.IsChecked == true)
                {
                    strLand = BoxLandLief.SelectedItem.ToString();
                }

                // Express is added before the country switch. Pickup therefore still resets
                // shipping to zero when express is checked, while a listed foreign country adds
                // its surcharge on top of express.
                if(CheckExpressversand.IsChecked==true)
                {
                    dShippingPrice += 16.00;
                }
                // Countries not listed keep the base shipping price. Continuing the example with
                // Frankreich and no express: 3.5 + 7.00 = 10.50 shipping, for a total of 39.90 +
                // 10.50 = 50.40.
                switch (strLand)
                {
                    case "Abholung":
                        dShippingPrice = 0.00;
                        break;
                    case "Frankreich":
                    case "Holland":
                    case "Schweden":
                    case "Österreich":
                        dShippingPrice += 7.00;
                        break;
                    case "Schweiz":
                        dShippingPrice += 11.00;
                        break;
                }
                TextPriceShipping.Text = dShippingPrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));
                dSum = dOnePrice + dShippingPrice;

                TextPriceSum.Text = dSum.ToString("C", new System.Globalization.CultureInfo("de-DE"));

                // The two-part binding option is offered only for runs longer than 26 months.
                CheckBind2Parts.Visibility = nAnzahlMonat > 26 ? Visibility.Visible : Visibility.Collapsed;
                

            }
            catch (System.Exception ex)
            {
                // Conversion, null or lookup failures anywhere above end here. Text blocks written
                // before the failure keep their new values, and later ones keep their old values.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme in UpdatePriceOverviewCard.\nFehlerbeschreibung: " + ex.Message);
            }
        }

        /// <summary>
        /// Computes the summary for the product priced by card type and paper grade, with a
        /// quantity discount. The page-size price is not scaled by months here. It returns at once
        /// while m_bInitReady is false.
        /// </summary>
        private void UpdatePriceOverviewGrusskarte()
        {
            if (!m_bInitReady)
            {
                return;
            }

            try
            {
                m_bOrderDataOK = true;

                // 12.35 stays the unit price for any size, type or paper combination the tables
                // below do not cover. Base shipping for this product starts at 2.99.
                Double dOnePrice = 12.35;
                Double dShippingPrice = 2.99;
                Double dSum = 0;

                string strPageSize;
                int nAnzahlMonat;
                nAnzahlMonat = Convert.ToInt32(RadioOrderMonthEnd.Value - RadioOrderMonthStart.Value) + 1;
                string strLand;

                strPageSize = m_sizePage.Width.ToString() + "x" + m_sizePage.Height.ToString();

                // Card types 0 and 1 have a table for each of the two carton papers plus a third
                // table for any other paper. Other card types are priced only for the two carton
                // papers, so any other paper keeps the 12.35 fallback.
                if (m_nCardType.Equals(0) || m_nCardType.Equals(1))
                {

                    if (ItemPaperKarton230.IsSelected)
                    {
                        switch (strPageSize)
                        {
                            case "1228x1819":
                            case "1819x1228":
                                dOnePrice = .6;
                                break;
                            case "1524x2268":
                            case "2268x1524":
                            case "1228x2421":
                            case "2421x1228":
                                dOnePrice = .65;
                                break;
                            case "3626x1228":
                            case "2433x1819":
                                dOnePrice = .95;
                                break;
                            case "4819x1228":
                            case "2433x2421":
                            case "4512x1524":
                            case "3024x2268":
                                dOnePrice = 1.05;
                                break;
                        }
                    }
                    else if (ItemPaperKarton305.IsSelected)
                    {
                        switch (strPageSize)
                        {
                            case "1228x1819":
                            case "1819x1228":
                                dOnePrice = 0.7;
                                break;
                            case "1524x2268":
                            case "2268x1524":
                            case "1228x2421":
                            case "2421x1228":
                                dOnePrice = .75;
                                break;
                            case "3626x1228":
                            case "2433x1819":
                                dOnePrice = 1.10;
                                break;
                            case "4819x1228":
                            case "2433x2421":
                            case "4512x1524":
                            case "3024x2268":
                                dOnePrice = 1.2;
                                break;
                        }
                    }
                    else
                    {
                        switch (strPageSize)
                        {
                            case "1228x1819":
                            case "1819x1228":
                                dOnePrice = 0.25;
                                break;
                            case "1524x2268":
                            case "2268x1524":
                            case "1228x2421":
                            case "2421x1228":
                                dOnePrice = .3;
                                break;
                            case "3626x1228":
                            case "2433x1819":
                                dOnePrice = .5;
                                break;
                            case "4819x1228":
                            case "2433x2421":
                            case "4512x1524":
                            case "3024x2268":
                                dOnePrice = .8;
                                break;
                        }
                    }
                }
                else if (ItemPaperKarton230.IsSelected)
                {
                    switch (strPageSize)
                    {
                        case "1228x1819":
                        case "1819x1228":
                            dOnePrice = 0.8;
                            break;
                        case "1524x2268":
                        case "2268x1524":
                        case "1228x2421":
                        case "2421x1228":
                            dOnePrice = .85;
                            break;
                        case "3626x1228":
                        case "2433x1819":
                            dOnePrice = 1.15;
                            break;
                        case "4819x1228":
                        case "2433x2421":
                        case "4512x1524":
                        case "3024x2268":
                            dOnePrice = 1.25;
                            break;
                    }
                }
                else if (ItemPaperKarton305.IsSelected)
                {
                    switch (strPageSize)
                    {
                        case "1228x1819":
                        case "1819x1228":
                            dOnePrice = 0.9;
                            break;
                        case "1524x2268":
                        case "2268x1524":
                        case "1228x2421":
                        case "2421x1228":
                            dOnePrice = .95;
                            break;
                        case "3626x1228":
                        case "2433x1819":
                            dOnePrice = 1.30;
                            break;
                        case "4819x1228":
                        case "2433x2421":
                        case "4512x1524":
                        case "3024x2268":
                            dOnePrice = 1.4;
                            break;
                    }
                }

                // Quantity discount: with either carton paper and at least four pieces, 0.10 comes
                // off each piece before the unit price is displayed. Example: type 0, carton 230,
                // 1524x2268 and 10 cards give 0.65 - 0.10 = 0.55 per card and 5.50 in total.
                var nCount = Convert.ToInt32(NumericAnzahlProducts.Value);
                if (ItemPaperKarton230.IsSelected || ItemPaperKarton305.IsSelected)
                {
                    if (nCount >= 4)
                    {
                        dOnePrice -= 0.1;
                    }
                }

                TextProductPrice.Text = dOnePrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));
                dOnePrice *= Convert.ToDouble(NumericAnzahlProducts.Value);
                TextPriceProducts.Text = dOnePrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));

                strLand = "Abholung";
                if (RadioLief01.IsChecked == true)
                {
                    strLand = BoxLand.SelectedItem.ToString();
                }
                else if (RadioLief02.IsChecked == true)
                {
                    strLand = BoxLandLief.SelectedItem.ToString();
                }

                // This is the same shipping rule as the other calculators, starting from 2.99.
                // Express to Schweiz, for instance, gives 2.99 + 16.00 + 11.00 = 29.99.
                if (CheckExpressversand.IsChecked == true)
                {
                    dShippingPrice += 16.00;
                }
                switch (strLand)
                {
                    case "Abholung":
                        dShippingPrice = 0.00;
                        break;
                    case "Frankreich":
                    case "Holland":
                    case "Schweden":
                    case "Österreich":
                        dShippingPrice += 7.00;
                        break;
                    case "Schweiz":
                        dShippingPrice += 11.00;
                        break;
                }
                TextPriceShipping.Text = dShippingPrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));
                dSum = dOnePrice + dShippingPrice;

                TextPriceSum.Text = dSum.ToString("C", new System.Globalization.CultureInfo("de-DE"));

                // Two-part binding never applies to this product, so the option is hidden whatever
                // state it was in before.
                CheckBind2Parts.Visibility = Visibility.Collapsed;


            }
            catch (System.Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme in UpdatePriceOverviewGrusskarte.\nFehlerbeschreibung: " + ex.Message);
            }
        }

        /// <summary>
        /// Prices every item at a flat 1.20, regardless of page size or paper; only quantity and
        /// shipping vary. Example: 5 items to an unlisted country without express give 6.00 + 2.99
        /// = 8.99. It returns at once while m_bInitReady is false.
        /// </summary>
        private void UpdatePriceOverviewPVCCard()
        {
            if (!m_bInitReady)
            {
                return;
            }

            try
            {
                m_bOrderDataOK = true;

                Double dOnePrice = 1.2;
                Double dShippingPrice = 2.99;
                Double dSum = 0;

                string strLand;

                int nAnzahlMonat = Convert.ToInt32(RadioOrderMonthEnd.Value - RadioOrderMonthStart.Value) + 1;

                // The unit price is displayed before it is scaled by the quantity, as in the other
                // calculators.
                TextProductPrice.Text = dOnePrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));
                dOnePrice *= Convert.ToDouble(NumericAnzahlProducts.Value);
                TextPriceProducts.Text = dOnePrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));

                strLand = "Abholung";
                if (RadioLief01.IsChecked == true)
                {
                    strLand = BoxLand.SelectedItem.ToString();
                }
                else if (RadioLief02.IsChecked == true)
                {
                    strLand = BoxLandLief.SelectedItem.ToString();
                }

                if (CheckExpressversand.IsChecked == true)
                {
                    dShippingPrice += 16.00;
                }
                switch (strLand)
                {
                    case "Abholung":
                        dShippingPrice = 0.00;
                        break;
                    case "Frankreich":
                    case "Holland":
                    case "Schweden":
                    case "Österreich":
                        dShippingPrice += 7.00;
                        break;
                    case "Schweiz":
                        dShippingPrice += 11.00;
                        break;
                }
                TextPriceShipping.Text = dShippingPrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));
                dSum = dOnePrice + dShippingPrice;

                TextPriceSum.Text = dSum.ToString("C", new System.Globalization.CultureInfo("de-DE"));

                CheckBind2Parts.Visibility =  Visibility.Collapsed;


            }
            catch (System.Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme in UpdatePriceOverviewPVCCard.\nFehlerbeschreibung: " + ex.Message);
            }
        }

        /// <summary>
        /// Checks that every countdown page exists for the year before m_nYearDefault and stores
        /// the outcome in m_bOrderDataOK. It then prices 19 pages per item plus an optional foil
        /// surcharge. Unlike the other three calculators it has no m_bInitReady guard.
        /// </summary>
        private void UpdatePriceOverviewCountdownCalendar()
        {
            Boolean bResult = true;
            try {
                // CheckOrderData runs once with the flag left by earlier calls, and again after
                // m_bOrderDataOK has been recomputed below.
                CheckOrderData();
                Double dOnePrice = 12.35;
                Double dShippingPrice = 3.5;
                Double dSum = 0;

                // The loop makes 20 lookups, for indices 0 through 19, while nCount also serves as
                // the page multiplier in the price further down. The message maps index i to day i
                // + 5, so index 0 is reported as 5 December and index 19 as 24 December.
                int nCount = 19;
                int nOk = m_nYearDefault - 1;

                for (int i = 0; i <= nCount; i++)
                {
                    if (!IsPageInXML(nOk, i))
                    {
                        TextIsPageInXML.Text = "Kein Eintrag für " + (i + 5).ToString() + ".Dezember";
                        bResult = false;
                        // The first missing page stops the scan, so its day is the one reported.
                        break;
                    }
                }
                // Index 0 is checked again as the cover sheet. When it is missing, the loop has
                // already failed at i = 0, and this message replaces the December one.
                if (!IsPageInXML(nOk, 0))
                {
                    TextIsPageInXML.Text = "Kein Eintrag für Deckblatt " + nOk.ToString();
                    bResult = false;
                }

                // The result stays true only if every index from 0 to 19 was found.
                m_bOrderDataOK = bResult;
                CheckOrderData();

                string strPageSize;
                strPageSize = m_sizePage.Width.ToString() + "x" + m_sizePage.Height.ToString();

                // The premium table covers more sizes than the standard one. A few premium sizes
                // get a lower price when m_strRabatt equals "sommer"; for example, 2421x3626 drops
                // from 0.95 to 0.85 per page.
                if (ComboItemCalendarPremium.IsSelected)
                {
                    switch (strPageSize)
                    {
                        case "1228x1819":
                        case "1819x1228":
                            dOnePrice = 0.4;
                            break;
                        case "1524x2268":
                        case "2268x1524":
                            dOnePrice = .5;
                            break;
                        case "1819x2717":
                        case "2717x1819":
                            dOnePrice = .75;
                            break;
                        case "2421x3626":
                        case "3626x2421":
                            dOnePrice = 0.95;
                            if (m_strRabatt.Equals("sommer"))
                                dOnePrice = 0.85;
                            break;
                        case "3626x5362":
                        case "5362x3626":
                            dOnePrice = 1.9;
                            if (m_strRabatt.Equals("sommer"))
                                dOnePrice = 1.7;

                            dShippingPrice = 5.5;
                            break;
                        case "4163x6244":
                        case "6244x4163":
                        case "4795x7193":
                        case "7193x4795":
                            dOnePrice = 4.60;
                            dShippingPrice = 8.5;
                            break;
                        case "1228x1228":
                            dOnePrice = 0.4;
                            break;
                        case "1524x1524":
                            dOnePrice = 0.45;
                            break;
                        case "1819x1819":
                            dOnePrice = 0.60;
                            break;
                        case "3626x3626":
                            dOnePrice = 1.3;
                            if (m_strRabatt.Equals("sommer"))
                                dOnePrice = 1.1;
                            dShippingPrice = 5.5;
                            break;
                        case "6244x6244":
                        case "7193x7193":
                            dOnePrice = 6.30;
                            dShippingPrice = 8.5;
                            break;
                        case "1228x2421":
                        case "2421x1228":
                            dOnePrice = .45;
                            break;
                        case "1819x3626":
                        case "3626x1819":
                            dOnePrice = .80;
                            break;
                        case "1524x3626":
                        case "3626x1524":
                            dOnePrice= .75;
                            break;
                        case "3626x7264":
                        case "7264x3626":
                            dOnePrice = 2.10;
                            dShippingPrice = 8.5;
                            break;
                            
                        case "1524x5362":
                        case "5362x1524":
                            dOnePrice = 0.95;
                            dShippingPrice = 5.5;
                            break;
                        case "1819x5362":
                        case "5362x1819":
                            dOnePrice = (m_strRabatt.Equals("sommer")?0.85:0.95);
                            dShippingPrice = 5.5;
                            break;
                    }
                }
                else
                {
                    // The standard table covers fewer sizes. A size found only in the premium
                    // table, such as 1524x2268, falls back to 12.35 per page here.
                    switch (strPageSize)
                    {
                        case "1228x1819":
                        case "1819x1228":
                            dOnePrice = 0.35;
                            break;
                        case "1819x2717":
                        case "2717x1819":
                            dOnePrice = .65;
                            break;
                        case "2421x3626":
                        case "3626x2421":
                            dOnePrice = 0.75;
                            break;
                        case "3626x5362":
                        case "5362x3626":
                            dOnePrice = 1.55;
                            dShippingPrice = 5.5;
                            break;
                        case "1819x3626":
                        case "3626x1819":
                            dOnePrice = .70;
                            break;
                        
                        case "3626x7264":
                        case "7264x3626":
                            dOnePrice = 2.00;
                            dShippingPrice = 8.5;
                            break;
                        case "1819x1819":
                            dOnePrice = .50;
                            break;
                        case "3626x3626":
                            dOnePrice = 1.00;
                            dShippingPrice = 5.5;
                            break;
                    }
                }

                // The foil surcharge per item is looked up by size, independent of the premium
                // choice. Sizes not listed add nothing.
                Double dPriceFolie = 0;

                switch (strPageSize)
                {
                    case "1228x1819":
                    case "1819x1228":
                        dPriceFolie = 0.15;
                        break;
                    case "1524x2268":
                    case "2268x1524":
                        dPriceFolie = .2;
                        break;
                    case "1819x2717":
                    case "2717x1819":
                        dPriceFolie = .25;
                        break;
                    case "2421x3626":
                    case "3626x2421":
                        dPriceFolie = 0.35;
                        break;
                    case "3626x5362":
                    case "5362x3626":
                        dPriceFolie = 0.6;
                        break;

                    case "1228x1228":
                        dPriceFolie = 0.1;
                        break;
                    case "1524x1524":
                        dPriceFolie = 0.15;
                        break;
                    case "1819x1819":
                        dPriceFolie = 0.2;
                        break;
                    case "3626x3626":
                        dPriceFolie = 0.5;
                        break;

                    case "1228x2421":
                    case "2421x1228":
                        dPriceFolie = 0.2;
                        break;
                    case "1819x3626":
                    case "3626x1819":
                        dPriceFolie = 0.25;
                        break;
                    case "1524x3626":
                    case "3626x1524":
                        dPriceFolie = .20;
                        break;
                    case "1524x5362":
                    case "5362x1524":
                        dPriceFolie= 0.3;
                        break;
                    case "1819x5362":
                    case "5362x1819":
                        dPriceFolie= 0.35;
                        break;
                }

                // The page price is multiplied by 19 pages, and the foil is then added once per
                // item. Example: premium 1228x1819 with foil gives 0.40 × 19 + 0.15 = 7.75 per
                // item, and 2 items give 15.50.
                dOnePrice *= nCount;

                // IsChecked.Value throws when the checkbox is in its indeterminate (null) state,
                // and the catch block then reports the exception.
                if (CheckFolie.IsChecked.Value)
                {
                    dOnePrice += dPriceFolie;
                }

                TextProductPrice.Text = dOnePrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));
                dOnePrice *= Convert.ToDouble(NumericAnzahlProducts.Value);
                TextPriceProducts.Text = dOnePrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));

                string strLand;
                strLand = "Abholung";
                if (RadioLief01.IsChecked == true)
                {
                    strLand = BoxLand.SelectedItem.ToString();
                }
                else if (RadioLief02.IsChecked == true)
                {
                    strLand = BoxLandLief.SelectedItem.ToString();
                }

                if (CheckExpressversand.IsChecked == true)
                {
                    dShippingPrice += 16.00;
                }
                // Shipping follows the shared rule. The example above delivered to Schweiz without
                // express costs 3.5 + 11.00 = 14.50, for a total of 15.50 + 14.50 = 30.00.
                switch (strLand)
                {
                    case "Abholung":
                        dShippingPrice = 0.00;
                        break;
                    case "Frankreich":
                    case "Holland":
                    case "Schweden":
                    case "Österreich":
                        dShippingPrice += 7.00;
                        break;
                    case "Schweiz":
                        dShippingPrice += 11.00;
                        break;
                }
                TextPriceShipping.Text = dShippingPrice.ToString("C", new System.Globalization.CultureInfo("de-DE"));

                dSum = dOnePrice + dShippingPrice;

                TextPriceSum.Text = dSum.ToString("C", new System.Globalization.CultureInfo("de-DE"));
            }
            catch (System.Exception ex)
            {
                // A failure after m_bOrderDataOK was assigned leaves that flag in place; only the
                // price text blocks may be partly updated.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme in UpdatePriceOverviewCountdownCalendar.\nFehlerbeschreibung: " + ex.Message);
            }

            return;
        }

        #endregion 
    }
}
