/*
 * Provides a central lookup for view models. A static constructor creates one MainWindowViewModel,
 * shared through a static property, and one locator kept in MyLocator. Each instance constructor
 * points the common service locator at SimpleIoc's default container and registers the four dialog
 * view models. The instance properties then resolve them from that container, which hands back the
 * same instance on repeated requests made without a key.
 */
namespace WellaRex.ViewModels
{
    using CommonServiceLocator;
    using GalaSoft.MvvmLight.Ioc;

    public class ViewModelLocator
    {
        /// <summary>
        /// Runs once before the type is first used. Other view models reach the main window through
        /// MainWindowViewModel, for example to report extraction progress.
        /// </summary>
        static ViewModelLocator()
        {
            MainWindowViewModel = new MainWindowViewModel();
            MyLocator = new ViewModelLocator();
        }

        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            SimpleIoc.Default.Register<CompressWindowViewModel>();
            SimpleIoc.Default.Register<UncompressWindowViewModel>();
            SimpleIoc.Default.Register<CompressImageViewModel>();
            SimpleIoc.Default.Register<PasswordDialogViewModel>();
        }

        public object Compress
        {
            get
            {
                return SimpleIoc.Default.GetInstance<CompressWindowViewModel>();
            }
        }

        public object Uncompress
        {
            get
            {
                return SimpleIoc.Default.GetInstance<UncompressWindowViewModel>();
            }
        }

        public object ImageCompress
        {
            get
            {
                return SimpleIoc.Default.GetInstance<CompressImageViewModel>();
            }
        }

        public object Password
        {
            get
            {
                return SimpleIoc.Default.GetInstance<PasswordDialogViewModel>();
            }
        }

        public static ViewModelLocator MyLocator
        {
            get;
            set;
        }

        public static MainWindowViewModel MainWindowViewModel
        {
            get;
            private set;
        }
    }
}
