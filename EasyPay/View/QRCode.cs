// Plain view of the QR payment dialog (its XAML is not in this repository): shows the QR image
// of a QRCodeViewModel with the WeChat / Alipay / close buttons, and runs its LoadedCommand.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using EasyPay.ViewModel;

namespace EasyPay.View
{
    public class QRCode : UserControl
    {
        public QRCode()
        {
            var viewModel = new QRCodeViewModel();
            DataContext = viewModel;
            Background = System.Windows.Media.Brushes.White;
            Padding = new Thickness(20);

            var panel = new StackPanel();
            var image = new Image { Width = 180, Height = 180 };
            image.SetBinding(Image.SourceProperty, new Binding(nameof(QRCodeViewModel.QR)));
            panel.Children.Add(image);

            var progress = new ProgressBar { IsIndeterminate = true, Height = 4 };
            progress.SetBinding(VisibilityProperty, new Binding(nameof(QRCodeViewModel.IsShowProgressBar)) { Converter = new BooleanToVisibilityConverter() });
            panel.Children.Add(progress);

            var disconnect = new TextBlock { Text = "Network error" };
            disconnect.SetBinding(VisibilityProperty, new Binding(nameof(QRCodeViewModel.IsShowDisconnect)) { Converter = new BooleanToVisibilityConverter() });
            panel.Children.Add(disconnect);

            panel.Children.Add(CommandButton("WeChat", nameof(QRCodeViewModel.WechatCommand)));
            panel.Children.Add(CommandButton("Alipay", nameof(QRCodeViewModel.AliPayCommand)));
            panel.Children.Add(CommandButton("Close", nameof(QRCodeViewModel.CloseCommand)));
            Content = panel;

            Loaded += (s, e) => viewModel.LoadedCommand?.Execute(null);
        }

        private static Button CommandButton(string text, string commandPath)
        {
            var button = new Button { Content = text, Margin = new Thickness(0, 5, 0, 0) };
            button.SetBinding(Button.CommandProperty, new Binding(commandPath));
            return button;
        }
    }
}
