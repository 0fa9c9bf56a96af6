/*
 * Starts an order transfer from the main window by checking the order, building an order ID and an
 * XML order document, and storing that document either in a local folder or in a new directory on
 * an FTP server. It then sets the page-range fields and hands over to LoadPage4Upload for the page
 * uploads. SendOrder locks most of the UI first, and after that every failure path calls
 * UploadEnd(false). The shared m_bUploadRunning and m_bCheckDefaultObjectsRunning flags must be
 * reset on each early return. Any exception is caught at the end, shown in a message box and also
 * ends with UploadEnd(false).
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Text;
using System.Windows.Media.TextFormatting;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Drawing.Printing;
using System.Net;
using Xceed.Wpf.Toolkit;
using System.Xml;
using System.Windows.Media.Effects;

namespace Designer
{
    /// <summary>
    /// MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private void SendOrder()
        {
            try
            {
                // Removes messages left from an earlier attempt. In this method the second
                // argument of AddUploadInfoListBox is 0 for progress lines, 1 after an expected
                // FTP status and 2 after an unexpected one.
                PanelUploadInfo.Children.Clear();

                if (m_DateControl.m_bSchoolHolidays)
                {
                    AddUploadInfoListBox("Ferien ja / Region: " + m_DateControl.m_strSchoolHolidaysCountry + " / Code: " + m_DateControl.m_strSchoolHolidaysCountryCode, 0);
                }
                else
                {
                    AddUploadInfoListBox("Ferien: nein", 0);
                }

                // These ServicePointManager settings apply to the whole process, not just this
                // request, so every later web request also uses them and allows TLS 1.2 only.
                System.Net.ServicePointManager.Expect100Continue = true;
                System.Net.ServicePointManager.SecurityProtocol = (SecurityProtocolType)SecurityProtocolType.Tls12;

                // The counters and flags are reset before any check, so a repeated order starts
                // from zero. m_bUploadRunning is raised here and so must be cleared on the
                // CheckTimespan early return.
                m_nBytes2Upload = 0;
                m_nBytesUploaded = 0;
                m_bUploadingFile = false;
                m_bUploadRunning = true;
                m_bCancelUpload = false;

                // The UI has not been locked yet at this point, so clearing the running flag is
                // enough and UploadEnd is not needed.
                if (!CheckTimespan())
                {
                    m_bUploadRunning = false;
                    return;
                }

                // Locks the editing tabs and tools while the order is sent. A width of 0 hides the
                // editor tab button without changing its visibility.
                ChangeHitTestVisible(false);

                TabItemAnschrift.IsEnabled = false;
                TabItemZeitraum.IsEnabled = false;
                TabLayout.IsEnabled = false;
                TabEditor.IsEnabled = false;
                TabOverview.Visibility = Visibility.Collapsed;
                ButtonTabEditor.Width = 0;

                ExpanderSaveAsImageFile.IsEnabled = ExpanderSaveAsImageFilesYear.IsEnabled = ExpanderPrintSelf.IsEnabled = false;
                TabTools.IsEnabled = false;
                ContainerUploadInfo.Visibility = Visibility.Visible;
                PanelOrder.Visibility = Visibility.Collapsed;

                this.Cursor = Cursors.Wait;
                DoEvents(true);

                int 
                    nMonth;
                int 
                    nYear;
                // The current month and year are saved because they are restored when
                // CheckDefaultObjects fails, before the previous view is reloaded.
                nMonth = m_nMonth;
                nYear = m_nYear;
                m_bCheckDefaultObjectsRunning = true;

                if (CheckDefaultObjects() == false)
                {
                    m_nMonth = nMonth;
                    m_nYear = nYear;
                    // Product types 10, 11 and 12 reload the page through GetPageCollage, using
                    // the one-based index of ComboPage. All other types go through
                    // Date_SelectionChanged(true).
                    if ((m_nProductType.Equals((Byte)10)) || (m_nProductType.Equals((Byte)11)) || (m_nProductType.Equals((Byte)12)))
                        GetPageCollage(ComboPage.SelectedIndex + 1);
                    else
                        Date_SelectionChanged(true);
                    // UploadEnd(false) is called before the message and before the flag is
                    // cleared, so the locked UI is released on this failure path.
                    UploadEnd(false);
                    Xceed.Wpf.Toolkit.MessageBox.Show("Übertragung abgebrochen", "", MessageBoxButton.OK, MessageBoxImage.Information);
                    m_bCheckDefaultObjectsRunning = false;
                    return;
                }
                m_bCheckDefaultObjectsRunning = false;

                // *** OrderID implementieren
                DateTime dtDatum = DateTime.Now;
                // Monat auf 2 Stellen mit führender "0" wandeln
                string strMonth = dtDatum.Month.ToString();
                // Pads a single digit with a leading zero, e.g. 7 becomes "07". The same is done
                // for day, hour, minute and second below.
                if (dtDatum.Month < 10)
                {
                    strMonth = "0" + strMonth;
                }
                // Tag auf 2 Stellen mit führender "0" wandeln
                string strDay = dtDatum.Day.ToString();
                if (dtDatum.Day < 10)
                {
                    strDay = "0" + strDay;
                }
                // Stunde auf 2 Stellen mit führender "0" wandeln
                string strHour = dtDatum.Hour.ToString();
                if (dtDatum.Hour < 10)
                {
                    strHour = "0" + strHour;
                }
                // Minute auf 2 Stellen mit führender "0" wandeln
                string strMinute = dtDatum.Minute.ToString();
                if (dtDatum.Minute < 10)
                {
                    strMinute = "0" + strMinute;
                }
                // Sekunden auf 2 Stellen mit führender "0" wandeln
                string strSecond = dtDatum.Second.ToString();
                if (dtDatum.Second < 10)
                {
                    strSecond = "0" + strSecond;
                }

                // Type 0 and any type not listed in the switch keep the default suffix.
                string strProduct = "_MONATSKALENDER";
                switch (m_nProductType)
                {
                    case 1:
                        strProduct = "_EWIGER_KALENDER";
                        break;
                    case 2:
                        strProduct = "_JAHRESKALENDER";
                        break;
                    case 3:
                        strProduct = "_2WOCHENKALENDER";
                        break;
                    case 4:
                        strProduct = "_WOCHENKALENDER";
                        break;
                    case 10:
                        strProduct = "_COLLAGE";
                        break;
                    case 11:
                        strProduct = "_PVC";
                        break;
                    case 12:
                        strProduct = "_GRUSSKARTE";
                        break;
                    case 20:
                        strProduct = "_COUNTDOWNKALENDER";
                        break;
                }
                // The box suffix is appended to the type suffix, e.g. type 2 with a box gives
                // "_JAHRESKALENDER_BOX".
                if (m_bIsBoxCalendar)
                {
                    strProduct += "_BOX";
                }

                // The ID is last name, first name, postal code, then the time stamp down to
                // seconds, then "_DesignerW" and the product suffix, joined by underscores. A time
                // of 9:05:03 adds "_09_05_03".
                m_strOrderID = BoxNachname.Text + "_" + BoxVorname.Text + "_" + BoxPLZ.Text + "_" +
                dtDatum.Year.ToString() + "_" + strMonth + "_" + strDay + "_" + strHour + "_" + strMinute + "_" + strSecond + "_DesignerW" + strProduct;

                // These optional suffixes are appended in this order, so an express order with
                // more orders ends in "_More_EXPRESS".
                if (CheckBox_MoreOrders.IsChecked.Value)
                {
                    m_strOrderID += "_More";
                }
                if (CheckExpressversand.IsChecked.Value)
                {
                    m_strOrderID += "_EXPRESS";
                }

                AddLog("Info.. [SendOrder] OrderID: " + m_strOrderID);

                // The upload folder name is derived from the order ID with umlauts replaced and
                // all spaces removed. The XML still carries the unchanged ID.
                m_strFolder4Upload = UmlauteErsetzen(m_strOrderID);
                m_strFolder4Upload = m_strFolder4Upload.Replace(" ", "");

                // XML-Datei für Bestelldaten anlegen
                MemoryStream myStream = new MemoryStream();
                // This one variable is reused for each of the four price elements below.
                string strPrice = "";

                XmlWriterSettings settings = new XmlWriterSettings();
                // Passing false to UTF8Encoding means no byte-order mark is written at the start
                // of the document.
                settings.Encoding = new UTF8Encoding(false);
                settings.ConformanceLevel = ConformanceLevel.Document;
                settings.Indent = true;

                using (XmlWriter writer = XmlWriter.Create(myStream, settings))
                {
                    // The document has the root element auftrag, holding auftrags_id, kundendaten
                    // and rechnungsposten in that order.
                    writer.WriteStartElement("auftrag");

                    writer.WriteElementString("auftrags_id", m_strOrderID);

                    writer.WriteStartElement("kundendaten");
                    writer.WriteElementString("anrede", (string)ComboAdresseAnrede.SelectedItem);
                    writer.WriteElementString("vorname", BoxVorname.Text);
                    writer.WriteElementString("name", BoxNachname.Text);
                    writer.WriteElementString("adress_zusatz", BoxZusatz.Text);
                    writer.WriteElementString("strasse", BoxStrasse.Text);
                    writer.WriteElementString("hausnummer", BoxHausnummer.Text);
                    writer.WriteElementString("land", BoxLand.SelectedItem.ToString());
                    writer.WriteElementString("PLZ", BoxPLZ.Text);
                    writer.WriteElementString("ort", BoxOrt.Text);
                    writer.WriteElementString("email", BoxMail.Text);

                    writer.WriteElementString("liefer_anrede", (string)ComboAdresseAnredeLief.SelectedItem);
                    writer.WriteElementString("liefer_vorname", BoxVornameLief.Text);
                    writer.WriteElementString("liefer_name", BoxNachnameLief.Text);
                    writer.WriteElementString("liefer_adress_zusatz", BoxZusatzLief.Text);
                    writer.WriteElementString("liefer_strasse", BoxStrasseLief.Text);
                    writer.WriteElementString("liefer_hausnummer", BoxHausnummerLief.Text);
                    writer.WriteElementString("liefer_land", BoxLandLief.SelectedItem.ToString());
                    writer.WriteElementString("liefer_PLZ", BoxPLZLief.Text);
                    writer.WriteElementString("liefer_ort", BoxOrtLief.Text);

                    // The two radio buttons become independent Ja/Nein flags inside kundendaten.
                    writer.WriteElementString("is_lieferanschrift", RadioLief02.IsChecked.Value ? "Ja" : "Nein");
                    writer.WriteElementString("is_selbstabholer", RadioLief03.IsChecked.Value ? "Ja" : "Nein");

                    writer.WriteEndElement();

                    writer.WriteStartElement("rechnungsposten");
                    // The label starts as the calendar label, and types 10, 11 and 12 override it.
                    // The box label applies only when the type is neither 12 nor 20. Type 12 keeps
                    // the default label if m_nCardType is outside 0 to 3.
                    string strProduktart = "Fotokalender ";
                    if (m_nProductType.Equals((Byte)10))
                    {
                        strProduktart = "Fotocollage ";
                    }
                    if (m_nProductType.Equals((Byte)11))
                    {
                        strProduktart = "Plastikkarte ";
                    }
                    if (m_nProductType.Equals((Byte)12))
                    {
                        switch(m_nCardType)
                        {
                            case 0:
                                strProduktart = "Grußkarte einseitig ";
                                break;
                            case 1:
                                strProduktart = "Klappkarte einseitig ";
                                break;
                            case 2:
                                strProduktart = "Grußkarte zweiseitig ";
                                break;
                            case 3:
                                strProduktart = "Klappkarte zweiseitig ";
                                break;
                        }
                    }
                    else if (m_nProductType.Equals((Byte)20))
                    {
                        strProduktart = "Countdown-Kalender ";
                    }
                    else if (m_bIsBoxCalendar)
                    {
                        strProduktart = "Rahmenbox-Kalender ";
                    }
                    // m_strProdukt is written as bezeichnung right after this line, e.g. page size
                    // "30x40" gives "Fotokalender 30x40 cm". Text appended to it later goes only
                    // into this field, not into the XML.
                    m_strProdukt = strProduktart + m_strPageSize + " cm";

                    writer.WriteElementString("bezeichnung", m_strProdukt);

                    // When the eco item is selected and the type is not 12, the fixed name is
                    // used, leading space included. The same string is later written as
                    // oberflaeche.
                    string strPaperName = "";
                    if (ComboItemCalendarEco.IsSelected && !(m_nProductType.Equals((Byte)12)))
                    {
                        strPaperName = " AlbumPapier";
                    }
                    else
                    {
                        strPaperName = (ComboPaper.SelectedItem as System.Windows.Controls.ComboBoxItem).Content.ToString();
                    }
                    if (!m_nProductType.Equals((Byte)11))
                    {
                        m_strProdukt += " " + strPaperName;
                    }

                    // kalender_art is written only for calendar types below 10 that are not box
                    // calendars.
                    if ((m_nProductType < 10) && !m_bIsBoxCalendar)
                    {
                        writer.WriteElementString("kalender_art", RadioWandkalender.IsChecked.Value ? "Wandkalender" : "Tischkalender");
                        m_strProdukt += RadioWandkalender.IsChecked.Value ? " Wandkalender" : " Tischkalender";
                    }

                    // Type 20 encodes the range as "0_12_<start year>" to "24_12_<end year>".
                    // Types 10 to 12 write the plain control values. Other types write "month /
                    // year". The first month is "0" when the cover is printed and the cover year
                    // is not after the start year. Otherwise it is the start month: with the cover
                    // unchecked and start month 3 the result is "3 / <start year>".
                    string strPrintOption = "0";
                    if (m_nProductType.Equals((Byte)20))
                    {
                        writer.WriteElementString("erste_seite", "0_12_" + RadioOrderYearStart.Value.ToString());
                        writer.WriteElementString("letzte_seite", "24_12_" + RadioOrderYearEnd.Value.ToString());
                    }
                    else if ((m_nProductType.Equals((Byte)10)) || (m_nProductType.Equals((Byte)11)) || (m_nProductType.Equals((Byte)12)))
                    {
                        writer.WriteElementString("erste_seite", RadioOrderMonthStart.Value.ToString());
                        writer.WriteElementString("letzte_seite", RadioOrderMonthEnd.Value.ToString());
                    }
                    else
                    {
                        if (!CheckPrintCover.IsChecked.Value || (RadioOrderYearCover.Value > RadioOrderYearStart.Value))
                            strPrintOption = RadioOrderMonthStart.Value.ToString();

                        writer.WriteElementString("erste_seite", strPrintOption + " / " + RadioOrderYearStart.Value.ToString());
                        writer.WriteElementString("letzte_seite", RadioOrderMonthEnd.Value.ToString() + " / " + RadioOrderYearEnd.Value.ToString());
                    }
                    // The count goes both into the XML and into the summary. From here on the
                    // summary lines are separated with "<br/>".
                    writer.WriteElementString("anzahl", NumericAnzahlProducts.Value.ToString());
                    m_strProdukt += "<br/>Anzahl: " + NumericAnzahlProducts.Value.ToString();

                    // The selected binding text is replaced by "keine" for box calendars. The
                    // later check compares against that same string, so no binding colour enters
                    // the summary.
                    string strBinding = (ComboBindungUse.SelectedItem as System.Windows.Controls.ComboBoxItem).Content.ToString();
                    if (m_bIsBoxCalendar)
                    {
                        strBinding = "keine";
                    }
                    writer.WriteElementString("bindung_verwenden", strBinding);
                    if (!(m_nProductType.Equals((Byte)11)) && !(m_nProductType.Equals((Byte)12)) && !m_bIsBoxCalendar)
                    {
                        m_strProdukt += "<br/>Bindung: " + strBinding;
                    }

                    // bindung_zwei_teile appears only while its checkbox is visible. bindung_farbe
                    // is always written, even when the binding is "keine".
                    System.Windows.Visibility visbindParts = CheckBind2Parts.Visibility;
                    if (visbindParts.Equals(System.Windows.Visibility.Visible))
                        writer.WriteElementString("bindung_zwei_teile", CheckBind2Parts.IsChecked.Value ? "Ja" : "Nein");

                    string strBindingColor = (string)ComboBindungFarbe.SelectedItem;
                    writer.WriteElementString("bindung_farbe", strBindingColor);
                    if (!strBinding.Equals("keine") && !m_bIsBoxCalendar)
                    {
                        m_strProdukt += "<br/>Farbe der Bindung: " + strBindingColor;
                    }

                    // Box colours come from the Tag of the selected items, not from their
                    // displayed content.
                    if (m_bIsBoxCalendar)
                    {
                        string strBoxColorOut = ((System.Windows.Controls.ComboBoxItem)ComboFarbeBoxAussen.SelectedItem).Tag.ToString();
                        writer.WriteElementString("farbe_box_aussen", strBoxColorOut);
                        string strBoxColorIn = ((System.Windows.Controls.ComboBoxItem)ComboFarbeBoxInnen.SelectedItem).Tag.ToString();
                        writer.WriteElementString("farbe_box_innen", strBoxColorIn);
                    }

                    writer.WriteElementString("oberflaeche", strPaperName);

                    // The listed sizes, in both orientations, always get folie "Nein". For every
                    // other size the CheckFolie state decides.
                    Boolean bLamination = true;
                    if (m_strPageSize.Equals("30x61") || m_strPageSize.Equals("61x30") ||
                        m_strPageSize.Equals("41x61") || m_strPageSize.Equals("61x41") ||
                        m_strPageSize.Equals("61x61") ||
                        m_strPageSize.Equals("13x45") || m_strPageSize.Equals("45x13") ||
                        m_strPageSize.Equals("15x45") || m_strPageSize.Equals("45x15"))
                    {
                        bLamination = false;
                    }

                    if (bLamination)
                    {
                        writer.WriteElementString("folie", CheckFolie.IsChecked.Value ? "Ja" : "Nein");
                    }
                    else
                    {
                        writer.WriteElementString("folie", "Nein");
                    }
                    // The summary line reads CheckFolie directly and skips types 11, 12 and box
                    // calendars.
                    if (!(m_nProductType.Equals((Byte)11)) && !(m_nProductType.Equals((Byte)12)) && !m_bIsBoxCalendar)
                    {
                        m_strProdukt += "<br/>transparente Deckfolie: " + (CheckFolie.IsChecked.Value ? "Ja" : "Nein");
                    }

                    // Each price drops the last character of the displayed text and turns commas
                    // into dots, e.g. "12,50€" becomes "12.50".
                    strPrice = TextProductPrice.Text;
                    strPrice = strPrice.Substring(0, (strPrice.Length - 1));
                    writer.WriteElementString("einzelpreis", strPrice.Replace(",", "."));

                    strPrice = TextPriceProducts.Text;
                    strPrice = strPrice.Substring(0, (strPrice.Length - 1));
                    writer.WriteElementString("gesamtpreis", strPrice.Replace(",", "."));

                    strPrice = TextPriceShipping.Text;
                    strPrice = strPrice.Substring(0, (strPrice.Length - 1));
                    writer.WriteElementString("versandkosten", strPrice.Replace(",", "."));

                    strPrice = TextPriceSum.Text;
                    strPrice = strPrice.Substring(0, (strPrice.Length - 1));
                    writer.WriteElementString("rechnungsbetrag", strPrice.Replace(",", "."));

                    // Closes rechnungsposten.
                    writer.WriteEndElement();

                    // Closes auftrag, the root element.
                    writer.WriteEndElement();

                    // Flush pushes all buffered XML into the memory stream before it is read back.
                    writer.Flush();
                }

                // The stream is rewound so the read copies the whole document, which aBuff is
                // sized to hold.
                myStream.Position = 0;

                byte[] aBuff = new byte[myStream.Length];
                myStream.Read(aBuff, 0, aBuff.Length);
                // In local mode no FTP request is made, and FileMode.Create overwrites an
                // OrderData.xml already in the folder.
                if (m_bUploadLocal)
                {
                    using (FileStream outStream = new FileStream(m_strFolder4LocalStorage + "/OrderData.xml", System.IO.FileMode.Create))
                    {
                        outStream.Write(aBuff, 0, aBuff.Length);
                    }
                }
                else
                {
                    // neues Verzeichnis auf Server erstellen
                    AddUploadInfoListBox("Erstelle Verzeichnis auf FTP-Server", 0);
                    AddLog("Info.. [SendOrder] Erstelle Verzeichnis auf FTP-Server: " + m_strServer + "/" + m_strFolder4Upload);
                    // First request: create the order folder on the server. SSL is enabled unless
                    // the server matches the one fixed address compared here or the no-SSL
                    // checkbox is checked. The same rule is repeated for the file upload.
                    FtpWebRequest OrdnerHochladen = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload);
                    if (!m_strServer.Equals("ftp://www.shop-online.example"))
                    {
                        if (CheckNoSSL.IsChecked == false)
                            OrdnerHochladen.EnableSsl = true;
                    }
                    OrdnerHochladen.Method = WebRequestMethods.Ftp.MakeDirectory;
                    OrdnerHochladen.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                    OrdnerHochladen.ConnectionGroupName = m_strConnectionGroupName;
                    // Error replies from an FtpWebRequest arrive as a WebException from
                    // GetResponse, which goes to the catch block instead of the status check
                    // below.
                    FtpWebResponse OrdnerHochladenResponse = (FtpWebResponse)OrdnerHochladen.GetResponse();

                    string OrdnerErstellenFtpStatus = OrdnerHochladenResponse.StatusDescription.Replace("\r\n", "");
                    // Only status 257 (PathnameCreated) counts as success. Any other reply resets
                    // the cursor, reports the failure, calls UploadEnd(false) and stops the send.
                    if (OrdnerHochladenResponse.StatusCode.Equals(FtpStatusCode.PathnameCreated))
                    {
                        AddUploadInfoListBox("FTP status: " + OrdnerHochladenResponse.StatusCode.ToString() + " " + OrdnerErstellenFtpStatus, 1);
                        AddLog("Info.. [SendOrder] FTP status: " + OrdnerHochladenResponse.StatusCode.ToString() + " " + OrdnerErstellenFtpStatus);
                    }
                    else
                    {
                        this.Cursor = Cursors.Arrow;
                        AddUploadInfoListBox("FTP status: " + OrdnerHochladenResponse.StatusCode.ToString() + " " + OrdnerErstellenFtpStatus, 2);
                        AddLog("FEHLER [SendOrder] FTP status: " + OrdnerHochladenResponse.StatusCode.ToString() + " " + OrdnerErstellenFtpStatus);
                        Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow,
                            "Das Verzeichnis auf dem Server konnte nicht erstellt werden:\n" + OrdnerHochladenResponse.StatusCode.ToString() + " " + OrdnerErstellenFtpStatus, "Fehler bei Datenübertragung", MessageBoxButton.OK, MessageBoxImage.Error);
                        UploadEnd(false);
                        return;
                    }
                    OrdnerHochladenResponse.Close();

                    AddUploadInfoListBox("Erstelle Auftragsdaten", 0);
                    AddLog("Info.. [SendOrder] Erstelle Auftragsdaten");
                    // Second request: upload the XML as OrderData.xml into the folder just
                    // created.
                    FtpWebRequest FtpReq = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload + "/OrderData.xml");
                    if (!m_strServer.Equals("ftp://www.shop-online.example"))
                    {
                        if (CheckNoSSL.IsChecked == false)
                            FtpReq.EnableSsl = true;
                    }
                    FtpReq.Method = WebRequestMethods.Ftp.UploadFile;
                    FtpReq.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                    FtpReq.ConnectionGroupName = m_strConnectionGroupName;
                    // The request stream must be written and closed before GetResponse, which then
                    // returns the final status of the transfer.
                    Stream sReq = FtpReq.GetRequestStream();
                    sReq.Write(aBuff, 0, aBuff.Length);
                    sReq.Close();
                    FtpWebResponse FtpResponse = (FtpWebResponse)FtpReq.GetResponse();

                    string OrderReadFtpStatus = FtpResponse.StatusDescription.Replace("\r\n", "");
                    // Only status 226 (ClosingData) counts as a finished upload. Other replies end
                    // the send in the same way as a failed directory creation.
                    if (FtpResponse.StatusCode.Equals(FtpStatusCode.ClosingData))
                    {
                        AddUploadInfoListBox("FTP status: " + FtpResponse.StatusCode.ToString() + " " + OrderReadFtpStatus, 1);
                        AddLog("Info.. [SendOrder] FTP status: " + FtpResponse.StatusCode.ToString() + " " + OrderReadFtpStatus);
                    }
                    else
                    {
                        this.Cursor = Cursors.Arrow;
                        AddUploadInfoListBox("FTP status: " + FtpResponse.StatusCode.ToString() + " " + OrderReadFtpStatus, 2);
                        AddLog("FEHLER.. [SendOrder] FTP status: " + FtpResponse.StatusCode.ToString() + " " + OrderReadFtpStatus);
                        Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow,
                            "Auftragsdatei konnte nicht übertragen werden:\n" + FtpResponse.StatusCode.ToString() + " " + OrderReadFtpStatus, "Fehler bei Datenübertragung", MessageBoxButton.OK, MessageBoxImage.Error);
                        UploadEnd(false);
                        return;
                    }
                    FtpResponse.Close();
                }

                // Local and FTP paths both reach this point, and the buffer is no longer needed
                // for the page uploads.
                myStream.Close();
                aBuff = null;

                // Seitenbereich ermitteln
                if (m_nProductType < 10)
                {
                    // For calendar types below 10, the year, cover and month selections become the
                    // starting state for LoadPage4Upload, with m_nPageYear4Upload starting at the
                    // first year.
                    m_nFirstYear4Upload = Convert.ToInt32(RadioOrderYearStart.Value);
                    m_nLastYear4Upload = Convert.ToInt32(RadioOrderYearEnd.Value);
                    m_nPageYear4Upload = m_nFirstYear4Upload;
                    m_bUploadCover = CheckPrintCover.IsChecked.Value;
                    m_nYearCover = Convert.ToInt32(RadioOrderYearCover.Value);

                    m_nFirstPage4Upload = Convert.ToInt32(RadioOrderMonthStart.Value);
                    m_nLastPage4UploadLastYear = Convert.ToInt32(RadioOrderMonthEnd.Value);

                    // For type 3 each month covers two pages, so months 3 to 5 become pages 5 to
                    // 10.
                    if (m_nProductType.Equals((Byte)3)) // 2-Wocheneinteilung
                    {
                        m_nFirstPage4Upload = m_nFirstPage4Upload * 2 - 1;
                        m_nLastPage4UploadLastYear = m_nLastPage4UploadLastYear * 2;

                        // When the range spans several years, the first year runs to its last page
                        // (24 for type 3, else 12). The final year ends at
                        // m_nLastPage4UploadLastYear. Within a single year that value is used
                        // directly.
                        if (m_nFirstYear4Upload < m_nLastYear4Upload)
                            m_nLastPage4Upload = 24;
                        else
                            m_nLastPage4Upload = m_nLastPage4UploadLastYear;
                    }
                    else
                    {
                        if (m_nFirstYear4Upload < m_nLastYear4Upload)
                            m_nLastPage4Upload = 12;
                        else
                            m_nLastPage4Upload = m_nLastPage4UploadLastYear;
                    }

                    m_nPage4Upload = m_nFirstPage4Upload;
                }
                else if ((m_nProductType.Equals((Byte)10)) || (m_nProductType.Equals((Byte)11)) || (m_nProductType.Equals((Byte)12)))
                {
                    // Types 10, 11 and 12 use only the current year, have no cover, and take the
                    // control values directly as page numbers.
                    m_nFirstYear4Upload = m_nLastYear4Upload = m_nYear;
                    m_nPageYear4Upload = m_nFirstYear4Upload;
                    m_bUploadCover = false;

                    m_nFirstPage4Upload = Convert.ToInt32(RadioOrderMonthStart.Value);
                    m_nLastPage4Upload = Convert.ToInt32(RadioOrderMonthEnd.Value);

                    m_nPage4Upload = m_nFirstPage4Upload;
                }
                else if (m_nProductType.Equals((Byte)20))
                {
                    // Type 20 always uploads the cover plus the fixed pages 1 to 19 of the current
                    // year.
                    m_nFirstYear4Upload = m_nLastYear4Upload = m_nYear;
                    m_nPageYear4Upload = m_nFirstYear4Upload;
                    m_bUploadCover = true;
                    m_nYearCover = m_nYear;

                    m_nFirstPage4Upload = 1;
                    m_nLastPage4Upload = 19;

                    m_nPage4Upload = m_nFirstPage4Upload;
                }

                // zunächst alle Seiten aus dem Kalender laden
                CanvasBinding.Visibility = Visibility.Collapsed;
                // Guides, the binding canvas and object selection are hidden, and the date control
                // is flagged before the pages are loaded, so the pages are taken without editing
                // aids.
                MakeSmartGuidesVisible(false);
                DeactivateAllObjects();
                m_DateControl.m_bUploadRunning = true;
                UpdateActivation(true);
                CanvasPage.UpdateLayout();
                // A full collection runs before the page loading begins.
                System.GC.Collect();
                // LoadPage4Upload starts from m_nPage4Upload and m_nPageYear4Upload as set above.
                // This method does no more work after the call.
                LoadPage4Upload();

            }
            catch (Exception ex)
            {
                // Every exception thrown in the try block, whether from the network, a cast or
                // string handling, gets this connection message with ex.Message, followed by
                // UploadEnd(false).
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Verbindung zum Server kann nicht hergestellt werden.\nFehlerbeschreibung:\n" + ex.Message, "Übertragungsfehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UploadEnd(false);
            }
        }
    }
}
