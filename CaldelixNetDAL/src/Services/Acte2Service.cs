/*
 * Reads act parameter records from paract2.dat; the two overrides tell the generic base service
 * which struct and file name to use. The public lookup opens the file at key 0, runs the private
 * lookup and closes the file in a finally block, even when the lookup throws. The private lookup
 * pads each requested code to the key width and fetches one record per code, keyed by cabinet and
 * code.
 */
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace CaldelixNetDAL.Services
{
    /// <summary>
    /// Service pour gérer le fichier de paramètres des actes
    /// </summary>
    public class Acte2Service : CaldelixGenericService<ActeParam2V3>, IActe2Service
    {
        public override Type BtrieveStructType { get { return typeof(InteropBtrieve.caldelixParamActe2); } }
        public override string BtrieveFileName { get { return "paract2.dat"; } }

        public Acte2Service(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }

        public async Task<List<ActeParam2V3>> GetActesParam2ByCyvelixCodesAsync(ushort cabinet, IEnumerable<string> listeCodeActesCyvelix)
        {
            ICaldelixFileBase fileCaldelix = null;

            try
            {
                fileCaldelix = CreateOpenCaldelixFile(0);
                return await GetActesParam2ByCyvelixCodesAsync(fileCaldelix, cabinet, listeCodeActesCyvelix);
            }

            finally
            {
                fileCaldelix?.Close();
            }
        }

        #region Méthodes privées

        private async Task<List<ActeParam2V3>> GetActesParam2ByCyvelixCodesAsync(ICaldelixFileBase fileCaldelix, ushort cabinet, IEnumerable<string> listeCodeActesCyvelix)
        {
            PropertyInfo prop = BtrieveStructType.GetProperty("CodeActeParam");

            MaxLengthAttribute attrMaxLength = (prop?.GetCustomAttributes(false)?
                                                .Where(x => x is MaxLengthAttribute)
                                                .FirstOrDefault()) as MaxLengthAttribute;

            // Each code is padded to the fixed width of the CodeActeParam field, taken from its
            // MaxLength attribute; 6 is used when the struct has no such property or attribute.
            // With a width of 6, "C12" becomes "C12   ". Longer codes are not truncated, and a
            // null code stays null.
            int maxLength = (attrMaxLength != null) ? attrMaxLength.Length : 6;

            var lstActeParam2 = new List<ActeParam2V3>();

            foreach (string cyvelixCode in listeCodeActesCyvelix)
            {
                string cyvelixCodePadded = cyvelixCode?.PadRight(maxLength, ' ');
                ActeParam2V3 acte2 = null;

                // The lookups run one after another, each awaited before the next. Codes with no
                // record are skipped, so the result can be shorter than the input but keeps the
                // input order.
                await Task.Run(() =>
                {
                    acte2 = this.GetSingle(new object[] { cabinet, cyvelixCodePadded });
                });

                if (acte2 != null)
                    lstActeParam2.Add(acte2);

            }

            return lstActeParam2;
        }
        #endregion Méthodes privées
    }
}
