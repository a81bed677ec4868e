using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
	/// <summary>
	/// Represents a block association at given %Ixtevo.Objectif.main% service revision point.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
	[RevisionOfDomainEntityWrapper(typeof(BlockAssociation))]
	public class BlockAssociationRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Gets the RIA session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Gets the actual instance.
		/// </summary>
		public IDomainDependencyRevision Instance { get; private set; }

		/// <summary>
		/// Gets the revision specific reference for this instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			// Id and Version fall back to 0 when Instance is null, although the constructor
			// rejects a null instance.
			get { return (Instance != null) ? Instance.Id : 0; }
		}

		/// <summary>
		/// Gets the version at which the instance exists at this revision.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version
		{
			get { return (Instance != null) ? Instance.Version : 0; }
		}

		/// <summary>
		/// Gets instance of <see cref="BlockAssociation"/> at this revision.
		/// </summary>
		/// <remarks>
		/// <para>
		/// <note type="inheritinfo"><see cref="AbstractDomainEntityWrapperRevision.GetInstance"/> implements this method.</note>
		/// </para>
		/// </remarks>
		public override object GetInstance() { return Instance; }

		/// <summary>
		/// Gets the value of the <see cref="IElementRevision.Name"/> property in this revision.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			// Unlike Id and Version, these pass-throughs do not guard against a null Instance.
			get { return Instance.Name; }
		}

		/// <summary>
		/// Gets the value of the <see cref="IElementRevision.StereoType"/> property in this revision.
		/// </summary>
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get { return Instance.StereoType; }
		}

		/// <summary>
		/// Gets the value of the <see cref="IElementRevision.AllProperties"/> property in this revision.
		/// </summary>
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BlockAssociationRevision"/> class.
		/// </summary>
		/// <param name="session">The RIA session.</param>
		/// <param name="instance">The instance representing the entity in this revision.</param>
		public BlockAssociationRevision(RiaSession session, IDomainDependencyRevision instance)
		{
			// Both arguments are required; every wrapper built from this one reuses the same
			// session.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");

			RiaSession = session;
			Instance = instance;
		}

		/// <summary>
		/// Gets the value of the <see cref="FirstCardinality"/> property at this revision.
		/// </summary>
		[DomainElementPropertyAttribute]
		public string FirstCardinality
		{
			get
			{
				string value = "";
				// The property is looked up by its name string; if it is absent at this revision,
				// or its string value is null, the getter returns an empty string rather than
				// null.
				IDomainDependencyPropertyRevision iDomainDependencyProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "FirstCardinality");
				if (iDomainDependencyProperty != null && iDomainDependencyProperty.ValueAsString != null)
				{
					value = iDomainDependencyProperty.ValueAsString;
				}
				return value;
			}
		}

		/// <summary>
		/// Gets the value of the <see cref="FirstRoleName"/> property at this revision.
		/// </summary>
		[DomainElementPropertyAttribute]
		public string FirstRoleName
		{
			get
			{
				string value = "";
				IDomainDependencyPropertyRevision iDomainDependencyProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "FirstRoleName");
				if (iDomainDependencyProperty != null && iDomainDependencyProperty.ValueAsString != null)
				{
					value = iDomainDependencyProperty.ValueAsString;
				}
				return value;
			}
		}

		/// <summary>
		/// Gets the value of the <see cref="FirstEndIsNavigable"/> property at this revision.
		/// </summary>
		[DomainElementPropertyAttribute]
		public bool FirstEndIsNavigable
		{
			get
			{
				bool value = false;
				// A missing property or a bool value with no HasValue both read as false, so "not
				// navigable" and "never set" cannot be told apart here.
				IDomainDependencyPropertyRevision iDomainDependencyProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "FirstEndIsNavigable");
				if (iDomainDependencyProperty != null)
				{
					if (iDomainDependencyProperty.ValueAsBool.HasValue)
					{
						value = iDomainDependencyProperty.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		/// <summary>
		/// Gets the value of the <see cref="SecondCardinality"/> property at this revision.
		/// </summary>
		[DomainElementPropertyAttribute]
		public string SecondCardinality
		{
			get
			{
				string value = "";
				IDomainDependencyPropertyRevision iDomainDependencyProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "SecondCardinality");
				if (iDomainDependencyProperty != null && iDomainDependencyProperty.ValueAsString != null)
				{
					value = iDomainDependencyProperty.ValueAsString;
				}
				return value;
			}
		}

		/// <summary>
		/// Gets the value of the <see cref="SecondRoleName"/> property at this revision.
		/// </summary>
		[DomainElementPropertyAttribute]
		public string SecondRoleName
		{
			get
			{
				string value = "";
				IDomainDependencyPropertyRevision iDomainDependencyProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "SecondRoleName");
				if (iDomainDependencyProperty != null && iDomainDependencyProperty.ValueAsString != null)
				{
					value = iDomainDependencyProperty.ValueAsString;
				}
				return value;
			}
		}

		/// <summary>
		/// Gets the value of the <see cref="SecondEndIsNavigable"/> property at this revision.
		/// </summary>
		[DomainElementPropertyAttribute]
		public bool SecondEndIsNavigable
		{
			get
			{
				bool value = false;
				IDomainDependencyPropertyRevision iDomainDependencyProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "SecondEndIsNavigable");
				if (iDomainDependencyProperty != null)
				{
					if (iDomainDependencyProperty.ValueAsBool.HasValue)
					{
						value = iDomainDependencyProperty.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		/// <summary>
		/// Gets the value of the <see cref="Description"/> property at this revision.
		/// </summary>
		[DomainElementPropertyAttribute]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				string value = "";
				IDomainDependencyPropertyRevision iDomainDependencyProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
				// Description is read through the RTF accessor, matching the
				// LargeTextFormat("RTF") attribute above; absent or null gives an empty string.
				if (iDomainDependencyProperty != null && iDomainDependencyProperty.ValueAsRtf != null)
				{
					value = iDomainDependencyProperty.ValueAsRtf;
				}
				return value;
			}
		}
		/// <summary>
		/// Gets the subsets of the BlockAssociation 
		/// </summary>
		[Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAssociationLinkRevision")]
		public virtual IList<BlockAssociationLinkRevision> BlockAssociationLinks
		{
			get
			{
				IList<BlockAssociationLinkRevision> blockAssociationLinkRevisions = new List<BlockAssociationLinkRevision>();
				// Returns an empty list rather than null when there is no instance, so callers can
				// enumerate without checking.
				if (Instance == null)
				{
					return blockAssociationLinkRevisions;
				}
				// Only diagram edges whose subtype name is the BlockAssociationLink wrapper are
				// wrapped; other diagram elements of the association are skipped.
				foreach (IAbstractDiagramEdgeRevision iAbstractDiagramEdge in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink"))
				{
					blockAssociationLinkRevisions.Add(new BlockAssociationLinkRevision(RiaSession, iAbstractDiagramEdge));
				}
				return blockAssociationLinkRevisions;
			}
		}

		/// <summary>
		/// Gets the ReferencePropertyReference instances that are referenced by this instance.
		/// </summary>
		[Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyReferenceRevision")]
		public virtual IList<ReferencePropertyReferenceRevision> ReferencePropertyReferences
		{
			get
			{
				IList<ReferencePropertyReferenceRevision> referencePropertyReferenceRevisions = new List<ReferencePropertyReferenceRevision>();
				if (Instance == null)
				{
					return referencePropertyReferenceRevisions;
				}
				// Only contained domain elements with the ReferencePropertyReference subtype name
				// are wrapped.
				foreach (IDomainElementRevision iDomainElement in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference"))
				{
					referencePropertyReferenceRevisions.Add(new ReferencePropertyReferenceRevision(RiaSession, iDomainElement));
				}
				return referencePropertyReferenceRevisions;
			}
		}

		/// <summary>
		/// Gets the Block that is the parent of this instance.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
		public virtual BlockRevision ParentBlock
		{
			get
			{
				// The parent may come back as a plain element revision, so it is cast first and
				// only queried from the entity service when the cast fails.
				IElementRevision iElement = Instance?.Parent;
				if (iElement == null) { return null; }
				IDomainElementRevision iDomainElement = iElement as IDomainElementRevision;
				if (iDomainElement == null)
				{
					// The query uses the element's own context revision point, so the parent is
					// read at the same revision as this association.
					iDomainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, iElement.Id, iElement.ContextRevisionPointId);
				}
				// Returns null when the parent is not a Block, as well as when it cannot be
				// resolved.
				if (iDomainElement != null && iDomainElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
				{
					return new BlockRevision(RiaSession, iDomainElement);
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Gets the Block that is the client element of this instance.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
		public virtual BlockRevision FirstBlock
		{
			get
			{
				// Client element is exposed as the first block; it is resolved and filtered to
				// Block the same way as the parent.
				IElementRevision iElement = Instance?.ClientElement;
				if (iElement == null) { return null; }
				IDomainElementRevision iDomainElement = iElement as IDomainElementRevision;
				if (iDomainElement == null)
				{
					iDomainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, iElement.Id, iElement.ContextRevisionPointId);
				}
				if (iDomainElement != null && iDomainElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
				{
					return new BlockRevision(RiaSession, iDomainElement);
				}
				else
				{
					return null;
				}
			}
		}
		/// <summary>
		/// Gets the Block that is the server element of this instance.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
		public virtual BlockRevision SecondBlock
		{
			get
			{
				// Server element is exposed as the second block; any end that is not a Block gives
				// null.
				IElementRevision iElement = Instance?.ServerElement;
				if (iElement == null) { return null; }
				IDomainElementRevision iDomainElement = iElement as IDomainElementRevision;
				if (iDomainElement == null)
				{
					iDomainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, iElement.Id, iElement.ContextRevisionPointId);
				}
				if (iDomainElement != null && iDomainElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
				{
					return new BlockRevision(RiaSession, iDomainElement);
				}
				else
				{
					return null;
				}
			}
		}
	}
}
