/*
 * Data context of the Microsoft Store retention popup shown in Russia: the same store offers and
 * purchase flow as the Microsoft Store retention window.
 */
namespace WellaRex.ViewModel
{
    public class MicRetainPopupWindowViewModel : MicNewVIPRetainViewModel
    {
    }
}
