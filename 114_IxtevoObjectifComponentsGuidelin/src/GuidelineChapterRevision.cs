/*
 * Presents one revision of a domain element as a read-only guideline chapter. Scalar values are
 * looked up by name among the element's properties and fall back to 0 or an empty string when the
 * property or its value is missing. Navigation properties build fresh wrapper objects on every
 * read: links come from child elements, reference items come from dependencies and servers, and
 * the owning guideline comes from the parent, each chosen by an exact subtype name. The session
 * and revision are fixed in the constructor, and every wrapper created here receives the same
 * session.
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
    [RevisionOfDomainEntityWrapper(typeof(GuidelineChapter))]
    public class GuidelineChapterRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Only used to pass on to the wrappers built by the navigation properties and to the
        /// fallback query in Guideline.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The constructor rejects null and the setter is private, so once an object exists this
        /// always holds a revision.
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

        /// <summary>
        /// Hands back the same object as Instance, typed as object for code that only knows the
        /// base class.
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
                // Read straight from the revision with no default, unlike the property-backed
                // strings further down.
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
        public GuidelineChapterRevision(RiaSession session, IDomainElementRevision instance) 
        {
            // Both arguments are checked before anything is assigned, so no wrapper exists with
            // only one of them set.
            if (session == null)		
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }

        [DomainElementProperty]
        public long Position 
        {
            get
            {
                var result = 0L;
                // Only the first property named Position counts if several share the name. For
                // example, no such property gives 0, a property whose ValueAsLong is null gives 0,
                // and a value of 3 gives 3.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
                if (property != null)
                    if (property.ValueAsLong != null) 
                        result = (long) property.ValueAsLong;

                return result;
            }
        }

        [DomainElementProperty]
        public string Headline 
        {
            get
            {
                // Starts from an empty string, so callers never get null when the property or its
                // value is absent.
                var result = "";
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Headline");
                if (property != null)
                    if (property.ValueAsString != null) 
                        result = property.ValueAsString;

                return result;
            }
        }

        [DomainElementProperty]
        public string Subheadline 
        {
            get
            {
                var result = "";
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Subheadline");
                if (property != null)
                    if (property.ValueAsString != null) 
                        result = property.ValueAsString;

                return result;
            }
        }

        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Content 
        {
            get
            {
                var result = "";
                // Reads ValueAsRtf rather than ValueAsString, which matches the RTF format
                // declared on this property.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
                if (property != null)
                    if (property.ValueAsRtf != null) 
                        result = property.ValueAsRtf;

                return result;
            }
        }

        [Subsets(typeof (IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineLinkRevision")]
        public virtual System.Collections.Generic.IList<GuidelineLinkRevision> FurtherLinks
        {
            get
            {
                // A new list is built on each read, so adding to or removing from it has no effect
                // on the revision itself.
                System.Collections.Generic.IList<GuidelineLinkRevision> result = new System.Collections.Generic.List<GuidelineLinkRevision>();
                if (Instance == null) return result;
                // Child elements are kept only when their subtype name equals this exact string,
                // so a type whose name differs from it is skipped silently.
                foreach (IDomainElementRevision item in Instance.DomainElements.Where<IDomainElementRevision>
                    (p => p.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineLink"))
                {
                    // Each read creates new wrapper objects, so two reads give distinct wrappers
                    // over the same revisions.
                    result.Add(new GuidelineLinkRevision(RiaSession, item));
                }
                return result;
            }
        }

        [Subsets(typeof (IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineReferenceItemRevision")]
        public virtual System.Collections.Generic.IList<GuidelineReferenceItemRevision> ChildReferenceItems
        {
            get
            {
                System.Collections.Generic.IList<GuidelineReferenceItemRevision> result = new System.Collections.Generic.List<GuidelineReferenceItemRevision>();
                if (Instance == null) return result;
                // OfType drops entries that are not domain dependency revisions before the subtype
                // filter runs. This list differs from ReferenceItems only in reading Dependencies
                // instead of Servers.
                foreach (IDomainDependencyRevision item in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where<IDomainDependencyRevision>
                    (p => p.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem"))
                {
                    result.Add(new GuidelineReferenceItemRevision(RiaSession, item));
                }
                return result;
            }
        }

        [Subsets(typeof (IElementRevision), "Owner", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineRevision")]
        public virtual GuidelineRevision Guideline
        {
            get
            {
                // The owner is taken from the revision's parent. A missing parent gives null
                // instead of an exception.
                IElementRevision entity = Instance?.Parent;

                if (entity == null) return null;
                IDomainElementRevision domainElement = entity as IDomainElementRevision;
                // If the parent is not already a domain element revision, it is fetched through
                // the session using the parent's id and its own revision point.
                if (domainElement == null) domainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);

                // Returns null when the owner is not a guideline, even if the owner exists.
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.Guideline")
                    return new GuidelineRevision(RiaSession, domainElement);
                else return null;
            }
        }

        [Subsets(typeof (IElementRevision), "Servers", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineReferenceItemRevision")]
        public virtual System.Collections.Generic.IList<GuidelineReferenceItemRevision> ReferenceItems
        {
            get
            {
                System.Collections.Generic.IList<GuidelineReferenceItemRevision> result = new System.Collections.Generic.List<GuidelineReferenceItemRevision>();
                if (Instance == null) return result;
                // Uses the same filter and wrapping as ChildReferenceItems but draws from Servers.
                foreach (IDomainDependencyRevision item in Instance.Servers.OfType<IDomainDependencyRevision>().Where<IDomainDependencyRevision>
                    (p => p.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem"))
                {
                    result.Add(new GuidelineReferenceItemRevision(RiaSession, item));
                }
                return result;
            }
        }

        [DomainElementProperty]
        public string ElementLinkLabel 
        {
            get
            {
                var result = "";
                // Uses the same lookup rule as Headline: the first property with this name, or an
                // empty string.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ElementLinkLabel");
                if (property != null)
                    if (property.ValueAsString != null) 
                        result = property.ValueAsString;

                return result;
            }
        }

        [DomainElementProperty]
        public string LinkLabel 
        {
            get
            {
                var result = "";
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LinkLabel");
                if (property != null)
                    if (property.ValueAsString != null) 
                        result = property.ValueAsString;

                return result;
            }
        }
    }
}
