/*
 * Event handlers of the main window for the calendar day grid and for the small month calendars
 * held in ArrayMonthThumbs. The day-grid spinners write the additional-column count and the row
 * height into both date controls, m_DateControl and m_DateControl02, and then refresh the page.
 * Export and import of the texts below the days visit each stored page of the current year: they
 * select the page in the month and year combos, load it with Date_SelectionChanged, and then read
 * or write an XML list of day, month, text and column. The thumb handlers show the next hidden
 * thumb, or apply a change to the focused thumb or to all thumbs. Most edit handlers return early
 * while m_bUpdateControlsRunning is set or m_bUpdateControls is cleared, record an undo step with
 * SaveUndoSettings(false), and pass any exception to AddError.
 */
namespace Designer
{
    using Ical.Net;
    using Ical.Net.CalendarComponents;
    using Ical.Net.DataTypes;
    using ICSharpCode.SharpZipLib.Zip;
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Management;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Runtime.Serialization.Json;
    using System.Security;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Xml;
    using Xceed.Wpf.Toolkit;
    using Xceed.Wpf.Toolkit.Primitives;
    using WinSCP;
    using PdfSharp.Pdf;
    using PdfSharp.Pdf.IO;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using System.Reflection.Emit;
    using System.Dynamic;
    using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sets the number of additional columns from the spinner and gives both date controls the
        /// same count.
        /// </summary>
        private void UpDownDays_NumberOfZusatzspalten_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Ignores changes that arrive before initialisation is complete or while the controls
            // are being filled from code, so loading a value into the spinner does not write it
            // straight back.
            if (!m_bInitReady || (m_bUpdateControlsRunning) || !m_bUpdateControls)
                return;

            // An emptied spinner delivers a null NewValue. The user is told, and the previous
            // value is put back; Convert.ToInt32 turns a null OldValue into 0.
            if (e.NewValue == null)
            {
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownDays_NumberOfZusatzspalten.Value = Convert.ToInt32(e.OldValue);
                return;
            }

            try
            {
                if (CanvasPage == null || UpDownDays_NumberOfZusatzspalten == null)
                    return;

                m_DateControl.m_nNumberOfAdditionalColumns = Convert.ToInt32(UpDownDays_NumberOfZusatzspalten.Value);
                m_DateControl02.m_nNumberOfAdditionalColumns = Convert.ToInt32(UpDownDays_NumberOfZusatzspalten.Value);

                // Both date controls are rebuilt first, so the new column count is in place when
                // UpdateControls reads them.
                SetDateControl(false);
                SetDateControl02(false);
                // In split mode the page holds two date controls. UpdateControls runs once with
                // each control focused, so the panel is filled for both; afterwards
                // m_DateControl02 keeps the focus.
                if (m_DateControl.m_bSplit)
                {
                    m_DateControl.m_bHasFocus = true;
                    m_DateControl02.m_bHasFocus = false;
                    UpdateControls();
                    m_DateControl.m_bHasFocus = false;
                    m_DateControl02.m_bHasFocus = true;
                    UpdateControls();
                }
                else
                    UpdateControls();

                // The undo snapshot is taken only after the change went through; an exception
                // jumps to the catch and no snapshot is taken.
                SaveUndoSettings(false);
            }
            catch (Exception err)
            {
                AddError("UpDownDaysColumns_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Turns the row spinner value into an absolute row height for both date controls, taken
        /// relative to the page height.
        /// </summary>
        private void UpDownDaysRows_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || (m_bUpdateControlsRunning) || !m_bUpdateControls)
                return;

            if (e.NewValue == null)
            {
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownDaysRows.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                if (CanvasPage == null || UpDownDaysRows == null)
                    return;

                // The spinner counts in 1/400 of the page height. With a page height of 800 and a
                // value of 50 the row height is 800 * 50 / 400 = 100. SetDates is called after the
                // height is set so the days are laid out again with it.
                m_DateControl.m_dRowHeight = CanvasPage.Height * Convert.ToDouble(UpDownDaysRows.Value) / 400.0;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);

                m_DateControl02.m_dRowHeight = CanvasPage.Height * Convert.ToDouble(UpDownDaysRows.Value) / 400.0;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);

