// Stand-in for XamlAnimatedGif (outside GIF animation library, not served here).
// It does not animate: SourceUri shows the GIF's first frame through Image.Source, and
// AnimationCompleted is raised once the time the GIF's frames would have taken has passed.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace XamlAnimatedGif
{
    public delegate void AnimationCompletedEventHandler(DependencyObject d, AnimationCompletedEventArgs e);

    public class AnimationCompletedEventArgs : RoutedEventArgs
    {
        public AnimationCompletedEventArgs(object source) : base(AnimationBehavior.AnimationCompletedEvent, source)
        {
        }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((AnimationCompletedEventHandler)genericHandler)((DependencyObject)genericTarget, this);
        }
    }

    public static class AnimationBehavior
    {
        public static readonly DependencyProperty SourceUriProperty = DependencyProperty.RegisterAttached(
            "SourceUri", typeof(Uri), typeof(AnimationBehavior), new PropertyMetadata(null, OnSourceUriChanged));

        public static Uri GetSourceUri(DependencyObject obj) => (Uri)obj.GetValue(SourceUriProperty);

        public static void SetSourceUri(DependencyObject obj, Uri value) => obj.SetValue(SourceUriProperty, value);

        public static readonly RoutedEvent AnimationCompletedEvent = EventManager.RegisterRoutedEvent(
            "AnimationCompleted", RoutingStrategy.Bubble, typeof(AnimationCompletedEventHandler), typeof(AnimationBehavior));

        public static void AddAnimationCompletedHandler(DependencyObject d, AnimationCompletedEventHandler handler)
        {
            (d as UIElement)?.AddHandler(AnimationCompletedEvent, handler);
        }

        public static void RemoveAnimationCompletedHandler(DependencyObject d, AnimationCompletedEventHandler handler)
        {
            (d as UIElement)?.RemoveHandler(AnimationCompletedEvent, handler);
        }

        private static void OnSourceUriChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not Image image) return;
            if (e.NewValue is not Uri uri)
            {
                image.Source = null;
                return;
            }

            if (!uri.IsAbsoluteUri)
            {
                uri = new Uri(new Uri("pack://application:,,,"), uri);
            }
            var decoder = BitmapDecoder.Create(uri, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            image.Source = decoder.Frames.Count > 0 ? decoder.Frames[0] : null;

            var duration = TimeSpan.Zero;
            foreach (var frame in decoder.Frames)
            {
                duration += GetFrameDelay(frame);
            }
            var timer = new DispatcherTimer(DispatcherPriority.Normal, image.Dispatcher) { Interval = duration };
            timer.Tick += (s, args) =>
            {
                timer.Stop();
                if (GetSourceUri(image) == (Uri)e.NewValue)
                {
                    image.RaiseEvent(new AnimationCompletedEventArgs(image));
                }
            };
            timer.Start();
        }

        /// <summary>
        /// GIF frame delays are stored in hundredths of a second.
        /// </summary>
        private static TimeSpan GetFrameDelay(BitmapFrame frame)
        {
            try
            {
                if (frame.Metadata is BitmapMetadata metadata && metadata.GetQuery("/grctlext/Delay") is ushort delay)
                {
                    return TimeSpan.FromMilliseconds(delay * 10);
                }
            }
            catch (NotSupportedException)
            {
            }
            return TimeSpan.Zero;
        }
    }
}
