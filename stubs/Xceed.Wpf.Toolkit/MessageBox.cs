// Stand-in for Xceed.Wpf.Toolkit.MessageBox (Extended.Wpf.Toolkit), which is not served here.
// Each overload that the program calls hands on to System.Windows.MessageBox.
using System.Windows;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Every overload opens the standard System.Windows.MessageBox. The Xceed toolkit shows its own
    /// styleable message window instead, so toolkit message box styles have no effect with this
    /// stub.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText)
        {
            return System.Windows.MessageBox.Show(messageText);
        }

        public static MessageBoxResult Show(string messageText, string caption)
        {
            return System.Windows.MessageBox.Show(messageText, caption);
        }

        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button)
        {
            return System.Windows.MessageBox.Show(messageText, caption, button);
        }

        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return System.Windows.MessageBox.Show(messageText, caption, button, icon);
        }

        public static MessageBoxResult Show(Window owner, string messageText)
        {
            return owner == null ? Show(messageText) : System.Windows.MessageBox.Show(owner, messageText);
        }

        public static MessageBoxResult Show(Window owner, string messageText, string caption)
        {
            return owner == null ? Show(messageText, caption) : System.Windows.MessageBox.Show(owner, messageText, caption);
        }

        public static MessageBoxResult Show(Window owner, string messageText, string caption, MessageBoxButton button)
        {
            return owner == null ? Show(messageText, caption, button) : System.Windows.MessageBox.Show(owner, messageText, caption, button);
        }

        public static MessageBoxResult Show(Window owner, string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return owner == null ? Show(messageText, caption, button, icon) : System.Windows.MessageBox.Show(owner, messageText, caption, button, icon);
        }
    }
}
