/*
 * Navigation helpers for the form designer's view model tree. FindFormPropertyByName resolves a
 * dotted path against the designer's select-property dialog. A one-part path is matched directly
 * against the dialog's form properties. A two-part path first picks a join, either by its
 * navigation property or by a stereotype name written inside "ArtifactParent (...)", and then
 * looks up a property of that join. The remaining methods start from a properties item and climb
 * the tree, either to the top-most view model when it is a designer window or to the nearest
 * properties pane among its ancestors, and hand the search to that pane.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers
{
    public static class FormDesignerHelper
    {
        public static FormPropertyViewModel FindFormPropertyByName(this FormDesignerWindowModel designer,
            string navigationPath)
        {
            string[] splitBoundPropertyName = !String.IsNullOrEmpty(navigationPath) ? navigationPath.Split('.') : null;
            if (designer != null && designer.FormSelectPropertyDialog != null && splitBoundPropertyName != null &&
                splitBoundPropertyName.Length > 0)
            {
                // Only a path of exactly two segments goes through a join; a path of one segment,
                // or of three or more, is matched whole against the dialog's own property names.
                if (splitBoundPropertyName.Length == 2)
                {
                    FormJoinViewModel changedPropertyForm = null;
                    // A first segment such as "ArtifactParent (Req)" selects the join whose target
                    // semantic name is the text between the last parentheses: '(' at 15 and ')' at
                    // 19 give Substring(16, 3), which is "Req".
                    if (splitBoundPropertyName[0].StartsWith("ArtifactParent ("))
                    {
                        var startColonIndex = splitBoundPropertyName[0].LastIndexOf('(');
                        var endColonIndex = splitBoundPropertyName[0].LastIndexOf(')');

                        // If either parenthesis is missing, the join stays null and the method
                        // returns null.
                        if (startColonIndex != -1 && endColonIndex != -1)
                        {
                            var contextStereoTypeName =
                                splitBoundPropertyName[0].Substring(startColonIndex + 1, endColonIndex - 1 - startColonIndex);

                            if (!string.IsNullOrEmpty(contextStereoTypeName))
                            {
                                changedPropertyForm =
                                    designer.FormSelectPropertyDialog.FormJoins.FirstOrDefault(j =>
                                        j.TargetElementSemanticName == contextStereoTypeName);
                            }
                        }
                    }
                    else
                    {
                        changedPropertyForm =
                            designer.FormSelectPropertyDialog.FormJoins.FirstOrDefault(
                                prop => prop.NavigationProperty == splitBoundPropertyName[0]);
                    }

                    // An unmatched join name ends the lookup; the method does not fall back to the
                    // dialog's top-level properties.
                    if (changedPropertyForm == null)
                        return null;

                    return changedPropertyForm.FormProperties.FirstOrDefault(
                        prop => prop.PropertyName == splitBoundPropertyName[1]);
                }

                return designer.FormSelectPropertyDialog.FormProperties.FirstOrDefault(
                    prop => prop.PropertyName == navigationPath);
            }

            return null;
        }

        public static FormSelectPropertyDialogModel GetSelectPropertyDialog(this FormDesignerPropertiesItemViewModel propertyItem)
        {
            // Returns null when the item's top-most view model is not a designer window.
            FormDesignerWindowModel designer = propertyItem.TopMostViewModel as FormDesignerWindowModel;
            if (designer == null)
                return null;

            return designer.FormSelectPropertyDialog;
        }

        public static FormDesignerPropertiesItemViewModel GetPropertiesItem(this FormDesignerPropertiesItemViewModel propertyItem,
            Predicate<FormDesignerPropertiesItemViewModel> predicate)
        {
            FormDesignerPropertiesPaneModel propertiesPaneModel = null;
            // The walk starts at the item's parent, so the item itself is never tested, and it
            // stops at the first properties pane above it.
            for (ViewModel context = propertyItem.ParentViewModel; context != null; context = context.ParentViewModel)
            {
                if (context is FormDesignerPropertiesPaneModel)
                {
                    propertiesPaneModel = (FormDesignerPropertiesPaneModel) context;
                    break;
                }
            }

            if (propertiesPaneModel == null)
                return null;

            return propertiesPaneModel.TryFindPropertyItem(predicate);
        }

        public static IEnumerable<FormDesignerPropertiesItemViewModel> GetPropertiesItems(
            this FormDesignerPropertiesItemViewModel propertyItem,
            Predicate<FormDesignerPropertiesItemViewModel> predicate)
        {
            // Unlike GetPropertiesItem, this method searches the designer window's own properties
            // pane, which it reaches through TopMostViewModel, instead of the nearest pane among
            // the item's ancestors.
            FormDesignerWindowModel designer = propertyItem.TopMostViewModel as FormDesignerWindowModel;
            if (designer == null)
                return null;

            return designer.PropertiesPane.TryFindPropertyItems(predicate);
        }
    }
}
