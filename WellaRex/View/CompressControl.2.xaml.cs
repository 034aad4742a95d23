/*
 * Code-behind for the compression settings panel; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// 压缩设置
    /// </summary>
    public partial class CompressControl : Border
    {
        /// <summary>
        /// 压缩设置
        /// </summary>
        public CompressControl()
        {
            InitializeComponent();
        }
    }
}
