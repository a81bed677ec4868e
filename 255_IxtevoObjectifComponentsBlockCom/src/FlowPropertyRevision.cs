/*
 * Presents one stored revision of a flow property as a read-only typed view over an
 * IDomainElementRevision, reached through a RiaSession. The constructor stores both, and every
 * member reads from them on demand, so nothing is cached and each read reflects the wrapped
 * revision at that moment. Plain values come from named entries in DomainElementProperties, with
 * defaults when an entry is absent. Owners are resolved from Parent and wrapped only when their
 * SubtypeName matches. Related dependencies are filtered from Clients, and the session is handed
 * on to every wrapper created here so navigation can continue from it.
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
    /// <summary>Wrapper for Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty</summary>
    [DomainEntityWrapperRevisionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
    [RevisionOfDomainEntityWrapperAttribute(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty))]
    public class FlowPropertyRevision: AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept so that EntityService lookups and the wrappers built by the association getters use
        /// the same session this revision was opened with.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Assigned only in the constructor, which rejects null, and the setter is private, so
        /// after construction it is never null and never changes.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        #region Attributes
        [DomainElementInstancePropertyAttribute()]
        public Int64 Id { get { return Instance != null ? Instance.Id : 0; } }

        [DomainElementInstancePropertyAttribute()]
        public Int64 Version { get { return Instance != null ? Instance.Version : 0; } }

        /// <summary>
        /// Hands the wrapped revision itself to the base class contract, so code holding only an
        /// AbstractDomainEntityWrapperRevision can still reach the underlying entity.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Dereferences Instance directly and relies on the constructor's non-null guarantee.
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
            // Passed straight through, so the caller gets the framework's own stereotype revision
            // object.
            get { return Instance.StereoType; }
        }
        #endregion StereoType // Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementRevision.StereoType

        #region AllProperties
        /// <summary>Reference Attribute to ReadOnlyCollection&lt;IPropertyRevision&gt;</summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
        {
            // Also a pass-through: the read-only collection comes from the wrapped revision and is
            // not copied or filtered here.
            get { return Instance.AllProperties; }
        }
        #endregion AllProperties // Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementRevision.AllProperties
        #endregion Associations
        #region Construction
        /// <summary>
        /// Both arguments are required; a null session or instance throws ArgumentNullException
        /// naming that parameter before anything is assigned.
        /// </summary>
        public FlowPropertyRevision(RiaSession session, IDomainElementRevision instance)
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

      #region ParentElement
      #region In
      /// <summary>Attribute to In</summary>
      [DomainElementPropertyAttribute()]
      public Boolean In
      {
          get 
          {
              Boolean theReturnValue = false;
              // Takes the first property whose name equals "In" exactly, a case-sensitive ordinal
              // comparison, so any later duplicates with the same name are ignored.
              IDomainElementPropertyRevision attribute = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "In");
              if (attribute != null)
              {
                  // Both a missing property and a property whose boolean value is unset yield
                  // false, so false does not distinguish "not set" from "explicitly false".
                  if (attribute.ValueAsBool.HasValue)
                  {
                      theReturnValue = attribute.ValueAsBool.Value;
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // ParentElement.In
      #region Out
      /// <summary>Attribute to Out</summary>
      [DomainElementPropertyAttribute()]
      public Boolean Out
      {
          get 
          {
              Boolean theReturnValue = false;
              // Same lookup as In but keyed on "Out"; the two flags are read independently, so
              // both can be true or both false at once.
              IDomainElementPropertyRevision attribute = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Out");
              if (attribute != null)
              {
                  if (attribute.ValueAsBool.HasValue)
                  {
                      theReturnValue = attribute.ValueAsBool.Value;
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // ParentElement.Out
      #region Description
      /// <summary>Attribute to Description</summary>
      [DomainElementPropertyAttribute()]
      [LargeTextFormatAttribute("RTF")]
      public String Description
      {
          get 
          {
              // Starts as an empty string so callers never receive null. An absent property or a
              // null RTF value both give the empty string; otherwise the raw RTF text is returned
              // unchanged, matching the RTF large-text format declared on the property.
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
      #endregion // ParentElement.Description
      #endregion // ParentElement

      #region DiagramReferenceDiagramElement
      #region Type
      /// <summary>Association to Type</summary>
      [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ReferencedElement")]
      public virtual IElementRevision Type 
      {
          get
          {
              IElementRevision theReturnValue = null;
              // The null-conditional read yields null when there is no referenced element, and the
              // getter then returns null. A referenced element is returned as the IElementRevision
              // it already is.
              IElementRevision referenceToBeConvertedToWrapper = Instance?.ReferencedElement;
              if (referenceToBeConvertedToWrapper != null)
              {
                  theReturnValue = referenceToBeConvertedToWrapper;
                  if (theReturnValue == null)
                  {
                      theReturnValue = EntityService.QueryEntity<IElementRevision>(RiaSession,
                          referenceToBeConvertedToWrapper.Id,
                          referenceToBeConvertedToWrapper.ContextRevisionPointId);
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // DiagramReferenceDiagramElement.Type
      #endregion // DiagramReferenceDiagramElement

      #region FlowProperty
      #region FlowSpecification
      /// <summary>Association to FlowSpecification</summary>
      [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowSpecificationRevision")]
      public virtual FlowSpecificationRevision FlowSpecification 
      {
          get
          {
              FlowSpecificationRevision theReturnValue = null;
              // FlowSpecification and Block both read Parent and differ only in the SubtypeName
              // they accept, so for a given parent at most one of them returns a wrapper. For
              // example, a parent whose SubtypeName is the Block type gives null here and a
              // BlockRevision from Block.
              IElementRevision referenceToBeConvertedToWrapper = Instance?.Parent;
              if (referenceToBeConvertedToWrapper != null)
              {
                  // A parent that already implements IDomainElementRevision is used as is.
                  // Otherwise it is fetched by Id and ContextRevisionPointId, so the result comes
                  // from the same revision context as the reference.
                  IDomainElementRevision domainElementRevision = referenceToBeConvertedToWrapper as IDomainElementRevision;
                  if (domainElementRevision == null)
                  {
                      domainElementRevision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, referenceToBeConvertedToWrapper.Id, referenceToBeConvertedToWrapper.ContextRevisionPointId);
                  }
                  // Any other subtype, or a lookup that returns null, leaves the result null
                  // instead of throwing.
                  if (domainElementRevision != null
                              && domainElementRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")
                  {
                      // A new wrapper is built on every read, so two reads return distinct objects
                      // over the same revision.
                      theReturnValue = new FlowSpecificationRevision(RiaSession, domainElementRevision);
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // FlowProperty.FlowSpecification
      #region Block
      /// <summary>Association to Block</summary>
      [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
      public virtual BlockRevision Block 
      {
          get
          {
              BlockRevision theReturnValue = null;
              // Same resolution as FlowSpecification; only the accepted SubtypeName and the
              // wrapper type differ.
              IElementRevision referenceToBeConvertedToWrapper = Instance?.Parent;
              if (referenceToBeConvertedToWrapper != null)
              {
                  IDomainElementRevision domainElementRevision = referenceToBeConvertedToWrapper as IDomainElementRevision;
                  if (domainElementRevision == null)
                  {
                      domainElementRevision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, referenceToBeConvertedToWrapper.Id, referenceToBeConvertedToWrapper.ContextRevisionPointId);
                  }
                  if (domainElementRevision != null
                              && domainElementRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                  {
                      theReturnValue = new BlockRevision(RiaSession, domainElementRevision);
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // FlowProperty.Block
      #region PortFlowPropertyRships
      /// <summary>Association to PortFlowPropertyRships</summary>
      [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortFlowPropertyRshipRevision")]
      public virtual IList<PortFlowPropertyRshipRevision> PortFlowPropertyRships
      {
          get
          {
              // A fresh list is built on each call. It is empty when no client matches, and adding
              // to it or removing from it does not touch the model.
              IList<PortFlowPropertyRshipRevision> theReturnValue =  new List<PortFlowPropertyRshipRevision>();
              if (Instance == null)
              {
                  return theReturnValue;
              }
              else
              {
                  // OfType drops clients that are not IDomainDependencyRevision before the exact
                  // SubtypeName test, so the foreach variable's type always fits.
                  foreach (IDomainDependencyRevision dependency in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship")) 
                  {
                      // Each matching dependency gets its own wrapper sharing this object's
                      // session.
                      theReturnValue.Add(new PortFlowPropertyRshipRevision(RiaSession, dependency));
                  }
              }
              return theReturnValue;
          }
      }
      #endregion // FlowProperty.PortFlowPropertyRships
      #endregion // FlowProperty
    }
}
