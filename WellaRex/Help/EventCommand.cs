/*
 * Lets a view run a view-model command when it is loaded or unloaded:
 * help:EventCommand.Loaded="{Binding LoadedCommand}". Dialog views are unloaded when their dialog
 * closes.
 */
using System.Windows;
using System.Windows.Input;

namespace WellaRex.Help
{
    public static class EventCommand
    {
        public static readonly DependencyProperty LoadedProperty = DependencyProperty.RegisterAttached(
            "Loaded", typeof(ICommand), typeof(EventCommand), new PropertyMetadata(null, OnLoadedChanged));

        public static readonly DependencyProperty UnloadedProperty = DependencyProperty.RegisterAttached(
            "Unloaded", typeof(ICommand), typeof(EventCommand), new PropertyMetadata(null, OnUnloadedChanged));

        public static ICommand GetLoaded(DependencyObject element) => (ICommand)element.GetValue(LoadedProperty);

        public static void SetLoaded(DependencyObject element, ICommand value) => element.SetValue(LoadedProperty, value);

        public static ICommand GetUnloaded(DependencyObject element) => (ICommand)element.GetValue(UnloadedProperty);

        public static void SetUnloaded(DependencyObject element, ICommand value) => element.SetValue(UnloadedProperty, value);

        private static void OnLoadedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element && e.OldValue == null)
            {
                element.Loaded += (s, args) => GetLoaded(element)?.Execute(null);
            }
        }

        private static void OnUnloadedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element && e.OldValue == null)
            {
                element.Unloaded += (s, args) => GetUnloaded(element)?.Execute(null);
            }
        }
    }
}
