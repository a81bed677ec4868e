/*
 * Adds the class diagram link view over the dependency's diagram elements and a read-only
 * plain-text form of its note.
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
      /// Covers getters for the Class Diagram Satisfies Req Links.
      /// </summary>
      [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink")]
      public virtual IList<ClassDiagramSatisfiesReqLink> SatisfiesReqLinks
      {
         get
         {
            // As with the other link getters, each read returns a new list, and that list is empty
            // when there is no Instance.
            var entities = new List<ClassDiagramSatisfiesReqLink>();
            if (Instance == null)
               return entities;

            // Only IAbstractDiagramEdge items whose SubtypeName exactly equals the
            // ClassDiagramSatisfiesReqLink name are kept. So, despite its general name,
            // SatisfiesReqLinks covers class diagram links alone.
            foreach (var entity in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink"))
            {
               entities.Add(new ClassDiagramSatisfiesReqLink(this.RiaSession, entity));
            }

            return entities;
         }
      }

      /// <summary>
      /// Covers getters/setters for the Note as Plain Text.
      /// </summary>
      [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
      public string NoteAsPlainText
      {
         get
         {
            // There is no setter, so the text is only read from Instance.NoteAsPlainText, and it
            // is null when no Instance is held.
            return (this.Instance == null) ? null : this.Instance.NoteAsPlainText;
         }
      }
   }
}
