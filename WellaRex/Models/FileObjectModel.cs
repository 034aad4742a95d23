/*
 * One source file of a multi-file uncompress, listed by the uncompress page.
 */
namespace WellaRex.Models
{
    public class FileObjectModel
    {
    }
}
