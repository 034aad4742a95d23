/*
 * Whether the program runs where the Microsoft Store (UWP) offers apply, as the event-report
 * library decides it. EnvironmentPlatform is the name older views use for the publish platform
 * that AppInfo.Current.Platform returns.
 */
global using EnvironmentPlatform = Torlavex.Models.App.PublishPlatform;

namespace WellaRex.UpgradeVersion.Tool
{
    public class EnvironmentHelper
    {
        public static bool IsUWPEnvironment => ZenveTor.Utils.EnvironmentHelper.IsUWPEnvironment;
    }
}
