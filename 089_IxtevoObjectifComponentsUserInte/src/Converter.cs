/*
 * Exposes ten static WPF resource keys for value converters, one for each ConverterKeys member.
 * Each key pairs the Converter type with that enum value. A resource dictionary registers a
 * converter under one of these keys, and XAML or code finds it through the same property. The
 * lookup succeeds only because both sides build equal keys.
 */
using System;
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
    public class Converter
    {
        /// <summary>
        /// Each member is the ResourceId half of one key. Members take implicit values 0 to 9, but
        /// key equality compares the boxed enum, so a ConverterKeys value never equals a member of
        /// another key enum that has the same number.
        /// </summary>
        public enum ConverterKeys
        {
            IsStringValidConverter, 
            StringToIconConverter,
            StereoTypeNameToBrushConverter,
            BoolToVisibilityConverter,
            BoolToVisibilityReversedConverter,
            BoolToReversedBoolConverter,
            NoValueToVisibilityConverter,
            CombineMultiItemsSourcesConverter, 
            ZeroItemsToVisibilityConverter,
            NullToVisibilityConverter
        }
        
        /// <summary>
        /// Every call returns a new ComponentResourceKey. The class compares by type and id, so
        /// keys from separate calls are equal and a dictionary lookup still finds the resource.
        /// </summary>
        public static ComponentResourceKey IsStringValidConverter
        {
            get
            {
                // typeof(Converter) fixes which assembly's theme dictionary WPF searches when this
                // key is resolved.
                return new ComponentResourceKey(typeof(Converter), ConverterKeys.IsStringValidConverter);
            }
        }
        
        public static ComponentResourceKey StringToIconConverter
        {
            get
            {
                return new ComponentResourceKey(typeof(Converter), ConverterKeys.StringToIconConverter);
            }
        }
        
        public static ComponentResourceKey StereoTypeNameToBrushConverter
        {
            get
            {
                return new ComponentResourceKey(typeof(Converter), ConverterKeys.StereoTypeNameToBrushConverter);
            }
        }        
        
        public static ComponentResourceKey BoolToVisibilityConverter
        {
            get
            {
                return new ComponentResourceKey(typeof(Converter), ConverterKeys.BoolToVisibilityConverter);
            }
        }
        
        public static ComponentResourceKey BoolToVisibilityReversedConverter
        {
            get
            {
                return new ComponentResourceKey(typeof(Converter), ConverterKeys.BoolToVisibilityReversedConverter);
            }
        }
        
        public static ComponentResourceKey BoolToReversedBoolConverter
        {
            get
            {
                return new ComponentResourceKey(typeof(Converter), ConverterKeys.BoolToReversedBoolConverter);
            }
        }
        
        public static ComponentResourceKey NoValueToVisibilityConverter
        {
            get
            {
                return new ComponentResourceKey(typeof(Converter), ConverterKeys.NoValueToVisibilityConverter);
            }
        }        
        
        public static ComponentResourceKey CombineMultiItemsSourcesConverter
        {
            get
            {
                return new ComponentResourceKey(typeof(Converter), ConverterKeys.CombineMultiItemsSourcesConverter);
            }
        }
        
        public static ComponentResourceKey ZeroItemsToVisibilityConverter
        {
            get
            {
                return new ComponentResourceKey(typeof(Converter), ConverterKeys.ZeroItemsToVisibilityConverter);
            }
        }        
        
        /// <summary>
        /// A new converter key follows the same pattern: an enum member plus a property that passes
        /// typeof(Converter) and that member.
        /// </summary>
        public static ComponentResourceKey NullToVisibilityConverter
        {
            get
            {
                return new ComponentResourceKey(typeof(Converter), ConverterKeys.NullToVisibilityConverter);
            }
        }
    }
}
