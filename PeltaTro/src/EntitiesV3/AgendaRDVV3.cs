using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace PeltaTro.EntitiesV3
{
	/// <summary>
	/// RDV stocke en BTrieve
	/// fichier RDV.caldelix
	/// structure JRDV2017
	/// </summary>
	public class AgendaRdvV3
	{
		/// <summary>
		/// Numéro de fauteuil
		/// </summary>
		[CaldelixConversion("Fauteuil")]
		public byte NumeroFauteuil { get; set; }
		/// <summary>
		/// Date et heure du RDV
		/// </summary>
		[CaldelixConversion("Heure", CaldelixTypeV3="JHEURC")]
		public DateTime DateRdv { get; set; }
		/// <summary>
		/// Durée en minutes du RDV
		/// </summary>
		[CaldelixConversion("Duree")]
		public ushort Duree { get; set; }
		/// <summary>
		/// Numéro du patient
		/// </summary>
		[CaldelixConversion("Fiche")]
		public uint NumeroClient { get; set; }
		/// <summary>
		/// Nom du patient
		/// </summary>
		[CaldelixConversion("nom")]
		[MaxLength(20)]
		public string NomPatient { get; set; }
		/// <summary>
		/// Prénom du patient
		/// </summary>
		[CaldelixConversion("prenom")]
		[MaxLength(20)]
		public string PrenomPatient { get; set; }
		/// <summary>
		/// Mélange de différents flags en bits pour les propriétés Absent,...
		/// </summary>
		[CaldelixConversion("Flags")]
		public byte FlagsRdv { get; set; }
		/// <summary>
		/// Couleur du rdv
		/// </summary>
		[CaldelixConversion("Colors")]
		public ushort Colors { get; set; }

		/// <summary>
		/// Liste des couleurs du RDV
		/// </summary>
		public List<AgendaCouleurV3> LstColors
		{
			get
			{
				// Each bit of Colors set for a ColorBase entry adds that entry, so the list
				// follows ColorBase order, not the order the colours were set in.
				List<AgendaCouleurV3> result = new List<AgendaCouleurV3>();
				foreach ( var item in AgendaCouleurV3.ColorBase )
				{
					if ( ( Colors & item.ColorId ) == item.ColorId )
						result.Add( item );
				}
				return result;
			}
			set
			{
				// Null or an empty list stores 0, which the getter reads back as no colours.
				ushort strColors = 0;
				if ( value != null && value.Count > 0 )
				{
					foreach ( var item in value )
					{
						// The ids are added, not OR-ed: a colour listed twice, or two ids sharing
						// bits, carries into other bits and reads back as different colours.
						strColors += (ushort)item.ColorId;
					}
				}
				Colors = strColors;
			}
		}

		/// <summary>
		/// Donnée Remarque du RDV
		/// </summary>
		[CaldelixConversion("RemarqRDV")]
		[MaxLength(40)]
		public List<byte> DataRemarqueRdv { get; set; }
		
		/// <summary>
		/// Ancienne façon de stocker les remarques
		/// </summary>
		public string OldRemarques
		{
			get
			{
				try
				{
					return System.Text.Encoding.Default.GetString( DataRemarqueRdv.ToArray() ).Trim();
				}
				catch ( Exception )
				{
					return null;
				}
			}
			internal set
			{
			}
		}

		/// <summary>
		/// Numéro REMARQUE RDV
		/// </summary>
		public uint NumeroRemarque
		{
			get
			{
				// A first byte of 0x00 marks the packed layout: bytes 1-4 hold the remark number
				// (low byte first), 5-20 the preview, 21 the SMS delay and 22-39 the phone. Any
				// other first byte is read as old plain text.
				if ( DataRemarqueRdv[0] == 0x00 )
					return ( DataRemarqueRdv[1] + ( ( (uint)DataRemarqueRdv[2] ) << 8 ) +
						( ( (uint)DataRemarqueRdv[3] ) << 16 ) + ( ( (uint)DataRemarqueRdv[4] ) << 24 ) );
				return 0;
			}
			set
			{
				// Writing the number also writes byte 0 as 0x00, which switches the record to the
				// packed layout, so OldRemarques then decodes those bytes as text.
				DataRemarqueRdv[0] = 0x00;
				// Example: 0x01020304 is stored as bytes 1..4 = 04 03 02 01.
				DataRemarqueRdv[1] = (byte)( value & 0xFF );
				DataRemarqueRdv[2] = (byte)( ( value & 0xFF00 ) >> 8 );
				DataRemarqueRdv[3] = (byte)( ( value & 0xFF0000 ) >> 16 );
				DataRemarqueRdv[4] = (byte)( ( value & 0xFF000000 ) >> 24 );
			}
		}

		/// <summary>
		/// Aperçu de la remarque (16 premiers caractères de la remarque)
		/// </summary>
		public string ApercuRemarque
		{
			get
			{
				if ( DataRemarqueRdv[0] == 0x00 )
				{
					// Indices 5 to 20 give at most 16 bytes; the added 0 makes sure FindIndex
					// finds an end even when all 16 bytes are filled.
					List<byte> bytesData = DataRemarqueRdv.Where( ( n, i ) => i >= 5 && i < 21 ).ToList();
					bytesData.Add( 0 );
					int endIndex = bytesData.ToList().FindIndex( x => x == 0 );
					// The text is cut at the first zero byte, so the value stops there.
					return System.Text.Encoding.Default.GetString( bytesData.ToArray() ).Substring( 0, endIndex );
				}
				else
					return null;
			}
			set
			{
				if ( value != null )
				{
					// Each char is cut to one byte, so characters above 255 lose their high byte.
					// Text longer than 16 is truncated and the rest is padded with zeros.
					var cData = value.ToArray();
					int data_len = Math.Min( cData.Length, 16 );
					for ( int i = 0 ; i < 16 ; i++ )
					{
						if ( i < data_len )
							DataRemarqueRdv[i + 5] = (byte)cData[i];
						else
							DataRemarqueRdv[i + 5] = 0x00;
					}
				}
				else
				{
					for ( int i = 0 ; i < 16 ; i++ )
					{
						DataRemarqueRdv[i + 5] = 0x00;
					}
				}
			}
		}

		/// <summary>
		/// Délai SMS pour le rappel automatique
		/// 0 = Pas de rappel ; 24 = 24H ; 240 = 48 H
		/// </summary>
		public byte DelaiSMS
		{
			get
			{
				if ( DataRemarqueRdv[0] == 0x00 )
				{
					// Byte 21 is returned only for the packed layout; the setter writes it
					// whatever byte 0 holds.
					return DataRemarqueRdv[21];
				}
				return 0;
			}
			set
			{
				DataRemarqueRdv[21] = value;
			}
		}

		/// <summary>
		/// Téléphone SMS pour le rappel automatique
		/// </summary>
		public string TelephoneSMS
		{
			get
			{
				if ( DataRemarqueRdv[0] == 0x00 )
				{
					// Indices 22 to 39 give 18 bytes, which end exactly at the 40-byte limit of
					// the buffer.
					List<byte> bytesData = DataRemarqueRdv.Where( ( n, i ) => i >= 22 && i < 40 ).ToList();
					bytesData.Add( 0 );
					int endIndex = bytesData.ToList().FindIndex( x => x == 0 );
					return System.Text.Encoding.Default.GetString( bytesData.ToArray() ).Substring( 0, endIndex );
				}
				else
					return null;
			}
			set
			{
				// Null and empty both clear the 18 phone bytes.
				if ( value != null && value.ToArray().Length > 0 )
				{
					var cData = value.ToArray();
					int data_len = Math.Min( cData.Length, 18 );
					for ( int i = 0 ; i < 18 ; i++ )
					{
						if ( i < data_len )
							DataRemarqueRdv[i + 22] = (byte)cData[i];
						else
							DataRemarqueRdv[i + 22] = 0x00;
					}
				}
				else
				{
					for ( int i = 0 ; i < 18 ; i++ )
					{
						DataRemarqueRdv[i + 22] = 0x00;
					}
				}
			}
		}

		/// <summary>
		/// Observation sur le RDV
		/// </summary>
		public string Observation { get; set; }
		
		/// <summary>
		/// Constructeur
		/// </summary>
		public AgendaRdvV3()
		{
			// The buffer must stay 40 bytes long, because every accessor indexes up to 39 without
			// checking the length.
			byte[] bytesArray = new byte[40];
			DataRemarqueRdv = new List<byte>( bytesArray );
		}

	}
}
