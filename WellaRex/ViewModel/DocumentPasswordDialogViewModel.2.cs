/*
 * Backs the password prompt that compression opens for protected files, returning the entered text
 * through Result and closing through CloseAction. It offers two input modes: a matching pair
 * confirmed by ConfirmCommand, or a single entry confirmed by ExtractPasswordConfirmCommand.
 * Cancelling returns null.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;

namespace WellaRex.ViewModel
{
    /// <summary>
    /// 文档密码输入视图模型
    /// </summary>
    public class DocumentPasswordDialogViewModel : ViewModelBase, IDialogResultable<string>
    {
        /// <summary>
        /// Read by the awaiting caller after the dialog closes. Null means cancelled; otherwise it
        /// holds the password from whichever confirm command ran.
        /// </summary>
        public string Result { get; set; }

        public Action CloseAction { get; set; } = null;
        private bool isShowAsCompress;

        public bool IsShowAsCompress
        {
            get { return isShowAsCompress; }
            set 
            {
                // The final true also broadcasts the change through the MVVM Light Messenger.
                Set(() => IsShowAsCompress, ref isShowAsCompress, value, true);
            }
        }

        private string fileName;

        public string FileName
        {
            get { return fileName; }
            set 
            {
                Set(() => FileName, ref fileName, value, true);
            }
        }

        //压缩时的密码输入
        private string firstPassword;

        /// <summary>
        /// The setter raises no property-change notification. It only re-evaluates ConfirmCommand,
        /// so the confirm button's enabled state follows each change to either entry.
        /// </summary>
        public string FirstPassword
        {
            get { return firstPassword; }
            set 
            {
                firstPassword = value;
                ConfirmCommand?.RaiseCanExecuteChanged();
            }
        }

        private string secondPassword;

        public string SecondPassword
        {
            get { return secondPassword; }
            set 
            {
                secondPassword = value;
                ConfirmCommand?.RaiseCanExecuteChanged();
            }
        }

        //提取时的密码输入
        private string extractPassword;

        /// <summary>
        /// Re-evaluates only ExtractPasswordConfirmCommand, which leaves the matched-pair confirm
        /// unaffected.
        /// </summary>
        public string ExtractPassword
        {
            get { return extractPassword; }
            set 
            {
                extractPassword = value;
                ExtractPasswordConfirmCommand?.RaiseCanExecuteChanged();
            }
        }

        public RelayCommand CancelCommand { get; set; }
        public RelayCommand ConfirmCommand { get; set; }
        public RelayCommand ExtractPasswordConfirmCommand { get; set; }


        /// <summary>
        /// Each confirm command is paired with its own CanExecute check, which the password setters
        /// refresh.
        /// </summary>
        public DocumentPasswordDialogViewModel()
        {
            CancelCommand = new RelayCommand(Cancel);
            ConfirmCommand = new RelayCommand(Confirm, CanConfirm);
            ExtractPasswordConfirmCommand = new RelayCommand(ExtractPasswordConfirm, ExtractPasswordCanConfirm);
        }

        public void Cancel()
        {
            Result = null;
            CloseAction?.Invoke();
        }

        public void ExtractPasswordConfirm()
        {
            Result = ExtractPassword;
            CloseAction?.Invoke();
        }
        /// <summary>
        /// Input made only of whitespace counts as empty.
        /// </summary>
        public bool ExtractPasswordCanConfirm()
        {
            return !string.IsNullOrWhiteSpace(ExtractPassword);
        }

        /// <summary>
        /// Returns FirstPassword. CanConfirm has already required SecondPassword to equal it.
        /// </summary>
        public void Confirm()
        {
            Result = FirstPassword;
            CloseAction?.Invoke();
        }

        public bool CanConfirm()
        {
            // Both entries must be non-blank and equal by ordinal comparison, so "abc" and "abc "
            // do not match.
            return !string.IsNullOrWhiteSpace(FirstPassword) && !string.IsNullOrWhiteSpace(SecondPassword) && FirstPassword == SecondPassword;
        }
    }
}
