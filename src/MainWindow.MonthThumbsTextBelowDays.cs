/*
 * Event handlers for the days tab and the month-thumb tab of the main window. Day-grid handlers
 * copy spinner values into both date controls (m_DateControl and m_DateControl02), re-render them,
 * refresh the panel with UpdateControls and record an undo step with SaveUndoSettings. The export
 * and import handlers walk every page of the current year that exists in the project. For each
 * page they set ComboMonth and ComboYear, call Date_SelectionChanged(false), and then read or
 * write the texts below the days through an XML file tagged with an export_version element.
 * Month-thumb handlers act on ArrayMonthThumbs, either on the thumb whose m_bHasFocus is set or on
 * every non-null slot. The flags m_bInitReady, m_bUpdateControls and m_bUpdateControlsRunning make
 * handlers return early during start-up and while control values are being set in code.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Serialization;
using Ical.Net;
using Ical.Net.DataTypes;
using Ical.Net.Serialization;
using Renci.SshNet;
using WinSCP;
using Xceed.Wpf.Toolkit;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using Label = System.Windows.Controls.Label;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>

    public partial class MainWindow
    {
        // ==============
        // = Tage Tab =
        // ==============

        // ------------------------
        private void UpDownDays_NumberOfZusatzspalten_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Returns before initialisation has finished, while UpdateControls is writing values
            // into the controls, and while updates are switched off. Without this guard, setting
            // the spinner in code would re-run this handler.
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            // A null NewValue (an empty or unparsable entry) is rejected: the user gets an error
            // box and the previous value is written back.
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                    MessageBoxButton.OK, MessageBoxImage.Error);

                // Writing the old value back raises this handler again with a non-null value. That
                // second call then takes the normal path below.
                UpDownDays_NumberOfZusatzspalten.Value = Convert.ToInt32(e.OldValue);
                return;
            }

            try
            {
                // Returns quietly if the page canvas or the spinner is not available yet.
                if (CanvasPage == null || UpDownDays_NumberOfZusatzspalten == null)
                    return;

                // Both date controls get the same additional-column count, so the two halves of a
                // split layout keep the same column structure.
                m_DateControl.m_nNumberOfAdditionalColumns = 
                        Convert.ToInt32(UpDownDays_NumberOfZusatzspalten.Value);

                m_DateControl02.m_nNumberOfAdditionalColumns = 
                        Convert.ToInt32(UpDownDays_NumberOfZusatzspalten.Value);

                // Applies the changed count to each date control through SetDateControl and
                // SetDateControl02 before the panel is refreshed.
                SetDateControl(false);
                SetDateControl02(false);

                // In split mode, UpdateControls runs once with each control marked as focused.
                // Afterwards m_DateControl02 is left as the focused control and m_DateControl is
                // not.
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

                
                // The undo snapshot is taken only after both controls and the panel reflect the
                // new value.
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                // Exceptions are passed to AddError instead of leaving the event handler.
                AddError("UpDownDaysColumns_ValueChanged", ex.Message);
            }
        }

        // ---------------------------------------------------------
        private void UpDownDaysRows_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Same guard as the column handler: no reaction during start-up or while controls are
            // being filled in code.
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                    MessageBoxButton.OK, MessageBoxImage.Error);

                // Restoring the old value re-enters this handler with a valid value, which is then
                // applied normally.
                UpDownDaysRows.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                // Returns quietly when the canvas or the spinner does not exist yet.
                if (CanvasPage == null || UpDownDaysRows == null)
                    return;

                // Prozentangabe in Pixel umrechnen
                m_DateControl.m_dRowHeight = CanvasPage.Height * Convert.ToDouble(UpDownDaysRows.Value) / 400;
                // The row height is the page height times the spinner value divided by 400. For
                // example, a page height of 1000 and a value of 10 give 1000 × 10 / 400 = 25
                // pixels per row. SetDates then lays out the grid again for m_nYear and m_nMonth.
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);

                // The second control gets the identical pixel height, so both halves of the page
                // have matching rows.
                m_DateControl02.m_dRowHeight = CanvasPage.Height * Convert.ToDouble(UpDownDaysRows.Value) / 400;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);

                // wenn Checkbox nicht gecheckt ist, dann gleichen Wert wie Tage haben
                if (!m_DateControl.m_bDayNames_SeparateRowHeight)
                {
                    // Whether day names have their own height is read from m_DateControl only, but
                    // the copied height is written into both controls.
                    m_DateControl.m_dDayNames_SeparateRowHeight = m_DateControl02.m_dDayNames_SeparateRowHeight = 
                                m_DateControl.m_dRowHeight;

                    // The day-name spinner receives the percentage value, not the computed pixel
                    // height, so both spinners show the same number.
                    UpDownDayNamesRowHeight.Value = UpDownDaysRows.Value;
                }
                
                // Refreshes the panel first and records the undo step afterwards.
                UpdateControls();
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                // Errors are logged through AddError.
                AddError("UpDownDaysRows_ValueChanged", ex.Message);
            }
        }

        // ----------------------------------------
        private void ButtonTextBelowDaysExport_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing until the window has finished initialising.
            if (!m_bInitReady)
                return;

            try
            {
                // The save dialog only offers XML files and appends .xml when the user types no
                // extension.
                var saveDialog = new Microsoft.Win32.SaveFileDialog
                {
                    Filter = "XML-Dateien (*.xml)|*.xml",
                    DefaultExt = "xml"
                };

                // ShowDialog returns a nullable bool; on cancel it is false and the method returns
                // with nothing changed.
                if (saveDialog.ShowDialog() == false)
                    return;

                // The wait cursor stays on while every page is switched and read, and is reset to
                // default after the file is written.
                Cursor = Cursors.Wait;

                // ComboMonth aktuellen Index merken
                int nComboMonthSelectedIndex = ComboMonth.SelectedIndex;

                // OpenFile creates or overwrites the chosen file. The StreamWriter wraps the
                // stream that OpenFile returns.
                using ( var writer = new StreamWriter(saveDialog.OpenFile()) )
                {
                    // The output is indented. The importer reads fields by position and relies on
                    // this layout, with whitespace nodes between the elements.
                    var xmlWriterSettings = new XmlWriterSettings();

                    xmlWriterSettings.Indent = true;
                    xmlWriterSettings.NewLineOnAttributes = true;

                    // XmlWriter.Create leaves the StreamWriter open when disposed (CloseOutput
                    // defaults to false), so the writer is still usable after this block.
                    using (var xmlWriter = XmlWriter.Create(writer, xmlWriterSettings))
                    {
                        // File layout: a settings root containing export_version and DaysText, and
                        // DaysText holds one DayText per exported text.
                        xmlWriter.WriteStartElement("settings");

                        xmlWriter.WriteStartElement("export_version");
                        // Version 02 tells the importer that each DayText also carries a Column
                        // element after Text.
                        xmlWriter.WriteString("02"); // neueste Version
                        xmlWriter.WriteEndElement();

                        xmlWriter.WriteStartElement("DaysText");

                        // alle Monate/Wochen für aktuelles Jahr checken, ob überhaupt Daten vorhanden

                        int nNumberOfItems = 1;
                        // The default range gives zero-based day indices 0 to 30, written as days
                        // 1 to 31. Only TageskalenderMitMV replaces it per page.
                        int nFirstDay = 0;
                        int nLastDay = 31;

                        // Sets the number of pages to visit: 12 for Normal and Urlaubsplaner, 24
                        // for TageskalenderMitMV, and m_nNumberOfWeeks for Wochenkalender. Any
                        // other product type keeps 1.
                        switch (m_nProductType)
                        {
                            // Tageskalender normal | Urlaubsplaner
                            case (byte)MyResources.enumProductType.Normal:
                            case (byte)MyResources.enumProductType.Urlaubsplaner:

                                nNumberOfItems = 12;
                                break;

                            // Tageskalender mit Monatsvorschau
                            case (byte)MyResources.enumProductType.TageskalenderMitMV:

                                nNumberOfItems = 24;
                                break;

                            // Wochenkalender
                            case (byte)MyResources.enumProductType.Wochenkalender:

                                nNumberOfItems = m_nNumberOfWeeks; // Anzahl Kalenderwochen
                                break;
                        }

                            // Page indices start at 1. IsPageInXML skips pages that do not yet
                            // exist in the project for m_nYear, so only created pages are
                            // exported.
                            for (int nIndex = 1; nIndex <= nNumberOfItems; nIndex++)
                    {
                        // For each existing page, the page is opened through the combo boxes and
                        // its texts are then read from m_DateControl.
                        if ( IsPageInXML(m_nYear, nIndex) )
                        {
                            // Seite über ComboBoxen einstellen
                            m_bHandleDateSelection = false;

                            // Page nIndex is selected as item nIndex of ComboMonth.
                            // m_bHandleDateSelection stays false while both combos are changed in
                            // code.
                            ComboMonth.SelectedIndex = nIndex;

                            m_bHandleDateSelection = false;

                            // The year item is found by comparing its displayed text with m_nYear.
                            // If no item matches, the year selection is left as it was.
                            foreach (ComboBoxItem comboBoxItem in ComboYear.Items)
                            {
                                if ( comboBoxItem.Content.ToString().Equals( m_nYear.ToString() ))
                                {
                                    ComboYear.SelectedItem = comboBoxItem;
                                    break;
                                }
                            }

                            // The flag is set back to true before the explicit
                            // Date_SelectionChanged(false) call. After that call, m_nMonth and
                            // m_DateControl are read for the newly selected page.
                            m_bHandleDateSelection = true;

                            Date_SelectionChanged(false);

                            // The Month value written to the file is m_nMonth unchanged, except
                            // for TageskalenderMitMV, where it is mapped below.
                            var nMonth = m_nMonth;

                            if (m_nProductType.Equals((byte) MyResources.enumProductType.TageskalenderMitMV))
                            {
                                // For TageskalenderMitMV, the range comes from the page's own date
                                // control. m_nFirstDay is reduced by one to become a zero-based
                                // start index. For example, first day 16 and last day 31 give
                                // indices 15 to 30, written as days 16 to 31.
                                nFirstDay = m_DateControl.m_nFirstDay - 1;
                                nLastDay = m_DateControl.m_nLastDay;

                                // m_nMonth -> Monat 1 - 12 ermitteln
                                switch (m_nMonth)
                                {
                                    // The 24 pages are grouped two per calendar month, so the
                                    // month is (page + 1) / 2. Pages 1 and 2 give month 1, and
                                    // pages 15 and 16 give month 8.
                                    case 1:
                                    case 2:
                                        nMonth = 1;
                                        break;

                                    case 3:
                                    case 4:
                                        nMonth = 2;
                                        break;

                                    case 5:
                                    case 6:
                                        nMonth = 3;
                                        break;

                                    case 7:
                                    case 8:
                                        nMonth = 4;
                                        break;

                                    case 9:
                                    case 10:
                                        nMonth = 5;
                                        break;

                                    case 11:
                                    case 12:
                                        nMonth = 6;
                                        break;

                                    case 13:
                                    case 14:
                                        nMonth = 7;
                                        break;

                                    case 15:
                                    case 16:
                                        nMonth = 8;
                                        break;

                                    case 17:
                                    case 18:
                                        nMonth = 9;
                                        break;

                                    case 19:
                                    case 20:
                                        nMonth = 10;
                                        break;

                                    case 21:
                                    case 22:
                                        nMonth = 11;
                                        break;

                                    case 23:
                                    case 24:
                                        nMonth = 12;
                                        break;
                                }
                            }

                            // Tagestexte auslesen und in XML ablegen

                            string strTextBelowDay = "";

                            // Visits day indices from nFirstDay up to, but not including,
                            // nLastDay, and all ten text columns of each day. Only m_DateControl
                            // is read, never m_DateControl02.
                            for (int nDay = nFirstDay; nDay < nLastDay; nDay++)
                            {
                                for (int nCol = 0; nCol < 10; nCol++)
                                {
                                    // zuerst Text holen
                                    strTextBelowDay = m_DateControl.GetTextBelowDay(nDay, nCol);
                                    // bSkip starts false for every text and is set only by the
                                    // label list below.
                                    bool bSkip = false;

                                    // Feiertage gleich überspringen
                                    if (strTextBelowDay.Equals("Neujahr") ||
                                        strTextBelowDay.Equals("Hl. Drei Könige") ||
                                        strTextBelowDay.Equals("Frauentag") ||
                                        strTextBelowDay.Equals("Tag der Befreiung") ||
                                        strTextBelowDay.Equals("Karfreitag") ||
                                        strTextBelowDay.Equals("Ostersonntag") ||
                                        strTextBelowDay.Equals("Ostermontag") ||
                                        strTextBelowDay.Equals("Maifeiertag") ||
                                        strTextBelowDay.Equals("Chr. Himmelfahrt") ||
                                        strTextBelowDay.Equals("Pfingstsonntag") ||
                                        strTextBelowDay.Equals("Pfingstmontag") ||
                                        strTextBelowDay.Equals("Fronleichnam") ||
                                        strTextBelowDay.Equals("Mariä Himmelfahrt") ||
                                        strTextBelowDay.Equals("Weltkindertag") ||
                                        strTextBelowDay.Equals("Tag der dt. Einheit") ||
                                        strTextBelowDay.Equals("Reformationstag") ||
                                        strTextBelowDay.Equals("Allerheiligen") ||
                                        strTextBelowDay.Equals("Buß-u.Bettag") ||
                                        strTextBelowDay.Equals("Weihnachten") ||
                                        strTextBelowDay.Equals("Berchtolds\ntag") ||
                                        strTextBelowDay.Equals("Berchtoldstag") ||
                                        strTextBelowDay.Equals("Tag\nder\nArbeit") ||
                                        strTextBelowDay.Equals("Tag der Arbeit") ||
                                        strTextBelowDay.Equals("Auf\nfahrt") ||
                                        strTextBelowDay.Equals("Auffahrt") ||
                                        strTextBelowDay.Equals("Bundes\nfeier") ||
                                        strTextBelowDay.Equals("Bundesfeier") ||
                                        strTextBelowDay.Equals("Stephans\ntag") ||
                                        strTextBelowDay.Equals("Stephanstag") ||
                                        strTextBelowDay.Equals("Mariä\nEmpfängnis") ||
                                        strTextBelowDay.Equals("Mariä Empfängnis") ||
                                        strTextBelowDay.Equals("St.\nJosef") ||
                                        strTextBelowDay.Equals("St.Josef") ||
                                        strTextBelowDay.Equals("Staats\nfeiertag") ||
                                        strTextBelowDay.Equals("Staatsfeiertag") ||
                                        strTextBelowDay.Equals("St.\nFlorian") ||
                                        strTextBelowDay.Equals("St.Florian") ||
                                        strTextBelowDay.Equals("St.\nRupert") ||
                                        strTextBelowDay.Equals("St.Rupert") ||
                                        strTextBelowDay.Equals("Kärntner\nVolksabstimmung") ||
                                        strTextBelowDay.Equals("National\nfeiertag") ||
                                        strTextBelowDay.Equals("Nationalfeiertag") ||
                                        strTextBelowDay.Equals("St.\nMartin") ||
                                        strTextBelowDay.Equals("St.Martin") ||
                                        strTextBelowDay.Equals("St.\nLeopold") ||
                                        strTextBelowDay.Equals("St.Leopold") ||
                                        strTextBelowDay.Equals("Stefani\ntag") ||
                                        strTextBelowDay.Equals("Stefanitag") ||
                                        strTextBelowDay.Equals("Neu\njahr") ||
                                        strTextBelowDay.Equals("Hl.\nDrei\nKönige") ||
                                        strTextBelowDay.Equals("Frauen\ntag") ||
                                        strTextBelowDay.Equals("Tag der\nBefreiung") ||
                                        strTextBelowDay.Equals("Kar\nfrei\ntag") ||
                                        strTextBelowDay.Equals("Oster\nmontag") ||
                                        strTextBelowDay.Equals("Oster\nsonntag") ||
                                        strTextBelowDay.Equals("Mai\nfeier\ntag") ||
                                        strTextBelowDay.Equals("Chr.\nHimmel\nfahrt") ||
                                        strTextBelowDay.Equals("Pfingst\nsonntag") ||
                                        strTextBelowDay.Equals("Pfingst\nmontag") ||
                                        strTextBelowDay.Equals("Fron\nleich\nnam") ||
                                        strTextBelowDay.Equals("Mariä\nHimmel\nfahrt") ||
                                        strTextBelowDay.Equals("Welt\nkinder\ntag") ||
                                        strTextBelowDay.Equals("Tag\nder dt.\nEinheit") ||
                                        strTextBelowDay.Equals("Refor\nmations\ntag") ||
                                        strTextBelowDay.Equals("Aller\nheiligen") ||
                                        strTextBelowDay.Equals("Buß-u.\nBettag") ||
                                        strTextBelowDay.Equals("Weih\nnachten") ||
                                        strTextBelowDay.Contains("Winterferien") ||
                                        strTextBelowDay.Contains("Fastnachtsferien") ||
                                        strTextBelowDay.Contains("Frühjahrsferien") ||
                                        strTextBelowDay.Contains("Osterferien") ||
                                        strTextBelowDay.Contains("Pfingstferien") ||
                                        strTextBelowDay.Contains("Sommerferien") ||
                                        strTextBelowDay.Contains("Herbstferien") ||
                                        strTextBelowDay.Contains("Weihnachtsferien")
                                        )
                                    {
                                        // A text is left out when it equals one of these holiday
                                        // labels exactly (in single-line or line-broken form), or
                                        // when it contains one of the holiday-period words.
                                        bSkip = true;
                                    }

                                    if (!bSkip)
                                    {
                                        // Any text containing the lowercase substring "ferien" is
                                        // also dropped. The comparison is case-sensitive, so a
                                        // text that only contains "Ferien" still passes.
                                        if (!strTextBelowDay.Contains("ferien"))
                                        {
                                            // dann schreiben
                                            if (strTextBelowDay.Length > 0)
                                            {
                                                // <DayText>
                                                xmlWriter.WriteStartElement("DayText");

                                                // Day is written 1-based, Month is the calendar
                                                // month (after mapping where needed), and Column is
                                                // 0 to 9. The importer expects exactly this element
                                                // order: Day, Month, Text, Column.
                                                xmlWriter.WriteElementString("Day", (nDay + 1).ToString());
                                                xmlWriter.WriteElementString("Month", nMonth.ToString());
                                                xmlWriter.WriteElementString("Text", strTextBelowDay);
                                                xmlWriter.WriteElementString("Column", nCol.ToString());

                                                // </DayText>
                                                xmlWriter.WriteEndElement();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                        // Closes DaysText. The next WriteEndElement closes the settings root.
                        xmlWriter.WriteEndElement();


                        xmlWriter.WriteEndElement();
                    }

                    // Because the XmlWriter does not close its output, the StreamWriter is flushed
                    // and closed here explicitly.
                    writer.Flush();
                    writer.Close();
                }

                // Restores only the month combo index that was remembered before the loop. The
                // year combo keeps whatever the loop set, and m_bHandleDateSelection is true at
                // this point.
                ComboMonth.SelectedIndex = nComboMonthSelectedIndex;

                // Setting Cursor to null returns the window to its default cursor.
                Cursor = null;

                // The success message appears only when the whole export ran without an exception.
                MessageBox.Show(Application.Current.MainWindow, "Liste der Zusatztexte gespeichert.", "",
                                MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                // A failure anywhere in the export is logged and no success message is shown.
                AddError("ButtonTextBelowDaysExport_Click", ex.Message);
            }
        }

        // ----------------------------------------
        private void ButtonTextBelowDaysImport_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing until the window has finished initialising.
            if (!m_bInitReady)
                return;

            try
            {
                // Only one XML file can be chosen.
                var openDialog = new Microsoft.Win32.OpenFileDialog
                {
                    Multiselect = false,
                    Filter = "XML-Dateien (*.xml)|*.xml",
                    DefaultExt = "xml"
                };

                // Cancelling the dialog leaves every page untouched.
                if (openDialog.ShowDialog() == false)
                    return;

                // XML-Datei einlesen

                bool bExportFileIdentCorrect = false;
                // Only the exact text "02" makes the reader look for a Column element. Any other
                // version text is treated like 01, and the column stays 0.
                string strExportVersionNumber = "01"; // erste Exportversion hatte die Spalte noch nicht
                // Counts the DayText entries read. Entries are stored from slot 1 upwards, so slot
                // 0 of each array keeps its default (0 or null).
                int nNumberOfDays = 0;

                // Four parallel arrays: slot n holds the day, month, column and text of the n-th
                // entry. With 100 slots and slot 0 unused, at most 99 entries fit.
                int[] nDay = new int[100];
                int[] nMonth = new int[100];
                int[] nColumn = new int[100];
                string[] strText = new string[100];

                /* XML-Struktur:
                     <DayText>
                       <Day>1</Day> oder 0 
                       <Month>1</Month>
                       <Text>?|!</Text>
                       <Column>1</Column => ab V02 | muss gesetzt sein 
                    </DayText> */

                // XmlTextReader: Forward-only, read-only access to XML data. 
                var reader = new XmlTextReader(openDialog.FileName);
                // With XmlResolver set to null, external references such as DTDs are not fetched
                // while reading.
                reader.XmlResolver = null;

                // Methode Read() "holt" das nächste Element aus der Datei:

                while (reader.Read())
                {
                    // Finding export_version is what marks the file as valid. DayText elements
                    // that come before it are ignored. The extra Read moves to the version's text
                    // node.
                    if (reader.NodeType == XmlNodeType.Element 
                        && reader.Name.Equals("export_version"))
                    {
                        bExportFileIdentCorrect = true;

                        reader.Read(); // data
                        strExportVersionNumber = reader.Value;
                    }
                    // Einstellungen Tage einlesen
                    else if (reader.NodeType == XmlNodeType.Element 
                        && reader.Name.Equals("DayText") && bExportFileIdentCorrect)
                    {
                        // Abbruch bei zu vielen Einträgen
                        if (nNumberOfDays.Equals(99))
                            break;

                        // The check above stops reading once 99 entries are stored, so the index
                        // never goes past 99. Any later entries in the file are ignored.
                        nNumberOfDays++;

                        nColumn[nNumberOfDays] = 0; // Version 1 hatte noch keine Spalte drin

                        // Fields are found by position. XmlTextReader returns whitespace nodes by
                        // default, so with the exporter's indentation the first Read lands on
                        // whitespace and the second on the Day element.
                        reader.Read();
                        reader.Read();

                        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Day"))
                        {
                            reader.Read(); // data

                            // The day is taken only if a text node follows. Otherwise the slot
                            // keeps 0. Non-numeric text makes Convert.ToInt32 throw, which ends
                            // the import before anything is applied.
                            if (reader.NodeType == XmlNodeType.Text)
                                nDay[nNumberOfDays] = Convert.ToInt32(reader.Value);
                        }

                        // Three reads step over the Day end tag, the following whitespace and onto
                        // the Month start element.
                        reader.Read();
                        reader.Read();
                        reader.Read();

                        // If the element found here is not Month, the month stays 0 and the entry
                        // can never match a page.
                        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Month"))
                        {
                            reader.Read(); // data

                            if (reader.NodeType == XmlNodeType.Text)
                                nMonth[nNumberOfDays] = Convert.ToInt32(reader.Value);
                        }

                        // Three more reads move from the month text to the Text element.
                        reader.Read();
                        reader.Read();
                        reader.Read();

                        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Text"))
                        {
                            reader.Read(); // data

                            // If Text is missing or empty, strText keeps null for this slot.
                            if (reader.NodeType == XmlNodeType.Text)
                                strText[nNumberOfDays] = reader.Value;
                        }

                        // Only version 02 files have the Column element, reached by the same
                        // three-read step.
                        if (strExportVersionNumber.Equals("02"))
                        {
                            reader.Read();
                            reader.Read();
                            reader.Read();

                            if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Column"))
                            {
                                reader.Read(); // data

                                if (reader.NodeType == XmlNodeType.Text)
                                    nColumn[nNumberOfDays] = Convert.ToInt32(reader.Value);
                            }
                        }
                    }
                }

                // The whole file is read before any page is touched, so a parse exception leaves
                // every page unchanged.
                reader.Close();

                // Three outcomes: no export_version gives an error, a valid file with entries asks
                // for confirmation, and a valid file without entries gives a warning.
                if (!bExportFileIdentCorrect)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Keine gültige Datei zum Importieren der besonderen Tage.", "",
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                if (nNumberOfDays > 0)
                {
                    // The question warns that texts only reach pages that already exist, which
                    // matches the IsPageInXML check in the loop below.
                    if (MessageBox.Show(Application.Current.MainWindow, "Die Funktion kann nur auf bereits angelegte Seiten " +
                                                                        "angewendet werden.\n" + 
                                                                        nNumberOfDays + " Daten importieren?", "",
                                            MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        Cursor = Cursors.Wait;

                        DoEvents(true);

                        // ComboMonth aktuellen Index merken
                        int nComboMonthSelectedIndex = ComboMonth.SelectedIndex;

                        // Same page count and default day range as the export. For the default
                        // range, days 0 to 31 are scanned here because imported days are 1-based.
                        int nNumberOfItems = 1;
                        int nFirstDay = 0; 
                        int nLastDay = 31;

                        switch (m_nProductType)
                        {
                            // Tageskalender normal | Urlaubsplaner
                            case (byte)MyResources.enumProductType.Normal:
                            case (byte)MyResources.enumProductType.Urlaubsplaner:

                                nNumberOfItems = 12;
                                break;

                            // Tageskalender mit Monatsvorschau
                            case (byte)MyResources.enumProductType.TageskalenderMitMV:

                                nNumberOfItems = 24;
                                break;

                            // Wochenkalender
                            case (byte)MyResources.enumProductType.Wochenkalender:

                                nNumberOfItems = m_nNumberOfWeeks; // Anzahl Kalenderwochen
                                break;
                        }

                        // Visits every existing page of m_nYear in the same order as the export,
                        // opening each one through the combo boxes.
                        for (int nIndex = 1; nIndex <= nNumberOfItems; nIndex++)
                        {
                            if (IsPageInXML(m_nYear, nIndex))
                            {
                                // Seite über ComboBoxen einstellen
                                m_bHandleDateSelection = false;

                                // The month combo is set while m_bHandleDateSelection is false.
                                // The flag is set back to true just before
                                // Date_SelectionChanged(false) is called.
                                ComboMonth.SelectedIndex = nIndex;

                                m_bHandleDateSelection = false;

                                // The year item is matched by its text, just as in the export.
                                foreach (ComboBoxItem comboBoxItem in ComboYear.Items)
                                {
                                    if (comboBoxItem.Content.ToString().Equals( m_nYear.ToString() ))
                                    {
                                        ComboYear.SelectedItem = comboBoxItem;
                                        break;
                                    }
                                }

                                m_bHandleDateSelection = true;

                                Date_SelectionChanged(false);

                                Cursor = Cursors.Wait;

                                DoEvents(true);

                                var nPageMonth = m_nMonth;

                                // bei Monatsvorschau stimmt m_nMonth nicht mit nachfolgenden Abfrage überein

                                if (m_nProductType.Equals((byte) MyResources.enumProductType.TageskalenderMitMV))
                                {
                                    // Unlike the export, m_nFirstDay is used without subtracting
                                    // one and the loop below includes nLastDay, because the Day
                                    // values from the file are 1-based. For example, 16 to 31
                                    // matches days 16 through 31.
                                    nFirstDay = m_DateControl.m_nFirstDay;
                                    nLastDay = m_DateControl.m_nLastDay;

                                    // m_nMonth -> Monat 1 - 12 ermitteln
                                    switch (m_nMonth)
                                    {
                                        // Same page-to-month grouping as the export: month = (page
                                        // + 1) / 2, so pages 23 and 24 are month 12.
                                        case 1:
                                        case 2:
                                            nPageMonth = 1;
                                            break;

                                        case 3:
                                        case 4:
                                            nPageMonth = 2;
                                            break;

                                        case 5:
                                        case 6:
                                            nPageMonth = 3;
                                            break;

                                        case 7:
                                        case 8:
                                            nPageMonth = 4;
                                            break;

                                        case 9:
                                        case 10:
                                            nPageMonth = 5;
                                            break;

                                        case 11:
                                        case 12:
                                            nPageMonth = 6;
                                            break;

                                        case 13:
                                        case 14:
                                            nPageMonth = 7;
                                            break;

                                        case 15:
                                        case 16:
                                            nPageMonth = 8;
                                            break;

                                        case 17:
                                        case 18:
                                            nPageMonth = 9;
                                            break;

                                        case 19:
                                        case 20:
                                            nPageMonth = 10;
                                            break;

                                        case 21:
                                        case 22:
                                            nPageMonth = 11;
                                            break;

                                        case 23:
                                        case 24:
                                            nPageMonth = 12;
                                            break;
                                    }
                                }

                                // Tagestexte mit importierten Daten überschreiben

                                for (int n = 0; n <= nNumberOfDays; n++)
                                {
                                    // For every stored entry, each day of the page's range is
                                    // compared. A text is applied when both day and page month
                                    // match, unless the text is the literal word "empty".
                                    for (int nDayOfMonth = nFirstDay; nDayOfMonth <= nLastDay; nDayOfMonth++)
                                    {
                                        if (nDay[n].Equals(nDayOfMonth) && nMonth[n].Equals(nPageMonth) && !strText[n].Equals("empty"))
                                        {
                                            // SetTextBelowDay takes a zero-based day index, so day
                                            // 1 is stored at index 0 in the given column of
                                            // m_DateControl.
                                            m_DateControl.SetTextBelowDay(nDayOfMonth - 1, nColumn[n], strText[n]);

                                            // übersteigt der Tag die 15, dann ist wohl auf Seite 2/3
                                            if (nDayOfMonth > 15)
                                            {
                                                // Days above 15 are written to m_DateControl02 as
                                                // well, shifted by 16: day 16 goes to index 0 and
                                                // day 31 to index 15.
                                                m_DateControl02.SetTextBelowDay(nDayOfMonth - 16, nColumn[n], strText[n]);
                                            }
                                        }
                                    }
                                }

                                // Datei abspeichern dann muss nicht jeder erst auf "Speichern" klicken
                                SaveSettings2XML(m_strProjectName, false);
                            }
                        }

                        // Afterwards the month combo returns to the index it had before the
                        // import.
                        ComboMonth.SelectedIndex = nComboMonthSelectedIndex;

                        // Resets the cursor that was set to Wait before the page loop.
                        Cursor = null;

                        // This message is shown once, after all pages have been processed and
                        // saved.
                        MessageBox.Show(Application.Current.MainWindow, "Zusatztexte importiert.", "",
                                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
                else
                {
                    // The file had a valid export_version but no DayText entries.
                    MessageBox.Show(Application.Current.MainWindow, "Keine Daten zum Importieren gefunden", "",
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                // Errors while reading or applying are logged through AddError.
                AddError("ButtonSpecialDaysImport_Click", ex.Message);
            }
        }


        // =================================
        // = Monatsvorschau Tab =
        // =================================

        // -----------------------------------------------------
        private void ButtonAddMonthThumb_Click(object sender, RoutedEventArgs e)
        {
            // Shows the next free month thumb, focuses it, and places it slightly offset from the
            // previous one.
            try
            {
                // Makes the thumb settings panel visible as soon as a thumb is added.
                PanelMonthThumbsData.Visibility = Visibility.Visible;

                // Activation sonst würde 1. Monatsvorschau 2x hinzugefügt
                m_bUpdateControlsRunning = true;

                // Counts visible thumbs from slot 0 onward.
                int nCurrentNumberOfMonthThumbs= 0;

                // schauen, wieviele Monatsvorschauen schon vorhanden sind
                foreach (MyMonthThumbControl monthThumb in ArrayMonthThumbs)
                {
                    // Counting stops at the first null or collapsed slot, so the count is also the
                    // index of the next slot to show. For example, three visible thumbs give 3,
                    // and slot 3 is used next.
                    if (monthThumb == null)
                        break;

                    if (monthThumb.Visibility.Equals(Visibility.Collapsed))
                        break;

                    nCurrentNumberOfMonthThumbs++;
                }

                // All objects are deactivated first, so the new thumb is the only one with focus.
                DeactivateAllObjects();

                // When 11 or more thumbs are already visible, the one shown now fills the last of
                // the 12 slots, so the add button is hidden.
                if (nCurrentNumberOfMonthThumbs >= (12 - 1)) // v1.0.6.6
                    ButtonAddMonthThumb.Visibility = Visibility.Hidden;

                // Objekt erstellen / hinzufügen

                if ((MyMonthThumbControl) ArrayMonthThumbs.GetValue( nCurrentNumberOfMonthThumbs ) != null)
                {
                    // The slot's existing control is reused: it is made visible and given focus
                    // instead of being created.
                    var myMonthThumbControl = (MyMonthThumbControl) ArrayMonthThumbs.GetValue(nCurrentNumberOfMonthThumbs);
                    myMonthThumbControl.Visibility = Visibility.Visible;
                    myMonthThumbControl.m_bHasFocus = true;

                    // For product type 2 (Jahreskalender) the thumb keeps its sizes. The other types
                    // get the stored relative column width and row height applied again.
                    if (m_nProductType != 2)
                    {
                        myMonthThumbControl.SetColumnWidth(myMonthThumbControl.m_dColumnWidthRel);
                        myMonthThumbControl.SetRowHeight(myMonthThumbControl.m_dRowHeightRel);
                    }

                    // Monat und Jahr entsprechend der Daten in den ComboBoxen setzen
                    var nYear = Convert.ToInt32(((ComboBoxItem)ComboMonthThumbSelectYear.SelectedItem).Content.ToString());

                    // The year is parsed from the selected year item's text and stored before
                    // ReloadCalendarCollection. The month is the combo index plus one, so index 0
                    // is January.
                    myMonthThumbControl.m_nYear = nYear;
                    myMonthThumbControl.ReloadCalendarCollection(); 

                    myMonthThumbControl.SetDates( nYear, 
                                                  (ComboMonthThumbSelectMonth.SelectedIndex + 1), false);

                    // damit bei Klick auf Plus neue Monatsvorschau eine Zeile weiter unten angezeigt wird
                    myMonthThumbControl.m_PosXRel = 2 + nCurrentNumberOfMonthThumbs;
                    // Slot n is placed at X = 2 + n and Y = 10 + n. For example, the fourth thumb
                    // (n = 3) gets X 5 and Y 13. Because m_bUpdateControlsRunning is true, the
                    // position spinners' handlers return at once, so SetPosX and SetPosY are
                    // called directly.
                    UpDownMonthThumbDaysPosX.Value = Convert.ToInt32(myMonthThumbControl.m_PosXRel);
                    myMonthThumbControl.SetPosX(Convert.ToDouble(UpDownMonthThumbDaysPosX.Value));

                    myMonthThumbControl.m_PosYRel = 10 + nCurrentNumberOfMonthThumbs;
                    UpDownMonthThumbDaysPosY.Value = Convert.ToInt32(myMonthThumbControl.m_PosYRel);
                    myMonthThumbControl.SetPosY(Convert.ToDouble(UpDownMonthThumbDaysPosY.Value));

                    // The new thumb is moved to the front using its own z-index, and that value is
                    // shown in the info label.
                    BringObject2Front(myMonthThumbControl.m_nZIndex);

                    InfoObjectZIndex.Text = "Z-Index: " + myMonthThumbControl.m_nZIndex.ToString();
                }

                // UpdateActivation(true) refreshes the panel for the newly focused thumb. The undo
                // step is recorded after it.
                UpdateActivation(true); // herausgenommen -> updatecontrols wird hier aufgerufen
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                // Errors are logged through AddError.
                AddError("UpDownMonthThumbDaysColumns_ValueChanged", ex.Message);
            }
        }


        // ----------------------------------------
        private void ComboMonthThumbSelectMonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Ignored while controls are being filled in code, or when the canvas or combo is
                // missing.
                if (CanvasPage == null || ComboMonthThumbSelectMonth == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                    return;

                // Only the first thumb with m_bHasFocus gets the new month. The undo step is
                // recorded only when such a thumb exists.
                foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                {
                    if (myMonthThumbControl.m_bHasFocus)
                    {
                        // The year is taken from the year combo's current text, and the month is
                        // the month combo index plus one.
                        var nYear = Convert.ToInt32(((ComboBoxItem)ComboMonthThumbSelectYear.SelectedItem).Content.ToString());

                        myMonthThumbControl.SetDates(nYear,
                                                    (ComboMonthThumbSelectMonth.SelectedIndex + 1));

                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("ComboMonthThumbSelectMonth_SelectionChanged", ex.Message);
            }
        }


        // ----------------------------------------
        private void ComboMonthThumbSelectYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Same guards as the month combo handler.
                if (CanvasPage == null || ComboMonthThumbSelectYear == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                    return;

                // The first focused thumb gets the new year. It stores m_nYear and reloads its
                // calendar collection before SetDates, in the same order as the add handler.
                foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                {
                    if ( myMonthThumbControl.m_bHasFocus )
                    {
                        var nYear = Convert.ToInt32(((ComboBoxItem)ComboMonthThumbSelectYear.SelectedItem).Content.ToString());

                        myMonthThumbControl.m_nYear = nYear;
                        myMonthThumbControl.ReloadCalendarCollection();

                        myMonthThumbControl.SetDates( nYear, 
                                                      (ComboMonthThumbSelectMonth.SelectedIndex + 1), false);

                        break;
                    }
                }

                // Unlike the month handler, the undo step is recorded even when no thumb has
                // focus.
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ComboMonthThumbSelectYear_SelectionChanged", ex.Message);
            }
        }



        // ----------------------------------------
        private void UpDownMonthThumbDaysPosX_ValueChanged(object sender, 
                                                           RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // Ignored during start-up, while controls are being filled in code, or when the
                // canvas is missing.
                if (CanvasPage == null || UpDownMonthThumbDaysPosX == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                    return;

                // An invalid entry restores the previous value, which re-enters this handler with
                // a number.
                if (e.NewValue == null)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                        MessageBoxButton.OK, MessageBoxImage.Error);

                    UpDownMonthThumbDaysPosX.Value = Convert.ToDouble(e.OldValue);
                    return;
                }

                // Only the first focused thumb is moved.
                foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                {
                    if (myMonthThumbControl.m_bHasFocus)
                    {
                        // While that thumb is being dragged, the handler returns without applying
                        // the value, so the drag sets the position.
                        if (myMonthThumbControl.m_bIsDragging)
                            return;

                        //-> prozentual für Vollformat und auf voller Seite
                        myMonthThumbControl.m_PosXRel = Convert.ToDouble(UpDownMonthThumbDaysPosX.Value);

                        // The stored relative value is passed to SetPosX, so the stored and
                        // displayed positions stay the same.
                        myMonthThumbControl.SetPosX(myMonthThumbControl.m_PosXRel);

                        if (!m_bUpdateControlsRunning)
                            UpdateControls();

                        // The panel is refreshed before the undo step is recorded.
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextPosX_ValueChanged", ex.Message);
            }
        }

        // ----------------------------------------
        private void UpDownMonthThumbDaysPosY_ValueChanged(object sender, 
                                                            RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // Same guards as the X handler.
                if (CanvasPage == null || UpDownMonthThumbDaysPosY == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                    return;

                if (e.NewValue == null)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                        MessageBoxButton.OK, MessageBoxImage.Error);

                    // Restoring the old value re-enters the handler with a valid number.
                    UpDownMonthThumbDaysPosY.Value = Convert.ToDouble(e.OldValue);
                    return;
                }

                foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                {
                    if (myMonthThumbControl.m_bHasFocus)
                    {
                        // While dragging, the handler leaves without changing the position.
                        if (myMonthThumbControl.m_bIsDragging)
                            return;

                        //-> prozentual für Vollformat und auf voller Seite
                        myMonthThumbControl.m_PosYRel = Convert.ToDouble(UpDownMonthThumbDaysPosY.Value);

                        // The relative Y value is stored first and then applied through SetPosY.
                        myMonthThumbControl.SetPosY(myMonthThumbControl.m_PosYRel);

                        if (!m_bUpdateControlsRunning)
                            UpdateControls();

                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownTextPosX_ValueChanged", ex.Message);
            }
        }


        // ----------------------------------------
        private void UpDownMonthThumbDaysColumns_ValueChanged(object sender, 
                                                            RoutedPropertyChangedEventArgs<object> e)
        {
            // Returns until initialisation has finished.
            if (!m_bInitReady)
                return;

            try
            {
                // Also ignored while controls are being filled in code.
                if (CanvasPage == null || UpDownMonthThumbDaysColumns == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                    return;

                if (e.NewValue == null)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                        MessageBoxButton.OK, MessageBoxImage.Error);

                    // An empty or invalid entry is replaced by the previous value.
                    UpDownMonthThumbDaysColumns.Value = Convert.ToDouble(e.OldValue);
                    return;
                }

                // The column width is applied to all 12 slots, visible or not, skipping only null
                // slots, so every thumb shares one width.
                for (int nIndex = 0; nIndex < 12; nIndex++)
                {
                    // MyMonthThumbControl
                    var thumb = (MyMonthThumbControl) ArrayMonthThumbs.GetValue(nIndex);

                    if (thumb != null)
                    {
                        // für alle Setzen
                        thumb.m_dColumnWidthRel = Convert.ToDouble(UpDownMonthThumbDaysColumns.Value);
                        // The relative width is stored on the thumb and then applied. The add
                        // handler reapplies this stored value when a thumb is shown again.
                        thumb.SetColumnWidth(thumb.m_dColumnWidthRel);
                    }
                }

                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("UpDownMonthThumbDaysColumns_ValueChanged", ex.Message);
            }
        }

        // ----------------------------------------------------
        private void UpDownMonthThumbDaysRows_ValueChanged(object sender,
                                                           RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady)
                return;

            // These guards sit outside the try block, unlike in the column handler.
            if (CanvasPage == null || UpDownMonthThumbDaysRows == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            try
            {
                if (e.NewValue == null)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                        MessageBoxButton.OK, MessageBoxImage.Error);

                    // Restoring the old value re-enters the handler with a valid number.
                    UpDownMonthThumbDaysRows.Value = Convert.ToDouble(e.OldValue);
                    return;
                }

                // The row height is likewise set on every non-null slot of the 12.
                for (int nIndex = 0; nIndex < 12; nIndex++)
                {
                    // MyMonthThumbControl
                    var thumb = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(nIndex);

                    if (thumb != null)
                    {
                        // für alle Setzen
                        thumb.m_dRowHeightRel = Convert.ToDouble(UpDownMonthThumbDaysRows.Value);
                        // Stores and applies the relative row height that the add handler reuses
                        // later.
                        thumb.SetRowHeight(thumb.m_dRowHeightRel);
                    }
                }

                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("UpDownMonthThumbDaysRows_ValueChanged", ex.Message);
            }
        }


        // ----------------------------------------
        private void ButtonSelectFont_MonthThumbsTitle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sets m_nFontButtonPressed to 4 before opening the font selector.
                m_nFontButtonPressed = 4;

                // The current title font is taken from slot 0, so that slot must hold a control.
                // If it is null, the resulting exception is logged.
                var thumb = (MyMonthThumbControl) ArrayMonthThumbs.GetValue(0);

                ShowFontSelector(thumb.m_strFontFamilyTitel);
            }
            catch (Exception ex)
            {
                AddError("ButtonSelectFont_MonthThumbsTitle_Click", ex.Message);
            }
        }

        // -----------------------------------------
        private void ColorPickerMonthThumbsTitle_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            try
            {
                // Sets m_nColorButtonPressed to 20 before the color is preselected.
                m_nColorButtonPressed = 20;

                // Only slot 0 is examined: a null there ends the loop, and otherwise its title
                // color is preselected and the loop stops.
                foreach ( MyMonthThumbControl thumb in ArrayMonthThumbs )
                {
                    if (thumb == null)
                        break;

                    // alle Daten haben die gleiche Farbe -> daher ersten abfragen
                    SetSelectedColor(thumb.m_colorTitel);
                    break;
                }
            }
            catch (Exception ex)
            {
                AddError("ColorPickerMonthThumbsDayNames_Click", ex.Message);
            }
        }

        // -------------------------------------------
        private void ButtonBoldMonthThumbsTitle_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            try
            {
                // Walks the slots up to the first null one and flips each thumb's bold flag on its
                // own, so thumbs that differed before still differ afterwards.
                foreach ( MyMonthThumbControl thumb in ArrayMonthThumbs )
                {
                    if (thumb == null)
                        break;

                    thumb.m_bBoldTitel = !thumb.m_bBoldTitel;

                    // SetDates with the thumb's own year and month draws the title again with the
                    // new weight.
                    thumb.SetDates(thumb.m_nYear, thumb.m_nMonth);
                }

                // One undo step covers the toggle for all thumbs.
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ButtonBoldMonthThumbsTitle_Click", ex.Message);
            }
        }

    }
}
