/*
 * Registers a sparse MSIX package whose external location is the application's own folder, so the
 * unpackaged executable can run with package identity and take part in the Windows shell. The
 * public RegisterSparsePackage acts only when the process has no identity and the package file
 * exists. It hands off to the private overload, which installs through PackageManager, and on
 * success it tells the shell that associations changed. RemoveSparsePackage uninstalls by full
 * name. Both install and removal wait on a ManualResetEvent that the operation's Completed handler
 * sets, so the calling thread stalls for the whole deployment.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Management.Deployment;
using Windows.Storage;
using TorlaVex.Analysis;

namespace WellaRex.Shell
{
    /// <summary>
    /// https://github.com/microsoft/WindowsAppSDK-Samples/tree/main/SamplesLegacy/WindowsAppRuntimeMsix/CS/WindowsAppRuntimeMsix
    /// </summary>
    public class RegisterPackage
    {

        /// <summary>
        /// The shell event that reports changed file-type associations. It is paired with
        /// SHCNF_FLUSH, which makes SHChangeNotify return only after the notification has been
        /// delivered.
        /// </summary>
        private const int SHCNE_ASSOCCHANGED = 0x08000000;
        private const int SHCNF_FLUSH = 0x1000;

        [DllImport("shell32.dll")]
        private static extern int SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

        public static void RegisterSparsePackage(string[] cmdArgs, string packFullName,string sparsePkgPath)
        {
            if (!ExecutionMode.IsRunningWithIdentity())
            {
                // The application's base directory becomes the external location given to the
                // installer.
                var externalLocation = AppDomain.CurrentDomain.BaseDirectory;
                // Path.Combine returns sparsePkgPath unchanged when it is absolute and otherwise
                // resolves it under the base directory.
                if (File.Exists(Path.Combine(externalLocation, sparsePkgPath)) && RegisterSparsePackage(externalLocation, Path.Combine(externalLocation, sparsePkgPath), packFullName))
                {
                    // The shell is refreshed only after a fresh registration completes. An
                    // already-present package, an error or a cancellation skips the refresh.
                    SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSH, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// 激活处理
        /// </summary>
        private static void HandleLaunch(LaunchActivatedEventArgs args)
        {
            // Routes Debug output to the console and flushes it after every write.
            Trace.Listeners.Add(new TextWriterTraceListener(Console.Out));
            Debug.AutoFlush = true;
        }


        /// <summary>
        /// Returns true only when the package was absent and deployment reached Completed. A
        /// present package, an error, a cancellation or any exception all yield false.
        /// </summary>
        private static bool RegisterSparsePackage(string externalLocation, string sparsePkgPath,string packFullName)
        {
            bool HadRegisteredPackage = false;
            try
            {
                var packageManager = new PackageManager();

                // Looks the package up by its full name. A non-null result means it is already
                // registered, so nothing is installed.
                var existPackage = packageManager.FindPackageForUser(String.Empty, packFullName);

                // 未有launch app时及引用安装
                if (existPackage == null)
                {
                    // UWP Path must by URN file.
                    var uriExternalLocation = new Uri(externalLocation);
                    var uriSparseArg8 = new Uri(sparsePkgPath);

                    Console.WriteLine("exe Location {0}", externalLocation);
                    Console.WriteLine("msix Address {0}", sparsePkgPath);
                    Console.WriteLine("  exe Uri {0}", uriExternalLocation);
                    Console.WriteLine("  msix Uri {0}", uriSparseArg8);

                    var addPackageOptions = new AddPackageOptions();
                    addPackageOptions.ExternalLocationUri = uriExternalLocation;

                    var deploymentOperation = packageManager.AddPackageByUriAsync(uriSparseArg8, addPackageOptions);
                    // The event starts unsignalled and is set only by the Completed handler. That
                    // handler is what lets WaitOne below return.
                    ManualResetEvent opCompletedEvent = new ManualResetEvent(false);

                    deploymentOperation.Completed = new AsyncOperationWithProgressCompletedHandler<
                DeploymentResult, DeploymentProgress>(
            (depProgress, status) =>
            {
                opCompletedEvent.Set();
            });

                    Console.WriteLine("Installing package {0}",
                        sparsePkgPath);
                    // Blocks until deployment finishes, so the Status checked next is final.
                    opCompletedEvent.WaitOne();
                    opCompletedEvent.Dispose();

                    if (deploymentOperation.Status ==
                            AsyncStatus.Error)
                    {
                            // A failed deployment is reported with its ErrorText through
                            // AnalysisManager, and the method still returns false.
                            AnalysisManager.ReportFormalException(new Exception(deploymentOperation.GetResults().ErrorText));
                    }
                    else if (deploymentOperation.Status ==
                        AsyncStatus.Canceled)
                    {
                    }
                    else if (deploymentOperation.Status ==
                        AsyncStatus.Completed)
                    {
                        HadRegisteredPackage = true;
                    }
                }
                else
                {
                    HadRegisteredPackage = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown during lookup or install is logged to the console instead
                // of propagating. The flag is still false at this point.
                Console.WriteLine(
                    "AddPackageSample failed, error message: {0}",
                    ex.Message);
                Console.WriteLine("Full Stacktrace: {0}", ex.ToString());
                return HadRegisteredPackage;
            }
            return HadRegisteredPackage;
        }

        /// <summary>
        /// Blocks until removal finishes. The result status is not inspected, and exceptions thrown
        /// by PackageManager reach the caller.
        /// </summary>
        public static void RemoveSparsePackage(string packFullName)
        {
            
            var packageManager = new PackageManager();

            var deploymentOperation = packageManager.RemovePackageAsync(
                packFullName);
            ManualResetEvent opCompletedEvent = new ManualResetEvent(false);

            deploymentOperation.Completed = new AsyncOperationWithProgressCompletedHandler<
        DeploymentResult, DeploymentProgress>(
    (depProgress, status) =>
    {
        opCompletedEvent.Set();
    });

            opCompletedEvent.WaitOne();
            opCompletedEvent.Dispose();
        }
    }
}
