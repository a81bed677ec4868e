/*
 * Class-level attribute holding an ordered list of sub-tree node names, copied at construction
 * into a read-only collection so callers can't change the order afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SubTreeNodeSortOrderAttribute : Attribute
    {
        public ReadOnlyCollection<string> TreeNodeNames { get; private set; }

        public SubTreeNodeSortOrderAttribute(params string[] treeNodeNames) {
            var list = new List<string>();
            foreach (string treeNodeName in treeNodeNames) {
                list.Add(treeNodeName);
            }
            this.TreeNodeNames = new ReadOnlyCollection<string>(list);
        }
    }
}
