// Stand-in for Xceed.Wpf.Toolkit.ColorPicker (Extended.Wpf.Toolkit), which is not served here:
// a drop-down of the named WPF colours; choosing one sets SelectedColor and raises
// SelectedColorChanged.
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    public class ColorPicker : UserControl
    {
        private readonly ComboBox m_Combo = new ComboBox();
        private Color? m_SelectedColor;

        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged;

        public ColorPicker()
        {
            foreach (PropertyInfo info in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                Color color = (Color)info.GetValue(null);
                StackPanel item = new StackPanel { Orientation = Orientation.Horizontal, Tag = color };
                item.Children.Add(new Border { Width = 14, Height = 14, Margin = new Thickness(0, 0, 4, 0), Background = new SolidColorBrush(color), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) });
                item.Children.Add(new TextBlock { Text = info.Name });
                m_Combo.Items.Add(item);
            }
            m_Combo.SelectionChanged += (s, e) =>
            {
                if (m_Combo.SelectedItem is StackPanel item)
                    SelectedColor = (Color)item.Tag;
            };
            Content = m_Combo;
        }

        /// <summary>
        /// SelectedColor is a plain CLR property and SelectedColorChanged a plain CLR event in this
        /// stub, so neither can be a binding target or a routed event. In the Xceed control they
        /// are a dependency property and a routed event.
        /// </summary>
        public Color? SelectedColor
        {
            get { return m_SelectedColor; }
            set
            {
                if (Nullable.Equals(m_SelectedColor, value))
                    return;

                Color? oldColor = m_SelectedColor;
                m_SelectedColor = value;
                m_Combo.SelectedItem = m_Combo.Items.Cast<StackPanel>().FirstOrDefault(item => value.HasValue && (Color)item.Tag == value.Value);
                SelectedColorChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<Color?>(oldColor, value));
            }
        }
    }
}
