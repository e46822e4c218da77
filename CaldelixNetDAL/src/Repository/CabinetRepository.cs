/*
 * Assembles a CabinetDentaireV3 from two fixed-layout binary files, a per-practitioner colour
 * helper and the cabinet details repository. The first file holds a shared block whose
 * NombreCabinets field says how many practitioner blocks follow. Each block is copied into an
 * interop struct, converted to a PratWV3 and wrapped in a new PraticienV3. The second file, after
 * a skipped header, supplies one more block per practitioner in the same order. GetCabinet is the
 * public entry point and reads only after CaldelixNetDALManager reports that it is initialised.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using CaldelixNetDAL.CaldelixNetException;
using CaldelixNetDAL.Helpers;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using PeltaTro;

namespace CaldelixNetDAL.Repository
{
    public class CabinetRepository : IGenericDataRepository<CabinetDentaireV3>
    {
        /// <summary>
        /// Optional. Every log call uses the null-conditional operator, so without a logger
        /// failures still come back as null but nothing is recorded.
        /// </summary>
        private readonly ILogManager _logger;
        internal CabinetRepository(ILogManager logger = null)
        {
            _logger = logger;
        }

        #region Operations

        /// <summary>
        /// Throws DALNotInitializeException until CaldelixNetDALManager has been initialised. Otherwise
        /// returns whatever getCabinet returns, which may be null.
        /// </summary>
        public CabinetDentaireV3 GetCabinet()
        {
            if (!CaldelixNetDALManager.IsInit)
            {
                throw new DALNotInitializeException("Erreur sur GetCabinet");
            }

            return getCabinet();
        }

        public bool Add(CabinetDentaireV3 item)
        {
            return Add(ref item);
        }

        public bool Add(ref CabinetDentaireV3 item){
            throw new NotImplementedException();
        }

        public bool Remove(CabinetDentaireV3 item){
            throw new NotImplementedException();
        }

        public bool Update(CabinetDentaireV3 item){
            throw new NotImplementedException();
        }

        private CabinetDentaireV3 getCabinet()
        {
            // Declared outside the try so the catch block can free a handle that is still pinned
            // when an exception hits between Alloc and Free. A default GCHandle reports
            // IsAllocated as false, so the catch skips Free when nothing was pinned.
            GCHandle pinData = new GCHandle();
            CabinetDentaireV3 cabinetResult = new CabinetDentaireV3();
            cabinetResult.CabinetCommun = null;
            cabinetResult.Praticiens = new System.Collections.Generic.List<PraticienV3>();
            cabinetResult.CabinetDetails = null;

            try
            {
                using (FileStream fs = File.OpenRead(CaldelixNetDALManager.FILE_CONST_DAT))
                using (var breader = new BinaryReader(fs))
                {
                    // Record sizes come from the marshalled layout of the interop structs, so each
                    // ReadBytes call consumes exactly one record and leaves the stream at the
                    // start of the next.
                    int lenghtByteArrayInteret = Marshal.SizeOf(new InteropBtrieve.constWCommun());
                    int lenghtByteArrayPraticien = Marshal.SizeOf(new InteropBtrieve.constWCabinet());
                    // The byte array is pinned so PtrToStructure can copy from a fixed address.
                    // The handle is freed right after each copy, before pinData is reused for the
                    // next record.
                    pinData = GCHandle.Alloc(breader.ReadBytes(lenghtByteArrayInteret), GCHandleType.Pinned);

                    //Lecture du cabinet commun
                    InteropBtrieve.constWCommun constWCommunResult = (InteropBtrieve.constWCommun)Marshal.PtrToStructure(pinData.AddrOfPinnedObject(), typeof(InteropBtrieve.constWCommun));
                    cabinetResult.CabinetCommun = CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.constWCommun, CabinetCommunV3>(constWCommunResult);
                    pinData.Free();


                    // A null conversion aborts the whole read, because the practitioner count is
                    // taken from this block.
                    if (cabinetResult.CabinetCommun == null)
                    {
                        _logger?.Error(@"Impossivle de créer l'objet 'CabinetCommunV3' erreur sur lecture fichier : " + CaldelixNetDALManager.FILE_CONST_DAT);
                        return null;
                    }

                    //lecture des praticiens
                    for (int i = 0; i < cabinetResult.CabinetCommun.NombreCabinets; i++)
                    {
                        // Runs NombreCabinets times over consecutive blocks. With a count of 3,
                        // the file is read as one shared block followed by three practitioner
                        // blocks. A count of zero leaves Praticiens empty, and the second file
                        // then reads only its header.
                        pinData = GCHandle.Alloc(breader.ReadBytes(lenghtByteArrayPraticien), GCHandleType.Pinned);
                        InteropBtrieve.constWCabinet constWCabinetResult = (InteropBtrieve.constWCabinet)Marshal.PtrToStructure(pinData.AddrOfPinnedObject(), typeof(InteropBtrieve.constWCabinet));
                        var wCabinetResult = CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.constWCabinet, PratWV3>(constWCabinetResult);
                        pinData.Free();

                        // If any practitioner fails to convert, the practitioners already read are
                        // discarded and the method returns null.
                        if (wCabinetResult != null)
                        {
                            var pratResult = new PraticienV3();
                            pratResult.PratWV3 = wCabinetResult;
                            cabinetResult.Praticiens.Add(pratResult);
                        }
                        else
                        {
                            _logger?.Error(string.Format(@"Impossivle de créer l'objet 'PratWV3' pour le praticien {0}", i));
                            return null;
                        }
                    }
                }

                using (FileStream fs = File.OpenRead(CaldelixNetDALManager.FILE_CONST2_DAT))
                using (var breader = new BinaryReader(fs))
                {
                    int lenghtByteArrayEntete = Marshal.SizeOf(new InteropBtrieve.constW2Entete());
                    int lenghtByteArrayPraticien = Marshal.SizeOf(new InteropBtrieve.constW2Cabinet());
                    // The header block is read and discarded only to move the stream to the first
                    // practitioner record.
                    breader.ReadBytes(lenghtByteArrayEntete);

                    for (int i = 0; i < cabinetResult.Praticiens.Count; i++)
                    {
                        // Blocks are matched to practitioners by position: the i-th record after
                        // the header fills Praticiens[i]. Both files must therefore list
                        // practitioners in the same order, and the second file needs at least as
                        // many records as the first.
                        pinData = GCHandle.Alloc(breader.ReadBytes(lenghtByteArrayPraticien), GCHandleType.Pinned);
                        InteropBtrieve.constW2Cabinet constW2CabinetResult = (InteropBtrieve.constW2Cabinet)Marshal.PtrToStructure(pinData.AddrOfPinnedObject(), typeof(InteropBtrieve.constW2Cabinet));
                        var wCabinetV3Result = CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.constW2Cabinet, PratW2V3>(constW2CabinetResult);
                        pinData.Free();

                        if (wCabinetV3Result != null)
                        {
                            cabinetResult.Praticiens[i].PratW2V3 = wCabinetV3Result;
                        }
                        else
                        {
                            _logger?.Error(string.Format(@"Impossible de créer l'objet 'PratW2V3' pour le praticien {0}", i));
                            return null;
                        }
                    }
                }

                 // Colours are looked up by a 1-based practitioner number, so Praticiens[0] uses
                 // number 1. A failure for one practitioner is logged, leaves its Colors unchanged
                 // and does not stop the others.
                 var colorHelper = new PratColorV3Helper();
                 for(var i = 1; i <= cabinetResult.Praticiens.Count; i++)
                 {
                     try
                     {
                         cabinetResult.Praticiens[i-1].Colors = colorHelper.ReadPratColorOrDefault(i).ToArray();
                     }
                     catch
                     {
                        _logger?.Error(string.Format(@"Echec de la récupération de la couleur pour le praticien {0}", i));
                     }
                 }
                 try
                 {
                      // A failure here is swallowed and leaves CabinetDetails null, so the cabinet
                      // is still returned.
                      cabinetResult.CabinetDetails = CaldelixNetDALManager.CabDetailsRepo.GetCabinetDetails();
                 }catch{
                      cabinetResult.CabinetDetails = null;
                 }


                return cabinetResult;
            }
            catch (Exception ex)
            {
                // Any other exception, such as a missing file or an exception from the
                // conversions, is logged and yields null.
                _logger?.Error(@"Erreur sur la getCabinet", ex);
                if (pinData.IsAllocated) {
                    pinData.Free();
                }
                return null;
            }
        }

        #endregion

    }
}
