/*
 * Runs the rating prompt as a small state machine driven by one command. In state None the chosen
 * score is reported. On the Microsoft Store build the dialog also closes, a registry flag is
 * written and the store review page opens. In Receiving the command grants or refuses a four-hour
 * trial depending on the time since ClickedGoRateDateTime. Success and Fail simply close with
 * Result true. ClickedGoRateDateTime is public and is only read here.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using Torlavex.Analysis.Models;
using WellaRex.Common;
using WellaRex.Common.Helper;
using WellaRex.Controls.Control;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.UpgradeVersion;
using System;
using System.Windows;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;


namespace WellaRex.ViewModel
{
  public class UserScoreViewModel : ViewModelBase, IDialogResultable<bool>
  {
    /// <summary>
    /// The score starts at five until the user changes it.
    /// </summary>
    private double scoreValue = 5;
    public double ScoreValue { get => scoreValue; set => Set(nameof(ScoreValue), ref scoreValue, value, true); }
    #region 惊喜办公
    private bool isCanReceiveVip;

    /// <summary>
    /// 惊喜办公Vip是否可支持领取
    /// </summary>
    public bool IsCanReceiveVip { get => isCanReceiveVip; set => Set(nameof(IsCanReceiveVip), ref isCanReceiveVip, value, true); }

    /// <summary>
    /// 惊喜办公VIP领取状态
    /// </summary>
    private ReceiveState state;
    /// <summary>
    /// 领取状态
    /// </summary>
    public ReceiveState State { get => state; set => Set(nameof(State), ref state, value, true); }


    /// <summary>
    /// 前往五星好评是否点击
    /// </summary>
    private bool isClickedGoRate;

    /// <summary>
    /// 前往五星好评是否点击
    /// </summary>
    public bool IsClickedGoRate { get => isClickedGoRate; set => Set(nameof(IsClickedGoRate), ref isClickedGoRate, value, true); }

    /// <summary>
    /// 前往五星好评点击时间
    /// </summary>
    public DateTime ClickedGoRateDateTime { get; set; }

    /// <summary>
    /// 前往五星好评
    /// 用户点击评价提交按钮
    /// </summary>
    public RelayCommand GoStoreScoreCommand { get; set; }
    #endregion

    public bool Result { get; set; }

    public Action CloseAction { get; set; }

    public UserScoreViewModel()
    {
      GoStoreScoreCommand = new RelayCommand(GoStoreScore);
    }

    #region 惊喜办公
    private async void GoStoreScore()
    {
      switch (State)
      {
        case ReceiveState.None:
          var customEventData = new CustomEventParams
          {
            { "score", ScoreValue }
          };
          EventBuiredReport.SendToZenveTor.SendCustomDic("user_rate", customEventData);
          // On other platforms the score is only reported, and the dialog stays open in state
          // None.
          if (AppInfo.Current.Platform == Torlavex.Models.App.PublishPlatform.MicrosoftStore)
          {
            // LaunchUriAsync is not awaited, so errors from the store launch are not observed
            // here.
            Application.Current.Dispatcher.Invoke(() =>
            {
              Result = true;
              CloseAction?.Invoke();
              RegistryHelper.SetValue("go_mirc_store_rate", true);
              Windows.System.Launcher.LaunchUriAsync(new Uri($"ms-windows-store://review/?ProductId=YOUR_STORE_PRODUCT_ID"));
            });
          }
          break;
        case ReceiveState.Receiving:
          // The rating counts as finished only if more than one minute has passed since the click.
          // Clicked at 10:00 and confirmed at 10:02 gives Success and an expiry of 14:02, stored
          // as a current-culture string. Confirmed at 10:00:40 gives Fail.
          if (ClickedGoRateDateTime.AddMinutes(1) < DateTime.Now)
          {
            State = ReceiveState.Success;
            EventBuiredReport.SendToZenveTor.ReportUsageCount("user_rate_finish", false);
            RegistryHelper.SetValue("Trial_vip_expiration_time", DateTime.Now.AddHours(4).ToString());
          }
          else
          {
            State = ReceiveState.Fail;
            EventBuiredReport.SendToZenveTor.ReportUsageCount("user_rate_no_finish", false);
          }

          break;
        // Success and Fail both close with Result true, so the host cannot tell them apart by
        // Result.
        case ReceiveState.Success:
          Result = true;
          CloseAction?.Invoke();
          break;
        case ReceiveState.Fail:
          Result = true;
          CloseAction?.Invoke();
          break;

      }

    }
    #endregion

  }

}
