/*
 * Presents one stored domain-dependency revision as a typed, read-only relationship revision.
 * Weight and Description come from the dependency's named property list. The diagram links, owner,
 * client and server elements are resolved into revision wrappers. Single-element navigation uses
 * the edge file's pattern: take the related element, reload it by Id and ContextRevisionPointId
 * when it lacks the needed interface, and wrap it only on a matching SubtypeName, else return
 * null. The requirement side is built by type name through EntityService.GetWrapperInstance and
 * returned as IDomainEntityWrapper, so this file has no compile-time dependency on the requirement
 * wrapper class.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(StakeholderReqInterestRelationship))]
    public class StakeholderReqInterestRelationshipRevision : AbstractDomainEntityWrapperRevision
    {
        #region revision specific
        /// <summary>
        /// Kept for database lookups in the navigation properties and passed on to each wrapper
        /// created here.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IDomainDependencyRevision Instance { get; private set; }
        #endregion

        [DomainElementInstanceProperty]
        public long Id => Instance?.Id ?? 0;

        [DomainElementInstanceProperty]
        public long Version => Instance?.Version ?? 0;

        /// <summary>
        /// Returns the underlying dependency so callers can reach members this wrapper does not
        /// expose.
        /// </summary>
        public override Object GetInstance()
        {
            return Instance;
        }


        [DomainElementInstanceProperty]
        public string Name => Instance.Name;

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType => Instance.StereoType;

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

        /// <summary>
        /// Both arguments are required; a null session or instance throws ArgumentNullException.
        /// </summary>
        public StakeholderReqInterestRelationshipRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }

        [DomainElementProperty()]
        public long Weight
        {
            get
            {
                long result = 0;
                // Takes the first property named "Weight"; if several share that name, later ones
                // are ignored.
                IDomainDependencyPropertyRevision? baseproperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Weight");

                if (baseproperty != null)
                {
                    // A missing property or a null ValueAsLong both give 0, e.g. a stored 7
                    // returns 7 and an absent property returns 0, so callers cannot tell "unset"
                    // from zero.
                    if (baseproperty.ValueAsLong != null)
                    {
                        result = (long)baseproperty.ValueAsLong;
                    }
                }

                return result;
            }
        }


        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderReqInterestLinkRevision")]

        public virtual IList<StakeholderReqInterestLinkRevision> StakeholderReqInterestLinks
        {
            get
            {
                // A new list is built on every read, so changes to it do not reach the stored
                // revision.
                IList<StakeholderReqInterestLinkRevision> result = new List<StakeholderReqInterestLinkRevision>();

                if (Instance == null)
                    return result;

                // Keeps only diagram elements that are edges and carry the
                // StakeholderReqInterestLink subtype name; nodes and edges of other subtypes are
                // skipped, giving an empty list when none match.
                foreach (IAbstractDiagramEdgeRevision diagramElement in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink"))
                    result.Add(new StakeholderReqInterestLinkRevision(RiaSession, diagramElement));
                return result;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision")]
        public virtual StakeholderRevision ParentStakeholder
        {
            get
            {
                // Parent exists only when the dependency also implements
                // IDependsRelationshipRevision; otherwise the cast gives null and no owner is
                // returned.
                IElementRevision? instance = (Instance as IDependsRelationshipRevision)?.Parent;
                if (instance == null)
                    return null;

                IDomainElementRevision? revision = instance as IDomainElementRevision;
                if (revision == null) // query instance from database
                    revision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);

                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder") // subtype has been inherited from
                    return new StakeholderRevision(RiaSession, revision);

                return null;
            }
        }

        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision")]
        public virtual StakeholderRevision Stakeholder
        {
            get
            {
                // The ClientElement end gives the stakeholder and is wrapped only when its subtype
                // is Stakeholder.
                IElementRevision? instance = (Instance as IDependsRelationshipRevision)?.ClientElement;
                if (instance == null)
                    return null;

                IDomainElementRevision? revision = instance as IDomainElementRevision;
                if (revision == null) // query instance from database
                    revision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);

                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder") // subtype has been inherited from
                    return new StakeholderRevision(RiaSession, revision);

                return null;
            }
        }

        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual IElementRevision TargetElement
        {
            get
            {
                // Returns the ServerElement end without any subtype check, so any kind of element
                // can come back here, unlike Requirement below.
                IElementRevision? instance = (Instance as IDependsRelationshipRevision)?.ServerElement;
                if (instance == null)
                    return null;

                if (instance is IElementRevision result) // query instance from database
                    return result;
                return EntityService.QueryEntity<IElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
        public virtual IDomainEntityWrapper Requirement
        {
            get
            {
                // Reads the same ServerElement as TargetElement but yields a value only when that
                // element is a requirement.
                IElementRevision? instance = (Instance as IDependsRelationshipRevision)?.ServerElement;
                if (instance == null)
                    return null;

                IDomainElementRevision? revision = null;
                if (instance as IDomainElementRevision is IDomainElementRevision result) // query instance from database
                    revision = result;
                else
                    revision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);

                // The conditional access makes a null revision compare unequal, so a failed lookup
                // returns null instead of throwing.
                if (revision?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement") // subtype has been inherited from
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision", revision);

                return null;
            }
        }

        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                string result = "";
                // Takes the first property named "Description" and reads its ValueAsRtf.
                IDomainDependencyPropertyRevision? baseproperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");

                if (baseproperty != null)
                {
                    if (baseproperty.ValueAsRtf != null)
                    {
                        // Starts from an empty string, so a missing property or null ValueAsRtf
                        // returns "" rather than null.
                        result = baseproperty.ValueAsRtf;
                    }
                }

                return result;
            }
        }

    }
}
