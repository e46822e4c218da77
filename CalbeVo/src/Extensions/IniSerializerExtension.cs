/*
 * Maps INI file contents onto the public properties of a class and back, using an
 * IniSerializerAttribute on each property to pick the section and key. Extract builds a new T,
 * reads each attributed property as a string through IniReadValue and converts it by property
 * type. Serialize walks the same properties of an existing object and writes strings through
 * IniWriteValue. Both fill an empty section name with the class name and an empty key name with
 * the property name. Both treat a Dictionary<string, X> property as a whole section whose keys
 * become the dictionary keys.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using CalbeVo.File;

namespace CalbeVo.Extensions {

    public static class IniSerializerExtension {

        /// <summary>
        /// Returns null instead of throwing: any failure is caught and turned into default(T). This
        /// covers a parse error, an unsupported property type, a bad key regex or a duplicate
        /// dictionary key. Properties without the attribute keep whatever the parameterless
        /// constructor gave them.
        /// </summary>
        public static T Extract<T>( this IniFile file ) where T : class, new() {

            try {
                var result = new T();
                var memberInfos = typeof( T ).GetProperties();

                foreach ( var memberInfo in memberInfos ) {

                    // SingleOrDefault throws if a property carries the attribute more than once,
                    // and that exception ends the whole extraction with null.
                    var attributes = memberInfo.GetCustomAttributes( typeof( IniSerializerAttribute ), false );

                    var iniSerializerAttribute = attributes.Cast<IniSerializerAttribute>().SingleOrDefault();

                    if ( iniSerializerAttribute != null ) {

                        if ( string.IsNullOrWhiteSpace( iniSerializerAttribute.SectionField ) ) {
                            // The empty section name is replaced on the attribute object itself
                            // with the class name, so a property of class Settings is read from
                            // section "Settings".
                            iniSerializerAttribute.SectionField = typeof( T ).Name;
                        }

                        if ( string.IsNullOrWhiteSpace( iniSerializerAttribute.KeyField ) ) {
                            iniSerializerAttribute.KeyField = memberInfo.Name;
                        }

                        // Only dictionaries keyed by string take this branch; a Dictionary with
                        // any other key type falls through to the scalar path below. There it
                        // matches none of the supported types and throws NotImplementedException.
                        if ( memberInfo.PropertyType.IsGenericType &&
                            memberInfo.PropertyType.GetGenericTypeDefinition() == typeof( Dictionary<,> ) &&
                            memberInfo.PropertyType.GenericTypeArguments[ 0 ] == typeof( string ) ) {

                            var keyvaluePairCallType = memberInfo.PropertyType.GenericTypeArguments[ 1 ];
                            // Held as dynamic so the Add calls below bind at run time to the
                            // dictionary's real value type. An instance created by the constructor
                            // is reused and filled; otherwise a new empty one is made.
                            var fieldMemberValue = ( dynamic ) memberInfo.GetValue( result );

                            if ( fieldMemberValue == null ) {
                                fieldMemberValue = Activator.CreateInstance( memberInfo.PropertyType );
                            }

                            var keysField = file.GetKeys( iniSerializerAttribute.SectionField );

                            // With a pattern, only matching keys are loaded; for example "^Item"
                            // keeps Item1 and Item2 but drops Count. Without a pattern, every key
                            // of the section is read.
                            if ( !string.IsNullOrWhiteSpace( iniSerializerAttribute.DefaultKeyFieldPattern ) ) {
                                var keyRegEx = new Regex( iniSerializerAttribute.DefaultKeyFieldPattern );
                                keysField = keysField.Where( x => keyRegEx.IsMatch( x ) ).ToList();
                            }

                            foreach ( var pKeyField in keysField ) {

                                var value = file.IniReadValue(
                                    iniSerializerAttribute.SectionField,
                                    pKeyField
                                );

                                // Keys whose value is empty or whitespace are skipped and never
                                // added to the dictionary.
                                if ( !string.IsNullOrWhiteSpace( value ) ) {

                                    if ( typeof( IParseInvertForNoneValueTypeConvertHelper ).IsAssignableFrom( keyvaluePairCallType ) ) {

                                        // Each entry gets its own new helper instance, which
                                        // parses itself from the raw string. The type must have a
                                        // parameterless constructor, or Activator throws and the
                                        // whole result becomes null.
                                        var field = Activator.CreateInstance( keyvaluePairCallType ) as IParseInvertForNoneValueTypeConvertHelper;

                                        if ( field != null )
                                            field.SetFromstring( value );

                                        // Dictionary.Add throws on a key that is already present,
                                        // for instance one put there by the constructor, which
                                        // turns the result into null.
                                        fieldMemberValue.Add( pKeyField, field );

                                    }
                                    else if ( keyvaluePairCallType == typeof( string ) ) {
                                        fieldMemberValue.Add( pKeyField, value );
                                    }
                                    else if ( keyvaluePairCallType.IsValueType ) {

                                        if ( keyvaluePairCallType == typeof( uint ) ) {
                                            // A uint entry is added here; the chain that follows
                                            // then reaches its final else, where the DateTime test
                                            // is false, so nothing more is added.
                                            fieldMemberValue.Add( pKeyField, uint.Parse( value ) );
                                        }

                                        if ( keyvaluePairCallType == typeof( int ) ) {
                                            fieldMemberValue.Add( pKeyField, int.Parse( value ) );
                                        }
                                        else if ( keyvaluePairCallType == typeof( short ) ) {
                                            fieldMemberValue.Add( pKeyField, short.Parse( value ) );
                                        }
                                        else if ( keyvaluePairCallType == typeof( long ) ) {
                                            fieldMemberValue.Add( pKeyField, long.Parse( value ) );
                                        }
                                        else if ( keyvaluePairCallType == typeof( bool ) ) {
                                            // Booleans are stored as integers: "1" or "5" gives
                                            // true, "0" or "-2" gives false, and text such as
                                            // "true" fails int.Parse and makes the result null.
                                            fieldMemberValue.Add( pKeyField, int.Parse( value ) > 0 );
                                        }
                                        else if ( keyvaluePairCallType == typeof( TimeSpan ) ) {
                                            var date = new TimeSpan();
                                            // Unlike the integer types, a TimeSpan that does not
                                            // parse is silently left out rather than failing the
                                            // extraction.
                                            if ( TimeSpan.TryParse( value, out date ) )
                                                fieldMemberValue.Add( pKeyField, date );
                                        }
                                        else {
                                            var date = new DateTime();
                                            
                                            // The current culture is tried first, then the exact
                                            // invariant pattern yyyyMMdd, so an eight-digit string
                                            // such as 20000101 is also accepted. Any other value
                                            // type, and any unparseable date, adds nothing.
                                            if ( keyvaluePairCallType == typeof( DateTime ) &&
                                                (
                                                DateTime.TryParse( value, out date ) ||
                                                    DateTime.TryParseExact( value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date )
                                                ) )
                                                fieldMemberValue.Add( pKeyField, date );
                                        }
                                    }
                                    else {
                                        // Reference types other than string and the helper
                                        // interface are not converted; this exception is caught
                                        // below and yields null.
                                        throw new NotImplementedException( "La conversion d'objet dans les fichiers ini n'est actuellement pas supportée" );
                                    }
                                }
                            }

                            // Writing the dictionary back is needed when it was freshly created
                            // above; otherwise the property would stay null.
                            memberInfo.SetValue( result, fieldMemberValue );
                        }
                        else {

                            var value = file.IniReadValue(
                                iniSerializerAttribute.SectionField,
                                iniSerializerAttribute.KeyField
                            );

                            if ( !string.IsNullOrWhiteSpace( value ) ) {

                                if ( typeof( IParseInvertForNoneValueTypeConvertHelper ).IsAssignableFrom( memberInfo.PropertyType ) ) {
                                    // An instance set up by the constructor is reused so that its
                                    // state is kept, and a new one is created only when the
                                    // property is null.
                                    var field = memberInfo.GetValue( result );

                                    if ( field == null ) {
                                        field = Activator.CreateInstance( memberInfo.PropertyType );
                                    }

                                    ( field as IParseInvertForNoneValueTypeConvertHelper ).SetFromstring( value );

                                    memberInfo.SetValue( result, field );

                                }
                                else if ( memberInfo.PropertyType == typeof( string ) ) {
                                    // Strings are assigned as read, with no trimming.
                                    memberInfo.SetValue( result, value );
                                }
                                else if ( memberInfo.PropertyType.IsValueType ) {

                                    if ( memberInfo.PropertyType == typeof( uint ) ) {
                                        // As in the dictionary branch, uint is set here and then
                                        // passes through the chain below without a second match.
                                        memberInfo.SetValue( result, uint.Parse( value ) );
                                    }

                                    if ( memberInfo.PropertyType == typeof( int ) ) {
                                        memberInfo.SetValue( result, int.Parse( value ) );
                                    }
                                    else if ( memberInfo.PropertyType == typeof( short ) ) {
                                        memberInfo.SetValue( result, short.Parse( value ) );
                                    }
                                    else if ( memberInfo.PropertyType == typeof( long ) ) {
                                        memberInfo.SetValue( result, long.Parse( value ) );
                                    }
                                    else if ( memberInfo.PropertyType == typeof( bool ) ) {
                                        // Same integer rule for booleans as in dictionaries: any
                                        // value above zero is true.
                                        memberInfo.SetValue( result, int.Parse( value ) > 0 );
                                    }
                                    else if ( memberInfo.PropertyType == typeof( TimeSpan ) ) {
                                        var date = new TimeSpan();
                                        if ( TimeSpan.TryParse( value, out date ) )
                                            memberInfo.SetValue( result, date );
                                    }
                                    else {
                                        var date = new DateTime();

                                        // A value that is neither a TimeSpan nor a parseable
                                        // DateTime leaves the property at its constructor value.
                                        if ( memberInfo.PropertyType == typeof( DateTime ) &&
                                            (
                                            DateTime.TryParse( value, out date ) ||
                                                DateTime.TryParseExact( value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date )
                                            ) )
                                            memberInfo.SetValue( result, date );
                                    }
                                }
                                else {
                                    throw new NotImplementedException( "La conversion d'objet dans les fichiers ini n'est actuellement pas supportée" );
                                }
                            } else if ( iniSerializerAttribute.DefaultValueField != null ) {
                                // The default is used only when the file value is empty or
                                // missing. It is assigned through reflection, so a default whose
                                // type does not match the property throws, and the result becomes
                                // null.
                                memberInfo.SetValue( result, iniSerializerAttribute.DefaultValueField );
                            }
                        }
                    }
                }

                return result;
            }
            catch ( Exception ) {
                // T is constrained to class, so this is always null.
                return default( T );
            }
        }

        /// <summary>
        /// Returns true only if every attributed property was handled. Values written before a
        /// failure stay in the file, because nothing is rolled back on a false result.
        /// </summary>
        public static bool Serialize<T>( this IniFile file, T obj ) where T : class, new() {
            try {
                var memberInfos = typeof( T ).GetProperties();

                // A type with no public properties counts as a failure, not as an empty success.
                if ( memberInfos.Count() < 1 )
                    return false;

                foreach ( var memberInfo in memberInfos ) {

                    var attributes = memberInfo.GetCustomAttributes( typeof( IniSerializerAttribute ), false )
                                               .Cast<IniSerializerAttribute>().SingleOrDefault();

                    if ( attributes != null ) {

                        // Si le nom de la section n'est pas spécifiée on met le nom de l'objet en cours (comportement par défaut)
                        if ( string.IsNullOrWhiteSpace( attributes.SectionField ) ) {
                            attributes.SectionField = typeof( T ).Name;
                        }

                        // Si le nom de la clé n'est pas spécifié on met le nom de la propriété en cours (comportement par défaut)
                        if ( string.IsNullOrWhiteSpace( attributes.KeyField ) ) {
                            attributes.KeyField = memberInfo.Name;
                        }

                        // Dictionaries of any kind are kept out of this scalar branch. Since the
                        // names were just defaulted to non-empty values, the else branches below
                        // are reached in practice only by dictionary properties.
                        if ( !string.IsNullOrWhiteSpace( attributes.SectionField ) &&
                            !string.IsNullOrWhiteSpace( attributes.KeyField ) &&
                            !( memberInfo.PropertyType.IsGenericType &&
                               memberInfo.PropertyType.GetGenericTypeDefinition() == typeof( Dictionary<,> ) ) ) {

                            if ( typeof( IParseInvertForNoneValueTypeConvertHelper ).IsAssignableFrom( memberInfo.PropertyType ) ) {

                                var value = memberInfo.GetValue( obj );

                                // A null helper property writes nothing, so any existing value for
                                // that key stays in the file unchanged.
                                if ( value != null ) {

                                    var stringifyValue = ( value as IParseInvertForNoneValueTypeConvertHelper )
                                                            .ConvertToString();

                                    // Sauvegarde la propriété dans le fichier ini
                                    file.IniWriteValue(
                                        attributes.SectionField,
                                        attributes.KeyField,
                                        stringifyValue
                                    );
                                }

                            }
                            else if ( memberInfo.PropertyType.IsValueType ) {

                                // Value types are written with their own ToString output, except
                                // flags, which are written as integers.
                                var value = memberInfo.GetValue( obj );

                                // A boxed value type is null only for a nullable property with no
                                // value, and in that case nothing is written.
                                if ( value != null ) {
                                    file.IniWriteValue(
                                        attributes.SectionField,
                                        attributes.KeyField,
                                        value is bool ? ( ( bool ) value ? "1" : "0" ) : value.ToString()
                                    );
                                }
                            }
                            else {

                                // A null string writes nothing, so the key keeps its earlier value
                                // in the file.
                                if ( memberInfo.PropertyType == typeof( string ) ) {

                                    // Sauvegarde la propriété dans le fichier ini
                                    if ( memberInfo.GetValue( obj ) != null )
                                    file.IniWriteValue(
                                        attributes.SectionField,
                                        attributes.KeyField,
                                        memberInfo.GetValue( obj ).ToString()
                                    );
                                }
                                else {

                                    // Like the other failures, this exception is caught and
                                    // reported as false.
                                    throw new NotImplementedException( "La conversion d'objet " + memberInfo.PropertyType.Name + " dans les fichiers ini n'est actuellement pas supportée" );
                                }
                            }

                        } else if ( !string.IsNullOrWhiteSpace( attributes.SectionField ) &&
                            memberInfo.PropertyType.GetGenericTypeDefinition() == typeof( Dictionary<,> ) &&
                            memberInfo.PropertyType.GenericTypeArguments[ 0 ] == typeof( string ) ) {

                            // Read as dynamic so that Keys and the indexer work for any value type
                            // of the dictionary.
                            var collection = ( dynamic ) memberInfo.GetValue( obj );

                            if ( collection != null ) {

                                // Each entry becomes one key of the attribute's section; KeyField
                                // is not used here. Helper values write their ConvertToString
                                // text, and all other values use ToString. A null entry value
                                // throws, which is reported as false.
                                foreach ( dynamic key in collection.Keys ) {

                                    // Sauvegarde la propriété dans le fichier ini
                                    file.IniWriteValue(
                                        attributes.SectionField,
                                        key,
                                        collection[ key ] is IParseInvertForNoneValueTypeConvertHelper
                                            ? ( ( IParseInvertForNoneValueTypeConvertHelper ) collection[ key ] ).ConvertToString()
                                            : collection[ key ].ToString()
                                    );
                                }
                            }
                        }
                        else {
                            // Reached by a dictionary whose key type is not string; the method
                            // stops here and skips the remaining properties.
                            return false;
                        }
                    }
                }

                return true;

            }
            catch {
                // Any exception is reported as a plain false, so the caller cannot tell which
                // property failed.
                return false;
            }
        }
    }
}
