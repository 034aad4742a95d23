/*
 * Code-behind that only loads the document compression view's XAML.
 */
using System.Windows.Controls;

namespace WellaRex.View;

/// <summary>
/// DocumentCompressView.xaml 的交互逻辑
/// </summary>
public partial class DocumentCompressView : UserControl
{
    public DocumentCompressView()
    {
        InitializeComponent();
    }
}
