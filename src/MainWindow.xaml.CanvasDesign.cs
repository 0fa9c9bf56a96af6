/*
 * Translates between the page size the designer works with and the size, orientation and format
 * controls shown for it. GetPageSize reads a size string and format index from whichever combos or
 * custom-size fields fit the current product type and the opened-project flag. It turns them into
 * m_sizePage and the ratio string m_strPageRatio, then resizes the page canvas, background
 * rectangle and border to match. ShowPageSize goes the other way: from the current m_sizePage it
 * rebuilds the size and ratio strings and sets the opened-product combos to them. Both methods
 * share m_sizePage, m_strPageSize and m_strPageRatio, and both end by calling UpdateOrderSettings
 * and writing a size text into InfoActualSize.
 */
using System;
using System.Drawing;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Resources;
using Xceed.Wpf;
using Xceed.Wpf.Toolkit;
using System.Windows.Interop;
using System.Net.Mime;
using Microsoft.Win32;
using Application = System.Windows.Application;
using Size = System.Windows.Size;
using Ical.Net;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Canvas Format

        /// <summary>
        /// Derives the display strings from m_sizePage by comparing it against each known page-size
        /// field in turn, so the first field equal in both Width and Height wins. Each mirrored
        /// pair, such as m_sizePage_10x15 and m_sizePage_15x10, yields the same size string.
        /// Orientation is carried only by the ratio string and the format combo index: 0 for the
        /// first of a pair, 1 for the second, and 2 for some _klapp sizes.
        /// </summary>
        private void ShowPageSize()
        {
            // Size is a value type, so this is a copy; the Equals tests below compare Width and
            // Height exactly, so a page whose size differs from every field by even a fraction
            // matches no branch.
            Size size = m_sizePage;

            // Starting from the current strings means a size that matches no branch leaves
            // m_strPageSize and m_strPageRatio as they were, and the PVC branch keeps the old
            // ratio.
            string strSize = m_strPageSize;
            string strRatio = m_strPageRatio;

            // Set true up front and cleared only by the branches for the plain photo sizes; the
            // _klapp, DIN A and PVC branches, and a size that matches nothing, leave it true.
            m_bCalendarCustomerSize = true;

            // Square sizes have a single orientation, so the orientation combo is hidden and its
            // selection is left untouched.
            if (size.Equals(m_sizePage_10x10))
            {
                strSize = "10x10"; strRatio = "1_1";
                ComboOpenedProductFormat.Visibility = Visibility.Hidden;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_13x13))
            {
                strSize = "13x13"; strRatio = "1_1";
                ComboOpenedProductFormat.Visibility = Visibility.Hidden;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_15x15))
            {
                strSize = "15x15"; strRatio = "1_1";
                ComboOpenedProductFormat.Visibility = Visibility.Hidden;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_30x30))
            {
                strSize = "30x30"; strRatio = "1_1";
                ComboOpenedProductFormat.Visibility = Visibility.Hidden;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_61x61))
            {
                strSize = "61x61"; strRatio = "1_1";
                ComboOpenedProductFormat.Visibility = Visibility.Hidden;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_10x15))
            {
                // Portrait member of a pair: the combo is shown with index 0 selected, while its
                // landscape twin below selects index 1 with the same size string.
                strSize = "10x15"; strRatio = "2_3";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 0;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_15x10))
            {
                // Same size string as the case above; only the ratio 3_2 and index 1 tell the two
                // apart.
                strSize = "10x15"; strRatio = "3_2";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 1;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_13x18))
            {
                strSize = "13x18"; strRatio = "2_3";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 0;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_18x13))
            {
                strSize = "13x18"; strRatio = "3_2";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 1;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_13x19))
            {
                strSize = "13x19"; strRatio = "2_3";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 0;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_19x13))
            {
                strSize = "13x19"; strRatio = "3_2";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 1;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_15x23))
            {
                strSize = "15x23"; strRatio = "2_3";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 0;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_23x15))
            {
                strSize = "15x23"; strRatio = "3_2";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 1;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_20x30))
            {
                strSize = "20x30"; strRatio = "2_3";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 0;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_30x20))
            {
                strSize = "20x30"; strRatio = "3_2";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 1;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_13x30))
            {
                strSize = "13x30"; strRatio = "1_2";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 0;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_30x13))
            {
                strSize = "13x30"; strRatio = "2_1";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 1;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_13x45))
            {
                // 13x45 and 15x45 are the only sizes here with the ratios 1_3 and 3_1; the other
                // non-square sizes use 2_3, 3_2, 1_2 or 2_1.
                strSize = "13x45"; strRatio = "1_3";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 0;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_45x13))
            {
                strSize = "13x45"; strRatio = "3_1";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 1;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_15x45))
            {
                strSize = "15x45"; strRatio = "1_3";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 0;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_45x15))
            {
                strSize = "15x45"; strRatio = "3_1";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 1;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_30x45))
            {
                strSize = "30x45"; strRatio = "2_3";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 0;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_45x30))
            {
                strSize = "30x45"; strRatio = "3_2";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 1;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_41x61))
            {
                strSize = "41x61"; strRatio = "2_3";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 0;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_61x41))
            {
                strSize = "41x61"; strRatio = "3_2";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 1;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_10x20))
            {
                strSize = "10x20"; strRatio = "1_2";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 0;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_20x10))
            {
                strSize = "10x20"; strRatio = "2_1";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 1;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_15x30))
            {
                strSize = "15x30"; strRatio = "1_2";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 0;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_30x15))
            {
                strSize = "15x30"; strRatio = "2_1";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 1;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_30x61))
            {
                strSize = "30x61"; strRatio = "1_2";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 0;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_61x30))
            {
                strSize = "30x61"; strRatio = "2_1";
                ComboOpenedProductFormat.Visibility = Visibility.Visible;
                ComboOpenedProductFormat.SelectedIndex = 1;
                m_bCalendarCustomerSize = false;
            }
            else if (size.Equals(m_sizePage_30x10_klapp))
            {
                // The _klapp sizes report the size string of the single size they are built from,
                // e.g. m_sizePage_30x10_klapp gives 10x15 with ratio 3_2 and index 1; GetPageSize
                // builds them from that string only for product type 12 with card type 1 or 3.
                strSize = "10x15"; strRatio = "3_2"; ComboOpenedProductFormat.Visibility = Visibility.Visible; ComboOpenedProductFormat.SelectedIndex = 1;
            }
            else if (size.Equals(m_sizePage_20x15_klapp))
            {
                // Index 2 is selected here, and GetPageSize's mapping has branches only for
                // indices 0 and 1, so reading the combo back in this state keeps the current
                // m_sizePage rather than choosing a new one.
                strSize = "10x15"; strRatio = "2_3"; ComboOpenedProductFormat.Visibility = Visibility.Visible; ComboOpenedProductFormat.SelectedIndex = 2;
            }
            else if (size.Equals(m_sizePage_40x10_klapp))
            {
                strSize = "10x20"; strRatio = "2_1"; ComboOpenedProductFormat.Visibility = Visibility.Visible; ComboOpenedProductFormat.SelectedIndex = 1;
            }
            else if (size.Equals(m_sizePage_20x20_klapp))
            {
                strSize = "10x20"; strRatio = "1_2"; ComboOpenedProductFormat.Visibility = Visibility.Visible; ComboOpenedProductFormat.SelectedIndex = 2;
            }
            else if (size.Equals(m_sizePage_38x13_klapp))
            {
                strSize = "13x19"; strRatio = "3_2"; ComboOpenedProductFormat.Visibility = Visibility.Visible; ComboOpenedProductFormat.SelectedIndex = 1;
            }
            else if (size.Equals(m_sizePage_26x19_klapp))
            {
                strSize = "13x19"; strRatio = "2_3"; ComboOpenedProductFormat.Visibility = Visibility.Visible; ComboOpenedProductFormat.SelectedIndex = 2;
            }
            else if (size.Equals(m_sizePage_A5_hoch))
            {
                // DIN sizes carry the orientation in the size string itself, hoch or quer, as well
                // as in the ratio and the combo index.
                strSize = "A5 hoch"; strRatio = "2_3"; ComboOpenedProductFormat.Visibility = Visibility.Visible; ComboOpenedProductFormat.SelectedIndex = 0;
            }
            else if (size.Equals(m_sizePage_A5_quer))
            {
                strSize = "A5 quer"; strRatio = "3_2"; ComboOpenedProductFormat.Visibility = Visibility.Visible; ComboOpenedProductFormat.SelectedIndex = 1;
            }
            else if (size.Equals(m_sizePage_A4_hoch))
            {
                strSize = "A4 hoch"; strRatio = "2_3"; ComboOpenedProductFormat.Visibility = Visibility.Visible; ComboOpenedProductFormat.SelectedIndex = 0;
            }
            else if (size.Equals(m_sizePage_A4_quer))
            {
                strSize = "A4 quer"; strRatio = "3_2"; ComboOpenedProductFormat.Visibility = Visibility.Visible; ComboOpenedProductFormat.SelectedIndex = 1;
            }
            else if (size.Equals(m_sizePage_A3_hoch))
            {
                strSize = "A3 hoch"; strRatio = "2_3"; ComboOpenedProductFormat.Visibility = Visibility.Visible; ComboOpenedProductFormat.SelectedIndex = 0;
            }
            else if (size.Equals(m_sizePage_A3_quer))
            {
                strSize = "A3 quer"; strRatio = "3_2"; ComboOpenedProductFormat.Visibility = Visibility.Visible; ComboOpenedProductFormat.SelectedIndex = 1;
            }
            else if (size.Equals(m_sizePage_PVCCard_Hoch) || size.Equals(m_sizePage_PVCCard_Quer))
            {
                // Both PVC orientations share one size string; the ratio, the format combo and its
                // visibility are left as they were.
                strSize = "8.5x5.4";
            }

            // Written back even when nothing matched, which then just restores the values read at
            // the start.
            m_strPageSize = strSize;
            m_strPageRatio = strRatio;

            // Selects the opened-product size entry whose text equals the size string exactly;
            // break stops at the first match if texts repeat, and if no entry matches the current
            // selection stays.
            foreach (ComboBoxItem cbi in ComboOpenedProductSizes.Items)
            {
                if (cbi.Content.ToString().Equals(m_strPageSize))
                {
                    ComboOpenedProductSizes.SelectedItem = cbi;
                    break;
                }
            }

            // Refreshes order settings after the strings are stored; GetPageSize ends the same
            // way, so both directions update order settings from the new page state.
            UpdateOrderSettings();

            // Shows the size string without ratio, so both orientations of a pair display the same
            // text.
            InfoActualSize.Text = m_strPageSize;
        }


        /// <summary>
        /// Reads the size from the UI in three stages: pick a size string and format index from the
        /// controls that belong to the current product type, map string plus index to m_sizePage
        /// and m_strPageRatio, then resize the canvas elements. bOpenedProjectChanged switches the
        /// source to the ComboOpenedProduct controls. Any exception stops the method where it was
        /// thrown and is reported through AddError, so later stages, such as the canvas resize, may
        /// not run.
        /// </summary>
        private void GetPageSize(bool bOpenedProjectChanged = false)
        {
            // Returns without any change while any of these three combos is null; the other
            // controls read below are not checked here.
            if ((ComboProductSizes == null) || (ComboProductSizesCollage == null) || (ComboProductSizesCountdownCalendar == null))
                return;

            try
            {
                #region Seiten-Format holen
                // Empty string and index 0 are the fall-back: a path that assigns neither leaves
                // them, and "" matches no mapping branch, so m_sizePage and m_strPageRatio keep
                // their values while the canvas is still resized to the current m_sizePage.
                string strSize = "";
                int nIndexFormat = 0;

                // Product types below 9 share one set of inch, DIN and custom-size controls, with
                // separate combos used when m_bIsBoxCalendar is set.
                if (m_nProductType < 9)
                {
                    // The opened-project flag is checked before m_bIsBoxCalendar, so with it set
                    // box calendars also read the opened-product combos.
                    if (bOpenedProjectChanged == true)
                    {
                        // IsChecked is a bool? cast to bool here; with neither radio checked,
                        // strSize stays empty and the fall-back above applies.
                        if ((bool)(RadioFormateInch_OpenedProduct.IsChecked))
                        {
                            // The chained assignment keeps strSize and m_strPageSize identical;
                            // both the inch and DIN cases take the index from the shared
                            // ComboOpenedProductFormat.
                            strSize = m_strPageSize = (ComboOpenedProductSizes.SelectedItem as ComboBoxItem).Content.ToString();
                            nIndexFormat = ComboOpenedProductFormat.SelectedIndex;
                        }
                        else if ((bool)(RadioFormateDIN_OpenedProduct.IsChecked))
                        {
                            strSize = m_strPageSize = (ComboProductSizesDIN_OpenedProduct.SelectedItem as ComboBoxItem).Content.ToString();
                            nIndexFormat = ComboOpenedProductFormat.SelectedIndex;
                        }
                    }
                    else if (m_bIsBoxCalendar == false)
                    {
                        if ((bool)(RadioFormateInch.IsChecked))
                        {
                            strSize = m_strPageSize = (ComboProductSizes.SelectedItem as ComboBoxItem).Content.ToString();
                            nIndexFormat = ComboProductFormat.SelectedIndex;
                        }
                        else if ((bool)(RadioFormateDIN.IsChecked))
                        {
                            strSize = m_strPageSize = (ComboProductSizesDIN.SelectedItem as ComboBoxItem).Content.ToString();
                            nIndexFormat = ComboProductFormat.SelectedIndex;
                        }
                        else if ((bool)(RadioFormateCustomer.IsChecked))
                        {
                            // Custom sizes are entered in millimetres; width and height are read
                            // here for the ratio and read again below for the pixel size.
                            double dx = Convert.ToDouble(UpDown_CustomerFormat_Width.Value);
                            double dy = Convert.ToDouble(UpDown_CustomerFormat_Height.Value);

                            // Classifies the custom shape into a ratio string by thresholds,
                            // portrait first. 100x150 mm gives dy/dx = 1.5, above 1.1 but not 1.9,
                            // so 2_3; 150x100 gives 0.67 and then dx/dy = 1.5, so 3_2; 100x200
                            // gives 2.0, so 1_2; 100x105 gives 1.05 and 0.95, so 1_1.
                            if ((dy / dx) > 1.9)
                            {
                                m_strPageRatio = "1_2";
                            }
                            else if ((dy / dx) > 1.1)
                            {
                                m_strPageRatio = "2_3";
                            }
                            else if ((dx / dy) > 1.9)
                            {
                                m_strPageRatio = "2_1";
                            }
                            else if ((dx / dy) > 1.1)
                            {
                                m_strPageRatio = "3_2";
                            }
                            else
                            {
                                m_strPageRatio = "1_1";
                            }

                            // -1 matches neither index branch of the mapping below, and the size
                            // string ends in " mm" so no square branch matches either; the pixel
                            // size and ratio computed here are therefore kept.
                            nIndexFormat = -1;

                            // Millimetres become pixels at 300 dpi: divide by 10 for centimetres,
                            // by 2.54 for inches, multiply by the dpi and round. A width of 56 mm
                            // gives 5.6 / 2.54 × 300 = 661.4, so 661; a height of 101 mm gives
                            // 1192.9, so 1193.
                            double ndpi = 300d;
                            //56 mm x 101 mm (1Zoll = 25,4 mm)
                            m_sizePage.Width = Math.Round((Convert.ToDouble(UpDown_CustomerFormat_Width.Value) / 10d) / 2.54d * ndpi);
                            m_sizePage.Height = Math.Round((Convert.ToDouble(UpDown_CustomerFormat_Height.Value) / 10d) / 2.54d * ndpi);
                            // Built with double.ToString(), which uses the current culture, so a
                            // width of 56.5 reads "56,5x101 mm" under a culture with a decimal
                            // comma.
                            strSize = m_strPageSize = dx.ToString() + "x" + dy.ToString() + " mm";
                        }
                    }
                    else
                    {
                        // Box calendars have their own size and format combos and no custom-size
                        // option.
                        strSize = m_strPageSize = (ComboProductSizes_BoxCalendar.SelectedItem as ComboBoxItem).Content.ToString();
                        nIndexFormat = ComboProductFormat_BoxCalendar.SelectedIndex;
                    }
                }
                else if (m_nProductType.Equals(20))
                {
                    // Product type 20 reads only its own combos; when the opened-project panel
                    // changed, strSize stays empty, so the mapping leaves the page size unchanged
                    // and InfoActualSize is cleared at the end.
                    if (bOpenedProjectChanged == false)
                    {
                        strSize = m_strPageSize = (ComboProductSizesCountdownCalendar.SelectedItem as ComboBoxItem).Content.ToString();
                        nIndexFormat = ComboProductFormatCountdownCalendar.SelectedIndex;
                    }
                }
                else if (m_nProductType.Equals(10))
                {
                    // For collages the opened-project flag and m_bCollageCustomerSize give four
                    // cases: opened with a custom size reads nothing and keeps the current page
                    // size, and only the custom size without the flag computes a new pixel size.
                    if (bOpenedProjectChanged == true)
                    {
                        if (m_bCollageCustomerSize == false)
                        {
                            strSize = m_strPageSize = (ComboOpenedProductSizes.SelectedItem as ComboBoxItem).Content.ToString();
                            nIndexFormat = ComboOpenedProductFormat.SelectedIndex;
                        }
                    }
                    else if (m_bCollageCustomerSize == false)
                    {
                        strSize = m_strPageSize = (ComboProductSizesCollage.SelectedItem as ComboBoxItem).Content.ToString();
                        nIndexFormat = ComboProductFormatCollage.SelectedIndex;
                    }
                    else
                    {
                        // "customer" fills the size, page-size and ratio strings alike; it matches
                        // no mapping branch, so the pixel size computed next is kept, and since
                        // the ratio is not 1_1 only m_bCollageCustomerSize hides the template
                        // panel below.
                        strSize = m_strPageSize = m_strPageRatio = "customer";

                        // Same 300 dpi millimetre-to-pixel conversion as the custom format above,
                        // taken from the collage width and height fields.
                        double ndpi = 300d;

                        //56 mm x 101 mm (1Zoll = 25,4 mm)
                        m_sizePage.Width = Math.Round((Convert.ToDouble(UpDownCollage_CustomerSizeWidth.Value) / 10d) / 2.54d * ndpi);
                        m_sizePage.Height = Math.Round((Convert.ToDouble(UpDownCollage_CustomerSizeHeight.Value) / 10d) / 2.54d * ndpi);
                    }                
                }
                else if (m_nProductType.Equals(12))//Greeting Cards
                {
                    // Greeting cards take the size string from one of two combo sets; whether a
                    // _klapp size is used is decided later from m_nCardType during the mapping.
                    if (bOpenedProjectChanged == true)
                    {
                        strSize = m_strPageSize = (ComboOpenedProductSizes.SelectedItem as ComboBoxItem).Content.ToString();
                        nIndexFormat = ComboOpenedProductFormat.SelectedIndex;
                    }
                    else
                    {
                        strSize = m_strPageSize = (ComboProductSizesGreetingCard.SelectedItem as ComboBoxItem).Content.ToString();
                        nIndexFormat = ComboProductFormatGreetingCard.SelectedIndex;
                    }
                }
                else if (m_nProductType.Equals(11))//PVC Card
                {
                    // PVC cards always use the quer PVC size; "8.5x5.4" matches no mapping branch,
                    // so this size is kept and m_strPageRatio keeps its previous value.
                    m_sizePage = m_sizePage_PVCCard_Quer;
                    strSize = m_strPageSize = "8.5x5.4";
                }
                #endregion

                #region Größe und Verhältnis zuweisen
                // Square strings are checked before the index, so a square page ignores
                // nIndexFormat and always gets ratio 1_1.
                if (strSize.Equals("10x10"))
                {
                    m_sizePage = m_sizePage_10x10; m_strPageRatio = "1_1";
                }
                else if (strSize.Equals("13x13"))
                {
                    m_sizePage = m_sizePage_13x13; m_strPageRatio = "1_1";
                }
                else if (strSize.Equals("15x15"))
                {
                    m_sizePage = m_sizePage_15x15; m_strPageRatio = "1_1";
                }
                else if (strSize.Equals("30x30"))
                {
                    m_sizePage = m_sizePage_30x30; m_strPageRatio = "1_1";
                }
                else if (strSize.Equals("61x61"))
                {
                    m_sizePage = m_sizePage_61x61; m_strPageRatio = "1_1";
                }
                else if (nIndexFormat == 0)
                {
                    // Index 0 picks the first-named size of each pair, such as m_sizePage_10x15 or
                    // m_sizePage_A5_hoch, with ratio 2_3, 1_2 or 1_3; index 1 below picks the
                    // mirrored size. Any other index, such as -1 or 2, matches neither branch and
                    // changes nothing.
                    if (strSize.Equals("10x15"))
                    {
                        // For product type 12 with card type 1 or 3, the strings 10x15, 13x19 and
                        // 10x20 map to _klapp sizes; every other product type or card type gets
                        // the plain size. The ratio is set after the inner choice, so both
                        // outcomes get the same ratio.
                        if (m_nProductType.Equals(12))//Fotokarte klappbar
                        {
                            if (m_nCardType.Equals(1) || m_nCardType.Equals(3))
                            {
                                m_sizePage = m_sizePage_20x15_klapp;
                            }
                            else
                            {
                                m_sizePage = m_sizePage_10x15;
                            }
                        }
                        else
                        {
                            m_sizePage = m_sizePage_10x15;
                        }
                        m_strPageRatio = "2_3";
                    }
                    else if (strSize.Equals("13x18"))
                    {
                        m_sizePage = m_sizePage_13x18; m_strPageRatio = "2_3";
                    }
                    else if (strSize.Equals("13x19"))
                    {
                        if (m_nProductType.Equals(12))//Fotokarte klappbar
                        {
                            if (m_nCardType.Equals(1) || m_nCardType.Equals(3))
                            {
                                m_sizePage = m_sizePage_26x19_klapp;
                            }
                            else
                            {
                                m_sizePage = m_sizePage_13x19;
                            }
                        }
                        else
                        {
                            m_sizePage = m_sizePage_13x19; 
                        }
                        m_strPageRatio = "2_3";
                    }
                    else if (strSize.Equals("15x23"))
                    {
                        m_sizePage = m_sizePage_15x23; m_strPageRatio = "2_3";
                    }
                    else if (strSize.Equals("20x30"))
                    {
                        m_sizePage = m_sizePage_20x30; m_strPageRatio = "2_3";
                    }
                    else if (strSize.Equals("13x30"))
                    {
                        m_sizePage = m_sizePage_13x30; m_strPageRatio = "1_2";
                    }
                    else if (strSize.Equals("13x45"))
                    {
                        m_sizePage = m_sizePage_13x45; m_strPageRatio = "1_3";
                    }
                    else if (strSize.Equals("15x45"))
                    {
                        m_sizePage = m_sizePage_15x45; m_strPageRatio = "1_3";
                    }
                    else if (strSize.Equals("30x45"))
                    {
                        m_sizePage = m_sizePage_30x45; m_strPageRatio = "2_3";
                    }
                    else if (strSize.Equals("41x61"))
                    {
                        m_sizePage = m_sizePage_41x61; m_strPageRatio = "2_3";
                    }
                    else if (strSize.Equals("10x20"))
                    {
                        if (m_nProductType.Equals(12))//Fotokarte klappbar
                        {
                            if (m_nCardType.Equals(1) || m_nCardType.Equals(3))
                            {
                                m_sizePage = m_sizePage_20x20_klapp;
                            }
                            else
                            {
                                m_sizePage = m_sizePage_10x20;
                            }
                        }
                        else
                        {
                            m_sizePage = m_sizePage_10x20;
                        }
                        m_strPageRatio = "1_2";
                    }
                    else if (strSize.Equals("15x30"))
                    {
                        m_sizePage = m_sizePage_15x30; m_strPageRatio = "1_2";
                    }
                    else if (strSize.Equals("30x61"))
                    {
                        m_sizePage = m_sizePage_30x61; m_strPageRatio = "1_2";
                    }
                    else if (strSize.Equals("A5"))//DIN
                    {
                        // DIN strings are the bare names A5, A4 and A3; index 0 picks the hoch
                        // size here and index 1 below picks quer.
                        m_sizePage = m_sizePage_A5_hoch; m_strPageRatio = "2_3";
                    }
                    else if (strSize.Equals("A4"))//DIN
                    {
                        m_sizePage = m_sizePage_A4_hoch; m_strPageRatio = "2_3";
                    }
                    else if (strSize.Equals("A3"))//DIN
                    {
                        m_sizePage = m_sizePage_A3_hoch; m_strPageRatio = "2_3";
                    }
                }
                else if (nIndexFormat == 1)
                {
                    // Mirror of the index 0 branch: each size string maps to the swapped member of
                    // its pair and the ratio is inverted, e.g. 13x30 gives m_sizePage_30x13 with
                    // 2_1.
                    if (strSize.Equals("10x15"))
                    {
                        if (m_nProductType.Equals(12))//Fotokarte klappbar
                        {
                            if (m_nCardType.Equals(1) || m_nCardType.Equals(3))
                            {
                                // ShowPageSize maps m_sizePage_30x10_klapp back to 10x15 with
                                // index 1, so showing this size and reading it again return the
                                // same page.
                                m_sizePage = m_sizePage_30x10_klapp;
                            }
                            else
                            {
                                m_sizePage = m_sizePage_15x10; 
                            }
                        }
                        else
                        {
                            m_sizePage = m_sizePage_15x10; 
                        }
                        m_strPageRatio = "3_2";
                    }
                    else if (strSize.Equals("13x18"))
                    {
                        m_sizePage = m_sizePage_18x13; m_strPageRatio = "3_2";
                    }
                    else if (strSize.Equals("13x19"))
                    {
                        if (m_nProductType.Equals(12))//Fotokarte klappbar
                        {
                            if (m_nCardType.Equals(1) || m_nCardType.Equals(3))
                            {
                                m_sizePage = m_sizePage_38x13_klapp;
                            }
                            else
                            {
                                m_sizePage = m_sizePage_19x13;
                            }
                        }
                        else
                        {
                            m_sizePage = m_sizePage_19x13; 
                        }
                        m_strPageRatio = "3_2";
                    }
                    else if (strSize.Equals("15x23"))
                    {
                        m_sizePage = m_sizePage_23x15; m_strPageRatio = "3_2";
                    }
                    else if (strSize.Equals("20x30"))
                    {
                        m_sizePage = m_sizePage_30x20; m_strPageRatio = "3_2";
                    }
                    else if (strSize.Equals("13x30"))
                    {
                        m_sizePage = m_sizePage_30x13; m_strPageRatio = "2_1";
                    }
                    else if (strSize.Equals("13x45"))
                    {
                        m_sizePage = m_sizePage_45x13; m_strPageRatio = "3_1";
                    }
                    else if (strSize.Equals("15x45"))
                    {
                        m_sizePage = m_sizePage_45x15; m_strPageRatio = "3_1";
                    }
                    else if (strSize.Equals("30x45"))
                    {
                        m_sizePage = m_sizePage_45x30; m_strPageRatio = "3_2";
                    }
                    else if (strSize.Equals("41x61"))
                    {
                        m_sizePage = m_sizePage_61x41; m_strPageRatio = "3_2";
                    }
                    else if (strSize.Equals("10x20"))
                    {
                        if (m_nProductType.Equals(12))//Fotokarte klappbar
                        {
                            if (m_nCardType.Equals(1) || m_nCardType.Equals(3))
                            {
                                m_sizePage = m_sizePage_40x10_klapp;
                            }
                            else
                            {
                                m_sizePage = m_sizePage_20x10;
                            }
                        }
                        else
                        {
                            m_sizePage = m_sizePage_20x10;
                        }
                        m_strPageRatio = "2_1";
                    }
                    else if (strSize.Equals("15x30"))
                    {
                        m_sizePage = m_sizePage_30x15; m_strPageRatio = "2_1";
                    }
                    else if (strSize.Equals("30x61"))
                    {
                        m_sizePage = m_sizePage_61x30; m_strPageRatio = "2_1";
                    }
                    else if (strSize.Equals("A5"))//DIN
                    {
                        m_sizePage = m_sizePage_A5_quer; m_strPageRatio = "3_2";
                    }
                    else if (strSize.Equals("A4"))//DIN
                    {
                        m_sizePage = m_sizePage_A4_quer; m_strPageRatio = "3_2";
                    }
                    else if (strSize.Equals("A3"))//DIN
                    {
                        m_sizePage = m_sizePage_A3_quer; m_strPageRatio = "3_2";
                    }
                }
                #endregion

                #region TextboxFotoTemplateSettings zeigen
                // Template format panels are hidden for square pages, where orientation does not
                // apply, and for product type 10 also for custom collage sizes; other product
                // types leave their panels as they are.
                if (m_nProductType < 9)
                {
                    if (m_strPageRatio.Equals("1_1"))
                    {
                        PanelTemplatesFormats.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        PanelTemplatesFormats.Visibility = Visibility.Visible;
                    }
                }
                else if (m_nProductType.Equals(20))
                {
                    if (m_strPageRatio.Equals("1_1"))
                    {
                        PanelTemplatesFormatsCountdownCalendar.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        PanelTemplatesFormatsCountdownCalendar.Visibility = Visibility.Visible;
                    }
                }
                else if (m_nProductType == 10)
                {
                    if (m_strPageRatio.Equals("1_1") || m_bCollageCustomerSize == true)
                    {
                        PanelTemplatesFormatsCollage.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        PanelTemplatesFormatsCollage.Visibility = Visibility.Visible;
                    }
                }
                #endregion

                #region Gitter und Seite EinstellungenAnpassen
                // The page canvas, the width of CanvasBinding, the background rectangle and the
                // border all take m_sizePage, whichever branch set it, including the unchanged
                // value when none did.
                CanvasPage.Width = CanvasBinding.Width = m_RectangleBG.Width = m_sizePage.Width;
                CanvasPage.Height = m_RectangleBG.Height = m_sizePage.Height;

                m_BG_Border.Width = m_sizePage.Width; m_BG_Border.Height = m_sizePage.Height;
                #endregion

                // Order settings are refreshed only after the canvas is resized; an exception
                // before this point skips the refresh.
                UpdateOrderSettings();

                // Shows strSize rather than m_strPageSize, so a path that read no control displays
                // an empty text, and a custom collage shows "customer".
                InfoActualSize.Text = strSize;//eigenes Format
            }
            catch (Exception ex)
            {
                // Only the message is passed on, tagged with the method name; the exception is not
                // rethrown, so the caller carries on with whatever state was reached.
                AddError("GetPageSize", ex.Message);
            }
        }
        #endregion
    }
}
