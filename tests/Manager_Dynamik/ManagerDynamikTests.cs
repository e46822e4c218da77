/*
 * Integration tests that run ManagerActu, UrlManager, PathManager and PosteManager against the
 * server supplied by the shared WebApiCollection fixture. Each test instance points the static
 * local data path at a fresh temporary folder. It also clears ManagerActu's static lists and sets
 * the DynamikHote registry value to the server's address, so every test starts with no cached
 * news. Dispose puts back the registry values and the data path, then deletes the folder. The
 * tests build a Requeteur over a UrlManager and check news filtering, URL shapes and post
 * creation, including what comes back on failures and unknown posts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalbeVo;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Manager_Dynamik;
using Microsoft.Win32;
using PeltaTro.DynamikActu;
using PeltaTro.Sauron;
using Tests.CyvelixWebApiClient;
using Xunit;

namespace Tests.ManagerDynamik
{
    /// <summary>
    /// The news, post and path managers joined as the program joins them, against the web API
    /// stand-in named by the Cyvelix setting "DynamikHote".
    /// </summary>
    [Collection(WebApiCollection.Name)]
    public class ManagerDynamikTests : IDisposable
    {
        /// <summary>
        /// Registry path written directly by the third test for the Prg value; Setting does not
        /// track it, so Dispose does not restore it and that test restores it in its own finally
        /// block.
        /// </summary>
        private const string PathManagerKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Cyvelix\Cyvelix";

        private readonly WebApiStandIn _server;
        private readonly ILogManager _log = new ConsoleLogManager();
        /// <summary>
        /// Made unique per test instance with a dash-free GUID, so runs do not share a folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "h8-dynamik-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the path before the
        /// constructor overwrites it, letting Dispose put it back.
        /// </summary>
        private readonly string _savedLocalData = PathManager.PathDirectoryLocalData;
        /// <summary>
        /// Original value of each registry name changed through Setting, null meaning it did not
        /// exist; Dispose sets back or deletes each one from here.
        /// </summary>
        private readonly Dictionary<string, object> _savedSettings = new Dictionary<string, object>();

        public ManagerDynamikTests(WebApiStandIn server)
        {
            _server = server;
            Directory.CreateDirectory(_folder);
            PathManager.PathDirectoryLocalData = Path.Combine(_folder, "datas") + Path.DirectorySeparatorChar;
            // These lists are static and shared by every ManagerActu, so they are reset here to
            // keep one test's news from reaching the next.
            ManagerActu.ListContenu = null;
            ManagerActu.listeDynamikActuLocal = null;
            // UrlManager builds its URLs from this value; the second test expects every URL to
            // start with the server's address.
            Setting("DynamikHote", _server.Uri.AbsoluteUri);
        }

        /// <summary>
        /// Sets a value of the Cyvelix registry key, restored when the test ends.
        /// </summary>
        private void Setting(string name, string value)
        {
            var key = @"HKEY_LOCAL_MACHINE\" + Juliew.Registries.KRoot;
            // Only the first original is kept, so calling Setting twice for one name, as the third
            // test does, still restores the value from before the test.
            if (!_savedSettings.ContainsKey(name))
                _savedSettings[name] = Registry.GetValue(key, name, null);
            Registry.SetValue(key, name, value);
        }

        public void Dispose()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(Juliew.Registries.KRoot, true))
            {
                foreach (var saved in _savedSettings)
                {
                    // A value absent before the test is deleted rather than written as null;
                    // passing false keeps DeleteValue from throwing if it is already gone, and
                    // key? skips a missing subkey.
                    if (saved.Value == null)
                        key?.DeleteValue(saved.Key, false);
                    else
                        key?.SetValue(saved.Key, saved.Value);
                }
            }
            PathManager.PathDirectoryLocalData = _savedLocalData;
            // The recursive delete also removes the prg folder the third test creates inside this
            // one.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Builds a new Requeteur whose proxy configuration targets the server, sharing the
        /// UrlManager passed in so both read the same setting.
        /// </summary>
        private Requeteur Requeteur(UrlManager urls)
            => new Requeteur(_log, new OblaDorProxyConfiguration { Uri = _server.Uri }, new RestClient(), urls);

        [Fact]
        public async Task News_of_a_post_keep_the_active_ones_and_count_those_not_kept_locally()
        {
            var urls = new UrlManager(_log);
            var requeteur = Requeteur(urls);
            var poste = await requeteur.CreatePosteInfoAsync(new PosteInfo { nomPoste = "POSTE-1", IsActif = true, licenceNum = 1, UpdatedAt = DateTime.Now });
            Assert.True(poste.id > 0);

            var manager = new ManagerActu(_log, requeteur, new PathManager(_log));
            Assert.True(await manager.GetContenuWebDynamik(poste.id));
            // The test expects only ids 1 and 3, the active news for this post, to be kept out of
            // what the server holds.
            Assert.Equal(new[] { 1, 3 }, ManagerActu.ListContenu.Select(a => a.Id).OrderBy(i => i));

            // The first news read is kept on the post; only the other one is still new.
            var read = new DynamikActuLocal(ManagerActu.ListContenu.First(a => a.Id == 1)) { IdPoste = poste.id, ListPosteId = new List<string>() };
            // Recording news 1 as read for the post is what makes NewsManager count one read news
            // and the local list hold only that id.
            manager.AjouterLocalDynamikActu(read, poste.id);
            Assert.Equal(1, new NewsManager(_log).GetCountNewsRead());
            Assert.Equal(new[] { 1 }, manager.GetListDynamikLocalActu(poste.id).Select(a => a.Id));

            // A post the server does not know: the server answers an error and the news stay.
            Assert.False(await manager.GetContenuWebDynamik(poste.id + 1000));
            // A failed fetch returns false and leaves the two news loaded earlier in the static
            // list.
            Assert.Equal(2, ManagerActu.ListContenu.Count);
        }

        [Fact]
        public void Urls_follow_the_setting_and_the_local_data_folder_is_created()
        {
            var urls = new UrlManager(_log);
            var host = _server.Uri.AbsoluteUri.TrimEnd('/');
            Assert.Equal(new Uri(host + "/api/DynamikActusApi?IdPoste="), urls.GetUrlDynamik());
            Assert.Equal(new Uri(host + "/api/PosteInfo"), urls.GetUrlPosteInfo());
            Assert.Equal(new Uri(host + "/api/DynamikActuPostsApi"), urls.GetUrlDynamikActuPost());

            Assert.True(new PathManager(_log).CreateDirectory());
            Assert.True(Directory.Exists(PathManager.PathDirectoryLocalData));
        }

        [Fact]
        public async Task Post_is_created_then_updated_and_an_unknown_post_gives_0()
        {
            // The program folder (read by PathManager) holds the JWVer.dll whose version is sent.
            var prg = Path.Combine(_folder, "prg");
            Directory.CreateDirectory(prg);
            // PosteManager's own assembly is copied under that name so that a file with a readable
            // version exists in the program folder.
            File.Copy(typeof(PosteManager).Assembly.Location, Path.Combine(prg, "JWVer.dll"));
            // The previous Prg value is kept so the finally block can set it back, or delete it
            // when it was absent.
            var savedPrg = Registry.GetValue(PathManagerKey, "Prg", null);
            Registry.SetValue(PathManagerKey, "Prg", prg + Path.DirectorySeparatorChar);
            try
            {
                var urls = new UrlManager(_log);
                var requeteur = Requeteur(urls);
                var postes = new PosteManager(_log, new CabinetManager(_log, urls), requeteur, new PathManager(_log));

                var created = await postes.CreatePosteAsync();
                // The stand-in hands out no licence, so the cabinet falls back to 1.
                Assert.Equal(1, created.licenceNum);
                Assert.Equal(Environment.MachineName, created.nomPoste);

                var id = await postes.InitPoste(0);
                // InitPoste(0) creates a further post, so its id is above the one created just
                // before.
                Assert.True(id > created.id);
                Assert.Equal(id, await postes.InitPoste(id));
                // An id the server does not know gives 0, unlike the unreachable server below.
                Assert.Equal(0, await postes.InitPoste(id + 1000));
                // A server that cannot be reached keeps the known post instead of giving 0.
                Setting("DynamikHote", "http://127.0.0.1:1/");
                Assert.Equal(id, await postes.InitPoste(id));
            }
            finally
            {
                if (savedPrg == null)
                    Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Cyvelix\Cyvelix", true)?.DeleteValue("Prg", false);
                else
                    Registry.SetValue(PathManagerKey, "Prg", savedPrg);
            }
        }
    }
}
