/*
 * Handles the designer window's events for objects placed on the page, the tab buttons, and two
 * list fillers: the school-holiday region list and the stamp glyph list. The region list comes
 * from a JSON cache in isolated storage, or from a web download that is then written to that
 * cache. Text, image, stamp, clipart, rectangle and date controls raise size, data, focus and
 * delete events. Their handlers share a few pieces of state: the readiness guards m_bInitReady,
 * m_bUpdateControls and m_bUpdateControlsRunning, the per-object m_bHasFocus flags, and the
 * current undo step m_nUndoStep. A change usually ends with SaveUndoSettings, then
 * UpdateActivation or UpdateControls. Image deletes and image drops move or copy the stored
 * project image into numbered undo folders, so an earlier version can be brought back.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Media;
using System.Windows.Media.Imaging;
using System.Net;
using System.Xml;
using System.Security.Cryptography;
using System.Windows.Threading;
using System.IO.IsolatedStorage;
using Microsoft.Win32;
using System.Runtime.Serialization.Json;
using Ical.Net;
using Ical.Net.DataTypes;
using System.Windows.Markup;
using System.Windows.Automation;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Fills both region combo boxes with German subdivisions and returns true once parsing has
        /// run. Any exception, or cached or downloaded text of two characters or fewer, leaves the
        /// result false and leaves both combos as they were.
        /// </summary>
        private bool GetSubdivision4Holidays()
        {
            // Set only at the end of the parse block, so a failed download or a failed read keeps
            // it false.
            bool bOK = false;
            try
            {
              string strJson = "";
              bool bIsoStoreExists = false;
              string sHolidaysFolderAndFile = "school_holidays";
              string strFileNameHolidaysLaender = "Subdivisions_DE.ics";
              // The cache file holds the raw JSON text from the service, whatever its extension,
              // and is stored under the "school_holidays" folder of the user's isolated store.
              string strFileNameHolidaysLaenderAndPath = sHolidaysFolderAndFile + "/" + strFileNameHolidaysLaender;
              using (var isoStore = IsolatedStorageFile.GetUserStoreForApplication())
              {
                  // When the cached copy exists, it is read and no network request is made at all.
                  if (isoStore.FileExists(strFileNameHolidaysLaenderAndPath))
                  {
                      using (IsolatedStorageFileStream isoStream = isoStore.OpenFile(strFileNameHolidaysLaenderAndPath,
                        FileMode.Open, FileAccess.Read))
                      {
                          using (StreamReader sr = new StreamReader(isoStream))
                          {
                              strJson = sr.ReadToEnd();
                          }
                          isoStream.Close();
                          bIsoStoreExists = true;
                      }
                  }
              }
              // Only reached when nothing was cached: the JSON is downloaded once and then written
              // to the cache for later runs.
              if (!bIsoStoreExists)
              {
                  // Sets process-wide settings so the HTTPS request uses TLS 1.2; this also
                  // affects every later request made through ServicePointManager in the process.
                  ServicePointManager.Expect100Continue = true;
                  ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                  const string strHolidayLaenderSource = "https://openholidaysapi.org/Subdivisions?countryIsoCode=DE";
                  using (WebClient webClient = new WebClient())
                  {
                      webClient.Headers.Add("accept", "text/json");
                      using (Stream stream = webClient.OpenRead(strHolidayLaenderSource))
                      {
                          using (StreamReader resultsReader = new StreamReader(stream))
                          {
                              strJson = resultsReader.ReadToEnd();
                          }
                      }
                  }
                  using (var isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                  {
                      // CreateFile needs the folder to exist, so it is created first when missing.
                      if (!isoStore.DirectoryExists(sHolidaysFolderAndFile))
                      {
                          isoStore.CreateDirectory(sHolidaysFolderAndFile);
                      }
                      using (IsolatedStorageFileStream isoStream = isoStore.CreateFile(strFileNameHolidaysLaenderAndPath))
                      {
                          using (StreamWriter sw = new StreamWriter(isoStream))
                          {
                              sw.Write(strJson);
                              sw.Flush();
                              sw.Close();
                          }
                          isoStream.Close();
                      }
                  }
              }
              // Two characters or fewer, for example an empty string or an empty array "[]", is
              // treated as no data.
              if (strJson.Length > 2)
              {
                  // The JSON reader presents the document as XML: each property becomes an element
                  // named after it, and each array entry becomes an "item" element. The checks
                  // below rely on this node layout.
                  XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(strJson),
                         new XmlDictionaryReaderQuotas());

                  // Both lists are emptied first, so repeated calls do not add duplicate regions.
                  ComboSchoolHolidaysLaender.Items.Clear();
                  ComboMonthThumbsSchoolHolidaysLaender.Items.Clear();
                  string strISO_Code = "";
                  string strTextForISO_Code = "";
                  // Holds the value of the most recent "code" element. It is copied into
                  // strISO_Code only when a category with a German-language text follows it.
                  string strReadCode = "";
                  // Stays false until the first category with a DE language entry is seen. It is
                  // never reset, so every later "name" element is turned into a list entry.
                  bool bStartReaded = false;
                  while (reader.Read())
                  {
                      if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals("code"))
                      {
                          // Moves from the element start to its text node, so Value holds the code
                          // string.
                          reader.Read();
                          strReadCode = reader.Value.ToString();
                      }
                      else if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals("category"))
                      {
                          // The two reads step into the first array item of "category" and onto
                          // its first child. The code expects that child to be "language"; if the
                          // first entry is not DE, the category is skipped.
                          reader.Read();
                          reader.Read();
                          if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals("language"))
                          {
                              reader.Read();
                              if (reader.Value.ToString().Equals("DE"))
                              {
                                  reader.Read();
                                  // Skips the end of "language" and lands on the sibling "text"
                                  // element of the same entry.
                                  reader.Read();
                                  if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals("text"))
                                  {
                                      reader.Read();
                                      reader.Value.ToString();
                                      bStartReaded = true;
                                      // The code seen before this category becomes the code
                                      // attached to the entries that follow.
                                      strISO_Code = strReadCode;
                                  }
                              }
                          }
                      }
                      else if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals("name") && bStartReaded)
                      {
                          // Uses the same stepping as for "category": first array item, then
                          // "language", then "text". Only a name whose first entry is German
                          // produces an entry.
                          reader.Read();
                          reader.Read();
                          if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals("language"))
                          {
                              reader.Read();
                              if (reader.Value.ToString().Equals("DE"))
                              {
                                  reader.Read();
                                  reader.Read();
                                  if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals("text"))
                                  {
                                      reader.Read();
                                      strTextForISO_Code = reader.Value.ToString();
                                      ComboBoxItem item = new ComboBoxItem();
                                      item.Content = strTextForISO_Code;
                                      item.Tag = strISO_Code;
                                      ToolTip tt = new ToolTip() { Content = strISO_Code };
                                      item.ToolTip = tt;
                                      ComboSchoolHolidaysLaender.Items.Add(item);

                                      // A second, separate item is built because a WPF element can
                                      // belong to only one items control. Adding the first item to
                                      // both combos would throw.
                                      ComboBoxItem item2 = new ComboBoxItem();
                                      item2.Content = strTextForISO_Code;
                                      item2.Tag = strISO_Code;
                                      ToolTip tt2 = new ToolTip() { Content = strISO_Code };
                                      item2.ToolTip = tt2;
                                      ComboMonthThumbsSchoolHolidaysLaender.Items.Add(item2);
                                  }
                              }
                          }
                      }
                  }
                  // The first region is preselected only when at least one was found, since
                  // setting index 0 on an empty list is not allowed.
                  if (ComboSchoolHolidaysLaender.Items.Count > 0)
                  {
                      ComboSchoolHolidaysLaender.SelectedIndex = 0;
                  }
                  if (ComboMonthThumbsSchoolHolidaysLaender.Items.Count > 0)
                  {
                      ComboMonthThumbsSchoolHolidaysLaender.SelectedIndex = 0;
                  }
                  bOK = true;
                }
            }
            catch (Exception ex)
            {
                string strEx = ex.Message;
            }
            return bOK;
        }




        /// <summary>
        /// Fills ComboStampText with one-character items of font size 24. The font family name is
        /// stored in Tag and applied as FontFamily, so a selected item carries its font with it.
        /// </summary>
        private void AddStamps()
        {
          try
          {
            // The first loop adds 223 glyphs, from code point 33 up to 33 + 222 = 255, in the font
            // named in Tag.
            int nMAX_NR_OF_STAMPS = 223;

            string strTest = "";
            // The offset of 33 skips code points 0 to 32, so the range starts at 33.
            for (int nBlitzerNr = 0; nBlitzerNr < nMAX_NR_OF_STAMPS; nBlitzerNr++)
            {
                strTest = char.ConvertFromUtf32(nBlitzerNr + 33);
                ComboBoxItem item = new ComboBoxItem();
                item.FontSize = 24;
                item.Content = strTest;

                string strFontFamily = "Webdings";
                item.Tag = strFontFamily;
                item.FontFamily = new FontFamily(item.Tag.ToString());

                ComboStampText.Items.Add(item);
            }
            // Runs one step fewer, so the second font gets code points 33 to 254, which is 222
            // items. The three single glyphs after it bring the total added to 448.
            for (int nBlitzerNr = 0; nBlitzerNr < nMAX_NR_OF_STAMPS - 1; nBlitzerNr++)
            {
                strTest = char.ConvertFromUtf32(nBlitzerNr + 33);
                ComboBoxItem item = new ComboBoxItem();
                item.FontSize = 24;
                item.Content = strTest;

                string strFontFamily = "Wingdings";
                item.Tag = strFontFamily;
                item.FontFamily = new FontFamily(item.Tag.ToString());

                ComboStampText.Items.Add(item);
            }
            // The remaining three items are single code points shown in a third font, each built
            // the same way as the loop items.
            strTest = char.ConvertFromUtf32(169);
            ComboBoxItem item169 = new ComboBoxItem();
            item169.FontSize = 24;
            item169.Content = strTest;

            string strFontFamily2 = "Arial";
            item169.Tag = strFontFamily2;
            item169.FontFamily = new FontFamily(item169.Tag.ToString());

            ComboStampText.Items.Add(item169);

            strTest = char.ConvertFromUtf32(9675);
            ComboBoxItem item9675 = new ComboBoxItem();
            item9675.FontSize = 24;
            item9675.Content = strTest;

            string strFontFamily3 = "Arial";
            item9675.Tag = strFontFamily3;
            item9675.FontFamily = new FontFamily(item9675.Tag.ToString());

            ComboStampText.Items.Add(item9675);

            strTest = char.ConvertFromUtf32(9788);
            ComboBoxItem item9788 = new ComboBoxItem();
            item9788.FontSize = 24;
            item9788.Content = strTest;

            string strFontFamily4 = "Arial";
            item9788.Tag = strFontFamily4;
            item9788.FontFamily = new FontFamily(item9788.Tag.ToString());

            ComboStampText.Items.Add(item9788);

          }
          catch (Exception e)
          {
              // Any failure while building the list is reported in a message box and not rethrown,
              // so items added before the failure stay in the combo.
              Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei AddStamps:\n" + e.Message);
          }
        }

        /// <summary>
        /// Tab index 0 is the layout tab. Switching to it only happens when isolated storage is
        /// available, and it then refreshes the project list through GetExistingProjects.
        /// </summary>
        private void ButtonTabLayout_Click(object sender, RoutedEventArgs e)
        {
            if (IsolatedStorageFile.IsEnabled)
            {
                MainTabControl.SelectedIndex = 0;

                GetExistingProjects(false);
            }
        }

        private void ButtonTabTemplates_Click(object sender, RoutedEventArgs e)
        {
            MainTabControl.SelectedIndex = 1;
        }

        private void ButtonTabEditor_Click(object sender, RoutedEventArgs e)
        {
            MainTabControl.SelectedIndex = 2;
        }

        /// <summary>
        /// Index 3 is the order tab. The price overview is recomputed each time it is opened, so it
        /// reflects the current design.
        /// </summary>
        private void ButtonTabOrder_Click(object sender, RoutedEventArgs e)
        {
            MainTabControl.SelectedIndex = 3;

            UpdatePriceOverview();
        }
        private void ButtonTabTools_Click(object sender, RoutedEventArgs e)
        {
            MainTabControl.SelectedIndex = 4;
        }

        private void ButtonTabItem_Overview_Click(object sender, RoutedEventArgs e)
        {
            MainTabControl.SelectedIndex = 5;
        }



        /// <summary>
        /// Toggles the extra information tabs together; the shared flag keeps all six and the
        /// tooltip text in step.
        /// </summary>
        private void ButtonTabItem_More_Click(object sender, RoutedEventArgs e)
        {
            m_bTabItemsShowAll = !m_bTabItemsShowAll;
            TabInfo.Visibility = m_bTabItemsShowAll ? Visibility.Visible : Visibility.Collapsed;
            TabWiderruf.Visibility = m_bTabItemsShowAll ? Visibility.Visible : Visibility.Collapsed;
            TabAGB.Visibility = m_bTabItemsShowAll ? Visibility.Visible : Visibility.Collapsed;
            TabDatenschutz.Visibility = m_bTabItemsShowAll ? Visibility.Visible : Visibility.Collapsed;
            TabKontakt.Visibility = m_bTabItemsShowAll ? Visibility.Visible : Visibility.Collapsed;
            TabImpressum.Visibility = m_bTabItemsShowAll ? Visibility.Visible : Visibility.Collapsed;

            TextTooltipButtonTabItem_More.Text = m_bTabItemsShowAll ? "Zusatzmenü verbergen" : "weitere Menüpunkte anzeigen";

            // If one of the extra tabs just hidden is selected, the selection moves to the layout
            // tab, or to the licence tab that stands in its place until a code is registered, so a
            // collapsed tab does not stay selected.
            TabItem tabSelected = MainTabControl.SelectedItem as TabItem;
            if (!m_bTabItemsShowAll && tabSelected != null && tabSelected.Visibility == Visibility.Collapsed)
            {
                MainTabControl.SelectedItem = TabLayout.Visibility == Visibility.Visible ? TabLayout : TabLicense;
            }
        }
        /// <summary>
        /// The sender is the stamp that raised the event; deleting is handed to DeleteStamp, which
        /// asks the user first.
        /// </summary>
        private void theStamp_MyEventDeleteControl(object sender, MyImageControl.MyEventArgs02 e)
        {
            DeleteStamp((sender as MyImageControl));
        }

        /// <summary>
        /// Deleting only collapses the stamp and clears its focus; the control stays in
        /// ArrayStamps, so undo can show it again.
        /// </summary>
        private void DeleteStamp(MyImageControl theStamp)
        {
            try
            {
                if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Stempel aus der Ansicht entfernen?", "",
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    theStamp.Visibility = Visibility.Collapsed;
                    theStamp.m_bHasFocus = false;

                    // Showing the add button again lets the user place a new stamp once the
                    // current one is gone.
                    ButtonAddStamp.Visibility = Visibility.Visible;

                    // The undo snapshot is saved before UpdateActivation refreshes the editing
                    // controls for the new, unfocused state.
                    SaveUndoSettings(false);
                    UpdateActivation(false);
                }
            }
            catch (Exception ex)
            {
                AddError("DeleteStamp", ex.Message);
            }
        }

        private void theClip_MyEventDeleteControl(object sender, MyClipArtControl.MyEventArgs02 e)
        {
            DeleteClipart((sender as MyClipArtControl));
        }

        /// <summary>
        /// Works like DeleteStamp: after a yes answer the clipart is hidden and unfocused, then the
        /// undo state is saved. The add-stamp button is not touched here.
        /// </summary>
        private void DeleteClipart(MyClipArtControl theClip)
        {
            try
            {
                if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Clipart aus der Ansicht entfernen?", "",
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    theClip.Visibility = Visibility.Collapsed;
                    theClip.m_bHasFocus = false;

                    SaveUndoSettings(false);
                    UpdateActivation(false);
                }
            }
            catch (Exception ex)
            {
                AddError("DeleteClipartp", ex.Message);
            }
        }

        /// <summary>
        /// Re-centres a horizontally centred text box after its size changes, then refreshes the
        /// editing controls. It does nothing before initialisation, while controls are being
        /// updated or suppressed, or with no project loaded.
        /// </summary>
        private void theText_MyEventSizeChanged(object sender, MyTextControl.MyEventArgs02 e)
        {
            if (!m_bInitReady || !m_bUpdateControls || m_bUpdateControlsRunning || !m_bProjectLoaded)
            {
                return;
            }

            try
            {
                MyTextControl TextControl = (sender as MyTextControl);

                // The left margin is zero, so Math.Max below only keeps the computed left edge
                // from going negative.
                double dTextMarginLeft = 0;

                // Centring only applies when the page is wider than the text box; otherwise the
                // position is left as it is.
                if (TextControl.m_bCenterX && CanvasPage.Width > TextControl.m_dRTB_Width)
                {
                    double dLeft = 0;
                    // For product type 12 with card type 1 or 3, the page is handled as two
                    // halves, and the text is centred in the half its relative X position lies in.
                    if (m_nProductType.Equals((byte)12))
                    {
                        if (m_nCardType.Equals((byte)1) || m_nCardType.Equals((byte)3))
                        {
                            double dCenterXLeft = CanvasPage.Width / 2;
                            if (TextControl.m_PosXRel < 50)
                            {
                                // Left half: canvas 800, text 200 gives centre 400, so the left
                                // edge is (400 - 200) / 2 = 100 and the relative X is 100 / 800 *
                                // 100 = 12.5.
                                dLeft = Math.Max(dTextMarginLeft, (dCenterXLeft - TextControl.m_dRTB_Width) / 2);
                            }
                            else
                            {
                                // Right half: with the same numbers the left edge is 400 + 100 =
                                // 500, which is a relative X of 62.5.
                                dLeft = dCenterXLeft + ((dCenterXLeft - TextControl.m_dRTB_Width) / 2);
                            }
                            TextControl.m_PosXRel = dLeft / CanvasPage.Width * 100;
                            // Clearing m_bUpdateControls while the up-down value is set makes
                            // handlers that check this flag, including this one, skip the change.
                            // The flag is restored straight after.
                            m_bUpdateControls = false;
                            UpDownTextPosX.Value = TextControl.m_PosXRel;
                            m_bUpdateControls = true;
                            TextControl.SetPosX(dLeft);
                        }
                        else
                        {
                            // Whole-page centring: canvas 800 and text 200 give (800 - 200) / 2 =
                            // 300, which is a relative X of 37.5.
                            dLeft = Math.Max(dTextMarginLeft, (CanvasPage.Width - TextControl.m_dRTB_Width) / 2);
                            TextControl.m_PosXRel = dLeft / CanvasPage.Width * 100;
                            m_bUpdateControls = false;
                            UpDownTextPosX.Value = TextControl.m_PosXRel;
                            m_bUpdateControls = true;
                            TextControl.SetPosX(dLeft);
                        }
                    }
                    else
                    {
                        dLeft = Math.Max(dTextMarginLeft, (CanvasPage.Width - TextControl.m_dRTB_Width) / 2);
                        TextControl.m_PosXRel = dLeft / CanvasPage.Width * 100;
                        m_bUpdateControls = false;
                        UpDownTextPosX.Value = TextControl.m_PosXRel;
                        m_bUpdateControls = true;
                        TextControl.SetPosX(dLeft);
                    }
                }
                UpdateControls();
            }
            catch (Exception ex)
            {
                AddError("theText_MyEventSizeChanged", ex.Message);
            }
        }

        /// <summary>
        /// Records an undo step for text edits, except during initialisation, control updates, page
        /// changes, or with no project loaded. These are the times when text changes come from code
        /// rather than the user.
        /// </summary>
        private void theText_MyEventDataChanged(object sender, MyTextControl.MyEventArgs02 e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bProjectLoaded || m_bChangingPage)
            {
                return;
            }
            SaveUndoSettings(false);
        }
        /// <summary>
        /// When the first date control is not split, its rows for day slots 15 to 30 are copied
        /// into slots 0 to 15 of the second control. The two controls share slot 15 and the rows
        /// beyond it.
        /// </summary>
        private void m_DateControl_MyEventDataChanged(object sender, MyDateControl.MyEventArgs02 e)
        {
            if (!m_DateControl.m_bSplit)
            {
                for (int j = 0; j <= 15; j++)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        string strDate = m_DateControl.GetTextBelowDay(j + 15, i);
                        m_DateControl02.SetTextBelowDay(j, i, strDate);
                    }
                }
                SaveUndoSettings(false);
            }
        }
        /// <summary>
        /// If neither date control recorded a day click, this click landed outside a day, so the
        /// active day is cleared in both. The mouse-down handling then runs for the date control
        /// and the canvas.
        /// </summary>
        private void m_DateControl_MyEventTextBoxClicked(object sender, MyDateControl.MyEventArgs02 e)
        {
            if (!m_DateControl.m_bDayClicked && !m_DateControl02.m_bDayClicked)
            {
                m_DateControl.m_ActiveDay.m_strDay = m_DateControl02.m_ActiveDay.m_strDay = "";
            }

            SetDateControlMouseLeftButtonDown();
            SetCanvasPageMouseLeftButtonDown();
            // Both click flags are reset after handling, so the next text box click starts from
            // false.
            m_DateControl.m_bDayClicked = m_DateControl02.m_bDayClicked = false;
        }

        /// <summary>
        /// Mirror of the handler above for the second date control; only the date-control
        /// mouse-down call differs.
        /// </summary>
        private void m_DateControl02_MyEventTextBoxClicked(object sender, MyDateControl.MyEventArgs02 e)
        {
            if (!m_DateControl.m_bDayClicked && !m_DateControl02.m_bDayClicked)
            {
                m_DateControl.m_ActiveDay.m_strDay = m_DateControl02.m_ActiveDay.m_strDay = "";
            }

            SetDateControl02MouseLeftButtonDown();
            SetCanvasPageMouseLeftButtonDown();
            m_DateControl.m_bDayClicked = m_DateControl02.m_bDayClicked = false;
        }

        /// <summary>
        /// Copies the second control's slots 0 to 15 back into slots 15 to 30 of the first control,
        /// the reverse of the first control's handler. Unlike that handler, this one does not check
        /// m_bSplit.
        /// </summary>
        private void m_DateControl02_MyEventDataChanged(object sender, MyDateControl.MyEventArgs02 e)
        {
            for (int j = 0; j <= 15; j++)
            {
                for (int i = 0; i < 10; i++)
                {
                    string strDate = m_DateControl02.GetTextBelowDay(j, i);
                    m_DateControl.SetTextBelowDay(j + 15, i, strDate);
                }
            }
            SaveUndoSettings(false);
        }

        private void theRectangle_MyEventSizeChanged(object sender, MyRectangleControl.MyEventArgs02 e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
            {
                return;
            }
            UpdateControls();
        }

        /// <summary>
        /// CheckImageBlitzer runs on every size change once initialised. Only UpdateControls is
        /// skipped while an update is already running, which avoids re-entering it.
        /// </summary>
        private void theImage_MyEventSizeChanged(object sender, MyImageControl.MyEventArgs02 e)
        {
            if (!m_bInitReady)
            {
                return;
            }
            CheckImageBlitzer();
            if (!m_bUpdateControlsRunning)
            {
                UpdateControls();
            }
        }
        private void theStamp_MyEventSizeChanged(object sender, MyImageControl.MyEventArgs02 e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
            {
                return;
            }
            UpdateControls();
        }
        private void theClipOnline_MyEventSizeChanged(object sender, MyImageControl.MyEventArgs02 e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
            {
                return;
            }
            UpdateControls();
        }

        /// <summary>
        /// Data changes of online clips, stamps and cliparts save an undo step without the guards
        /// used by the text handler.
        /// </summary>
        private void theClipOnline_MyEventDataChanged(object sender, MyImageControl.MyEventArgs02 e)
        {
            SaveUndoSettings(false);
        }

        private void theStamp_MyEventDataChanged(object sender, MyImageControl.MyEventArgs02 e)
        {
            SaveUndoSettings(false);
        }

        private void theClip_MyEventSizeChanged(object sender, MyClipArtControl.MyEventArgs02 e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
            {
                return;
            }
            UpdateControls();
        }

        private void theClip_MyEventDataChanged(object sender, MyClipArtControl.MyEventArgs02 e)
        {
            SaveUndoSettings(false);
        }

        /// <summary>
        /// The text control that reports the mouse press is given focus, and its GotFocus handler
        /// then moves the focus flags over to it.
        /// </summary>
        private void theText_MyEventMouseLeftButtonDown(object sender, MyTextControl.MyEventArgs02 e)
        {
            (sender as MyTextControl)._SetFocus();
        }

        /// <summary>
        /// Makes the focused text box the only object marked as focused, then refreshes the editing
        /// controls for it.
        /// </summary>
        private void theText_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The text is found by matching m_nArrayNr against its position in ArrayTexts, so
                // the two must agree for the right box to be marked.
                int nFocused = (sender as MyTextControl).m_nArrayNr;
                m_DateControl.m_bHasFocus = false;
                m_DateControl02.m_bHasFocus = false;
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    theRectangle.m_bHasFocus = false;
                }
                foreach (MyLineControl theLine in ArrayLines)
                {
                    theLine.m_bHasFocus = false;
                }
                foreach (MyImageControl theImage in ArrayImages)
                {
                    theImage.m_bHasFocus = false;
                }
                foreach (MyImageControl theStamp in ArrayStamps)
                {
                    theStamp.m_bHasFocus = false;
                }
                foreach (MyClipArtControl theClip in ArrayClipArts)
                {
                    theClip.m_bHasFocus = false;
                }
                foreach (MyMonthThumbControl theMonthThumb in ArrayMonthThumbs)
                {
                    theMonthThumb.m_bHasFocus = false;
                }
                // The counter follows the enumeration order of ArrayTexts, so index i is the
                // position compared with nFocused.
                int i = 0;
                foreach (MyTextControl theText in ArrayTexts)
                {
                    if (nFocused == i)
                    {
                        theText.m_bHasFocus = true;
                    }
                    else
                    {
                        theText.m_bHasFocus = false;
                    }
                    i++;
                }
                // Called with true, since a text is now the active object.
                UpdateActivation(true);
            }
            catch (Exception ex)
            {
                AddError("theText_GotFocus", ex.Message);
            }
        }

        /// <summary>
        /// Exceptions from the delete path are logged through AddError rather than raised to the
        /// event source.
        /// </summary>
        private void theText_MyEventDeleteControl(object sender, MyTextControl.MyEventArgs02 e)
        {
            try
            {
                MyTextControl theText = (sender as MyTextControl);
                DeleteText(theText);
            }
            catch (Exception ex)
            {
                AddError("theText_MyEventDeleteControl", ex.Message);
            }
        }

        /// <summary>
        /// Like the other deletes: after the user agrees, the text box is only collapsed and
        /// unfocused, so it can come back through undo.
        /// </summary>
        private void DeleteText(MyTextControl theText)
        {
            try
            {
                if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Textfeld aus der Ansicht entfernen?", "",
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    theText.Visibility = Visibility.Collapsed;
                    theText.m_bHasFocus = false;

                    SaveUndoSettings(false);
                    UpdateActivation(false);
                }
            }
            catch (Exception ex)
            {
                AddError("DeleteText", ex.Message);
            }
        }

        private void theImage_MyEventDeleteControl(object sender, MyImageControl.MyEventArgs02 e)
        {
            DeleteImage((sender as MyImageControl));
        }

        /// <summary>
        /// After confirmation, clears and hides the image, then moves its stored file into the
        /// current undo step's folder. Undo can therefore restore it, and the image slot is left
        /// without a file.
        /// </summary>
        private void DeleteImage(MyImageControl theImage)
        {
            try
            {
                if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bild aus der Ansicht entfernen?", "",
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The source is cleared before hiding, so UpdateControls sees an empty,
                    // collapsed image.
                    theImage.SetSourceNull();
                    theImage.m_bHasFocus = false;

                    theImage.Visibility = Visibility.Collapsed;
                    UpdateControls();

                    using (var isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        string strIsoPath = m_strProjectName + "/" + "images" + "/";
                        string srtUndoPath = m_strProjectName + "/" + "undo" + "/";
                        string strUndoStep3 = "";
                        // The step number is zero-padded to four digits for the folder name: step
                        // 7 becomes "0007", 42 becomes "0042", 512 becomes "0512". From 1000 up to
                        // NR_OF_MAX_UNDO_STEPS it is used as is.
                        if (m_nUndoStep < 10)
                        {
                            strUndoStep3 = "000" + m_nUndoStep.ToString();
                        }
                        else if (m_nUndoStep < 100)
                        {
                            strUndoStep3 = "00" + m_nUndoStep.ToString();
                        }
                        else if (m_nUndoStep < 1000)
                        {
                            strUndoStep3 = "0" + m_nUndoStep.ToString();
                        }
                        else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                        {
                            strUndoStep3 = m_nUndoStep.ToString();
                        }
                        srtUndoPath = srtUndoPath + strUndoStep3 + "/";
                        // The undo step folder is created on demand, so the move below has a
                        // target folder.
                        if (!isoStore.DirectoryExists(srtUndoPath))
                        {
                            isoStore.CreateDirectory(srtUndoPath);
                        }

                        // The file name is built from year, month and the image's array slot
                        // without padding; month 3 and slot 2 end in "_3_2.png". The drop handler
                        // uses the same pattern.
                        string strImageName = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + theImage.m_nArrayNr.ToString() + ".png";
                        string strIso_ImageNamePath = strIsoPath + strImageName;
                        string strUndo_ImageNamePath = srtUndoPath + strImageName;
                        if (isoStore.FileExists(strIso_ImageNamePath))
                        {
                            // An older copy in the undo folder is deleted first, because the
                            // isolated-storage MoveFile throws when the destination file already
                            // exists.
                            if (isoStore.FileExists(strUndo_ImageNamePath))
                            {
                                isoStore.DeleteFile(strUndo_ImageNamePath);
                            }
                            isoStore.MoveFile(strIso_ImageNamePath, strUndo_ImageNamePath);
                        }
                    }

                    // Runs after the file move, so the saved undo step matches the image being
                    // gone.
                    SaveUndoSettings(false);
                    UpdateActivation(false);
                }
            }
            catch (Exception ex)
            {
                AddError("DeleteImage", ex.Message);
            }
        }

        /// <summary>
        /// Starting a crop makes the cropping image the only focused object. It also takes keyboard
        /// focus, and the crop expander opens to show its settings.
        /// </summary>
        private void theImage_MyEventCropStarted(object sender, MyImageControl.MyEventArgs02 e)
        {
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    theRectangle.m_bHasFocus = false;
                }
                foreach (MyLineControl theLine in ArrayLines)
                {
                    theLine.m_bHasFocus = false;
                }
                foreach (MyImageControl myi in ArrayImages)
                {
                    myi.m_bHasFocus = false;
                }
                foreach (MyImageControl myi in ArrayStamps)
                {
                    myi.m_bHasFocus = false;
                }
                foreach (MyClipArtControl myi in ArrayClipArts)
                {
                    myi.m_bHasFocus = false;
                }
                foreach (MyTextControl myi in ArrayTexts)
                {
                    myi.m_bHasFocus = false;
                }
                foreach (MyMonthThumbControl myi in ArrayMonthThumbs)
                {
                    myi.m_bHasFocus = false;
                }
                m_DateControl.m_bHasFocus = false;
                m_DateControl02.m_bHasFocus = false;
                MyImageControl theImage = (sender as MyImageControl);
                theImage.m_bHasFocus = true;
                theImage.Focus();

                // The editing controls are refreshed for the image before the crop panel is
                // expanded.
                UpdateActivation(true);

                ExpanderImageCrop.IsExpanded = true;
            }
            catch (Exception ex)
            {
                AddError("theImage_MyEventCropStarted", ex.Message);
            }
        }

        /// <summary>
        /// When a crop finishes, the start and no-crop buttons reappear and the crop shape choices
        /// are locked.
        /// </summary>
        private void theImage_MyEventCropCompleted(object sender, MyImageControl.MyEventArgs02 e)
        {
            ButtonImageStartCropping.Visibility = Visibility.Visible;
            ButtonImageNoCropping.Visibility = Visibility.Visible;
            RadioCropImage_Ellipse.IsEnabled = RadioCropImage_Rect.IsEnabled = RadioCropImage_Free.IsEnabled = false;
        }

        /// <summary>
        /// Loads a dropped file into the image slot. The previous stored image goes to the current
        /// undo folder, and the new stored image is copied into the folder for step m_nUndoStep +
        /// 1.
        /// </summary>
        private void theImage_MyEventDropCompleted(object sender, MyImageControl.MyEventArgs02 e)
        {
            try
            {
                MyImageControl theImage = (sender as MyImageControl);
                // The file must exist and decode to at least 2 by 2 pixels; otherwise an error is
                // shown and nothing in the project changes.
                if (!File.Exists(theImage.m_strFilePathNameHDD))
                {
                    MessageBox.Show("Bild kann nicht geöffnet werden.", "Fehler beim Laden", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                FileInfo file = new FileInfo(theImage.m_strFilePathNameHDD);

                using (Stream stream = file.OpenRead())
                {
                    // BitmapFrame.Create decodes the stream here only to check its size; the
                    // stream is closed when the using block ends.
                    var frame = BitmapFrame.Create(stream);
                    if (frame.PixelWidth < 2 || frame.PixelHeight < 2)
                    {
                        MessageBox.Show("Bild kann nicht geöffnet werden.", "Fehler beim Laden", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }


                // The wait cursor is shown, and DoEvents lets the window redraw it before the
                // slower storage work starts.
                Cursor = Cursors.Wait;
                DoEvents(true);

                // Same padding and move as in DeleteImage: the image being replaced is kept under
                // the current step, so undo can go back to it.
                using (var isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string strIsoPath = m_strProjectName + "/" + "images" + "/";
                    string srtUndoPath = m_strProjectName + "/" + "undo" + "/";
                    string strUndoStep3 = "";
                    if (m_nUndoStep < 10)
                    {
                        strUndoStep3 = "000" + m_nUndoStep.ToString();
                    }
                    else if (m_nUndoStep < 100)
                    {
                        strUndoStep3 = "00" + m_nUndoStep.ToString();
                    }
                    else if (m_nUndoStep < 1000)
                    {
                        strUndoStep3 = "0" + m_nUndoStep.ToString();
                    }
                    else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                    {
                        strUndoStep3 = m_nUndoStep.ToString();
                    }
                    srtUndoPath = srtUndoPath + strUndoStep3 + "/";
                    if (!isoStore.DirectoryExists(srtUndoPath))
                    {
                        isoStore.CreateDirectory(srtUndoPath);
                    }

                    string strImageName = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + theImage.m_nArrayNr.ToString() + ".png";
                    string strIso_ImageNamePath = strIsoPath + strImageName;
                    string strUndo_ImageNamePath = srtUndoPath + strImageName;
                    if (isoStore.FileExists(strIso_ImageNamePath))
                    {
                        if (isoStore.FileExists(strUndo_ImageNamePath))
                        {
                            isoStore.DeleteFile(strUndo_ImageNamePath);
                        }
                        isoStore.MoveFile(strIso_ImageNamePath, strUndo_ImageNamePath);
                    }
                }

                // This project-relative path is where SetSource is given to store the image. It
                // matches the name the undo folders use.
                string strImagePath = m_strProjectName + "/" + "images" + "/" + "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() +
                    "_" + theImage.m_nArrayNr.ToString() + ".png";

                theImage.SetSource(file, m_strProjectName, strImagePath);

                // Height left between the image's top and the canvas bottom; if the image starts
                // at or below the bottom, the method returns here.
                double dHeightRestToBottom = CanvasPage.Height - theImage.m_PosY;
                if (dHeightRestToBottom <= 0)
                {
                    return;
                }

                // The width percentage becomes pixels, and dividing by the width-to-height ratio
                // gives the image height at that width.
                double dImageWidthNew = CanvasPage.Width * Convert.ToDouble(UpDownImageWidth.Value) / 100;
                dImageWidthNew = dImageWidthNew / theImage.m_dImageSizeRatio;
                // With the ratio kept and too little room, the width shrinks to fit. For canvas
                // 800 wide, room 200, width 50 percent (400 pixels) and ratio 1.5, the height is
                // 266.7, so the width becomes 200 * 1.5 = 300, or 37.5 percent.
                if (dHeightRestToBottom < dImageWidthNew && theImage.m_bKeepImageRatio)
                {
                    double nWidthNew = dHeightRestToBottom * theImage.m_dImageSizeRatio;
                    UpDownImageWidth.Value = nWidthNew / CanvasPage.Width * 100;
                }

                using (var isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string strIsoPath = m_strProjectName + "/" + "images" + "/";
                    string srtUndoPath = m_strProjectName + "/" + "undo" + "/";
                    string strUndoStep3 = "";
                    // The new image is stored under the next step number, so that step already
                    // holds its file.
                    int nNextUndoStep = m_nUndoStep + 1;
                    if (nNextUndoStep < 10)
                    {
                        strUndoStep3 = "000" + nNextUndoStep.ToString();
                    }
                    else if (nNextUndoStep < 100)
                    {
                        strUndoStep3 = "00" + nNextUndoStep.ToString();
                    }
                    else if (nNextUndoStep < 1000)
                    {
                        strUndoStep3 = "0" + nNextUndoStep.ToString();
                    }
                    else if (nNextUndoStep < NR_OF_MAX_UNDO_STEPS)
                    {
                        strUndoStep3 = nNextUndoStep.ToString();
                    }
                    srtUndoPath = srtUndoPath + strUndoStep3 + "/";
                    if (!isoStore.DirectoryExists(srtUndoPath))
                    {
                        isoStore.CreateDirectory(srtUndoPath);
                    }

                    string strImageName = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + theImage.m_nArrayNr.ToString() + ".png";
                    string strIso_ImageNamePath = strIsoPath + strImageName;
                    string strUndo_ImageNamePath = srtUndoPath + strImageName;
                    if (isoStore.FileExists(strIso_ImageNamePath))
                    {
                        if (isoStore.FileExists(strUndo_ImageNamePath))
                        {
                            isoStore.DeleteFile(strUndo_ImageNamePath);
                        }
                        // It is copied, not moved, so the project keeps its current image while
                        // the undo folder holds its own copy.
                        isoStore.CopyFile(strIso_ImageNamePath, strUndo_ImageNamePath);
                    }
                }

            }
            catch (Exception e2)
            {
                // Any failure during loading or storage shows the system message and returns
                // before the undo save and the cursor reset below.
                MessageBox.Show("Bild kann nicht geöffnet werden. Fehlermeldung vom System:\n" +
                    e2.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Reached only on success: the undo state is saved and the wait cursor is cleared.
            SaveUndoSettings(false);
            Cursor = null;
        }
    }
}
