/*
 * Manages rectangle objects on the design canvas. ArrayRectangles is used as a pool of slots:
 * adding one makes the first collapsed entry visible with defaults, and deleting one collapses it
 * again. The numeric up-down and checkbox handlers apply their value to the rectangle with
 * m_bHasFocus set. Most handlers use the same guards as the line handlers: they skip while the
 * canvas or control is missing, while m_bUpdateControls is false, or while
 * m_bUpdateControlsRunning is set, and they restore the old value on empty input. The color
 * buttons do not change colors directly; they store a code in m_nColorButtonPressed and pass the
 * current color to SetSelectedColor. The opacity-mask handlers share
 * SetRectangleOpacityBrushFromImage, which reads both the checkbox and the selected combo item.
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
        /// The add works like the line add. It sets m_bUpdateControlsRunning so the panel values
        /// assigned below are not applied again by their handlers, takes the first collapsed slot,
        /// and hides the add button when that slot is index 29.
        /// </summary>
        private void ButtonAddRectangle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_bUpdateControlsRunning = true;

                // nIndex counts the visible rectangles before the first collapsed one. With slots
                // 0 and 1 visible and slot 2 collapsed, nIndex = 2.
                int nIndex = 0;
                foreach (MyRectangleControl theRect in ArrayRectangles)
                {
                    if (theRect.Visibility.Equals(Visibility.Collapsed))
                        break;
                    nIndex += 1;
                }
                DeactivateAllObjects();
                if (nIndex == 29)
                    ButtonAddRectangle.Visibility = Visibility.Collapsed;

                if (ArrayRectangles.GetValue(nIndex) != null)
                {
                    MyRectangleControl theRectangle;
                    theRectangle = (MyRectangleControl)ArrayRectangles.GetValue(nIndex);
                    theRectangle.Visibility = Visibility.Visible;
                    // Focus is set after DeactivateAllObjects, so the new rectangle is the only
                    // one the focus loops below will find.
                    theRectangle.m_bHasFocus = true;

                    //Position
                    CheckRectangleCenterX.IsChecked = false;
                    // Horizontal centering is switched off, and the unchecked checkbox state is
                    // copied into m_bCenterX.
                    theRectangle.m_bCenterX = (Boolean)CheckRectangleCenterX.IsChecked;

                    // The start position is 2 + nIndex percent of the width and 10 + nIndex
                    // percent of the height. For nIndex = 2 on an 800 by 600 canvas, the position
                    // is 4 percent and 12 percent, which is 32 by 72 pixels.
                    UpDownRectanglePosX.Value = theRectangle.m_PosXRel = 2 + nIndex;
                    theRectangle.m_PosX = CanvasPage.Width * theRectangle.m_PosXRel / 100;
                    Canvas.SetLeft((UIElement)theRectangle, theRectangle.m_PosX);

                    UpDownRectanglePosY.Value = theRectangle.m_PosYRel = 10 + nIndex;
                    theRectangle.m_PosY = (CanvasPage.Height * theRectangle.m_PosYRel) / 100;
                    Canvas.SetTop((UIElement)theRectangle, theRectangle.m_PosY);

                    //Width/Height
                    UpDownRectangleWidth.Value = 20;
                    // The default size is 20 by 20 and is applied only through SetWidth and
                    // SetHeight. This block does not assign m_WidthRel or m_HeightRel.
                    theRectangle.SetWidth(20);
                    UpDownRectangleHeight.Value = 20;
                    theRectangle.SetHeight(20);

                    //Rotation
                    UpDownRectangleRotationZ.Value = 0;
                    // A new rectangle starts with no rotation.
                    theRectangle.SetProjectionZ(0);

                    //Color
                    ColorPickerRectangleBackground1.Background = new SolidColorBrush(Colors.LightGray);
                    // The background starts light gray. The picker button's brush is set to match.
                    theRectangle.SetBGColor(Colors.LightGray);

                    //Border
                    UpDownRectangleBorderRadius.Value = 0;
                    // The border starts hidden with square corners. Its thickness of 10 and red
                    // color are still preset, so enabling the border later shows those values. The
                    // border settings grid is collapsed as well.
                    theRectangle.SetStrokeRadius(0);
                    CheckRectangleBorder.IsChecked = false;
                    theRectangle.ShowStroke(false);
                    UpDownRectangleBorderThickness.Value = 10;
                    theRectangle.SetStrokeThickness(10);
                    ColorPickerRectangleBorder.Background = new SolidColorBrush(Colors.Red);
                    theRectangle.SetStrokeColor(Colors.Red);
                    GridRectangleStroke.Visibility = Visibility.Collapsed;

                    //Mask
                    CheckRectangleOpacityBrushFromImage.IsChecked = false;
                    // The opacity mask starts off. The image combo is hidden and reset to its
                    // first item, and the rectangle's mask name is set to "mask01".
                    ComboRectangleOpacityBrushFromImage.Visibility = Visibility.Collapsed;
                    ComboRectangleOpacityBrushFromImage.SelectedIndex = 0;
                    theRectangle.m_strOpacityBrushImage = "mask01";

                    // After the rectangle is brought to the front, the info text shows its
                    // z-index.
                    BringObject2Front(theRectangle.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + theRectangle.m_nZIndex;
                }
                // As with lines, this runs even when no slot was filled, and the add is then saved
                // as an undo step.
                UpdateActivation(true);
                SaveUndoSettings(false);
            }
            catch (Exception ex) { AddError("ButtonAddRectangle_Click", ex.Message); }
        }
        /// <summary>
        /// Delete requests raised by a rectangle control go through the confirmation in
        /// DeleteRectangle.
        /// </summary>
        private void theRectangle_MyEventDeleteControl(object sender, MyRectangleControl.MyEventArgs02 e)
        {
            DeleteRectangle((MyRectangleControl)sender);
        }
        /// <summary>
        /// A change reported by the rectangle only records an undo state. Unlike the line version,
        /// the panel is not refreshed here.
        /// </summary>
        private void theRectangle_MyEventDataChanged(object sender, MyRectangleControl.MyEventArgs02 e)
        {
            SaveUndoSettings(false);
        }
        /// <summary>
        /// After a Yes answer, the rectangle is collapsed and loses focus but stays in
        /// ArrayRectangles for reuse. The add button is shown again because a slot is now free.
        /// </summary>
        private void DeleteRectangle(MyRectangleControl theRectangle)
        {
            try
            {
                if (MessageBox.Show(Application.Current.MainWindow, "Rechteck aus der Ansicht entfernen?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    theRectangle.Visibility = Visibility.Collapsed;
                    theRectangle.m_bHasFocus = false;
                    ButtonAddRectangle.Visibility = Visibility.Visible;
                    SaveUndoSettings(false);
                    UpdateActivation(false);
                }
            }
            catch (Exception ex) { AddError("DeleteRectangle", ex.Message); }
        }
        /// <summary>
        /// Width has no bounds check. The value is stored as m_WidthRel and applied to the focused
        /// rectangle as entered.
        /// </summary>
        private void UpDownRectangleWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownRectangleWidth == null)
                return;
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownRectangleWidth.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        theRectangle.m_WidthRel = Convert.ToDouble(UpDownRectangleWidth.Value);
                        theRectangle.SetWidth(Convert.ToDouble(UpDownRectangleWidth.Value));

                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("UpDownRectangleWidth_ValueChanged", ex.Message); }
        }
        /// <summary>
        /// Height is handled the same way as width, through m_HeightRel and SetHeight.
        /// </summary>
        private void UpDownRectangleHeight_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownRectangleHeight == null)
                return;
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownRectangleHeight.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        theRectangle.m_HeightRel = Convert.ToDouble(UpDownRectangleHeight.Value);
                        theRectangle.SetHeight(Convert.ToDouble(UpDownRectangleHeight.Value));

                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("UpDownRectangleWidth_ValueChanged", ex.Message); }
        }
        /// <summary>
        /// Converts the entered percentage to a pixel X offset on the canvas.
        /// </summary>
        private void UpDownRectanglePosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownRectanglePosX == null)
                return;
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownRectanglePosX.Value = Convert.ToDouble(e.OldValue); ;
                return;
            }
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        // While the focused rectangle is being dragged, the handler returns
                        // without changing its position.
                        if (theRectangle.m_bIsDragging == true) //DragDrop
                            return;

                        theRectangle.m_PosXRel = Convert.ToDouble(UpDownRectanglePosX.Value);
                        // The pixel X is the canvas width times the percentage over 100. A value
                        // of 10 on a 1000-wide canvas places the rectangle at 100.
                        theRectangle.m_PosX = (CanvasPage.Width * Convert.ToDouble(UpDownRectanglePosX.Value)) / 100;
                        Canvas.SetLeft((UIElement)theRectangle, theRectangle.m_PosX);

                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("UpDownRectanglePosX_ValueChanged", ex.Message); }
        }
        /// <summary>
        /// Has no guards. The handler refreshes the panel and records an undo state.
        /// </summary>
        private void CheckRectangleCenterX_Click(object sender, RoutedEventArgs e)
        {
            UpdateControls();
            SaveUndoSettings(false);
        }
        /// <summary>
        /// The vertical counterpart of the X handler. It uses the canvas height and Canvas.SetTop.
        /// </summary>
        private void UpDownRectanglePosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownRectanglePosY == null)
                return;
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownRectanglePosY.Value = Convert.ToDouble(e.OldValue); ;
                return;
            }
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        // Returns without changes during a drag, as in the X handler.
                        if (theRectangle.m_bIsDragging == true) //DragDrop
                            return;

                        theRectangle.m_PosYRel = Convert.ToDouble(UpDownRectanglePosY.Value);
                        // A value of 20 on a 500-high canvas gives m_PosY = 100.
                        theRectangle.m_PosY = (CanvasPage.Height * Convert.ToDouble(UpDownRectanglePosY.Value)) / 100;
                        Canvas.SetTop((UIElement)theRectangle, theRectangle.m_PosY);

                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("UpDownRectanglePosY_ValueChanged", ex.Message); }
        }
        /// <summary>
        /// Rotation is applied through SetProjectionZ and saved as an undo step, without calling
        /// UpdateControls.
        /// </summary>
        private void UpDownRectangleRotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownRectangleRotationZ == null)
                return;
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownRectangleRotationZ.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        theRectangle.SetProjectionZ(Convert.ToDouble(UpDownRectangleRotationZ.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("UpDownRectangleRotationZ_ValueChanged", ex.Message); }
        }
        /// <summary>
        /// Has no canvas or update-flag guards. Code 40 in m_nColorButtonPressed marks the
        /// rectangle background as the target, and the rectangle's current background color is
        /// passed to SetSelectedColor.
        /// </summary>
        private void ColorPickerRectangleBackground1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        m_nColorButtonPressed = 40;
                        SetSelectedColor(theRectangle.m_colorBackground1);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("ColorPickerTextBackground_Click", ex.Message); }
        }
        /// <summary>
        /// The corner radius is applied directly to the focused rectangle. The panel is not
        /// refreshed.
        /// </summary>
        private void UpDownRectangleBorderRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownRectangleBorderRadius == null)
                return;
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownRectangleBorderRadius.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        theRectangle.SetStrokeRadius(Convert.ToDouble(UpDownRectangleBorderRadius.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("UpDownRectangleBorderRadius_ValueChanged", ex.Message); }
        }
        /// <summary>
        /// Casting IsChecked to Boolean throws if the checkbox is in its null state; the catch logs
        /// that exception. UpdateControls follows ShowStroke, so the panel matches the new border
        /// visibility.
        /// </summary>
        private void CheckRectangleBorder_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || CheckRectangleBorder == null)
                return;
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true)
                return;
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        theRectangle.ShowStroke((Boolean)CheckRectangleBorder.IsChecked);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }

            }
            catch (Exception ex) { AddError("CheckImageBorder_Click", ex.Message); }
        }
        /// <summary>
        /// The border thickness is applied directly, with no refresh, and then saved as an undo
        /// step.
        /// </summary>
        private void UpDownRectangleBorderThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownRectangleBorderThickness == null)
                return;
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true)
                return;
            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownRectangleBorderThickness.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        theRectangle.SetStrokeThickness(Convert.ToDouble(UpDownRectangleBorderThickness.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("UpDownRectangleBorderThickness_ValueChanged", ex.Message); }
        }
        /// <summary>
        /// This picker checks m_bUpdateControls but not m_bUpdateControlsRunning. Code 41 marks the
        /// border as the target, and the current stroke color is passed as the starting color.
        /// </summary>
        private void ColorPickerRectangleBorder_Click(object sender, RoutedEventArgs e)
        {
            if (CanvasPage == null || ColorPickerRectangleBorder == null)
                return;
            if (m_bUpdateControls == false)
                return;
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        m_nColorButtonPressed = 41;
                        SetSelectedColor(theRectangle.m_StrokeColor);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("ColorPickerRectangleBorder_Click", ex.Message); }
        }
        /// <summary>
        /// The checkbox click calls the shared apply method without the update-flag guards used by
        /// the combo handler.
        /// </summary>
        private void CheckRectangleOpacityBrushFromImage_Click(object sender, RoutedEventArgs e)
        {
            SetRectangleOpacityBrushFromImage();
        }
        /// <summary>
        /// Selection changes are ignored until m_bInitReady is set and while the update flags block
        /// edits. Selections made in that state, including ones through
        /// SelectRectangleOpacityBrushImage, do not reapply the mask.
        /// </summary>
        private void ComboRectangleOpacityBrushFromImage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (m_bInitReady == false)
                return;
            if (m_bUpdateControls == false || m_bUpdateControlsRunning == true)
                return;
            SetRectangleOpacityBrushFromImage();
        }
        /// <summary>
        /// Selects the first combo item whose Tag text equals strImage, processes pending events
        /// through DoEvents(true), and stops. If nothing matches, the selection stays unchanged. An
        /// item with a null Tag makes the ToString call throw, and this method does not catch it.
        /// </summary>
        public void SelectRectangleOpacityBrushImage(string strImage)
        {
            foreach (System.Windows.Controls.ComboBoxItem theItem in ComboRectangleOpacityBrushFromImage.Items)
            {
                if (theItem.Tag.ToString().Equals(strImage))
                {
                    ComboRectangleOpacityBrushFromImage.SelectedItem = theItem;
                    DoEvents(true);
                    return;
                }
            }
        }
        /// <summary>
        /// Passes the checkbox state and the selected item's Tag text to the focused rectangle. If
        /// no item is selected, the "as" cast yields null and the Tag access throws; the catch logs
        /// that exception.
        /// </summary>
        private void SetRectangleOpacityBrushFromImage()
        {
            if (CanvasPage == null || CheckRectangleOpacityBrushFromImage == null || ComboRectangleOpacityBrushFromImage == null)
                return;
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    // A null entry ends the whole search, so rectangles after it are never
                    // checked.
                    if (theRectangle == null)
                        return;
                    if (theRectangle.m_bHasFocus)
                    {
                        theRectangle.ShowOpacityBrushFromImage((Boolean)CheckRectangleOpacityBrushFromImage.IsChecked,
                            ((ComboRectangleOpacityBrushFromImage.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag).ToString());
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex) { AddError("SetRectangleOpacityBrushFromImage", ex.Message); }
        }
    }
}
