/*
 * Builds an order record from the address, product and price fields, delivers it, and then starts
 * rendering the calendar or collage pages one at a time. SendOrder validates the period and
 * default objects and locks most of the editor. It then writes the order data as indented XML into
 * memory and either saves it to a local folder or creates an order folder on the FTP server and
 * uploads it there. Finally it sets the shared page and year counters (m_nPage4Upload,
 * m_nPageYear4Upload, the first and last bounds and the cover flags) and calls LoadPage4Upload.
 * LoadPage4Upload reads those counters, moves on to the next year when a year's pages are done,
 * derives the image file name and selects and renders that page in the editor.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;
using System.Xml;
using Ical.Net;
using Microsoft.Win32;
using Ical.Net.Serialization;
using WinSCP;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Runs the whole order start-up in one try block, so any exception on the way ends in the
        /// same "cannot connect to server" message and UploadEnd(false), whatever step threw. Each
        /// early exit after the state reset also calls UploadEnd(false), except the CheckTimespan
        /// failure, which only clears m_bUploadRunning.
        /// </summary>
        private void SendOrder()
        {
            try
            {
                // These ServicePointManager settings are process-wide and apply to the
                // FtpWebRequest calls below. TLS 1.2 is the only protocol offered when SSL is
                // switched on for a request.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                // Resets the progress panel, byte counters and upload flags before anything can
                // fail, so every exit path starts from a clean upload state.
                PanelUploadInfo.Children.Clear();
                m_nBytes2Upload = m_nBytesUploaded = 0;
                m_bUploadingFile = false;
                m_bUploadRunning = true;
                m_bCancelUpload = false;

                // When the period check fails, nothing has been disabled yet, so only the running
                // flag needs to be cleared before returning.
                if(!CheckTimespan())
                {
                    m_bUploadRunning = false;
                    return;
                }

                // Locks the address, period, layout, editor and tools tabs and the export and
                // print expanders. This stops the user from changing the project while pages are
                // rendered and sent. A zero width hides the editor tab button.
                ChangeHitTestVisible(false);
                this.TabItemAnschrift.IsEnabled     = false;
                this.TabItemZeitraum.IsEnabled      = false;
                this.TabLayout.IsEnabled            = false;
                this.TabEditor.IsEnabled            = false;
                TabOverview.Visibility              = Visibility.Collapsed;
                ButtonTabEditor.Width               = 0;
                this.ExpanderSaveAsImageFile.IsEnabled = false;
                this.ExpanderSaveAsImageFilesYear.IsEnabled = false;
                ExpanderPrintSelf.IsEnabled         = false;
                TabTools.IsEnabled                  = false;

                // Swaps the order panel for the upload progress container.
                ContainerUploadInfo.Visibility      = Visibility.Visible;
                PanelOrder.Visibility               = Visibility.Collapsed;

                this.Cursor = Cursors.Wait;
                // Lets the dispatcher process pending work so the wait cursor and the disabled
                // controls are shown before the longer steps run.
                DoEvents(true);

                // Saves the current month and year, because the failure branch below writes them
                // back into m_nMonth and m_nYear before re-rendering the page the user was on.
                int nMonth                          = m_nMonth;
                int nYear                           = m_nYear;

                // m_bCheckDefaultObjectsRunning is true only for the duration of
                // CheckDefaultObjects and is cleared on both the failure path and the success
                // path.
                m_bCheckDefaultObjectsRunning       = true;
                if(!CheckDefaultObjects())
                {
                    m_nMonth                        = nMonth;
                    m_nYear                         = nYear;
                    // Product types 10, 11 and 12 are page-based and are redrawn through
                    // GetPageCollage with the one-based page number. All other types are redrawn
                    // through the date selection.
                    if( m_nProductType.Equals(10) ||
                        m_nProductType.Equals(11) ||
                        m_nProductType.Equals(12) )
                    {
                        GetPageCollage(ComboPage.SelectedIndex + 1);
                    }
                    else
                    {
                        Date_SelectionChanged(true);
                    }
                    UploadEnd(false);
                    MessageBox.Show("Übertragung abgebrochen", "", MessageBoxButton.OK, MessageBoxImage.Information);
                    m_bCheckDefaultObjectsRunning = false;
                    return;
                }
                m_bCheckDefaultObjectsRunning       = false;


                // The local time is taken once, so every part of the timestamp in the order ID
                // comes from the same instant.
                DateTime     dateTime               = DateTime.Now;
                string  strMonth                    = dateTime.Month.ToString();
                // Each timestamp part is padded to two digits, for example month 3 becomes "03"
                // and minute 45 stays "45". This keeps the parts at a fixed width in the ID.
                if(dateTime.Month < 10)
                {
                    strMonth                        = "0" + strMonth;
                }
                string  strDay                      = dateTime.Day.ToString();
                if(dateTime.Day < 10)
                {
                    strDay                          = "0" + strDay;
                }
                string  strHour                     = dateTime.Hour.ToString();
                if(dateTime.Hour < 10)
                {
                    strHour                         = "0" + strHour;
                }
                string  strMinute                   = dateTime.Minute.ToString();
                if(dateTime.Minute < 10)
                {
                    strMinute                       = "0" + strMinute;
                }
                string strSecond                    = dateTime.Second.ToString();
                if(dateTime.Second < 10)
                {
                    strSecond                       = "0" + strSecond;
                }
                // The suffix defaults to "_MONATSKALENDER", so type 0 and any type not listed in
                // the switch get that suffix.
                string strProdukt                   = "_MONATSKALENDER";
                switch(m_nProductType)
                {
                    case 1:
                        {
                            strProdukt              = "_EWIGER_KALENDER";
                            break;
                        }
                    case 2:
                        {
                            strProdukt              = "_JAHRESKALENDER";
                            break;
                        }
                    case 3:
                        {
                            strProdukt              = "_2WOCHENKALENDER";
                            break;
                        }
                    case 4:
                        {
                            strProdukt              = "_WOCHENKALENDER";
                            break;
                        }
                    case 10:
                        {
                            strProdukt              = "_COLLAGE";
                            break;
                        }
                    case 11:
                        {
                            strProdukt              = "_PVC";
                            break;
                        }
                    case 12:
                        {
                            strProdukt              = "_GRUSSKARTE";
                            break;
                        }
                    case 20:
                        { 
                            strProdukt              = "_COUNTDOWNKALENDER";
                            break;
                        }
                }

                // The box suffix is appended after the type suffix, so a box calendar of type 2
                // ends in "_JAHRESKALENDER_BOX".
                if(m_bIsBoxCalendar)
                {
                    strProdukt                      += "_BOX";
                }

                // The order ID joins surname, first name and postcode with the padded timestamp,
                // "_DesignerW" and the product suffix. For example, a surname "Muster", first name
                // "Eva" and postcode "12345" with a box yearly calendar give
                // "Muster_Eva_12345_<year>_<MM>_<DD>_<hh>_<mm>_<ss>_DesignerW_JAHRESKALENDER_BOX".
                m_strOrderID                        = BoxNachname.Text + "_" + BoxVorname.Text + "_" + BoxPLZ.Text + "_" + dateTime.Year.ToString() + "_" + strMonth + "_" + strDay + "_" + strHour + "_" + strMinute + "_" + strSecond  + "_DesignerW" + strProdukt;
                // The "_More" and "_EXPRESS" markers are added in that order, so an order with
                // both ends in "_More_EXPRESS".
                if(CheckBox_MoreOrders.IsChecked == true)
                {
                    m_strOrderID                    += "_More";
                }

                if(CheckExpressversand.IsChecked == true)
                {
                    m_strOrderID                    += "_EXPRESS";
                }

                AddLog("Info.. [SendOrder] OrderID: " + m_strOrderID);

                // wir benoetigen OrderID als string ohne Sonderzeichen!

                m_strFolder4Upload                  = UmlauteErsetzen(m_strOrderID);
                // The folder name is the order ID after UmlauteErsetzen, with all spaces then
                // removed. For example, a surname "de Vries" gives a folder that starts with
                // "deVries_".
                m_strFolder4Upload                  = m_strFolder4Upload.Replace(" ", "");

                // Auftragsdaten erstellen

                MemoryStream ms                     = new MemoryStream();

                // stringPrice is reused for each of the four price fields written below.
                string stringPrice                  = "";

                // Settings for creation of xml in memory 

                XmlWriterSettings xmlSettings       = new XmlWriterSettings
                {
                    Encoding                        = new UTF8Encoding(false),
                    ConformanceLevel                = ConformanceLevel.Document,
                    Indent                          = true
                };

                // Auftragsdaten
                using (XmlWriter xmlWriter = XmlWriter.Create(ms, xmlSettings))
                {
                    // The document has a single root "auftrag" holding the order ID, a
                    // "kundendaten" block and a "rechnungsposten" block. Each WriteStartElement is
                    // matched by a WriteEndElement further down.
                    xmlWriter.WriteStartElement("auftrag");

                    xmlWriter.WriteElementString("auftrags_id", m_strOrderID);

                    xmlWriter.WriteStartElement("kundendaten");

                    // The salutation combo items are cast to string. BoxLand and BoxLandLief call
                    // ToString on the selected item, so an empty country selection throws here and
                    // ends in the outer catch.
                    xmlWriter.WriteElementString("anrede", (string)(ComboAdresseAnrede.SelectedItem));
                    xmlWriter.WriteElementString("vorname", BoxVorname.Text);
                    xmlWriter.WriteElementString("name", BoxNachname.Text);
                    xmlWriter.WriteElementString("adress_zusatz", BoxZusatz.Text);
                    xmlWriter.WriteElementString("strasse", BoxStrasse.Text);
                    xmlWriter.WriteElementString("hausnummer", BoxHausnummer.Text);
                    xmlWriter.WriteElementString("land", BoxLand.SelectedItem.ToString());
                    xmlWriter.WriteElementString("PLZ", BoxPLZ.Text);
                    xmlWriter.WriteElementString("ort", BoxOrt.Text);
                    xmlWriter.WriteElementString("email", BoxMail.Text);

                    xmlWriter.WriteElementString("liefer_anrede", (string)(ComboAdresseAnredeLief.SelectedItem));
                    xmlWriter.WriteElementString("liefer_vorname", BoxVornameLief.Text);
                    xmlWriter.WriteElementString("liefer_name", BoxNachnameLief.Text);
                    xmlWriter.WriteElementString("liefer_adress_zusatz", BoxZusatzLief.Text);
                    xmlWriter.WriteElementString("liefer_strasse", BoxStrasseLief.Text);
                    xmlWriter.WriteElementString("liefer_hausnummer", BoxHausnummerLief.Text);
                    xmlWriter.WriteElementString("liefer_land", BoxLandLief.SelectedItem.ToString());
                    xmlWriter.WriteElementString("liefer_PLZ", BoxPLZLief.Text);
                    xmlWriter.WriteElementString("liefer_ort", BoxOrtLief.Text);
                    // The delivery-address and pick-up flags are written as "Ja" or "Nein" from
                    // the radio buttons. An indeterminate (null) radio state counts as "Nein".
                    xmlWriter.WriteElementString("is_lieferanschrift", RadioLief02.IsChecked == true ? "Ja" : "Nein");
                    xmlWriter.WriteElementString("is_selbstabholer", RadioLief03.IsChecked == true ? "Ja" : "Nein");

                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteStartElement("rechnungsposten");

                    // strProdukt is reused here for the invoice label. The order-ID suffix has
                    // already been consumed, so overwriting it is harmless.
                    strProdukt                      = "Fotokalender "; 
                    
                    if(m_nProductType.Equals(10))
                    {
                        strProdukt                  = "Fotocollage ";
                    }
                    if(m_nProductType.Equals(11))
                    {
                        strProdukt                  = "Plastikkarte ";
                    }
                    if(m_nProductType.Equals(12))
                    {
                        // For greeting cards, m_nCardType 0 to 3 selects one- or two-sided, flat
                        // or folded. Any other value keeps "Fotokalender ". The else-if chain
                        // means the box label is used only when the type is neither 12 nor 20.
                        switch(m_nCardType)
                        {
                            case 0:
                                {
                                    strProdukt      = "Grußkarte einseitig ";
                                    break;
                                }
                            case 1:
                                {
                                    strProdukt      = "Klappkarte einseitig ";
                                    break;
                                }
                            case 2:
                                {
                                    strProdukt      = "Grußkarte zweiseitig ";
                                    break;
                                }
                            case 3:
                                {
                                    strProdukt      = "Klappkarte zweiseitig ";
                                    break;
                                }
                        }
                    }
                    else if(m_nProductType.Equals(20))
                    {
                        strProdukt                  = "Countdown-Kalender ";
                    }
                    else if(m_bIsBoxCalendar)
                    {
                        strProdukt                  = "Rahmenbox-Kalender ";
                    }

                    // m_strProdukt starts as the label plus page size, for example "Fotocollage "
                    // and "20x30" give "Fotocollage 20x30 cm". Later steps append to it, with
                    // "<br/>" between lines, in parallel with the XML.
                    m_strProdukt                    = strProdukt + m_strPageSize + " cm";
                    xmlWriter.WriteElementString("bezeichnung", m_strProdukt);
                    string strPapier                = "";
                    // The eco calendar item forces the paper text " AlbumPapier" for every type
                    // except greeting cards. Otherwise the paper is the Content of the selected
                    // ComboPaper item. The value also goes into "oberflaeche" below.
                    if(ComboItemCalendarEco.IsSelected && !m_nProductType.Equals(12))
                    {
                        strPapier                   = " AlbumPapier";
                    }
                    else
                    {
                        strPapier                   = ((ComboBoxItem)ComboPaper.SelectedItem).Content.ToString();
                    }
                    if(!m_nProductType.Equals(11)) // bei Plastikkarte nicht anzeigen
                    {
                        m_strProdukt                = m_strProdukt + " " + strPapier;
                    }
                    // Only calendar types below 10 that are not box calendars get a wall or desk
                    // kind. This is decided by RadioWandkalender alone.
                    if( m_nProductType < 10 && 
                        !m_bIsBoxCalendar)
                    {
                        xmlWriter.WriteElementString("kalender_art", RadioWandkalender.IsChecked == true ? "Wandkalender" : "Tischkalender");
                        m_strProdukt                += RadioWandkalender.IsChecked == true ? " Wandkalender" : " Tischkalender";
                    }
                    // strLastPage holds the first page written to "erste_seite" for calendars. It
                    // stays "0" only when a cover is printed and the cover year is not later than
                    // the start year. For example, with the cover checked, cover year equal to
                    // start year and start year 2030, the value is "0 / 2030"; without the cover
                    // and with start month 4, it is "4 / 2030".
                    string strLastPage              = "0";
                    if(m_nProductType.Equals(20))
                    {
                        // Countdown calendars encode first and last page as "0_12_" and "24_12_"
                        // plus the start and end year.
                        xmlWriter.WriteElementString("erste_seite", "0_12_" + RadioOrderYearStart.Value);
                        xmlWriter.WriteElementString("letzte_seite", "24_12_" + RadioOrderYearEnd.Value);
                    }
                    else if( m_nProductType.Equals(10) ||
                             m_nProductType.Equals(11) ||
                             m_nProductType.Equals(12) )
                    {
                        // Page-based products write the plain start and end page numbers.
                        xmlWriter.WriteElementString("erste_seite", "" + RadioOrderMonthStart.Value);
                        xmlWriter.WriteElementString("letzte_seite", "" + RadioOrderMonthEnd.Value);
                    }
                    else
                    {
                        if(CheckPrintCover.IsChecked != true || 
                           RadioOrderYearCover.Value > RadioOrderYearStart.Value)
                        {
                           strLastPage              = "" + RadioOrderMonthStart.Value;
                        }

                        xmlWriter.WriteElementString("erste_seite", strLastPage + " / " + RadioOrderYearStart.Value);
                        xmlWriter.WriteElementString("letzte_seite", "" + RadioOrderMonthEnd.Value + " / " + RadioOrderYearEnd.Value);
                    }
                    // The quantity is written to the XML and also appended to the summary line.
                    xmlWriter.WriteElementString("anzahl", "" + NumericAnzahlProducts.Value);
                    m_strProdukt                    += "<br/>Anzahl: " + NumericAnzahlProducts.Value;

                    // The binding is read from the selected item's Content, and box calendars
                    // override it with "keine". The "keine" text is compared below to decide
                    // whether a binding colour line is added to the summary.
                    string strBindung               = (ComboBindungUse.SelectedItem as ComboBoxItem).Content.ToString();
                    if(m_bIsBoxCalendar)
                    {
                        strBindung                  = "keine";
                    }
                    xmlWriter.WriteElementString("bindung_verwenden", strBindung);

                    if( !m_nProductType.Equals(11) && // bei Plastikkarte nicht anzeigen
                        !m_nProductType.Equals(12) &&
                        !m_bIsBoxCalendar)
                    {
                        m_strProdukt                += "<br/>Bindung: " + strBindung;
                    }        
                    // "bindung_zwei_teile" is written only while the two-part checkbox is visible,
                    // so the element is missing from the XML whenever that option is hidden.
                    Visibility b2Parts              = CheckBind2Parts.Visibility;
                    if(b2Parts.Equals(Visibility.Visible))
                    {
                        xmlWriter.WriteElementString("bindung_zwei_teile", CheckBind2Parts.IsChecked == true ? "Ja" : "Nein");
                    }

                    // The binding colour is always written to the XML, even with no binding. It
                    // only appears in the summary when a binding is used and the product is not a
                    // box calendar.
                    string strBindingColor          = (string)ComboBindungFarbe.SelectedItem;
                    xmlWriter.WriteElementString("bindung_farbe", strBindingColor);
                    if(!strBindung.Equals("keine") &&
                       !m_bIsBoxCalendar)
                    {
                        m_strProdukt                += "<br/>Farbe der Bindung: " + strBindingColor;
                    }        

                    // Box calendars add the outer and inner box colours, taken from the Tag of the
                    // selected items rather than their display text.
                    if(m_bIsBoxCalendar)
                    {
                        string strColor             = ((ComboBoxItem)ComboFarbeBoxAussen.SelectedItem).Tag.ToString();
                        xmlWriter.WriteElementString("farbe_box_aussen", strColor);
                        strColor                    = ((ComboBoxItem)ComboFarbeBoxInnen.SelectedItem).Tag.ToString();
                        xmlWriter.WriteElementString("farbe_box_innen", strColor);
                    }

                    xmlWriter.WriteElementString("oberflaeche", strPapier);

                    // bei BoxCalendar kein Deckfolie
                    bool bAddFolie = true;
                    // The matching sizes are checked in both orientations, so "30x61" and "61x30"
                    // both disable the cover film. For those sizes "folie" is always "Nein",
                    // whatever CheckFolie shows.
                    if( m_strPageSize.Equals("30x61") || m_strPageSize.Equals("61x30") ||     // BoxCalendar
                        m_strPageSize.Equals("41x61") || m_strPageSize.Equals("61x41") ||     // BoxCalendar
                        m_strPageSize.Equals("61x61") ||                                      // BoxCalendar
                        m_strPageSize.Equals("13x45") || m_strPageSize.Equals("45x13") ||     // Mousepad
                        m_strPageSize.Equals("15x45") || m_strPageSize.Equals("45x15") )      // Mousepad
                    {
                        bAddFolie = false;
                    }
                    if(bAddFolie)
                    {
                        xmlWriter.WriteElementString("folie", CheckFolie.IsChecked == true ? "Ja" : "Nein");
                    }
                    else
                    {
                        xmlWriter.WriteElementString("folie", "Nein");
                    }

                    if(!m_nProductType.Equals(11) && // bei Plastikkarte nicht anzeigen
                       !m_nProductType.Equals(12) &&
                       !m_bIsBoxCalendar)
                    {
                        m_strProdukt                += "<br/>transparente Deckfolie: " + (CheckFolie.IsChecked == true ? "Ja" : "Nein");
                    }        

                    // Each price field drops its last displayed character and turns decimal commas
                    // into points. For example, "19,90" followed by one trailing character becomes
                    // "19.90". A price text with no characters makes Substring throw, which ends
                    // in the outer catch.
                    stringPrice                     = TextProductPrice.Text;
                    stringPrice                     = stringPrice.Substring(0, stringPrice.Length - 1);
                    xmlWriter.WriteElementString("einzelpreis", stringPrice.Replace(",", "."));

                    stringPrice                     = TextPriceProducts.Text;
                    stringPrice                     = stringPrice.Substring(0, stringPrice.Length - 1);
                    xmlWriter.WriteElementString("gesamtpreis", stringPrice.Replace(",", "."));

                    stringPrice                     = TextPriceShipping.Text;
                    stringPrice                     = stringPrice.Substring(0, stringPrice.Length - 1);
                    xmlWriter.WriteElementString("versandkosten", stringPrice.Replace(",", "."));

                    stringPrice                     = TextPriceSum.Text;
                    stringPrice                     = stringPrice.Substring(0, stringPrice.Length - 1);
                    xmlWriter.WriteElementString("rechnungsbetrag", stringPrice.Replace(",", "."));

                    xmlWriter.WriteEndElement();

                    // This closes the root element. Flush pushes the buffered XML into the
                    // MemoryStream before the using block disposes the writer.
                    xmlWriter.WriteEndElement();

                    xmlWriter.Flush();
                }

                // Rewinds the stream and copies its whole content into a byte array. A single Read
                // call fills the array because the source is a MemoryStream.
                ms.Position                         = 0;
                byte [] fileContents                = new byte[ms.Length];
                ms.Read(fileContents, 0, fileContents.Length);

                // For local upload the XML overwrites or creates OrderData.xml directly in
                // m_strFolder4LocalStorage, and no server calls are made.
                if(m_bUploadLocal)
                {
                    using(var fs = new FileStream(m_strFolder4LocalStorage + "/OrderData.xml", FileMode.Create))
                    {
                        fs.Write(fileContents, 0, fileContents.Length);
                    }
                }
                else
                {
                    // Erstelle Auftrags-Verzeichnis

                    AddUploadInfoListBox("Erstelle Verzeichnis auf FTP-Server", 0);
                    AddLog("Info.. [SendOrder] Erstelle Verzeichnis auf FTP-Server: " + m_strServer + "/" + m_strFolder4Upload);
                    // The first request creates the order folder named by m_strFolder4Upload below
                    // m_strServer.
                    FtpWebRequest ftpRequest1       = (FtpWebRequest)FtpWebRequest.Create(m_strServer + "/" + m_strFolder4Upload);
                    // SSL is requested only when the server differs from this one address and
                    // CheckNoSSL is explicitly unchecked. A null check state also leaves SSL off.
                    if(!m_strServer.Equals("ftp://www.calendar-upload.example"))
                    {
                        if(CheckNoSSL.IsChecked == false)
                        {
                            ftpRequest1.EnableSsl   = true;
                        }
                    }
                    ftpRequest1.Method              = WebRequestMethods.Ftp.MakeDirectory;
                    ftpRequest1.Credentials         = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                    // Both FTP requests share m_strConnectionGroupName, which lets the framework
                    // group their connections together.
                    ftpRequest1.ConnectionGroupName = m_strConnectionGroupName;
                    // GetResponse throws a WebException for many FTP error replies. Those errors
                    // land in the outer catch rather than in the status check below.
                    FtpWebResponse ftpResponse1     = (FtpWebResponse)ftpRequest1.GetResponse();
                    string strMessage               = ftpResponse1.StatusDescription.Replace("\r\n", "");
                    // Only status 257 (PathnameCreated) counts as success for the folder creation.
                    // Any other returned status shows an error and ends the upload.
                    if(ftpResponse1.StatusCode.Equals(FtpStatusCode.PathnameCreated))
                    {
                        AddUploadInfoListBox("FTP status: " + ftpResponse1.StatusCode.ToString() + " " + strMessage, 1);
                        AddLog("Info.. [SendOrder] FTP status: " + ftpResponse1.StatusCode.ToString() + " " + strMessage);
                    }
                    else
                    {
                        // UploadEnd restores the controls and the upload flags before returning.
                        this.Cursor                 = Cursors.Arrow;
                        AddUploadInfoListBox("FTP status: " + ftpResponse1.StatusCode.ToString() + " " + strMessage, 2);
                        AddLog("FEHLER [SendOrder] FTP status: " + ftpResponse1.StatusCode.ToString() + " " + strMessage);
                        MessageBox.Show(Application.Current.MainWindow, "Das Verzeichnis auf dem Server konnte nicht erstellt werden:\n" + ftpResponse1.StatusCode.ToString() + " " + strMessage, "Fehler bei Datenübertragung",
                                                    MessageBoxButton.OK, MessageBoxImage.Error);
                        UploadEnd(false);
                        return;
                    }

                    // The response is closed only on the success path; the failure branch returns
                    // before reaching this line.
                    ftpResponse1.Close();
                    // ende


                    // Kundendaten erstellen

                    AddUploadInfoListBox("Erstelle Auftragsdaten", 0);
                    AddLog("Info.. [SendOrder] Erstelle Auftragsdaten");
                    // The second request uploads the in-memory XML bytes as OrderData.xml inside
                    // the newly created folder. It uses the same SSL, credential and
                    // connection-group settings as the first.
                    FtpWebRequest ftpRequest2       = (FtpWebRequest)FtpWebRequest.Create(m_strServer + "/" + m_strFolder4Upload + "/OrderData.xml");
                    if(!m_strServer.Equals("ftp://www.calendar-upload.example"))
                    {
                        if(CheckNoSSL.IsChecked == false)
                        {
                            ftpRequest2.EnableSsl   = true;
                        }
                    }
                    ftpRequest2.Method              = WebRequestMethods.Ftp.UploadFile;
                    ftpRequest2.Credentials         = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                    ftpRequest2.ConnectionGroupName = m_strConnectionGroupName;

                    // The request stream must be written and closed before GetResponse, because
                    // closing it completes the transfer that the response then reports on.
                    Stream requestStream = ftpRequest2.GetRequestStream();
                    requestStream.Write(fileContents, 0, fileContents.Length);
                    requestStream.Close();

                    FtpWebResponse ftpResponse2     = (FtpWebResponse)ftpRequest2.GetResponse();
                    strMessage                      = ftpResponse2.StatusDescription.Replace("\r\n", "");
                    // Only status 226 (ClosingData), sent after a completed transfer, counts as a
                    // successful upload.
                    if(ftpResponse2.StatusCode.Equals(FtpStatusCode.ClosingData))
                    {
                        AddUploadInfoListBox("FTP status: " + ftpResponse2.StatusCode.ToString() + " " + strMessage, 1);
                        AddLog("Info.. [SendOrder] FTP status: " + ftpResponse2.StatusCode.ToString() + " " + strMessage);
                    }
                    else
                    {
                        this.Cursor                 = Cursors.Arrow;
                        AddUploadInfoListBox("FTP status: " + ftpResponse2.StatusCode.ToString() + " " + strMessage, 2);
                        AddLog("FEHLER.. [SendOrder] FTP status: " + ftpResponse2.StatusCode.ToString() + " " + strMessage);
                        MessageBox.Show(Application.Current.MainWindow, "Auftragsdatei konnte nicht übertragen werden:\n" + ftpResponse2.StatusCode.ToString() + " " + strMessage, "Fehler bei Datenübertragung",
                                                    MessageBoxButton.OK, MessageBoxImage.Error);
                        UploadEnd(false);
                        return;
                    }
                    ftpResponse2.Close();
                    // Ende Auftrag senden
                }
                // The stream and byte array are released here on the paths that reach this point,
                // before page rendering starts.
                ms.Close();

                fileContents                        = null;


                // Calendar types below 10 take the first and last year and month from the order
                // period controls. Uploading starts at the first month of the first year.
                if(m_nProductType < 10)
                {
                    m_nFirstYear4Upload                 = Convert.ToInt32(RadioOrderYearStart.Value);
                    m_nLastYear4Upload                  = Convert.ToInt32(RadioOrderYearEnd.Value);
                    m_nPageYear4Upload                  = m_nFirstYear4Upload;
                    m_bUploadCover                      = false;
                    if(CheckPrintCover.IsChecked == true)
                    {
                        m_bUploadCover                  = true;
                    }
                    m_nYearCover                        = Convert.ToInt32(RadioOrderYearCover.Value);
                    m_nFirstPage4Upload                 = Convert.ToInt32(RadioOrderMonthStart.Value);
                    // m_nLastPage4UploadLastYear keeps the end month of the final year.
                    // LoadPage4Upload switches to it once the counters reach the last year.
                    m_nLastPage4UploadLastYear          = Convert.ToInt32(RadioOrderMonthEnd.Value); // fuer das letzte Jahr wichtig
                    // Type 3 has two pages per month, so months are mapped to pages. For example,
                    // months 3 to 5 become pages 5 to 10, and a full year has 24 pages.
                    if(m_nProductType.Equals(3))         // Falscher Wert in den Kalendereigenschaften
                    {
                        m_nFirstPage4Upload             = m_nFirstPage4Upload * 2 - 1;
                        m_nLastPage4UploadLastYear      *= 2;

                        // When the order spans several years, the first year runs to its last page
                        // (24 here, 12 for other calendars). In a single-year order the first year
                        // already ends at the end month.
                        if (m_nFirstYear4Upload < m_nLastYear4Upload)
                        {
                            m_nLastPage4Upload          = 24;
                        }
                        else
                        {
                            m_nLastPage4Upload          = m_nLastPage4UploadLastYear;
                        }
                    }
                    else
                    {
                        // im mehrjährigen kalender ist das erste oder das letzte Jahr vielleicht keine volle Jahresangabe
                        if (m_nFirstYear4Upload < m_nLastYear4Upload)
                        {
                            m_nLastPage4Upload          = 12;
                        }
                        else
                        {
                            m_nLastPage4Upload          = m_nLastPage4UploadLastYear;
                        }
                    }
                    // m_nPage4Upload is the page counter that LoadPage4Upload reads. It starts at
                    // the first page of the first year.
                    m_nPage4Upload                      = m_nFirstPage4Upload;
                }
                else if( m_nProductType.Equals(10) ||
                         m_nProductType.Equals(11) ||
                         m_nProductType.Equals(12) )
                {
                    // Page-based products use the current year for both bounds, so the year never
                    // advances. Their pages run from the start to the end page controls, with no
                    // cover.
                    m_nLastYear4Upload                  = m_nFirstYear4Upload = m_nYear;
                    m_nPageYear4Upload                  = m_nFirstYear4Upload;
                    m_bUploadCover                      = false;
                    m_nFirstPage4Upload                 = Convert.ToInt32(RadioOrderMonthStart.Value);
                    m_nLastPage4Upload                  = Convert.ToInt32(RadioOrderMonthEnd.Value);
                    m_nPage4Upload                      = m_nFirstPage4Upload;
                }
                else if(m_nProductType.Equals(20))
                {
                    // Countdown-Kalender
                    m_nLastYear4Upload                  = m_nFirstYear4Upload = m_nYear;
                    m_nPageYear4Upload                  = m_nFirstYear4Upload;
                    // Countdown calendars always include a cover for the current year and always
                    // cover pages 1 to 19. This matches the 19 pages LoadPage4Upload uses for type
                    // 20.
                    m_bUploadCover                      = true;
                    m_nYearCover                        = m_nYear;
                    m_nFirstPage4Upload                 = 1;
                    m_nLastPage4Upload                  = 19;
                    m_nPage4Upload                      = m_nFirstPage4Upload;
                }
                // Binding graphics and smart guides are hidden and all objects deactivated, so
                // they do not appear on the rendered pages. m_DateControl is told an upload is
                // running before the first page is loaded.
                CanvasBinding.Visibility                = Visibility.Collapsed;
                MakeSmartGuidesVisible(false);
                DeactivateAllObjects();
                m_DateControl.m_bUploadRunning = true;
                UpdateActivation(true);
                CanvasPage.UpdateLayout();
                // A full garbage collection runs before the first page is rendered. The rendering
                // step is where LoadPage4Upload handles OutOfMemoryException.
                GC.Collect();

                // Only the first page is prepared here; the return value is not used.
                LoadPage4Upload();
            }
            catch(Exception exc)
            {
                // The message text speaks of a server connection for every exception, including
                // those from building the XML or saving locally.
                MessageBox.Show(Application.Current.MainWindow, "Verbindung zum Server kann nicht hergestellt werden.\nFehlerbeschreibung:\n" + exc.Message, "Übertragungsfehler",
                                            MessageBoxButton.OK, MessageBoxImage.Error);
                UploadEnd(false);
            }
        }

        /// <summary>
        /// Selects and renders the page named by m_nPage4Upload and m_nPageYear4Upload, and sets
        /// m_strFile4Upload for it. It returns false when the upload was cancelled or an exception
        /// occurred, in which case UploadEnd(false) has already been called. It returns true once
        /// the page is shown in the editor.
        /// </summary>
        private bool LoadPage4Upload()
        {
            try
            {
                // A cancel request is checked before any state changes, so a cancelled upload
                // touches no counters.
                if(m_bCancelUpload)
                {
                    UploadEnd(false);
                    return false;
                }

                // m_bProjectLoaded is cleared and m_bUploadingFile set before the page is
                // selected, and both stay that way when the method returns.
                m_bProjectLoaded                    = false;
                m_bUploadingFile                    = true;

                // nMaxPage is the number of pages in one year or document. Type 2 and any other
                // unlisted type keep 1. Type 4 uses m_nNumberOfWeeks, and types 10 and 11 use
                // m_nNrOfPages.
                int nMaxPage                        = 1;
                switch(m_nProductType)
                {
                    case 0:
                    case 1:
                        {
                            nMaxPage                = 12;
                            break;
                        }
                    case 3:
                        {
                            nMaxPage                = 24;
                            break;
                        }
                    case 4:
                        {
                            nMaxPage                = m_nNumberOfWeeks;
                            break;
                        }
                    case 10:
                    case 11:
                        {
                            nMaxPage                = m_nNrOfPages;
                            break;
                        }
                    case 12:
                        {
                            nMaxPage                = 1;
                            break;
                        }
                    case 20:
                        {
                            nMaxPage                = 19;
                            break;
                        }
                }

                // A counter one past the last page means the previous year is finished. If later
                // years remain, counting restarts at page 1 of the next year. For example, a
                // two-year monthly order at page 13 of its first year moves to page 1 of the
                // second year with m_nLastPage4Upload set to the final year's end month. In the
                // last year the counter is left unchanged.
                if(m_nPage4Upload == nMaxPage + 1)  // vorigen Monat oder Seite fertig
                {
                    if( m_nPageYear4Upload < m_nLastYear4Upload) // vorigen Monat, aber naechstes Jahr
                    {
                        m_nPage4Upload              = 1;
                        m_nPageYear4Upload++;
                        // Years between the first and last get a full nMaxPage pages, while the
                        // final year stops at m_nLastPage4UploadLastYear.
                        if(m_nPageYear4Upload < m_nLastYear4Upload)
                        {
                            m_nLastPage4Upload      = nMaxPage;
                        }
                        else
                        {
                            m_nLastPage4Upload      = m_nLastPage4UploadLastYear;
                        }
                    }
                }
                // Page numbers are padded to two digits for the file name, so page 7 becomes "07".
                string strPage4Upload               = m_nPage4Upload.ToString();
                if(m_nPage4Upload < 10)
                {
                    strPage4Upload                  = "0" + strPage4Upload;
                }

                // Byte counters are reset for every page, so progress is tracked per file.
                m_nBytes2Upload                     = m_nBytesUploaded = 0;

                // Collage and plastic card files use only the page number, for example "03.png".
                // Every other type, greeting cards included, prefixes the page year, for example
                // "<year>_03.jpg". The extension follows the PNG radio button, and JPG is used
                // otherwise.
                if(RadioUploadPNG.IsChecked == true)
                {
                    if( m_nProductType.Equals(10) ||
                        m_nProductType.Equals(11) )
                    {
                        m_strFile4Upload            = strPage4Upload + ".png";
                    }
                    else
                    {
                        m_strFile4Upload            = m_nPageYear4Upload.ToString() + "_" + strPage4Upload + ".png";
                    }
                }
                else
                {
                    if( m_nProductType.Equals(10) ||
                        m_nProductType.Equals(11) )
                    {
                        m_strFile4Upload            = strPage4Upload + ".jpg";
                    }
                    else
                    {
                        m_strFile4Upload            = m_nPageYear4Upload.ToString() + "_" + strPage4Upload + ".jpg";
                    }
                }
                AddUploadInfoTextBox("Lese Einstellungen: " + m_strFile4Upload, " ");

                if(m_bUploadLocal)
                {
                    AddUploadInfoListBox("Speichere " + m_strFile4Upload, 0);
                }
                else
                {
                    AddUploadInfoListBox("Übertrage " + m_strFile4Upload, 0);
                }

                // m_bHandleDateSelection is set false before each combo selection below and back
                // to true only after all of them. The page is then drawn explicitly by
                // GetPageCollage or Date_SelectionChanged.
                if(m_nProductType.Equals(20))
                {
                    m_bHandleDateSelection          = false;
                    // Countdown calendars use the page counter directly as the day index.
                    ComboDay.SelectedIndex = m_nPage4Upload;
                }
                else if(m_nProductType.Equals(10) || m_nProductType.Equals(11) || m_nProductType.Equals(12))
                {
                    m_bHandleDateSelection          = false;
                    // ComboPage is zero-based while the page counter is one-based, so page 1
                    // selects index 0.
                    ComboPage.SelectedIndex = m_nPage4Upload - 1;
                }
                else // Kalender
                {
                    m_bHandleDateSelection          = false;
                    // Calendars use the page counter directly as the month index. The year is then
                    // chosen by matching the item text to the page year; if no item matches, the
                    // year selection stays as it was.
                    ComboMonth.SelectedIndex        = m_nPage4Upload;

                    m_bHandleDateSelection          = false;
                    foreach(ComboBoxItem item in ComboYear.Items )
                    {
                        if(item.Content.ToString().Equals(m_nPageYear4Upload.ToString()))
                        {
                            ComboYear.SelectedItem  = item;
                            break;
                        }
                    }
                }
                m_bHandleDateSelection              = true;

                // The tab control is dimmed while the page renders.
                MainTabControl.Opacity              = 0.5;
                DoEvents(true);

                // The editor tab is re-enabled and selected so the page is built in the visible
                // editor. The background rectangle's corner radii are set to zero.
                TabEditor.IsEnabled                 = true;
                TabEditor.IsSelected                = true;
                m_RectangleBG.RadiusX = m_RectangleBG.RadiusY   = 0;
                // The one-based page number is passed to GetPageCollage, matching the ComboPage
                // index set above plus one.
                if( m_nProductType.Equals(10) ||
                    m_nProductType.Equals(11) ||
                    m_nProductType.Equals(12) )
                {
                    GetPageCollage(ComboPage.SelectedIndex + 1);
                }
                else
                {
                    Date_SelectionChanged(true);
                    m_DateControl.UpdateLayout();
                }

                // Forces layout of the page canvas and processes pending dispatcher work, so the
                // page is fully laid out when the method returns.
                CanvasPage.UpdateLayout();
                DoEvents(false);
            }
            catch (OutOfMemoryException exc)
            {
                // On a 32-bit build the memory error message also recommends the 64-bit version.
                // Either way the upload ends and false is returned.
                if(m_bIs32Bit)
                {
                    AddError("LoadPage4Upload", exc.Message + "\nBitte verwenden Sie die 64 Bit Version, um Speicherprobleme zu vermeiden.");
                }
                else
                {
                    AddError("LoadPage4Upload", exc.Message);
                }
                UploadEnd(false);
                return false;
            }
            catch(Exception exc)
            {
                // Any other exception shows the method name as the message text and the exception
                // text as the caption, then ends the upload.
                MessageBox.Show(Application.Current.MainWindow, "Fehler bei LoadPage4Upload", exc.Message);
                UploadEnd(false);
                return false;
            }
            return true;
        }

    }
}
