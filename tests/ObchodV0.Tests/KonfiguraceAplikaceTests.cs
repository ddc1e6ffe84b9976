/*
 * Checks that KonfiguraceAplikace builds its database connection string from a settings file it
 * finds under XDG_CONFIG_HOME. The first pass uses the project's sample file and expects Windows
 * authentication; the second pass overwrites that file with six lines and expects a SQL login.
 */
using System;
using System.IO;
using ObchodV0.UI;
using Xunit;

namespace ObchodV0.Tests
{
    /// <summary>
    /// Konfigurace, ze ktere pokladna (PokladnaCZ) sestavuje pripojeni k databazi.
    /// </summary>
    public class KonfiguraceAplikaceTests
    {
        [Fact]
        public void ConnectionStringProPrihlaseniWindowsISqlLogin()
        {
            // A fresh GUID-named folder means File.Copy below never meets an existing target.
            string slozka = Path.Combine(Path.GetTempPath(), "obchod-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(slozka);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", slozka + "/");
            // Under mono, backslashes are not separators, so this names a single file, with
            // backslashes in its name, directly inside slozka.
            string soubor = Path.Combine(slozka, @"\Microsoft C\aksuifak48664455.sys");
            // Climbs five directories from the test output to reach the sample file in the
            // ObchodV0 project.
            string ukazka = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..",
                "ObchodV0", "dataAplikace", "aksuifak48664455.sys");

            File.Copy(ukazka, soubor);
            KonfiguraceAplikace.inicializujKonfiguraci();
            Assert.Equal(@"Data Source=localhost\DBSERVERLEM;Initial Catalog=ov00;Integrated Security=True",
                KonfiguraceAplikace.connectionStringToDatabase);

            // Overwriting the file and initialising again proves the static value is rebuilt on
            // each call, not kept from the first.
            File.WriteAllLines(soubor, new[] { "A", "server", "instance", "db", "user", "password" });
            KonfiguraceAplikace.inicializujKonfiguraci();
            Assert.Equal(@"Data Source=server\instance;Initial Catalog=db;User ID=user;Password=password;",
                KonfiguraceAplikace.connectionStringToDatabase);
        }
    }
}
