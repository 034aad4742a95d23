/*
 * Points CommonServiceLocator at MVVM Light's SimpleIoc and registers a factory for the main
 * window view model. The static property then resolves it, and SimpleIoc returns the same cached
 * instance each time.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using TorlaVex.Analysis;
using WellaRex.Help;

namespace WellaRex.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            // Must run before any lookup, or ServiceLocator.Current has no provider to resolve
            // through.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<MainWindowViewModel>(() =>
            {

                return new MainWindowViewModel();
            });
        }

        public static MainWindowViewModel MainWindowViewModel => ServiceLocator.Current.GetInstance<MainWindowViewModel>();

        public static void Cleanup()
        {
        }
    }
}
