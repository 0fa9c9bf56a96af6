/*
 * Moves, restacks, deletes and copies whichever object on the page canvas currently has focus.
 * Every handler finds its target the same way: it scans the collections of images, texts, month
 * thumbs, stamps, cliparts, rectangles and lines, plus the two date controls, for the entry whose
 * m_bHasFocus flag is set. Those flags, cleared together by DeactivateAllObjects, are the shared
 * state the handlers depend on. Stacking order is held in two places at once, the WPF Panel.ZIndex
 * and each object's m_nZIndex, and BringObject2Front and BringObject2Back rewrite both together.
 * Position and order changes end with SaveUndoSettings(false), while copying fills two member
 * clipboard objects, their flags and a file in isolated storage.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;


namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Moves the focused image horizontally when the X spinner changes. The spinner value is a
        /// percentage of the page width and is stored in m_PosXRel; m_PosX holds the pixel offset
        /// derived from it and used for Canvas.Left.
        /// </summary>
        private void UpDownImagePosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Returns early if the canvas or the spinner does not exist yet, if m_bUpdateControls
            // is off, or if m_bUpdateControlsRunning is set. The handler therefore acts only when
            // updates are enabled and no refresh is in progress.
            if (CanvasPage == null || UpDownImagePosX == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;


            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownImagePosX.Value = Convert.ToDouble(e.OldValue);
                return;
            }


            // Any exception from the scan or the refresh calls is caught here and logged through
            // AddError with this handler's name instead of being rethrown.
            try
            {
                foreach (MyImageControl OneImage in ArrayImages)
                {
                    // A null entry ends the whole handler, not only this iteration, so no image
                    // after it in ArrayImages is examined.
                    if (OneImage == null)
                        return;

                    // Only the first image with focus is changed; the break further down stops the
                    // scan after it.
                    if (OneImage.m_bHasFocus)
                    {
                        // While m_bIsDragging is set, the handler returns without touching the
                        // image, so the spinner value is not applied during a drag.
                        if (OneImage.m_bIsDragging)
                            return;

                        // m_PosXRel keeps the raw spinner percentage, independent of the page
                        // width; the pixel value below is derived from it.
                        OneImage.m_PosXRel = Convert.ToDouble(UpDownImagePosX.Value);
                        // Percentage to pixels: with a page width of 800 and a spinner value of
                        // 25, m_PosX becomes 800 * 25 / 100 = 200.
                        OneImage.m_PosX = CanvasPage.Width * Convert.ToDouble(UpDownImagePosX.Value) / 100;
                        Canvas.SetLeft(OneImage, OneImage.m_PosX);

                        // After the move, three steps run in this order for each accepted change:
                        // the controls are refreshed, an undo entry is recorded, and
                        // CheckImageBlitzer runs.
                        UpdateControls();
                        SaveUndoSettings(false);
                        CheckImageBlitzer();

                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                AddError("UpDownImagePosX_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Vertical counterpart of the X handler. The Y spinner percentage is applied against the
        /// page height and written to m_PosYRel, m_PosY and Canvas.Top. The same guards, the same
        /// reset on a null value and the same first-focused-image rule apply.
        /// </summary>
        private void UpDownImagePosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImagePosY == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;


            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownImagePosY.Value = Convert.ToDouble(e.OldValue);
                return;
            }


            try
            {
                foreach (MyImageControl OneImage in ArrayImages)
                {
                    // As in the X handler, a null entry stops the entire scan rather than being
                    // skipped.
                    if (OneImage == null)
                        return;

                    if (OneImage.m_bHasFocus)
                    {
                        // A dragged image is left alone here as well.
                        if (OneImage.m_bIsDragging)
                            return;

                        OneImage.m_PosYRel = Convert.ToDouble(UpDownImagePosY.Value);
                        // Example: a page height of 1000 and a value of 12.5 give m_PosY = 1000 *
                        // 12.5 / 100 = 125.
                        OneImage.m_PosY = CanvasPage.Height * Convert.ToDouble(UpDownImagePosY.Value) / 100;
                        Canvas.SetTop(OneImage, OneImage.m_PosY);

                        UpdateControls();
                        SaveUndoSettings(false);
                        CheckImageBlitzer();

                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are logged under this handler's own name so they can be told apart from
                // the X handler's.
                AddError("UpDownImagePosY_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// The horizontal centering checkbox moves nothing itself. It only runs the same refresh,
        /// undo-save and CheckImageBlitzer sequence that follows a position change.
        /// </summary>
        private void CheckImageCenterX_Click(object sender, RoutedEventArgs e)
        {
            UpdateControls();
            SaveUndoSettings(false);
            CheckImageBlitzer();
        }

        /// <summary>
        /// Same sequence for the vertical centering checkbox.
        /// </summary>
        private void CheckImageCenterY_Click(object sender, RoutedEventArgs e)
        {
            UpdateControls();
            SaveUndoSettings(false);
            CheckImageBlitzer();
        }

        /// <summary>
        /// Clears the focus flag on every object in every collection and on both date controls,
        /// calling UpdateActivation on each so the control can react to the cleared flag. Entries
        /// are dereferenced without a null check, so the collections are expected to hold no nulls
        /// when this runs.
        /// </summary>
        private void DeactivateAllObjects()
        {
            foreach (MyImageControl OneImage in ArrayImages)
            {
                OneImage.m_bHasFocus = false;
                OneImage.UpdateActivation();
            }

            foreach (MyTextControl OneText in ArrayTexts)
            {
                OneText.m_bHasFocus = false;
                OneText.UpdateActivation();
            }

            foreach (MyMonthThumbControl OneMonthThumb in ArrayMonthThumbs)
            {
                OneMonthThumb.m_bHasFocus = false;
                OneMonthThumb.UpdateActivation();
            }

            foreach (MyImageControl OneMonthStamp in ArrayStamps)
            {
                OneMonthStamp.m_bHasFocus = false;
                OneMonthStamp.UpdateActivation();
            }

            foreach (MyClipArtControl OneClipart in ArrayClipArts)
            {
                OneClipart.m_bHasFocus = false;
                OneClipart.UpdateActivation();
            }

            foreach (MyRectangleControl OneRectangle in ArrayRectangles)
            {
                OneRectangle.m_bHasFocus = false;
                OneRectangle.UpdateActivation();
            }
            foreach (MyLineControl oneLine in ArrayLines)
            {
                oneLine.m_bHasFocus = false;
                oneLine.UpdateActivation();
            }
            // The two date controls are single fields, not collection members, so they are reset
            // separately; both must already exist when this is called.
            m_DateControl.m_bHasFocus = false;
            m_DateControl.UpdateActivation();

            m_DateControl02.m_bHasFocus = false;
            m_DateControl02.UpdateActivation();
        }

        /// <summary>
        /// Returns the fixed sum 0 + 40 + 30 + 12 + 20 + 20 + 30 + 30 + 1 + 1 = 184, which
        /// BringObject2Front uses as the base for the top-most z-index.
        /// </summary>
        private int GetArrayUpperBound()
        {
            return (0 + 40 + 30 + 12 + 20+ 20 + 30 + 30 + 1 + 1);
        }

        /// <summary>
        /// Raises the focused object to the top of the stacking order. nOldZIndex is the focused
        /// object's current index. Every unfocused object at or above it drops by one to close the
        /// gap, and the focused object is set to 185. Example: with unfocused objects at 3 and 5
        /// and the focused one at 4, the 5 becomes 4, the 3 stays, and the focused object becomes
        /// 185.
        /// </summary>
        private void BringObject2Front(int nOldZIndex)
        {
            try
            {
                // 184 + 1 = 185. Every focused object in every collection receives this same
                // value.
                int nTempUpper = GetArrayUpperBound();
                nTempUpper++;

                int nOneZIndex = 0;

                foreach (MyImageControl OneImage in ArrayImages)
                {
                    if (OneImage.m_bHasFocus == false)
                    {
                        nOneZIndex = OneImage.m_nZIndex;
                        // The comparison is >=, so an unfocused object that shares nOldZIndex with
                        // the focused one also moves down by one.
                        if (nOneZIndex >= nOldZIndex)
                        {
                            // Panel.SetZIndex sets the rendering order, while m_nZIndex is the
                            // value these methods and the button handlers read back. Both are
                            // written together so they stay equal.
                            Panel.SetZIndex(OneImage, nOneZIndex - 1);
                            OneImage.m_nZIndex = nOneZIndex - 1;
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(OneImage, nTempUpper);
                        OneImage.m_nZIndex = nTempUpper;
                    }
                }
                // Texts, month thumbs, stamps, cliparts, rectangles and lines follow the identical
                // rule, so all object types share one z-index numbering.
                foreach (MyTextControl OneText in ArrayTexts)
                {
                    if (OneText.m_bHasFocus == false)
                    {
                        nOneZIndex = OneText.m_nZIndex;
                        if (nOneZIndex >= nOldZIndex)
                        {
                            Panel.SetZIndex(OneText, nOneZIndex - 1);
                            OneText.m_nZIndex = nOneZIndex - 1;
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(OneText, nTempUpper);
                        OneText.m_nZIndex = nTempUpper;
                    }
                }
                foreach (MyMonthThumbControl OneMonthThumb in ArrayMonthThumbs)
                {
                    if (OneMonthThumb.m_bHasFocus == false)
                    {
                        nOneZIndex = OneMonthThumb.m_nZIndex;
                        if (nOneZIndex >= nOldZIndex)
                        {
                            Panel.SetZIndex(OneMonthThumb, nOneZIndex - 1);
                            OneMonthThumb.m_nZIndex = nOneZIndex - 1;
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(OneMonthThumb, nTempUpper);
                        OneMonthThumb.m_nZIndex = nTempUpper;
                    }
                }
                foreach (MyImageControl OneMonthStamp in ArrayStamps)
                {
                    if (OneMonthStamp.m_bHasFocus == false)
                    {
                        nOneZIndex = OneMonthStamp.m_nZIndex;
                        if (nOneZIndex >= nOldZIndex)
                        {
                            Panel.SetZIndex(OneMonthStamp, nOneZIndex - 1);
                            OneMonthStamp.m_nZIndex = nOneZIndex - 1;
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(OneMonthStamp, nTempUpper);
                        OneMonthStamp.m_nZIndex = nTempUpper;
                    }
                }
                foreach (MyClipArtControl OneCliparts in ArrayClipArts)
                {
                    if (OneCliparts.m_bHasFocus == false)
                    {
                        nOneZIndex = OneCliparts.m_nZIndex;
                        if (nOneZIndex >= nOldZIndex)
                        {
                            Panel.SetZIndex(OneCliparts, nOneZIndex - 1);
                            OneCliparts.m_nZIndex = nOneZIndex - 1;
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(OneCliparts, nTempUpper);
                        OneCliparts.m_nZIndex = nTempUpper;
                    }
                }
                foreach (MyRectangleControl OneRectangle in ArrayRectangles)
                {
                    if (OneRectangle.m_bHasFocus == false)
                    {
                        nOneZIndex = OneRectangle.m_nZIndex;
                        if (nOneZIndex >= nOldZIndex)
                        {
                            Panel.SetZIndex(OneRectangle, nOneZIndex - 1);
                            OneRectangle.m_nZIndex = nOneZIndex - 1;
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(OneRectangle, nTempUpper);
                        OneRectangle.m_nZIndex = nTempUpper;
                    }
                }
                foreach (MyLineControl oneLine in ArrayLines)
                {
                    if (oneLine.m_bHasFocus == false)
                    {
                        nOneZIndex = oneLine.m_nZIndex;
                        if (nOneZIndex >= nOldZIndex)
                        {
                            Panel.SetZIndex(oneLine, nOneZIndex - 1);
                            oneLine.m_nZIndex = nOneZIndex - 1;
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(oneLine, nTempUpper);
                        oneLine.m_nZIndex = nTempUpper;
                    }
                }
                // Both date controls take part in the same renumbering as the collection objects,
                // so they can be raised or lowered like any other object.
                if (m_DateControl.m_bHasFocus == false)
                {
                    nOneZIndex = m_DateControl.m_nZIndex;
                    if (nOneZIndex >= nOldZIndex)
                    {
                        Panel.SetZIndex(m_DateControl, nOneZIndex - 1);
                        m_DateControl.m_nZIndex = nOneZIndex - 1;
                    }
                }
                else
                {
                    Panel.SetZIndex(m_DateControl, nTempUpper);
                    m_DateControl.m_nZIndex = nTempUpper;
                }

                if (m_DateControl02.m_bHasFocus == false)
                {
                    nOneZIndex = m_DateControl02.m_nZIndex;
                    if (nOneZIndex >= nOldZIndex)
                    {
                        Panel.SetZIndex(m_DateControl02, nOneZIndex - 1);
                        m_DateControl02.m_nZIndex = nOneZIndex - 1;
                    }
                }
                else
                {
                    Panel.SetZIndex(m_DateControl02, nTempUpper);
                    m_DateControl02.m_nZIndex = nTempUpper;
                }

                // CanvasBinding is set to 186, one above the raised object, so it stays above
                // everything this method reorders.
                nTempUpper++;
                Panel.SetZIndex(CanvasBinding, nTempUpper);

                // The new order is recorded as an undo step only if nothing earlier in the try
                // block threw.
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                // On failure, some objects may already have been renumbered, and no undo step is
                // saved.
                AddError("BringObject2Front", ex.Message);
            }
        }

        /// <summary>
        /// Sends the focused object to the bottom of the stacking order. It gets index 1, and every
        /// unfocused object below nOldZIndex rises by one. Example: unfocused objects at 1, 2, 3
        /// and 5 with the focused one at 4 become 2, 3, 4 and 5, and the focused object becomes 1.
        /// </summary>
        private void BringObject2Back(int nOldZIndex)
        {

            // 1 is the index given to the object sent to the back. Unfocused objects at 0 or below
            // are also raised by one, because the only check is less than nOldZIndex.
            int nStart = 1;

            try
            {
                int nOneZIndex = 0;

                foreach (MyImageControl OneImage in ArrayImages)
                {
                    if (OneImage.m_bHasFocus == false)
                    {
                        nOneZIndex = OneImage.m_nZIndex;
                        // The strict < leaves objects at or above the old index where they are,
                        // unlike the >= rule in BringObject2Front.
                        if (nOneZIndex < nOldZIndex)
                        {
                            Panel.SetZIndex(OneImage, nOneZIndex + 1);
                            OneImage.m_nZIndex = nOneZIndex + 1;
                        }
                    }
                    else
                    {
                        // The focused object takes the bottom value.
                        Panel.SetZIndex(OneImage, nStart);
                        OneImage.m_nZIndex = nStart;
                    }
                }

                // The same shift applies to texts and to every collection below, keeping one
                // shared numbering.
                foreach (MyTextControl OneText in ArrayTexts)
                {
                    if (OneText.m_bHasFocus == false)
                    {
                        nOneZIndex = OneText.m_nZIndex;
                        if (nOneZIndex < nOldZIndex)
                        {
                            Panel.SetZIndex(OneText, nOneZIndex + 1);
                            OneText.m_nZIndex = nOneZIndex + 1;
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(OneText, nStart);
                        OneText.m_nZIndex = nStart;
                    }
                }
                foreach (MyMonthThumbControl OneMonthThumb in ArrayMonthThumbs)
                {
                    if (OneMonthThumb.m_bHasFocus == false)
                    {
                        nOneZIndex = OneMonthThumb.m_nZIndex;
                        if (nOneZIndex < nOldZIndex)
                        {
                            Panel.SetZIndex(OneMonthThumb, nOneZIndex + 1);
                            OneMonthThumb.m_nZIndex = nOneZIndex + 1;
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(OneMonthThumb, nStart);
                        OneMonthThumb.m_nZIndex = nStart;
                    }
                }
                foreach (MyImageControl OneMonthStamp in ArrayStamps)
                {
                    if (OneMonthStamp.m_bHasFocus == false)
                    {
                        nOneZIndex = OneMonthStamp.m_nZIndex;
                        if (nOneZIndex < nOldZIndex)
                        {
                            Panel.SetZIndex(OneMonthStamp, nOneZIndex + 1);
                            OneMonthStamp.m_nZIndex = nOneZIndex + 1;
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(OneMonthStamp, nStart);
                        OneMonthStamp.m_nZIndex = nStart;
                    }
                }
                foreach (MyClipArtControl OneClipart in ArrayClipArts)
                {
                    if (OneClipart.m_bHasFocus == false)
                    {
                        nOneZIndex = OneClipart.m_nZIndex;
                        if (nOneZIndex < nOldZIndex)
                        {
                            Panel.SetZIndex(OneClipart, nOneZIndex + 1);
                            OneClipart.m_nZIndex = nOneZIndex + 1;
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(OneClipart, nStart);
                        OneClipart.m_nZIndex = nStart;
                    }
                }
                foreach (MyRectangleControl OneRectangle in ArrayRectangles)
                {
                    if (OneRectangle.m_bHasFocus == false)
                    {
                        nOneZIndex = OneRectangle.m_nZIndex;
                        if (nOneZIndex < nOldZIndex)
                        {
                            Panel.SetZIndex(OneRectangle, nOneZIndex + 1);
                            OneRectangle.m_nZIndex = nOneZIndex + 1;
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(OneRectangle, nStart);
                        OneRectangle.m_nZIndex = nStart;
                    }
                }
                foreach (MyLineControl oneLine in ArrayLines)
                {
                    if (oneLine.m_bHasFocus == false)
                    {
                        nOneZIndex = oneLine.m_nZIndex;
                        if (nOneZIndex < nOldZIndex)
                        {
                            Panel.SetZIndex(oneLine, nOneZIndex + 1);
                            oneLine.m_nZIndex = nOneZIndex + 1;
                        }
                    }
                    else
                    {
                        Panel.SetZIndex(oneLine, nStart);
                        oneLine.m_nZIndex = nStart;
                    }
                }
                // The date controls are shifted or sent back by the same rule.
                if (m_DateControl.m_bHasFocus == false)
                {
                    nOneZIndex = m_DateControl.m_nZIndex;
                    if (nOneZIndex < nOldZIndex)
                    {
                        Panel.SetZIndex(m_DateControl, nOneZIndex + 1);
                        m_DateControl.m_nZIndex = nOneZIndex + 1;
                    }
                }
                else
                {
                    Panel.SetZIndex(m_DateControl, nStart);
                    m_DateControl.m_nZIndex = nStart;
                }

                if (m_DateControl02.m_bHasFocus == false)
                {
                    nOneZIndex = m_DateControl02.m_nZIndex;
                    if (nOneZIndex < nOldZIndex)
                    {
                        Panel.SetZIndex(m_DateControl02, nOneZIndex + 1);
                        m_DateControl02.m_nZIndex = nOneZIndex + 1;
                    }
                }
                else
                {
                    Panel.SetZIndex(m_DateControl02, nStart);
                    m_DateControl02.m_nZIndex = nStart;
                }

                // CanvasBinding is not touched here. The highest raised value equals the focused
                // object's old index, so no index rises above the former maximum.
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("BringObject2Back", ex.Message);
            }
        }

        /// <summary>
        /// Raises the focused object. Each collection is scanned on its own, and break leaves only
        /// that collection's loop. A focused object in each collection, and each focused date
        /// control, is therefore raised in turn.
        /// </summary>
        private void ButtonObject2Front_Click(object sender, RoutedEventArgs e)
        {
            foreach (MyImageControl OneImage in ArrayImages)
            {
                if (OneImage.m_bHasFocus)
                {
                    BringObject2Front(OneImage.m_nZIndex);
                    // m_nZIndex is read after BringObject2Front has run, so the label normally
                    // shows the new top value, 185.
                    InfoObjectZIndex.Text = "Z-Index: " + OneImage.m_nZIndex.ToString();
                    break;
                }
            }

            // Later collections are still scanned after a hit in an earlier one.
            foreach (MyTextControl OneText in ArrayTexts)
            {
                if (OneText.m_bHasFocus)
                {
                    BringObject2Front(OneText.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + OneText.m_nZIndex.ToString();
                    break;
                }
            }
            foreach (MyMonthThumbControl OneMonthThumb in ArrayMonthThumbs)
            {
                if (OneMonthThumb.m_bHasFocus)
                {
                    BringObject2Front(OneMonthThumb.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + OneMonthThumb.m_nZIndex.ToString();
                    break;
                }
            }
            foreach (MyImageControl OneMonthStamp in ArrayStamps)
            {
                if (OneMonthStamp.m_bHasFocus)
                {
                    BringObject2Front(OneMonthStamp.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + OneMonthStamp.m_nZIndex.ToString();
                    break;
                }
            }
            foreach (MyClipArtControl OneClip in ArrayClipArts)
            {
                if (OneClip.m_bHasFocus)
                {
                    BringObject2Front(OneClip.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + OneClip.m_nZIndex.ToString();
                    break;
                }
            }
            foreach (MyRectangleControl OneRectangle in ArrayRectangles)
            {
                if (OneRectangle.m_bHasFocus)
                {
                    BringObject2Front(OneRectangle.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + OneRectangle.m_nZIndex.ToString();
                    break;
                }
            }
            foreach (MyLineControl oneLine in ArrayLines)
            {
                if (oneLine.m_bHasFocus)
                {
                    BringObject2Front(oneLine.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + oneLine.m_nZIndex.ToString();
                    break;
                }
            }
            // The date controls have no loop, so each is checked directly and needs no break.
            if (m_DateControl.m_bHasFocus)
            {
                BringObject2Front(m_DateControl.m_nZIndex);
                InfoObjectZIndex.Text = "Z-Index: " + m_DateControl.m_nZIndex.ToString();
            }

            if (m_DateControl02.m_bHasFocus)
            {
                BringObject2Front(m_DateControl02.m_nZIndex);
                InfoObjectZIndex.Text = "Z-Index: " + m_DateControl02.m_nZIndex.ToString();
            }
        }

        /// <summary>
        /// Sends the focused object to the back with the same per-collection scan as the raise
        /// handler. The label then normally shows 1.
        /// </summary>
        private void ButtonObject2Back_Click(object sender, RoutedEventArgs e)
        {
            foreach (MyImageControl OneImage in ArrayImages)
            {
                if (OneImage.m_bHasFocus)
                {
                    BringObject2Back(OneImage.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + OneImage.m_nZIndex.ToString();
                    break;
                }
            }

            // A hit in the image loop does not stop the text scan or the scans after it.
            foreach (MyTextControl OneText in ArrayTexts)
            {
                if (OneText.m_bHasFocus)
                {
                    BringObject2Back(OneText.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + OneText.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyMonthThumbControl OneMonthImage in ArrayMonthThumbs)
            {
                if (OneMonthImage.m_bHasFocus)
                {
                    BringObject2Back(OneMonthImage.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + OneMonthImage.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyImageControl OneMonthStamp in ArrayStamps)
            {
                if (OneMonthStamp.m_bHasFocus)
                {
                    BringObject2Back(OneMonthStamp.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + OneMonthStamp.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyClipArtControl OneClipart in ArrayClipArts)
            {
                if (OneClipart.m_bHasFocus)
                {
                    BringObject2Back(OneClipart.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + OneClipart.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyRectangleControl OneRectangle in ArrayRectangles)
            {
                if (OneRectangle.m_bHasFocus)
                {
                    BringObject2Back(OneRectangle.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + OneRectangle.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyLineControl oneLine in ArrayLines)
            {
                if (oneLine.m_bHasFocus)
                {
                    BringObject2Back(oneLine.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + oneLine.m_nZIndex.ToString();
                    break;
                }
            }

            if (m_DateControl.m_bHasFocus)
            {
                BringObject2Back(m_DateControl.m_nZIndex);
                InfoObjectZIndex.Text = "Z-Index: " + m_DateControl.m_nZIndex.ToString();
            }
            if (m_DateControl02.m_bHasFocus)
            {
                BringObject2Back(m_DateControl02.m_nZIndex);
                InfoObjectZIndex.Text = "Z-Index: " + m_DateControl02.m_nZIndex.ToString();
            }
        }

        /// <summary>
        /// Deletes the focused object through its type's delete method. Each loop ends right after
        /// its call, so at most one object per collection is deleted per click.
        /// </summary>
        private void ButtonObjectDelete_Click(object sender, RoutedEventArgs e)
        {
            foreach (MyImageControl OneImage in ArrayImages)
            {
                if (OneImage.m_bHasFocus)
                {
                    DeleteImage(OneImage);
                    break;
                }
            }
            foreach (MyTextControl OneText in ArrayTexts)
            {
                if (OneText.m_bHasFocus)
                {
                    DeleteText(OneText);
                    break;
                }
            }
            // The date controls are not deleted. After a yes/no confirmation, the day display is
            // switched off by unchecking CheckShowDays and calling ShowDateControl.
            if ((m_DateControl.m_bHasFocus == true) || (m_DateControl02.m_bHasFocus == true))
            {
                if (Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Datenfeld aus der Ansicht entfernen?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    CheckShowDays.IsChecked = false;
                    ShowDateControl();
                }
            }
            // Month thumbs, stamps, cliparts and rectangles are handled after the date prompt,
            // each by its own delete method.
            foreach (MyMonthThumbControl OneMonthThumb in ArrayMonthThumbs)
            {
                if (OneMonthThumb.m_bHasFocus)
                {
                    DeleteMonthThumb(OneMonthThumb);
                    break;
                }
            }
            foreach (MyImageControl OneMonthStamp in ArrayStamps)
            {
                if (OneMonthStamp.m_bHasFocus)
                {
                    DeleteStamp(OneMonthStamp);
                    break;
                }
            }
            foreach (MyClipArtControl OneClipArt in ArrayClipArts)
            {
                if (OneClipArt.m_bHasFocus)
                {
                    DeleteClipart(OneClipArt);
                    break;
                }
            }
            foreach (MyRectangleControl OneRectangle in ArrayRectangles)
            {
                if (OneRectangle.m_bHasFocus)
                {
                    DeleteRectangle(OneRectangle);
                    break;
                }
            }

            // Uses return instead of break; since this is the last loop, the effect is the same.
            foreach (MyLineControl oneLine in ArrayLines)
            {
                if (oneLine.m_bHasFocus)
                {
                    DeleteLine(oneLine);
                    return;
                }
            }
        }

        /// <summary>
        /// Copies the focused text or image into member clipboard objects. The text scan runs
        /// first. If an image is also focused, the image loop runs afterward and its flags win,
        /// leaving m_bImageInClipboard set.
        /// </summary>
        private void ButtonObjectCopy_Click(object sender, RoutedEventArgs e)
        {
            foreach (MyTextControl OneText in ArrayTexts)
            {
                if (OneText.m_bHasFocus)
                {
                    // The two flags record which clipboard object holds the latest copy, and the
                    // paste button is made visible as soon as anything has been copied.
                    m_bTextInClipboard = true;
                    m_bImageInClipboard = false;
                    ButtonObjectPaste.Visibility = Visibility.Visible;


                    // Relative values such as m_PosXRel and m_PosYRel are copied, not the pixel
                    // positions, together with the thumb size, centering and projection.
                    m_TextClipboard.m_dThumbSize = OneText.m_dThumbSize;
                    m_TextClipboard.m_bCenterX = OneText.m_bCenterX;
                    m_TextClipboard.m_PosXRel = OneText.m_PosXRel;
                    m_TextClipboard.m_PosYRel = OneText.m_PosYRel;
                    m_TextClipboard.SetProjectionZ(OneText.m_ProjectionZ);
                    m_TextClipboard.m_bFixedWidth = OneText.m_bFixedWidth;
                    // m_WidthRel is copied only for fixed-width text; otherwise the clipboard
                    // keeps whatever width it held from an earlier copy.
                    if (m_TextClipboard.m_bFixedWidth)
                        m_TextClipboard.m_WidthRel = OneText.m_WidthRel;

                    // The text content comes from the control's TheTextBox. Font, color and
                    // gradient, shadow, border and background, and mirror settings follow.
                    m_TextClipboard.TheTextBox.Text = OneText.TheTextBox.Text;

                    m_TextClipboard.m_dFontSizeRel = OneText.m_dFontSizeRel;
                    m_TextClipboard.m_bFont_Bold = OneText.m_bFont_Bold;
                    m_TextClipboard.m_bFont_Italic = OneText.m_bFont_Italic;
                    m_TextClipboard.m_bFont_Underline = OneText.m_bFont_Underline;
                    m_TextClipboard.m_Font_TextAlignment = OneText.m_Font_TextAlignment;
                    m_TextClipboard.m_strFont_Family = OneText.m_strFont_Family;
                    m_TextClipboard.m_bFont_Color_Solid = OneText.m_bFont_Color_Solid;
                    m_TextClipboard.m_Font_Color = OneText.m_Font_Color;
                    m_TextClipboard.m_Font_Color2 = OneText.m_Font_Color2;
                    m_TextClipboard.m_bFont_Color_Linear = OneText.m_bFont_Color_Linear;
                    m_TextClipboard.m_FontLinearGradientStartX = OneText.m_FontLinearGradientStartX;
                    m_TextClipboard.m_FontLinearGradientStartY = OneText.m_FontLinearGradientStartY;
                    m_TextClipboard.m_FontLinearGradientEndX = OneText.m_FontLinearGradientEndX;
                    m_TextClipboard.m_FontLinearGradientEndY = OneText.m_FontLinearGradientEndY;
                    m_TextClipboard.m_bShowShadow = OneText.m_bShowShadow;
                    m_TextClipboard.m_dShadowDepth = OneText.m_dShadowDepth;
                    m_TextClipboard.m_dBlurRadius = OneText.m_dBlurRadius;
                    m_TextClipboard.m_dShadowDirection = OneText.m_dShadowDirection;
                    m_TextClipboard.m_ShadowColor = OneText.m_ShadowColor;

                    m_TextClipboard.m_bcolorBorder = OneText.m_bcolorBorder;
                    m_TextClipboard.m_colorBorder = OneText.m_colorBorder;
                    m_TextClipboard.m_dBorderThickness = OneText.m_dBorderThickness;
                    m_TextClipboard.m_dStrokeRadius = OneText.m_dStrokeRadius;
                    m_TextClipboard.m_bcolorBackground = OneText.m_bcolorBackground;
                    m_TextClipboard.m_colorBackground = OneText.m_colorBackground;


                    m_TextClipboard.m_bShowMirror = OneText.m_bShowMirror;
                    m_TextClipboard.m_dMirrorAngle = OneText.m_dMirrorAngle;
                    m_TextClipboard.m_dMirrorHeight = OneText.m_dMirrorHeight;
                    m_TextClipboard.m_dMirrorDistance = OneText.m_dMirrorDistance;
                    m_TextClipboard.m_dMirrorPosX = OneText.m_dMirrorPosX;
                    m_TextClipboard.m_dMirrorStrength = OneText.m_dMirrorStrength;
                    m_TextClipboard.m_dMirrorGradientStop01 = OneText.m_dMirrorGradientStop01;
                    m_TextClipboard.m_dMirrorGradientStop02 = OneText.m_dMirrorGradientStop02;




                    break;
                }
            }

            // Runs even if a text was copied above; a focused image then overrides the flags set
            // by the text branch.
            foreach (MyImageControl OneImage in ArrayImages)
            {
                if (OneImage.m_bHasFocus)
                {
                    m_bTextInClipboard = false;
                    m_bImageInClipboard = true;
                    ButtonObjectPaste.Visibility = Visibility.Visible;

                    // The image pixels are not held in memory. The saved PNG for this image is
                    // copied inside the user's isolated store to clipboard/image.png, overwriting
                    // any earlier copy, and the using block disposes the store afterward.
                    using (IsolatedStorageFile OneFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {

                        // Source path pattern: <project>/images/image_<year>_<month>_<array
                        // number>.png, built from m_strProjectName, m_nYear, m_nMonth and the
                        // image's m_nArrayNr.
                        string strSource = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + OneImage.m_nArrayNr.ToString() + ".png";

                        if (OneFile.FileExists(strSource))
                        {
                            m_ImageClipboard.m_bUseDefaultImage = false;


                            // The clipboard directory is created on first use so CopyFile has a
                            // folder to write into.
                            if (OneFile.DirectoryExists("clipboard") == false)
                            {
                                OneFile.CreateDirectory("clipboard");
                            }
                            string strDestination = "clipboard/image.png";
                            OneFile.CopyFile(strSource, strDestination, true);
                        }
                        else
                        {
                            // If no saved file exists for this image, the clipboard is marked to
                            // use the default image, and any earlier clipboard/image.png is left
                            // as it was.
                            m_ImageClipboard.m_bUseDefaultImage = true;
                        }

                    }
                    // Layout and effect settings are copied whether or not a file was found. They
                    // cover position, projection, size ratio and relative size, skew, shadow,
                    // stroke, frame, mirror, opacity and opacity mask, transparent border, and the
                    // opacity brush image.
                    m_ImageClipboard.m_bCenterX = OneImage.m_bCenterX;
                    m_ImageClipboard.m_PosXRel = OneImage.m_PosXRel;
                    m_ImageClipboard.m_bCenterY = OneImage.m_bCenterY;
                    m_ImageClipboard.m_PosYRel = OneImage.m_PosYRel;
                    m_ImageClipboard.SetProjectionZ(OneImage.m_ProjectionZ, true);
                    m_ImageClipboard.m_dImageSizeRatio = OneImage.m_dImageSizeRatio;
                    m_ImageClipboard.m_WidthRel = OneImage.m_WidthRel;
                    m_ImageClipboard.m_bKeepImageRatio = OneImage.m_bKeepImageRatio;
                    m_ImageClipboard.m_HeightRel = OneImage.m_HeightRel;
                    m_ImageClipboard.m_nWidthImageFile = OneImage.m_nWidthImageFile;
                    m_ImageClipboard.m_dImageSizeRatio = OneImage.m_dImageSizeRatio;
                    m_ImageClipboard.m_dSkewX = OneImage.m_dSkewX;
                    m_ImageClipboard.m_dSkewY = OneImage.m_dSkewY;

                    m_ImageClipboard.m_bShowShadow = OneImage.m_bShowShadow;
                    m_ImageClipboard.m_dShadowDepth = OneImage.m_dShadowDepth;
                    m_ImageClipboard.m_dBlurRadius = OneImage.m_dBlurRadius;
                    m_ImageClipboard.m_dShadowDirection = OneImage.m_dShadowDirection;
                    m_ImageClipboard.m_ShadowColor = OneImage.m_ShadowColor;

                    m_ImageClipboard.m_bShowStroke = OneImage.m_bShowStroke;
                    m_ImageClipboard.m_dStrokeThickness = OneImage.m_dStrokeThickness;
                    m_ImageClipboard.m_dStrokeDistance = OneImage.m_dStrokeDistance;
                    m_ImageClipboard.m_dStrokeRadius = OneImage.m_dStrokeRadius;
                    m_ImageClipboard.m_StrokeColor = OneImage.m_StrokeColor;

                    m_ImageClipboard.m_bShowFrame = OneImage.m_bShowFrame;
                    m_ImageClipboard.m_dFrameDistance = OneImage.m_dFrameDistance;
                    m_ImageClipboard.m_strFrameImage = OneImage.m_strFrameImage;

                    m_ImageClipboard.m_bShowMirror = OneImage.m_bShowMirror;
                    m_ImageClipboard.m_dMirrorAngle = OneImage.m_dMirrorAngle;
                    m_ImageClipboard.m_dMirrorHeight = OneImage.m_dMirrorHeight;
                    m_ImageClipboard.m_dMirrorDistance = OneImage.m_dMirrorDistance;
                    m_ImageClipboard.m_dMirrorStrength = OneImage.m_dMirrorStrength;
                    m_ImageClipboard.m_dMirrorGradientStop01 = OneImage.m_dMirrorGradientStop01;
                    m_ImageClipboard.m_dMirrorGradientStop02 = OneImage.m_dMirrorGradientStop02;

                    m_ImageClipboard.m_bOpacity = OneImage.m_bOpacity;
                    m_ImageClipboard.m_nOpacity = OneImage.m_nOpacity;
                    m_ImageClipboard.m_bShowOpacityMask = OneImage.m_bShowOpacityMask;
                    m_ImageClipboard.m_dOpacityMaskGradientStop01 = OneImage.m_dOpacityMaskGradientStop01;
                    m_ImageClipboard.m_dOpacityMaskGradientStop02 = OneImage.m_dOpacityMaskGradientStop02;
                    m_ImageClipboard.m_dOpacityMaskRadiusX = OneImage.m_dOpacityMaskRadiusX;
                    m_ImageClipboard.m_dOpacityMaskRadiusY = OneImage.m_dOpacityMaskRadiusY;
                    m_ImageClipboard.m_dOpacityGradientOriginX = OneImage.m_dOpacityGradientOriginX;
                    m_ImageClipboard.m_dOpacityGradientOriginY = OneImage.m_dOpacityGradientOriginY;

                    m_ImageClipboard.m_bShowTransparentBorder = OneImage.m_bShowTransparentBorder;
                    m_ImageClipboard.m_dTransparentBorder_Deepth = OneImage.m_dTransparentBorder_Deepth;
                    m_ImageClipboard.m_dTransparentBorder_Abstufung = OneImage.m_dTransparentBorder_Abstufung;
                    m_ImageClipboard.m_dTransparentBorder_Rundung = OneImage.m_dTransparentBorder_Rundung;

                    m_ImageClipboard.m_bShowOpacityBrushImage = OneImage.m_bShowOpacityBrushImage;
                    m_ImageClipboard.m_strOpacityBrushImage = OneImage.m_strOpacityBrushImage;
                    m_ImageClipboard.m_strOpacityBrushImageOwn = OneImage.m_strOpacityBrushImageOwn;




                    break;
                }
            }

        }
    }
}
