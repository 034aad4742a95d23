using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using WellaRex.DocumentCompress;
using Xunit;

namespace WellaRex.Tests
{
    public class DocumentCompressTests
    {
        private static string MakePdf(string dir, int pages)
        {
            var path = Path.Combine(dir, "in.pdf");
            using (var pdf = new PdfDocument())
            {
                for (int i = 0; i < pages; i++) pdf.AddPage();
                pdf.Save(path);
            }
            return path;
        }

        [Fact]
        public void PdfCompressSavesAReadablePdfWithEveryPage()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var dst = Path.Combine(dir, "out.pdf");
            using (var document = new Aspose.Pdf.Document(MakePdf(dir, 3), null))
            {
                Assert.True(PdfCompress.XConvert(document, dst, 30));
            }
            using (var result = PdfReader.Open(dst, PdfDocumentOpenMode.Import))
            {
                Assert.Equal(3, result.PageCount);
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
