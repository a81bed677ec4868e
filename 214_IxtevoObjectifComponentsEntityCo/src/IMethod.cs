/*
 * Persists a method of a class model through NHibernate, holding its return type, technical name,
 * body script, kind, RTF note, modifier flags and owned parameters. Most setters act only when the
 * value differs and then call SetTimeStamp, so real edits mark the entity as changed. Static
 * delegate chains for saved, deleted, updated and validation events are shared by every instance:
 * other code extends them with the Add methods and shrinks them with the Remove methods. The
 * lifecycle overrides read the current chain once and invoke it with this entity's session. The
 * Parent and ReturnType getters unwrap NHibernate proxies so callers receive the loaded objects.
 */
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	 
	/// <summary>
	/// The static hook chains declared below belong to the type, not to an instance, so a handler
	/// registered once runs for every method entity in the process until it is removed.
	/// </summary>
	[SemanticEntityName("Method")]
	[AllowedCopyMoveAction(CopyMoveAction.Copy|CopyMoveAction.Clone|CopyMoveAction.DifferenceCopy, false)]
	public class IMethod : IElement
	{		protected override void OnLoad()
		{
			// No extra work on load beyond the base behaviour.
			base.OnLoad();
		}

		/// <summary>
		/// Runs the base save logic first, then makes sure the entity has an MddId before any saved
		/// handler runs.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();

            // Handlers invoked below therefore always see a generated id on a first save; an id
            // set earlier is kept unchanged.
            if (_mddId == Guid.Empty)
            {
                _mddId = Guid.NewGuid();
            }

            // The chain is read into a local once, so a handler removed on another thread between
            // the null check and the call cannot produce a null invocation.
            var method = SavedMethod;
            if (null != method)
                method(_session, this);
		}

		/// <summary>
		/// Adds nothing to the base update logic; property-level notifications go through
		/// InvokeUpdatedMethods instead.
		/// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();

		}
				
		/// <summary>
		/// Order matters: deleted handlers run while ReturnType and the owner link are still
		/// intact, then the owner is marked changed, and only then is the return type cleared and
		/// the base delete run.
		/// </summary>
		protected override void OnDelete()
		{
		    var method = DeletedMethod;
		    if (null != method)
		        method(_session, this);

            //mark whole chain, as parent element has changed
		    var owner = Parent;
            if (null != owner)
            {
                owner.SetTimeStamp();
            }

			// Goes through the setter, so a non-null return type also triggers SetTimeStamp on
			// this entity before it is deleted.
			ReturnType = null;

			base.OnDelete();
		}
		
		/// <summary>
		/// Base validation runs first; if it throws, the registered validators are never called.
		/// </summary>
		public override void Validate() 
		{ 
            base.Validate(); 

            if (null != ValidationMethod)
            {
                var validationErrors = string.Empty;
                // Each validator in the chain is called on its own, because invoking the multicast
                // delegate directly would keep only the last return value.
                foreach (var func in ValidationMethod.GetInvocationList().Cast<Func<IMethod, ISession, string>>())
                {
                    // Messages are joined with a newline only after the first non-empty text; for
                    // validators returning "A", "" and "B" the result is "A", then "A" plus a
                    // newline, then that plus a newline and "B". A null return concatenates as
                    // empty.
                    validationErrors += (string.IsNullOrEmpty(validationErrors) ? "" : Environment.NewLine) + func(this, _session);
                }
                if (!string.IsNullOrEmpty(validationErrors))
                {
                    // Any collected text aborts the save through NHibernate's classic validation
                    // failure, carrying all messages at once.
                    throw new NHibernate.Classic.ValidationFailure(validationErrors);
                }
            }
        }
        private IType _returnType;

        /// <summary>
        /// 
        ///			Returntyp einer Methode
        ///		
        /// </summary>
        public virtual IType ReturnType
        {
            // When the stored value is an NHibernate proxy, the getter initializes it on demand
            // and returns the real implementation, so callers never receive the proxy; this may
            // hit the database.
            get 
            {
                if (this._returnType is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = (this._returnType as NHibernate.Proxy.INHibernateProxy).HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();
                    return (IType)initializer.GetImplementation();
                }
                return this._returnType;
            }
            set
            {
                // The comparison uses the stored field, which can still hold the proxy.
                if(_returnType != value)
                {
                    _returnType = value;
                    SetTimeStamp();
                }
            }
        }
		private string _technicalName;

		/// <summary>
		/// 
		///			Technischer Name
		///		
		/// </summary>
		public virtual string TechnicalName
		{
			
            get 
            { 
                return _technicalName;
            }

			set
			{	
				if(_technicalName != value )
				{
                    _technicalName = value;
                    SetTimeStamp();
				}
			}		    
		}
		private string _script;

		/// <summary>
		/// 
		///			Methodenumpf
		///		
		/// </summary>
		public virtual string Script
		{
			get
			{
                // Setter below stores the value without a change check and without calling
                // SetTimeStamp.
                return _script;
			}
			set
			{
                _script = value;
			}		    
		}
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IParameter> Parameters
        {
            get
            {
                // A new list is built on every call by filtering OwnedElements, so the result is a
                // snapshot; with no owned elements it is an empty collection, never null.
                IList<IParameter> list = new List<IParameter>();
                if (OwnedElements != null)
                    foreach (IElement element in OwnedElements)
                    {
                        IParameter cast = element as IParameter;
                        if (cast != null)
                        {
                            list.Add(cast);
                        }
                    }
                return new ReadOnlyCollection<IParameter>(list);
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IClass Parent 
		{
			get 
			{
                // The result is null when there is no owner or when the owner is not an IClass.
                IElement result = InternalGetOwner();
                // workaround: if the owner is an INHibernateProxy, explicitly reload the owner from the session, so changes on the method are recognized and a version conflict occurs
                if ((result is NHibernate.Proxy.INHibernateProxy) && (_session != null))
                {
                    // Get returns the session's tracked instance for that id; Unproxy then
                    // replaces a proxy with its implementation, and a null result from Get is
                    // passed on as null.
                    result = _session.Get<IClass>(result.Id);
                    if (result != null)
                        result = (IClass)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
                return result as IClass;
            }
            set
            {
                // Assigns only when the owner actually changes; when both the current owner and
                // the value are null, the assignment still runs.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }

		}
        private EntityEnums.MethodKind _kind;

        /// <summary>
        /// 
        ///			Typ der Methode (Funktion, Subroutine, ...)
        ///		
        /// </summary>
        public virtual EntityEnums.MethodKind Kind
        {
            get
            {
                return _kind;
            }
            set
            {
                if (_kind != value)
                {
                    _kind = value;
                    SetTimeStamp();
                }
            }
        }
        private string _note;

        /// <summary>
        /// 
        ///			Besondere Bemerkung
        ///		
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
        public virtual string Note
        {
            get
            {
                return _note;
            }
            set
            {
                _note = value;
                // The plain-text copy is recomputed on every assignment, so it always follows the
                // latest RTF value, including a null one.
                NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
		private long _classMethod; 

		/// <summary>
        /// Wird benoetigt, um zwischen Klassen- und Instanzmethoden unterscheiden zu koennen
		/// </summary>
		public virtual long ClassMethod
		{
			get
			{
				return _classMethod;
			}
			set
			{
				_classMethod = value;
			}		    
		}
		private long _abstract; 

		/// <summary>
		/// Wird benoetigt, um zwischen abstrakten und konkreten Methoden unterscheiden zu koennen
		/// </summary>
		public virtual long Abstract
		{
			get
			{
				return _abstract;
			}
			set
			{
				_abstract = value;
			}		    
		}
		private bool _generic; 

		/// <summary>
		/// Wird benoetigt, um zwischen generischen und konkreten Methoden unterscheiden zu koennen
		/// </summary>
		public virtual bool Generic
		{
			get
			{
				return _generic;
			}
			set
			{
				_generic = value;
			}		    
		}
		private static Func<IMethod, ISession, string> _validationMethod;
        public static Func<IMethod, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange swaps the reference atomically; the Add and Remove methods
                // read, combine and store in separate steps.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<TypeParameter> TypeParameters
        {
            get
            {
                // Same filtering as Parameters, keeping only TypeParameter children; a fresh list
                // each call, empty when there are none.
                IList<TypeParameter> list = new List<TypeParameter>();
                if (OwnedElements != null)
                    foreach (IElement element in OwnedElements)
                    {
                        TypeParameter cast = element as TypeParameter;
                        if (cast != null)
                        {
                            list.Add(cast);
                        }
                    }
                return new ReadOnlyCollection<TypeParameter>(list);
            }
        }
		private Guid _mddId;
		
		/// <summary>
		/// 
		///			Global unique ID der Instanz
		///		
		/// </summary>
		public virtual Guid MddId
		{
			get 
			{
                return _mddId;
			}
			set
			{
                _mddId = value;
			}		    

		}
		private bool _isPartial; 

		/// <summary>
		/// Wird benoetigt, um zwischen partiellen und nicht partiellen Methoden unterscheiden zu koennen
		/// </summary>
		public virtual bool IsPartial
		{
			get
			{
				return _isPartial;
			}
			set
			{
                if (_isPartial != value)
                {
                    _isPartial = value;
                    SetTimeStamp();
                }
			}		    
		}
		private bool _isPartialDefinition; 

		/// <summary>
		/// Wird benoetigt, um zwischen partiellen Methodendefinition und Implementierung unterscheiden zu koennen
		/// </summary>
		public virtual bool IsPartialDefinition
		{
			get
			{
				return _isPartialDefinition;
			}
			set
			{
                if (_isPartialDefinition != value)
                {
                    _isPartialDefinition = value;
                    SetTimeStamp();
                }
			}		    
		}
		private EntityEnums.AccessRight _accessType; 

		/// <summary>
		/// Wird benoetigt, um zwischen Zugriffsrecht von Klassenelement zu Klassenelement unterscheiden zu koennen
		/// </summary>
		public virtual EntityEnums.AccessRight AccessType
		{
			get
			{
				return _accessType;
			}
			set
			{
                if (_accessType != value)
                {
                    _accessType = value;
                    SetTimeStamp();
                }
			}		    
		}
		private long _specifiers; 

		/// <summary>
		/// Wird benoetigt, um zwischen den zusaetzlichen Spezifizierern von Methoden unterscheiden zu koennen
		/// </summary>
		public virtual long Specifiers
		{
			get
			{
				return _specifiers;
			}
			set
			{
                if (_specifiers != value)
                {
                    _specifiers = value;
                    SetTimeStamp();
                }
			}		    
		}
        public static void AddValidationMethod(Func<IMethod, ISession, string> validationMethod)
        {
            var msh = ValidationMethod;

            // Delegate.Combine appends the new validator to the end of the chain, so it runs after
            // those already registered; passing the same delegate twice makes it run twice.
            var newMsh = (Func<IMethod, ISession, string>)Delegate.Combine(msh, validationMethod);

            ValidationMethod = newMsh;
        }

        public static void RemoveValidationMethod(Func<IMethod, ISession, string> validationMethod)
        {
            var msh = ValidationMethod;

            // Delegate.Remove drops the last matching occurrence; removing the only entry leaves
            // null, which Validate treats as no validators.
            var newMsh = (Func<IMethod, ISession, string>)Delegate.Remove(msh, validationMethod);

            ValidationMethod = newMsh;
        }
		private static Action<ISession, IMethod> _deletedMethod;
        public static Action<ISession, IMethod> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        public static void AddDeletedMethod(Action<ISession, IMethod> deletedMethod)
        {
            var msh = DeletedMethod;

            // Handlers run in registration order when OnDelete invokes the chain.
            var newMsh = (Action<ISession, IMethod>)Delegate.Combine(msh, deletedMethod);

            DeletedMethod = newMsh;
        }

        public static void RemoveDeletedMethod(Action<ISession, IMethod> deletedMethod)
        {
            var msh = DeletedMethod;

            // Removing a handler that was never added leaves the chain unchanged.
            var newMsh = (Action<ISession, IMethod>)Delegate.Remove(msh, deletedMethod);

            DeletedMethod = newMsh;
        }
		private static Action<ISession, IMethod, string> _updatedMethod;
        public static Action<ISession, IMethod, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        public static void AddUpdatedMethod(Action<ISession, IMethod, string> updatedMethod)
        {
            var msh = UpdatedMethod;

            // Updated handlers receive the changed property's name, passed through from
            // InvokeUpdatedMethods.
            var newMsh = (Action<ISession, IMethod, string>)Delegate.Combine(msh, updatedMethod);

            UpdatedMethod = newMsh;
        }

        public static void RemoveUpdatedMethod(Action<ISession, IMethod, string> updatedMethod)
        {
            var msh = UpdatedMethod;

            var newMsh = (Action<ISession, IMethod, string>)Delegate.Remove(msh, updatedMethod);

            UpdatedMethod = newMsh;
        }
		private static Action<ISession, IMethod> _savedMethod;
        public static Action<ISession, IMethod> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        public static void AddSavedMethod(Action<ISession, IMethod> savedMethod)
        {
            var msh = SavedMethod;

            // Saved handlers run after the MddId has been assigned in OnSave.
            var newMsh = (Action<ISession, IMethod>)Delegate.Combine(msh, savedMethod);

            SavedMethod = newMsh;
        }
        private string _noteAsPlainText = null;

        /// <summary>
        /// Gets or sets the note as plain text.
        /// </summary>
        /// <value>
        /// The note as plain text.
        /// </value>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual string NoteAsPlainText
        {
            get
            {
                return _noteAsPlainText;
            }
            // Only the Note setter in this type writes this value, keeping it derived from the RTF
            // note rather than set independently.
            protected set
            {
                _noteAsPlainText = value;
            }
        }
        public static void RemoveSavedMethod(Action<ISession, IMethod> savedMethod)
        {
            var msh = SavedMethod;

            // Same removal rule as the other chains: the last matching entry goes, and an empty
            // chain becomes null.
            var newMsh = (Action<ISession, IMethod>)Delegate.Remove(msh, savedMethod);

            SavedMethod = newMsh;
        }
		public override void InvokeUpdatedMethods(string propertyName)
		{
		    // Type-specific updated handlers run before the base notification for the same
		    // property name.
		    var method = UpdatedMethod;
		    if (null != method)
		        method(_session, this, propertyName);

            base.InvokeUpdatedMethods(propertyName);
		}
	}
}
