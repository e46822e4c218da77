using GalaSoft.MvvmLight;

namespace ShortNoticeList.ViewModel
{
    /// <summary>
    /// An act offered for a recall: its name and its duration in minutes.
    /// </summary>
    public class ActeViewModel : ViewModelBase
    {
        string _acte;
        int _duration_min;

        public string Acte
        {
            get { return _acte; }
            set { Set(ref _acte, value); }
        }

        public int Duration_min
        {
            get { return _duration_min; }
            set { Set(ref _duration_min, value); }
        }
    }

    /// <summary>
    /// An act of the practitioner's agenda colours: the colour shown and the id of the agenda
    /// colour it stands for.
    /// </summary>
    public class ColorViewModel : ActeViewModel
    {
        int _color;
        int _colorId;

        public int Color
        {
            get { return _color; }
            set { Set(ref _color, value); }
        }

        public int ColorId
        {
            get { return _colorId; }
            set { Set(ref _colorId, value); }
        }
    }
}
