using OblaDor.Sms.Framework;

using System.Text.RegularExpressions;

namespace OblaDor.Sms.XClient.Service
{
    /// <summary>
    /// Phone-number checks used before sending an SMS directly.
    /// </summary>
    public class MessageHelper
    {

        /// <summary>
        /// Vérifie que le n° de téléphone respecte l'un des formats attendus
        /// </summary>
        /// <param name="phone"></param>
        /// <returns></returns>
        public static bool CheckPhoneNumber(string phone)
        {
            if (phone == null)
                return false;

            string net_phone = "";

            // Vérifie la cohérence du phone avec les 2 formats ci-dessous
            // 0XXXXXXXXX
            // 33XXXXXXXXX
            net_phone = SmsHelper.NettoieNumTel(phone);
            if (net_phone == string.Empty)
            {
                SmsLogManager.Log.Error("SMS Direct: Le n° de téléphone est vide.");
                return false;
            }

            // Un n° doit comporter 10 caractères (ou 11 avec l'indicatif 33)
            if (!(new Regex(@"^0[1-9]\d{8}$").IsMatch(net_phone)) && !(new Regex(@"^33[1-9]\d{8}$").IsMatch(net_phone)))
                return false;

            return true;
        }
    }
}
