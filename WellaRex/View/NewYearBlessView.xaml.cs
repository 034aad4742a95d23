/*
 * New-year greeting shown once from the main window; it closes through its close button.
 */
using System.Windows.Controls;
using WellaRex.ViewModel;

namespace WellaRex.View
{
    public partial class NewYearBlessView : UserControl
    {
        public NewYearBlessView()
        {
            InitializeComponent();
            DataContext = new NormalClosableViewModel();
        }
    }
}
