/*
 * Exports the editor's CanvasPage as PNG, JPEG, BMP or PDF, and draws the non-printing decorations
 * shown around the page while editing. SaveAsImage renders the canvas into the shared
 * m_RenderTargetBitmap and encodes it. The single-page button handler calls it with one stream.
 * The year handler walks all of a product's pages and reloads each one through the page or date
 * combos, then either calls SaveAsImage per file or appends pages to one PDF itself. Both
 * exporters hide CanvasBinding and the smart guides while rendering and show them again
 * afterwards. DrawBinding fills CanvasBinding with border and ring shapes, and the remaining
 * methods size the smart guides, show fold-card labels that a timer removes, and step the zoom
 * level.
 */
namespace Designer
{
	using System;
	using System.IO;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using System.Windows.Controls;
    using System.Windows.Shapes;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Xceed.Wpf.Toolkit;
    using PdfSharp.Pdf;
    using PdfSharp.Drawing;
    using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

	//--------------------------------------------------------------------------------------------------
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Renders CanvasPage and writes it to stream in the format chosen by nEncoder: 0 PNG, 1
		/// JPEG, 2 BMP, 3 single-page PDF. On success the stream is closed and true is returned;
		/// any exception is passed to AddError and yields false. An nEncoder outside 0 to 3 writes
		/// nothing, but the stream is still closed and true is returned.
		/// </summary>
		private bool SaveAsImage(int nEncoder, Stream stream)
		{
			bool bResult = false;
			try
			{
				DoEvents(true);
				// Forces a garbage collection before the large render so memory held by earlier
				// exports can be reclaimed; an out-of-memory failure is caught below.
				GC.Collect();
				// Created only on first use, at the canvas size in pixels and 96 DPI so one WPF
				// unit is one pixel, then reused by later calls and by the year export.
				if(m_RenderTargetBitmap == null)
				{
					m_RenderTargetBitmap = new RenderTargetBitmap(Convert.ToInt32(CanvasPage.Width), Convert.ToInt32(CanvasPage.Height), 96.0, 96.0, PixelFormats.Default);
				}

				m_RenderTargetBitmap.Render(CanvasPage);

				if(nEncoder == 0)
				{
					PngBitmapEncoder encoder = new PngBitmapEncoder();
					encoder.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
					encoder.Save(stream);
					encoder.Frames.Clear();
				}
				else if(nEncoder == 1)
				{
					JpegBitmapEncoder encoder = new JpegBitmapEncoder();
					// 100 is the highest quality the JPEG encoder accepts.
					encoder.QualityLevel = 100;
					encoder.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
					encoder.Save(stream);
				}
				else if(nEncoder == 2)
				{
					BmpBitmapEncoder encoder = new BmpBitmapEncoder();
					encoder.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
					encoder.Save(stream);
				}
				else if(nEncoder == 3)
				{
					PdfDocument doc = new PdfDocument();
					doc.Info.Title = "SyriRel pdf export";
					PdfPage page = doc.AddPage();
					// A canvas wider than it is tall gives a landscape page; a square or taller
					// canvas gives portrait.
					if (CanvasPage.Width > CanvasPage.Height)
					{
						page.Orientation = PdfSharp.PageOrientation.Landscape;
					}
					else
					{
						page.Orientation = PdfSharp.PageOrientation.Portrait;
					}
					
					// The canvas pixel size is turned into millimetres at 300 DPI, or 260 DPI for
					// the three listed page sizes, then rounded to whole millimetres. For example,
					// 1200 px gives 1200 * 25.4 / 300 = 101.6, so the page is 102 mm.
					double dDPI = 300;
					if (m_sizePage.Equals(m_sizePage_61x41) || m_sizePage.Equals(m_sizePage_41x61) || m_sizePage.Equals(m_sizePage_61x61))
					{
						dDPI = 260;
					}

					double dWidth = Math.Round(CanvasPage.Width * 25.4 / dDPI, 0);
					double dHeight = Math.Round(CanvasPage.Height * 25.4 / dDPI, 0);

					page.Width = PdfSharp.Drawing.XUnit.FromMillimeter(dWidth);
					page.Height = PdfSharp.Drawing.XUnit.FromMillimeter(dHeight);
					 
					XGraphics gfx = XGraphics.FromPdfPage(page);
					// The bitmap passes through an in-memory PNG so PdfSharp can load it as an
					// XImage. The image is then stretched over the whole page, so it takes the
					// rounded page size.
					PngBitmapEncoder encoder = new PngBitmapEncoder();
					encoder.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
					MemoryStream pngStream = new MemoryStream();
					encoder.Save(pngStream);
					XImage img = XImage.FromStream(pngStream);
					gfx.DrawImage(img, 0, 0, page.Width, page.Height);
					
					doc.Save(stream);
					
				}
				// The caller's stream is closed here, so callers must not write to it afterwards.
				stream.Close();
				bResult = true;
			}
			catch(OutOfMemoryException outOfMemoryException)
			{
				// Clears the wait cursor set by the callers. In a 32-bit process, the logged
				// message adds a hint to use the 64-bit version.
				this.Cursor = null;
				if(m_bIs32Bit)
				{
					AddError("SaveAsImage", outOfMemoryException.Message + "\nBitte verwenden Sie die 64 Bit Version, um Speicherprobleme zu vermeiden.");
				}
				else
				{
					AddError("SaveAsImage", outOfMemoryException.Message);
				}
			}
			catch(Exception exception)
			{
				this.Cursor = null;
				AddError("SaveAsImage", exception.Message);
			}
			return bResult;
		}

