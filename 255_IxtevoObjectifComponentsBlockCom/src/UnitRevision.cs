/*
 * Presents one domain element revision as a read-only Unit, exposing its identity, Symbol and
 * Description values, diagram nodes, referencing unit properties, the QuantityKind it references,
 * and its owner. The constructor requires a RiaSession and the wrapped IDomainElementRevision; the
 * session is used only to create child wrappers and to query entities. Each collection getter
 * rebuilds a new list by matching SubtypeName strings, so results are never cached. QuantityKind
 * follows this element's ReferencedElement, while QuantityKindRevision.Units reaches units from
 * the other side by listing the elements that reference a quantity kind.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(Unit))]
	public class UnitRevision : AbstractDomainEntityWrapperRevision
	{
		protected RiaSession RiaSession { get; private set; }

		public IDomainElementRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				if (Instance != null)
				{
					return Instance.Id;
				}
				return 0;
			}
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				if (Instance != null)
				{
					return Instance.Version;
				}
				return 0;
			}
		}

		public override object GetInstance()
		{
			return Instance;
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				// This reads Instance directly, with no null check, because the constructor never
				// leaves it null.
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
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

		/// <summary>
		/// A null session or a null instance throws ArgumentNullException before any state is set,
		/// so the wrapper is never half-initialised.
		/// </summary>
		public UnitRevision(RiaSession session, IDomainElementRevision instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			RiaSession = session;
			Instance = instance;
		}

		[DomainElementProperty]
		public string Symbol
		{
			get
			{
				string result = "";
				// Matches on the exact, case-sensitive property name "Symbol" and uses the first
				// hit. For example, an element with no Symbol property, or one whose ValueAsString
				// is null, yields "".
				IDomainElementPropertyRevision domainElementPropertyRevision = Instance.DomainElementProperties.FirstOrDefault((IDomainElementPropertyRevision p) => p.PropertyName == "Symbol");
				if (domainElementPropertyRevision != null && domainElementPropertyRevision.ValueAsString != null)
				{
					result = domainElementPropertyRevision.ValueAsString;
				}
				return result;
			}
		}

		[DomainElementProperty]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				string result = "";
				// Reads ValueAsRtf rather than ValueAsString, as the LargeTextFormat("RTF")
				// attribute declares. When the value is absent the result falls back to "".
				IDomainElementPropertyRevision domainElementPropertyRevision = Instance.DomainElementProperties.FirstOrDefault((IDomainElementPropertyRevision p) => p.PropertyName == "Description");
				if (domainElementPropertyRevision != null && domainElementPropertyRevision.ValueAsRtf != null)
				{
					result = domainElementPropertyRevision.ValueAsRtf;
				}
				return result;
			}
		}

		[Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.UnitNodeRevision")]
		public virtual IList<UnitNodeRevision> UnitNodes
		{
			get
			{
				IList<UnitNodeRevision> list = new List<UnitNodeRevision>();
				if (Instance == null)
				{
					return list;
				}
				// Filters DiagramElements down to IAbstractDiagramNodeRevision items with the
				// exact UnitNode subtype name. Each one becomes a fresh UnitNodeRevision that
				// shares this session.
				foreach (IAbstractDiagramNodeRevision item in ((IEnumerable<IAbstractDiagramNodeRevision>)Instance.DiagramElements).OfType<IAbstractDiagramNodeRevision>().Where((IAbstractDiagramNodeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitNode"))
				{
					list.Add(new UnitNodeRevision(RiaSession, item));
				}
				return list;
			}
		}

		public virtual IList<UnitPropertyRevision> UnitProperties
		{
			get
			{
				IList<UnitPropertyRevision> list = new List<UnitPropertyRevision>();
				if (Instance == null)
				{
					return list;
				}
				// Runs the referencing-elements query against the session on each access and keeps
				// only the UnitProperty subtype.
				foreach (IDomainElementRevision item in Instance.GetReferencingElements(RiaSession).OfType<IDomainElementRevision>().Where((IDomainElementRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitProperty"))
				{
					list.Add(new UnitPropertyRevision(RiaSession, item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindRevision")]
		public virtual QuantityKindRevision QuantityKind
		{
			get
			{
				// No instance or no referenced element gives null.
				IElementRevision elementRevision = Instance?.ReferencedElement;
				if ((object)elementRevision == null)
				{
					return null;
				}
				// A referenced element that is already an IDomainElementRevision is used directly;
				// otherwise it is looked up by Id and ContextRevisionPointId. It counts only if
				// its SubtypeName is exactly the QuantityKind wrapper's name. A unit that
				// references any other kind of element, or one the lookup cannot type, therefore
				// gets null rather than a wrongly typed wrapper.
				if (!(((elementRevision as IDomainElementRevision) ?? EntityService.QueryEntity<IDomainElementRevision>(RiaSession, elementRevision.Id, elementRevision.ContextRevisionPointId)) is IDomainElementRevision domainElementRevision) || !(domainElementRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind"))
				{
					return null;
				}
				return new QuantityKindRevision(RiaSession, domainElementRevision);
			}
		}

		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision Package
		{
			get
			{
				// With no parent the owner is null.
				IElementRevision parent = Instance?.Parent;
				if ((object)parent == null)
				{
					return null;
				}
				// A parent already typed as IPackageRevision is returned as it is. Any other
				// parent is re-queried as a package within its own revision context.
				return (parent as IPackageRevision) ?? EntityService.QueryEntity<IPackageRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
			}
		}

		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual PatternRevision ParentAsPattern
		{
			get
			{
				IElementRevision parent = Instance?.Parent;
				if ((object)parent == null)
				{
					return null;
				}
				// Resolves the owner the same way as Package, but targets PatternRevision.
				return (parent as PatternRevision) ?? EntityService.QueryEntity<PatternRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
			}
		}
	}
}
