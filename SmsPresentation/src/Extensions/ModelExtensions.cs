using PeltaTro.Sms;

namespace OblaDor.Sms.Presentation.Extensions
{
    public static class ModelExtensions
    {
        /// <summary>
        /// True when the models of this model's type have a default one to choose, the one sent
        /// automatically: every typed model but the broadcast ("RMC") models, which are picked at
        /// each broadcast.
        /// </summary>
        public static bool RequireDefaultManagement(this Model model)
        {
            return model.Type != null && !model.IsBroadcast;
        }
    }
}
