using System;
using PeltaTro.DMP;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace PeltaTro.INSi
    {
    /// <summary>
    /// Semble ne pas être adapté à EF alors je l'utilise juste comme un DTO intermédiaire pour sérialiser en json dans INSInf
    /// </summary>
    public class INS
        {
        /// <summary>
        /// All INS fields are strings as the proxy returns them, dates included.
        /// </summary>
        [JsonProperty("s_value")]
        public string Value { get; set; }

        [JsonProperty("s_key")]
        public string Key { get; set; }

        [JsonProperty("s_oid")]
        public string OID { get; set; }

        [JsonProperty("s_startDate")]
        public string StartDate { get; set; }

        [JsonProperty("s_endDate")]
        public string EndDate { get; set; }

        }

    public class InsID
        {
        [JsonProperty("s_birthName")]
        public string BirthName { get; set; }

        [JsonProperty("s_given")]
        public string FirstName { get; set; }

        [JsonProperty("s_birthGiven")]
        public string BirthFirstName { get; set; }

        [JsonProperty("i_sex")]
        public DMPSex Sex { get; set; }

        [JsonProperty("s_birthDate")]
        public string BirthDate { get; set; }

        [JsonProperty("s_birthPlace")]
        public string BirthPlace { get; set; }
        }

    public class INSiIdentity : InsID
        {
        /// <summary>
        /// The current INS; History in Identity holds earlier ones.
        /// </summary>
        public INS Ins { get; set; }
        }

    public class Identity : INSiIdentity
        {

        public List<INS> History { get; set; }
        }


    public class INSiIdInfo : InsID
        {

        #region Proprietes
        public uint ID { get; set; }

        // ID du patient Cyvelix (Clé Etrangère)
        public uint CyvelixPatientID { get; set; }

        // Date de mise a jour
        public System.DateTime Changed { get; set; }


        // Mode de sélection du patient pendant la séance: Auto, Manual, CreatePatient, ModifyPatient, OpenPatient
        public string Origin { get; set; }

        //identity Status : Valide Provisoire ou Qualifié
        public IdentityStatus Status { get; set; }

        /// <summary>
        /// identifiant SQL de l'Ins ramené par le service INSi 
        /// </summary>
        public uint INSInfID { get; set; }
        /// <summary>
        /// INSInfID is kept next to this navigation property as the key of the INS row.
        /// </summary>
        public INSInf INS { get; set; }

        public virtual string History { get; set; }
        #endregion

        #region ctor
        /// <summary>
        /// Flattens the result into this record; the status always starts as Provisional, whatever
        /// came back.
        /// </summary>
        public INSiIdInfo(uint cyvelixPatientId, string origin, INSResultIC cmdResult)
            {
            Status = IdentityStatus.Provisional;
            CyvelixPatientID = cyvelixPatientId;

            //On conserve quand meme l'ancien objet
            INS = (INSInf)cmdResult.Identity;

            BirthDate = cmdResult.Identity.BirthDate;
            BirthFirstName = cmdResult.Identity.BirthFirstName;
            BirthName = cmdResult.Identity.BirthName;
            BirthPlace = cmdResult.Identity.BirthPlace;
            FirstName = cmdResult.Identity.FirstName;
            Sex = cmdResult.Identity.Sex;
            // A null history is stored as the JSON text "null".
            History = Newtonsoft.Json.JsonConvert.SerializeObject(cmdResult.Identity.History);

            // Local time, not UTC.
            Changed = System.DateTime.Now;
            Origin = origin;
            }

        // Empty constructor is needed by EF
        public INSiIdInfo() { }
        #endregion


        /// <summary>
        /// Same mapping as the constructor but without patient ID or origin, and Changed is left at
        /// default.
        /// </summary>
        public static explicit operator INSiIdInfo(INSResultIC result)
            {
            return new INSiIdInfo()
                {

                Status = IdentityStatus.Provisional,
                INS = (INSInf)result.Identity,
                //On met les infos à plat (on perd les infos relatives à l'historique)
                BirthDate = result.Identity.BirthDate,
                BirthFirstName = result.Identity.BirthFirstName,
                BirthName = result.Identity.BirthName,
                BirthPlace = result.Identity.BirthPlace,
                FirstName = result.Identity.FirstName,
                Sex = result.Identity.Sex,
                //On conserve ce dernier au format json
                History = Newtonsoft.Json.JsonConvert.SerializeObject(result.Identity.History),
                };
            }
        }

    public class INSInf : INS
    {
        #region Proprietes

        public uint ID { get; set; }
        #endregion

        /// <summary>
        /// Copies only the current INS; the history and identity traits are dropped.
        /// </summary>
        public static explicit operator INSInf(Identity id)
            {
            return new INSInf()
                {
                Key = id.Ins.Key,
                EndDate = id.Ins.EndDate,
                OID = id.Ins.OID,
                StartDate = id.Ins.StartDate,
                Value = id.Ins.Value,
                };
            }
        }

    /// <summary>
    /// Carries an already serialized command, so the trace keeps the input string as given.
    /// </summary>
    public class INSiCallExchange
    {
        public uint Praticen { get; set; }

        public string jsonCmdInput { get; set; }

        public INSResultIC CmdResult { get; set; }
    }

    /// <summary>
    /// Input and result are stored as JSON text so one row holds a whole exchange.
    /// </summary>
    public class INSiTrace
        {
        #region Proprietes
        public uint ID { get; set; }

        public System.DateTime Date { get; set; }

        public uint PraticienIndex { get; set; }

        // En Json sur 4096
        public string INSInput { get; set; }

        // Resultat de la comande qui ne nous intèeresse pas ne sont pas déserialisé
        public string INSResult { get; set; }
        #endregion
        #region ctor
        public INSiTrace() { }

        /// <summary>
        /// Constructeur poru les traces d'interogation par dates de naissance
        /// </summary>
        /// <param name="praticienIndex">Index praticien à l'orgine de l'interrogation</param>
        /// <param name="cmd">Input de l'interrogation</param>
        /// <param name="cmdResult">Résultat de l'interrogation</param>
        public INSiTrace(uint praticienIndex, GetInsFromIDInformationCommandIC cmd, INSResultIC cmdResult)
            {
            // Both constructors fill the same fields and differ only by the command type they
            // serialize.
            PraticienIndex = praticienIndex;

            // Serialisation pour tout stocker en un seul champ dans la table d'affectation
            INSInput = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            // The whole result is serialized, including parts not read elsewhere.
            INSResult = Newtonsoft.Json.JsonConvert.SerializeObject(cmdResult);
            Date = System.DateTime.Now;
            }

        /// <summary>
        /// Constructeur poru les traces d'interogation par carte vitale
        /// </summary>
        /// <param name="praticienIndex">Index praticien à l'orgine de l'interrogation</param>
        /// <param name="cmd">Input de l'interrogation</param>
        /// <param name="cmdResult">Résultat de l'interrogation</param>
        public INSiTrace(uint praticienIndex, GetInsFromVitaleCardCommandIC cmd, INSResultIC cmdResult)
            {
            PraticienIndex = praticienIndex;

            // Serialisation pour tout stocker en un seul champ dans la table d'affectation
            INSInput = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            INSResult = Newtonsoft.Json.JsonConvert.SerializeObject(cmdResult);
            Date = System.DateTime.Now;
            }
        #endregion

        /// <summary>
        /// Trace date is set when converting, not when the call was made.
        /// </summary>
        public static explicit operator INSiTrace(INSiCallExchange call)
            {
            return new INSiTrace()
                {
                PraticienIndex =call.Praticen,
                 INSInput = call.jsonCmdInput,
                INSResult = JsonConvert.SerializeObject(call.CmdResult),
                Date = System.DateTime.Now,
                };
            }
        }

    public class DMPDerniereConnexion
        {
        #region Proprietes
        public DateTime Date { get; set; }

        public string INSPatient { get; set; }

        public uint PraticienIndex { get; set; }
        #endregion

        #region ctor
        public DMPDerniereConnexion() { }

        /// <summary>
        /// Records now as the time of the last shared record access for this practitioner and
        /// patient.
        /// </summary>
        public DMPDerniereConnexion(uint praticienIndex, string ins)
            {
            PraticienIndex = praticienIndex;
            INSPatient = ins;
            Date = System.DateTime.Now;
            }
        #endregion
        }

    /// <summary>
    /// Classe de résultat pour les requetes Proxy INSi.
    /// </summary>
    public class INSResultIC : StatusResultIC
    {
        /// <summary>
        /// Result code of the identity search, kept as a raw integer.
        /// </summary>
        [JsonProperty("i_insIdentityResult")]
        public int INSiIdentityResult { get; set; }

        public Identity Identity { get; set; }
    }
}
