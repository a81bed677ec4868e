/*
 * Wraps an IDomainDependency entity as a query command item. It forwards the entity's state, name,
 * stereotype, properties and relations, and stores extra values such as the command type name as
 * named property rows attached to the dependency. The validate, updated, saved, deleted and
 * lifecycle-updated hooks dispatch to static delegate chains. Other code adds handlers to these
 * chains or removes them, and the chains are shared by every instance of the class. Each handler
 * receives the session held by the wrapper. The named-property setters store a value, then call
 * EntityUpdated and then Touch on the instance. The relation properties map onto the dependency's
 * parent, client, server and referenced-element slots, and some of those slots are shared by two
 * properties.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.QueryComponent
{
    namespace QueryEntityWrappers
    {
        /// <summary>
        /// Both constructors reject a null session, and Instance is assigned only there, so the
        /// members that read Instance without a null check rely on construction having succeeded.
        /// </summary>
        [DomainEntityWrapper(typeof(IDomainDependency))]
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public class QueryCommandItem : AbstractDomainEntityWrapper
        {
            /// <summary>
            /// Set once by a constructor and passed as the first argument to every handler invoked
            /// from the hook methods below.
            /// </summary>
            protected RiaSession RiaSession { get; private set; }

            public IDomainDependency Instance { get; private set; }

            public override object GetInstance()
            {
                return Instance;
            }

            /// <summary>
            /// These three state flags forward straight to the wrapped entity and, unlike Id and
            /// Version, have no null check of their own.
            /// </summary>
            public override bool IsEntityTransient
            {
                get
                {
                    return Instance.IsEntityTransient;
                }
            }

            public override bool IsEntityPersistent
            {
                get
                {
                    return Instance.IsEntityPersistent;
                }
            }

            public override bool IsEntityDeleted
            {
                get
                {
                    return Instance.IsEntityDeleted;
                }
            }

            [DomainElementInstanceProperty]
            public long Id
            {
                get
                {
                    // Returns 0 rather than throwing when no instance is attached.
                    return Instance == null ? 0 : Instance.Id;
                }
            }

            [DomainElementInstanceProperty]
            public long Version
            {
                get
                {
                    return Instance == null ? 0 : Instance.Version;
                }
            }

            /// <summary>
            /// Each validator is called separately through the invocation list because invoking a
            /// multicast Func directly would keep only the last return value. For example,
            /// validators returning "A" then "B" give "A" + newline + "B". If the first returns ""
            /// and the second "A", the result is just "A", because the separator is added only once
            /// some text has already been collected. With no validators registered, the result is
            /// an empty string.
            /// </summary>
            public override string Validate()
            {
                if (ValidationMethod != null)
                {
                    string messages = string.Empty;
                    foreach (var method in ValidationMethod.GetInvocationList())
                    {
                        messages += (string.IsNullOrEmpty(messages) ? "" : Environment.NewLine) + ((Func<RiaSession, QueryCommandItem, string>)method)(RiaSession, this);
                    }
                    return messages;
                }
                return string.Empty;
            }

            /// <summary>
            /// Static, so a validator registered once applies to every QueryCommandItem in the
            /// process, not to a single instance.
            /// </summary>
            private static Func<RiaSession, QueryCommandItem, string> _validationMethod;

            public static Func<RiaSession, QueryCommandItem, string> ValidationMethod
            {
                get
                {
                    return _validationMethod;
                }
                private set
                {
					// The exchange makes the field store atomic. Readers see either the old chain
					// or the new one, never a partial value.
					System.Threading.Interlocked.Exchange(ref _validationMethod, value);
                }
            }

            public static void AddValidationMethod(Func<RiaSession, QueryCommandItem, string> validationMethod)
            {
                // Delegate.Combine with a null current chain returns the added delegate itself.
                // Adding the same delegate twice makes it run twice.
                ValidationMethod = (Func<RiaSession, QueryCommandItem, string>)Delegate.Combine(ValidationMethod, validationMethod);
            }

            public static void RemoveValidationMethod(Func<RiaSession, QueryCommandItem, string> validationMethod)
            {
                // Delegate.Remove drops the last matching occurrence. Removing the only entry
                // leaves null, which Validate treats as having no validators.
                ValidationMethod = (Func<RiaSession, QueryCommandItem, string>)Delegate.Remove(ValidationMethod, validationMethod);
            }

            /// <summary>
            /// Called by the named-property setters below with the property's name after the new
            /// value is stored, so handlers that read the property see the updated value.
            /// </summary>
            public override void EntityUpdated(string propertyName)
            {
                if (UpdatedMethod != null)
                {
                    // A multicast Action runs its handlers in the order they were added. If one
                    // throws, the later ones are not run and the exception reaches the caller of
                    // EntityUpdated.
                    UpdatedMethod(RiaSession, this, propertyName);
                }
            }

            /// <summary>
            /// Shared static chain of change handlers, managed only through AddUpdatedMethod and
            /// RemoveUpdatedMethod because the setter is private.
            /// </summary>
            private static Action<RiaSession, QueryCommandItem, string> _updatedMethod;

            public static Action<RiaSession, QueryCommandItem, string> UpdatedMethod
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

            public static void AddUpdatedMethod(Action<RiaSession, QueryCommandItem, string> updatedMethod)
            {
                UpdatedMethod = (Action<RiaSession, QueryCommandItem, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
            }

            public static void RemoveUpdatedMethod(Action<RiaSession, QueryCommandItem, string> updatedMethod)
            {
                UpdatedMethod = (Action<RiaSession, QueryCommandItem, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
            }

            /// <summary>
            /// Runs every registered saved handler with this wrapper's session. Nothing happens
            /// when the chain is empty.
            /// </summary>
            public override void EntitySaved()
            {
                if (SavedMethod != null)
                {
                    SavedMethod(RiaSession, this);
                }
            }

            private static Action<RiaSession, QueryCommandItem> _savedMethod;

            public static Action<RiaSession, QueryCommandItem> SavedMethod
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

            public static void AddSavedMethod(Action<RiaSession, QueryCommandItem> savedMethod)
            {
                SavedMethod = (Action<RiaSession, QueryCommandItem>)Delegate.Combine(SavedMethod, savedMethod);
            }

            public static void RemoveSavedMethod(Action<RiaSession, QueryCommandItem> savedMethod)
            {
                SavedMethod = (Action<RiaSession, QueryCommandItem>)Delegate.Remove(SavedMethod, savedMethod);
            }

            /// <summary>
            /// Runs every registered deleted handler. The chain is static, so handlers must use the
            /// passed wrapper to tell instances apart.
            /// </summary>
            public override void EntityDeleted()
            {
                if (DeletedMethod != null)
                {
                    DeletedMethod(RiaSession, this);
                }
            }

            private static Action<RiaSession, QueryCommandItem> _deletedMethod;

            public static Action<RiaSession, QueryCommandItem> DeletedMethod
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

            public static void AddDeletedMethod(Action<RiaSession, QueryCommandItem> deletedMethod)
            {
                DeletedMethod = (Action<RiaSession, QueryCommandItem>)Delegate.Combine(DeletedMethod, deletedMethod);
            }

            public static void RemoveDeletedMethod(Action<RiaSession, QueryCommandItem> deletedMethod)
            {
                DeletedMethod = (Action<RiaSession, QueryCommandItem>)Delegate.Remove(DeletedMethod, deletedMethod);
            }

            /// <summary>
            /// Static chain for lifecycle notifications, kept separately from the save and delete
            /// chains.
            /// </summary>
            private static Action<RiaSession, QueryCommandItem> _entityLifecycleUpdatedMethod;   

            public static Action<RiaSession, QueryCommandItem> EntityLifecycleUpdatedMethod
            {
                get
                {
                    return _entityLifecycleUpdatedMethod;
                }
                private set
                {
					System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
                }
            }

            public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, QueryCommandItem> entityLifecycleUpdatedMethod)
            {
                EntityLifecycleUpdatedMethod = (Action<RiaSession, QueryCommandItem>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
            }

            public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, QueryCommandItem> entityLifecycleUpdatedMethod)
            {
                EntityLifecycleUpdatedMethod = (Action<RiaSession, QueryCommandItem>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
            }

            /// <summary>
            /// Same dispatch pattern as EntitySaved, using the lifecycle chain.
            /// </summary>
            public override void EntityLifecycleUpdated()
            {
                if (EntityLifecycleUpdatedMethod != null)
                {
                    EntityLifecycleUpdatedMethod(RiaSession, this);
                }
            }

            
          /// <summary>
          /// Writes straight through to the instance. Unlike the named-property setters below, it
          /// neither calls EntityUpdated nor Touch.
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

          [Subsets(typeof(IElement), "StereoType")]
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

          /// <summary>
          /// Read-only view of the instance's collection. Changes go through AddItemToAllProperties
          /// and RemoveItemFromAllProperties, which forward to the instance.
          /// </summary>
          [Subsets(typeof(IElement), "AllProperties")]
            public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
            {
                get
                {
                    return Instance.AllProperties;
                }
            }

            public void AddItemToAllProperties(IProperty item)
            {
				Instance.AddItemToAllProperties(item);
            }

			public void RemoveItemFromAllProperties(IProperty item)
            {
				Instance.RemoveItemFromAllProperties(item);
            }



            /// <summary>
            /// Creates a new dependency for this wrapper. The subtype string equals this class's
            /// full name, which marks the new dependency as this wrapper's subtype.
            /// </summary>
            public QueryCommandItem(RiaSession session)
            {
                if (session == null)
                {
                    throw new ArgumentNullException("session");
                }
                this.RiaSession = session;
                this.Instance = new IDomainDependency();
				this.Instance.SubtypeName = "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem";
            }

            /// <summary>
            /// Wraps an existing dependency. The stored Instance is whatever
            /// EntityService.UnproxyEntity returns for it, which may not be the same object that
            /// was passed in. SubtypeName is not set here.
            /// </summary>
            public QueryCommandItem(RiaSession session, IDomainDependency instance)
            {
                if (session == null)
                {
                    throw new ArgumentNullException("session");
                }
                if (instance == null)
                {
                    throw new ArgumentNullException("instance");
                }
                this.RiaSession = session;
                this.Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
            }



            /// <summary>
            /// Kept as a name/value row in DomainDependencyProperties rather than as a column. The
            /// first row whose PropertyName matches is used.
            /// </summary>
            [DomainElementProperty]
            [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
            public string CommandTypeFullName
            {
                get
                {
                    // A missing row and a null value both read as "", so callers cannot tell them
                    // apart.
                    string result = "";
                    var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "CommandTypeFullName");
                    if (prop != null && prop.ValueAsString != null)
                        result = prop.ValueAsString;
                    return result;
                }

                // If the row exists and the value is unchanged, nothing is notified. Setting "X"
                // twice fires EntityUpdated and Touch only the first time.
                set
                {
                    var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "CommandTypeFullName");
                    
                    if (prop != null)
                    {
                        if (prop.ValueAsString != value)
                        {
                            prop.ValueAsString = value;
						    EntityUpdated("CommandTypeFullName");
                            Instance.Touch();
                        }
                    }
                    else
                    {
                        // When no row exists, a new one is created even for a null or empty value,
                        // and that change is always notified. The row is tied to the dependency
                        // only through its DomainDependency reference.
                        prop = new IDomainDependencyProperty();
                        prop.PropertyName = "CommandTypeFullName";
                        prop.DomainDependency = Instance;
                        prop.ValueAsString = value;
						EntityUpdated("CommandTypeFullName");
                        Instance.Touch();
                    }
                }
            }

            /// <summary>
            /// Maps onto the dependency's ReferencedElement, read back through
            /// GetReferencedElementAs. Assigning null clears the reference.
            /// </summary>
            [Subsets(typeof(IElement), "ReferencedElement")]
            public virtual Form ReferencedForm
            {
                get
                {
                    if (Instance == null) return null;
                    return Instance.GetReferencedElementAs<Form>();
                }
                set
                {
                    if (Instance == null) return;
                    if (value == null)
                    {
                        Instance.ReferencedElement = null;
                    }
                    else
                    {
                        // Assignment is skipped when the new value equals the current one, so an
                        // unchanged reference is not written again. None of the relation setters
                        // call EntityUpdated or Touch.
                        if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value))
                        {
                            Instance.ReferencedElement = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Uses the same Parent slot as ParentHierarchicalQuery, so assigning either one
            /// replaces whatever the other had set.
            /// </summary>
            [Subsets(typeof(IElement), "Owner")]
            public virtual QueryInstance ParentQueryInstance
            {
                get
                {
                    if (Instance == null) return null;
                    return Instance.GetParentAs<QueryInstance>();
                }
                set
                {
                    if (Instance == null) return;
                    if (value == null)
                    {
                        Instance.Parent = null;
                    }
                    else
                    {
                        if (Instance.Parent == null || !Instance.Parent.Equals(value))
                        {
                            Instance.Parent = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Shares the ClientElement slot with the HierarchicalQuery property below, so only one
            /// of the two can hold a value at a time.
            /// </summary>
            [Subsets(typeof(IDependsRelationship), "ClientElement")]
            public virtual QueryInstance QueryInstance
            {
                get
                {
                    if (Instance == null) return null;
                    return Instance.GetClientElementAs<QueryInstance>();
                }
                set
                {
                    if (Instance == null) return;
                    if (value == null)
                    {
                        Instance.ClientElement = null;
                    }
                    else
                    {
                        if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value))
                        {
                            Instance.ClientElement = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Maps onto ServerElement and accepts any IElement. No narrower type is required here.
            /// </summary>
            [Subsets(typeof(IDependsRelationship), "ServerElement")]
            public virtual IElement CommandContextElement
            {
                get
                {
                    if (Instance == null) return null;
                    return Instance.GetServerElementAs<IElement>();
                }
                set
                {
                    if (Instance == null) return;
                    if (value == null)
                    {
                        Instance.ServerElement = null;
                    }
                    else
                    {
                        if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value))
                        {
                            Instance.ServerElement = value;
                        }
                    }
                }
            }
			
            /// <summary>
            /// Second typed view of the Parent slot, read through GetParentAs with
            /// HierarchicalQuery.
            /// </summary>
            [Subsets(typeof(IElement), "Owner")]
            public virtual HierarchicalQuery ParentHierarchicalQuery
            {
                get
                {
                    if (Instance == null) return null;
                    return Instance.GetParentAs<HierarchicalQuery>();
                }
                set
                {
                    if (Instance == null) return;
                    if (value == null)
                    {
                        Instance.Parent = null;
                    }
                    else
                    {
                        if (Instance.Parent == null || !Instance.Parent.Equals(value))
                        {
                            Instance.Parent = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Second typed view of the ClientElement slot, read through GetClientElementAs with
            /// HierarchicalQuery.
            /// </summary>
            [Subsets(typeof(IDependsRelationship), "ClientElement")]
            public virtual HierarchicalQuery HierarchicalQuery
            {
                get
                {
                    if (Instance == null) return null;
                    return Instance.GetClientElementAs<HierarchicalQuery>();
                }
                set
                {
                    if (Instance == null) return;
                    if (value == null)
                    {
                        Instance.ClientElement = null;
                    }
                    else
                    {
                        if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value))
                        {
                            Instance.ClientElement = value;
                        }
                    }
                }
            }

			
			/// <summary>
			/// Does the same dispatch as EntityUpdated. The null-conditional call reads the static
			/// chain once, so a handler removed concurrently cannot cause a null invocation between
			/// the check and the call.
			/// </summary>
			public override void InvokeUpdatedMethods(string propertyName)
			{
				UpdatedMethod?.Invoke(RiaSession, this, propertyName);
			}
			
            
            
            /// <summary>
            /// Stored the same way as CommandTypeFullName, in its own named row. Both the
            /// empty-string read and the notify-only-on-change write apply here too.
            /// </summary>
            [DomainElementProperty]
            public string StereotypeOfDynamicHierarchicalQuery
            {
                get
                {
                      string result = "";
                    var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "StereotypeOfDynamicHierarchicalQuery");
                    if (prop != null && prop.ValueAsString != null)
                        result = prop.ValueAsString;
                    return result;
                }

                set
                {
                    var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "StereotypeOfDynamicHierarchicalQuery");
                    
                    if (prop != null)
                    {
                        if (prop.ValueAsString != value)
                        {
                            prop.ValueAsString = value;
						    EntityUpdated("StereotypeOfDynamicHierarchicalQuery");
                            Instance.Touch();
                        }
                    }
                    else
                    {
                        prop = new IDomainDependencyProperty();
                        prop.PropertyName = "StereotypeOfDynamicHierarchicalQuery";
                        prop.DomainDependency = Instance;
                        prop.ValueAsString = value;
						EntityUpdated("StereotypeOfDynamicHierarchicalQuery");
                        Instance.Touch();
                    }
                }
            }
            
            
					/// <summary>
					/// Holds an entity reference rather than a string in a named row. The getter
					/// casts with "as", so a stored reference that is not a HierarchicalQuery reads
					/// as null.
					/// </summary>
					[DomainElementProperty(typeof(IDomainDependencyProperty))]
					public virtual HierarchicalQuery DynamicHierarchicalQuery
					{
						get
						{
						  if (Instance == null) return null;
							var prop = Instance.GetDomainProperty("DynamicHierarchicalQuery");
							var val = prop == null ? null : prop.ValueAsReference;
							var result = val == null ? null : val as HierarchicalQuery;
							return result;
						}
					
						set
						{
						  // The row is found through GetDomainProperty instead of the
						  // FirstOrDefault search used by the string properties.
						  if (Instance == null) return; var prop = Instance.GetDomainProperty("DynamicHierarchicalQuery");
						  var val = value;
					  
						  // For example, setting query Q when no row exists creates the row,
						  // stores Q, fires EntityUpdated and then Touch. Setting Q again returns
						  // early, and setting null afterwards removes the row.
						  if (val != null)
						  {
							  if (prop == null)
							  {
								  prop = new IDomainDependencyProperty();
								  prop.PropertyName = "DynamicHierarchicalQuery";
								  prop.DomainDependency = Instance;
							  }
							  else if (prop.ValueAsReference != null && prop.ValueAsReference.Equals(val))
							  {
								  // Returning here skips both the notification and Touch when the
								  // same reference is assigned again.
								  return;
							  }
					  
							  prop.ValueAsReference = val;
   							EntityUpdated("DynamicHierarchicalQuery");
							Instance.Touch();
						  }
						  else
						  {
							  // Clearing is notified only if a row existed. Setting null twice in
							  // a row notifies once.
							  if (prop != null)
							  {
								  // The row is removed instead of being kept with a null
								  // reference, so the getter then finds no row and returns null.
								  prop.Remove();
   								EntityUpdated("DynamicHierarchicalQuery");
								Instance.Touch();
							  }
						  }
						}
					}
        }
            }    
        }
