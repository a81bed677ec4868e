using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Class wrapping a dictionary that maps xmi ids to new entity information.
    /// </summary>
    public class XmiIdToNewEntityMapping
    {
        private readonly Dictionary<string, IList<NewEntityInformation>> _xmiIdToNewEntityMapping = new Dictionary<string, IList<NewEntityInformation>>();

        /// <summary>
        /// Add a mapping between an xmi id and an entity id.
        /// </summary>
        /// <param name="xmiId">The xmi id.</param>
        /// <param name="newEntityInformation">The newEntityInformation to insert into the mapping.</param>
        public void AddXmiIdToNewEntityMapping(string xmiId, NewEntityInformation newEntityInformation)
        {
            IList<NewEntityInformation> list;
            // One xmi id can map to several new entities, which are told apart later by their
            // parent identifier.
            if (!_xmiIdToNewEntityMapping.TryGetValue(xmiId, out list))
            {
                _xmiIdToNewEntityMapping.Add(xmiId, new List<NewEntityInformation>() { newEntityInformation });
                return;
            }
            
            // Contains uses NewEntityInformation's equality, so importing the same information
            // twice under one xmi id throws ImportException.
            if (list.Contains(newEntityInformation))
            {
                throw new ImportException(string.Format("Entity with id '{0}' was already imported.", xmiId));
            }

            list.Add(newEntityInformation);
        }

        /// <summary>
        /// Try to get the entity object for a specific xmi id.
        /// </summary>
        /// <param name="xmiId">The xmi id.</param>
        /// <param name="newEntityInformation">The information about new entities to be inserted into the mapping.</param>
        /// <returns>True, if we find an entity for the xmi id.</returns>
        public bool TryGetNewEntityByXmiId(string xmiId, out NewEntityInformation newEntityInformation)
        {
            newEntityInformation = null;
            IList<NewEntityInformation> list;
            if (!_xmiIdToNewEntityMapping.TryGetValue(xmiId, out list))
            {
                return false;
            }

            // Ignores the parent and returns the first entity added under this xmi id.
            newEntityInformation = list.FirstOrDefault();
            return newEntityInformation != null;
        }

        /// <summary>
        /// Try to get the entity object for a specific xmi id.
        /// </summary>
        /// <param name="xmiId">The xmi id.</param>
        /// <param name="parentIdentifier">Identifier of the parent</param>
        /// <param name="newEntityInformation">The information about new entities to be inserted into the mapping.</param>
        /// <returns>True, if we find an entity for the xmi id.</returns>
        public bool TryGetNewEntityByXmiId(string xmiId, EntityIdentifier parentIdentifier, out NewEntityInformation newEntityInformation)
        {
            newEntityInformation = null;
            IList<NewEntityInformation> list;
            if (!_xmiIdToNewEntityMapping.TryGetValue(xmiId, out list))
            {
                return false;
            }

            // With one entry it is returned regardless of parent; with several, the parent is
            // matched using NewEntityInformation's == operator, and no match gives false.
            newEntityInformation = list.Count < 2 ? list.FirstOrDefault()
                : list.FirstOrDefault(ne => ne.ParentIdentifier == parentIdentifier);

            return newEntityInformation != null;
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            _xmiIdToNewEntityMapping.Clear();
        }
    }
}
