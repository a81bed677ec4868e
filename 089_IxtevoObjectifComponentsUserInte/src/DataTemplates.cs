/*
 * Provides static WPF resource keys for templates, each pairing the DataTemplates type with one
 * DataTemplateKeys member. Resource dictionaries define a template under one of these keys, and
 * controls look it up through the matching property. Registration and lookup agree only if both
 * use the same type and the same enum value. Each property builds its key fresh, so nothing is
 * shared or cached between calls.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
    public class DataTemplates
    {
        /// <summary>
        /// Members supply the ResourceId half of each key. Keys compare the boxed enum, so these
        /// values stay distinct from same-numbered members of the other key enums.
        /// </summary>
        public enum DataTemplateKeys
        {
            TaskbarOverlayIcon,
            WorkspaceMenu,
            SearchControl,
            VoiceAssistantControl,
            FirstLetterGroupHeaderTemplate,
            SyntaxErrorInfoTemplate,
            TreeViewItemsPanelTemplate,
            TreeViewItemsWrapPanelTemplate,
            GridViewColumnHeaderArrowAscendingTemplate,
            GridViewColumnHeaderArrowDescendingTemplate,
            GridViewColumnHeaderDefaultTemplate
        }
        
        public static ComponentResourceKey TaskbarOverlayIcon
        {
            get
            {
                // Both halves must match: a resource registered with another type but this same
                // enum value would not be found by this key.
                return new ComponentResourceKey(typeof(DataTemplates), DataTemplateKeys.TaskbarOverlayIcon);
            }
        }
        
        public static ComponentResourceKey WorkspaceMenu
        {
            get
            {
                return new ComponentResourceKey(typeof(DataTemplates), DataTemplateKeys.WorkspaceMenu);
            }
        }
        
        public static ComponentResourceKey SearchControl
        {
            get
            {
                return new ComponentResourceKey(typeof(DataTemplates), DataTemplateKeys.SearchControl);
            }
        }        
        
        public static ComponentResourceKey VoiceAssistantControl
        {
            get
            {
                return new ComponentResourceKey(typeof(DataTemplates), DataTemplateKeys.VoiceAssistantControl);
            }
        }  
        
        public static ComponentResourceKey FirstLetterGroupHeaderTemplate
        {
            get
            {
                return new ComponentResourceKey(typeof(DataTemplates), DataTemplateKeys.FirstLetterGroupHeaderTemplate);
            }
        }          
        
        public static ComponentResourceKey TreeViewItemsPanelTemplate
        {
            get
            {
                return new ComponentResourceKey(typeof(DataTemplates), DataTemplateKeys.TreeViewItemsPanelTemplate);
            }
        }  
        
        public static ComponentResourceKey TreeViewItemsWrapPanelTemplate
        {
            get
            {
                return new ComponentResourceKey(typeof(DataTemplates), DataTemplateKeys.TreeViewItemsWrapPanelTemplate);
            }
        }
        
        /// <summary>
        /// The ascending and descending header keys are separate resources, and each must be
        /// defined on its own.
        /// </summary>
        public static ComponentResourceKey GridViewColumnHeaderArrowAscendingTemplate
        {
            get
            {
                return new ComponentResourceKey(typeof(DataTemplates), DataTemplateKeys.GridViewColumnHeaderArrowAscendingTemplate);
            }
        }        
        
        public static ComponentResourceKey GridViewColumnHeaderArrowDescendingTemplate
        {
            get
            {
                return new ComponentResourceKey(typeof(DataTemplates), DataTemplateKeys.GridViewColumnHeaderArrowDescendingTemplate);
            }
        }
        
        /// <summary>
        /// If no dictionary defines this key, StaticResource throws when the XAML loads and
        /// DynamicResource leaves the property at its default value.
        /// </summary>
        public static ComponentResourceKey GridViewColumnHeaderDefaultTemplate
        {
            get
            {
                return new ComponentResourceKey(typeof(DataTemplates), DataTemplateKeys.GridViewColumnHeaderDefaultTemplate);
            }
        }
    }
}
