/*
 * Lists the file extensions the program can be registered for and lets the user tick which ones it
 * should open. The constructor reads the current state for each extension, and IsAllSelect mirrors
 * whether every item is ticked. Sure applies both the ticked and the unticked sets. On the
 * Microsoft publish platform the work goes through RecommendAppManager. Otherwise associations use
 * ProgIdPrefix and the ticked list is saved to the registry. FileType holds one row's label,
 * extension and checkbox state.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using WellaRex.Common;
using WellaRex.FileAssociation;
using WellaRex.FileAssociation.Microsoft.RegHelper;
using WellaRex.Views;
using Torlavex.Models.App;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using WellaRex.Common.Helper;

namespace WellaRex.ViewModel
{
    public class FileAssociationSettingViewModel : ViewModelBase, IDialogResultable<bool>
    {
        public bool Result { get; set; }

        public Action CloseAction { get; set; } = null;
        /// <summary>
        /// Filled once in the constructor, in the order of FileExtensionsHelper.ExtDefaultApp_All.
        /// </summary>
        public ObservableCollection<FileType> FileTypes { get; set; } = new ObservableCollection<FileType>();

        private bool isAllSelect;
        public bool IsAllSelect
        {
            get { return isAllSelect; }
            set
            {
                Set(() => IsAllSelect, ref isAllSelect, value);
            }
        }
        public RelayCommand SelectAllCommand { get; set; }
        public RelayCommand SingleSelectCommand { get; set; }
        public RelayCommand SureCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }
        public FileAssociationSettingViewModel()
        {

            SingleSelectCommand = new RelayCommand(SingleSelect);
            SelectAllCommand = new RelayCommand(SelectAll);
            SureCommand = new RelayCommand(Sure);
            CancelCommand = new RelayCommand(Cancel);

            // Both branches build the same rows and differ only in how the initial tick is read.
            if (AppInfo.Current.Platform == PublishPlatform.Microsoft)
            {
                foreach (var item in FileExtensionsHelper.ExtDefaultApp_All)
                {
                    // Content is the label, so ".pdf" becomes "PDF". Replace removes every dot,
                    // not just the leading one.
                    FileTypes.Add(new FileType 
                    {
                        Content = item.ToUpper().Replace(".", ""),
                        Extension = item,
                        IsChecked = RecommendAppManager.IsRecommendAppForExt(item) 
                    });
                }
            }
            else
            {
                foreach (var item in FileExtensionsHelper.ExtDefaultApp_All)
                {
                    // IsChecked comes from FileAssociationHelpr.IsAssociated with a ProgId of
                    // AppInfo.Current.ProgIdPrefix followed by the extension.
                    FileTypes.Add(new FileType 
                    { 
                        Content = item.ToUpper().Replace(".", ""), 
                        Extension = item, IsChecked = FileAssociationHelpr.IsAssociated(item, AppInfo.Current.ProgIdPrefix + item) 
                    });
                }
            }

            // All returns true for an empty list, so with no extensions the select-all box starts
            // ticked.
            IsAllSelect = FileTypes.All(x => x.IsChecked);

        }

        /// <summary>
        /// Recomputes IsAllSelect after one row changes. The result is correct only if the row's
        /// IsChecked has already been updated when the command runs.
        /// </summary>
        private void SingleSelect()
        {
            if (FileTypes.Any(x => !x.IsChecked))
            {
                IsAllSelect = false;
            }
            else
            {
                IsAllSelect = true;
            }
        }

        /// <summary>
        /// Copies the current IsAllSelect to every row, so it must run after the select-all box has
        /// written its new value. ToList provides List.ForEach.
        /// </summary>
        private void SelectAll()
        {
            FileTypes.ToList().ForEach(x => x.IsChecked = IsAllSelect);
        }

        /// <summary>
        /// Applies the choice without closing the dialog or setting Result. Only Cancel invokes
        /// CloseAction.
        /// </summary>
        private void Sure()
        {

            //选中的文件类型进行文件关联
            var checkFiles = FileTypes.Where(x => x.IsChecked).Select(x => x.Extension).ToArray();
            //取消关联的文件类型
            var unCheckFiles = FileTypes.Where(x => !x.IsChecked).Select(x => x.Extension).ToArray();
            // Ticked extensions are set as recommended first, then unticked ones are reset.
            if (AppInfo.Current.Platform == PublishPlatform.Microsoft)
            {
                RecommendAppManager.SetRecommendAppForExts(checkFiles);
                RecommendAppManager.ResetRecommendAppForExts(unCheckFiles);
            }
            else
            {
                //关联文件
                FileExtensionsHelper.SetDefaultApp(AppInfo.Current.ProgIdPrefix,
                    Assembly.GetExecutingAssembly().Location,
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons"), checkFiles);
                // Comma-joined ticked extensions, such as ".pdf,.docx". It is empty when nothing
                // is ticked, and that choice of "1" or "0" decides the CancelExe value below.
                var selectTypes = string.Join(",", FileTypes.Where(item => item.IsChecked).Select(item => item.Extension));
                //保存文件关联时勾选的格式
                RegistryHelper.SetValue("extensions", selectTypes);
                //解除关联文件
                Thread.Sleep(1000);
                // Unticked associations are cancelled only after the new ones are set and the
                // calling thread has blocked for one second.
                FileExtensionsHelper.CancelDefaultApp(AppInfo.Current.ProgIdPrefix, unCheckFiles);
                if (selectTypes.Length == 0)
                {
                    //统计取消文件关联
                    RegistryHelper.SetValue("CancelExe", "1");
                }
                else
                {
                    RegistryHelper.SetValue("CancelExe", "0");
                }
            }
            // The confirmation is modal and owned by the main window, so Sure returns only after
            // the user dismisses it.
            var successWnd = new SubmitSuccessWindow(Common.Helper.LanguageHelper.GetValue("ConfigurationEffect"));
            successWnd.Owner = System.Windows.Application.Current.MainWindow;
            successWnd.ShowDialog();
           
        }

        private void Cancel()
        {
            CloseAction?.Invoke();
        }
    }
    /// <summary>
    /// Row model for one extension. Only IsChecked notifies; Content and Extension are set once
    /// when the row is created.
    /// </summary>
    public class FileType : INotifyPropertyChanged
    {
        private bool isChecked;

        #region 实现INotifyPropertyChanged接口中定义的事件
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion 实现INotifyPropertyChanged接口中定义的事件
        #region 定义OnPropertyChanged() 方法，用它来触发 PropertyChanged 事件
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion 定义OnPropertyChanged() 方法，用它来触发 PropertyChanged 事件

        /// <summary>
        /// Raises PropertyChanged on every assignment, even an unchanged one, so SelectAll
        /// refreshes every checkbox.
        /// </summary>
        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }
        public string Content { get; set; }

        public string Extension { get; set; }
    }
}
