/*
 * Collects a satisfaction rating, a suggestion and contact details, and submits them as one
 * "Feedback" analytics event before showing a modal success window. FeedbackViewModel closes
 * through CurrentWindow. DialogFeedbackViewModel closes through CloseAction, for hosts that show it as
 * a dialog.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using TorlaVex.Analysis;
using WellaRex.Help;
using WellaRex.Utils;
using WellaRex.Views;
using System;
using System.Collections.Generic;
using System.Windows;

namespace WellaRex.ViewModel
{
    public class FeedbackViewModel : ViewModelBase, IDialogResultable<bool>
    {
        private Satisfaction isSatisfaction;
        private string suggest;
        private string contact;
        private string contactStyle;

        public Satisfaction IsSatisfaction
        {
            get { return isSatisfaction; }
            set { Set(ref isSatisfaction, value, true); }
        }

        public string Suggest
        {
            get { return suggest; }
            set { Set(ref suggest, value, true); }
        }

        public string Contact
        {
            get { return contact; }
            set { Set(ref contact, value, true); }
        }

        public string ContactStyle
        {
            get { return contactStyle; }
            set { Set(ref contactStyle, value, true); }
        }

        public bool Result { get; set; }

        public Action CloseAction { get; set; }

        public RelayCommand SubmitCommand { get; set; }

        public RelayCommand CloseCommand { get; set; }

        /// <summary>
        /// The host must set this for CloseCommand and Submit to close anything. When it is null,
        /// both leave the window open.
        /// </summary>
        public System.Windows.Window CurrentWindow { get; set; }

        /// <summary>
        /// 使用反馈页面的功能方法名称 用来表示是哪个功能使用的反馈页面
        /// </summary>
        public string FuncName { get; set; }

        public FeedbackViewModel()
        {
            SubmitCommand = new RelayCommand(Submit);
            CloseCommand = new RelayCommand(() =>
            {
                this.CurrentWindow?.Close();
            });
        }

        protected void Submit()
        {
            // Updates the VIP state known to analytics before the event is reported.
            AnalysisManager.NotifyVipChanged(SettingService.Instance.IsVip);
            List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
            list.Add(new KeyValuePair<string, object>("Function_Name", "Feedback"));
            // Satisfaction is sent as its integer enum value.
            list.Add(new KeyValuePair<string, object>("Satisfaction", (int)IsSatisfaction));
            list.Add(new KeyValuePair<string, object>("Suggest", Suggest));
            list.Add(new KeyValuePair<string, object>("ContactStyle", ContactStyle));
            list.Add(new KeyValuePair<string, object>("Contact", Contact));
            AnalysisManager.ReportCustomEvent("Feedback", list);
            this.Result = true;
            var tip = LanguageHelper.GetValue("FeedbackSubmitSuccess");
            // ShowDialog blocks until the success window is closed. Only after that are the fields
            // cleared and the window closed.
            var window = new Views.SubmitSuccessWindow(tip) { Owner = System.Windows.Application.Current.MainWindow };
            window.ShowDialog();
            // Only Suggest and Contact are reset. IsSatisfaction and ContactStyle keep their
            // values.
            Suggest = "";
            Contact = "";
            this.CurrentWindow?.Close();
        }
    }

    class DialogFeedbackViewModel : FeedbackViewModel
    {
        /// <summary>
        /// Declared anew, so it hides the base CloseCommand. Code typed as FeedbackViewModel still
        /// sees the base command, which closes CurrentWindow.
        /// </summary>
        public RelayCommand CloseCommand { get; }
        public DialogFeedbackViewModel()
        {
            CloseCommand = new RelayCommand(() => this.CloseAction?.Invoke());
            // Replaces the base SubmitCommand. After Submit, which also closes CurrentWindow if it
            // is set, CloseAction closes the dialog host.
            SubmitCommand = new RelayCommand(() =>
            {
                this.Submit();
                this.CloseAction?.Invoke();
            });
        }
    }
}
