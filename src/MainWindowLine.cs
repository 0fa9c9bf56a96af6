/*
 * Manages the line objects on the design canvas from the main window. Adding a line reuses the
 * first collapsed control in ArrayLines, and deleting one only collapses it, so the array works as
 * a fixed pool of slots. The numeric up-down handlers each apply their value to whichever line has
 * m_bHasFocus set. Each handler first skips while the canvas or field is missing, while
 * m_bUpdateControls is false, or while m_bUpdateControlsRunning is set; on empty input it restores
 * the old value. Accepted changes then call UpdateControls to refresh the panel and
 * SaveUndoSettings(false) to record an undo state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    public partial class MainWindow
    {
        /// <summary>
        /// Sets m_bUpdateControlsRunning before anything else, so the up-down values assigned below
        /// are ignored by their ValueChanged guards instead of being applied a second time.
        /// </summary>
        private void ButtonAddLine_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_bUpdateControlsRunning = true;

                // nIndex becomes the index of the first collapsed line, i.e. the count of visible
                // lines in front of it. For example, if slots 0 to 2 are visible and slot 3 is
                // collapsed, the loop breaks with nIndex = 3.
                int nIndex = 0;
                foreach (MyLineControl theLine in ArrayLines)
                {
                    if (theLine.Visibility.Equals(Visibility.Collapsed))
                        break;
                    nIndex += 1;
                }
                // Clears focus from every object before the new line takes it, so the focus-based
                // loops in the handlers find only this line.
                DeactivateAllObjects();
                // The add button is hidden once slot 29 is handed out; DeleteLine shows it again.
                if (nIndex == 29)
                    ButtonAddLine.Visibility = Visibility.Collapsed;

                // All defaults are written twice, once into the line's fields and once into the
                // matching panel control, so the panel shows the new line's state without a
                // separate refresh.
                if (ArrayLines.GetValue(nIndex) != null)
                {
                    MyLineControl theLine;
                    theLine = (MyLineControl)ArrayLines.GetValue(nIndex);
                    theLine.Visibility = Visibility.Visible;
                    theLine.m_bHasFocus = true;

                    //Size
                    UpDownLineLength.Value = theLine.m_LengthRel = 40;
                    // The default length is 40 and the default thickness is 1; both are stored as
                    // relative values and then applied through the control's setters.
                    theLine.SetLength(theLine.m_LengthRel);
                    UpDownLineThickness.Value = theLine.m_ThicknessRel = 1;
                    theLine.SetThickness(theLine.m_ThicknessRel);

                    //Position
                    UpDownLinePosX.Value = theLine.m_PosXRel = 1 + nIndex;
                    // The relative X is a percentage of the canvas width and grows by one per
                    // slot. For nIndex = 3 on an 800-wide canvas, m_PosXRel = 4 and m_PosX = 800 *
                    // 4 / 100 = 32. Each new line therefore starts one percent further right and
                    // one percent further down than the previous slot.
                    theLine.m_PosX = (CanvasPage.Width * theLine.m_PosXRel) / 100;
                    Canvas.SetLeft((UIElement)theLine, theLine.m_PosX);
                    // The Y offset works the same way from 8 percent. For nIndex = 3 on a 600-high
                    // canvas, m_PosYRel = 11 and m_PosY = 66.
                    UpDownLinePosY.Value = theLine.m_PosYRel = 8 + nIndex;
                    theLine.m_PosY = (CanvasPage.Height * theLine.m_PosYRel) / 100;
                    Canvas.SetTop((UIElement)theLine, theLine.m_PosY);

                    //Rotation
                    UpDownLinesRotationZ.Value = theLine.m_ProjectionZ = 0;
                    // A new line starts with no rotation.
                    theLine.SetProjectionZ(theLine.m_ProjectionZ);

                    //Colors
                    theLine.m_bColor_Solid = true;
                    // The line starts as a solid red fill. BlueViolet is stored only as the second
                    // gradient color, and just m_colorBackground1 is applied to the line.
                    RadioBackgroundLine_Solid.IsChecked = theLine.m_bColor_Solid;
                    theLine.m_bColor_Linear = false;
                    RadioBackgroundLine_LinearGradient.IsChecked = theLine.m_bColor_Linear;
                    theLine.m_colorBackground1 = Colors.Red;
                    ColorPickerLinesBackground1.Background = new SolidColorBrush(theLine.m_colorBackground1);
                    theLine.m_colorBackground2 = Colors.BlueViolet;
                    ColorPickerLinesBackground2.Background = new SolidColorBrush(theLine.m_colorBackground2);
                    theLine.SetBGColor(theLine.m_colorBackground1);

                    // Moves the new line above the other objects by its z-index.
                    BringObject2Front(theLine.m_nZIndex);
                }
                // The activation update runs after every add, even when no slot was filled; the
                // add is then saved as an undo step.
                UpdateActivation(true);
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("ButtonAddLine_Click", ex.Message); }
        }
        /// <summary>
        /// Delete requests raised by a line control go through the same confirmation as any other
        /// delete.
        /// </summary>
        private void theLine_MyEventDeleteControl(object sender, MyLineControl.MyEventArgs02 e)
        {
            DeleteLine((MyLineControl)sender);
        }
        /// <summary>
        /// A change reported by the line itself refreshes the panel and is saved as an undo step.
        /// </summary>
        private void theLine_MyEventDataChanged(object sender, MyLineControl.MyEventArgs02 e)
        {
            UpdateControls();
            SaveUndoSettings(false);
        }
        /// <summary>
        /// Only refreshes the panel; unlike the data-changed event, this does not create an undo
        /// entry.
        /// </summary>
        private void theLine_MyEventUpdateControls(object sender, MyLineControl.MyEventArgs02 e)
        {
            UpdateControls();
        }
        /// <summary>
        /// After confirmation the line is collapsed and loses focus but stays in ArrayLines. The
        /// next add can then reuse that slot, which is also why the add button becomes visible
        /// again.
        /// </summary>
        private void DeleteLine(MyLineControl theLine)
        {
            try
            {
                if (MessageBox.Show(Application.Current.MainWindow, "Linie aus der Ansicht entfernen?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    theLine.Visibility = Visibility.Collapsed;
                    theLine.m_bHasFocus = false;
                    ButtonAddLine.Visibility = Visibility.Visible;
                    SaveUndoSettings(false);
                    UpdateActivation(false);
                }
            }
            catch (Exception ex) { AddError("DeleteLine", ex.Message); }
        }
        /// <summary>
        /// Only the length handler checks bounds. The new length is applied first, then the line's
        /// position plus its container size is compared with the canvas. If the line would extend
        /// past an edge, the old length is restored and a warning animation plays.
        /// </summary>
        private void UpDownLineLength_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownLineLength == null)
                return;
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true)
                return;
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
                        // SetLength runs before the bounds check, which reads m_dContainerWidth
                        // and m_dContainerHeight.
                        theLine.SetLength(Convert.ToDouble(UpDownLineLength.Value));

                        // The tolerance is half a percent of the canvas width, and the vertical
                        // check below reuses it. For example, on a 1000-wide canvas dblDiff is 5,
                        // so a line at m_PosX 900 with container width 110 gives 1010 > 1005 and
                        // is rejected.
                        double dblDiff = CanvasPage.Width / 200.00; //0.5%
                        if (theLine.m_PosX + theLine.m_dContainerWidth > CanvasPage.Width + dblDiff)
                        {
                            // Rejection puts the old value back in the field, refreshes the panel
                            // and reapplies the old length before starting the warning storyboard.
                            UpDownLineLength.Value = Convert.ToDouble(e.OldValue);
                            UpdateControls();
                            theLine.SetLength(Convert.ToDouble(UpDownLineLength.Value));
                            ((System.Windows.Media.Animation.Storyboard)(this.TryFindResource("Storyboard_TextInfoLineWarning"))).Begin();
                            break;
                        }
                        if (theLine.m_PosY + theLine.m_dContainerHeight > CanvasPage.Height + dblDiff)
                        {
                            UpDownLineLength.Value = Convert.ToDouble(e.OldValue);
                            UpdateControls();
                            theLine.SetLength(Convert.ToDouble(UpDownLineLength.Value));
                            ((System.Windows.Media.Animation.Storyboard)(this.TryFindResource("Storyboard_TextInfoLineWarning"))).Begin();
                            break;
                        }

                        // m_LengthRel is written only after both bounds checks pass, so a rejected
                        // length is never stored on the line.
                        theLine.m_LengthRel = Convert.ToDouble(UpDownLineLength.Value);

                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("UpDownLineLength_ValueChanged", ex.Message); }
        }
        /// <summary>
        /// Thickness has no bounds check. The value is stored as m_ThicknessRel and applied to the
        /// focused line as entered.
        /// </summary>
        private void UpDownLineThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownLineThickness == null)
                return;
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true)
                return;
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
                        theLine.m_ThicknessRel = Convert.ToDouble(UpDownLineThickness.Value);
                        theLine.SetThickness(Convert.ToDouble(UpDownLineThickness.Value));

                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("UpDownLineLength_ValueChanged", ex.Message); }
        }
        /// <summary>
        /// Converts the entered percentage to a pixel offset from the left edge of the canvas.
        /// </summary>
        private void UpDownLinePosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownLinePosX == null)
                return;
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true)
                return;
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
                        // While the focused line is being dragged, the handler returns without
                        // touching its position.
                        if (theLine.m_bIsDragging == true) //DragDrop
                            return;

                        theLine.m_PosXRel = Convert.ToDouble(UpDownLinePosX.Value);
                        // The pixel X is the canvas width times the percentage over 100. A value
                        // of 25 on an 800-wide canvas places the line at 200.
                        theLine.m_PosX = (CanvasPage.Width * Convert.ToDouble(UpDownLinePosX.Value)) / 100;
                        Canvas.SetLeft((UIElement)theLine, theLine.m_PosX);

                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("UpDownLinePosX_ValueChanged", ex.Message); }
        }
        /// <summary>
        /// The vertical counterpart of the X handler. It uses the canvas height and Canvas.SetTop.
        /// </summary>
        private void UpDownLinePosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownLinePosY == null)
                return;
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true)
                return;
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
                        // Returns without changes during a drag, as in the X handler.
                        if (theLine.m_bIsDragging == true) //DragDrop
                            return;

                        theLine.m_PosYRel = Convert.ToDouble(UpDownLinePosY.Value);
                        // A value of 50 on a 600-high canvas gives m_PosY = 300.
                        theLine.m_PosY = (CanvasPage.Height * Convert.ToDouble(UpDownLinePosY.Value)) / 100;
                        Canvas.SetTop((UIElement)theLine, theLine.m_PosY);

                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("UpDownLinePosY_ValueChanged", ex.Message); }
        }
    }
}
