/*
 * Gives a read-only view of one compare-directory settings element as it stood at a given
 * revision. The wrapper holds a session and an IDomainElementRevision, and each setting getter
 * looks up a named entry in that revision's DomainElementProperties, falling back to false or an
 * empty string when the entry is absent or has no value. The owning project user comes from the
 * revision's Parent: it is returned directly when it already is a ProjectUserRevision, and
 * otherwise it is queried through the entity service. The extension class builds these wrappers
 * from a live CompareDirectorySettings, either for one revision point or for each revision in a
 * time range, and keeps only revisions whose subtype name matches the settings type.
 */
using System;
using System.Linq;

using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappersRevisions
{
    /// <summary>
    /// Revision of <see cref="CompareDirectorySettings"/>.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(CompareDirectorySettings))]
    public class CompareDirectorySettingsRevision : AbstractDomainEntityWrapperRevision
    {

        /// <summary>
        /// Set once in the constructor and used by the ProjectUser getter to query the owner when
        /// the parent is not already a project user revision.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The constructor rejects null, so the getters below that dereference it directly rely on
        /// that check.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            // Falls back to 0 when there is no wrapped revision; Version below does the same.
            get { return Instance?.Id ?? 0; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance?.Version ?? 0; }
        }

        /// <summary>
        /// Hands back the wrapped element revision, not this wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                // Name, StereoType and AllProperties pass straight through to the wrapped revision
                // without any lookup in DomainElementProperties.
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
        /// <summary>
        /// All the properties of this element
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }


        /// <summary>
        /// Creates a new instance of <see cref="CompareDirectorySettingsRevision"/> class on the provided data context for the provided instance.
        /// </summary>
        /// <param name="session">Session in whose context the wrapper is valid.</param>
        /// <param name="instance">Object instance to be wrapped.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <para>When <paramref name="session" /> is null.</para>
        /// <para>-or-</para>
        /// <para>When <paramref name="instance" /> is null.</para>
        /// </exception>
        public CompareDirectorySettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Validating both arguments here is what lets every getter use Instance without a null
            // check of its own.
            if (session == null)
                throw new System.ArgumentNullException("session");
            if (instance == null)
                throw new System.ArgumentNullException("instance");

            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// Sets all compare directory columns to visible.
        /// </summary>
        [DomainElementProperty]
        public bool AllColumnsVisible
        {
            get
            {
                bool result = false;
                // Each setting is stored as a named property on the element; the lookup matches
                // PropertyName exactly and takes the first match if the name occurs more than
                // once.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AllColumnsVisible");
                // A missing property and a property whose ValueAsBool is null both leave result at
                // false.
                if (property != null)
                {
                    if (property.ValueAsBool.HasValue)
                    {
                        result = property.ValueAsBool.Value;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Contains the ProjectUser
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision ProjectUser
        {
            get
            {
                // The owner is the parent element of this revision, and no parent yields null.
                var elementOwner = this.Instance?.Parent;
                if (elementOwner == null)
                    return null;

                // A parent that already is a ProjectUserRevision is returned as is, with no query.
                var ownerAsRevision = elementOwner as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision;
                if (ownerAsRevision != null)
                    return ownerAsRevision;

                // Otherwise the owner is fetched through the entity service using the parent's Id
                // and its ContextRevisionPointId.
                return EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision>(RiaSession, elementOwner.Id, elementOwner.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Sets compare directory to display only changed products.
        /// </summary>
        [DomainElementProperty]
        public bool IsFilteringUnchangedProducts
        {
            get
            {
                bool result = false;
                // Same pattern as AllColumnsVisible: an absent entry or a null ValueAsBool reads
                // as false.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsFilteringUnchangedProducts");
                if (property != null)
                {
                    if (property.ValueAsBool.HasValue)
                    {
                        result = property.ValueAsBool.Value;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Sets the compare Requirements expander to expanded.
        /// </summary>
        [DomainElementProperty]
        public bool IsRequirementsExpanded
        {
            get
            {
                bool result = false;
                // An absent entry or a null ValueAsBool reads as false, so the expander is
                // collapsed unless the setting is explicitly true.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsRequirementsExpanded");
                if (property != null)
                {
                    if (property.ValueAsBool.HasValue)
                    {
                        result = property.ValueAsBool.Value;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Contains the recently satisfied Requirements.
        /// </summary>
        [DomainElementProperty]
        public string RecentlySatisfiedRequirements
        {
            get
            {
                // Starting from an empty string means a missing property and a null ValueAsString
                // both come back as "", never as null.
                string result = "";
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RecentlySatisfiedRequirements");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
        }
    }

    /// <summary>
    /// Extensions that turn a live CompareDirectorySettings wrapper into revision wrappers bound to
    /// a session.
    /// </summary>
    public static class CompareDirectorySettingsRevisionExtension
    {
        public static CompareDirectorySettingsRevision GetRevisionByRevisionPointId(this CompareDirectorySettings wrapper, RiaSession session, long revisionPointId)
        {
            // Bad arguments raise ArgumentException here, whereas the revision constructor raises
            // ArgumentNullException.
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            // A revision point id of 0 is treated as not set and rejected.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            // Asks the live element for its revision at that point; the result may be null.
            var instanceRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The subtype name must be exactly the settings type's full name, so a revision of
            // another subtype, or no revision at all, yields null instead of a wrapper.
            if (instanceRevision != null && instanceRevision.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.CompareDirectorySettings")
                return new CompareDirectorySettingsRevision(session, instanceRevision);

            return null;
        }

        public static System.Collections.Generic.IList<CompareDirectorySettingsRevision> GetRevisionsByRevisionTime(this CompareDirectorySettings wrapper, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            // Equal start and end times pass; only a start later than the end throws.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            System.Collections.Generic.IList<CompareDirectorySettingsRevision> result = new System.Collections.Generic.List<CompareDirectorySettingsRevision>();

            // A wrapper with no live instance yields an empty list rather than an exception.
            if (wrapper.Instance == null)
                return result;

            var instanceRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);

            // Revisions of other subtypes are dropped, so the list can be shorter than the number
            // of revisions in the range; the order is that of the returned sequence.
            foreach (var instanceRevision in instanceRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.CompareDirectorySettings"))
                result.Add(new CompareDirectorySettingsRevision(session, instanceRevision));

            return result;
        }

    }

}
