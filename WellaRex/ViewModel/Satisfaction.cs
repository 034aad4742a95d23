/*
 * The answer of the feedback page's satisfaction question; it is reported as its number.
 */
namespace WellaRex.ViewModel
{
    public enum Satisfaction
    {
        GreatExperience
    }
}
