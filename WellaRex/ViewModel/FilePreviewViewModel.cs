/*
 * Shows an archive's entry list for preview, lets the user browse its folders, change the code
 * page used to read entry names, open a single entry from a temp extraction, or hand the archive
 * off for full decompression. Loaded and SwitchCodePage each build a fresh ArchiveFile, store it
 * in ArchiveFile, and load its entries through SevenZip with InputPassword as the prompt callback.
 * A load's entries are published only if ArchiveFile still holds that same instance, so a slow
 * earlier load cannot overwrite a later one. The chosen code page is kept under the registry value
 * "achive_language" and read back on construction and on load. Closing shuts the application down
 * unless a TaskProgressView window is open.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using WellaRex.Enums;
using WellaRex.Models;
using WellaRex.SevenZipWarpper;
using WellaRex.Utils;
using WellaRex.View;
using EasyPay;
using EasyPay.Utils;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

namespace WellaRex.ViewModel
{
    public class FilePreviewViewModel : WindowViewModelBase
    {
        #region 字段及属性

        private string filePath;
        private ObservableCollection<ArchiveItem> archiveItems = new ObservableCollection<ArchiveItem>();
        private ArchiveFile archiveFile;
        private ObservableCollection<ArchiveLanguage> archiveLanguages;
        private ArchiveLanguage selectArchiveLanguage;
        /// <summary>
        /// Starts true so the view shows loading until the first load in Loaded finishes.
        /// </summary>
        private bool isLoading = true;

        public string FilePath
        {
            get => filePath;
            set => Set(nameof(FilePath), ref filePath, value, changeAttribute: false);
        }

        public ArchiveFile ArchiveFile
        {
            get => archiveFile;
            set => Set(nameof(ArchiveFile), ref archiveFile, value, changeAttribute: false);
        }

        /// <summary>
        /// 解压包文件列表缓存
        /// </summary>
        public ObservableCollection<ArchiveItem> ArchiveItems
        {
            get => archiveItems;
            // Navigation replaces this reference rather than editing it: it points either at
            // ArchiveFile.ArchiveItems (the root list) or at some folder's SubArchiveItems.
            set => Set(nameof(ArchiveItems), ref archiveItems, value, changeAttribute: false);
        }

        /// <summary>
        /// 支持的语言代码页
        /// </summary>
        public ObservableCollection<ArchiveLanguage> ArchiveLanguages
        {
            get => archiveLanguages;
            set => Set(nameof(ArchiveLanguages), ref archiveLanguages, value, changeAttribute: false);
        }
        public ArchiveLanguage SelectArchiveLanguage
        {
            get => selectArchiveLanguage;
            set => Set(nameof(SelectArchiveLanguage), ref selectArchiveLanguage, value, changeAttribute: false);
        }

        public bool IsLoading
        {
            get => isLoading;
            set => Set(nameof(IsLoading), ref isLoading, value, changeAttribute: false);
        }
        /// <summary>
        /// 压缩文件密码
        /// </summary>
        string Password { get; set; }
        #endregion
        #region  命令
        public RelayCommand CloseCommand { get; set; }
        public RelayCommand<ArchiveItem> SwitchDirectoryCommand { get; set; }
        public RelayCommand BackParentDirCommand { get; set; }
        public RelayCommand StartUncompressCommand { get; private set; }
        public RelayCommand SwitchCodePageCommand { get; set; }
        #endregion
        #region 方法

        public FilePreviewViewModel()
        {
            CloseCommand = new RelayCommand(Close);
            SwitchDirectoryCommand = new RelayCommand<ArchiveItem>(SwitchDirectory);
            BackParentDirCommand = new RelayCommand(BackParentDir);
            StartUncompressCommand = new RelayCommand(StartUncompress);
            SwitchCodePageCommand = new RelayCommand(SwitchCodePage);
            // Each Code is passed as ArchiveFile.CodePage; the first entry has an empty Code and
            // is the fallback selection.
            ArchiveLanguages = new ObservableCollection<ArchiveLanguage>()
            {
                new ArchiveLanguage(){ Code=string.Empty,Language=LanguageHelper.GetValue("Default")},
                 new ArchiveLanguage(){ Code="65001", Language=LanguageHelper.GetValue("UTF8")},
                new ArchiveLanguage(){ Code="936", Language=LanguageHelper.GetValue("SimplifiedChinese")},
                new ArchiveLanguage(){ Code="850",Language=LanguageHelper.GetValue("MultilingualLatin")},
                new ArchiveLanguage(){ Code="852", Language=LanguageHelper.GetValue("LatinII")},
                new ArchiveLanguage(){Code="866", Language=LanguageHelper.GetValue("Russian")},
                new ArchiveLanguage(){ Code="874", Language=LanguageHelper.GetValue("Thai")},
                new ArchiveLanguage(){ Code="932", Language=LanguageHelper.GetValue("Japanese")},
                new ArchiveLanguage(){ Code="949", Language=LanguageHelper.GetValue("Korean")},
                new ArchiveLanguage(){ Code="950", Language=LanguageHelper.GetValue("TraditionalChinese")},
                new ArchiveLanguage(){ Code="1250", Language=LanguageHelper.GetValue("CentralEurope")},
                new ArchiveLanguage(){ Code="1251", Language=LanguageHelper.GetValue("Cyrillic")},
                new ArchiveLanguage(){ Code="1252", Language=LanguageHelper.GetValue("LatinI")},
                new ArchiveLanguage(){ Code="1253", Language=LanguageHelper.GetValue("Greek")},
                new ArchiveLanguage(){ Code="1254", Language=LanguageHelper.GetValue("Turkish")},
                new ArchiveLanguage(){ Code="1255", Language=LanguageHelper.GetValue("Hebrew")},
                new ArchiveLanguage(){ Code="1256", Language=LanguageHelper.GetValue("Arabic")},
                new ArchiveLanguage(){ Code="1257", Language=LanguageHelper.GetValue("BalticSea")},
                new ArchiveLanguage(){ Code="1258", Language=LanguageHelper.GetValue("Vietnam")},
            };
            // Restores the last chosen code page; a stored code that matches no entry leaves the
            // selection null.
            var language = UserConfigureHelper.GetRegistryKeyValue("achive_language")?.ToString();
            if (!string.IsNullOrEmpty(language))
            {
                SelectArchiveLanguage = ArchiveLanguages.FirstOrDefault(x => x.Code == language);
            }
            else
            {
                // With no stored value, the Default entry (empty Code) is selected.
                SelectArchiveLanguage = ArchiveLanguages.FirstOrDefault();
            }
        }

        #region 代码页切换
        [DllImport("user32", EntryPoint = "SwitchToThisWindow")]
        private static extern bool SwitchToThisWindow(IntPtr hWnd, bool fAltTab);
        [DllImport("user32")]
        private static extern IntPtr GetDesktopWindow();

        private async void SwitchCodePage()
        {
            // Activates the desktop window through user32 before the reload starts.
            SwitchToThisWindow(GetDesktopWindow(), true);
            IsLoading = true;
            // Persisting the choice makes the next Loaded and the next construction use this code
            // page.
            UserConfigureHelper.SetRegistryKey("achive_language", SelectArchiveLanguage.Code);
            // A new instance per reload is what makes the identity check after the await work.
            var archive = new ArchiveFile { FilePath = FilePath, CodePage = SelectArchiveLanguage.Code };
            ArchiveFile = archive;
            await SevenZip.TryLoadArchiveItems(archive, InputPassword);
            // If the user switched again while this load ran, ArchiveFile now holds the newer
            // instance, so this result is dropped and IsLoading is left for the newer load to
            // clear. Example: picking 936 then 65001 quickly, the 936 load finishes after
            // ArchiveFile became the 65001 archive and returns here.
            if (archive != ArchiveFile)
                return;
            ArchiveItems = archive.ArchiveItems;
            IsLoading = false;
        }

        #endregion


        public async override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);
            // CodePage is null when nothing has been stored yet.
            var archive = new ArchiveFile { FilePath = FilePath, CodePage = UserConfigureHelper.GetRegistryKeyValue("achive_language")?.ToString() };
            ArchiveFile = archive;
            await SevenZip.TryLoadArchiveItems(archive, InputPassword);
            if (archive != ArchiveFile)
                return;
            ArchiveItems = archive.ArchiveItems;
            IsLoading = false;
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        private void Close()
        {
            CloseAction?.Invoke(true);
            // An open progress window keeps the application running after the preview closes.
            if (Application.Current.Windows.OfType<TaskProgressView>().Count() == 0)
            {
                Application.Current?.Shutdown();
            }
        }

        /// <summary>
        /// 切换目录
        /// </summary>
        /// <param name="item">文件项</param>
        public async void SwitchDirectory(ArchiveItem item)
        {
            if (item == null)
                return;
            if (item.IsFolder)
            {
                // Going back shows the grandparent's SubArchiveItems; when the item has no parent
                // or no grandparent, the archive's root list is shown instead.
                if (item.IsBackItem)
                {
                    if (item.ParentDirItem?.ParentDirItem == null)
                        ArchiveItems = ArchiveFile.ArchiveItems;
                    else
                        ArchiveItems = item.ParentDirItem?.ParentDirItem?.SubArchiveItems;
                }
                else
                {
                    // Entering a folder lists its children.
                    ArchiveItems = item.SubArchiveItems;
                }
                return;
            }
            #region 先尝试本地预览
            // Only a logged-in user whose User or LYAccount is VIP gets a local preview; everyone
            // else falls through to the purchase view below.
            if (UserAccountHelper.DefaultAccount.CurrentLoginStatus == LoginStatus.Login)
            {
                if (UserAccountHelper.DefaultAccount.User?.IsVIP == true || UserAccountHelper.DefaultAccount.LYAccount?.IsVIP == true)
                {
                    // The password is resolved once before the first extraction; if it cannot be
                    // obtained, the preview is abandoned without a message.
                    if (!ArchiveFile.PasswordLoaded)
                    {
                        var loaded = await SevenZip.TryGetArchivePassword(ArchiveFile, InputPassword);
                        if (!loaded)
                        {
                            return;
                        }
                    }
                    IsLoading = true;
                    // Only this entry is extracted, under the temp directory at its in-archive
                    // path, e.g. item.Path "docs\a.txt" becomes "%TEMP%\docs\a.txt".
                    string temp_file = Path.Combine(Path.GetTempPath(), item.Path);
                    await SevenZip.TryDecompress(ArchiveFile, Path.GetTempPath(), fileNames: new[] { item.Path });
                    IsLoading = false;
                    try
                    {
                        // The path is quoted so spaces survive; a Win32Exception from launching is
                        // swallowed, so a failed launch just does nothing.
                        System.Diagnostics.Process.Start("explorer.exe", "\"" + temp_file + "\"");
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                    }
                    return;
                }
            }
            #endregion
            // Runs TopMostTool.TopMostWindows, waits 200 ms, then opens the purchase view with the
            // "双击预览" scene label.
            TopMostTool.TopMostWindows();
            await Task.Delay(200);
            UserAccountHelper.DefaultAccount.ShowPurchaseView(scene: "双击预览");
        }

        /// <summary>
        /// 返回上级文件夹
        /// </summary>
        public void BackParentDir()
        {
            // In a non-root listing the first item is the back item, so passing it to
            // SwitchDirectory moves up one level; empty or root listings are ignored.
            if (ArchiveItems.Count > 0 && !ArchiveItems.First().IsRootDirectory)
                SwitchDirectory(ArchiveItems.First());
        }



        #endregion

        #region 操作方法

        private void StartUncompress()
        {
            // Passes the path plus the already loaded ArchiveFile, with its code page and any
            // password, to UnzipHelper, then closes the preview.
            UnzipHelper.TryStartUncompress(OperationCommand.PreviewUnzipNow, new string[] { ArchiveFile.FilePath }, new UnzipParams
            {
                ArchiveFile = archiveFile
            }, "filepreview_decompress");
            CloseAction?.Invoke(true);
        }

        #endregion
        /// <summary>
        /// 输入密码
        /// </summary>
        /// <param name="time">密码错误次数</param>
        /// <returns></returns>
        private string InputPassword(int time)
        {
            // Called by the SevenZip loaders with the number of failed attempts; the dialog is
            // shown modally on the dispatcher thread, and null is returned when
            // Application.Current is null.
            return Application.Current?.Dispatcher.Invoke(() =>
            {
                PasswordDialog passwordDialog = new PasswordDialog();
                passwordDialog.Loaded += new RoutedEventHandler((a, b) =>
                {
                    WellaRex.Help.WindowHelper.ActiveWindow(passwordDialog);
                });
                passwordDialog.Owner = Application.Current.MainWindow;
                var passwordViewModel = passwordDialog.DataContext as PasswordDialogViewModel;
                // Any earlier failure marks the dialog as an error; IsShowPassword is set true
                // only after a failure on the Priralio platform.
                bool isError = time > 0;
                if (UserAccountHelper.CurrentPlatform == EasyPay.Enums.DataServicesPlatform.Priralio)
                {
                    passwordViewModel.IsShowPassword = isError;
                }
                else
                {
                    passwordViewModel.IsShowPassword = false;
                }
                passwordViewModel.PasswordError = isError;
                passwordViewModel.FilePath = FilePath;
                passwordDialog.ShowDialog();
                // A null result means the dialog was cancelled: the preview closes, and the
                // application may shut down as in Close, but null is still stored and returned to
                // the loader.
                if (passwordViewModel.Result == null)
                {
                    CloseAction?.Invoke(true);
                    if (Application.Current.Windows.OfType<TaskProgressView>().Count() == 0)
                        Application.Current?.Shutdown();
                }
                // Stores the entry on the current ArchiveFile so later extraction and
                // StartUncompress reuse it.
                ArchiveFile.Password = passwordViewModel.Result;
                return passwordViewModel.Result;
            });
        }

    }
}
