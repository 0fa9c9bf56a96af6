/*
 * Scans an XML file in the user's isolated storage for an element whose name encodes a given year
 * and month, reporting read or parse errors through AddError and returning false in that case.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml;
using Microsoft.Win32;
using Renci.SshNet;
using WinSCP;

using WinForms = System.Windows.Forms;
using Drawing = System.Drawing;
using Ical.Net;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        // Check if a page exists in an XML profile and return true or false
        #region IsPageInTemplate
        // ===========================================================================================================
        // Returns 'true' if a page exists in the XML profile, or 'false' if the page is not in the profile.
        private bool IsPageInTemplate(int nYear, int nMonth, string strFile)
        {
            bool pageInTemplate = false;

            // Numbers are written without zero padding, so month 3 gives a name ending in _3, not
            // _03, and the element name must match that exactly.
            string pageName = "page_" + nYear.ToString() + "_" + nMonth.ToString();

            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // A missing file is a normal "not present" answer and is not logged as an
                    // error.
                    if (!store.FileExists(strFile)) return false;

                    using (IsolatedStorageFileStream stream = store.OpenFile(strFile, FileMode.Open, FileAccess.Read))
                    {
                        using (XmlReader reader = XmlReader.Create(stream))
                        {
                            while (reader.Read())
                            {
                                // Matches start or empty elements at any depth, compared
                                // case-sensitively; attributes and text content are ignored.
                                if (reader.NodeType.Equals(XmlNodeType.Element))
                                    if (reader.Name.Equals(pageName))
                                    {
                                        pageInTemplate = true;
                                        // Stopping at the first match means any malformed XML
                                        // later in the file is never parsed and raises no error.
                                        break;
                                    }
                            }
                            reader.Close();
                        }
                        stream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged under the label IsPageInXML; the method then returns false.
                AddError("IsPageInXML", ex.Message);
            }

            return pageInTemplate;
        }
        #endregion
    }
}
