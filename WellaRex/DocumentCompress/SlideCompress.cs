/*
 * Recompresses the images in a presentation and saves the result as PPTX. XConvert walks the image
 * collection and passes each image to GetPicThumbnail. That method downsizes the image by the
 * quality percentage, lowers its resolution and encodes it into a memory stream, using JPEG when
 * that encoder is available. When encoding succeeds, the stream's bytes replace the image in
 * place, and images it declines stay untouched. Sizes and progress go to the console, and any
 * exception aborts the whole conversion with false.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Aspose.Slides;
using Aspose.Slides.Export;

namespace WellaRex.DocumentCompress
{
    public class SlideCompress
    {
        /// <summary>
        /// Quality is a percentage that drives the pixel size, the resolution and the JPEG encoder
        /// quality of each replacement image.
        /// </summary>
        public static bool XConvert(Aspose.Slides.Presentation presentation, string dstFileName, int dpi, int quality)
        {
            try
            {
                IImageCollection imageCollection = presentation.Images;
                for (int i = 0; i < imageCollection.Count; i++)
                {
                    IPPImage image = imageCollection[i];
                    Image sourceImage = image.SystemImage;

                    MemoryStream tempStream = new MemoryStream();

                    // False leaves this image as it is, and the loop moves on to the next one.
                    if (GetPicThumbnail(sourceImage, tempStream, quality))
                    {
                        // Get the image's raw data into a byte array
                        byte[] inputImageBytes = tempStream.ToArray();

                        Console.WriteLine(imageCollection.Count.ToString() + "/" + i.ToString() + " SrcBinaryDataLen=" + image.BinaryData.Length.ToString() + " DstBinaryDataLen=" + inputImageBytes.Length.ToString());
                        image.ReplaceImage(inputImageBytes);

                        // Integer percentage taken before the image counts as done. With 10 images
                        // it prints 0 for the first and 90 for the last.
                        Console.WriteLine("Percent:" + (i * 100 / imageCollection.Count).ToString());
                    }
                }

                string ext = Path.GetExtension(dstFileName).ToLower().Trim(new char[] { '.' });
                // The file is written as PPTX whatever extension dstFileName has.
                presentation.Save(dstFileName, SaveFormat.Pptx);
                Console.WriteLine("Saving {0}. Size {1}.",
                    dstFileName,
                    GetFileSize(dstFileName)
                    );
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        // 获取文件大小
        public static int GetFileSize(string fileName)
        {
            // Returns the file length cast to int.
            using (var stream = File.OpenRead(fileName))
            {
                return (int)stream.Length;
            }

        }

        /// <summary>
        /// 生成缩略图
        /// </summary>
        /// <param name="srcImg"></param>
        /// <param name="output"></param>
        /// <param name="quality">压缩比例</param>
        /// <returns></returns>
        public static bool GetPicThumbnail(Image srcImg, MemoryStream output, int quality)
        {
            // Each side is scaled by the quality percentage but not below a quarter of the
            // original. An 800x600 image at quality 10 gives 80x60, which is raised to 200x150; at
            // quality 60 it gives 480x360.
            int fW = (int)((srcImg.Width * quality * 1.0) / 100);
            int fH = (int)((srcImg.Height * quality * 1.0) / 100);

            int fWS = srcImg.Width / 4;
            int fHS = srcImg.Height / 4;

            if (fW < fWS)
            {
                fW = fWS;
            }

            if (fH < fHS)
            {
                fH = fHS;
            }

            // Zero arises only for tiny images. A side 3 pixels long at quality 30 gives 0 both
            // scaled and quartered, so the caller keeps the original.
            if (fW * fH == 0)
            {
                return false;
            }

            Bitmap bitmap = new Bitmap(srcImg, new Size(fW, fH));

            // The resolution is scaled by quality, capped at twice the quality, and floored at 50.
            // At 96 dpi and quality 60 this gives 57.6 (cap 120); at quality 20 it gives 19.2,
            // which is raised to 50.
            float dpiX = bitmap.HorizontalResolution * quality / 100;
            float dpiY = bitmap.VerticalResolution * quality / 100;
            float maxdpiX = quality * 2;
            float maxdpiY = quality * 2;
            float realDpiX = (dpiX < maxdpiX) ? dpiX : maxdpiX;
            float realDpiY = (dpiY < maxdpiY) ? dpiY : maxdpiY;

            if (realDpiX < 50)
            {
                realDpiX = 50;
            }

            if (realDpiY < 50)
            {
                realDpiY = 50;
            }

            bitmap.SetResolution(realDpiX, realDpiY);
            // srcImg now refers to the resized bitmap. The finally block disposes that bitmap, not
            // the image the caller passed in.
            srcImg = bitmap;

            ImageFormat oldRawFormat = srcImg.RawFormat;

            // 以下代码为保存图片时，设置压缩质量
            EncoderParameters ep = new EncoderParameters();
            EncoderParameter eP = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
            ep.Param[0] = eP;
            try
            {
                ImageCodecInfo[] arrayICI = ImageCodecInfo.GetImageEncoders();
                ImageCodecInfo jpegICIinfo = null;
                // Takes the first encoder whose FormatDescription is "JPEG". The quality parameter
                // applies only with that encoder, while the fallback saves in the bitmap's
                // RawFormat without it.
                for (int x = 0; x < arrayICI.Length; x++)
                {
                    if (arrayICI[x].FormatDescription.Equals("JPEG"))
                    {
                        jpegICIinfo = arrayICI[x];
                        break;
                    }
                }

                if (jpegICIinfo != null)
                {
                    srcImg.Save(output, jpegICIinfo, ep);
                }
                else
                {
                    srcImg.Save(output, oldRawFormat);
                }

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                srcImg.Dispose();
            }
        }
    }
}
