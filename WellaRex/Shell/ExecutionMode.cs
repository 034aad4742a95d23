/*
 * Whether the process runs with package identity (packaged, or through a registered sparse
 * package). GetCurrentPackageFullName reports APPMODEL_ERROR_NO_PACKAGE when it has none.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace WellaRex.Shell
{
    internal static class ExecutionMode
    {
        private const int APPMODEL_ERROR_NO_PACKAGE = 15700;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetCurrentPackageFullName(ref int packageFullNameLength, StringBuilder packageFullName);

        public static bool IsRunningWithIdentity()
        {
            int length = 0;
            return GetCurrentPackageFullName(ref length, null) != APPMODEL_ERROR_NO_PACKAGE;
        }
    }
}
