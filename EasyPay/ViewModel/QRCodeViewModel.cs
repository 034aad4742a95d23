/*
 * A view model for the QR-code payment dialog. The caller sets Privilege before showing it.
 * Loading starts a WeChat payment by default, and the AliPay and WeChat commands each switch the
 * account's win32 pay type, request a purchase and render the returned payload as a QR image. A
 * failed request clears the image and shows the disconnect state. Closing refreshes the user and
 * reports the purchase with the channel, order and whether the user is now a VIP.
 */
using EasyPay.Tool;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using QRCoder;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media.Imaging;

namespace EasyPay.ViewModel
{
    public class QRCodeViewModel : ViewModelBase, IDialogResultable<object>
    {
        private bool isShowDisconnect;
        private bool isShowProgressBar;
        private BitmapImage qr;
        public PrivilegeItem Privilege { get; set; }
        public RelayCommand  LoadedCommand { get; set; }
        public RelayCommand CloseCommand { get; set; }
        public RelayCommand AliPayCommand { get; set; }
        public RelayCommand WechatCommand { get; set; }
        public string PayChannel { get; set; }

        public string PurchaseOrder { get; set; }

        public bool IsShowDisconnect
        {
            get { return isShowDisconnect; }
            set { Set(nameof(IsShowDisconnect), ref isShowDisconnect, value); }
        }
        public object Result { get; set; }
        public Action CloseAction { get; set; }
        public bool IsShowProgressBar
        {
            get { return isShowProgressBar; }
            set { Set(nameof(IsShowProgressBar), ref isShowProgressBar, value); }
        }
        public BitmapImage QR
        {
            get { return qr; }

            set { Set(nameof(QR), ref qr, value); }
        }

        public void Loaded()
        {
            // WeChat is the default channel when the dialog opens.
            OnWechat();
        }

        public QRCodeViewModel()
        {
            this.CloseCommand = new RelayCommand(OnClose);
            this.AliPayCommand = new RelayCommand(OnAliPay);
            this.WechatCommand = new RelayCommand(OnWechat);
            LoadedCommand = new GalaSoft.MvvmLight.Command.RelayCommand(Loaded);
        }
        /// <summary>
        /// CloseAction runs before the account refresh, so the dialog closes without waiting. The
        /// awaited refresh then decides the last argument to NotifyPurchased.
        /// </summary>
        public async void OnClose()
        {
            Result = null;
            CloseAction?.Invoke();
            await UserAccountHelper.DefaultAccount.DefaultUserLoginAsync(false);
            var vm = (BaseUserAccount)UserAccountHelper.DefaultAccount;
            if (UserAccountHelper.DefaultAccount.User.IsVIP)
            {
                // The price is sent in hundredths as an int. For example a DigitalPrice of 25.5
                // becomes 2550. PayChannel and PurchaseOrder come from the most recent payment
                // request.
                vm.NotifyPurchased((int)(Privilege.DigitalPrice * 100), "CNY", Privilege.VIPType.GetValueOrDefault(),  PayChannel, PurchaseOrder,true);
            }
            else
            {
                vm.NotifyPurchased((int)(Privilege.DigitalPrice * 100), "CNY", Privilege.VIPType.GetValueOrDefault(), PayChannel, PurchaseOrder, false);
            }
        }
        public async void OnAliPay()
        {
            PayChannel = "alipay";
            IsShowProgressBar = true;
            // The pay type is set before Purchase, so that the request uses this channel.
            UserAccountHelper.DefaultAccount.SetWin32PayType(() => LoginType.ALI);
            PayResult ret = await UserAccountHelper.DefaultAccount.Purchase(Privilege);
            ProcessResult(ret);
            // PurchaseOrder is copied even when the request failed, so OnClose reports the latest
            // attempt's order.
            this.PurchaseOrder = ret.PurchaseOrder;
            IsShowProgressBar = false;
        }
        public async void OnWechat()
        {
            PayChannel = "wechat";
            IsShowProgressBar = true;
            UserAccountHelper.DefaultAccount.SetWin32PayType(() => LoginType.Wechat);
            PayResult ret = await UserAccountHelper.DefaultAccount.Purchase(Privilege);
            ProcessResult(ret);
            this.PurchaseOrder = ret.PurchaseOrder;
            IsShowProgressBar = false;
        }
        public void ProcessResult(PayResult payResult)
        {
            if (payResult.IsSuccess)
            {
                IsShowDisconnect = false;
                // Only a successful result has a QR code. Its SuccessMessage is encoded at version
                // 5 with 4 pixels per module.
                this.QR = Code(payResult.SuccessMessage, 5, 4);
            }
            else
            {
                IsShowDisconnect = true;
                this.QR = null;
            }
        }
        /// <summary>
        /// Encodes msg with QRCoder at low error correction, forced UTF-8 with a BOM, and the
        /// requested version. It draws black on white with a quiet zone and no icon, then converts
        /// the bitmap to a WPF BitmapImage before the using blocks dispose the GDI objects.
        /// </summary>
        public static BitmapImage Code(string msg, int version, int pixel)
        {
            using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
            using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(msg, QRCodeGenerator.ECCLevel.L, true, true, QRCodeGenerator.EciMode.Utf8, version))
            using (QRCode qrCode = new QRCode(qrCodeData))
            using (Bitmap bitmap = qrCode.GetGraphic(pixel, System.Drawing.Color.Black, Color.White, (Bitmap)null, 32, 2, true))
            {
                return BitmapTool.ToBitmapImage(bitmap);
            }
        }
    }
}
