/*
 * Pages forward through a calendar or collage and adds, moves and removes collage pages. Each page
 * is stored in the project's CalendarSettings.xml in isolated storage as a block between
 * <page_YEAR_N> and </page_YEAR_N> lines, and its images are stored as images/image_YEAR_N_*
 * files. Moving and removing a page rewrite the XML line by line into CalendarSettingsTemp.xml,
 * copy that file over the original, and then rename the image files so the N values match again.
 * GetPageCollage loads an existing page or builds a new one and keeps ComboPage and m_nNrOfPages
 * in step. m_bHandleDateSelection works as a one-shot flag: when it is false, GetPageCollage sets
 * it back to true and returns without loading anything.
 */
using System;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.Toolkit;
using System.Windows.Threading;
using System.IO.Packaging;
using Renci.SshNet;
using System.IO.Ports;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;
using System.IO.IsolatedStorage;
using System.Windows.Markup;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using System.Management;
using Ical.Net;
using System.Xml.Serialization;
using System.ComponentModel;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;
namespace Designer {
public partial class MainWindow: Window
{
	private void PageForward_Click(object sender, RoutedEventArgs e)
	{
		// Paging is ignored until the window is initialised and a project is loaded; page
		// switching stays disabled from here until the end of the method.
		if (!m_bInitReady) return;
		if (!m_bProjectLoaded) return;
		EnableSeitenwechsel(false);
		// nNrMonths is the highest selection index that may still be stepped from. For example,
		// with product type 0 a ComboMonth index below 12 is incremented. Types 2 and any unlisted
		// type keep 1.
		int nNrMonths = 1;
		switch (m_nProductType)
		{
		case 0:	// Wandkalender schulfrei
		case 1:
			nNrMonths = 12;
			break;
		case 3:	// Kalenderbuch schulfrei
			nNrMonths = 24;
			break;
		case 4: // Wochenplaner schulfrei
		{
			nNrMonths = m_nNumberOfWeeks;
			break;
		}
		case 20: // Countdown
			nNrMonths = 19;
			break;
		case 2:
			break;
		}
		m_bHandleDateSelection = true;
		// Countdown (type 20) steps ComboDay instead of ComboMonth, so its index can reach 19.
		if (m_nProductType.Equals(20) && ComboDay.SelectedIndex < nNrMonths)
		{
			ComboDay.SelectedIndex++;
		}
		else if (m_nProductType.Equals(10))
		{
			SaveThumbnailImage();
			// Combo indexes start at 0 for page 1, so SelectedIndex + 2 is the next page number. A
			// page past the current count is created by GetPageCollage.
			GetPageCollage(ComboPage.SelectedIndex + 2);
		}
		else if (!m_nProductType.Equals(20) && ComboMonth.SelectedIndex < nNrMonths)
		{
			ComboMonth.SelectedIndex++;
		}
		else if (1 == m_nProductType)
		{
			MessageBox.Show(Application.Current.MainWindow, "Ewige Kalender können nur bis Dezember erstellt werden.", "", MessageBoxButton.OK, MessageBoxImage.Information);
		}
		else if (20 == m_nProductType)
		{
			MessageBox.Show(Application.Current.MainWindow, "Letzte Seite des Countdown-Kalenders erreicht.", "", MessageBoxButton.OK, MessageBoxImage.Information);
		}
		else if (4 == m_nProductType)
		{
			// In the weekly planner, reaching the end of the months moves to the next year if
			// there is one. The flag is cleared while the year changes, and AddMonthItems is
			// called before month index 0 is selected.
			if (ComboYear.SelectedIndex < ComboYear.Items.Count - 1)
			{
				m_bHandleDateSelection = false;
				ComboYear.SelectedIndex++;
				AddMonthItems();
				m_bHandleDateSelection = true;
				ComboMonth.SelectedIndex = 0;
				SetSchoolHolidays();
			}
		}
		else if (0 == m_nProductType || 3 == m_nProductType)
		{
			// Type 0 and type 3 roll over to the next year in the same way as type 4, but they do
			// not refill the month items.
			if (ComboYear.SelectedIndex < ComboYear.Items.Count - 1)
			{
				m_bHandleDateSelection = false;
				ComboYear.SelectedIndex++;
				m_bHandleDateSelection = true;
				ComboMonth.SelectedIndex = 0;
				SetSchoolHolidays();
			}
		}
		// No return happens after paging is disabled, so every path re-enables it unless an
		// exception escapes.
		EnableSeitenwechsel(true);
	}

