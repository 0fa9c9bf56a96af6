/*
 * Finishes an order after its files have been sent: it either reports a local save or, for a
 * server upload, writes a comment file, lists the order folder, uploads a log file and a shipping
 * CSV over FTP, checks over HTTPS that the order XML has arrived, and then posts a confirmation
 * mail. The order buttons fill shared fields (server, credentials, connection group, local/remote
 * flag) before calling SendOrder. UploadEnd and DelteOrderFromServer then reuse those fields for
 * every FTP request. Progress lines go to a scrolling colour-coded list, and UploadEnd always ends
 * by unlocking the tabs and controls again, whether the steps before it succeeded, failed or were
 * skipped.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Net;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Renci.SshNet;
using WinSCP;
using Xceed.Wpf.Toolkit;

namespace Designer
{
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Runs in three phases: the success report and server steps (only when bSuccess is true),
        /// the exception handlers, and an unconditional UI restore after the try.
        /// DelteOrderFromServer and a local cancel call it with the default false, so for them only
        /// the restore runs. Each FTP request in here uses m_strServer, m_strFolder4Upload, the
        /// stored credentials and m_strConnectionGroupName, so those must already be set by an
        /// order button.
        /// </summary>
        private void UploadEnd(bool bSuccess = false)
        {
            try
            {
                // Cleared first, so the flag is reset even if a later step throws.
                m_bUploadingFile = false;

                // Undoes the dimming of the tab control during upload and goes back to the order
                // tab.
                MainTabControl.Opacity = 1;
                // nochmal zurück zu Bestellung
                TabOrder.IsSelected = true;

                this.Cursor = null;
                // For the default false none of the files, checks or mails below are produced.
                if (bSuccess == true)
                {
                    // A local save only reports the target folder; nothing is sent to any server.
                    if (m_bUploadLocal == true)
                    {
                        Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow,
                                                            "Die Auftrags-Dateien wurden im Verzeichnis\n" + m_strFolder4LocalStorage + "\ngespeichert. "
                                                          + "Der Auftrag wurde NICHT an den SyriRel Printservice übertragen.", "",
                                                          MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        string strResult = "";
                        string strMessage = "";
                        // The comment text is the express phone line (only when express is chosen)
                        // followed by the user's remark. If both are empty, no comment file is
                        // uploaded.
                        if (CheckExpressversand.IsChecked.Value == true)
                        {
                            strMessage = "Telefon für Express-Versand: " + TextBox_Telefon.Text + "\r\n";
                        }

                        strMessage += TextBoxKommentar.Text;

                        if (strMessage.Length > 0)
                        {
                            AddUploadInfoListBox("Erstelle Kommentar-Datei", 0);
                            AddLog("Info.. [UploadEnd] Erstelle Kommentar-Datei");

                            // The comment file is written with a UTF-8 byte order mark: the
                            // preamble bytes go out before the content. The log and CSV below use
                            // a UTF8Encoding without a mark.
                            UTF8Encoding utf8 = new UTF8Encoding(true);
                            byte[] bom_array = utf8.GetPreamble();

                            byte[] content = utf8.GetBytes(strMessage);
                            FtpWebRequest reqCmt = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload + "/Bemerkung.txt");
                            // TLS is turned on unless the target is the third upload host or the
                            // user ticked the no-SSL box. Every FTP request in this file repeats
                            // the same rule.
                            if (m_strServer.Equals("ftp://www.shop-online.example") == false)
                            {
                                if (CheckNoSSL.IsChecked.Value == false)
                                {
                                    reqCmt.EnableSsl = true;
                                }
                            }
                            reqCmt.Method = WebRequestMethods.Ftp.UploadFile.ToString();
                            reqCmt.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                            // The same connection group name is set on every request so they can
                            // share the pooled FTP connections of this server.
                            reqCmt.ConnectionGroupName = m_strConnectionGroupName;

                            // The request stream has to be written and closed before GetResponse,
                            // or the upload is not finished.
                            Stream stream = reqCmt.GetRequestStream();

                            stream.Write(bom_array, 0, bom_array.Length);
                            stream.Write(content, 0, content.Length);
                            stream.Close();

                            FtpWebResponse responseCmt = (FtpWebResponse)reqCmt.GetResponse();
                            strResult = responseCmt.StatusDescription.Replace("\r\n", "");    // other stuff
                            // ClosingData (226) is treated as success. Any other status is logged
                            // in red and shown to the user, but the sequence continues with the
                            // next step.
                            if (responseCmt.StatusCode == FtpStatusCode.ClosingData)
                            {
                                AddUploadInfoListBox("FTP status: " + responseCmt.StatusCode.ToString() + " " + strResult, 1);
                                AddLog("Info.. [UploadEnd] FTP status: " + responseCmt.StatusCode.ToString() + " " + strResult);
                            }
                            else
                            {
                                AddUploadInfoListBox("FTP status: " + responseCmt.StatusCode.ToString() + " " + strResult, 2);
                                AddLog("FEHLER.. [UploadEnd] FTP status: " + responseCmt.StatusCode.ToString() + " " + strResult);
                                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow,
                                                                    "Kommentar konnte nicht übertragen werden:\n" + responseCmt.StatusCode.ToString() + " " + strResult, "",
                                                                    MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            responseCmt.Close();
                        }

                        AddUploadInfoListBox("+++");
                        AddUploadInfoListBox("Lese Dateien vom Server...");
                        // Lists the order folder only to show its contents in the progress list.
                        // The result is not checked against anything.
                        FtpWebRequest reqFTP = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload);
                        if (m_strServer.Equals("ftp://www.shop-online.example") == false)
                        {
                            if (CheckNoSSL.IsChecked.Value == false)
                            {
                                reqFTP.EnableSsl = true;
                            }
                        }
                        reqFTP.Method = WebRequestMethods.Ftp.ListDirectory.ToString();
                        reqFTP.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                        reqFTP.ConnectionGroupName = m_strConnectionGroupName;
                        FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                        StreamReader streamReader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.Default);
                        string strOrderFilePath = streamReader.ReadLine();
                        while (strOrderFilePath != null)
                        {
                            // FileInfo is used only to cut each listed entry down to its last path
                            // segment for display.
                            FileInfo fileInfo = new FileInfo(strOrderFilePath);
                            AddUploadInfoListBox(fileInfo.Name);
                            strOrderFilePath = streamReader.ReadLine();
                        }
                        if (streamReader != null)
                        {
                            streamReader.Close();
                        }
                        response.Close();

                        AddUploadInfoListBox("+++");
                        AddUploadInfoListBox("Übertrage Logging-Datei...");
                        // The log is read at this point, so it holds the entries made up to and
                        // including the comment upload. A failed log upload is shown in red, but
                        // no dialog appears.
                        string strLog = GetLoggingText();
                        UTF8Encoding utf8Log = new UTF8Encoding();
                        Byte[] encodedBytes = new Byte[utf8Log.GetByteCount(strLog)];
                        encodedBytes = utf8Log.GetBytes(strLog);
                        FtpWebRequest reqLog = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload + "/Logging.txt");
                        if (m_strServer.Equals("ftp://www.shop-online.example") == false)
                        {
                            if (CheckNoSSL.IsChecked.Value == false)
                            {
                                reqLog.EnableSsl = true;
                            }
                        }
                        reqLog.Method = WebRequestMethods.Ftp.UploadFile.ToString();
                        reqLog.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                        reqLog.ConnectionGroupName = m_strConnectionGroupName;
                        Stream streamLog = reqLog.GetRequestStream();
                        streamLog.Write(encodedBytes, 0, encodedBytes.Length);
                        streamLog.Close();
                        FtpWebResponse responseLog = (FtpWebResponse)reqLog.GetResponse();
                        strResult = responseLog.StatusDescription.Replace("\r\n", "");
                        if (responseLog.StatusCode.Equals(FtpStatusCode.ClosingData) == false)
                        {
                            AddUploadInfoListBox("Logging-Datei nicht übertragen. FTP-Status: " + strResult, 2);
                        }
                        else
                        {
                            AddUploadInfoListBox("Logging-Datei übertragen. FTP-Status: " + strResult, 1);
                        }

                        responseLog.Close();

                        AddUploadInfoListBox("Übertrage csv-Datei");
                        AddLog("Info.. [UploadEnd] Übertrage csv-Datei");
                        //csv Datei
                        string strCsv = "Ref;Name1From;StrasseFrom;StrasseNumberFrom;PLZFrom;OrtFrom;LandFrom;PhoneFrom;Name1To;Name2To;StrasseTo;StrasseNumberTo;PLZTo;OrtTo;LandTo;MailTo;Gewicht;Produkt;Abrechnung\r\n";
                        // The reference column is capped at 35 characters. For example, a
                        // 40-character order ID is sent as its first 35 characters.
                        string strOrderID = m_strOrderID;
                        if (strOrderID.Length > 35)
                        {
                            strOrderID = strOrderID.Substring(0, 35);
                        }
                        strCsv += strOrderID;

                        // Fills the seven sender columns, from Name1From to PhoneFrom, with fixed
                        // values. The separators here carry a space after each semicolon.
                        strCsv += ";SyriRel Printservice; Musterstraße; 1; 01000; Musterstadt; DEU; 030 - 1234567; ";

                        // Defaults to Germany with national billing. A country text not matched in
                        // the switches below keeps these defaults.
                        string strLand = "DEU";
                        string strTransportkostenabrechung = "V01PAK;BILLING_NUMBER_NATIONAL";
                        // Without the separate delivery address option, the billing address fields
                        // become the recipient columns. Pickup (RadioLief03) also lands here, so
                        // the CSV then carries the billing address.
                        if (RadioLief02.IsChecked.Value == false)
                        {
                            // Maps the country display name to a three-letter code. Any non-German
                            // match also switches the product and billing columns to the
                            // international pair.
                            switch (BoxLand.Text)
                            {
                                case "Deutschland":
                                    strLand = "DEU";
                                    break;
                                case "Frankreich":
                                    strLand = "FRA";
                                    strTransportkostenabrechung = "V53WPAK;BILLING_NUMBER_INTERNATIONAL";
                                    break;
                                case "Holland":
                                    strLand = "NLD";
                                    strTransportkostenabrechung = "V53WPAK;BILLING_NUMBER_INTERNATIONAL";
                                    break;
                                case "Schweden":
                                    strLand = "SWE";
                                    strTransportkostenabrechung = "V53WPAK;BILLING_NUMBER_INTERNATIONAL";
                                    break;
                                case "Österreich":
                                    strLand = "AUT";
                                    strTransportkostenabrechung = "V53WPAK;BILLING_NUMBER_INTERNATIONAL";
                                    break;
                            }
                            strCsv += BoxVorname.Text + " " + BoxNachname.Text + ";";
                            strCsv += BoxZusatz.Text + ";";
                            strCsv += BoxStrasse.Text + ";";
                            strCsv += BoxHausnummer.Text + ";";
                            strCsv += BoxPLZ.Text + ";";
                            strCsv += BoxOrt.Text + ";";
                            strCsv += strLand + ";";       // Ziel-Adresse
                        }
                        else
                        {
                            // Same mapping as above, applied to the delivery address country box.
                            switch (BoxLandLief.Text)
                            {
                                case "Deutschland":
                                    strLand = "DEU";
                                    break;
                                case "Frankreich":
                                    strLand = "FRA";
                                    strTransportkostenabrechung = "V53WPAK;BILLING_NUMBER_INTERNATIONAL";
                                    break;
                                case "Holland":
                                    strLand = "NLD";
                                    strTransportkostenabrechung = "V53WPAK;BILLING_NUMBER_INTERNATIONAL";
                                    break;
                                case "Schweden":
                                    strLand = "SWE";
                                    strTransportkostenabrechung = "V53WPAK;BILLING_NUMBER_INTERNATIONAL";
                                    break;
                                case "Österreich":
                                    strLand = "AUT";
                                    strTransportkostenabrechung = "V53WPAK;BILLING_NUMBER_INTERNATIONAL";
                                    break;
                            }

                            strCsv += BoxVornameLief.Text + " " + BoxNachnameLief.Text + ";";
                            strCsv += BoxZusatzLief.Text + ";";
                            strCsv += BoxStrasseLief.Text + ";";
                            strCsv += BoxHausnummerLief.Text + ";";
                            strCsv += BoxPLZLief.Text + ";";
                            strCsv += BoxOrtLief.Text + ";";
                            strCsv += strLand + ";";       // Ziel-Adresse
                        }

                        // The mail column is filled only when the customer agreed to pass the
                        // address on to the carrier; otherwise it stays empty.
                        if (check_DHL_Mail.IsChecked.Value == true)
                        {
                            strCsv += BoxMail.Text + ";";
                        }
                        else
                        {
                            strCsv += ";";
                        }

                        // Gewicht
                        strCsv += "10;";
                        // Adds two columns at once, product and billing, which completes the 19
                        // columns of the header. The data row has no trailing line break.
                        strCsv += strTransportkostenabrechung;
                        // Like the comment file, a failed CSV upload gets a red line and an error
                        // dialog but does not stop the arrival check.
                        FtpWebRequest reqCsv = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload + "/" + "OrderData.csv");
                        if (m_strServer.Equals("ftp://www.shop-online.example") == false)
                        {
                            if (CheckNoSSL.IsChecked.Value == false)
                            {
                                reqCsv.EnableSsl = true;
                            }
                        }
                        reqCsv.Method = WebRequestMethods.Ftp.UploadFile.ToString();
                        reqCsv.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                        reqCsv.ConnectionGroupName = m_strConnectionGroupName;
                        Stream streamCsv = reqCsv.GetRequestStream();
                        UTF8Encoding utf8Csv = new UTF8Encoding();
                        Byte[] encodedBytesCsv = new Byte[utf8Csv.GetByteCount(strCsv)];
                        encodedBytesCsv = utf8Csv.GetBytes(strCsv);
                        streamCsv.Write(encodedBytesCsv, 0, encodedBytesCsv.Length);
                        streamCsv.Close();
                        FtpWebResponse responseCsv = (FtpWebResponse)reqCsv.GetResponse();
                        strResult = responseCsv.StatusDescription.Replace("\r\n", "");    // other stuff
                        if (responseCsv.StatusCode.Equals(FtpStatusCode.ClosingData))
                        {
                            AddUploadInfoListBox("FTP status: " + responseCsv.StatusCode.ToString() + " " + strResult, 1);
                            AddLog("Info.. [UploadEnd] FTP status: " + responseCsv.StatusCode.ToString() + " " + strResult);
                        }
                        else
                        {
                            AddUploadInfoListBox("FTP status: " + responseCsv.StatusCode.ToString() + " " + strResult, 2);
                            AddLog("FEHLER [UploadEnd] FTP status: " + responseCsv.StatusCode.ToString() + " " + strResult);
                            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow,
                                                                "csv-Datei konnte nicht übertragen werden:\n" + responseCsv.StatusCode.ToString() + " " + strResult, "",
                                                                MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        responseCsv.Close();

                        // test, ob orderdatei angekommen ist
                        bool bFileFound = false;
                        // The arrival check decides whether the confirmation mail is sent. Any
                        // failure here, including an HTTP error or an unreachable host, is caught
                        // locally and leaves bFileFound false.
                        try
                        {
                            using (WebClient webClient = new WebClient())
                            {
                                string strOrderXMLServer = "";

                                // Builds the HTTPS address of OrderData.xml on the web side of the
                                // chosen upload server. If no server radio is checked, the address
                                // stays empty, OpenRead throws, and the check fails.
                                if (RadioUploadServer01.IsChecked.Value == true)
                                {
                                    strOrderXMLServer = "https://www.shop1.example/designer_windows/" + m_strFolder4Upload + "/OrderData.xml";
                                }
                                else if (RadioUploadServer02.IsChecked.Value == true)
                                {
                                    strOrderXMLServer = "https://www.shop2.example/designer_windows/" + m_strFolder4Upload + "/OrderData.xml";
                                }
                                else if (RadioUploadServer03.IsChecked.Value == true)
                                {
                                    strOrderXMLServer = "https://www.shop-online.example/orders/designer_windows01/" + m_strFolder4Upload + "/OrderData.xml";
                                }
                                AddUploadInfoListBox("Suche Auftragsdatei auf Server...");
                                using (Stream streamOrderDataFile = webClient.OpenRead(strOrderXMLServer))
                                {
                                    // The file counts as found only if Content-Length is a
                                    // positive number. A missing header converts to 0 and counts
                                    // as not found.
                                    if (Convert.ToInt64(webClient.ResponseHeaders["Content-Length"]) > 0)
                                    {
                                        AddUploadInfoListBox("Auftragsdatei auf Server gefunden ++ verschicke Eingangsbestätigung", 1);
                                        bFileFound = true;
                                    }
                                    streamOrderDataFile.Close();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            AddUploadInfoListBox("Dateisuche nicht möglich ++ " + ex.Message, 2);
                        }

                        //mail verschicken
                        if (bFileFound == true)
                        {
                            // The salutation uses the billing surname. "Herr" and "Frau" get a
                            // formal greeting and any other selection a neutral one. A null
                            // selection throws and lands in the general catch below, so no mail
                            // and no result dialog appear.
                            string strAnrede = ComboAdresseAnrede.SelectedItem.ToString();
                            if (strAnrede.Equals("Herr") == true)
                            {
                                strAnrede = "Sehr geehrter Herr " + BoxNachname.Text + ",";
                            }
                            else if (strAnrede.Equals("Frau") == true)
                            {
                                strAnrede = "Sehr geehrte Frau " + BoxNachname.Text + ",";
                            }
                            else
                            {
                                strAnrede = "Guten Tag,";
                            }

                            // Builds the mail body as HTML. The euro sign in each price text is
                            // replaced by the word "Euro", and the customer's address fields are
                            // HTML-encoded.
                            string strText = "Auftrags-ID: " + m_strOrderID + "<br/><br/>";
                            strText += m_strProdukt + "<br/>";
                            strText += "<br/>Einzelpreis: " + TextProductPrice.Text.Replace("€", "Euro") + "<br/>";
                            strText += "Gesamtpreis: " + TextPriceProducts.Text.Replace("€", "Euro") + "<br/>";
                            strText += "Versandkosten: " + TextPriceShipping.Text.Replace("€", "Euro") + "<br/>";
                            strText += "<b>Rechnungsbetrag: " + TextPriceSum.Text.Replace("€", "Euro") + "</b><br/>";
                            strText += "<small>Alle Preise inkl. 19% MwSt.</small><br/><br/>";
                            // The address block depends on the delivery option: billing address
                            // only, billing plus delivery address, or the pickup notice. If none
                            // is checked, no address block is added.
                            if (RadioLief01.IsChecked.Value == true)
                            {
                                strText += "Lieferung an Rechnungsanschrift:<br/>";
                                strText += ComboAdresseAnrede.SelectedItem.ToString() + "<br/>";
                                strText += WebUtility.HtmlEncode(BoxVorname.Text) + " " + WebUtility.HtmlEncode(BoxNachname.Text) + "<br/>";
                                if (BoxZusatz.Text.Length > 0)
                                {
                                    strText += WebUtility.HtmlEncode(BoxZusatz.Text) + "<br/>";
                                }
                                strText += WebUtility.HtmlEncode(BoxStrasse.Text) + " " + WebUtility.HtmlEncode(BoxHausnummer.Text) + "<br/>";
                                strText += WebUtility.HtmlEncode(BoxPLZ.Text) + " " + WebUtility.HtmlEncode(BoxOrt.Text) + "<br/>";
                                strText += WebUtility.HtmlEncode(BoxLand.Text) + "<br/><br/>";
                                strText += "Die Rechnung erhalten Sie mit der Ware.<br/><br/>";
                            }
                            else if (RadioLief02.IsChecked.Value == true)
                            {
                                strText += "Rechnungsanschrift:<br/>";
                                strText += ComboAdresseAnrede.SelectedItem.ToString() + "<br/>";
                                strText += WebUtility.HtmlEncode(BoxVorname.Text) + " " + WebUtility.HtmlEncode(BoxNachname.Text) + "<br/>";
                                if (BoxZusatz.Text.Length > 0)
                                {
                                    strText += WebUtility.HtmlEncode(BoxZusatz.Text) + "<br/>";
                                }
                                strText += WebUtility.HtmlEncode(BoxStrasse.Text) + " " + WebUtility.HtmlEncode(BoxHausnummer.Text) + "<br/>";
                                strText += WebUtility.HtmlEncode(BoxPLZ.Text) + " " + WebUtility.HtmlEncode(BoxOrt.Text) + "<br/>";
                                strText += WebUtility.HtmlEncode(BoxLand.Text) + "<br/><br/>";

                                strText += "Lieferanschrift:<br/>";
                                strText += ComboAdresseAnredeLief.SelectedItem.ToString() + "<br/>";
                                strText += WebUtility.HtmlEncode(BoxVornameLief.Text) + " " + WebUtility.HtmlEncode(BoxNachnameLief.Text) + "<br/>";
                                if (BoxZusatzLief.Text.Length > 0)
                                {
                                    strText += WebUtility.HtmlEncode(BoxZusatzLief.Text) + "<br/>";
                                }
                                strText += WebUtility.HtmlEncode(BoxStrasseLief.Text) + " " + WebUtility.HtmlEncode(BoxHausnummerLief.Text) + "<br/>";
                                strText += WebUtility.HtmlEncode(BoxPLZLief.Text) + " " + WebUtility.HtmlEncode(BoxOrtLief.Text) + "<br/>";
                                strText += WebUtility.HtmlEncode(BoxLandLief.Text) + "<br/><br/>";
                                strText += "Die Rechnung erhalten Sie mit der Ware bzw. per eMail.<br/><br/>";
                            }
                            else if (RadioLief03.IsChecked.Value == true)
                            {
                                strText += "Abholung im Ladengeschäft<br/>";
                                strText += "Musterstraße 1<br/>";
                                strText += "01000 Musterstadt<br/>";
                                strText += "Keine Kartenzahlung möglich.";
                            }

                            if (CheckExpressversand.IsChecked.Value == true)
                            {
                                strText += "Express-Versand<br/><br/>";
                            }

                            // The transport damage notes are added for every delivery option
                            // except pickup.
                            if (RadioLief03.IsChecked.Value == false)
                            {
                                strText += "<small>Bitte beachten Sie bei Transportschäden:</small><br/>";
                                strText += "<small>A: Ware und Verpackung nicht verändern.</small><br/>";
                                strText += "<small>B: Keine Teile der Lieferung entnehmen.</small><br/>";
                                strText += "<small>C: Melden Sie den Transportschaden dem Überbringer.</small><br/>";
                                strText += "<small>D: Informieren Sie den SyriRel Printservice.</small><br/>";
                            }

                            // Posts recipient, salutation and body as form fields to the mail
                            // script. The server's reply is not read, so a failed mail is not
                            // reported here.
                            using (WebClient wc = new WebClient())
                            {
                                string _url = "";
                                _url = "https://www.shop-online.example/php/send_mail_html.php";
                                wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";

                                System.Collections.Specialized.NameValueCollection pars = new System.Collections.Specialized.NameValueCollection();
                                pars.Add("email", BoxMail.Text); // empfaenger 
                                pars.Add("anrede", strAnrede);   // anrede+nachname
                                pars.Add("body", strText);       // mail text

                                wc.UploadValues(_url, "POST", pars);
                            }

                            // The success dialog only follows a positive arrival check. If the
                            // check fails, the user is told the order was not sent, even when all
                            // FTP uploads reported success.
                            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow,
                                                              "Auftrag übertragen", "",
                                                              MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else
                        {
                            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow,
                                                              "Auftrag wurde NICHT übertragen", "",
                                                              MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }
            catch (OutOfMemoryException ex)
            {
                // The cursor is reset in both handlers because this method may have been entered
                // with the wait cursor still shown.
                this.Cursor = null;
                // On a 32-bit process, the out-of-memory message gets a hint to use the 64-bit
                // version.
                if (m_bIs32Bit == true)
                {
                    AddError("UploadEnd", ex.Message + "\nBitte verwenden Sie die 64 Bit Version, um Speicherprobleme zu vermeiden.");
                }
                else
                {
                    AddError("UploadEnd", ex.Message);
                }
            }
            catch (Exception ex)
            {
                this.Cursor = null;
                // Any other failure, whether FTP, HTTP or UI, ends the success path at that step,
                // and the steps after it are skipped; the restore below still runs.
                Xceed.Wpf.Toolkit.MessageBox.Show(ex.Message, "UploadEnd", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // A single space is passed because AddUploadInfoTextBox ignores empty strings, so this
            // blanks both status texts.
            AddUploadInfoTextBox(" ", " ");

            // The running flag is cleared both here and in the date control.
            m_bUploadRunning = false;
            m_DateControl.m_bUploadRunning = false;
            ContainerUploadInfo.Visibility = System.Windows.Visibility.Hidden;

            PanelOrder.Visibility = System.Windows.Visibility.Visible;
            CanvasBinding.Visibility = System.Windows.Visibility.Visible;
            MakeSmartGuidesVisible(true);

            TabItemAnschrift.IsEnabled = true;
            TabItemZeitraum.IsEnabled = true;
            TabLayout.IsEnabled = true;
            TabEditor.IsEnabled = true;
            ButtonTabEditor.Width = 110;
            ExpanderPrintSelf.IsEnabled =
            ExpanderSaveAsImageFile.IsEnabled =
            ExpanderSaveAsImageFilesYear.IsEnabled = true;
            TabTools.IsEnabled = true;
            ChangeHitTestVisible(true);

            // Card products get rounded background corners with a radius of 60, and all other
            // products get square corners.
            int lCorners = (m_nProductType == (byte)eProduct.PRODUCT_CARD) ? 60 : 0;
            m_RectangleBG.RadiusX = m_RectangleBG.RadiusY = lCorners;

            // The flag is set only for the duration of UpdateControlsAfterXML and cleared right
            // after, so the product rule on the next line decides the tab's final state.
            m_bUploadRunning = true;
            UpdateControlsAfterXML();
            m_bUploadRunning = false;
            // UpdateControlsAfterXML hides the overview tab while the flag is set; it is shown
            // again by the product rule once the flag is cleared.
            TabOverview.Visibility = (m_nProductType == 0 || m_nProductType == 1 || m_nProductType == 3 || m_nProductType == 4 || m_nProductType == 10 || m_nProductType == 20) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Writes the two status texts of the upload panel. An empty argument leaves that text
        /// unchanged, so a caller can update just one of them.
        /// </summary>
        private void AddUploadInfoTextBox(string strText01, string strText02)
        {
            if (strText01.Length > 0)
            {
                TextUploadInfo.Text = strText01;
                TextUploadInfo.UpdateLayout();
            }
            if (strText02.Length > 0)
            {
                TextBytesUploaded.Text = strText02;
                TextUploadInfo.UpdateLayout();
            }
        }

        /// <summary>
        /// Appends one coloured line to the upload progress list and scrolls it so the newest line
        /// is visible.
        /// </summary>
        private void AddUploadInfoListBox(string strText, int nColor = 0)
        {
            TextBlock tb = new TextBlock();
            tb.Text = strText;
            // Starts from opaque black and sets channels on this struct copy. Code 0 gives white,
            // 1 green, 2 red, 3 yellow (red plus green), and any other code stays black.
            Color color = Colors.Black;
            switch (nColor)
            {
                case 0: color = Colors.White; break;
                case 1: color.G = 255; break;
                case 2: color.R = 255; break;
                case 3:
                    {
                        color.R = 255; color.G = 255;
                    }
                    break;
            }
            tb.Foreground = new SolidColorBrush(color);
            PanelUploadInfo.Children.Add(tb);
            PanelUploadInfo.UpdateLayout();
            // Updates the layout first so the scroll viewer knows the new height before scrolling
            // to the bottom.
            ViewerUploadInfo.ScrollToBottom();
            ViewerUploadInfo.UpdateLayout();
        }


        /// <summary>
        /// Recolours the checkbox borders to show which consents are still missing, then refreshes
        /// the price overview.
        /// </summary>
        private void CheckAGBAccepted_Click(object sender, RoutedEventArgs e)
        {
            CheckAGBAccepted.BorderBrush = (CheckAGBAccepted.IsChecked.Value == true) ? new SolidColorBrush(Colors.Green) : new SolidColorBrush(Colors.Red);

            // The privacy checkbox is recoloured here too. Its border turns transparent rather
            // than green once accepted.
            CheckDatenschutzAccepted.BorderBrush = (CheckDatenschutzAccepted.IsChecked.Value == true) ? new SolidColorBrush(Colors.Transparent) : new SolidColorBrush(Colors.Red);

            UpdatePriceOverview();
        }

        /// <summary>
        /// Opens the tab with the cancellation terms.
        /// </summary>
        private void HyperWiderruf_Click(object sender, RoutedEventArgs e)
        {
            TabWiderruf.IsSelected = true;
        }

        /// <summary>
        /// Opens the terms and conditions tab.
        /// </summary>
        private void HyperAGB_Click(object sender, RoutedEventArgs e)
        {
            TabAGB.IsSelected = true;
        }

        /// <summary>
        /// Opens the privacy policy tab.
        /// </summary>
        private void HyperDatenschutz_Click(object sender, RoutedEventArgs e)
        {
            TabDatenschutz.IsSelected = true;
        }

        /// <summary>
        /// 
        /// Upload via Upload-Server
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonOrder_Click(object sender, RoutedEventArgs e)
        {
            // When order bundling is on, the confirmation question also warns that the order will
            // not be processed yet. Answering anything but Yes cancels with no state changed.
            string strMessage = "Möchten Sie die Übertragung starten?";
            if (CheckBox_MoreOrders.IsChecked.Value == true)
            {
                strMessage += "\nDer Auftrag wird noch nicht bearbeitet, da Sie 'Aufträge bündeln' aktiviert haben!";
            }

            if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, strMessage, "",
                                                  MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            // The wait cursor is set before the server fields are filled and SendOrder is called.
            this.Cursor = Cursors.Wait;
            DoEvents(true);

            string str3usr = "FTP_USER_3";
            string strPW3 = "FTP_PASSWORD_3";

            string strPWServer1 = "FTP_PASSWORD_1";
            string strPWServer2 = "FTP_PASSWORD_2";

            string strUsrServer1 = "FTP_USER_1";
            string strUsrServer2 = "FTP_USER_2";

            string strFTPServer1 = "ftp://upload1.hosting.example";
            string strFTPServer2 = "ftp://upload2.hosting.example";
            string strFTPServer3 = "ftp://www.shop-online.example";

            // Copies the chosen server's host, user, password and connection group into the shared
            // fields that every later FTP request reads. If no server radio is checked, the values
            // from the previous order remain.
            if (RadioUploadServer01.IsChecked.Value == true)
            {
                m_strUser_Server = strUsrServer1;
                m_strPW_Server = strPWServer1;
                m_strServer = strFTPServer1;
                m_strConnectionGroupName = "syrirel_dw_server1";
            }
            else if (RadioUploadServer02.IsChecked.Value == true)
            {
                m_strUser_Server = strUsrServer2;
                m_strPW_Server = strPWServer2;
                m_strServer = strFTPServer2;
                m_strConnectionGroupName = "syrirel_dw_server2";
            }
            else if (RadioUploadServer03.IsChecked.Value == true)
            {
                m_strUser_Server = str3usr;
                m_strPW_Server = strPW3;
                m_strServer = strFTPServer3;
                m_strConnectionGroupName = "syrirel_dw_server3";
            }

            // Marks this as a server upload, which sends UploadEnd down the FTP path instead of
            // the local-save report.
            m_bUploadLocal = false;
            SendOrder();
        }

        /// <summary>
        /// Lets the user pick a target folder and sends the order there instead of to a server.
        /// Cancelling the dialog does nothing.
        /// </summary>
        private void ButtonOrderSaveLocal_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDlg = new System.Windows.Forms.FolderBrowserDialog();
            folderDlg.Description = "Bitte Zielverzeichnis wählen";
            if (folderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                m_strFolder4LocalStorage = folderDlg.SelectedPath;
                m_bUploadLocal = true;
                SendOrder();
            }
        }

        /// <summary>
        /// Deletes every file in the current order folder and then the folder itself, using the
        /// shared server fields. It always finishes by calling UploadEnd without success, so only
        /// the UI is restored.
        /// </summary>
        private void DelteOrderFromServer()
        {
            try
            {
                // The cancel flag is set before any server call, so it stays set even if the
                // deletion fails.
                m_bCancelUpload = true;
                AddUploadInfoListBox("Lösche Auftrag vom Server");
                AddLog("Info.. [DelteOrderFromServer] Lösche Auftrag vom Server");
                FtpWebRequest reqFTPDir = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload);
                if (m_strServer.Equals("ftp://www.shop-online.example") == false)
                {
                    if (CheckNoSSL.IsChecked.Value == false)
                    {
                        reqFTPDir.EnableSsl = true;
                    }
                }
                reqFTPDir.Method = WebRequestMethods.Ftp.ListDirectory.ToString();
                reqFTPDir.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                reqFTPDir.ConnectionGroupName = m_strConnectionGroupName;
                FtpWebResponse response = (FtpWebResponse)reqFTPDir.GetResponse();
                string strResult = response.StatusDescription.Replace("\r\n", "");    // other stuff

                // Files are deleted only if the listing opened a data connection (OpeningData or
                // DataAlreadyOpen). With any other status, the method goes straight to the
                // directory removal.
                if (response.StatusCode.Equals(FtpStatusCode.OpeningData) == true ||
                    response.StatusCode.Equals(FtpStatusCode.DataAlreadyOpen) == true)
                {
                    AddUploadInfoListBox("FTP status: " + response.StatusCode.ToString() + " " + strResult);
                    AddLog("Info.. [DelteOrderFromServer] FTP status: " + response.StatusCode.ToString() + " " + strResult);
                    using (StreamReader streamReader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.Default))
                    {
                        string strOrderFilePath = streamReader.ReadLine();
                        // The loop stops at the end of the listing and also at the first empty
                        // line.
                        while (!string.IsNullOrEmpty(strOrderFilePath))
                        {
                            // Entries shorter than three characters are skipped. For example, "."
                            // and ".." are never sent as deletions.
                            if (strOrderFilePath.Length < 3)
                            {
                                strOrderFilePath = streamReader.ReadLine();
                                continue;
                            }
                            // The entry is appended to the server root, not to the order folder,
                            // so this relies on the listing returning entries that already include
                            // the folder path.
                            FtpWebRequest reqDelFTP = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + strOrderFilePath);
                            if (m_strServer.Equals("ftp://www.shop-online.example") == false)
                            {
                                if (CheckNoSSL.IsChecked.Value == false)
                                {
                                    reqDelFTP.EnableSsl = true;
                                }
                            }
                            reqDelFTP.Method = WebRequestMethods.Ftp.DeleteFile.ToString();
                            reqDelFTP.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                            reqDelFTP.ConnectionGroupName = m_strConnectionGroupName;

                            FtpWebResponse responseDelFTP = (FtpWebResponse)reqDelFTP.GetResponse();
                            strResult = responseDelFTP.StatusDescription.Replace("\r\n", "");    // other stuff
                            AddUploadInfoListBox("FTP status: " + responseDelFTP.StatusCode.ToString() + " " + strResult + " " + strOrderFilePath);
                            AddLog("Info.. [DelteOrderFromServer] FTP status: " + responseDelFTP.StatusCode.ToString() + " " + strResult + " " + strOrderFilePath);
                            responseDelFTP.Close();

                            strOrderFilePath = streamReader.ReadLine();
                        }
                    }
                }

                response.Close();

                // delete Dir
                FtpWebRequest reqDirDel = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload);
                if (m_strServer.Equals("ftp://www.shop-online.example") == false)
                {
                    if (CheckNoSSL.IsChecked.Value == false)
                    {
                        reqDirDel.EnableSsl = true;
                    }
                }
                // The directory is removed only after its files, because an FTP server normally
                // refuses to remove a directory that still has contents. An exception at any step
                // skips the remaining deletions and jumps to the catch.
                reqDirDel.Method = WebRequestMethods.Ftp.RemoveDirectory.ToString();
                reqDirDel.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                reqDirDel.ConnectionGroupName = m_strConnectionGroupName;

                FtpWebResponse responseDirDelFTP = (FtpWebResponse)reqDirDel.GetResponse();
                strResult = responseDirDelFTP.StatusDescription.Replace("\r\n", "");    // other stuff
                AddUploadInfoListBox(responseDirDelFTP.StatusCode.ToString() + " " + strResult + " " + m_strFolder4Upload);
                AddLog("Info.. [DelteOrderFromServer] " + responseDirDelFTP.StatusCode.ToString() + " " + strResult + " " + m_strFolder4Upload);
                responseDirDelFTP.Close();

                // The deleted message appears only when every request succeeded. Both the success
                // path and the catch end in UploadEnd, so the UI is unlocked either way.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Auftragsdaten vom Server gelöscht.");
                UploadEnd();
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Fehler: " + ex.Message);
                UploadEnd();
            }
        }

        /// <summary>
        /// Asks for confirmation and then sets the cancel flag. Only for a local save is the upload
        /// ended at once; for a server upload, only the flag is set here.
        /// </summary>
        private void ButtonCancelUpload_Click(object sender, RoutedEventArgs e)
        {
            if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Vorgang abbrechen?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                m_bCancelUpload = true;

                if (m_bUploadLocal == true)
                {
                    UploadEnd();
                }
            }
        }

        /// <summary>
        /// Resets the cursor while over the cancel button, so the wait cursor does not hide that it
        /// can be clicked.
        /// </summary>
        private void ButtonCancelUpload_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = null;
        }

        /// <summary>
        /// Copies the checkbox state into m_bVerifyUpload on every click.
        /// </summary>
        private void CheckVerifyUpload_Click(object sender, RoutedEventArgs e)
        {
            m_bVerifyUpload = CheckVerifyUpload.IsChecked.Value;
        }
    }
}
