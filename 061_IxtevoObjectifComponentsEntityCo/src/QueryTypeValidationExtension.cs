/*
 * For a query type that is already persisted, loads all query instances that reference it. Reports
 * an error when any of those instances has a detail instance whose query type differs from the
 * type's current DetailQueryType. An empty string means no error.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
  /// <summary>
  /// <inheritdoc cref="EntityExtensionBase{T}"/>
  /// <br/>
  /// Validate the query type:
  /// 1) check that the DetailQueryType cannot be reset after a QueryInstance that references it was created
  /// </summary>
  public class QueryTypeValidationExtension : EntityExtensionBase<QueryType>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Validation;
    }

    public override string OnValidate(ISession session, QueryType entity)
    {
      var itemsInError = string.Empty;
      // Only persisted query types are checked; for any other query type the criteria query is
      // skipped and an empty string is returned.
      if (entity.IsEntityPersistent)
      {
        var criteria = session.CreateCriteria(typeof(QueryInstance));
        // The criterion matches the mapped QueryType property by its string name, so renaming that
        // property breaks this query.
        criteria.Add(Restrictions.Eq("QueryType", entity));

        var queryInstances = criteria.List<QueryInstance>();

        // Instances without a detail instance are ignored. For example, an instance whose detail
        // instance uses type B, while DetailQueryType is now C or null, produces the message.
        if (queryInstances.Any(i => i.DetailQueryInstance != null 
                                    && i.DetailQueryInstance.QueryType != entity.DetailQueryType))
        {
          itemsInError += string.Format("_MESSAGE_|QueryType_Validation_CannotResetDetailQueryType");
        }
      }

      return itemsInError;
    }
  }
}
