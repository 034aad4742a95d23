/*
 * Code-behind for a feedback user control that only loads its XAML markup, where all its content
 * is declared.
 */
using System.Windows;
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
