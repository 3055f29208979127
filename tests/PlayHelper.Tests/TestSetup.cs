using System.Runtime.CompilerServices;

// The app keeps its state in statics (VarsWin, AppConfig), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlayHelper.Tests
{
    internal static class TestSetup
    {
        /// <summary>
        /// Points the app's data folder (ApplicationData, read once by VarsWin) at a fresh temp
        /// folder before any test touches it, and gives AppConfig a file of its own.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            var dir = Directory.CreateTempSubdirectory("playhelper-tests-").FullName;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            EVRINO.PlayHelper.Datas.Prefs.AppConfigWin_Helpers.ConfigPath = Path.Combine(dir, "EVRINO.Config");
        }
    }
}
