using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AgendaLib;
using AgendaLib.Helpers;
using AgendaLib.Models;
using AgendaLib.ViewModels;
using CaldelixNetLib.Interop;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using JCFrameworkUILib.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using Tests.CaldelixNetLib;
using Tests.CyvelixWebApiClient;
using Xunit;

namespace Tests.AgendaLibTests
{
    /// <summary>
    /// The online agenda accounts as the sign-in and the accounts window run them (the wizard's
    /// view model holds a WPF validation rule, so it does not run here): through the connection
    /// details manager and the accounts view model, against the sign-in and account stand-in on
    /// 127.0.0.1,
    /// with the cabinet details file (cabdetai.dat) in a fresh data
    /// folder named by the registry.
    /// </summary>
    [Collection("Btrieve")]
    public class AgendaAccountsTests : IClassFixture<WebApiStandIn>, IDisposable
    {
        /// <summary>
        /// The HKLM key whose Datas value names the data folder; the constructor points it at
        /// _datas and Dispose puts the old value back.
        /// </summary>
        private const string DataKey = @"SOFTWARE\Cyvelix\Cyvelix";
        private readonly string _datas;
        /// <summary>
        /// The Datas value found before the test, or null when there was none, in which case
        /// Dispose deletes the value instead of writing it back.
        /// </summary>
        private readonly object _previousDatas;
        private readonly string _licence = new Random().Next(10000, 99999).ToString();
        /// <summary>
        /// Every collected message; each read and write takes a lock on this list, since the view
        /// model may send from another thread while WaitFor polls.
        /// </summary>
        private readonly List<object> _received = new List<object>();

        public AgendaAccountsTests(WebApiStandIn standIn)
        {
            Constants.BASE_URI_AUTH = Constants.BASE_URI_MYCAB = standIn.Uri.AbsoluteUri;

            _datas = BtrieveFiles.NewFolder();
            // A single unique key segment on CabinetDetailsId; the file exists before the registry
            // names its folder.
            var details = BtrieveFiles.Segment<InteropBtrieve.caldelixCabinetDetails>("CabinetDetailsId", 4, 1, BtrieveFiles.Unique);
            BtrieveFiles.Create<InteropBtrieve.caldelixCabinetDetails>(Path.Combine(_datas, "cabdetai.dat"), new[] { details });
            // CreateSubKey opens the key when it already exists; writing under HKLM needs the
            // rights to do so.
            using (var key = Registry.LocalMachine.CreateSubKey(DataKey))
            {
                _previousDatas = key.GetValue("Datas");
                key.SetValue("Datas", _datas);
            }

            // Each of the three message types is registered under each of these four tokens, so
            // anything the view model sends on them lands in _received.
            foreach (var target in new[] { WindowMessageTarget.CREATE_ACCOUNT.ToString(), WindowMessageTarget.CONNEXION_WINDOW.ToString(), AccountManagerViewModel.EDIT_ACCOUNT, AccountManagerViewModel.ACCOUNT_MANAGER })
            {
                Messenger.Default.Register<GenericMessage<string>>(this, target, m => Add(m));
                Messenger.Default.Register<JCDialogMessage>(this, target, m => Add(m));
                Messenger.Default.Register<JCloseMessage>(this, target, m => Add(m));
            }
        }

        public void Dispose()
        {
            // Drops every registration made with this recipient, including the Yes answerer added
            // in the delete test.
            Messenger.Default.Unregister(this);
            using (var key = Registry.LocalMachine.CreateSubKey(DataKey))
            {
                // With false, DeleteValue does not throw when the value is already gone.
                if (_previousDatas == null) key.DeleteValue("Datas", false);
                else key.SetValue("Datas", _previousDatas);
            }
            Directory.Delete(_datas, true);
        }

        private void Add(object message)
        {
            lock (_received)
                _received.Add(message);
        }

