/*
 * Describes one property that a context filter can target: the navigation path that reaches it,
 * its name and kinds, its accepted values, and localization strings for the path and for the
 * property.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices.Extensions
{
    internal class ContextFilterPropertyInfo
    {
        /// <summary>
        /// Created with the object and exposed only through a getter, so callers add entries to
        /// this list instead of replacing it.
        /// </summary>
        private readonly List<string> _navigationPathLocalizationStrings = new List<string>();

        public string NavigationPath { get; set; }
        public string PropertyName { get; set; }
        public QueryPropertyKind PropertyKind { get; set; }
        public PropertyTypeKind PropertyTypeKind { get; set; }
        public List<string> AcceptedValues { get; set; }

        public List<string> NavigationPathLocalizationStrings => _navigationPathLocalizationStrings;
        public string PropertyLocalizationString { get; set; }
    }
}
