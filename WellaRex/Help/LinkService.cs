/*
 * Opens a URL with the Windows Runtime launcher and returns true without awaiting the launch
 * result; it returns false off Windows or when the text is not an absolute URI.
 */
using System;
using System.Runtime.InteropServices;

namespace WellaRex.Help
{
    public class LinkService
    {
        public bool Link(string url)
        {
            try
            {
                //打开系统默认浏览器链接
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    Windows.System.Launcher.LaunchUriAsync(new Uri(url));
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
