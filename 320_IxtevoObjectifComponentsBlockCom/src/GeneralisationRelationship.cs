/*
 * Wraps one dependency entity of the domain model as a generalisation relationship and reads and
 * writes every value through the wrapped entity, which is held in Instance together with the
 * session it came from. Related elements are reached through three single links on that entity:
 * the owner, the server element and the client element. Each typed accessor returns a wrapper only
 * when the linked element's subtype name equals the expected class's full name. The invalid flag
 * and the description are stored as name-keyed property records on the entity. Static delegate
 * lists, shared by all instances, hold validation, update, save, delete and lifecycle callbacks,
 * and the overridden hooks pass this wrapper and its session to them.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

    /// <summary>
    /// The attribute ties this wrapper to the dependency entity type. Both constructors throw when
    /// the session is null, so every instance holds a session. Instance is assigned only in the
    /// constructors and never replaced afterwards, so a wrapper keeps speaking for the entity it
    /// was built with.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainDependency))]
    public class GeneralisationRelationship : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// This session is handed to every callback and to each wrapper built for a related
        /// element, so wrappers reached through this one share its session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The wrapped entity. Every property without its own storage reads and writes straight
        /// through to it, so a change made here shows up wherever that entity is read.
        /// </summary>
        public IDomainDependency Instance { get; private set; }

        /// <summary>
        /// Returns the wrapped entity itself as an object, for framework code that works with the
        /// raw entity rather than the wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// This and the next two lifecycle flags come directly from the wrapped entity with no null
        /// check, so they need Instance to be set.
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

        /// <summary>
        /// The database identifier of the domain element. 
        /// Application shall not rely on this identifier, because it can change during the live cycle of the element.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Falls back to 0 when no entity is wrapped, so callers get a number rather than
                // an exception; 0 therefore cannot tell an unsaved element apart from a missing
                // one.
                if (Instance != null)
                {
                    return Instance.Id;
                }
                return 0;
            }
        }
        
        /// <summary>
        /// The version number of the domain element. The version is increased with every update of domain element.
        /// Version can be used to determine, if the element has been changed by another user in meanwhile.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (Instance != null)
                {
                    // Uses the same 0 fallback as Id when there is no entity.
                    return Instance.Version;
                }
                return 0;
            }
        }

        /// <summary>
        /// Runs every registered validator in registration order against this wrapper and joins
        /// their messages into one string; with no validator registered the result is an empty
        /// string. A line break is only put in front of a message when the text collected so far is
        /// non-empty, so leading empty messages leave no blank lines but empty messages after the
        /// first non-empty one do.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // GetInvocationList splits the combined delegate into its single validators so
                // that each message can be collected; calling the multicast delegate directly
                // would only return the last validator's result.
                foreach (Func<RiaSession, GeneralisationRelationship, string> i in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, GeneralisationRelationship, string>>())
                {
                    // Trace: validators returning "", "A" and "B" give "" then "A" then "A",
                    // newline, "B"; validators returning "A", "" and "B" give "A", then "A" plus
                    // newline, then "A", newline, newline, "B", which has a blank line in the
                    // middle.
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + i(RiaSession, this);
                }
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Backing field shared by every GeneralisationRelationship instance; null means no
        /// validator is registered, and Validate then returns an empty string.
        /// </summary>
        private static Func<RiaSession, GeneralisationRelationship, string> _validationMethod = null;
        /// <summary>
        /// Readable by anyone, but the setter is private, so the list only changes through
        /// AddValidationMethod and RemoveValidationMethod.
        /// </summary>
        public static Func<RiaSession, GeneralisationRelationship, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange stores the new delegate reference atomically, so a reader
                // sees either the old list or the new one and never a partly written reference.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }


        /// <summary>
        /// The name of the Element that doesn't have to be unique to the Model.
        /// </summary>
        [DomainElementInstanceProperty]
        public String Name
        {
            get
            {
                // Passes straight through to the entity with no null check, unlike Id and Version,
                // which guard against a missing entity.
                return Instance.Name;
            }
            set
            {
                Instance.Name = value;

            }
        }



        /// <summary>
        /// The StereoType that is applied on the Element.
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
                // Assigns whatever is given, null included, directly to the entity; no
                // notification is raised here, unlike the property-record setters further down.
                Instance.StereoType = value;
            }
        }

        /// <summary>
        /// All Properties of the Element.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                // Returns the entity's collection unchanged. The read-only type allows no direct
                // additions, so changes go through AddItemToAllProperties and
                // RemoveItemFromAllProperties.
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Adds the specified item to the list relationship "Element.AllProperties". 
        /// </summary>
        /// <param name="item"> item to add.</param>
        public void AddItemToAllProperties(IProperty item)
        {
            // Forwards to the entity, so how null or duplicate items are handled is decided there,
            // and no update callback is raised by this wrapper.
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removed the specified item from the list relationship "Element.AllProperties". 
        /// </summary>
        /// <param name="item"> item to remove.</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }




        /// <summary>
        /// Wraps an existing entity. Both arguments are checked before any property is assigned, so
        /// a failed call leaves no half-initialised wrapper behind.
        /// </summary>
        public GeneralisationRelationship(RiaSession session, IDomainDependency instance)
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
            // The stored entity is what the session's unproxy step returns for the argument, not
            // necessarily the argument object itself, so later comparisons should use Instance.
            this.Instance = session.UnproxyEntity<IDomainDependency>(instance);
        }


        /// <summary>
        /// Creates a new, unsaved entity for a fresh relationship instead of wrapping one already
        /// loaded.
        /// </summary>
        public GeneralisationRelationship(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            this.RiaSession = session;
            this.Instance = new IDomainDependency();
            // The typed accessors in this class find related entities by comparing their subtype
            // name with a wrapper class's full name. This constructor sets the same kind of marker
            // on the new entity, so the string must stay equal to this class's full name for such
            // a lookup to match it.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship";
        }

        /// <summary>
        /// Returns the list of Generalisationrelationshiplinks
        /// The element of this list is from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink.
        /// </summary>
        [Subsets(typeof(IElement), "DiagramElements","Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink> GeneralisationRelationshipLinks
        {
            // Builds a new list on every read, so adding or removing items on the returned list
            // does not change the model, and each call creates fresh link wrappers rather than
            // reusing earlier ones.
            get
            {
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink> result = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink>();
                // Without an entity an empty list is returned rather than null, so callers can
                // iterate the result without checking it.
                if (this.Instance == null)
                {
                    return result;
                }
                // Only diagram edges whose subtype name matches the link class name exactly are
                // taken, since string equality here is ordinal and case-sensitive. Other diagram
                // elements, including edges of other kinds, are skipped, and the order follows
                // DiagramElements.
                foreach (IAbstractDiagramEdge childAsDependency in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))
                {
                     result.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink(this.RiaSession, childAsDependency));
                }
                return result;
            }
        }


        /// <summary>
        /// Returns the parent of the Block from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block ParentBlock
        {
            // Reads the single owner link and wraps it only when its subtype name is exactly the
            // block class name. An owner of any other kind gives null, not an exception, so null
            // means either there is no owner or the owner is of another type.
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                IDomainElement parent = Instance.GetParentAs<IDomainElement>();
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block(this.RiaSession, parent);
                }
                return null;
            }
            // All five Parent properties write the same owner link. Setting one replaces an owner
            // set through another, and setting any of them to null clears the owner whatever its
            // type: with a signal as owner, ParentBlock = null leaves ParentSignal returning null.
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else
                {
                    // Writes only when the link actually differs, so assigning the current owner
                    // again leaves the entity untouched. The value's subtype is not checked here;
                    // its Instance is linked directly.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the parent of the BlockValueType from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType ParentBlockValueType
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Same owner lookup as ParentBlock, accepting only an owner whose subtype name is
                // the block value type class name.
                IDomainElement parent = Instance.GetParentAs<IDomainElement>();
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType(this.RiaSession, parent);
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    // Clears the shared owner link, which also makes the other Parent properties
                    // return null.
                    Instance.Parent = null;
                }
                else
                {
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the parent of the BlockInterface from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface ParentBlockInterface
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Owner lookup for the block interface class; an owner of another subtype still
                // gives null here.
                IDomainElement parent = Instance.GetParentAs<IDomainElement>();
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface(this.RiaSession, parent);
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else
                {
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the parent of the FlowSpecification from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification ParentFlowSpecification
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Owner lookup restricted to the flow specification class name.
                IDomainElement parent = Instance.GetParentAs<IDomainElement>();
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification(this.RiaSession, parent);
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else
                {
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the parent of the Signal from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal ParentSignal
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Owner lookup restricted to the signal class name; this is the last of the five
                // owner accessors.
                IDomainElement parent = Instance.GetParentAs<IDomainElement>();
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal(this.RiaSession, parent);
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else
                {
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the serverelement of the Supersubtyperelationship from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block SuperBlock
        {
            // Reads the server-element link instead of the owner and wraps it only when its
            // subtype name is the block class name; any other subtype gives null.
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                IDomainElement serverElement = Instance.GetServerElementAs<IDomainElement>();
                if (serverElement != null && serverElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block(this.RiaSession, serverElement);
                }
                return null;
            }
            // The five Super properties and SuperGeneralisationSet all write the same
            // server-element link, so setting one replaces a value set through another, and null
            // from any of them clears the link.
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else
                {
                    // Skips the write when the server element already equals the value's Instance,
                    // so reassigning the same element changes nothing on the entity.
                    if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
                    {
                        Instance.ServerElement = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the serverelement of the Supersubtyperelationship from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType SuperBlockValueType
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Server-element lookup for the block value type class name.
                IDomainElement serverElement = Instance.GetServerElementAs<IDomainElement>();
                if (serverElement != null && serverElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType(this.RiaSession, serverElement);
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else
                {
                    if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
                    {
                        Instance.ServerElement = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the serverelement of the Supersubtyperelationship from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface SuperBlockInterface
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Server-element lookup for the block interface class name.
                IDomainElement serverElement = Instance.GetServerElementAs<IDomainElement>();
                if (serverElement != null && serverElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface(this.RiaSession, serverElement);
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else
                {
                    if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
                    {
                        Instance.ServerElement = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the serverelement of the Supersubtyperelationship from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification SuperFlowSpecification
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Server-element lookup for the flow specification class name.
                IDomainElement serverElement = Instance.GetServerElementAs<IDomainElement>();
                if (serverElement != null && serverElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification(this.RiaSession, serverElement);
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else
                {
                    if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
                    {
                        Instance.ServerElement = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the serverelement of the Supersubtyperelationship from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal SuperSignal
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Server-element lookup for the signal class name.
                IDomainElement serverElement = Instance.GetServerElementAs<IDomainElement>();
                if (serverElement != null && serverElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal(this.RiaSession, serverElement);
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else
                {
                    if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
                    {
                        Instance.ServerElement = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the clientelement of the Subsupertyperelationship from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block SubBlock
        {
            // Reads the client-element link, the third single link on the entity, and wraps it
            // only when its subtype name is the block class name.
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                IDomainElement clientElement = Instance.GetClientElementAs<IDomainElement>();
                if (clientElement != null && clientElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block(this.RiaSession, clientElement);
                }
                return null;
            }
            // The five Sub properties share the client-element link. It is independent of the
            // server element, so a relationship can have one Super and one Sub element at the same
            // time.
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.ClientElement = null;
                }
                else
                {
                    // Writes only on change, following the same rule as the owner and
                    // server-element setters.
                    if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
                    {
                        Instance.ClientElement = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the clientelement of the Subsupertyperelationship from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType SubBlockValueType
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Client-element lookup for the block value type class name.
                IDomainElement clientElement = Instance.GetClientElementAs<IDomainElement>();
                if (clientElement != null && clientElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType(this.RiaSession, clientElement);
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.ClientElement = null;
                }
                else
                {
                    if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
                    {
                        Instance.ClientElement = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the clientelement of the Subsupertyperelationship from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface SubBlockInterface
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Client-element lookup for the block interface class name.
                IDomainElement clientElement = Instance.GetClientElementAs<IDomainElement>();
                if (clientElement != null && clientElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface(this.RiaSession, clientElement);
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.ClientElement = null;
                }
                else
                {
                    if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
                    {
                        Instance.ClientElement = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the clientelement of the Subsupertyperelationship from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification SubFlowSpecification
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Client-element lookup for the flow specification class name.
                IDomainElement clientElement = Instance.GetClientElementAs<IDomainElement>();
                if (clientElement != null && clientElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification(this.RiaSession, clientElement);
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.ClientElement = null;
                }
                else
                {
                    if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
                    {
                        Instance.ClientElement = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the clientelement of the Subsupertyperelationship from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal SubSignal
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Client-element lookup for the signal class name.
                IDomainElement clientElement = Instance.GetClientElementAs<IDomainElement>();
                if (clientElement != null && clientElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal(this.RiaSession, clientElement);
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.ClientElement = null;
                }
                else
                {
                    if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
                    {
                        Instance.ClientElement = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the serverelement of the Supersubtyperelationship from type Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet SuperGeneralisationSet
        {
            // Also reads the server-element link, so while it points at a generalisation set,
            // SuperBlock, SuperBlockValueType, SuperBlockInterface, SuperFlowSpecification and
            // SuperSignal all return null, and the reverse holds as well.
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                IDomainElement serverElement = Instance.GetServerElementAs<IDomainElement>();
                if (serverElement != null && serverElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet(this.RiaSession, serverElement);
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else
                {
                    if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
                    {
                        Instance.ServerElement = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Stored as a name-keyed property record on the entity rather than as an entity field. The
        /// getter returns false when no record is named exactly "IsInvalid" or when its value is
        /// unset.
        /// </summary>
        [DomainElementProperty]
        public bool IsInvalid
        {
            get
            {
                bool result = false;
                // FirstOrDefault takes the first record with that name; if duplicates exist, both
                // getter and setter ignore the later ones.
                IDomainDependencyProperty foundProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "IsInvalid"); 
                if (foundProperty != null)
                {
                    if (foundProperty.ValueAsBool != null)
                    {
                        result = foundProperty.ValueAsBool.Value;
                    }
                }
                return result;
            }
            set
            {
                var foundProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "IsInvalid"); 
                // When no record exists, one is created and linked to the entity, and notification
                // fires even if the value written is false, which the getter already returned. For
                // example, on a fresh relationship, IsInvalid = false still raises
                // EntityUpdated("IsInvalid") and calls Touch.
                if (foundProperty == null)
                {
                    foundProperty = new IDomainDependencyProperty();
                    foundProperty.PropertyName = "IsInvalid";
                    // The new record is tied to the entity only through this back link; the code
                    // here does not add it to DomainDependencyProperties.
                    foundProperty.DomainDependency = Instance;
                    foundProperty.ValueAsBool = value;
                    // Update callbacks receive the property name first, and then the entity's
                    // Touch is called; the same order is used in the branch below.
                    this.EntityUpdated("IsInvalid");
                    Instance.Touch();
                }
                else
                {
                    // ValueAsBool is nullable, so a record whose value is unset compares as
                    // different from both true and false. Setting false on such a record therefore
                    // writes the value and notifies, whereas setting false when false is already
                    // stored does nothing.
                    if (foundProperty.ValueAsBool != value)
                    {
                        foundProperty.ValueAsBool = value;
                        this.EntityUpdated("IsInvalid");
                        Instance.Touch();
                    }
                }
                
            }
        }

        /// <summary>
        /// Texts or comments
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public String Description
        {
            get
            {
                string result = "";
                // Looks up the first record named "Description", the same key the setter and
                // DescriptionAsPlainText use, so the three must be renamed together.
                IDomainDependencyProperty foundProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description"); 
                if (foundProperty != null)
                {
                    // A missing record or null text both give an empty string, so this getter
                    // never returns null.
                    if (foundProperty.ValueAsRtf != null)
                    {
                        result = foundProperty.ValueAsRtf;
                    }
                }
                return result;
            }
            set
            {
                var foundProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description"); 
                // The first assignment creates the record and always notifies, even when the text
                // equals the empty string the getter already returned.
                if (foundProperty == null)
                {
                    foundProperty = new IDomainDependencyProperty();
                    foundProperty.PropertyName = "Description";
                    foundProperty.DomainDependency = Instance;
                    foundProperty.ValueAsRtf = value;
                    this.EntityUpdated("Description");
                    Instance.Touch();
                }
                else
                {
                    // String inequality compares text by value, so assigning identical text raises
                    // nothing. Assigning null over a stored "" counts as a change: it stores null
                    // and notifies, and the getter still returns "".
                    if (foundProperty.ValueAsRtf != value)
                    {
                        foundProperty.ValueAsRtf = value;
                        this.EntityUpdated("Description");
                        Instance.Touch();
                    }
                }
                
            }
        }

       /// <summary>
       /// Calls every registered update callback in registration order with this wrapper and the
       /// property name. With none registered nothing happens, and if one callback throws, the
       /// later ones are not reached.
       /// </summary>
       public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Shared by all instances; stays null until AddUpdatedMethod is first called.
        /// </summary>
        private static Action<RiaSession, GeneralisationRelationship, string> _updatedMethod = null;
        public static Action<RiaSession, GeneralisationRelationship, string> UpdatedMethod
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
        
        /// <summary>
        /// Passes this wrapper to every registered delete callback; without registrations the call
        /// does nothing.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Static delete callback list, written only through AddDeletedMethod and
        /// RemoveDeletedMethod.
        /// </summary>
        private static Action<RiaSession, GeneralisationRelationship> _deletedMethod = null;
        public static Action<RiaSession, GeneralisationRelationship> DeletedMethod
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

        /// <summary>
        /// Delegate.Combine appends the validator to the shared list. Adding null leaves the list
        /// as it is, and adding the same delegate twice makes it run twice, so its message appears
        /// twice in Validate.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, GeneralisationRelationship, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, GeneralisationRelationship, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last occurrence of the given delegate. Removing the only one
        /// sets the list back to null, and removing one that was never added leaves the list
        /// unchanged.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, GeneralisationRelationship, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, GeneralisationRelationship, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Registers an update callback for every instance; EntityUpdated and InvokeUpdatedMethods
        /// both call it.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, GeneralisationRelationship, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, GeneralisationRelationship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Follows the same removal rules as RemoveValidationMethod: only the last matching
        /// occurrence is dropped.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, GeneralisationRelationship, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, GeneralisationRelationship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs every registered save callback with this wrapper and its session; with none
        /// registered the call does nothing.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Static save callback list, shared by all instances and null until the first
        /// registration.
        /// </summary>
        private static Action<RiaSession, GeneralisationRelationship> _savedMethod = null;
        public static Action<RiaSession, GeneralisationRelationship> SavedMethod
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

        /// <summary>
        /// Appends to the shared save callbacks, so a registration affects every
        /// GeneralisationRelationship, not only one instance.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, GeneralisationRelationship> savedMethod)
        {
            SavedMethod = (Action<RiaSession, GeneralisationRelationship>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removing the last registered save callback returns the list to null, and EntitySaved
        /// then does nothing.
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, GeneralisationRelationship> savedMethod)
        {
            SavedMethod = (Action<RiaSession, GeneralisationRelationship>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Appends a delete callback, which EntityDeleted invokes in registration order.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, GeneralisationRelationship> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, GeneralisationRelationship>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes one registration of the given delete callback using the same last-occurrence
        /// rule.
        /// </summary>
        public static void RemoveDeletedMethod(Action<RiaSession, GeneralisationRelationship> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, GeneralisationRelationship>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Static lifecycle callback list, written atomically through the private setter below.
        /// </summary>
        private static Action<RiaSession, GeneralisationRelationship> _entityLifecycleUpdatedMethod = null;
        public static Action<RiaSession, GeneralisationRelationship> EntityLifecycleUpdatedMethod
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

        /// <summary>
        /// Appends a lifecycle callback; a duplicate registration runs twice.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GeneralisationRelationship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, GeneralisationRelationship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Drops the last registration of the given lifecycle callback, or leaves the list
        /// unchanged if it is not registered.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GeneralisationRelationship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, GeneralisationRelationship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Passes this wrapper to every lifecycle callback; unlike EntityUpdated, no property name
        /// is given.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Reaches the same update callbacks as EntityUpdated, using a null-conditional call
        /// instead of an explicit check, so both overrides have the same effect for this class.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        /// <summary>
        /// Returns the Description record's value through the extension helper. Unlike Description,
        /// it returns null only when no entity is wrapped, and it reads the entity held at the
        /// moment of the call.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string DescriptionAsPlainText
        {
            get
            {
                IDomainDependency instance = Instance;
                if (instance == null)
                {
                    return null;
                }
                return IDomainDependencyExtension.GetDomainPropertyValueAsPlainText(instance, "Description");
            }
        }
    }
}
