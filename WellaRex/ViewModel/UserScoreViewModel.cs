/*
 * Drives the rating dialog as a small state machine that advances on each click of one button.
 * From None it reports the score and, if the app store is installed, opens it with that score;
 * users who may receive VIP move to Receiving, while the rest close. A second click after more
 * than one minute counts as rated, moves to Success and writes a trial expiry four hours ahead; an
 * earlier click moves to Fail. A further click closes the dialog, and from Fail it also opens the
 * contact view.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;
using EasyPay.Utils;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using TorlaVex.Analysis;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.View;
using EasyPay;
using EasyPay.Enums;

namespace WellaRex.ViewModel
{
    public class UserScoreViewModel : ViewModelBase, IDialogResultable<bool>
    {

        /// <summary>
        /// Starts at 5, so the store link carries 5 unless the user changes it.
        /// </summary>
        private double scoreValue = 5;

        /// <summary>
        /// 评分值
        /// </summary>
        public double ScoreValue
        {
            get { return scoreValue; }
            set
            {
                Set(() => ScoreValue, ref scoreValue, value, true);

            }
        }

        /// <summary>
        /// Set by the opener; decides whether a rating can lead to trial membership or just closes
        /// the dialog.
        /// </summary>
        private bool isCanReceiveVip;


        /// <summary>
        /// 是否可以领取Vip
        /// </summary>
        public bool IsCanReceiveVip
        {
            get { return isCanReceiveVip; }
            set
            {
                Set(() => IsCanReceiveVip, ref isCanReceiveVip, value, true);
            }
        }

        private ReceiveState state;

        public ReceiveState State
        {
            get { return state; }
            set
            {
                Set(() => State, ref state, value, true);

            }
        }

        private bool isClickedGoRate;

        /// <summary>
        /// 是否点击过前往评分
        /// </summary>
        public bool IsClickedGoRate
        {
            get { return isClickedGoRate; }
            set
            {
                Set(() => IsClickedGoRate, ref isClickedGoRate, value, true);
            }

        }

        /// <summary>
        /// 点击前往评分时间
        /// </summary>
        public DateTime ClickedGoRateDateTime { get; set; } 

        public RelayCommand GoStoreScoreCommand { get; set; }

        public bool Result { get; set; }

        public Action CloseAction { get; set; }

        public UserScoreViewModel()
        {
            GoStoreScoreCommand = new RelayCommand(GoStoreScore);

        }

        private async void GoStoreScore()
        {
            switch (State)
            {
                
                case ReceiveState.None:
                    List<KeyValuePair<string,object>> lst = new List<KeyValuePair<string, object>>();
                    lst.Add(new KeyValuePair<string, object>("score", ScoreValue));
                    AnalysisManager.ReportCustomEvent("user_rate", lst);
                    // Without the store the rating is still reported, but State stays None and the
                    // dialog stays open.
                    if (EvritraStoreHelp.IsInstallStore())
                    {
                        
                        // Records in the registry that the user was sent to the store.
                        UserConfigureHelper.SetRegistryKey("go_store_rate", true);

                        // State and the timestamp change before the store launches, so the next
                        // click is judged against this moment.
                        if (IsCanReceiveVip)
                        {
                            State = ReceiveState.Receiving;
                            ClickedGoRateDateTime = DateTime.Now;
                        }
                        else
                        {
                            Result = true;
                            CloseAction?.Invoke();
                        }


                        //launch uri
                        switch (UserAccountHelper.CurrentPlatform)
                        {
                            case DataServicesPlatform.EvritraZip:
                                //调起联想应用商店
                                Process.Start($"leashop://startup?devAppId=<STORE_APP_ID_1>&command=<STORE_COMMAND_TOKEN_1>&score={ScoreValue}");
                                break;
                            case DataServicesPlatform.DesktopTools:
                                //调起联想应用商店
                                Process.Start($"leashop://startup?devAppId=<STORE_APP_ID_2>&command=<STORE_COMMAND_TOKEN_2>&score={ScoreValue}");
                                break;
                            case DataServicesPlatform.Intelligenttools:
                                Process.Start($"leashop://startup?devAppId=<STORE_APP_ID_3>&command=<STORE_COMMAND_TOKEN_3>&score={ScoreValue}");
                                break;

                        }
                    }
                    // Platforms outside the three listed launch nothing, though State has already
                    // moved on.
                    break;

                // Example: store opened at 10:00:00; a click at 10:00:45 leads to Fail, and one at
                // 10:01:30 leads to Success.
                case ReceiveState.Receiving:
                    //检查
                    if (ClickedGoRateDateTime.AddMinutes(1) < DateTime.Now)
                    {
                        State = ReceiveState.Success;
                        AnalysisManager.ReportCustomEvent("user_rate_finish", null);
                        // Stores the expiry as text in the current culture's date format, four
                        // hours from this click.
                        UserConfigureHelper.SetRegistryKey("Trial_vip_expiration_time", DateTime.Now.AddHours(4).ToString());
                    }
                    else
                    {
                        State = ReceiveState.Fail;
                        AnalysisManager.ReportCustomEvent("user_rate_no_finish", null);
                    }

                    break;
                case ReceiveState.Success:
                    Result = true;
                    CloseAction?.Invoke();
                    break;
                // Closes this dialog first, then shows the contact view in the "Main" dialog
                // container; its result is not used.
                case ReceiveState.Fail:
                    Result = true;
                    CloseAction?.Invoke();

                    await Dialog.Show<ContactUsView>("Main").GetResultAsync<bool>();

                    break;
            }
            
     
        }
    }
}
