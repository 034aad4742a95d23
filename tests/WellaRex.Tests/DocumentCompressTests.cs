using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using WellaRex.DocumentCompress;
using Xunit;

namespace WellaRex.Tests
{
    public class DocumentCompressTests
    {
        /// <summary>A PDF whose streams are stored uncompressed, as some producers write them.</summary>
        private static string MakePdf(string dir, int pages, string openPassword = null)
        {
            var path = Path.Combine(dir, "in.pdf");
            using (var pdf = new PdfDocument())
            {
                pdf.Options.NoCompression = true;
                pdf.Options.CompressContentStreams = false;
                for (int i = 0; i < pages; i++)
                {
                    using (var gfx = XGraphics.FromPdfPage(pdf.AddPage()))
                    {
                        for (int k = 0; k < 200; k++) gfx.DrawLine(XPens.Black, k, k, 500 - k, 2 * k);
                    }
                }
                if (openPassword != null)
                {
                    pdf.SecuritySettings.UserPassword = openPassword;
                    pdf.SecuritySettings.OwnerPassword = "owner";
                }
                pdf.Save(path);
            }
            return path;
        }

        [Fact]
        public void PdfCompressSavesAReadablePdfWithEveryPage()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var dst = Path.Combine(dir, "out.pdf");
            var src = MakePdf(dir, 3);
            using (var document = new Aspose.Pdf.Document(src, null))
            {
                Assert.True(PdfCompress.XConvert(document, dst, 30));
            }
            using (var result = PdfReader.Open(dst, PdfDocumentOpenMode.Import))
            {
                Assert.Equal(3, result.PageCount);
            }
            Assert.True(new FileInfo(dst).Length < new FileInfo(src).Length * 2 / 3);
        }

        [Fact]
        public void PdfLockedWithAnOpenPasswordIsCompressedWithItAndRefusedWithAnother()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var dst = Path.Combine(dir, "out.pdf");
            var src = MakePdf(dir, 2, "open");
            Assert.Throws<Aspose.Pdf.InvalidPasswordException>(() => new Aspose.Pdf.Document(src, "wrong"));
            using (var document = new Aspose.Pdf.Document(src, "open"))
            {
                Assert.True(PdfCompress.XConvert(document, dst, 30));
            }
            using (var result = PdfReader.Open(dst, "open", PdfDocumentOpenMode.Import))
            {
                Assert.Equal(2, result.PageCount);
            }
        }

        [Fact]
        public void PdfCompressReportsFailureWhenTheTargetCannotBeWritten()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            using (var document = new Aspose.Pdf.Document(MakePdf(dir, 1), null))
            {
                Assert.False(PdfCompress.XConvert(document, Path.Combine(dir, "missing", "out.pdf"), 30));
            }
        }
    }
}
