// Stand-in for HandyControl.Tools.Extension dialog helpers (outside code, not served here):
// IDialogResultable and the Initialize / GetResultAsync extension methods of a Dialog.
using System;
using System.Threading.Tasks;
using System.Windows;
using HandyControl.Controls;

namespace HandyControl.Tools.Extension
{
    public interface IDialogResultable<T>
    {
        T Result { get; set; }

        Action CloseAction { get; set; }
    }

    public static class DialogExtension
    {
        /// <summary>
        /// Runs configure on the shown content's DataContext when it is a TContext.
        /// </summary>
        public static Dialog Initialize<TContext>(this Dialog dialog, Action<TContext> configure)
        {
            if (GetViewModel(dialog) is TContext context)
            {
                configure?.Invoke(context);
            }
            return dialog;
        }

        /// <summary>
        /// Lets the view model close the dialog through its CloseAction and completes with the
        /// view model's Result once the dialog has closed.
        /// </summary>
        public static Task<TResult> GetResultAsync<TResult>(this Dialog dialog)
        {
            var completion = new TaskCompletionSource<TResult>();
            var resultable = GetViewModel(dialog) as IDialogResultable<TResult>;
            if (resultable != null)
            {
                resultable.CloseAction = dialog.Close;
            }
            if (dialog.IsClosed)
            {
                completion.TrySetResult(resultable != null ? resultable.Result : default);
            }
            else
            {
                dialog.Closed += (s, e) => completion.TrySetResult(resultable != null ? resultable.Result : default);
            }
            return completion.Task;
        }

        private static object GetViewModel(Dialog dialog)
        {
            return (dialog?.Content as FrameworkElement)?.DataContext;
        }
    }
}
