/*
 * Backs the settings page: it decides from the current platform whether the feedback and
 * file-association sections show, keeps the selected tab index, and closes through CloseAction
 * when the user goes back.
 */
using EasyPay;
using EasyPay.Utils;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using WellaRex.Enums;
using EasyPay.Enums;
using System;

namespace WellaRex.ViewModel
{
    public class UserSettingsViewModel:ViewModelBase, IDialogResultable<bool>
    {
        private int selectedItemIndex;

        public int SelectedItemIndex
        {
            get { return selectedItemIndex; }
            set
            {
                Set(() => SelectedItemIndex, ref selectedItemIndex, value);
            }
        }

        /// <summary>
        /// False only on the ZipPower platform; every other platform shows feedback.
        /// </summary>
        public bool ShowFeedback
        {
            get
            {
                if (UserAccountHelper.CurrentPlatform == DataServicesPlatform.ZipPower)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Hidden only on the SoftInst platform.
        /// </summary>
        public bool ShowFileAssociation
        {
            get
            {
                switch (UserAccountHelper.CurrentPlatform)
                {
                    case DataServicesPlatform.SoftInst:
                        return false;
                    default:
                        return true;
                }
            }
        }


        public RelayCommand BackMainCommand { get; private set; }
        public bool Result { get; set; }
        public Action CloseAction { get; set; }
        public UserSettingsViewModel()
        {
            BackMainCommand = new RelayCommand(BackMain);
        }

        private void BackMain()
        {
            CloseAction?.Invoke();
        }
    }
}
