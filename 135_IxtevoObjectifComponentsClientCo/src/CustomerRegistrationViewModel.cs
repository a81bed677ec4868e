/*
 * Backs the customer registration form, holding the salutation, names, company details, email and
 * two consent flags. Each setter ignores an unchanged value; otherwise it stores the value, reruns
 * every field check and then raises a change notification. Only LastName, FirstName and Email can
 * ever get a non-null error; the other checks always pass null. CopyFromViewData and
 * CopyToViewData move all eight values to and from CustomerRegistrationViewData. The email check
 * first converts the domain to its ASCII form and then applies a format pattern.
 */
using System;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels
{
	[ViewModel(typeof(CustomerRegistrationViewData))]
	public class CustomerRegistrationViewModel : ValidatingViewModel
	{
		private string _lastName;
		private string _firstName;
		private string _companyName;
		private string _companyPosition;
		private string _email;
		private bool _subscribeToNewsletter;
		private bool _acceptTermsAndConditions;
		/// <summary>
		/// Set by DomainMapper when the domain after '@' cannot be converted to ASCII. IsValidEmail
		/// clears it before each check and reads it after the replace, because the callback has no
		/// other way to report failure.
		/// </summary>
		private bool _invalidEmail;

		public CustomerRegistrationViewModel()
		{
		}



		private string _salutation;

		public string Salutation
		{
			get { return _salutation; }
			set
			{
				// Every setter here follows the same order: store the value, validate everything,
				// then notify. Listeners therefore already see the current errors when the change
				// event fires.
				if (_salutation != value)
				{
					_salutation = value;
					Validate();
					FirePropertyChanged("Salutation");
				}
			}
		}

		public string LastName
		{
			get { return _lastName; }
			set
			{
				if (_lastName != value)
				{
					_lastName = value;
					Validate();
					FirePropertyChanged("LastName");
				}
			}
		}
		
		public string FirstName
		{
			get { return _firstName; }
			set
			{
				if (_firstName != value)
				{
					_firstName = value;
					Validate();
					FirePropertyChanged("FirstName");
				}
			}
		}

		public string CompanyName
		{
			get { return _companyName; }
			set
			{
				if (_companyName != value)
				{
					_companyName = value;
					Validate();
					FirePropertyChanged("CompanyName");
				}
			}
		}

		public string CompanyPosition
		{
			get { return _companyPosition; }
			set
			{
				if (_companyPosition != value)
				{
					_companyPosition = value;
					Validate();
					FirePropertyChanged("CompanyPosition");
				}
			}
		}

		public string Email
		{
			get { return _email; }
			set
			{
				if (_email != value)
				{
					_email = value;
					Validate();
					FirePropertyChanged("Email");
				}
			}
		}

	

		public bool SubscribeToNewsletter
		{
			get { return _subscribeToNewsletter; }
			set
			{
				if (_subscribeToNewsletter != value)
				{
					_subscribeToNewsletter = value;
					Validate();
					FirePropertyChanged("SubscribeToNewsletter");
				}
			}
		}

		public bool AcceptTermsAndConditions
		{
			get { return _acceptTermsAndConditions; }
			set
			{
				if (_acceptTermsAndConditions != value)
				{
					_acceptTermsAndConditions = value;
					Validate();
					FirePropertyChanged("AcceptTermsAndConditions");
				}
			}
		}

		/// <summary>
		/// Runs every field check, not only the one for the changed property, so each setter
		/// rebuilds the whole error set.
		/// </summary>
		protected override void Validate()
		{
			ValidateLastName();
			ValidateFirstName();
			ValidateCompanyName();
			ValidateCompanyPosition();
			ValidateEmail();
			ValidateSubscribeToNewsletter();
			ValidateAcceptTermsAndConditions();
			ValidateSalutation();
		}
		
		
		private void ValidateSalutation()
		{
			string error = null;

			SetValidationError("Salutation", error);
		}

		private void ValidateLastName()
		{
			string error = null;
			// Null, empty and whitespace-only names all fail. For example, "  " trims to "" and
			// gets the must-not-be-null message.
			if (_lastName == null || string.IsNullOrEmpty(_lastName.Trim()))
			{
				error = LocalizationService.Localize("RegistrationViewModel_Validation_LastNameMustNotBeNull");
			}


			SetValidationError("LastName", error);
		}

		private void ValidateFirstName()
		{
			string error = null;
			if (_firstName == null || string.IsNullOrEmpty(_firstName.Trim()))
			{
				error = LocalizationService.Localize("RegistrationViewModel_Validation_FirstNameMustNotBeNull");
			}

			SetValidationError("FirstName", error);
		}

		private void ValidateCompanyName()
		{
			string error = null;

			SetValidationError("CompanyName", error);
		}

		private void ValidateCompanyPosition()
		{
			string error = null;

			SetValidationError("CompanyPosition", error);
		}

		private void ValidateEmail()
		{
			string error = null;
			// There is no trim here, so "  " is not empty. It falls through to IsValidEmail, fails
			// there, and gets the must-be-valid message instead.
			if (string.IsNullOrEmpty(_email))
			{
				error = LocalizationService.Localize("RegistrationViewModel_Validation_EmailMustNotBeNull");
			}
			else if (!IsValidEmail(_email))
			{
				error = LocalizationService.Localize("RegistrationViewModel_Validation_EmailMustBeValid");
			}

			SetValidationError("Email", error);
		}

		private void ValidateSubscribeToNewsletter()
		{
			string error = null;

			SetValidationError("SubscribeToNewsletter", error);
		}

		private void ValidateAcceptTermsAndConditions()
		{
			string error = null;

			SetValidationError("AcceptTermsAndConditions", error);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Each assignment goes through a public setter, so every changed value triggers a full
			// Validate and a notification, which can mean up to eight passes.
			var registrationViewData = (CustomerRegistrationViewData)viewData;
		    LastName = registrationViewData.LastName;
		    FirstName = registrationViewData.FirstName;
			CompanyName = registrationViewData.CompanyName;
			CompanyPosition = registrationViewData.CompanyPosition;
			Email = registrationViewData.Email;
			SubscribeToNewsletter = registrationViewData.SubscribeToNewsletter;
			AcceptTermsAndConditions = registrationViewData.AcceptTermsAndConditions;
		    Salutation = registrationViewData.Salutation;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var registrationViewData = (CustomerRegistrationViewData)viewData;
			registrationViewData.LastName = LastName;
			registrationViewData.FirstName = FirstName;
			registrationViewData.CompanyName = CompanyName;
			registrationViewData.CompanyPosition = CompanyPosition;
			registrationViewData.Email = Email;
			registrationViewData.SubscribeToNewsletter = SubscribeToNewsletter;
			registrationViewData.AcceptTermsAndConditions = AcceptTermsAndConditions;
		    registrationViewData.Salutation = Salutation;
		}

		/// <summary>
		/// Yields EntityId when it is set, and an empty sequence when it is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		public bool IsValidEmail(string emailString)
		{
			_invalidEmail = false;

			if (String.IsNullOrEmpty(emailString))
				return false;

			// Use IdnMapping class to convert Unicode domain names.
			emailString = Regex.Replace(emailString, @"(@)(.+)$", DomainMapper);

			if (_invalidEmail)
				return false;

			// Return true if emailString is in valid e-mail format.
			const string emailRegex = @"^(?("")(""[^""]+?""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$";
            return Regex.IsMatch(emailString,
				emailRegex,
				RegexOptions.IgnoreCase);
		}

		private string DomainMapper(Match match)
		{
			// IdnMapping class with default property values.
			IdnMapping domainMapper = new IdnMapping();

			// Group 1 is the '@' and group 2 is the rest. When GetAscii throws ArgumentException,
			// the flag is set and the domain is returned unchanged.
			string domainName = match.Groups[2].Value;
			try
			{
				domainName = domainMapper.GetAscii(domainName);
			}
			catch (ArgumentException)
			{
				_invalidEmail = true;
			}

			return match.Groups[1].Value + domainName;
		}
	}
}
