/*
 * Turns stereotype ids found in query rows into '|'-joined paths of stereotype names. Callers
 * first collect ids with AddStereotypeIdsFromQueryResult. The first read of StereotypeHierarchies
 * or GetStereotypeHierarchy then loads every path with two SQL queries and caches the map. The map
 * is never rebuilt, so ids added after that first read are not resolved.
 */
#region namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using NHibernate;
using NHibernate.Transform;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
  internal class StereoTypeSqlQueryService
  {
    /// <summary>
    /// Ids gathered from all calls are kept here. Duplicates across calls are allowed, because the
    /// load applies Distinct.
    /// </summary>
    private readonly List<long> _stereoTypeIds = new List<long>();
    private Dictionary<long, string> _stereotypeHierarchies;

    public StereoTypeSqlQueryService(ISession nHibernateSession)
    {
      NHibernateSession = nHibernateSession;
    }

    private ISession NHibernateSession { get; set; }

    internal Dictionary<long, string> StereotypeHierarchies
    {
      get
      {
        if (_stereotypeHierarchies == null)
        {
          LoadStereotypeHierarchies();
        }
        return _stereotypeHierarchies;
      }
    }

    /// <summary>
    /// The values under the stereotype id alias must be boxed longs, or Cast throws while AddRange
    /// enumerates. Null values and duplicates within one result are removed first.
    /// </summary>
    internal void AddStereotypeIdsFromQueryResult(TableInfo rowContextTableinfo, IEnumerable<Hashtable> sqlResult)
    {
      IEnumerable<long> result = sqlResult.Select(ht => ht[rowContextTableinfo.StereoTypeIdAlias]).Where(id => id != null).Distinct().Cast<long>();
      _stereoTypeIds.AddRange(result);
    }

    /// <summary>
    /// Id 0 returns an empty string without loading anything. For an id with no entry, TryGetValue
    /// overwrites the variable with null, so the method returns null rather than an empty string.
    /// </summary>
    internal string GetStereotypeHierarchy(long stereotypeId)
    {
      if (stereotypeId == 0)
      {
        return string.Empty;
      }
      if (_stereotypeHierarchies == null)
      {
        LoadStereotypeHierarchies();
      }
      string stereotypeHierarchy = string.Empty;
      _stereotypeHierarchies.TryGetValue(stereotypeId, out stereotypeHierarchy);
      return stereotypeHierarchy;
    }

    private void LoadStereotypeHierarchies()
    {
      // The map is created before any query, so an empty id list or a first query with no rows
      // leaves an empty cache and no later load happens.
      _stereotypeHierarchies = new Dictionary<long, string>();
      if (!_stereoTypeIds.Any())
      {
        return;
      }
      var hierarchicalSuperStereoTypeIds = new Dictionary<long, string>();
      var stereoTypeNamesById = new Dictionary<long, string>();

      string sql = string.Format("Select IStereoTypeID As Id, HierarchicalSuperStereotypeId As HId From IStereoType Where IStereoTypeID In ({0}) ",
                                 string.Join(",", _stereoTypeIds.Distinct()));
      var result = NHibernateSession.CreateSQLQuery(sql).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();
      foreach (Hashtable line in result)
      {
        long id = long.Parse(line["Id"].ToString());
        // HId holds a comma-separated list of stereotype ids. It is parsed by GetAllStereoTypeIds
        // and BuildStereoTypeHierarchy.
        string hid = (string) line["HId"];
        hierarchicalSuperStereoTypeIds.Add(id, hid);
      }
      if (!hierarchicalSuperStereoTypeIds.Any())
      {
        return;
      }
      // The second query fetches names for every id named in any HId list, not only for the
      // collected ids.
      IEnumerable<long> allStereoTypeIds = GetAllStereoTypeIds(hierarchicalSuperStereoTypeIds);
      sql = string.Format("Select IStereoTypeID As Id, Name As Name From IStereoType Where IStereoTypeID In ({0}) ",
                          string.Join(",", allStereoTypeIds.Distinct()));
      result = NHibernateSession.CreateSQLQuery(sql).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();
      foreach (Hashtable line in result)
      {
        long id = long.Parse(line["Id"].ToString());
        string name = (string) line["Name"];
        stereoTypeNamesById.Add(id, name);
      }
      // Entries are kept only for ids that were both queried in the first step and named in some
      // HId list. Build returns null for the others, and those are skipped.
      foreach (long stereoTypeId in allStereoTypeIds)
      {
        string hierarchy = BuildStereoTypeHierarchy(stereoTypeId, hierarchicalSuperStereoTypeIds, stereoTypeNamesById);
        if (!string.IsNullOrEmpty(hierarchy))
        {
          _stereotypeHierarchies.Add(stereoTypeId, hierarchy);
        }
      }
    }

    /// <summary>
    /// Splits every distinct HId list on commas, dropping empty entries, so "5,,9" yields 5 and 9.
    /// </summary>
    private HashSet<long> GetAllStereoTypeIds(Dictionary<long, string> hierarchicalSuperStereoTypeIds)
    {
      var ids = new HashSet<long>();
      foreach (string stereoTypeHierarchy in hierarchicalSuperStereoTypeIds.Values.Distinct())
      {
        foreach (string stereoTypeIdAsString in stereoTypeHierarchy.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries))
        {
          ids.Add(long.Parse(stereoTypeIdAsString));
        }
      }
      return ids;
    }

    /// <summary>
    /// Writes the names in reverse order of the ids in the list. For HId "5,9,12" with names A, B
    /// and C, the result is "C|B|A". An id with no name leaves an empty slot, so "5,9" where only 5
    /// is named gives "|A". Without an HId entry, the out value becomes null and null is returned.
    /// </summary>
    private string BuildStereoTypeHierarchy(long stereoTypeId, Dictionary<long, string> hierarchicalSuperStereoTypeIds, Dictionary<long, string> stereoTypeNamesById)
    {
      string hierarchy = string.Empty;
      if (hierarchicalSuperStereoTypeIds.TryGetValue(stereoTypeId, out hierarchy))
      {
        string[] stereoTypeIds = hierarchy.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
        var orderedNames = new string[stereoTypeIds.Length];
        int index = 0;
        // For this one-dimensional array the bounds are Length-1 and 0, so the loop runs from the
        // last id to the first.
        for (int i = stereoTypeIds.GetUpperBound(0); i >= stereoTypeIds.GetLowerBound(0); i--)
        {
          string stereoTypeName = string.Empty;
          if (stereoTypeNamesById.TryGetValue(long.Parse(stereoTypeIds[i]), out stereoTypeName))
          {
            orderedNames[index] = stereoTypeName;
          }
          else
          {
            orderedNames[index] = string.Empty;
          }
          index++;
        }
        hierarchy = string.Join("|", orderedNames);
      }
      return hierarchy;
    }
  }
}
