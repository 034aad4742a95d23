/*
 * Collects a satisfaction rating, a suggestion and contact details, and sends them as one Feedback
 * analytics event. FeedbackViewModel closes a window handed to it through CurrentWindow.
 * DialogFeedbackViewModel closes through the dialog's CloseAction, both on close and after submit.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using Torlavex.Analysis.Models;
using System;
using System.Windows;

namespace WellaRex.ViewModel
{
    public class FeedbackViewModel : ViewModelBase, IDialogResultable<bool>
    {
        public bool Result { get; set; }

        public Action CloseAction { get; set; } = null;
        /// <summary>
        /// Defaults to GreatExperience, so submitting without a choice reports that rating.
        /// </summary>
        private Satisfaction isSatisfaction = Satisfaction.GreatExperience;
        public Satisfaction IsSatisfaction
        {
            get { return isSatisfaction; }
            set 
            {
                Set(() => IsSatisfaction, ref isSatisfaction, value, true);
            }
        }

        private string suggest;

        public string Suggest
        {
            get { return suggest; }
            set 
            {
                Set(() => Suggest, ref suggest, value, true);
            }
        }
        private string contact;

        public string Contact
        {
            get { return contact; }
            set 
            {
                Set(() => Contact, ref contact, value, true);
            }
        }

        private string contactStyle;
        public string ContactStyle
        {
            get { return contactStyle; }
            set
            {
                Set(() => ContactStyle, ref contactStyle, value, true);
            }
        }

        public RelayCommand SubmitCommand { get; set; }
        public RelayCommand CloseCommand { get; set; }
        /// <summary>
        /// Window set by whoever opens the feedback view. When it is null, close and submit leave
        /// no window to close.
        /// </summary>
        public Window CurrentWindow { get; set; }
        public string FuncName { get; set; }
        public FeedbackViewModel()
        {
            SubmitCommand = new RelayCommand(Submit);
            CloseCommand = new RelayCommand(() => 
            {
                CurrentWindow?.Close();
            });
        }
        /// <summary>
        /// Sends the values, then blocks on the modal success window before clearing fields and
        /// closing.
        /// </summary>
        protected void Submit()
        {

            // Satisfaction is sent as its integer enum value. Suggest, Contact and ContactStyle
            // are still null if the user never set them.
            CustomEventParams param = new CustomEventParams()
            {
                {"Function_Name", "Feedback" },
                {"Satisfaction",(int)IsSatisfaction},
                {"Suggest",Suggest},
                { "ContactStyle", ContactStyle },
                { "Contact", Contact },
            };
            EventBuiredReport.SendToZenveTor.SendCustomDic("Feedback", param);
            Result = true;
            var successWnd = new Views.SubmitSuccessWindow(Common.Helper.LanguageHelper.GetValue("FeedbackSubmitSuccess"));
            successWnd.Owner = System.Windows.Application.Current.MainWindow;
            successWnd.ShowDialog();
            // Clears only Suggest and Contact. The rating and ContactStyle keep their values if
            // the view model is reused.
            Suggest = "";
            Contact = "";
            CurrentWindow?.Close();
        }
    }
    /// <summary>
    /// Declares its own CloseCommand, hiding the base one, which invokes CloseAction. The base
    /// constructor still builds the base CloseCommand first.
    /// </summary>
    class DialogFeedbackViewModel : FeedbackViewModel
    {
        public RelayCommand CloseCommand { get; }
        public DialogFeedbackViewModel()
        {
            CloseCommand = new RelayCommand(() =>
            {
                CloseAction?.Invoke();
            });
            // Replaces the SubmitCommand the base constructor set. Submit still closes
            // CurrentWindow if one was given, and then CloseAction closes the dialog.
            SubmitCommand = new RelayCommand(() =>
            {
                Submit();
                CloseAction?.Invoke();
            });
        }
    }
}
