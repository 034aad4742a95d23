/*
 * Collects a complaint text, phone number, order number and image address from the form and sends
 * them through ComplaintHelper.ComplaintAsync when SubmitCommand runs. Submit refuses an empty
 * text with a modal message. Otherwise it builds a dictionary of form fields from the inputs plus
 * app and account details.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Torlavex.AppBase;
using WellaRex.Common;
using WellaRex.Help;
using WellaRex.Views;
using System;
using System.Collections.Generic;

namespace WellaRex.ViewModel
{
    public class ComplaintViewModel : ViewModelBase
    {
        #region 属性
        private string complaintDetail;
        public string ComplaintDetail
        {
            get { return complaintDetail; }
            set { Set(ref complaintDetail, value); }
        }
        private string phoneNumber;
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set { Set(ref phoneNumber, value); }
        }

        private string orderNo;
        public string OrderNo
        {
            get { return orderNo; }
            set { Set(ref orderNo, value); }
        }


        private Uri imageUri;

        public Uri ImageUri
        {
            get { return imageUri; }
            set { Set(ref imageUri, value); }
        }

        public RelayCommand SubmitCommand { get; set; }

        #endregion

        public ComplaintViewModel()
        {
            SubmitCommand = new RelayCommand(Submit);
        }
        private async void Submit()
        {
            // Only null or empty text is refused; text made only of whitespace is sent.
            if (string.IsNullOrEmpty(ComplaintDetail))
            {
                SubmitSuccessWindow submit = new SubmitSuccessWindow("投诉详情不可为空!");
                submit.Owner = System.Windows.Application.Current.MainWindow;
                submit.ShowDialog();
                return;
            }

            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("appBundle", AppInfo.Current.PackageName);
            keyValues.Add("phoneNo", PhoneNumber); 
            keyValues.Add("orderNo", OrderNo);
            // Sends an empty string when Account.User is null or its Id is empty.
            keyValues.Add("userId", string.IsNullOrEmpty(AppManager.Current.Account.User?.Id) ? "" : AppManager.Current.Account.User.Id);
            // The version and publish platform are appended on their own lines after the user's
            // text.
            keyValues.Add("reasons", ComplaintDetail + "\r\n版本号:" + AppInfo.Current.Version + "\r\n渠道:" + AppInfo.Current.Platform);
            keyValues.Add("systemType", "windows");
            keyValues.Add("appName", AppInfo.Current.AppName);
            // The image goes as a one-item list holding the local path of ImageUri, or an empty list
            // when no image is chosen.
            if (await ComplaintHelper.ComplaintAsync(keyValues, ImageUri == null ? new List<string>() : new List<string> { ImageUri.LocalPath }))
            {
            }
        }
    }
}
