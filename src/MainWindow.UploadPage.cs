/*
 * Renders the editor canvas to an image for one page of an order and delivers it, either into a
 * local folder or by FTP to the server. On the FTP path the image is first written to a scratch
 * file in isolated storage and sent under a "temp_" name. It is then optionally checked by size
 * over HTTPS and finally renamed on the server. Shared fields drive the run: m_bCancelUpload is
 * checked between steps, and the page and year counters decide whether LoadPage4Upload is called
 * for the next page, for the cover, or whether UploadEnd finishes. Failures in the transfer, the
 * status, the size check or the rename pause and call LoadPage4Upload again for the same page.
 * Out-of-memory, web and other errors cancel the run and report.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Interop;
using System.IO.IsolatedStorage;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.ComponentModel;
using Xceed.Wpf.Toolkit;
using System.Runtime.CompilerServices;
using Ical.Net;
using Ical.Net.Calendars;
using Ical.Net.DataTypes;
using Ical.Net.Serialization;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Upload Bilder
        /// </summary>
        private void UploadPage()
        {
            AddLog("Info.. [UploadPage] Beginn der Funktion");
            // The editor tab is enabled, selected and laid out first, so CanvasPage has a measured
            // size and current content when it is rendered below. The tab is disabled again once
            // the bitmap exists.
            TabEditor.IsEnabled = true;
            TabEditor.IsSelected = true;
            CanvasPage.UpdateLayout();
            DoEvents(true);
            GC.Collect();
            try
            {
                // A cancel requested before this page starts ends the whole run through
                // UploadEnd(false), without writing any file.
                if (m_bCancelUpload)
                {
                    UploadEnd(false);
                    return;
                }
                AddUploadInfoTextBox("Generiere Bilddatei: " + m_strFile4Upload, " ");
                DoEvents(true);
                // The bitmap is created only on the first call and reused for every later page,
                // with its pixel size taken from the canvas at that moment. At 96 DPI one canvas
                // unit is one pixel, so an 800 × 1130 canvas gives an 800 × 1130 image.
                if (m_RenderTargetBitmap == null)
                {
                    m_RenderTargetBitmap = new RenderTargetBitmap(Convert.ToInt32(CanvasPage.Width), Convert.ToInt32(CanvasPage.Height), 96, 96, PixelFormats.Default);
                }
                m_RenderTargetBitmap.Render(CanvasPage);
                // Visuelles feedback
                this.TabOrder.IsSelected = true;
                // From here on the order tab is shown, with the editor disabled and a wait cursor,
                // while the page is written and sent.
                this.TabEditor.IsEnabled = false;
                this.MainTabControl.Opacity = 1;
                this.Cursor = Cursors.Wait;
                DoEvents(true);
                // Speicher aufräumen
                GC.Collect();
                // In local mode the image goes straight into m_strFolder4LocalStorage under the
                // upload file name, and FileMode.Create replaces any file of that name. No FTP
                // request, size check or rename takes place on this path.
                if (m_bUploadLocal)
                {  // Abspeichern im lokalen Dateisystem anstelle eines Ftp-Upload
                    using (var fileStream = new FileStream(m_strFolder4LocalStorage + "/" + m_strFile4Upload, FileMode.Create))
                    {
                        // PNG is chosen only when the radio button is checked. An unchecked or
                        // undetermined state gives a JPEG at the highest quality level of 100, and
                        // the FTP path below makes the same choice.
                        if (RadioUploadPNG.IsChecked == true)
                        {
                            BitmapEncoder encoder = new PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
                            encoder.Save(fileStream);
                        }
                        else
                        {
                            JpegBitmapEncoder jpegEncoder = new JpegBitmapEncoder();
                            jpegEncoder.QualityLevel = 100;
                            jpegEncoder.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
                            jpegEncoder.Save(fileStream);
                        }
                        fileStream.Close();
                    }
                    if (m_bCancelUpload)
                    {
                        return;
                    }
                    // When the current page and year equal the last ones, the run either switches
                    // to the cover, which is page 0 in m_nYearCover, or ends. For example, with
                    // pages 1 to 12 and a cover, page 12 leads to page 0. Page 0 then no longer
                    // equals the last page and ends through UploadEnd(true). Any other page moves
                    // on to the next page number in the same year.
                    if (m_nPage4Upload == m_nLastPage4Upload && m_nPageYear4Upload == m_nLastYear4Upload)
                    {
                        if (m_bUploadCover)
                        {
                            m_nPage4Upload = 0;
                            m_nPageYear4Upload = m_nYearCover;
                            // Each hand-over to the next page pauses the calling thread for two
                            // seconds before LoadPage4Upload is called.
                            System.Threading.Thread.Sleep(2000);
                            DoEvents(true);
                            // Cover hochladen
                            LoadPage4Upload();
                        }
                        else
                        {
                            UploadEnd(true);
                        }
                    }
                    else
                    {
                        if (m_nPage4Upload == 0)
                        {   // lokaler Upload in diesem Fall nur Cover -> Abbruch
                            UploadEnd(true);
                        }
                        else
                        {
                            m_nPage4Upload++;
                            System.Threading.Thread.Sleep(2000);
                            DoEvents(true);
                            LoadPage4Upload();
                        }
                    }
                    AddLog("Info.. [UploadPage] Ende der Funktion");
                    return;
                }

                // For the FTP path the image is first written to a fixed scratch file in the
                // per-user isolated store. The same name is overwritten for every page, and its
                // length is known before sending.
                if (RadioUploadPNG.IsChecked == true)
                {
                    m_strUploadFile = "upload.png";
                }
                else
                {
                    m_strUploadFile = "upload.jpg";
                }

                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream fs = isoStore.CreateFile(m_strUploadFile))
                    {
                        if (RadioUploadPNG.IsChecked == true)
                        {
                            var encoder = new PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
                            encoder.Save(fs);
                        }
                        else
                        {
                            JpegBitmapEncoder jpegEncoder = new JpegBitmapEncoder();
                            jpegEncoder.QualityLevel = 100;
                            jpegEncoder.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
                            jpegEncoder.Save(fs);
                        }
                        fs.Close();
                    }
                }
                this.TabOrder.IsSelected = true;



                // A cancel that arrives while the scratch file is being written stops here, before
                // any connection is opened.
                if (m_bCancelUpload)
                {
                    return;
                }

                AddUploadInfoTextBox("Übertrage " + m_strFile4Upload + ":", "");
                // The file is sent under a "temp_" prefix in the target folder. Only the rename
                // step further down gives it its final name, so that name appears on the server
                // only after a transfer whose status was accepted.
                var request = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload + "/temp_" + m_strFile4Upload);
                Byte[] buffer = new Byte[4096];
                try
                {
                    // SSL is switched on for every server except the one address compared here,
                    // and only when CheckNoSSL is explicitly unchecked. An undetermined checkbox
                    // state leaves SSL off, and the rename request repeats this rule.
                    if (m_strServer.Equals("ftp://www.upload-main.example") == false)
                    {   // Bei diesem Server gibt es diese Probleme nicht
                        if (CheckNoSSL.IsChecked == false)
                        {  // SSL einschalten
                            request.EnableSsl = true;
                        }
                    }

                    request.Method = WebRequestMethods.Ftp.UploadFile;
                    request.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                    // The upload and the later rename use the same ConnectionGroupName, so
                    // FtpWebRequest can place both requests in one connection group.
                    request.ConnectionGroupName = m_strConnectionGroupName;
                    Stream writeStream = request.GetRequestStream();
                    int readCount = 0;
                    // The sent-byte counter is reset for every page. m_nBytes2Upload keeps the
                    // scratch file length for the size check after the transfer.
                    m_nBytesUploaded = 0;
                    using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        if (isoStore.FileExists(m_strUploadFile))
                        {
                            using (IsolatedStorageFileStream readStream = isoStore.OpenFile(m_strUploadFile, FileMode.Open, FileAccess.Read))
                            {
                                AddUploadInfoTextBox("", " 0%");
                                m_nBytes2Upload = readStream.Length;
                                // The scratch file is copied in 4096-byte chunks, with progress
                                // shown after each one. A 10,000-byte file gives reads of 4096,
                                // 4096 and 1808 bytes, and then a read of 0 ends the loop. A
                                // cancel is noticed only after the current chunk has been written.
                                do
                                {
                                    readCount = readStream.Read(buffer, 0, 4096);
                                    if (readCount > 0)
                                    {
                                        writeStream.Write(buffer, 0, readCount);
                                        m_nBytesUploaded += readCount;
                                        AddUploadInfoTextBox("", m_nBytesUploaded.ToString() + " von " + m_nBytes2Upload.ToString() + " Bytes");
                                        DoEvents(false);
                                    }
                                    if (m_bCancelUpload)
                                    {
                                        break;
                                    }
                                } while (readCount != 0);
                                readStream.Close();
                                DoEvents(true);
                            }
                        }
                    }
                    // On cancel the partial upload stream is closed and DelteOrderFromServer is
                    // called before returning, with no retry and no change of page.
                    if (m_bCancelUpload == true)
                    {
                        AddUploadInfoTextBox("Übertragung abgebrochen", " ");
                        DoEvents(true);
                        writeStream.Close();
                        buffer = null;
                        DelteOrderFromServer();
                        return;
                    }

                    writeStream.Close();
                    buffer = null;
                }
                catch (Exception e)
                {
                    // Any failure while opening or writing the upload stream aborts the request
                    // and reports the error. After five seconds LoadPage4Upload is called with the
                    // page number unchanged, so the same page is sent again.
                    this.Cursor = null;
                    m_nBytesUploaded = 0;
                    buffer = null;
                    request.Abort();
                    AddUploadInfoListBox("Fehler: " + e.Message, 2);
                    AddUploadInfoListBox("Starte erneute Übertragung von " + m_strFile4Upload + "...", 1);
                    System.Threading.Thread.Sleep(5000);
                    LoadPage4Upload();
                    return;
                }


                // The response is read outside the inner try. A WebException here therefore
                // reaches the outer handler, which cancels the run instead of retrying.
                var response = (FtpWebResponse)request.GetResponse();

                // Line breaks are removed from the server's status text so it fits one list entry.
                string result = response.StatusDescription.Replace("\r\n", "");
                // Only ClosingData counts as success. Any other status closes the response and
                // retries the same page after two seconds.
                if (response.StatusCode.Equals(FtpStatusCode.ClosingData))
                {
                    AddUploadInfoListBox(m_strFile4Upload + " FTP response:  " + result, 1);
                }
                else
                {
                    response.Close();
                    m_nBytesUploaded = 0;
                    AddUploadInfoListBox("Fehler: " + result, 2);
                    AddUploadInfoListBox("Starte erneute Übertragung von " + m_strFile4Upload + "...", 1);
                    System.Threading.Thread.Sleep(2000);
                    // einen neuen Versuch starten
                    LoadPage4Upload();
                    return;
                }
                response.Close();
                request.Abort();

                // The size check maps the FTP server to the HTTPS address of the same temp_ file
                // and compares its Content-Length with the local length. A mismatch retries the
                // page. Any exception only reports that checking was not possible, and the run
                // continues with the rename.
                if (m_bVerifyUpload)
                {   //Upload verifizieren
                    Stream stream;
                    try
                    {
                        using (var client = new WebClient())
                        {
                            string strUrl = "";
                            if (m_strServer.Equals("ftp://host1.upload.example"))
                            {
                                strUrl = "https://www.portal1.example/designer_windows/" + m_strFolder4Upload + "/temp_" + m_strFile4Upload;
                            }
                            else if (m_strServer.Equals("ftp://host2.upload.example"))
                            {
                                strUrl = "https://www.portal2.example/designer_windows/" + m_strFolder4Upload + "/temp_" + m_strFile4Upload;
                            }
                            else if (m_strServer.Equals("ftp://host3.upload.example"))
                            {
                                strUrl = "https://www.portal3.example/designer_windows/" + m_strFolder4Upload + "/temp_" + m_strFile4Upload;
                            }
                            else if (m_strServer.Equals("ftp://www.upload-main.example"))
                            {
                                strUrl = "https://www.upload-main.example/orders/designer_windows01/" + m_strFolder4Upload + "/temp_" + m_strFile4Upload;
                            }
                            using (stream = client.OpenRead(strUrl))
                            {
                                // A missing Content-Length header converts to 0, which does not
                                // match the length of a non-empty file, so it is handled like a
                                // mismatch.
                                Int64 lBytes = Convert.ToInt64(client.ResponseHeaders["Content-Length"]);
                                if (m_nBytes2Upload.Equals(lBytes))
                                {
                                    AddUploadInfoListBox("Verifiziere Übertragung: " +
                                        "lokal " + m_nBytes2Upload.ToString() + " Bytes; " +
                                        "Server " + lBytes.ToString() + " Bytes " +
                                        "OK", 1);
                                }
                                else
                                {
                                    AddUploadInfoListBox("Verifiziere Übertragung: " +
                                        "lokal " + m_nBytes2Upload.ToString() + " Bytes; " +
                                        "Server " + lBytes.ToString() + " Bytes " +
                                        "FEHLER", 2);
                                    System.Threading.Thread.Sleep(2000);
                                    // einen neuen Versuch starten
                                    LoadPage4Upload();
                                    return;
                                }
                                stream.Close();
                            }
                        }
                        DoEvents(true);
                    }
                    catch (Exception eV)
                    {
                        AddUploadInfoListBox("Verifizierung nicht möglich ++ " + eV.Message, 2);
                    }
                }

                // neue Datei umbenennen
                try
                {
                    // The rename turns the temp_ file into the final file name, using the same SSL
                    // rule, credentials and connection group as the upload. If it fails, the whole
                    // page is uploaded again after two seconds.
                    AddUploadInfoListBox("Umbenenne Datei...", 0);
                    var requestR = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload + "/temp_" + m_strFile4Upload);
                    if (m_strServer.Equals("ftp://www.upload-main.example") == false)
                    {   // Bei diesem Server gibt es diese Probleme nicht
                        if (CheckNoSSL.IsChecked == false)
                        {  // SSL einschalten
                            requestR.EnableSsl = true;
                        }
                    }

                    requestR.Method = WebRequestMethods.Ftp.Rename;
                    requestR.RenameTo = m_strFile4Upload;
                    requestR.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
                    requestR.ConnectionGroupName = m_strConnectionGroupName;
                    var responseR = (FtpWebResponse)requestR.GetResponse();
                    string resultR = responseR.StatusDescription.Replace("\r\n", "");
                    AddUploadInfoListBox(resultR, 0);
                    responseR.Close();
                }
                catch (Exception e)
                {
                    AddUploadInfoListBox("Fehler: " + e.Message, 2);
                    AddUploadInfoListBox("Starte erneute Übertragung von " + m_strFile4Upload + "...", 1);
                    System.Threading.Thread.Sleep(2000);
                    // einen neuen Versuch starten
                    LoadPage4Upload();
                    return;
                }

                // Page and cover sequencing work as in the local branch, without the two-second
                // pauses.
                if (m_nPage4Upload == m_nLastPage4Upload && m_nPageYear4Upload == m_nLastYear4Upload)
                {
                    if (m_bUploadCover)
                    {
                        m_nPage4Upload = 0;
                        m_nPageYear4Upload = m_nYearCover;
                        // Cover hochladen
                        LoadPage4Upload();
                    }
                    else
                    {
                        UploadEnd(true);
                    }
                }
                else
                {
                    if (m_nPage4Upload == 0)
                    {
                        UploadEnd(true);
                    }
                    else
                    {
                        m_nPage4Upload++;
                        LoadPage4Upload();
                    }
                }
                AddLog("Info.. [UploadPage] Ende der Funktion");
            }
            catch (OutOfMemoryException oom)
            {
                // Out-of-memory, web and other unexpected errors all set m_bCancelUpload and reset
                // the cursor, so this method starts no further page. Only the message differs, and
                // a 64-bit hint is added when m_bIs32Bit is set.
                this.Cursor = null;
                m_bCancelUpload = true;
                if (m_bIs32Bit)
                {
                    AddError("UploadPage", oom.Message + "\nBitte verwenden Sie die 64 Bit Version, um Speicherprobleme zu vermeiden.");
                }
                else
                {
                    AddError("UploadPage", oom.Message);
                }
            }
            catch (WebException webEx)
            {
                this.Cursor = null;
                m_bCancelUpload = true;
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, webEx.Message, "UploadPage WebException ",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception e)
            {
                this.Cursor = null;
                m_bCancelUpload = true;
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, e.Message, "UploadPage",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
