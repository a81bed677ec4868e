/*
 * Presents one revision of a domain element as a read-only guideline. Its child elements whose
 * subtype name matches the chapter type are wrapped as chapters. Its parent is exposed as a
 * project or an organization revision. The session and revision are fixed in the constructor and
 * reused for every chapter wrapper and owner query.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Linq;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions
{
    [DomainEntityWrapperRevision(typeof (IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Guideline))]
    public class GuidelineRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Passed to each chapter wrapper and to the owner queries.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Guaranteed non-null after construction, because the constructor throws on null and the
        /// setter is private.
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
        public GuidelineRevision(RiaSession session, IDomainElementRevision instance) 
        {
            if (session == null)		
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }

        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineChapterRevision")]
        public virtual IList<GuidelineChapterRevision> Chapters
        {
            get
            {
                // A new list is built on each read. An element with no matching children gives an
                // empty list, not null.
                IList<GuidelineChapterRevision> result = new List<GuidelineChapterRevision>();
                if (Instance == null) return result;
                // The subtype name must match exactly. Children of other subtypes, such as links,
                // are left out.
                foreach (IDomainElementRevision item in Instance.DomainElements.Where<IDomainElementRevision>
                    (p => p.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter"))
                {
                    result.Add(new GuidelineChapterRevision(RiaSession, item));
                }
                return result;
            }
        }

        [Subsets(typeof (IElementRevision), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision Project
        {
            get
            {
                // Project and Organization both start from the same parent, so they describe one
                // owner seen as two different types.
                IElementRevision entity = Instance?.Parent;

                // A parent that is already a project revision is returned as it is. Any other
                // parent is queried as a project by its id and its revision point, so what comes
                // back for a non-project parent depends on that query.
                if (entity == null) return null;
                else if (entity is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision) return (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision)entity;
                else return EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
            }
        }

        [Subsets(typeof (IElementRevision), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.OrganizationRevision Organization
        {
            get
            {
                IElementRevision entity = Instance?.Parent;

                // Follows the same rule as Project: a parent that is already an organization
                // revision is returned directly, and any other parent goes through a session query
                // with its id and revision point.
                if (entity == null) return null;
                else if (entity is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.OrganizationRevision) return (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.OrganizationRevision)entity;
                else return EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.OrganizationRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
            }
        }

    }
}
