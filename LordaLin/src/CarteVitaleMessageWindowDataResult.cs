/*
 * Pairs a message-window result with an optional untyped payload object.
 */
using LordaLin.ViewModel;

namespace LordaLin
{
    public class CarteVitaleMessageWindowDataResult
    {
        public CarteVitaleMessageWindowResult result { get; set; }
        public object Data { get; set; }
    }
}
