/*
 * Collects a dissatisfied user's suggestion and contact details for a named feature and sends them
 * as one analytics event, then confirms and closes. Closing without submitting leaves Result
 * false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using EasyPay;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using TorlaVex.Analysis;
using WellaRex.Help;
using WellaRex.Utils;
using WellaRex.Views;

namespace WellaRex.ViewModel
{
    class UnsatisfiedViewModel:ViewModelBase,IDialogResultable<bool>
    {
        public bool Result { get; set; }
        public Action CloseAction { get; set; }
        /// <summary>
        /// Set by the opener to name the feature the feedback is about; it is sent along with the
        /// other fields.
        /// </summary>
        public string FunctionName { get; set; }
        private string suggest;

        public string Suggest
        {
            get { return suggest; }
            set
            {
                // The broadcast flag also publishes each edit through the MVVM Light Messenger.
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
        public UnsatisfiedViewModel()
        {
            SubmitCommand = new RelayCommand(Submit);
            CloseCommand = new RelayCommand(() => CloseAction?.Invoke());
        }

        /// <summary>
        /// Refreshes the analytics VIP state before reporting, so the event carries the current
        /// membership.
        /// </summary>
        protected void Submit()
        {
            AnalysisManager.NotifyVipChanged(SettingService.Instance.IsVip);

            // Fields are sent as they are, so any the user left empty go out as null.
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            parameters.Add(new KeyValuePair<string, object>("Suggest", Suggest));
            parameters.Add(new KeyValuePair<string, object>("ContactStyle", ContactStyle));
            parameters.Add(new KeyValuePair<string, object>("Contact", Contact));
            parameters.Add(new KeyValuePair<string, object>("FunctionName", FunctionName));
            AnalysisManager.ReportCustomEvent("unsatisfied_feedback", parameters);
            // Result is set before the blocking confirmation window, and CloseAction runs only
            // after that window is dismissed.
            Result = true;
            new SubmitSuccessWindow(LanguageHelper.GetValue("FeedbackSubmitSuccess")) { Owner = Application.Current.MainWindow }.ShowDialog();
            CloseAction?.Invoke();
           
        }
    }
}
