/*
 * Brackets a slider drag with a shared flag: the start handler sets m_bSliderActive, and the
 * completion handler clears it and then calls SaveUndoSettings(false), so the save runs once for
 * each finished drag.
 */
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






        #endregion

        #region Licensing

        #endregion

        #region Selection

        /// <summary>
        /// Runs when a slider thumb drag begins; m_bSliderActive then stays true until the matching
        /// completion handler runs.
        /// </summary>
        private void Slider_DragStarted(object sender, RoutedEventArgs e)
        {
            m_bSliderActive = true;
        }
        private void Slider_DragCompleted(object sender, RoutedEventArgs e)
        {
            // The flag is cleared before SaveUndoSettings is called, so the save happens with the
            // drag already marked as finished.
            m_bSliderActive = false;
            SaveUndoSettings(false);
        }
        #endregion

    }
}
