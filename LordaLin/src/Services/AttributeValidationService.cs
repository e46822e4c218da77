/*
 * Checks each property of a view model against the rules in its VMPropertyValidationAttribute and
 * records the outcome on the view model itself. The whole-model overload runs the single-property
 * overload over every public property. Each single-property run builds that property's error list
 * from scratch, then hands it to AddErr when a check fails or calls RemoveErr when all checks
 * pass. The flags in CheckKind choose which checks run. A failure's message comes first from a
 * ValidationTextAttribute with the matching Key, then from the DisplayAttribute name, then from a
 * built-in French text.
 */
using CalbeVo;
using PhoneNumbers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using LordaLin.ViewModel.DMP;

namespace LordaLin.Services
{
	/// <summary>
	/// Service de vérification des validations sur les ViewModel via les attributs associés.
	/// </summary>
	public class AttributeValidationService : IValidationService
	{
		/// <summary>
		/// Valide les données d'un viewmodel via les attributs associés.
		/// </summary>
		/// <param name="vmModel">ViewModel dont les propriétés sont validées via les attributs.</param>
		/// <returns>Résultat des validations</returns>
		public bool Validate(object vmModel)
		{
			// Starts true, so a model with no failing property, or one that is not a
			// ValidationViewModelBase, reports success.
			var validationSuccess = true;
			if (vmModel is ValidationViewModelBase vmToBeValidated)
			{
				foreach (var property in vmModel.GetType().GetProperties())
				{
					// The non-short-circuit & still calls Validate after a failure, so every
					// property gets its errors recorded, not only those before the first failing
					// one.
					validationSuccess &= Validate(vmModel, property.Name);
				}
			}

			return validationSuccess;
		}

