/*
 * Wraps a generic domain element entity as a typed select-element settings record. It keeps the
 * extra fields as named string property rows on the element and links the element to a database
 * user through its parent. Lifecycle hooks (validate, updated, saved, deleted, lifecycle updated)
 * forward to static delegate chains shared by every instance, which other code registers through
 * the Add and Remove methods. An extension class on DatabaseUser picks the user's domain elements
 * by exact subtype name string and wraps each one in the matching settings type. A reader class
 * loads the stereotype definitions from an embedded XML resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Security;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Schema;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers {
	/// <summary>
	/// Wraps one IDomainElement held in Instance. Id, Version and DatabaseUser fall back to a
	/// default when Instance is null, while the other members dereference it directly.
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainElement))]
	[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	public class SelectElementSettings : AbstractDomainEntityWrapper {
			
		/// <summary>
		/// Set once in a constructor and passed as the first argument to every registered delegate.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IDomainElement Instance { get; private set; }

		/// <summary>
		/// Hands back the wrapped entity, not this wrapper.
		/// </summary>
		public override object GetInstance() {
			return Instance;
		}

		public override bool IsEntityTransient {
			get { return Instance.IsEntityTransient; }
		}

		public override bool IsEntityPersistent {
			get { return Instance.IsEntityPersistent; }
		}

		public override bool IsEntityDeleted {
			get { return Instance.IsEntityDeleted; }
		}

		[DomainElementInstanceProperty]
		public long Id {
			// Returns 0 when there is no wrapped instance; Version below follows the same rule.
			get { return Instance != null ? Instance.Id : 0; }
		}

		[DomainElementInstanceProperty]
		public long Version {
			get { return Instance != null ? Instance.Version : 0; }
		}

		/// <summary>
		/// Static, so a delegate registered here runs for every SelectElementSettings instance, not
		/// just one.
		/// </summary>
		private static Func<RiaSession, SelectElementSettings, String> _validationMethod;
		/// <summary>
		/// With no delegates registered this returns an empty string. Otherwise each result is
		/// appended, with a newline before it once the message is non-empty. For example, results
		/// "A", "" and "B" give "A", then "A" plus a newline, then "A", two newlines, "B". If the
		/// first results are empty, no leading newline is added.
		/// </summary>
		public override string Validate() {
			if (ValidationMethod != null) {
				string message = string.Empty;
				// Walking GetInvocationList collects every delegate's result; invoking the
				// combined Func directly would return only the last one.
				foreach (Func<RiaSession, SelectElementSettings, String> del in ValidationMethod.GetInvocationList())
					message += (string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + del(RiaSession, this);
				return message;
			} else {
				return string.Empty;
			}
		}
		public static Func<RiaSession, SelectElementSettings, String> ValidationMethod {
			get { return _validationMethod; }
			// The chain is replaced as a whole with Interlocked.Exchange. Add and Remove build a
			// new combined delegate rather than changing the existing one.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}
		public static void AddValidationMethod(Func<RiaSession, SelectElementSettings, String> validationMethod) {
			// Combine with a null chain yields just the new delegate. Adding the same delegate
			// twice makes it run twice per call.
			ValidationMethod = (Func<RiaSession, SelectElementSettings, String>) Delegate.Combine(ValidationMethod, validationMethod);
		}
		public static void RemoveValidationMethod(Func<RiaSession, SelectElementSettings, String> validationMethod) {
			// Remove takes out the last matching occurrence and leaves the chain unchanged if the
			// delegate was never added.
			ValidationMethod = (Func<RiaSession, SelectElementSettings, String>) Delegate.Remove(ValidationMethod, validationMethod);
		}
		
		private static Action<RiaSession, SelectElementSettings, string> _updatedMethod;
		/// <summary>
		/// Invokes the whole multicast chain in registration order; an exception in one handler
		/// stops the handlers after it.
		/// </summary>
		public override void EntityUpdated(string propertyName) {
			if (UpdatedMethod != null) {
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
		public static Action<RiaSession, SelectElementSettings, string> UpdatedMethod {
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}
		public static void AddUpdatedMethod(Action<RiaSession, SelectElementSettings, string> updatedMethod) {
			UpdatedMethod = (Action<RiaSession, SelectElementSettings, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		public static void RemoveUpdatedMethod(Action<RiaSession, SelectElementSettings, string> updatedMethod) {
			UpdatedMethod = (Action<RiaSession, SelectElementSettings, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		private static Action<RiaSession, SelectElementSettings> _savedMethod;
		/// <summary>
		/// Runs the registered saved handlers with this wrapper's session.
		/// </summary>
		public override void EntitySaved() {
			if (SavedMethod != null) {
				SavedMethod(RiaSession, this);
			}
		}
		public static Action<RiaSession, SelectElementSettings> SavedMethod {
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}
		public static void AddSavedMethod(Action<RiaSession, SelectElementSettings> savedMethod) {
			SavedMethod = (Action<RiaSession, SelectElementSettings>) Delegate.Combine(SavedMethod, savedMethod);
		}
		public static void RemoveSavedMethod(Action<RiaSession, SelectElementSettings> savedMethod) {
			SavedMethod = (Action<RiaSession, SelectElementSettings>) Delegate.Remove(SavedMethod, savedMethod);
		}
		
		private static Action<RiaSession, SelectElementSettings> _deletedMethod;
		/// <summary>
		/// Runs the registered deleted handlers with this wrapper's session.
		/// </summary>
		public override void EntityDeleted() {
			if (DeletedMethod != null) {
				DeletedMethod(RiaSession, this);
			}
		}
		public static Action<RiaSession, SelectElementSettings> DeletedMethod {
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}
		public static void AddDeletedMethod(Action<RiaSession, SelectElementSettings> deletedMethod) {
			DeletedMethod = (Action<RiaSession, SelectElementSettings>) Delegate.Combine(DeletedMethod, deletedMethod);
		}
		public static void RemoveDeletedMethod(Action<RiaSession, SelectElementSettings> deletedMethod) {
			DeletedMethod = (Action<RiaSession, SelectElementSettings>) Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Reads and writes straight through to the element; unlike ParentElementUuid and
		/// SettingKey, setting it raises no EntityUpdated.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name {
			get { return Instance.Name; }
			set { Instance.Name = value;}
		}
		
		[Subsets(typeof(IElement), "StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType {
			get { return Instance.StereoType; }
			set { Instance.StereoType = value;}
		}
		
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties {
			get { return Instance.AllProperties; }
		}
		
		public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
			Instance.AddItemToAllProperties(item);
		}
		
		public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
			Instance.RemoveItemFromAllProperties(item);
		}
		/// <summary>
		/// Creates a fresh element and stamps the subtype name that GetSelectElementSettings
		/// filters on. The two strings must stay equal or new records will not be listed.
		/// </summary>
		public SelectElementSettings(RiaSession session) {
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainElement();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectElementSettings";
		}

		/// <summary>
		/// Wraps an existing element after unproxying it for this session. The element's
		/// SubtypeName is left as it is.
		/// </summary>
		public SelectElementSettings(RiaSession session, IDomainElement instance) {
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		[DomainElementProperty]
		public string ParentElementUuid {
			// Returns an empty string both when no "ParentElementUuid" row exists and when its
			// value is null. With several rows of that name, FirstOrDefault uses only the first.
			get {
				String result = "";
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ParentElementUuid");
				if (property != null && property.ValueAsString != null) {
					result = property.ValueAsString;
				}
				return result;
			}
			// With no existing row, a new one is created, tied to the element through its
			// DomainElement, and always notified, even for a null or empty value. An existing row
			// is notified only when the value changes: setting "abc" twice fires EntityUpdated
			// once. The value is assigned before EntityUpdated, so handlers see the new value, and
			// Touch follows.
			set {
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ParentElementUuid");
				if (property == null) {
					property = new IDomainElementProperty();
					property.PropertyName = "ParentElementUuid";
					property.DomainElement = Instance;
					property.ValueAsString = value;
					EntityUpdated("ParentElementUuid");
					Instance.Touch();
				} 
				else {
					if (property.ValueAsString != value) {
						property.ValueAsString = value;
						EntityUpdated("ParentElementUuid");
						Instance.Touch();
					}
				}
			}
		}
		/// <summary>
		/// Same storage pattern as ParentElementUuid, keyed by the row name "SettingKey".
		/// </summary>
		[DomainElementProperty]
		public string SettingKey {
			get {
				String result = "";
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingKey");
				if (property != null && property.ValueAsString != null) {
					result = property.ValueAsString;
				}
				return result;
			}
			set {
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingKey");
				if (property == null) {
					property = new IDomainElementProperty();
					property.PropertyName = "SettingKey";
					property.DomainElement = Instance;
					property.ValueAsString = value;
					EntityUpdated("SettingKey");
					Instance.Touch();
				} 
				else {
					if (property.ValueAsString != value) {
						property.ValueAsString = value;
						EntityUpdated("SettingKey");
						Instance.Touch();
					}
				}
			}
		}
		/// <summary>
		/// Maps to the element's Parent. The getter returns whatever GetParentAs yields for
		/// DatabaseUser.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual DatabaseUser DatabaseUser {
			get {
				if (Instance == null) {
					return null;
				}
				
				return Instance.GetParentAs<DatabaseUser>();
			}
			// Assigning null clears the parent. Otherwise Parent is written only when it differs
			// by Equals, so reassigning the same user does nothing. No EntityUpdated is raised
			// here.
			set {
				if (Instance == null)	return;
				if (value == null) {
					Instance.Parent = null;
					return;
				}
				
				if (Instance.Parent == null || !Instance.Parent.Equals(value)) {
					Instance.Parent = value;
				}
			}
		}
		private static Action<RiaSession, SelectElementSettings> _entityLifecycleUpdatedMethod;
		/// <summary>
		/// Runs the registered lifecycle handlers, using the same static-chain pattern as the other
		/// hooks.
		/// </summary>
		public override void EntityLifecycleUpdated() {
			if (EntityLifecycleUpdatedMethod != null) {
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}
		public static Action<RiaSession, SelectElementSettings> EntityLifecycleUpdatedMethod {
			get { return _entityLifecycleUpdatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SelectElementSettings> entityLifecycleUpdatedMethod) {
			EntityLifecycleUpdatedMethod = (Action<RiaSession, SelectElementSettings>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SelectElementSettings> entityLifecycleUpdatedMethod) {
			EntityLifecycleUpdatedMethod = (Action<RiaSession, SelectElementSettings>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Fires the same UpdatedMethod chain as EntityUpdated.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName) {
			if (UpdatedMethod != null) {
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
	}

	public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase {		
		/// <summary>This method returns the StereotypeDefinition XML resource as an XDocument
		/// which will be retrieved using getManifestResourceStream.
		/// </summary>
		public override XDocument GetStereotypeDefinitionDocument() {
			XDocument doc;

			// The resource is looked up by its full manifest name. If that name is absent, the
			// stream is null and XDocument.Load throws. The stream is disposed after loading, and
			// the returned document is fully in memory.
			using (var streamDefinitions = Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.StereotypeDefinition.xml"))
				doc = XDocument.Load(streamDefinitions);

			return doc;
		}
	}
	/// <summary>
	/// Declares no members.
	/// </summary>
	public class StateMachineEvents {
	} // class StateMachineEvents
} // namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers


namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers {
	/// <summary>
	/// Each method filters the user's DomainElements by an exact SubtypeName string and wraps every
	/// match in a new wrapper bound to the given session. Each call returns a new list, empty when
	/// nothing matches. Wrappers are not cached, so two calls give distinct wrapper objects over
	/// the same entities.
	/// </summary>
	[EntityWrapperExtension(typeof(DatabaseUser))]
	public static class CoreEntityWrappersDatabaseUserExt {
		
		[ExtensionMethodWrapperType(typeof(SelectElementSettings))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<SelectElementSettings> GetSelectElementSettings(this DatabaseUser databaseUser, RiaSession session) {
			IList<SelectElementSettings> selectElementSettingList = new List<SelectElementSettings>();
			// This string must equal the one stamped by the SelectElementSettings constructor.
			IEnumerable<IDomainElement> selectElementSettings = databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectElementSettings");
			foreach (IDomainElement selectElementSetting in selectElementSettings) {
				selectElementSettingList.Add(new SelectElementSettings(session, selectElementSetting));
			}
			return selectElementSettingList;
		}
		
		/// <summary>
		/// Same filter-and-wrap pattern for ApplicationSettings, using its own subtype name string.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ApplicationSettings))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<ApplicationSettings> GetApplicationSettings(this DatabaseUser databaseUser, RiaSession session) {
			IList<ApplicationSettings> applicationSettingList = new List<ApplicationSettings>();
			IEnumerable<IDomainElement> applicationSettings = databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ApplicationSettings");
			foreach (IDomainElement applicationSetting in applicationSettings) {
				applicationSettingList.Add(new ApplicationSettings(session, applicationSetting));
			}
			return applicationSettingList;
		}
		
		/// <summary>
		/// Same pattern for ViewSettings; only elements whose SubtypeName matches exactly are
		/// returned.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ViewSettings))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<ViewSettings> GetViewSettings(this DatabaseUser databaseUser, RiaSession session) {
			IList<ViewSettings> viewSettingList = new List<ViewSettings>();
			IEnumerable<IDomainElement> viewSettings = databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ViewSettings");
			foreach (IDomainElement viewSetting in viewSettings) {
				viewSettingList.Add(new ViewSettings(session, viewSetting));
			}
			return viewSettingList;
		}
		
		/// <summary>
		/// Same pattern for SelectTargetSettings, wrapping each match with the two-argument
		/// constructor.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(SelectTargetSettings))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<SelectTargetSettings> GetSelectTargetSettings(this DatabaseUser databaseUser, RiaSession session) {
			IList<SelectTargetSettings> selectTargetSettingList = new List<SelectTargetSettings>();
			IEnumerable<IDomainElement> selectTargetSettings = databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetSettings");
			foreach (IDomainElement selectTargetSetting in selectTargetSettings) {
				selectTargetSettingList.Add(new SelectTargetSettings(session, selectTargetSetting));
			}
			return selectTargetSettingList;
		}
		
		/// <summary>
		/// Same pattern for SelectTargetAndStereoTypeSettings; the string compare is exact and
		/// case-sensitive.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(SelectTargetAndStereoTypeSettings))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<SelectTargetAndStereoTypeSettings> GetSelectTargetAndStereoTypeSettings(this DatabaseUser databaseUser, RiaSession session) {
			IList<SelectTargetAndStereoTypeSettings> selectTargetAndStereoTypeSettingList = new List<SelectTargetAndStereoTypeSettings>();
			IEnumerable<IDomainElement> selectTargetAndStereoTypeSettings = databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetAndStereoTypeSettings");
			foreach (IDomainElement selectTargetAndStereoTypeSetting in selectTargetAndStereoTypeSettings) {
				selectTargetAndStereoTypeSettingList.Add(new SelectTargetAndStereoTypeSettings(session, selectTargetAndStereoTypeSetting));
			}
			return selectTargetAndStereoTypeSettingList;
		}
		
		/// <summary>
		/// Same pattern for SystemNotificationSettings, yielding an empty list when the user has
		/// none.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(SystemNotificationSettings))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<SystemNotificationSettings> GetSystemNotificationSettings(this DatabaseUser databaseUser, RiaSession session) {
			IList<SystemNotificationSettings> systemNotificationSettingList = new List<SystemNotificationSettings>();
			IEnumerable<IDomainElement> systemNotificationSettings = databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SystemNotificationSettings");
			foreach (IDomainElement systemNotificationSetting in systemNotificationSettings) {
				systemNotificationSettingList.Add(new SystemNotificationSettings(session, systemNotificationSetting));
			}
			return systemNotificationSettingList;
		}
		
		/// <summary>
		/// Same pattern for CognitiveServicesSettings, the last wrapper type listed for a database
		/// user.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(CognitiveServicesSettings))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<CognitiveServicesSettings> GetCognitiveServicesSettings(this DatabaseUser databaseUser, RiaSession session) {
			IList<CognitiveServicesSettings> cognitiveServicesSettingList = new List<CognitiveServicesSettings>();
			IEnumerable<IDomainElement> cognitiveServicesSettings = databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.CognitiveServicesSettings");
			foreach (IDomainElement cognitiveServicesSetting in cognitiveServicesSettings) {
				cognitiveServicesSettingList.Add(new CognitiveServicesSettings(session, cognitiveServicesSetting));
			}
			return cognitiveServicesSettingList;
		}
	}
}
