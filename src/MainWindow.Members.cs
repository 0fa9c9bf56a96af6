/*
 * Declares fields that the other MainWindow parts share: the byte m_nSW_Version, a fixed array of
 * MyPrice slots, a stored mouse point and one MyLineControl held in m_LineClipboard.
 */
namespace Designer
{
    using System;
    using System.Xml.Serialization;
    using Xceed.Wpf.Toolkit;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Media.Effects;
    using System.Windows.Threading;
    using System.Threading;
    using System.ComponentModel;
    using System.Globalization;
    using Renci.SshNet;
    using PdfSharp.Pdf;
    using PdfSharp.Drawing;
    using WinSCP;
    using ICSharpCode.SharpZipLib.Zip;
    using System.Management;
    using System.Windows.Controls.Primitives;
    public partial class MainWindow : Window
    {
        #region Member
        private byte m_nSW_Version = 3; 
        
        /// <summary>
        /// Array.CreateInstance gives exactly 200 slots typed only as Array. Elements are read with
        /// GetValue and a cast, and the length never changes.
        /// </summary>
        Array ArrayPrices = Array.CreateInstance(typeof(MyPrice), 200);
        Point m_previousMousePosition = new Point(0, 0);
        MyLineControl m_LineClipboard = new MyLineControl();
        // Hoch:
        // Panorama

        // Größen in Pixel von PDF Seitengröße übernommen
        // A-Formate Hoch
        // A-Formtae Quer

        //Kalenderkalenderaufsteller 
        //Klappe
        //Weite
        //Hoch

        // PVC



        #endregion

        #region class Customer
        #endregion
        #region Main
        #endregion
    }
}
