/*
 * Runs the colour and font pickers of the main window: it opens a picker panel, loads the current
 * value into it, and applies what the user picks to the item that the last pressed picker button
 * stands for. The numeric codes in m_nColorButtonPressed and m_nFontButtonPressed choose that
 * item, so one of them must be set before a picker is shown or a value is applied.
 * SetSelectedColor and ShowFontSelector only prepare the panels. SetColor, SetSelectedFont and the
 * font-list handler write the value into the date grids, month thumbnails, texts, images, stamps,
 * rectangles, lines or page settings, and most paths then save an undo step. Shared state includes
 * the m_bInitReady guard, the m_bHandleColorSelection flag, and the m_bHasFocus flags on the
 * controls that decide which object gets the change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shows the colour selector and loads the given colour into its controls. If the colour
        /// exactly matches a preset, that preset is marked in one of the preset lists. Does nothing
        /// until initialisation has finished.
        /// </summary>
        private void SetSelectedColor(Color theColor)
        {
            // The guard returns before anything is changed, so m_bHandleColorSelection, the panels
            // and the list selections all stay as they were while startup is still running.
            if (!m_bInitReady)
            {
                return;
            }
            // Cleared while the selector controls and preset lists are filled from code, and set
            // again at the end. Handlers that check this flag can then tell these changes apart
            // from a pick by the user.
            m_bHandleColorSelection = false;
            // The editor expanders and the copy/paste panel are hidden, so the colour selector
            // takes their place. ShowFontSelector hides the same two panels before it shows its
            // own.
            PanelEditorExpanders.Visibility = Visibility.Collapsed;
            Panel_ObjectCopyPaste.Visibility = Visibility.Collapsed;
            PanelEditorSelectColors.Visibility = Visibility.Visible;
            // Buttons 0 and 1 set the two page background colours. These are always shown fully
            // opaque, so alpha is forced to 255 and the alpha column is hidden.
            if (m_nColorButtonPressed == 0 || 1 == m_nColorButtonPressed)
            {
                // Color is a struct, so this changes only the local copy that is then loaded into
                // the controls. The caller's colour value is not touched.
                theColor.A = 255;
                // A width of zero hides the alpha column completely, so the user cannot give a
                // page background any transparency.
                ColorSelectorAlpha.Width = new GridLength(0);
            }
            else
            {
                // Every other target shows the alpha column at 60 units wide, so an alpha value
                // can be entered for it.
                ColorSelectorAlpha.Width = new GridLength(60);
            }
            // The close button's border previews the loaded colour, with alpha already forced for
            // the page backgrounds.
            ButtonCloseColorSelector.BorderBrush = new SolidColorBrush(theColor);
            // Each channel byte (0–255) becomes a double for the up-down controls. For example, A
            // = 128 shows as 128.0.
            UpDownColorAlpha.Value = Convert.ToDouble(theColor.A);
            // Red, green and blue are converted in the same way as alpha. The up-down controls
            // therefore always start within 0–255.
            UpDownColorRed.Value = Convert.ToDouble(theColor.R);
            UpDownColorGreen.Value = Convert.ToDouble(theColor.G);
            UpDownColorBlue.Value = Convert.ToDouble(theColor.B);

            // All five preset lists are cleared first, so no stale mark is left when the colour
            // has no match.
            ListPredefinedColorsBasic.SelectedIndex = -1;
            ListPredefinedColorsLight.SelectedIndex = -1;
            ListPredefinedColorsDark.SelectedIndex = -1;
            ListPredefinedColorsOther.SelectedIndex = -1;
            ListPredefinedColorsSelf.SelectedIndex = -1;
            // Presets are matched only for opaque colours. A colour with any transparency never
            // marks a preset.
            if (theColor.A.Equals(255))
            {
                // bFound is shared by all five searches. Once it becomes true in one list, every
                // later list is skipped.
                bool bFound = false;
                // The index starts at -1 and is increased before each comparison, so the first
                // item is 0. For example, a match on the third item runs -1 → 0 → 1 → 2 and
                // selects index 2.
                int nIndex = -1;
                byte nRed = 0;
                byte nGreen = 0;
                byte nBlue = 0;
                // Only red, green and blue are compared. Within one list the loop does not stop at
                // a hit, so if there are duplicates the last match in that list stays selected.
                foreach (PredefinedColor thePredefinedColor in ListPredefinedColorsBasic.Items)
                {
                    // Only the preset's channels are read. The preset's own alpha is never looked
                    // at, so a preset with any alpha can match an opaque colour.
                    nRed = thePredefinedColor.TheColor.R;
                    nGreen = thePredefinedColor.TheColor.G;
                    nBlue = thePredefinedColor.TheColor.B;
                    nIndex++;
                    // For example, a colour of A=255, R=10, G=20, B=30 matches a preset with R=10,
                    // G=20, B=30 whatever the preset's alpha is.
                    if (nRed.Equals(theColor.R) && nGreen.Equals(theColor.G) && nBlue.Equals(theColor.B))
                    {
                        bFound = true;
                        ListPredefinedColorsBasic.SelectedIndex = nIndex;
                    }
                }
                // The index is reset before each list because SelectedIndex counts from that
                // list's own first item.
                nIndex = -1;
                // Later lists are searched only while nothing has been found. The order basic,
                // light, dark, other, self decides which list is marked when a colour appears in
                // several lists.
                if (!bFound)
                {
                    // The light list is searched in the same way as the basic list, counting from
                    // its own first item.
                    foreach (PredefinedColor thePredefinedColor in ListPredefinedColorsLight.Items)
                    {
                        nRed = thePredefinedColor.TheColor.R;
                        nGreen = thePredefinedColor.TheColor.G;
                        nBlue = thePredefinedColor.TheColor.B;
                        nIndex++;
                        if (nRed.Equals(theColor.R) && nGreen.Equals(theColor.G) && nBlue.Equals(theColor.B))
                        {
                            bFound = true;
                            ListPredefinedColorsLight.SelectedIndex = nIndex;
                        }
                    }
                }
                // The counter goes back to -1 for the dark list, even when the light search was
                // skipped.
                nIndex = -1;
                if (!bFound)
                {
                    // The dark list uses the same compare-and-select rule, and again the last
                    // duplicate in this list wins.
                    foreach (PredefinedColor thePredefinedColor in ListPredefinedColorsDark.Items)
                    {
                        nRed = thePredefinedColor.TheColor.R;
                        nGreen = thePredefinedColor.TheColor.G;
                        nBlue = thePredefinedColor.TheColor.B;
                        nIndex++;
                        if (nRed.Equals(theColor.R) && nGreen.Equals(theColor.G) && nBlue.Equals(theColor.B))
                        {
                            bFound = true;
                            ListPredefinedColorsDark.SelectedIndex = nIndex;
                        }
                    }
                }
                nIndex = -1;
                if (!bFound)
                {
                    // The other list is searched only when basic, light and dark had no match.
                    foreach (PredefinedColor thePredefinedColor in ListPredefinedColorsOther.Items)
                    {
                        nRed = thePredefinedColor.TheColor.R;
                        nGreen = thePredefinedColor.TheColor.G;
                        nBlue = thePredefinedColor.TheColor.B;
                        nIndex++;
                        if (nRed.Equals(theColor.R) && nGreen.Equals(theColor.G) && nBlue.Equals(theColor.B))
                        {
                            bFound = true;
                            ListPredefinedColorsOther.SelectedIndex = nIndex;
                        }
                    }
                }
                nIndex = -1;
                if (!bFound)
                {
                    // The self list comes last. It is reached only when none of the four earlier
                    // lists held a match.
                    foreach (PredefinedColor thePredefinedColor in ListPredefinedColorsSelf.Items)
                    {
                        nRed = thePredefinedColor.TheColor.R;
                        nGreen = thePredefinedColor.TheColor.G;
                        nBlue = thePredefinedColor.TheColor.B;
                        nIndex++;
                        if (nRed.Equals(theColor.R) && nGreen.Equals(theColor.G) && nBlue.Equals(theColor.B))
                        {
                            bFound = true;
                            ListPredefinedColorsSelf.SelectedIndex = nIndex;
                        }
                    }
                }
            }
            // Selection handling is turned back on only after every list has been updated.
            m_bHandleColorSelection = true;
        }

        /// <summary>
        /// Shows the font selector with the given font name as the current font. The font list is
        /// filled only the first time it is empty, so later calls reuse the loaded entries.
        /// </summary>
        private void ShowFontSelector(string strFont)
        {
            // The same startup guard as in SetSelectedColor. Before initialisation the font panel
            // is never shown.
            if (!m_bInitReady)
            {
                return;
            }
            try
            {
                // AddFonts runs only while the list is still empty. Its entries then stay in place
                // for all later openings.
                if (SelectFont_ListBoxFonts.Items.Count.Equals(0))
                {
                    AddFonts();
                }
                // The expanders and the copy/paste panel are hidden so that the font panel
                // replaces them.
                PanelEditorExpanders.Visibility = Visibility.Collapsed;
                Panel_ObjectCopyPaste.Visibility = Visibility.Collapsed;
                PanelEditorSelectFont.Visibility = Visibility.Visible;
                // Clearing the selection means that picking the same font again still raises a
                // selection change. The selection-change handler ignores the -1 this line causes.
                SelectFont_ListBoxFonts.SelectedIndex = -1;
                // The font name goes through FontFamily, so the shown text is the family's Source
                // string. Any exception from this or the earlier steps goes to the catch below.
                FontFamily currentFont = new FontFamily(strFont);
                SelectFont_TextSelectedFont.Text = currentFont.Source;
            }
            catch (Exception ex)
            {
                // Failures are reported through AddError with this method's name. Panel changes
                // made before the failure stay in effect.
                AddError("ShowFontSelector", ex.Message);
            }
        }

        /// <summary>
        /// Applies a font family to the target chosen by m_nFontButtonPressed, then saves an undo
        /// step. Values 0–7 are handled. Any other value changes only the displayed name, but still
        /// saves an undo step.
        /// </summary>
        private void SetSelectedFont(string strFont)
        {
            if (!m_bInitReady)
            {
                return;
            }
            try
            {
                // FontFamily is built only to show its Source in the panel. The targets below get
                // the raw strFont string, not theFont.Source.
                FontFamily theFont = new FontFamily(strFont);
                SelectFont_TextSelectedFont.Text = theFont.Source;
                // Mode 0 targets free text controls. Modes 1–3 target the date grids, and modes
                // 4–7 target the month thumbnails.
                if (0 == m_nFontButtonPressed)
                {
                    // Every text control that has focus gets the font; the loop does not stop at
                    // the first one. A null entry ends the loop, so used slots are expected at the
                    // start of the array.
                    foreach (MyTextControl myTextControl in ArrayTexts)
                    {
                        if (myTextControl == null)
                        {
                            break;
                        }
                        if (myTextControl.m_bHasFocus)
                        {
                            // Every focused text in the used part of the array gets the font.
                            myTextControl.SetFont(strFont, true);
                        }
                    }
                }
                else if (1 == m_nFontButtonPressed)
                {
                    // Modes 1–3 always set the same font on both date grids, so the two halves
                    // stay alike.
                    m_DateControl.m_strFontFamilyDayNames = strFont;
                    m_DateControl02.m_strFontFamilyDayNames = strFont;
                    // Both grids are refreshed after their font fields are set. This order is
                    // needed, because the new field values must already be there when
                    // SetDateControl and SetDateControl02 run.
                    SetDateControl(false);
                    SetDateControl02(false);
                    // For a split calendar, UpdateControls runs once with each grid focused, so
                    // both halves refresh. Afterwards m_DateControl02 keeps the focus.
                    if (m_DateControl.m_bSplit)
                    {
                        // The focus flags are set by hand, so UpdateControls works first on
                        // m_DateControl and then on m_DateControl02.
                        m_DateControl.m_bHasFocus = true;
                        m_DateControl02.m_bHasFocus = false;
                        UpdateControls();
                        m_DateControl.m_bHasFocus = false;
                        m_DateControl02.m_bHasFocus = true;
                        UpdateControls();
                    }
                    else
                    {
                        // Without a split, UpdateControls runs once and the focus flags stay as
                        // they were.
                        UpdateControls();
                    }
                }
                else if (2 == m_nFontButtonPressed)
                {
                    // Mode 2 follows mode 1 step by step, for the working-day font fields.
                    m_DateControl.m_strFontFamilyWorkingDays = strFont;
                    m_DateControl02.m_strFontFamilyWorkingDays = strFont;
                    SetDateControl(false);
                    SetDateControl02(false);
                    // The split check reads only m_DateControl.m_bSplit, and m_DateControl02's
                    // flag is not checked.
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
                    {
                        UpdateControls();
                    }
                }
                else if (3 == m_nFontButtonPressed)
                {
                    // Mode 3 follows the same pattern, for the week-number font fields.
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
                    {
                        UpdateControls();
                    }
                }
                else if (4 == m_nFontButtonPressed)
                {
                    // Modes 4–7 change every month thumbnail up to the first null slot. Each
                    // thumbnail is redrawn with its own year and month.
                    foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                    {
                        if (myMonthThumbControl == null)
                        {
                            break;
                        }
                        // The title font field is set before SetDates, so the redraw uses the new
                        // font.
                        myMonthThumbControl.m_strFontFamilyTitel = strFont;
                        // Each thumbnail is redrawn with its own stored m_nYear and m_nMonth, not
                        // the calendar's current month, so thumbnails for different months keep
                        // their dates.
                        myMonthThumbControl.SetDates(myMonthThumbControl.m_nYear, myMonthThumbControl.m_nMonth, true);
                    }
                }
                else if (5 == m_nFontButtonPressed)
                {
                    foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                    {
                        if (myMonthThumbControl == null)
                        {
                            break;
                        }
                        // Mode 5 changes the day-name font of every thumbnail, with a redraw per
                        // thumbnail.
                        myMonthThumbControl.m_strFontFamilyDayNames = strFont;
                        myMonthThumbControl.SetDates(myMonthThumbControl.m_nYear, myMonthThumbControl.m_nMonth, true);
                    }
                }
                else if (6 == m_nFontButtonPressed)
                {
                    foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                    {
                        if (myMonthThumbControl == null)
                        {
                            break;
                        }
                        // Mode 6 changes the working-day font of every thumbnail.
                        myMonthThumbControl.m_strFontFamilyWorkingDays = strFont;
                        myMonthThumbControl.SetDates(myMonthThumbControl.m_nYear, myMonthThumbControl.m_nMonth, true);
                    }
                }
                else if (7 == m_nFontButtonPressed)
                {
                    foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                    {
                        if (myMonthThumbControl == null)
                        {
                            break;
                        }
                        // Mode 7 changes the week-number font of every thumbnail.
                        myMonthThumbControl.m_strFontFamilyWeekNumbers = strFont;
                        myMonthThumbControl.SetDates(myMonthThumbControl.m_nYear, myMonthThumbControl.m_nMonth, true);
                    }
                }
                // Runs for every mode, including an unmatched one, so every font change can be
                // undone.
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                // If any step throws, the undo step for this change is not saved, and the error is
                // reported under this method's name.
                AddError("SetSelectedFont", ex.Message);
            }
        }

        /// <summary>
        /// Applies a chosen preset colour to the target chosen by m_nColorButtonPressed. It also
        /// updates the matching picker swatch. For everything except the two page backgrounds, an
        /// undo step is saved.
        /// </summary>
        private void SetColor(PredefinedColor theColor)
        {
            // Unlike the other entry points, SetColor has no m_bInitReady check. The preview
            // border takes the preset's brush before any target is changed.
            ButtonCloseColorSelector.BorderBrush = theColor.TheBrush;
            if (m_nColorButtonPressed == 0)
            {
                // Background 1 is stored in m_colorBG01New, and SetBackgroundColor(false, false)
                // then redraws from the stored fields.
                m_colorBG01New = theColor.TheColor;
                SetBackgroundColor(false, false);
                // The swatch is built from the stored field after the redraw, so it shows the same
                // value the page uses.
                ColorPickerBackground1.Background = new SolidColorBrush(m_colorBG01New);
            }
            else if (1 == m_nColorButtonPressed)
            {
                // Background 2 is stored in m_colorBG02 and redrawn through the same
                // SetBackgroundColor call as background 1.
                m_colorBG02 = theColor.TheColor;
                SetBackgroundColor(false, false);
                ColorPickerBackground2.Background = new SolidColorBrush(m_colorBG02);
            }
            else if (2 == m_nColorButtonPressed)
            {
                // Only the first focused image gets the colour, because the loop breaks after it.
                // The mirror is redrawn so that it takes on the new border colour.
                foreach (MyImageControl myImageControl in ArrayImages)
                {
                    if (myImageControl.m_bHasFocus)
                    {
                        // The stroke colour is set before ShowMirror is called again with the
                        // image's current m_bShowMirror value, so the mirror's visible state stays
                        // the same.
                        myImageControl.SetStrokeColor(theColor.TheColor);
                        myImageControl.ShowMirror(myImageControl.m_bShowMirror, true);
                        ColorPickerImageBorder.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (3 == m_nColorButtonPressed)
            {
                foreach (MyImageControl myImageControl in ArrayImages)
                {
                    if (myImageControl.m_bHasFocus)
                    {
                        // Code 3 sets the shadow colour of the first focused image only. The
                        // mirror is not redrawn here.
                        myImageControl.SetShadowColor(theColor.TheColor);
                        ColorPickerImageEffekt.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (4 == m_nColorButtonPressed)
            {
                // 4 sets the main text colour and 32 sets the second text colour. Both apply only
                // to the first focused text.
                foreach (MyTextControl myTextControl in ArrayTexts)
                {
                    if (myTextControl == null)
                    {
                        break;
                    }
                    if (myTextControl.m_bHasFocus)
                    {
                        // The field is set first because SetTextColor takes no argument and
                        // applies the colour from the text control's state.
                        myTextControl.m_Font_Color = theColor.TheColor;
                        ColorPickerText1.Background = new SolidColorBrush(theColor.TheColor);
                        SetTextColor();
                        break;
                    }
                }
            }
            else if(32 == m_nColorButtonPressed)
            {
                foreach (MyTextControl myTextControl in ArrayTexts)
                {
                    if (myTextControl == null)
                    {
                        break;
                    }
                    if (myTextControl.m_bHasFocus)
                    {
                        // Code 32 writes the second colour field, m_Font_Color2, and then the same
                        // SetTextColor call applies it.
                        myTextControl.m_Font_Color2 = theColor.TheColor;
                        ColorPickerText2.Background = new SolidColorBrush(theColor.TheColor);
                       SetTextColor();
                        break;
                    }
                }
            }
            else if (5 == m_nColorButtonPressed)
            {
                // Grid colours are set on both date controls with the calendar's current year and
                // month, so both halves show the same style.
                m_DateControl.m_colorDayNames = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorDayNames = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerDayNames.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (6 == m_nColorButtonPressed)
            {
                // Code 6 covers working days. As with every grid colour, both date controls get
                // the same value.
                m_DateControl.m_colorWorkingDays = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorWorkingDays = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerWorkingDays.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (7 == m_nColorButtonPressed)
            {
                // Code 7 covers free days and follows the field-then-SetDates order.
                m_DateControl.m_colorFreeDays = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorFreeDays = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerFreeDays.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (8 == m_nColorButtonPressed)
            {
                // Code 8 covers week numbers on both grids.
                m_DateControl.m_colorWeekNumbers = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorWeekNumbers = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerWeekNumbers.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (9 == m_nColorButtonPressed)
            {
                // The matrix border goes through SetBorderColor, and no SetDates redraw follows it
                // here.
                m_DateControl.SetBorderColor(theColor.TheColor);
                m_DateControl02.SetBorderColor(theColor.TheColor);
                ColorPickerMatrixBorder.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (10 == m_nColorButtonPressed)
            {
                // The matrix background also uses a setter method on each grid and no SetDates
                // call.
                m_DateControl.SetBackgroundColor(theColor.TheColor);
                m_DateControl02.SetBackgroundColor(theColor.TheColor);
                ColorPickerMatrixBackground.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (11 == m_nColorButtonPressed)
            {
                // Code 11 is the horizontal line colour, and code 31 below is the second
                // horizontal line colour. The codes are not in order, but each one is tested only
                // once, so the order of the branches does not change the result.
                m_DateControl.m_colorLinesH = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorLinesH = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerMatrixLinesH.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (31 == m_nColorButtonPressed)
            {
                m_DateControl.m_colorLinesH2 = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorLinesH2 = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerMatrixLinesH2.Background = new SolidColorBrush(theColor.TheColor);
            }

            else if (14 == m_nColorButtonPressed)
            {
                // Code 14 is the vertical line colour, and code 33 below is the second vertical
                // line colour.
                m_DateControl.m_colorLinesV = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorLinesV = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerMatrixLinesV.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (33 == m_nColorButtonPressed)
            {
                m_DateControl.m_colorLinesV2 = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorLinesV2 = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerMatrixLinesV2.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (12 == m_nColorButtonPressed)
            {
                // Codes 12, 13 and 15 work on the first focused text only. They set its
                // background, border and shadow through the text control's own setters.
                foreach (MyTextControl myTextControl in ArrayTexts)
                {
                    if (myTextControl == null)
                    {
                        break;
                    }
                    if (myTextControl.m_bHasFocus)
                    {
                        myTextControl.SetBGColor(theColor.TheColor);
                        ColorPickerTextBackground.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (13 == m_nColorButtonPressed)
            {
                foreach (MyTextControl myTextControl in ArrayTexts)
                {
                    if (myTextControl == null)
                    {
                        break;
                    }
                    if (myTextControl.m_bHasFocus)
                    {
                        myTextControl.SetBorderColor(theColor.TheColor);
                        ColorPickerTextBorder.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (15 == m_nColorButtonPressed)
            {
                foreach (MyTextControl myTextControl in ArrayTexts)
                {
                    if (myTextControl == null)
                    {
                        break;
                    }
                    if (myTextControl.m_bHasFocus)
                    {
                        myTextControl.SetShadowColor(theColor.TheColor);
                        ColorPickerTextEffekt.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (16 == m_nColorButtonPressed)
            {
                // Code 16 sets the school-holiday colour on both grids.
                m_DateControl.m_colorSchoolHolidays = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorSchoolHolidays = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerSchoolHolidays.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (17 == m_nColorButtonPressed)
            {
                // Code 17 sets the special-day colour on both grids.
                m_DateControl.m_colorSpecialDays = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorSpecialDays = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerSpecialDays.Background = new SolidColorBrush(theColor.TheColor);

            }
            else if (20 == m_nColorButtonPressed)
            {
                // For the thumbnail codes 20–25, 27 and 28, the swatch is updated before the loop,
                // so it changes even when the array's first slot is null and no thumbnail is
                // changed.
                ColorPickerMonthThumbsTitle.Background = new SolidColorBrush(theColor.TheColor);
                foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                {
                    if (myMonthThumbControl == null)
                    {
                        break;
                    }
                    myMonthThumbControl.m_colorTitel = theColor.TheColor;
                    myMonthThumbControl.SetDates(myMonthThumbControl.m_nYear, myMonthThumbControl.m_nMonth, true);
                }
            }
            else if (21 == m_nColorButtonPressed)
            {
                // Code 21 covers the thumbnails' day names, and each thumbnail is redrawn for its
                // own year and month.
                ColorPickerMonthThumbsDayNames.Background = new SolidColorBrush(theColor.TheColor);
                foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                {
                    if (myMonthThumbControl == null)
                    {
                        break;
                    }
                    myMonthThumbControl.m_colorDayNames = theColor.TheColor;
                    myMonthThumbControl.SetDates(myMonthThumbControl.m_nYear, myMonthThumbControl.m_nMonth, true);
                }
            }
            else if (22 == m_nColorButtonPressed)
            {
                // Code 22 covers the thumbnails' working days.
                ColorPickerMonthThumbsWorkingDays.Background = new SolidColorBrush(theColor.TheColor);
                foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                {
                    if (myMonthThumbControl == null)
                    {
                        break;
                    }
                    myMonthThumbControl.m_colorWorkingDays = theColor.TheColor;
                    myMonthThumbControl.SetDates(myMonthThumbControl.m_nYear, myMonthThumbControl.m_nMonth, true);
                }
            }
            else if (23 == m_nColorButtonPressed)
            {
                // Code 23 covers the thumbnails' free days.
                ColorPickerMonthThumbsFreeDays.Background = new SolidColorBrush(theColor.TheColor);
                foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                {
                    if (myMonthThumbControl == null)
                    {
                        break;
                    }
                    myMonthThumbControl.m_colorFreeDays = theColor.TheColor;
                    myMonthThumbControl.SetDates(myMonthThumbControl.m_nYear, myMonthThumbControl.m_nMonth, true);
                }
            }
            else if (24 == m_nColorButtonPressed)
            {
                // Code 24 covers the thumbnails' week numbers.
                ColorPickerMonthThumbsWeekNumbers.Background = new SolidColorBrush(theColor.TheColor);
                foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                {
                    if (myMonthThumbControl == null)
                    {
                        break;
                    }
                    myMonthThumbControl.m_colorWeekNumbers = theColor.TheColor;
                    myMonthThumbControl.SetDates(myMonthThumbControl.m_nYear, myMonthThumbControl.m_nMonth, true);
                }
            }
            else if (25 == m_nColorButtonPressed)
            {
                // Code 25 covers the thumbnails' school-holiday text colour.
                ColorPickerMonthThumbsSchoolHolidays.Background = new SolidColorBrush(theColor.TheColor);
                foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                {
                    if (myMonthThumbControl == null)
                    {
                        break;
                    }
                    myMonthThumbControl.m_colorSchoolHolidays = theColor.TheColor;
                    myMonthThumbControl.SetDates(myMonthThumbControl.m_nYear, myMonthThumbControl.m_nMonth, true);
                }
            }

            else if (26 == m_nColorButtonPressed)
            {
                // Code 26 writes m_colorTextBelowDays_FontColorSeparate on both grids.
                m_DateControl.m_colorTextBelowDays_FontColorSeparate = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorTextBelowDays_FontColorSeparate = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerTextBelowDaysColor_Separate.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (27 == m_nColorButtonPressed)
            {
                // Code 27 sets the thumbnails' school-holiday background field,
                // m_colorBackgroundSchoolHolidays.
                ColorPickerMonthThumbsSchoolHolidaysBackground.Background = new SolidColorBrush(theColor.TheColor);
                foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                {
                    if (myMonthThumbControl == null)
                    {
                        break;
                    }

                    myMonthThumbControl.m_colorBackgroundSchoolHolidays = theColor.TheColor;
                    myMonthThumbControl.SetDates(myMonthThumbControl.m_nYear, myMonthThumbControl.m_nMonth, true);
                }
            }

            else if (28 == m_nColorButtonPressed)
            {
                // Code 28 updates the swatch named FreeDaysBackground, and the loop writes
                // m_colorBackgroundPublicHolidays on each thumbnail.
                ColorPickerMonthThumbsFreeDaysBackground.Background = new SolidColorBrush(theColor.TheColor);
                foreach (MyMonthThumbControl myMonthThumbControl in ArrayMonthThumbs)
                {
                    if (myMonthThumbControl == null)
                    {
                        break;
                    }

                    myMonthThumbControl.m_colorBackgroundPublicHolidays = theColor.TheColor;
                    myMonthThumbControl.SetDates(myMonthThumbControl.m_nYear, myMonthThumbControl.m_nMonth, true);
                }
            }
            else if (30 == m_nColorButtonPressed)
            {
                // The stamp swatch changes before the search, so it updates even when no stamp has
                // focus.
                ColorPickerStamp.Background = new SolidColorBrush(theColor.TheColor);
                // Only stamps are searched here, not ArrayImages. The first focused stamp gets the
                // text colour.
                foreach (MyImageControl myImageControl in ArrayStamps)
                {
                    if (myImageControl.m_bHasFocus)
                    {
                        myImageControl.SetStampTextColor(theColor.TheColor);
                        break;
                    }
                }

            }
            else if (40 == m_nColorButtonPressed)
            {
                // Codes 40 and 41 apply to the first focused rectangle only. They set its fill or
                // its stroke.
                foreach (MyRectangleControl myRectangle in ArrayRectangles)
                {
                    if (myRectangle.m_bHasFocus)
                    {
                        myRectangle.SetBGColor(theColor.TheColor);
                        ColorPickerRectangleBackground1.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (41 == m_nColorButtonPressed)
            {
                foreach (MyRectangleControl myRectangle in ArrayRectangles)
                {
                    if (myRectangle.m_bHasFocus)
                    {
                        myRectangle.SetStrokeColor(theColor.TheColor);
                        ColorPickerRectangleBorder.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }

            }
            else if (50 == m_nColorButtonPressed)
            {
                // Codes 50 and 51 store one of the focused line's two colour fields. SetLineColor
                // is then called with no argument to apply it.
                foreach (MyLineControl myLine in ArrayLines)
                {
                    if (myLine.m_bHasFocus)
                    {
                        myLine.m_colorBackground1 = theColor.TheColor;
                        SetLineColor();
                        ColorPickerLinesBackground1.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (51 == m_nColorButtonPressed)
            {
                foreach (MyLineControl myLine in ArrayLines)
                {
                    if (myLine.m_bHasFocus)
                    {
                        myLine.m_colorBackground2 = theColor.TheColor;
                        SetLineColor();
                        ColorPickerLinesBackground2.Background = new SolidColorBrush(theColor.TheColor);
                        break;
                    }
                }
            }
            else if (52 == m_nColorButtonPressed)
            {
                // Code 52 stores the page border colour, then DrawBG_Border redraws the border
                // from that field.
                m_colorBG_Border = theColor.TheColor;
                DrawBG_Border();
                ColorPickerBG_Border.Background = new SolidColorBrush(m_colorBG_Border);
            }
            else if (61 == m_nColorButtonPressed)
            {

                // Codes 61–67 each write one day-name colour field on both grids. The field
                // suffixes _MO to _SO follow the codes in order.
                m_DateControl.m_colorDayNames_MO = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorDayNames_MO = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerDayNames_MO.Background = new SolidColorBrush(theColor.TheColor);

            }
            else if (62 == m_nColorButtonPressed)
            {

                // Code 62 writes the _DI day-name field.
                m_DateControl.m_colorDayNames_DI = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorDayNames_DI = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerDayNames_DI.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (63 == m_nColorButtonPressed)
            {
                // Code 63 writes the _MI day-name field.
                m_DateControl.m_colorDayNames_MI = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorDayNames_MI = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerDayNames_MI.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (64 == m_nColorButtonPressed)
            {
                // Code 64 writes the _DO day-name field.
                m_DateControl.m_colorDayNames_DO = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorDayNames_DO = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerDayNames_DO.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (65 == m_nColorButtonPressed)
            {
                // Code 65 writes the _FR day-name field.
                m_DateControl.m_colorDayNames_FR = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorDayNames_FR = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerDayNames_FR.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (66 == m_nColorButtonPressed)
            {
                // Code 66 writes the _SA day-name field.
                m_DateControl.m_colorDayNames_SA = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorDayNames_SA = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerDayNames_SA.Background = new SolidColorBrush(theColor.TheColor);
            }
            else if (67 == m_nColorButtonPressed)
            {
                // Code 67 writes the _SO day-name field.
                m_DateControl.m_colorDayNames_SO = theColor.TheColor;
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                m_DateControl02.m_colorDayNames_SO = theColor.TheColor;
                m_DateControl02.SetDates(m_nYear, m_nMonth, false);
                ColorPickerDayNames_SO.Background = new SolidColorBrush(theColor.TheColor);
            }

            else if (70 == m_nColorButtonPressed)
            {
                // The active day number comes from whichever date grid has focus, and
                // m_DateControl is checked first. The first grid uses a zero-based index, number -
                // 1. The second grid is also updated only for days after 15, at number - 16. For
                // example, day 20 sets index 19 on the first grid and index 4 on the second.
                int nActiveNumber = 0;
                // Focus on m_DateControl wins when both grids report focus.
                if (m_DateControl.m_bHasFocus)
                {
                    nActiveNumber = m_DateControl.m_ActiveDay.m_nNumber;
                }
                else if (m_DateControl02.m_bHasFocus)
                {
                    nActiveNumber = m_DateControl02.m_ActiveDay.m_nNumber;
                }
                // The first grid is always updated and redrawn, whichever grid gave the day
                // number.
                m_DateControl.SetDayColor(nActiveNumber - 1, theColor.TheColor);
                m_DateControl.SetDates(m_nYear, m_nMonth, false);
                if (nActiveNumber > 15)
                {
                    // Days 16 and later are also mapped onto the second grid. For example, day 16
                    // becomes index 0 there.
                    m_DateControl02.SetDayColor(nActiveNumber - 16, theColor.TheColor);
                    m_DateControl02.SetDates(m_nYear, m_nMonth, false);

                }
                // The per-day swatch shows the new colour after both grids are done.
                ColorPicker_THIS_Day.Background = new SolidColorBrush(theColor.TheColor);
            }
            // Selection handling is turned back on here in case a caller turned it off before
            // applying the colour.
            m_bHandleColorSelection = true;
            // Changes to the two page backgrounds (0 and 1) are not recorded as undo steps.
            if (!m_nColorButtonPressed.Equals((byte)0) && !m_nColorButtonPressed.Equals((byte)1))
            {
                // The undo step is saved after m_bHandleColorSelection is set again, and only for
                // codes other than 0 and 1.
                SaveUndoSettings(false);
            }
        }

        /// <summary>
        /// Applies the font the user picks from the list. A cleared selection (index -1), as set by
        /// ShowFontSelector, is ignored.
        /// </summary>
        private void SelectFont_ListBoxFonts_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Handling stops when the list does not exist or has no selection, which includes
                // the -1 that ShowFontSelector sets.
                if (SelectFont_ListBoxFonts == null || SelectFont_ListBoxFonts.SelectedIndex < 0)
                {
                    return;
                }
                // The list entries are ListBoxItems whose content is the font family name. That
                // name becomes the new font.
                FontFamily theFont = new FontFamily((SelectFont_ListBoxFonts.SelectedItem as ListBoxItem).Content.ToString());
                // The panel text is set here, and SetSelectedFont sets it again from the same
                // name.
                SelectFont_TextSelectedFont.Text = theFont.Source;
                // SetSelectedFont applies the name to the target chosen by m_nFontButtonPressed
                // and then saves an undo step.
                SetSelectedFont(theFont.Source);

            }
            catch (Exception ex)
            {
                // Errors from the cast, the font name or the apply step are reported under this
                // handler's name.
                AddError("SelectFont_ListBoxFonts_SelectionChanged", ex.Message);
            }
        }
    }
}
