/*
 * Holds the email subject and body, the system notification text and which tab is selected, for a
 * mail content editor. Each property setter raises PropertyChanged on every assignment, even when
 * the value is unchanged. The placeholder dictionaries can't be replaced, only filled;
 * AddToPlaceholdersForProperties keeps the system notification map free of the two link
 * placeholders.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	public class MailContentViewModel : INotifyPropertyChanged
	{
		#region Public Properties

		public string EmailContent
		{
			get => _emailContent;
			set
			{
				_emailContent = value;
				OnPropertyChanged(nameof(EmailContent));
			}
		}

		public string SystemNotificationContent
		{
			get => _systemNotificationContent;
			set
			{
				_systemNotificationContent = value;
				OnPropertyChanged(nameof(SystemNotificationContent));
			}
		}

		public string EmailSubject
		{
			get => _emailSubject;
			set
			{
				_emailSubject = value;
				OnPropertyChanged(nameof(EmailSubject));
			}
		}

		public bool IsEmailTabSelected
		{
			get => _isEmailTabSelected;
			set
			{
				_isEmailTabSelected = value;
				OnPropertyChanged(nameof(IsEmailTabSelected));
			}
		}

		public IDictionary<string, string> Placeholders { get; } = new Dictionary<string, string>();

		public IDictionary<string, string> PlaceholdersForProperties { get; } = new Dictionary<string, string>();

		public IDictionary<string, string> SystemNotificationPlaceholdersForProperties { get; } = new Dictionary<string, string>();

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds to both maps unless the value is one of the two link placeholders, which go only to
		/// PlaceholdersForProperties. Dictionary.Add throws on a duplicate key, so a repeated key
		/// fails at the first Add and leaves the second map unchanged.
		/// </summary>
		public void AddToPlaceholdersForProperties(string key, string value)
		{

			PlaceholdersForProperties.Add(key, value);

			if (value != "<MAIL_PLACEHOLDER_WEBLINK>" && value != "<MAIL_PLACEHOLDER_REPLYLINK>")
			{
				SystemNotificationPlaceholdersForProperties.Add(key, value);
			}
		}
		#endregion

		#region Event Handlers

		/// <inheritdoc />
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Protected Methods

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region Private Fields

		/// <summary>
		/// The email tab starts out selected.
		/// </summary>
		private bool _isEmailTabSelected = true;
		private string _emailContent;
		private string _systemNotificationContent;
		private string _emailSubject;
		#endregion

	}
}
