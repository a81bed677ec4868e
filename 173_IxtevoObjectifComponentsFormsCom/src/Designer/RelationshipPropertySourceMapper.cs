/*
 * Resolves a key to one of a relationship target's additional items. It checks plain properties
 * first, then enum properties, then relationships, and returns the first item whose Key matches.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    public class RelationshipPropertySourceMapper
    {
        private readonly QueryRelationshipTargetViewModel _rshipTarget;

        /// <summary>
        /// A null target is accepted, and the indexer then returns null for every key.
        /// </summary>
        public RelationshipPropertySourceMapper(QueryRelationshipTargetViewModel rshipTarget)
        {
            _rshipTarget = rshipTarget;
        }

        public object this[string key]
        {
            get
            {
                if (_rshipTarget != null)
                {
                    // If the same key appears in more than one list, the list checked earlier
                    // wins.
                    var baseProperty = _rshipTarget.AdditionalProperties.FirstOrDefault(prop => prop.Key == key);
                    if (baseProperty != null)
                        return baseProperty;

                    var enumProperty = _rshipTarget.AdditionalEnumProperties.FirstOrDefault(prop => prop.Key == key);
                    if (enumProperty != null)
                        return enumProperty;

                    var rshipProperty = _rshipTarget.AdditionalRelationships.FirstOrDefault(prop => prop.Key == key);
                    if (rshipProperty != null)
                        return rshipProperty;
                }

                return null;
            }
        }
    }
}
