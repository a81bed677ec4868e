using System;
using System.IO;
using System.Xml.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings
{
	/// <summary>
	/// Dto with the current custom settings
	/// </summary>
	[XmlRoot("MailboxConfiguration")]
	public class MailboxConfigurationSettings
	{
		/// <summary>
		/// Gets or sets the kind of the email receive client.
		/// </summary>
		/// <value>
		/// The kind of the email receive client.
		/// </value>
		[XmlElement("EmailReceiveClientKind")]
		public EmailReceiveClientKind EmailReceiveClientKind { get; set; }

		/// <summary>
		/// Gets or sets the mail server address.
		/// </summary>
		/// <value>
		/// The mail server address.
		/// </value>
		[XmlElement("ServerAddress")]
		public string ServerAddress { get; set; }

		/// <summary>
		/// Gets or sets the mail server port.
		/// </summary>
		/// <value>
		/// The mail server port.
		/// </value>
		[XmlElement("ServerPort")]
		public int ServerPort { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to use SSL.
		/// </summary>
		/// <value>
		///  <c>true</c> if use SSL; otherwise, <c>false</c>.
		/// </value>
		[XmlElement("UseSsl")]
		public bool UseSsl { get; set; }

		/// <summary>
		/// Gets or sets the user name.
		/// </summary>
		/// <value>
		/// The user name.
		/// </value>
		[XmlElement("UserName")]
		public string UserName { get; set; }

		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		/// <value>
		/// The password.
		/// </value>
		[XmlElement("Password")]
		public string Password { get; set; }

		/// <summary>
		/// Serializes this instance.
		/// </summary>
		/// <returns>The serialized string.</returns>
		public string Serialize()
		{
			var serializer = new XmlSerializer(this.GetType());
			using (var stringWriter = new StringWriter())
			{
				serializer.Serialize(stringWriter, this);
				return stringWriter.ToString();
			}
		}

		/// <summary>
		/// Creates a <see cref="MailboxConfigurationSettings"/> object from the given serialized data.
		/// </summary>
		/// <param name="serializedData">The serialized data.</param>
		/// <returns>The created object.</returns>
		public static MailboxConfigurationSettings CreateFromSerializedString(string serializedData)
		{
			// Blank input gives null without calling the serializer.
			if (string.IsNullOrWhiteSpace(serializedData))
			{
				return null;
			}

			try
			{
				// The instance is only used to get the type for the serializer; the object that is
				// returned is the one Deserialize creates.
				var settings = new MailboxConfigurationSettings();
				var serializer = new XmlSerializer(settings.GetType());

				using (var stringReader = new StringReader(serializedData))
				{
					return (MailboxConfigurationSettings)serializer.Deserialize(stringReader);
				}
			}
			catch (Exception)
			{
				// Every deserialization failure gives null, the same as blank input.
				return null;
			}
		}
	}
}
