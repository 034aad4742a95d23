/*
 * One archive format the compress page offers; formats marked IsForVIP need a VIP account.
 */
namespace WellaRex.Models
{
    public class CompressFormatModel
    {
        public string Name { get; set; }

        public bool IsForVIP { get; set; }
    }
}
