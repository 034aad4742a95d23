/*
 * A Button that holds two image-and-text pairs, one for the normal layer and one for the focus
 * layer, plus a few display flags, all as dependency properties. The button keeps no state of its
 * own, so any switch between the layers happens in the style or template that binds to these
 * properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WellaRex.Controls
{
    public class CompressButton : Button
    {

        /// <summary>
        /// The image and text properties register with empty metadata, so each starts as null until
        /// it is set.
        /// </summary>
        public static readonly DependencyProperty NormalLayerImageProperty = DependencyProperty.Register("NormalLayerImage", typeof(ImageSource), typeof(CompressButton),
               new PropertyMetadata());

        public static readonly DependencyProperty NormalLayerTextProperty = DependencyProperty.Register("NormalLayerText", typeof(string), typeof(CompressButton),
               new PropertyMetadata());

        /// <summary>
        /// Registered as a string rather than a number, so any text is accepted here. It is up to
        /// whatever binds it to a font size to turn it into a number. It starts as null.
        /// </summary>
        public static readonly DependencyProperty NormalTextFontSizProperty = DependencyProperty.Register("NormalTextFontSiz", typeof(string), typeof(CompressButton),
      new PropertyMetadata());

        public static readonly DependencyProperty FocusLayerImageProperty = DependencyProperty.Register("FocusLayerImage", typeof(ImageSource), typeof(CompressButton),
                 new PropertyMetadata());

        public static readonly DependencyProperty FocusLayerTextProperty = DependencyProperty.Register("FocusLayerText", typeof(string), typeof(CompressButton),
                 new PropertyMetadata());

        /// <summary>
        /// Defaults to Collapsed, so the element it drives stays hidden unless a caller shows it.
        /// </summary>
        public static readonly DependencyProperty IdentificationVisibilityProperty = DependencyProperty.Register("IdentificationVisibility", typeof(Visibility), typeof(CompressButton),
                 new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Despite its name, this is a bool that defaults to false. Binding it to a Visibility
        /// needs a converter or a trigger.
        /// </summary>
        public static readonly DependencyProperty LimiltFreeVisibilityProperty = DependencyProperty.Register("LimiltFreeVisibility", typeof(bool), typeof(CompressButton),
               new PropertyMetadata(false));
        /// <summary>
        /// Defaults to false, so the element it drives is off unless a caller sets it.
        /// </summary>
        public static readonly DependencyProperty IsShowHotIconProperty = DependencyProperty.Register("IsShowHotIcon", typeof(bool), typeof(CompressButton),
             new PropertyMetadata(false));

        /// <summary>
        /// Dependency properties are set directly by bindings, which skip these wrappers, so the
        /// getters and setters must stay plain forwards.
        /// </summary>
        public ImageSource NormalLayerImage
        {
            get { return (ImageSource)GetValue(NormalLayerImageProperty); }
            set { SetValue(NormalLayerImageProperty, value); }
        }

        public string NormalLayerText
        {
            get { return (string)GetValue(NormalLayerTextProperty); }
            set { SetValue(NormalLayerTextProperty, value); }
        }
        public string NormalTextFontSiz
        {
            get { return (string)GetValue(NormalTextFontSizProperty); }
            set { SetValue(NormalTextFontSizProperty, value); }
        }

        public ImageSource FocusLayerImage
        {
            get { return (ImageSource)GetValue(FocusLayerImageProperty); }
            set { SetValue(FocusLayerImageProperty, value); }
        }

        public string FocusLayerText
        {
            get { return (string)GetValue(FocusLayerTextProperty); }
            set { SetValue(FocusLayerTextProperty, value); }
        }

        /// <summary>
        /// The fully qualified type is the same Visibility that the registration above uses.
        /// </summary>
        public System.Windows.Visibility IdentificationVisibility
        {
            get { return (Visibility)GetValue(IdentificationVisibilityProperty); }
            set { SetValue(IdentificationVisibilityProperty, value); }
        }

        public bool LimiltFreeVisibility
        {
            get { return (bool)GetValue(LimiltFreeVisibilityProperty); }
            set { SetValue(LimiltFreeVisibilityProperty, value); }
        }
        public bool IsShowHotIcon
        {
            get { return (bool)GetValue(IsShowHotIconProperty); }
            set { SetValue(IsShowHotIconProperty, value); }
        }

    }
}
