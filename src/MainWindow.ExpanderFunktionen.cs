/*
 * Handles the side panel of the window's designer: the checkboxes that choose which settings to
 * apply, and the accordion of tool expanders, each tied to one kind of page object (photos, texts,
 * dates, month thumbnails, stamps, cliparts, rectangles, lines). Opening one tool expander closes
 * the others and clears the m_bHasFocus flag of every object outside its kind. If no object of its
 * own kind has focus, it gives focus to one, then calls UpdateActivation(false) when
 * m_bUpdateControls is set. The date and page combo handlers share the m_bHandleDateSelection
 * flag: when it is true they save the current settings to XML before loading the newly chosen date
 * or page. PageBack_Click steps these combos back by one, with rules that depend on
 * m_nProductType.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Threading;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Management;

using System.ComponentModel.DataAnnotations;
using Xceed.Wpf.Toolkit;

using ThreadingTimer = System.Threading.Timer;
using UI_Visibility = System.Windows.Visibility;

namespace Designer
{
    public partial class MainWindow : Window
    {

        #region Apply Settings Funktionen

        /// <summary> 
        /// Funktion zur Anpassung der ApplyButton-Sichtbarkeit 
        /// </summary>
        private void UpdateApplyButton()
        {

            // IsChecked is a nullable bool, so "== false" holds only for an explicit false. The
            // button is hidden only when all seven boxes are plainly unchecked; a box in the
            // indeterminate (null) state counts as selected and keeps the button visible.
            if (CheckApply_Background.IsChecked == false && CheckApply_DataMatrix.IsChecked == false
                && CheckApply_Images.IsChecked == false && CheckApply_TextBox.IsChecked == false
                && CheckApply_Rectangles.IsChecked == false && CheckApply_Lines.IsChecked == false
                && CheckApply_MonthThumbs.IsChecked == false)
            {
                ButtonApplySettings.Visibility = Visibility.Collapsed;
            }
            else
            {
                ButtonApplySettings.Visibility = Visibility.Visible;
            }

        }

        /// <summary> 
        /// Event-Handler für Checkbox "CheckApply_Background"
        /// </summary>
        private void CheckApply_Background_Click(object sender, RoutedEventArgs e)
        {

            // This handler and the next two do nothing but refresh the apply button. Each checkbox
            // handler has to call UpdateApplyButton, since nothing else recomputes the button's
            // visibility when a box is toggled.
            UpdateApplyButton();

        }

        /// <summary> 
        /// Event-Handler für Checkbox "CheckApply_DataMatrix"
        /// </summary>
        private void CheckApply_DataMatrix_Click(object sender, RoutedEventArgs e)
        {

            UpdateApplyButton();

        }

        /// <summary> 
        /// Event-Handler für Checkbox "CheckApply_MonthThumbs"
        /// </summary>
        private void CheckApply_MonthThumbs_Click(object sender, RoutedEventArgs e)
        {

            UpdateApplyButton();

        }

        /// <summary> 
        /// Event-Handler für Checkbox "CheckApply_Images"
        /// </summary>
        private void CheckApply_Images_Click(object sender, RoutedEventArgs e)
        {

            UpdateApplyButton();

            // "== true" is false for both false and null, so the extra image options are shown
            // only while the box is definitely checked and hidden in the indeterminate state.
            if (CheckApply_Images.IsChecked == true)
            {
                CheckApply_Images_Content.Visibility = Visibility.Visible;
            }
            else
            {
                CheckApply_Images_Content.Visibility = Visibility.Collapsed;
            }

        }

        /// <summary> 
        /// Event-Handler für Checkbox "CheckApply_Rectangles"
        /// </summary>
        private void CheckApply_Rectangles_Click(object sender, RoutedEventArgs e)
        {

            UpdateApplyButton();

        }

        /// <summary> 
        /// Event-Handler für Checkbox "CheckApply_Lines"
        /// </summary>
        private void CheckApply_Lines_Click(object sender, RoutedEventArgs e)
        {

            UpdateApplyButton();

        }

        /// <summary> 
        /// Event-Handler für Checkbox "CheckApply_TextBox"
        /// </summary>
        private void CheckApply_TextBox_Click(object sender, RoutedEventArgs e)
        {

            UpdateApplyButton();

            // Whether the sub-option may be offered depends on the currently focused text object.
            // With no focused text, this stays false and the option follows the checkbox alone.
            bool bIsFreeDays = false;

            // The first text control with m_bHasFocus decides the outcome; the break stops the
            // loop there, so any later focused text is ignored.
            foreach (MyTextControl objTextControl in ArrayTexts)
            {
                if (objTextControl.m_bHasFocus == true)
                {
                    bIsFreeDays = objTextControl.m_bIsFreeDaysTextField;
                    break;
                }
            }

            // The content sub-option is collapsed either when the focused text is a free-days
            // field or when the main checkbox is not checked. It is shown only for an ordinary
            // text with the box checked.
            if (bIsFreeDays == true || CheckApply_TextBox.IsChecked == false)
            {
                CheckApply_TextBox_Content.Visibility = Visibility.Collapsed;
            }
            else
            {
                CheckApply_TextBox_Content.Visibility = Visibility.Visible;
            }

            // For a free-days field the option is also cleared, not just hidden. Otherwise a tick
            // set earlier would stay in effect while the user can no longer see it.
            if (bIsFreeDays == true)
            {
                CheckApply_TextBox_Content.IsChecked = false;
            }

        }

        #endregion


        #region Expander Funktionen

        /// <summary>
        /// Event-Handler für Expander "ExpanderFotos"
        /// </summary>
        private void ExpanderFotos_Expanded(object sender, RoutedEventArgs e)
        {

            // During window construction XAML can raise Expanded before every named expander field
            // has been assigned. Returning here avoids a NullReferenceException on the assignments
            // below. The same guard opens every tool expander handler.
            if (ExpanderFotos == null || ExpanderBackground == null || ExpanderText == null || ExpanderDays == null || ExpanderMonthThumbs == null || ExpanderStamps == null || ExpanderCliparts == null || ExpanderRectangles == null || ExpanderLines == null)
            {
                return; // workaround for bug: https://stackoverflow.com/questions/12992821/wpf-combobox-initialized-during-initializecomponent
            }

            // Full opacity marks the open expander. Setting IsExpanded to false on the others
            // fires their own Collapsed handlers, which dim them to 0.7, so only one tool section
            // stays open at a time.
            ExpanderFotos.Opacity = 1.0;
            ExpanderBackground.IsExpanded = false;
            ExpanderText.IsExpanded = false;
            ExpanderDays.IsExpanded = false;
            ExpanderMonthThumbs.IsExpanded = false;
            ExpanderStamps.IsExpanded = false;
            ExpanderCliparts.IsExpanded = false;
            ExpanderRectangles.IsExpanded = false;
            ExpanderLines.IsExpanded = false;
            ExpanderApplySettings.IsExpanded = false;

            // Clears focus on every object kind except photos. Afterwards only images can hold the
            // selection that UpdateActivation works from.
            foreach (MyRectangleControl objControl in ArrayRectangles)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyLineControl objControl in ArrayLines)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyTextControl objControl in ArrayTexts)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyMonthThumbControl objControl in ArrayMonthThumbs)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayStamps)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyClipArtControl objControl in ArrayClipArts)
            {
                objControl.m_bHasFocus = false;
            }

            // Both date controls lose focus as well, since they count as selectable objects just
            // like the array entries.
            m_DateControl.m_bHasFocus = false;
            m_DateControl02.m_bHasFocus = false;

            // Counts every image, hidden ones included, while noting whether any already has
            // focus. An existing selection is kept, so reopening the section does not move it.
            int ArrayImages_Count = 0;
            bool bImageActive = false;
            foreach (MyImageControl objImageControl in ArrayImages)
            {
                if (objImageControl.m_bHasFocus)
                {
                    bImageActive = true;
                }
                ArrayImages_Count++;
            }

            // Erstes Element aktiv setzen.
            if (ArrayImages_Count > 0 && bImageActive == false)
            {
                // Focus goes to the first visible image in array order. If images exist but none
                // is visible, the loop ends without focusing anything.
                foreach (MyImageControl objImageControl in ArrayImages)
                {
                    if (objImageControl.Visibility.Equals(Visibility.Visible))
                    {
                        objImageControl.m_bHasFocus = true;

                        // CheckImageBlitzer runs only when this handler assigns focus itself,
                        // right after the flag is set and before UpdateActivation.
                        CheckImageBlitzer();

                        break;
                    }
                }
            }

            // m_bUpdateControls decides whether the new focus state is pushed to the UI now. When
            // it is false, the flags are changed but nothing is refreshed.
            if (m_bUpdateControls == true) UpdateActivation(false);

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderFotos"
        /// </summary>
        private void ExpanderFotos_Collapsed(object sender, RoutedEventArgs e)
        {

            // Collapsed is a routed event, so it can also arrive from a nested expander while this
            // one stays open. The IsExpanded test keeps the opacity unchanged in that case, and
            // the null check covers calls made during construction.
            if (ExpanderFotos == null) return;
            if (ExpanderFotos.IsExpanded == false)
            {
                ExpanderFotos.Opacity = 0.7;
            }

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderImagesOnline"
        /// </summary>
        private void ExpanderImagesOnline_Expanded(object sender, RoutedEventArgs e)
        {

            // Only refreshes the online image controls. This section takes no part in the
            // accordion and focus handling below.
            UpdateControlsImagesOnline();

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderText"
        /// </summary>
        private void ExpanderText_Expanded(object sender, RoutedEventArgs e)
        {

            if (ExpanderFotos == null || ExpanderBackground == null || ExpanderText == null || ExpanderDays == null || ExpanderMonthThumbs == null || ExpanderStamps == null || ExpanderCliparts == null || ExpanderRectangles == null || ExpanderLines == null)
            {
                return; // workaround for bug: https://stackoverflow.com/questions/12992821/wpf-combobox-initialized-during-initializecomponent
            }

            // Same accordion step as for photos, here with the text section as the open one.
            ExpanderText.Opacity = 1.0;
            ExpanderBackground.IsExpanded = false;
            ExpanderFotos.IsExpanded = false;
            ExpanderDays.IsExpanded = false;
            ExpanderMonthThumbs.IsExpanded = false;
            ExpanderStamps.IsExpanded = false;
            ExpanderCliparts.IsExpanded = false;
            ExpanderRectangles.IsExpanded = false;
            ExpanderLines.IsExpanded = false;
            ExpanderApplySettings.IsExpanded = false;

            foreach (MyRectangleControl objControl in ArrayRectangles)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyLineControl objControl in ArrayLines)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayImages)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayStamps)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyClipArtControl objControl in ArrayClipArts)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyMonthThumbControl objControl in ArrayMonthThumbs)
            {
                objControl.m_bHasFocus = false;
            }

            m_DateControl.m_bHasFocus = false;
            m_DateControl02.m_bHasFocus = false;

            // Unlike the photo count, only visible texts are counted. Hidden texts also lose focus
            // here, so a hidden text with a stale flag cannot make bTextActive true. Example:
            // three texts, the focused one hidden and the other two visible, gives count 2 and
            // bTextActive false, so the first visible text gets focus.
            int ArrayTexts_Count = 0;
            bool bTextActive = false;
            foreach (MyTextControl objControl in ArrayTexts)
            {
                if (objControl.Visibility.Equals(Visibility.Visible))
                {
                    ArrayTexts_Count++;
                }
                else
                {
                    objControl.m_bHasFocus = false;
                }

                if (objControl.m_bHasFocus)
                {
                    bTextActive = true;
                }
            }

            // Erstes Element aktiv setzen.
            if (ArrayTexts_Count > 0 && bTextActive == false)
            {
                // Focus goes to the first visible text in array order. The count above guarantees
                // at least one exists.
                foreach (MyTextControl objControl in ArrayTexts)
                {
                    if (objControl.Visibility.Equals(Visibility.Visible))
                    {
                        objControl.m_bHasFocus = true;

                        break;
                    }
                }
            }

            // Applies the new text focus to the UI if control updating is switched on.
            if (m_bUpdateControls == true) UpdateActivation(false);

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderText"
        /// </summary>
        private void ExpanderText_Collapsed(object sender, RoutedEventArgs e)
        {

            if (ExpanderText == null) return;
            if (ExpanderText.IsExpanded == false)
            {
                ExpanderText.Opacity = 0.7;
            }

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderBackground"
        /// </summary>
        private void ExpanderBackground_Expanded(object sender, RoutedEventArgs e)
        {

            if (ExpanderFotos == null || ExpanderBackground == null || ExpanderText == null || ExpanderDays == null || ExpanderMonthThumbs == null || ExpanderStamps == null || ExpanderCliparts == null || ExpanderRectangles == null || ExpanderLines == null)
            {
                return; // workaround for bug: https://stackoverflow.com/questions/12992821/wpf-combobox-initialized-during-initializecomponent
            }

            // The background section clears focus on every object kind and, unlike the other
            // sections, assigns focus to nothing afterwards.
            ExpanderBackground.Opacity = 1.0;
            ExpanderText.IsExpanded = false;
            ExpanderFotos.IsExpanded = false;
            ExpanderDays.IsExpanded = false;
            ExpanderMonthThumbs.IsExpanded = false;
            ExpanderStamps.IsExpanded = false;
            ExpanderCliparts.IsExpanded = false;
            ExpanderRectangles.IsExpanded = false;
            ExpanderLines.IsExpanded = false;
            ExpanderApplySettings.IsExpanded = false;

            foreach (MyRectangleControl objControl in ArrayRectangles)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyLineControl objControl in ArrayLines)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayImages)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayStamps)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyClipArtControl objControl in ArrayClipArts)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyTextControl objControl in ArrayTexts)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyMonthThumbControl objControl in ArrayMonthThumbs)
            {
                // Only this loop skips null entries in ArrayMonthThumbs; the other handlers access
                // each element directly.
                if (objControl != null)
                {
                    objControl.m_bHasFocus = false;
                }
            }

            m_DateControl.m_bHasFocus = false;
            m_DateControl02.m_bHasFocus = false;

            // With all focus flags cleared, this refresh leaves no object active while the
            // background section is open.
            if (m_bUpdateControls == true) UpdateActivation(false);

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderBackground"
        /// </summary>
        private void ExpanderBackground_Collapsed(object sender, RoutedEventArgs e)
        {

            if (ExpanderBackground == null) return;
            if (ExpanderBackground.IsExpanded == false)
            {
                ExpanderBackground.Opacity = 0.7;
            }

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderDays"
        /// </summary>
        private void ExpanderDays_Expanded(object sender, RoutedEventArgs e)
        {

            if (ExpanderFotos == null || ExpanderBackground == null || ExpanderText == null || ExpanderDays == null || ExpanderMonthThumbs == null || ExpanderStamps == null || ExpanderCliparts == null || ExpanderRectangles == null || ExpanderLines == null)
            {
                return; // workaround for bug: https://stackoverflow.com/questions/12992821/wpf-combobox-initialized-during-initializecomponent
            }

            // The dates section gives focus to one of the two date controls instead of an array
            // entry.
            ExpanderDays.Opacity = 1.0;
            ExpanderText.IsExpanded = false;
            ExpanderFotos.IsExpanded = false;
            ExpanderBackground.IsExpanded = false;
            ExpanderMonthThumbs.IsExpanded = false;
            ExpanderStamps.IsExpanded = false;
            ExpanderCliparts.IsExpanded = false;
            ExpanderRectangles.IsExpanded = false;
            ExpanderLines.IsExpanded = false;
            ExpanderApplySettings.IsExpanded = false;

            foreach (MyRectangleControl objControl in ArrayRectangles)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyLineControl objControl in ArrayLines)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayImages)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayStamps)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyClipArtControl objControl in ArrayClipArts)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyTextControl objControl in ArrayTexts)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyMonthThumbControl objControl in ArrayMonthThumbs)
            {
                objControl.m_bHasFocus = false;
            }

            // PanelActiveDay is hidden each time this section opens.
            PanelActiveDay.Visibility = Visibility.Collapsed;

            // If m_DateControl02 already has focus, it keeps it. Only when neither date control is
            // focused does the first one get it, so exactly one ends up focused.
            if (m_DateControl.m_bHasFocus == false && m_DateControl02.m_bHasFocus == false)
            {
                m_DateControl.m_bHasFocus = true;
            }

            if (m_bUpdateControls == true) UpdateActivation(false);

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderDays"
        /// </summary>
        private void ExpanderDays_Collapsed(object sender, RoutedEventArgs e)
        {

            if (ExpanderDays == null) return;
            if (ExpanderDays.IsExpanded == false)
            {
                ExpanderDays.Opacity = 0.7;
            }

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderMonthThumbs"
        /// </summary>
        private void ExpanderMonthThumbs_Expanded(object sender, RoutedEventArgs e)
        {

            if (ExpanderFotos == null || ExpanderBackground == null || ExpanderText == null || ExpanderDays == null || ExpanderMonthThumbs == null || ExpanderStamps == null || ExpanderCliparts == null || ExpanderRectangles == null || ExpanderLines == null)
            {
                return; // workaround for bug: https://stackoverflow.com/questions/12992821/wpf-combobox-initialized-during-initializecomponent
            }

            // Same accordion step, with the month thumbnail section as the open one.
            ExpanderMonthThumbs.Opacity = 1.0;
            ExpanderBackground.IsExpanded = false;
            ExpanderFotos.IsExpanded = false;
            ExpanderDays.IsExpanded = false;
            ExpanderText.IsExpanded = false;
            ExpanderStamps.IsExpanded = false;
            ExpanderCliparts.IsExpanded = false;
            ExpanderRectangles.IsExpanded = false;
            ExpanderLines.IsExpanded = false;
            ExpanderApplySettings.IsExpanded = false;

            foreach (MyRectangleControl objControl in ArrayRectangles)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyLineControl objControl in ArrayLines)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayImages)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayStamps)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyClipArtControl objControl in ArrayClipArts)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyTextControl objControl in ArrayTexts)
            {
                objControl.m_bHasFocus = false;
            }

            m_DateControl.m_bHasFocus = false;
            m_DateControl02.m_bHasFocus = false;

            // Counts visible thumbnails and clears focus on hidden ones, as in the text section.
            // If none has focus afterwards, the element at index 0 of ArrayMonthThumbs is marked
            // focused.
            int ArrayMonthThumbs_Count = 0;
            bool bMonthThumbActive = false;
            foreach (MyMonthThumbControl objControl in ArrayMonthThumbs)
            {
                if (objControl.Visibility.Equals(Visibility.Visible))
                {
                    ArrayMonthThumbs_Count++;
                }
                else
                {
                    objControl.m_bHasFocus = false;
                }

                if (objControl.m_bHasFocus)
                {
                    bMonthThumbActive = true;
                }
            }

            // Erstes Element aktiv setzen.
            if (ArrayMonthThumbs_Count > 0 && bMonthThumbActive == false)
            {
                ((MyMonthThumbControl)ArrayMonthThumbs.GetValue(0)).m_bHasFocus = true;
            }

            // Applies the thumbnail focus to the UI if control updating is switched on.
            if (m_bUpdateControls == true) UpdateActivation(false);

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderMonthThumbs"
        /// </summary>
        private void ExpanderMonthThumbs_Collapsed(object sender, RoutedEventArgs e)
        {

            if (ExpanderMonthThumbs == null) return;
            if (ExpanderMonthThumbs.IsExpanded == false)
            {
                ExpanderMonthThumbs.Opacity = 0.7;
            }

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderStamps"
        /// </summary>
        private void ExpanderStamps_Expanded(object sender, RoutedEventArgs e)
        {

            if (ExpanderFotos == null || ExpanderBackground == null || ExpanderText == null || ExpanderDays == null || ExpanderMonthThumbs == null || ExpanderStamps == null || ExpanderCliparts == null || ExpanderRectangles == null || ExpanderLines == null)
            {
                return; // workaround for bug: https://stackoverflow.com/questions/12992821/wpf-combobox-initialized-during-initializecomponent
            }

            // Same accordion step, with the stamp section as the open one.
            ExpanderStamps.Opacity = 1.0;
            ExpanderFotos.IsExpanded = false;
            ExpanderBackground.IsExpanded = false;
            ExpanderText.IsExpanded = false;
            ExpanderDays.IsExpanded = false;
            ExpanderCliparts.IsExpanded = false;
            ExpanderMonthThumbs.IsExpanded = false;
            ExpanderRectangles.IsExpanded = false;
            ExpanderLines.IsExpanded = false;
            ExpanderApplySettings.IsExpanded = false;

            foreach (MyRectangleControl objControl in ArrayRectangles)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyLineControl objControl in ArrayLines)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayImages)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyTextControl objControl in ArrayTexts)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyClipArtControl objControl in ArrayClipArts)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyMonthThumbControl objControl in ArrayMonthThumbs)
            {
                objControl.m_bHasFocus = false;
            }

            m_DateControl.m_bHasFocus = false;
            m_DateControl02.m_bHasFocus = false;

            // AddStamps is called only while ComboStampText has no items. Once the combo holds
            // entries, later openings skip it.
            if (ComboStampText.Items.Count.Equals(0)) AddStamps();

            // Counts all stamps, hidden ones included, and keeps an existing stamp selection as it
            // is.
            int ArrayStamps_Count = 0;
            bool bImageActive = false;
            foreach (MyImageControl objImageControl in ArrayStamps)
            {
                if (objImageControl.m_bHasFocus)
                {
                    bImageActive = true;
                }
                ArrayStamps_Count++;
            }

            // Erstes Element aktiv setzen.
            if (ArrayStamps_Count > 0 && bImageActive == false)
            {
                // Focus goes to the first visible stamp. If none is visible, no stamp gets focus.
                foreach (MyImageControl objImageControl in ArrayStamps)
                {
                    if (objImageControl.Visibility.Equals(Visibility.Visible))
                    {
                        objImageControl.m_bHasFocus = true;

                        break; // Abbruch, da Stamp nur 1x eingefügt wird
                    }
                }
            }

            if (m_bUpdateControls == true) UpdateActivation(false);

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderStamps"
        /// </summary>
        private void ExpanderStamps_Collapsed(object sender, RoutedEventArgs e)
        {

            if (ExpanderStamps == null) return;
            if (ExpanderStamps.IsExpanded == false)
            {
                ExpanderStamps.Opacity = 0.7;
            }

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderCliparts"
        /// </summary>
        private void ExpanderCliparts_Expanded(object sender, RoutedEventArgs e)
        {

            if (ExpanderFotos == null || ExpanderBackground == null || ExpanderText == null || ExpanderDays == null || ExpanderMonthThumbs == null || ExpanderStamps == null || ExpanderCliparts == null || ExpanderRectangles == null || ExpanderLines == null)
            {
                return; // workaround for bug: https://stackoverflow.com/questions/12992821/wpf-combobox-initialized-during-initializecomponent
            }

            // Same accordion step, with the clipart section as the open one.
            ExpanderCliparts.Opacity = 1.0;
            ExpanderFotos.IsExpanded = false;
            ExpanderBackground.IsExpanded = false;
            ExpanderText.IsExpanded = false;
            ExpanderDays.IsExpanded = false;
            ExpanderStamps.IsExpanded = false;
            ExpanderMonthThumbs.IsExpanded = false;
            ExpanderRectangles.IsExpanded = false;
            ExpanderLines.IsExpanded = false;
            ExpanderApplySettings.IsExpanded = false;

            foreach (MyRectangleControl objControl in ArrayRectangles)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyLineControl objControl in ArrayLines)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayImages)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyTextControl objControl in ArrayTexts)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayStamps)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyMonthThumbControl objControl in ArrayMonthThumbs)
            {
                objControl.m_bHasFocus = false;
            }

            m_DateControl.m_bHasFocus = false;
            m_DateControl02.m_bHasFocus = false;

            // Counts all cliparts and keeps an existing selection. Otherwise focus goes to the
            // first visible clipart, or to none if all are hidden.
            int ArrayClipArts_Count = 0;
            bool bImageActive = false;
            foreach (MyClipArtControl objImageControl in ArrayClipArts)
            {
                if (objImageControl.m_bHasFocus)
                {
                    bImageActive = true;
                }
                ArrayClipArts_Count++;
            }

            // Erstes Element aktiv setzen.
            if (ArrayClipArts_Count > 0 && bImageActive == false)
            {
                foreach (MyClipArtControl objImageControl in ArrayClipArts)
                {
                    if (objImageControl.Visibility.Equals(Visibility.Visible))
                    {
                        objImageControl.m_bHasFocus = true;

                        break; // Abbruch, da Image only 1-fach eingefügt werden darf
                    }
                }
            }

            if (m_bUpdateControls == true) UpdateActivation(false);

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderCliparts"
        /// </summary>
        private void ExpanderCliparts_Collapsed(object sender, RoutedEventArgs e)
        {

            // Sets the dimmed opacity with no null or IsExpanded check, unlike the other Collapsed
            // handlers.
            ExpanderCliparts.Opacity = 0.7;

        }

        /// <summary>
        /// Event-Handler für Expander "OClips_SearchOptions"
        /// </summary>
        private void OClips_SearchOptions_Expanded(object sender, RoutedEventArgs e)
        {
            // Marking the routed Expanded event handled stops it from bubbling on to handlers on
            // enclosing elements. An enclosing tool expander's handler would otherwise collapse
            // its sibling sections and reset object focus.
            e.Handled = true;
        }

        /// <summary>
        /// Event-Handler für Expander "OClips_SearchOptions"
        /// </summary>
        private void OClips_SearchOptions_Collapsed(object sender, RoutedEventArgs e)
        {
            // Stops the Collapsed event in the same way, so an enclosing expander's Collapsed
            // handler does not react to this inner one.
            e.Handled = true;
        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderRectangles"
        /// </summary>
        private void ExpanderRectangles_Expanded(object sender, RoutedEventArgs e)
        {

            if (ExpanderFotos == null || ExpanderBackground == null || ExpanderText == null || ExpanderDays == null || ExpanderMonthThumbs == null || ExpanderStamps == null || ExpanderCliparts == null || ExpanderRectangles == null || ExpanderLines == null)
            {
                return; // workaround for bug: https://stackoverflow.com/questions/12992821/wpf-combobox-initialized-during-initializecomponent
            }

            // Same accordion step, with the rectangle section as the open one.
            ExpanderRectangles.Opacity = 1.0;
            ExpanderFotos.IsExpanded = false;
            ExpanderBackground.IsExpanded = false;
            ExpanderText.IsExpanded = false;
            ExpanderDays.IsExpanded = false;
            ExpanderMonthThumbs.IsExpanded = false;
            ExpanderStamps.IsExpanded = false;
            ExpanderCliparts.IsExpanded = false;
            ExpanderLines.IsExpanded = false;
            ExpanderApplySettings.IsExpanded = false;

            foreach (MyLineControl objControl in ArrayLines)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayImages)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyTextControl objControl in ArrayTexts)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyMonthThumbControl objControl in ArrayMonthThumbs)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayStamps)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyClipArtControl objControl in ArrayClipArts)
            {
                objControl.m_bHasFocus = false;
            }

            m_DateControl.m_bHasFocus = false;
            m_DateControl02.m_bHasFocus = false;

            // Counts all rectangles and keeps an existing selection. Otherwise focus goes to the
            // first visible rectangle, or to none if all are hidden.
            int ArrayRectangles_Count = 0;
            bool bRectActive = false;
            foreach (MyRectangleControl objControl in ArrayRectangles)
            {
                if (objControl.m_bHasFocus)
                {
                    bRectActive = true;
                }
                ArrayRectangles_Count++;
            }

            // Erstes Element aktiv setzen.
            if (ArrayRectangles_Count > 0 && bRectActive == false)
            {
                foreach (MyRectangleControl objControl in ArrayRectangles)
                {
                    if (objControl.Visibility.Equals(Visibility.Visible))
                    {
                        objControl.m_bHasFocus = true;

                        break;
                    }
                }
            }

            if (m_bUpdateControls == true) UpdateActivation(false);

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderRectangles"
        /// </summary>
        private void ExpanderRectangles_Collapsed(object sender, RoutedEventArgs e)
        {

            if (ExpanderRectangles == null) return;
            if (ExpanderRectangles.IsExpanded == false)
            {
                ExpanderRectangles.Opacity = 0.7;
            }

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderLines"
        /// </summary>
        private void ExpanderLines_Expanded(object sender, RoutedEventArgs e)
        {

            if (ExpanderFotos == null || ExpanderBackground == null || ExpanderText == null || ExpanderDays == null || ExpanderMonthThumbs == null || ExpanderStamps == null || ExpanderCliparts == null || ExpanderRectangles == null || ExpanderLines == null)
            {
                return; // workaround for bug: https://stackoverflow.com/questions/12992821/wpf-combobox-initialized-during-initializecomponent
            }

            // Same accordion step, with the line section as the open one.
            ExpanderLines.Opacity = 1.0;
            ExpanderFotos.IsExpanded = false;
            ExpanderBackground.IsExpanded = false;
            ExpanderText.IsExpanded = false;
            ExpanderDays.IsExpanded = false;
            ExpanderMonthThumbs.IsExpanded = false;
            ExpanderStamps.IsExpanded = false;
            ExpanderCliparts.IsExpanded = false;
            ExpanderRectangles.IsExpanded = false;
            ExpanderApplySettings.IsExpanded = false;

            foreach (MyRectangleControl objControl in ArrayRectangles)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayImages)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyTextControl objControl in ArrayTexts)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyMonthThumbControl objControl in ArrayMonthThumbs)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyImageControl objControl in ArrayStamps)
            {
                objControl.m_bHasFocus = false;
            }

            foreach (MyClipArtControl objControl in ArrayClipArts)
            {
                objControl.m_bHasFocus = false;
            }

            m_DateControl.m_bHasFocus = false;
            m_DateControl02.m_bHasFocus = false;

            // Counts all lines and keeps an existing selection. Otherwise focus goes to the first
            // visible line, or to none if all are hidden.
            int ArrayLines_Count = 0;
            bool bLineActive = false;
            foreach (MyLineControl objControl in ArrayLines)
            {
                if (objControl.m_bHasFocus)
                {
                    bLineActive = true;
                }
                ArrayLines_Count++;
            }

            // Erstes Element aktiv setzen.
            if (ArrayLines_Count > 0 && bLineActive == false)
            {
                foreach (MyLineControl objControl in ArrayLines)
                {
                    if (objControl.Visibility.Equals(Visibility.Visible))
                    {
                        objControl.m_bHasFocus = true;

                        break;
                    }
                }
            }

            if (m_bUpdateControls == true) UpdateActivation(false);

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderLines"
        /// </summary>
        private void ExpanderLines_Collapsed(object sender, RoutedEventArgs e)
        {

            if (ExpanderLines == null) return;
            if (ExpanderLines.IsExpanded == false)
            {
                ExpanderLines.Opacity = 0.7;
            }

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderApplySettings"
        /// </summary>
        private void ExpanderApplySettings_Expanded(object sender, RoutedEventArgs e)
        {

            // The guard checks only the six expanders that this handler collapses below.
            if (ExpanderFotos == null || ExpanderBackground == null || ExpanderText == null || ExpanderDays == null || ExpanderMonthThumbs == null || ExpanderStamps == null)
            {
                return; // workaround for bug: https://stackoverflow.com/questions/12992821/wpf-combobox-initialized-during-initializecomponent
            }

            // Collapses six sections and leaves every m_bHasFocus flag as it is. The object
            // selected before opening stays focused, which CheckApply_TextBox_Click depends on
            // when it looks for the focused text.
            ExpanderApplySettings.Opacity = 1.0;
            ExpanderBackground.IsExpanded = false;
            ExpanderFotos.IsExpanded = false;
            ExpanderDays.IsExpanded = false;
            ExpanderText.IsExpanded = false;
            ExpanderMonthThumbs.IsExpanded = false;
            ExpanderStamps.IsExpanded = false;

        }

        /// <summary>
        /// Event-Handler für Expander "ExpanderApplySettings"
        /// </summary>
        private void ExpanderApplySettings_Collapsed(object sender, RoutedEventArgs e)
        {

            // Dims the section; there is no IsExpanded check as in most other Collapsed handlers.
            ExpanderApplySettings.Opacity = 0.7;

        }

        /// <summary> 
        /// Event-Handler für Expander "ExpanderSmartGuides"
        /// </summary>
        private void ExpanderSmartGuides_Expanded(object sender, RoutedEventArgs e)
        {
            // Smart guides take no part in the accordion. Opening them changes only their own
            // opacity and leaves other sections and focus untouched.
            ExpanderSmartGuides.Opacity = 1.0;
        }

        /// <summary> 
        /// Event-Handler für Expander "ExpanderSmartGuides"
        /// </summary>
        private void ExpanderSmartGuides_Collapsed(object sender, RoutedEventArgs e)
        {
            // Dims the smart guides section when it closes.
            ExpanderSmartGuides.Opacity = 0.7;
        }

        #endregion

        #region Datums-Funktionen

        /// <summary>
        /// Linke Seitenvorschau an-/abschalten
        /// </summary>
        private void EnableSeitenwechsel(bool bValue)
        {

            // Disabling EditorLeft blocks the left page preview while a save-and-reload is
            // running; the callers switch it back on when they finish.
            EditorLeft.IsEnabled = bValue;

        }

        /// <summary>
        /// Event-Handler für Datumscombobox "ComboDay"
        /// </summary>
        private void ComboDay_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Ignores the change while the window is initializing, before a project is loaded,
            // while UpdateControls is setting combos, or during an upload. This keeps programmatic
            // changes from saving or reloading in the middle of those operations.
            if (m_bInitReady == false || m_bProjectLoaded == false || m_bUpdateControlsRunning == true || m_bUploadRunning == true)
            {
                return;
            }

            // m_bHandleDateSelection true means the change comes from the user, or from
            // PageBack_Click acting for the user. The current page's settings are then written to
            // the project XML before the new date replaces them.
            if (m_bHandleDateSelection == true)
            {
                EnableSeitenwechsel(false);
                SaveSettings2XML(m_strProjectName, false);
            }

            // Runs even when the save was skipped, so a change made while the flag is false still
            // loads the chosen date.
            Date_SelectionChanged(true);

            // Always re-enables the preview, including when this handler was entered from
            // PageBack_Click, which disabled it first.
            EnableSeitenwechsel(true);

        }

        /// <summary>
        /// Event-Handler für Datumscombobox "ComboMonth"
        /// </summary>
        private void ComboMonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Same guards and save-then-load order as the day combo.
            if (m_bInitReady == false || m_bProjectLoaded == false || m_bUpdateControlsRunning == true || m_bUploadRunning == true)
            {
                return;
            }

            if (m_bHandleDateSelection == true)
            {
                EnableSeitenwechsel(false);
                SaveSettings2XML(m_strProjectName, false);
            }

            Date_SelectionChanged(true);

            EnableSeitenwechsel(true);

        }

        /// <summary>
        /// Relevante Vorgänge bei Datumwechsel
        /// </summary>
        private void Year_SelectionChanged()
        {

            // Shared by the year combo handler. It uses the same guards as the day and month
            // combos.
            if (m_bInitReady == false || m_bProjectLoaded == false || m_bUpdateControlsRunning == true || m_bUploadRunning == true)
            {
                return;
            }

            // Unlike the day and month handlers, a year change with the flag false does nothing at
            // all, not even a reload. PageBack_Click relies on this when it moves the year first
            // and then chooses the month itself.
            if (m_bHandleDateSelection == false)
            {
                return;
            }

            if (m_bHandleDateSelection == true)
            {
                EnableSeitenwechsel(false);
                SaveSettings2XML(m_strProjectName, false);
            }

            Date_SelectionChanged(true);

            EnableSeitenwechsel(true);

            // For product type 4, the month list depends on the year, so it is rebuilt after the
            // reload, and the previous month position is kept if possible.
            if (m_nProductType.Equals((byte)4)) // Jahreszeitenplaner
            {
                // The index is read before AddMonthItems replaces the items, because the old
                // selection may not survive the rebuild.
                int nOldMonthValue = ComboMonth.SelectedIndex;

                AddMonthItems();
                // Example: with old index 3 and a new list of 5 items (Count - 1 = 4, which is at
                // least 3), index 3 is restored. With a new list of only 3 items (Count - 1 = 2),
                // index 1 is selected instead.
                if (ComboMonth.Items.Count - 1 >= nOldMonthValue)
                {
                    ComboMonth.SelectedIndex = nOldMonthValue;
                }
                else
                {
                    // Index 1 is used so that the first entry is not selected.
                    ComboMonth.SelectedIndex = 1; // erstes Element nicht auswählen
                }

                // Setting SelectedIndex can raise ComboMonth_SelectionChanged synchronously. This
                // explicit call makes sure the page for the final month selection is loaded either
                // way.
                Date_SelectionChanged(true);
            }

            // School holidays are updated after every handled year change, for every product type.
            SetSchoolHolidays();

        }

        /// <summary>
        /// Event-Handler für Datumscombobox "ComboYear"
        /// </summary>
        private void ComboYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Forwards to Year_SelectionChanged, which applies its own guards.
            Year_SelectionChanged();
        }

        /// <summary>
        /// Event-Handler für Datumscombobox "ComboPage"
        /// </summary>
        private void ComboPage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Same guards as the date combos.
            if (m_bInitReady == false || m_bProjectLoaded == false || m_bUpdateControlsRunning == true || m_bUploadRunning == true)
            {
                return;
            }
            
            if (m_bHandleDateSelection == true)
            {
                EnableSeitenwechsel(false);

                // All objects are deactivated before saving, so the stored settings do not carry
                // an active selection over to the next page.
                DeactivateAllObjects();

                SaveSettings2XML(m_strProjectName, false);
            }

            // Pages are passed one-based: SelectedIndex 0 loads page 1, and SelectedIndex 4 loads
            // page 5.
            GetPageCollage(ComboPage.SelectedIndex + 1);

            // Runs on every path that passes the guards, so the preview is never left disabled
            // after a page change.
            EnableSeitenwechsel(true);
        }

        /// <summary>
        /// Event-Handler für das Rückwärtsblättern
        /// </summary>
        private void PageBack_Click(object sender, RoutedEventArgs e)
        {

            // Only the initialization and project checks apply here; the upload and UpdateControls
            // guards take effect in the combo handlers that this method triggers.
            if (m_bInitReady == false || m_bProjectLoaded == false)
            {
                return;
            }

            // Nested combo handlers re-enable the preview on their own exit, so the preview can be
            // enabled again before this method finishes.
            EnableSeitenwechsel(false);

            // Defaults to 1. For product types 0 and 3 the switch value becomes the month index
            // selected after stepping back into the previous year: 12 for type 0 and 24 for type
            // 3.
            int nMonthBackValue = 1;

            switch (m_nProductType)
            {
                case 0:
                case 1:
                    nMonthBackValue = 12;
                    break;
                case 3:
                    nMonthBackValue = 24;
                    break;
                case 4:
                    // For product type 4 the step comes from m_nNumberOfWeeks, not from a fixed
                    // number.
                    nMonthBackValue = m_nNumberOfWeeks;
                    break;
                case 20:
                    nMonthBackValue = 19;
                    break;
                case 2: // Fotowochenkalender
                    break;
            }

            // Set before any combo is changed, so the month or day handler fired by the change
            // saves the current page first.
            m_bHandleDateSelection = true;

            // Product type 20 pages by day. This branch steps the day back while it is not at the
            // first entry, and the day handler then saves and reloads.
            if (m_nProductType.Equals((byte)20) && ComboDay.SelectedIndex > 0)
            {
                ComboDay.SelectedIndex--;
            }

            else if (m_nProductType.Equals((byte)10) && ComboPage.SelectedIndex > 0)
            {
                // Product type 10 pages through ComboPage. The thumbnail is saved, then the
                // previous page is loaded directly: ComboPage_SelectionChanged passes
                // SelectedIndex + 1 for the current page, so SelectedIndex alone is the page
                // before it. Example: SelectedIndex 2 is page 3, so page 2 is loaded.
                SaveThumbnailImage(false);
                GetPageCollage(ComboPage.SelectedIndex);
            }
            else if (m_nProductType.Equals((byte)20) == false && ComboMonth.SelectedIndex > 0)
            {
                // Every product type except 20 steps the month back while it is above index 0.
                // Product type 10 reaches this only when ComboPage is already at index 0.
                ComboMonth.SelectedIndex--;
            }

            else if (m_nProductType == 1)
            {
                // Reached only at month index 0 for product type 1, which offers no earlier page
                // to go to.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ewige Kalender haben vor dem Deckblatt keine weiteren Seiten.", "", MessageBoxButton.OK, MessageBoxImage.Information);
            }

            else if (m_nProductType == 20)
            {
                // Reached only at day index 0 for product type 20.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Countdown-Kalender haben vor dem Deckblatt keine weiteren Seiten.", "", MessageBoxButton.OK, MessageBoxImage.Information);
            }

            else if (m_nProductType.Equals((byte)4)) // Jahreszeitenplaner
            {
                // At the first month of product type 4, the year is stepped back, as long as an
                // earlier year exists.
                if (ComboYear.SelectedIndex > 0)
                {
                    // Cleared so that changing ComboYear makes Year_SelectionChanged return at
                    // once, without saving, reloading or rebuilding months.
                    m_bHandleDateSelection = false;

                    ComboYear.SelectedIndex--;

                    // The month list is rebuilt here for the new year. The flag is set again
                    // before the month is chosen, so that selection goes through the normal
                    // save-and-load path.
                    AddMonthItems();
                    m_bHandleDateSelection = true;
                    // Selects the last month of the previous year. Example: with 13 items after
                    // the rebuild, index 12 is selected.
                    ComboMonth.SelectedIndex = ComboMonth.Items.Count - 1;

                    // Called here because Year_SelectionChanged returned early and did not update
                    // the holidays.
                    SetSchoolHolidays();
                }
            }

            else if (m_nProductType == 0 || m_nProductType == 3)
            {
                // For product types 0 and 3 at the first month, the year is stepped back as long
                // as an earlier year exists. At the first year nothing changes.
                if (ComboYear.SelectedIndex > 0)
                {
                    // Suppresses Year_SelectionChanged in the same way as for type 4. The month
                    // list is not rebuilt for these types.
                    m_bHandleDateSelection = false;

                    ComboYear.SelectedIndex--;

                    m_bHandleDateSelection = true;
                    // Example: product type 0 at year index 2 and month index 0 ends at year index
                    // 1 and month index 12. The month handler saves the old page and loads this
                    // one.
                    ComboMonth.SelectedIndex = nMonthBackValue;

                    // Needed because the suppressed year handler did not run its own
                    // SetSchoolHolidays call.
                    SetSchoolHolidays();
                }
            }

            // Re-enables the preview on every path, including when no branch changed anything, for
            // example product type 2 at month index 0.
            EnableSeitenwechsel(true);

        }

        #endregion
    }
}
