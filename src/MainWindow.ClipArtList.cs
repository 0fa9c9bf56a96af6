/*
 * Fills six clip-art picker combo boxes on the main window (Animals, Love, Christmas, Easter,
 * Plant, School) with preview controls, 53 in total. Each entry is a new MyClipArtControl. It gets
 * a key string and a length of 50 through SetAsItem, is sized to a 50 by 50 square and is added
 * straight to the box's Items. After each box is filled its first entry is selected and its layout
 * is forced. The m_bUpdateControls field is held false for the whole fill and set back to true at
 * the end, even when an exception was caught and reported in a message box.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media;
using Designer.Properties;
using Xceed.Wpf.Toolkit;
using System.Windows.Threading;
using Ical.Net;
using Ical.Net.DataTypes;
using Ical.Net.CalendarComponents;

namespace Designer
{
    #region MainWindow

    public partial class MainWindow : Window
    {
        // ####################################################################################################
        // #  
        // #  method: AddStamps
        // #  method calls: 
        // #
        // ####################################################################################################
        
        // ####################################################################################################
        // #  
        // #  method: AddClipArts
        // #  method calls: 
        // # 
        // ####################################################################################################
        private void AddClipArts()
        {
            // A single try covers all six boxes. If any step throws, every later step is skipped.
            // Items already added stay in their boxes, and the box that was being filled may be
            // left without a selected entry. Nothing clears Items first, so calling this method a
            // second time appends a second full set to each box.
            try
            {
                // The flag is lowered before any combo box is touched. Code that reads
                // m_bUpdateControls while the boxes are filled, including selection-change
                // handlers fired by the SelectedIndex assignments below, sees false.
                m_bUpdateControls = false;

                // This one length sizes every preview. It goes to SetAsItem and also sets each
                // control's Width and Height, so changing it here rescales all 53 items together.
                // With 50 each item is a 50 by 50 square.
                double tmpLength = 50;
                // Each entry repeats the same four steps: create, SetAsItem with a key, size, add.
                // A WPF element can have only one logical parent, so each box needs its own new
                // instance and one control cannot be shared between boxes.
                MyClipArtControl clip_1_1 = new MyClipArtControl();                             // pattern 1, predefined style 1
                // The key string is the only thing that tells one entry from another. It is passed
                // to SetAsItem unchanged, together with the length.
                clip_1_1.SetAsItem("fish01", tmpLength);
                // In the chained assignment Height is set to tmpLength first. Width then takes the
                // value of that assignment, so both become 50.
                clip_1_1.Width = clip_1_1.Height = tmpLength;
                // The control object itself is the item, so the ComboBox shows it directly and
                // does not build a separate item from a data value. An item's index is the number
                // of Add calls made on the box before it, so fish01 is index 0.
                ComboClips_Animals.Items.Add(clip_1_1);
                
                MyClipArtControl clip_1_2 = new MyClipArtControl();                             // pattern 1, predefined style 2
                // turtle01 is the second Add on this box, so it sits at index 1.
                clip_1_2.SetAsItem("turtle01", tmpLength);
                clip_1_2.Width = clip_1_2.Height = tmpLength;
                ComboClips_Animals.Items.Add(clip_1_2);

                MyClipArtControl clip_1_3 = new MyClipArtControl();                             // pattern 1, predefined style 3
                // pig01 goes in at index 2. The "pattern, predefined style" numbers in the
                // trailing comments count from 1, so style n is at index n - 1.
                clip_1_3.SetAsItem("pig01", tmpLength);
                clip_1_3.Width = clip_1_3.Height = tmpLength;
                ComboClips_Animals.Items.Add(clip_1_3);

                MyClipArtControl clip_1_4 = new MyClipArtControl();                             // pattern 1, predefined style 4
                // penguin01 goes in at index 3.
                clip_1_4.SetAsItem("penguin01", tmpLength);
                clip_1_4.Width = clip_1_4.Height = tmpLength;
                ComboClips_Animals.Items.Add(clip_1_4);

                MyClipArtControl clip_1_5 = new MyClipArtControl();                             // pattern 1, predefined style 5
                // ladybug01 goes in at index 4.
                clip_1_5.SetAsItem("ladybug01", tmpLength);
                clip_1_5.Width = clip_1_5.Height = tmpLength;
                ComboClips_Animals.Items.Add(clip_1_5);

                MyClipArtControl clip_1_6 = new MyClipArtControl();                             // pattern 1, predefined style 6
                // butterfly01 is the sixth and last animal, at index 5, so this box ends with six
                // items.
                clip_1_6.SetAsItem("butterfly01", tmpLength);
                clip_1_6.Width = clip_1_6.Height = tmpLength;
                ComboClips_Animals.Items.Add(clip_1_6);
                // Selecting index 0 shows fish01 as the current entry. In WPF this assignment
                // raises SelectionChanged at once, while m_bUpdateControls is still false.
                ComboClips_Animals.SelectedIndex = 0;
                // UpdateLayout runs measure and arrange right away, instead of waiting for the
                // next layout pass, so the box and its selected entry have their sizes when the
                // next box is filled.
                ComboClips_Animals.UpdateLayout();

                // The Love box is filled second, although its trailing comments say pattern 3 and
                // the Christmas box says pattern 2. The pattern numbers do not give the fill
                // order. This box gets seven items.
                MyClipArtControl clip_3_1 = new MyClipArtControl();                             // pattern 3, predefined style 1
                // heart01 is index 0, and so becomes the selected entry below.
                clip_3_1.SetAsItem("heart01", tmpLength);
                clip_3_1.Width = clip_3_1.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_1);

                MyClipArtControl clip_3_2 = new MyClipArtControl();                             // pattern 3, predefined style 2
                // heart02 goes in at index 1. The keys then change from heart to love.
                clip_3_2.SetAsItem("heart02", tmpLength);
                clip_3_2.Width = clip_3_2.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_2);

                MyClipArtControl clip_3_3 = new MyClipArtControl();                             // pattern 3, predefined style 3
                // love01 goes in at index 2. In this box a key's suffix is two less than its index
                // plus one, so loveNN sits at index NN + 1.
                clip_3_3.SetAsItem("love01", tmpLength);
                clip_3_3.Width = clip_3_3.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_3);

                MyClipArtControl clip_3_4 = new MyClipArtControl();                             // pattern 3, predefined style 4
                // love02 goes in at index 3.
                clip_3_4.SetAsItem("love02", tmpLength);
                clip_3_4.Width = clip_3_4.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_4);

                MyClipArtControl clip_3_5 = new MyClipArtControl();                             // pattern 3, predefined style 5
                // love03 goes in at index 4.
                clip_3_5.SetAsItem("love03", tmpLength);
                clip_3_5.Width = clip_3_5.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_5);

                MyClipArtControl clip_3_6 = new MyClipArtControl();                             // pattern 3, predefined style 6
                // love04 goes in at index 5.
                clip_3_6.SetAsItem("love04", tmpLength);
                clip_3_6.Width = clip_3_6.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_6);

                MyClipArtControl clip_3_7 = new MyClipArtControl();                             // pattern 3, predefined style 7
                // love05 goes in at index 6, so Items.Count is 7 when the box is finished.
                clip_3_7.SetAsItem("love05", tmpLength);
                clip_3_7.Width = clip_3_7.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_7);
                // Selects heart01, the first entry added to this box.
                ComboClips_Love.SelectedIndex = 0;
                // Forces layout for the Love box before the Christmas box is filled.
                ComboClips_Love.UpdateLayout();


                // The Christmas box gets twelve items. The first four keys have descriptive names,
                // and from the fifth on the keys are numbered christmas05 to christmas12.
                MyClipArtControl clip_2_1 = new MyClipArtControl();                             // pattern 2, predefined style 1
                clip_2_1.SetAsItem("christmas_tree01", tmpLength);
                clip_2_1.Width = clip_2_1.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_1);

                MyClipArtControl clip_2_2 = new MyClipArtControl();                             // pattern 2, predefined style 2
                // christmas_light01 goes in at index 1.
                clip_2_2.SetAsItem("christmas_light01", tmpLength);
                clip_2_2.Width = clip_2_2.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_2);

                MyClipArtControl clip_2_3 = new MyClipArtControl();                             // pattern 2, predefined style 3
                // santaclaus01 goes in at index 2.
                clip_2_3.SetAsItem("santaclaus01", tmpLength);
                clip_2_3.Width = clip_2_3.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_3);

                MyClipArtControl clip_2_4 = new MyClipArtControl();                             // pattern 2, predefined style 4
                // santaclaus_hat01 goes in at index 3.
                clip_2_4.SetAsItem("santaclaus_hat01", tmpLength);
                clip_2_4.Width = clip_2_4.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_4);

                MyClipArtControl clip_2_5 = new MyClipArtControl();                             // pattern 2, predefined style 5
                // From here on a key's number equals its style number, so christmasNN sits at
                // index NN - 1. christmas05 is index 4.
                clip_2_5.SetAsItem("christmas05", tmpLength);
                clip_2_5.Width = clip_2_5.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_5);

                MyClipArtControl clip_2_6 = new MyClipArtControl();                             // pattern 2, predefined style 6
                // christmas06 goes in at index 5.
                clip_2_6.SetAsItem("christmas06", tmpLength);
                clip_2_6.Width = clip_2_6.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_6);

                MyClipArtControl clip_2_7 = new MyClipArtControl();                             // pattern 2, predefined style 7
                // christmas07 goes in at index 6.
                clip_2_7.SetAsItem("christmas07", tmpLength);
                clip_2_7.Width = clip_2_7.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_7);

                MyClipArtControl clip_2_8 = new MyClipArtControl();                             // pattern 2, predefined style 8
                // christmas08 goes in at index 7.
                clip_2_8.SetAsItem("christmas08", tmpLength);
                clip_2_8.Width = clip_2_8.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_8);

                MyClipArtControl clip_2_9 = new MyClipArtControl();                             // pattern 2, predefined style 9
                // christmas09 goes in at index 8.
                clip_2_9.SetAsItem("christmas09", tmpLength);
                clip_2_9.Width = clip_2_9.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_9);

                MyClipArtControl clip_2_10 = new MyClipArtControl();                            // pattern 2, predefined style 10
                // christmas10 goes in at index 9. The control is still created new and sized to 50
                // like the others.
                clip_2_10.SetAsItem("christmas10", tmpLength);
                clip_2_10.Width = clip_2_10.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_10);

                MyClipArtControl clip_2_11 = new MyClipArtControl();                            // pattern 2, predefined style 11
                // christmas11 goes in at index 10.
                clip_2_11.SetAsItem("christmas11", tmpLength);
                clip_2_11.Width = clip_2_11.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_11);

                MyClipArtControl clip_2_12 = new MyClipArtControl();                            // pattern 2, predefined style 12
                // christmas12 is the twelfth Add, at index 11.
                clip_2_12.SetAsItem("christmas12", tmpLength);
                clip_2_12.Width = clip_2_12.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_12);
                // Selects christmas_tree01, the first entry of this box.
                ComboClips_Christmas.SelectedIndex = 0;
                // Forces layout for the Christmas box.
                ComboClips_Christmas.UpdateLayout();

                // The Easter box gets twelve items, easter01 to easter12. Each key's number is its
                // style number, so easterNN sits at index NN - 1. For example easter10 ends up at
                // index 9.
                MyClipArtControl clip_4_1 = new MyClipArtControl();                             // pattern 4, predefined style 1
                clip_4_1.SetAsItem("easter01", tmpLength);
                clip_4_1.Width = clip_4_1.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_1);

                MyClipArtControl clip_4_2 = new MyClipArtControl();                             // pattern 4, predefined style 2
                // easter02 goes in at index 1.
                clip_4_2.SetAsItem("easter02", tmpLength);
                clip_4_2.Width = clip_4_2.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_2);

                MyClipArtControl clip_4_3 = new MyClipArtControl();                             // pattern 4, predefined style 3
                // easter03 goes in at index 2.
                clip_4_3.SetAsItem("easter03", tmpLength);
                clip_4_3.Width = clip_4_3.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_3);

                MyClipArtControl clip_4_4 = new MyClipArtControl();                             // pattern 4, predefined style 4
                // easter04 goes in at index 3.
                clip_4_4.SetAsItem("easter04", tmpLength);
                clip_4_4.Width = clip_4_4.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_4);

                MyClipArtControl clip_4_5 = new MyClipArtControl();                             // pattern 4, predefined style 5
                // easter05 goes in at index 4.
                clip_4_5.SetAsItem("easter05", tmpLength);
                clip_4_5.Width = clip_4_5.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_5);

                MyClipArtControl clip_4_6 = new MyClipArtControl();                             // pattern 4, predefined style 6
                // easter06 goes in at index 5.
                clip_4_6.SetAsItem("easter06", tmpLength);
                clip_4_6.Width = clip_4_6.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_6);

                MyClipArtControl clip_4_7 = new MyClipArtControl();                             // pattern 4, predefined style 7
                // easter07 goes in at index 6.
                clip_4_7.SetAsItem("easter07", tmpLength);
                clip_4_7.Width = clip_4_7.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_7);

                MyClipArtControl clip_4_8 = new MyClipArtControl();                             // pattern 4, predefined style 8
                // easter08 goes in at index 7.
                clip_4_8.SetAsItem("easter08", tmpLength);
                clip_4_8.Width = clip_4_8.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_8);

                MyClipArtControl clip_4_9 = new MyClipArtControl();                             // pattern 4, predefined style 9
                // easter09 goes in at index 8.
                clip_4_9.SetAsItem("easter09", tmpLength);
                clip_4_9.Width = clip_4_9.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_9);

                MyClipArtControl clip_4_10 = new MyClipArtControl();                            // pattern 4, predefined style 10
                // easter10 goes in at index 9.
                clip_4_10.SetAsItem("easter10", tmpLength);
                clip_4_10.Width = clip_4_10.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_10);

                MyClipArtControl clip_4_11 = new MyClipArtControl();                            // pattern 4, predefined style 11
                // easter11 goes in at index 10.
                clip_4_11.SetAsItem("easter11", tmpLength);
                clip_4_11.Width = clip_4_11.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_11);

                MyClipArtControl clip_4_12 = new MyClipArtControl();                            // pattern 4, predefined style 12
                // easter12 goes in at index 11, leaving twelve items.
                clip_4_12.SetAsItem("easter12", tmpLength);
                clip_4_12.Width = clip_4_12.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_12);
                // Selects easter01.
                ComboClips_Easter.SelectedIndex = 0;
                // Forces layout for the Easter box before the Plant box is filled.
                ComboClips_Easter.UpdateLayout();

                // The Plant box gets six items, plant01 to plant06. plantNN sits at index NN - 1.
                MyClipArtControl clip_5_1 = new MyClipArtControl();                             // pattern 5, predefined style 1
                clip_5_1.SetAsItem("plant01", tmpLength);
                clip_5_1.Width = clip_5_1.Height = tmpLength;
                ComboClips_Plant.Items.Add(clip_5_1);

                MyClipArtControl clip_5_2 = new MyClipArtControl();                             // pattern 5, predefined style 2
                // plant02 goes in at index 1.
                clip_5_2.SetAsItem("plant02", tmpLength);
                clip_5_2.Width = clip_5_2.Height = tmpLength;
                ComboClips_Plant.Items.Add(clip_5_2);

                MyClipArtControl clip_5_3 = new MyClipArtControl();                             // pattern 5, predefined style 3
                // plant03 goes in at index 2.
                clip_5_3.SetAsItem("plant03", tmpLength);
                clip_5_3.Width = clip_5_3.Height = tmpLength;
                ComboClips_Plant.Items.Add(clip_5_3);

                MyClipArtControl clip_5_4 = new MyClipArtControl();                             // pattern 5, predefined style 4
                // plant04 goes in at index 3.
                clip_5_4.SetAsItem("plant04", tmpLength);
                clip_5_4.Width = clip_5_4.Height = tmpLength;
                ComboClips_Plant.Items.Add(clip_5_4);

                MyClipArtControl clip_5_5 = new MyClipArtControl();                             // pattern 5, predefined style 5
                // plant05 goes in at index 4.
                clip_5_5.SetAsItem("plant05", tmpLength);
                clip_5_5.Width = clip_5_5.Height = tmpLength;
                ComboClips_Plant.Items.Add(clip_5_5);

                MyClipArtControl clip_5_6 = new MyClipArtControl();                             // pattern 5, predefined style 6
                // plant06 goes in at index 5, the last plant entry.
                clip_5_6.SetAsItem("plant06", tmpLength);
                clip_5_6.Width = clip_5_6.Height = tmpLength;
                ComboClips_Plant.Items.Add(clip_5_6);
                // Selects plant01.
                ComboClips_Plant.SelectedIndex = 0;
                // Forces layout for the Plant box.
                ComboClips_Plant.UpdateLayout();

                // The School box is filled last, with ten items, school01 to school10. schoolNN
                // sits at index NN - 1. An exception anywhere earlier means this box stays empty.
                MyClipArtControl clip_6_1 = new MyClipArtControl();                             // pattern 6, predefined style 1
                clip_6_1.SetAsItem("school01", tmpLength);
                clip_6_1.Width = clip_6_1.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_1);

                MyClipArtControl clip_6_2 = new MyClipArtControl();                             // pattern 6, predefined style 2
                // school02 goes in at index 1.
                clip_6_2.SetAsItem("school02", tmpLength);
                clip_6_2.Width = clip_6_2.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_2);

                MyClipArtControl clip_6_3 = new MyClipArtControl();                             // pattern 6, predefined style 3
                // school03 goes in at index 2.
                clip_6_3.SetAsItem("school03", tmpLength);
                clip_6_3.Width = clip_6_3.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_3);

                MyClipArtControl clip_6_4 = new MyClipArtControl();                             // pattern 6, predefined style 4
                // school04 goes in at index 3.
                clip_6_4.SetAsItem("school04", tmpLength);
                clip_6_4.Width = clip_6_4.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_4);

                MyClipArtControl clip_6_5 = new MyClipArtControl();                             // pattern 6, predefined style 5
                // school05 goes in at index 4.
                clip_6_5.SetAsItem("school05", tmpLength);
                clip_6_5.Width = clip_6_5.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_5);

                MyClipArtControl clip_6_6 = new MyClipArtControl();                             // pattern 6, predefined style 6
                // school06 goes in at index 5.
                clip_6_6.SetAsItem("school06", tmpLength);
                clip_6_6.Width = clip_6_6.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_6);

                MyClipArtControl clip_6_7 = new MyClipArtControl();                             // pattern 6, predefined style 7
                // school07 goes in at index 6.
                clip_6_7.SetAsItem("school07", tmpLength);
                clip_6_7.Width = clip_6_7.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_7);

                MyClipArtControl clip_6_8 = new MyClipArtControl();                             // pattern 6, predefined style 8
                // school08 goes in at index 7.
                clip_6_8.SetAsItem("school08", tmpLength);
                clip_6_8.Width = clip_6_8.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_8);

                MyClipArtControl clip_6_9 = new MyClipArtControl();                             // pattern 6, predefined style 9
                // school09 goes in at index 8.
                clip_6_9.SetAsItem("school09", tmpLength);
                clip_6_9.Width = clip_6_9.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_9);

                MyClipArtControl clip_6_10 = new MyClipArtControl();                            // pattern 6, predefined style 10
                // school10 goes in at index 9. Adding it brings the total across all six boxes to
                // 6 + 7 + 12 + 12 + 6 + 10 = 53.
                clip_6_10.SetAsItem("school10", tmpLength);
                clip_6_10.Width = clip_6_10.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_10);

                // Selects school01. This is the last SelectionChanged raised while the flag is
                // false.
                ComboClips_School.SelectedIndex = 0;
                // Forces layout for the last box. The normal path then leaves the try and reaches
                // the flag reset below.
                ComboClips_School.UpdateLayout();
            }
            catch (Exception e)
            {
                // Any exception from the fill is reported in an Xceed toolkit message box owned by
                // the application's main window. The text is a fixed German prefix naming this
                // method, a line break and the exception's Message. The exception is not rethrown,
                // so the caller goes on as if the fill had finished.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei AddClipArts:\n" + e.Message);      // show usual execption-message box 
            }

            // The reset sits after the catch rather than inside the try. The flag is therefore
            // back to true both after a full fill and after a reported exception.
            m_bUpdateControls = true;
        }

        // ####################################################################################################
        // #  
        // #  Function ButtonTabLayout_Click
        // #  method is called by: MainWindow-Event
        // #  method call: GetExistingProjects
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function ButtonTabTemplates_Click
        // #  method is called by: MainWindow-Event
        // #  method call: 
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function ButtonTabEditor_Click
        // #  method is called by: MainWindow-Event
        // #  method call: 
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function ButtonTabOrder_Click
        // #  method is called by: MainWindow-Event
        // #  method call: UpdatePriceOverview
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function ButtonTabTools_Click
        // #  method is called by: MainWindow-Event
        // #  method call: 
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function ButtonTabItem_Overview_Click
        // #  method is called by: MainWindow-Event
        // #  method call: 
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function ButtonTabItem_More_Click
        // #  method is called by: MainWindow-Event
        // #  method call: 
        // #
        // ####################################################################################################

        #region MyEvents
        // ####################################################################################################
        // #  
        // #  Function theStamp_MyEventDeleteControl
        // #  method is called by: from MyImageControl
        // #  method calls: - DeleteStamp
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function DeleteStamp
        // #  method is called by: - from theStamp_MyEventDeleteControl
        // #  method calls: - SaveUndoSettings
        // #                - UpdateActivation
        // #
        // #  Deletes a stamp
        // # 
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theClip_MyEventDeleteControl
        // #  method is called by: from MyClipArtControl
        // #  method calls: - DeleteClipart
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function DeleteClipart
        // #  method is called by: - from theClip_MyEventDeleteControl
        // #  method calls: - SaveUndoSettings
        // #                - UpdateActivation
        // #
        // #  Deletes a Clipart
        // # 
        // ####################################################################################################


        // ####################################################################################################
        // #  
        // #  Function theText_MyEventSizeChanged
        // #  method is called by: from MyTextControl
        // #  method calls: - UpdateControls
        // # 
        // #  Updates Textposition -
        // # 
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theText_MyEventDataChanged
        // #  method is called by: from MyTextControl
        // #  method calls: - SaveUndoSettings
        // # 
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function m_DateControl_MyEventDataChanged
        // #  method is called by: from MyDateControl
        // #  method calls: - SaveUndoSettings
        // #
        // #  Copies the texts below the days of the second half of the month to m_DateControl02
        // # 
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function m_DateControl_MyEventTextBoxClicked
        // #  method is called by: from MyDateControl
        // # 
        // #  Resets the text of the active day if no day was clicked
        // # 
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function m_DateControl02_MyEventTextBoxClicked
        // #  method is called by: from MyDateControl
        // # 
        // #  Resets the text of the active day if no day was clicked
        // # 
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function m_DateControl02_MyEventDataChanged
        // #  method is called by: from MyDateControl
        // #  method calls: - SaveUndoSettings
        // # 
        // #  Copies the texts below the days of m_DateControl02 to the second half of m_DateControl
        // # 
        // ####################################################################################################


        // ####################################################################################################
        // #  
        // #  Function theRectangle_MyEventSizeChanged
        // #  method is called by: from MyRectangleControl
        // #  method calls: - UpdateControls
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theImage_MyEventSizeChanged
        // #  method is called by: - Image-Control 
        // #  method calls: - CheckImageBlitzer
        // #                - UpdateControls
        // #  
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theStamp_MyEventSizeChanged
        // #  method is called by: - Stamp-Control 
        // #  method calls: - UpdateControls
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theClipOnline_MyEventSizeChanged
        // #  method is called by: - ClipOnline-Control 
        // #  method calls: - UpdateControls
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theClipOnline_MyEventDataChanged
        // #  method is called by: - ClipOnline-Control 
        // #  method calls: - SaveUndoSettings
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theStamp_MyEventDataChanged
        // #  method is called by: - Stamp-Control 
        // #  method calls: - SaveUndoSettings
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theClip_MyEventSizeChanged
        // #  method is called by: - Clip-Control 
        // #  method calls: - UpdateControls
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theClip_MyEventDataChanged
        // #  method is called by: - Clip-Control 
        // #  method calls: - SaveUndoSettings
        // #
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theText_MyEventMouseLeftButtonDown
        // #  method is called by: from MyTextControl
        // #  method calls: - _SetFocus 
        // # 
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theText_GotFocus
        // #  method is called by: from MyTextControl
        // #  method calls: UpdateActivation 
        // # 
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theText_MyEventDeleteControl
        // #  method is called by: from MyTextControl
        // #  method calls: - DeleteText
        // # 
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function DeleteText
        // #  method is called by: - from theText_MyEventDeleteControl
        // #  method calls: - SaveUndoSettings
        // #                - UpdateActivation
        // #
        // #  Deletes a text
        // # 
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theImage_MyEventDeleteControl
        // #  method is called by: from MyImageControl
        // #  method calls: - DeleteImage
        // # 
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function DeleteImage
        // #  method is called by: - from theImage_MyEventDeleteControl
        // #  method calls: - UpdateControls
        // #                - SaveUndoSettings
        // #                - UpdateActivation
        // #
        // #  Enables user to delete an Image (the image file is moved to the undo folder)
        // # 
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theImage_MyEventCropStarted
        // #  method is called by: from MyImageControl
        // #  method calls:- UpdateActivation
        // # 
        // # 
        // ####################################################################################################

        // ####################################################################################################
        // #  
        // #  Function theImage_MyEventCropCompleted
        // #  method is called by: from MyImageControl
        // # 
        // ####################################################################################################


        #endregion
      }
    #endregion
}
