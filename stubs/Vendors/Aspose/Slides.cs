// Stand-in for Aspose.Slides (licence-bound outside library, not served here): the images of a
// .pptx package (ppt/media) can be read and replaced, and the package is saved again.
using System;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Aspose.Slides
{
    public class InvalidPasswordException : Exception
    {
        public InvalidPasswordException(string message) : base(message)
        {
        }
    }

    public class LoadOptions
    {
        public string Password { get; set; }
    }

    public interface IPPImage
    {
        byte[] BinaryData { get; }
        Image SystemImage { get; }
        void ReplaceImage(byte[] newImageData);
    }

    public interface IImageCollection
    {
        int Count { get; }
        IPPImage this[int index] { get; }
    }

    class PPImage : IPPImage
    {
        readonly Aspose.OfficePackage package;
        readonly string entry;

        public PPImage(Aspose.OfficePackage package, string entry)
        {
            this.package = package;
            this.entry = entry;
        }

        public byte[] BinaryData => package.Read(entry);

        public Image SystemImage => Image.FromStream(new MemoryStream(BinaryData));

        public void ReplaceImage(byte[] newImageData)
        {
            package.Replaced[entry] = newImageData;
        }
    }

    class ImageCollection : IImageCollection
    {
        readonly IPPImage[] images;

        public ImageCollection(Aspose.OfficePackage package)
        {
            images = package.ImageEntries("ppt/media/").Select(e => (IPPImage)new PPImage(package, e)).ToArray();
        }

        public int Count => images.Length;

        public IPPImage this[int index] => images[index];
    }

    public class Presentation : IDisposable
    {
        readonly Aspose.OfficePackage package;

        public Presentation(string file) : this(file, null)
        {
        }

        /// <summary>An encrypted file can't be opened by the stand-in, so it always reports a wrong password.</summary>
        public Presentation(string file, LoadOptions loadOptions)
        {
            package = new Aspose.OfficePackage(file);
            if (package.IsEncrypted)
            {
                throw new InvalidPasswordException("Invalid password.");
            }
            Images = new ImageCollection(package);
        }

        public IImageCollection Images { get; }

        /// <summary>The package is written back in its own format; an old binary .ppt is copied unchanged.</summary>
        public void Save(string fname, Export.SaveFormat format)
        {
            package.Save(fname);
        }

        public void Dispose()
        {
        }
    }
}

namespace Aspose.Slides.Export
{
    public enum SaveFormat
    {
        Pptx
    }
}
