/*
 * Wraps a domain dependency entity as a block diagram reference. It either adopts an existing
 * dependency or creates a new one tagged with this class's full name as its subtype.
 * BlockDiagram.BlockDiagramReferences finds dependencies by that same tag and wraps them with the
 * first constructor.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute(typeof(IDomainDependency))]
	public partial class BlockDiagramReference
	{
		protected RiaSession RiaSession { get; private set; }

		public IDomainDependency Instance { get; private set; }

		public override object GetInstance()
		{
			return Instance;
		}

    public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
    public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
    public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

    [DomainElementInstanceProperty]
		public long Id
		{ get { return Instance != null ? Instance.Id : 0; } }

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance != null ? Instance.Version : 0; }
		}

		/// <summary>
		/// The session is stored before the instance is checked, but a null instance still throws,
		/// so no wrapper is built around a missing entity.
		/// </summary>
		public BlockDiagramReference(RiaSession session, IDomainDependency instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;

			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// This creates a new dependency entity and stamps its SubtypeName. That stamp is what lets
		/// BlockDiagram.BlockDiagramReferences find it later.
		/// </summary>
		public BlockDiagramReference(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;

			Instance = new IDomainDependency();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramReference";
    }
  }
}
