/*
 * Checks RegisterOperate's browser-emulation values and its IE version lookup by reading the
 * registry keys directly after each call.
 */
using Microsoft.Win32;
using Xunit;

namespace dalretix.Tests
{
    // The FEATURE_BROWSER_EMULATION values, on Mono's own registry.
    public class RegisterOperateTests
    {
        private const string Emulation = "Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION";

        [Fact]
        public void SetFindModify_KeepDWordValues_AndSeleIEVersionReadsTheFirstDigit()
        {
            string name = "dalretix.Tests.exe";
            RegisterOperate.SetRegEditData(name, "11001");
            // IsExist answers only for the given value name, so a name that was never set is
            // reported absent.
            Assert.True(RegisterOperate.IsExist(name));
            Assert.False(RegisterOperate.IsExist("other.exe"));
            RegisterOperate.ModifyRegEditData(name, "9000");
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Emulation))
            {
                // The string "9000" must be stored as a DWord that holds the number 9000.
                Assert.Equal(RegistryValueKind.DWord, key.GetValueKind(name));
                Assert.Equal(9000, key.GetValue(name));
            }

            // Opened by the same name that SeleIEVersion uses, so both share Mono's handle of the key.
            using (RegistryKey ie = Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\Internet Explorer\\"))
            {
                // With no Version value, SeleIEVersion falls back to 6. With "9.11" it takes only
                // the first digit, giving 9 rather than 11. The value is removed again afterwards.
                ie.DeleteValue("Version", false);
                Assert.Equal(6, RegisterOperate.SeleIEVersion());
                ie.SetValue("Version", "9.11");
                Assert.Equal(9, RegisterOperate.SeleIEVersion());
                ie.DeleteValue("Version");
            }
        }
    }
}
