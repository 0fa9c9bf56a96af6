/*
 * Adds clip art to the page and switches which category list of clip art is shown. The add handler
 * reuses the first collapsed control in ArrayClipArts. It copies in the content chosen in the
 * visible category combo box, then applies width, position and rotation from the up-down controls.
 * It then raises the control to the front, records an undo step, and sets m_bUpdateControlsRunning
 * for the duration so that change handlers such as the category switch below ignore the updates.
 */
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

        // Stamp Methods







        // ClipArt Methods
        private void ButtonAddClipArt_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag makes handlers that check it, such as
                // ComboClips_Selection_SelectionChanged, return early while this method changes
                // controls.
                m_bUpdateControlsRunning = true;
                int nClipArtIndex = 0;
                // Finds the first collapsed slot; visible slots before it count as already in use.
                foreach (MyClipArtControl clipart in ArrayClipArts)
                {
                    if (clipart.Visibility == Visibility.Collapsed)
                        break;
                    nClipArtIndex++;
                }
                DeactivateAllObjects();
                // Filling slot 19 hides the add button, so no further clip art can be added from
                // it.
                if (nClipArtIndex == 19)
                    ButtonAddClipArt.Visibility = Visibility.Hidden;
                if ((MyClipArtControl)ArrayClipArts.GetValue(nClipArtIndex) != null)
                {
                    MyClipArtControl ClipArt = (MyClipArtControl)ArrayClipArts.GetValue(nClipArtIndex);
                    ClipArt.Visibility = Visibility.Visible;
                    ClipArt.m_bHasFocus = true;

                    string selection = (ComboClips_Selection.SelectedItem as ComboBoxItem).Content.ToString();
                    // Falls back to the animals list when the category text matches none of the
                    // cases below.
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

                    // Throws if the chosen combo box has no selected item; the catch below logs
                    // it.
                    ClipArt.SetContent(SelectedItem.m_strContent);
                    ClipArt.m_dCanvasPageWidth = CanvasPage.Width;

                    ClipArt.SetWidth(Convert.ToDouble(UpDownClipArtWidth.Value));

                    // Every clip art after slot 0 is shifted one unit left so it does not sit
                    // exactly on top of the previous one. At 1 or below it is shifted right
                    // instead, which keeps the value from dropping under 1.
                    if (!nClipArtIndex.Equals(0))
                    {
                        if (UpDownClipArtPosX.Value > 1)
                            UpDownClipArtPosX.Value -= 1;
                        else
                            UpDownClipArtPosX.Value += 1;
                    }
                    ClipArt.m_PosXRel = Convert.ToDouble(UpDownClipArtPosX.Value);
                    // The up-down value is a percentage of the page width. For example, 25 on an
                    // 800-wide canvas gives a left of 200.
                    ClipArt.m_PosX = (CanvasPage.Width * Convert.ToDouble(UpDownClipArtPosX.Value)) / 100;
                    Canvas.SetLeft(ClipArt, ClipArt.m_PosX);

                    ClipArt.m_PosYRel = Convert.ToDouble(UpDownClipArtPosY.Value);
                    // Same percentage conversion as for X, using the page height.
                    ClipArt.m_PosY = (CanvasPage.Height * Convert.ToDouble(UpDownClipArtPosY.Value)) / 100;
                    Canvas.SetTop(ClipArt, ClipArt.m_PosY);

                    ClipArt.SetProjectionZ(Convert.ToDouble(UpDownClipArtRotationZ.Value));
                    BringObject2Front(ClipArt.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + ClipArt.m_nZIndex;
                }
                // Runs even when no slot was filled, so activation and undo state are refreshed on
                // every click that does not throw.
                UpdateActivation(true);
                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                AddError("ButtonAddClipArt_Click", ex.Message);
            }
            // This sits outside the try, so the flag is cleared after success and after a logged
            // exception alike.
            m_bUpdateControlsRunning = false;
        }





        private void ComboClips_Selection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips work before initialisation is done, when updates are switched off, or while
            // the add handler is running.
            if (CanvasPage == null || !m_bUpdateControls || !m_bInitReady || m_bUpdateControlsRunning)
                return;

            try
            {
                string selection = (ComboClips_Selection.SelectedItem as ComboBoxItem).Content.ToString();
                // Exactly one category combo box stays visible, the one matching the selected
                // text. An unknown text collapses all six.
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

        #endregion
    }
}
