/*
 * Loads one page of a saved calendar design from the user's isolated storage into the main window.
 * Every page object is first reset to defaults. An XmlReader then walks the file once and writes
 * its values into the shared arrays of text, image, rectangle, line, stamp, clipart and
 * month-thumb controls, the two date grids and the background controls. Element starts set flags
 * and per-kind counters, and the following Text node is routed by those flags, the counter's array
 * slot and the last element name. Afterwards a fixed sequence applies the values that were only
 * stored during the read: background and border, both date grids, month thumbs styled after the
 * first, text and line colors, image zoom and mirror, guides, z order and the follow-up timer. The
 * order of elements inside the file matters, because page size, split and stamp font values change
 * how later values are applied.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using WinSCP;
using System.Xml;
using System.Xml.Serialization;
using Xceed.Wpf.Toolkit;
using ICSharpCode.SharpZipLib.Zip;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Renci.SshNet;
using Renci.SshNet.Sftp;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// get all settings from XML file
        /// </summary>
        private void GetSettingsFromXML(string strFile, bool bIsTemplate = false, bool bReadPageSize = true, bool bProjectOpen = false)
        {
            // Resets every page object to defaults, then reads one page of a saved XML file from
            // isolated storage and applies it. With bIsTemplate, strFile is already a full store
            // path, cardType and templateName are ignored, holidays and day names are not taken
            // over, and productType goes to m_nProductTypeTemplate. With bReadPageSize false, the
            // current page size is kept. With bProjectOpen, image opacity is not reset, and image
            // sources are kept; templates keep them too.
            try
            {
                // Sets invariant rules for every double.Parse, byte.Parse and Convert call below,
                // so '.' is the decimal point on any Windows locale. Under these rules ',' is a
                // group separator. That is why many values first replace ',' by '.': "2,5" is then
                // read as 2.5, where without the replace it would be read as 25. The thread
                // culture is not restored when the method ends, so later parsing and formatting on
                // this thread also use invariant rules.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                // Stays false during the load and is set again at the end only for the cases
                // described there.
                m_bProjectLoaded = false;
                // Marks control updates as running for the whole load. It is cleared on every
                // exit, including the missing-file return.
                m_bUpdateControlsRunning = true;
                if (!bIsTemplate)
                {
                    // Project files live in the project's folder inside the store. Template paths
                    // are used as given.
                    strFile = m_strProjectName + "/" + strFile;
                    // The stamp list is filled on the first project load, when its combo is still
                    // empty.
                    int n = ComboStampText.Items.Count;
                    // Template loads never reach this check, so a template opened before any
                    // project leaves the stamp combo unfilled. Int32.Equals compares values, so
                    // any positive item count skips AddStamps on later project loads.
                    if (n.Equals(0))
                    {
                        AddStamps();
                    }
                }

                // Date Control Area
                for (int i = 0; i < 31; i++)
                {
                    // All 31 day slots of both grids start transparent, so no day color from the
                    // previous page survives. The days group below only writes indexes 0 to 15 of
                    // the second grid, by mirroring source days 15 to 30.
                    m_DateControl.SetDayColor(i, Colors.Transparent);
                    m_DateControl02.SetDayColor(i, Colors.Transparent);
                    // The text-below-days scale of both grids starts at 1. That value stays when
                    // the file has no TextBelowDays_Scale element. Because the assignment sits
                    // inside the day loop, the same value is simply written 31 times.
                    m_DateControl.m_dTextBelowDays_Scale = m_DateControl02.m_dTextBelowDays_Scale = 1;
                    // Ten text lines per day, matching the TBD element names parsed in the days
                    // group, whose last digit runs from 0 to 9.
                    for (int j = 0; j < 10; j++)
                    {
                        // Empty strings clear the previous page's texts, so a day without a stored
                        // TBD element shows no text below it.
                        m_DateControl.SetTextBelowDay(i, j, "");
                        // The second grid is cleared over the same 31 by 10 range. The mirroring
                        // during the read and SetDateControl02 afterwards refill only its first 16
                        // days.
                        m_DateControl02.SetTextBelowDay(i, j, "");
                    }
                }
                // Day kinds are reset on both grids for the same reason.
                m_DateControl.ResetDayKinds();
                m_DateControl02.ResetDayKinds();

                // Lifts any earlier maximum on these up-downs before the read writes position
                // values into some of them.
                UpDownRectanglePosX.Maximum = UpDownRectanglePosY.Maximum = double.MaxValue;
                // The image width up-down is lifted together with the image position up-downs, so
                // a wide stored width is not clamped by a maximum from an earlier page.
                UpDownImagePosX.Maximum = UpDownImagePosY.Maximum = UpDownImageWidth.Maximum = double.MaxValue;
                UpDownTextPosX.Maximum = UpDownTextPosY.Maximum = double.MaxValue;
                UpDownDaysPosX.Maximum = UpDownDaysPosY.Maximum = double.MaxValue;
                // The month thumb position up-downs receive Int32.MaxValue instead of
                // double.MaxValue. For lifting the limit the effect is the same.
                UpDownMonthThumbDaysPosX.Maximum = UpDownMonthThumbDaysPosY.Maximum = Int32.MaxValue;
                // Stamp positions are lifted last. All of these maximums stay lifted after the
                // load, because nothing below sets them back.
                UpDownStampPosX.Maximum = UpDownStampPosY.Maximum = double.MaxValue;
                // set default values - Design
                CheckBackgroundBorder.IsChecked = m_bBG_Border = false;
                // Width 0 is below the 5 mm minimum, so after the read it is raised to that
                // minimum unless the file stores a larger BG_BorderWidth.
                m_dBG_BorderWidth = 0;
                m_colorBG_Border = Colors.Black;
                // The picker swatch is rebuilt from the field, so picker and field show the same
                // black until a BG_BorderColor value replaces both.
                ColorPickerBG_Border.Background = new SolidColorBrush(m_colorBG_Border);

                // Both matrix checkboxes start unchecked. SetDateControl02, called after the read,
                // turns an unchecked border into thickness 0 and an unchecked background into
                // transparent on the second grid.
                CheckMatrixBorder.IsChecked = false;
                CheckMatrixBackground.IsChecked = false;
                // Horizontal and vertical grid lines start hidden on the first grid.
                // SetDateControl02 copies these flags to the second grid after the read.
                m_DateControl.m_bShowLinesH = false;
                m_DateControl.m_bShowLinesV = false;
                // Split starts off on the first grid. SetDateControl02 later sets both split flags
                // from CheckmatrixSplitt, so the field and its checkbox are reset together here.
                m_DateControl.m_bSplit = false;
                CheckmatrixSplitt.IsChecked = false;
                // The extra width of 4 and one additional column are the defaults. They are set on
                // the field and on its up-down alike. Column1Width and AdditionalColumns values in
                // the days group overwrite only the up-downs.
                m_DateControl.m_dColumn2WidthZusatz = 4;
                UpDownDaysColumn1Width.Value = 4;
                m_DateControl.m_nNumberOfAdditionalColumns = 1;
                UpDownDays_NumberOfZusatzspalten.Value = 1;
                // The first grid is shown by default. A Visibility value in the days group can
                // hide it again, and only the exact text "true" keeps it shown.
                m_DateControl.m_bShow = true;
                CheckShowDays.IsChecked = true;
                // Day names are shown by default, and the checkbox is kept in step.
                m_DateControl.m_bShowDayNames = true;
                CheckShowDayNames.IsChecked = true;
                // A separate day-name row height is off by default. The
                // bDayNames_SeparateRowHeight value in the days group sets only the field, not
                // this checkbox.
                m_DateControl.m_bDayNames_SeparateRowHeight = false;
                CheckDayNamesRowHeight.IsChecked = false;
                // The chained assignment resets the day-name color mode on both grids at once.
                // SetDateControl02 copies the first grid's values to the second again after the
                // read.
                m_DateControl.m_bDayNamesColor_LikeNumbers = m_DateControl02.m_bDayNamesColor_LikeNumbers = false;
                CheckDayNamesColor_LikeNumbers.IsChecked = false;
                // Separate per-weekday day-name colors start off on both grids and on the
                // checkbox.
                m_DateControl.m_bDayNames_SeparateColors = m_DateControl02.m_bDayNames_SeparateColors = false;
                CheckDayNamesSeparateColors.IsChecked = false;
                // Week numbers sit on the right by default. A WeekNumbersPosition value replaces
                // only this string.
                m_DateControl.m_strWeekNumbersPosition = "right";
                // Only the Left radio is cleared here, while the position string itself is set to
                // "right".
                RadioWeekNumbersPosition_Left.IsChecked = false;
                // Rotation and skew up-downs return to 0. SetDateControl02 reads the skew up-downs
                // directly, so values from the previous page would otherwise reach the second
                // grid.
                UpDownDaysRotationZ.Value = 0;
                UpDownDaysSkewX.Value = 0;
                UpDownDaysSkewY.Value = 0;
                // The background line style radio returns to solid.
                RadioBackgroundLine_Solid.IsChecked = true;
                // Projects start without the collage customer size; templates keep the current
                // setting. A publicHolidays value of "CustomerSize" sets it again.
                if (!bIsTemplate)
                {
                    // A template load keeps the current collage flag. A project clears it, and
                    // only an exact "CustomerSize" value in publicHolidays turns it on again.
                    m_bCollageCustomerSize = false;
                }

                // Text Control
                foreach (MyTextControl textComp in ArrayTexts)
                {
                    // Every text slot is hidden. Only slots whose Visibility value reads exactly
                    // "true" become visible again, and only visible texts get colors and mirror
                    // after the read.
                    textComp.Visibility = Visibility.Collapsed;
                    // The default text is the same string that later replaces an "Add Holidays"
                    // placeholder when the holiday list is too short.
                    textComp.SetText("Hier Text einfügen", 0);
                    // The text background flag is off. A ShowBG value sets it again through
                    // Convert.ToBoolean.
                    textComp.m_bcolorBackground = false;
                    // The mirror is hidden now. After the read, ShowMirror is called again with
                    // the stored m_bShowMirror, but only for visible texts.
                    textComp.ShowMirror(false);
                    // Solid font color is the default mode, so a text whose file has no
                    // Font_Color_Solid or Font_Color_Linear value is drawn solid after the read.
                    textComp.m_bFont_Color_Solid = true;
                    textComp.m_bFont_Color_Linear = false;
                    // The default linear gradient runs from (50, 0) to (50, 100), a top-to-bottom
                    // line in the middle. These coordinates are used only when the text ends up
                    // linear and not solid.
                    textComp.m_FontLinearGradientStartX = 50;
                    textComp.m_FontLinearGradientStartY = 0;
                    textComp.m_FontLinearGradientEndX = 50;
                    textComp.m_FontLinearGradientEndY = 100;
                    // Fixed width is off unless a FixedWidth value reads exactly "true".
                    textComp.m_bFixedWidth = false;
                }


                // Image Control
                foreach (MyImageControl imageComp in ArrayImages)
                {
                    // Every image slot is hidden. Only slots whose Visibility value reads exactly
                    // "true" are shown again, and only those get zoom and mirror after the read.
                    imageComp.Visibility = Visibility.Collapsed;
                    // Images get the current canvas width now; sizeX may change it again later.
                    imageComp.m_dCanvasPageWidth = CanvasPage.Width;
                    // The opacity mask and the opacity brush image are switched off, the latter
                    // with an empty image name.
                    imageComp.ShowOpacityMask(false);
                    imageComp.ShowOpacityBrushFromImage(false, "");
                    // The transparent border is switched off, with false passed for both
                    // arguments.
                    imageComp.ShowTransparentBorder(false, false);
                    // The stroke distance returns to 0 without the second-argument action.
                    imageComp.SetStrokeDistance(0, false);
                    // The image ratio is kept by default. A KeepImageRatio value replaces it
                    // through Convert.ToBoolean.
                    imageComp.m_bKeepImageRatio = true;
                    // Zoom and both zoom offsets start at 0. SetZoom applies whatever the file
                    // stored, but only for visible images after the read.
                    imageComp.m_nImageZoom = imageComp.m_nImageZoomMoveH = imageComp.m_nImageZoomMoveV = 0;
                    // Skew returns to 0 on both axes, with false as second argument, matching the
                    // calls made during the read.
                    imageComp.SetSkewX(0, false);
                    imageComp.SetSkewY(0, false);
                    // Any crop from the previous page is removed before new values arrive.
                    imageComp.NoCropping();
                    // The vertical centring field and the shared checkbox are reset together. The
                    // checkbox is set once per image and ends unchecked.
                    imageComp.m_bCenterY = false;
                    CheckImageCenterY.IsChecked = false;
                    // The frame is hidden, with distance 0 and the path "Frame/001.png" as default
                    // frame image. A ShowFrame, FrameDistance or FrameImage value later only
                    // updates the fields.
                    imageComp.ShowFrame(false, 0, "Frame/001.png", false);
                    // Opacity is reset to off with value 10 unless a project is being opened.
                    if (!bProjectOpen)
                    {
                        imageComp.SetOpacity(false, 10);
                    }
                    // Image sources are released only when neither a template nor a project open
                    // is in progress.
                    if (!bIsTemplate && !bProjectOpen)
                    {
                        imageComp.SetSourceNull();
                    }
                }
                // Forces a collection right after the image sources may have been released, before
                // new ones are loaded.
                GC.Collect();

                // Rectangle Control
                foreach (MyRectangleControl rectComp in ArrayRectangles)
                {
                    // Rectangles get only visibility and focus reset. All other rectangle
                    // properties keep the previous page's values until the file overwrites them.
                    rectComp.Visibility = Visibility.Collapsed;
                    // Focus is cleared so that no rectangle from the previous page stays selected.
                    rectComp.m_bHasFocus = false;
                }

                // Line Control
                foreach (MyLineControl lineComp in ArrayLines)
                {
                    // As with rectangles, lines get only visibility and focus reset. Length,
                    // thickness, colors and flags stay until the file sets them.
                    lineComp.Visibility = Visibility.Collapsed;
                    // Line colors are applied after the read from m_bColor_Solid and
                    // m_bColor_Linear. A slot that receives neither value keeps the flags of the
                    // previous page.
                    lineComp.m_bHasFocus = false;
                }

                // Stamp Control
                foreach (MyImageControl stampComp in ArrayStamps)
                {
                    // Stamps get only visibility and focus reset. Their character, font and color
                    // fields stay as they were until StampChar, StampFontFamily or colorStamp
                    // replace them.
                    stampComp.Visibility = Visibility.Collapsed;
                    stampComp.m_bHasFocus = false;
                }

                // ClipArt
                foreach (MyClipArtControl clipComp in ArrayClipArts)
                {
                    // Cliparts get only visibility and focus reset. Content and geometry remain
                    // until the file sets them.
                    clipComp.Visibility = Visibility.Collapsed;
                    clipComp.m_bHasFocus = false;
                }

                // Month Thumbs
                foreach (MyMonthThumbControl thumbComp in ArrayMonthThumbs)
                {
                    // The thumb array may be only partly filled. The reset stops at the first
                    // empty slot, and later slots are not reset.
                    if (thumbComp == null)
                    {
                        break;
                    }
                    // Thumbs are hidden until a Visibility value reads exactly "true".
                    thumbComp.Visibility = Visibility.Collapsed;
                    thumbComp.m_bHasFocus = false;
                    // Layout 0, a relative column width of 40, a row height of 30 and a centred
                    // title are the defaults. For every thumb after the first, the post-processing
                    // overwrites them with the first thumb's values anyway.
                    thumbComp.m_nLayout = 0;
                    thumbComp.m_dColumnWidthRel = 40;
                    thumbComp.m_dRowHeightRel = 30;
                    // The default is HorizontalAlignment.Center. A TitelAlignment value must name
                    // an enum member exactly.
                    thumbComp.m_TitelAlignment = HorizontalAlignment.Center;
                }



                // Holds the file's sw_version number and is compared with m_nSW_Version to convert
                // values written by older builds. It stays 0 when the file has no sw_version or
                // its value contains "windows", so such files count as older than the running
                // version. A value that is not a whole number from 0 to 255 makes byte.Parse throw
                // and ends the read.
                byte a = 0;

                // Variables to store the values of the shape properties.
                bool bSW_Version = false;
                // Each header flag is set by its element and cleared by the Text node that
                // consumes it.
                bool bProductType = false;
                // Header flags cover isBox, cardType, sizeX, sizeY, templateName, publicHolidays,
                // schoolHolidays and dayNamesText. Each is consumed by the first Text node after
                // its element.
                bool bIsBox = false;
                bool bCardType = false;
                bool bSizeX = false;
                bool bSizeY = false;
                bool bSelectedTemplate = false;
                bool bPublicHolidays = false;
                bool bSchoolHolidays = false;
                bool bDaynames = false;
                // Group flags: each is set by the group's start tag inside the page and cleared by
                // its end tag. A group's per-object values are applied only while its flag is set.
                bool bIsImage = false;
                bool bIsRectangle = false;
                bool bIsLine = false;
                bool bIsStamp = false;
                bool bIsClipArt = false;
                bool bIsText = false;
                bool bIsMonthThumb = false;
                bool bIsBackground = false;
                // The days flag routes values to the two date grids and to their up-downs. It is
                // chained behind the month thumb test, so it only acts while no MonthThumbs group
                // is open.
                bool bIsDays = false;
                // strName is the last non-header element name seen; strElementName and nCount only
                // feed the error dialog.
                string strName = "";
                string strElementName = "";
                // The index shown in the error dialog. Only image and text values update it.
                int nCount = 0;
                // Counters start at -1 because each element start increments before use, so the
                // first element fills slot 0. They are not reset per group, so a page with two
                // images groups keeps numbering from where the first group ended.
                int nImageCount = -1;
                int nRectangleCount = -1;
                int nLineCount = -1;
                int nStampCount = -1;
                int nClipArtCount = -1;
                int nTextCount = -1;
                // Month thumbs have their own cap of 12 below, and their counter only advances
                // inside an open MonthThumbs group.
                int nMonthThumbCount = -1;
                // The store and the file are disposed when the using blocks end, even when the
                // read stops on an error.
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // A missing file ends the load after a message. The objects were already
                    // hidden and reset above, so the page stays empty.
                    if (!isoStore.FileExists(strFile))
                    {
                        // The message is owned by the main window and shows the store path that
                        // was looked up, with the project folder already prefixed for projects.
                        Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Folgende Datei kann nicht gefunden werden:\n" + strFile, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);

                        // The early return skips the end of the method, so both flags are set here
                        // by hand: loaded is true and updates are no longer marked as running.
                        m_bProjectLoaded = true;
                        m_bUpdateControlsRunning = false;
                        // On this path none of the post-processing runs. There is no background or
                        // border drawing, no SetDateControl calls, no z-order update and no timer
                        // start.
                        return;
                    }
                    // True only between the start and end tags of strPage. It gates every group
                    // and object element, while header elements are read anywhere.
                    bool bReceivedPage = false;
                    // Page element name for projects. Example: m_nYear 2015 and m_nMonth 3 give
                    // "page_2015_3", with no zero padding. It is built before the file is read, so
                    // a year forced later by productType does not change which page element is
                    // taken.
                    string strPage = "page_" + m_nYear.ToString() + "_" + m_nMonth.ToString();
                    // Templates keep their layout under a fixed element name, except files whose
                    // store path contains "templates/temp". The name is "page_2014_1" when the
                    // current m_nProductType is 12, otherwise "template". The running product type
                    // decides this, not the template's own productType, which is only read
                    // afterwards.
                    if (bIsTemplate && !strFile.Contains("templates/temp"))
                    {
                        
                        // Int32.Equals compares values, so product type 12 alone selects the dated
                        // element name for templates.
                        if (m_nProductType.Equals(12))
                        {
                            strPage = "page_2014_1";
                        }
                        else
                        {
                            strPage = "template";
                        }
                    }
                    // Reset so a template without productType does not keep a value from an
                    // earlier load.
                    m_nProductTypeTemplate = 0;
                    // Opened read only; the file is not changed by loading.
                    using (IsolatedStorageFileStream isoStream = isoStore.OpenFile(strFile, FileMode.Open, FileAccess.Read))
                    {
                        // The reader is created with default settings, so whitespace between
                        // elements arrives as Whitespace nodes, which the switch ignores. A value
                        // stored as CDATA would arrive as a CDATA node and would not be read
                        // either.
                        using (XmlReader reader = XmlReader.Create(isoStream))
                        {
                            // Any exception inside the loop ends the read at that node. The
                            // remaining nodes are skipped, two dialogs report where it stopped,
                            // and execution continues with the post-processing after the reader.
                            // The page then shows every value read before the failing one, plus
                            // defaults for the rest. One malformed color, number, boolean or enum
                            // name anywhere in the page is enough to stop the read.
                            try
                            {
                                // This loop is a flat state machine, not a tree walk. An element
                                // start only sets flags and strName, and the value arrives with
                                // the Text node that follows. Header elements are honoured
                                // wherever they appear: sw_version, productType, isBox, cardType,
                                // sizeX, sizeY, templateName, publicHolidays, schoolHolidays and
                                // dayNamesText. Everything else applies only between the start and
                                // end tags of the strPage element. There the open group flag picks
                                // the kind of object, that group's counter picks the array slot,
                                // and strName picks the property. An empty element produces no
                                // Text node, so its property keeps the value set by the reset
                                // above.
                                while (reader.Read())
                                {
                                    // Only Element, Text and EndElement nodes are handled.
                                    // Comments, declarations and other node kinds pass through
                                    // without effect.
                                    switch (reader.NodeType)
                                    {
                                        // Element names are compared with String.Equals, which is
                                        // ordinal and case-sensitive. "ProductType" would not
                                        // match "productType" and would instead fall through to
                                        // strName.
                                        case XmlNodeType.Element:
                                            // Header names are tested first, so an element inside
                                            // the page that carries a header name, such as sizeX,
                                            // is treated as a header value and does not change
                                            // strName.
                                            if (reader.Name.Equals("sw_version"))
                                            {
                                                bSW_Version = true;
                                            }
                                            else if (reader.Name.Equals("productType"))
                                            {
                                                // The flag is raised for both projects and
                                                // templates. The Text branch decides whether the
                                                // value replaces m_nProductType or goes to
                                                // m_nProductTypeTemplate.
                                                bProductType = true;
                                            }
                                            else if (reader.Name.Equals("isBox"))
                                            {
                                                bIsBox = true;
                                            }
                                            else if (reader.Name.Equals("cardType") && !bIsTemplate)
                                            {
                                                // For templates the cardType element is not flagged.
                                                // It falls through to the final else, where it
                                                // becomes strName and matches no property case.
                                                bCardType = true;
                                            }
                                            else if (reader.Name.Equals("sizeX"))
                                            {
                                                // Flagged whatever bReadPageSize is. The Text branch
                                                // tests bReadPageSize again before the width is
                                                // applied.
                                                bSizeX = true;
                                            }
                                            else if (reader.Name.Equals("sizeY"))
                                            {
                                                bSizeY = true;
                                            }
                                            else if (reader.Name.Equals("templateName") && !bIsTemplate)
                                            {
                                                // For templates, templateName is not flagged and
                                                // ends up as strName, so the selected template of
                                                // the running project stays.
                                                bSelectedTemplate = true;
                                            }
                                            else if (reader.Name.Equals("publicHolidays"))
                                            {
                                                // The flag is raised for templates as well. Their
                                                // values then take the off branch unless the text is
                                                // exactly "CustomerSize".
                                                bPublicHolidays = true;
                                            }
                                            else if (reader.Name.Equals("schoolHolidays"))
                                            {
                                                // Also raised for templates. The Text branch leaves
                                                // the school holiday state untouched for them.
                                                bSchoolHolidays = true;
                                            }
                                            else if (reader.Name.Equals("dayNamesText"))
                                            {
                                                // The label only names the component in the error
                                                // dialog.
                                                bDaynames = true;
                                                strElementName = "Namen der Tage";
                                            }
                                            else if (reader.Name.Equals(strPage))
                                            {
                                                // From here to the matching end tag, page groups are
                                                // accepted.
                                                bReceivedPage = true;
                                            }
                                            else
                                            {
                                                // Group checks require bReceivedPage, so groups
                                                // outside strPage set no flag. Their child element
                                                // names still reach strName below but are never
                                                // applied, because the Text branch also requires
                                                // bReceivedPage.
                                                if (bReceivedPage && reader.Name.Equals("images"))
                                                {
                                                    bIsImage = true;
                                                    strElementName = "images";
                                                }
                                                // images, rectangles and lines are tested as
                                                // separate ifs. From lines onward the tests form one
                                                // else-if chain, and because every name is distinct,
                                                // each element still matches at most one test.
                                                if (bReceivedPage && reader.Name.Equals("rectangles"))
                                                {
                                                    bIsRectangle = true;
                                                    strElementName = "rectangles";
                                                }
                                                if (bReceivedPage && reader.Name.Equals("lines"))
                                                {
                                                    bIsLine = true;
                                                    strElementName = "lines";
                                                }
                                                else if (bReceivedPage && reader.Name.Equals("stamps"))
                                                {
                                                    bIsStamp = true;
                                                    strElementName = "stamps";
                                                }
                                                else if (bReceivedPage && reader.Name.Equals("cliparts"))
                                                {
                                                    bIsClipArt = true;
                                                    strElementName = "cliparts";
                                                }
                                                else if (bReceivedPage && reader.Name.Equals("texts"))
                                                {
                                                    // Opening a texts group clears the image flag, so
                                                    // text values are never also written into the last
                                                    // image read.
                                                    bIsImage = false;
                                                    bIsText = true;
                                                    strElementName = "texts";
                                                }
                                                else if (bReceivedPage && reader.Name.Equals("MonthThumbs"))
                                                {
                                                    // Opening MonthThumbs switches later Text nodes away
                                                    // from the background and days branches, which are
                                                    // chained behind the month thumb branch with else.
                                                    bIsMonthThumb = true;
                                                    strElementName = "MonthThumbs";
                                                }
                                                else if (bReceivedPage && reader.Name.Equals("background"))
                                                {
                                                    // The background group feeds mostly window controls
                                                    // and fields, not an array slot, so it has no
                                                    // counter.
                                                    bIsBackground = true;
                                                    strElementName = "background";
                                                }
                                                else if (bReceivedPage && reader.Name.Equals("days"))
                                                {
                                                    // The days group has no counter either. All its
                                                    // values go to m_DateControl, some mirrored onto
                                                    // m_DateControl02.
                                                    bIsDays = true;
                                                    strElementName = "days";
                                                }

                                                else if (bReceivedPage && reader.Name.Equals("image"))
                                                {
                                                    nImageCount++;
                                                    // Only the first 40 image elements of a page are
                                                    // used. For the 41st and later, the image flag is
                                                    // cleared and the switch is left before strName is
                                                    // updated, so no image receives their values.
                                                    // ArrayImages is never indexed with the overflowing
                                                    // counter.
                                                    if (nImageCount >= 40)
                                                    {
                                                        bIsImage = false;
                                                        break;
                                                    }
                                                    // strElementName is set only for accepted images, so
                                                    // the error dialog names the component of the last
                                                    // accepted element.
                                                    strElementName = "image";
                                                }
                                                else if (bReceivedPage && reader.Name.Equals("rectangle"))
                                                {
                                                    nRectangleCount++;
                                                    // Same cap for rectangles: slots 0 to 29. Later
                                                    // rectangle elements are counted but not applied.
                                                    if (nRectangleCount >= 30)
                                                    {
                                                        bIsRectangle = false;
                                                        break;
                                                    }
                                                    // The error dialog label for an accepted rectangle
                                                    // is the singular "rectangle".
                                                    strElementName = "rectangle";
                                                }
                                                else if (bReceivedPage && reader.Name.Equals("line"))
                                                {
                                                    // Line counter. The first line element of the page
                                                    // fills slot 0.
                                                    nLineCount++;
                                                    // Same cap for lines: slots 0 to 29.
                                                    if (nLineCount >= 30)
                                                    {
                                                        bIsLine = false;
                                                        break;
                                                    }
                                                    // A single line is labelled "lines" in the error
                                                    // dialog, the same as its group, and stamps and
                                                    // cliparts below are labelled the same way.
                                                    strElementName = "lines";
                                                }
                                                else if (bReceivedPage && reader.Name.Equals("stamp"))
                                                {
                                                    nStampCount++;
                                                    // Same cap for stamps: slots 0 to 19.
                                                    if (nStampCount >= 20)
                                                    {
                                                        bIsStamp = false;
                                                        break;
                                                    }
                                                    strElementName = "stamps";
                                                }
                                                else if (bReceivedPage && reader.Name.Equals("clipart"))
                                                {
                                                    nClipArtCount++;
                                                    // Same cap for cliparts: slots 0 to 19.
                                                    if (nClipArtCount >= 20)
                                                    {
                                                        bIsClipArt = false;
                                                        break;
                                                    }
                                                    strElementName = "cliparts";
                                                }
                                                else if (bReceivedPage && reader.Name.Equals("text"))
                                                {
                                                    nTextCount++;
                                                    // Same cap for texts: slots 0 to 29.
                                                    if (nTextCount >= 30)
                                                    {
                                                        bIsText = false;
                                                        break;
                                                    }
                                                    strElementName = "text";
                                                }
                                                else if (bIsMonthThumb && reader.Name.Equals("MonthThumb"))
                                                {
                                                    nMonthThumbCount++;
                                                    // Twelve slots, indexes 0 to 11. Clearing the group
                                                    // flag also stops the remaining values of this
                                                    // MonthThumbs group from reaching any thumb.
                                                    if (nMonthThumbCount >= 12)
                                                    {
                                                        bIsMonthThumb = false;
                                                        break;
                                                    }
                                                    strElementName = "MonthThumb";
                                                }
                                                // Every non-header element name becomes the property
                                                // key for the next Text node. Group names such as
                                                // "images" also land here but match no property
                                                // case.
                                                strName = reader.Name;
                                            }
                                            // Leaves the Element case. The caps above leave it
                                            // earlier, before strName is updated, so an over-cap
                                            // element's own name is not recorded.
                                            break;
                                        // Text nodes are handled in two stages. First at most one
                                        // header flag consumes the value, then, independently, the
                                        // page group flags apply it as a property through strName.
                                        case XmlNodeType.Text:
                                            // sw_version values containing "windows" are skipped,
                                            // so a keeps its value of 0.
                                            if (bSW_Version)
                                            {
                                                // ToLower runs under the invariant culture set at
                                                // the start, so "Windows" in any letter case is
                                                // detected and skipped.
                                                if (!reader.Value.ToLower().Contains("windows"))
                                                {
                                                    a = byte.Parse(reader.Value);
                                                }
                                                // The flag is cleared whichever way the value went,
                                                // so only the first Text node after sw_version is
                                                // taken as the version.
                                                bSW_Version = false;
                                            }
                                            else if (bProductType)
                                            {
                                                if (!bIsTemplate)
                                                {
                                                    // For projects the file's product type replaces the
                                                    // running one. A non-numeric value ends the read.
                                                    // Types 10, 1, 11 and 12 force m_nYear; other types
                                                    // keep it. strPage was already built, so this year
                                                    // change does not change the page read.
                                                    m_nProductType = byte.Parse(reader.Value);
                                                   
                                                    if (m_nProductType.Equals(10))
                                                    {
                                                        m_nYear = 2016;
                                                    }
                                                    else if (m_nProductType.Equals(1) || m_nProductType.Equals(11) || m_nProductType.Equals(12))
                                                    {
                                                        m_nYear = 2014;
                                                    }
  
                                                }
                                                else
                                                {
                                                    // For templates the value goes to
                                                    // m_nProductTypeTemplate so the running product type
                                                    // is not switched. It was set to 0 before the read,
                                                    // so a template without productType leaves it at 0.
                                                    m_nProductTypeTemplate = byte.Parse(reader.Value);
                                                }
                                                // Cleared after either branch, so a later stray Text
                                                // node is not read as a product type again.
                                                bProductType = false;
                                            }
                                            else if (bIsBox)
                                            {
                                                // Only the exact text "true" sets the box flag;
                                                // "True" or "1" clear it.
                                                if (reader.Value.Equals("true"))
                                                {
                                                    m_bIsBoxCalendar = true;
                                                }
                                                else
                                                {
                                                    m_bIsBoxCalendar = false;
                                                }
                                                bIsBox = false;
                                            }
                                            else if (bCardType)
                                            {
                                                // A card type that is not a number from 0 to 255
                                                // ends the read.
                                                m_nCardType = byte.Parse(reader.Value);

                                                // Cleared so the next Text node is not read as a
                                                // card type.
                                                bCardType = false;
                                            }
                                            else if (bSizeX && bReadPageSize)
                                            {
                                                // Page width in pixels. A stored width of exactly
                                                // 1007 is loaded as 2165. With bReadPageSize false
                                                // this branch is skipped and the current page size
                                                // stays.
                                                m_sizePage.Width = double.Parse(reader.Value);
                                                // The parsed number is compared, not the text, so
                                                // "1007", "1007.0" and "1007.00" all take the
                                                // replacement, while "1007.5" stays as it is.
                                                double dCanvasWidth = m_sizePage.Width;

                                                if (dCanvasWidth.Equals(1007))
                                                {
                                                    m_sizePage.Width = 2165;
                                                }
                                              
                                                // Objects convert their relative positions with
                                                // CanvasPage.Width and Height at the moment each
                                                // value is read. sizeX and sizeY must therefore
                                                // precede the page element in the file, or positions
                                                // use the previous page size.
                                                CanvasBinding.Width = m_RectangleBG.Width = CanvasPage.Width = m_sizePage.Width;
                                                // The background border rectangle is resized
                                                // together with the canvas and the background
                                                // rectangle.
                                                m_BG_Border.Width = m_sizePage.Width;
                                               // Cleared only inside this branch. With
                                               // bReadPageSize false the flag stays raised but no
                                               // branch ever acts on it.
                                               bSizeX = false;
                                            }
                                            else if (bSizeY && bReadPageSize)
                                            {
                                                // A stored height of exactly 634 is loaded as 1361.
                                                // CanvasBinding only ever receives a width here,
                                                // never a height.
                                                m_sizePage.Height = double.Parse(reader.Value);
                                                // As with the width, "634.0" also matches, because
                                                // the comparison uses the parsed double.
                                                double dCanvasHeight = m_sizePage.Height;
                                                if (dCanvasHeight.Equals(634))
                                                {
                                                    m_sizePage.Height = 1361;
                                                }

                                                // m_RectangleBG and the canvas take the height in
                                                // one chained assignment, so both show the same
                                                // value.
                                                m_RectangleBG.Height = CanvasPage.Height = m_sizePage.Height;
                                                m_BG_Border.Height = m_sizePage.Height;
                                                // Cleared so the next Text node is not taken as a
                                                // height.
                                                bSizeY = false;
                                            }
                                            else if (bSelectedTemplate)
                                            {
                                                // Only projects take over the template name.
                                                m_strSelectedTemplate = reader.Value;
                                                // Cleared after one value, so the template name is
                                                // the first Text node after templateName.
                                                bSelectedTemplate = false;
                                            }
                                            else if (bPublicHolidays)
                                            {
                                                // publicHolidays holds "<Staat>yy<Country>", split
                                                // at the first "yy". Example: "DeutschlandyyBayern"
                                                // gives Staat "Deutschland" and Country "Bayern".
                                                // The separator must start after index 2. A missing
                                                // "yy" (IndexOf returns -1) or an earlier one
                                                // switches public holidays off. The exact value
                                                // "CustomerSize" instead marks the collage customer
                                                // size and leaves the holiday settings untouched.
                                                // Template loads take the off branch for every other
                                                // value.
                                                var nFirstDayOf = reader.Value.IndexOf("yy");
                                                // The CustomerSize test runs first, so that exact
                                                // value never reaches the holiday branches, even
                                                // though IndexOf was already computed for it.
                                                if (reader.Value.Equals("CustomerSize"))
                                                {
                                                    m_bCollageCustomerSize = true;
                                                }
                                                else if (nFirstDayOf > 2 && !bIsTemplate)
                                                {
                                                    // Field and checkbox are switched on together before
                                                    // any combo is matched.
                                                    m_DateControl.m_bPublicHolidays = true; CheckPublicHolidays.IsChecked = true; 
                                                    // Everything before the first "yy" becomes the
                                                    // Staat. With nFirstDayOf > 2, the Staat is at least
                                                    // three characters long.
                                                    m_DateControl.m_strPublicHolidaysStaat = reader.Value.Substring(0, nFirstDayOf);
                                                    // Combo lookups need an exact string match. With no
                                                    // match, the combo keeps its previous selection
                                                    // while the date control already holds the new
                                                    // Staat.
                                                    foreach (string strStaat in ComboFeiertageStaat.Items)
                                                    {
                                                        // The foreach casts every item to string, so this
                                                        // combo must hold plain strings. String.Equals is
                                                        // ordinal and case-sensitive: "deutschland" would
                                                        // not select "Deutschland".
                                                        if (strStaat.Equals(m_DateControl.m_strPublicHolidaysStaat))
                                                        {
                                                            // The matching item is selected and the loop stops
                                                            // at the first match.
                                                            ComboFeiertageStaat.SelectedItem = strStaat;
                                                            break;
                                                        }
                                                    }
                                                    // Country is everything after the separator. For
                                                    // "DeutschlandyyBayern", nFirstDayOf is 11, so the
                                                    // substring starts at 13 with length 19 - 13 = 6.
                                                    m_DateControl.m_strPublicHolidaysCountry = reader.Value.Substring(nFirstDayOf + 2, reader.Value.Length - (nFirstDayOf + 2));

                                                    // Only these three Staat values have a region list
                                                    // to select from. Any other Staat still stores its
                                                    // Country but selects nothing.
                                                    if (m_DateControl.m_strPublicHolidaysStaat.Equals("Deutschland"))
                                                    {
                                                        // The German region list is searched with the same
                                                        // exact, case-sensitive comparison as the Staat
                                                        // combo.
                                                        foreach (string strLand in ComboFeiertageLaender.Items)
                                                        {
                                                            if (strLand.Equals(m_DateControl.m_strPublicHolidaysCountry))
                                                            {
                                                                ComboFeiertageLaender.SelectedItem = strLand;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    else if (m_DateControl.m_strPublicHolidaysStaat.Equals("Schweiz"))
                                                    {
                                                        // The Swiss list is a separate combo, searched the
                                                        // same way.
                                                        foreach (string strLand in ComboFeiertageLaenderSchweiz.Items)
                                                        {
                                                            if (strLand.Equals(m_DateControl.m_strPublicHolidaysCountry))
                                                            {
                                                                ComboFeiertageLaenderSchweiz.SelectedItem = strLand;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    else if (m_DateControl.m_strPublicHolidaysStaat.Equals("Österreich"))
                                                    {
                                                        // The Austrian list is a third combo. A Country
                                                        // missing from it leaves that combo's selection
                                                        // unchanged.
                                                        foreach (string strLand in ComboFeiertageLaenderAu.Items)
                                                        {
                                                            if (strLand.Equals(m_DateControl.m_strPublicHolidaysCountry))
                                                            {
                                                                ComboFeiertageLaenderAu.SelectedItem = strLand;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // In the off branch the Country is cleared, but the
                                                    // Staat and the combo selections stay as they were.
                                                    m_DateControl.m_bPublicHolidays = false; CheckPublicHolidays.IsChecked = false; 
                                                    m_DateControl.m_strPublicHolidaysCountry = "";
                                                }
                                                // Runs once for every publicHolidays value,
                                                // whichever branch was taken, including the off and
                                                // CustomerSize cases.
                                                SetPublicHolidays(false);
                                                // Cleared so only one Text node per publicHolidays
                                                // element is interpreted.
                                                bPublicHolidays = false;
                                            }
                                            else if (bSchoolHolidays)
                                            {

                                                // Values of 2 characters or fewer, and all template
                                                // loads, leave the current school holiday state as
                                                // it was. Unlike public holidays, this branch never
                                                // switches them off.
                                                if (reader.Value.Length > 2 && !bIsTemplate)
                                                {
                                                    m_DateControl.m_bSchoolHolidays = true;  CheckSchoolHolidays.IsChecked = true;
                                                    // The whole value is taken as the country name.
                                                    // There is no separator here as in publicHolidays.
                                                    m_DateControl.m_strSchoolHolidaysCountry = reader.Value;
                                                    // This list holds ComboBoxItem objects, so the match
                                                    // is made on their Content text, not on the item
                                                    // itself.
                                                    foreach (ComboBoxItem liste in ComboSchoolHolidaysLaender.Items)
                                                    {
                                                        // Each item is cast to ComboBoxItem and compared by
                                                        // its Content text. String.Equals is ordinal and
                                                        // case-sensitive, and the loop stops at the first
                                                        // match.
                                                        if (liste.Content.ToString().Equals(m_DateControl.m_strSchoolHolidaysCountry))
                                                        {
                                                            ComboSchoolHolidaysLaender.SelectedItem = liste;
                                                            break;
                                                        }
                                                    }
                                                }
                                                // Cleared in every case, including templates and
                                                // short values.
                                                bSchoolHolidays = false;
                                            }
                                            else if (bDaynames)
                                            {
                                                // Day names come only from projects and only when
                                                // the value is longer than 2 characters; templates
                                                // keep the current names.
                                                if (reader.Value.Length > 2 && !bIsTemplate)
                                                {
                                                    // The raw text is handed unchanged to
                                                    // m_DayNames.Deserialze. Only the first grid
                                                    // receives it, and SetDateControl02 copies each
                                                    // label to the second grid after the read.
                                                    m_DateControl.m_DayNames.Deserialze(reader.Value);
                                                }
                                                // Cleared so only the first Text node after
                                                // dayNamesText is used.
                                                bDaynames = false;
                                            }

                                            // Runs for every Text node, including one just
                                            // consumed as a header value. strName then still holds
                                            // the last non-header element name.
                                            if (bReceivedPage)
                                            {
                                                //+++ IMAGES
                                                
                                                if (bIsImage)
                                                {
                                                    // Only used to report which image failed.
                                                    nCount = nImageCount;
                                                    // The slot is the one opened by the most recent
                                                    // image element, so every property between one image
                                                    // element and the next goes to the same control.
                                                    MyImageControl imageComp = (MyImageControl)ArrayImages.GetValue(nImageCount);
                                                    // Names that match no case, such as the group or
                                                    // element names themselves, fall through without
                                                    // effect.
                                                    switch (strName)
                                                    {
                                                        case "Visibility":
                                                            // Only the exact text "true" shows the image. The
                                                            // canvas width is copied at the same time so the
                                                            // control works with the width sizeX just set.
                                                            imageComp.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                            imageComp.m_dCanvasPageWidth = CanvasPage.Width;
                                                            break;
                                                        // Horizontal centring is set only by the exact text
                                                        // "true". Any other text, including "True", turns it
                                                        // off.
                                                        case "CenterX":
                                                            imageComp.m_bCenterX = (reader.Value == "true");
                                                            break;
                                                        // Vertical centring follows the same exact "true"
                                                        // rule. The shared checkbox was reset to unchecked
                                                        // before the read.
                                                        case "CenterY":
                                                            imageComp.m_bCenterY = (reader.Value == "true");
                                                            break;
                                                        case "Width":
                                                            // m_WidthRel keeps the relative width, and SetWidth
                                                            // receives that relative value, not pixels.
                                                            imageComp.m_WidthRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            imageComp.SetWidth(imageComp.m_WidthRel);
                                                            break;
                                                        case "PosX":
                                                            imageComp.m_PosXRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // PosX is a percentage of the page width. Example:
                                                            // 25 on a 2165 px canvas gives 25 × 2165 / 100 =
                                                            // 541.25 px. m_PosXRel keeps the percentage, while
                                                            // m_PosX and Canvas.Left hold pixels.
                                                            imageComp.m_PosX = CanvasPage.Width * imageComp.m_PosXRel / 100;
                                                            Canvas.SetLeft(imageComp, imageComp.m_PosX);
                                                            break;
                                                        // Vertical image position, with the same comma
                                                        // handling and percentage conversion as PosX.
                                                        case "PosY":
                                                            imageComp.m_PosYRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // Same conversion vertically. Example: PosY 50 on a
                                                            // 1361 px canvas gives 680.5 px.
                                                            imageComp.m_PosY = CanvasPage.Height * imageComp.m_PosYRel / 100;
                                                            Canvas.SetTop(imageComp, imageComp.m_PosY);
                                                            break;
                                                        // The angle is passed straight through, with false
                                                        // as second argument, as with most image setters
                                                        // during the load.
                                                        case "RotationZ":
                                                            double dAngleZ = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            imageComp.SetProjectionZ(dAngleZ, false);
                                                            break;
                                                        // Convert.ToBoolean accepts "true" and "false" in
                                                        // any letter case and throws on anything else, such
                                                        // as "1", which ends the read.
                                                        case "KeepImageRatio":
                                                            imageComp.m_bKeepImageRatio = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        // Convert.ToInt32 needs a whole number. "2.5" throws
                                                        // a FormatException and ends the read.
                                                        case "ImageOtherRatioMoveH":
                                                            imageComp.m_nImageOtherRatioMoveH = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "ImageOtherRatioMoveV":
                                                            imageComp.m_nImageOtherRatioMoveV = Convert.ToInt32(reader.Value);
                                                            break;
                                                        // The zoom values are only stored. SetZoom applies
                                                        // all three after the read, and only for visible
                                                        // images.
                                                        case "ImageZoom":
                                                            imageComp.m_nImageZoom = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "ImageZoomMoveH":
                                                            imageComp.m_nImageZoomMoveH = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "ImageZoomMoveV":
                                                            imageComp.m_nImageZoomMoveV = Convert.ToInt32(reader.Value);
                                                            break;
                                                        // Unlike Width, the height is passed straight to
                                                        // SetHeight without being kept in a relative field
                                                        // here.
                                                        case "Height":
                                                            imageComp.SetHeight(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ZIndex":
                                                            // Zero or negative stored values leave m_nZIndex as
                                                            // it was, because the reset loop above does not
                                                            // touch z indexes.
                                                            if (Convert.ToInt32(reader.Value) > 0)
                                                            {
                                                                imageComp.m_nZIndex = Convert.ToInt32(reader.Value.Replace(",", "."));
                                                            }
                                                            break;
                                                        // The skew flag is shown or hidden through ShowSkew.
                                                        // The angles follow in SkewX and SkewY.
                                                        case "Skew":
                                                            imageComp.ShowSkew(Convert.ToBoolean(reader.Value), false);
                                                            break;
                                                        case "SkewX":
                                                            imageComp.SetSkewX(Convert.ToDouble(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                        case "SkewY":
                                                            imageComp.SetSkewY(Convert.ToDouble(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                        case "RoundedCorners":
                                                            imageComp.ShowRoundedCorners(Convert.ToBoolean(reader.Value), false);
                                                            // After a RoundedCorners value, a equals
                                                            // m_nSW_Version. For the rest of this file, the
                                                            // StrokeRadius and background position conversions
                                                            // that test a < m_nSW_Version therefore no longer
                                                            // apply, including for later images and the
                                                            // background.
                                                            a = m_nSW_Version;
                                                            break;
                                                        case "StrokeRadius":
                                                            imageComp.SetRoundedCorners(Convert.ToDouble(reader.Value), false);
                                                            // While a is still lower than m_nSW_Version, the
                                                            // rounded corner flag is derived from the radius
                                                            // just applied on the line above. A radius above 0
                                                            // turns rounded corners on, and 0 turns them off.
                                                            if (a < m_nSW_Version)
                                                            {
                                                                if (imageComp.m_dStrokeRadius > 0)
                                                                {
                                                                    imageComp.ShowRoundedCorners(true, true);
                                                                }
                                                                else
                                                                {
                                                                    imageComp.ShowRoundedCorners(false, true);
                                                                }
                                                            }
                                                            break;
                                                        // The comma replacement does not affect "true" or
                                                        // "false". Convert.ToBoolean still throws on any
                                                        // other text.
                                                        case "ShowStroke":
                                                            imageComp.ShowStroke(Convert.ToBoolean(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                        // Stroke thickness and distance are applied at once,
                                                        // each with false as second argument.
                                                        case "StrokeThickness":
                                                            imageComp.SetStrokeThickness(Convert.ToDouble(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                        case "StrokeDistance":
                                                            imageComp.SetStrokeDistance(Convert.ToDouble(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                        case "StrokeColor":
                                                            Color colorStroke = Colors.Gray;
                                                            // Colors are stored as "#AARRGGBB", and Substring(1,
                                                            // 2) skips the leading character. Example:
                                                            // "#80FF0000" gives A 128, R 255, G 0, B 0. A value
                                                            // shorter than nine characters throws and ends the
                                                            // read. All four channels are overwritten, so the
                                                            // starting Colors.Gray never shows.
                                                            colorStroke.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorStroke.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorStroke.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorStroke.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            imageComp.SetStrokeColor(colorStroke);
                                                            break;
                                                        // ShowFrame, FrameDistance and FrameImage are only
                                                        // stored in fields here. No frame setter is called
                                                        // during the read.
                                                        case "ShowFrame":
                                                            imageComp.m_bShowFrame = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "FrameDistance":
                                                            imageComp.m_dFrameDistance = Convert.ToDouble(reader.Value);
                                                            break;
                                                        case "FrameImage":
                                                            imageComp.m_strFrameImage = reader.Value;
                                                            break;
                                                        // The shadow is switched through ShowShadow. Depth,
                                                        // blur radius, direction and color follow as
                                                        // separate values.
                                                        case "ShowShadow":
                                                            imageComp.ShowShadow(Convert.ToBoolean(reader.Value), false);
                                                            break;
                                                        case "ShadowDepth":
                                                            imageComp.SetShadowDepth(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShadowBlurRadius":
                                                            imageComp.SetShadowBlurRadius(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShadowDirection":
                                                            imageComp.SetShadowDirection(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        // Uses the same #AARRGGBB layout as StrokeColor, and
                                                        // a short value throws in the same way.
                                                        case "ShadowColor":
                                                            Color colorShadow = Colors.Gray;
                                                            colorShadow.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorShadow.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorShadow.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorShadow.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            imageComp.SetShadowColor(colorShadow);
                                                            break;
                                                        // The mirror flag is only stored here. ShowMirror
                                                        // applies it after the read, and only for visible
                                                        // images.
                                                        case "ShowMirror":
                                                            imageComp.m_bShowMirror = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        // The mirror geometry is applied at once through the
                                                        // setters.
                                                        case "MirrorAngle":
                                                            imageComp.SetMirrorAngle(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorHeight":
                                                            imageComp.SetMirrorHeight(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorDistance":
                                                            imageComp.SetMirrorDistance(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorStrength":
                                                            // Strength is clamped at 100. For example, 130
                                                            // becomes 100 and 75 stays 75. Values below 0 are
                                                            // passed on as they are.
                                                            if (Convert.ToDouble(reader.Value.Replace(",", ".")) > 100) { imageComp.m_dMirrorStrength = 100; } else { imageComp.m_dMirrorStrength = Convert.ToDouble(reader.Value.Replace(",", ".")); }
                                                            imageComp.SetMirrorStrength(imageComp.m_dMirrorStrength);
                                                            break;
                                                        case "MirrorGradientStop01":
                                                            imageComp.SetMirrorGradientStop01(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorGradientStop02":
                                                            imageComp.SetMirrorGradientStop02(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShowOpacity":
                                                            // ShowOpacity and OpacityValue each pass the other
                                                            // part's current value. Either order in the file
                                                            // ends with both parts applied.
                                                            imageComp.SetOpacity(Convert.ToBoolean(reader.Value), imageComp.m_nOpacity);
                                                            break;
                                                        // Convert.ToInt32 requires a whole number for the
                                                        // opacity value. The flag passed along is the one
                                                        // currently stored.
                                                        case "OpacityValue":
                                                            imageComp.SetOpacity(imageComp.m_bOpacity, Convert.ToInt32(reader.Value));
                                                            break;
                                                        // The opacity mask is switched through
                                                        // ShowOpacityMask. Its gradient stops, radii and
                                                        // origin follow as separate values.
                                                        case "ShowOpacityMask":
                                                            imageComp.ShowOpacityMask(Convert.ToBoolean(reader.Value));
                                                            break;
                                                        case "OpacityMaskGradientStop01":
                                                            imageComp.SetOpacityMaskGradientStop01(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "OpacityMaskGradientStop02":
                                                            imageComp.SetOpacityMaskGradientStop02(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "OpacityMaskRadiusX":
                                                            imageComp.SetOpacityMaskRadiusX(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "OpacityMaskRadiusY":
                                                            imageComp.SetOpacityMaskRadiusY(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        // These element names start with a "d", unlike the
                                                        // other opacity names, and must match exactly.
                                                        case "dOpacityGradientOriginX":
                                                            imageComp.SetOpacityGradientOriginX(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "dOpacityGradientOriginY":
                                                            imageComp.SetOpacityGradientOriginY(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShowOpacityBrushImage":
                                                            // Same pairing for the brush image flag and its
                                                            // name, so either may come first.
                                                            imageComp.ShowOpacityBrushFromImage(Convert.ToBoolean(reader.Value), imageComp.m_strOpacityBrushImage);
                                                            break;
                                                        case "OpacityBrushImage":
                                                            // The brush image name is paired with the flag
                                                            // stored so far. A later ShowOpacityBrushImage value
                                                            // passes this name back in.
                                                            imageComp.ShowOpacityBrushFromImage(imageComp.m_bShowOpacityBrushImage, reader.Value);
                                                            break;
                                                        case "OpacityBrushImageOwn":
                                                            string strOpacityBrushImageOwn = reader.Value;
                                                            // The own brush image is a path on the normal file
                                                            // system, not in isolated storage. It is used only
                                                            // when ShowOpacityBrushImage came earlier and turned
                                                            // the brush on, the path is longer than one
                                                            // character, and the file exists. Otherwise it is
                                                            // skipped without a message.
                                                            if (strOpacityBrushImageOwn.Length > 1 && imageComp.m_bShowOpacityBrushImage && System.IO.File.Exists(strOpacityBrushImageOwn))
                                                            {
                                                                imageComp.ShowOpacityBrushFromImageOwn(strOpacityBrushImageOwn);
                                                            }
                                                            break;
                                                        case "ShowTransparentBorder":
                                                            // This setter receives true as its second argument,
                                                            // where most image setters in this switch get false.
                                                            imageComp.ShowTransparentBorder(Convert.ToBoolean(reader.Value), true);
                                                            break;
                                                        case "TransparentBorder_Deepth":
                                                            double dTB_Deepth = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // Depths above the up-down's current maximum are
                                                            // replaced by 20, not by that maximum.
                                                            if (dTB_Deepth > UpDownImageTransparentBorder_Deepth.Maximum) { dTB_Deepth = 20; }
                                                            // Example: with a maximum of 50, a stored 80 becomes
                                                            // 20, while 35 is used as it is.
                                                            imageComp.SetTransparentBorder_Deepth(dTB_Deepth, false);
                                                            break;
                                                        // Gradation and rounding of the transparent border
                                                        // are applied at once, with false as second
                                                        // argument.
                                                        case "TransparentBorder_Abstufung":
                                                            imageComp.SetTransparentBorder_Abstufung(Convert.ToDouble(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                        case "TransparentBorder_Rundung":
                                                            imageComp.SetTransparentBorder_Rundung(Convert.ToDouble(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                    }
                                                }

                                                //+++ RECTANGLES
                                                if (bIsRectangle)
                                                {
                                                    // The slot is chosen by nRectangleCount, the index
                                                    // opened by the latest rectangle element.
                                                    MyRectangleControl rectComp = (MyRectangleControl)ArrayRectangles.GetValue(nRectangleCount);
                                                    switch (strName)
                                                    {
                                                        // Rectangles store both page width and height at
                                                        // this point, whereas images store only the width.
                                                        case "Visibility":
                                                            rectComp.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                            rectComp.m_dCanvasPageWidth = CanvasPage.Width;
                                                            rectComp.m_dCanvasPageHeight = CanvasPage.Height;
                                                            break;
                                                        case "CenterX":
                                                            rectComp.m_bCenterX = (reader.Value == "true");
                                                            break;
                                                        case "Width":
                                                            rectComp.SetWidth(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "Height":
                                                            rectComp.SetHeight(Convert.ToDouble(reader.Value));
                                                            break;
                                                        // Example: PosX 50 on a 2165 px canvas puts the left
                                                        // edge at 1082.5 px. The percentage stays in
                                                        // m_PosXRel.
                                                        case "PosX":
                                                            rectComp.m_PosXRel = Convert.ToDouble(reader.Value);
                                                            rectComp.m_PosX = CanvasPage.Width * rectComp.m_PosXRel / 100;
                                                            Canvas.SetLeft(rectComp, rectComp.m_PosX);
                                                            break;
                                                        // Vertical rectangle position. Example: 25 on a 1361
                                                        // px canvas gives 340.25 px.
                                                        case "PosY":
                                                            rectComp.m_PosYRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            rectComp.m_PosY = CanvasPage.Height * rectComp.m_PosYRel / 100;
                                                            Canvas.SetTop(rectComp, rectComp.m_PosY);
                                                            break;
                                                        case "RotationZ":
                                                            rectComp.SetProjectionZ(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "ZIndex":
                                                            rectComp.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;
                                                        // The fill color is applied immediately through
                                                        // SetBGColor, whereas line colors wait for the
                                                        // post-processing.
                                                        case "BGColor":
                                                            Color colorRect = Colors.Gray;
                                                            colorRect.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorRect.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorRect.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorRect.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            rectComp.SetBGColor(colorRect);
                                                            break;
                                                        // The stroke flag, thickness and radius are applied
                                                        // as they arrive.
                                                        case "ShowStroke":
                                                            rectComp.ShowStroke(Convert.ToBoolean(reader.Value));
                                                            break;
                                                        case "StrokeThickness":
                                                            rectComp.SetStrokeThickness(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "StrokeRadius":
                                                            rectComp.SetStrokeRadius(Convert.ToDouble(reader.Value));
                                                            break;
                                                        // The stroke color is built from the same #AARRGGBB
                                                        // layout and applied at once.
                                                        case "StrokeColor":
                                                            Color colorRectStroke = Colors.Gray;
                                                            colorRectStroke.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorRectStroke.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorRectStroke.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorRectStroke.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            rectComp.SetStrokeColor(colorRectStroke);
                                                            break;
                                                        // The same flag-and-name pairing as for images, so
                                                        // either of the two values may come first.
                                                        case "ShowOpacityBrushImage":
                                                            rectComp.ShowOpacityBrushFromImage(Convert.ToBoolean(reader.Value), rectComp.m_strOpacityBrushImage);
                                                            break;
                                                        case "OpacityBrushImage":
                                                            rectComp.ShowOpacityBrushFromImage(rectComp.m_bShowOpacityBrushImage, reader.Value);
                                                            break;
                                                    }

                                                }
                                                //+++ LINES
                                                if (bIsLine)
                                                {
                                                    // The slot is chosen by nLineCount, the index opened
                                                    // by the latest line element.
                                                    MyLineControl lineComp = (MyLineControl)ArrayLines.GetValue(nLineCount);
                                                    switch (strName)
                                                    {
                                                        // Lines, like rectangles, keep both page dimensions
                                                        // for later recalculation.
                                                        case "Visibility":
                                                            lineComp.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                            lineComp.m_dCanvasPageWidth = CanvasPage.Width;
                                                            lineComp.m_dCanvasPageHeight = CanvasPage.Height;
                                                            break;
                                                        // Length and thickness are applied immediately
                                                        // through their setters.
                                                        case "Length":
                                                            lineComp.SetLength(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "Thickness":
                                                            lineComp.SetThickness(Convert.ToDouble(reader.Value));
                                                            break;
                                                        // Example: PosX 10 on a 2165 px canvas puts the
                                                        // line's left edge at 216.5 px.
                                                        case "PosX":
                                                            lineComp.m_PosXRel = Convert.ToDouble(reader.Value);
                                                            lineComp.m_PosX = CanvasPage.Width * lineComp.m_PosXRel / 100;
                                                            Canvas.SetLeft(lineComp, lineComp.m_PosX);
                                                            break;
                                                        case "PosY":
                                                            lineComp.m_PosYRel = Convert.ToDouble(reader.Value);
                                                            lineComp.m_PosY = CanvasPage.Height * lineComp.m_PosYRel / 100;
                                                            Canvas.SetTop(lineComp, lineComp.m_PosY);
                                                            break;
                                                        case "RotationZ":
                                                            lineComp.SetProjectionZ(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "ZIndex":
                                                            lineComp.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;
                                                        // The color mode flags are only stored here. A line
                                                        // with neither flag set to "true" gets no color call
                                                        // after the read.
                                                        case "Color_Solid":
                                                            lineComp.m_bColor_Solid = (reader.Value == "true");
                                                            break;
                                                        case "Color_Linear":
                                                            lineComp.m_bColor_Linear = (reader.Value == "true");
                                                            break;
                                                        // The first color serves the solid fill and is also
                                                        // the start of the gradient. It is only stored here.
                                                        case "BGColor01":
                                                            Color colorLine = Colors.Gray;
                                                            colorLine.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorLine.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorLine.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorLine.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            lineComp.m_colorBackground1 = colorLine;
                                                            break;
                                                        // The second color is used only by the linear
                                                        // gradient after the read.
                                                        case "BGColor02":
                                                            Color colorLine02 = Colors.Gray;
                                                            colorLine02.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorLine02.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorLine02.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorLine02.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            lineComp.m_colorBackground2 = colorLine02;
                                                            break;

                                                    }
                                                }

                                                //+++ STAMPS
                                                if (bIsStamp)
                                                {
                                                    // Stamps reuse the image control type but have their
                                                    // own array and counter.
                                                    MyImageControl stampComp = (MyImageControl)ArrayStamps.GetValue(nStampCount);
                                                    switch (strName)
                                                    {
                                                        case "Visibility":
                                                            stampComp.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                            // m_bShowStamp mirrors the visibility, because
                                                            // ShowStamp is called with it once the font arrives.
                                                            stampComp.m_bShowStamp = (reader.Value == "true");
                                                            // The stamp takes the canvas width at the moment its
                                                            // visibility is read.
                                                            stampComp.m_dCanvasPageWidth = CanvasPage.Width;
                                                            break;
                                                        // The stamp width is applied at once through
                                                        // SetWidth.
                                                        case "Width":
                                                            stampComp.SetWidth(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "PosX":
                                                            stampComp.m_PosXRel = Convert.ToDouble(reader.Value);
                                                            stampComp.m_PosX = CanvasPage.Width * stampComp.m_PosXRel / 100;
                                                            Canvas.SetLeft(stampComp, stampComp.m_PosX);
                                                            break;
                                                        case "PosY":
                                                            stampComp.m_PosYRel = Convert.ToDouble(reader.Value);
                                                            stampComp.m_PosY = CanvasPage.Height * stampComp.m_PosYRel / 100;
                                                            Canvas.SetTop(stampComp, stampComp.m_PosY);
                                                            break;
                                                        case "RotationZ":
                                                            // Stamps pass true as the second argument of
                                                            // SetProjectionZ, whereas images pass false.
                                                            stampComp.SetProjectionZ(Convert.ToDouble(reader.Value), true);
                                                            break;
                                                        case "ZIndex":
                                                            stampComp.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "colorStamp":
                                                            // The four channels are written straight into the
                                                            // stamp's own m_colorStamp. No setter is called, so
                                                            // the color takes effect only when ShowStamp runs.
                                                            stampComp.m_colorStamp.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            stampComp.m_colorStamp.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            stampComp.m_colorStamp.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            stampComp.m_colorStamp.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        // The character is only stored. It is drawn when
                                                        // StampFontFamily triggers ShowStamp.
                                                        case "StampChar":
                                                            stampComp.m_strStampChar = reader.Value;
                                                            break;
                                                        case "StampFontFamily":
                                                            stampComp.m_strStampFontFamily = reader.Value;
                                                            // Only the font value redraws the stamp, with the
                                                            // visibility, color and character read so far.
                                                            // Visibility, colorStamp and StampChar must come
                                                            // before StampFontFamily in the file to be drawn.
                                                            stampComp.ShowStamp(stampComp.m_bShowStamp);
                                                            break;
                                                    }
                                                }

                                                //+++ CLIPARTS
                                                if (bIsClipArt)
                                                {
                                                    // The slot is chosen by nClipArtCount, the index
                                                    // opened by the latest clipart element.
                                                    MyClipArtControl clipComp = (MyClipArtControl)ArrayClipArts.GetValue(nClipArtCount);

                                                    switch (strName)
                                                    {
                                                        // Clipart visibility also uses the exact "true" rule
                                                        // and takes the current canvas width.
                                                        case "Visibility":
                                                            clipComp.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                            clipComp.m_dCanvasPageWidth = CanvasPage.Width;
                                                            break;
                                                        case "Width":
                                                            clipComp.SetWidth(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "PosX":
                                                            clipComp.m_PosXRel = Convert.ToDouble(reader.Value);
                                                            clipComp.m_PosX = CanvasPage.Width * clipComp.m_PosXRel / 100;
                                                            Canvas.SetLeft(clipComp, clipComp.m_PosX);
                                                            break;
                                                        case "PosY":
                                                            clipComp.m_PosYRel = Convert.ToDouble(reader.Value);
                                                            clipComp.m_PosY = CanvasPage.Height * clipComp.m_PosYRel / 100;
                                                            Canvas.SetTop(clipComp, clipComp.m_PosY);
                                                            break;
                                                        case "RotationZ":
                                                            clipComp.SetProjectionZ(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "ZIndex":
                                                            clipComp.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "Content":
                                                            // The raw text is passed to SetContent unchanged.
                                                            clipComp.SetContent(reader.Value);
                                                            break;
                                                    }


                                                }
                                                //+++ TEXTS
                                                if (bIsText)
                                                {
                                                    // The slot is chosen by nTextCount, the index opened
                                                    // by the latest text element.
                                                    MyTextControl textComp = (MyTextControl)ArrayTexts.GetValue(nTextCount);
                                                    Color colorText = Colors.Transparent;

                                                    // Only used to report which text failed.
                                                    nCount = nTextCount;
                                                    switch (strName)
                                                    {
                                                        // Text visibility decides later whether font colors,
                                                        // mirror, centring and the holiday placeholder are
                                                        // applied after the read.
                                                        case "Visibility":
                                                            textComp.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;

                                                            textComp.m_dCanvasPageWidth = CanvasPage.Width;
                                                            break;
                                                        case "PosX":
                                                            textComp.m_PosXRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // Text positions go through SetPosX in pixels.
                                                            // Example: PosX 10 on a 2165 px canvas gives 216.5
                                                            // px.
                                                            textComp.SetPosX(CanvasPage.Width * textComp.m_PosXRel / 100);

                                                            break;
                                                        case "PosY":
                                                            textComp.m_PosYRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // Unlike PosX, the vertical position is written to
                                                            // m_PosY and Canvas.SetTop directly instead of
                                                            // through a setter.
                                                            textComp.m_PosY = CanvasPage.Height * textComp.m_PosYRel / 100;
                                                            double dCanvasPageHeight = CanvasPage.Height;
                                                            // When the canvas is exactly 440 px high,
                                                            // SetThumbSize(0) is called each time a text's PosY
                                                            // is read. Other heights skip the call.
                                                            if (dCanvasPageHeight.Equals(440))
                                                            {
                                                                textComp.SetThumbSize(0);
                                                            }
                                                            Canvas.SetTop(textComp, textComp.m_PosY);
                                                            break;
                                                        // Centring is only stored here. After the read,
                                                        // visible centred texts are repositioned from their
                                                        // rendered width.
                                                        case "CenterX":
                                                            textComp.m_bCenterX = (reader.Value == "true");
                                                            break;
                                                        // This flag is set only by the exact text "true".
                                                        case "IsFreeDaysTextField":
                                                            textComp.m_bIsFreeDaysTextField = (reader.Value == "true");
                                                            break;
                                                        case "RotationZ":
                                                            textComp.SetProjectionZ(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ZIndex":
                                                            textComp.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;
                                                        // Fixed width is set only by the exact text "true"
                                                        // and otherwise stays off.
                                                        case "FixedWidth":
                                                            textComp.m_bFixedWidth = (reader.Value == "true");
                                                            break;
                                                        case "Width":
                                                            textComp.SetWidth(Convert.ToDouble(reader.Value));
                                                            break;
                                                        // The background flag is only stored, while a
                                                        // BGColor value applies its color immediately
                                                        // through SetBGColor.
                                                        case "ShowBG":
                                                            textComp.m_bcolorBackground = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "BGColor":
                                                            // colorText is shared by all color cases of one
                                                            // text. Each case overwrites all four channels
                                                            // before passing it on, so no channel carries over
                                                            // from another color.
                                                            colorText.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorText.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorText.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorText.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            textComp.SetBGColor(colorText);
                                                            break;
                                                        // The border flag is stored. Thickness, color and
                                                        // radius are applied through their setters.
                                                        case "ShowBorder":
                                                            textComp.m_bcolorBorder = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "BorderThickness":
                                                            textComp.SetBorderThickness(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "BorderColor":
                                                            colorText.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorText.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorText.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorText.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            textComp.SetBorderColor(colorText);
                                                            break;
                                                        case "BorderRadius":
                                                            textComp.SetBorderStrokeRadius(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        // Shadow values for texts are applied at once, like
                                                        // those of images.
                                                        case "ShowShadow":
                                                            textComp.ShowShadow(Convert.ToBoolean(reader.Value));
                                                            break;
                                                        case "ShadowDepth":
                                                            textComp.SetShadowDepth(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShadowBlurRadius":
                                                            textComp.SetShadowBlurRadius(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShadowDirection":
                                                            textComp.SetShadowDirection(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShadowColor":
                                                            colorText.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorText.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorText.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorText.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            textComp.SetShadowColor(colorText);
                                                            break;
                                                        // The mirror flag is only stored. ShowMirror applies
                                                        // it after the read, and only for visible texts.
                                                        case "ShowMirror":
                                                            textComp.m_bShowMirror = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "MirrorAngle":
                                                            textComp.SetMirrorAngle(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorHeight":
                                                            textComp.SetMirrorHeight(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorDistance":
                                                            textComp.SetMirrorDistance(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        // MirrorPosX exists for texts only. It is applied at
                                                        // once.
                                                        case "MirrorPosX":
                                                            textComp.SetMirrorPosX(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorStrength":
                                                            // The same clamp as for images. Example: 250 becomes
                                                            // 100.
                                                            if (Convert.ToDouble(reader.Value.Replace(",", ".")) > 100) { textComp.m_dMirrorStrength = 100; } else { textComp.m_dMirrorStrength = Convert.ToDouble(reader.Value.Replace(",", ".")); }
                                                            textComp.SetMirrorStrength(textComp.m_dMirrorStrength);
                                                            break;
                                                        case "MirrorGradientStop01":
                                                            textComp.SetMirrorGradientStop01(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorGradientStop02":
                                                            textComp.SetMirrorGradientStop02(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "Text":
                                                            // The text is replaced with 0 as second argument, as
                                                            // in the reset. A text reading "Add Holidays" is
                                                            // replaced again after the read.
                                                            textComp.SetText(reader.Value, 0);
                                                            break;
                                                        case "FontSize":
                                                                double dTextSizeCompare = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                                // Font sizes are stored relative to a 2000 px page
                                                                // height. Example: stored 100 on a 1361 px page
                                                                // gives 1361 / 2000 × 100 = 68.05. The stored value
                                                                // itself is passed as the second argument.
                                                                textComp.SetSize(CanvasPage.Height / 2000 * dTextSizeCompare, dTextSizeCompare, false);
                                                            break;
                                                        // Bold, italic and underline each go through
                                                        // Convert.ToBoolean, with false as second argument.
                                                        case "Font_Bold":
                                                            textComp.SetBold(Convert.ToBoolean(reader.Value), false);
                                                            break;
                                                        case "Font_Italic":
                                                            textComp.SetItalic(Convert.ToBoolean(reader.Value), false);
                                                            break;
                                                        case "Font_Underline":
                                                            textComp.SetUnderline(Convert.ToBoolean(reader.Value), false);
                                                            break;
                                                        case "Font_TextAlignment":
                                                            // Enum.Parse needs an exact TextAlignment name such
                                                            // as "Center". Any other text throws and ends the
                                                            // read.
                                                            textComp.SetTextAlignment((TextAlignment)Enum.Parse(typeof(TextAlignment), reader.Value), false);
                                                            break;
                                                        // The font family name is passed as stored, with
                                                        // false as second argument.
                                                        case "Font_Family":
                                                            textComp.SetFont(reader.Value, false);
                                                            break;
                                                        case "Font_Color":
                                                            colorText.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorText.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorText.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorText.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            // Font colors are only stored here. They are applied
                                                            // after the read, once the solid or linear flags are
                                                            // known.
                                                            textComp.m_Font_Color = colorText;
                                                            break;
                                                        case "Font_Color2":
                                                            colorText.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorText.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorText.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorText.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            // The second font color is used only when the text
                                                            // ends up with a linear gradient.
                                                            textComp.m_Font_Color2 = colorText;
                                                            break;
                                                        // The color mode flags use the exact "true" rule and
                                                        // are only stored. The post-processing applies solid
                                                        // first.
                                                        case "Font_Color_Solid":
                                                            textComp.m_bFont_Color_Solid = (reader.Value == "true");
                                                            break;
                                                        case "Font_Color_Linear":
                                                            textComp.m_bFont_Color_Linear = (reader.Value == "true");
                                                            break;
                                                        // The gradient coordinates are stored as read.
                                                        // Missing ones keep the defaults of 50, 0 to 50, 100
                                                        // from the reset.
                                                        case "FontLinearGradientStartX":
                                                            textComp.m_FontLinearGradientStartX = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "FontLinearGradientStartY":
                                                            textComp.m_FontLinearGradientStartY = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "FontLinearGradientEndX":
                                                            textComp.m_FontLinearGradientEndX = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "FontLinearGradientEndY":
                                                            textComp.m_FontLinearGradientEndY = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                    }

                                                }
                                                // The background and days branches below are chained
                                                // to this one with else. They apply only while no
                                                // MonthThumbs group is open.
                                                if (bIsMonthThumb)
                                                {
                                                    // The slot is chosen by nMonthThumbCount, the index
                                                    // opened by the latest MonthThumb element inside the
                                                    // group.
                                                    MyMonthThumbControl thumbComp = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(nMonthThumbCount);
                                                    // Starts gray, but each color case overwrites all
                                                    // four channels before storing.
                                                    Color colorThumb = Colors.Gray;
                                                    switch (strName)
                                                    {
                                                        // Thumbs keep both page dimensions when their
                                                        // visibility is read.
                                                        case "Visibility":
                                                            thumbComp.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                            thumbComp.m_dCanvasPageWidth = CanvasPage.Width;
                                                            thumbComp.m_dCanvasPageHeight = CanvasPage.Height;
                                                            break;
                                                        case "PosX":
                                                            thumbComp.m_PosXRel = Convert.ToDouble(reader.Value);
                                                            // Month thumbs receive the stored relative value in
                                                            // SetPosX and SetPosY, not a pixel value as other
                                                            // objects do.
                                                            thumbComp.SetPosX(thumbComp.m_PosXRel);
                                                            break;
                                                        // Only stored. SetMyZIndex applies it after the
                                                        // read.
                                                        case "ZIndex":
                                                            thumbComp.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;
                                                        // As with PosX, the relative value itself is passed
                                                        // to SetPosY.
                                                        case "PosY":
                                                            thumbComp.m_PosYRel = Convert.ToDouble(reader.Value);
                                                            thumbComp.SetPosY(thumbComp.m_PosYRel);
                                                            break;
                                                        case "Month":
                                                            // The month and year are applied after the read, in
                                                            // SetDates.
                                                            thumbComp.m_nMonth = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "Year":
                                                            if (bIsTemplate)
                                                            {
                                                                // Templates ignore the stored year and use
                                                                // m_nYearDefault. Project files keep their own year
                                                                // per thumb.
                                                                thumbComp.m_nYear = m_nYearDefault;
                                                            }
                                                            else
                                                            {
                                                                thumbComp.m_nYear = Convert.ToInt32(reader.Value);
                                                            }
                                                            break;
                                                        // Layout is stored for every thumb. For thumbs after
                                                        // the first, the post-processing replaces it with
                                                        // the first thumb's layout.
                                                        case "Layout":
                                                            thumbComp.m_nLayout = Convert.ToInt32(reader.Value);
                                                            break;
                                                        // Column width and row height are applied at once
                                                        // from the relative values. For later thumbs they
                                                        // are applied again from the first thumb's values
                                                        // after the read.
                                                        case "ColumnWidth":
                                                            thumbComp.m_dColumnWidthRel = Convert.ToDouble(reader.Value);
                                                            thumbComp.SetColumnWidth(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "RowHeight":
                                                            thumbComp.m_dRowHeightRel = Convert.ToDouble(reader.Value);
                                                            thumbComp.SetRowHeight(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "ShowYear":
                                                            thumbComp.m_bShowYear = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "TitelAlignment":
                                                            // Needs an exact HorizontalAlignment name such as
                                                            // "Center"; anything else throws and ends the read.
                                                            thumbComp.m_TitelAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), reader.Value);
                                                            break;
                                                        // The title's font, weight and color are only
                                                        // stored. The first thumb's values are copied to all
                                                        // later thumbs after the read.
                                                        case "FontFamilyTitel":
                                                            thumbComp.m_strFontFamilyTitel = reader.Value;
                                                            break;
                                                        case "BoldTitel":
                                                            thumbComp.m_bBoldTitel = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "colorTitel":
                                                            colorThumb.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorThumb.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorThumb.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorThumb.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            thumbComp.m_colorTitel = colorThumb;
                                                            break;
                                                        case "FontSizeTitel":
                                                            thumbComp.m_dFontSizeTitelRel = Convert.ToDouble(reader.Value);
                                                            // Thumb font sizes use the same 2000 px base as
                                                            // texts, with the relative value kept for later
                                                            // recalculation.
                                                            thumbComp.m_dFontSizeTitel = CanvasPage.Height / 2000 * thumbComp.m_dFontSizeTitelRel;
                                                            break;
                                                        // Day-name settings of a thumb are stored here. For
                                                        // thumbs after the first, only the first thumb's
                                                        // values count in the end.
                                                        case "ShowDayNames":
                                                            thumbComp.m_bShowDayNames = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "FontFamilyDayNames":
                                                            thumbComp.m_strFontFamilyDayNames = reader.Value;
                                                            break;
                                                        case "BoldDayNames":
                                                            thumbComp.m_bBoldDayNames = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "colorDayNames":
                                                            colorThumb.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorThumb.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorThumb.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorThumb.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            thumbComp.m_colorDayNames = colorThumb;
                                                            break;
                                                        case "FontSizeDayNames":
                                                            thumbComp.m_dFontSizeDayNamesRel = Convert.ToDouble(reader.Value);
                                                            // Example: 30 on a 1361 px page gives 1361 / 2000 ×
                                                            // 30 = 20.415.
                                                            thumbComp.m_dFontSizeDayNames = CanvasPage.Height / 2000 * thumbComp.m_dFontSizeDayNamesRel;
                                                            break;
                                                        case "FontFamilyWorkingDays":
                                                            thumbComp.m_strFontFamilyWorkingDays = reader.Value;
                                                            break;
                                                        case "BoldWorkingDays":
                                                            thumbComp.m_bBoldWorkingDays = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "colorWorkingDays":
                                                            colorThumb.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorThumb.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorThumb.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorThumb.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            thumbComp.m_colorWorkingDays = colorThumb;
                                                            break;
                                                        case "FontSizeWorkingDays":
                                                            thumbComp.m_dFontSizeWorkingDaysRel = Convert.ToDouble(reader.Value);
                                                            // Example: 50 on a 2000 px page gives exactly 50.
                                                            thumbComp.m_dFontSizeWorkingDays = CanvasPage.Height / 2000 * thumbComp.m_dFontSizeWorkingDaysRel;
                                                            break;
                                                        case "FontFamilyWeekNumbers":
                                                            thumbComp.m_strFontFamilyWeekNumbers = reader.Value;
                                                            break;
                                                        case "ShowWeekNumbers":
                                                            thumbComp.m_bShowWeekNumbers = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "BoldWeekNumbers":
                                                            thumbComp.m_bBoldWeekNumbers = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "colorWeekNumbers":
                                                            colorThumb.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorThumb.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorThumb.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorThumb.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            thumbComp.m_colorWeekNumbers = colorThumb;
                                                            break;
                                                        case "FontSizeWeekNumbers":
                                                            thumbComp.m_dFontSizeWeekNumbersRel = Convert.ToDouble(reader.Value);
                                                            // Same base for week numbers. Example: 20 on a 1361
                                                            // px page gives 13.61.
                                                            thumbComp.m_dFontSizeWeekNumbers = CanvasPage.Height / 2000 * thumbComp.m_dFontSizeWeekNumbersRel;
                                                            break;
                                                        // The free-day color and the Saturday and Sunday
                                                        // flags are copied from the first thumb to the later
                                                        // ones after the read.
                                                        case "colorFreeDays":
                                                            colorThumb.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorThumb.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorThumb.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorThumb.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            thumbComp.m_colorFreeDays = colorThumb;
                                                            break;
                                                        case "SaturdaysAsFreedays":
                                                            thumbComp.m_bSaturdaysAsFreedays = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "SundaysAsFreedays":
                                                            thumbComp.m_bSundaysAsFreedays = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "PublicHolidays":
                                                            if (bIsTemplate)   // Templates - Schulferien und Feiertage werden nicht übernommen
                                                            {
                                                                thumbComp.m_bPublicHolidays = false;
                                                            }
                                                            else
                                                            {
                                                                thumbComp.m_bPublicHolidays = Convert.ToBoolean(reader.Value);
                                                            }
                                                            break;
                                                        // Staat and Country are stored for templates too.
                                                        // Only the holiday flags are forced off there.
                                                        case "PublicHolidaysStaat":
                                                            thumbComp.m_strPublicHolidaysStaat = reader.Value;
                                                            break;
                                                        case "PublicHolidaysCountry":
                                                            thumbComp.m_strPublicHolidaysCountry = reader.Value;
                                                            break;
                                                        // The holiday background color is stored per thumb.
                                                        // Unlike the school holiday background, it is not
                                                        // part of the copy from the first thumb.
                                                        case "colorBackgroundPublicHolidays":
                                                            colorThumb.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorThumb.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorThumb.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorThumb.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            thumbComp.m_colorBackgroundPublicHolidays = colorThumb;
                                                            break;
                                                        // The public holiday background flag is likewise
                                                        // stored per thumb and not copied from the first
                                                        // thumb.
                                                        case "BackgroundPublicHolidays":
                                                            thumbComp.m_bcolorBackgroundPublicHolidays = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "SchoolHolidays":
                                                            if (bIsTemplate)   // Templates - Schulferien und Feiertage werden nicht übernommen
                                                            {
                                                                thumbComp.m_bSchoolHolidays = false;
                                                            }
                                                            else
                                                            {
                                                                thumbComp.m_bSchoolHolidays = Convert.ToBoolean(reader.Value);
                                                            }
                                                            break;
                                                        // The country and its code are stored as read. For
                                                        // the first thumb they may be replaced by the main
                                                        // grid's values after the read.
                                                        case "SchoolHolidaysCountry":
                                                            thumbComp.m_strSchoolHolidaysCountry = reader.Value;
                                                            break;
                                                        case "SchoolHolidaysCountryCode":
                                                            thumbComp.m_strSchoolHolidaysCountryCode = reader.Value;
                                                            break;
                                                        case "colorSchoolHolidays":
                                                            colorThumb.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorThumb.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorThumb.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorThumb.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            thumbComp.m_colorSchoolHolidays = colorThumb;
                                                            break;
                                                        // The school holiday background color and its flag
                                                        // are copied from the first thumb to every later one
                                                        // after the read.
                                                        case "colorBackgroundSchoolHolidays":
                                                            colorThumb.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            colorThumb.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            colorThumb.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            colorThumb.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            thumbComp.m_colorBackgroundSchoolHolidays = colorThumb;
                                                            break;
                                                        case "BackgroundSchoolHolidays":
                                                            thumbComp.m_bcolorBackgroundSchoolHolidays = Convert.ToBoolean(reader.Value);
                                                            break;
                                                    }
                                                }

                                                //+++ BG-Image
                                                else if (bIsBackground)
                                                {
                                                    // Background errors are caught right here. A bad
                                                    // background value shows only the exception message,
                                                    // and reading continues with the next node instead
                                                    // of ending the whole read.
                                                    try
                                                    {
                                                      
                                                        // Each case writes straight into a window control or
                                                        // field, so a value that throws leaves earlier
                                                        // background values in place.
                                                        switch (strName)
                                                        {
                                                            // Because the catch below lets the read go on, a
                                                            // value that fails at a later channel leaves the
                                                            // channels before it already written into
                                                            // m_colorBG01.
                                                            case "Color1":
                                                                m_colorBG01.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                                m_colorBG01.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                                m_colorBG01.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                                m_colorBG01.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                                // m_colorBG01New starts equal to the loaded first
                                                                // color.
                                                                m_colorBG01New = m_colorBG01;
                                                                ColorPickerBackground1.Background = new SolidColorBrush(m_colorBG01);
                                                                break;
                                                            // The second background color is written the same
                                                            // way into m_colorBG02 and shown in its picker.
                                                            case "Color2":
                                                                m_colorBG02.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                                m_colorBG02.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                                m_colorBG02.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                                m_colorBG02.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                                ColorPickerBackground2.Background = new SolidColorBrush(m_colorBG02);
                                                                break;
                                                            // Each radio is set from the exact "true" text. When
                                                            // several radios arrive, the file's order decides
                                                            // which one is set last.
                                                            case "Solid":
                                                                RadioBackgroundSolid.IsChecked = (reader.Value == "true");
                                                                break;
                                                            case "LinearGradient":
                                                                RadioBackgroundLinearGradient.IsChecked = (reader.Value == "true");
                                                                break;
                                                            case "RadialGradient":
                                                                RadioBackgroundRadialGradient.IsChecked = (reader.Value == "true");
                                                                break;
                                                            // Gradient coordinates go into up-down controls, not
                                                            // fields. SetBackgroundColor runs after the read,
                                                            // once all of them are in place.
                                                            case "LinearGradientStartX":
                                                                LinearGradientStartX.Value = Convert.ToDouble(reader.Value);
                                                                break;
                                                            case "LinearGradientStartY":
                                                                LinearGradientStartY.Value = Convert.ToDouble(reader.Value);
                                                                break;
                                                            case "LinearGradientEndX":
                                                                LinearGradientEndX.Value = Convert.ToDouble(reader.Value);
                                                                break;
                                                            case "LinearGradientEndY":
                                                                LinearGradientEndY.Value = Convert.ToDouble(reader.Value);
                                                                break;
                                                            case "RadialGradientCenterX":
                                                                RadialGradientCenterX.Value = Convert.ToDouble(reader.Value);
                                                                break;
                                                            case "RadialGradientCenterY":
                                                                RadialGradientCenterY.Value = Convert.ToDouble(reader.Value);
                                                                break;
                                                            case "RadialGradientRadiusX":
                                                                RadialGradientRadiusX.Value = Convert.ToDouble(reader.Value);
                                                                break;
                                                            case "RadialGradientRadiusY":
                                                                RadialGradientRadiusY.Value = Convert.ToDouble(reader.Value);
                                                                break;
                                                            // The image and pattern modes are again set from the
                                                            // exact "true" text.
                                                            case "BackgroundImage":
                                                                RadioBackgroundImage.IsChecked = (reader.Value == "true");
                                                                break;
                                                            case "BackgroundPattern":
                                                                RadioBackgroundPattern.IsChecked = (reader.Value == "true");
                                                                break;
                                                            case "BackgroundPatternImage":
                                                                // The pattern image name is handed over as stored.
                                                                SelectImageBackgroundPattern(reader.Value);
                                                                break;
                                                            case "BGImageTransparenz":
                                                                // The image transparency goes straight into its
                                                                // up-down control.
                                                                BGImageTransparenz.Value = Convert.ToDouble(reader.Value);
                                                                break;
                                                            case "BGImagePosX":
                                                                SliderBGImageSectionH.Value = Convert.ToDouble(reader.Value);
                                                                // Files from older versions (a < m_nSW_Version)
                                                                // stored the section on a fivefold smaller scale.
                                                                // Example: 12 becomes 60.
                                                                if (a < m_nSW_Version)
                                                                {
                                                                    SliderBGImageSectionH.Value = SliderBGImageSectionH.Value * 5;
                                                                }
                                                                break;
                                                            case "BGImagePosY":
                                                                SliderBGImageSectionV.Value = Convert.ToDouble(reader.Value);
                                                                if (a < m_nSW_Version)
                                                                {
                                                                    SliderBGImageSectionV.Value = SliderBGImageSectionV.Value * 5;
                                                                };
                                                                break;
                                                            case "BackgroundBorder":
                                                                // The checkbox and the member field are kept in
                                                                // step.
                                                                CheckBackgroundBorder.IsChecked = m_bBG_Border = (reader.Value == "true");
                                                                break;
                                                            case "BG_BorderWidth":
                                                                // The up-down and the member field are kept in step;
                                                                // the minimum is enforced after the read.
                                                                UpDownBG_BorderWidth.Value = m_dBG_BorderWidth = Convert.ToDouble(reader.Value);
                                                                break;
                                                            // The border color is written channel by channel
                                                            // into the field and shown in the picker that the
                                                            // reset had set to black.
                                                            case "BG_BorderColor":
                                                                m_colorBG_Border.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                                m_colorBG_Border.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                                m_colorBG_Border.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                                m_colorBG_Border.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                                ColorPickerBG_Border.Background = new SolidColorBrush(m_colorBG_Border);
                                                                break;
                                                        }
                                                    }
                                                    catch (System.Exception ex)
                                                    {
                                                        // This uses the plain WPF message box with only the
                                                        // exception text, not the toolkit box used for the
                                                        // other read errors.
                                                        System.Windows.MessageBox.Show(ex.Message);
                                                    }
                                                }
                                                //+++ DAYS-Control
                                                else if (bIsDays)
                                                {
                                                    string strField = "TBD";
                                                    string strColor = "";
                                                    Color color;
                                                    
                                                    // All 310 candidate names, 31 days × 10 lines, are
                                                    // built and compared for every Text node in the days
                                                    // group, whatever its element name.
                                                    for (int ii = 0; ii < 31; ii++)
                                                    {
                                                        for (int jj = 0; jj < 10; jj++)
                                                        {
                                                            strField = "TBD";
                                                            // Days below 10 get a leading zero, so every day
                                                            // part has two digits.
                                                            if (ii < 10)
                                                            {
                                                                strField = strField + "0" + ii;
                                                            }
                                                            else
                                                            {
                                                                strField = strField + ii;
                                                            }
                                                            strField = strField + jj;
                                                            // Ordinal comparison. At most one day and line pair
                                                            // matches a given element name.
                                                            if (strName.Equals(strField))
                                                            {
                                                                string strValue = reader.Value;
                                                                // "[space]" stands for a literal space in stored
                                                                // texts below days.
                                                                strValue = strValue.Replace("[space]", " ");
                                                                // The text lands on the first grid at the same day
                                                                // index as in its name.
                                                                m_DateControl.SetTextBelowDay(ii, jj, strValue);
                                                                // Day indexes 15 and above are mirrored on
                                                                // m_DateControl02 at index − 15, so 20 goes to 5.
                                                                // This happens only if m_DateControl02.m_bShow is
                                                                // already true, which the Split value sets. Texts
                                                                // appearing before Split in the file are not
                                                                // mirrored.
                                                                if (m_DateControl02.m_bShow && ii >= 15)
                                                                {
                                                                    m_DateControl02.SetTextBelowDay(ii - 15, jj, strValue);
                                                                }
                                                            }
                                                        }
                                                        // The color name is "SeparateColor" plus a two-digit
                                                        // day. Example: day 4 gives "SeparateColor04" and
                                                        // day 30 gives "SeparateColor30".
                                                        strColor = "SeparateColor";
                                                        if (ii < 10)
                                                        {
                                                            strColor = strColor + "0" + ii;
                                                        }
                                                        else
                                                        {
                                                            strColor = strColor + ii;
                                                        }
                                                        if (strName.Equals(strColor))
                                                        {
                                                            string strValue2 = reader.Value;
                                                            // Starts transparent, but all four channels are
                                                            // overwritten from the #AARRGGBB text before use.
                                                            color = Colors.Transparent;
                                                            color.A = byte.Parse(strValue2.Substring(1, 2), NumberStyles.HexNumber);
                                                            color.R = byte.Parse(strValue2.Substring(3, 2), NumberStyles.HexNumber);
                                                            color.G = byte.Parse(strValue2.Substring(5, 2), NumberStyles.HexNumber);
                                                            color.B = byte.Parse(strValue2.Substring(7, 2), NumberStyles.HexNumber);
                                                            // Applied to the first grid at once, at the day
                                                            // index from the name.
                                                            m_DateControl.SetDayColor(ii, color);
                                                            // Day colors are mirrored the same way (index − 15)
                                                            // but without checking whether the second control is
                                                            // shown.
                                                            if (ii >= 15)
                                                            {
                                                                m_DateControl02.SetDayColor(ii - 15, color);
                                                            }
                                                        }
                                                    }


                                                    // This switch runs after the day loop for every days
                                                    // value. A TBD or SeparateColor name matches none of
                                                    // its cases.
                                                    switch (strName)
                                                    {
                                                        case "PosX":
                                                            UpDownDaysPosX.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // PosX also reinitialises the main date control with
                                                            // the current canvas size and product type. Days
                                                            // values read after PosX are applied on top of that.
                                                            m_DateControl.SetInitialValues(CanvasPage.Width, CanvasPage.Height, m_nProductType);
                                                            break;
                                                        // The vertical position goes only into the up-down
                                                        // control. It does not reinitialise the grid as PosX
                                                        // does.
                                                        case "PosY":
                                                            UpDownDaysPosY.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        // Only stored. SetMyZIndex applies it after the
                                                        // read.
                                                        case "ZIndex":
                                                            m_DateControl.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;
                                                        // Rotation and skew go into the first grid's
                                                        // up-downs. SetDateControl02 reads the skew up-downs
                                                        // again after the read.
                                                        case "RotationZ":
                                                            UpDownDaysRotationZ.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "SkewX":
                                                            UpDownDaysSkewX.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "SkewY":
                                                            UpDownDaysSkewY.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        // Column and row sizes land in up-downs.
                                                        // AdditionalColumns additionally requires a whole
                                                        // number for Convert.ToInt32.
                                                        case "ColumnsWidth":
                                                            UpDownDaysColumns.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "Column1Width":
                                                            UpDownDaysColumn1Width.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "AdditionalColumns":
                                                            UpDownDays_NumberOfZusatzspalten.Value = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "RowsHeight":
                                                            UpDownDaysRows.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        // Centring and visibility of the first grid follow
                                                        // the exact "true" rule.
                                                        case "CenterX":
                                                            m_DateControl.m_bCenterX = (reader.Value == "true");
                                                            break;
                                                        case "Visibility":
                                                            m_DateControl.m_bShow = (reader.Value == "true");
                                                            break;
                                                      
                                                        case "ShowDayNames":
                                                            m_DateControl.m_bShowDayNames = reader.Value == "true";
                                                            // Product type 1 always shows day names, whatever
                                                            // the file stores.
                                                            if (m_nProductType.Equals(1))
                                                            {
                                                                m_DateControl.m_bShowDayNames = true;
                                                            }
                                                            break;
                                                        // The separate-row-height flag sets only the field.
                                                        // The height itself goes into its up-down.
                                                        case "bDayNames_SeparateRowHeight":
                                                            m_DateControl.m_bDayNames_SeparateRowHeight = reader.Value == "true";
                                                            break;
                                                        case "dDayNames_SeparateRowHeight":
                                                            UpDownDayNamesRowHeight.Value = Convert.ToDouble(reader.Value);
                                                            break;
                                                        // The day-name font and color are written into the
                                                        // first grid. SetDateControl02 copies them to the
                                                        // second after the read.
                                                        case "DayNamesFont":
                                                            m_DateControl.m_strFontFamilyDayNames = reader.Value;
                                                            break;
                                                        case "DayNamesColor":
                                                            m_DateControl.m_colorDayNames.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "DayNamesSize":
                                                            // Only the relative day-name size is stored. No
                                                            // pixel size is computed here, unlike
                                                            // TextBelowDaysSize.
                                                            m_DateControl.m_dFontSizeDayNamesRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "DayNamesBold":
                                                            m_DateControl.m_bBoldDayNames = reader.Value == "true";
                                                            break;
                                                        // Both day-name color modes use the exact "true"
                                                        // rule and overwrite the false defaults from the
                                                        // reset.
                                                        case "DayNamesColor_LikeNumbers":
                                                            m_DateControl.m_bDayNamesColor_LikeNumbers = reader.Value == "true";
                                                            break;
                                                        case "DayNames_SeparateColors":
                                                            m_DateControl.m_bDayNames_SeparateColors = reader.Value == "true";
                                                            break;
                                                        // One case per stored day-name color, each written
                                                        // channel by channel into the matching field of the
                                                        // first grid.
                                                        case "colorDayNames_MO":
                                                            m_DateControl.m_colorDayNames_MO.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_MO.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_MO.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_MO.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "colorDayNames_DI":
                                                            m_DateControl.m_colorDayNames_DI.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_DI.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_DI.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_DI.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "colorDayNames_MI":
                                                            m_DateControl.m_colorDayNames_MI.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_MI.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_MI.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_MI.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "colorDayNames_DO":
                                                            m_DateControl.m_colorDayNames_DO.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_DO.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_DO.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_DO.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "colorDayNames_FR":
                                                            m_DateControl.m_colorDayNames_FR.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_FR.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_FR.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_FR.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "colorDayNames_SA":
                                                            m_DateControl.m_colorDayNames_SA.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_SA.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_SA.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_SA.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "colorDayNames_SO":
                                                            m_DateControl.m_colorDayNames_SO.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_SO.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_SO.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_SO.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        // Working-day font, color, size and weight go to the
                                                        // first grid and are copied to the second by
                                                        // SetDateControl02.
                                                        case "WorkingDaysFont":
                                                            m_DateControl.m_strFontFamilyWorkingDays = reader.Value;
                                                            break;
                                                        case "WorkingDaysColor":
                                                            m_DateControl.m_colorWorkingDays.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorWorkingDays.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorWorkingDays.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorWorkingDays.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "WorkingDaysSize":
                                                            m_DateControl.m_dFontSizeWorkingDaysRel = Convert.ToDouble(reader.Value);
                                                            break;
                                                        case "WorkingDaysBold":
                                                            m_DateControl.m_bBoldWorkingDays = reader.Value == "true";
                                                            break;
                                                        // Week number settings are stored on the first grid.
                                                        // SetDateControl02 copies visibility, font, color
                                                        // and size to the second.
                                                        case "WeekNumbersShow":
                                                            m_DateControl.m_bShowWeekNumbers = reader.Value == "true";
                                                            break;
                                                        case "WeekNumbersFont":
                                                            m_DateControl.m_strFontFamilyWeekNumbers = reader.Value;
                                                            break;
                                                        case "WeekNumbersColor":
                                                            m_DateControl.m_colorWeekNumbers.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorWeekNumbers.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorWeekNumbers.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorWeekNumbers.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "WeekNumbersSize":
                                                            m_DateControl.m_dFontSizeWeekNumbersRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "WeekNumbersBold":
                                                            m_DateControl.m_bBoldWeekNumbers = reader.Value == "true";
                                                            break;
                                                        case "WeekNumbersPosition":
                                                            // Stored as read. Without this element, the reset
                                                            // default "right" stays.
                                                            m_DateControl.m_strWeekNumbersPosition = reader.Value;
                                                            break;
                                                        case "SchoolHolidaysCountryCode":
                                                            // The code is stored as read.
                                                            // CheckSchoolHolidaysCountryCode runs on both grids
                                                            // after the read.
                                                            m_DateControl.m_strSchoolHolidaysCountryCode = reader.Value;
                                                            break;
                                                        // Free-day, school holiday and special-day colors
                                                        // are written channel by channel into the first
                                                        // grid's fields.
                                                        case "FreeDaysColor":
                                                            m_DateControl.m_colorFreeDays.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorFreeDays.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorFreeDays.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorFreeDays.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "SchoolHolidaysColor":
                                                            m_DateControl.m_colorSchoolHolidays.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorSchoolHolidays.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorSchoolHolidays.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorSchoolHolidays.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "SpecialDaysColor":
                                                            m_DateControl.m_colorSpecialDays.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorSpecialDays.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorSpecialDays.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorSpecialDays.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        // Saturday and Sunday free-day flags use the exact
                                                        // "true" rule.
                                                        case "SaturdaysAsFreedays":
                                                            m_DateControl.m_bSaturdaysAsFreedays = reader.Value == "true";
                                                            break;
                                                        case "SundaysAsFreedays":
                                                            m_DateControl.m_bSundaysAsFreedays = reader.Value == "true";
                                                            break;
                                                        case "Layout":
                                                            // The first grid's layout. SetDateControl02 copies
                                                            // it to the second.
                                                            m_DateControl.m_nLayout = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "Split":
                                                            // One value switches the main control to split and
                                                            // shows the second control.
                                                            m_DateControl.m_bSplit = m_DateControl02.m_bShow = (reader.Value == "true");
                                                            break;
                                                        // The second grid's position, z index, rotation and
                                                        // centring are only stored. SetDateControl02 applies
                                                        // the position and rotation from these fields after
                                                        // the read.
                                                        case "PosX02":
                                                            m_DateControl02.m_PosXRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "PosY02":
                                                            m_DateControl02.m_PosYRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "ZIndex02":
                                                            m_DateControl02.m_nZIndex = Convert.ToInt32(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "RotationZ02":
                                                            m_DateControl02.m_ProjectionZ = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "CenterX02":
                                                            m_DateControl02.m_bCenterX = (reader.Value == "true");
                                                            break;
                                                        // The text-below-days flag, size, scale and separate
                                                        // color are copied to the second grid by
                                                        // SetDateControl02.
                                                        case "TextBelowDays":
                                                            m_DateControl.m_bTextBelowDays = reader.Value == "true";
                                                            break;
                                                        case "TextBelowDaysSize":
                                                            m_DateControl.m_dFontSizeTextBelowDaysRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // Same 2000 px base as other font sizes. Example: 40
                                                            // on a 1361 px page gives 27.22.
                                                            m_DateControl.m_dFontSizeTextBelowDays = CanvasPage.Height / 2000 * m_DateControl.m_dFontSizeTextBelowDaysRel;
                                                            break;
                                                        case "TextBelowDays_Scale":
                                                            // The scale is read without comma replacement and
                                                            // replaces the reset value of 1.
                                                            m_DateControl.m_dTextBelowDays_Scale = Convert.ToDouble(reader.Value);
                                                            break;
                                                        case "TextBelowDays_FontColorSeparate":
                                                            m_DateControl.m_bTextBelowDays_FontColorSeparate = reader.Value == "true";
                                                            break;
                                                        case "colorTextBelowDays_FontColorSeparate":
                                                            m_DateControl.m_colorTextBelowDays_FontColorSeparate.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorTextBelowDays_FontColorSeparate.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorTextBelowDays_FontColorSeparate.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorTextBelowDays_FontColorSeparate.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        // The four date lists are handed over as raw text.
                                                        // Their format is left to the date control.
                                                        case "WorkingDaysDates":
                                                            m_DateControl.SetWorkingDaysDates(reader.Value);
                                                            break;
                                                        case "FreeDaysDates":
                                                            m_DateControl.SetFreeDaysDates(reader.Value);
                                                            break;
                                                        case "SpecialDaysDates":
                                                            m_DateControl.SetSpecialDaysDates(reader.Value);
                                                            break;
                                                        case "SchoolHolidaysDates":
                                                            m_DateControl.SetSchoolHolidaysDates(reader.Value);
                                                            break;
                                                        case "ShowMatrixBorder":
                                                            // Only the checkbox is set. SetDateControl02 reads
                                                            // it to choose between thickness 0 and the up-down
                                                            // value.
                                                            CheckMatrixBorder.IsChecked = (reader.Value == "true");
                                                            break;
                                                        // Border thickness and radius go into the up-downs,
                                                        // which SetDateControl02 reads for the second grid.
                                                        case "MatrixBorderThickness":
                                                            UpDownMatrixBorderThickness.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "MatrixBorderRadius":
                                                            UpDownMatrixBorderRadius.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "MatrixBorderColor":
                                                            m_DateControl.m_colorBorder.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorBorder.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorBorder.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorBorder.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            // The border color is applied to the first grid at
                                                            // once. SetDateControl02 copies it to the second.
                                                            m_DateControl.SetBorderColor(m_DateControl.m_colorBorder);
                                                            break;
                                                        case "ShowMatrixBackground":
                                                            // Only the checkbox is set. SetDateControl02 then
                                                            // gives the second grid either the first grid's
                                                            // background or transparent.
                                                            CheckMatrixBackground.IsChecked = (reader.Value == "true");
                                                            break;
                                                        case "MatrixBackgroundColor":
                                                            m_DateControl.m_colorBackground.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorBackground.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorBackground.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorBackground.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            // The background color is applied to the first grid
                                                            // at once, after all four channels are written.
                                                            m_DateControl.SetBackgroundColor(m_DateControl.m_colorBackground);
                                                            break;
                                                        // Grid line settings are stored on the first grid
                                                        // only. SetDateControl02 copies them to the second
                                                        // after the read.
                                                        case "ShowMatrixLinesH":
                                                            m_DateControl.m_bShowLinesH = (reader.Value == "true");
                                                            break;
                                                        case "MatrixLinesHThickness":
                                                            m_DateControl.m_dLinesHThickness = Convert.ToDouble(reader.Value);
                                                            break;
                                                        case "LinesH_Color_Solid":
                                                            m_DateControl.m_bLinesH_Color_Solid = (reader.Value == "true");
                                                            break;
                                                        case "LinesH_Color_Linear":
                                                            m_DateControl.m_bLinesH_Color_Linear = (reader.Value == "true");
                                                            break;
                                                        case "MatrixLinesHColor":
                                                            m_DateControl.m_colorLinesH.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesH.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesH.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesH.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "MatrixLinesHColor2":
                                                            m_DateControl.m_colorLinesH2.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesH2.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesH2.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesH2.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "ShowMatrixLinesV":
                                                            m_DateControl.m_bShowLinesV = (reader.Value == "true");
                                                            break;
                                                        case "MatrixLinesVThickness":
                                                            m_DateControl.m_dLinesVThickness = Convert.ToDouble(reader.Value);
                                                            break;
                                                        case "LinesV_Color_Solid":
                                                            m_DateControl.m_bLinesV_Color_Solid = (reader.Value == "true");
                                                            break;
                                                        case "LinesV_Color_Linear":
                                                            m_DateControl.m_bLinesV_Color_Linear = (reader.Value == "true");
                                                            break;
                                                        case "MatrixLinesVColor":
                                                            m_DateControl.m_colorLinesV.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesV.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesV.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesV.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                        case "MatrixLinesVColor2":
                                                            m_DateControl.m_colorLinesV2.A = byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesV2.R = byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesV2.G = byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesV2.B = byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                            break;
                                                    }
                                                }
                                            }

                                            // Leaves the Text case once both stages have run.
                                            break;

                                        // End tags clear the group flags. Closing strPage ends the
                                        // page, so groups after it in the file are ignored.
                                        // "images" and "rectangles" are tested separately from the
                                        // else-if chain that follows.
                                        case XmlNodeType.EndElement:
                                            if (reader.Name.Equals("images"))
                                            {
                                                // The image group flag is cleared when the images
                                                // group closes.
                                                bIsImage = false;
                                            }
                                            if (reader.Name.Equals("rectangles"))
                                            {
                                                bIsRectangle = false;
                                            }
                                            if (reader.Name.Equals("lines"))
                                            {
                                                bIsLine = false;
                                            }
                                            else if (reader.Name.Equals("stamps"))
                                            {
                                                bIsStamp = false;
                                            }
                                            else if (reader.Name.Equals("cliparts"))
                                            {
                                                bIsClipArt = false;
                                            }
                                            else if (reader.Name.Equals("texts"))
                                            {
                                                bIsText = false;
                                            }
                                            else if (reader.Name.Equals("MonthThumbs"))
                                            {
                                                bIsMonthThumb = false;
                                            }
                                            else if (reader.Name.Equals("background"))
                                            {
                                                bIsBackground = false;
                                            }
                                            else if (reader.Name.Equals("days"))
                                            {
                                                bIsDays = false;
                                            }
                                            else if (reader.Name.Equals(strPage))
                                            {
                                                // After the page ends, group elements are no longer
                                                // flagged, though header elements later in the file
                                                // are still read.
                                                bReceivedPage = false;
                                            }
                                            break;
                                    }
                                }
                            }
                        catch (System.Exception ex)
                        {
                            // ObjectNr shows nCount, which only image and text values update. For
                            // rectangles, lines, stamps, cliparts, month thumbs, background and
                            // days it shows the last image or text index reached, not the failing
                            // object.
                            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Fehler beim Lesen der Einstellungen.\n" + "Komponente: " + strElementName + "\nEigenschaft: " + strName + "\nObjektNr: " + nCount + "\nDatei: " + strFile);
                            // A second dialog carries the exception message itself.
                            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Systemmeldung: " + ex.Message);
                        }
                        reader.Close();
                    }
                    isoStream.Close();
                }
                }
                // Post-processing runs after a complete read and also after a read ended by an
                // error.
                SetBackgroundColor(false, bIsTemplate);
                // Pixels per millimetre, used only for the border minimum below.
                double dPixelPerMm = 11.811;
                // 5 mm in pixels (5 × 11.811 = 59.055), expressed as a percentage of the page
                // width. On a 2165 px page that is 59.055 × 100 / 2165 ≈ 2.73.
                double dMinimumRandDueToFile = (dPixelPerMm * 5) * 100 / CanvasPage.Width;

                // Border widths are percentages of the page width. Any smaller value, including
                // the reset 0 when the file has none, is raised to this minimum.
                UpDownBG_BorderWidth.Minimum = dMinimumRandDueToFile;
                if(m_dBG_BorderWidth < dMinimumRandDueToFile )
                {
                    // The up-down and the field are raised together, so both show the minimum.
                    UpDownBG_BorderWidth.Value = m_dBG_BorderWidth = dMinimumRandDueToFile;
                }
                // Called after the width has been raised to the minimum.
                DrawBG_Border();

                // Forces a synchronous layout pass with the new page size and border before the
                // date grids and objects are set up below.
                CanvasPage.UpdateLayout();

                // The school holiday country codes of both grids are checked before the grids are
                // set up.
                m_DateControl.CheckSchoolHolidaysCountryCode();
                m_DateControl02.CheckSchoolHolidaysCountryCode();
                // SetDateControl02 copies its settings from m_DateControl, so it runs after
                // SetDateControl has worked on that grid.
                SetDateControl(false);
                // With false, SetDates on the second grid gets no animation flag for the texts
                // below days.
                SetDateControl02(false);


                // Counts the thumbs handled, so that index 0 can be told apart from the rest.
                byte ucMonthThumbNo = 0;
                // The first thumb carries the style shared by all month thumbs.
                MyMonthThumbControl thumbFirst = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);

                // The same early break as in the reset loop: it stops at the first empty slot.
                foreach (MyMonthThumbControl thumbComp in ArrayMonthThumbs)
                {
                    if (thumbComp == null)
                    {
                        break;
                    }
                    // Each thumb receives the page width before its settings are copied and its
                    // dates are built.
                    thumbComp.SetInitialValues(CanvasPage.Width);
                    if (ucMonthThumbNo.Equals(0))
                    {
                        // Except for product types 2 and 11, the first thumb takes its holiday
                        // choice from the main date grid, overriding what the file stored for that
                        // thumb.
                        if (!(m_nProductType == 2 || m_nProductType == 11))
                        {
                            thumbComp.m_bPublicHolidays = m_DateControl.m_bPublicHolidays;
                            thumbComp.m_strPublicHolidaysStaat = m_DateControl.m_strPublicHolidaysStaat;
                            thumbComp.m_strPublicHolidaysCountry = m_DateControl.m_strPublicHolidaysCountry;
                            thumbComp.m_bSchoolHolidays = m_DateControl.m_bSchoolHolidays;
                            thumbComp.m_strSchoolHolidaysCountry = m_DateControl.m_strSchoolHolidaysCountry;
                            thumbComp.m_strSchoolHolidaysCountryCode = m_DateControl.m_strSchoolHolidaysCountryCode;
                        }
                    }
                    else
                    {
                        // Every thumb after the first copies layout, fonts, colors and holiday
                        // settings from the first. The file's values for these on later thumbs are
                        // overwritten. Font sizes are recomputed from the current canvas height.
                        thumbComp.m_dCanvasPageHeight = thumbFirst.m_dCanvasPageHeight;
                        thumbComp.m_nLayout = thumbFirst.m_nLayout;
                        thumbComp.m_dColumnWidthRel = thumbFirst.m_dColumnWidthRel;
                        thumbComp.m_dRowHeightRel = thumbFirst.m_dRowHeightRel;
                        thumbComp.m_strFontFamilyTitel = thumbFirst.m_strFontFamilyTitel;
                        thumbComp.m_bBoldTitel = thumbFirst.m_bBoldTitel;
                        thumbComp.m_colorTitel = thumbFirst.m_colorTitel;
                        thumbComp.m_dFontSizeTitelRel = thumbFirst.m_dFontSizeTitelRel;
                        // Example: relative 60 on a 1361 px page gives 1361 / 2000 × 60 = 40.83.
                        thumbComp.m_dFontSizeTitel = CanvasPage.Height / 2000 * thumbComp.m_dFontSizeTitelRel;
                        thumbComp.m_strFontFamilyDayNames = thumbFirst.m_strFontFamilyDayNames;
                        thumbComp.m_bBoldDayNames = thumbFirst.m_bBoldDayNames;
                        thumbComp.m_colorDayNames = thumbFirst.m_colorDayNames;
                        thumbComp.m_dFontSizeDayNamesRel = thumbFirst.m_dFontSizeDayNamesRel;
                        thumbComp.m_dFontSizeDayNames = CanvasPage.Height / 2000 * thumbComp.m_dFontSizeDayNamesRel;
                        thumbComp.m_strFontFamilyWorkingDays = thumbFirst.m_strFontFamilyWorkingDays;
                        thumbComp.m_bBoldWorkingDays = thumbFirst.m_bBoldWorkingDays;
                        thumbComp.m_colorWorkingDays = thumbFirst.m_colorWorkingDays;
                        thumbComp.m_dFontSizeWorkingDaysRel = thumbFirst.m_dFontSizeWorkingDaysRel;
                        thumbComp.m_dFontSizeWorkingDays = CanvasPage.Height / 2000 * thumbComp.m_dFontSizeWorkingDaysRel;
                        thumbComp.m_strFontFamilyWeekNumbers = thumbFirst.m_strFontFamilyWeekNumbers;
                        thumbComp.m_bShowWeekNumbers = thumbFirst.m_bShowWeekNumbers;
                        thumbComp.m_bBoldWeekNumbers = thumbFirst.m_bBoldWeekNumbers;
                        thumbComp.m_colorWeekNumbers = thumbFirst.m_colorWeekNumbers;
                        thumbComp.m_dFontSizeWeekNumbersRel = thumbFirst.m_dFontSizeWeekNumbersRel;
                        thumbComp.m_dFontSizeWeekNumbers = CanvasPage.Height / 2000 * thumbComp.m_dFontSizeWeekNumbersRel;
                        thumbComp.m_colorFreeDays = thumbFirst.m_colorFreeDays;
                        thumbComp.m_bSaturdaysAsFreedays = thumbFirst.m_bSaturdaysAsFreedays;
                        thumbComp.m_bSundaysAsFreedays = thumbFirst.m_bSundaysAsFreedays;
                        thumbComp.m_bPublicHolidays = thumbFirst.m_bPublicHolidays;
                        thumbComp.m_strPublicHolidaysStaat = thumbFirst.m_strPublicHolidaysStaat;
                        thumbComp.m_strPublicHolidaysCountry = thumbFirst.m_strPublicHolidaysCountry;
                        thumbComp.m_bSchoolHolidays = thumbFirst.m_bSchoolHolidays;
                        thumbComp.m_strSchoolHolidaysCountry = thumbFirst.m_strSchoolHolidaysCountry;
                        thumbComp.m_strSchoolHolidaysCountryCode = thumbFirst.m_strSchoolHolidaysCountryCode;
                        thumbComp.m_colorSchoolHolidays = thumbFirst.m_colorSchoolHolidays;
                        thumbComp.m_bcolorBackgroundSchoolHolidays = thumbFirst.m_bcolorBackgroundSchoolHolidays;
                        thumbComp.m_colorBackgroundSchoolHolidays = thumbFirst.m_colorBackgroundSchoolHolidays;
                        // Column width and row height are applied again from the copied relative
                        // values.
                        thumbComp.SetColumnWidth(thumbComp.m_dColumnWidthRel);
                        thumbComp.SetRowHeight(thumbComp.m_dRowHeightRel);
                    }
                    // Each thumb builds its days from its own year and month, after the copied
                    // settings are in place.
                    thumbComp.SetDates(thumbComp.m_nYear, thumbComp.m_nMonth);
                    ucMonthThumbNo++;
                }
                int nCountTexts = 0;
                foreach (MyTextControl textComp in ArrayTexts)
                {
                    // Every text gets the page width, hidden ones included, so a text shown later
                    // starts with the current size.
                    textComp.SetInitialValues(CanvasPage.Width);

                    // Hidden texts get only the page width. Colors, mirror, centring and
                    // placeholder handling are applied to visible texts only.
                    if (textComp.Visibility == Visibility.Visible)
                    {
                        // Solid wins when both color flags are set. The colors were only stored
                        // during the read.
                        if (textComp.m_bFont_Color_Solid)
                        {
                            // The stored solid color is applied here, after the read.
                            textComp.SetColor(textComp.m_Font_Color);
                        }
                        else if (textComp.m_bFont_Color_Linear)
                        {
                            // The gradient uses both stored colors and the four stored
                            // coordinates.
                            textComp.SetColorLinearGradient(textComp.m_Font_Color, textComp.m_Font_Color2, textComp.m_FontLinearGradientStartX, textComp.m_FontLinearGradientStartY, textComp.m_FontLinearGradientEndX, textComp.m_FontLinearGradientEndY);
                        }
                        // The mirror flag that the read only stored is applied now.
                        textComp.ShowMirror(textComp.m_bShowMirror);
                        nCountTexts++;
                        // Centered texts are repositioned from their rendered width, except for
                        // product type 12. Example: a 2165 px page and an 865 px text give (2165 −
                        // 865) / 2 = 650 px, which is 650 / 2165 × 100 ≈ 30.02 %. Texts as wide as
                        // the page or wider keep their stored position. UpDownTextPosX ends with
                        // the value of the last centered text.
                        if (textComp.m_bCenterX && !m_nProductType.Equals(12))
                        {
                            if (CanvasPage.Width > textComp.m_dRTB_Width)
                            {
                                double dCenter = (CanvasPage.Width - textComp.m_dRTB_Width) / 2;

                                    textComp.m_PosXRel = dCenter / CanvasPage.Width * 100;
                                    UpDownTextPosX.Value = textComp.m_PosXRel;
                                // SetPosX receives pixels, while the up-down shows the percentage.
                                textComp.SetPosX(dCenter);
                            }
                        }
                        // "Add Holidays" is a placeholder text that is replaced by the holiday
                        // list. If that list has fewer than 2 characters, the default text is used
                        // instead.
                        if (textComp.GetText().Equals("Add Holidays"))
                        {
                            // The holiday text replaces the placeholder only for visible texts.
                            String strText = GetHolidays4Textfield();
                            if (strText.Length < 2)
                            {
                                strText = "Hier Text einfügen";
                            }
                            textComp.SetText(strText, 0);
                        }
                    }
                }

                foreach (MyRectangleControl rectComp in ArrayRectangles)
                {
                    // Rectangles get both page dimensions after all rectangle values have been
                    // read.
                    rectComp.SetInitialValues(CanvasPage.Width, CanvasPage.Height);

                }
                foreach (MyLineControl lineComp in ArrayLines)
                {
                    lineComp.SetInitialValues(CanvasPage.Width, CanvasPage.Height);
                    // Line colors were only stored during the read and are applied here. Solid
                    // wins when both flags are set.
                    if (lineComp.m_bColor_Solid)
                    {
                        // The first color fills a solid line.
                        lineComp.SetBGColor(lineComp.m_colorBackground1);
                    }
                    else if (lineComp.m_bColor_Linear)
                    {
                        // The gradient runs from the first to the second stored color.
                        lineComp.SetBGColorLinearGradient(lineComp.m_colorBackground1, lineComp.m_colorBackground2);
                    }
                }

                foreach (MyImageControl imageComp in ArrayImages)
                {
                    imageComp.SetInitialValues(CanvasPage.Width, CanvasPage.Height);
                    if (imageComp.Visibility == Visibility.Visible)
                    {
                        // Zoom and mirror are applied only to visible images, after
                        // SetInitialValues has given them the page size.
                        imageComp.SetZoom(imageComp.m_nImageZoom, imageComp.m_nImageZoomMoveH, imageComp.m_nImageZoomMoveV);
                        imageComp.ShowMirror(imageComp.m_bShowMirror, true);
                    }
                }
                foreach (MyImageControl stampComp in ArrayStamps)
                {
                    // Stamps get both page dimensions, like images.
                    stampComp.SetInitialValues(CanvasPage.Width, CanvasPage.Height);
                }
                // Clip arts only need the page width.
                foreach (MyClipArtControl clipComp in ArrayClipArts) { clipComp.SetInitialValues(CanvasPage.Width); }
                // The horizontal and vertical rulers are sized to the loaded page.
                m_RulerH.SetInitialValues(CanvasPage.Width, CanvasPage.Height);
                m_RulerV.SetInitialValues(CanvasPage.Width, CanvasPage.Height);
                // The binding area is drawn only for projects.
                if (!bIsTemplate)
                {
                    DrawBinding();
                }
                // Product type 12 with card type 1 or 3 centres the vertical smart guide. Example:
                // a 2165 px page and a 10 px guide give 2165 / 2 − 10 / 2 = 1077.5. This is
                // skipped entirely while an upload runs.
                if (m_nProductType.Equals(12) && (m_nCardType.Equals(1) || m_nCardType.Equals(3)))
                {
                    if (!m_bUploadRunning)
                    {
                        DrawSmartLines();
                        // The guide and its centring checkbox are made visible together.
                        m_SmartGuideV.Visibility = CheckSmartGuideV_center.Visibility = Visibility.Visible;
                        // Both guide checkboxes are checked, so the cursor line below finds the
                        // centring checkbox checked.
                        CheckSmartGuideV.IsChecked = CheckSmartGuideV_center.IsChecked = true;
                        Canvas.SetLeft(m_SmartGuideV, CanvasPage.Width / 2 - m_SmartGuideV.Width / 2);
                    }
                
                }
                else
                {
                    // Guides are shown only when no upload is running.
                    MakeSmartGuidesVisible(!m_bUploadRunning);
                }

                // A centered guide gets no resize cursor.
                m_SmartGuideV.Cursor = ((bool)CheckSmartGuideV_center.IsChecked) ? null : Cursors.SizeWE;
                // Z order is applied only now, after every object's m_nZIndex has been read.
                SetMyZIndex(bIsTemplate);
                if (!bIsTemplate)
                {
                    // Cropping buttons are hidden after a project load.
                    ButtonImageStartCropping.Visibility = ButtonImageNoCropping.Visibility = Visibility.Collapsed;
                }
                // The follow-up timer starts only for normal project loads, not for templates,
                // undo or the default object check. The wait cursor set here is not reset within
                // this method.
                if (!bIsTemplate && !m_bUndoRunning && !m_bCheckDefaultObjectsRunning)
                {
                    this.Cursor = Cursors.Wait;
                    if (m_bUploadingFile)
                    {
                        // The start of the timer is logged only while a file upload is running.
                        AddLog("Info.. [GetSettingsFromXML] starte m_TimerAfterXML");
                    }
                    // Starts the follow-up timer for this load.
                    m_TimerAfterXML.Start();
                }
                // The background section is opened after every successful load.
                ExpanderBackground.IsExpanded = true;
            }
            catch (System.Exception ex)
            {
                // Errors outside the reader, such as opening the store or post-processing, are
                // only logged. The flags below are still reset.
                AddError("GetSettingsFromXML 02", ex.Message);
            }
            // Also cleared after the outer catch, so an error does not leave control updates
            // marked as running.
            m_bUpdateControlsRunning = false;
            // Non-short-circuit | gives the same result as ||. Projects always end marked as
            // loaded, and templates only when bProjectOpen is set. Other template loads leave the
            // flag false, as set at the start.
            if (!bIsTemplate|bProjectOpen)
            {
                m_bProjectLoaded = true;
            }
        }
    }
}
