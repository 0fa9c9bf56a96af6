/*
 * Sets the caption of ColorPickerBackground1 from the LanguageActive setting, which holds a
 * numeric language code.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Designer
{
    #region Check Color button dependent on Language
    partial class MainWindow
    {
        public void CheckColorPickerButtonText()
        {
            //Action to change language
            int language = Properties.Settings.Default.LanguageActive;
            // Values 1 to 5 each set a caption. Any other value, including 0, matches no case and
            // leaves the current Content unchanged. Cases 2 and 5 assign the same text.
            switch (language)
            {
                case 1:
                    //The language is German
                    ColorPickerBackground1.Content = "| 1 | Hintergrund";

                    break;

                case 2:
                    //The language is English
                    ColorPickerBackground1.Content = "| 1 | Background";
                    break;

                case 3:
                    //The language is French
                    ColorPickerBackground1.Content = "| 1 | Contexte";

                    break;

                case 4:
                    //The language is Spain
                    ColorPickerBackground1.Content = "| 1 | Fondo";

                    break;

                case 5:
                    //The language is USA
                    ColorPickerBackground1.Content = "| 1 | Background";

                    break;
            }

        }

    }
    #endregion

}
