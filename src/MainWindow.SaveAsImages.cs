/*
 * Renders the designer page canvas to bitmaps so it can be printed, saved as one PNG, JPEG, BMP or
 * PDF file, or exported for all pages of a calendar year. The two batch handlers step through the
 * pages in the same way. They pick a page range from the product type code, set the date or page
 * combo boxes for each index, and wait for the layout to settle. Then they render CanvasPage into
 * the shared m_RenderTargetBitmap. Before rendering, the binding canvas and smart guides are
 * hidden and objects deactivated, and they are shown again afterwards. The shared upload flags are
 * raised during the run and cleared at the end or in the catch blocks.
 */
using Ical.Net;
using Ical.Net.General;
using Ical.Net.Serialization.DataTypes;
using Microsoft.Win32;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Renci.SshNet;
using System;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WinSCP;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    public partial class MainWindow : Window
    {
        #region Print
        /// <summary>
        /// Prints every edited page of the current product with the chosen printer. Each page is
        /// rendered to a bitmap, placed in an off-screen canvas the size of the printable area, and
        /// sent as a separate PrintVisual job.
        /// </summary>
        private void ButtonPrintAll_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog p = new PrintDialog();
            // ShowDialog returns a nullable bool, and only an explicit true starts printing.
            // Closing or cancelling the dialog leaves the editor untouched.
            if (p.ShowDialog() == true)
            {
                // nMonthOrWeek is the inclusive last page index and nStartIndex the first. With
                // the default of 1 and 0, product types the switch does not handle print indices 0
                // and 1.
                int nMonthOrWeek = 1, nStartIndex = 0;
                CanvasBinding.Visibility = Visibility.Collapsed;
                MakeSmartGuidesVisible(false);
                DeactivateAllObjects();
                UpdateActivation(true);
                // Rotation is needed when the printer's orientation differs from the canvas
                // orientation and auto-rotate is checked. Example: a portrait printable area
                // (height > width is true) with a landscape canvas (height >= width is false)
                // gives true.Equals(false) = false, negated to true, so the page is turned by 90
                // degrees.
                bool bInversePrintable = !(p.PrintableAreaHeight > p.PrintableAreaWidth).Equals(CanvasPage.Height >= CanvasPage.Width) && CheckPrintRotateAuto.IsChecked.Value;
                Canvas c = new Canvas();
                System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                // Nearest-neighbour scaling keeps the rendered pixels from being smoothed when the
                // image is scaled to the printer's area.
                RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
                img.Stretch = Stretch.Uniform;
                c.Width = p.PrintableAreaWidth;
                c.Height = p.PrintableAreaHeight;
                // In fit mode the image takes the whole printable area, and Stretch.Uniform keeps
                // the page's aspect ratio inside it.
                if (RadioPrintFit.IsChecked.Value)
                {
                    img.Width = p.PrintableAreaWidth;
                    img.Height = p.PrintableAreaHeight;
                }
                else
                {
                    // 300 dpi in 96 dpi umrechnen
                    double h = CanvasPage.Width * 96 / 300;
                    // Canvas units are treated as 300 dpi pixels and scaled to the 96 dpi units of
                    // the print dialog. Example: a 3508 x 2480 canvas gives 3508*96/300 = 1122.56
                    // and 2480*96/300 = 793.6.
                    double w = CanvasPage.Height * 96 / 300;
                    // When the page is printed rotated, the two values swap, because the rotated
                    // image's width comes from the canvas height.
                    if (bInversePrintable)
                    {
                        h = CanvasPage.Height * 96 / 300;
                        w = CanvasPage.Width * 96 / 300;
                    }
                    // Each oversize check asks the user separately. Answering anything but Yes to
                    // either prompt ends the handler before any page is printed or any state is
                    // changed.
                    if (h > p.PrintableAreaWidth)
                    {
                        MessageBoxResult r = MessageBox.Show(Application.Current.MainWindow, "Die Größe der zu druckenden Datei überschreitet den druckbaren Bereichs.\nTrotzdem drucken?", "Drucken", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (!r.Equals(MessageBoxResult.Yes))
                            return;
                    }
                    if (w > p.PrintableAreaHeight)
                    {
                        if (!MessageBox.Show(Application.Current.MainWindow, "Die Größe der zu druckenden Datei überschreitet den druckbaren Bereichs.\nTrotzdem drucken?", "Drucken", MessageBoxButton.YesNo, MessageBoxImage.Question).Equals(MessageBoxResult.Yes))
                            return;
                    }
                    // h becomes the image width and w the image height. These are the same values
                    // the two checks above compared with the printable width and height.
                    img.Width = h;
                    img.Height = w;
                }
                int nYear = m_nYear;
                // The flags are raised before the page loop, which changes the combo boxes, and
                // m_DateControl.m_bUploadRunning is cleared again after the last page.
                m_bHandleDateSelection = true;
                m_DateControl.m_bUploadRunning = true;
                TabEditor.IsEnabled = true;
                TabEditor.IsSelected = true;
                // The switch sets how many page indices the loop visits. For example, types 0 and
                // 1 give indices 0 through 12, and type 10 gives 1 through m_nNrOfPages.
                switch (m_nProductType)
                {
                    case 0:
                    case 1:
                        {
                            // Monatskalendar A4, Monatskalender A3
                            nMonthOrWeek = 12;
                            break;
                        }
                    case 3:
                        {
                            // Wochenkalendar A3 
                            nMonthOrWeek = 24;
                            break;
                        }
                    case 4:
                        {
                            // Wochenkalendar A4 
                            nMonthOrWeek = m_nNumberOfWeeks;
                            break;
                        }
                    case 10:
                        {
                            // Bildkalender
                            nMonthOrWeek = m_nNrOfPages;
                            nStartIndex = 1; // erste Seite ist Deckblatt
                            break;
                        }
                    case 20:
                        {
                            // Adventkalender
                            nMonthOrWeek = 19;
                            break;
                        }
                    default:
                        {
                            // Bildkalender, Terminplaner
                            break;
                        }
                }
                // This makes sure the "page not edited" notice appears at most once per print job.
                // Every later missing page is skipped silently.
                bool bPageInXMLNotExistsMsg = false;
                for (int iMonthOrWeek = nStartIndex; iMonthOrWeek <= nMonthOrWeek; iMonthOrWeek++)
                {
                    // Pages with no saved data for this year and index are never printed, and the
                    // loop moves on to the next index.
                    if (!IsPageInXML(nYear, iMonthOrWeek))
                    {
                        if (!bPageInXMLNotExistsMsg)
                        {
                            MessageBox.Show(Application.Current.MainWindow, "Die Seite " + iMonthOrWeek.ToString() + " / " + nYear.ToString() + " wurde noch nicht bearbeitet.\nDieser Hinweis wir nur einmal pro Druckauftrag angezeigt.", "Drucken", MessageBoxButton.OK, MessageBoxImage.Information);
                            bPageInXMLNotExistsMsg = true;
                        }
                        continue;
                    }
                    // The same Image element is added to c on every pass. WPF lets an element have
                    // only one parent and throws if it is added to the same panel again, so it
                    // must be removed first.
                    c.Children.Clear();
                    // Grafikzellen an ComboBoxen anpassen
                    m_bHandleDateSelection = false;
                    // Type 20 selects the day by index. Type 10 selects page index-1 in ComboPage
                    // and loads collage index. All other types select the month by index and then
                    // the matching entry in ComboYear.
                    if (m_nProductType.Equals(20))
                    {
                        ComboDay.SelectedIndex = iMonthOrWeek;
                        m_bHandleDateSelection = true;
                        Date_SelectionChanged(false);
                    }
                    else if (m_nProductType.Equals(10))
                    {
                        ComboPage.SelectedIndex = iMonthOrWeek - 1;
                        m_bHandleDateSelection = true;
                        GetPageCollage(ComboPage.SelectedIndex + 1);
                    }
                    else
                    {
                        ComboMonth.SelectedIndex = iMonthOrWeek;
                        m_bHandleDateSelection = false;
                        // The year is matched by comparing each item's text with nYear. If no item
                        // matches, ComboYear keeps its current selection.
                        foreach (ComboBoxItem i in ComboYear.Items)
                        {
                            if (i.Content.ToString().Equals(nYear.ToString()))
                            {
                                ComboYear.SelectedItem = i;
                                break;
                            }
                        }
                        m_bHandleDateSelection = true;
                        Date_SelectionChanged(false);
                    }
                    // Grafikzellen an Datum angepasst
                    m_DateControl.UpdateLayout();
                    // Sleeping blocks the UI thread for three seconds per page, so a 13-page job
                    // waits at least 39 seconds. DoEvents then processes the pending dispatcher
                    // work before the canvas is rendered.
                    Thread.Sleep(3000);
                    CanvasPage.UpdateLayout();
                    DoEvents(true);
                    // The bitmap is reused for every page and created anew when the page size
                    // has changed. At 96 dpi, one canvas unit maps to one pixel.
                    if (m_RenderTargetBitmap == null || m_RenderTargetBitmap.PixelWidth != Convert.ToInt32(CanvasPage.Width) || m_RenderTargetBitmap.PixelHeight != Convert.ToInt32(CanvasPage.Height)) m_RenderTargetBitmap = new RenderTargetBitmap(Convert.ToInt32(CanvasPage.Width), Convert.ToInt32(CanvasPage.Height), 96, 96, PixelFormats.Default);
                    // The render uses the canvas as it stands after the layout passes above. Each
                    // page overwrites the previous page's pixels in the shared bitmap.
                    m_RenderTargetBitmap.Render(CanvasPage);
                    if (bInversePrintable)
                    {
                        // TransformedBitmap must have its Source and Transform set between
                        // BeginInit and EndInit. The 90-degree turn swaps the bitmap's width and
                        // height to match the inverse orientation.
                        TransformedBitmap myRotatedBitmap = new TransformedBitmap();
                        myRotatedBitmap.BeginInit();
                        myRotatedBitmap.Source = m_RenderTargetBitmap;
                        RotateTransform r = new RotateTransform(90);
                        myRotatedBitmap.Transform = r;
                        myRotatedBitmap.EndInit();
                        img.Source = myRotatedBitmap;
                    }
                    else img.Source = m_RenderTargetBitmap;
                    // Canvas mit Bild zentrieren
                    c.Children.Add(img);
                    // Only the unscaled mode centers the image. Example: a printable width of 816
                    // and an image width of 793.6 give a left offset of 11.2. In fit mode the
                    // image stays at 0,0 and fills the canvas.
                    if (RadioPrintNoResize.IsChecked.Value)
                    {
                        Canvas.SetLeft(img, (c.Width - img.Width) / 2);
                        Canvas.SetTop(img, (c.Height - img.Height) / 2);
                    }
                    // c is never part of a window, so it is measured and arranged by hand to the
                    // printable size. Without this layout pass PrintVisual would lay it out with
                    // no size.
                    c.Measure(new Size(c.Width, c.Height));
                    c.Arrange(new Rect(new Size(c.Width, c.Height)));
                    // m_strProjectName becomes the print job's description, so every page is a
                    // separate job with the same name.
                    p.PrintVisual(c, m_strProjectName);
                    DoEvents(true);
                }
                // Druckbildelement freigeben
                img = null;
                c = null;
                CanvasBinding.Visibility = Visibility.Visible;
                MakeSmartGuidesVisible(true);
                TabOrder.IsSelected = true;
                m_DateControl.m_bUploadRunning = false;
            }
        }
        #endregion Print
        #region SaveAsImages
        /// <summary>
        /// Renders CanvasPage once and writes it to stream. nEncoder is 0 for PNG, 1 for JPEG, 2
        /// for BMP and 3 for a single-page PDF. It returns true only when the encoding and
        /// Stream.Close finish without an exception. Errors are logged through AddError and give
        /// false.
        /// </summary>
        private bool SaveAsImage(int nEncoder, Stream stream)
        {
            bool bResult = false;
            try
            {
                DoEvents(true);
                // Pending UI work is processed and memory collected before the large
                // full-resolution render, because the bitmap for a 300 dpi page takes many
                // megabytes.
                GC.Collect();
                // An existing bitmap is reused as it is. A new one is created at 96 dpi only when
                // none exists yet, so one canvas unit is one pixel.
                if (m_RenderTargetBitmap == null)
                    m_RenderTargetBitmap = new RenderTargetBitmap(Convert.ToInt32(CanvasPage.Width), Convert.ToInt32(CanvasPage.Height), 96, 96, PixelFormats.Default);
                m_RenderTargetBitmap.Render(CanvasPage);
                if (nEncoder.Equals(0))
                {
                    // png
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
                    encoder.Save(stream);
                    encoder.Frames.Clear();
                }
                else if (nEncoder.Equals(1))
                {
                    // jpg
                    JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                    // QualityLevel 100 is the highest JPEG quality the encoder accepts, in the
                    // range 1 to 100.
                    encoder.QualityLevel = 100;
                    encoder.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
                    encoder.Save(stream);
                }
                else if (nEncoder.Equals(2))
                {
                    // bmp
                    BmpBitmapEncoder encoder = new BmpBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(m_RenderTargetBitmap));
                    encoder.Save(stream);
                }
                else if (nEncoder.Equals(3))
                {
                    // pdf
                    PdfDocument pdf = new PdfDocument();
                    pdf.Info.Title = "SyriRel pdf export";
                    PdfPage page = pdf.AddPage();
                    if (CanvasPage.Width > CanvasPage.Height)
                        page.Orientation = PdfSharp.PageOrientation.Landscape;
                    else page.Orientation = PdfSharp.PageOrientation.Portrait;
                    double dpi = 300;
                    // Canvas pixels are treated as 300 dpi, or 260 dpi for the three 61-wide or
                    // 61-high page sizes. The PDF page then has the page's printed size in
                    // millimetres.
                    if (m_sizePage.Equals(m_sizePage_61x41) || m_sizePage.Equals(m_sizePage_41x61) || m_sizePage.Equals(m_sizePage_61x61)) dpi = 260;
                    // Millimetres are pixels * 25.4 / dpi, rounded to whole millimetres. Example:
                    // 3508 and 2480 pixels at 300 dpi give 297.01 and 209.97, rounded to 297 by
                    // 210 mm.
                    double dWidth = Math.Round(CanvasPage.Width * 25.4 / dpi, 0);
                    double dHeight = Math.Round(CanvasPage.Height * 25.4 / dpi, 0);
                    page.Width = XUnit.FromMillimeter(dWidth);
                    page.Height = XUnit.FromMillimeter(dHeight);
                    XGraphics gfx = XGraphics.FromPdfPage(page);
                    XImage image = XImage.FromBitmapSource(m_RenderTargetBitmap);
                    // The bitmap is stretched over the whole PDF page, so its resolution is set by
                    // the pixel count and not by a dpi value stored in the file.
                    gfx.DrawImage(image, 0, 0, page.Width, page.Height);
                    pdf.Save(stream);
                }
                // The stream is closed here, inside the try. Callers hand over a freshly opened
                // stream and do not close it themselves.
                stream.Close();
                bResult = true;
            }
            catch (OutOfMemoryException Ex)
            {
                // The wait cursor set by the caller is cleared so the window does not stay busy
                // after the error.
                this.Cursor = null;
                // On a 32-bit process the out-of-memory message adds a hint to use the 64-bit
                // version, because large page renders exhaust the smaller address space first.
                if (m_bIs32Bit)
                    AddError("SaveAsImage", Ex.Message + "\nBitte verwenden Sie die 64 Bit Version, um Speicherprobleme zu vermeiden.");
                else AddError("SaveAsImage", Ex.Message);
            }
            catch (Exception Ex)
            {
                this.Cursor = null;
                AddError("SaveAsImage", Ex.Message);
            }

            return bResult;
        }
        /// <summary>
        /// Saves the current page as one file in the format chosen in ComboSavePageFormat. The same
        /// combo index is passed to SaveAsImage as the encoder number, so the combo items must stay
        /// in PNG, JPEG, BMP, PDF order.
        /// </summary>
        private void ButtonSaveAsImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strFilter = "Bilddateien (*.png)|*.png";
                string strDefaultEx = ".png";
                // Index 0, and any index not handled below, keeps the PNG filter and extension.
                if (ComboSavePageFormat.SelectedIndex == 1)
                {
                    strFilter = "Bilddateien (*.jpg)|*.jpg";
                    strDefaultEx = ".jpg";
                }
                else if (ComboSavePageFormat.SelectedIndex == 2)
                {
                    strFilter = "Bilddateien (*.bmp)|*.bmp";
                    strDefaultEx = ".bmp";
                }
                else if (ComboSavePageFormat.SelectedIndex == 3)
                {
                    strFilter = "pdf-Dateien (*.pdf)|*.pdf";
                    strDefaultEx = ".pdf";
                }
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = strFilter;
                sfd.DefaultExt = strDefaultEx;
                // The last folder used is offered again only if it still exists. Otherwise the
                // dialog opens at its default location.
                if (Directory.Exists(Properties.Settings.Default.Default_SaveAsImage))
                    sfd.InitialDirectory = Properties.Settings.Default.Default_SaveAsImage;
                // A cancelled dialog returns false, and the handler stops before changing any
                // settings or UI state.
                if (!sfd.ShowDialog().Value) return;
                FileInfo fI = new FileInfo(sfd.FileName);
                // The chosen file's folder is saved as the new default folder before the export
                // runs, so it is kept even if saving fails.
                Properties.Settings.Default.Default_SaveAsImage = fI.DirectoryName;
                Properties.Settings.Default.Save();
                this.Cursor = Cursors.Wait;
                this.Cursor = Cursors.Wait;
                MainTabControl.Opacity = 0.5;
                InfoPanel.Visibility = Visibility.Visible;
                InfoPanel_Text.Text = "Generiere Bilddatei...";
                m_DateControl.m_bUploadRunning = true;
                TabEditor.IsSelected = true;
                DoEvents(true);
                // rect rund
                m_RectangleBG.RadiusX = m_RectangleBG.RadiusY = 0;
                CanvasBinding.Visibility = Visibility.Collapsed;
                MakeSmartGuidesVisible(false);
                DeactivateAllObjects();
                UpdateActivation(true);
                // sfd.OpenFile creates or truncates the chosen file, and SaveAsImage closes the
                // stream when it succeeds.
                if (SaveAsImage(ComboSavePageFormat.SelectedIndex, sfd.OpenFile()))
                {
                    // Both outcomes end the busy display and return to the order tab before the
                    // result message is shown.
                    EndBusyInfo();
                    TabOrder.IsSelected = true;
                    MessageBox.Show(Application.Current.MainWindow, "Die Seite wurde als Bilddatei gespeichert", "", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    EndBusyInfo();
                    TabOrder.IsSelected = true;

                    MessageBox.Show(Application.Current.MainWindow, "Fehler beim Speichern als Bilddatei!", "", MessageBoxButton.OK, MessageBoxImage.Error);

                }
                CanvasBinding.Visibility = Visibility.Visible;
                MakeSmartGuidesVisible(true);
                // rect rund
                int nRect = m_nProductType.Equals(11) ? 30 : 0;
                m_RectangleBG.RadiusX = m_RectangleBG.RadiusY = nRect;

                m_DateControl.m_bUploadRunning = false;
            }
            catch (Exception Ex)
            {
                EndBusyInfo();
                AddError("ButtonSaveAsImage_Click", Ex.Message);
            }
        }
        /// <summary>
        /// Exports every edited page of a year in the chosen format. Image formats write one file
        /// per page into a chosen folder. PDF collects all pages in one PdfDocument and writes the
        /// single file only after the loop.
        /// </summary>
        private void ButtonSaveAsImagesYear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int nCountFiles = 0;
                string strImageExtension = ".png";
                if (ComboSavePageFormatYear.SelectedIndex.Equals(1))
                    strImageExtension = ".jpg";
                else if (ComboSavePageFormatYear.SelectedIndex.Equals(2))
                    strImageExtension = ".bmp";
                else if (ComboSavePageFormatYear.SelectedIndex.Equals(3))
                    strImageExtension = ".pdf";
                // strFolder is filled from the folder dialog for images, or from the PDF file's
                // directory. Either way it becomes the remembered default for the next export.
                string strFolder = "";
                SaveFileDialog sfdPdf = null;
                if (!strImageExtension.Equals(".pdf"))
                {
                    System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
                    dlg.Description = "Zielverzeichnis für Bilddateien";
                    if (Directory.Exists(Properties.Settings.Default.Default_SaveAsImagesYear))
                        dlg.SelectedPath = Properties.Settings.Default.Default_SaveAsImagesYear;
                    if (!dlg.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK)) return;
                    strFolder = dlg.SelectedPath;
                }
                else
                {
                    sfdPdf = new SaveFileDialog();
                    sfdPdf.Filter = "pdf-Dateien (*.pdf)|*.pdf";
                    sfdPdf.DefaultExt = ".pdf";
                    if (Directory.Exists(Properties.Settings.Default.Default_SaveAsImagesYear))
                        sfdPdf.InitialDirectory = Properties.Settings.Default.Default_SaveAsImagesYear;
                    // For PDF the file is only chosen here. It is opened and written after all
                    // pages have been added.
                    if (!sfdPdf.ShowDialog().Value) return;
                    FileInfo fI = new FileInfo(sfdPdf.FileName);
                    strFolder = fI.DirectoryName;
                }
                // The year is read from the selected combo item's text. Convert.ToInt32 throws for
                // text that is not a number, which sends control to the catch block.
                int nYear = Convert.ToInt32(((ComboBoxItem)ComboYearSaveAsImage.SelectedItem).Content.ToString());
                MessageBoxResult r = MessageBox.Show(Application.Current.MainWindow, "Alle Seiten speichern?", "", MessageBoxButton.YesNo);
                // Settings are saved only after the user confirms, so answering No leaves the
                // remembered folder unchanged.
                if (!r.Equals(MessageBoxResult.Yes)) return;
                Properties.Settings.Default.Default_SaveAsImagesYear = strFolder;
                Properties.Settings.Default.Save();
                // Hit testing is turned off for the whole window to block mouse input during the
                // long export. It is restored at the end and in the catch block.
                this.IsHitTestVisible = false;
                m_bUploadRunning = true;
                MainTabControl.Opacity = 0.5;
                InfoPanel.Visibility = Visibility.Visible;
                InfoPanel_Text.Text = "Generiere Bilddateien...";
                m_bHandleDateSelection = true;
                m_DateControl.m_bUploadRunning = true;
                this.Cursor = Cursors.Wait;
                DoEvents(true);
                TabEditor.IsEnabled = true;
                TabEditor.IsSelected = true;
                // The switch works like the one in the print handler and sets the inclusive index
                // range for each product type. For types 1 and 10 it also sets nYear to a fixed
                // value.
                int nMonthOrWeek = 1, nStartIndex = 0;
                switch (m_nProductType)
                {
                    case 0:
                        {
                            // Monatskalendar A4
                            nMonthOrWeek = 12;
                            break;
                        }
                    case 1:
                        {
                            // Monatskalender A3
                            nMonthOrWeek = 12;
                            nYear = 2014;
                            break;
                        }
                    case 3:
                        {
                            // Wochenkalendar A3 
                            nMonthOrWeek = 24;
                            break;
                        }
                    case 4:
                        {
                            // Wochenkalendar A4 
                            nMonthOrWeek = m_nNumberOfWeeks;
                            break;
                        }
                    case 10:
                        {
                            // Bildkalender
                            nMonthOrWeek = m_nNrOfPages;
                            nStartIndex = 1; // erste Seite ist Deckblatt
                            nYear = 2016;
                            break;
                        }
                    case 20:
                        {
                            // Adventkalender
                            nMonthOrWeek = 19;
                            break;
                        }
                    default:
                        {
                            // Bildkalender, Terminplaner
                            break;
                        }
                }
                // The document is created even for image formats. It is saved only when PDF was
                // chosen and at least one page was added.
                PdfDocument pdf = new PdfDocument();
                pdf.Info.Title = "SyriRel pdf export";
                for (int iMonthOrWeek = nStartIndex; iMonthOrWeek <= nMonthOrWeek; iMonthOrWeek++)
                {
                    // Missing pages are skipped and not counted. Types 20 and 10 report each
                    // missing page with its own message, and other types skip without a message.
                    if (!IsPageInXML(nYear, iMonthOrWeek))
                    {
                        this.Cursor = null;
                        this.IsHitTestVisible = true;
                        if (m_nProductType.Equals(20))
                        {
                            if (iMonthOrWeek.Equals(0))
                                MessageBox.Show(Application.Current.MainWindow, "Das Deckblatt wurde noch nicht bearbeitet.", "Bilddateien generieren", MessageBoxButton.OK, MessageBoxImage.Error);
                            else MessageBox.Show(Application.Current.MainWindow, "Die Seite " + (iMonthOrWeek + 5).ToString() + ".Dezember wurde noch nicht bearbeitet.", "Bilddateien generieren", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else if (m_nProductType.Equals(10))
                            MessageBox.Show(Application.Current.MainWindow, "Die Seite " + iMonthOrWeek.ToString() + " wurde noch nicht bearbeitet.", "Bilddateien generieren", MessageBoxButton.OK, MessageBoxImage.Error);
                        continue;
                    }
                    // Grafikzellen an ComboBoxen anpassen
                    m_bHandleDateSelection = false;
                    // nCountFiles counts the pages sent to the export and feeds the summary
                    // message for image formats.
                    nCountFiles++;
                    if (m_nProductType.Equals(20))
                    {
                        ComboDay.SelectedIndex = iMonthOrWeek;
                        m_bHandleDateSelection = true;
                        Date_SelectionChanged(false);
                    }
                    else if (m_nProductType.Equals(10))
                    {
                        ComboPage.SelectedIndex = iMonthOrWeek - 1;
                        m_bHandleDateSelection = true;
                        GetPageCollage(ComboPage.SelectedIndex + 1);
                    }
                    else
                    {
                        ComboMonth.SelectedIndex = iMonthOrWeek;
                        m_bHandleDateSelection = false;
                        foreach (ComboBoxItem i in ComboYear.Items)
                        {
                            if (i.Content.ToString().Equals(nYear.ToString()))
                            {
                                ComboYear.SelectedItem = i;
                                break;
                            }
                        }
                        m_bHandleDateSelection = true;
                        Date_SelectionChanged(false);
                    }
                    // Grafikzellen an Datum angepasst
                    m_DateControl.UpdateLayout();
                    // Each page waits five seconds on the UI thread before the canvas is laid out
                    // again and rendered.
                    Thread.Sleep(5000);
                    CanvasPage.UpdateLayout();
                    CanvasBinding.Visibility = Visibility.Collapsed;
                    MakeSmartGuidesVisible(false);
                    DeactivateAllObjects();
                    UpdateActivation(true);
                    string strImageIndex = iMonthOrWeek.ToString();
                    // Single-digit indices are padded to two digits, so 3 becomes "03" and 12
                    // stays "12". This keeps the file names in page order when sorted by name.
                    if (iMonthOrWeek < 10) strImageIndex = "0" + strImageIndex;
                    if (!strImageExtension.Equals(".pdf"))
                    {
                        if (m_nProductType.Equals(10))
                            InfoPanel_Text.Text = "Generiere Bilddateien: " + strImageIndex + strImageExtension;
                        else InfoPanel_Text.Text = "Generiere Bilddateien: " + nYear.ToString() + "_" + strImageIndex + strImageExtension;
                        this.Cursor = Cursors.Wait;
                        DoEvents(true);
                        // Files are named year_index.extension inside the chosen folder, for
                        // example 2024_03.png. An existing file with the same name is overwritten
                        // because of FileMode.Create.
                        FileStream stream = new FileStream(strFolder + "/" + nYear.ToString() + "_" + strImageIndex + strImageExtension, FileMode.Create);
                        // Each page gets its own FileStream, and SaveAsImage closes it after
                        // encoding.
                        SaveAsImage(ComboSavePageFormatYear.SelectedIndex, stream);
                    }
                    else
                    {
                        if (m_nProductType.Equals(10))
                            InfoPanel_Text.Text = "Generiere pdf-Datei (" + strImageIndex + ")";
                        else InfoPanel_Text.Text = "Generiere pdf-Datei (" + nYear.ToString() + "_" + strImageIndex + ")";
                        this.Cursor = Cursors.Wait;
                        DoEvents(true);
                        PdfPage page = pdf.AddPage();
                        if (CanvasPage.Width > CanvasPage.Height)
                            page.Orientation = PdfSharp.PageOrientation.Landscape;
                        else page.Orientation = PdfSharp.PageOrientation.Portrait;
                        // Uses the same page sizing as SaveAsImage: pixels at 300 or 260 dpi
                        // converted to whole millimetres. Each page of the document can therefore
                        // take the current canvas size.
                        double dpi = 300;
                        if (m_sizePage.Equals(m_sizePage_61x41) || m_sizePage.Equals(m_sizePage_41x61) || m_sizePage.Equals(m_sizePage_61x61)) dpi = 260;
                        double dWidth = Math.Round(CanvasPage.Width * 25.4 / dpi, 0);
                        double dHeight = Math.Round(CanvasPage.Height * 25.4 / dpi, 0);
                        page.Width = XUnit.FromMillimeter(dWidth);
                        page.Height = XUnit.FromMillimeter(dHeight);
                        if (m_RenderTargetBitmap == null) m_RenderTargetBitmap = new RenderTargetBitmap(Convert.ToInt32(CanvasPage.Width), Convert.ToInt32(CanvasPage.Height), 96, 96, PixelFormats.Default);
                        // The shared bitmap is rendered again for every page.
                        // XImage.FromBitmapSource then takes this page's pixels before the next
                        // iteration renders over them.
                        m_RenderTargetBitmap.Render(CanvasPage);
                        XGraphics gfx = XGraphics.FromPdfPage(page);
                        XImage image = XImage.FromBitmapSource(m_RenderTargetBitmap);
                        gfx.DrawImage(image, 0, 0, page.Width, page.Height);
                    }
                }
                if (strImageExtension.Equals(".pdf"))
                {
                    // Without any edited page, no file is written and an error message is shown
                    // instead.
                    if (pdf.PageCount > 0)
                    {
                        // The using block closes the PDF file once the document has been written
                        // to it.
                        using (Stream pdfStream = sfdPdf.OpenFile())
                        {
                            pdf.Save(pdfStream);
                        }
                        MessageBox.Show(Application.Current.MainWindow, "Die Seiten wurden als pdf-Datei gespeichert.", "", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else MessageBox.Show(Application.Current.MainWindow, "Keine Seiten für das gewählte Jahr vorhanden!", "", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                EndBusyInfo();
                TabOrder.IsSelected = true;
                m_DateControl.m_bUploadRunning = false;
                m_bUploadRunning = false;
                this.IsHitTestVisible = true;
                // The else branches belong to the inner nCountFiles checks. The whole summary
                // chain runs only for image formats and picks the message for zero, one or several
                // files.
                if (!strImageExtension.Equals(".pdf"))
                    if (nCountFiles.Equals(0))
                        MessageBox.Show(Application.Current.MainWindow, "Es wurden keine Bilddateien gespeichert.", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                    else if (nCountFiles.Equals(1))
                        MessageBox.Show(Application.Current.MainWindow, "Eine Seite wurde als Bilddatei gespeichert.", "", MessageBoxButton.OK, MessageBoxImage.Information);
                    else MessageBox.Show(Application.Current.MainWindow, nCountFiles + " Seiten wurden als Bilddateien gespeichert.", "", MessageBoxButton.OK, MessageBoxImage.Information);
                CanvasBinding.Visibility = Visibility.Visible;
                MakeSmartGuidesVisible(true);
            }
            catch (Exception Ex)
            {
                // The catch resets every flag and visual state the try block changed, so the
                // window is usable again after any failure inside the export.
                this.Cursor = null;
                this.IsHitTestVisible = true;
                m_DateControl.m_bUploadRunning = false;
                m_bUploadRunning = false;
                EndBusyInfo();
                CanvasBinding.Visibility = Visibility.Visible;
                MakeSmartGuidesVisible(true);
                AddError("ButtonSaveAsImagesYear_Click", Ex.Message);
            }
        }
        #endregion SaveAsImages
    }
}
