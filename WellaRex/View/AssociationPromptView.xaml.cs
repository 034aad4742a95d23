/*
 * Code-behind that only loads the association prompt's XAML content.
 */
using System.Windows.Controls;

namespace WellaRex.View;

public partial class AssociationPromptView : UserControl
{
    public AssociationPromptView()
    {
        InitializeComponent();
    }
}
