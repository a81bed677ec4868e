using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Upgrades
{
	/// <summary>
	/// Base class for all upgraders that upgrade a form layout data from one version to the next.
	/// Every concrete subclass must have a version of source and a version of target specified by attributes
	/// and must contain all upgrade logic directly in that class. That means no other methods outside of that class
	/// should be called if the upgrade can be performed within that class.
	/// </summary>
	public abstract class FormUpgradeBase
	{
        private Version _versionOfSource;
        private Version _versionOfTarget;

		public FormLayoutViewData Upgrade(FormLayoutViewData layoutToUpgrade)
		{
			// Checked before the layout itself, so a subclass whose attributes do not raise the
			// version fails for every input, even a null layout.
			if (VersionOfSource >= VersionOfTarget)
			{
				throw new Exception("FormUpgrade does not increase layout version.");
			}
			if (layoutToUpgrade == null)
			{
				throw new ArgumentNullException(nameof(layoutToUpgrade));
			}
			if (String.IsNullOrEmpty(layoutToUpgrade.LayoutVersion))
			{
				throw new FormatException("The version of the given layout is null or empty.");
			}
			if (!Version.TryParse(layoutToUpgrade.LayoutVersion, out Version layoutVersion))
			{
				throw new FormatException($"The version of the given layout is formatted incorrectly. Given version: '{layoutToUpgrade.LayoutVersion}'.");
			}
			// Version equality compares every component, so "2.0" does not match a source of
			// "2.0.0"; the layout must name exactly the source version.
			if (layoutVersion != VersionOfSource)
			{
				throw new InvalidOperationException("Version of the given layout is not supported for this upgrade."
					+ Environment.NewLine + $"Expected version is '{VersionOfSource}' but the given version is '{layoutToUpgrade.LayoutVersion}'.");
			}
			// The version is stamped after Execute, so an upgrader never sets LayoutVersion
			// itself; if Execute throws, the layout keeps its old version.
			FormLayoutViewData upgradedLayout = Execute(layoutToUpgrade);
			upgradedLayout.LayoutVersion = VersionOfTarget.ToString();
			return upgradedLayout;
		}

		/// <summary>
		/// Executes the necessary steps for upgrading the form layout from one version to the next.
		/// </summary>
		/// <param name="layoutToUpgrade">The layout to upgrade.</param>
		/// <returns>The layout after the upgrade.</returns>
		protected abstract FormLayoutViewData Execute(FormLayoutViewData layoutToUpgrade);

        /// <summary>
        /// This property provides the source version as specified by the <see cref="SupportedLayoutVersionAttribute"/> attribute of a given subclass.
        /// </summary>
        public Version VersionOfSource
        {
            get
            {
                // Both versions are read from attributes once per instance and cached; a missing
                // attribute throws on every access because nothing is cached.
                if (_versionOfSource != null)
                {
                    return _versionOfSource;
                }

                // Only an attribute of exactly this type is accepted, so a subclass of
                // SupportedLayoutVersionAttribute placed on an upgrader is ignored here.
                SupportedLayoutVersionAttribute attribute = GetType().GetCustomAttributes(typeof(SupportedLayoutVersionAttribute), false)
                    .Cast<SupportedLayoutVersionAttribute>().FirstOrDefault(attr => attr.GetType() == typeof(SupportedLayoutVersionAttribute));
                if (attribute == null)
                {
                    throw new Exception($"FormUpgrade has no {nameof(SupportedLayoutVersionAttribute)} set.");
                }
                _versionOfSource = attribute.LayoutVersion;
                return _versionOfSource;
            }
        }

        /// <summary>
        /// This property provides the target version as specified by the <see cref="SupportedLayoutVersionTargetAttribute"/> attribute of a given subclass.
        /// </summary>
        public Version VersionOfTarget
        {
            get
            {
                if (_versionOfTarget != null)
                {
                    return _versionOfTarget;
                }

                // Unlike the source lookup, any attribute assignable to this type is accepted,
                // taking the first one found.
                SupportedLayoutVersionTargetAttribute attribute = GetType().GetCustomAttributes(typeof(SupportedLayoutVersionTargetAttribute), false)
                    .Cast<SupportedLayoutVersionTargetAttribute>().FirstOrDefault();
                if (attribute == null)
                {
                    throw new Exception($"FormUpgrade has no {nameof(SupportedLayoutVersionTargetAttribute)} set.");
                }
                _versionOfTarget = attribute.LayoutVersion;
                return _versionOfTarget;
            }
        }
    }
}
