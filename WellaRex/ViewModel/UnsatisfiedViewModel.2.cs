/*
 * Collects a dissatisfaction report (feature name, suggestion, contact and contact type) and sends
 * it as one analytics custom event. Submit sets Result to true, shows a modal thank-you window and
 * then closes. The close command closes without touching Result, which stays false.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using Torlavex.Analysis;
using Torlavex.Analysis.Models;
using WellaRex.Common.Helper;
using WellaRex.UpgradeVersion;
using WellaRex.Utils;
using WellaRex.View;
using System;
using System.Windows;

namespace WellaRex.ViewModel
{
  internal class UnsatisfiedViewModel : ViewModelBase, IDialogResultable<bool>
  {

    public UnsatisfiedViewModel()
    {

      SubmitCommand = new RelayCommand(Submit);
      CloseCommand = new RelayCommand(() =>
      {
        CloseAction?.Invoke();
      });
    }


    public bool Result { get; set; }

    public Action CloseAction { get; set; }

    /// <summary>
    /// 功能名
    /// </summary>
    public string FunctionName { get; set; }

    /// <summary>
    /// 建议
    /// </summary>
    private string suggest;
    /// <summary>
    /// Broadcast is on, so each edit is also sent as a PropertyChangedMessage through the MVVM
    /// Light messenger.
    /// </summary>
    public string Suggest { get => suggest; set => Set(nameof(Suggest), ref suggest, value, true); }

    /// <summary>
    /// 联系方式
    /// </summary>
    private string contact;
    public string Contact { get => contact; set => Set(nameof(Contact), ref contact, value, true); }

    /// <summary>
    /// 联系方式类型
    /// </summary>
    private string contactStyle;
    public string ContactStyle { get => contactStyle; set => Set(nameof(ContactStyle), ref contactStyle, value, true); }

    public RelayCommand SubmitCommand { get; set; }

    public RelayCommand CloseCommand { get; set; }

    /// <summary>
    /// The four fields are reported exactly as bound, null or empty values included; nothing is
    /// checked before sending.
    /// </summary>
    protected void Submit()
    {
      var paramer = new CustomEventParams
      {
        {"FunctionName", FunctionName},
        {"Suggest", Suggest},
        { "ContactStyle", ContactStyle},
        {"Contact",Contact }
      };
      EventBuiredReport.SendToZenveTor.SendCustomDic("unsatisfied_feedback", paramer);

      //感谢反馈
      Result = true;

      var toast = new Views.SubmitSuccessWindow(LanguageHelper.GetValue("FeedbackSubmitSuccess"))
      {
        Owner = Application.Current.MainWindow
      };
      // ShowDialog blocks until the thank-you window closes, so CloseAction runs only after that.
      toast.ShowDialog();



      CloseAction?.Invoke();

    }
  }
}
