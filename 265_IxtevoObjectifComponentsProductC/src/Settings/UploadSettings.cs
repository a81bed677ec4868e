/*
 * Keeps upload settings as lists of organisations, projects and combined entries, each a Guid with
 * a list of directory Guids, and converts them to and from an XML string with XmlSerializer.
 * Serialize writes the current object. CreateFromSerializedString reads one back and returns null
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.Settings {
	public class UploadSettingOrganisation {
		public Guid Uuid { get; set; }
		public List<UploadSettingDirectory> Directories { get; set; }
	}


	public class UploadSettingDirectory {
		public Guid Uuid { get; set; }
	}


	public class UploadSettingProject {
		public Guid Uuid { get; set; }
		public List<UploadSettingDirectory> Directories { get; set; }
	}


	[Serializable]
	public class UploadSettings {
		/// <summary>
		/// No constructor fills these lists, so a new instance holds null in each one until it is
		/// set.
		/// </summary>
		public List<UploadSettingOrganisation> Organisations { get; set; }
		public List<UploadSettingProject> Projects { get; set; }
		public List<UploadSettingOrganisationOrProject> OrganisationOrProjects { get; set; }

		public string Serialize() {
			var serializer = new XmlSerializer(this.GetType());
			using (StringWriter textWriter = new StringWriter()) {
				serializer.Serialize(textWriter, this);
				return textWriter.ToString();
			}
		}

		/// <summary>
		/// Null, empty or whitespace-only input and any exception during deserialisation all yield
		/// null, so callers cannot tell bad XML from missing data.
		/// </summary>
		public static UploadSettings CreateFromSerializedString(string serializedData) {
			if (string.IsNullOrWhiteSpace(serializedData)) {
				return null;
			}

			UploadSettings settings = null;
			try {
				var serializer = new XmlSerializer(typeof(UploadSettings));
				using (StringReader textReader = new StringReader(serializedData)) {
					settings = (UploadSettings)serializer.Deserialize(textReader);
				}
			} catch (Exception) {
				// Nichts zu tun, Deserialisierung ist nicht erfolgreich
			}

			return settings;
		}
	}


	public class UploadSettingOrganisationOrProject {
		public enum SettingsType {
			Organisation,
			Project,
		}

		public Guid Uuid { get; set; }
		public List<UploadSettingDirectory> Directories { get; set; }
		public SettingsType Type { get; set; }
	}
}
