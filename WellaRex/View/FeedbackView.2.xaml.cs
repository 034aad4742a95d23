/*
 * Code-behind for the feedback view. The constructor only loads the XAML, so its fields and
 * commands live in the markup and its bindings.
 */
using System.Windows;
using System.Windows.Controls;
using HandyControl.Controls;
using WellaRex.Resx;
using WellaRex.ViewModel;

namespace WellaRex.View
{
    /// <summary>
    /// FeedbackView.xaml 的交互逻辑
    /// </summary>
    public partial class FeedbackView : UserControl
    {
        public FeedbackView()
        {
            InitializeComponent();
        }

    }
}
