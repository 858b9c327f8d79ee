using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Rollback_Changelist;
using Xunit;

namespace RollbackChangelist.Tests
{
    /// <summary>
    /// Runs the program's classes as frmMain joins them: CMConfig read from a CMConfig.xml of the
    /// test's own, handed to Engine, which calls the SCM server stand-in on a data file the test
    /// writes. One class, since the settings that Engine and the stand-in read are process-wide.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Fixture traced by the tests: a.txt is at version 3, b.txt at 2, c.txt has only an Add,
        /// and first.txt's one version is a check-in. CL3 holds only c.txt's Add, and CL4 belongs
        /// to bob.
        /// </summary>
        const string Server = @"<SCMServer address=""localhost"" port=""4900"">
  <User name=""admin"" password=""pw"" />
  <Branch mainline=""Main"" name=""Dev"">
    <File repository=""R"" name=""a.txt"">
      <Version number=""1"" action=""Add"" comment=""new"" />
      <Version number=""2"" action=""Check In"" comment=""edit"" />
      <Version number=""3"" action=""Check In"" comment=""edit again"" />
    </File>
    <File repository=""R"" name=""b.txt"">
      <Version number=""1"" action=""Add"" comment=""new"" />
      <Version number=""2"" action=""Check In"" comment=""edit"" />
    </File>
    <File repository=""R"" name=""c.txt"">
      <Version number=""1"" action=""Add"" comment=""new"" />
    </File>
    <File repository=""S"" name=""first.txt"">
      <Version number=""1"" action=""Check In"" comment=""new"" />
    </File>
    <Changelist name=""CL1"" user=""ann"" committed=""2026-11-01T10:00:00"">
      <File repository=""R"" name=""a.txt"" version=""2"" />
      <File repository=""R"" name=""b.txt"" version=""2"" />
    </Changelist>
    <Changelist name=""CL2"" user=""ann"" committed=""2026-11-02T10:00:00"">
      <File repository=""R"" name=""a.txt"" version=""3"" />
    </Changelist>
    <Changelist name=""CL3"" user=""ann"" committed=""2026-11-03T10:00:00"">
      <File repository=""R"" name=""c.txt"" version=""1"" />
    </Changelist>
    <Changelist name=""CL4"" user=""bob"" committed=""2026-11-04T10:00:00"">
      <File repository=""R"" name=""b.txt"" version=""2"" />
    </Changelist>
    <Changelist name=""CL5"" user=""ann"" committed=""2026-11-05T10:00:00"">
      <File repository=""S"" name=""first.txt"" version=""1"" />
      <File repository=""R"" name=""b.txt"" version=""2"" />
    </Changelist>
  </Branch>
</SCMServer>";

