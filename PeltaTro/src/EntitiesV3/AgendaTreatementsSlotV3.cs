/*
 * Reads and writes the agenda's weekly treatment zones as text. A day is a list of slots separated
 * by '|', and each slot is a comma-separated line whose fields fill TreatementSlot's properties by
 * position. ExtractCSV and ConvertToCSV do the per-object conversion by reflection over public
 * properties, in the order GetProperties returns them. AgendaDayTreatementsSlots.TryParse splits a
 * day string and passes each piece to ExtractCSV. AgendaTreatementsSlots holds one day list per
 * weekday, reachable by property or by DayOfWeek.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PeltaTro.EntitiesV3
{
	public static class StringPropertiesSerializerExtensions
	{
		/// <summary>
		/// Conversion d'un chaine isolée en objet T
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="strCSVToParse"></param>
		/// <returns></returns>
		public static T ExtractCSV<T>( this string strCSVToParse ) where T : class, new()
		{
			// Split keeps empty fields, so the trailing comma that ConvertToCSV writes yields one
			// extra empty field. For example, "P,1,08h00,12h00,255,3,Soins," gives eight fields
			// for TreatementSlot's seven properties, and the bound check below drops the eighth.
			string[] arrayPropertiesValue = strCSVToParse.Split( new string[] { "," }, StringSplitOptions.None );
			var properties = typeof( T ).GetProperties();
			T iniConverted = new T();
			for ( int i = 0 ; i < arrayPropertiesValue.Count() ; i++ )
			{
				// Fields beyond the property count are ignored, and properties beyond the field
				// count keep the values new T() gave them.
				if ( i < properties.Count() )
				{
					PropertyInfo property = properties[i];
					if ( property.PropertyType.IsValueType )
					{
						string strValue = arrayPropertiesValue[i];
						if ( property.PropertyType == typeof( uint ) )
						{
							property.SetValue( iniConverted, uint.Parse( strValue ) );
						}
						if ( property.PropertyType == typeof( int ) )
						{
							property.SetValue( iniConverted, int.Parse( strValue ) );
						}
						else if ( property.PropertyType == typeof( short ) )
						{
							property.SetValue( iniConverted, short.Parse( strValue ) );
						}
						else if ( property.PropertyType == typeof( long ) )
						{
							property.SetValue( iniConverted, long.Parse( strValue ) );
						}
						else if ( property.PropertyType == typeof( bool ) )
						{
							// Booleans are read as integers: above zero is true, so "1" gives true
							// and "0" gives false, while a text such as "True" throws
							// FormatException.
							property.SetValue( iniConverted, ( int.Parse( strValue ) > 0 ) );
						}
						else if ( property.PropertyType == typeof( string ) )
						{
							property.SetValue( iniConverted, strValue );
						}
						else if ( property.PropertyType == typeof( TimeSpan ) )
						{
							TimeSpan tsOut;
							// Tries the general TimeSpan format first, such as "08:30", then
							// "08h30", then "08h". A value matching none of them throws, which
							// TryParse for the day turns into a false result.
							if ( !TimeSpan.TryParse( strValue, out tsOut )
								&& !TimeSpan.TryParseExact( strValue, "hh'h'mm", null, out tsOut )
								&& !TimeSpan.TryParseExact( strValue, "hh'h'", null, out tsOut )
								)
							{
								throw new FormatException( "Unable to parse " + strValue + " in TimeSpan!" );
							}
							property.SetValue( iniConverted, tsOut );
						}
						else if ( property.PropertyType == typeof( DateTime ) )
						{
							DateTime dtOut = DateTime.MinValue;
							// Accepts any text DateTime.TryParse understands, or "HH'h'mm" such as
							// "14h05", which gives that time on the current date.
							if ( !DateTime.TryParse( strValue, out dtOut )
								&& !DateTime.TryParseExact( strValue, "HH'h'mm", null, System.Globalization.DateTimeStyles.None, out dtOut )
								)
							{
								throw new FormatException( "Unable to parse " + strValue + " in DateTime!" );
							}
							property.SetValue( iniConverted, dtOut );
						}
						else if ( property.PropertyType == typeof( WeekType ) )
						{
							switch ( strValue )
							{
								case "P":
									property.SetValue( iniConverted, WeekType.Pair );
									break;
								case "I":
									property.SetValue( iniConverted, WeekType.Odd );
									break;
								case "T":
									property.SetValue( iniConverted, WeekType.All );
									break;
								default:
									// An unknown week letter makes the whole call return null
									// instead of throwing.
									return default(T);
							}
						}
						else if ( property.PropertyType.IsEnum )
						{
							// Other enums are parsed by name or number, ignoring case; an unknown
							// name throws ArgumentException.
							property.SetValue( iniConverted, Enum.Parse( property.PropertyType, strValue, true ) );
						}
					}
					else if ( property.PropertyType == typeof( string ) )
					{
						// Strings are taken as is, so a value containing a comma would shift every
						// later field.
						property.SetValue( iniConverted, arrayPropertiesValue[i] );
					}
					else
						throw new NotImplementedException( "La conversion CSV en Type T n'est pas géré." );
				}
			}
			return iniConverted;
		}
		/// <summary>
		/// Convertion d'un objet T en chaine isolée
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="input"></param>
		/// <returns></returns>
		public static string ConvertToCSV<T>( this T input ) where T : class, new()
		{
			string result = "";

			// Each value-type or string property writes one field followed by a comma, so a
			// non-empty result ends with a comma. Other properties are skipped with no
			// placeholder.
			var properties = input.GetType().GetProperties();
			foreach ( PropertyInfo property in properties )
			{
				if ( property.PropertyType.IsValueType )
				{
					object value = property.GetValue( input );
					if ( property.PropertyType == typeof( WeekType ) && value != null && value is WeekType )
					{
						switch ( (WeekType)value )
						{
							case WeekType.Pair:
								result += "P";
								break;
							case WeekType.Odd:
								result += "I";
								break;
							case WeekType.All:
								result += "T";
								break;
						}
					}
					else if ( property.PropertyType == typeof( TimeSpan ) && value != null && value is TimeSpan )
					{
						TimeSpan tpIn = (TimeSpan)value;
						// A span under one day with no fraction of a minute is written short: 8 h
						// 30 gives "08h30". A span of 1 day 2 hours falls back to ToString and
						// gives "1.02:00:00".
						if ( tpIn.TotalDays < 1d && tpIn.TotalMinutes % 1d == 0 )
							result += tpIn.ToString( "hh'h'mm" );
						else
							result += value?.ToString();
					}
					else
						result += value?.ToString();
					result += ",";
				}
				else if ( property.PropertyType == typeof( string ) )
				{
					result += property.GetValue( input )?.ToString() + ",";
				}
				else
					continue;
			}
			return result;
		}
	}
	public class TreatementSlot
	{
		public WeekType Kind { get; set; }
		public short RoomId { get; set; }
		public TimeSpan Start { get; set; }
		public TimeSpan End { get; set; }
		public uint Color { get; set; }
		public short TreatementTypeId { get; set; }
		public string Label { get; set; }
		public TreatementSlot() { }
	}
	public class AgendaDayTreatementsSlots
	{
		public List<TreatementSlot> Slots { get; set; }
		/// <summary>
		/// Returns false for a string with no non-empty piece, or as soon as one slot throws. slots
		/// is non-null on every return, but Slots stays null when no piece was found and may hold
		/// the slots read before a failure.
		/// </summary>
		public static bool TryParse( string strIn, out AgendaDayTreatementsSlots slots )
		{
			slots = null;
			string[] arrayTreatementSlots = strIn.Split( new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries );
			slots = new AgendaDayTreatementsSlots();
			if ( arrayTreatementSlots.Count() > 0 )
			{
				slots.Slots = new List<TreatementSlot>();
				foreach ( string strTreatSlot in arrayTreatementSlots )
				{
					try
					{
						// An unknown week letter makes ExtractCSV return null, which is added here
						// as a null entry without failing.
						slots.Slots.Add( strTreatSlot.ExtractCSV<TreatementSlot>() );
					}
					catch ( Exception )
					{
						return false;
					}
				}
				return true;
			}
			else
				return false;
		}
	}
	public class AgendaTreatementsSlots
	{
		[FileIniConversion("Agenda", "LundiZones")]
		public AgendaDayTreatementsSlots Monday { get; set; }
		[FileIniConversion("Agenda", "MardiZones")]
		public AgendaDayTreatementsSlots Tuesday { get; set; }
		[FileIniConversion("Agenda", "MercrediZones")]
		public AgendaDayTreatementsSlots Wednesday { get; set; }
		[FileIniConversion("Agenda", "JeudiZones")]
		public AgendaDayTreatementsSlots Thursday { get; set; }
		[FileIniConversion("Agenda", "VendrediZones")]
		public AgendaDayTreatementsSlots Friday { get; set; }
		[FileIniConversion("Agenda", "SamediZones")]
		public AgendaDayTreatementsSlots Saturday { get; set; }
		[FileIniConversion("Agenda", "DimancheZones")]
		public AgendaDayTreatementsSlots Sunday { get; set; }

		/// <summary>
		/// Maps a DayOfWeek to its day property; any other value reads as null and is ignored on
		/// write.
		/// </summary>
		public AgendaDayTreatementsSlots this[DayOfWeek key]
		{
			get
			{
				switch ( key )
				{
					case DayOfWeek.Monday: return Monday;
					case DayOfWeek.Tuesday: return Tuesday;
					case DayOfWeek.Wednesday: return Wednesday;
					case DayOfWeek.Thursday: return Thursday;
					case DayOfWeek.Friday: return Friday;
					case DayOfWeek.Saturday: return Saturday;
					case DayOfWeek.Sunday: return Sunday;
					default: return null;
				}
			}
			set
			{
				switch ( key )
				{
					case DayOfWeek.Monday: Monday = value; break;
					case DayOfWeek.Tuesday: Tuesday = value; break;
					case DayOfWeek.Wednesday: Wednesday = value; break;
					case DayOfWeek.Thursday: Thursday = value; break;
					case DayOfWeek.Friday: Friday = value; break;
					case DayOfWeek.Saturday: Saturday = value; break;
					case DayOfWeek.Sunday: Sunday = value; break;
				}
			}

		}


	}


}
