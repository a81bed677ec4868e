/*
 * Describes one step of a navigation path over properties, backed either by a reflected
 * PropertyInfo or by a model IPropertyType; each constructor pair sets one of these and leaves the
 * other null. Each step links back to the previous one, so the last step stands for the whole
 * chain, and NavigationSteps and GetLocalizationKeyInfos walk that chain recursively from the
 * first step.
 */
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards
{
	public class NavigationPropertyInfo
	{
		public NavigationPropertyInfo(PropertyInfo navigationProperty, IStereoType stereoTypeName, string propertyKey, string propertyName)
				: this(navigationProperty, stereoTypeName, propertyKey, propertyName, null)
		{
		}

		public NavigationPropertyInfo(PropertyInfo navigationProperty, IStereoType stereoTypeName, string propertyKey, string propertyName,
		                              NavigationPropertyInfo precedingNavigationPropertyInfo)
		{
			PropertyInfo = navigationProperty;
			PropertyKey = propertyKey;
			PropertyName = propertyName;
			StereoType = stereoTypeName;
			PrecedingNavigationPropertyInfo = precedingNavigationPropertyInfo;
		}

		public NavigationPropertyInfo(IPropertyType navigationProperty, IStereoType stereoTypeName, string propertyKey, string propertyName)
				: this(navigationProperty, stereoTypeName, propertyKey, propertyName, null)
		{
		}

		public NavigationPropertyInfo(IPropertyType navigationProperty, IStereoType stereoTypeName, string propertyKey, string propertyName,
		                              NavigationPropertyInfo precedingNavigationPropertyInfo)
		{
			PropertyType = navigationProperty;
			PropertyKey = propertyKey;
			PropertyName = propertyName;
			StereoType = stereoTypeName;
			PrecedingNavigationPropertyInfo = precedingNavigationPropertyInfo;
		}

		public NavigationPropertyInfo PrecedingNavigationPropertyInfo { get; private set; }

		public PropertyInfo PropertyInfo { get; private set; }

		public IPropertyType PropertyType { get; private set; }

		public string PropertyKey { get; private set; }
		public string PropertyName { get; private set; }
		public IStereoType StereoType { get; private set; }

		public string GetPersistentPropertyKey()
		{
			if (PropertyInfo != null)
			{
				// Reflected properties are keyed as the declaring type's full name and the
				// property name joined by a bar, e.g. Ns.Task|Name; model properties use the
				// property type's name, and a step with neither gives null.
				return string.Format("{0}|{1}", PropertyInfo.DeclaringType.FullName, PropertyInfo.Name);
			}

			if (PropertyType != null)
			{
				return PropertyType.Name;
			}

			return null;
		}

		public IEnumerable<LocalizationKeyInfo> GetLocalizationKeyInfos()
		{
			if (PrecedingNavigationPropertyInfo != null)
			{
				// Earlier steps are yielded first, so a chain A then B yields A's infos before
				// B's.
				foreach (var info in PrecedingNavigationPropertyInfo.GetLocalizationKeyInfos())
				{
					yield return info;
				}
			}

			if (PropertyInfo != null)
			{
				yield return
					new LocalizationKeyInfo(GetPersistentPropertyKey(), PropertyName, StereoType != null ? StereoType.Name : null);
			}
			else
			{
				// Steps backed by IPropertyType carry only the display name, with no key or
				// stereotype name even when StereoType is set.
				yield return new LocalizationKeyInfo(null, PropertyName, null);
			}
		}

		public int NavigationSteps
		{
			get
			{
				// A step without a predecessor counts as 1; a chain of three linked steps gives 3.
				if (PrecedingNavigationPropertyInfo == null)
				{
					return 1;
				}
				else
				{
					return PrecedingNavigationPropertyInfo.NavigationSteps + 1;
				}
			}
		}
	}
}