		/// <summary>
		/// Exports the current page to one file chosen by the user. The ComboSavePageFormat index
		/// picks the dialog filter and is also passed to SaveAsImage as the encoder number, so the
		/// combo's item order must match 0 PNG, 1 JPEG, 2 BMP, 3 PDF.
		/// </summary>
		private void ButtonSaveAsImage_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				string sFilter = "Bilddateien (*.png)|*.png";
				string sDefaultExt = ".png";
				if (ComboSavePageFormat.SelectedIndex == 1)
				{
					sFilter = "Bilddateien (*.jpg)|*.jpg";
					sDefaultExt = ".jpg";
				}
				else if (ComboSavePageFormat.SelectedIndex == 2)
				{
					sFilter = "Bilddateien (*.bmp)|*.bmp";
					sDefaultExt = ".bmp";
				}
				else if (ComboSavePageFormat.SelectedIndex == 3)
				{
					sFilter = "pdf-Dateien (*.pdf)|*.pdf";
					sDefaultExt = ".pdf";
				}

				Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
				saveFileDialog.Filter = sFilter;
				saveFileDialog.DefaultExt = sDefaultExt;
				
				// The last export folder is kept in user settings and is offered again only if it
				// still exists.
				if(Directory.Exists(Properties.Settings.Default.Default_SaveAsImage))
				{
					saveFileDialog.InitialDirectory = Properties.Settings.Default.Default_SaveAsImage;
				}

				// ShowDialog returns a nullable bool; false means the dialog was cancelled.
				if(saveFileDialog.ShowDialog().Value == false)
				{
					return;
				}
				
				FileInfo fileInfo = new FileInfo(saveFileDialog.FileName);
				Properties.Settings.Default.Default_SaveAsImage = fileInfo.DirectoryName;
				Properties.Settings.Default.Save();
				
				this.Cursor = Cursors.Wait;
				this.Cursor = Cursors.Wait;

				// Dims the tabs, shows the info panel, marks m_DateControl as busy and switches to
				// the editor tab. DoEvents is then called so these changes are processed before
				// the blocking export.
				MainTabControl.Opacity = 0.5;
				InfoPanel.Visibility = Visibility.Visible;
				InfoPanel_Text.Text = "Generiere Bilddatei...";
				m_DateControl.m_bUploadRunning = true;
                TabEditor.IsSelected = true;
				DoEvents(true);
				
				// Square background corners, a hidden binding overlay and hidden smart guides
				// apply only while rendering; all three are restored after SaveAsImage returns.
				m_RectangleBG.RadiusX = m_RectangleBG.RadiusY = 0.0;
				CanvasBinding.Visibility = Visibility.Collapsed;
				MakeSmartGuidesVisible(false);

