/*
 * Exposes the dependency's owning element, three views over its diagram elements and its
 * RTF-formatted note. Each accessor first checks Instance: getters then yield null or an empty
 * list, and setters do nothing. The three link getters share one pattern. Each keeps the
 * Instance.DiagramElements items that are IAbstractDiagramEdge and whose SubtypeName matches a
 * wrapper's full name, then wraps each match with this wrapper's RiaSession.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
   using global::System;
   using global::System.Collections.Generic;
   using global::System.Collections.ObjectModel;
   using global::System.Linq;
   using global::System.Threading;
   using global::Ixtevo.RiaFramework.RiaServices;
   using global::Ixtevo.RiaFramework.RiaEntityAttributes;
   using global::Ixtevo.RiaFramework.RiaServices.EntityWrapper;
   using global::Ixtevo.Objectif.Components.EntityComponent.Entities;

   partial class SatisfiesReqRship
   {

      /// <summary>
      /// Covers getters/setters for the IElement Parent.
      /// </summary>
      [Subsets(typeof(IElement), "Owner")]
      public virtual IElement ParentElement
      {
         get
         {
            // GetParentAs<IElement> supplies the typed owner, and a missing Instance yields null
            // rather than an exception.
            return (Instance == null) ? null : Instance.GetParentAs<IElement>();
         }

         set
         {
            if(Instance == null)
               return;

            // Null clears Parent outright, while a non-null value is written only when it differs
            // from the current Parent by Equals.
            if (value == null)
            {             
               Instance.Parent = null;
               return;
            }

            if (Instance.Parent == null || !Instance.Parent.Equals(value))
            {
               Instance.Parent = value;
            }
         }
      }

      /// <summary>
      /// Covers getters for the Block Diagram Satisfies Req Links.
      /// </summary>
      [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink")]
      public virtual IList<BlockDiagramSatisfiesReqLink> BlockDiagramSatisfiesReqLinks
      {
         get
         {
            // A new list is built on every read, so changing it never alters
            // Instance.DiagramElements, and two reads return two separate lists.
            var entities = new List<BlockDiagramSatisfiesReqLink>();
            if (Instance == null)
               return entities;

            // Matching uses exact, case-sensitive string equality. Edges whose SubtypeName names
            // another wrapper are skipped, as are diagram elements that are not
            // IAbstractDiagramEdge. Result order follows DiagramElements.
            foreach (var entity in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink"))
            {
               // Each match gets a fresh wrapper that shares this wrapper's session.
               entities.Add(new BlockDiagramSatisfiesReqLink(this.RiaSession, entity));
            }

            return entities;
         }
      }

      /// <summary>
      /// Covers getters for the Internal Block Diagram Satisfies Req Links.
      /// </summary>
      [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink")]
      public virtual IList<InternalBlockDiagramSatisfiesReqLink> InternalBlockDiagramSatisfiesReqLinks
      {
         get
         {
            var entities = new List<InternalBlockDiagramSatisfiesReqLink>();
            if (Instance == null)
               return entities;

            // This is the same filter as the block diagram links but for the internal block
            // diagram name, so a given edge lands in at most one of these lists.
            foreach (var entity in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink"))
            {
               entities.Add(new InternalBlockDiagramSatisfiesReqLink(this.RiaSession, entity));
            }

            return entities;
         }
      }

      /// <summary>
      /// Covers getters for the Use Case Satisfies Req Links.
      /// </summary>
      [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink")]
      public virtual IList<UseCaseSatisfiesReqLink> UseCaseSatisfiesReqLinks
      {
         get
         {
            var entities = new List<UseCaseSatisfiesReqLink>();
            if (Instance == null)
               return entities;

            foreach (var entity in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink"))
            {
               entities.Add(new UseCaseSatisfiesReqLink(this.RiaSession, entity));
            }

            return entities;
         }
      }

      /// <summary>
      /// Covers getters/setters for the Note.
      /// </summary>
      [DomainElementInstancePropertyAttribute]
      [LargeTextFormat("RTF")]
      public string Note
      {
         get
         {
            // With no Instance the note reads as null, not as an empty string.
            return (this.Instance == null) ? null : this.Instance.Note;
         }

         set
         {
            // Writes are dropped silently when there is no Instance.
            if (this.Instance != null)
            {
               this.Instance.Note = value;
            }
         }
      }
   }
}
