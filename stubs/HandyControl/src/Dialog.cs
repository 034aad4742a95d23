// Stand-in for HandyControl.Controls.Dialog (outside code, not served here).
// Shows content as an overlay on top of the panel that carries the matching Dialog.Token; when no
// such panel is known it shows the content in a plain window owned by the main window.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using HandyControl.Interactivity;

namespace HandyControl.Controls
{
    public class Dialog : ContentControl
    {
        private static readonly Dictionary<string, WeakReference<FrameworkElement>> Hosts = new Dictionary<string, WeakReference<FrameworkElement>>();

        public static readonly DependencyProperty TokenProperty = DependencyProperty.RegisterAttached(
            "Token", typeof(string), typeof(Dialog), new PropertyMetadata(null, OnTokenChanged));

        public static void SetToken(DependencyObject element, string value) => element.SetValue(TokenProperty, value);

        public static string GetToken(DependencyObject element) => (string)element.GetValue(TokenProperty);

        private static void OnTokenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not FrameworkElement element) return;
            if (e.OldValue is string oldToken && !string.IsNullOrEmpty(oldToken)) Hosts.Remove(oldToken);
            if (e.NewValue is string newToken && !string.IsNullOrEmpty(newToken)) Hosts[newToken] = new WeakReference<FrameworkElement>(element);
        }

        private Panel hostPanel;
        private Window hostWindow;

        public bool IsClosed { get; private set; }

        internal event EventHandler Closed;

        public Dialog()
        {
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));
            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;
            CommandBindings.Add(new CommandBinding(ControlCommands.Close, (s, e) => Close()));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Background, null, new Rect(RenderSize));
            base.OnRender(drawingContext);
        }

        public static Dialog Show<T>(string token = "") where T : new() => Show(new T(), token);

        public static Dialog Show(object content, string token = "")
        {
            var dialog = new Dialog { Content = content };
            FrameworkElement host = null;
            if (!string.IsNullOrEmpty(token) && Hosts.TryGetValue(token, out var reference)) reference.TryGetTarget(out host);

            if (host is Panel panel)
            {
                dialog.hostPanel = panel;
                Grid.SetRowSpan(dialog, Math.Max(1, (panel as Grid)?.RowDefinitions.Count ?? 1));
                Grid.SetColumnSpan(dialog, Math.Max(1, (panel as Grid)?.ColumnDefinitions.Count ?? 1));
                Panel.SetZIndex(dialog, int.MaxValue);
                panel.Children.Add(dialog);
            }
            else
            {
                var window = new Window
                {
                    Content = dialog,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ResizeMode = ResizeMode.NoResize
                };
                var owner = host != null ? Window.GetWindow(host) : Application.Current?.MainWindow;
                if (owner != null && owner.IsLoaded) window.Owner = owner;
                else window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.Closed += (s, e) => dialog.OnClosed();
                dialog.hostWindow = window;
                window.Show();
            }
            return dialog;
        }

        public void Close()
        {
            if (IsClosed) return;
            if (hostPanel != null)
            {
                hostPanel.Children.Remove(this);
                OnClosed();
            }
            else
            {
                hostWindow?.Close();
            }
        }

        private void OnClosed()
        {
            if (IsClosed) return;
            IsClosed = true;
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