		///<inheritdoc cref="IValidationService.Validate(object, string)"/>
		public bool Validate(object vmModel, string propertyName)
		{
			// Collects every failure for this one property, and its count alone decides the return
			// value. A model that is not a ValidationViewModelBase therefore yields true with
			// nothing recorded.
			var curErrList = new List<DMPCustomErrorType>();

			if (vmModel is ValidationViewModelBase vmToBeValidated)
			{
				var vmToBeValidatedType	= vmModel.GetType();
				var property = vmToBeValidatedType.GetProperty(propertyName);

				// Only attributes declared directly on the property are read, since inherit is
				// false. SingleOrDefault throws if two VMPropertyValidationAttribute instances are
				// present. With none, the property passes and its stored errors are cleared.
				var vmValAttr			= property.GetCustomAttributes(typeof(VMPropertyValidationAttribute), false).Cast<VMPropertyValidationAttribute>().SingleOrDefault();
				// A property may carry several ValidationTextAttribute instances, one per
				// ValidationKind key, and each check below picks the first one with its own key.
				var vmValTextAttrTable	= property.GetCustomAttributes(typeof(ValidationTextAttribute), false).Cast<ValidationTextAttribute>();

				if (vmValAttr != null)
				{
					var validation = new Validation();

					// CheckKind is a flag set, so each kind is tested by masking. A property
					// marked NotNull | Size runs both checks and can collect two errors.
					if ( (vmValAttr.CheckKind & ValidationKind.NotNull) == ValidationKind.NotNull)
					{
						var notNullAttr = vmValTextAttrTable.FirstOrDefault(x => x.Key == ValidationKind.NotNull);
						
						// Reads the raw value, so the null check applies to any property type, not
						// just strings.
						if (validation.IsNotNull(property.GetValue(vmModel), property.Name).Errors.Count > 0)
						{
							var displayAttrTable	= property.GetCustomAttributes(typeof(DisplayAttribute), false);
							// Starts from the message the Validation helper produced. It is then
							// replaced by the custom text, or by a sentence built from the display
							// name.
							var msgStr				= validation.ErrorMessage;

							if (!string.IsNullOrWhiteSpace(notNullAttr?.ValidationText))
							{
								msgStr = notNullAttr?.ValidationText;
							}
							else if (displayAttrTable != null && displayAttrTable.Length > 0)
							{
								var displayAttr = displayAttrTable.Cast<DisplayAttribute>().SingleOrDefault();

								msgStr = "Le champ " + displayAttr.Name + " ne peut être vide.";
							}
							
							curErrList.Add(new DMPCustomErrorType(msgStr, Severity.ERROR));
						}
					}

					// A null value or a non-string value makes this cast yield null, which skips
					// every text check that follows.
					var valueAsStr = property.GetValue(vmModel) as string;
					if (valueAsStr != null)
					{
						if ((vmValAttr.CheckKind & ValidationKind.NotEmpty) == ValidationKind.NotEmpty)
						{
							var notEmptyAttr = vmValTextAttrTable.FirstOrDefault(x => x.Key == ValidationKind.NotEmpty);

							if ( validation.IsNotEmpty(valueAsStr, property.Name).Errors.Count > 0 )
							{
								var displayAttrTable	= property.GetCustomAttributes(typeof(DisplayAttribute), false);
								var msgStr				= validation.ErrorMessage;

								if (!string.IsNullOrWhiteSpace(notEmptyAttr?.ValidationText))
								{
									msgStr = notEmptyAttr?.ValidationText;
								}
								else if (displayAttrTable != null && displayAttrTable.Length > 0)
								{
									var displayAttr = displayAttrTable.Cast<DisplayAttribute>().SingleOrDefault();

									msgStr = "Le champ " + displayAttr.Name + " ne peut être vide.";
								}
								
								curErrList.Add(new DMPCustomErrorType(msgStr, Severity.ERROR));
							}
						}

						if ((vmValAttr.CheckKind & ValidationKind.Email) == ValidationKind.Email)
						{
							// Blank text raises no format error here, so a value left empty is
							// judged only by the NotEmpty check.
							if (!string.IsNullOrWhiteSpace(valueAsStr))
							{
								var emailAttr = vmValTextAttrTable.FirstOrDefault(x => x.Key == ValidationKind.Email);

								try
								{
									var email = new MailAddress(valueAsStr);
									if (email.Address != valueAsStr)
										throw new Exception("Not an email address!");
								}
								catch
								{
									// Both a parse failure and the mismatch thrown above end up
									// here.
									var msgStr = "Format de l'email erroné.";
									if (emailAttr != null && (!string.IsNullOrWhiteSpace(emailAttr?.ValidationText)))
									{
										msgStr = emailAttr?.ValidationText;
									}

									curErrList.Add(new DMPCustomErrorType(msgStr, Severity.ERROR));
								}
							}
						}

						if (!string.IsNullOrWhiteSpace(valueAsStr) && (vmValAttr.CheckKind & ValidationKind.Phone) == ValidationKind.Phone)
						{
							var phoneNumberUtil = PhoneNumberUtil.GetInstance();
							try
							{
								// France is the default region, so a national number without a
								// country code is read as French. A number written with + and
								// another country code still passes if it is valid for that
								// country.
								var phonefr = phoneNumberUtil.Parse(valueAsStr, "FR");
								if (!phoneNumberUtil.IsValidNumber(phonefr))
								{
									var msgStr = "Format du numéro erroné.";
									var phoneAttr = vmValTextAttrTable.FirstOrDefault(x => x.Key == ValidationKind.Phone);
									if (phoneAttr != null && (!string.IsNullOrWhiteSpace(phoneAttr?.ValidationText)))
									{
										msgStr = phoneAttr?.ValidationText;
									}

									curErrList.Add(new DMPCustomErrorType(msgStr, Severity.ERROR));
								}
							}
							catch (NumberParseException )
							{
								// Input that cannot be parsed always gets the built-in text; the
								// Phone ValidationTextAttribute is used only for numbers that
								// parse but are not valid.
								curErrList.Add(new DMPCustomErrorType("Format du numéro erroné.", Severity.ERROR));
							}
						}
						
						if ((vmValAttr.CheckKind & ValidationKind.Size) == ValidationKind.Size)
						{
							// A MaxCount of zero or below turns the length limit off.
							// Whitespace-only text is still measured. With MaxCount 10, a
							// 12-character value fails and the default message cites 10.
							if (vmValAttr.MaxCount > 0)
							{
								if (valueAsStr.Length > vmValAttr.MaxCount)
								{
									var sizeAttr	= vmValTextAttrTable.FirstOrDefault(x => x.Key == ValidationKind.Size);
									var msgStr		= "";

									if (sizeAttr != null &&  !string.IsNullOrWhiteSpace(sizeAttr.ValidationText))
									{
										msgStr = sizeAttr.ValidationText;
									}
									else
									{
										var fieldName	= property.Name;
										var displayAttrTable = property.GetCustomAttributes(typeof(DisplayAttribute), false);
										if (displayAttrTable != null && displayAttrTable.Length > 0)
										{
											var displayAttr = displayAttrTable.Cast<DisplayAttribute>().SingleOrDefault();
											fieldName = displayAttr.Name;
										}

										msgStr = string.Format("Le champ \"{0}\" contient un nombre de caractères supérieur à {1}.", fieldName, vmValAttr.MaxCount);
									}
									
									curErrList.Add(new DMPCustomErrorType(msgStr, Severity.ERROR));
								}
							}
						}

						// Blank values and an empty pattern skip this check. Regex.Match succeeds
						// on a match anywhere in the text, so a pattern must be anchored with ^
						// and $ to constrain the whole value; \d alone accepts "a1b".
						if (!string.IsNullOrWhiteSpace(valueAsStr) &&  (vmValAttr.CheckKind & ValidationKind.RegEx) == ValidationKind.RegEx)
						{
							if (!string.IsNullOrWhiteSpace(vmValAttr.RegEx))
							{
								var regExMatch = Regex.Match(valueAsStr, vmValAttr.RegEx);
								if (!regExMatch.Success)
								{
									var msgStr			= "";
									var regExTextAttr	= vmValTextAttrTable.FirstOrDefault(x => x.Key == ValidationKind.RegEx);

									if (regExTextAttr != null && (!string.IsNullOrWhiteSpace(regExTextAttr.ValidationText)))
									{
										msgStr = regExTextAttr.ValidationText;
									}
									else
									{
										var fieldName	= property.Name;
										var displayAttrTable = property.GetCustomAttributes(typeof(DisplayAttribute), false);
										if (displayAttrTable != null && displayAttrTable.Length > 0)
										{
											var displayAttr = displayAttrTable.Cast<DisplayAttribute>().SingleOrDefault();
											fieldName = displayAttr.Name;
										}

										msgStr = "Le champ \"" + fieldName + "\" ne répond pas aux exigences de validation.";
									}

									curErrList.Add(new DMPCustomErrorType(msgStr, Severity.ERROR));
								}
							}
						}
					}

					// These checks run only when the declared property type implements
					// IComparable, as int, DateTime or string do. Nullable<T> does not implement
					// it, so nullable properties skip Equal, Max and Min.
					if (typeof(IComparable).IsAssignableFrom(property.PropertyType))
					{
						if ( (vmValAttr.CheckKind & ValidationKind.Equal) == ValidationKind.Equal)
						{
							// Any non-zero comparison result fails, so Equal demands an exact
							// match with the attribute's Value.
							if ( (property.GetValue(vmModel) as IComparable).CompareTo(vmValAttr.Value) != 0)
							{
								var	equalAttr	= vmValTextAttrTable.FirstOrDefault(x => x.Key == ValidationKind.Equal);
								var msgStr		= "";

								if (equalAttr != null &&  !string.IsNullOrWhiteSpace(equalAttr.ValidationText))
								{
									msgStr = equalAttr.ValidationText;
								}
								else
								{
									var fieldName	= property.Name;
									var displayAttrTable = property.GetCustomAttributes(typeof(DisplayAttribute), false);
									if (displayAttrTable != null && displayAttrTable.Length > 0)
									{
										var displayAttr = displayAttrTable.Cast<DisplayAttribute>().SingleOrDefault();
										fieldName = displayAttr.Name;
									}

									msgStr = string.Format("Le champ \"{0}\" doit être égale à {1}.", fieldName, vmValAttr.Value);
								}
									
								curErrList.Add(new DMPCustomErrorType(msgStr, Severity.ERROR));
							}
						}

						if ( (vmValAttr.CheckKind & ValidationKind.Max) == ValidationKind.Max)
						{
							// A null Max turns the upper bound off. The bound is inclusive, so a
							// value equal to Max passes.
							if (vmValAttr.Max != null)
							{
								if ( (property.GetValue(vmModel) as IComparable).CompareTo(vmValAttr.Max) > 0)
								{
									var maxAttr		= vmValTextAttrTable.FirstOrDefault(x => x.Key == ValidationKind.Max);
									var msgStr		= "";

									if (maxAttr != null &&  !string.IsNullOrWhiteSpace(maxAttr.ValidationText))
									{
										msgStr = maxAttr.ValidationText;
									}
									else
									{
										var fieldName	= property.Name;
										var displayAttrTable = property.GetCustomAttributes(typeof(DisplayAttribute), false);
										if (displayAttrTable != null && displayAttrTable.Length > 0)
										{
											var displayAttr = displayAttrTable.Cast<DisplayAttribute>().SingleOrDefault();
											fieldName = displayAttr.Name;
										}

										msgStr = string.Format("Le champ \"{0}\" ne doit pas dépasser {1}.", fieldName, vmValAttr.Max);
									}

									curErrList.Add(new DMPCustomErrorType(msgStr, Severity.ERROR));
								}
							}
						}

						if ((vmValAttr.CheckKind & ValidationKind.Min) == ValidationKind.Min)
						{
							// A null Min turns the lower bound off. Like Max, the bound is
							// inclusive, so a value equal to Min passes.
							if (vmValAttr.Min != null)
							{
								if ((property.GetValue(vmModel) as IComparable).CompareTo(vmValAttr.Min) < 0)
								{
									var minAttr		= vmValTextAttrTable.FirstOrDefault(x => x.Key == ValidationKind.Min);
									var msgStr		= "";

									if (minAttr != null && !string.IsNullOrWhiteSpace(minAttr.ValidationText))
									{
										msgStr = minAttr.ValidationText;
									}
									else
									{
										var fieldName	= property.Name;
										var displayAttrTable = property.GetCustomAttributes(typeof(DisplayAttribute), false);
										if (displayAttrTable != null && displayAttrTable.Length > 0)
										{
											var displayAttr = displayAttrTable.Cast<DisplayAttribute>().SingleOrDefault();
											fieldName = displayAttr.Name;
										}

										msgStr = string.Format("Le champ \"{0}\" ne doit pas être infèrieur à {1}.", fieldName, vmValAttr.Min);
									}

									curErrList.Add(new DMPCustomErrorType(msgStr, Severity.ERROR));
								}
							}
						}
					}
				}

				// Errors are stored on the view model under the property's name, and a clean pass
				// removes any entry stored for it by an earlier call.
				if (curErrList.Count > 0)
				{
					vmToBeValidated.AddErr(property.Name, curErrList);

				}
				else
				{
					vmToBeValidated.RemoveErr(property.Name);
				}
			}

			return curErrList.Count < 1;
		}
	}
}
