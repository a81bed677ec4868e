/*
 * Presents a stored diagram edge revision as a typed, read-only goal "owns" link. Identity, name,
 * stereotype and property values are read straight from the wrapped IAbstractDiagramEdgeRevision.
 * Each navigation property follows one reference of that edge and converts it to the narrower
 * revision interface, querying EntityService when the reference is not already of that interface.
 * It wraps the result only when its SubtypeName equals the expected full type name, and returns
 * null otherwise. Every read builds a fresh wrapper; nothing is cached between calls.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
   using System;
   using System.Collections.ObjectModel;
   using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
   using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
   using Ixtevo.RiaFramework.RiaEntityAttributes;
   using Ixtevo.RiaFramework.RiaServices;
   using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
   
   [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
   [RevisionOfDomainEntityWrapper(typeof(GoalOwnsLink))]
   public class GoalOwnsLinkRevision : AbstractDomainEntityWrapperRevision
   {
      /// <summary>
      /// Session handed to every EntityService query and to every wrapper this class creates, so
      /// related revisions are resolved in the same session.
      /// </summary>
      protected RiaSession RiaSession { get; private set; }
      public IAbstractDiagramEdgeRevision Instance { get; private set; }
      
      /// <summary>
      /// Returns 0 when Instance is null. Name, StereoType and AllProperties read Instance with no
      /// such check and rely on the constructor guard.
      /// </summary>
      [DomainElementInstanceProperty]
      public Int64 Id { get { return (Instance != null ? Instance.Id : 0); } }
      [DomainElementInstanceProperty]
      public Int64 Version { get { return (Instance != null ? Instance.Version : 0); } }
      
      public override object GetInstance() { return Instance; }

      [DomainElementInstanceProperty]
      public System.String Name { get { return Instance.Name; } }

      [Subsets(typeof (IElementRevision), "StereoType")]
      public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }
      
      [Subsets(typeof (IElementRevision), "AllProperties")]
      public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }
      
      /// <summary>
      /// Both arguments are required. Because the setters are private, Instance and RiaSession stay
      /// as given here for the object's lifetime.
      /// </summary>
      public GoalOwnsLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
      {
         if (session == null) { throw new ArgumentNullException("session"); }
         if (instance == null) { throw new ArgumentNullException("instance"); }

         RiaSession = session;
         Instance = instance;
      }
      
      [Subsets(typeof (IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.OwnsRelationshipRevision")]
      public virtual OwnsRelationshipRevision OwnsRelationship
      {
         get
         {
            // The semantic element of the edge, or null when the edge has none.
            IElementRevision tempRevision = Instance?.SemanticElement;
            if (tempRevision == null) { return null; }

            IDomainDependencyRevision temp = tempRevision as IDomainDependencyRevision;
            // When the reference is not already a dependency revision, it is fetched by Id at the
            // reference's ContextRevisionPointId, so the result comes from the same revision point
            // rather than a newer one.
            if (temp == null) { temp = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, tempRevision.Id, tempRevision.ContextRevisionPointId); }

            // The subtype check narrows the result. A dependency whose SubtypeName names any other
            // relationship yields null, not a wrapper of the wrong kind.
            return (temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship" ? new OwnsRelationshipRevision(RiaSession, temp) : null);
          }
      }
      
      [Subsets(typeof (IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
      public virtual GoalDiagramRevision GoalDiagram
      {
         get
         {
            // The edge's Parent is treated as its owning diagram. The result is wrapped only if
            // that parent's subtype is GoalDiagram.
            IElementRevision tempRevision = Instance?.Parent;
            if (tempRevision == null) { return null; }

            IAbstractDiagramRevision temp = tempRevision as IAbstractDiagramRevision;
            if (temp == null) { temp = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, tempRevision.Id, tempRevision.ContextRevisionPointId); }

            return (temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram" ? new GoalDiagramRevision(RiaSession, temp) : null);
          }
      }
      
      /// <summary>
      /// Resolves the edge's Source the same way as OwnsRelationship resolves its semantic element.
      /// A source node of any subtype other than StakeholderNode yields null.
      /// </summary>
      public virtual StakeholderNodeRevision SourceNode
      {
         get
         {
            IDiagramElementRevision tempRevision = Instance?.Source;
            if (tempRevision == null) { return null; }

            IAbstractDiagramNodeRevision temp = tempRevision as IAbstractDiagramNodeRevision;
            if (temp == null) { temp = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, tempRevision.Id, tempRevision.ContextRevisionPointId); }

            return (temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode" ? new StakeholderNodeRevision(RiaSession, temp) : null);
          }
      }
      
      public virtual GoalNodeRevision TargetNode
      {
         get
         {
            // The target must be a GoalNode subtype. For example, an edge pointing at a
            // StakeholderNode yields null here.
            IDiagramElementRevision tempRevision = Instance?.Target;
            if (tempRevision == null) { return null; }

            IAbstractDiagramNodeRevision temp = tempRevision as IAbstractDiagramNodeRevision;
            if (temp == null) { temp = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, tempRevision.Id, tempRevision.ContextRevisionPointId); }

            return (temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode" ? new GoalNodeRevision(RiaSession, temp) : null);
          }
      }
   }
}
