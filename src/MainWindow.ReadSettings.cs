/*
 * Restores one saved page from an XML file in per-user isolated storage onto the window's
 * controls. It first resets the date controls, spinner limits and border options, and hides the
 * elements of the control arrays. A forward-only XmlReader then walks the file. Start tags raise
 * header, section and layer flags and remember the element name, each Text node goes to the
 * control that those flags and that name select, and end tags lower the layer flags. Last, it lays
 * the page out from the new canvas size, copies styling from the first month thumb to the others,
 * and starts a deferred refresh timer.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region var

        /// <summary>
        /// Restores one saved page from per-user isolated storage. For a project (bIsTemplate
        /// false) strFile is taken relative to m_strProjectName; for a template it is used as
        /// given. bReadPageSize false keeps the current page size. bProjectOpen keeps the image
        /// sources and opacity in place. m_bUpdateControlsRunning is held true for the whole load
        /// and is cleared at the end on every path.
        /// </summary>
        private void GetSettingsFromXML(string strFile, bool bIsTemplate = false, bool bReadPageSize = true, bool bProjectOpen = false)
        {
            // The reset, the XML read and the post-processing all sit inside this try. An
            // exception raised outside the inner read loop skips every remaining step and goes to
            // the logging catch at the bottom. The two state flags are still settled after that
            // catch, because their assignments follow the try rather than sitting inside it.
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                // This stays false until the load finishes. The final block sets it back to true
                // only for projects, or when bProjectOpen is set.
                m_bProjectLoaded = false;

                m_bUpdateControlsRunning = true;
                if (!bIsTemplate)
                {
                    // Project files sit in a folder per project. Templates arrive with their full
                    // path already in strFile.
                    strFile = m_strProjectName + "/" + strFile;
                    // Fills the clip-art and stamp lists once, on first use. An item count of zero
                    // marks that they have not been filled yet.
                    if (ComboClips_Animals.Items.Count.Equals(0))
                    {
                        // Templates skip this fill. A template loaded into a window whose clip-art
                        // and stamp lists are still empty therefore leaves them empty until a
                        // project load fills them.
                        AddClipArts();
                    }

                    if (ComboStampText.Items.Count.Equals(0))
                    {
                        AddStamps();
                    }
                }
                //Alles auf Default
                for (int i = 0; i < 31; i++)
                {
                    // Clears the 31 day slots, indexes 0 to 30, on both date controls. Colors go
                    // transparent, and each day's 10 text lines, indexes 0 to 9, are emptied.
                    // These are the same slots that the TBD and SeparateColor keys in the days
                    // section fill later, so nothing from the previous page survives into a page
                    // whose file omits them.
                    m_DateControl.SetDayColor(i, Colors.Transparent);
                    m_DateControl02.SetDayColor(i, Colors.Transparent);
                    // This assignment sits inside the day loop, so it runs 31 times with the same
                    // result. Only m_DateControl's scale can be changed again later, through the
                    // TextBelowDays_Scale key. The second control keeps 1.
                    m_DateControl.m_dTextBelowDays_Scale = m_DateControl02.m_dTextBelowDays_Scale = 1;
                    for (int j = 0; j < 10; j++)
                    {
                        m_DateControl.SetTextBelowDay(i, j, "");
                        m_DateControl02.SetTextBelowDay(i, j, "");
                    }
                }
                // Both controls lose their day kinds before the file's WorkingDaysDates,
                // FreeDaysDates, SpecialDaysDates and SchoolHolidaysDates lists are read. Those
                // lists are applied to m_DateControl only.
                m_DateControl.ResetDayKinds();
                m_DateControl02.ResetDayKinds();
                // Lifts the spinner maximums before loading so that saved positions and widths are
                // not clamped while they are applied.
                UpDownRectanglePosY.Maximum = UpDownRectanglePosX.Maximum = double.MaxValue;
                // Each spinner is lifted before any value is written to it, so the order matters.
                // Moving these lines below the read would let the old maximums cut off positions
                // and widths that the days section writes into UpDownDaysPosX and similar
                // spinners.
                UpDownImagePosX.Maximum = UpDownImagePosY.Maximum = UpDownImageWidth.Maximum = double.MaxValue;
                UpDownTextPosX.Maximum = UpDownTextPosY.Maximum = double.MaxValue;
                UpDownDaysPosX.Maximum = UpDownDaysPosY.Maximum = double.MaxValue;
                // The month-thumb spinners get int.MaxValue, while the others get double.MaxValue.
                // This method does not lower any of these maximums again.
                UpDownMonthThumbDaysPosX.Maximum = UpDownMonthThumbDaysPosY.Maximum = int.MaxValue;
                UpDownStampPosX.Maximum = UpDownStampPosY.Maximum = double.MaxValue;

                // Resets the page border, matrix and day-name options to defaults. The file's
                // "background" and "days" sections override only the keys they actually contain.
                CheckBackgroundBorder.IsChecked = m_bBG_Border = false;
                // A width of 0 always lies below the minimum computed after the read. Unless the
                // file's BG_BorderWidth is larger, post-processing raises the width to that
                // minimum. Example: about 2.73 on a 2165-wide page.
                m_dBG_BorderWidth = 0;
                m_colorBG_Border = Colors.Black;
                // A fresh brush is built from the reset color, so the picker shows black until a
                // BG_BorderColor key replaces both the field and the brush.
                ColorPickerBG_Border.Background = new SolidColorBrush(m_colorBG_Border);
                // Both matrix checkboxes are reset here. The ShowMatrixBorder and
                // ShowMatrixBackground keys in the days section set them again only when those
                // keys are present.
                CheckMatrixBorder.IsChecked = false;
                CheckMatrixBackground.IsChecked = false;
                // Horizontal and vertical matrix lines start off. ShowMatrixLinesH and
                // ShowMatrixLinesV turn them on, and their thickness and colors come from the
                // other MatrixLines keys.
                m_DateControl.m_bShowLinesH = false;
                m_DateControl.m_bShowLinesV = false;
                m_DateControl.m_bSplit = false;
                CheckmatrixSplitt.IsChecked = false;
                // Each option is reset both on m_DateControl and in its checkbox or spinner, so
                // the two agree until the file changes one of them. Column1Width and
                // AdditionalColumns from the file later set only the spinners.
                m_DateControl.m_dColumn2WidthZusatz = 4;
                UpDownDaysColumn1Width.Value = 4;
                // One additional column is the default. A file without an AdditionalColumns key
                // keeps this value in both the field and UpDownDays_NumberOfZusatzspalten.
                m_DateControl.m_nNumberOfAdditionalColumns = 1;
                UpDownDays_NumberOfZusatzspalten.Value = 1;
                // The day matrix starts shown, so a file with no Visibility key in its days
                // section displays it. Only the value "true" keeps it on when the key is present.
                m_DateControl.m_bShow = true;
                CheckShowDays.IsChecked = true;
                // Day names start shown. The ShowDayNames key can hide them, except for product
                // type 1, which forces them back on.
                m_DateControl.m_bShowDayNames = true;
                CheckShowDayNames.IsChecked = true;
                // The separate row height starts off. The bDayNames_SeparateRowHeight and
                // dDayNames_SeparateRowHeight keys set the flag and the spinner on their own.
                m_DateControl.m_bDayNames_SeparateRowHeight = false;
                CheckDayNamesRowHeight.IsChecked = false;
                // Both controls are reset here, but the DayNamesColor_LikeNumbers key later sets
                // only m_DateControl. The second control keeps false after any load.
                m_DateControl.m_bDayNamesColor_LikeNumbers = m_DateControl02.m_bDayNamesColor_LikeNumbers = false;
                CheckDayNamesColor_LikeNumbers.IsChecked = false;
                m_DateControl.m_bDayNames_SeparateColors = m_DateControl02.m_bDayNames_SeparateColors = false;
                CheckDayNamesSeparateColors.IsChecked = false;
                // The default position is "right", and the Left radio is unchecked to match. The
                // WeekNumbersPosition key later sets only the string, not the radio.
                m_DateControl.m_strWeekNumbersPosition = "right";
                RadioWeekNumbersPosition_Left.IsChecked = false;
                // Rotation and skew of the day matrix go through the spinners. The RotationZ,
                // SkewX and SkewY keys in the days section write these same spinners.
                UpDownDaysRotationZ.Value = 0;
                UpDownDaysSkewX.Value = 0;
                UpDownDaysSkewY.Value = 0;
                // Only the solid border-line radio is checked here. None of the keys read below
                // touch it.
                RadioBackgroundLine_Solid.IsChecked = true;
                // A template keeps the current customer-size collage flag. Only a project load
                // resets it here.
                if (!bIsTemplate)
                {
                    m_bCollageCustomerSize = false;
                }

                // Hides every text field and restores its default look. Only fields whose
                // Visibility is read as "true" from the file appear again.
                foreach (MyTextControl txtFeld in ArrayTexts)
                {
                    // Hiding every field first means a field that the file never mentions stays
                    // hidden. The file can only reveal fields by index, through the order of its
                    // text elements.
                    txtFeld.Visibility = Visibility.Collapsed;
                    // Every field gets the same default text with 0 as second argument. The
                    // post-processing uses this same text when a holiday list turns out too short.
                    txtFeld.SetText("Hier Text einfügen", 0);

                    // The background flag starts off. ShowBG in the file sets it again, and
                    // BGColor applies a color through SetBGColor.
                    txtFeld.m_bcolorBackground = false;
                    // The mirror is hidden on every field. Post-processing calls ShowMirror again,
                    // with m_bShowMirror, only for fields that end up visible.
                    txtFeld.ShowMirror(false);
                    // Solid color on, linear off, and a gradient from (50,0) to (50,100) are what
                    // a field falls back to when its keys are missing. Post-processing picks
                    // SetColor or SetColorLinearGradient from these two flags.
                    txtFeld.m_bFont_Color_Solid = true;
                    txtFeld.m_bFont_Color_Linear = false;
                    // The four gradient coordinates are reset as a set. A file that gives only
                    // some of the FontLinearGradient keys mixes these defaults with its own
                    // values.
                    txtFeld.m_FontLinearGradientStartX = 50;
                    txtFeld.m_FontLinearGradientStartY = 0;
                    txtFeld.m_FontLinearGradientEndX = 50;
                    txtFeld.m_FontLinearGradientEndY = 100;
                    // Fixed width starts off. The FixedWidth key sets it only when its value reads
                    // exactly "true".
                    txtFeld.m_bFixedWidth = false;

                }

                foreach(MyImageControl img in ArrayImages)
                {
                    // Images follow the same rule as text fields. They stay hidden unless their
                    // Visibility key reads "true".
                    img.Visibility = Visibility.Collapsed;
                    // The canvas width has to be known before any shadow is drawn on a freshly
                    // opened project.
                    img.m_dCanvasPageWidth = CanvasPage.Width; //wichtig für Shadow bei neu geöffnetem Projekt
                    // The opacity mask, the brush image, the transparent border and the stroke
                    // distance are all switched off before the file is read. The image keys can
                    // then switch each of them on one at a time.
                    img.ShowOpacityMask(false);
                    img.ShowOpacityBrushFromImage(false, "");
                    // Both arguments are false here. The ShowTransparentBorder key later passes
                    // true as the second argument when it applies the file's value.
                    img.ShowTransparentBorder(false, false);
                    // The stroke distance goes back to 0, with false as second argument. The
                    // StrokeDistance key sets it again using the same argument.
                    img.SetStrokeDistance(0, false);

                    // This sets a shared checkbox, not a per-image value. Doing it inside the loop
                    // repeats the same assignment for every image.
                    CheckImageOpacityNone.IsChecked = true;

                    // Stored in the field only. The key of the same name can turn it off later.
                    img.m_bKeepImageRatio = true;
                    // Skew in both directions goes back to 0. SkewX and SkewY set it again, and
                    // Skew passes the on/off flag to ShowSkew.
                    img.SetSkewX(0, false);
                    img.SetSkewY(0, false);
                    // Any crop from the previous page is removed. Non-template loads also hide
                    // both cropping buttons after the read.
                    img.NoCropping();
                    // CenterY is reset both on the image and on its shared checkbox. Like
                    // CheckImageOpacityNone above, the checkbox assignment repeats for each image.
                    img.m_bCenterY = false;
                    CheckImageCenterY.IsChecked = false;
                    // The frame is switched off with distance 0. ShowFrame, FrameDistance and
                    // FrameImage in the file only set fields, and this method does not call
                    // ShowFrame with them.
                    img.ShowFrame(false, 0, "Frames/001.png", false);

                    // When a project is already open, opacity and the loaded image source are
                    // kept. Only a fresh load clears them.
                    if (!bProjectOpen)
                    {
                        img.SetOpacity(false, 10);
                    }

                    // Templates keep the current image sources even on a fresh load. A template
                    // applied over a project therefore replaces the layout but leaves the pictures
                    // in place, while a project load that is not bProjectOpen clears them.
                    if (!bIsTemplate && !bProjectOpen)
                    {
                        img.SetSourceNull();
                    }
                }

                // Forces collection after the image sources are released, so that the bitmaps just
                // dropped are freed before the new ones load.
                GC.Collect();

                // Rectangles, lines, stamps and clip arts are only hidden and lose focus. Every
                // other property keeps the last value it had until the file sets it again.
                foreach (MyRectangleControl rec in ArrayRectangles)
                {
                    // A rectangle becomes visible again only through its Visibility key. That key
                    // also stores the canvas width and height on it.
                    rec.Visibility = Visibility.Collapsed;
                    rec.m_bHasFocus = false;
                }

                // The loop variable here is a line control, though it is named like the rectangle
                // loop above.
                foreach (MyLineControl rec in ArrayLines)
                {
                    rec.Visibility = Visibility.Collapsed;
                    rec.m_bHasFocus = false;
                }

                // Stamps use the image control type but have their own array and their own cap of
                // 20 during the read.
                foreach (MyImageControl stamp in ArrayStamps)
                {
                    stamp.Visibility = Visibility.Collapsed;
                    stamp.m_bHasFocus = false;
                }

                // Clip arts get the same reset as rectangles and lines: hidden and unfocused,
                // nothing more.
                foreach (MyClipArtControl clipArt in ArrayClipArts)
                {
                    clipArt.Visibility = Visibility.Collapsed;
                    clipArt.m_bHasFocus = false;
                }

                // The thumb array can contain null entries. The loop stops at the first one, so
                // every thumb after that slot is left untouched.
                foreach (MyMonthThumbControl thumb in ArrayMonthThumbs)
                {
                    if (thumb == null)
                    {
                        break;
                    }
                    // Each thumb before the first null gets a hidden state and default layout:
                    // layout 0, column width 40, row height 30 and a centered title. The
                    // MonthThumb keys overwrite these per thumb.
                    thumb.Visibility = Visibility.Collapsed;
                    thumb.m_bHasFocus = false;
                    // Column width 40 and row height 30 are relative values. The post-processing
                    // turns them into sizes through SetColumnWidth and SetRowHeight once the
                    // canvas is known.
                    thumb.m_nLayout = 0;
                    thumb.m_dColumnWidthRel = 40;
                    thumb.m_dRowHeightRel = 30;
                    thumb.m_TitelAlignment = HorizontalAlignment.Center;
                }

                // GetUserStoreForApplication scopes the store to the current user and application.
                // strFile is a path inside that store, not on disk, and the store is disposed when
                // this block ends.
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // A missing file shows a message and returns early. Both flags are restored
                    // here because the cleanup at the end of the method is skipped on this path.
                    if (!isoStore.FileExists(strFile))
                    {
                        // The message shows the full path inside the store, including the project
                        // folder that was prepended for projects.
                        Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Folgende Datei kann nicht gefunden werden:\n" + strFile, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                        // Unlike the normal end, this path sets m_bProjectLoaded true for
                        // templates too. The reset done above stays in place, so the page is left
                        // hidden and empty.
                        m_bProjectLoaded = true;
                        m_bUpdateControlsRunning = false;
                        return;
                    }
                    // Each file holds one section per page, named page_<year>_<month>. Only
                    // elements inside the section matching the current page are read. Example:
                    // year 2014, month 1 gives "page_2014_1".
                    m_nProductTypeTemplate = 0;
                    string strSectionPage = "page_" + m_nYear.ToString() + "_" + m_nMonth.ToString();
                    // Templates outside templates/temp use a fixed section name instead. For
                    // product type 12 it is "page_2014_1"; for all other types it is "template".
                    if (bIsTemplate && !strFile.Contains("templates/temp"))
                    {
                        if (m_nProductType.Equals(12))
                        {
                            // This branch is reached only for a template whose path lacks
                            // "templates/temp". A path such as "templates/temp1.xml" also contains
                            // that substring, so it keeps the year-month section name.
                            strSectionPage = "page_2014_1";
                        }
                        else
                        {
                            // Such template files hold their page under a single section called
                            // "template". Elements under any other page name are walked through
                            // but never applied.
                            strSectionPage = "template";
                        }
                    }

                    // Each flag marks that the next Text node belongs to the element just opened.
                    // The flag is cleared once that value has been used.
                    bool bSW_Version = false;
                    bool bIsBox = false;
                    bool bProductType = false;
                    bool bCardType = false;
                    bool bSizeX = false;
                    bool bSizeY = false;
                    bool bTemplateName = false;
                    bool bPublicHolidays = false;
                    bool bSchoolHolidays = false;
                    bool bDayNames = false;

                    // The section and layer flags track where the reader is in the file. They open
                    // on the start tag and close on the matching end tag, and they decide which
                    // control array the next value goes to.
                    bool bSectionPage = false;
                    bool bLayerImages = false;
                    bool bLayerRectangles = false;
                    bool bLayerLines = false;
                    bool bLayerStamps = false;
                    bool bLayerClipArts = false;
                    bool bLayerTexts = false;
                    bool bLayerMonthThumbs = false;
                    bool bBackground = false;
                    bool bDays = false;
                    string strNodeName = "";
                    string strLayer = "";
                    // nElement is updated only in the images and texts branches. After a failure
                    // in a rectangle, line, stamp, clip art or thumb, the error message shows the
                    // last image or text index rather than that element's index.
                    int nElement = 0;
                    // The per-kind indexes start at -1 because each child start tag increments
                    // them before use. The first element therefore fills slot 0.
                    int nIndexImages = -1;
                    int nIndexRectangles = -1;
                    int nIndexLines = -1;
                    int nIndexStamps = -1;
                    int nIndexClipArts = -1;
                    int nIndexTexts = -1;
                    int nIndexMonthThumbs = -1;

                    // The file is opened read-only. The stream and the reader are both closed
                    // explicitly and then disposed by their using blocks.
                    using (IsolatedStorageFileStream fileStream = isoStore.OpenFile(strFile, FileMode.Open, FileAccess.Read))
                    {
                        // Default reader settings are used. Insignificant whitespace then arrives
                        // as Whitespace nodes, which the switch ignores, so only real text content
                        // reaches the Text case.
                        using (XmlReader reader = XmlReader.Create(fileStream))
                        {
                            // This inner try covers only the node loop. A failure stops reading,
                            // but the post-processing after these using blocks still runs on
                            // whatever was applied.
                            try
                            {
                                // Nodes come strictly in document order. Because of this, every
                                // value is applied against the flags and the element name that are
                                // in force at the moment it is read.
                                while (reader.Read())
                                {
                                    // Three node kinds matter: start tags set state, Text nodes
                                    // carry values, and end tags close layers. Comments,
                                    // whitespace and declarations fall to the default case.
                                    switch (reader.NodeType)
                                    {
                                        // Header names are checked first, by case-sensitive name
                                        // and at any depth. A header tag inside the page section
                                        // is therefore never treated as a property and never
                                        // updates strNodeName.
                                        case XmlNodeType.Element: // The node is an element.
                                            // Matching is case-sensitive. A thumb key such as
                                            // PublicHolidays is therefore not confused with the
                                            // header publicHolidays.
                                            if (reader.Name.Equals("sw_version"))
                                            {
                                                bSW_Version = true;
                                            }
                                            else if (reader.Name.Equals("productType"))
                                            {
                                                // The flag stays raised until a Text node clears it.
                                                // An empty productType element yields no Text node,
                                                // so the next Text node in the file would be parsed
                                                // as the product type.
                                                bProductType = true;
                                            }
                                            else if (reader.Name.Equals("isBox"))
                                            {
                                                bIsBox = true;
                                            }
                                            else if (reader.Name.Equals("cardType") && !bIsTemplate)
                                            {
                                                bCardType = true;
                                            }
                                            else if (reader.Name.Equals("sizeX"))
                                            {
                                                bSizeX = true;
                                            }
                                            else if (reader.Name.Equals("sizeY"))
                                            {
                                                bSizeY = true;
                                            }
                                            else if (reader.Name.Equals("templateName") && !bIsTemplate)
                                            {
                                                // Like every header flag, this one waits for the
                                                // next Text node. An empty element leaves it raised,
                                                // so the following text in the file would become the
                                                // template name.
                                                bTemplateName = true;
                                            }
                                            else if (reader.Name.Equals("publicHolidays"))
                                            {
                                                // The publicHolidays value also carries the
                                                // customer-size collage flag, so this header is read
                                                // for templates as well as projects.
                                                bPublicHolidays = true;
                                            }
                                            else if (reader.Name.Equals("schoolHolidays"))
                                            {
                                                bSchoolHolidays = true;
                                            }
                                            else if (reader.Name.Equals("dayNamesText"))
                                            {
                                                bDayNames = true;
                                                // strLayer is set to this label only for error
                                                // messages. It does not route any value.
                                                strLayer = "Namen der Tage";
                                            }
                                            else if (reader.Name.Equals(strSectionPage))
                                            {
                                                // Only the start tag equal to the computed section
                                                // name opens the section. Sections for other pages
                                                // are walked through, but their layer tags raise no
                                                // flags and their values reach no control.
                                                bSectionPage = true;
                                            }
                                            else
                                            {
                                                // This if is not chained with the else-if run below
                                                // it. Because of that, "images" and "rectangles"
                                                // still reach the last line, which sets strNodeName,
                                                // like every other tag.
                                                if (bSectionPage && reader.Name.Equals("images"))
                                                {
                                                    // The layer flag decides routing, and strLayer is
                                                    // kept for the error message. A later item tag such
                                                    // as "image" overwrites strLayer but not the flag.
                                                    bLayerImages = true;
                                                    strLayer = "images";
                                                }

                                                // Rectangles also open only inside the page section.
                                                // Their end tag is the only thing that closes the
                                                // flag again.
                                                if (bSectionPage && reader.Name.Equals("rectangles"))
                                                {
                                                    bLayerRectangles = true;
                                                    strLayer = "rectangles";
                                                }

                                                // From here the tests form one else-if chain, so at
                                                // most one of these branches runs per start tag.
                                                if (bSectionPage && reader.Name.Equals("lines"))
                                                {
                                                    bLayerLines = true;
                                                    strLayer = "lines";
                                                }
                                                else if (bSectionPage && reader.Name.Equals("stamps"))
                                                {
                                                    bLayerStamps = true;
                                                    strLayer = "stamps";
                                                }
                                                else if (bSectionPage && reader.Name.Equals("cliparts"))
                                                {
                                                    bLayerClipArts = true;
                                                    strLayer = "cliparts";
                                                }
                                                else if (bSectionPage && reader.Name.Equals("texts"))
                                                {
                                                    // Opening the texts layer also closes the images
                                                    // layer. This stops text values from being written
                                                    // into the last image.
                                                    bLayerImages = false;
                                                    bLayerTexts = true;
                                                    strLayer = "texts";
                                                }
                                                else if (bSectionPage && reader.Name.Equals("MonthThumbs"))
                                                {
                                                    // Month thumbs open their own layer, and only while
                                                    // it is open do MonthThumb tags count.
                                                    bLayerMonthThumbs = true;
                                                    strLayer = "MonthThumbs";
                                                }
                                                else if (bSectionPage && reader.Name.Equals("background"))
                                                {
                                                    // Background values are read only while the
                                                    // month-thumbs layer is closed, because the Text
                                                    // routing reaches this layer through an else after
                                                    // the thumbs.
                                                    bBackground = true;
                                                    strLayer = "background";
                                                }
                                                else if (bSectionPage && reader.Name.Equals("days"))
                                                {
                                                    // The days layer shares that else chain with
                                                    // background, so its values are also skipped while
                                                    // the month-thumbs layer is open.
                                                    bDays = true;
                                                    strLayer = "days";
                                                }

                                                else if (bSectionPage && reader.Name.Equals("image"))
                                                {
                                                    // Every element kind has a fixed cap: 40 images, 30
                                                    // rectangles, 30 lines, 20 stamps, 20 clip arts, 30
                                                    // texts and 12 month thumbs. When a cap is hit, the
                                                    // layer flag is cleared and break leaves the switch.
                                                    // The flag then stays off until the layer's start
                                                    // tag appears again, so every later element of that
                                                    // kind in the layer is dropped.
                                                    ++nIndexImages;
                                                    // Example: with 41 image tags, the first 40 fill
                                                    // slots 0 to 39. The 41st raises the index to 40 and
                                                    // clears the flag, so its properties and any later
                                                    // ones in the layer reach no image.
                                                    if (nIndexImages >= 40)
                                                    {
                                                        bLayerImages = false;
                                                        break;
                                                    }
                                                    strLayer = "image";
                                                }
                                                else if (bSectionPage && reader.Name.Equals("rectangle"))
                                                {
                                                    // Rectangles cap at 30, so indexes 0 to 29 are used.
                                                    // The break also skips the strNodeName update, which
                                                    // stays on the last property name.
                                                    ++nIndexRectangles;
                                                    if (nIndexRectangles >= 30)
                                                    {
                                                        bLayerRectangles = false;
                                                        break;
                                                    }
                                                    strLayer = "rectangle";
                                                }
                                                else if (bSectionPage && reader.Name.Equals("line"))
                                                {
                                                    // Lines cap at 30 as well. After the cap,
                                                    // bLayerLines stays off until another lines start
                                                    // tag appears.
                                                    ++nIndexLines;
                                                    if (nIndexLines >= 30)
                                                    {
                                                        bLayerLines = false;
                                                        break;
                                                    }
                                                    // This sets strLayer to the plural name, which is
                                                    // only used in error messages. It does not change
                                                    // how values are routed.
                                                    strLayer = "lines";
                                                }
                                                else if (bSectionPage && reader.Name.Equals("stamp"))
                                                {
                                                    // Stamps cap at 20, using slots 0 to 19 of
                                                    // ArrayStamps.
                                                    ++nIndexStamps;
                                                    if (nIndexStamps >= 20)
                                                    {
                                                        bLayerStamps = false;
                                                        break;
                                                    }
                                                    strLayer = "stamps";
                                                }
                                                else if (bSectionPage && reader.Name.Equals("clipart"))
                                                {
                                                    ++nIndexClipArts;
                                                    if (nIndexClipArts >= 20)
                                                    {
                                                        bLayerClipArts = false;
                                                        break;
                                                    }
                                                    strLayer = "cliparts";
                                                }
                                                else if (bSectionPage && reader.Name.Equals("text"))
                                                {
                                                    ++nIndexTexts;
                                                    if (nIndexTexts >= 30)
                                                    {
                                                        bLayerTexts = false;
                                                        break;
                                                    }
                                                    strLayer = "text";
                                                }
                                                else if (bLayerMonthThumbs && reader.Name.Equals("MonthThumb"))
                                                {
                                                    // MonthThumb tags count only while the MonthThumbs
                                                    // layer is open, not merely inside the page section.
                                                    // A stray MonthThumb elsewhere therefore does not
                                                    // advance the index. The cap is 12.
                                                    ++nIndexMonthThumbs;
                                                    if (nIndexMonthThumbs >= 12)
                                                    {
                                                        bLayerMonthThumbs = false;
                                                        break;
                                                    }
                                                    strLayer = "MonthThumb";
                                                }
                                                // Remembers the element name, which the Text case
                                                // then uses as the property key. It is overwritten
                                                // by every element that is not a header, including
                                                // the layer tags themselves.
                                                strNodeName = reader.Name;
                                            }
                                            // This break also ends the item branches above that
                                            // hit a cap, since they break out of the same switch.
                                            break;

                                        // Each Text node first passes through the header chain,
                                        // where only the first raised flag consumes it. Then,
                                        // independently, it is offered to the layers.
                                        case XmlNodeType.Text:
                                            // The header checks run in a fixed order: version,
                                            // product type, box flag, card type, width, height,
                                            // template name, public holidays, school holidays, day
                                            // names.
                                            if (bSW_Version)
                                            {
                                                // The software version is read and then dropped; it
                                                // does not affect how the file is loaded.
                                                string strTemp = reader.Value;
                                                bSW_Version = false;
                                            }

                                            else if (bProductType)
                                            {
                                                // Only a project load changes m_nProductType. A
                                                // template's type goes to its own field, so loading
                                                // a template never switches the current product.
                                                if (!bIsTemplate)
                                                {
                                                    // The product type decides the year for some types.
                                                    // Type 10 sets m_nYear to 2016, and types 1, 11 and
                                                    // 12 set it to 2014. For any other type the year is
                                                    // left unchanged.
                                                    m_nProductType = byte.Parse(reader.Value);
                                                    // The section name was already built from the
                                                    // earlier m_nYear before reading began. This new
                                                    // year therefore does not change which section is
                                                    // read in this call.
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
                                                    // For a template the value goes to
                                                    // m_nProductTypeTemplate, and the current
                                                    // m_nProductType is left as it is.
                                                    m_nProductTypeTemplate = byte.Parse(reader.Value);
                                                }
                                                // The flag is cleared on both paths, so only the
                                                // first Text node after the productType tag is used.
                                                bProductType = false;
                                            }

                                            else if (bIsBox)
                                            {
                                                // Only the exact text "true" sets the flag; "True"
                                                // or "1" give false. The Convert.ToBoolean keys
                                                // elsewhere accept any letter case instead.
                                                m_bIsBoxCalendar = reader.Value == "true" ? true : false;
                                                bIsBox = false;
                                            }

                                            else if (bCardType)
                                            {
                                                // Parsed as a byte like the product type.
                                                // Post-processing uses card types 1 and 3, together
                                                // with product type 12, to decide on the centered
                                                // guide.
                                                m_nCardType = byte.Parse(reader.Value);
                                                bCardType = false;
                                            }

                                            else if (bSizeX && bReadPageSize)
                                            {
                                                // A saved width of 1007 is turned into 2165, and a
                                                // height of 634 into 1361. This gives that page
                                                // format its larger canvas size. All page surfaces
                                                // get the same size so that they stay aligned.
                                                m_sizePage.Width = double.Parse(reader.Value);
                                                // The conversion applies only to exactly 1007. Any
                                                // other width, such as 1006 or 2165, is used as
                                                // read.
                                                if (m_sizePage.Width.Equals(1007))
                                                {
                                                    m_sizePage.Width = 2165;
                                                }
                                                // The binding canvas, the background rectangle and
                                                // the page canvas get the same width in one chained
                                                // assignment. The width is set here, and the
                                                // matching height below, so that all later percent
                                                // values use the new page.
                                                CanvasBinding.Width = m_RectangleBG.Width = CanvasPage.Width = m_sizePage.Width;
                                                // The border element takes the same width, so
                                                // DrawBG_Border later draws around the whole page.
                                                m_BG_Border.Width = m_sizePage.Width;

                                                bSizeX = false;
                                            }

                                            else if (bSizeY && bReadPageSize)
                                            {
                                                // With bReadPageSize false this branch is skipped.
                                                // The stale flag then stays raised but never
                                                // consumes a node, because the && keeps it from
                                                // matching.
                                                m_sizePage.Height = double.Parse(reader.Value);
                                                if (m_sizePage.Height.Equals(634))
                                                {
                                                    m_sizePage.Height = 1361;
                                                }
                                                // Unlike the width, the height is not applied to
                                                // CanvasBinding. Only the background rectangle, the
                                                // page canvas and the border element change.
                                                m_RectangleBG.Height = CanvasPage.Height = m_sizePage.Height;
                                                m_BG_Border.Height = m_sizePage.Height;

                                                bSizeY = false;
                                            }

                                            else if (bTemplateName)
                                            {
                                                // Templates never reach this branch, because the
                                                // flag is raised only when bIsTemplate is false.
                                                m_strSelectedTemplate = reader.Value;
                                                bTemplateName = false;
                                            }

                                            else if (bPublicHolidays)
                                            {
                                                // The value has the form <state>yy<region>, split at
                                                // the first "yy". A yy at position 0, 1 or 2 is
                                                // treated as no holidays. "CustomerSize" in this
                                                // field is a flag and not a country.
                                                int nIndex = reader.Value.IndexOf("yy");
                                                // The customer-size check comes before the "yy"
                                                // test, so "CustomerSize" sets the collage flag and
                                                // never changes the holiday settings.
                                                if (reader.Value.Equals("CustomerSize"))
                                                {
                                                    m_bCollageCustomerSize = true;
                                                }
                                                else if (nIndex > 2 && !bIsTemplate)
                                                {
                                                    m_DateControl.m_bPublicHolidays = true;
                                                    CheckPublicHolidays.IsChecked = true;
                                                    // Example: "Deutschlandyy" followed by a region
                                                    // gives nIndex 11, so the state is "Deutschland".
                                                    // The region is whatever follows the two y
                                                    // characters.
                                                    m_DateControl.m_strPublicHolidaysStaat = reader.Value.Substring(0, nIndex);
                                                    // The foreach casts each item to string. This list
                                                    // must hold plain strings, since any other item type
                                                    // throws on the cast and ends the read. When no item
                                                    // matches, the selection is left unchanged.
                                                    foreach (string strItem in ComboFeiertageStaat.Items)
                                                    {
                                                        if (strItem.Equals(m_DateControl.m_strPublicHolidaysStaat))
                                                        {
                                                            ComboFeiertageStaat.SelectedItem = strItem;
                                                            break;
                                                        }
                                                    }

                                                    // The region is the part after "yy". Example: for
                                                    // "Schweizyy" + region, the state is "Schweiz" and
                                                    // the region is the rest after index + 2.
                                                    m_DateControl.m_strPublicHolidaysCountry = reader.Value.Substring(nIndex + 2, reader.Value.Length - (nIndex + 2));
                                                    // The region list is chosen by state. For a state
                                                    // other than the three listed, the region value is
                                                    // stored but no list selection changes.
                                                    if (m_DateControl.m_strPublicHolidaysStaat.Equals("Deutschland"))
                                                    {
                                                        // Only the list for the matching state is searched.
                                                        // The other two lists keep their earlier selection.
                                                        foreach (string strItem in ComboFeiertageLaender.Items)
                                                        {
                                                            if (strItem.Equals(m_DateControl.m_strPublicHolidaysCountry))
                                                            {
                                                                ComboFeiertageLaender.SelectedItem = strItem;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    else if (m_DateControl.m_strPublicHolidaysStaat.Equals("Schweiz"))
                                                    {
                                                        foreach (string strItem in ComboFeiertageLaenderSchweiz.Items)
                                                        {
                                                            if (strItem.Equals(m_DateControl.m_strPublicHolidaysCountry))
                                                            {
                                                                ComboFeiertageLaenderSchweiz.SelectedItem = strItem;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    else if (m_DateControl.m_strPublicHolidaysStaat.Equals("Österreich"))
                                                    {
                                                        foreach (string strItem in ComboFeiertageLaenderAu.Items)
                                                        {
                                                            if (strItem.Equals(m_DateControl.m_strPublicHolidaysCountry))
                                                            {
                                                                ComboFeiertageLaenderAu.SelectedItem = strItem;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Template loads also reach this branch, so opening
                                                    // a template always turns public holidays off. The
                                                    // state string, however, is kept.
                                                    m_DateControl.m_bPublicHolidays = false;
                                                    // The checkbox follows the field, so the holiday
                                                    // controls show "off" after a template load or a
                                                    // short value.
                                                    CheckPublicHolidays.IsChecked = false;
                                                    m_DateControl.m_strPublicHolidaysCountry = "";
                                                }
                                                // Applied after every publicHolidays value, whether
                                                // holidays end up on or off.
                                                SetPublicHolidays(false);
                                                bPublicHolidays = false;
                                            }

                                            else if (bSchoolHolidays)
                                            {
                                                // School holidays are applied only for projects with
                                                // a value longer than 2 characters. Otherwise the
                                                // earlier state is left as it was, not reset.
                                                if (reader.Value.Length > 2 && !bIsTemplate)
                                                {
                                                    // The field, the checkbox and the stored country are
                                                    // set together. The combo selection follows only
                                                    // when a list entry's text matches the value
                                                    // exactly.
                                                    m_DateControl.m_bSchoolHolidays = true;
                                                    CheckSchoolHolidays.IsChecked = true;
                                                    m_DateControl.m_strSchoolHolidaysCountry = reader.Value;
                                                    // This list holds ComboBoxItem entries, so each one
                                                    // is compared through its Content text rather than
                                                    // as a string.
                                                    foreach (ComboBoxItem strItem in ComboSchoolHolidaysLaender.Items)
                                                    {
                                                        if (strItem.Content.ToString().Equals(m_DateControl.m_strSchoolHolidaysCountry))
                                                        {
                                                            ComboSchoolHolidaysLaender.SelectedItem = strItem;
                                                            break;
                                                        }
                                                    }
                                                }
                                                // The flag is cleared even when the value is
                                                // skipped, so the next Text node is not mistaken for
                                                // school holidays.
                                                bSchoolHolidays = false;
                                            }

                                            else if (bDayNames)
                                            {
                                                // The same rule as school holidays applies: short
                                                // values and template loads leave the current day
                                                // names in place.
                                                if (reader.Value.Length > 2 && !bIsTemplate)
                                                {
                                                    // The whole day-names text is handed to m_DayNames
                                                    // in one call. How the text is split is decided
                                                    // there.
                                                    m_DateControl.m_DayNames.Deserialze(reader.Value);
                                                }
                                                bDayNames = false;
                                            }

                                            // This if is not chained to the header checks above.
                                            // Any Text node inside the page section is also
                                            // offered to the active layer, under the last
                                            // strNodeName. Several layer flags can be on at once
                                            // when their start tags nest, and then each active
                                            // layer receives the value.
                                            if (bSectionPage)
                                            {
                                                if (bLayerImages)
                                                {
                                                    // nElement follows the image index so that a failing
                                                    // image value is reported with its slot number.
                                                    nElement = nIndexImages;
                                                    // The index can still be -1 if a value appears in
                                                    // the images layer before any <image> tag.
                                                    // GetValue(-1) then throws, and the outer catch ends
                                                    // reading for the rest of the file.
                                                    MyImageControl img = (MyImageControl)ArrayImages.GetValue(nIndexImages);

                                                    // Each case applies one saved property. Values
                                                    // arrive in file order, so a setter that depends on
                                                    // another property sees whatever that property held
                                                    // when this value was read.
                                                    switch (strNodeName)
                                                    {
                                                        case "Visibility":

                                                            // Only "true" shows the image. Any other text,
                                                            // including "True", hides it.
                                                            img.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                            // The canvas width has to be set before any shadow
                                                            // is drawn on a freshly opened project.
                                                            img.m_dCanvasPageWidth = CanvasPage.Width; //wichtig für Shadow bei neu geöffnetem Projekt
                                                            break;

                                                        case "CenterX":
                                                            // Stored only. Unlike text fields, the
                                                            // post-processing here does not recenter images from
                                                            // this flag.
                                                            img.m_bCenterX = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "CenterY":
                                                            img.m_bCenterY = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "Width":
                                                            // Commas become dots before parsing under the
                                                            // invariant culture. Example: "12,5" parses as 12.5,
                                                            // while "1,234.5" turns into "1.234.5" and throws.
                                                            img.m_WidthRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // The relative width goes to both the field and
                                                            // SetWidth. Height, further down, has no field of
                                                            // its own here.
                                                            img.SetWidth(img.m_WidthRel);
                                                            break;
                                                        case "PosX":
                                                            // The percent is kept in m_PosXRel so the position
                                                            // can be recomputed for another canvas size.
                                                            img.m_PosXRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // Positions are stored as percent of the page.
                                                            // Example: PosX 25 on a page 2165 wide puts Left at
                                                            // 541.25. Pages of different sizes therefore keep
                                                            // the same layout.
                                                            img.m_PosX = CanvasPage.Width * img.m_PosXRel / 100;
                                                            Canvas.SetLeft(img, img.m_PosX);
                                                            break;
                                                        case "PosY":
                                                            img.m_PosYRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // Same percent rule for the height. Example: PosY 50
                                                            // on a page 1361 high puts Top at 680.5.
                                                            img.m_PosY = CanvasPage.Height * img.m_PosYRel / 100;
                                                            Canvas.SetTop(img, img.m_PosY);
                                                            break;
                                                        case "RotationZ":
                                                            // The rotation goes through SetProjectionZ with
                                                            // false as second argument, the same flag that the
                                                            // other image setters here receive.
                                                            double dTemp = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            img.SetProjectionZ(dTemp, false);
                                                            break;

                                                        case "KeepImageRatio":
                                                            // Convert.ToBoolean accepts only "true" or "false",
                                                            // in any letter case, and throws on any other text.
                                                            // Absent keys keep the default of true that was set
                                                            // in the reset.
                                                            img.m_bKeepImageRatio = Convert.ToBoolean(reader.Value); // true nur wenn vorhanden
                                                            break;
                                                        case "ImageOtherRatioMoveH":
                                                            // Convert.ToInt32 on a string accepts only whole
                                                            // numbers. "2.5" throws and ends the read, so these
                                                            // movement and zoom values must be integers in the
                                                            // file.
                                                            img.m_nImageOtherRatioMoveH = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "ImageOtherRatioMoveV":
                                                            img.m_nImageOtherRatioMoveV = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "ImageZoom":
                                                            img.m_nImageZoom = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "ImageZoomMoveH":
                                                            img.m_nImageZoomMoveH = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "ImageZoomMoveV":
                                                            img.m_nImageZoomMoveV = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "Height":
                                                            // Height is applied directly through SetHeight.
                                                            // Unlike Width, no relative value is stored first.
                                                            img.SetHeight(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;

                                                        case "ZIndex":
                                                            // Values of 0 or less keep the image's previous
                                                            // z-index. The value is checked without Replace, so
                                                            // a comma in it throws here.
                                                            if (Convert.ToInt32(reader.Value) <= 0)
                                                                break;

                                                            img.m_nZIndex = Convert.ToInt32(reader.Value.Replace(",", "."));
                                                            break;

                                                        case "Skew":
                                                            // Skew on or off uses the case-insensitive
                                                            // Convert.ToBoolean. SkewX and SkewY supply the
                                                            // angles in their own cases.
                                                            img.ShowSkew(Convert.ToBoolean(reader.Value), false);
                                                            break;
                                                        case "SkewX":
                                                            img.SetSkewX(Convert.ToDouble(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                        case "SkewY":
                                                            img.SetSkewY(Convert.ToDouble(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                        case "ShowStroke":
                                                            // The Replace has no effect on a boolean text, and
                                                            // Convert.ToBoolean still needs "true" or "false".
                                                            img.ShowStroke(Convert.ToBoolean(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                        case "StrokeThickness":
                                                            // Stroke values are applied with false as second
                                                            // argument, like the other stroke calls. The stroke
                                                            // color uses a one-argument setter.
                                                            img.SetStrokeThickness(Convert.ToDouble(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                        case "StrokeDistance":
                                                            img.SetStrokeDistance(Convert.ToDouble(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                        case "RoundedCorners":
                                                            img.ShowRoundedCorners(Convert.ToBoolean(reader.Value), false);
                                                            break;
                                                        case "StrokeRadius":
                                                            img.SetRoundedCorners(Convert.ToDouble(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                        case "StrokeColor":
                                                            // Gray only seeds the struct. All four channels are
                                                            // overwritten, so the seed never shows.
                                                            Color strokeColor = Colors.Gray;
                                                            // Colors are stored as "#AARRGGBB". Two hex digits
                                                            // each are read at offsets 1, 3, 5 and 7. Example:
                                                            // "#FF808080" gives A=255, R=G=B=128. A shorter
                                                            // string throws an out-of-range error.
                                                            strokeColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            strokeColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            strokeColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            strokeColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            img.SetStrokeColor(strokeColor);
                                                            break;
                                                        case "ShowFrame":
                                                            // These three frame keys only set fields. This
                                                            // method does not call ShowFrame with them after the
                                                            // read.
                                                            img.m_bShowFrame = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "FrameDistance":
                                                            img.m_dFrameDistance = Convert.ToDouble(reader.Value);
                                                            break;
                                                        case "FrameImage":
                                                            img.m_strFrameImage = reader.Value;
                                                            break;
                                                        case "ShowShadow":
                                                            // Shadow on or off, then depth, blur, direction and
                                                            // color each go through their own setter as they
                                                            // arrive.
                                                            img.ShowShadow(Convert.ToBoolean(reader.Value), false);
                                                            break;
                                                        case "ShadowDepth":
                                                            img.SetShadowDepth(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShadowBlurRadius":
                                                            img.SetShadowBlurRadius(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShadowDirection":
                                                            img.SetShadowDirection(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShadowColor":
                                                            Color shadowColor = Colors.Gray;
                                                            shadowColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            shadowColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            shadowColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            shadowColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            img.SetShadowColor(shadowColor);
                                                            break;

                                                        case "ShowMirror":
                                                            // Only the flag is stored here. The mirror is shown
                                                            // in post-processing, for visible images, after
                                                            // SetInitialValues has the final canvas size.
                                                            img.m_bShowMirror = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "MirrorAngle":
                                                            // Mirror geometry is applied at once through
                                                            // setters. Only the on/off flag waits for
                                                            // post-processing.
                                                            img.SetMirrorAngle(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorHeight":
                                                            img.SetMirrorHeight(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorDistance":
                                                            img.SetMirrorDistance(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorStrength":
                                                            // A saved strength above 100 is capped to 100.
                                                            if (Convert.ToDouble(reader.Value.Replace(",", ".")) > 100)
                                                                img.m_dMirrorStrength = 100;
                                                            else img.m_dMirrorStrength = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // The setter receives the capped field value.
                                                            // Example: 150 becomes 100 and 80 stays 80; a
                                                            // negative value passes unchanged.
                                                            img.SetMirrorStrength(img.m_dMirrorStrength);
                                                            break;

                                                        case "MirrorGradientStop01":
                                                            img.SetMirrorGradientStop01(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorGradientStop02":
                                                            img.SetMirrorGradientStop02(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;

                                                        case "ShowOpacity":
                                                            // ShowOpacity and OpacityValue each reuse the other
                                                            // half already held on the image. The result does
                                                            // not depend on which of the two comes first.
                                                            img.SetOpacity(Convert.ToBoolean(reader.Value), img.m_nOpacity);
                                                            break;

                                                        case "OpacityValue":
                                                            // OpacityValue must be a whole number, because
                                                            // Convert.ToInt32 rejects decimals.
                                                            img.SetOpacity(img.m_bOpacity, Convert.ToInt32(reader.Value));
                                                            break;

                                                        case "ShowOpacityMask":
                                                            // The mask is switched on or off here. Its gradient
                                                            // stops, radii and origin follow as separate keys.
                                                            img.ShowOpacityMask(Convert.ToBoolean(reader.Value));
                                                            break;

                                                        case "OpacityMaskGradientStop01":
                                                            img.SetOpacityMaskGradientStop01(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "OpacityMaskGradientStop02":
                                                            img.SetOpacityMaskGradientStop02(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "OpacityMaskRadiusX":
                                                            img.SetOpacityMaskRadiusX(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "OpacityMaskRadiusY":
                                                            img.SetOpacityMaskRadiusY(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "dOpacityGradientOriginX":
                                                            img.SetOpacityGradientOriginX(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "dOpacityGradientOriginY":
                                                            img.SetOpacityGradientOriginY(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShowOpacityBrushImage":
                                                            // Same pairing as ShowOpacity: each of these two
                                                            // keys passes the other half from the image's
                                                            // current fields.
                                                            img.ShowOpacityBrushFromImage(Convert.ToBoolean(reader.Value), img.m_strOpacityBrushImage);
                                                            break;
                                                        case "OpacityBrushImage":
                                                            // The brush image name is passed with the flag the
                                                            // image currently holds, so a file listing this key
                                                            // first uses the flag left from the reset.
                                                            img.ShowOpacityBrushFromImage(img.m_bShowOpacityBrushImage, reader.Value);
                                                            break;

                                                        case "OpacityBrushImageOwn":
                                                            string strFilepath = reader.Value;
                                                            // This is an absolute path on disk, outside isolated
                                                            // storage. It is applied only when the brush image
                                                            // is already switched on and the file exists.
                                                            if (strFilepath.Length > 1 && img.m_bShowOpacityBrushImage && System.IO.File.Exists(strFilepath))
                                                            {
                                                                // Applied only when the path is longer than one
                                                                // character, the brush image is already on, and the
                                                                // file exists on disk. Otherwise the key is ignored
                                                                // without an error.
                                                                img.ShowOpacityBrushFromImageOwn(strFilepath);
                                                            }
                                                            break;

                                                        case "ShowTransparentBorder":
                                                            // Here the second argument is true, whereas the
                                                            // reset above passed false.
                                                            img.ShowTransparentBorder(Convert.ToBoolean(reader.Value), true);
                                                            break;
                                                        case "TransparentBorder_Deepth":
                                                            double dTemp1 = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // A depth above the spinner's maximum falls back to
                                                            // 20, not to the maximum.
                                                            if (dTemp1 > UpDownImageTransparentBorder_Deepth.Maximum)
                                                            {
                                                                dTemp1 = 20;
                                                            }
                                                            // Example: if the spinner's maximum were 50, a depth
                                                            // of 60 would become 20 while 45 would be kept.
                                                            img.SetTransparentBorder_Deepth(dTemp1, false);
                                                            break;
                                                        case "TransparentBorder_Abstufung":
                                                            img.SetTransparentBorder_Abstufung(Convert.ToDouble(reader.Value.Replace(",", ".")), false);
                                                            break;
                                                        case "TransparentBorder_Rundung":
                                                            img.SetTransparentBorder_Rundung(Convert.ToDouble(reader.Value.Replace(",", ".")), false);
                                                            break;

                                                        // Unknown keys are skipped without a message, so
                                                        // extra elements in an image do no harm.
                                                        default:
                                                            break;
                                                    }
                                                }

                                                // A separate if rather than else-if. While images
                                                // and rectangles are both open, a shared key such as
                                                // Visibility is applied to both.
                                                if (bLayerRectangles)
                                                {
                                                    // Rectangles store both canvas width and height on
                                                    // Visibility, because their size is tied to both.
                                                    MyRectangleControl rec = (MyRectangleControl)ArrayRectangles.GetValue(nIndexRectangles);

                                                    switch (strNodeName)
                                                    {
                                                        case "Visibility":
                                                            // Only "true" shows the rectangle, the same rule as
                                                            // for images.
                                                            rec.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                            // Both canvas sizes are stored on Visibility. A file
                                                            // in which Visibility follows other rectangle keys
                                                            // applies those keys before the sizes are stored.
                                                            rec.m_dCanvasPageWidth = CanvasPage.Width;
                                                            rec.m_dCanvasPageHeight = CanvasPage.Height;
                                                            break;

                                                        case "CenterX":
                                                            rec.m_bCenterX = reader.Value == "true" ? true : false;
                                                            break;

                                                        case "Width":
                                                            // Width and height are parsed without Replace and
                                                            // depend on the invariant culture set at the top.
                                                            rec.SetWidth(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "Height":
                                                            rec.SetHeight(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "PosX":
                                                            // PosX takes no Replace here, so a comma in it
                                                            // throws. PosY below accepts commas.
                                                            rec.m_PosXRel = Convert.ToDouble(reader.Value);
                                                            rec.m_PosX = CanvasPage.Width * rec.m_PosXRel / 100;
                                                            Canvas.SetLeft(rec, rec.m_PosX);
                                                            break;
                                                        case "PosY":
                                                            // Example: PosY 25 on a page 1361 high puts the
                                                            // rectangle's Top at 340.25.
                                                            rec.m_PosYRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            rec.m_PosY = CanvasPage.Height * rec.m_PosYRel / 100;
                                                            Canvas.SetTop(rec, rec.m_PosY);
                                                            break;
                                                        case "RotationZ":
                                                            rec.SetProjectionZ(Convert.ToDouble(reader.Value));
                                                            break;

                                                        case "ZIndex":
                                                            // Unlike images, rectangles take any ZIndex,
                                                            // including 0 and negative values.
                                                            rec.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "BGColor":
                                                            Color bgColor = Colors.Gray;
                                                            bgColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            bgColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            bgColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            bgColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            // The background color is applied at once. The
                                                            // stroke color below has its own setter.
                                                            rec.SetBGColor(bgColor);
                                                            break;
                                                        case "ShowStroke":
                                                            // Convert.ToBoolean here needs "true" or "false" in
                                                            // any letter case, unlike the exact-match rule for
                                                            // Visibility.
                                                            rec.ShowStroke(Convert.ToBoolean(reader.Value));
                                                            break;
                                                        case "StrokeThickness":
                                                            rec.SetStrokeThickness(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "StrokeRadius":
                                                            rec.SetStrokeRadius(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "StrokeColor":
                                                            Color rectangleBorderColor = Colors.Gray;
                                                            rectangleBorderColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            rectangleBorderColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            rectangleBorderColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            rectangleBorderColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            rec.SetStrokeColor(rectangleBorderColor);
                                                            break;

                                                        case "ShowOpacityBrushImage":
                                                            // The same two-key pairing as for images: each key
                                                            // reuses the other half from the rectangle's fields.
                                                            rec.ShowOpacityBrushFromImage(Convert.ToBoolean(reader.Value), rec.m_strOpacityBrushImage);
                                                            break;
                                                        case "OpacityBrushImage":
                                                            rec.ShowOpacityBrushFromImage(rec.m_bShowOpacityBrushImage, reader.Value);
                                                            break;

                                                        default:
                                                            break;
                                                    }
                                                }

                                                if (bLayerLines)
                                                {
                                                    // Lines have no Visibility field reset beyond
                                                    // hiding, so their color flags carry over from the
                                                    // last load unless the file sets them.
                                                    MyLineControl rec = (MyLineControl)ArrayLines.GetValue(nIndexLines);

                                                    switch (strNodeName)
                                                    {
                                                        case "Visibility":
                                                            // Lines store both canvas sizes on Visibility, like
                                                            // rectangles.
                                                            rec.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                            rec.m_dCanvasPageWidth = CanvasPage.Width;
                                                            rec.m_dCanvasPageHeight = CanvasPage.Height;
                                                            break;

                                                        case "Length":
                                                            // Length and thickness are applied through setters
                                                            // as read, without Replace.
                                                            rec.SetLength(Convert.ToDouble(reader.Value));
                                                            break;

                                                        case "Thickness":
                                                            rec.SetThickness(Convert.ToDouble(reader.Value));
                                                            break;

                                                        case "PosX":
                                                            // Line positions use the same percent rule as
                                                            // images. Example: PosX 10 on a page 2165 wide gives
                                                            // Left 216.5.
                                                            rec.m_PosXRel = Convert.ToDouble(reader.Value);
                                                            rec.m_PosX = CanvasPage.Width * rec.m_PosXRel / 100;
                                                            Canvas.SetLeft(rec, rec.m_PosX);
                                                            break;
                                                        case "PosY":
                                                            rec.m_PosYRel = Convert.ToDouble(reader.Value);
                                                            rec.m_PosY = CanvasPage.Height * rec.m_PosYRel / 100;
                                                            Canvas.SetTop(rec, rec.m_PosY);
                                                            break;
                                                        case "RotationZ":
                                                            rec.SetProjectionZ(Convert.ToDouble(reader.Value));
                                                            break;

                                                        case "ZIndex":
                                                            // Any integer is taken as the z-index, with no guard
                                                            // for 0.
                                                            rec.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;

                                                        case "Color_Solid":
                                                            // The two color-mode flags and the two colors only
                                                            // set fields. Post-processing picks SetBGColor or
                                                            // SetBGColorLinearGradient from them.
                                                            rec.m_bColor_Solid = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "Color_Linear":
                                                            rec.m_bColor_Linear = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "BGColor01":
                                                            Color bgColor01 = Colors.Gray;
                                                            bgColor01.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            bgColor01.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            bgColor01.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            bgColor01.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            // Stored only. With the linear flag on, this color
                                                            // becomes the gradient's first color in
                                                            // post-processing.
                                                            rec.m_colorBackground1 = bgColor01;
                                                            break;

                                                        case "BGColor02":
                                                            Color bgColor02 = Colors.Gray;
                                                            bgColor02.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            bgColor02.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            bgColor02.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            bgColor02.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            rec.m_colorBackground2 = bgColor02;
                                                            break;

                                                        default:
                                                            break;
                                                    }
                                                }

                                                if (bLayerStamps)
                                                {
                                                    // Stamps come from their own array, but they use the
                                                    // image control type and many of the same setters.
                                                    MyImageControl img = (MyImageControl)ArrayStamps.GetValue(nIndexStamps);

                                                    switch (strNodeName)
                                                    {
                                                        case "Visibility":
                                                            // Only "true" shows the stamp, the same rule as for
                                                            // images.
                                                            img.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                            // Visibility also arms the stamp. The stamp is drawn
                                                            // when its font family arrives, so StampFontFamily
                                                            // must come after StampChar and Visibility in the
                                                            // file.
                                                            img.m_bShowStamp = reader.Value == "true" ? true : false;
                                                            img.m_dCanvasPageWidth = CanvasPage.Width; //wichtig für Shadow bei neu geöffnetem Projekt
                                                            break;

                                                        case "Width":
                                                            // Stamp width is applied without Replace, as are its
                                                            // positions.
                                                            img.SetWidth(Convert.ToDouble(reader.Value));
                                                            break;

                                                        case "PosX":
                                                            img.m_PosXRel = Convert.ToDouble(reader.Value);
                                                            img.m_PosX = CanvasPage.Width * img.m_PosXRel / 100;
                                                            Canvas.SetLeft(img, img.m_PosX);
                                                            break;
                                                        case "PosY":
                                                            img.m_PosYRel = Convert.ToDouble(reader.Value);
                                                            img.m_PosY = CanvasPage.Height * img.m_PosYRel / 100;
                                                            Canvas.SetTop(img, img.m_PosY);
                                                            break;
                                                        case "RotationZ":
                                                            // Stamps pass true as the second argument of
                                                            // SetProjectionZ, whereas images pass false.
                                                            img.SetProjectionZ(Convert.ToDouble(reader.Value), true);
                                                            break;
                                                        case "ZIndex":
                                                            img.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "colorStamp":
                                                            // The four channels are written straight into the
                                                            // stamp's color field. The color takes effect when
                                                            // StampFontFamily triggers ShowStamp.
                                                            img.m_colorStamp.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            img.m_colorStamp.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            img.m_colorStamp.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            img.m_colorStamp.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "StampChar":
                                                            // Stored only; the character is drawn when
                                                            // StampFontFamily arrives.
                                                            img.m_strStampChar = reader.Value;
                                                            break;
                                                        case "StampFontFamily":
                                                            img.m_strStampFontFamily = reader.Value;
                                                            img.ShowStamp(img.m_bShowStamp);
                                                            break;

                                                        default:
                                                            break;
                                                    }
                                                }

                                                if (bLayerClipArts)
                                                {
                                                    // Clip arts have their own array, capped at 20
                                                    // during the read.
                                                    MyClipArtControl clipArt = (MyClipArtControl)ArrayClipArts.GetValue(nIndexClipArts);

                                                    switch (strNodeName)
                                                    {
                                                        case "Visibility":
                                                            // Only the width of the canvas is stored on clip
                                                            // arts, not the height.
                                                            clipArt.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                            clipArt.m_dCanvasPageWidth = CanvasPage.Width;
                                                            break;

                                                        case "Width":
                                                            // As with stamps, width and positions are parsed
                                                            // without Replace.
                                                            clipArt.SetWidth(Convert.ToDouble(reader.Value));
                                                            break;

                                                        case "PosX":
                                                            clipArt.m_PosXRel = Convert.ToDouble(reader.Value);
                                                            clipArt.m_PosX = CanvasPage.Width * clipArt.m_PosXRel / 100;
                                                            Canvas.SetLeft(clipArt, clipArt.m_PosX);
                                                            break;
                                                        case "PosY":
                                                            clipArt.m_PosYRel = Convert.ToDouble(reader.Value);
                                                            clipArt.m_PosY = CanvasPage.Height * clipArt.m_PosYRel / 100;
                                                            Canvas.SetTop(clipArt, clipArt.m_PosY);
                                                            break;
                                                        case "RotationZ":
                                                            clipArt.SetProjectionZ(Convert.ToDouble(reader.Value));
                                                            break;

                                                        case "ZIndex":
                                                            clipArt.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "Content":
                                                            // The clip-art content is handed over as the raw
                                                            // text of the element.
                                                            clipArt.SetContent(reader.Value);
                                                            break;

                                                        default:
                                                            break;
                                                    }
                                                }

                                                if (bLayerTexts)
                                                {
                                                    nElement = nIndexTexts;
                                                    // The field is fetched before the key is checked, so
                                                    // an index of -1 throws here just as it does for
                                                    // images.
                                                    MyTextControl txtFeld = (MyTextControl)ArrayTexts.GetValue(nIndexTexts);
                                                    // One Color value is reused for every color key.
                                                    // Each case overwrites all four channels, so no
                                                    // value carries over from one key to the next.
                                                    Color textColor = Colors.Transparent;
                                                    switch (strNodeName)
                                                    {
                                                        case "Visibility":
                                                            // Only "true" shows the field. Fields shown here are
                                                            // the ones that post-processing colors, mirrors,
                                                            // centers and fills with holidays.
                                                            txtFeld.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                            txtFeld.m_dCanvasPageWidth = CanvasPage.Width; //wichtig für Shadow bei neu geöffnetem Projekt
                                                            break;

                                                        case "PosX":
                                                            txtFeld.m_PosXRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // Text fields receive their position in pixels
                                                            // through SetPosX, rather than through
                                                            // Canvas.SetLeft as images do. Example: PosX 20 on a
                                                            // page 2165 wide gives 433.
                                                            txtFeld.SetPosX(CanvasPage.Width * txtFeld.m_PosXRel / 100);
                                                            break;

                                                        case "PosY":
                                                            txtFeld.m_PosYRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // Example: PosY 50 on a page 1361 high gives 680.5.
                                                            txtFeld.m_PosY = CanvasPage.Height * txtFeld.m_PosYRel / 100;
                                                            // At a canvas height of 440 (the Viewbox at 75%)
                                                            // PosY is not placed correctly. The thumb size is
                                                            // reset to 0 before Top is set.
                                                            if (CanvasPage.Height.Equals(440)) //Problem bei Viewbox 75% skaliert - PosY wird nicht richtig gesetzt
                                                            {
                                                                txtFeld.SetThumbSize(0);
                                                            }
                                                            // Top is set after the optional thumb reset, so the
                                                            // reset cannot move the field afterwards.
                                                            Canvas.SetTop(txtFeld, txtFeld.m_PosY);
                                                            break;

                                                        case "CenterX":
                                                            // Centering is applied in post-processing from this
                                                            // flag, once each field's own width is known.
                                                            txtFeld.m_bCenterX = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "IsFreeDaysTextField":
                                                            // Stored only; this method makes no further use of
                                                            // it.
                                                            txtFeld.m_bIsFreeDaysTextField = reader.Value == "true" ? true : false;
                                                            break;

                                                        case "RotationZ":
                                                            txtFeld.SetProjectionZ(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ZIndex":
                                                            txtFeld.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "FixedWidth":
                                                            // Stored only; the Width key below applies its own
                                                            // value through SetWidth.
                                                            txtFeld.m_bFixedWidth = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "Width":
                                                            // Width is parsed without Replace and depends on the
                                                            // invariant culture.
                                                            txtFeld.SetWidth(Convert.ToDouble(reader.Value));
                                                            break;
                                                        case "ShowBG":
                                                            // Only the flag; BGColor applies the actual color
                                                            // through SetBGColor.
                                                            txtFeld.m_bcolorBackground = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "BGColor":
                                                            textColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            // The shared textColor is fully overwritten before
                                                            // each use, so the background color does not leak
                                                            // into the border or shadow colors.
                                                            txtFeld.SetBGColor(textColor);
                                                            break;
                                                        case "ShowBorder":
                                                            // Border flag and thickness, color and radius arrive
                                                            // as separate keys, each applied on its own.
                                                            txtFeld.m_bcolorBorder = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "BorderThickness":
                                                            txtFeld.SetBorderThickness(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "BorderColor":
                                                            textColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            txtFeld.SetBorderColor(textColor);
                                                            break;
                                                        case "BorderRadius":
                                                            txtFeld.SetBorderStrokeRadius(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShowShadow":
                                                            // Text shadows use one-argument setters, unlike
                                                            // images, which pass an extra false.
                                                            txtFeld.ShowShadow(Convert.ToBoolean(reader.Value));
                                                            break;
                                                        case "ShadowDepth":
                                                            txtFeld.SetShadowDepth(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShadowBlurRadius":
                                                            txtFeld.SetShadowBlurRadius(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShadowDirection":
                                                            txtFeld.SetShadowDirection(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "ShadowColor":
                                                            textColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            txtFeld.SetShadowColor(textColor);
                                                            break;

                                                        case "ShowMirror":
                                                            // Only the flag is stored. Post-processing shows the
                                                            // mirror on visible fields with this value.
                                                            txtFeld.m_bShowMirror = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "MirrorAngle":
                                                            txtFeld.SetMirrorAngle(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorHeight":
                                                            txtFeld.SetMirrorHeight(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorDistance":
                                                            txtFeld.SetMirrorDistance(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;

                                                        case "MirrorPosX":
                                                            // Text mirrors have a horizontal position key,
                                                            // MirrorPosX, that images do not have.
                                                            txtFeld.SetMirrorPosX(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;

                                                        case "MirrorStrength":
                                                            // The same cap as for images. Example: 120 becomes
                                                            // 100.
                                                            if (Convert.ToDouble(reader.Value.Replace(",", ".")) > 100)
                                                                txtFeld.m_dMirrorStrength = 100;
                                                            else txtFeld.m_dMirrorStrength = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            txtFeld.SetMirrorStrength(txtFeld.m_dMirrorStrength);
                                                            break;

                                                        case "MirrorGradientStop01":
                                                            txtFeld.SetMirrorGradientStop01(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;
                                                        case "MirrorGradientStop02":
                                                            txtFeld.SetMirrorGradientStop02(Convert.ToDouble(reader.Value.Replace(",", ".")));
                                                            break;

                                                        case "Text":
                                                            // The text is set as it is read. When the saved text
                                                            // is "Add Holidays", it is replaced after loading
                                                            // with the holiday list.
                                                            txtFeld.SetText(reader.Value, 0);
                                                            break;
                                                        case "FontSize":
                                                            // The saved size is the page-independent value.
                                                            // SetSize receives both the scaled size and this
                                                            // value.
                                                            double txtLastFontSize = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // Font sizes are stored relative to a page height of
                                                            // 2000. Example: size 40 on a page 1361 high is
                                                            // drawn at 27.22. The saved value is passed too, so
                                                            // it can be kept.
                                                            txtFeld.SetSize(CanvasPage.Height / 2000 * txtLastFontSize, txtLastFontSize, false);
                                                            break;
                                                        case "Font_Bold":
                                                            // Bold, italic and underline each pass false as the
                                                            // second argument, like the other font setters here.
                                                            txtFeld.SetBold(Convert.ToBoolean(reader.Value), false);
                                                            break;
                                                        case "Font_Italic":
                                                            txtFeld.SetItalic(Convert.ToBoolean(reader.Value), false);
                                                            break;
                                                        case "Font_Underline":
                                                            txtFeld.SetUnderline(Convert.ToBoolean(reader.Value), false);
                                                            break;
                                                        case "Font_TextAlignment":
                                                            // Enum.Parse throws on a name that TextAlignment
                                                            // does not know, and that ends the whole read
                                                            // through the outer catch.
                                                            txtFeld.SetTextAlignment((TextAlignment)Enum.Parse(typeof(TextAlignment), reader.Value), false);
                                                            break;
                                                        case "Font_Family":
                                                            // The family name is passed as text; the field
                                                            // decides how to resolve it.
                                                            txtFeld.SetFont(reader.Value, false);
                                                            break;
                                                        case "Font_Color":
                                                            textColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            // Stored only. Post-processing applies it with
                                                            // SetColor, or as the first gradient color when the
                                                            // linear flag is on.
                                                            txtFeld.m_Font_Color = textColor;
                                                            break;
                                                        case "Font_Color2":
                                                            textColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            txtFeld.m_Font_Color2 = textColor;
                                                            break;
                                                        case "Font_Color_Solid":
                                                            // These two flags are exclusive only by convention.
                                                            // When both are true, post-processing uses solid,
                                                            // because it checks that flag first.
                                                            txtFeld.m_bFont_Color_Solid = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "Font_Color_Linear":
                                                            txtFeld.m_bFont_Color_Linear = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "FontLinearGradientStartX":
                                                            // The four gradient coordinates are stored and later
                                                            // passed, with both colors, to
                                                            // SetColorLinearGradient.
                                                            txtFeld.m_FontLinearGradientStartX = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "FontLinearGradientStartY":
                                                            txtFeld.m_FontLinearGradientStartY = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "FontLinearGradientEndX":
                                                            txtFeld.m_FontLinearGradientEndX = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "FontLinearGradientEndY":
                                                            txtFeld.m_FontLinearGradientEndY = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;

                                                        default:
                                                            break;
                                                    }
                                                }

                                                if (bLayerMonthThumbs)
                                                {
                                                    // The thumb array holds at most 12 used slots during
                                                    // the read, matching the MonthThumb cap.
                                                    MyMonthThumbControl thumb = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(nIndexMonthThumbs);
                                                    // Gray only seeds the color. Every color case below
                                                    // overwrites all four channels.
                                                    Color textColor = Colors.Gray;
                                                    switch (strNodeName)
                                                    {
                                                        case "Visibility":
                                                            // Thumbs store both canvas sizes. Post-processing
                                                            // copies the first thumb's stored height to the
                                                            // others.
                                                            thumb.Visibility = reader.Value == "true" ? Visibility.Visible : Visibility.Collapsed;
                                                            thumb.m_dCanvasPageWidth = CanvasPage.Width; //wichtig für Shadow bei neu geöffnetem Projekt
                                                            thumb.m_dCanvasPageHeight = CanvasPage.Height;
                                                            break;
                                                        case "PosX":
                                                            thumb.m_PosXRel = Convert.ToDouble(reader.Value);
                                                            // The thumb's SetPosX takes the percent value
                                                            // itself, whereas the text field's SetPosX takes
                                                            // pixels.
                                                            thumb.SetPosX(thumb.m_PosXRel);
                                                            break;
                                                        case "ZIndex":
                                                            thumb.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "PosY":
                                                            thumb.m_PosYRel = Convert.ToDouble(reader.Value);
                                                            thumb.SetPosY(thumb.m_PosYRel);
                                                            break;
                                                        case "Month":
                                                            // Month and year feed SetDates in post-processing,
                                                            // after layout and holidays have been settled.
                                                            thumb.m_nMonth = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "Year":
                                                            // A template's thumbs take the default year instead
                                                            // of the saved one.
                                                            if (bIsTemplate)
                                                            {
                                                                // The file's year text is still read but not parsed
                                                                // for templates, so a bad year value cannot fail a
                                                                // template load.
                                                                thumb.m_nYear = m_nYearDefault;
                                                            }
                                                            else
                                                            {
                                                                thumb.m_nYear = Convert.ToInt32(reader.Value);
                                                            }
                                                            break;
                                                        case "Layout":
                                                            // The layout number is stored here. For thumbs other
                                                            // than the first it is later replaced by the first
                                                            // thumb's layout.
                                                            thumb.m_nLayout = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "ColumnWidth":
                                                            // The relative width is stored in the field and also
                                                            // applied through SetColumnWidth, which uses the
                                                            // current canvas.
                                                            thumb.m_dColumnWidthRel = Convert.ToDouble(reader.Value);
                                                            // Column widths are relative. Whenever the canvas is
                                                            // resized they are computed again by the same
                                                            // setter.
                                                            thumb.SetColumnWidth(Convert.ToDouble(reader.Value));//bei Canvas Resize neue Berechnung nötig!
                                                            break;
                                                        case "RowHeight":
                                                            thumb.m_dRowHeightRel = Convert.ToDouble(reader.Value);
                                                            thumb.SetRowHeight(Convert.ToDouble(reader.Value));//bei Canvas Resize neue Berechnung nötig!
                                                            break;
                                                        case "ShowYear":
                                                            // Display flags such as ShowYear are copied as read.
                                                            // Only the thumb-level holiday flags are filtered
                                                            // for templates.
                                                            thumb.m_bShowYear = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "TitelAlignment":
                                                            // Enum.Parse throws on an unknown alignment name,
                                                            // which ends the read through the outer catch.
                                                            thumb.m_TitelAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), reader.Value);
                                                            break;
                                                        case "FontFamilyTitel":
                                                            thumb.m_strFontFamilyTitel = reader.Value;
                                                            break;
                                                        case "BoldTitel":
                                                            thumb.m_bBoldTitel = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "colorTitel":
                                                            textColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            thumb.m_colorTitel = textColor;
                                                            break;
                                                        case "FontSizeTitel":
                                                            thumb.m_dFontSizeTitelRel = Convert.ToDouble(reader.Value);
                                                            // Example: FontSizeTitel 60 on a page 1361 high
                                                            // gives 40.83.
                                                            thumb.m_dFontSizeTitel = CanvasPage.Height / 2000 * thumb.m_dFontSizeTitelRel;
                                                            break;
                                                        case "ShowDayNames":
                                                            thumb.m_bShowDayNames = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "FontFamilyDayNames":
                                                            thumb.m_strFontFamilyDayNames = reader.Value;
                                                            break;
                                                        case "BoldDayNames":
                                                            thumb.m_bBoldDayNames = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "colorDayNames":
                                                            textColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            thumb.m_colorDayNames = textColor;
                                                            break;
                                                        case "FontSizeDayNames":
                                                            thumb.m_dFontSizeDayNamesRel = Convert.ToDouble(reader.Value);
                                                            thumb.m_dFontSizeDayNames = CanvasPage.Height / 2000 * thumb.m_dFontSizeDayNamesRel;
                                                            break;
                                                        case "FontFamilyWorkingDays":
                                                            thumb.m_strFontFamilyWorkingDays = reader.Value;
                                                            break;
                                                        case "BoldWorkingDays":
                                                            thumb.m_bBoldWorkingDays = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "colorWorkingDays":
                                                            textColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            thumb.m_colorWorkingDays = textColor;
                                                            break;
                                                        case "FontSizeWorkingDays":
                                                            thumb.m_dFontSizeWorkingDaysRel = Convert.ToDouble(reader.Value);
                                                            thumb.m_dFontSizeWorkingDays = CanvasPage.Height / 2000 * thumb.m_dFontSizeWorkingDaysRel;
                                                            break;
                                                        case "FontFamilyWeekNumbers":
                                                            thumb.m_strFontFamilyWeekNumbers = reader.Value;
                                                            break;
                                                        case "ShowWeekNumbers":
                                                            thumb.m_bShowWeekNumbers = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "BoldWeekNumbers":
                                                            thumb.m_bBoldWeekNumbers = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "colorWeekNumbers":
                                                            textColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            thumb.m_colorWeekNumbers = textColor;
                                                            break;
                                                        case "FontSizeWeekNumbers":
                                                            thumb.m_dFontSizeWeekNumbersRel = Convert.ToDouble(reader.Value);
                                                            thumb.m_dFontSizeWeekNumbers = CanvasPage.Height / 2000 * thumb.m_dFontSizeWeekNumbersRel;
                                                            break;

                                                        case "colorFreeDays":
                                                            textColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            thumb.m_colorFreeDays = textColor;
                                                            break;
                                                        case "SaturdaysAsFreedays":
                                                            // Free-day flags and colors from the first thumb are
                                                            // later copied to the other thumbs.
                                                            thumb.m_bSaturdaysAsFreedays = Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "SundaysAsFreedays":
                                                            thumb.m_bSundaysAsFreedays = Convert.ToBoolean(reader.Value);
                                                            break;

                                                        case "PublicHolidays":
                                                            // Holiday flags on thumbs are never taken from a
                                                            // template.
                                                            thumb.m_bPublicHolidays = !bIsTemplate && Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "PublicHolidaysStaat":
                                                            // The state and country strings are taken even for
                                                            // templates. Only the on/off flag is forced false
                                                            // there.
                                                            thumb.m_strPublicHolidaysStaat = reader.Value;
                                                            break;
                                                        case "PublicHolidaysCountry":
                                                            thumb.m_strPublicHolidaysCountry = reader.Value;
                                                            break;

                                                        case "colorBackgroundPublicHolidays":
                                                            textColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            thumb.m_colorBackgroundPublicHolidays = textColor;
                                                            break;

                                                        case "BackgroundPublicHolidays":
                                                            thumb.m_bcolorBackgroundPublicHolidays = Convert.ToBoolean(reader.Value);
                                                            break;

                                                        case "SchoolHolidays":
                                                            // The same template rule as public holidays applies.
                                                            // The country and code strings are still read.
                                                            thumb.m_bSchoolHolidays = !bIsTemplate && Convert.ToBoolean(reader.Value);
                                                            break;
                                                        case "SchoolHolidaysCountry":
                                                            // For most product types the first thumb's country
                                                            // is later replaced by the main date control's
                                                            // value.
                                                            thumb.m_strSchoolHolidaysCountry = reader.Value;
                                                            break;
                                                        case "SchoolHolidaysCountryCode":
                                                            thumb.m_strSchoolHolidaysCountryCode = reader.Value;
                                                            break;
                                                        case "colorSchoolHolidays":
                                                            textColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            thumb.m_colorSchoolHolidays = textColor;
                                                            break;
                                                        case "colorBackgroundSchoolHolidays":
                                                            textColor.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            thumb.m_colorBackgroundSchoolHolidays = textColor;
                                                            break;
                                                        case "BackgroundSchoolHolidays":
                                                            thumb.m_bcolorBackgroundSchoolHolidays = Convert.ToBoolean(reader.Value);
                                                            break;

                                                        default:
                                                            break;
                                                    }
                                                }

                                                else if (bBackground)
                                                {
                                                    // A bad background value shows its own message and
                                                    // does not stop the load. All other errors end the
                                                    // read.
                                                    try
                                                    {
                                                        // Reached only while the month-thumbs layer is
                                                        // closed, because this branch hangs off the thumbs
                                                        // if through else.
                                                        switch (strNodeName)
                                                        {
                                                            case "Color1":
                                                                // The hex layout is "#AARRGGBB". Example:
                                                                // "#FF000000" gives opaque black.
                                                                string strColor1 = reader.Value;
                                                                m_colorBG01.A = byte.Parse(strColor1.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                                m_colorBG01.R = byte.Parse(strColor1.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                                m_colorBG01.G = byte.Parse(strColor1.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                                m_colorBG01.B = byte.Parse(strColor1.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                                // The new background color is kept in step with the
                                                                // loaded color, so no change is shown as pending
                                                                // after the load.
                                                                m_colorBG01New = m_colorBG01;
                                                                ColorPickerBackground1.Background = new SolidColorBrush(m_colorBG01);
                                                                break;
                                                            // Color2 has no pending copy; only Color1 also
                                                            // updates m_colorBG01New.
                                                            case "Color2":
                                                                string strColor2 = reader.Value;
                                                                m_colorBG02.A = byte.Parse(strColor2.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                                m_colorBG02.R = byte.Parse(strColor2.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                                m_colorBG02.G = byte.Parse(strColor2.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                                m_colorBG02.B = byte.Parse(strColor2.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                                ColorPickerBackground2.Background = new SolidColorBrush(m_colorBG02);
                                                                break;

                                                            case "Solid":
                                                                // Each radio is set from its own key. "false" only
                                                                // unchecks that radio, so the background mode is
                                                                // decided by whichever key reads "true".
                                                                RadioBackgroundSolid.IsChecked = reader.Value == "true" ? true : false;
                                                                break;
                                                            case "LinearGradient":
                                                                RadioBackgroundLinearGradient.IsChecked = reader.Value == "true" ? true : false;
                                                                break;
                                                            case "RadialGradient":
                                                                RadioBackgroundRadialGradient.IsChecked = reader.Value == "true" ? true : false;
                                                                break;

                                                            case "LinearGradientStartX":
                                                                // Gradient spinners are set directly, without
                                                                // Replace, and rely on the invariant culture.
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

                                                            case "BackgroundImage":
                                                                // Image and pattern backgrounds are radios in the
                                                                // same way as solid and gradient.
                                                                RadioBackgroundImage.IsChecked = reader.Value == "true" ? true : false;
                                                                break;
                                                            case "BackgroundPattern":
                                                                RadioBackgroundPattern.IsChecked = reader.Value == "true" ? true : false;
                                                                break;
                                                            case "BackgroundPatternImage":
                                                                // The pattern name is passed as read, and the
                                                                // selection is handled by
                                                                // SelectImageBackgroundPattern.
                                                                SelectImageBackgroundPattern(reader.Value);
                                                                break;

                                                            case "BGImageTransparenz":
                                                                // The background image's transparency and its
                                                                // horizontal and vertical section come straight from
                                                                // the file into their sliders.
                                                                BGImageTransparenz.Value = Convert.ToDouble(reader.Value);
                                                                break;
                                                            case "BGImagePosX":
                                                                SliderBGImageSectionH.Value = Convert.ToDouble(reader.Value);
                                                                break;
                                                            case "BGImagePosY":
                                                                SliderBGImageSectionV.Value = Convert.ToDouble(reader.Value);
                                                                break;

                                                            case "BackgroundBorder":
                                                                // Field and checkbox are set together in one chained
                                                                // assignment, matching the reset above.
                                                                CheckBackgroundBorder.IsChecked = m_bBG_Border = reader.Value == "true" ? true : false;
                                                                break;
                                                            case "BG_BorderWidth":
                                                                // The width may still be raised after the read if it
                                                                // lies below the computed minimum.
                                                                UpDownBG_BorderWidth.Value = m_dBG_BorderWidth = Convert.ToDouble(reader.Value);
                                                                break;
                                                            case "BG_BorderColor":
                                                                string strColor = reader.Value;
                                                                m_colorBG_Border.A = byte.Parse(strColor.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                                m_colorBG_Border.R = byte.Parse(strColor.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                                m_colorBG_Border.G = byte.Parse(strColor.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                                m_colorBG_Border.B = byte.Parse(strColor.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                                ColorPickerBG_Border.Background = new SolidColorBrush(m_colorBG_Border);
                                                                break;
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // After this message the loop moves on to the next
                                                        // node. A bad background value costs only that one
                                                        // value.
                                                        System.Windows.MessageBox.Show(ex.Message);
                                                    }
                                                }

                                                else if (bDays)
                                                {
                                                    // Text below a day is stored under keys "TBD" +
                                                    // 2-digit day + line digit. Example: day 5, line 3
                                                    // gives "TBD053". Every Text node in "days" is
                                                    // checked against all 310 keys.
                                                    string strDayNumber = "TBD";
                                                    // The candidate key is rebuilt for every day and
                                                    // line on each Text node in the days section, so a
                                                    // value's cost grows with the full 31 by 10 grid.
                                                    string strFullNumber = "";
                                                    // Day indexes run from 00 to 30, the same 0-based
                                                    // slots cleared at the top of the method.
                                                    for (int nDayNumber = 0; nDayNumber < 31; nDayNumber++)
                                                    {
                                                        for (int i = 0; i < 10; i++)
                                                        {
                                                            // The prefix is rebuilt from "TBD" on each pass,
                                                            // because the SeparateColor step below reuses this
                                                            // variable.
                                                            strDayNumber = "TBD";
                                                            if (nDayNumber < 10)
                                                            {
                                                                strDayNumber = strDayNumber + "0" + nDayNumber.ToString();
                                                            }
                                                            else
                                                            {
                                                                strDayNumber = strDayNumber + nDayNumber.ToString();
                                                            }
                                                            strFullNumber = strDayNumber + i.ToString();
                                                            if (strNodeName.Equals(strFullNumber))
                                                            {
                                                                string strValue = reader.Value;
                                                                // Spaces are written as "[space]" in the file and
                                                                // turned back into spaces here.
                                                                strValue = strValue.Replace("[space]", " ");
                                                                m_DateControl.SetTextBelowDay(nDayNumber, i, strValue);
                                                                // The second date control holds days 15 and up, with
                                                                // its index shifted by 15. Text is copied there only
                                                                // while it is shown; colors are copied there always.
                                                                if (m_DateControl02.m_bShow && nDayNumber >= 15)
                                                                {
                                                                    // Example: day index 20 also goes to slot 5 of
                                                                    // m_DateControl02. That happens only when the second
                                                                    // control is shown at that moment, through an
                                                                    // earlier Split key or a state left from before.
                                                                    m_DateControl02.SetTextBelowDay(nDayNumber - 15, i, strValue);
                                                                }
                                                            }
                                                        }

                                                        // Per-day colors are keyed "SeparateColor" + 2-digit
                                                        // day. Example: "SeparateColor07".
                                                        strDayNumber = "SeparateColor";
                                                        // Days below 10 get a leading zero, so keys always
                                                        // end in two digits.
                                                        if (nDayNumber < 10)
                                                        {
                                                            strDayNumber = strDayNumber + "0" + nDayNumber.ToString();
                                                        }
                                                        else
                                                        {
                                                            strDayNumber = strDayNumber + nDayNumber.ToString();
                                                        }
                                                        // A node name matches at most one SeparateColor key,
                                                        // but the loop still runs through all 31 days.
                                                        if (strNodeName.Equals(strDayNumber))
                                                        {
                                                            string strColor = reader.Value;
                                                            // Transparent only seeds the color; all four
                                                            // channels are overwritten before SetDayColor.
                                                            Color textColor = Colors.Transparent;
                                                            textColor.A = byte.Parse(strColor.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.R = byte.Parse(strColor.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.G = byte.Parse(strColor.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            textColor.B = byte.Parse(strColor.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.SetDayColor(nDayNumber, textColor);
                                                            if (nDayNumber >= 15)
                                                            {
                                                                // Example: SeparateColor15 sets slot 15 of
                                                                // m_DateControl and slot 0 of m_DateControl02.
                                                                m_DateControl02.SetDayColor(nDayNumber - 15, textColor);
                                                            }
                                                        }
                                                    }

                                                    // After the per-day keys, the same node is matched
                                                    // against the named options. TBD and SeparateColor
                                                    // names match none of these cases.
                                                    switch (strNodeName)
                                                    {
                                                        case "PosX":
                                                            // Example: "12,5" becomes 12.5 in the spinner before
                                                            // SetInitialValues runs.
                                                            UpDownDaysPosX.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // Setting PosX refreshes the date control's initial
                                                            // values from the current canvas and product type.
                                                            // For these to be right, the page size must already
                                                            // have been read.
                                                            m_DateControl.SetInitialValues(CanvasPage.Width, CanvasPage.Height, m_nProductType);
                                                            break;

                                                        case "PosY":
                                                            // PosY only sets the spinner. Initial values are
                                                            // refreshed only on PosX.
                                                            UpDownDaysPosY.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "ZIndex":
                                                            // The z-index goes to m_DateControl only; the second
                                                            // control has its own ZIndex02 key.
                                                            m_DateControl.m_nZIndex = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "RotationZ":
                                                            UpDownDaysRotationZ.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "SkewX":
                                                            UpDownDaysSkewX.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "SkewY":
                                                            UpDownDaysSkewY.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "ColumnsWidth":
                                                            UpDownDaysColumns.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "Column1Width":
                                                            UpDownDaysColumn1Width.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "AdditionalColumns":
                                                            // Only the spinner is set; the reset above had also
                                                            // written m_nNumberOfAdditionalColumns.
                                                            UpDownDays_NumberOfZusatzspalten.Value = Convert.ToInt32(reader.Value);
                                                            break;
                                                        case "RowsHeight":
                                                            UpDownDaysRows.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "CenterX":
                                                            m_DateControl.m_bCenterX = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "Visibility":
                                                            // Only the field is set; the CheckShowDays box keeps
                                                            // its reset value of true.
                                                            m_DateControl.m_bShow = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "ShowDayNames":
                                                            m_DateControl.m_bShowDayNames = reader.Value == "true" ? true : false;
                                                            // Product type 1 always shows the day names,
                                                            // whatever the file says.
                                                            if (m_nProductType.Equals(1))
                                                            {
                                                                m_DateControl.m_bShowDayNames = true;
                                                            }
                                                            break;
                                                        case "bDayNames_SeparateRowHeight":
                                                            m_DateControl.m_bDayNames_SeparateRowHeight = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "dDayNames_SeparateRowHeight":
                                                            // The spinner receives the separate row height; its
                                                            // on/off flag comes from
                                                            // bDayNames_SeparateRowHeight.
                                                            UpDownDayNamesRowHeight.Value = Convert.ToDouble(reader.Value);
                                                            break;
                                                        case "DayNamesFont":
                                                            m_DateControl.m_strFontFamilyDayNames = reader.Value;
                                                            break;
                                                        case "DayNamesColor":
                                                            m_DateControl.m_colorDayNames.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "DayNamesSize":
                                                            // Only the relative size is stored here. Unlike
                                                            // TextBelowDaysSize, no pixel size is computed in
                                                            // this method.
                                                            m_DateControl.m_dFontSizeDayNamesRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "DayNamesBold":
                                                            m_DateControl.m_bBoldDayNames = reader.Value == "true" ? true : false;
                                                            break;

                                                        case "DayNamesColor_LikeNumbers":
                                                            m_DateControl.m_bDayNamesColor_LikeNumbers = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "DayNames_SeparateColors":
                                                            m_DateControl.m_bDayNames_SeparateColors = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "colorDayNames_MO":
                                                            m_DateControl.m_colorDayNames_MO.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_MO.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_MO.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_MO.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "colorDayNames_DI":
                                                            m_DateControl.m_colorDayNames_DI.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_DI.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_DI.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_DI.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "colorDayNames_MI":
                                                            m_DateControl.m_colorDayNames_MI.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_MI.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_MI.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_MI.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "colorDayNames_DO":
                                                            m_DateControl.m_colorDayNames_DO.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_DO.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_DO.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_DO.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "colorDayNames_FR":
                                                            m_DateControl.m_colorDayNames_FR.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_FR.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_FR.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_FR.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "colorDayNames_SA":
                                                            m_DateControl.m_colorDayNames_SA.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_SA.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_SA.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_SA.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "colorDayNames_SO":
                                                            m_DateControl.m_colorDayNames_SO.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_SO.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_SO.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorDayNames_SO.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;

                                                        case "WorkingDaysFont":
                                                            m_DateControl.m_strFontFamilyWorkingDays = reader.Value;
                                                            break;
                                                        case "WorkingDaysColor":
                                                            m_DateControl.m_colorWorkingDays.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorWorkingDays.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorWorkingDays.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorWorkingDays.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "WorkingDaysSize":
                                                            // Parsed without Replace, so a comma in the size
                                                            // throws.
                                                            m_DateControl.m_dFontSizeWorkingDaysRel = Convert.ToDouble(reader.Value);
                                                            break;
                                                        case "WorkingDaysBold":
                                                            m_DateControl.m_bBoldWorkingDays = reader.Value == "true" ? true : false;
                                                            break;

                                                        case "WeekNumbersShow":
                                                            m_DateControl.m_bShowWeekNumbers = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "WeekNumbersFont":
                                                            m_DateControl.m_strFontFamilyWeekNumbers = reader.Value;
                                                            break;
                                                        case "WeekNumbersColor":
                                                            m_DateControl.m_colorWeekNumbers.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorWeekNumbers.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorWeekNumbers.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorWeekNumbers.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "WeekNumbersSize":
                                                            m_DateControl.m_dFontSizeWeekNumbersRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "WeekNumbersBold":
                                                            m_DateControl.m_bBoldWeekNumbers = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "WeekNumbersPosition":
                                                            // The string is stored as read. The Left radio,
                                                            // unchecked by the reset, is not updated from it.
                                                            m_DateControl.m_strWeekNumbersPosition = reader.Value;
                                                            break;
                                                        case "SchoolHolidaysCountryCode":
                                                            m_DateControl.m_strSchoolHolidaysCountryCode = reader.Value;
                                                            break;

                                                        case "FreeDaysColor":
                                                            m_DateControl.m_colorFreeDays.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorFreeDays.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorFreeDays.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorFreeDays.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "SchoolHolidaysColor":
                                                            m_DateControl.m_colorSchoolHolidays.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorSchoolHolidays.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorSchoolHolidays.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorSchoolHolidays.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "SpecialDaysColor":
                                                            m_DateControl.m_colorSpecialDays.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorSpecialDays.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorSpecialDays.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorSpecialDays.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "SaturdaysAsFreedays":
                                                            m_DateControl.m_bSaturdaysAsFreedays = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "SundaysAsFreedays":
                                                            m_DateControl.m_bSundaysAsFreedays = reader.Value == "true" ? true : false;
                                                            break;

                                                        case "Layout":
                                                            // The layout number is taken as a whole number;
                                                            // decimals throw.
                                                            m_DateControl.m_nLayout = Convert.ToInt32(reader.Value);
                                                            break;

                                                        case "Split":
                                                            // Split also switches the second date control on or
                                                            // off.
                                                            m_DateControl.m_bSplit = m_DateControl02.m_bShow = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "PosX02":
                                                            // The second control's positions are stored as
                                                            // percent values only. SetDateControl02 after the
                                                            // read uses them.
                                                            m_DateControl02.m_PosXRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "PosY02":
                                                            m_DateControl02.m_PosYRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "ZIndex02":
                                                            // The z-index takes a Replace that has no effect on
                                                            // a whole number.
                                                            m_DateControl02.m_nZIndex = Convert.ToInt32(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "RotationZ02":
                                                            // The rotation is written to the field directly;
                                                            // nothing here calls a setter for it.
                                                            m_DateControl02.m_ProjectionZ = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "CenterX02":
                                                            m_DateControl02.m_bCenterX = reader.Value == "true" ? true : false;
                                                            break;

                                                        case "TextBelowDays":
                                                            m_DateControl.m_bTextBelowDays = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "TextBelowDaysSize":
                                                            // Example: TextBelowDaysSize 30 on a page 1361 high
                                                            // gives 20.415.
                                                            m_DateControl.m_dFontSizeTextBelowDaysRel = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            // This uses the same 2000-unit height scale as the
                                                            // text fonts.
                                                            m_DateControl.m_dFontSizeTextBelowDays = CanvasPage.Height / 2000 * m_DateControl.m_dFontSizeTextBelowDaysRel;
                                                            break;

                                                        case "TextBelowDays_Scale":
                                                            // Only m_DateControl's scale is read; the second
                                                            // control keeps the 1 set during the reset.
                                                            m_DateControl.m_dTextBelowDays_Scale = Convert.ToDouble(reader.Value);
                                                            break;

                                                        case "TextBelowDays_FontColorSeparate":
                                                            // Only the exact text "true" turns on the separate
                                                            // font color for day texts.
                                                            m_DateControl.m_bTextBelowDays_FontColorSeparate = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "colorTextBelowDays_FontColorSeparate":
                                                            m_DateControl.m_colorTextBelowDays_FontColorSeparate.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorTextBelowDays_FontColorSeparate.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorTextBelowDays_FontColorSeparate.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorTextBelowDays_FontColorSeparate.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;

                                                        case "WorkingDaysDates":
                                                            // Each list is passed as read to the date control,
                                                            // which parses its own format. These lists are not
                                                            // copied to the second control here.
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
                                                            // Checkbox state, spinners and color arrive as
                                                            // separate keys; the color is applied at once
                                                            // through SetBorderColor.
                                                            CheckMatrixBorder.IsChecked = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "MatrixBorderThickness":
                                                            UpDownMatrixBorderThickness.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "MatrixBorderRadius":
                                                            UpDownMatrixBorderRadius.Value = Convert.ToDouble(reader.Value.Replace(",", "."));
                                                            break;
                                                        case "MatrixBorderColor":
                                                            m_DateControl.m_colorBorder.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorBorder.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorBorder.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorBorder.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            // The four channels are written into the field
                                                            // first, and then the field is passed to the setter.
                                                            m_DateControl.SetBorderColor(m_DateControl.m_colorBorder);
                                                            break;

                                                        case "ShowMatrixBackground":
                                                            CheckMatrixBackground.IsChecked = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "MatrixBackgroundColor":
                                                            m_DateControl.m_colorBackground.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorBackground.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorBackground.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorBackground.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            // Same order as the border color: fill the field,
                                                            // then apply it.
                                                            m_DateControl.SetBackgroundColor(m_DateControl.m_colorBackground);
                                                            break;

                                                        case "ShowMatrixLinesH":
                                                            // Line keys only set fields. SetDateControl after
                                                            // the read works from them.
                                                            m_DateControl.m_bShowLinesH = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "MatrixLinesHThickness":
                                                            // Thickness is parsed without Replace and depends on
                                                            // the invariant culture.
                                                            m_DateControl.m_dLinesHThickness = Convert.ToDouble(reader.Value);
                                                            break;
                                                        case "LinesH_Color_Solid":
                                                            m_DateControl.m_bLinesH_Color_Solid = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "LinesH_Color_Linear":
                                                            m_DateControl.m_bLinesH_Color_Linear = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "MatrixLinesHColor":
                                                            m_DateControl.m_colorLinesH.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesH.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesH.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesH.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "MatrixLinesHColor2":
                                                            m_DateControl.m_colorLinesH2.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesH2.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesH2.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesH2.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        
                                                        case "ShowMatrixLinesV":
                                                            m_DateControl.m_bShowLinesV = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "MatrixLinesVThickness":
                                                            m_DateControl.m_dLinesVThickness = Convert.ToDouble(reader.Value);
                                                            break;
                                                        case "LinesV_Color_Solid":
                                                            m_DateControl.m_bLinesV_Color_Solid = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "LinesV_Color_Linear":
                                                            m_DateControl.m_bLinesV_Color_Linear = reader.Value == "true" ? true : false;
                                                            break;
                                                        case "MatrixLinesVColor":
                                                            m_DateControl.m_colorLinesV.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesV.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesV.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesV.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                        case "MatrixLinesVColor2":
                                                            m_DateControl.m_colorLinesV2.A = byte.Parse(reader.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesV2.R = byte.Parse(reader.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesV2.G = byte.Parse(reader.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                                                            m_DateControl.m_colorLinesV2.B = byte.Parse(reader.Value.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
                                                            break;
                                                    }
                                                }
                                            }
                                            break;
                                        case XmlNodeType.EndElement: //Display the end of the element.
                                            // Separate ifs for images and rectangles, then one
                                            // else-if chain, so each end tag closes at most one
                                            // layer in that chain. An empty element such as
                                            // <images/> yields no end tag, so a self-closing layer
                                            // tag would leave its flag raised.
                                            if (reader.Name.Equals("images"))
                                            {
                                                bLayerImages = false;
                                            }
                                            // Closing rectangles here is independent of the chain
                                            // that starts at lines.
                                            if (reader.Name.Equals("rectangles"))
                                            {
                                                bLayerRectangles = false;
                                            }
                                            // Item end tags such as image or text are ignored.
                                            // Only layer and section end tags change state.
                                            if (reader.Name.Equals("lines"))
                                            {
                                                bLayerLines = false;
                                            }
                                            else if (reader.Name.Equals("stamps"))
                                            {
                                                bLayerStamps = false;
                                            }
                                            else if (reader.Name.Equals("cliparts"))
                                            {
                                                bLayerClipArts = false;
                                            }
                                            else if (reader.Name.Equals("texts"))
                                            {
                                                // Closing texts does not reopen images, which stay
                                                // off after the texts start tag cleared them.
                                                bLayerTexts = false;
                                            }
                                            else if (reader.Name.Equals("MonthThumbs"))
                                            {
                                                bLayerMonthThumbs = false;
                                            }
                                            else if (reader.Name.Equals("background"))
                                            {
                                                bBackground = false;
                                            }
                                            else if (reader.Name.Equals("days"))
                                            {
                                                bDays = false;
                                            }
                                            else if (reader.Name.Equals(strSectionPage))
                                            {
                                                // Only the section flag is cleared. Layer flags
                                                // depend on their own end tags, but no value is
                                                // routed once the section is closed.
                                                bSectionPage = false;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // Any error while reading ends the loop, and whatever was loaded
                                // up to that point stays in place. The message names the last
                                // layer, property and element index to help find the bad value.
                                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Fehler beim Lesen der Einstellungen.\nKomponente: " + strLayer + "\nEigenschaft: " + strNodeName + "\nObjektNr: " + nElement.ToString() + "\nDatei: " + strFile);
                                // A second box shows the system's own message for the same
                                // failure.
                                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Systemmeldung: " + ex.Message);
                            }
                            // The reader is closed here and disposed again by its using block. The
                            // stream is handled in the same way below.
                            reader.Close();
                        }
                        // Closing the stream ends the read phase. Everything below works from the
                        // controls' state, not from the file.
                        fileStream.Close();
                    }
                    // Post-processing runs even when reading stopped on an error, so the page is
                    // always laid out again.
                    SetBackgroundColor(false, bIsTemplate);

                    // The minimum page border is 5.9055 pt × 2, which is 1 mm inside plus 1 mm
                    // outside. That value × 5 is taken as a percent of the page width. Example:
                    // width 2165 gives about 2.73.
                    double dMinDistanceBG_Border = 5.9055 * 2; //pt 1mm BG-Border innen + 1mm außen
                    // The width used is the canvas width after any sizeX value from the file. A
                    // zero width would give positive infinity here rather than an exception.
                    double dMinRelBG_Border = 5 * dMinDistanceBG_Border * 100 / CanvasPage.Width;
                    // The spinner's minimum follows the page width, so a smaller page allows a
                    // larger minimum percent.
                    UpDownBG_BorderWidth.Minimum = dMinRelBG_Border;
                    // Example: a file width of 1 on a 2165-wide page becomes about 2.73, while 3
                    // is kept.
                    if (m_dBG_BorderWidth < dMinRelBG_Border)
                    {
                        // Field and spinner are raised together so the drawn border and the
                        // control agree.
                        UpDownBG_BorderWidth.Value = m_dBG_BorderWidth = dMinRelBG_Border;
                    }
                    // The border is drawn only after its width and minimum are settled.
                    DrawBG_Border();

                    // Without this layout pass the date controls see a page size of 0.
                    CanvasPage.UpdateLayout(); //Größe wird aktualisiert, sonnst 0 in dateControl

                    // Both date controls are set after the layout pass, so they see the real page
                    // size.
                    SetDateControl(false);
                    SetDateControl02(false);
                    // bNumber counts the thumbs visited, so the first thumb can be told apart from
                    // the rest.
                    byte bNumber = 0;
                    // Thumb 0 is the template for the styling of the others. It is read before the
                    // loop changes any thumb.
                    MyMonthThumbControl thumb1 = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(0);
                    // The loop stops at the first null slot, as the reset loop did.
                    foreach (MyMonthThumbControl thumb in ArrayMonthThumbs)
                    {
                        // Thumbs after a null slot are neither initialized nor given dates.
                        if (thumb == null)
                        {
                            break;
                        }
                        // Each thumb is initialized with the page width before any styling is
                        // copied to it.
                        thumb.SetInitialValues(CanvasPage.Width);
                        // Except for product types 2 and 11, the first thumb takes its holiday
                        // settings from the main date control.
                        if (bNumber.Equals(0) && !m_nProductType.Equals(2) && m_nProductType != 11)//first thumb from dateControl
                        {
                            // Only the five holiday settings come from the date control. Colors
                            // and fonts of the first thumb stay as read from the file.
                            thumb.m_bPublicHolidays = m_DateControl.m_bPublicHolidays;
                            thumb.m_strPublicHolidaysStaat = m_DateControl.m_strPublicHolidaysStaat;
                            thumb.m_strPublicHolidaysCountry = m_DateControl.m_strPublicHolidaysCountry;
                            thumb.m_bSchoolHolidays = m_DateControl.m_bSchoolHolidays;
                            thumb.m_strSchoolHolidaysCountry = m_DateControl.m_strSchoolHolidaysCountry;
                        }
                        else if(!bNumber.Equals(0) || !m_nProductType.Equals(2))//alle außer erste
                        {
                            // Example: for type 11, thumb 0 enters this branch and copies from
                            // itself, which only recomputes its sizes. For type 2, thumb 0 enters
                            // neither branch. Every later thumb copies from thumb 0.
                            thumb.m_dCanvasPageHeight = thumb1.m_dCanvasPageHeight;
                            thumb.m_nLayout = thumb1.m_nLayout;
                            thumb.m_dColumnWidthRel = thumb1.m_dColumnWidthRel;
                            thumb.m_dRowHeightRel = thumb1.m_dRowHeightRel;
                            thumb.m_strFontFamilyTitel = thumb1.m_strFontFamilyTitel;
                            thumb.m_bBoldTitel = thumb1.m_bBoldTitel;
                            thumb.m_colorTitel = thumb1.m_colorTitel;
                            thumb.m_dFontSizeTitelRel = thumb1.m_dFontSizeTitelRel;
                            // Example: a first-thumb title size of 60 on a page 1361 high gives
                            // 40.83 on every thumb.
                            thumb.m_dFontSizeTitel = CanvasPage.Height / 2000 * thumb.m_dFontSizeTitelRel;
                            thumb.m_strFontFamilyDayNames = thumb1.m_strFontFamilyDayNames;
                            thumb.m_bBoldDayNames = thumb1.m_bBoldDayNames;
                            thumb.m_colorDayNames = thumb1.m_colorDayNames;
                            thumb.m_dFontSizeDayNamesRel = thumb1.m_dFontSizeDayNamesRel;
                            thumb.m_dFontSizeDayNames = CanvasPage.Height / 2000 * thumb.m_dFontSizeDayNamesRel;
                            thumb.m_strFontFamilyWorkingDays = thumb1.m_strFontFamilyWorkingDays;
                            thumb.m_bBoldWorkingDays = thumb1.m_bBoldWorkingDays;
                            thumb.m_colorWorkingDays = thumb1.m_colorWorkingDays;
                            thumb.m_dFontSizeWorkingDaysRel = thumb1.m_dFontSizeWorkingDaysRel;
                            thumb.m_dFontSizeWorkingDays = CanvasPage.Height / 2000 * thumb.m_dFontSizeWorkingDaysRel;
                            thumb.m_strFontFamilyWeekNumbers = thumb1.m_strFontFamilyWeekNumbers;
                            thumb.m_bShowWeekNumbers = thumb1.m_bShowWeekNumbers;
                            thumb.m_bBoldWeekNumbers = thumb1.m_bBoldWeekNumbers;
                            thumb.m_colorWeekNumbers = thumb1.m_colorWeekNumbers;
                            thumb.m_dFontSizeWeekNumbersRel = thumb1.m_dFontSizeWeekNumbersRel;
                            thumb.m_dFontSizeWeekNumbers = CanvasPage.Height / 2000 * thumb.m_dFontSizeWeekNumbersRel;
                            thumb.m_colorFreeDays = thumb1.m_colorFreeDays;
                            thumb.m_bSaturdaysAsFreedays = thumb1.m_bSaturdaysAsFreedays;
                            thumb.m_bSundaysAsFreedays = thumb1.m_bSundaysAsFreedays;
                            // Holiday flags reach the later thumbs from thumb 0, which for most
                            // types took them from the date control just before.
                            thumb.m_bPublicHolidays = thumb1.m_bPublicHolidays;
                            thumb.m_strPublicHolidaysStaat = thumb1.m_strPublicHolidaysStaat;
                            thumb.m_strPublicHolidaysCountry = thumb1.m_strPublicHolidaysCountry;
                            thumb.m_bSchoolHolidays = thumb1.m_bSchoolHolidays;
                            thumb.m_strSchoolHolidaysCountry = thumb1.m_strSchoolHolidaysCountry;
                            thumb.m_colorSchoolHolidays = thumb1.m_colorSchoolHolidays;
                            thumb.m_bcolorBackgroundSchoolHolidays = thumb1.m_bcolorBackgroundSchoolHolidays;
                            thumb.m_colorBackgroundSchoolHolidays = thumb1.m_colorBackgroundSchoolHolidays;
                            thumb.SetColumnWidth(thumb.m_dColumnWidthRel); //im set die Canvas Width
                            thumb.SetRowHeight(thumb.m_dRowHeightRel); //im set die Canvas Width
                        }

                        // Dates are set last, after layout and holidays are in place.
                        thumb.SetDates(thumb.m_nYear, thumb.m_nMonth, true);

                        // bNumber is a byte, so it counts up to 255 before wrapping.
                        bNumber++;
                    }

                    int nCounter = 0;
                    // Every field is initialized with the page width, visible or not.
                    foreach (MyTextControl txtFeld in ArrayTexts)
                    {
                        // Runs for every field, hidden ones included. Limiting it to visible
                        // fields causes trouble when only one field is set.
                        txtFeld.SetInitialValues(CanvasPage.Width); //immer! Problem wenn nur 1 Feld gesetzt //wenn nur wenn t.Visibility == -> Problem MainWindow im DesignerLight... nur m_Large... wird gesetzt
                        // Only visible fields are colored, mirrored, centered and filled with
                        // holidays.
                        if (txtFeld.Visibility.Equals(Visibility.Visible))
                        {
                            // A field with both color flags false gets neither call and keeps its
                            // previous color.
                            if (txtFeld.m_bFont_Color_Solid)
                            {
                                // Solid wins whenever its flag is true, even if the linear flag is
                                // also set.
                                txtFeld.SetColor(txtFeld.m_Font_Color);
                            }
                            else if (txtFeld.m_bFont_Color_Linear)
                            {
                                // All four gradient coordinates from the file, or their reset
                                // defaults, go into the gradient.
                                txtFeld.SetColorLinearGradient(txtFeld.m_Font_Color, txtFeld.m_Font_Color2, txtFeld.m_FontLinearGradientStartX, txtFeld.m_FontLinearGradientStartY, txtFeld.m_FontLinearGradientEndX, txtFeld.m_FontLinearGradientEndY);
                            }
                            // The mirror is shown or hidden from the flag read from the file.
                            // Hidden fields keep the mirror off from the reset.
                            txtFeld.ShowMirror(txtFeld.m_bShowMirror);

                            nCounter++;

                            // Centering is skipped for type 12, and for text at least as wide as
                            // the page. Example: page 2165 and text 565 gives X 800, which is
                            // about 36.95 percent.
                            if (txtFeld.m_bCenterX && !m_nProductType.Equals(12))
                            {
                                // Text at least as wide as the page keeps its saved position.
                                if (CanvasPage.Width > txtFeld.m_dRTB_Width)
                                {
                                    double dXpos = (CanvasPage.Width - txtFeld.m_dRTB_Width) / 2;
                                    // The new percent replaces the one read from the file, so a
                                    // later resize keeps the centered place.
                                    txtFeld.m_PosXRel = dXpos / CanvasPage.Width * 100;
                                    // The shared spinner shows the last centered field's value,
                                    // because each centered field writes it.
                                    UpDownTextPosX.Value = txtFeld.m_PosXRel;
                                    txtFeld.SetPosX(dXpos);
                                }
                            }
                            // Only visible fields with exactly this text are filled from the
                            // holiday list.
                            if (txtFeld.GetText().Equals("Add Holidays") == true)
                            {
                                string strText = GetHolidays4Textfield();
                                // A result shorter than two characters falls back to the same
                                // default text used in the reset.
                                if (strText.Length < 2)
                                {
                                    strText = "Hier Text einfügen";
                                }
                                // The list replaces the marker text, so a later save holds the
                                // holidays rather than the marker.
                                txtFeld.SetText(strText, 0);
                            }
                        }
                    }

                    // Every rectangle is initialized, visible or not, with both page sizes.
                    foreach (MyRectangleControl rec in ArrayRectangles)
                    {
                        rec.SetInitialValues(CanvasPage.Width, CanvasPage.Height);
                    }

                    // Line colors are applied here from the flags and colors read earlier. A line
                    // with neither flag set keeps its previous color.
                    foreach (MyLineControl rec in ArrayLines)
                    {
                        rec.SetInitialValues(CanvasPage.Width, CanvasPage.Height);
                        // Solid takes precedence over linear when both flags are true.
                        if (rec.m_bColor_Solid)
                        {
                            rec.SetBGColor(rec.m_colorBackground1);
                        }
                        else if (rec.m_bColor_Linear)
                        {
                            rec.SetBGColorLinearGradient(rec.m_colorBackground1, rec.m_colorBackground2);
                        }
                    }

                    foreach (MyImageControl img in ArrayImages)
                    {
                        // Images are initialized before their mirrors are shown, so the mirror
                        // uses the final size.
                        img.SetInitialValues(CanvasPage.Width, CanvasPage.Height);

                        if (img.Visibility.Equals(Visibility.Visible))
                        {
                            // Only visible images get their mirror shown; the second argument is
                            // true.
                            img.ShowMirror(img.m_bShowMirror, true); //shadow-Problem bei m_LargePage)
                        }
                    }

                    // Stamps are initialized like images, with both page sizes.
                    foreach (MyImageControl img in ArrayStamps)
                    {
                        img.SetInitialValues(CanvasPage.Width, CanvasPage.Height);
                    }

                    foreach (MyClipArtControl clipArt in ArrayClipArts)
                    {
                        clipArt.SetInitialValues(CanvasPage.Width);
                    }

                    // Both rulers take the new page size so their scales match the page.
                    m_RulerH.SetInitialValues(CanvasPage.Width, CanvasPage.Height);
                    m_RulerV.SetInitialValues(CanvasPage.Width, CanvasPage.Height);

                    if (!bIsTemplate)
                    {
                        // The binding is drawn only for projects; a template load leaves it as it
                        // was.
                        DrawBinding();
                    }

                    // Type 12 with card type 1 or 3 (collage, folding card or leaflet) gets a
                    // centered vertical guide. During an upload no guides are shown.
                    if (m_nProductType.Equals(12) && (m_nCardType.Equals(1) || m_nCardType.Equals(3))) //Collage, Klappkarte oder Faltblatt
                    {
                        // The checkboxes and guide position stay unchanged during an upload.
                        if (!m_bUploadRunning)
                        {
                            // The guides are drawn before the vertical guide is shown and moved.
                            DrawSmartLines();
                            m_SmartGuideV.Visibility = CheckSmartGuideV_center.Visibility = Visibility.Visible;
                            CheckSmartGuideV.IsChecked = CheckSmartGuideV_center.IsChecked = true;
                            // Example: on a page 2165 wide, a guide 5 wide sits at Left 1080.
                            Canvas.SetLeft(m_SmartGuideV, CanvasPage.Width / 2 - m_SmartGuideV.Width / 2);
                        }
                    }
                    else
                    {
                        // Other products show the smart guides only when no upload is running.
                        MakeSmartGuidesVisible(!m_bUploadRunning);
                    }
                    // A guide locked to the center gets the default cursor; otherwise it shows the
                    // horizontal resize cursor.
                    m_SmartGuideV.Cursor = CheckSmartGuideV_center.IsChecked.Value ? null : Cursors.SizeWE;

                    // Runs after reading, so that the z-index values from the file are in place.
                    SetMyZIndex(bIsTemplate);//nach GetSetting die Zindex-Werte aus dem zippPack vorhanden

                    if (!bIsTemplate)
                    {
                        // Both cropping buttons are hidden after a project load, matching the
                        // NoCropping reset of every image.
                        ButtonImageStartCropping.Visibility = Visibility.Collapsed;
                        ButtonImageNoCropping.Visibility = Visibility.Collapsed;
                    }

                    //falls mehr als 1 Bild angezeigt! Delay beim Aktualisieren benötigt
                    bool bMoreImagesVisible = false;
                    // The scan stops at the first visible image with a mirror; one such image is
                    // enough for the longer delay.
                    foreach (MyImageControl img in ArrayImages)
                    {
                        // Hidden images are ignored even when their mirror flag is on.
                        if (img.Visibility.Equals(Visibility.Visible) && img.m_bShowMirror)
                        {
                            bMoreImagesVisible = true;
                            break;
                        }
                    }

                    // Visible mirrored images need a longer wait before the refresh: 4 s instead
                    // of 1 s.
                    if (bMoreImagesVisible)
                    {
                        m_TimerAfterXML.Interval = new TimeSpan(0, 0, 0, 4, 0);
                    }
                    else
                    {
                        m_TimerAfterXML.Interval = new TimeSpan(0, 0, 0, 1, 0); //1s
                    }

                    // The timer runs UpdateControls, which brings all widths and heights into the
                    // right reference after the load. It is not started for templates, during
                    // undo, or during the default-object check.
                    if (!bIsTemplate && !m_bUndoRunning && !m_bCheckDefaultObjectsRunning)
                    {
                        // The wait cursor is set here, and this method does not reset it.
                        Cursor = Cursors.Wait;
                        if (m_bUploadingFile)
                        {
                            // The log entry is written only while a file upload is running.
                            AddLog("Info.. [GetSettingsFromXML] starte m_TimerAfterXML");
                        }
                        // The timer starts only after its interval is set above.
                        m_TimerAfterXML.Start(); //triggert UpdateControls um nach XML-Load alle Width/Heigts in richtige Referenz zu bringen
                    }
                    // The background expander is opened for templates and projects alike, at the
                    // end of a successful read path.
                    ExpanderBackground.IsExpanded = true;
                }
            }

            catch (Exception ex)
            {
                // Other errors are only logged. Control then falls through to the same flag
                // cleanup as a normal finish.
                AddError("GetSettingsFromXML 02", ex.Message);
            }
            // This runs after a normal finish and after a caught error. Only the missing-file path
            // returns earlier, and that path clears the flag itself.
            m_bUpdateControlsRunning = false;
            // The non-short-circuit | means both operands are always evaluated. A template counts
            // as a loaded project only when it was opened as a project.
            if (!bIsTemplate | bProjectOpen)
            {
                // Example: a template opened with bProjectOpen false leaves m_bProjectLoaded
                // false, while the same template with bProjectOpen true sets it.
                m_bProjectLoaded = true;
            }
        }

        #endregion
    }
}
