/*
 * Saves the current project as a reusable template in isolated storage and resets the stored
 * templates to the shipped defaults. For product types other than 11, the save packs the project's
 * images and CalendarSettings.xml into a zip at a path the user picks. It then copies that zip
 * byte for byte into a templates folder in isolated storage, chosen from the box flag, product
 * type, card type and page ratio. For product type 11, it writes the settings as XML both to the
 * chosen file and to the matching templates folder. The reset deletes a fixed list of template
 * folders through DeleteFolderFromIS, then calls GetPageSizeTemplate, CopyTemplates2IS and
 * GetTemplates to rebuild the defaults.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Microsoft.Win32;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Handles the save-as-template button in two ways: product type 11 exports plain XML
        /// settings, and every other type builds a .dwv zip package. In both cases a second copy
        /// ends up in isolated storage under templates/.
        /// </summary>
        private void ButtonSaveAsTemplate_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from the dialogs, storage or zip work is passed to AddError with this
            // method's name, so a failure leaves no partial message box but may leave the busy
            // overlay shown.
            try
            {
                // Equals(11) on the int field is a plain value comparison, the same as != 11 here.
                if (!m_nProductType.Equals(11))
                {
                    // Only the file name part of the chosen path is reused later, as the
                    // template's name inside the isolated-storage templates folder.
                    SaveFileDialog dlg = new SaveFileDialog
                    {
                        Filter = "Designer Windows Vorlagen (*.dwv)|*.dwv",
                        Title = "Vorlage speichern",
                        DefaultExt = "dwv"
                    };
                    // ShowDialog returns bool?, so comparing with true treats both cancel and a
                    // null result as "do nothing".
                    if (dlg.ShowDialog() == true)
                    {
                        // The wait cursor, dimmed tab control and info panel stay in place until
                        // EndBusyInfo runs on the success path.
                        this.Cursor = System.Windows.Input.Cursors.Wait;

                        MainTabControl.Opacity = 0.5;
                        InfoPanel.Visibility = Visibility.Visible;
                        InfoPanel_Text.Text = "Erstelle Vorlage...";
                        // DoEvents(true) is called right after the status text is set, before the
                        // long packing loop starts, and again for each image.
                        DoEvents(true);

                        // Pfad festlegen, in den die Vorlage gespeichert werden soll
                        string strDir = "templates/" + m_strPageRatio;

                        // The box flag is tested first, so a box calendar gets the box_ prefix
                        // whatever its product type. For example, with page ratio "3_2" a box
                        // calendar maps to "templates/box_3_2", type 4 to "templates/week_3_2",
                        // and any unlisted type to "templates/3_2".
                        if (m_bIsBoxCalendar)
                            strDir = "templates/box_" + m_strPageRatio;
                        else if (m_nProductType == 4)
                            strDir = "templates/week_" + m_strPageRatio;
                        else if (m_nProductType == 10)
                            strDir = "templates/card_" + m_strPageRatio;
                        else if (m_nProductType == 12)
                        {
                            // The theme folder comes from the selected combo item's content. With
                            // no selection, or with an item that is not a ComboBoxItem, this
                            // throws and the catch reports it.
                            string strTheamFloder = (this.ComboTemplates2DefaultThemaGreetingCard.SelectedItem as ComboBoxItem).Content.ToString();
                            // Card types 0 and 2 go directly under the theme folder, and 1 and 3
                            // under gruss_klapp. Any other card type keeps the default
                            // "templates/" + ratio path set above.
                            if (m_nCardType == 0 || m_nCardType == 2)
                                strDir = "templates/gruss/" + strTheamFloder + "/" + m_strPageRatio;
                            else if (m_nCardType == 1 || m_nCardType == 3)
                                strDir = "templates/gruss/gruss_klapp/" + strTheamFloder + "/" + m_strPageRatio;
                        }
                        else if (m_nProductType == 20)
                            strDir = "templates/countdown_" + m_strPageRatio;

                        // Dateiname, mit dem die Vorlage gespeichert werden soll
                        string strFileName = new FileInfo(dlg.FileName).Name;
                        // For a chosen file named Foo.dwv and ratio "3_2" this becomes
                        // "templates/3_2/Foo.dwv". The target in isolated storage has the same
                        // file name as the file on disk.
                        strFileName = strDir + "/" + strFileName;

                        // The user store for the application is opened once here and used for
                        // reading images and settings and for writing the template copy.
                        using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // The zip is written straight into the file the dialog selected. That
                            // file must be fully closed before it is read back below, which is why
                            // the copy step comes after this using block.
                            using (ZipOutputStream s = new ZipOutputStream(dlg.OpenFile()))
                            {
                                // --------------------------------------------------------------------
                                //  images packen
                                // --------------------------------------------------------------------
                                string strImagesDir = m_strProjectName + "/images";
                                // Images are optional. If the project has no images folder, the
                                // package contains only the settings entry.
                                if (isoFile.DirectoryExists(strImagesDir))
                                {
                                    // IsChecked is bool?, and .Value throws if the check box is in
                                    // the indeterminate state.
                                    if (this.CheckTemplatWithImages.IsChecked.Value)
                                    {
                                        // Kalenderblätter
                                        string strFileNames = strImagesDir + "\\image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_*.*";

                                        // Grußkarte und Klappkarte
                                        if (m_nProductType.Equals(12))
                                        {
                                            // Calendar pages pack only the current page's images,
                                            // matched as image_<year>_<month>_*.*, with the
                                            // numbers written without padding. Product type 12
                                            // packs every image_ file in the folder.
                                            strFileNames = strImagesDir + "\\image_*.*";
                                        }

                                        // GetFileNames returns bare file names without the folder,
                                        // so the full path is rebuilt when each file is opened.
                                        foreach (string strImageFileName in isoFile.GetFileNames(strFileNames))
                                        {
                                            InfoPanel_Text.Text = "Erstelle Vorlage - kopiere Bild " + strImageFileName;
                                            DoEvents(true);

                                            using (IsolatedStorageFileStream isoFileStream = isoFile.OpenFile(strImagesDir + "//" + strImageFileName, FileMode.Open, FileAccess.Read))
                                            {
                                                // Each image is read completely into a buffer sized
                                                // from the stream length before it is written to the
                                                // zip.
                                                byte[] buffer = new byte[isoFileStream.Length];
                                                isoFileStream.Read(buffer, 0, buffer.Length);

                                                // add image to the zip package
                                                ZipEntry entry = new ZipEntry(("images/" + strImageFileName))
                                                {
                                                    DateTime = DateTime.Now,
                                                    Size = buffer.Length
                                                };
                                                // Entries are stored under "images/" inside the zip,
                                                // matching the project's images subfolder. Size is
                                                // set on the entry before PutNextEntry so the header
                                                // carries it.
                                                s.PutNextEntry(entry);
                                                s.Write(buffer, 0, buffer.Length);
                                            }
                                        }
                                    }
                                }

                                // Aktuelle Einstellungen holen und speichern
                                strImagesDir = m_strProjectName;
                                // m_strSelectedTemplate is given the in-store path the template
                                // will get, and it is assigned before SaveSettings2XML is called.
                                string strTemplateName = new FileInfo(dlg.FileName).Name;
                                m_strSelectedTemplate = strDir + "/" + strTemplateName;
                                // SaveSettings2XML is expected to leave CalendarSettings.xml in
                                // the project folder. The file is opened with FileMode.Open below,
                                // which throws if it is absent.
                                SaveSettings2XML(m_strProjectName, false);
                                string strFileNameSettings = "CalendarSettings.xml";

                                // If the project folder does not exist, no settings entry is added
                                // and the zip contains only whatever images were packed.
                                if (isoFile.DirectoryExists(strImagesDir))
                                {
                                    using (IsolatedStorageFileStream isoFileStream = isoFile.OpenFile(strImagesDir + "//" + strFileNameSettings, FileMode.Open, FileAccess.Read))
                                    {
                                        byte[] buffer = new byte[isoFileStream.Length];
                                        isoFileStream.Read(buffer, 0, buffer.Length);

                                        // add settings to the zip package
                                        ZipEntry entry = new ZipEntry((strFileNameSettings))
                                        {
                                            DateTime = DateTime.Now,
                                            Size = buffer.Length
                                        };
                                        // The settings file sits at the root of the zip, next to
                                        // the images/ folder.
                                        s.PutNextEntry(entry);
                                        s.Write(buffer, 0, buffer.Length);
                                    }
                                }
                                // Finish writes the zip's central directory. Without it the
                                // package on disk would not be a complete archive.
                                s.Finish();
                            }

                            // Vorlagen Ordner prüfen...
                            if (!isoFile.DirectoryExists(strDir))
                                isoFile.CreateDirectory(strDir);

                            // ...und Vorlage im Ordner speichern
                            using (IsolatedStorageFileStream isoFileStream = isoFile.CreateFile(strFileName))
                            {
                                // The finished zip is read back from disk in one buffer and
                                // written to the isolated-storage file. CreateFile replaces an
                                // existing template of the same name.
                                using (FileStream inputFileStream = new FileStream(dlg.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                                {
                                    byte[] buffer = new byte[inputFileStream.Length];
                                    inputFileStream.Read(buffer, 0, buffer.Length);

                                    isoFileStream.Write(buffer, 0, buffer.Length);
                                }
                            }

                            // EndBusyInfo is called only when everything above succeeded, before
                            // the confirmation box.
                            EndBusyInfo();
                            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Die Vorlage wurde gespeichert.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                }
                else
                {
                    // The editor tab is enabled and selected, and CanvasPage.UpdateLayout forces a
                    // layout pass, all before any settings are saved or exported.
                    this.TabEditor.IsEnabled = true;
                    this.TabEditor.IsSelected = true;
                    this.CanvasPage.UpdateLayout();

                    string strFilter = "XML-Dateien (*.xml)|*.xml";
                    SaveFileDialog fdlg = new SaveFileDialog
                    {
                        Filter = strFilter,
                        DefaultExt = "xml"
                    };
                    // Cancelling the XML dialog returns before any settings are written to storage
                    // or disk.
                    if (fdlg.ShowDialog() != true)
                        return;

                    // The project settings are saved into the project folder in isolated storage
                    // first. strIaolatedStorageFileName below points at that file.
                    SaveSettings2XML(m_strProjectName, false);
                    string strFileName = fdlg.FileName;

                    // Dateiname, unter welchem die Settings gespeichert wurden in die gewünschte Datei kopieren
                    string strIaolatedStorageFileName = m_strProjectName + "/CalendarSettings.xml";
                    if (m_nProductType.Equals(12))
                    {
                        using (StreamWriter textWriter = new StreamWriter(fdlg.OpenFile()))
                        {
                            // This store is opened with user, domain and assembly scope, unlike
                            // the application store used in the zip branch.
                            using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null))
                            {
                                using (IsolatedStorageFileStream isoFileStream = isoFile.OpenFile(strIaolatedStorageFileName, System.IO.FileMode.Open, FileAccess.Read))
                                {
                                    using (StreamReader txtWriter = new StreamReader(isoFileStream))
                                    {
                                        // Lines are copied until one contains "<template>",
                                        // skipped from there, and copied again from the first line
                                        // containing "<page_2014". For example, the lines
                                        // settings, template, productType, page_2014… produce
                                        // settings and page_2014….
                                        bool bWrite = true;
                                        string strLine;
                                        while ((strLine = txtWriter.ReadLine()) != null)
                                        {
                                            if (strLine.Contains("<template>"))
                                                bWrite = false;
                                            else if (strLine.Contains("<page_2014"))
                                                bWrite = true;

                                            if (bWrite)
                                                textWriter.WriteLine(strLine);
                                        }
                                        txtWriter.Close();
                                    }
                                    textWriter.Flush();
                                    textWriter.Close();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Stream öffnen
                        using (Stream SaveStream = fdlg.OpenFile())
                        {
                            // Indentation with one attribute per line keeps the exported XML
                            // readable. The same settings are used for the in-store copy further
                            // down.
                            System.Xml.XmlWriterSettings xmlSettings = new System.Xml.XmlWriterSettings()
                            {
                                Indent = true,
                                NewLineOnAttributes = true
                            };

                            // XML erstellen
                            using (XmlWriter _writer = XmlWriter.Create(SaveStream, xmlSettings))
                            {
                                // The structure is <settings><template>…</template></settings>.
                                // The fixed fields below and everything WriteSettings adds all sit
                                // inside <template>.
                                _writer.WriteStartElement("settings");

                                // Vorlagen-Informationen
                                _writer.WriteStartElement("template");

                                _writer.WriteStartElement("productType");
                                _writer.WriteString(m_nProductType.ToString());
                                _writer.WriteEndElement();

                                _writer.WriteStartElement("sw_version");
                                _writer.WriteString(m_nSW_Version.ToString());
                                _writer.WriteEndElement();

                                _writer.WriteStartElement("isBox");
                                _writer.WriteString(m_bIsBoxCalendar ? "true" : "false");
                                _writer.WriteEndElement();

                                _writer.WriteStartElement("cardType");
                                _writer.WriteString(m_nCardType.ToString());
                                _writer.WriteEndElement();

                                _writer.WriteStartElement("publicHolidays");
                                // "n" marks public holidays as off; otherwise the country value is
                                // written. When holidays are on and the state field is "Schweiz"
                                // or "Österreich", that name replaces the country. For example,
                                // holidays on with state "Schweiz" writes "Schweiz".
                                string strPublicHolidays = m_DateControl.m_bPublicHolidays ? m_DateControl.m_strPublicHolidaysCountry : "n";
                                if (m_DateControl.m_strPublicHolidaysStaat.Equals("Schweiz") && m_DateControl.m_bPublicHolidays.Equals(true))
                                {
                                    strPublicHolidays = "Schweiz";
                                }
                                else if (m_DateControl.m_strPublicHolidaysStaat.Equals("Österreich") && m_DateControl.m_bPublicHolidays.Equals(true))
                                {
                                    strPublicHolidays = "Österreich";
                                }
                                _writer.WriteString(strPublicHolidays);
                                _writer.WriteEndElement();

                                _writer.WriteStartElement("schoolHolidays");
                                // The same variable is reused for school holidays: "n" when off,
                                // else the school-holiday country.
                                strPublicHolidays = "n";
                                if (m_DateControl.m_bSchoolHolidays)
                                    strPublicHolidays = m_DateControl.m_strSchoolHolidaysCountry;
                                _writer.WriteString(strPublicHolidays);
                                _writer.WriteEndElement();

                                _writer.WriteStartElement("dayNamesText");
                                // Day names are stored as the single text string returned by
                                // Serialize.
                                string strTmp = m_DateControl.m_DayNames.Serialize();
                                _writer.WriteString(strTmp);
                                _writer.WriteEndElement();

                                // WriteSettings appends the remaining settings inside the
                                // still-open <template> element.
                                WriteSettings(_writer);

                                // The first end closes <template> and the second closes
                                // <settings>. Both are needed for a well-formed document.
                                _writer.WriteEndElement();

                                _writer.WriteEndElement();

                                _writer.Flush();
                                _writer.Close();
                            }
                            SaveStream.Close();
                        }
                    }

                    // Zielpfad ermitteln, und ggf. erstellen
                    string strDir = "templates/" + m_strPageRatio;
                    // The target folder is chosen with the same rules as in the zip branch, so
                    // both branches place a given product, card type and ratio in the same
                    // templates folder.
                    if (m_bIsBoxCalendar)
                        strDir = "templates/box_" + m_strPageRatio;
                    else if (m_nProductType == 4)
                        strDir = "templates/week_" + m_strPageRatio;
                    else if (m_nProductType == 10)
                        strDir = "templates/card_" + m_strPageRatio;
                    else if (m_nProductType == 12)
                    {
                        // As above, a missing or non-ComboBoxItem selection throws here and is
                        // reported by the catch.
                        string strTheamFloder = (this.ComboTemplates2DefaultThemaGreetingCard.SelectedItem as ComboBoxItem).Content.ToString();
                        if (m_nCardType == 0 || m_nCardType == 2)
                            strDir = "templates/gruss/" + strTheamFloder + "/" + m_strPageRatio;
                        else if (m_nCardType == 1 || m_nCardType == 3)
                            strDir = "templates/gruss/gruss_klapp/" + strTheamFloder + "/" + m_strPageRatio;
                    }
                    else if (m_nProductType == 20)
                        strDir = "templates/countdown_" + m_strPageRatio;

                    using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null))
                    {
                        // The templates folder is created if it is missing, before the file is
                        // written into it.
                        if (!isoFile.DirectoryExists(strDir))
                            isoFile.CreateDirectory(strDir);

                        // Only the name of the exported XML file is kept, so the in-store copy is
                        // strDir plus that name.
                        strFileName = strDir + "/" + Path.GetFileName(strFileName);

                        if (m_nProductType.Equals(12))
                        {
                            // CopyFile with overwrite true replaces an existing template of the
                            // same name.
                            if (isoFile.FileExists(strIaolatedStorageFileName))
                                isoFile.CopyFile(strIaolatedStorageFileName, strFileName, true);
                        }
                        else
                        {
                            // The XML is generated a second time, this time into the
                            // isolated-storage file, rather than copied from the exported file.
                            // Both outputs come from the same fields, read at slightly different
                            // moments.
                            using (IsolatedStorageFileStream isoFileStream = isoFile.CreateFile(strFileName))
                            {
                                System.Xml.XmlWriterSettings xmlSettings = new System.Xml.XmlWriterSettings()
                                {
                                    Indent = true,
                                    NewLineOnAttributes = true
                                };

                                // XML erstellen
                                using (XmlWriter _writer = XmlWriter.Create(isoFileStream, xmlSettings))
                                {
                                    _writer.WriteStartElement("settings");

                                    // Vorlagen-Informationen
                                    _writer.WriteStartElement("template");

                                    _writer.WriteStartElement("productType");
                                    _writer.WriteString(m_nProductType.ToString());
                                    _writer.WriteEndElement();

                                    _writer.WriteStartElement("sw_version");
                                    _writer.WriteString(m_nSW_Version.ToString());
                                    _writer.WriteEndElement();

                                    _writer.WriteStartElement("isBox");
                                    _writer.WriteString(m_bIsBoxCalendar ? "true" : "false");
                                    _writer.WriteEndElement();

                                    _writer.WriteStartElement("cardType");
                                    _writer.WriteString(m_nCardType.ToString());
                                    _writer.WriteEndElement();

                                    _writer.WriteStartElement("publicHolidays");
                                    string strPublicHolidays = m_DateControl.m_bPublicHolidays ? m_DateControl.m_strPublicHolidaysCountry : "n";
                                    if (m_DateControl.m_strPublicHolidaysStaat.Equals("Schweiz") && m_DateControl.m_bPublicHolidays.Equals(true))
                                    {
                                        strPublicHolidays = "Schweiz";
                                    }
                                    else if (m_DateControl.m_strPublicHolidaysStaat.Equals("Österreich") && m_DateControl.m_bPublicHolidays.Equals(true))
                                    {
                                        strPublicHolidays = "Österreich";
                                    }
                                    _writer.WriteString(strPublicHolidays);
                                    _writer.WriteEndElement();

                                    _writer.WriteStartElement("schoolHolidays");
                                    strPublicHolidays = "n";
                                    if (m_DateControl.m_bSchoolHolidays)
                                        strPublicHolidays = m_DateControl.m_strSchoolHolidaysCountry;
                                    _writer.WriteString(strPublicHolidays);
                                    _writer.WriteEndElement();

                                    _writer.WriteStartElement("dayNamesText");
                                    string strTmp = m_DateControl.m_DayNames.Serialize();
                                    _writer.WriteString(strTmp);
                                    _writer.WriteEndElement();

                                    WriteSettings(_writer);

                                    _writer.WriteEndElement();

                                    _writer.WriteEndElement();

                                    _writer.Flush();
                                    _writer.Close();
                                }
                                isoFileStream.Close();
                            }
                        }
                    }
                    // After saving, the tools tab is selected again.
                    TabTools.IsSelected = true;
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Die Vorlage wurde gespeichert!");
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is recorded. The busy UI set up in the zip branch is
                // not reset here.
                AddError("ButtonSaveAsTemplate_Click", ex.Message);
            }
        }

        /// <summary>
        /// Resets templates after an OK confirmation. It deletes each known default template
        /// folder, rebuilds the defaults, and disables the editor and templates tabs so that a
        /// project must be reloaded.
        /// </summary>
        private void ButtonTemplates2Default_Click(object sender, RoutedEventArgs e)
        {
            // Anything other than OK leaves all stored templates untouched.
            if (Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Klicken Sie auf OK, um die Vorlagen auf die Standardwerte zurückzusetzen.", "Zurücksetzen", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                return;

            // Kalenderblätter
            this.DeleteFolderFromIS("templates/1_1");
            // Calendar-page templates live in one folder per page ratio, named only by the ratio.
            this.DeleteFolderFromIS("templates/1_2");
            this.DeleteFolderFromIS("templates/1_3");
            this.DeleteFolderFromIS("templates/2_1");
            this.DeleteFolderFromIS("templates/2_3");
            this.DeleteFolderFromIS("templates/3_2");
            this.DeleteFolderFromIS("templates/3_1");

            // Folders use the same card_ prefix that the save handler uses for product type 10.
            this.DeleteFolderFromIS("templates/card_3_2");
            this.DeleteFolderFromIS("templates/card_2_3");
            this.DeleteFolderFromIS("templates/card_1_1");
            this.DeleteFolderFromIS("templates/card_2_1");
            this.DeleteFolderFromIS("templates/card_1_2");

            // Grusskarten (Standard)
            this.DeleteFolderFromIS("templates/gruss/Liebe/3_2");
            // Greeting-card folders are nested as theme/ratio. Only the ratio folders are deleted,
            // so the theme folders themselves remain.
            this.DeleteFolderFromIS("templates/gruss/Liebe/2_3");
            this.DeleteFolderFromIS("templates/gruss/Liebe/1_2");
            this.DeleteFolderFromIS("templates/gruss/Liebe/2_1");

            this.DeleteFolderFromIS("templates/gruss/Neutral/3_2");
            this.DeleteFolderFromIS("templates/gruss/Neutral/2_3");
            this.DeleteFolderFromIS("templates/gruss/Neutral/2_1");
            this.DeleteFolderFromIS("templates/gruss/Neutral/1_2");

            this.DeleteFolderFromIS("templates/gruss/Ostern/3_2");
            this.DeleteFolderFromIS("templates/gruss/Ostern/2_3");
            this.DeleteFolderFromIS("templates/gruss/Ostern/2_1");
            this.DeleteFolderFromIS("templates/gruss/Ostern/1_2");

            this.DeleteFolderFromIS("templates/gruss/Schule/3_2");
            this.DeleteFolderFromIS("templates/gruss/Schule/2_3");
            this.DeleteFolderFromIS("templates/gruss/Schule/2_1");
            this.DeleteFolderFromIS("templates/gruss/Schule/1_2");

            this.DeleteFolderFromIS("templates/gruss/Trauer/3_2");
            this.DeleteFolderFromIS("templates/gruss/Trauer/2_3");
            this.DeleteFolderFromIS("templates/gruss/Trauer/2_1");
            this.DeleteFolderFromIS("templates/gruss/Trauer/1_2");

            this.DeleteFolderFromIS("templates/gruss/Weihnachten/3_2");
            this.DeleteFolderFromIS("templates/gruss/Weihnachten/2_3");
            this.DeleteFolderFromIS("templates/gruss/Weihnachten/1_2");
            this.DeleteFolderFromIS("templates/gruss/Weihnachten/2_1");

            // Grusskarten (Klappkarten)
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Liebe/3_2");
            // Folding-card templates sit under gruss_klapp with the same theme/ratio nesting,
            // matching card types 1 and 3 in the save handler.
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Liebe/2_3");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Liebe/2_1");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Liebe/1_2");

            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Neutral/3_2");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Neutral/2_3");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Neutral/2_1");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Neutral/1_2");

            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Ostern/3_2");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Ostern/2_3");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Ostern/2_1");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Ostern/1_2");

            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Schule/3_2");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Schule/2_3");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Schule/2_1");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Schule/1_2");

            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Trauer/3_2");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Trauer/2_3");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Trauer/2_1");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Trauer/1_2");

            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Weihnachten/3_2");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Weihnachten/2_3");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Weihnachten/2_1");
            this.DeleteFolderFromIS("templates/gruss/gruss_klapp/Weihnachten/1_2");

            // Wochenkalender
            this.DeleteFolderFromIS("templates/week_1_1");
            // Folder names match the week_ prefix used for product type 4 when saving.
            this.DeleteFolderFromIS("templates/week_1_2");
            this.DeleteFolderFromIS("templates/week_1_3");
            this.DeleteFolderFromIS("templates/week_2_1");
            this.DeleteFolderFromIS("templates/week_3_1");
            this.DeleteFolderFromIS("templates/week_2_3");
            this.DeleteFolderFromIS("templates/week_3_2");

            // Countdown-Kalender
            this.DeleteFolderFromIS("templates/countdown_2_3");
            // Folder names match the countdown_ prefix used for product type 20.
            this.DeleteFolderFromIS("templates/countdown_3_2");
            this.DeleteFolderFromIS("templates/countdown_1_1");

            // Box-Calendars
            this.DeleteFolderFromIS("templates/box_2_3");
            // Only the 2_3 and 3_2 box folders are cleared, so box templates for other ratios stay
            // in place.
            this.DeleteFolderFromIS("templates/box_3_2");

            // Auf Standardeinstellungen zurücksetzen und Standardvorlage neu anlegen
            GetPageSizeTemplate();
            m_strPageRatio_Old = "";
            this.CopyTemplates2IS();
            GetTemplates();
            // Both tabs are disabled together by one chained assignment, and layout is selected.
            // The final message asks the user to reload the project.
            this.TabEditor.IsEnabled = this.TabTemplates.IsEnabled = false;
            this.TabLayout.IsSelected = true;

            Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Fertig. Bitte Projekt neu laden", "Zurücksetzen", MessageBoxButton.OK);
        }


        /// <summary>
        /// Deletes one isolated-storage folder and the files directly in it. It does nothing if the
        /// folder is missing.
        /// </summary>
        void DeleteFolderFromIS(string strFolder)
        {
            try
            {
                // Each call opens its own application store, so the reset handler opens and closes
                // the store once per folder.
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // vorhandene Dateien löschen
                    if (isoFile.DirectoryExists(strFolder))
                    {
                        // The pattern returns only file names directly in the folder. These are
                        // deleted first because DeleteDirectory fails on a non-empty directory, so
                        // a folder that still holds subfolders ends in the catch.
                        foreach (string strFileName in isoFile.GetFileNames(strFolder + "\\*.*"))
                        {
                            isoFile.DeleteFile(strFolder + "/" + strFileName);
                        }
                        isoFile.DeleteDirectory(strFolder);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown per folder and not rethrown, so the reset handler continues
                // with the next folder after a failed delete.
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "DeleteFolderFromIS:\n" + strFolder + "\n" + ex.Message);
            }
        }



    }
}
