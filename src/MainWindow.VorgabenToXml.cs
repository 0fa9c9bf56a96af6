/*
 * Saves the calendar designer's current layout as a settings XML file in per-user isolated
 * storage, under the project's folder. SetVorgaben first records which text box and which image
 * have focus. If the target file is absent, it writes a complete <settings> document from the UI.
 * Otherwise it streams the existing file through an XmlReader into an XmlWriter, rewriting the
 * values of the sections whose Apply checkbox is ticked and copying everything else. Section
 * flags, the last element name and per-list counters map the n-th list item to the n-th control in
 * ArrayTexts, ArrayImages, ArrayRectangles, ArrayLines or ArrayMonthThumbs. The output goes to a
 * temp file that is copied over the original only after all streams are closed, and in image mode
 * the current month's background image is then copied over the other background images.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.IsolatedStorage;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Xml;
using PdfSharp.Pdf;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using System.Drawing.Printing;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using System.Management;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Saves the current layout as default settings in the project's per-user isolated storage
        /// file. If the file does not exist it is written from scratch. If it exists, only the
        /// sections whose Apply checkbox is ticked are merged into it. With bIsProjectXML the
        /// target file must already exist, and unknown elements inside &lt;days&gt; are kept. When
        /// the background section is applied and a background image is selected, the current
        /// month's background image is then copied to every other month.
        /// </summary>
        private void SetVorgaben(string strFileOrig, bool bIsProjectXML = false)
        {
            // All paths live under the project folder in isolated storage. For example
            // "CalendarSettings.xml" becomes "<project>/CalendarSettings.xml".
            strFileOrig = m_strProjectName + "/" + strFileOrig;
            // One catch at the end of the method covers everything inside this block except the
            // copy step, which has its own try. An exception from the reader, the writer or an
            // array lookup therefore abandons the run after the using statements have released the
            // streams.
            try
            {
                // Every write goes to this temp file first. The original is only replaced by the
                // copy after the reader and writer are closed, so the original is never read and
                // written at the same time.
                string strFileTemp = m_strProjectName + "/CalendarSettingsTemp.xml";
                // These flags mark that the reader is inside a section being replaced. While any
                // of them is set, the original start and end tags of child elements are not
                // echoed, and each value is rewritten from the UI instead.
                bool bBackground = false;
                // bDays is raised by a <days> start tag only when CheckApply_DataMatrix was ticked
                // at the start of the merge. It then stays set for every node up to </days>.
                bool bDays = false;
                // bBackground and bDays cover a whole section. The five flags from here on each
                // cover a single list item (one <text>, <image>, <MonthThumb>, <rectangle> or
                // <line>) and are cleared at that item's own end tag.
                bool bText = false;
                bool bImage = false;
                bool bMonthThumb = false;
                bool bRectangle = false;
                bool bLine = false;

                // This holds the name of the most recent start element. A text node has no name of
                // its own, so the value is mapped to its setting through this name.
                string strPrevName = "";
                // This flag picks which of the two writer branches runs: a full write from the UI
                // when true, a node-by-node merge of the existing file when false. On the
                // project-file path it stays false, because a missing project file has already
                // returned.
                bool bOrigNotExist = false;

                // The using statements dispose the store and every stream opened inside it in
                // reverse order of opening. Even when the merge throws, the reader, the writer and
                // both files are released before the outer catch runs.
                using (IsolatedStorageFile myNewIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // A project file cannot be merged into if it is absent, so the method does
                    // nothing rather than create it.
                    if (bIsProjectXML && !myNewIsolatedStorage.FileExists(strFileOrig))
                    {
                        //die angewählte XML-Datei (strFileOrig) existiert nicht (und kann deshalb nicht geändert werden) > vorzeitiger Abbruch
                        return;
                    }
                    // This must happen before OpenFile, because OpenOrCreate fails when the folder
                    // is missing.
                    if (!myNewIsolatedStorage.DirectoryExists(m_strProjectName))
                    {
                        // Only the project folder itself is created here. The images subfolder
                        // read at the end of the method is not, and that step checks for its
                        // source file before it copies anything.
                        myNewIsolatedStorage.CreateDirectory(m_strProjectName);
                    }
                    // Existence is checked before OpenOrCreate below. That call creates an empty
                    // file, and afterwards FileExists would always be true.
                    if (!myNewIsolatedStorage.FileExists(strFileOrig))
                    {
                        // Example: on the first save of a new project the settings file is
                        // missing, so this flag turns true and the writer below produces the whole
                        // document instead of merging.
                        bOrigNotExist = true;
                    }
                    
                    // The counters compared against these start at 0, so -1 never matches any
                    // index and no element becomes the template.
                    int nTemplateText = -1; // nicht Template: -1 Wert muss < 0 sein
                    int nTemplateImage = -1; // nicht Template: -1 Wert muss < 0 sein

                    // nTemp is reused as the running index for four loops: the two focus searches
                    // here and the IsTemplate loops for texts and images in the new-file branch.
                    // It is reset to 0 before each loop.
                    int nTemp = 0;
                    // The focused text box becomes the template. Only the first one with focus
                    // counts.
                    foreach (MyTextControl oCo in ArrayTexts)
                    {
                        // Focus is read from the control's own m_bHasFocus flag, so the result
                        // reflects that flag at the moment the save was triggered. Example: with
                        // texts 0 to 4 and text 2 focused, nTemp counts 0, 1, 2 and nTemplateText
                        // becomes 2.
                        if (oCo.m_bHasFocus)
                        {
                            nTemplateText = nTemp;
                            // The break keeps the first focused index. If two text boxes both had
                            // m_bHasFocus set, the later one never becomes the template.
                            break;
                        }
                        nTemp++;
                    }

                    // nTemp must start again from 0 here. Otherwise the image index would continue
                    // from the count where the text search stopped.
                    nTemp = 0;
                    // Same rule for images: the index of the first focused image, or -1 if none
                    // has focus.
                    foreach (MyImageControl oCo in ArrayImages)
                    {
                        if (oCo.m_bHasFocus)
                        {
                            // Example: with images 0 and 1 unfocused and image 2 focused, nTemp is
                            // incremented twice and 2 is stored here. If no image has focus, the
                            // loop ends with nTemplateImage still -1.
                            nTemplateImage = nTemp;
                            break;
                        }
                        nTemp++;
                    }

                    // OpenOrCreate with read access creates an empty file when none exists. In
                    // that case the reader is never read from, because the new-file branch below
                    // writes everything itself.
                    using (IsolatedStorageFileStream isoStreamOrig = myNewIsolatedStorage.OpenFile(strFileOrig, FileMode.OpenOrCreate, FileAccess.Read))
                    {
                        // The reader uses default settings, so whitespace and comments arrive as
                        // their own node types and the merge loop ignores them. DTD processing is
                        // prohibited by default, so a file with a DOCTYPE throws on read and the
                        // outer catch ends the run.
                        using (XmlReader oRead = XmlReader.Create(isoStreamOrig)) // create xmlreader based on the isolated storage
                        {
                            // CreateFile overwrites any temp file left over from an earlier run.
                            using (IsolatedStorageFileStream isoStreamTemp = myNewIsolatedStorage.CreateFile(strFileTemp)) // create file to write to in isolated storage
                            {
                                // create settings to set options when writing the xml
                                XmlWriterSettings settings = new XmlWriterSettings();
                                // Indentation and one attribute per line keep the settings file
                                // readable. The content does not depend on this.
                                settings.Indent = true; // this generates line breaks
                                settings.NewLineOnAttributes = true;

                                // The default settings leave OmitXmlDeclaration off, so the writer
                                // emits its own XML declaration. Its default document conformance
                                // allows exactly one root element, and both branches write
                                // <settings> as that root. The declaration of the original is not
                                // copied by the merge.
                                using (XmlWriter oWrite = XmlWriter.Create(isoStreamTemp, settings)) // create xmlwriter based on the other xmlwriter and the settings
                                {
                                    // New file: each selected section is written in full from the
                                    // UI. Texts and images are always written, whatever their
                                    // Apply checkboxes say.
                                    if (bOrigNotExist)
                                    {                                        

                                        // <settings> is the root element. The merge branch relies
                                        // on its end tag to append sections that are missing.
                                        oWrite.WriteStartElement("settings");

                                        // Each section check reads IsChecked.Value.
                                        // Nullable<bool>.Value throws if a checkbox is in its null
                                        // (indeterminate) state, and that exception would end the
                                        // run through the outer catch.
                                        if (CheckApply_Background.IsChecked.Value) // "true" Änderungen übernehmen
                                        {
                                            // <background>
                                            oWrite.WriteStartElement("background");
                                            // Colors are stored via ToString. The load code must
                                            // parse the same format.
                                            oWrite.WriteElementString("Color1", m_colorBG01.ToString());
                                            // Both gradient colors are written whatever mode is
                                            // selected. The gradient start, end, center and radius
                                            // values below are likewise written in every mode.
                                            oWrite.WriteElementString("Color2", m_colorBG02.ToString());
                                            // Booleans are written as the literal strings "true"
                                            // and "false" rather than through bool.ToString, which
                                            // would give "True" and "False". The file therefore
                                            // always holds lower case flag values.
                                            oWrite.WriteElementString("Solid", RadioBackgroundSolid.IsChecked.Value == true ? "true" : "false");
                                            oWrite.WriteElementString("LinearGradient", RadioBackgroundLinearGradient.IsChecked.Value == true ? "true" : "false");
                                            // Solid, LinearGradient and RadialGradient, together
                                            // with BackgroundImage and BackgroundPattern below,
                                            // are five separate elements, one per radio button.
                                            // The file stores each button's state rather than a
                                            // single mode value.
                                            oWrite.WriteElementString("RadialGradient", RadioBackgroundRadialGradient.IsChecked.Value == true ? "true" : "false");
                                            // Numeric values use ToString without a culture, so
                                            // the decimal separator follows the current culture.
                                            oWrite.WriteElementString("LinearGradientStartX", LinearGradientStartX.Value.ToString());
                                            oWrite.WriteElementString("LinearGradientStartY", LinearGradientStartY.Value.ToString());
                                            oWrite.WriteElementString("LinearGradientEndX", LinearGradientEndX.Value.ToString());
                                            oWrite.WriteElementString("LinearGradientEndY", LinearGradientEndY.Value.ToString());
                                            oWrite.WriteElementString("RadialGradientCenterX", RadialGradientCenterX.Value.ToString());
                                            oWrite.WriteElementString("RadialGradientCenterY", RadialGradientCenterY.Value.ToString());
                                            oWrite.WriteElementString("RadialGradientRadiusX", RadialGradientRadiusX.Value.ToString());
                                            oWrite.WriteElementString("RadialGradientRadiusY", RadialGradientRadiusY.Value.ToString());
                                            oWrite.WriteElementString("BackgroundImage", RadioBackgroundImage.IsChecked.Value == true ? "true" : "false");
                                            oWrite.WriteElementString("BackgroundPattern", RadioBackgroundPattern.IsChecked.Value == true ? "true" : "false");
                                            // m_strBGpatternImage is written as a raw string with
                                            // no ToString call, so the stored text is exactly the
                                            // field's value.
                                            oWrite.WriteElementString("BackgroundPatternImage", m_strBGpatternImage);
                                            oWrite.WriteElementString("BGImageTransparenz", BGImageTransparenz.Value.ToString());
                                            // The elements BGImagePosX and BGImagePosY are filled
                                            // from SliderBGImageSectionH and
                                            // SliderBGImageSectionV. The stored names and the
                                            // source control names differ, so a search for one
                                            // will not find the other.
                                            oWrite.WriteElementString("BGImagePosX", SliderBGImageSectionH.Value.ToString());
                                            oWrite.WriteElementString("BGImagePosY", SliderBGImageSectionV.Value.ToString());

                                            // BackgroundBorder, BG_BorderWidth and BG_BorderColor
                                            // form the border group. The flag comes from a
                                            // checkbox, the width from an up/down control and the
                                            // color from the m_colorBG_Border field.
                                            oWrite.WriteElementString("BackgroundBorder", CheckBackgroundBorder.IsChecked.Value == true ? "true" : "false");
                                            oWrite.WriteElementString("BG_BorderWidth", UpDownBG_BorderWidth.Value.ToString()); ;
                                            oWrite.WriteElementString("BG_BorderColor", m_colorBG_Border.ToString());

                                            // This closes <background>. Each child was already
                                            // closed by WriteElementString, so the writer's
                                            // open-element stack is back at <settings>.
                                            oWrite.WriteEndElement();
                                            // </background>
                                        }

                                        if (CheckApply_DataMatrix.IsChecked.Value) // "true" Änderungen übernehmen
                                        {
                                            // <days>
                                            oWrite.WriteStartElement("days");
                                            // PosX and PosY come from up/down inputs, while most
                                            // of the later days values are read from fields of
                                            // m_DateControl. Both kinds of source feed the same
                                            // <days> element.
                                            oWrite.WriteElementString("PosX", UpDownDaysPosX.Value.ToString());
                                            oWrite.WriteElementString("PosY", UpDownDaysPosY.Value.ToString());
                                            // The z-order is taken from the date control itself,
                                            // not from an input control like the other position
                                            // values.
                                            oWrite.WriteElementString("ZIndex", m_DateControl.m_nZIndex.ToString());
                                            // RotationZ, SkewX and SkewY come from the up/down
                                            // inputs. The rotation of the second date control
                                            // further down is read from m_ProjectionZ instead.
                                            oWrite.WriteElementString("RotationZ", UpDownDaysRotationZ.Value.ToString());
                                            oWrite.WriteElementString("SkewX", UpDownDaysSkewX.Value.ToString());
                                            oWrite.WriteElementString("SkewY", UpDownDaysSkewY.Value.ToString());
                                            // ColumnsWidth is read from UpDownDaysColumns, and
                                            // RowsHeight further down from UpDownDaysRows.
                                            oWrite.WriteElementString("ColumnsWidth", UpDownDaysColumns.Value.ToString());
                                            oWrite.WriteElementString("Column1Width", UpDownDaysColumn1Width.Value.ToString());

                                            // AdditionalColumns is filled from
                                            // UpDownDays_NumberOfZusatzspalten. The element name
                                            // and the control name differ.
                                            oWrite.WriteElementString("AdditionalColumns", UpDownDays_NumberOfZusatzspalten.Value.ToString());

                                            oWrite.WriteElementString("RowsHeight", UpDownDaysRows.Value.ToString());
                                            // CenterX and Visibility take m_bCenterX and m_bShow
                                            // from m_DateControl. The merge branch reads the same
                                            // two fields, so both paths store the same values.
                                            oWrite.WriteElementString("CenterX", m_DateControl.m_bCenterX == true ? "true" : "false");
                                            oWrite.WriteElementString("Visibility", m_DateControl.m_bShow == true ? "true" : "false");

                                            oWrite.WriteElementString("ShowDayNames", m_DateControl.m_bShowDayNames == true ? "true" : "false");
                                            // bDayNames_SeparateRowHeight and
                                            // dDayNames_SeparateRowHeight form a pair. The flag
                                            // comes from the date control, and the height from
                                            // UpDownDayNamesRowHeight.
                                            oWrite.WriteElementString("bDayNames_SeparateRowHeight", m_DateControl.m_bDayNames_SeparateRowHeight == true ? "true" : "false");
                                            oWrite.WriteElementString("dDayNames_SeparateRowHeight", UpDownDayNamesRowHeight.Value.ToString());
                                            // Font family names are written as plain strings with
                                            // no ToString call, so the stored text is exactly the
                                            // field's content.
                                            oWrite.WriteElementString("DayNamesFont", m_DateControl.m_strFontFamilyDayNames); 
                                            oWrite.WriteElementString("DayNamesColor", m_DateControl.m_colorDayNames.ToString());
                                            // The stored size is the m_dFontSizeDayNamesRel field.
                                            // Fields of the same kind supply WorkingDaysSize,
                                            // WeekNumbersSize and TextBelowDaysSize below.
                                            oWrite.WriteElementString("DayNamesSize", m_DateControl.m_dFontSizeDayNamesRel.ToString());
                                            oWrite.WriteElementString("DayNamesBold", m_DateControl.m_bBoldDayNames == true ? "true" : "false");
                                            // DayNamesColor_LikeNumbers and
                                            // DayNames_SeparateColors are two independent flags.
                                            // Both are stored, and the seven colorDayNames
                                            // elements below are written whichever flag is set.
                                            oWrite.WriteElementString("DayNamesColor_LikeNumbers", m_DateControl.m_bDayNamesColor_LikeNumbers == true ? "true" : "false");
                                            oWrite.WriteElementString("DayNames_SeparateColors", m_DateControl.m_bDayNames_SeparateColors == true ? "true" : "false");

                                            // These seven color elements are written in a fixed
                                            // order here. The merge branch matches each one by
                                            // name, so their order in an existing file does not
                                            // matter there.
                                            oWrite.WriteElementString("colorDayNames_MO", m_DateControl.m_colorDayNames_MO.ToString());
                                            oWrite.WriteElementString("colorDayNames_DI", m_DateControl.m_colorDayNames_DI.ToString());
                                            oWrite.WriteElementString("colorDayNames_MI", m_DateControl.m_colorDayNames_MI.ToString());
                                            oWrite.WriteElementString("colorDayNames_DO", m_DateControl.m_colorDayNames_DO.ToString());
                                            oWrite.WriteElementString("colorDayNames_FR", m_DateControl.m_colorDayNames_FR.ToString());
                                            oWrite.WriteElementString("colorDayNames_SA", m_DateControl.m_colorDayNames_SA.ToString());
                                            oWrite.WriteElementString("colorDayNames_SO", m_DateControl.m_colorDayNames_SO.ToString());

                                            // The WorkingDays group stores font, color, size and
                                            // bold, the same four properties as the day names
                                            // above, without their extra color options.
                                            oWrite.WriteElementString("WorkingDaysFont", m_DateControl.m_strFontFamilyWorkingDays);
                                            oWrite.WriteElementString("WorkingDaysColor", m_DateControl.m_colorWorkingDays.ToString());
                                            oWrite.WriteElementString("WorkingDaysSize", m_DateControl.m_dFontSizeWorkingDaysRel.ToString());
                                            oWrite.WriteElementString("WorkingDaysBold", m_DateControl.m_bBoldWorkingDays == true ? "true" : "false");

                                            // This flag is named WeekNumbersShow here, while the
                                            // month thumbnails use ShowWeekNumbers for their own
                                            // flag. Code reading the file must use the name of the
                                            // section it is in.
                                            oWrite.WriteElementString("WeekNumbersShow", m_DateControl.m_bShowWeekNumbers == true ? "true" : "false");
                                            oWrite.WriteElementString("WeekNumbersFont", m_DateControl.m_strFontFamilyWeekNumbers);
                                            oWrite.WriteElementString("WeekNumbersColor", m_DateControl.m_colorWeekNumbers.ToString());
                                            oWrite.WriteElementString("WeekNumbersSize", m_DateControl.m_dFontSizeWeekNumbersRel.ToString());
                                            oWrite.WriteElementString("WeekNumbersBold", m_DateControl.m_bBoldWeekNumbers == true ? "true" : "false");
                                            // m_strWeekNumbersPosition is a string field and is
                                            // stored unchanged.
                                            oWrite.WriteElementString("WeekNumbersPosition", m_DateControl.m_strWeekNumbersPosition);

                                            // Three colors from m_DateControl are stored here,
                                            // followed by the SaturdaysAsFreedays and
                                            // SundaysAsFreedays flags.
                                            oWrite.WriteElementString("FreeDaysColor", m_DateControl.m_colorFreeDays.ToString());
                                            oWrite.WriteElementString("SchoolHolidaysColor", m_DateControl.m_colorSchoolHolidays.ToString());
                                            oWrite.WriteElementString("SpecialDaysColor", m_DateControl.m_colorSpecialDays.ToString());
                                            oWrite.WriteElementString("SaturdaysAsFreedays", m_DateControl.m_bSaturdaysAsFreedays == true ? "true" : "false");
                                            oWrite.WriteElementString("SundaysAsFreedays", m_DateControl.m_bSundaysAsFreedays == true ? "true" : "false");

                                            // Layout is the integer m_nLayout and Split the flag
                                            // m_bSplit. Both are read from the first date control
                                            // even though the values that follow belong to
                                            // m_DateControl02.
                                            oWrite.WriteElementString("Layout", m_DateControl.m_nLayout.ToString());
                                            oWrite.WriteElementString("Split", m_DateControl.m_bSplit == true ? "true" : "false");

                                            // The second date control stores its position and
                                            // rotation in its own relative fields. These are only
                                            // kept in sync with Split through the UI.
                                            oWrite.WriteElementString("PosX02", m_DateControl02.m_PosXRel.ToString());
                                            oWrite.WriteElementString("PosY02", m_DateControl02.m_PosYRel.ToString());
                                            // ZIndex02 and CenterX02 come from m_DateControl02,
                                            // like its position. ZIndex for the first control was
                                            // read from m_DateControl.
                                            oWrite.WriteElementString("ZIndex02", m_DateControl02.m_nZIndex.ToString());
                                            oWrite.WriteElementString("RotationZ02", m_DateControl02.m_ProjectionZ.ToString());
                                            oWrite.WriteElementString("CenterX02", m_DateControl02.m_bCenterX == true ? "true" : "false");


                                            // The TextBelowDays group stores a flag, a size, a
                                            // scale, and a separate font color with its own on/off
                                            // flag.
                                            oWrite.WriteElementString("TextBelowDays", m_DateControl.m_bTextBelowDays == true ? "true" : "false");
                                            oWrite.WriteElementString("TextBelowDaysSize", m_DateControl.m_dFontSizeTextBelowDaysRel.ToString());
                                            oWrite.WriteElementString("TextBelowDays_Scale", m_DateControl.m_dTextBelowDays_Scale.ToString());
                                            oWrite.WriteElementString("TextBelowDays_FontColorSeparate", m_DateControl.m_bTextBelowDays_FontColorSeparate == true ? "true" : "false");
                                            oWrite.WriteElementString("colorTextBelowDays_FontColorSeparate", m_DateControl.m_colorTextBelowDays_FontColorSeparate.ToString());

                                            // The matrix border and background flags come from
                                            // checkboxes and the border thickness and radius from
                                            // up/down inputs. The two colors come from
                                            // m_DateControl.
                                            oWrite.WriteElementString("ShowMatrixBorder", CheckMatrixBorder.IsChecked.Value == true ? "true" : "false");
                                            oWrite.WriteElementString("MatrixBorderThickness", UpDownMatrixBorderThickness.Value.ToString());
                                            oWrite.WriteElementString("MatrixBorderRadius", UpDownMatrixBorderRadius.Value.ToString());
                                            oWrite.WriteElementString("MatrixBorderColor", m_DateControl.m_colorBorder.ToString());

                                            oWrite.WriteElementString("ShowMatrixBackground", CheckMatrixBackground.IsChecked.Value == true ? "true" : "false");
                                            oWrite.WriteElementString("MatrixBackgroundColor", m_DateControl.m_colorBackground.ToString());

                                            // Horizontal grid lines store a show flag, a
                                            // thickness, two color-mode flags and two colors, six
                                            // elements in all.
                                            oWrite.WriteElementString("ShowMatrixLinesH", m_DateControl.m_bShowLinesH == true ? "true" : "false");
                                            oWrite.WriteElementString("MatrixLinesHThickness", m_DateControl.m_dLinesHThickness.ToString());
                                            oWrite.WriteElementString("LinesH_Color_Solid", m_DateControl.m_bLinesH_Color_Solid == true ? "true" : "false");
                                            oWrite.WriteElementString("LinesH_Color_Linear", m_DateControl.m_bLinesH_Color_Linear == true ? "true" : "false");
                                            oWrite.WriteElementString("MatrixLinesHColor", m_DateControl.m_colorLinesH.ToString());
                                            oWrite.WriteElementString("MatrixLinesHColor2", m_DateControl.m_colorLinesH2.ToString());

                                            // Vertical lines repeat the horizontal pattern with
                                            // the V fields. When an element is added to one group,
                                            // the matching one belongs in the other, in all three
                                            // places where <days> is written.
                                            oWrite.WriteElementString("ShowMatrixLinesV", m_DateControl.m_bShowLinesV == true ? "true" : "false");
                                            oWrite.WriteElementString("MatrixLinesVThickness", m_DateControl.m_dLinesVThickness.ToString());
                                            oWrite.WriteElementString("LinesV_Color_Solid", m_DateControl.m_bLinesV_Color_Solid == true ? "true" : "false");
                                            oWrite.WriteElementString("LinesV_Color_Linear", m_DateControl.m_bLinesV_Color_Linear == true ? "true" : "false");
                                            oWrite.WriteElementString("MatrixLinesVColor", m_DateControl.m_colorLinesV.ToString());
                                            oWrite.WriteElementString("MatrixLinesVColor2", m_DateControl.m_colorLinesV2.ToString());

                                            // This closes <days>. The writer is back at the
                                            // <settings> level for the next section.
                                            oWrite.WriteEndElement();
                                            // </days>                            
                                        } // end if "true"

                                        if (CheckApply_MonthThumbs.IsChecked.Value) // "true" Änderungen übernehmen
                                        {
                                            // <MonthThumbs>
                                            oWrite.WriteStartElement("MonthThumbs");
                                            // One <MonthThumb> is written per control, in array
                                            // order. The merge branch matches them back by this
                                            // order.
                                            foreach (MyMonthThumbControl oCo in ArrayMonthThumbs)
                                            {
                                                // <MonthThumb>
                                                oWrite.WriteStartElement("MonthThumb");
                                                // Visibility is "true" only for Visibility.Visible.
                                                // Hidden and Collapsed both store "false", so the
                                                // two cannot be told apart after loading.
                                                oWrite.WriteElementString("Visibility", oCo.Visibility.Equals(Visibility.Visible) == true ? "true" : "false");
                                                oWrite.WriteElementString("PosX", oCo.m_PosXRel.ToString());
                                                oWrite.WriteElementString("PosY", oCo.m_PosYRel.ToString());
                                                oWrite.WriteElementString("ZIndex", oCo.m_nZIndex.ToString());
                                                // Month and Year come from the thumbnail's integer
                                                // fields. When an existing file is merged, these two
                                                // are the only thumbnail values kept from the file.
                                                oWrite.WriteElementString("Month", oCo.m_nMonth.ToString());
                                                oWrite.WriteElementString("Year", oCo.m_nYear.ToString());
                                                oWrite.WriteElementString("Layout", oCo.m_nLayout.ToString());
                                                // ColumnWidth and RowHeight come from the
                                                // thumbnail's own m_dColumnWidthRel and
                                                // m_dRowHeightRel. They are independent of the date
                                                // grid's values in <days>.
                                                oWrite.WriteElementString("ColumnWidth", oCo.m_dColumnWidthRel.ToString());
                                                oWrite.WriteElementString("RowHeight", oCo.m_dRowHeightRel.ToString());

                                                oWrite.WriteElementString("ShowYear", oCo.m_bShowYear == true ? "true" : "false");
                                                // The alignment is stored through ToString, so code
                                                // reading the file must parse that same text form
                                                // back.
                                                oWrite.WriteElementString("TitelAlignment", oCo.m_TitelAlignment.ToString());
                                                oWrite.WriteElementString("FontFamilyTitel", oCo.m_strFontFamilyTitel);
                                                oWrite.WriteElementString("BoldTitel", oCo.m_bBoldTitel == true ? "true" : "false");
                                                oWrite.WriteElementString("colorTitel", oCo.m_colorTitel.ToString());
                                                oWrite.WriteElementString("FontSizeTitel", oCo.m_dFontSizeTitelRel.ToString());

                                                oWrite.WriteElementString("ShowDayNames", oCo.m_bShowDayNames == true ? "true" : "false");
                                                oWrite.WriteElementString("FontFamilyDayNames", oCo.m_strFontFamilyDayNames);
                                                oWrite.WriteElementString("BoldDayNames", oCo.m_bBoldDayNames == true ? "true" : "false");
                                                oWrite.WriteElementString("colorDayNames", oCo.m_colorDayNames.ToString());
                                                oWrite.WriteElementString("FontSizeDayNames", oCo.m_dFontSizeDayNamesRel.ToString());

                                                oWrite.WriteElementString("FontFamilyWorkingDays", oCo.m_strFontFamilyWorkingDays);
                                                oWrite.WriteElementString("BoldWorkingDays", oCo.m_bBoldWorkingDays == true ? "true" : "false");
                                                oWrite.WriteElementString("colorWorkingDays", oCo.m_colorWorkingDays.ToString());
                                                oWrite.WriteElementString("FontSizeWorkingDays", oCo.m_dFontSizeWorkingDaysRel.ToString());

                                                oWrite.WriteElementString("FontFamilyWeekNumbers", oCo.m_strFontFamilyWeekNumbers);
                                                oWrite.WriteElementString("ShowWeekNumbers", oCo.m_bShowWeekNumbers == true ? "true" : "false");
                                                oWrite.WriteElementString("BoldWeekNumbers", oCo.m_bBoldWeekNumbers == true ? "true" : "false");
                                                oWrite.WriteElementString("colorWeekNumbers", oCo.m_colorWeekNumbers.ToString());
                                                oWrite.WriteElementString("FontSizeWeekNumbers", oCo.m_dFontSizeWeekNumbersRel.ToString());

                                                oWrite.WriteElementString("colorFreeDays", oCo.m_colorFreeDays.ToString());
                                                oWrite.WriteElementString("SaturdaysAsFreedays", oCo.m_bSaturdaysAsFreedays == true ? "true" : "false");
                                                oWrite.WriteElementString("SundaysAsFreedays", oCo.m_bSundaysAsFreedays == true ? "true" : "false");

                                                // PublicHolidays stores the flag itself. The country
                                                // element after it is derived from this same flag.
                                                oWrite.WriteElementString("PublicHolidays", oCo.m_bPublicHolidays == true ? "true" : "false");
                                                // When public holidays are off, "n" is stored
                                                // instead of the country, whatever country was
                                                // selected.
                                                string tempStrPublicHolidays = oCo.m_bPublicHolidays == true ? oCo.m_strPublicHolidaysCountry : "n";
                                                oWrite.WriteElementString("PublicHolidaysCountry", tempStrPublicHolidays);
                                                // Unlike the country, PublicHolidaysStaat is written
                                                // as the field holds it, even when public holidays
                                                // are off.
                                                oWrite.WriteElementString("PublicHolidaysStaat", oCo.m_strPublicHolidaysStaat);
                                                // The background flag and color for public holidays
                                                // are written whether or not public holidays are on.
                                                oWrite.WriteElementString("BackgroundPublicHolidays", oCo.m_bcolorBackgroundPublicHolidays == true ? "true" : "false");
                                                oWrite.WriteElementString("colorBackgroundPublicHolidays", oCo.m_colorBackgroundPublicHolidays.ToString());

                                                oWrite.WriteElementString("SchoolHolidays", oCo.m_bSchoolHolidays == true ? "true" : "false");
                                                // Same rule as public holidays: "n" replaces the
                                                // school holiday country while the feature is off.
                                                string tempStrSchoolHolidays = oCo.m_bSchoolHolidays == true ? oCo.m_strSchoolHolidaysCountry : "n";
                                                // Example: with school holidays off and a country
                                                // selected, "n" is stored here. The selected country
                                                // then does not appear in this file at all.
                                                oWrite.WriteElementString("SchoolHolidaysCountry", tempStrSchoolHolidays);                                                
                                                oWrite.WriteElementString("colorSchoolHolidays", oCo.m_colorSchoolHolidays.ToString());
                                                oWrite.WriteElementString("BackgroundSchoolHolidays", oCo.m_bcolorBackgroundSchoolHolidays == true ? "true" : "false");
                                                oWrite.WriteElementString("colorBackgroundSchoolHolidays", oCo.m_colorBackgroundSchoolHolidays.ToString());


                                                // This closes one <MonthThumb>. The loop then opens
                                                // the next one for the following control.
                                                oWrite.WriteEndElement();
                                                // </MonthThumb>                            
                                            }

                                            // This single call closes <MonthThumbs> after the last
                                            // thumbnail. With an empty ArrayMonthThumbs the
                                            // section is written with no children.
                                            oWrite.WriteEndElement();
                                            // </MonthThumbs>  
                                        } // end if "true"

                                        // Rectangles, like lines and month thumbnails, are written
                                        // as a list in array order. The position in the list is
                                        // the only link back to a control.
                                        if (CheckApply_Rectangles.IsChecked.Value) // "true" Änderungen übernehmen
                                        {
                                            // <rectangles>
                                            oWrite.WriteStartElement("rectangles");
                                            // <rectangle>

                                            foreach (MyRectangleControl oCo in ArrayRectangles)
                                            {
                                                // A rectangle stores a single background color,
                                                // m_colorBackground1. Lines below store two colors.
                                                oWrite.WriteStartElement("rectangle");
                                                oWrite.WriteElementString("Visibility", oCo.Visibility.Equals(Visibility.Visible) == true ? "true" : "false");
                                                oWrite.WriteElementString("CenterX", oCo.m_bCenterX == true ? "true" : "false");
                                                oWrite.WriteElementString("Width", oCo.m_WidthRel.ToString());
                                                // Width and Height use the rectangle's own
                                                // m_WidthRel and m_HeightRel fields, as images do
                                                // further down.
                                                oWrite.WriteElementString("Height", oCo.m_HeightRel.ToString());
                                                oWrite.WriteElementString("PosX", oCo.m_PosXRel.ToString());
                                                oWrite.WriteElementString("PosY", oCo.m_PosYRel.ToString());
                                                // RotationZ is filled from m_ProjectionZ for
                                                // rectangles, lines, texts and images alike.
                                                oWrite.WriteElementString("RotationZ", oCo.m_ProjectionZ.ToString());
                                                oWrite.WriteElementString("ZIndex", oCo.m_nZIndex.ToString());

                                                oWrite.WriteElementString("BGColor", oCo.m_colorBackground1.ToString());
                                                oWrite.WriteElementString("ShowStroke", oCo.m_bShowStroke == true ? "true" : "false");
                                                oWrite.WriteElementString("StrokeThickness", oCo.m_dStrokeThickness.ToString());
                                                oWrite.WriteElementString("StrokeRadius", oCo.m_dStrokeRadius.ToString());
                                                oWrite.WriteElementString("StrokeColor", oCo.m_StrokeColor.ToString());
                                                // A rectangle stores a brush-image flag and a single
                                                // image name. It has no user-image counterpart like
                                                // the OpacityBrushImageOwn of images.
                                                oWrite.WriteElementString("ShowOpacityBrushImage", oCo.m_bShowOpacityBrushImage == true ? "true" : "false");
                                                oWrite.WriteElementString("OpacityBrushImage", oCo.m_strOpacityBrushImage);
                                                // This closes one <rectangle>. Each array entry
                                                // produces exactly one element, so the list length
                                                // equals the array length.
                                                oWrite.WriteEndElement();
                                            }

                                            // This single WriteEndElement closes <rectangles>.
                                            // Each <rectangle> was already closed inside the loop.
                                            oWrite.WriteEndElement();
                                            // </rectangle>
                                            // </rectangles>
                                        }

                                        if (CheckApply_Lines.IsChecked.Value) // "true" Änderungen übernehmen
                                        {

                                            // <lines>
                                            oWrite.WriteStartElement("lines");
                                            // <line>

                                            foreach (MyLineControl oCo in ArrayLines)
                                            {
                                                // One <line> is written per control in ArrayLines,
                                                // in array order, which is the order the merge
                                                // branch relies on.
                                                oWrite.WriteStartElement("line");
                                                oWrite.WriteElementString("Visibility", oCo.Visibility.Equals(Visibility.Visible) == true ? "true" : "false");
                                                // A line stores Length and Thickness instead of
                                                // width and height, taken from m_LengthRel and
                                                // m_ThicknessRel.
                                                oWrite.WriteElementString("Length", oCo.m_LengthRel.ToString());
                                                oWrite.WriteElementString("Thickness", oCo.m_ThicknessRel.ToString());
                                                oWrite.WriteElementString("PosX", oCo.m_PosXRel.ToString());
                                                oWrite.WriteElementString("PosY", oCo.m_PosYRel.ToString());
                                                oWrite.WriteElementString("RotationZ", oCo.m_ProjectionZ.ToString());
                                                oWrite.WriteElementString("ZIndex", oCo.m_nZIndex.ToString());

                                                // Lines store two colors and both the Color_Solid
                                                // and Color_Linear flags. The merge branch matches
                                                // these four elements by name.
                                                oWrite.WriteElementString("BGColor01", oCo.m_colorBackground1.ToString());
                                                oWrite.WriteElementString("BGColor02", oCo.m_colorBackground2.ToString());
                                                oWrite.WriteElementString("Color_Solid", oCo.m_bColor_Solid == true ? "true" : "false");
                                                oWrite.WriteElementString("Color_Linear", oCo.m_bColor_Linear == true ? "true" : "false");
                                                oWrite.WriteEndElement();

                                            }

                                            // This closes <lines>. Texts and images follow,
                                            // written whatever the Apply checkboxes say.
                                            oWrite.WriteEndElement();
                                            // </line>
                                            // </lines>
                                        }

                                        //write all texts
                                        // <texts>

                                        oWrite.WriteStartElement("texts");
                                        // <text>

                                        nTemp = 0;
                                        // Every text box is written, including empty ones. nTemp
                                        // tracks the array index so IsTemplate can be matched
                                        // against nTemplateText.
                                        foreach (MyTextControl oCo in ArrayTexts)
                                        {
                                            // This changes the live canvas as well as the file: an
                                            // empty text box is hidden before its visibility is
                                            // written, so it is stored as invisible.
                                            if (oCo.TheTextBox.Text.Length < 1)
                                            {
                                                oCo.Visibility = Visibility.Hidden;
                                            }
                                            oWrite.WriteStartElement("text");
                                            // Exactly one text, the focused one, is marked as the
                                            // template. If none had focus, all are "false".
                                            oWrite.WriteElementString("IsTemplate", nTemp.Equals(nTemplateText) == true ? "true" : "false");
                                            // The empty check above has already run, so an empty
                                            // box always stores "false" here, whatever its
                                            // visibility was before.
                                            oWrite.WriteElementString("Visibility", oCo.Visibility.Equals(Visibility.Visible) == true ? "true" : "false");
                                            oWrite.WriteElementString("CenterX", oCo.m_bCenterX == true ? "true" : "false");
                                            oWrite.WriteElementString("PosX", oCo.m_PosXRel.ToString());
                                            oWrite.WriteElementString("PosY", oCo.m_PosYRel.ToString());
                                            oWrite.WriteElementString("RotationZ", oCo.m_ProjectionZ.ToString());
                                            oWrite.WriteElementString("ZIndex", oCo.m_nZIndex.ToString());
                                            // FixedWidth is a flag, and Width is written beside it
                                            // whatever the flag says.
                                            oWrite.WriteElementString("FixedWidth", oCo.m_bFixedWidth == true ? "true" : "false");
                                            oWrite.WriteElementString("Width", oCo.m_WidthRel.ToString());
                                            // ShowBG and ShowBorder pair the flags
                                            // m_bcolorBackground and m_bcolorBorder with their
                                            // colors. BorderRadius further down is taken from
                                            // m_dStrokeRadius.
                                            oWrite.WriteElementString("ShowBG", oCo.m_bcolorBackground == true ? "true" : "false");
                                            oWrite.WriteElementString("BGColor", oCo.m_colorBackground.ToString());
                                            oWrite.WriteElementString("ShowBorder", oCo.m_bcolorBorder == true ? "true" : "false");
                                            oWrite.WriteElementString("BorderThickness", oCo.m_dBorderThickness.ToString());
                                            oWrite.WriteElementString("BorderColor", oCo.m_colorBorder.ToString());
                                            oWrite.WriteElementString("BorderRadius", oCo.m_dStrokeRadius.ToString());
                                            // Shadow depth, blur radius, direction and color are
                                            // written even when ShowShadow is false, so these
                                            // values stay in the file while the shadow is off.
                                            oWrite.WriteElementString("ShowShadow", oCo.m_bShowShadow == true ? "true" : "false");
                                            oWrite.WriteElementString("ShadowDepth", oCo.m_dShadowDepth.ToString());
                                            oWrite.WriteElementString("ShadowBlurRadius", oCo.m_dBlurRadius.ToString());
                                            oWrite.WriteElementString("ShadowDirection", oCo.m_dShadowDirection.ToString());
                                            oWrite.WriteElementString("ShadowColor", oCo.m_ShadowColor.ToString());
                                            // The text mirror group has seven numeric values.
                                            // MirrorPosX exists only for texts, and the image
                                            // mirror group below has no such element.
                                            oWrite.WriteElementString("ShowMirror", oCo.m_bShowMirror == true ? "true" : "false");
                                            oWrite.WriteElementString("MirrorAngle", oCo.m_dMirrorAngle.ToString());
                                            oWrite.WriteElementString("MirrorHeight", oCo.m_dMirrorHeight.ToString());
                                            oWrite.WriteElementString("MirrorDistance", oCo.m_dMirrorDistance.ToString());
                                            oWrite.WriteElementString("MirrorPosX", oCo.m_dMirrorPosX.ToString());
                                            oWrite.WriteElementString("MirrorStrength", oCo.m_dMirrorStrength.ToString());
                                            oWrite.WriteElementString("MirrorGradientStop01", oCo.m_dMirrorGradientStop01.ToString());
                                            oWrite.WriteElementString("MirrorGradientStop02", oCo.m_dMirrorGradientStop02.ToString());

                                            // Real text content is stored only for the focused box
                                            // and only when content transfer is ticked. Every
                                            // other box gets the placeholder below.
                                            if (CheckApply_TextBox_Content.IsChecked.Value && oCo.m_bHasFocus)
                                            {
                                                // Example: with content transfer ticked and text 1
                                                // focused, text 1 stores its GetText result and
                                                // every other text stores the placeholder. With it
                                                // unticked, every text stores the placeholder,
                                                // focused or not.
                                                oWrite.WriteElementString("Text", oCo.GetText());
                                            }
                                            else
                                            {
                                                // The placeholder is also written for boxes that
                                                // were just hidden as empty.
                                                oWrite.WriteElementString("Text", "Hier Text einfügen");
                                            }
                                            
                                            
                                            oWrite.WriteElementString("FontSize", oCo.m_dFontSizeRel.ToString());
                                            // Bold, italic and underline are three independent
                                            // flags.
                                            oWrite.WriteElementString("Font_Bold", oCo.m_bFont_Bold == true ? "true" : "false");
                                            oWrite.WriteElementString("Font_Italic", oCo.m_bFont_Italic == true ? "true" : "false");
                                            oWrite.WriteElementString("Font_Underline", oCo.m_bFont_Underline == true ? "true" : "false");
                                            oWrite.WriteElementString("Font_TextAlignment", oCo.m_Font_TextAlignment.ToString()); // zentriert, linksbuendig, rechtsbuendig
                                            oWrite.WriteElementString("Font_Family", oCo.m_strFont_Family);
                                            // Both font colors are written, along with the
                                            // Font_Color_Solid and Font_Color_Linear flags and the
                                            // four gradient coordinates, whichever flag is set.
                                            oWrite.WriteElementString("Font_Color", oCo.m_Font_Color.ToString());
                                            oWrite.WriteElementString("Font_Color2", oCo.m_Font_Color2.ToString());
                                            oWrite.WriteElementString("Font_Color_Solid", oCo.m_bFont_Color_Solid == true ? "true" : "false");
                                            oWrite.WriteElementString("Font_Color_Linear", oCo.m_bFont_Color_Linear == true ? "true" : "false");
                                            oWrite.WriteElementString("FontLinearGradientStartX", oCo.m_FontLinearGradientStartX.ToString());
                                            oWrite.WriteElementString("FontLinearGradientStartY", oCo.m_FontLinearGradientStartY.ToString());
                                            oWrite.WriteElementString("FontLinearGradientEndX", oCo.m_FontLinearGradientEndX.ToString());
                                            oWrite.WriteElementString("FontLinearGradientEndY", oCo.m_FontLinearGradientEndY.ToString());
                                            // This closes one <text>. nTemp is then incremented so
                                            // the next box compares its own index with
                                            // nTemplateText.
                                            oWrite.WriteEndElement();
                                            // </text>

                                            nTemp++;
                                        }

                                        // This closes <texts>. An empty ArrayTexts still produces
                                        // an empty <texts> element.
                                        oWrite.WriteEndElement();
                                        // </texts>


                                        //write all images
                                        // <images>
                                        oWrite.WriteStartElement("images");
                                        // <image>

                                        nTemp = 0;
                                        // Images follow the same index scheme as texts. nTemp is
                                        // the array index compared with nTemplateImage.
                                        foreach (MyImageControl oCo in ArrayImages)
                                        {


                                            // Unlike rectangles and lines, images are always
                                            // written in a new file, whatever CheckApply_Images
                                            // says.
                                            oWrite.WriteStartElement("image");
                                            // This is the same index comparison as for texts. With
                                            // nTemplateImage at -1, every image stores "false".
                                            oWrite.WriteElementString("IsTemplate", nTemp.Equals(nTemplateImage) == true ? "true" : "false");
                                            oWrite.WriteElementString("Visibility", oCo.Visibility.Equals(Visibility.Visible) == true ? "true" : "false");
                                            oWrite.WriteElementString("CenterX", oCo.m_bCenterX == true ? "true" : "false");
                                            // Images store CenterY as well as CenterX. Texts and
                                            // rectangles store only CenterX.
                                            oWrite.WriteElementString("CenterY", oCo.m_bCenterY == true ? "true" : "false");
                                                                                       
                                            oWrite.WriteElementString("Width", oCo.m_WidthRel.ToString());
                                            // KeepImageRatio sits between Width and Height. The
                                            // merge branch matches it by name, so its position
                                            // matters only in newly written files.
                                            oWrite.WriteElementString("KeepImageRatio", oCo.m_bKeepImageRatio == true ? "true" : "false");
                                            oWrite.WriteElementString("Height", oCo.m_HeightRel.ToString());
                                            oWrite.WriteElementString("PosX", oCo.m_PosXRel.ToString());
                                            oWrite.WriteElementString("PosY", oCo.m_PosYRel.ToString());
                                            oWrite.WriteElementString("RotationZ", oCo.m_ProjectionZ.ToString());
                                            oWrite.WriteElementString("ZIndex", oCo.m_nZIndex.ToString());
                                            // SkewX and SkewY exist per image here. For the date
                                            // grid, skew comes from up/down inputs instead.
                                            oWrite.WriteElementString("SkewX", oCo.m_dSkewX.ToString());
                                            oWrite.WriteElementString("SkewY", oCo.m_dSkewY.ToString());
                                            oWrite.WriteElementString("ShowStroke", oCo.m_bShowStroke == true ? "true" : "false");
                                            oWrite.WriteElementString("StrokeThickness", oCo.m_dStrokeThickness.ToString());
                                            // StrokeDistance exists only for images. Rectangles
                                            // store stroke thickness, radius and color but no
                                            // distance.
                                            oWrite.WriteElementString("StrokeDistance", oCo.m_dStrokeDistance.ToString());
                                            oWrite.WriteElementString("StrokeRadius", oCo.m_dStrokeRadius.ToString());
                                            oWrite.WriteElementString("StrokeColor", oCo.m_StrokeColor.ToString());

                                            // The frame group stores a flag, a distance and the
                                            // frame image as a plain name string.
                                            oWrite.WriteElementString("ShowFrame", oCo.m_bShowFrame == true ? "true" : "false");
                                            oWrite.WriteElementString("FrameDistance", oCo.m_dFrameDistance.ToString());
                                            oWrite.WriteElementString("FrameImage", oCo.m_strFrameImage);

                                            oWrite.WriteElementString("ShowShadow", oCo.m_bShowShadow == true ? "true" : "false");
                                            oWrite.WriteElementString("ShadowDepth", oCo.m_dShadowDepth.ToString());
                                            oWrite.WriteElementString("ShadowBlurRadius", oCo.m_dBlurRadius.ToString());
                                            oWrite.WriteElementString("ShadowDirection", oCo.m_dShadowDirection.ToString());
                                            oWrite.WriteElementString("ShadowColor", oCo.m_ShadowColor.ToString());
                                            oWrite.WriteElementString("ShowMirror", oCo.m_bShowMirror == true ? "true" : "false");
                                            oWrite.WriteElementString("MirrorAngle", oCo.m_dMirrorAngle.ToString());
                                            oWrite.WriteElementString("MirrorHeight", oCo.m_dMirrorHeight.ToString());
                                            oWrite.WriteElementString("MirrorDistance", oCo.m_dMirrorDistance.ToString());
                                            oWrite.WriteElementString("MirrorStrength", oCo.m_dMirrorStrength.ToString());
                                            oWrite.WriteElementString("MirrorGradientStop01", oCo.m_dMirrorGradientStop01.ToString());
                                            oWrite.WriteElementString("MirrorGradientStop02", oCo.m_dMirrorGradientStop02.ToString());
                                            // ShowOpacity pairs a flag with m_nOpacity, which is
                                            // stored through ToString.
                                            oWrite.WriteElementString("ShowOpacity", oCo.m_bOpacity == true ? "true" : "false");
                                            oWrite.WriteElementString("OpacityValue", oCo.m_nOpacity.ToString());
                                            // The opacity mask stores two gradient stops, two
                                            // radii and a gradient origin. The origin elements
                                            // keep a leading "d" in their element names, unlike
                                            // the other names in this group.
                                            oWrite.WriteElementString("ShowOpacityMask", oCo.m_bShowOpacityMask == true ? "true" : "false");
                                            oWrite.WriteElementString("OpacityMaskGradientStop01", oCo.m_dOpacityMaskGradientStop01.ToString());
                                            oWrite.WriteElementString("OpacityMaskGradientStop02", oCo.m_dOpacityMaskGradientStop02.ToString());
                                            oWrite.WriteElementString("OpacityMaskRadiusX", oCo.m_dOpacityMaskRadiusX.ToString());
                                            oWrite.WriteElementString("OpacityMaskRadiusY", oCo.m_dOpacityMaskRadiusY.ToString());
                                            oWrite.WriteElementString("dOpacityGradientOriginX", oCo.m_dOpacityGradientOriginX.ToString());
                                            oWrite.WriteElementString("dOpacityGradientOriginY", oCo.m_dOpacityGradientOriginY.ToString());
                                            oWrite.WriteElementString("ShowOpacityBrushImage", oCo.m_bShowOpacityBrushImage == true ? "true" : "false");
                                            // This holds the name of a built-in mask image.
                                            // OpacityBrushImageOwn below holds a user-supplied
                                            // one, and both are stored side by side.
                                            oWrite.WriteElementString("OpacityBrushImage", oCo.m_strOpacityBrushImage); // name of built-in-image

                                            oWrite.WriteElementString("OpacityBrushImageOwn", oCo.m_strOpacityBrushImageOwn); // name of own image

                                            // The transparent border group stores a flag and three
                                            // numeric values, each through ToString.
                                            oWrite.WriteElementString("ShowTransparentBorder", oCo.m_bShowTransparentBorder == true ? "true" : "false");
                                            oWrite.WriteElementString("TransparentBorder_Deepth", oCo.m_dTransparentBorder_Deepth.ToString());
                                            oWrite.WriteElementString("TransparentBorder_Abstufung", oCo.m_dTransparentBorder_Abstufung.ToString());
                                            oWrite.WriteElementString("TransparentBorder_Rundung", oCo.m_dTransparentBorder_Rundung.ToString());
                                            // This closes one <image>. After it, nTemp advances so
                                            // the next image is compared with nTemplateImage by
                                            // its own index.
                                            oWrite.WriteEndElement();
                                            // </image>

                                            nTemp++;
                                        } // end foreach

                                        // This closes <images>. The next WriteEndElement closes
                                        // <settings>, so any section added to the new-file branch
                                        // must be written before that call.
                                        oWrite.WriteEndElement();
                                        // </images>
                                        oWrite.WriteEndElement();
                                    }
                                    else
                                    {
                                        // The Apply checkboxes are read once here, so the merge
                                        // uses one consistent selection throughout.
                                        bool bAendernBG = CheckApply_Background.IsChecked.Value;
                                        bool bAendernDays = CheckApply_DataMatrix.IsChecked.Value;
                                        // CheckApply_TextBox and CheckApply_Images are read only
                                        // here, in the merge. The new-file branch ignores both and
                                        // always writes every text and image.
                                        bool bAendernTexte = CheckApply_TextBox.IsChecked.Value;
                                        bool bAendernBilder = CheckApply_Images.IsChecked.Value;
                                        bool bAendernMonats = CheckApply_MonthThumbs.IsChecked.Value;
                                        bool bAendernRechtecke = CheckApply_Rectangles.IsChecked.Value;
                                        bool bAendernLines = CheckApply_Lines.IsChecked.Value;

                                        // These record whether a section was found in the file.
                                        // Any ticked section still missing when </settings> is
                                        // reached is appended there. Texts, images and lines are
                                        // never appended this way.
                                        bool bBGexists = false;
                                        // bDaysExists, like bBGexists, turns true at the first
                                        // matching section found anywhere in the file, for example
                                        // inside any page. One existing section is enough to
                                        // suppress the append at </settings>.
                                        bool bDaysExists = false;
                                        bool bMonthThumbsExists = false;
                                        bool bRectanglesExists = false;
                                        // True means normal merge mode. False means the reader is
                                        // inside a skipped cover page, whose nodes are copied
                                        // verbatim.
                                        bool bCopy = true;

                                        // These are positions within each list in the file,
                                        // counted from -1, so the first child element gets index
                                        // 0.
                                        int nText = -1;
                                        // Each counter is incremented on its item's start tag
                                        // before any use. The first item in a list therefore maps
                                        // to array index 0, the second to 1, and so on.
                                        int nImage = -1;
                                        // nRectangle restarts at each <rectangles>. In a file with
                                        // one list per page, each page's first rectangle maps to
                                        // ArrayRectangles[0].
                                        int nRectangle = -1;
                                        int nLine = -1;
                                        int nMonth = -1;



                                        // This streams the original node by node. Only elements,
                                        // text and end elements are handled, so comments,
                                        // whitespace and other node kinds are not carried over.
                                        while (oRead.Read())
                                        {                                            
                                            // Beyond whitespace and comments, the XML declaration,
                                            // CDATA sections and processing instructions also
                                            // match no case and are not written. Text held in a
                                            // CDATA section is therefore lost in the output.
                                            switch (oRead.NodeType)
                                            {

                                                // Start tags are handled in three modes: verbatim
                                                // inside a skipped cover page, suppressed inside a
                                                // replaced section, and echoed otherwise.
                                                case XmlNodeType.Element: // The node is an element.

                                                    // Inside a skipped cover page the original tags are
                                                    // reproduced unchanged.
                                                    if (!bCopy) // true am Schluss eines skipped pages, dann kopiert er wieder
                                                    {
                                                        // Only the element name is copied. Attributes on the
                                                        // original element are not read and are absent from
                                                        // the temp file.
                                                        oWrite.WriteStartElement(oRead.Name);
                                                        // The reader produces no EndElement node for an
                                                        // empty element such as <Foo/>, so its end is
                                                        // written here at once. Without this, the writer
                                                        // would keep the element open and nest every
                                                        // following node inside it.
                                                        if (oRead.IsEmptyElement)
                                                        {
                                                            oWrite.WriteEndElement();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The start tag is written before the flags below
                                                        // are updated. This way the opening tag of a section
                                                        // being replaced, such as <background>, is still
                                                        // emitted, and only its children are suppressed.
                                                        if (!(bBackground || bDays || bText || bImage || bMonthThumb || bLine || bRectangle))
                                                        {
                                                            oWrite.WriteStartElement(oRead.Name);
                                                            // This is the same empty-element rule as in copy
                                                            // mode. An element written and closed here with no
                                                            // content comes out as a self-closing tag.
                                                            if (oRead.IsEmptyElement)
                                                            {
                                                                oWrite.WriteEndElement();
                                                            }
                                                        }

                                                        // When settings are not applied to the cover, a page
                                                        // element named "page_<x>_0" switches to verbatim
                                                        // copy until its end tag. Names that do not split
                                                        // into exactly three parts are treated normally.
                                                        if (CheckApply_2Cover.IsChecked.Value == false && oRead.Name.Contains("page_")) // nur bei Yearly-Kalendern bedeutsam, alle Einstellungen am Cover auslassen für Folgeseite
                                                        {
                                                            // The try covers only the name parsing. A message is
                                                            // shown on failure, and the element then continues
                                                            // through the normal checks below.
                                                            try
                                                            {
                                                                string strPage = oRead.Name;
                                                                // Example: "page_3_0" splits into "page", "3" and
                                                                // "0", three parts ending in "0", so it is treated
                                                                // as the cover. "page_3_1" ends in "1" and is merged
                                                                // normally, and "page_3" gives two parts and is
                                                                // ignored here.
                                                                string[] substrings = strPage.Split('_');                                                                
                                                                int erg = substrings.Length;
                                                                // A name with four or more parts, such as
                                                                // "page_1_2_0", fails this test and is merged like
                                                                // any other element.
                                                                if (erg.Equals(3))
                                                                {
                                                                    // Contains matches the text anywhere in the name, so
                                                                    // a name like "xpage_2_0" also splits into three
                                                                    // parts ending in "0" and counts as a cover.
                                                                    if (substrings[2].Equals("0")) // Coverseite bei Änderung auslassen
                                                                    {
                                                                        // The cover's own start tag is written here only when
                                                                        // a section flag suppressed the merge-mode write
                                                                        // above. Setting bCopy afterwards ensures the matching
                                                                        // end tag is written in copy mode.
                                                                        if (bBackground || bDays || bText || bImage || bMonthThumb || bLine || bRectangle)
                                                                        {
                                                                            oWrite.WriteStartElement(oRead.Name);
                                                                        }
                                                                        bCopy = false; // überspringen von kopieren
                                                                        // This leaves the switch case early, so the cover
                                                                        // element itself does not set any section flag or
                                                                        // strPrevName.
                                                                        break; // aktuelle Seite wird nicht in Schreibedatei kopiert             
                                                                    } // end if
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                // A parse problem with a page name is reported, and
                                                                // the element is then handled as an ordinary one.
                                                                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Ausnahme bei SetVorgaben getPage:\n" + ex.Message);
                                                            }
                                                        }

                                                        // A section is only entered for replacement when its
                                                        // Apply box is ticked. Otherwise its values fall
                                                        // through to the verbatim copy at the end of the
                                                        // text branch.
                                                        if (oRead.Name.Equals("background") && bAendernBG)
                                                        {
                                                            // bBGexists records that an existing <background> is
                                                            // being rewritten, which suppresses the full append
                                                            // at </settings>.
                                                            bBackground = true;
                                                            bBGexists = true;
                                                        }
                                                        else if (oRead.Name.Equals("days") && bAendernDays)
                                                        {
                                                            // bDaysExists plays the same role for <days>.
                                                            // Without it, a second <days> would be appended even
                                                            // though one was rewritten.
                                                            bDays = true;
                                                            bDaysExists = true;
                                                        }
                                                        else if (oRead.Name.Equals("texts"))
                                                        {
                                                            // The counter is reset for every <texts> list, even
                                                            // when texts are not applied. This keeps indices per
                                                            // list, for example per page.
                                                            nText = -1;
                                                        }
                                                        else if (oRead.Name.Equals("text") && bAendernTexte)
                                                        {
                                                            // Only the text at the template's array index is
                                                            // replaced. Other texts are copied unchanged,
                                                            // including their placeholder or stored content.
                                                            nText++;

                                                            // Because nText restarts in every <texts> list, the
                                                            // template is applied at the same index in each
                                                            // list. Example: with nTemplateText 2, the third
                                                            // <text> of every list is rewritten and the first
                                                            // and second are copied.
                                                            if (nTemplateText.Equals(nText))
                                                            {
                                                                // bText stays set until </text>. All children of
                                                                // this one text are rewritten from the template, and
                                                                // none of their original tags are echoed.
                                                                bText = true;
                                                            }
                                                        }
                                                        else if (oRead.Name.Equals("images") && bAendernBilder)
                                                        {
                                                            // Image indices restart at -1 for each <images>
                                                            // list, as with texts.
                                                            nImage = -1;
                                                        }
                                                        else if (oRead.Name.Equals("image") && bAendernBilder)
                                                        {
                                                            // Only the image at the focused image's index is
                                                            // overwritten.
                                                            nImage++;
                                                            // nImage is reset only while images are applied.
                                                            // With bAendernBilder false, neither image branch
                                                            // runs and the counter is not used.
                                                            if (nTemplateImage.Equals(nImage))
                                                            {
                                                                // bImage stays set until </image>. Every child of
                                                                // the matching image is then rewritten from the
                                                                // focused image.
                                                                bImage = true;
                                                            }
                                                        }
                                                        else if (oRead.Name.Equals("rectangles") && bAendernRechtecke)
                                                        {
                                                            // Unlike texts and images, every rectangle in a
                                                            // ticked section is replaced. The n-th <rectangle>
                                                            // in the file takes its values from the n-th
                                                            // control.
                                                            nRectangle = -1;
                                                            bRectanglesExists = true;
                                                        }
                                                        else if (oRead.Name.Equals("rectangle") && bAendernRechtecke)
                                                        {
                                                            // bRectangle stays set until </rectangle>. The index
                                                            // selects the array element used for all its
                                                            // children.
                                                            bRectangle = true;
                                                            // Every rectangle is flagged. The counter then
                                                            // selects which control's values fill its children.
                                                            nRectangle++;
                                                        }
                                                        else if (oRead.Name.Equals("MonthThumbs") && bAendernMonats)
                                                        {
                                                            nMonth = -1;
                                                            // bMonthThumbsExists is set only while thumbnails
                                                            // are applied. It matters only for the append at
                                                            // </settings>, which runs under the same condition.
                                                            bMonthThumbsExists = true;
                                                        }
                                                        else if (oRead.Name.Equals("MonthThumb") && bAendernMonats)
                                                        {
                                                            // Every month thumbnail is replaced by position. The
                                                            // n-th <MonthThumb> maps to ArrayMonthThumbs[n].
                                                            bMonthThumb = true;
                                                            // Example: the third <MonthThumb> in a list raises
                                                            // nMonth to 2 and takes its styling from
                                                            // ArrayMonthThumbs[2].
                                                            nMonth++;

                                                        }
                                                        else if (oRead.Name.Equals("lines") && bAendernLines)
                                                        {
                                                            // Unlike rectangles and month thumbnails, nothing
                                                            // records that a <lines> list was found, because
                                                            // lines are never appended.
                                                            nLine = -1;

                                                        }
                                                        else if (oRead.Name.Equals("line") && bAendernLines)
                                                        {
                                                            // Lines are also replaced positionally. A missing
                                                            // <lines> list is not appended at </settings>.
                                                            bLine = true;
                                                            nLine++;
                                                        }
                                                        // Set for every element, including section and list
                                                        // elements. The next text node is therefore
                                                        // interpreted against the innermost element that was
                                                        // opened.
                                                        strPrevName = oRead.Name;
                                                        // An empty child inside a replaced section has no text
                                                        // node, so it is passed to the text branch from here.
                                                        if (oRead.IsEmptyElement && (bBackground || bDays || bText || bImage || bMonthThumb || bLine || bRectangle))
                                                        {
                                                            // goto case jumps into the Text branch with the
                                                            // reader still on the empty element, so oRead.Value
                                                            // is the empty string there. Example: <Color1/>
                                                            // inside a replaced background becomes a Color1
                                                            // element holding the current color.
                                                            goto case XmlNodeType.Text;
                                                        }
                                                    }                                                                                                       
                                                    // This break ends the Element case. An empty element
                                                    // sent on by goto case leaves the switch from the
                                                    // Text case instead.
                                                    break;


                                                // Text nodes trigger rewriting. An empty element,
                                                // such as <Color1/>, has no text node and is passed
                                                // here from the element branch.
                                                case XmlNodeType.Text:
                                                    // In copy mode the value is written inside the start
                                                    // tag that the element branch copied.
                                                    if (!bCopy)
                                                    {
                                                        // In a skipped cover page values are copied as they
                                                        // are.
                                                        oWrite.WriteString(oRead.Value);
                                                    }
                                                    else
                                                    {
                                                        // The first flag that is true decides which switch
                                                        // maps the value. The order of the tests is
                                                        // background, days, text, image, rectangle, month
                                                        // thumbnail, line.
                                                        if (bBackground)
                                                        {
                                                            // Each known child is re-emitted as a complete
                                                            // element with the current UI value. A child that is
                                                            // not listed writes nothing and is therefore dropped
                                                            // from the section.
                                                            switch (strPrevName)
                                                            {
                                                                // Only children present in the file are rewritten. A
                                                                // background child the file lacks, for example
                                                                // BG_BorderColor, is not added here, because only
                                                                // the append at </settings> writes a full section.
                                                                case "Color1":
                                                                    // The start tag of this child was suppressed in the
                                                                    // element branch, and its end tag is suppressed in
                                                                    // the end-element branch. This call is therefore the
                                                                    // only output for the child.
                                                                    oWrite.WriteElementString("Color1", m_colorBG01.ToString());
                                                                    break;
                                                                case "Color2":
                                                                    // If the same child appears twice in a section, both
                                                                    // copies are rewritten with the same current value.
                                                                    oWrite.WriteElementString("Color2", m_colorBG02.ToString());
                                                                    break;
                                                                case "Solid":
                                                                    // Each of the five mode elements is rewritten from
                                                                    // its own radio button, so the stored flags follow
                                                                    // the current radio group.
                                                                    oWrite.WriteElementString("Solid", RadioBackgroundSolid.IsChecked.Value == true ? "true" : "false");
                                                                    break;
                                                                case "LinearGradient":
                                                                    oWrite.WriteElementString("LinearGradient", RadioBackgroundLinearGradient.IsChecked.Value == true ? "true" : "false");
                                                                    break;
                                                                case "RadialGradient":
                                                                    oWrite.WriteElementString("RadialGradient", RadioBackgroundRadialGradient.IsChecked.Value == true ? "true" : "false");
                                                                    break;
                                                                case "LinearGradientStartX":
                                                                    oWrite.WriteElementString("LinearGradientStartX", LinearGradientStartX.Value.ToString());
                                                                    break;
                                                                case "LinearGradientStartY":
                                                                    oWrite.WriteElementString("LinearGradientStartY", LinearGradientStartY.Value.ToString());
                                                                    break;
                                                                case "LinearGradientEndX":
                                                                    oWrite.WriteElementString("LinearGradientEndX", LinearGradientEndX.Value.ToString());
                                                                    break;
                                                                case "LinearGradientEndY":
                                                                    oWrite.WriteElementString("LinearGradientEndY", LinearGradientEndY.Value.ToString());
                                                                    break;
                                                                case "RadialGradientCenterX":
                                                                    oWrite.WriteElementString("RadialGradientCenterX", RadialGradientCenterX.Value.ToString());
                                                                    break;
                                                                case "RadialGradientCenterY":
                                                                    oWrite.WriteElementString("RadialGradientCenterY", RadialGradientCenterY.Value.ToString());
                                                                    break;
                                                                case "RadialGradientRadiusX":
                                                                    oWrite.WriteElementString("RadialGradientRadiusX", RadialGradientRadiusX.Value.ToString());
                                                                    break;
                                                                case "RadialGradientRadiusY":
                                                                    oWrite.WriteElementString("RadialGradientRadiusY", RadialGradientRadiusY.Value.ToString());
                                                                    break;
                                                                case "BackgroundImage":
                                                                    oWrite.WriteElementString("BackgroundImage", RadioBackgroundImage.IsChecked.Value == true ? "true" : "false");
                                                                    break;
                                                                case "BackgroundPattern":
                                                                    oWrite.WriteElementString("BackgroundPattern", RadioBackgroundPattern.IsChecked.Value == true ? "true" : "false");
                                                                    break;
                                                                case "BackgroundPatternImage":
                                                                    // The pattern image name is written as the raw field
                                                                    // value, as in the new-file branch.
                                                                    oWrite.WriteElementString("BackgroundPatternImage", m_strBGpatternImage);
                                                                    break;
                                                                case "BGImageTransparenz":
                                                                    oWrite.WriteElementString("BGImageTransparenz", BGImageTransparenz.Value.ToString());
                                                                    break;
                                                                case "BGImagePosX":
                                                                    oWrite.WriteElementString("BGImagePosX", SliderBGImageSectionH.Value.ToString());
                                                                    break;
                                                                case "BGImagePosY":
                                                                    oWrite.WriteElementString("BGImagePosY", SliderBGImageSectionV.Value.ToString());
                                                                    break;
                                                                case "BackgroundBorder":
                                                                    oWrite.WriteElementString("BackgroundBorder", CheckBackgroundBorder.IsChecked.Value == true ? "true" : "false");
                                                                    break;
                                                                case "BG_BorderWidth":
                                                                    oWrite.WriteElementString("BG_BorderWidth", UpDownBG_BorderWidth.Value.ToString()); ;
                                                                    break;
                                                                case "BG_BorderColor":
                                                                    oWrite.WriteElementString("BG_BorderColor", m_colorBG_Border.ToString());
                                                                    break;

                                                            }
                                                        }
                                                        // <days>
                                                        else if (bDays)
                                                        {
                                                            // Values for the date grid come partly from input
                                                            // controls and partly from the date control fields.
                                                            // This mirrors exactly the sources used when writing
                                                            // a new file.
                                                            switch (strPrevName)
                                                            {
                                                                case "PosX":
                                                                    // Position, rotation, skew, column and row values
                                                                    // are rewritten from the up/down inputs, the same
                                                                    // sources as in a new file.
                                                                    oWrite.WriteElementString("PosX", UpDownDaysPosX.Value.ToString());
                                                                    break;
                                                                case "PosY":
                                                                    oWrite.WriteElementString("PosY", UpDownDaysPosY.Value.ToString());
                                                                    break;
                                                                case "ZIndex":
                                                                    // ZIndex is read from m_DateControl, while PosX,
                                                                    // PosY and RotationZ around it come from the up/down
                                                                    // inputs.
                                                                    oWrite.WriteElementString("ZIndex", m_DateControl.m_nZIndex.ToString());
                                                                    break;
                                                                case "RotationZ":
                                                                    oWrite.WriteElementString("RotationZ", UpDownDaysRotationZ.Value.ToString());
                                                                    break;
                                                                case "SkewX":
                                                                    oWrite.WriteElementString("SkewX", UpDownDaysSkewX.Value.ToString());
                                                                    break;
                                                                case "SkewY":
                                                                    oWrite.WriteElementString("SkewY", UpDownDaysSkewY.Value.ToString());
                                                                    break;
                                                                case "ColumnsWidth":
                                                                    oWrite.WriteElementString("ColumnsWidth", UpDownDaysColumns.Value.ToString());
                                                                    break;
                                                                case "Column1Width":
                                                                    oWrite.WriteElementString("Column1Width", UpDownDaysColumn1Width.Value.ToString());
                                                                    break;

                                                                case "AdditionalColumns":
                                                                    oWrite.WriteElementString("AdditionalColumns", UpDownDays_NumberOfZusatzspalten.Value.ToString());
                                                                    break;

                                                                case "RowsHeight":
                                                                    oWrite.WriteElementString("RowsHeight", UpDownDaysRows.Value.ToString());
                                                                    break;
                                                                case "CenterX":
                                                                    oWrite.WriteElementString("CenterX", m_DateControl.m_bCenterX == true ? "true" : "false");
                                                                    break;
                                                                case "Visibility":
                                                                    // Visibility here reflects the date control's show
                                                                    // flag, not the WPF Visibility of any control.
                                                                    oWrite.WriteElementString("Visibility", m_DateControl.m_bShow == true ? "true" : "false");
                                                                    break;
                                                                case "ShowDayNames":
                                                                    oWrite.WriteElementString("ShowDayNames", m_DateControl.m_bShowDayNames == true ? "true" : "false");
                                                                    break;

                                                                case "bDayNames_SeparateRowHeight":
                                                                    // The separate-row-height pair is rewritten from two
                                                                    // different sources: the flag from m_DateControl,
                                                                    // the height from UpDownDayNamesRowHeight.
                                                                    oWrite.WriteElementString("bDayNames_SeparateRowHeight", m_DateControl.m_bDayNames_SeparateRowHeight == true ? "true" : "false");
                                                                    break;
                                                                case "dDayNames_SeparateRowHeight":
                                                                    oWrite.WriteElementString("dDayNames_SeparateRowHeight", UpDownDayNamesRowHeight.Value.ToString());
                                                                    break;


                                                                case "DayNamesFont":
                                                                    oWrite.WriteElementString("DayNamesFont", m_DateControl.m_strFontFamilyDayNames);
                                                                    break;
                                                                case "DayNamesColor":
                                                                    oWrite.WriteElementString("DayNamesColor", m_DateControl.m_colorDayNames.ToString());
                                                                    break;
                                                                case "DayNamesSize":
                                                                    oWrite.WriteElementString("DayNamesSize", m_DateControl.m_dFontSizeDayNamesRel.ToString());
                                                                    break;
                                                                case "DayNamesBold":
                                                                    oWrite.WriteElementString("DayNamesBold", m_DateControl.m_bBoldDayNames == true ? "true" : "false");
                                                                    break;
                                                                case "DayNamesColor_LikeNumbers":
                                                                    oWrite.WriteElementString("DayNamesColor_LikeNumbers", m_DateControl.m_bDayNamesColor_LikeNumbers == true ? "true" : "false");
                                                                    break;

                                                                case "DayNames_SeparateColors":
                                                                    oWrite.WriteElementString("DayNames_SeparateColors", m_DateControl.m_bDayNames_SeparateColors == true ? "true" : "false");
                                                                    break;
                                                                case "colorDayNames_MO":
                                                                    oWrite.WriteElementString("colorDayNames_MO", m_DateControl.m_colorDayNames_MO.ToString());
                                                                    break;
                                                                case "colorDayNames_DI":
                                                                    oWrite.WriteElementString("colorDayNames_DI", m_DateControl.m_colorDayNames_DI.ToString());
                                                                    break;
                                                                case "colorDayNames_MI":
                                                                    oWrite.WriteElementString("colorDayNames_MI", m_DateControl.m_colorDayNames_MI.ToString());
                                                                    break;
                                                                case "colorDayNames_DO":
                                                                    oWrite.WriteElementString("colorDayNames_DO", m_DateControl.m_colorDayNames_DO.ToString());
                                                                    break;
                                                                case "colorDayNames_FR":
                                                                    oWrite.WriteElementString("colorDayNames_FR", m_DateControl.m_colorDayNames_FR.ToString());
                                                                    break;
                                                                case "colorDayNames_SA":
                                                                    oWrite.WriteElementString("colorDayNames_SA", m_DateControl.m_colorDayNames_SA.ToString());
                                                                    break;
                                                                case "colorDayNames_SO":
                                                                    oWrite.WriteElementString("colorDayNames_SO", m_DateControl.m_colorDayNames_SO.ToString());
                                                                    break;

                                                                case "WorkingDaysFont":
                                                                    oWrite.WriteElementString("WorkingDaysFont", m_DateControl.m_strFontFamilyWorkingDays);
                                                                    break;
                                                                case "WorkingDaysColor":
                                                                    oWrite.WriteElementString("WorkingDaysColor", m_DateControl.m_colorWorkingDays.ToString());
                                                                    break;
                                                                case "WorkingDaysSize":
                                                                    oWrite.WriteElementString("WorkingDaysSize", m_DateControl.m_dFontSizeWorkingDaysRel.ToString());
                                                                    break;
                                                                case "WorkingDaysBold":
                                                                    oWrite.WriteElementString("WorkingDaysBold", m_DateControl.m_bBoldWorkingDays == true ? "true" : "false");
                                                                    break;
                                                                case "WeekNumbersShow":
                                                                    oWrite.WriteElementString("WeekNumbersShow", m_DateControl.m_bShowWeekNumbers == true ? "true" : "false");
                                                                    break;
                                                                case "WeekNumbersFont":
                                                                    oWrite.WriteElementString("WeekNumbersFont", m_DateControl.m_strFontFamilyWeekNumbers);
                                                                    break;
                                                                case "WeekNumbersColor":
                                                                    oWrite.WriteElementString("WeekNumbersColor", m_DateControl.m_colorWeekNumbers.ToString());
                                                                    break;
                                                                case "WeekNumbersSize":
                                                                    oWrite.WriteElementString("WeekNumbersSize", m_DateControl.m_dFontSizeWeekNumbersRel.ToString());
                                                                    break;
                                                                case "WeekNumbersBold":
                                                                    oWrite.WriteElementString("WeekNumbersBold", m_DateControl.m_bBoldWeekNumbers == true ? "true" : "false");
                                                                    break;
                                                                case "WeekNumbersPosition":
                                                                    oWrite.WriteElementString("WeekNumbersPosition", m_DateControl.m_strWeekNumbersPosition);
                                                                    break;
                                                                case "FreeDaysColor":
                                                                    oWrite.WriteElementString("FreeDaysColor", m_DateControl.m_colorFreeDays.ToString());
                                                                    break;
                                                                case "SchoolHolidaysColor":
                                                                    oWrite.WriteElementString("SchoolHolidaysColor", m_DateControl.m_colorSchoolHolidays.ToString());
                                                                    break;
                                                                case "SpecialDaysColor":
                                                                    oWrite.WriteElementString("SpecialDaysColor", m_DateControl.m_colorSpecialDays.ToString());
                                                                    break;
                                                                case "SaturdaysAsFreedays":
                                                                    oWrite.WriteElementString("SaturdaysAsFreedays", m_DateControl.m_bSaturdaysAsFreedays == true ? "true" : "false");
                                                                    break;
                                                                case "SundaysAsFreedays":
                                                                    oWrite.WriteElementString("SundaysAsFreedays", m_DateControl.m_bSundaysAsFreedays == true ? "true" : "false");
                                                                    break;
                                                                case "Layout":
                                                                    oWrite.WriteElementString("Layout", m_DateControl.m_nLayout.ToString());
                                                                    break;
                                                                case "Split":
                                                                    // Split is rewritten from m_DateControl, while the
                                                                    // 02 elements that follow are read from
                                                                    // m_DateControl02.
                                                                    oWrite.WriteElementString("Split", m_DateControl.m_bSplit == true ? "true" : "false");
                                                                    break;
                                                                // Values for the second date control are taken from
                                                                // m_DateControl02 even though they live inside
                                                                // <days>.
                                                                case "PosX02":
                                                                    oWrite.WriteElementString("PosX02", m_DateControl02.m_PosXRel.ToString());
                                                                    break;
                                                                case "PosY02":
                                                                    oWrite.WriteElementString("PosY02", m_DateControl02.m_PosYRel.ToString());
                                                                    break;
                                                                case "ZIndex02":
                                                                    oWrite.WriteElementString("ZIndex02", m_DateControl02.m_nZIndex.ToString());
                                                                    break;
                                                                case "RotationZ02":
                                                                    oWrite.WriteElementString("RotationZ02", m_DateControl02.m_ProjectionZ.ToString());
                                                                    break;
                                                                case "CenterX02":
                                                                    oWrite.WriteElementString("CenterX02", m_DateControl02.m_bCenterX == true ? "true" : "false");
                                                                    break;

                                                                case "TextBelowDays":
                                                                    oWrite.WriteElementString("TextBelowDays", m_DateControl.m_bTextBelowDays == true ? "true" : "false");
                                                                    break;
                                                                case "TextBelowDaysSize":
                                                                    oWrite.WriteElementString("TextBelowDaysSize", m_DateControl.m_dFontSizeTextBelowDaysRel.ToString());
                                                                    break;
                                                                case "TextBelowDays_Scale":
                                                                    oWrite.WriteElementString("TextBelowDays_Scale", m_DateControl.m_dTextBelowDays_Scale.ToString());
                                                                    break;
                                                                case "TextBelowDays_FontColorSeparate":
                                                                    oWrite.WriteElementString("TextBelowDays_FontColorSeparate", m_DateControl.m_bTextBelowDays_FontColorSeparate == true ? "true" : "false");
                                                                    break;
                                                                case "colorTextBelowDays_FontColorSeparate":
                                                                    oWrite.WriteElementString("colorTextBelowDays_FontColorSeparate", m_DateControl.m_colorTextBelowDays_FontColorSeparate.ToString());
                                                                    break;

                                                                case "ShowMatrixBorder":
                                                                    // ShowMatrixBorder and ShowMatrixBackground are read
                                                                    // from checkboxes and the thickness and radius from
                                                                    // up/down inputs, exactly as in the new-file branch.
                                                                    oWrite.WriteElementString("ShowMatrixBorder", CheckMatrixBorder.IsChecked.Value == true ? "true" : "false");
                                                                    break;
                                                                case "MatrixBorderThickness":
                                                                    oWrite.WriteElementString("MatrixBorderThickness", UpDownMatrixBorderThickness.Value.ToString());
                                                                    break;
                                                                case "MatrixBorderRadius":
                                                                    oWrite.WriteElementString("MatrixBorderRadius", UpDownMatrixBorderRadius.Value.ToString());
                                                                    break;
                                                                case "MatrixBorderColor":
                                                                    oWrite.WriteElementString("MatrixBorderColor", m_DateControl.m_colorBorder.ToString());
                                                                    break;

                                                                case "ShowMatrixBackground":
                                                                    oWrite.WriteElementString("ShowMatrixBackground", CheckMatrixBackground.IsChecked.Value == true ? "true" : "false");
                                                                    break;
                                                                case "MatrixBackgroundColor":
                                                                    oWrite.WriteElementString("MatrixBackgroundColor", m_DateControl.m_colorBackground.ToString());
                                                                    break;

                                                                case "ShowMatrixLinesH":
                                                                    oWrite.WriteElementString("ShowMatrixLinesH", m_DateControl.m_bShowLinesH == true ? "true" : "false");
                                                                    break;
                                                                case "MatrixLinesHThickness":
                                                                    oWrite.WriteElementString("MatrixLinesHThickness", m_DateControl.m_dLinesHThickness.ToString());
                                                                    break;
                                                                case "LinesH_Color_Solid":
                                                                    oWrite.WriteElementString("LinesH_Color_Solid", m_DateControl.m_bLinesH_Color_Solid == true ? "true" : "false");
                                                                    break;
                                                                case "LinesH_Color_Linear":
                                                                    oWrite.WriteElementString("LinesH_Color_Linear", m_DateControl.m_bLinesH_Color_Linear == true ? "true" : "false");
                                                                    break;
                                                                case "MatrixLinesHColor":
                                                                    oWrite.WriteElementString("MatrixLinesHColor", m_DateControl.m_colorLinesH.ToString());
                                                                    break;
                                                                case "MatrixLinesHColor2":
                                                                    oWrite.WriteElementString("MatrixLinesHColor2", m_DateControl.m_colorLinesH2.ToString());
                                                                    break;

                                                                case "ShowMatrixLinesV":
                                                                    oWrite.WriteElementString("ShowMatrixLinesV", m_DateControl.m_bShowLinesV == true ? "true" : "false");
                                                                    break;
                                                                case "MatrixLinesVThickness":
                                                                    oWrite.WriteElementString("MatrixLinesVThickness", m_DateControl.m_dLinesVThickness.ToString());
                                                                    break;
                                                                case "LinesV_Color_Solid":
                                                                    oWrite.WriteElementString("LinesV_Color_Solid", m_DateControl.m_bLinesV_Color_Solid == true ? "true" : "false");
                                                                    break;
                                                                case "LinesV_Color_Linear":
                                                                    oWrite.WriteElementString("LinesV_Color_Linear", m_DateControl.m_bLinesV_Color_Linear == true ? "true" : "false");
                                                                    break;
                                                                case "MatrixLinesVColor":
                                                                    oWrite.WriteElementString("MatrixLinesVColor", m_DateControl.m_colorLinesV.ToString());
                                                                    break;
                                                                case "MatrixLinesVColor2":
                                                                    oWrite.WriteElementString("MatrixLinesVColor2", m_DateControl.m_colorLinesV2.ToString());
                                                                    break;





                                                                // For a project file, unknown <days> elements are
                                                                // preserved with their stored value. In the default
                                                                // settings file they are dropped.
                                                                default:
                                                                    // bIsProjectXML is a parameter and does not change
                                                                    // during the run. Either every unknown <days> child
                                                                    // is kept, or every one is dropped.
                                                                    if (bIsProjectXML)
                                                                    {
                                                                        // strPrevName holds the unknown element's own name,
                                                                        // so it is rebuilt under that name with its stored
                                                                        // text. Example: a child Foo holding 12 comes out as
                                                                        // Foo holding 12, and an empty one is rebuilt with
                                                                        // an empty value.
                                                                        oWrite.WriteElementString(strPrevName, oRead.Value);
                                                                    }
                                                                    // Without the project flag this case writes nothing,
                                                                    // so the unknown element is missing from <days> in
                                                                    // the output.
                                                                    break;
                                                            }
                                                        }
                                                        else if (bText && nTemplateText > -1)
                                                        {
                                                            // The focused text box supplies all values.
                                                            // nTemplateText > -1 is checked above, so GetValue
                                                            // gets a real index.
                                                            MyTextControl oMytextC = (MyTextControl)ArrayTexts.GetValue(nTemplateText);
                                                            // Unlike <days>, this switch has no default case. A
                                                            // child of the template <text> that is not listed is
                                                            // dropped even in a project file.
                                                            switch (strPrevName)
                                                            {
                                                                // The replaced text always keeps its template mark.
                                                                case "IsTemplate":
                                                                    oWrite.WriteElementString("IsTemplate", "true");
                                                                    break; // Template
                                                                case "CenterX":
                                                                    oWrite.WriteElementString("CenterX", oMytextC.m_bCenterX == true ? "true" : "false");
                                                                    break;
                                                                case "Visibility":
                                                                    // Unlike the new-file branch, an empty template text
                                                                    // is not hidden first, so its visibility is stored
                                                                    // as the control currently shows it.
                                                                    oWrite.WriteElementString("Visibility", oMytextC.Visibility.Equals(Visibility.Visible) == true ? "true" : "false");
                                                                    break;
                                                                // This element is written only when the file already
                                                                // has it. The new-file branch never creates it.
                                                                case "IsFreeDaysTextField":
                                                                    oWrite.WriteElementString("IsFreeDaysTextField", oMytextC.m_bIsFreeDaysTextField == true ? "true" : "false");
                                                                    break;
                                                                case "PosX":
                                                                    oWrite.WriteElementString("PosX", oMytextC.m_PosXRel.ToString());
                                                                    break;
                                                                case "PosY":
                                                                    oWrite.WriteElementString("PosY", oMytextC.m_PosYRel.ToString());
                                                                    break;
                                                                case "RotationZ":
                                                                    oWrite.WriteElementString("RotationZ", oMytextC.m_ProjectionZ.ToString());
                                                                    break;
                                                                case "ZIndex":
                                                                    oWrite.WriteElementString("ZIndex", oMytextC.m_nZIndex.ToString());
                                                                    break;
                                                                case "FixedWidth":
                                                                    oWrite.WriteElementString("FixedWidth", oMytextC.m_bFixedWidth == true ? "true" : "false");
                                                                    break;
                                                                case "Width":
                                                                    oWrite.WriteElementString("Width", oMytextC.m_WidthRel.ToString());
                                                                    break;
                                                                case "ShowBG":
                                                                    oWrite.WriteElementString("ShowBG", oMytextC.m_bcolorBackground == true ? "true" : "false");
                                                                    break;
                                                                case "BGColor":
                                                                    oWrite.WriteElementString("BGColor", oMytextC.m_colorBackground.ToString());
                                                                    break;
                                                                case "ShowBorder":
                                                                    oWrite.WriteElementString("ShowBorder", oMytextC.m_bcolorBorder == true ? "true" : "false");
                                                                    break;
                                                                case "BorderThickness":
                                                                    oWrite.WriteElementString("BorderThickness", oMytextC.m_dBorderThickness.ToString());
                                                                    break;
                                                                case "BorderColor":
                                                                    oWrite.WriteElementString("BorderColor", oMytextC.m_colorBorder.ToString());
                                                                    break;
                                                                case "BorderRadius":
                                                                    // BorderRadius takes m_dStrokeRadius, the same field
                                                                    // the new-file branch uses for this element.
                                                                    oWrite.WriteElementString("BorderRadius", oMytextC.m_dStrokeRadius.ToString());
                                                                    break;
                                                                case "ShowShadow":
                                                                    oWrite.WriteElementString("ShowShadow", oMytextC.m_bShowShadow == true ? "true" : "false");
                                                                    break;
                                                                case "ShadowDepth":
                                                                    oWrite.WriteElementString("ShadowDepth", oMytextC.m_dShadowDepth.ToString());
                                                                    break;
                                                                case "ShadowBlurRadius":
                                                                    oWrite.WriteElementString("ShadowBlurRadius", oMytextC.m_dBlurRadius.ToString());
                                                                    break;
                                                                case "ShadowDirection":
                                                                    oWrite.WriteElementString("ShadowDirection", oMytextC.m_dShadowDirection.ToString());
                                                                    break;
                                                                case "ShadowColor":
                                                                    oWrite.WriteElementString("ShadowColor", oMytextC.m_ShadowColor.ToString());
                                                                    break;
                                                                case "ShowMirror":
                                                                    oWrite.WriteElementString("ShowMirror", oMytextC.m_bShowMirror == true ? "true" : "false");
                                                                    break;
                                                                case "MirrorAngle":
                                                                    oWrite.WriteElementString("MirrorAngle", oMytextC.m_dMirrorAngle.ToString());
                                                                    break;

                                                                case "MirrorHeight":
                                                                    oWrite.WriteElementString("MirrorHeight", oMytextC.m_dMirrorHeight.ToString());
                                                                    break;
                                                                case "MirrorDistance":
                                                                    oWrite.WriteElementString("MirrorDistance", oMytextC.m_dMirrorDistance.ToString());
                                                                    break;
                                                                case "MirrorPosX":
                                                                    oWrite.WriteElementString("MirrorPosX", oMytextC.m_dMirrorPosX.ToString());
                                                                    break;

                                                                case "MirrorStrength":
                                                                    oWrite.WriteElementString("MirrorStrength", oMytextC.m_dMirrorStrength.ToString());
                                                                    break;
                                                                case "MirrorGradientStop01":
                                                                    oWrite.WriteElementString("MirrorGradientStop01", oMytextC.m_dMirrorGradientStop01.ToString());
                                                                    break;
                                                                case "MirrorGradientStop02":
                                                                    oWrite.WriteElementString("MirrorGradientStop02", oMytextC.m_dMirrorGradientStop02.ToString());
                                                                    break;


                                                                // The content is overwritten only when content
                                                                // transfer is ticked. Otherwise the stored text is
                                                                // kept, apart from the free-days rule below.
                                                                case "Text":
                                                                    // CheckApply_TextBox_Content is read afresh for
                                                                    // every template <text>, unlike the section
                                                                    // checkboxes, which were read once before the loop.
                                                                    if (CheckApply_TextBox_Content.IsChecked.Value) // "true" Änderungen übernehmen
                                                                    {
                                                                        // With content transfer ticked, every rewritten
                                                                        // template <text> in every list receives the focused
                                                                        // box's text.
                                                                        oWrite.WriteElementString("Text", oMytextC.GetText());
                                                                    }
                                                                    else
                                                                    {
                                                                        // For the free-days text field the stored text
                                                                        // survives only if it equals the current text. A
                                                                        // differing value is reset to "Add Holidays".
                                                                        if (!oMytextC.m_bIsFreeDaysTextField) // IsvisibleLegendFF
                                                                        {
                                                                            // An ordinary text keeps its stored value, so the
                                                                            // wording of each list entry is kept while its
                                                                            // styling is updated.
                                                                            oWrite.WriteElementString("Text", oRead.Value);
                                                                        }
                                                                        else
                                                                        {


                                                                            string strTemp1 = oRead.Value;
                                                                            // Example: stored text "A" with current text "A"
                                                                            // keeps "A". Stored text "A" with current text "B"
                                                                            // writes the fixed replacement below instead.
                                                                            if (oMytextC.GetText().Equals(strTemp1))
                                                                            {

                                                                                oWrite.WriteElementString("Text", oRead.Value);
                                                                            }
                                                                            else
                                                                            {
                                                                                oWrite.WriteElementString("Text", "Add Holidays");
                                                                            }

                                                                        }

                                                                    }
                                                                    break;


                                                                case "FontSize":
                                                                    oWrite.WriteElementString("FontSize", oMytextC.m_dFontSizeRel.ToString());
                                                                    break;
                                                                case "Font_Bold":
                                                                    oWrite.WriteElementString("Font_Bold", oMytextC.m_bFont_Bold == true ? "true" : "false");
                                                                    break;
                                                                case "Font_Italic":
                                                                    oWrite.WriteElementString("Font_Italic", oMytextC.m_bFont_Italic == true ? "true" : "false");
                                                                    break;
                                                                case "Font_Underline":
                                                                    oWrite.WriteElementString("Font_Underline", oMytextC.m_bFont_Underline == true ? "true" : "false");
                                                                    break;
                                                                case "Font_TextAlignment": // zentriert, linksbuendig, rechtsbuendig
                                                                    oWrite.WriteElementString("Font_TextAlignment", oMytextC.m_Font_TextAlignment.ToString());
                                                                    break;
                                                                case "Font_Family":
                                                                    oWrite.WriteElementString("Font_Family", oMytextC.m_strFont_Family);
                                                                    break;
                                                                case "Font_Color":
                                                                    oWrite.WriteElementString("Font_Color", oMytextC.m_Font_Color.ToString());
                                                                    break;
                                                                case "Font_Color2":
                                                                    oWrite.WriteElementString("Font_Color2", oMytextC.m_Font_Color2.ToString());
                                                                    break;
                                                                case "Font_Color_Solid":
                                                                    oWrite.WriteElementString("Font_Color_Solid", oMytextC.m_bFont_Color_Solid == true ? "true" : "false");
                                                                    break;
                                                                case "Font_Color_Linear":
                                                                    oWrite.WriteElementString("Font_Color_Linear", oMytextC.m_bFont_Color_Linear == true ? "true" : "false");
                                                                    break;
                                                                case "FontLinearGradientStartX":
                                                                    oWrite.WriteElementString("FontLinearGradientStartX", oMytextC.m_FontLinearGradientStartX.ToString());
                                                                    break;
                                                                case "FontLinearGradientStartY":
                                                                    oWrite.WriteElementString("FontLinearGradientStartY", oMytextC.m_FontLinearGradientStartY.ToString());
                                                                    break;
                                                                case "FontLinearGradientEndX":
                                                                    oWrite.WriteElementString("FontLinearGradientEndX", oMytextC.m_FontLinearGradientEndX.ToString());
                                                                    break;
                                                                case "FontLinearGradientEndY":
                                                                    oWrite.WriteElementString("FontLinearGradientEndY", oMytextC.m_FontLinearGradientEndY.ToString());
                                                                    break;

                                                            } // end switch
                                                        }
                                                        else if (bImage && nTemplateImage > -1)
                                                        {
                                                            // The focused image supplies all values.
                                                            // nTemplateImage > -1 is guaranteed by the condition
                                                            // above.
                                                            MyImageControl oMyimageC = (MyImageControl)ArrayImages.GetValue(nTemplateImage);
                                                            // There is no default case here either, so unknown
                                                            // children of the template image are dropped.
                                                            switch (strPrevName)
                                                            {
                                                                // The replaced image keeps its template mark.
                                                                case "IsTemplate":
                                                                    oWrite.WriteElementString("IsTemplate", "true");
                                                                    break; // Template
                                                                case "Visibility":
                                                                    // Visibility is rewritten from the focused image's
                                                                    // current state. Hiding the template image therefore
                                                                    // stores "false" for the matching image in every
                                                                    // list.
                                                                    oWrite.WriteElementString("Visibility", oMyimageC.Visibility.Equals(Visibility.Visible)==true ? "true":"false");
                                                                    break;
                                                                case "CenterX":
                                                                    oWrite.WriteElementString("CenterX", oMyimageC.m_bCenterX == true ? "true" : "false");
                                                                    break;
                                                                case "CenterY":
                                                                    oWrite.WriteElementString("CenterY", oMyimageC.m_bCenterY == true ? "true" : "false");
                                                                    break;
                                                                case "KeepImageRatio":
                                                                    // KeepImageRatio is matched by name, so it is
                                                                    // rewritten wherever it appears among the image's
                                                                    // children.
                                                                    oWrite.WriteElementString("KeepImageRatio", oMyimageC.m_bKeepImageRatio == true ? "true" : "false");
                                                                    break;

                                                                case "Width":
                                                                    oWrite.WriteElementString("Width", oMyimageC.m_WidthRel.ToString());
                                                                    break;
                                                                case "Height":
                                                                    oWrite.WriteElementString("Height", oMyimageC.m_HeightRel.ToString());
                                                                    break;
                                                                case "PosX":
                                                                    oWrite.WriteElementString("PosX", oMyimageC.m_PosXRel.ToString());
                                                                    break;

                                                                case "PosY":
                                                                    oWrite.WriteElementString("PosY", oMyimageC.m_PosYRel.ToString());
                                                                    break;
                                                                case "RotationZ":
                                                                    oWrite.WriteElementString("RotationZ", oMyimageC.m_ProjectionZ.ToString());
                                                                    break;
                                                                case "ZIndex":
                                                                    oWrite.WriteElementString("ZIndex", oMyimageC.m_nZIndex.ToString());
                                                                    break;
                                                                case "SkewX":
                                                                    oWrite.WriteElementString("SkewX", oMyimageC.m_dSkewX.ToString());
                                                                    break;
                                                                case "SkewY":
                                                                    oWrite.WriteElementString("SkewY", oMyimageC.m_dSkewY.ToString());
                                                                    break;
                                                                case "ShowStroke":
                                                                    oWrite.WriteElementString("ShowStroke", oMyimageC.m_bShowStroke == true ? "true" : "false");
                                                                    break;
                                                                case "StrokeThickness":
                                                                    oWrite.WriteElementString("StrokeThickness", oMyimageC.m_dStrokeThickness.ToString());
                                                                    break;
                                                                case "StrokeDistance":
                                                                    oWrite.WriteElementString("StrokeDistance", oMyimageC.m_dStrokeDistance.ToString());
                                                                    break;
                                                                case "StrokeRadius":
                                                                    oWrite.WriteElementString("StrokeRadius", oMyimageC.m_dStrokeRadius.ToString());
                                                                    break;
                                                                case "StrokeColor":
                                                                    oWrite.WriteElementString("StrokeColor", oMyimageC.m_StrokeColor.ToString());
                                                                    break;

                                                                case "ShowFrame":
                                                                    oWrite.WriteElementString("ShowFrame", oMyimageC.m_bShowFrame == true ? "true" : "false");
                                                                    break;
                                                                case "FrameDistance":
                                                                    oWrite.WriteElementString("FrameDistance", oMyimageC.m_dFrameDistance.ToString());
                                                                    break;
                                                                case "FrameImage":
                                                                    // Only the file name of the frame image is stored.
                                                                    oWrite.WriteElementString("FrameImage", oMyimageC.m_strFrameImage); // dateiname
                                                                    break;

                                                                case "ShowShadow":
                                                                    oWrite.WriteElementString("ShowShadow", oMyimageC.m_bShowShadow == true ? "true" : "false");
                                                                    break;

                                                                case "ShadowDepth":
                                                                    oWrite.WriteElementString("ShadowDepth", oMyimageC.m_dShadowDepth.ToString());
                                                                    break;
                                                                case "ShadowBlurRadius":
                                                                    oWrite.WriteElementString("ShadowBlurRadius", oMyimageC.m_dBlurRadius.ToString());
                                                                    break;
                                                                case "ShadowDirection":
                                                                    oWrite.WriteElementString("ShadowDirection", oMyimageC.m_dShadowDirection.ToString());
                                                                    break;
                                                                case "ShadowColor":
                                                                    oWrite.WriteElementString("ShadowColor", oMyimageC.m_ShadowColor.ToString());
                                                                    break;
                                                                case "ShowMirror":
                                                                    oWrite.WriteElementString("ShowMirror", oMyimageC.m_bShowMirror == true ? "true" : "false");
                                                                    break;
                                                                case "MirrorAngle":
                                                                    oWrite.WriteElementString("MirrorAngle", oMyimageC.m_dMirrorAngle.ToString());
                                                                    break;

                                                                case "MirrorHeight":
                                                                    oWrite.WriteElementString("MirrorHeight", oMyimageC.m_dMirrorHeight.ToString());
                                                                    break;
                                                                case "MirrorDistance":
                                                                    oWrite.WriteElementString("MirrorDistance", oMyimageC.m_dMirrorDistance.ToString());
                                                                    break;

                                                                case "MirrorStrength":
                                                                    oWrite.WriteElementString("MirrorStrength", oMyimageC.m_dMirrorStrength.ToString());
                                                                    break;
                                                                case "MirrorGradientStop01":
                                                                    oWrite.WriteElementString("MirrorGradientStop01", oMyimageC.m_dMirrorGradientStop01.ToString());
                                                                    break;
                                                                case "MirrorGradientStop02":
                                                                    oWrite.WriteElementString("MirrorGradientStop02", oMyimageC.m_dMirrorGradientStop02.ToString());
                                                                    break;


                                                                case "ShowOpacity":
                                                                    // OpacityValue is m_nOpacity written through
                                                                    // ToString.
                                                                    oWrite.WriteElementString("ShowOpacity", oMyimageC.m_bOpacity == true ? "true" : "false");
                                                                    break;
                                                                case "OpacityValue":
                                                                    oWrite.WriteElementString("OpacityValue", oMyimageC.m_nOpacity.ToString());
                                                                    break;

                                                                case "ShowOpacityMask":
                                                                    oWrite.WriteElementString("ShowOpacityMask", oMyimageC.m_bShowOpacityMask == true ? "true" : "false");
                                                                    break;
                                                                case "OpacityMaskGradientStop01":
                                                                    oWrite.WriteElementString("OpacityMaskGradientStop01", oMyimageC.m_dOpacityMaskGradientStop01.ToString());
                                                                    break;
                                                                case "OpacityMaskGradientStop02":
                                                                    oWrite.WriteElementString("OpacityMaskGradientStop02", oMyimageC.m_dOpacityMaskGradientStop02.ToString());
                                                                    break;
                                                                case "OpacityMaskRadiusX":
                                                                    oWrite.WriteElementString("OpacityMaskRadiusX", oMyimageC.m_dOpacityMaskRadiusX.ToString());
                                                                    break;
                                                                case "OpacityMaskRadiusY":
                                                                    oWrite.WriteElementString("OpacityMaskRadiusY", oMyimageC.m_dOpacityMaskRadiusY.ToString());
                                                                    break;
                                                                case "dOpacityGradientOriginX":
                                                                    oWrite.WriteElementString("dOpacityGradientOriginX", oMyimageC.m_dOpacityGradientOriginX.ToString());
                                                                    break;
                                                                case "dOpacityGradientOriginY":
                                                                    oWrite.WriteElementString("dOpacityGradientOriginY", oMyimageC.m_dOpacityGradientOriginY.ToString());
                                                                    break;
                                                                case "ShowOpacityBrushImage":
                                                                    oWrite.WriteElementString("ShowOpacityBrushImage", oMyimageC.m_bShowOpacityBrushImage == true ? "true" : "false");
                                                                    break;
                                                                case "OpacityBrushImage":
                                                                    oWrite.WriteElementString("OpacityBrushImage", oMyimageC.m_strOpacityBrushImage);
                                                                    break;

                                                                case "OpacityBrushImageOwn":
                                                                    // OpacityBrushImageOwn is rewritten from the
                                                                    // template, so the name of a user-supplied mask is
                                                                    // carried to every matching image.
                                                                    oWrite.WriteElementString("OpacityBrushImageOwn", oMyimageC.m_strOpacityBrushImageOwn);
                                                                    break;

                                                                case "ShowTransparentBorder":
                                                                    oWrite.WriteElementString("ShowTransparentBorder", oMyimageC.m_bShowTransparentBorder == true ? "true" : "false");
                                                                    break;
                                                                case "TransparentBorder_Deepth":
                                                                    oWrite.WriteElementString("TransparentBorder_Deepth",oMyimageC.m_dTransparentBorder_Deepth.ToString());
                                                                    break;
                                                                case "TransparentBorder_Abstufung":
                                                                    oWrite.WriteElementString("TransparentBorder_Abstufung", oMyimageC.m_dTransparentBorder_Abstufung.ToString());
                                                                    break;
                                                                case "TransparentBorder_Rundung":
                                                                    oWrite.WriteElementString("TransparentBorder_Rundung", oMyimageC.m_dTransparentBorder_Rundung.ToString());
                                                                    break;

                                                            } // end switch
                                                        }
                                                        else if (bRectangle)
                                                        {
                                                            // The n-th <rectangle> in the file reads
                                                            // ArrayRectangles[n]. If the file lists more
                                                            // rectangles than the array holds, GetValue throws,
                                                            // the outer catch logs the error, and the original
                                                            // file is left unchanged.
                                                            MyRectangleControl oMyrecC = (MyRectangleControl)ArrayRectangles.GetValue(nRectangle);
                                                            // Rectangles have no IsTemplate case. Every child
                                                            // comes from the control at nRectangle, and unlisted
                                                            // children are dropped.
                                                            switch (strPrevName)
                                                            {




                                                                case "Visibility":
                                                                    oWrite.WriteElementString("Visibility", oMyrecC.Visibility.Equals(Visibility.Visible) == true ? "true" : "false");
                                                                    break;
                                                                case "CenterX":
                                                                    oWrite.WriteElementString("CenterX", oMyrecC.m_bCenterX == true ? "true" : "false");
                                                                    break;
                                                                case "Width":
                                                                    oWrite.WriteElementString("Width", oMyrecC.m_WidthRel.ToString());
                                                                    break;
                                                                case "Height":
                                                                    oWrite.WriteElementString("Height", oMyrecC.m_HeightRel.ToString());
                                                                    break;
                                                                case "PosX":
                                                                    oWrite.WriteElementString("PosX", oMyrecC.m_PosXRel.ToString());
                                                                    break;

                                                                case "PosY":
                                                                    oWrite.WriteElementString("PosY", oMyrecC.m_PosYRel.ToString());
                                                                    break;
                                                                case "RotationZ":
                                                                    oWrite.WriteElementString("RotationZ", oMyrecC.m_ProjectionZ.ToString());
                                                                    break;
                                                                case "ZIndex":
                                                                    oWrite.WriteElementString("ZIndex", oMyrecC.m_nZIndex.ToString());
                                                                    break;

                                                                case "BGColor":
                                                                    // BGColor maps to m_colorBackground1 only, since
                                                                    // rectangles store no second color.
                                                                    oWrite.WriteElementString("BGColor", oMyrecC.m_colorBackground1.ToString());
                                                                    break;
                                                                case "ShowStroke":
                                                                    oWrite.WriteElementString("ShowStroke", oMyrecC.m_bShowStroke == true ? "true" : "false");
                                                                    break;
                                                                case "StrokeThickness":
                                                                    oWrite.WriteElementString("StrokeThickness", oMyrecC.m_dStrokeThickness.ToString());
                                                                    break;
                                                                case "StrokeRadius":
                                                                    oWrite.WriteElementString("StrokeRadius", oMyrecC.m_dStrokeRadius.ToString());
                                                                    break;
                                                                case "StrokeColor":
                                                                    oWrite.WriteElementString("StrokeColor", oMyrecC.m_StrokeColor.ToString());
                                                                    break;
                                                                case "ShowOpacityBrushImage":
                                                                    oWrite.WriteElementString("ShowOpacityBrushImage", oMyrecC.m_bShowOpacityBrushImage == true ? "true" : "false");
                                                                    break;
                                                                case "OpacityBrushImage":
                                                                    oWrite.WriteElementString("OpacityBrushImage", oMyrecC.m_strOpacityBrushImage);
                                                                    break;


                                                            } // end switch
                                                        }
                                                        else if (bMonthThumb)
                                                        {
                                                            // The same positional rule applies to month
                                                            // thumbnails. More entries in the file than controls
                                                            // ends the merge through the outer catch.
                                                            MyMonthThumbControl oMyMThumbC = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(nMonth);

                                                            // Children are found by name, so a thumbnail whose
                                                            // children appear in a different order than the
                                                            // new-file branch writes them is still rewritten
                                                            // correctly.
                                                            switch (strPrevName)
                                                            {
                                                                // Month and year keep the values stored in the file.
                                                                // Only layout and styling come from the current
                                                                // controls.
                                                                case "Month":
                                                                    oWrite.WriteElementString("Month", oRead.Value);
                                                                    break;
                                                                case "Year":
                                                                    oWrite.WriteElementString("Year", oRead.Value);
                                                                    break;
                                                                case "Visibility":
                                                                    oWrite.WriteElementString("Visibility", oMyMThumbC.Visibility.Equals(Visibility.Visible) == true ? "true" : "false");
                                                                    break;
                                                                case "PosX":
                                                                    oWrite.WriteElementString("PosX", oMyMThumbC.m_PosXRel.ToString());
                                                                    break;
                                                                case "ZIndex":
                                                                    oWrite.WriteElementString("ZIndex", oMyMThumbC.m_nZIndex.ToString());
                                                                    break;
                                                                case "PosY":
                                                                    oWrite.WriteElementString("PosY", oMyMThumbC.m_PosYRel.ToString());
                                                                    break;
                                                                case "Layout":
                                                                    oWrite.WriteElementString("Layout", oMyMThumbC.m_nLayout.ToString());
                                                                    break;
                                                                case "ColumnWidth":
                                                                    oWrite.WriteElementString("ColumnWidth", oMyMThumbC.m_dColumnWidthRel.ToString());
                                                                    break;
                                                                case "RowHeight":
                                                                    oWrite.WriteElementString("RowHeight", oMyMThumbC.m_dRowHeightRel.ToString());
                                                                    break;

                                                                case "ShowYear":
                                                                    oWrite.WriteElementString("ShowYear", oMyMThumbC.m_bShowYear == true ? "true" : "false");
                                                                    break;
                                                                case "TitelAlignment":
                                                                    oWrite.WriteElementString("TitelAlignment", oMyMThumbC.m_TitelAlignment.ToString());
                                                                    break;
                                                                case "FontFamilyTitel":
                                                                    oWrite.WriteElementString("FontFamilyTitel", oMyMThumbC.m_strFontFamilyTitel);
                                                                    break;
                                                                case "BoldTitel":
                                                                    oWrite.WriteElementString("BoldTitel", oMyMThumbC.m_bBoldTitel == true ? "true" : "false");
                                                                    break;
                                                                case "colorTitel":
                                                                    oWrite.WriteElementString("colorTitel", oMyMThumbC.m_colorTitel.ToString());
                                                                    break;
                                                                case "FontSizeTitel":
                                                                    oWrite.WriteElementString("FontSizeTitel", oMyMThumbC.m_dFontSizeTitelRel.ToString());
                                                                    break;

                                                                case "ShowDayNames":
                                                                    oWrite.WriteElementString("ShowDayNames", oMyMThumbC.m_bShowDayNames == true ? "true" : "false");
                                                                    break;
                                                                case "FontFamilyDayNames":
                                                                    oWrite.WriteElementString("FontFamilyDayNames", oMyMThumbC.m_strFontFamilyDayNames);
                                                                    break;
                                                                case "BoldDayNames":
                                                                    oWrite.WriteElementString("BoldDayNames", oMyMThumbC.m_bBoldDayNames == true ? "true" : "false");
                                                                    break;
                                                                case "colorDayNames":
                                                                    oWrite.WriteElementString("colorDayNames", oMyMThumbC.m_colorDayNames.ToString());
                                                                    break;
                                                                case "FontSizeDayNames":
                                                                    oWrite.WriteElementString("FontSizeDayNames", oMyMThumbC.m_dFontSizeDayNamesRel.ToString());
                                                                    break;

                                                                case "FontFamilyWorkingDays":
                                                                    oWrite.WriteElementString("FontFamilyWorkingDays", oMyMThumbC.m_strFontFamilyWorkingDays);
                                                                    break;
                                                                case "BoldWorkingDays":
                                                                    oWrite.WriteElementString("BoldWorkingDays", oMyMThumbC.m_bBoldWorkingDays == true ? "true" : "false");
                                                                    break;
                                                                case "colorWorkingDays":
                                                                    oWrite.WriteElementString("colorWorkingDays", oMyMThumbC.m_colorWorkingDays.ToString());
                                                                    break;
                                                                case "FontSizeWorkingDays":
                                                                    oWrite.WriteElementString("FontSizeWorkingDays", oMyMThumbC.m_dFontSizeWorkingDaysRel.ToString());
                                                                    break;

                                                                case "FontFamilyWeekNumbers":
                                                                    oWrite.WriteElementString("FontFamilyWeekNumbers", oMyMThumbC.m_strFontFamilyWeekNumbers);
                                                                    break;
                                                                case "ShowWeekNumbers":
                                                                    oWrite.WriteElementString("ShowWeekNumbers", oMyMThumbC.m_bShowWeekNumbers == true ? "true" : "false");
                                                                    break;
                                                                case "BoldWeekNumbers":
                                                                    oWrite.WriteElementString("BoldWeekNumbers", oMyMThumbC.m_bBoldWeekNumbers == true ? "true" : "false");
                                                                    break;
                                                                case "colorWeekNumbers":
                                                                    oWrite.WriteElementString("colorWeekNumbers", oMyMThumbC.m_colorWeekNumbers.ToString());
                                                                    break;
                                                                case "FontSizeWeekNumbers":
                                                                    oWrite.WriteElementString("FontSizeWeekNumbers", oMyMThumbC.m_dFontSizeWeekNumbersRel.ToString());
                                                                    break;

                                                                case "colorFreeDays":
                                                                    oWrite.WriteElementString("colorFreeDays", oMyMThumbC.m_colorFreeDays.ToString());
                                                                    break;
                                                                case "SaturdaysAsFreedays":
                                                                    oWrite.WriteElementString("SaturdaysAsFreedays", oMyMThumbC.m_bSaturdaysAsFreedays == true ? "true" : "false");
                                                                    break;
                                                                case "SundaysAsFreedays":
                                                                    oWrite.WriteElementString("SundaysAsFreedays", oMyMThumbC.m_bSundaysAsFreedays == true ? "true" : "false");
                                                                    break;


                                                                case "PublicHolidays":
                                                                    // The PublicHolidays flag and the country element
                                                                    // below both read the same control's
                                                                    // m_bPublicHolidays, so within one thumbnail they
                                                                    // agree.
                                                                    oWrite.WriteElementString("PublicHolidays", oMyMThumbC.m_bPublicHolidays == true ? "true" : "false");
                                                                    break;

                                                                case "PublicHolidaysCountry":
                                                                    // "n" replaces the country while public holidays are
                                                                    // disabled, matching the new-file branch.
                                                                    string tempStrPublicHolidaysCountry = oMyMThumbC.m_bPublicHolidays == true ? oMyMThumbC.m_strPublicHolidaysCountry : "n";
                                                                    oWrite.WriteElementString("PublicHolidaysCountry", tempStrPublicHolidaysCountry);
                                                                    break;

                                                                case "PublicHolidaysStaat":
                                                                    // PublicHolidaysStaat is rewritten as the field
                                                                    // holds it, even while public holidays are off.
                                                                    oWrite.WriteElementString("PublicHolidaysStaat", oMyMThumbC.m_strPublicHolidaysStaat);
                                                                    break;

                                                                case "BackgroundPublicHolidays":
                                                                    oWrite.WriteElementString("BackgroundPublicHolidays", oMyMThumbC.m_bcolorBackgroundPublicHolidays == true ? "true" : "false");
                                                                    break;
                                                                case "colorBackgroundPublicHolidays":
                                                                    oWrite.WriteElementString("colorBackgroundPublicHolidays", oMyMThumbC.m_colorBackgroundPublicHolidays.ToString());
                                                                    break;


                                                                case "SchoolHolidays":
                                                                    oWrite.WriteElementString("SchoolHolidays", oMyMThumbC.m_bSchoolHolidays == true ? "true" : "false");
                                                                    break;

                                                                case "SchoolHolidaysCountry":
                                                                    // "n" replaces the school holiday country while the
                                                                    // feature is disabled.
                                                                    string tempStrSchoolHolidays = oMyMThumbC.m_bSchoolHolidays == true ? oMyMThumbC.m_strSchoolHolidaysCountry : "n";
                                                                    oWrite.WriteElementString("SchoolHolidaysCountry", tempStrSchoolHolidays);
                                                                    break;

                                                                case "colorSchoolHolidays":
                                                                    oWrite.WriteElementString("colorSchoolHolidays", oMyMThumbC.m_colorSchoolHolidays.ToString());
                                                                    break;

                                                                case "BackgroundSchoolHolidays":
                                                                    oWrite.WriteElementString("BackgroundSchoolHolidays", oMyMThumbC.m_bcolorBackgroundSchoolHolidays == true ? "true" : "false");
                                                                    break;
                                                                case "colorBackgroundSchoolHolidays":
                                                                    oWrite.WriteElementString("colorBackgroundSchoolHolidays", oMyMThumbC.m_colorBackgroundSchoolHolidays.ToString());
                                                                    break;
                                                            }
                                                        }
                                                        else if (bLine)
                                                        {
                                                            // The n-th <line> uses ArrayLines[n]. Extra lines in
                                                            // the file end the merge through the outer catch.
                                                            MyLineControl oMyLineC = (MyLineControl)ArrayLines.GetValue(nLine);

                                                            // Lines have no Width or Height children. Such an
                                                            // element inside a <line> would match no case and be
                                                            // dropped.
                                                            switch (strPrevName)
                                                            {
                                                                case "Visibility":
                                                                    oWrite.WriteElementString("Visibility", oMyLineC.Visibility.Equals(Visibility.Visible) == true ? "true" : "false");
                                                                    break;
                                                                case "Length":
                                                                    oWrite.WriteElementString("Length", oMyLineC.m_LengthRel.ToString());
                                                                    break;
                                                                case "Thickness":
                                                                    oWrite.WriteElementString("Thickness", oMyLineC.m_ThicknessRel.ToString());
                                                                    break;
                                                                case "PosX":
                                                                    oWrite.WriteElementString("PosX", oMyLineC.m_PosXRel.ToString());
                                                                    break;

                                                                case "PosY":
                                                                    oWrite.WriteElementString("PosY", oMyLineC.m_PosYRel.ToString());
                                                                    break;
                                                                case "RotationZ":
                                                                    oWrite.WriteElementString("RotationZ", oMyLineC.m_ProjectionZ.ToString());
                                                                    break;
                                                                case "ZIndex":
                                                                    oWrite.WriteElementString("ZIndex", oMyLineC.m_nZIndex.ToString());
                                                                    break;

                                                                case "Color_Solid":
                                                                    oWrite.WriteElementString("Color_Solid", oMyLineC.m_bColor_Solid == true ? "true" : "false");
                                                                    break;
                                                                case "Color_Linear":
                                                                    oWrite.WriteElementString("Color_Linear", oMyLineC.m_bColor_Linear == true ? "true" : "false");
                                                                    break;
                                                                case "BGColor01":
                                                                    oWrite.WriteElementString("BGColor01", oMyLineC.m_colorBackground1.ToString());
                                                                    break;
                                                                case "BGColor02":
                                                                    oWrite.WriteElementString("BGColor02", oMyLineC.m_colorBackground2.ToString());
                                                                    break;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Values outside any replaced element are copied
                                                            // unchanged. This covers sections whose Apply box is
                                                            // off and non-template texts and images.
                                                            oWrite.WriteString(oRead.Value);
                                                        }

                                                    } // end if !bCopy
                                                    // This ends the Text case. The EndElement case that
                                                    // follows decides only about closing tags.
                                                    break;


                                                // End tags must mirror the start tags emitted above,
                                                // or the writer's element stack gets out of step.
                                                case XmlNodeType.EndElement: // ending element
                                                    
                                                    // In copy mode the reader's end tags match the start
                                                    // tags copied verbatim, so each one is written as it
                                                    // comes.
                                                    if (!bCopy)
                                                    {
                                                        // In copy mode every end tag is written. Only the
                                                        // cover page's own end tag switches back to merge
                                                        // mode.
                                                        oWrite.WriteFullEndElement();
                                                        // The test mirrors the start-tag check. An element
                                                        // inside the cover whose name contains "page_" but
                                                        // is not a cover name is simply closed.
                                                        if (oRead.Name.Contains("page_")) // nur bei Yearly-Kalendern bedeutsam, alle Einstellungen am Cover auslassen für Folgeseite
                                                        {
                                                            try
                                                            {
                                                                string strPage = oRead.Name;
                                                                string[] substrings = strPage.Split('_');
                                                                int erg = substrings.Length;
                                                                // Example: "</page_3_0>" splits into three parts
                                                                // ending in "0", so copy mode ends here and the next
                                                                // node is merged again.
                                                                if (erg.Equals(3))
                                                                {

                                                                    if (substrings[2].Equals("0")) // Coverseite
                                                                    {
                                                                        // From the next node on, normal merging resumes
                                                                        // after the cover page.
                                                                        bCopy = true; // aufhören zu überspringen

                                                                    } // end if
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                // A failure while parsing the page name is reported.
                                                                // Copy mode then continues until a parsable cover
                                                                // end tag appears.
                                                                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Ausnahme bei SetVorgaben getPage:\n" + ex.Message);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {


                                                        // This test runs before the section flag is cleared
                                                        // below. As a result, the closing tag of a replaced
                                                        // section is written once, by the matching branch
                                                        // further down, and not here as well.
                                                        if (!(bBackground || bDays || bText || bImage || bMonthThumb || bLine || bRectangle))
                                                        {
                                                            // Ordinary end tags are echoed. </settings> is held
                                                            // back until any missing sections have been
                                                            // appended.
                                                            if (!oRead.Name.Equals("settings"))
                                                            {
                                                                // WriteFullEndElement always writes a separate end
                                                                // tag. An echoed element whose only content was
                                                                // whitespace therefore closes as an explicit start
                                                                // and end pair.
                                                                oWrite.WriteFullEndElement();
                                                            }
                                                            else
                                                            {
                                                                //write the new points at the end of the other points
                                                                if (bAendernBG && !bBGexists)
                                                                {
                                                                    // <background>
                                                                    oWrite.WriteStartElement("background");
                                                                    // The appended background repeats the new-file
                                                                    // layout element for element. The same list appears
                                                                    // in the new-file branch, the background switch and
                                                                    // here, and a change belongs in all three.
                                                                    oWrite.WriteElementString("Color1", m_colorBG01.ToString());
                                                                    oWrite.WriteElementString("Color2", m_colorBG02.ToString());
                                                                    oWrite.WriteElementString("Solid", RadioBackgroundSolid.IsChecked.Value == true ? "true" : "false");
                                                                    oWrite.WriteElementString("LinearGradient", RadioBackgroundLinearGradient.IsChecked.Value == true ? "true" : "false");
                                                                    oWrite.WriteElementString("RadialGradient", RadioBackgroundRadialGradient.IsChecked.Value == true ? "true" : "false");
                                                                    oWrite.WriteElementString("LinearGradientStartX", LinearGradientStartX.Value.ToString());
                                                                    oWrite.WriteElementString("LinearGradientStartY", LinearGradientStartY.Value.ToString());
                                                                    oWrite.WriteElementString("LinearGradientEndX", LinearGradientEndX.Value.ToString());
                                                                    oWrite.WriteElementString("LinearGradientEndY", LinearGradientEndY.Value.ToString());
                                                                    oWrite.WriteElementString("RadialGradientCenterX", RadialGradientCenterX.Value.ToString());
                                                                    oWrite.WriteElementString("RadialGradientCenterY", RadialGradientCenterY.Value.ToString());
                                                                    oWrite.WriteElementString("RadialGradientRadiusX", RadialGradientRadiusX.Value.ToString());
                                                                    oWrite.WriteElementString("RadialGradientRadiusY", RadialGradientRadiusY.Value.ToString());
                                                                    oWrite.WriteElementString("BackgroundImage", RadioBackgroundImage.IsChecked.Value == true ? "true" : "false");
                                                                    oWrite.WriteElementString("BackgroundPattern", RadioBackgroundPattern.IsChecked.Value == true ? "true" : "false");
                                                                    oWrite.WriteElementString("BackgroundPatternImage", m_strBGpatternImage);
                                                                    oWrite.WriteElementString("BGImageTransparenz", BGImageTransparenz.Value.ToString());
                                                                    oWrite.WriteElementString("BGImagePosX", SliderBGImageSectionH.Value.ToString());
                                                                    oWrite.WriteElementString("BGImagePosY", SliderBGImageSectionV.Value.ToString());

                                                                    oWrite.WriteElementString("BackgroundBorder", CheckBackgroundBorder.IsChecked.Value == true ? "true" : "false");
                                                                    oWrite.WriteElementString("BG_BorderWidth", UpDownBG_BorderWidth.Value.ToString()); ;
                                                                    oWrite.WriteElementString("BG_BorderColor", m_colorBG_Border.ToString());

                                                                    oWrite.WriteEndElement();
                                                                    // </background>
                                                                }

                                                                if (bAendernDays && !bDaysExists)
                                                                {
                                                                    // <days>
                                                                    oWrite.WriteStartElement("days");
                                                                    // The appended <days> matches the new-file branch,
                                                                    // including the 02 values from m_DateControl02.
                                                                    // Unknown project-file children have no source here,
                                                                    // so none are added.
                                                                    oWrite.WriteElementString("PosX", UpDownDaysPosX.Value.ToString());
                                                                    oWrite.WriteElementString("PosY", UpDownDaysPosY.Value.ToString());
                                                                    oWrite.WriteElementString("ZIndex", m_DateControl.m_nZIndex.ToString());
                                                                    oWrite.WriteElementString("RotationZ", UpDownDaysRotationZ.Value.ToString());
                                                                    oWrite.WriteElementString("SkewX", UpDownDaysSkewX.Value.ToString());
                                                                    oWrite.WriteElementString("SkewY", UpDownDaysSkewY.Value.ToString());
                                                                    oWrite.WriteElementString("ColumnsWidth", UpDownDaysColumns.Value.ToString());
                                                                    oWrite.WriteElementString("Column1Width", UpDownDaysColumn1Width.Value.ToString());

                                                                    oWrite.WriteElementString("AdditionalColumns", UpDownDays_NumberOfZusatzspalten.Value.ToString());

                                                                    oWrite.WriteElementString("RowsHeight", UpDownDaysRows.Value.ToString());
                                                                    oWrite.WriteElementString("CenterX", m_DateControl.m_bCenterX == true ? "true" : "false");
                                                                    oWrite.WriteElementString("Visibility", m_DateControl.m_bShow == true ? "true" : "false");

                                                                    oWrite.WriteElementString("ShowDayNames", m_DateControl.m_bShowDayNames == true ? "true" : "false");
                                                                    oWrite.WriteElementString("bDayNames_SeparateRowHeight", m_DateControl.m_bDayNames_SeparateRowHeight == true ? "true" : "false");
                                                                    oWrite.WriteElementString("dDayNames_SeparateRowHeight", UpDownDayNamesRowHeight.Value.ToString());
                                                                    oWrite.WriteElementString("DayNamesFont", m_DateControl.m_strFontFamilyDayNames);
                                                                    oWrite.WriteElementString("DayNamesColor", m_DateControl.m_colorDayNames.ToString());
                                                                    oWrite.WriteElementString("DayNamesSize", m_DateControl.m_dFontSizeDayNamesRel.ToString());
                                                                    oWrite.WriteElementString("DayNamesBold", m_DateControl.m_bBoldDayNames == true ? "true" : "false");
                                                                    oWrite.WriteElementString("DayNamesColor_LikeNumbers", m_DateControl.m_bDayNamesColor_LikeNumbers == true ? "true" : "false");
                                                                    oWrite.WriteElementString("DayNames_SeparateColors", m_DateControl.m_bDayNames_SeparateColors == true ? "true" : "false");

                                                                    oWrite.WriteElementString("colorDayNames_MO", m_DateControl.m_colorDayNames_MO.ToString());
                                                                    oWrite.WriteElementString("colorDayNames_DI", m_DateControl.m_colorDayNames_DI.ToString());
                                                                    oWrite.WriteElementString("colorDayNames_MI", m_DateControl.m_colorDayNames_MI.ToString());
                                                                    oWrite.WriteElementString("colorDayNames_DO", m_DateControl.m_colorDayNames_DO.ToString());
                                                                    oWrite.WriteElementString("colorDayNames_FR", m_DateControl.m_colorDayNames_FR.ToString());
                                                                    oWrite.WriteElementString("colorDayNames_SA", m_DateControl.m_colorDayNames_SA.ToString());
                                                                    oWrite.WriteElementString("colorDayNames_SO", m_DateControl.m_colorDayNames_SO.ToString());

                                                                    oWrite.WriteElementString("WorkingDaysFont", m_DateControl.m_strFontFamilyWorkingDays);
                                                                    oWrite.WriteElementString("WorkingDaysColor", m_DateControl.m_colorWorkingDays.ToString());
                                                                    oWrite.WriteElementString("WorkingDaysSize", m_DateControl.m_dFontSizeWorkingDaysRel.ToString());
                                                                    oWrite.WriteElementString("WorkingDaysBold", m_DateControl.m_bBoldWorkingDays == true ? "true" : "false");

                                                                    oWrite.WriteElementString("WeekNumbersShow", m_DateControl.m_bShowWeekNumbers == true ? "true" : "false");
                                                                    oWrite.WriteElementString("WeekNumbersFont", m_DateControl.m_strFontFamilyWeekNumbers);
                                                                    oWrite.WriteElementString("WeekNumbersColor", m_DateControl.m_colorWeekNumbers.ToString());
                                                                    oWrite.WriteElementString("WeekNumbersSize", m_DateControl.m_dFontSizeWeekNumbersRel.ToString());
                                                                    oWrite.WriteElementString("WeekNumbersBold", m_DateControl.m_bBoldWeekNumbers == true ? "true" : "false");
                                                                    oWrite.WriteElementString("WeekNumbersPosition", m_DateControl.m_strWeekNumbersPosition);

                                                                    oWrite.WriteElementString("FreeDaysColor", m_DateControl.m_colorFreeDays.ToString());
                                                                    oWrite.WriteElementString("SchoolHolidaysColor", m_DateControl.m_colorSchoolHolidays.ToString());
                                                                    oWrite.WriteElementString("SpecialDaysColor", m_DateControl.m_colorSpecialDays.ToString());
                                                                    oWrite.WriteElementString("SaturdaysAsFreedays", m_DateControl.m_bSaturdaysAsFreedays == true ? "true" : "false");
                                                                    oWrite.WriteElementString("SundaysAsFreedays", m_DateControl.m_bSundaysAsFreedays == true ? "true" : "false");

                                                                    oWrite.WriteElementString("Layout", m_DateControl.m_nLayout.ToString());
                                                                    oWrite.WriteElementString("Split", m_DateControl.m_bSplit == true ? "true" : "false");

                                                                    oWrite.WriteElementString("PosX02", m_DateControl02.m_PosXRel.ToString());
                                                                    oWrite.WriteElementString("PosY02", m_DateControl02.m_PosYRel.ToString());
                                                                    oWrite.WriteElementString("ZIndex02", m_DateControl02.m_nZIndex.ToString());
                                                                    oWrite.WriteElementString("RotationZ02", m_DateControl02.m_ProjectionZ.ToString());
                                                                    oWrite.WriteElementString("CenterX02", m_DateControl02.m_bCenterX == true ? "true" : "false");


                                                                    oWrite.WriteElementString("TextBelowDays", m_DateControl.m_bTextBelowDays == true ? "true" : "false");
                                                                    oWrite.WriteElementString("TextBelowDaysSize", m_DateControl.m_dFontSizeTextBelowDaysRel.ToString());
                                                                    oWrite.WriteElementString("TextBelowDays_Scale", m_DateControl.m_dTextBelowDays_Scale.ToString());
                                                                    oWrite.WriteElementString("TextBelowDays_FontColorSeparate", m_DateControl.m_bTextBelowDays_FontColorSeparate == true ? "true" : "false");
                                                                    oWrite.WriteElementString("colorTextBelowDays_FontColorSeparate", m_DateControl.m_colorTextBelowDays_FontColorSeparate.ToString());

                                                                    oWrite.WriteElementString("ShowMatrixBorder", CheckMatrixBorder.IsChecked.Value == true ? "true" : "false");
                                                                    oWrite.WriteElementString("MatrixBorderThickness", UpDownMatrixBorderThickness.Value.ToString());
                                                                    oWrite.WriteElementString("MatrixBorderRadius", UpDownMatrixBorderRadius.Value.ToString());
                                                                    oWrite.WriteElementString("MatrixBorderColor", m_DateControl.m_colorBorder.ToString());

                                                                    oWrite.WriteElementString("ShowMatrixBackground", CheckMatrixBackground.IsChecked.Value == true ? "true" : "false");
                                                                    oWrite.WriteElementString("MatrixBackgroundColor", m_DateControl.m_colorBackground.ToString());

                                                                    oWrite.WriteElementString("ShowMatrixLinesH", m_DateControl.m_bShowLinesH == true ? "true" : "false");
                                                                    oWrite.WriteElementString("MatrixLinesHThickness", m_DateControl.m_dLinesHThickness.ToString());
                                                                    oWrite.WriteElementString("LinesH_Color_Solid", m_DateControl.m_bLinesH_Color_Solid == true ? "true" : "false");
                                                                    oWrite.WriteElementString("LinesH_Color_Linear", m_DateControl.m_bLinesH_Color_Linear == true ? "true" : "false");
                                                                    oWrite.WriteElementString("MatrixLinesHColor", m_DateControl.m_colorLinesH.ToString());
                                                                    oWrite.WriteElementString("MatrixLinesHColor2", m_DateControl.m_colorLinesH2.ToString());

                                                                    oWrite.WriteElementString("ShowMatrixLinesV", m_DateControl.m_bShowLinesV == true ? "true" : "false");
                                                                    oWrite.WriteElementString("MatrixLinesVThickness", m_DateControl.m_dLinesVThickness.ToString());
                                                                    oWrite.WriteElementString("LinesV_Color_Solid", m_DateControl.m_bLinesV_Color_Solid == true ? "true" : "false");
                                                                    oWrite.WriteElementString("LinesV_Color_Linear", m_DateControl.m_bLinesV_Color_Linear == true ? "true" : "false");
                                                                    oWrite.WriteElementString("MatrixLinesVColor", m_DateControl.m_colorLinesV.ToString());
                                                                    oWrite.WriteElementString("MatrixLinesVColor2", m_DateControl.m_colorLinesV2.ToString());


                                                                    oWrite.WriteEndElement();
                                                                    // </days>
                                                                }

                                                                if (bAendernMonats && !bMonthThumbsExists)
                                                                {
                                                                    // <MonthThumbs>
                                                                    oWrite.WriteStartElement("MonthThumbs");
                                                                    // Appended thumbnails take Month and Year from the
                                                                    // controls, unlike rewritten ones, which keep the
                                                                    // file's values.
                                                                    foreach (MyMonthThumbControl oCo in ArrayMonthThumbs)
                                                                    {
                                                                        // <MonthThumb>
                                                                        oWrite.WriteStartElement("MonthThumb");
                                                                        oWrite.WriteElementString("Visibility", oCo.Visibility.Equals(Visibility.Visible) == true ? "true" : "false");
                                                                        oWrite.WriteElementString("PosX", oCo.m_PosXRel.ToString());
                                                                        oWrite.WriteElementString("PosY", oCo.m_PosYRel.ToString());
                                                                        oWrite.WriteElementString("ZIndex", oCo.m_nZIndex.ToString());
                                                                        oWrite.WriteElementString("Month", oCo.m_nMonth.ToString());
                                                                        oWrite.WriteElementString("Year", oCo.m_nYear.ToString());
                                                                        oWrite.WriteElementString("Layout", oCo.m_nLayout.ToString());
                                                                        oWrite.WriteElementString("ColumnWidth", oCo.m_dColumnWidthRel.ToString());
                                                                        oWrite.WriteElementString("RowHeight", oCo.m_dRowHeightRel.ToString());

                                                                        oWrite.WriteElementString("ShowYear", oCo.m_bShowYear == true ? "true" : "false");
                                                                        oWrite.WriteElementString("TitelAlignment", oCo.m_TitelAlignment.ToString());
                                                                        oWrite.WriteElementString("FontFamilyTitel", oCo.m_strFontFamilyTitel);
                                                                        oWrite.WriteElementString("BoldTitel", oCo.m_bBoldTitel == true ? "true" : "false");
                                                                        oWrite.WriteElementString("colorTitel", oCo.m_colorTitel.ToString());
                                                                        oWrite.WriteElementString("FontSizeTitel", oCo.m_dFontSizeTitelRel.ToString());

                                                                        oWrite.WriteElementString("ShowDayNames", oCo.m_bShowDayNames == true ? "true" : "false");
                                                                        oWrite.WriteElementString("FontFamilyDayNames", oCo.m_strFontFamilyDayNames);
                                                                        oWrite.WriteElementString("BoldDayNames", oCo.m_bBoldDayNames == true ? "true" : "false");
                                                                        oWrite.WriteElementString("colorDayNames", oCo.m_colorDayNames.ToString());
                                                                        oWrite.WriteElementString("FontSizeDayNames", oCo.m_dFontSizeDayNamesRel.ToString());

                                                                        oWrite.WriteElementString("FontFamilyWorkingDays", oCo.m_strFontFamilyWorkingDays);
                                                                        oWrite.WriteElementString("BoldWorkingDays", oCo.m_bBoldWorkingDays == true ? "true" : "false");
                                                                        oWrite.WriteElementString("colorWorkingDays", oCo.m_colorWorkingDays.ToString());
                                                                        oWrite.WriteElementString("FontSizeWorkingDays", oCo.m_dFontSizeWorkingDaysRel.ToString());

                                                                        oWrite.WriteElementString("FontFamilyWeekNumbers", oCo.m_strFontFamilyWeekNumbers);
                                                                        oWrite.WriteElementString("ShowWeekNumbers", oCo.m_bShowWeekNumbers == true ? "true" : "false");
                                                                        oWrite.WriteElementString("BoldWeekNumbers", oCo.m_bBoldWeekNumbers == true ? "true" : "false");
                                                                        oWrite.WriteElementString("colorWeekNumbers", oCo.m_colorWeekNumbers.ToString());
                                                                        oWrite.WriteElementString("FontSizeWeekNumbers", oCo.m_dFontSizeWeekNumbersRel.ToString());

                                                                        oWrite.WriteElementString("colorFreeDays", oCo.m_colorFreeDays.ToString());
                                                                        oWrite.WriteElementString("SaturdaysAsFreedays", oCo.m_bSaturdaysAsFreedays == true ? "true" : "false");
                                                                        oWrite.WriteElementString("SundaysAsFreedays", oCo.m_bSundaysAsFreedays == true ? "true" : "false");

                                                                        oWrite.WriteElementString("PublicHolidays", oCo.m_bPublicHolidays == true ? "true" : "false");
                                                                        string tempStrPublicHolidays = oCo.m_bPublicHolidays == true ? oCo.m_strPublicHolidaysCountry : "n";
                                                                        oWrite.WriteElementString("PublicHolidaysCountry", tempStrPublicHolidays);
                                                                        oWrite.WriteElementString("PublicHolidaysStaat", oCo.m_strPublicHolidaysStaat);
                                                                        oWrite.WriteElementString("BackgroundPublicHolidays", oCo.m_bcolorBackgroundPublicHolidays == true ? "true" : "false");
                                                                        oWrite.WriteElementString("colorBackgroundPublicHolidays", oCo.m_colorBackgroundPublicHolidays.ToString());

                                                                        oWrite.WriteElementString("SchoolHolidays", oCo.m_bSchoolHolidays == true ? "true" : "false");
                                                                        string tempStrSchoolHolidays = oCo.m_bSchoolHolidays == true ? oCo.m_strSchoolHolidaysCountry : "n";
                                                                        oWrite.WriteElementString("SchoolHolidaysCountry", tempStrSchoolHolidays);
                                                                        oWrite.WriteElementString("colorSchoolHolidays", oCo.m_colorSchoolHolidays.ToString());
                                                                        oWrite.WriteElementString("BackgroundSchoolHolidays", oCo.m_bcolorBackgroundSchoolHolidays == true ? "true" : "false");
                                                                        oWrite.WriteElementString("colorBackgroundSchoolHolidays", oCo.m_colorBackgroundSchoolHolidays.ToString());

                                                                        oWrite.WriteEndElement();
                                                                        // </MonthThumb>                            
                                                                    }

                                                                    oWrite.WriteEndElement();
                                                                    // </MonthThumbs>
                                                                }

                                                                if (bAendernRechtecke && !bRectanglesExists)
                                                                {
                                                                    // <rectangles>
                                                                    oWrite.WriteStartElement("rectangles");
                                                                    // <rectangle>

                                                                    foreach (MyRectangleControl oCo in ArrayRectangles)
                                                                    {
                                                                        // Appended rectangles cover the whole
                                                                        // ArrayRectangles in array order, which sets the
                                                                        // positions later merges will match against.
                                                                        oWrite.WriteStartElement("rectangle");
                                                                        oWrite.WriteElementString("Visibility", oCo.Visibility.Equals(Visibility.Visible) == true ? "true" : "false");
                                                                        oWrite.WriteElementString("CenterX", oCo.m_bCenterX == true ? "true" : "false");
                                                                        oWrite.WriteElementString("Width", oCo.m_WidthRel.ToString());
                                                                        oWrite.WriteElementString("Height", oCo.m_HeightRel.ToString());
                                                                        oWrite.WriteElementString("PosX", oCo.m_PosXRel.ToString());
                                                                        oWrite.WriteElementString("PosY", oCo.m_PosYRel.ToString());
                                                                        oWrite.WriteElementString("RotationZ", oCo.m_ProjectionZ.ToString());
                                                                        oWrite.WriteElementString("ZIndex", oCo.m_nZIndex.ToString());

                                                                        oWrite.WriteElementString("BGColor", oCo.m_colorBackground1.ToString());
                                                                        oWrite.WriteElementString("ShowStroke", oCo.m_bShowStroke == true ? "true" : "false");
                                                                        oWrite.WriteElementString("StrokeThickness", oCo.m_dStrokeThickness.ToString());
                                                                        oWrite.WriteElementString("StrokeRadius", oCo.m_dStrokeRadius.ToString());
                                                                        oWrite.WriteElementString("StrokeColor", oCo.m_StrokeColor.ToString());
                                                                        oWrite.WriteElementString("ShowOpacityBrushImage", oCo.m_bShowOpacityBrushImage == true ? "true" : "false");
                                                                        oWrite.WriteElementString("OpacityBrushImage", oCo.m_strOpacityBrushImage);
                                                                        oWrite.WriteEndElement();
                                                                    }

                                                                    oWrite.WriteEndElement();
                                                                    // </rectangle>
                                                                    // </rectangles>
                                                                }

                                                                // schließen des Ursprungsbereichs in Schreibedatei
                                                                oWrite.WriteFullEndElement();

                                                            } // end elseif !oRead.Name.Equals("settings")
                                                        } // end if !(bBackground || bDays || ... || bRectangle)

                                                        // When the end tag of the replaced section is
                                                        // reached, the flag is cleared and the closing tag
                                                        // is written. Child end tags inside the section were
                                                        // suppressed, because WriteElementString already
                                                        // closed each child.
                                                        if (bBackground && oRead.Name.Equals("background"))
                                                        {
                                                            // A flag is cleared only at an end tag with the
                                                            // section's own name. A child end tag such as
                                                            // </Color1> leaves bBackground set, and the first
                                                            // </background> ends the section.
                                                            bBackground = false;
                                                            oWrite.WriteFullEndElement();
                                                        }
                                                        else if (bDays && oRead.Name.Equals("days"))
                                                        {
                                                            bDays = false;
                                                            // After </days> ends the section, later elements are
                                                            // echoed again, and another <days> would raise the
                                                            // flag anew.
                                                            oWrite.WriteFullEndElement();
                                                        }
                                                        else if (bText && oRead.Name.Equals("text"))
                                                        {
                                                            bText = false;
                                                            // Clearing bText lets the next <text> start tag be
                                                            // echoed and compared by index again.
                                                            oWrite.WriteFullEndElement();
                                                        }
                                                        else if (bImage && oRead.Name.Equals("image"))
                                                        {
                                                            bImage = false;
                                                            // Clearing bImage ends rewriting after this one
                                                            // image. The following images are copied unless
                                                            // their index matches again in another list.
                                                            oWrite.WriteFullEndElement();
                                                        }
                                                        else if (bRectangle && oRead.Name.Equals("rectangle"))
                                                        {
                                                            bRectangle = false;
                                                            // Clearing bRectangle lets the next <rectangle>
                                                            // start tag be echoed by the element branch before
                                                            // the flag is raised again.
                                                            oWrite.WriteFullEndElement();
                                                        }
                                                        else if (bMonthThumb && oRead.Name.Equals("MonthThumb"))
                                                        {
                                                            bMonthThumb = false;
                                                            // Clearing bMonthThumb lets the next <MonthThumb> be
                                                            // echoed and then flagged with the next nMonth.
                                                            oWrite.WriteFullEndElement();
                                                        }
                                                        else if (bLine && oRead.Name.Equals("line"))
                                                        {
                                                            bLine = false;
                                                            // Clearing bLine lets the next <line> be echoed and
                                                            // then flagged with the next nLine.
                                                            oWrite.WriteFullEndElement();
                                                        }
                                                    }
                                                    // This ends the EndElement case. The while loop then
                                                    // reads the next node until the reader reaches the
                                                    // end of the document.
                                                    break;


                                            } // end switch
                                        } // end while
                                    } // end else bOrigNotExist

                                    // The writer is flushed and closed before the stream, so all
                                    // buffered XML reaches the temp file.
                                    oWrite.Flush();
                                    // Close on an XmlWriter also closes any elements still open.
                                    // In a normal run the mirrored end tags have already closed
                                    // them all.
                                    oWrite.Close();
                                }
                                // These explicit Close calls come before the using statements
                                // dispose the same objects. Disposing a stream that is already
                                // closed has no further effect.
                                isoStreamTemp.Close();
                            }
                            // The reader is closed before the original stream, matching the
                            // nesting of the using blocks.
                            oRead.Close();
                        }
                        // The original file must be closed here, because the copy below writes
                        // over it.
                        isoStreamOrig.Close();
                    }
                    // Pending UI work is processed between closing the files and copying the
                    // result over the original.
                    DoEvents(true);
                    // This inner try covers the copy and the background propagation, and it shows
                    // errors in a message box instead of passing them to AddError.
                    try
                    {
                        // The original is only replaced when the temp file exists. Any exception
                        // earlier in this method skips the copy, leaving the original as it was.
                        if (myNewIsolatedStorage.FileExists(strFileTemp))
                        {
                            // Overwriting replaces the original's content with the merged or newly
                            // written settings.
                            myNewIsolatedStorage.CopyFile(strFileTemp, strFileOrig, true);
                        }
                        
                            // The background image is propagated only when the background section
                            // is applied and the image mode is selected.
                            if (CheckApply_Background.IsChecked.Value)
                            {
                                // The propagation reads the radio button again, so the current UI
                                // state decides. It runs whether or not the temp file was found
                                // and copied.
                                if (RadioBackgroundImage.IsChecked.Value)
                                {
                                    // The current month's file is the source, for example
                                    // "image_2024_3_bg.png" for year 2024, month 3. Plain int
                                    // formatting means there is no zero padding.
                                    string sourceFileName_Year_Month_bg = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_bg.png";
                                    // Source and target paths are built by plain concatenation
                                    // onto "<project>/images/". Every other *_bg.png, including
                                    // images for other years, is overwritten with the current
                                    // month's image. default_bg.png also matches the pattern, so
                                    // when it exists it is written once in the loop and again by
                                    // the final copy.
                                    string strFile_Year_Month_bg_Folder = m_strProjectName + "/images/";

                                    // The pattern matches every per-month background and also
                                    // "default_bg.png".
                                    string searchPattern = "*_bg.png";

                                    // look if source file exists
                                    if (myNewIsolatedStorage.FileExists(strFile_Year_Month_bg_Folder + sourceFileName_Year_Month_bg))
                                    {
                                        // find out all files with *_bg.png
                                        string[] backgroundFiles = myNewIsolatedStorage.GetFileNames(strFile_Year_Month_bg_Folder + searchPattern);
                                        // GetFileNames returns bare file names without the folder.
                                        // This is why the comparison with the bare source name
                                        // works and the folder prefix is added again when copying.
                                        foreach (string file in backgroundFiles)
                                        {
                                            // do not copy source file in source
                                            if (!sourceFileName_Year_Month_bg.Equals(file))
                                            {
                                                // copy and overwrite
                                                myNewIsolatedStorage.CopyFile(strFile_Year_Month_bg_Folder + sourceFileName_Year_Month_bg, strFile_Year_Month_bg_Folder + file, true);
                                            }
                                        }

                                        // Am Ende: Kopiere die Quelldatei nach "default_bg.png"
                                        myNewIsolatedStorage.CopyFile(strFile_Year_Month_bg_Folder + sourceFileName_Year_Month_bg, strFile_Year_Month_bg_Folder + "default_bg.png", true);
                                    }
                                }
                            }
                    }
                    catch (Exception ex)
                    {
                        // The message names the copy step, but it covers every failure in the copy
                        // and propagation block.
                        Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Fehler bei SetVorgaben:\n" + ex.Message + "\n\n" + "storage.CopyFile(strFileTemp, strFileOrig, true).");
                    }
                } // using myNewIsolatedStorage
            } // end try
            catch (Exception ex)
            {
                // Failures outside the copy block, including index errors during the merge, are
                // logged rather than shown. The temp file is then not copied over the original.
                AddError("SetVorgaben", ex.Message);
            }
        }
    }
}
