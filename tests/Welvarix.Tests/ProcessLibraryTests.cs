/*
 * Tests ProcessLibrary, which starts, checks and ends a host program chosen by a settings key. The
 * first test needs the host named by the UGVersion setting to be installed and leaves it ended.
 * The HostPrograms collection keeps xUnit from running these tests alongside others in that
 * collection.
 */
using System.Diagnostics;
using Welvarix.BizBase.Simulation.DriverParameter;
using Welvarix.BizBase.Simulation.DriverProcess;
using Xunit;

namespace Welvarix.Tests
{
    [Collection("HostPrograms")]
    public class ProcessLibraryTests
    {
        [Fact]
        public void StartsChecksAndEndsTheConfiguredHost()
        {
            ProcessLibrary library = new ProcessLibrary();
            // The UGVersion setting becomes SoftWareVersion, which StartProcess uses to choose the
            // program to launch.
            BaseDriverParameter para = new BaseDriverParameter() { SoftWareVersion = library.GetSettingValue("UGVersion") };

            Assert.True(library.StartProcess(para));
            // StartProcess fills in IsNewStart and ProcessName on the same parameter object.
            Assert.True(para.IsNewStart);
            Assert.Equal("ugraf", para.ProcessName);
            Assert.True(library.CheckProcess("ugraf"));

            // The running hosts are captured before ending them so the test can wait up to five
            // seconds for each to exit; without the wait, CheckProcess could still see them.
            Process[] hosts = Process.GetProcessesByName("ugraf");
            Assert.True(library.EndProcess("ugraf"));
            foreach (Process host in hosts)
                host.WaitForExit(5000);
            Assert.False(library.CheckProcess("ugraf"));
        }

        [Fact]
        public void UnknownVersionIsNotStarted()
        {
            ProcessLibrary library = new ProcessLibrary();

            // For an unknown key, StartProcess returns false, KeyExists is false and
            // GetSettingValue gives an empty string instead of null.
            Assert.False(library.StartProcess(new BaseDriverParameter() { SoftWareVersion = "none" }));
            Assert.False(library.KeyExists("none"));
            Assert.Equal("", library.GetSettingValue("none"));
        }
    }
}
