/*
 * Pairs a reflected navigation property with a stereotype and a property key and name.
 */
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos
{
    /// <summary>
    /// Nothing is computed here: the constructor only stores its four arguments, and the private
    /// setters are not used anywhere else in this class.
    /// </summary>
    public class StereoTypePropertyNavigationInfo
    {
        public StereoTypePropertyNavigationInfo(PropertyInfo navigationProperty, IStereoType stereoType, string propertyKey, string propertyName)
        {
            NavigationProperty = navigationProperty;
            PropertyKey = propertyKey;
            PropertyName = propertyName;
            StereoType = stereoType;
        }

        public PropertyInfo NavigationProperty { get; private set; }

        public string PropertyKey { get; private set; }

        public string PropertyName { get; private set; }

        public IStereoType StereoType { get; private set; }
    }
}