        /// <summary>
        /// A random folder under the temp path, so each instance gets its own data, config and log
        /// files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts from an unchanged copy of
        /// Server.
        /// </summary>
        public JobTests()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "server.xml"), Server);
            Environment.SetEnvironmentVariable("SCM_SERVER_DATA", Path.Combine(dir, "server.xml"));
            Environment.SetEnvironmentVariable("SSCM_USER", "ann");
            Environment.SetEnvironmentVariable("SSCM_BRANCH", "Dev");
            Environment.SetEnvironmentVariable("SSCM_MAINLINE", "Main");
        }

        public void Dispose()
        {
            // Deletes recursively, taking the data file the rollbacks rewrote and any log.
            Directory.Delete(dir, true);
        }

        CMConfig Config(string elements)
        {
            // Overwrites the previous config, so a test can build several configs in turn, each
            // replacing the last.
            File.WriteAllText(Path.Combine(dir, "CMConfig.xml"), "<CMConfig>" + elements + "</CMConfig>");
            CMConfig config = new CMConfig();
            config.SetPath(dir);
            return config;
        }

        Engine NewEngine(string password)
        {
            // The address and port match the root attributes of Server; only the password "pw"
            // matches the admin user there.
            return new Engine(Config("<SCMServerAddress>localhost</SCMServerAddress><SCMServerPort>4900</SCMServerPort>"
                + "<UserName>admin</UserName><Password>" + password + "</Password>"));
        }

        static DataRow Row(DataTable table, string changelist)
        {
            // Single throws when no row or more than one row has the name, so each lookup also
            // checks that the name is unique.
            return table.Rows.Cast<DataRow>().Single(r => (string)r[0] == changelist);
        }

        [Fact]
        public void Start_BuildsTheMainWindowWithItsGridsButtonsAndArt()
        {
            using (frmMain form = new frmMain())
            {
                Assert.Equal("Rollback Changelist", form.Text);
                Assert.NotNull(form.Icon);
                Assert.Equal(2, form.Controls.OfType<DataGridView>().Count());
                Button[] buttons = form.Controls.OfType<Button>().ToArray();
                Assert.NotNull(buttons.Single(b => b.Text == "Rollback").Image);
                Assert.Single(buttons, b => b.Text == "Close");
            }
        }

        [Fact]
        public void Settings_AreReadFromTheFile_AndAMissingElementReadsEmptyAndIsLogged()
        {
            CMConfig config = Config("<SCMServerAddress>host</SCMServerAddress><SCMServerPort>1</SCMServerPort>"
                + "<UserName>u</UserName><Password>p</Password>");
            Assert.True(config.Exists());
            Assert.Equal("host", config.getSSCMServerFromFile());
            Assert.Equal("1", config.getSSCMPortFromFile());
            Assert.Equal("u", config.getUserNameFromFile());
            Assert.Equal("p", config.getPasswordFromFile());

            Logger.SetPath(dir);
            // The config has no Password element, so the read gives an empty string and writes an
            // error line to the log in dir.
            Assert.Equal("", Config("<UserName>u</UserName>").getPasswordFromFile());
            Assert.Contains("Error retrieving", File.ReadAllText(Path.Combine(dir, "SSCMMigrate.log")));

            File.Delete(Path.Combine(dir, "CMConfig.xml"));
            // Exists checks the file again on each call, so the same config object now reports
            // false.
            Assert.False(config.Exists());
        }

        [Fact]
        public void List_GivesTheUsersChangelistsWithCheckIns_AndFlagsNewerVersions()
        {
            DataTable lists = NewEngine("pw").GetChangeslists();

            Assert.Equal(new[] { "Changelist Name", "Username", "Date Committed", "Version Mismatch", "Rolled Back" },
                lists.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // CL3 is left out because c.txt's version 1 is an Add, and CL4 because its user is
            // bob.
            Assert.Equal(new[] { "CL1", "CL2", "CL5" }, lists.Rows.Cast<DataRow>().Select(r => (string)r[0]));
            Assert.Equal("ann", Row(lists, "CL1")[1]);
            // CL1 holds a.txt at version 2 while its latest is 3, so it is flagged; CL2's a.txt at
            // 3 is already the latest.
            Assert.Equal("true", Row(lists, "CL1")[3]);
            Assert.Equal("false", Row(lists, "CL2")[3]);
            Assert.Equal(DBNull.Value, Row(lists, "CL1")[4]);
        }

        [Fact]
        public void Files_GivesOnlyThatChangelistsCheckIns_WithVersionAndCurrentVersion()
        {
            Engine engine = NewEngine("pw");
            // The list is loaded before GetFiles is called.
            engine.GetChangeslists();

            DataTable files = engine.GetFiles("CL1");

            Assert.Equal(2, files.Rows.Count);
            // Columns are repository, name, action, changelist version, current version and
            // mismatch; rows follow the order of the changelist's File elements.
            Assert.Equal(new object[] { "R", "a.txt", "Check In", "2", "3", "true" }, files.Rows[0].ItemArray);
            Assert.Equal(new object[] { "R", "b.txt", "Check In", "2", "2", "false" }, files.Rows[1].ItemArray);
        }

        [Fact]
        public void Rollback_ChecksInTheEarlierVersions_AndTheNextListShowsItRolledBack()
        {
            Engine engine = NewEngine("pw");
            engine.GetChangeslists();

            // An empty string means every file rolled back without error.
            Assert.Equal("", engine.RollBack("CL1"));

            Engine restarted = NewEngine("pw");
            DataTable lists = restarted.GetChangeslists();
            Assert.Equal("Yes", Row(lists, "CL1")[4]);
            Assert.Equal("true", Row(lists, "CL1")[3]);
            Assert.Equal(DBNull.Value, Row(lists, "CL2")[4]);
            DataTable files = restarted.GetFiles("CL1");
            Assert.Equal("4", files.Rows[0][4]);
            Assert.Equal("3", files.Rows[1][4]);
        }

        [Fact]
        public void Rollback_ReportsASignInFailure_AndAFailedFileWhileTheOthersStillRollBack()
        {
            // Connect fails because "wrong" is not admin's password, and that is reported before
            // any file is touched.
            Assert.Equal("There was a problem logging in.", NewEngine("wrong").RollBack("CL1"));

            Engine engine = NewEngine("pw");
            engine.GetChangeslists();
            // CL5 holds first.txt and b.txt, and the whole call reports one error.
            Assert.Equal("Error while attempting rollback", engine.RollBack("CL5"));

            Engine restarted = NewEngine("pw");
            restarted.GetChangeslists();
            DataTable files = restarted.GetFiles("CL5");
            // first.txt stays at version 1 while b.txt, the second row, goes from 2 to 3, so the
            // failed file does not stop the other.
            Assert.Equal("1", files.Rows[0][4]);
            Assert.Equal("3", files.Rows[1][4]);
        }

        [Fact]
        public void Log_WriteLineAndWriteAppendToTheFileInTheFolderGiven()
        {
            Logger.SetPath(dir);
            Logger.WriteLine("one");
            Logger.Write("two");
            Logger.Write("three");

            // WriteLine ends its text with a newline and Write does not, so the two Write calls
            // join on one line.
            Assert.Equal("one" + Environment.NewLine + "twothree", File.ReadAllText(Path.Combine(dir, "SSCMMigrate.log")));
        }
    }
}
