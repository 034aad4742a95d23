/*
 * The window side of PasswordDialogViewModel: PasswordDialog is a modal Window whose code-behind
 * wires the WindowViewModelBase Loaded handler, so the dialog's cancel and confirm commands
 * (which call CloseAction) close the window through CloseWindowAction. The callers set
 * IsShowPassword, PasswordError and FilePath before ShowDialog and read Result afterwards.
 */
using System.Windows;

namespace WellaRex.ViewModels
{
    public partial class PasswordDialogViewModel
    {
        private bool isShowPassword;
        /// <summary>Shows the typed password in clear text instead of masking it.</summary>
        public bool IsShowPassword
        {
            get => isShowPassword;
            set => Set(nameof(IsShowPassword), ref isShowPassword, value, true);
        }

        private bool passwordError;
        /// <summary>True when the dialog follows a wrong password, so the error hint shows.</summary>
        public bool PasswordError
        {
            get => passwordError;
            set => Set(nameof(PasswordError), ref passwordError, value, true);
        }

        private string filePath;
        /// <summary>The archive the password is asked for.</summary>
        public string FilePath
        {
            get => filePath;
            set => Set(nameof(FilePath), ref filePath, value, true);
        }

        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);
            // A confirmed password closes the dialog with true, a cancel (null Result) with false.
            CloseAction = () => CloseWindowAction?.Invoke(Result != null);
        }
    }
}
