/*
 * Shows a rendered template preview whose selection is marked by a red border, while the selection
 * flag and template file path sit in public fields for the caller.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MyPreviewImage.xaml
    /// </summary>
    public partial class MyPreviewImage : UserControl
    {
        public string m_strTemplateFile = "";
        public bool m_bIsSelected = false;

        public MyPreviewImage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the height is set, defaulting to 230; the width is left to the layout.
        /// </summary>
        public void SetImageSource(RenderTargetBitmap wb, double dHeight = 230.0)
        {
            m_Image.Source = wb;
            this.LayoutRoot.Height = dHeight;
        }

        /// <summary>
        /// Keeps m_bIsSelected in step with the border colour, red when selected and transparent
        /// otherwise, so selection should go through here.
        /// </summary>
        public void SetImageSelected(bool bSelected)
        {
            m_bIsSelected = bSelected;
            
            if (bSelected)
            {
                this.TheShadowEffect.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Red);

            } else
            {
                this.TheShadowEffect.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            }
        }

        public ImageSource GetImageSource()
        {
            return m_Image.Source;
        }
    }
}
