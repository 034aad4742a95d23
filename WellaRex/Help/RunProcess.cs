/*
 * Runs the ffmpeg.exe found in the application folder as a hidden child process. RunFFmpegProcess
 * executes a caller-supplied argument string. It turns each progress line ffmpeg writes to
 * standard error into a TimeSpan, passes it to the static Action callback, and judges success by
 * whether the output file exists afterwards. GetVideoInfo runs ffmpeg with only an input file and
 * reads the duration and overall bitrate from the text it prints. It returns false and zeros when
 * any step fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace WellaRex.Help
{
    public class RunProcess
    {
        /// <summary>
        /// Progress callback shared by all calls; it receives the position ffmpeg last reported.
        /// </summary>
        public static Action<TimeSpan> Action;
        public static bool RunFFmpegProcess(string Parameters,string outPath)
        {
            try
            {
                string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffmpeg.exe");
                if (File.Exists(fileName))
                {

                    ProcessStartInfo startInfo = new ProcessStartInfo(fileName);
                    startInfo.UseShellExecute = false;
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    startInfo.CreateNoWindow = true;
                    startInfo.RedirectStandardOutput = true;
                    startInfo.RedirectStandardInput = true;
                    startInfo.RedirectStandardError = true;

                    Process process = new Process();
                    startInfo.Arguments = Parameters;
                    process.ErrorDataReceived += Output;
                    process.StartInfo = startInfo;
                    process.Start();

                    process.BeginErrorReadLine();
                    // Blocks the calling thread until ffmpeg exits; error lines keep arriving on a
                    // thread-pool thread in the meantime, so Action runs off the caller's thread.
                    process.WaitForExit();
                    process.Close();
                    process.Dispose();
                    // The exit code is not checked; success is judged only by whether outPath
                    // exists.
                    return File.Exists(outPath);
                }

            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        private static void Output(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Data))
            {
                if (e.Data.Contains("frame") && e.Data.Contains("time="))
                {
                    // Example: from "frame=  120 fps=30 size=512kB time=00:00:04.00
                    // bitrate=1048.6kbits/s" the split keeps the text after the first "time=". The
                    // loop stops at the next space, leaving "00:00:04.00", and TryParse gives 4
                    // seconds. Text that fails to parse is dropped.
                    string str1 = e.Data.Split(new string[] { "time=" }, 2, StringSplitOptions.RemoveEmptyEntries)[1];
                    StringBuilder tempTime = new StringBuilder();
                    foreach (char item in str1)
                    {
                        if (item == ' ') break;
                        tempTime.Append(item);
                    }
                    if (TimeSpan.TryParse(tempTime.ToString(), out TimeSpan timeSpan))
                    {
                        Action.Invoke(timeSpan);
                    }
                }
            }
        }

        //获取Video
        public static Tuple<bool, TimeSpan, int> GetVideoInfo(string sourceFile)
        {

            try
            {
                string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffmpeg.exe");
                using (Process process = new Process())
                {
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.StartInfo.FileName = fileName;
                    process.StartInfo.Arguments = "-i \"" + sourceFile + "\"";
                     
                    process.Start();
                    StreamReader reader = process.StandardError;
                    // All of standard error is read before WaitForExit, so the child cannot stall
                    // on a full pipe.
                    string fileInfo = reader.ReadToEnd();
                    process.WaitForExit(); 
                    //截取时长
                    string timeStr = fileInfo.Substring(fileInfo.IndexOf("Duration: ") + ("Duration: ").Length, ("00:00:00").Length);
                    // The bitrate is the text after the first "bitrate:" up to "kb/s"; for example
                    // " 1200 " parses as 1200. A missing marker or non-numeric text throws and
                    // ends in the catch.
                    string temp = fileInfo.Remove(0, fileInfo.IndexOf("bitrate:") + ("bitrate:").Length);
                    int videoBitrate = int.Parse(temp.Substring(0, temp.IndexOf("kb/s")));
                    // The duration came from the 8 characters after "Duration: ", so "Duration:
                    // 00:01:30.50" yields "00:01:30", which gives 1 minute 30 seconds with the
                    // fraction dropped.
                    string[] tempArr = timeStr.Split(':');
                    int hour = int.Parse(tempArr[0]);
                    int minute = int.Parse(tempArr[1]);
                    int second = int.Parse(tempArr[2]);
                    TimeSpan videoTime = new TimeSpan(hour, minute, second);//这里得到视频总时长，类型是TimeSpan
                    return new Tuple<bool, TimeSpan,int>(true, videoTime,videoBitrate);
                }
            }
            catch (Exception)
            {
                return new Tuple<bool, TimeSpan,int>(false, new TimeSpan(0), 0);
            }
             
        }
    }
}
