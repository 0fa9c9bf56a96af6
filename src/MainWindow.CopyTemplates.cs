/*
 * Runs a fixed list of template files through CopyFile2IS, one call for each pair of a folder
 * under templates and a file name ending in .dwv or .xml. The calls are grouped by folder family:
 * numbered size folders for monthly and yearly entries, then week_, box_, countdown_ and card_
 * folders, then themed folders under gruss and gruss/gruss_klapp, and finally pvc. They run
 * strictly in the written order inside a single try block, so the first exception ends the run. An
 * IsolatedStorageException is shown to the user in a message box, and any other exception is
 * passed to AddError. The method returns nothing and keeps no state of its own.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Copy Templates

        /// <summary> 
        /// Templates in den Anwendungsordner der Isolated Storage kopieren 
        /// Nach und nach bei neuen Templates die entsprechende Zeile kopieren und ändern
        /// </summary> 
        private void CopyTemplates2IS()
        {
            // Every call below sits in this one try block and none has its own handler, so the
            // first call that throws ends the run. All later entries are skipped for that
            // invocation and control jumps to the matching catch. An entry near the end of the
            // list is reached only when every earlier call has succeeded, so where a new line is
            // placed decides what a failure can keep from running.
            try
            {
                // Standardkalender 2_3
                CopyFile2IS(@"templates/2_3", @"01_classic.dwv");
                // Each call passes the folder and the bare file name as two separate verbatim
                // literals. They contain forward slashes and no backslashes, so the @ prefix does
                // not change their value. The folder string stays the same for every line in a
                // group.
                CopyFile2IS(@"templates/2_3", @"02_black.dwv");
                // Nothing here builds names from a counter. Each name is a complete literal that
                // has to match its file exactly, extension included.
                CopyFile2IS(@"templates/2_3", @"03_romantic.dwv");
                CopyFile2IS(@"templates/2_3", @"04_two_images.dwv");
                CopyFile2IS(@"templates/2_3", @"05_reflection.dwv");
                CopyFile2IS(@"templates/2_3", @"06_family.dwv");
                // In this group the two-digit prefixes jump from 06 straight to 10. Because every
                // name is written out in full, the gap in numbering changes nothing for the calls.
                CopyFile2IS(@"templates/2_3", @"10_birthdays_classic.dwv");
                CopyFile2IS(@"templates/2_3", @"11_birthdays_black.dwv");
                CopyFile2IS(@"templates/2_3", @"12_holidays.dwv");
                CopyFile2IS(@"templates/2_3", @"13_ornament.dwv");
                // The spelling differs between folders: 14_darkgray here, 10_darkgray in 3_2,
                // 14_dark_gray in 1_1 and 07_dark_gray in 1_2. Whether an underscore is present is
                // part of each literal.
                CopyFile2IS(@"templates/2_3", @"14_darkgray.dwv");
                CopyFile2IS(@"templates/2_3", @"15_rectangle.dwv");
                CopyFile2IS(@"templates/2_3", @"16_orange.dwv");
                CopyFile2IS(@"templates/2_3", @"17_split.dwv");

                // Standardkalender 3_2
                CopyFile2IS(@"templates/3_2", @"01_classic.dwv");
                // The 3_2 folder repeats the first six file names of the 2_3 folder. The same file
                // name under another folder is a separate entry, so in this list a template is
                // identified by the folder and the file name together, not by the file name alone.
                CopyFile2IS(@"templates/3_2", @"02_black.dwv");
                CopyFile2IS(@"templates/3_2", @"03_romantic.dwv");
                CopyFile2IS(@"templates/3_2", @"04_two_images.dwv");
                CopyFile2IS(@"templates/3_2", @"05_reflection.dwv");
                CopyFile2IS(@"templates/3_2", @"06_family.dwv");
                // 07_robot.dwv is passed here and in no other call of the list.
                CopyFile2IS(@"templates/3_2", @"07_robot.dwv");
                CopyFile2IS(@"templates/3_2", @"08_streifen.dwv");
                CopyFile2IS(@"templates/3_2", @"09_modern.dwv");
                CopyFile2IS(@"templates/3_2", @"10_darkgray.dwv");
                // 11_art.dwv is listed here and again further down for templates/3_1, each time
                // with its own folder argument.
                CopyFile2IS(@"templates/3_2", @"11_art.dwv");
                CopyFile2IS(@"templates/3_2", @"12_divide.dwv");

                // Kalender 1_1
                CopyFile2IS(@"templates/1_1", @"01_classic.dwv");
                // Like every monthly group in this first block, the 1_1 group opens with the same
                // six names: classic, black, romantic, two_images, reflection and family, numbered
                // 01 to 06.
                CopyFile2IS(@"templates/1_1", @"02_black.dwv");
                CopyFile2IS(@"templates/1_1", @"03_romantic.dwv");
                CopyFile2IS(@"templates/1_1", @"04_two_images.dwv");
                CopyFile2IS(@"templates/1_1", @"05_reflection.dwv");
                CopyFile2IS(@"templates/1_1", @"06_family.dwv");
                CopyFile2IS(@"templates/1_1", @"07_gray.dwv");
                // 08_lm, 09_lm and 10_lm are three separate names that differ only in their
                // prefix. Each needs its own call, because nothing here expands a range of names.
                CopyFile2IS(@"templates/1_1", @"08_lm.dwv");
                CopyFile2IS(@"templates/1_1", @"09_lm.dwv");
                CopyFile2IS(@"templates/1_1", @"10_lm.dwv");
                CopyFile2IS(@"templates/1_1", @"11_dreier.dwv");
                CopyFile2IS(@"templates/1_1", @"12_floral.dwv");
                CopyFile2IS(@"templates/1_1", @"13_cyan_art.dwv");
                CopyFile2IS(@"templates/1_1", @"14_dark_gray.dwv");

                // Kalender 1_2
                CopyFile2IS(@"templates/1_2", @"01_classic.dwv");
                // The 1_2 group holds the six shared names plus 07_dark_gray and 08_creamy, all
                // .dwv.
                CopyFile2IS(@"templates/1_2", @"02_black.dwv");
                CopyFile2IS(@"templates/1_2", @"03_romantic.dwv");
                CopyFile2IS(@"templates/1_2", @"04_two_images.dwv");
                CopyFile2IS(@"templates/1_2", @"05_reflection.dwv");
                CopyFile2IS(@"templates/1_2", @"06_family.dwv");
                CopyFile2IS(@"templates/1_2", @"07_dark_gray.dwv");
                CopyFile2IS(@"templates/1_2", @"08_creamy.dwv");

                // Kalender 2_1
                CopyFile2IS(@"templates/2_1", @"01_classic.dwv");
                CopyFile2IS(@"templates/2_1", @"02_black.dwv");
                CopyFile2IS(@"templates/2_1", @"03_romantic.dwv");
                CopyFile2IS(@"templates/2_1", @"04_two_images.dwv");
                CopyFile2IS(@"templates/2_1", @"05_reflection.dwv");
                CopyFile2IS(@"templates/2_1", @"06_family.dwv");
                // 07_doppel.dwv appears only in the 2_1 folder.
                CopyFile2IS(@"templates/2_1", @"07_doppel.dwv");

                // Kalender 1_3
                CopyFile2IS(@"templates/1_3", @"01_classic.dwv");
                CopyFile2IS(@"templates/1_3", @"02_black.dwv");
                CopyFile2IS(@"templates/1_3", @"03_romantic.dwv");
                CopyFile2IS(@"templates/1_3", @"04_two_images.dwv");
                CopyFile2IS(@"templates/1_3", @"05_reflection.dwv");
                CopyFile2IS(@"templates/1_3", @"06_family.dwv");
                // The last two names of the 1_3 group both start with 07. The numeric prefix is
                // therefore not a unique key inside a folder; only the full file name tells them
                // apart.
                CopyFile2IS(@"templates/1_3", @"07_clean.dwv");
                CopyFile2IS(@"templates/1_3", @"07_yearly_rows.dwv");

                // Kalender 3_1
                CopyFile2IS(@"templates/3_1", @"01_classic.dwv");
                // The 3_1 group has the six shared names, 07_yearly_rows and 11_art. A heading
                // comment only labels a group and has no effect on what is passed; the strings
                // alone decide that.
                CopyFile2IS(@"templates/3_1", @"02_black.dwv");
                CopyFile2IS(@"templates/3_1", @"03_romantic.dwv");
                CopyFile2IS(@"templates/3_1", @"04_two_images.dwv");
                CopyFile2IS(@"templates/3_1", @"05_reflection.dwv");
                CopyFile2IS(@"templates/3_1", @"06_family.dwv");
                CopyFile2IS(@"templates/3_1", @"07_yearly_rows.dwv");
                CopyFile2IS(@"templates/3_1", @"11_art.dwv");
                #region Jahreskalender im Hochformat

                // Jahreskalender 2_3
                CopyFile2IS(@"templates/2_3", @"01_yearly_classic.dwv");
                // The region directives only fold code in the editor. They do not scope or reorder
                // anything, so these yearly calls run right after the 3_1 monthly group and reuse
                // the same size folders. They are kept apart from the monthly entries only by the
                // yearly part of their names.
                CopyFile2IS(@"templates/2_3", @"02_yearly_black.dwv");
                CopyFile2IS(@"templates/2_3", @"03_yearly_romantic.dwv");
                CopyFile2IS(@"templates/2_3", @"04_yearly_two_images.dwv");
                CopyFile2IS(@"templates/2_3", @"05_yearly_reflection.dwv");
                CopyFile2IS(@"templates/2_3", @"06_yearly_columns.dwv");

                // Jahreskalender 3_2
                CopyFile2IS(@"templates/3_2", @"01_yearly_classic.dwv");
                // The yearly 3_2 group follows the same 01 to 06 pattern as 2_3 and then adds
                // 07_yearly_rows.
                CopyFile2IS(@"templates/3_2", @"02_yearly_black.dwv");
                CopyFile2IS(@"templates/3_2", @"03_yearly_romantic.dwv");
                CopyFile2IS(@"templates/3_2", @"04_yearly_two_images.dwv");
                CopyFile2IS(@"templates/3_2", @"05_yearly_reflection.dwv");
                CopyFile2IS(@"templates/3_2", @"06_yearly_columns.dwv");
                CopyFile2IS(@"templates/3_2", @"06_yearly_columns.dwv");
                CopyFile2IS(@"templates/3_2", @"07_yearly_rows.dwv");
                #endregion

                #region Jahreskalender im Querformat

                // Jahreskalender 1_1
                CopyFile2IS(@"templates/1_1", @"01_yearly_classic.dwv");
                // The landscape region repeats the yearly pattern for the 1_1, 1_2, 2_1, 1_3 and
                // 3_1 folders. Like the portrait region, it is only an editor grouping.
                CopyFile2IS(@"templates/1_1", @"02_yearly_black.dwv");
                CopyFile2IS(@"templates/1_1", @"03_yearly_romantic.dwv");
                CopyFile2IS(@"templates/1_1", @"04_yearly_two_images.dwv");
                CopyFile2IS(@"templates/1_1", @"05_yearly_reflection.dwv");
                CopyFile2IS(@"templates/1_1", @"06_yearly_columns.dwv");
                // 07_bigpicture.dwv and 07_yearly_rows.dwv share the prefix 07 in the 1_1 folder.
                // Each is a separate literal, so both are passed.
                CopyFile2IS(@"templates/1_1", @"07_bigpicture.dwv");
                CopyFile2IS(@"templates/1_1", @"07_yearly_rows.dwv");

                // Kalender 1_2
                CopyFile2IS(@"templates/1_2", @"01_yearly_classic.dwv");
                // This yearly 1_2 group carries a monthly-style heading, but its names all contain
                // the yearly part. The heading does not affect the calls.
                CopyFile2IS(@"templates/1_2", @"02_yearly_black.dwv");
                CopyFile2IS(@"templates/1_2", @"03_yearly_romantic.dwv");
                CopyFile2IS(@"templates/1_2", @"04_yearly_two_images.dwv");
                CopyFile2IS(@"templates/1_2", @"05_yearly_reflection.dwv");
                // In the 1_2 folder rows takes prefix 06 and columns takes 07, the reverse of the
                // 1_1 folder above, where columns is 06 and rows is 07. Each name is matched only
                // as written.
                CopyFile2IS(@"templates/1_2", @"06_yearly_rows.dwv");
                CopyFile2IS(@"templates/1_2", @"07_yearly_columns.dwv");

                // Kalender 2_1
                CopyFile2IS(@"templates/2_1", @"01_yearly_classic.dwv");
                // The yearly 2_1 group has seven entries, ending with columns at 06 and rows at
                // 07.
                CopyFile2IS(@"templates/2_1", @"02_yearly_black.dwv");
                CopyFile2IS(@"templates/2_1", @"03_yearly_romantic.dwv");
                CopyFile2IS(@"templates/2_1", @"04_yearly_two_images.dwv");
                CopyFile2IS(@"templates/2_1", @"05_yearly_reflection.dwv");
                CopyFile2IS(@"templates/2_1", @"06_yearly_columns.dwv");
                CopyFile2IS(@"templates/2_1", @"07_yearly_rows.dwv");

                // Kalender 1_3
                CopyFile2IS(@"templates/1_3", @"01_yearly_classic.dwv");
                // The yearly 1_3 and 3_1 groups both stop at 05_yearly_reflection and have no
                // columns or rows entry.
                CopyFile2IS(@"templates/1_3", @"02_yearly_black.dwv");
                CopyFile2IS(@"templates/1_3", @"03_yearly_romantic.dwv");
                CopyFile2IS(@"templates/1_3", @"04_yearly_two_images.dwv");
                CopyFile2IS(@"templates/1_3", @"05_yearly_reflection.dwv");

                // Kalender 3_1
                CopyFile2IS(@"templates/3_1", @"01_yearly_classic.dwv");
                CopyFile2IS(@"templates/3_1", @"02_yearly_black.dwv");
                CopyFile2IS(@"templates/3_1", @"03_yearly_romantic.dwv");
                CopyFile2IS(@"templates/3_1", @"04_yearly_two_images.dwv");
                CopyFile2IS(@"templates/3_1", @"05_yearly_reflection.dwv");

                #endregion
                // Wochen 1_1
                CopyFile2IS(@"templates/week_1_1", @"01_classic.xml");
                // From here the folder names carry a prefix such as week_ in front of the size
                // part. Every week_ folder receives 01_classic.xml and 02_black.xml, so these two
                // names recur across seven folders.
                CopyFile2IS(@"templates/week_1_1", @"02_black.xml");
                // Wochen 1_2
                CopyFile2IS(@"templates/week_1_2", @"01_classic.xml");
                CopyFile2IS(@"templates/week_1_2", @"02_black.xml");
                // Wochen 1_3
                CopyFile2IS(@"templates/week_1_3", @"01_classic.xml");
                CopyFile2IS(@"templates/week_1_3", @"02_black.xml");
                // Wochen 2_1
                CopyFile2IS(@"templates/week_2_1", @"01_classic.xml");
                CopyFile2IS(@"templates/week_2_1", @"02_black.xml");
                // Wochen 3_1
                CopyFile2IS(@"templates/week_3_1", @"01_classic.xml");
                CopyFile2IS(@"templates/week_3_1", @"02_black.xml");
                // Wochen 2_3
                CopyFile2IS(@"templates/week_2_3", @"01_classic.xml");
                // week_2_3 is the only week folder that also receives .dwv entries. The extension
                // is part of the literal, and this method never chooses or converts a format.
                CopyFile2IS(@"templates/week_2_3", @"02_black.xml");
                CopyFile2IS(@"templates/week_2_3", @"03_zweipluseins.dwv");
                CopyFile2IS(@"templates/week_2_3", @"04_gray.dwv");
                // Wochen 3_2
                CopyFile2IS(@"templates/week_3_2", @"01_classic.xml");
                CopyFile2IS(@"templates/week_3_2", @"02_black.xml");
                // Aufstellbox 2_3
                CopyFile2IS(@"templates/box_2_3", @"01_classic.xml");
                // The box_2_3 group holds six .xml names, 01_classic to 06_birthdays.
                CopyFile2IS(@"templates/box_2_3", @"02_black.xml"); ;
                CopyFile2IS(@"templates/box_2_3", @"03_romantic.xml");
                CopyFile2IS(@"templates/box_2_3", @"04_two_images.xml");
                CopyFile2IS(@"templates/box_2_3", @"05_reflection.xml");
                CopyFile2IS(@"templates/box_2_3", @"06_birthdays.xml");

                // Aufstellbox 3_2
                CopyFile2IS(@"templates/box_3_2", @"01_classic.xml");
                // box_3_2 receives the same six .xml names as box_2_3, in the same order.
                CopyFile2IS(@"templates/box_3_2", @"02_black.xml"); ;
                CopyFile2IS(@"templates/box_3_2", @"03_romantic.xml");
                CopyFile2IS(@"templates/box_3_2", @"04_two_images.xml");
                CopyFile2IS(@"templates/box_3_2", @"05_reflection.xml");
                CopyFile2IS(@"templates/box_3_2", @"06_birthdays.xml");

                // Countdowns
                CopyFile2IS(@"templates/countdown_2_3", @"01_green.xml");
                // The countdown_2_3 group mixes three .xml names with one .dwv name.
                CopyFile2IS(@"templates/countdown_2_3", @"02_green_white.xml");
                CopyFile2IS(@"templates/countdown_2_3", @"03_red.xml");
                // 04_snowman.dwv appears only in countdown_2_3. The 3_2 and 1_1 countdown folders
                // get the three .xml names only.
                CopyFile2IS(@"templates/countdown_2_3", @"04_snowman.dwv");

                // No heading comment separates countdown_3_2 from the group above; the folder
                // argument alone tells them apart.
                CopyFile2IS(@"templates/countdown_3_2", @"01_green.xml");
                CopyFile2IS(@"templates/countdown_3_2", @"02_green_white.xml");
                CopyFile2IS(@"templates/countdown_3_2", @"03_red.xml");

                // countdown_1_1 receives the same three .xml names as countdown_3_2.
                CopyFile2IS(@"templates/countdown_1_1", @"01_green.xml");
                CopyFile2IS(@"templates/countdown_1_1", @"02_green_white.xml");
                CopyFile2IS(@"templates/countdown_1_1", @"03_red.xml");




                // Standard-Grußkarten
                CopyFile2IS(@"templates/card_3_2", @"01_classic.xml");
                // card_3_2 and card_2_3 each get five .xml names and one 06_mixed.dwv.
                CopyFile2IS(@"templates/card_3_2", @"02_love.xml");
                CopyFile2IS(@"templates/card_3_2", @"03_black.xml");
                CopyFile2IS(@"templates/card_3_2", @"04_reflection.xml");
                CopyFile2IS(@"templates/card_3_2", @"05_image_collection.xml");
                CopyFile2IS(@"templates/card_3_2", @"06_mixed.dwv");

                CopyFile2IS(@"templates/card_2_3", @"01_classic.xml");
                CopyFile2IS(@"templates/card_2_3", @"02_love.xml");
                CopyFile2IS(@"templates/card_2_3", @"03_black.xml");
                CopyFile2IS(@"templates/card_2_3", @"04_reflection.xml");
                CopyFile2IS(@"templates/card_2_3", @"05_image_collection.xml");
                CopyFile2IS(@"templates/card_2_3", @"06_mixed.dwv");

                // From card_2_1 onward every card_ size folder uses .dwv for all of its names.
                // card_2_1 has six entries, and card_1_2 and card_1_1 have five, with no 06_mixed.
                CopyFile2IS(@"templates/card_2_1", @"01_classic.dwv");
                CopyFile2IS(@"templates/card_2_1", @"02_love.dwv");
                CopyFile2IS(@"templates/card_2_1", @"03_black.dwv");
                CopyFile2IS(@"templates/card_2_1", @"04_reflection.dwv");
                CopyFile2IS(@"templates/card_2_1", @"05_image_collection.dwv");
                CopyFile2IS(@"templates/card_2_1", @"06_mixed.dwv");

                CopyFile2IS(@"templates/card_1_2", @"01_classic.dwv");
                CopyFile2IS(@"templates/card_1_2", @"02_love.dwv");
                CopyFile2IS(@"templates/card_1_2", @"03_black.dwv");
                CopyFile2IS(@"templates/card_1_2", @"04_reflection.dwv");
                CopyFile2IS(@"templates/card_1_2", @"05_image_collection.dwv");

                CopyFile2IS(@"templates/card_1_1", @"01_classic.dwv");
                CopyFile2IS(@"templates/card_1_1", @"02_love.dwv");
                CopyFile2IS(@"templates/card_1_1", @"03_black.dwv");
                CopyFile2IS(@"templates/card_1_1", @"04_reflection.dwv");
                CopyFile2IS(@"templates/card_1_1", @"05_image_collection.dwv");
                // card_customer gets a single call and follows the card_1_1 group with no blank
                // line in between. Its folder has no size part.
                CopyFile2IS(@"templates/card_customer", @"01_classic.xml");


                // Grußkarten Liebe 3_2
                CopyFile2IS(@"templates/gruss/Liebe/3_2", @"love01.xml");
                // Under gruss the folder argument gains two levels, a theme folder and a size
                // folder, so the same love01 to love05 names recur once for each size.
                CopyFile2IS(@"templates/gruss/Liebe/3_2", @"love02.xml");
                CopyFile2IS(@"templates/gruss/Liebe/3_2", @"love03.xml");
                CopyFile2IS(@"templates/gruss/Liebe/3_2", @"love04.xml");
                CopyFile2IS(@"templates/gruss/Liebe/3_2", @"love05.dwv");

                // Grußkarten Liebe 2_3
                CopyFile2IS(@"templates/gruss/Liebe/2_3", @"love01.xml");
                // In Liebe 2_3 all five names are .xml, while Liebe 3_2 ends with love05.dwv.
                CopyFile2IS(@"templates/gruss/Liebe/2_3", @"love02.xml");
                CopyFile2IS(@"templates/gruss/Liebe/2_3", @"love03.xml");
                CopyFile2IS(@"templates/gruss/Liebe/2_3", @"love04.xml");
                CopyFile2IS(@"templates/gruss/Liebe/2_3", @"love05.xml");

                // Grußkarten Liebe 2_1
                CopyFile2IS(@"templates/gruss/Liebe/2_1", @"love01.xml");
                // In Liebe 2_1 the extensions alternate: love02 and love05 are .dwv and the others
                // .xml. Each literal has to carry the right extension.
                CopyFile2IS(@"templates/gruss/Liebe/2_1", @"love02.dwv");
                CopyFile2IS(@"templates/gruss/Liebe/2_1", @"love03.xml");
                CopyFile2IS(@"templates/gruss/Liebe/2_1", @"love04.xml");
                CopyFile2IS(@"templates/gruss/Liebe/2_1", @"love05.dwv");

                // Grußkarten Liebe 1_2
                CopyFile2IS(@"templates/gruss/Liebe/1_2", @"love01.xml");
                // Liebe 1_2 repeats the all-.xml pattern of Liebe 2_3.
                CopyFile2IS(@"templates/gruss/Liebe/1_2", @"love02.xml");
                CopyFile2IS(@"templates/gruss/Liebe/1_2", @"love03.xml");
                CopyFile2IS(@"templates/gruss/Liebe/1_2", @"love04.xml");
                CopyFile2IS(@"templates/gruss/Liebe/1_2", @"love05.xml");

                // Grußkarten Neutral 3_2
                CopyFile2IS(@"templates/gruss/Neutral/3_2", @"nur_Bild.xml");
                // The Neutral names are words in mixed case rather than numbered entries, and they
                // are passed exactly as written.
                CopyFile2IS(@"templates/gruss/Neutral/3_2", @"Bild_und_Text.xml");
                CopyFile2IS(@"templates/gruss/Neutral/3_2", @"nur_Text.xml");
                // Postkarte.dwv appears only in gruss/Neutral/3_2. The other three gruss Neutral
                // folders and all klapp Neutral folders get only the three .xml names.
                CopyFile2IS(@"templates/gruss/Neutral/3_2", @"Postkarte.dwv");

                // Grußkarten Neutral 2_3
                CopyFile2IS(@"templates/gruss/Neutral/2_3", @"nur_Bild.xml");
                CopyFile2IS(@"templates/gruss/Neutral/2_3", @"Bild_und_Text.xml");
                CopyFile2IS(@"templates/gruss/Neutral/2_3", @"nur_Text.xml");

                // Grußkarten Neutral 2_1
                CopyFile2IS(@"templates/gruss/Neutral/2_1", @"nur_Bild.xml");
                CopyFile2IS(@"templates/gruss/Neutral/2_1", @"Bild_und_Text.xml");
                CopyFile2IS(@"templates/gruss/Neutral/2_1", @"nur_Text.xml");

                // Grußkarten Neutral 1_2
                CopyFile2IS(@"templates/gruss/Neutral/1_2", @"nur_Bild.xml");
                CopyFile2IS(@"templates/gruss/Neutral/1_2", @"Bild_und_Text.xml");
                CopyFile2IS(@"templates/gruss/Neutral/1_2", @"nur_Text.xml");

                // Grußkarten Ostern 3_2
                CopyFile2IS(@"templates/gruss/Ostern/3_2", @"ostern01.xml");
                // Each of the four gruss Ostern size folders receives ostern01 to ostern06 as .xml
                // and ostern07 as .dwv.
                CopyFile2IS(@"templates/gruss/Ostern/3_2", @"ostern02.xml");
                CopyFile2IS(@"templates/gruss/Ostern/3_2", @"ostern03.xml");
                CopyFile2IS(@"templates/gruss/Ostern/3_2", @"ostern04.xml");
                CopyFile2IS(@"templates/gruss/Ostern/3_2", @"ostern05.xml");
                CopyFile2IS(@"templates/gruss/Ostern/3_2", @"ostern06.xml");
                CopyFile2IS(@"templates/gruss/Ostern/3_2", @"ostern07.dwv");

                // Grußkarten Ostern 2_3
                CopyFile2IS(@"templates/gruss/Ostern/2_3", @"ostern01.xml");
                // The 2_3 Ostern group matches the 3_2 group name for name.
                CopyFile2IS(@"templates/gruss/Ostern/2_3", @"ostern02.xml");
                CopyFile2IS(@"templates/gruss/Ostern/2_3", @"ostern03.xml");
                CopyFile2IS(@"templates/gruss/Ostern/2_3", @"ostern04.xml");
                CopyFile2IS(@"templates/gruss/Ostern/2_3", @"ostern05.xml");
                CopyFile2IS(@"templates/gruss/Ostern/2_3", @"ostern06.xml");
                CopyFile2IS(@"templates/gruss/Ostern/2_3", @"ostern07.dwv");

                // Grußkarten Ostern 2_1
                CopyFile2IS(@"templates/gruss/Ostern/2_1", @"ostern01.xml");
                CopyFile2IS(@"templates/gruss/Ostern/2_1", @"ostern02.xml");
                CopyFile2IS(@"templates/gruss/Ostern/2_1", @"ostern03.xml");
                CopyFile2IS(@"templates/gruss/Ostern/2_1", @"ostern04.xml");
                CopyFile2IS(@"templates/gruss/Ostern/2_1", @"ostern05.xml");
                CopyFile2IS(@"templates/gruss/Ostern/2_1", @"ostern06.xml");
                CopyFile2IS(@"templates/gruss/Ostern/2_1", @"ostern07.dwv");

                // Grußkarten Ostern 1_2
                CopyFile2IS(@"templates/gruss/Ostern/1_2", @"ostern01.xml");
                CopyFile2IS(@"templates/gruss/Ostern/1_2", @"ostern02.xml");
                CopyFile2IS(@"templates/gruss/Ostern/1_2", @"ostern03.xml");
                CopyFile2IS(@"templates/gruss/Ostern/1_2", @"ostern04.xml");
                CopyFile2IS(@"templates/gruss/Ostern/1_2", @"ostern05.xml");
                CopyFile2IS(@"templates/gruss/Ostern/1_2", @"ostern06.xml");
                CopyFile2IS(@"templates/gruss/Ostern/1_2", @"ostern07.dwv");

                // Grußkarten Schule 3_2
                CopyFile2IS(@"templates/gruss/Schule/3_2", @"schule01.xml");
                // Every Schule folder, under gruss and under gruss_klapp, receives the same three
                // .xml names.
                CopyFile2IS(@"templates/gruss/Schule/3_2", @"schule02.xml");
                CopyFile2IS(@"templates/gruss/Schule/3_2", @"schule03.xml");

                // Grußkarten Schule 2_3
                CopyFile2IS(@"templates/gruss/Schule/2_3", @"schule01.xml");
                CopyFile2IS(@"templates/gruss/Schule/2_3", @"schule02.xml");
                CopyFile2IS(@"templates/gruss/Schule/2_3", @"schule03.xml");

                // Grußkarten Schule 2_1
                CopyFile2IS(@"templates/gruss/Schule/2_1", @"schule01.xml");
                CopyFile2IS(@"templates/gruss/Schule/2_1", @"schule02.xml");
                CopyFile2IS(@"templates/gruss/Schule/2_1", @"schule03.xml");

                // Grußkarten Schule 1_2
                CopyFile2IS(@"templates/gruss/Schule/1_2", @"schule01.xml");
                CopyFile2IS(@"templates/gruss/Schule/1_2", @"schule02.xml");
                CopyFile2IS(@"templates/gruss/Schule/1_2", @"schule03.xml");

                // Grußkarten Trauer 1_2
                CopyFile2IS(@"templates/gruss/Trauer/1_2", @"trauer01.dwv");
                // The Trauer groups go in the order 1_2, 2_1, 2_3, 3_2, the reverse of the other
                // theme blocks. Order matters only for which calls have already run when one of
                // them fails.
                CopyFile2IS(@"templates/gruss/Trauer/1_2", @"trauer02.dwv");

                // Grußkarten Trauer 2_1
                CopyFile2IS(@"templates/gruss/Trauer/2_1", @"trauer01.dwv");
                // All Trauer entries are .dwv, two names per folder.
                CopyFile2IS(@"templates/gruss/Trauer/2_1", @"trauer02.dwv");

                // Grußkarten Trauer 2_3
                CopyFile2IS(@"templates/gruss/Trauer/2_3", @"trauer01.dwv");
                CopyFile2IS(@"templates/gruss/Trauer/2_3", @"trauer02.dwv");

                // Grußkarten Trauer 3_2
                CopyFile2IS(@"templates/gruss/Trauer/3_2", @"trauer01.dwv");
                CopyFile2IS(@"templates/gruss/Trauer/3_2", @"trauer02.dwv");
                
                // Grußkarten Weihnachten 3_2
                CopyFile2IS(@"templates/gruss/Weihnachten/3_2", @"weihnachten01.xml");
                // Each Weihnachten folder receives weihnachten01 to 05 as .xml and weihnachten06
                // as .dwv. The same pattern repeats for all four sizes here and again under
                // gruss_klapp.
                CopyFile2IS(@"templates/gruss/Weihnachten/3_2", @"weihnachten02.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/3_2", @"weihnachten03.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/3_2", @"weihnachten04.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/3_2", @"weihnachten05.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/3_2", @"weihnachten06.dwv");

                // Grußkarten Weihnachten 2_3
                CopyFile2IS(@"templates/gruss/Weihnachten/2_3", @"weihnachten01.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/2_3", @"weihnachten02.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/2_3", @"weihnachten03.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/2_3", @"weihnachten04.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/2_3", @"weihnachten05.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/2_3", @"weihnachten06.dwv");

                // Grußkarten Weihnachten 2_1
                CopyFile2IS(@"templates/gruss/Weihnachten/2_1", @"weihnachten01.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/2_1", @"weihnachten02.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/2_1", @"weihnachten03.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/2_1", @"weihnachten04.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/2_1", @"weihnachten05.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/2_1", @"weihnachten06.dwv");

                // Grußkarten Weihnachten 1_2
                CopyFile2IS(@"templates/gruss/Weihnachten/1_2", @"weihnachten01.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/1_2", @"weihnachten02.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/1_2", @"weihnachten03.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/1_2", @"weihnachten04.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/1_2", @"weihnachten05.xml");
                CopyFile2IS(@"templates/gruss/Weihnachten/1_2", @"weihnachten06.dwv");

                // Klappkarten Liebe 3_2
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/3_2", @"love01.xml");
                // The gruss/gruss_klapp subtree nests the same theme and size layout one level
                // deeper. Its file names match the gruss ones, but the longer folder argument
                // makes every entry distinct.
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/3_2", @"love02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/3_2", @"love03.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/3_2", @"love04.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/3_2", @"love05.dwv");

                // Klappkarten Liebe 2_3
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/2_3", @"love01.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/2_3", @"love02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/2_3", @"love03.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/2_3", @"love04.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/2_3", @"love05.xml");

                // Klappkarten Neutral 3_2
                CopyFile2IS(@"templates/gruss/gruss_klapp/Neutral/3_2", @"nur_Bild.xml");
                // The klapp Neutral folders get only the three .xml names, with no Postkarte
                // entry.
                CopyFile2IS(@"templates/gruss/gruss_klapp/Neutral/3_2", @"Bild_und_Text.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Neutral/3_2", @"nur_Text.xml");

                // Klappkarten Neutral 2_3
                CopyFile2IS(@"templates/gruss/gruss_klapp/Neutral/2_3", @"nur_Bild.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Neutral/2_3", @"Bild_und_Text.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Neutral/2_3", @"nur_Text.xml");

                // Klappkarten Neutral 2_1
                CopyFile2IS(@"templates/gruss/gruss_klapp/Neutral/2_1", @"nur_Bild.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Neutral/2_1", @"Bild_und_Text.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Neutral/2_1", @"nur_Text.xml");

                // Klappkarten Neutral 1_2
                CopyFile2IS(@"templates/gruss/gruss_klapp/Neutral/1_2", @"nur_Bild.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Neutral/1_2", @"Bild_und_Text.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Neutral/1_2", @"nur_Text.xml");

                // Klappkarten Liebe 2_1
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/2_1", @"love01.xml");
                // Klapp Liebe 2_1 and 1_2 come after the Neutral groups rather than next to the
                // other Liebe groups. Here love02 is .xml, unlike in gruss/Liebe/2_1.
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/2_1", @"love02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/2_1", @"love03.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/2_1", @"love04.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/2_1", @"love05.dwv");

                // Klappkarten Liebe 1_2
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/1_2", @"love01.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/1_2", @"love02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/1_2", @"love03.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/1_2", @"love04.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Liebe/1_2", @"love05.xml");

                // Klappkarten Ostern 3_2
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/3_2", @"ostern01.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/3_2", @"ostern02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/3_2", @"ostern03.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/3_2", @"ostern04.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/3_2", @"ostern05.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/3_2", @"ostern06.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/3_2", @"ostern07.dwv");
                // ostern08.dwv appears only in the klapp Ostern 3_2 and 2_1 folders. Klapp 2_3 and
                // 1_2 stop at ostern07.dwv.
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/3_2", @"ostern08.dwv");

                // Klappkarten Ostern 2_3
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_3", @"ostern01.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_3", @"ostern02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_3", @"ostern03.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_3", @"ostern04.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_3", @"ostern05.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_3", @"ostern06.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_3", @"ostern07.dwv");

                // Klappkarten Ostern 2_1
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_1", @"ostern01.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_1", @"ostern02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_1", @"ostern03.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_1", @"ostern04.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_1", @"ostern05.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_1", @"ostern06.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_1", @"ostern07.dwv");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/2_1", @"ostern08.dwv");

                // Klappkarten Ostern 1_2
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/1_2", @"ostern01.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/1_2", @"ostern02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/1_2", @"ostern03.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/1_2", @"ostern04.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/1_2", @"ostern05.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/1_2", @"ostern06.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Ostern/1_2", @"ostern07.dwv");

                // Klappkarten Schule 3_2
                CopyFile2IS(@"templates/gruss/gruss_klapp/Schule/3_2", @"schule01.xml");
                // The klapp Schule folders follow the same three .xml names as their gruss
                // counterparts.
                CopyFile2IS(@"templates/gruss/gruss_klapp/Schule/3_2", @"schule02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Schule/3_2", @"schule03.xml");

                // Klappkarten Schule 2_3
                CopyFile2IS(@"templates/gruss/gruss_klapp/Schule/2_3", @"schule01.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Schule/2_3", @"schule02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Schule/2_3", @"schule03.xml");

                // Klappkarten Schule 2_1
                CopyFile2IS(@"templates/gruss/gruss_klapp/Schule/2_1", @"schule01.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Schule/2_1", @"schule02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Schule/2_1", @"schule03.xml");

                // Klappkarten Schule 1_2
                CopyFile2IS(@"templates/gruss/gruss_klapp/Schule/1_2", @"schule01.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Schule/1_2", @"schule02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Schule/1_2", @"schule03.xml");
                
                // Klappkarten Trauer 1_2
                CopyFile2IS(@"templates/gruss/gruss_klapp/Trauer/1_2", @"trauer01.dwv");
                // As under gruss, each klapp Trauer folder receives two .dwv names, in the order
                // 1_2, 2_1, 2_3, 3_2.
                CopyFile2IS(@"templates/gruss/gruss_klapp/Trauer/1_2", @"trauer02.dwv");

                // Klappkarten Trauer 2_1
                CopyFile2IS(@"templates/gruss/gruss_klapp/Trauer/2_1", @"trauer01.dwv");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Trauer/2_1", @"trauer02.dwv");

                // Klappkarten Trauer 2_3
                CopyFile2IS(@"templates/gruss/gruss_klapp/Trauer/2_3", @"trauer01.dwv");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Trauer/2_3", @"trauer02.dwv");

                // Klappkarten Trauer 3_2
                CopyFile2IS(@"templates/gruss/gruss_klapp/Trauer/3_2", @"trauer01.dwv");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Trauer/3_2", @"trauer02.dwv");

                // Klappkarten Weihnachten 3_2
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/3_2", @"weihnachten01.xml");
                // The klapp Weihnachten groups mirror the gruss Weihnachten groups, five .xml
                // names and one .dwv per folder.
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/3_2", @"weihnachten02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/3_2", @"weihnachten03.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/3_2", @"weihnachten04.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/3_2", @"weihnachten05.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/3_2", @"weihnachten06.dwv");

                // Klappkarten Weihnachten 2_3
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/2_3", @"weihnachten01.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/2_3", @"weihnachten02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/2_3", @"weihnachten03.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/2_3", @"weihnachten04.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/2_3", @"weihnachten05.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/2_3", @"weihnachten06.dwv");

                // Klappkarten Weihnachten 2_1
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/2_1", @"weihnachten01.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/2_1", @"weihnachten02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/2_1", @"weihnachten03.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/2_1", @"weihnachten04.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/2_1", @"weihnachten05.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/2_1", @"weihnachten06.dwv");

                // Klappkarten Weihnachten 1_2
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/1_2", @"weihnachten01.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/1_2", @"weihnachten02.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/1_2", @"weihnachten03.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/1_2", @"weihnachten04.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/1_2", @"weihnachten05.xml");
                CopyFile2IS(@"templates/gruss/gruss_klapp/Weihnachten/1_2", @"weihnachten06.dwv");
                
                // pvc
                CopyFile2IS(@"templates/pvc", @"01_classic.xml");
                // The pvc folder has no size part and receives two .xml names. These are the last
                // calls in the try block, so they are skipped whenever any earlier call throws.
                CopyFile2IS(@"templates/pvc", @"02_IDCard.xml");
            }
            catch (IsolatedStorageException e)
            {
                // This clause has to come before the general Exception clause, because C# rejects
                // a catch that follows a catch for one of its base types. The message box is owned
                // by Application.Current.MainWindow and offers only an OK button. Its text is a
                // fixed German line about insufficient application storage, followed by e.Message.
                // The method then returns without retrying the remaining entries.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "CopyTemplates2IS: Nicht genügend Anwendungsspeicher!\n" + e.Message, "Datenimport", MessageBoxButton.OK);
            }
            catch (Exception e)
            {
                // Every other exception type goes to AddError, with the method name as the first
                // argument and only e.Message as the second. The exception is not rethrown, so the
                // caller carries on normally after a partial run.
                AddError("CopyTemplates2IS", e.Message);
            }
        }

        #endregion

    }
}
