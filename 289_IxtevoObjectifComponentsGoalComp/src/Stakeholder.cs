using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using System.Collections.ObjectModel;

#pragma warning disable S101
#pragma warning disable S103

#pragma warning disable S107
#pragma warning disable S112

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{

    /// <summary>
    /// Typed view over an IDomainElement whose SubtypeName marks it as a stakeholder. Every
    /// property reads from or writes to the wrapped Instance, so two wrappers around the same
    /// element see each other's changes. All callback hooks are static, so one registration applies
    /// to every Stakeholder in every RiaSession.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainElement))]
    [AllowedCopyMoveAction(CopyMoveAction.Link, false)]
    public class Stakeholder : AbstractDomainEntityWrapper
    {
        public const string FullName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";

        /// <summary>
        /// These delegate fields are static and shared across all instances and sessions. A method
        /// attached once stays attached until it is removed explicitly, even after the wrappers
        /// that needed it are gone.
        /// </summary>
        private static Func<RiaSession, Stakeholder, string> _validationMethod;
        private static Action<RiaSession, Stakeholder, string> _updatedMethod;
        private static Action<RiaSession, Stakeholder> _deletedMethod;
        private static Action<RiaSession, Stakeholder> _savedMethod;
        private static Action<RiaSession, Stakeholder> _entityLifecycleUpdatedMethod;

        #region Standard properties

        /// <summary>
        /// Standard <see cref="Ixtevo.RiaFramework.RiaServices.RiaSession"/>
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement"/> wrapped by this instance.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        /// <summary>
        /// Returns <see cref="Instance"/> as object. This method is used for persisting and restoring an
        /// <see cref="AbstractDomainEntityWrapper"/> subtype instance.
        /// </summary>
        /// <returns>An object containing all necessary data for restoring an instance of this type.</returns>
        public override object GetInstance()
        {
            // The element itself is returned, not a copy, so persisting and restoring go through
            // the same object the properties modify.
            return Instance;
        }

        /// <summary>
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.IsEntityTransient"/>
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                // The as cast changes nothing because Instance is already typed IDomainElement. A
                // null Instance throws here, unlike Id and Version, which fall back to 0.
                return Instance.IsEntityTransient;
            }
        }

        /// <summary>
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.IsEntityPersistent"/>
        /// </summary>
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        /// <summary>
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.IsEntityDeleted"/>
        /// </summary>
        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Id"/>
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Id
        {
            get
            {
                // Returns 0 when Instance is null. Both constructors set Instance, so this
                // fallback applies only if UnproxyEntity returns null.
                return Instance != null ? Instance.Id : 0;
            }
        }

        /// <summary>
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Version"/>
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Version
        {
            get
            {
                // Returns 0 when Instance is null, on the same terms as Id.
                return Instance != null ? Instance.Version : 0;
            }
        }

        /// <summary>
        /// <see cref="AbstractDomainEntityWrapper.Validate"/>
        /// </summary>
        public override string Validate()
        {
            // With no validators attached, the result is always the empty string.
            if (ValidationMethod != null)
            {
                var results = string.Empty;
                // Each validator is invoked separately through GetInvocationList. Invoking the
                // multicast Func directly would run them all but return only the last result.
                foreach (Func<RiaSession, Stakeholder, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, Stakeholder, string>>())
                {
                    // String concatenation treats a null result as empty, so a validator that
                    // returns null adds no text.
                    results += (string.IsNullOrEmpty(results) ? "" : Environment.NewLine) + method(RiaSession, this);
                }
                return results;
            }
            return string.Empty;
        }

        /// <summary>
        /// The mutable component for <see cref="Validate"/>. This method is invoked, when the method
        /// <see cref="Validate"/> is called for an instance of this class. See <see cref="AddValidationMethod"/> and
        /// <see cref="RemoveValidationMethod"/> for details.
        /// </summary>
        public static Func<RiaSession, Stakeholder, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange publishes the new delegate chain in a single atomic
                // reference write. A concurrent reader sees either the old chain or the new one,
                // never a partial one.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        #endregion

        #region Generated properties


        /// <summary>
        /// Corresponds to <see cref="DomainElement"/>.<see cref="IDomainElement.Name"/>
        /// </summary>
        /// 
        [DomainElementInstanceProperty()]
        public string Name
        {
            get
            {
                // Pass-through with no change detection. Unlike the domain properties below,
                // assigning Name never triggers UpdatedMethod or Touch from this class.
                return Instance.Name;
            }
            set
            {
                Instance.Name = value;
            }
        }

        /// <summary>
        /// Corresponds to <see cref="IElement"/>.<see cref="IElement.StereoType"/>
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get
            {
                return Instance.StereoType;
            }
            set
            {
                // Direct write to the element. No updated callback is raised here.
                Instance.StereoType = value;
            }
        }

        /// <summary>
        /// Corresponds to <see cref="IElement"/>.<see cref="IElement.AllProperties"/>
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                // Read-only view supplied by the element. Change it through the Add and Remove
                // methods, not through this collection.
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Add an element to <see cref="IElement"/>.<see cref="IElement.AllProperties"/> to element collection.
        /// </summary>
        /// <param name="item">The element that is to be added to the element collection.</param>
        public void AddItemToAllProperties(IProperty item)
        {
            // Delegates to the element. Duplicate and null handling are decided there, not here.
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Remove an element from <see cref="IElement"/>.<see cref="IElement.AllProperties"/> to element collection.
        /// </summary>
        /// <param name="item">The element that is to be removed from the element collection.</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }


        #endregion


        /// <summary>
        /// A nullable action, which is invoked when a property is updated in this instance. See <see cref="AddUpdatedMethod"/> and
        /// <see cref="RemoveUpdatedMethod"/> for details.
        /// </summary>
        public static Action<RiaSession, Stakeholder, string> UpdatedMethod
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

        /// <summary>
        /// A nullable action, which is invoked after this instance was deleted. See <see cref="AddDeletedMethod"/> and
        /// <see cref="RemoveDeletedMethod"/> for details.
        /// </summary>
        public static Action<RiaSession, Stakeholder> DeletedMethod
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

        #region Generated constructors

        /// <summary>
        /// Normal constructor.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/> for this instance.</param>
        /// <param name="instance">The <see cref="IDomainElement"/> to wrap.</param>
        public Stakeholder(RiaSession session, IDomainElement instance)
        {
            // Both checks run before any field is set, so a failed construction never leaves a
            // half-initialised wrapper behind.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            RiaSession = session;
            // Instance holds whatever UnproxyEntity returns for this session, which is not
            // necessarily the object that was passed in. Id, Version, the state flags and all
            // properties are read from that stored result.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// Normal constructor.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/> for this instance.</param>
        public Stakeholder(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            RiaSession = session;
            // A wrapper made this way owns a brand-new element. Id, Version and the state flags
            // then reflect an element that has not gone through the session yet.
            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
            // Relation getters elsewhere in this class pick elements by comparing SubtypeName with
            // a full wrapper type name. Keep this literal identical to this class's full name, or
            // a new element will not be matched as a Stakeholder by code that follows that
            // convention.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";
        }

        #endregion

        #region Domain properties
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Content
        {
            get
            {
                string result = "";
                // The first property whose name matches exactly is used. A missing property and a
                // null stored value both read as "", so this getter never returns null and cannot
                // tell an unset value from an empty one.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
                // No stored property yet. A new one is created, named, bound to Instance through
                // DomainElement, and given the value. Callbacks and Touch fire even when the value
                // is null or empty, because there is nothing to compare against.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "Content";
                    property.DomainElement = Instance;
                    property.ValueAsRtf = value;
                    // The callback runs after the value is assigned, so handlers see the new
                    // state.
                    EntityUpdated("Content");
                    Instance.Touch();
                }
                else
                {
                    // String != compares content ordinally. Writing an unchanged value raises no
                    // callback and no Touch, so repeated writes are cheap and silent.
                    if (property.ValueAsRtf != value)
                    {
                        property.ValueAsRtf = value;
                        EntityUpdated("Content");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Reasons
        {
            get
            {
                string result = "";
                // Same rules as Content: the first match by name wins, and missing or null reads
                // as "".
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Reasons");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Reasons");
                // Creation path. It always raises "Reasons" and touches the element, whatever the
                // value.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "Reasons";
                    property.DomainElement = Instance;
                    property.ValueAsRtf = value;
                    EntityUpdated("Reasons");
                    Instance.Touch();
                }
                else
                {
                    // Only a real content change raises the callback and touches the element.
                    if (property.ValueAsRtf != value)
                    {
                        property.ValueAsRtf = value;
                        EntityUpdated("Reasons");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string FieldOfKnowledge
        {
            get
            {
                string result = "";
                // The lookup key must match the literal used in the setter and in
                // FieldOfKnowledgeAsPlainText. Otherwise reads and writes land on different stored
                // properties.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FieldOfKnowledge");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FieldOfKnowledge");
                // Creation path. It always raises "FieldOfKnowledge" and touches the element.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "FieldOfKnowledge";
                    property.DomainElement = Instance;
                    property.ValueAsRtf = value;
                    EntityUpdated("FieldOfKnowledge");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsRtf != value)
                    {
                        property.ValueAsRtf = value;
                        EntityUpdated("FieldOfKnowledge");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Involvement
        {
            get
            {
                string result = "";
                // Missing or null reads as "". The stored text is RTF, as declared by
                // LargeTextFormat.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Involvement");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Involvement");
                // Creation path. It always raises "Involvement" and touches the element.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "Involvement";
                    property.DomainElement = Instance;
                    property.ValueAsRtf = value;
                    EntityUpdated("Involvement");
                    Instance.Touch();
                }
                else
                {
                    // An unchanged value raises no callback and no Touch.
                    if (property.ValueAsRtf != value)
                    {
                        property.ValueAsRtf = value;
                        EntityUpdated("Involvement");
                        Instance.Touch();
                    }
                }
            }
        }
        #endregion
        #region Related to StakeholderNode
        /// <summary>
        /// The third Subsets argument names the subtype this list is filtered to, and it must match
        /// the SubtypeName literal in the Where clause below.
        /// </summary>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode")]
        public virtual IList<StakeholderNode> StakeholderNodes
        {
            get
            {
                // A new list and new wrappers are built on every read. Adding to or removing from
                // the returned list does not change the model, and repeated reads return different
                // wrapper objects.
                IList<StakeholderNode> result = new List<StakeholderNode>();

                if (Instance == null)
                {
                    return result;
                }

                // OfType drops diagram elements that are not nodes. Nodes of any other subtype are
                // skipped.
                foreach (var relatedInstance in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode"))
                {
                    result.Add(new StakeholderNode(RiaSession, relatedInstance));
                }

                return result;
            }
        }
        #endregion
        #region Related to Package
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "Owner")]
        public virtual IPackage Package
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // Reads the same Parent that ParentAsPattern reads, seen as a package.
                return Instance.GetParentAs<IPackage>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Null clears the parent whatever it was before. Package and ParentAsPattern share
                // this single Parent, so assigning through either replaces the other.
                if (value == (null))
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }
        #endregion
        #region Related to Relationship_2_2
        /// <summary>
        /// Built from Dependencies. OutgoingOwnsRelationships uses Servers with the same subtype,
        /// so the two lists hold different ends of the relationship.
        /// </summary>
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship")]
        public virtual IList<OwnsRelationship> OwnsRelationships
        {
            get
            {
                // A fresh list of fresh wrappers is built on each read. Edits to it are not
                // written back.
                IList<OwnsRelationship> result = new List<OwnsRelationship>();

                if (Instance == null)
                {
                    return result;
                }

                // Only dependencies whose SubtypeName equals the OwnsRelationship type name are
                // wrapped. Other dependency kinds are skipped.
                foreach (var relatedInstance in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship"))
                {
                    result.Add(new OwnsRelationship(RiaSession, relatedInstance));
                }

                return result;
            }
        }
        #endregion
        #region Related to Relationship
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship")]
        public virtual IList<OwnsRelationship> OutgoingOwnsRelationships
        {
            get
            {
                IList<OwnsRelationship> result = new List<OwnsRelationship>();

                if (Instance == null)
                {
                    return result;
                }

                // Same subtype as OwnsRelationships, but drawn from Servers instead of
                // Dependencies.
                foreach (var relatedInstance in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship"))
                {
                    result.Add(new OwnsRelationship(RiaSession, relatedInstance));
                }

                return result;
            }
        }
        #endregion
        #region Domain properties
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        public string Department
        {
            get
            {
                string result = "";
                // Plain-string property: ValueAsString is used, not ValueAsRtf. Missing or null
                // reads as "".
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Department");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Department");
                // Creation path. It always raises "Department" and touches the element.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "Department";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("Department");
                    Instance.Touch();
                }
                else
                {
                    // An unchanged value raises no callback and no Touch.
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("Department");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        public string Street
        {
            get
            {
                string result = "";
                // Missing or null reads as "".
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Street");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Street");
                // Creation path. It always raises "Street" and touches the element.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "Street";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("Street");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("Street");
                        Instance.Touch();
                    }
                }
            }
        }
        #endregion
        #region Related to Relationship_0_2
        /// <summary>
        /// Drawn from Servers. ChildStakeholderReqInterestRelationships uses Dependencies with the
        /// same subtype.
        /// </summary>
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship")]
        public virtual IList<StakeholderReqInterestRelationship> StakeholderReqInterestRelationship
        {
            get
            {
                // Rebuilt on every read. Edits to the list are not written back.
                IList<StakeholderReqInterestRelationship> result = new List<StakeholderReqInterestRelationship>();

                if (Instance == null)
                {
                    return result;
                }

                foreach (var relatedInstance in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship"))
                {
                    result.Add(new StakeholderReqInterestRelationship(RiaSession, relatedInstance));
                }

                return result;
            }
        }
        #endregion
        #region Related to Relationship_2
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship")]
        public virtual IList<StakeholderReqInterestRelationship> ChildStakeholderReqInterestRelationships
        {
            get
            {
                IList<StakeholderReqInterestRelationship> result = new List<StakeholderReqInterestRelationship>();

                if (Instance == null)
                {
                    return result;
                }

                // Same subtype as StakeholderReqInterestRelationship, but taken from Dependencies.
                foreach (var relatedInstance in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship"))
                {
                    result.Add(new StakeholderReqInterestRelationship(RiaSession, relatedInstance));
                }

                return result;
            }
        }
        #endregion
        #region Domain properties
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public string Identifier
        {
            get
            {
                string result = "";
                // QueryAccessRestriction limits this property to search in queries. Reading and
                // writing through the wrapper are unaffected.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                // Creation path. It always raises "Identifier" and touches the element.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "Identifier";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("Identifier");
                    Instance.Touch();
                }
                else
                {
                    // An unchanged value raises no callback and no Touch.
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("Identifier");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        public string City
        {
            get
            {
                string result = "";
                // Missing or null reads as "".
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "City");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "City");
                // Creation path. It always raises "City" and touches the element.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "City";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("City");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("City");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        public string AdditionalAddress
        {
            get
            {
                string result = "";
                // Missing or null reads as "".
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AdditionalAddress");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AdditionalAddress");
                // Creation path. It always raises "AdditionalAddress" and touches the element.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "AdditionalAddress";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("AdditionalAddress");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("AdditionalAddress");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        public string Phone
        {
            get
            {
                string result = "";
                // Missing or null reads as "". The value is stored as free text, with no format
                // check in this class.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Phone");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Phone");
                // Creation path. It always raises "Phone" and touches the element.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "Phone";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("Phone");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("Phone");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        public string Fax
        {
            get
            {
                string result = "";
                // Missing or null reads as "".
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Fax");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Fax");
                // Creation path. It always raises "Fax" and touches the element.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "Fax";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("Fax");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("Fax");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        [LinkFormat("EMail")]
        public string Mail
        {
            get
            {
                string result = "";
                // LinkFormat marks the value for display as a mail link. The stored value is not
                // checked here.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Mail");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Mail");
                // Creation path. It always raises "Mail" and touches the element.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "Mail";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("Mail");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("Mail");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        public string Availability
        {
            get
            {
                string result = "";
                // Missing or null reads as "".
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Availability");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Availability");
                // Creation path. It always raises "Availability" and touches the element.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "Availability";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("Availability");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("Availability");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        public string ZipCode
        {
            get
            {
                string result = "";
                // Stored as a string, so leading zeros and letters are kept as written.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ZipCode");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ZipCode");
                // Creation path. It always raises "ZipCode" and touches the element.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "ZipCode";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("ZipCode");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("ZipCode");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Corresponds to <see cref="DomainProperty"/> (bound to <see cref="DomainElement"/>).
        /// <summary>
        [DomainElementProperty()]
        public string Country
        {
            get
            {
                string result = "";
                // Missing or null reads as "".
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Country");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // Find or create property object
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Country");
                // Creation path. It always raises "Country" and touches the element.
                if (property == null)
                {
                    // Create new property
                    property = new IDomainElementProperty();
                    property.PropertyName = "Country";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("Country");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("Country");
                        Instance.Touch();
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Invokes <see cref="UpdatedMethod"/> for a property of this instance that was updated.
        /// </summary>
        /// <param name="propertyName">The name of the updated property.</param>
        public override void EntityUpdated(string propertyName)
        {
            // Called by the setters after the new value is stored and before Instance.Touch(). If
            // a callback throws, the value stays changed but Touch is skipped for that write.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Invokes <see cref="DeletedMethod"/> for this instance.
        /// </summary>
        public override void EntityDeleted()
        {
            // Runs only when the caller reports a deletion. Nothing in this class calls it.
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Adds a method that is invoked before <see cref="Validate"/> returns. If multiple
        /// methods are attached, each of them is invoked and their results are concatenated.
        ///
        /// This method is static and the delegate is called on all instances.
        /// </summary>
        /// <param name="validationMethod">Delegate, which should be invoked when
        /// <see cref="Validate"/> is called.</param>
        public static void AddValidationMethod(Func<RiaSession, Stakeholder, string> validationMethod)
        {
            // Delegate.Combine with a null current value just returns the new delegate, so the
            // first registration needs no special case. Adding the same delegate twice makes it
            // run twice.
            ValidationMethod = (Func<RiaSession, Stakeholder, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Remove a method that is attached to this instance by <see cref="AddValidationMethod"/>.
        ///
        /// This method is static and the delegate is called on all instances.
        /// </summary>
        /// <param name="validationMethod">The method to detach from <see cref="ValidationMethod"/>.</param>
        public static void RemoveValidationMethod(Func<RiaSession, Stakeholder, string> validationMethod)
        {
            // Delegate.Remove takes out the last matching occurrence only. Removing a delegate
            // that was never attached leaves the chain unchanged, and removing the last one sets
            // the property back to null.
            ValidationMethod = (Func<RiaSession, Stakeholder, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Attaches a method that is invoked when a property is updated in this instance.
        /// If multiple methods are attached, they are invoked in the order of attachment.
        ///
        /// This method is static and the delegate is called on all instances.
        /// </summary>
        /// <param name="updatedMethod">The method to attach. The arguments for the invocation
        /// are the <see cref="RiaSession"/>, this entity wrapper <see cref="Stakeholder"/>,
        /// and the name of the updated property.</param>
        public static void AddUpdatedMethod(Action<RiaSession, Stakeholder, string> updatedMethod)
        {
            // Updated callbacks run synchronously inside every property setter, in the order they
            // were attached, and they receive the property name string passed to EntityUpdated.
            UpdatedMethod = (Action<RiaSession, Stakeholder, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Remove a method that is attached to this instance by <see cref="AddUpdatedMethod"/>.
        ///
        /// This method is static and the delegate is called on all instances.
        /// </summary>
        /// <param name="updatedMethod">The method to detach from <see cref="UpdatedMethod"/>.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, Stakeholder, string> updatedMethod)
        {
            // Same Delegate.Remove rules as for validators: one occurrence is removed per call,
            // and the last occurrence goes first.
            UpdatedMethod = (Action<RiaSession, Stakeholder, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Invokes <see cref="SavedMethod"/> for this instance.
        /// </summary>
        public override void EntitySaved()
        {
            // Runs only when the caller reports a save. Nothing in this class calls it.
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// A nullable action, which is invoked after this instance was saved. See <see cref="AddSavedMethod"/> and
        /// <see cref="RemoveSavedMethod"/> for details.
        /// </summary>
        public static Action<RiaSession, Stakeholder> SavedMethod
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

        /// <summary>
        /// Attaches a method that is invoked after this instance is saved.
        /// If multiple methods are attached, they are invoked in the order of attachment.
        ///
        /// This method is static and the delegate is called on all instances.
        /// </summary>
        /// <param name="savedMethod">The method to attach. The arguments for the invocation
        /// will be the <see cref="RiaSession"/> and this entity wrapper <see cref="Stakeholder"/>.</param>
        public static void AddSavedMethod(Action<RiaSession, Stakeholder> savedMethod)
        {
            // Save callbacks get the session and wrapper but no property name, because they
            // concern the whole instance.
            SavedMethod = (Action<RiaSession, Stakeholder>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Remove a method that is attached to this instance by <see cref="AddSavedMethod"/>.
        ///
        /// This method is static and the delegate is called on all instances.
        /// </summary>
        /// <param name="savedMethod">The method to detach from <see cref="SavedMethod"/>.</param>
        public static void RemoveSavedMethod(Action<RiaSession, Stakeholder> savedMethod)
        {
            SavedMethod = (Action<RiaSession, Stakeholder>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Attaches a method that is invoked when this instance is deleted.
        /// If multiple methods are attached, they are invoked in least recently attached first order.
        ///
        /// This method is static and the delegate is called on all instances.
        /// </summary>
        /// <param name="deletedMethod">The method to attach. The argument for the invocation
        /// is the <see cref="RiaSession"/> of this entity wrapper <see cref="Stakeholder"/>.</param>
        public static void AddDeletedMethod(Action<RiaSession, Stakeholder> deletedMethod)
        {
            // Deletion callbacks run in attachment order. The wrapper passed to them may refer to
            // an element that is already marked deleted.
            DeletedMethod = (Action<RiaSession, Stakeholder>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Remove a method that is attached to this instance by <see cref="AddDeletedMethod"/>.
        ///
        /// This method is static and the delegate is called on all instances.
        /// </summary>
        /// <param name="deletedMethod">The method to detach from <see cref="DeletedMethod"/>.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, Stakeholder> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, Stakeholder>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #region Related to Pattern
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "Owner")]
        public virtual Pattern ParentAsPattern
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // Shares Parent with Package, so a pattern parent and a package parent cannot both
                // be set.
                return Instance.GetParentAs<Pattern>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Null clears Parent even when it currently holds a package.
                if (value == (null))
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }

        /// <summary>
        /// A nullable action, which is invoked when this instance, or one of it relations, are
        /// added or deleted. See <see cref="AddEntityLifecycleUpdatedMethod"/> and <see cref="RemoveEntityLifecycleUpdatedMethod"/>
        /// for details.
        /// </summary>
        public static Action<RiaSession, Stakeholder> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        /// <summary>
        /// Attaches a method that is invoked when this instance, or one of the relations, are
        /// added or deleted. If multiple methods are attached, they are invoked in least recently attached first order.
        ///
        /// This method is static and the delegate is called on all instances.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method to attach. The argument for the invocation
        /// is the <see cref="RiaSession"/> of this entity wrapper <see cref="Stakeholder"/>.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, Stakeholder> entityLifecycleUpdatedMethod)
        {
            // Lifecycle callbacks are shared statically like the others and run in attachment
            // order.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, Stakeholder>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Remove a method that is attached to this instance by <see cref="AddEntityLifecycleUpdatedMethod"/>.
        ///
        /// This method is static and the delegate is called on all instances.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method to detach from <see cref="EntityLifecycleUpdatedMethod"/>.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, Stakeholder> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, Stakeholder>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Invokes <see cref="EntityLifecycleUpdatedMethod"/> for this instance.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // Runs only when the caller reports a lifecycle change. Nothing in this class calls
            // it.
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        #endregion
        #region Related to CorrelationRship

        /// <summary>
        /// Built from Dependencies. The next two lists use Servers and Clients with the same
        /// subtype, so together they cover the element's different roles in
        /// StakeholderCorrelationRship.
        /// </summary>
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship")]
        public virtual IList<StakeholderCorrelationRship> ChildCorrelationToStakeholderRships
        {
            get
            {
                IList<StakeholderCorrelationRship> result = new List<StakeholderCorrelationRship>();

                if (Instance == null)
                {
                    return result;
                }

                // Only correlation dependencies are wrapped. A new wrapper is created on each
                // read.
                foreach (var relatedInstance in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship"))
                {
                    result.Add(new StakeholderCorrelationRship(RiaSession, relatedInstance));
                }

                return result;
            }
        }

        #endregion
        #region Related to CorrelationRship

        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship")]
        public virtual IList<StakeholderCorrelationRship> CorrelationToStakeholderRships
        {
            get
            {
                IList<StakeholderCorrelationRship> result = new List<StakeholderCorrelationRship>();

                if (Instance == null)
                {
                    return result;
                }

                // Built from Servers, with the same subtype filter as the Dependencies list above.
                foreach (var relatedInstance in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship"))
                {
                    result.Add(new StakeholderCorrelationRship(RiaSession, relatedInstance));
                }

                return result;
            }
        }

        #endregion
        #region Related to CorrelationRship

        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship")]
        public virtual IList<StakeholderCorrelationRship> CorrelationFromStakeholderRships
        {
            get
            {
                IList<StakeholderCorrelationRship> result = new List<StakeholderCorrelationRship>();

                if (Instance == null)
                {
                    return result;
                }

                // Built from Clients, with the same subtype filter as the two lists above.
                foreach (var relatedInstance in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship"))
                {
                    result.Add(new StakeholderCorrelationRship(RiaSession, relatedInstance));
                }

                return result;
            }
        }

        #endregion
        /// <summary>
        /// Invokes the same chain as EntityUpdated. The two differ only in how the null check is
        /// written.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        #region Query accessor properties
        /// <summary>
        /// Convenience query accessor property for accessing the plain value of the DomainElementProperty 'Content'.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string ContentAsPlainText
        {
            get
            {
                // Returns null only when Instance is null. The RTF-to-plain conversion is done by
                // the element, and this property allows sorting and search in queries.
                return Instance?.GetDomainPropertyValueAsPlainText("Content");
            }
        }
        /// <summary>
        /// Convenience query accessor property for accessing the plain value of the DomainElementProperty 'Reasons'.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string ReasonsAsPlainText
        {
            get
            {
                // The name literal must stay identical to the one used by the Reasons property.
                return Instance?.GetDomainPropertyValueAsPlainText("Reasons");
            }
        }
        /// <summary>
        /// Convenience query accessor property for accessing the plain value of the DomainElementProperty 'FieldOfKnowledge'.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string FieldOfKnowledgeAsPlainText
        {
            get
            {
                // The name literal must stay identical to the one used by the FieldOfKnowledge
                // property.
                return Instance?.GetDomainPropertyValueAsPlainText("FieldOfKnowledge");
            }
        }
        /// <summary>
        /// Convenience query accessor property for accessing the plain value of the DomainElementProperty 'Involvement'.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string InvolvementAsPlainText
        {
            get
            {
                // The name literal must stay identical to the one used by the Involvement
                // property.
                return Instance?.GetDomainPropertyValueAsPlainText("Involvement");
            }
        }
        #endregion
    }
}
