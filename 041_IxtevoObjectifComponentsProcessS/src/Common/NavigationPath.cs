/*
 * Builds names, display texts and localization keys for chains of navigation properties.
 * NavigationPathNameProvider formats one path with an optional stereotype, as "path|stereo" for
 * names and "stereo (path)" for display, and joins two formatted paths with a dot. NavigationInfo
 * wraps one reflected property with its target type and optional stereotype name. NavigationPath
 * turns a stack of these steps into a queue, so the step pushed first comes first when names are
 * joined with dots or keys are collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common
{
    internal static class NavigationPathNameProvider
    {
        /// <summary>
        /// A null stereotype returns the path unchanged; for example, "Customer" with stereotype
        /// "Main" gives "Customer|Main".
        /// </summary>
        public static string GetNavigationPathName(string navigationPath, IStereoType contextStereoType)
        {
            if (contextStereoType != null)
            {
                return string.Format("{0}|{1}", navigationPath, contextStereoType.Name);
            }

            return navigationPath;
        }

        /// <summary>
        /// This puts the stereotype first, so the same input gives "Main (Customer)".
        /// </summary>
        public static string GetNavigationPathDisplayName(string navigationPath, IStereoType contextStereoType)
        {
            if (contextStereoType != null)
            {
                return string.Format("{0} ({1})", contextStereoType.Name, navigationPath);
            }

            return navigationPath;
        }

        /// <summary>
        /// Each path is formatted on its own before the dot join, so "A" with stereotype "S" and
        /// "B" with none gives "A|S.B".
        /// </summary>
        public static string GetNavigationPathName(string firstNavigationPath, IStereoType firstContextStereoType, string secondNavigationPath, IStereoType secondContextStereoType)
        {
            var firstNavigationPathName = GetNavigationPathName(firstNavigationPath, firstContextStereoType);
            var secondNavigationPathName = GetNavigationPathName(secondNavigationPath, secondContextStereoType);
            return string.Format("{0}.{1}", firstNavigationPathName, secondNavigationPathName);
        }

        public static string GetNavigationPathDisplayName(string firstNavigationPath, IStereoType firstContextStereoType, string secondNavigationPath, IStereoType secondContextStereoType)
        {
            var firstNavigationPathName = GetNavigationPathDisplayName(firstNavigationPath, firstContextStereoType);
            var secondNavigationPathName = GetNavigationPathDisplayName(secondNavigationPath, secondContextStereoType);
            return string.Format("{0}.{1}", firstNavigationPathName, secondNavigationPathName);
        }
    }

    internal class NavigationInfo : INavigationInfo
    {
        /// <summary>
        /// A null stereotype makes GetDisplayName and ToString fall back to the property name.
        /// </summary>
        public NavigationInfo(PropertyInfo navigationPropertyInfo, Type targetType) : this(navigationPropertyInfo, targetType, null)
        {
        }

        public NavigationInfo(PropertyInfo navigationPropertyInfo, Type targetType, string stereoTypeName)
        {
            this.NavigationPropertyInfo = navigationPropertyInfo;
            this.TargetType = targetType;
            this.StereoTypeName = stereoTypeName;
        }

        internal PropertyInfo NavigationPropertyInfo { get; private set; }

        public Type TargetType { get; private set; }

        /// <summary>
        /// Name and DeclaringType read through NavigationPropertyInfo, so that property must be
        /// set.
        /// </summary>
        public string Name { get { return this.NavigationPropertyInfo.Name; } }

        public Type DeclaringType { get { return this.NavigationPropertyInfo.DeclaringType; } }

        public string StereoTypeName { get; private set; }

        public LocalizationKeyInfo GetLocalizationKeyInfo()
        {
            // The key joins the declaring type's full name and the property name with "|", for
            // example "Ns.Order|Customer".
            return new LocalizationKeyInfo(
                string.Format("{0}|{1}", this.NavigationPropertyInfo.DeclaringType.FullName, this.NavigationPropertyInfo.Name),
                this.NavigationPropertyInfo.Name,
                this.StereoTypeName);
        }

        public object GetValue(RiaSession session, object obj)
        {
            // Reflection reads the property with no index arguments, so obj must be an instance of
            // the declaring type.
            return this.NavigationPropertyInfo.GetValue(obj, null);
        }

        public string GetDisplayName()
        {
            // An empty stereotype name is treated the same as null.
            if (!string.IsNullOrEmpty(this.StereoTypeName))
            {
                return this.StereoTypeName;
            }

            return this.Name;
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(this.StereoTypeName))
            {
                return string.Format("{0} ({1})", this.StereoTypeName, this.Name);
            }

            return this.Name;
        }
    }

    internal class NavigationPath
    {
        private readonly Queue<INavigationInfo> _path;

        /// <summary>
        /// A new copy is returned on each call, so callers can dequeue from it without changing the
        /// stored path.
        /// </summary>
        internal Queue<INavigationInfo> Path => new Queue<INavigationInfo>(this._path);

        internal NavigationPath(Stack<INavigationInfo> path)
        {
            // An empty stack throws, so every path has at least one step.
            if (!path.Any())
            {
                throw new ArgumentException("Path must not be null.");
            }

            // A stack enumerates the last-pushed item first, so reversing puts the first-pushed
            // step at the head; pushing A and then B gives the display "A.B".
            this._path = new Queue<INavigationInfo>(path.Reverse());
        }

        public string GetDisplayName()
        {
            return string.Join(".", this.Path.Select(pi => pi.GetDisplayName()));
        }

        public override string ToString()
        {
            return string.Join(".", this.Path.Select(pi => pi.ToString()));
        }

        public List<LocalizationKeyInfo> GetLocalizationKeyInfos()
        {
            var result = new List<LocalizationKeyInfo>();
            // Enumerating the queue does not dequeue, so _path is read in place and the keys
            // follow path order.
            foreach (var info in this._path)
            {
                result.Add(info.GetLocalizationKeyInfo());
            }

            return result;
        }
    }
}
