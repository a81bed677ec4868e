#pragma warning disable CS1591 // Somit werden XML-Kommentarfehlercodes nicht angezeigt; somit wird auch nicht vor deren Fehlen gewarnt
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers { 
	using System.Threading;
	using System;
	using System.Linq;
	using System.Collections.ObjectModel;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	// Component-Namespace-Deklarationen für die verwendeten Komponenten
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	/// <summary> 
	/// Wrapper Klasse für: IDomainDependency mit SubtypeName Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesUseCaseRshp.
	/// </summary>
	/// <remarks>
	/// IDomainDependency<br /> (<a href="ms-xdesignerweb:entitytypes/entitytypes.riaext:entitytypes.riaext.Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency" title="Eigenschaften in der Entität Type View öffnen">Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency</a>)<br /><br />
	/// Die Relation d&#xFC;rfen Sie auf einem Use Case Diagramm einf&#xFC;gen.  <br />
	/// </remarks>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class ActDiagramRefinesUseCaseRshp : AbstractDomainEntityWrapper {
		// Verfügbare Komponenten:
		// Komponente: Ixtevo.Objectif.Components.EntityComponent (i.V. 2.20.2.0)

		// Definierte Methode für Validation
		private static Func<RiaSession, ActDiagramRefinesUseCaseRshp, string> _validationMethod;
		// Definierte Methode für Updated
		private static Action<RiaSession, ActDiagramRefinesUseCaseRshp, string> _updatedMethod;
		// Definierte Methode für Deleted
		private static Action<RiaSession, ActDiagramRefinesUseCaseRshp> _deletedMethod;
		// Definierte Methode für Saved
		private static Action<RiaSession, ActDiagramRefinesUseCaseRshp> _savedMethod;
		// Definierte Methode für EntityLifecycleUpdated
		private static Action<RiaSession, ActDiagramRefinesUseCaseRshp> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Die RiaSession der Session mit der die Entität abgerufen wurde.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Die gewrappte Domain-Instanz.
		/// </summary>
		public IDomainDependency Instance {
			get;
			private set;
		}

		public override object GetInstance() {
			return Instance;
		}


		/// <summary>
		/// Gibt an, ob die Entität bisher nicht gespeichert wurde.
		/// </summary>
		public override bool IsEntityTransient {
			get {
				// Delegation
				return Instance.IsEntityTransient;
			}
		}
		/// <summary>
		/// Gibt an, ob die Entität in der Datenbank existiert.
		/// </summary>
		public override bool IsEntityPersistent {
			get {
				// Delegation
				return Instance.IsEntityPersistent;
			}
		}
		/// <summary>
		/// Gibt an, ob die Entität in der Datenbank bereits gelöscht wurde.
		/// </summary>
		public override bool IsEntityDeleted {
			get {
				// Delegation
				return Instance.IsEntityDeleted;
			}
		}


		/// <summary>
		/// Gibt die Id des Entities zurück, oder 0 wenn keine Instanz vorhanden ist.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id {
			get {
				// Prüfung, ob das DomainComposite bereits geladen wurde
				if( Instance != null ) {
					// Delegation
					return Instance.Id;
				} else {
					return 0;
				}
			}
		}
		/// <summary>
		/// Gibt die Version des Entities zurück, oder 0 wenn keine Instanz vorhanden ist.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version {
			get {
				// Prüfung, ob das DomainComposite bereits geladen wurde
				if( Instance != null ) {
					// Delegation
					return Instance.Version;
				} else {
					return 0;
				}
			}
		}

		/// <summary>
		/// Führt die registrierten Validierungsmethoden aus.
		/// </summary>
		/// <returns>Gibt die Validierungsmeldungen zurück.</returns>
		public override string Validate() {
            // Reads the static multicast delegate once into a local, so a concurrent Add or Remove
            // swapping the field cannot change the list partway through this validation run.
            Func<RiaSession, ActDiagramRefinesUseCaseRshp, string> validationMethod = ValidationMethod;
			if ( validationMethod != null ) {
				string result = string.Empty;
				// Each registered validator is invoked on its own rather than through the
				// multicast delegate, which would return only the last handler's message.
				foreach ( Func<RiaSession, ActDiagramRefinesUseCaseRshp, string> d in validationMethod.GetInvocationList().Cast<Func<RiaSession, ActDiagramRefinesUseCaseRshp, string>>() ) {
					string message = d.Invoke(RiaSession, this);
					// Messages are joined with a newline only when both sides are non-empty; e.g.
					// "", "A", "", "B" gives "A\nB", and an empty message adds nothing.
					result += ( string.IsNullOrEmpty(result) || string.IsNullOrEmpty(message) ? "" : Environment.NewLine ) + message;
				}
				return result;
			}
			// No validators registered means the entity counts as valid, signalled by an empty
			// string.
			return string.Empty;
		}
		/// <summary>
		/// Methode für die Validierung.
		/// </summary>
		public static Func<RiaSession, ActDiagramRefinesUseCaseRshp, string> ValidationMethod {
			get {
                return _validationMethod;
			}
			private set {
				// Interlocked.Exchange publishes the new delegate atomically. Add and Remove still
				// read and write in separate steps, so two concurrent registrations can lose one
				// of them.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}


		#region 4. Eigenschaften von IElement

		[DomainElementInstanceProperty]
		public string Name {
			get {
				// Delegation
				return Instance.Name;
			}
			set {
				// Delegation
				Instance.Name = value;
			}
		}


		/// <summary>Das StereoType-Child, LookUp-Referenz (Optional)</summary>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType {
			get {
				// Delegation
				return Instance.StereoType;
			}
			set {
				// Delegation
				Instance.StereoType = value;
			}
		}


		/// <summary>Eine Collection von IProperty. Erlaubt die permanente Definition dynamischer Attribute an einer Entität. Properties sind generisch erweiterbar.</summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties {
			get {
				// Delegation
				return Instance.AllProperties;
			}
		}
		public void AddItemToAllProperties(IProperty item) {
			// Delegation
			Instance.AddItemToAllProperties(item);
		}
		public void RemoveItemFromAllProperties(IProperty item) {
			// Delegation
			Instance.RemoveItemFromAllProperties(item);
		}
		#endregion


		// Konstruktoren für Wrapper

		public ActDiagramRefinesUseCaseRshp(RiaSession session, IDomainDependency instance) {
			if ( session == null ) {
				throw new ArgumentNullException("session");
			}
			if ( instance == null ) {
				throw new ArgumentNullException("instance");
			}

			RiaSession = session;
			// The stored instance is unproxied so that the wrapper holds the underlying domain
			// object rather than a session proxy.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		public ActDiagramRefinesUseCaseRshp(RiaSession session) {
			if ( session == null ) {
				throw new ArgumentNullException("session");
			}

			RiaSession = session;

			// Produktiv/Standard
			Instance = new IDomainDependency {
				SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesUseCaseRshp",
			};
		}

		#region IDependsRelationship-Methoden

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
		public virtual ModelActivityEntityWrappers.ActivityDiagram ParentActivityDiagram {
			get {
				if ( Instance == null ) {
					return null;
				}

				// Parent-Zugriff aus dem verwalteten Domain-Parent
				IAbstractDiagram parent = Instance.GetParentAs<IAbstractDiagram>();
				// A parent is returned only if it is a diagram whose subtype is ActivityDiagram.
				// Any other owner gives null, even though a parent exists.
				if ( ( parent != null ) && (parent.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram" ) ) {
					return new ModelActivityEntityWrappers.ActivityDiagram(RiaSession, parent);
				}
				return null;
			}
			set {
				if ( Instance == null ) {
					// Da noch nicht geladen nichts setzen (keine Aktion nötig)
					return;
				} else if ( value == null ) {
					// Setze Parent direkt auf null
					Instance.Parent = null;
				} else {
					// Parent nur setzen wenn @value von einem anderen @Instance ist
					if ( Instance.Parent == null || !( ( Instance.Parent ).Equals(value.Instance) ) ) {
						Instance.Parent = value.Instance;
					}
				}
			}
		}
		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
		public virtual ModelActivityEntityWrappers.ActivityDiagram SourceActivityDiagram {
			get {
				if ( Instance == null ) {
					return null;
				}

				// Zugriff auf das ClientElement
				IAbstractDiagram parent = Instance.GetClientElementAs<IAbstractDiagram>();
				// As with the parent, the client element is wrapped only when it is an
				// ActivityDiagram subtype; otherwise this returns null.
				if ( ( parent != null ) && (parent.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram" ) ) {
					return new ModelActivityEntityWrappers.ActivityDiagram(RiaSession, parent);
				}
				return null;
			}
			set {
				if ( Instance == null ) {
					// Da noch nicht geladen nichts setzen (keine Aktion nötig)
					return;
				} else if ( value == null ) {
					// Setze ClientElement direkt auf null
					Instance.ClientElement = null;
				} else {
					// ClientElement nur setzen wenn @value von einem anderen @Instance ist
					if ( Instance.ClientElement == null || !( ( Instance.ClientElement ).Equals(value.Instance) ) ) {
						Instance.ClientElement = value.Instance;
					}
				}
			}
		}
		[Subsets(typeof(IDependsRelationship), "ServerElement")]
		public virtual IUseCase TargetUseCase {
			get {
				if ( Instance == null ) {
					return null;
				}

				// Zugriff auf das ServerElement
				return Instance.GetServerElementAs<IUseCase>();
			}
			set {
				if ( Instance == null ) {
					// Da noch nicht geladen nichts setzen (keine Aktion nötig)
					return;
				} else if ( value == null ) {
					// Setze ServerElement direkt auf null
					Instance.ServerElement = null;
				} else {
					// ServerElement nur setzen wenn @value ein anderes Element ist
					if ( Instance.ServerElement == null || !( ( Instance.ServerElement ).Equals(value) ) ) {
						Instance.ServerElement = value;
					}
				}
			}
		}

		#endregion




		/// <summary>
		/// Wird aufgerufen, nachdem der Wrapper aktualisiert wurde
		/// und ruft die registrierten Methoden für Updated auf.
		/// </summary>
		public override void EntityUpdated(string propertyName) {
			// The static field is read twice, so a handler removed in between can leave null here.
			// Handlers run in order, and an exception stops the ones after it.
			if ( UpdatedMethod != null ) {
				UpdatedMethod.Invoke(RiaSession, this, propertyName);
			}
		}
		/// <summary>
		/// Methode für das aktualisieren von Eigenschaften.
		/// </summary>
		public static Action<RiaSession, ActDiagramRefinesUseCaseRshp, string> UpdatedMethod {
			get {
				return _updatedMethod;
			}
			private set {
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}
		/// <summary>
		/// Wird aufgerufen, nachdem der Wrapper gelöscht wurde
		/// und ruft die registrierten Methoden für Deleted auf.
		/// </summary>
		public override void EntityDeleted() {
			if ( DeletedMethod != null ) {
				DeletedMethod.Invoke(RiaSession, this);
			}
		}
		/// <summary>
		/// Methode für das Löschen der Entität.
		/// </summary>
		public static Action<RiaSession, ActDiagramRefinesUseCaseRshp> DeletedMethod {
			get {
				return _deletedMethod;
			}
			private set {
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}
		/// <summary>
		/// Fügt Methode für Validation zur Liste der Methoden hinzu.
		/// </summary>
		/// <param name="validationMethod">Methode für Validierung.</param>
		public static void AddValidationMethod(Func<RiaSession, ActDiagramRefinesUseCaseRshp, string> validationMethod) {
			// Delegate.Combine accepts null on either side. Adding the same handler twice makes it
			// run twice.
			ValidationMethod = ( Func<RiaSession, ActDiagramRefinesUseCaseRshp, string> )Delegate.Combine(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Entfernt Methode für die Validierung aus der Liste der Methoden.
		/// </summary>
		/// <param name="validationMethod">Methode für Validierung.</param>
		public static void RemoveValidationMethod(Func<RiaSession, ActDiagramRefinesUseCaseRshp, string> validationMethod) {
			// Delegate.Remove removes the last occurrence of the handler. If it was never added,
			// the list stays unchanged, and removing the only handler leaves null.
			ValidationMethod = ( Func<RiaSession, ActDiagramRefinesUseCaseRshp, string> )Delegate.Remove(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Fügt Methode für Updated zur Liste der Methoden hinzu.
		/// </summary>
		/// <param name="updatedMethod">Methode für Aktualisierung.</param>
		public static void AddUpdatedMethod(Action<RiaSession, ActDiagramRefinesUseCaseRshp, string> updatedMethod) {
			UpdatedMethod = ( Action<RiaSession, ActDiagramRefinesUseCaseRshp, string> )Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		/// <summary>
		/// Entfernt Methode für Updated aus der Liste der Methoden.
		/// </summary>
		/// <param name="updatedMethod">Methode für Aktualisierung.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, ActDiagramRefinesUseCaseRshp, string> updatedMethod) {
			UpdatedMethod = ( Action<RiaSession, ActDiagramRefinesUseCaseRshp, string> )Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Wird aufgerufen, nachdem der Wrapper gespeichert wurde
		/// und ruft die registrierten Methoden für Saved auf.
		/// </summary>
		public override void EntitySaved() {
			if ( SavedMethod != null ) {
				SavedMethod.Invoke(RiaSession, this);
			}
		}
		/// <summary>
		/// Methode für das Speichern der Entität.
		/// </summary>
		public static Action<RiaSession, ActDiagramRefinesUseCaseRshp> SavedMethod {
			get {
				return _savedMethod;
			}
			private set {
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}
		/// <summary>
		/// Fügt Methode für Saved zur Liste der Methoden hinzu.
		/// </summary>
		/// <param name="savedMethod">Methode für das Speichern.</param>
		public static void AddSavedMethod(Action<RiaSession, ActDiagramRefinesUseCaseRshp> savedMethod) {
			SavedMethod = ( Action<RiaSession, ActDiagramRefinesUseCaseRshp> )Delegate.Combine(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Entfernt Methode für Saved aus der Liste der Methoden.
		/// </summary>
		/// <param name="savedMethod">Methode für das Speichern.</param>
		public static void RemoveSavedMethod(Action<RiaSession, ActDiagramRefinesUseCaseRshp> savedMethod) {
			SavedMethod = ( Action<RiaSession, ActDiagramRefinesUseCaseRshp> )Delegate.Remove(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Fügt Methode für Deleted zur Liste der Methoden hinzu.
		/// </summary>
		/// <param name="deletedMethod">Methode für das Löschen.</param>
		public static void AddDeletedMethod(Action<RiaSession, ActDiagramRefinesUseCaseRshp> deletedMethod) {
			DeletedMethod = ( Action<RiaSession, ActDiagramRefinesUseCaseRshp> )Delegate.Combine(DeletedMethod, deletedMethod);
		}
		/// <summary>
		/// Entfernt Methode für Deleted aus der Liste der Methoden.
		/// </summary>
		/// <param name="deletedMethod">Methode für das Löschen.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, ActDiagramRefinesUseCaseRshp> deletedMethod) {
			DeletedMethod = ( Action<RiaSession, ActDiagramRefinesUseCaseRshp> )Delegate.Remove(DeletedMethod, deletedMethod);
		}
		/// <summary>
		/// Methode für die Aktualisierung des Lebenszyklus der Entität.
		/// </summary>
		public static Action<RiaSession, ActDiagramRefinesUseCaseRshp> EntityLifecycleUpdatedMethod {
			get {
				return _entityLifecycleUpdatedMethod;
			}
			private set {
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}
		/// <summary>
		/// Fügt Methode für EntityLifecycleUpdated zur Liste der Methoden hinzu.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">Methode für die Aktualisierung des Lebenszyklus.</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActDiagramRefinesUseCaseRshp> entityLifecycleUpdatedMethod) {
			EntityLifecycleUpdatedMethod = ( Action<RiaSession, ActDiagramRefinesUseCaseRshp> )Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		/// <summary>
		/// Entfernt Methode für EntityLifecycleUpdated aus der Liste der Methoden.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">Methode für die Aktualisierung des Lebenszyklus.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActDiagramRefinesUseCaseRshp> entityLifecycleUpdatedMethod) {
			EntityLifecycleUpdatedMethod = ( Action<RiaSession, ActDiagramRefinesUseCaseRshp> )Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Ruft die registrierten Methoden für EntityLifecycleUpdated auf.
		/// </summary>
		public override void EntityLifecycleUpdated() {
			if (EntityLifecycleUpdatedMethod != null) {
				EntityLifecycleUpdatedMethod.Invoke(RiaSession, this);
			}
		}

		/// <summary>
		/// Ruft die registrierten Methoden für Updated auf.
		/// </summary>
		/// <param name="propertyName">Name Der Eigenschaft.</param>
		public override void InvokeUpdatedMethods(string propertyName) {
			// Unlike EntityUpdated, the null-conditional reads the delegate only once.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
    }
}
#pragma warning restore CS1591 // Somit werden XML-Kommentarfehlercodes nicht angezeigt; somit wird auch nicht vor deren Fehlen gewarnt
