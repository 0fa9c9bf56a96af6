/*
 * Draws the designer's on-page aids, handles zoom, saves and reloads template data, and downloads
 * more templates over FTP. DrawBinding rebuilds a translucent binding overlay in CanvasBinding
 * from the product type and the rounded page width. DrawSmartLines sizes the two guide lines to
 * the page, and DrawKlappkartenInfo places two half-page labels that the timer tick removes again.
 * SetZoom multiplies a fit-to-view scale by m_dZoom, resizes ViewBox02 and rescales handle sizes
 * on every element collection and both rulers; the zoom buttons step m_dZoom by 0.1 and call it.
 * Exceptions in most methods are caught and passed to AddError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Serialization;
using Renci.SshNet.Common;
using Renci.SshNet;
using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Microsoft.Win32;
using WinSCP;
using Path = System.IO.Path;
using ICSharpCode.SharpZipLib.Zip;
using Xceed.Wpf.Toolkit;

namespace Designer
{
    public partial class MainWindow : Window
    {
        #region Canvas

        /// <summary>
        /// Rebuilds the binding overlay from scratch on each call and sets m_dPrintOverlapWidth to
        /// the width of the translucent frame, or 0 when no frame is drawn. It can add two layers:
        /// a silver frame for qualifying products and widths, then, for product types other than 2,
        /// 10, 11 and 12, either a hatched frame for box calendars or a hole-and-slots imitation.
        /// </summary>
        void DrawBinding()
        {
            // Clearing first keeps repeated calls from stacking overlays. On the early return just
            // below, the canvas is left empty.
            CanvasBinding.Children.Clear();

            // With a customer-defined calendar size nothing is drawn, and m_dPrintOverlapWidth
            // keeps whatever value an earlier call gave it.
            if (m_bCalendarCustomerSize)
                return;

            bool bDrawBinding = false;
            // Product types 0–4, 10 and 20 get the silver frame only when the rounded page width
            // is one of the listed values; any other width leaves bDrawBinding false.
            if (m_nProductType.Equals(0) ||
                m_nProductType.Equals(1) ||
                m_nProductType.Equals(2) ||
                m_nProductType.Equals(3) ||
                m_nProductType.Equals(4) ||
                m_nProductType.Equals(10) ||
                m_nProductType.Equals(20))
            {
                // Convert.ToInt32 rounds to the nearest integer, so a width of 1227.6 still
                // matches the 1228 case.
                switch (Convert.ToInt32(m_sizePage.Width))
                {
                    case 1228:
                    case 1524:
                    case 1819:
                    case 2268:
                    case 2421:
                    case 2717:
                    case 3626:
                    case 4163:
                    case 4795:
                    case 5362:
                    case 6244:
                    case 7193:
                    case 7264:
                        bDrawBinding = true;
                        break;
                }
            }

            // Types 11 and 12 get the frame whatever the page width.
            if (m_nProductType.Equals(11) || m_nProductType.Equals(12))
                bDrawBinding = true;

            if (bDrawBinding)
            {
                // 30 × 0.3937 gives 11.811, so the default frame is 2 × 11.811 = 23.622 units wide
                // on each side.
                double dThickness = 30.0 * 0.3937;
                double dWidthToPrint = 2.0 * dThickness;

                Border borderBinding = new Border();
                borderBinding.Width = CanvasPage.Width;
                borderBinding.Height = CanvasPage.Height;
                // Type 11 makes the border 40 larger in both directions, rounds its corners with
                // radius 50 and fixes the frame at 50. The -20 offset set below centres this
                // larger border on the page, so 20 units lie outside each edge.
                if (m_nProductType.Equals(11))
                {
                    borderBinding.Width = CanvasPage.Width + 40;
                    borderBinding.Height = CanvasPage.Height + 40;
                    borderBinding.CornerRadius = new CornerRadius(50.0);
                    dWidthToPrint = 50;
                }
                borderBinding.BorderThickness = new Thickness(dWidthToPrint);
                borderBinding.BorderBrush = new SolidColorBrush(Colors.Silver);
                borderBinding.Opacity = 0.4;
                CanvasBinding.Children.Add(borderBinding);
                if (m_nProductType.Equals(11))
                {
                    Canvas.SetLeft(borderBinding, -20);
                    Canvas.SetTop(borderBinding, -20);
                }
                else
                {
                    Canvas.SetLeft(borderBinding, 0.0);
                    Canvas.SetTop(borderBinding, 0.0);
                }
                // The frame width is kept in the field: 23.622 for the default frame, 50 for type
                // 11.
                m_dPrintOverlapWidth = dWidthToPrint;
            }
            else
            {
                // Reset so that no width from an earlier product or page size remains.
                m_dPrintOverlapWidth = 0.0;
            }


            // These product types end with the silver frame and get no second layer.
            if (m_nProductType.Equals(2) ||
                m_nProductType.Equals(10) ||
                m_nProductType.Equals(11) ||
                m_nProductType.Equals(12) ||
                m_bCalendarCustomerSize.Equals(true))
            {
                return;
            }


            // Box calendars get a hatched frame whose thickness depends on the page-size string.
            // For a size other than the three listed, BorderThickness stays at the Border default
            // of zero, so the element is added without a visible frame.
            if (m_bIsBoxCalendar.Equals(true))
            {
                Border borderBinding = new Border();
                borderBinding.Width = CanvasPage.Width;
                borderBinding.Height = CanvasPage.Height;

                if (m_strPageSize.Equals("10x15"))
                {
                    borderBinding.BorderThickness = new Thickness(130);
                }
                else if (m_strPageSize.Equals("13x19"))
                {
                    borderBinding.BorderThickness = new Thickness(158);
                }
                else if (m_strPageSize.Equals("20x30"))
                {
                    borderBinding.BorderThickness = new Thickness(170);
                }
                // The pattern image is resolved against the window's base URI. The UriSource is
                // set between BeginInit and EndInit so that it is in place when loading starts.
                BitmapImage fileSource = new BitmapImage();
                fileSource.BeginInit();
                fileSource.UriSource = new Uri(BaseUriHelper.GetBaseUri(this), "Pattern\\pattern02.png");
                fileSource.EndInit();
                ImageBrush HatchBrush = new ImageBrush(fileSource);
                borderBinding.BorderBrush = HatchBrush;
                borderBinding.Opacity = 0.9;
                borderBinding.CornerRadius = new CornerRadius(0);
                CanvasBinding.Children.Add(borderBinding);
                Canvas.SetLeft(borderBinding, 0);
                Canvas.SetTop(borderBinding, 0);
            }
            else
            {
                // Non-box calendars get a 236-wide circle, centred horizontally, with its top at
                // -118. Only its lower half lies on the page. The gradient is transparent down to
                // the middle and turns gray at the bottom.
                Ellipse ellipseBinding = new Ellipse();
                ellipseBinding.Width = 236;
                ellipseBinding.Height = ellipseBinding.Width;
                LinearGradientBrush brush = new LinearGradientBrush();
                brush.StartPoint = new Point(0.5, 0);
                brush.EndPoint = new Point(0.5, 1);
                GradientStop gsMitte = new GradientStop();
                gsMitte.Color = Colors.Transparent;
                gsMitte.Offset = 0.0;
                GradientStop gsMitte2 = new GradientStop();
                gsMitte2.Color = Colors.Transparent;
                gsMitte2.Offset = 0.5;
                GradientStop gsOut = new GradientStop();
                gsOut.Color = Colors.Gray;
                gsOut.Offset = 1.0;
                brush.GradientStops.Add(gsMitte);
                brush.GradientStops.Add(gsMitte2);
                brush.GradientStops.Add(gsOut);
                ellipseBinding.Fill = brush;
                ellipseBinding.Opacity = 0.9;
                CanvasBinding.Children.Add(ellipseBinding);
                Canvas.SetLeft(ellipseBinding, CanvasPage.Width / 2 - ellipseBinding.Width / 2);
                Canvas.SetTop(ellipseBinding, -118);
                // Widths not listed keep 6 slots per row and an offset of 254. The offset,
                // dDistYNumber, is added to the X position of the second row further down.
                int nSlots = 6;
                double dDistYNumber = 254;
                switch (Convert.ToInt32(m_sizePage.Width))
                {
                    case 1228:
                        nSlots = 2;
                        break;
                    case 1524:
                        nSlots = 3;
                        break;
                    case 1819:
                        nSlots = 4;
                        break;
                    case 2268:
                        nSlots = 6;
                        dDistYNumber = 200;
                        break;
                    case 2421:
                        nSlots = 6;
                        break;
                    case 2717:
                        nSlots = 7;
                        break;
                    case 3626:
                        nSlots = 10;
                        break;
                    case 5362:
                        nSlots = 16;
                        break;
                    case 7264:
                        nSlots = 22;
                        break;
                    case 4163:
                        nSlots = 12;
                        break;
                    case 6244:
                        nSlots = 19;
                        break;
                    case 4795:
                        nSlots = 14;
                        break;
                    case 7193:
                        nSlots = 22;
                        break;
                    // Kalender im Hochformat
                    case 1748:
                        nSlots = 4;
                        dDistYNumber = 240;
                        break;
                    case 2480:
                        nSlots = 6;
                        dDistYNumber = 290;
                        break;
                    case 3508:
                        nSlots = 10;
                        dDistYNumber = 220;
                        break;
                    case 4961:
                        nSlots = 15;
                        dDistYNumber = 190;
                        break;
                }

                // Each slot is 71 × 47, and both rows sit at y = 47. The left row starts at x =
                // 118 and steps 150; for example, 4 slots sit at 118, 268, 418 and 568.
                double dLeft = 118;
                double dDistX = 150;
                double dTop = 47;

                // Each slot gets its own brush instance; both loops build identical rectangles and
                // differ only in their starting X.
                for (int n = 0; n < nSlots; n++)
                {
                    Rectangle rectBinding = new Rectangle();
                    rectBinding.Width = 71;
                    rectBinding.Height = 47;
                    LinearGradientBrush brushRect = new LinearGradientBrush();
                    brushRect.StartPoint = new Point(0.5, 0);
                    brushRect.EndPoint = new Point(0.5, 1);
                    GradientStop gsMitteRect = new GradientStop();
                    gsMitteRect.Color = Colors.White;
                    gsMitteRect.Offset = 0.0;
                    GradientStop gsOutRect = new GradientStop();
                    gsOutRect.Color = Colors.Gray;
                    gsOutRect.Offset = 1.0;
                    brushRect.GradientStops.Add(gsMitteRect);
                    brushRect.GradientStops.Add(gsOutRect);
                    rectBinding.Fill = brushRect;
                    rectBinding.Opacity = 0.7;
                    CanvasBinding.Children.Add(rectBinding);
                    Canvas.SetLeft(rectBinding, dLeft + n * dDistX);
                    Canvas.SetTop(rectBinding, dTop);
                }
                // The right row starts at half the canvas width plus the offset. For example, with
                // CanvasPage.Width 2000 and offset 254, the slots sit at 1254, 1404, 1554 and so
                // on.
                double dLeft02 = CanvasPage.Width / 2 + dDistYNumber;
                for (int n = 0; n < nSlots; n++)
                {
                    Rectangle rectBinding = new Rectangle();
                    rectBinding.Width = 71;
                    rectBinding.Height = 47;
                    LinearGradientBrush brushRect = new LinearGradientBrush();
                    brushRect.StartPoint = new Point(0.5, 0);
                    brushRect.EndPoint = new Point(0.5, 1);
                    GradientStop gsMitteRect = new GradientStop();
                    gsMitteRect.Color = Colors.White;
                    gsMitteRect.Offset = 0.0;
                    GradientStop gsOutRect = new GradientStop();
                    gsOutRect.Color = Colors.Gray;
                    gsOutRect.Offset = 1.0;
                    brushRect.GradientStops.Add(gsMitteRect);
                    brushRect.GradientStops.Add(gsOutRect);
                    rectBinding.Fill = brushRect;
                    rectBinding.Opacity = 0.7;
                    CanvasBinding.Children.Add(rectBinding);
                    Canvas.SetLeft(rectBinding, dLeft02 + n * dDistX);
                    Canvas.SetTop(rectBinding, dTop);
                }
            }
        }

        /// <summary>
        /// Both guides get a thickness of page width / 200; for example, a width of 2000 gives 10.
        /// The horizontal guide also uses the width for its thickness, so the two lines match.
        /// IsChecked.Value throws if a checkbox reports null.
        /// </summary>
        void DrawSmartLines()
        {
            m_SmartGuideV.Width = CanvasPage.Width / 200;
            m_SmartGuideV.Height = CanvasPage.Height;

            m_SmartGuideH.Width = CanvasPage.Width;
            m_SmartGuideH.Height = CanvasPage.Width / 200;

            // A checked centre option removes the cursor; otherwise a sizing cursor is shown on
            // the guide.
            if (CheckSmartGuideV_center.IsChecked.Value == true)
                m_SmartGuideV.Cursor = null;
            else
                m_SmartGuideV.Cursor = Cursors.SizeWE;
            if (CheckSmartGuideH_center.IsChecked.Value == true)
                m_SmartGuideH.Cursor = null;
            else
                m_SmartGuideH.Cursor = Cursors.SizeNS;
        }
		
		/// <summary>
		/// Lays two labels over the left and right halves of the page. nMonth 1 selects the
		/// outer-side captions, and any other value selects the inner-side ones. Each label is half
		/// the page wide, sits 120 from the top, and is lifted above page content with ZIndex 200
		/// and 201.
		/// </summary>
		void DrawKlappkartenInfo(int nMonth)
        {
            if (nMonth.Equals(1))
            {
                m_TextInfo01.Text = "Außenseite hinten";
            }
            else
            {
                m_TextInfo01.Text = "Innenseite links";
            }
            m_TextInfo01.FontSize = 120;
            m_TextInfo01.Foreground = new SolidColorBrush(Colors.Blue);
            m_TextInfo01.Background = new SolidColorBrush(Colors.White);
			m_TextInfo01.Width = CanvasPage.Width / 2;
            m_TextInfo01.TextAlignment = TextAlignment.Center;
            Canvas.SetTop(m_TextInfo01, 120);
            Canvas.SetLeft(m_TextInfo01, 0);
            // A WPF element can have only one parent. The tick handler must therefore remove both
            // labels before the next call; otherwise adding them again throws.
            CanvasPage.Children.Add(m_TextInfo01);
            Panel.SetZIndex(m_TextInfo01, 200);

            if (nMonth.Equals(1))
            {
                m_TextInfo02.Text = "Außenseite vorn";
            }
            else
            {
                m_TextInfo02.Text = "Innenseite rechts";
            }
            m_TextInfo02.FontSize = 120;
            m_TextInfo02.Foreground = new SolidColorBrush(Colors.Blue);
            m_TextInfo02.Background = new SolidColorBrush(Colors.White);
			m_TextInfo02.Width = CanvasPage.Width / 2;
            m_TextInfo02.TextAlignment = TextAlignment.Center;
            Canvas.SetTop(m_TextInfo02, 120);
            Canvas.SetLeft(m_TextInfo02, CanvasPage.Width / 2);
            CanvasPage.Children.Add(m_TextInfo02);
            Panel.SetZIndex(m_TextInfo02, 201);

            // Starting the timer schedules the removal of both labels in m_TimerShowInfo_Tick.
            m_TimerShowInfo.Start();
        }

        /// <summary>
        /// Stops the timer before removing the labels, so each DrawKlappkartenInfo call leads to
        /// one removal. Any exception is logged and not rethrown.
        /// </summary>
        private void m_TimerShowInfo_Tick(object sender, EventArgs e)
        {
            try
            {
                m_TimerShowInfo.Stop();

                CanvasPage.Children.Remove(m_TextInfo01);
                CanvasPage.Children.Remove(m_TextInfo02);
            }
            catch (Exception ex)
            {
                AddError("m_TimerShowInfo_Tick", ex.Message);
            }
        }
		
		#endregion

        #region Zoom

        /// <summary>
        /// There is no lower bound here; the limit comes from UpdateZoomControls disabling this
        /// button. Because 0.1 is not exact in binary, repeated steps can land slightly above or
        /// below a boundary.
        /// </summary>
        private void ZoomDecrease_Click(object sender, RoutedEventArgs e)
        {
            m_dZoom -= 0.1;
            SetZoom();
        }

        /// <summary>
        /// There is no upper bound here; the button is disabled once m_dZoom reaches 10 or more.
        /// </summary>
        private void ZoomIncrease_Click(object sender, RoutedEventArgs e)
        {
            m_dZoom += 0.1;
            SetZoom();
        }

        /// <summary>
        /// Both buttons are enabled only while m_dZoom lies strictly between 0.5 and 10. Starting
        /// from 0.55, one decrease gives 0.45, and only then is the button disabled.
        /// </summary>
        private void UpdateZoomControls()
        {
            this.ZoomDecrease.IsEnabled = m_dZoom > 0.5;
            this.ZoomIncrease.IsEnabled = m_dZoom < 10;
        }

        /// <summary>
        /// The fit scale is the smaller of the width and height ratios, so the whole page fits the
        /// view. For example, an available area of 1000 × 700 with a 2000 × 1000 page gives 0.5 and
        /// 0.7, so 0.5 is used. At m_dZoom 2, ViewBox02 becomes 2000 × 1000.
        /// </summary>
        private void SetZoom()
        {
            // Returns silently if any of the controls is null or no project is loaded.
            if (CanvasPage == null || ViewBox01 == null || ViewBox02 == null)
                return;

            if (m_bProjectLoaded.Equals(false))
            {
                return;
            }

            // Forces a layout pass so that ActualWidth and ActualHeight are current when read.
            ViewBox01.UpdateLayout();

            // Sizes under 10 end the method. This avoids dividing by near-zero page sizes and a
            // negative width after the 20-unit margin is subtracted.
            if (ViewBox01.ActualWidth < 10 || ViewBox01.ActualHeight < 10 ||
                CanvasPage.Width < 10 || CanvasPage.Height < 10)
            {
                return;
            }

            try
            {
                double dWidth = ViewBox01.ActualWidth - 20;
                // The available height is the tab control's height minus the editor tab's own
                // height.
                double dHeight = MainTabControl.ActualHeight - TabEditor.ActualHeight;
                double dScaleX = dWidth / this.CanvasPage.Width;
                double dScaleY = dHeight / this.CanvasPage.Height;
                double dScale = Math.Min(dScaleX, dScaleY);

                ViewBox02.Width = CanvasPage.Width * dScale * m_dZoom;
                ViewBox02.Height = CanvasPage.Height * dScale * m_dZoom;

                // Dividing 20 by the total scale keeps handles at about 20 screen units at any
                // zoom. Scale 0.5 at zoom 2 gives 20; at zoom 1 it gives 40.
                double dScaleSlected = 20.0 / dScale / m_dZoom;

                // A null entry in any collection throws, and the catch then skips the remaining
                // elements, the rulers and the button update.
                foreach (MyLineControl line in ArrayLines)
                {
                    line.SetThumbSize(dScaleSlected);
                }
                foreach (MyRectangleControl rectangle in ArrayRectangles)
                {
                    rectangle.SetThumbSize(dScaleSlected);
                }
                foreach (MyImageControl image in ArrayImages)
                {
                    image.SetThumbSize(dScaleSlected);
                }
                foreach (MyImageControl stamp in ArrayStamps)
                {
                    stamp.SetThumbSize(dScaleSlected);
                }
                foreach (MyClipArtControl clipart in ArrayClipArts)
                {
                    clipart.SetThumbSize(dScaleSlected);
                }
                foreach (MyTextControl text in ArrayTexts)
                {
                    text.SetThumbSize(dScaleSlected);
                }
                foreach (MyMonthThumbControl monththumb in ArrayMonthThumbs)
                {
                    monththumb.SetThumbSize(dScaleSlected);
                }
                m_DateControl.SetThumbSize(dScaleSlected);
                m_DateControl02.SetThumbSize(dScaleSlected);


                // Ruler thickness follows the same rule with 80 screen units. For example, scale
                // 0.5 at zoom 1 gives 160 page units.
                double dPosRulerThickness = 80.0 / dScale / m_dZoom;

                // This gives how many page units the available width spans. A 2000-wide page shown
                // 2000 wide in a 1000-wide area gives 1000.
                double dMouseWidth = CanvasPage.Width * (dWidth / ViewBox02.Width);
                m_RulerH.SetThumbSize(dScaleSlected, dPosRulerThickness, dMouseWidth);

                double dMouseHeight = CanvasPage.Height * (dHeight / ViewBox02.Height);
                m_RulerV.SetThumbSize(dScaleSlected, dPosRulerThickness, dMouseHeight);

                // The button states are refreshed only after a zoom that completes without error.
                UpdateZoomControls();
            }
            catch (Exception ex)
            {
                AddError("SetZoom", ex.Message);
            }
        }

        #endregion

        #region Save

        /// <summary>
        /// Reloads slots 0–39 of ArrayImages from paths of the form
        /// folder/images/image_{m_nYear}_{m_nMonth}_{n}.png. The folder is the project name, or
        /// templates/temp when bIsTemplate is set. ArrayImages must hold at least 40 MyImageControl
        /// items; otherwise the exception is logged and later slots stay unchanged.
        /// </summary>
        void LoadImageFromTemp(bool bIsTemplate = false)
        {
            try
            {
                string strTempFolder = m_strProjectName;
                if (bIsTemplate)
                    strTempFolder = "templates/temp";

                for (int n = 0; n < 40; n++)
                {
                    string strPath = strTempFolder + "/images/image_" + m_nYear + "_" + m_nMonth + "_" + n + ".png";
                    ((MyImageControl)ArrayImages.GetValue(n)).SetSourceStreamEx(strPath, false, true);
                }
                // Forces a garbage collection once all slots have been reloaded.
                GC.Collect();
            }
            catch (Exception ex)
            {
                AddError("LoadImageFromTemp", ex.Message);
            }
        }

        /// <summary>
        /// strTemplateFolderName is used as the file path of the template in isolated storage. Type
        /// 12 copies the project's CalendarSettings.xml there, overwriting any existing file and
        /// skipping the copy if the source is missing. Every other type writes a new XML document.
        /// </summary>
        void SaveAsTemplate(string strTemplateFolderName)
        {
            try
            {
                // The editor tab is enabled and selected, and the canvas is laid out, before the
                // settings are saved.
                TabEditor.IsEnabled = true;
                TabEditor.IsSelected = true;

                CanvasPage.UpdateLayout();

                // The project settings are saved before the template is built.
                SaveSettings2XML(m_strProjectName, false);


                string srtISF_template = m_strProjectName + "/CalendarSettings.xml";
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (m_nProductType.Equals(12))
                    {
                        if (isolatedStorage.FileExists(srtISF_template))
                        {
                            isolatedStorage.CopyFile(srtISF_template, strTemplateFolderName, true);
                        }
                    }
                    else
                    {
                        // CreateFile replaces any existing file at that path.
                        using (IsolatedStorageFileStream isolatedFileStream = isolatedStorage.CreateFile(strTemplateFolderName))
                        {
                            // Setup writer settings to allow us to wrap each attribute in
                            // its own line - purely for readability
                            XmlWriterSettings settings = new XmlWriterSettings();
                            settings.Indent = true;
                            settings.NewLineOnAttributes = true;

                            using (XmlWriter writer = XmlWriter.Create(isolatedFileStream, settings))
                            {
                                // The resulting structure is settings › template containing
                                // productType, sw_version, isBox, cardType, publicHolidays,
                                // schoolHolidays and dayNamesText, followed by whatever
                                // WriteSettings adds. Elements are closed in reverse order.
                                writer.WriteStartElement("settings");

                                writer.WriteStartElement("template");

                                writer.WriteStartElement("productType");
                                writer.WriteString(m_nProductType.ToString());
                                writer.WriteEndElement();

                                writer.WriteStartElement("sw_version");
                                writer.WriteString(m_nSW_Version.ToString());
                                writer.WriteEndElement();

                                writer.WriteStartElement("isBox");
                                writer.WriteString(m_bIsBoxCalendar.Equals(true) ? "true" : "false");
                                writer.WriteEndElement();

                                writer.WriteStartElement("cardType");
                                writer.WriteString(m_nCardType.ToString());
                                writer.WriteEndElement();

                                writer.WriteStartElement("publicHolidays");
                                // When holidays are off, "n" is written; otherwise the country
                                // field is used. A Staat of Schweiz or Österreich overrides the
                                // country, so an enabled entry with Staat Schweiz writes
                                // "Schweiz".
                                string strPublicHolidays = m_DateControl.m_bPublicHolidays == true ? m_DateControl.m_strPublicHolidaysCountry : "n";
                                if (m_DateControl.m_strPublicHolidaysStaat.Equals("Schweiz") && m_DateControl.m_bPublicHolidays.Equals(true))
                                {
                                    strPublicHolidays = "Schweiz";
                                }
                                else if (m_DateControl.m_strPublicHolidaysStaat.Equals("Österreich") && m_DateControl.m_bPublicHolidays.Equals(true))
                                {
                                    strPublicHolidays = "Österreich";
                                }
                                writer.WriteString(strPublicHolidays);
                                writer.WriteEndElement();

                                writer.WriteStartElement("schoolHolidays");
                                // School holidays are written as "n" when disabled and as the
                                // stored country otherwise.
                                string strSchoolHolidays = "n";
                                if (m_DateControl.m_bSchoolHolidays == true)
                                {
                                    strSchoolHolidays = m_DateControl.m_strSchoolHolidaysCountry;
                                }
                                writer.WriteString(strSchoolHolidays);
                                writer.WriteEndElement();

                                writer.WriteStartElement("dayNamesText");
                                string strDayNames = m_DateControl.m_DayNames.Serialize();
                                writer.WriteString(strDayNames);
                                writer.WriteEndElement();

                                // WriteSettings writes into the same open template element, so it
                                // must come before the two closing WriteEndElement calls.
                                WriteSettings(writer);

                                writer.WriteEndElement();

                                writer.WriteEndElement();

                                // Flush pushes any buffered XML into the isolated storage stream
                                // before it is closed.
                                writer.Flush();
                                writer.Close();
                            }

                            isolatedFileStream.Close();
                        }
                    }
                }

                // The editor tab is reselected after saving.
                TabEditor.IsSelected = true;
            }
            catch (Exception ex)
            {
                AddError("SaveAsTemplate", ex.Message);
            }
        }

        #endregion

        #region Templates

        /// <summary>
        /// Hides the button and the info text, and shows a wait cursor. It then connects over FTP
        /// with explicit TLS in passive mode. If the folder named by m_strTemplateFolder is missing
        /// on the server, an information box is shown. Otherwise every file under it is downloaded
        /// into the local path from IS_Speicherort and the template list is rebuilt.
        /// </summary>
        private void ButtonDownloadTemplates_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;

                this.InfoDownloadTemplates01.Visibility = Visibility.Hidden;
                this.ButtonDownloadTemplates.Visibility = Visibility.Hidden;

                // Lets the window process pending updates so the hidden controls and the cursor
                // show before the blocking connection starts.
                DoEvents(true);

                string strServerName = "<FTP_USER>";
                string strServerPWD = "<FTP_PASSWORD>";
                string strServerURL = "ftp.templates.example";

                // Setup session options
                WinSCP.SessionOptions sessionOptions = new WinSCP.SessionOptions
                {
                    Protocol = WinSCP.Protocol.Ftp,
                    HostName = strServerURL,
                    UserName = strServerName,
                    Password = strServerPWD,
                    FtpSecure = FtpSecure.ExplicitTls,
                    FtpMode = FtpMode.Passive
                };

                string strTargetPath = IS_Speicherort.Text;

                using (WinSCP.Session session = new WinSCP.Session())
                {
                    // Connect
                    session.Open(sessionOptions);

                    if (session.FileExists("/" + m_strTemplateFolder) == false)
                    {
                        this.Cursor = null;
                        Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Keine weiteren Vorlagen für dieses Produkt vorhanden.", "Vorlagen", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        InfoDownloadTemplates02.Visibility = Visibility.Visible;

                        // Enumerates recursively and materialises the full listing before the
                        // first download uses the same session.
                        WinSCP.RemoteFileInfo[] directory = session.EnumerateRemoteFiles("/" + m_strTemplateFolder, null, WinSCP.EnumerationOptions.AllDirectories).ToList().ToArray();
                        foreach (WinSCP.RemoteFileInfo fi in directory)
                        {
                            InfoDownloadTemplates02.Text = "Downloade " + fi.Name;
                            DoEvents(true);

                            // Each remote path is appended with backslashes, so remote
                            // /folder/a.xml under C:\data becomes C:\data\folder\a.xml. Check()
                            // throws on a failed transfer, which jumps to the catch and leaves the
                            // files already downloaded in place.
                            session.GetFiles(fi.FullName, strTargetPath + fi.FullName.Replace("/", "\\")).Check();
                        }

                        // The session is closed before GetTemplates reads the downloaded files.
                        session.Close();

                        // m_strPageRatio_Old is emptied before the template list is rebuilt, so it
                        // no longer holds the earlier value.
                        m_strPageRatio_Old = "";
                        GetTemplates();

                        this.Cursor = null;

                        Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Vorlagen heruntergeladen", "Vorlagen", MessageBoxButton.OK, MessageBoxImage.Information);
                    }

                    // These restore the controls in both branches; only this path also collapses
                    // the expander.
                    this.InfoDownloadTemplates01.Visibility = Visibility.Visible;
                    InfoDownloadTemplates02.Visibility = Visibility.Hidden;
                    ButtonDownloadTemplates.Visibility = Visibility.Visible;
                    ExpanderDownloadTemplates.IsExpanded = false;
                }
            }
            catch (Exception ex)
            {
                // The error path logs the message and restores the cursor and controls, but leaves
                // the expander as it is.
                AddError("ButtonDownloadTemplates_Click", ex.Message);
                this.Cursor = null;
                this.InfoDownloadTemplates01.Visibility = Visibility.Visible;
                InfoDownloadTemplates02.Visibility = Visibility.Hidden;
                ButtonDownloadTemplates.Visibility = Visibility.Visible;
            }
        }
        

        #endregion
    }
}
