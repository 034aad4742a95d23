/*
 * Points CommonServiceLocator at MVVM Light's SimpleIoc and registers a factory for the main
 * window view model, which the static property resolves.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace WellaRex.ViewModel
{

  /// <summary>
  /// This class contains static references to all the view models in the
  /// application and provides an entry point for the bindings.
  /// </summary>
  public class ViewModelLocator
  {
    /// <summary>
    /// Initializes a new instance of the ViewModelLocator class.
    /// </summary>
    public ViewModelLocator()
    {
      // This must run before MainWindowViewModel is read, because ServiceLocator.Current has no
      // provider until it is set here.
      ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);


      SimpleIoc.Default.Register(() =>
      {

        return new MainWindowViewModel();
      });

    }

    /// <summary>
    /// SimpleIoc caches the instance it creates on the first resolve, so every read returns the
    /// same MainWindowViewModel.
    /// </summary>
    public static MainWindowViewModel MainWindowViewModel => ServiceLocator.Current.GetInstance<MainWindowViewModel>();

    public static void Cleanup()
    {
    }
  }
}
