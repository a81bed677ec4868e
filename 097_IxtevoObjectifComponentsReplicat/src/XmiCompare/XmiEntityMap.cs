/*
 * Indexes the entities of one XMI document by xmi id and by uuid. The uuid index points at the xmi
 * id, so a lookup by uuid goes through both dictionaries.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare
{
    public class XmiEntityMap
    {
        private IDictionary<string, XmiEntityInformation> xmiEntities = new Dictionary<string, XmiEntityInformation>();
        private IDictionary<string, string> uuidToXmiIdMap = new Dictionary<string, string>();

        internal void AddEntity(XmiEntityInformation xmiEntityToAdd)
        {
            if (xmiEntityToAdd == null)
            {
                throw new ArgumentNullException(nameof(xmiEntityToAdd), "Value should not be null");
            }

            if (string.IsNullOrWhiteSpace(xmiEntityToAdd.XmiId) || string.IsNullOrWhiteSpace(xmiEntityToAdd.Uuid))
            {
                throw new ArgumentException("Entity to add is not correctly defined", nameof(xmiEntityToAdd));
            }

            // A repeated xmi id is ignored and the first entity is kept; a new xmi id with an
            // already indexed uuid makes the uuid dictionary's Add throw.
            if (xmiEntities.TryGetValue(xmiEntityToAdd.XmiId, out _))
            {
                return;
            }

            xmiEntities.Add(xmiEntityToAdd.XmiId, xmiEntityToAdd);
            uuidToXmiIdMap.Add(xmiEntityToAdd.Uuid, xmiEntityToAdd.XmiId);
        }

        internal bool TryGetEntityByUuid(string uuid, out XmiEntityInformation foundEntity)
        {
            foundEntity = null;
            if (!uuidToXmiIdMap.TryGetValue(uuid, out var xmiKey))
            {
                return false;
            }

            return xmiEntities.TryGetValue(xmiKey, out foundEntity);
        }

        public bool TryGetEntityByXmiId(string xmiId, out XmiEntityInformation foundEntity)
        {
            return xmiEntities.TryGetValue(xmiId, out foundEntity);
        }

        /// <summary>
        /// Lazily yields the entities for the given ids in list order, skipping ids not in this
        /// map; a null list yields nothing. Callers that change or reread the result copy it with
        /// ToList first.
        /// </summary>
        internal IEnumerable<XmiEntityInformation> GetEntities(IList<string> xmiIdCollection)
        {
            if (xmiIdCollection != null)
            {
                foreach (var xmiId in xmiIdCollection)
                {
                    if (TryGetEntityByXmiId(xmiId, out var entities))
                    {
                        yield return entities;
                    }
                }
            }
        }
    }
}
