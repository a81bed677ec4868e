/*
 * Wraps an IAbstractSharedEdgePart entity so that it can be handled as a package-import shared
 * part bound to one RiaSession. Every property and method reads or writes the wrapped Instance.
 * Navigation getters build new wrappers around related entities, keeping only those whose
 * SubtypeName string matches the target wrapper class. Lifecycle callbacks from the base class run
 * handler chains kept in static delegates, so all instances share them. Handlers are registered
 * through the static Add and Remove methods, and they run only when the matching callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
    [DomainEntityWrapperAttribute(
        typeof(IAbstractSharedEdgePart))]
    public class PackageImportSharedPart
        : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// The session is kept so that every wrapper this class builds for related entities is
        /// bound to the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Only the constructors assign this, so the wrapped entity never changes for the lifetime
        /// of the wrapper.
        /// </summary>
        public IAbstractSharedEdgePart Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Unlike Id and Version, these three flags have no null guard and read straight from
        /// Instance.
        /// </summary>
        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        [DomainElementInstanceProperty]
        public long Id
        {
            // If Instance were null, this would report 0 instead of throwing, and Version below
            // behaves the same way.
            get { return Instance != null ? Instance.Id : 0; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }

        /// <summary>
        /// Wraps an existing entity. Both arguments are checked first, so a null entity or session
        /// fails here rather than on a later property access.
        /// </summary>
        public PackageImportSharedPart(RiaSession session, IAbstractSharedEdgePart instance)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            
            RiaSession = session;
            // What is stored is the value returned by EntityService.UnproxyEntity, not necessarily
            // the argument object itself.
            Instance = EntityService.UnproxyEntity<IAbstractSharedEdgePart>(session, instance);
        }

        /// <summary>
        /// Creates the wrapper together with a new entity rather than wrapping an existing one.
        /// </summary>
        public PackageImportSharedPart(RiaSession session)
        {
            if (session == null) throw new ArgumentNullException("session");
            
            RiaSession = session;
            Instance = new IAbstractSharedEdgePart();
            // The subtype string is set to the one that the navigation getters filter on. A part
            // created here is therefore recognised as this wrapper type when it is reached through
            // a related entity.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart";
        }

        /// <summary>
        /// Wraps the related previous shared part, but only when its SubtypeName is this class's
        /// string.
        /// </summary>
        [SubsetsAttribute(typeof(IAbstractUniqueEdgePart), "PreviousSharedPart", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart")]
        public virtual PackageImportSharedPart PreviousImportSharedPart
        {
            get
            {
                if (Instance == null) return null;
		        var domainEntity = Instance.PreviousSharedPart;
                if (domainEntity == null)
                     return null;

                var result = domainEntity;
		
                if (result == null)
                    result = EntityService.QueryEntity<IAbstractSharedEdgePart>(RiaSession, domainEntity.Id);
                
                // The subtype check means a previous part of another subtype gives null, the same
                // result as having no previous part at all.
                return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart") ? new PackageImportSharedPart(RiaSession, result) : null;
            }
            // Setting null clears the link. Any other value stores that wrapper's Instance.
            set
            {
                if (Instance == null) return;
                
                if (value == null)
                {
                    Instance.PreviousSharedPart = null;
                }
                else
                {
                    // The write happens only when the current link is null or is not Equal to the
                    // new entity, so assigning the same entity again does not touch the property.
                    if (Instance.PreviousSharedPart == null || !Instance.PreviousSharedPart.Equals(value.Instance))
                        Instance.PreviousSharedPart = value.Instance;
                }
            }
        }

        /// <summary>
        /// Exposes the MultiEdge entity as a PackageImportLink. It gives null when MultiEdge is
        /// empty or its SubtypeName names a different class.
        /// </summary>
        [SubsetsAttribute(typeof(IAbstractSharedEdgePart), "MultiEdge", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink")]
        public virtual PackageImportLink PackageImportLink
        {
            get
            {
                if (Instance == null) return null;
		        var domainEntity = Instance.MultiEdge;
                if (domainEntity == null)
                     return null;

                var result = domainEntity;
		
                if (result == null)
                    result = EntityService.QueryEntity<IAbstractDiagramEdge>(RiaSession, domainEntity.Id);
                
                return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink") ? new PackageImportLink(RiaSession, result) : null;
            }
            // Follows the same rules as the PreviousImportSharedPart setter: null clears
            // MultiEdge, and an Equal entity is not reassigned.
            set
            {
                if (Instance == null) return;
                
                if (value == null)
                {
                    Instance.MultiEdge = null;
                }
                else
                {
                    if (Instance.MultiEdge == null || !Instance.MultiEdge.Equals(value.Instance))
                        Instance.MultiEdge = value.Instance;
                }
            }
        }

        /// <summary>
        /// Read-only view of FollowingSharedParts, with each matching entity wrapped as a
        /// PackageImportSharedPart.
        /// </summary>
        [SubsetsAttribute(typeof(IAbstractSharedEdgePart), "FollowingSharedParts", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart")]
        public virtual IList<PackageImportSharedPart> FollowingImportSharedParts
        {
            get
            {
                // A new list is built on every read, so adding to or removing from it has no
                // effect on the entity's collection.
                IList<PackageImportSharedPart> result = new List<PackageImportSharedPart>();
                if (Instance == null) return result;
                var entityList = Instance.FollowingSharedParts;
                // OfType drops entries of other types, and the SubtypeName filter drops parts of
                // other subtypes. For example, three following parts of which one has another
                // subtype produce a list of two.
                foreach (var e in entityList.OfType<IAbstractSharedEdgePart>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart"))
                    result.Add(new PackageImportSharedPart(RiaSession, e));
                return result;
            }
        }

        /// <summary>
        /// Works like FollowingImportSharedParts, but wraps entries of UniqueParts that carry the
        /// PackageImportUniquePart subtype string.
        /// </summary>
        [SubsetsAttribute(typeof(IAbstractSharedEdgePart), "UniqueParts", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportUniquePart")]
        public virtual IList<PackageImportUniquePart> UniqueImportParts
        {
            get
            {
                IList<PackageImportUniquePart> result = new List<PackageImportUniquePart>();
                if (Instance == null) return result;
                var entityList = Instance.UniqueParts;
                foreach (var e in entityList.OfType<IAbstractUniqueEdgePart>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportUniquePart"))
                    result.Add(new PackageImportUniquePart(RiaSession, e));
                return result;
            }
        }

        /// <summary>
        /// Name, StereoType and AllProperties forward to Instance with no null check or added
        /// logic.
        /// </summary>
        [DomainElementInstanceProperty]
	    public string Name
	    {
	        get
	        {
	            return Instance.Name; 
	        }      
	        set
	        {
                Instance.Name = value;
	        }
	    }

	    [SubsetsAttribute(typeof(IElement), "StereoType")]
	    public IStereoType StereoType
	    {
	        get
	        {
	            return Instance.StereoType; 
	        }      
	        set
	        {
                Instance.StereoType = value;
	        }
	    }

		[SubsetsAttribute(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Changes to AllProperties go through these forwarding methods, because the collection
        /// itself is exposed read-only.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Runs every registered validator in registration order and joins their messages. With no
        /// validators it returns an empty string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // GetInvocationList is used so that each validator's message is collected.
                // Invoking the combined delegate directly would return only the last validator's
                // result.
                foreach (Func<RiaSession, PackageImportSharedPart, String> entry in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PackageImportSharedPart, String>>())
				{
				    // The messages are joined with a line break between them.
				    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + entry(RiaSession, this);
				}
                return result;
            }
            return string.Empty;
        }

		/// <summary>
		/// The validator chain is static, so it applies to every PackageImportSharedPart in every
		/// session. The private setter means it can only change through AddValidationMethod and
		/// RemoveValidationMethod.
		/// </summary>
		public static Func<RiaSession, PackageImportSharedPart, String> ValidationMethod
        {
			get { return _validationMethod; }
			
			private set
            {
				// The new chain reference is stored with Interlocked.Exchange, which makes the
				// assignment itself atomic.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}			
		}
		
		/// <summary>
		/// Passes the name of the changed property to every registered update handler.
		/// </summary>
		public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }        
		}
		
		public static Action<RiaSession, PackageImportSharedPart, String> UpdatedMethod
        {
			get { return _updatedMethod; }
			
			private set
            {
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}			
		}
		
		/// <summary>
		/// Runs when the base class reports that the entity was deleted. It does nothing when no
		/// handler is registered.
		/// </summary>
		public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }        
		}
		
		public static Action<RiaSession, PackageImportSharedPart> DeletedMethod
        {
			get { return _deletedMethod; }
			
			private set
            {
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}			
		}

        /// <summary>
        /// Delegate.Combine with a null chain returns the added delegate alone, so the first
        /// registration needs no special case.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, PackageImportSharedPart, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, PackageImportSharedPart, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove takes out the last matching occurrence. Removing the only handler leaves
        /// the chain null, and the callback methods then skip it.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, PackageImportSharedPart, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, PackageImportSharedPart, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(Action<RiaSession, PackageImportSharedPart, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, PackageImportSharedPart, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, PackageImportSharedPart, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, PackageImportSharedPart, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
		
		/// <summary>
		/// Runs when the base class reports that the entity was saved. It does nothing when no
		/// handler is registered.
		/// </summary>
		public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }        
		}
		
		public static Action<RiaSession, PackageImportSharedPart> SavedMethod
        {
			get { return _savedMethod; }
			
			private set
            {
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}			
		}

        public static void AddSavedMethod(Action<RiaSession, PackageImportSharedPart> savedMethod)
        {
            SavedMethod = (Action<RiaSession, PackageImportSharedPart>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, PackageImportSharedPart> savedMethod)
        {
            SavedMethod = (Action<RiaSession, PackageImportSharedPart>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, PackageImportSharedPart> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, PackageImportSharedPart>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, PackageImportSharedPart> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, PackageImportSharedPart>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// A fourth static handler chain, kept and registered in the same way as the save and
        /// delete chains.
        /// </summary>
        public static Action<RiaSession, PackageImportSharedPart> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }

            private set
            {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PackageImportSharedPart> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageImportSharedPart>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PackageImportSharedPart> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageImportSharedPart>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Called by the base class when the entity's lifecycle state changes. It runs the
        /// lifecycle handlers with this wrapper and its session.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Runs the same UpdatedMethod chain as EntityUpdated, using the null-conditional operator
        /// instead of an explicit check.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        /// <summary>
        /// These fields back the static properties above. They start out null, meaning no handlers
        /// are registered.
        /// </summary>
        private static Func<RiaSession, PackageImportSharedPart, string> _validationMethod;
        private static Action<RiaSession, PackageImportSharedPart, string> _updatedMethod;
        private static Action<RiaSession, PackageImportSharedPart> _deletedMethod;
        private static Action<RiaSession, PackageImportSharedPart> _savedMethod;
        private static Action<RiaSession, PackageImportSharedPart> _entityLifecycleUpdatedMethod;
    }
}
