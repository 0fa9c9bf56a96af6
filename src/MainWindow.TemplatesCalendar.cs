/*
 * Sets up the order tab for the product being designed, and routes the new-product buttons and
 * collage size controls to their template pickers. UpdateOrderSettings branches on m_nProductType.
 * It reads m_strPageSize, m_nCardType, m_strPageRatio and m_bIsBoxCalendar to set tab headers,
 * product labels, GridOrderData row heights, cover, foil and calendar-radio visibility, and which
 * paper items show. It also resets ComboPaper.SelectedIndex when it falls in certain ranges. The
 * click and selection handlers do nothing until m_bHandleSizeSelection and m_bInitReady are both
 * true. Mouse enter and leave swap each button's image and text panels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace Designer
{
    public partial class MainWindow : Window
    {
        #region Update page sizes

        /// <summary>
        /// Update order settings (order table)
        /// </summary>
        private void UpdateOrderSettings()
        {
            // Branches on m_nProductType: 10, 12, 11 and 20 each get their own setup, and every
            // other value, 0 included, falls into the photo and box calendar branch at the end.
            // The branches mostly touch the same control groups. A control that a branch leaves
            // alone keeps whatever an earlier call set.
            if (m_nProductType.Equals(10))
            {
                //Update order grid to collage
                TabItemZeitraum.Visibility = Visibility.Visible;
                // The period tab is reused here as the pages tab, which makes the address and
                // order tabs steps 2 and 3.
                TabItemZeitraum.Header = "1. Seiten";
                TabItemAnschrift.Header = "2. Anschrift";
                TabOrderUpload.Header = "3. Bestellung";
                TextProductType.Text = "Fotocollage ";
                TextPriceProductsType.Text = "Fotocollage";
                // Row 3 of GridOrderData opens at 30 for collage. The card, PVC and countdown
                // branches set it to 0. The calendar branch opens it only for product type 2 with
                // a cover-capable size.
                GridOrderData.RowDefinitions[3].Height = new GridLength(30);

                //Handle cover
                string bind = (ComboBindungUse.SelectedItem as ComboBoxItem).Content.ToString();
                // The binding color label and combo show only when the chosen binding text is
                // anything other than "keine". The text comes from the selected ComboBoxItem's
                // content, so the combo's items must be ComboBoxItem instances.
                TextBindungFarbe.Visibility = ComboBindungFarbe.Visibility = bind.Equals("keine") ? Visibility.Collapsed : Visibility.Visible;

                //Handle calendars parameters
                RadioWandkalender.Visibility = RadioTischkalender.Visibility = CheckFolie.Visibility = Visibility.Collapsed;
                //On collage the 2. Cover text is always visible
                ComboBindungUse_Left.Visibility = Visibility.Visible;

                //Handle paper types
                bool bCanTakeFormat = true;
                // For collage, only the sizes 41x61, 61x41 and 61x61 turn off bCanTakeFormat;
                // every other size keeps the full paper list.
                if (m_strPageSize.Equals("41x61") || m_strPageSize.Equals("61x41"))
                {
                    bCanTakeFormat = false;
                }
                else if (m_strPageSize.Equals("61x61"))
                {
                    bCanTakeFormat = false;
                }
                // Glossy and lustre are shown for every collage size, while silk, pearl and linen
                // depend on bCanTakeFormat.
                ItemPaperGlossy.Visibility = ItemPaperLustre.Visibility = Visibility.Visible;
                if (bCanTakeFormat)
                {
                    ItemPaperSilk.Visibility = ItemPaperPearl.Visibility = ItemPaperLinen.Visibility = Visibility.Visible;
                    // The glossy and lustre tooltips describe how the print is produced, and they
                    // are swapped together with the visible paper set.
                    ToolTipGlossy.Text = "Ausbelichtung auf Fujicolor Supreme High Definition glossy";
                    ToolTipLustre.Text = "Ausbelichtung auf Fujicolor Supreme High Definition lustre";
                }
                else
                {
                    //Can even not take format selection
                    ItemPaperSilk.Visibility = ItemPaperPearl.Visibility = ItemPaperLinen.Visibility = Visibility.Collapsed;
                    // Any selection above index 1 is reset to 0. For example, SelectedIndex 3 with
                    // size 61x61 becomes 0, while 1 is kept.
                    if (ComboPaper.SelectedIndex > 1)
                    {
                        ComboPaper.SelectedIndex = 0;
                    }
                    ToolTipGlossy.Text = "Druck auf Océ Fotopapier hochglanz 260g/m²";
                    ToolTipLustre.Text = "Druck auf Océ Fotopapier seidenmatt 260g/m²";
                }

                //Cardboard cover (not with 60 cm format)
                ItemPaperKarton230.Visibility = Visibility.Collapsed;
                ItemPaperKarton305.Visibility = Visibility.Collapsed;
                // Contains matches "30" anywhere in the size string, so 30x30, 30x61 and 13x30 all
                // qualify. This runs after the bCanTakeFormat step and gives linen its final
                // visibility, overriding what was set just above.
                if (m_strPageSize.Contains("30"))
                {
                    ItemPaperVelvet.Visibility = ItemPaperLinen.Visibility = Visibility.Visible;
                }
                else
                {
                    ItemPaperVelvet.Visibility = ItemPaperLinen.Visibility = Visibility.Collapsed;
                }
                // After the visibility changes, any selection above index 3 is reset to 0 whatever
                // the size.
                if (ComboPaper.SelectedIndex > 3)
                {
                    ComboPaper.SelectedIndex = 0;
                }

                // Collage always uses the paper combo rather than the album paper text.
                ComboPaper.Visibility = Visibility.Visible;
                TextPaperAlbum.Visibility = Visibility.Collapsed;

                //Reduce some rows of the order grid
                GridOrderData.RowDefinitions[1].Height = new GridLength(0);
                GridOrderData.RowDefinitions[5].Height = new GridLength(0);
                GridOrderData.RowDefinitions[6].Height = new GridLength(0);
            }
            else if (m_nProductType.Equals(12))
            {
                //GreetingCard
                TabItemZeitraum.Visibility = Visibility.Collapsed;
                TabItemAnschrift.Header = "1. Anschrift";
                TabOrderUpload.Header = "2. Bestellung";

                // m_nCardType picks the label text. Values outside 0 to 3 match no case and leave
                // both labels as an earlier call left them.
                switch (m_nCardType)
                {
                    case 0:
                        TextProductType.Text = "Grußkarte einseitig ";
                        TextPriceProductsType.Text = "Grußkarte einseitig ";
                        break;
                    case 1:
                        TextProductType.Text = "Klappkarte einseitig ";
                        TextPriceProductsType.Text = "Klappkarte einseitig ";
                        break;
                    case 2:
                        TextProductType.Text = "Grußkarte zweiseitig ";
                        TextPriceProductsType.Text = "Grußkarte zweiseitig ";
                        break;
                    case 3:
                        TextProductType.Text = "Klappkarte zweiseitig ";
                        TextPriceProductsType.Text = "Klappkarte zweiseitig ";
                        break;
                }
                // With the period tab collapsed, the address tab is selected directly so the first
                // visible step is the one shown.
                TabItemAnschrift.IsSelected = true;

                //Reduce some rows of the order grid
                GridOrderData.RowDefinitions[3].Height = new GridLength(0);

                //Handle cover
                TextBindungFarbe.Visibility = ComboBindungFarbe.Visibility = Visibility.Collapsed;
                CheckFolie.Visibility = Visibility.Collapsed;

                //Handle calendars parameters
                RadioWandkalender.Visibility = RadioTischkalender.Visibility = Visibility.Collapsed;

                //Handle paper types (Glossy and Lustre only for cards, maybe silk too)
                ItemPaperGlossy.Visibility = ItemPaperLustre.Visibility = ItemPaperSilk.Visibility = ItemPaperPearl.Visibility =
                    (m_nCardType.Equals(0) || m_nCardType.Equals(1)) ? Visibility.Visible : Visibility.Collapsed;
                ToolTipGlossy.Text = "Ausbelichtung auf Fujicolor Supreme High Definition glossy";
                ToolTipLustre.Text = "Ausbelichtung auf Fujicolor Supreme High Definition lustre";

                ComboPaper.Visibility = Visibility.Visible;
                TextPaperAlbum.Visibility = Visibility.Collapsed;

                //Cardboard cover
                ItemPaperKarton230.Visibility = Visibility.Visible;
                ItemPaperKarton305.Visibility = Visibility.Visible;
                ItemPaperVelvet.Visibility = ItemPaperLinen.Visibility = Visibility.Collapsed;
                // A selection at index 5 or 6 moves to index 4.
                if (ComboPaper.SelectedIndex.Equals(5) || ComboPaper.SelectedIndex.Equals(6))
                {
                    ComboPaper.SelectedIndex = 4;
                }
                // Card types 2 and 3 force index 4 whatever was selected before. For example,
                // m_nCardType 3 with SelectedIndex 0 ends at 4, and the label reads "Klappkarte
                // zweiseitig".
                if (m_nCardType.Equals(3) || m_nCardType.Equals(2))
                {
                    ComboPaper.SelectedIndex = 4;
                }

                //Reduce some rows of the order grid
                GridOrderData.RowDefinitions[1].Height = new GridLength(0);
                GridOrderData.RowDefinitions[5].Height = new GridLength(0);
                GridOrderData.RowDefinitions[6].Height = new GridLength(0);
            }
            else if (m_nProductType.Equals(11))
            {
                //PVCCard
                TabItemZeitraum.Visibility = Visibility.Collapsed;
                TabItemAnschrift.Header = "1. Anschrift";
                TabOrderUpload.Header = "2. Bestellung";

                TextProductType.Text = "Plastikkarte ";
                TextPriceProductsType.Text = "Plastikkarte";
                TabItemAnschrift.IsSelected = true;

                //Reduce some rows of the order grid
                GridOrderData.RowDefinitions[3].Height = new GridLength(0);

                //Handle cover
                TextBindungFarbe.Visibility = ComboBindungFarbe.Visibility = Visibility.Collapsed;
                CheckFolie.Visibility = Visibility.Collapsed;
                RadioWandkalender.Visibility = RadioTischkalender.Visibility = Visibility.Collapsed;

                // No paper choice applies here: the paper combo, its label and the album paper
                // text are all collapsed. The individual paper items and their tooltips are left
                // as they were.
                ComboPaper.Visibility = TextComboPaper.Visibility = TextPaperAlbum.Visibility = Visibility.Collapsed;

                //Reduce some rows of the order grid
                GridOrderData.RowDefinitions[1].Height = new GridLength(0);
                GridOrderData.RowDefinitions[5].Height = new GridLength(0);
                GridOrderData.RowDefinitions[6].Height = new GridLength(0);
            }
            else if (m_nProductType.Equals(20))
            {
                //Countdown Calendar
                TabItemZeitraum.Visibility = Visibility.Collapsed;
                TabItemAnschrift.Header = "1. Anschrift";
                TabOrderUpload.Header = "2. Bestellung";

                TextProductType.Text = "Countdown-Kalender ";
                TextPriceProductsType.Text = "Kalender";
                TabItemAnschrift.IsSelected = true;

                //Reduce some rows of the order grid
                GridOrderData.RowDefinitions[3].Height = new GridLength(0);

                //Handle cover
                TextBindungFarbe.Visibility = ComboBindungFarbe.Visibility = Visibility.Visible;
                CheckFolie.Visibility = Visibility.Visible;
                RadioWandkalender.Visibility = RadioTischkalender.Visibility = Visibility.Collapsed;

                //Activate normal grid
                GridOrderData.RowDefinitions[1].Height = new GridLength(30);

                //Handle paper
                ComboPaper.Visibility = ComboItemCalendarPremium.IsSelected ? Visibility.Visible : Visibility.Collapsed;
                TextPaperAlbum.Visibility = ComboItemCalendarEco.IsSelected ? Visibility.Visible : Visibility.Collapsed;
                // Unlike cards, all four basic papers are visible for every countdown size.
                ItemPaperGlossy.Visibility = ItemPaperLustre.Visibility = ItemPaperSilk.Visibility = ItemPaperPearl.Visibility = Visibility.Visible;
                ToolTipGlossy.Text = "Ausbelichtung auf Fujicolor Supreme High Definition glossy";
                ToolTipLustre.Text = "Ausbelichtung auf Fujicolor Supreme High Definition lustre";

                //Cardboard cover (not with 60 cm format)
                ItemPaperKarton230.Visibility = Visibility.Collapsed;
                ItemPaperKarton305.Visibility = Visibility.Collapsed;
                if (m_strPageSize.Contains("30"))
                {
                    ItemPaperVelvet.Visibility = ItemPaperLinen.Visibility = Visibility.Visible;
                }
                else
                {
                    ItemPaperVelvet.Visibility = ItemPaperLinen.Visibility = Visibility.Collapsed;
                }
                // Index 4 always falls back to 0, and index 5 or 6 also falls back to 0 when the
                // size has no "30". For example, size 20x30 with index 6 keeps 6, while index 4
                // becomes 0.
                if (ComboPaper.SelectedIndex.Equals(4))
                {
                    ComboPaper.SelectedIndex = 0;
                }
                if (!m_strPageSize.Contains("30"))
                {
                    if (ComboPaper.SelectedIndex.Equals(5))
                    {
                        ComboPaper.SelectedIndex = 0;
                    }
                    else if (ComboPaper.SelectedIndex.Equals(6))
                    {
                        ComboPaper.SelectedIndex = 0;
                    }
                }

                //Reduce some rows of the order grid
                GridOrderData.RowDefinitions[5].Height = new GridLength(0);
                GridOrderData.RowDefinitions[6].Height = new GridLength(0);

                //Is size ok?
                bool bAlbumOk = false;
                if (m_strPageSize.Equals("20x30"))
                {
                    bAlbumOk = true;
                }
                else if (m_strPageSize.Equals("30x20"))
                {
                    bAlbumOk = true;
                }
                else if (m_strPageSize.Equals("30x30"))
                {
                    bAlbumOk = true;
                }

                //Activate normal grid
                GridOrderData.RowDefinitions[1].Height = new GridLength(30);

                // Premium is always selected on entry to this branch. Eco stays visible and the
                // premium/eco combo stays enabled only when bAlbumOk is true. So 30x30 keeps both
                // usable, while any other size leaves premium alone in a disabled combo.
                ComboItemCalendarPremium.IsSelected = true;
                ComboItemCalendarEco.Visibility = bAlbumOk ? Visibility.Visible : Visibility.Collapsed;
                ComboCalendarPremiumEco.IsEnabled = bAlbumOk;

                // CheckBind2Parts is collapsed for countdown calendars; no other branch of this
                // method changes it.
                CheckBind2Parts.Visibility = Visibility.Collapsed;
            }
            else
            {
                //Photo Calendar and Box Calendar
                TabItemZeitraum.Visibility = Visibility.Visible;
                TabItemZeitraum.Header = "1. Zeitraum";
                TabItemAnschrift.Header = "2. Anschrift";
                TabOrderUpload.Header = "3. Bestellung";

                // m_bIsBoxCalendar selects the product label, but TextPriceProductsType reads
                // "Kalender" for both.
                TextProductType.Text = m_bIsBoxCalendar ? "Rahmenbox-Kalender " : "Fotokalender ";
                TextPriceProductsType.Text = "Kalender";

                //BoxCalendar High
                GridOrderData.RowDefinitions[5].Height = m_bIsBoxCalendar ? new GridLength(30) : new GridLength(0);
                GridOrderData.RowDefinitions[6].Height = m_bIsBoxCalendar ? new GridLength(30) : new GridLength(0);
                // The foil and wall-calendar radio visibility set here is provisional: both are
                // recomputed further down from bOpening44 and bWallcalendarOk.
                CheckFolie.Visibility = m_bIsBoxCalendar ? Visibility.Collapsed : Visibility.Visible;
                RadioWandkalender.Visibility = CheckFolie.Visibility;

                //On normal calendar the 2. Cover text is hidden
                ComboBindungUse_Left.Visibility = Visibility.Collapsed;

                //Handle cover
                string bind = (ComboBindungUse.SelectedItem as ComboBoxItem).Content.ToString();

                // These are the defaults for any size that matches no entry in the table below: no
                // opening44, full paper list, foil allowed, no eco option and no cover color.
                bool bOpening44 = false;
                bool bCanTakeFormat = true;
                bool bWallcalendarOk = true;

                bool bAlbumOk = false;
                bool bCoverOk = false;

                //Check size and fill variables
                if (m_strPageSize.Equals("10x10"))
                {
                    bOpening44 = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("10x15"))
                {
                    bOpening44 = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("15x10"))
                {
                    bOpening44 = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("15x15"))
                {
                    bOpening44 = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("15x30"))
                {
                    bAlbumOk = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("30x15"))
                {
                    bAlbumOk = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("20x30"))
                {
                    bAlbumOk = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("30x20"))
                {
                    bAlbumOk = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("30x30"))
                {
                    bAlbumOk = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("20x10"))
                {
                    // For 20x10 and 10x20, opening44 is on only when m_strPageRatio is exactly
                    // "2_1". Any other ratio leaves it off while the cover stays enabled.
                    bOpening44 = m_strPageRatio.Equals("2_1") ? true : false;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("10x20"))
                {
                    bOpening44 = m_strPageRatio.Equals("2_1") ? true : false;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("13x13"))
                {
                    bOpening44 = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("13x19"))
                {
                    bOpening44 = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("19x13"))
                {
                    bOpening44 = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("13x30"))
                {
                    bOpening44 = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("30x13"))
                {
                    bOpening44 = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("13x45"))
                {
                    // The 13x45 and 15x45 formats, in either orientation, turn off the foil but
                    // keep the cover.
                    bWallcalendarOk = false;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("45x13"))
                {
                    bWallcalendarOk = false;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("15x45"))
                {
                    bWallcalendarOk = false;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("45x15"))
                {
                    bWallcalendarOk = false;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("30x45"))
                {
                    // 30x45 keeps the foil and adds the eco option, while 30x61 below differs by
                    // turning the foil off.
                    bWallcalendarOk = true;
                    bAlbumOk = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("45x30"))
                {
                    bWallcalendarOk = true;
                    bAlbumOk = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("30x61"))
                {
                    bWallcalendarOk = false;
                    bAlbumOk = true;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("61x30"))
                {
                    bWallcalendarOk = false;
                    bAlbumOk = true;
                    bCoverOk = true;
                }

                else if (m_strPageSize.Equals("41x61"))
                {
                    // The 41x61, 61x41 and 61x61 sizes drop both the foil and the extended paper
                    // list.
                    bWallcalendarOk = false;
                    bCanTakeFormat = false;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("61x41"))
                {
                    bWallcalendarOk = false;
                    bCanTakeFormat = false;
                    bCoverOk = true;
                }
                else if (m_strPageSize.Equals("61x61"))
                {
                    bWallcalendarOk = false;
                    bCanTakeFormat = false;
                    bCoverOk = true;
                }

                // Box calendars override whatever the size table set: opening44, eco, foil and
                // cover color all end up off. For example, a box calendar at 30x30 gets bAlbumOk
                // true from the table, then false here, so the eco item is hidden.
                if (m_bIsBoxCalendar)
                {
                    //High box calendar: We cannot have opening 44pg, we cannot have albums
                    bOpening44 = false;
                    bAlbumOk = false;
                    //Only 1/2
                    bWallcalendarOk = false;
                    //Only leatherette and calendar cover
                    bCoverOk = false;
                }

                //Normal cardboard cover
                GridOrderData.RowDefinitions[3].Height = (m_nProductType.Equals(2) && bCoverOk) ? new GridLength(30) : new GridLength(0);
                // For product type 2, binding index 0 turns the cover color off. For example, type
                // 2 at 20x30 with index 0 shows row 3 but collapses row 4 and the color combo.
                if (m_nProductType.Equals(2))
                {
                    if (ComboBindungUse.SelectedIndex.Equals(0))
                    {
                        bCoverOk = false;
                    }
                }
                TextBindungFarbe.Visibility = ComboBindungFarbe.Visibility = bCoverOk ? Visibility.Visible : Visibility.Collapsed;
                GridOrderData.RowDefinitions[4].Height = bCoverOk ? new GridLength(30) : new GridLength(0);

                // The wall/table radios show only when the size allows opening44 and the binding
                // is not "keine". This replaces the value copied from CheckFolie earlier.
                RadioWandkalender.Visibility = RadioTischkalender.Visibility = (bOpening44 && (!bind.Equals("keine"))) ? Visibility.Visible : Visibility.Collapsed;
                // When opening44 is not possible the radios are hidden and the wall calendar radio
                // is checked, so the table choice cannot remain selected out of sight.
                if (!bOpening44)
                {
                    RadioWandkalender.IsChecked = true;
                }
                // This sets the final foil visibility. For box calendars bWallcalendarOk is
                // already false, so the foil stays hidden.
                CheckFolie.Visibility = bWallcalendarOk ? Visibility.Visible : Visibility.Collapsed;

                //Handle paper types
                ItemPaperGlossy.Visibility = ItemPaperLustre.Visibility = Visibility.Visible;
                if (bCanTakeFormat)
                {
                    ItemPaperSilk.Visibility = ItemPaperPearl.Visibility = ItemPaperLinen.Visibility = Visibility.Visible;
                    ToolTipGlossy.Text = "Ausbelichtung auf Fujicolor Supreme High Definition glossy";
                    ToolTipLustre.Text = "Ausbelichtung auf Fujicolor Supreme High Definition lustre";
                }
                else
                {
                    //Can even not take format selection
                    ItemPaperSilk.Visibility = ItemPaperPearl.Visibility = ItemPaperLinen.Visibility = Visibility.Collapsed;
                    if (ComboPaper.SelectedIndex > 1)
                    {
                        ComboPaper.SelectedIndex = 0;
                    }
                    ToolTipGlossy.Text = "Druck auf Océ Fotopapier hochglanz 260g/m²";
                    ToolTipLustre.Text = "Druck auf Océ Fotopapier seidenmatt 260g/m²";
                }

                //Cardboard cover (not with 60 cm format)
                ItemPaperKarton230.Visibility = Visibility.Collapsed;
                ItemPaperKarton305.Visibility = Visibility.Collapsed;
                // Linen is decided again here from the "30" test, overriding the bCanTakeFormat
                // step. For example, 30x61 shows velvet and linen, while 61x61 hides both.
                if (m_strPageSize.Contains("30"))
                {
                    ItemPaperVelvet.Visibility = ItemPaperLinen.Visibility = Visibility.Visible;
                }
                else
                {
                    ItemPaperVelvet.Visibility = ItemPaperLinen.Visibility = Visibility.Collapsed;
                }

                //Cancel all in some specific combis
                if (ComboPaper.SelectedIndex.Equals(4))
                {
                    ComboPaper.SelectedIndex = 0;
                }
                if (!m_strPageSize.Contains("30"))
                {
                    if (ComboPaper.SelectedIndex.Equals(5))
                    {
                        ComboPaper.SelectedIndex = 0;
                    }
                    else if (ComboPaper.SelectedIndex.Equals(6))
                    {
                        ComboPaper.SelectedIndex = 0;
                    }
                }

                //Activate normal grid
                GridOrderData.RowDefinitions[1].Height = new GridLength(30);

                // Premium is selected first, so the ComboPaper line below always evaluates to
                // visible. Eco is offered, and the combo enabled, only when bAlbumOk survived the
                // box calendar override.
                ComboItemCalendarPremium.IsSelected = true;
                ComboItemCalendarEco.Visibility = bAlbumOk ? Visibility.Visible : Visibility.Collapsed;
                ComboCalendarPremiumEco.IsEnabled = bAlbumOk;

                ComboPaper.Visibility = ComboItemCalendarPremium.IsSelected ? Visibility.Visible : Visibility.Collapsed;
                TextPaperAlbum.Visibility = ComboItemCalendarEco.IsSelected ? Visibility.Visible : Visibility.Collapsed;
            }

            //Update display
            TextProductSize.Text = m_strPageSize;
        }
        #endregion

        #region Calendar buttons
        /// <summary>
        /// Starts a new photo calendar. It is ignored until both init flags are true and the size
        /// combo and change-size button exist. It then sets m_nProductType to 0, which sends
        /// UpdateOrderSettings to its calendar branch, disables the editor tab and opens the
        /// calendar templates.
        /// </summary>
        private void ButtonNewCalendar_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bHandleSizeSelection || !m_bInitReady)
                return;
            if (ComboProductSizes == null || ButtonChangeSize == null)
                return;

            //Calendar or box calendar
            m_nProductType = 0;
            TabEditor.IsEnabled = false;
            ShowTemplatesCalendar();
        }
        /// <summary>
        /// Hover swaps the button's image panel for its text panel, and the leave handler restores
        /// the image. Every product button below uses the same pair.
        /// </summary>
        private void ButtonNewCalendar_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewCalendar_Img.Visibility = Visibility.Collapsed;
            Panel_ButtonNewCalendar_Text.Visibility = Visibility.Visible;
        }

        private void ButtonNewCalendar_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewCalendar_Img.Visibility = Visibility.Visible;
            Panel_ButtonNewCalendar_Text.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Uses the same guard as the calendar button, checked against the box calendar size combo.
        /// m_nProductType and m_bIsBoxCalendar are not set in this handler.
        /// </summary>
        private void ButtonNewBoxCalendar_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bHandleSizeSelection || !m_bInitReady)
                return;
            if (ComboProductSizes_BoxCalendar == null || ButtonChangeSize == null)
                return;

            //Calendar or box calendar
            TabEditor.IsEnabled = false;
            ShowTemplatesBoxCalendar();
        }
        private void ButtonNewBoxCalendar_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewBoxCalendar_Img.Visibility = Visibility.Collapsed;
            Panel_ButtonNewBoxCalendar_Text.Visibility = Visibility.Visible;
        }

        private void ButtonNewBoxCalendar_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewBoxCalendar_Img.Visibility = Visibility.Visible;
            Panel_ButtonNewBoxCalendar_Text.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// This handler sets its own product state, type 20 and not a box calendar, which sends
        /// UpdateOrderSettings to its countdown branch.
        /// </summary>
        private void ButtonNewCountdownCalendar_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bHandleSizeSelection || !m_bInitReady)
                return;
            if (ComboProductSizesCountdownCalendar == null || ComboProductFormatCountdownCalendar == null)
                return;

            //Countdown calendar
            m_nProductType = 20;
            m_bIsBoxCalendar = false;

            TabEditor.IsEnabled = false;
            //In templates opener, hide panels and select the needed panel
            HideAllPanelTemplates();

            //Get the templates for the format
            GetPageSizeTemplate();
            GetTemplates();
            PanelTemplatesCountdownCalendar.Visibility = Visibility.Visible;
            TextSelectTemplate.Text = "Bitte wählen Sie eine Vorlage (Countdown-Kalender)";
        }
        private void ButtonNewCountdownCalendar_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewCountdownCalendar_Img.Visibility = Visibility.Collapsed;
            Panel_ButtonNewCountdownCalendar_Text.Visibility = Visibility.Visible;
        }

        private void ButtonNewCountdownCalendar_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewCountdownCalendar_Img.Visibility = Visibility.Visible;
            Panel_ButtonNewCountdownCalendar_Text.Visibility = Visibility.Collapsed;
        }


        /// <summary>
        /// Starts a collage with the same guards, checked against the collage size combo; the
        /// product type is not changed here.
        /// </summary>
        private void ButtonNewCollage_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bHandleSizeSelection || !m_bInitReady)
                return;
            if (ComboProductSizesCollage == null || ButtonChangeSize == null)
                return;

            //Fotocollage
            TabEditor.IsEnabled = false;
            ShowTemplatesCollage();
        }
        private void ButtonNewCollage_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewCollage_Img.Visibility = Visibility.Collapsed;
            Panel_ButtonNewCollage_Text.Visibility = Visibility.Visible;
        }

        private void ButtonNewCollage_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewCollage_Img.Visibility = Visibility.Visible;
            Panel_ButtonNewCollage_Text.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The greeting card and PVC handlers check only the two init flags, with no control null
        /// checks, before opening their templates.
        /// </summary>
        private void ButtonNewGreetingCard_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bHandleSizeSelection || !m_bInitReady)
                return;

            //Greeting card
            TabEditor.IsEnabled = false;
            ShowTemplatesGreetingCard();
        }
        private void ButtonNewGreetingCard_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewGreetingCard_Img.Visibility = Visibility.Collapsed;
            Panel_ButtonNewGreetingCard_Text.Visibility = Visibility.Visible;
        }

        private void ButtonNewGreetingCard_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewGreetingCard_Img.Visibility = Visibility.Visible;
            Panel_ButtonNewGreetingCard_Text.Visibility = Visibility.Collapsed;
        }

        private void ButtonNewPVCCard_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bHandleSizeSelection || !m_bInitReady)
                return;

            //PVC card
            TabEditor.IsEnabled = false;
            ShowTemplatesPVC();
        }

        private void ButtonNewPVCCard_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewPVCCard_Img.Visibility = Visibility.Collapsed;
            Panel_ButtonNewPVCCard_Text.Visibility = Visibility.Visible;
        }

        private void ButtonNewPVCCard_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Panel_ButtonNewPVCCard_Img.Visibility = Visibility.Visible;
            Panel_ButtonNewPVCCard_Text.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Collage buttons
        /// <summary>
        /// Changing the collage size reruns ShowTemplatesCollage. It is guarded by the same two
        /// flags, so selection events fired before m_bInitReady is set are ignored.
        /// </summary>
        private void ComboProductSizesCollage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Check if were in Init
            if (!m_bHandleSizeSelection || !m_bInitReady)
                return;
            // The null check covers a call made while the combo field is still unassigned.
            if (ComboProductSizesCollage == null)
                return;

            ShowTemplatesCollage();
        }

        /// <summary>
        /// A change of collage format refreshes the templates exactly like a size change.
        /// </summary>
        private void ComboProductFormatCollage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Check if were in Init
            if (!m_bHandleSizeSelection || !m_bInitReady)
                return;
            if (ComboProductFormatCollage == null)
                return;

            ShowTemplatesCollage();
        }

        /// <summary>
        /// Switches collage sizing to the relative size panel. It clears m_bCollageCustomerSize,
        /// shows the relative size and formats panels, hides the custom width and height panels,
        /// and then refreshes the templates.
        /// </summary>
        private void RadioCollage_SyriRelSize_Checked(object sender, RoutedEventArgs e)
        {
            //Check if were in Init
            if (!m_bHandleSizeSelection || !m_bInitReady)
                return;

            m_bCollageCustomerSize = false;
            PanelCollage_SyriRelSize.Visibility = Visibility.Visible;
            PanelCollage_CustomerSizeWidth.Visibility = PanelCollage_CustomerSizeHeight.Visibility = Visibility.Collapsed;
            PanelTemplatesFormatsCollage.Visibility = Visibility.Visible;
            ShowTemplatesCollage();
        }
        #endregion
    }
}
