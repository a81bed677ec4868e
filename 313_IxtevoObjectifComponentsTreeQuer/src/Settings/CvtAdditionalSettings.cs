namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Settings {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.Serialization;
	using System.Xml;

	/// <summary>
	/// The additional settings of a customized view type, kept as one string on the view type:
	/// named entries that the views which use them read and write (e.g. "GanttShowCriticalPath").
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class CvtAdditionalSettings {
		public CvtAdditionalSettings() {
			Extensions = new Dictionary<string, string>();
		}

		[DataMember]
		public Dictionary<string, string> Extensions { get; set; }

		/// <summary>
		/// A flag setting counts as set only when its entry holds bool.TrueString.
		/// </summary>
		public bool IsBoolSettingSet(string settingName) {
			return Extensions != null && Extensions.TryGetValue(settingName, out var value) && value == bool.TrueString;
		}

		public string Serialize() {
			var serializer = new DataContractSerializer(typeof(CvtAdditionalSettings));
			using (var stringWriter = new StringWriter()) {
				using (var xmlWriter = XmlWriter.Create(stringWriter)) {
					serializer.WriteObject(xmlWriter, this);
				}
				return stringWriter.ToString();
			}
		}

		/// <summary>
		/// Empty or unreadable text gives null.
		/// </summary>
		public static CvtAdditionalSettings Deserialize(string serializedData) {
			if (string.IsNullOrWhiteSpace(serializedData)) {
				return null;
			}
			try {
				var serializer = new DataContractSerializer(typeof(CvtAdditionalSettings));
				using (var xmlReader = XmlReader.Create(new StringReader(serializedData))) {
					var settings = (CvtAdditionalSettings)serializer.ReadObject(xmlReader);
					if (settings.Extensions == null) {
						settings.Extensions = new Dictionary<string, string>();
					}
					return settings;
				}
			}
			catch (Exception) {
				return null;
			}
		}
	}
}
