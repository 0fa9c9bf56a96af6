/*
 * Drives the designer's shared color and font pickers. SetSelectedColor and ShowFontSelector hide
 * the editor panels, show a picker panel and load the current value into it. SetColor and
 * SetSelectedFont then write the chosen value to whatever target the numeric button code
 * (m_nColorButtonPressed or m_nFontButtonPressed) names. Targets are the focused text, image,
 * stamp, rectangle or line element, the two date controls (usually updated as a pair), the
 * background or border settings, or every month thumb. The m_bHandleColorSelection flag is cleared
 * while SetSelectedColor fills the picker and is set again at the end of both color methods. Most
 * changes finish with SaveUndoSettings(false).
 */
using System;
using System.Drawing.Imaging;
using System.Linq;
using System.Management;
using System.Printing;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

using Microsoft.Win32;

using WinSCP;

using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region COLOR SELECTOR
        /// <summary>
        /// Loads a color into the picker panel: sets the ARGB up-down values and the preview
        /// border, clears all five predefined lists, then reselects the first list holding an entry
        /// with the same RGB. The button code in m_nColorButtonPressed must be set before the call,
        /// because it decides whether alpha is editable.
        /// </summary>
        private void SetSelectedColor(Color theColor)
        {
            // Before initialization is ready, nothing is shown and m_bHandleColorSelection is left
            // as it was.
            if (false == m_bInitReady) return;
            // Stays false while the up-down values and list selections below are changed, and goes
            // back to true on the last line of this method. Any handler reading the flag during
            // those changes sees false.
            m_bHandleColorSelection = false;

            // Swaps the editor expanders and the copy/paste panel out for the color panel. They
            // share the same area, so only the picker is visible while a color is chosen.
            PanelEditorExpanders.Visibility = System.Windows.Visibility.Collapsed;
            Panel_ObjectCopyPaste.Visibility = System.Windows.Visibility.Collapsed;
            PanelEditorSelectColors.Visibility = Visibility.Visible;

            // Codes 0 and 1 are the two background colors. They are forced fully opaque, and the
            // alpha column is hidden by giving it zero width. For example, a passed color with A =
            // 128 is shown as A = 255.
            if (0 == m_nColorButtonPressed ||  1 == m_nColorButtonPressed)
            {
                theColor.A = 255;
                ColorSelectorAlpha.Width = new GridLength(0);
            }
            else
            {
                // Every other target can be translucent, so the alpha column is shown 60 units
                // wide.
                ColorSelectorAlpha.Width = new GridLength(60);
            }

            // Previews the incoming color (already made opaque for codes 0 and 1) on the close
            // button's border.
            ButtonCloseColorSelector.BorderBrush = new SolidColorBrush(theColor);
            // The up-down controls take doubles, so each byte channel is widened. The range stays
            // 0 to 255.
            UpDownColorAlpha.Value = Convert.ToDouble(theColor.A);
            UpDownColorRed.Value = Convert.ToDouble(theColor.R);
            UpDownColorGreen.Value = Convert.ToDouble(theColor.G);
            UpDownColorBlue.Value = Convert.ToDouble(theColor.B);

            // Clearing all five lists first means no stale highlight remains when nothing matches,
            // or when the color is translucent and matching is skipped.
            ListPredefinedColorsBasic.SelectedIndex = -1;
            ListPredefinedColorsLight.SelectedIndex = -1;
            ListPredefinedColorsDark.SelectedIndex = -1;
            ListPredefinedColorsOther.SelectedIndex = -1;
            ListPredefinedColorsSelf.SelectedIndex = -1;

            // Predefined entries are only matched for fully opaque colors. Matching compares R, G
            // and B and ignores the entry's alpha, so a translucent color never highlights a
            // swatch.
            if (theColor.A.Equals((byte)255))
            {
                // bFound carries across the five lists. Once one list matches, the later lists are
                // skipped, so the search order is Basic, Light, Dark, Other, Self.
                bool bFound = false;
                int i = -1;
                byte byteR = 0;
                byte byteG = 0;
                byte byteB = 0;
                // The index counter starts at -1 and is raised before the compare, so the first
                // item gets index 0. The loop does not break on a hit, so if one list holds the
                // same RGB twice, the later entry ends up selected.
                foreach (PredefinedColor bla in ListPredefinedColorsBasic.Items)
                {
                    byteR = bla.TheColor.R;
                    byteG = bla.TheColor.G;
                    byteB = bla.TheColor.B;

                    i++;

                    // Example: pure red (255, 0, 0) that sits at position 3 of the Basic list
                    // gives Basic SelectedIndex 3, and Light, Dark, Other and Self stay at -1.
                    if (byteR.Equals(theColor.R) && byteG.Equals(theColor.G) && byteB.Equals(theColor.B))
                    {
                        bFound = true;
                        ListPredefinedColorsBasic.SelectedIndex = i;
                    }
                }

                // The counter must be reset before each list, or the indices of the next list
                // would continue from the previous list's count.
                i = -1;
                if (false == bFound)
                {
                    // Light is only searched when Basic had no RGB match.
                    foreach (PredefinedColor bla in ListPredefinedColorsLight.Items)
                    {
                        byteR = bla.TheColor.R;
                        byteG = bla.TheColor.G;
                        byteB = bla.TheColor.B;

                        i++;

                        if (byteR.Equals(theColor.R) && byteG.Equals(theColor.G) && byteB.Equals(theColor.B))
                        {
                            bFound = true;
                            ListPredefinedColorsLight.SelectedIndex = i;
                        }
                    }
                }

                i = -1;
                if (false == bFound)
                {
                    // Dark is only searched when neither Basic nor Light matched.
                    foreach (PredefinedColor bla in ListPredefinedColorsDark.Items)
                    {
                        byteR = bla.TheColor.R;
                        byteG = bla.TheColor.G;
                        byteB = bla.TheColor.B;

                        i++;

                        if (byteR.Equals(theColor.R) && byteG.Equals(theColor.G) && byteB.Equals(theColor.B))
                        {
                            bFound = true;
                            ListPredefinedColorsDark.SelectedIndex = i;
                        }
                    }
                }

                i = -1;
                if (false == bFound)
                {
                    // Other is only searched when the three lists before it failed.
                    foreach (PredefinedColor bla in ListPredefinedColorsOther.Items)
                    {
                        byteR = bla.TheColor.R;
                        byteG = bla.TheColor.G;
                        byteB = bla.TheColor.B;

                        i++;

                        if (byteR.Equals(theColor.R) && byteG.Equals(theColor.G) && byteB.Equals(theColor.B))
                        {
                            bFound = true;
                            ListPredefinedColorsOther.SelectedIndex = i;
                        }
                    }
                }

                i = -1;
                if (false == bFound)
                {
                    // Self is the last list searched. If it fails too, all five lists stay
                    // unselected and only the up-down values show the color.
                    foreach (PredefinedColor bla in ListPredefinedColorsSelf.Items)
                    {
                        byteR = bla.TheColor.R;
                        byteG = bla.TheColor.G;
                        byteB = bla.TheColor.B;

                        i++;

                        if (byteR.Equals(theColor.R) && byteG.Equals(theColor.G) && byteB.Equals(theColor.B))
                        {
                            bFound = true;
                            ListPredefinedColorsSelf.SelectedIndex = i;
                        }
                    }
                }
            }
            // Re-enables color-selection handling once the picker fully reflects theColor.
            m_bHandleColorSelection = true;
        }
        #endregion COLOR SELECTOR

        #region FONT SELECTOR
        /// <summary>
        /// Opens the font panel and shows the given family name. The font list is filled lazily on
        /// first use, and its selection is cleared so the previous pick is not highlighted.
        /// </summary>
        private void ShowFontSelector(string strFont)
        {
            // Nothing happens until initialization is ready.
            if (false == m_bInitReady) return;

            try
            {
                // AddFonts runs only while the list box is empty, so repeated openings reuse the
                // already built list.
                if (0 == SelectFont_ListBoxFonts.Items.Count)
                {
                    AddFonts();
                }

                PanelEditorExpanders.Visibility = System.Windows.Visibility.Collapsed;
                Panel_ObjectCopyPaste.Visibility = System.Windows.Visibility.Collapsed;
                PanelEditorSelectFont.Visibility = Visibility.Visible;

                // Setting -1 raises SelectionChanged, but SelectFont_ListBoxFonts_SelectionChanged
                // returns at once for index -1, so no font is applied here.
                SelectFont_ListBoxFonts.SelectedIndex = -1;

                // The FontFamily is built only to read back its Source. A null name throws, and
                // the exception is reported through AddError with this method's name.
                FontFamily fontSelected = new FontFamily(strFont);
                SelectFont_TextSelectedFont.Text = fontSelected.Source;
            }
            catch (Exception ex)
            {
                AddError("ShowFontSelector", ex.Message);
            }
        }

        /// <summary>
        /// Applies a font family to the target picked by m_nFontButtonPressed. Code 0 is the
        /// focused texts, 1 to 3 are the day-name, working-day and week-number fonts of both date
        /// controls, and 4 to 7 are the title, day-name, working-day and week-number fonts of every
        /// month thumb. Undo settings are saved afterwards, even when the code matches no branch.
        /// </summary>
        private void SetSelectedFont(string strFont)
        {
            if (false == m_bInitReady) return;

            try
            {
                // The label shows FontFamily.Source, the family string as passed in.
                FontFamily fontSelected = new FontFamily(strFont);
                SelectFont_TextSelectedFont.Text = fontSelected.Source;

                if (0 == m_nFontButtonPressed) // text font
                {
                    // The loop stops at the first null slot, so ArrayTexts must be filled from the
                    // front. It does not stop at a focused text, so every focused text control
                    // gets the font.
                    foreach (MyTextControl uce in ArrayTexts)
                    {
                        if (null == uce) break;
                        if (true == uce.m_bHasFocus)
                        {
                            uce.SetFont(strFont, true);
                        }
                    }
                }
                else if (1 == m_nFontButtonPressed) // dates font
                {
                    // Both date controls always receive the same font, whether or not the month is
                    // split across them.
                    m_DateControl.m_strFontFamilyDayNames = strFont;
                    m_DateControl02.m_strFontFamilyDayNames = strFont;

                    // Both date controls are rebuilt with false before UpdateControls runs.
                    SetDateControl(false);
                    SetDateControl02(false);

                    // When the month is split, UpdateControls runs twice with focus moved from the
                    // first control to the second, so each half is refreshed in turn. Afterwards
                    // m_DateControl02 keeps focus and m_DateControl does not.
                    if (m_DateControl.m_bSplit)
                    {
                        m_DateControl.m_bHasFocus = true;
                        m_DateControl02.m_bHasFocus = false;
                        UpdateControls();

                        // The second pass focuses m_DateControl02, and that focus state remains
                        // after the method returns.
                        m_DateControl.m_bHasFocus = false;
                        m_DateControl02.m_bHasFocus = true;
                        UpdateControls();
                    }
                    else
                        UpdateControls();
                }
                else if (2 == m_nFontButtonPressed) // dates working font
                {
                    // Same flow as the day-name branch, but for the working-days font.
                    m_DateControl.m_strFontFamilyWorkingDays = strFont;
                    m_DateControl02.m_strFontFamilyWorkingDays = strFont;

                    SetDateControl(false);
                    SetDateControl02(false);

                    // Split months get the same two-pass UpdateControls with focus ending on
                    // m_DateControl02.
                    if (m_DateControl.m_bSplit)
                    {
                        m_DateControl.m_bHasFocus = true;
                        m_DateControl02.m_bHasFocus = false;
                        UpdateControls();

                        m_DateControl.m_bHasFocus = false;
                        m_DateControl02.m_bHasFocus = true;
                        UpdateControls();
                    }
                    else
                        UpdateControls();
                }
                else if (3 == m_nFontButtonPressed) // dates week font
                {
                    // Same flow again, for the week-number font.
                    m_DateControl.m_strFontFamilyWeekNumbers = strFont;
                    m_DateControl02.m_strFontFamilyWeekNumbers = strFont;

                    SetDateControl(false);
                    SetDateControl02(false);

                    if (m_DateControl.m_bSplit)
                    {
                        m_DateControl.m_bHasFocus = true;
                        m_DateControl02.m_bHasFocus = false;
                        UpdateControls();

                        m_DateControl.m_bHasFocus = false;
                        m_DateControl02.m_bHasFocus = true;
                        UpdateControls();
                    }
                    else
                        UpdateControls();
                }
                else if (4 == m_nFontButtonPressed) // monththumb title font
                {
                    // Every month thumb gets the font, not only a focused one. The loop stops at
                    // the first null slot in ArrayMonthThumbs.
                    foreach (MyMonthThumbControl control in ArrayMonthThumbs)
                    {
                        if (null == control) break;

                        control.m_strFontFamilyTitel = strFont;
                        // Calling SetDates with the thumb's own year and month redraws it with the
                        // new font and leaves the displayed month unchanged.
                        control.SetDates(control.m_nYear, control.m_nMonth);
                    }
                }
                else if (5 == m_nFontButtonPressed) // monththumb daynames font
                {
                    // Same per-thumb pattern for the day-name font.
                    foreach (MyMonthThumbControl control in ArrayMonthThumbs)
                    {
                        if (null == control) break;

                        control.m_strFontFamilyDayNames = strFont;
                        control.SetDates(control.m_nYear, control.m_nMonth);
                    }
                }
                else if (6 == m_nFontButtonPressed) // monththumb working-days font
                {
                    // Same per-thumb pattern for the working-days font.
                    foreach (MyMonthThumbControl control in ArrayMonthThumbs)
                    {
                        if (null == control) break;

                        control.m_strFontFamilyWorkingDays = strFont;
                        control.SetDates(control.m_nYear, control.m_nMonth);
                    }
                }
                else if (7 == m_nFontButtonPressed) // monththumb week-numbers font
                {
                    // Same per-thumb pattern for the week-numbers font.
                    foreach (MyMonthThumbControl control in ArrayMonthThumbs)
                    {
                        if (null == control) break;

                        control.m_strFontFamilyWeekNumbers = strFont;
                        control.SetDates(control.m_nYear, control.m_nMonth);
                    }
                }
                // Runs after any branch, including codes outside 0 to 7. An exception thrown by a
                // branch skips it, and the error goes to AddError instead.
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("SetSelectedFont", ex.Message);
            }
        }

        /// <summary>
        /// Applies a chosen predefined color to the target given by m_nColorButtonPressed. The
        /// codes are not contiguous: 0 to 17, 20 to 28, 30 to 33, 40 and 41, 50 to 52, 61 to 67 and
        /// 70 are handled, and any other value only updates the close-button border. In each
        /// branch, the matching ColorPicker swatch button is repainted so the editor shows the new
        /// value.
        /// </summary>
        private void SetColor(PredefinedColor theColor)
        {
            // The preview border takes the entry's own brush, while the targets below receive
            // TheColor.
            ButtonCloseColorSelector.BorderBrush = theColor.TheBrush;

            // BG COLORS
            if (0 == m_nColorButtonPressed) // background-color1 for buildup-pictures
            {
                // Code 0 writes m_colorBG01New and code 1 writes m_colorBG02. Both then redraw
                // through SetBackgroundColor(false, false), and the swatch is painted from the
                // stored field.
                m_colorBG01New = theColor.TheColor;
                SetBackgroundColor(false, false);
                ColorPickerBackground1.Background = new SolidColorBrush(m_colorBG01New);
            }
            else if (1 == m_nColorButtonPressed) // background-color2 for buildup-pictures
            {
                m_colorBG02 = theColor.TheColor;
                SetBackgroundColor(false, false);
                ColorPickerBackground2.Background = new SolidColorBrush(m_colorBG02);
            }
            else if (2 == m_nColorButtonPressed) // ImageBorder
            {
                // Only the first focused image is changed, because the loop breaks after it. The
                // swatch is repainted only when a focused image exists.
                foreach (MyImageControl mic in ArrayImages)
                {
                    if (mic.m_bHasFocus)
                    {
                        mic.SetStrokeColor(theColor.TheColor);

                        // Re-applies the image's current mirror state, with true as the second
                        // argument, after its stroke color has changed.
                        mic.ShowMirror(mic.m_bShowMirror, true);

                        ColorPickerImageBorder.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (3 == m_nColorButtonPressed) // ImageDropShadow
            {
                // Drop-shadow color for the first focused image. Nothing changes when no image has
                // focus.
                foreach (MyImageControl mic in ArrayImages)
                {
                    if (mic.m_bHasFocus)
                    {
                        mic.SetShadowColor(theColor.TheColor);

                        ColorPickerImageEffekt.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (4 == m_nColorButtonPressed) // Text1
            {
                // Text codes stop at the first null slot and at the first focused text. So unlike
                // SetSelectedFont, only one text control is recolored.
                foreach (MyTextControl uce in ArrayTexts)
                {
                    if (null == uce) break;
                    if (uce.m_bHasFocus)
                    {
                        uce.m_Font_Color = theColor.TheColor;
                        ColorPickerText1.Background = new SolidColorBrush(theColor.TheColor);

                        // The new color is stored on the control first, and SetTextColor is called
                        // afterwards.
                        SetTextColor();
                        break;
                    }
                }
            }
            else if (32 == m_nColorButtonPressed) // Text2
            {
                // Code 32 sets the second font color, m_Font_Color2, through the same
                // store-then-SetTextColor order as code 4.
                foreach (MyTextControl uce in ArrayTexts)
                {
                    if (null == uce) break;
                    if (uce.m_bHasFocus)
                    {
                        uce.m_Font_Color2 = theColor.TheColor;
                        ColorPickerText2.Background = new SolidColorBrush(theColor.TheColor);

                        SetTextColor();
                        break;
                    }
                }
            }
            else if (5 == m_nColorButtonPressed) // dates daynames
            {
                // Date-control codes write the same field on both controls and redraw each one
                // with the shared m_nYear and m_nMonth, passing false, false.
                m_DateControl.m_colorDayNames = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorDayNames = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerDayNames.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (6 == m_nColorButtonPressed) // dates working-days
            {
                // Working-day color goes to both date controls.
                m_DateControl.m_colorWorkingDays = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorWorkingDays = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerWorkingDays.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (7 == m_nColorButtonPressed) // dates free-days
            {
                // Free-day color goes to both date controls.
                m_DateControl.m_colorFreeDays = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorFreeDays = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerFreeDays.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (8 == m_nColorButtonPressed) // dates weekNumbers
            {
                // Week-number color goes to both date controls.
                m_DateControl.m_colorWeekNumbers = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorWeekNumbers = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerWeekNumbers.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (9 == m_nColorButtonPressed) // dates matrix-border
            {
                // Border and background (codes 9 and 10) go through setter methods instead of
                // fields, and no SetDates call follows them here.
                m_DateControl.SetBorderColor(theColor.TheColor);
                m_DateControl02.SetBorderColor(theColor.TheColor);
                ColorPickerMatrixBorder.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (10 == m_nColorButtonPressed) // dates matrix-background
            {
                m_DateControl.SetBackgroundColor(theColor.TheColor);
                m_DateControl02.SetBackgroundColor(theColor.TheColor);
                ColorPickerMatrixBackground.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (11 == m_nColorButtonPressed) // dates matrix-horizontal-lines
            {
                // Codes 11 and 31 set the first and second horizontal line colors, and codes 14
                // and 33 set the vertical ones.
                m_DateControl.m_colorLinesH = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorLinesH = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerMatrixLinesH.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (31 == m_nColorButtonPressed) // dates matrix-horizontal-lines2
            {
                m_DateControl.m_colorLinesH2 = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorLinesH2 = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerMatrixLinesH2.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (14 == m_nColorButtonPressed) // dates matrix-vertical-lines
            {
                m_DateControl.m_colorLinesV = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorLinesV = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerMatrixLinesV.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (33 == m_nColorButtonPressed) // dates matrix-vertical-lines2
            {
                m_DateControl.m_colorLinesV2 = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorLinesV2 = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerMatrixLinesV2.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (12 == m_nColorButtonPressed) // Text background
            {
                // Codes 12, 13 and 15 recolor the background, border and shadow of the first
                // focused text control through its own setters.
                foreach (MyTextControl uce in ArrayTexts)
                {
                    if (null == uce) break;
                    if (uce.m_bHasFocus)
                    {
                        uce.SetBGColor(theColor.TheColor);
                        ColorPickerTextBackground.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (13 == m_nColorButtonPressed) // Text border
            {
                foreach (MyTextControl uce in ArrayTexts)
                {
                    if (null == uce) break;
                    if (uce.m_bHasFocus)
                    {
                        uce.SetBorderColor(theColor.TheColor);
                        ColorPickerTextBorder.Background = new SolidColorBrush(theColor.TheColor);

                        break;
                    }
                }
            }
            else if (15 == m_nColorButtonPressed) // Text dropshadow
            {
                foreach (MyTextControl uce in ArrayTexts)
                {
                    if (null == uce) break;
                    if (uce.m_bHasFocus)
                    {
                        uce.SetShadowColor(theColor.TheColor);
                        ColorPickerTextEffekt.Background = new SolidColorBrush(theColor.TheColor);

                        break;
                    }
                }
            }
            else if (16 == m_nColorButtonPressed) // dates school holidays
            {
                // School-holiday and special-day colors (codes 16 and 17) follow the paired
                // date-control pattern.
                m_DateControl.m_colorSchoolHolidays = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorSchoolHolidays = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerSchoolHolidays.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (17 == m_nColorButtonPressed) // dates special days
            {
                m_DateControl.m_colorSpecialDays = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorSpecialDays = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerSpecialDays.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (20 == m_nColorButtonPressed) // MonthThumbs title
            {
                // Month-thumb codes 20 to 28 paint the swatch first, then set one field on every
                // thumb up to the first null slot and redraw it at its own year and month.
                ColorPickerMonthThumbsTitle.Background = new SolidColorBrush(theColor.TheColor);

                foreach (MyMonthThumbControl control in ArrayMonthThumbs)
                {
                    if (null == control) break;

                    control.m_colorTitel = theColor.TheColor;
                    control.SetDates(control.m_nYear, control.m_nMonth);
                }
            }
            else if (21 == m_nColorButtonPressed) // MonthThumbs daynames
            {
                ColorPickerMonthThumbsDayNames.Background = new SolidColorBrush(theColor.TheColor);

                foreach (MyMonthThumbControl control in ArrayMonthThumbs)
                {
                    if (null == control) break;

                    control.m_colorDayNames = theColor.TheColor;
                    control.SetDates(control.m_nYear, control.m_nMonth);
                }
            }
            else if (22 == m_nColorButtonPressed) // MonthThumbs working-days
            {
                ColorPickerMonthThumbsWorkingDays.Background = new SolidColorBrush(theColor.TheColor);

                foreach (MyMonthThumbControl control in ArrayMonthThumbs)
                {
                    if (null == control) break;

                    control.m_colorWorkingDays = theColor.TheColor;
                    control.SetDates(control.m_nYear, control.m_nMonth);
                }
            }
            else if (23 == m_nColorButtonPressed) // MonthThumbs free-days
            {
                ColorPickerMonthThumbsFreeDays.Background = new SolidColorBrush(theColor.TheColor);

                foreach (MyMonthThumbControl control in ArrayMonthThumbs)
                {
                    if (null == control) break;

                    control.m_colorFreeDays = theColor.TheColor;
                    control.SetDates(control.m_nYear, control.m_nMonth);
                }
            }
            else if (24 == m_nColorButtonPressed) // MonthThumbs week-numbers
            {
                ColorPickerMonthThumbsWeekNumbers.Background = new SolidColorBrush(theColor.TheColor);

                foreach (MyMonthThumbControl control in ArrayMonthThumbs)
                {
                    if (null == control) break;

                    control.m_colorWeekNumbers = theColor.TheColor;
                    control.SetDates(control.m_nYear, control.m_nMonth);
                }
            }
            else if (25 == m_nColorButtonPressed) // MonthThumbs school holidays
            {
                ColorPickerMonthThumbsSchoolHolidays.Background = new SolidColorBrush(theColor.TheColor);

                foreach (MyMonthThumbControl control in ArrayMonthThumbs)
                {
                    if (null == control) break;

                    control.m_colorSchoolHolidays = theColor.TheColor;
                    control.SetDates(control.m_nYear, control.m_nMonth);
                }
            }
            else if (26 == m_nColorButtonPressed) // dates text below days, separate font color
            {
                // Code 26 sets the separate font color for the text below the days on both date
                // controls.
                m_DateControl.m_colorTextBelowDays_FontColorSeparate = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorTextBelowDays_FontColorSeparate = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerTextBelowDaysColor_Separate.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (27 == m_nColorButtonPressed) // MonthThumbs school holidays background color
            {
                // Codes 27 and 28 set the background colors used for school-holiday and
                // public-holiday cells on every thumb.
                ColorPickerMonthThumbsSchoolHolidaysBackground.Background = new SolidColorBrush(theColor.TheColor);

                foreach (MyMonthThumbControl control in ArrayMonthThumbs)
                {
                    if (null == control) break;

                    control.m_colorBackgroundSchoolHolidays = theColor.TheColor;
                    control.SetDates(control.m_nYear, control.m_nMonth);
                }
            }
            else if (28 == m_nColorButtonPressed) // MonthThumbs free-days background color
            {
                ColorPickerMonthThumbsFreeDaysBackground.Background = new SolidColorBrush(theColor.TheColor);

                foreach (MyMonthThumbControl control in ArrayMonthThumbs)
                {
                    if (null == control) break;

                    control.m_colorBackgroundPublicHolidays = theColor.TheColor;
                    control.SetDates(control.m_nYear, control.m_nMonth);
                }
            }
            else if (30 == m_nColorButtonPressed) // Stamp foreground
            {
                // Code 30 paints the swatch before searching, so it changes even when no stamp has
                // focus. Only the first focused stamp gets the new text color.
                ColorPickerStamp.Background = new SolidColorBrush(theColor.TheColor);

                foreach (MyImageControl mic in ArrayStamps)
                {
                    if (mic.m_bHasFocus)
                    {
                        mic.SetStampTextColor(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (40 == m_nColorButtonPressed) // Rectangle background
            {
                // Rectangle codes 40 and 41 set the background or stroke of the first focused
                // rectangle only.
                foreach (MyRectangleControl mrc in ArrayRectangles)
                {
                    if (mrc.m_bHasFocus)
                    {
                        mrc.SetBGColor(theColor.TheColor);
                        ColorPickerRectangleBackground1.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (41 == m_nColorButtonPressed) // Rectangle border
            {
                foreach (MyRectangleControl mrc in ArrayRectangles)
                {
                    if (mrc.m_bHasFocus)
                    {
                        mrc.SetStrokeColor(theColor.TheColor);
                        ColorPickerRectangleBorder.Background = new SolidColorBrush(theColor.TheColor);

                        break;
                    }
                }
            }
            else if (50 == m_nColorButtonPressed) // Lines background 1
            {
                // Line codes 50 and 51 store background 1 or 2 on the first focused line, then
                // SetLineColor applies them.
                foreach (MyLineControl mlc in ArrayLines)
                {
                    if (mlc.m_bHasFocus)
                    {
                        mlc.m_colorBackground1 = theColor.TheColor;

                        SetLineColor();
                        ColorPickerLinesBackground1.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (51 == m_nColorButtonPressed) // Lines background 2
            {
                foreach (MyLineControl mlc in ArrayLines)
                {
                    if (mlc.m_bHasFocus)
                    {
                        mlc.m_colorBackground2 = theColor.TheColor;

                        SetLineColor();
                        ColorPickerLinesBackground2.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (52 == m_nColorButtonPressed) // Border color
            {
                // Code 52 stores the window-level border color and redraws it through
                // DrawBG_Border before painting the swatch.
                m_colorBG_Border = theColor.TheColor;
                DrawBG_Border();
                ColorPickerBG_Border.Background = new SolidColorBrush(m_colorBG_Border);
            }
            else if (61 == m_nColorButtonPressed) // dates monday
            {
                // Codes 61 to 67 each set one weekday's day-name color on both date controls, from
                // 61 for Monday to 67 for Sunday.
                m_DateControl.m_colorDayNames_MO = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorDayNames_MO = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerDayNames_MO.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (62 == m_nColorButtonPressed) // dates tuesday
            {
                m_DateControl.m_colorDayNames_DI = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorDayNames_DI = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerDayNames_DI.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (63 == m_nColorButtonPressed) // dates wednesday
            {
                m_DateControl.m_colorDayNames_MI = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorDayNames_MI = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerDayNames_MI.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (64 == m_nColorButtonPressed) // dates thursday
            {
                m_DateControl.m_colorDayNames_DO = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorDayNames_DO = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerDayNames_DO.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (65 == m_nColorButtonPressed) // dates friday
            {
                m_DateControl.m_colorDayNames_FR = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorDayNames_FR = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerDayNames_FR.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (66 == m_nColorButtonPressed) // dates saturday
            {
                m_DateControl.m_colorDayNames_SA = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorDayNames_SA = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerDayNames_SA.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (67 == m_nColorButtonPressed) // dates sunday
            {
                m_DateControl.m_colorDayNames_SO = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);
                m_DateControl02.m_colorDayNames_SO = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                ColorPickerDayNames_SO.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (70 == m_nColorButtonPressed) // dates THIS day
            {
                // Code 70 colors one day. The day number is read from whichever date control has
                // focus, with the first control checked first. If neither has focus, the number
                // stays 0 and index -1 is passed below.
                int nActiveDay = 0;

                if (m_DateControl.m_bHasFocus)
                {
                    nActiveDay = m_DateControl.m_ActiveDay.m_nNumber;
                }
                else if (m_DateControl02.m_bHasFocus)
                {
                    nActiveDay = m_DateControl02.m_ActiveDay.m_nNumber;
                }



                // The first date control always receives the color at zero-based index nActiveDay
                // - 1.
                m_DateControl.SetDayColor(nActiveDay - 1, theColor.TheColor);
                m_DateControl.SetDates(m_nYear, m_nMonth, false, false);

                // Days above 15 are also colored in the second date control at index nActiveDay -
                // 16. Example: day 20 sets index 19 in m_DateControl and index 4 in
                // m_DateControl02. Day 15 only sets index 14 in the first control, and day 16 sets
                // index 15 there and index 0 in the second.
                if (nActiveDay > 15)
                {
                    m_DateControl02.SetDayColor(nActiveDay - 16, theColor.TheColor);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false, false);
                }

                ColorPicker_THIS_Day.Background = new SolidColorBrush(theColor.TheColor);
            }

            // Set unconditionally, which ends the suppression that SetSelectedColor starts while
            // it loads the picker.
            m_bHandleColorSelection = true;

            // Picks for the two background slots, codes 0 and 1, are not saved to undo here. Every
            // other code, including ones that matched no branch, triggers SaveUndoSettings(false).
            if (false == m_nColorButtonPressed.Equals((byte)0) && false == m_nColorButtonPressed.Equals((byte)1))
            {
                SaveUndoSettings(false);
            }
        }
        #endregion FONT SELECTOR

        #region FONT SELECTOR
        /// <summary>
        /// Handles a click in the font list: it reads the item's text, shows the family name and
        /// forwards it to SetSelectedFont, which applies it using m_nFontButtonPressed.
        /// </summary>
        private void SelectFont_ListBoxFonts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index -1 occurs when ShowFontSelector clears the selection. Returning here keeps
                // that reset from applying a font.
                if (null == SelectFont_ListBoxFonts || -1 == SelectFont_ListBoxFonts.SelectedIndex)
                {
                    return;
                }

                // Items must be ListBoxItem objects whose Content gives the family name. Any other
                // item type makes the cast yield null, and the resulting exception ends in the
                // catch and is reported through AddError.
                FontFamily fontSelected = new FontFamily((SelectFont_ListBoxFonts.SelectedItem as ListBoxItem).Content.ToString());
                SelectFont_TextSelectedFont.Text = fontSelected.Source;

                // SetSelectedFont builds its own FontFamily from this Source and sets the label
                // again before applying the font.
                SetSelectedFont(fontSelected.Source);
            }
            catch (Exception ex)
            {
                AddError("SelectFont_ListBoxFonts_SelectionChanged", ex.Message);
            }
        }
        #endregion FONT SELECTOR
    }
}
