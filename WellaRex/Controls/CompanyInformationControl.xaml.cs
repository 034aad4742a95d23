/*
 * Code-behind for an about panel that reveals two hidden details after repeated clicks and opens
 * links from buttons. One text block shows a combo box after its seventh click; another shows the
 * running platform after its seventh. Each counter is separate and never resets.
 */
using WellaRex.Help;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WellaRex.Controls
{
    /// <summary>
    /// CompanyInformationControl.xaml 的交互逻辑
    /// </summary>
    public partial class CompanyInformationControl : UserControl
    {
        private int ClickCount = 0;
        public CompanyInformationControl()
        {
            InitializeComponent();
        }

        private void versionTb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Every click after the seventh sets the same visibility again, which has no further
            // effect.
            ClickCount++;
            if (ClickCount >= 7)
            {
                comboxName.Visibility = Visibility.Visible;
            }           
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            LinkService linkService = new LinkService();
            // The link text is the button's Tag followed directly by its Content. The handler
            // assumes the sender is a Button.
            linkService.Link($"{button.Tag}{button.Content}");
        }

        private int ClickCount_plat = 0;
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ClickCount_plat++;
            if (ClickCount_plat >= 7)
            {
                platText.Visibility = Visibility.Visible;
                // The platform text is read again on every click from the seventh onward.
                platText.Text = Torlavex.AppBase.AppManager.Current.AppInfo.Platform.ToString();
            }
        }
    }
}
