/*
 * Collects a complaint, checks that the details are filled in and that the phone number fits an
 * 11-digit mobile pattern, then posts the fields and an optional screenshot path through
 * ComplaintHelper.ComplaintAsync. Every outcome, including validation errors, appears in a modal
 * SubmitSuccessWindow owned by the main window. A successful submission clears the entry fields.
 */
using WellaRex.Help;
using WellaRex.Views;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// ComplaintControl.xaml 的交互逻辑
    /// </summary>
    public partial class ComplaintControl : UserControl
    {
        public ComplaintControl()
        {
            InitializeComponent();
            // The prefilled title is sent later as appName.
            tbAppName.Text = Program.WindowTitle;
        }

        private async void BtnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Only null or empty text is rejected, so whitespace-only details pass this check.
            if (string.IsNullOrEmpty(tbComplaintDetail.Text))
            {
                var window = new SubmitSuccessWindow("投诉详情不可为空!") { Owner = App.Current.MainWindow };
                window.ShowDialog();
                return;
            }
            if (!ValidatePhoneNumber(tbPhoneNumber.Text))
            {
                var window = new SubmitSuccessWindow("请输入正确的手机号!") { Owner = App.Current.MainWindow };
                window.ShowDialog();
                return;
            }
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("appBundle", SettingService.Instance.PACKAGE_NAME);
            keyValuePairs.Add("phoneNo", tbPhoneNumber.Text);
            keyValuePairs.Add("orderNo", tbOrderNo.Text);
            // The value is null when no user is signed in, because of the null-conditional access.
            keyValuePairs.Add("userId", EasyPay.UserAccountHelper.DefaultAccount.User?.UserName);
            // The free-text reasons field also carries the three-part version, such as 1.2.3, and
            // the current platform.
            keyValuePairs.Add("reasons", tbComplaintDetail.Text + "\r\n版本号:" + Assembly.GetExecutingAssembly().GetName().Version.ToString(3) + "\r\n渠道:" + EasyPay.UserAccountHelper.CurrentPlatform.ToString());
            keyValuePairs.Add("systemType", "windows");
            keyValuePairs.Add("appName", tbAppName.Text);
            // When no image has been chosen, the list holds a single null entry.
            if (await ComplaintHelper.ComplaintAsync(keyValuePairs, new List<string>() { imageSelector.Uri?.LocalPath }))
            {
                // tbAppName is not cleared, so the app name stays for the next complaint.
                tbComplaintDetail.Text = "";
                tbOrderNo.Text = "";
                tbPhoneNumber.Text = "";
                var window = new SubmitSuccessWindow("提交成功!") { Owner = App.Current.MainWindow };
                window.ShowDialog();
            }
            else
            {
                var window = new SubmitSuccessWindow("提交失败!") { Owner = App.Current.MainWindow };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// For example, "13812345678" passes, "12812345678" fails on its second digit, and
        /// "1381234567" fails because it is one digit short.
        /// </summary>
        public static bool ValidatePhoneNumber(string phoneNumber)
        {
            // 定义手机号码的正则表达式
            string regexPattern = @"^1[3456789]\d{9}$";

            // 创建Regex对象，并使用正则表达式对手机号进行匹配
            Regex regex = new Regex(regexPattern);

            return regex.Match(phoneNumber).Success;
        }
    }
}