				// Deactivates all objects and refreshes activation before the canvas is rendered.
				DeactivateAllObjects();
				UpdateActivation(true);
				// OpenFile creates or overwrites the chosen file, and SaveAsImage closes the
				// stream.
				if(SaveAsImage(ComboSavePageFormat.SelectedIndex, saveFileDialog.OpenFile()))
				{
					EndBusyInfo();
					TabOrder.IsSelected = true;
					MessageBox.Show(Application.Current.MainWindow, "Die Seite wurde als Bilddatei gespeichert", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				}
				else
				{
					EndBusyInfo();
					TabOrder.IsSelected = true;
					MessageBox.Show(Application.Current.MainWindow, "Fehler beim Speichern als Bilddatei!", "", MessageBoxButton.OK, MessageBoxImage.Error);
				}

				CanvasBinding.Visibility = Visibility.Visible;
				MakeSmartGuidesVisible(true);

				// Restores the background corner radius: 30 for product type 11, 0 for every other
				// type.
				int nRadius = m_nProductType.Equals((byte)11) ? 30 : 0;
				m_RectangleBG.RadiusX = m_RectangleBG.RadiusY = nRadius;
				m_DateControl.m_bUploadRunning = false;
			}
			catch(Exception exception)
			{
				// Clears the busy display and logs the error.
				EndBusyInfo();
				AddError("ButtonSaveAsImage_Click", exception.Message);
			}
		}

		/// <summary>
		/// Exports every page of the selected year. For image formats, each page becomes a separate
		/// file in one folder. For PDF, the pages are collected into one document and written to a
		/// single chosen file. Each page is loaded by moving the page or date combos and calling
		/// the loading methods directly, then rendered the same way as the single-page export.
		/// </summary>
		private void ButtonSaveAsImagesYear_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				string sImageFormat = ".png";
				if (ComboSavePageFormatYear.SelectedIndex.Equals(1))
				{
					sImageFormat = ".jpg";
				}
				else if (ComboSavePageFormatYear.SelectedIndex.Equals(2))
				{
					sImageFormat = ".bmp";
				}
				else if (ComboSavePageFormatYear.SelectedIndex.Equals(3))
				{
					sImageFormat = ".pdf";
				}

				string sTargetDirectory = "";
				Microsoft.Win32.SaveFileDialog saveFileDialog = null;
				
				// Image formats need only a target folder. For PDF, a save dialog names the file;
				// its folder is remembered, and the file itself is opened only after all pages
				// have been added.
				if (!sImageFormat.Equals(".pdf"))
				{
					System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
					folderBrowserDialog.Description = "Zielverzeichnis für Bilddateien";
					if(Directory.Exists(Properties.Settings.Default.Default_SaveAsImagesYear))
					{
						folderBrowserDialog.SelectedPath = Properties.Settings.Default.Default_SaveAsImagesYear;
					}

					if(!folderBrowserDialog.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK))
					{
						return;
					}

					sTargetDirectory = folderBrowserDialog.SelectedPath;
				}
				else
				{
					saveFileDialog = new Microsoft.Win32.SaveFileDialog();
					saveFileDialog.Filter = "pdf-Dateien (*.pdf)|*.pdf";
					saveFileDialog.DefaultExt = ".pdf";
					if (Directory.Exists(Properties.Settings.Default.Default_SaveAsImagesYear))
					{
						saveFileDialog.InitialDirectory = Properties.Settings.Default.Default_SaveAsImagesYear;
					}
					if (!saveFileDialog.ShowDialog().Value)
					{
						return;
					}
					FileInfo fileInfo = new FileInfo(saveFileDialog.FileName);
					sTargetDirectory = fileInfo.DirectoryName;
				}

				// The year is parsed from the text of the selected ComboYearSaveAsImage item; text
				// that is not a number throws and ends in the catch below.
				int nYear = Convert.ToInt32(((ComboBoxItem)ComboYearSaveAsImage.SelectedItem).Content.ToString());
				
				MessageBoxResult messageBoxResult = MessageBox.Show(Application.Current.MainWindow, "Alle Seiten speichern?", "", MessageBoxButton.YesNo);
				if(!messageBoxResult.Equals(MessageBoxResult.Yes))
				{
					return;
				}
				// The folder is stored in the settings only after the user confirms.
				Properties.Settings.Default.Default_SaveAsImagesYear = sTargetDirectory;
				Properties.Settings.Default.Save();
				
				this.IsHitTestVisible = false;
				MainTabControl.Opacity = 0.5;
				InfoPanel.Visibility = Visibility.Visible;
				InfoPanel_Text.Text = "Generiere Bilddateien...";
				m_bHandleDateSelection = true;
				m_DateControl.m_bUploadRunning = true;
				this.Cursor = Cursors.Wait;
				DoEvents(true);
				TabEditor.IsEnabled = true;
                TabEditor.IsSelected = true;

				// Pages run from nFirstPage to nLastPage inclusive, and unlisted product types
				// keep the range 0 to 1. Type 0 gives 0 to 12, and type 1 gives the same range
				// with the year fixed to 2014. Type 3 gives 0 to 24, and type 4 runs up to
				// m_nNumberOfWeeks. Type 10 runs from 1 to m_nNrOfPages with the year fixed to
				// 2016, and type 20 gives 0 to 19.
				int nFirstPage = 0;
				int nLastPage = 1;
				switch(m_nProductType)
				{
					case (byte)0:
						nLastPage = 12;
						break;
					case (byte)1:
						nLastPage = 12;
						nYear = 2014;
						break;
					case (byte)3:
						nLastPage = 24;
						break;
					case (byte)4:
						nLastPage = m_nNumberOfWeeks;
						break;
					case (byte)10:
						nLastPage = m_nNrOfPages;
						nFirstPage = 1;
						nYear = 2016;
						break;
					case (byte)20:
						nLastPage = 19;
						break;
				}

				// PDF Dokument anlegen
				PdfDocument doc = new PdfDocument();
				doc.Info.Title = "SyriRel pdf export";

				// Alle Seiten
				for (int nPage = nFirstPage; nPage <= nLastPage; nPage++)
				{
					// Pages not found in the XML for this year are skipped. A message is shown
					// only for types 20 and 10. For type 20, page 0 is reported as the cover sheet
					// and page n as the (n + 5)th of December, so page 1 reads 6.Dezember.
					if(IsPageInXML(nYear, nPage) == false)
					{
						// The cursor and hit testing are reset so the message box can be used; the
						// cursor goes back to Wait before the next page is written.
						this.Cursor = null;
						this.IsHitTestVisible = true;
						if (m_nProductType.Equals((byte)20))
						{
							if(nPage.Equals(0))
							{
								MessageBox.Show(Application.Current.MainWindow, "Das Deckblatt wurde noch nicht bearbeitet.", "Bilddateien generieren", MessageBoxButton.OK, MessageBoxImage.Error);
							}
							else
							{
                                MessageBox.Show(Application.Current.MainWindow, "Die Seite " + (nPage + 5).ToString() + ".Dezember wurde noch nicht bearbeitet.", "Bilddateien generieren", MessageBoxButton.OK, MessageBoxImage.Error);
							}
						}
						else if (m_nProductType.Equals((byte)10))
						{
							MessageBox.Show(Application.Current.MainWindow, "Die Seite " + nPage.ToString()+" wurde noch nicht bearbeitet.", "Bilddateien generieren", MessageBoxButton.OK, MessageBoxImage.Error);
						}
						continue;
					}

					// m_bHandleDateSelection is cleared before each combo change and set again
					// just before the page is reloaded by an explicit call.
					m_bHandleDateSelection = false;
					
					if (m_nProductType.Equals((byte)20))
					{
						ComboDay.SelectedIndex = nPage;
						m_bHandleDateSelection = true;
						Date_SelectionChanged(false);
					}
					else if (m_nProductType.Equals((byte)10))
					{
						// Type 10 page numbers start at 1 while ComboPage indexes start at 0. So
						// page 3 selects index 2, and GetPageCollage receives 3 again.
						ComboPage.SelectedIndex = nPage-1;
						m_bHandleDateSelection = true;
						GetPageCollage(ComboPage.SelectedIndex+1);
					}
					else
					{
						// Other types use the page number as the month index and select the
						// ComboYear item whose text equals nYear. If no item matches, the previous
						// year selection stays.
						ComboMonth.SelectedIndex = nPage;
						m_bHandleDateSelection = false;
						foreach (ComboBoxItem item in ComboYear.Items)
						{
							if(item.Content.ToString().Equals(nYear.ToString()))
							{
								ComboYear.SelectedItem = item;
								break;
							}
						}
						m_bHandleDateSelection = true;
						Date_SelectionChanged(false);
					}

					// Every page waits five seconds on the UI thread before the canvas layout is
					// updated, so a 13-page year takes at least 65 seconds.
					m_DateControl.UpdateLayout();
					System.Threading.Thread.Sleep(5000);
					CanvasPage.UpdateLayout();
					// Hidden again before each render; they are shown again only after the loop
					// ends.
					CanvasBinding.Visibility = Visibility.Collapsed;
					MakeSmartGuidesVisible(false);

					DeactivateAllObjects();
					UpdateActivation(true);

					// Pads the page number to two digits: page 3 becomes 03 and page 12 stays 12.
					// The result is used in the status text and in file names.
					string sMonth = nPage.ToString();
					if(nPage < 10)
					{
						sMonth = "0"+sMonth;
					}

					if (!sImageFormat.Equals(".pdf"))
					{
						if (m_nProductType.Equals((byte)10))
						{
							InfoPanel_Text.Text = "Generiere Bilddateien: " + sMonth + sImageFormat;
						}
						else
						{
							InfoPanel_Text.Text = "Generiere Bilddateien: " + nYear.ToString() + "_" + sMonth + sImageFormat;
						}
						this.Cursor = Cursors.Wait;
						DoEvents(true);
						// Files are named <year>_<page><ext> in the chosen folder. This includes
						// type 10, even though its status text leaves the year out.
						// FileMode.Create overwrites existing files, and SaveAsImage closes the
						// stream.
						FileStream fileStream = new FileStream(sTargetDirectory + "/" + nYear.ToString() + "_" + sMonth + sImageFormat, FileMode.Create);
						SaveAsImage(ComboSavePageFormatYear.SelectedIndex, fileStream);
					}
					else
					{
						if (m_nProductType.Equals((byte)10))
						{
							InfoPanel_Text.Text = "Generiere pdf-Datei (" + sMonth + ")";
						}
						else
						{
							InfoPanel_Text.Text = "Generiere pdf-Datei (" + nYear.ToString() + "_" + sMonth + ")";
						}
						this.Cursor = Cursors.Wait;
						DoEvents(true);

						// neue PDF-Seite anlegen
						PdfPage page = doc.AddPage();
						if (CanvasPage.Width > CanvasPage.Height)
						{
							page.Orientation = PdfSharp.PageOrientation.Landscape;
						}
						else
						{
							page.Orientation = PdfSharp.PageOrientation.Portrait;
						}

						double dDPI = 300;
						if (m_sizePage.Equals(m_sizePage_61x41) || m_sizePage.Equals(m_sizePage_41x61) || m_sizePage.Equals(m_sizePage_61x61))
						{
							dDPI = 260;
						}

						double dWidth = Math.Round(CanvasPage.Width * 25.4 / dDPI, 0);
						double dHeight = Math.Round(CanvasPage.Height * 25.4 / dDPI, 0);

						page.Width = PdfSharp.Drawing.XUnit.FromMillimeter(dWidth);
						page.Height = PdfSharp.Drawing.XUnit.FromMillimeter(dHeight);

						if (m_RenderTargetBitmap == null)
						{
							m_RenderTargetBitmap = new RenderTargetBitmap(Convert.ToInt32(CanvasPage.Width), Convert.ToInt32(CanvasPage.Height), 96.0, 96.0, PixelFormats.Default);
						}

						m_RenderTargetBitmap.Render(CanvasPage);

						XGraphics gfx = XGraphics.FromPdfPage(page);
						PngBitmapEncoder encoder = new PngBitmapEncoder();
						encoder.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
						MemoryStream pngStream = new MemoryStream();
						encoder.Save(pngStream);
						XImage img = XImage.FromStream(pngStream);
						gfx.DrawImage(img, 0, 0, page.Width, page.Height);
					}
				}

				// pdf-Dokument schließen 
				if (sImageFormat.Equals(".pdf"))
				{
					// The PDF is written only if at least one page was added. Otherwise OpenFile
					// is never called, and an error message is shown.
					if (doc.PageCount > 0)
					{
						using (Stream pdfStream = saveFileDialog.OpenFile())
						{
							doc.Save(pdfStream);
						}
						MessageBox.Show(Application.Current.MainWindow, "Die Seiten wurden als pdf-Datei gespeichert.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
					}
					else
					{
						MessageBox.Show(Application.Current.MainWindow, "Keine Seiten für das gewählte Jahr vorhanden!", "", MessageBoxButton.OK, MessageBoxImage.Error);
					}
				}
				// Restores the tabs, the busy flag and hit testing after the loop.
				EndBusyInfo();
				TabOrder.IsSelected = true;
				m_DateControl.m_bUploadRunning = false;
				this.IsHitTestVisible = true;
				if (!sImageFormat.Equals(".pdf"))
				{
					MessageBox.Show(Application.Current.MainWindow, "Die Seiten wurden als Bilddateien gespeichert.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				}

				CanvasBinding.Visibility = Visibility.Visible;
				MakeSmartGuidesVisible(true);
			}
			catch(Exception exception)
			{
				// Restores the cursor, hit testing, the busy flag and the hidden overlays before
				// logging the error.
				this.Cursor = null;
				this.IsHitTestVisible = true;
				m_DateControl.m_bUploadRunning = false;
				EndBusyInfo();
				CanvasBinding.Visibility = Visibility.Visible;
				MakeSmartGuidesVisible(true);
				AddError("ButtonSaveAsImagesYear_Click", exception.Message);
			}
		}
		
		/// <summary>
		/// Rebuilds the decorations in CanvasBinding for the current product and page size. First
		/// comes an optional silver overlap border, then either a patterned box-calendar border or
		/// a ring binding along the top edge. It also sets m_dPrintOverlapWidth to the overlap
		/// border's thickness, or to 0. With m_bCalendarCustomerSize, CanvasBinding is only cleared
		/// and m_dPrintOverlapWidth is left unchanged.
		/// </summary>
		private void DrawBinding()
		{
			CanvasBinding.Children.Clear();

			if(m_bCalendarCustomerSize)
			{
				return;
			}

			bool bDoborderingBinding = false;
			
			//
			// Buchbindung zeichnen
			//
			if(m_nProductType.Equals((byte)0) ||
			   m_nProductType.Equals((byte)1) ||
			   m_nProductType.Equals((byte)2) ||
			   m_nProductType.Equals((byte)3) ||
			   m_nProductType.Equals((byte)4) ||
			   m_nProductType.Equals((byte)10) ||
			   m_nProductType.Equals((byte)20))
			{
				// For the listed product types, the silver border is used only when the page
				// width, converted to a whole number, is one of these values.
				switch(Convert.ToInt32(m_sizePage.Width))
				{
					case 1228:
					case 1524:
					case 1819:
					case 2268:
					case 2421:
					case 2717:
					case 3626:
					case 4163:
					case 4795:
					case 5362:
					case 6244:
					case 7193:
					case 7264:
						bDoborderingBinding = true;
						break;
				}
			}

			// Types 11 and 12 always get the silver border, whatever the page width.
			if(m_nProductType.Equals((byte)11) || m_nProductType.Equals((byte)12))
			{
				bDoborderingBinding = true;
			}

			if(bDoborderingBinding == true)
			{
				// The default border thickness is 2 * 11.811 = 23.622 units on every side.
				double dBorderWidth = 11.811;
				double dBorderOffset = 2.0 * dBorderWidth;

				Border borderBinding = new Border();
				borderBinding.Width = CanvasPage.Width;
				borderBinding.Height = CanvasPage.Height;
				// Type 11 makes the border 40 larger and shifts it by -20, so it reaches 20 units
				// beyond each canvas edge. It also gets rounded corners and a 50-unit thickness.
				if(m_nProductType.Equals((byte)11))
				{
					borderBinding.Width = CanvasPage.Width + 40;
					borderBinding.Height = CanvasPage.Height + 40;
					borderBinding.CornerRadius = new CornerRadius(50.0);
					dBorderOffset = 50.0;
				}
				borderBinding.BorderThickness = new Thickness(dBorderOffset);
				borderBinding.BorderBrush = new SolidColorBrush(Colors.Silver);
				borderBinding.Opacity = 0.4;
				CanvasBinding.Children.Add(borderBinding);
				if(m_nProductType.Equals((byte)11))
				{
					Canvas.SetLeft(borderBinding, -20);
					Canvas.SetTop(borderBinding, -20);
				}
				else
				{
					Canvas.SetLeft(borderBinding, 0);
					Canvas.SetTop(borderBinding, 0);
				}
				// The thickness actually used is stored as the print overlap width.
				m_dPrintOverlapWidth = dBorderOffset;
			}
			else
			{
				m_dPrintOverlapWidth = 0.0;
			}

			// These types and custom sizes get no box or ring decoration.
			if(m_nProductType.Equals((byte)2)  ||
			   m_nProductType.Equals((byte)10) ||
			   m_nProductType.Equals((byte)11) ||
			   m_nProductType.Equals((byte)12) ||
			   m_bCalendarCustomerSize)
			{
				return;
			}
			
			// Box calendars get a border filled with a pattern image. Its thickness depends on
			// m_strPageSize, and a size not listed keeps the Border default thickness of 0.
			if(m_bIsBoxCalendar)
			{
				Border borderBinding = new Border();
				borderBinding.Width = CanvasPage.Width;
				borderBinding.Height = CanvasPage.Height;
				if(m_strPageSize.Equals("10x15"))
				{
					borderBinding.BorderThickness = new Thickness(130.0);
				}
				else if(m_strPageSize.Equals("13x19"))
				{
					borderBinding.BorderThickness = new Thickness(158.0);
				}
				else if(m_strPageSize.Equals("20x30"))
				{
					borderBinding.BorderThickness = new Thickness(170.0);
				}
				
				BitmapImage bitmapImage = new BitmapImage();
				bitmapImage.BeginInit();
				// The pattern image is loaded relative to the window's base URI.
				bitmapImage.UriSource = new Uri(System.Windows.Navigation.BaseUriHelper.GetBaseUri(this), @"Pattern\pattern02.png");
				bitmapImage.EndInit();
				ImageBrush imageBrush = new ImageBrush(bitmapImage);
				borderBinding.BorderBrush = imageBrush;
				borderBinding.Opacity = 0.9;
				borderBinding.CornerRadius = new CornerRadius(0.0);

				CanvasBinding.Children.Add(borderBinding);
				Canvas.SetLeft(borderBinding, 0);
				Canvas.SetTop(borderBinding, 0);
			}
			else
			{
				// Ring binding: a 236-unit ellipse is centred horizontally with its top at -118,
				// so its upper half lies above the canvas. Its gradient stays transparent down to
				// the middle and turns gray at the bottom.
				Ellipse ellipse = new Ellipse();
				ellipse.Width = 236;
				ellipse.Height = 236;
				LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
				linearGradientBrush.StartPoint = new Point(0.5, 0.0);
				linearGradientBrush.EndPoint = new Point(0.5, 1.0);
				GradientStop gradientStop1 = new GradientStop();
				gradientStop1.Color = Colors.Transparent;
				gradientStop1.Offset = 0.0;
				GradientStop gradientStop2 = new GradientStop();
				gradientStop2.Color = Colors.Transparent;
				gradientStop2.Offset = 0.5;
				GradientStop gradientStop3 = new GradientStop();
				gradientStop3.Color = Colors.Gray;
				gradientStop3.Offset = 1.0;
				linearGradientBrush.GradientStops.Add(gradientStop1);
				linearGradientBrush.GradientStops.Add(gradientStop2);
				linearGradientBrush.GradientStops.Add(gradientStop3);
				ellipse.Fill = linearGradientBrush;
				ellipse.Opacity = 0.9;
				CanvasBinding.Children.Add(ellipse);
				Canvas.SetLeft(ellipse, CanvasPage.Width / 2 - ellipse.Width / 2);
				Canvas.SetTop(ellipse, -1 * ellipse.Height / 2);
				
				// nUnnramed is the ring count for each half, and dRingStart is the gap from the
				// canvas centre to the right half. Widths not listed keep the defaults of 6 and
				// 254.
				int nUnnramed = 6;
				double dRingStart = 254.0;

				switch(Convert.ToInt32(m_sizePage.Width))
				{
					case 1228:
						nUnnramed = 2;
						break;
					case 1524:
						nUnnramed = 3;
						break;
					case 1819:
						nUnnramed = 4;
						break;
					case 2268:
						nUnnramed = 6;
						dRingStart = 200.0;
						break;
					case 2421:
						nUnnramed = 6;
						break;
					case 2717:
						nUnnramed = 7;
						break;
					case 3626:
						nUnnramed = 10;
						break;
					case 5362:
						nUnnramed = 16;
						break;
					case 7264:
						nUnnramed = 22;
						break;
					case 4163:
						nUnnramed = 12;
						break;
					case 6244:
						nUnnramed = 19;
						break;
					case 4795:
						nUnnramed = 14;
						break;
					case 7193:
						nUnnramed = 22;
						break;
					case 1748:
						nUnnramed = 4;
						dRingStart = 240.0;
						break;
					case 2480:
						nUnnramed = 6;
						dRingStart = 290.0;
						break;
					case 3508:
						nUnnramed = 10;
						dRingStart = 220.0;
						break;
					case 4961:
						nUnnramed = 15;
						dRingStart = 190.0;
						break;
				}
				
				// Rings are 71 by 47 at y 47, spaced 150 apart, and the left half starts at x 118.
				// With 6 rings, they sit at 118, 268 and so on up to 868. The right half starts at
				// CanvasPage.Width / 2 + dRingStart, so a 2421-wide canvas with the default 254
				// starts it at 1464.5.
				double dW = 150.0;
				double dO = 118.0;
				
				for(int n=0; n<nUnnramed; n++)
				{
					Rectangle rectangle = new Rectangle();
					rectangle.Width = 71;
					rectangle.Height = 47;
					LinearGradientBrush linearGradientBrush2 = new LinearGradientBrush();
					linearGradientBrush2.StartPoint = new Point(0.5, 0.0);
					linearGradientBrush2.EndPoint = new Point(0.5, 1.0);
					GradientStop gradientStop21 = new GradientStop();
					gradientStop21.Color = Colors.White;
					gradientStop21.Offset = 0.0;
					GradientStop gradientStop22 = new GradientStop();
					gradientStop22.Color = Colors.Gray;
					gradientStop22.Offset = 1.0;
					linearGradientBrush2.GradientStops.Add(gradientStop21);
					linearGradientBrush2.GradientStops.Add(gradientStop22);
					rectangle.Fill = linearGradientBrush2;
					rectangle.Opacity = 0.7;
					CanvasBinding.Children.Add(rectangle);
					Canvas.SetLeft(rectangle, dO + (n * dW));
					Canvas.SetTop(rectangle, 47);
				}
				
				double dLeftSide = CanvasPage.Width / 2 + dRingStart;

				for(int n=0; n<nUnnramed; n++)
				{
					Rectangle rectangle = new Rectangle();
					rectangle.Width = 71;
					rectangle.Height = 47;
					LinearGradientBrush linearGradientBrush2 = new LinearGradientBrush();
					linearGradientBrush2.StartPoint = new Point(0.5, 0.0);
					linearGradientBrush2.EndPoint = new Point(0.5, 1.0);
					GradientStop gradientStop21 = new GradientStop();
					gradientStop21.Color = Colors.White;
					gradientStop21.Offset = 0.0;
					GradientStop gradientStop22 = new GradientStop();
					gradientStop22.Color = Colors.Gray;
					gradientStop22.Offset = 1.0;
					linearGradientBrush2.GradientStops.Add(gradientStop21);
					linearGradientBrush2.GradientStops.Add(gradientStop22);
					rectangle.Fill = linearGradientBrush2;
					rectangle.Opacity = 0.7;
					CanvasBinding.Children.Add(rectangle);
					Canvas.SetLeft(rectangle, dLeftSide + (n * dW));
					Canvas.SetTop(rectangle, 47);
				}
			}
		}
		
		/// <summary>
		/// Sizes the two guide lines to span the canvas, each 1/200 of the canvas width thick; a
		/// canvas 2400 wide gives 12. A guide shows a resize cursor only while its center checkbox
		/// is unchecked.
		/// </summary>
		private void DrawSmartLines()
		{
			m_SmartGuideV.Width = CanvasPage.Width / 200;
			m_SmartGuideV.Height = CanvasPage.Height;
			m_SmartGuideH.Width = CanvasPage.Width;
			m_SmartGuideH.Height = CanvasPage.Width / 200;
			
			m_SmartGuideV.Cursor = CheckSmartGuideV_center.IsChecked.Value ? null : Cursors.SizeWE;
			m_SmartGuideH.Cursor = CheckSmartGuideH_center.IsChecked.Value ? null : Cursors.SizeNS;
		}

		/// <summary>
		/// Adds two blue-on-white labels side by side at y 120, each half the canvas width. They
		/// name the outside faces for nMonth 1 and the inside faces for any other value. It then
		/// starts m_TimerShowInfo, whose tick removes them. The labels must not already be children
		/// of CanvasPage when this runs, because an element can have only one parent.
		/// </summary>
		private void DrawKlappkartenInfo(int nMonth)
		{
			if(nMonth.Equals(1))
			{
				m_TextInfo01.Text = "Außenseite hinten";
			}
			else
			{
				m_TextInfo01.Text = "Innenseite links";
			}
			m_TextInfo01.FontSize = 120;
			m_TextInfo01.Foreground = new SolidColorBrush(Colors.Blue);
			m_TextInfo01.Background = new SolidColorBrush(Colors.White);
			m_TextInfo01.Width = CanvasPage.Width / 2;
			m_TextInfo01.TextAlignment = TextAlignment.Center;
			Canvas.SetTop(m_TextInfo01, 120);
			Canvas.SetLeft(m_TextInfo01, 0);
			CanvasPage.Children.Add(m_TextInfo01);
			// The z-indexes 200 and 201 place the labels above children with lower z-index values.
			Canvas.SetZIndex(m_TextInfo01, 200);

			if (nMonth.Equals(1))
			{
				m_TextInfo02.Text = "Außenseite vorn";
			}
			else
			{
				m_TextInfo02.Text = "Innenseite rechts";
			}
			m_TextInfo02.FontSize = 120;
			m_TextInfo02.Foreground = new SolidColorBrush(Colors.Blue);
			m_TextInfo02.Background = new SolidColorBrush(Colors.White);
			m_TextInfo02.Width = CanvasPage.Width / 2;
			m_TextInfo02.TextAlignment = TextAlignment.Center;
			Canvas.SetTop(m_TextInfo02, 120);
			Canvas.SetLeft(m_TextInfo02, CanvasPage.Width / 2);
			CanvasPage.Children.Add(m_TextInfo02);
			Canvas.SetZIndex(m_TextInfo02, 201);

			m_TimerShowInfo.Start();
		}

		/// <summary>
		/// Stops the timer first so the labels are removed once for each start.
		/// </summary>
		private void m_TimerShowInfo_Tick(object sender, EventArgs e)
		{
			try
			{
				m_TimerShowInfo.Stop();
				CanvasPage.Children.Remove(m_TextInfo01);
				CanvasPage.Children.Remove(m_TextInfo02);
			}
			catch(Exception exception)
			{
				AddError("m_TimerShowInfo_Tick", exception.Message);
			}
		}

		/// <summary>
		/// Each click lowers m_dZoom by 0.1, and SetZoom applies the new value.
		/// </summary>
		private void ZoomDecrease_Click(object sender, RoutedEventArgs e)
		{
			m_dZoom -= 0.1;
			SetZoom();
		}
		
		private void ZoomIncrease_Click(object sender, RoutedEventArgs e)
		{
			m_dZoom += 0.1;
			SetZoom();
		}

		/// <summary>
		/// Decrease is enabled only above 0.5 and increase only below 10; the click handlers
		/// themselves do not check these limits.
		/// </summary>
		private void UpdateZoomControls()
		{
			ZoomDecrease.IsEnabled = m_dZoom > 0.5;
			ZoomIncrease.IsEnabled = m_dZoom < 10;
		}
	}
	//--------------------------------------------------------------------------------------------------
}
