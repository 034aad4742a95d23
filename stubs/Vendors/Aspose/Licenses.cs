// Stand-in for the License classes of Aspose.Pdf, Aspose.Words and Aspose.Slides (licence-bound
// outside libraries, not served here). No key is read or checked: the stand-in stays unlicensed.
using System.IO;

namespace Aspose.Pdf
{
    public class License
    {
        public bool IsLicensed => false;

        public void SetLicense(Stream stream)
        {
        }
    }
}

namespace Aspose.Words
{
    public class License
    {
        public bool IsLicensed => false;

        public void SetLicense(Stream stream)
        {
        }
    }
}

namespace Aspose.Slides
{
    public class License
    {
        public bool IsLicensed => false;

        public void SetLicense(Stream stream)
        {
        }
    }
}
