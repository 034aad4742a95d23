// Stand-in for Aspose.Words (licence-bound outside library, not served here): a document is
// loaded as its file and saved again as the same package with the strongest zip compression.
using System;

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

        public void Save(string fileName)
        {
            package.Save(fileName);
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
