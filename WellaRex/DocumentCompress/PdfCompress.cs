/*
 * Shrinks an already loaded PDF with Aspose.Pdf. It links duplicate streams, drops unused objects
 * and streams, reuses page content and recompresses images at the given quality, then saves the
 * result to dstFileName.
 */
using System;

namespace WellaRex.DocumentCompress
{
    public class PdfCompress
    {
        public static bool XConvert(Aspose.Pdf.Document document, string dstFileName, int quality)
        {
            try
            {
                Aspose.Pdf.Optimization.OptimizationOptions optimizationOptions = new Aspose.Pdf.Optimization.OptimizationOptions();
                optimizationOptions.LinkDuplcateStreams = true;
                optimizationOptions.RemoveUnusedObjects = true;
                optimizationOptions.RemoveUnusedStreams = true;
                optimizationOptions.AllowReusePageContent = true;
                // Fonts stay embedded, so the saved file renders the same text without the fonts
                // being installed.
                optimizationOptions.UnembedFonts = false;
                optimizationOptions.ImageCompressionOptions.CompressImages = true;
                optimizationOptions.ImageCompressionOptions.ImageQuality = quality;
                document.OptimizeResources(optimizationOptions);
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
