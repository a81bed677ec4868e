/*
 * Classifies a class as a removable entity with a RemovableEntityKind, plus how its elements are
 * referenced semantically. The static helpers all go through GetFromType, which reads only the
 * class's own marker: IsRemovableEntity tests presence, GetRemovableEntityKind gives null for
 * unmarked types, and GetSemanticElementReferenceKind falls back to None.
 */
using System;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    [Flags]
    public enum RemovableEntityKind
    {
        /// <summary>
        /// ApplicationSetting is 0, so HasFlag(ApplicationSetting) is true for every value and it
        /// cannot be told apart from an empty flag set.
        /// </summary>
        ApplicationSetting = 0,
        UserSetting = 1 << 0,
        EntitySetting = 1 << 1,
        /// <summary>
        /// A composite may name a member declared later; here it equals 1 | 2 | 8 = 11, leaving
        /// SettingElement out.
        /// </summary>
        RemovableSetting = UserSetting | EntitySetting | ConfigurationSetting,
        SettingElement = 1 << 2,
        ConfigurationSetting = 1 << 3,
        ConfigurationSettingElement = 1 << 4,
        RemovableSettingElement = SettingElement | ConfigurationSettingElement,
        HistoricalDataPoint = 1 << 5,
        ViewContextElement = 1 << 6,
        ReferenceOfElement = 1 << 7,
        DashBoardElement = 1 << 8,
        /// <summary>
        /// Equals 32 | 64 | 128 = 224; DashBoardElement, 256, belongs to none of the composites.
        /// </summary>
        RemovableEntity = HistoricalDataPoint | ViewContextElement | ReferenceOfElement
    }

    public enum SemanticElementReferenceKind
    {
        None,
        ForeignKey,
        DomainElementPropertyWithUuid,
        DomainElementPropertyWithUuidInXmlDocument
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class RemovableEntityAttribute : Attribute
    {
        public RemovableEntityAttribute(RemovableEntityKind removableEntityKind)
            : this(removableEntityKind, SemanticElementReferenceKind.None)
        {
            RemovableEntityKind = removableEntityKind;
        }

        public RemovableEntityAttribute(RemovableEntityKind removableEntityKind, SemanticElementReferenceKind semanticElementReferenceKind)
        {
            RemovableEntityKind = removableEntityKind;
            SemanticElementReferenceKind = semanticElementReferenceKind;
        }

        public static RemovableEntityAttribute GetFromType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            return (RemovableEntityAttribute)type.GetCustomAttributes(typeof(RemovableEntityAttribute), inherit: false)
                                                               .FirstOrDefault();
        }

        /// <summary>
        /// Nullable so an unmarked type, null, stays distinct from a type marked
        /// ApplicationSetting, whose value is 0.
        /// </summary>
        public static RemovableEntityKind? GetRemovableEntityKind(Type type)
        {
            var removableEntityAttribute = GetFromType(type);
            return removableEntityAttribute?.RemovableEntityKind;
        }

        public static bool IsRemovableEntity(Type type)
        {
            return GetFromType(type) != null;
        }

        public static SemanticElementReferenceKind GetSemanticElementReferenceKind(Type type)
        {
            var removableEntityAttribute = GetFromType(type);
            if (removableEntityAttribute != null)
            {
                return removableEntityAttribute.SemanticElementReferenceKind;
            }
            return SemanticElementReferenceKind.None;
        }

        public RemovableEntityKind RemovableEntityKind { get; private set; }
        public SemanticElementReferenceKind SemanticElementReferenceKind { get; private set; }
    }
}
