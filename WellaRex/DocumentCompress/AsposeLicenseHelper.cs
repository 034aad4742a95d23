/*
 * Applies one Base64-encoded license to Aspose.Pdf, Aspose.Words and Aspose.Slides. It decodes the
 * key again into a separate MemoryStream for each product's License instance.
 */
using System;
using System.IO;

namespace WellaRex.DocumentCompress
{
    class AsposeLicenseHelper
    {
        public const string Base64Key = "<ASPOSE_LICENSE_BASE64>";
        public static void SetAsposeLicense()
        {
            var license = new Aspose.Pdf.License();
            license.SetLicense(new MemoryStream(Convert.FromBase64String(Base64Key)));

            var license2 = new Aspose.Words.License();
            license2.SetLicense(new MemoryStream(Convert.FromBase64String(Base64Key)));

            var license3 = new Aspose.Slides.License();
            license3.SetLicense(new MemoryStream(Convert.FromBase64String(Base64Key)));
        }

    }
}
