/*
 * Adds an integer Color to ActeViewModel that notifies through Set; the constructor only chains to
 * the base one.
 */
using System.Windows;
using System.Windows.Media;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class ColorViewModel : ActeViewModel
    {
        int _color;

        public ColorViewModel() : base()
        {
        }

        public int Color
        {
            get { return _color; }
            set { Set(ref _color, value); }
        }
    }
}
