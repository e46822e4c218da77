/*
 * Checks configuration loading and the tooth-numbering helpers, which share static state.
 * WriteConfiguration makes a temporary folder holding an empty program file and its config.
 * ConfigApp.CyvelixConfigurationFile is set before InitAppConfiguration, which then reads the
 * connection string and passes the file to ConnectionBase. Dent.DentNumerotationSystem is static,
 * so every test that switches it to Universel sets it back to FDI in a finally block, and
 * LoadParameters also resets it.
 */
using System.IO;
using Ixrozo.Cyvelix.Configuration;
using Ixrozo.Cyvelix.Data;
using Ixrozo.Cyvelix.Format;
using Xunit;

namespace Tests.IxrozoCyvelix
{
    /// <summary>
    /// Ixrozo.Cyvelix keeps its parameters in a SQL Server database, which this machine does not
    /// have: the configuration names a server on this machine that refuses the connection, so the
    /// parameters come back as their defaults, as they do in the application when the base is down.
    /// </summary>
    public class CyvelixConfigurationTests
    {
        private static string WriteConfiguration()
        {
            // A new folder on each call, so tests never share a configuration file.
            string dir = Path.Combine(Path.GetTempPath(), "cyvelix-config-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The configuration sits beside the program it configures.
            File.WriteAllBytes(Path.Combine(dir, "CyvelixNet.exe"), new byte[0]);
            string file = Path.Combine(dir, "CyvelixNet.exe.config");
            File.WriteAllText(file,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
                "<configuration>\n" +
                "  <connectionStrings>\n" +
                "    <add name=\"CyvelixNet\" connectionString=\"Data Source=127.0.0.1,1;Initial Catalog=Cyvelix;Integrated Security=False;User ID=cyvelix;Password=cyvelix;Connect Timeout=2\" providerName=\"System.Data.SqlClient\" />\n" +
                "  </connectionStrings>\n" +
                "</configuration>\n");
            return file;
        }

        [Fact]
        public void ApplicationConfigurationIsReadAndParametersFallBackToDefaults()
        {
            string file = WriteConfiguration();
            ConfigApp.CyvelixConfigurationFile = file;
            ConfigApp.InitAppConfiguration();

            Assert.NotNull(ConfigApp.configGlobal);
            Assert.Contains("Initial Catalog=Cyvelix", ConfigApp.configGlobal.ConnectionStrings.ConnectionStrings["CyvelixNet"].ConnectionString);
            Assert.Equal(file, ConnectionBase.DBConfigFile);

            // With the base unreachable, the default given as the last argument comes back, and
            // writing a parameter reports failure.
            Assert.Equal("37012", ParameterAccess.GetParamValue(Parameter.RangeParameter.Machine, "Communication", "APIRemotePort", "37012"));
            Assert.False(ParameterAccess.SetParam(Parameter.RangeParameter.Application, "Configuration", "ClassificationTooth", "2"));

            // Set to Universel first so the assertion below shows that LoadParameters, which still
            // returns true, put FDI back.
            Dent.DentNumerotationSystem = Dent.DentNumerotationSystems.Universel;
            Assert.True(ConfigApp.LoadParameters());
            Assert.Equal(Dent.DentNumerotationSystems.FDI, Dent.DentNumerotationSystem);
        }

        [Fact]
        public void TeethNumbersMapBetweenFdiAndUniversal()
        {
            Dent.DentNumerotationSystem = Dent.DentNumerotationSystems.Universel;
            try
            {
                // Ranges keep their '-', supernumerary teeth (9xx) become +50 or an "S" suffix.
                Assert.Equal(";8-1;E;T;58;ES;", Dent.CodeStringFromFDI("11-18;51;85;911;951"));
                Assert.Equal(";11-18;51;85;911;951;", Dent.CodeStringToFDI("8-1;E;T;58;ES"));
                // Letter codes are checked without regard to case, and U is not a valid code.
                Assert.True(Dent.CheckValue("es", true));
                Assert.False(Dent.CheckValue("U", true));
            }
            finally
            {
                Dent.DentNumerotationSystem = Dent.DentNumerotationSystems.FDI;
            }

            // A range expands into every tooth it covers, each between semicolons.
            Assert.Equal(";11;12;13;14;15;16;17;18;", Dent.FormatteListeDents("11-18"));
            Assert.True(Dent.CorrectFDITeethList(";11-18;911;"));
            // 19 is not an FDI tooth, so the whole list is rejected.
            Assert.False(Dent.CorrectFDITeethList(";11;19;"));
        }

        [Fact]
        public void SupernumeraryCodesTheConversionsProduceAreValid()
        {
            Dent.DentNumerotationSystem = Dent.DentNumerotationSystems.FDI;
            Assert.True(Dent.CheckValue("911", true));
            Dent.DentNumerotationSystem = Dent.DentNumerotationSystems.Universel;
            try
            {
                // CodeFromFDI("951") gives ES, as traced above, and CheckValue must accept it.
                Assert.True(Dent.CheckValue(Dent.CodeFromFDI("951"), true));
            }
            finally
            {
                Dent.DentNumerotationSystem = Dent.DentNumerotationSystems.FDI;
            }
        }

        [Fact]
        public void PatientTeethWithoutTheirRecordsAreTheFullSets()
        {
            ConfigApp.CyvelixConfigurationFile = WriteConfiguration();
            ConfigApp.InitAppConfiguration();

            // No birth date read: the milk teeth are kept with the permanent ones.
            Assert.Equal(";51;52;53;54;55;61;62;63;64;65;71;72;73;74;75;81;82;83;84;85;11;12;13;14;15;16;17;18;21;22;23;24;25;26;27;28;31;32;33;34;35;36;37;38;41;42;43;44;45;46;47;48;",
                DentManager.GetInitialDentPatient(12));
            Assert.Equal(";11;12;13;14;15;16;17;18;21;22;23;24;25;26;27;28;31;32;33;34;35;36;37;38;41;42;43;44;45;46;47;48;",
                DentManager.GetActualDentPatient(12));

            // An invalid list is not stored: after 11;19 the value reads back as an empty string.
            Context.Dents = "11-18";
            Assert.Equal("11-18", Context.Dents);
            Context.Dents = "11;19";
            Assert.Equal("", Context.Dents);
        }

        [Fact]
        public void VersionsAreNotComparedWithoutAnInstalledVersion()
        {
            Assert.True(string.IsNullOrEmpty(VersionManager.VersionCyvelix));
            // No installed version is read here, and IsVersionsCompatibles answers -2 in that
            // case.
            Assert.Equal(-2, VersionManager.IsVersionsCompatibles());
        }
    }
}
