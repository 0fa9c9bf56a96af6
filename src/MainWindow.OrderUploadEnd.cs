/*
 * Finishes an order upload and restores the main window afterwards. UploadEnd runs after
 * SendOrder. On success it either reports local storage or, for a server order, does four things
 * in order. It uploads a comment file, lists the order folder, uploads a log file and a one-row
 * shipping CSV, then checks over HTTPS for the order XML. Only if that XML is found does it post a
 * confirmation mail. The order buttons set the shared fields that UploadEnd and
 * DelteOrderFromServer read: server, credentials, connection group and whether storage is local.
 * Every step reports into a coloured progress list through AddUploadInfoListBox.
 */
using Xceed.Wpf.Toolkit;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    public partial class MainWindow : Window
    {
        //------------------------------------------------------------------------------------
        private void UploadEnd(bool bSuccess = false)
        {
            Int32 nHeight;

            try
            {
                // make some things visible again
                m_bUploadingFile = false;
                MainTabControl.Opacity      = 1.0;
                TabOrder.IsSelected         = true;

                // reset cursor
                Cursor = null;

                // Only a successful run reaches the upload steps; bSuccess false falls straight
                // through to the UI restore.
                if (bSuccess)
                {
                    // m_bUploadLocal is set by the two order buttons: true after choosing a
                    // folder, false for a server upload.
                    if (m_bUploadLocal)
                    {
                        // m_strFolder4LocalStorage is the path chosen in
                        // ButtonOrderSaveLocal_Click, so the user sees where the files went.
                        // Nothing is sent to any server on this path.
                        MessageBox.Show(Application.Current.MainWindow, "Die Auftrags-Dateien wurden im Verzeichnis\n" + m_strFolder4LocalStorage + "\ngespeichert. Der Auftrag wurde NICHT an den SyriRel Printservice übertragen.", "",
                               MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    //------------------------------------------------------------------------
                    else
                    {
                        string strMessage   = "";
                        string strCommentFTP = "";

                        // The comment text is the express phone line, if express is ticked,
                        // followed by the free comment. With express unticked and an empty comment
                        // box the text is empty and no comment file is uploaded. With express
                        // ticked it is never empty.
                        if (CheckExpressversand.IsChecked.Value)
                        {
                            strCommentFTP = "Telefon für Express-Versand: " + TextBox_Telefon.Text + "\r\n";
                        }
                        strCommentFTP += TextBoxKommentar.Text;

                        //--------------------------------------------------------------------
                        // send user-comment
                        //--------------------------------------------------------------------
                        if (strCommentFTP.Length > 0)
                        {
                            AddUploadInfoListBox("Erstelle Kommentar-Datei", 0);
                            AddLog("Info.. [UploadEnd] Erstelle Kommentar-Datei");

                            // UTF8Encoding(true) makes GetPreamble return the UTF-8 byte order
                            // mark, which is written before the text. The comment file therefore
                            // starts with a BOM, unlike the log and CSV files below.
                            UTF8Encoding Enc = new UTF8Encoding(true);
                            byte[] bPreamble = Enc.GetPreamble();
                            byte[] bText     = Enc.GetBytes(strCommentFTP);

                            // Target is the comment file inside the order folder
                            // m_strFolder4Upload on the server chosen in ButtonOrder_Click.
                            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload + "/Bemerkung.txt");
                            // TLS is switched on for every server except the one address compared
                            // here, and only when the no-SSL box is unticked. The same check is
                            // repeated for every FTP request in this file.
                            if (!m_strServer.Equals("ftp://www.order-server.example"))
                            {
                                if (!CheckNoSSL.IsChecked.Value)
                                {
                                    request.EnableSsl = true;
                                }
                            }
                            request.Method = WebRequestMethods.Ftp.UploadFile;
                            request.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                            // All FTP requests share m_strConnectionGroupName, so FtpWebRequest
                            // can reuse the same pooled connection for the consecutive uploads and
                            // listings.
                            request.ConnectionGroupName = m_strConnectionGroupName;

                            // The bytes are written and the stream closed before GetResponse. With
                            // FtpWebRequest the transfer completes on close, and GetResponse then
                            // returns the final server status.
                            Stream strm = request.GetRequestStream();
                            strm.Write(bPreamble, 0, bPreamble.Length);
                            strm.Write(bText,     0, bText.Length);
                            strm.Close();

                            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                            // Line breaks are stripped from the status text so it fits on one list
                            // line and one log line.
                            strMessage = response.StatusDescription.Replace("\r\n", "");

                            // ClosingData (226) is the status for a completed transfer; any other
                            // code is shown in red and in a dialog, but the run continues with the
                            // next step.
                            if (response.StatusCode.Equals(FtpStatusCode.ClosingData))
                            {
                                AddUploadInfoListBox("FTP status: " + response.StatusCode.ToString() + " " + strMessage, 1);
                                AddLog("Info.. [UploadEnd] FTP status: " + response.StatusCode.ToString() + " " + strMessage);
                            }
                            else
                            {
                                AddUploadInfoListBox("FTP status: " + response.StatusCode.ToString() + " " + strMessage, 2);
                                AddLog("FEHLER.. [UploadEnd] FTP status: " + response.StatusCode.ToString() + " " + strMessage);
                                MessageBox.Show(Application.Current.MainWindow, "Kommentar konnte nicht übertragen werden:\n" + response.StatusCode.ToString() + " " + strMessage, "",
                                   MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                            response.Close();
                        }

                        //--------------------------------------------------------------------
                        // list the files on the server
                        //--------------------------------------------------------------------
                        AddUploadInfoListBox("+++", 0);
                        AddUploadInfoListBox("Lese Dateien vom Server...", 0);

                        // ListDirectory returns one entry per line. The listing is only shown in
                        // the progress list; nothing below depends on it.
                        FtpWebRequest requestDirectory = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload);

                        if (!m_strServer.Equals("ftp://www.order-server.example"))
                        {
                            if (!CheckNoSSL.IsChecked.Value)
                            {
                                requestDirectory.EnableSsl = true;
                            }
                        }
                        requestDirectory.Method = WebRequestMethods.Ftp.ListDirectory;
                        requestDirectory.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                        requestDirectory.ConnectionGroupName = m_strConnectionGroupName;

                        FtpWebResponse ftpResponse = (FtpWebResponse)requestDirectory.GetResponse();
                        StreamReader streamReader = new StreamReader(ftpResponse.GetResponseStream(), System.Text.Encoding.Default);

                        string line = streamReader.ReadLine();

                        while (line != null)
                        {
                            // FileInfo.Name keeps only the part after the last path separator, so
                            // the list shows bare file names even if the server returns paths.
                            FileInfo fi = new FileInfo(line);
                            AddUploadInfoListBox(fi.Name, 0);
                            line = streamReader.ReadLine();
                        }
                        if (streamReader != null)
                        {
                            streamReader.Close();
                        }

                        ftpResponse.Close();

                        //--------------------------------------------------------------------
                        // send logging.txt
                        //--------------------------------------------------------------------
                        AddUploadInfoListBox("+++", 0);
                        AddUploadInfoListBox("Übertrage Logging-Datei...", 0);

                        // The log text comes from GetLoggingText and is encoded as UTF-8 without a
                        // byte order mark, since the default UTF8Encoding constructor emits none.
                        string strLoggingText = GetLoggingText();
                        UTF8Encoding encoding = new UTF8Encoding();

                        byte[] arrDummy;
                        arrDummy = new byte[encoding.GetByteCount(strLoggingText)];
                        arrDummy = encoding.GetBytes(strLoggingText);

                        FtpWebRequest request2 = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload + "/Logging.txt");
                        if (!m_strServer.Equals("ftp://www.order-server.example"))
                        {
                            if (!CheckNoSSL.IsChecked.Value)
                            {
                                request2.EnableSsl = true;
                            }
                        }
                        request2.Method = WebRequestMethods.Ftp.UploadFile;
                        request2.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                        request2.ConnectionGroupName = m_strConnectionGroupName;

                        Stream strm2 = request2.GetRequestStream();
                        strm2.Write(arrDummy, 0, arrDummy.Length);
                        strm2.Close();

                        FtpWebResponse response2 = (FtpWebResponse)request2.GetResponse();
                        strMessage = response2.StatusDescription.Replace("\r\n", "");

                        // A failed log upload is only marked red in the list. There is no dialog
                        // and no log entry, and the run goes on to the CSV.
                        if (!response2.StatusCode.Equals(FtpStatusCode.ClosingData))
                        {
                            AddUploadInfoListBox("Logging-Datei nicht übertragen. FTP-Status: " + strMessage, 2);
                        }
                        else
                        {
                            AddUploadInfoListBox("Logging-Datei übertragen. FTP-Status: " + strMessage, 1);
                        }
                        response2.Close();
                        
                        //--------------------------------------------------------------------
                        // send csv
                        //--------------------------------------------------------------------
                        AddUploadInfoListBox("Übertrage csv-Datei", 0);
                        AddLog("Info.. [UploadEnd] Übertrage csv-Datei");

                        // Header row with 20 semicolon-separated columns. The data row built below
                        // fills them in order: reference, seven fixed sender fields, seven
                        // recipient fields, mail address, mail text, weight, and the two-part
                        // billing value.
                        string strCSV = "Ref;Name1From;StrasseFrom;StrasseNumberFrom;PLZFrom;OrtFrom;LandFrom;PhoneFrom;Name1To;Name2To;StrasseTo;StrasseNumberTo;PLZTo;OrtTo;LandTo;MailTo;MailText;Gewicht;Produkt;Abrechnung\r\n";

                        string strOrderID = m_strOrderID;
                        // The reference column is capped at 35 characters: a 40-character order ID
                        // keeps only its first 35. The full m_strOrderID is still used in the mail
                        // body.
                        if (strOrderID.Length > 35)
                        {
                            strOrderID = strOrderID.Substring(0, 35);
                        }
                        strCSV += strOrderID;
                        // The fixed sender name, street, number, postcode, city, country and phone
                        // fill the seven From columns. Each value after a semicolon here carries a
                        // leading space.
                        strCSV += ";SyriRel Printservice; Musterstraße; 1; 01000; Musterstadt; DEU; 0000 - 0000000; ";
                        
                        // Defaults used when the country text matches no case below: country DEU
                        // with the national billing pair.
                        string strCountry = "DEU";
                        // This value holds exactly one semicolon, so it fills the last two CSV
                        // columns, Produkt and Abrechnung. The international variant below has the
                        // same shape.
                        string strAbrechnung = "V01PAK.V00VSB ;<BILLING_NUMBER_NATIONAL>";

                        // Unless delivery option 2 is selected, the recipient is the billing
                        // address; with option 2 the separate delivery address fields are used.
                        // Only the country text of the chosen address decides the country code and
                        // billing pair.
                        if (!RadioLief02.IsChecked.Value)
                        {
                            switch (BoxLand.Text)
                            {
                                // Germany keeps the national billing pair. The four other listed
                                // countries switch to the international pair. Any other text, for
                                // example a country not listed here, leaves DEU and the national
                                // pair unchanged.
                                case "Deutschland":
                                    strCountry = "DEU";
                                    break;
                                case "Frankreich":
                                    strCountry = "FRA";
                                    strAbrechnung = "V53WPAK;<BILLING_NUMBER_INTERNATIONAL>";
                                    break;
                                case "Holland":
                                    strCountry = "NLD";
                                    strAbrechnung = "V53WPAK;<BILLING_NUMBER_INTERNATIONAL>";
                                    break;
                                case "Schweden":
                                    strCountry = "SWE";
                                    strAbrechnung = "V53WPAK;<BILLING_NUMBER_INTERNATIONAL>";
                                    break;
                                case "Österreich":
                                    strCountry = "AUT";
                                    strAbrechnung = "V53WPAK;<BILLING_NUMBER_INTERNATIONAL>";
                                    break;
                            }

                            // First and last name go into Name1To and the address addition into
                            // Name2To. Each field is followed by its separator, giving the seven
                            // To columns.
                            strCSV += BoxVorname.Text + " " + BoxNachname.Text + ";";
                            strCSV += BoxZusatz.Text + ";";
                            strCSV += BoxStrasse.Text + ";";
                            strCSV += BoxHausnummer.Text + ";";
                            strCSV += BoxPLZ.Text + ";";
                            strCSV += BoxOrt.Text + ";";
                            strCSV += strCountry + ";";
                        }
                        else
                        {
                            switch (BoxLandLief.Text)
                            {
                                case "Deutschland":
                                    strCountry = "DEU";
                                    break;
                                case "Frankreich":
                                    strCountry = "FRA";
                                    strAbrechnung = "V53WPAK;<BILLING_NUMBER_INTERNATIONAL>";
                                    break;
                                case "Holland":
                                    strCountry = "NLD";
                                    strAbrechnung = "V53WPAK;<BILLING_NUMBER_INTERNATIONAL>";
                                    break;
                                case "Schweden":
                                    strCountry = "SWE";
                                    strAbrechnung = "V53WPAK;<BILLING_NUMBER_INTERNATIONAL>";
                                    break;
                                case "Österreich":
                                    strCountry = "AUT";
                                    strAbrechnung = "V53WPAK;<BILLING_NUMBER_INTERNATIONAL>";
                                    break;
                            }

                            strCSV += BoxVornameLief.Text + " " + BoxNachnameLief.Text + ";";
                            strCSV += BoxZusatzLief.Text + ";";
                            strCSV += BoxStrasseLief.Text + ";";
                            strCSV += BoxHausnummerLief.Text + ";";
                            strCSV += BoxPLZLief.Text + ";";
                            strCSV += BoxOrtLief.Text + ";";
                            strCSV += strCountry + ";";
                        }
                        // Fills the MailTo column with a fixed address, not the customer's.
                        strCSV += "versand@shop-one.example;";

                        // Mail text, a fixed weight of 10, then the billing pair closes the row.
                        // No line break follows the single data row.
                        strCSV += "SyriRel Versandmail;10;" + strAbrechnung;

                        FtpWebRequest request3 = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload + "/OrderData.csv");
                        if (!m_strServer.Equals("ftp://www.order-server.example"))
                        {
                            if (!CheckNoSSL.IsChecked.Value)
                            {
                                request3.EnableSsl = true;
                            }
                        }
                        request3.Method = WebRequestMethods.Ftp.UploadFile;
                        request3.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                        request3.ConnectionGroupName = m_strConnectionGroupName;

                        Stream strm3 = request3.GetRequestStream();
                        UTF8Encoding encoding2 = new UTF8Encoding();

                        byte[] arrDummy0;
                        arrDummy0 = new byte[encoding2.GetByteCount(strCSV)];
                        // Again UTF-8 without a byte order mark; the earlier array allocation is
                        // replaced by the array GetBytes returns.
                        arrDummy0 = encoding2.GetBytes(strCSV);

                        strm3.Write(arrDummy0, 0, arrDummy0.Length);
                        strm3.Close();

                        FtpWebResponse response3 = (FtpWebResponse)request3.GetResponse();
                        strMessage = response3.StatusDescription.Replace("\r\n", "");

                        // Same success rule as the comment file: only ClosingData counts as
                        // uploaded, and a failure shows a dialog without stopping the run.
                        if (response3.StatusCode.Equals(FtpStatusCode.ClosingData))
                        {
                            AddUploadInfoListBox("FTP status: " + response3.StatusCode.ToString() + " " + strMessage, 1);
                            AddLog("Info.. [UploadEnd] FTP status: " + response3.StatusCode.ToString() + " " + strMessage);
                        }
                        else
                        {
                            AddUploadInfoListBox("FTP status: " + response3.StatusCode.ToString() + " " + strMessage, 2);
                            AddLog("FEHLER [UploadEnd] FTP status: " + response3.StatusCode.ToString() + " " + strMessage);
                            MessageBox.Show(Application.Current.MainWindow, "csv-Datei konnte nicht übertragen werden:\n" + response3.StatusCode.ToString() + " " + strMessage, "",
                               MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                        response3.Close();

                        //--------------------------------------------------------------------
                        // check if OrderData.xml is on the server and send mail
                        //--------------------------------------------------------------------
                        Boolean bOrderExists = false;
                        try
                        {
                            using (WebClient wc = new WebClient())
                            {
                                string strURL = "";

                                // The HTTPS location is picked by the same radio buttons that
                                // chose the FTP server in ButtonOrder_Click. With none ticked the
                                // URL stays empty.
                                if (RadioUploadServer01.IsChecked.Value)
                                {
                                    strURL = "https://www.shop-one.example/designer_windows/" + m_strFolder4Upload + "/OrderData.xml";
                                }
                                else if (RadioUploadServer02.IsChecked.Value)
                                {
                                    strURL = "https://www.shop-two.example/designer_windows/" + m_strFolder4Upload + "/OrderData.xml";
                                }
                                else if (RadioUploadServer03.IsChecked.Value)
                                {
                                    strURL = "https://www.order-server.example/orders/designer_windows01/" + m_strFolder4Upload + "/OrderData.xml";
                                }
                                
                                AddUploadInfoListBox("Suche Auftragsdatei auf Server...", 0);
                                using (Stream stream = wc.OpenRead(strURL))
                                {
                                    // Existence means a non-empty body by the Content-Length
                                    // header. A missing header converts to 0 through
                                    // Convert.ToInt64 of null, so it counts as not found.
                                    if (Convert.ToInt64(wc.ResponseHeaders["Content-Length"]) > 0)
                                    {
                                        AddUploadInfoListBox("Auftragsdatei auf Server gefunden ++ verschicke Eingangsbestätigung", 1);
                                        bOrderExists = true;
                                    }
                                    stream.Close();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure in the lookup, such as an unreachable URL or a missing
                            // file, is only listed in red and leaves bOrderExists false.
                            AddUploadInfoListBox("Dateisuche nicht möglich ++ " + ex.Message, 2);
                        }

                        if (bOrderExists)
                        {
                            // The salutation from the billing combo picks a formal greeting with
                            // the billing last name for the two known values and a neutral
                            // greeting otherwise.
                            string strAnrede = ComboAdresseAnrede.SelectedItem.ToString();
                            if (strAnrede.Equals("Herr"))
                            {
                                strAnrede = "Sehr geehrter Herr " + BoxNachname.Text + ",";
                            }
                            else if (strAnrede.Equals("Frau"))
                            {
                                strAnrede = "Sehr geehrte Frau " + BoxNachname.Text + ",";
                            }
                            else
                            {
                                strAnrede = "Guten Tag,";
                            }

                            // The mail body is HTML with br tags for line breaks. The euro sign in
                            // the price texts is replaced by the word Euro before insertion.
                            string strMailBody = "Auftrags-ID: " + m_strOrderID + "<br/><br/>";
                            strMailBody += m_strProdukt + "<br/>";
                            strMailBody += "<br/>Einzelpreis: " + TextProductPrice.Text.Replace("€", "Euro") + "<br/>";
                            strMailBody += "Gesamtpreis: " + TextPriceProducts.Text.Replace("€", "Euro") + "<br/>";
                            strMailBody += "Versandkosten: " + TextPriceShipping.Text.Replace("€", "Euro") + "<br/>";
                            strMailBody += "Rechnungsbetrag: " + TextPriceSum.Text.Replace("€", "Euro") + "<br/><br/>";
                            strMailBody += "Alle Preise inkl. 19% MwSt.<br/><br/>";

                            // The body branches on the three delivery options: delivery to the
                            // billing address, a separate delivery address with both addresses
                            // listed, or pickup with a fixed shop address.
                            if (RadioLief01.IsChecked.Value)
                            {
                                strMailBody += "Lieferung an Rechnungsanschrift:<br/>";
                                strMailBody += ComboAdresseAnrede.SelectedItem.ToString() + "<br/>";
                                strMailBody += BoxVorname.Text + " " + BoxNachname.Text + "<br/>";
                                if (BoxZusatz.Text.Length > 0)
                                {
                                    strMailBody += BoxZusatz.Text + "<br/>";
                                }
                                strMailBody += BoxStrasse.Text + " " + BoxHausnummer.Text + "<br/>";
                                strMailBody += BoxPLZ.Text + " " + BoxOrt.Text + "<br/>";
                                strMailBody += BoxLand.Text + "<br/><br/>";

                                strMailBody += "Die Rechnung erhalten Sie mit der Ware.<br/><br/>";
                            }
                            else if (RadioLief02.IsChecked.Value)
                            {
                                strMailBody += "Rechnungsanschrift:<br/>";
                                strMailBody += ComboAdresseAnrede.SelectedItem.ToString() + "<br/>";
                                strMailBody += BoxVorname.Text + " " + BoxNachname.Text + "<br/>";
                                if (BoxZusatz.Text.Length > 0)
                                {
                                    strMailBody += BoxZusatz.Text + "<br/>";
                                }
                                strMailBody += BoxStrasse.Text + " " + BoxHausnummer.Text + "<br/>";
                                strMailBody += BoxPLZ.Text + " " + BoxOrt.Text + "<br/>";
                                strMailBody += BoxLand.Text + "<br/><br/>";

                                strMailBody += "Lieferanschrift:<br/>";
                                strMailBody += ComboAdresseAnredeLief.SelectedItem.ToString() + "<br/>";
                                strMailBody += BoxVornameLief.Text + " " + BoxNachnameLief.Text + "<br/>";
                                if (BoxZusatzLief.Text.Length > 0)
                                {
                                    strMailBody += BoxZusatzLief.Text + "<br/>";
                                }
                                strMailBody += BoxStrasseLief.Text + " " + BoxHausnummerLief.Text + "<br/>";
                                strMailBody += BoxPLZLief.Text + " " + BoxOrtLief.Text + "<br/>";
                                strMailBody += BoxLandLief.Text + "<br/><br/>";

                                strMailBody += "Die Rechnung erhalten Sie mit der Ware bzw. per eMail.<br/><br/>";
                            }
                            else if (RadioLief03.IsChecked.Value)
                            {
                                strMailBody += "Abholung im Ladengeschäft<br/>";
                                strMailBody += "Musterstraße 1<br/>";
                                strMailBody += "01000 Musterstadt<br/>";
                                strMailBody += "Keine Kartenzahlung möglich.";
                            }

                            // The express note is appended after whichever delivery block was
                            // written, so for pickup it follows the pickup text directly.
                            if (CheckExpressversand.IsChecked.Value)
                            {
                                strMailBody += "Express-Versand<br/><br/>";
                            }
                            // Transport-damage instructions are added for every option except
                            // pickup, since nothing is shipped then.
                            if (!RadioLief03.IsChecked.Value)
                            { 
                                strMailBody += "Bitte beachten Sie bei Transportschäden:<br/>";
                                strMailBody += "A: Ware und Verpackung nicht verändern.<br/>";
                                strMailBody += "B: Keine Teile der Lieferung entnehmen.<br/>";
                                strMailBody += "C: Melden Sie den Transportschaden dem Überbringer.<br/>";
                                strMailBody += "D: Informieren Sie den SyriRel Printservice.";
                            }

                            using (WebClient wc = new WebClient())
                            {
                                string strMailRequest = "https://www.shop-one.example/photocenter/php/send_mail_html.php";

                                // Form encoding matches UploadValues, which posts the name/value
                                // pairs as a urlencoded body.
                                wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";

                                System.Collections.Specialized.NameValueCollection postData = new System.Collections.Specialized.NameValueCollection();

                                // The script receives three fields: the customer's address from
                                // BoxMail, the salutation line and the HTML body.
                                postData.Add("email", BoxMail.Text);
                                postData.Add("anrede", strAnrede);
                                postData.Add("body", strMailBody);

                                wc.UploadValues(strMailRequest, "POST", postData);
                            }

                            // Success is only reported after the mail request returns; an
                            // exception from the post goes to the general catch and skips this
                            // dialog.
                            MessageBox.Show(Application.Current.MainWindow, "Auftrag übertragen", "",
                               MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        else
                        { 
                            MessageBox.Show(Application.Current.MainWindow, "Auftrag wurde NICHT übertragen", "",
                               MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                }
            } // try
            catch (OutOfMemoryException ex)
            {
                // Both handlers reset the cursor, since an exception may skip the reset at the top
                // of the try.
                Cursor = null;
                // m_bIs32Bit adds a hint to use the 64-bit build; otherwise only the exception
                // message is passed to AddError.
                if (m_bIs32Bit) AddError("UploadEnd", ex.Message + "\nBitte verwenden Sie die 64 Bit Version, um Speicherprobleme zu vermeiden.");
                else            AddError("UploadEnd", ex.Message);
            }
            catch (Exception ex)
            {
                Cursor = null;
                MessageBox.Show(ex.Message, "UploadEnd", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            //----------------------------------------------------------------------------
            AddUploadInfoTextBox(" ", " ");

            // Runs after every outcome, success, failure or caught exception, and clears the
            // running flag here and on m_DateControl before the editing tabs are re-enabled.
            m_bUploadRunning = false;
            m_DateControl.m_bUploadRunning = false;

            // Swaps the upload progress panel back out and shows the order panel, canvas and smart
            // guides again.
            ContainerUploadInfo.Visibility = Visibility.Hidden;
            PanelOrder.Visibility = Visibility.Visible;
            CanvasBinding.Visibility = Visibility.Visible;
            MakeSmartGuidesVisible(true);

            TabItemAnschrift.IsEnabled = true;
            TabItemZeitraum.IsEnabled = true;
            TabLayout.IsEnabled = true;
            TabEditor.IsEnabled = true;
            // Sets a fixed width of 110 on the editor tab button as part of the restore.
            ButtonTabEditor.Width = 110.0;
            ExpanderPrintSelf.IsEnabled = ExpanderSaveAsImageFile.IsEnabled =
                ExpanderSaveAsImageFilesYear.IsEnabled = true;
            TabTools.IsEnabled = true;
            ChangeHitTestVisible(true);

            // restore rounding to 0
            nHeight = (m_nProductType.Equals((byte)PRODUCT.CANVAS)) ? 60 : 0;
            m_RectangleBG.RadiusX = m_RectangleBG.RadiusY = nHeight;

            // The flag is set only for the duration of UpdateControlsAfterXML and cleared right
            // after, so any code reading it during that refresh sees an upload in progress.
            m_bUploadRunning = true;
            UpdateControlsAfterXML();
            m_bUploadRunning = false;
        }
        //------------------------------------------------------------------------------------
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
        /// Appends one line to the progress list and scrolls to the end. Colours are built from
        /// opaque black: 0 gives white, 1 sets green to 255 for pure green, 2 sets red to 255 for
        /// pure red, and any other value stays black.
        /// </summary>
        private void AddUploadInfoListBox(string strText, int nColor = 0)
        {
            // text black default
            // nColor = 0 => white
            // nColor = 1 => Green
            // nColor = 2 => Red

            TextBlock txtBlock = new TextBlock();
            txtBlock.Text = strText;

            System.Windows.Media.Color colBG = System.Windows.Media.Colors.Black;

            switch (nColor)
            {
                case 0: colBG = System.Windows.Media.Colors.White;  break;
                case 1: colBG.G = 255;                              break;
                case 2: colBG.R = 255;                              break;
            }

            txtBlock.Foreground = new SolidColorBrush(colBG);

            // UpdateLayout before ScrollToBottom lets the viewer measure the new line first, so
            // the scroll reaches it.
            PanelUploadInfo.Children.Add(txtBlock);
            PanelUploadInfo.UpdateLayout();

            ViewerUploadInfo.ScrollToBottom();
            ViewerUploadInfo.UpdateLayout();
        }

        /// <summary>
        /// Colours the terms checkbox border green or red and the privacy checkbox border
        /// transparent or red by their ticked state, then refreshes the price overview.
        /// </summary>
        private void CheckAGBAccepted_Click(object sender, RoutedEventArgs e)
        {
            CheckAGBAccepted.BorderBrush = (CheckAGBAccepted.IsChecked.Value)
                ? CheckAGBAccepted.BorderBrush = new SolidColorBrush(Colors.Green)
                : CheckAGBAccepted.BorderBrush = new SolidColorBrush(Colors.Red);

            CheckDatenschutzAccepted.BorderBrush = (CheckDatenschutzAccepted.IsChecked.Value)
                ? CheckDatenschutzAccepted.BorderBrush = new SolidColorBrush(Colors.Transparent)
                : CheckDatenschutzAccepted.BorderBrush = new SolidColorBrush(Colors.Red);

            UpdatePriceOverview();
        }

        /// <summary>
        /// These three links only switch to the tab holding the matching legal text.
        /// </summary>
        private void HyperWiderruf_Click(object sender, RoutedEventArgs e)
        {
            TabWiderruf.IsSelected = true;
        }

        private void HyperAGB_Click(object sender, RoutedEventArgs e)
        {
            TabAGB.IsSelected = true;
        }

        private void HyperDatenschutz_Click(object sender, RoutedEventArgs e)
        {
            TabDatenschutz.IsSelected = true;
        }

        //------------------------------------------------------------------------------------
        private void ButtonOrder_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation; any answer but Yes aborts. When order bundling is ticked, the
            // question warns that the order is not processed yet.
            if (MessageBox.Show(Application.Current.MainWindow, "Möchten Sie die Übertragung starten?" 
                + ((CheckBox_MoreOrders.IsChecked.Value) ? "\nDer Auftrag wird noch nicht bearbeitet, da Sie 'Aufträge bündeln' aktiviert haben!" : ""), "",
                MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            // show big Wait cursor
            Cursor = Cursors.Wait;
            // DoEvents runs before the upload starts so the wait cursor can appear.
            DoEvents(true);

            //--------------------------------------------------------------------------------
            if (RadioUploadServer01.IsChecked.Value)
            {
                m_strUser_Server = "<FTP_USER_SERVER1>";
                m_strPW_Server = "<FTP_PASSWORD_SERVER1>";
                m_strServer = "ftp://ftp1.upload-host.example";
                m_strConnectionGroupName = "syrirel_dw_server1";
            }
            else if (RadioUploadServer02.IsChecked.Value)
            {
                m_strUser_Server = "<FTP_USER_SERVER2>";
                m_strPW_Server = "<FTP_PASSWORD_SERVER2>";
                m_strServer = "ftp://ftp2.upload-host.example";
                m_strConnectionGroupName = "syrirel_dw_server2";
            }
            else if (RadioUploadServer03.IsChecked.Value)
            {
                m_strUser_Server = "<FTP_USER_SERVER3>";
                m_strPW_Server = "<FTP_PASSWORD_SERVER3>";
                m_strServer = "ftp://www.order-server.example";
                m_strConnectionGroupName = "syrirel_dw_server3";
            }
            //--------------------------------------------------------------------------------
            m_bUploadLocal = false;

            SendOrder();
        }

        //------------------------------------------------------------------------------------
        private void ButtonOrderSaveLocal_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling the folder dialog leaves everything unchanged and starts nothing.
            System.Windows.Forms.FolderBrowserDialog browserFolder = new System.Windows.Forms.FolderBrowserDialog();
            browserFolder.Description = "Bitte Zielverzeichnis wählen";

            if (browserFolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Stored for the message that UploadEnd shows after a local save.
                m_strFolder4LocalStorage = browserFolder.SelectedPath;

                m_bUploadLocal = true;

                SendOrder();
            }
        }

        //------------------------------------------------------------------------------------
        private void DelteOrderFromServer()
        {
            //--------------------------------------------------------------------------------
            // delete the uploaded files and the order folder
            //--------------------------------------------------------------------------------
            try
            {
                // Set before any request, so the cancel flag is raised even if the deletion fails
                // part way.
                m_bCancelUpload = true;
                AddUploadInfoListBox("Lösche Auftrag vom Server", 0);
                AddLog("Info.. [DelteOrderFromServer] Lösche Auftrag vom Server");

                FtpWebRequest requestDirectory = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload);
                if (!m_strServer.Equals("ftp://www.order-server.example"))
                {
                    if (!CheckNoSSL.IsChecked.Value)
                    {
                        requestDirectory.EnableSsl = true;
                    }
                }
                requestDirectory.Method = WebRequestMethods.Ftp.ListDirectory;
                requestDirectory.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                requestDirectory.ConnectionGroupName = m_strConnectionGroupName;

                FtpWebResponse responseDirectory = (FtpWebResponse)requestDirectory.GetResponse();
                string strMessage = responseDirectory.StatusDescription.Replace("\r\n", "");

                // The listing is only read when the server opened a data connection; otherwise no
                // file is deleted and the code goes straight to removing the folder.
                if (responseDirectory.StatusCode.Equals(FtpStatusCode.OpeningData)
                 || responseDirectory.StatusCode.Equals(FtpStatusCode.DataAlreadyOpen))
                {
                    AddUploadInfoListBox("FTP status: " + responseDirectory.StatusCode.ToString() + " " + strMessage, 0);
                    AddLog("Info.. [DelteOrderFromServer] FTP status: " + responseDirectory.StatusCode.ToString() + " " + strMessage);

                    using (StreamReader buf = new StreamReader(responseDirectory.GetResponseStream(), System.Text.Encoding.Default))
                    {
                        string line = buf.ReadLine();
                        // The loop ends at the end of the listing or at the first empty line.
                        while (!String.IsNullOrEmpty(line))
                        {
                            // Entries under three characters, such as "." and "..", are skipped
                            // and not deleted.
                            if (line.Length < 3)
                            {
                                line = buf.ReadLine();
                                continue;
                            }

                            // The delete target is the server root followed by the listed line
                            // exactly as returned, with no folder prefix added here.
                            FtpWebRequest requestDir = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + line);
                            if (!m_strServer.Equals("ftp://www.order-server.example"))
                            {
                                if (!CheckNoSSL.IsChecked.Value)
                                {
                                    requestDir.EnableSsl = true;
                                }
                            }
                            requestDir.Method = WebRequestMethods.Ftp.DeleteFile;
                            requestDir.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                            requestDir.ConnectionGroupName = m_strConnectionGroupName;			

                            FtpWebResponse responseDir = (FtpWebResponse)requestDir.GetResponse();
                            strMessage = responseDir.StatusDescription.Replace("\r\n", "");

                            AddUploadInfoListBox("FTP status: " + responseDir.StatusCode.ToString() + " " + strMessage + " " + line, 0);
                            AddLog("Info.. [DelteOrderFromServer] FTP status: " + responseDir.StatusCode.ToString() + " " + strMessage + " " + line);
                            // Each delete is only logged with its status; a failing delete throws
                            // from GetResponse and goes to the catch, so later files and the
                            // folder are not removed.
                            responseDir.Close();

                            line = buf.ReadLine();
                        }
                    }
                }
                responseDirectory.Close();

                FtpWebRequest requestDir0 = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload);
                if (!m_strServer.Equals("ftp://www.order-server.example"))
                {
                    if (!CheckNoSSL.IsChecked.Value)
                    {
                        requestDir0.EnableSsl = true;
                    }
                }
                // RemoveDirectory runs after the file deletions, since the folder has to be empty
                // for the removal.
                requestDir0.Method = WebRequestMethods.Ftp.RemoveDirectory;
                requestDir0.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                requestDir0.ConnectionGroupName = m_strConnectionGroupName;			

                FtpWebResponse responseDir0 = (FtpWebResponse)requestDir0.GetResponse();
                strMessage = responseDir0.StatusDescription.Replace("\r\n", "");

                AddUploadInfoListBox(responseDir0.StatusCode.ToString() + " " + strMessage + " " + m_strFolder4Upload, 0);
                AddLog("Info.. [DelteOrderFromServer] " + responseDir0.StatusCode.ToString() + " " + strMessage + " " + m_strFolder4Upload);
                responseDir0.Close();

                MessageBox.Show(Application.Current.MainWindow,
                    "Auftragsdaten vom Server gelöscht.");
                
                // A successful deletion also ends with bSuccess false, so UploadEnd only restores
                // the UI.
                UploadEnd(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Application.Current.MainWindow, "Fehler: " + ex.Message);
                UploadEnd(false);
            }
        }
        
        //------------------------------------------------------------------------------------
        private void ButtonCancelUpload_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(Application.Current.MainWindow, "Vorgang abbrechen?", "",
                MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Sets the cancel flag on Yes. UploadEnd is called directly only for a local save;
                // for a server upload only the flag is set here.
                m_bCancelUpload = true;
                if (m_bUploadLocal)
                {
                    UploadEnd(false);
                }
            }
        }

        //------------------------------------------------------------------------------------
        private void ButtonCancelUpload_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Clears the window cursor so the wait cursor is not shown over the cancel button
            // while an upload runs.
            Cursor = null;
        }

        //------------------------------------------------------------------------------------
        private void CheckVerifyUpload_Click(object sender, RoutedEventArgs e)
        {
            // Copies the checkbox state into m_bVerifyUpload on each click.
            m_bVerifyUpload = CheckVerifyUpload.IsChecked.Value;
        }
    }
}
