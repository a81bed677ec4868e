/*
 * Decides whether one grid cell value passes a column filter, and tells the filter UI which
 * property kinds can be filtered and which conditions to offer for each kind. CheckFilterCondition
 * is the entry point: it lets the row pass when no filter value is entered, then routes by column
 * key or property kind to a typed comparer. The typed comparers reduce both sides to a signed
 * comparison result or a contains test, and CompareResultSatisfiesCondition turns a signed result
 * into pass or fail for the chosen condition. Initials and assigned-resource cells hold JSON text,
 * which is deserialized into string lists, joined, and then compared as plain strings. The class
 * holds no state, so its methods can be called in any order.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Comparers
{
    public static class GridColumnFilter
    {
        /// <summary>
        /// Kinds listed here are reported filterable and any other kind is not; Text,
        /// AssignedResources and SuccorsOrFollowers have no case of their own in
        /// GetAvailableConditionKinds, so they are offered the default contains/equal list.
        /// </summary>
        public static bool IsSupportedFilterPropertyTypeKind(TreeQueryPropertyTypeKind propertyTypeKind)
        {
            switch (propertyTypeKind)
            {
                case TreeQueryPropertyTypeKind.Text:
                case TreeQueryPropertyTypeKind.Integer:
                case TreeQueryPropertyTypeKind.Boolean:
                case TreeQueryPropertyTypeKind.DateTime:
                case TreeQueryPropertyTypeKind.Date:
                case TreeQueryPropertyTypeKind.Enum:
                case TreeQueryPropertyTypeKind.Long:
                case TreeQueryPropertyTypeKind.AssignedResources:
                case TreeQueryPropertyTypeKind.Initials:
                case TreeQueryPropertyTypeKind.CoInitials:
                case TreeQueryPropertyTypeKind.Double:
                case TreeQueryPropertyTypeKind.SuccorsOrFollowers:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds a new list on each call, in the order the conditions should be offered, and
        /// assigns the out parameter on every branch so callers always get a condition to
        /// preselect.
        /// </summary>
        public static List<GridColumnFilterConditionKind> GetAvailableConditionKinds(TreeQueryPropertyTypeKind propertyTypeKind, out GridColumnFilterConditionKind defaultConditionKind)
        {
            var list = new List<GridColumnFilterConditionKind>();
            switch (propertyTypeKind)
            {
                case TreeQueryPropertyTypeKind.Boolean:
                    list.Add(GridColumnFilterConditionKind.Equal);
                    defaultConditionKind = GridColumnFilterConditionKind.Equal;
                    break;

                case TreeQueryPropertyTypeKind.Integer:
                case TreeQueryPropertyTypeKind.Long:
                case TreeQueryPropertyTypeKind.DateTime:
                case TreeQueryPropertyTypeKind.Date:
                case TreeQueryPropertyTypeKind.Double:
                    list.Add(GridColumnFilterConditionKind.Equal);
                    list.Add(GridColumnFilterConditionKind.NotEqual);
                    list.Add(GridColumnFilterConditionKind.Less);
                    list.Add(GridColumnFilterConditionKind.LessEqual);
                    list.Add(GridColumnFilterConditionKind.Greater);
                    list.Add(GridColumnFilterConditionKind.GreaterEqual);

                    defaultConditionKind = GridColumnFilterConditionKind.Equal;
                    break;

                case TreeQueryPropertyTypeKind.Enum:
                    list.Add(GridColumnFilterConditionKind.Equal);
                    list.Add(GridColumnFilterConditionKind.NotEqual);
                    defaultConditionKind = GridColumnFilterConditionKind.Equal;
                    break;

                case TreeQueryPropertyTypeKind.Initials:
                case TreeQueryPropertyTypeKind.CoInitials:
                    list.Add(GridColumnFilterConditionKind.Contains);
                    list.Add(GridColumnFilterConditionKind.DoesNotContain);
                    defaultConditionKind = GridColumnFilterConditionKind.Contains;
                    break;

                // Text, AssignedResources, SuccorsOrFollowers and any unsupported kind land here,
                // getting both substring and whole-value string conditions, with Contains
                // preselected.
                default:
                    list.Add(GridColumnFilterConditionKind.Contains);
                    list.Add(GridColumnFilterConditionKind.DoesNotContain);
                    list.Add(GridColumnFilterConditionKind.Equal);
                    list.Add(GridColumnFilterConditionKind.NotEqual);
                    defaultConditionKind = GridColumnFilterConditionKind.Contains;
                    break;
            }
            return list;
        }

        /// <summary>
        /// Only strings are checked for blankness: null, "" and "   " count as unset, while 0 or
        /// false count as set and will filter.
        /// </summary>
        public static bool IsFilterValueSet(object filterValue)
        {
            return filterValue != null && !(filterValue is string value && string.IsNullOrWhiteSpace(value));
        }

        public static bool CheckFilterCondition(GridColumnViewModel gridColumn, object propertyValue, GridColumnFilterConditionKind filterConditionKind, object filterValue)
        {
            // An empty filter must not hide rows, so the row passes whatever condition is
            // selected.
            if (!IsFilterValueSet(filterValue))
            {
                return true;
            }

            // The key test runs before the kind switch, so a column keyed AssignedResources uses
            // the resource-name comparison whatever kind it declares.
            if (gridColumn.Key == "AssignedResources")
            {
                return CompareAssignedResourcesProperty(propertyValue, filterConditionKind, filterValue);
            }

            switch (gridColumn.TreeQueryPropertyTypeKind)
            {
                case TreeQueryPropertyTypeKind.Boolean:
                    return CompareBoolProperty(propertyValue, filterConditionKind, filterValue);

                case TreeQueryPropertyTypeKind.Integer:
                case TreeQueryPropertyTypeKind.Long:
                case TreeQueryPropertyTypeKind.Double:
                    return CompareNumericProperty(propertyValue, filterConditionKind, filterValue);

                case TreeQueryPropertyTypeKind.Date:
                case TreeQueryPropertyTypeKind.DateTime:
                    return CompareDateTimeProperty(propertyValue, filterConditionKind, filterValue);

                case TreeQueryPropertyTypeKind.Enum:
                    return CompareEnumProperty(propertyValue, filterConditionKind, filterValue);

                case TreeQueryPropertyTypeKind.Initials:
                case TreeQueryPropertyTypeKind.CoInitials:
                    return CompareInitialsProperty(propertyValue, filterConditionKind, filterValue);

                case TreeQueryPropertyTypeKind.AssignedResources:
                    return CompareAssignedResourcesProperty(propertyValue, filterConditionKind, filterValue);

                // Text, SuccorsOrFollowers and other kinds are compared through their string form.
                default:
                    return CompareStringProperty(propertyValue, filterConditionKind, filterValue);
            }
        }

        /// <summary>
        /// Initials and resource names are joined with no separator; for example, initials AB and
        /// CD with names N1 and N2 become "ABCDN1N2", so Contains "CD" passes.
        /// </summary>
        private static bool CompareInitialsProperty(object propertyValue, GridColumnFilterConditionKind filterConditionKind, object filterValue)
        {
            string value = null;
            IEnumerable<string> initialsValue = GetInitialsValue(propertyValue, true);
            if (initialsValue != null)
            {
                value = string.Join("", initialsValue);
            }
            return CompareStringProperty(value, filterConditionKind, filterValue);
        }

        /// <summary>
        /// Expects the JSON text of an AssignedResourcesInitialsProperty; a non-string input, a
        /// null result, a missing Initials list or a JSON error all yield an empty sequence instead
        /// of an exception.
        /// </summary>
        public static IEnumerable<string> GetInitialsValue(object propertyValue, bool includeResourceNames)
        {
            try
            {
                if (propertyValue is string text)
                {
                    AssignedResourcesInitialsProperty assignedResourcesInitialsProperty = JsonConvert.DeserializeObject<AssignedResourcesInitialsProperty>(text);
                    if (assignedResourcesInitialsProperty != null && assignedResourcesInitialsProperty.Initials != null)
                    {
                        List<string> list = assignedResourcesInitialsProperty.Initials.Select((i) => i.Initial).ToList();
                        if (includeResourceNames)
                        {
                            // Names are appended after all initials rather than interleaved, so
                            // the list holds every initial first and then every name in the same
                            // order.
                            list.AddRange(assignedResourcesInitialsProperty.Initials.Select((i) => i.Name));
                        }
                        return list;
                    }
                }
            }
            catch
            {
            }
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// For example, Names "A,B" splits into A and B and joins back to "AB"; an empty sequence
        /// joins to "", which the string comparer treats as no value, so Contains fails and
        /// DoesNotContain passes.
        /// </summary>
        private static bool CompareAssignedResourcesProperty(object propertyValue, GridColumnFilterConditionKind filterConditionKind, object filterValue)
        {
            string value = null;
            IEnumerable<string> assignedResourcesValue = GetAssignedResourcesValue(propertyValue);
            if (assignedResourcesValue != null)
            {
                value = string.Join("", assignedResourcesValue);
            }
            return CompareStringProperty(value, filterConditionKind, filterValue);
        }

        public static IEnumerable<string> GetAssignedResourcesValue(object propertyValue)
        {
            try
            {
                if (propertyValue is string text)
                {
                    AssignedResourcesProperty assignedResourcesProperty = JsonConvert.DeserializeObject<AssignedResourcesProperty>(text);
                    if (assignedResourcesProperty != null && !string.IsNullOrWhiteSpace(assignedResourcesProperty.Names))
                    {
                        // Split does not trim, so "A, B" yields "A" and " B" with the leading
                        // space kept.
                        return assignedResourcesProperty.Names.Split(',');
                    }
                }
            }
            catch
            {
            }
            return Enumerable.Empty<string>();
        }

        private static bool CompareBoolProperty(object propertyValue, GridColumnFilterConditionKind filterConditionKind, object filterValue)
        {
            // A null side counts as false; for example, a null cell against filter true gives
            // false.CompareTo(true), which is negative, so Equal fails and NotEqual passes.
            bool left = propertyValue != null && System.Convert.ToBoolean(propertyValue);
            bool right = filterValue != null && System.Convert.ToBoolean(filterValue);
            return CompareResultSatisfiesCondition(left.CompareTo(right), filterConditionKind);
        }

        private static bool CompareStringProperty(object propertyValue, GridColumnFilterConditionKind filterConditionKind, object filterValue)
        {
            string text = (propertyValue == null) ? "" : System.Convert.ToString(propertyValue);
            string text2 = (filterValue == null) ? null : filterValue.ToString();
            // Empty strings are turned into null so that a missing cell and an empty cell compare
            // the same way.
            if (string.IsNullOrEmpty(text))
            {
                text = null;
            }
            if (string.IsNullOrEmpty(text2))
            {
                text2 = null;
            }
            // No filter text means no restriction, so the row passes before any condition is
            // looked at.
            if (text2 == null)
            {
                return true;
            }
            // Substring conditions use case-insensitive search; for example, "Alpha Beta" with
            // filter "beta" finds index 6, so Contains passes, while an empty cell gives flag
            // false, so DoesNotContain passes.
            if (filterConditionKind == GridColumnFilterConditionKind.Contains || filterConditionKind == GridColumnFilterConditionKind.DoesNotContain)
            {
                bool flag;
                if (text == null && text2 == null)
                {
                    flag = true;
                }
                else if (text == null || text2 == null)
                {
                    flag = false;
                }
                else
                {
                    flag = text.IndexOf(text2, System.StringComparison.InvariantCultureIgnoreCase) >= 0;
                }
                return (filterConditionKind == GridColumnFilterConditionKind.Contains) ? flag : (!flag);
            }

            // Other conditions use invariant, case-insensitive ordering; a null cell sorts before
            // any filter text, so Less and NotEqual pass and Equal fails.
            return CompareResultSatisfiesCondition(string.Compare(text, text2, System.StringComparison.InvariantCultureIgnoreCase), filterConditionKind);
        }

        private static bool CompareEnumProperty(object propertyValue, GridColumnFilterConditionKind filterConditionKind, object filterValue)
        {
            // A null cell becomes "", and an enum value becomes its name so it can match the
            // filter text; any other value, such as a string, is passed on unchanged.
            object propertyValue2 = (propertyValue == null) ? "" : propertyValue;
            if (propertyValue != null && propertyValue.GetType().IsEnum)
            {
                propertyValue2 = System.Convert.ToString(propertyValue);
            }
            return CompareStringProperty(propertyValue2, filterConditionKind, filterValue);
        }

        private static bool CompareDateTimeProperty(object propertyValue, GridColumnFilterConditionKind filterConditionKind, object filterValue)
        {
            // Both sides are truncated to Date, so the time of day is ignored: a cell at 14:30
            // equals a filter set to midnight of the same day, and any value that is not a
            // DateTime becomes null.
            System.DateTime? obj = ((propertyValue is System.DateTime dateTime) ? new System.DateTime?(dateTime.Date) : null);
            System.DateTime? dateTime2 = ((filterValue is System.DateTime dateTime3) ? new System.DateTime?(dateTime3.Date) : null);
            if (dateTime2.HasValue)
            {
                dateTime2 = dateTime2.Value.Date;
            }
            // A set filter value that is not a DateTime, such as a string, reaches here; Equal
            // then keeps only empty cells and every other condition keeps only cells that hold a
            // date.
            if (!dateTime2.HasValue)
            {
                if (filterConditionKind == GridColumnFilterConditionKind.Equal)
                {
                    return !obj.HasValue;
                }
                return obj.HasValue;
            }
            // An empty cell against a filter date counts as -1, so it passes Less, LessEqual,
            // NotEqual and DoesNotContain and fails the others.
            return CompareResultSatisfiesCondition(obj.HasValue ? obj.Value.CompareTo(dateTime2) : (-1), filterConditionKind);
        }

        private static bool CompareNumericProperty(object propertyValue, GridColumnFilterConditionKind filterConditionKind, object filterValue)
        {
            // Both sides become double so integer, long and double columns compare alike; a null
            // cell against filter 5 gives -1, so Less passes and Greater fails, while cell 7
            // against 5 gives 1.
            double? num = ConvertToDouble(propertyValue);
            double? num2 = ConvertToDouble(filterValue);
            int num3 = 0;
            if (!num.HasValue && !num2.HasValue)
            {
                num3 = 0;
            }
            else if (!num.HasValue)
            {
                num3 = -1;
            }
            else if (!num2.HasValue)
            {
                num3 = 1;
            }
            else
            {
                num3 = num.Value.CompareTo(num2);
            }
            return CompareResultSatisfiesCondition(num3, filterConditionKind);
        }

        private static double? ConvertToDouble(object value)
        {
            try
            {
                if (value == null)
                {
                    return null;
                }
                return System.Convert.ToDouble(value);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Turns a comparison sign into pass or fail; Contains and DoesNotContain act as Equal and
        /// NotEqual here, which is how the non-string comparers handle them, and unknown kinds fall
        /// back to equality.
        /// </summary>
        private static bool CompareResultSatisfiesCondition(int compareResult, GridColumnFilterConditionKind filterConditionKind)
        {
            switch (filterConditionKind)
            {
                case GridColumnFilterConditionKind.Equal:
                case GridColumnFilterConditionKind.Contains:
                    return compareResult == 0;

                case GridColumnFilterConditionKind.NotEqual:
                case GridColumnFilterConditionKind.DoesNotContain:
                    return compareResult != 0;

                case GridColumnFilterConditionKind.Less:
                    return compareResult < 0;

                case GridColumnFilterConditionKind.LessEqual:
                    return compareResult <= 0;

                case GridColumnFilterConditionKind.Greater:
                    return compareResult > 0;

                case GridColumnFilterConditionKind.GreaterEqual:
                    return compareResult >= 0;

                default:
                    return compareResult == 0;
            }
        }
    }
}
