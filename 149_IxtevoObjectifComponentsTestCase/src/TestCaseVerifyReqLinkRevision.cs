/*
 * Read-only view of one historical revision of a TestCaseVerifyReqLink diagram edge, built around
 * an IAbstractDiagramEdgeRevision and the RiaSession it was loaded in. Simple properties forward
 * to the edge instance, while the navigation properties follow the edge's semantic element,
 * source, target and parent to related revisions. Each navigation step uses the related element
 * directly when it already has the needed revision interface, otherwise reloads it through
 * EntityService by Id and ContextRevisionPointId. It then wraps the element only when its
 * SubtypeName matches the expected type and returns null otherwise. The attributes on the class
 * and its properties map this wrapper onto the generic revision model.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    /// <summary>
    /// RevisionWrapper class for TestCaseVerifyReqLink entity wrapper class.
    /// </summary>
    [RevisionOfDomainEntityWrapper(typeof(TestCaseVerifyReqLink))]
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramEdgeRevision))]
    public class TestCaseVerifyReqLinkRevision : AbstractDomainEntityWrapperRevision
    {

        /// <summary>
        /// Kept so the navigation properties can query related entities and create wrappers in the
        /// same session the edge came from.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Set only by the constructor, which rejects null.
        /// </summary>
        public IAbstractDiagramEdgeRevision Instance { get; private set; }


        [DomainElementInstanceProperty]
        public long Id
        {
            // Returns 0 rather than throwing if Instance is null.
            get { return Instance != null ? Instance.Id : default(long); }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : default(long); }
        }

        /// <summary>
        /// Exposes the raw edge revision as object for callers that work through the base class.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }


      [DomainElementInstanceProperty]
      public string Name
      {
          get
          {                                          return Instance.Name;
                                                  }
      }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Constructor.
        /// </summary> 
        public TestCaseVerifyReqLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            Instance = instance;
        }


        /// <summary>
        /// Resolves the relationship this link draws on a diagram: the edge's semantic element
        /// becomes a TestCaseVerifyReqRshpRevision only when it is a dependency of that subtype.
        /// </summary>
        [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyReqRshpRevision")]
        public virtual TestCaseVerifyReqRshpRevision TestCaseVerifyReqRshp
        {
            get 
            {
                var semantic = Instance?.SemanticElement;

                if (semantic == null)
                {
                    return null;
                }

                // If the semantic element is not already a dependency revision, it is loaded again
                // under that interface at its own revision point; a failed load leaves dependency
                // null, and the getter then returns null.
                var dependency = semantic as IDomainDependencyRevision;

                if (dependency == null)
                {
                    dependency = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, semantic.Id, semantic.ContextRevisionPointId);
                }
                if (dependency != null && dependency.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp")
                {
                    return new TestCaseVerifyReqRshpRevision(RiaSession, dependency);
                }
                else
                {
                    return null;
                }
            }
        }


        /// <summary>
        /// Resolves the edge's source end to a TestCaseNodeRevision; a missing source, a failed
        /// query or a different subtype all give null.
        /// </summary>
        public virtual TestCaseNodeRevision TestCaseNode
        {
            get 
            {
                IDiagramElementRevision node = null;
                var source = Instance?.Source;
                if (source != null)
                {
                    var candidate = source as IAbstractDiagramNodeRevision;

                    if (candidate == null)
                    {
                        candidate = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, source.Id, source.ContextRevisionPointId);
                    }
                    node = candidate;
                }
                
                if (node != null && node.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode")
                {
                    // The cast holds because node is only ever assigned the
                    // IAbstractDiagramNodeRevision candidate.
                    return new TestCaseNodeRevision(RiaSession, (IAbstractDiagramNodeRevision)node);
                }
                else
                {
                    return null;
                }
            }
        }



        /// <summary>
        /// Returns the owning diagram as a generic wrapper when the edge's parent is a
        /// RequirementsDiagram; EntityService.GetWrapperInstance builds that wrapper from the
        /// revision type name given as a string.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
        public virtual IDomainEntityWrapper RequirementsDiagram
        {
            get 
            {
                var parent = Instance?.Parent;

                if (parent == null)
                {
                    return null;
                }

                IDiagramElementRevision diagramElement = null;

                var candidate = parent as IDiagramElementRevision;
                if (candidate != null)
                {
                    diagramElement = candidate;
                }
                else
                {
                    diagramElement = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
                }
                // The match is on the wrapper's subtype name, while the wrapper created is the
                // matching revision type; a null diagramElement fails the comparison through the
                // null-conditional operator and gives null.
                if (diagramElement?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision",  diagramElement);
                }
                else
                {
                    return null;
                }
            }
        }


        /// <summary>
        /// Returns the edge's target as a RequirementNodeRevision wrapper; unlike the other ends,
        /// the target is used as it is, with no reload through EntityService.
        /// </summary>
        public virtual IDomainEntityWrapper RequirementNode
        {
            get 
            {
                var target = Instance?.Target;

                if (target == null)
                {
                    return null;
                }

                IDiagramElementRevision diagramElement = target;

                if (diagramElement?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision",  diagramElement);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Same lookup as RequirementsDiagram but for a UseCaseDiagram parent; a parent whose
        /// subtype matches neither diagram name makes both properties return null.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
        public virtual IDomainEntityWrapper UseCaseDiagram
        {
            get 
            {
                var parent = Instance?.Parent;

                if (parent == null)
                {
                    return null;
                }

                IDiagramElementRevision diagramElement = null;

                var candidate = parent as IDiagramElementRevision;
                if (candidate != null)
                {
                    diagramElement = candidate;
                }
                else
                {
                    diagramElement = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
                }
                if (diagramElement?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision",  diagramElement);
                }
                else
                {
                    return null;
                }
            }
        }
}
}