        /// <summary>
        /// Polls every 50 ms for up to 20 s for the first collected T that match accepts (any T
        /// when match is null). It removes the message it finds, so the next call finds the next
        /// one. On timeout it throws with the text of every dialog received so far, so a failure
        /// shows what the view model reported.
        /// </summary>
        private T WaitFor<T>(Func<T, bool> match = null) where T : class
        {
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (true)
            {
                lock (_received)
                {
                    var found = _received.OfType<T>().FirstOrDefault(m => match == null || match(m));
                    if (found != null)
                    {
                        _received.Remove(found);
                        return found;
                    }
                }
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException(typeof(T).Name + ": " + string.Join(" | ", _received.OfType<JCDialogMessage>().Select(d => d.Content)));
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Imitates the window's password boxes that the validate command reads.
        /// IsPasswordValidatorIsValid is true only for a non-empty password equal to its
        /// confirmation: ("Julie-1", "") gives false, and so do (null, null).
        /// </summary>
        private class PasswordControl : IPasswordControl
        {
            private readonly string _password, _confirmation;
            private readonly bool _changing;

            public PasswordControl(string password, string confirmation, bool changing)
            {
                _password = password;
                _confirmation = confirmation;
                _changing = changing;
            }

            public string GetPassword() => _password;
            public string GetConfirmPassword() => _confirmation;
            public bool IsChangingPassword() => _changing;
            public bool IsPasswordValidatorIsValid() => !string.IsNullOrEmpty(_password) && _password == _confirmation;
        }

        /// <summary>
        /// The cabinet account as the wizard's first page registers it.
        /// </summary>
        private string RegisterCabinet(string password)
        {
            // The email carries the licence, so it is new for each test instance.
            string email = "cabinet" + _licence + "@cabinet.example";
            var data = new Dictionary<string, object> { { "Login", "XXXXXXXX" }, { "Nom", "DUPONT" }, { "Prenom", "Marc" }, { "Email", email }, { "Password", password }, { "ConfirmPassword", password }, { "LicenceCyvelix", _licence } };
            // Wait blocks until the POST completes, so the account exists before the caller signs
            // in; the reply itself is not checked.
            CyvelixRestClient.POST(Constants.AccountRegisterEndpoint, JsonConvert.SerializeObject(data), 10, null).Wait();
            return email;
        }

        /// <summary>
        /// Registers and signs in a cabinet and stores its token. It then opens the accounts view
        /// model and waits up to 20 s for the first load to report the network as reachable.
        /// </summary>
        private AccountManagerViewModel SignedInAccountsWindow()
        {
            string email = RegisterCabinet("Secret-1");
            var manager = new CabDetailManager(_licence);
            Assert.False(manager.GetTokenFromTokenEndpoint(email, "Secret-1").IsError);
            Assert.True(manager.SaveToken());
            // A fresh manager is used, so the access token is the one SaveToken stored.
            var vm = new AccountManagerViewModel { LicenceCyvelix = _licence, AccessToken = new CabDetailManager(_licence).Load().Datas };
            vm.RefreshDataCommand.Execute(null);
            Assert.True(SpinWait.SpinUntil(() => vm.IsNetworkOk, 20000));
            return vm;
        }

        private static void WaitUntilLoaded(AccountManagerViewModel vm)
        {
            // The pause gives the reload started by the preceding command time to set IsBusy;
            // without it the spin could end before that reload begins.
            Thread.Sleep(200);
            Assert.True(SpinWait.SpinUntil(() => !vm.IsBusy, 20000));
        }

        [Fact]
        public void Cabinet_signs_in_and_its_connection_details_are_stored()
        {
            string email = RegisterCabinet("Secret-1");
            var manager = new CabDetailManager(_licence);

            // A wrong password must leave nothing to store: SaveToken reports false and Load gives
            // null.
            var refused = manager.GetTokenFromTokenEndpoint(email, "wrong");
            Assert.True(refused.IsError);
            Assert.Equal("invalid_grant", refused.Json.Value<string>("error"));
            Assert.False(manager.SaveToken());
            Assert.Null(manager.Load());

            var response = manager.GetTokenFromTokenEndpoint(email, "Secret-1");
            Assert.False(response.IsError);
            Assert.True(manager.SaveToken());
            // Read back through a fresh manager: Datas holds the access token, DatasRefresh the
            // refresh token and CodeClient the licence.
            var stored = new CabDetailManager(_licence).Load();
            Assert.Equal(new[] { email, response.AccessToken, response.RefreshToken, _licence }, new[] { stored.EmailCabinet, stored.Datas, stored.DatasRefresh, stored.CodeClient });
        }

        [Fact]
        public void Accounts_are_listed_added_edited_and_deleted()
        {
            var vm = SignedInAccountsWindow();
            // After sign-in, the list holds only the cabinet's own account.
            var cabinet = vm.ListeAccount.Single();
            Assert.Equal(RoleVM.CABINET, cabinet.RoleVM.RoleCode);
            // The same instance, not an equal copy: the account's role is the entry taken from
            // ListeRole.
            Assert.Same(vm.ListeRole.Single(r => r.RoleCode == RoleVM.CABINET), cabinet.RoleVM);

            // A new account, as the grid's "Ajouter" button prepares it, is sent with its password.
            var account = new AccountVM { UserName = "assistant9@" + _licence, RoleVM = new RoleVM { RoleCode = RoleVM.ASSISTANTE, RoleName = RoleVM.ASSISTANTE } };
            account.LastName = "Assistante";
            account.FirstName = "Julie";
            account.Email = "julie@cabinet.example";
            account.LicenceCyvelix = _licence;
            vm.ListeAccount.Add(account);
            vm.AccountSelected = account;
            // A freshly added account is not in update mode. The command refuses to run while the
            // confirmation differs from the password, as here with an empty confirmation.
            Assert.False(vm.IsUpdateMode);
            Assert.False(vm.ValiderAccountCommand.CanExecute(new PasswordControl("Julie-1", "", true)));
            vm.ValiderAccountCommand.Execute(new PasswordControl("Julie-1", "Julie-1", true));
            // A JCloseMessage with Content true is the window closing after a successful save; the
            // list is then reloaded, which WaitUntilLoaded waits out.
            Assert.True(WaitFor<JCloseMessage>().Content);
            WaitUntilLoaded(vm);
            var added = vm.ListeAccount.Single(a => a.UserName == account.UserName);
            // The service attaches the new account to the signed-in cabinet.
            Assert.Equal(cabinet.CabinetGuid, added.CabinetGuid);
            Assert.False(added.IsDirty);

            // Edited without a new password.
            vm.AccountSelected = added;
            // An account returned by the service is edited in update mode; with changing false and
            // null passwords, it is saved without a new password.
            Assert.True(vm.IsUpdateMode);
            added.LastName = "Assistante principale";
            vm.ValiderAccountCommand.Execute(new PasswordControl(null, null, false));
            Assert.True(WaitFor<JCloseMessage>().Content);
            WaitUntilLoaded(vm);
            Assert.Equal("Assistante principale", vm.ListeAccount.Single(a => a.Id == added.Id).LastName);

            // Deleted once the confirmation is answered Yes.
            Messenger.Default.Register<JCDialogMessage>(this, AccountManagerViewModel.ACCOUNT_MANAGER, m => m.ProcessCallback(JCMessageBoxResult.Yes));
            // The confirmation dialog goes to ACCOUNT_MANAGER, where the handler registered above
            // answers Yes; the constructor's handler also keeps a copy of it in _received.
            vm.DeleteAccountCommand.Execute(vm.ListeAccount.Single(a => a.Id == added.Id));
            // The pause gives the delete time to start before WaitUntilLoaded looks at IsBusy.
            Thread.Sleep(500);
            WaitUntilLoaded(vm);
            Assert.Equal(new[] { cabinet.Id }, vm.ListeAccount.Select(a => a.Id));
        }

        [Fact]
        public void Refused_changes_are_shown_and_leave_the_window_open()
        {
            var vm = SignedInAccountsWindow();
            var cabinet = vm.ListeAccount.Single();

            // The cabinet's account saved with a new password is checked by signing in with it;
            // the server's check of the typed confirmation refuses it first.
            vm.AccountSelected = cabinet;
            cabinet.FirstName = "Marc-Antoine";
            // Execute is called without CanExecute, which would refuse this pair, so the refusal
            // comes back as a dialog instead.
            vm.ValiderAccountCommand.Execute(new PasswordControl("New-1", "New-2", true));
            Assert.Contains("Les mots de passe ne sont pas identiques.", WaitFor<JCDialogMessage>().Content);

            // An identifier already taken is refused by the service.
            var twin = new AccountVM { UserName = cabinet.UserName, RoleVM = new RoleVM { RoleCode = RoleVM.ASSISTANTE }, LastName = "X", FirstName = "Y", Email = "y@cabinet.example" };
            // A second account under the cabinet's own user name.
            vm.ListeAccount.Add(twin);
            vm.AccountSelected = twin;
            vm.ValiderAccountCommand.Execute(new PasswordControl("Twin-1", "Twin-1", true));
            Assert.Contains("Cet identifiant est déjà utilisé.", WaitFor<JCDialogMessage>().Content);
            WaitUntilLoaded(vm);
            // Neither refusal sent a successful close, so the window stays open.
            lock (_received)
                Assert.Empty(_received.OfType<JCloseMessage>());

            // An access token the service does not know empties the list.
            vm.AccessToken = "expired";
            // The reload sends the unknown token. The 401 reply shows as a dialog naming
            // Unauthorized, turns IsNetworkOk off and clears the list.
            vm.RefreshDataCommand.Execute(null);
            Assert.Contains("Unauthorized", WaitFor<JCDialogMessage>().Content);
            Assert.False(vm.IsNetworkOk);
            Assert.Empty(vm.ListeAccount);
        }
    }
}
