/*
 * Presents one domain element revision as a read-only QuantityKind, exposing its identity, two
 * named domain-element properties, and related diagram nodes, units, properties and owner. The
 * constructor requires a RiaSession and the underlying IDomainElementRevision, and every getter
 * reads through Instance. The session is kept only to build child wrappers and to run lookups.
 * Related collections are rebuilt on each read by filtering elements on their SubtypeName string,
 * so nothing is cached and two reads give distinct wrapper objects.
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
	[RevisionOfDomainEntityWrapper(typeof(QuantityKind))]
	public class QuantityKindRevision : AbstractDomainEntityWrapperRevision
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
				// Unlike Id and Version, this reads Instance with no null check and relies on the
				// constructor's guarantee that it is set.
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
		/// Both arguments must be non-null, or an ArgumentNullException naming the parameter is
		/// thrown. Only this constructor sets Instance, so it is never null afterwards.
		/// </summary>
		public QuantityKindRevision(RiaSession session, IDomainElementRevision instance)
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
				// Takes the first property whose PropertyName is exactly "Symbol", compared
				// case-sensitively and ordinally. If no such property exists, or its string value
				// is null, the getter returns "" rather than null.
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
				// Uses the same lookup as Symbol but reads the RTF form of the value, in line with
				// the LargeTextFormat("RTF") attribute. A missing property or a null RTF value
				// yields "".
				IDomainElementPropertyRevision domainElementPropertyRevision = Instance.DomainElementProperties.FirstOrDefault((IDomainElementPropertyRevision p) => p.PropertyName == "Description");
				if (domainElementPropertyRevision != null && domainElementPropertyRevision.ValueAsRtf != null)
				{
					result = domainElementPropertyRevision.ValueAsRtf;
				}
				return result;
			}
		}

		[Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindNodeRevision")]
		public virtual IList<QuantityKindNodeRevision> QuantityKindNode
		{
			get
			{
				IList<QuantityKindNodeRevision> list = new List<QuantityKindNodeRevision>();
				if (Instance == null)
				{
					return list;
				}
				// Keeps only diagram elements that are IAbstractDiagramNodeRevision and whose
				// SubtypeName equals the QuantityKindNode wrapper's full name exactly. Each match
				// is wrapped in a new QuantityKindNodeRevision that shares this session.
				foreach (IAbstractDiagramNodeRevision item in ((IEnumerable<IAbstractDiagramNodeRevision>)Instance.DiagramElements).OfType<IAbstractDiagramNodeRevision>().Where((IAbstractDiagramNodeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindNode"))
				{
					list.Add(new QuantityKindNodeRevision(RiaSession, item));
				}
				return list;
			}
		}

		public virtual IList<UnitRevision> Units
		{
			get
			{
				IList<UnitRevision> list = new List<UnitRevision>();
				if (Instance == null)
				{
					return list;
				}
				// Asks for the elements referencing this one and keeps those with the Unit
				// subtype. The query runs again on every read, so a caller that iterates
				// repeatedly should hold on to the returned list.
				foreach (IDomainElementRevision item in Instance.GetReferencingElements(RiaSession).OfType<IDomainElementRevision>().Where((IDomainElementRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit"))
				{
					list.Add(new UnitRevision(RiaSession, item));
				}
				return list;
			}
		}

		public virtual IList<QuantityKindPropertyRevision> QuantityKindProperties
		{
			get
			{
				IList<QuantityKindPropertyRevision> list = new List<QuantityKindPropertyRevision>();
				if (Instance == null)
				{
					return list;
				}
				// Follows the same pattern as Units but selects the QuantityKindProperty subtype
				// from the referencing elements.
				foreach (IDomainElementRevision item in Instance.GetReferencingElements(RiaSession).OfType<IDomainElementRevision>().Where((IDomainElementRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindProperty"))
				{
					list.Add(new QuantityKindPropertyRevision(RiaSession, item));
				}
				return list;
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
				// A parent that already implements IPackageRevision is returned as it is.
				// Otherwise the parent is queried as a package by its Id and
				// ContextRevisionPointId, which keeps the lookup in the parent's revision context.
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
				// Resolves the owner the same way as Package, but casts to or queries for
				// PatternRevision instead.
				return (parent as PatternRevision) ?? EntityService.QueryEntity<PatternRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
			}
		}
	}
}
