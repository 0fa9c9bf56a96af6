/*
 * Decides whether an entry name, resolved against a folder, still lands inside that folder, so
 * names with ".." segments or rooted paths are rejected.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;
using System.Xml.Schema;
using ICSharpCode.SharpZipLib.Zip;
using WinSCP;

namespace Designer
{
    public partial class MainWindow : Window
    {












        #region Templates












        private static bool IsEntryInsideFolder(string strFolder, string strEntryName)
        {
            // The trailing separator stops a sibling such as "C:\data2" from passing a prefix test
            // against "C:\data".
            string strBase = Path.GetFullPath(strFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath collapses ".." segments; a rooted entry name replaces the folder in
            // Combine.
            string strTarget = Path.GetFullPath(Path.Combine(strFolder, strEntryName));
            // Case is ignored; an entry of "." resolves to the folder itself, lacks the separator,
            // and returns false.
            return strTarget.StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
