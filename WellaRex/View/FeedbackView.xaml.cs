/*
 * Initializes the feedback view from its XAML layout.
 */
using System.Windows.Controls;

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
