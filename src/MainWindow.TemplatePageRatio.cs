/*
 * Works out the page aspect ratio and the on-screen page size for the designer from the product
 * type and the size controls chosen in the window. The method reads a size label and an
 * orientation index from the combo boxes that belong to the current product type, or for customer
 * sizes derives a ratio directly from width and height. It then maps the label and orientation to
 * a ratio key such as "2_3". That key decides whether a template-format panel is shown and picks a
 * page height and width factor, which are written to the background rectangle, the page canvas,
 * the border and m_sizePage. Any exception is passed to AddError instead of being thrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Reads the shared fields m_nProductType, m_bIsBoxCalendar and m_nCardType and writes
        /// m_strPageSize and m_strPageRatio. m_strPageRatio is not reset on entry, so when no
        /// branch below assigns it, the key from the previous call is used for panel visibility and
        /// sizing.
        /// </summary>
        private void GetPageSizeTemplate()
        {
            try
            {
                // nFormat is the selected orientation index. The values 0 and 1 select the two
                // lookup tables below, and customer sizes set it to -1 so that neither table
                // applies.
                int nFormat = 0;
                string strDin = "";
                // These starting values are overwritten unconditionally before the ratio switch,
                // so only the values assigned there take effect.
                double fPageHeight = 230.00;
                double fPageRatio = 1.00;

                // Product types below 9 are split by the box-calendar flag. Types 10, 12 and 20
                // have their own controls, and any other type leaves strDin empty, so no label
                // lookup matches.
                if ((m_nProductType < (byte)9) && (m_bIsBoxCalendar == false))
                {
                    if ((bool)RadioFormateInch.IsChecked)
                    {
                        // When nothing is selected, the as-cast yields null and reading Content
                        // throws. The method then ends in the catch block, and the page size is
                        // left as it was.
                        m_strPageSize = (ComboProductSizes.SelectedItem as ComboBoxItem).Content.ToString();
                        strDin = m_strPageSize;
                        nFormat = ComboProductFormat.SelectedIndex;
                    }
                    else if ((bool)RadioFormateDIN.IsChecked)
                    {
                        m_strPageSize = (ComboProductSizesDIN.SelectedItem as ComboBoxItem).Content.ToString();
                        strDin = m_strPageSize;
                        nFormat = ComboProductFormat.SelectedIndex;
                    }
                    else if ((bool)RadioFormateCustomer.IsChecked)
                    {
                        // Customer sizes skip the label tables and classify the height/width
                        // proportion directly into one of five keys.
                        double fCalcWidth = Convert.ToDouble(UpDown_CustomerFormat_Width.Value);
                        double fCalcHeight = Convert.ToDouble(UpDown_CustomerFormat_Height.Value);

                        // Height-dominant shapes are tested first, using thresholds of 1.9 and
                        // 1.1. For example, 100x210 gives 2.1, which yields "1_2", and 200x250
                        // gives 1.25, which yields "2_3". A shape of 100x105 gives 1.05 and 0.95,
                        // so it falls through to "1_1".
                        if ((fCalcHeight / fCalcWidth) > 1.9)
                        {
                            m_strPageRatio = "1_2";
                        }
                        else if ((fCalcHeight / fCalcWidth) > 1.1)
                        {
                            m_strPageRatio = "2_3";
                        }
                        else if ((fCalcWidth / fCalcHeight) > 1.9)
                        {
                            m_strPageRatio = "2_1";
                        }
                        else if ((fCalcWidth / fCalcHeight) > 1.1)
                        {
                            m_strPageRatio = "3_2";
                        }
                        else
                        {
                            m_strPageRatio = "1_1";
                        }
                        // The numbers are formatted with default double formatting, giving a label
                        // such as "200x250 mm". Because of the " mm" suffix, this label never
                        // equals any entry in the lookup tables.
                        m_strPageSize = fCalcWidth.ToString() + "x" + fCalcHeight.ToString() + " mm";
                        strDin = m_strPageSize;
                        // Setting nFormat to -1 keeps the ratio computed above from being
                        // overwritten by the orientation tables.
                        nFormat = -1;
                    }
                }
                else if ((m_nProductType < (byte)9) && (m_bIsBoxCalendar == true))
                {
                    m_strPageSize = (ComboProductSizes_BoxCalendar.SelectedItem as ComboBoxItem).Content.ToString();
                    strDin = m_strPageSize;
                    nFormat = ComboProductFormat_BoxCalendar.SelectedIndex;
                }
                else if (m_nProductType == (byte)20)
                {
                    m_strPageSize = (ComboProductSizesCountdownCalendar.SelectedItem as ComboBoxItem).Content.ToString();
                    strDin = m_strPageSize;
                    nFormat = ComboProductFormatCountdownCalendar.SelectedIndex;
                }
                else if (m_nProductType == (byte)10)
                {
                    if ((bool)RadioCollage_CustomerSize.IsChecked)
                    {
                      // "customer" matches no case in the ratio switch, so the collage page uses
                      // the default height of 230 and a factor of 1.0.
                      m_strPageRatio = m_strPageSize = "customer";
                      strDin = m_strPageSize;
                    }
                    else
                    {
                        m_strPageSize = (ComboProductSizesCollage.SelectedItem as ComboBoxItem).Content.ToString();
                        strDin = m_strPageSize;
                        nFormat = ComboProductFormatCollage.SelectedIndex;
                    }
                }
                else if (m_nProductType == (byte)12)
                {
                    m_strPageSize = (ComboProductSizesGreetingCard.SelectedItem as ComboBoxItem).Content.ToString();
                    strDin = m_strPageSize;
                    nFormat = ComboProductFormatGreetingCard.SelectedIndex;
                }

                // Square labels are checked before the orientation index, so they give "1_1"
                // whichever orientation is selected.
                if (strDin.Equals("10x10"))
                {
                    m_strPageRatio = "1_1";
                }
                else if (strDin.Equals("13x13"))
                {
                    m_strPageRatio = "1_1";
                }
                else if (strDin.Equals("15x15"))
                {
                    m_strPageRatio = "1_1";
                }
                else if (strDin.Equals("30x30"))
                {
                    m_strPageRatio = "1_1";
                }
                else if (strDin.Equals("61x61"))
                {
                    m_strPageRatio = "1_1";
                }
                else if (nFormat == 0)
                {
                    // With index 0, the key is the label's short side to long side, for example
                    // "10x15" gives "2_3" and "13x45" gives "1_3". A label that is not listed
                    // leaves m_strPageRatio unchanged.
                    if (strDin.Equals("10x15"))
                    {
                        m_strPageRatio = "2_3";
                    }
                    else if (strDin.Equals("13x18"))
                    {
                        m_strPageRatio = "2_3";
                    }
                    else if ((strDin.Equals("13x19")))
                    {
                        m_strPageRatio = "2_3";
                    }
                    else if (strDin.Equals("15x23"))
                    {
                        m_strPageRatio = "2_3";
                    }
                    else if (strDin.Equals("20x30"))
                    {
                        m_strPageRatio = "2_3";
                    }
                    else if (strDin.Equals("13x30"))
                    {
                        m_strPageRatio = "1_2";
                    }
                    else if (strDin.Equals("13x45"))
                    {
                        m_strPageRatio = "1_3";
                    }
                    else if (strDin.Equals("15x45"))
                    {
                        m_strPageRatio = "1_3";
                    }
                    else if (strDin.Equals("30x45"))
                    {
                        m_strPageRatio = "2_3";
                    }
                    else if (strDin.Equals("41x61"))
                    {
                        m_strPageRatio = "2_3";
                    }
                    else if (strDin.Equals("10x20"))
                    {
                        m_strPageRatio = "1_2";
                    }
                    else if (strDin.Equals("15x30"))
                    {
                        m_strPageRatio = "1_2";
                    }
                    else if (strDin.Equals("30x61"))
                    {
                        m_strPageRatio = "1_2";
                    }
                    else if (strDin.Equals("A4"))
                    {
                        m_strPageRatio = "2_3";
                    }
                    else if (strDin.Equals("A3"))
                    {
                        m_strPageRatio = "2_3";
                    }
                }
                else if (nFormat == 1)
                {
                    // With index 1, the same labels map to the swapped keys, for example "10x15"
                    // gives "3_2" and "13x30" gives "2_1".
                    if (strDin.Equals("10x15"))
                    {
                        m_strPageRatio = "3_2";
                    }
                    else if (strDin.Equals("13x18"))
                    {
                        m_strPageRatio = "3_2";
                    }
                    else if (strDin.Equals("13x19"))
                    {
                        m_strPageRatio = "3_2";
                    }
                    else if (strDin.Equals("15x23"))
                    {
                        m_strPageRatio = "3_2";
                    }
                    else if (strDin.Equals("20x30"))
                    {
                        m_strPageRatio = "3_2";
                    }
                    else if (strDin.Equals("13x30"))
                    {
                        m_strPageRatio = "2_1";
                    }
                    else if (strDin.Equals("13x45"))
                    {
                        m_strPageRatio = "3_1";
                    }
                    else if (strDin.Equals("15x45"))
                    {
                        m_strPageRatio = "3_1";
                    }
                    else if (strDin.Equals("30x45"))
                    {
                        m_strPageRatio = "3_2";
                    }
                    else if (strDin.Equals("41x61"))
                    {
                        m_strPageRatio = "3_2";
                    }
                    else if (strDin.Equals("10x20"))
                    {
                        m_strPageRatio = "2_1";
                    }
                    else if (strDin.Equals("15x30"))
                    {
                        m_strPageRatio = "2_1";
                    }
                    else if (strDin.Equals("30x61"))
                    {
                        m_strPageRatio = "2_1";
                    }
                    else if (strDin.Equals("A4"))
                    {
                        m_strPageRatio = "3_2";
                    }
                    else if (strDin.Equals("A3"))
                    {
                        m_strPageRatio = "3_2";
                    }
                }

                if (m_nProductType < (byte)9)
                {
                    // A customer size always hides the template-format panel, even when its
                    // computed ratio is not square.
                    if ((bool)RadioFormateCustomer.IsChecked)
                    {
                        PanelTemplatesFormats.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (m_strPageRatio.Equals("1_1"))
                    {
                        PanelTemplatesFormats.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        PanelTemplatesFormats.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else if (m_nProductType == (byte)20)
                {
                    // Countdown calendars and collages show their format panel only for non-square
                    // keys. Collages also hide the panel when a customer size is chosen, because
                    // their key is then "customer".
                    if (m_strPageRatio.Equals("1_1"))
                    {
                        PanelTemplatesFormatsCountdownCalendar.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        PanelTemplatesFormatsCountdownCalendar.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else if (m_nProductType == (byte)10)
                {
                    if (m_strPageRatio.Equals("1_1") || (bool)RadioCollage_CustomerSize.IsChecked)
                    {
                        PanelTemplatesFormatsCollage.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        PanelTemplatesFormatsCollage.Visibility = System.Windows.Visibility.Visible;
                    }
                }

                // These defaults serve "1_1", "customer" and any key the switch does not list.
                fPageHeight = 230.00;
                fPageRatio = 1.00;

                // Taller keys get taller pages so the resulting width stays moderate, since width
                // is height times the factor. "2_3" gives 300 × 0.667 = 200, "1_3" gives 440 ×
                // 0.30 = 132, and "3_1" gives 200 × 3 = 600.
                switch (m_strPageRatio)
                {
                    case "2_3":
                        fPageHeight = 300.00;
                        fPageRatio = 0.6666666666666666;
                        break;
                    case "3_2":
                        fPageHeight = 230.00;
                        fPageRatio = 1.50;
                        break;
                    case "1_2":
                        fPageHeight = 380.00;
                        fPageRatio = 0.50;
                        break;
                    case "2_1":
                        fPageHeight = 230.00;
                        fPageRatio = 2.00;
                        break;
                    case "1_3":
                        fPageHeight = 440.00;
                        fPageRatio = 0.30;
                        break;
                    case "3_1":
                        fPageHeight = 200.00;
                        fPageRatio = 3.00;
                        break;
                    default: break;
                }

                // The chained assignment sets the height of the background, the canvas and
                // m_sizePage in a single statement. The border's height is not touched here.
                m_RectangleBG.Height = CanvasPage.Height = m_sizePage.Height = fPageHeight;

                if (m_nProductType == (byte)12)
                {
                    // For greeting cards of type 1 or 3, the factor is doubled so the page is
                    // twice as wide. For example, "2_3" becomes 1.333, giving a 400-wide page at
                    // height 300.
                    if ((m_nCardType == (byte)1) || (m_nCardType == (byte)3))
                    {
                        fPageRatio = 2.00 * fPageRatio;
                    }
                }

                // The width is computed from m_sizePage.Height, so it depends on the height
                // assignment above having run first. The width is also assigned to the border,
                // unlike the height.
                m_RectangleBG.Width = CanvasPage.Width = m_BG_Border.Width = m_sizePage.Width = (m_sizePage.Height * fPageRatio);
            }
            catch (Exception e)
            {
                // The exception message is reported under the method name. Fields assigned before
                // the failure keep their new values.
                AddError("GetPageSizeTemplate", (e.Message));
            }
        }
    }
}