	private void ButtonAddPage_Click(object sender, RoutedEventArgs e)
	{
		// Settings are saved before the new page is loaded and saved again afterwards, so both the
		// old page and the new page reach the XML. The new page number is always one past
		// m_nNrOfPages.
		SaveSettings2XML(m_strProjectName);
		int nNewPage = m_nNrOfPages + 1;
		GetPageCollage(nNewPage);
		SaveSettings2XML(m_strProjectName);
		ButtonRemovePage.Visibility = ((GetNumberOfPagesCollage() > 1) ?  Visibility.Visible : Visibility.Collapsed);
	}

	/// <summary>
	/// Moves page nPageNrSource to position nPageNrDest and shifts every page in between by one
	/// toward the freed slot. Only entries for m_nYear are touched.
	/// </summary>
	private void CollageChangePageNumber(int nPageNrSource, int nPageNrDest)
	{
		try	{
			this.Cursor = System.Windows.Input.Cursors.Wait; MainTabControl.Opacity = 0.5; InfoPanel.Visibility = Visibility.Visible; InfoPanel_Text.Text = "Bearbeite Einstellungen..."; DoEvents(true);
			string strFileOrig = m_strProjectName + "/CalendarSettings.xml";
			string strFileTemp = m_strProjectName  + "/CalendarSettingsTemp.xml";
			using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
			{
				using (IsolatedStorageFileStream newFile = storage.CreateFile(strFileTemp))
				{
					using (IsolatedStorageFileStream origFile = storage.OpenFile(strFileOrig, FileMode.Open, FileAccess.Read))
					{
						using (StreamWriter sw = new StreamWriter(newFile))
						{
							using (StreamReader sr = new StreamReader(origFile))
							{
								string line;
								// Each tag includes its closing '>', so page 1 does not match page
								// 10 or 12.
								string strSrcNew = "<page_"  + m_nYear.ToString() + "_" + nPageNrDest.ToString() + ">";
								string strDstNew = "</page_" + m_nYear.ToString() + "_" + nPageNrDest.ToString() + ">";
								string strSrcOld = "<page_"  + m_nYear.ToString() + "_" + nPageNrSource.ToString() + ">";
								string strDstOld = "</page_" + m_nYear.ToString() + "_" + nPageNrSource.ToString() + ">";
								while ((line = sr.ReadLine()) != null)
								{
									string strOut = line;
									// The moved page's own tags are replaced in place, which keeps
									// the rest of the line. The shift loops below emit just the
									// bare new tag, so any other text on that line is dropped. The
									// loop ranges never include the source number, so they cannot
									// overwrite this result.
									if (line.Contains(strSrcOld))	strOut = line.Replace(strSrcOld, strSrcNew);
									else if (line.Contains(strDstOld)) strOut = line.Replace(strDstOld, strDstNew);
									for (int i = nPageNrDest; i < nPageNrSource; i++)			// moving 6 to 3: 3 = 4, 4 = 5, 5 = 6
									{
										string strSrc = "<page_"  + m_nYear.ToString() + "_" + i.ToString() + ">";
										if (line.Contains(strSrc))  strOut = "<page_"  + m_nYear.ToString() + "_" + (i + 1).ToString() + ">";
										string strDst = "</page_" + m_nYear.ToString() + "_" + i.ToString() + ">";
										if (line.Contains(strDst))  strOut = "</page_" + m_nYear.ToString() + "_" + (i + 1).ToString() + ">";
									}
									for (int i = nPageNrSource + 1; i <= nPageNrDest; i++)	// moving 3 to 6: 4 = 3, 5 = 4, 6 = 5
									{
										string strSrc = "<page_"  + m_nYear.ToString() + "_" + i.ToString() + ">";
										if (line.Contains(strSrc))  strOut = "<page_"  + m_nYear.ToString() + "_" + (i - 1).ToString() + ">";
										string strDst = "</page_" + m_nYear.ToString() + "_" + i.ToString() + ">";
										if (line.Contains(strDst))  strOut = "</page_" + m_nYear.ToString() + "_" + (i - 1).ToString() + ">";
									}
									sw.WriteLine(strOut);
								}
								sr.Close();
							}
							sw.Flush();
							sw.Close();
						}
						origFile.Close();
					}
					newFile.Close();
				}
				InfoPanel_Text.Text = "Ändere Einstellungen...";
				DoEvents(true);
				try
				{
					// The temp file is copied over the original, and the temp file remains in
					// storage.
					if (storage.FileExists(strFileTemp))
						storage.CopyFile(strFileTemp, strFileOrig, true);
				}
				catch (Exception ex)
				{
					MessageBox.Show(Application.Current.MainWindow, "Fehler bei CollageChangePageNumber:\n" + ex.Message + "\n\nstorage.CopyFile(strFileTemp, strFileOrig, true).");
				}
				InfoPanel_Text.Text = "Verschiebe Bilder...";
				DoEvents(true);
				string strImageDir = m_strProjectName + "/images";
				// Image renaming runs in two phases. Every renamed file first gets a temp_ prefix,
				// so a new name cannot collide with a file that has not been moved yet. For
				// example, when moving 6 to 3, image_Y_6_a becomes temp_image_Y_3_a and
				// image_Y_3_b becomes temp_image_Y_4_b; only then are the prefixes stripped.
				string strSearchPattern = "/image_" + m_nYear.ToString() + "_" + nPageNrSource.ToString() + "_*";
				if (storage.DirectoryExists(strImageDir))
				{
					string[] fileNames = storage.GetFileNames(strImageDir + strSearchPattern);
					foreach (string strFileName in fileNames)
					{
						// Replace acts on every occurrence of "YEAR_N_" in the file name, not only
						// the first one.
						string strFileNameNew = strFileName.Replace(m_nYear.ToString() + "_" + nPageNrSource.ToString() + "_", m_nYear.ToString() + "_" + nPageNrDest.ToString() + "_");
						strFileNameNew = "temp_" + strFileNameNew;
						storage.MoveFile(strImageDir + "/" + strFileName, strImageDir + "/" + strFileNameNew);
					}
				}
				if (nPageNrDest < nPageNrSource)
				{
					if (storage.DirectoryExists(strImageDir))
					{
						for (int i = nPageNrDest; i < nPageNrSource; i++)			// move 6 to 3: 3 = 4, 4 = 5, 5 = 6
						{
							strSearchPattern = "/image_" + m_nYear.ToString() + "_" + i.ToString() + "_*";
							string[] fileNames = storage.GetFileNames(strImageDir + strSearchPattern);
							foreach (string strFileName in fileNames)
							{
								string strFileNameNew = strFileName.Replace(m_nYear.ToString() + "_" + i.ToString() + "_", m_nYear.ToString() + "_" + (i + 1).ToString() + "_");
								strFileNameNew = "temp_" + strFileNameNew;
								storage.MoveFile(strImageDir + "/" + strFileName, strImageDir + "/" + strFileNameNew);
							}
						}
					}
				}
				else if (nPageNrDest > nPageNrSource)
				{
					if (storage.DirectoryExists(strImageDir))
					{
						for (int i = nPageNrSource + 1; i <= nPageNrDest; i++)	// move 3 to 6: 4 = 3, 5 = 4, 6 = 5
						{
							strSearchPattern = "/image_" + m_nYear.ToString() + "_" + i.ToString() + "_*";
							string[] fileNames = storage.GetFileNames(strImageDir + strSearchPattern);
							foreach (string strFileName in fileNames)
							{
								string strFileNameNew = strFileName.Replace(m_nYear.ToString() + "_" + i.ToString() + "_", m_nYear.ToString() + "_" + (i - 1).ToString() + "_");
								strFileNameNew = "temp_" + strFileNameNew;
								storage.MoveFile(strImageDir + "/" + strFileName, strImageDir + "/" + strFileNameNew);
							}
						}
					}
				}
				// Strips the temp_ prefix, which completes every rename started above.
				if (storage.DirectoryExists(strImageDir))
				{
					strSearchPattern = "/temp_*";
					string[] fileNames = storage.GetFileNames(strImageDir + strSearchPattern);
					foreach (string strFileName in fileNames)
					{
						string strFileNameNew = strFileName.Replace("temp_", "");
						storage.MoveFile(strImageDir + "/" + strFileName, strImageDir + "/" + strFileNameNew);
					}
				}
				if (storage.DirectoryExists(strImageDir))
				{
					strSearchPattern = "/temp_*";
					string[] fileNames = storage.GetFileNames(strImageDir + strSearchPattern);
					foreach (string strFileName in fileNames)
					{
						string strFileNameNew = strFileName.Replace("temp_", "");
						storage.MoveFile(strImageDir + "/" + strFileName, strImageDir + "/" + strFileNameNew);
					}
				}
			}
			// Thumbnails are regenerated while the editor tab is selected, and the overview tab is
			// shown afterwards.
			TabEditor.IsSelected = true;
			DoEvents(true);
			SaveAllThumbnailImages();
			TabOverview.IsSelected = true;
		}
		catch (Exception ex) { AddError("CollageChangePageNumber", ex.Message); }
		// Runs after the catch, so the busy display is cleared even when an exception occurred.
		EndBusyInfo();
	}

