/*
 * Supplies the resource keys for the service manager's toolbar icons so XAML can look them up as
 * component resources. Each key pairs this type with one member of the nested enum.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager
{
    public class VectorIcons
    {
        #region PUBLIC_PROPERTIES

        /// <summary>
        /// Each read builds a new key; because ComponentResourceKey compares by type and resource
        /// id, a fresh instance still matches the same resource entry.
        /// </summary>
        public static ComponentResourceKey EditServiceToolbarIcon
        {
            get { return new ComponentResourceKey(typeof(VectorIcons), VectorIconKeys.EditServiceToolbarIcon); }
        }

        public static ComponentResourceKey DeleteServiceToolbarIcon
        {
            get { return new ComponentResourceKey(typeof (VectorIcons), VectorIconKeys.DeleteServiceToolbarIcon); }
        }

        public static ComponentResourceKey StartServiceToolbarIcon
        {
            get { return new ComponentResourceKey(typeof(VectorIcons), VectorIconKeys.StartServiceToolbarIcon); }
        }

        public static ComponentResourceKey StopServiceToolbarIcon
        {
            get { return new ComponentResourceKey(typeof(VectorIcons), VectorIconKeys.StopServiceToolbarIcon); }
        }

        public static ComponentResourceKey ViewServiceToolbarIcon
        {
            get { return new ComponentResourceKey(typeof(VectorIcons), VectorIconKeys.ViewServiceToolbarIcon); }
        }

        public static ComponentResourceKey PerformanceServiceToolbarIcon
        {
            get { return new ComponentResourceKey(typeof(VectorIcons), VectorIconKeys.PerformanceServiceToolbarIcon); }
        }
        
        public static ComponentResourceKey FileProductPreviewServiceToolbarIcon
        {
            get { return new ComponentResourceKey(typeof(VectorIcons), VectorIconKeys.FileProductPreviewServiceToolbarIcon); }
        }

        #endregion

        #region ENUM

        /// <summary>
        /// Each member is the resource id of one icon; a new icon needs a member here and a
        /// property above that wraps it in a key.
        /// </summary>
        public enum VectorIconKeys
        {
            EditServiceToolbarIcon,
            DeleteServiceToolbarIcon,
            StartServiceToolbarIcon,
            StopServiceToolbarIcon,
            ViewServiceToolbarIcon,
            PerformanceServiceToolbarIcon,
            FileProductPreviewServiceToolbarIcon
        }

        #endregion
    }
}
