/*
 * Presents stored revisions of a PowerPoint configuration and of its file references as read-only
 * wrappers over domain element revisions. A configuration revision lists its child file references
 * and bookmark mappings by filtering its DomainElements on SubtypeName, and it can reach the file
 * product that owns it. A file reference revision exposes its Position, the file product it
 * references, and the configuration that owns it, so the two classes navigate parent to child and
 * back. Every navigation property builds new wrappers or runs a session query on each read, and
 * nothing is cached.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(PowerPointConfiguration))]
    public class PowerPointConfigurationRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Used by the navigation properties to wrap child revisions and to query owners and
        /// referenced elements.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Never null once constructed, because the constructor rejects null and the setter is
        /// private.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public long Id { get { return Instance != null ? Instance.Id : 0; } }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public long Version { get { return Instance != null ? Instance.Version : 0; } }
        /// <summary>
        /// Returns the wrapped revision, not this wrapper.
        /// </summary>
        public override object GetInstance() { return this.Instance; }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType { get { return Instance.StereoType; } }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }
        /// <summary>
        /// Session and instance are both required, and either one being null throws
        /// ArgumentNullException.
        /// </summary>
        public PowerPointConfigurationRevision(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.PowerPointFileReferenceRevision")]
        public virtual IList<PowerPointFileReferenceRevision> PowerPointFileReferences
        {
            get
            {
                // A new list is built on every read, so changes a caller makes to it do not affect
                // the revision or later reads.
                var result = new List<PowerPointFileReferenceRevision>();
                if (Instance == null)
                    return result;

                // Keeps only child elements whose SubtypeName exactly matches the
                // PowerPointFileReference wrapper type, and other children such as bookmark
                // mappings are skipped.
                var domainElements = Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointFileReference");
                foreach (var domainElement in domainElements)
                {
                    result.Add(new PowerPointFileReferenceRevision(RiaSession, domainElement));
                }

                return result;
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
        public virtual FileProductRevision FileProduct
        {
            get
            {
                // Returns null when the configuration revision has no parent.
                var owner = Instance?.Parent;
                if (owner == null)
                    return null;

                // A parent that is already a FileProductRevision is returned without querying.
                if (owner is FileProductRevision revision)
                    return revision;

                // Otherwise the owner is queried as a FileProductRevision by Id at the parent's
                // ContextRevisionPointId, so it is resolved in that revision context.
                return EntityService.QueryEntity<FileProductRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.PowerPointBookmarkMappingRevision")]
        public virtual IList<PowerPointBookmarkMappingRevision> PowerPointBookmarkMappings
        {
            get
            {
                // Built fresh on each read, and left empty when no child matches.
                var result = new List<PowerPointBookmarkMappingRevision>();
                if (Instance == null)
                    return result;

                // Uses the same SubtypeName filter as PowerPointFileReferences but selects the
                // PowerPointBookmarkMapping type, so each child lands in at most one of the two
                // lists.
                var domainElements = Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping");
                foreach (var domainElement in domainElements)
                {
                    result.Add(new PowerPointBookmarkMappingRevision(RiaSession, domainElement));
                }

                return result;
            }
        }
    }

    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(PowerPointFileReference))]
    public class PowerPointFileReferenceRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Needed to wrap the owning configuration and to query the referenced file product.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Never null once constructed, because the constructor rejects null and the setter is
        /// private.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public long Id { get { return Instance != null ? Instance.Id : 0; } }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public long Version { get { return Instance != null ? Instance.Version : 0; } }
        public override object GetInstance() { return this.Instance; }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType { get { return Instance.StereoType; } }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }
        /// <summary>
        /// Rejects a null session or instance with ArgumentNullException, which is how
        /// PowerPointConfigurationRevision builds these for each matching child.
        /// </summary>
        public PowerPointFileReferenceRevision(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
        public long Position { get { long result = 0; var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position"); if (property != null) { if (property.ValueAsLong != null) result = property.ValueAsLong.Value; } return result; } }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ReferencedElement")]
        public virtual FileProductRevision FileProduct
        {
            get
            {
                // Returns null when this file reference points at nothing.
                var referencedItem = Instance?.ReferencedElement;
                if (referencedItem == null)
                    return null;

                // An already wrapped FileProductRevision is returned directly.
                if (referencedItem is FileProductRevision revision)
                    return revision;

                // Any other reference is queried by Id at its ContextRevisionPointId, which keeps
                // the file product in the same revision context as the reference.
                return EntityService.QueryEntity<FileProductRevision>(RiaSession, referencedItem.Id, referencedItem.ContextRevisionPointId);
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.PowerPointConfigurationRevision")]
        public virtual PowerPointConfigurationRevision PowerPointConfiguration
        {
            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                    return null;

                // The parent is used directly when it is a domain element revision and is queried
                // only when it is not.
                IDomainElementRevision domainOwner = owner as IDomainElementRevision;
                if (domainOwner == null)
                    domainOwner = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);

                // Only an owner of the PowerPointConfiguration subtype becomes a new
                // PowerPointConfigurationRevision, and any other owner or a failed lookup gives
                // null.
                if (domainOwner != null && domainOwner.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration")
                    return new PowerPointConfigurationRevision(RiaSession, domainOwner);

                return null;
            }
        }
    }
}
