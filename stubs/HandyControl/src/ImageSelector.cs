// Stand-in for HandyControl.Controls.ImageSelector (outside code, not served here): a button that
// lets the user pick an image file, shows it, and keeps its Uri.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace HandyControl.Controls
{
    public class ImageSelector : Button
    {
        public static readonly DependencyProperty UriProperty = DependencyProperty.Register(
            nameof(Uri), typeof(Uri), typeof(ImageSelector), new PropertyMetadata(null, OnUriChanged));

        public Uri Uri
        {
            get => (Uri)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public ImageSelector()
        {
            Content = "+";
        }

        private static void OnUriChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = (ImageSelector)d;
            selector.Content = e.NewValue is Uri uri
                ? new Image { Source = new BitmapImage(uri), Stretch = Stretch.Uniform }
                : "+";
        }

        protected override void OnClick()
        {
            base.OnClick();
            var dialog = new OpenFileDialog { Filter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.gif" };
            if (dialog.ShowDialog() == true)
            {
                Uri = new Uri(dialog.FileName, UriKind.Absolute);
            }
        }
    }
}
