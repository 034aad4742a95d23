/*
 * Shrinks an already loaded Word document with Aspose.Words: each picture is recompressed by the
 * quality percentage as SlideCompress does for slides, pictures it declines stay as they are, and
 * the document is saved to dstFileName. Any exception gives false. dpi takes the same value as for
 * slides and, as there, the resolution follows from the quality.
 */
using System;
using System.Drawing;
using System.IO;
using Aspose.Words;
using Aspose.Words.Drawing;

namespace WellaRex.DocumentCompress
{
    public class WordCompress
    {
        public static bool XConvert(Aspose.Words.Document document, string dstFileName, int dpi, int quality)
        {
            try
            {
                foreach (Shape shape in document.GetChildNodes(NodeType.Shape, true))
                {
                    if (!shape.HasImage) continue;
                    MemoryStream tempStream = new MemoryStream();
                    if (SlideCompress.GetPicThumbnail(Image.FromStream(new MemoryStream(shape.ImageData.ImageBytes)), tempStream, quality))
                    {
                        tempStream.Position = 0;
                        shape.ImageData.SetImage(tempStream);
                    }
                }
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
