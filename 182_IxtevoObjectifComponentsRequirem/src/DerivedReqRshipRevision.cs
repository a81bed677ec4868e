/*
 * Wraps one revision of a dependency element, registered as the revision of the DerivedReqRship
 * wrapper, and gives a read-only typed view over it. The constructor stores a session and the
 * underlying IDomainDependencyRevision, and each property reads that instance on access without
 * caching. The owner and both ends of the dependency are wrapped as RequirementRevision only when
 * their SubtypeName names the Requirement wrapper. Diagram edges are filtered by subtype into
 * RequirementDerivedLinkRevision wrappers. The session is passed to every wrapper built here and
 * is used when a related element must be fetched again.
 */
using System;

using System.Collections.Generic;

using System.Collections.ObjectModel;

using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;



using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.RiaFramework.RiaServices.EntityWrapper;



namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions {



    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]

    [RevisionOfDomainEntityWrapper(typeof (Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship))]

    public class DerivedReqRshipRevision : AbstractDomainEntityWrapperRevision {

        /// <summary>
        /// Session shared with every wrapper created here and used by EntityService.QueryEntity for
        /// the fallback lookup of related elements.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }



        /// <summary>
        /// Assigned only in the constructor, which rejects null, so members that read it directly
        /// depend on that rule.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }



        [DomainElementInstanceProperty]

        public Int64 Id {

           // Returns 0 when there is no instance, as Version below does.
           get { return Instance == null ? 0 : Instance.Id; }

        }



        [DomainElementInstanceProperty]

        public Int64 Version {

           get { return Instance == null ? 0 : Instance.Version; }

        }



        public override object GetInstance() {

           return Instance;

        }



        [DomainElementInstanceProperty]

        public String Name {

           get { return Instance.Name; }

        }



        [Subsets(typeof(IElementRevision), "StereoType")]

        public IStereoTypeRevision StereoType {

           get { return Instance.StereoType; }

        }



        [Subsets(typeof(IElementRevision), "AllProperties")]

        public ReadOnlyCollection<IPropertyRevision> AllProperties {

           get { return Instance.AllProperties; }

        }





        /// <summary>
        /// A null session or instance throws ArgumentNullException naming the parameter, and
        /// neither property is assigned.
        /// </summary>
        public DerivedReqRshipRevision(RiaSession session, IDomainDependencyRevision instance) {

            if (session == null) {

                throw new ArgumentNullException("session");

            }

            if (instance == null) {

                throw new ArgumentNullException("instance");

            }



            RiaSession = session;

            Instance = instance;

        }



        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDerivedLinkRevision")]

        public virtual IList<RequirementDerivedLinkRevision> RequirementDerivedLinks {

            get {

                // Built fresh on each read, so edits to the returned list do not reach the model;
                // with no instance it comes back empty.
                IList<RequirementDerivedLinkRevision> requirementDerivedLinkItems = new List<RequirementDerivedLinkRevision>();

                if (Instance == null) {

                    return requirementDerivedLinkItems;

                }



                // Only IAbstractDiagramEdgeRevision items whose SubtypeName is exactly the
                // RequirementDerivedLink wrapper name pass. Everything else is dropped, and the
                // source order is kept.
                foreach (IAbstractDiagramEdgeRevision diagramElements in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink")) {

                    requirementDerivedLinkItems.Add(new RequirementDerivedLinkRevision(RiaSession, diagramElements));

                }



                return requirementDerivedLinkItems;

            }

        }



        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]

        public virtual RequirementRevision Parent {

            get {

                // Reads the owner through the IDependsRelationshipRevision view of the instance;
                // no owner means null.
                IElementRevision repository = ((IDependsRelationshipRevision)Instance)?.Parent;

                if (repository == null) {

                    return null;

                }



                // When the owner is not itself an IDomainElementRevision, it is queried through
                // the session using its Id and ContextRevisionPointId.
                var revision = repository as IDomainElementRevision;

                if (revision == null) {

                    revision = RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, repository.Id, repository.ContextRevisionPointId);

                }



                // Wraps the result only when its SubtypeName exactly equals the Requirement
                // wrapper name. For example, an owner of a different subtype, or a null query
                // result, returns null.
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement") {

                    return new RequirementRevision(RiaSession, revision);

                }



                return null;

            }

        }



        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]

        public virtual RequirementRevision SourceRequirement {

            get {

                // Resolved as in Parent, starting from the client end of the dependency.
                IElementRevision repository = ((IDependsRelationshipRevision)Instance)?.ClientElement;

                if (repository == null) {

                    return null;

                }



                var revision = repository as IDomainElementRevision;

                if (revision == null) {

                    revision = RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, repository.Id, repository.ContextRevisionPointId);

                }



                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement") {

                    return new RequirementRevision(RiaSession, revision);

                }



                return null;

            }

        }



        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]

        public virtual RequirementRevision TargetRequirement {

            get {

                // Resolved as in Parent, starting from the server end of the dependency.
                IElementRevision repository = ((IDependsRelationshipRevision)Instance)?.ServerElement;

                if (repository == null) {

                    return null;

                }



                var revision = repository as IDomainElementRevision;

                if (revision == null) {

                    revision = RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, repository.Id, repository.ContextRevisionPointId);

                }



                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement") {

                    return new RequirementRevision(RiaSession, revision);

                }



                return null;

            }

        }



        [DomainElementInstanceProperty]

        [LargeTextFormat("RTF")]

        public String Note {

           // Returns null, not an empty string, when there is no instance; the attribute declares
           // the text as RTF.
           get { return Instance == null ? null : Instance.Note; }

        }



        [DomainElementProperty]

        public string ReqIfIdentifier {

            get {

                // Default returned if no matching property exists or its value is null.
                string value = ("");

                // Uses the first dependency property whose name equals ReqIfIdentifier exactly,
                // case-sensitive; duplicates after it are ignored.
                IDomainDependencyPropertyRevision domPropReq = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "ReqIfIdentifier");

                if (domPropReq != null && domPropReq.ValueAsString != null) {

                    value = domPropReq.ValueAsString;

                }

                return value;

            }

        }



        [DomainElementProperty]

        public string ReqIfAlternativeID {

            get {

                string value = ("");

                // Same lookup keyed by ReqIfAlternativeID. For example, a match whose
                // ValueAsString is null still produces an empty string.
                IDomainDependencyPropertyRevision domPropReq = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "ReqIfAlternativeID");

                if (domPropReq != null && domPropReq.ValueAsString != null) {

                    value = domPropReq.ValueAsString;

                }

                return value;

            }

        }

    }

}
