/*
 * Backs the complaint form: the bound properties raise change notifications through
 * ViewModelBase.Set, and SubmitCommand runs Submit. Submit refuses an empty complaint with a modal
 * message. Otherwise it packs the form fields and app details into a field dictionary and passes
 * it, with the evidence image path, to ComplaintHelper.ComplaintAsync.
 */
using EasyPay;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using WellaRex.Help;
using WellaRex.Views;
using System;
using System.Collections.Generic;
using System.Windows;

namespace WellaRex.ViewModel
{
    /// <summary>
    /// 投诉ViewModel
    /// </summary>
    public class ComplaintViewModel : ViewModelBase
    {
        #region Privates

        /// <summary>
        /// Starts as the program's window title and is sent as the appName field.
        /// </summary>
        private string appName = Program.WindowTitle;
        private string complaintDetail;
        private string phoneNumber;
        private string orderNo;
        private Uri imageUri;

        #endregion Privates

        #region Properties

        /// <summary>
        /// 程序名称
        /// </summary>
        public string AppName { get => appName; set => Set(ref appName, value); }

        /// <summary>
        /// 获取或设置投诉详情
        /// </summary>
        public string ComplaintDetail { get => complaintDetail; set => Set(ref complaintDetail, value); }

        /// <summary>
        /// 获取或设置投诉人联系方式
        /// </summary>
        public string PhoneNumber { get => phoneNumber; set => Set(ref phoneNumber, value); }

        /// <summary>
        /// 获取或设置订单号
        /// </summary>
        public string OrderNo { get => orderNo; set => Set(ref orderNo, value); }

        /// <summary>
        /// 获取或设置证据图片的路径
        /// </summary>
        public Uri ImageUri { get => imageUri; set => Set(ref imageUri, value); }

        /// <summary>
        /// 获取或设置提交投诉的命令
        /// </summary>
        public RelayCommand SubmitCommand { get; set; }

        #endregion Properties

        public ComplaintViewModel()
        {
            SubmitCommand = new RelayCommand(() => { Submit(); }, false);
        }

        private async void Submit()
        {
            // Null and empty text both stop here, but whitespace-only text passes.
            if (string.IsNullOrEmpty(this.ComplaintDetail))
            {
                new SubmitSuccessWindow("投诉详情不可为空!")
                {
                    // Owned by the main window so the message stays in front of it; ShowDialog
                    // blocks until it is closed.
                    Owner = Application.Current.MainWindow
                }
                    .ShowDialog();
                return;
            }
            Dictionary<string, string> st = new Dictionary<string, string>();
            st.Add("appBundle", SettingService.Instance.PACKAGE_NAME);
            st.Add("phoneNo", this.PhoneNumber);
            st.Add("orderNo", this.OrderNo);
            // Null when no user is signed in, and the entry is still added with a null value.
            st.Add("userId", UserAccountHelper.DefaultAccount.User?.UserName);
            // Appends a version line (major.minor.build) and a platform line after the user's own
            // text.
            st.Add("reasons", this.ComplaintDetail + "\r\n版本号:" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(3) + "\r\n渠道:" + UserAccountHelper.CurrentPlatform.ToString());
            st.Add("systemType", "windows");
            st.Add("appName", this.AppName);
            // Submit is async void, so an exception from this call reaches the dispatcher instead
            // of the command's caller.
            await ComplaintHelper.ComplaintAsync(st, ImageUri == null ? new List<string>() : new List<string>() { ImageUri.LocalPath });
        }
    }
}
