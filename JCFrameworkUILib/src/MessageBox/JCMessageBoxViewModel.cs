/*
 * Holds what a message box window shows and turns the user's button choice into a result on that
 * window. The constructor sets the text. SetButtonVisibility then chooses which of the five
 * buttons appear and which carry the default and escape flags, and SetImageSource loads the icon
 * from a pack resource. Each command is created on first read and then reused; it writes a
 * JCMessageBoxResult into the stored view and closes it. So the view passed to the constructor
 * must be the window that reads Result afterwards.
 */
using GalaSoft.MvvmLight;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using System.Windows.Media;
using System;

namespace JCFrameworkUILib.MessageBox
{
    public class JCMessageBoxViewModel : ViewModelBase
    {
        /// <summary>
        /// Each button starts with its caption and all three flags false. SetButtonVisibility then
        /// sets every flag for the chosen layout.
        /// </summary>
        private JCMsgButton _btnYes = new JCMsgButton("Oui");
        private JCMsgButton _btnNo = new JCMsgButton("Non");
        private JCMsgButton _btnOk = new JCMsgButton("Ok");
        private JCMsgButton _btnClose = new JCMsgButton("Fermer");
        private JCMsgButton _btnCancel = new JCMsgButton("Annuler");

        /// <summary>
        /// Backing fields for the bound properties; _view is the window that the commands write to
        /// and close.
        /// </summary>
        string _title;
        string _message;
        bool _isButtonRond = false;
        JCMessageBox _view;
        /// <summary>
        /// Each setter raises PropertyChanged with the property name spelled as a string, so
        /// renaming a property means updating that string too.
        /// </summary>
        public string Title
        {
            get => _title; set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }
        public string Message
        {
            get => _message; set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }
        public bool IsButtonRond
        {
            get => _isButtonRond; set
            {
                _isButtonRond = value;
                RaisePropertyChanged("IsButtonRond");
            }
        }
        /// <summary>
        /// Replacing a button object raises the change. Flipping flags on an existing JCMsgButton
        /// does not, because JCMsgButton has no change notification of its own.
        /// </summary>
        public JCMsgButton BtnYes
        {
            get { return _btnYes; }
            set { _btnYes = value; RaisePropertyChanged("BtnYes"); }
        }

        public JCMsgButton BtnNo
        {
            get { return _btnNo; }
            set { _btnNo = value; RaisePropertyChanged("BtnNo"); }
        }

        public JCMsgButton BtnOk
        {
            get { return _btnOk; }
            set { _btnOk = value; RaisePropertyChanged("BtnOk"); }
        }

        public JCMsgButton BtnClose
        {
            get { return _btnClose; }
            set { _btnClose = value; RaisePropertyChanged("BtnClose"); }
        }

        public JCMsgButton BtnCancel
        {
            get { return _btnCancel; }
            set { _btnCancel = value; RaisePropertyChanged("BtnCancel"); }
        }

        /// <summary>
        /// Source de l'image associée à la message box
        /// </summary>
        private ImageSource _messageImageSource;
        /// <summary>
        /// Set once by SetImageSource during construction, to a BitmapImage built from a pack URI.
        /// </summary>
        public ImageSource MessageImageSource
        {
            get { return _messageImageSource; }
            set
            {
                _messageImageSource = value;
                RaisePropertyChanged("MessageImageSource");
            }
        }

        // permet de définir la methode à appeler lorsqurUn bouton est actionner par l'utilisateur. 
        // RelayCommand est une classe qui virtualise les actions (permet de les passer dans des objets)
        private RelayCommand _yesCommand;
        /// <summary>
        /// Built on the first read and cached in the field, so every later read returns the same
        /// command instance. Result is written before Close so it already holds the choice when the
        /// window closes.
        /// </summary>
        public ICommand YesCommand
        {
            get
            {
                if (_yesCommand == null)
                {
                    _yesCommand = new RelayCommand(() =>
                    {
                        _view.Result = JCMessageBoxResult.Yes;
                        _view.Close();
                    });
                }
                return _yesCommand;
            }
        }

