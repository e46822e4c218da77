/*
 * Checks that a live ConfigurationFileRouter makes LogSettingsManager read its settings from the
 * given component config file, and that after disposal a reload falls back to the default level.
 * It also checks that a missing file is refused when the router is built.
 */
using System;
using System.IO;
using CalbeVo.Application;
using CalbeVo.Diagnostic;
using Xunit;

namespace Tests.CalbeVoTests
{
    public class ConfigurationFileRouterTests
    {
        [Fact]
        public void The_log_level_comes_from_the_component_file_while_routed()
        {
            var file = Path.Combine(Path.GetTempPath(), "component-" + Guid.NewGuid().ToString("N") + ".dll.config");
            File.WriteAllText(file,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><configSections>" +
                "<section name=\"logSettings\" type=\"CalbeVo.Diagnostic.LogSettings, CalbeVo\" />" +
                "</configSections><logSettings level=\"ERROR\" /></configuration>");
            try
            {
                using (var router = new ConfigurationFileRouter(file))
                {
                    // The settings are only read again on Reload. Without this call the level from
                    // before the router would remain.
                    LogSettingsManager.Reload();
                    Assert.Equal(file, router.NewConfigurationFile);
                    Assert.Equal(ELogLevel.ERROR, LogSettingsManager.Settings.Level);
                }
                LogSettingsManager.Reload();
                // Once the router is disposed, a fresh reload gives INFO. The test takes that as
                // the level outside the component file.
                Assert.Equal(ELogLevel.INFO, LogSettingsManager.Settings.Level);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void A_missing_component_file_is_refused()
        {
            // The check happens in the constructor, so no router is ever created for a missing
            // file.
            Assert.Throws<FileNotFoundException>(() => new ConfigurationFileRouter(Path.Combine(Path.GetTempPath(), "absent.dll.config")));
        }
    }
}
