using System.Net.Http;
using CaldelixNetDAL;
using IdentityModel.Client;
using PeltaTro.EntitiesV3;

namespace AgendaLib.Helpers
{
    /// <summary>
    /// Signs the cabinet in at the token endpoint and keeps its connection details (email and
    /// tokens of the licence) in the cabinet details file of the data folder.
    /// </summary>
    public class CabDetailManager
    {
        private readonly string _licence;
        private string _email;
        private TokenResponse _token;

        public CabDetailManager(string licence)
        {
            _licence = licence;
        }

        /// <summary>
        /// Password grant for this email; the answer is kept for SaveToken.
        /// </summary>
        public TokenResponse GetTokenFromTokenEndpoint(string email, string password)
        {
            _email = email;
            using (var client = new HttpClient())
            {
                _token = client.RequestPasswordTokenAsync(new PasswordTokenRequest
                {
                    Address = Constants.TokenEndpoint,
                    ClientId = Constants.ClientId,
                    Scope = Constants.Scope,
                    UserName = email,
                    Password = password
                }).Result;
            }
            return _token;
        }

        /// <summary>
        /// Stores the email and the tokens of the last successful sign-in; false when there is
        /// none or the data folder cannot be opened.
        /// </summary>
        public bool SaveToken()
        {
            if (_token == null || _token.IsError)
                return false;
            return Save(d =>
            {
                d.EmailCabinet = _email;
                d.Datas = _token.AccessToken;
                d.DatasRefresh = _token.RefreshToken;
            });
        }

        /// <summary>
        /// Stores the cabinet's email alone (its account changed without a new password).
        /// </summary>
        public bool SaveEmail(string email)
        {
            return Save(d => d.EmailCabinet = email);
        }

        /// <summary>
        /// The stored connection details, or null.
        /// </summary>
        public CabinetDetails Load()
        {
            if (!CaldelixNetDALManager.Initialize(null))
                return null;
            try
            {
                return CaldelixNetDALManager.CabDetailsRepo.GetCabinetDetails();
            }
            finally
            {
                CaldelixNetDALManager.DisposeBtrieve();
            }
        }

        private bool Save(System.Action<CabinetDetails> change)
        {
            if (!CaldelixNetDALManager.Initialize(null))
                return false;
            try
            {
                CabinetDetails details = CaldelixNetDALManager.CabDetailsRepo.GetCabinetDetails();
                bool isNew = details == null;
                if (isNew)
                    details = new CabinetDetails { CabinetDetailsId = 1 };
                details.CodeClient = _licence;
                change(details);
                return isNew ? CaldelixNetDALManager.CabDetailsRepo.Add(details) : CaldelixNetDALManager.CabDetailsRepo.Update(details);
            }
            finally
            {
                CaldelixNetDALManager.DisposeBtrieve();
            }
        }
    }
}
