/*
 * Wraps a single domain element revision as a read-only, revision-scoped view of a reference
 * property. The constructor stores a session and the element. Every accessor then reads from that
 * element in one of three ways: passing its values through, looking up a named stored property, or
 * filtering related elements by exact subtype name and wrapping each match with the same session.
 * The other parts of this partial class apply the same pattern to owner, ports and connector
 * relationships. Navigation accessors build new wrappers and lists on each read rather than
 * caching them.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [DomainEntityWrapperRevisionAttribute(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ReferenceProperty))]
    public partial class ReferencePropertyRevision : AbstractDomainEntityWrapperRevision
    {
      /// <summary>
      /// The session is passed to every wrapper and query the accessors create, so navigated
      /// revisions share this wrapper's session.
      /// </summary>
      protected RiaSession RiaSession { get; private set; }
      /// <summary>
      /// The wrapped element is assigned only in the constructor, which rejects null. Name,
      /// StereoType, AllProperties, Cardinality and Description read it without a null check and
      /// rely on that.
      /// </summary>
      public IDomainElementRevision Instance { get; private set; }

      /// <summary>
        /// Gets the id of the element.
        /// </summary>
        /// <value>
        /// The id of the element.
        /// </value>
        [DomainElementInstanceProperty]
        public System.Int64 Id
        {
            get
            {
                // With no wrapped element the id reads as 0 instead of throwing.
                if (this.Instance != null)
                {
                    return this.Instance.Id;
                }
                return 0;
            }
        }
      /// <summary>
        /// Gets the version of the element.
        /// </summary>
        /// <value>
        /// The version of the element.
        /// </value>
        [DomainElementInstanceProperty]
        public System.Int64 Version
        {
            get
            {
                // With no wrapped element the version reads as 0 instead of throwing.
                if (this.Instance != null)
                {
                    return this.Instance.Version;
                }
                return 0;
            }
        }
        /// <summary>
        /// Gets the instance of the revision.
        /// </summary>
        /// <returns>The instance of the revision.</returns>
        public override System.Object GetInstance()
        {
        // Returns the wrapped element object itself, typed as object.
        return Instance;
        }

      [DomainElementInstanceProperty]
      public System.String Name
        {
            get
            {
                return this.Instance.Name;
            }
        }
      [Subsets(typeof(IElementRevision), "StereoType")]
      public IStereoTypeRevision StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
        }
      [Subsets(typeof(IElementRevision), "AllProperties")]
      public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }

      public ReferencePropertyRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are checked before either is stored, so a failed call sets nothing.
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }

            RiaSession = session;
            Instance = instance;
        }
      [DomainElementProperty]
      public System.String Cardinality
        {
            get
            {
                System.String result = "";
                // The first stored property named Cardinality wins, and any later duplicates are
                // ignored. A missing property or a null value reads as the empty string, never
                // null.
                IDomainElementPropertyRevision indexedProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Cardinality");
                if (indexedProperty != null && indexedProperty.ValueAsString != null)
                {
                    result = indexedProperty.ValueAsString;
                }
                return result;
            }
        }

      [DomainElementProperty]
      [LargeTextFormat("RTF")]
      public System.String Description
        {
            get
            {
                System.String result = "";
                // This is the same lookup as Cardinality, but it reads the RTF form to match the
                // LargeTextFormat attribute. Absent or null values still give the empty string.
                IDomainElementPropertyRevision indexedProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (indexedProperty != null && indexedProperty.ValueAsRtf != null)
                {
                    result = indexedProperty.ValueAsRtf;
                }
                return result;
            }
        }

      [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferenceNodeRevision")]
      public virtual IList<ReferenceNodeRevision> ReferenceNodes
        {
            get
            {
                IList<ReferenceNodeRevision> instances = new List<ReferenceNodeRevision>();
                // With no wrapped element the result is an empty list, not null.
                if (Instance == null)
                {
                    return instances;
                }

                // Only diagram elements that are diagram node revisions are considered. Of those,
                // only nodes whose subtype name equals ReferenceNode's full name are kept, so
                // other diagram content of this element is left out.
                foreach (IAbstractDiagramNodeRevision item in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == typeof(ReferenceNode).FullName))
                {
                    instances.Add(new ReferenceNodeRevision(RiaSession, item));
                }

                return instances;
            }
        }
      [Subsets(typeof(IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
      public virtual BlockRevision Type
        {
            get
            {
                // The referenced element is resolved the same way as Block. It is loaded by id and
                // revision point when it is not already a domain element revision, and wrapped
                // only when its subtype is the block type. Otherwise the result is null.
                IElementRevision indexedElement = ((IElementRevision)this.Instance)?.ReferencedElement;
                if (indexedElement == null)
                {
                    return null;
                }

                IDomainElementRevision targetInstance = indexedElement as IDomainElementRevision;
                if (targetInstance == null)
                {
                    targetInstance = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, indexedElement.Id, indexedElement.ContextRevisionPointId);
                }

                if (targetInstance != null && targetInstance.SubtypeName == typeof(Block).FullName)
                {
                    return new BlockRevision(RiaSession, targetInstance);
                }
                return null;
            }
        }

      
    }
}
