// Stand-in for Aspose.Pdf (licence-bound outside library, not served here): opening, optimising
// and saving are handed on to PDFsharp, which rewrites the file with its streams compressed.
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

        /// <summary>
        /// Throws InvalidPasswordException when the file is protected and the password does not open it.
        /// PDFsharp modifies a locked file only with its owner password; opened with its open password,
        /// the pages are taken into a new document locked with that password.
        /// </summary>
        public Document(string filename, string password)
        {
            document = Open(filename, password, PdfDocumentOpenMode.Modify);
            if (document == null)
            {
                var source = Open(filename, password, PdfDocumentOpenMode.Import)
                    ?? throw new InvalidPasswordException("The password is incorrect.");
                document = new PdfDocument();
                foreach (var page in source.Pages)
                {
                    document.AddPage(page);
                }
                document.SecuritySettings.UserPassword = password;
            }
        }

        static PdfDocument Open(string filename, string password, PdfDocumentOpenMode mode)
        {
            bool refused = false;
            try
            {
                return PdfReader.Open(filename, password, mode, args =>
                {
                    refused = true;
                    args.Abort = true;
                }, null);
            }
            catch (Exception) when (refused)
            {
                return null;
            }
        }

        /// <summary>Streams stored without a filter are flate-compressed; filtered ones stay as they are.</summary>
        public void OptimizeResources(Optimization.OptimizationOptions options)
        {
            document.Options.NoCompression = false;
            document.Options.CompressContentStreams = true;
            document.Options.FlateEncodeMode = PdfFlateEncodeMode.BestCompression;
            foreach (var item in document.Internals.GetAllObjects())
            {
                (item as PdfDictionary)?.Stream?.Zip();
            }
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
