/*
 * Code-behind for the feedback view opened after a negative survey answer; it only loads markup.
 */
using System.Windows.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// 用户不满意弹出窗
    /// </summary>
    public partial class UnsatisfiedView : UserControl
    {
        public UnsatisfiedView()
        {
            InitializeComponent();
        }
    }
}