	private void ButtonRemovePage_Click(object sender, RoutedEventArgs e)
	{
		try {
			// nPageCnt is the one-based number of the selected page. Nothing changes unless the
			// user confirms with OK.
			int nPageCnt = ComboPage.SelectedIndex + 1;
			MessageBoxResult mResult = MessageBox.Show(Application.Current.MainWindow, "Möchten Sie die Seite " + nPageCnt.ToString() + " wirklich löschen?", "Seite löschen", MessageBoxButton.OKCancel, MessageBoxImage.Question);
			if (mResult == MessageBoxResult.OK)
			{
				this.Cursor = System.Windows.Input.Cursors.Wait; MainTabControl.Opacity = 0.5; InfoPanel.Visibility = Visibility.Visible; InfoPanel_Text.Text = "Bearbeite Einstellungen..."; DoEvents(true);
				string strFileOrig = m_strProjectName + "/CalendarSettings.xml";
				string strFileTemp = m_strProjectName  + "/CalendarSettingsTemp.xml";
				using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
				{
					using (IsolatedStorageFileStream newFile = storage.CreateFile(strFileTemp))
					{
						using (IsolatedStorageFileStream origFile = storage.OpenFile(strFileOrig, FileMode.Open, FileAccess.Read))
						{
							using (StreamWriter sw = new StreamWriter(newFile))
							{
								using (StreamReader sr = new StreamReader(origFile))
								{
									string line;
									// bCopy turns false before the page's start line is written
									// and true only after its end line has been tested. As a
									// result, the removed block is dropped including both tag
									// lines.
									bool bCopy = true;
									while ((line = sr.ReadLine()) != null)
									{
										string strOut = line;
										string strPage = "<page_" + m_nYear.ToString() + "_" + nPageCnt.ToString() + ">";
										string strEndPage = "</page_" + m_nYear.ToString() + "_" + nPageCnt.ToString() + ">";
										if (line.Contains(strPage)) bCopy = false;
										if (line.Contains("lastOpened"))
											strOut = "  <lastOpened>201401</lastOpened>";
										// Later pages move down by one; for example, when page 2
										// of 4 is removed, page_Y_3 becomes page_Y_2 and page_Y_4
										// becomes page_Y_3. Only pages up to nPageCnt + 99 are
										// renumbered, and a matching line becomes the bare tag.
										for (int i = 1; i < 100; i++)
										{
											string strSrcOld = "<page_" + m_nYear.ToString() + "_" + (nPageCnt + i).ToString() + ">";
											string strSrcNew = "<page_" + m_nYear.ToString() + "_" + (nPageCnt + i - 1).ToString() + ">";
											string strSrcOld2 = "</page_" + m_nYear.ToString() + "_" + (nPageCnt + i).ToString() + ">";
											string strSrcNew2 = "</page_" + m_nYear.ToString() + "_" + (nPageCnt + i - 1).ToString() + ">";
											if (line.Contains(strSrcOld))
												strOut = strSrcNew;
											if (line.Contains(strSrcOld2))
												strOut = strSrcNew2;
										}
										if (bCopy) sw.WriteLine(strOut);
										if (line.Contains(strEndPage)) bCopy = true;
									}
									sr.Close();
								}
								sw.Flush();
								sw.Close();
							}
							origFile.Close();
						}
						newFile.Close();
					}
					InfoPanel_Text.Text = "Ändere Einstellungen...";
					DoEvents(true);
					try
					{
						if (storage.FileExists(strFileTemp))
							storage.CopyFile(strFileTemp, strFileOrig, true);
					}
					catch (Exception ex)
					{
						MessageBox.Show(Application.Current.MainWindow, "Fehler bei ButtonRemovePage_Click:\n" + ex.Message + "\n\nstorage.CopyFile(strFileTemp, strFileOrig, true).");
					}
					InfoPanel_Text.Text = "Lösche Vorschaubilder...";
					DoEvents(true);
					// The thumbnail name uses the zero-padded m_nMonth, so year 2016 with month 3
					// gives 2016_03.jpg.
					string strMonth = m_nMonth.ToString();
					if (m_nMonth < 10) strMonth = "0" + strMonth;
					string strFileNameThumb = m_nYear.ToString() + "_" + strMonth + ".jpg";
					if (storage.FileExists(m_strProjectName + "/thumbs/" + strFileNameThumb))
						storage.DeleteFile(m_strProjectName + "/thumbs/" + strFileNameThumb);
					m_bUpdateControlsRunning = true;
					// Numbering closes the gap, so the last page number is the one that
					// disappears, and the last combo item is removed. m_bUpdateControlsRunning is
					// set during the removal.
					ComboPage.Items.RemoveAt(ComboPage.Items.Count-1);
					m_bUpdateControlsRunning = false;
					InfoPanel_Text.Text = "Lösche Bilder...";
					DoEvents(true);
					string strImageDir = m_strProjectName + "/images";
					string strSearchPattern = "/image_" + m_nYear.ToString() + "_" + nPageCnt.ToString() + "_*";
					// The removed page's images are deleted before any renaming starts.
					if (storage.DirectoryExists(strImageDir))
					{
						string[] fileNames = storage.GetFileNames(strImageDir + strSearchPattern);
						foreach (string strFileName in fileNames)
							storage.DeleteFile(strImageDir + "/" + strFileName);
					}
					if (storage.DirectoryExists(strImageDir))
					{
						InfoPanel_Text.Text = "Verschiebe Bilder...";
						DoEvents(true);
						// Pages are renamed in ascending order, so each target name (page n+i-1)
						// has already been freed by the previous step. This is why no temp_ phase
						// is needed here.
						for (int i = 1; i < 100; i++)
						{
							strSearchPattern = "/image_" + m_nYear.ToString() + "_" + (nPageCnt + i).ToString() + "_*";
							string[] fileNames = storage.GetFileNames(strImageDir + strSearchPattern);
							foreach (string strFileName in fileNames)
							{
								string strFileNameNew = strFileName.Replace(m_nYear.ToString() + "_" + (nPageCnt + i).ToString() + "_", m_nYear.ToString() + "_" + (nPageCnt + i - 1).ToString() + "_");
								storage.MoveFile(strImageDir + "/" + strFileName, strImageDir + "/" + strFileNameNew);
							}
						}
					}
				}
				// The page count is reduced and page 1 is selected with the flag cleared.
				// Thumbnails are then rebuilt.
				m_nNrOfPages -= 1;
				RadioOrderMonthEnd.Value = m_nNrOfPages;
				InfoPanel_Text.Text = "Lese Einstellungen...";
				DoEvents(true);
				m_nMonth = 1;
				m_bHandleDateSelection = false;
				ComboPage.SelectedIndex = 0;
				m_bHandleDateSelection = true;
				SaveAllThumbnailImages();
			}
		}
		catch (Exception ex) { AddError("ButtonRemovePage_Click", ex.Message); }
		EndBusyInfo();
	}

