/*
 * Button subclass that carries two image sources and a corner radius as dependency properties, so
 * its template can bind to them. It holds no logic of its own, and its static constructor makes it
 * use the theme style keyed by its own type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WellaRex.UpgradeVersion.Control
{
    /// <summary>
    /// RadiumCornerHoverImageButton.xaml 的交互逻辑
    /// </summary>
    public partial class RadiumCornerHoverImageButton : Button
    {
        public static readonly DependencyProperty UnhoverImageProperty = DependencyProperty.Register(
            "UnhoverImage", typeof(ImageSource), typeof(RadiumCornerHoverImageButton), new PropertyMetadata(default(ImageSource)));

        public static readonly DependencyProperty HoverImageProperty = DependencyProperty.Register(
            "HoverImage", typeof(ImageSource), typeof(RadiumCornerHoverImageButton), new PropertyMetadata(default(ImageSource)));

        /// <summary>
        /// AffectsRender makes WPF render the button again whenever the radius changes. The default
        /// is a square corner, radius 0.
        /// </summary>
        public static readonly DependencyProperty RadiumCornerProperty = DependencyProperty.Register(
            "RadiumCorner", typeof(CornerRadius), typeof(RadiumCornerHoverImageButton), new FrameworkPropertyMetadata(new CornerRadius(0), FrameworkPropertyMetadataOptions.AffectsRender));

        public RadiumCornerHoverImageButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Without this override the control would take the plain Button style and ignore any
        /// template written for this type.
        /// </summary>
        static RadiumCornerHoverImageButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadiumCornerHoverImageButton), new FrameworkPropertyMetadata(typeof(RadiumCornerHoverImageButton)));
        }

        public ImageSource UnhoverImage
        {
            get => (ImageSource)GetValue(UnhoverImageProperty);
            set => SetValue(UnhoverImageProperty, value);
        }

        public ImageSource HoverImage
        {
            get => (ImageSource)GetValue(HoverImageProperty);
            set => SetValue(HoverImageProperty, value);
        }

        public CornerRadius RadiumCorner
        {
            get => (CornerRadius)GetValue(RadiumCornerProperty);
            set => SetValue(RadiumCornerProperty, value);
        }
    }
}
