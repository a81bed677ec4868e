/*
 * Presents one dependency revision as a read-only view of a context-actor relationship at a given
 * revision. The constructor stores a session and the wrapped dependency, and every member then
 * reads from that dependency. Text values come from its named dependency properties, and diagram
 * links are collected from its diagram elements. Related elements are taken by a direct cast, or,
 * when the cast fails, fetched through EntityService by Id and ContextRevisionPointId in the same
 * session. The planned-system end is returned only when its SubtypeName matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorRelationship))]
    public class ContextActorRelationshipRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Used only for EntityService queries and for the link wrappers built in
        /// ContextActorLinks, so every lookup runs in the session given at construction.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IDomainDependencyRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Returns 0 instead of throwing when no instance is wrapped; Version below does
                // the same.
                return (Instance != null) ? Instance.Id : 0;
            }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return (Instance != null) ? Instance.Version : 0;
            }
        }

        public override Object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Passed straight through from the wrapped revision, as are StereoType and AllProperties.
        /// </summary>
        [DomainElementInstanceProperty]
        public String Name
        {
            get
            {
                return Instance.Name;
            }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return Instance.StereoType;
            }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }
        public ContextActorRelationshipRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            // Both arguments are required, and the exception names the parameter that was null.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }

[DomainElementProperty]
public String Caption
{
    get
    {
        String result = "";
        // Takes the first dependency property named exactly Caption. A missing property or a null
        // string value both give the empty string, so this getter never returns null.
        IDomainDependencyPropertyRevision resultProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Caption");
        if (resultProperty != null && resultProperty.ValueAsString != null) {
            result = resultProperty.ValueAsString;
        }
        return result;
    }
}

[DomainElementProperty]
[LargeTextFormat(format: "RTF")]
public String Description
{
    get
    {
        String result = "";
        // Uses the same lookup as Caption but reads the RTF value, which matches the RTF
        // large-text format declared above. A missing property or a null value gives the empty
        // string.
        IDomainDependencyPropertyRevision resultProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
        if (resultProperty != null && resultProperty.ValueAsRtf != null) {
            result = resultProperty.ValueAsRtf;
        }
        return result;
    }
}

[Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ContextActorLinkRevision")]
public virtual IList<ContextActorLinkRevision>  ContextActorLinks
{
    get
{
            // A fresh list with fresh wrappers is built on every read, so adding to or removing
            // from the result does not change the wrapped instance.
            IList<ContextActorLinkRevision> instancesResult = new List<ContextActorLinkRevision>();
            if (Instance == null)
            {
                return instancesResult;
            }
            // Keeps only edge revisions whose SubtypeName is the ContextActorLink name, in
            // DiagramElements order. Nodes and edges of other subtypes are skipped, so a
            // relationship with no such links gives an empty list.
            foreach (var instancesIterator in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink"))
            {
                instancesResult.Add(new ContextActorLinkRevision(RiaSession, instancesIterator));
            }
            return instancesResult;
        }
    }

[Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IActorRevision Actor
{
    get
    {
        IElementRevision entity = Instance?.ClientElement;
        if (entity == null)
        {
            return null;
        }

        // If the client element already implements IActorRevision it is returned as is; otherwise
        // it is fetched by Id at the same context revision point, and the query's result is
        // returned unchanged.
        IActorRevision entityInstance = entity as IActorRevision;
        if (entityInstance == null) {
            return EntityService.QueryEntity<IActorRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
        }
        return entityInstance;
    }
}

[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.PlannedSystemRevision")]
public virtual IDomainEntityWrapper PlannedSystem
{
    get
    {
        // Unlike Actor, the server element is returned only when its SubtypeName is PlannedSystem.
        // Any other subtype, or a null query result, gives null.
        IElementRevision entity = Instance?.ServerElement;
        if (entity == null)
        {
            return null;
        }

        // Filter subtype "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem" for first member from "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision"
            IDomainElementRevision entityInstance = null;
        if (entity is IDomainElementRevision) {
            entityInstance = (IDomainElementRevision)entity;
        } else {
            entityInstance = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
        }
        if (entityInstance?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem") {
            // The revision wrapper is obtained from EntityService by its full type name rather
            // than constructed here, and is returned as a general IDomainEntityWrapper.
            return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.PlannedSystemRevision", entityInstance); 
        }

        return null;
    }
}
    }
}
