/*
 * Gives two static WPF resource keys, each pairing the Paths type with one PathKeys member for
 * resource lookup.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
    public class Paths
    {
        public enum PathKeys
        {
            TreeArrow, 
            ReferencedElementMarker
        }
        
        public static ComponentResourceKey TreeArrow
        {
            get
            {
                // The key is created anew on each call but compares equal by type and enum value.
                return new ComponentResourceKey(typeof(Paths), PathKeys.TreeArrow);
            }
        }
        
        public static ComponentResourceKey ReferencedElementMarker
        {
            get
            {
                return new ComponentResourceKey(typeof(Paths), PathKeys.ReferencedElementMarker);
            }
        }
    }
}
