/*
 * Keeps at most one progress window alive through a static field. The Instance getter builds the
 * window on first use, and ShowInstance shows it and brings it forward. CloseInstance closes the
 * window and clears the field, so the next access builds a new one. A left-button press anywhere
 * on the window drags it.
 */
using WellaRex.UpgradeVersion.Pay;
using WellaRex.UpgradeVersion.Until;
using WellaRex.UpgradeVersion.Utils;

using System.Windows;
using System.Windows.Input;

namespace WellaRex.View
{
    /// <summary>
    /// TaskProgressView.xaml 的交互逻辑
    /// </summary>
    public partial class TaskProgressView : Window
    {
        private static TaskProgressView instance = null;
        /// <summary>
        /// 单例模式 只允许出现一次
        /// </summary>
        public static TaskProgressView Instance
        {
            get { if (instance == null) { instance = new TaskProgressView(); } return instance; }
            set { instance = value; }
        }
        /// <summary>
        /// 显示视图
        /// </summary>
        public static void ShowInstance()
        {
            Instance.Show();
            WindowHelper.ActiveWindow(Instance);
        }
        /// <summary>
        /// 关闭对话框
        /// </summary>
        public static void CloseInstance()
        {
            if (Instance != null)
            {
                Instance.Close();
                Instance = null;
            }

        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public TaskProgressView()
        {
            InitializeComponent();
            // InitializeComponent must have set DataContext to a WindowViewModelBase. A different
            // type makes the cast throw, and a null one fails when the handler is built.
            this.Loaded += new RoutedEventHandler(((WindowViewModelBase)DataContext).Loaded); //View加载的时候，同步调用方法

        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is held, so the state is checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
            base.OnMouseLeftButtonDown(e);
        }
    }
}
