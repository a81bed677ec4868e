/*
 * Predicate on an element that counts dependencies of the accepted ReqIF relationship types lying
 * below that element, using one native SQL query. A dependency counts when its server end is
 * referenced by a spec hierarchy inside one specification and its client end by an element inside
 * the other. The result is true when the count is above zero. The parameter names both
 * specifications and an optional list of element ids to leave out of the count.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Mapping;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Predicates
{
  [PredicateConfiguration(true)]
  public class AnyRelationshipHasRequirementsInSpecificationsWithoutIdsIn : PredicateBase<IElement>
  {
    /// <summary>
    /// param has the form "spec1|spec2?id|id|...". For "10|20?5|7", specId1 is "10", specId2 is
    /// "20", and elements 5 and 7 are excluded. Empty ids between pipes are dropped.
    /// </summary>
    public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      if (String.IsNullOrEmpty(param))
      {
        throw new ArgumentNullException("param");
      }

      // Get first, second and remaining parameter.
      var sections = param.Split('?');
      // Get source and target specification.
      var specParams = sections[0].Split('|');
      // Get elements to exclude.
      var elementIdsToExclude = sections[1].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

      if (System.Linq.Enumerable.Count<string>(specParams) != 2)
      {
        throw new ArgumentException("param must define two specification ids.");
      }

      var specId1 = specParams[0];
      var specId2 = specParams[1];
      
      // Each LIKE pattern matches owner paths holding the id followed by a comma and at least one
      // more character. So e must lie below the given element, and each end's hierarchy element
      // below its specification.
      string sqlString = "select Count(*) from IElement e " +
      "join IDomainDependency dd on dd.IDomainDependencyID = e.IElementID " +
      "join IDependsRelationship dr on dd.IDomainDependencyID = dr.IDependsRelationshipID " + 
      "join IElement specHierarchyE on specHierarchyE.ReferencedElementID = dr.ServerElementID " +
      "join IDomainElement specHierarchyDE on specHierarchyDE.IDomainElementID = specHierarchyE.IElementID " +
      "join IElement specHierarchyE2 on specHierarchyE2.ReferencedElementID = dr.ClientElementID " + 
      "join IDomainElement specHierarchyDE2 on specHierarchyDE2.IDomainElementID = specHierarchyE2.IElementID " +
      String.Format("where e.HierarchicalOwnerId like '%{0},_%' ", element.Id) +
      String.Format("AND specHierarchyDE.SubtypeName = '{0}' ", typeof(Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy).FullName) +
      "AND specHierarchyE.HierarchicalOwnerId like :specId2Pattern " +
      "AND specHierarchyE2.HierarchicalOwnerId like :specId1Pattern ";
      
      // Builds an OR chain over all accepted subtype names, and First() needs the list to hold at
      // least one name. With three names the clause reads "a OR b OR c" and is wrapped in
      // parentheses so it binds as one AND term.
      var validRelationsipTypes = $"dd.SubtypeName = '{Constants.ValidIxteVoReqIfRelationshipFullTypeNames.First()}'";

      for (int i = 1; i < Constants.ValidIxteVoReqIfRelationshipFullTypeNames.Count(); i++)
      {
        validRelationsipTypes += $" OR dd.SubtypeName = '{Constants.ValidIxteVoReqIfRelationshipFullTypeNames.ElementAt(i)}'";
      }

      sqlString += $"AND ({validRelationsipTypes}) ";

      // The NOT IN clause and its parameter list are added under the same condition, so the query
      // never names a list that is not bound.
      if (System.Linq.Enumerable.Any<string>(elementIdsToExclude))
      {
        sqlString += "AND e.IElementId not In (:elementIdsToExclude)";
      }
      sqlString += ";";

      ISQLQuery cmd = session.GetNHibernateSession().CreateSQLQuery(sqlString);
      // The server end is matched against the second id and the client end against the first.
      cmd.SetString("specId2Pattern", String.Format("%{0},_%", specId2));
      cmd.SetString("specId1Pattern", String.Format("%{0},_%", specId1));
      if (elementIdsToExclude.Any())
      {
        cmd.SetParameterList("elementIdsToExclude", elementIdsToExclude);
      }
      return (int)cmd.UniqueResult() > 0;
    }
  }
}
