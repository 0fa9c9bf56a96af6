/*
 * Manages the line objects of the page. Adding a line takes the first Collapsed slot of
 * ArrayLines, and deleting one collapses it again. The length, thickness and position spin boxes
 * edit the line that has m_bHasFocus, and every handler stops at the first focused line it finds.
 * A position is kept twice: as a percent of CanvasPage (m_PosXRel, m_PosYRel) and as canvas pixels
 * (m_PosX, m_PosY). Accepted edits call UpdateControls before SaveUndoSettings(false), so the undo
 * step is taken after the editor has been refreshed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    public partial class MainWindow : Window
    {
        // Neue Linie erstellen ========================================================================================================
        private void ButtonAddLine_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before the spin boxes are filled below. The ValueChanged handlers return
                // while m_bUpdateControlsRunning is set, so writing the defaults into the boxes
                // does not run them as user edits.
                m_bUpdateControlsRunning = true;

                // Counts the slots before the first Collapsed line, and that count is the index
                // handed out. Example: slots 0 and 1 Visible and slot 2 Collapsed gives
                // nArrayIndex 2.
                int nArrayIndex = 0;
                foreach (MyLineControl theLine in ArrayLines)
                {
                    // Deleted lines are Collapsed too, so their slots are reused.
                    if (theLine.Visibility.Equals(Visibility.Collapsed))
                    {
                        break;
                    }
                    nArrayIndex++;
                }

                // Runs before the new line gets m_bHasFocus below, so whatever it resets does not
                // undo that flag.
                DeactivateAllObjects();

                // Taking slot 29 hides ButtonAddLine. DeleteLine is the place where the button is
                // made visible again.
                if (nArrayIndex == 29)
                {
                    ButtonAddLine.Visibility = Visibility.Hidden;
                }

                // GetValue throws for an index past the end of ArrayLines, for example when no
                // slot is Collapsed, and the catch reports it through AddError. A null slot skips
                // the setup but still runs UpdateActivation and SaveUndoSettings.
                if ((MyLineControl)ArrayLines.GetValue(nArrayIndex) != null)
                {
                    MyLineControl theLineNew = (MyLineControl)ArrayLines.GetValue(nArrayIndex);

                    theLineNew.Visibility = Visibility.Visible;
                    theLineNew.m_bHasFocus = true;

                    // Each default is written to the spin box, to the stored field and to the
                    // control, so the editor and the line agree. The box writes are muted by
                    // m_bUpdateControlsRunning.
                    UpDownLineLength.Value = theLineNew.m_LengthRel = 40;
                    theLineNew.SetLength(theLineNew.m_LengthRel);

                    UpDownLineThickness.Value = theLineNew.m_ThicknessRel = 1;
                    theLineNew.SetThickness(theLineNew.m_ThicknessRel);

                    // The start position grows with the slot index. Example: slot 2 on a 1000 wide
                    // canvas gives m_PosXRel 3 percent and m_PosX 30.
                    UpDownLinePosX.Value = theLineNew.m_PosXRel = 1 + nArrayIndex;
                    theLineNew.m_PosX = CanvasPage.Width * theLineNew.m_PosXRel / 100;
                    Canvas.SetLeft(theLineNew, theLineNew.m_PosX);

                    // Same for Y with a base of 8. Slot 2 on a 700 high canvas gives 10 percent
                    // and m_PosY 70.
                    UpDownLinePosY.Value = theLineNew.m_PosYRel = 8 + nArrayIndex;
                    theLineNew.m_PosY = CanvasPage.Height * theLineNew.m_PosYRel / 100;
                    Canvas.SetTop(theLineNew, theLineNew.m_PosY);

                    UpDownLinesRotationZ.Value = theLineNew.m_ProjectionZ = 0;
                    theLineNew.SetProjectionZ(theLineNew.m_ProjectionZ);

                    // The line starts solid in Red. BlueViolet and the linear flag are stored for
                    // the gradient option, but SetBGColor receives only the first colour here.
                    theLineNew.m_bColor_Solid = true;
                    RadioBackgroundLine_Solid.IsChecked = theLineNew.m_bColor_Solid;

                    theLineNew.m_bColor_Linear = false;
                    RadioBackgroundLine_LinearGradient.IsChecked = theLineNew.m_bColor_Linear;

                    theLineNew.m_colorBackground1 = Colors.Red;
                    ColorPickerLinesBackground1.Background = new SolidColorBrush(theLineNew.m_colorBackground1);

                    theLineNew.m_colorBackground2 = Colors.BlueViolet;
                    ColorPickerLinesBackground2.Background = new SolidColorBrush(theLineNew.m_colorBackground2);

                    theLineNew.SetBGColor(theLineNew.m_colorBackground1);

                    // The info text shows m_nZIndex as it reads after BringObject2Front has run.
                    BringObject2Front(theLineNew.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + theLineNew.m_nZIndex;
                }

                // The add path passes true here, while DeleteLine passes false.
                UpdateActivation(true);

                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ButtonAddLine_Click", ex.Message);
            }
        }

        // Linie löschen ===============================================================================================================
        private void theLine_MyEventDeleteControl(object sender, MyLineControl.MyEventArgs02 e)
        {
            DeleteLine((MyLineControl)sender);
        }

        /// <summary>
        /// This is the line's own change event, so it refreshes the editor and records an undo
        /// step. MyEventUpdateControls below only refreshes the editor.
        /// </summary>
        private void theLine_MyEventDataChanged(object sender, MyLineControl.MyEventArgs02 e)
        {
            UpdateControls();
            SaveUndoSettings(false);
        }

        private void theLine_MyEventUpdateControls(object sender, MyLineControl.MyEventArgs02 e)
        {
            UpdateControls();
        }

        private void DeleteLine(MyLineControl theLine)
        {
            try
            {
                // Nothing changes unless the answer is Yes.
                if (MessageBox.Show(Application.Current.MainWindow, "Linie aus der Ansicht entfernen?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // Collapsed frees the slot for reuse; the line keeps its settings but loses
                    // focus so edits skip it.
                    theLine.Visibility = Visibility.Collapsed;
                    // Without focus the line is skipped by every editor handler, which all search
                    // for m_bHasFocus.
                    theLine.m_bHasFocus = false;

                    // A slot is free again, so the add button returns even if taking slot 29 had
                    // hidden it.
                    ButtonAddLine.Visibility = Visibility.Visible;

                    SaveUndoSettings(false);

                    UpdateActivation(false);
                }
            }
            catch (Exception ex)
            {
                AddError("DeleteLine", ex.Message);
            }
        }

        // Line Länge ========================================================================================================
        private void UpDownLineLength_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Ignores the change before the canvas and the box exist, while m_bUpdateControls is
            // off, and while code is filling the boxes.
            if (CanvasPage == null || UpDownLineLength == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            // An emptied box gives a null NewValue. The old value is written back and nothing is
            // applied to the line.
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownLineLength.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyLineControl theLine in ArrayLines)
                {
                    if (theLine.m_bHasFocus)
                    {
                        // The new length is applied first, so the checks below read the container
                        // size that results from it.
                        theLine.SetLength(Convert.ToDouble(UpDownLineLength.Value));

                        // Allowed overshoot past an edge is half a percent of the canvas width.
                        // Example: width 1000 gives 5, and a line at m_PosX 900 with container
                        // width 110 reaches 1010 > 1005, so it is refused.
                        double dTolerance = CanvasPage.Width / 200;

                        if (theLine.m_PosX + theLine.m_dContainerWidth > CanvasPage.Width + dTolerance)
                        {
                            // Refusal: the box goes back to the old value, the old length is
                            // applied again and the warning storyboard plays. m_LengthRel is not
                            // changed, and this branch saves no undo step.
                            UpDownLineLength.Value = Convert.ToDouble(e.OldValue);
                            UpdateControls();
                            theLine.SetLength(Convert.ToDouble(UpDownLineLength.Value));

                            ((System.Windows.Media.Animation.Storyboard)TryFindResource("Storyboard_TextInfoLineWarning")).Begin();
                            break;
                        }

                        // Same refusal for the bottom edge, still using the width-based tolerance.
                        if (theLine.m_PosY + theLine.m_dContainerHeight > CanvasPage.Height + dTolerance)
                        {
                            UpDownLineLength.Value = Convert.ToDouble(e.OldValue);
                            UpdateControls();
                            theLine.SetLength(Convert.ToDouble(UpDownLineLength.Value));

                            ((System.Windows.Media.Animation.Storyboard)TryFindResource("Storyboard_TextInfoLineWarning")).Begin();
                            break;
                        }

                        // A length is stored in m_LengthRel and recorded for undo only after it
                        // passes both edge checks.
                        theLine.m_LengthRel = Convert.ToDouble(UpDownLineLength.Value);
                        UpdateControls();

                        SaveUndoSettings(false);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownLineLength_ValueChanged", ex.Message);
            }
        }
        
        // Linie Stärke =====================================================================================================
        private void UpDownLineThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownLineThickness == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownLineThickness.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyLineControl theLine in ArrayLines)
                {
                    if (theLine.m_bHasFocus)
                    {
                        // There is no edge check for thickness. Whatever value the box delivers is
                        // stored and applied.
                        theLine.m_ThicknessRel = Convert.ToDouble(UpDownLineThickness.Value);

                        theLine.SetThickness(Convert.ToDouble(UpDownLineThickness.Value));
                        UpdateControls();

                        SaveUndoSettings(false);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownLineLength_ValueChanged", ex.Message);
            }
        }

        // Linie X =========================================================================================================
        private void UpDownLinePosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownLinePosX == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownLinePosX.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyLineControl theLine in ArrayLines)
                {
                    if (theLine.m_bHasFocus)
                    {
                        // While the focused line is being dragged, the box value is ignored. The
                        // return leaves the handler without UpdateControls and without an undo
                        // step.
                        if (theLine.m_bIsDragging)
                        {
                            return;
                        }

                        // Percent and pixels are kept in step. Example: 25 on a 1000 wide canvas
                        // gives m_PosX 250.
                        theLine.m_PosXRel = Convert.ToDouble(UpDownLinePosX.Value);

                        theLine.m_PosX = (CanvasPage.Width * Convert.ToDouble(UpDownLinePosX.Value)) / 100;
                        Canvas.SetLeft(theLine, theLine.m_PosX);
                        UpdateControls();

                        SaveUndoSettings(false);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownLinePosX_ValueChanged", ex.Message);
            }
        }

        // Linie Y ========================================================================================================
        private void UpDownLinePosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownLinePosY == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownLinePosY.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyLineControl theLine in ArrayLines)
                {
                    if (theLine.m_bHasFocus)
                    {
                        if (theLine.m_bIsDragging)
                        {
                            return;
                        }

                        // Same as X, but against CanvasPage.Height. Example: 10 on a 700 high
                        // canvas gives m_PosY 70.
                        theLine.m_PosYRel = Convert.ToDouble(UpDownLinePosY.Value);

                        theLine.m_PosY = (CanvasPage.Height * Convert.ToDouble(UpDownLinePosY.Value)) / 100;
                        Canvas.SetTop(theLine, theLine.m_PosY);
                        UpdateControls();

                        SaveUndoSettings(false);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownLinePosY_ValueChanged", ex.Message);
            }
        }
    }
}
