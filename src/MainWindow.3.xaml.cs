using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using System.IO.Packaging;
using System.Management;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Serialization;
using WinSCP;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using RadioButton = System.Windows.Controls.RadioButton;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    public partial class MainWindow : Window
    {
        #region initialization
        /// <summary>
        /// Builds the fixed pools of page controls and fills the lists, year ranges and default
        /// options. Then it loads templates, projects, notices, colours and settings, in that
        /// order.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Every later format and parse on the UI thread uses the invariant culture, so the
            // year strings compared below and any decimal text read here use the same digits and a
            // '.' decimal point whatever the user's regional settings are.
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            DoEvents(true);

            // Without isolated storage none of the setup runs. Only the error message is shown,
            // and m_bInitReady is not set.
            if (IsolatedStorageFile.IsEnabled)
            {
                // Every undo step starts with its apply flag set to false.
                for (int i = 0; i < NR_OF_MAX_UNDO_STEPS; i++)
                {
                    ArrayUndoAppplySetting.SetValue(false, i);
                }

                // Z-Index all controls
                int nZIndex = 1;

                // create Images
                //Rectangles
                for (int i = 0; i < 30; i++)
                {
                    MyRectangleControl theRectangle = new MyRectangleControl();
                    theRectangle.MyEventDeleteControl += theRectangle_MyEventDeleteControl;
                    theRectangle.MyEventSizeChanged += theRectangle_MyEventSizeChanged;
                    theRectangle.MyEventDataChanged += theRectangle_MyEventDataChanged;
                    ArrayRectangles.SetValue(theRectangle, i);
                    theRectangle.Visibility = Visibility.Hidden;
                    theRectangle.m_nZIndex = nZIndex;
                    ++nZIndex;
                }
                //Stamps
                for (int i = 0; i < 20; i++)
                {
                    MyImageControl theStamp = new MyImageControl();
                    // Each stamp carries its own slot index i within ArrayStamps.
                    theStamp.m_nArrayNr = i;
                    theStamp.MyEventDeleteControl += theStamp_MyEventDeleteControl;
                    theStamp.MyEventSizeChanged += theStamp_MyEventSizeChanged;
                    theStamp.MyEventDataChanged += theStamp_MyEventDataChanged;
                    ArrayStamps.SetValue(theStamp, i);
                    theStamp.Visibility = Visibility.Hidden;
                    theStamp.m_nZIndex = nZIndex;
                    ++nZIndex;
                }
                //ClipArts
                for (int i = 0; i < 20; i++)
                {
                    MyClipArtControl theClip = new MyClipArtControl();
                    theClip.MyEventDeleteControl += theClip_MyEventDeleteControl;
                    theClip.MyEventSizeChanged += theClip_MyEventSizeChanged;
                    theClip.MyEventDataChanged += theClip_MyEventDataChanged;
                    ArrayClipArts.SetValue(theClip, i);
                    theClip.Visibility = Visibility.Hidden;
                    theClip.m_nZIndex = nZIndex;
                    ++nZIndex;
                }
                //Lines
                for (int i = 0; i < 30; i++)
                {
                    MyLineControl theLine = new MyLineControl();
                    theLine.MyEventDeleteControl += theLine_MyEventDeleteControl;
                    theLine.MyEventDataChanged += theLine_MyEventDataChanged;
                    theLine.MyEventUpdateControls += theLine_MyEventUpdateControls;
                    ArrayLines.SetValue(theLine, i);
                    theLine.Visibility = Visibility.Hidden;
                    theLine.m_nZIndex = nZIndex;
                    ++nZIndex;
                }
                //Images  
                for (int i = 0; i < 40; i++)
                {
                    MyImageControl theImage = new MyImageControl();
                    // Each image carries its own slot index i within ArrayImages.
                    theImage.m_nArrayNr = i;
                    theImage.MyEventDeleteControl += theImage_MyEventDeleteControl;
                    theImage.MyEventSizeChanged += theImage_MyEventSizeChanged;
                    theImage.MyEventCropStarted += theImage_MyEventCropStarted;
                    theImage.MyEventCropCompleted += theImage_MyEventCropCompleted;
                    theImage.MyEventDataChanged += theImage_MyEventDataChanged;
                    theImage.MyEventDropCompleted += theImage_MyEventDropCompleted;
                    ArrayImages.SetValue(theImage, i);
                    theImage.m_nZIndex = nZIndex;
                    ++nZIndex;
                }
                //Month-Thumbs
                for (int i = 0; i < 12; i++)
                {
                    MyMonthThumbControl theMonthThumb = new MyMonthThumbControl();
                    ArrayMonthThumbs.SetValue(theMonthThumb, i);
                    theMonthThumb.MouseLeftButtonDown += theMonthThumb_MouseLeftButtonDown;
                    theMonthThumb.MyEventDeleteControl += theMonthThumb_MyEventDeleteControl;
                    theMonthThumb.MyEventDataChanged += theMonthThumb_MyEventDataChanged;
                    theMonthThumb.m_nZIndex = nZIndex;
                    ++nZIndex;
                }
                //Texts
                for (int i = 0; i < 30; i++)
                {
                    MyTextControl theText = new MyTextControl();
                    // Each text control carries its own slot index i within ArrayTexts.
                    theText.m_nArrayNr = i;
                    theText.MyEventDeleteControl += theText_MyEventDeleteControl;
                    theText.GotFocus += theText_GotFocus;
                    theText.MyEventMouseLeftButtonDown += theText_MyEventMouseLeftButtonDown;
                    theText.MyEventSizeChanged += theText_MyEventSizeChanged;
                    theText.MyEventDataChanged += theText_MyEventDataChanged;
                    ArrayTexts.SetValue(theText, i);
                    theText.m_nZIndex = nZIndex;
                    ++nZIndex;
                }
                // Date Controls
                m_DateControl.m_nZIndex = nZIndex;
                ++nZIndex;
                // This is the last pooled Z-index (184). No increment follows.
                m_DateControl02.m_nZIndex = nZIndex;

                // events of date controls
                m_DateControl.MouseLeftButtonDown += m_DateControl_MouseLeftButtonDown;
                m_DateControl.MyEventDataChanged += m_DateControl_MyEventDataChanged;
                m_DateControl.MyEventTextBoxClicked += m_DateControl_MyEventTextBoxClicked;

                m_DateControl02.MouseLeftButtonDown += m_DateControl02_MouseLeftButtonDown;
                m_DateControl02.MyEventDataChanged += m_DateControl02_MyEventDataChanged;
                m_DateControl02.MyEventTextBoxClicked += m_DateControl02_MyEventTextBoxClicked;

                // Anrede
                ComboAdresseAnrede.Items.Add("Herr");
                ComboAdresseAnrede.Items.Add("Frau");
                ComboAdresseAnrede.Items.Add("Firma");
                ComboAdresseAnrede.SelectedIndex = 0;
                ComboAdresseAnredeLief.Items.Add("Herr");
                ComboAdresseAnredeLief.Items.Add("Frau");
                ComboAdresseAnredeLief.Items.Add("Firma");
                ComboAdresseAnredeLief.SelectedIndex = 0;
                // Land
                BoxLand.Items.Add("Deutschland");
                BoxLand.Items.Add("Frankreich");
                BoxLand.Items.Add("Holland");
                BoxLand.Items.Add("Österreich");
                BoxLand.Items.Add("Schweden");
                BoxLand.Items.Add("Schweiz");
                BoxLand.SelectedIndex = 0;
                BoxLandLief.Items.Add("Deutschland");
                BoxLandLief.Items.Add("Frankreich");
                BoxLandLief.Items.Add("Holland");
                BoxLandLief.Items.Add("Österreich");
                BoxLandLief.Items.Add("Schweden");
                BoxLandLief.SelectedIndex = 0;

                // Bindungsfarbe
                ComboBindungFarbe.Items.Add("weiß");
                ComboBindungFarbe.Items.Add("schwarz");
                ComboBindungFarbe.Items.Add("silber");
                ComboBindungFarbe.SelectedIndex = 0;

                // Feiertage D
                ComboFeiertageStaat.Items.Add("Deutschland");
                ComboFeiertageStaat.Items.Add("Schweiz");
                ComboFeiertageStaat.Items.Add("Österreich");
                ComboFeiertageStaat.SelectedIndex = 0;
                ComboFeiertageLaender.Items.Add("Alle");
                ComboFeiertageLaender.Items.Add("Baden-Württemberg");
                ComboFeiertageLaender.Items.Add("Bayern");
                ComboFeiertageLaender.Items.Add("Berlin");
                ComboFeiertageLaender.Items.Add("Brandenburg");
                ComboFeiertageLaender.Items.Add("Bremen");
                ComboFeiertageLaender.Items.Add("Hamburg");
                ComboFeiertageLaender.Items.Add("Hessen");
                ComboFeiertageLaender.Items.Add("Mecklenburg-Vorpommern");
                ComboFeiertageLaender.Items.Add("Niedersachsen");
                ComboFeiertageLaender.Items.Add("Nordrhein-Westfalen");
                ComboFeiertageLaender.Items.Add("Rheinland-Pfalz");
                ComboFeiertageLaender.Items.Add("Saarland");
                ComboFeiertageLaender.Items.Add("Sachsen");
                ComboFeiertageLaender.Items.Add("Sachsen-Anhalt");
                ComboFeiertageLaender.Items.Add("Schleswig-Holstein");
                ComboFeiertageLaender.Items.Add("Thüringen");
                // Index 1 selects "Baden-Württemberg" and skips "Alle" at index 0.
                ComboFeiertageLaender.SelectedIndex = 1;
                // This runs after ComboFeiertageLaender has its items and selection, so both are
                // in place when it runs.
                GetSubdivision4Holidays();
                // Feiertage CH
                ComboFeiertageLaenderSchweiz.Items.Add("Aargau");
                ComboFeiertageLaenderSchweiz.Items.Add("Bern");
                ComboFeiertageLaenderSchweiz.Items.Add("Tessin");
                ComboFeiertageLaenderSchweiz.Items.Add("Zürich");
                ComboFeiertageLaenderSchweiz.SelectedIndex = 0;
                // Feiertage OE
                ComboFeiertageLaenderAu.Items.Add("Burgenland");
                ComboFeiertageLaenderAu.Items.Add("Kärnten");
                ComboFeiertageLaenderAu.Items.Add("Niederösterreich");
                ComboFeiertageLaenderAu.Items.Add("Oberösterreich");
                ComboFeiertageLaenderAu.Items.Add("Salzburg");
                ComboFeiertageLaenderAu.Items.Add("Steiermark");
                ComboFeiertageLaenderAu.Items.Add("Tirol");
                ComboFeiertageLaenderAu.Items.Add("Vorarlberg");
                ComboFeiertageLaenderAu.Items.Add("Wien");
                ComboFeiertageLaenderAu.SelectedIndex = 0;

                // Feiertage Month D
                ComboMonthThumbsFeiertageStaat.Items.Add("Deutschland");
                ComboMonthThumbsFeiertageStaat.Items.Add("Schweiz");
                ComboMonthThumbsFeiertageStaat.Items.Add("Österreich");
                ComboMonthThumbsFeiertageStaat.SelectedIndex = 0;

                ComboMonthThumbsFeiertageLaender.Items.Add("Alle");
                ComboMonthThumbsFeiertageLaender.Items.Add("Baden-Württemberg");
                ComboMonthThumbsFeiertageLaender.Items.Add("Bayern");
                ComboMonthThumbsFeiertageLaender.Items.Add("Berlin");
                ComboMonthThumbsFeiertageLaender.Items.Add("Brandenburg");
                ComboMonthThumbsFeiertageLaender.Items.Add("Bremen");
                ComboMonthThumbsFeiertageLaender.Items.Add("Hamburg");
                ComboMonthThumbsFeiertageLaender.Items.Add("Hessen");
                ComboMonthThumbsFeiertageLaender.Items.Add("Mecklenburg-Vorpommern");
                ComboMonthThumbsFeiertageLaender.Items.Add("Niedersachsen");
                ComboMonthThumbsFeiertageLaender.Items.Add("Nordrhein-Westfalen");
                ComboMonthThumbsFeiertageLaender.Items.Add("Rheinland-Pfalz");
                ComboMonthThumbsFeiertageLaender.Items.Add("Saarland");
                ComboMonthThumbsFeiertageLaender.Items.Add("Sachsen");
                ComboMonthThumbsFeiertageLaender.Items.Add("Sachsen-Anhalt");
                ComboMonthThumbsFeiertageLaender.Items.Add("Schleswig-Holstein");
                ComboMonthThumbsFeiertageLaender.Items.Add("Thüringen");
                // Index 1 selects "Baden-Württemberg" and skips "Alle" at index 0.
                ComboMonthThumbsFeiertageLaender.SelectedIndex = 1;
                // Feiertage Month CH
                ComboMonthThumbsFeiertageLaenderSchweiz.Items.Add("Aargau");
                ComboMonthThumbsFeiertageLaenderSchweiz.Items.Add("Bern");
                ComboMonthThumbsFeiertageLaenderSchweiz.Items.Add("Tessin");
                ComboMonthThumbsFeiertageLaenderSchweiz.Items.Add("Zürich");
                ComboMonthThumbsFeiertageLaenderSchweiz.SelectedIndex = 0;
                // Feiertage Month OE
                ComboMonthThumbsFeiertageLaenderAu.Items.Add("Burgenland");
                ComboMonthThumbsFeiertageLaenderAu.Items.Add("Kärnten");
                ComboMonthThumbsFeiertageLaenderAu.Items.Add("Niederösterreich");
                ComboMonthThumbsFeiertageLaenderAu.Items.Add("Oberösterreich");
                ComboMonthThumbsFeiertageLaenderAu.Items.Add("Salzburg");
                ComboMonthThumbsFeiertageLaenderAu.Items.Add("Steiermark");
                ComboMonthThumbsFeiertageLaenderAu.Items.Add("Tirol");
                ComboMonthThumbsFeiertageLaenderAu.Items.Add("Vorarlberg");
                ComboMonthThumbsFeiertageLaenderAu.Items.Add("Wien");
                ComboMonthThumbsFeiertageLaenderAu.SelectedIndex = 0;

                // Photo-Frames
                ListImageFramesThumbs.SelectedIndex = 0;


                // Year
                DateTime dt = DateTime.Now;
                // Months 1 to 5 default to the current year Y, and June onward defaults to Y + 1.
                // For example, May of year Y gives Y, and June of year Y gives Y + 1. All four
                // year fields are set to that value.
                if (dt.Month < 6)
                    m_nYear = m_nYearCover = m_nYearDefault = m_nYearDefault = dt.Year;
                else
                    m_nYear = m_nYearCover = m_nYearDefault = m_nYearDefault = dt.Year + 1;
                // The countdown year is always the current year, even when the default year has
                // moved to the next one.
                m_nYearCountdown = dt.Year;

                int nStartYear = 2020;
                int nEndYear = 2050;

                // The range is inclusive, giving 31 entries (2020 to 2050) in each of the four
                // year combos.
                for (int i = nStartYear; i <= nEndYear; i++)
                {
                    // Each combo box gets its own ComboBoxItem. A WPF element can have only one
                    // logical parent, so adding the same instance to a second ItemsControl throws
                    // InvalidOperationException.
                    ComboBoxItem xcb = new ComboBoxItem();
                    xcb.Content = i.ToString();
                    ComboYear.Items.Add(xcb);

                    ComboBoxItem xcb2 = new ComboBoxItem();
                    xcb2.Content = i.ToString();
                    ComboYearSaveAsImage.Items.Add(xcb2);

                    ComboBoxItem xcb3 = new ComboBoxItem();
                    xcb3.Content = i.ToString();
                    ComboMonthThumbSelectYear.Items.Add(xcb3);

                    ComboBoxItem xcb4 = new ComboBoxItem();
                    xcb4.Content = i.ToString();
                    ComboYearOverview.Items.Add(xcb4);
                }

                // The match is by string, against the same ToString() output used to fill the
                // list. A default year outside 2020–2050 matches nothing and leaves the selection
                // unchanged.
                foreach (ComboBoxItem xcb in ComboYear.Items)
                {
                    if (xcb.Content.ToString().Equals(m_nYearDefault.ToString()))
                    {
                        ComboYear.SelectedItem = xcb;
                        break;
                    }
                }

                foreach (ComboBoxItem xcb in ComboYearSaveAsImage.Items)
                {
                    if (xcb.Content.ToString().Equals(m_nYearDefault.ToString()))
                    {
                        ComboYearSaveAsImage.SelectedItem = xcb;
                        break;
                    }
                }

                foreach (ComboBoxItem xcb in ComboMonthThumbSelectYear.Items)
                {
                    if (xcb.Content.ToString().Equals(m_nYearDefault.ToString()))
                    {
                        ComboMonthThumbSelectYear.SelectedItem = xcb;
                        break;
                    }
                }

                foreach (ComboBoxItem cmbItem in ComboYearOverview.Items)
                {
                    if (cmbItem.Content.ToString().Equals(m_nYearDefault.ToString()))
                    {
                        ComboYearOverview.SelectedItem = cmbItem;
                        break;
                    }
                }

                // The up-down controls use the same bounds as the year combos, so order and
                // conversion years stay inside the listed range.
                RadioOrderYearStart.Minimum = nStartYear;
                RadioOrderYearStart.Maximum = nEndYear;
                RadioOrderYearEnd.Minimum = nStartYear;
                RadioOrderYearEnd.Maximum = nEndYear;
                RadioOrderYearCover.Minimum = nStartYear;
                RadioOrderYearCover.Maximum = nEndYear;
                UpDownConvertYear_SourceYear.Minimum = nStartYear;
                UpDownConvertYear_SourceYear.Maximum = nEndYear;
                UpDownConvertYear_DestYear.Minimum = nStartYear;
                UpDownConvertYear_DestYear.Maximum = nEndYear;

                // Fonts
                ButtonImageStartCropping_Symbol.Text = "\"";
                ButtonImageNoCropping_Symbol.Text = "r";

                // Clear/Untergrund-Stempel
                ComboStampText.SelectedIndex = 0;
                RadioLief01.IsChecked = true;
                UpdateTabAnschrift();

                // Generate PVC
                RadioUploadPNG.IsChecked = true;
                RadioWandkalender.IsChecked = true;
                RadioCollage_SyriRelSize.IsChecked = true;

                RadioCropImage_Free.IsChecked = true;


                //Templates
                NewPage_LayoutTemplate.IsChecked = true;
                NewPageCalendar_LayoutTemplate.IsChecked = true;
                RadioTextBelowDaysColor_AsDays.IsChecked = true;

                RadioImagesOnline_ThemaStandard.IsChecked = true;

                RadioPVCTemplate_Calendar.IsChecked = true;

                RadioUploadServer01.IsChecked = true;

                // Format Innen
                RadioFormateInch.IsChecked = true;

                // Format Innen
                RadioFormateInch_OpenedProduct.IsChecked = true;

                RadioPrintFit.IsChecked = true;

                m_TimerAfterXML.Interval = new TimeSpan(0, 0, 0, 3, 0); // set to 3sec for using it later
                // The timer is only configured and wired here and is not started.
                m_TimerAfterXML.Tick += m_TimerAfterXML_Tick;

                m_TimerShowInfo.Interval = new TimeSpan(0, 0, 0, 2, 0); // set to 2sec for using it later
                m_TimerShowInfo.Tick += m_TimerShowInfo_Tick;

                // Lineal + Smartguide
                Panel.SetZIndex(m_RulerH, 198);
                // The rulers (198, 199) and smart guides (200, 201) sit above every pooled
                // control, whose highest index is 184. The guides are drawn above the rulers.
                Panel.SetZIndex(m_RulerV, 199);

                m_SmartGuideV.Background = new SolidColorBrush(Colors.DeepPink);
                m_SmartGuideV.Opacity = 0.6;
                m_SmartGuideV.Cursor = Cursors.SizeWE;
                m_SmartGuideV.DragDelta += theSmartGuideV_DragDelta;
                m_SmartGuideV.MouseMove += M_SmartGuideV_MouseMove;
                Panel.SetZIndex(m_SmartGuideV, 200);
                // The vertical guide is pinned to the top edge. It is dragged horizontally only,
                // matching its SizeWE cursor.
                Canvas.SetTop(m_SmartGuideV, 0);

                m_SmartGuideH.Background = new SolidColorBrush(Colors.DeepPink);
                m_SmartGuideH.Opacity = 0.6;
                m_SmartGuideH.Cursor = Cursors.SizeNS;
                m_SmartGuideH.DragDelta += theSmartGuideH_DragDelta;
                m_SmartGuideH.MouseMove += M_SmartGuideH_MouseMove;
                Panel.SetZIndex(m_SmartGuideH, 201);
                // The horizontal guide is pinned to the left edge. It is dragged vertically only,
                // matching its SizeNS cursor.
                Canvas.SetLeft(m_SmartGuideH, 0);

                //Page-Format
                CanvasBinding.Width = CanvasPage.Width = m_RectangleBG.Width = m_sizePage.Width;
                CanvasPage.Height = m_RectangleBG.Height = m_sizePage.Height;
                m_BG_Border.Width = m_sizePage.Width;
                m_BG_Border.Height = m_sizePage.Height;

                // Version
                m_strVersion = m_bIs32Bit ? "32-Bit-Version 2.0.1.64 vom 29.09.2023" : "64-Bit-Version 2.0.1.65 vom 23.11.2023";
                TextVersionInfoGUI.Text = m_strVersion;

                // load Forms
                CopyTemplates2IS();

                // Get Existing Projects
                GetExistingProjects(true);

                // ExpertenModus
                SetExpertenModus(true);

                // Broadcast
                GetBroadcastMessage();

                // Get Avail IS
                GetAvailableIS();

                GetSelfDefinedColors();

                GetSettings();

                CheckProjektAutoFolderOnStartup();

                // This is set only after every step above has returned. If any call in this block
                // throws, the flag is not set.
                m_bInitReady = true;
            }
            else
            {
                MessageBox.Show(Application.Current.MainWindow, "Isolierter Speicher für .NET Framework-Anwendungen nicht aktiviert", "", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Applies the stored user settings to the check boxes, the auto-export panel and every
        /// pooled image control.
        /// </summary>
        private void GetSettings()
        {
            try
            {
                bool bValue = Designer.Properties.Settings.Default.IgnoreColorProfile;
                Check_IgnoreColorProfile.IsChecked = bValue;
                // This needs ArrayImages filled, so it runs after the pool loops. Every slot is
                // cast to MyImageControl, and a null slot or another type throws into the catch
                // below.
                foreach (Object o in ArrayImages)
                {
                    MyImageControl theImage = (MyImageControl)o;
                    theImage.m_bIgnoreColorProfile = bValue;
                }

                CheckExportProjektAuto.IsChecked = Designer.Properties.Settings.Default.AutoExport;
                // The folder panel is shown only while auto export is on. Otherwise it is
                // collapsed and takes no layout space.
                if (Designer.Properties.Settings.Default.AutoExport)
                    PanelExportProjektAutoFolder.Visibility = Visibility.Visible;
                else
                    PanelExportProjektAutoFolder.Visibility = Visibility.Collapsed;

                TextExportProjektAutoFolder.Text = Designer.Properties.Settings.Default.AutoExportFolder;

                CheckProjektAutoFolder();
            }
            catch (Exception ex)
            {
                // Failures are shown and swallowed, so startup continues. Any step after the
                // failing line in the try block, including CheckProjektAutoFolder, is skipped.
                MessageBox.Show(Application.Current.MainWindow, "Ausnahme in GetSettings.\nFehlerbeschreibung: " + ex.Message);
            }
        }
        /// <summary>
        /// Downloads the notice text and shows the broadcast panel only when the text is longer
        /// than two characters.
        /// </summary>
        private void GetBroadcastMessage()
        {
            try
            {
                // ServicePointManager settings are process-wide, so TLS 1.2 and Expect100Continue
                // apply to every later WebClient connection as well.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                string sContent = "";
                using (WebClient client = new WebClient())
                {
                    string sURL = "https://www.calendar-vendor.example/broadcast/dew.txt";
                    using (Stream stream = client.OpenRead(sURL))
                    {
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            string sLine = "";
                            while ((sLine = sr.ReadLine()) != null)
                            {
                                sContent += sLine + "\n";
                            }
                        }
                    }
                }
                // Each line is stored with a trailing "\n", so a single one-character line gives
                // length 2 and stays hidden. An empty response also leaves the panel hidden.
                if (sContent.Length > 2)
                {
                    PanelBroadcast.Visibility = Visibility.Visible;
                    TextBroadcast.Text = sContent;
                }
            }
            catch (Exception ex)
            {
                // A download or read failure is swallowed. The broadcast panel keeps its state and
                // startup continues.
                string msg = ex.Message;
            }
        }

        private void BroadcastHide_Click(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the panel's layout space, unlike Collapsed.
            PanelBroadcast.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Fills ArrayPrices from the downloaded list, one non-short line per slot, up to
        /// NR_OF_MAX_PRICES.
        /// </summary>
        private bool GetPriceList()
        {
            bool bRet = false;
            try
            {
                // Every slot is replaced with a new MyPrice first. Slots beyond the last line read
                // therefore hold default objects, not entries from an earlier call.
                for (int i = 0; i < NR_OF_MAX_PRICES; i++)
                {
                    MyPrice theNewPrice = new MyPrice();
                    ArrayPrices.SetValue(theNewPrice, i);
                }

                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                using (WebClient client = new WebClient())
                {
                    string sURL = "https://www.calendar-vendor.example/preise/kalender.txt";
                    using (Stream stream = client.OpenRead(sURL))
                    {
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            string sLine = "";
                            int i = 0;
                            while ((sLine = sr.ReadLine()) != null)
                            {
                                // Once NR_OF_MAX_PRICES slots are filled, the next line of any
                                // length shows the warning once and ends reading. The first
                                // NR_OF_MAX_PRICES entries are kept.
                                if (i.Equals(NR_OF_MAX_PRICES))
                                {
                                    MessageBox.Show(Application.Current.MainWindow, "Maximale Anzahl Preise erreicht", "Warnung", MessageBoxButton.OK, MessageBoxImage.Warning);
                                    break;
                                }
                                // Lines of two characters or fewer are skipped and do not use up a
                                // slot, so blank separator lines leave no gaps in ArrayPrices.
                                if (sLine.Length > 2)
                                {
                                    MyPrice theNewPrice;
                                    theNewPrice = (MyPrice)ArrayPrices.GetValue(i);
                                    theNewPrice.SetPrice(sLine);
                                    ++i;
                                }
                            }
                        }
                    }
                }
                // True only when the whole download was read without an exception. On failure the
                // slots may be partly filled.
                bRet = true;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            return bRet;
        }

        /// <summary>
        /// Looks up the price for a format name in ArrayPrices.
        /// </summary>
        private Decimal GetPriceFromList(string strFormat)
        {
            // 0 is returned both when no entry matches strFormat and when reading fails, so
            // callers cannot tell a missing format from a zero price.
            Decimal decRetPrice = 0;
            try
            {
                foreach (MyPrice thePrice in ArrayPrices)
                {
                    // The first matching slot wins. Any later duplicate of the same format is
                    // ignored.
                    if (thePrice.GetFormat().Equals(strFormat))
                    {
                        decRetPrice = thePrice.GetPrice();
                        break;
                    }
                } // foreach
            }
            catch (Exception ex)
            {
                // Exceptions are reported here and not rethrown, so the caller still gets 0.
                MessageBox.Show(Application.Current.MainWindow, "Fehler beim Lesen des Preises:\n" + strFormat + "\n" + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return decRetPrice;
        }
        #endregion
    }
}
