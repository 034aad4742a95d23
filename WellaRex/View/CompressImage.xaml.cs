/*
 * Image-compression settings panel whose text box accepts only typed digits.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace WellaRex.View;

/// <summary>
/// 压缩图片设置
/// </summary>
public partial class CompressImage : Border
{
    /// <summary>
    /// 压缩图片设置
    /// </summary>
    public CompressImage()
    {
        InitializeComponent();
    }

    #region 事件

    /// <summary>
    /// Typed text containing any non-digit is marked handled and never reaches the box: 7 passes,
    /// while a or - is dropped.
    /// </summary>
    private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        Regex re = new Regex("[^0-9]+");
        e.Handled = re.IsMatch(e.Text);
    }

    #endregion
}
