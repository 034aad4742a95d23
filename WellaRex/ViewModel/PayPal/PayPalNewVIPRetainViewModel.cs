/*
 * Declares an empty view model that has only a parameterless constructor.
 */
namespace WellaRex.ViewModel.PayPal
{
    public  class PayPalNewVIPRetainViewModel 
    {

        public PayPalNewVIPRetainViewModel()
        {
        }


    }

}
