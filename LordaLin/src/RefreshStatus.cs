/*
 * A messenger message that carries only an INSC string, set once at construction and read-only
 * afterwards.
 */
using GalaSoft.MvvmLight.Messaging;
using LordaLin.ViewModel;

namespace LordaLin
{
    public class RefreshStatus : MessageBase
    {
        public RefreshStatus(string Insc)
        {
            INSC = Insc;
        }

        public string INSC { get; private set; }
    }
}
