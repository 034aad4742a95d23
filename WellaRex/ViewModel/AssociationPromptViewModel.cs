/*
 * Backs a prompt that offers to make the app the recommended handler for every extension in
 * ExtDefaultApp_All. The associate command registers all of them through RecommendAppManager and
 * then closes; the cancel command only closes. Both skip the close when CloseAction is null.
 */
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using WellaRex.FileAssociation;
using WellaRex.FileAssociation.Microsoft.RegHelper;
using System;

namespace WellaRex.ViewModel
{
    public class AssociationPromptViewModel:IDialogResultable<bool>
    {
        public bool Result { get; set; }
        public Action CloseAction { get; set; }

        public RelayCommand AssociationCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }

        public AssociationPromptViewModel()
        {
            AssociationCommand = new RelayCommand(()=> 
            {
                RecommendAppManager.SetRecommendAppForExts(FileExtensionsHelper.ExtDefaultApp_All);
                CloseAction?.Invoke();
            });
            CancelCommand = new RelayCommand(()=> 
            {
                CloseAction?.Invoke();
            });
        }
    }
}
