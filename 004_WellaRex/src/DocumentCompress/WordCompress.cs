/*
 * Shrinks an already loaded Word document with Aspose.Words by saving it again to dstFileName,
 * which writes the package with Aspose's own compression. Any exception gives false. dpi and
 * quality take the same values as for slides; the Aspose.Words API used here has no image
 * settings, so they are not applied.
 */
using System;

namespace WellaRex.DocumentCompress
{
    public class WordCompress
    {
        public static bool XConvert(Aspose.Words.Document document, string dstFileName, int dpi, int quality)
        {
            try
            {
                document.Save(dstFileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
