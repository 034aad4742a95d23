// Stand-in for Aspose.Pdf (licence-bound outside library, not served here): opening, optimising
// and saving are handed on to PDFsharp, which rewrites the file with compressed content streams.
using System;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Aspose.Pdf
{
    public class InvalidPasswordException : Exception
    {
        public InvalidPasswordException(string message) : base(message)
        {
        }
    }

    public class Document : IDisposable
    {
        PdfDocument document;

        /// <summary>Throws InvalidPasswordException when the file is protected and the password does not open it.</summary>
        public Document(string filename, string password)
        {
            bool refused = false;
            try
            {
                document = PdfReader.Open(filename, password, PdfDocumentOpenMode.Modify, args =>
                {
                    refused = true;
                    args.Abort = true;
                }, null);
            }
            catch (Exception) when (refused)
            {
                document = null;
            }
            if (refused || document == null)
            {
                throw new InvalidPasswordException("The password is incorrect.");
            }
        }

        public void OptimizeResources(Optimization.OptimizationOptions options)
        {
            document.Options.NoCompression = false;
            document.Options.CompressContentStreams = true;
            document.Options.FlateEncodeMode = PdfFlateEncodeMode.BestCompression;
        }

        public void Save(string outputFileName)
        {
            document.Save(outputFileName);
        }

        public void FreeMemory()
        {
        }

        public void Dispose()
        {
            document?.Dispose();
            document = null;
        }
    }
}

namespace Aspose.Pdf.Optimization
{
    /// <summary>Only the stream compression is carried out by the stand-in; the other switches are kept as set.</summary>
    public class OptimizationOptions
    {
        public bool LinkDuplcateStreams { get; set; }
        public bool RemoveUnusedObjects { get; set; }
        public bool RemoveUnusedStreams { get; set; }
        public bool AllowReusePageContent { get; set; }
        public bool UnembedFonts { get; set; }
        public ImageCompressionOptions ImageCompressionOptions { get; } = new ImageCompressionOptions();
    }

    public class ImageCompressionOptions
    {
        public bool CompressImages { get; set; }
        public int ImageQuality { get; set; }
    }
}
