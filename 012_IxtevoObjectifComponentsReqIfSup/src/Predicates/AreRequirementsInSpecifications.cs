/*
 * Predicate on a single dependency that runs two count queries, one for each end. It returns true
 * only when the client element is referenced by a SpecHierarchy under the first specification and
 * the server element by one under the second.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Predicates
{
  /// <summary>
  /// Checks if both relationship ends are located in one of the specifications of the parameter.
  /// </summary>
  [PredicateConfiguration(true)]
  public class AreRequirementsInSpecifications : PredicateBase<IDomainDependency>
  {
    public override bool Invoke(RiaSession session, IDomainDependency element, string propertyName, string param)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      if (String.IsNullOrEmpty(param))
      {
        throw new ArgumentNullException("param");
      }

      // Expects exactly two ids, client specification first. "10|20" checks the client end against
      // 10 and the server end against 20, while "10" or "10|20|30" throw.
      var specIdArray = param.Split('|');

      if (specIdArray.Length != 2)
      {
        throw new ArgumentException("param must define two specification ids.");
      }

      var specId1 = specIdArray[0];
      var specId2 = specIdArray[1];

      string sqlString1 = "select Count(*) from IElement e " +
        "join IDomainElement de on de.IDomainElementID = e.IElementID " +
      String.Format("where de.SubtypeName = '{0}' ", typeof(ReqIfSupportEntityWrappers.SpecHierarchy).FullName) +
      "AND e.HierarchicalOwnerId like :specPattern " +
      String.Format("AND e.ReferencedElementID = {0} ", element.ClientElement.Id);

      string sqlString2 = "select Count(*) from IElement e " +
        "join IDomainElement de on de.IDomainElementID = e.IElementID " +
      String.Format("where de.SubtypeName = '{0}' ", typeof(ReqIfSupportEntityWrappers.SpecHierarchy).FullName) +
      "AND e.HierarchicalOwnerId like :specPattern " +
      String.Format("AND e.ReferencedElementID = {0} ", element.ServerElement.Id);

      var nHibernateSession = session.GetNHibernateSession();

      NHibernate.ISQLQuery cmd1 = nHibernateSession.CreateSQLQuery(sqlString1);
      NHibernate.ISQLQuery cmd2 = nHibernateSession.CreateSQLQuery(sqlString2);
      // For id 10 the pattern is "%,10,_%": it needs a comma on both sides of the id and at least
      // one character after it. So the spec hierarchy must sit beneath that specification in the
      // owner path, and an id such as 110 does not match.
      cmd1.SetString("specPattern", String.Format("%,{0},_%", specId1));
      cmd2.SetString("specPattern", String.Format("%,{0},_%", specId2));

      var r1 = (int)cmd1.UniqueResult() > 0; // Is Client Requirement inside the specHierarchy?
      var r2 = (int)cmd2.UniqueResult() > 0; // Is Server Requirement inside the specHierarchy?

      // Both queries always run, and the result is their AND.
      return r1 && r2;
    }
  }
}