        private RelayCommand _noCommand;
        /// <summary>
        /// Same lazy pattern as YesCommand, storing JCMessageBoxResult.No.
        /// </summary>
        public ICommand NoCommand
        {
            get
            {
                if (_noCommand == null)
                {
                    _noCommand = new RelayCommand(() =>
                    {
                        _view.Result = JCMessageBoxResult.No;
                        _view.Close();
                    });
                }
                return _noCommand;
            }
        }

        private RelayCommand _cancelCommand;
        /// <summary>
        /// Same lazy pattern, storing JCMessageBoxResult.Cancel.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new RelayCommand(() =>
                    {
                        _view.Result = JCMessageBoxResult.Cancel;
                        _view.Close();
                    });
                }
                return _cancelCommand;
            }
        }

        private RelayCommand _closeCommand;
        /// <summary>
        /// Same lazy pattern, storing JCMessageBoxResult.Close.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new RelayCommand(() =>
                    {
                        _view.Result = JCMessageBoxResult.Close;
                        _view.Close();
                    });
                }
                return _closeCommand;
            }
        }

        private RelayCommand _okCommand;
        /// <summary>
        /// Same lazy pattern, storing JCMessageBoxResult.Ok.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new RelayCommand(() =>
                    {
                        _view.Result = JCMessageBoxResult.Ok;
                        _view.Close();
                    });
                }
                return _okCommand;
            }
        }

        /// <summary>
        /// Constructeur du ViewModel
        /// </summary>
        public JCMessageBoxViewModel(JCMessageBox view, string message, string title,
            JCMessageBoxButtons buttonOption, JCMessageBoxImage image, bool isButtonRond = false)
        {
            // Title and Message go through their setters, while _isButtonRond is written straight
            // to the field, so no change event is raised for it here. _view is assigned after the
            // button and image setup; the commands only read it when they execute.
            Title = title;
            Message = message;
            SetButtonVisibility(buttonOption);
            SetImageSource(image);
            _view = view;
            _isButtonRond = isButtonRond;
        }

        /// <summary>
        /// Permet de définir la possibilité de voir les boutons de l'interface
        /// </summary>
        /// <param name="buttonOption"></param>
        private void SetButtonVisibility(JCMessageBoxButtons buttonOption)
        {

            // Each case writes all fifteen flags (IsShow, IsDefault and IsEscape on five buttons),
            // so a layout never keeps flags from earlier settings. In every layout exactly one
            // button holds both IsDefault and IsEscape.
            switch (buttonOption)
            {
                // Yes and No are shown; No takes both default and escape.
                case JCMessageBoxButtons.YesNo:
                    BtnYes.IsShow = true;
                    BtnNo.IsShow = true;
                    BtnOk.IsShow = BtnClose.IsShow = BtnCancel.IsShow = false;
                    BtnNo.IsDefault = true;
                    BtnNo.IsEscape = true;
                    BtnYes.IsDefault = BtnOk.IsDefault = BtnClose.IsDefault = BtnCancel.IsDefault = false;
                    BtnYes.IsEscape = BtnOk.IsEscape = BtnClose.IsEscape = BtnCancel.IsEscape = false;
                    break;
                // Yes, No and Cancel are shown. All flags are cleared first, then Cancel takes
                // default and escape.
                case JCMessageBoxButtons.YesNoCancel:
                    BtnNo.IsDefault = BtnYes.IsDefault = BtnOk.IsDefault = BtnClose.IsDefault = BtnCancel.IsDefault = false;
                    BtnNo.IsEscape = BtnYes.IsEscape = BtnOk.IsEscape = BtnClose.IsEscape = BtnCancel.IsEscape = false;
                    BtnYes.IsShow = BtnNo.IsShow = BtnCancel.IsShow = true;
                    BtnOk.IsShow = BtnClose.IsShow = false;
                    BtnCancel.IsDefault = BtnCancel.IsEscape = true;
                    break;
                // Only Ok is shown, and it takes both flags.
                case JCMessageBoxButtons.OK:
                    BtnNo.IsDefault = BtnYes.IsDefault = BtnOk.IsDefault = BtnClose.IsDefault = BtnCancel.IsDefault = false;
                    BtnNo.IsEscape = BtnYes.IsEscape = BtnOk.IsEscape = BtnClose.IsEscape = BtnCancel.IsEscape = false;
                    BtnOk.IsShow = true;
                    BtnOk.IsDefault = BtnOk.IsEscape = true;
                    BtnYes.IsShow = BtnNo.IsShow = BtnClose.IsShow = BtnCancel.IsShow = false;
                    break;
                // Ok and Close are shown; Close, not Ok, takes default and escape.
                case JCMessageBoxButtons.OKClose:
                    BtnNo.IsDefault = BtnYes.IsDefault = BtnOk.IsDefault = BtnClose.IsDefault = BtnCancel.IsDefault = false;
                    BtnNo.IsEscape = BtnYes.IsEscape = BtnOk.IsEscape = BtnClose.IsEscape = BtnCancel.IsEscape = false;
                    BtnOk.IsShow = BtnClose.IsShow = true;
                    BtnClose.IsDefault = BtnClose.IsEscape = true;
                    BtnYes.IsShow = BtnNo.IsShow = BtnCancel.IsShow = false;
                    break;
                // Ok and Cancel are shown; Cancel takes both flags.
                case JCMessageBoxButtons.OKCancel:
                    BtnNo.IsDefault = BtnYes.IsDefault = BtnOk.IsDefault = BtnClose.IsDefault = BtnCancel.IsDefault = false;
                    BtnNo.IsEscape = BtnYes.IsEscape = BtnOk.IsEscape = BtnClose.IsEscape = BtnCancel.IsEscape = false;
                    BtnOk.IsShow = BtnCancel.IsShow = true;
                    BtnCancel.IsDefault = BtnCancel.IsEscape = true;
                    BtnYes.IsShow = BtnNo.IsShow = BtnClose.IsShow = false;
                    break;
                // Any other JCMessageBoxButtons value falls back to a lone Close button holding
                // both flags.
                default:
                    BtnNo.IsDefault = BtnYes.IsDefault = BtnOk.IsDefault = BtnClose.IsDefault = BtnCancel.IsDefault = false;
                    BtnNo.IsEscape = BtnYes.IsEscape = BtnOk.IsEscape = BtnClose.IsEscape = BtnCancel.IsEscape = false;
                    BtnClose.IsShow = true;
                    BtnClose.IsDefault = BtnClose.IsEscape = true;
                    BtnYes.IsShow = BtnNo.IsShow = BtnOk.IsShow = BtnCancel.IsShow = false;
                    break;
            }
        }

        /// <summary>
        /// permet de définir l'image à afficher en fonction de l'image passer en paramètre de la fonction
        /// </summary>
        /// <param name="image"></param>
        private void SetImageSource(JCMessageBoxImage image)
        {
            // The Default.png URI is set before the switch and again in its default branch, so a
            // value outside the five listed cases, for example an added enum member, shows
            // Default.png.
            string uriImage = "pack://application:,,,/JCFrameworkUILib;component/MessageBox/Images/Default.png";
            // File names differ from the enum names in two cases: Information loads Info.png and
            // Question loads Help.png.
            switch (image)
            {
                case JCMessageBoxImage.Alert:
                    uriImage = "pack://application:,,,/JCFrameworkUILib;component/MessageBox/Images/Alert.png";
                    break;
                case JCMessageBoxImage.Error:
                    uriImage = "pack://application:,,,/JCFrameworkUILib;component/MessageBox/Images/Error.png";
                    break;
                case JCMessageBoxImage.Information:
                    uriImage = "pack://application:,,,/JCFrameworkUILib;component/MessageBox/Images/Info.png";
                    break;
                case JCMessageBoxImage.OK:
                    uriImage = "pack://application:,,,/JCFrameworkUILib;component/MessageBox/Images/OK.png";
                    break;
                case JCMessageBoxImage.Question:
                    uriImage = "pack://application:,,,/JCFrameworkUILib;component/MessageBox/Images/Help.png";
                    break;
                default:
                    uriImage = "pack://application:,,,/JCFrameworkUILib;component/MessageBox/Images/Default.png";
                    break;
            }
            Uri uri = new Uri(uriImage, UriKind.RelativeOrAbsolute);
            MessageImageSource = new System.Windows.Media.Imaging.BitmapImage(uri);
        }
    }
}
