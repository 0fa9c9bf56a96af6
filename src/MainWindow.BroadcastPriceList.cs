/*
 * Downloads a short broadcast message and a price list over HTTPS, shows the message in a panel,
 * and fills a fixed array of MyPrice entries that GetPriceFromList later searches by format.
 * GetPriceList has to run first for the lookups to find downloaded prices; until then they search
 * only whatever the array already holds.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using System.IO.Packaging;
using System.Management;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Serialization;
using WinSCP;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using RadioButton = System.Windows.Controls.RadioButton;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    public partial class MainWindow : Window
    {
        #region initialization

        private void GetBroadcastMessage()
        {
            try
            {
                // ServicePointManager settings are process-wide, so forcing TLS 1.2 here also
                // applies to any later web requests made by the application.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                string sContent = "";
                using (WebClient client = new WebClient())
                {
                    string sURL = "https://www.calendar-vendor.example/broadcast/dew.txt";
                    using (Stream stream = client.OpenRead(sURL))
                    {
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            string sLine = "";
                            while ((sLine = sr.ReadLine()) != null)
                            {
                                // Every line gets a trailing "\n", so a one-line file "ok" becomes
                                // "ok\n" with length 3.
                                sContent += sLine + "\n";
                            }
                        }
                    }
                }
                // Only content longer than two characters shows the panel: an empty file gives ""
                // and a single blank line gives "\n" (length 1), and both leave the panel
                // unchanged.
                if (sContent.Length > 2)
                {
                    PanelBroadcast.Visibility = Visibility.Visible;
                    TextBroadcast.Text = sContent;
                }
            }
            catch (Exception ex)
            {
                // Any download or read failure is caught here, so the panel keeps its current
                // visibility.
                string msg = ex.Message;
            }
        }

        private void BroadcastHide_Click(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the panel's layout space reserved, unlike Collapsed.
            PanelBroadcast.Visibility = Visibility.Hidden;
        }

        private bool GetPriceList()
        {
            bool bRet = false;
            try
            {
                // Every slot gets a new MyPrice before the download, so entries from a previous
                // call are replaced and slots beyond the downloaded lines stay freshly created.
                for (int i = 0; i < NR_OF_MAX_PRICES; i++)
                {
                    MyPrice theNewPrice = new MyPrice();
                    ArrayPrices.SetValue(theNewPrice, i);
                }

                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                using (WebClient client = new WebClient())
                {
                    string sURL = "https://www.calendar-vendor.example/preise/kalender.txt";
                    using (Stream stream = client.OpenRead(sURL))
                    {
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            string sLine = "";
                            int i = 0;
                            while ((sLine = sr.ReadLine()) != null)
                            {
                                // The counter i counts only stored lines; once it reaches
                                // NR_OF_MAX_PRICES, a warning is shown and the rest of the file is
                                // ignored.
                                if (i.Equals(NR_OF_MAX_PRICES))
                                {
                                    MessageBox.Show(Application.Current.MainWindow, "Maximale Anzahl Preise erreicht", "Warnung", MessageBoxButton.OK, MessageBoxImage.Warning);
                                    break;
                                }
                                // Lines of two characters or fewer are skipped and do not use up a
                                // slot.
                                if (sLine.Length > 2)
                                {
                                    MyPrice theNewPrice;
                                    theNewPrice = (MyPrice)ArrayPrices.GetValue(i);
                                    theNewPrice.SetPrice(sLine);
                                    ++i;
                                }
                            }
                        }
                    }
                }
                // True is returned only when the download and every SetPrice call finish without
                // an exception; a failure part way leaves the earlier slots filled and the later
                // ones new.
                bRet = true;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            return bRet;
        }

        /// <summary>
        /// A linear search that returns the price of the first entry whose format equals strFormat;
        /// the result is 0 when nothing matches, or after the error message box if an exception
        /// occurs.
        /// </summary>
        private Decimal GetPriceFromList(string strFormat)
        {
            Decimal decRetPrice = 0;
            try
            {
                foreach (MyPrice thePrice in ArrayPrices)
                {
                    if (thePrice.GetFormat().Equals(strFormat))
                    {
                        decRetPrice = thePrice.GetPrice();
                        break;
                    }
                } // foreach
            }
            catch (Exception ex)
            {
                MessageBox.Show(Application.Current.MainWindow, "Fehler beim Lesen des Preises:\n" + strFormat + "\n" + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return decRetPrice;
        }
        #endregion
    }
}
