// Stand-in for Aspose.Words (licence-bound outside library, not served here): a document is
// loaded as its file, its pictures (word/media) can be read and replaced, and it is saved again as
// the same package with the strongest zip compression.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Aspose.Words
{
    public class IncorrectPasswordException : Exception
    {
        public IncorrectPasswordException(string message) : base(message)
        {
        }
    }

    public class LoadOptions
    {
        public LoadOptions()
        {
        }

        public LoadOptions(string password)
        {
            Password = password;
        }

        public string Password { get; set; }
    }

    public class Document
    {
        readonly Aspose.OfficePackage package;

        public Document(string fileName) : this(fileName, null)
        {
        }

        /// <summary>An encrypted file can't be opened by the stand-in, so it always reports a wrong password.</summary>
        public Document(string fileName, LoadOptions loadOptions)
        {
            package = new Aspose.OfficePackage(fileName);
            if (package.IsEncrypted)
            {
                throw new IncorrectPasswordException("The document password is incorrect.");
            }
        }

        /// <summary>The stand-in knows only the picture shapes: one for each picture of the package.</summary>
        public IEnumerable<Drawing.Shape> GetChildNodes(NodeType nodeType, bool isDeep)
        {
            return package.ImageEntries("word/media/").Select(e => new Drawing.Shape(new Drawing.ImageData(package, e))).ToList();
        }

        public void Save(string fileName)
        {
            package.Save(fileName);
        }
    }

    public enum NodeType
    {
        Shape
    }
}

namespace Aspose.Words.Drawing
{
    public class Shape
    {
        internal Shape(ImageData imageData)
        {
            ImageData = imageData;
        }

        public bool HasImage => true;

        public ImageData ImageData { get; }
    }

    public class ImageData
    {
        readonly Aspose.OfficePackage package;
        readonly string entry;

        internal ImageData(Aspose.OfficePackage package, string entry)
        {
            this.package = package;
            this.entry = entry;
        }

        public byte[] ImageBytes => package.Read(entry);

        public void SetImage(Stream stream)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            package.Replaced[entry] = data.ToArray();
        }
    }
}

namespace Aspose.Words.Saving
{
    /// <summary>Callers import this namespace; the stand-in has no save options of its own.</summary>
    public class SaveOptions
    {
    }
}
