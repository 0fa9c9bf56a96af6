/*
 * Runs the designer window's startup and a few settings helpers. On load, UserControl_Loaded gates
 * the tabs by the stored licence flag. If isolated storage is enabled, it then creates fixed pools
 * of rectangle, stamp, clip-art, line, image, month-thumbnail and text controls wired to the
 * window's handlers, fills the lookup combos, sets default years and options, and prepares timers,
 * rulers and smart guides. It then runs the remaining loading steps before setting m_bInitReady.
 * GetSettings and SetAdvanced_ImageSettings move the ignore-colour-profile flag between saved
 * settings, its check box and every pooled image control, in opposite directions, while AddFonts
 * fills the font list from the installed families up to a cap that depends on m_bIs32Bit.
 */
using System;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Runs once the window has loaded and does all startup in a fixed order: tab gating first,
        /// then, only when isolated storage is enabled, building the element pools, filling the
        /// lookup lists, choosing default years and options, preparing timers, rulers and guides,
        /// and finally loading templates, projects and settings. When isolated storage is disabled,
        /// only an error box appears and none of that later work happens.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets the invariant culture on the UI thread only, so numbers and dates formatted or
            // parsed on this thread later, such as the year strings built below, follow the same
            // rules on every machine.
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // Until the licence code is registered (ButtonLicenseRegister_Click stores IsX86 and
            // then shows the layout and expert tabs and hides its own), only the licence tab is
            // offered in their place, whether or not isolated storage is available. The gate is
            // set before DoEvents, so the layout tab takes no click while pending work runs.
            TabLicense.Visibility = Designer.Properties.Settings.Default.IsX86 ? Visibility.Collapsed : Visibility.Visible;
            // The chained assignment gives the layout and expert tabs the same visibility, which
            // is always the opposite of the licence tab's.
            TabLayout.Visibility = TabExperte.Visibility = Designer.Properties.Settings.Default.IsX86 ? Visibility.Visible : Visibility.Collapsed;
            // Selecting the licence tab explicitly makes it the active tab when the other two are
            // collapsed.
            if (!Designer.Properties.Settings.Default.IsX86) TabLicense.IsSelected = true;
            DoEvents(true);
            // When this is false, m_bInitReady is not set here, and no control pool, combo list,
            // timer handler or guide setup is created.
            if (IsolatedStorageFile.IsEnabled == true)
            {
                int nZIndex, nYearStart, nYearEnd;
                // Resets each of the NR_OF_MAX_UNDO_STEPS undo flags to false before any editing
                // can record one.
                for (int i = 0; i < NR_OF_MAX_UNDO_STEPS; i++)
                {
                    ArrayUndoAppplySetting.SetValue(false, i);
                }
                nZIndex = 1;
                // Controls are created once here and stored by index in their pool; this pool and
                // the next three start collapsed, so a page shows only the slots it uses and no
                // such control has to be created later.
                for (int i = 0; i < 30; i++)
                {
                    MyRectangleControl MyControl = new MyRectangleControl();
                    MyControl.MyEventDeleteControl += new EventHandler<MyRectangleControl.MyEventArgs02>(theRectangle_MyEventDeleteControl);      // Delete control
                    MyControl.MyEventSizeChanged += new EventHandler<MyRectangleControl.MyEventArgs02>(theRectangle_MyEventSizeChanged);          // After Resize for e.g. update of Smart Guides
                    MyControl.MyEventDataChanged += new EventHandler<MyRectangleControl.MyEventArgs02>(theRectangle_MyEventDataChanged);          // Changes are done
                    ArrayRectangles.SetValue(MyControl, i);
                    MyControl.Visibility = Visibility.Collapsed;
                    MyControl.m_nZIndex = nZIndex++;
                }
                for (int i = 0; i < 20; i++)
                {
                    // Stamps use the same control class as images but a separate pool with their
                    // own theStamp_ handlers; m_nArrayNr restarts at 0 in every pool, so an index
                    // alone does not tell a stamp from an image.
                    MyImageControl MyControl = new MyImageControl();
                    MyControl.m_nArrayNr = i;
                    MyControl.MyEventDeleteControl += new EventHandler<MyImageControl.MyEventArgs02>(theStamp_MyEventDeleteControl);                 // Delete control
                    MyControl.MyEventSizeChanged += new EventHandler<MyImageControl.MyEventArgs02>(theStamp_MyEventSizeChanged);                     // After Resize for e.g. update of Smart Guides
                    MyControl.MyEventDataChanged += new EventHandler<MyImageControl.MyEventArgs02>(theStamp_MyEventDataChanged);                     // Changes are done
                    ArrayStamps.SetValue(MyControl, i);
                    MyControl.Visibility = Visibility.Collapsed;
                    MyControl.m_nZIndex = nZIndex++;
                }
                for (int i = 0; i < 20; i++)
                {
                    MyClipArtControl MyControl = new MyClipArtControl();
                    MyControl.MyEventDeleteControl += new EventHandler<MyClipArtControl.MyEventArgs02>(theClip_MyEventDeleteControl);                 // Delete control
                    MyControl.MyEventSizeChanged += new EventHandler<MyClipArtControl.MyEventArgs02>(theClip_MyEventSizeChanged);                     // After Resize for e.g. update of Smart Guides
                    MyControl.MyEventDataChanged += new EventHandler<MyClipArtControl.MyEventArgs02>(theClip_MyEventDataChanged);                     // Changes are done
                    ArrayClipArts.SetValue(MyControl, i);
                    MyControl.Visibility = Visibility.Collapsed;
                    MyControl.m_nZIndex = nZIndex++;
                }
                for (int i = 0; i < 30; i++)
                {
                    // Lines subscribe to no size event, but they raise an update request that the
                    // window handles in theLine_MyEventUpdateControls.
                    MyLineControl MyControl = new MyLineControl();
                    MyControl.MyEventDeleteControl += new EventHandler<MyLineControl.MyEventArgs02>(theLine_MyEventDeleteControl);      // Delete control
                    MyControl.MyEventDataChanged += new EventHandler<MyLineControl.MyEventArgs02>(theLine_MyEventDataChanged);          // Changes are done
                    MyControl.MyEventUpdateControls += new EventHandler<MyLineControl.MyEventArgs02>(theLine_MyEventUpdateControls);          // Update Controls at parent
                    ArrayLines.SetValue(MyControl, i);
                    MyControl.Visibility = Visibility.Collapsed;
                    MyControl.m_nZIndex = nZIndex++;
                }
                for (int i = 0; i < 40; i++)
                {

                    // Image controls carry the most events, including crop start, crop end and
                    // drop; unlike the four pools above, this loop leaves their visibility as
                    // created.
                    MyImageControl MyControl = new MyImageControl();
                    MyControl.m_nArrayNr = i;
                    MyControl.MyEventDeleteControl += new EventHandler<MyImageControl.MyEventArgs02>(theImage_MyEventDeleteControl);                 // Delete control
                    MyControl.MyEventSizeChanged += new EventHandler<MyImageControl.MyEventArgs02>(theImage_MyEventSizeChanged);                     // After Resize for e.g. update of Smart Guides
                    MyControl.MyEventCropStarted += new EventHandler<MyImageControl.MyEventArgs02>(theImage_MyEventCropStarted);                      // Start Cropping
                    MyControl.MyEventCropCompleted += new EventHandler<MyImageControl.MyEventArgs02>(theImage_MyEventCropCompleted);                  // Cropping is done
                    MyControl.MyEventDataChanged += new EventHandler<MyImageControl.MyEventArgs02>(theImage_MyEventDataChanged);                     // Changes are done
                    MyControl.MyEventDropCompleted += new EventHandler<MyImageControl.MyEventArgs02>(theImage_MyEventDropCompleted);                  // Image dragged to Image Control
                    ArrayImages.SetValue(MyControl, i);
                    MyControl.m_nZIndex = nZIndex++;
                }
                for (int i = 0; i < 12; i++)
                {
                    // Month thumbnails get no m_nArrayNr and also listen to the plain WPF
                    // left-button event for clicks.
                    MyMonthThumbControl MyControl = new MyMonthThumbControl();
                    ArrayMonthThumbs.SetValue(MyControl, i);
                    MyControl.MouseLeftButtonDown += new MouseButtonEventHandler(theMonthThumb_MouseLeftButtonDown);                     // Click
                    MyControl.MyEventDeleteControl += new EventHandler<MyMonthThumbControl.MyEventArgs02>(theMonthThumb_MyEventDeleteControl);      // Delete control
                    MyControl.MyEventDataChanged += new EventHandler<MyMonthThumbControl.MyEventArgs02>(theMonthThumb_MyEventDataChanged);          // Changes are done
                    MyControl.m_nZIndex = nZIndex++;
                }
                for (int i = 0; i < 30; i++)
                {
                    // Text controls listen both to WPF focus and to their own left-click event, in
                    // addition to the delete, size and data events shared with other pools.
                    MyTextControl MyControl = new MyTextControl();
                    MyControl.m_nArrayNr = i;
                    MyControl.MyEventDeleteControl += new EventHandler<MyTextControl.MyEventArgs02>(theText_MyEventDeleteControl);      // Delete control
                    MyControl.GotFocus += new RoutedEventHandler(theText_GotFocus);
                    MyControl.MyEventMouseLeftButtonDown += new EventHandler<MyTextControl.MyEventArgs02>(theText_MyEventMouseLeftButtonDown);       // Left Click
                    MyControl.MyEventSizeChanged += new EventHandler<MyTextControl.MyEventArgs02>(theText_MyEventSizeChanged);          // After Resize for e.g. update of Smart Guides
                    MyControl.MyEventDataChanged += new EventHandler<MyTextControl.MyEventArgs02>(theText_MyEventDataChanged);          // Changes are done
                    ArrayTexts.SetValue(MyControl, i);
                    MyControl.m_nZIndex = nZIndex++;
                }
                // Post-increment gives the first date control 183 and leaves 184 for the second,
                // so the second date control holds the highest number of all pooled and fixed
                // elements.
                m_DateControl.m_nZIndex = nZIndex++;
                m_DateControl02.m_nZIndex = nZIndex;
                // Both date controls are fixed fields rather than pooled slots, and each gets its
                // own set of three handlers.
                m_DateControl.MouseLeftButtonDown += new MouseButtonEventHandler(m_DateControl_MouseLeftButtonDown);
                m_DateControl.MyEventDataChanged += new EventHandler<MyDateControl.MyEventArgs02>(m_DateControl_MyEventDataChanged);
                m_DateControl.MyEventTextBoxClicked += new EventHandler<MyDateControl.MyEventArgs02>(m_DateControl_MyEventTextBoxClicked);
                m_DateControl02.MouseLeftButtonDown += new MouseButtonEventHandler(m_DateControl02_MouseLeftButtonDown);
                m_DateControl02.MyEventDataChanged += new EventHandler<MyDateControl.MyEventArgs02>(m_DateControl02_MyEventDataChanged);
                m_DateControl02.MyEventTextBoxClicked += new EventHandler<MyDateControl.MyEventArgs02>(m_DateControl02_MyEventTextBoxClicked);

                // The billing and delivery salutation lists hold the same three entries and each
                // starts on the first.
                ComboAdresseAnrede.Items.Add("Herr");
                ComboAdresseAnrede.Items.Add("Frau");
                ComboAdresseAnrede.Items.Add("Firma");
                ComboAdresseAnrede.SelectedIndex = 0;
                ComboAdresseAnredeLief.Items.Add("Herr");
                ComboAdresseAnredeLief.Items.Add("Frau");
                ComboAdresseAnredeLief.Items.Add("Firma");
                ComboAdresseAnredeLief.SelectedIndex = 0;
                // The billing and delivery country lists each start on their first entry.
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
                // The binding colour list starts on its first entry.
                ComboBindungFarbe.Items.Add("weiß");
                ComboBindungFarbe.Items.Add("schwarz");
                ComboBindungFarbe.Items.Add("silber");
                ComboBindungFarbe.SelectedIndex = 0;
                // The holiday country list sets which regional list applies; each regional list
                // below gets its own default.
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
                // Index 1 skips the leading "Alle" entry, so the first named state is preselected
                // rather than all states.
                ComboFeiertageLaender.SelectedIndex = 1;
                ComboFeiertageLaenderSchweiz.Items.Add("Aargau");
                ComboFeiertageLaenderSchweiz.Items.Add("Bern");
                ComboFeiertageLaenderSchweiz.Items.Add("Tessin");
                ComboFeiertageLaenderSchweiz.Items.Add("Zürich");
                ComboFeiertageLaenderSchweiz.SelectedIndex = 0;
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
                // The month-thumbnail holiday lists repeat the main holiday lists entry for entry
                // with the same default selections, so both sets start on identical regions.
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
                ComboMonthThumbsFeiertageLaender.SelectedIndex = 1;
                ComboMonthThumbsFeiertageLaenderSchweiz.Items.Add("Aargau");
                ComboMonthThumbsFeiertageLaenderSchweiz.Items.Add("Bern");
                ComboMonthThumbsFeiertageLaenderSchweiz.Items.Add("Tessin");
                ComboMonthThumbsFeiertageLaenderSchweiz.Items.Add("Zürich");
                ComboMonthThumbsFeiertageLaenderSchweiz.SelectedIndex = 0;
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

                // Called only after every holiday combo, main and month-thumbnail, has its items
                // and a selection.
                GetSubdivision4Holidays();

                ListImageFramesThumbs.SelectedIndex = 0;

                // Months 1 to 5 default to the current year Y, and June onward defaults to Y + 1; the
                // countdown year is always the current year. The default must lie in 2020 to 2050,
                // or the selection loops below find no match and leave the year combos unselected.
                DateTime dt = DateTime.Now;
                // Worked example: in month 5 of year Y the default is Y, in month 6 it is Y + 1,
                // while m_nYearCountdown stays Y in both cases.
                if (dt.Month < 6)
                    m_nYear = m_nYearCover = m_nYearDefault = m_nYearDefault = dt.Year;
                else
                    m_nYear = m_nYearCover = m_nYearDefault = m_nYearDefault = dt.Year + 1;
                m_nYearCountdown = dt.Year;
                nYearStart = 2020;
                nYearEnd = 2050;
                // Each pass makes four separate items because a WPF element can have only one
                // logical parent, so one ComboBoxItem cannot be shared across the four combos;
                // each combo ends with 31 entries.
                for (int i = nYearStart; i <= nYearEnd; i++)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = i.ToString();
                    ComboYear.Items.Add(item);
                    ComboBoxItem item02 = new ComboBoxItem();
                    item02.Content = i.ToString();
                    ComboYearSaveAsImage.Items.Add(item02);
                    ComboBoxItem item03 = new ComboBoxItem();
                    item03.Content = i.ToString();
                    ComboMonthThumbSelectYear.Items.Add(item03);
                    ComboBoxItem item04 = new ComboBoxItem();
                    item04.Content = i.ToString();
                    ComboYearOverview.Items.Add(item04);
                }
                // The search matches item text against the default year as a string and stops at
                // the first hit; the same search is repeated for each of the four combos.
                foreach (ComboBoxItem item in ComboYear.Items)
                {
                    if (item.Content.ToString().Equals(m_nYearDefault.ToString()))
                    {
                        ComboYear.SelectedItem = item;
                        break;
                    }
                }
                foreach (ComboBoxItem item in ComboYearSaveAsImage.Items)
                {
                    if (item.Content.ToString().Equals(m_nYearDefault.ToString()))
                    {
                        ComboYearSaveAsImage.SelectedItem = item;
                        break;
                    }
                }
                foreach (ComboBoxItem item in ComboMonthThumbSelectYear.Items)
                {
                    if (item.Content.ToString().Equals(m_nYearDefault.ToString()))
                    {
                        ComboMonthThumbSelectYear.SelectedItem = item;
                        break;
                    }
                }
                foreach (ComboBoxItem item in ComboYearOverview.Items)
                {
                    if (item.Content.ToString().Equals(m_nYearDefault.ToString()))
                    {
                        ComboYearOverview.SelectedItem = item;
                        break;
                    }
                }
                // The order and conversion year fields get the same 2020 to 2050 bounds as the
                // combos, so every year input offers the same range.
                RadioOrderYearStart.Minimum = nYearStart;
                RadioOrderYearStart.Maximum = nYearEnd;
                RadioOrderYearEnd.Minimum = nYearStart;
                RadioOrderYearEnd.Maximum = nYearEnd;
                RadioOrderYearCover.Minimum = nYearStart;
                RadioOrderYearCover.Maximum = nYearEnd;
                UpDownConvertYear_SourceYear.Minimum = nYearStart;
                UpDownConvertYear_SourceYear.Maximum = nYearEnd;
                UpDownConvertYear_DestYear.Minimum = nYearStart;
                UpDownConvertYear_DestYear.Maximum = nYearEnd;

                ButtonImageStartCropping_Symbol.Text = "\"";
                ButtonImageNoCropping_Symbol.Text = "r";
                // The stamp text list starts on its first entry.
                ComboStampText.SelectedIndex = 0;

                // RadioLief01 is checked before UpdateTabAnschrift runs, so that method sees this
                // choice when it updates the address tab.
                RadioLief01.IsChecked = true;
                UpdateTabAnschrift();
                // The remaining radio buttons each set one option group to its starting choice.
                RadioUploadPNG.IsChecked = true;
                RadioWandkalender.IsChecked = true;
                RadioCollage_SyriRelSize.IsChecked = true;
                RadioCropImage_Free.IsChecked = true;
                NewPage_LayoutTemplate.IsChecked = true;
                NewPageCalendar_LayoutTemplate.IsChecked = true;
                RadioTextBelowDaysColor_AsDays.IsChecked = true;
                RadioImagesOnline_ThemaStandard.IsChecked = true;
                RadioPVCTemplate_Calendar.IsChecked = true;
                RadioUploadServer01.IsChecked = true;
                RadioFormateInch.IsChecked = true;
                RadioFormateInch_OpenedProduct.IsChecked = true;
                RadioPrintFit.IsChecked = true;

                // Both timers only get an interval and a tick handler here, 3 seconds and 2
                // seconds; neither is started in this method.
                m_TimerAfterXML.Interval = new TimeSpan(0, 0, 0, 3, 0);
                m_TimerAfterXML.Tick += new EventHandler(m_TimerAfterXML_Tick);
                m_TimerShowInfo.Interval = new TimeSpan(0, 0, 0, 2, 0);
                m_TimerShowInfo.Tick += new EventHandler(m_TimerShowInfo_Tick);

                // The rulers get z 198 and 199 and the guides 200 and 201, all above the 184 given
                // to the last date control, with the horizontal guide topmost.
                Panel.SetZIndex(m_RulerH, 198);
                Panel.SetZIndex(m_RulerV, 199);
                // The vertical guide is a translucent pink strip with a left-right resize cursor,
                // pinned to the top edge; dragging it raises DragDelta, which
                // theSmartGuideV_DragDelta handles.
                m_SmartGuideV.Background = new SolidColorBrush(System.Windows.Media.Colors.DeepPink);
                m_SmartGuideV.Opacity = 0.6;
                m_SmartGuideV.Cursor = Cursors.SizeWE;
                m_SmartGuideV.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(theSmartGuideV_DragDelta);
                m_SmartGuideV.MouseMove += new MouseEventHandler(M_SmartGuideV_MouseMove);
                Panel.SetZIndex(m_SmartGuideV, 200);
                Canvas.SetTop(m_SmartGuideV, 0);
                // Mirrors the vertical guide: same colour and opacity, an up-down cursor, and
                // pinned to the left edge.
                m_SmartGuideH.Background = new SolidColorBrush(System.Windows.Media.Colors.DeepPink);
                m_SmartGuideH.Opacity = 0.6;
                m_SmartGuideH.Cursor = Cursors.SizeNS;
                m_SmartGuideH.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(theSmartGuideH_DragDelta);
                m_SmartGuideH.MouseMove += new MouseEventHandler(M_SmartGuideH_MouseMove);
                Panel.SetZIndex(m_SmartGuideH, 201);
                Canvas.SetLeft(m_SmartGuideH, 0d);
                // The chained assignment gives the background rectangle, binding canvas and page
                // canvas the page width, but only the background and page get the page height; the
                // border takes both.
                m_RectangleBG.Width = CanvasBinding.Width = CanvasPage.Width = m_sizePage.Width;
                m_RectangleBG.Height = CanvasPage.Height = m_sizePage.Height;
                m_BG_Border.Width = m_sizePage.Width;
                m_BG_Border.Height = m_sizePage.Height;
                // The version text shown in the GUI is chosen by m_bIs32Bit.
                m_strVersion = (m_bIs32Bit ? "32-Bit-Version 2.0.1.64 vom 29.09.2023" : "64-Bit-Version 2.0.1.65 vom 23.11.2023");
                this.TextVersionInfoGUI.Text = m_strVersion;
                // Templates are copied to isolated storage before the existing projects are
                // listed.
                CopyTemplates2IS();
                GetExistingProjects(true);
                // Only the expert-mode switch is guarded here: a failure is logged through
                // AddError and startup continues.
                try
                {
                    SetExpertenModus(Designer.Properties.Settings.Default.IsExperte);
                }
                catch (Exception ex)
                {
                    AddError("UserControl_Loaded", ex.Message);
                }
                GetBroadcastMessage();
                GetAvailableIS();
                GetSelfDefinedColors();
                // GetSettings runs after the image pool exists, so the stored colour-profile flag
                // reaches all 40 image controls.
                GetSettings();
                CheckProjektAutoFolderOnStartup();
                // Set last, so it becomes true only when every step above has returned; an
                // exception from any unguarded call leaves it unset.
                m_bInitReady = true;
            }
            else
            {
                // Shown when isolated storage is disabled; startup ends here with the tabs gated
                // but nothing else prepared.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Isolierter Speicher für .NET Framework-Anwendungen nicht aktiviert", "", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        // -----------
        private void GetSettings()
        {
            // Copies saved settings into the UI: the colour-profile flag to its check box and to
            // each pooled image control, and the auto-export check box and folder text, with the
            // folder panel shown only while auto export is on; CheckProjektAutoFolder then runs.
            // Any exception skips the remaining steps and shows its message in a box.
            try
            {
                bool bIgnoreColorProfile = Designer.Properties.Settings.Default.IgnoreColorProfile;
                Check_IgnoreColorProfile.IsChecked = bIgnoreColorProfile;
                foreach(MyImageControl item in ArrayImages)
                {
                    item.m_bIgnoreColorProfile = bIgnoreColorProfile;
                }
                CheckExportProjektAuto.IsChecked = Designer.Properties.Settings.Default.AutoExport;
                PanelExportProjektAutoFolder.Visibility = Designer.Properties.Settings.Default.AutoExport ? Visibility.Visible : Visibility.Collapsed;
                TextExportProjektAutoFolder.Text = Designer.Properties.Settings.Default.AutoExportFolder;
                CheckProjektAutoFolder();
            }
            catch (System.Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme in GetSettings.\nFehlerbeschreibung: " + ex.Message);
            }
        }
        // -----------
        private void SetAdvanced_ImageSettings()
        {
            // Works in the opposite direction to GetSettings: it reads the check box state, saves
            // it to settings, and then pushes it to each image control. A null IsChecked makes
            // Value throw, and a failing Save stops before the controls change; both cases end in
            // the message box.
            try
            {
                bool bIgnoreColorProfile = Check_IgnoreColorProfile.IsChecked.Value;
                Designer.Properties.Settings.Default.IgnoreColorProfile = bIgnoreColorProfile;
                Designer.Properties.Settings.Default.Save();
                foreach (MyImageControl item in ArrayImages)
                {
                    item.m_bIgnoreColorProfile = bIgnoreColorProfile;
                }
            }
            catch (System.Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme in SetAdvanced_ImageSettings.\nFehlerbeschreibung: " + ex.Message);
            }
        }
        // -----------
        private void Check_IgnoreColorProfile_Click(object sender, RoutedEventArgs e)
        {
            // Each click of the check box saves and applies its new state at once.
            SetAdvanced_ImageSettings();
        }

        # region AddFonts

        /// <summary>
        /// Fills the font list box with the installed font families, each item shown at size 16 in
        /// its own typeface, up to a cap of 400 families when m_bIs32Bit is set and 2000 otherwise.
        /// </summary>
        private void AddFonts()
        {
            try
            {
                // The wait cursor is set and DoEvents runs so the cursor is drawn before the loop
                // occupies the UI thread.
                this.Cursor = Cursors.Wait;
                DoEvents(true);
                var iMaxAmount = m_bIs32Bit ? 400 : 2000;      // Kuerzung fuer 32-Bit-Version
                System.Drawing.Text.InstalledFontCollection installedFontCollection = new System.Drawing.Text.InstalledFontCollection();
                for (int i = 0; i < installedFontCollection.Families.Length; i++)
                {
                    ListBoxItem item = new ListBoxItem();
                    item.FontSize = 16;
                    item.Content = installedFontCollection.Families[i].Name;
                    System.Windows.Media.FontFamily fontFamily = new System.Windows.Media.FontFamily(installedFontCollection.Families[i].Name);
                    item.FontFamily = fontFamily;
                    SelectFont_ListBoxFonts.Items.Add(item);
                    // The check runs after the item is added, so with a cap of 400 the items for
                    // indexes 0 to 400 (401 families) are already in the list when the note
                    // appears and the loop stops.
                    if (i.Equals(iMaxAmount))
                    {
                        Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Es werden maximal " + iMaxAmount.ToString() + " Schriftarten geladen.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                        break;
                    }
                }
                // Sorting is applied to the item collection's view by Content, so the list shows
                // font names alphabetically whatever order the families were enumerated in.
                SelectFont_ListBoxFonts.Items.SortDescriptions.Add(new SortDescription("Content", ListSortDirection.Ascending));
            }
            catch (System.Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei AddFonts:\n" + ex.Message);
            }
            // This line sits outside the try, so the cursor is reset whether loading succeeded or
            // failed.
            this.Cursor = null;
        }

        # endregion AddFonts
    }
}
