/*
 * Copies a fixed list of template files, one CopyFile2IS call per file, each given a folder path
 * under "templates" and a file name with its extension. The calls run in source order and are
 * grouped by regions for photo products, greeting cards and PVC. Nothing is looped or computed;
 * the strings written here are the whole list. Every call shares one try block, so the first
 * exception ends the run. An IsolatedStorageException is shown to the user in a message box, and
 * any other exception is handed to AddError.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using System.Windows.Threading;
using Microsoft.Win32;
using Xceed.Wpf.Toolkit;
using System.Drawing.Printing;
using System.Drawing.Text;
using Designer.TemplateClasses;
using System.ComponentModel;
using WinSCP;
using SL.Tools;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>Kopiere alle Vorlagen</summary>
        private void CopyTemplates2IS()
        {
            // All copy calls share this single try block, so the first exception from any call
            // skips every call after it, and calls already made are not undone here. For example,
            // a throw at "03_romantic.dwv" in templates/3_2 leaves all calendar, card, greeting
            // card and PVC entries unattempted.
            try
            {
                #region Fotoprodukte
                // Fotobuch quer: 4 x 3
                CopyFile2IS("templates/2_3", "01_classic.dwv");
                // Each call passes the folder and the file name as two separate strings. Every
                // call here uses the same form: no trailing slash on the folder, no slash in the
                // name, and the extension written out in full.
                CopyFile2IS("templates/2_3", "02_black.dwv");
                CopyFile2IS("templates/2_3", "03_romantic.dwv");
                // templates/2_3 gets fourteen entries in this group and six more in the yearly
                // group further down, twenty names in total. Within the folder, those entries
                // differ only by file name.
                CopyFile2IS("templates/2_3", "04_two_images.dwv");
                CopyFile2IS("templates/2_3", "05_reflection.dwv");
                CopyFile2IS("templates/2_3", "06_family.dwv");
                // The numeric prefixes jump from 06 to 10 here. This method passes each name
                // exactly as written and calls in source order, so the prefixes have no effect on
                // what it does.
                CopyFile2IS("templates/2_3", "10_birthdays_classic.dwv");
                CopyFile2IS("templates/2_3", "11_birthdays_black.dwv");
                CopyFile2IS("templates/2_3", "12_holidays.dwv");
                CopyFile2IS("templates/2_3", "13_ornament.dwv");
                CopyFile2IS("templates/2_3", "14_darkgray.dwv");
                CopyFile2IS("templates/2_3", "15_rectangle.dwv");
                CopyFile2IS("templates/2_3", "16_orange.dwv");
                CopyFile2IS("templates/2_3", "17_split.dwv");
                // Fotobuch hoch: 3 x 4
                CopyFile2IS("templates/3_2", "01_classic.dwv");
                // templates/3_2 gets twelve entries in this group. Its names match those of 2_3
                // only up to the 06 prefix.
                CopyFile2IS("templates/3_2", "02_black.dwv");
                CopyFile2IS("templates/3_2", "03_romantic.dwv");
                CopyFile2IS("templates/3_2", "04_two_images.dwv");
                CopyFile2IS("templates/3_2", "05_reflection.dwv");
                CopyFile2IS("templates/3_2", "06_family.dwv");
                // From here on the names differ from the 2_3 group, so the layout folders do not
                // hold parallel sets. A new design for one layout needs a call added to that
                // layout's group only.
                CopyFile2IS("templates/3_2", "07_robot.dwv");
                CopyFile2IS("templates/3_2", "08_streifen.dwv");
                CopyFile2IS("templates/3_2", "09_modern.dwv");
                CopyFile2IS("templates/3_2", "10_darkgray.dwv");
                // The prefixes in this folder run without gaps from 01 to 12. As elsewhere, the
                // numbering is not checked or used by this method.
                CopyFile2IS("templates/3_2", "11_art.dwv");
                CopyFile2IS("templates/3_2", "12_divide.dwv");
                // quadratisches Fotobuch 15 x 15 (ca.)
                CopyFile2IS("templates/1_1", "01_classic.dwv");
                // templates/1_1 gets fourteen entries in this group.
                CopyFile2IS("templates/1_1", "02_black.dwv");
                CopyFile2IS("templates/1_1", "03_romantic.dwv");
                CopyFile2IS("templates/1_1", "04_two_images.dwv");
                CopyFile2IS("templates/1_1", "05_reflection.dwv");
                CopyFile2IS("templates/1_1", "06_family.dwv");
                CopyFile2IS("templates/1_1", "07_gray.dwv");
                // 08_lm, 09_lm and 10_lm differ only in their numeric prefix, so each is a
                // separate call for a separate name.
                CopyFile2IS("templates/1_1", "08_lm.dwv");
                CopyFile2IS("templates/1_1", "09_lm.dwv");
                CopyFile2IS("templates/1_1", "10_lm.dwv");
                CopyFile2IS("templates/1_1", "11_dreier.dwv");
                CopyFile2IS("templates/1_1", "12_floral.dwv");
                CopyFile2IS("templates/1_1", "13_cyan_art.dwv");
                CopyFile2IS("templates/1_1", "14_dark_gray.dwv");
                // Fotobuch quer: 6 x 4
                CopyFile2IS("templates/1_2", "01_classic.dwv");
                // templates/1_2 gets eight entries in this group, all with the .dwv extension.
                CopyFile2IS("templates/1_2", "02_black.dwv");
                CopyFile2IS("templates/1_2", "03_romantic.dwv");
                CopyFile2IS("templates/1_2", "04_two_images.dwv");
                CopyFile2IS("templates/1_2", "05_reflection.dwv");
                CopyFile2IS("templates/1_2", "06_family.dwv");
                CopyFile2IS("templates/1_2", "07_dark_gray.dwv");
                CopyFile2IS("templates/1_2", "08_creamy.dwv");
                // Fotobuch hoch: 4 x 6
                CopyFile2IS("templates/2_1", "01_classic.xml");
                // In this templates/2_1 group, the first six names end in .xml and the seventh in
                // .dwv. The extension is part of the name string, so both formats go through the
                // same call. Switching a template's format means editing its name here.
                CopyFile2IS("templates/2_1", "02_black.xml");
                CopyFile2IS("templates/2_1", "03_romantic.xml");
                CopyFile2IS("templates/2_1", "04_two_images.xml");
                CopyFile2IS("templates/2_1", "05_reflection.xml");
                CopyFile2IS("templates/2_1", "06_family.xml");
                // This is the only .dwv entry in the non-yearly 2_1 group.
                CopyFile2IS("templates/2_1", "07_doppel.dwv");
                // Fotobuch quer: 8 x 4
                CopyFile2IS("templates/1_3", "01_classic.dwv");
                // templates/1_3 gets eight entries here. Two of the names begin with 07_ (07_clean
                // and 07_yearly_rows), so a prefix is not unique within a folder; only the full
                // names differ.
                CopyFile2IS("templates/1_3", "02_black.dwv");
                CopyFile2IS("templates/1_3", "03_romantic.dwv");
                CopyFile2IS("templates/1_3", "04_two_images.dwv");
                CopyFile2IS("templates/1_3", "05_reflection.dwv");
                CopyFile2IS("templates/1_3", "06_family.dwv");
                CopyFile2IS("templates/1_3", "07_clean.dwv");
                // A yearly-named file sits in this non-yearly group. Group placement matters only
                // for order, since every call takes the same path through the try block.
                CopyFile2IS("templates/1_3", "07_yearly_rows.dwv");
                // Fotobuch hoch: 4 x 8
                CopyFile2IS("templates/3_1", "01_classic.dwv");
                // templates/3_1 gets eight entries. Its prefixes jump from 07 to 11.
                CopyFile2IS("templates/3_1", "02_black.dwv");
                CopyFile2IS("templates/3_1", "03_romantic.dwv");
                CopyFile2IS("templates/3_1", "04_two_images.dwv");
                CopyFile2IS("templates/3_1", "05_reflection.dwv");
                CopyFile2IS("templates/3_1", "06_family.dwv");
                CopyFile2IS("templates/3_1", "07_yearly_rows.dwv");
                CopyFile2IS("templates/3_1", "11_art.dwv");

                // Jahresfotobuch quer: 12 x 3
                CopyFile2IS("templates/2_3", "01_yearly_classic.dwv");
                // This group repeats the folder string from the first photo-book group. The run
                // therefore reaches templates/2_3 twice, once in each block, rather than in one
                // contiguous stretch.
                CopyFile2IS("templates/2_3", "02_yearly_black.dwv");
                CopyFile2IS("templates/2_3", "03_yearly_romantic.dwv");
                CopyFile2IS("templates/2_3", "04_yearly_two_images.dwv");
                CopyFile2IS("templates/2_3", "05_yearly_reflection.dwv");
                CopyFile2IS("templates/2_3", "06_yearly_columns.dwv");
                // Jahresfotobuch hoch: 3 x 12
                CopyFile2IS("templates/3_2", "01_yearly_classic.dwv");
                // This is the yearly group for templates/3_2, again revisiting a folder already
                // listed in the photo-book block above.
                CopyFile2IS("templates/3_2", "02_yearly_black.dwv");
                CopyFile2IS("templates/3_2", "03_yearly_romantic.dwv");
                CopyFile2IS("templates/3_2", "04_yearly_two_images.dwv");
                CopyFile2IS("templates/3_2", "05_yearly_reflection.dwv");
                CopyFile2IS("templates/3_2", "06_yearly_columns.dwv");
                CopyFile2IS("templates/3_2", "06_yearly_columns.dwv");
                CopyFile2IS("templates/3_2", "07_yearly_rows.dwv");
                // quadratisches Jahresfotobuch 15 x 15 (ca.)
                CopyFile2IS("templates/1_1", "01_yearly_classic.dwv");
                // The yearly group for templates/1_1 has eight entries. 07_bigpicture and
                // 07_yearly_rows share a prefix.
                CopyFile2IS("templates/1_1", "02_yearly_black.dwv");
                CopyFile2IS("templates/1_1", "03_yearly_romantic.dwv");
                CopyFile2IS("templates/1_1", "04_yearly_two_images.dwv");
                CopyFile2IS("templates/1_1", "05_yearly_reflection.dwv");
                CopyFile2IS("templates/1_1", "06_yearly_columns.dwv");
                CopyFile2IS("templates/1_1", "07_bigpicture.dwv");
                CopyFile2IS("templates/1_1", "07_yearly_rows.dwv");
                // Jahresfotobuch quer: 13 x 5
                CopyFile2IS("templates/1_2", "01_yearly_classic.dwv");
                // The yearly group for templates/1_2 has seven entries. Rows carry 06 and columns
                // carry 07 here, the reverse of the 2_1 yearly group below, and this method does
                // not depend on either order.
                CopyFile2IS("templates/1_2", "02_yearly_black.dwv");
                CopyFile2IS("templates/1_2", "03_yearly_romantic.dwv");
                CopyFile2IS("templates/1_2", "04_yearly_two_images.dwv");
                CopyFile2IS("templates/1_2", "05_yearly_reflection.dwv");
                CopyFile2IS("templates/1_2", "06_yearly_rows.dwv");
                CopyFile2IS("templates/1_2", "07_yearly_columns.dwv");
                // Jahresfotobuch hoch: 5 x 13
                CopyFile2IS("templates/2_1", "01_yearly_classic.dwv");
                // The yearly group for templates/2_1 has seven entries, all .dwv. The earlier 2_1
                // group is mostly .xml, so this one folder receives names with both extensions.
                CopyFile2IS("templates/2_1", "02_yearly_black.dwv");
                CopyFile2IS("templates/2_1", "03_yearly_romantic.dwv");
                CopyFile2IS("templates/2_1", "04_yearly_two_images.dwv");
                CopyFile2IS("templates/2_1", "05_yearly_reflection.dwv");
                CopyFile2IS("templates/2_1", "06_yearly_columns.dwv");
                CopyFile2IS("templates/2_1", "07_yearly_rows.dwv");
                // Jahresfotobuch quer: 17 x 4
                CopyFile2IS("templates/1_3", "01_yearly_classic.dwv");
                // The yearly group for templates/1_3 has five entries, 01 to 05, with no rows or
                // columns names.
                CopyFile2IS("templates/1_3", "02_yearly_black.dwv");
                CopyFile2IS("templates/1_3", "03_yearly_romantic.dwv");
                CopyFile2IS("templates/1_3", "04_yearly_two_images.dwv");
                CopyFile2IS("templates/1_3", "05_yearly_reflection.dwv");
                // Jahresfotobuch hoch: 4 x 17
                CopyFile2IS("templates/3_1", "01_yearly_classic.dwv");
                // The yearly group for templates/3_1 has five entries, with the same names as the
                // yearly 1_3 group.
                CopyFile2IS("templates/3_1", "02_yearly_black.dwv");
                CopyFile2IS("templates/3_1", "03_yearly_romantic.dwv");
                CopyFile2IS("templates/3_1", "04_yearly_two_images.dwv");
                CopyFile2IS("templates/3_1", "05_yearly_reflection.dwv");


                // Kalender
                // Wochenkalender quer: 168 x 84 cm
                // Wochenkalender hoch: 84 x 168 cm                                
                CopyFile2IS("templates/week_1_1", "01_classic.xml");
                // Five week_ folders follow, each with the same two names, 01_classic.xml and
                // 02_black.xml, for ten calls in all.
                CopyFile2IS("templates/week_1_1", "02_black.xml");
                CopyFile2IS("templates/week_1_2", "01_classic.xml");
                // Identical names recur across these folders. The folder argument is the only
                // thing that differs between, for instance, this call and the one for week_1_1.
                CopyFile2IS("templates/week_1_2", "02_black.xml");
                CopyFile2IS("templates/week_1_3", "01_classic.xml");
                CopyFile2IS("templates/week_1_3", "02_black.xml");
                CopyFile2IS("templates/week_2_1", "01_classic.xml");
                // The first week_2_1 call is followed by week_3_1. The folder names in this run
                // are written out one by one rather than built from parts.
                CopyFile2IS("templates/week_2_1", "02_black.xml");
                CopyFile2IS("templates/week_3_1", "01_classic.xml");
                CopyFile2IS("templates/week_3_1", "02_black.xml");
                // Wandkalender mit variablem Bildbereich - quer: 156 x 60 cm
                // Wandkalender mit variablem Bildbereich - hoch: 60 x 156 cm
                CopyFile2IS("templates/week_2_3", "01_classic.xml");
                // week_2_3 gets four entries. The first two are .xml, and 03_zweipluseins and
                // 04_gray are .dwv.
                CopyFile2IS("templates/week_2_3", "02_black.xml");
                CopyFile2IS("templates/week_2_3", "03_zweipluseins.dwv");
                // This is the last of the week_2_3 entries. The next folder, week_3_2, gets only
                // the classic and black names.
                CopyFile2IS("templates/week_2_3", "04_gray.dwv");
                // Wandkalender mit variablem Bildbereich - quer: 80 x 120 cm
                // Wandkalender mit variablem Bildbereich - hoch: 120 x 80 cm
                CopyFile2IS("templates/week_3_2", "01_classic.xml");
                // week_3_2 gets two entries, fewer than week_2_3 above.
                CopyFile2IS("templates/week_3_2", "02_black.xml");
                // Boxen-Frontplatten
                // Frontplatte quer: 46 x 15,2 cm
                // Frontplatte hoch: 15,2 x 46 cm
                CopyFile2IS("templates/box_2_3", "01_classic.xml");
                // box_2_3 gets six entries, all .xml.
                CopyFile2IS("templates/box_2_3", "02_black.xml");
                CopyFile2IS("templates/box_2_3", "03_romantic.xml");
                CopyFile2IS("templates/box_2_3", "04_two_images.xml");
                CopyFile2IS("templates/box_2_3", "05_reflection.xml");
                // 06_birthdays.xml is the last entry for this folder. The same six names are
                // repeated for box_3_2 below.
                CopyFile2IS("templates/box_2_3", "06_birthdays.xml");
                // Frontplatte quer: 30 x 20 cm
                // Frontplatte hoch: 20 x 30 cm
                CopyFile2IS("templates/box_3_2", "01_classic.xml");
                // box_3_2 uses the same six file names as box_2_3; only the folder string differs.
                CopyFile2IS("templates/box_3_2", "02_black.xml");
                CopyFile2IS("templates/box_3_2", "03_romantic.xml");
                CopyFile2IS("templates/box_3_2", "04_two_images.xml");
                CopyFile2IS("templates/box_3_2", "05_reflection.xml");
                CopyFile2IS("templates/box_3_2", "06_birthdays.xml");
                // Countdownkalender
                // quer: 29,7 x 10,5 cm
                // hoch: 10,5 x 29,7 cm
                CopyFile2IS("templates/countdown_2_3", "01_green.xml");
                // countdown_2_3 gets four entries. The fourth, 04_snowman, is .dwv and has no
                // counterpart in the other countdown folders.
                CopyFile2IS("templates/countdown_2_3", "02_green_white.xml");
                CopyFile2IS("templates/countdown_2_3", "03_red.xml");
                CopyFile2IS("templates/countdown_2_3", "04_snowman.dwv");
                // quer: 21 x 29,7 cm
                // hoch: 29,7 x 21 cm
                CopyFile2IS("templates/countdown_3_2", "01_green.xml");
                // countdown_3_2 gets three entries, the same .xml names as the first three of
                // countdown_2_3.
                CopyFile2IS("templates/countdown_3_2", "02_green_white.xml");
                CopyFile2IS("templates/countdown_3_2", "03_red.xml");
                // quadratischer Kalender 21 x 21 cm
                CopyFile2IS("templates/countdown_1_1", "01_green.xml");
                // countdown_1_1 gets the same three .xml names as countdown_3_2.
                CopyFile2IS("templates/countdown_1_1", "02_green_white.xml");
                CopyFile2IS("templates/countdown_1_1", "03_red.xml");
                // Globetrotter-Karten
                // quer: 15 x 10 cm
                // hoch: 10 x 15 cm
                CopyFile2IS("templates/card_3_2", "01_classic.xml");
                // card_3_2 gets six entries. The first five are .xml and 06_mixed is .dwv.
                CopyFile2IS("templates/card_3_2", "02_love.xml");
                CopyFile2IS("templates/card_3_2", "03_black.xml");
                CopyFile2IS("templates/card_3_2", "04_reflection.xml");
                CopyFile2IS("templates/card_3_2", "05_image_collection.xml");
                // The same 06_mixed.dwv name also appears for card_2_3 and card_2_1, but not for
                // card_1_2 or card_1_1.
                CopyFile2IS("templates/card_3_2", "06_mixed.dwv");
                // quer: 15 x 15 cm
                // hoch: 15 x 15 cm
                CopyFile2IS("templates/card_2_3", "01_classic.xml");
                // card_2_3 gets six entries with names identical to card_3_2.
                CopyFile2IS("templates/card_2_3", "02_love.xml");
                CopyFile2IS("templates/card_2_3", "03_black.xml");
                CopyFile2IS("templates/card_2_3", "04_reflection.xml");
                CopyFile2IS("templates/card_2_3", "05_image_collection.xml");
                CopyFile2IS("templates/card_2_3", "06_mixed.dwv");
                // quer: 21 x 10 cm
                // hoch: 10 x 21 cm
                CopyFile2IS("templates/card_2_1", "01_classic.xml");
                // card_2_1 gets six entries with names identical to card_3_2.
                CopyFile2IS("templates/card_2_1", "02_love.xml");
                CopyFile2IS("templates/card_2_1", "03_black.xml");
                CopyFile2IS("templates/card_2_1", "04_reflection.xml");
                CopyFile2IS("templates/card_2_1", "05_image_collection.xml");
                CopyFile2IS("templates/card_2_1", "06_mixed.dwv");
                // quer: 20 x 10 cm
                // hoch: 10 x 19 cm
                CopyFile2IS("templates/card_1_2", "01_classic.xml");
                // card_1_2 gets five entries, all .xml, and has no 06_mixed entry.
                CopyFile2IS("templates/card_1_2", "02_love.xml");
                CopyFile2IS("templates/card_1_2", "03_black.xml");
                CopyFile2IS("templates/card_1_2", "04_reflection.xml");
                CopyFile2IS("templates/card_1_2", "05_image_collection.xml");
                // quadratisch 15 x 15 cm
                CopyFile2IS("templates/card_1_1", "01_classic.xml");
                // card_1_1 gets five entries. Its last name uses .dwv, where the other card
                // folders use .xml for 05_image_collection.
                CopyFile2IS("templates/card_1_1", "02_love.xml");
                CopyFile2IS("templates/card_1_1", "03_black.xml");
                CopyFile2IS("templates/card_1_1", "04_reflection.xml");
                // The extension differs from the same-named entries in the other card folders.
                // This list passes whatever extension is written, so each name must be kept
                // exactly as it is to be copied.
                CopyFile2IS("templates/card_1_1", "05_image_collection.dwv");

                // card_customer gets a single entry and is the last call in the photo-product
                // region. The #region markers only fold the editor view and have no effect on
                // execution.
                CopyFile2IS("templates/card_customer", "01_classic.xml");
                #endregion
                #region Grusskarten
                // Liebe --------------------------------
                // quer: 15 x 10 cm
                // hoch: 10 x 15 cm
                CopyFile2IS("templates/gruss/Liebe/3_2", "love01.xml");
                // Greeting card folders sit one level deeper, as
                // templates/gruss/<category>/<layout>. They are still passed as one forward-slash
                // string in the folder argument.
                CopyFile2IS("templates/gruss/Liebe/3_2", "love02.xml");
                CopyFile2IS("templates/gruss/Liebe/3_2", "love03.xml");
                CopyFile2IS("templates/gruss/Liebe/3_2", "love04.xml");
                // love05 is .dwv here, while the other four Liebe names in this folder are .xml.
                CopyFile2IS("templates/gruss/Liebe/3_2", "love05.dwv");
                // quer: 15 x 15 cm
                // hoch: 15 x 15 cm
                CopyFile2IS("templates/gruss/Liebe/2_3", "love01.xml");
                // gruss/Liebe/2_3 gets five entries, all .xml, including love05.
                CopyFile2IS("templates/gruss/Liebe/2_3", "love02.xml");
                CopyFile2IS("templates/gruss/Liebe/2_3", "love03.xml");
                CopyFile2IS("templates/gruss/Liebe/2_3", "love04.xml");
                CopyFile2IS("templates/gruss/Liebe/2_3", "love05.xml");
                // quer: 21 x 10 cm
                // hoch: 10 x 21 cm
                CopyFile2IS("templates/gruss/Liebe/2_1", "love01.xml");
                // In gruss/Liebe/2_1, love02 and love05 are .dwv and the other three are .xml.
                CopyFile2IS("templates/gruss/Liebe/2_1", "love02.dwv");
                CopyFile2IS("templates/gruss/Liebe/2_1", "love03.xml");
                CopyFile2IS("templates/gruss/Liebe/2_1", "love04.xml");
                CopyFile2IS("templates/gruss/Liebe/2_1", "love05.dwv");
                // quer: 20 x 10 cm
                // hoch: 10 x 19 cm
                CopyFile2IS("templates/gruss/Liebe/1_2", "love01.xml");
                // gruss/Liebe/1_2 gets five entries, all .xml.
                CopyFile2IS("templates/gruss/Liebe/1_2", "love02.xml");
                CopyFile2IS("templates/gruss/Liebe/1_2", "love03.xml");
                CopyFile2IS("templates/gruss/Liebe/1_2", "love04.xml");
                CopyFile2IS("templates/gruss/Liebe/1_2", "love05.xml");
                // Neutral --------------------------------
                // quer: 15 x 10 cm
                // hoch: 10 x 15 cm
                CopyFile2IS("templates/gruss/Neutral/3_2", "nur_Bild.xml");
                // gruss/Neutral/3_2 gets four entries. Postkarte.dwv appears only in this Neutral
                // folder, and the other three Neutral folders have three entries each. The
                // mixed-case names are passed with their exact casing.
                CopyFile2IS("templates/gruss/Neutral/3_2", "Bild_und_Text.xml");
                CopyFile2IS("templates/gruss/Neutral/3_2", "nur_Text.xml");
                CopyFile2IS("templates/gruss/Neutral/3_2", "Postkarte.dwv");
                // quer: 15 x 15 cm
                // hoch: 15 x 15 cm
                CopyFile2IS("templates/gruss/Neutral/2_3", "nur_Bild.xml");
                // gruss/Neutral/2_3 gets the three .xml names without Postkarte.
                CopyFile2IS("templates/gruss/Neutral/2_3", "Bild_und_Text.xml");
                CopyFile2IS("templates/gruss/Neutral/2_3", "nur_Text.xml");
                // quer: 21 x 10 cm
                // hoch: 10 x 21 cm
                CopyFile2IS("templates/gruss/Neutral/2_1", "nur_Bild.xml");
                // gruss/Neutral/2_1 gets the same three names as 2_3.
                CopyFile2IS("templates/gruss/Neutral/2_1", "Bild_und_Text.xml");
                CopyFile2IS("templates/gruss/Neutral/2_1", "nur_Text.xml");
                // quer: 20 x 10 cm
                // hoch: 10 x 19 cm
                CopyFile2IS("templates/gruss/Neutral/1_2", "nur_Bild.xml");
                // gruss/Neutral/1_2 gets the same three names as 2_3.
                CopyFile2IS("templates/gruss/Neutral/1_2", "Bild_und_Text.xml");
                CopyFile2IS("templates/gruss/Neutral/1_2", "nur_Text.xml");
                // Osteren --------------------------------
                // quer: 15 x 10cm
                // hoch: 10 x 15cm
                CopyFile2IS("templates/gruss/Ostern/3_2", "ostern01.xml");
                // gruss/Ostern/3_2 gets seven entries: ostern01 to ostern06 as .xml and ostern07
                // as .dwv. The other three Ostern folders repeat exactly this set.
                CopyFile2IS("templates/gruss/Ostern/3_2", "ostern02.xml");
                CopyFile2IS("templates/gruss/Ostern/3_2", "ostern03.xml");
                CopyFile2IS("templates/gruss/Ostern/3_2", "ostern04.xml");
                CopyFile2IS("templates/gruss/Ostern/3_2", "ostern05.xml");
                CopyFile2IS("templates/gruss/Ostern/3_2", "ostern06.xml");
                CopyFile2IS("templates/gruss/Ostern/3_2", "ostern07.dwv");
                // quer: 15 x 15cm
                // hoch: 15 x 15cm
                CopyFile2IS("templates/gruss/Ostern/2_3", "ostern01.xml");
                // gruss/Ostern/2_3 repeats the seven names of Ostern/3_2.
                CopyFile2IS("templates/gruss/Ostern/2_3", "ostern02.xml");
                CopyFile2IS("templates/gruss/Ostern/2_3", "ostern03.xml");
                CopyFile2IS("templates/gruss/Ostern/2_3", "ostern04.xml");
                CopyFile2IS("templates/gruss/Ostern/2_3", "ostern05.xml");
                CopyFile2IS("templates/gruss/Ostern/2_3", "ostern06.xml");
                CopyFile2IS("templates/gruss/Ostern/2_3", "ostern07.dwv");
                // quer: 21 x 10cm
                // hoch: 10 x 21cm
                CopyFile2IS("templates/gruss/Ostern/2_1", "ostern01.xml");
                // gruss/Ostern/2_1 repeats the seven names of Ostern/3_2.
                CopyFile2IS("templates/gruss/Ostern/2_1", "ostern02.xml");
                CopyFile2IS("templates/gruss/Ostern/2_1", "ostern03.xml");
                CopyFile2IS("templates/gruss/Ostern/2_1", "ostern04.xml");
                CopyFile2IS("templates/gruss/Ostern/2_1", "ostern05.xml");
                CopyFile2IS("templates/gruss/Ostern/2_1", "ostern06.xml");
                CopyFile2IS("templates/gruss/Ostern/2_1", "ostern07.dwv");
                // quer: 20 x 10cm
                // hoch: 10 x 19cm
                CopyFile2IS("templates/gruss/Ostern/1_2", "ostern01.xml");
                // gruss/Ostern/1_2 repeats the seven names of Ostern/3_2.
                CopyFile2IS("templates/gruss/Ostern/1_2", "ostern02.xml");
                CopyFile2IS("templates/gruss/Ostern/1_2", "ostern03.xml");
                CopyFile2IS("templates/gruss/Ostern/1_2", "ostern04.xml");
                CopyFile2IS("templates/gruss/Ostern/1_2", "ostern05.xml");
                CopyFile2IS("templates/gruss/Ostern/1_2", "ostern06.xml");
                CopyFile2IS("templates/gruss/Ostern/1_2", "ostern07.dwv");
                // Schule --------------------------------
                // quer: 15 x 10 cm
                // hoch: 10 x 15 cm
                CopyFile2IS("templates/gruss/Schule/3_2", "schule01.xml");
                // gruss/Schule/3_2 gets three .xml entries. Each of the four Schule folders gets
                // these same three names.
                CopyFile2IS("templates/gruss/Schule/3_2", "schule02.xml");
                CopyFile2IS("templates/gruss/Schule/3_2", "schule03.xml");
                // quer: 15 x 15 cm
                // hoch: 15 x 15 cm
                CopyFile2IS("templates/gruss/Schule/2_3", "schule01.xml");
                // gruss/Schule/2_3 gets the same three names.
                CopyFile2IS("templates/gruss/Schule/2_3", "schule02.xml");
                CopyFile2IS("templates/gruss/Schule/2_3", "schule03.xml");
                // quer: 21 x 10 cm
                // hoch: 10 x 21 cm
                CopyFile2IS("templates/gruss/Schule/2_1", "schule01.xml");
                // gruss/Schule/2_1 gets the same three names.
                CopyFile2IS("templates/gruss/Schule/2_1", "schule02.xml");
                CopyFile2IS("templates/gruss/Schule/2_1", "schule03.xml");
                // quer: 20 x 10 cm
                // hoch: 10 x 19 cm
                CopyFile2IS("templates/gruss/Schule/1_2", "schule01.xml");
                // gruss/Schule/1_2 gets the same three names.
                CopyFile2IS("templates/gruss/Schule/1_2", "schule02.xml");
                CopyFile2IS("templates/gruss/Schule/1_2", "schule03.xml");
                // Weihnachten --------------------------------
                // quer: 15 x 10cm
                // hoch: 10 x 15cm
                CopyFile2IS("templates/gruss/Weihnachten/3_2", "weihnachten01.xml");
                // gruss/Weihnachten/3_2 gets six entries, 01 to 05 as .xml and 06 as .dwv. The
                // same six follow for each of the other three Weihnachten folders.
                CopyFile2IS("templates/gruss/Weihnachten/3_2", "weihnachten02.xml");
                CopyFile2IS("templates/gruss/Weihnachten/3_2", "weihnachten03.xml");
                CopyFile2IS("templates/gruss/Weihnachten/3_2", "weihnachten04.xml");
                CopyFile2IS("templates/gruss/Weihnachten/3_2", "weihnachten05.xml");
                CopyFile2IS("templates/gruss/Weihnachten/3_2", "weihnachten06.dwv");
                // quer: 15 x 15cm
                // hoch: 15 x 15cm
                CopyFile2IS("templates/gruss/Weihnachten/2_3", "weihnachten01.xml");
                // gruss/Weihnachten/2_3 repeats the six Weihnachten names.
                CopyFile2IS("templates/gruss/Weihnachten/2_3", "weihnachten02.xml");
                CopyFile2IS("templates/gruss/Weihnachten/2_3", "weihnachten03.xml");
                CopyFile2IS("templates/gruss/Weihnachten/2_3", "weihnachten04.xml");
                CopyFile2IS("templates/gruss/Weihnachten/2_3", "weihnachten05.xml");
                CopyFile2IS("templates/gruss/Weihnachten/2_3", "weihnachten06.dwv");
                // quer: 21 x 10cm
                // hoch: 10 x 21cm
                CopyFile2IS("templates/gruss/Weihnachten/2_1", "weihnachten01.xml");
                // gruss/Weihnachten/2_1 repeats the six Weihnachten names.
                CopyFile2IS("templates/gruss/Weihnachten/2_1", "weihnachten02.xml");
                CopyFile2IS("templates/gruss/Weihnachten/2_1", "weihnachten03.xml");
                CopyFile2IS("templates/gruss/Weihnachten/2_1", "weihnachten04.xml");
                CopyFile2IS("templates/gruss/Weihnachten/2_1", "weihnachten05.xml");
                CopyFile2IS("templates/gruss/Weihnachten/2_1", "weihnachten06.dwv");
                // quer: 20 x 10cm
                // hoch: 10 x 19cm
                CopyFile2IS("templates/gruss/Weihnachten/1_2", "weihnachten01.xml");
                // gruss/Weihnachten/1_2 repeats the six Weihnachten names.
                CopyFile2IS("templates/gruss/Weihnachten/1_2", "weihnachten02.xml");
                CopyFile2IS("templates/gruss/Weihnachten/1_2", "weihnachten03.xml");
                CopyFile2IS("templates/gruss/Weihnachten/1_2", "weihnachten04.xml");
                CopyFile2IS("templates/gruss/Weihnachten/1_2", "weihnachten05.xml");
                // This is the last plain greeting card call. The gruss_klapp calls that follow
                // reuse the same categories and file names one folder level deeper.
                CopyFile2IS("templates/gruss/Weihnachten/1_2", "weihnachten06.dwv");
                // gruss_klapp --------------------------------
                // Liebe --------------------------------
                // quer: 30 x 10 cm
                // hoch: 10 x 30 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/3_2", "love01.xml");
                // Only the gruss_klapp segment separates these calls from the earlier greeting
                // card calls. For example, love01.xml goes under templates/gruss/Liebe/3_2 above
                // and under templates/gruss/gruss_klapp/Liebe/3_2 here.
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/3_2", "love02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/3_2", "love03.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/3_2", "love04.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/3_2", "love05.dwv");
                // quer: 15 x 15 cm
                // hoch: 15 x 15 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/2_3", "love01.xml");
                // gruss_klapp/Liebe/2_3 gets five entries, all .xml.
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/2_3", "love02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/2_3", "love03.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/2_3", "love04.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/2_3", "love05.xml");
                // Neutral --------------------------------
                // quer: 30 x 10 cm
                // hoch: 10 x 30 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Neutral/3_2", "nur_Bild.xml");
                // gruss_klapp/Neutral/3_2 gets three entries and has no Postkarte entry, unlike
                // the plain Neutral/3_2 folder.
                CopyFile2IS("templates/gruss/gruss_klapp/Neutral/3_2", "Bild_und_Text.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Neutral/3_2", "nur_Text.xml");
                // quer: 15 x 15 cm
                // hoch: 15 x 15 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Neutral/2_3", "nur_Bild.xml");
                // gruss_klapp/Neutral/2_3 gets the three Neutral names.
                CopyFile2IS("templates/gruss/gruss_klapp/Neutral/2_3", "Bild_und_Text.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Neutral/2_3", "nur_Text.xml");
                // quer: 21 x 10 cm
                // hoch: 10 x 21 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Neutral/2_1", "nur_Bild.xml");
                // gruss_klapp/Neutral/2_1 gets the three Neutral names.
                CopyFile2IS("templates/gruss/gruss_klapp/Neutral/2_1", "Bild_und_Text.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Neutral/2_1", "nur_Text.xml");
                // quer: 20 x 10 cm
                // hoch: 10 x 19 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Neutral/1_2", "nur_Bild.xml");
                // gruss_klapp/Neutral/1_2 gets the three Neutral names.
                CopyFile2IS("templates/gruss/gruss_klapp/Neutral/1_2", "Bild_und_Text.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Neutral/1_2", "nur_Text.xml");
                // Liebe --------------------------------
                // quer: 21 x 10 cm
                // hoch: 10 x 21 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/2_1", "love01.xml");
                // The gruss_klapp/Liebe 2_1 and 1_2 groups come after Neutral rather than next to
                // the other gruss_klapp/Liebe groups. Moving them would change only which calls an
                // early exception skips, not the set of files named.
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/2_1", "love02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/2_1", "love03.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/2_1", "love04.xml");
                // love05 is .dwv in this folder, matching the plain Liebe/2_1 folder above.
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/2_1", "love05.dwv");
                // quer: 20 x 10 cm
                // hoch: 10 x 19 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/1_2", "love01.xml");
                // gruss_klapp/Liebe/1_2 gets five entries, all .xml.
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/1_2", "love02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/1_2", "love03.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/1_2", "love04.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Liebe/1_2", "love05.xml");
                // Osteren --------------------------------
                // quer: 30 x 10 cm
                // hoch: 10 x 30 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/3_2", "ostern01.xml");
                // gruss_klapp/Ostern/3_2 gets eight entries, with ostern07 and ostern08 as .dwv.
                // gruss_klapp/Ostern/2_3 and 1_2 get seven entries, and 2_1 gets eight.
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/3_2", "ostern02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/3_2", "ostern03.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/3_2", "ostern04.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/3_2", "ostern05.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/3_2", "ostern06.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/3_2", "ostern07.dwv");
                // ostern08.dwv is listed only for gruss_klapp/Ostern/3_2 and
                // gruss_klapp/Ostern/2_1.
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/3_2", "ostern08.dwv");
                // quer: 15 x 15 cm
                // hoch: 15 x 15 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_3", "ostern01.xml");
                // gruss_klapp/Ostern/2_3 gets seven entries, ending at ostern07.dwv.
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_3", "ostern02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_3", "ostern03.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_3", "ostern04.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_3", "ostern05.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_3", "ostern06.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_3", "ostern07.dwv");
                // quer: 21 x 10 cm
                // hoch: 10 x 21 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_1", "ostern01.xml");
                // gruss_klapp/Ostern/2_1 gets eight entries, the same set as
                // gruss_klapp/Ostern/3_2.
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_1", "ostern02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_1", "ostern03.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_1", "ostern04.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_1", "ostern05.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_1", "ostern06.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_1", "ostern07.dwv");
                // This is the second ostern08.dwv entry.
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/2_1", "ostern08.dwv");
                // quer: 20 x 10 cm
                // hoch: 10 x 19 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/1_2", "ostern01.xml");
                // gruss_klapp/Ostern/1_2 gets seven entries, ending at ostern07.dwv.
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/1_2", "ostern02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/1_2", "ostern03.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/1_2", "ostern04.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/1_2", "ostern05.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/1_2", "ostern06.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Ostern/1_2", "ostern07.dwv");
                // Schule --------------------------------
                // quer: 30 x 10 cm
                // hoch: 10 x 30 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Schule/3_2", "schule01.xml");
                // gruss_klapp/Schule/3_2 gets the three Schule names, repeated for each of the
                // other three gruss_klapp/Schule folders.
                CopyFile2IS("templates/gruss/gruss_klapp/Schule/3_2", "schule02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Schule/3_2", "schule03.xml");
                // quer: 15 x 15 cm
                // hoch: 15 x 15 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Schule/2_3", "schule01.xml");
                // gruss_klapp/Schule/2_3 repeats the three Schule names.
                CopyFile2IS("templates/gruss/gruss_klapp/Schule/2_3", "schule02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Schule/2_3", "schule03.xml");
                // quer: 21 x 10 cm
                // hoch: 10 x 21 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Schule/2_1", "schule01.xml");
                // gruss_klapp/Schule/2_1 repeats the three Schule names.
                CopyFile2IS("templates/gruss/gruss_klapp/Schule/2_1", "schule02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Schule/2_1", "schule03.xml");
                // quer: 20 x 10 cm
                // hoch: 10 x 19 cm
                CopyFile2IS("templates/gruss/gruss_klapp/Schule/1_2", "schule01.xml");
                // gruss_klapp/Schule/1_2 repeats the three Schule names.
                CopyFile2IS("templates/gruss/gruss_klapp/Schule/1_2", "schule02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Schule/1_2", "schule03.xml");
                // Weihnachten --------------------------------
                // quer: 30 x 10cm
                // hoch: 10 x 30cm
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/3_2", "weihnachten01.xml");
                // gruss_klapp/Weihnachten/3_2 gets six entries, 01 to 05 as .xml and 06 as .dwv,
                // and the three gruss_klapp/Weihnachten folders after it repeat them.
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/3_2", "weihnachten02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/3_2", "weihnachten03.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/3_2", "weihnachten04.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/3_2", "weihnachten05.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/3_2", "weihnachten06.dwv");
                // quer: 15 x 15cm
                // hoch: 15 x 15cm
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/2_3", "weihnachten01.xml");
                // gruss_klapp/Weihnachten/2_3 repeats the six Weihnachten names.
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/2_3", "weihnachten02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/2_3", "weihnachten03.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/2_3", "weihnachten04.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/2_3", "weihnachten05.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/2_3", "weihnachten06.dwv");
                // quer: 21 x 10cm
                // hoch: 10 x 21cm
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/2_1", "weihnachten01.xml");
                // gruss_klapp/Weihnachten/2_1 repeats the six Weihnachten names.
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/2_1", "weihnachten02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/2_1", "weihnachten03.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/2_1", "weihnachten04.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/2_1", "weihnachten05.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/2_1", "weihnachten06.dwv");
                // quer: 20 x 10cm
                // hoch: 10 x 19cm
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/1_2", "weihnachten01.xml");
                // gruss_klapp/Weihnachten/1_2 repeats the six Weihnachten names.
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/1_2", "weihnachten02.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/1_2", "weihnachten03.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/1_2", "weihnachten04.xml");
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/1_2", "weihnachten05.xml");
                // This is the last greeting card call. Only the two PVC calls remain after it, so
                // an exception anywhere above also leaves both PVC templates unattempted.
                CopyFile2IS("templates/gruss/gruss_klapp/Weihnachten/1_2", "weihnachten06.dwv");
                #endregion
                #region PVC
                // The PVC templates sit directly in templates/pvc, with no layout subfolder in the
                // path.
                CopyFile2IS("templates/pvc", "01_classic.xml");
                // This is the final call in the try block. If it completes without throwing, every
                // listed call has been made in order and neither handler runs.
                CopyFile2IS("templates/pvc", "02_IDCard.xml");
                #endregion
            }
            catch (IsolatedStorageException e)
            {
                // This handler must come before the general catch below, because a catch for
                // Exception listed first would make it unreachable and the compiler rejects that.
                // The same fixed text prefix is shown for every IsolatedStorageException, followed
                // by the exception's own message on a new line. The dialog's owner is the
                // application's main window, taken from Application.Current rather than from this
                // instance.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "CopyTemplates2IS: Nicht genügend Anwendungsspeicher!\n" + e.Message, "Datenimport", MessageBoxButton.OK);
            }
            catch (Exception e)
            {
                // Any other exception type ends up here. Only the method name, as a source tag,
                // and e.Message are passed, so the exception type and stack trace are not
                // forwarded. Either way the method returns normally, and because it returns void,
                // callers cannot tell whether the whole list was processed.
                AddError("CopyTemplates2IS", e.Message);
            }
        }
    }
}
