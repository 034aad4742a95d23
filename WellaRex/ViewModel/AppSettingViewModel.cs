/*
 * Loads, edits and saves the state of the archive settings dialog. The constructor builds one
 * FileType per extension in ExtDefaultApp_All with its current checked state, fills the
 * name-encoding list and reads the after-extract options from the registry. SureCommand and
 * ResetCommand both write the three registry values and then call setFileAssicItem. That method
 * pushes the checked set either to the Store recommendation API or to the desktop association
 * helpers, chosen by AppInfo.Current.Platform. SelectAll and SingleSelect keep IsAllSelect and the
 * per-type checks in step.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using WellaRex.Common;
using WellaRex.Common.Helper;
using WellaRex.Utils;
using WellaRex.FileAssociation;
using WellaRex.FileAssociation.Microsoft.RegHelper;
using WellaRex.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using Path = System.IO.Path;

namespace WellaRex.ViewModel
{
    public class AppSettingViewModel : ViewModelBase, IDialogResultable<bool>
    {    
        /// <summary>
        /// 结果
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        public Action CloseAction { get; set; }

        public RelayCommand ResetCommand { get; set; }
        public RelayCommand SureCommand { get; set; }
        public RelayCommand SelectAllCommand { get; set; }
        public RelayCommand SingleSelectCommand { get; set; }
        /// <summary>
        /// Mirrors the select-all checkbox. It is true only when every FileType is checked:
        /// SingleSelect keeps it so, and SelectAll pushes it to the items.
        /// </summary>
        private bool isAllSelect = false;
        public bool IsAllSelect
        { 
            get => isAllSelect; 
            set => Set(ref isAllSelect, value); 
        } 
        
        private bool isFinishOpenFolder = false;
        public bool IsFinishOpenFolder
        {
            get => isFinishOpenFolder;
            set => Set(ref isFinishOpenFolder, value);
        }  
        

        private bool isDoubleClickDecompress = false;
        public bool IsDoubleClickDecompress
        { 
            get => isDoubleClickDecompress; 
            set => Set(ref isDoubleClickDecompress, value); 
        }
        
        /// <summary>
        /// When set by this class it is always the inverse of IsDoubleClickDecompress. It is never
        /// written to the registry, so it is rebuilt from that flag on each load.
        /// </summary>
        private bool isPreviewPackage = false;
        public bool IsPreviewPackage
        { 
            get => isPreviewPackage; 
            set => Set(ref isPreviewPackage, value); 
        }
       
        private bool isFileAssiRecommand = false;
        public bool IsFileAssiRecommand
        {
            get => isFileAssiRecommand;
            set => Set(ref isFileAssiRecommand, value);
        }

        private bool isConnentRecommand = false;  
        public bool IsConnentRecommand
        {
            get => isConnentRecommand;
            set => Set(ref isConnentRecommand,value);
        }

        private ObservableCollection<ArchiveLanguage> archiveLanguages;
        public ObservableCollection<ArchiveLanguage> ArchiveLanguages
        {
            get => archiveLanguages;
            set => Set(ref archiveLanguages, value);
        }
        
        /// <summary>
        /// Holds the Code of the chosen ArchiveLanguage as a string; empty is both the Default
        /// entry's code and the value read when the registry has none.
        /// </summary>
        private string selectLanguageCode;
        public string SelectLanguageCode
        {
            get => selectLanguageCode;
            set => Set(ref selectLanguageCode, value);
        }

        /// <summary>
        /// Always false here, as is IsRecommandModule below.
        /// </summary>
        public bool IsAssionModule => false;
        public ObservableCollection<FileType> FileTypes { get; set; } = new ObservableCollection<FileType>();

        public bool IsRecommandModule => false;

        public AppSettingViewModel()
        {
            ResetCommand = new RelayCommand(Reset);
            SureCommand = new RelayCommand(Sure);
            SingleSelectCommand = new RelayCommand(SingleSelect);
            SelectAllCommand = new RelayCommand(SelectAll);

            // Store builds read the checked state from the recommended-app list. Other builds
            // check whether the extension is associated with the ProgId formed as ProgIdPrefix
            // plus the extension. setFileAssicItem writes back through the same split.
            if (AppInfo.Current.Platform==Torlavex.Models.App.PublishPlatform.MicrosoftStore)
            {
                foreach (string ex in FileExtensionsHelper.ExtDefaultApp_All)
                {
                    // Content is the label: uppercase with dots removed, so an extension ".rar"
                    // shows as "RAR".
                    FileTypes.Add(new FileType()
                    {
                        Content = ex.ToUpper().Replace(".", ""),
                        Extension = ex,
                        IsChecked = RecommendAppManager.IsRecommendAppForExt(ex)
                    });
                }
            }
            else
            {
                foreach (string ex in FileExtensionsHelper.ExtDefaultApp_All)
                {
                    FileTypes.Add(new FileType()
                    { 
                        Content = ex.ToUpper().Replace(".", ""),
                        Extension = ex,
                        IsChecked =  FileAssociationHelpr.IsAssociated(ex,AppInfo.Current.ProgIdPrefix+ex)
                    });
                }
            }
            

            // All returns true for an empty list, so with no extensions the box starts checked.
            IsAllSelect = FileTypes.All(x => x.IsChecked);

            // The first entry has an empty Code, matching the empty default that
            // SelectLanguageCode is read with below.
            ArchiveLanguages = new ObservableCollection<ArchiveLanguage>()
            {
                new ArchiveLanguage { Code = string.Empty, Language = LanguageHelper.GetValue("Default")},
                new ArchiveLanguage { Code = "65001", Language = LanguageHelper.GetValue("UTF8")},
                new ArchiveLanguage { Code = "936", Language = LanguageHelper.GetValue("SimplifiedChinese")},
                new ArchiveLanguage { Code = "850", Language = LanguageHelper.GetValue("MultilingualLatin")},
                new ArchiveLanguage { Code = "852", Language = LanguageHelper.GetValue("LatinII")},
                new ArchiveLanguage { Code = "866", Language = LanguageHelper.GetValue("Russian")},
                new ArchiveLanguage { Code = "874", Language = LanguageHelper.GetValue("Thai")},
                new ArchiveLanguage { Code = "932", Language = LanguageHelper.GetValue("Japanese")},
                new ArchiveLanguage { Code = "949", Language = LanguageHelper.GetValue("Korean")},
                new ArchiveLanguage { Code = "950", Language = LanguageHelper.GetValue("TraditionalChinese") },
                new ArchiveLanguage { Code = "1250", Language = LanguageHelper.GetValue("CentralEurope")},
                new ArchiveLanguage { Code = "1251", Language = LanguageHelper.GetValue("Cyrillic") },
                new ArchiveLanguage { Code = "1252", Language = LanguageHelper.GetValue("LatinI")},
                new ArchiveLanguage {  Code = "1253", Language = LanguageHelper.GetValue("Greek")},
                new ArchiveLanguage {  Code = "1254", Language = LanguageHelper.GetValue("Turkish")},
                new ArchiveLanguage {  Code = "1255", Language =LanguageHelper.GetValue("Hebrew") },
                new ArchiveLanguage {  Code = "1256", Language = LanguageHelper.GetValue("Arabic")},
                new ArchiveLanguage {  Code = "1257", Language =LanguageHelper.GetValue("BalticSea") },
                new ArchiveLanguage {  Code = "1258", Language = LanguageHelper.GetValue("Vietnam")}
            };

            // Both flags default to true when the registry has no value; the preview option is
            // then derived rather than read.
            IsFinishOpenFolder = RegistryHelper.GetValue<bool>("finish_openFolder", true);
            IsDoubleClickDecompress = RegistryHelper.GetValue<bool>("dubleClick_decompress", true);
            IsPreviewPackage = !IsDoubleClickDecompress;
            SelectLanguageCode = RegistryHelper.GetValue<string>("achive_language", "");
        }

        /// <summary>
        /// Restores the defaults and applies them at once, without waiting for SureCommand: every
        /// option is written to the registry and every file type is associated.
        /// </summary>
        private void Reset()
        {
            IsFinishOpenFolder = true;
            IsDoubleClickDecompress = true;
            IsPreviewPackage = false;
            SelectLanguageCode = string.Empty;
            RegistryHelper.SetValue("finish_openFolder", IsFinishOpenFolder);
            RegistryHelper.SetValue("dubleClick_decompress", IsDoubleClickDecompress);
            RegistryHelper.SetValue("achive_language", SelectLanguageCode);
            // Must come before SelectAll, which copies IsAllSelect into each FileType.
            IsAllSelect = true;
            SelectAll();
            // Runs after SelectAll, so every extension is in the set list and the cancel list is
            // empty.
            setFileAssicItem();
            SubmitSuccessWindow submit = new SubmitSuccessWindow(LanguageHelper.GetValue("ConfigurationEffect"));
            // Owning the modal window by the main window keeps it above that window.
            submit.Owner = Application.Current.MainWindow;
            submit.ShowDialog();
        }

        /// <summary>
        /// Saves the current choices and keeps the check states as the user left them. It reapplies
        /// the associations on every call, even when nothing changed.
        /// </summary>
        private void Sure()
        {
            RegistryHelper.SetValue("finish_openFolder", IsFinishOpenFolder);
            RegistryHelper.SetValue("dubleClick_decompress", IsDoubleClickDecompress);
            RegistryHelper.SetValue("achive_language", SelectLanguageCode);
            SubmitSuccessWindow submit = new SubmitSuccessWindow(LanguageHelper.GetValue("ConfigurationEffect"));
            setFileAssicItem();
            submit.Owner = Application.Current.MainWindow;
            submit.ShowDialog();
        }

        /// <summary>
        /// Splits FileTypes into checked and unchecked extensions and applies both lists, so an
        /// extension the user unchecks is actively removed, not just left out.
        /// </summary>
        private void setFileAssicItem()
        {
            string[] setItems = FileTypes.Where(x => x.IsChecked).Select(x => x.Extension).ToArray();
            string[] cancelItems = FileTypes.Where(x => !x.IsChecked).Select(x => x.Extension).ToArray();
            if (AppInfo.Current.Platform== Torlavex.Models.App.PublishPlatform.MicrosoftStore)
            {
                RecommendAppManager.SetRecommendAppForExts(setItems);
                RecommendAppManager.ResetRecommendAppForExts(cancelItems);
            }
            else
            {
                // Registers the checked extensions with this executable's path and with the Icons
                // folder under the application base directory.
                FileExtensionsHelper.SetDefaultApp(AppInfo.Current.ProgIdPrefix, Environment.ProcessPath,
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons"), setItems
                );
                //设置压缩扩展名
                string extensions = string.Join(",", FileTypes.Where(item => item.IsChecked).Select(item => item.Extension));
                // Stores the checked extensions comma-joined, e.g. ".zip,.rar". This is the same
                // set as setItems, and it is empty when nothing is checked.
                RegistryHelper.SetValue("extensions", extensions);

                // Blocks the calling thread for one second between registering and cancelling.
                Thread.Sleep(1000);
                FileExtensionsHelper.CancelDefaultApp(AppInfo.Current.ProgIdPrefix, cancelItems);
                // CancelExe records whether any extension is left checked: "1" when none is, "0"
                // otherwise.
                if (extensions.Length == 0)
                {
                    RegistryHelper.SetValue("CancelExe", "1");
                }
                else
                {
                    RegistryHelper.SetValue("CancelExe", "0");
                }
            }
            
        }
        /// <summary>
        /// Called after a single checkbox changes. It recomputes IsAllSelect without touching the
        /// items, so toggling one type never rechecks the others.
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
        /// ToList is needed because ObservableCollection has no ForEach. Each item takes the
        /// current IsAllSelect, so clearing the box unchecks every type.
        /// </summary>
        private void SelectAll()
        {
            FileTypes.ToList().ForEach(x => x.IsChecked = IsAllSelect);
        }
    }
}
