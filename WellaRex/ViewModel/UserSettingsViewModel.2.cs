/*
 * Backs the user settings page. SelectedItemIndex picks the left tab, fixed false flags hide the
 * recommendation, feedback, complaint and invoice entries, and BackMainCommand closes the page
 * through CloseAction.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using Microsoft.Win32;
using WellaRex.Common.Helper;
using WellaRex.UpgradeVersion;
using System;
using System.Windows;

namespace WellaRex.ViewModel
{
  public class UserSettingsViewModel : ViewModelBase, IDialogResultable<bool>
  {

    #region 会员中心/积分中心/添加故障报错切换

    private int selectedItemIndex;

    /// <summary>
    /// 左侧Tab子项索引偏移
    /// 0：会员中心，1：积分中心，2：添加故障报错
    /// 3：惊喜办公权益领取
    /// </summary>
    public int SelectedItemIndex
    {
      get => selectedItemIndex;
      set
      {
        // A plain Set without broadcast. Any int is stored, with no check against the four tabs
        // listed above.
        Set(nameof(SelectedItemIndex), ref selectedItemIndex, value);
      }
    }

    #endregion


    /// <summary>
    /// These flags are expression-bodied constants, so they never change and raise no change
    /// notification.
    /// </summary>
    public bool IsAssionAndRecommandOpen => false;

    #region 极速压缩商店版，去除反馈问题、事务咨询等

    public bool ShowFeedback => false;

    public bool ShowComplain => false;

    public bool ShowInvoic => false;
    #endregion

    #region 返回主界面
    /// <summary>
    /// 回到主界面
    /// </summary>
    public RelayCommand BackMainCommand { get; private set; }
    #endregion

    public bool Result { get; set; }

    public Action CloseAction { get; set; }

    public UserSettingsViewModel()
    {
      BackMainCommand = new RelayCommand(BackMain);
    }
    private void BackMain()
    {
      CloseAction?.Invoke();
    }
  }
}
