/*
 * Marks a property that references another element and fixes its value source to Manual alone.
 * Only group, subgroup and the frequent-use flag are passed on to the base; every other base
 * option keeps its default. The query usage is recorded only when the reference kind is
 * QueryInstance.
 */
using System;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    /// <summary>
    /// Attribute for those custom properties referencing other elements from within the Album.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReferencingCustomizablePropertyAttribute : CustomizablePropertyAttribute
    {
        private readonly ElementReferenceKind _elementReference;
        private readonly FormReferenceKind _queryUsage;

        public ReferencingCustomizablePropertyAttribute(ElementReferenceKind elementReference,
            FormReferenceKind queryUsage = FormReferenceKind.Unspecified,
            PropertyGroupKind propertyGroup = PropertyGroupKind.Common, string propertySubGroup = null, bool isFrequentlyUsed = false)
            : base(propertyGroup, propertySubGroup, isFrequentlyUsed, ValueSourceKind.Manual)
        {
            _elementReference = elementReference;

            // For any other reference kind, _queryUsage stays at the enum's default value rather
            // than the queryUsage argument, so QueryUsage then ignores what was passed.
            if (elementReference == ElementReferenceKind.QueryInstance)
            {
                _queryUsage = queryUsage;
            }
        }

        public ElementReferenceKind ElementReference
        {
            get
            {
                return _elementReference;
            }
        }

        public FormReferenceKind QueryUsage
        {
            get
            {
                return _queryUsage;
            }
        }
    }
}
