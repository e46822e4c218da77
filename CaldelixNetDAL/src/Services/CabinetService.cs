/*
 * Builds the whole cabinet description from two binary files plus two other sources. From
 * const_w.dat it reads a common header and one record per cabinet; from const_w2.dat it reads a
 * second record per practitioner, in the same order. Practitioner colors and the cabinet details
 * record are added last. Each record is read as raw bytes, pinned, marshaled into its native
 * struct and converted to its entity type. A failed conversion or an unexpected exception makes
 * the result null. A failure on colors or details is only logged or left as null.
 */
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetDAL.Helpers;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using System.IO;
using System.Runtime.InteropServices;
using CaldelixNetLib.Converter;
using static CaldelixNetLib.Interop.InteropBtrieve;
using System.Collections.Generic;
using System.Linq;

namespace CaldelixNetDAL.Services
{
    public class CabinetService : ICabinetService
    {
        private IBtrieveService _caldelixService;
        private ILogManager _logger;
        private ICabinetDetailsService _cabDetailService;

        #region Public Methods

        private string ConstFileName { get { return "const_w.dat"; } }
        private string Const2FileName { get { return "const_w2.dat"; } }

        public CabinetService(IBtrieveService caldelixService, ILogManager logger)
        {
            _caldelixService = caldelixService;
            _logger = logger;
            // Builds its own details service over the same Btrieve service and logger; the other
            // constructor lets a caller supply one.
            _cabDetailService = new CabinetDetailsService(_caldelixService, _logger);
        }

        public CabinetService(IBtrieveService caldelixService, ILogManager logger, ICabinetDetailsService cabDetail)
        {
            _caldelixService = caldelixService;
            _logger = logger;
            _cabDetailService = cabDetail;
        }

        public CabinetDentaireV3 GetCabinet()
        {
            // One handle is reused for every record. The catch block frees it if an exception
            // occurs between Alloc and Free.
            GCHandle result = new GCHandle();
            CabinetDentaireV3 cabinetDentaire = new CabinetDentaireV3();
            cabinetDentaire.CabinetCommun = null;
            cabinetDentaire.Praticiens = new List<PraticienV3>();
            cabinetDentaire.CabinetDetails = null;

            try
            {
                // GetPathFile returns null when the Btrieve service is not initialized;
                // File.OpenRead then throws and the method returns null through the catch block.
                string constFile = _caldelixService.GetPathFile(ConstFileName);
                string const2File = _caldelixService.GetPathFile(Const2FileName);
                using (BinaryReader reader = new BinaryReader(File.OpenRead(constFile)))
                {
                    // These marshaled sizes set how many bytes each record takes, so the struct
                    // layouts must match the file layout byte for byte.
                    int constCommunSize = Marshal.SizeOf<constWCommun>();
                    int constCabinetSize = Marshal.SizeOf<constWCabinet>();

                    // Get CabinetCommun
                    result = GCHandle.Alloc(reader.ReadBytes(constCommunSize), GCHandleType.Pinned);
                    constWCommun constWCommun = (constWCommun)Marshal.PtrToStructure(result.AddrOfPinnedObject(), typeof(constWCommun));
                    cabinetDentaire.CabinetCommun = CaldelixHelper.ConversionCaldelixToNet<constWCommun, CabinetCommunV3>(constWCommun);
                    result.Free();

                    if (cabinetDentaire.CabinetCommun == null)
                    {
                        _logger?.Error("Impossivle de créer l'objet 'CabinetCommunV3' erreur sur lecture fichier : " + constFile);
                        return null;
                    }

                    // retrieve Praticiens
                    for (int i = 0; i < cabinetDentaire.CabinetCommun.NombreCabinets; i++)
                    {
                        // Cabinet records follow the header back to back; with NombreCabinets = 3
                        // the loop reads the header, then three records of constCabinetSize bytes
                        // each.
                        result = GCHandle.Alloc(reader.ReadBytes(constCabinetSize), GCHandleType.Pinned);
                        constWCabinet constWCabinet = (constWCabinet)Marshal.PtrToStructure(result.AddrOfPinnedObject(), typeof(constWCabinet));
                        PratWV3 praticienW = CaldelixHelper.ConversionCaldelixToNet<constWCabinet, PratWV3>(constWCabinet);
                        result.Free();

                        if (praticienW != null)
                        {
                            PraticienV3 praticien = new PraticienV3();
                            praticien.PratWV3 = praticienW;
                            cabinetDentaire.Praticiens.Add(praticien);
                        }
                        else
                        {
                            // A single unreadable practitioner discards the whole cabinet rather
                            // than returning a partial list.
                            _logger?.Error(string.Format("Impossivle de créer l'objet 'PratWV3' pour le praticien {0}", i));
                            return null;
                        }
                    }
                }

                using (BinaryReader reader = new BinaryReader(File.OpenRead(const2File)))
                {
                    int constW2EnteteSize = Marshal.SizeOf<constW2Entete>();
                    int constW2CabinetSize = Marshal.SizeOf<constW2Cabinet>();

                    // The const_w2.dat header is read only to move past it; its content is not
                    // used.
                    reader.ReadBytes(constW2EnteteSize);

                    // retrieve Praticiens datas 2
                    for (int i = 0; i < cabinetDentaire.Praticiens.Count; i++)
                    {
                        // The loop count comes from the practitioners built from const_w.dat, so
                        // record i here is attached to practitioner i from the first file.
                        result = GCHandle.Alloc(reader.ReadBytes(constW2CabinetSize), GCHandleType.Pinned);
                        constW2Cabinet constWCabinet2 = (constW2Cabinet)Marshal.PtrToStructure(result.AddrOfPinnedObject(), typeof(constW2Cabinet));
                        PratW2V3 praticien2W = CaldelixHelper.ConversionCaldelixToNet<constW2Cabinet, PratW2V3>(constWCabinet2);
                        result.Free();

                        if (praticien2W != null)
                        {
                            cabinetDentaire.Praticiens[i].PratW2V3 = praticien2W;
                        }
                        else
                        {
                            _logger?.Error(string.Format("Impossible de créer l'objet 'PratW2V3' pour le praticien {0}", i));
                            return null;
                        }
                    }
                }

                // retrieve Praticiens Colors
                PratColorV3Helper colorHelper = new PratColorV3Helper();

                // The color helper takes a 1-based practitioner number, so i runs from 1 to Count
                // and fills slot i - 1. With two practitioners, color set 1 goes to index 0 and
                // set 2 to index 1.
                for (int i = 1; i <= cabinetDentaire.Praticiens.Count; i++)
                {
                    try
                    {
                        cabinetDentaire.Praticiens[i - 1].Colors = colorHelper.ReadPratColorOrDefault(i).ToArray();
                    }
                    catch
                    {
                        // A failed color read leaves that practitioner's Colors untouched, and the
                        // loop continues with the next one.
                        _logger?.Error(string.Format("Echec de la récupération de la couleur pour le praticien {0}", i));
                    }
                }

                // CabinetDetails
                try
                {
                    // GetSingle comes from the generic base service. Any exception leaves
                    // CabinetDetails null while the rest of the cabinet is still returned.
                    cabinetDentaire.CabinetDetails = _cabDetailService.GetSingle();
                }
                catch
                {
                    cabinetDentaire.CabinetDetails = null;
                }

                return cabinetDentaire;
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur sur la getCabinet", ex);

                // Frees the shared handle only if the exception interrupted a read between Alloc
                // and Free.
                if (result.IsAllocated)
                    result.Free();

                return null;
            }
        }

        #endregion Public Methods
    }
}
