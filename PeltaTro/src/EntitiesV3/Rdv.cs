using System;
namespace PeltaTro.EntitiesV3
{
	/// <summary>
	/// Classe de conversion d'un RDV V3 vers un RDV V2017
	/// </summary>
	public class Rdv
	{
		/// <summary>
		/// Numéro de cabinet
		/// </summary>
		public uint NumeroCabinet { get; set; }
		/// <summary>
		/// RDV V3
		/// </summary>
		public AgendaRdvV3 RdvV3 { get; set; }
		/// <summary>
		/// Date et heure du RDV
		/// </summary>
		public DateTime DateRdv { get { return RdvV3.DateRdv; } set { RdvV3.DateRdv = value; } }
		/// <summary>
		/// Durée en minutes du RDV
		/// </summary>
		public ushort Duree { get { return RdvV3.Duree; } set { RdvV3.Duree = value; } }
		/// <summary>
		/// Numéro de fauteuil
		/// </summary>
		public byte NumeroFauteuil { get { return RdvV3.NumeroFauteuil; } set { RdvV3.NumeroFauteuil = value; } }
		/// <summary>
		/// Numéro du patient
		/// </summary>
		public uint NumeroClient { get { return RdvV3.NumeroClient; } set { RdvV3.NumeroClient = value; } }
		/// <summary>
		/// Nom du patient
		/// </summary>
		public string NomClient { get { return RdvV3.NomPatient; } set { RdvV3.NomPatient = value; } }
		/// <summary>
		/// Prénom du patient
		/// </summary>
		public string PrenomClient { get { return RdvV3.PrenomPatient; } set { RdvV3.PrenomPatient = value; } }
		/// <summary>
		/// Ancienne façon de stocker les remarques
		/// </summary>
		public string OldRemarques { get { return RdvV3.OldRemarques; } set { RdvV3.OldRemarques = value; } }
		/// <summary>
		/// Numéro REMARQUE RDV
		/// </summary>
		public uint NumeroRemarque { get { return RdvV3.NumeroRemarque; } set { RdvV3.NumeroRemarque = value; } }
		/// <summary>
		/// Aperçu de la remarque (16 premiers caractères de la remarque)
		/// </summary>
		public string ApercuRemarque { get { return RdvV3.ApercuRemarque; } set { RdvV3.ApercuRemarque = value; } }
		/// <summary>
		/// Délai SMS pour le rappel automatique
		/// 0 = Pas de rappel ; 24 = 24H ; 240 = 48 H
		/// </summary>
		public byte DelaiSMS { get { return RdvV3.DelaiSMS; } set { RdvV3.DelaiSMS = value; } }
		/// <summary>
		/// Téléphone SMS pour le rappel automatique
		/// </summary>
		public string TelephoneSMS { get { return RdvV3.TelephoneSMS; } set { RdvV3.TelephoneSMS = value; } }
		/// <summary>
		/// Couleur du rdv
		/// </summary>
		public ushort Colors { get { return RdvV3.Colors; } set { RdvV3.Colors = value; } }
		/// <summary>
		/// Observation sur le RDV
		/// </summary>
		public string Observation { get { return RdvV3.Observation; } set { RdvV3.Observation = value; } }
		/// <summary>
		/// Flags sur le rendez-vous
		/// </summary>
		public EnumRdvFlags RdvFlags { get { return (EnumRdvFlags)RdvV3.FlagsRdv; } set { RdvV3.FlagsRdv = (byte)value; } }
		
		/// <summary>
		/// Constructeur
		/// </summary>
		public Rdv()
		{
			// Every property below except NumeroCabinet reads and writes RdvV3, so it must never
			// be null.
			RdvV3 = new AgendaRdvV3();
		}


	}

}
