using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Threading;
using System.IO.Packaging;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Json;
using System.Windows.Markup;
using System.Diagnostics.CodeAnalysis;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Resources;
using Xceed.Wpf.Toolkit;
using System.Net.Mail;
using Renci.SshNet;

namespace Designer
{
    public partial class MainWindow
    {
        #region Startseite.
        // ******
        // Buttons
        // ******
        private void ButtonNewBoxCalendar_Click(object sender, RoutedEventArgs e)
        {
            // Selection and click handlers fire while the window is still initialising or while
            // sizes are being set in code; both flags must be true before any template work runs.
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            // Neuer Rahmenbox-Kalender
            if (ComboProductSizes_BoxCalendar == null || ButtonChangeSize == null)
            {
                return;
            }

            TabEditor.IsEnabled = false;

            ShowTemplatesBoxCalendar();
        }

        private void ButtonNewBoxCalendar_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Exactly one of the two panels is visible: the image at rest, the text while hovered.
            Panel_ButtonNewBoxCalendar_Img.Visibility = Visibility.Collapsed;
            Panel_ButtonNewBoxCalendar_Text.Visibility = Visibility.Visible;
        }

        private void ButtonNewBoxCalendar_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewBoxCalendar_Img.Visibility = Visibility.Visible;
            Panel_ButtonNewBoxCalendar_Text.Visibility = Visibility.Collapsed;
        }

        private void ButtonNewCountdownCalendar_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            if (ComboProductSizesCountdownCalendar == null || ComboProductFormatCountdownCalendar == null)
            {
                return;
            }

            // Unlike the other products, the countdown calendar sets its type here and does not
            // reset m_nProductType_Old or go through a ShowTemplates method.
            m_nProductType = 20;
            m_bIsBoxCalendar = false;

            TabEditor.IsEnabled = false;

            HideAllPanelTemplates();

            GetPageSizeTemplate();
            GetTemplates();

            PanelTemplatesCountdownCalendar.Visibility = Visibility.Visible;

            TextSelectTemplate.Text = "Bitte wählen Sie eine Vorlage (Countdown-Kalender)";
        }

        private void ButtonNewCountdownCalendar_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewCountdownCalendar_Img.Visibility = Visibility.Collapsed;
            Panel_ButtonNewCountdownCalendar_Text.Visibility = Visibility.Visible;
        }

        private void ButtonNewCountdownCalendar_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewCountdownCalendar_Img.Visibility = Visibility.Visible;
            Panel_ButtonNewCountdownCalendar_Text.Visibility = Visibility.Collapsed;
        }

        private void ButtonNewCollage_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            // Neue Fotocollage
            if (ComboProductSizesCollage == null || ButtonChangeSize == null)
            {
                return;
            }

            TabEditor.IsEnabled = false;

            ShowTemplatesCollage();
        }

        private void ButtonNewCollage_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewCollage_Img.Visibility = Visibility.Collapsed;
            Panel_ButtonNewCollage_Text.Visibility = Visibility.Visible;
        }

        private void ButtonNewCollage_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewCollage_Img.Visibility = Visibility.Visible;
            Panel_ButtonNewCollage_Text.Visibility = Visibility.Collapsed;
        }

        private void ButtonNewGreetingCard_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            // Neue Grußkarte
            TabEditor.IsEnabled = false;

            ShowTemplatesGreetingCard();
        }

        private void ButtonNewGreetingCard_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewGreetingCard_Img.Visibility = Visibility.Collapsed;
            Panel_ButtonNewGreetingCard_Text.Visibility = Visibility.Visible;
        }

        private void ButtonNewGreetingCard_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewGreetingCard_Img.Visibility = Visibility.Visible;
            Panel_ButtonNewGreetingCard_Text.Visibility = Visibility.Collapsed;
        }

        private void ButtonNewPVCCard_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            // Neue PVC-Serienkarte
            TabEditor.IsEnabled = false;

            ShowTemplatesPVC();
        }

        private void ButtonNewPVCCard_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewPVCCard_Img.Visibility = Visibility.Collapsed;
            Panel_ButtonNewPVCCard_Text.Visibility = Visibility.Visible;
        }

        private void ButtonNewPVCCard_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewPVCCard_Img.Visibility = Visibility.Visible;
            Panel_ButtonNewPVCCard_Text.Visibility = Visibility.Collapsed;
        }

        private void ComboProductSizesCollage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Fotocollage - Formatauswahl
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            if (ComboProductSizesCollage == null)
            {
                return;
            }

            // Templates
            ShowTemplatesCollage();
        }

        private void ComboProductFormatCollage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Fotocollage - Zuschnittsauswahl
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            if (ComboProductFormatCollage == null)
            {
                return;
            }

            // Templates
            ShowTemplatesCollage();
        }

        private void RadioCollage_SyriRelSize_Checked(object sender, RoutedEventArgs e)
        {
            // Fotocollage - syriRel-Format
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            // This flag records the customer-size choice; the size and format panels are swapped
            // to match, and templates are always reloaded.
            m_bCollageCustomerSize = false;

            PanelCollage_SyriRelSize.Visibility = Visibility.Visible;
            PanelTemplatesFormatsCollage.Visibility = Visibility.Visible;

            PanelCollage_CustomerSizeWidth.Visibility = Visibility.Collapsed;
            PanelCollage_CustomerSizeHeight.Visibility = Visibility.Collapsed;

            // Templates
            ShowTemplatesCollage();
        }

        private void RadioCollage_CustomerSize_Checked(object sender, RoutedEventArgs e)
        {
            // Fotocollage - Kundenformat
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            m_bCollageCustomerSize = true;

            PanelCollage_SyriRelSize.Visibility = Visibility.Collapsed;
            PanelTemplatesFormatsCollage.Visibility = Visibility.Collapsed;

            PanelCollage_CustomerSizeWidth.Visibility = Visibility.Visible;
            PanelCollage_CustomerSizeHeight.Visibility = Visibility.Visible;

            // Templates
            ShowTemplatesCollage();
        }

        private void ComboProductThemaGreetingCard_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Grußkarte - Thema
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            if (ComboProductThemaGreetingCard == null)
            {
                return;
            }

            // Templates
            ShowTemplatesGreetingCard();
        }

        private void ComboProductSizesGreetingCard_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Grußkarte - Format
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            if (ComboProductSizesGreetingCard == null)
            {
                return;
            }

            // Templates
            ShowTemplatesGreetingCard();
        }

        private void ComboProductFormatGreetingCard_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Grußkarte - Format
            if (!m_bHandleSizeSelection || !m_bInitReady || !m_bUpdateControls)
            {
                return;
            }

            if (ComboProductFormatGreetingCard == null)
            {
                return;
            }

            // Templates
            ShowTemplatesGreetingCard();
        }

        private void ComboProductGreetingCard_Style_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Grußkarte - Kartentyp
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            if (ComboProductGreetingCard_Style == null)
            {
                return;
            }

            // Templates
            ShowTemplatesGreetingCard();
        }
        #endregion

        #region Templates .
        /// <summary>
        /// Collapses every template panel and the download expander; each ShowTemplates method then
        /// makes visible only the ones for its product.
        /// </summary>
        private void HideAllPanelTemplates()
        {
            PanelTemplatesPhotoCalendars.Visibility = Visibility.Collapsed;
            PanelTemplatesBoxCalendars.Visibility = Visibility.Collapsed;
            PanelTemplatesCountdownCalendar.Visibility = Visibility.Collapsed;
            PanelTemplatesCollage.Visibility = Visibility.Collapsed;
            PanelTemplatesGreetingCard.Visibility = Visibility.Collapsed;
            PanelTemplatesPVC.Visibility = Visibility.Collapsed;
            ExpanderDownloadTemplates.Visibility = Visibility.Collapsed;
        }

        private void ShowTemplatesCalendar()
        {
            // Landingpage: Templates anzeigen
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            m_bIsBoxCalendar = false;

            // If this changes the index, WPF raises ComboProductType_SelectionChanged
            // synchronously, which runs this method again; that inner pass finds index 0 already
            // selected, so the nesting stops after one level and the outer pass then loads the
            // templates once more.
            if (RadioFormateCustomer.IsChecked.Value == true)
            {
                ComboProductType.SelectedIndex = 0;
            }

            // SelectedIndex must lie in 0..255; with no selection it is -1, and Convert.ToByte
            // throws OverflowException.
            m_nProductType = Convert.ToByte(ComboProductType.SelectedIndex);

            // The panels are collapsed before loading, and the target panel is shown only
            // afterwards, so no panel of the previous product stays visible while the templates
            // load.
            HideAllPanelTemplates();

            DoEvents(true);
            GetPageSizeTemplate();

            GetTemplates();

            PanelTemplatesPhotoCalendars.Visibility = Visibility.Visible;

            ExpanderDownloadTemplates.Visibility = Visibility.Visible;

            TextSelectTemplate.Text = "Bitte wählen Sie eine Vorlage (Fotokalender)";
        }

        private void ShowTemplatesBoxCalendar()
        {
            // Rahmenbox-Kalender: Templates anzeigen
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            if (ComboProductFormat_BoxCalendar == null || ButtonChangeSize == null)
            {
                return;
            }

            // Templates ggf. neu laden
            m_nProductType_Old = 99;

            // immer clrp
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

        private void ShowTemplatesCollage()
        {
            // Fotocollage: Templates anzeigen
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            // Templates ggf. neu laden
            m_nProductType_Old = 99;

            // immer clrp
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

        private void ShowTemplatesGreetingCard()
        {
            // Grußkarte: Templates anzeigen
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            // Templates ggf. neu laden
            m_nProductType_Old = 99;

            // immer clrp
            m_nProductType = 12;

            m_bIsBoxCalendar = false;

            // The card type is the style combo's index; it must be 0..255, and -1 (no selection)
            // makes Convert.ToByte throw.
            m_nCardType = Convert.ToByte(ComboProductGreetingCard_Style.SelectedIndex);

            HideAllPanelTemplates();

            DoEvents(true);
            GetPageSizeTemplate();

            GetTemplates();

            PanelTemplatesGreetingCard.Visibility = Visibility.Visible;

            ExpanderDownloadTemplates.Visibility = Visibility.Visible;

            TextSelectTemplate.Text = "Bitte wählen Sie eine Vorlage (Grußkarte)";
        }

        private void ShowTemplatesPVC()
        {
            // PVC: Templates anzeigen
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            // Templates ggf. neu laden
            m_nProductType_Old = 99;

            // immer rect
            m_nProductType = 11;

            m_bIsBoxCalendar = false;

            // PVC cards skip DoEvents and GetPageSizeTemplate, and the download expander stays
            // collapsed because HideAllPanelTemplates hid it.
            HideAllPanelTemplates();

            GetTemplates();

            PanelTemplatesPVC.Visibility = Visibility.Visible;

            TextSelectTemplate.Text = "Bitte wählen Sie einen Kartentyp";
        }

        // Formatauswahl 
        private void RadioFormateInch_Checked(object sender, RoutedEventArgs e)
        {
            // These format handlers have no init guard of their own; the visibility changes always
            // apply, while ShowTemplatesCalendar skips the loading until initialisation is done.
            ComboProductSizes.Visibility = Visibility.Visible;
            ComboProductSizesDIN.Visibility = Visibility.Collapsed;
            Grid_Templates_Labor_Din.Visibility = Visibility.Visible;

            Container_Templates_Customer.Visibility = Visibility.Collapsed;

            ShowTemplatesCalendar();
        }

        private void RadioFormateDIN_Checked(object sender, RoutedEventArgs e)
        {
            // The notice is shown every time the option is checked, before the size controls
            // switch over.
            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow,
                "Bei der Verwendung von DIN-Formaten ist die direkte Bestellung beim Fotolabor nicht möglich!", "Hinweis",
                MessageBoxButton.OK, MessageBoxImage.Asterisk);

            ComboProductSizes.Visibility = Visibility.Collapsed;
            ComboProductSizesDIN.Visibility = Visibility.Visible;
            Grid_Templates_Labor_Din.Visibility = Visibility.Visible;

            Container_Templates_Customer.Visibility = Visibility.Collapsed;

            ShowTemplatesCalendar();
        }

        private void RadioFormateCustomer_Checked(object sender, RoutedEventArgs e)
        {
            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow,
                "Bei der Verwendung beliebiger Formate ist die direkte Bestellung beim Fotolabor nicht möglich!", "Hinweis",
                MessageBoxButton.OK, MessageBoxImage.Asterisk);

            Grid_Templates_Labor_Din.Visibility = Visibility.Collapsed;

            Container_Templates_Customer.Visibility = Visibility.Visible;

            ShowTemplatesCalendar();
        }

        private void UpDown_CustomerFormat_Width_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            int nImageDPI = 300;
            double pixel_w_calc = 0;

            if (!m_bInitReady)
            {
                return;
            }

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow,"Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The value is in millimetres: /10 gives cm, /2.54 gives inches, *300 gives pixels at
            // 300 dpi. Example: 210 mm -> 21 cm -> 8.268 in -> 2480.3 -> 2480 px. Math.Round
            // rounds exact halves to the even neighbour.
            pixel_w_calc = Math.Round(Convert.ToDouble(e.NewValue) / 10 / 2.54 * (double)nImageDPI);
            CustomerFormatPixel_Width.Text = pixel_w_calc + " Pixel"; 

            // Both values are read from the controls rather than from e, so the ratio uses the
            // current width and height together. A null Value converts to 0.
            double d_w = Convert.ToDouble(UpDown_CustomerFormat_Width.Value);
            double d_h = Convert.ToDouble(UpDown_CustomerFormat_Height.Value);

            // The ratio is sorted into five classes. Examples: 200 x 300 -> h/w 1.5 -> "2_3"; 200
            // x 420 -> 2.1 -> "1_2"; 300 x 200 -> "3_2"; 420 x 200 -> "2_1"; 300 x 310 -> both
            // ratios at most 1.1 -> "1_1". These thresholds are repeated in the height handler and
            // must stay the same in both.
            string str_Seitenverhaeltnis = "";
            if (d_h / d_w > 1.9)
            {
                str_Seitenverhaeltnis = "1_2";
            }
            else if (d_h / d_w > 1.1)
            {
                str_Seitenverhaeltnis = "2_3";
            }
            else if (d_w / d_h > 1.9)
            {
                str_Seitenverhaeltnis = "2_1";
            }
            else if (d_w / d_h > 1.1)
            {
                str_Seitenverhaeltnis = "3_2";
            }
            else
            {
                str_Seitenverhaeltnis = "1_1";
            }

            // Templates are reloaded only when the ratio class differs from m_strPageRatio_Old, so
            // a change that stays within one class only updates the pixel label.
            if (!str_Seitenverhaeltnis.Equals(m_strPageRatio_Old))
            {
                ShowTemplatesCalendar();
            }
        }

        private void UpDown_CustomerFormat_Height_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            int nImageDPI = 300;
            double pixel_h_calc = 0;
			
            if (!m_bInitReady)
            {
                return;
            }

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Same conversion as for the width: millimetres to pixels at 300 dpi, e.g. 297 mm ->
            // 3507.9 -> 3508 px.
            pixel_h_calc = Math.Round(Convert.ToDouble(e.NewValue) / 10 / 2.54 * (double)nImageDPI);
            CustomerFormatPixel_Height.Text = pixel_h_calc + " Pixel";

            double d_w = Convert.ToDouble(UpDown_CustomerFormat_Width.Value);
            double d_h = Convert.ToDouble(UpDown_CustomerFormat_Height.Value);

            string str_Seitenverhaeltnis = "";
            if (d_h / d_w > 1.9)
            {
                str_Seitenverhaeltnis = "1_2";
            }
            else if (d_h / d_w > 1.1)
            {
                str_Seitenverhaeltnis = "2_3";
            }
            else if (d_w / d_h > 1.9)
            {
                str_Seitenverhaeltnis = "2_1";
            }
            else if (d_w / d_h > 1.1)
            {
                str_Seitenverhaeltnis = "3_2";
            }
            else
            {
                str_Seitenverhaeltnis = "1_1";
            }

            if (!str_Seitenverhaeltnis.Equals(m_strPageRatio_Old))
            {
                ShowTemplatesCalendar();
            }
        }

        private void ButtonApplyTemplate_CustomerFormat_Click(object sender, RoutedEventArgs e)
        {
            // The product type is set before the dialog opens; ShowDialog is modal, and
            // dlg_Closed_Calendar runs when the dialog closes.
            m_nProductType = 0;

            EnterTextWindow myEnterTextWindow = new EnterTextWindow();
            // The name of the open project is passed on only when a project is loaded; otherwise
            // an empty string is passed.
            myEnterTextWindow.m_strProjectOpen = m_bProjectLoaded ? m_strProjectName : "";
            myEnterTextWindow.Closed += new EventHandler(dlg_Closed_Calendar);
            myEnterTextWindow.ShowDialog();
        }

        private void ComboProductSizes_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // There is no flag check here; ShowTemplatesCalendar applies it.
            if (ComboProductSizes == null || ButtonChangeSize == null)
            {
                return;
            }
            ShowTemplatesCalendar();
        }

        private void ComboProductSizesDIN_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (ComboProductSizesDIN == null || ButtonChangeSize == null)
            {
                return;
            }
            ShowTemplatesCalendar();
        }

        private void ComboProductFormat_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            if (ComboProductFormat == null || ButtonChangeSize == null)
            {
                return;
            }
            ShowTemplatesCalendar();
        }

        private void ComboProductFormat_BoxCalendar_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // All guards, both the flags and the null check, are inside ShowTemplatesBoxCalendar.
            ShowTemplatesBoxCalendar();
        }

        private void ComboProductType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            if (ComboProductType == null || ButtonChangeSize == null)
            {
                return;
            }

            m_nProductType = Convert.ToByte(ComboProductType.SelectedIndex);

            // The free-format option is offered only for product type 0, the same type
            // ShowTemplatesCalendar enforces while it is checked.
            if (m_nProductType.Equals((byte)0))
            {
                RadioFormateCustomer.Visibility = Visibility.Visible;
            }
            else
            {
                RadioFormateCustomer.Visibility = Visibility.Collapsed;
            }

            ShowTemplatesCalendar();
            return;
        }

        #endregion

        #region Countdown-Kalender .
        private void ComboProductSizesCountdownCalendar_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Countdown-Kalender - Produktgröße
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            if (ComboProductSizesCountdownCalendar == null || ButtonChangeSize == null)
            {
                return;
            }

            GetPageSizeTemplate();

            GetTemplates();
        }

        private void ComboProductFormatCountdownCalendar_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Countdown-Kalender - Format
            if (!m_bHandleSizeSelection || !m_bInitReady)
            {
                return;
            }

            if (ComboProductFormatCountdownCalendar == null || ButtonChangeSize == null)
            {
                return;
            }

            GetPageSizeTemplate();

            GetTemplates();
        }
        #endregion

        #region Konto .
        private void TabImpressum_GotFocus(object sender, RoutedEventArgs e)
        {
            // TabLayout is disabled when isolated storage is unavailable; this handler never
            // enables it again.
            if (!IsolatedStorageFile.IsEnabled)
            {
                TabLayout.IsEnabled = false;
            }

            TabImpressum.UpdateLayout();
        }

        private void ButtonAdressDataSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedItem is null when a combo has no selection, and ToString then throws;
                // the catch shows the message and Save() is skipped, but values already assigned
                // before the throw stay in Settings.Default for this session.
                Properties.Settings.Default.Anrede = ComboAdresseAnrede.SelectedItem.ToString();
                Properties.Settings.Default.Vorname = BoxVorname.Text;
                Properties.Settings.Default.Nachname = BoxNachname.Text;
                Properties.Settings.Default.Zusatz = BoxZusatz.Text;
                Properties.Settings.Default.Strasse = BoxStrasse.Text;
                Properties.Settings.Default.Hausnummer = BoxHausnummer.Text;
                Properties.Settings.Default.Land = BoxLand.SelectedItem.ToString();
                Properties.Settings.Default.PLZ = BoxPLZ.Text;
                Properties.Settings.Default.Ort = BoxOrt.Text;
                Properties.Settings.Default.Mail = BoxMail.Text;

                // ------------------------------------

                string strPaketlager;
                if (RadioLief01.IsChecked.Value == true)
                {
                    strPaketlager = "Lief01";
                }
                else if (RadioLief02.IsChecked.Value == true)
                {
                    strPaketlager = "Lief02";
                }
                else if (RadioLief03.IsChecked.Value == true)
                {
                    strPaketlager = "Lief03";
                }
                else
                {
                    // With no delivery option checked, an empty string is stored; when the data is
                    // opened again it matches no radio button, and the radios keep their state.
                    strPaketlager = "";
                }
                Properties.Settings.Default.Lieferung = strPaketlager;
                Properties.Settings.Default.AnredeLief = ComboAdresseAnredeLief.SelectedItem.ToString();
                Properties.Settings.Default.VornameLief = BoxVornameLief.Text;
                Properties.Settings.Default.NachnameLief = BoxNachnameLief.Text;
                Properties.Settings.Default.ZusatzLief = BoxZusatzLief.Text;
                Properties.Settings.Default.StrasseLief = BoxStrasseLief.Text;
                Properties.Settings.Default.HausnummerLief = BoxHausnummerLief.Text;
                Properties.Settings.Default.LandLief = BoxLandLief.SelectedItem.ToString();
                Properties.Settings.Default.PLZLief = BoxPLZLief.Text;
                Properties.Settings.Default.OrtLief = BoxOrtLief.Text;

                Properties.Settings.Default.Save();

                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Angabe gespeichert", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme in ButtonAdressDataSave_Click.\nFehlerbeschreibung: " + ex.Message);
                return;
            }

        }

        private void ButtonAdressDataOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strPaketlager;

                strPaketlager = Properties.Settings.Default.Lieferung;
                if (strPaketlager.Equals("Lief01"))
                {
                    RadioLief01.IsChecked = true;
                }
                else if (strPaketlager.Equals("Lief02"))
                {
                    RadioLief02.IsChecked = true;
                }
                else if (strPaketlager.Equals("Lief03"))
                {
                    RadioLief03.IsChecked = true;
                }

                // Items are compared as strings; a saved value not in the list leaves the current
                // selection unchanged. An item that is not a string makes the foreach cast throw.
                foreach (string oItem in ComboAdresseAnrede.Items)
                {
                    if (oItem.Equals(Properties.Settings.Default.Anrede))
                    {
                        ComboAdresseAnrede.SelectedItem = oItem;
                        break;
                    }
                }
                BoxVorname.Text = Properties.Settings.Default.Vorname;
                BoxNachname.Text = Properties.Settings.Default.Nachname;
                BoxZusatz.Text = Properties.Settings.Default.Zusatz;
                BoxStrasse.Text = Properties.Settings.Default.Strasse;
                BoxHausnummer.Text = Properties.Settings.Default.Hausnummer;
                BoxPLZ.Text = Properties.Settings.Default.PLZ;
                BoxOrt.Text = Properties.Settings.Default.Ort;
                BoxMail.Text = Properties.Settings.Default.Mail;

                foreach (string oItem in BoxLand.Items)
                {
                    if (oItem.Equals(Properties.Settings.Default.Land))
                    {
                        BoxLand.SelectedItem = oItem;
                        break;
                    }
                }

                foreach (string oItem in ComboAdresseAnredeLief.Items)
                {
                    if (oItem.Equals(Properties.Settings.Default.AnredeLief))
                    {
                        ComboAdresseAnredeLief.SelectedItem = oItem;
                        break;
                    }
                }

                foreach (string oItem in BoxLandLief.Items)
                {
                    if (oItem.Equals(Properties.Settings.Default.LandLief))
                    {
                        BoxLandLief.SelectedItem = oItem;
                        break;
                    }
                }
                BoxVornameLief.Text = Properties.Settings.Default.VornameLief;
                BoxNachnameLief.Text = Properties.Settings.Default.NachnameLief;
                BoxZusatzLief.Text = Properties.Settings.Default.ZusatzLief;
                BoxStrasseLief.Text = Properties.Settings.Default.StrasseLief;
                BoxHausnummerLief.Text = Properties.Settings.Default.HausnummerLief;
                BoxPLZLief.Text = Properties.Settings.Default.PLZLief;
                BoxOrtLief.Text = Properties.Settings.Default.OrtLief;
                
                // Uploadserver vorwählen
                if (BoxNachname.Text.Length <= 5)
                {
                    RadioUploadServer01.IsChecked = true;
                }
                else
                {
                    RadioUploadServer02.IsChecked = true;
                }

            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme in ButtonAdressDataOpen_Click.\nFehlerbeschreibung: " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Click, not Checked, is handled, so setting IsChecked in ButtonAdressDataOpen_Click does
        /// not trigger UpdateTabAnschrift.
        /// </summary>
        private void RadioLief01_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
            {
                return;
            }

            UpdateTabAnschrift();
        }

        private void RadioLief02_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
            {
                return;
            }

            UpdateTabAnschrift();
        }

        private void RadioLief03_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
            {
                return;
            }

            UpdateTabAnschrift();
        }

        private void CheckBox_MoreOrders_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
            {
                return;
            }

            UpdateTabAnschrift();
            UpdatePriceOverview();
        }

        private void CheckExpressversand_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInitReady)
            {
                return;
            }

            UpdateTabAnschrift();
            UpdatePriceOverview();
            // After the express option changes, focus moves to the phone field.
            TextBox_Telefon.Focus();
        }

        private void BoxLand_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!m_bInitReady)
            {
                return;
            }

            UpdatePriceOverview();
            UpdateTabAnschrift();
            // Focus passes through the postcode box and ends in the city box, so the postcode box
            // also raises its focus events.
            BoxPLZ.Focus();
            BoxOrt.Focus();
        }

        #endregion
    }
}
