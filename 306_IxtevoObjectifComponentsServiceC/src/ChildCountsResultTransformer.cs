/*
 * Turns rows of grandchild count query results into GrandChildCounts. Callers first register one
 * descriptor per count column, either a role name or an extension point and type pair. Transform
 * then matches each row's count columns to those descriptors by position.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions
{
	class ChildCountsResultTransformer
	{
		private List<string> _grandChildResultName = new List<string>();
		private List<KeyValuePair<string, string>> _grandChildTypePerExtensionPointName = new List<KeyValuePair<string, string>>();
		/// <summary>
		/// Mixed list whose order is the column order: entry i describes row column i+1, because
		/// column 0 holds the grandchild id.
		/// </summary>
		private List<object> _allGrandChildResults = new List<object>();

		public void AddChildTypeName(string grandChildResultName)
		{
			_allGrandChildResults.Add(grandChildResultName);
		}

		public bool ContainsChildTypeName(string grandChildResultName)
		{
			return _allGrandChildResults.Any(child => child is string && (string)child == grandChildResultName);
		}

		public void AddChildExtensionTypeName(string extensionPoint, string typeName, string alias)
		{
			// Stored as a three-element array so Transform can tell it apart from a plain role
			// name by its runtime type.
			_allGrandChildResults.Add(new[] {extensionPoint, typeName, alias});
		}

		public bool ContainsChildExtensionTypeName(string extensionPoint, string typeName)
		{
			return _allGrandChildResults.Any(child => child is string[] 
			                                          && ((string[])child)[0] == extensionPoint 
			                                          && ((string[])child)[1] == typeName);
		}

		public GrandChildCounts Transform(IList rows)
		{
			GrandChildCounts grandChildCounts = new GrandChildCounts();

			foreach (IList row in rows)
			{
				ChildCounts childCounts = new ChildCounts();
				// For example, descriptors ["Notes", {ep, type, alias}] and row [7, 3, 5] give 3
				// for role "Notes" and 5 for ep/type.
				for (int index = 1; index < row.Count; index++)
				{
					var childResult = _allGrandChildResults[index - 1];
					if (childResult is string)
					{
						childCounts.AddChildCountForRoleName((string)_allGrandChildResults[index - 1], (int)row[index]);
					}
					else
					{
						string[] childResultValue = (string[]) childResult;
						childCounts.AddChildCountForExtensionPointName(childResultValue[0], childResultValue[1],
							(int)row[index]);
					}
				}

				// The grandchild id is keyed by its string form, whatever type column 0 holds.
				var grandChildId = row[0].ToString();
				grandChildCounts.Add(grandChildId, childCounts);
			}

			return grandChildCounts;
		}
	}
}
