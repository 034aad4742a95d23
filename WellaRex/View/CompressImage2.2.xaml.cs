/*
 * Second image-compression settings panel, a UserControl with the same digits-only input rule as
 * CompressImage.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WellaRex.View
{
    /// <summary>
    /// 压缩图片设置
    /// </summary>
    public partial class CompressImage2 : UserControl
    {
        /// <summary>
        /// 压缩图片设置
        /// </summary>
        public CompressImage2()
        {
            InitializeComponent();
        }

        #region 事件
        /// <summary>
        /// Setting Handled when the text holds a non-digit cancels that input, so only the
        /// characters 0 to 9 can be typed.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }
        #endregion
    }
}
