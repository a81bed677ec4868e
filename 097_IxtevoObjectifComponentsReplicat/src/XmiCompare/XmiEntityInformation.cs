/*
 * Describes one element read from an XMI document: its ids, bare type name and attributes, the
 * hierarchy id built from its ancestors, and its child element ids grouped by collection name.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare
{
    public class XmiEntityInformation
    {
        internal XmiEntityInformation ParentEntity { get; private set; }

        internal string XmiId { get; private set; }

        public string Uuid { get; private set; }

        internal string Ouid { get; private set; }

        internal string Type { get; private set; }

        internal Dictionary<string, string> Attributes { get; set; }

        internal Dictionary<string, IList<string>> Children { get; private set; }

        internal string HierarchicalEntityId { get; set; }

        internal Type EntityType { get; set; }

        internal XmiEntityInformation(XmiEntityInformation parentEntity, string xmiId, string xmiUuid, string xmiOuid, string xmiType)
        {
            ParentEntity = parentEntity;
            XmiId = xmiId;
            Uuid = xmiUuid;
            Ouid = xmiOuid;
            // Keeps only the part after the first colon, so "ns:Pattern" becomes "Pattern";
            // without a colon IndexOf gives -1 and the whole string is kept.
            Type = xmiType.Substring(xmiType.IndexOf(":", StringComparison.InvariantCulture) + 1);
            Children = new Dictionary<string, IList<string>>();
        }

        internal void AddChild(string collectionName, string childXmiId)
        {
            // Children hold xmi ids, not entities; they are resolved through the map of the same
            // document, and the order of addition is kept.
            if (Children.TryGetValue(collectionName, out var childIds))
            {
                childIds.Add(childXmiId);
            }
            else
            {
                Children.Add(collectionName, new List<string> { childXmiId });
            }
        }
    }
}
