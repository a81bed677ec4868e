using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions
{
  [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
  [RevisionOfDomainEntityWrapper(typeof(GeneratedExcelFileConfiguration))]
  public class GeneratedExcelFileConfigurationRevision : AbstractDomainEntityWrapperRevision
  {
    protected RiaSession RiaSession { get; private set; }

    public IDomainElementRevision Instance { get; private set; }

    /// <summary>
    /// Returns the database identifier of the <see cref="IElementRevision"/> the Wrapper wraps.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id
    {
      get
      {
        // Gives 0 when no instance is wrapped instead of throwing.
        return (Instance != null ? Instance.Id : default(long));
      }
    }

    /// <summary>
    /// Returns the version number of the <see cref="IElementRevision"/> the Wrapper wraps.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Version
    {
      get
      {
        return (Instance != null ? Instance.Version : default(long));
      }
    }

    /// <inheritdoc />
    public override object GetInstance()
    {
      return Instance;
    }

    #region DomainProperties

    [DomainElementInstanceProperty]
    public String Name
    {
      get
      {
        // Unlike Id and Version, this getter does not check Instance for null before using it.
        return Instance.Name;
      }
    }

    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType
    {
      get
      {
        return Instance.StereoType;
      }
    }

    [Subsets(typeof(IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties
    {
      get
      {
        return Instance.AllProperties;
      }
    }

    #endregion

    #region DomainProperties for IDomainElementRevision

    /// <summary>
    /// Creates a new instance of the GeneratedExcelFileConfigurationRevision wrapper.
    /// </summary>
    /// <param name="session">The RIA session on which the domain element the wrapper wraps was retrieved from.</param>
    /// <param name="instance">The domain element instance for which a wrapper is required.</param>
    public GeneratedExcelFileConfigurationRevision(RiaSession session, IDomainElementRevision instance)
    {
      if (session == null)
      {
        throw new ArgumentNullException("session");
      }
      if (instance == null)
      {
        throw new ArgumentNullException("instance");
      }
      // Both arguments were checked above, so Instance is never null on an object built through
      // this constructor; the null checks in the getters below only matter for instances created
      // some other way.
      RiaSession = session;
      Instance = instance;
    }

    /// <summary>
    /// StartRow of type Long.
    /// </summary>
    [DomainElementProperty]
    public Int64 StartRow
    {
      get
      {
        var result = default(Int64);
        // FirstOrDefault takes the first property named "StartRow"; any later duplicates are
        // ignored. With no property or no stored value the result is 0, which callers cannot tell
        // from an explicit 0.
        var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StartRow");
        if (prop != null)
        {
          var value = prop.ValueAsLong;
          if (value != null)
          {
            result = value.Value;
          }
        }

        return result;
      }
    }

    /// <summary>
    /// CreateHeadings of type Boolean.
    /// </summary>
    [DomainElementProperty]
    public Boolean CreateHeadings
    {
      get
      {
        var result = default(Boolean);
        // With no property or a null value this reads as false, the same as an explicit false.
        var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CreateHeadings");
        if (prop != null)
        {
          var value = prop.ValueAsBool;
          if (value != null)
          {
            result = value.Value;
          }
        }

        return result;
      }
    }

    /// <summary>
    /// OpenFileAfterGeneration of type Boolean.
    /// </summary>
    [DomainElementProperty]
    public Boolean OpenFileAfterGeneration
    {
      get
      {
        var result = default(Boolean);
        // With no property or a null value this reads as false, so the file is not reported as
        // opened afterwards.
        var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OpenFileAfterGeneration");
        if (prop != null)
        {
          var value = prop.ValueAsBool;
          if (value != null)
          {
            result = value.Value;
          }
        }

        return result;
      }
    }

    /// <summary>
    /// WorksheetName of type String.
    /// </summary>
    [DomainElementProperty]
    public String WorksheetName
    {
      get
      {
        // Starts from an empty string, so the getter never returns null even when no name is
        // stored.
        var result = "";
        var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WorksheetName");
        if (prop != null)
        {
          var value = prop.ValueAsString;
          if (value != null)
          {
            result = value;
          }
        }

        return result;
      }
    }

    /// <summary>
    /// FileProduct of type FileProductRevision.
    /// </summary>
    [Subsets(typeof(IElementRevision), "Owner")]
    public virtual FileProductRevision FileProduct
    {
      get
      {
        var owner = Instance?.Parent;
        if (owner == null)
        {
          return null;
        }
        
        // If the parent revision already has the FileProductRevision type, it is returned as is
        // and no query is made.
        if (owner is FileProductRevision fileProductRevision)
        {
          return fileProductRevision;
        }

        // Otherwise the owner is loaded by its id at the owner's own ContextRevisionPointId, so
        // the file product matches the revision context of the parent rather than the current
        // state.
        fileProductRevision = EntityService.QueryEntity<FileProductRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
        return fileProductRevision;
      }
    }

    /// <summary>
    /// QueryInstance of type QueryInstanceRevision.
    /// </summary>
    [DomainElementProperty(typeof(IDomainElementPropertyRevision))]
    public virtual QueryInstanceRevision QueryInstance
    {
      get
      {
        if (Instance == null)
        {
          return null;
        }
        
        // A missing property, a null reference, or a reference of another type all give null here;
        // callers cannot tell these cases apart.
        if (Instance.GetDomainProperty("QueryInstance")?.ValueAsReference is QueryInstanceRevision queryInstanceRevision)
        {
          return queryInstanceRevision;
        }

        return null;
      }
    }

    /// <summary>
    /// HierarchicalQuery of type HierarchicalQueryRevision.
    /// </summary>
    [DomainElementProperty(typeof(IDomainElementPropertyRevision))]
    public virtual HierarchicalQueryRevision HierarchicalQuery
    {
      get
      {
        if (Instance == null)
        {
          return null;
        }
        
        // As with QueryInstance, a missing property or a reference of another type gives null.
        if (Instance.GetDomainProperty("HierarchicalQuery")?.ValueAsReference is HierarchicalQueryRevision hierarchicalQueryRevision)
        {
          return hierarchicalQueryRevision;
        }

        return null;
      }
    }

    #endregion DomainProperties

  }

  /// <summary>
  /// Class containing extensions methods for the wrapper <see cref="GeneratedExcelFileConfigurationRevision"/>.
  /// </summary>
  public static class GeneratedExcelFileConfigurationRevisionExtension
  {
    /// <summary>
    /// Retrieves the revised GeneratedExcelFileConfigurationRevision instance for the wrapper 
    /// using the provided session and revision point id.
    /// </summary>
    /// <param name="wrapper">The entity wrapper that should inherit the extension method.</param>
    /// <param name="session">A RIA session.</param>
    /// <param name="revisionPointId">A revision point id.</param>
    /// <returns>the revised GeneratedExcelFileConfigurationRevision instance.</returns>
    public static GeneratedExcelFileConfigurationRevision GetRevisionByRevisionPointId(
        this GeneratedExcelFileConfiguration wrapper,
        RiaSession session,
        long revisionPointId)
    {
      if (wrapper == null)
      {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }
      if (session == null)
      {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }
      // Zero is treated as "not set", so 0 can never be used as a revision point id here.
      if (revisionPointId == 0)
      {
        throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
      }

      // wrapper.Instance is used without a null check here, unlike GetRevisionsByRevisionTime,
      // which returns an empty list in that case.
      var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      // Only revisions whose SubtypeName is exactly this full type name are wrapped. A revision of
      // any other subtype at that point gives null, the same as no revision at all.
      if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.GeneratedExcelFileConfiguration")
      {
        return new GeneratedExcelFileConfigurationRevision(session, revision);
      }
      return null;
    }

    /// <summary>
    /// Retrieves all revised GeneratedExcelFileConfigurationRevision instances for the wrapper 
    /// using the provided session and the revision time.
    /// </summary>
    /// <param name="wrapper">The entity wrapper that should inherit the extension method.</param>
    /// <param name="session">A RIA session.</param>
    /// <param name="startRevisionTime">Earliest revision point time to include.</param>
    /// <param name="endRevisionTime">Latest revision point time to include.</param>
    /// <returns>list of revised GeneratedExcelFileConfigurationRevision instances.</returns>
    public static IList<GeneratedExcelFileConfigurationRevision> GetRevisionsByRevisionTime(
        this GeneratedExcelFileConfiguration wrapper,
        RiaSession session,
        DateTime startRevisionTime,
        DateTime endRevisionTime)
    {
      if (wrapper == null)
      {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }
      if (session == null)
      {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }
      // Equal start and end times are allowed, so a single instant can be queried.
      if (startRevisionTime > endRevisionTime)
      {
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      }

      var revisionList = new List<GeneratedExcelFileConfigurationRevision>();
      // A wrapper with no instance gives an empty list rather than an exception.
      if (wrapper.Instance == null)
      {
        return revisionList;
      }
      var rev = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
      // Revisions of other subtypes are dropped, so the list can be shorter than the raw revision
      // list, and it can be empty.
      foreach (var element in rev.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.GeneratedExcelFileConfiguration"))
      {
        revisionList.Add(new GeneratedExcelFileConfigurationRevision(session, element));
      }
      return revisionList;
    }

 }

  #region Extensions of  InverseDomainElementPropertyRevisions

  /// <summary>
  /// Extension class to get the inverse domain element property of type <see cref="GeneratedExcelFileConfigurationRevision"/> for type <see cref="QueryInstanceRevision"/>.
  /// </summary>
  [EntityWrapperExtension(typeof(QueryInstanceRevision))]
  public static class ReportingEntityWrapperRevisionsQueryInstanceExt
  {
    /// <summary>
    /// Extension method GetGeneratedExcelFileConfigurations to get the InverseDomainElement of Domain Element Property of type <see cref="GeneratedExcelFileConfigurationRevision"/>.
    /// </summary>
    /// <param name="queryInstanceRevision">the entity wrapper revision to be inherited.</param>
    /// <param name="session">a ria session.</param>
    /// <returns>list of all InverseDomain Elements of Domain Element Property revision.</returns> 
    [ExtensionMethodWrapperType(typeof(GeneratedExcelFileConfigurationRevision))]
    [InverseDomainElementProperty(typeof(IDomainElementPropertyRevision), "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.GeneratedExcelFileConfiguration", "QueryInstance")]
    public static IList<GeneratedExcelFileConfigurationRevision> GetGeneratedExcelFileConfigurations(this QueryInstanceRevision queryInstanceRevision, RiaSession session)
    {
      // This method does not check its arguments for null.
      var revisionsList = new List<GeneratedExcelFileConfigurationRevision>();
      // Finds every element revision whose "QueryInstance" property points back to this query
      // instance. The subtype filter below keeps only excel file configurations, because other
      // element types may reference a query instance through a property with the same name.
      var domainElementRevisions = queryInstanceRevision.GetReferencingDomainElementsForInverseReverence("QueryInstance", session);
      foreach (var dom in domainElementRevisions.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.GeneratedExcelFileConfiguration"))
      {
        revisionsList.Add(new GeneratedExcelFileConfigurationRevision(session, dom));
      }
      return revisionsList;
    }
  }

  /// <summary>
  /// Extension class to get the inverse domain element property of type <see cref="GeneratedExcelFileConfigurationRevision"/> for type <see cref="HierarchicalQueryRevision"/>.
  /// </summary>
  [EntityWrapperExtension(typeof(HierarchicalQueryRevision))]
  public static class ReportingEntityWrapperRevisionsHierarchicalQueryExt
  {
    /// <summary>
    /// Extension method GetGeneratedExcelFileConfigurations to get the InverseDomainElement of Domain Element Property of type <see cref="GeneratedExcelFileConfigurationRevision"/>.
    /// </summary>
    /// <param name="hierarchicalQueryRevision">the entity wrapper revision to be inherited.</param>
    /// <param name="session">a ria session.</param>
    /// <returns>list of all InverseDomain Elements of Domain Element Property revision.</returns> 
    [ExtensionMethodWrapperType(typeof(GeneratedExcelFileConfigurationRevision))]
    [InverseDomainElementProperty(typeof(IDomainElementPropertyRevision), "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.GeneratedExcelFileConfiguration", "HierarchicalQuery")]
    public static IList<GeneratedExcelFileConfigurationRevision> GetGeneratedExcelFileConfigurations(this HierarchicalQueryRevision hierarchicalQueryRevision, RiaSession session)
    {
      var revisionsList = new List<GeneratedExcelFileConfigurationRevision>();
      // Same inverse lookup as for QueryInstance, here through the "HierarchicalQuery" property.
      // Only elements of the excel configuration subtype are wrapped.
      var domainElementRevisions = hierarchicalQueryRevision.GetReferencingDomainElementsForInverseReverence("HierarchicalQuery", session);
      foreach (var dom in domainElementRevisions.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.GeneratedExcelFileConfiguration"))
      {
        revisionsList.Add(new GeneratedExcelFileConfigurationRevision(session, dom));
      }
      return revisionsList;
    }
  }

  #endregion  Extensions of  InverseDomainElementPropertyRevisions

}
