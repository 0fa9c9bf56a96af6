using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Designer
{
    /// <summary>
    /// The text box of MyTextControl: its shadow is the effect ShadowEffectText, hidden
    /// (opacity 0) until the text control shows it.
    /// </summary>
    public class CustomCaretTextBox : TextBox
    {
        public DropShadowEffect ShadowEffectText = new DropShadowEffect { Color = Colors.Black, Opacity = 0 };

        public CustomCaretTextBox()
        {
            Effect = ShadowEffectText;
        }
    }
}
