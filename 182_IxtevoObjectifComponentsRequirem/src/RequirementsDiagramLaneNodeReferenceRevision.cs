/*
 * Wraps one revision of an abstract diagram lane-node reference so it can be read as a
 * requirements-diagram reference, exposing its Id, its Version and the lane and node it links. The
 * session passed to the constructor is kept and handed on to every wrapper that the reference
 * properties create. Each reference property reads the linked abstract lane or node and wraps it
 * only when its SubtypeName is the matching requirement type's full name; any other subtype gives
 * null.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
	[RevisionOfDomainEntityWrapper(typeof(RequirementsDiagramLaneNodeReference))]
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramLaneNodeReferenceRevision))]
	public class RequirementsDiagramLaneNodeReferenceRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Both arguments are required; a null session or revision throws ArgumentNullException
		/// before any state is set.
		/// </summary>
		public RequirementsDiagramLaneNodeReferenceRevision(RiaSession session, IAbstractDiagramLaneNodeReferenceRevision instance)
		{
			#region Parameter validation	
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			#endregion
			RiaSession = session;
			Instance = instance;
		}
	
		protected RiaSession RiaSession { get; private set; }
		
		public IAbstractDiagramLaneNodeReferenceRevision Instance { get; private set; }
		
		#region DomainEntityWrapper Properties

		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// Id and Version read through to the wrapped revision, falling back to 0 when none
				// is held.
				return this.Instance != null ? this.Instance.Id : 0;
			}
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				return this.Instance != null ? this.Instance.Version : 0;
			}
		}

		#endregion
		
		#region DomainEntityWrapper Methods
		/// <summary>
		/// Hands back the raw wrapped revision, typed as object.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}
		#endregion
		#region DomainEntityWrapper Reference Properties

		public virtual RequirementsDiagramLaneRevision RequirementsDiagramLane
		{
			get
			{
				IAbstractDiagramLaneRevision container = Instance == null ? null : Instance.AbstractDiagramLane;
				if (container == null)
				{
					return null;
				}
				
				IAbstractDiagramLaneRevision instance = container as IAbstractDiagramLaneRevision;
				if (instance == null)
					instance = EntityService.QueryEntity<IAbstractDiagramLaneRevision>(RiaSession, container.Id, container.ContextRevisionPointId);
				
				// The full type name acts as a type tag: a lane stored under another subtype is
				// not turned into a RequirementsDiagramLaneRevision, and the property returns null
				// instead.
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane")
				{
					return new RequirementsDiagramLaneRevision(RiaSession, instance);
				}
				return null;
			}
		}
		
		public virtual RequirementNodeRevision RequirementNode
		{
			get
			{
				IAbstractDiagramNodeRevision container = Instance == null ? null : Instance.AbstractDiagramNode;
				if (container == null)
				{
					return null;
				}
				
				IAbstractDiagramNodeRevision instance = container as IAbstractDiagramNodeRevision;
				if (instance == null)
					instance = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, container.Id, container.ContextRevisionPointId);
				
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
				{
					return new RequirementNodeRevision(RiaSession, instance);
				}
				return null;
			}
		}
		#endregion
	}
}
