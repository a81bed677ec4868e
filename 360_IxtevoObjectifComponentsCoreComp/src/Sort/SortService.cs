/*
 * Builds a sort configuration once from an XML resource embedded in the assembly. The
 * configuration maps a parent type name to an ordered list of groups of child type names. Callers
 * can ask whether a child type is sortable under a parent, or fetch the owned elements that belong
 * to the matching groups. Siblings without a valid position are appended after the current maximum
 * position. When a session is supplied, duplicate positions (or a forced update) make the siblings
 * get renumbered to 0..n-1, and only the elements whose position changed are saved. Type names
 * come from SubtypeName for domain elements and dependencies, and from the runtime type otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System.Xml.Linq;
using System.Reflection;
using System.IO;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Sort
{
    public static class SortService
    {
        /// <summary>
        /// Initialisiert den _sortConfig aus der eingebetteten Sortierkonfiguration
        /// </summary>
        static SortService()
        {
            // The resource is looked up in the executing assembly, so the name must match the
            // embedded resource exactly, namespace prefix included.
            var thisAssembly = Assembly.GetExecutingAssembly();
            const string sortConfigResourceName = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.Sort.SortConfiguration.xml";
            XDocument doc;
            using (var stream = thisAssembly.GetManifestResourceStream(sortConfigResourceName))
            using (var reader = new System.IO.StreamReader(stream))
            {
                var xmlResult = reader.ReadToEnd();
                // Any parse error is swallowed and leaves doc null, which yields an empty
                // configuration: IsChildSortable then returns false for every parent, and every
                // sibling lookup returns empty.
                try
                {
                    doc = XDocument.Parse(xmlResult);
                }
                catch
                {
                    doc = null;
                }
            }

            // The dictionary is created before the null check, so later lookups always work on an
            // instance, even when it is empty.
            _sortConfig = new Dictionary<string, IList<HashSet<string>>>();
            if (doc == null)
            {
                return;
            }

            // Each Parent element under the SortConfiguration root becomes one dictionary entry
            // keyed by its Type attribute.
            foreach (var xParentElement in doc.Element("SortConfiguration").Elements("Parent"))
            {
                var xParentTypeAttribute = xParentElement.Attribute("Type");
                if (xParentTypeAttribute == null)
                {
                    continue;
                }

                var parentTypeValue = xParentTypeAttribute.Value;
                // Blank types are skipped, and so are repeated ones, so the first Parent for a
                // type wins. The key is taken untrimmed, while child type names below are trimmed.
                if (string.IsNullOrWhiteSpace(parentTypeValue) || _sortConfig.ContainsKey(parentTypeValue))
                {
                    continue;
                }

                // Groups keep document order. This order decides which group
                // GetSiblingElementsToSort returns, because it takes only the first match.
                var sortGroups = new List<HashSet<string>>();

                foreach (var xSortGroupElement in xParentElement.Elements("SortGroup"))
                {
                    // TypeName values are trimmed and deduplicated, and blank ones are dropped: "
                    // A ", "A" and "" give the set {"A"}. A group with no valid names is still
                    // added, as an empty set.
                    var sortGroupEntries = new HashSet<string>();
                    foreach (var xSortTypeElement in xSortGroupElement.Elements("TypeName"))
                    {
                        var sortTypeValue = xSortTypeElement.Value;
                        if (!string.IsNullOrWhiteSpace(sortTypeValue))
                        {
                            var trimmedSortTypeValue = sortTypeValue.Trim();
                            if (!sortGroupEntries.Contains(trimmedSortTypeValue))
                            {
                                sortGroupEntries.Add(trimmedSortTypeValue);
                            }
                        }
                    }
                    sortGroups.Add(sortGroupEntries);
                }

                _sortConfig.Add(parentTypeValue, sortGroups);
            }
        }

        private static readonly Dictionary<string, IList<HashSet<string>>> _sortConfig;

        /// <summary>
        /// Prüft, ob die Kindtypen des ContextElements sortierbar sind
        /// </summary>
        public static bool IsChildSortable(IElement parent, string childTypeOrSubtypeFullName)
        {
            // The child name must appear in some group of the parent's entry, compared with the
            // set's default string comparer. Parents without an entry are not sortable.
            var parentTypeName = GetEntityOrWrapperTypeFullName(parent);
            if (string.IsNullOrWhiteSpace(parentTypeName) || !_sortConfig.TryGetValue(parentTypeName, out var sortGroups))
            {
                return false;
            }

            if (sortGroups == null)
            {
                return false;
            }

            foreach (var sortTypes in sortGroups)
            {
                if (sortTypes != null && sortTypes.Contains(childTypeOrSubtypeFullName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gibt die Geschwisterelemente des ContextElement-Parents, welcher vom ContextElement-Typ ist, in der geforderten Reihenfolge zurück
        /// </summary>
        public static IList<IElement> GetCorrectedSiblingElementsSortedByPosition(RiaSession session, IElement parent, string childTypeOrSubtypeFullName, bool forceNewNummering = false)
        {
            // forceNewNummering is passed as forceUpdate, so it renumbers and saves even without
            // duplicates. The list is materialised first so that position changes and the final
            // ordering apply to the same objects.
            var siblings = GetSiblingElementsToSort(parent, childTypeOrSubtypeFullName).ToList();
            EnsureChildrenHavePositions(session, siblings, true, forceNewNummering);
            return siblings.OrderBy(e => e.ElementPosition.Position).ToList();
        }

        /// <summary>
        /// Gibt die Geschwisterelemente des ContextElement-Parents, welcher vom ContextElement-Typ ist, zurück
        /// </summary>
        public static IEnumerable<IElement> GetSiblingElementsToSort(IElement parent, string childTypeOrSubtypeFullName)
        {
            // Only the first group containing the child type is used. When nothing matches, the
            // result is an empty sequence rather than null.
            return GetSiblingElementCollectionsToSort(parent, childTypeOrSubtypeFullName)?.FirstOrDefault() ?? Enumerable.Empty<IElement>();
        }

        /// <summary>
        /// Gibt alle Collections in der Reihenfolge der Sortierungsregeln zurück
        /// </summary>
        private static IList<IEnumerable<IElement>> GetSiblingElementCollectionsToSort(IElement parent, string childTypeOrSubtypeFullName)
        {
            // The parent's type name selects the configuration entry, and its OwnedElements supply
            // the candidates.
            return GetSiblingElementCollectionsToSort(GetEntityOrWrapperTypeFullName(parent), parent.OwnedElements, childTypeOrSubtypeFullName);
        }

        /// <summary>
        /// Gibt die Geschwisterelemente (UAC-Attribute) des ContextElement-Parents, welcher vom ContextElement-Typ ist, zurück
        /// </summary>
        public static IEnumerable<IElement> GetSiblingElementsToSort(IDomainEntityWrapper parent, string childTypeOrSubtypeFullName)
        {
            return GetSiblingElementCollectionsToSort(parent, childTypeOrSubtypeFullName)?.FirstOrDefault() ?? Enumerable.Empty<IElement>();
        }

        private static IList<IEnumerable<IElement>> GetSiblingElementCollectionsToSort(IDomainEntityWrapper parent, string childTypeOrSubtypeFullName)
        {
            // A wrapper whose instance is not an IDomainElement has no children to sort, so an
            // empty list is returned.
            if (!(parent.GetInstance() is IDomainElement parentInstance))
            {
                return new List<IEnumerable<IElement>>();
            }

            return GetSiblingElementCollectionsToSort(parentInstance.SubtypeName, parentInstance.OwnedElements, childTypeOrSubtypeFullName);
        }

        /// <summary>
        /// Gibt alle Collections in der Reihenfolge der Sortierungsregeln zurück
        /// </summary>
        private static IList<IEnumerable<IElement>> GetSiblingElementCollectionsToSort(string parentTypeOrSubtypeFullName, IEnumerable<IElement> parentOwnedElements, string childTypeOrSubtypeFullName = null)
        {
            // A missing owned collection, a blank parent type or an unconfigured parent gives an
            // empty list.
            var result = new List<IEnumerable<IElement>>();
            if (parentOwnedElements == null || string.IsNullOrWhiteSpace(parentTypeOrSubtypeFullName) || !_sortConfig.TryGetValue(parentTypeOrSubtypeFullName, out var sortGroups))
            {
                return result;
            }

            foreach (var sortTypes in sortGroups)
            {
                // A blank child name selects every group of the parent. Otherwise it selects only
                // the groups that contain the child name. Either way, each selected group
                // contributes all owned elements whose type is in that group.
                if (string.IsNullOrWhiteSpace(childTypeOrSubtypeFullName) || sortTypes.Contains(childTypeOrSubtypeFullName))
                {
                    // Where is lazy: the filter runs again each time the sequence is enumerated,
                    // so it reflects the owned elements at that moment.
                    result.Add(parentOwnedElements.Where(e => sortTypes.Contains(GetEntityOrWrapperTypeFullName(e))));
                }
            }

            return result;
        }

        /// <summary>
        /// Sorgt dafür, dass alle Kindelemente des Kontextelements korrekte Positionswerte haben
        /// </summary>
        public static void EnsureChildrenHavePositions(IElement parent, string childTypeOrSubtypeFullName = null)
        {
            // Without a session, only missing positions are assigned. No renumbering and no saving
            // happen.
            EnsureChildrenHavePositions(null, GetSiblingElementCollectionsToSort(parent, childTypeOrSubtypeFullName), false);
        }

        /// <summary>
        /// Sorgt dafür, dass alle Kindelemente des Kontextelements korrekte Positionswerte haben
        /// </summary>
        public static void EnsureChildrenHavePositions(IDomainEntityWrapper parent, string childTypeOrSubtypeFullName = null)
        {
            EnsureChildrenHavePositions(null, GetSiblingElementCollectionsToSort(parent, childTypeOrSubtypeFullName), false);
        }

        /// <summary>
        /// Sorgt dafür, dass alle Kindelemente des Kontextelements korrekte Positionswerte haben und ihre Positionen bei Bedarf updates
        /// </summary>
        public static void EnsureChildrenHavePositionsAndCorrectPositions(RiaSession session, IElement parent, string childTypeOrSubtypeFullName = null, bool forceUpdate = false)
        {
            // Passes correctChildPositions true, so duplicates (or forceUpdate) renumber the
            // siblings and save the changed ones through the session.
            EnsureChildrenHavePositions(session, GetSiblingElementCollectionsToSort(parent, childTypeOrSubtypeFullName), true, forceUpdate);
        }

        /// <summary>
        /// Sorgt dafür, dass alle Kindelemente des Kontextelements korrekte Positionswerte haben und ihre Positionen bei Bedarf updates
        /// </summary>
        public static void EnsureChildrenHavePositionsAndCorrectPositions(RiaSession session, IDomainEntityWrapper parent, string childTypeOrSubtypeFullName = null, bool forceUpdate = false)
        {
            EnsureChildrenHavePositions(session, GetSiblingElementCollectionsToSort(parent, childTypeOrSubtypeFullName), true, forceUpdate);
        }

        private static void EnsureChildrenHavePositions(RiaSession session, IList<IEnumerable<IElement>> siblingElementCollections, bool correctChildPositions, bool forceUpdate = false)
        {
            if (siblingElementCollections == null)
            {
                return;
            }

            // Each group is numbered independently, so positions are unique only within a group.
            foreach (var siblings in siblingElementCollections)
            {
                EnsureChildrenHavePositions(session, siblings, correctChildPositions, forceUpdate);
            }
        }

        private static void EnsureChildrenHavePositions(RiaSession session, IEnumerable<IElement> siblingElements, bool correctChildPositions, bool forceUpdate = false)
        {
            if (siblingElements == null)
            {
                return;
            }

            // The lazy sequence is materialised once, so the missing-position query, Max and the
            // correction step all see the same elements.
            var siblings = siblingElements as List<IElement> ?? siblingElements.ToList();

            // An element counts as missing when it has no ElementPosition or a negative position.
            // Missing elements are ordered by stereotype name and then by name, which makes the
            // appended order deterministic.
            var missingPositions = siblings.Where(e => e.ElementPosition == null || e.ElementPosition.Position < 0L).OrderBy(e => e.StereoType.Name).ThenBy(e => e.Name).ToList();
            if (missingPositions.Count > 0)
            {
                // Example: positions 0, 3, null and -1 give a maximum of 3, so the two missing
                // elements get 4 and 5. If every position is missing, the maximum is -1 and
                // numbering starts at 0.
                var nextMaxPos = siblings.Max(c => c.ElementPosition?.Position ?? -1L);
                foreach (var missing in missingPositions)
                {
                    ++nextMaxPos;
                    missing.SetPosition(nextMaxPos);
                }
            }

            // Correction needs a session to save through, and it is skipped for empty groups.
            if (session != null && correctChildPositions && siblings.Count > 0)
            {
                CorrectChildPositions(session, siblings, forceUpdate);
            }
        }

        /// <summary>
        /// Sorgt dafür, dass alle Positionen der Kindelemente korrekt sind
        /// </summary>
        public static void CorrectChildPositions(RiaSession session, IEnumerable<IElement> childsToUpdate, bool forceUpdate = false)
        {
            // A null input is ignored. Elements whose ElementPosition is null are left out below.
            if (childsToUpdate == null)
            {
                return;
            }

            // wenn einzelne elemente identische Positionen haben, sind doch alle Positionen nicht korrekt!
            // -> einmal alle auf die Korrekte Reihenfolge bringen und dann wieder abspeichern, falls die Reihenfolge Korrekt ist, dann wird das Element NICHT abgespeichert
            var siblings = childsToUpdate.Where(cur => cur.ElementPosition != null).ToList();

            // Without forceUpdate, only duplicate positions trigger renumbering. Gaps such as 0,
            // 2, 5 are left as they are.
            if (!forceUpdate)
            {
                var duplicateExists = siblings.GroupBy(cur => cur.ElementPosition.Position).Any(cur => cur.Count() > 1);
                if (!duplicateExists)
                {
                    return;
                }
            }

            // Example: positions 2, 2, 5 become 0, 1, 2. OrderBy is stable, so tied elements keep
            // their input order, and only elements whose value changed are saved.
            var expectedPosition = 0;
            foreach (var child in siblings.OrderBy(cur => cur.ElementPosition.Position).ToList())
            {
                if (child.ElementPosition.Position != expectedPosition)
                {
                    child.ElementPosition.Position = expectedPosition;
                    session.SaveOrUpdate(child);
                }

                ++expectedPosition;
            }
        }

        /// <summary>
        /// Domain elements and dependencies are identified by SubtypeName, and anything else by its
        /// CLR full name. These names are the keys matched against the configuration.
        /// </summary>
        public static string GetEntityOrWrapperTypeFullName(IElement contextElement)
        {
            return contextElement is IDomainElement e
                ? e.SubtypeName
                : contextElement is IDomainDependency d
                    ? d.SubtypeName
                    : contextElement.GetType().FullName;
        }
    }
}
