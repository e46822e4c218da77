/*
 * Builds a user session either from the claims of a ClaimsPrincipal or from a cabinet and user
 * guid pair. Each value is exposed as a read-only property and through a matching Get method. Each
 * claim reader takes the first claim of its type and falls back to a fixed value when the claim is
 * missing or does not parse. The principal is stored in a static property shared by all instances,
 * so building any Session replaces it for every other one.
 */
using System;
using System.Linq;
using System.Security.Claims;

namespace PeltaTro.Agenda.Web
{
    public class Session : ISession
    {
        /// <summary>
        /// Null only for a session built from guids with an empty cabinet guid or a null guidUser.
        /// </summary>
        public Guid? UserGuid { get; private set; }
        public Guid CabinetGuid { get; private set; }
        public string UserFriendlyName { get; private set; }
        public string UserRole { get; private set; }
        public string Timezone { get; private set; }
        public Int16 NbPraticiens { get; private set; }
        public Int16 PraticienPosition { get; private set; }
        public string ExpiresAt { get; private set; }

        public virtual Agenda.Web.Cabinet CabinetPrat { get; set; }
        public virtual Agenda.Web.User User { get; }

        public Guid GetCabinetGUID() { return CabinetGuid; }
        public Guid? GetUserGUID() { return UserGuid; }
        public string GetUserFriendlyName() { return UserFriendlyName; }
        public string GetUserRole() { return UserRole; }
        public string GetTimezone() { return Timezone; }
        public Int16 GetNbPraticiens() { return NbPraticiens; }
        public Int16 GetPraticienPosition() { return PraticienPosition; }
        public string GetExpiresAt() { return ExpiresAt; }

        public static ClaimsPrincipal Principal { get; set; }

        /// <summary>
        /// Resets the fields, then fills each one from its claim. Afterwards UserGuid is never
        /// null, because a missing or invalid guid_user gives Guid.Empty.
        /// </summary>
        private void CreateFromPrincipal(ClaimsPrincipal claimsPrincipal)
        {
            Principal = claimsPrincipal;
            CabinetGuid = Guid.Empty;
            UserGuid = Guid.Empty;
            UserGuid = null;
            UserRole = null;
            Timezone = null;
            NbPraticiens = 0;
            PraticienPosition = -1;
            ExpiresAt = "";

            // The position lookup reads the principal passed in, not the static Principal, so it
            // does not depend on when Principal is assigned.
            CabinetGuid = GetCabinetGuidFromClaim(claimsPrincipal);
            UserGuid = GetUserGuidFromClaim(claimsPrincipal);
            UserFriendlyName = GetUserFriendlyNameFromClaim(claimsPrincipal);
            UserRole = GetUserRoleFromClaim(claimsPrincipal);
            Timezone = GetTimeZoneFromClaim(claimsPrincipal);
            NbPraticiens = GetNbOfPraticiensFromClaims(claimsPrincipal);
            PraticienPosition = GetPraticienPositionFromClaims(claimsPrincipal);
            ExpiresAt = GetExpiresAtFromClaims(claimsPrincipal);
        }

        public Session(ClaimsPrincipal claimsPrincipal)
        {
            CreateFromPrincipal(claimsPrincipal);
        }

        /// <summary>
        /// Builds a session without claims and clears the static Principal. The user guid is kept
        /// only when the cabinet guid is non-empty. NbPraticiens, PraticienPosition and the string
        /// fields keep their defaults of 0 and null.
        /// </summary>
        public Session(Guid guidCab, Guid? guidUser)
        {
            Principal = null;
            CabinetGuid = guidCab;
            if (CabinetGuid != Guid.Empty)
            {
                UserGuid = guidUser;
            }
            else
            {
                UserGuid = null;
            }
        }
        /// <summary>
        /// Returns Guid.Empty when guid_cab is missing or is not a valid guid.
        /// </summary>
        private Guid GetCabinetGuidFromClaim(ClaimsPrincipal claimsPrincipal)
        {
            Claim claim = claimsPrincipal.Claims.FirstOrDefault(c => c.Type == "guid_cab");
            Guid guid;
            if(claim != null && Guid.TryParse(claim.Value, out guid))
            {
                return guid;
            }
            return Guid.Empty;
        }

        private Guid GetUserGuidFromClaim(ClaimsPrincipal claimsPrincipal)
        {
            Claim claim = claimsPrincipal.Claims.FirstOrDefault(c => c.Type == "guid_user");
            Guid guid;
            if (claim != null && Guid.TryParse(claim.Value, out guid))
            {
                return guid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Defaults to "anonyme". family_name is appended only when nickname exists: nickname A and
        /// family_name B give "A B", and a lone family_name is ignored.
        /// </summary>
        private string GetUserFriendlyNameFromClaim(ClaimsPrincipal claimsPrincipal)
        {
            string friendlyName = "anonyme";
            Claim claim = claimsPrincipal.Claims.FirstOrDefault(c => c.Type == "nickname");
            if (claim != null)
            {
                friendlyName = claim.Value;
                Claim familyNameClaim = claimsPrincipal.Claims.FirstOrDefault(c => c.Type == "family_name");
                if (familyNameClaim != null)
                {
                    friendlyName = friendlyName + " " + familyNameClaim.Value;

                }
            }
            return friendlyName;
        }

        private string GetUserRoleFromClaim(ClaimsPrincipal claimsPrincipal)
        {
            Claim claim = claimsPrincipal.Claims.FirstOrDefault(c => c.Type == "role");
            if(claim != null)
            {
                return claim.Value;
            }
            return null;
        }

        private string GetTimeZoneFromClaim(ClaimsPrincipal claimsPrincipal)
        {
            Claim claim = claimsPrincipal.Claims.FirstOrDefault(c => c.Type == "timezone_cab");
            if (claim != null)
            {
                return claim.Value;
            }
            return null;
        }

        /// <summary>
        /// Returns the parsed position_prat only when the role claim is exactly "Praticien",
        /// compared case-sensitively. Returns -2 when position_prat is absent, and -1 when it does
        /// not parse or the role is anything else.
        /// </summary>
        private Int16 GetPraticienPositionFromClaims(ClaimsPrincipal claimsPrincipal)
        {
            Claim claim = claimsPrincipal.Claims.FirstOrDefault(c => c.Type == "role");
            if(claim != null && claim.Value == "Praticien")
            {
                Claim positionClaim = claimsPrincipal.Claims.FirstOrDefault(c => c.Type == "position_prat");
                if (positionClaim != null)
                {
                    Int16 pos;
                    if (Int16.TryParse(positionClaim.Value, out pos))
                    {
                        return pos;
                    }
                }
                else
                {
                    return -2;
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns -1 when nbprat_cab is missing or not a valid Int16; for example, "40000"
        /// overflows and gives -1.
        /// </summary>
        private Int16 GetNbOfPraticiensFromClaims(ClaimsPrincipal claimsPrincipal)
        {
            Claim claim = claimsPrincipal.Claims.FirstOrDefault(c => c.Type == "nbprat_cab");
            Int16 nb;
            if (claim != null && Int16.TryParse(claim.Value, out nb))
            {
                return nb;
            }
            return -1;
        }

        /// <summary>
        /// Returns the raw exp claim text without parsing it, or null when the claim is absent.
        /// </summary>
        private string GetExpiresAtFromClaims(ClaimsPrincipal claimsPrincipal)
        {
            Claim claim = claimsPrincipal.Claims.FirstOrDefault(c => c.Type == "exp");
            if (claim != null)
            {
                return claim.Value;
            }
            return null;
        }
    }
}
