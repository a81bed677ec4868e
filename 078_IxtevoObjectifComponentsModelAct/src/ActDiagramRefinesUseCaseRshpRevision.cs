/*
 * Wraps one dependency revision so it can be read as an activity diagram that refines a use case.
 * The wrapper holds a session and the underlying revision. Its simple properties read straight
 * through to that revision. Its navigation properties turn the parent and client element into an
 * activity diagram revision, and the server element into a use case revision. When a related
 * element is not already of the wanted interface, it is fetched again through EntityService by its
 * Id and ContextRevisionPointId.
 */
using System;
using System.Collections.ObjectModel;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
	/// <summary>
	/// Revision of <see cref="ActDiagramRefinesUseCaseRshp"/>
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ActDiagramRefinesUseCaseRshp))]
	public class ActDiagramRefinesUseCaseRshpRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// The session is passed to every EntityService lookup and to each ActivityDiagramRevision
		/// this wrapper creates, so related elements are resolved in the same session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
        public IDomainDependencyRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
        public Int64 Id
        {
			get
			{
                // When there is no instance, Id reads as 0, and Version below follows the same
                // rule.
                if (Instance != null)
			        return Instance.Id;

				return 0;
			}
		}

		[DomainElementInstanceProperty]
        public Int64 Version
        {
			get
			{
                if (Instance != null)
			        return Instance.Version;

				return 0;
			}
		}

		public override object GetInstance()
		{
			return this.Instance;
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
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
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

		public ActDiagramRefinesUseCaseRshpRevision(RiaSession session, IDomainDependencyRevision instance)
		{
			// Both arguments are checked before anything is assigned, so a failed call leaves no
			// half-built wrapper.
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

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
		public virtual ActivityDiagramRevision ParentActivityDiagram
		{
			get
			{
                // The parent is resolved in two steps. It is used directly if it already
                // implements IAbstractDiagramRevision; otherwise it is queried by Id and
                // ContextRevisionPointId in this session.
                IElementRevision par = Instance?.Parent;
				
				if (par == null)
					return null;

				var rep = par as IAbstractDiagramRevision;
				
				if (rep == null)
					rep = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, par.Id, par.ContextRevisionPointId);
			
				// Only a diagram whose SubtypeName is exactly the ActivityDiagram wrapper's full
				// name is wrapped. Any other diagram kind, or a failed query, gives null. Each
				// call builds a new ActivityDiagramRevision, so two reads do not return the same
				// object.
				if ((rep != null) && (rep.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram"))
					return new ActivityDiagramRevision(this.RiaSession, rep);
			
				return null;
			}
		}

		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
		public virtual ActivityDiagramRevision SourceActivityDiagram
		{
			get
			{
			    // The same resolve-then-filter steps as ParentActivityDiagram are used here,
			    // applied to the dependency's client element.
			    IElementRevision cli = Instance?.ClientElement;
				
				if (cli == null)
					return null;

				var rep = cli as IAbstractDiagramRevision;
				
				if (rep == null)
					rep = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, cli.Id, cli.ContextRevisionPointId);
			
				if ((rep != null) && (rep.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram"))
					return new ActivityDiagramRevision(this.RiaSession, rep);
			
				return null;
			}
		}

		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		public virtual IUseCaseRevision TargetUseCase
		{
			get
			{
			    IElementRevision ser = Instance?.ServerElement;
				
				if (ser == null)
					return null;

				// Unlike the diagram properties, this one does no SubtypeName check. Any element
				// that is, or is queried as, an IUseCaseRevision is returned as it is, without a
				// new wrapper.
				var rep = ser as IUseCaseRevision;
				
				if (rep != null)
					return rep;
				
				return EntityService.QueryEntity<IUseCaseRevision>(this.RiaSession, ser.Id, ser.ContextRevisionPointId);
			}
		}
	}
}
