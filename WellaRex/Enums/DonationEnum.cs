/*
 * Imported with "using static" by the Microsoft Store VIP view models, which take none of its
 * members.
 */
namespace WellaRex.Enums
{
    public enum DonationEnum
    {
    }
}
