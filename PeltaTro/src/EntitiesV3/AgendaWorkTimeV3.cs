/*
 * Holds the agenda's opening hours and exceptional days. AgendaWorkDay keeps one day's morning and
 * afternoon ranges with their open flags, AgendaWorkTime keeps one AgendaWorkDay per weekday, and
 * AgendaSpecialDays keeps lists of dates grouped by ESpecialDayKind. The day and special-day
 * properties carry FileIniConversion attributes giving the "Agenda" section and a key, and
 * AgendaSpecialDays.Parse and ToString convert between kind names and the enum.
 */
using System;
using System.Diagnostics;

namespace PeltaTro.EntitiesV3
{
	[DebuggerDisplay( "AM = {OpenAtAM}->{CloseAtAM} ; IsOpenAM = {IsOpenAM} ; PM = {OpenAtPM}->{CloseAtPM} ; IsOpenPM = {IsOpenPM}" )]
	public class AgendaWorkDay
	{
		/// <summary>
		/// The initializers give a new instance the hours 8:00 to 12:00 and 13:00 to 19:00 with
		/// both halves open, until other values are assigned.
		/// </summary>
		public TimeSpan OpenAtAM { get; set; } = TimeSpan.FromHours( 8 );
		public TimeSpan CloseAtAM { get; set; } = TimeSpan.FromHours( 12 );
		public bool IsOpenAM { get; set; } = true;
		public TimeSpan OpenAtPM { get; set; } = TimeSpan.FromHours( 13 );
		public TimeSpan CloseAtPM { get; set; } = TimeSpan.FromHours( 19 );
		public bool IsOpenPM { get; set; } = true;
		public AgendaWorkDay()
		{}
	}
	public class SpecialDays
	{
		public ESpecialDayKind Kind { get; set; }
		public System.Collections.Generic.List<DateTime> Days { get; set; }
	}
	public class AgendaWorkTime
	{
		/// <summary>
		/// Each weekday property is tagged with the "Agenda" section and its own key, one key per
		/// day.
		/// </summary>
		[FileIniConversion("Agenda", "Lundi")]
		public AgendaWorkDay Monday { get; set; }
		[FileIniConversion("Agenda", "Mardi")]
		public AgendaWorkDay Tuesday { get; set; }
		[FileIniConversion("Agenda", "Mercredi")]
		public AgendaWorkDay Wednesday { get; set; }
		[FileIniConversion("Agenda", "Jeudi")]
		public AgendaWorkDay Thursday { get; set; }
		[FileIniConversion("Agenda", "Vendredi")]
		public AgendaWorkDay Friday { get; set; }
		[FileIniConversion("Agenda", "Samedi")]
		public AgendaWorkDay Saturday { get; set; }
		[FileIniConversion("Agenda", "Dimanche")]
		public AgendaWorkDay Sunday { get; set; }

	}
	public class AgendaSpecialDays
	{
		/// <summary>
		/// Upper-cases the text first, so any casing matches. Each kind accepts three names ending
		/// in PREC, SUIV or COUR, and all three give the same kind: "Ouvre AM prec" becomes "OUVRE
		/// AM PREC" and then OUVRE_AM. Any other text throws ArgumentException, and a null kind
		/// fails on ToUpper.
		/// </summary>
		public static ESpecialDayKind Parse( string kind )
		{
			switch ( kind.ToUpper() )
			{
				case "FERIE PREC":
				case "FERIE SUIV":
				case "FERIE COUR":
					return ESpecialDayKind.FERIE;
				case "CONGE PREC":
				case "CONGE SUIV":
				case "CONGE COUR":
					return ESpecialDayKind.CONGE;
				case "OUVRE AM PREC":
				case "OUVRE AM SUIV":
				case "OUVRE AM COUR":
					return ESpecialDayKind.OUVRE_AM;
				case "OUVRE PM PREC":
				case "OUVRE PM SUIV":
				case "OUVRE PM COUR":
					return ESpecialDayKind.OUVRE_PM;
				case "FERME AM PREC":
				case "FERME AM SUIV":
				case "FERME AM COUR":
					return ESpecialDayKind.FERME_AM;
				case "FERME PM PREC":
				case "FERME PM SUIV":
				case "FERME PM COUR":
					return ESpecialDayKind.FERME_PM;
				case "FERIEO PREC":
				case "FERIEO SUIV":
				case "FERIEO COUR":
					return ESpecialDayKind.FERIE_OUVERT;
				default:
					throw new ArgumentException( "La chaîne " + kind + " n'est pas compatible ESpecialDayKind" );
			}
		}
		/// <summary>
		/// Returns the base label without a suffix, for example OUVRE_AM gives "Ouvre AM". Parse
		/// rejects that bare label, so " prec", " suiv" or " cour" must be appended before the text
		/// is parsed back.
		/// </summary>
		public static string ToString( ESpecialDayKind kind )
		{
			switch ( kind )
			{
				case ESpecialDayKind.FERIE:
					return "Ferie";
				case ESpecialDayKind.CONGE:
					return "Conge";
				case ESpecialDayKind.OUVRE_AM:
					return "Ouvre AM";
				case ESpecialDayKind.OUVRE_PM:
					return "Ouvre PM";
				case ESpecialDayKind.FERME_AM:
					return "Ferme AM";
				case ESpecialDayKind.FERME_PM:
					return "Ferme PM";
				case ESpecialDayKind.FERIE_OUVERT:
					return "FerieO";
				default:
					throw new ArgumentException( "Le type n'a pas d'équivalent STRING" );
			}
		}
		/// <summary>
		/// Each of the 21 properties below (7 kinds times 3 suffixes) has a key made of a ToString
		/// label plus a lowercase prec, suiv or cour suffix. The kind given in each attribute is
		/// the one Parse returns for that key.
		/// </summary>
		[FileIniConversion("Agenda", "Ferie prec", ESpecialDayKind.FERIE)]
		public SpecialDays FeriePrec { get; set; }
		[FileIniConversion("Agenda", "Ferie suiv", ESpecialDayKind.FERIE)]
		public SpecialDays FerieSuiv { get; set; }
		[FileIniConversion("Agenda", "Ferie cour", ESpecialDayKind.FERIE)]
		public SpecialDays FerieCour { get; set; }
		[FileIniConversion("Agenda", "Conge prec", ESpecialDayKind.CONGE)]
		public SpecialDays CongePrec { get; set; }
		[FileIniConversion("Agenda", "Conge suiv", ESpecialDayKind.CONGE)]
		public SpecialDays CongeSuiv { get; set; }
		[FileIniConversion("Agenda", "Conge cour", ESpecialDayKind.CONGE)]
		public SpecialDays CongeCour { get; set; }
		[FileIniConversion("Agenda", "Ouvre AM prec", ESpecialDayKind.OUVRE_AM)]
		public SpecialDays OuvreAMPrec { get; set; }
		[FileIniConversion("Agenda", "Ouvre AM suiv", ESpecialDayKind.OUVRE_AM)]
		public SpecialDays OuvreAMSuiv { get; set; }
		[FileIniConversion("Agenda", "Ouvre AM cour", ESpecialDayKind.OUVRE_AM)]
		public SpecialDays OuvreAMCour { get; set; }
		[FileIniConversion("Agenda", "Ouvre PM prec", ESpecialDayKind.OUVRE_PM)]
		public SpecialDays OuvrePMPrec { get; set; }
		[FileIniConversion("Agenda", "Ouvre PM suiv", ESpecialDayKind.OUVRE_PM)]
		public SpecialDays OuvrePMSuiv { get; set; }
		[FileIniConversion("Agenda", "Ouvre PM cour", ESpecialDayKind.OUVRE_PM)]
		public SpecialDays OuvrePMCour { get; set; }
		[FileIniConversion("Agenda", "Ferme AM prec", ESpecialDayKind.FERME_AM)]
		public SpecialDays FermeAMPrec { get; set; }
		[FileIniConversion("Agenda", "Ferme AM suiv", ESpecialDayKind.FERME_AM)]
		public SpecialDays FermeAMSuiv { get; set; }
		[FileIniConversion("Agenda", "Ferme AM cour", ESpecialDayKind.FERME_AM)]
		public SpecialDays FermeAMCour { get; set; }
		[FileIniConversion("Agenda", "Ferme PM prec", ESpecialDayKind.FERME_PM)]
		public SpecialDays FermePMPrec { get; set; }
		[FileIniConversion("Agenda", "Ferme PM suiv", ESpecialDayKind.FERME_PM)]
		public SpecialDays FermePMSuiv { get; set; }
		[FileIniConversion("Agenda", "Ferme PM cour", ESpecialDayKind.FERME_PM)]
		public SpecialDays FermePMCour { get; set; }
		[FileIniConversion("Agenda", "FerieO prec", ESpecialDayKind.FERIE_OUVERT)]
		public SpecialDays FerieOPrec { get; set; }
		[FileIniConversion("Agenda", "FerieO suiv", ESpecialDayKind.FERIE_OUVERT)]
		public SpecialDays FerieOSuiv { get; set; }
		[FileIniConversion("Agenda", "FerieO cour", ESpecialDayKind.FERIE_OUVERT)]
		public SpecialDays FerieOCour { get; set; }
	}
}
