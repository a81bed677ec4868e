/*
 * Wraps one revision of a dependency relationship as a test-case attachment revision. Its id,
 * version, name, stereotype and properties are read straight from the wrapped instance, and its
 * three related ends are turned into typed revision wrappers. The constructor refuses a null
 * session or instance. The session is kept only so the relationship getters can query for an end
 * that is not already a domain element or file product revision. Each getter recomputes its result
 * on every read, so repeated reads may repeat the lookup.
 */
using System; 
using Ixtevo.RiaFramework.RiaEntityAttributes; 
using Ixtevo.RiaFramework.RiaServices.EntityWrapper; 
using Ixtevo.RiaFramework.RiaServices; 
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions; 
using System.Collections.ObjectModel; 
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper; 
using Ixtevo.Objectif.Components.EntityComponent.Entities; 
 
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions 
{ 
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))] 
    [RevisionOfDomainEntityWrapper(typeof(TestCaseAttachRship))] 
    public class TestCaseAttachRshipRevision: AbstractDomainEntityWrapperRevision 
    { 
 
        /// <summary>
        /// Used only by the relationship getters below, which pass it to EntityService queries when
        /// an end has to be looked up by id and revision point.
        /// </summary>
        protected RiaSession RiaSession {get; private set;} 
        /// <summary>
        /// Set only by the constructor, which rejects null, so members that read it without a check
        /// depend on that guard.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }
 
        [DomainElementInstanceProperty] 
        public long Id 
        { 
            get 
            { 
                // Falls back to 0 instead of throwing when there is no instance, unlike Name,
                // StereoType and AllProperties below.
                return Instance != null ? Instance.Id : 0; 
            }
        }
 
        [DomainElementInstanceProperty] 
        public long Version 
        { 
            get 
            { 
                return Instance != null ? Instance.Version : 0; 
            }
        }
 
        /// <summary>
        /// Hands back the wrapped revision object itself, typed as object, for callers that need
        /// the underlying instance rather than this wrapper.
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
                // There is no null check here; this relies on the constructor having refused a
                // null instance.
                return Instance.Name; 
            }
        }
 
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.StereoType))] 
        public IStereoTypeRevision StereoType 
        { 
            get 
            { 
                return Instance.StereoType; 
            }
        }
 
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.AllProperties))] 
        public ReadOnlyCollection<IPropertyRevision> AllProperties 
        { 
            get 
            { 
                return Instance.AllProperties; 
            }
        }
 
        public TestCaseAttachRshipRevision(RiaSession session, IDomainDependencyRevision instance) 
        { 
            if (session == null) 
            { 
                throw new ArgumentNullException("session"); 
            }
 
            if (instance == null) 
            { 
                throw new ArgumentNullException("instance"); 
            } 
 
            this.RiaSession = session; 
            this.Instance = instance; 
        } 
 
        /// <summary>
        /// The attribute ties this property to the Owner member of IElementRevision and names
        /// TestCaseRevision as the type it yields.
        /// </summary>
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.Owner), "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")] 
        public virtual TestCaseRevision ParentTestCase
        { 
            get 
            { 
                // The instance is typed only as a dependency revision; if it does not also
                // implement IDependsRelationshipRevision, the cast gives null and so does this
                // property.
                var element = (this.Instance as IDependsRelationshipRevision)?.Parent; 
                if (element == null) 
                { 
                    return null; 
                } 
 
                IDomainElementRevision domainElement = element as IDomainElementRevision; 
                if (domainElement == null) 
                { 
                    // An end that is not already a domain element revision is fetched through the
                    // session by its own Id and ContextRevisionPointId.
                    domainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId); 
                } 
 
                // Only an element whose SubtypeName is the full TestCase type name is wrapped; any
                // other subtype, or a lookup that found nothing, gives null instead of a wrongly
                // typed wrapper.
                if(domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase") 
                { 
                    return new TestCaseRevision(RiaSession, domainElement);
                } 
                return null; 
            }
        }
 
        [Subsets(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ClientElement), "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")] 
        public virtual TestCaseRevision TestCase
        { 
            get 
            { 
                // Same resolution as ParentTestCase, but it starts from the client end of the
                // relationship instead of its parent.
                var element = (this.Instance as IDependsRelationshipRevision)?.ClientElement; 
                if (element == null) 
                { 
                    return null; 
                } 
 
                IDomainElementRevision domainElement = element as IDomainElementRevision; 
                if (domainElement == null) 
                { 
                    domainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId); 
                } 
 
                if(domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase") 
                { 
                    return new TestCaseRevision(RiaSession, domainElement);
                } 
                return null; 
            }
        }
 
        [Subsets(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ServerElement))] 
        public virtual FileProductRevision FileProduct
        { 
            get 
            { 
                var element = (this.Instance as IDependsRelationshipRevision)?.ServerElement; 
                if (element == null) 
                { 
                    return null; 
                } 
 
                // An end that already is a FileProductRevision is returned as it is, with no
                // query.
                FileProductRevision fileProduct = element as FileProductRevision; 
                if (fileProduct != null) 
                { 
                    return fileProduct; 
                } 
                // Otherwise the session is queried by id and context revision point. Unlike the
                // two test-case getters there is no SubtypeName check, so whatever the query
                // returns, including null, is passed through.
                return EntityService.QueryEntity<FileProductRevision>(RiaSession, element.Id, element.ContextRevisionPointId); 
            }
        }
    }
} 