                // Unless the day-name row has its own height, it follows the day rows on both
                // controls. Its spinner is set to the same value so the panel matches.
                if (!m_DateControl.m_bDayNames_SeparateRowHeight)
                {
                    m_DateControl.m_dDayNames_SeparateRowHeight = m_DateControl02.m_dDayNames_SeparateRowHeight = m_DateControl.m_dRowHeight;
                    UpDownDayNamesRowHeight.Value = UpDownDaysRows.Value;
                }

                UpdateControls();

                SaveUndoSettings(false);
            }
            catch (Exception err)
            {
                AddError("UpDownDaysRows_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Writes the user texts shown below the days of each stored page of the current year to an
        /// XML file the user picks.
        /// </summary>
        private void ButtonTextBelowDaysExport_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "XML-Dateien (*.xml)|*.xml";
                dlg.DefaultExt = "xml";

                // If the dialog is cancelled, nothing is written and the page selection is left as
                // it was.
                if (!((bool)dlg.ShowDialog()))
                    return;

                this.Cursor = Cursors.Wait;

                // The loop below switches pages, so the current page index is saved here and
                // restored once the file is written.
                int selected_index = ComboMonth.SelectedIndex;
                using (var stream = new StreamWriter(dlg.OpenFile()))
                {
                    XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                    xmlWriterSettings.Indent = true;
                    xmlWriterSettings.NewLineOnAttributes = true;

                    using (XmlWriter xmlWriter = XmlWriter.Create(stream, xmlWriterSettings))
                    {
                        // Layout: settings, then export_version "02", then DaysText holding one
                        // DayText per text with Day, Month, Text and Column. The importer reads
                        // Column only for version "02", and it relies on this indented layout to
                        // step from one element to the next.
                        xmlWriter.WriteStartElement("settings");

                        xmlWriter.WriteStartElement("export_version");
                        xmlWriter.WriteString("02");
                        xmlWriter.WriteEndElement();

                        xmlWriter.WriteStartElement("DaysText");
                        // Pages to visit: 12 for product types 0 and 1, 24 for type 3,
                        // m_nNumberOfWeeks for type 4, and 1 for any other type. The day range
                        // stays 0 to 30 unless type 3 narrows it for each page.
                        int max_month = 1;
                        int first_day = 0;
                        int last_day = 31;
                        switch (m_nProductType)
                        {
                            case 0:
                            case 1:
                                max_month = 12;
                                break;
                            case 3:
                                max_month = 24;
                                break;
                            case 4:
                                max_month = m_nNumberOfWeeks;
                                break;
                        }
                        for (int month = 1; month <= max_month; month++)
                        {
                            // Page numbers for which IsPageInXML reports no stored page for this
                            // year are skipped.
                            if (IsPageInXML(m_nYear, month))
                            {
                                // m_bHandleDateSelection is cleared while the month and year
                                // combos are changed from code. It is set again just before
                                // Date_SelectionChanged(false) is called directly to load the
                                // page.
                                m_bHandleDateSelection = false;

                                // The ComboMonth index is used as the page number, so page 1 is
                                // index 1.
                                ComboMonth.SelectedIndex = month;

                                m_bHandleDateSelection = false;

                                // The year item is found by comparing its text with m_nYear. If no
                                // item matches, the year selection stays as it is.
                                foreach (ComboBoxItem item in ComboYear.Items)
                                {
                                    if (item.Content.ToString().Equals(m_nYear.ToString()))
                                    {
                                        ComboYear.SelectedItem = item;
                                        break;
                                    }
                                }

                                m_bHandleDateSelection = true;

                                // Loads the selected page so that m_nMonth and m_DateControl
                                // describe it before its texts are read.
                                Date_SelectionChanged(false);

                                int xml_month = m_nMonth;

                                // Type 3 has 24 pages, two for each calendar month, and xml_month
                                // maps each pair to its month: page 13 or 14 gives 7, page 24
                                // gives 12. Its day range comes from the first and last day the
                                // date control holds for that page. For every other type,
                                // xml_month stays m_nMonth.
                                if (m_nProductType.Equals((byte)(3)))
                                {
                                    first_day = m_DateControl.m_nFirstDay;
                                    last_day = m_DateControl.m_nLastDay;
                                    switch (m_nMonth)
                                    {
                                        case 1:
                                        case 2:
                                            xml_month = 1;
                                            break;
                                        case 3:
                                        case 4:
                                            xml_month = 2;
                                            break;
                                        case 5:
                                        case 6:
                                            xml_month = 3;
                                            break;
                                        case 7:
                                        case 8:
                                            xml_month = 4;
                                            break;
                                        case 9:
                                        case 10:
                                            xml_month = 5;
                                            break;
                                        case 11:
                                        case 12:
                                            xml_month = 6;
                                            break;
                                        case 13:
                                        case 14:
                                            xml_month = 7;
                                            break;
                                        case 15:
                                        case 16:
                                            xml_month = 8;
                                            break;
                                        case 17:
                                        case 18:
                                            xml_month = 9;
                                            break;
                                        case 19:
                                        case 20:
                                            xml_month = 10;
                                            break;
                                        case 21:
                                        case 22:
                                            xml_month = 11;
                                            break;
                                        case 23:
                                        case 24:
                                            xml_month = 12;
                                            break;
                                    }
                                }

                                string text = "";

                                // day is 0-based and last_day is excluded. The default range 0 to
                                // 30 therefore covers days 1 to 31, which are written as day + 1.
                                // Ten text columns are read for each day.
                                for (int day = first_day; day < last_day; day++)
                                {
                                    for (int column = 0; column < 10; column++)
                                    {
                                        text = m_DateControl.GetTextBelowDay(day, column);

                                        bool IsSpecialDay = false;

                                        // Built-in holiday names are recognised in both their
                                        // one-line and their line-broken spellings and are left
                                        // out of the export.
                                        switch (text)
                                        {
                                            case "Neujahr":
                                            case "Hl. Drei Könige":
                                            case "Frauentag":
                                            case "Tag der Befreiung":
                                            case "Karfreitag":
                                            case "Ostersonntag":
                                            case "Ostermontag":
                                            case "Maifeiertag":
                                            case "Chr. Himmelfahrt":
                                            case "Pfingstsonntag":
                                            case "Pfingstmontag":
                                            case "Fronleichnam":
                                            case "Mariä Himmelfahrt":
                                            case "Weltkindertag":
                                            case "Tag der dt. Einheit":
                                            case "Reformationstag":
                                            case "Allerheiligen":
                                            case "Buß-u.Bettag":
                                            case "Weihnachten":
                                            case "Berchtolds\ntag":
                                            case "Berchtoldstag":
                                            case "Tag\nder\nArbeit":
                                            case "Tag der Arbeit":
                                            case "Auf\nfahrt":
                                            case "Auffahrt":
                                            case "Bundes\nfeier":
                                            case "Bundesfeier":
                                            case "Stephans\ntag":
                                            case "Stephanstag":
                                            case "Mariä\nEmpfängnis":
                                            case "Mariä Empfängnis":
                                            case "St.\nJosef":
                                            case "St.Josef":
                                            case "Staats\nfeiertag":
                                            case "Staatsfeiertag":
                                            case "St.\nFlorian":
                                            case "St.Florian":
                                            case "St.\nRupert":
                                            case "St.Rupert":
                                            case "Kärntner\nVolksabstimmung":
                                            case "National\nfeiertag":
                                            case "Nationalfeiertag":
                                            case "St.\nMartin":
                                            case "St.Martin":
                                            case "St.\nLeopold":
                                            case "St.Leopold":
                                            case "Stefani\ntag":
                                            case "Stefanitag":
                                            case "Neu\njahr":
                                            case "Hl.\nDrei\nKönige":
                                            case "Frauen\ntag":
                                            case "Tag der\nBefreiung":
                                            case "Kar\nfrei\ntag":
                                            case "Oster\nmontag":
                                            case "Oster\nsonntag":
                                            case "Mai\nfeier\ntag":
                                            case "Chr.\nHimmel\nfahrt":
                                            case "Pfingst\nsonntag":
                                            case "Pfingst\nmontag":
                                            case "Fron\nleich\nnam":
                                            case "Mariä\nHimmel\nfahrt":
                                            case "Welt\nkinder\ntag":
                                            case "Tag\nder dt.\nEinheit":
                                            case "Refor\nmations\ntag":
                                            case "Aller\nheiligen":
                                            case "Buß-u.\nBettag":
                                            case "Weih\nnachten":
                                                IsSpecialDay = true;
                                                break;
                                        }
                                        // Names of school holiday periods count as special as
                                        // well.
                                        if (text.Contains("Winterferien") ||
                                            text.Contains("Osterferien") ||
                                            text.Contains("Pfingstferien") ||
                                            text.Contains("Sommerferien") ||
                                            text.Contains("Herbstferien") ||
                                            text.Contains("Weihnachtsferien"))
                                            IsSpecialDay = true;

                                        // Only user texts are written. Special days, any text
                                        // containing "ferien" and empty texts produce no entry.
                                        if (!IsSpecialDay && !text.Contains("ferien") && (text.Length > 0))
                                        {
                                            xmlWriter.WriteStartElement("DayText");

                                            xmlWriter.WriteElementString("Day", (day + 1).ToString());
                                            // For type 3, Month holds the calendar month worked
                                            // out above, not the page number.
                                            xmlWriter.WriteElementString("Month", xml_month.ToString());
                                            xmlWriter.WriteElementString("Text", text);
                                            xmlWriter.WriteElementString("Column", column.ToString());

                                            xmlWriter.WriteEndElement();
                                        }
                                    }
                                }
                            }
                        }
                        xmlWriter.WriteEndElement();

                        xmlWriter.WriteEndElement();
                    }
                    stream.Flush();
                    stream.Close();
                }
                // Puts back the page index that was selected before the export started.
                ComboMonth.SelectedIndex = selected_index;
                this.Cursor = null;
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "Liste der Zusatztexte gespeichert.", "", MessageBoxButton.OK, MessageBoxImage.Information);

            }
            catch (Exception err)
            {
                AddError("ButtonTextBelowDaysExport_Click", err.Message);
            }
        }

        /// <summary>
        /// Reads DayText entries from an XML file into the texts below the days of each stored page
        /// of the current year, and saves each page after changing it.
        /// </summary>
        private void ButtonTextBelowDaysImport_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Multiselect = false;
                dlg.Filter = "XML-Dateien (*.xml)|*.xml";
                dlg.DefaultExt = "xml";

                if (!((bool)dlg.ShowDialog()))
                    return;

                // A file without an export_version element is rejected. The default "01" stands
                // for files without a Column element; their texts go to column 0.
                bool found_export_version = false;
                string export_version = "01";
                int index = 0;
                // The arrays hold 100 slots. index is increased before each store, so slot 0 stays
                // empty (day 0, month 0, no text) and entries fill slots 1 to 99.
                int[] day = new int[100];
                int[] month = new int[100];
                int[] column = new int[100];
                string[] text = new string[100];

                // With DTD processing ignored and no resolver, the reader neither processes a DTD
                // nor fetches external resources.
                XmlTextReader reader = new XmlTextReader(dlg.FileName);
                reader.DtdProcessing = DtdProcessing.Ignore;
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    // The following Read moves onto the element's text node, whose Value is the
                    // version string.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("export_version"))
                    {
                        found_export_version = true;
                        reader.Read();
                        export_version = reader.Value;
                    }
                    else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("DayText") && found_export_version)
                    {
                        // Reading stops once 99 entries are stored; anything later in the file is
                        // not read.
                        if (index.Equals(99))
                            break;

                        index++;
                        column[index] = 0;
                        // The reader walks the indented layout the exporter writes, where
                        // whitespace nodes lie between elements. Two reads after DayText reach Day
                        // (whitespace, then the start tag). After each value, three reads reach
                        // the next element (end tag, whitespace, start tag). If a node does not
                        // match, that field keeps its default.
                        reader.Read();
                        reader.Read();
                        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Day"))
                        {
                            reader.Read();
                            // Day and Month must be integers. Convert.ToInt32 throws
                            // FormatException otherwise, and the catch ends the import before any
                            // text is applied.
                            if (reader.NodeType == XmlNodeType.Text)
                                day[index] = Convert.ToInt32(reader.Value);
                        }
                        reader.Read();
                        reader.Read();
                        reader.Read();
                        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Month"))
                        {
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Text)
                                month[index] = Convert.ToInt32(reader.Value);
                        }
                        reader.Read();
                        reader.Read();
                        reader.Read();
                        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Text"))
                        {
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Text)
                                text[index] = reader.Value;
                        }
                        // Only version "02" files carry a Column element after Text.
                        if (export_version.Equals("02"))
                        {
                            reader.Read();
                            reader.Read();
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Column"))
                            {
                                reader.Read();
                                if (reader.NodeType == XmlNodeType.Text)
                                    column[index] = Convert.ToInt32(reader.Value);
                            }
                        }
                    }
                }
                reader.Close();

                if (!found_export_version)
                {
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, "Keine gültige Datei zum Importieren der besonderen Tage.", "", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // A valid file with no DayText entries leaves index at 0 and imports nothing.
                if (index <= 0)
                {
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, "Keine Daten zum Importieren gefunden", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // index equals the number of entries read and is shown to the user. The import
                // runs only when the user answers Yes.
                if (MessageBox.Show(System.Windows.Application.Current.MainWindow, "Die Funktion kann nur auf bereits angelegte Seiten angewendet werden.\n" + index.ToString() + " Daten importieren?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    this.Cursor = Cursors.Wait;
                    DoEvents(true);

                    int selected_index = ComboMonth.SelectedIndex;

                    // The page count and day range follow the same product-type rules as the
                    // export.
                    int max_month = 1;
                    int first_day = 0;
                    int last_day = 31;
                    switch (m_nProductType)
                    {
                        case 0:
                        case 1:
                            max_month = 12;
                            break;
                        case 3:
                            max_month = 24;
                            break;
                        case 4:
                            max_month = m_nNumberOfWeeks;
                            break;
                    }
                    for (int this_month = 1; this_month <= max_month; this_month++)
                    {
                        // Each stored page is selected and loaded the same way as in the export,
                        // so m_nMonth and m_DateControl describe that page.
                        if (IsPageInXML(m_nYear, this_month))
                        {
                            m_bHandleDateSelection = false;

                            ComboMonth.SelectedIndex = this_month;

                            m_bHandleDateSelection = false;

                            foreach (ComboBoxItem item in ComboYear.Items)
                            {
                                if (item.Content.ToString().Equals(m_nYear.ToString()))
                                {
                                    ComboYear.SelectedItem = item;
                                    break;
                                }
                            }

                            m_bHandleDateSelection = true;

                            Date_SelectionChanged(false);

                            this.Cursor = Cursors.Wait;

                            DoEvents(true);

                            int xml_month = m_nMonth;

                            // Type 3 pages are mapped to their calendar month in the same way as
                            // in the export, so entries written by the export match again.
                            if (m_nProductType.Equals((byte)(3)))
                            {
                                first_day = m_DateControl.m_nFirstDay;
                                last_day = m_DateControl.m_nLastDay;
                                switch (m_nMonth)
                                {
                                    case 1:
                                    case 2:
                                        xml_month = 1;
                                        break;
                                    case 3:
                                    case 4:
                                        xml_month = 2;
                                        break;
                                    case 5:
                                    case 6:
                                        xml_month = 3;
                                        break;
                                    case 7:
                                    case 8:
                                        xml_month = 4;
                                        break;
                                    case 9:
                                    case 10:
                                        xml_month = 5;
                                        break;
                                    case 11:
                                    case 12:
                                        xml_month = 6;
                                        break;
                                    case 13:
                                    case 14:
                                        xml_month = 7;
                                        break;
                                    case 15:
                                    case 16:
                                        xml_month = 8;
                                        break;
                                    case 17:
                                    case 18:
                                        xml_month = 9;
                                        break;
                                    case 19:
                                    case 20:
                                        xml_month = 10;
                                        break;
                                    case 21:
                                    case 22:
                                        xml_month = 11;
                                        break;
                                    case 23:
                                    case 24:
                                        xml_month = 12;
                                        break;
                                }
                            }

                            // Every read entry is checked against every day of the page. i begins
                            // at slot 0, which is never filled and keeps month 0.
                            for (int i = 0; i <= index; i++)
                            {
                                // Here the loop day is 1-based like the file, and last_day is
                                // included. The default range 0 to 31 covers days 1 to 31, and
                                // SetTextBelowDay receives this_day - 1.
                                for (int this_day = first_day; this_day <= last_day; this_day++)
                                {
                                    // An entry matches when its day and its calendar month equal
                                    // the loop day and the page month. An entry whose text is
                                    // "empty" is not applied.
                                    if (day[i].Equals(this_day) && month[i].Equals(xml_month) && (!text[i].Equals("empty")))
                                    {
                                        m_DateControl.SetTextBelowDay(this_day - 1, column[i], text[i]);
                                        // Days after the 15th are also written into the second
                                        // date control, shifted by 16. Day 20 goes to index 19 on
                                        // m_DateControl and to index 4 on m_DateControl02.
                                        if (this_day > 15)
                                            m_DateControl02.SetTextBelowDay(this_day - 16, column[i], text[i]);
                                    }
                                }
                            }

                            // Each page is saved to the project as soon as its texts are set,
                            // before the loop moves on to the next page.
                            SaveSettings2XML(m_strProjectName, false);
                        }
                    }
                    // Puts back the page index that was selected before the import started.
                    ComboMonth.SelectedIndex = selected_index;
                    this.Cursor = null;
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, "Zusatztexte importiert.", "", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception err)
            {
                AddError("ButtonSpecialDaysImport_Click", err.Message);
            }
        }

        /* Kalenderplättchen */
        private void ButtonAddMonthThumb_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Panel anzeigen, welches die Optionen zur neuen Seite bietet
                PanelMonthThumbsData.Visibility = System.Windows.Visibility.Visible;
                // Die folgend gesetzten Eigenschaften sollen beim Anlegen der Seite
                // nicht zu einer Kettenreaktion führen, also per Flag Kettenreaktion
                // unterbinden (SelectAll, SetDates...)
                m_bUpdateControlsRunning = true;
                // Die erste nicht sichtbare Seite ermitteln
                int visible_index = 0;
                // Counts thumbs in array order and stops at the first empty or collapsed slot.
                // That count is the index of the slot to show next.
                foreach (MyMonthThumbControl control in this.ArrayMonthThumbs)
                {
                    if (control == null)
                        break;  // Der erste Index ist nicht gesetzt
                    if (control.Visibility.Equals(Visibility.Collapsed))
                        break;
                    else
                        visible_index++;
                }
                // Kein weiteres Hinzufügen, wenn alle Seiten verbraucht sind
                DeactivateAllObjects();
                // Index 11 is the twelfth slot, the last one the column and row handlers below go
                // through. Once it is in use, the add button is hidden.
                if ((visible_index >= 11))
                    ButtonAddMonthThumb.Visibility = System.Windows.Visibility.Collapsed;
                // Wenn alle Seiten sichtbar sind, gibt es einen Leereintrag:
                if ((MyMonthThumbControl)this.ArrayMonthThumbs.GetValue(visible_index) != null)
                {
                    MyMonthThumbControl control = (MyMonthThumbControl)this.ArrayMonthThumbs.GetValue(visible_index);
                    control.Visibility = System.Windows.Visibility.Visible;
                    control.m_bHasFocus = true;
                    // Thumbs for every product type except 2 get their stored relative column
                    // width and row height.
                    if (m_nProductType != 2)
                    {
                        control.SetColumnWidth(control.m_dColumnWidthRel);
                        control.SetRowHeight(control.m_dRowHeightRel);
                    }

                    // Anzeige der Tage
                    int year = Convert.ToInt32(((ComboBoxItem)ComboMonthThumbSelectYear.SelectedItem).Content.ToString());
                    // The month combo index is 0-based, so 1 is added to get the month.
                    control.SetDates(year, ComboMonthThumbSelectMonth.SelectedIndex + 1, true);

                    // Position
                    control.m_PosXRel = 2 + visible_index;
                    UpDownMonthThumbDaysPosX.Value = (Convert.ToInt32(control.m_PosXRel));
                    control.SetPosX(Convert.ToDouble(UpDownMonthThumbDaysPosX.Value));
                    control.m_PosYRel = 10 + visible_index;
                    UpDownMonthThumbDaysPosY.Value = (Convert.ToInt32(control.m_PosYRel));
                    control.SetPosY(Convert.ToDouble(UpDownMonthThumbDaysPosY.Value));

                    // ends up in front of all other controls if not already
                    BringObject2Front(control.m_nZIndex);

                    // The panel shows the z-index the thumb has after it was brought to the front.
                    InfoObjectZIndex.Text = "Z-Index: " + control.m_nZIndex.ToString();
                }
                UpdateActivation(true);
                SaveUndoSettings(false);
            }
            catch (Exception err)
            {
                AddError("UpDownMonthThumbDaysColumns_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Re-dates only the first focused thumb and then stops. Year and month are read together,
        /// so both combo handlers make the same SetDates call.
        /// </summary>
        private void ComboMonthThumbSelectMonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (CanvasPage == null || ComboMonthThumbSelectMonth == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                    return;

                // This loop has no null check, unlike the thumb loops that stop at an empty slot.
                foreach (MyMonthThumbControl control in this.ArrayMonthThumbs)
                {
                    if (control.m_bHasFocus)
                    {
                        int year = Convert.ToInt32(((ComboBoxItem)ComboMonthThumbSelectYear.SelectedItem).Content.ToString());
                        control.SetDates(year, ComboMonthThumbSelectMonth.SelectedIndex + 1, true);

                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("ComboMonthThumbSelectMonth_SelectionChanged", err.Message);
            }
        }

        /// <summary>
        /// Same work as the month handler, triggered by the year combo: the first focused thumb
        /// gets both combo values and the loop stops.
        /// </summary>
        private void ComboMonthThumbSelectYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (CanvasPage == null || ComboMonthThumbSelectYear == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                    return;

                foreach (MyMonthThumbControl control in this.ArrayMonthThumbs)
                {
                    if (control.m_bHasFocus)
                    {
                        int year = Convert.ToInt32(((ComboBoxItem)ComboMonthThumbSelectYear.SelectedItem).Content.ToString());
                        control.SetDates(year, ComboMonthThumbSelectMonth.SelectedIndex + 1, true);

                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("ComboMonthThumbSelectYear_SelectionChanged", err.Message);
            }
        }

        /// <summary>
        /// Moves the first focused thumb horizontally to the spinner value. m_PosXRel is stored
        /// before SetPosX, so the saved position and the drawn position agree.
        /// </summary>
        private void UpDownMonthThumbDaysPosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (CanvasPage == null || UpDownMonthThumbDaysPosX == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                    return;

                if (e.NewValue == null)
                {
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    UpDownMonthThumbDaysPosX.Value = Convert.ToDouble(e.OldValue);
                    return;
                }

                // No thumb is moved while none has focus, and then no undo step is recorded
                // either.
                foreach (MyMonthThumbControl control in this.ArrayMonthThumbs)
                {
                    if (control.m_bHasFocus)
                    {
                        if (control.m_bIsDragging)
                            return;     // Prevent message flow as long as moving is not finished
                        control.m_PosXRel = Convert.ToDouble(UpDownMonthThumbDaysPosX.Value);
                        control.SetPosX(control.m_PosXRel);

                        if (!m_bUpdateControlsRunning)
                            UpdateControls();

                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextPosX_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Vertical counterpart of the X handler. m_PosYRel is updated before SetPosY moves the
        /// focused thumb.
        /// </summary>
        private void UpDownMonthThumbDaysPosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (CanvasPage == null || UpDownMonthThumbDaysPosY == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                    return;

                if (e.NewValue == null)
                {
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    UpDownMonthThumbDaysPosY.Value = Convert.ToDouble(e.OldValue);
                    return;
                }

                foreach (MyMonthThumbControl control in this.ArrayMonthThumbs)
                {
                    if (control.m_bHasFocus)
                    {
                        if (control.m_bIsDragging)
                            return;     // Prevent message flow as long as moving is not finished
                        control.m_PosYRel = Convert.ToDouble(UpDownMonthThumbDaysPosY.Value);
                        control.SetPosY(control.m_PosYRel);

                        if (!m_bUpdateControlsRunning)
                            UpdateControls();

                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownTextPosX_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// The column width goes to all twelve slots, not just the focused thumb, so all thumbs
        /// share one width; empty slots are skipped.
        /// </summary>
        private void UpDownMonthThumbDaysColumns_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady)
                return;

            try
            {
                if (CanvasPage == null || UpDownMonthThumbDaysColumns == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                    return;

                if (e.NewValue == null)
                {
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    UpDownMonthThumbDaysColumns.Value = Convert.ToDouble(e.OldValue);
                    return;
                }

                // The loop reads the slots by index 0 to 11 and skips any slot that is empty.
                for (int i = 0; i<12; i++)
                {
                    MyMonthThumbControl control = (MyMonthThumbControl)this.ArrayMonthThumbs.GetValue(i);
                    if (control != null)
                    {
                        control.m_dColumnWidthRel = Convert.ToDouble(UpDownMonthThumbDaysColumns.Value);
                        control.SetColumnWidth(control.m_dColumnWidthRel);
                    }
                }
                
                SaveUndoSettings(false);
            }
            catch (Exception err)
            {
                AddError("UpDownMonthThumbDaysColumns_ValueChanged", err.Message);
            }
        }

        /// <summary>
        /// Row height counterpart of the column handler: all twelve slots share one relative row
        /// height. Here the guard runs before the try block.
        /// </summary>
        private void UpDownMonthThumbDaysRows_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady)
                return;

            if (CanvasPage == null || UpDownMonthThumbDaysRows == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            try
            {
                if (e.NewValue == null)
                {
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    UpDownMonthThumbDaysRows.Value = Convert.ToDouble(e.OldValue);
                    return;
                }
                for (int i = 0; i < 12; i++)
                {
                    MyMonthThumbControl control = (MyMonthThumbControl)this.ArrayMonthThumbs.GetValue(i);
                    if (control != null)
                    {
                        control.m_dRowHeightRel = Convert.ToDouble(UpDownMonthThumbDaysRows.Value);
                        control.SetRowHeight(control.m_dRowHeightRel);
                    }
                }

                SaveUndoSettings(false);
            }
            catch (Exception err)
            {
                AddError("UpDownMonthThumbDaysRows_ValueChanged", err.Message);
            }
        }

        private void ButtonSelectFont_MonthThumbsTitle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stores code 4 in m_nFontButtonPressed, which the font selector logic shares. The
                // selector opens with the first thumb's title font as the current choice.
                m_nFontButtonPressed = 4;
                MyMonthThumbControl control = (MyMonthThumbControl)this.ArrayMonthThumbs.GetValue(0);
                ShowFontSelector(control.m_strFontFamilyTitel);
            }
            catch (Exception err)
            {
                AddError("ButtonSelectFont_MonthThumbsTitle_Click", err.Message);
            }
        }

        private void ColorPickerMonthThumbsTitle_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            try
            {
                // Stores code 20 in m_nColorButtonPressed. The loop looks only at the first thumb
                // and then breaks, so the picker shows that thumb's title colour.
                m_nColorButtonPressed = 20;

                foreach (MyMonthThumbControl control in this.ArrayMonthThumbs)
                {
                    if (control == null)
                        break;
                    SetSelectedColor(control.m_colorTitel);
                    break;
                }
            }
            catch (Exception err)
            {
                AddError("ColorPickerMonthThumbsDayNames_Click", err.Message);
            }
        }

        /// <summary>
        /// Toggles bold titles on every thumb up to the first empty slot.
        /// </summary>
        private void ButtonBoldMonthThumbsTitle_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            try
            {
                foreach (MyMonthThumbControl control in this.ArrayMonthThumbs)
                {
                    if (control == null)
                        break;
                    // Each thumb's flag is flipped on its own, so thumbs whose flags differ still
                    // differ afterwards. SetDates then redraws each thumb with its own year and
                    // month.
                    control.m_bBoldTitel = !control.m_bBoldTitel;
                    control.SetDates(control.m_nYear, control.m_nMonth, true);
                }

                SaveUndoSettings(false);
            }
            catch (Exception err)
            {
                AddError("ButtonBoldMonthThumbsTitle_Click", err.Message);
            }
        }
    }
}
