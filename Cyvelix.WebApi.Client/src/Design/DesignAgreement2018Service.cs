/*
 * Serves the 2018 agreement data from memory. The constructor builds a fixed set of scales, graphs
 * and stages tied to one agreement, and every query answers from those objects, or from random
 * values, after a fixed Task.Delay. InitAsync must run first: it loads Practitioners through the
 * practitioner service and then creates one random progression per practitioner. BuildServices,
 * GetAllProgressionsAsync and the Context property all read Practitioners. Context turns the
 * lazily yielded codes, one set per practitioner, into a cached data context and fills each
 * scale's Steps from the steps those codes reference. The progression list is cached after its
 * first generation, so later calls return the same random values.
 */
using CalbeVo.Diagnostic;
using PeltaTro.Agreement;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Design
{
    public class DesignAgreement2018Service : IAgreement2018Service
    {

        private readonly IActeParamService _acteParamService;
        /// <summary>
        /// Only InitAsync uses the logger, through a null-conditional call, so a null logger is
        /// tolerated.
        /// </summary>
        private readonly ILogManager _logger;
        private readonly IPractitionerService _practitionerService;
        /// <summary>
        /// The graphs, stages and codes hold these scale objects by reference. The Context getter
        /// overwrites each scale's Steps on every read, so these objects change after construction.
        /// </summary>
        private List<Agreement2018Scale> scales;
        private List<Agreement2018Stage> stages;
        private List<Agreement2018Graph> graphs;
        /// <summary>
        /// Stays null until the first read of Context and is then kept. Its Codes list is fixed
        /// from that first read, even though later reads rebuild the scale steps.
        /// </summary>
        private Agreement2018DataContext context;

        /// <summary>
        /// The single agreement that every stage and progression points to. The constructor later
        /// sets its Stages to the stage list, so stages and agreement reference each other.
        /// </summary>
        private Agreement2018 agreement = new Agreement2018
        {
            Agreement2018Id = Guid.Parse("DDD0C23E-0669-4FFD-B60D-0480ED86FA2C"),
            Description = "Premier chapitre de la convention",
            StartDate = new DateTime(2019, 04, 01)
        };

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="practitionerService"></param>
        public DesignAgreement2018Service(ILogManager logger, IPractitionerService practitionerService, IActeParamService acteParamService)
        {
            _logger = logger;
            _practitionerService = practitionerService;
            _acteParamService = acteParamService;

            // The prefix increment starts the ids at 1, so the four scales get ScaleId 1 to 4 in
            // list order. The graphs below pick scales by that same position, so scales[2] is the
            // third scale with ScaleId 3.
            int id = 0;

            scales = new List<Agreement2018Scale>
            {
                new Agreement2018Scale
                {
                    ScaleId = ++id,
                    ScaleName = "Matériau"
                },
                new Agreement2018Scale
                {
                    ScaleId = ++id,
                    ScaleName = "Localisation"
                },
                new Agreement2018Scale
                {
                    ScaleId = ++id,
                    ScaleName = "Service"
                },
                new Agreement2018Scale
                {
                    ScaleId = ++id,
                    ScaleName = "Panier de soin"
                }
            };

            // Same prefix-increment numbering, giving graph ids 1 to 3 and, below, stage ids 1 to
            // 3.
            int graphId = 0;

            // Each graph pairs a primary and a secondary scale by list index, so reordering the
            // scale list changes every graph. Graph 1 is Matériau then Localisation, graph 2 is
            // Service then Panier de soin, and graph 3 is Service then Matériau.
            graphs = new List<Agreement2018Graph>
            {
                new Agreement2018Graph
                {
                    GraphId = ++graphId,
                    OrderBy = scales[0],
                    ThenOrderBy = scales[1],
                },
                new Agreement2018Graph
                {
                    GraphId = ++graphId,
                    OrderBy = scales[2],
                    ThenOrderBy = scales[3],
                },
                new Agreement2018Graph
                {
                    GraphId = ++graphId,
                    OrderBy = scales[2],
                    ThenOrderBy = scales[0],
                }
            };

            int stageId = 0;

            // BuildServices looks up these stage names with First, so renaming one here makes
            // BuildServices throw InvalidOperationException when it is enumerated. The first two
            // stages share the same graph instance.
            stages = new List<Agreement2018Stage>
            {
               new Agreement2018Stage
               {
                    StageId = ++stageId,
                    Agreement = agreement,
                    AgreementId = agreement.Agreement2018Id,
                    StageName = "Les couronnes",
                    Graphs = new Agreement2018Graph[] { graphs[0] }.ToList()
               },
               new Agreement2018Stage
               {
                    StageId = ++stageId,
                    Agreement = agreement,
                    AgreementId = agreement.Agreement2018Id,
                    StageName = "Les bridges",
                    RemovedItems = new List<Agreement2018RemovedItem>(){
                        new Agreement2018RemovedItem()
                        {
                            // A removed item attached to the stage itself; some scale steps in
                            // BuildServices carry their own lists of the same type.
                            CcamCode = "HBLD023"
                        }
                    },
                    Graphs = new Agreement2018Graph[] { graphs[0] }.ToList()
               },
               new Agreement2018Stage
               {
                    StageId = ++stageId,
                    Agreement = agreement,
                    AgreementId = agreement.Agreement2018Id,
                    StageName = "Les paniers de soin",
                    Graphs = new Agreement2018Graph[] { graphs[1], graphs[2] }.ToList()
               }
            };

            // Completes the two-way link: each stage already points to agreement, and now
            // agreement lists the stages.
            agreement.Stages = stages;

        }

        /// <summary>
        /// Singleton methods to get data context
        /// </summary>
        private Agreement2018DataContext Context
        {
            get
            {

                // BuildServices is an iterator, so nothing runs here yet. The sequence reads
                // Practitioners when it is enumerated, so InitAsync must have set it first. Every
                // enumeration creates new code and step objects.
                var services = BuildServices(scales, stages);

                // Still lazy: each pass over scaleSteps re-runs BuildServices from the start.
                var scaleSteps = services.SelectMany(x => x.Scales);

                foreach(var scale in scales)
                {
                    // Steps is replaced on every read of Context rather than appended to, so
                    // repeated reads do not pile up entries.
                    scale.Steps = new List<Agreement2018ScaleStep>();

                    // This runs one enumeration per scale. Within one pass, every practitioner's
                    // codes reference the same step instances, so Distinct collapses those
                    // repeats. For example, steps[5] appears in five crown codes per practitioner;
                    // with three practitioners that is 15 references, which become one entry. With
                    // no practitioners, every scale ends with empty Steps.
                    foreach(var s in scaleSteps.Where(x => x.ScaleId == scale.ScaleId).Distinct())
                    {
                        scale.Steps.Add(s);
                    }
                }

                // The context is created only on the first read, and later reads return it
                // unchanged. Codes therefore stays the list built at that moment. The Steps filled
                // above come from separate enumerations, so they are different instances from the
                // steps inside Codes.
                return context ?? (context = new Agreement2018DataContext
                {
                    Scales = this.scales,
                    Stages = this.stages,
                    Codes = services.ToList()
                });
            }
        }

        /// <summary>
        /// Gets the practitioners
        /// </summary>
        public List<PractitionerResource> Practitioners { get; private set; }

        /// <summary>
        /// Gets the progressions of all practitioners
        /// </summary>
        public List<Agreement2018Progression> Progressions { get; private set; }

        /// <summary>
        /// Initializes application
        /// </summary>
        /// <returns></returns>
        public async Task<bool> InitAsync()
        {
            // Returns true only when practitioners load and one progression exists per
            // practitioner. A null practitioner list, a count mismatch or any exception gives
            // false. Because an existing Progressions list is reused, a later call after the
            // practitioner count changes returns false.
            try
            {
                // Gets the list of practitioners
                Practitioners = await _practitionerService.GetAllAsync();

                // Check practitioners and return an error if no practitioner
                if (Practitioners != null)
                {
                    // Gets the progressions
                    await GetAllProgressionsAsync();

                    // Check if everything is correct before returning
                    return Progressions != null && Progressions.Count == Practitioners.Count;
                }
            }
            catch (Exception ex)
            {
                // With no logger, the exception is dropped and the method still falls through to
                // return false.
                _logger?.Fatal("Echec de l'initialisation du programme", ex);
            }

            // Something went rong
            return false;
        }

        /// <summary>
        /// Gets the 2018 agreements and services where the code appears
        /// </summary>
        /// <param name="practitionerPosition"></param>
        /// <returns></returns>
        public async Task<List<Agreement2018Code>> GetCodesByPractitionerAsync(int practitionerPosition)
        {
            // Waits one second, then filters the context. On the first call this also builds the
            // context, which needs Practitioners to be set.
            await Task.Delay(millisecondsDelay: 1000);

            // NumeroCabinet is a ushort promoted to int for the comparison, so a position outside
            // 0 to 65535 never matches. A known position yields its 21 codes; an unknown one
            // yields an empty list.
            return Context.Codes.Where(x => x.NumeroCabinet == practitionerPosition).ToList();
            
        }

        /// <summary>
        /// Gets the progression of the 2018 agreement from the specified practitioner
        /// </summary>
        /// <returns></returns>
        public async Task<Agreement2018Progression> GetProgressionByPractitionerAsync(int practitionerPosition, Guid? agreementId = null)
        {
            // Always goes through GetAllProgressionsAsync, so each call waits at least two seconds
            // and generates the progressions if none exist yet.
            var progressions = await GetAllProgressionsAsync();

            // Returns null when no progression has this position.
            return progressions.FirstOrDefault(x => x.PractitionerPosition == practitionerPosition);
        }

        /// <summary>
        /// Gets the progression of the 2018 agreement from all practitioner
        /// </summary>
        /// <returns></returns>
        public async Task<List<Agreement2018Progression>> GetAllProgressionsAsync(Guid? agreementId = null)
        {
            // The two-second wait happens on every call, even when the cached list is returned.
            await Task.Delay(millisecondsDelay: 2000);

            var rand = new Random();

            // Progressions are generated only when Progressions is null; otherwise the cached list
            // is returned as is and no random values are drawn. This throws if Practitioners is
            // still null. CurrentProgressionStep ranges from 0 to stages.Count - 1, here 0 to 2.
            // LastAccessAt_locale is set when Next(2) returns 1, to 5–19 days plus 8–149 hours
            // ago. ProcessCompletedAt_locale is set only when Next(10) returns 9, one chance in
            // ten, to 1–4 days plus 0–7 hours ago.
            var result = Progressions ?? Practitioners.Select(x => new Agreement2018Progression
            {
                PractitionerPosition = x.ExternalId,
                Agreement = agreement,
                AgreementId = agreement.Agreement2018Id,
                CurrentProgressionStep = rand.Next(stages.Count),
                LastAccessAt_locale = rand.Next(2) > 0 ? DateTime.Now.AddDays(-rand.Next(5, 20)).AddHours(-rand.Next(8, 150)) : (DateTime?)null,
                ProcessCompletedAt_locale = rand.Next(10) > 8 ? DateTime.Now.AddDays(-rand.Next(1, 5)).AddHours(-rand.Next(8)) : (DateTime?)null
            }).ToList();

            // Storing the list here is what lets later calls, and InitAsync's count check, see the
            // same progressions.
            Progressions = result;

            // Returns the result
            return result;
        }

        /// <summary>
        /// Updates the progression of the 2018 agreement from all practitioner
        /// </summary>
        /// <returns></returns>
        public async Task<bool> UpdateProgressionAsync(Agreement2018Progression progression)
        {
            // Waits two seconds and returns a random outcome without storing anything.
            await Task.Delay(millisecondsDelay: 2000);

            var rand = new Random();
            // Next(10) gives 0 to 9, and values 2 to 9 give true, so about eight calls in ten
            // report success.
            return rand.Next(10) > 1;
        }

        /// <summary>
        /// SERVICES
        /// 
        /// 1 - les couronnes
        /// 2 - les bridges
        /// 3 - les onlays
        /// 4 - les inlay core
        /// 5 - les paniers de soin (parodontie, monodentaire 1, 2, 3)
        /// 
        /// </summary>
        /// <returns></returns>
        private IEnumerable<Agreement2018Code> BuildServices(List<Agreement2018Scale> scales, List<Agreement2018Stage> stages)
        {
            // Each lookup uses First, so a missing stage or scale name throws
            // InvalidOperationException on first enumeration, before any code is yielded.
            var stage = stages.First(x => x.StageName == "Les couronnes");
            var scaleMateriau = scales.First(x => x.ScaleName == "Matériau");
            var scaleLoc = scales.First(x => x.ScaleName == "Localisation");
            var scaleService = scales.First(x => x.ScaleName == "Service");
            var scalePanier = scales.First(x => x.ScaleName == "Panier de soin");

            // These step instances live inside the iterator, so each enumeration makes fresh ones
            // that all codes of that pass share. Codes pick steps by list index, which equals
            // ScaleStepId minus one: steps[5] is ScaleStepId 6. Inserting or reordering steps
            // changes which step every later code references.
            var steps = new List<Agreement2018ScaleStep>
            {
                new Agreement2018ScaleStep { ScaleStepId = 1, Title = "Céramo-métallique", Scale = scaleMateriau, ScaleId = scaleMateriau.ScaleId,
                    RemovedItems = new List<Agreement2018RemovedItem> { new Agreement2018RemovedItem { CcamCode = "HBLD036" } }
                },
                new Agreement2018ScaleStep { ScaleStepId = 2, Title = "Monobloc zircone", Scale = scaleMateriau, ScaleId = scaleMateriau.ScaleId },
                new Agreement2018ScaleStep { ScaleStepId = 3, Title = "Monobloc hors zircone", Scale = scaleMateriau, ScaleId = scaleMateriau.ScaleId },
                new Agreement2018ScaleStep { ScaleStepId = 4, Title = "Céramo-céramique", Scale = scaleMateriau, ScaleId = scaleMateriau.ScaleId },
                new Agreement2018ScaleStep { ScaleStepId = 5, Title = "Alliage précieux", Scale = scaleMateriau, ScaleId = scaleMateriau.ScaleId },
                new Agreement2018ScaleStep { ScaleStepId = 6, Title = "Incisives, Canines, 1ères prémolaires", Scale = scaleLoc, ScaleId = scaleLoc.ScaleId },
                new Agreement2018ScaleStep { ScaleStepId = 7, Title = "2nde prémolaire", Scale = scaleLoc, ScaleId = scaleLoc.ScaleId },
                new Agreement2018ScaleStep { ScaleStepId = 8, Title = "Molaires", Scale = scaleLoc, ScaleId = scaleLoc.ScaleId },
            };

            // The counter runs across all stages and practitioners, so ids are grouped by stage.
            // With two practitioners, the crown codes get 1 to 18, the bridge codes 19 to 24 and
            // the basket codes 25 to 42.
            int serviceId = 0;

            // Nine crown codes per practitioner. Each combines one material step (index 0 to 4)
            // with one or more location steps (index 5 to 7).
            foreach(var practitioner in Practitioners)
            {
                // GetCodesByPractitionerAsync compares against this ushort cast of ExternalId.
                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD634",
                    CyvelixCode = "CC1",
                    CouleurActe = 0x000000,
                    Description_20charmax = "Couronne blabla",
                    Price = 89,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[0],
                        steps[5]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD491",
                    CyvelixCode = "CC2",
                    CouleurActe = 0x000000,
                    Description_20charmax = "Couronne blabla 2",
                    Price = 90,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[0],
                        steps[6]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD734",
                    CyvelixCode = "CC3",
                    CouleurActe = 0x000000,
                    Description_20charmax = "Couronne blabla 3",
                    Price = 91,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[0],
                        steps[7]
                    }
                };


                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD350",
                    CyvelixCode = "CC4",
                    CouleurActe = 0x000000,
                    Description_20charmax = "Couronne blabla 4",
                    Price = 91,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[1],
                        steps[5],
                        steps[6]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD073",
                    CyvelixCode = "CC5",
                    CouleurActe = 0x000000,
                    Description_20charmax = "Couronne blabla 5",
                    Price = 91,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[1],
                        steps[7]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD680",
                    CyvelixCode = "CC5",
                    CouleurActe = 0x000000,
                    Description_20charmax = "Couronne blabla 6",
                    Price = 91,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[2],
                        steps[5]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD158",
                    CyvelixCode = "CC6",
                    CouleurActe = 0x000000,
                    Description_20charmax = "Couronne blabla 7",
                    Price = 91,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[2],
                        steps[6],
                        steps[7]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD403",
                    CyvelixCode = "CC7",
                    CouleurActe = 0x000000,
                    Description_20charmax = "Couronne blabla 8",
                    Price = 91,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[3],
                        steps[5],
                        steps[6],
                        steps[7]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD318",
                    CyvelixCode = "CC8",
                    CouleurActe = 0x000000,
                    Description_20charmax = "Couronne blabla 9",
                    Price = 91,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[4],
                        steps[5],
                        steps[6],
                        steps[7]
                    }
                };


            }

            // Reassigning stage after the crown loop matters: the codes yielded earlier already
            // captured the crown stage, and the bridge codes below take this one.
            stage = stages.First(x => x.StageName == "Les bridges");

            // Appended after the eight crown steps, so these take indexes 8 to 11 for ScaleStepIds
            // 9 to 12.
            steps.AddRange(new List<Agreement2018ScaleStep>
            {
                new Agreement2018ScaleStep { ScaleStepId = 9, Title = "Tout céramométallique", Scale = scaleMateriau, ScaleId = scaleMateriau.ScaleId },
                new Agreement2018ScaleStep { ScaleStepId = 10, Title = "Tout céramocéramique", Scale = scaleMateriau, ScaleId = scaleMateriau.ScaleId },
                new Agreement2018ScaleStep { ScaleStepId = 11, Title = "Incisives", Scale = scaleLoc, ScaleId = scaleLoc.ScaleId },
                new Agreement2018ScaleStep { ScaleStepId = 12, Title = "Canines, molaires", Scale = scaleLoc, ScaleId = scaleLoc.ScaleId }
            });

            // Three bridge codes per practitioner. Each pairs a material step (index 8 or 9) with
            // a location step (index 10 or 11).
            foreach(var practitioner in Practitioners)
            {
                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD785",
                    CyvelixCode = "BR1",
                    CouleurActe = 0x000000,
                    Description_20charmax = "Bridge 1",
                    Price = 89,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[8],
                        steps[10]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD227",
                    CyvelixCode = "BR2",
                    CouleurActe = 0x000000,
                    Description_20charmax = "Bridge blabla 2",
                    Price = 90,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[8],
                        steps[11]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD425",
                    CyvelixCode = "BR3",
                    CouleurActe = 0x000000,
                    Description_20charmax = "Bridge blabla 3",
                    Price = 91,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[9],
                        steps[11]
                    }
                };

            }

            // Third and last stage; the basket codes below reference it.
            stage = stages.First(x => x.StageName == "Les paniers de soin");

            // Appended after twelve steps, so indexes 12 to 19 hold ScaleStepIds 13 to 20. Indexes
            // 12–13 are material steps, 14–16 basket steps and 17–19 service steps.
            steps.AddRange(new List<Agreement2018ScaleStep>
            {
                new Agreement2018ScaleStep { ScaleStepId = 13, Title = "Composite / alliage non précieux", Scale = scaleMateriau, ScaleId = scaleMateriau.ScaleId },
                new Agreement2018ScaleStep { ScaleStepId = 14, Title = "Céramique / alliage précieux", Scale = scaleMateriau, ScaleId = scaleMateriau.ScaleId },
                new Agreement2018ScaleStep { ScaleStepId = 15, Title = "Panier 100% santé", Scale = scalePanier, ScaleId = scalePanier.ScaleId },
                new Agreement2018ScaleStep { ScaleStepId = 16, Title = "Panier RAC modéré", Scale = scalePanier, ScaleId = scalePanier.ScaleId },
                new Agreement2018ScaleStep { ScaleStepId = 17, Title = "Panier honoraires libres", Scale = scalePanier, ScaleId = scalePanier.ScaleId },

                //Inlay Core
                new Agreement2018ScaleStep { ScaleStepId = 18, Title = "Prothèse transitoire", Scale = scaleService, ScaleId = scaleService.ScaleId,
                    RemovedItems = new List<Agreement2018RemovedItem> { new Agreement2018RemovedItem { CcamCode = "HBLD037" } }
                },
                new Agreement2018ScaleStep { ScaleStepId = 19, Title = "Inlay core", Scale = scaleService, ScaleId = scaleService.ScaleId,
                    RemovedItems = new List<Agreement2018RemovedItem> {
                        new Agreement2018RemovedItem { CcamCode = "HBLD007" },
                        new Agreement2018RemovedItem { CcamCode = "HBLD261" }
                    }
                },

                //Inlay Onlay
                new Agreement2018ScaleStep { ScaleStepId = 20, Title = "Inlay-Onlay", Scale = scaleService, ScaleId = scaleService.ScaleId,
                    RemovedItems = new List<Agreement2018RemovedItem> {
                        new Agreement2018RemovedItem { CcamCode = "HBMD043" },
                        new Agreement2018RemovedItem { CcamCode = "HBMD046" },
                        new Agreement2018RemovedItem { CcamCode = "HBMD055" }
                    }
                }
            });

            // Nine codes per practitioner in three groups of three. Each pairs a service step with
            // a material or basket step; for example, the first code uses steps[19] (ScaleStepId
            // 20) and steps[12] (ScaleStepId 13).
            foreach (var practitioner in Practitioners)
            {
                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBMD351",
                    CyvelixCode = "IO1",
                    CouleurActe = 0x000000,
                    Description_20charmax = "IO 1",
                    Price = 89,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[19],
                        steps[12]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBMD460",
                    CyvelixCode = "IO1",
                    CouleurActe = 0x000000,
                    Description_20charmax = "IO 1",
                    Price = 90,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[19],
                        steps[13]
                    }
                };

                // steps[17] is ScaleStepId 18, combined in turn with the three basket steps at
                // indexes 14, 15 and 16.
                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD490",
                    CyvelixCode = "PT1",
                    CouleurActe = 0x000000,
                    Description_20charmax = "PT 1",
                    Price = 90,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[17],
                        steps[14]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD724",
                    CyvelixCode = "PT2",
                    CouleurActe = 0x000000,
                    Description_20charmax = "PT 2",
                    Price = 90,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[17],
                        steps[15]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD486",
                    CyvelixCode = "PT3",
                    CouleurActe = 0x000000,
                    Description_20charmax = "PT 3",
                    Price = 90,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[17],
                        steps[16]
                    }
                };

                // steps[18] is ScaleStepId 19, paired with the same three basket steps.
                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD090",
                    CyvelixCode = "IC1",
                    CouleurActe = 0x000000,
                    Description_20charmax = "IC 1",
                    Price = 90,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[18],
                        steps[14]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD745",
                    CyvelixCode = "IC2",
                    CouleurActe = 0x000000,
                    Description_20charmax = "IC 2",
                    Price = 90,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[18],
                        steps[15]
                    }
                };

                yield return new Agreement2018Code
                {
                    CodeId = ++serviceId,
                    NumeroCabinet = (ushort)practitioner.ExternalId,
                    CcamCode = "HBLD245",
                    CyvelixCode = "IC3",
                    CouleurActe = 0x000000,
                    Description_20charmax = "IC 3",
                    Price = 90,
                    PriceEditable = false,
                    StageId = stage.StageId,
                    Stage = stage,
                    Scales = new List<Agreement2018ScaleStep> {
                        steps[18],
                        steps[16]
                    }
                };
            }

            // Ends the sequence. Each practitioner gets 9 + 3 + 9 = 21 codes, so n practitioners
            // give 21n codes, and an empty list gives none.
            yield break;
        }

        public async Task<bool?> CheckActeSettingsAndAgreementCompatibilityAsync(int practitionerPosition, Guid? agreementId = null)
        {
            // Waits five seconds and reports compatible for any input; the nullable result is
            // never null here.
            await Task.Delay(millisecondsDelay: 5000);

            return true;
        }

        public async Task<bool> UpdateCodesAsync(IEnumerable<Agreement2018Code> codes)
        {
            // Waits five seconds and reports success without changing the context's codes.
            await Task.Delay(millisecondsDelay: 5000);

            return true;
        }

        public async Task<List<Agreement2018FormerCode>> GetFormerCodes(DateTime AtDate)
        {
            // Waits half a second, then returns a new empty list for any date.
            await Task.Delay(500);

            return new List<Agreement2018FormerCode>();
        }
    }
}
