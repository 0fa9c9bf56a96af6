using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates; // X509Certificate
using System.Xml; // IXmlLineInfo
using System.IO.Compression;
using System.Text.RegularExpressions; //RegMatch
using System.Threading;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Drawing;
using System.Windows.Resources;
using System.Management; // ManagementObject


using Microsoft.Win32;
// SSH
using Renci.SshNet;
using Renci.SshNet.Common;
using Renci.SshNet.Sftp;
// Toolkit Color Picker
using Xceed;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;

// PDF creation
using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Drawing;

// SFTP
using WinSCP;

// calendar
using Ical.Net;
using ICSharpCode.SharpZipLib.Zip;

using Mouse = System.Windows.Input.Mouse;

namespace Designer
{
    public partial class MainWindow : Window
    {

        #region Surface Lines


        private void UpDownLinesRotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs < object > e) {
            if (CanvasPage == null || UpDownLinesRotationZ == null) { return; }
            if (!(m_bUpdateControls && !m_bUpdateControlsRunning)) { return; }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownLinesRotationZ.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyLineControl line in ArrayLines)
                {
                    if (line.m_bHasFocus) {
                        double dOldX = line.m_ProjectionZ; // store for checking new borders
                        line.SetProjectionZ(Convert.ToDouble(UpDownLinesRotationZ.Value));
                        double dOffset = CanvasPage.Width / 200; // allow 0.5% of page width as tolerance
                        if (line.m_PosX + line.m_dContainerWidth > CanvasPage.Width + dOffset)
                        {
                            UpDownLinesRotationZ.Value = dOldX;
                            UpdateControls();
                            line.SetProjectionZ(Convert.ToDouble(UpDownLinesRotationZ.Value));
                            ((Storyboard) this.TryFindResource("Storyboard_TextInfoLineWarning")).Begin();
                        } else if (line.m_PosY + line.m_dContainerHeight > CanvasPage.Height + dOffset)
                        {
                            UpDownLinesRotationZ.Value = dOldX;
                            UpdateControls();
                            line.SetProjectionZ(Convert.ToDouble(UpDownLinesRotationZ.Value));
                            ((Storyboard) this.TryFindResource("Storyboard_TextInfoLineWarning")).Begin();
                        } else {
                            line.SetProjectionZ(Convert.ToDouble(UpDownLinesRotationZ.Value));
                            UpdateControls();
                            SaveUndoSettings(false);
                        }
                        break; // a lot needs to be done here, so only one change at a time
                    } // if focus
                } // foreach

            } catch (Exception ex) {
                AddError("UpDownLinesRotationZ_ValueChanged", ex.Message);
            }
        }

        private void SetLineColor() {
            if (!m_bProjectLoaded) { return; }
            if (!m_bUpdateControls) { return; }
            try
            {
                bool? bNewValue = RadioBackgroundLine_Solid.IsChecked;
                if (bNewValue == true) // solid color
                {
                    foreach (MyLineControl line in ArrayLines)
                    {
                        if (line.m_bHasFocus) {
                            line.SetBGColor(line.m_colorBackground1);
                        }
                    }
                    ColorPickerLinesBackground2.Visibility = Visibility.Hidden;
                }
                else
                {
                    bNewValue = RadioBackgroundLine_LinearGradient.IsChecked;
                    if (bNewValue == true) // linear gradient
                    {
                        foreach (MyLineControl line in ArrayLines)
                        {
                            if (line.m_bHasFocus) {
                                line.SetBGColorLinearGradient(line.m_colorBackground1, line.m_colorBackground2);
                            }
                        }
                        ColorPickerLinesBackground2.Visibility = Visibility.Visible;
                    }
                }

            }
            catch (Exception ex)
            {
                AddError("SetLineColor", ex.Message);
            }
        }

        /// <summary>
        /// Hintergrundfarbe umstellen bei Toggle
        /// </summary>
        private void OnSetLineColor(object sender, RoutedEventArgs e) {
            if (!(m_bUpdateControls && !m_bUpdateControlsRunning)) {return; }

            SetLineColor();
            SaveUndoSettings(false);
        }

        private void ColorPickerLinesBackground1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (MyLineControl line in ArrayLines)
                {
                    if (line.m_bHasFocus)
                    {
                        m_nColorButtonPressed = 50;
                        SetSelectedColor(line.m_colorBackground1);
                        break; // should not be more than one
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
                foreach (MyLineControl line in ArrayLines)
                {
                    if (line.m_bHasFocus)
                    {
                        m_nColorButtonPressed = 51;
                        SetSelectedColor(line.m_colorBackground2);
                        break; // should not be more than one
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("ColorPickerLinesBackground2_Click", ex.Message);
            }
        }

        #endregion

        #region Licensing

        private string AddNulls(int nNr) {
            string sOut = nNr.ToString();

            if(nNr < 10) {
                sOut = "0" + sOut; 
            }
            if(nNr < 100) {
                sOut = "0" + sOut;
            }
            return sOut;
        }
        private void ButtonLicenseGetPCID_Click(object sender, RoutedEventArgs e)
        {
            GetPCID();
        }
        private void ButtonLicenseRegister_Click(object sender, RoutedEventArgs e)
        {
            GetPCID();
            string sPCId = LicensePCID.Text;
            string sSoftwareId = LicenseSoftwareID.Text;

            if (sPCId == null || sPCId.Length < 2) { return; }

            char cChar;
            int nTmp1 = 0;
            int nTmp2 = 0;

            cChar = sPCId[0];
            nTmp1 = cChar.GetHashCode();
            nTmp1 += 44;
            cChar = sPCId[1];
            nTmp2 = cChar.GetHashCode();
            nTmp2 += 44;

            if ((nTmp1.ToString() + "-" + nTmp2.ToString()).Equals(sSoftwareId))
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Code korrekt", "", MessageBoxButton.OK, MessageBoxImage.Information);
                Properties.Settings.Default.IsX86 = true;
                Properties.Settings.Default.Save();

                TabLicense.Visibility = Visibility.Hidden;
                TabLayout.Visibility = Visibility.Visible;
                TabLayout.IsSelected = true;
            }
            else
            {
                PanelLicense.Opacity = 0.5;
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ungültiger Code!\nNeueingabe nach 15 Sekunden möglich.", "", MessageBoxButton.OK, MessageBoxImage.Stop);
                Thread.Sleep(15000);
                PanelLicense.Opacity = 1; 
            }
        }
        private void GetPCID()
        {
            try
            {
                ManagementClass mc = new ManagementClass("Win32_LogicalDisk");
                mc.Get();
                var moc = mc.GetInstances();

                bool bSuccess = false;
                string sText = "";

                foreach (ManagementObject objMO in moc)
                {
                    foreach (PropertyData pd in objMO.Properties)
                    {
                        if (pd.Name.Equals("DeviceID") && pd.Value.ToString().ToLower().Equals("c:"))
                        {
                            bSuccess = true;
                        }

                        if (pd.Name.Equals("VolumeSerialNumber"))
                        {
                            if (bSuccess)
                            {
                                sText = pd.Value.ToString();
                                break;
                            }// if success
                        }// if serial
                    }// foreach 2
                    if (bSuccess) break;
                }// foreach 1
                LicensePCID.Text = "";
                if (bSuccess)
                {
                    for (int i = sText.Length - 1; i >= 0; i--)
                    {
                        LicensePCID.Text += sText[i];
                    }
                }
                else
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Geräte-ID kann nicht ermittelt werden!", "", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            } catch (Exception ex) {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Geräte-ID kann nicht ermittelt werden:\n" + ex.Message, "Ausnahme", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

        #region Selection

        private void Slider_DragStarted(object sender, RoutedEventArgs e)
        {
            m_bSliderActive = true;
        }
        private void Slider_DragCompleted(object sender, RoutedEventArgs e)
        {
            m_bSliderActive = false;
            SaveUndoSettings(false);
        }
        #endregion

    }
}
