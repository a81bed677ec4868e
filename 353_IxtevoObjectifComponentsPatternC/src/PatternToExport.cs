/*
 * Holds the state gathered while exporting one pattern: the pattern entity, its parent
 * composition, a context element, and three lookup tables for callers to fill. The constructor
 * creates the tables once, and getter-only properties expose them, so callers can add entries but
 * cannot replace a table.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices
{
    #region Support types

    internal class PatternToExport
    {
        private readonly IDictionary<IElement, IElement> _patternElements;
        private readonly IDictionary<IElement, IElement> _patternPlaceholders;
        private readonly IDictionary<Guid, string> _patternElementToNameMap;

        public PatternToExport()
        {
            _patternPlaceholders = new Dictionary<IElement, IElement>();
            _patternElements = new Dictionary<IElement, IElement>();
            _patternElementToNameMap = new Dictionary<Guid, string>();
        }

        public Pattern PatternEntity { get; set; }

        public PatternComposition ParentComposition { get; set; }

        /// <summary>
        /// A pattern with no parent composition counts as topmost. The value is worked out on each
        /// read, so setting ParentComposition later changes the answer.
        /// </summary>
        public bool IsTopMostPattern => ParentComposition == null;
        public IElement PatternContextElement { get; set; }

        public IDictionary<IElement, IElement> PatternElements
        {
            get
            {
                return _patternElements;
            }
        }

        public IDictionary<IElement, IElement> PatternPlaceholders
        {
            get
            {
                return _patternPlaceholders;
            }
        }

        /// <summary>
        /// Unlike the two element maps, this one is keyed by Guid.
        /// </summary>
        public IDictionary<Guid, string> PatternElementToNameMap
        {
            get
            {
                return _patternElementToNameMap;
            }
        }
    }

    #endregion

}
