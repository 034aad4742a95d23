/*
 * Complaint form that validates its fields in order and stops at the first failure with a
 * self-closing notice. It then posts the fields, plus an optional image path, through
 * ComplaintHelper.ComplaintAsync. On success the text fields are cleared; on failure they are kept
 * for another try.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using HandyControl.Tools;
using Torlavex.AppBase;
using WellaRex.Common;
using WellaRex.Common.Helper;
using WellaRex.Help;
using WellaRex.View;
using WellaRex.Views;

namespace WellaRex.View;

/// <summary>
/// ComplaintControl.xaml 的交互逻辑
/// </summary>
public partial class ComplaintControl : UserControl
{
    public ComplaintControl()
    {
        InitializeComponent();
    }

    async void BtnSubmit_Click(object sender, RoutedEventArgs e)
    {
        if (string.IsNullOrEmpty(tbComplaintDetail.Text))
        {
            var submit = new SubmitSuccessWindow("投诉详情不可为空!")
            {
                Owner = Application.Current.MainWindow
            }; submit.ShowDialog();
            return;
        }
        // A blank number fails here, since the pattern needs eleven digits.
        bool isValid = ValidatePhoneNumber(tbPhoneNumber.Text);

        if (!isValid)
        {
            var submit = new SubmitSuccessWindow("请输入正确的手机号!")
            {
                Owner = Application.Current.MainWindow
            }; submit.ShowDialog();
            return;
        }
        // Any order number under ten characters is rejected.
        if (string.IsNullOrEmpty(tbOrderNo.Text) || tbOrderNo.Text.Length < 10)
        {
            var submit = new SubmitSuccessWindow("请输入正确的订单号!")
            {
                Owner = Application.Current.MainWindow
            }; submit.ShowDialog();
            return;
        }
        // A user who is not signed in sends an empty userId. The reasons field appends the app
        // version and platform on separate lines, so they reach the server with the complaint
        // text.
        var keyValues = new Dictionary<string, string>
        {
            { "appBundle", AppInfo.Current.PackageName },
            { "phoneNo", tbPhoneNumber.Text },
            { "orderNo", tbOrderNo.Text },
            { "userId", string.IsNullOrEmpty(AppManager.Current.Account.User?.Id) ? "" : AppManager.Current.Account.User.Id },
            { "reasons", tbComplaintDetail.Text+"\r\n版本号:"+AppInfo.Current.Version+"\r\n渠道:"+AppInfo.Current.Platform.ToString()},
            { "systemType", "windows" },
            { "appName", AppInfo.Current.AppName}
        };

        // When no image was picked, Uri is null and the list holds one null entry.
        if (await ComplaintHelper.ComplaintAsync(keyValues, new List<string>() { imageSelector.Uri?.LocalPath }))
        {
            tbComplaintDetail.Text = "";
            tbOrderNo.Text = "";
            tbPhoneNumber.Text = "";
            var submit = new SubmitSuccessWindow("提交成功!")
            {
                Owner = Application.Current.MainWindow
            }; submit.ShowDialog();
        }
        else
        {
            var submit = new SubmitSuccessWindow("提交失败!")
            {
                Owner = Application.Current.MainWindow
            }; submit.ShowDialog();
        }
    }
    /// <summary>
    /// Accepts exactly eleven digits, starting with 1 and then 3 to 9. For example, 13812345678
    /// passes, 12812345678 fails on its second digit, and 1381234567 fails with only ten digits.
    /// </summary>
    public static bool ValidatePhoneNumber(string phoneNumber)
    {
        string pattern = @"^1[3456789]\d{9}$";
        Regex regex = new Regex(pattern);
        Match match = regex.Match(phoneNumber);
        return match.Success;
    }
}
