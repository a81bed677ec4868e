/*
 * Gives a read-only view of one upload-file-products settings element at a given revision. The
 * wrapper keeps a session and an IDomainElementRevision: the UploadSetting getter reads a named
 * string entry from the revision's DomainElementProperties, and the other members pass through to
 * the wrapped revision. The owning database user comes from the revision's Parent, either cast
 * directly or queried through the entity service by Id and context revision point. The extension
 * class creates these wrappers from a live UploadFileProductsSettings for a single revision point
 * or for each revision in a time range, keeping only revisions of the matching subtype.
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
    /// Revision of <see cref="UploadFileProductsSettings"/>.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(UploadFileProductsSettings))]
    public class UploadFileProductsSettingsRevision : AbstractDomainEntityWrapperRevision
    {

        /// <summary>
        /// Set once in the constructor; the DatabaseUser getter needs it to query the owner when
        /// the parent is not already a DatabaseUserRevision.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Never null after construction, which the pass-through getters depend on.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            // Yields 0 when there is no wrapped revision, as does Version.
            get { return Instance?.Id ?? 0; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance?.Version ?? 0; }
        }

        /// <summary>
        /// Returns the wrapped element revision itself rather than the wrapper.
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
        /// Creates a new instance of <see cref="UploadFileProductsSettingsRevision"/> class on the provided data context for the provided instance.
        /// </summary>
        /// <param name="session">Session in whose context the wrapper is valid.</param>
        /// <param name="instance">Object instance to be wrapped.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <para>When <paramref name="session" /> is null.</para>
        /// <para>-or-</para>
        /// <para>When <paramref name="instance" /> is null.</para>
        /// </exception>
        public UploadFileProductsSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both checks run before any field is set, so every getter can dereference Instance
            // without guarding it.
            if (session == null)
                throw new System.ArgumentNullException("session");
            if (instance == null)
                throw new System.ArgumentNullException("instance");

            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// Contains the upload settings
        /// </summary>
        [DomainElementProperty]
        public string UploadSetting
        {
            get
            {
                string result = "";
                // Looks up the setting by exact PropertyName and takes the first match if the name
                // appears more than once.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "UploadSetting");
                // A missing entry and a null ValueAsString both leave result as "", so this getter
                // never returns null.
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
        }
        /// <summary>
        /// Contains the DatabaseUser
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision DatabaseUser
        {
            get
            {
                // The owning database user is the parent of this revision; no parent yields null.
                var elementOwner = this.Instance?.Parent;
                if (elementOwner == null)
                    return null;

                // A parent that already is a DatabaseUserRevision is returned directly, so no
                // query is made.
                var ownerAsRevision = elementOwner as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision;
                if (ownerAsRevision != null)
                    return ownerAsRevision;

                // Otherwise the owner is looked up through the entity service using the parent's
                // Id and its ContextRevisionPointId.
                return EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision>(RiaSession, elementOwner.Id, elementOwner.ContextRevisionPointId);
            }
        }


    }

    /// <summary>
    /// Extensions that produce revision wrappers from a live UploadFileProductsSettings.
    /// </summary>
    public static class UploadFileProductsSettingsRevisionExtension
    {
        public static UploadFileProductsSettingsRevision GetRevisionByRevisionPointId(this UploadFileProductsSettings wrapper, RiaSession session, long revisionPointId)
        {
            // Invalid arguments raise ArgumentException, unlike the revision constructor, which
            // raises ArgumentNullException.
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            // A revision point id of 0 counts as unset and is rejected.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            // Fetches the live element's revision at that point, which may be null.
            var instanceRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // Only a revision whose subtype name exactly matches the settings type's full name is
            // wrapped; anything else returns null.
            if (instanceRevision != null && instanceRevision.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.UploadFileProductsSettings")
                return new UploadFileProductsSettingsRevision(session, instanceRevision);

            return null;
        }

        public static System.Collections.Generic.IList<UploadFileProductsSettingsRevision> GetRevisionsByRevisionTime(this UploadFileProductsSettings wrapper, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");

            // A start equal to the end is accepted; only a start after the end throws.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            System.Collections.Generic.IList<UploadFileProductsSettingsRevision> result = new System.Collections.Generic.List<UploadFileProductsSettingsRevision>();

            // Without a live instance the empty list is returned instead of an exception.
            if (wrapper.Instance == null)
                return result;

            var instanceRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);

            // Revisions of other subtypes are skipped, and the kept ones stay in the order the
            // range query returned them.
            foreach (var instanceRevision in instanceRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.UploadFileProductsSettings"))
                result.Add(new UploadFileProductsSettingsRevision(session, instanceRevision));

            return result;
        }

    }

}
