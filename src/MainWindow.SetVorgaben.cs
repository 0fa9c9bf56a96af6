/*
 * Saves the page's current layout as defaults into an XML settings file kept in the user's
 * isolated storage. Values are read directly from the WPF panel inputs, from m_DateControl and
 * m_DateControl02, and from the arrays ArrayTexts, ArrayImages, ArrayRectangles, ArrayMonthThumbs
 * and ArrayLines. When the file is missing it is written whole. Otherwise XmlReader walks it node
 * by node while XmlWriter emits either the stored node or a replacement, steered by section flags
 * and list counters that the three node handlers share. The temp result is copied over the
 * original, and then the current month's background image may be copied over the other months'.
 */
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Xml;
using WinSCP;
using Xceed.Wpf.Toolkit;
using static Designer.MainWindow;

namespace Designer;

using Application = System.Windows.Application;
using Path = System.IO.Path;
using Rectangle = System.Windows.Shapes.Rectangle;
using Timer = System.Timers.Timer;

public partial class MainWindow
{
    /// <summary>
    /// Writes the current page's layout into the project's settings file strFileOrig as defaults.
    /// Each section is taken only when its CheckApply_ box is checked. Without a stored file a
    /// complete new settings tree is written. Otherwise the stored file is streamed element by
    /// element into CalendarSettingsTemp.xml: checked sections are overwritten with current values,
    /// everything else is copied, and the temp file then replaces the original. With bIsProjectXML
    /// a missing file ends the call without writing anything.
    /// </summary>
    private void SetVorgaben(string strFileOrig, bool bIsProjectXML = false)
    {
        // Callers pass a name relative to the project, and from here on every storage call uses
        // the joined path. For example, m_strProjectName "MyProject" and the argument
        // "settings.xml" give "MyProject/settings.xml". The temp file is built the same way, as
        // "MyProject/CalendarSettingsTemp.xml", so it sits in the same folder and the final
        // CopyFile stays inside one folder. The parameter is reassigned rather than copied, so the
        // later FileExists, OpenFile and CopyFile calls all see the prefixed form.
        strFileOrig = m_strProjectName + "/" + strFileOrig;
        // The outer try covers the whole XML pass and the copy step. The storage handle is
        // declared with using inside this try block, so it is released whenever control leaves the
        // block, whether through the early return, normal completion or an exception caught at the
        // end.
        try
        {
            // The temp file sits next to the original and is recreated by CreateFile on every
            // call, so output left by an earlier failed call never leaks into this one.
            string path = m_strProjectName + "/CalendarSettingsTemp.xml";

            // One of these flags is true while the reader is between the start and end tag of a
            // section being overwritten. While any is true, the start and end tags of children are
            // not copied, because each child is written whole from its text node.
            bool bIsInsideBG = false;
            // Set when the reader meets a days start tag while CheckApply_DataMatrix is checked.
            // Only the matching days end tag clears it. Sections sit side by side under the root
            // in the layout the fresh branch writes, so in such a file at most one of these flags
            // is true at a time, and the Text handler can test them in a fixed order.
            bool bIsInsideDays = false;
            // Set only for the one text element whose position in its list equals the focused text
            // index. Every other text element is copied node by node, with its stored values.
            bool bIsInsideText = false;
            // Keyed on the focused image index in the same way, so an image that is not focused is
            // never rewritten and keeps every stored value.
            bool bIsInsideImage = false;
            // Set for every rectangle element while rectangles are applied, because each one is
            // rewritten from the control at its own position. The rectangle end tag clears it
            // again before the next sibling starts.
            bool bIsInsideRectangle = false;
            // Set and cleared like the rectangle flag, once for each MonthThumb element while
            // month thumbs are applied.
            bool bIsInsideMonthThumb = false;
            // Set and cleared like the rectangle flag, once for each line element while lines are
            // applied. Only the item tag sets it; the lines list tag only resets the counter.
            bool bIsInsideLine = false;
            // This is the name of the most recent start element. The Text handler uses it to pick
            // which value to write.
            string currentElementName = "";

            // True when no stored file exists. It selects the branch that builds a complete file
            // from scratch instead of merging.
            bool bIsEmpty = false;

            using IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
            // For the project file a missing original is not created. The check comes before the
            // folder is created, so such a call leaves storage untouched.
            if (bIsProjectXML)
            {
                // The early return comes before anything is opened, so no temp file is created
                // either. Any temp file left by an earlier call stays untouched until a later call
                // recreates it.
                if (!storage.FileExists(strFileOrig))
                {
                    // this can occur after setting a new Date, because settings in 2xxx.xml are not loaded
                    // because AddCalendarMaster not changes the Values of DateControls
                    // because AddCalendarMaster(/SetDate first) is running before the "LoadCalendarMasterSettings from 2xxxx.xml !!!! 
                    return;
                }
            }
            // CreateFile and OpenFile below need the project folder to exist first.
            if (!storage.DirectoryExists(m_strProjectName))
            {
                // A project XML call never takes this branch, because it only gets here after its
                // file was found inside the folder. For other calls the folder is created once,
                // and an existing folder and its files are left as they are.
                storage.CreateDirectory(m_strProjectName);
            }
            // Existence has to be tested before OpenFile below. FileMode.OpenOrCreate makes the
            // file exist and would hide that it had been missing.
            if (!storage.FileExists(strFileOrig))
            {
                // Only a missing file selects the fresh branch. A file that exists but has zero
                // length still goes to the merge branch. Reading it there raises an XmlException
                // because it has no root element, and the outer catch reports that through
                // AddError.
                bIsEmpty = true;
            }

            // Für Text: wenn im Textfeld der Fokus ist, saven der Formatierung auf alle Textboxen, aber Text unverändert lassen
            int nFocusText = -1;
            // The second loop below fills this with the same first-focused rule that nFocusText
            // uses, but over ArrayImages.
            int nFocusImage = -1;
            // One position counter serves both loops. It is set back to 0 between them, so each
            // index counts positions within its own array starting at 0.
            int nNumber = 0;
            // This is the index of the first text control that has focus, or -1 when none has.
            // Only that text is the template whose formatting is applied. With -1, no stored text
            // is changed and a fresh file marks no text as template.
            foreach (MyTextControl myTextControl in ArrayTexts)
            {
                // m_bHasFocus is read as a stored field of the control. If several texts report
                // it, the break keeps the lowest index: with the texts at positions 1 and 3
                // flagged, nFocusText becomes 1 and the text at 3 is treated like any other.
                if (myTextControl.m_bHasFocus)
                {
                    // nNumber counts the controls passed so far, so at this point it equals the
                    // array index of the current control.
                    nFocusText = nNumber;
                    // Leaving at the first hit keeps later controls from being examined. The
                    // counter's value after the loop is not used, because it is reset right below.
                    break;
                }
                // Only controls without the flag reach this increment. With no focused text, the
                // loop ends with nNumber equal to the number of texts while nFocusText stays -1.
                nNumber++;
            }
            // Reset so the image loop starts counting at 0, wherever the text loop stopped.
            nNumber = 0;
            // Same for images: with -1, no stored image is overwritten and a fresh file marks no
            // image as template.
            foreach (MyImageControl myImageControl in ArrayImages)
            {
                // Same field and same lowest-index rule as for texts, applied to ArrayImages.
                if (myImageControl.m_bHasFocus)
                {
                    nFocusImage = nNumber;
                    // The text search and the image search are independent, so a focused text and
                    // a focused image can both be found in one call, and each then decides its own
                    // template entry.
                    break;
                }
                nNumber++;
            }

            // OpenOrCreate with read access creates a zero-length original when none exists. The
            // empty branch never reads from this reader, so the empty stream is never parsed, and
            // the copy below replaces the zero-length file with the new content.
            using (IsolatedStorageFileStream inputStream = storage.OpenFile(strFileOrig, FileMode.OpenOrCreate, FileAccess.Read))
            {
                using XmlReader readerSource = XmlReader.Create(inputStream);
                {
                    using IsolatedStorageFileStream outputStream = storage.CreateFile(path);
                    // Indent puts every element on its own indented line. The merge passes no
                    // whitespace nodes through, so this setting alone decides the layout of the
                    // result in both branches. A hand-formatted source is therefore reformatted on
                    // every save.
                    XmlWriterSettings settings = new()
                    {
                        Indent = true,
                        NewLineOnAttributes = true
                    };
                    using XmlWriter writerResult = XmlWriter.Create(outputStream, settings);
                    // Fresh file, written in a fixed order from current UI and control state.
                    // Background, days, month thumbs, rectangles and lines follow their
                    // CheckApply_ boxes, while texts and images are always written.
                    if (bIsEmpty)
                    {
                        // The root name settings is what the merge branch waits for at the root's
                        // end tag before appending missing sections. A file written here can
                        // therefore be merged by a later call without any extra step.
                        writerResult.WriteStartElement("settings");

                        // When this box is unchecked, a fresh file gets no background element at
                        // all. A later merge with the box checked then finds none, leaves bloadBG
                        // false, and appends a complete background just before the settings end
                        // tag.
                        if (CheckApply_Background.IsChecked.Value)
                        {
                            // Element names here must stay identical to the cases in the merge
                            // switch and to the block appended before </settings>. A name that
                            // exists only here is dropped the next time the file is merged.
                            writerResult.WriteStartElement("background");
                            // Colors are stored with ToString(). The merge case for Color1 makes
                            // the same call on the same field, so a given color gives identical
                            // text in both branches.
                            writerResult.WriteElementString("Color1", m_colorBG01.ToString());
                            // Color2 is written whatever background mode is active, so the second
                            // color stays in the file while a solid background is in use.
                            writerResult.WriteElementString("Color2", m_colorBG02.ToString());
                            // Each background mode comes from its own radio button, so the file
                            // holds one true/false flag per mode rather than a single mode value.
                            writerResult.WriteElementString("Solid", RadioBackgroundSolid.IsChecked.Value ? "true" : "false");
                            // LinearGradient and RadialGradient each come from their own radio
                            // button. If none of the background radios is checked, every mode flag
                            // is stored as false.
                            writerResult.WriteElementString("LinearGradient", RadioBackgroundLinearGradient.IsChecked.Value ? "true" : "false");
                            writerResult.WriteElementString("RadialGradient", RadioBackgroundRadialGradient.IsChecked.Value ? "true" : "false");
                            // Numbers are formatted with ToString() in the current culture, so 0.5
                            // is stored as "0,5" under a culture with a decimal comma. The file
                            // has to be parsed back with the same culture.
                            writerResult.WriteElementString("LinearGradientStartX", LinearGradientStartX.Value.ToString());
                            // Each coordinate is read from the control of the same name through
                            // its Value. The four linear values stay in the file even while the
                            // linear mode is off.
                            writerResult.WriteElementString("LinearGradientStartY", LinearGradientStartY.Value.ToString());
                            writerResult.WriteElementString("LinearGradientEndX", LinearGradientEndX.Value.ToString());
                            writerResult.WriteElementString("LinearGradientEndY", LinearGradientEndY.Value.ToString());
                            // The radial center and radii are stored next to the linear
                            // coordinates, so one file carries the values for every background
                            // mode at the same time.
                            writerResult.WriteElementString("RadialGradientCenterX", RadialGradientCenterX.Value.ToString());
                            writerResult.WriteElementString("RadialGradientCenterY", RadialGradientCenterY.Value.ToString());
                            writerResult.WriteElementString("RadialGradientRadiusX", RadialGradientRadiusX.Value.ToString());
                            writerResult.WriteElementString("RadialGradientRadiusY", RadialGradientRadiusY.Value.ToString());
                            // BackgroundImage and BackgroundPattern are two more mode radios, each
                            // stored as its own flag. After the XML pass, the image radio is
                            // tested again to decide whether background images are spread to other
                            // months.
                            writerResult.WriteElementString("BackgroundImage", RadioBackgroundImage.IsChecked.Value ? "true" : "false");
                            writerResult.WriteElementString("BackgroundPattern", RadioBackgroundPattern.IsChecked.Value ? "true" : "false");
                            // m_strBGpatternImage is written as it is. An empty value produces an
                            // empty element, which a later merge reaches through the empty-element
                            // path rather than through a text node.
                            writerResult.WriteElementString("BackgroundPatternImage", m_strBGpatternImage);
                            // BGImageTransparenz is read from the control of the same name and
                            // written with ToString(), like every numeric value in this method.
                            writerResult.WriteElementString("BGImageTransparenz", BGImageTransparenz.Value.ToString());
                            // The element BGImagePosX and its source control SliderBGImageSectionH
                            // have different names, and BGImagePosY pairs with
                            // SliderBGImageSectionV. The merge case and the appended block use the
                            // same pairing, so all three places have to agree.
                            writerResult.WriteElementString("BGImagePosX", SliderBGImageSectionH.Value.ToString());
                            writerResult.WriteElementString("BGImagePosY", SliderBGImageSectionV.Value.ToString());
                            // The border flag comes from a checkbox, while width and color come
                            // from separate sources. Width and color are stored even while the
                            // border is off.
                            writerResult.WriteElementString("BackgroundBorder", CheckBackgroundBorder.IsChecked.Value ? "true" : "false");
                            writerResult.WriteElementString("BG_BorderWidth", UpDownBG_BorderWidth.Value.ToString());
                            writerResult.WriteElementString("BG_BorderColor", m_colorBG_Border.ToString());
                            // Closes background. Every section written here has child elements, so
                            // WriteEndElement produces a separate end tag rather than a
                            // self-closing one.
                            writerResult.WriteEndElement();
                        }
                        // The days element is guarded by CheckApply_DataMatrix. The merge and the
                        // appended block use the same box, read once into bDataMatrix, so the
                        // checkbox name and the element name never match.
                        if (CheckApply_DataMatrix.IsChecked.Value)
                        {
                            // Every days value is a flat child of this one element with no
                            // nesting. The merge relies on that when it rewrites each child from
                            // its single text node.
                            writerResult.WriteStartElement("days");
                            // The matrix position is read from the UpDownDaysPosX and
                            // UpDownDaysPosY inputs. The second date control's position further
                            // down comes from m_DateControl02's own fields instead.
                            writerResult.WriteElementString("PosX", UpDownDaysPosX.Value.ToString());
                            writerResult.WriteElementString("PosY", UpDownDaysPosY.Value.ToString());
                            // ZIndex is taken from the m_DateControl field, not from a panel
                            // input, although its neighbours come from inputs.
                            writerResult.WriteElementString("ZIndex", m_DateControl.m_nZIndex.ToString());
                            // RotationZ and the two skew values come from panel inputs, and the
                            // merge rewrites the same three from the same inputs.
                            writerResult.WriteElementString("RotationZ", UpDownDaysRotationZ.Value.ToString());
                            writerResult.WriteElementString("SkewX", UpDownDaysSkewX.Value.ToString());
                            writerResult.WriteElementString("SkewY", UpDownDaysSkewY.Value.ToString());
                            // ColumnsWidth is read from UpDownDaysColumns and RowsHeight from
                            // UpDownDaysRows. Element names and control names differ here, so this
                            // mapping is where they have to be looked up.
                            writerResult.WriteElementString("ColumnsWidth", UpDownDaysColumns.Value.ToString());
                            writerResult.WriteElementString("Column1Width", UpDownDaysColumn1Width.Value.ToString());
                            // AdditionalColumns is read from UpDownDays_NumberOfZusatzspalten and
                            // written with ToString().
                            writerResult.WriteElementString("AdditionalColumns", UpDownDays_NumberOfZusatzspalten.Value.ToString());
                            writerResult.WriteElementString("RowsHeight", UpDownDaysRows.Value.ToString());
                            // CenterX and the other bool fields are written as the lowercase
                            // literals true and false, never through bool.ToString(), which would
                            // give True and False. A reader of this file can therefore compare
                            // against the lowercase strings.
                            writerResult.WriteElementString("CenterX", m_DateControl.m_bCenterX ? "true" : "false");
                            // For the date matrix, Visibility stores the m_bShow field. The list
                            // items further down store whether their WPF Visibility equals Visible
                            // instead.
                            writerResult.WriteElementString("Visibility", m_DateControl.m_bShow ? "true" : "false");
                            writerResult.WriteElementString("ShowDayNames", m_DateControl.m_bShowDayNames ? "true" : "false");
                            // The separate day-name row is stored as two elements: the one
                            // beginning with b holds the on/off field, and the one beginning with
                            // d holds the height from UpDownDayNamesRowHeight.
                            writerResult.WriteElementString("bDayNames_SeparateRowHeight", m_DateControl.m_bDayNames_SeparateRowHeight ? "true" : "false");
                            writerResult.WriteElementString("dDayNames_SeparateRowHeight", UpDownDayNamesRowHeight.Value.ToString());
                            // Font family names are stored as plain strings taken from the control
                            // fields, without any conversion.
                            writerResult.WriteElementString("DayNamesFont", m_DateControl.m_strFontFamilyDayNames);
                            writerResult.WriteElementString("DayNamesColor", m_DateControl.m_colorDayNames.ToString());
                            // The relative size field is written as a double. WorkingDaysSize,
                            // WeekNumbersSize and TextBelowDaysSize follow the same rule.
                            writerResult.WriteElementString("DayNamesSize", m_DateControl.m_dFontSizeDayNamesRel.ToString());
                            writerResult.WriteElementString("DayNamesBold", m_DateControl.m_bBoldDayNames ? "true" : "false");
                            // DayNamesColor_LikeNumbers and DayNames_SeparateColors are stored as
                            // two independent flags. The code writes both without checking how
                            // they combine.
                            writerResult.WriteElementString("DayNamesColor_LikeNumbers", m_DateControl.m_bDayNamesColor_LikeNumbers ? "true" : "false");
                            writerResult.WriteElementString("DayNames_SeparateColors", m_DateControl.m_bDayNames_SeparateColors ? "true" : "false");
                            // Seven per-day colors follow, one element for each suffix from MO to
                            // SO. They are stored even while DayNames_SeparateColors is off, so
                            // the individual colors stay in the file.
                            writerResult.WriteElementString("colorDayNames_MO", m_DateControl.m_colorDayNames_MO.ToString());
                            writerResult.WriteElementString("colorDayNames_DI", m_DateControl.m_colorDayNames_DI.ToString());
                            writerResult.WriteElementString("colorDayNames_MI", m_DateControl.m_colorDayNames_MI.ToString());
                            writerResult.WriteElementString("colorDayNames_DO", m_DateControl.m_colorDayNames_DO.ToString());
                            writerResult.WriteElementString("colorDayNames_FR", m_DateControl.m_colorDayNames_FR.ToString());
                            writerResult.WriteElementString("colorDayNames_SA", m_DateControl.m_colorDayNames_SA.ToString());
                            writerResult.WriteElementString("colorDayNames_SO", m_DateControl.m_colorDayNames_SO.ToString());
                            // The working-day font, color, size and bold state all come from
                            // m_DateControl fields.
                            writerResult.WriteElementString("WorkingDaysFont", m_DateControl.m_strFontFamilyWorkingDays);
                            writerResult.WriteElementString("WorkingDaysColor", m_DateControl.m_colorWorkingDays.ToString());
                            writerResult.WriteElementString("WorkingDaysSize", m_DateControl.m_dFontSizeWorkingDaysRel.ToString());
                            writerResult.WriteElementString("WorkingDaysBold", m_DateControl.m_bBoldWorkingDays ? "true" : "false");
                            // WeekNumbersShow is the flag. Font, color, size, bold state and
                            // position are stored whether or not week numbers are shown.
                            writerResult.WriteElementString("WeekNumbersShow", m_DateControl.m_bShowWeekNumbers ? "true" : "false");
                            writerResult.WriteElementString("WeekNumbersFont", m_DateControl.m_strFontFamilyWeekNumbers);
                            writerResult.WriteElementString("WeekNumbersColor", m_DateControl.m_colorWeekNumbers.ToString());
                            writerResult.WriteElementString("WeekNumbersSize", m_DateControl.m_dFontSizeWeekNumbersRel.ToString());
                            writerResult.WriteElementString("WeekNumbersBold", m_DateControl.m_bBoldWeekNumbers ? "true" : "false");
                            // WeekNumbersPosition is a string field written unchanged.
                            writerResult.WriteElementString("WeekNumbersPosition", m_DateControl.m_strWeekNumbersPosition);
                            // For the date matrix only the school-holiday country code is stored.
                            // There is no on/off flag here and no "n" substitution, unlike the
                            // month thumbs.
                            writerResult.WriteElementString("SchoolHolidaysCountryCode", m_DateControl.m_strSchoolHolidaysCountryCode);
                            // Free-day, school-holiday and special-day colors are three separate
                            // fields, each written with ToString().
                            writerResult.WriteElementString("FreeDaysColor", m_DateControl.m_colorFreeDays.ToString());
                            writerResult.WriteElementString("SchoolHolidaysColor", m_DateControl.m_colorSchoolHolidays.ToString());
                            writerResult.WriteElementString("SpecialDaysColor", m_DateControl.m_colorSpecialDays.ToString());
                            // Whether Saturdays and Sundays count as free days is stored as two
                            // separate flags.
                            writerResult.WriteElementString("SaturdaysAsFreedays", m_DateControl.m_bSaturdaysAsFreedays ? "true" : "false");
                            writerResult.WriteElementString("SundaysAsFreedays", m_DateControl.m_bSundaysAsFreedays ? "true" : "false");
                            // Layout is an integer field written with ToString().
                            writerResult.WriteElementString("Layout", m_DateControl.m_nLayout.ToString());
                            // Split is a bool field of m_DateControl, stored as a lowercase
                            // literal.
                            writerResult.WriteElementString("Split", m_DateControl.m_bSplit ? "true" : "false");

                            // Fields of m_DateControl02 go into the same days group with a "02"
                            // suffix, so both date controls are stored and applied together.
                            writerResult.WriteElementString("PosX02", m_DateControl02.m_PosXRel.ToString());
                            writerResult.WriteElementString("PosY02", m_DateControl02.m_PosYRel.ToString());
                            // The second control's z-order is kept apart from the first control's
                            // ZIndex by its 02 suffix.
                            writerResult.WriteElementString("ZIndex02", m_DateControl02.m_nZIndex.ToString());
                            // RotationZ02 comes from m_DateControl02.m_ProjectionZ, whereas the
                            // first control's RotationZ comes from the UpDownDaysRotationZ input.
                            writerResult.WriteElementString("RotationZ02", m_DateControl02.m_ProjectionZ.ToString());
                            // CenterX02 is the only flag stored for the second date control. Its
                            // other values here are position, z-order and rotation.
                            writerResult.WriteElementString("CenterX02", m_DateControl02.m_bCenterX ? "true" : "false");

                            // The text-below-days values come from m_DateControl only, and
                            // m_DateControl02 has no counterpart in this group.
                            writerResult.WriteElementString("TextBelowDays", m_DateControl.m_bTextBelowDays ? "true" : "false");
                            writerResult.WriteElementString("TextBelowDaysSize", m_DateControl.m_dFontSizeTextBelowDaysRel.ToString());
                            // TextBelowDays_Scale is a separate double, stored next to the
                            // relative size above.
                            writerResult.WriteElementString("TextBelowDays_Scale", m_DateControl.m_dTextBelowDays_Scale.ToString());
                            // The separate-color flag and its color are stored together, and the
                            // color is kept even while the flag is off.
                            writerResult.WriteElementString("TextBelowDays_FontColorSeparate", m_DateControl.m_bTextBelowDays_FontColorSeparate ? "true" : "false");
                            writerResult.WriteElementString("colorTextBelowDays_FontColorSeparate", m_DateControl.m_colorTextBelowDays_FontColorSeparate.ToString());

                            // The matrix border draws on three sources. The on/off state comes
                            // from the CheckMatrixBorder box, thickness and radius come from
                            // UpDown inputs, and the color comes from m_DateControl.m_colorBorder.
                            writerResult.WriteElementString("ShowMatrixBorder", CheckMatrixBorder.IsChecked.Value ? "true" : "false");
                            writerResult.WriteElementString("MatrixBorderThickness", UpDownMatrixBorderThickness.Value.ToString());
                            writerResult.WriteElementString("MatrixBorderRadius", UpDownMatrixBorderRadius.Value.ToString());
                            writerResult.WriteElementString("MatrixBorderColor", m_DateControl.m_colorBorder.ToString());

                            // The matrix background is split the same way: the flag comes from
                            // CheckMatrixBackground and the color from
                            // m_DateControl.m_colorBackground.
                            writerResult.WriteElementString("ShowMatrixBackground", CheckMatrixBackground.IsChecked.Value ? "true" : "false");
                            writerResult.WriteElementString("MatrixBackgroundColor", m_DateControl.m_colorBackground.ToString());

                            // Horizontal grid lines store the show flag, thickness, the Solid and
                            // Linear mode flags and two colors. Both colors are written whatever
                            // the mode, so the second color survives a switch to solid.
                            writerResult.WriteElementString("ShowMatrixLinesH", m_DateControl.m_bShowLinesH ? "true" : "false");
                            writerResult.WriteElementString("MatrixLinesHThickness", m_DateControl.m_dLinesHThickness.ToString());
                            writerResult.WriteElementString("LinesH_Color_Solid", m_DateControl.m_bLinesH_Color_Solid ? "true" : "false");
                            writerResult.WriteElementString("LinesH_Color_Linear", m_DateControl.m_bLinesH_Color_Linear ? "true" : "false");
                            writerResult.WriteElementString("MatrixLinesHColor", m_DateControl.m_colorLinesH.ToString());
                            writerResult.WriteElementString("MatrixLinesHColor2", m_DateControl.m_colorLinesH2.ToString());

                            // Vertical grid lines use the same six fields as the horizontal ones,
                            // with V in place of H in every name.
                            writerResult.WriteElementString("ShowMatrixLinesV", m_DateControl.m_bShowLinesV ? "true" : "false");
                            writerResult.WriteElementString("MatrixLinesVThickness", m_DateControl.m_dLinesVThickness.ToString());
                            writerResult.WriteElementString("LinesV_Color_Solid", m_DateControl.m_bLinesV_Color_Solid ? "true" : "false");
                            writerResult.WriteElementString("LinesV_Color_Linear", m_DateControl.m_bLinesV_Color_Linear ? "true" : "false");
                            writerResult.WriteElementString("MatrixLinesVColor", m_DateControl.m_colorLinesV.ToString());
                            writerResult.WriteElementString("MatrixLinesVColor2", m_DateControl.m_colorLinesV2.ToString());
                            // Closes days. Days is the only section built from single controls;
                            // every section after it is a list.
                            writerResult.WriteEndElement();
                        }
                        // With an empty ArrayMonthThumbs the list has no children and is written
                        // as a self-closing MonthThumbs tag. A later merge still sees that start
                        // tag and sets bLoadMonthThumb, so no second list is appended.
                        if (CheckApply_MonthThumbs.IsChecked.Value)
                        {
                            writerResult.WriteStartElement("MonthThumbs");
                            // One MonthThumb is written per control in ArrayMonthThumbs order.
                            // Merging later maps the n-th MonthThumb of a list back to the n-th
                            // control.
                            foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                            {
                                // Each thumb is one child element with flat value children,
                                // matching what the merge expects inside MonthThumb.
                                writerResult.WriteStartElement("MonthThumb");
                                // Only Visible counts as shown; Hidden and Collapsed are both
                                // stored as false.
                                writerResult.WriteElementString("Visibility", myMonthThumbControl.Visibility.Equals(Visibility.Visible) ? "true" : "false");
                                // PosX and PosY come from the control's relative position fields.
                                writerResult.WriteElementString("PosX", myMonthThumbControl.m_PosXRel.ToString());
                                writerResult.WriteElementString("PosY", myMonthThumbControl.m_PosYRel.ToString());
                                // ZIndex is the control's own integer field.
                                writerResult.WriteElementString("ZIndex", myMonthThumbControl.m_nZIndex.ToString());
                                // Month and Year are integers written without padding, so month 3
                                // is stored as 3.
                                writerResult.WriteElementString("Month", myMonthThumbControl.m_nMonth.ToString());
                                writerResult.WriteElementString("Year", myMonthThumbControl.m_nYear.ToString());
                                // Layout, ColumnWidth and RowHeight come from m_nLayout,
                                // m_dColumnWidthRel and m_dRowHeightRel.
                                writerResult.WriteElementString("Layout", myMonthThumbControl.m_nLayout.ToString());
                                writerResult.WriteElementString("ColumnWidth", myMonthThumbControl.m_dColumnWidthRel.ToString());
                                writerResult.WriteElementString("RowHeight", myMonthThumbControl.m_dRowHeightRel.ToString());
                                writerResult.WriteElementString("ShowYear", myMonthThumbControl.m_bShowYear ? "true" : "false");
                                // TitelAlignment is written with ToString() of m_TitelAlignment.
                                writerResult.WriteElementString("TitelAlignment", myMonthThumbControl.m_TitelAlignment.ToString());
                                // The title group stores font family, bold state, color and
                                // relative size.
                                writerResult.WriteElementString("FontFamilyTitel", myMonthThumbControl.m_strFontFamilyTitel);
                                writerResult.WriteElementString("BoldTitel", myMonthThumbControl.m_bBoldTitel ? "true" : "false");
                                writerResult.WriteElementString("colorTitel", myMonthThumbControl.m_colorTitel.ToString());
                                writerResult.WriteElementString("FontSizeTitel", myMonthThumbControl.m_dFontSizeTitelRel.ToString());
                                // The day-name, working-day and week-number groups each store
                                // family, bold state, color and size, in slightly different
                                // element orders. The merge matches children by name, so their
                                // order inside a MonthThumb does not matter there.
                                writerResult.WriteElementString("ShowDayNames", myMonthThumbControl.m_bShowDayNames ? "true" : "false");
                                writerResult.WriteElementString("FontFamilyDayNames", myMonthThumbControl.m_strFontFamilyDayNames);
                                writerResult.WriteElementString("BoldDayNames", myMonthThumbControl.m_bBoldDayNames ? "true" : "false");
                                writerResult.WriteElementString("colorDayNames", myMonthThumbControl.m_colorDayNames.ToString());
                                writerResult.WriteElementString("FontSizeDayNames", myMonthThumbControl.m_dFontSizeDayNamesRel.ToString());
                                writerResult.WriteElementString("FontFamilyWorkingDays", myMonthThumbControl.m_strFontFamilyWorkingDays);
                                writerResult.WriteElementString("BoldWorkingDays", myMonthThumbControl.m_bBoldWorkingDays ? "true" : "false");
                                writerResult.WriteElementString("colorWorkingDays", myMonthThumbControl.m_colorWorkingDays.ToString());
                                writerResult.WriteElementString("FontSizeWorkingDays", myMonthThumbControl.m_dFontSizeWorkingDaysRel.ToString());
                                writerResult.WriteElementString("FontFamilyWeekNumbers", myMonthThumbControl.m_strFontFamilyWeekNumbers);
                                writerResult.WriteElementString("ShowWeekNumbers", myMonthThumbControl.m_bShowWeekNumbers ? "true" : "false");
                                writerResult.WriteElementString("BoldWeekNumbers", myMonthThumbControl.m_bBoldWeekNumbers ? "true" : "false");
                                writerResult.WriteElementString("colorWeekNumbers", myMonthThumbControl.m_colorWeekNumbers.ToString());
                                writerResult.WriteElementString("FontSizeWeekNumbers", myMonthThumbControl.m_dFontSizeWeekNumbersRel.ToString());
                                // colorFreeDays is one color for the thumb, stored next to the
                                // Saturday and Sunday flags.
                                writerResult.WriteElementString("colorFreeDays", myMonthThumbControl.m_colorFreeDays.ToString());
                                writerResult.WriteElementString("SaturdaysAsFreedays", myMonthThumbControl.m_bSaturdaysAsFreedays ? "true" : "false");
                                writerResult.WriteElementString("SundaysAsFreedays", myMonthThumbControl.m_bSundaysAsFreedays ? "true" : "false");
                                // PublicHolidays is the on/off flag that also decides what
                                // PublicHolidaysCountry holds a few elements further on.
                                writerResult.WriteElementString("PublicHolidays", myMonthThumbControl.m_bPublicHolidays ? "true" : "false");
                                // With public holidays off, the country is stored as "n" instead
                                // of the control's country.
                                string strPublicHolidaysCountry = (myMonthThumbControl.m_bPublicHolidays ? myMonthThumbControl.m_strPublicHolidaysCountry : "n");
                                writerResult.WriteElementString("PublicHolidaysCountry", strPublicHolidaysCountry);
                                // PublicHolidaysStaat is written as stored even while public
                                // holidays are off, unlike the country, which becomes "n".
                                writerResult.WriteElementString("PublicHolidaysStaat", myMonthThumbControl.m_strPublicHolidaysStaat);
                                // The public-holiday background has its own flag and its own
                                // color. The color is stored whatever the flag says.
                                writerResult.WriteElementString("BackgroundPublicHolidays", myMonthThumbControl.m_bcolorBackgroundPublicHolidays ? "true" : "false");
                                writerResult.WriteElementString("colorBackgroundPublicHolidays", myMonthThumbControl.m_colorBackgroundPublicHolidays.ToString());
                                // SchoolHolidays is the flag that chooses between the stored
                                // country and "n" for the next element.
                                writerResult.WriteElementString("SchoolHolidays", myMonthThumbControl.m_bSchoolHolidays ? "true" : "false");
                                // The same variable is reused for the school-holiday country, with
                                // the same "n" rule.
                                strPublicHolidaysCountry = (myMonthThumbControl.m_bSchoolHolidays ? myMonthThumbControl.m_strSchoolHolidaysCountry : "n");
                                writerResult.WriteElementString("SchoolHolidaysCountry", strPublicHolidaysCountry);
                                // SchoolHolidaysCountryCode is written as stored, without the "n"
                                // rule that applies to the country.
                                writerResult.WriteElementString("SchoolHolidaysCountryCode", myMonthThumbControl.m_strSchoolHolidaysCountryCode);
                                writerResult.WriteElementString("colorSchoolHolidays", myMonthThumbControl.m_colorSchoolHolidays.ToString());
                                writerResult.WriteElementString("BackgroundSchoolHolidays", myMonthThumbControl.m_bcolorBackgroundSchoolHolidays ? "true" : "false");
                                writerResult.WriteElementString("colorBackgroundSchoolHolidays", myMonthThumbControl.m_colorBackgroundSchoolHolidays.ToString());
                                writerResult.WriteEndElement();
                            }
                            // Closes MonthThumbs after exactly one child per control, so in a
                            // fresh file the list length always equals ArrayMonthThumbs.Length.
                            writerResult.WriteEndElement();
                        }
                        // Rectangles come only from ArrayRectangles. With an empty array the list
                        // is written as a self-closing rectangles tag.
                        if (CheckApply_Rectangles.IsChecked.Value)
                        {
                            writerResult.WriteStartElement("rectangles");
                            // Rectangles and lines are stored in array order, and the merge relies
                            // on that same order.
                            foreach (MyRectangleControl myRectangleControl in ArrayRectangles)
                            {
                                // Each rectangle stores size, position, rotation, z-order, one
                                // background color, its stroke values and an opacity brush image.
                                writerResult.WriteStartElement("rectangle");
                                writerResult.WriteElementString("Visibility", myRectangleControl.Visibility.Equals(Visibility.Visible) ? "true" : "false");
                                // CenterX is a bool field of the rectangle control, stored as a
                                // lowercase literal.
                                writerResult.WriteElementString("CenterX", myRectangleControl.m_bCenterX ? "true" : "false");
                                // Width and Height use the control's relative fields m_WidthRel
                                // and m_HeightRel.
                                writerResult.WriteElementString("Width", myRectangleControl.m_WidthRel.ToString());
                                writerResult.WriteElementString("Height", myRectangleControl.m_HeightRel.ToString());
                                writerResult.WriteElementString("PosX", myRectangleControl.m_PosXRel.ToString());
                                writerResult.WriteElementString("PosY", myRectangleControl.m_PosYRel.ToString());
                                // RotationZ is taken from m_ProjectionZ, the same field name that
                                // texts, images and lines use.
                                writerResult.WriteElementString("RotationZ", myRectangleControl.m_ProjectionZ.ToString());
                                writerResult.WriteElementString("ZIndex", myRectangleControl.m_nZIndex.ToString());
                                // Rectangles store only m_colorBackground1, under BGColor, while
                                // lines store both background colors under numbered names.
                                writerResult.WriteElementString("BGColor", myRectangleControl.m_colorBackground1.ToString());
                                // Stroke thickness, radius and color are stored even while
                                // ShowStroke is false.
                                writerResult.WriteElementString("ShowStroke", myRectangleControl.m_bShowStroke ? "true" : "false");
                                writerResult.WriteElementString("StrokeThickness", myRectangleControl.m_dStrokeThickness.ToString());
                                writerResult.WriteElementString("StrokeRadius", myRectangleControl.m_dStrokeRadius.ToString());
                                writerResult.WriteElementString("StrokeColor", myRectangleControl.m_StrokeColor.ToString());
                                // The opacity brush image is stored as a flag plus a string name,
                                // written unchanged.
                                writerResult.WriteElementString("ShowOpacityBrushImage", myRectangleControl.m_bShowOpacityBrushImage ? "true" : "false");
                                writerResult.WriteElementString("OpacityBrushImage", myRectangleControl.m_strOpacityBrushImage);
                                writerResult.WriteEndElement();
                            }
                            writerResult.WriteEndElement();
                        }
                        // Lines are written in ArrayLines order. This block and the merge's
                        // per-position rewrite are the only places that produce line elements.
                        if (CheckApply_Lines.IsChecked.Value)
                        {
                            writerResult.WriteStartElement("lines");
                            foreach (MyLineControl myLineControl in ArrayLines)
                            {
                                writerResult.WriteStartElement("line");
                                writerResult.WriteElementString("Visibility", myLineControl.Visibility.Equals(Visibility.Visible) ? "true" : "false");
                                // Length and Thickness come from the relative fields m_LengthRel
                                // and m_ThicknessRel.
                                writerResult.WriteElementString("Length", myLineControl.m_LengthRel.ToString());
                                writerResult.WriteElementString("Thickness", myLineControl.m_ThicknessRel.ToString());
                                writerResult.WriteElementString("PosX", myLineControl.m_PosXRel.ToString());
                                writerResult.WriteElementString("PosY", myLineControl.m_PosYRel.ToString());
                                writerResult.WriteElementString("RotationZ", myLineControl.m_ProjectionZ.ToString());
                                writerResult.WriteElementString("ZIndex", myLineControl.m_nZIndex.ToString());
                                // Lines store two colors and the Solid and Linear flags, so both
                                // colors survive a switch between the two modes.
                                writerResult.WriteElementString("BGColor01", myLineControl.m_colorBackground1.ToString());
                                writerResult.WriteElementString("BGColor02", myLineControl.m_colorBackground2.ToString());
                                writerResult.WriteElementString("Color_Solid", myLineControl.m_bColor_Solid ? "true" : "false");
                                writerResult.WriteElementString("Color_Linear", myLineControl.m_bColor_Linear ? "true" : "false");
                                writerResult.WriteEndElement();
                            }
                            writerResult.WriteEndElement();
                        }
                        // Written unconditionally, unlike the sections above. CheckApply_TextBox
                        // and CheckApply_Images are not consulted for a fresh file.
                        writerResult.WriteStartElement("texts");
                        // nNumberT tracks the position within ArrayTexts and is compared with
                        // nFocusText to pick the template entry. It is reused for images below.
                        int nNumberT = 0;
                        // Every text control is written, visible or not, so positions in the file
                        // line up with ArrayTexts indices.
                        foreach (MyTextControl myTextControl in ArrayTexts)
                        {
                            // This changes the live control, not just the file: an empty text is
                            // collapsed on the page and is therefore stored with Visibility false.
                            if (myTextControl.TheTextBox.Text.Length < 1)
                            {
                                // empty textboxes sould not be visible (new files)
                                myTextControl.Visibility = Visibility.Collapsed;
                            }
                            writerResult.WriteStartElement("text");
                            // Only the text at the focused index gets IsTemplate true. With no
                            // focused text, every entry is false.
                            writerResult.WriteElementString("IsTemplate", nNumberT.Equals(nFocusText) ? "true" : "false");
                            // Visibility is read after the empty-text rule above, so a text with
                            // no characters is stored as hidden.
                            writerResult.WriteElementString("Visibility", myTextControl.Visibility.Equals(Visibility.Visible) ? "true" : "false");
                            writerResult.WriteElementString("CenterX", myTextControl.m_bCenterX ? "true" : "false");
                            // Position, rotation and z-order come from the control's relative
                            // fields, as for the other kinds of control.
                            writerResult.WriteElementString("PosX", myTextControl.m_PosXRel.ToString());
                            writerResult.WriteElementString("PosY", myTextControl.m_PosYRel.ToString());
                            writerResult.WriteElementString("RotationZ", myTextControl.m_ProjectionZ.ToString());
                            writerResult.WriteElementString("ZIndex", myTextControl.m_nZIndex.ToString());
                            // FixedWidth is a flag stored beside Width, and Width is written in
                            // either state.
                            writerResult.WriteElementString("FixedWidth", myTextControl.m_bFixedWidth ? "true" : "false");
                            writerResult.WriteElementString("Width", myTextControl.m_WidthRel.ToString());
                            // ShowBG and ShowBorder map to m_bcolorBackground and m_bcolorBorder,
                            // so the element names do not match the field names.
                            writerResult.WriteElementString("ShowBG", myTextControl.m_bcolorBackground ? "true" : "false");
                            writerResult.WriteElementString("BGColor", myTextControl.m_colorBackground.ToString());
                            writerResult.WriteElementString("ShowBorder", myTextControl.m_bcolorBorder ? "true" : "false");
                            writerResult.WriteElementString("BorderThickness", myTextControl.m_dBorderThickness.ToString());
                            writerResult.WriteElementString("BorderColor", myTextControl.m_colorBorder.ToString());
                            // BorderRadius is read from m_dStrokeRadius, another element whose
                            // name differs from its field.
                            writerResult.WriteElementString("BorderRadius", myTextControl.m_dStrokeRadius.ToString());
                            // The shadow group stores depth, blur radius from m_dBlurRadius,
                            // direction and color, all of them whatever ShowShadow says.
                            writerResult.WriteElementString("ShowShadow", myTextControl.m_bShowShadow ? "true" : "false");
                            writerResult.WriteElementString("ShadowDepth", myTextControl.m_dShadowDepth.ToString());
                            writerResult.WriteElementString("ShadowBlurRadius", myTextControl.m_dBlurRadius.ToString());
                            writerResult.WriteElementString("ShadowDirection", myTextControl.m_dShadowDirection.ToString());
                            writerResult.WriteElementString("ShadowColor", myTextControl.m_ShadowColor.ToString());
                            // The mirror group stores angle, height, distance, horizontal offset,
                            // strength and two gradient stops. Texts store MirrorPosX, which
                            // images do not have.
                            writerResult.WriteElementString("ShowMirror", myTextControl.m_bShowMirror ? "true" : "false");
                            writerResult.WriteElementString("MirrorAngle", myTextControl.m_dMirrorAngle.ToString());
                            writerResult.WriteElementString("MirrorHeight", myTextControl.m_dMirrorHeight.ToString());
                            writerResult.WriteElementString("MirrorDistance", myTextControl.m_dMirrorDistance.ToString());
                            writerResult.WriteElementString("MirrorPosX", myTextControl.m_dMirrorPosX.ToString());
                            writerResult.WriteElementString("MirrorStrength", myTextControl.m_dMirrorStrength.ToString());
                            writerResult.WriteElementString("MirrorGradientStop01", myTextControl.m_dMirrorGradientStop01.ToString());
                            writerResult.WriteElementString("MirrorGradientStop02", myTextControl.m_dMirrorGradientStop02.ToString());
                            // Real text is stored only for a focused control with the content
                            // option checked. Every other entry gets the placeholder, so a fresh
                            // file carries formatting but not the other boxes' texts.
                            if (CheckApply_TextBox_Content.IsChecked.Value && myTextControl.m_bHasFocus)
                            {
                                // GetText() supplies the stored content here, whereas the empty
                                // check above reads TheTextBox.Text directly.
                                writerResult.WriteElementString("Text", myTextControl.GetText());
                            }
                            else
                            {
                                // The placeholder is a fixed literal. The merge never writes it,
                                // and for texts it writes either stored content, the control's
                                // text or the free-days literal.
                                writerResult.WriteElementString("Text", "Hier Text einfügen");
                            }
                            // FontSize stores the relative field m_dFontSizeRel.
                            writerResult.WriteElementString("FontSize", myTextControl.m_dFontSizeRel.ToString());

                            // Bold, italic and underline are three independent flags.
                            writerResult.WriteElementString("Font_Bold", myTextControl.m_bFont_Bold ? "true" : "false");
                            writerResult.WriteElementString("Font_Italic", myTextControl.m_bFont_Italic ? "true" : "false");
                            writerResult.WriteElementString("Font_Underline", myTextControl.m_bFont_Underline ? "true" : "false");
                            // Font_TextAlignment is written with ToString() of the control's
                            // field.
                            writerResult.WriteElementString("Font_TextAlignment", myTextControl.m_Font_TextAlignment.ToString());
                            writerResult.WriteElementString("Font_Family", myTextControl.m_strFont_Family);
                            // Two font colors and the Solid and Linear flags are stored, as for
                            // lines, so both colors outlive a mode change.
                            writerResult.WriteElementString("Font_Color", myTextControl.m_Font_Color.ToString());
                            writerResult.WriteElementString("Font_Color2", myTextControl.m_Font_Color2.ToString());
                            writerResult.WriteElementString("Font_Color_Solid", myTextControl.m_bFont_Color_Solid ? "true" : "false");
                            writerResult.WriteElementString("Font_Color_Linear", myTextControl.m_bFont_Color_Linear ? "true" : "false");

                            // The font gradient's start and end points come from fields of the
                            // text control, unlike the page background, whose gradient points come
                            // from panel inputs.
                            writerResult.WriteElementString("FontLinearGradientStartX", myTextControl.m_FontLinearGradientStartX.ToString());
                            writerResult.WriteElementString("FontLinearGradientStartY", myTextControl.m_FontLinearGradientStartY.ToString());
                            writerResult.WriteElementString("FontLinearGradientEndX", myTextControl.m_FontLinearGradientEndX.ToString());
                            writerResult.WriteElementString("FontLinearGradientEndY", myTextControl.m_FontLinearGradientEndY.ToString());

                            writerResult.WriteEndElement();
                            // Incremented after each text is closed, so the next IsTemplate
                            // comparison uses the next index.
                            nNumberT++;
                        }
                        writerResult.WriteEndElement();
                        // The images list follows the texts directly. Both lists are written even
                        // while CheckApply_TextBox or CheckApply_Images is unchecked.
                        writerResult.WriteStartElement("images");
                        // The position restarts for images and is matched against nFocusImage.
                        nNumberT = 0;
                        // Every image control is written, so image positions in the file match
                        // ArrayImages indices.
                        foreach (MyImageControl myImageControl in ArrayImages)
                        {
                            writerResult.WriteStartElement("image");
                            // As with texts, IsTemplate is true only at the focused image index,
                            // so at most one image is marked.
                            writerResult.WriteElementString("IsTemplate", nNumberT.Equals(nFocusImage) ? "true" : "false");
                            writerResult.WriteElementString("Visibility", myImageControl.Visibility.Equals(Visibility.Visible) ? "true" : "false");
                            writerResult.WriteElementString("CenterX", myImageControl.m_bCenterX ? "true" : "false");
                            // Images store CenterY as well as CenterX, while texts and rectangles
                            // store only CenterX.
                            writerResult.WriteElementString("CenterY", myImageControl.m_bCenterY ? "true" : "false");
                            writerResult.WriteElementString("Width", myImageControl.m_WidthRel.ToString());
                            // KeepImageRatio and the two ImageOtherRatioMove values are stored
                            // together as one group.
                            writerResult.WriteElementString("KeepImageRatio", myImageControl.m_bKeepImageRatio ? "true" : "false");
                            writerResult.WriteElementString("ImageOtherRatioMoveH", myImageControl.m_nImageOtherRatioMoveH.ToString());
                            writerResult.WriteElementString("ImageOtherRatioMoveV", myImageControl.m_nImageOtherRatioMoveV.ToString());
                            // Zoom and its two move offsets are the integers m_nImageZoom,
                            // m_nImageZoomMoveH and m_nImageZoomMoveV.
                            writerResult.WriteElementString("ImageZoom", myImageControl.m_nImageZoom.ToString());
                            writerResult.WriteElementString("ImageZoomMoveH", myImageControl.m_nImageZoomMoveH.ToString());
                            writerResult.WriteElementString("ImageZoomMoveV", myImageControl.m_nImageZoomMoveV.ToString());
                            // Height comes after the zoom values here. The merge matches children
                            // by name, so this order carries no meaning there.
                            writerResult.WriteElementString("Height", myImageControl.m_HeightRel.ToString());
                            writerResult.WriteElementString("PosX", myImageControl.m_PosXRel.ToString());
                            writerResult.WriteElementString("PosY", myImageControl.m_PosYRel.ToString());
                            writerResult.WriteElementString("RotationZ", myImageControl.m_ProjectionZ.ToString());
                            writerResult.WriteElementString("ZIndex", myImageControl.m_nZIndex.ToString());
                            // RoundedCorners is the flag, and its radius is stored from
                            // m_dStrokeRadius under StrokeRadius.
                            writerResult.WriteElementString("RoundedCorners", myImageControl.m_bRoundedCorners ? "true" : "false");
                            writerResult.WriteElementString("StrokeRadius", myImageControl.m_dStrokeRadius.ToString());
                            // The skew flag and both skew angles are stored together.
                            writerResult.WriteElementString("Skew", myImageControl.m_bSkew ? "true" : "false");
                            writerResult.WriteElementString("SkewX", myImageControl.m_dSkewX.ToString());
                            writerResult.WriteElementString("SkewY", myImageControl.m_dSkewY.ToString());
                            // The image stroke group includes StrokeDistance, which rectangles do
                            // not have.
                            writerResult.WriteElementString("ShowStroke", myImageControl.m_bShowStroke ? "true" : "false");
                            writerResult.WriteElementString("StrokeThickness", myImageControl.m_dStrokeThickness.ToString());
                            writerResult.WriteElementString("StrokeDistance", myImageControl.m_dStrokeDistance.ToString());
                            writerResult.WriteElementString("StrokeColor", myImageControl.m_StrokeColor.ToString());
                            // The frame group stores ShowFrame, FrameDistance and FrameImage.
                            // FrameImage is a string written unchanged.
                            writerResult.WriteElementString("ShowFrame", myImageControl.m_bShowFrame ? "true" : "false");
                            writerResult.WriteElementString("FrameDistance", myImageControl.m_dFrameDistance.ToString());
                            writerResult.WriteElementString("FrameImage", myImageControl.m_strFrameImage);
                            // The shadow group uses the same element names and field pattern as
                            // for texts.
                            writerResult.WriteElementString("ShowShadow", myImageControl.m_bShowShadow ? "true" : "false");
                            writerResult.WriteElementString("ShadowDepth", myImageControl.m_dShadowDepth.ToString());
                            writerResult.WriteElementString("ShadowBlurRadius", myImageControl.m_dBlurRadius.ToString());
                            writerResult.WriteElementString("ShadowDirection", myImageControl.m_dShadowDirection.ToString());
                            writerResult.WriteElementString("ShadowColor", myImageControl.m_ShadowColor.ToString());
                            // The image mirror group leaves out MirrorPosX, which texts include.
                            writerResult.WriteElementString("ShowMirror", myImageControl.m_bShowMirror ? "true" : "false");
                            writerResult.WriteElementString("MirrorAngle", myImageControl.m_dMirrorAngle.ToString());
                            writerResult.WriteElementString("MirrorHeight", myImageControl.m_dMirrorHeight.ToString());
                            writerResult.WriteElementString("MirrorDistance", myImageControl.m_dMirrorDistance.ToString());
                            writerResult.WriteElementString("MirrorStrength", myImageControl.m_dMirrorStrength.ToString());
                            writerResult.WriteElementString("MirrorGradientStop01", myImageControl.m_dMirrorGradientStop01.ToString());
                            writerResult.WriteElementString("MirrorGradientStop02", myImageControl.m_dMirrorGradientStop02.ToString());
                            // ShowOpacity is the flag, and OpacityValue is the integer m_nOpacity.
                            writerResult.WriteElementString("ShowOpacity", myImageControl.m_bOpacity ? "true" : "false");
                            writerResult.WriteElementString("OpacityValue", myImageControl.m_nOpacity.ToString());
                            // The opacity mask group stores two gradient stops, two radii and a
                            // gradient origin. The origin elements keep the letter d at the start
                            // of their names.
                            writerResult.WriteElementString("ShowOpacityMask", myImageControl.m_bShowOpacityMask ? "true" : "false");
                            writerResult.WriteElementString("OpacityMaskGradientStop01", myImageControl.m_dOpacityMaskGradientStop01.ToString());
                            writerResult.WriteElementString("OpacityMaskGradientStop02", myImageControl.m_dOpacityMaskGradientStop02.ToString());
                            writerResult.WriteElementString("OpacityMaskRadiusX", myImageControl.m_dOpacityMaskRadiusX.ToString());
                            writerResult.WriteElementString("OpacityMaskRadiusY", myImageControl.m_dOpacityMaskRadiusY.ToString());
                            writerResult.WriteElementString("dOpacityGradientOriginX", myImageControl.m_dOpacityGradientOriginX.ToString());
                            writerResult.WriteElementString("dOpacityGradientOriginY", myImageControl.m_dOpacityGradientOriginY.ToString());
                            // Images store two brush image strings, OpacityBrushImage and
                            // OpacityBrushImageOwn, each written unchanged.
                            writerResult.WriteElementString("ShowOpacityBrushImage", myImageControl.m_bShowOpacityBrushImage ? "true" : "false");
                            writerResult.WriteElementString("OpacityBrushImage", myImageControl.m_strOpacityBrushImage);
                            writerResult.WriteElementString("OpacityBrushImageOwn", myImageControl.m_strOpacityBrushImageOwn);
                            // The transparent border group stores a flag plus three doubles, with
                            // element names that match their fields.
                            writerResult.WriteElementString("ShowTransparentBorder", myImageControl.m_bShowTransparentBorder ? "true" : "false");
                            writerResult.WriteElementString("TransparentBorder_Deepth", myImageControl.m_dTransparentBorder_Deepth.ToString());
                            writerResult.WriteElementString("TransparentBorder_Abstufung", myImageControl.m_dTransparentBorder_Abstufung.ToString());
                            writerResult.WriteElementString("TransparentBorder_Rundung", myImageControl.m_dTransparentBorder_Rundung.ToString());
                            writerResult.WriteEndElement();
                            // Advances the image position for the next IsTemplate comparison.
                            nNumberT++;
                        }
                        // Closes images. The end tag that follows closes the root.
                        writerResult.WriteEndElement();
                        // Closes the settings root opened at the start of this branch. Each
                        // section above closes its own element, so this end matches settings.
                        writerResult.WriteEndElement();
                    }
                    else
                    {
                        // Nodes from source-xml:
                        bool bBackground = CheckApply_Background.IsChecked.Value;
                        // The section checkboxes are read once here. CheckApply_2Cover and
                        // CheckApply_TextBox_Content are read again at every use.
                        bool bDataMatrix = CheckApply_DataMatrix.IsChecked.Value;
                        // bTexts gates the overwrite of the focused text in the merge. The fresh
                        // branch does not read this box.
                        bool bTexts = CheckApply_TextBox.IsChecked.Value;
                        // bImages gates both the reset of the image counter and the image
                        // overwrite, whereas the text counter is reset whether or not texts are
                        // applied.
                        bool bImages = CheckApply_Images.IsChecked.Value;
                        // Month thumbs, rectangles and lines each gate both their list tag and
                        // their item tag with one box.
                        bool bMonthThumbs = CheckApply_MonthThumbs.IsChecked.Value;
                        bool bRectangles = CheckApply_Rectangles.IsChecked.Value;
                        bool bLines = CheckApply_Lines.IsChecked.Value;

                        // Set when the section was found in the source. At </settings>, a checked
                        // section that was never found is appended with current values.
                        bool bloadBG = false;
                        // Sections inside a copied cover page pass through copy mode before any
                        // flag code runs. A section stored only on the cover page therefore counts
                        // as missing and is appended at the root.
                        bool bLoadDays = false;
                        // Set by the rectangles list tag, not by a single rectangle, so an empty
                        // stored list still counts as found.
                        bool bLoadRectangle = false;
                        // Same rule as bLoadRectangle, applied to the MonthThumbs list tag.
                        bool bLoadMonthThumb = false;

                        // False while a cover page is being copied. In that mode every element,
                        // text and end tag passes through unchanged and no section is overwritten.
                        bool bWriteFile = true;

                        // List positions start at -1 and are incremented on each item's start tag,
                        // so the first item gets index 0. They restart at every list element. With
                        // several pages, the n-th item of each page's list is therefore matched to
                        // the same control.
                        int nTextNumberInFile = -1;
                        // The image counter is reset at an images tag only while images are
                        // applied, which is also the only condition under which it is read.
                        int nImageNumberInFile = -1;
                        int nRectangleNumberInFile = -1;
                        int nMonthThumbNumberInFile = -1;
                        int nLineNumberInFile = -1;

                        // Only Element, Text and EndElement nodes are handled. Attributes,
                        // whitespace, comments and CDATA sections of the source are not carried
                        // into the result, and the writer re-indents the output.
                        while (readerSource.Read())
                        {
                            // The reader uses default settings, so whitespace arrives as its own
                            // node types, which fall outside the three cases below.
                            switch (readerSource.NodeType)
                            {
                                // For an element start, this case decides whether the tag is
                                // written, sets section flags, advances list counters and records
                                // the name for the Text handler.
                                case XmlNodeType.Element:
                                    // Copy mode: the start tag is written as stored.
                                    if (!bWriteFile)
                                    {
                                        // The name is passed through as read, so the output keeps
                                        // the stored element name exactly.
                                        writerResult.WriteStartElement(readerSource.Name);
                                        // A self-closing tag produces no EndElement node from the
                                        // reader. The writer has to close it right here, or its
                                        // element stack would stay one level too deep for the rest
                                        // of the file.
                                        if (readerSource.IsEmptyElement)
                                        {
                                            writerResult.WriteEndElement();
                                        }
                                    }
                                    else
                                    {
                                        #region simple: write all elements

                                        // The start tag is written only outside an overwritten
                                        // section. A section's own start tag, such as
                                        // <background>, still passes here because its flag is set
                                        // further down, after this write.
                                        if (!(bIsInsideBG | bIsInsideDays | bIsInsideText | bIsInsideImage | bIsInsideMonthThumb | bIsInsideLine | bIsInsideRectangle))
                                        {
                                            // element may not be written if we are already in sub-element (f.e. <text><width>100</width></text>)
                                            writerResult.WriteStartElement(readerSource.Name);
                                            // Same self-closing rule outside sections. Without it,
                                            // the next end tag would close the wrong element.
                                            if (readerSource.IsEmptyElement)
                                            {
                                                writerResult.WriteEndElement();
                                            }
                                        }

                                        #endregion simple: write all elements

                                        #region specific main elements that should be overwritten

                                        // Unless the cover option is checked, the first page of
                                        // each set is left out of the defaults. Its whole subtree
                                        // is copied unchanged while bWriteFile is false.
                                        if (!CheckApply_2Cover.IsChecked.Value)
                                        {
                                            // Contains matches the substring anywhere in the name,
                                            // so both page_2_0 and page_2_1 enter the test below.
                                            if (readerSource.Name.Contains("page_"))
                                            {
                                                // Testen, ob es eine Seite 1 gibt -> 
                                                try
                                                {
                                                    // For example, "page_3_0" splits into
                                                    // ["page","3","0"] and is copied unchanged.
                                                    // "page_3_1" is merged, and "page_3" has only two
                                                    // parts, so it is merged too.
                                                    string[] test = readerSource.Name.Split('_');
                                                    // The name is split on underscores, and only names
                                                    // with exactly three parts are examined further.
                                                    int nlen = test.Length;
                                                    if (nlen.Equals(3))
                                                    {
                                                        // The page start tag was already written by the
                                                        // block above, before copy mode begins. Its own end
                                                        // tag is therefore the one that ends copy mode
                                                        // again.
                                                        if (test[2].Equals("0"))
                                                        {
                                                            // es gibt eine Seite 1
                                                            // Aber erste Seite überspringen
                                                            bWriteFile = false;
                                                            // continue skips the section flags, the list
                                                            // counters and the currentElementName update for the
                                                            // page element. Its children go through the copy
                                                            // branches until the matching end tag.
                                                            continue;
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // After the message, the element carries on through
                                                    // the section checks in merge mode.
                                                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei SetVorgaben getPage:\n" + ex.Message);
                                                }
                                            }
                                        }
                                        // Only a checked section is overwritten; an unchecked one
                                        // is copied through like any other element.
                                        if (readerSource.Name.Equals("background") && bBackground)
                                        {
                                            // The section start tag was written above while this
                                            // flag was still false. From here on the children's
                                            // own tags are suppressed.
                                            bIsInsideBG = true;
                                            bloadBG = true;
                                        }
                                        else if (readerSource.Name.Equals("days") && bDataMatrix)
                                        {
                                            // Days behaves the same way: its start tag is already
                                            // written, and the flag now suppresses the children's
                                            // tags.
                                            bIsInsideDays = true;
                                            bLoadDays = true;
                                        }
                                        else if (readerSource.Name.Equals("texts"))
                                        {
                                            // Reset regardless of bTexts, because the per-text
                                            // position below only advances when texts are applied.
                                            nTextNumberInFile = -1;
                                        }
                                        else if (readerSource.Name.Equals("text") && bTexts)
                                        {
                                            // Every <text> advances the position, but only the one
                                            // at the focused index is overwritten. All other
                                            // texts, including their content, are copied
                                            // unchanged.
                                            nTextNumberInFile++;
                                            // For example, with the third text control focused,
                                            // nFocusText is 2, so the third text of each texts
                                            // list is rewritten and all others are copied.
                                            if (nFocusText.Equals(nTextNumberInFile))
                                            {
                                                bIsInsideText = true;
                                            }
                                        }
                                        else if (readerSource.Name.Equals("images") && bImages)
                                        {
                                            nImageNumberInFile = -1;
                                        }
                                        else if (readerSource.Name.Equals("image") && bImages)
                                        {
                                            // As with texts, only the image at the focused index
                                            // is overwritten and the others are copied unchanged.
                                            nImageNumberInFile++;
                                            // With no focused image, nFocusImage is -1 and never
                                            // equals a position, so no image is rewritten.
                                            if (nFocusImage.Equals(nImageNumberInFile))
                                            {
                                                bIsInsideImage = true;
                                            }
                                        }
                                        else if (readerSource.Name.Equals("rectangles") && bRectangles)
                                        {
                                            // Unlike texts and images, every rectangle in the list
                                            // is overwritten, each from the control at the same
                                            // position.
                                            nRectangleNumberInFile = -1;
                                            // bLoadRectangle records that a rectangle list exists,
                                            // which keeps the append block at the root from adding
                                            // a second one.
                                            bLoadRectangle = true;
                                        }
                                        else if (readerSource.Name.Equals("rectangle") && bRectangles)
                                        {
                                            // The flag is set and the counter advanced before any
                                            // child is read, so the Text handler already sees the
                                            // right index for the first child.
                                            bIsInsideRectangle = true;
                                            nRectangleNumberInFile++;
                                        }
                                        else if (readerSource.Name.Equals("MonthThumbs") && bMonthThumbs)
                                        {
                                            // Every month thumb in the list is overwritten from
                                            // the control at the same position.
                                            nMonthThumbNumberInFile = -1;
                                            // Marks the month-thumb list as found, as
                                            // bLoadRectangle does for rectangles.
                                            bLoadMonthThumb = true;
                                        }
                                        else if (readerSource.Name.Equals("MonthThumb") && bMonthThumbs)
                                        {
                                            bIsInsideMonthThumb = true;
                                            // Advances from -1 to 0 on the first thumb of each
                                            // list.
                                            nMonthThumbNumberInFile++;
                                        }
                                        else if (readerSource.Name.Equals("lines") && bLines)
                                        {
                                            // Lines are overwritten per position like rectangles.
                                            // No flag records a found lines list, so a missing one
                                            // is not appended at </settings>.
                                            nLineNumberInFile = -1;
                                        }
                                        else if (readerSource.Name.Equals("line") && bLines)
                                        {
                                            // Every line is rewritten while lines are applied,
                                            // each one from ArrayLines at its position in the
                                            // list.
                                            bIsInsideLine = true;
                                            nLineNumberInFile++;
                                        }

                                        #endregion specific main elements that should be overwritten

                                        // Recorded for every element in merge mode, including
                                        // section and list tags. Inside a section it therefore
                                        // names the child whose text comes next.
                                        currentElementName = readerSource.Name;
                                        // An empty child inside an overwritten section has no text
                                        // node, so it is passed to the Text handler from here.
                                        if (readerSource.IsEmptyElement && (bIsInsideBG | bIsInsideDays | bIsInsideText | bIsInsideImage | bIsInsideMonthThumb | bIsInsideLine | bIsInsideRectangle))
                                        {
                                            // For an element reached this way, readerSource.Value
                                            // is empty, so the cases that copy a stored value
                                            // write an empty element. An element written as an
                                            // open tag directly followed by its end tag is not
                                            // empty in the reader's sense and has no text node.
                                            // Inside an overwritten section it reaches neither
                                            // path and is left out of the result.
                                            goto case XmlNodeType.Text;
                                        }
                                    }
                                    break;
                                // For a text node, this case either copies the stored value or,
                                // inside an overwritten section, writes the whole child element
                                // from live values.
                                case XmlNodeType.Text:
                                    // Copy mode: the text is written as stored.
                                    if (!bWriteFile)
                                    {
                                        // readerSource.Value holds the unescaped text and
                                        // WriteString escapes it again. An entity such as &amp; in
                                        // the source therefore comes out as &amp; in the result.
                                        writerResult.WriteString(readerSource.Value);
                                    }
                                    else
                                    {
                                        #region SetValue in the single-Elements of this list

                                        // Inside an overwritten section the child's start tag was
                                        // suppressed, so each case writes the whole element with
                                        // the current value. A child stored empty, such as
                                        // <BackgroundPatternImage />, has no text node and is
                                        // passed here from the Element handler. A child name with
                                        // no case below is dropped.
                                        if (bIsInsideBG)
                                        {
                                            // These cases mirror the fresh-file background block
                                            // one to one.
                                            switch (currentElementName)
                                            {
                                                // Cases match on currentElementName, so a child is
                                                // rewritten by its name wherever it sits inside
                                                // background. The stored value itself is not read.
                                                case "Color1":
                                                    writerResult.WriteElementString("Color1", m_colorBG01.ToString());
                                                    break;

                                                case "Color2":
                                                    writerResult.WriteElementString("Color2", m_colorBG02.ToString());
                                                    break;

                                                case "Solid":
                                                    writerResult.WriteElementString("Solid", RadioBackgroundSolid.IsChecked.Value ? "true" : "false");
                                                    break;

                                                case "LinearGradient":
                                                    writerResult.WriteElementString("LinearGradient", RadioBackgroundLinearGradient.IsChecked.Value ? "true" : "false");
                                                    break;

                                                case "RadialGradient":
                                                    writerResult.WriteElementString("RadialGradient", RadioBackgroundRadialGradient.IsChecked.Value ? "true" : "false");
                                                    break;

                                                case "LinearGradientStartX":
                                                    writerResult.WriteElementString("LinearGradientStartX", LinearGradientStartX.Value.ToString());
                                                    break;

                                                case "LinearGradientStartY":
                                                    writerResult.WriteElementString("LinearGradientStartY", LinearGradientStartY.Value.ToString());
                                                    break;

                                                case "LinearGradientEndX":
                                                    writerResult.WriteElementString("LinearGradientEndX", LinearGradientEndX.Value.ToString());
                                                    break;

                                                case "LinearGradientEndY":
                                                    writerResult.WriteElementString("LinearGradientEndY", LinearGradientEndY.Value.ToString());
                                                    break;

                                                case "RadialGradientCenterX":
                                                    writerResult.WriteElementString("RadialGradientCenterX", RadialGradientCenterX.Value.ToString());
                                                    break;

                                                case "RadialGradientCenterY":
                                                    writerResult.WriteElementString("RadialGradientCenterY", RadialGradientCenterY.Value.ToString());
                                                    break;

                                                case "RadialGradientRadiusX":
                                                    writerResult.WriteElementString("RadialGradientRadiusX", RadialGradientRadiusX.Value.ToString());
                                                    break;

                                                case "RadialGradientRadiusY":
                                                    writerResult.WriteElementString("RadialGradientRadiusY", RadialGradientRadiusY.Value.ToString());
                                                    break;

                                                case "BackgroundImage":
                                                    writerResult.WriteElementString("BackgroundImage", RadioBackgroundImage.IsChecked.Value ? "true" : "false");
                                                    break;

                                                case "BackgroundPattern":
                                                    writerResult.WriteElementString("BackgroundPattern", RadioBackgroundPattern.IsChecked.Value ? "true" : "false");
                                                    break;

                                                case "BackgroundPatternImage":
                                                    // An empty pattern name produces an empty element
                                                    // again, which the next merge passes to this case
                                                    // through the empty-element path.
                                                    writerResult.WriteElementString("BackgroundPatternImage", m_strBGpatternImage);
                                                    break;

                                                case "BGImageTransparenz":
                                                    writerResult.WriteElementString("BGImageTransparenz", BGImageTransparenz.Value.ToString());
                                                    break;

                                                case "BGImagePosX":
                                                    // Same element-to-slider pairing as in the fresh
                                                    // branch: BGImagePosX is read from
                                                    // SliderBGImageSectionH.
                                                    writerResult.WriteElementString("BGImagePosX", SliderBGImageSectionH.Value.ToString());
                                                    break;

                                                case "BGImagePosY":
                                                    writerResult.WriteElementString("BGImagePosY", SliderBGImageSectionV.Value.ToString());
                                                    break;

                                                case "BackgroundBorder":
                                                    writerResult.WriteElementString("BackgroundBorder", CheckBackgroundBorder.IsChecked.Value ? "true" : "false");
                                                    break;

                                                case "BG_BorderWidth":
                                                    writerResult.WriteElementString("BG_BorderWidth", UpDownBG_BorderWidth.Value.ToString());
                                                    break;

                                                case "BG_BorderColor":
                                                    writerResult.WriteElementString("BG_BorderColor", m_colorBG_Border.ToString());
                                                    break;
                                            }
                                        }
                                        else if (bIsInsideDays)
                                        {
                                            // save settings
                                            switch (currentElementName)
                                            {
                                                // Days children match by name. The stored value is
                                                // discarded, and each case uses the same source as
                                                // the fresh branch.
                                                case "PosX":
                                                    writerResult.WriteElementString("PosX", UpDownDaysPosX.Value.ToString());
                                                    break;

                                                case "PosY":
                                                    writerResult.WriteElementString("PosY", UpDownDaysPosY.Value.ToString());
                                                    break;

                                                case "ZIndex":
                                                    writerResult.WriteElementString("ZIndex", m_DateControl.m_nZIndex.ToString());
                                                    break;

                                                case "RotationZ":
                                                    writerResult.WriteElementString("RotationZ", UpDownDaysRotationZ.Value.ToString());
                                                    break;

                                                case "SkewX":
                                                    writerResult.WriteElementString("SkewX", UpDownDaysSkewX.Value.ToString());
                                                    break;

                                                case "SkewY":
                                                    writerResult.WriteElementString("SkewY", UpDownDaysSkewY.Value.ToString());
                                                    break;

                                                case "ColumnsWidth":
                                                    writerResult.WriteElementString("ColumnsWidth", UpDownDaysColumns.Value.ToString());
                                                    break;

                                                case "Column1Width":
                                                    writerResult.WriteElementString("Column1Width", UpDownDaysColumn1Width.Value.ToString());
                                                    break;

                                                case "AdditionalColumns":
                                                    writerResult.WriteElementString("AdditionalColumns", UpDownDays_NumberOfZusatzspalten.Value.ToString());
                                                    break;

                                                case "RowsHeight":
                                                    writerResult.WriteElementString("RowsHeight", UpDownDaysRows.Value.ToString());
                                                    break;

                                                case "CenterX":
                                                    writerResult.WriteElementString("CenterX", m_DateControl.m_bCenterX ? "true" : "false");
                                                    break;

                                                case "Visibility":
                                                    // Visibility for days is again the m_bShow field,
                                                    // not the WPF Visibility property.
                                                    writerResult.WriteElementString("Visibility", m_DateControl.m_bShow ? "true" : "false");
                                                    break;

                                                case "ShowDayNames":
                                                    writerResult.WriteElementString("ShowDayNames", m_DateControl.m_bShowDayNames ? "true" : "false");
                                                    break;

                                                case "bDayNames_SeparateRowHeight":
                                                    writerResult.WriteElementString("bDayNames_SeparateRowHeight", m_DateControl.m_bDayNames_SeparateRowHeight ? "true" : "false");
                                                    break;

                                                case "dDayNames_SeparateRowHeight":
                                                    writerResult.WriteElementString("dDayNames_SeparateRowHeight", UpDownDayNamesRowHeight.Value.ToString());
                                                    break;

                                                case "DayNamesFont":
                                                    writerResult.WriteElementString("DayNamesFont", m_DateControl.m_strFontFamilyDayNames);
                                                    break;

                                                case "DayNamesColor":
                                                    writerResult.WriteElementString("DayNamesColor", m_DateControl.m_colorDayNames.ToString());
                                                    break;

                                                case "DayNamesSize":
                                                    writerResult.WriteElementString("DayNamesSize", m_DateControl.m_dFontSizeDayNamesRel.ToString());
                                                    break;

                                                case "DayNamesBold":
                                                    writerResult.WriteElementString("DayNamesBold", m_DateControl.m_bBoldDayNames ? "true" : "false");
                                                    break;

                                                case "DayNamesColor_LikeNumbers":
                                                    writerResult.WriteElementString("DayNamesColor_LikeNumbers", m_DateControl.m_bDayNamesColor_LikeNumbers ? "true" : "false");
                                                    break;

                                                case "DayNames_SeparateColors":
                                                    writerResult.WriteElementString("DayNames_SeparateColors", m_DateControl.m_bDayNames_SeparateColors ? "true" : "false");
                                                    break;

                                                case "colorDayNames_MO":
                                                    writerResult.WriteElementString("colorDayNames_MO", m_DateControl.m_colorDayNames_MO.ToString());
                                                    break;

                                                case "colorDayNames_DI":
                                                    writerResult.WriteElementString("colorDayNames_DI", m_DateControl.m_colorDayNames_DI.ToString());
                                                    break;

                                                case "colorDayNames_MI":
                                                    writerResult.WriteElementString("colorDayNames_MI", m_DateControl.m_colorDayNames_MI.ToString());
                                                    break;

                                                case "colorDayNames_DO":
                                                    writerResult.WriteElementString("colorDayNames_DO", m_DateControl.m_colorDayNames_DO.ToString());
                                                    break;

                                                case "colorDayNames_FR":
                                                    writerResult.WriteElementString("colorDayNames_FR", m_DateControl.m_colorDayNames_FR.ToString());
                                                    break;

                                                case "colorDayNames_SA":
                                                    writerResult.WriteElementString("colorDayNames_SA", m_DateControl.m_colorDayNames_SA.ToString());
                                                    break;

                                                case "colorDayNames_SO":
                                                    writerResult.WriteElementString("colorDayNames_SO", m_DateControl.m_colorDayNames_SO.ToString());
                                                    break;

                                                case "WorkingDaysFont":
                                                    writerResult.WriteElementString("WorkingDaysFont", m_DateControl.m_strFontFamilyWorkingDays);
                                                    break;

                                                case "WorkingDaysColor":
                                                    writerResult.WriteElementString("WorkingDaysColor", m_DateControl.m_colorWorkingDays.ToString());
                                                    break;

                                                case "WorkingDaysSize":
                                                    writerResult.WriteElementString("WorkingDaysSize", m_DateControl.m_dFontSizeWorkingDaysRel.ToString());
                                                    break;

                                                case "WorkingDaysBold":
                                                    writerResult.WriteElementString("WorkingDaysBold", m_DateControl.m_bBoldWorkingDays ? "true" : "false");
                                                    break;

                                                case "WeekNumbersShow":
                                                    writerResult.WriteElementString("WeekNumbersShow", m_DateControl.m_bShowWeekNumbers ? "true" : "false");
                                                    break;

                                                case "WeekNumbersFont":
                                                    writerResult.WriteElementString("WeekNumbersFont", m_DateControl.m_strFontFamilyWeekNumbers);
                                                    break;

                                                case "WeekNumbersColor":
                                                    writerResult.WriteElementString("WeekNumbersColor", m_DateControl.m_colorWeekNumbers.ToString());
                                                    break;

                                                case "WeekNumbersSize":
                                                    writerResult.WriteElementString("WeekNumbersSize", m_DateControl.m_dFontSizeWeekNumbersRel.ToString());
                                                    break;

                                                case "WeekNumbersBold":
                                                    writerResult.WriteElementString("WeekNumbersBold", m_DateControl.m_bBoldWeekNumbers ? "true" : "false");
                                                    break;

                                                case "WeekNumbersPosition":
                                                    writerResult.WriteElementString("WeekNumbersPosition", m_DateControl.m_strWeekNumbersPosition);
                                                    break;

                                                case "SchoolHolidaysCountryCode":
                                                    writerResult.WriteElementString("SchoolHolidaysCountryCode", m_DateControl.m_strSchoolHolidaysCountryCode);
                                                    break;

                                                case "FreeDaysColor":
                                                    writerResult.WriteElementString("FreeDaysColor", m_DateControl.m_colorFreeDays.ToString());
                                                    break;

                                                case "SchoolHolidaysColor":
                                                    writerResult.WriteElementString("SchoolHolidaysColor", m_DateControl.m_colorSchoolHolidays.ToString());
                                                    break;

                                                case "SpecialDaysColor":
                                                    writerResult.WriteElementString("SpecialDaysColor", m_DateControl.m_colorSpecialDays.ToString());
                                                    break;

                                                case "SaturdaysAsFreedays":
                                                    writerResult.WriteElementString("SaturdaysAsFreedays", m_DateControl.m_bSaturdaysAsFreedays ? "true" : "false");
                                                    break;

                                                case "SundaysAsFreedays":
                                                    writerResult.WriteElementString("SundaysAsFreedays", m_DateControl.m_bSundaysAsFreedays ? "true" : "false");
                                                    break;

                                                case "Layout":
                                                    writerResult.WriteElementString("Layout", m_DateControl.m_nLayout.ToString());
                                                    break;

                                                case "Split":
                                                    writerResult.WriteElementString("Split", m_DateControl.m_bSplit ? "true" : "false");
                                                    break;

                                                case "PosX02":
                                                    // The 02 children are rewritten from m_DateControl02
                                                    // just as they are first written, so both date
                                                    // controls stay in one days element.
                                                    writerResult.WriteElementString("PosX02", m_DateControl02.m_PosXRel.ToString());
                                                    break;

                                                case "PosY02":
                                                    writerResult.WriteElementString("PosY02", m_DateControl02.m_PosYRel.ToString());
                                                    break;

                                                case "ZIndex02":
                                                    writerResult.WriteElementString("ZIndex02", m_DateControl02.m_nZIndex.ToString());
                                                    break;

                                                case "RotationZ02":
                                                    writerResult.WriteElementString("RotationZ02", m_DateControl02.m_ProjectionZ.ToString());
                                                    break;

                                                case "CenterX02":
                                                    writerResult.WriteElementString("CenterX02", m_DateControl02.m_bCenterX ? "true" : "false");
                                                    break;

                                                case "TextBelowDays":
                                                    writerResult.WriteElementString("TextBelowDays", m_DateControl.m_bTextBelowDays ? "true" : "false");
                                                    break;

                                                case "TextBelowDaysSize":
                                                    writerResult.WriteElementString("TextBelowDaysSize", m_DateControl.m_dFontSizeTextBelowDaysRel.ToString());
                                                    break;

                                                case "TextBelowDays_Scale":
                                                    writerResult.WriteElementString("TextBelowDays_Scale", m_DateControl.m_dTextBelowDays_Scale.ToString());
                                                    break;

                                                case "TextBelowDays_FontColorSeparate":
                                                    writerResult.WriteElementString("TextBelowDays_FontColorSeparate", m_DateControl.m_bTextBelowDays_FontColorSeparate ? "true" : "false");
                                                    break;

                                                case "colorTextBelowDays_FontColorSeparate":
                                                    writerResult.WriteElementString("colorTextBelowDays_FontColorSeparate", m_DateControl.m_colorTextBelowDays_FontColorSeparate.ToString());
                                                    break;

                                                case "ShowMatrixBorder":
                                                    writerResult.WriteElementString("ShowMatrixBorder", CheckMatrixBorder.IsChecked.Value ? "true" : "false");
                                                    break;

                                                case "MatrixBorderThickness":
                                                    writerResult.WriteElementString("MatrixBorderThickness", UpDownMatrixBorderThickness.Value.ToString());
                                                    break;

                                                case "MatrixBorderRadius":
                                                    writerResult.WriteElementString("MatrixBorderRadius", UpDownMatrixBorderRadius.Value.ToString());
                                                    break;

                                                case "MatrixBorderColor":
                                                    writerResult.WriteElementString("MatrixBorderColor", m_DateControl.m_colorBorder.ToString());
                                                    break;

                                                case "ShowMatrixBackground":
                                                    writerResult.WriteElementString("ShowMatrixBackground", CheckMatrixBackground.IsChecked.Value ? "true" : "false");
                                                    break;

                                                case "MatrixBackgroundColor":
                                                    writerResult.WriteElementString("MatrixBackgroundColor", m_DateControl.m_colorBackground.ToString());
                                                    break;

                                                case "ShowMatrixLinesH":
                                                    writerResult.WriteElementString("ShowMatrixLinesH", m_DateControl.m_bShowLinesH ? "true" : "false");
                                                    break;

                                                case "MatrixLinesHThickness":
                                                    writerResult.WriteElementString("MatrixLinesHThickness", m_DateControl.m_dLinesHThickness.ToString());
                                                    break;

                                                case "LinesH_Color_Solid":
                                                    writerResult.WriteElementString("LinesH_Color_Solid", m_DateControl.m_bLinesH_Color_Solid ? "true" : "false");
                                                    break;

                                                case "LinesH_Color_Linear":
                                                    writerResult.WriteElementString("LinesH_Color_Linear", m_DateControl.m_bLinesH_Color_Linear ? "true" : "false");
                                                    break;

                                                case "MatrixLinesHColor":
                                                    writerResult.WriteElementString("MatrixLinesHColor", m_DateControl.m_colorLinesH.ToString());
                                                    break;

                                                case "MatrixLinesHColor2":
                                                    writerResult.WriteElementString("MatrixLinesHColor2", m_DateControl.m_colorLinesH2.ToString());
                                                    break;

                                                case "ShowMatrixLinesV":
                                                    writerResult.WriteElementString("ShowMatrixLinesV", m_DateControl.m_bShowLinesV ? "true" : "false");
                                                    break;

                                                case "MatrixLinesVThickness":
                                                    writerResult.WriteElementString("MatrixLinesVThickness", m_DateControl.m_dLinesVThickness.ToString());
                                                    break;

                                                case "LinesV_Color_Solid":
                                                    writerResult.WriteElementString("LinesV_Color_Solid", m_DateControl.m_bLinesV_Color_Solid ? "true" : "false");
                                                    break;

                                                case "LinesV_Color_Linear":
                                                    writerResult.WriteElementString("LinesV_Color_Linear", m_DateControl.m_bLinesV_Color_Linear ? "true" : "false");
                                                    break;

                                                case "MatrixLinesVColor":
                                                    writerResult.WriteElementString("MatrixLinesVColor", m_DateControl.m_colorLinesV.ToString());
                                                    break;

                                                case "MatrixLinesVColor2":
                                                    writerResult.WriteElementString("MatrixLinesVColor2", m_DateControl.m_colorLinesV2.ToString());
                                                    break;

                                                // Outside the project file, days children without a
                                                // case above are dropped from the result.
                                                default:
                                                    // bei der Project-XML wollen wir alle Werte lesen
                                                    if (bIsProjectXML)
                                                    {
                                                        // An unknown days child that is stored empty arrives
                                                        // here through the empty-element path with an empty
                                                        // value and is written back empty.
                                                        writerResult.WriteElementString(currentElementName, readerSource.Value);
                                                    }
                                                    break;
                                            }
                                        }
                                        else if (bIsInsideText && nFocusText > -1)
                                        {
                                            // Values always come from the focused text control,
                                            // whichever text element of the file is being written.
                                            MyTextControl myTextControl = (MyTextControl)ArrayTexts.GetValue(nFocusText);
                                            // currentElementName names the text's child.
                                            // IsTemplate, IsFreeDaysTextField and Text have their
                                            // own rules, and every other case is a direct field
                                            // write.
                                            switch (currentElementName)
                                            {
                                                case "IsTemplate":
                                                    // The overwritten entry becomes the template even if
                                                    // the source said false.
                                                    writerResult.WriteElementString("IsTemplate", "true");
                                                    break;

                                                case "CenterX":
                                                    writerResult.WriteElementString("CenterX", myTextControl.m_bCenterX ? "true" : "false");
                                                    break;

                                                case "Visibility":
                                                    writerResult.WriteElementString("Visibility", myTextControl.Visibility.Equals(Visibility.Visible) ? "true" : "false");
                                                    break;

                                                case "IsFreeDaysTextField":
                                                    // IsFreeDaysTextField is written only when the
                                                    // source already has it; a fresh file does not
                                                    // contain it.
                                                    writerResult.WriteElementString("IsFreeDaysTextField", myTextControl.m_bIsFreeDaysTextField ? "true" : "false");
                                                    break;

                                                case "PosX":
                                                    writerResult.WriteElementString("PosX", myTextControl.m_PosXRel.ToString());
                                                    break;

                                                case "PosY":
                                                    writerResult.WriteElementString("PosY", myTextControl.m_PosYRel.ToString());
                                                    break;

                                                case "RotationZ":
                                                    writerResult.WriteElementString("RotationZ", myTextControl.m_ProjectionZ.ToString());
                                                    break;

                                                case "ZIndex":
                                                    writerResult.WriteElementString("ZIndex", myTextControl.m_nZIndex.ToString());
                                                    break;

                                                case "FixedWidth":
                                                    writerResult.WriteElementString("FixedWidth", myTextControl.m_bFixedWidth ? "true" : "false");
                                                    break;

                                                case "Width":
                                                    writerResult.WriteElementString("Width", myTextControl.m_WidthRel.ToString());
                                                    break;

                                                case "ShowBG":
                                                    writerResult.WriteElementString("ShowBG", myTextControl.m_bcolorBackground ? "true" : "false");
                                                    break;

                                                case "BGColor":
                                                    writerResult.WriteElementString("BGColor", myTextControl.m_colorBackground.ToString());
                                                    break;

                                                case "ShowBorder":
                                                    writerResult.WriteElementString("ShowBorder", myTextControl.m_bcolorBorder ? "true" : "false");
                                                    break;

                                                case "BorderThickness":
                                                    writerResult.WriteElementString("BorderThickness", myTextControl.m_dBorderThickness.ToString());
                                                    break;

                                                case "BorderColor":
                                                    writerResult.WriteElementString("BorderColor", myTextControl.m_colorBorder.ToString());
                                                    break;

                                                case "BorderRadius":
                                                    writerResult.WriteElementString("BorderRadius", myTextControl.m_dStrokeRadius.ToString());
                                                    break;

                                                case "ShowShadow":
                                                    writerResult.WriteElementString("ShowShadow", myTextControl.m_bShowShadow ? "true" : "false");
                                                    break;

                                                case "ShadowDepth":
                                                    writerResult.WriteElementString("ShadowDepth", myTextControl.m_dShadowDepth.ToString());
                                                    break;

                                                case "ShadowBlurRadius":
                                                    writerResult.WriteElementString("ShadowBlurRadius", myTextControl.m_dBlurRadius.ToString());
                                                    break;

                                                case "ShadowDirection":
                                                    writerResult.WriteElementString("ShadowDirection", myTextControl.m_dShadowDirection.ToString());
                                                    break;

                                                case "ShadowColor":
                                                    writerResult.WriteElementString("ShadowColor", myTextControl.m_ShadowColor.ToString());
                                                    break;

                                                case "ShowMirror":
                                                    writerResult.WriteElementString("ShowMirror", myTextControl.m_bShowMirror ? "true" : "false");
                                                    break;

                                                case "MirrorAngle":
                                                    writerResult.WriteElementString("MirrorAngle", myTextControl.m_dMirrorAngle.ToString());
                                                    break;

                                                case "MirrorHeight":
                                                    writerResult.WriteElementString("MirrorHeight", myTextControl.m_dMirrorHeight.ToString());
                                                    break;

                                                case "MirrorDistance":
                                                    writerResult.WriteElementString("MirrorDistance", myTextControl.m_dMirrorDistance.ToString());
                                                    break;

                                                case "MirrorPosX":
                                                    writerResult.WriteElementString("MirrorPosX", myTextControl.m_dMirrorPosX.ToString());
                                                    break;

                                                case "MirrorStrength":
                                                    writerResult.WriteElementString("MirrorStrength", myTextControl.m_dMirrorStrength.ToString());
                                                    break;

                                                case "MirrorGradientStop01":
                                                    writerResult.WriteElementString("MirrorGradientStop01", myTextControl.m_dMirrorGradientStop01.ToString());
                                                    break;

                                                case "MirrorGradientStop02":
                                                    writerResult.WriteElementString("MirrorGradientStop02", myTextControl.m_dMirrorGradientStop02.ToString());
                                                    break;

                                                case "Text":
                                                    // With the content option checked, the focused
                                                    // control's text replaces the stored text, whether
                                                    // or not it is a free-days field.
                                                    if (CheckApply_TextBox_Content.IsChecked.Value)
                                                    {
                                                        // GetText() of the focused control replaces the
                                                        // stored content of the rewritten entry, so that
                                                        // content is lost from this entry in every list.
                                                        writerResult.WriteElementString("Text", myTextControl.GetText());
                                                    }
                                                    else
                                                    {
                                                        // Without the content option an ordinary text keeps
                                                        // its stored content, and only the formatting is
                                                        // applied.
                                                        if (!myTextControl.m_bIsFreeDaysTextField)
                                                        {
                                                            // readerSource.Value is the stored content. Only the
                                                            // formatting around it comes from the focused
                                                            // control.
                                                            writerResult.WriteElementString("Text", readerSource.Value);
                                                        }
                                                        else
                                                        {
                                                            // freedaystext-Content nur übergeben, wenn die Felder defaults sind -> sonst würde die benutzerdefinierte Datei
                                                            // durch default-Mitteilung ersetzt.
                                                            string strTemp = readerSource.Value;
                                                            // For example, stored "Add Holidays" with the
                                                            // control showing "Add Holidays" keeps the stored
                                                            // text. Stored "x" with the control showing "y"
                                                            // writes "Add Holidays".
                                                            if (myTextControl.GetText().Equals(strTemp))
                                                            {
                                                                // Stored text equal to the control's current text is
                                                                // kept as stored.
                                                                writerResult.WriteElementString("Text", readerSource.Value);
                                                            }
                                                            else
                                                            {
                                                                // Textfelddefaults sind überschrieben, aber die Freeholidays sollen trotzdem immer gleich bleiben
                                                                writerResult.WriteElementString("Text", "Add Holidays");
                                                            }
                                                        }
                                                    }
                                                    break;

                                                case "FontSize":
                                                    writerResult.WriteElementString("FontSize", myTextControl.m_dFontSizeRel.ToString());
                                                    break;

                                                case "Font_Bold":
                                                    writerResult.WriteElementString("Font_Bold", myTextControl.m_bFont_Bold ? "true" : "false");
                                                    break;

                                                case "Font_Italic":
                                                    writerResult.WriteElementString("Font_Italic", myTextControl.m_bFont_Italic ? "true" : "false");
                                                    break;

                                                case "Font_Underline":
                                                    writerResult.WriteElementString("Font_Underline", myTextControl.m_bFont_Underline ? "true" : "false");
                                                    break;

                                                case "Font_TextAlignment":
                                                    writerResult.WriteElementString("Font_TextAlignment", myTextControl.m_Font_TextAlignment.ToString());
                                                    break;

                                                case "Font_Family":
                                                    writerResult.WriteElementString("Font_Family", myTextControl.m_strFont_Family);
                                                    break;

                                                case "Font_Color":
                                                    writerResult.WriteElementString("Font_Color", myTextControl.m_Font_Color.ToString());
                                                    break;

                                                case "Font_Color2":
                                                    writerResult.WriteElementString("Font_Color2", myTextControl.m_Font_Color2.ToString());
                                                    break;

                                                case "Font_Color_Solid":
                                                    writerResult.WriteElementString("Font_Color_Solid", myTextControl.m_bFont_Color_Solid ? "true" : "false");
                                                    break;

                                                case "Font_Color_Linear":
                                                    writerResult.WriteElementString("Font_Color_Linear", myTextControl.m_bFont_Color_Linear ? "true" : "false");
                                                    break;

                                                case "FontLinearGradientStartX":
                                                    writerResult.WriteElementString("FontLinearGradientStartX", myTextControl.m_FontLinearGradientStartX.ToString());
                                                    break;

                                                case "FontLinearGradientStartY":
                                                    writerResult.WriteElementString("FontLinearGradientStartY", myTextControl.m_FontLinearGradientStartY.ToString());
                                                    break;

                                                case "FontLinearGradientEndX":
                                                    writerResult.WriteElementString("FontLinearGradientEndX", myTextControl.m_FontLinearGradientEndX.ToString());
                                                    break;

                                                case "FontLinearGradientEndY":
                                                    writerResult.WriteElementString("FontLinearGradientEndY", myTextControl.m_FontLinearGradientEndY.ToString());
                                                    break;
                                            }
                                        }
                                        else if (bIsInsideImage && nFocusImage > -1)
                                        {
                                            // Values always come from the focused image control.
                                            MyImageControl myImageControl = (MyImageControl)ArrayImages.GetValue(nFocusImage);
                                            // Image children match by name. IsTemplate is forced
                                            // to true, and every other case is a direct field
                                            // write from the focused image.
                                            switch (currentElementName)
                                            {
                                                case "IsTemplate":
                                                    writerResult.WriteElementString("IsTemplate", "true");
                                                    break;

                                                case "Visibility":
                                                    writerResult.WriteElementString("Visibility", myImageControl.Visibility.Equals(Visibility.Visible) ? "true" : "false");
                                                    break;

                                                case "CenterX":
                                                    writerResult.WriteElementString("CenterX", myImageControl.m_bCenterX ? "true" : "false");
                                                    break;

                                                case "CenterY":
                                                    writerResult.WriteElementString("CenterY", myImageControl.m_bCenterY ? "true" : "false");
                                                    break;

                                                case "KeepImageRatio":
                                                    writerResult.WriteElementString("KeepImageRatio", myImageControl.m_bKeepImageRatio ? "true" : "false");
                                                    break;

                                                case "ImageOtherRatioMoveH":
                                                    writerResult.WriteElementString("ImageOtherRatioMoveH", myImageControl.m_nImageOtherRatioMoveH.ToString());
                                                    break;

                                                case "ImageOtherRatioMoveV":
                                                    writerResult.WriteElementString("ImageOtherRatioMoveV", myImageControl.m_nImageOtherRatioMoveV.ToString());
                                                    break;

                                                case "ImageZoom":
                                                    writerResult.WriteElementString("ImageZoom", myImageControl.m_nImageZoom.ToString());
                                                    break;

                                                case "ImageZoomMoveH":
                                                    writerResult.WriteElementString("ImageZoomMoveH", myImageControl.m_nImageZoomMoveH.ToString());
                                                    break;

                                                case "ImageZoomMoveV":
                                                    writerResult.WriteElementString("ImageZoomMoveV", myImageControl.m_nImageZoomMoveV.ToString());
                                                    break;

                                                case "Width":
                                                    writerResult.WriteElementString("Width", myImageControl.m_WidthRel.ToString());
                                                    break;

                                                case "Height":
                                                    writerResult.WriteElementString("Height", myImageControl.m_HeightRel.ToString());
                                                    break;

                                                case "PosX":
                                                    writerResult.WriteElementString("PosX", myImageControl.m_PosXRel.ToString());
                                                    break;

                                                case "PosY":
                                                    writerResult.WriteElementString("PosY", myImageControl.m_PosYRel.ToString());
                                                    break;

                                                case "RotationZ":
                                                    writerResult.WriteElementString("RotationZ", myImageControl.m_ProjectionZ.ToString());
                                                    break;

                                                case "ZIndex":
                                                    writerResult.WriteElementString("ZIndex", myImageControl.m_nZIndex.ToString());
                                                    break;

                                                case "RoundedCorners":
                                                    writerResult.WriteElementString("RoundedCorners", myImageControl.m_bRoundedCorners ? "true" : "false");
                                                    break;

                                                case "StrokeRadius":
                                                    writerResult.WriteElementString("StrokeRadius", myImageControl.m_dStrokeRadius.ToString());
                                                    break;

                                                case "Skew":
                                                    writerResult.WriteElementString("Skew", myImageControl.m_bSkew ? "true" : "false");
                                                    break;

                                                case "SkewX":
                                                    writerResult.WriteElementString("SkewX", myImageControl.m_dSkewX.ToString());
                                                    break;

                                                case "SkewY":
                                                    writerResult.WriteElementString("SkewY", myImageControl.m_dSkewY.ToString());
                                                    break;

                                                case "ShowStroke":
                                                    writerResult.WriteElementString("ShowStroke", myImageControl.m_bShowStroke ? "true" : "false");
                                                    break;

                                                case "StrokeThickness":
                                                    writerResult.WriteElementString("StrokeThickness", myImageControl.m_dStrokeThickness.ToString());
                                                    break;

                                                case "StrokeDistance":
                                                    writerResult.WriteElementString("StrokeDistance", myImageControl.m_dStrokeDistance.ToString());
                                                    break;

                                                case "StrokeColor":
                                                    writerResult.WriteElementString("StrokeColor", myImageControl.m_StrokeColor.ToString());
                                                    break;

                                                case "ShowFrame":
                                                    writerResult.WriteElementString("ShowFrame", myImageControl.m_bShowFrame ? "true" : "false");
                                                    break;

                                                case "FrameDistance":
                                                    writerResult.WriteElementString("FrameDistance", myImageControl.m_dFrameDistance.ToString());
                                                    break;

                                                case "FrameImage":
                                                    writerResult.WriteElementString("FrameImage", myImageControl.m_strFrameImage);
                                                    break;

                                                case "ShowShadow":
                                                    writerResult.WriteElementString("ShowShadow", myImageControl.m_bShowShadow ? "true" : "false");
                                                    break;

                                                case "ShadowDepth":
                                                    writerResult.WriteElementString("ShadowDepth", myImageControl.m_dShadowDepth.ToString());
                                                    break;

                                                case "ShadowBlurRadius":
                                                    writerResult.WriteElementString("ShadowBlurRadius", myImageControl.m_dBlurRadius.ToString());
                                                    break;

                                                case "ShadowDirection":
                                                    writerResult.WriteElementString("ShadowDirection", myImageControl.m_dShadowDirection.ToString());
                                                    break;

                                                case "ShadowColor":
                                                    writerResult.WriteElementString("ShadowColor", myImageControl.m_ShadowColor.ToString());
                                                    break;

                                                case "ShowMirror":
                                                    writerResult.WriteElementString("ShowMirror", myImageControl.m_bShowMirror ? "true" : "false");
                                                    break;

                                                case "MirrorAngle":
                                                    writerResult.WriteElementString("MirrorAngle", myImageControl.m_dMirrorAngle.ToString());
                                                    break;

                                                case "MirrorHeight":
                                                    writerResult.WriteElementString("MirrorHeight", myImageControl.m_dMirrorHeight.ToString());
                                                    break;

                                                case "MirrorDistance":
                                                    writerResult.WriteElementString("MirrorDistance", myImageControl.m_dMirrorDistance.ToString());
                                                    break;

                                                case "MirrorStrength":
                                                    writerResult.WriteElementString("MirrorStrength", myImageControl.m_dMirrorStrength.ToString());
                                                    break;

                                                case "MirrorGradientStop01":
                                                    writerResult.WriteElementString("MirrorGradientStop01", myImageControl.m_dMirrorGradientStop01.ToString());
                                                    break;

                                                case "MirrorGradientStop02":
                                                    writerResult.WriteElementString("MirrorGradientStop02", myImageControl.m_dMirrorGradientStop02.ToString());
                                                    break;

                                                case "ShowOpacity":
                                                    writerResult.WriteElementString("ShowOpacity", myImageControl.m_bOpacity ? "true" : "false");
                                                    break;

                                                case "OpacityValue":
                                                    writerResult.WriteElementString("OpacityValue", myImageControl.m_nOpacity.ToString());
                                                    break;

                                                case "ShowOpacityMask":
                                                    writerResult.WriteElementString("ShowOpacityMask", myImageControl.m_bShowOpacityMask ? "true" : "false");
                                                    break;

                                                case "OpacityMaskGradientStop01":
                                                    writerResult.WriteElementString("OpacityMaskGradientStop01", myImageControl.m_dOpacityMaskGradientStop01.ToString());
                                                    break;

                                                case "OpacityMaskGradientStop02":
                                                    writerResult.WriteElementString("OpacityMaskGradientStop02", myImageControl.m_dOpacityMaskGradientStop02.ToString());
                                                    break;

                                                case "OpacityMaskRadiusX":
                                                    writerResult.WriteElementString("OpacityMaskRadiusX", myImageControl.m_dOpacityMaskRadiusX.ToString());
                                                    break;

                                                case "OpacityMaskRadiusY":
                                                    writerResult.WriteElementString("OpacityMaskRadiusY", myImageControl.m_dOpacityMaskRadiusY.ToString());
                                                    break;

                                                case "dOpacityGradientOriginX":
                                                    writerResult.WriteElementString("dOpacityGradientOriginX", myImageControl.m_dOpacityGradientOriginX.ToString());
                                                    break;

                                                case "dOpacityGradientOriginY":
                                                    writerResult.WriteElementString("dOpacityGradientOriginY", myImageControl.m_dOpacityGradientOriginY.ToString());
                                                    break;

                                                case "ShowOpacityBrushImage":
                                                    writerResult.WriteElementString("ShowOpacityBrushImage", myImageControl.m_bShowOpacityBrushImage ? "true" : "false");
                                                    break;

                                                case "OpacityBrushImage":
                                                    writerResult.WriteElementString("OpacityBrushImage", myImageControl.m_strOpacityBrushImage);
                                                    break;

                                                case "OpacityBrushImageOwn":
                                                    writerResult.WriteElementString("OpacityBrushImageOwn", myImageControl.m_strOpacityBrushImageOwn);
                                                    break;

                                                case "ShowTransparentBorder":
                                                    writerResult.WriteElementString("ShowTransparentBorder", myImageControl.m_bShowTransparentBorder ? "true" : "false");
                                                    break;

                                                case "TransparentBorder_Deepth":
                                                    writerResult.WriteElementString("TransparentBorder_Deepth", myImageControl.m_dTransparentBorder_Deepth.ToString());
                                                    break;

                                                case "TransparentBorder_Abstufung":
                                                    writerResult.WriteElementString("TransparentBorder_Abstufung", myImageControl.m_dTransparentBorder_Abstufung.ToString());
                                                    break;

                                                case "TransparentBorder_Rundung":
                                                    writerResult.WriteElementString("TransparentBorder_Rundung", myImageControl.m_dTransparentBorder_Rundung.ToString());
                                                    break;
                                            }
                                        }
                                        else if (bIsInsideRectangle)
                                        {
                                            // The n-th <rectangle> of a list takes the values of
                                            // ArrayRectangles[n]. If a list holds more rectangles
                                            // than the array, GetValue throws and the outer catch
                                            // logs it. The original file then stays as it was,
                                            // because the copy is never reached.
                                            MyRectangleControl myRectangleControl = (MyRectangleControl)ArrayRectangles.GetValue(nRectangleNumberInFile);
                                            // Rectangle children are written from the control at
                                            // the current list position. A child name without a
                                            // case is dropped.
                                            switch (currentElementName)
                                            {
                                                case "Visibility":
                                                    writerResult.WriteElementString("Visibility", myRectangleControl.Visibility.Equals(Visibility.Visible) ? "true" : "false");
                                                    break;

                                                case "CenterX":
                                                    writerResult.WriteElementString("CenterX", myRectangleControl.m_bCenterX ? "true" : "false");
                                                    break;

                                                case "Width":
                                                    writerResult.WriteElementString("Width", myRectangleControl.m_WidthRel.ToString());
                                                    break;

                                                case "Height":
                                                    writerResult.WriteElementString("Height", myRectangleControl.m_HeightRel.ToString());
                                                    break;

                                                case "PosX":
                                                    writerResult.WriteElementString("PosX", myRectangleControl.m_PosXRel.ToString());
                                                    break;

                                                case "PosY":
                                                    writerResult.WriteElementString("PosY", myRectangleControl.m_PosYRel.ToString());
                                                    break;

                                                case "RotationZ":
                                                    writerResult.WriteElementString("RotationZ", myRectangleControl.m_ProjectionZ.ToString());
                                                    break;

                                                case "ZIndex":
                                                    writerResult.WriteElementString("ZIndex", myRectangleControl.m_nZIndex.ToString());
                                                    break;

                                                case "BGColor":
                                                    writerResult.WriteElementString("BGColor", myRectangleControl.m_colorBackground1.ToString());
                                                    break;

                                                case "ShowStroke":
                                                    writerResult.WriteElementString("ShowStroke", myRectangleControl.m_bShowStroke ? "true" : "false");
                                                    break;

                                                case "StrokeThickness":
                                                    writerResult.WriteElementString("StrokeThickness", myRectangleControl.m_dStrokeThickness.ToString());
                                                    break;

                                                case "StrokeRadius":
                                                    writerResult.WriteElementString("StrokeRadius", myRectangleControl.m_dStrokeRadius.ToString());
                                                    break;

                                                case "StrokeColor":
                                                    writerResult.WriteElementString("StrokeColor", myRectangleControl.m_StrokeColor.ToString());
                                                    break;

                                                case "ShowOpacityBrushImage":
                                                    writerResult.WriteElementString("ShowOpacityBrushImage", myRectangleControl.m_bShowOpacityBrushImage ? "true" : "false");
                                                    break;

                                                case "OpacityBrushImage":
                                                    writerResult.WriteElementString("OpacityBrushImage", myRectangleControl.m_strOpacityBrushImage);
                                                    break;
                                            }
                                        }
                                        else if (bIsInsideMonthThumb)
                                        {
                                            // The n-th <MonthThumb> of a list maps to
                                            // ArrayMonthThumbs[n], with the same throw if the list
                                            // is longer than the array.
                                            MyMonthThumbControl myMonthThumbControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(nMonthThumbNumberInFile);
                                            // For month thumb children, Month and Year come from
                                            // the file and everything else comes from the control
                                            // at the current position.
                                            switch (currentElementName)
                                            {
                                                // Month and Year are kept from the file, so each
                                                // thumb keeps the month it shows while layout and
                                                // styling are applied.
                                                case "Month":
                                                    // The stored month text is written unchanged, so an
                                                    // empty Month element stays empty.
                                                    writerResult.WriteElementString("Month", readerSource.Value);
                                                    break;

                                                case "Year":
                                                    writerResult.WriteElementString("Year", readerSource.Value);
                                                    break;

                                                case "Visibility":
                                                    writerResult.WriteElementString("Visibility", myMonthThumbControl.Visibility.Equals(Visibility.Visible) ? "true" : "false");
                                                    break;

                                                case "PosX":
                                                    writerResult.WriteElementString("PosX", myMonthThumbControl.m_PosXRel.ToString());
                                                    break;

                                                case "ZIndex":
                                                    writerResult.WriteElementString("ZIndex", myMonthThumbControl.m_nZIndex.ToString());
                                                    break;

                                                case "PosY":
                                                    writerResult.WriteElementString("PosY", myMonthThumbControl.m_PosYRel.ToString());
                                                    break;

                                                case "Layout":
                                                    writerResult.WriteElementString("Layout", myMonthThumbControl.m_nLayout.ToString());
                                                    break;

                                                case "ColumnWidth":
                                                    writerResult.WriteElementString("ColumnWidth", myMonthThumbControl.m_dColumnWidthRel.ToString());
                                                    break;

                                                case "RowHeight":
                                                    writerResult.WriteElementString("RowHeight", myMonthThumbControl.m_dRowHeightRel.ToString());
                                                    break;

                                                case "ShowYear":
                                                    writerResult.WriteElementString("ShowYear", myMonthThumbControl.m_bShowYear ? "true" : "false");
                                                    break;

                                                case "TitelAlignment":
                                                    writerResult.WriteElementString("TitelAlignment", myMonthThumbControl.m_TitelAlignment.ToString());
                                                    break;

                                                case "FontFamilyTitel":
                                                    writerResult.WriteElementString("FontFamilyTitel", myMonthThumbControl.m_strFontFamilyTitel);
                                                    break;

                                                case "BoldTitel":
                                                    writerResult.WriteElementString("BoldTitel", myMonthThumbControl.m_bBoldTitel ? "true" : "false");
                                                    break;

                                                case "colorTitel":
                                                    writerResult.WriteElementString("colorTitel", myMonthThumbControl.m_colorTitel.ToString());
                                                    break;

                                                case "FontSizeTitel":
                                                    writerResult.WriteElementString("FontSizeTitel", myMonthThumbControl.m_dFontSizeTitelRel.ToString());
                                                    break;

                                                case "ShowDayNames":
                                                    writerResult.WriteElementString("ShowDayNames", myMonthThumbControl.m_bShowDayNames ? "true" : "false");
                                                    break;

                                                case "FontFamilyDayNames":
                                                    writerResult.WriteElementString("FontFamilyDayNames", myMonthThumbControl.m_strFontFamilyDayNames);
                                                    break;

                                                case "BoldDayNames":
                                                    writerResult.WriteElementString("BoldDayNames", myMonthThumbControl.m_bBoldDayNames ? "true" : "false");
                                                    break;

                                                case "colorDayNames":
                                                    writerResult.WriteElementString("colorDayNames", myMonthThumbControl.m_colorDayNames.ToString());
                                                    break;

                                                case "FontSizeDayNames":
                                                    writerResult.WriteElementString("FontSizeDayNames", myMonthThumbControl.m_dFontSizeDayNamesRel.ToString());
                                                    break;

                                                case "FontFamilyWorkingDays":
                                                    writerResult.WriteElementString("FontFamilyWorkingDays", myMonthThumbControl.m_strFontFamilyWorkingDays);
                                                    break;

                                                case "BoldWorkingDays":
                                                    writerResult.WriteElementString("BoldWorkingDays", myMonthThumbControl.m_bBoldWorkingDays ? "true" : "false");
                                                    break;

                                                case "colorWorkingDays":
                                                    writerResult.WriteElementString("colorWorkingDays", myMonthThumbControl.m_colorWorkingDays.ToString());
                                                    break;

                                                case "FontSizeWorkingDays":
                                                    writerResult.WriteElementString("FontSizeWorkingDays", myMonthThumbControl.m_dFontSizeWorkingDaysRel.ToString());
                                                    break;

                                                case "FontFamilyWeekNumbers":
                                                    writerResult.WriteElementString("FontFamilyWeekNumbers", myMonthThumbControl.m_strFontFamilyWeekNumbers);
                                                    break;

                                                case "ShowWeekNumbers":
                                                    writerResult.WriteElementString("ShowWeekNumbers", myMonthThumbControl.m_bShowWeekNumbers ? "true" : "false");
                                                    break;

                                                case "BoldWeekNumbers":
                                                    writerResult.WriteElementString("BoldWeekNumbers", myMonthThumbControl.m_bBoldWeekNumbers ? "true" : "false");
                                                    break;

                                                case "colorWeekNumbers":
                                                    writerResult.WriteElementString("colorWeekNumbers", myMonthThumbControl.m_colorWeekNumbers.ToString());
                                                    break;

                                                case "FontSizeWeekNumbers":
                                                    writerResult.WriteElementString("FontSizeWeekNumbers", myMonthThumbControl.m_dFontSizeWeekNumbersRel.ToString());
                                                    break;

                                                case "colorFreeDays":
                                                    writerResult.WriteElementString("colorFreeDays", myMonthThumbControl.m_colorFreeDays.ToString());
                                                    break;

                                                case "SaturdaysAsFreedays":
                                                    writerResult.WriteElementString("SaturdaysAsFreedays", myMonthThumbControl.m_bSaturdaysAsFreedays ? "true" : "false");
                                                    break;

                                                case "SundaysAsFreedays":
                                                    writerResult.WriteElementString("SundaysAsFreedays", myMonthThumbControl.m_bSundaysAsFreedays ? "true" : "false");
                                                    break;

                                                case "PublicHolidays":
                                                    writerResult.WriteElementString("PublicHolidays", myMonthThumbControl.m_bPublicHolidays ? "true" : "false");
                                                    break;

                                                case "PublicHolidaysCountry":
                                                    // With public holidays off, the stored country
                                                    // becomes "n" and the earlier choice is not kept.
                                                    string strPublicHolidaysCountry = (myMonthThumbControl.m_bPublicHolidays ? myMonthThumbControl.m_strPublicHolidaysCountry : "n");
                                                    writerResult.WriteElementString("PublicHolidaysCountry", strPublicHolidaysCountry);
                                                    break;

                                                case "PublicHolidaysStaat":
                                                    writerResult.WriteElementString("PublicHolidaysStaat", myMonthThumbControl.m_strPublicHolidaysStaat);
                                                    break;

                                                case "BackgroundPublicHolidays":
                                                    writerResult.WriteElementString("BackgroundPublicHolidays", myMonthThumbControl.m_bcolorBackgroundPublicHolidays ? "true" : "false");
                                                    break;

                                                case "colorBackgroundPublicHolidays":
                                                    writerResult.WriteElementString("colorBackgroundPublicHolidays", myMonthThumbControl.m_colorBackgroundPublicHolidays.ToString());
                                                    break;

                                                case "SchoolHolidays":
                                                    writerResult.WriteElementString("SchoolHolidays", myMonthThumbControl.m_bSchoolHolidays ? "true" : "false");
                                                    break;

                                                case "SchoolHolidaysCountry":
                                                    // Same "n" rule for school holidays. The variable
                                                    // was declared in the case above and is in scope
                                                    // here because all switch sections share one scope.
                                                    strPublicHolidaysCountry = (myMonthThumbControl.m_bSchoolHolidays ? myMonthThumbControl.m_strSchoolHolidaysCountry : "n");
                                                    writerResult.WriteElementString("SchoolHolidaysCountry", strPublicHolidaysCountry);
                                                    break;

                                                case "SchoolHolidaysCountryCode":
                                                    writerResult.WriteElementString("SchoolHolidaysCountryCode", myMonthThumbControl.m_strSchoolHolidaysCountryCode);
                                                    break;

                                                case "colorSchoolHolidays":
                                                    writerResult.WriteElementString("colorSchoolHolidays", myMonthThumbControl.m_colorSchoolHolidays.ToString());
                                                    break;

                                                case "BackgroundSchoolHolidays":
                                                    writerResult.WriteElementString("BackgroundSchoolHolidays", myMonthThumbControl.m_bcolorBackgroundSchoolHolidays ? "true" : "false");
                                                    break;

                                                case "colorBackgroundSchoolHolidays":
                                                    writerResult.WriteElementString("colorBackgroundSchoolHolidays", myMonthThumbControl.m_colorBackgroundSchoolHolidays.ToString());
                                                    break;
                                            }
                                        }
                                        else if (bIsInsideLine)
                                        {
                                            // The n-th <line> of a list maps to ArrayLines[n],
                                            // with the same throw if the list is longer than the
                                            // array.
                                            MyLineControl myLineControl = (MyLineControl)ArrayLines.GetValue(nLineNumberInFile);
                                            // Line children are written from ArrayLines at the
                                            // current list position. A child name without a case
                                            // is dropped.
                                            switch (currentElementName)
                                            {
                                                case "Visibility":
                                                    writerResult.WriteElementString("Visibility", myLineControl.Visibility.Equals(Visibility.Visible) ? "true" : "false");
                                                    break;

                                                case "Length":
                                                    writerResult.WriteElementString("Length", myLineControl.m_LengthRel.ToString());
                                                    break;

                                                case "Thickness":
                                                    writerResult.WriteElementString("Thickness", myLineControl.m_ThicknessRel.ToString());
                                                    break;

                                                case "PosX":
                                                    writerResult.WriteElementString("PosX", myLineControl.m_PosXRel.ToString());
                                                    break;

                                                case "PosY":
                                                    writerResult.WriteElementString("PosY", myLineControl.m_PosYRel.ToString());
                                                    break;

                                                case "RotationZ":
                                                    writerResult.WriteElementString("RotationZ", myLineControl.m_ProjectionZ.ToString());
                                                    break;

                                                case "ZIndex":
                                                    writerResult.WriteElementString("ZIndex", myLineControl.m_nZIndex.ToString());
                                                    break;

                                                case "Color_Solid":
                                                    writerResult.WriteElementString("Color_Solid", myLineControl.m_bColor_Solid ? "true" : "false");
                                                    break;

                                                case "Color_Linear":
                                                    writerResult.WriteElementString("Color_Linear", myLineControl.m_bColor_Linear ? "true" : "false");
                                                    break;

                                                case "BGColor01":
                                                    writerResult.WriteElementString("BGColor01", myLineControl.m_colorBackground1.ToString());
                                                    break;

                                                case "BGColor02":
                                                    writerResult.WriteElementString("BGColor02", myLineControl.m_colorBackground2.ToString());
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // Outside overwritten sections the value is copied as
                                            // stored.
                                            writerResult.WriteString(readerSource.Value);
                                        }

                                        #endregion SetValue in the single-Elements of this list
                                    }
                                    break;
                                // For an end tag, this case writes it, ends copy mode at the cover
                                // page's end, closes overwritten sections and appends missing
                                // sections at the root's end.
                                case XmlNodeType.EndElement:
                                    // Copy mode: the end tag is written as stored, then checked
                                    // for whether it closes the cover page.
                                    if (!bWriteFile)
                                    {
                                        // WriteFullEndElement always writes a separate end tag. In
                                        // copy mode the matching start tag is still open, so this
                                        // closes it even when the element had no content.
                                        writerResult.WriteFullEndElement();

                                        // Only page end tags can end copy mode; every other end
                                        // tag inside the cover page is just copied.
                                        if (readerSource.Name.Contains("page_"))
                                        {
                                            try
                                            {
                                                // Testen, ob es eine Seite 1 gibt -> 
                                                string[] test = readerSource.Name.Split('_');
                                                int nlen = test.Length;
                                                // This uses the same three-part test as the start
                                                // tag, so only the end tag named like the cover
                                                // page's start tag, such as page_3_0, brings back
                                                // merge mode.
                                                if (nlen.Equals(3))
                                                {
                                                    // Once the cover page's own end tag has been
                                                    // written, merging resumes with the next element.
                                                    if (test[2].Equals("0"))
                                                    {
                                                        // es gibt eine Seite 1
                                                        bWriteFile = true;
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei SetVorgaben getPage:\n" + ex.Message);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        #region simple: write all elements

                                        // A child's end tag inside an overwritten section is
                                        // skipped, because WriteElementString already closed that
                                        // child. The section's own end tag skips this block as
                                        // well, since its flag is still set, and is written
                                        // further down.
                                        if (!(bIsInsideBG | bIsInsideDays | bIsInsideText | bIsInsideImage | bIsInsideMonthThumb | bIsInsideLine | bIsInsideRectangle))
                                        {
                                            // Every end tag except the root's is copied. The root
                                            // end tag is where checked sections missing from the
                                            // source are appended, so they come after all stored
                                            // content. This happens only when the root is named
                                            // settings.
                                            if (!readerSource.Name.Equals("settings"))
                                            {
                                                // element may not be written if we are already in sub-element (f.e. <text><width>100</width></text>)
                                                writerResult.WriteFullEndElement();
                                            }
                                            else
                                            {
                                                // After Reading the SourceFile, we should test for empty elements like
                                                // <background></background> completelly missing inside sourcefile
                                                if (bBackground && !bloadBG)
                                                {
                                                    // The background is checked but was absent from the
                                                    // source, so it is written in full from current
                                                    // values, with the same fields as a fresh file. Only
                                                    // background, days, month thumbs and rectangles are
                                                    // appended this way.
                                                    writerResult.WriteStartElement("background");
                                                    // Background is the first appended section. The
                                                    // append order of background, days, month thumbs and
                                                    // rectangles follows the order of the fresh branch's
                                                    // optional sections, and lines are left out.
                                                    writerResult.WriteElementString("Color1", m_colorBG01.ToString());
                                                    writerResult.WriteElementString("Color2", m_colorBG02.ToString());
                                                    writerResult.WriteElementString("Solid", RadioBackgroundSolid.IsChecked.Value ? "true" : "false");
                                                    writerResult.WriteElementString("LinearGradient", RadioBackgroundLinearGradient.IsChecked.Value ? "true" : "false");
                                                    writerResult.WriteElementString("RadialGradient", RadioBackgroundRadialGradient.IsChecked.Value ? "true" : "false");
                                                    writerResult.WriteElementString("LinearGradientStartX", LinearGradientStartX.Value.ToString());
                                                    writerResult.WriteElementString("LinearGradientStartY", LinearGradientStartY.Value.ToString());
                                                    writerResult.WriteElementString("LinearGradientEndX", LinearGradientEndX.Value.ToString());
                                                    writerResult.WriteElementString("LinearGradientEndY", LinearGradientEndY.Value.ToString());
                                                    writerResult.WriteElementString("RadialGradientCenterX", RadialGradientCenterX.Value.ToString());
                                                    writerResult.WriteElementString("RadialGradientCenterY", RadialGradientCenterY.Value.ToString());
                                                    writerResult.WriteElementString("RadialGradientRadiusX", RadialGradientRadiusX.Value.ToString());
                                                    writerResult.WriteElementString("RadialGradientRadiusY", RadialGradientRadiusY.Value.ToString());
                                                    writerResult.WriteElementString("BackgroundImage", RadioBackgroundImage.IsChecked.Value ? "true" : "false");
                                                    writerResult.WriteElementString("BackgroundPattern", RadioBackgroundPattern.IsChecked.Value ? "true" : "false");
                                                    writerResult.WriteElementString("BackgroundPatternImage", m_strBGpatternImage);
                                                    writerResult.WriteElementString("BGImageTransparenz", BGImageTransparenz.Value.ToString());
                                                    writerResult.WriteElementString("BGImagePosX", SliderBGImageSectionH.Value.ToString());
                                                    writerResult.WriteElementString("BGImagePosY", SliderBGImageSectionV.Value.ToString());
                                                    writerResult.WriteElementString("BackgroundBorder", CheckBackgroundBorder.IsChecked.Value ? "true" : "false");
                                                    writerResult.WriteElementString("BG_BorderWidth", UpDownBG_BorderWidth.Value.ToString());
                                                    writerResult.WriteElementString("BG_BorderColor", m_colorBG_Border.ToString());
                                                    writerResult.WriteEndElement();
                                                }
                                                // Days is appended under the same pattern as
                                                // background: the box is checked and no days element
                                                // was seen outside a copied cover page.
                                                if (bDataMatrix && !bLoadDays)
                                                {
                                                    // The appended days element carries
                                                    // m_DateControl02's five values with the 02 suffix,
                                                    // exactly as the fresh branch writes them.
                                                    writerResult.WriteStartElement("days");
                                                    writerResult.WriteElementString("PosX", UpDownDaysPosX.Value.ToString());
                                                    writerResult.WriteElementString("PosY", UpDownDaysPosY.Value.ToString());
                                                    writerResult.WriteElementString("ZIndex", m_DateControl.m_nZIndex.ToString());
                                                    writerResult.WriteElementString("RotationZ", UpDownDaysRotationZ.Value.ToString());
                                                    writerResult.WriteElementString("SkewX", UpDownDaysSkewX.Value.ToString());
                                                    writerResult.WriteElementString("SkewY", UpDownDaysSkewY.Value.ToString());
                                                    writerResult.WriteElementString("ColumnsWidth", UpDownDaysColumns.Value.ToString());
                                                    writerResult.WriteElementString("Column1Width", UpDownDaysColumn1Width.Value.ToString());
                                                    writerResult.WriteElementString("AdditionalColumns", UpDownDays_NumberOfZusatzspalten.Value.ToString());
                                                    writerResult.WriteElementString("RowsHeight", UpDownDaysRows.Value.ToString());
                                                    writerResult.WriteElementString("CenterX", m_DateControl.m_bCenterX ? "true" : "false");
                                                    writerResult.WriteElementString("Visibility", m_DateControl.m_bShow ? "true" : "false");
                                                    writerResult.WriteElementString("ShowDayNames", m_DateControl.m_bShowDayNames ? "true" : "false");
                                                    writerResult.WriteElementString("bDayNames_SeparateRowHeight", m_DateControl.m_bDayNames_SeparateRowHeight ? "true" : "false");
                                                    writerResult.WriteElementString("dDayNames_SeparateRowHeight", UpDownDayNamesRowHeight.Value.ToString());
                                                    writerResult.WriteElementString("DayNamesFont", m_DateControl.m_strFontFamilyDayNames);
                                                    writerResult.WriteElementString("DayNamesColor", m_DateControl.m_colorDayNames.ToString());
                                                    writerResult.WriteElementString("DayNamesSize", m_DateControl.m_dFontSizeDayNamesRel.ToString());
                                                    writerResult.WriteElementString("DayNamesBold", m_DateControl.m_bBoldDayNames ? "true" : "false");
                                                    writerResult.WriteElementString("DayNamesColor_LikeNumbers", m_DateControl.m_bDayNamesColor_LikeNumbers ? "true" : "false");
                                                    writerResult.WriteElementString("DayNames_SeparateColors", m_DateControl.m_bDayNames_SeparateColors ? "true" : "false");
                                                    writerResult.WriteElementString("colorDayNames_MO", m_DateControl.m_colorDayNames_MO.ToString());
                                                    writerResult.WriteElementString("colorDayNames_DI", m_DateControl.m_colorDayNames_DI.ToString());
                                                    writerResult.WriteElementString("colorDayNames_MI", m_DateControl.m_colorDayNames_MI.ToString());
                                                    writerResult.WriteElementString("colorDayNames_DO", m_DateControl.m_colorDayNames_DO.ToString());
                                                    writerResult.WriteElementString("colorDayNames_FR", m_DateControl.m_colorDayNames_FR.ToString());
                                                    writerResult.WriteElementString("colorDayNames_SA", m_DateControl.m_colorDayNames_SA.ToString());
                                                    writerResult.WriteElementString("colorDayNames_SO", m_DateControl.m_colorDayNames_SO.ToString());
                                                    writerResult.WriteElementString("WorkingDaysFont", m_DateControl.m_strFontFamilyWorkingDays);
                                                    writerResult.WriteElementString("WorkingDaysColor", m_DateControl.m_colorWorkingDays.ToString());
                                                    writerResult.WriteElementString("WorkingDaysSize", m_DateControl.m_dFontSizeWorkingDaysRel.ToString());
                                                    writerResult.WriteElementString("WorkingDaysBold", m_DateControl.m_bBoldWorkingDays ? "true" : "false");
                                                    writerResult.WriteElementString("WeekNumbersShow", m_DateControl.m_bShowWeekNumbers ? "true" : "false");
                                                    writerResult.WriteElementString("WeekNumbersFont", m_DateControl.m_strFontFamilyWeekNumbers);
                                                    writerResult.WriteElementString("WeekNumbersColor", m_DateControl.m_colorWeekNumbers.ToString());
                                                    writerResult.WriteElementString("WeekNumbersSize", m_DateControl.m_dFontSizeWeekNumbersRel.ToString());
                                                    writerResult.WriteElementString("WeekNumbersBold", m_DateControl.m_bBoldWeekNumbers ? "true" : "false");
                                                    writerResult.WriteElementString("WeekNumbersPosition", m_DateControl.m_strWeekNumbersPosition);
                                                    writerResult.WriteElementString("SchoolHolidaysCountryCode", m_DateControl.m_strSchoolHolidaysCountryCode);
                                                    writerResult.WriteElementString("FreeDaysColor", m_DateControl.m_colorFreeDays.ToString());
                                                    writerResult.WriteElementString("SchoolHolidaysColor", m_DateControl.m_colorSchoolHolidays.ToString());
                                                    writerResult.WriteElementString("SpecialDaysColor", m_DateControl.m_colorSpecialDays.ToString());
                                                    writerResult.WriteElementString("SaturdaysAsFreedays", m_DateControl.m_bSaturdaysAsFreedays ? "true" : "false");
                                                    writerResult.WriteElementString("SundaysAsFreedays", m_DateControl.m_bSundaysAsFreedays ? "true" : "false");
                                                    writerResult.WriteElementString("Layout", m_DateControl.m_nLayout.ToString());
                                                    writerResult.WriteElementString("Split", m_DateControl.m_bSplit ? "true" : "false");

                                                    writerResult.WriteElementString("PosX02", m_DateControl02.m_PosXRel.ToString());
                                                    writerResult.WriteElementString("PosY02", m_DateControl02.m_PosYRel.ToString());
                                                    writerResult.WriteElementString("ZIndex02", m_DateControl02.m_nZIndex.ToString());
                                                    writerResult.WriteElementString("RotationZ02", m_DateControl02.m_ProjectionZ.ToString());
                                                    writerResult.WriteElementString("CenterX02", m_DateControl02.m_bCenterX ? "true" : "false");

                                                    writerResult.WriteElementString("TextBelowDays", m_DateControl.m_bTextBelowDays ? "true" : "false");
                                                    writerResult.WriteElementString("TextBelowDaysSize", m_DateControl.m_dFontSizeTextBelowDaysRel.ToString());
                                                    writerResult.WriteElementString("TextBelowDays_Scale", m_DateControl.m_dTextBelowDays_Scale.ToString());
                                                    writerResult.WriteElementString("TextBelowDays_FontColorSeparate", m_DateControl.m_bTextBelowDays_FontColorSeparate ? "true" : "false");
                                                    writerResult.WriteElementString("colorTextBelowDays_FontColorSeparate", m_DateControl.m_colorTextBelowDays_FontColorSeparate.ToString());

                                                    writerResult.WriteElementString("ShowMatrixBorder", CheckMatrixBorder.IsChecked.Value ? "true" : "false");
                                                    writerResult.WriteElementString("MatrixBorderThickness", UpDownMatrixBorderThickness.Value.ToString());
                                                    writerResult.WriteElementString("MatrixBorderRadius", UpDownMatrixBorderRadius.Value.ToString());
                                                    writerResult.WriteElementString("MatrixBorderColor", m_DateControl.m_colorBorder.ToString());

                                                    writerResult.WriteElementString("ShowMatrixBackground", CheckMatrixBackground.IsChecked.Value ? "true" : "false");
                                                    writerResult.WriteElementString("MatrixBackgroundColor", m_DateControl.m_colorBackground.ToString());

                                                    writerResult.WriteElementString("ShowMatrixLinesH", m_DateControl.m_bShowLinesH ? "true" : "false");
                                                    writerResult.WriteElementString("MatrixLinesHThickness", m_DateControl.m_dLinesHThickness.ToString());
                                                    writerResult.WriteElementString("LinesH_Color_Solid", m_DateControl.m_bLinesH_Color_Solid ? "true" : "false");
                                                    writerResult.WriteElementString("LinesH_Color_Linear", m_DateControl.m_bLinesH_Color_Linear ? "true" : "false");
                                                    writerResult.WriteElementString("MatrixLinesHColor", m_DateControl.m_colorLinesH.ToString());
                                                    writerResult.WriteElementString("MatrixLinesHColor2", m_DateControl.m_colorLinesH2.ToString());

                                                    writerResult.WriteElementString("ShowMatrixLinesV", m_DateControl.m_bShowLinesV ? "true" : "false");
                                                    writerResult.WriteElementString("MatrixLinesVThickness", m_DateControl.m_dLinesVThickness.ToString());
                                                    writerResult.WriteElementString("LinesV_Color_Solid", m_DateControl.m_bLinesV_Color_Solid ? "true" : "false");
                                                    writerResult.WriteElementString("LinesV_Color_Linear", m_DateControl.m_bLinesV_Color_Linear ? "true" : "false");
                                                    writerResult.WriteElementString("MatrixLinesVColor", m_DateControl.m_colorLinesV.ToString());
                                                    writerResult.WriteElementString("MatrixLinesVColor2", m_DateControl.m_colorLinesV2.ToString());
                                                    writerResult.WriteEndElement();
                                                }
                                                // Appended when month thumbs are applied and no
                                                // MonthThumbs list was seen outside a copied cover
                                                // page.
                                                if (bMonthThumbs && !bLoadMonthThumb)
                                                {
                                                    // Appended month thumbs take Month and Year from the
                                                    // controls, while merged ones keep the stored
                                                    // values.
                                                    writerResult.WriteStartElement("MonthThumbs");
                                                    // One MonthThumb per control, so the appended list
                                                    // has exactly ArrayMonthThumbs.Length items.
                                                    foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                                                    {
                                                        writerResult.WriteStartElement("MonthThumb");
                                                        writerResult.WriteElementString("Visibility", myMonthThumbControl.Visibility.Equals(Visibility.Visible) ? "true" : "false");
                                                        writerResult.WriteElementString("PosX", myMonthThumbControl.m_PosXRel.ToString());
                                                        writerResult.WriteElementString("PosY", myMonthThumbControl.m_PosYRel.ToString());
                                                        writerResult.WriteElementString("ZIndex", myMonthThumbControl.m_nZIndex.ToString());
                                                        writerResult.WriteElementString("Month", myMonthThumbControl.m_nMonth.ToString());
                                                        writerResult.WriteElementString("Year", myMonthThumbControl.m_nYear.ToString());
                                                        writerResult.WriteElementString("Layout", myMonthThumbControl.m_nLayout.ToString());
                                                        writerResult.WriteElementString("ColumnWidth", myMonthThumbControl.m_dColumnWidthRel.ToString());
                                                        writerResult.WriteElementString("RowHeight", myMonthThumbControl.m_dRowHeightRel.ToString());
                                                        writerResult.WriteElementString("ShowYear", myMonthThumbControl.m_bShowYear ? "true" : "false");
                                                        writerResult.WriteElementString("TitelAlignment", myMonthThumbControl.m_TitelAlignment.ToString());
                                                        writerResult.WriteElementString("FontFamilyTitel", myMonthThumbControl.m_strFontFamilyTitel);
                                                        writerResult.WriteElementString("BoldTitel", myMonthThumbControl.m_bBoldTitel ? "true" : "false");
                                                        writerResult.WriteElementString("colorTitel", myMonthThumbControl.m_colorTitel.ToString());
                                                        writerResult.WriteElementString("FontSizeTitel", myMonthThumbControl.m_dFontSizeTitelRel.ToString());
                                                        writerResult.WriteElementString("ShowDayNames", myMonthThumbControl.m_bShowDayNames ? "true" : "false");
                                                        writerResult.WriteElementString("FontFamilyDayNames", myMonthThumbControl.m_strFontFamilyDayNames);
                                                        writerResult.WriteElementString("BoldDayNames", myMonthThumbControl.m_bBoldDayNames ? "true" : "false");
                                                        writerResult.WriteElementString("colorDayNames", myMonthThumbControl.m_colorDayNames.ToString());
                                                        writerResult.WriteElementString("FontSizeDayNames", myMonthThumbControl.m_dFontSizeDayNamesRel.ToString());
                                                        writerResult.WriteElementString("FontFamilyWorkingDays", myMonthThumbControl.m_strFontFamilyWorkingDays);
                                                        writerResult.WriteElementString("BoldWorkingDays", myMonthThumbControl.m_bBoldWorkingDays ? "true" : "false");
                                                        writerResult.WriteElementString("colorWorkingDays", myMonthThumbControl.m_colorWorkingDays.ToString());
                                                        writerResult.WriteElementString("FontSizeWorkingDays", myMonthThumbControl.m_dFontSizeWorkingDaysRel.ToString());
                                                        writerResult.WriteElementString("FontFamilyWeekNumbers", myMonthThumbControl.m_strFontFamilyWeekNumbers);
                                                        writerResult.WriteElementString("ShowWeekNumbers", myMonthThumbControl.m_bShowWeekNumbers ? "true" : "false");
                                                        writerResult.WriteElementString("BoldWeekNumbers", myMonthThumbControl.m_bBoldWeekNumbers ? "true" : "false");
                                                        writerResult.WriteElementString("colorWeekNumbers", myMonthThumbControl.m_colorWeekNumbers.ToString());
                                                        writerResult.WriteElementString("FontSizeWeekNumbers", myMonthThumbControl.m_dFontSizeWeekNumbersRel.ToString());
                                                        writerResult.WriteElementString("colorFreeDays", myMonthThumbControl.m_colorFreeDays.ToString());
                                                        writerResult.WriteElementString("SaturdaysAsFreedays", myMonthThumbControl.m_bSaturdaysAsFreedays ? "true" : "false");
                                                        writerResult.WriteElementString("SundaysAsFreedays", myMonthThumbControl.m_bSundaysAsFreedays ? "true" : "false");
                                                        writerResult.WriteElementString("PublicHolidays", myMonthThumbControl.m_bPublicHolidays ? "true" : "false");
                                                        string strPublicHolidaysCountry = (myMonthThumbControl.m_bPublicHolidays ? myMonthThumbControl.m_strPublicHolidaysCountry : "n");
                                                        writerResult.WriteElementString("PublicHolidaysCountry", strPublicHolidaysCountry);
                                                        writerResult.WriteElementString("PublicHolidaysStaat", myMonthThumbControl.m_strPublicHolidaysStaat);
                                                        writerResult.WriteElementString("BackgroundPublicHolidays", myMonthThumbControl.m_bcolorBackgroundPublicHolidays ? "true" : "false");
                                                        writerResult.WriteElementString("colorBackgroundPublicHolidays", myMonthThumbControl.m_colorBackgroundPublicHolidays.ToString());
                                                        writerResult.WriteElementString("SchoolHolidays", myMonthThumbControl.m_bSchoolHolidays ? "true" : "false");
                                                        strPublicHolidaysCountry = (myMonthThumbControl.m_bSchoolHolidays ? myMonthThumbControl.m_strSchoolHolidaysCountry : "n");
                                                        writerResult.WriteElementString("SchoolHolidaysCountry", strPublicHolidaysCountry);
                                                        writerResult.WriteElementString("SchoolHolidaysCountryCode", myMonthThumbControl.m_strSchoolHolidaysCountryCode);
                                                        writerResult.WriteElementString("colorSchoolHolidays", myMonthThumbControl.m_colorSchoolHolidays.ToString());
                                                        writerResult.WriteElementString("BackgroundSchoolHolidays", myMonthThumbControl.m_bcolorBackgroundSchoolHolidays ? "true" : "false");
                                                        writerResult.WriteElementString("colorBackgroundSchoolHolidays", myMonthThumbControl.m_colorBackgroundSchoolHolidays.ToString());
                                                        writerResult.WriteEndElement();
                                                    }
                                                    writerResult.WriteEndElement();
                                                }
                                                // Appended when rectangles are applied and no
                                                // rectangles list tag was seen. Texts, images and
                                                // lines have no such block.
                                                if (bRectangles && !bLoadRectangle)
                                                {
                                                    writerResult.WriteStartElement("rectangles");
                                                    // Rectangles are appended in ArrayRectangles order,
                                                    // the same order a later merge uses to map them back
                                                    // to controls.
                                                    foreach (MyRectangleControl myRectangleControl in ArrayRectangles)
                                                    {
                                                        writerResult.WriteStartElement("rectangle");
                                                        writerResult.WriteElementString("Visibility", myRectangleControl.Visibility.Equals(Visibility.Visible) ? "true" : "false");
                                                        writerResult.WriteElementString("CenterX", myRectangleControl.m_bCenterX ? "true" : "false");
                                                        writerResult.WriteElementString("Width", myRectangleControl.m_WidthRel.ToString());
                                                        writerResult.WriteElementString("Height", myRectangleControl.m_HeightRel.ToString());
                                                        writerResult.WriteElementString("PosX", myRectangleControl.m_PosXRel.ToString());
                                                        writerResult.WriteElementString("PosY", myRectangleControl.m_PosYRel.ToString());
                                                        writerResult.WriteElementString("RotationZ", myRectangleControl.m_ProjectionZ.ToString());
                                                        writerResult.WriteElementString("ZIndex", myRectangleControl.m_nZIndex.ToString());
                                                        writerResult.WriteElementString("BGColor", myRectangleControl.m_colorBackground1.ToString());
                                                        writerResult.WriteElementString("ShowStroke", myRectangleControl.m_bShowStroke ? "true" : "false");
                                                        writerResult.WriteElementString("StrokeThickness", myRectangleControl.m_dStrokeThickness.ToString());
                                                        writerResult.WriteElementString("StrokeRadius", myRectangleControl.m_dStrokeRadius.ToString());
                                                        writerResult.WriteElementString("StrokeColor", myRectangleControl.m_StrokeColor.ToString());
                                                        writerResult.WriteElementString("ShowOpacityBrushImage", myRectangleControl.m_bShowOpacityBrushImage ? "true" : "false");
                                                        writerResult.WriteElementString("OpacityBrushImage", myRectangleControl.m_strOpacityBrushImage);
                                                        writerResult.WriteEndElement();
                                                    }
                                                    writerResult.WriteEndElement();
                                                }

                                                // Close 'settings'-Element! not <settings/>
                                                writerResult.WriteFullEndElement();
                                            }
                                        }

                                        // Order matters here. The flag is cleared and the section
                                        // end tag written only after the block above has skipped
                                        // it, so each section end tag is written exactly once.
                                        if (bIsInsideBG && readerSource.Name.Equals("background"))
                                        {
                                            // Clearing the flag lets the next sibling's start tag
                                            // be copied again instead of suppressed.
                                            bIsInsideBG = false;
                                            // Writes the end tag of the section whose start tag
                                            // was written when the section began.
                                            writerResult.WriteFullEndElement();
                                        }
                                        else if (bIsInsideDays && readerSource.Name.Equals("days"))
                                        {
                                            // The days section closes the same way: flag cleared
                                            // first, then the end tag written once.
                                            bIsInsideDays = false;
                                            writerResult.WriteFullEndElement();
                                        }
                                        else if (bIsInsideText && readerSource.Name.Equals("text"))
                                        {
                                            // After the focused text's end tag, the remaining
                                            // texts in the list are copied unchanged.
                                            bIsInsideText = false;
                                            writerResult.WriteFullEndElement();
                                        }
                                        else if (bIsInsideImage && readerSource.Name.Equals("image"))
                                        {
                                            // After the focused image's end tag, the remaining
                                            // images are copied unchanged.
                                            bIsInsideImage = false;
                                            writerResult.WriteFullEndElement();
                                        }
                                        else if (bIsInsideRectangle && readerSource.Name.Equals("rectangle"))
                                        {
                                            // Clearing after each rectangle lets the next one set
                                            // the flag and advance the counter again.
                                            bIsInsideRectangle = false;
                                            writerResult.WriteFullEndElement();
                                        }
                                        else if (bIsInsideMonthThumb && readerSource.Name.Equals("MonthThumb"))
                                        {
                                            // Each MonthThumb end clears the flag, and the next
                                            // start sets it again with the next index.
                                            bIsInsideMonthThumb = false;
                                            writerResult.WriteFullEndElement();
                                        }
                                        else if (bIsInsideLine && readerSource.Name.Equals("line"))
                                        {
                                            // Each line end clears the flag before the next line
                                            // raises it again.
                                            bIsInsideLine = false;
                                            writerResult.WriteFullEndElement();
                                        }

                                        #endregion simple: write all elements
                                    }
                                    break;
                            }
                        }
                    }

                    // The temp file must be completely written and its handle released before it
                    // is copied over the original below.
                    writerResult.Flush();
                    // Closing the writer completes the document, so the temp file holds the whole
                    // result before the copy.
                    writerResult.Close();
                    // Closing the stream releases the temp file's handle before CopyFile reads
                    // from it below.
                    outputStream.Close();
                }
                // The original must no longer be open when CopyFile overwrites it below.
                readerSource.Close();
                // Closing the input releases the original, which the copy step overwrites.
                inputStream.Close();
            }

            // Ergebnis nur manchmal fehlerfrei.... Warten mit DoEvents!
            DoEvents(true);

            // A failure while copying only shows a message. The original may already have been
            // replaced while the backgrounds were not yet spread.
            try
            {
                // The temp file exists whenever the XML pass completed, since CreateFile made it.
                // If the pass threw, execution never reaches this point, so partial output never
                // replaces the original.
                if (storage.FileExists(path))
                {
                    // durch neue xml-Temp-Datei ersetzen
                    storage.CopyFile(path, strFileOrig, true);
                }
                // Nach CopyFile (intern)
                if (CheckApply_Background.IsChecked.Value)
                {
                    // Background images are spread only when the background is applied and its
                    // mode is image.
                    if (RadioBackgroundImage.IsChecked.Value)
                    {
                        // This is the current month's background name, built from unpadded ints,
                        // so month 3 gives "image_<year>_3_bg.png" and not "_03_".
                        string strBGOrig = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_bg.png";
                        // The images folder sits inside the project folder, and every background
                        // name below is joined to this path.
                        string strPath = m_strProjectName + "/images/";
                        // This pattern matches every month's background file and also
                        // default_bg.png.
                        string strPathAll = "*_bg.png";
                        // If the current month has no background file, nothing is copied and every
                        // other month keeps its own.
                        if (storage.FileExists(strPath + strBGOrig))
                        {
                            // alle bestehenden bg.png überschreiben
                            string[] imagesBGExist = storage.GetFileNames(strPath + strPathAll);
                            // Each entry is compared with the bare name strBGOrig and joined to
                            // strPath again for the copy. For example, with backgrounds for months
                            // 3 and 4 plus default_bg.png, saving in month 3 overwrites month 4's
                            // file and default_bg.png with month 3's.
                            foreach (string strFile in imagesBGExist)
                            {
                                //falls aktueller Kalender -> bleibt!
                                if (!strBGOrig.Equals(strFile))
                                {
                                    // This overwrites each other month's background, including an
                                    // existing default_bg.png. default_bg.png is then copied once
                                    // more, so it exists even when it was not there before.
                                    storage.CopyFile(strPath + strBGOrig, strPath + strFile, true);
                                }
                            }

                            // alle als default kopieren
                            storage.CopyFile(strPath + strBGOrig, strPath + "default_bg.png", true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the copy block above reports here; failures in the XML pass go to AddError
                // instead.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Fehler bei SetVorgaben:\n" + ex.Message + "\n\nstorage.CopyFile(strFileTemp, strFileOrig, true).");
            }
        }
        catch (Exception ex)
        {
            // Any exception in the XML pass ends up here. That includes IsChecked.Value on a
            // checkbox left indeterminate (null) and a list longer than its control array. The
            // original file is not replaced in that case, because the copy comes after the pass.
            AddError("SetVorgaben", ex.Message);
        }
    }
}
