/*
 * A WPF value converter that turns a percentage into a centimetre length by scaling a pixel size
 * by the percentage and dividing by pixels per centimetre. ConvertBack reverses this. Both
 * directions fall back to fixed defaults unless Resolution and SizePixel are both positive.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Designer
{
    public class FirstDegreeFunctionConverter : IValueConverter
    {
        private double PixelPerCM = 118.11;
        private double dZollInCm = 2.54;
        public double SizePixel { get; set; }
        public double Resolution { get; set; }

        public FirstDegreeFunctionConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double dSizeLabel = 1;
            if (Resolution > 0 && SizePixel > 0)
            {
                // Resolution is per inch, so dividing by 2.54 gives pixels per centimetre. The
                // result is stored in the field that ConvertBack reads.
                PixelPerCM = Resolution / dZollInCm;
                double dZeroAngled = GetDoubleValue(parameter, SizePixel);
                double dValue = GetDoubleValue(value, 0);
                // For example, Resolution 254, SizePixel 1000 and value 50 give 100 pixels per cm,
                // so 1000 × 0.5 / 100 = 5.0.
                dSizeLabel = dZeroAngled * (dValue / 100) / PixelPerCM;
            }
            return Math.Round(dSizeLabel, 1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double dSizeLabel = 1;
            double dValue = 1;
            if (Resolution > 0 && SizePixel > 0)
            {
                PixelPerCM = Resolution / dZollInCm;
                dSizeLabel = GetDoubleValue(parameter, SizePixel);
                dValue = GetDoubleValue(value, 0);
            }
            // If the guard fails, the stored PixelPerCM is used: either 118.11 or the value from
            // the last successful call.
            return (dValue / dSizeLabel) * 100 * PixelPerCM;
        }

        private double GetDoubleValue(object parameter, double defaultValue)
        {
            double dTempSize;
            if (parameter != null)
            {
                try
                {
                    dTempSize = System.Convert.ToDouble(parameter);
                }
                catch
                {
                    dTempSize = defaultValue;
                }
            }
            else
            {
                dTempSize = defaultValue;
            }
            return dTempSize;
        }
    }
}
