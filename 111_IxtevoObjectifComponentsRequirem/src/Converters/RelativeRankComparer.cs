/*
 * Orders view models by a numeric rank read either from a named property or from an entry in their
 * AdditionalValues dictionary. Ties are broken first by a fixed ranking of backlog view-model
 * types and then by the numeric entity id, so equal ranks still get a definite order.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Converters
{
  public class RelativeRankComparer : IComparer<ViewModel>
  {
    #region properties

    public string PropertyName { get; set; }
    public string AdditionalValueName { get; set; }
    #endregion

    #region public methods

    /// <summary>
    /// Returns 0 when either rank cannot be read, and y is not read at all if x fails. Example:
    /// with ranks 3 and 3, x a use case (order 3) and y a requirement (order 5), the result is
    /// negative, so the use case sorts first.
    /// </summary>
    public int Compare(ViewModel x, ViewModel y)
    {
      long xProp;
      long yProp;
      if (TryGetProperty(x, out xProp) && TryGetProperty(y, out yProp))
      {
        int result = xProp.CompareTo(yProp);
        if (result != 0) return result;

        var xModelOrder = GetViewModelOrder(x);
        var yModelOrder = GetViewModelOrder(y);
        result = xModelOrder.CompareTo(yModelOrder);
        if (result != 0) return result;

        // EntityId.Id must hold a decimal integer, because long.Parse throws otherwise.
        var xId = long.Parse(x.EntityId.Id);
        var yId = long.Parse(y.EntityId.Id);
        return xId.CompareTo(yId);
      }

      return 0;
    }

    private long GetViewModelOrder(ViewModel viewModel)
    {
      if (viewModel is RequirementsBacklogRequirementViewModel) return 5;
      if (viewModel is RequirementsBacklogRequirementReferenceViewModel) return 4;
      if (viewModel is RequirementsBacklogUseCaseViewModel) return 3;
      if (viewModel is RequirementsBacklogUseCaseReferenceViewModel) return 2;

      return 0;
    }
    #endregion

    #region private methods

    /// <summary>
    /// PropertyName is tried first, and the AdditionalValues lookup runs only when it is null or
    /// names no property on the item. The value found must be a boxed long, or the cast throws.
    /// </summary>
    private bool TryGetProperty(object item, out long value)
    {
      if (PropertyName != null)
      {
        PropertyInfo prop = item.GetType().GetProperty(PropertyName);
        if (prop != null)
        {
          value = (long)prop.GetValue(item, null);

          return true;
        }
      }

      if (AdditionalValueName != null)
      {
        PropertyInfo prop = item.GetType().GetProperty("AdditionalValues");
        if (prop == null)
        {
          throw new ArgumentException(string.Format("Could not find AdditionalValues-Property on ViewModelType '{0}'", item.GetType().FullName));
        }

        // Drops the first and last character, so "[Rank]" gives the key "Rank"; a two-character
        // name gives an empty key and no match.
        string key = AdditionalValueName.Substring(1, AdditionalValueName.Length - 2);
        object valueObject;
        if (!string.IsNullOrEmpty(key) && (((Dictionary<string, object>)prop.GetValue(item, null)).TryGetValue(key, out valueObject)))
        {
          value = (long)valueObject;
          return true;
        }
      }

      value = 0;
      return false;
    }
    #endregion
  }
}
