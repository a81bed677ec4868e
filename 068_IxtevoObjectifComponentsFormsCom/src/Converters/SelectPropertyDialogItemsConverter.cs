/*
 * Builds the sorted, filtered item list for a select property dialog from a four-value binding.
 * Convert checks the values, finds the enclosing FormSelectPropertyDialogModel, gets a
 * ListCollectionView sorted by DisplayName from TreeViewItemsSortConverter, localizes every
 * property and join in the source, and then installs a filter. The filter passes everything when
 * the dialog skips type filtering. Otherwise it judges joins by their target type or their own
 * properties, and plain properties through CheckPropertyAvailable, which applies the relationship
 * kind, the selectable types and the rejected formats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Data;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
   public class SelectPropertyDialogItemsConverter : IMultiValueConverter
   {
      public static readonly SelectPropertyDialogItemsConverter Instance = new SelectPropertyDialogItemsConverter();

      #region IMultiValueConverter Members

      public Object Convert( Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture )
      {
         // values must be {dialog model, design error flag, items, form usage}
         if( values.Length != 4 )
         {
            return Binding.DoNothing;
         }

         // extract form usage  
         FormUsageKind formUsage;

         // Usage is read first because the subform check below decides whether to go on at all.
         var value3 = values[3];
         if( value3 is FormUsageKind )
            formUsage = (FormUsageKind)value3;
         else
            return Binding.DoNothing;

         // extract dialog model from values collection (must be a valid property, otherwise do nothing)
         var dialogModel = values[0] as ViewModel;
         if( dialogModel == null )
         {
            return Binding.DoNothing;
         }

         // This gives the model itself or its nearest ancestor of that type, and null when the
         // bound model sits outside any select property dialog.
         var formDialogModel = dialogModel.GetThisOrParentViewModelOfType<FormSelectPropertyDialogModel>();
         if( formDialogModel == null )
         {
            return Binding.DoNothing;
         }

         if( formUsage == FormUsageKind.Subform )
         {
            // In a subform, only the dialog model itself goes on. A view model nested inside the
            // dialog makes the converter leave the target unchanged.
            bool isDialogEditable = dialogModel != formDialogModel;

            if( isDialogEditable )
            {
               return Binding.DoNothing;
            }
         }

         bool isDesignError;

         #region check DesignError 
         var value1 = values[1];

         // A second value that is not a bool stops the conversion here.
         if( value1 is bool )
            isDesignError = (bool)value1;
         else
            return Binding.DoNothing;

         bool noTypeFilter = formDialogModel.IsPropertyWithoutTypeFilter();
         #endregion

         // manually sort items 
         var view = TreeViewItemsSortConverter.Instance.Convert( values[2], targetType, "DisplayName", culture ) as ListCollectionView;

         if( view == null )
            return Binding.DoNothing;

         // localize all property names before filtering (performance optimization)
         foreach( var property in view.SourceCollection.OfType<FormPropertyViewModel>() )
         {
            property.Localize();
         }

         foreach( var join in view.SourceCollection.OfType<FormJoinViewModel>() )
         {
            join.Localize();
         }

         // The filter captures formDialogModel and the noTypeFilter flag as they were read during
         // this conversion.
         view.Filter = item =>
         {
            if( noTypeFilter )
            {
               return true;
            }

            var join = item as FormJoinViewModel;
            if( join != null )
            {
               // For a multiple relationship, a join is shown only if at least one of its
               // properties passes CheckPropertyAvailable, which there demands a collection
               // property.
               if( formDialogModel.RelationshipPropertyKind == RelationshipPropertyKind.Multiple )
               {
                  return join.FormProperties.Any( prop => CheckPropertyAvailable( formDialogModel, prop ) );
               }
               else
               {
                  // Otherwise a join is shown in three cases: a selectable type ends with its
                  // target element name (e.g. "Ns.Customer" matches "Customer"); IElement is
                  // selectable and the join is a subsets or element property; or any of its own
                  // properties is available.
                  return formDialogModel.SelectablePropertyTypes.Any( type => type.EndsWith( join.TargetElementName ) ||
                                                               (type == "IElement" && (join.IsSubsetsProperty || join.IsElementProperty)) ) // when type is IElement only subsets or element properties of type IElement are valid
                         || join.FormProperties.Any( prop => CheckPropertyAvailable( formDialogModel, prop ) );
               }
            }

            var property = item as FormPropertyViewModel;

            // if item is any other type return true
            if( property == null )
               return true;

            return CheckPropertyAvailable( formDialogModel, property );
         };

         return view;
      }

      /// <summary>
      /// Three checks run in order, and any one can reject. A multiple relationship needs a
      /// collection property, the property type must match a selectable type, and neither of the
      /// property's formats may be in the rejected list.
      /// </summary>
      private static Boolean CheckPropertyAvailable( FormSelectPropertyDialogModel dialogModel, FormPropertyViewModel property )
      {
         var isEvaluatedProperty = property.PropertyName.Contains( '.' );

         if( dialogModel.RelationshipPropertyKind == RelationshipPropertyKind.Multiple && property.IsCollectionProperty == false )
         {
            return false;
         }

         // Suffix matching works in both directions, so a qualified name and a short name match
         // each other, e.g. "System.String" and "String".
         if( dialogModel.SelectablePropertyTypes.Any( type => (type == property.PropertyType ||
                                                       type.EndsWith( property.PropertyType ) ||
                                                       property.PropertyType.EndsWith( type )) ) == false )
         {
            return false;
         }

         if( HasPropertyItemValidTypeFormat( property, dialogModel.RejectedTypeFormats ) == false )
         {
            return false;
         }

         return true;
      }

      private static Boolean HasPropertyItemValidTypeFormat( FormPropertyViewModel property, List<String> rejectedTypeFormats )
      {
         // An empty rejection list accepts every property without building the format strings.
         if( rejectedTypeFormats.Count == 0 )
         {
            return true;
         }

         // Each format is written as "EnumTypeName.Value", e.g. ByteArrayFormat with value X gives
         // "ByteArrayFormat.X", and that text is what each rejected entry is compared against.
         var bytaArrayFormat = String.Format( "{0}.{1}", typeof( ByteArrayFormat ).Name, property.ByteArrayFormat );
         var largeTextFormat = String.Format( "{0}.{1}", typeof( LargeTextFormat ).Name, property.LargeTextFormat );

         return rejectedTypeFormats.All( format => format != bytaArrayFormat && format != largeTextFormat );
      }

      public Object[] ConvertBack( Object value, Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture )
      {
         throw new NotImplementedException();
      }

      #endregion IMultiValueConverter Members
   }
}
