/*
 * Holds the extraction preferences shown in the settings dialog: whether to open the output folder
 * when done, whether double-clicking an archive extracts it, and which filename encoding to use.
 * The constructor builds the fixed list of encoding choices and wires the commands. It then loads
 * each stored value from the registry, falling back to a default when a key is absent. Confirming
 * writes the current values back and shows a modal notice; resetting restores the defaults and
 * writes them at once, with no notice. The preview flag is only derived as the opposite of the
 * double-click flag and is never written.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using WellaRex.Common.Helper;
using WellaRex.Utils;
using WellaRex.Help;
using WellaRex.Views;
using System;
using System.Collections.ObjectModel;

namespace WellaRex.ViewModel
{
    /// <summary>
    /// Result and CloseAction satisfy IDialogResultable&lt;bool&gt;. Nothing in this class assigns
    /// Result or calls CloseAction, so both are left to the dialog host.
    /// </summary>
    internal class PreferencesViewModel : ViewModelBase, IDialogResultable<bool>
    {
        /// <summary>
        /// 是否自动打开解压后的目录
        /// </summary>
        private bool isFinishOpenFolder;

        /// <summary>
        /// 是否双击压缩包触发解压
        /// </summary>
        private bool isDoubleClickDecompress;

        /// <summary> 
        /// 是否右键压缩包触发预览压缩包
        /// </summary>
        private bool isPreviewPackage;

        /// <summary>
        /// 压缩包语言选项
        /// </summary>
        private ObservableCollection<ArchiveLanguage> archiveLanguages;

        /// <summary>
        /// 当前选择的压缩包语言选项编码
        /// </summary>
        private string selectLanguageCode;

        public bool Result { get; set; }

        public Action CloseAction { get;set; }

        public bool IsFinishOpenFolder
        {
            get { return isFinishOpenFolder; }
            set { Set(ref isFinishOpenFolder, value); }
        }

        public bool IsDoubleClickDecompress
        {
            get { return isDoubleClickDecompress; }
            set { Set(ref isDoubleClickDecompress, value); }
        }

        public bool IsPreviewPackage
        {
            get { return isPreviewPackage; }
            set { Set(ref isPreviewPackage, value); }
        }

        public ObservableCollection<ArchiveLanguage> ArchiveLanguages
        {
            get { return archiveLanguages; }
            set { Set(ref archiveLanguages, value); }
        }

        public string SelectLanguageCode
        {
            get { return selectLanguageCode; }
            set { Set(ref selectLanguageCode, value); }
        }

        /// <summary>
        /// 重置按钮命令
        /// </summary>
        public RelayCommand ResetCommand { get; set; }

        /// <summary>
        /// 确认按钮命令
        /// </summary>
        public RelayCommand SureCommand { get; set; }

        /// <summary>
        /// The first encoding entry has an empty Code, the same value Reset stores and the registry
        /// read falls back to. With no saved choice, the Default entry is therefore the one whose
        /// Code matches SelectLanguageCode. Codes are kept as strings so they compare directly with
        /// the stored string.
        /// </summary>
        public PreferencesViewModel()
        {
            // 初始化压缩包支持的语言种类
            ArchiveLanguages = new ObservableCollection<ArchiveLanguage>
            {
            new ArchiveLanguage{Code = string.Empty , Language = LanguageHelper.GetValue("Default")},
            new ArchiveLanguage{Code="65001" , Language = LanguageHelper.GetValue("UTF8")},
            new ArchiveLanguage{Code = "936",Language = LanguageHelper.GetValue("SimplifiedChinese") },
            new ArchiveLanguage{Code = "850" , Language = LanguageHelper.GetValue("MultilingualLatin")},
            new ArchiveLanguage{Code = "852" , Language = LanguageHelper.GetValue("LatinII")},
            new ArchiveLanguage{Code = "866",Language = LanguageHelper.GetValue("Russian")},
            new ArchiveLanguage{Code = "874" , Language = LanguageHelper.GetValue("Thai")},
            new ArchiveLanguage{Code="932" , Language = LanguageHelper.GetValue("Japanese")},
            new ArchiveLanguage{Code = "949",Language = LanguageHelper.GetValue("Korean")},
            new ArchiveLanguage{Code = "950" , Language = LanguageHelper.GetValue("TraditionalChinese")},
            new ArchiveLanguage{Code = "1250" , Language = LanguageHelper.GetValue("CentralEurope")},
            new ArchiveLanguage{Code="1251" , Language = LanguageHelper.GetValue("Cyrillic")},
            new ArchiveLanguage{Code = "1252",Language = LanguageHelper.GetValue("LatinI") },
            new ArchiveLanguage{Code = "1253" , Language = LanguageHelper.GetValue("Greek")},
            new ArchiveLanguage{Code = "1254" , Language = LanguageHelper.GetValue("Turkish")},
            new ArchiveLanguage{Code="1255" , Language = LanguageHelper.GetValue("Hebrew")},
            new ArchiveLanguage{Code = "1256",Language = LanguageHelper.GetValue("Arabic")},
            new ArchiveLanguage{Code = "1257" , Language = LanguageHelper.GetValue("BalticSea")},
            new ArchiveLanguage{Code = "1258" , Language = LanguageHelper.GetValue("Vietnam")},
            };

            ResetCommand = new RelayCommand(Reset);
            SureCommand = new RelayCommand(Sure);

            // 初始化赋值
            IsFinishOpenFolder = RegistryHelper.GetValue("finish_openFolder" , true);
            // Missing keys fall back to true, so a fresh install opens the folder after extraction
            // and extracts on double-click.
            IsDoubleClickDecompress = RegistryHelper.GetValue("dubleClick_decompress", true);
            // Preview is the inverse of double-click extraction, so a fresh install starts with
            // preview off.
            IsPreviewPackage = !IsDoubleClickDecompress;
            // An absent key yields an empty code, which selects the Default entry built above.
            SelectLanguageCode = RegistryHelper.GetValue("achive_language", "");
        }

        /// <summary>
        /// 重置设置选项
        /// </summary>
        private void Reset()
        {
            // Properties are set first so the bound controls show the defaults. The same values
            // are then written, so a reset takes effect without pressing confirm.
            IsFinishOpenFolder = true;
            IsDoubleClickDecompress = true;
            IsPreviewPackage = false;
            SelectLanguageCode = string.Empty;
            RegistryHelper.SetValue("finish_openFolder", IsFinishOpenFolder);
            RegistryHelper.SetValue("dubleClick_decompress", IsDoubleClickDecompress);
            RegistryHelper.SetValue("achive_language", SelectLanguageCode);
        }

        /// <summary>
        /// 确认修改设置选项
        /// </summary>
        private void Sure()
        {
            // 写入注册表
            RegistryHelper.SetValue("finish_openFolder", IsFinishOpenFolder);
            // Keys are written under the same names the constructor reads, spelling included.
            // Renaming any of them here alone would make the next load fall back to its default.
            RegistryHelper.SetValue("dubleClick_decompress", IsDoubleClickDecompress);
            RegistryHelper.SetValue("achive_language", SelectLanguageCode);

            // ShowDialog blocks until the notice closes, and making the main window its Owner
            // keeps the notice above it.
            SubmitSuccessWindow submitSuccessWindow = new SubmitSuccessWindow(LanguageHelper.GetValue("ConfigurationEffect"));
            submitSuccessWindow.Owner = System.Windows.Application.Current.MainWindow;
            submitSuccessWindow.ShowDialog();
        }
    }

    /// <summary>
    /// 支持的语言种类
    /// </summary>
    public class ArchiveLanguage
    {
        /// <summary>
        /// 语言编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 语言种类
        /// </summary>
        public string Language { get; set; }
    }
}
