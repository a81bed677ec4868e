using System;
using System.Linq.Expressions;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils
{
  /// <summary>
  /// Names a view model property from a lambda, e.g. PropertyName(() => Filter) gives "Filter",
  /// for property-changed notifications and validation errors.
  /// </summary>
  public static class ViewModelHelper
  {
    public static string PropertyName<T>(Expression<Func<T>> property)
    {
      var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
      return ((MemberExpression)body).Member.Name;
    }
  }
}
