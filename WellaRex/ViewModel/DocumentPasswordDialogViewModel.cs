/*
 * Backs the password dialog that the compress flow awaits, and hands its Result back through
 * IDialogResultable<string> when CloseAction runs. There are two confirm paths. One sets a
 * password and needs FirstPassword and SecondPassword to match; the other takes a single extract
 * password. Cancel returns null.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;
using System.Windows;

namespace WellaRex.ViewModel
{
    public class DocumentPasswordDialogViewModel : ViewModelBase, IDialogResultable<string>
    {
        private bool isShowAsCompress;
        private string fileName;
        private string firstPassword;
        private string secondPassword;
        private string extractPassword;

        public string Result { get; set; }

        public Action CloseAction { get; set; }

        public bool IsShowAsCompress
        {
            get => isShowAsCompress;
            set
            {
                Set(ref isShowAsCompress, value, true);
            }
        }
        public string FileName
        {
            get => fileName;
            set
            {
                Set(ref fileName, value, true);
            }
        }
        /// <summary>
        /// The password setters raise no PropertyChanged. They only refresh whether the matching
        /// confirm command can execute.
        /// </summary>
        public string FirstPassword
        {
            get => firstPassword;
            set
            {
                firstPassword = value;
                ConfirmCommand?.RaiseCanExecuteChanged();
            }
        }

        public string SecondPassword
        {
            get => secondPassword;
            set
            {
                secondPassword = value;
                ConfirmCommand?.RaiseCanExecuteChanged();
            }
        }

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

        public DocumentPasswordDialogViewModel()
        {
            CancelCommand = new RelayCommand(Cancel);

            ConfirmCommand = new RelayCommand(Confirm, CanConfirm);

            ExtractPasswordConfirmCommand = new RelayCommand(ExtractPasswordConfirm, ExtractPasswordCanConfirm);
        }

        public void Cancel()
        {
            // A null Result is how callers recognise a cancel. The compress flow treats null or
            // empty as a skipped file.
            Result = null;
            CloseAction?.Invoke();
        }

        public void ExtractPasswordConfirm()
        {
      
            Result = ExtractPassword;
            CloseAction?.Invoke();
        }

        public bool ExtractPasswordCanConfirm()
        {
            // Whitespace-only input is rejected, but the value returned is stored untrimmed.
            return !string.IsNullOrWhiteSpace(this.ExtractPassword);
        }

        public void Confirm()
        {
            Result = FirstPassword;
            CloseAction?.Invoke();
        }

        public bool CanConfirm()
        {
            // Both fields must be non-blank and identical under ordinal string equality, so "abc"
            // and "abc " do not match.
            return !string.IsNullOrWhiteSpace(this.FirstPassword) && !string.IsNullOrWhiteSpace(this.SecondPassword) && this.FirstPassword == this.SecondPassword;
        }
    }
}
