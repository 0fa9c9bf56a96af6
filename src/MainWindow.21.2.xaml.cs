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

        private void SetZoom()
        {
            if (CanvasPage == null)
                return;

            if (ViewBox01 == null)
                return;

            if (ViewBox02 == null)
                return;

            // Zooming needs the canvas size and the element arrays of a loaded project. Before a
            // project is loaded, the call does nothing.
            if (!m_bProjectLoaded)
                return;

            // The layout pass refreshes ActualWidth before it is read. Without it, the first call
            // after a resize would use stale sizes.
            ViewBox01.UpdateLayout();

            // Before the first layout, or with an unset canvas, the sizes are 0 or NaN. Dividing
            // by them would give infinite factors, so the zoom is left as it is.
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
                // The usable height is the tab control minus the editor tab strip, not
                // ViewBox01.ActualHeight, so the page fits below the tabs.
                double dViewBoxHeight = MainTabControl.ActualHeight - TabEditor.ActualHeight;
                double dZoomWidthFactor = dViewBox01Width / CanvasPage.Width;
                double dZoomHeightFactor = dViewBoxHeight / CanvasPage.Height;
                // The smaller of the two factors fits the whole page inside the available area.
                // With a 1000x700 canvas, an 800-wide viewbox and 560 of free height, both factors
                // are 0.8, so at m_dZoom 1 ViewBox02 becomes 790x550.
                double dMaxZoomPos = System.Math.Min(dZoomWidthFactor, dZoomHeightFactor);                

                // The 10 units taken off keep the page slightly smaller than its container, so no
                // scrollbar appears at the fit size.
                ViewBox02.Width = CanvasPage.Width * dMaxZoomPos * m_dZoom - 10;
                ViewBox02.Height = CanvasPage.Height * dMaxZoomPos * m_dZoom - 10;

                // Handles keep a constant size on screen by shrinking in canvas units as the zoom
                // grows. At fit factor 0.8 and zoom 1 this gives 25 units, which shows as 20
                // pixels. At zoom 2 it gives 12.5 units.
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

                m_DateControl.SetThumbSize(dThumbSize);
                m_DateControl02.SetThumbSize(dThumbSize);

                // Ruler ticks follow the same rule as the thumbs, so they stay 80 screen pixels
                // apart. At fit factor 0.8 they are 100 canvas units apart.
                double dRulerMesh = 80.0 / dMaxZoomPos / m_dZoom;

                // This is the canvas length visible across the outer viewbox. When zoomed in,
                // ViewBox02 is wider than ViewBox01, so this value is smaller than
                // CanvasPage.Width.
                double dActualWidth = CanvasPage.Width * (dViewBox01Width / ViewBox02.Width);
                m_RulerH.SetThumbSize(dThumbSize, dRulerMesh, dActualWidth);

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
            try
            {
                // Template previews load their images from the shared "templates/temp" folder
                // rather than from the project folder.
                string strRelImagesPath = bIsTemplate ? "templates/temp" : m_strProjectName;
                
                // Slots 0 to 39 are always loaded. ArrayImages must hold at least 40 entries, or
                // GetValue throws and the rest of the slots stay unloaded.
                for (int i = 0; i < 40; i++)
                {
                    // File names encode the current year and month, for example
                    // "images/image_2024_12_3.png" for slot 3. Each month page therefore has its
                    // own set of images.
                    string strRelPath = strRelImagesPath + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + i.ToString() + ".png";                    

                    MyImageControl imageControl = (MyImageControl)ArrayImages.GetValue(i);

                    imageControl.SetSourceStreamEx(strRelPath, false);
                }

                // This frees the bitmap memory released by the 40 image reloads right away,
                // instead of waiting for the next collection.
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
                // The editor tab is selected and laid out first, so the canvas has real sizes when
                // its settings are serialized.
                TabEditor.IsEnabled = true;
                TabEditor.IsSelected = true;
                CanvasPage.UpdateLayout();

                // The project settings file is written out fresh before it is copied, so the
                // template matches the current editor state.
                SaveSettings2XML(m_strProjectName, false);

                string strRelCalenderPath = m_strProjectName + "/CalendarSettings.xml";

                using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Product type 12 saves its full project settings file as the template, copied
                    // over any existing file. All other types write a reduced XML with a template
                    // header followed by WriteSettings.
                    if (m_nProductType.Equals((byte)12))
                    {
                        // If the settings file does not exist, no template is written and no error
                        // is reported.
                        if (appStorage.FileExists(strRelCalenderPath))
                            appStorage.CopyFile(strRelCalenderPath, strTemplateFolderName, true);
                    }
                    else
                    {
                        // CreateFile overwrites any template of the same name in user storage.
                        using (var fileStream = appStorage.CreateFile(strTemplateFolderName))
                        {
                            XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings();
                            xmlWriterSettings.Indent = true;
                            xmlWriterSettings.NewLineOnAttributes = true;
                            using (XmlWriter xmlWriter = XmlWriter.Create(fileStream, xmlWriterSettings))
                            {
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
                                    // The value is "n" when public holidays are off. For the
                                    // states Schweiz and Österreich, the state name replaces the
                                    // country code, so loaders must accept both forms.
                                    string strHolidays = m_DateControl.m_bPublicHolidays ? m_DateControl.m_strPublicHolidaysCountry : "n";
                                    if (m_DateControl.m_strPublicHolidaysStaat.Equals("Schweiz") && m_DateControl.m_bPublicHolidays.Equals(true))
                                        strHolidays = "Schweiz";
                                    if (m_DateControl.m_strPublicHolidaysStaat.Equals("Österreich") && m_DateControl.m_bPublicHolidays.Equals(true))
                                        strHolidays = "Österreich";
                                    xmlWriter.WriteString(strHolidays);
                                    xmlWriter.WriteEndElement();

                                    // This is "n" when school holidays are off, otherwise the
                                    // school-holiday country.
                                    xmlWriter.WriteStartElement("schoolHolidays");
                                    strHolidays = "n";
                                    if (m_DateControl.m_bSchoolHolidays)
                                        strHolidays = m_DateControl.m_strSchoolHolidaysCountry;
                                    xmlWriter.WriteString(strHolidays);
                                    xmlWriter.WriteEndElement();

                                    xmlWriter.WriteStartElement("dayNamesText");
                                    // The day-name settings are stored as a serialized string
                                    // inside one text element. The writer escapes it, so the
                                    // result is not nested XML.
                                    string strDayNamesXml = m_DateControl.m_DayNames.Serialize();
                                    xmlWriter.WriteString(strDayNamesXml);
                                    xmlWriter.WriteEndElement();

                                    // WriteSettings writes inside the open "template" element. The
                                    // two end calls below close "template" and then "settings".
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
                this.Cursor = Cursors.Wait;

                InfoDownloadTemplates01.Visibility = System.Windows.Visibility.Hidden;
                ButtonDownloadTemplates.Visibility = System.Windows.Visibility.Hidden;
                // DoEvents lets the hidden controls and the wait cursor repaint before the
                // blocking connection starts.
                DoEvents(true);

                WinSCP.SessionOptions sessionOptions = new WinSCP.SessionOptions
                {
                    Protocol = WinSCP.Protocol.Ftp,
                    HostName = "templates.example",
                    UserName = "FTP_USER_PLACEHOLDER",
                    Password = "FTP_PASSWORD_PLACEHOLDER",
                    FtpSecure = WinSCP.FtpSecure.ExplicitTls,
                    FtpMode = WinSCP.FtpMode.Passive
                };

                string strDownloadPath = IS_Speicherort.Text;

                using (WinSCP.Session session = new WinSCP.Session())
                {
                    session.Open(sessionOptions);

                    // The template folder on the server is named by m_strTemplateFolder. If it is
                    // missing, the user is told that no extra templates exist, and nothing is
                    // downloaded.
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

                        // The listing is fully materialized before the downloads begin, so nothing
                        // is enumerated while transfers run on the same session.
                        foreach (WinSCP.RemoteFileInfo fileInfo in fileList.ToList().ToArray())
                        {
                            InfoDownloadTemplates02.Text = "Downloade " + fileInfo.Name;
                            DoEvents(true);
                            // Each remote path such as "/folder/a/b.xml" is appended to the
                            // download root with backslashes. The root text must therefore not end
                            // with a separator, or the path gets a doubled one.
                            session.GetFiles(fileInfo.FullName, strDownloadPath + fileInfo.FullName.Replace("/", "\\"));
                        }

                        session.Close();

                        // Clearing the old ratio makes GetTemplates rebuild the list instead of
                        // skipping the refresh because the ratio looks unchanged.
                        m_strPageRatio_Old = "";
                        GetTemplates();

                        this.Cursor = null;
                        Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Vorlagen heruntergeladen", "Vorlagen", MessageBoxButton.OK, MessageBoxImage.Information);
                    }

                    // The info and button visibility is restored on both branches, but not when an
                    // exception is thrown. In that case the button stays hidden.
                    InfoDownloadTemplates01.Visibility = System.Windows.Visibility.Visible;
                    InfoDownloadTemplates02.Visibility = System.Windows.Visibility.Hidden;
                    ButtonDownloadTemplates.Visibility = System.Windows.Visibility.Visible;
                    ExpanderDownloadTemplates.IsExpanded = false;
                }
            }
            catch (Exception ex)
            {
                AddError("ButtonDownloadTemplates_Click", ex.Message);
            }
        }

        private void ButtonSaveAsTemplate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every product type except 11 saves a zip package (.dwv) that is also copied into
                // user storage. Type 11 saves a plain XML template.
                if(!m_nProductType.Equals((byte)11))
                {
                    Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                    saveFileDialog.Filter = "Designer Windows Vorlagen (*.dwv)|*.dwv";
                    saveFileDialog.Title = "Vorlage speichern";
                    saveFileDialog.DefaultExt = "dwv";

                    if ((bool)saveFileDialog.ShowDialog())
                    {
                        this.Cursor = Cursors.Wait;
                        MainTabControl.Opacity = 0.5;
                        InfoPanel.Visibility = System.Windows.Visibility.Visible;
                        InfoPanel_Text.Text = "Erstelle Vorlage...";
                        DoEvents(true);

                        // The storage folder is chosen from the product and the page ratio, for
                        // example "templates/week_2_3". A box calendar overrides the product type
                        // check.
                        string strRelTemplatePath = "templates/" + m_strPageRatio;

                        if (m_bIsBoxCalendar)
                        {
                            strRelTemplatePath = "templates/box_" + m_strPageRatio;
                        }
                        else if (m_nProductType == 4)
                        {
                            strRelTemplatePath = "templates/week_" + m_strPageRatio;
                        }
                        else if (m_nProductType == 10)
                        {
                            strRelTemplatePath = "templates/card_" + m_strPageRatio;
                        }
                        else if (m_nProductType == 12)
                        {
                            // Greeting cards are stored by theme. Card types 0 and 2 go in
                            // single-card folders, types 1 and 3 in "gruss_klapp" folders. Any
                            // other card type keeps the plain ratio folder.
                            string strTheme = (ComboTemplates2DefaultThemaGreetingCard.SelectedItem as ComboBoxItem).Content.ToString();

                            if (m_nCardType.Equals((byte)0)
                                || m_nCardType.Equals((byte)2))
                            {
                                strRelTemplatePath = "templates/gruss/" + strTheme + "/" + m_strPageRatio;
                            }
                            if (m_nCardType.Equals((byte)1)
                                || m_nCardType.Equals((byte)3))
                            {
                                strRelTemplatePath = "templates/gruss/gruss_klapp/" + strTheme + "/" + m_strPageRatio;
                            }
                        }
                        else if (m_nProductType == 20)
                        {
                            strRelTemplatePath = "templates/countdown_" + m_strPageRatio;
                        }

                        string strTemplateFileName = new FileInfo(saveFileDialog.FileName).Name;
                        string strRelTemplateFile = strRelTemplatePath + "/" + strTemplateFileName;

                        using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            using (ZipOutputStream zipOutputStream = new ZipOutputStream(saveFileDialog.OpenFile()))
                            {
                                string strRelImagesPath = m_strProjectName + "/images";

                                if (appStorage.DirectoryExists(strRelImagesPath))
                                {
                                    if (CheckTemplatWithImages.IsChecked.Value)
                                    {
                                        // Only the images of the current year and month go into
                                        // the package. Greeting cards, product type 12, take every
                                        // image in the project.
                                        string strSearchPattern = strRelImagesPath + "\\image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_*.*";

                                        if (m_nProductType.Equals((byte)12))
                                        {
                                            strSearchPattern = strRelImagesPath + "\\image_*.*";
                                        }

                                        // Copy all images first

                                        var ImageFileNames = appStorage.GetFileNames(strSearchPattern);

                                        foreach (string imageFileName in ImageFileNames)
                                        {
                                            InfoPanel_Text.Text = "Erstelle Vorlage - kopiere Bild " + imageFileName;
                                            DoEvents(true);

                                            using (IsolatedStorageFileStream isolatedStream = appStorage.OpenFile(strRelImagesPath + "//" + imageFileName,
                                                System.IO.FileMode.Open, System.IO.FileAccess.Read))
                                            {
                                                byte[] strBuffer = new byte[isolatedStream.Length];
                                                isolatedStream.Read(strBuffer, 0, strBuffer.Length);
                                                // Images are stored under "images/" in the zip, and
                                                // the settings file sits at the root. A loader
                                                // relies on this layout.
                                                ZipEntry zipEntry = new ZipEntry("images/" + imageFileName);
                                                zipEntry.DateTime = System.DateTime.Now;
                                                // Setting the size before PutNextEntry lets
                                                // SharpZipLib write the entry header with known
                                                // lengths.
                                                zipEntry.Size = strBuffer.Length;
                                                zipOutputStream.PutNextEntry(zipEntry);
                                                zipOutputStream.Write(strBuffer, 0, strBuffer.Length);
                                            }
                                        }
                                    }
                                }

                                strRelImagesPath = m_strProjectName;
                                string strFileName = new FileInfo(saveFileDialog.FileName).Name;

                                // The new template becomes the selected one, so the settings saved
                                // next refer to it.
                                m_strSelectedTemplate = strRelTemplatePath + "/" + strFileName;

                                // The settings are written after the images and after the
                                // selection changes, so the packaged XML carries the new template
                                // path.
                                SaveSettings2XML(m_strProjectName, false);

                                string strSettingsFileName = "CalendarSettings.xml";
                                if (appStorage.DirectoryExists(strRelImagesPath))
                                {
                                    using (IsolatedStorageFileStream isolatedStream = appStorage.OpenFile(strRelImagesPath + "//" + strSettingsFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                                    {
                                        byte[] strBuffer = new byte[isolatedStream.Length];
                                        isolatedStream.Read(strBuffer, 0, strBuffer.Length);
                                        ZipEntry zipEntry = new ZipEntry(strSettingsFileName);
                                        zipEntry.DateTime = System.DateTime.Now;
                                        zipEntry.Size = strBuffer.Length;
                                        zipOutputStream.PutNextEntry(zipEntry);
                                        zipOutputStream.Write(strBuffer, 0, strBuffer.Length);
                                    }
                                }

                                // Finish writes the zip central directory. Disposing the stream
                                // then closes the file the dialog opened.
                                zipOutputStream.Finish();
                            }

                            if (!appStorage.DirectoryExists(strRelTemplatePath))
                            {
                                appStorage.CreateDirectory(strRelTemplatePath);
                            }                            

                            // The finished package file is read back from disk into user storage,
                            // so the copy is only made once the zip has been fully written and
                            // closed.
                            using (var fileStream = appStorage.CreateFile(strRelTemplateFile))
                            {
                                // Read the source file into a byte array.
                                using (FileStream fileStreamSourceFile = new FileStream(saveFileDialog.FileName, FileMode.Open, FileAccess.Read))
                                {
                                    byte[] buffer = new byte[fileStreamSourceFile.Length];
                                    fileStreamSourceFile.Read(buffer, 0, buffer.Length);
                                    fileStream.Write(buffer, 0, buffer.Length);
                                }
                            }

                            // EndBusyInfo is only reached on success. After an exception, the wait
                            // cursor and dimmed tabs remain.
                            EndBusyInfo();
                            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Die Vorlage wurde gespeichert.", "", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                }
                else
                {
                    TabEditor.IsEnabled = true;
                    TabEditor.IsSelected = true;
                    CanvasPage.UpdateLayout();

                    string filter = "XML-Dateien (*.xml)|*.xml";
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Filter = filter;
                    sfd.DefaultExt = "xml";

                    // If the dialog is cancelled, nothing is written. The settings are still saved
                    // only after the user confirms.
                    if (!(bool)sfd.ShowDialog())
                        return;

                    SaveSettings2XML(m_strProjectName, false);

                    string filePath = sfd.FileName;
                    // The settings path serves two purposes: it is the source of the filtered copy
                    // written to disk, and it is the file copied into storage for product type 12.
                    string strRelSettingsPath = m_strProjectName + "/CalendarSettings.xml";

                    if (m_nProductType.Equals((byte)12))
                    {
                        using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(sfd.OpenFile()))
                        {
                            // This opens the store with explicit User, Domain and Assembly scope,
                            // while other methods use GetUserStoreForApplication. Both must
                            // resolve to the same store, or the CalendarSettings.xml written by
                            // SaveSettings2XML will not be found here.
                            using (IsolatedStorageFile isf = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null))
                            {
                                using (IsolatedStorageFileStream fs = isf.OpenFile(strRelSettingsPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                                {
                                    using (System.IO.StreamReader sr = new System.IO.StreamReader(fs))
                                    {
                                        // Copying starts on, so any lines before the template
                                        // block, such as the XML declaration and the root element,
                                        // reach the output.
                                        bool copyOn = true;
                                        while (!sr.EndOfStream)
                                        {
                                            string strLine = sr.ReadLine();
                                            // Lines are copied until one contains "<template>",
                                            // then skipped until one contains "<page_2014". This
                                            // drops the template header block from the saved
                                            // settings and resumes at the page data. It works line
                                            // by line, so it depends on each tag starting its own
                                            // line.
                                            if (strLine != null && strLine.Contains("<template>"))
                                            {
                                                copyOn = false;
                                            }
                                            else if (strLine != null && strLine.Contains("<page_2014"))
                                            {
                                                copyOn = true;
                                            }
                                            if (copyOn)
                                                streamWriter.WriteLine(strLine);
                                        }
                                    }
                                    streamWriter.Flush();
                                }
                            }
                        }
                    }
                    else
                    {
                        using (System.IO.Stream fileStream = sfd.OpenFile())
                        {
                            XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings();
                            xmlWriterSettings.Indent = true;
                            xmlWriterSettings.NewLineOnAttributes = true;
                            using (XmlWriter xmlWriter = XmlWriter.Create(fileStream, xmlWriterSettings))
                            {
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

                    // Save Template into IsoStorage
                    string strRelTemplatePath = "templates/" + m_strPageRatio;

                    if (m_bIsBoxCalendar)
                    {
                        strRelTemplatePath = "templates/box_" + m_strPageRatio;
                    }
                    else if (m_nProductType == 4)
                    {
                        strRelTemplatePath = "templates/week_" + m_strPageRatio;
                    }
                    else if (m_nProductType == 10)
                    {
                        strRelTemplatePath = "templates/card_" + m_strPageRatio;
                    }
                    else if (m_nProductType == 12)
                    {
                        string strTheme = (ComboTemplates2DefaultThemaGreetingCard.SelectedItem as ComboBoxItem).Content.ToString();

                        if (m_nCardType.Equals((byte)0)
                                || m_nCardType.Equals((byte)2))
                        {
                            strRelTemplatePath = "templates/gruss/" + strTheme + "/" + m_strPageRatio;
                        }
                        if (m_nCardType.Equals((byte)1)
                                || m_nCardType.Equals((byte)3))
                        {
                            strRelTemplatePath = "templates/gruss/gruss_klapp/" + strTheme + "/" + m_strPageRatio;
                        }
                    }
                    else if (m_nProductType == 20)
                    {
                        strRelTemplatePath = "templates/countdown_" + m_strPageRatio;
                    }

                    using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null))
                    {
                        if (!appStorage.DirectoryExists(strRelTemplatePath))
                        {
                            appStorage.CreateDirectory(strRelTemplatePath);
                        }

                        // The template in storage keeps the file name the user chose, placed in
                        // the product-specific folder.
                        filePath = strRelTemplatePath + "/" + Path.GetFileName(filePath);

                        if (m_nProductType.Equals((byte)12))
                        {
                            // In storage, product type 12 keeps the unfiltered settings, including
                            // the template block. The file written to disk had that block removed.
                            if (appStorage.FileExists(strRelSettingsPath))
                                appStorage.CopyFile(strRelSettingsPath, filePath, true);
                        }
                        else
                        {
                            using (var fileStream = appStorage.CreateFile(filePath))
                            {
                                XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings();
                                xmlWriterSettings.Indent = true;
                                xmlWriterSettings.NewLineOnAttributes = true;
                                using (XmlWriter xmlWriter = XmlWriter.Create(fileStream, xmlWriterSettings))
                                {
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
                    TabTools.IsSelected = true;
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Die Vorlage wurde gespeichert!");
                }
            }
            catch (Exception ex)
            {
                AddError("ButtonSaveAsTemplate_Click", ex.Message);
            }
        }

        private void ButtonTemplates2Default_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Klicken Sie auf OK, um die Vorlagen auf die Standardwerte zurückzusetzen.", "Zurücksetzen", MessageBoxButton.OKCancel);
            if (result != MessageBoxResult.OK)
                return;

            // Each default folder is removed by name, one after another. A folder that is not
            // listed here keeps its user templates after the reset.
            DeleteFolderFromIS("templates/1_1");            
            DeleteFolderFromIS("templates/1_2");
            DeleteFolderFromIS("templates/1_3");
            DeleteFolderFromIS("templates/2_1");            
            DeleteFolderFromIS("templates/2_3");            
            DeleteFolderFromIS("templates/3_2");            
            DeleteFolderFromIS("templates/3_1");            

            DeleteFolderFromIS("templates/card_3_2");
            DeleteFolderFromIS("templates/card_2_3");
            DeleteFolderFromIS("templates/card_1_1");
            DeleteFolderFromIS("templates/card_2_1");
            DeleteFolderFromIS("templates/card_1_2");

            DeleteFolderFromIS("templates/gruss/Liebe/3_2");
            DeleteFolderFromIS("templates/gruss/Liebe/2_3");
            DeleteFolderFromIS("templates/gruss/Liebe/1_2");            
            DeleteFolderFromIS("templates/gruss/Liebe/2_1");            
            DeleteFolderFromIS("templates/gruss/Neutral/3_2");
            DeleteFolderFromIS("templates/gruss/Neutral/2_3");            
            DeleteFolderFromIS("templates/gruss/Neutral/2_1");
            DeleteFolderFromIS("templates/gruss/Neutral/1_2");
            DeleteFolderFromIS("templates/gruss/Ostern/3_2");
            DeleteFolderFromIS("templates/gruss/Ostern/2_3");
            DeleteFolderFromIS("templates/gruss/Ostern/2_1");
            DeleteFolderFromIS("templates/gruss/Ostern/1_2");            
            DeleteFolderFromIS("templates/gruss/Schule/3_2");
            DeleteFolderFromIS("templates/gruss/Schule/2_3");            
            DeleteFolderFromIS("templates/gruss/Schule/2_1");
            DeleteFolderFromIS("templates/gruss/Schule/1_2");
            DeleteFolderFromIS("templates/gruss/Weihnachten/3_2");
            DeleteFolderFromIS("templates/gruss/Weihnachten/2_3");            
            DeleteFolderFromIS("templates/gruss/Weihnachten/1_2");
            DeleteFolderFromIS("templates/gruss/Weihnachten/2_1");

            DeleteFolderFromIS("templates/gruss/gruss_klapp/Liebe/3_2");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Liebe/2_3");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Liebe/2_1");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Liebe/1_2");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Neutral/3_2");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Neutral/2_3");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Neutral/2_1");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Neutral/1_2");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Ostern/3_2");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Ostern/2_3");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Ostern/2_1");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Ostern/1_2");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Schule/3_2");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Schule/2_3");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Schule/2_1");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Schule/1_2");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Weihnachten/3_2");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Weihnachten/2_3");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Weihnachten/2_1");
            DeleteFolderFromIS("templates/gruss/gruss_klapp/Weihnachten/1_2");

            DeleteFolderFromIS("templates/week_1_1");            
            DeleteFolderFromIS("templates/week_1_2");
            DeleteFolderFromIS("templates/week_1_3");
            DeleteFolderFromIS("templates/week_2_1");            
            DeleteFolderFromIS("templates/week_3_1");            
            DeleteFolderFromIS("templates/week_2_3");            
            DeleteFolderFromIS("templates/week_3_2");            

            DeleteFolderFromIS("templates/countdown_2_3");
            DeleteFolderFromIS("templates/countdown_3_2");
            DeleteFolderFromIS("templates/countdown_1_1");

            DeleteFolderFromIS("templates/box_2_3");
            DeleteFolderFromIS("templates/box_3_2");
            
            // The page size is read again before the templates are restored, so CopyTemplates2IS
            // and GetTemplates use the current ratio.
            GetPageSizeTemplate();

            m_strPageRatio_Old = "";

            // The default templates are copied back only after the deletions. Reversing the order
            // would delete the defaults that were just restored.
            CopyTemplates2IS();
            GetTemplates();

            // The editor and template tabs are disabled until a project is loaded again, because
            // the loaded project may point to templates that were removed.
            TabEditor.IsEnabled = TabTemplates.IsEnabled = false;
            TabLayout.IsSelected = true;
            Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Fertig. Bitte Projekt neu laden", "Zurücksetzen");
        }

        /// <summary>
        /// This deletes one storage folder and the files directly inside it. Subfolders are not
        /// deleted, so DeleteDirectory fails on a folder that still contains any.
        /// </summary>
        private void DeleteFolderFromIS(string strFolder)
        {
            try
            {                
                using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (appStorage.DirectoryExists(strFolder))
                    {
                        // GetFileNames returns bare names, so the folder is put back in front of
                        // each one before it is deleted.
                        string[] fileNames = appStorage.GetFileNames(strFolder + "\\*.*");
                        foreach (string fileName in fileNames)
                        {
                            appStorage.DeleteFile(strFolder + "/" + fileName);
                        }
                        appStorage.DeleteDirectory(strFolder);
                    }

                }
            }
            catch (Exception e)
            {
                // Errors are shown instead of rethrown, so one failing folder does not stop the
                // reset of the others.
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "DeleteFolderFromIS:\n" + strFolder + "\n" + e.Message);
            }
        }

        #endregion
    }
}
