/*
 * Preview window whose code-behind hooks its view model's Loaded handler and lets the user drag
 * the window by pressing the left mouse button on it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using HandyControl.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// FilePreviewView.xaml 的交互逻辑
    /// </summary>
    public partial class FilePreviewView : System.Windows.Window
    {
        public FilePreviewView()
        {
            InitializeComponent();
            // The markup must already have set DataContext to a WindowViewModelBase by the time
            // InitializeComponent returns, because the cast depends on it.
            Loaded += ((UpgradeVersion.Until.WindowViewModelBase)this.DataContext).Loaded;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is held down, so the call is guarded by
            // this check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
            base.OnMouseLeftButtonDown(e);
        }
    }
}
