/*
 * Rating dialog shown from the main window and the satisfaction popup; its data context is an
 * EvritraEvaluationViewModel, whose commands close it.
 */
using System.Windows.Controls;
using WellaRex.ViewModel;

namespace WellaRex.View
{
    public partial class EvritraEvaluationView : UserControl
    {
        public EvritraEvaluationView()
        {
            InitializeComponent();
            DataContext = new EvritraEvaluationViewModel();
        }
    }
}
