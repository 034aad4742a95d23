/*
 * Drives the bundled 7z console program in three steps that must run in order: TryLoadArchiveItems
 * lists the archive and fills the tree, TryGetArchivePassword finds a working password by testing
 * one small encrypted file, and TryDecompress extracts with that password. Each step starts a
 * hidden process with redirected streams, writes any password to standard input, and reads the
 * output line by line through GetOutputOrErrorLines. The ArchiveFile flags ItemsLoaded and
 * PasswordLoaded carry state between the steps, and the later steps throw if an earlier one has
 * not succeeded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WellaRex.Common.Helper;
using WellaRex.Views;

namespace WellaRex.SevenZipWarpper
{
    public static class SevenZip
    {
        internal static string ExecutablePath
        {
            get
            {
                string root = AppDomain.CurrentDomain.BaseDirectory;
                // The build is chosen by operating system bitness, not process bitness, so a
                // 32-bit process on 64-bit Windows still runs the x64 build.
                string bitPath = System.Environment.Is64BitOperatingSystem ? "x64" : "x86";
                return Path.Combine(root, "SevenZipWarpper\\" + bitPath + "\\7z.exe");
            }
        }

        private static ProcessStartInfo CreateStartInfo(string command)
        {
            return new ProcessStartInfo
            {
                FileName = ExecutablePath,
                Arguments = command,
                WindowStyle = ProcessWindowStyle.Hidden,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            };
        }

        private static string ToFilterArgument(string path)
        {
            // A double quote would end the quoted -i! argument, so each one is replaced with ?,
            // which 7-Zip treats as a one-character wildcard that still matches it. A null path
            // stays null.
            return path?.Replace('"', '?');
        }

        private static bool CheckStopAndKillProcess(Process p, Func<bool> stoppedProcessFunc)
        {
            if (stoppedProcessFunc != null && stoppedProcessFunc.Invoke())
            {
                try
                {
                    // Kill can throw, for instance when the process has already exited. The
                    // exception is only logged, and the method still reports a stop.
                    p.Kill();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                return true;
            }
            return false;
        }

        private static async Task<List<string>> GetOutputOrErrorLines(Process p, bool isOutput, Action<ProgressInfo> updateProgressAction, Action<string> reportErrorAction, Func<bool> stoppedProcessFunc)
        {
            List<string> lines = new List<string>();
            var reader = isOutput ? p.StandardOutput : p.StandardError;

            string line;
            // Lines are read until the stream ends or a stop condition is met, and blank lines are
            // dropped.
            while ((line = await reader.ReadLineAsync()) != null)
            {

                if (string.IsNullOrWhiteSpace(line))
                    continue;
                lines.Add(line);
                // The success line and the error summary line are both kept in the result, but
                // they end reading, so nothing after them is read.
                if (line == SevenZipOutputText.EVERYTHING_IS_OK)
                    break;
                if (line.StartsWith(SevenZipOutputText.SUB_ITEMS_ERRORS))
                    break;
                // Lines starting with ERROR: or WRONG: go to the error callback from either
                // stream. Other standard-output lines become progress, and other standard-error
                // lines are only collected.
                if (line.StartsWith("ERROR: ") || line.StartsWith("WRONG: "))
                    reportErrorAction?.Invoke(line);
                else if (isOutput)
                    updateProgressAction?.Invoke(new ProgressInfo(line));
                ///检查是否取消
                if (CheckStopAndKillProcess(p, stoppedProcessFunc))
                    break;
            }
            reader.Dispose();
            return lines;
        }

        //list
        public static Task<bool> TryLoadArchiveItems(ArchiveFile archiveFile, Func<int, string> inputPasswordFunc)
        {
            return Task.Run(async () =>
            {
                if (archiveFile.ItemsLoaded)
                    return true;
                int inputedPasswordTimes = 0;
                string password = archiveFile.Password;
                while (true)
                {
                    // The l command with -slt gives the detailed listing that LoadItems parses.
                    // -sccWIN sets the console charset, and -mcp passes the code page when one is
                    // set.
                    var command = $"l \"{archiveFile.FilePath}\" -slt -sccWIN";
                    if (!string.IsNullOrEmpty(archiveFile.CodePage))
                        command += $" -mcp={archiveFile.CodePage}";
                    using (Process p = new Process())
                    {
                        p.StartInfo = CreateStartInfo(command);
                        p.Start();
                        // The first attempt writes the stored password, which may be null and then
                        // sends an empty line.
                        p.StandardInput.WriteLine(password);
                        // Standard output is read to its end before standard error is read.
                        var outputLines = await GetOutputOrErrorLines(p, true, null, null, null);
                        var errorLines = await GetOutputOrErrorLines(p, false, null, null, null);
                        p.WaitForExit();
                        // An unreadable file ends the loop: the corrupted-file tip is shown on the
                        // UI thread through the dispatcher, and the result is false.
                        if (errorLines.Any(line => line.Contains(SevenZipOutputText.CANNOT_OPEN_AS_ARCHIVE) || line.Contains(SevenZipOutputText.CANNOT_OPEN_AS_TYPED_ARCHIVE)))
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                PromptInfoWindow.Instance.ShowTipInfo(Application.Current.Resources["FileCorrupted"].ToString(), 2);
                            });
                            return false;
                        }
                        else if (errorLines.Any(line => line.Contains(SevenZipOutputText.WRONG_PASSWORD_TO_OPEN)))
                        {
                            // On a wrong password the caller is asked again and given the number
                            // of earlier prompts, 0 the first time. Returning null gives up with
                            // false, and any other value reruns the listing with it.
                            password = inputPasswordFunc(inputedPasswordTimes);
                            inputedPasswordTimes++;
                            if (password != null)
                                continue;
                            return false;
                        }
                        archiveFile.Password = password;
                        archiveFile.LoadItems(outputLines);
                        archiveFile.ItemsLoaded = true;
                        //如果传过来的时候有密码,表示压缩包有加密,这时可以直接把PasswordLoaded改为true
                        if (password != null)
                        {
                            archiveFile.Encrypted = archiveFile.PasswordLoaded = true;
                        }
                        return true;
                    }
                }
            });
        }
        //t
        public static Task<bool> TryGetArchivePassword(ArchiveFile archiveFile, Func<int, string> inputPasswordFunc)
        {
            return Task.Run(async () =>
            {
                if (!archiveFile.ItemsLoaded)
                    throw new Exception("请先调用TryLoadArchiveItems初始化");
                if (archiveFile.PasswordLoaded)
                    return true;
                //这里不以文件大小为主,以压缩后的大小为主
                var list = archiveFile.AllFileItems.OrderBy(item => item.PackedSize);//这里以压缩后大小为主,因为压缩率也会造成文件大的解压时间比文件小的长
                var leastItem = list.FirstOrDefault(item => item.Encrypted);
                if (leastItem != null)
                {
                    int inputedPasswordTimes = 0;
                    while (true)
                    {
                        // Here the caller is asked before the first attempt, starting with count
                        // 0, and null cancels with false.
                        string password = inputPasswordFunc(inputedPasswordTimes);
                        inputedPasswordTimes++;

                        if (password == null)
                            return false;
                        // The t command tests only the one file selected by the -i! filter.
                        var command = $"t \"{archiveFile.FilePath}\" -i!\"{ToFilterArgument(leastItem.Path)}\" -sccWIN";
                        using (Process p = new Process())
                        {
                            p.StartInfo = CreateStartInfo(command);
                            p.Start();
                            p.StandardInput.WriteLine(password);
                            var errorLines = await GetOutputOrErrorLines(p, false, null, null, null);
                            p.WaitForExit();
                            // Any run without a wrong-password error line counts as success, and
                            // the password is stored for extraction.
                            if (!errorLines.Any(line => line.StartsWith(SevenZipOutputText.WRONG_PASSWORD_WITH_ITEM) || line.Contains(SevenZipOutputText.WRONG_PASSWORD_IN_ENCRYPTED_ITEM)))
                            {
                                archiveFile.Password = password;
                                archiveFile.PasswordLoaded = true;
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    // No encrypted file means no password is needed, and Password keeps whatever
                    // value it already had.
                    archiveFile.PasswordLoaded = true;
                    return true;
                }
            });
        }

        //x
        public static Task TryDecompress(ArchiveFile archiveFile, string outputDirPath, Action<ProgressInfo> updateProgressAction, Action<string> reportErrorAction, Func<bool> stoppedProcessFunc, string[] includeFilters = null)
        {
            return Task.Run(async () =>
            {
                if (!archiveFile.ItemsLoaded)
                    throw new Exception("请先调用TryLoadArchiveItems初始化文件列表");
                if (!archiveFile.PasswordLoaded)
                    throw new Exception("请先调用TryGetArchivePassword加载密码");
                // -y answers prompts with yes, and -aou renames extracted files that clash with
                // existing ones. -bsp1, -bse1 and -bso1 send progress, errors and messages all to
                // standard output. -bb3 sets the most detailed log level, and -mmt12 sets the
                // thread count to 12.
                var command = $"x \"{archiveFile.FilePath}\" -o\"{outputDirPath}\" -y -aou -bsp1 -bse1 -bso1 -bb3 -mmt12 -sccWIN";
                if (!string.IsNullOrEmpty(archiveFile.CodePage))
                    command += $" -mcp={archiveFile.CodePage}";
                if (includeFilters != null)
                {
                    foreach (string filter in includeFilters)
                    {
                        command += $" -i!\"{ToFilterArgument(filter)}\"";
                    }
                }
                using (Process p = new Process())
                {
                    p.StartInfo = CreateStartInfo(command);
                    p.Start();
                    // The password is written only when one is known.
                    if (archiveFile.Password != null)
                        p.StandardInput.WriteLine(archiveFile.Password);
                    // Because -bse1 moves errors to standard output, the output reader handles
                    // progress, error reports and stopping. The task completes when both readers
                    // finish.
                    var errorTask = GetOutputOrErrorLines(p, false, updateProgressAction, reportErrorAction, stoppedProcessFunc);
                    await GetOutputOrErrorLines(p, true, updateProgressAction, reportErrorAction, stoppedProcessFunc);
                    await errorTask;
                }
            });
        }
    }

    /// <summary>
    /// Console texts printed by 7z, matched against output lines. WRONG_PASSWORD_WITH_ITEM (zip),
    /// WRONG_PASSWORD_IN_ENCRYPTED_ITEM (7z) and CRC_FAILED_WITH_ITEM are followed by the item path.
    /// </summary>
    public class SevenZipOutputText
    {
        public const string CANNOT_OPEN_SOME_AS_ARCHIVE = "Can't open as archive";
        public const string CANNOT_OPEN_AS_ARCHIVE = "Cannot open the file as archive";
        public const string CANNOT_OPEN_AS_TYPED_ARCHIVE = "Cannot open the file as ["; // "[zip] archive" when the name gives the type
        public const string WRONG_PASSWORD_TO_OPEN = "Cannot open encrypted archive. Wrong password?";
        public const string UNEXPECTED_END_OF_ARCHIVE = "Unexpected end of archive";
        public const string WRONG_PASSWORD_WITH_ITEM = "ERROR: Wrong password : ";
        public const string WRONG_PASSWORD_IN_ENCRYPTED_ITEM = " in encrypted file. Wrong password? : "; // after "Data Error" or "CRC Failed"
        public const string CRC_FAILED_WITH_ITEM = "ERROR: CRC Failed : ";
        public const string EVERYTHING_IS_OK = "Everything is Ok";
        public const string SUB_ITEMS_ERRORS = "Sub items Errors:";
    }
}
