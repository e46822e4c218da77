using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
	public class BtrieveFileInfo
	{
		/// <summary>
		/// Longueur d'un enregistrement
		/// </summary>
		[CaldelixConversion("Length")]
		public short Length { get; set; }
		/// <summary>
		/// Taille d'une page
		/// </summary>
		[CaldelixConversion("PageSize")]
		public short PageSize { get; set; }
		/// <summary>
		/// Nombre d'index
		/// </summary>
		[CaldelixConversion("NumberIndex")]
		public byte NumberIndex { get; set; }
		/// <summary>
		/// Version du format
		/// </summary>
		[CaldelixConversion("NumberVersion")]
		public byte NumberVersion { get; set; }
		/// <summary>
		/// Nombre d'enregistrements dans le fichier
		/// </summary>
		[CaldelixConversion("NumberRecords")]
		public int NumberRecords { get; set; }
		/// <summary>
		/// Flags
		/// </summary>
		[CaldelixConversion("Flags")]
		public short Flags { get; set; }
		/// <summary>
		/// Bytes utilisées par le driver
		/// </summary>
		[CaldelixConversion("reserved1")]
		[MaxLength(4)]
		public string Reserved1 { get; set; }
		/// <summary>
		/// Les clés comprises dans ce fichier
		/// </summary>
		[CaldelixConversion("arKeys")]
		[MaxLength(10)]
		public List<BtrieveKey> Keys { get; set; }
	}
	/// <summary>
	/// One key entry of the file header; the header holds up to 10 of them.
	/// </summary>
	public class BtrieveKey
	{
		/// <summary>
		/// Premier byte de la clé
		/// </summary>
		[CaldelixConversion("Position")]
		public short Position { get; set; }
		/// <summary>
		/// Longueur de la clé
		/// </summary>
		[CaldelixConversion("Length")]
		public short Length { get; set; }
		/// <summary>
		/// Dupliquée/Modifiable/...
		/// </summary>
		[CaldelixConversion("IndexFlag")]
		public short IndexFlag { get; set; }
		/// <summary>
		/// Nombre total d'enregistrements qui ne sont pas NULL dans cette clé
		/// </summary>
		[CaldelixConversion("Total")]
		public int Total { get; set; }
		/// <summary>
		/// Type de donnée pour cette clé
		/// </summary>
		[CaldelixConversion("Type")]
		public byte Type { get; set; }
		[CaldelixConversion("resv1")]
		public byte Resv1 { get; set; }
		[CaldelixConversion("resv2")]
		public byte Resv2 { get; set; }
		[CaldelixConversion("resv3")]
		public byte Resv3 { get; set; }
		/// <summary>
		/// Futur numéro de clé à utiliser avec la version 6 du noyau
		/// </summary>
		[CaldelixConversion("NumKey")]
		public byte NumKey { get; set; }
		[CaldelixConversion("resv5")]
		public byte Resv5 { get; set; }
		/// <summary>
		/// Type de donnée pour cette clé
		/// </summary>
		public TypeDataBtrieve TypeData { get { return (TypeDataBtrieve)Type; } }
		/// <summary>
		/// Flags pour une clé Btrieve
		/// </summary>
		public BtrieveKeyFlag Flags { get { return (BtrieveKeyFlag)IndexFlag; } }
	}
}
