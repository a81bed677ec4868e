/*
 * Presents one revision of a domain element as a read-only guideline link. It carries a URL read
 * from the element's named properties and navigates up to its owning chapter. The session and
 * revision are fixed in the constructor. The session is passed to the chapter wrapper and used for
 * the fallback query when the parent is not already a domain element revision.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions
{
    [DomainEntityWrapperRevision(typeof (IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(GuidelineLink))]
    public class GuidelineLinkRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept for building the chapter wrapper and for the query in Chapter.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Never null after construction, because the constructor throws on null and the setter is
        /// private.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                return (Instance != null) ? Instance.Id : 0;
            }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return (Instance != null) ? Instance.Version : 0;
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
                return Instance.Name;
            }
        }

        // Conversion of return value has not been implemented in sourceGenerator.
        // Return value is therefore exposed without conversion.
        [Subsets(typeof (IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get 
            {
                return Instance.StereoType;
            }
        }

        // Conversion of return value has not been implemented in sourceGenerator.
        // Return value is therefore exposed without conversion.
        [Subsets(typeof (IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get 
            {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Do not use. For Ria internal purposes only!
        /// </summary>
        public GuidelineLinkRevision(RiaSession session, IDomainElementRevision instance) 
        {
            if (session == null)		
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }

        [DomainElementProperty]
        public string Url 
        {
            get
            {
                var result = "";
                // The first property named Url wins. A missing property or a null string value
                // gives an empty string, never null.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Url");
                if (property != null)
                    if (property.ValueAsString != null) 
                        result = property.ValueAsString;

                return result;
            }
        }

        [Subsets(typeof (IElementRevision), "Owner", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineChapterRevision")]
        public virtual GuidelineChapterRevision Chapter
        {
            get
            {
                // Reads the parent as the owner. A link without a parent yields null here rather
                // than an exception.
                IElementRevision entity = Instance?.Parent;

                if (entity == null) return null;
                IDomainElementRevision domainElement = entity as IDomainElementRevision;
                // When the parent is some other kind of element revision, it is reloaded by id at
                // the parent's revision point through the session.
                if (domainElement == null) domainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);

                // The owner is wrapped only when its subtype name matches the chapter type
                // exactly, so a link owned by anything else reports no chapter.
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter")
                    return new GuidelineChapterRevision(RiaSession, domainElement);
                else return null;
            }
        }

    }
}
