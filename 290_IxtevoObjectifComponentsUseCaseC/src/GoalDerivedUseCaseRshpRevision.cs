/*
 * Presents a dependency revision as a read-only, typed view of the relationship from a use case to
 * the goal it derives from. Id, Version, Name, StereoType and AllProperties pass straight through
 * from the wrapped revision. ParentUseCase, UseCase and Goal follow Parent, ClientElement and
 * ServerElement. When the referenced object lacks the needed interface, it is reloaded with
 * EntityService.QueryEntity using its Id and ContextRevisionPointId in the stored session.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
	[DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
	[RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.GoalDerivedUseCaseRshp))]
	public class GoalDerivedUseCaseRshpRevision : AbstractDomainEntityWrapperRevision
	{
		protected RiaSession RiaSession { get; private set; }
		public IDomainDependencyRevision Instance { get; private set; }
		
		/// <summary>
		/// A null session or instance throws ArgumentNullException, which is what lets the
		/// pass-through getters use Instance directly.
		/// </summary>
		public GoalDerivedUseCaseRshpRevision(RiaSession session, IDomainDependencyRevision instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == default(IDomainDependencyRevision)) throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = instance;
		}
		
		
		[DomainElementInstanceProperty]
		public Int64 Id
		{
			// Yields 0 only for a null Instance, which construction prevents.
			get { return Instance != default(IElementRevision) ? Instance.Id : default(Int64); }
		}
		
		
		[DomainElementInstanceProperty]
		public Int64 Version
		{
			get { return Instance != default(IElementRevision) ? Instance.Version : default(Int64); }
		}
		
		
		public override object GetInstance()
		{
			return Instance;
		}
		
		
		[DomainElementInstanceProperty]
		public String Name
		{
			get { return Instance.Name; }
		}
		
		
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get { return Instance.StereoType; }
		}
		
		
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return Instance.AllProperties; }
		}
		
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IUseCaseRevision ParentUseCase
		{
			get
			{
				var _owner = Instance?.Parent;
				if (_owner == default(IElementRevision))
					return default(IUseCaseRevision);
				// No subtype name is checked here, so any owner that is or loads as a use case
				// revision is returned as-is.
				var _item = _owner as IUseCaseRevision;
				return _item != null ? _item : EntityService.QueryEntity<IUseCaseRevision>(RiaSession, _owner.Id, _owner.ContextRevisionPointId);
			}
		}
		
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
		public virtual IUseCaseRevision UseCase
		{
			get
			{
				var _clientElement = Instance?.ClientElement;
				if (_clientElement == default(IElementRevision))
					return default(IUseCaseRevision);
				// The client side of the dependency is the use case. It is returned directly when
				// it already has the interface, and otherwise it is queried.
				var use = _clientElement as IUseCaseRevision;
				return use != null ? use : EntityService.QueryEntity<IUseCaseRevision>(RiaSession, _clientElement.Id, _clientElement.ContextRevisionPointId);
			}
		}
		
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
		public virtual IDomainEntityWrapper Goal
		{
			get
			{
				var _serverElement = Instance?.ServerElement;
				if (_serverElement == default(IElementRevision))
					return default(IDomainEntityWrapper);
				IDomainElementRevision _item = null;
				// The server side is first treated as a general domain element, because its goal
				// type is reached only through a wrapper created by name.
				var domainElement = _serverElement as IDomainElementRevision;
				if (domainElement != null) {
					_item = domainElement;
				}
				else {
					_item = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, _serverElement.Id,
						_serverElement.ContextRevisionPointId);
				}
				// Only an element whose SubtypeName equals the Goal name is wrapped as a
				// GoalRevision. Any other element, or an empty query result, gives null.
				return _item?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal" ? EntityService.GetWrapperInstance(RiaSession,
					"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision",
					_item) : default(IDomainEntityWrapper);
			}
		}
	}
}
