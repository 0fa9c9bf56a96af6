/*
 * Exports the project's pages one at a time as PNG or JPEG images, either into a local folder or
 * by FTP to a server. LoadPage4Upload builds the file name from the shared counters m_nPage4Upload
 * and m_nPageYear4Upload, selects that page in the page or date combo boxes and has the editor
 * canvas draw it. UploadPage renders the canvas into a bitmap, then encodes it and either saves it
 * or transfers it, verifies it and renames it. After each page it moves the counters on and calls
 * LoadPage4Upload again, so the two methods chain through all pages until UploadEnd is called.
 * m_bCancelUpload is checked between steps to stop the chain.
 */
using Renci.SshNet;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Designer
{
	public partial class MainWindow : Window
	{
		#region Upload

		// Upload -> Page4Upload -> LoadPage4Upload
		private bool LoadPage4Upload()
		{
			try
			{
				// A cancel requested while the previous page was being handled ends the chain
				// here, before any counter or UI state is touched.
				if (m_bCancelUpload == true)
				{
					UploadEnd(false);
					return false;
				}

				m_bProjectLoaded = false;
				m_bUploadingFile = true;

				// z is the number of pages per year for the product type; types not listed keep 1.
				int z = 1;
				switch (m_nProductType)
				{
					case (byte)ProductIDs.ePhotoBook: z = 12; break;// NrOfPages
					case (byte)ProductIDs.eMyMagnet: z = 12; break; // NrOfPages
					case (byte)ProductIDs.eYearPlanner: z = 24; break;
					case (byte)ProductIDs.eWallPlanner: z = m_nNumberOfWeeks; break;
					case (byte)ProductIDs.eCollage: z = m_nNrOfPages; break;
					case (byte)ProductIDs.ePostcard: z = m_nNrOfPages; break;
					case (byte)ProductIDs.ePuzzle: z = 1; break;
					case (byte)ProductIDs.eSticker: z = 19; break; // 12 Monatsseiten + Vortitel + 6 Bilder
				}

				// When the counter has passed the last page of a year, it wraps to page 1 of the
				// next year if one remains. Example: a year planner has z = 24, so counter 25 with
				// a later year still to go becomes page 1 of year + 1.
				if (m_nPage4Upload == (z + 1)) // we reached last page + 1
				{
					if (m_nPageYear4Upload < m_nLastYear4Upload)
					{
						m_nPage4Upload = 1;
						m_nPageYear4Upload++;
						if (m_nPageYear4Upload < m_nLastPage4UploadLastYear)
						{
							// m_nLastPage4Upload is where UploadPage stops counting for the
							// current year: the full z pages, or the limit stored for the last
							// year.
							m_nLastPage4Upload = z;
						}
						else
						{
							m_nLastPage4Upload = m_nLastPage4UploadLastYear;
						}
					}
				}

				// Pads to two digits so file names sort correctly: page 7 gives "07", page 12
				// stays "12", and the cover page 0 gives "00".
				string strPage = m_nPage4Upload.ToString();
				if (m_nPage4Upload < 10)
				{
					strPage = "0" + strPage;
				}

				m_nBytes2Upload = 0;
				m_nBytesUploaded = 0;

				if (RadioUploadPNG.IsChecked.Value == true)
				{
					// Collage and postcard names carry only the page ("07.png"); all other
					// products prefix the year ("<year>_07.png"), because their pages repeat every
					// year.
					if (m_nProductType.Equals((byte)ProductIDs.eCollage) || m_nProductType.Equals((byte)ProductIDs.ePostcard))
					{
						m_strFile4Upload = strPage + ".png";
					}
					else
					{
						m_strFile4Upload = m_nPageYear4Upload.ToString() + "_" + strPage + ".png";
					}
				}
				else
				{
					if (m_nProductType.Equals((byte)ProductIDs.eCollage) || m_nProductType.Equals((byte)ProductIDs.ePostcard))
					{
						m_strFile4Upload = strPage + ".jpg";
					}
					else
					{
						m_strFile4Upload = m_nPageYear4Upload.ToString() + "_" + strPage + ".jpg";
					}
				}

				AddUploadInfoTextBox("Lese Einstellungen: " + m_strFile4Upload, " ");

				if (m_bUploadLocal == true)
				{
					AddUploadInfoListBox("Speichere " + m_strFile4Upload, 0);
				}
				else
				{
					AddUploadInfoListBox("Lese Einstellungen " + m_strFile4Upload, 0);
				}

				if (m_nProductType.Equals((byte)ProductIDs.eSticker) == true) // Sticker
				{
					// The flag is held false while the combos are set from code and set back to
					// true only after all selections are made. The page is then loaded explicitly
					// below instead.
					m_bHandleDateSelection = false;
					// Sticker and month combos are indexed by the page number as is, while
					// ComboPage is zero-based and gets page - 1.
					ComboDay.SelectedIndex = m_nPage4Upload;
				}
				else if (m_nProductType.Equals((byte)ProductIDs.eCollage) == true || m_nProductType.Equals((byte)ProductIDs.ePostcard) == true || m_nProductType.Equals((byte)ProductIDs.ePuzzle) == true) // Collage oder Postkarte
				{
					m_bHandleDateSelection = false;
					ComboPage.SelectedIndex = m_nPage4Upload - 1;
				}
				else // KWA, FKA
				{
					m_bHandleDateSelection = false;
					ComboMonth.SelectedIndex = m_nPage4Upload;

					m_bHandleDateSelection = false;
					// The year combo is matched by the text of each item, so the upload year must
					// be one of the listed entries; otherwise the selection stays unchanged.
					foreach (ComboBoxItem cbi in ComboYear.Items)
					{
						if (cbi.Content.ToString().Equals(m_nPageYear4Upload.ToString()) == true)
						{
							ComboYear.SelectedItem = cbi;
							break;
						}
					}
				}

				AddUploadInfoListBox(" Ferien: " + m_DateControl.m_bSchoolHolidays.ToString(), 0);

				m_bHandleDateSelection = true;

				// The tab control is dimmed while the page is built and rendered; UploadPage sets
				// the opacity back to 1 after rendering.
				MainTabControl.Opacity = 0.5;
				DoEvents(true);

				TabEditor.IsEnabled = true;
				TabEditor.IsSelected = true;

				m_RectangleBG.RadiusX = m_RectangleBG.RadiusY = 0;

				if (m_nProductType.Equals((byte)ProductIDs.eCollage) == true || m_nProductType.Equals((byte)ProductIDs.ePostcard) == true || m_nProductType.Equals((byte)ProductIDs.ePuzzle) == true)
				{
					// Adding 1 turns the zero-based index set above back into the page number.
					GetPageCollage(ComboPage.SelectedIndex + 1);
				}
				else // KWA, FKA
				{
					Date_SelectionChanged(true);
					m_DateControl.UpdateLayout();
				}

				// Layout is forced and pending UI work is processed so that the canvas is fully
				// measured and drawn before UploadPage renders it.
				DoEvents(true);
				CanvasPage.UpdateLayout();
				DoEvents(false);
				return true;
			}
			catch (OutOfMemoryException eOOM)
			{
				// On a 32-bit process the error text also advises the 64-bit version, since the
				// page bitmaps are large.
				if (m_bIs32Bit == true)
				{
					AddError("LoadPage4Upload", eOOM.Message + "\nBitte verwenden Sie die 64 Bit Version, um Speicherprobleme zu vermeiden.");
				}
				else
				{
					AddError("LoadPage4Upload", eOOM.Message);
				}
				UploadEnd(false);
				return false;
			}
			catch (Exception eLoadPage4Upload)
			{
				// Any other failure is shown in a dialog and ends the whole upload instead of
				// retrying.
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Fehler bei LoadPage4Upload", eLoadPage4Upload.Message);
				UploadEnd(false);
				return false;
			}
		}

		/// <summary>
		/// Renders and stores or sends the page that LoadPage4Upload prepared, then moves on to the
		/// next page, the cover or the end. Failed FTP steps restart the same page after a pause.
		/// </summary>
		private void UploadPage()
		{
			AddLog("Info.. [UploadPage] Beginn der Funktion");

			TabEditor.IsEnabled = true;
			TabEditor.IsSelected = true;

			CanvasPage.UpdateLayout();
			DoEvents(true);
			// Frees memory from the previous page before another full-size bitmap is rendered and
			// encoded.
			GC.Collect();

			try
			{
				if (m_bCancelUpload == true)
				{
					UploadEnd(false);
					return;
				}

				AddUploadInfoTextBox("Generiere Bilddatei: " + m_strFile4Upload, " ");
				DoEvents(true);

				if (m_RenderTargetBitmap == null)
				{
					// Created once at the canvas size and 96 DPI, then reused for every page. Each
					// page therefore has the size of the canvas at the time of the first render.
					m_RenderTargetBitmap = new RenderTargetBitmap(Convert.ToInt32(CanvasPage.Width), Convert.ToInt32(CanvasPage.Height), 96, 96, PixelFormats.Default);
				}
				m_RenderTargetBitmap.Render(CanvasPage);

				TabOrder.IsSelected = true;
				TabEditor.IsEnabled = false;

				MainTabControl.Opacity = 1;

				Cursor = Cursors.Wait;
				DoEvents(true);
				GC.Collect();

				if (m_bUploadLocal == true)
				{
					PngBitmapEncoder pngImage;
					JpegBitmapEncoder jpgImage;
					// FileMode.Create overwrites an existing file of the same name, so a repeated
					// export replaces earlier pages.
					using (FileStream stream = new FileStream(m_strFolder4LocalStorage + "/" + m_strFile4Upload, FileMode.Create))
					{
						if (RadioUploadPNG.IsChecked.Value == true)
						{
							pngImage = new PngBitmapEncoder();
							pngImage.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
							pngImage.Save(stream);
						}
						else
						{
							jpgImage = new JpegBitmapEncoder();
							// QualityLevel takes 1 to 100; 100 keeps the least compression loss.
							jpgImage.QualityLevel = 100;
							jpgImage.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
							jpgImage.Save(stream);
						}

						stream.Close();
					}

					if (m_bCancelUpload == true)
					{
						return;
					}

					// After the last page of the last year, the cover is exported as page 0 of
					// m_nYearCover if requested. Once page 0 itself is done, the export ends.
					// Otherwise the counter is incremented, and LoadPage4Upload wraps it into the
					// next year where needed.
					if (m_nPage4Upload == m_nLastPage4Upload && m_nPageYear4Upload == m_nLastYear4Upload)
					{
						if (m_bUploadCover == true)
						{
							m_nPage4Upload = 0;
							m_nPageYear4Upload = m_nYearCover;
							DoEvents(true);
							LoadPage4Upload();
						}
						else
						{
							UploadEnd(true);
						}
					}
					else if (m_nPage4Upload == 0)
					{
						UploadEnd(true);
					}
					else
					{
						m_nPage4Upload++;
						DoEvents(true);
						LoadPage4Upload();
					}
				} // end lokal
				else
				{
					// The encoded image goes to one fixed name in isolated storage, which is
					// overwritten for every page and then streamed to the server.
					if (RadioUploadPNG.IsChecked.Value == true)
					{
						m_strUploadFile = "upload.png";
					}
					else
					{
						m_strUploadFile = "upload.jpg";
					}

					using (IsolatedStorageFile f = IsolatedStorageFile.GetUserStoreForApplication())
					{
						using (IsolatedStorageFileStream stream = f.CreateFile(m_strUploadFile))
						{
							if (RadioUploadPNG.IsChecked.Value == true)
							{
								PngBitmapEncoder pngImage = new PngBitmapEncoder();
								pngImage.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
								pngImage.Save(stream);
							}
							else
							{
								JpegBitmapEncoder jpgImage = new JpegBitmapEncoder();
								jpgImage.QualityLevel = 100;
								jpgImage.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
								jpgImage.Save(stream);
							}

							stream.Close();
						}
					}

					TabOrder.IsSelected = true;

					if (m_bCancelUpload == true)
					{
						return;
					}

					AddUploadInfoTextBox("Übertrage " + m_strFile4Upload + ":", "");

					//create FtpWebRequest object from the Uri provided
					FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload + "/temp_" + m_strFile4Upload);

					byte[] bufferFtp = new byte[4096];

					try
					{
						// SSL is switched on for every server except the one compared here, unless
						// CheckNoSSL is ticked.
						if (m_strServer.Equals("ftp://www.shop-online.example") == false)
						{
							if (CheckNoSSL.IsChecked.Value == false)
							{
								ftpWebRequest.EnableSsl = true;
							}
						}

						ftpWebRequest.Method = WebRequestMethods.Ftp.UploadFile;

						ftpWebRequest.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
						// The rename request below uses the same connection group.
						ftpWebRequest.ConnectionGroupName = m_strConnectionGroupName;

						//get the request stream object
						System.IO.Stream requestStream = ftpWebRequest.GetRequestStream();

						int nBytesRead = 0;
						m_nBytesUploaded = 0;
						using (IsolatedStorageFile f = IsolatedStorageFile.GetUserStoreForApplication())
						{
							if (f.FileExists(m_strUploadFile) == true)
							{
								using (IsolatedStorageFileStream streamRead = f.OpenFile(m_strUploadFile, FileMode.Open, FileAccess.Read))
								{
									AddUploadInfoTextBox("", " 0%");
									m_nBytes2Upload = streamRead.Length;
									// The file is copied in chunks of 4096 bytes with a progress
									// update after each one. DoEvents keeps the window responsive
									// so that a cancel can be set during the loop, and the loop
									// ends at end of file or on cancel.
									do
									{
										nBytesRead = streamRead.Read(bufferFtp, 0, 4096);
										if (nBytesRead > 0)
										{
											requestStream.Write(bufferFtp, 0, nBytesRead);
											m_nBytesUploaded += nBytesRead;
											AddUploadInfoTextBox("", m_nBytesUploaded.ToString() + " von " + m_nBytes2Upload.ToString() + " Bytes");
											DoEvents(false);
										}
									}
									while (nBytesRead != 0 && m_bCancelUpload == false);

									streamRead.Close();
									DoEvents(true);
								}
							}
						}

						// On cancel the partial transfer is closed and DelteOrderFromServer is
						// called instead of continuing.
						if (m_bCancelUpload == true)
						{
							AddUploadInfoTextBox("Übertragung abgebrochen", " ");
							DoEvents(true);
							requestStream.Close();
							bufferFtp = null;
							DelteOrderFromServer();
							return;
						}

						requestStream.Close();

						bufferFtp = null;
					}
					catch (Exception eFTP)
					{
						Cursor = null;
						m_nBytesUploaded = 0;
						bufferFtp = null;
						// Any failure while opening or writing the FTP stream aborts the request.
						// After 5 seconds LoadPage4Upload rebuilds the same page, since the
						// counters were not advanced.
						ftpWebRequest.Abort();
						AddUploadInfoListBox("Fehler: " + eFTP.Message, 2);
						AddUploadInfoListBox("Starte erneute Übertragung von " + m_strFile4Upload + "...", 1);
						Thread.Sleep(5000);
						LoadPage4Upload();
						return;
					}

					//read the ftp response
					FtpWebResponse ftpwebResponse = (FtpWebResponse)ftpWebRequest.GetResponse();
					string statusdescription = ftpwebResponse.StatusDescription.Replace("\r\n", "");

					//if file upload is successful, ftp status code is: ClosingData and status description contains Transfer complete

					if (ftpwebResponse.StatusCode.Equals(FtpStatusCode.ClosingData) == true)
					{
						AddUploadInfoListBox(m_strFile4Upload + " FTP response:  " + statusdescription, 1);
					}
					else
					{
						ftpwebResponse.Close();

						m_nBytesUploaded = 0;
						AddUploadInfoListBox("Fehler: " + statusdescription, 2);
						AddUploadInfoListBox("Starte erneute Übertragung von " + m_strFile4Upload + "...", 1);
						Thread.Sleep(2000);
						LoadPage4Upload();
						return;
					}

					ftpwebResponse.Close();


					ftpWebRequest.Abort();

					// Verification downloads the uploaded temp file over HTTPS from the address
					// that matches the FTP server. It compares the Content-Length header with the
					// local file size; a mismatch retries the page.
					if (m_bVerifyUpload == true)
					{
						try
						{
							using (WebClient client = new WebClient())
							{
								string strReadPath = "";
								if (m_strServer.Equals("ftp://upload1.hosting.example") == true)
								{
									strReadPath = "https://www.shop1.example/designer_windows/" + m_strFolder4Upload + "/temp_" + m_strFile4Upload;
								}
								else if (m_strServer.Equals("ftp://upload2.hosting.example") == true)
								{
									strReadPath = "https://www.shop2.example/designer_windows/" + m_strFolder4Upload + "/temp_" + m_strFile4Upload;
								}
								else if (m_strServer.Equals("ftp://files3.example") == true)
								{
									strReadPath = "https://www.shop3.example/designer_windows/" + m_strFolder4Upload + "/temp_" + m_strFile4Upload;
								}
								else if (m_strServer.Equals("ftp://www.shop-online.example") == true)
								{
									strReadPath = "https://www.shop-online.example/orders/designer_windows01/" + m_strFolder4Upload + "/temp_" + m_strFile4Upload;
								}

								using (Stream stream = client.OpenRead(strReadPath))
								{
									long n = Convert.ToInt64(client.ResponseHeaders["Content-Length"]);

									if (m_nBytes2Upload.Equals(n) == true)
									{
										AddUploadInfoListBox("Verifiziere Übertragung: lokal " + m_nBytes2Upload.ToString() + " Bytes; Server " + n.ToString() + " Bytes OK", 1);
									}
									else
									{
										AddUploadInfoListBox("Verifiziere Übertragung: lokal " + m_nBytes2Upload.ToString() + " Bytes; Server " + n.ToString() + " Bytes FEHLER", 2);
										Thread.Sleep(2000);
										LoadPage4Upload();
										return;
									}

									stream.Close();
								}
							}
							DoEvents(true);
						}
						catch (Exception eVerify)
						{
							// If verification itself fails (for example the download is not
							// reachable), this is only logged and the page is still renamed and
							// counted as done.
							AddUploadInfoListBox("Verifizierung nicht möglich ++ " + eVerify.Message, 3);
						}
					}

					try
					{
						AddUploadInfoListBox("Umbenenne Datei...", 0);

						// Renames the temp file to its final name in the same folder; a failure
						// uploads the whole page again.
						FtpWebRequest rename = (FtpWebRequest)WebRequest.Create(m_strServer + "/" + m_strFolder4Upload + "/temp_" + m_strFile4Upload);
						if (m_strServer.Equals("ftp://www.shop-online.example") == false)
						{
							if (CheckNoSSL.IsChecked.Value == false)
							{
								rename.EnableSsl = true;
							}
						}
						rename.Method = WebRequestMethods.Ftp.Rename;
						rename.RenameTo = m_strFile4Upload;
						rename.Credentials = new NetworkCredential(m_strUser_Server, m_strPW_Server);
						rename.ConnectionGroupName = m_strConnectionGroupName;
						FtpWebResponse response = (FtpWebResponse)rename.GetResponse();
						statusdescription = response.StatusDescription.Replace("\r\n", "");
						AddUploadInfoListBox(statusdescription, 0);
						response.Close();
					}
					catch (Exception eRename)
					{
						AddUploadInfoListBox("Fehler: " + eRename.Message, 2);
						AddUploadInfoListBox("Starte erneute Übertragung von " + m_strFile4Upload + "...", 1);
						Thread.Sleep(2000);
						LoadPage4Upload();
						return;
					}


					// Same next-page, cover or end decision as for local export.
					if (m_nPage4Upload == m_nLastPage4Upload && m_nPageYear4Upload == m_nLastYear4Upload)
					{
						if (m_bUploadCover == true)
						{
							m_nPage4Upload = 0;
							m_nPageYear4Upload = m_nYearCover;
							LoadPage4Upload();
						}
						else
						{
							UploadEnd(true);
						}
					}
					else if (m_nPage4Upload == 0)
					{
						UploadEnd(true);
					}
					else
					{
						m_nPage4Upload++;
						LoadPage4Upload();
					}
				} // end !lokal
				AddLog("Info.. [UploadPage] Ende der Funktion");
			}
			catch (OutOfMemoryException eOOM)
			{
				Cursor = null;
				// Setting the cancel flag stops the page chain, because both methods check it
				// before doing further work.
				m_bCancelUpload = true;
				if (m_bIs32Bit == true)
				{
					AddError("UploadPage", eOOM.Message + "\nBitte verwenden Sie die 64 Bit Version, um Speicherprobleme zu vermeiden.");
				}
				else
				{
					AddError("UploadPage", eOOM.Message);
				}
			}
			catch (WebException eWeb)
			{
				Cursor = null;
				m_bCancelUpload = true;
				// Reached by web errors outside the inner try blocks, such as reading the upload
				// response, which are not retried. The upload is marked as cancelled.
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, eWeb.Message, "UploadPage WebException ", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
			catch (Exception eUploadPage)
			{
				Cursor = null;
				m_bCancelUpload = true;
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, eUploadPage.Message, "UploadPage", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}
		#endregion
	}
}
