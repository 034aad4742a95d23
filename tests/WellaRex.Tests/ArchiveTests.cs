using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WellaRex.SevenZipWarpper;
using Xunit;

namespace WellaRex.Tests
{
    using SevenZip = WellaRex.SevenZipWarpper.SevenZip;

    // Runs the program's 7-Zip engine against the 7-Zip program on the PATH, called from where the
    // engine looks for 7z.exe.
    public class ArchiveTests
    {
        static ArchiveTests()
        {
            if (File.Exists(SevenZip.ExecutablePath))
                return;
            var found = Environment.GetEnvironmentVariable("PATH").Split(Path.PathSeparator)
                .SelectMany(dir => new[] { "7zz", "7z" }.Select(name => Path.Combine(dir, name))).First(File.Exists);
            // A listing exits without reading the password the engine writes after the start;
            // holding the input open a moment keeps that write off a closed pipe.
            File.WriteAllText(SevenZip.ExecutablePath, $"#!/bin/sh\n\"{found}\" \"$@\"\ns=$?\nsleep 0.3\nexit $s\n");
            File.SetUnixFileMode(SevenZip.ExecutablePath, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        }

        [Fact]
        public async Task A7zWrongPasswordIsRefusedAndTheRightOneKept()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(dir, "a.txt"), "secret text");
            var archive = Path.Combine(dir, "a.7z");
            Process.Start(SevenZip.ExecutablePath, $"a -t7z -pright \"{archive}\" \"{Path.Combine(dir, "a.txt")}\"").WaitForExit();
            var file = new ArchiveFile { FilePath = archive };
            Assert.True(await SevenZip.TryLoadArchiveItems(file, time => null));

            Assert.True(await SevenZip.TryGetArchivePassword(file, time => time == 0 ? "wrong" : "right"));
            Assert.Equal("right", file.Password);
        }

        [Fact]
        public async Task AFileThatIsNoArchiveGivesTheCorruptedFileTip()
        {
            var bad = Path.Combine(Directory.CreateTempSubdirectory().FullName, "bad.zip");
            File.WriteAllText(bad, "no archive");
            System.Windows.Application.Current = new System.Windows.Application();
            System.Windows.Application.Current.Resources["FileCorrupted"] = "corrupted";

            Assert.False(await SevenZip.TryLoadArchiveItems(new ArchiveFile { FilePath = bad }, time => null));
            Assert.Equal("corrupted", WellaRex.Views.PromptInfoWindow.Instance.Tip);
        }
    }
}

// Stand-ins for the WPF parts the engine touches, which cannot load on Linux.
namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; set; }
        public Application Dispatcher => this;
        public Collections.Generic.Dictionary<string, object> Resources { get; } = new Collections.Generic.Dictionary<string, object>();
        public void Invoke(Action action) => action();
    }
}

namespace WellaRex.Views
{
    public class PromptInfoWindow
    {
        public static PromptInfoWindow Instance { get; } = new PromptInfoWindow();
        public string Tip { get; private set; }
        public void ShowTipInfo(string text, int seconds) => Tip = text;
    }
}

namespace WellaRex.Utils
{
    public static class LanguageHelper
    {
        public static string GetValue(string key) => key;
    }
}

namespace WellaRex.Common.Helper { }
