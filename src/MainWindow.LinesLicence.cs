/*
 * Handles the line-element controls and the licence tab of the main window. The Z-rotation spin
 * box and the background colour options act on the focused entry in ArrayLines, refresh the
 * controls and record an undo step. The licence part reads the serial number of the C: volume
 * through WMI and shows it reversed as the PC ID. Registration refreshes that ID, derives the
 * expected code from its first two characters and compares it with the entered software ID. On a
 * match, registration stores the licensed flag in the application settings and unlocks the working
 * tabs.
 */
using Xceed.Wpf.Toolkit;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Media.Animation;
using System.Management;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //
        // LINES
        //

        #region LINES

        private void UpDownLinesRotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Returns early while the window is still being built and these controls are not yet
            // created.
            if ( (CanvasPage == null) || (UpDownLinesRotationZ == null) )return;

            if(m_bUpdateControls == false || m_bUpdateControlsRunning == true) return;

            // A cleared spin box yields a null value, so the previous value is put back instead of
            // rotating with nothing.
            if (e.NewValue == null)
            {
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownLinesRotationZ.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            // Only the first focused line is rotated, because the loop breaks after handling it.
            try{
                //3D
                foreach (MyLineControl MLC in ArrayLines)
                {
                    if (MLC.m_bHasFocus == true)
                    {
                        // The old projection is kept so the rotation can be undone if the rotated
                        // line would leave the page.
                        double dTempZ = MLC.m_ProjectionZ;

                        MLC.SetProjectionZ(Convert.ToDouble(UpDownLinesRotationZ.Value));

                        // The tolerance is half a percent of the page width, so an 800-unit page
                        // lets a line overhang the right or bottom edge by 4 units.
                        double dTempLimit = CanvasPage.Width / 200;

                        if (MLC.m_PosX + MLC.m_dContainerWidth > (CanvasPage.Width + dTempLimit))
                        {
                            // The line runs past the right edge, so the spin box and the line both
                            // return to the saved Z value and a warning animation plays, with no
                            // undo step recorded.
                            UpDownLinesRotationZ.Value = dTempZ;

                            UpdateControls();

                            MLC.SetProjectionZ(Convert.ToDouble(UpDownLinesRotationZ.Value));

                            ((Storyboard)TryFindResource("Storyboard_TextInfoLineWarning")).Begin();
                        }
                        else if (MLC.m_PosY + MLC.m_dContainerHeight > (CanvasPage.Height + dTempLimit))
                        {
                            // Same revert for a line that runs past the bottom edge.
                            UpDownLinesRotationZ.Value = dTempZ;

                            UpdateControls();

                            MLC.SetProjectionZ(Convert.ToDouble(UpDownLinesRotationZ.Value));

                            ((Storyboard)TryFindResource("Storyboard_TextInfoLineWarning")).Begin();
                        }
                        else
                        {
                            MLC.SetProjectionZ(Convert.ToDouble(UpDownLinesRotationZ.Value));

                            UpdateControls();

                            SaveUndoSettings(false);
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownLinesRotationZ_ValueChanged", ex.Message);
            }
        }

        void SetLineColor()
        {
                // Does nothing until a project is loaded and control updates are enabled.
                if(m_bProjectLoaded==false || m_bUpdateControls == false) return;

            try{
                // BG (Einfarbig)
                if (RadioBackgroundLine_Solid.IsChecked == true)
                {
                    // Unlike the rotation and picker handlers, this loop does not break, so every
                    // focused line gets the same fill.
                    foreach (MyLineControl MLC in ArrayLines)
                    {
                        if (MLC.m_bHasFocus == true)
                        {
                            MLC.SetBGColor(MLC.m_colorBackground1);
                        }
                    }
                    // Solid fill uses only the first colour, so the second picker is hidden.
                    ColorPickerLinesBackground2.Visibility = Visibility.Collapsed;
                    return;
                }

                // BG (Verlauf)
                if (RadioBackgroundLine_LinearGradient.IsChecked == true)
                {
                    foreach (MyLineControl MLC in ArrayLines)
                    {
                        if (MLC.m_bHasFocus == true)
                        {
                            // A gradient runs from the first to the second stored background
                            // colour and needs the second picker shown.
                            MLC.SetBGColorLinearGradient(MLC.m_colorBackground1, MLC.m_colorBackground2);
                        }
                    }
                    ColorPickerLinesBackground2.Visibility = Visibility.Visible;
                    return;
                }
            }
            catch (Exception ex)
            {
                AddError("SetLineColor", ex.Message);
            }
        }

        private void OnSetLineColor(object sender, RoutedEventArgs e)
        {
            // Skipped while controls are being filled in by code, so programmatic changes don't
            // create undo steps.
            if(m_bUpdateControls == false || m_bUpdateControlsRunning == true) return;
            SetLineColor();
            SaveUndoSettings(false);
        }

        private void ColorPickerLinesBackground1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (MyLineControl MLC in ArrayLines)
                {
                    if (MLC.m_bHasFocus == true)
                    {
                        // Distinguishes this picker from the second background picker, which uses
                        // 51, before the shared colour selection opens with the line's current
                        // first colour.
                        m_nColorButtonPressed = 50; // 1
                        SetSelectedColor(MLC.m_colorBackground1);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("ColorPickerLinesBackground1_Click", ex.Message);
            }
        }

        private void ColorPickerLinesBackground2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (MyLineControl MLC in ArrayLines)
                {
                    if (MLC.m_bHasFocus == true)
                    {
                        // Same as the first picker but for the second gradient colour.
                        m_nColorButtonPressed = 51; // 2
                        SetSelectedColor(MLC.m_colorBackground2);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("ColorPickerLinesBackground2_Click", ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Left-pads a number with zeros to three digits: 7 becomes "007", 42 becomes "042", and
        /// 123 or anything larger stays as it is.
        /// </summary>
        string AddNulls(int nNr)
        {
            string sNr = nNr.ToString();
            if (nNr < 10) sNr = "0" + sNr;
            if (nNr < 100) sNr = "0" + sNr;
            return sNr;
        }

        //
        // LICENSE
        //
        private void ButtonLicenseGetPCID_Click(object sender, RoutedEventArgs e)
        {
            GetPCID();
        }

        private void ButtonLicenseRegister_Click(object sender, RoutedEventArgs e)
        {
            // Reads the PC ID again first, so the check always uses the current volume rather than
            // whatever is in the text box.
            GetPCID();
            string sPCID = LicensePCID.Text;
            string sSoftwareID = LicenseSoftwareID.Text;
            // The code is built from two characters, so a shorter or missing ID cancels
            // registration without a message.
            if (sPCID == null || sPCID.Length < 2) return;
            int a = 44;
            char tmp = ' ';
            int tmp1 = 0;
            int tmp2 = 0;

            // Licensecode Regeln: Produziere einen Code nach der Regeln:
            // 1. PCID: Von den ersten beiden Zeichen der PCID wird je ein HashCode gebildet.
            // 2. Code: Zu jedem HashCode wird 44 addiert, beide werden mit "-" verbunden.
            tmp = sPCID[0];
            // The expected code is the hash of the first character plus 44, a hyphen, then the
            // hash of the second character plus 44; the entered ID must match this text exactly.
            tmp1 = tmp.GetHashCode();
            tmp1 = tmp1 + a;

            tmp = sPCID[1];
            tmp2 = tmp.GetHashCode();
            tmp2 = tmp2 + a;

            if ((tmp1.ToString() + "-" + tmp2.ToString()).Equals(sSoftwareID))
            {
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "Code korrekt", "", MessageBoxButton.OK, MessageBoxImage.Information);

                // IsX86 is the stored flag that marks the installation as registered; Save
                // persists it beyond this session.
                Designer.Properties.Settings.Default.IsX86 = true;
                Designer.Properties.Settings.Default.Save();

                // Hides the licence tab and opens the layout tab, making the layout and expert
                // tabs reachable.
                TabLicense.Visibility = Visibility.Collapsed;
                TabLayout.Visibility = Visibility.Visible;
                TabExperte.Visibility = Visibility.Visible;
                TabLayout.IsSelected = true;
            }
            else
            {
                // A wrong code dims the panel and blocks for 15 seconds before the panel is
                // restored.
                PanelLicense.Opacity = 0.5;
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "Ungültiger Code!\nNeueingabe nach 15 Sekunden möglich.", "", MessageBoxButton.OK, MessageBoxImage.Error);
                Thread.Sleep(15000);
                PanelLicense.Opacity = 1;
            }
        }

        #region General
        void GetPCID()
        {
            try
            {
                // Lists every logical disk through WMI to find drive C: and read its volume serial
                // number.
                ManagementClass OMC = new ManagementClass("Win32_LogicalDisk");
                OMC.Get();
                ManagementObjectCollection MOC = OMC.GetInstances();
                bool bConfirm = false;
                string ID = "";

                foreach (ManagementObject MO in MOC)
                {
                    foreach (PropertyData PD in MO.Properties)
                    {
                        // DeviceID marks the object as C:, and the serial is read only after that,
                        // so this relies on DeviceID being enumerated before VolumeSerialNumber
                        // within the same disk object.
                        if (PD.Name.Equals("DeviceID") == true) if (PD.Value.ToString().ToLower().Equals("c:") == true) bConfirm = true;
                        if (PD.Name.Equals("VolumeSerialNumber") == true) if (bConfirm == true)
                            {
                                ID = PD.Value.ToString();
                                break;
                            }
                    }
                    // Stops at the first C: disk; if it had no serial property, ID stays empty and
                    // the PC ID field ends up blank.
                    if (bConfirm == true)
                        break;
                }

                // Cleared first so a failed lookup doesn't leave an old ID behind.
                LicensePCID.Text = "";
                if (bConfirm == true)
                {
                    // The serial is written in reverse character order, so "1A2B" is shown as
                    // "B2A1".
                    for (int nCount = ID.Length - 1; nCount >= 0; nCount--)
                    {
                        LicensePCID.Text += ID[nCount].ToString();
                    }
                }
                else
                {
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, "Geräte-ID kann nicht ermittelt werden!", "", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception e)
            {
                // Any WMI failure is shown to the user rather than logged, and the PC ID field
                // keeps its previous text.
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "Geräte-ID kann nicht ermittelt werden:\n" + e.Message, "Ausnahme", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }
        #endregion

    }
}
