/*
 * Presents one requirements diagram revision (an IAbstractDiagramRevision) as a typed object,
 * exposing only getters. The constructor stores a session and the wrapped revision, and every
 * property reads from that revision on each access; nothing is cached. Child collections come from
 * ChildDiagramElements, DiagramElements, Clients or Servers. Each is filtered by runtime interface
 * (node, edge, region or dependency) and by an exact SubtypeName string, then wrapped. Types from
 * this component are built directly with the session, while others are created by type name
 * through EntityService.GetWrapperInstance. Owner-style properties return the related element when
 * it already has the wanted type, and otherwise query EntityService by Id and
 * ContextRevisionPointId.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    ///<summary>
    ///Revision object type of foundation domain entity wrapper RequirementsDiagram.
    ///</summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram))]
    public class RequirementsDiagramRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Set only by the constructor, which rejects null. The same session is passed to every
        /// wrapper built below and to every EntityService call, so derived objects resolve against
        /// the session that produced this revision.
        /// </summary>
        protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The wrapped revision that all properties read from. The private setter is assigned only
        /// in the constructor, after a null check, so code in this class can rely on it being
        /// present once construction succeeds.
        /// </summary>
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision Instance { get; private set; }

        /// <summary>
        /// Reports 0 instead of throwing when Instance is null, so callers that compare identifiers
        /// get a numeric value in every case.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                return Instance == null ? 0 : Instance.Id;
            }
        }

        /// <summary>
        /// Mirrors Id: the wrapped revision's Version, or 0 when Instance is null.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return Instance == null ? 0 : Instance.Version;
            }
        }

        /// <summary>
        /// Hands the raw IAbstractDiagramRevision to base-class or framework code that works on the
        /// untyped object instead of this wrapper.
        /// </summary>
        public override global::System.Object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Unlike Id and Version, this has no null guard and dereferences Instance directly,
        /// relying on the constructor's non-null check.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                return Instance.Name;
            }
        }

        /// <summary>
        /// The Subsets attribute maps this property onto the StereoType member of IElementRevision;
        /// the getter passes the wrapped value through unchanged.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
        {
            get
            {
                return Instance.StereoType;
            }
        }

        /// <summary>
        /// Returns the wrapped revision's own ReadOnlyCollection reference rather than a new list,
        /// so callers cannot add or remove entries through it.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Both arguments are required; a null session or instance throws ArgumentNullException
        /// naming the offending parameter before any state is stored.
        /// </summary>
        public RequirementsDiagramRevision(RiaSession session, IAbstractDiagramRevision instance)
        {
            if (session == null)
                throw new global::System.ArgumentNullException("session");

            if (instance == null)
                throw new global::System.ArgumentNullException("instance");

            // Assigned only after both checks pass, so a failed construction leaves no partially
            // initialised object visible to callers.
            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// Builds a fresh list of RequirementNodeRevision wrappers from ChildDiagramElements. An
        /// element is kept only if it implements IAbstractDiagramNodeRevision and its SubtypeName
        /// equals the full RequirementNode type name exactly. For example, three matching nodes
        /// plus one edge and one node of another subtype give a list of three.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision")]
        public virtual IList<RequirementNodeRevision> RequirementNodes
        {
            get
            {
	            // A new List is allocated on every read, so changes a caller makes to the returned
	            // list never reach the diagram revision, and two reads return distinct lists.
	            IList<RequirementNodeRevision> results = new List<RequirementNodeRevision>();
	
	            // Returns the empty list instead of throwing when there is no wrapped revision.
	            if (Instance == null)
	            {
		            return results;
	            }
				
					// OfType skips null entries and elements of other interfaces. String ==
					// compares ordinally and is case-sensitive, so a SubtypeName differing only in
					// letter case is excluded.
					foreach (var item in ((Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")))
					{
						// Each match gets a new wrapper carrying this object's session, so reading
						// the property twice yields different wrapper objects for the same node.
						results.Add(new RequirementNodeRevision(RiaSession, item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Same pattern as RequirementNodes, but it keeps IAbstractDiagramEdgeRevision children
        /// whose SubtypeName is the RequirementDerivedLink type name and wraps each one in a
        /// RequirementDerivedLinkRevision.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDerivedLinkRevision")]
        public virtual IList<RequirementDerivedLinkRevision> RequirementDerivedLinks
        {
            get
            {
	            IList<RequirementDerivedLinkRevision> results = new List<RequirementDerivedLinkRevision>();
	
	            if (Instance == null)
	            {
		            return results;
	            }
				
					foreach (var item in ((Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink")))
					{
						results.Add(new RequirementDerivedLinkRevision(RiaSession, item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Edge filter for refines links: keeps ChildDiagramElements that are
        /// IAbstractDiagramEdgeRevision with the RequirementRefinesLink subtype name and wraps them
        /// directly with the session.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRefinesLinkRevision")]
        public virtual IList<RequirementRefinesLinkRevision> RequirementRefinesLinks
        {
            get
            {
	            IList<RequirementRefinesLinkRevision> results = new List<RequirementRefinesLinkRevision>();
	
	            if (Instance == null)
	            {
		            return results;
	            }
				
					foreach (var item in ((Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink")))
					{
						results.Add(new RequirementRefinesLinkRevision(RiaSession, item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Edge filter for contains links, built the same way as the derived and refines link
        /// lists, with the RequirementContainsLink subtype name.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementContainsLinkRevision")]
        public virtual IList<RequirementContainsLinkRevision> RequirementContainsLinks
        {
            get
            {
	            IList<RequirementContainsLinkRevision> results = new List<RequirementContainsLinkRevision>();
	
	            if (Instance == null)
	            {
		            return results;
	            }
				
					foreach (var item in ((Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink")))
					{
						results.Add(new RequirementContainsLinkRevision(RiaSession, item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Resolves the owning package from Instance.Parent. A null parent gives null. A parent
        /// that already implements IPackageRevision is returned as is. Otherwise
        /// EntityService.QueryEntity looks it up by the parent's Id and ContextRevisionPointId, so
        /// the lookup targets the same revision point as the parent and not some other revision.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            get
            {
	            // The null-conditional stops a missing Instance from throwing here; both a null
	            // Instance and a null Parent lead to the early null return.
	            var element = Instance?.Parent;
	            if (element == null)
		            return null;
	            if (element is IPackageRevision instance)
		            return instance;
	            return EntityService.QueryEntity<IPackageRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Reads Instance.Clients instead of diagram elements. It keeps IDomainDependencyRevision
        /// entries whose SubtypeName is the RequirementsDiagramReference type name and wraps each
        /// in a RequirementsDiagramReferenceRevision.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Clients", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramReferenceRevision")]
        public virtual IList<RequirementsDiagramReferenceRevision> RequirementsDiagramReferences
        {
            get
            {
	            IList<RequirementsDiagramReferenceRevision> results = new List<RequirementsDiagramReferenceRevision>();
	
	            if (Instance == null)
	            {
		            return results;
	            }
				
					foreach (var item in ((Instance.Clients.OfType<IDomainDependencyRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramReference")))
					{
						results.Add(new RequirementsDiagramReferenceRevision(RiaSession, item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Wraps children belonging to another component. The filter compares against the wrapper
        /// type name, while the object built is named by its revision type name, passed as a string
        /// to EntityService.GetWrapperInstance. The result is typed only as IDomainEntityWrapper,
        /// so callers must cast to use members specific to the wrapped type.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ReqPackageDiagramNodes
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					// Unlike the directly wrapped lists, this form also tolerates a null
					// ChildDiagramElements collection. Either a null Instance or a null collection
					// gives an empty list.
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
					{
						// The session and the matching node go to the factory along with the
						// revision type name. What the factory returns is added unchanged.
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Same factory-based pattern, selecting nodes whose SubtypeName is the
        /// RequirementClassDiagramNode type name and creating wrappers named by the class
        /// component's revision type.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ReqClassDiagramNodes
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Same factory-based pattern for nodes with the RequirementUseCaseDiagramNode subtype,
        /// wrapped as the use case component's revision type.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ReqUseCaseDiagramNodes
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Selects PersonaNode nodes among ChildDiagramElements and creates PersonaNodeRevision
        /// wrappers through the factory.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaNodeRevision")]
        public virtual IList<IDomainEntityWrapper> PersonaNodes
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaNodeRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Edge variant of the factory pattern: only IAbstractDiagramEdgeRevision children with the
        /// NeedsLink subtype name are kept and wrapped as NeedsLinkRevision.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.NeedsLinkRevision")]
        public virtual IList<IDomainEntityWrapper> NeedsLinks
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramEdgeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.NeedsLinkRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Selects edges whose SubtypeName is the StakeholderReqInterestLink name in the
        /// GoalEntityWrapper namespace. The comparison is exact, so it matches only elements stored
        /// with that precise string.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderReqInterestLinkRevision")]
        public virtual IList<IDomainEntityWrapper> StakeholderReqInterestLinks
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramEdgeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderReqInterestLinkRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Node variant for StakeholderNode children, wrapped by name as StakeholderNodeRevision
        /// through the factory.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderNodeRevision")]
        public virtual IList<IDomainEntityWrapper> StakeholderNodes
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderNodeRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Selects nodes with the RequirementInternalBlockDiagramNode subtype and creates the block
        /// component's revision wrappers for them.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ReqBlockDiagramNodes
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Selects TestCaseNode nodes and creates TestCaseNodeRevision wrappers through
        /// EntityService with this session.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseNodeRevision")]
        public virtual IList<IDomainEntityWrapper> TestCaseNodes
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseNodeRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Edge variant selecting TestCaseVerifyReqLink children, created by name as
        /// TestCaseVerifyReqLinkRevision.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyReqLinkRevision")]
        public virtual IList<IDomainEntityWrapper> TestCaseVerifyReqLinks
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramEdgeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyReqLinkRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Directly wrapped edge list for depends links. It uses the Instance null guard and not
        /// the null-collection guard of the factory-based properties, so it assumes
        /// ChildDiagramElements is non-null.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDependsLinkRevision")]
        public virtual IList<RequirementDependsLinkRevision> RequirementDependsLinks
        {
            get
            {
	            IList<RequirementDependsLinkRevision> results = new List<RequirementDependsLinkRevision>();
	
	            if (Instance == null)
	            {
		            return results;
	            }
				
					foreach (var item in ((Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink")))
					{
						results.Add(new RequirementDependsLinkRevision(RiaSession, item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Reads Clients, typed as IDependsRelationshipRevision, and keeps only
        /// IDomainDependencyRevision entries with the ViewGroupReferenceItem subtype. A null
        /// Instance or a null Clients collection gives an empty list.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDependsRelationshipRevision> list = Instance?.Clients;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IDomainDependencyRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Edge variant selecting ExplainsLink children and creating ExplainsLinkRevision wrappers
        /// by name.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision")]
        public virtual IList<IDomainEntityWrapper> ExplainsLinks
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramEdgeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Node variant selecting NoteNode children and creating NoteNodeRevision wrappers by name.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision")]
        public virtual IList<IDomainEntityWrapper> NoteNodes
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Edge variant selecting StakeholderCorrelationLink children, created by name as
        /// StakeholderCorrelationLinkRevision.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderCorrelationLinkRevision")]
        public virtual IList<IDomainEntityWrapper> StakeholderCorrelationLinks
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramEdgeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationLink"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderCorrelationLinkRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Only region children are considered here: entries must implement
        /// IAbstractDiagramRegionRevision, so nodes and edges with the same subtype name would
        /// still be excluded. Each match is wrapped directly in a
        /// RequirementsDiagramRegionRevision.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRegionRevision")]
        public virtual IList<RequirementsDiagramRegionRevision> RequirementsDiagramRegions
        {
            get
            {
	            IList<RequirementsDiagramRegionRevision> results = new List<RequirementsDiagramRegionRevision>();
	
	            if (Instance == null)
	            {
		            return results;
	            }
				
					foreach (var item in ((Instance.ChildDiagramElements.OfType<IAbstractDiagramRegionRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramRegion")))
					{
						results.Add(new RequirementsDiagramRegionRevision(RiaSession, item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Same owner resolution as Package, but for PatternRevision. The parent is returned
        /// directly when it already is a PatternRevision; otherwise it is queried by Id and
        /// ContextRevisionPointId. A null Instance or Parent gives null.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get
            {
	            var element = Instance?.Parent;
	            if (element == null)
		            return null;
	            if (element is PatternRevision instance)
		            return instance;
	            return EntityService.QueryEntity<PatternRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Edge variant selecting TestCaseControlLink children and creating
        /// TestCaseControlLinkRevision wrappers by name.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseControlLinkRevision")]
        public virtual IList<IDomainEntityWrapper> TestCaseControlLinks
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramEdgeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseControlLinkRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Mapped onto IDiagramElementRevision's SemanticElement instead of IElementRevision. It
        /// returns the semantic element when it already implements IElementRevision, and otherwise
        /// queries it at the element's ContextRevisionPointId. A missing semantic element gives
        /// null.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision), "SemanticElement")]
        public virtual IElementRevision DiagramContext
        {
            get
            {
	            var element = Instance?.SemanticElement;
	            if (element == null)
		            return null;
	            if (element is IElementRevision instance)
		            return instance;
	            return EntityService.QueryEntity<IElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Draws from DiagramElements, not ChildDiagramElements, so its contents can differ from
        /// ChildRequirementDiagramNodes even though both match the same RequirementDiagramNode
        /// subtype name and build the same wrapper type.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision")]
        public virtual IList<RequirementDiagramNodeRevision> RequirementDiagramNodes
        {
            get
            {
	            IList<RequirementDiagramNodeRevision> results = new List<RequirementDiagramNodeRevision>();
	
	            if (Instance == null)
	            {
		            return results;
	            }
				
					foreach (var item in ((Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode")))
					{
						results.Add(new RequirementDiagramNodeRevision(RiaSession, item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Counterpart of RequirementDiagramNodes that reads ChildDiagramElements. The filter and
        /// wrapper are identical, so only the source collection separates the two.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision")]
        public virtual IList<RequirementDiagramNodeRevision> ChildRequirementDiagramNodes
        {
            get
            {
	            IList<RequirementDiagramNodeRevision> results = new List<RequirementDiagramNodeRevision>();
	
	            if (Instance == null)
	            {
		            return results;
	            }
				
					foreach (var item in ((Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode")))
					{
						results.Add(new RequirementDiagramNodeRevision(RiaSession, item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Reads Instance.Servers, the opposite side of the dependency from Clients. It keeps
        /// IDomainDependencyRevision entries with the RefinesReqRship subtype name and wraps each
        /// directly with the session.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision")]
        public virtual IList<RefinesReqRshipRevision> RefinesReqRship
        {
            get
            {
	            IList<RefinesReqRshipRevision> results = new List<RefinesReqRshipRevision>();
	
	            if (Instance == null)
	            {
		            return results;
	            }
				
					foreach (var item in ((Instance.Servers.OfType<IDomainDependencyRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship")))
					{
						results.Add(new RefinesReqRshipRevision(RiaSession, item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Node variant selecting GoalDiagramNode children and creating GoalDiagramNodeRevision
        /// wrappers through the factory.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildGoalDiagramNodes
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Node variant selecting ActivityDiagramNode children and creating the model activity
        /// component's ActivityDiagramNodeRevision wrappers by name.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision", item));
			}
				
		            return results;
            }
        }

        /// <summary>
        /// Node variant selecting SystemContextDiagramNode children and creating
        /// SystemContextDiagramNodeRevision wrappers by name. Like every collection here, it is
        /// rebuilt from the wrapped revision on each read.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildSystemContextDiagramNodes
        {
            get
            {
	            IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
				
					ReadOnlyCollection<IDiagramElementRevision> list = Instance?.ChildDiagramElements;
					if (list == null)
					{
						return results;
					}
					foreach (var item in (list.OfType<IAbstractDiagramNodeRevision>()).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
					{
						results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision", item));
			}
				
		            return results;
            }
        }
    }
}
