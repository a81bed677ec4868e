/*
 * Runs one generated SQL statement through the NHibernate session and then loads extra result sets
 * for user-defined, domain-entity, calculated and collection properties. ExecuteSqlQuery drives
 * this: it runs SqlStatement as raw SQL, turns each row into a Hashtable keyed by column alias,
 * and may pass the rows through the subclass's pattern filter. It stops there when only id columns
 * were selected. SqlStatement must be set before ExecuteSqlQuery runs, because that method calls
 * its ToString. GetIdBlocks turns ids found in result rows into comma-separated blocks for IN
 * lists.
 */
#region namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Transform;
using NHibernate.Persister.Entity;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
  internal abstract class QueryServiceBase<TTableInfoType, TQueryPropertyInfoType>
    where TTableInfoType : TableInfoBase
    where TQueryPropertyInfoType : QueryPropertyInfoBase<TTableInfoType>
  {
    protected const string SUBTYPE_NAME = "SubtypeName";
    protected const string HIERARCHICAL_OWNER_ID_PROPERTY = "HierarchicalOwnerId";
    protected const string MASTER_QUERY_FOREIGN_KEY_ALIAS = "FK_MasterQuery";
    protected const string SEPERATOR = ", ";
    protected const string ENTITY_TYPE_NAME_PROPERTY = "EntityTypeName";

    /// <summary>
    /// These are static and not readonly, so each closed generic type shares one value across all
    /// its instances, and that value can be changed at run time.
    /// </summary>
    protected static int WHERE_IN_ID_BLOCK_SIZE = 1000;
    protected static int WHERE_IN_ID_BLOCK_COUNT_PER_QUERY = 3;

    protected readonly RiaSession Session;
    protected readonly ISession NHibernateSession;
    protected readonly IStereoType StereoTypeProjectUser;

    internal readonly Dictionary<Guid, TTableInfoType> TableInfos = new Dictionary<Guid, TTableInfoType>();
    protected readonly Dictionary<Guid, TQueryPropertyInfoType> PropertyInfos = new Dictionary<Guid, TQueryPropertyInfoType>();
    protected readonly Dictionary<UserQueryCondition, TQueryPropertyInfoType> UserQueryConditionPropertyInfos = new Dictionary<UserQueryCondition, TQueryPropertyInfoType>();
    protected readonly Dictionary<Guid, IUnitConverter> ConvertersByPropertyUuid = new Dictionary<Guid, IUnitConverter>();
    /// <summary>
    /// These are the rows of the main query, one Hashtable per row mapping column alias to value.
    /// ExecuteSqlQuery assigns them, after the pattern filter when that filter is used.
    /// </summary>
    protected internal IEnumerable<Hashtable> Result;
    protected Dictionary<string, Dictionary<string, Hashtable>> UserDefinedPropertiesResult;
    protected Dictionary<string, Dictionary<string, Hashtable>> DomainEntityPropertiesResult;
    protected Dictionary<string, Hashtable> CalculatedPropertiesResult;
    protected Dictionary<string, Hashtable> CalculatedPropertiesIds;
    protected Dictionary<string, Hashtable> CalculatedPropertiesAdditionalObservedEntityIds;
    protected Dictionary<string, Hashtable> CollectionPropertiesResult;
    protected Dictionary<string, Hashtable> CollectionPropertiesIds;
    protected Dictionary<string, Hashtable> CollectionPropertiesAdditionalObservedEntityIds;

    protected abstract string CurrentContextHierarchicalOwnerId { get; }
    protected abstract long CurrentContextId { get; }
    protected abstract string ElementContextHierarchicalOwnerId { get; }

    /// <summary>
    /// The ProjectUser stereotype is fetched once here, because GetValueColumnName compares
    /// property types against this instance.
    /// </summary>
    internal QueryServiceBase(RiaSession session)
    {
      Session = session;
      NHibernateSession = session.GetNHibernateSession();
      StereoTypeProjectUser = session.GetGlobalStereoTypeByType(typeof(ProjectUser));
    }

    internal abstract void GenerateSqlStatement();

    protected abstract void GenerateWhereFragment();

    protected NHibernate.ISessionFactory SessionFactory
    {
      get { return this.NHibernateSession.SessionFactory; }
    }

    protected SqlStatement SqlStatement { get; set; }
    protected bool IsQueryWithIdColumnsOnly { get; set; }

    protected abstract IEnumerable<Hashtable> FilterPatternElements(IEnumerable<Hashtable> sqlResult, TTableInfoType rowContextTableinfo);

    /// <summary>
    /// Filtering comes before the secondary queries, so the calculated and collection property
    /// queries receive only the rows that passed the filter. rowContextTableinfo is used only by
    /// the filter.
    /// </summary>
    protected internal virtual void ExecuteSqlQuery(TTableInfoType rowContextTableinfo, bool filterPatternElements)
    {
      // AliasToEntityMapResultTransformer turns each row into a map from column alias to value.
      // The Cast to Hashtable relies on those maps being Hashtables.
      var query = NHibernateSession.CreateSQLQuery(SqlStatement.ToString()).SetResultTransformer(new AliasToEntityMapResultTransformer());
      Result = query.List().Cast<Hashtable>();
      if (filterPatternElements)
      {
        Result = FilterPatternElements(Result, rowContextTableinfo);
      }
      // With id columns only there are no property values to fill, so the four secondary queries
      // are skipped.
      if (IsQueryWithIdColumnsOnly)
      {
        return;
      }
      ExecuteUserDefinedPropertiesQuery();
      ExecuteDomainEntityPropertiesQuery();
      ExecuteCalculatedPropertiesQueries(Result);
      ExecuteCollectionPropertiesQueries(Result);
    }

    /// <summary>
    /// Returns true when the owner id, as a string, begins with the HierarchicalOwnerId of any
    /// pattern row. For example, "1234" matches a pattern row holding "12". A null owner id or an
    /// empty pattern result gives false. Every pattern row must hold a non-null
    /// HierarchicalOwnerId, or ToString throws.
    /// </summary>
    protected bool IsInPatternPredicate(object hierarchicalOwnerId, IEnumerable<Hashtable> hierarchicalOwnerIdOfPatternResult)
    {
      if (hierarchicalOwnerId == null)
      {
        return false;
      }
      return hierarchicalOwnerIdOfPatternResult.Any(ht => hierarchicalOwnerId.ToString().StartsWith(ht[HIERARCHICAL_OWNER_ID_PROPERTY].ToString()));
    }

    protected abstract void ExecuteUserDefinedPropertiesQuery();

    protected abstract void ExecuteCalculatedPropertiesQueries(IEnumerable<Hashtable> result);

    protected abstract void ExecuteCollectionPropertiesQueries(IEnumerable<Hashtable> result);

    protected abstract void ExecuteDomainEntityPropertiesQuery();

    /// <summary>
    /// Collects the non-null values under each alias from every row as strings. Duplicates are
    /// dropped and first-seen order is kept. The ids are then cut into blocks of at most
    /// idsPerBlock. For example, 2500 distinct ids with idsPerBlock 1000 give blocks of 1000, 1000
    /// and 500 ids. An empty result gives an empty queue. idsPerBlock must be greater than zero,
    /// otherwise the while loop never shrinks the list.
    /// </summary>
    protected static Queue<string> GetIdBlocks(IEnumerable<string> idAliases, IEnumerable<Hashtable> queryResult, int idsPerBlock)
    {
      List<string> ids = new List<string>();
      foreach (Hashtable hashtable in queryResult)
      {
        foreach (string idAlias in idAliases)
        {
          object id = hashtable[idAlias];
          if (id != null)
          {
            string idString = id.ToString();
            if (!ids.Contains(idString))
            {
              ids.Add(idString);
            }
          }
        }
      }
      Queue<string> idBlocks = new Queue<string>();
      while (ids.Count > 0)
      {
        int blockSize = Math.Min(idsPerBlock, ids.Count);
        // Each block becomes one string such as "3, 7, 9", ready to sit inside an IN (...) clause.
        idBlocks.Enqueue(string.Join(SEPERATOR, ids.GetRange(0, blockSize)));
        ids.RemoveRange(0, blockSize);
      }
      return idBlocks;
    }

    protected abstract Type GetEntityWrapperInstanceType(Type contextType);

    /// <summary>
    /// The entity's table under the alias, inner joined with the tables of its super classes;
    /// each table gets the alias GenerateTableAlias gives for its table number.
    /// </summary>
    protected string GetFromFragmentForEntity(RiaSession session, TTableInfoType tableInfo, AbstractEntityPersister entityPersister, string alias)
    {
      return entityPersister.FromTableFragment(alias) + entityPersister.FromJoinFragment(alias, true, false);
    }

    /// <summary>
    /// These four hooks do nothing here. Subclasses override them to append their own select and
    /// group-by fragments.
    /// </summary>
    protected virtual void AddAdditionalColumnsToQuery(List<string> selectFragments, List<string> groupByFragments)
    {
    }

    protected virtual void AddPrimaryKeyColumnToSelectFragment(List<string> selectFragments, List<string> groupByFragments)
    {
    }

    protected virtual void AddForeignKeyColumnToSelectFragment(List<string> selectFragments, List<string> groupByFragments)
    {
    }

    protected virtual void AddHierarchicalOwnerIdColumnToSelectFragment(List<string> selectFragments, List<string> groupByFragments)
    {
    }

    /// <summary>
    /// Follows a chain of Subsets attributes to its end. If A subsets B and B subsets C, the call
    /// returns C's PropertyInfo. The chain must end, because each link recurses once.
    /// </summary>
    internal static PropertyInfo GetSubsettedPropertyInfo(SubsetsAttribute subsetsAttribute)
    {
      if (subsetsAttribute == null)
      {
        throw new ArgumentNullException("subsetsAttribute");
      }
      PropertyInfo subsettedPropertyInfo = subsetsAttribute.ElementType.GetProperty(subsetsAttribute.PropertyName);
      SubsetsAttribute subsubsetsAttribute = SubsetsAttribute.GetFromType(subsettedPropertyInfo);
      if (subsubsetsAttribute != null)
      {
        subsettedPropertyInfo = GetSubsettedPropertyInfo(subsubsetsAttribute);
      }
      return subsettedPropertyInfo;
    }

    /// <summary>
    /// Maps a property type to the column that stores its value. Int and numeric both use
    /// ValueAsLong, and the four string kinds share ValueAsString. Any type not listed throws.
    /// </summary>
    internal string GetValueColumnName(RiaSession session, IPropertyType propertyType)
    {
      switch (propertyType.Type)
      {
        case PropertyTypeType.PTT_BOOLEANPROPERTY:
          return "ValueAsBool";
        case PropertyTypeType.PTT_ENUMPROPERTY:
          return "ValueAsEnumValueID";
        case PropertyTypeType.PTT_INTPROPERTY:
        case PropertyTypeType.PTT_NUMERICPROPERTY:
          return "ValueAsLong";
        case PropertyTypeType.PTT_STRINGPROPERTY:
        case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
        case PropertyTypeType.StringWithAutocompletion:
        case PropertyTypeType.StringWithDistinctValues:
          return "ValueAsString";
        case PropertyTypeType.PTT_DATETIMEPROPERTY:
        case PropertyTypeType.PTT_DATEPROPERTY:
          return "ValueAsDateTime";
        case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
          return "ValueAsByteArray";
        case PropertyTypeType.PTT_DOUBLEPROPERTY:
          return "ValueAsDouble";
        case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
          // This is a reference comparison with the ProjectUser stereotype loaded in the
          // constructor. References to project users read a separate name column.
          if (propertyType.AcceptedStereoType == StereoTypeProjectUser)
          {
            return "ValueAsUserReferenceName";
          }
          return "ValueAsReferenceName";
        default:
          // The message text is a key followed by the property type and name, all separated by
          // '|'.
          throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_PropertyTypeNotSupportedInGrid|{0}|{1}",
                                            propertyType.Type,
                                            propertyType.Name));
      }
    }
  }
}
