/*
 * Manages the rectangle objects on the page. Adding fills the first Collapsed slot of
 * ArrayRectangles with default size, position, colours, border and opacity-mask settings, and
 * deleting collapses the slot again. The spin boxes, check boxes and colour buttons act on the
 * rectangle with m_bHasFocus and stop at the first one found. Numeric edits share one guard:
 * canvas and box present, m_bUpdateControls set, m_bUpdateControlsRunning clear. An emptied box
 * restores its old value. The colour buttons only choose a target code in m_nColorButtonPressed
 * and seed the shared picker. The mask check box and the mask combo both end in
 * SetRectangleOpacityBrushFromImage. Most edits finish with SaveUndoSettings(false).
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
        // Neues Rechteck erstellen ========================================================================================================
        private void ButtonAddRectangle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before the boxes and check boxes are filled below. The guarded handlers
                // return while it is set, so the defaults are not applied a second time as user
                // edits.
                m_bUpdateControlsRunning = true;

                // The counter stops at the first Collapsed rectangle. Example: slots 0 to 2
                // Visible and slot 3 Collapsed gives nArrayIndex 3.
                int nArrayIndex = 0;
                // Only Collapsed counts as a free slot. A deleted rectangle is set to Collapsed,
                // so this search hands a deleted slot out again.
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.Visibility.Equals(Visibility.Collapsed))
                    {
                        break;
                    }
                    nArrayIndex++;
                }

                // Runs before the new rectangle gets m_bHasFocus below, so whatever it resets does
                // not undo that flag.
                DeactivateAllObjects();

                // Taking slot 29 hides ButtonAddRectangle. Only DeleteRectangle shows it again.
                if (nArrayIndex == 29)
                {
                    ButtonAddRectangle.Visibility = Visibility.Hidden;
                }

                // GetValue throws for an index past the end of ArrayRectangles, for example when
                // no slot is Collapsed, and the catch reports it through AddError. A null slot
                // skips the defaults but still runs UpdateActivation and the undo save.
                if ((MyRectangleControl)ArrayRectangles.GetValue(nArrayIndex) != null)
                {
                    MyRectangleControl theRectangleNew = (MyRectangleControl)ArrayRectangles.GetValue(nArrayIndex);

                    // After this, the handlers in this file treat the new rectangle as the edited
                    // one, because they all search for m_bHasFocus.
                    theRectangleNew.Visibility = Visibility.Visible;
                    theRectangleNew.m_bHasFocus = true;

                    // Centring is switched off in both the check box and the rectangle before the
                    // X position is set.
                    CheckRectangleCenterX.IsChecked = false;
                    theRectangleNew.m_bCenterX = false;

                    // The start position grows with the slot index. Slot 3 on a 1000 by 700 canvas
                    // gives 5 percent, which is m_PosX 50, and 13 percent, which is m_PosY 91.
                    UpDownRectanglePosX.Value = theRectangleNew.m_PosXRel = 2 + nArrayIndex;
                    theRectangleNew.m_PosX = CanvasPage.Width * theRectangleNew.m_PosXRel / 100;
                    Canvas.SetLeft(theRectangleNew, theRectangleNew.m_PosX);

                    UpDownRectanglePosY.Value = theRectangleNew.m_PosYRel = 10 + nArrayIndex;
                    theRectangleNew.m_PosY = CanvasPage.Height * theRectangleNew.m_PosYRel / 100;
                    Canvas.SetTop(theRectangleNew, theRectangleNew.m_PosY);

                    // Width and height are both 20, in the same units the width and height boxes
                    // pass to SetWidth and SetHeight.
                    UpDownRectangleWidth.Value = 20;
                    theRectangleNew.SetWidth(20);

                    UpDownRectangleHeight.Value = 20;
                    theRectangleNew.SetHeight(20);

                    // No rotation, and a light grey fill shown both on the colour button and on
                    // the rectangle.
                    UpDownRectangleRotationZ.Value = 0;
                    theRectangleNew.SetProjectionZ(0);

                    ColorPickerRectangleBackground1.Background = new SolidColorBrush(Colors.LightGray);
                    theRectangleNew.SetBGColor(Colors.LightGray);

                    // The border starts with radius 0 and is not shown. Thickness 10 and Red are
                    // still written to the boxes and the rectangle, so switching the border on
                    // displays them.
                    UpDownRectangleBorderRadius.Value = 0;
                    theRectangleNew.SetStrokeRadius(0);

                    CheckRectangleBorder.IsChecked = false;
                    theRectangleNew.ShowStroke(false);

                    UpDownRectangleBorderThickness.Value = 10;
                    theRectangleNew.SetStrokeThickness(10);

                    ColorPickerRectangleBorder.Background = new SolidColorBrush(Colors.Red);
                    theRectangleNew.SetStrokeColor(Colors.Red);

                    // GridRectangleStroke is hidden to match the border being off.
                    GridRectangleStroke.Visibility = Visibility.Hidden;

                    // The opacity mask starts off, with its combo hidden and reset to the first
                    // item.
                    CheckRectangleOpacityBrushFromImage.IsChecked = false;
                    ComboRectangleOpacityBrushFromImage.Visibility = Visibility.Hidden;
                    ComboRectangleOpacityBrushFromImage.SelectedIndex = 0;
                    // The stored mask image name is set directly here, not taken from the combo's
                    // selected item.
                    theRectangleNew.m_strOpacityBrushImage = "mask01";

                    // The info text shows m_nZIndex as it reads after BringObject2Front has run.
                    BringObject2Front(theRectangleNew.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + theRectangleNew.m_nZIndex;
                }

                // The add path passes true here, while DeleteRectangle passes false.
                UpdateActivation(true);

                // The undo step is taken after every default has been applied.
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                // Any exception, including an index past the end of the array, is logged under
                // this method's name and the add is dropped.
                AddError("ButtonAddRectangle_Click", ex.Message);
            }
        }

        // Rectangle löschen ===============================================================================================================
        private void theRectangle_MyEventDeleteControl(object sender, MyRectangleControl.MyEventArgs02 e)
        {
            DeleteRectangle((MyRectangleControl)sender);
        }

        /// <summary>
        /// Unlike the line version, this only records an undo step. UpdateControls is not called.
        /// </summary>
        private void theRectangle_MyEventDataChanged(object sender, MyRectangleControl.MyEventArgs02 e)
        {
            SaveUndoSettings(false);
        }

        private void DeleteRectangle(MyRectangleControl theRectangle)
        {
            try
            {
                // Nothing changes unless the answer is Yes.
                if (MessageBox.Show(Application.Current.MainWindow, "Rechteck aus der Ansicht entfernen?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // Collapsed, which returns this slot to the free-slot search in
                    // ButtonAddRectangle_Click.
                    theRectangle.Visibility = Visibility.Collapsed;
                    // Without focus the rectangle is skipped by every editor handler in this file.
                    theRectangle.m_bHasFocus = false;

                    // A slot is free again, so the add button returns even if taking slot 29 had
                    // hidden it.
                    ButtonAddRectangle.Visibility = Visibility.Visible;

                    SaveUndoSettings(false);

                    UpdateActivation(false);
                }
            }
            catch (Exception ex)
            {
                AddError("DeleteRectangle", ex.Message);
            }
        }

        // Rectangle Breite ändern ========================================================================================================
        private void UpDownRectangleWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Ignores the change before the canvas and the box exist, while m_bUpdateControls is
            // off, and while code is filling the boxes.
            if (CanvasPage == null || UpDownRectangleWidth == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            // An emptied box gives a null NewValue. The old value is written back and the
            // rectangle is left as it was.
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
                        // Unlike the line length, there is no check against the canvas edges. The
                        // box value is stored in m_WidthRel and applied as it is.
                        theRectangle.m_WidthRel = Convert.ToDouble(UpDownRectangleWidth.Value);

                        theRectangle.SetWidth(Convert.ToDouble(UpDownRectangleWidth.Value));

                        // UpdateControls runs before the undo save, so the editor reflects the new
                        // width when the step is taken.
                        UpdateControls();

                        SaveUndoSettings(false);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownRectangleWidth_ValueChanged", ex.Message);
            }
        }

        // Rectangle Höhe ändern ==========================================================================================================
        private void UpDownRectangleHeight_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownRectangleHeight == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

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
                        // Height follows the same steps as width: it is stored in m_HeightRel,
                        // applied, refreshed and recorded, with no edge check.
                        theRectangle.m_HeightRel = Convert.ToDouble(UpDownRectangleHeight.Value);

                        theRectangle.SetHeight(Convert.ToDouble(UpDownRectangleHeight.Value));

                        UpdateControls();

                        SaveUndoSettings(false);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownRectangleWidth_ValueChanged", ex.Message);
            }
        }

        // Rectangle X ========================================================================================================
        private void UpDownRectanglePosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownRectanglePosX == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownRectanglePosX.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        // While the focused rectangle is being dragged, the box value is ignored.
                        // The return leaves the handler without UpdateControls and without an undo
                        // step.
                        if (theRectangle.m_bIsDragging)
                        {
                            return;
                        }

                        // Percent and pixels are kept in step. Example: 40 on a 1000 wide canvas
                        // gives m_PosX 400.
                        theRectangle.m_PosXRel = Convert.ToDouble(UpDownRectanglePosX.Value);

                        theRectangle.m_PosX = (CanvasPage.Width * Convert.ToDouble(UpDownRectanglePosX.Value)) / 100;
                        Canvas.SetLeft(theRectangle, theRectangle.m_PosX);
                        UpdateControls();

                        SaveUndoSettings(false);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownRectanglePosX_ValueChanged", ex.Message);
            }
        }

        // Rectangle X zentrieren =============================================================================================================
        private void CheckRectangleCenterX_Click(object sender, RoutedEventArgs e)
        {
            // The check box state is not read here. Every click refreshes the controls and records
            // an undo step.
            UpdateControls();

            SaveUndoSettings(false);
        }

        // Rectangle Y ========================================================================================================
        private void UpDownRectanglePosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownRectanglePosY == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            if (e.NewValue == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownRectanglePosY.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        // The same drag rule as for X applies.
                        if (theRectangle.m_bIsDragging)
                        {
                            return;
                        }

                        // Same as X, but against CanvasPage.Height. Example: 10 on a 700 high
                        // canvas gives m_PosY 70.
                        theRectangle.m_PosYRel = Convert.ToDouble(UpDownRectanglePosY.Value);

                        theRectangle.m_PosY = (CanvasPage.Height * Convert.ToDouble(UpDownRectanglePosY.Value)) / 100;
                        Canvas.SetTop(theRectangle, theRectangle.m_PosY);
                        UpdateControls();

                        SaveUndoSettings(false);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownRectanglePosY_ValueChanged", ex.Message);
            }
        }

        // Rectangle Drehung Z ============================================================================================================
        private void UpDownRectangleRotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownRectangleRotationZ == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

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
                        // Rotation goes only to the control through SetProjectionZ. No stored
                        // field is written here, and UpdateControls is not called.
                        theRectangle.SetProjectionZ(Convert.ToDouble(UpDownRectangleRotationZ.Value));

                        SaveUndoSettings(false);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownRectangleRotationZ_ValueChanged", ex.Message);
            }
        }

        // Rectangle Hintergrundfarbe =========================================================================================================
        private void ColorPickerRectangleBackground1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        // Code 40 marks the rectangle background as the target of the shared
                        // colour picker. SetSelectedColor is seeded with the current
                        // m_colorBackground1, and nothing is applied to the rectangle here.
                        m_nColorButtonPressed = 40;
                        SetSelectedColor(theRectangle.m_colorBackground1);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("ColorPickerTextBackground_Click", ex.Message);
            }
        }

        // Rectangle Border Radius ========================================================================================================
        private void UpDownRectangleBorderRadius_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownRectangleBorderRadius == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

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
                        // The radius is passed straight to SetStrokeRadius and then recorded for
                        // undo, without UpdateControls.
                        theRectangle.SetStrokeRadius(Convert.ToDouble(UpDownRectangleBorderRadius.Value));

                        SaveUndoSettings(false);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownRectangleBorderRadius_ValueChanged", ex.Message);
            }
        }

        // Rectangle Border an =============================================================================================================
        private void CheckRectangleBorder_Click(object sender, RoutedEventArgs e)
        {
            // There is no null-value check, because a click carries no value. The same guard as
            // the numeric edits still applies.
            if (CanvasPage == null || CheckRectangleBorder == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        // The check box state is cast to bool and passed to ShowStroke.
                        // UpdateControls follows, which the radius and thickness edits skip.
                        theRectangle.ShowStroke((bool)CheckRectangleBorder.IsChecked);

                        UpdateControls();

                        SaveUndoSettings(false);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("CheckImageBorder_Click", ex.Message);
            }
        }

        // Rectangle Border Stärke =========================================================================================================
        private void UpDownRectangleBorderThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownRectangleBorderThickness == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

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
                        // The thickness is applied even while the border is hidden. The border
                        // shows it once ShowStroke(true) runs.
                        theRectangle.SetStrokeThickness(Convert.ToDouble(UpDownRectangleBorderThickness.Value));

                        SaveUndoSettings(false);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownRectangleBorderThickness_ValueChanged", ex.Message);
            }
        }

        // Rectangle Border Farbe =========================================================================================================
        private void ColorPickerRectangleBorder_Click(object sender, RoutedEventArgs e)
        {
            // This guard tests the canvas, the button and m_bUpdateControls, but not
            // m_bUpdateControlsRunning.
            if (CanvasPage == null || ColorPickerRectangleBorder == null || !m_bUpdateControls)
            {
                return;
            }

            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    if (theRectangle.m_bHasFocus)
                    {
                        // Code 41 marks the border colour as the picker's target, and the picker
                        // starts from m_StrokeColor.
                        m_nColorButtonPressed = 41;
                        SetSelectedColor(theRectangle.m_StrokeColor);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("ColorPickerRectangleBorder_Click", ex.Message);
            }
        }

        // Rectangle Opacity Brush From Image an -----------------------------------------------------------------------------------------
        private void CheckRectangleOpacityBrushFromImage_Click(object sender, RoutedEventArgs e)
        {
            // A click goes straight to SetRectangleOpacityBrushFromImage, without the m_bInitReady
            // and update guard that the combo handler uses.
            SetRectangleOpacityBrushFromImage();
        }

        // Rectangle Opacity Brush From Image Combo -----------------------------------------------------------------------------------------
        private void ComboRectangleOpacityBrushFromImage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // While m_bInitReady is clear, m_bUpdateControls is off or m_bUpdateControlsRunning is
            // set, a new selection is not applied to the rectangle.
            if (!m_bInitReady || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            SetRectangleOpacityBrushFromImage();
        }

        // Rectangle Opacity From Image Imagebox selektieren   ------------------------------------------
        public void SelectRectangleOpacityBrushImage(string strImage)
        {
            // Selects the first item whose Tag string equals strImage exactly, runs DoEvents(true)
            // and returns. If no item matches, the current selection stays as it is.
            foreach (ComboBoxItem comboBoxItem in ComboRectangleOpacityBrushFromImage.Items)
            {
                if (comboBoxItem.Tag.ToString().Equals(strImage))
                {
                    ComboRectangleOpacityBrushFromImage.SelectedItem = comboBoxItem;
                    DoEvents(true);
                    return;
                }
            }
        }
        
        // Setzt die Imagebox für Opacity
        private void SetRectangleOpacityBrushFromImage()
        {
            // Returns quietly until the canvas, the check box and the combo all exist.
            if (CanvasPage == null || CheckRectangleOpacityBrushFromImage == null || ComboRectangleOpacityBrushFromImage == null)
            {
                return;
            }

            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    // A null entry ends the whole search at once, so slots after it are never
                    // checked.
                    if (theRectangle == null)
                    {
                        return;
                    }

                    if (theRectangle.m_bHasFocus)
                    {
                        // Passes the check box state and the Tag of the selected combo item as the
                        // image name. A null SelectedItem throws here and is reported through
                        // AddError.
                        theRectangle.ShowOpacityBrushFromImage((bool)CheckRectangleOpacityBrushFromImage.IsChecked, 
                         ((ComboBoxItem)ComboRectangleOpacityBrushFromImage.SelectedItem).Tag.ToString());

                        // UpdateControls runs before the undo save, as in the other edits that
                        // change what the editor shows.
                        UpdateControls();

                        SaveUndoSettings(false);

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("SetRectangleOpacityBrushFromImage", ex.Message);
            }
        }
    }
}
