/*
 * Returns true when the OS major version is above 6, such as 10.0, and false for 6.x.
 */
using System;

namespace ZenveTor.Utils
{
    public class EnvironmentHelper
    {
        public static bool IsUWPEnvironment
        {
            get
            {
                return Environment.OSVersion.Version.Major > 6;
            }
        }
    }
}
