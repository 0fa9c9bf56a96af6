/*
 * Handles the designer window's controls for the day grid and its week numbers, and exports and
 * imports the special days of the current year as XML. Export and import both step the month and
 * year combo boxes through every page that IsPageInXML reports for m_nYear, call
 * Date_SelectionChanged to load that page into m_DateControl, then read or write its day kinds and
 * the texts below each day. The formatting handlers write a value into m_DateControl, and for some
 * settings into m_DateControl02 as well, then re-render both controls and refresh the panel
 * through UpdateControls. Most handlers return at once until m_bInitReady is set, and many also
 * while m_bUpdateControlsRunning is true or m_bUpdateControls is false, so values pushed into the
 * inputs by code are not applied back.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;
using Microsoft.Win32;

namespace Designer
{
    /// <summary>
    ///     Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Function_Events
        #region ButtonSpecialDays_Events
        //Special days
        private void ButtonSpecialDaysExport_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing until the window has finished initialising.
            if (!m_bInitReady)
                return;

            try
            {
                // If the dialog is cancelled, ShowDialog returns false and the method returns
                // before any file is created.
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "XML-Dateien (*.xml)|*.xml";
                dlg.DefaultExt = "xml";
                if (!dlg.ShowDialog().Value)
                    return;

                // Walking the pages below changes the selected month, so the user's selection is
                // saved here and restored once the file has been written.
                int nMonthBackup = ComboMonth.SelectedIndex;

                using (var fs = new StreamWriter(dlg.OpenFile()))
                {
                    var settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.NewLineOnAttributes = true;

                    using (XmlWriter writer = XmlWriter.Create(fs, settings))
                    {
                        // Layout: a settings root holding export_version, then specialDays with
                        // one specialDay per marked day, each holding Day, Month and Text elements
                        // in that fixed order, which is the order the import reads them in.
                        writer.WriteStartElement("settings");

                            //Version der Exportdatei
                            writer.WriteStartElement("export_version");
                            // Version "02" tells the import that Text holds several slot texts
                            // separated by '{'; files without this element are rejected by the
                            // import.
                            writer.WriteString("02");
                            writer.WriteEndElement();

                            writer.WriteStartElement("specialDays");

                                // Number of pages to visit by product type: 12 for types 0 and 1,
                                // 24 for type 3, m_nNumberOfWeeks for type 4, and 1 for any other
                                // type.
                                int nBound = 1;
                                byte nDayKind = 0;
                                switch (m_nProductType)
                                {
                                    case 0:
                                    case 1:
                                        nBound = 12;
                                        break;
                                    case 3:
                                        nBound = 24;
                                        break;
                                    case 4:
                                        nBound = m_nNumberOfWeeks;
                                        break;
                                }

                                // The loop value is used directly as the ComboMonth index, so
                                // index 0 is never visited and pages run from 1 to nBound.
                                for (int month = 1; month <= nBound; month++)
                                {
                                    if (IsPageInXML(m_nYear, month))
                                    {
                                        // The flag stays false while the month and year combos are
                                        // changed and is set true only before
                                        // Date_SelectionChanged is called explicitly, so the page
                                        // is loaded once, after both selections are in place.
                                        m_bHandleDateSelection = false;
                                        ComboMonth.SelectedIndex = month;
                                        m_bHandleDateSelection = false;

                                        foreach (ComboBoxItem item in ComboYear.Items)
                                        {
                                            // Selects the year item whose displayed text equals
                                            // m_nYear; if none matches, the year selection is left
                                            // as it was.
                                            if (item.Content.ToString().Equals(m_nYear.ToString()))
                                            {
                                                ComboYear.SelectedItem = item;
                                                break;
                                            }
                                        }
                                        m_bHandleDateSelection = true;
                                        // calculate dates after loading to DateControl
                                        Date_SelectionChanged(false);

                                        // Each page offers 31 day slots; a slot is exported only
                                        // when its customer day kind is 2.
                                        string strText = "";
                                        for (int day = 0; day < 31; day++)
                                        {
                                            nDayKind = m_DateControl.GetDayKindCustomer(day);
                                            if (nDayKind == 2)
                                            {
                                                strText = "";

                                                writer.WriteStartElement("specialDay");

                                                // Day indices are zero-based in the control, so slot
                                                // 0 is written as day 1.
                                                writer.WriteElementString("Day", (day + 1).ToString());
                                                // The month comes from m_nMonth as it stands after
                                                // Date_SelectionChanged, not from the loop index.
                                                writer.WriteElementString("Month", m_nMonth.ToString());

                                                // All 10 text slots are joined, each followed by
                                                // '{', so the text always ends in '{' and splits
                                                // into 11 parts; for example slot texts "A", "B" and
                                                // eight empty slots give "A{B{{{{{{{{{".
                                                for (int i = 0; i < 10; i++)
                                                {
                                                    strText += m_DateControl.GetTextBelowDay(day, i);
                                                    strText += "{";
                                                }

                                                writer.WriteElementString("Text", strText);

                                                writer.WriteEndElement();
                                            }
                                        }
                                    }
                                }
                            writer.WriteEndElement();
                        writer.WriteEndElement();
                    }

                    // The XmlWriter has already been disposed at the end of its using block, which
                    // writes any buffered output into fs before fs is flushed and closed here.
                    fs.Flush();
                    fs.Close();
                }
                // Restores the month chosen before the export.
                ComboMonth.SelectedIndex = nMonthBackup;
                MessageBox.Show(Application.Current.MainWindow, "Liste der besonderen Tage gespeichert.",
                    string.Empty, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                // Any failure, including a failed file open, is reported through AddError instead
                // of being thrown.
                AddError("ButtonSpecialDaysExport_Click", ex.Message);
            }
        }

        private void ButtonSpecialDaysImport_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            // Declared outside the try so the error report can include how many specialDay records
            // had been read when the failure happened.
            int day = 0;
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Multiselect = false;
                dlg.Filter = "XML-Dateien (*.xml)|*.xml";
                dlg.DefaultExt = "xml";
                if (!dlg.ShowDialog().Value)
                    return;

                bool bValidFile = false;
                // Files that carry no export_version text keep the default "01", meaning Text
                // fills slot 0 only.
                string szVersion = "01";

                // Records are stored from index 1 upward; index 0 stays at day 0, month 0 and null
                // text.
                int[] arrDay = new int[100];
                int[] arrMonth = new int[100];
                string[] arrText = new string[100];

                XmlTextReader xmlReader = new XmlTextReader(dlg.FileName);
                // With no resolver the reader does not fetch external resources named in the file.
                xmlReader.XmlResolver = null;
                while (xmlReader.Read())
                {
                    // An export_version element marks the file as valid; specialDay elements that
                    // come before it are skipped by the bValidFile check.
                    if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.Equals("export_version"))
                    {
                        bValidFile = true;
                        // Moves to the text node inside export_version to read its value.
                        xmlReader.Read();
                        szVersion = xmlReader.Value;
                    }
                    else if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.Equals("specialDay") && bValidFile)
                    {
                        // Stops reading once 99 records are stored, so indices never go past 99 in
                        // the 100-slot arrays.
                        if (day.Equals(99))
                            break;

                        day++;
                        // Two reads step from the specialDay start tag over the indentation
                        // whitespace to the Day element; the fixed read counts only fit files laid
                        // out like the indented export above.
                        xmlReader.Read();
                        xmlReader.Read();
                        // If the element found is not Day, the value stays 0 and this record
                        // matches no day in the month.
                        if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.Equals("Day"))
                        {
                            xmlReader.Read();
                            if (xmlReader.NodeType == XmlNodeType.Text)
                                arrDay[day] = Convert.ToInt32(xmlReader.Value);
                        }

                        // Three reads step over the Day end tag and the whitespace to the Month
                        // start tag.
                        xmlReader.Read();
                        xmlReader.Read();
                        xmlReader.Read();
                        if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.Equals("Month"))
                        {
                            xmlReader.Read();
                            if (xmlReader.NodeType == XmlNodeType.Text)
                                arrMonth[day] = Convert.ToInt32(xmlReader.Value);
                        }

                        // Same three-read step from the Month end tag to the Text start tag.
                        xmlReader.Read();
                        xmlReader.Read();
                        xmlReader.Read();
                        if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.Equals("Text"))
                        {
                            // An empty Text element has no text node, so the slot text is left
                            // null.
                            xmlReader.Read();
                            if (xmlReader.NodeType == XmlNodeType.Text)
                                arrText[day] = xmlReader.Value;
                        }
                    }
                }

                // Three outcomes: no export_version found, at least one record read, or a valid
                // file without any specialDay records.
                if (!bValidFile)
                {
                    MessageBox.Show(Application.Current.MainWindow,
                    "Keine gültige Datei zum Importieren der besonderen Tage.", string.Empty, MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                }
                else if (day > 0)
                {
                    // Import only touches pages that already exist for m_nYear; the count shown is
                    // the number of records read.
                    if (MessageBox.Show(Application.Current.MainWindow,
                        "Die Funktion kann nur auf bereits angelegte Seiten angewendet werden.\n" + day.ToString() +
                        " Daten importieren?", string.Empty, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        Cursor = Cursors.Wait;
                        DoEvents(true);

                        // Saved so the page the user was looking at is selected again after every
                        // page has been processed.
                        int nMonthBackup = ComboMonth.SelectedIndex;

                        // Same page bound as the export: 12, 24, m_nNumberOfWeeks or 1 depending
                        // on the product type.
                        int nBound = 1;
                        switch (m_nProductType)
                        {
                            case 0:
                            case 1:
                                nBound = 12;
                                break;
                            case 3:
                                nBound = 24;
                                break;
                            case 4:
                                nBound = m_nNumberOfWeeks;
                                break;
                        }

                        for (int nCurMonth = 1; nCurMonth <= nBound; nCurMonth++)
                        {
                            if (IsPageInXML(m_nYear, nCurMonth))
                            {
                                // Same selection sequence as the export, so the page is loaded
                                // into m_DateControl once both combos are set.
                                m_bHandleDateSelection = false;
                                ComboMonth.SelectedIndex = nCurMonth;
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
                                // calculate dates after loading to DateControl
                                Date_SelectionChanged(false);
                                Cursor = Cursors.Wait;
                                DoEvents(true);

                                // Control day indices are zero-based, so day i from the file is
                                // set at index i - 1.
                                for (int i = 1; i <= m_DateControl.m_nDaysInMonth; i++)
                                {
                                    // Scans every stored record for each day; index 0 holds day 0
                                    // and never matches since i starts at 1.
                                    for (int j = 0; j <= day; j++)
                                    {
                                        // A record is applied only when its month equals m_nMonth
                                        // of the loaded page, so records for pages that are not
                                        // present are dropped.
                                        if (arrDay[j].Equals(i) && arrMonth[j].Equals(m_nMonth))
                                        {
                                            m_DateControl.SetDayKindOfDay(i - 1, 2);

                                            // A text that is "empty" or zero-length leaves the
                                            // existing slot texts unchanged; only the day kind is
                                            // set.
                                            if (!arrText[j].Equals("empty") && arrText[j].Length > 0)
                                            {
                                                if (szVersion.Equals("01"))
                                                {
                                                    m_DateControl.SetTextBelowDay(i - 1, 0, arrText[j]);
                                                }
                                                else if (szVersion.Equals("02"))
                                                {
                                                    // Version 02 text is split on '{': 6 parts fill
                                                    // slots 0 to 4, 11 parts fill slots 0 to 9, and any
                                                    // other count sets no text.
                                                    string[] arrSituation = arrText[j].Split(new char[] { '{' });

                                                    // For example "A{B{{{{{{{{{" splits into 11 parts,
                                                    // so slot 0 gets "A", slot 1 gets "B" and slots 2 to
                                                    // 9 get empty strings.
                                                    if (arrSituation != null && arrSituation.Length.Equals(6))
                                                    {
                                                        for (int k = 0; k < 5; k++)
                                                            m_DateControl.SetTextBelowDay(i - 1, k, arrSituation[k]);
                                                    }
                                                    else if (arrSituation != null && arrSituation.Length.Equals(11))
                                                    {
                                                        for (int k = 0; k < 10; k++)
                                                            m_DateControl.SetTextBelowDay(i - 1, k, arrSituation[k]);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Renders both controls and saves the project for this page before
                                // the next iteration loads a different page into m_DateControl.
                                SetDateControl(false);
                                SetDateControl02(false);
                                SaveSettings2XML(m_strProjectName, false);
                            }
                        }

                        // Restores the original month and the normal cursor after all pages have
                        // been written.
                        ComboMonth.SelectedIndex = nMonthBackup;
                        Cursor = null;
                        MessageBox.Show(Application.Current.MainWindow, "Daten importiert.", string.Empty,
                            MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
                else
                {
                    MessageBox.Show(Application.Current.MainWindow, "Keine Daten zum Importieren gefunden",
                        string.Empty, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                // Reached only when no exception was thrown.
                xmlReader.Close();
            }
            catch (Exception ex)
            {
                // The record count in the message shows how far reading or applying got before the
                // failure.
                AddError("ButtonSpecialDaysImport_Click", ex.Message + "\n" + day.ToString());
            }
        }
        #endregion
        #region WeekNumbers_Events
        private void CheckShowWeekNumbers_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            try
            {
                // Week numbers are stored on m_DateControl; the month thumbnails further down copy
                // this value.
                m_DateControl.m_bShowWeekNumbers = (bool)CheckShowWeekNumbers.IsChecked;

                // Both day grids are redrawn before the panel is refreshed.
                SetDateControl(false);
                SetDateControl02(false);

                // In split view UpdateControls runs once with focus on the first grid and once
                // with focus on the second, so the panel is refreshed for both and the second grid
                // keeps the focus afterwards.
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

                // Stops at the first empty entry, so thumbnails after a null slot in
                // ArrayMonthThumbs are not updated.
                foreach (MyMonthThumbControl monthThumb in ArrayMonthThumbs)
                {
                    if (monthThumb == null)
                        break;

                    monthThumb.m_bShowWeekNumbers = m_DateControl.m_bShowWeekNumbers;

                    // Rebuilds the thumbnail for its own year and month so the new week-number
                    // setting is drawn.
                    monthThumb.SetDates(monthThumb.m_nYear, monthThumb.m_nMonth);
                }

                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("FontPickerWeekNumbers_MyEvent", ex.Message);
            }
        }

        private void ButtonSelectFont_WeekNumbers_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Marks week numbers as the target of the font selector, which starts at the
                // current week-number font family.
                m_nFontButtonPressed = 3;
                ShowFontSelector(m_DateControl.m_strFontFamilyWeekNumbers);
            }
            catch (Exception ex)
            {
                AddError("ButtonSelectFont_WeekNumbers_Click", ex.Message);
            }
        }

        private void ColorPickerWeekNumbers_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            try
            {
                // Marks week numbers as the target of the colour picker, which starts at the
                // current week-number colour.
                m_nColorButtonPressed = 8;
                SetSelectedColor(m_DateControl.m_colorWeekNumbers);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ColorPickerWeekNumbers_Click", ex.Message);
            }
        }

        private void ButtonBoldWeekNumbers_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
                return;

            try
            {
                // Toggles bold, so each click flips the current state.
                m_DateControl.m_bBoldWeekNumbers = !m_DateControl.m_bBoldWeekNumbers;

                // Same redraw and two-pass refresh in split view as for the week-number checkbox.
                SetDateControl(false);
                SetDateControl02(false);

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
            }
            catch (Exception ex)
            {
                AddError("ButtonBoldWeekNumbers_Click", ex.Message);
            }
        }

        private void RadioWeekNumbersPosition_Left_Checked(object sender, RoutedEventArgs e)
        {
            SetWeekNumbersPosition();
        }

        private void RadioWeekNumbersPosition_Right_Checked(object sender, RoutedEventArgs e)
        {
            SetWeekNumbersPosition();
        }

        /// <summary>
        /// Shared by both radio buttons; any state other than Left checked gives "right".
        /// </summary>
        void SetWeekNumbersPosition()
        {
            if (!m_bInitReady)
                return;

            try
            {
                string szWeekNumbersPosition = RadioWeekNumbersPosition_Left.IsChecked.Value
                    ? "left"
                    : "right";
                m_DateControl.m_strWeekNumbersPosition = szWeekNumbersPosition;

                // Redraws both grids, then refreshes the panel, once per grid in split view.
                SetDateControl(false);
                SetDateControl02(false);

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
            }
            catch (Exception ex)
            {
                AddError("SetWeekNumbersPosition", ex.Message);
            }
        }

        private void NumericSizeWeekNumbers_ValueChanged(object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            // A cleared input is rejected and the previous value is put back.
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                NumericSizeWeekNumbers.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                // The relative value is kept as entered, while the absolute size scales with the
                // page height: 2000 units of height give a factor of 1, so a value of 20 on a page
                // 1000 high gives 10.
                m_DateControl.m_dFontSizeWeekNumbersRel = Convert.ToDouble(e.NewValue);
                m_DateControl.m_dFontSizeWeekNumbers =
                    (CanvasPage.Height / 2000) * Convert.ToDouble(e.NewValue);

                // Same redraw and refresh as the other week-number settings.
                SetDateControl(false);
                SetDateControl02(false);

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
            }
            catch (Exception ex)
            {
                AddError("NumericSizeWeekNumbers_ValueChanged", ex.Message);
            }
        }
        #endregion
        #region Days_Events
        private void CheckShowDays_Click(object sender, RoutedEventArgs e)
        {
            // Unchecking asks for confirmation first; declining means ShowDateControl is not
            // called.
            if (!CheckShowDays.IsChecked.Value)
            {
                if (MessageBox.Show(Application.Current.MainWindow, "Datenfeld aus der Ansicht entfernen?", string.Empty,
                        MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    ShowDateControl();
            }
            else
                ShowDateControl();
        }

        void ShowDateControl()
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            try
            {
                // The checkbox state decides whether the grid is shown.
                m_DateControl.m_bShow = CheckShowDays.IsChecked.Value;
                if (m_DateControl.m_bShow)
                    BringObject2Front(m_DateControl.m_nZIndex);
                else
                {
                    // Hiding the grid also ends split view, clears focus on both grids and resets
                    // the first grid to its unsplit layout before the second grid is redrawn.
                    m_DateControl.m_bSplit = false;
                    CheckmatrixSplitt.IsChecked = false;
                    m_DateControl.m_bHasFocus = m_DateControl02.m_bHasFocus = false;
                    SetDateControl01AfterNoSplit();
                    SetDateControl02(false);
                }
                // Redrawing, undo state and control activation follow for both showing and hiding.
                SetDateControl(false);
                SaveUndoSettings(false);
                UpdateActivation(true);
            }
            catch (Exception ex)
            {
                AddError("CheckShowDays_Click", ex.Message);
            }
        }

        private void UpDownDaysPosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            // A cleared input is rejected and the previous value is restored.
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownDaysPosX.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                // Returns quietly while the page canvas or the input does not exist yet.
                if (CanvasPage == null || UpDownDaysPosX == null)
                    return;

                // The position only moves the first grid.
                m_DateControl.SetPosX(Convert.ToDouble(UpDownDaysPosX.Value));

                UpdateControls();
                SaveUndoSettings(false);

                // Editing this value is an edit of the first grid, so in split view focus moves
                // from the second grid to the first and the control activation is refreshed.
                if ((m_DateControl.m_bSplit) && (m_DateControl02.m_bHasFocus))
                {
                    m_DateControl02.m_bHasFocus = false;
                    m_DateControl.m_bHasFocus = true;
                    if (m_bUpdateControls)
                        UpdateActivation(true);
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownDaysPosX_ValueChanged", ex.Message);
            }
        }

        private void CheckDaysCenterX_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            // The centring setting is taken up by UpdateControls; this handler writes no value
            // into the grids itself.
            UpdateControls();
            SaveUndoSettings(false);

            if ((m_DateControl.m_bSplit) && (m_DateControl02.m_bHasFocus))
            {
                m_DateControl02.m_bHasFocus = false;
                m_DateControl.m_bHasFocus = true;
                if (m_bUpdateControls)
                    UpdateActivation(true);
            }
        }

        private void CheckDays02CenterX_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            UpdateControls();
            SaveUndoSettings(false);

            // The counterpart for the second grid: in split view focus moves from the first grid
            // to the second.
            if ((m_DateControl.m_bSplit) && (m_DateControl.m_bHasFocus))
            {
                m_DateControl.m_bHasFocus = false;
                m_DateControl02.m_bHasFocus = true;
                if (m_bUpdateControls)
                    UpdateActivation(true);
            }
        }

        private void UpDownDaysPosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownDaysPosY.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                if (CanvasPage == null || UpDownDaysPosY == null)
                    return;

                // Vertical position also applies to the first grid only, with the same focus
                // handling as the horizontal position.
                m_DateControl.SetPosY(Convert.ToDouble(UpDownDaysPosY.Value));

                UpdateControls();
                SaveUndoSettings(false);

                if ((m_DateControl.m_bSplit) && (m_DateControl02.m_bHasFocus))
                {
                    m_DateControl02.m_bHasFocus = false;
                    m_DateControl.m_bHasFocus = true;
                    if (m_bUpdateControls)
                        UpdateActivation(true);
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownDaysPosX_ValueChanged", ex.Message);
            }
        }

        private void UpDownDaysRotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownDaysRotationZ.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                if (CanvasPage == null || UpDownDaysRotationZ == null)
                    return;

                // Rotation applies to the first grid only, and the panel is refreshed only when
                // horizontal centring is on.
                m_DateControl.SetProjectionZ(Convert.ToDouble(UpDownDaysRotationZ.Value));
                if (m_DateControl.m_bCenterX)
                    UpdateControls();
                SaveUndoSettings(false);

                if ((m_DateControl.m_bSplit) && (m_DateControl02.m_bHasFocus))
                {
                    m_DateControl02.m_bHasFocus = false;
                    m_DateControl.m_bHasFocus = true;
                    if (m_bUpdateControls)
                        UpdateActivation(true);
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownDaysRotationZ_ValueChanged", ex.Message);
            }
        }

        private void UpDownDaysSkewX_ValueChanged(object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownDaysSkewX.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                if (CanvasPage == null || UpDownDaysSkewX == null)
                    return;

                // Skew is applied to both grids with the same value; the panel is refreshed only
                // when horizontal centring is on.
                m_DateControl.SetSkewX(Convert.ToDouble(UpDownDaysSkewX.Value));
                m_DateControl02.SetSkewX(Convert.ToDouble(UpDownDaysSkewX.Value));
                if (m_DateControl.m_bCenterX)
                    UpdateControls();
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("UpDownDaysSkewX_ValueChanged", ex.Message);
            }
        }

        private void UpDownDaysSkewY_ValueChanged(object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownDaysSkewY.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                if (CanvasPage == null || UpDownDaysSkewY == null)
                    return;

                // Same as the horizontal skew: both grids get the value.
                m_DateControl.SetSkewY(Convert.ToDouble(UpDownDaysSkewY.Value));
                m_DateControl02.SetSkewY(Convert.ToDouble(UpDownDaysSkewY.Value));
                if (m_DateControl.m_bCenterX)
                    UpdateControls();
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("UpDownDaysSkewY_ValueChanged", ex.Message);
            }
        }

        private void UpDownDaysColumns_ValueChanged(object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownDaysColumns.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                if (CanvasPage == null || UpDownDaysColumns == null)
                    return;

                // Column width scales with the page width: width 800 and value 50 give 800 × 50 /
                // 400 = 100, and both grids get the same width.
                m_DateControl.SetColumnWidth(Convert.ToDouble(CanvasPage.Width * UpDownDaysColumns.Value) / 400);
                m_DateControl02.SetColumnWidth(Convert.ToDouble(CanvasPage.Width * UpDownDaysColumns.Value) / 400);

                SetDateControl(false);
                SetDateControl02(false);

                // In split view the panel is refreshed once per grid, leaving the second grid
                // focused.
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

                // Saved for undo only after both grids and the panel have been updated.
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("UpDownDaysColumns_ValueChanged", ex.Message);
            }
        }

        private void UpDownDaysColumn1Width_ValueChanged(object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bUpdateControls)
                return;

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownDaysColumn1Width.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                if (CanvasPage == null || UpDownDaysColumn1Width == null)
                    return;

                // The extra width is stored on both grids, then the base column width from
                // UpDownDaysColumns is applied again so the new extra is used.
                m_DateControl.m_dColumn2WidthZusatz = Convert.ToDouble(UpDownDaysColumn1Width.Value);
                m_DateControl.SetColumnWidth(Convert.ToDouble(CanvasPage.Width * UpDownDaysColumns.Value) / 400);

                m_DateControl02.m_dColumn2WidthZusatz = Convert.ToDouble(UpDownDaysColumn1Width.Value);
                m_DateControl02.SetColumnWidth(Convert.ToDouble(CanvasPage.Width * UpDownDaysColumns.Value) / 400);

                SetDateControl(false);
                SetDateControl02(false);

                // Same two-pass refresh as for the column count.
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

                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("UpDownDaysColumns_ValueChanged", ex.Message);
            }
        }
        #endregion
        #endregion
    }
}
