/*
 * Keeps the stacking order of the objects on the designer canvas, deletes the focused object, and
 * copies a focused line, text or image into clipboard objects. The objects live in seven
 * collections plus two single date controls. Each object has an m_bHasFocus flag and an m_nZIndex
 * field, and the field is kept equal to the Canvas z-index that WPF uses for drawing. The click
 * handlers find the focused object by scanning every collection and pass its current z-index to
 * BringObject2Front or BringObject2Back. Those two methods renumber every other object to close or
 * open the gap, then record an undo step. The copy handler fills one clipboard object, sets flags
 * for the kind it holds, and for images also copies the picture file inside isolated storage.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using Renci.SshNet;
using Xceed.Wpf.Toolkit;
using Ical.Net.CalendarComponents;
using System.Runtime.Serialization.Json;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using WinSCP;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Security.Policy;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Returns the fixed sum 0+40+30+12+20+20+30+30+1+1 = 184. BringObject2Front adds one to
        /// this, so a focused object lands at 185 and stays above the renumbered objects as long as
        /// none of them sits higher than 184.
        /// </summary>
        private int GetArrayUpperBound()
        {
            return 0 + 40 + 30 + 12 + 20 + 20 + 30 + 30 + 1 + 1;
        }

        /// <summary>
        /// Moves every focused object to the top slot and lowers each unfocused object whose index
        /// is at least nOldZIndex by one. Example: focused object at 3, others at 2 and 4. The one
        /// at 2 stays, the one at 4 becomes 3, and the focused object becomes 185.
        /// </summary>
        private void BringObject2Front(int nOldZIndex)
        {
            try
            {
                // Top slot for the focused object, one above the sum from GetArrayUpperBound: 184
                // + 1 = 185.
                int nMax = GetArrayUpperBound();
                nMax = nMax + 1;

                int nCurrentZIndex = 0;
                // The same rule runs over each collection in turn, so one object type can be added
                // or changed only by keeping its block in step with the others, here and in
                // BringObject2Back.
                foreach (MyImageControl myImage in this.ArrayImages)
                {
                    if (!myImage.m_bHasFocus)
                    {
                        nCurrentZIndex = myImage.m_nZIndex;
                        // The test is >=, so an unfocused object that shares the old index is also
                        // moved down one step.
                        if (nCurrentZIndex >= nOldZIndex)
                        {
                            // Both the Canvas attached property and m_nZIndex are written
                            // together. Later calls read only the field, so if they were updated
                            // apart, the next renumbering would start from stale values.
                            Canvas.SetZIndex(myImage, (nCurrentZIndex - 1));
                            myImage.m_nZIndex = (nCurrentZIndex - 1);
                        }
                    }
                    else
                    {
                        // Every focused object in this collection is set to nMax, not just the one
                        // whose index was passed in.
                        Canvas.SetZIndex(myImage, nMax);
                        myImage.m_nZIndex = nMax;
                    }
                }

                // Texts follow the same step-down rule as images.
                foreach (MyTextControl myText in this.ArrayTexts)
                {
                    if (!myText.m_bHasFocus)
                    {
                        nCurrentZIndex = myText.m_nZIndex;
                        if (nCurrentZIndex >= nOldZIndex)
                        {
                            Canvas.SetZIndex(myText, (nCurrentZIndex - 1));
                            myText.m_nZIndex = (nCurrentZIndex - 1);
                        }
                    }
                    else
                    {
                        Canvas.SetZIndex(myText, nMax);
                        myText.m_nZIndex = nMax;
                    }
                }

                // Month thumbs are renumbered with the same rule.
                foreach (MyMonthThumbControl myMonthThumb in this.ArrayMonthThumbs)
                {
                    if (!myMonthThumb.m_bHasFocus)
                    {
                        nCurrentZIndex = myMonthThumb.m_nZIndex;
                        if (nCurrentZIndex >= nOldZIndex)
                        {
                            Canvas.SetZIndex(myMonthThumb, (nCurrentZIndex - 1));
                            myMonthThumb.m_nZIndex = (nCurrentZIndex - 1);
                        }
                    }
                    else
                    {
                        Canvas.SetZIndex(myMonthThumb, nMax);
                        myMonthThumb.m_nZIndex = nMax;
                    }
                }

                // Stamps are MyImageControl objects kept in their own collection, so they are
                // renumbered separately from ArrayImages with the same rule.
                foreach (MyImageControl myImage in this.ArrayStamps)
                {
                    if (!myImage.m_bHasFocus)
                    {
                        nCurrentZIndex = myImage.m_nZIndex;
                        if (nCurrentZIndex >= nOldZIndex)
                        {
                            Canvas.SetZIndex(myImage, (nCurrentZIndex - 1));
                            myImage.m_nZIndex = (nCurrentZIndex - 1);
                        }
                    }
                    else
                    {
                        Canvas.SetZIndex(myImage, nMax);
                        myImage.m_nZIndex = nMax;
                    }
                }

                // Clip-art objects follow the same rule.
                foreach (MyClipArtControl myClipArt in this.ArrayClipArts)
                {
                    if (!myClipArt.m_bHasFocus)
                    {
                        nCurrentZIndex = myClipArt.m_nZIndex;
                        if (nCurrentZIndex >= nOldZIndex)
                        {
                            Canvas.SetZIndex(myClipArt, (nCurrentZIndex - 1));
                            myClipArt.m_nZIndex = (nCurrentZIndex - 1);
                        }
                    }
                    else
                    {
                        Canvas.SetZIndex(myClipArt, nMax);
                        myClipArt.m_nZIndex = nMax;
                    }
                }

                // Rectangles follow the same rule.
                foreach (MyRectangleControl myRectangle in this.ArrayRectangles)
                {
                    if (!myRectangle.m_bHasFocus)
                    {
                        nCurrentZIndex = myRectangle.m_nZIndex;
                        if (nCurrentZIndex >= nOldZIndex)
                        {
                            Canvas.SetZIndex(myRectangle, (nCurrentZIndex - 1));
                            myRectangle.m_nZIndex = (nCurrentZIndex - 1);
                        }
                    }
                    else
                    {
                        Canvas.SetZIndex(myRectangle, nMax);
                        myRectangle.m_nZIndex = nMax;
                    }
                }

                // Lines follow the same rule.
                foreach (MyLineControl myLine in this.ArrayLines)
                {
                    if (!myLine.m_bHasFocus)
                    {
                        nCurrentZIndex = myLine.m_nZIndex;
                        if (nCurrentZIndex >= nOldZIndex)
                        {
                            Canvas.SetZIndex(myLine, (nCurrentZIndex - 1));
                            myLine.m_nZIndex = (nCurrentZIndex - 1);
                        }
                    }
                    else
                    {
                        Canvas.SetZIndex(myLine, nMax);
                        myLine.m_nZIndex = nMax;
                    }
                }

                // The two date controls are single fields rather than collections, so each is
                // handled by itself. They are read on every call, with no null check.
                if (!this.m_DateControl.m_bHasFocus)
                {
                    nCurrentZIndex = this.m_DateControl.m_nZIndex;
                    if (nCurrentZIndex >= nOldZIndex)
                    {
                        Canvas.SetZIndex(this.m_DateControl, (nCurrentZIndex - 1));
                        this.m_DateControl.m_nZIndex = (nCurrentZIndex - 1);
                    }

                }
                else
                {
                    Canvas.SetZIndex(this.m_DateControl, nMax);
                    this.m_DateControl.m_nZIndex = nMax;
                }

                // The second date control gets the same treatment as the first.
                if (!this.m_DateControl02.m_bHasFocus)
                {
                    nCurrentZIndex = this.m_DateControl02.m_nZIndex;
                    if (nCurrentZIndex >= nOldZIndex)
                    {
                        Canvas.SetZIndex(this.m_DateControl02, (nCurrentZIndex - 1));
                        this.m_DateControl02.m_nZIndex = (nCurrentZIndex - 1);
                    }
                }
                else
                {
                    Canvas.SetZIndex(this.m_DateControl02, nMax);
                    this.m_DateControl02.m_nZIndex = nMax;
                }

                // With nMax at 185, the binding canvas gets 186, one above any focused object. The
                // existing comment gives the reason: it should stay on top.
                nMax = nMax + 1;
                Canvas.SetZIndex(this.CanvasBinding, nMax); // binding-canvas sollte immer oben sein
                // The undo snapshot is taken only after all indexes are rewritten, so it records
                // the new order.
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                // Any exception is logged under the method name and the method returns. Objects
                // already renumbered before the failure keep their new values, and no undo
                // snapshot is saved.
                AddError("BringObject2Front", ex.Message);
            }  
        }

        /// <summary>
        /// Moves every focused object to the bottom slot 1 and raises each unfocused object whose
        /// index is below nOldZIndex by one. Example: focused object at 4, others at 1, 2 and 6.
        /// These become 2, 3 and 6 (unchanged), and the focused object becomes 1.
        /// </summary>
        private void BringObject2Back(int nOldZIndex)
        {
            int nCurrentZIndex = 0;
            try
            {
                // Lowest slot given to the focused object. Raising the objects below it by one
                // keeps slot 1 free for it.
                int nMin = 1;

                foreach (MyImageControl myImage in this.ArrayImages)
                {
                    if (!myImage.m_bHasFocus)
                    {
                        nCurrentZIndex = myImage.m_nZIndex;
                        // The test is strict, so objects at or above the old index are left where
                        // they are.
                        if (nCurrentZIndex < nOldZIndex)
                        {
                            Canvas.SetZIndex(myImage, (nCurrentZIndex + 1));
                            myImage.m_nZIndex = (nCurrentZIndex + 1);
                        }
                    }
                    else
                    {
                        // Each focused object in this collection goes to the bottom slot, whatever
                        // index was passed in.
                        Canvas.SetZIndex(myImage, nMin);
                        myImage.m_nZIndex = nMin;
                    }
                }
                // Texts are raised with the same rule.
                foreach (MyTextControl myText in this.ArrayTexts)
                {
                    if (!myText.m_bHasFocus)
                    {
                        nCurrentZIndex = myText.m_nZIndex;
                        if (nCurrentZIndex < nOldZIndex)
                        {
                            Canvas.SetZIndex(myText, (nCurrentZIndex + 1));
                            myText.m_nZIndex = (nCurrentZIndex + 1);
                        }
                    }
                    else
                    {
                        Canvas.SetZIndex(myText, nMin);
                        myText.m_nZIndex = nMin;
                    }
                }
                // Month thumbs are raised with the same rule.
                foreach (MyMonthThumbControl myMonthThumb in this.ArrayMonthThumbs)
                {
                    if (!myMonthThumb.m_bHasFocus)
                    {
                        nCurrentZIndex = myMonthThumb.m_nZIndex;
                        if (nCurrentZIndex < nOldZIndex)
                        {
                            Canvas.SetZIndex(myMonthThumb, (nCurrentZIndex + 1));
                            myMonthThumb.m_nZIndex = (nCurrentZIndex + 1);
                        }
                    }
                    else
                    {
                        Canvas.SetZIndex(myMonthThumb, nMin);
                        myMonthThumb.m_nZIndex = nMin;
                    }
                }
                // Stamps are raised with the same rule, separately from ArrayImages.
                foreach (MyImageControl myImage in this.ArrayStamps)
                {
                    if (!myImage.m_bHasFocus)
                    {
                        nCurrentZIndex = myImage.m_nZIndex;
                        if (nCurrentZIndex < nOldZIndex)
                        {
                            Canvas.SetZIndex(myImage, (nCurrentZIndex + 1));
                            myImage.m_nZIndex = (nCurrentZIndex + 1);
                        }
                    }
                    else
                    {
                        Canvas.SetZIndex(myImage, nMin);
                        myImage.m_nZIndex = nMin;
                    }
                }
                // Clip-art objects are raised with the same rule.
                foreach (MyClipArtControl myClipArt in this.ArrayClipArts)
                {
                    if (!myClipArt.m_bHasFocus)
                    {
                        nCurrentZIndex = myClipArt.m_nZIndex;
                        if (nCurrentZIndex < nOldZIndex)
                        {
                            Canvas.SetZIndex(myClipArt, (nCurrentZIndex + 1));
                            myClipArt.m_nZIndex = (nCurrentZIndex + 1);
                        }
                    }
                    else
                    {
                        Canvas.SetZIndex(myClipArt, nMin);
                        myClipArt.m_nZIndex = nMin;
                    }
                }
                // Rectangles are raised with the same rule.
                foreach (MyRectangleControl myRectangle in this.ArrayRectangles)
                {
                    if (!myRectangle.m_bHasFocus)
                    {
                        nCurrentZIndex = myRectangle.m_nZIndex;
                        if (nCurrentZIndex < nOldZIndex)
                        {
                            Canvas.SetZIndex(myRectangle, (nCurrentZIndex + 1));
                            myRectangle.m_nZIndex = (nCurrentZIndex + 1);
                        }
                    }
                    else
                    {
                        Canvas.SetZIndex(myRectangle, nMin);
                        myRectangle.m_nZIndex = nMin;
                    }
                }
                // Lines are raised with the same rule.
                foreach (MyLineControl myLine in this.ArrayLines)
                {
                    if (!myLine.m_bHasFocus)
                    {
                        nCurrentZIndex = myLine.m_nZIndex;
                        if (nCurrentZIndex < nOldZIndex)
                        {
                            Canvas.SetZIndex(myLine, (nCurrentZIndex + 1));
                            myLine.m_nZIndex = (nCurrentZIndex + 1);
                        }
                    }
                    else
                    {
                        Canvas.SetZIndex(myLine, nMin);
                        myLine.m_nZIndex = nMin;
                    }
                }

                // The first date control is handled by itself, as in BringObject2Front.
                if (!this.m_DateControl.m_bHasFocus)
                {
                    nCurrentZIndex = this.m_DateControl.m_nZIndex;
                    if (nCurrentZIndex < nOldZIndex)
                    {
                        Canvas.SetZIndex(this.m_DateControl, (nCurrentZIndex + 1));
                        this.m_DateControl.m_nZIndex = (nCurrentZIndex + 1);
                    }
                }
                else
                {
                    Canvas.SetZIndex(this.m_DateControl, nMin);
                    this.m_DateControl.m_nZIndex = nMin;
                }

                // The second date control is handled the same way.
                if (!this.m_DateControl02.m_bHasFocus)
                {
                    nCurrentZIndex = this.m_DateControl02.m_nZIndex;
                    if (nCurrentZIndex < nOldZIndex)
                    {
                        Canvas.SetZIndex(this.m_DateControl02, (nCurrentZIndex + 1));
                        this.m_DateControl02.m_nZIndex = (nCurrentZIndex + 1);
                    }
                }
                else
                {
                    Canvas.SetZIndex(this.m_DateControl02, nMin);
                    this.m_DateControl02.m_nZIndex = nMin;
                }

                // Unlike BringObject2Front, this does not touch CanvasBinding, so the binding
                // canvas keeps whatever index it already has.
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed. Renumbering done before the failure
                // remains, with no undo snapshot.
                AddError("BringObject2Back", ex.Message);
            }
        }

        /// <summary>
        /// Finds the focused object in each collection and brings it to the front. The label then
        /// reads m_nZIndex after the call, so on success it shows the new top value 185.
        /// </summary>
        private void ButtonObject2Front_Click(object sender, RoutedEventArgs e)
        {
            foreach (MyImageControl myImage in this.ArrayImages)
            {
                if (myImage.m_bHasFocus)
                {
                    // The index is read before the call, because BringObject2Front overwrites it.
                    BringObject2Front(myImage.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myImage.m_nZIndex.ToString();
                    // The break leaves only this collection's loop. The remaining collections are
                    // still scanned, so a focused object found in a later collection triggers
                    // another call and overwrites the label.
                    break;
                }
            }

            foreach (MyTextControl myText in this.ArrayTexts)
            {
                if (myText.m_bHasFocus)
                {
                    BringObject2Front(myText.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myText.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyMonthThumbControl myMonthThumb in this.ArrayMonthThumbs)
            {
                if (myMonthThumb.m_bHasFocus)
                {
                    BringObject2Front(myMonthThumb.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myMonthThumb.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyImageControl myImage in this.ArrayStamps)
            {
                if (myImage.m_bHasFocus)
                {
                    BringObject2Front(myImage.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myImage.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyClipArtControl myClipArt in this.ArrayClipArts)
            {
                if (myClipArt.m_bHasFocus)
                {
                    BringObject2Front(myClipArt.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myClipArt.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyRectangleControl myRectangle in this.ArrayRectangles)
            {
                if (myRectangle.m_bHasFocus)
                {
                    BringObject2Front(myRectangle.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myRectangle.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyLineControl myLine in this.ArrayLines)
            {
                if (myLine.m_bHasFocus)
                {
                    BringObject2Front(myLine.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myLine.m_nZIndex.ToString();
                    break;
                }
            }

            // The date controls need no loop or break. Each is checked once, and both are handled
            // if both have focus.
            if (this.m_DateControl.m_bHasFocus)
            {
                BringObject2Front(this.m_DateControl.m_nZIndex);
                InfoObjectZIndex.Text = "Z-Index: " + this.m_DateControl.m_nZIndex.ToString();
            }

            if (this.m_DateControl02.m_bHasFocus)
            {
                BringObject2Front(this.m_DateControl02.m_nZIndex);
                InfoObjectZIndex.Text = "Z-Index: " + this.m_DateControl02.m_nZIndex.ToString();
            }
        }

        /// <summary>
        /// Mirror of the front handler. After BringObject2Back the focused object's field holds 1,
        /// and the label shows that value.
        /// </summary>
        private void ButtonObject2Back_Click(object sender, RoutedEventArgs e)
        {
            foreach (MyImageControl myImage in this.ArrayImages)
            {
                if (myImage.m_bHasFocus)
                {
                    // The old index must be passed before the move, since BringObject2Back uses it
                    // to decide which objects shift up.
                    BringObject2Back(myImage.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myImage.m_nZIndex.ToString();
                    // As in the front handler, the break ends only this collection's scan.
                    break;
                }
            }

            foreach (MyTextControl myText in this.ArrayTexts)
            {
                if (myText.m_bHasFocus)
                {
                    BringObject2Back(myText.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myText.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyMonthThumbControl myMonthThumb in this.ArrayMonthThumbs)
            {
                if (myMonthThumb.m_bHasFocus)
                {
                    BringObject2Back(myMonthThumb.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myMonthThumb.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyImageControl myImage in this.ArrayStamps)
            {
                if (myImage.m_bHasFocus)
                {
                    BringObject2Back(myImage.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myImage.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyClipArtControl myClipArt in this.ArrayClipArts)
            {
                if (myClipArt.m_bHasFocus)
                {
                    BringObject2Back(myClipArt.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myClipArt.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyRectangleControl myRectangle in this.ArrayRectangles)
            {
                if (myRectangle.m_bHasFocus)
                {
                    BringObject2Back(myRectangle.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myRectangle.m_nZIndex.ToString();
                    break;
                }
            }

            foreach (MyLineControl myLine in this.ArrayLines)
            {
                if (myLine.m_bHasFocus)
                {
                    BringObject2Back(myLine.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + myLine.m_nZIndex.ToString();
                    break;
                }
            }

            // The date controls are checked individually, with no loop.
            if (this.m_DateControl.m_bHasFocus)
            {
                BringObject2Back(this.m_DateControl.m_nZIndex);
                InfoObjectZIndex.Text = "Z-Index: " + this.m_DateControl.m_nZIndex.ToString();
            }

            if (this.m_DateControl02.m_bHasFocus)
            {
                BringObject2Back(this.m_DateControl02.m_nZIndex);
                InfoObjectZIndex.Text = "Z-Index: " + this.m_DateControl02.m_nZIndex.ToString();
            }
        }

        /// <summary>
        /// Removes the first focused object in each collection through the type's own delete
        /// method. Each loop stops after its first match, so at most one object per collection is
        /// deleted per click.
        /// </summary>
        private void ButtonObjectDelete_Click(object sender, RoutedEventArgs e)
        {
            foreach (MyImageControl myImage in this.ArrayImages)
            {
                if (myImage.m_bHasFocus)
                {
                    // Images go through DeleteImage. Stamps, although the same control type, go
                    // through DeleteStamp further down.
                    DeleteImage(myImage);
                    break;
                }
            }

            foreach (MyTextControl myText in this.ArrayTexts)
            {
                if (myText.m_bHasFocus)
                {
                    DeleteText(myText);
                    break;
                }
            }

            // ein klick auf das datum entfernt nicht wirklich was, sondern setzt nur die visibility auf collapsed. man kann ja später mit dem toggle-button das datum wieder einblenden
            if (this.m_DateControl.m_bHasFocus || this.m_DateControl02.m_bHasFocus)
            {
                // The Xceed message box is owned by the application's main window and offers Yes
                // and No only.
                if ((Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Datenfeld aus der Ansicht entfernen?", "", System.Windows.MessageBoxButton.YesNo)) == System.Windows.MessageBoxResult.Yes)
                {
                    // CheckShowDays is cleared before ShowDateControl is called, so that call runs
                    // with the box already unchecked.
                    this.CheckShowDays.IsChecked = false;
                    ShowDateControl();
                }
            }

            // Month thumbs, stamps, clip art, rectangles and lines are deleted after the date
            // prompt returns, in this fixed order.
            foreach (MyMonthThumbControl myMonthThumb in this.ArrayMonthThumbs)
            {
                if (myMonthThumb.m_bHasFocus)
                {
                    DeleteMonthThumb(myMonthThumb);
                    break;
                }
            }

            // Stamps use DeleteStamp rather than DeleteImage.
            foreach (MyImageControl myImage in this.ArrayStamps)
            {
                if (myImage.m_bHasFocus)
                {
                    DeleteStamp(myImage);
                    break;
                }
            }

            foreach (MyClipArtControl myClipArt in this.ArrayClipArts)
            {
                if (myClipArt.m_bHasFocus)
                {
                    DeleteClipart(myClipArt);
                    break;
                }
            }

            foreach (MyRectangleControl myRectangle in this.ArrayRectangles)
            {
                if (myRectangle.m_bHasFocus)
                {
                    DeleteRectangle(myRectangle);
                    break;
                }
            }

            // Lines are the last type checked. Nothing here records an undo step or resets the
            // z-index label.
            foreach (MyLineControl myLine in this.ArrayLines)
            {
                if (myLine.m_bHasFocus)
                {
                    DeleteLine(myLine);
                    break;
                }
            }
        }

        /// <summary>
        /// Copies the properties of a focused line, text or image into the matching clipboard
        /// object. No other object kind is handled here. Lines are scanned first, then texts, then
        /// images. If several kinds have focus, the later kind resets the three flags, so they end
        /// naming the last kind copied.
        /// </summary>
        private void ButtonObjectCopy_Click(object sender, RoutedEventArgs e)
        {
            foreach (MyLineControl myLine in this.ArrayLines)
            {
                if (myLine.m_bHasFocus)
                {
                    // Exactly one of the three flags is set true in each branch, so the flags
                    // always name the most recent kind copied.
                    this.m_bLineInClipboard = true;
                    this.m_bTextInClipboard = false;
                    this.m_bImageInClipboard = false;

                    // The paste button is shown on the first successful copy. Nothing in this
                    // handler hides it again.
                    this.ButtonObjectPaste.Visibility = Visibility.Visible;

                    // The year and month of the source are stored with the clipboard data
                    // alongside the copied properties.
                    this.m_LineClipboard.m_nYearCopied = this.m_nYear;
                    this.m_LineClipboard.m_nMonthCopied = this.m_nMonth;

                    // Only geometry, projection and colour settings are copied for lines.
                    this.m_LineClipboard.m_LengthRel = myLine.m_LengthRel;
                    this.m_LineClipboard.m_ThicknessRel = myLine.m_ThicknessRel;

                    this.m_LineClipboard.m_PosXRel = myLine.m_PosXRel;
                    this.m_LineClipboard.m_PosYRel = myLine.m_PosYRel;
                    this.m_LineClipboard.m_ProjectionZ = myLine.m_ProjectionZ;

                    this.m_LineClipboard.m_bColor_Solid = myLine.m_bColor_Solid;
                    this.m_LineClipboard.m_bColor_Linear = myLine.m_bColor_Linear;
                    this.m_LineClipboard.m_colorBackground1 = myLine.m_colorBackground1;
                    this.m_LineClipboard.m_colorBackground2 = myLine.m_colorBackground2;
                }
            }

            foreach (MyTextControl myText in this.ArrayTexts)
            {
                if (myText.m_bHasFocus)
                {
                    this.m_bLineInClipboard = false;
                    this.m_bTextInClipboard = true;
                    this.m_bImageInClipboard = false;

                    this.ButtonObjectPaste.Visibility = Visibility.Visible;

                    // The text clipboard records its source year and month the same way as the
                    // line clipboard.
                    this.m_TextClipboard.m_nYearCopied = this.m_nYear;
                    this.m_TextClipboard.m_nMonthCopied = this.m_nMonth;

                    this.m_TextClipboard.m_dThumbSize = myText.m_dThumbSize;
                    this.m_TextClipboard.m_bCenterX = myText.m_bCenterX;
                    this.m_TextClipboard.m_PosXRel = myText.m_PosXRel;
                    this.m_TextClipboard.m_PosYRel = myText.m_PosYRel;
                    // The projection is set through SetProjectionZ rather than by direct field
                    // assignment, as it is for lines.
                    this.m_TextClipboard.SetProjectionZ(myText.m_ProjectionZ);
                    this.m_TextClipboard.m_bFixedWidth = myText.m_bFixedWidth;
                    // The relative width is copied only for fixed-width text. Otherwise the
                    // clipboard keeps whatever m_WidthRel it held from an earlier copy.
                    if (this.m_TextClipboard.m_bFixedWidth)
                    {
                        this.m_TextClipboard.m_WidthRel = myText.m_WidthRel;
                    }

                    // The text content itself is carried in the clipboard control's TheTextBox.
                    this.m_TextClipboard.TheTextBox.Text = myText.TheTextBox.Text;

                    // Font, colour and gradient settings are copied field by field.
                    this.m_TextClipboard.m_dFontSizeRel = myText.m_dFontSizeRel;
                    this.m_TextClipboard.m_bFont_Bold = myText.m_bFont_Bold;
                    this.m_TextClipboard.m_bFont_Italic = myText.m_bFont_Italic;
                    this.m_TextClipboard.m_bFont_Underline = myText.m_bFont_Underline;
                    this.m_TextClipboard.m_Font_TextAlignment = myText.m_Font_TextAlignment;
                    this.m_TextClipboard.m_strFont_Family = myText.m_strFont_Family;
                    this.m_TextClipboard.m_bFont_Color_Solid = myText.m_bFont_Color_Solid;
                    this.m_TextClipboard.m_Font_Color = myText.m_Font_Color;
                    this.m_TextClipboard.m_Font_Color2 = myText.m_Font_Color2;
                    this.m_TextClipboard.m_bFont_Color_Linear = myText.m_bFont_Color_Linear;
                    this.m_TextClipboard.m_FontLinearGradientStartX = myText.m_FontLinearGradientStartX;
                    this.m_TextClipboard.m_FontLinearGradientStartY = myText.m_FontLinearGradientStartY;
                    this.m_TextClipboard.m_FontLinearGradientEndX = myText.m_FontLinearGradientEndX;
                    this.m_TextClipboard.m_FontLinearGradientEndY = myText.m_FontLinearGradientEndY;

                    // Shadow settings are copied as a group.
                    this.m_TextClipboard.m_bShowShadow = myText.m_bShowShadow;
                    this.m_TextClipboard.m_dShadowDepth = myText.m_dShadowDepth;
                    this.m_TextClipboard.m_dBlurRadius = myText.m_dBlurRadius;
                    this.m_TextClipboard.m_dShadowDirection = myText.m_dShadowDirection;
                    this.m_TextClipboard.m_ShadowColor = myText.m_ShadowColor;

                    // Border and background settings follow.
                    this.m_TextClipboard.m_bcolorBorder = myText.m_bcolorBorder;
                    this.m_TextClipboard.m_colorBorder = myText.m_colorBorder;
                    this.m_TextClipboard.m_dBorderThickness = myText.m_dBorderThickness;
                    this.m_TextClipboard.m_dStrokeRadius = myText.m_dStrokeRadius;

                    this.m_TextClipboard.m_bcolorBackground = myText.m_bcolorBackground;
                    this.m_TextClipboard.m_colorBackground = myText.m_colorBackground;

                    // The mirror settings are the last group copied for a text.
                    this.m_TextClipboard.m_bShowMirror = myText.m_bShowMirror;
                    this.m_TextClipboard.m_dMirrorAngle = myText.m_dMirrorAngle;
                    this.m_TextClipboard.m_dMirrorHeight = myText.m_dMirrorHeight;
                    this.m_TextClipboard.m_dMirrorDistance = myText.m_dMirrorDistance;
                    this.m_TextClipboard.m_dMirrorPosX = myText.m_dMirrorPosX;
                    this.m_TextClipboard.m_dMirrorStrength = myText.m_dMirrorStrength;
                    this.m_TextClipboard.m_dMirrorGradientStop01 = myText.m_dMirrorGradientStop01;
                    this.m_TextClipboard.m_dMirrorGradientStop02 = myText.m_dMirrorGradientStop02;

                    break;
                }
            }

            // For images, the picture file is copied first and then the layout and effect
            // settings.
            foreach (MyImageControl myImage in this.ArrayImages)
            {
                if (myImage.m_bHasFocus)
                {
                    this.m_bLineInClipboard = false;
                    this.m_bTextInClipboard = false;
                    this.m_bImageInClipboard = true;

                    this.ButtonObjectPaste.Visibility = Visibility.Visible;

                    // The user store for the application is scoped to the current user. The using
                    // block disposes it once the file work is done.
                    using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // The source file name is built from the project name, year, month and
                        // array number. ToString adds no leading zero, so month 3 with array
                        // number 5 gives a name ending in _3_5.png.
                        string strPath = this.m_strProjectName + "/images/image_" + this.m_nYear.ToString() + "_" + this.m_nMonth.ToString() + "_" + myImage.m_nArrayNr.ToString() + ".png";
                        // An image without a stored file is marked to use the default picture, and
                        // no file is copied.
                        if (storageFile.FileExists(strPath))
                        {
                            this.m_ImageClipboard.m_bUseDefaultImage = false;
                            // The copy target sits in the clipboard directory, so that directory
                            // is created first if it is absent.
                            if (!storageFile.DirectoryExists("clipboard"))
                            {
                                storageFile.CreateDirectory("clipboard");
                            }
                            // There is a single fixed slot. Each image copy overwrites it, because
                            // CopyFile is called with overwrite set to true.
                            string destinationFile = "clipboard/image.png";
                            storageFile.CopyFile(strPath, destinationFile, true);
                        }
                        else
                        {
                            // In this case clipboard/image.png is not touched, so a file from an
                            // earlier copy may still be there. m_bUseDefaultImage tells the two
                            // cases apart.
                            this.m_ImageClipboard.m_bUseDefaultImage = true;
                        }
                    }

                    // The source year and month are stored for the image clipboard as well.
                    this.m_ImageClipboard.m_nYearCopied = this.m_nYear;
                    this.m_ImageClipboard.m_nMonthCopied = this.m_nMonth;

                    this.m_ImageClipboard.m_bCenterX = myImage.m_bCenterX;
                    this.m_ImageClipboard.m_PosXRel = myImage.m_PosXRel;
                    this.m_ImageClipboard.m_bCenterY = myImage.m_bCenterY;
                    this.m_ImageClipboard.m_PosYRel = myImage.m_PosYRel;
                    // The projection goes through SetProjectionZ with a second argument of true,
                    // which differs from the text call.
                    this.m_ImageClipboard.SetProjectionZ(myImage.m_ProjectionZ, true);
                    // Position, size, zoom and skew settings are copied next.
                    this.m_ImageClipboard.m_dImageSizeRatio = myImage.m_dImageSizeRatio;
                    this.m_ImageClipboard.m_WidthRel = myImage.m_WidthRel;
                    this.m_ImageClipboard.m_bKeepImageRatio = myImage.m_bKeepImageRatio;
                    this.m_ImageClipboard.m_nImageZoom = myImage.m_nImageZoom;
                    this.m_ImageClipboard.m_nImageZoomMoveH = myImage.m_nImageZoomMoveH;
                    this.m_ImageClipboard.m_nImageZoomMoveV = myImage.m_nImageZoomMoveV;
                    this.m_ImageClipboard.m_HeightRel = myImage.m_HeightRel;
                    this.m_ImageClipboard.m_nWidthImageFile = myImage.m_nWidthImageFile;
                    this.m_ImageClipboard.m_dImageSizeRatio = myImage.m_dImageSizeRatio;
                    this.m_ImageClipboard.m_bSkew = myImage.m_bSkew;
                    this.m_ImageClipboard.m_dSkewX = myImage.m_dSkewX;
                    this.m_ImageClipboard.m_dSkewY = myImage.m_dSkewY;

                    // Shadow settings for the image are copied as a group.
                    this.m_ImageClipboard.m_bShowShadow = myImage.m_bShowShadow;
                    this.m_ImageClipboard.m_dShadowDepth = myImage.m_dShadowDepth;
                    this.m_ImageClipboard.m_dBlurRadius = myImage.m_dBlurRadius;
                    this.m_ImageClipboard.m_dShadowDirection = myImage.m_dShadowDirection;
                    this.m_ImageClipboard.m_ShadowColor = myImage.m_ShadowColor;

                    // Stroke and rounded-corner settings follow.
                    this.m_ImageClipboard.m_bShowStroke = myImage.m_bShowStroke;
                    this.m_ImageClipboard.m_dStrokeThickness = myImage.m_dStrokeThickness;
                    this.m_ImageClipboard.m_dStrokeDistance = myImage.m_dStrokeDistance;
                    this.m_ImageClipboard.m_bRoundedCorners = myImage.m_bRoundedCorners;
                    this.m_ImageClipboard.m_dStrokeRadius = myImage.m_dStrokeRadius;

                    // Frame settings include the frame image name.
                    this.m_ImageClipboard.m_StrokeColor = myImage.m_StrokeColor;
                    this.m_ImageClipboard.m_bShowFrame = myImage.m_bShowFrame;
                    this.m_ImageClipboard.m_dFrameDistance = myImage.m_dFrameDistance;
                    this.m_ImageClipboard.m_strFrameImage = myImage.m_strFrameImage;

                    // The mirror settings are copied as a group.
                    this.m_ImageClipboard.m_bShowMirror = myImage.m_bShowMirror;
                    this.m_ImageClipboard.m_dMirrorAngle = myImage.m_dMirrorAngle;
                    this.m_ImageClipboard.m_dMirrorHeight = myImage.m_dMirrorHeight;
                    this.m_ImageClipboard.m_dMirrorDistance = myImage.m_dMirrorDistance;
                    this.m_ImageClipboard.m_dMirrorStrength = myImage.m_dMirrorStrength;
                    this.m_ImageClipboard.m_dMirrorGradientStop01 = myImage.m_dMirrorGradientStop01;
                    this.m_ImageClipboard.m_dMirrorGradientStop02 = myImage.m_dMirrorGradientStop02;

                    // The opacity flag and value are copied together.
                    this.m_ImageClipboard.m_bOpacity = myImage.m_bOpacity;
                    this.m_ImageClipboard.m_nOpacity = myImage.m_nOpacity;

                    // Opacity-mask gradient stops, radii and origin are copied as a group.
                    this.m_ImageClipboard.m_bShowOpacityMask = myImage.m_bShowOpacityMask;
                    this.m_ImageClipboard.m_dOpacityMaskGradientStop01 = myImage.m_dOpacityMaskGradientStop01;
                    this.m_ImageClipboard.m_dOpacityMaskGradientStop02 = myImage.m_dOpacityMaskGradientStop02;
                    this.m_ImageClipboard.m_dOpacityMaskRadiusX = myImage.m_dOpacityMaskRadiusX;
                    this.m_ImageClipboard.m_dOpacityMaskRadiusY = myImage.m_dOpacityMaskRadiusY;
                    this.m_ImageClipboard.m_dOpacityGradientOriginX = myImage.m_dOpacityGradientOriginX;
                    this.m_ImageClipboard.m_dOpacityGradientOriginY = myImage.m_dOpacityGradientOriginY;

                    // The transparent-border and opacity-brush settings are the last copied,
                    // including both brush image name fields.
                    this.m_ImageClipboard.m_bShowTransparentBorder = myImage.m_bShowTransparentBorder;
                    this.m_ImageClipboard.m_dTransparentBorder_Deepth = myImage.m_dTransparentBorder_Deepth;
                    this.m_ImageClipboard.m_dTransparentBorder_Abstufung = myImage.m_dTransparentBorder_Abstufung;
                    this.m_ImageClipboard.m_dTransparentBorder_Rundung = myImage.m_dTransparentBorder_Rundung;
                    this.m_ImageClipboard.m_bShowOpacityBrushImage = myImage.m_bShowOpacityBrushImage;
                    this.m_ImageClipboard.m_strOpacityBrushImage = myImage.m_strOpacityBrushImage;
                    this.m_ImageClipboard.m_strOpacityBrushImageOwn = myImage.m_strOpacityBrushImageOwn;

                    // The break stops at the first focused image, so only one image is copied per
                    // click.
                    break;
                }
            }
        }
    }
}
