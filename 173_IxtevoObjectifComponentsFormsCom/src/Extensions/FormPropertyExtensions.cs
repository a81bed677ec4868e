/*
 * Helpers that decide whether a join chosen in a form property selection dialog fits the property
 * types the dialog allows. A further helper checks pipe-separated stereotype hierarchies. Each
 * dialog overload forwards to a list overload over SelectablePropertyTypes. In that list, "*"
 * alone means no type filter and "IElement" accepts root joins of any element type.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions
{
    public static class FormPropertyExtensions
    {
        /// <summary>
        /// Checks in order: a root join is rejected when the relationship property kind is None; an
        /// unselected join is rejected; a lone "*" accepts; a root join with "IElement" accepts.
        /// Otherwise some allowed type must end with the join's target element name. Example:
        /// allowed ["Model.Form"] with target "Form" is valid.
        /// </summary>
        public static bool IsValidSelectedJoin( this FormSelectPropertyDialogModel dialogModel, FormJoinViewModel join, bool isRootJoin )
        {
            if( isRootJoin && dialogModel.RelationshipPropertyKind == RelationshipPropertyKind.None )
            {
                return false;
            }

            if( !join.IsSelected )
            {
                return false;
            }

            if( dialogModel.IsPropertyWithoutTypeFilter() )
            {
                return true;
            }

            if( isRootJoin && dialogModel.IsPropertyWithElementType() )
            {
                return true;
            }

            return dialogModel.PropertyTypeEndsWith( join.TargetElementName );
        }

        public static bool IsPropertyWithoutTypeFilter( this FormSelectPropertyDialogModel dialogModel )
        {
            return dialogModel.SelectablePropertyTypes.IsPropertyWithoutTypeFilter();
        }

        public static bool IsPropertyWithoutTypeFilter( this IList<string> selectablePropertyTypes )
        {
            // Count is checked first, so Single never throws. An empty list gives false, as does
            // ["*", "X"].
            return selectablePropertyTypes.Count == 1 && selectablePropertyTypes.Single() == "*";
        }

        public static bool IsPropertyWithElementType( this FormSelectPropertyDialogModel dialogModel )
        {
            return dialogModel.SelectablePropertyTypes.IsPropertyWithElementType();
        }

        public static bool IsPropertyWithElementType( this IList<string> selectablePropertyTypes )
        {
            return selectablePropertyTypes.Any( type => type == "IElement" );
        }

        public static bool PropertyTypeEndsWith( this FormSelectPropertyDialogModel dialogModel, string typeName )
        {
            return dialogModel.SelectablePropertyTypes.PropertyTypeEndsWith( typeName );
        }

        public static bool PropertyTypeEndsWith( this IList<string> selectablePropertyTypes, string typeName )
        {
            // EndsWith with a string argument uses a culture-sensitive comparison, and an empty
            // typeName matches every type.
            return selectablePropertyTypes.Any( type => type.EndsWith( typeName ) );
        }

        public static bool IsValidAcceptedStereoTypeHierarchy( this string stereoTypeHierarchyToCheck, string requestedStereoType )
        {
            if( stereoTypeHierarchyToCheck == null )
            {
                return false;
            }

            // Matches the whole hierarchy string or its last "|"-separated segment. Example:
            // "Base|Derived" accepts "Derived" but not "Base". A null hierarchy is never valid.
            return stereoTypeHierarchyToCheck == requestedStereoType || stereoTypeHierarchyToCheck.EndsWith( "|" + requestedStereoType );
        }
    }
}
