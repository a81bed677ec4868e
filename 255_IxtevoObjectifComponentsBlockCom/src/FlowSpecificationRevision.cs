/*
 * Presents one stored revision of a flow specification as a read-only typed view over an
 * IDomainElementRevision, reached through a RiaSession. The constructor stores both, and every
 * member reads from them on demand without caching. The description comes from a named entry in
 * DomainElementProperties. The child lists come from DiagramElements, DomainElements,
 * Dependencies, Servers and Clients, each filtered by an exact SubtypeName and wrapped, with the
 * session handed on. Package and ParentAsPattern both resolve Parent, using it directly when it
 * already has the wanted type and otherwise querying EntityService by Id and revision point.
 */
#region Using
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using BlockEntityWrappers = Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using System.Collections.Generic;

#endregion Using

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>Wrapper for Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification</summary>
    [DomainEntityWrapperRevisionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
    [RevisionOfDomainEntityWrapperAttribute(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification))]
    public class FlowSpecificationRevision: AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Shared with every wrapper this class creates and used for EntityService lookups, so
        /// navigation stays within one session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Set only by the constructor, which rejects null, and the setter is private, so it is
        /// never null once the object exists.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        #region Attributes
        [DomainElementInstancePropertyAttribute()]
        public Int64 Id { get { return Instance != null ? Instance.Id : 0; } }

        [DomainElementInstancePropertyAttribute()]
        public Int64 Version { get { return Instance != null ? Instance.Version : 0; } }

        /// <summary>
        /// Returns the wrapped revision itself for code that only knows the base class.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Reads Instance without a guard, relying on the constructor's non-null check.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public String Name { get { return Instance.Name; } }
        #endregion Attributes

        #region Associations

        #region StereoType
        /// <summary>Reference Attribute to Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision</summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            // Passed through unchanged from the wrapped revision.
            get { return Instance.StereoType; }
        }
        #endregion StereoType // Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementRevision.StereoType

        #region AllProperties
        /// <summary>Reference Attribute to ReadOnlyCollection&lt;IPropertyRevision&gt;</summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
        {
            // Passed through as the wrapped revision's own read-only collection, with no copying
            // or filtering.
            get { return Instance.AllProperties; }
        }
        #endregion AllProperties // Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementRevision.AllProperties
        #endregion Associations
        #region Construction
        /// <summary>
        /// A null session or instance throws ArgumentNullException naming that parameter, so a
        /// half-built wrapper is never returned.
        /// </summary>
        public FlowSpecificationRevision(RiaSession session, IDomainElementRevision instance)
            : base()
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
            Instance = instance;
        }
        #endregion Construction

      #region DomainElement
      #region Description
      /// <summary>Attribute to Description</summary>
      [DomainElementPropertyAttribute()]
      [LargeTextFormatAttribute("RTF")]
      public String Description
      {
          get 
          {
              // Defaults to the empty string. Only a property named exactly "Description" with a
              // non-null RTF value replaces it, and the first such entry wins if names repeat.
              String theReturnValue = "";
              IDomainElementPropertyRevision attribute = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
              if (attribute != null)
              {
                  if (attribute.ValueAsRtf != null)
                  {
                      theReturnValue = attribute.ValueAsRtf;
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // DomainElement.Description
      #region FlowSpecificationNodes
      /// <summary>Association to FlowSpecificationNodes</summary>
      [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowSpecificationNodeRevision")]
      public virtual IList<FlowSpecificationNodeRevision> FlowSpecificationNodes
      {
          get
          {
              // Each association getter below builds a new list per call, so callers may modify it
              // freely, and an element with no matching children gives an empty list, not null.
              IList<FlowSpecificationNodeRevision> theReturnValue =  new List<FlowSpecificationNodeRevision>();
              if (Instance == null)
              {
                  return theReturnValue;
              }
              else
              {
                  // OfType keeps only diagram nodes, then the exact SubtypeName comparison selects
                  // flow specification nodes. Other diagram elements, such as nodes of other
                  // subtypes, are skipped silently.
                  foreach (IAbstractDiagramNodeRevision referenceToBeConvertedToWrapper in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode")) 
                  {
                      // Each node is wrapped with the shared session, so its own navigation uses
                      // the same context.
                      theReturnValue.Add(new FlowSpecificationNodeRevision(RiaSession, referenceToBeConvertedToWrapper));
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // DomainElement.FlowSpecificationNodes
      #region FlowProperties
      /// <summary>Association to FlowProperties</summary>
      [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPropertyRevision")]
      public virtual IList<FlowPropertyRevision> FlowProperties
      {
          get
          {
              IList<FlowPropertyRevision> theReturnValue =  new List<FlowPropertyRevision>();
              if (Instance == null)
              {
                  return theReturnValue;
              }
              else
              {
                  // No OfType step here: DomainElements is filtered only by SubtypeName, and each
                  // match is wrapped as a FlowPropertyRevision.
                  foreach (IDomainElementRevision referenceToBeConvertedToWrapper in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty")) 
                  {
                      // The FlowPropertyRevision constructor throws on null, so these wrappers get
                      // the same non-null guarantee as this one.
                      theReturnValue.Add(new FlowPropertyRevision(RiaSession, referenceToBeConvertedToWrapper));
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // DomainElement.FlowProperties
      #endregion // DomainElement

      #region DomainReferenceDiagramElement
      #region ChildGeneralisationRelationships
      /// <summary>Association to ChildGeneralisationRelationships</summary>
      [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
      public virtual IList<GeneralisationRelationshipRevision> ChildGeneralisationRelationships
      {
          get
          {
              // Three getters return GeneralisationRelationshipRevision lists filtered by the same
              // subtype and differ only in the source collection: this one uses Dependencies,
              // SuperFlowSpecifications uses Servers, and SubFlowSpecifications uses Clients.
              IList<GeneralisationRelationshipRevision> theReturnValue =  new List<GeneralisationRelationshipRevision>();
              if (Instance == null)
              {
                  return theReturnValue;
              }
              else
              {
                  // Non-dependency entries are removed by OfType before the subtype test, so mixed
                  // content in Dependencies does not break the loop.
                  foreach (IDomainDependencyRevision dependency in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")) 
                  {
                      theReturnValue.Add(new GeneralisationRelationshipRevision(RiaSession, dependency));
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // DomainReferenceDiagramElement.ChildGeneralisationRelationships
      #region Package
      /// <summary>Association to Package</summary>
      [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
      public virtual IPackageRevision Package 
      {
          get
          {
              IPackageRevision theReturnValue = null;
              // The null-conditional read makes a missing parent give null without a lookup.
              IElementRevision referenceToBeConvertedToWrapper = Instance?.Parent;
              if (referenceToBeConvertedToWrapper != null)
              {
                  // The cheap type test comes first; a query is issued only when the parent object
                  // is not already an IPackageRevision.
                  theReturnValue = referenceToBeConvertedToWrapper as IPackageRevision;
                  if (theReturnValue == null)
                  {
                      // The fallback looks the parent up by its Id in its own
                      // ContextRevisionPointId, and whatever the lookup returns, including null,
                      // becomes the result.
                      theReturnValue = EntityService.QueryEntity<IPackageRevision>(RiaSession,
                          referenceToBeConvertedToWrapper.Id,
                          referenceToBeConvertedToWrapper.ContextRevisionPointId);
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // DomainReferenceDiagramElement.Package
      #region SuperFlowSpecifications
      /// <summary>Association to SuperFlowSpecifications</summary>
      [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
      public virtual IList<GeneralisationRelationshipRevision> SuperFlowSpecifications
      {
          get
          {
              // Servers supplies the dependencies here; the filter and wrapping match
              // ChildGeneralisationRelationships.
              IList<GeneralisationRelationshipRevision> theReturnValue =  new List<GeneralisationRelationshipRevision>();
              if (Instance == null)
              {
                  return theReturnValue;
              }
              else
              {
                  // Only generalisation relationships survive the OfType and SubtypeName filters;
                  // other server dependencies are ignored.
                  foreach (IDomainDependencyRevision dependency in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")) 
                  {
                      theReturnValue.Add(new GeneralisationRelationshipRevision(RiaSession, dependency));
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // DomainReferenceDiagramElement.SuperFlowSpecifications
      #region SubFlowSpecifications
      /// <summary>Association to SubFlowSpecifications</summary>
      [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
      public virtual IList<GeneralisationRelationshipRevision> SubFlowSpecifications
      {
          get
          {
              // Clients supplies the dependencies here, the counterpart of the Servers-based
              // SuperFlowSpecifications.
              IList<GeneralisationRelationshipRevision> theReturnValue =  new List<GeneralisationRelationshipRevision>();
              if (Instance == null)
              {
                  return theReturnValue;
              }
              else
              {
                  // Same two-stage filter as the other generalisation getters, applied to Clients.
                  foreach (IDomainDependencyRevision dependency in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")) 
                  {
                      theReturnValue.Add(new GeneralisationRelationshipRevision(RiaSession, dependency));
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // DomainReferenceDiagramElement.SubFlowSpecifications
      #region ParentAsPattern
      /// <summary>Association to ParentAsPattern</summary>
      [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
      public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision ParentAsPattern 
      {
          get
          {
              Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision theReturnValue = null;
              // Reads the same Parent as Package but asks for a PatternRevision, so one parent can
              // satisfy Package, ParentAsPattern, both, or neither, depending on its type and the
              // lookups.
              IElementRevision referenceToBeConvertedToWrapper = Instance?.Parent;
              if (referenceToBeConvertedToWrapper != null)
              {
                  // As with Package, the as-cast avoids a query when the parent object already has
                  // the target type.
                  theReturnValue = referenceToBeConvertedToWrapper as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision;
                  if (theReturnValue == null)
                  {
                      // The fallback query uses the parent's Id and ContextRevisionPointId, and
                      // its result, possibly null, is returned unchanged.
                      theReturnValue = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision>(RiaSession,
                          referenceToBeConvertedToWrapper.Id,
                          referenceToBeConvertedToWrapper.ContextRevisionPointId);
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // DomainReferenceDiagramElement.ParentAsPattern
      #endregion // DomainReferenceDiagramElement
    }
}
