/*
 * Describes a single-valued reference property on a declaring type and reads that property from an
 * object. The constructor records the declaring type, property name, target type and an optional
 * stereotype name. GetValue unwraps an IDomainEntityWrapper to its IElement when needed, then
 * reads the reference through the element's context. GetDisplayName and ToString prefer the
 * stereotype name when one is set.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common
{
    internal class ReferencePropertyNavigationInfo
        : INavigationInfo
    {
        public string Name { get; private set; }
        public Type DeclaringType { get; private set; }
        public Type TargetType { get; private set; }
        public string StereoTypeName { get; private set; }

        /// <summary>
        /// Uses a null stereotype name, so GetDisplayName and ToString fall back to the property
        /// name.
        /// </summary>
        public ReferencePropertyNavigationInfo(Type declaringType, string propertyName, Type targetType)
            : this(declaringType, propertyName, targetType, null)
        {
        }

        public ReferencePropertyNavigationInfo(Type declaringType, string propertyName, Type targetType, string stereoTypeName)
        {
            this.DeclaringType = declaringType;
            this.Name = propertyName;
            this.TargetType = targetType;
            this.StereoTypeName = stereoTypeName;
        }

        #region INavigationInfo Members

        public LocalizationKeyInfo GetLocalizationKeyInfo()
        {
            // The key joins the declaring type's full name and the property name with a bar; for
            // example, property Owner on type A.B.Order gives A.B.Order|Owner.
            return new LocalizationKeyInfo(string.Format("{0}|{1}",
                                                         this.DeclaringType.FullName,
                                                         this.Name),
                                           this.Name,
                                           this.StereoTypeName);
        }

        /// <summary>
        /// Returns null when obj is neither an IElement nor a wrapper whose instance is an
        /// IElement, and also when obj is null.
        /// </summary>
        public object GetValue(RiaSession session, object obj)
        {
            IElement element = obj as IElement;
            if (element == null)
            {
                IDomainEntityWrapper wrapper = obj as IDomainEntityWrapper;
                if (wrapper != null)
                {
                    element = wrapper.GetInstance() as IElement;
                }
                if (element == null)
                {
                    return null;
                }
            }
            return element.GetPropertyValueAsReference(this.Name,
                                                       element.GetElementContext());
        }

        public string GetDisplayName()
        {
            // An empty stereotype name is treated the same as a missing one.
            if (!string.IsNullOrEmpty(this.StereoTypeName))
            {
                return this.StereoTypeName;
            }
            return this.Name;
        }

        #endregion

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(this.StereoTypeName))
            {
                // For example, stereotype Customer with property Owner gives "Customer (Owner)".
                return string.Format("{0} ({1})", this.StereoTypeName, this.Name);
            }
            return this.Name;
        }
    }
}
