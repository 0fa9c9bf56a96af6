/*
 * Handles the start-page product buttons and the collage size controls of the main window. Every
 * click or selection handler first checks two window flags and returns while either is false. It
 * then disables the editor tab and hands over to a ShowTemplates method that lists the previews
 * for that product. The countdown calendar is the exception: its click handler sets the product
 * fields itself, hides all template panels, reloads page size and templates, and shows its own
 * panel. Each product button also has an enter and leave pair that swaps an image panel for a text
 * panel.
 */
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

            // The editor tab stays disabled while a template has to be picked. None of the
            // handlers in this file turns it back on, so that happens elsewhere once a template is
            // chosen.
            TabEditor.IsEnabled = false;

            // ShowTemplatesBoxCalendar builds the preview list. The click only guards against
            // missing controls before calling it, so the same guards also protect the method from
            // being reached with null combos.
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

            // These null checks cover events that arrive while the XAML is still being loaded and
            // later named controls are not assigned yet. In that case the handler does nothing and
            // leaves every product field unchanged.
            if (ComboProductSizesCountdownCalendar == null || ComboProductFormatCountdownCalendar == null)
            {
                return;
            }

            // Unlike the other products, the countdown calendar sets its type here and does not go
            // through a ShowTemplates method. m_nProductType_Old is reset as they do, so the
            // viewer is cleared before the previews are listed again.
            m_nProductType_Old = 99;
            // The product type, the old-type marker and the box flag are all set before
            // GetPageSizeTemplate and GetTemplates are called. Those calls therefore run with the
            // countdown values already in place, and any box setting from an earlier product is
            // cleared first.
            m_nProductType = 20;
            m_bIsBoxCalendar = false;

            TabEditor.IsEnabled = false;

            // HideAllPanelTemplates runs before the countdown panel is made visible. The
            // visibility set a few lines below is therefore not undone by it, and only the
            // countdown previews end up shown.
            HideAllPanelTemplates();

            GetPageSizeTemplate();
            GetTemplates();

            PanelTemplatesCountdownCalendar.Visibility = Visibility.Visible;

            // The prompt line above the preview list names the chosen product, so the user can see
            // which template set is listed.
            TextSelectTemplate.Text = "Bitte wählen Sie eine Vorlage (Countdown-Kalender)";
        }

        /// <summary>
        /// This is the same image and text swap as on the other product buttons. Leaving the button
        /// with the mouse restores the image.
        /// </summary>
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

            // The collage button, both collage combos and the size radio all end in the same
            // ShowTemplatesCollage call, each after its own guard.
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

            // The greeting-card and PVC clicks test only the two window flags. Unlike the box,
            // collage and countdown buttons, they check no size controls for null before their
            // ShowTemplates call.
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

        /// <summary>
        /// Each change to the collage size combo lists the collage previews again. The flag guard
        /// keeps selections made during start-up, or while sizes are set in code, from starting a
        /// reload.
        /// </summary>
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

        /// <summary>
        /// The cut combo reacts the same way as the size combo and reloads the collage previews on
        /// every accepted change.
        /// </summary>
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

            // The size and format panels are shown and the custom width and height panels are
            // hidden. This matches m_bCollageCustomerSize being false.
            PanelCollage_SyriRelSize.Visibility = Visibility.Visible;
            PanelTemplatesFormatsCollage.Visibility = Visibility.Visible;

            PanelCollage_CustomerSizeWidth.Visibility = Visibility.Collapsed;
            PanelCollage_CustomerSizeHeight.Visibility = Visibility.Collapsed;

            // Templates
            ShowTemplatesCollage();
        }





        #endregion

        #region Templates .






        // Formatauswahl 











        #endregion

        #region Countdown-Kalender .

        #endregion

        #region Konto .









        #endregion
    }
}
