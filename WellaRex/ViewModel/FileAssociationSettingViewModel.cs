/*
 * Lets the user choose which document extensions open with this program and writes those choices
 * as per-user file associations. The constructor builds one FileType per extension from
 * FileFomatHelper.AssociationFormat and checks it if it is already associated. IsAllSelect mirrors
 * whether every item is checked. Sure registers checked types, removes unchecked ones, refreshes
 * shell icons and stores the checked list under "extensions". SetAssociationByService later
 * reapplies that stored list without the UI.
 */
using EasyPay.Utils;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using Microsoft.Win32;
using WellaRex.Help;
using WellaRex.Utils;
using WellaRex.Views;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;

namespace WellaRex.ViewModel
{
    //文件关联设置ViewModel
    public class FileAssociationSettingViewModel : ViewModelBase, IDialogResultable<bool>
    {
        bool isAllSelect;

        public bool Result { get; set; }
        public Action CloseAction { get; set; }

        public ObservableCollection<FileType> FileTypes { get; set; }

        public bool IsAllSelect
        {
            get => isAllSelect;
            set
            {
                Set(ref isAllSelect, value);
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
            FileTypes = new ObservableCollection<FileType>();
            foreach (var item in FileFomatHelper.AssociationFormat)
            {
                // Content is the display label, so ".pdf" becomes "PDF". The ProgID is
                // Program.ProgIdPrefix followed by the extension, dot included.
                FileType fileType = new FileType()
                {
                    Content = item.ToUpper().Replace(".", ""),
                    Extension = item,
                    IsChecked = FileAssociationHelpr.IsAssociated(item, Program.ProgIdPrefix + item),
                };
                FileTypes.Add(fileType);
            }
            // An empty format list makes All return true, so IsAllSelect would start checked.
            IsAllSelect = FileTypes.All(x => x.IsChecked);
        }

        /// <summary>
        /// Runs after a single checkbox is toggled, to keep the select-all box in step with the
        /// items.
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
        /// Relies on the binding having already written the new IsAllSelect value, then copies that
        /// state to every item.
        /// </summary>
        private void SelectAll()
        {
            if (IsAllSelect)
            {
                FileTypes.ToList().ForEach(x => x.IsChecked = true);
            }
            else
            {
                FileTypes.ToList().ForEach(x => x.IsChecked = false);
            }
        }

        private void Sure()
        {
            // This is the shell open command: the quoted program path followed by a quoted "%1",
            // which Windows replaces with the path of the file being opened.
            var OpenWithCommand = string.Format("\"{0}\" \"%1\"", Environment.ProcessPath);
            foreach (var item in FileTypes)
            {
                string progID = Program.ProgIdPrefix + item.Extension;
                if (item.IsChecked)
                {
                    // The icon file is named after the extension without its leading dot, so
                    // ".docx" looks for Icons\docx.ico. Substring(1) assumes the extension starts
                    // with a dot.
                    string iconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons", item.Extension.Substring(1) + ".ico");
                    if (File.Exists(iconPath))
                    {
                        FileAssociationHelpr.SetAssociation(item.Extension, progID, null, OpenWithCommand, iconPath);
                    }
                    else
                    {
                        FileAssociationHelpr.SetAssociation(item.Extension, progID, null, OpenWithCommand, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons", "default.ico"));
                    }
                }
                else
                {
                    FileAssociationHelpr.CancelAssociation(item.Extension, progID);
                }
            }
            FileAssociationHelpr.FlushIcons();
            // Saves the checked extensions comma-joined, for example ".pdf,.docx", for
            // SetAssociationByService to read back.
            UserConfigureHelper.SetRegistryKey("extensions", string.Join(",", FileTypes.Where(item => item.IsChecked).Select(item => item.Extension)));
            SubmitSuccessWindow submitSuccessWindow = new SubmitSuccessWindow(LanguageHelper.GetValue("ConfigurationEffect")) { Owner = System.Windows.Application.Current.MainWindow };
            // The dialog stays open after applying. Only Cancel invokes CloseAction.
            submitSuccessWindow.ShowDialog();
        }

        private void Cancel()
        {
            CloseAction?.Invoke();
        }

        //实现判断是否创建关联
        bool IsCreateFileAssociation(string extension)
        {
            // The extension counts as associated only when three HKCU keys all exist: the
            // extension key, the ProgID key and Explorer's FileExts key. In addition, the
            // extension key's default value must equal the ProgID. Any exception, such as a
            // missing default value, yields false.
            try
            {
                #region
                string dirKeyPath = "Software\\Classes\\" + extension;
                RegistryKey dirSoftkey = Registry.CurrentUser.OpenSubKey(dirKeyPath, true);
                string progKeyPath = "Software\\Classes\\" + Program.ProgIdPrefix + extension;
                RegistryKey progkey = Registry.CurrentUser.OpenSubKey(progKeyPath, true);
                string currentDirKeyPath = "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\" + extension;
                RegistryKey currentDirkey = Registry.CurrentUser.OpenSubKey(currentDirKeyPath, true);
                if (dirSoftkey != null && progkey != null && currentDirkey != null)
                {
                    if (dirSoftkey.GetValue(null).ToString() == Program.ProgIdPrefix + extension)
                    {
                        return true;
                    }
                }
                #endregion
            }
            catch (Exception e) { }

            return false;
        }

        public static void SetAssociationByService()
        {
            // Returns without doing anything if the value was never saved or holds no entries.
            var value = UserConfigureHelper.GetRegistryKeyValue("extensions")?.ToString();
            if (value == null)
                return;
            var extensions = value.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (extensions.Length <= 0)
                return;
            var openWithCommand = string.Format("\"{0}\" \"%1\"", Environment.ProcessPath);
            bool refreshIcons = false;
            foreach (var extension in extensions)
            {
                string progID = Program.ProgIdPrefix + extension;
                // Icons are flushed only if at least one stored extension was not already
                // associated. Associations are rewritten for every stored extension regardless.
                if (!refreshIcons && !FileAssociationHelpr.IsAssociated(extension, progID))
                {
                    refreshIcons = true;
                }
                // Replace strips every dot, so ".pdf" gives pdf.ico, the same file name that Sure
                // looks for.
                string iconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons", extension.Replace(".", "") + ".ico");
                if (File.Exists(iconPath))
                {
                    FileAssociationHelpr.SetAssociation(extension, progID, null, openWithCommand, iconPath);
                }
                else
                {
                    FileAssociationHelpr.SetAssociation(extension, progID, null, openWithCommand, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons", "default.ico"));
                }
            }
            if (refreshIcons)
                FileAssociationHelpr.FlushIcons();
        }
    }

    public class FileType : System.ComponentModel.INotifyPropertyChanged
    {
        private bool isChecked;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public string Content { get; set; }

        public string Extension { get; set; }
    }
}
