/*
 * A RadioButton that adds a description string and a normal-and-selected pair of images, each
 * given both as a Uri and as an ImageSource. A style or template chooses which pair to show for
 * the checked state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WellaRex.Controls
{
    public class CustomRadioButton : RadioButton
    {
        /// <summary>
        /// All five properties use empty metadata, so each starts as null. Nothing links a Uri
        /// property to its ImageSource partner, so setting NormalImageUri leaves NormalImage unset.
        /// </summary>
        public static readonly DependencyProperty DescribeTextProperty = DependencyProperty.Register("DescribeText", typeof(string), typeof(CustomRadioButton), new PropertyMetadata());
        public static readonly DependencyProperty NormalImageUriProperty = DependencyProperty.Register("NormalImageUri", typeof(Uri), typeof(CustomRadioButton), new PropertyMetadata());
        public static readonly DependencyProperty SelectImageUriProperty = DependencyProperty.Register("SelectImageUri", typeof(Uri), typeof(CustomRadioButton), new PropertyMetadata());
        public static readonly DependencyProperty NormalImageProperty = DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(CustomRadioButton), new PropertyMetadata());
        public static readonly DependencyProperty SelectImageProperty = DependencyProperty.Register("SelectImage", typeof(ImageSource), typeof(CustomRadioButton), new PropertyMetadata());

        /// <summary>
        /// The constructor only calls the base one. The class does not override the default style
        /// key, so it looks like a RadioButton unless a style is applied.
        /// </summary>
        public CustomRadioButton() : base()
        {

        }

        public string DescribeText
        {
            get { return (string)GetValue(DescribeTextProperty); }
            set { SetValue(DescribeTextProperty, value); }
        }


        public Uri NormalImageUri
        {
            get { return (Uri)GetValue(NormalImageUriProperty); }
            set { SetValue(NormalImageUriProperty, value); }
        }
        public Uri SelectImageUri
        {
            get { return (Uri)GetValue(SelectImageUriProperty); }
            set { SetValue(SelectImageUriProperty, value); }
        }
        
        public ImageSource NormalImage
        {
            get { return (ImageSource)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }
        public ImageSource SelectImage
        {
            get { return (ImageSource)GetValue(SelectImageProperty); }
            set { SetValue(SelectImageProperty, value); }
        }

    }
}
