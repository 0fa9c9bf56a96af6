/*
 * Keeps the designer's template picker and address tab in step with the user's product, size and
 * delivery choices. Each product branch records the product type, hides every template panel, then
 * calls GetPageSizeTemplate and GetTemplates and shows its own panel. Most handlers do nothing
 * until m_bInitReady and m_bHandleSizeSelection are both true, so events raised during setup are
 * ignored. The address part copies the invoice and delivery fields to and from the application
 * settings. UpdateTabAnschrift then rebuilds the delivery, postcode and shipping options from the
 * radio buttons and selected countries, and refreshes the price overview.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Designer
{
    /// <summary>
    /// MainWindow.xaml ist die Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Switches the collage picker to a free size: sets m_bCollageCustomerSize, hides the
        /// preset size and template panels, shows the width and height inputs, then reloads collage
        /// templates.
        /// </summary>
        private void RadioCollage_CustomerSize_Checked(object sender, RoutedEventArgs e)
        {
            // The same guard appears in most handlers in this file: while either flag is false, UI
            // events only change the control itself and start no template reload.
            if (m_bHandleSizeSelection == false || m_bInitReady == false) return;

            m_bCollageCustomerSize = true;
            PanelCollage_SyriRelSize.Visibility = Visibility.Collapsed;
            PanelTemplatesFormatsCollage.Visibility = Visibility.Collapsed;
            PanelCollage_CustomerSizeWidth.Visibility = Visibility.Visible;
            PanelCollage_CustomerSizeHeight.Visibility = Visibility.Visible;

            ShowTemplatesCollage();
        }

        /// <summary>
        /// Theme, size and style changes all lead to the same full greeting card reload, because
        /// ShowTemplatesGreetingCard reads the current combo values itself.
        /// </summary>
        private void ComboProductThemaGreetingCard_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bHandleSizeSelection == false || m_bInitReady == false) return;
            if (ComboProductThemaGreetingCard == null) return;
            ShowTemplatesGreetingCard();
        }

        private void ComboProductSizesGreetingCard_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bHandleSizeSelection == false || m_bInitReady == false) return;
            if (ComboProductSizesGreetingCard == null) return;
            ShowTemplatesGreetingCard();
        }

        private void ComboProductFormatGreetingCard_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Unlike the other greeting card handlers, this one also waits for m_bUpdateControls,
            // so format changes made while that flag is false do not reload templates.
            if (m_bHandleSizeSelection == false || m_bInitReady == false || m_bUpdateControls == false) return;
            if (ComboProductFormatGreetingCard == null) return;
            ShowTemplatesGreetingCard();
        }

        private void ComboProductGreetingCard_Style_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bHandleSizeSelection == false || m_bInitReady == false) return;
            if (ComboProductGreetingCard_Style == null) return;
            ShowTemplatesGreetingCard();
        }

        /// <summary>
        /// Collapses every product's template panel and the download expander, so each
        /// ShowTemplates method can make exactly its own panel visible afterwards.
        /// </summary>
        void HideAllPanelTemplates()
        {
            PanelTemplatesPhotoCalendars.Visibility = Visibility.Collapsed;
            PanelTemplatesBoxCalendars.Visibility = Visibility.Collapsed;
            PanelTemplatesCountdownCalendar.Visibility = Visibility.Collapsed;
            PanelTemplatesCollage.Visibility = Visibility.Collapsed;
            PanelTemplatesGreetingCard.Visibility = Visibility.Collapsed;
            PanelTemplatesPVC.Visibility = Visibility.Collapsed;

            ExpanderDownloadTemplates.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Photo calendar branch: the product type is taken from ComboProductType, and
        /// m_bIsBoxCalendar is cleared so the template lookup does not use the box calendar path.
        /// </summary>
        void ShowTemplatesCalendar()
        {
            if (m_bHandleSizeSelection == false || m_bInitReady == false) return;

            m_bIsBoxCalendar = false;
            // A custom format forces the first product type entry, so m_nProductType becomes 0 in
            // that case. If the index change raises ComboProductType_SelectionChanged, that
            // handler calls this method again.
            if (RadioFormateCustomer.IsChecked.Value == true)
            {
                ComboProductType.SelectedIndex = 0;
            }
            // Every ShowTemplates method sets m_nProductType_Old to 99 before the lookups, giving
            // it the same value on each reload whatever type was active before.
            m_nProductType_Old = 99;
            m_nProductType = Convert.ToByte(ComboProductType.SelectedIndex);
            // Panels are hidden and DoEvents runs before the template lookups, so the old panel is
            // already gone while the new templates load.
            HideAllPanelTemplates();
            DoEvents(true);

            GetPageSizeTemplate();
            GetTemplates();
            PanelTemplatesPhotoCalendars.Visibility = Visibility.Visible;
            ExpanderDownloadTemplates.Visibility = Visibility.Visible;
            TextSelectTemplate.Text = "Bitte wählen Sie eine Vorlage (Fotokalender)";
        }

        /// <summary>
        /// Box calendar branch: m_nProductType is fixed at 0, and m_bIsBoxCalendar = true is what
        /// tells it apart from a plain photo calendar of type 0.
        /// </summary>
        void ShowTemplatesBoxCalendar()
        {
            if (m_bHandleSizeSelection == false || m_bInitReady == false) return;

            // Returns while the box calendar format combo or ButtonChangeSize is still null, so an
            // early selection event cannot reach the lookups.
            if (ComboProductFormat_BoxCalendar == null || ButtonChangeSize == null) return;

            m_nProductType_Old = 99;
            m_nProductType = 0;
            m_bIsBoxCalendar = true;

            HideAllPanelTemplates();
            DoEvents(true);

            GetPageSizeTemplate();
            GetTemplates();
            PanelTemplatesBoxCalendars.Visibility = Visibility.Visible;
            ExpanderDownloadTemplates.Visibility = Visibility.Visible;
            TextSelectTemplate.Text = "Bitte wählen Sie eine Vorlage (Rahmenbox-Kalender)";
        }

        /// <summary>
        /// Collage branch with product type 10. It is used both for preset sizes and, through
        /// RadioCollage_CustomerSize_Checked, for a free size.
        /// </summary>
        void ShowTemplatesCollage()
        {
            if (m_bHandleSizeSelection == false || m_bInitReady == false) return;

            m_nProductType_Old = 99;
            m_nProductType = 10;
            m_bIsBoxCalendar = false;

            HideAllPanelTemplates();
            DoEvents(true);

            GetPageSizeTemplate();
            GetTemplates();
            PanelTemplatesCollage.Visibility = Visibility.Visible;
            ExpanderDownloadTemplates.Visibility = Visibility.Visible;
            TextSelectTemplate.Text = "Bitte wählen Sie eine Vorlage (Fotocollage)";
        }

        void ShowTemplatesGreetingCard()           // Produkt id = 12
        {
            if (m_bHandleSizeSelection == false || m_bInitReady == false) return;

            m_nProductType_Old = 99;
            m_nProductType = 12;
            m_bIsBoxCalendar = false;
            // The card style index is stored as a byte in m_nCardType before the lookups. An index
            // of -1, meaning no selection, would make Convert.ToByte throw an OverflowException.
            m_nCardType = Convert.ToByte(ComboProductGreetingCard_Style.SelectedIndex);

            HideAllPanelTemplates();
            DoEvents(true);

            GetPageSizeTemplate();
            GetTemplates();
            PanelTemplatesGreetingCard.Visibility = Visibility.Visible;
            ExpanderDownloadTemplates.Visibility = Visibility.Visible;
            TextSelectTemplate.Text = "Bitte wählen Sie eine Vorlage (Grußkarte)";
        }

        /// <summary>
        /// Type 11 branch: unlike the other branches it does not call DoEvents or
        /// GetPageSizeTemplate and leaves the download expander hidden. Only GetTemplates runs
        /// before its panel is shown.
        /// </summary>
        void ShowTemplatesPVC()
        {
            if (m_bHandleSizeSelection == false || m_bInitReady == false) return;

            m_nProductType_Old = 99;
            m_nProductType = 11;
            m_bIsBoxCalendar = false;

            HideAllPanelTemplates();
            GetTemplates();
            PanelTemplatesPVC.Visibility = Visibility.Visible;
            TextSelectTemplate.Text = "Bitte wählen Sie einen Kartentyp";
        }

        /// <summary>
        /// Inch sizes: shows the inch size combo instead of the DIN one and the lab template grid
        /// instead of the custom format container, then reloads.
        /// </summary>
        private void RadioFormateInch_Checked(object sender, RoutedEventArgs e)
        {
            ComboProductSizes.Visibility = Visibility.Visible;
            ComboProductSizesDIN.Visibility = Visibility.Collapsed;
            Grid_Templates_Labor_Din.Visibility = Visibility.Visible;
            Container_Templates_Customer.Visibility = Visibility.Collapsed;
            ShowTemplatesCalendar();
        }

        private void RadioFormateDIN_Checked(object sender, RoutedEventArgs e)
        {
            // The notice is modal, so the panels switch and the templates reload only after the
            // user confirms it.
            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bei der Verwendung von DIN-Formaten ist die direkte Bestellung beim Fotolabor nicht möglich!", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            ComboProductSizes.Visibility = Visibility.Collapsed;
            ComboProductSizesDIN.Visibility = Visibility.Visible;
            Grid_Templates_Labor_Din.Visibility = Visibility.Visible;
            Container_Templates_Customer.Visibility = Visibility.Collapsed;
            ShowTemplatesCalendar();
        }

        /// <summary>
        /// Custom format: swaps the lab/DIN grid for the custom size container.
        /// ShowTemplatesCalendar then resets ComboProductType to index 0 because this radio is
        /// checked.
        /// </summary>
        private void RadioFormateCustomer_Checked(object sender, RoutedEventArgs e)
        {
            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bei der Verwendung beliebiger Formate ist die direkte Bestellung beim Fotolabor nicht möglich!", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            Grid_Templates_Labor_Din.Visibility = Visibility.Collapsed;
            Container_Templates_Customer.Visibility = Visibility.Visible;
            ShowTemplatesCalendar();
        }

        /// <summary>
        /// Updates the pixel width preview, and reloads calendar templates only when the
        /// width/height pair falls into a different ratio class than m_strPageRatio_Old.
        /// </summary>
        private void UpDown_CustomerFormat_Width_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (m_bInitReady == false) return;

            // A cleared input produces a null NewValue. The user gets an error box and no
            // conversion runs.
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            double dDpi = 300;
            // Treats the value as millimetres at 300 dpi: /10 gives cm, /2.54 gives inches, *300
            // gives pixels. Example: 210 -> 21 cm -> 8.268 in -> 2480.3, rounded to 2480 Pixel.
            double dBreite = System.Convert.ToDouble(e.NewValue) / 10 / 2.54 * dDpi;
            dBreite = Math.Round(dBreite);
            CustomerFormatPixel_Width.Text = dBreite + " Pixel";

            double dBox_Width = System.Convert.ToDouble(UpDown_CustomerFormat_Width.Value);
            double dBox_Height = System.Convert.ToDouble(UpDown_CustomerFormat_Height.Value);

            string strSeitenVerhaeltnis = String.Empty;
            // Ratio classes are checked in order: height/width > 1.9 -> 1_2, > 1.1 -> 2_3, then
            // width/height > 1.9 -> 2_1, > 1.1 -> 3_2, otherwise 1_1. Example: 200 x 300 gives 1.5
            // -> 2_3, and 300 x 200 -> 3_2. With a zero width, a positive height gives Infinity ->
            // 1_2, and 0/0 gives NaN, which fails every test -> 1_1.
            if (dBox_Height / dBox_Width > 1.9) strSeitenVerhaeltnis = "1_2";
            else if (dBox_Height / dBox_Width > 1.1) strSeitenVerhaeltnis = "2_3";
            else if (dBox_Width / dBox_Height > 1.9) strSeitenVerhaeltnis = "2_1";
            else if (dBox_Width / dBox_Height > 1.1) strSeitenVerhaeltnis = "3_2";
            else strSeitenVerhaeltnis = "1_1";
            // Reloading only on a class change keeps each small step of the spinner from running
            // the full template lookup.
            if (strSeitenVerhaeltnis.Equals(m_strPageRatio_Old) == false)
            {
                ShowTemplatesCalendar();
            }
        }

        /// <summary>
        /// Height counterpart of the width handler, with the same mm-to-pixel conversion and ratio
        /// classes. Example: 297 -&gt; 3507.9, rounded to 3508 Pixel.
        /// </summary>
        private void UpDown_CustomerFormat_Height_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (m_bInitReady == false) return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            double dDpi = 300;
            double dHoehe = System.Convert.ToDouble(e.NewValue) / 10 / 2.54 * dDpi;
            dHoehe = Math.Round(dHoehe);
            CustomerFormatPixel_Height.Text = dHoehe + " Pixel";

            double dBox_Width = System.Convert.ToDouble(UpDown_CustomerFormat_Width.Value);
            double dBox_Height = System.Convert.ToDouble(UpDown_CustomerFormat_Height.Value);

            string strSeitenVerhaeltnis = String.Empty;
            if (dBox_Height / dBox_Width > 1.9) strSeitenVerhaeltnis = "1_2";
            else if (dBox_Height / dBox_Width > 1.1) strSeitenVerhaeltnis = "2_3";
            else if (dBox_Width / dBox_Height > 1.9) strSeitenVerhaeltnis = "2_1";
            else if (dBox_Width / dBox_Height > 1.1) strSeitenVerhaeltnis = "3_2";
            else strSeitenVerhaeltnis = "1_1";
            if (strSeitenVerhaeltnis.Equals(m_strPageRatio_Old) == false)
            {
                ShowTemplatesCalendar();
            }
        }

        /// <summary>
        /// Applies the custom format as product type 0 and asks for a project name in
        /// EnterTextWindow. The current project name is filled in only when a project is loaded.
        /// </summary>
        private void ButtonApplyTemplate_CustomerFormat_Click(object sender, RoutedEventArgs e)
        {
            m_nProductType = 0;
            EnterTextWindow dlg = new EnterTextWindow();
            dlg.m_strProjectOpen = m_bProjectLoaded ? m_strProjectName : "";
            // The Closed handler is attached before the modal ShowDialog, so dlg_Closed_Calendar
            // runs when the dialog closes and continues the calendar setup.
            dlg.Closed += new EventHandler(dlg_Closed_Calendar);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Size combo handlers check only for null controls. The init and size-selection flags are
        /// checked inside ShowTemplatesCalendar.
        /// </summary>
        private void ComboProductSizes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboProductSizes == null || ButtonChangeSize == null) return;
            ShowTemplatesCalendar();
        }

        private void ComboProductSizesDIN_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboProductSizesDIN == null || ButtonChangeSize == null) return;
            ShowTemplatesCalendar();
        }

        private void ComboProductFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bHandleSizeSelection == false || m_bInitReady == false) return;
            if (ComboProductFormat == null || ButtonChangeSize == null) return;
            ShowTemplatesCalendar();
        }

        /// <summary>
        /// No guard here: ShowTemplatesBoxCalendar checks the flags and null controls itself.
        /// </summary>
        private void ComboProductFormat_BoxCalendar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowTemplatesBoxCalendar();
        }

        /// <summary>
        /// The chosen type is stored before the reload. The custom format radio is visible only for
        /// type 0, the only type that allows a free size.
        /// </summary>
        private void ComboProductType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bHandleSizeSelection == false || m_bInitReady == false) return;
            if (ComboProductType == null || ButtonChangeSize == null) return;
            m_nProductType = Convert.ToByte(ComboProductType.SelectedIndex);
            RadioFormateCustomer.Visibility = m_nProductType.Equals((byte)0) == true ? Visibility.Visible : Visibility.Collapsed;
            ShowTemplatesCalendar();
        }

        /// <summary>
        /// Countdown calendar size and format changes reload page size and templates directly,
        /// without changing m_nProductType or the visible panels.
        /// </summary>
        private void ComboProductSizesCountdownCalendar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bHandleSizeSelection == false || m_bInitReady == false) return;
            if (ComboProductSizesCountdownCalendar == null || ButtonChangeSize == null) return;
            GetPageSizeTemplate();
            GetTemplates();
        }

        private void ComboProductFormatCountdownCalendar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bHandleSizeSelection == false || m_bInitReady == false) return;
            if (ComboProductFormatCountdownCalendar == null || ButtonChangeSize == null) return;
            GetPageSizeTemplate();
            GetTemplates();
        }

        /// <summary>
        /// When isolated storage is not available, the layout tab is disabled while the imprint tab
        /// is being shown.
        /// </summary>
        private void TabImpressum_GotFocus(object sender, RoutedEventArgs e)
        {
            if (IsolatedStorageFile.IsEnabled == false) TabLayout.IsEnabled = false;

            TabImpressum.UpdateLayout();
        }

        #region TabAdressen
        /// <summary>
        /// Copies the invoice address, delivery mode and delivery address into the application
        /// settings and saves them once at the end.
        /// </summary>
        private void ButtonAdressDataSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedItem.ToString() throws when no salutation or country is chosen. The
                // catch then shows the message, and Save is skipped, so values already assigned
                // stay unsaved in memory.
                Designer.Properties.Settings.Default.Anrede = ComboAdresseAnrede.SelectedItem.ToString();
                Designer.Properties.Settings.Default.Vorname = BoxVorname.Text;
                Designer.Properties.Settings.Default.Nachname = BoxNachname.Text;
                Designer.Properties.Settings.Default.Zusatz = BoxZusatz.Text;
                Designer.Properties.Settings.Default.Strasse = BoxStrasse.Text;
                Designer.Properties.Settings.Default.Hausnummer = BoxHausnummer.Text;
                Designer.Properties.Settings.Default.Land = BoxLand.SelectedItem.ToString();
                Designer.Properties.Settings.Default.PLZ = BoxPLZ.Text;
                Designer.Properties.Settings.Default.Ort = BoxOrt.Text;
                Designer.Properties.Settings.Default.Mail = BoxMail.Text;

                // The delivery mode is stored as the name of the checked radio. If none is
                // checked, an empty string is saved.
                string strLieferung = "";
                if (RadioLief01.IsChecked.Value == true) strLieferung = "Lief01";
                else if (RadioLief02.IsChecked.Value == true) strLieferung = "Lief02";
                else if (RadioLief03.IsChecked.Value == true) strLieferung = "Lief03";
                Designer.Properties.Settings.Default.Lieferung = strLieferung;

                Designer.Properties.Settings.Default.AnredeLief = ComboAdresseAnredeLief.SelectedItem.ToString();
                Designer.Properties.Settings.Default.VornameLief = BoxVornameLief.Text;
                Designer.Properties.Settings.Default.NachnameLief = BoxNachnameLief.Text;
                Designer.Properties.Settings.Default.ZusatzLief = BoxZusatzLief.Text;
                Designer.Properties.Settings.Default.StrasseLief = BoxStrasseLief.Text;
                Designer.Properties.Settings.Default.HausnummerLief = BoxHausnummerLief.Text;
                Designer.Properties.Settings.Default.LandLief = BoxLandLief.SelectedItem.ToString();
                Designer.Properties.Settings.Default.PLZLief = BoxPLZLief.Text;
                Designer.Properties.Settings.Default.OrtLief = BoxOrtLief.Text;

                Designer.Properties.Settings.Default.Save();

                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Angabe gespeichert", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme in ButtonAdressDataSave_Click.\nFehlerbeschreibung: " + ex.Message);
            }
        }

        /// <summary>
        /// Reverse of the save handler: restores the delivery radio, text fields and combo
        /// selections from the settings.
        /// </summary>
        private void ButtonAdressDataOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty or unknown stored mode matches none of the branches, so the radio
                // selection stays as it is.
                string strLieferung = Designer.Properties.Settings.Default.Lieferung;
                if (strLieferung.Equals("Lief01")) RadioLief01.IsChecked = true;
                else if (strLieferung.Equals("Lief02")) RadioLief02.IsChecked = true;
                else if (strLieferung.Equals("Lief03")) RadioLief03.IsChecked = true;

                // Combo values are matched by string comparison against the items. If no item
                // matches, the current selection stays, so an unknown stored value is ignored.
                foreach (string strAnrede in ComboAdresseAnrede.Items)
                {
                    if (strAnrede.Equals(Designer.Properties.Settings.Default.Anrede))
                    {
                        ComboAdresseAnrede.SelectedItem = strAnrede;
                        break;
                    }
                }
                BoxVorname.Text = Designer.Properties.Settings.Default.Vorname;
                BoxNachname.Text = Designer.Properties.Settings.Default.Nachname;
                BoxZusatz.Text = Designer.Properties.Settings.Default.Zusatz;
                BoxStrasse.Text = Designer.Properties.Settings.Default.Strasse;
                BoxHausnummer.Text = Designer.Properties.Settings.Default.Hausnummer;
                BoxPLZ.Text = Designer.Properties.Settings.Default.PLZ;
                BoxOrt.Text = Designer.Properties.Settings.Default.Ort;
                BoxMail.Text = Designer.Properties.Settings.Default.Mail;
                foreach (string strLand in BoxLand.Items)
                {
                    if (strLand.Equals(Designer.Properties.Settings.Default.Land))
                    {
                        BoxLand.SelectedItem = strLand;
                        break;
                    }
                }

                foreach (string strAnrede in ComboAdresseAnredeLief.Items)
                {
                    if (strAnrede.Equals(Designer.Properties.Settings.Default.AnredeLief))
                    {
                        ComboAdresseAnredeLief.SelectedItem = strAnrede;
                        break;
                    }
                }
                foreach (string strLandLief in BoxLandLief.Items)
                {
                    if (strLandLief.Equals(Designer.Properties.Settings.Default.LandLief))
                    {
                        BoxLandLief.SelectedItem = strLandLief;
                        break;
                    }
                }
                BoxVornameLief.Text = Designer.Properties.Settings.Default.VornameLief;
                BoxNachnameLief.Text = Designer.Properties.Settings.Default.NachnameLief;
                BoxZusatzLief.Text = Designer.Properties.Settings.Default.ZusatzLief;
                BoxStrasseLief.Text = Designer.Properties.Settings.Default.StrasseLief;
                BoxHausnummerLief.Text = Designer.Properties.Settings.Default.HausnummerLief;
                BoxPLZLief.Text = Designer.Properties.Settings.Default.PLZLief;
                BoxOrtLief.Text = Designer.Properties.Settings.Default.OrtLief;

                // Chooses the upload server from the length of the restored last name: 5
                // characters or fewer selects RadioUploadServer01, longer names select
                // RadioUploadServer02.
                if (BoxNachname.Text.Length <= 5) RadioUploadServer01.IsChecked = true; else RadioUploadServer02.IsChecked = true;
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme in ButtonAdressDataOpen_Click.\nFehlerbeschreibung: " + ex.Message);
            }
        }
        #endregion

        #region MyRegion

        /// <summary>
        /// All three delivery radios rebuild the address tab the same way. UpdateTabAnschrift reads
        /// which one is checked.
        /// </summary>
        private void RadioLief01_Click(object sender, RoutedEventArgs e)
        {
            if (m_bInitReady == false) return;
            UpdateTabAnschrift();
        }

        private void RadioLief02_Click(object sender, RoutedEventArgs e)
        {
            if (m_bInitReady == false) return;
            UpdateTabAnschrift();
        }

        private void RadioLief03_Click(object sender, RoutedEventArgs e)
        {
            if (m_bInitReady == false) return;
            UpdateTabAnschrift();
        }
        #endregion

        /// <summary>
        /// Rebuilding the tab first enforces that more orders and express shipping exclude each
        /// other, and then the prices are recalculated.
        /// </summary>
        private void CheckBox_MoreOrders_Click(object sender, RoutedEventArgs e)
        {
            if (m_bInitReady == false) return;
            UpdateTabAnschrift();
            UpdatePriceOverview();
        }

        /// <summary>
        /// After the tab is rebuilt, focus moves to the phone field.
        /// </summary>
        private void CheckExpressversand_Click(object sender, RoutedEventArgs e)
        {
            if (m_bInitReady == false) return;
            UpdateTabAnschrift();
            UpdatePriceOverview();
            TextBox_Telefon.Focus();
        }

        /// <summary>
        /// A new invoice country can change shipping options, the postcode rule and the Switzerland
        /// delivery rule, so prices and the address tab are refreshed. Focus passes through BoxPLZ
        /// and ends on BoxOrt.
        /// </summary>
        private void BoxLand_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bInitReady == false) return;

            UpdatePriceOverview();
            UpdateTabAnschrift();

            BoxPLZ.Focus();
            BoxOrt.Focus();
        }
        #region UpdateTabAnschrift
        /// <summary>
        /// Rebuilds the address tab from current state: delivery hints, the postcode validation
        /// binding per country, the highlighted delivery option, express and EU shipping
        /// visibility, the Switzerland rule and the more-orders/express exclusion. It ends by
        /// recalculating prices.
        /// </summary>
        void UpdateTabAnschrift()
        {
            // RadioLief01 is enabled again on every run. The Switzerland check near the end
            // disables it once more when that country is still selected.
            RadioLief01.IsEnabled = true;
            Hinweis_Lief_RG_01.Visibility = RadioLief01.IsChecked.Value == true ? Visibility.Visible : Visibility.Collapsed;   // Hinweis Lieferung+RG wird angezeigt, wenn Lief01 checked
            Hinweis_Lief_Seperat_01.Visibility = Hinweis_Lief_Seperat_02.Visibility = RadioLief02.IsChecked.Value == true ? Visibility.Visible : Visibility.Collapsed;   // Hinweis Lieferung separat wird angezeigt, wenn Lief02 checked
            AdresseAbholung.Visibility = RadioLief03.IsChecked.Value == true ? Visibility.Visible : Visibility.Collapsed;       // LabelAbholung wird angezeigt, wenn Lief03 checked

            Binding bindingLand;
            string strTemp;
            bindingLand = new Binding();
            // The typed postcode is saved first, because SetBinding replaces the box text with the
            // value of the newly bound source property.
            strTemp = BoxPLZ.Text;
            bindingLand.Mode = BindingMode.TwoWay;
            bindingLand.ValidatesOnExceptions = true;
            bindingLand.NotifyOnValidationError = true;
            #region Land
            // The binding path picks a country-specific postcode property, for example PLZ_AUT for
            // Schweiz and Österreich. Any other country leaves the previous binding in place.
            // ToString throws if no country is selected.
            switch (BoxLand.SelectedItem.ToString())
            {
                case "Deutschland":
                case "Frankreich":
                    bindingLand.Path = new PropertyPath("PLZ");
                    BoxPLZ.SetBinding(TextBox.TextProperty, bindingLand);
                    break;
                case "Schweiz":
                case "Österreich":
                    bindingLand.Path = new PropertyPath("PLZ_AUT");
                    BoxPLZ.SetBinding(TextBox.TextProperty, bindingLand);
                    break;
                case "Schweden":
                    bindingLand.Path = new PropertyPath("PLZ_SWE");
                    BoxPLZ.SetBinding(TextBox.TextProperty, bindingLand);
                    break;
                case "Holland":
                    bindingLand.Path = new PropertyPath("PLZ_NLD");
                    BoxPLZ.SetBinding(TextBox.TextProperty, bindingLand);
                    break;
            }
            #endregion
            // Writing the saved text back pushes it through the TwoWay binding into the new
            // property. ValidatesOnExceptions then shows a validation error if that property
            // rejects it.
            BoxPLZ.Text = strTemp;

            // Versandkosten
            if (RadioLief01.IsChecked.Value == true)
            {
                // Invoice address also serves as delivery address: the chosen option is shown in
                // orange, and the separate delivery panel is hidden.
                RadioLief01.Foreground = new SolidColorBrush(Colors.Orange);
                RadioLief02.Foreground = new SolidColorBrush(Colors.White);
                RadioLief03.Foreground = new SolidColorBrush(Colors.White);
                PanelLieferanschrift.Visibility = Visibility.Collapsed;
                // Express shipping is offered only for Deutschland. For any other invoice country,
                // express is unchecked and hidden, and the EU shipping text is shown.
                if (BoxLand.SelectedItem.ToString() != "Deutschland")
                {
                    CheckExpressversand.IsChecked = false;
                    CheckExpressversand.Visibility = InfoExpressversand.Visibility = Visibility.Collapsed;
                    TextVersandEU.Visibility = Visibility.Visible;
                }
                else
                {
                    CheckExpressversand.Visibility = Visibility.Visible;
                    InfoExpressversand.Visibility = CheckExpressversand.IsChecked.Value == true ? Visibility.Visible : Visibility.Collapsed;
                    TextVersandEU.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // Separate delivery address: the delivery panel is shown, and express availability
                // depends on the delivery country instead of the invoice country.
                if (RadioLief02.IsChecked.Value == true)
                {
                    RadioLief01.Foreground = new SolidColorBrush(Colors.White);
                    RadioLief02.Foreground = new SolidColorBrush(Colors.Orange);
                    RadioLief03.Foreground = new SolidColorBrush(Colors.White);
                    PanelLieferanschrift.Visibility = Visibility.Visible;
                    if (BoxLandLief.SelectedItem.ToString() != "Deutschland")
                    {
                        CheckExpressversand.IsChecked = false;
                        CheckExpressversand.Visibility = InfoExpressversand.Visibility = Visibility.Collapsed;
                        TextVersandEU.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        CheckExpressversand.Visibility = Visibility.Visible;
                        InfoExpressversand.Visibility = CheckExpressversand.IsChecked.Value == true ? Visibility.Visible : Visibility.Collapsed;
                        TextVersandEU.Visibility = Visibility.Collapsed;
                    }

                    // The delivery postcode gets its own binding, built the same way as the
                    // invoice one. Its switch has no Schweiz case, so for that country the
                    // existing binding stays.
                    Binding bindingLandLief = new Binding();
                    bindingLandLief.Mode = BindingMode.TwoWay;
                    bindingLandLief.ValidatesOnExceptions = true;
                    bindingLandLief.NotifyOnValidationError = true;
                    strTemp = BoxPLZLief.Text;
                    switch (BoxLandLief.SelectedItem.ToString())
                    {
                        case "Deutschland":
                        case "Frankreich":
                            bindingLandLief.Path = new PropertyPath("PLZLief");
                            BoxPLZLief.SetBinding(TextBox.TextProperty, bindingLandLief);
                            break;
                        case "Österreich":
                            bindingLandLief.Path = new PropertyPath("PLZLief_AUT");
                            BoxPLZLief.SetBinding(TextBox.TextProperty, bindingLandLief);
                            break;
                        case "Schweden":
                            bindingLandLief.Path = new PropertyPath("PLZLief_SWE");
                            BoxPLZLief.SetBinding(TextBox.TextProperty, bindingLandLief);
                            break;
                        case "Holland":
                            bindingLandLief.Path = new PropertyPath("PLZLief_NLD");
                            BoxPLZLief.SetBinding(TextBox.TextProperty, bindingLandLief);
                            break;
                    }
                    // Restores the typed delivery postcode after rebinding, which again runs it
                    // through the new property's validation.
                    BoxPLZLief.Text = strTemp;
                }
                else
                {
                    // Pickup: no delivery panel and no shipping choice, so express is cleared and
                    // hidden and the EU text is hidden.
                    if (RadioLief03.IsChecked.Value == true)
                    {
                        RadioLief01.Foreground = new SolidColorBrush(Colors.White);
                        RadioLief02.Foreground = new SolidColorBrush(Colors.White);
                        RadioLief03.Foreground = new SolidColorBrush(Colors.Orange);
                        PanelLieferanschrift.Visibility = Visibility.Collapsed;
                        CheckExpressversand.IsChecked = false;
                        CheckExpressversand.Visibility = InfoExpressversand.Visibility = Visibility.Collapsed;
                        TextVersandEU.Visibility = Visibility.Collapsed;
                    }
                }
            }
            // Invoice country Schweiz requires delivery to another address or pickup.
            if (BoxLand.SelectedItem.ToString().Equals("Schweiz") == true)
            {
                // If neither is chosen, the user is told, delivery is switched to a separate
                // address, and the method runs itself once more. In that second run RadioLief02 is
                // checked, so the inner branch is skipped and the recursion stops there.
                if (RadioLief02.IsChecked.Value == false && RadioLief03.IsChecked.Value == false)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bei Bestellungen aus der Schweiz ist die Angabe eines anderen Liefer-Landes erforderlich.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    RadioLief02.IsChecked = true;
                    UpdateTabAnschrift();
                }
                // RadioLief01 stays disabled for as long as Schweiz is the invoice country.
                RadioLief01.IsEnabled = false;
            }

            // More orders and express shipping exclude each other: more orders clears and hides
            // express.
            if (CheckBox_MoreOrders.IsChecked.Value == true)
            {
                CheckExpressversand.IsChecked = false;
                CheckExpressversand.Visibility = InfoExpressversand.Visibility = Visibility.Collapsed;
            }
            // A still-checked express option clears and hides more orders. Otherwise the
            // more-orders checkbox is shown again.
            if (CheckExpressversand.IsChecked.Value == true)
            {
                CheckBox_MoreOrders.IsChecked = false;
                CheckBox_MoreOrders.Visibility = Visibility.Collapsed;
            }
            else CheckBox_MoreOrders.Visibility = Visibility.Visible;
            // Prices are recalculated after the final express and more-orders states are set.
            // After the Switzerland recursion this runs once for the inner call and again here.
            UpdatePriceOverview();
        }
        #endregion
    }
}
