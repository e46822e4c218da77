/*
 * Queues a Feedji devis for a patient and reports the outcome to the view and to other listeners.
 * The constructor checks the patient's mutuelle files in the background so the view can warn
 * early. AddInPoolCommand runs AddInPool, which wraps AddNewDevisAsync in a NotifyTaskCompletion
 * watcher. When that watcher reports a Status change, the result code is turned into SaveSuccess,
 * MutuelleFilesMissing and SaveErrorMessage. An OnAddNewDevisCompletedEventArgs message carrying
 * the first two is then broadcast through the default Messenger.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Diagnostic;
using PeltaTro.ThirdParty.Feedji;
using Cyvelix.Presentation.Helpers;
using Cyvelix.WebApi.Client.Services;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LordaLin.Messengers;

namespace LordaLin.ViewModel.Feedji
{
    public class AddNewDevisAndWaitViewModel : ViewModelBase, IAddNewDevisAndWaitContext
    {
        private readonly ILogManager _logger;
        private readonly IThirdPartyService _thirdPartyService;
        private readonly IPatientService _patientService;

        private readonly int _practitionerPosition;
        private readonly int _patientId;
        private readonly int _devisId;

        private EDevisKind _kind;
        private bool _inProgress;
        private ICommand _addInPoolCommand;
        private bool _saveSuccess;
        private bool _mutuelleFilesMissing;
        /// <summary>
        /// Starts true so the view shows a loading state until the constructor's mutuelle-file
        /// check reports a status; nothing sets it back to true afterwards.
        /// </summary>
        private bool _loading = true;
        private string _saveErrorMessage;

        public AddNewDevisAndWaitViewModel(int practitionerPosition, int patientId, int devisId, ILogManager logger, IThirdPartyService thirdPartyService, IPatientService patientService)
        {
            _logger = logger;
            _thirdPartyService = thirdPartyService;
            _patientService = patientService;

            _practitionerPosition = practitionerPosition;
            _patientId = patientId;
            _devisId = devisId;

            InProgress = true;
            var notifyTask = new NotifyTaskCompletion<string[]>(_patientService.GetMutuelleFilesAsync(patientId),
               (o, e) =>
               {
                   NotifyTaskCompletion<string[]> watcher = (NotifyTaskCompletion<string[]>)o;
                   // Only a Status change ends the check; the flags are cleared whatever the
                   // outcome, so a faulted lookup still releases the loading state.
                   if (e.PropertyName == "Status")
                   {
                       Loading = false;
                       InProgress = false;

                       // True only when the lookup completed and returned zero files; a faulted or
                       // cancelled lookup leaves the warning off.
                       MutuelleFilesMissing = watcher.Status == TaskStatus.RanToCompletion && watcher.Result.Count() == 0;
                   }
               });
        }

        #region Fields protected
        public EDevisKind Kind
        {
            get { return _kind; }
            // Read when AddNewDevisAsync builds the FeedjiDevis, after the file check has been
            // awaited, so the value in effect at that moment is the one sent.
            set { Set(ref _kind, value); }
        }

        public bool Loading
        {
            get { return _loading; }
            set { Set(ref _loading, value); }
        }

        public bool InProgress
        {
            get { return _inProgress; }
            set { Set(ref _inProgress, value); }
        }

        public ICommand AddInPoolCommand
        {
            get
            {
                return _addInPoolCommand = _addInPoolCommand ?? new RelayCommand(() => AddInPool());
            }
        }

        public bool SaveSuccess
        {
            get { return _saveSuccess; }
            set { Set(ref _saveSuccess, value); }
        }

        public bool MutuelleFilesMissing
        {
            get { return _mutuelleFilesMissing; }
            set { Set(ref _mutuelleFilesMissing, value); }
        }

        public string SaveErrorMessage
        {
            get { return _saveErrorMessage; }
            set { Set(ref _saveErrorMessage, value); }
        }
        #endregion

        #region Méthodes
        private void AddInPool()
        {
            InProgress = true;

            // AddNewDevisAsync returns 0 on success, -1 when the patient has no mutuelle files and
            // 1 when the service returned null.
            var notifyTask = new NotifyTaskCompletion<int>(AddNewDevisAsync(_practitionerPosition, _patientId, _devisId),
                (o, e) =>
                {
                    NotifyTaskCompletion<int> watcher = (NotifyTaskCompletion<int>)o;
                    if (e.PropertyName == "Status")
                    {
                        InProgress = false;
                        if (watcher.Status == TaskStatus.RanToCompletion)
                        {
                            // Example: a result of -1 gives SaveSuccess false and
                            // MutuelleFilesMissing true, 1 gives both false, and 0 gives
                            // SaveSuccess true.
                            SaveSuccess = watcher.Result == 0;
                            MutuelleFilesMissing = watcher.Result == -1;
                        }
                        else
                        {
                            SaveSuccess = false;
                            MutuelleFilesMissing = false;
                        }

                        // The watcher's error message is copied on every non-success, including
                        // the -1 and 1 codes that ended without an exception.
                        if (!SaveSuccess)
                        {
                            SaveErrorMessage = watcher.ErrorMessage;
                        }

                        // Sent after the flags are set, so listeners receive the final values of
                        // this attempt.
                        Messenger.Default.Send(new OnAddNewDevisCompletedEventArgs() { Success = SaveSuccess, MutuelleFilesMissing = MutuelleFilesMissing });
                    }
                });
        }

        private async Task<int> AddNewDevisAsync(int practitionerPosition, int patientId, int devisId)
        {
            var mutuelleFiles = await _patientService.GetMutuelleFilesAsync(patientId);
            // The files are fetched again here instead of reusing the constructor's result, so the
            // devis is not sent when the list is empty at save time; a null list would make Any
            // throw and fault the task, which the handler treats as a failure.
            if (!mutuelleFiles.Any())
            {
                return -1;
            }

            var item = await _thirdPartyService.AddFeedjiDevisAndSignalAsync(new FeedjiDevis()
            {
                PractitionerId = practitionerPosition,
                PatientId = patientId,
                DevisId = devisId,
                Kind = Kind,
                MachineId = CalbeVo.Security.FingerPrint.MachineId
            });

            return (item == null) ? 1 : 0;
        }
        #endregion
    }
}
