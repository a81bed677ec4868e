/*
 * Offers thirteen static WPF resource keys for effects, each combining the Effects type with one
 * EffectKeys member. A resource dictionary registers an effect under a key, and styles or code
 * fetch it through the matching property. Keys are built on each access and compared by value, so
 * every access to a property finds the same resource. Nothing here holds state or depends on the
 * order of calls.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
    public class Effects
    {
        /// <summary>
        /// Blank lines split the members into general effects, normal/hover/pressed effects, light
        /// normal/hover/pressed effects and the two embossed effects. The grouping is only visual:
        /// values keep counting from 0 to 12 across the gaps.
        /// </summary>
        public enum EffectKeys
        {
            GenericDropShadowEffect,
            BackstageDropShadowEffect,        
            LightDropShadowEffect,
            ImagePreviewDropShadowEffect,
            PopUpDropShadowEffect,
            
            UiElementNormalDropShadowEffect,
            UiElementHoverDropShadowEffect,
            UiElementPressedDropShadowEffect,
            
            UiElementLightNormalDropShadowEffect,
            UiElementLightHoverDropShadowEffect,
            UiElementLightPressedDropShadowEffect,
            
            EmbossedOnDarkBakgroundEffect,
            EmbossedOnLightBakgroundEffect
        }
        
        public static ComponentResourceKey GenericDropShadowEffect
        {
            get
            {
                // A new key is allocated per call. Equality rests on the type and the boxed enum,
                // so keys from different calls still match the registered resource.
                return new ComponentResourceKey(typeof(Effects), EffectKeys.GenericDropShadowEffect);
            }
        }
        
        public static ComponentResourceKey BackstageDropShadowEffect
        {
            get
            {
                return new ComponentResourceKey(typeof(Effects), EffectKeys.BackstageDropShadowEffect);
            }
        }
        
        public static ComponentResourceKey LightDropShadowEffect
        {
            get
            {
                return new ComponentResourceKey(typeof(Effects), EffectKeys.LightDropShadowEffect);
            }
        }
        
        public static ComponentResourceKey ImagePreviewDropShadowEffect
        {
            get
            {
                return new ComponentResourceKey(typeof(Effects), EffectKeys.ImagePreviewDropShadowEffect);
            }
        }        
        
        public static ComponentResourceKey PopUpDropShadowEffect
        {
            get
            {
                return new ComponentResourceKey(typeof(Effects), EffectKeys.PopUpDropShadowEffect);
            }
        }   
        
        /// <summary>
        /// The normal, hover and pressed keys are independent of one another. A style swapping
        /// between them needs all three defined, or the missing one fails to resolve.
        /// </summary>
        public static ComponentResourceKey UiElementNormalDropShadowEffect
        {
            get
            {
                return new ComponentResourceKey(typeof(Effects), EffectKeys.UiElementNormalDropShadowEffect);
            }
        }        
        
        public static ComponentResourceKey UiElementHoverDropShadowEffect
        {
            get
            {
                return new ComponentResourceKey(typeof(Effects), EffectKeys.UiElementHoverDropShadowEffect);
            }
        }     
        
        public static ComponentResourceKey UiElementPressedDropShadowEffect
        {
            get
            {
                return new ComponentResourceKey(typeof(Effects), EffectKeys.UiElementPressedDropShadowEffect);
            }
        }   
        
        public static ComponentResourceKey UiElementLightNormalDropShadowEffect
        {
            get
            {
                return new ComponentResourceKey(typeof(Effects), EffectKeys.UiElementLightNormalDropShadowEffect);
            }
        }               
        
        public static ComponentResourceKey UiElementLightHoverDropShadowEffect
        {
            get
            {
                return new ComponentResourceKey(typeof(Effects), EffectKeys.UiElementLightHoverDropShadowEffect);
            }
        }     
        
        public static ComponentResourceKey UiElementLightPressedDropShadowEffect
        {
            get
            {
                return new ComponentResourceKey(typeof(Effects), EffectKeys.UiElementLightPressedDropShadowEffect);
            }
        }

        /// <summary>
        /// XAML and code reach this key by the property name as spelled here, so renaming the
        /// property breaks those references. Renaming only the enum member keeps the value, so key
        /// equality is unchanged.
        /// </summary>
        public static ComponentResourceKey EmbossedOnDarkBakgroundEffect
        {
            get
            {
                return new ComponentResourceKey(typeof(Effects), EffectKeys.EmbossedOnDarkBakgroundEffect);
            }
        }

        public static ComponentResourceKey EmbossedOnLightBakgroundEffect
        {
            get
            {
                return new ComponentResourceKey(typeof(Effects), EffectKeys.EmbossedOnLightBakgroundEffect);
            }
        }
    }
}
