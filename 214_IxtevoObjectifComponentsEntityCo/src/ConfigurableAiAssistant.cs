/*
 * Holds the persisted settings of one configurable AI assistant as an NHibernate-mapped entity.
 * The settings are plain strings and flags, references to stereotypes, a state, a storage element
 * and two extension schemas, and three one-to-many lists of prompts, state machine actions and
 * commands. The string and flag setters, except the protected DescriptionAsPlainText one, report
 * the property name through InvokeUpdatedMethods, which runs the static handlers registered with
 * AddUpdatedMethod and then the base. Reference and list getters unwrap NHibernate lazy proxies
 * before returning objects. Validation, save and delete hooks run static multicast delegates
 * registered through the Add and Remove methods, and OnDelete clears references so both schemas
 * drop this assistant from their inverse lists.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	using System;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaEntityAttributes;

	[AllowedCopyMoveActionAttribute(CopyMoveAction.CopyAndMove, false)]
	[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
	[SemanticEntityNameAttribute("ConfigurableAiAssistant")]
	public class ConfigurableAiAssistant : IElement
		{

		/// <summary>
		/// Backing fields. The reference-typed ones may hold NHibernate lazy proxies, so their
		/// public getters unwrap them instead of returning the field as it is.
		/// </summary>
		private String _configurableAiAssistantTypeFullName;
		private String _description;
		private String _contextEntityOrWrapperTypeFullName;
		private String _targetEntityOrWrapperTypeFullName;
		private String _rShipEntityOrWrapperTypeFullName;
		private Boolean _aiAssistantStorageLocationCanBeChanged;
		private String _configuredInstruction;
		private Boolean _canUserPromptsBeAppended;
		private String _propertiesToGenerateForTargetElements;
		private String _descriptionAsPlainText;
		private IElement _aiAssistantStorageLocation;
		private IStereoType _targetRshipStereoType;
		private IStereoType _targetElementStereoType;
		private IStereoType _contextElementStereoType;
		private ExtensionSchema _requestContextSchema;
		private IState _initialStateForTargetElements;
		private String _generationTargetLanguage;
		private String _additionalConfiguration;
		private String _apiAssistantId;
		private ExtensionSchema _responseSchema;
		private String _contextElementDescriptionPropertyName;
		private String _targetElementDescriptionPropertyName;
		/// <summary>
		/// The three lists are created empty in the constructor. They are read only through getters
		/// that return a proxy-free copy, and only the Internal add and remove methods of this
		/// class change them.
		/// </summary>
		private System.Collections.Generic.IList<ConfigurableAiAssistantPrompt> _configuredChainOfThought;
		private System.Collections.Generic.IList<IStateMachineAction> _callingStateMachineActions;
		private System.Collections.Generic.IList<ConfigurableAiAssistantCommand> _callingConfigurableAiAssistantCommands;
						
		/// <summary>
		/// Der vollständige Modell-Name aller Diagramm-Klassen, auf die dieses
		/// Objekt angewendet werden kann. Der eigentliche Diagramm-Name wird dem
		/// KI-Generierungs-Assistenten als Kontext mitgegeben.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
		public virtual  String ConfigurableAiAssistantTypeFullName 
		{ 
			get
			{ 
				return this._configurableAiAssistantTypeFullName;
			}
			set 
			{ 
				// Notifies only when the value really changes. Object.Equals treats two nulls as
				// equal, so setting null over null raises no update.
				if(!Object.Equals(this._configurableAiAssistantTypeFullName, value))
				{ 
					this._configurableAiAssistantTypeFullName = value; 
					this.InvokeUpdatedMethods("ConfigurableAiAssistantTypeFullName"); 
				} 
			} 
		}
		
				
		/// <summary>
		/// Beschreibung des Objekts
		/// </summary>
		[LargeTextFormatAttribute("RTF")]
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
		public virtual  String Description 
		{ 
			get
			{ 
				return this._description;
			}
			set 
			{ 
				// Unlike ConfiguredInstruction, this setter stores and notifies on every set, even
				// when the value is unchanged. It then refreshes DescriptionAsPlainText from the
				// new RTF text so the two stay in step.
				this._description = value; 
				this.InvokeUpdatedMethods("Description"); 
				this.DescriptionAsPlainText = Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion.RtfConverter.GetRtfAsPlainText(value, false); 
			} 
		}
		
				
		/// <summary>
		/// Der vollständige Modell-Name aller Kontextklassen-Objekte, die für die {DiagramContext}
		/// verwendet werden können.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
		public virtual  String ContextEntityOrWrapperTypeFullName 
		{ 
			get
			{ 
				return this._contextEntityOrWrapperTypeFullName;
			}
			set 
			{ 
				// Assigns and notifies on every call, with no equality check, like the other
				// setters below that lack Object.Equals.
				this._contextEntityOrWrapperTypeFullName = value; 
				this.InvokeUpdatedMethods("ContextEntityOrWrapperTypeFullName"); 
			} 
		}
		
						
		/// <summary>
		/// Der vollständige Modell-Name aller Zielklassen-Objekte, auf die dieses
		/// Objekt angewendet werden kann.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
		public virtual  String TargetEntityOrWrapperTypeFullName 
		{ 
			get
			{ 
				return this._targetEntityOrWrapperTypeFullName;
			}
			set 
			{ 
				this._targetEntityOrWrapperTypeFullName = value; 
				this.InvokeUpdatedMethods("TargetEntityOrWrapperTypeFullName"); 
			} 
		}
		
				
		/// <summary>
		/// Der vollständige Modell-Name aller Beziehungsklassen-Objekte, die für die {RelationTypeName}
		/// verwendet werden können.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
		public virtual  String RShipEntityOrWrapperTypeFullName 
		{ 
			get
			{ 
				return this._rShipEntityOrWrapperTypeFullName;
			}
			set 
			{ 
				this._rShipEntityOrWrapperTypeFullName = value; 
				this.InvokeUpdatedMethods("RShipEntityOrWrapperTypeFullName"); 
			} 
		}
		
				
		/// <summary>
		/// Wenn dieser Schalter aktiviert ist, dann kann der KI-Generierungs-Assistent
		/// Diagrammelemente an anderer Stelle im Modell ablegen als im Paket, in dem
		/// der Assistent als Objekt angezeigt bzw. ausgewählt wird.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
		public virtual  Boolean AiAssistantStorageLocationCanBeChanged 
		{ 
			get
			{ 
				return this._aiAssistantStorageLocationCanBeChanged;
			}
			set 
			{ 
				this._aiAssistantStorageLocationCanBeChanged = value; 
				this.InvokeUpdatedMethods("AiAssistantStorageLocationCanBeChanged"); 
			} 
		}

		
		/// <summary>
		/// Standardtext für die Anweisung
		/// </summary>
		[LargeTextFormatAttribute("Undefined")]
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
		public virtual  String ConfiguredInstruction 
		{ 
			get
			{ 
				return this._configuredInstruction;
			}
			set 
			{ 
				if(!Object.Equals(this._configuredInstruction, value))
				{ 
					this._configuredInstruction = value; 
					this.InvokeUpdatedMethods("ConfiguredInstruction"); 
				} 
			} 
		}
		
				
		/// <summary>
		/// Wenn Nutzer-Prompts an eine ausgeführte Instanz des KI-Generierungs-Assistenten angehängt werden
		/// sollen, dann muss dieser Schalter aktiviert sein.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
		public virtual  Boolean CanUserPromptsBeAppended 
		{ 
			get
			{ 
				return this._canUserPromptsBeAppended;
			}
			set 
			{ 
				this._canUserPromptsBeAppended = value; 
				this.InvokeUpdatedMethods("CanUserPromptsBeAppended"); 
			} 
		}
		
		/// <summary>
		/// Steuert die Eigenschaftsgenerierung für Zielelemente.
		/// </summary>
		[LargeTextFormatAttribute("XML")]
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
		public virtual  String PropertiesToGenerateForTargetElements 
		{ 
			get
			{ 
				return this._propertiesToGenerateForTargetElements;
			}
			set 
			{ 
				this._propertiesToGenerateForTargetElements = value; 
				this.InvokeUpdatedMethods("PropertiesToGenerateForTargetElements"); 
			} 
		}

		/// <summary>
		/// A derived copy of Description: the Description setter is the only code in this class
		/// that writes it. Its own setter raises no update notification.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
		public virtual  String DescriptionAsPlainText 
		{ 
			get
			{ 
				return this._descriptionAsPlainText;
			}
			protected set 
			{ 
				this._descriptionAsPlainText = value;
			} 
		}
		
		
			
		/// <summary>
		/// Der Property-Zugriffsmodifizierer ist auf 'public virtual' geändert
		/// </summary>
		public virtual  IElement AiAssistantStorageLocation 
		{ 
			get
			{ 
				// If the field holds an uninitialized NHibernate proxy, the proxy is loaded first
				// so the caller gets the real IElement rather than the proxy. A null field falls
				// through and returns null.
				if(this._aiAssistantStorageLocation is NHibernate.Proxy.INHibernateProxy)
				{ 
					var hbProxy = this._aiAssistantStorageLocation as NHibernate.Proxy.INHibernateProxy; 
					if(hbProxy.HibernateLazyInitializer.IsUninitialized)
					{ 
						hbProxy.HibernateLazyInitializer.Initialize(); 
					} 
					return (IElement)hbProxy.HibernateLazyInitializer.GetImplementation(); 
				} 
				return this._aiAssistantStorageLocation;
			}
			set 
			{ 
				// Reference setters assign only when the reference differs. Unlike the string and
				// flag setters, they raise no update notification.
				if(this._aiAssistantStorageLocation != value)
				{ 
					this._aiAssistantStorageLocation = value;
				} 
			} 
		}
		
											
		/// <summary>
		/// Der Property-Zugriffsmodifizierer ist auf 'public virtual' geändert
		/// </summary>
		public virtual  IStereoType TargetRshipStereoType 
		{ 
			get
			{ 
				if(this._targetRshipStereoType is NHibernate.Proxy.INHibernateProxy)
				{ 
					var hbProxy = this._targetRshipStereoType as NHibernate.Proxy.INHibernateProxy; 
					if(hbProxy.HibernateLazyInitializer.IsUninitialized)
					{ 
						hbProxy.HibernateLazyInitializer.Initialize(); 
					} 
					return (IStereoType)hbProxy.HibernateLazyInitializer.GetImplementation(); 
				} 
				return this._targetRshipStereoType;
			}
			set 
			{ 
				if(this._targetRshipStereoType != value)
				{ 
					this._targetRshipStereoType = value;
				} 
			} 
		}
		
											
		/// <summary>
		/// Der Property-Zugriffsmodifizierer ist auf 'public virtual' geändert
		/// </summary>
		public virtual  IStereoType TargetElementStereoType 
		{ 
			get
			{ 
				if(this._targetElementStereoType is NHibernate.Proxy.INHibernateProxy)
				{ 
					var hbProxy = this._targetElementStereoType as NHibernate.Proxy.INHibernateProxy; 
					if(hbProxy.HibernateLazyInitializer.IsUninitialized)
					{ 
						hbProxy.HibernateLazyInitializer.Initialize(); 
					} 
					return (IStereoType)hbProxy.HibernateLazyInitializer.GetImplementation(); 
				} 
				return this._targetElementStereoType;
			}
			set 
			{ 
				if(this._targetElementStereoType != value)
				{ 
					this._targetElementStereoType = value;
				} 
			} 
		}
		
											
		/// <summary>
		/// Der Property-Zugriffsmodifizierer ist auf 'public virtual' geändert
		/// </summary>
		public virtual  IStereoType ContextElementStereoType 
		{ 
			get
			{ 
				if(this._contextElementStereoType is NHibernate.Proxy.INHibernateProxy)
				{ 
					var hbProxy = this._contextElementStereoType as NHibernate.Proxy.INHibernateProxy; 
					if(hbProxy.HibernateLazyInitializer.IsUninitialized)
					{ 
						hbProxy.HibernateLazyInitializer.Initialize(); 
					} 
					return (IStereoType)hbProxy.HibernateLazyInitializer.GetImplementation(); 
				} 
				return this._contextElementStereoType;
			}
			set 
			{ 
				if(this._contextElementStereoType != value)
				{ 
					this._contextElementStereoType = value;
				} 
			} 
		}
		
											
		/// <summary>
		/// Der Property-Zugriffsmodifizierer ist auf 'public virtual' geändert
		/// </summary>
		public virtual  ExtensionSchema RequestContextSchema 
		{ 
			get
			{ 
				if(this._requestContextSchema is NHibernate.Proxy.INHibernateProxy)
				{ 
					var hbProxy = this._requestContextSchema as NHibernate.Proxy.INHibernateProxy; 
					if(hbProxy.HibernateLazyInitializer.IsUninitialized)
					{ 
						hbProxy.HibernateLazyInitializer.Initialize(); 
					} 
					return (ExtensionSchema)hbProxy.HibernateLazyInitializer.GetImplementation(); 
				} 
				return this._requestContextSchema;
			}
			set 
			{ 
				if(this._requestContextSchema != value)
				{ 
					// Keeps the schema's inverse list in step. The old schema drops this assistant
					// before the field is replaced, and the new one adds it afterwards; the old
					// schema cannot be reached once the field is overwritten. Example: moving from
					// schema A to schema B calls A's remove and then B's add, while setting null
					// calls only A's remove.
					if(this._requestContextSchema != null)
					{ 
						this._requestContextSchema.InternalRemoveItemFromConfigurableAiAssistantsForRequestContextSchema(this); 
					} 
					this._requestContextSchema = value;
					if(this._requestContextSchema != null)
					{ 
						this._requestContextSchema.InternalAddItemToConfigurableAiAssistantsForRequestContextSchema(this); 
					} 
				} 
			} 
		}
		
										
		/// <summary>
		/// Der Property-Zugriffsmodifizierer ist auf 'public virtual' geändert
		/// </summary>
		public virtual  IState InitialStateForTargetElements 
		{ 
			get
			{ 
				if(this._initialStateForTargetElements is NHibernate.Proxy.INHibernateProxy)
				{ 
					var hbProxy = this._initialStateForTargetElements as NHibernate.Proxy.INHibernateProxy; 
					if(hbProxy.HibernateLazyInitializer.IsUninitialized)
					{ 
						hbProxy.HibernateLazyInitializer.Initialize(); 
					} 
					return (IState)hbProxy.HibernateLazyInitializer.GetImplementation(); 
				} 
				return this._initialStateForTargetElements;
			}
			set 
			{ 
				if(this._initialStateForTargetElements != value)
				{ 
					this._initialStateForTargetElements = value;
				} 
			} 
		}    


		/// <summary>
		/// Der Prompt des Chains of Thought
		/// </summary>
		public virtual  System.Collections.ObjectModel.ReadOnlyCollection<ConfigurableAiAssistantPrompt> ConfiguredChainOfThought 
		{ 
			get
			{ 
				// Builds a fresh list on each call and unwraps any proxy entries. Callers get a
				// snapshot that neither shows later changes nor lets them modify the backing list.
				var itemLightCount = this._configuredChainOfThought.Count;
				var itemList = new System.Collections.Generic.List<ConfigurableAiAssistantPrompt>(); 
				for(int itemLightIndex = 0; itemLightIndex < itemLightCount; itemLightIndex++)
				{ 
					var itemLightEntry = this._configuredChainOfThought[itemLightIndex];
					if(itemLightEntry is NHibernate.Proxy.INHibernateProxy)
					{ 
						var hbProxy = itemLightEntry as NHibernate.Proxy.INHibernateProxy; 
						if(hbProxy.HibernateLazyInitializer.IsUninitialized)
						{ 
							hbProxy.HibernateLazyInitializer.Initialize(); 
						} 
						itemLightEntry = (ConfigurableAiAssistantPrompt)hbProxy.HibernateLazyInitializer.GetImplementation(); 
					} 
					itemList.Add(itemLightEntry);
				} 
				return new System.Collections.ObjectModel.ReadOnlyCollection<ConfigurableAiAssistantPrompt>(itemList);
			}
		}
		
#region 1 validation event

		/// <summary>
		/// Multicast delegate that holds every registered validator. It is static, so it applies to
		/// all instances of this class.
		/// </summary>
		private static System.Func<ConfigurableAiAssistant, NHibernate.ISession, String> _validationMethod;

		public static System.Func<ConfigurableAiAssistant, NHibernate.ISession, String> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Interlocked.Exchange swaps the stored delegate reference atomically. The same
				// pattern backs the deleted, saved and updated handler properties below.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}						
						
		public static void AddValidationMethod(System.Func<ConfigurableAiAssistant, NHibernate.ISession, String> validationMethod)
		{
			// Delegate.Combine appends to the invocation list, and with a null current value it
			// simply yields the new delegate. Adding the same delegate twice makes it run twice.
			ValidationMethod = (System.Func<ConfigurableAiAssistant, NHibernate.ISession, String>)System.Delegate.Combine(ValidationMethod, validationMethod);
		}
				
		public static void RemoveValidationMethod(System.Func<ConfigurableAiAssistant, NHibernate.ISession, String> validationMethod)
		{
			// Delegate.Remove drops the last matching entry and yields null once the list is
			// empty, which turns Validate back into just the base check.
			ValidationMethod = (System.Func<ConfigurableAiAssistant, NHibernate.ISession, String>)System.Delegate.Remove(ValidationMethod, validationMethod);
		}
				
		public override void Validate()
		{
			// Base validation runs first, so an exception there stops before any registered
			// validator is called.
			base.Validate();
			if (ValidationMethod != null)
			{
				var validationMessages = String.Empty;
				// Each validator in the invocation list is called separately so that every message
				// is collected. Invoking the multicast delegate directly would return only the
				// last result.
				foreach (var validator in System.Linq.Enumerable.Cast<System.Func<ConfigurableAiAssistant, NHibernate.ISession, String>>(ValidationMethod.GetInvocationList()))
				{
					// A newline separator is added only once the text is non-empty, so null or
					// empty results before the first message add nothing. Example: results null,
					// "A", "", "B" give "", "A", "A"+newline, and finally "A"+newline+newline+"B".
					validationMessages = validationMessages + (String.IsNullOrEmpty(validationMessages) ? "" : System.Environment.NewLine) + validator(this, _session);
				}
				// Any non-empty combined text fails validation by throwing ValidationFailure,
				// which carries every message at once.
				if (!String.IsNullOrEmpty(validationMessages))
				{
					throw new NHibernate.Classic.ValidationFailure(validationMessages);
				}
			}
		}
#endregion 1

#region 3 deleting events

		private static System.Action<NHibernate.ISession, ConfigurableAiAssistant> _deletedMethod;

		public static System.Action<NHibernate.ISession, ConfigurableAiAssistant> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}
										
		public static void AddDeletedMethod(System.Action<NHibernate.ISession, ConfigurableAiAssistant> deletedMethod)
		{
			DeletedMethod = (System.Action<NHibernate.ISession, ConfigurableAiAssistant>)System.Delegate.Combine(DeletedMethod, deletedMethod);
		}
				
		public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, ConfigurableAiAssistant> deletedMethod)
		{
			DeletedMethod = (System.Action<NHibernate.ISession, ConfigurableAiAssistant>)System.Delegate.Remove(DeletedMethod, deletedMethod);
		}
				
		protected override void OnDelete()
		{
			// Deletion handlers run first, while every reference on this assistant is still set,
			// so they can still read those references.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			// Clearing goes through the property setters. For RequestContextSchema and
			// ResponseSchema, this also makes the schemas remove this assistant from their inverse
			// lists before the base deletion runs.
			this.AiAssistantStorageLocation = null;
			this.TargetRshipStereoType = null;
			this.TargetElementStereoType = null;
			this.ContextElementStereoType = null;
			this.InitialStateForTargetElements = null;
			this.RequestContextSchema = null;
			this.ResponseSchema = null;
			base.OnDelete();
		}
#endregion 3

#region 1 saved event

		private static System.Action<NHibernate.ISession, ConfigurableAiAssistant> _savedMethod;

		public static System.Action<NHibernate.ISession, ConfigurableAiAssistant> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}						
								
		public static void AddSavedMethod(System.Action<NHibernate.ISession, ConfigurableAiAssistant> savedMethod)
		{
			SavedMethod = (System.Action<NHibernate.ISession, ConfigurableAiAssistant>)System.Delegate.Combine(SavedMethod, savedMethod);
		}
				
		public static void RemoveSavedMethod(System.Action<NHibernate.ISession, ConfigurableAiAssistant> savedMethod)
		{
			SavedMethod = (System.Action<NHibernate.ISession, ConfigurableAiAssistant>)System.Delegate.Remove(SavedMethod, savedMethod);
		}
				
		protected override void OnSave()
		{
			// Save handlers run after the base save logic, whereas deletion handlers run before
			// theirs.
			base.OnSave();
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}
#endregion 1

#region 1 updated events

		private static System.Action<NHibernate.ISession, ConfigurableAiAssistant, String> _updatedMethod;

		public static System.Action<NHibernate.ISession, ConfigurableAiAssistant, String> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}
											
		public static void AddUpdatedMethod(System.Action<NHibernate.ISession, ConfigurableAiAssistant, String> updatedMethod)
		{
			UpdatedMethod = (System.Action<NHibernate.ISession, ConfigurableAiAssistant, String>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}
				
		public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, ConfigurableAiAssistant, String> updatedMethod)
		{
			UpdatedMethod = (System.Action<NHibernate.ISession, ConfigurableAiAssistant, String>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}
				
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// The static delegate is copied to a local first, so a Remove on another thread
			// between the null check and the call cannot leave a null to invoke.
			var updatedMethod = UpdatedMethod;
			if (updatedMethod != null)
			{
				updatedMethod(_session, this, propertyName);
			}
			// Registered handlers receive the property name before the base method does.
			base.InvokeUpdatedMethods(propertyName);
		}
#endregion 1
                
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		public ConfigurableAiAssistant() 
			: base()
		{
#region 3 default local widget initialization
				
			
			// Creating the lists here lets the collection getters and the Internal add and remove
			// methods work on a new instance without null checks.
			this._configuredChainOfThought = new System.Collections.Generic.List<ConfigurableAiAssistantPrompt>();
			
			this._callingStateMachineActions = new System.Collections.Generic.List<IStateMachineAction>();
			
			this._callingConfigurableAiAssistantCommands = new System.Collections.Generic.List<ConfigurableAiAssistantCommand>();
#endregion
        }
				
				
									
[SubsetsAttribute(typeof(IElement), @"Owner")]
        public virtual  IPackage Package 
        { 
            get
            { 
                // InternalGetOwner may return an NHibernate proxy. When a session is available,
                // the owner is reloaded by Id through session.Get and unproxied so that the
                // IPackage check sees the real type.
                var parent = InternalGetOwner();
                if (parent is NHibernate.Proxy.INHibernateProxy && _session != null) 
                {
                    parent = _session.Get<IPackage>(parent.Id); 
                    if (parent != null)
                    {
                        parent = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(parent);
                    }
                }
                // Returns null when the owner is null or is not an IPackage. Without a session, a
                // proxy is tested as it is.
                return parent as IPackage;
            }
            set 
            { 
				// Assigns Owner only when it differs from value. A null Owner always takes the
				// assignment, even when value is null too.
				if (this.Owner == null || !this.Owner.Equals(value)) 
				{ 
                    this.Owner = value;
				}
            }
        }
        
								
/// <summary>
/// Eine Role-Zugriffsmethode
/// </summary>
public virtual T GetAiAssistantStorageLocationAs<T>()
{ 
	// Reads the raw field rather than the property, so a proxy can be fetched as T by its Id
	// through the session instead of being unwrapped as IElement.
	var tmpAiAssistantStorageLocation = this._aiAssistantStorageLocation;
	var result = (object)tmpAiAssistantStorageLocation;
	if (tmpAiAssistantStorageLocation is NHibernate.Proxy.INHibernateProxy && _session != null) 
	{ 
		result = _session.Get<T>(tmpAiAssistantStorageLocation.Id);
		if(result != null)
		{ 
			result = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(result); 	
		} 
	} 
	// Yields default(T) when the location is null, when session.Get found nothing, or when the
	// object, or an unresolved proxy without a session, is not a T.
	if(result != null && result is T)
	{ 
		return (T)result;
	} 
	return default(T);
}
		
public virtual void AddItemToConfiguredChainOfThought(ConfigurableAiAssistantPrompt item)
{ 
	// Sets only the item's back reference. This method never changes the list here; only
	// InternalAddItemToConfiguredChainOfThought adds to it.
	if(item.ConfigurableAiAssistant != this)
	{ 	 
		item.ConfigurableAiAssistant = this; 
	} 
}
        
		
/// <summary>
/// Dieser Methodename beginnt mit Internal, um nicht zu verwechseln mit der gleichnamigen öffentlichen Methode
/// </summary>
protected internal virtual void InternalAddItemToConfiguredChainOfThought(ConfigurableAiAssistantPrompt item)
{ 
	// Adds without a duplicate check, so two calls with the same item list it twice.
	this._configuredChainOfThought.Add(item);
}

public virtual void RemoveItemFromConfiguredChainOfThought(ConfigurableAiAssistantPrompt item)
{ 
	// Does nothing once this assistant is deleted.
	if (this.IsEntityDeleted) { return; }
	// An item that is already deleted is taken out of the list directly, and its back reference is
	// left untouched.
	if (item.IsEntityDeleted)
	{ 	
		this.InternalRemoveItemFromConfiguredChainOfThought(item); 
		return;
	} 
	// Otherwise only the item's back reference is cleared, and only if it points to this
	// assistant.
	if (item.ConfigurableAiAssistant == this)
	{ 
		item.ConfigurableAiAssistant = null; 
	} 
}

		
/// <summary>
/// Dieser Methodename beginnt mit Internal, um nicht zu verwechseln mit der gleichnamigen öffentlichen Methode
/// </summary>
protected internal virtual void InternalRemoveItemFromConfiguredChainOfThought(ConfigurableAiAssistantPrompt item)
{ 
	// Leaves the list untouched while this assistant is deleted. List.Remove drops the first match
	// and ignores an item that is not present.
	if(!this.IsEntityDeleted)
	{ 
		this._configuredChainOfThought.Remove(item);
	} 
}
        
						
		/// <summary>
		/// Der vollständige Modell-Sprachcode für Namen und Beschreibung aller generierten 
		/// Diagrammelemente und Eigenschaftswerten, z.B.: de-DE, en-US, pt-BR, ...
		/// </summary>
		public virtual  String GenerationTargetLanguage 
		{ 
			get
			{ 
				return this._generationTargetLanguage;
			}
			set 
			{ 
				// Same change-only notification as ConfiguredInstruction: reassigning the same
				// language code raises no update.
				if(!Object.Equals(this._generationTargetLanguage, value))
				{ 
					this._generationTargetLanguage = value; 
					this.InvokeUpdatedMethods("GenerationTargetLanguage"); 
				} 
			} 
		}
		
		[LargeTextFormatAttribute("XML")]
		public virtual  String AdditionalConfiguration 
		{ 
			get
			{ 
				return this._additionalConfiguration;
			}
			set 
			{ 
				this._additionalConfiguration = value; 
				this.InvokeUpdatedMethods("AdditionalConfiguration"); 
			} 
		}
		
		public virtual  String ApiAssistantId 
		{ 
			get
			{ 
				return this._apiAssistantId;
			}
			set 
			{ 
				this._apiAssistantId = value; 
				this.InvokeUpdatedMethods("ApiAssistantId"); 
			} 
		}
		
			
		/// <summary>
		/// Der Property-Zugriffsmodifizierer ist auf 'public virtual' geändert
		/// </summary>
		public virtual  System.Collections.ObjectModel.ReadOnlyCollection<IStateMachineAction>  CallingStateMachineActions 
		{ 
			get
			{ 
				// Same snapshot and proxy unwrapping as ConfiguredChainOfThought, over the state
				// machine action list.
				var itemLightCount = this._callingStateMachineActions.Count;
				var itemList = new System.Collections.Generic.List<IStateMachineAction>(); 
				for(int itemLightIndex = 0; itemLightIndex < itemLightCount; itemLightIndex++)
				{ 
					var itemLightEntry = this._callingStateMachineActions[itemLightIndex];
					if(itemLightEntry is NHibernate.Proxy.INHibernateProxy)
					{ 
						var hbProxy = itemLightEntry as NHibernate.Proxy.INHibernateProxy; 
						if(hbProxy.HibernateLazyInitializer.IsUninitialized)
						{ 
							hbProxy.HibernateLazyInitializer.Initialize(); 
						} 
						itemLightEntry = (IStateMachineAction)hbProxy.HibernateLazyInitializer.GetImplementation(); 
					} 
					itemList.Add(itemLightEntry);
				} 
				return new System.Collections.ObjectModel.ReadOnlyCollection<IStateMachineAction>(itemList);
			}
		}
		
			
		/// <summary>
		/// Der Property-Zugriffsmodifizierer ist auf 'public virtual' geändert
		/// </summary>
		public virtual  System.Collections.ObjectModel.ReadOnlyCollection<ConfigurableAiAssistantCommand>  CallingConfigurableAiAssistantCommands 
		{ 
			get
			{ 
				// Same snapshot and proxy unwrapping as ConfiguredChainOfThought, over the command
				// list.
				var itemLightCount = this._callingConfigurableAiAssistantCommands.Count;
				var itemList = new System.Collections.Generic.List<ConfigurableAiAssistantCommand>(); 
				for(int itemLightIndex = 0; itemLightIndex < itemLightCount; itemLightIndex++)
				{ 
					var itemLightEntry = this._callingConfigurableAiAssistantCommands[itemLightIndex];
					if(itemLightEntry is NHibernate.Proxy.INHibernateProxy)
					{ 
						var hbProxy = itemLightEntry as NHibernate.Proxy.INHibernateProxy; 
						if(hbProxy.HibernateLazyInitializer.IsUninitialized)
						{ 
							hbProxy.HibernateLazyInitializer.Initialize(); 
						} 
						itemLightEntry = (ConfigurableAiAssistantCommand)hbProxy.HibernateLazyInitializer.GetImplementation(); 
					} 
					itemList.Add(itemLightEntry);
				} 
				return new System.Collections.ObjectModel.ReadOnlyCollection<ConfigurableAiAssistantCommand>(itemList);
			}
		}
		    
		/// <summary>
		/// Der Property-Zugriffsmodifizierer ist auf 'public virtual' geändert
		/// </summary>
		public virtual  ExtensionSchema ResponseSchema 
		{ 
			get
			{ 
				if(this._responseSchema is NHibernate.Proxy.INHibernateProxy)
				{ 
					var hbProxy = this._responseSchema as NHibernate.Proxy.INHibernateProxy; 
					if(hbProxy.HibernateLazyInitializer.IsUninitialized)
					{ 
						hbProxy.HibernateLazyInitializer.Initialize(); 
					} 
					return (ExtensionSchema)hbProxy.HibernateLazyInitializer.GetImplementation(); 
				} 
				return this._responseSchema;
			}
			set 
			{ 
				// Same inverse bookkeeping as RequestContextSchema, against the schema's response
				// list. The old schema is detached before the new one is attached.
				if(this._responseSchema != value)
				{ 
					if(this._responseSchema != null)
					{ 
						this._responseSchema.InternalRemoveItemFromConfigurableAiAssistantsForResponseSchema(this); 
					} 
					this._responseSchema = value;
					if(this._responseSchema != null)
					{ 
						this._responseSchema.InternalAddItemToConfigurableAiAssistantsForResponseSchema(this); 
					} 
				} 
			} 
		}
		
public virtual void AddItemToCallingStateMachineActions(IStateMachineAction item)
{ 
	// Same pattern as AddItemToConfiguredChainOfThought: only the action's back reference is set
	// here.
	if(item.ConfigurableAiAssistant != this)
	{ 	 
		item.ConfigurableAiAssistant = this; 
	} 
}
        
		
/// <summary>
/// Dieser Methodename beginnt mit Internal, um nicht zu verwechseln mit der gleichnamigen öffentlichen Methode
/// </summary>
protected internal virtual void InternalAddItemToCallingStateMachineActions(IStateMachineAction item)
{ 
	// No duplicate check, as with the chain-of-thought list.
	this._callingStateMachineActions.Add(item);
}

public virtual void RemoveItemFromCallingStateMachineActions(IStateMachineAction item)
{ 
	// Deleted assistants ignore the call. Deleted actions are removed from the list directly, and
	// live ones only lose their back reference if it points here.
	if (this.IsEntityDeleted) { return; }
	if (item.IsEntityDeleted)
	{ 	
		this.InternalRemoveItemFromCallingStateMachineActions(item); 
		return;
	} 
	if (item.ConfigurableAiAssistant == this)
	{ 
		item.ConfigurableAiAssistant = null; 
	} 
}

		
/// <summary>
/// Dieser Methodename beginnt mit Internal, um nicht zu verwechseln mit der gleichnamigen öffentlichen Methode
/// </summary>
protected internal virtual void InternalRemoveItemFromCallingStateMachineActions(IStateMachineAction item)
{ 
	if(!this.IsEntityDeleted)
	{ 
		this._callingStateMachineActions.Remove(item);
	} 
}
		
public virtual void AddItemToCallingConfigurableAiAssistantCommands(ConfigurableAiAssistantCommand item)
{ 
	// Only the command's back reference is set here; the list changes through
	// InternalAddItemToCallingConfigurableAiAssistantCommands.
	if(item.ConfigurableAiAssistant != this)
	{ 	 
		item.ConfigurableAiAssistant = this; 
	} 
}
        
		
/// <summary>
/// Dieser Methodename beginnt mit Internal, um nicht zu verwechseln mit der gleichnamigen öffentlichen Methode
/// </summary>
protected internal virtual void InternalAddItemToCallingConfigurableAiAssistantCommands(ConfigurableAiAssistantCommand item)
{ 
	this._callingConfigurableAiAssistantCommands.Add(item);
}

public virtual void RemoveItemFromCallingConfigurableAiAssistantCommands(ConfigurableAiAssistantCommand item)
{ 
	// Same order of checks as the other remove methods: deleted assistant first, then deleted
	// item, then the back reference.
	if (this.IsEntityDeleted) { return; }
	if (item.IsEntityDeleted)
	{ 	
		this.InternalRemoveItemFromCallingConfigurableAiAssistantCommands(item); 
		return;
	} 
	if (item.ConfigurableAiAssistant == this)
	{ 
		item.ConfigurableAiAssistant = null; 
	} 
}

		
/// <summary>
/// Dieser Methodename beginnt mit Internal, um nicht zu verwechseln mit der gleichnamigen öffentlichen Methode
/// </summary>
protected internal virtual void InternalRemoveItemFromCallingConfigurableAiAssistantCommands(ConfigurableAiAssistantCommand item)
{ 
	// Skipped while this assistant is deleted, like the other Internal remove methods.
	if(!this.IsEntityDeleted)
	{ 
		this._callingConfigurableAiAssistantCommands.Remove(item);
	} 
}
	    
		/// <summary>
		/// Marked NoAccess for queries, unlike the ReadOnly properties above. It is assigned and
		/// notified on every call.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
		public virtual  String ContextElementDescriptionPropertyName 
		{ 
			get
			{ 
				return this._contextElementDescriptionPropertyName;
			}
			set 
			{ 
				this._contextElementDescriptionPropertyName = value; 
				this.InvokeUpdatedMethods("ContextElementDescriptionPropertyName"); 
			} 
		}
		
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
		public virtual  String TargetElementDescriptionPropertyName 
		{ 
			get
			{ 
				return this._targetElementDescriptionPropertyName;
			}
			set 
			{ 
				this._targetElementDescriptionPropertyName = value; 
				this.InvokeUpdatedMethods("TargetElementDescriptionPropertyName"); 
			} 
		}
    }
}

#pragma warning restore 1591
