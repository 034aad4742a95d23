/*
 * Dialog content whose button closes the hosting HandyControl dialog, then opens the membership
 * view with the reason that the total file count exceeds ten.
 */
using System.Windows;
using System.Windows.Controls;
using HandyControl.Interactivity;
using Torlavex.AppBase;
using WellaRex.UpgradeVersion;

namespace WellaRex;

public partial class FIleCountLimitDialog : Border
{
    public FIleCountLimitDialog()
    {
        InitializeComponent();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        ControlCommands.Close.Execute(null, null);
        UserAccountHelper.ShowVipView("压缩文件总数大于10", null);
    }
}
