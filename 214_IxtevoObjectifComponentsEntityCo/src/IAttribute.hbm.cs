/*
 * Persistent NHibernate entity for a model attribute owned by a class: it carries the attribute's
 * type, technical name, RTF note with a derived plain-text copy, flags and formats, and links to a
 * class property and to association and aggregation ends. Reference getters unwrap NHibernate lazy
 * proxies so callers get the loaded implementation. Links are two-sided. The public setters update
 * both ends, while the protected internal Set* methods change only this side, so the other end can
 * update it without a call back. Persistence callbacks assign an MddId on first save and tear down
 * links on delete. They also raise static Saved, Deleted, Updated and Validation hooks, which
 * other code registers through the Add and Remove methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;


namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
        /// <summary>
    /// Entity that represents an instance of a metamodel semantic "attribute".<br/>
    /// </summary>
	[SemanticEntityNameAttribute("Attribute")]
	[AllowedCopyMoveActionAttribute(CopyMoveAction.CopySameOwnerAndMove, false)]
	public class IAttribute
		: IElement {
					
		/// <summary>
		/// The field may hold an NHibernate proxy, so read it through Type, which unwraps it.
		/// </summary>
		private IType _type;
	
		private string _technicalName;
	
		private string _note;
	
		private long _classAttribute;
	
		/// <summary>
		/// Kept as free text; nothing in this class parses or checks the cardinality string.
		/// </summary>
		private string _cardinality;
	
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ConnectionKind _connectionType;

		private bool _isOrdered;

		private bool _isUnique;

		private bool _isReadOnly;

		/// <summary>
		/// The field may hold a proxy and is read through ClassProperty. OnDelete clears it
		/// directly after detaching the class property.
		/// </summary>
		private IClassProperty _classProperty;

		/// <summary>
		/// Guid.Empty until the first save, when OnSave assigns a new GUID; the MddId setter can
		/// still overwrite it.
		/// </summary>
		private Guid _mddId;

		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.AccessRight _accessType;

		private long _specifiers;

		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ByteArrayFormat _byteArrayFormat;

		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat _largeTextFormat;

		/// <summary>
		/// Each of these four lists holds a single-valued link as a collection. The public setters
		/// trim it back to one entry and the getters read only index 0. They start as empty lists,
		/// so Count works on a fresh instance.
		/// </summary>
		private IList<IAggregation> _implementedPartAggregation = new List<IAggregation>();
		private IList<IAggregation> _implementedContainerAggregation = new List<IAggregation>();
		private IList<IAssociation> _implementedSecondAssociation = new List<IAssociation>();
		private IList<IAssociation> _implementedFirstAssociation = new List<IAssociation>();

		#region Constructors and cleanup functions

		/// <summary>
		/// Initializes a new instance of the <see cref="IAttribute"/> class.<br/>
		/// </summary>
		public IAttribute() {
		}

		#endregion

		/// <summary>
		/// The type of the attribute.<br/>
		/// </summary>
		public virtual IType Type
		{
			get
			{				
				

				// If the field holds an NHibernate proxy, the proxy is loaded if needed and its
				// implementation is returned, so callers can cast or compare against the concrete
				// object instead of the proxy.
				NHibernate.Proxy.INHibernateProxy proxy = this._type as NHibernate.Proxy.INHibernateProxy;
				if(proxy != null)
				{
					NHibernate.Proxy.ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;

					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}

					return (IType)lazyInitializer.GetImplementation();
				}
				else
				{
					return _type;
				}
			}

			set
			{
				// Assigns only on change; unlike TechnicalName, this setter does not call
				// SetTimeStamp.
				if(this._type != value) 
				{										
					this._type = value;									
				}
			}
		}

				/// <summary>
		/// Reference to the class containing this attribute.<br/>
		/// </summary>
		[SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual IClass Parent
		{
			get
			{
				// The owner comes from the base element. When it is a lazy proxy and a session is
				// attached, the class is fetched by Id through the session and unproxied via the
				// persistence context, so the cast below sees the real object.
				IElement owner = this.InternalGetOwner();
				if(owner is NHibernate.Proxy.INHibernateProxy && this._session != null) {
					owner = this._session.Get<IClass>(owner.Id);
					
					if(owner != null) {
						owner = (IClass)this._session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
					}
				}
				
				// Yields null when there is no owner or the owner is not an IClass.
				return owner as IClass;
			}

			set
			{	
				// Skips the write when Owner already equals the value; when Owner is null the
				// assignment always goes through, including null.
				if(this.Owner == null || !this.Owner.Equals(value))
					this.Owner = value;
			}
		}
		
				/// <summary>
		/// The technical name of the attribute.<br/>
		/// </summary>
		public virtual string TechnicalName
		{
			get
			{				
				return this._technicalName;
			}

			set
			{
				// A change stamps the entity via SetTimeStamp; assigning the same string again
				// does nothing.
				if(this._technicalName != value) 
				{										
					this._technicalName = value;									
					this.SetTimeStamp();
				}
			}
		}
		
				/// <summary>
		/// The note properties of the instance.<br/>
		/// </summary>
        [LargeTextFormatAttribute("RTF")]
		public virtual string Note
		{
			get
			{				
				return this._note;
			}

			set
			{
				// The RTF text is stored as given and NoteAsPlainText is recomputed from it on
				// every assignment, keeping the two in step; NoteAsPlainText has only a protected
				// setter.
				this._note = value;

		        NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
			}
		}
		
				/// <summary>
		/// A property of the instance that refers to a specified attribute of  the class.<br/>
		/// </summary>
		public virtual long ClassAttribute
		{
			get
			{				
				return this._classAttribute;
			}

			set
			{
				this._classAttribute = value;
			}
		}
		
				/// <summary>
		/// The cardinality of an attribute that participates in a  relationship. The cardinality of a relationship is either:<br/>
		/// - Greater than 0 and less than * (3 and 5 for example)<br/>or<br/>
		/// - * to represent many instances<br/>Both parts of the cardinality are equal because the unknown instances.<br/>
		/// </summary>
		public virtual string Cardinality
		{
			get
			{				
				return this._cardinality;
			}

			set
			{
				this._cardinality = value;
			}
		}
		
				/// <summary>
		/// An attribute that participates in relationship, could own 2 or more  separate values for the cardinality:<br/>
		/// - IP<br/>
		/// for an IP value the cardinality of the relationship is   available in the navigator diagram but could not be changed by the user,<br/>
		/// - CL<br/>
		/// for a CL value the cardinality could be changed by the   user.<br/> 
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ConnectionKind ConnectionType
		{
			get
			{				
				return this._connectionType;
			}

			set
			{
				this._connectionType = value;
			}
		}

			

		#region Extensions


		/// <summary>
		/// This callback method is used to load the instance.
		/// </summary>
		protected override void OnLoad() 
		{
			base.OnLoad();
		}
		
		/// <summary>
		/// This callback method is used to save the instance.
		/// </summary>
		protected override void OnSave() 
		{
			base.OnSave();

            // Gives a new instance its MddId on first save: Guid.Empty becomes a fresh GUID, while
            // any nonempty value, including one set through MddId, is kept on later saves.
            if (this._mddId == Guid.Empty)
            {
                this._mddId = Guid.NewGuid();
            }

            // Save hooks run after base.OnSave and after MddId is assigned, so handlers see a
            // nonempty MddId.
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
		}

		/// <summary>
		/// This callback method is used to update the instance.
		/// </summary>
		protected override void OnUpdate() 
		{
			base.OnUpdate();
		}


		/// <summary>
		/// This callback method is used to delete the instance.
		/// </summary>
		protected override void OnDelete() 
		{
		    // Deleted hooks run first, while the class property, association and aggregation links
		    // are still in place for handlers to inspect.
		    if (DeletedMethod != null)
		    {
                DeletedMethod(_session, this);
            }

            // The association and aggregation setters used by these helpers return early when
            // IsEntityDeleted is true, so they only take effect while that flag is still false.
            DisconnectClassProperty();
            DisconnectAssociations();
            DisconnectAggregations();

            // The owning class is stamped because it loses an attribute; reading Parent may reload
            // the owner through the session.
            if (Parent != null)
			    Parent.SetTimeStamp();

		    Type = null;
            // A second pass on the backing field: a live class property is told to drop this
            // attribute, then the field is cleared regardless, so the deleted attribute keeps no
            // reference to it.
            if (_classProperty != null && !_classProperty.IsEntityDeleted)
            {
                _classProperty.SetAttribute(null);
            }
            _classProperty = null;

            base.OnDelete();
		}

	    /// <summary>
	    /// Unlike the ClassProperty setter, this also clears StdAttribute on the class property and
	    /// detaches it only on its side; _classProperty itself is cleared later in OnDelete.
	    /// </summary>
	    private void DisconnectClassProperty()
	    {
	        if (ClassProperty != null)
	        {
	            ClassProperty.StdAttribute = false;
                ClassProperty.SetAttribute(null);
	        }
	    }

        private void DisconnectAssociations()
        {
            // Passing null to these setters empties each list and calls the counterpart
            // Set*Attribute(null) on every removed association.
            ImplementedFirstAssociation = null;
            ImplementedSecondAssociation = null;
        }

        private void DisconnectAggregations()
        {
            // Same for aggregations: null removes every entry and detaches it through
            // SetContainerAttribute or SetPartAttribute.
            ImplementedPartAggregation = null;
            ImplementedContainerAggregation = null;
        }


		/// <summary>
		/// This callback method validate the instance.
		/// </summary>
		public override void Validate() 
		{
			base.Validate();

            if (ValidationMethod != null)
            {
                string errors = string.Empty;
                // Calling a multicast Func directly returns only the last handler's result, so
                // each handler is called separately and every nonempty message is kept. Example:
                // handlers returning "A", "" and "B" give "A" + NewLine + "B".
                foreach (Func<IAttribute, NHibernate.ISession, string> validation in ValidationMethod.GetInvocationList().Cast<Func<IAttribute, NHibernate.ISession, string>>())
                {
                    string error = validation(this, _session);
                    if (!string.IsNullOrEmpty(error))
                        errors = errors + (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + error;
                }

                // All collected messages are thrown together in one ValidationFailure; the link
                // checks below are not reached in that case.
                if (!string.IsNullOrEmpty(errors))
                    throw new NHibernate.Classic.ValidationFailure(errors);
            }

            // A deleted attribute skips the link checks below.
            if (IsEntityDeleted)
                return;

            // Reading through the getters unwraps proxies; only whether each link is present
            // matters here.
            IAssociation first = ImplementedFirstAssociation;
            IAssociation second = ImplementedSecondAssociation;
            IAggregation cont = ImplementedContainerAggregation;
            IAggregation part = ImplementedPartAggregation;


            // Rules enforced: at most one association end, at most one aggregation end, and not
            // both kinds at once. Example: first and cont both set fails the third check; only
            // second set passes all three.
            if (first != null && second != null)
                throw new NHibernate.Classic.ValidationFailure("Attribute can implement only one Association");

            if (cont != null && part != null)
                throw new NHibernate.Classic.ValidationFailure("Attribute can implement only one Aggregation");


            bool withAssociation = first != null || second != null;
            bool withAggregation = cont != null || part != null;

            if (withAssociation && withAggregation)
                throw new NHibernate.Classic.ValidationFailure("Dieses Attribut ist gleichzeitig einer Assoziation und einer Aggregation zugewiesen.");
        }
		  
		/// <summary>
		/// Static, so every registered validator runs for every IAttribute. A handler returns error
		/// text, or null or empty for success.
		/// </summary>
		private static Func<IAttribute, NHibernate.ISession, string> _validationMethod;
		public static Func<IAttribute, NHibernate.ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The private setter stores the combined delegate through Interlocked.Exchange; from
			// outside, only AddValidationMethod and RemoveValidationMethod change it.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}




		/// <summary>
		/// Adds a method to the validation methods of the instance.
		/// </summary>
		public static void AddValidationMethod(Func<IAttribute, NHibernate.ISession, string> validationMethod)
		{
			// Delegate combination: adding the same delegate twice makes it run twice, and a
			// removal takes out its last occurrence.
			ValidationMethod += validationMethod;
		}

		/// <summary>
		/// Removes a method from the validation methods of the instance.
		/// </summary>
		public static void RemoveValidationMethod(Func<IAttribute, NHibernate.ISession, string> validationMethod)
		{
			// Removing a delegate that was never added leaves the list unchanged. Removing the
			// last one leaves ValidationMethod null, which Validate treats as no hooks.
			ValidationMethod -= validationMethod;
		}

		#endregion

		
				/// <summary>
		/// Indicator to show  if the instance is ordered.<br/>
		/// </summary>
		public virtual bool IsOrdered
		{
			get
			{				
				return this._isOrdered;
			}

			set
			{
				this._isOrdered = value;
			}
		}
		
				/// <summary>
		/// Indicates if the instance is unique.<br/>
		/// </summary>
		public virtual bool IsUnique
		{
			get
			{				
				return this._isUnique;
			}

			set
			{
				this._isUnique = value;
			}
		}
		
				/// <summary>
		/// Indicator to show  if the instance is read only.<br/>
		/// </summary>
		public virtual bool IsReadOnly
		{
			get
			{				
				return this._isReadOnly;
			}

			set
			{
				this._isReadOnly = value;
			}
		}
		

		/// <summary>
		/// Connect with the language dependent class property instance.<br/>
		/// </summary>
		public virtual IClassProperty ClassProperty
		{
			get
			{				
				// Same proxy unwrapping as Type.
				NHibernate.Proxy.INHibernateProxy proxy = this._classProperty as NHibernate.Proxy.INHibernateProxy;
				if(proxy != null)
				{
					NHibernate.Proxy.ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;

					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}

					return (IClassProperty)lazyInitializer.GetImplementation();
				}
				else
				{
					return _classProperty;
				}
			}

			set
			{
                // Ignored on a deleted attribute, so a late assignment cannot re-link it.
                if (IsEntityDeleted == true)
                    return;

			    if (this._classProperty != value)
			    {
                    // Two-sided link: the previous class property is detached with
                    // SetAttribute(null), then the new one gets SetAttribute(this), so both ends
                    // agree. Assigning the same instance again does nothing.
                    if (this._classProperty != null)
                    {
                        this._classProperty.SetAttribute(null);
                    }
			        this._classProperty = value;
			        if (value != null)
			        {
			            value.SetAttribute(this);
			        }
			    }
			}
		}

		/// <summary>
		/// One-sided counterpart that updates only this field. Null clears it without notifying
		/// anyone. A new item detaches the old class property only if it is live and its Attribute
		/// still equals this attribute, which limits the call back to an old end that still refers
		/// here.
		/// </summary>
		protected internal virtual void SetClassProperty(IClassProperty item)
		{
			if(item == null) 
			{
				this._classProperty = null;
				return;
			} 
			else if(item != this._classProperty) 
			{
				IClassProperty temp = this._classProperty;
				this._classProperty = item;						
							
				if(temp != null && !temp.IsEntityDeleted && this.Equals(temp.Attribute))
				{
					temp.SetAttribute(null);
				}
			}
		}


		#region MDD
				/// <summary>
		/// A GUID of the instance that is generated at the time of creation of the instance.<br/>
		/// </summary>
		public virtual Guid MddId
		{
			get
			{				
				return this._mddId;
			}

			set
			{
				this._mddId = value;
			}
		}

		#endregion
		
		
				
				/// <summary>
		/// The access type of the instance, eg. internal or public.<br/>
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.AccessRight AccessType
		{
			get
			{				
				return this._accessType;
			}

			set
			{
				// AccessType, TechnicalName and Specifiers are the only setters in this class that
				// call SetTimeStamp, and they do so only when the value changes.
				if(this._accessType != value) 
				{										
					this._accessType = value;									
					this.SetTimeStamp();
				}
			}
		}
		
				/// <summary>
		/// The number of specifiers of the instance.<br/>
		/// </summary>
		public virtual long Specifiers
		{
			get
			{				
				return this._specifiers;
			}

			set
			{
				if(this._specifiers != value) 
				{										
					this._specifiers = value;									
					this.SetTimeStamp();
				}
			}
		}

						/// <summary>
		/// The format kind for a byte array.<br/>
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ByteArrayFormat ByteArrayFormat
		{
			get
			{				
				return this._byteArrayFormat;
			}

			set
			{
				this._byteArrayFormat = value;
			}
		}
		
						/// <summary>
		/// The format kind of a large text.<br/>
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat LargeTextFormat
		{
			get
			{				
				return this._largeTextFormat;
			}

			set
			{
				this._largeTextFormat = value;
			}
		}

		#region Aggregation

		/// <summary>
		/// Null empties the list and calls SetContainerAttribute(null) on each former aggregation.
		/// A value is added if missing and gets SetContainerAttribute(this); then all other entries
		/// are removed and detached, leaving one. Example: list [a], assign b gives [a, b], then a
		/// is removed and detached, leaving [b].
		/// </summary>
		public virtual IAggregation ImplementedPartAggregation
		{
            set
            {
                if (IsEntityDeleted == true)
                    return;
                if (value == null)
                {                    
                    // Iterates over a copy because entries are removed from the live list inside
                    // the loop.
                    foreach (IAggregation item in new List<IAggregation>(this._implementedPartAggregation))
                    {
                        this._implementedPartAggregation.Remove(item);
                        item.SetContainerAttribute(null);
                    }
                }
                else
                {
                    if (!this._implementedPartAggregation.Contains(value))
                    {
                        this._implementedPartAggregation.Add(value);
                        value.SetContainerAttribute(this);
                    }
                    // Runs even when the value was already present, so any extra entries are
                    // trimmed as well.
                    if (this._implementedPartAggregation.Count > 1)
                    {
                        foreach (IAggregation item in new List<IAggregation>(this._implementedPartAggregation))
                        {
                            if (item != value)
                            {
                                this._implementedPartAggregation.Remove(item);
                                item.SetContainerAttribute(null);
                            }
                        }
                    }
                }
            }
            // Returns the first entry, unwrapped from its proxy as in Type, or null when the list
            // is empty.
            get
            {
                IAggregation result = null;
                if (this._implementedPartAggregation.Count > 0)
                {
                    result = this._implementedPartAggregation[0];
                    NHibernate.Proxy.INHibernateProxy proxy = result as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }
                        result = (IAggregation)lazyInitializer.GetImplementation();
                    }
                }
                return result;
            }			
		}

				
		
		/// <summary>
		/// Mirrors ImplementedPartAggregation, but links and unlinks the aggregation through
		/// SetPartAttribute instead of SetContainerAttribute.
		/// </summary>
		public virtual IAggregation ImplementedContainerAggregation
		{
            set
            {
                if (IsEntityDeleted == true)
                    return;
                if (value == null)
                {
                    foreach (IAggregation item in new List<IAggregation>(this._implementedContainerAggregation))
                    {
                        this._implementedContainerAggregation.Remove(item);
                        item.SetPartAttribute(null);
                    }
                }
                else
                {
                    if (!this._implementedContainerAggregation.Contains(value))
                    {
                        this._implementedContainerAggregation.Add(value);
                        value.SetPartAttribute(this);
                    }
                    if (this._implementedContainerAggregation.Count > 1)
                    {
                        foreach (IAggregation item in new List<IAggregation>(this._implementedContainerAggregation))
                        {
                            if (item != value)
                            {
                                this._implementedContainerAggregation.Remove(item);
                                item.SetPartAttribute(null);
                            }
                        }
                    }
                }
            }
            get
            {
                IAggregation result = null;
                if (this._implementedContainerAggregation.Count > 0)
                {
                    result = this._implementedContainerAggregation[0];
                    NHibernate.Proxy.INHibernateProxy proxy = result as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }
                        result = (IAggregation)lazyInitializer.GetImplementation();
                    }
                }
                return result;
            }			
		}

		/// <summary>
		/// Same single-entry pattern for associations; this property links and unlinks through the
		/// association's SetFirstAttribute.
		/// </summary>
		public virtual IAssociation ImplementedSecondAssociation
		{
            set
            {
                if (IsEntityDeleted == true)
                    return;
                if (value == null)
                {
                    foreach (IAssociation item in new List<IAssociation>(this._implementedSecondAssociation))
                    {
                        this._implementedSecondAssociation.Remove(item);
                        item.SetFirstAttribute(null);
                    }
                }
                else
                {
                    if (!this._implementedSecondAssociation.Contains(value))
                    {
                        this._implementedSecondAssociation.Add(value);
                        value.SetFirstAttribute(this);
                    }
                    if (this._implementedSecondAssociation.Count > 1)
                    {
                        foreach (IAssociation item in new List<IAssociation>(this._implementedSecondAssociation))
                        {
                            if (item != value)
                            {
                                this._implementedSecondAssociation.Remove(item);
                                item.SetFirstAttribute(null);
                            }
                        }
                    }
                }
            }
            get
            {
                IAssociation result = null;
                if (this._implementedSecondAssociation.Count > 0)
                {
                    result = this._implementedSecondAssociation[0];
                    NHibernate.Proxy.INHibernateProxy proxy = result as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }
                        result = (IAssociation)lazyInitializer.GetImplementation();
                    }
                }
                return result;
            }
		}

		/// <summary>
		/// Pairs with the association's second end: links and unlinks go through
		/// SetSecondAttribute.
		/// </summary>
		public virtual IAssociation ImplementedFirstAssociation
		{
            set
            {
                if (IsEntityDeleted == true)
                    return;
                if (value == null)
                {
                    foreach (IAssociation item in new List<IAssociation>(this._implementedFirstAssociation))
                    {
                        this._implementedFirstAssociation.Remove(item);
                        item.SetSecondAttribute(null);
                    }
                }
                else
                {
                    if (!this._implementedFirstAssociation.Contains(value))
                    {
                        this._implementedFirstAssociation.Add(value);
                        value.SetSecondAttribute(this);
                    }
                    if (this._implementedFirstAssociation.Count > 1)
                    {
                        foreach (IAssociation item in new List<IAssociation>(this._implementedFirstAssociation))
                        {
                            if (item != value)
                            {
                                this._implementedFirstAssociation.Remove(item);
                                item.SetSecondAttribute(null);
                            }
                        }
                    }
                }
            }
            get
            {
                IAssociation result = null;
                if (this._implementedFirstAssociation.Count > 0)
                {
                    result = this._implementedFirstAssociation[0];
                    NHibernate.Proxy.INHibernateProxy proxy = result as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }
                        result = (IAssociation)lazyInitializer.GetImplementation();
                    }
                }
                return result;
            }
		}

		/// <summary>
		/// One-sided counterpart of ImplementedPartAggregation: it changes only this list and never
		/// calls the aggregation. A surplus entry is dropped only if it is live and its
		/// ContainerAttribute still equals this attribute. Example: list [a] with a still pointing
		/// here, then item b gives [a, b] and then [b].
		/// </summary>
		protected internal virtual void SetImplementedPartAggregation(IAggregation item)
		{
			if(item == null) 
			{
                foreach (IAggregation part in new List<IAggregation>(this._implementedPartAggregation))
                {
                    this._implementedPartAggregation.Remove(part);
                }
			} 
            else
			{
                if (!this._implementedPartAggregation.Contains(item))
                {
                    this._implementedPartAggregation.Add(item);
                }

                if (this._implementedPartAggregation.Count > 1)
                {
                    foreach (IAggregation part in new List<IAggregation>(this._implementedPartAggregation))
                    {
                        if (part != item && !part.IsEntityDeleted && this.Equals(part.ContainerAttribute))
                        {
                            this._implementedPartAggregation.Remove(part);
                        }
                    }
                }
			}
		}

		/// <summary>
		/// Same as SetImplementedPartAggregation, but surplus entries are judged by their
		/// PartAttribute.
		/// </summary>
		protected internal virtual void SetImplementedContainerAggregation(IAggregation item)
		{
			if(item == null) 
			{
                foreach (IAggregation part in new List<IAggregation>(this._implementedContainerAggregation))
                {
                    this._implementedContainerAggregation.Remove(part);
                }
			} 
            else
			{
                if (!this._implementedContainerAggregation.Contains(item))
                {
                    this._implementedContainerAggregation.Add(item);
                }

                if (this._implementedContainerAggregation.Count > 1)
                {
                    foreach (IAggregation part in new List<IAggregation>(this._implementedContainerAggregation))
                    {
                        if (part != item && !part.IsEntityDeleted && this.Equals(part.PartAttribute))
                        {
                            this._implementedContainerAggregation.Remove(part);
                        }
                    }
                }
			}
		}

        /// <summary>
        /// Association counterpart: surplus entries are removed only if they are live and their
        /// FirstAttribute still equals this attribute.
        /// </summary>
        protected internal virtual void SetImplementedSecondAssociation(IAssociation item)
        {
            if (item == null)
            {
                foreach (IAssociation part in new List<IAssociation>(this._implementedSecondAssociation))
                {
                    this._implementedSecondAssociation.Remove(part);
                }
            }
            else
            {
                if (!this._implementedSecondAssociation.Contains(item))
                {
                    this._implementedSecondAssociation.Add(item);
                }

                if (this._implementedSecondAssociation.Count > 1)
                {
                    foreach (IAssociation part in new List<IAssociation>(this._implementedSecondAssociation))
                    {
                        if (part != item && !part.IsEntityDeleted && this.Equals(part.FirstAttribute))
                        {
                            this._implementedSecondAssociation.Remove(part);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as SetImplementedSecondAssociation, but it checks SecondAttribute when trimming
        /// surplus entries.
        /// </summary>
        protected internal virtual void SetImplementedFirstAssociation(IAssociation item)
        {
            if (item == null)
            {
                foreach (IAssociation part in new List<IAssociation>(this._implementedFirstAssociation))
                {
                    this._implementedFirstAssociation.Remove(part);
                }
            }
            else
            {
                if (!this._implementedFirstAssociation.Contains(item))
                {
                    this._implementedFirstAssociation.Add(item);
                }

                if (this._implementedFirstAssociation.Count > 1)
                {
                    foreach (IAssociation part in new List<IAssociation>(this._implementedFirstAssociation))
                    {
                        if (part != item && !part.IsEntityDeleted && this.Equals(part.SecondAttribute))
                        {
                            this._implementedFirstAssociation.Remove(part);
                        }
                    }
                }
            }
        }

		#endregion

        #region EntityEvents
        /// <summary>
        /// A static hook list shared by all instances; OnDelete calls it with the current session
        /// before any links are torn down.
        /// </summary>
        public static Action<NHibernate.ISession, IAttribute> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }
        public static void AddDeletedMethod(Action<NHibernate.ISession, IAttribute> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, IAttribute> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// Handlers also receive the property name that was passed to InvokeUpdatedMethods.
        /// </summary>
        public static Action<NHibernate.ISession, IAttribute, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }
        public static void AddUpdatedMethod(Action<NHibernate.ISession, IAttribute, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, IAttribute, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Raised from OnSave after MddId has been assigned.
        /// </summary>
        public static Action<NHibernate.ISession, IAttribute> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        private string _noteAsPlainText;
        private static Action<NHibernate.ISession, IAttribute> _deletedMethod;
        private static Action<NHibernate.ISession, IAttribute, string> _updatedMethod;
        private static Action<NHibernate.ISession, IAttribute> _savedMethod;

        /// <summary>
        /// Marked read-only for queries; within this class its value is set only by the Note
        /// setter, derived from the RTF note.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string NoteAsPlainText
        {
            get { return _noteAsPlainText; }
            protected set { _noteAsPlainText = value; }
        }
                
        public static void AddSavedMethod(Action<NHibernate.ISession, IAttribute> savedMethod)
        {
            SavedMethod += savedMethod;
        }
        public static void RemoveSavedMethod(Action<NHibernate.ISession, IAttribute> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// The update hooks registered for this type run before the base class's own update
        /// handling.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);
        }
        #endregion
	}
}
