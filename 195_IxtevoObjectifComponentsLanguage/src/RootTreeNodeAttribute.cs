/*
 * Class-level attribute naming a root tree node for the class it marks; the name is set once by
 * the constructor.
 */
using System;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RootTreeNodeAttribute : Attribute
    {
        public string TreeNodeName { get; private set; }

        public RootTreeNodeAttribute(string treeNodeName) {
            TreeNodeName = treeNodeName;
        }
    }
}