	private void GetPageCollage(int nPage) // Collage
	{
		// A one-shot skip: a false flag suppresses exactly one call and is reset to true for the
		// next one.
		if (false == m_bHandleDateSelection)
		{
			m_bHandleDateSelection = true;
			return;
		}
		try {
			bool bAdd = false;
			// The page number is stored in m_nMonth. The previous value is kept so that
			// CopyImagesIS can copy from the page that was loaded before.
			int nMonthSaved = m_nMonth;
			m_nMonth = nPage;
			if (IsPageInXML(m_nYear, nPage))
				GetSettingsFromXML("CalendarSettings.xml", false, true, false);
			else
			{
				if (NewPage_LayoutTemplate.IsChecked.Value == true) 	// Option two: Copy one of the templates for this product
				{
					// A .dwv template is unpacked and its settings are read from templates/temp.
					// Year and month are forced to fixed values first, and only m_nMonth is set
					// back to nPage afterwards, so m_nYear keeps the forced value.
					FileInfo fi = new FileInfo(m_strSelectedTemplate);
					if (fi.Extension.Equals(".dwv"))
					{
						m_nYear = 2016;
						m_nMonth = 1;
						OpenTemplateFromZip(m_strSelectedTemplate);
						string strDirFromRessource = "templates/temp";
						GetSettingsFromXML(strDirFromRessource + "/CalendarSettings.xml", true, false, true);
						m_nMonth = nPage;
						using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
						{
							string strImageDir = strDirFromRessource + "/images";
							if (storage.DirectoryExists(strImageDir))
							{
								foreach (string strFileImageFileName in storage.GetFileNames(strImageDir + "\\image_*.png"))
								{
									FileInfo fiImageFileName = new FileInfo(strFileImageFileName);
									string strFileNameRelative = fiImageFileName.Name;
									string strProjectDir = m_strProjectName + "/images";
									if (!storage.DirectoryExists(strProjectDir))
										storage.CreateDirectory(strProjectDir);
									// The fourth '_' part of the name without its extension
									// becomes the suffix. For example, image_2016_1_3.png splits
									// into image, 2016, 1, 3, and the file is copied as
									// image_<year>_<page>_3.png. A name with fewer than four parts
									// throws an exception, which the outer catch handles.
									string[] strExtension = fiImageFileName.Name.Substring(0, fiImageFileName.Name.Length - fiImageFileName.Extension.Length).Split('_');
									string strNewFileName = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + strExtension[3] + ".png";
									if (storage.FileExists(strNewFileName))
										storage.DeleteFile(strNewFileName);
									storage.CopyFile(strImageDir + "/" + strFileNameRelative, strNewFileName);
								}
							}
						}
					}
					else if (fi.Extension.Equals(".xml"))
						GetSettingsFromXML(m_strSelectedTemplate, true, false, true);
					GetVorgabenFromXML();
				}
				else if (NewPage_LayoutPage.IsChecked.Value == true)	// Option one: Copy all images from the Page currently loaded
					CopyImagesIS(nMonthSaved, nPage);
				// bAdd is set only for a page that was not in the XML and has a number above 1.
				// Creating page 1 therefore shows no message and does not update the order range.
				if (1 < nPage) bAdd = true;
			}
			// At most one combo item is added, so nPage is expected to be no more than the item
			// count plus one. m_nNrOfPages is then taken from the combo.
			if (ComboPage.Items.Count < nPage)
			{
				ComboBoxItem cbi = new ComboBoxItem();
				TextBlock tb = new TextBlock();
				tb.Text = nPage.ToString();
				cbi.Content = tb;
				ComboPage.Items.Add(cbi);
			}
			m_nNrOfPages = ComboPage.Items.Count;
			if (m_bHandleDateSelection)
				SaveUndoSettings();
			LoadImageFromTemp();
			m_bUpdateControlsRunning = true;
			// m_bUpdateControlsRunning is set while the selection changes. It is cleared after the
			// catch, so it is cleared even when an exception occurs.
			ComboPage.SelectedIndex = nPage - 1;
			if (bAdd)
			{
				MessageBox.Show(Application.Current.MainWindow, "Seite " + nPage.ToString() + " hinzugefügt.", "neue Seite", MessageBoxButton.OK, MessageBoxImage.Information);
				RadioOrderMonthStart.Maximum = RadioOrderMonthEnd.Maximum = m_nNrOfPages;
				RadioOrderMonthEnd.Value = m_nNrOfPages;
			}
			ButtonRemovePage.Visibility = ((GetNumberOfPagesCollage() > 1) ?  Visibility.Visible : Visibility.Collapsed);
			// set Visibility of PanelMonthThumbsData
			int nCount = 0;
			// Counting stops at the first null entry in ArrayMonthThumbs. The data panel is shown
			// only if at least one thumb before that entry is visible.
			foreach (MyMonthThumbControl m in ArrayMonthThumbs)
			{
				if (null == m) break;
				if (m.Visibility.Equals(Visibility.Visible)) nCount++;
			}
			PanelMonthThumbsData.Visibility = (nCount > 0 ? Visibility.Visible : Visibility.Collapsed);
			SetZoom();
		}
		catch (Exception ex) { AddError("GetPageCollage", ex.Message); }
		m_bUpdateControlsRunning = false;
	}

	/// <summary>
	/// Returns only 1 or 2, depending on whether page 2 exists in the XML, which is enough for the
	/// "more than one page" checks. When an error occurs it returns 1.
	/// </summary>
	private int GetNumberOfPagesCollage()	// Collage
	{
		int nRet = 1;
		try
		{
			nRet = (IsPageInXML(m_nYear, 2) ? 2 : 1);	// only if page 2 exists
		}
		catch (Exception ex) { AddError("GetNumberOfPagesCollage", ex.Message); }
		return nRet;
	}
}
}
