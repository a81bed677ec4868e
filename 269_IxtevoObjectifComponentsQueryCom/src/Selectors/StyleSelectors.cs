/*
 * Chooses styles and data templates for grid cells, editors and filter parameter rows by looking
 * up named resources from the container element. Most style selectors return one keyed style, with
 * an empty typed Style as the fallback. The date selectors and the state selectors switch between
 * editable and read-only keys through a ReadOnly flag. The date selectors also ask
 * HierarchicalQueryGridSelectorHelper whether the row allows editing the cell. The two template
 * selectors read attributes on the first child of an XML filter condition node to pick a parameter
 * template.
 */
using System;
using System.Xml;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.ControlHostEditor;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Selectors
{
    public class NestedDataRecordPresenterStyleSelector : StyleSelector
    {
        /// <summary>
        /// FindResource walks up from the container through element and application resources. The
        /// cast requires the container to be a FrameworkElement; any other container throws an
        /// InvalidCastException here.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            return (Style)((FrameworkElement)container).FindResource("DefaultNestedDataRecordPresenterStyle")
                   ?? new Style(typeof(DataRecordPresenter));
        }
    }

    public class NestedLabelPresenterStyleSelector : StyleSelector
    {
        /// <summary>
        /// The fallback Style targets DataRecordPresenter, as in the record presenter selector
        /// above.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            return (Style)((FrameworkElement)container).FindResource("DefaultNestedLabelPresenterStyle")
                   ?? new Style(typeof(DataRecordPresenter));
        }
    }

    public class DateTimeEditorStyleSelector : StyleSelector
    {
        /// <summary>
        /// When true, forces the read-only style regardless of what the row allows.
        /// </summary>
        bool _readOnly;

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            try
            {
                // The editable style needs both ReadOnly false and IsCellEditable true. For
                // example, ReadOnly false with a row view model that rejects the field gives
                // ReadOnlyDateTimeEditorStyle.
                var resultStyle = !ReadOnly && HierarchicalQueryGridSelectorHelper.IsCellEditable(container)
                    ? (Style)((FrameworkElement)container).FindResource("DefaultDateTimeEditorStyle")
                    : (Style)((FrameworkElement)container).FindResource("ReadOnlyDateTimeEditorStyle");
                return resultStyle ?? new Style(typeof(XamDateTimeEditor));


            }
            catch
            {
                // Any failure, such as a missing resource key or a container that is not a
                // FrameworkElement, yields an empty XamDateTimeEditor style instead of an
                // exception.
                return new Style(typeof(XamDateTimeEditor));
            }
        }
    }

    public class DateEditorStyleSelector : StyleSelector
    {
        bool _readOnly;

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Same rule as the date-time selector, but without the try/catch, so a lookup failure
            // propagates to the caller; the fallback style also targets XamDateTimeEditor.
            var resultStyle = !ReadOnly && HierarchicalQueryGridSelectorHelper.IsCellEditable(container)
                ? (Style)((FrameworkElement)container).FindResource("DefaultDateEditorStyle")
                : (Style)((FrameworkElement)container).FindResource("ReadOnlyDateEditorStyle");
            return resultStyle ?? new Style(typeof(XamDateTimeEditor));
        }
    }

    public class RichTextEditorStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Fixed key lookup. The fallback is an empty Style targeting ControlHostEditor, the
            // same fallback type used by most cell selectors here.
            return (Style)((FrameworkElement)container).FindResource("DefaultRichTextEditorStyle")
               ?? new Style(typeof(ControlHostEditor));
        }
    }

    public class RichTextViewerStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Viewer counterpart of the rich text editor selector, with the same fallback type.
            return (Style)((FrameworkElement)container).FindResource("DefaultRichTextViewerStyle")
             ?? new Style(typeof(ControlHostEditor));
        }
    }




    public class FilterParamTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The private constructor means the only instance is the one held by the static Instance
        /// field.
        /// </summary>
        private FilterParamTemplateSelector()
        {
        }

        public static FilterParamTemplateSelector Instance = new FilterParamTemplateSelector();
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Returns null when item is not an XmlNode, has no child nodes, or the container is
            // not a FrameworkElement. Only the PropertyTypeKind attribute of the first child
            // decides the template.
            var element = item as XmlNode;
            if (element != null && element.ChildNodes.Count > 0 && container is FrameworkElement)
            {
                var frameworkElement = container as FrameworkElement;
                
                XmlAttribute xmlAttribute = element.ChildNodes[0].Attributes["PropertyTypeKind"];
                if (xmlAttribute != null)
                {
                    // Example: PropertyTypeKind "Date" picks ParamDateTypeTemplate. "Boolean" and
                    // any other unlisted kind fall to ParamTypeTemplate, as does a missing
                    // attribute.
                    switch (xmlAttribute.Value)
                    {
                        case "Enum":
                            // The as cast yields null if the resource under a key is not a
                            // DataTemplate.
                            return frameworkElement.FindResource("ParamEnumTypeTemplate") as DataTemplate;
                        case "Date":
                            return frameworkElement.FindResource("ParamDateTypeTemplate") as DataTemplate;
                        case "DateTime":
                            return frameworkElement.FindResource("ParamDateTimeTypeTemplate") as DataTemplate;
                        default:
                            return frameworkElement.FindResource("ParamTypeTemplate") as DataTemplate;
                    }
                    
                }
                else
                {
                    return frameworkElement.FindResource("ParamTypeTemplate") as DataTemplate;
                }
            }
            return null;
        }
    }


    public class ImageFieldStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Fixed key lookup with an empty ControlHostEditor style as the fallback.
            return (Style)((FrameworkElement)container).FindResource("DefaultImageFieldStyle")
                   ?? new Style(typeof(ControlHostEditor));
        }
    }

    public class NumericCellStyleSelector : StyleSelector
    {
        /// <summary>
        /// Set before styles are selected; SelectStyle reads only this value and the container,
        /// never item.
        /// </summary>
        NumberStyle _displayNumberStyle;

        public NumberStyle DisplayNumberStyle
        {
            get { return _displayNumberStyle; }
            set { _displayNumberStyle = value; }
        }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            Style numericCellStyle = null;
            // N2Right, P2Right and NumberWithUnitRight each map to their own style, and Default
            // and DurationFromTicks share DefaultNumericCellStyle. Any other value leaves the
            // style null, so the empty CellValuePresenter style is returned.
            switch (DisplayNumberStyle)
            {
                case NumberStyle.N2Right:
                    {
                        numericCellStyle = (Style)((FrameworkElement)container).FindResource("N2RightNumericCellStyle");
                        break;
                    }
                case NumberStyle.P2Right:
                    {
                        numericCellStyle = (Style)((FrameworkElement)container).FindResource("P2RightNumericCellStyle");
                        break;
                    }
                case NumberStyle.NumberWithUnitRight:
                    {
                        numericCellStyle = (Style)((FrameworkElement)container).FindResource("NumberWithUnitRightNumericCellStyle");
                        break;
                    }
                case NumberStyle.Default:
                case NumberStyle.DurationFromTicks:
                    {
                        numericCellStyle = (Style)((FrameworkElement)container).FindResource("DefaultNumericCellStyle");
                        break;
                    }
            }

            return numericCellStyle
                   ?? new Style(typeof(CellValuePresenter));
        }
    }

    public class NumericCellEditorStyleSelector : StyleSelector
    {
        NumberStyle _displayNumberStyle;

        public NumberStyle DisplayNumberStyle
        {
            get { return _displayNumberStyle; }
            set { _displayNumberStyle = value; }
        }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            Style numericCellStyle = null;
            // Every listed number style resolves to DefaultNumericCellEditorStyle. A value outside
            // the listed cases leaves numericCellStyle null, and unlike the display selector no
            // fallback style is created.
            switch (DisplayNumberStyle)
            {
                case NumberStyle.N2Right:
                    {
                        numericCellStyle = (Style)((FrameworkElement)container).FindResource("DefaultNumericCellEditorStyle");
                        break;
                    }
                case NumberStyle.P2Right:
                    {
                        numericCellStyle = (Style)((FrameworkElement)container).FindResource("DefaultNumericCellEditorStyle");
                        break;
                    }
                case NumberStyle.NumberWithUnitRight:
                    {
                        numericCellStyle = (Style)((FrameworkElement)container).FindResource("DefaultNumericCellEditorStyle");
                        break;
                    }
                case NumberStyle.Default:
                case NumberStyle.DurationFromTicks:
                    {
                        numericCellStyle = (Style)((FrameworkElement)container).FindResource("DefaultNumericCellEditorStyle");
                        break;
                    }
            }

            return numericCellStyle;
        }
    }


    class StateCellStyleSelector : StyleSelector
    {
        bool _readOnly;

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        public override Style SelectStyle(object item, DependencyObject container)
        {

                // ReadOnly alone picks the key here; unlike the date selectors, the row's
                // editability is not consulted.
                var colorStyle = ReadOnly
                    ? (Style)((FrameworkElement)container).FindResource("ReadOnlyStateCellStyle")
                    : (Style)((FrameworkElement)container).FindResource("StateCellStyle");
                if (colorStyle == null)
                {
                    colorStyle = new Style(typeof(ControlHostEditor));
                }

                return colorStyle;

            
        }
    }

    class HyperlinkCellStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Fixed key lookup; like most selectors here, it ignores item.
            return (Style)((FrameworkElement)container).FindResource("HyperlinkCellStyle")
                ?? new Style(typeof(ControlHostEditor));
        }
    }


    class StringWithIconCellStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            Style styleResult = null;
            // Only StringWithIconViewData items get the icon editor style; other items go to the
            // base StyleSelector, which returns null.
            if (item is StringWithIconViewData)
            {
                try
                {
                   styleResult  =
                       (Style)((FrameworkElement)container).FindResource("StringWithIconCellEditorStyle");
                   
                }
                catch
                {
                    //keineAktion
                }
                // A failed lookup is swallowed above and leaves styleResult null, so the empty
                // ControlHostEditor style is used.
                return styleResult ?? new Style(typeof(ControlHostEditor));
            }
            else
            {
                return base.SelectStyle(item, container);
            }
        }
    }


    class StateWithIconCellStyleSelector : StyleSelector
    {
        bool _readOnly;

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        public override Style SelectStyle(object item, DependencyObject container)
        {

            // Same ReadOnly switch as StateCellStyleSelector, using the icon variants of the state
            // styles.
            var colorStyle = ReadOnly
                ? (Style)((FrameworkElement)container).FindResource("ReadOnlyStateWithIconCellStyle")
                : (Style)((FrameworkElement)container).FindResource("StateWithIconCellStyle");
            if (colorStyle == null)
            {
                colorStyle = new Style(typeof(ControlHostEditor));
            }

            return colorStyle;
        }
    }


    static class HierarchicalQueryGridSelectorHelper
    {
        /// <summary>
        /// Defaults to editable. Only a CellValuePresenter whose record's DataItem is a
        /// HierarchicalQueryRowViewModel can say otherwise, decided by the field name of the cell.
        /// Any other container, a null Record or another DataItem type returns true.
        /// </summary>
        internal static bool IsCellEditable(DependencyObject container)
        {
            if (container is CellValuePresenter presenter && presenter.Record != null)
            {
                if (presenter.Record.DataItem is HierarchicalQueryRowViewModel rowViewModel)
                {
                    return rowViewModel.IsCellEditable(presenter.Field.Name);
                }
            }

            return true;
        }
    }
    public class HierarchicalQueryFilterParamTemplateSelector : DataTemplateSelector
    {
        private HierarchicalQueryFilterParamTemplateSelector()
        {
        }

        /// <summary>
        /// Private constructor and static Instance, as in FilterParamTemplateSelector.
        /// </summary>
        public static HierarchicalQueryFilterParamTemplateSelector Instance = new HierarchicalQueryFilterParamTemplateSelector();
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is XmlNode element && element.ChildNodes.Count > 0 && container is FrameworkElement)
            {
                var frameworkElement = container as FrameworkElement;

                // The first child node is read as the condition. The current-user check runs
                // before PropertyTypeKind, so it takes priority over the type-based templates.
                var conditionNode = element.ChildNodes[0];
                var attribute = conditionNode.Attributes["CalculatedPropertyFullTypeName"];
                if (attribute != null)
                {
                    string calculatedPropertyFullTypeName = attribute.Value;
                    string calculatedPropertyGenericPropertyTargetTypeFullTypeName = null;
                    attribute =
                        conditionNode.Attributes[
                            "CalculatedPropertyGenericPropertyTargetTypeFullTypeName"];
                    // The generic target type name is optional and is passed as null when absent.
                    if (attribute != null)
                    {
                        calculatedPropertyGenericPropertyTargetTypeFullTypeName = attribute.Value;
                    }

                    // When this check is false, selection falls through to the PropertyTypeKind
                    // switch below.
                    if (HierarchicalQueryConditionExtension.IsCalculatedPropertyCurrentUserCondition(calculatedPropertyFullTypeName, calculatedPropertyGenericPropertyTargetTypeFullTypeName))
                    {
                        return frameworkElement.FindResource("ParamCurrentUserTypeTemplate") as DataTemplate;
                    }
                }
                
                XmlAttribute xmlAttribute = conditionNode.Attributes["PropertyTypeKind"];
                if (xmlAttribute !=  null)
                {
                    // Adds a Boolean case compared with FilterParamTemplateSelector; unlisted
                    // kinds and a missing attribute still get ParamTypeTemplate.
                    switch (xmlAttribute.Value)
                    {
                        case "Boolean":
                            return frameworkElement.FindResource("ParamBoolTypeTemplate") as DataTemplate;
                        case "Enum":
                            return frameworkElement.FindResource("ParamEnumTypeTemplate") as DataTemplate;
                        case "Date":
                            return frameworkElement.FindResource("ParamDateTypeTemplate") as DataTemplate;
                        case "DateTime":
                            return frameworkElement.FindResource("ParamDateTimeTypeTemplate") as DataTemplate;
                        default:
                            return frameworkElement.FindResource("ParamTypeTemplate") as DataTemplate;
                    }
                    
                }
                else
                {
                    return frameworkElement.FindResource("ParamTypeTemplate") as DataTemplate;
                }
            }
            return null;
        }
    }
    class EMailCellStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Fixed EMailCellStyle lookup with the shared ControlHostEditor fallback.
            return (Style)((FrameworkElement)container).FindResource("EMailCellStyle")
                ?? new Style(typeof(ControlHostEditor));
        }
    }

    public class InitialsCellStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // InitialsCellStyleSelector and AssignedResourceInitialsCellStyleSelector both resolve
            // the same InitialsFieldStyle key.
            return (Style)((FrameworkElement) container).FindResource("InitialsFieldStyle")
                   ?? new Style(typeof(ControlHostEditor));
        }
    }

    public class AssignedResourcesCellStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Uses its own AssignedResourcesFieldStyle key, distinct from the initials style.
            return (Style)((FrameworkElement) container).FindResource("AssignedResourcesFieldStyle")
                   ?? new Style(typeof(ControlHostEditor));
        }
    }
    
    public class AssignedResourceInitialsCellStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Same key as InitialsCellStyleSelector, so both column kinds share one style
            // resource.
            return (Style)((FrameworkElement) container).FindResource("InitialsFieldStyle")
                   ?? new Style(typeof(ControlHostEditor));
        }
    }

    public class PlainTextViewerStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Fixed key lookup; the empty ControlHostEditor style is the fallback.
            return (Style)((FrameworkElement)container).FindResource("PlainTextViewerStyle")
                    ?? new Style(typeof(ControlHostEditor));
        }
    }

}
