/*
 * Initializes the image compression panel and limits its numeric text boxes to digit input.
 */
using WellaRex.Help;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WellaRex.View
{
    /// <summary>
    /// CompressImage2.xaml 的交互逻辑
    /// </summary>
    public partial class CompressImage2 : UserControl
    {
        public CompressImage2()
        {
            InitializeComponent();
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any typed text containing a non-digit is marked handled and dropped. Typing "5"
            // passes, while "5a" or "-" is blocked.
            var regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
