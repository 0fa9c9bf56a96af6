/*
 * Restores a saved default layout into the editor controls and into the text, image, rectangle,
 * month preview and line controls that the window already holds. The XML is walked node by node.
 * An opening tag sets the current section and key, a text node is routed to every section whose
 * flag is set, and a closing tag clears that section's flag. Some values go straight into controls
 * and setters, while others are only stored and combined by the redraw calls after the loop. The
 * load depends on state prepared beforehand: the project name, the canvas size, the product type,
 * the current month and year, and the filled control arrays.
 */
using Ical.Net;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.IO.Ports;
using System.Management;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Xml;
using Xceed.Wpf.Toolkit;
using Color = System.Windows.Media.Color;
using FontFamily = System.Windows.Media.FontFamily;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using RichTextBox = System.Windows.Controls.RichTextBox;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
	public partial class MainWindow : Window
	{
        #region VORGABEN
        /// <summary>
        /// Restores the saved default layout from "Vorgaben.xml" in the project folder of the
        /// per-user isolated store. It reads the file as a forward-only stream and applies each
        /// value to the editor controls and page elements as it meets it. Every value only takes
        /// effect inside the section element that owns it. When the stream ends, the method redraws
        /// everything in one pass. The number of "text", "image", "rectangle", "MonthThumb" and
        /// "line" sections must not exceed the slots in the matching arrays, because section n is
        /// applied to array slot n.
        /// </summary>
        private void GetVorgabenFromXML()
        {
            // Two handlers wrap the load. This outer one catches failures while opening the store,
            // the file or the XML reader and reports them under the bare method name. The inner
            // one catches parsing and apply errors and adds the section and key to its label.
            try
			{
				// The path is relative to the isolated store of the user and application, not to
				// the file system, so the same project name can resolve to different files for
				// different users.
				string strFileName = MainWindow.m_strProjectName + "/Vorgaben.xml";
				// This flag stays set for the whole load and is cleared on every exit path,
				// including the early return when the file is missing and both catch blocks. While
				// it is set, the control change handlers can tell that values are being restored
				// rather than edited by the user, so a load does not trigger per-control redraws.
				m_bUpdateControlsRunning = true;
				// Background and days each map to one set of controls, so they need no counter. If
				// the file held two such sections, the values of the second would overwrite those
				// of the first.
				bool bBackground = false;
				bool bDays = false;

				// Each repeatable section has a flag saying the reader is inside that section. It
				// also has a counter starting at -1, which the opening tag raises to the
				// zero-based index of the current element. For example, the third "text" section
				// in the file sets nText to 2.
				bool bText = false;
				// A text section is only applied once its "IsTemplate" child has read "true".
				// Children that appear before "IsTemplate" in the file are skipped, so the saver
				// must write "IsTemplate" first for the rest of that section to be restored.
				bool bStartText = false;
				int nText = -1;

				// Images use the same pair of flags as texts. bImage marks the open section, and
				// bStartImage records whether its IsTemplate key has read "true".
				bool bImage = false;
				bool bStartImage = false;
				int nImage = -1;

				// Rectangles, month previews and lines have only a flag and a counter, because
				// their sections carry no template switch.
				bool bRectangle = false;
				int nRectangle = -1;

				bool bMonthThumb = false;
				int nMonthThumb = -1;

                bool bLine = false;
                int nLine = -1;

                // This holds the name of the most recent opening tag. Text nodes have no name of
                // their own, so this is how a value is matched to its key. It is also set for the
                // section tags themselves, so text placed directly inside a section element falls
                // to the default cases.
                string strElementName = "";
				// This holds the last section type entered. It is used only to label the error
				// message, so a failure can be traced to a section and key.
				string strInfo = "";


                // GetUserStoreForApplication opens the same per-user application store that the
                // upload code uses for its scratch image, so the path is resolved inside isolated
                // storage rather than a normal folder.
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // With no saved defaults the method returns quietly and leaves the controls as
                    // they are. The update flag has to be cleared here because this return skips
                    // the reset at the end of the method.
                    if (!storage.FileExists(strFileName))
                    {
						m_bUpdateControlsRunning = false;
						return;
                    }
                    // The file is opened read-only. The nested using blocks dispose the reader,
                    // the stream and the store in that order on every exit, including the
                    // exceptions caught below.
                    using (IsolatedStorageFileStream isFile = storage.OpenFile(strFileName, FileMode.Open, FileAccess.Read))
                    {
                        // The reader uses default settings, so whitespace between tags arrives as
                        // Whitespace nodes, which the switch below ignores, and comments are
                        // skipped the same way. Attributes are never read, so every value has to
                        // be element text.
                        using (XmlReader reader = XmlReader.Create(isFile))
                        {
                            try
                            {
								// Section flags are not mutually exclusive in code. If sections
								// were nested, a single value would be applied by every section
								// whose flag is still set. That works only because the file keeps
								// the sections as siblings.
								while (reader.Read())
								{
									// Only Element, Text and EndElement nodes do anything. A
									// self-closing section tag produces no EndElement, so its flag
									// would stay set for the nodes that follow. A key written as
									// an empty element produces no Text node, so its control keeps
									// the value it had before.
									switch (reader.NodeType)
									{
										case XmlNodeType.Element: // The node is an element.
											// The section counters are only ever raised and never
											// reset within one read. The index therefore counts
											// all sections of that type in the file, in document
											// order.
											if (reader.Name.Equals("background"))
											{
												bBackground = true;
												strInfo = "background";
											}
											else if (reader.Name.Equals("days"))
											{
												bDays = true;
												strInfo = "days";
											}
											else if (reader.Name.Equals("text"))
											{
												bText = true;
												strInfo = "text";
												// The template flag is reset on each new text
												// section so one section's "IsTemplate" cannot carry
												// over to the next one.
												bStartText = false;
												nText++;
											}
											else if (reader.Name.Equals("image"))
											{
												bImage = true;
												strInfo = "image";
												// As with texts, the template switch is cleared at
												// every new image section, so an image is restored
												// only if its own IsTemplate reads "true".
												bStartImage = false;
												nImage++;
											}
											else if (reader.Name.Equals("rectangle"))
											{
												bRectangle = true;
												strInfo = "rectangle";
												nRectangle++;
											}
											else if (reader.Name.Equals("MonthThumb"))
											{
												bMonthThumb = true;
												strInfo = "MonthThumb";
												nMonthThumb++;
											}
                                            else if (reader.Name.Equals("line"))
                                            {
                                                bLine = true;
                                                strInfo = "line";
                                                nLine++;
                                            }
                                            // This line runs for every element, including section
                                            // tags, so strElementName always names the innermost
                                            // open tag. The next text node is matched against it.
                                            strElementName = reader.Name;
											break;

										// A text node is offered to every section whose flag is
										// set, one after another. The blocks below are separate if
										// statements, not an else-if chain.
										case XmlNodeType.Text:

											// Colours throughout the file use the "#AARRGGBB"
											// form. Characters 1–2 give alpha, 3–4 red, 5–6 green
											// and 7–8 blue. For example, "#FF3366CC" gives A=255,
											// R=0x33, G=0x66, B=0xCC. A shorter string makes
											// Substring throw, which ends the whole load in the
											// catch below.
											if (bBackground)
											{
												// Within the background section the key comes from
												// strElementName. Each case sets a control value, a
												// field, or both.
												switch (strElementName)
												{
													case "Color1":
														// strVal is declared in this case and reused by the
														// later colour cases, because all cases of one
														// switch share a single scope.
														string strVal = reader.Value;
														m_colorBG01.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_colorBG01.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_colorBG01.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_colorBG01.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
                                                        // The "New" copy is synchronised with the loaded
                                                        // colour, so the editor starts with no pending
                                                        // change for background colour 1. Colour 2 has no
                                                        // such copy here.
                                                        m_colorBG01New = m_colorBG01;
														// Only the picker swatch is painted here. The page
														// background itself is drawn once by
														// SetBackgroundColor after the loop.
														ColorPickerBackground1.Background = new SolidColorBrush(m_colorBG01);
														break;
													case "Color2":
														strVal = reader.Value;
														m_colorBG02.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_colorBG02.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_colorBG02.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_colorBG02.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														ColorPickerBackground2.Background = new SolidColorBrush(m_colorBG02);
														break;
													case "Solid":
														// Flags compared with the string "true" accept only
														// exactly that spelling, so "True", "TRUE" or "1"
														// read as false rather than causing an error. Keys
														// parsed with Convert.ToBoolean further down behave
														// differently.
														RadioBackgroundSolid.IsChecked = (reader.Value == "true") ? true : false;
														break;
													case "LinearGradient":
														RadioBackgroundLinearGradient.IsChecked = (reader.Value == "true") ? true : false;
														break;
													case "RadialGradient":
														RadioBackgroundRadialGradient.IsChecked = (reader.Value == "true") ? true : false;
														break;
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
													case "BackgroundImage":
														RadioBackgroundImage.IsChecked = (reader.Value == "true") ? true : false;
														break;
													case "BackgroundPattern":
														RadioBackgroundPattern.IsChecked = (reader.Value == "true") ? true : false;
														break;
													case "BackgroundPatternImage":
														// The stored pattern value is passed unchanged to
														// SelectImageBackgroundPattern.
														SelectImageBackgroundPattern(reader.Value);
														break;
													case "BGImageTransparenz":
														BGImageTransparenz.Value = Convert.ToDouble(reader.Value);
														break;
													case "BGImagePosX":
														// The stored X and Y keys feed the horizontal and
														// vertical section sliders: BGImagePosX goes to
														// SliderBGImageSectionH and BGImagePosY to
														// SliderBGImageSectionV.
														SliderBGImageSectionH.Value = Convert.ToDouble(reader.Value);
														break;
													case "BGImagePosY":
														SliderBGImageSectionV.Value = Convert.ToDouble(reader.Value);
														break;

													case "BackgroundBorder":
														// The chained assignment updates both the checkbox
														// and the field that DrawBG_Border reads after the
														// loop. The field does not depend on a change
														// handler firing while the update flag is set.
														CheckBackgroundBorder.IsChecked = m_bBG_Border = ((reader.Value == "true") ? true : false);
														break;
													case "BG_BorderWidth":
														// The width goes into both the spinner and the field
														// that the border drawing uses at the end.
														UpDownBG_BorderWidth.Value = m_dBG_BorderWidth = Convert.ToDouble(reader.Value);
														break;
													case "BG_BorderColor":
														strVal = reader.Value;
														m_colorBG_Border.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_colorBG_Border.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_colorBG_Border.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_colorBG_Border.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														// For the border colour only the picker swatch
														// changes here. The border is drawn once by
														// DrawBG_Border after the loop.
														ColorPickerBG_Border.Background = new SolidColorBrush(m_colorBG_Border);
														break;

													// Unknown keys, and text placed directly inside the
													// background element, fall through here and are
													// ignored.
													default:
														break;
												}
											}

											//////////////////////////////////////////////////////////////////////

											if (bDays)
											{
												// The days section sets up the first date grid,
												// m_DateControl, and through the keys ending in 02
												// also the second one, m_DateControl02. Some keys go
												// to spinners and others straight into fields of the
												// grid objects. SetDateControl and SetDateControl02
												// are called after the loop.
												switch (strElementName)
												{
													case "PosX":
														UpDownDaysPosX.Value = Convert.ToDouble(reader.Value);
														// The date grid's initial page-relative values are
														// set when "PosX" is read. This uses the current
														// canvas size and product type, so the canvas must
														// already have its final size before defaults are
														// loaded.
														m_DateControl.SetInitialValues(CanvasPage.Width, CanvasPage.Height, m_nProductType);
														break;

													case "PosY":
														UpDownDaysPosY.Value = Convert.ToDouble(reader.Value);
														break;

													case "ZIndex":
														// The z-index is only stored here, for the
														// SetMyZIndex call at the end.
														m_DateControl.m_nZIndex = Convert.ToInt32(reader.Value);
														break;

													case "RotationZ":
														UpDownDaysRotationZ.Value = Convert.ToDouble(reader.Value);
														break;

													case "SkewX":
													    	UpDownDaysSkewX.Value = Convert.ToDouble(reader.Value);
														break;
													case "SkewY":
														UpDownDaysSkewY.Value = Convert.ToDouble(reader.Value);
														break;

													case "ColumnsWidth":
														// ColumnsWidth and RowsHeight go to the spinners
														// UpDownDaysColumns and UpDownDaysRows, while
														// Column1Width has its own spinner.
														UpDownDaysColumns.Value = Convert.ToDouble(reader.Value);
														break;
													case "Column1Width":
                                                        UpDownDaysColumn1Width.Value = Convert.ToDouble(reader.Value);
														break;
													case "AdditionalColumns":
														// AdditionalColumns is parsed as a whole number with
														// Convert.ToInt32. "2" sets the spinner to 2, while
														// a value such as "1.5" throws a FormatException and
														// ends the load.
														UpDownDays_NumberOfZusatzspalten.Value = Convert.ToInt32(reader.Value);
														break;
													case "RowsHeight":
														UpDownDaysRows.Value = Convert.ToDouble(reader.Value);
														break;

													case "CenterX":
														// CenterX for the first grid is only a flag, and no
														// position is recalculated while reading.
														m_DateControl.m_bCenterX = ((reader.Value == "true") ? true : false);
														break;
													case "Visibility":
														// For the date grid, Visibility is kept as the
														// boolean m_bShow rather than as a WPF Visibility
														// value, as used for the other elements.
														m_DateControl.m_bShow = ((reader.Value == "true") ? true : false);
														break;
													case "ShowDayNames":
														m_DateControl.m_bShowDayNames = ((reader.Value == "true") ? true : false);
														// For product type 1, day names are forced on
														// whatever the file says.
														if (m_nProductType.Equals((byte)1))
														{
															m_DateControl.m_bShowDayNames = true;
														}
														break;
													case "bDayNames_SeparateRowHeight":
														// The separate row-height switch for day names is
														// stored on the grid, while the height itself goes
														// to UpDownDayNamesRowHeight.
														m_DateControl.m_bDayNames_SeparateRowHeight = ((reader.Value == "true") ? true : false);
														break;
													case "dDayNames_SeparateRowHeight":
														UpDownDayNamesRowHeight.Value = Convert.ToDouble(reader.Value);
														break;
													case "DayNamesFont":
														// Font families are stored as the family name string
														// exactly as written in the file, with no check
														// while reading.
														m_DateControl.m_strFontFamilyDayNames = reader.Value;
														break;
													case "DayNamesColor":
														string strVal = reader.Value;
														m_DateControl.m_colorDayNames.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;

													case "DayNamesSize":
														// Only the relative day-name size is stored. Unlike
														// TextBelowDaysSize further down, no absolute size
														// is calculated here.
														m_DateControl.m_dFontSizeDayNamesRel = Convert.ToDouble(reader.Value);
														break;
													case "DayNamesBold":
														m_DateControl.m_bBoldDayNames = ((reader.Value == "true") ? true : false);
														break;

													case "DayNamesColor_LikeNumbers":
														m_DateControl.m_bDayNamesColor_LikeNumbers = ((reader.Value == "true") ? true : false);
														break;

													case "DayNames_SeparateColors":
														// Besides this switch, each weekday has its own
														// colour key, from colorDayNames_MO to
														// colorDayNames_SO, each parsed into its own field
														// of the grid.
														m_DateControl.m_bDayNames_SeparateColors = ((reader.Value == "true") ? true : false);
														break;
													case "colorDayNames_MO":
														strVal = reader.Value;
														m_DateControl.m_colorDayNames_MO.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_MO.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_MO.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_MO.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;
													case "colorDayNames_DI":
														strVal = reader.Value;
														m_DateControl.m_colorDayNames_DI.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_DI.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_DI.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_DI.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;
													case "colorDayNames_MI":
														strVal = reader.Value;
														m_DateControl.m_colorDayNames_MI.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_MI.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_MI.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_MI.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;
													case "colorDayNames_DO":
														strVal = reader.Value;
														m_DateControl.m_colorDayNames_DO.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_DO.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_DO.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_DO.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;
													case "colorDayNames_FR":
														strVal = reader.Value;
														m_DateControl.m_colorDayNames_FR.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_FR.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_FR.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_FR.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;
													case "colorDayNames_SA":
														strVal = reader.Value;
														m_DateControl.m_colorDayNames_SA.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_SA.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_SA.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_SA.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;
													case "colorDayNames_SO":
														strVal = reader.Value;
														m_DateControl.m_colorDayNames_SO.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_SO.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_SO.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorDayNames_SO.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;

													case "WorkingDaysFont":
														m_DateControl.m_strFontFamilyWorkingDays = reader.Value;
														break;
													case "WorkingDaysColor":
														strVal = reader.Value;
														m_DateControl.m_colorWorkingDays.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorWorkingDays.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorWorkingDays.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorWorkingDays.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;
													case "WorkingDaysSize":
														m_DateControl.m_dFontSizeWorkingDaysRel = Convert.ToDouble(reader.Value);
														break;
													case "WorkingDaysBold":
														m_DateControl.m_bBoldWorkingDays = ((reader.Value == "true") ? true : false);
														break;
													case "WeekNumbersShow":
														m_DateControl.m_bShowWeekNumbers = ((reader.Value == "true") ? true : false);
														break;
													case "WeekNumbersFont":
														m_DateControl.m_strFontFamilyWeekNumbers = reader.Value;
														break;
													case "WeekNumbersColor":
														strVal = reader.Value;
														m_DateControl.m_colorWeekNumbers.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorWeekNumbers.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorWeekNumbers.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorWeekNumbers.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;
													case "WeekNumbersSize":
														m_DateControl.m_dFontSizeWeekNumbersRel = Convert.ToDouble(reader.Value);
														break;
													case "WeekNumbersBold":
														m_DateControl.m_bBoldWeekNumbers = ((reader.Value == "true") ? true : false);
														break;
													case "WeekNumbersPosition":
														// The week number position is kept as the raw string
														// from the file.
														m_DateControl.m_strWeekNumbersPosition = reader.Value;
														break;

													case "FreeDaysColor":
														// Free days, school holidays and special days each
														// get their own colour field. They are only stored,
														// with no immediate redraw.
														strVal = reader.Value;
														m_DateControl.m_colorFreeDays.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorFreeDays.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorFreeDays.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorFreeDays.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;
													case "SchoolHolidaysColor":
														strVal = reader.Value;
														m_DateControl.m_colorSchoolHolidays.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorSchoolHolidays.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorSchoolHolidays.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorSchoolHolidays.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;
													case "SpecialDaysColor":
														strVal = reader.Value;
														m_DateControl.m_colorSpecialDays.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorSpecialDays.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorSpecialDays.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorSpecialDays.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;

													case "SaturdaysAsFreedays":
														m_DateControl.m_bSaturdaysAsFreedays = ((reader.Value == "true") ? true : false);
														break;
													case "SundaysAsFreedays":
														m_DateControl.m_bSundaysAsFreedays = ((reader.Value == "true") ? true : false);
														break;

													case "Layout":
														// Layout is parsed with Convert.ToInt32 and stored
														// as read, with no range check.
														m_DateControl.m_nLayout = Convert.ToInt32(reader.Value);
														break;

													case "Split":
														// One flag drives both the split state of the first
														// grid and the visibility of the second grid, so
														// they cannot disagree after a load.
														m_DateControl.m_bSplit = m_DateControl02.m_bShow = ((reader.Value == "true") ? true : false);
														break;
													case "PosX02":
														// The second grid has no spinners of its own in this
														// loader. Its relative position, z-index, rotation
														// and centring go straight into fields of
														// m_DateControl02.
														m_DateControl02.m_PosXRel = Convert.ToDouble(reader.Value);
														break;
													case "PosY02":
														m_DateControl02.m_PosYRel = Convert.ToDouble(reader.Value);
														break;
													case "ZIndex02":
														m_DateControl02.m_nZIndex = Convert.ToInt32(reader.Value);
														break;
													case "RotationZ02":
														m_DateControl02.m_ProjectionZ = Convert.ToDouble(reader.Value);
														break;

													case "CenterX02":
														m_DateControl02.m_bCenterX = ((reader.Value == "true") ? true : false);
														break;
													case "TextBelowDays":
														m_DateControl.m_bTextBelowDays = ((reader.Value == "true") ? true : false);
														break;
													case "TextBelowDaysSize":
														m_DateControl.m_dFontSizeTextBelowDaysRel = Convert.ToDouble(reader.Value);
														// Font sizes are stored relative to a page height of
														// 2000 units and scaled to the current canvas. For
														// example, with a relative size of 40 and a canvas
														// height of 1000, the absolute size is 1000 / 2000 ×
														// 40 = 20.
														m_DateControl.m_dFontSizeTextBelowDays = CanvasPage.Height / 2000 * m_DateControl.m_dFontSizeTextBelowDaysRel;
														break;
													case "TextBelowDays_Scale":
														m_DateControl.m_dTextBelowDays_Scale = Convert.ToDouble(reader.Value);
														break;
													case "TextBelowDays_FontColorSeparate":
														m_DateControl.m_bTextBelowDays_FontColorSeparate = ((reader.Value == "true") ? true : false);
														break;
													case "colorTextBelowDays_FontColorSeparate":
														strVal = reader.Value;
														m_DateControl.m_colorTextBelowDays_FontColorSeparate.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorTextBelowDays_FontColorSeparate.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorTextBelowDays_FontColorSeparate.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorTextBelowDays_FontColorSeparate.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;

													case "ShowMatrixBorder":
														// The matrix border and background switches go to
														// checkboxes, while thickness and radius go to
														// spinners.
														CheckMatrixBorder.IsChecked = (reader.Value == "true") ? true : false;
														break;
													case "MatrixBorderThickness":
														UpDownMatrixBorderThickness.Value = Convert.ToDouble(reader.Value);
														break;
													case "MatrixBorderRadius":
														UpDownMatrixBorderRadius.Value = Convert.ToDouble(reader.Value);
														break;
													case "MatrixBorderColor":
														strVal = reader.Value;
														// The grid's border and background colours are
														// applied at once through SetBorderColor and
														// SetBackgroundColor, unlike the other grid colours,
														// which are only stored.
														m_DateControl.m_colorBorder.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorBorder.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorBorder.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorBorder.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														m_DateControl.SetBorderColor(m_DateControl.m_colorBorder);
														break;

													case "ShowMatrixBackground":
														CheckMatrixBackground.IsChecked = (reader.Value == "true") ? true : false;
														break;
													case "MatrixBackgroundColor":
														strVal = reader.Value;
														m_DateControl.m_colorBackground.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorBackground.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorBackground.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorBackground.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														m_DateControl.SetBackgroundColor(m_DateControl.m_colorBackground);
														break;

													case "ShowMatrixLinesH":
														// Horizontal and vertical grid lines each have a
														// show flag, a thickness, a solid flag, a linear
														// flag and two colours, all only stored. The two
														// flags are read independently, so nothing here
														// stops both from being true or both false.
														m_DateControl.m_bShowLinesH = (reader.Value == "true") ? true : false;
														break;
													case "MatrixLinesHThickness":
														m_DateControl.m_dLinesHThickness = Convert.ToDouble(reader.Value);
														break;
													case "LinesH_Color_Solid":
														m_DateControl.m_bLinesH_Color_Solid = (reader.Value == "true") ? true : false;
														break;
													case "LinesH_Color_Linear":
														m_DateControl.m_bLinesH_Color_Linear = (reader.Value == "true") ? true : false;
														break;
													case "MatrixLinesHColor":
														strVal = reader.Value;
														m_DateControl.m_colorLinesH.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorLinesH.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorLinesH.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorLinesH.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;
													case "MatrixLinesHColor2":
														strVal = reader.Value;
														m_DateControl.m_colorLinesH2.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorLinesH2.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorLinesH2.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorLinesH2.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;
													case "ShowMatrixLinesV":
														m_DateControl.m_bShowLinesV = (reader.Value == "true") ? true : false;
														break;
													case "MatrixLinesVThickness":
														m_DateControl.m_dLinesVThickness = Convert.ToDouble(reader.Value);
														break;
													case "LinesV_Color_Solid":
														m_DateControl.m_bLinesV_Color_Solid = (reader.Value == "true") ? true : false;
														break;
													case "LinesV_Color_Linear":
														m_DateControl.m_bLinesV_Color_Linear = (reader.Value == "true") ? true : false;
														break;
													case "MatrixLinesVColor":
														strVal = reader.Value;
														m_DateControl.m_colorLinesV.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorLinesV.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorLinesV.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorLinesV.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;
													case "MatrixLinesVColor2":
														strVal = reader.Value;
														m_DateControl.m_colorLinesV2.A = Byte.Parse(strVal.Substring(1, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorLinesV2.R = Byte.Parse(strVal.Substring(3, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorLinesV2.G = Byte.Parse(strVal.Substring(5, 2), NumberStyles.HexNumber);
														m_DateControl.m_colorLinesV2.B = Byte.Parse(strVal.Substring(7, 2), NumberStyles.HexNumber);
														break;

													default:
														break;
												}
											}

											//////////////////////////////////////////////////////////////////////

											if (bText)
											{
												// The IsTemplate check runs for every text node of
												// the section. A second IsTemplate key reading
												// anything other than "true" switches application
												// off again for the keys after it.
												if (strElementName.Equals("IsTemplate"))
												{
													bStartText = (reader.Value == "true") ? true : false;
												}

												// This is reached only after "IsTemplate" was read
												// as "true" in the current text section. Until then
												// every key of the section is ignored.
												if (bStartText)
												{
													// GetValue throws IndexOutOfRangeException if the
													// file has more text sections than ArrayTexts has
													// slots. That throw aborts the rest of the load.
													MyTextControl m_Text = (MyTextControl)ArrayTexts.GetValue(nText);
													
													// This starts as transparent and is overwritten
													// channel by channel by the colour keys below. It is
													// re-created for every text node, so no colour leaks
													// between keys.
													Color colorText = Colors.Transparent;
													// Every key in this switch is applied at once to the
													// control in slot nText, and the colour keys fill
													// the scratch colour declared above.
													switch (strElementName)
													{
														case "Visibility":
															// Visibility also copies the current canvas width
															// into the control's m_dCanvasPageWidth.
															m_Text.Visibility = (reader.Value == "true") ? Visibility.Visible : Visibility.Collapsed;
															m_Text.m_dCanvasPageWidth = CanvasPage.Width;
															break;
														case "PosX":
															m_Text.m_PosXRel = Convert.ToDouble(reader.Value);
															// PosX is a percentage of the canvas width. For
															// example, 25 on an 800-wide canvas places the left
															// edge at 200.
															m_Text.SetPosX(CanvasPage.Width * m_Text.m_PosXRel / 100);
															break;
														case "PosY":
															m_Text.m_PosYRel = Convert.ToDouble(reader.Value);
															// Unlike PosX, the vertical position is computed
															// here and set with Canvas.SetTop. For example, 10
															// on a 600-high canvas puts the top edge at 60.
															m_Text.m_PosY = CanvasPage.Height * m_Text.m_PosYRel / 100;
															Canvas.SetTop(m_Text, m_Text.m_PosY);

															break;
														case "CenterX":
															// CenterX is only stored. Centring is done after the
															// loop, once every key of the text has been read.
															m_Text.m_bCenterX = ((reader.Value == "true") ? true : false);
															break;
														case "IsFreeDaysTextField":
															// IsFreeDaysTextField has to come before the Text
															// key in the file, because the Text case reads this
															// flag at the moment it meets the text.
															m_Text.m_bIsFreeDaysTextField = ((reader.Value == "true") ? true : false);
															break;
														case "RotationZ":
															m_Text.SetProjectionZ(Convert.ToDouble(reader.Value));
															break;

														case "ZIndex":
															m_Text.m_nZIndex = Convert.ToInt32(reader.Value);
															break;
														case "FixedWidth":
															m_Text.m_bFixedWidth = ((reader.Value == "true") ? true : false);
															break;
														case "Width":
															m_Text.SetWidth(Convert.ToDouble(reader.Value));
															break;

														case "ShowBG":
															// Convert.ToBoolean accepts "true" or "false" in any
															// letter case and throws on anything else. These
															// keys therefore end the load on a bad value, while
															// keys compared with "true" just read false.
															m_Text.m_bcolorBackground = Convert.ToBoolean(reader.Value);
															break;
														case "BGColor":
															// All four channels of the scratch colour are
															// overwritten, so its transparent start value never
															// shows through.
															colorText.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
															colorText.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
															colorText.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
															colorText.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
															m_Text.SetBGColor(colorText);
															break;
														case "ShowBorder":
															m_Text.m_bcolorBorder = Convert.ToBoolean(reader.Value);
															break;
														case "BorderThickness":
															m_Text.SetBorderThickness(Convert.ToDouble(reader.Value));
															break;
														case "BorderColor":
															colorText.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
															colorText.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
															colorText.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
															colorText.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
															m_Text.SetBorderColor(colorText);
															break;
														case "BorderRadius":
															m_Text.SetBorderStrokeRadius(Convert.ToDouble(reader.Value));
															break;

														case "ShowShadow":
															// The shadow switch, depth, blur, direction and
															// colour each go to their setters at once, in
															// whatever order the file lists them.
															m_Text.ShowShadow(Convert.ToBoolean(reader.Value));
															break;
														case "ShadowDepth":
															m_Text.SetShadowDepth(Convert.ToDouble(reader.Value));
															break;
														case "ShadowBlurRadius":
															m_Text.SetShadowBlurRadius(Convert.ToDouble(reader.Value));
															break;
														case "ShadowDirection":
															m_Text.SetShadowDirection(Convert.ToDouble(reader.Value));
															break;
														case "ShadowColor":
															colorText.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
															colorText.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
															colorText.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
															colorText.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
															m_Text.SetShadowColor(colorText);
															break;

														case "ShowMirror":
															// ShowMirror is only stored here. The mirror is
															// switched after the loop, and only for texts that
															// are visible then.
															m_Text.m_bShowMirror = Convert.ToBoolean(reader.Value);
															break;
														case "MirrorAngle":
															m_Text.SetMirrorAngle(Convert.ToDouble(reader.Value));
															break;
														case "MirrorHeight":
															m_Text.SetMirrorHeight(Convert.ToDouble(reader.Value));
															break;
														case "MirrorDistance":
															m_Text.SetMirrorDistance(Convert.ToDouble(reader.Value));
															break;
														case "MirrorPosX":
                                                            m_Text.SetMirrorPosX(Convert.ToDouble(reader.Value));
															break;
														case "MirrorStrength":
															// The stored strength is clamped to 100 when the
															// file value is above 100 and is otherwise taken
															// from the file. The value has ',' replaced with
															// '.' before parsing, so it uses the current
															// culture on that form.
															if (Convert.ToDouble(reader.Value.Replace(",", ".")) > 100)
															{
																m_Text.m_dMirrorStrength = 100;
															}
															else
															{
																m_Text.m_dMirrorStrength = Convert.ToDouble(reader.Value.Replace(",", "."));
															}
															m_Text.SetMirrorStrength(m_Text.m_dMirrorStrength);
															break;
														case "MirrorGradientStop01":
															m_Text.SetMirrorGradientStop01(Convert.ToDouble(reader.Value));
															break;
														case "MirrorGradientStop02":
															m_Text.SetMirrorGradientStop02(Convert.ToDouble(reader.Value));
															break;

														case "Text":
															// A free-days text field ignores its saved text and
															// shows the holiday list for the current calendar
															// instead. An empty list is replaced by a
															// placeholder so the field never ends up blank.
															if (!m_Text.m_bIsFreeDaysTextField)
															{
																m_Text.SetText(reader.Value);
															}
															else
															{
																string strText = GetHolidays4Textfield();
																if (strText.Length < 1)
																{
																	strText = "Hier Text einfügen";
																}
																m_Text.SetText(strText);
															}
															break;
														case "FontSize":
															double dFontSize = Convert.ToDouble(reader.Value);
															// The first argument is the absolute size scaled
															// from the 2000-unit reference height. The second
															// keeps the relative value, for example 60 becomes
															// 30 on a 1000-high canvas.
															m_Text.SetSize(CanvasPage.Height / 2000 * dFontSize, dFontSize, true);
															break;
														case "Font_Bold":
															// Bold, italic and underline are parsed with
															// Convert.ToBoolean and passed with true as the
															// second argument, as are alignment and family.
															m_Text.SetBold(Convert.ToBoolean(reader.Value), true);
															break;
														case "Font_Italic":
															m_Text.SetItalic(Convert.ToBoolean(reader.Value), true);
															break;
														case "Font_Underline":
															m_Text.SetUnderline(Convert.ToBoolean(reader.Value), true);
															break;
														case "Font_TextAlignment":
															// Enum.Parse is case-sensitive here, so the value
															// must be a TextAlignment member name such as
															// "Center", or its numeric value. Any other string
															// throws and ends the load.
															m_Text.SetTextAlignment((TextAlignment)(Enum.Parse(typeof(TextAlignment), reader.Value)), true);
															break;
														case "Font_Family":
															m_Text.SetFont(reader.Value, true);
															break;
														case "Font_Color":
															colorText.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
															colorText.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
															colorText.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
															colorText.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
															// Font_Color is applied as a solid colour at once
															// and also stored, so the text has a colour even if
															// the gradient trigger key never comes. Font_Color2
															// below is only stored.
															m_Text.m_Font_Color = colorText;
															m_Text.SetColor(m_Text.m_Font_Color);
															break;
														case "Font_Color2":
															colorText.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
															colorText.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
															colorText.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
															colorText.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
															m_Text.m_Font_Color2 = colorText;
															break;
														case "Font_Color_Solid":
															m_Text.m_bFont_Color_Solid = (reader.Value == "true") ? true : false;
															break;
														case "Font_Color_Linear":
															m_Text.m_bFont_Color_Linear = (reader.Value == "true") ? true : false;
															break;
														case "FontLinearGradientStartX":
															m_Text.m_FontLinearGradientStartX = Convert.ToDouble(reader.Value);
															break;
														case "FontLinearGradientStartY":
															m_Text.m_FontLinearGradientStartY = Convert.ToDouble(reader.Value);
															break;
														case "FontLinearGradientEndX":
															m_Text.m_FontLinearGradientEndX = Convert.ToDouble(reader.Value);
															break;
														case "FontLinearGradientEndY":
															m_Text.m_FontLinearGradientEndY = Convert.ToDouble(reader.Value);
															// "FontLinearGradientEndY" acts as the trigger that
															// applies the text colour. It must come after the
															// colours, the solid/linear flags and the other
															// three gradient coordinates in the file, or those
															// later values are not used here.
															if (m_Text.m_bFont_Color_Solid)
																m_Text.SetColor(m_Text.m_Font_Color);
															else if (m_Text.m_bFont_Color_Linear)
																m_Text.SetColorLinearGradient(m_Text.m_Font_Color, m_Text.m_Font_Color2,
																	m_Text.m_FontLinearGradientStartX, m_Text.m_FontLinearGradientStartY, m_Text.m_FontLinearGradientEndX, m_Text.m_FontLinearGradientEndY);
															break;

														default:
															break;
													}
												}
											}

											/////////////////////////////////////////////////////////////////

											if (bImage)
											{
												if (strElementName.Equals("IsTemplate"))
												{
													bStartImage = (reader.Value == "true") ? true : false;
												}

												// Images follow the same rule as texts: nothing is
												// applied until "IsTemplate" has been read as "true"
												// for this section.
												if (bStartImage)
												{
													// As with texts, a file with more image sections
													// than ArrayImages has slots throws here and ends
													// the load.
													MyImageControl m_Image = (MyImageControl)ArrayImages.GetValue(nImage);
													switch (strElementName)
													{
														case "Visibility":
															m_Image.Visibility = (reader.Value == "true") ? Visibility.Visible : Visibility.Collapsed;
															m_Image.m_dCanvasPageWidth = CanvasPage.Width;
															break;
														case "CenterX":
															m_Image.m_bCenterX = ((reader.Value == "true") ? true : false);
															break;
														case "CenterY":
															// Images have a vertical centring flag as well as a
															// horizontal one, and both are only stored.
															m_Image.m_bCenterY = ((reader.Value == "true") ? true : false);
															break;
														case "Width":
															m_Image.SetWidth(Convert.ToDouble(reader.Value));
															break;
														case "PosX":
															m_Image.m_PosXRel = Convert.ToDouble(reader.Value);
															// The image position becomes an absolute left edge
															// here. For example, 25 on an 800-wide canvas gives
															// 200.
															m_Image.m_PosX = CanvasPage.Width * m_Image.m_PosXRel / 100;
															Canvas.SetLeft(m_Image, m_Image.m_PosX);
															break;
														case "PosY":
															m_Image.m_PosYRel = Convert.ToDouble(reader.Value);
															m_Image.m_PosY = CanvasPage.Height * m_Image.m_PosYRel / 100;
															Canvas.SetTop(m_Image, m_Image.m_PosY);
															break;
														case "RotationZ":
															m_Image.SetProjectionZ(Convert.ToDouble(reader.Value), false);
															break;

														case "KeepImageRatio":
															m_Image.m_bKeepImageRatio = Convert.ToBoolean(reader.Value);
															break;
														case "Height":
															m_Image.SetHeight(Convert.ToDouble(reader.Value));
															break;
														case "ZIndex":
															m_Image.m_nZIndex = Convert.ToInt32(reader.Value);
															break;
														case "SkewX":
															m_Image.SetSkewX(Convert.ToDouble(reader.Value), false);
															break;
														case "SkewY":
															m_Image.SetSkewY(Convert.ToDouble(reader.Value), false);
															break;

														case "ShowStroke":
															m_Image.ShowStroke(Convert.ToBoolean(reader.Value), false);
															break;
														case "StrokeThickness":
															m_Image.SetStrokeThickness(Convert.ToDouble(reader.Value), false);
															break;
														case "StrokeDistance":
															m_Image.SetStrokeDistance(Convert.ToDouble(reader.Value), false);
															break;
														case "StrokeRadius":
															m_Image.SetStrokeRadius(Convert.ToDouble(reader.Value), false);
															break;
														case "StrokeColor":
															// The gray start colour is fully overwritten by the
															// four channels parsed from the file.
															Color colorImage = Colors.Gray;
															colorImage.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
															colorImage.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
															colorImage.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
															colorImage.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
															m_Image.SetStrokeColor(colorImage);
															break;

														case "ShowFrame":
															// The frame switch, distance and image path are only
															// stored on the control. The path is not checked for
															// existence here, unlike the own opacity brush image
															// below.
															m_Image.m_bShowFrame = Convert.ToBoolean(reader.Value);
															break;
														case "FrameDistance":
															m_Image.m_dFrameDistance = Convert.ToDouble(reader.Value);
															break;
														case "FrameImage":
                                                            m_Image.m_strFrameImage = reader.Value;
                                                            break;

														case "ShowShadow":
															m_Image.ShowShadow(Convert.ToBoolean(reader.Value), false);
															break;
														case "ShadowDepth":
															m_Image.SetShadowDepth(Convert.ToDouble(reader.Value));
															break;
														case "ShadowBlurRadius":
															m_Image.SetShadowBlurRadius(Convert.ToDouble(reader.Value));
															break;
														case "ShadowDirection":
															m_Image.SetShadowDirection(Convert.ToDouble(reader.Value));
															break;
														case "ShadowColor":
															Color colorShadow = Colors.Gray;
															colorShadow.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
															colorShadow.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
															colorShadow.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
															colorShadow.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
															m_Image.SetShadowColor(colorShadow);
															break;

														case "ShowMirror":
															// As for texts, the mirror switch is stored here and
															// applied after the loop only to images that are
															// visible.
															m_Image.m_bShowMirror = Convert.ToBoolean(reader.Value);
															break;
														case "MirrorAngle":
															m_Image.SetMirrorAngle(Convert.ToDouble(reader.Value));
															break;
														case "MirrorHeight":
															m_Image.SetMirrorHeight(Convert.ToDouble(reader.Value));
															break;
														case "MirrorDistance":
															m_Image.SetMirrorDistance(Convert.ToDouble(reader.Value));
															break;
														case "MirrorStrength":
															// A mirror strength above 100 is cut to 100. For
															// example, 150 becomes 100 and 80 stays 80, and
															// there is no lower limit.
															if (Convert.ToDouble(reader.Value.Replace(",", ".")) > 100)
															{
																m_Image.m_dMirrorStrength = 100;
															}
															else
															{
																m_Image.m_dMirrorStrength = Convert.ToDouble(reader.Value.Replace(",", "."));
															}
															m_Image.SetMirrorStrength(m_Image.m_dMirrorStrength);
															break;
														case "MirrorGradientStop01":
															m_Image.SetMirrorGradientStop01(Convert.ToDouble(reader.Value));
															break;
														case "MirrorGradientStop02":
															m_Image.SetMirrorGradientStop02(Convert.ToDouble(reader.Value));
															break;

														case "ShowOpacity":
															// Opacity takes both the flag and the value at once.
															// Each key passes the other half from what the
															// control already holds, so the pair is complete
															// whichever key comes last.
															m_Image.SetOpacity(Convert.ToBoolean(reader.Value), m_Image.m_nOpacity);
															break;
														case "OpacityValue":
															m_Image.SetOpacity(m_Image.m_bOpacity, Convert.ToInt32(reader.Value));
															break;

														case "ShowOpacityMask":
															// The opacity mask keys (gradient stops, radii and
															// gradient origin) each go to their own setter as
															// soon as they are read.
															m_Image.ShowOpacityMask(Convert.ToBoolean(reader.Value));
															break;
														case "OpacityMaskGradientStop01":
															m_Image.SetOpacityMaskGradientStop01(Convert.ToDouble(reader.Value));
															break;
														case "OpacityMaskGradientStop02":
															m_Image.SetOpacityMaskGradientStop02(Convert.ToDouble(reader.Value));
															break;
														case "OpacityMaskRadiusX":
															m_Image.SetOpacityMaskRadiusX(Convert.ToDouble(reader.Value));
															break;
														case "OpacityMaskRadiusY":
                                                            m_Image.SetOpacityMaskRadiusY(Convert.ToDouble(reader.Value));
															break;

														case "dOpacityGradientOriginX":
															m_Image.SetOpacityGradientOriginX(Convert.ToDouble(reader.Value));
															break;
														case "dOpacityGradientOriginY":
															m_Image.SetOpacityGradientOriginY(Convert.ToDouble(reader.Value));
															break;

														case "ShowOpacityBrushImage":
															// The image path and the on/off flag are set through
															// the same call. Each key reuses the other half
															// stored on the control, so the pair is applied in
															// either order.
															m_Image.ShowOpacityBrushFromImage(Convert.ToBoolean(reader.Value), m_Image.m_strOpacityBrushImage);
															break;
														case "OpacityBrushImage":
															m_Image.ShowOpacityBrushFromImage(m_Image.m_bShowOpacityBrushImage, reader.Value);
															break;
														case "OpacityBrushImageOwn":
															// This key relies on m_bShowOpacityBrushImage being
															// already set by ShowOpacityBrushImage. The own
															// image is applied only if that key came earlier in
															// the section with a true value.
															string strOpacityBrushImageOwn = reader.Value;
															// Paths of one character or less are treated as
															// empty. A missing file is skipped so that a moved
															// image does not stop the load.
															if (strOpacityBrushImageOwn.Length > 1 && m_Image.m_bShowOpacityBrushImage)
															{
																if (File.Exists(strOpacityBrushImageOwn))
																	m_Image.ShowOpacityBrushFromImageOwn(strOpacityBrushImageOwn);
															}
															break;

														////////////

														case "ShowTransparentBorder":
															m_Image.ShowTransparentBorder(Convert.ToBoolean(reader.Value), false);
															break;
														case "TransparentBorder_Deepth":
															m_Image.SetTransparentBorder_Deepth(Convert.ToDouble(reader.Value), false);
															break;
														case "TransparentBorder_Abstufung":
															m_Image.SetTransparentBorder_Abstufung(Convert.ToDouble(reader.Value), false);
															break;
														case "TransparentBorder_Rundung":
															m_Image.SetTransparentBorder_Rundung(Convert.ToDouble(reader.Value), false);
															break;

														default:
															break;
													}
												}
											}

											////////////////////////////////////////

											if (bRectangle)
											{
												// Rectangles are applied without any "IsTemplate"
												// check. Every rectangle section in the file is
												// restored.
												MyRectangleControl m_Rectangle = (MyRectangleControl)ArrayRectangles.GetValue(nRectangle);
												switch (strElementName)
												{
													case "Visibility":
														// Rectangles store both the canvas width and height
														// together with their visibility.
														m_Rectangle.Visibility = (reader.Value == "true") ? Visibility.Visible : Visibility.Collapsed;
														m_Rectangle.m_dCanvasPageWidth = CanvasPage.Width;
														m_Rectangle.m_dCanvasPageHeight = CanvasPage.Height;
														break;
													case "CenterX":
														m_Rectangle.m_bCenterX = ((reader.Value == "true") ? true : false);
														break;
													case "Width":
														m_Rectangle.SetWidth(Convert.ToDouble(reader.Value));
														break;
													case "Height":
														m_Rectangle.SetHeight(Convert.ToDouble(reader.Value));
														break;
													case "PosX":
														m_Rectangle.m_PosXRel = Convert.ToDouble(reader.Value);
														// As for images, PosX and PosY become absolute
														// coordinates at once. For example, 50 on an
														// 800-wide canvas gives a left edge of 400.
														m_Rectangle.m_PosX = CanvasPage.Width * m_Rectangle.m_PosXRel / 100;
														Canvas.SetLeft(m_Rectangle, m_Rectangle.m_PosX);
														break;
													case "PosY":
														m_Rectangle.m_PosYRel = Convert.ToDouble(reader.Value);
														m_Rectangle.m_PosY = CanvasPage.Height * m_Rectangle.m_PosYRel / 100;
														Canvas.SetTop(m_Rectangle, m_Rectangle.m_PosY);
														break;
													case "RotationZ":
														m_Rectangle.SetProjectionZ(Convert.ToDouble(reader.Value));
														break;

														case "ZIndex":
															m_Rectangle.m_nZIndex = Convert.ToInt32(reader.Value);
															break;

													case "BGColor":
														Color colorRectangle = Colors.Gray;
														colorRectangle.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
														colorRectangle.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
														colorRectangle.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
														colorRectangle.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
														m_Rectangle.SetBGColor(colorRectangle);
														break;
													case "ShowStroke":
														m_Rectangle.ShowStroke(Convert.ToBoolean(reader.Value));
														break;
													case "StrokeThickness":
														m_Rectangle.SetStrokeThickness(Convert.ToDouble(reader.Value));
														break;
													case "StrokeRadius":
														m_Rectangle.SetStrokeRadius(Convert.ToDouble(reader.Value));
														break;
													case "StrokeColor":
														Color colorImage = Colors.Gray;
														colorImage.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
														colorImage.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
														colorImage.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
														colorImage.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
														m_Rectangle.SetStrokeColor(colorImage);
														break;

													case "ShowOpacityBrushImage":
														m_Rectangle.ShowOpacityBrushFromImage(Convert.ToBoolean(reader.Value), m_Rectangle.m_strOpacityBrushImage);
														break;
													case "OpacityBrushImage":
														m_Rectangle.ShowOpacityBrushFromImage(m_Rectangle.m_bShowOpacityBrushImage, reader.Value);
														break;

													default:
														break;
												}
											}

											////////////////////////////////////////

											if (bMonthThumb)
											{
												// This is a scratch colour for the colour keys of
												// this section. It is re-created for each text node.
												Color colorMonthThumb = Colors.Gray;
												// If the slot for this section is empty, the first
												// key of the section throws a NullReferenceException
												// and the load ends in the catch. The final loop, by
												// contrast, stops quietly at the first empty slot.
												MyMonthThumbControl m_MonthThumb = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(nMonthThumb);
												switch (strElementName)
												{
													case "Visibility":
														// Month previews store both the canvas width and
														// height together with their visibility.
														m_MonthThumb.Visibility = (reader.Value == "true") ? Visibility.Visible : Visibility.Collapsed;
														m_MonthThumb.m_dCanvasPageWidth = CanvasPage.Width;
														m_MonthThumb.m_dCanvasPageHeight = CanvasPage.Height;
														break;
													case "PosX":
														m_MonthThumb.m_PosXRel = Convert.ToDouble(reader.Value);
														// Unlike text positions, the relative percentage is
														// passed straight to the control, which scales it
														// itself.
														m_MonthThumb.SetPosX(m_MonthThumb.m_PosXRel);
														break;

                                                    case "ZIndex":
                                                        m_MonthThumb.m_nZIndex = Convert.ToInt32(reader.Value);
                                                        break;

                                                    case "PosY":
														m_MonthThumb.m_PosYRel = Convert.ToDouble(reader.Value);
														m_MonthThumb.SetPosY(m_MonthThumb.m_PosYRel);
														break;
													case "Month":
														// The saved month and year are not used. A preview
														// always shows the month and year currently selected
														// in the editor, and falls back to month 1 when no
														// month is selected.
														if (m_nMonth >= 1)
														{
															m_MonthThumb.m_nMonth = m_nMonth;
														}
														else
														{
															m_MonthThumb.m_nMonth = 1;
														}
														break;
													case "Year":
														// Year is taken from the editor with no fallback, so
														// it is whatever m_nYear holds at load time.
														m_MonthThumb.m_nYear = m_nYear;
														break;
													case "Layout":
														// Layout is taken as an integer with no range check.
														m_MonthThumb.m_nLayout = Convert.ToInt32(reader.Value);
														break;
													case "ColumnWidth":
														// Column width and row height keep the relative
														// value in the control and also pass that same
														// number from the file to their setters.
														m_MonthThumb.m_dColumnWidthRel = Convert.ToDouble(reader.Value);
														m_MonthThumb.SetColumnWidth(Convert.ToDouble(reader.Value));
														break;
													case "RowHeight":
                                                        m_MonthThumb.m_dRowHeightRel = Convert.ToDouble(reader.Value);
                                                        m_MonthThumb.SetRowHeight(Convert.ToDouble(reader.Value));
														break;
													case "ShowYear":
														m_MonthThumb.m_bShowYear = Convert.ToBoolean(reader.Value);
														break;
													case "TitelAlignment":
														// TitelAlignment must be a HorizontalAlignment
														// member name such as "Left" or "Center", in
														// matching case. Otherwise Enum.Parse throws and the
														// load ends.
														m_MonthThumb.m_TitelAlignment = (HorizontalAlignment)(Enum.Parse(typeof(HorizontalAlignment), reader.Value));
														break;
													case "FontFamilyTitel":
														m_MonthThumb.m_strFontFamilyTitel = reader.Value;
														break;
													case "BoldTitel":
                                                        m_MonthThumb.m_bBoldTitel = Convert.ToBoolean(reader.Value);
														break;
													case "colorTitel":
														colorMonthThumb.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
														colorMonthThumb.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
														colorMonthThumb.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
														colorMonthThumb.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
														m_MonthThumb.m_colorTitel = colorMonthThumb;
														break;
													case "FontSizeTitel":
														m_MonthThumb.m_dFontSizeTitelRel = Convert.ToDouble(reader.Value);
														// Like the date grid, preview font sizes are scaled
														// from the 2000-unit reference height, so 50 on a
														// canvas 1000 high gives 25. The day-name,
														// working-day and week-number sizes below use the
														// same formula.
														m_MonthThumb.m_dFontSizeTitel = CanvasPage.Height / 2000 * m_MonthThumb.m_dFontSizeTitelRel;
														break;

													case "ShowDayNames":
														// The remaining preview keys are plain stores.
														// Booleans go through Convert.ToBoolean, which
														// throws on values other than true or false, fonts
														// are kept as names, and colours pass through the
														// shared scratch colour.
														m_MonthThumb.m_bShowDayNames = Convert.ToBoolean(reader.Value);
														break;
													case "FontFamilyDayNames":
														m_MonthThumb.m_strFontFamilyDayNames = reader.Value;
														break;
													case "BoldDayNames":
														m_MonthThumb.m_bBoldDayNames = Convert.ToBoolean(reader.Value);
														break;
													case "colorDayNames":
														colorMonthThumb.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
														colorMonthThumb.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
														colorMonthThumb.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
														colorMonthThumb.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
														m_MonthThumb.m_colorDayNames = colorMonthThumb;
														break;
													case "FontSizeDayNames":
														m_MonthThumb.m_dFontSizeDayNamesRel = Convert.ToDouble(reader.Value);
														m_MonthThumb.m_dFontSizeDayNames = CanvasPage.Height / 2000 * m_MonthThumb.m_dFontSizeDayNamesRel;
														break;

													case "FontFamilyWorkingDays":
														m_MonthThumb.m_strFontFamilyWorkingDays = reader.Value;
														break;
													case "BoldWorkingDays":
														m_MonthThumb.m_bBoldWorkingDays = Convert.ToBoolean(reader.Value);
														break;
													case "colorWorkingDays":
														colorMonthThumb.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
														colorMonthThumb.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
														colorMonthThumb.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
														colorMonthThumb.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
														m_MonthThumb.m_colorWorkingDays = colorMonthThumb;
														break;
													case "FontSizeWorkingDays":
														m_MonthThumb.m_dFontSizeWorkingDaysRel = Convert.ToDouble(reader.Value);
														m_MonthThumb.m_dFontSizeWorkingDays = CanvasPage.Height / 2000 * m_MonthThumb.m_dFontSizeWorkingDaysRel;
														break;

													case "FontFamilyWeekNumbers":
														m_MonthThumb.m_strFontFamilyWeekNumbers = reader.Value;
														break;
													case "ShowWeekNumbers":
														m_MonthThumb.m_bShowWeekNumbers = Convert.ToBoolean(reader.Value);
														break;
													case "BoldWeekNumbers":
														m_MonthThumb.m_bBoldWeekNumbers = Convert.ToBoolean(reader.Value);
														break;
													case "colorWeekNumbers":
														colorMonthThumb.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
														colorMonthThumb.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
														colorMonthThumb.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
														colorMonthThumb.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
														m_MonthThumb.m_colorWeekNumbers = colorMonthThumb;
														break;
													case "FontSizeWeekNumbers":
														m_MonthThumb.m_dFontSizeWeekNumbersRel = Convert.ToDouble(reader.Value);
														m_MonthThumb.m_dFontSizeWeekNumbers = CanvasPage.Height / 2000 * m_MonthThumb.m_dFontSizeWeekNumbersRel;
														break;

													case "colorFreeDays":
														colorMonthThumb.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
														colorMonthThumb.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
														colorMonthThumb.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
														colorMonthThumb.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
														m_MonthThumb.m_colorFreeDays = colorMonthThumb;
														break;

													case "SaturdaysAsFreedays":
														m_MonthThumb.m_bSaturdaysAsFreedays = Convert.ToBoolean(reader.Value);
														break;
													case "SundaysAsFreedays":
														m_MonthThumb.m_bSundaysAsFreedays = Convert.ToBoolean(reader.Value);
														break;

													case "PublicHolidays":
														// The public and school holiday switches, regions
														// and colours are only stored here. SetDates is
														// called for each preview after the loop.
														m_MonthThumb.m_bPublicHolidays = Convert.ToBoolean(reader.Value);
														break;
													case "PublicHolidaysStaat":
														// State and country for holidays are stored as raw
														// strings, and nothing here checks them.
														m_MonthThumb.m_strPublicHolidaysStaat = reader.Value;
														break;
													case "PublicHolidaysCountry":
														m_MonthThumb.m_strPublicHolidaysCountry = reader.Value;
														break;
													case "colorBackgroundPublicHolidays":
														colorMonthThumb.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
														colorMonthThumb.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
														colorMonthThumb.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
														colorMonthThumb.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
														m_MonthThumb.m_colorBackgroundPublicHolidays = colorMonthThumb;
														break;
													case "BackgroundPublicHolidays":
														m_MonthThumb.m_bcolorBackgroundPublicHolidays = Convert.ToBoolean(reader.Value);
														break;

													case "SchoolHolidays":
														m_MonthThumb.m_bSchoolHolidays = Convert.ToBoolean(reader.Value);
														break;
													case "SchoolHolidaysCountry":
														m_MonthThumb.m_strSchoolHolidaysCountry = reader.Value;
														break;
													case "colorSchoolHolidays":
														colorMonthThumb.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
														colorMonthThumb.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
														colorMonthThumb.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
														colorMonthThumb.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
														m_MonthThumb.m_colorSchoolHolidays = colorMonthThumb;
														break;
													case "colorBackgroundSchoolHolidays":
														colorMonthThumb.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
														colorMonthThumb.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
														colorMonthThumb.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
														colorMonthThumb.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
														m_MonthThumb.m_colorBackgroundSchoolHolidays = colorMonthThumb;
														break;
													case "BackgroundSchoolHolidays":
														m_MonthThumb.m_bcolorBackgroundSchoolHolidays = Convert.ToBoolean(reader.Value);
														break;

													default:
														break;
												}
											}

											////////////////////////////////////////
                                            if (bLine)
                                            {
                                                // Lines are applied without any "IsTemplate" check.
                                                // A line section with more entries than ArrayLines
                                                // has slots throws and ends the load.
                                                MyLineControl myLine = (MyLineControl)ArrayLines.GetValue(nLine);
                                                // This switch has no default, so unknown keys simply
                                                // match no case.
                                                switch (strElementName)
                                                {
                                                    case "Visibility":
                                                        myLine.Visibility = (reader.Value == "true") ? Visibility.Visible : Visibility.Collapsed;
                                                        myLine.m_dCanvasPageWidth = CanvasPage.Width;
                                                        myLine.m_dCanvasPageHeight = CanvasPage.Height;
                                                        break;

                                                    case "Length":
                                                        myLine.SetLength(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "Thickness":
                                                        myLine.SetThickness(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "PosX":
                                                        myLine.m_PosXRel = Convert.ToDouble(reader.Value);
                                                        // For example, 10 on an 800-wide canvas places the
                                                        // line at 80.
                                                        myLine.m_PosX = CanvasPage.Width * myLine.m_PosXRel / 100;
                                                        Canvas.SetLeft(myLine, myLine.m_PosX);
                                                        break;

                                                    case "PosY":
                                                        myLine.m_PosYRel = Convert.ToDouble(reader.Value);
                                                        myLine.m_PosY = CanvasPage.Height * myLine.m_PosYRel / 100;
                                                        Canvas.SetTop(myLine, myLine.m_PosY);
                                                        break;

                                                    case "RotationZ":
                                                        myLine.SetProjectionZ(Convert.ToDouble(reader.Value));
                                                        break;

                                                    case "ZIndex":
                                                        myLine.m_nZIndex = Convert.ToInt32(reader.Value);
                                                        break;

                                                    case "Color_Solid":
                                                        // The comparison itself gives the boolean here, with
                                                        // the same exact "true" rule as elsewhere.
                                                        myLine.m_bColor_Solid = (reader.Value == "true");
                                                        break;

                                                    case "Color_Linear":
                                                        myLine.m_bColor_Linear = (reader.Value == "true");
                                                        break;

                                                    case "BGColor01":
                                                        Color color01 = Colors.Gray;
                                                        color01.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                        color01.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                        color01.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                        color01.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                        // Both line colours are only stored. Neither reaches
                                                        // the control's brush until the loop after reading.
                                                        myLine.m_colorBackground1 = color01;
                                                        break;
                                                    case "BGColor02":
                                                        Color color02 = Colors.Gray;
                                                        color02.A = Byte.Parse(reader.Value.Substring(1, 2), NumberStyles.HexNumber);
                                                        color02.R = Byte.Parse(reader.Value.Substring(3, 2), NumberStyles.HexNumber);
                                                        color02.G = Byte.Parse(reader.Value.Substring(5, 2), NumberStyles.HexNumber);
                                                        color02.B = Byte.Parse(reader.Value.Substring(7, 2), NumberStyles.HexNumber);
                                                        myLine.m_colorBackground2 = color02;
                                                        break;
                                                }
                                            }

											/////////////////////////////////////////////
											break;
										// Closing a section only clears its flag. The counter
										// keeps its value, so the next section of that type gets
										// the following index.
										case XmlNodeType.EndElement:
											// End tags are also compared case-sensitively, so
											// closing a "Text" key does not clear the text
											// section's flag.
											if (reader.Name.Equals("background"))
											{
												bBackground = false;
											}
											else if (reader.Name.Equals("days"))
											{
												bDays = false;
											}
											else if (reader.Name.Equals("text"))
											{
												bText = false;
											}
											else if (reader.Name.Equals("image"))
											{
												bImage = false;
											}
											else if (reader.Name.Equals("rectangle"))
											{
												bRectangle = false;
											}
											else if (reader.Name.Equals("MonthThumb"))
											{
												bMonthThumb = false;
											}
                                            else if (reader.Name.Equals("line"))
                                            {
                                                bLine = false;
                                            }
											break;
									}
								}
							    // Drawing is deferred until the whole file has been read. Values
							    // within a section can arrive in any order, and each element is
							    // rendered once from its final state.
							    SetBackgroundColor(false, false);
								DrawBG_Border();
								SetDateControl(false);
								SetDateControl02(false);
                                // Every text slot is visited, not only those named in the file. A
                                // text the file did not touch but that is still visible is also
                                // centred and re-initialised.
                                foreach (MyTextControl myText in ArrayTexts)
								{
									if (myText.Visibility.Equals(Visibility.Visible))
                                    {
										// Centering is skipped for product type 12 and when the
										// text box is not narrower than the page. In all other
										// cases the box is centred and its relative X is
										// recomputed. For example, page 800 and box 200 give a
										// left edge of 300 and 37.5 %.
										if (myText.m_bCenterX
											&& !m_nProductType.Equals((byte)12)
											&& CanvasPage.Width > myText.m_dRTB_Width)
										{
											double dLeft = (CanvasPage.Width - myText.m_dRTB_Width) / 2;
                                            myText.m_PosXRel = dLeft / CanvasPage.Width * 100;
                                            // The spinner shows a whole-number percentage, while
                                            // the control keeps the exact value.
                                            UpDownTextPosX.Value = (double)Convert.ToInt32(myText.m_PosXRel);
                                            myText.SetPosX(dLeft);
										}
                                        // SetInitialValues runs for every visible text, centred or
                                        // not, with the current canvas width.
                                        myText.SetInitialValues(CanvasPage.Width);
										if (myText.Visibility.Equals(Visibility.Visible))
										{
											myText.ShowMirror(myText.m_bShowMirror);
										}
									}
								}
								// Lines only store their colours while loading. The solid or
								// linear brush is built here, once both colours and both flags are
								// known.
								foreach (MyLineControl myLine in ArrayLines)
								{
                                    // Every line slot is initialised with the canvas size. A line
                                    // with neither colour flag set gets no new brush here.
                                    myLine.SetInitialValues(CanvasPage.Width, CanvasPage.Height);
									if (myLine.m_bColor_Solid)
                                    {
                                        myLine.SetBGColor(myLine.m_colorBackground1);
                                    }
                                    else if (myLine.m_bColor_Linear)
                                    {
                                        myLine.SetBGColorLinearGradient(myLine.m_colorBackground1, myLine.m_colorBackground2);
                                    }
								}
                                foreach (MyMonthThumbControl myMonthThumb in ArrayMonthThumbs)
                                {
                                    // The month-preview array may be filled only at the front. The
                                    // first empty slot ends the loop, so previews after a gap are
                                    // not refreshed.
                                    if (myMonthThumb == null) break;
                                    // Positions are re-applied from the relative values stored
                                    // while reading, now that all keys are in.
                                    myMonthThumb.SetPosX(myMonthThumb.m_PosXRel);
                                    myMonthThumb.SetPosY(myMonthThumb.m_PosYRel);
                                    // Dates are built from the editor's current year and month
                                    // assigned during loading, not from the file.
                                    myMonthThumb.SetDates(myMonthThumb.m_nYear, myMonthThumb.m_nMonth, false);
                                }
                                foreach (MyImageControl myImage in ArrayImages)
								{
                                    // All images get SetInitialValues with the canvas size, but
                                    // only visible ones have their mirror re-applied.
                                    myImage.SetInitialValues(CanvasPage.Width, CanvasPage.Height);
                                    if (myImage.Visibility.Equals(Visibility.Visible))
                                    {
                                        myImage.ShowMirror(myImage.m_bShowMirror, true);
                                    }
								}
								// Z-order is applied last, after every element has received its
								// stored index.
								SetMyZIndex(false);
                            }
							catch (Exception ex)
							{
								// An error while reading leaves all earlier values applied and
								// skips the final redraw. The message names the last section and
								// key to help locate the bad entry.
								AddError("GetVorgabenFromXML:\n" + strInfo + " / " + strElementName, ex.Message);
							}
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This label carries no section or key, which marks a failure outside the reading
                // loop, such as opening the store, the file or the reader.
                AddError("GetVorgabenFromXML", ex.Message);
            }
            // This is reached after both normal completion and caught errors, so change handlers
            // resume in either case.
            m_bUpdateControlsRunning = false;
        }
        #endregion
    }
}
