/*
 * Code-behind for the settings panel; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// 设置
    /// </summary>
    public partial class AppSettingControl : UserControl
    {
        /// <summary>
        /// 设置
        /// </summary>
        public AppSettingControl()
        {
            InitializeComponent();
        }
    }
}
