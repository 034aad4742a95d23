/*
 * Two invoice header kinds: Personal, which is 0 and the default, and Company, which is 1.
 */
namespace WellaRex.Enums
{
    public enum InvoiceHeadUpType
    {
        Personal,
        Company,
    }
}
