/*
 * Initializes the feedback form from its XAML layout.
 */
using System.Windows.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// FeedbackControl.xaml 的交互逻辑
    /// </summary>
    public partial class FeedbackControl : UserControl
    {
        public FeedbackControl()
        {
            InitializeComponent();
        }

       
    }
}
