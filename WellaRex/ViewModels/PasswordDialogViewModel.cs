using GalaSoft.MvvmLight;
using System;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;

namespace WellaRex.ViewModels
{
    /// <summary>
    /// Backs the set-password dialog for compression and the enter-password dialog for extraction.
    /// Result is null on cancel, otherwise the entered password.
    /// </summary>
    public partial class PasswordDialogViewModel : UpgradeVersion.Until.WindowViewModelBase, IDialogResultable<string>
    {
        public string Result { get; set; }
        public Action CloseAction { get; set; }

        private bool isShowAsCompress;
        public bool IsShowAsCompress
        {
            get => isShowAsCompress;
            set => Set(nameof(IsShowAsCompress), ref isShowAsCompress, value, true);
        }

        private string firstPassword;
        public string FirstPassword
        {
            get => firstPassword;
            set
            {
                // Only CanExecuteChanged is raised, not PropertyChanged, so the confirm buttons
                // re-evaluate but bound views are not told the value changed.
                firstPassword = value;
                ConfirmCommand?.RaiseCanExecuteChanged();
            }
        }

        private string secondPassword;
        public string SecondPassword
        {
            get => secondPassword;
            set
            {
                secondPassword = value;
                ConfirmCommand?.RaiseCanExecuteChanged();
            }
        }

        private string extractPassword;
        public string ExtractPassword
        {
            get => extractPassword;
            set
            {
                extractPassword = value;
                ExtractPasswordConfirmCommand?.RaiseCanExecuteChanged();
            }
        }

        public RelayCommand CancelCommand { get; set; }
        public RelayCommand ConfirmCommand { get; set; }
        public RelayCommand ExtractPasswordConfirmCommand { get; set; }

        public PasswordDialogViewModel()
        {
            CancelCommand = new RelayCommand(Cancel);
            ConfirmCommand = new RelayCommand(Confirm, CanConfirm);
            ExtractPasswordConfirmCommand = new RelayCommand(ExtractPasswordConfirm, ExtractPasswordCanConfirm);
        }

        public void Cancel()
        {
            Result = null;
            // With no CloseAction assigned, Result is still set but the dialog stays open.
            CloseAction?.Invoke();
        }

        public void ExtractPasswordConfirm()
        {
            Result = ExtractPassword;
            CloseAction?.Invoke();
        }

        public bool ExtractPasswordCanConfirm()
        {
            return !string.IsNullOrWhiteSpace(ExtractPassword) ? true : false;
        }

        public void Confirm()
        {
            Result = FirstPassword;
            CloseAction?.Invoke();
        }

        /// <summary>
        /// Both entries must be non-blank and equal under ordinal, case-sensitive comparison. For
        /// example, "abc" and "abc " do not match, so a whitespace-only password can never be
        /// returned.
        /// </summary>
        public bool CanConfirm() => !string.IsNullOrWhiteSpace(FirstPassword) && !string.IsNullOrWhiteSpace(SecondPassword) && FirstPassword == SecondPassword;
    }
}
