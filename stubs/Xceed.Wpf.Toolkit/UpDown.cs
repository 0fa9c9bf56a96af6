// Stand-in for the spin boxes DoubleUpDown and IntegerUpDown of Extended.Wpf.Toolkit
// (Xceed.Wpf.Toolkit), which is not served here: a text box with an up and a down button,
// the Value kept between Minimum and Maximum, ValueChanged raised on every change.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Value, Minimum and Maximum are plain CLR properties in this stub, so they cannot be binding
    /// targets or set from styles. In the toolkit they are dependency properties.
    /// </summary>
    public abstract class UpDownBase<T> : UserControl where T : struct, IComparable<T>
    {
        private readonly TextBox m_TextBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
        private readonly T m_Increment;
        private T? m_Value;

        public event RoutedPropertyChangedEventHandler<object> ValueChanged;

        public T? Minimum { get; set; }
        public T? Maximum { get; set; }

        /// <summary>
        /// The step is fixed by each subclass at 1 and cannot be changed afterwards. In the
        /// toolkit, Increment is a settable property.
        /// </summary>
        protected UpDownBase(T increment)
        {
            m_Increment = increment;

            RepeatButton buttonUp = new RepeatButton { Content = "▲", FontSize = 6, Padding = new Thickness(0) };
            RepeatButton buttonDown = new RepeatButton { Content = "▼", FontSize = 6, Padding = new Thickness(0) };
            buttonUp.Click += (s, e) => Spin(true);
            buttonDown.Click += (s, e) => Spin(false);

            UniformGrid buttons = new UniformGrid { Rows = 2, Width = 14 };
            buttons.Children.Add(buttonUp);
            buttons.Children.Add(buttonDown);

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(m_TextBox);
            Content = panel;

            m_TextBox.LostFocus += (s, e) => Commit();
            m_TextBox.KeyDown += (s, e) => { if (e.Key == Key.Enter) Commit(); };
            m_TextBox.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    Spin(e.Key == Key.Up);
                    e.Handled = true;
                }
            };
            m_TextBox.MouseWheel += (s, e) => { if (m_TextBox.IsKeyboardFocusWithin) Spin(e.Delta > 0); };
        }

        public T? Value
        {
            get { return m_Value; }
            set
            {
                T? newValue = Coerce(value);
                m_TextBox.Text = newValue.HasValue ? Format(newValue.Value) : string.Empty;
                if (Nullable.Equals(m_Value, newValue))
                    return;

                T? oldValue = m_Value;
                m_Value = newValue;
                ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<object>(oldValue, newValue));
            }
        }

        protected abstract T Add(T value, T increment, bool bUp);
        /// <summary>
        /// Subclasses format and parse with the current culture only; the toolkit's FormatString
        /// and CultureInfo properties are absent from this stub.
        /// </summary>
        protected abstract string Format(T value);
        protected abstract bool TryParse(string text, out T value);

        private T? Coerce(T? value)
        {
            if (!value.HasValue)
                return null;
            if (Minimum.HasValue && value.Value.CompareTo(Minimum.Value) < 0)
                return Minimum;
            if (Maximum.HasValue && value.Value.CompareTo(Maximum.Value) > 0)
                return Maximum;
            return value;
        }

        private void Spin(bool bUp)
        {
            if (!IsEnabled)
                return;
            Value = Add(m_Value ?? Minimum ?? default(T), m_Increment, bUp);
        }

        private void Commit()
        {
            T parsed;
            if (string.IsNullOrWhiteSpace(m_TextBox.Text))
                Value = null;
            else if (TryParse(m_TextBox.Text, out parsed))
                Value = parsed;
            else
                Value = m_Value;
        }
    }

    public class DoubleUpDown : UpDownBase<double>
    {
        public DoubleUpDown() : base(1d) { }

        protected override double Add(double value, double increment, bool bUp)
        {
            return bUp ? value + increment : value - increment;
        }

        protected override string Format(double value)
        {
            return value.ToString(CultureInfo.CurrentCulture);
        }

        protected override bool TryParse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
        }
    }

    public class IntegerUpDown : UpDownBase<int>
    {
        public IntegerUpDown() : base(1) { }

        protected override int Add(int value, int increment, bool bUp)
        {
            long result = bUp ? (long)value + increment : (long)value - increment;
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, result));
        }

        protected override string Format(int value)
        {
            return value.ToString(CultureInfo.CurrentCulture);
        }

        protected override bool TryParse(string text, out int value)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value);
        }
    }
}
