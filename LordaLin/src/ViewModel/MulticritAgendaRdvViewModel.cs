/*
 * Searches one cabinet's appointments over a date range, shows them in a filterable list, and
 * writes a text annotation onto the visible appointments that have a patient, optionally also
 * creating a saved multi-criteria search named after that annotation. A search starts at
 * SearchResultCommand, goes through RunSearchResults into the SearchResults background task, which
 * pages appointments and then patient records from the services and pushes entries into RdvListe
 * on the UI thread. The count and flag properties are all computed from RdvListe and its Visible
 * flags, so RaiseItemsPropertiesChange must be called after any change to them. Annotation texts
 * already used are kept in a JSON file shared by all cabinets, loaded when SetCabinetId is called
 * and rewritten after an annotation run. SetCabinetId is expected before searching or annotating,
 * because both the search and the annotation run use CabinetID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using CalbeVo.Helpers;
using PeltaTro.CaldelixNetModel.ComposedModel;
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;
using Cyvelix.Presentation.Controls;
using Cyvelix.Presentation.Managers;
using Cyvelix.WebApi.Client.Services;
using Newtonsoft.Json;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Telerik.Windows.Data;
using LordaLin.Model.Multicritères;

namespace LordaLin.ViewModel
{
    public class MulticritAgendaRdvViewModel : ViewModelBase
    {
        /// <summary>
        /// Every use of the logger goes through the null-conditional operator, so a null logger
        /// only turns logging off.
        /// </summary>
        private readonly ILogManager _logger;
        /// <summary>
        /// Supplies act colors, appointment pages, appointment updates, the existing multi-criteria
        /// searches and the insertion of new ones.
        /// </summary>
        private readonly IPractitionerService _practitionerService;
        private readonly IPatientService _patientService;

        /// <summary>
        /// Used only in the interpolated log lines; the other log lines spell the class name out
        /// themselves.
        /// </summary>
        private const string LogPrefix = "MulticritAgendaViewModel";
        /// <summary>
        /// Target name of the message box control used for the date warning and the annotation
        /// results.
        /// </summary>
        private const string MessageControlName = "MulticritAgendaMsgBox";
        /// <summary>
        /// Target name of the waiting message shown during an annotation run and hidden in its
        /// finally block.
        /// </summary>
        private const string WaitingControlName = "MulticritAgendaWaitingMsg";

        /// <summary>
        /// Token source of the most recent search, kept so that a new search or the cancel command
        /// can stop the one still running.
        /// </summary>
        private CancellationTokenSource CurrentSearchCancellationTokenSource = null;
        /// <summary>
        /// Task of the most recent search; IsCompleted on it decides whether a cancel is still
        /// worth sending.
        /// </summary>
        private Task CurrentSearch = null;
        /// <summary>
        /// Static, so at most one SearchResults body runs at a time across every instance of this
        /// view model; a later search waits until the earlier one has released it.
        /// </summary>
        private static SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

        public MulticritAgendaRdvViewModel(ILogManager logger, IPractitionerService practitionerService, IPatientService patientService)
        {
            _logger = logger;
            _practitionerService = practitionerService;
            _patientService = patientService;
        }

        #region Multicriteria Fields and Properties

        /// <summary>
        /// Pairs each act type with its color; the color's ColorId is a bit mask tested against an
        /// appointment's TypeActe. The list is filled lazily by the first search and is reloaded
        /// only while it is empty.
        /// </summary>
        private List<Tuple<AgendaCouleurActe, AgendaCouleurV3>> TypesActes = new List<Tuple<AgendaCouleurActe, AgendaCouleurV3>>();

        /// <summary>
        /// Cabinet whose appointments, act types, annotations and multi-criteria searches are used;
        /// it is also passed as the practitioner argument of the services.
        /// </summary>
        private int CabinetID { get; set; }

        /// <summary>
        /// Set to true only after the search has taken the semaphore, and set back to false on the
        /// UI thread in the search's finally block or by ResetData.
        /// </summary>
        private bool rechercheEnCours = false;
        public bool RechercheEnCours
        {
            get
            {
                return rechercheEnCours;
            }
            set
            {
                Set(ref rechercheEnCours, value);
            }
        }

        /// <summary>
        /// The default range runs from two months before today up to today; ResetData restores the
        /// same two values.
        /// </summary>
        private DateTime selectedDateFrom = DateTime.Today.AddMonths(-2);
        public DateTime SelectedDateFrom
        {
            get
            {
                return selectedDateFrom;
            }
            set
            {
                Set(ref selectedDateFrom, value);
            }
        }




        private DateTime selectedDateTo = DateTime.Today;
        public DateTime SelectedDateTo
        {
            get
            {
                return selectedDateTo;
            }
            set
            {
                Set(ref selectedDateTo, value);
            }
        }

        private ObservableCollection<AgendaRdvEntry> rdvListe = new ObservableCollection<AgendaRdvEntry>();
        public ObservableCollection<AgendaRdvEntry> RdvListe
        {
            get
            {
                return rdvListe;
            }
            set
            {
                Set(ref rdvListe, value);
            }
        }

        /// <summary>
        /// All three result counts are computed on every read; a bound view sees new values only
        /// when RaiseItemsPropertiesChange is called.
        /// </summary>
        public bool SomeResultFound
        {
            get
            {
                return RdvListe.Count > 0;
            }
        }

        public int NbResultFound
        {
            get
            {
                return RdvListe.Count;
            }
        }

        /// <summary>
        /// Counts distinct patients, not appointments: three appointments for patient 7 and one for
        /// patient 9 give 2.
        /// </summary>
        public int NbFichesPatientFound
        {
            get
            {
                return RdvListe.Where(entry => entry.IDPatient.HasValue).Select(rdv => rdv.IDPatient.Value).Distinct().Count();
            }
        }

        private bool showAnnotationWindow = false;
        public bool ShowAnnotationWindow
        {
            get
            {
                return showAnnotationWindow;
            }
            set
            {
                Set(ref showAnnotationWindow, value);
            }
        }

        /// <summary>
        /// One file in the application's data folder holds the annotations of every cabinet, each
        /// entry tagged with its PraticienID.
        /// </summary>
        private string AnnotationsFilePath
        {
            get
            {
                return System.IO.Path.Combine(ApplicationHelper.CyvelixDataPath(), "RdvAnnotations.txt");
            }

        }
        private string annotation = string.Empty;
        public string Annotation
        {
            get
            {
                return annotation;
            }
            // While auto-fill is on, the search name follows the annotation. A blank annotation
            // empties the name. An empty name becomes the first 50 characters of the annotation
            // plus "_" and the day and month of each date, as text_DDMM_DDMM. A name that still
            // contains the previous annotation gets that text replaced by the new, truncated one,
            // so characters the user added around it are kept.
            set
            {
                if (this.AutoFillRechercheMulticritName)
                {
                    if (string.IsNullOrWhiteSpace(value))
                        this.NomRechercheMulticrit = string.Empty;
                    else if (string.IsNullOrWhiteSpace(this.NomRechercheMulticrit))
                        this.NomRechercheMulticrit = value.Substring(0, value.Length > 50 ? 50 : value.Length)
                            + "_" + this.SelectedDateFrom.ToString("ddMM")
                            + "_" + this.SelectedDateTo.ToString("ddMM");
                    else if (this.NomRechercheMulticrit.Contains(this.annotation))
                        this.NomRechercheMulticrit = this.NomRechercheMulticrit.Replace(this.annotation, value.Substring(0, value.Length > 50 ? 50 : value.Length));
                }
                // The backing field is updated only after the name logic, because the replace
                // branch above needs the previous annotation.
                Set(ref annotation, value);
                // The annotation command can run only with a non-blank annotation, so its state is
                // refreshed on every change.
                AnnotationCommand.RaiseCanExecuteChanged();
            }
        }

        private ObservableCollection<AnnotationElement> annotations = new ObservableCollection<AnnotationElement>();
        public ObservableCollection<AnnotationElement> Annotations
        {
            get
            {
                return annotations;
            }
            set
            {
                Set(ref annotations, value);
            }
        }

        /// <summary>
        /// Visible is set by UpdateFilteredResultCommand from the grid's filtered items, so this
        /// list holds what the user currently sees, not every result.
        /// </summary>
        private List<AgendaRdvEntry> FilteredSelection
        {
            get
            {
                return this.RdvListe.Where(rdv => rdv.Visible).ToList();
            }
        }

        public int NbItemsInList
        {
            get
            {
                return this.FilteredSelection.Count();
            }
        }

        public bool SomeItemsInList
        {
            get
            {
                return this.NbItemsInList > 0;
            }
        }

        public int NbFichesPatientInList
        {
            get
            {
                return this.FilteredSelection.Where(entry => entry.IDPatient.HasValue).Select(rdv => rdv.IDPatient.Value).Distinct().Count();
            }
        }

        /// <summary>
        /// Counts appointments rather than patients, because each visible appointment with a
        /// patient is updated once during an annotation run.
        /// </summary>
        public int NbItemsInListForAnnotation
        {
            get
            {
                return this.FilteredSelection.Where(entry => entry.IDPatient.HasValue).Count();
            }
        }

        public bool SomeItemsInListForAnnotation
        {
            get
            {
                return this.NbItemsInListForAnnotation > 0;
            }
        }

        /// <summary>
        /// True when the grid filter hides at least one result: 40 results with 25 visible gives
        /// true.
        /// </summary>
        public bool IsFilterActive
        {
            get
            {
                return this.NbResultFound > this.NbItemsInList;
            }
        }

        private bool creerRechercheMulticrit = false;
        public bool CreerRechercheMulticrit
        {
            get
            {
                return creerRechercheMulticrit;
            }
            set
            {
                Set(ref creerRechercheMulticrit, value);
            }
        }

        /// <summary>
        /// Both action flags depend on RechercheEnCours, so neither export nor annotation is
        /// offered while entries are still arriving.
        /// </summary>
        public bool CanExport
        {
            get
            {
                return this.SomeItemsInList && !RechercheEnCours;
            }
        }

        public bool CanAnnotate
        {
            get
            {
                return this.SomeItemsInListForAnnotation && !RechercheEnCours;
            }

        }

        private string nomRechercheMulticrit = string.Empty;
        public string NomRechercheMulticrit
        {

            get { return this.nomRechercheMulticrit; }
            // When a multi-criteria search is requested, the annotation command also needs a
            // non-blank name, hence the refresh after each change.
            set
            {
                Set(ref nomRechercheMulticrit, value);
                this.AnnotationCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Starts true and is turned off by StopAutoFillNomRechercheMulticritCommand; it is turned
        /// back on when the annotation window opens and by ResetData.
        /// </summary>
        private bool autoFillRechercheMulticritName = true;
        public bool AutoFillRechercheMulticritName
        {
            get { return this.autoFillRechercheMulticritName; }
            set
            {
                Set(ref autoFillRechercheMulticritName, value);
            }
        }

        #endregion

        #region Check and call method

        /// <summary>
        /// Changing the cabinet reloads the saved annotations right away, since LoadAnnotations
        /// keeps only the entries whose PraticienID equals the new id.
        /// </summary>
        public void SetCabinetId(int cabId)
        {
            CabinetID = cabId;
            LoadAnnotations();
        }

        /// <summary>
        /// Rebuilds TypesActes from the service. Any exception is only logged and leaves the list
        /// empty, so the next search tries again.
        /// </summary>
        public async Task GetTypesActesAsync()
        {
            try
            {
                if (TypesActes != null)
                    TypesActes.Clear();

                var result = await _practitionerService?.GetColorsAndActesByPractitionerAsync(CabinetID);

                if (result != null && result.Count > 0)
                {
                    result.ForEach(typeA =>
                    {
                        // Each act's color value is turned into an AgendaCouleurV3, whose ColorId
                        // is later ANDed with each appointment's TypeActe.
                        var couleurV3 = AgendaCouleurV3.FromColor(typeA.Color);
                        TypesActes.Add(new Tuple<AgendaCouleurActe, AgendaCouleurV3>(typeA, couleurV3));
                    });

                }
            }
            catch (Exception ex)
            {
                _logger?.Error("MulticritAgendaViewModel - GetTypesActesAsync", ex);
            }
        }
        #endregion

        #region Search results Methods

        /// <summary>
        /// Entry point of the search command: checks the dates, cancels a search that is still
        /// running, then starts a new one and keeps its task and token source.
        /// </summary>
        private void RunSearchResults()
        {

            // An unset date (MinValue) or a start after the end only shows a warning, and no
            // search starts.
            if (SelectedDateFrom == DateTime.MinValue ||
                SelectedDateTo == DateTime.MinValue ||
                SelectedDateFrom > SelectedDateTo)
            {
                MessageControlManager.GetInstance.DisplayMessage(this,
                        "InvalidDateMessage",
                        MessageControlName,
                        MsgType.Warning,
                        "Impossible d'éffectuer la recherche",
                        "Date de début ou de fin invalide.");
                return;
            }
            try
            {
                // The cancel is sent only if the previous search is still running and has not
                // already been cancelled.
                if (CurrentSearchCancellationTokenSource != null
                    && !CurrentSearchCancellationTokenSource.IsCancellationRequested
                    && CurrentSearch != null
                    && !CurrentSearch.IsCompleted)
                {
                    CurrentSearchCancellationTokenSource.Cancel();
                }

                // A fresh token source for each search, so cancelling it stops only the search
                // started here.
                var token = new CancellationTokenSource();
                CurrentSearch = SearchResults(
                    CabinetID
                    , SelectedDateFrom
                    , SelectedDateTo
                    , token.Token);
                // Stored after SearchResults returns. SearchResults hands its work to Task.Run and
                // returns at once, so CurrentSearch already holds the running task.
                CurrentSearchCancellationTokenSource = token;

            }
            catch (Exception ex)
            {
                _logger?.Error("MulticritAgendaViewModel - FindActesFromSearchText", ex);
            }
        }

        /// <summary>
        /// Returns the background task that fills RdvListe. Appointments without a patient are
        /// shown first, then appointments with a patient are added page by page as their patient
        /// data arrives. Cancellation is checked between service calls; on return the finally block
        /// still clears RechercheEnCours and releases the semaphore.
        /// </summary>
        private Task SearchResults(int pratIndex, DateTime dateFrom, DateTime dateTo, CancellationToken cancellationToken)
        {
            // Runs on the calling thread before the task starts, so the old results disappear at
            // once; a previous search stops only at its next cancellation check.
            RdvListe.Clear();
            return Task.Run(async () =>
            {
                // Waits without the token, so a new search can queue behind a cancelled one until
                // that one reaches a check and returns.
                await semaphoreSlim.WaitAsync();
                // RechercheEnCours is bound to the view, so it is changed on the UI thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RechercheEnCours = true;
                });
                try
                {
                    // Retrieve dental acts
                    if (TypesActes == null || TypesActes.Count == 0)
                    {
                        _logger?.Info("MulticritAgendaViewModel - SearchResults : Récupération des types d'actes");
                        // Act types load only on the first search, or after an earlier load ended
                        // with nothing.
                        await GetTypesActesAsync();
                    }

                    // Retrieve Rdvs
                    var daysCount = 15;
                    // Day offset from dateFrom passed to the service with a page size of 15 days.
                    var loadedDays = 0;
                    var rdvList = new List<Rdv>();
                    var resultList = new List<Rdv>();

                    _logger?.Info("MulticritAgendaViewModel - SearchResults : Recherche des rdvs...");
                    do
                    {
                        // Each call asks for one window of appointments. Results add up in
                        // resultList; a null page ends the loop.
                        rdvList = await _practitionerService.GetAppointmentsAsync(pratIndex, dateFrom, dateTo, loadedDays, daysCount);
                        if (rdvList != null && rdvList.Count > 0)
                            resultList.AddRange(rdvList);

                        // The offset moves on by 16 each time. For a 61-day range the calls use
                        // offsets 0, 16, 32 and 48; after the fourth, dateFrom plus 64 days is
                        // past dateTo and the loop stops.
                        loadedDays += daysCount+1;

                        // A cancelled search returns without changing RdvListe; the finally block
                        // still resets the state.
                        if (cancellationToken.IsCancellationRequested)
                            return;

                    } while (rdvList != null && dateFrom + new TimeSpan(loadedDays, 0,0,0) < dateTo);

                    _logger?.Info($"{LogPrefix} - SearchResults : {resultList.Count} rdvs trouvés");

                    if (cancellationToken.IsCancellationRequested)
                        return;

                    // Retrieve patient data
                    var validResultList = resultList.Where(x => x.NumeroClient != 0);
                    // Appointments with NumeroClient 0 have no patient to fetch, so only the
                    // distinct non-zero numbers are requested.
                    var patientIdsToFind = validResultList.Select(x => x.NumeroClient).Distinct().ToList();
                    _logger?.Info($"{LogPrefix} - SearchResults : {patientIdsToFind.Count} fiches patient");
                    // Patient records are requested 50 ids at a time, by offset into
                    // patientIdsToFind.
                    var pagingQuantitySize = 50;

                    List<PatientV3> allPatientsPaging = new List<PatientV3>();
                    List<PatientV3> patientsPaging = new List<PatientV3>();

                    // Display result
                    _logger?.Info("MulticritAgendaViewModel - SearchResults : Conversion des données de rdv");
                    // Each Rdv is converted to an AgendaRdvEntry through a cast on the entry type.
                    var RdvEntries = resultList.Select(rdv => (AgendaRdvEntry)rdv).ToList();
                    _logger?.Info($"{LogPrefix} - SearchResults : {RdvEntries.Count} rdvs transformés");

                    // Retrieve Rdvs associated dental acts
                    _logger?.Info("MulticritAgendaViewModel - SearchResults : Recherche des types d'actes associés...");
                    // An appointment gets every act type whose bit mask shares at least one bit
                    // with its TypeActe. A TypeActe of 5 (binary 101) matches ColorIds 1 and 4, so
                    // the entry lists two act types with their colors.
                    if (TypesActes != null && TypesActes.Count > 0)
                        RdvEntries.ForEach(entry =>
                        {
                            foreach (var typeActe in TypesActes)
                            {
                                if ((typeActe.Item2.ColorId & entry.TypeActe) != 0)
                                {
                                    entry.TypesActeInfos.Add(typeActe.Item1);
                                    entry.TypesActeCouleurV3.Add(typeActe.Item2);
                                }
                            }
                        });

                    _logger?.Info("MulticritAgendaViewModel - SearchResults : Affichage des rdv sans fiche patient ...");
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        _logger?.Info("MulticritAgendaViewModel - SearchResults : Mise à jour de l'affichage...");
                        // Entries without a patient need no further data, so they are shown before
                        // the patient pages are fetched.
                        RdvEntries.Where(entry => !entry.IDPatient.HasValue).ToList().ForEach(RdvListe.Add);
                        _logger?.Info($"{LogPrefix} - SearchResults : {RdvListe.Count} rdvs ajoutés.");
                        RaiseItemsPropertiesChange();
                    });

                    _logger?.Info("MulticritAgendaViewModel - SearchResults : Récupération des données patient...");
                    int patientIndex = 0;
                    do
                    {
                        // Requests the page of patients starting at patientIndex. With 120 ids the
                        // offsets are 0, 50 and 100; the index then reaches 150, past the count,
                        // which ends the loop even if that page was full.
                        patientsPaging = await _patientService.GetPatientsAsync(patientIdsToFind, patientIndex, pagingQuantitySize);
                        patientIndex += pagingQuantitySize;

                        if (patientsPaging != null && patientsPaging.Count > 0)
                        {
                            _logger?.Info($"{LogPrefix} - SearchResults : {patientsPaging.Count} données patient récupérées");
                            // Picks the entries whose patient is in this page, so each entry is
                            // filled and shown once, with the page that holds its patient.
                            var newEntries = RdvEntries.Where(e => patientsPaging.Select(p => p.Id).Contains(e.IDPatient)).ToList();
                            _logger?.Info($"{LogPrefix} - SearchResults : Mise à jour des données patients pour  {newEntries.Count} rdv...");
                            // First finds the matching patient, since the page was chosen to
                            // contain every IDPatient of these entries.
                            newEntries.ForEach(entry => entry.FillPatientData(
                                                                            patientsPaging.First(patient => patient.Id == entry.IDPatient)
                                                                            ));

                            // Checked after the entries are filled but before they are shown, so a
                            // cancelled search adds no more rows.
                            if (cancellationToken.IsCancellationRequested)
                                return;
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                _logger?.Info("MulticritAgendaViewModel - SearchResults : Mise à jour de l'affichage...");
                                newEntries.ForEach(RdvListe.Add);
                                _logger?.Info($"{LogPrefix} - SearchResults : {newEntries.Count} rdvs ajoutés.");
                                RaiseItemsPropertiesChange();
                            });
                            allPatientsPaging.AddRange(patientsPaging);
                        }

                    } while (patientsPaging != null && patientsPaging.Count > 0 && patientIndex <= patientIdsToFind.Count);

                    RdvEntries = null;
                    resultList = null;
                    patientIdsToFind = null;
                    allPatientsPaging = null;
                }
                catch (Exception ex)
                {
                    _logger?.Error("MulticritAgendaViewModel - SearchResults", ex);
                }
                finally
                {
                    // Runs on success, failure and early return alike, so RechercheEnCours always
                    // goes back to false and the next queued search can take the semaphore.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        RechercheEnCours = false;
                        RaiseItemsPropertiesChange();
                    });
                    semaphoreSlim.Release();
                }
            }
                , cancellationToken);
        }

        /// <summary>
        /// Notifies every computed count and flag and refreshes the annotation command. Needed
        /// after any change to RdvListe or to the Visible flags, because none of these properties
        /// raise notifications on their own.
        /// </summary>
        private void RaiseItemsPropertiesChange()
        {
            RaisePropertyChanged(() => SomeResultFound);
            RaisePropertyChanged(() => NbResultFound);
            RaisePropertyChanged(() => NbFichesPatientFound);
            RaisePropertyChanged(() => SomeItemsInList);
            RaisePropertyChanged(() => NbItemsInList);
            RaisePropertyChanged(() => IsFilterActive);
            RaisePropertyChanged(() => NbFichesPatientInList);
            RaisePropertyChanged(() => SomeItemsInListForAnnotation);
            RaisePropertyChanged(() => NbItemsInListForAnnotation);
            RaisePropertyChanged(() => CanAnnotate);
            RaisePropertyChanged(() => CanExport);
            AnnotationCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Same cancel rule as RunSearchResults; the running task returns at its next check, not at
        /// once.
        /// </summary>
        private void StopSearchingResults()
        {
            if (CurrentSearchCancellationTokenSource != null
                && !CurrentSearchCancellationTokenSource.IsCancellationRequested
                && CurrentSearch != null
                && !CurrentSearch.IsCompleted)
            {
                CurrentSearchCancellationTokenSource?.Cancel();
            }
        }


        #endregion

        #region Annotations Methods

        /// <summary>
        /// Replaces Annotations with this cabinet's entries from the shared file. It returns false
        /// and logs on any read or parse error, and a missing file just leaves the list empty.
        /// </summary>
        private bool LoadAnnotations()
        {
            try
            {
                // The clear and the later add are both sent through the dispatcher in that order,
                // so old entries are removed before the new ones are added.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.Annotations.Clear();
                });

                var serializer = new JsonSerializer();
                var annotations = new List<AnnotationElement>();
                if (System.IO.File.Exists(AnnotationsFilePath))
                {
                    using (var reader = System.IO.File.OpenText(AnnotationsFilePath))
                    {
                        var readFromFile = (List<AnnotationElement>)serializer.Deserialize(reader, typeof(List<AnnotationElement>));
                        if (readFromFile != null && readFromFile.Count > 0)
                        {
                            // Entries of other cabinets stay in the file but are not shown here.
                            annotations = readFromFile.Where(a => a.PraticienID == CabinetID).ToList();
                        }
                    }
                }

                // File reading can happen off the UI thread, but the bound collection is changed
                // only through the dispatcher.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    annotations.ForEach(a => this.Annotations.Add(a));
                });
            }
            catch (Exception ex)
            {
                _logger?.Error("MulticritAgendaViewModel - LoadAnnotations", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rewrites the whole file: other cabinets' entries are read back and kept, and this
        /// cabinet's entries are replaced by the in-memory Annotations. It returns false and logs
        /// on any failure.
        /// </summary>
        private bool SaveAnnotations()
        {
            try
            {
                var serializer = new JsonSerializer();
                var annotations = new List<AnnotationElement>();
                if (System.IO.File.Exists(AnnotationsFilePath))
                {
                    using (var reader = System.IO.File.OpenText(AnnotationsFilePath))
                    {
                        var readFromFile = (List<AnnotationElement>)serializer.Deserialize(reader, typeof(List<AnnotationElement>));
                        if (readFromFile != null && readFromFile.Count > 0)
                        {
                            // This cabinet's old entries are dropped here because the current
                            // collection is appended below and already holds them.
                            annotations = readFromFile.Where(a => a.PraticienID != CabinetID).ToList();
                        }
                    }
                }
                annotations.AddRange(this.Annotations);
                // CreateText truncates an existing file, so the file holds exactly the merged
                // list.
                using (var writer = System.IO.File.CreateText(AnnotationsFilePath))
                {
                    serializer.Serialize(writer, annotations);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error("MulticritAgendaViewModel - SaveAnnotations", ex);
                return false;
            }
            return true;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Returns the screen to its initial state: it cancels a running search, restores the
        /// default dates, empties the results and turns the multi-criteria options back to their
        /// defaults.
        /// </summary>
        private void ResetData()
        {
            // Cancels first, so the running search stops at its next check instead of adding rows
            // after the list is cleared.
            this.StopSearchingResults();
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                RechercheEnCours = false;
                SelectedDateFrom = DateTime.Today.AddMonths(-2);
                SelectedDateTo = DateTime.Today;
                RdvListe.Clear();
                RaiseItemsPropertiesChange();
                CreerRechercheMulticrit = false;
                AutoFillRechercheMulticritName = true;
            });
        }

        public RelayCommand SearchResultCommand { get { return searchResultCommand ?? (searchResultCommand = new RelayCommand(() => RunSearchResults())); } }
        private RelayCommand searchResultCommand;

        public RelayCommand CancelSearchCommand { get { return cancelSearchCommand ?? (cancelSearchCommand = new RelayCommand(() => StopSearchingResults())); } }
        private RelayCommand cancelSearchCommand;

        /// <summary>
        /// Receives the items that remain after the grid's filter and marks every result visible or
        /// hidden, which drives FilteredSelection and all of the in-list counts.
        /// </summary>
        public RelayCommand<DataItemCollection> UpdateFilteredResultCommand { get { return updateFilteredResultCommand ??
                    (updateFilteredResultCommand = new RelayCommand<DataItemCollection>((filteredElements) =>
                    {

                        foreach (var item in this.RdvListe)
                        {
                            // Membership in the filtered items is the only rule: an entry missing
                            // from them is hidden.
                            item.Visible = filteredElements.Contains(item);
                        }
                        RaiseItemsPropertiesChange();

                    })); } }
        private RelayCommand<DataItemCollection> updateFilteredResultCommand;

        public RelayCommand ShowAnnotationCommand
        {
            get
            {
                return showAnnotationCommand ?? (showAnnotationCommand = new RelayCommand(() =>
                {
                    // Auto-fill is turned on before Annotation is set to empty, so the Annotation
                    // setter also empties the name.
                    this.AutoFillRechercheMulticritName = true;
                    this.NomRechercheMulticrit = string.Empty;
                    this.Annotation = string.Empty;
                    this.ShowAnnotationWindow = true;
                }));
            }
        }

        private RelayCommand showAnnotationCommand;

        public RelayCommand CancelAnnotationCommand
        {
            get
            {
                return cancelAnnotationCommand ?? (cancelAnnotationCommand = new RelayCommand(() => this.ShowAnnotationWindow = false));
            }
        }
        private RelayCommand cancelAnnotationCommand;
        /// <summary>
        /// A plain property with no change notification; it is true only while an annotation run is
        /// in progress.
        /// </summary>
        public bool ExecutingAnnotationCommand { get; set; } = false;
        public RelayCommand AnnotationCommand
        {
            get
            {
                // The run hides the annotation window, shows a waiting message, then sends each
                // visible appointment that has a patient to the service with the trimmed
                // annotation. If asked, it then creates a multi-criteria search whose name is made
                // unique among the cabinet's existing searches. The result message and the saving
                // of the annotation text follow in the finally block. It can run only with a
                // non-blank annotation and, when a search is requested, a non-blank name.
                return annotationCommand ?? (annotationCommand = new RelayCommand(
                    async () =>
                    {
                        bool res = true;
                        bool? multicrit_saved = false;
                        // The window closes before any service call, so it is not left open during
                        // the updates.
                        ShowAnnotationWindow = false;
                        MessengerInstance.Send<ShowWaitingMessageArgs>(new ShowWaitingMessageArgs
                        {
                            Target = WaitingControlName,
                            Title = "Annotations des rendez-vous",
                            Message = $"{NbItemsInListForAnnotation} rendez-vous en cours d'annotation ({NbFichesPatientInList} fiche(s) patient).\r\nMerci de patienter...",
                            Show = true
                        });
                        try
                        {
                            ExecutingAnnotationCommand = true;
                            // Goes through the setter, so with auto-fill on a name built from the
                            // untrimmed text is updated to the trimmed one.
                            Annotation = Annotation.Trim();
                            // Appointments are updated one after another, each awaited before the
                            // next; an exception stops the loop and the remaining appointments are
                            // not updated.
                            foreach (var rdvEntry in this.FilteredSelection.Where(entry => entry.IDPatient.HasValue))
                            {
                                // Modify Rdvs
                                var rdvData = new RdvChanges();

                                // The appointment is identified by its date and time, duration,
                                // patient, cabinet and chair. A missing date falls back to the
                                // current time, and the duration is Duree in whole minutes.
                                await _practitionerService.UpdateAppointmentsAsync(
                                    new AgendaRdvComposedId()
                                    {

                                        DateRdv = rdvEntry.DateHeureRdv ?? DateTime.Now,
                                        Duration = new TimeSpan(0, (int)rdvEntry.Duree, 0),
                                        NumeroClient = rdvEntry.IDPatient.Value,
                                        NomClient = rdvEntry.NomPatient,
                                        PrenomClient = rdvEntry.PrenomPatient,
                                        NumeroCabinet = rdvEntry.Cabinet,
                                        NumeroFauteuil = rdvEntry.Fauteuil
                                    }, rdvData, Annotation);
                            }
                            // The name is rebuilt here only if it is empty; otherwise the user's
                            // name is just trimmed.
                            if (CreerRechercheMulticrit)
                            {
                                if (string.IsNullOrEmpty(NomRechercheMulticrit))
                                    NomRechercheMulticrit = Annotation.Substring(0, Annotation.Length > 50 ? 50 : Annotation.Length)
                                            + "_" + this.SelectedDateFrom.ToString("ddMM")
                                            + "_" + this.SelectedDateTo.ToString("ddMM");

                                else
                                    NomRechercheMulticrit = NomRechercheMulticrit.Trim();

                                // Existing searches are read so that the new name can be checked
                                // for duplicates. A null list skips the check and the search is
                                // still inserted.
                                var allMulticrits = await _practitionerService.GetMultiCriteriaSearches(CabinetID);
                                bool exist = false;
                                if (allMulticrits != null)
                                {
                                    exist = allMulticrits.Exists(search => search.Description == NomRechercheMulticrit);
                                    if (exist)
                                    {
                                        // Appends "(1)", "(2)" and so on until the name is unused,
                                        // with at most 99 tries. If every try is taken, exist
                                        // stays true and no search is inserted.
                                        int index = 1;
                                        var origin = NomRechercheMulticrit;
                                        var toReplace = NomRechercheMulticrit;
                                        // Matches the "_DDMM_DDMM" date suffix that the auto-fill
                                        // and the empty-name rule append to the annotation.
                                        var patternDate = "_[0-9]{4}_[0-9]{4}";
                                        do
                                        {
                                            // Long names are cut before the suffix is added. For a
                                            // 50-character annotation the name is 60 characters;
                                            // with index 1 the text before the dates is cut to 44
                                            // characters plus "..." (57 in all), and "(1)" brings
                                            // it back to 60. From index 10 seven characters are
                                            // removed, leaving 56 plus "(10)".
                                            bool index_less_than10 = index < 10 && toReplace.Length > 57;
                                            bool index_greater_than10 = index >= 10 && toReplace.Length > 56;

                                            if (index_less_than10 || index_greater_than10)
                                            {
                                                Match matchDate = Regex.Match(origin, patternDate);
                                                if (matchDate.Success)
                                                {
                                                    string beforeDate = origin.Substring(0, matchDate.Index);
                                                    // The cut always starts from the original name, so
                                                    // moving from one to two index digits shortens it
                                                    // from scratch instead of cutting twice.
                                                    string shortened = beforeDate.Substring(0, beforeDate.Length - (index_less_than10 ? 6 : 7)) + "...";
                                                    toReplace = origin.Replace(beforeDate, shortened);
                                                }
                                            }

                                            // A name without the date suffix is never shortened
                                            // and just gets the index added.
                                            NomRechercheMulticrit = toReplace + string.Format("({0})", index);
                                            index++;
                                            exist = allMulticrits.Exists(search => search.Description == NomRechercheMulticrit);
                                        } while (exist && index < 100);
                                    }
                                }
                                // multicrit_saved stays false when no insert happens, and the
                                // result message below then reports that the search could not be
                                // created.
                                if (!exist)
                                    multicrit_saved = await _practitionerService.InsertMultiCriteriaSearchBasedOnSoinLabel(this.CabinetID, Annotation, NomRechercheMulticrit, this.selectedDateFrom, this.SelectedDateTo);
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger?.Error("MulticritAgendaViewModel - AnnotationCommand", ex);
                            res = false;
                        }
                        finally
                        {
                            // The annotation text is remembered once for each cabinet and saved to
                            // the shared file, even when the run failed.
                            if (!Annotations.ToList().Exists(A => string.Compare(Annotation, A.Texte) == 0 && CabinetID == A.PraticienID))
                            {
                                this.Annotations.Add(new AnnotationElement
                                {
                                    PraticienID = CabinetID,
                                    Texte = Annotation
                                });
                                SaveAnnotations();
                            }
                            // The waiting message is hidden by sending the same target without
                            // Show.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                MessengerInstance.Send<ShowWaitingMessageArgs>(new ShowWaitingMessageArgs
                                {
                                    Target = WaitingControlName
                                });
                                if (res)
                                {
                                    // A search that was requested but not confirmed, with a false
                                    // or null result, turns the success message into a warning
                                    // that still reports the appointments as annotated.
                                    if ((CreerRechercheMulticrit)
                                        && (!multicrit_saved.HasValue || !multicrit_saved.Value))
                                        MessageControlManager.GetInstance.DisplayMessage(this,
                                                "AnnotationSuccessMessage",
                                                MessageControlName,
                                                MsgType.Warning,
                                                "Annotation des rendez-vous",
                                                $"{NbItemsInListForAnnotation} rendez-vous annoté(s) avec succès ({NbFichesPatientInList} fiche(s) patient), mais la recherche multicritères associée n'a pas pu être créée.");
                                    else
                                        MessageControlManager.GetInstance.DisplayMessage(this,
                                                "AnnotationSuccessMessage",
                                                MessageControlName,
                                                MsgType.Validation,
                                                "Annotation des rendez-vous",
                                                $"{NbItemsInListForAnnotation} rendez-vous annoté(s) avec succès ({NbFichesPatientInList} fiche(s) patient).{(CreerRechercheMulticrit ? "\r\nRecherche multicritères créée avec succès." : "")}");
                                }
                                else
                                    MessageControlManager.GetInstance.DisplayMessage(this,
                                                "AnnotationErrorMessage",
                                                MessageControlName,
                                                MsgType.Error,
                                                "Annotation des rendez-vous",
                                                "Erreur lors de l'annotation.");
                            });
                            // Cleared after the result message has been queued, once the
                            // appointment updates and the search creation have finished or failed.
                            ExecutingAnnotationCommand = false;
                        }
                    },
                    () => !String.IsNullOrWhiteSpace(Annotation) && (!CreerRechercheMulticrit || !string.IsNullOrWhiteSpace(this.NomRechercheMulticrit))
                ));
            }
        }
        private RelayCommand annotationCommand;


        public RelayCommand ResetDataCommand { get { return resetDataCommand ?? (resetDataCommand = new RelayCommand(() => ResetData())); } }
        private RelayCommand resetDataCommand;

        /// <summary>
        /// Only turns auto-fill off, after which the Annotation setter no longer changes the search
        /// name.
        /// </summary>
        public RelayCommand StopAutoFillNomRechercheMulticritCommand
        {
            get
            {
                return stopAutoFillNomRechercheMulticritCommand ?? (stopAutoFillNomRechercheMulticritCommand = new RelayCommand(() =>
                {
                    if (this.AutoFillRechercheMulticritName)
                        this.AutoFillRechercheMulticritName = false;
                }));
            }
        }
        private RelayCommand stopAutoFillNomRechercheMulticritCommand;

        #endregion
    }
}
