/*
 * Wraps one revision of a dependency element, registered as the revision of the ContainsReqRship
 * wrapper, and gives a read-only typed view over it. The constructor stores a session and the
 * underlying IDomainDependencyRevision. Every property then reads from that instance when it is
 * accessed, and nothing is cached. The owner and both ends of the dependency become
 * RequirementRevision wrappers only when their SubtypeName names the Requirement wrapper. Diagram
 * edges are filtered by subtype into RequirementContainsLinkRevision wrappers. The same session is
 * handed to each wrapper built here and is used for the fallback entity query.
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

    [RevisionOfDomainEntityWrapper(typeof (Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship))]

    public class ContainsReqRshipRevision : AbstractDomainEntityWrapperRevision {

        /// <summary>
        /// Session passed to every wrapper this class creates and to EntityService.QueryEntity when
        /// a related element has to be fetched again.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }



        /// <summary>
        /// Set only by the constructor, which rejects null, so the members that read it without a
        /// null check depend on that rule.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }



        [DomainElementInstanceProperty]

        public Int64 Id {

           // Falls back to 0 when there is no instance; Version below follows the same rule.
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
        /// Both arguments are required. A null session or instance throws ArgumentNullException
        /// naming that parameter, before either property is assigned.
        /// </summary>
        public ContainsReqRshipRevision(RiaSession session, IDomainDependencyRevision instance) {

            if (session == null) {

                throw new ArgumentNullException("session");

            }

            if (instance == null) {

                throw new ArgumentNullException("instance");

            }



            RiaSession = session;

            Instance = instance;

        }



        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementContainsLinkRevision")]

        public virtual IList<RequirementContainsLinkRevision> RequirementContainsLinks {

            get {

                // A new list is built on every read. Changes to it never reach the model, and
                // repeated reads return distinct lists; with no instance it is returned empty.
                IList<RequirementContainsLinkRevision> requirementContainsLinkItems = new List<RequirementContainsLinkRevision>();

                if (Instance == null) {

                    return requirementContainsLinkItems;

                }



                // Keeps only IAbstractDiagramEdgeRevision items whose SubtypeName equals the full
                // RequirementContainsLink wrapper name exactly. Other element kinds and edges of
                // other subtypes are skipped, and the source order is kept.
                foreach (IAbstractDiagramEdgeRevision diagramElements in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink")) {

                    requirementContainsLinkItems.Add(new RequirementContainsLinkRevision(RiaSession, diagramElements));

                }



                return requirementContainsLinkItems;

            }

        }



        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]

        public virtual RequirementRevision Parent {

            get {

                // Reads the owner through the IDependsRelationshipRevision view of the instance; a
                // missing owner returns null at once.
                IElementRevision repository = ((IDependsRelationshipRevision)Instance)?.Parent;

                if (repository == null) {

                    return null;

                }



                // An owner that is not already an IDomainElementRevision is fetched through the
                // session by its Id and ContextRevisionPointId.
                var revision = repository as IDomainElementRevision;

                if (revision == null) {

                    revision = RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, repository.Id, repository.ContextRevisionPointId);

                }



                // A RequirementRevision is built only when the SubtypeName is exactly the
                // Requirement wrapper name. For example, an owner of any other subtype, or a query
                // that returns null, yields null rather than a wrapper.
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement") {

                    return new RequirementRevision(RiaSession, revision);

                }



                return null;

            }

        }



        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]

        public virtual RequirementRevision SourceRequirement {

            get {

                // Resolved the same way as Parent, but from the client end of the dependency.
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

                // Resolved the same way as Parent, but from the server end of the dependency.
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

           // Gives null rather than an empty string when there is no instance; the attribute marks
           // the text as RTF.
           get { return Instance == null ? null : Instance.Note; }

        }



        [DomainElementProperty]

        public string ReqIfIdentifier {

            get {

                // Default returned when the named property is absent or its value is null.
                string value = ("");

                // Takes the first dependency property whose name matches by case-sensitive
                // equality; any later property with the same name is ignored.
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

                // Same lookup keyed by ReqIfAlternativeID. For example, a matching property whose
                // ValueAsString is null still yields an empty string, never null.
                IDomainDependencyPropertyRevision domPropReq = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "ReqIfAlternativeID");

                if (domPropReq != null && domPropReq.ValueAsString != null) {

                    value = domPropReq.ValueAsString;

                }

                return value;

            }

        }

    }

}
