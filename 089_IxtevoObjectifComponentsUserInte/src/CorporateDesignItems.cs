/*
 * Supplies three static resource keys, one for each CorporateDesignItemKeys member, built in the
 * same way as the converter keys.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
    public class CorporateDesignItems
    {
        public enum CorporateDesignItemKeys
        {
            IxtevoAppIcon,
            IxtevoLogoLettering,
            IxtevoLogo
        }
        
        public static ComponentResourceKey IxtevoAppIcon
        {
            get
            {
                // The type half is Converter rather than this class, so a resource must be
                // registered with typeof(Converter) and this enum value. Because the enum types
                // differ, IxtevoAppIcon (0) still does not equal IsStringValidConverter (0).
                return new ComponentResourceKey(typeof(Converter), CorporateDesignItemKeys.IxtevoAppIcon);
            }
        }
        
        public static ComponentResourceKey IxtevoLogoLettering
        {
            get
            {
                return new ComponentResourceKey(typeof(Converter), CorporateDesignItemKeys.IxtevoLogoLettering);
            }
        }        
        
        public static ComponentResourceKey IxtevoLogo
        {
            get
            {
                return new ComponentResourceKey(typeof(Converter), CorporateDesignItemKeys.IxtevoLogo);
            }
        }
    }
}
