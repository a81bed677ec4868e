/*
 * Chooses the content template for a property row in the form designer properties pane, looking up
 * resource keys from the ContentPresenter. The item may be the row's
 * FormDesignerPropertiesItemViewModel, or a LocalizationViewModel or ConditionViewModel whose
 * parent is such a row. Templates for a bound property, bound localization and bound condition are
 * tried first, each gated by the Tag of the nearest ContentControl ancestor. Otherwise the choice
 * falls to element reference, then enum property, then the property's type name. Each call also
 * subscribes a one-shot handler that makes the presenter choose again when a binding is toggled.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

#nullable enable

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Selectors;

public class FormDesignerPropertyItemContentTemplateSelector : DataTemplateSelector
{
    public static readonly FormDesignerPropertyItemContentTemplateSelector Instance = new();

    public override DataTemplate SelectTemplate( object? item, DependencyObject? container )
    {
        // Outside a ContentPresenter there is nowhere to look up resources or trigger reselection,
        // so null is returned and no template is chosen.
        if ( container is not ContentPresenter containerPresenter )
        {
            return null!;
        }

        FormDesignerPropertiesItemViewModel? itemModel = item as FormDesignerPropertiesItemViewModel;
        // Wrapper items resolve to their parent row; a wrapper without such a parent returns null
        // at once.
        if ( itemModel == null
             && item is LocalizationViewModel localizationModel )
        {
            itemModel = localizationModel.ParentViewModel as FormDesignerPropertiesItemViewModel;
            if ( itemModel == null )
            {
                return null!;
            }
        }
        if ( itemModel == null
             && item is ConditionViewModel conditionModel )
        {
            itemModel = conditionModel.ParentViewModel as FormDesignerPropertiesItemViewModel;
            if ( itemModel == null )
            {
                return null!;
            }
        }
        if ( itemModel == null )
        {
            return null!;
        }

        PropertyChangedEventHandler? itemPropertyChangedHandler = null;
        // Declared before it is assigned so the lambda can unsubscribe itself by reference.
        itemPropertyChangedHandler = ( _, e ) =>
                                     {
                                         // Reacts only to a relevant property change while its
                                         // toggle flag is set, or to a Culture change when the
                                         // item is a localization; other changes leave the
                                         // subscription in place.
                                         if ( ( e.PropertyName == nameof( FormDesignerPropertiesItemViewModel.BoundPropertyName)
                                                && itemModel.ToggledBoundProperty )
                                              || ( e.PropertyName == nameof( FormDesignerPropertiesItemViewModel.Localizations)
                                                   && itemModel.ToggledBoundLocalization )
                                              || ( e.PropertyName == nameof( FormDesignerPropertiesItemViewModel.Conditions)
                                                   && itemModel.ToggledBoundCondition )
                                              || ( e.PropertyName == nameof( LocalizationViewModel.Culture)
                                                   && item is LocalizationViewModel ) )
                                         {
                                             itemModel.PropertyChanged -= itemPropertyChangedHandler;

                                             // Setting the selector to null and then back changes
                                             // the property twice, which makes the presenter run
                                             // SelectTemplate again; assigning the same instance
                                             // alone would not change the value.
                                             containerPresenter.ContentTemplateSelector = null;
                                             containerPresenter.ContentTemplateSelector = this;
                                         }
                                     };
        itemModel.PropertyChanged += itemPropertyChangedHandler;

        // The Tag on this ancestor lets a container opt out of a bound template by naming its own
        // default.
        ContentControl? headerContainerPresenter = UiHelper.TryFindParent<ContentControl>( containerPresenter );

        // Example: a row with BoundPropertyName set, under a container tagged
        // "BoundPropertyDefault", skips this template and continues to the checks below.
        if ( itemModel.BoundPropertyName != null
             && ( headerContainerPresenter!.Tag == null
                  || !headerContainerPresenter.Tag.Equals( "BoundPropertyDefault" ) ) )
        {
            return containerPresenter.TryFindResource( "BoundPropertyFormDesignerPropertiesItemContentStyle" ) as DataTemplate ?? null!;
        }

        // Here the ancestor container must exist, and a Tag of "BoundLocalization" opts out of
        // this template.
        if ( itemModel.IsBoundToLocalization
             && headerContainerPresenter != null
             && ( headerContainerPresenter.Tag == null
                  || ( headerContainerPresenter.Tag != null
                       && !headerContainerPresenter.Tag.Equals( "BoundLocalization" ) ) ) )
        {
            return containerPresenter.TryFindResource( "BoundLocalizationsFormDesignerPropertiesItemContentStyle" ) as DataTemplate ?? null!;
        }

        // Either a "BoundCondition" or a "BoundConditionDefault" tag opts out of the condition
        // template.
        if ( itemModel.IsBoundToCondition
             && headerContainerPresenter != null
             && ( headerContainerPresenter.Tag == null
                  || ( headerContainerPresenter.Tag != null
                       && !headerContainerPresenter.Tag.Equals( "BoundCondition" )
                       && !headerContainerPresenter.Tag.Equals( "BoundConditionDefault" ) ) ) )
        {
            return containerPresenter.TryFindResource( "BoundConditionsFormDesignerPropertiesItemContentStyle" ) as DataTemplate ?? null!;
        }

        // The read-only template is the fallback when nothing below matches, including a null
        // TypeName or a type not listed.
        var key = "ReadOnlyFormDesignerPropertiesItemContentStyle";
        FormDesignerWindowModel? formModel = itemModel.TopMostViewModel as FormDesignerWindowModel;
        // Looks up the row's bound property on the designer model to learn whether it carries an
        // enum definition; with no designer model or no match, enumProperty stays null.
        FormPropertyViewModel? property = formModel != null ? FormDesignerHelper.FindFormPropertyByName( formModel, itemModel.BoundPropertyName ) : null;
        QueryEnumPropertyViewModel? enumProperty = property != null ? property.EnumProperty : null;
        // The order sets priority: an element reference wins over an enum property, which wins
        // over the type name.
        if ( itemModel.ElementReference != ElementReferenceKind.None )
        {
            key = "ElementReferenceFormDesignerPropertiesItemContentStyle";
        }
        else if ( enumProperty != null )
        {
            key = "EnumPropertyFormDesignerPropertiesItemContentStyle";
        }
        else if ( itemModel.TypeName != null )
        {
            // Type names are compared with full CLR names such as "System.String"; nullable forms
            // like int? have their own distinct full names, so both forms are listed.
            if ( itemModel.TypeName == typeof( string ).FullName )
            {
                switch ( itemModel.PreferedControl )
                {
                    case PreferedControlKind.MultiLineTextBox:
                        key = "StringMultiLineFormDesignerPropertiesItemContentStyle";
                        break;
                    case PreferedControlKind.LinkControl:
                        key = "StringUrlFormDesignerPropertiesItemContentStyle";
                        break;
                    default:
                        // The rich text template is chosen only when both formats are rejected;
                        // rejecting just one keeps the plain string template.
                        if ( itemModel.RejectedTypeFormats.Contains( "LargeTextFormat.Undefined" )
                             && itemModel.RejectedTypeFormats.Contains( "LargeTextFormat.XML" ) )
                        {
                            key = "StringRtfFormDesignerPropertiesItemContentStyle";
                        }
                        else
                        {
                            key = "StringFormDesignerPropertiesItemContentStyle";
                        }

                        break;
                }
            }
            else if ( itemModel.TypeName == typeof( bool ).FullName )
            {
                key = "BoolFormDesignerPropertiesItemContentStyle";
            }
            else if ( itemModel.TypeName == typeof( int ).FullName
                      || itemModel.TypeName == typeof( int? ).FullName
                      || itemModel.TypeName == typeof( long ).FullName
                      || itemModel.TypeName == typeof( long? ).FullName )
            {
                key = "IntegerFormDesignerPropertiesItemContentStyle";
            }
            else if ( itemModel.TypeName == typeof( double ).FullName
                      || itemModel.TypeName == typeof( double? ).FullName )
            {
                key = "FloatFormDesignerPropertiesItemContentStyle";
            }
            else if ( itemModel.TypeName == typeof( Enum ).FullName )
            {
                key = "EnumFormDesignerPropertiesItemContentStyle";
            }
            else if ( itemModel.TypeName == typeof( DateTime ).FullName
                      || itemModel.TypeName == typeof( DateTime? ).FullName )
            {
                key = "DateTimeFormDesignerPropertiesItemContentStyle";
            }
            else if ( itemModel.TypeName == typeof( byte[] ).FullName )
            {
                key = "DataFormDesignerPropertiesItemContentStyle";
            }
        }

        // TryFindResource searches upward from the presenter and returns null for a missing key; a
        // resource that is not a DataTemplate also yields null.
        return containerPresenter.TryFindResource( key ) as DataTemplate ?? null!;
    }
}
