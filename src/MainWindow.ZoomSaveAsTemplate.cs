/*
 * Fits the calendar page into the editor view, loads a month's image slots from isolated storage,
 * writes a template settings file and downloads template files over FTPS. SetZoom turns the view's
 * width and height into one fit factor and multiplies it by m_dZoom to size ViewBox02. It divides
 * handle and ruler sizes by that same scale, so they keep a steady on-screen size. SaveAsTemplate
 * saves the project settings first, then copies them or writes a new XML template. The download
 * handler copies the remote template folder to the local path in IS_Speicherort and rebuilds the
 * template list with GetTemplates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using Path = System.IO.Path;
using Rectangle = System.Windows.Shapes.Rectangle;
using FontFamily = System.Windows.Media.FontFamily;

using Xceed.Wpf.Toolkit;
using Microsoft.Win32;
using System.Xml;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Reflection;
using System.Management;
using ICSharpCode.SharpZipLib.Zip;


namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Private Variables

        /// <summary>
        /// Returns silently until the canvas, both view boxes and a loaded project exist.
        /// </summary>
        private void SetZoom()
        {
            if (CanvasPage == null)
                return;

            if (ViewBox01 == null)
                return;

            if (ViewBox02 == null)
                return;

            if (!m_bProjectLoaded)
                return;

            // UpdateLayout forces a layout pass so ActualWidth reflects the current window size
            // before it is used.
            ViewBox01.UpdateLayout();

            // Sizes under 10 mean layout is not ready yet; the check also keeps the divisions by
            // page size away from near-zero values.
            if (ViewBox01.ActualWidth < 10 ||
                ViewBox01.ActualHeight < 10 ||
                CanvasPage.Width < 10 ||
                CanvasPage.Height < 10)
            {
                return;
            }

            try
            {
                double dViewBox01Width = ViewBox01.ActualWidth;
                // The usable height is the tab control's height minus TabEditor's height, not
                // ViewBox01's own height.
                double dViewBoxHeight = MainTabControl.ActualHeight - TabEditor.ActualHeight;
                double dZoomWidthFactor = dViewBox01Width / CanvasPage.Width;
                double dZoomHeightFactor = dViewBoxHeight / CanvasPage.Height;
                // The smaller factor makes the whole page fit. Example: a 1000 by 600 view and a
                // 2000 by 1000 page give 0.5 and 0.6, so the fit is 0.5; with m_dZoom 2, ViewBox02
                // becomes 1990 by 990.
                double dMaxZoomPos = System.Math.Min(dZoomWidthFactor, dZoomHeightFactor);                

                ViewBox02.Width = CanvasPage.Width * dMaxZoomPos * m_dZoom - 10;
                ViewBox02.Height = CanvasPage.Height * dMaxZoomPos * m_dZoom - 10;

                // Thumb size is in page units and is divided by the display scale, so handles stay
                // about 20 units on screen; in the example 20 / 0.5 / 2 = 20 page units.
                double dThumbSize = 20.0 / dMaxZoomPos / m_dZoom;

                foreach (MyLineControl controlObject in ArrayLines)
                    controlObject.SetThumbSize(dThumbSize);                    

                foreach (MyRectangleControl controlObject in ArrayRectangles)
                    controlObject.SetThumbSize(dThumbSize);                    

                foreach (MyImageControl controlObject in ArrayImages)
                    controlObject.SetThumbSize(dThumbSize);

                foreach (MyImageControl controlObject in ArrayStamps)
                    controlObject.SetThumbSize(dThumbSize);

                foreach (MyClipArtControl controlObject in ArrayClipArts)
                    controlObject.SetThumbSize(dThumbSize);

                foreach (MyTextControl controlObject in ArrayTexts)
                    controlObject.SetThumbSize(dThumbSize);

                foreach (MyMonthThumbControl controlObject in ArrayMonthThumbs)
                    controlObject.SetThumbSize(dThumbSize);

                // Both date controls need the new handle size as well as the element arrays.
                m_DateControl.SetThumbSize(dThumbSize);
                m_DateControl02.SetThumbSize(dThumbSize);

                // The ruler mesh uses the same inverse scaling with a base of 80; in the example
                // it is 80 page units.
                double dRulerMesh = 80.0 / dMaxZoomPos / m_dZoom;

                // The page length is scaled by the ratio of visible width to ViewBox02 width. In
                // the example this gives 2000 * (1000 / 1990) ≈ 1005.
                double dActualWidth = CanvasPage.Width * (dViewBox01Width / ViewBox02.Width);
                m_RulerH.SetThumbSize(dThumbSize, dRulerMesh, dActualWidth);

                // The vertical ruler uses the usable height instead; in the example 1000 * (600 /
                // 990) ≈ 606.
                dActualWidth = CanvasPage.Height * (dViewBoxHeight / ViewBox02.Height);
                m_RulerV.SetThumbSize(dThumbSize, dRulerMesh, dActualWidth);

                UpdateZoomControls();
            }
            catch (Exception e)
            {
                AddError("SetZoom", e.Message);
            }
        }

        private void LoadImageFromTemp(bool bIsTemplate = false)
        {
            // Fills image slots 0 through 39 from files named image_<year>_<month>_<index>.png.
            // They come from templates/temp for a template, otherwise from the project folder.
            // ArrayImages needs at least 40 entries; an exception stops the loop, leaves later
            // slots unchanged and is logged.
            try
            {
                string strRelImagesPath = bIsTemplate ? "templates/temp" : m_strProjectName;
                
                for (int i = 0; i < 40; i++)
                {
                    string strRelPath = strRelImagesPath + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + i.ToString() + ".png";                    

                    MyImageControl imageControl = (MyImageControl)ArrayImages.GetValue(i);

                    imageControl.SetSourceStreamEx(strRelPath, false);
                }

                GC.Collect();
            }
            catch (Exception e)
            {
                AddError("LoadImageFromTemp", e.Message);
            }
        }

        // IsolatedStorage methods
        private void SaveAsTemplate(string strTemplateFolderName)
        {
            try
            {
                // The editor tab is enabled and selected and the canvas laid out before settings
                // are saved, so values are read from a current layout.
                TabEditor.IsEnabled = true;
                TabEditor.IsSelected = true;
                CanvasPage.UpdateLayout();

                // The project settings are written first; the copy branch below takes the
                // project's CalendarSettings.xml as it exists after this call.
                SaveSettings2XML(m_strProjectName, false);

                string strRelCalenderPath = m_strProjectName + "/CalendarSettings.xml";

                using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // strTemplateFolderName is used as a destination file path. For product type
                    // 12 the settings file is copied with overwrite, and nothing is written if it
                    // is absent.
                    if (m_nProductType.Equals((byte)12))
                    {
                        if (appStorage.FileExists(strRelCalenderPath))
                            appStorage.CopyFile(strRelCalenderPath, strTemplateFolderName, true);
                    }
                    else
                    {
                        // CreateFile replaces any existing file at that path.
                        using (var fileStream = appStorage.CreateFile(strTemplateFolderName))
                        {
                            XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings();
                            xmlWriterSettings.Indent = true;
                            xmlWriterSettings.NewLineOnAttributes = true;
                            using (XmlWriter xmlWriter = XmlWriter.Create(fileStream, xmlWriterSettings))
                            {
                                // Produces settings > template > productType, isBox, cardType,
                                // publicHolidays, schoolHolidays, dayNamesText, followed by
                                // whatever WriteSettings adds; the two end calls below close
                                // template and settings.
                                xmlWriter.WriteStartElement("settings");

                                    xmlWriter.WriteStartElement("template");

                                    xmlWriter.WriteStartElement("productType");
                                    xmlWriter.WriteString(m_nProductType.ToString());
                                    xmlWriter.WriteEndElement();

                                    xmlWriter.WriteStartElement("isBox");
                                    xmlWriter.WriteString(m_bIsBoxCalendar ? "true" : "false");
                                    xmlWriter.WriteEndElement();

                                    xmlWriter.WriteStartElement("cardType");
                                    xmlWriter.WriteString(m_nCardType.ToString());
                                    xmlWriter.WriteEndElement();

                                    xmlWriter.WriteStartElement("publicHolidays");
                                    // The value is "n" when public holidays are off, otherwise the
                                    // country. With holidays on, a Staat of Schweiz or Österreich
                                    // replaces the country with that name.
                                    string strHolidays = m_DateControl.m_bPublicHolidays ? m_DateControl.m_strPublicHolidaysCountry : "n";
                                    if (m_DateControl.m_strPublicHolidaysStaat.Equals("Schweiz") && m_DateControl.m_bPublicHolidays.Equals(true))
                                        strHolidays = "Schweiz";
                                    if (m_DateControl.m_strPublicHolidaysStaat.Equals("Österreich") && m_DateControl.m_bPublicHolidays.Equals(true))
                                        strHolidays = "Österreich";
                                    xmlWriter.WriteString(strHolidays);
                                    xmlWriter.WriteEndElement();

                                    xmlWriter.WriteStartElement("schoolHolidays");
                                    strHolidays = "n";
                                    if (m_DateControl.m_bSchoolHolidays)
                                        strHolidays = m_DateControl.m_strSchoolHolidaysCountry;
                                    xmlWriter.WriteString(strHolidays);
                                    xmlWriter.WriteEndElement();

                                    xmlWriter.WriteStartElement("dayNamesText");
                                    // The day names are serialized to a string and written as
                                    // escaped text, so a reader must take the element text and
                                    // deserialize it.
                                    string strDayNamesXml = m_DateControl.m_DayNames.Serialize();
                                    xmlWriter.WriteString(strDayNamesXml);
                                    xmlWriter.WriteEndElement();

                                    WriteSettings(xmlWriter);

                                    xmlWriter.WriteEndElement();                                
                                    xmlWriter.WriteEndElement();

                                xmlWriter.Flush();
                                xmlWriter.Close();
                            }
                            fileStream.Close();
                        }
                    }
                }
                TabEditor.IsSelected = true;
            }
            catch (Exception e)
            {
                AddError("SaveAsTemplate", e.Message);
            }
        }

        #endregion

        #region Appication Handling

        private void ButtonDownloadTemplates_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button and info text are hidden and DoEvents lets the window repaint before
                // the blocking FTP work starts.
                this.Cursor = Cursors.Wait;

                InfoDownloadTemplates01.Visibility = System.Windows.Visibility.Hidden;
                ButtonDownloadTemplates.Visibility = System.Windows.Visibility.Hidden;
                DoEvents(true);

                // Connects over FTP with explicit TLS in passive mode.
                WinSCP.SessionOptions sessionOptions = new WinSCP.SessionOptions
                {
                    Protocol = WinSCP.Protocol.Ftp,
                    HostName = "templates.example",
                    UserName = "FTP_USER_PLACEHOLDER",
                    Password = "FTP_PASSWORD_PLACEHOLDER",
                    FtpSecure = WinSCP.FtpSecure.ExplicitTls,
                    FtpMode = WinSCP.FtpMode.Passive
                };

                // Each remote full path is appended to this local path with slashes turned into
                // backslashes. For example, "/folder/a.png" becomes "<path>\folder\a.png".
                string strDownloadPath = IS_Speicherort.Text;

                using (WinSCP.Session session = new WinSCP.Session())
                {
                    session.Open(sessionOptions);

                    // If the product's template folder does not exist remotely, only an
                    // information message is shown and nothing is downloaded.
                    if (!session.FileExists("/" + m_strTemplateFolder))
                    {
                        this.Cursor = null;
                        Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Keine weiteren Vorlagen für dieses Produkt vorhanden.", "Vorlagen", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        InfoDownloadTemplates02.Visibility = System.Windows.Visibility.Visible;

                        IEnumerable<WinSCP.RemoteFileInfo> fileList =
                        session.EnumerateRemoteFiles("/" + m_strTemplateFolder, null, WinSCP.EnumerationOptions.AllDirectories);

                        // The enumeration is turned into an array before the loop, so the whole
                        // listing is read before GetFiles uses the same session.
                        foreach (WinSCP.RemoteFileInfo fileInfo in fileList.ToList().ToArray())
                        {
                            InfoDownloadTemplates02.Text = "Downloade " + fileInfo.Name;
                            DoEvents(true);
                            // Check throws when a transfer fails, so the catch handles it. Files
                            // downloaded before the failure stay on disk and the template list is
                            // not refreshed.
                            session.GetFiles(fileInfo.FullName, strDownloadPath + fileInfo.FullName.Replace("/", "\\")).Check();
                        }

                        session.Close();

                        // m_strPageRatio_Old is cleared before GetTemplates rebuilds the template
                        // list from the newly downloaded files.
                        m_strPageRatio_Old = "";
                        GetTemplates();

                        this.Cursor = null;
                        Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Vorlagen heruntergeladen", "Vorlagen", MessageBoxButton.OK, MessageBoxImage.Information);
                    }

                    // The info and button visibility is restored on both branches, and by the
                    // catch below when an exception is thrown.
                    InfoDownloadTemplates01.Visibility = System.Windows.Visibility.Visible;
                    InfoDownloadTemplates02.Visibility = System.Windows.Visibility.Hidden;
                    ButtonDownloadTemplates.Visibility = System.Windows.Visibility.Visible;
                    ExpanderDownloadTemplates.IsExpanded = false;
                }
            }
            catch (Exception ex)
            {
                // The error path resets the cursor and restores the button and info text but
                // leaves the expander as it was.
                AddError("ButtonDownloadTemplates_Click", ex.Message);
                this.Cursor = null;
                InfoDownloadTemplates01.Visibility = System.Windows.Visibility.Visible;
                InfoDownloadTemplates02.Visibility = System.Windows.Visibility.Hidden;
                ButtonDownloadTemplates.Visibility = System.Windows.Visibility.Visible;
            }
        }




        #endregion
    }
}
