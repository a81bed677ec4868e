using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions
{
    /// <summary>
    ///Represents a dependency link to a process diagram.
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ProcessStateMachineEntityWrappers.ProcessStateMachineDiagramReference))]
    public class ProcessStateMachineDiagramReferenceRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Ria Session
        /// </summary>
        protected  RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Instance of contained entity in this wrapper.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }
        
        #region Wrapper property section
        #region Wrapper property: Id
        /// <summary>
        /// Id of contained instance
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => Instance != null ? Instance.Id : 0;
        #endregion Wrapper property: Id

#region Wrapper property: Version
        /// <summary>
        /// Version information of contained instance
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version => Instance != null ? Instance.Version : 0;
#endregion Wrapper property: Version

#region Object methods: GetInstance
        /// <summary>
        /// Gets the instance of this wrapper.
        /// </summary>
        /// <returns></returns>
        public override object GetInstance()
        {
            return Instance;
        }
#endregion Object methods


        /// <summary>
        /// The name of the process node
        /// </summary>
        [DomainElementInstanceProperty]
        public  string Name => Instance.Name;

        /// <summary>
        /// Stereotype of the reflected element.
        /// </summary>
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.StereoType))]
        public IStereoTypeRevision StereoType => Instance.StereoType;

        /// <summary>
        /// Properties of this node.
        /// </summary>
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.AllProperties))]
        public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="session">Related ria session.</param>
        /// <param name="instance">Related repository instance.</param>
        public ProcessStateMachineDiagramReferenceRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            // Both arguments are required; the package and diagram resolution below relies on
            // RiaSession and Instance being set.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// Package that owns the dependency.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision ParentPackage => ResolvePackage(Instance?.Parent);

        /// <summary>
        /// Package the dependency starts at.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ClientElement))]
        public virtual IPackageRevision ClientPackage => ResolvePackage(Instance?.ClientElement);

        /// <summary>
        /// Process state machine diagram the dependency points to.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ServerElement), "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramRevision")]
        public virtual ProcessStateMachineDiagramRevision ProcessStateMachineDiagram
        {
            get
            {
                // A dependency with no server element points to no diagram, so null is returned.
                IElementRevision serverElement = Instance?.ServerElement;
                if (serverElement == null)
                {
                    return null;
                }
                // The server element is used directly when it is already a diagram revision;
                // otherwise it is queried by id at its context revision point.
                IAbstractDiagramRevision diagram = serverElement as IAbstractDiagramRevision
                                                   ?? EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, serverElement.Id, serverElement.ContextRevisionPointId);
                // A diagram of another subtype, or a failed query, gives null rather than a
                // wrapper.
                if (diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
                    return new ProcessStateMachineDiagramRevision(RiaSession, diagram);

                return null;
            }
        }

        /// <summary>
        /// Resolves the given element as a package revision.
        /// </summary>
        /// <param name="element">Related element.</param>
        /// <returns>The package revision, or null if there is no element.</returns>
        private IPackageRevision ResolvePackage(IElementRevision element)
        {
            // A null element yields null without calling the entity service.
            if (element == null)
            {
                return null;
            }
            // The cast is tried first, so an element that is already a package revision is
            // returned as is; only otherwise is it queried at its own revision point.
            return element as IPackageRevision
                   ?? EntityService.QueryEntity<IPackageRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
        }
    }
}
