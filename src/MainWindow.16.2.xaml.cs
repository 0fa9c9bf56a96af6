using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Designer
{
    public partial class MainWindow : Window
    {
        #region Methods
        // MonthThumb Methods
        private void ButtonMonthThumbLayout02_Click(object sender, RoutedEventArgs e)
        {
            DeactivateAllObjects();
            double dXposCorr = 2;
            double dYposCorr = 10;
            bool bIsPortrait = CanvasPage.Height > CanvasPage.Width;
            // Each thumb sits 7 units further right than the one before, starting at 2, so the Nth
            // thumb (0-based) gets X = 2 + 7·N: 2, 9, 16, 23 and so on.
            foreach (MyMonthThumbControl month in ArrayMonthThumbs)
            {
                // A null slot ends the loop, so only the leading, filled part of ArrayMonthThumbs
                // gets the layout; thumbs after a gap are skipped.
                if (month == null)
                    break;

                // Once any thumb is already in layout 2 the whole method returns early, before
                // UpdateControls and the undo save, so thumbs after it are left unchanged and no
                // undo entry is written.
                if (month.m_nLayout == 2)
                    return;

                // The shared numeric fields are set inside the loop to the same constants on every
                // pass, so they end up showing the layout defaults no matter how many thumbs there
                // are.
                UpDownMonthThumbDaysRows.Value = bIsPortrait ? 20 : 16;
                month.m_dRowHeightRel = bIsPortrait ? 20 : 16;
                month.SetRowHeight(month.m_dRowHeightRel);

                NumericSizeMonthThumbsTitle.Value = 22;
                month.m_dFontSizeTitelRel = 22;
                // Font sizes are stored as relative values and scaled by page height / 2000. For
                // example, a 1000-high page gives 0.5 · 22 = 11.
                month.m_dFontSizeTitel = (CanvasPage.Height / 2000) * month.m_dFontSizeTitelRel;

                NumericSizeMonthThumbsDayNames.Value = 22;
                month.m_dFontSizeDayNamesRel = 22;
                month.m_dFontSizeDayNames = (CanvasPage.Height / 2000) * month.m_dFontSizeDayNamesRel;

                NumericSizeMonthThumbsWorkingDays.Value = 22;
                month.m_dFontSizeWorkingDaysRel = 22;
                month.m_dFontSizeWorkingDays = (CanvasPage.Height / 2000) * month.m_dFontSizeWorkingDaysRel;

                UpDownMonthThumbDaysPosY.Value = dYposCorr;
                month.m_PosYRel = dYposCorr;
                month.SetPosY(month.m_PosYRel);
                // Y only steps in portrait, by 4 per thumb from 10 (10, 14, 18...). In landscape
                // every thumb keeps Y = 10 and the thumbs form one row.
                if (bIsPortrait)
                    dYposCorr += 4;

                month.m_PosXRel = dXposCorr;
                month.SetPosX(month.m_PosXRel);
                dXposCorr += 7;

                month.m_nLayout = 2;
                // SetDates is called only after m_nLayout is switched, so it sees the new layout.
                month.SetDates(month.m_nYear, month.m_nMonth, false);
            }
            UpdateControls();
            SaveUndoSettings(false);
        }

        // Stamp Methods
        private void ButtonAddStamp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This flag holds off the ValueChanged handlers while the fields below are changed
                // from code. Otherwise the PosX nudge would move the stamp that still has focus.
                // The flag is cleared after the catch, so an exception cannot leave it set.
                m_bUpdateControlsRunning = true;
                int nStampIndex = 0;
                // The first collapsed stamp is the next free slot. If none is collapsed, the index
                // ends at the array length and GetValue throws, which the catch reports.
                foreach (MyImageControl stamp in ArrayStamps)
                {
                    if (stamp.Visibility == Visibility.Collapsed)
                        break;

                    nStampIndex++;
                }
                DeactivateAllObjects();
                // Index 19 is the last slot being filled, so the add button is hidden after this
                // one.
                if (nStampIndex == 19)
                    ButtonAddStamp.Visibility = Visibility.Hidden;

                if ((MyImageControl)ArrayStamps.GetValue(nStampIndex) != null)
                {
                    MyImageControl Stamp = (MyImageControl)ArrayStamps.GetValue(nStampIndex);
                    Stamp.Visibility = Visibility.Visible;
                    Stamp.m_bHasFocus = true;

                    Stamp.ShowStamp(true);
                    // The page width is set before SetStampText and SetWidth, which come after it,
                    // presumably because the stamp's sizing depends on it.
                    Stamp.m_dCanvasPageWidth = CanvasPage.Width;
                    Stamp.SetStampText((ComboStampText.SelectedItem as ComboBoxItem).Content.ToString(), (ComboStampText.SelectedItem as ComboBoxItem).Tag.ToString());


                    Stamp.SetWidth(Convert.ToDouble(UpDownStampWidth.Value));

                    // Every stamp after the first is shifted 1 percent left, or right when X is
                    // already 1 or below, so a new stamp does not sit exactly on the previous one.
                    if (!nStampIndex.Equals(0))
                    {
                        if (UpDownStampPosX.Value > 1)
                            UpDownStampPosX.Value -= 1;
                        else
                            UpDownStampPosX.Value += 1;
                    }
                    Stamp.m_PosXRel = Convert.ToDouble(UpDownStampPosX.Value);
                    // The position is stored both as a percentage of the page and in pixels. For
                    // example, 25 % of an 800-wide page gives Left = 200.
                    Stamp.m_PosX = (CanvasPage.Width * Convert.ToDouble(UpDownStampPosX.Value)) / 100;
                    Canvas.SetLeft(Stamp, Stamp.m_PosX);

                    Stamp.m_PosYRel = Convert.ToDouble(UpDownStampPosY.Value);
                    Stamp.m_PosY = (CanvasPage.Height * Convert.ToDouble(UpDownStampPosY.Value)) / 100;
                    Canvas.SetTop(Stamp, Stamp.m_PosY);

                    Stamp.SetProjectionZ(Convert.ToDouble(UpDownStampRotationZ.Value), true);

                    SolidColorBrush scb = (SolidColorBrush)ColorPickerStamp.Background;
                    Stamp.SetStampTextColor(scb.Color);
                    Stamp.ShowMirror(false, true);
                    // A new object is brought to the front so it is not hidden behind earlier
                    // ones.
                    BringObject2Front(Stamp.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + Stamp.m_nZIndex;
                }
                UpdateActivation(true);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ButtonAddStamp_Click", ex.Message);
            }
            m_bUpdateControlsRunning = false;
        }

        private void UpDownStampWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Every field handler does nothing while the window is being built, while updates are
            // off, or while code is writing the fields (m_bUpdateControlsRunning). This keeps
            // programmatic changes from being applied again or saved as undo steps.
            if (CanvasPage == null || UpDownStampWidth == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            // A cleared field gives a null NewValue. The old value is written back and nothing is
            // applied.
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownStampWidth.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                // Only the first focused stamp is changed. The loop then stops, so each edit makes
                // one undo entry.
                foreach (MyImageControl stamp in ArrayStamps)
                {
                    if (stamp.m_bHasFocus == true)
                    {
                        stamp.SetWidth(Convert.ToDouble(UpDownStampWidth.Value));
                        // Already guarded at the top; this check is always true here.
                        if (!m_bUpdateControlsRunning)
                            UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownStampWidth_ValueChanged", ex.Message);
            }
        }

        private void UpDownStampPosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownStampPosX == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownStampPosX.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyImageControl stamp in ArrayStamps)
                {
                    if (stamp.m_bHasFocus == true)
                    {
                        // While the stamp is being dragged the drag owns the position, so field
                        // changes are ignored and nothing is saved for undo.
                        if (stamp.m_bIsDragging)
                            return;

                        stamp.m_PosXRel = Convert.ToDouble(UpDownStampPosX.Value);
                        stamp.m_PosX = (CanvasPage.Width * Convert.ToDouble(UpDownStampPosX.Value)) / 100;
                        Canvas.SetLeft(stamp, stamp.m_PosX);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownStampPosX_ValueChanged", ex.Message);
            }
        }

        private void UpDownStampPosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownStampPosY == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownStampPosY.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyImageControl stamp in ArrayStamps)
                {
                    if (stamp.m_bHasFocus == true)
                    {
                        if (stamp.m_bIsDragging)
                            return;

                        stamp.m_PosYRel = Convert.ToDouble(UpDownStampPosY.Value);
                        stamp.m_PosY = (CanvasPage.Height * Convert.ToDouble(UpDownStampPosY.Value)) / 100;
                        Canvas.SetTop(stamp, stamp.m_PosY);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownStampPosY_ValueChanged", ex.Message);
            }
        }

        private void UpDownStampRotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownStampRotationZ == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownStampRotationZ.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl stamp in ArrayStamps)
                {
                    if (stamp.m_bHasFocus == true)
                    {
                        stamp.SetProjectionZ(Convert.ToDouble(UpDownStampRotationZ.Value), true);
                        // Rotation changes are saved for undo, but UpdateControls is not called as
                        // it is for size and position.
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownStampRotationZ_ValueChanged", ex.Message);
            }
        }

        private void ColorPickerStamp_Click(object sender, RoutedEventArgs e)
        {
            // 30 marks the stamp colour button, so the colour dialog's result is applied to
            // stamps. The value must match the one the colour handler checks.
            m_nColorButtonPressed = 30;
            SolidColorBrush scb = (SolidColorBrush)ColorPickerStamp.Background;
            SetSelectedColor(scb.Color);
        }

        private void ComboStampText_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (MyImageControl stamp in ArrayStamps)
            {
                // The guard runs inside the loop, so a null first element ends the handler before
                // any later stamp is looked at.
                if (stamp == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                    return;

                // The combo box takes the chosen font before the focus check, so it shows that
                // font even when no stamp has focus.
                ComboStampText.FontFamily = new FontFamily((ComboStampText.SelectedItem as ComboBoxItem).Tag.ToString());
                if (stamp.m_bHasFocus == true)
                {
                    stamp.SetStampText((ComboStampText.SelectedItem as ComboBoxItem).Content.ToString(), (ComboStampText.SelectedItem as ComboBoxItem).Tag.ToString());
                    SaveUndoSettings(false);
                    return;
                }
            }
        }

        // ClipArt Methods
        private void ButtonAddClipArt_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This is the same add sequence as for stamps: suppress the field handlers, take
                // the first collapsed slot, and hide the button when slot 19 is used.
                m_bUpdateControlsRunning = true;
                int nClipArtIndex = 0;
                foreach (MyClipArtControl clipart in ArrayClipArts)
                {
                    if (clipart.Visibility == Visibility.Collapsed)
                        break;
                    nClipArtIndex++;
                }
                DeactivateAllObjects();
                if (nClipArtIndex == 19)
                    ButtonAddClipArt.Visibility = Visibility.Hidden;
                if ((MyClipArtControl)ArrayClipArts.GetValue(nClipArtIndex) != null)
                {
                    MyClipArtControl ClipArt = (MyClipArtControl)ArrayClipArts.GetValue(nClipArtIndex);
                    ClipArt.Visibility = Visibility.Visible;
                    ClipArt.m_bHasFocus = true;

                    string selection = (ComboClips_Selection.SelectedItem as ComboBoxItem).Content.ToString();
                    // The animals list is the fallback when the category text matches none of the
                    // cases below. The case strings must match the category items exactly.
                    MyClipArtControl SelectedItem = (MyClipArtControl)ComboClips_Animals.SelectedItem;
                    switch (selection)
                    {
                        case "Liebe":
                            SelectedItem = (MyClipArtControl)ComboClips_Love.SelectedItem;
                            break;
                        case "Ostern":
                            SelectedItem = (MyClipArtControl)ComboClips_Easter.SelectedItem;
                            break;
                        case "Pflanzen":
                            SelectedItem = (MyClipArtControl)ComboClips_Plant.SelectedItem;
                            break;
                        case "Schule":
                            SelectedItem = (MyClipArtControl)ComboClips_School.SelectedItem;
                            break;
                        case "Tiere":
                            SelectedItem = (MyClipArtControl)ComboClips_Animals.SelectedItem;
                            break;
                        case "Weihnachten":
                            SelectedItem = (MyClipArtControl)ComboClips_Christmas.SelectedItem;
                            break;
                    }

                    // If the chosen category list has no selection, SelectedItem is null here; the
                    // catch reports the error and the flag is still reset.
                    ClipArt.SetContent(SelectedItem.m_strContent);
                    ClipArt.m_dCanvasPageWidth = CanvasPage.Width;

                    ClipArt.SetWidth(Convert.ToDouble(UpDownClipArtWidth.Value));

                    if (!nClipArtIndex.Equals(0))
                    {
                        if (UpDownClipArtPosX.Value > 1)
                            UpDownClipArtPosX.Value -= 1;
                        else
                            UpDownClipArtPosX.Value += 1;
                    }
                    ClipArt.m_PosXRel = Convert.ToDouble(UpDownClipArtPosX.Value);
                    ClipArt.m_PosX = (CanvasPage.Width * Convert.ToDouble(UpDownClipArtPosX.Value)) / 100;
                    Canvas.SetLeft(ClipArt, ClipArt.m_PosX);

                    ClipArt.m_PosYRel = Convert.ToDouble(UpDownClipArtPosY.Value);
                    ClipArt.m_PosY = (CanvasPage.Height * Convert.ToDouble(UpDownClipArtPosY.Value)) / 100;
                    Canvas.SetTop(ClipArt, ClipArt.m_PosY);

                    ClipArt.SetProjectionZ(Convert.ToDouble(UpDownClipArtRotationZ.Value));
                    BringObject2Front(ClipArt.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + ClipArt.m_nZIndex;
                }
                UpdateActivation(true);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ButtonAddClipArt_Click", ex.Message);
            }
            m_bUpdateControlsRunning = false;
        }

        private void UpDownClipArtWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownClipArtWidth == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownClipArtWidth.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyClipArtControl ca in ArrayClipArts)
                {
                    if (ca.m_bHasFocus == true)
                    {
                        // Unlike the stamp handler, the relative width is stored here before
                        // SetWidth.
                        ca.m_WidthRel = Convert.ToDouble(UpDownClipArtWidth.Value);
                        ca.SetWidth(Convert.ToDouble(UpDownClipArtWidth.Value));
                        if (!m_bUpdateControlsRunning)
                            UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownClipArtWidth_ValueChanged", ex.Message);
            }
        }

        private void UpDownClipArtPosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownClipArtPosX == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownClipArtPosX.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyClipArtControl ca in ArrayClipArts)
                {
                    if (ca.m_bHasFocus == true)
                    {
                        if (ca.m_bIsDragging)
                            return;

                        ca.m_PosXRel = Convert.ToDouble(UpDownClipArtPosX.Value);
                        ca.m_PosX = (CanvasPage.Width * Convert.ToDouble(UpDownClipArtPosX.Value)) / 100;
                        Canvas.SetLeft(ca, ca.m_PosX);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownClipArtPosX_ValueChanged", ex.Message);
            }
        }

        private void UpDownClipArtPosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownClipArtPosY == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownClipArtPosY.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyClipArtControl ca in ArrayClipArts)
                {
                    if (ca.m_bHasFocus == true)
                    {
                        if (ca.m_bIsDragging)
                            return;

                        ca.m_PosYRel = Convert.ToDouble(UpDownClipArtPosY.Value);
                        ca.m_PosY = (CanvasPage.Height * Convert.ToDouble(UpDownClipArtPosY.Value)) / 100;
                        Canvas.SetTop(ca, ca.m_PosY);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownClipArtPosY_ValueChanged", ex.Message);
            }
        }

        private void UpDownClipArtRotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownClipArtRotationZ == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownClipArtRotationZ.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyClipArtControl ca in ArrayClipArts)
                {
                    if (ca.m_bHasFocus == true)
                    {
                        ca.SetProjectionZ(Convert.ToDouble(UpDownClipArtRotationZ.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownClipArtRotationZ_ValueChanged", ex.Message);
            }
        }

        private void ComboClips_Selection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This also waits for m_bInitReady, so selection events fired while the combo boxes
            // are being filled are ignored.
            if (CanvasPage == null || !m_bUpdateControls || !m_bInitReady || m_bUpdateControlsRunning)
                return;

            try
            {
                string selection = (ComboClips_Selection.SelectedItem as ComboBoxItem).Content.ToString();
                // Exactly one category list is visible at a time, matched by its category text.
                ComboClips_Love.Visibility = selection.Equals("Liebe") ? Visibility.Visible : Visibility.Collapsed;
                ComboClips_Easter.Visibility = selection.Equals("Ostern") ? Visibility.Visible : Visibility.Collapsed;
                ComboClips_Plant.Visibility = selection.Equals("Pflanzen") ? Visibility.Visible : Visibility.Collapsed;
                ComboClips_School.Visibility = selection.Equals("Schule") ? Visibility.Visible : Visibility.Collapsed;
                ComboClips_Animals.Visibility = selection.Equals("Tiere") ? Visibility.Visible : Visibility.Collapsed;
                ComboClips_Christmas.Visibility = selection.Equals("Weihnachten") ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                AddError("ComboClips_Selection_SelectionChanged", ex.Message);
            }
        }

        private void ComboClips_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CanvasPage == null || !m_bUpdateControls || !m_bInitReady || m_bUpdateControlsRunning)
                return;

            try
            {
                // The sender is whichever category list changed, so one handler serves all six
                // lists. It only swaps the content of the focused clip art and keeps its position,
                // size and rotation.
                string strClipArt = ((MyClipArtControl)((ComboBox)sender).SelectedItem).m_strContent;
                foreach (MyClipArtControl clipart in ArrayClipArts)
                {
                    if (clipart.m_bHasFocus == true)
                    {
                        clipart.SetContent(strClipArt);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("ComboClips_SelectionChanged", ex.Message);
            }
        }
        #endregion
    }
}
