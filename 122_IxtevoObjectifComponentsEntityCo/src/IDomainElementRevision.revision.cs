/*
 * Holds a read-only revision of a domain element, extending IElementRevision with template and
 * subtype names and with lookups of its property revisions and owner. DomainElementProperties
 * passes this element's _iDomainElementId against the DomainElement column of
 * IDomainElementPropertyRevision rows, the counterpart of that class's DomainElement lookup. Each
 * lookup runs a new RevisionQueryService call on every access. It comes as a form using
 * ContextRevisionPointId, one taking a revision point and, for the properties, one taking an
 * IEntityRevisionCache.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Runtime.CompilerServices;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions {
  [global::Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityType(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
  public class IDomainElementRevision : IElementRevision {

    #region Internals

    long _iDomainElementRevisionPointId;
    /// <summary>
    /// The property collection is queried by this entity id, not by the revision-point key.
    /// </summary>
    long _iDomainElementId;
    string _templateName;
    string _subtypeName;

    #endregion

    #region Properties

    #region Reference  properties
    #endregion

    #region Value properties

    public virtual Int64 IDomainElementRevisionPointId {
      get { return _iDomainElementRevisionPointId; }
    }

    public virtual Int64 IDomainElementId {
      get { return _iDomainElementId; }
    }

    public virtual String TemplateName {
      get { return _templateName; }
    }

    public virtual String SubtypeName {
      get { return _subtypeName; }
    }
    #endregion

    #region Related Properties

    #endregion

    #region Navigational Properties

    /// <summary>
    /// Returns a ReadOnlyCollection, so callers cannot add or remove items. A new query runs on
    /// each read, so copy it to a local before looping over it repeatedly.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision> DomainElementProperties {
      get { return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision>(_session, "IDomainElementPropertyRevision", "IDomainElementPropertyRevision", "IDomainElementPropertyId", "DomainElement", "IDomainElementPropertyRevisionPointId", _iDomainElementId, ContextRevisionPointId); }
    }

    /// <summary>
    /// The owner comes from the inherited _owner and is typed as plain IElementRevision, whereas
    /// IAttributeRevision.Parent is typed IClassRevision.
    /// </summary>
    [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision Parent {
      get { return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(_session, "IElementRevision", "IElementId", "IElementRevisionPointId", _owner, ContextRevisionPointId);}
    }

    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision> GetDomainElementProperties(long contextRevisionPointId) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision>(_session, "IDomainElementPropertyRevision", "IDomainElementPropertyRevision", "IDomainElementPropertyId", "DomainElement", "IDomainElementPropertyRevisionPointId", _iDomainElementId, contextRevisionPointId); }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision GetParent(long contextRevisionPointId) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(_session, "IElementRevision", "IElementId", "IElementRevisionPointId", _owner, contextRevisionPointId); }

    /// <summary>
    /// Still uses ContextRevisionPointId. Call GetDomainElementProperties(long) to read the
    /// properties at another revision point.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision> GetDomainElementProperties(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision>(_session, "IDomainElementPropertyRevision", "IDomainElementPropertyRevision", "IDomainElementPropertyId", "DomainElement", "IDomainElementPropertyRevisionPointId", _iDomainElementId, ContextRevisionPointId, entityRevisionCache);
    }

    #endregion
    #endregion

    #region Methods

    #endregion
  }
}
