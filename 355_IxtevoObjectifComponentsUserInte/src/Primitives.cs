namespace Ixtevo.Objectif.Components.UserInterfaceComponent.RaldeVex
{
    using System.Reflection;
    using System.ComponentModel;
    using Infragistics.Windows;
    using Infragistics.Windows.Themes;

	/// <summary>
	/// Resource set for basic control styles under the "IxteVoLight" theme, found through the
	/// nested Locator.
	/// </summary>
	public class Primitives : PrimitivesResourceSet<Primitives.Locator> 
	{
		#region Static members

		private static Primitives _globalInstance 
			= null;

		/// <summary>
		/// Gets the singleton global instance of the ResourceSet class.
		/// </summary>
        public static Primitives Instance
        {
            get 
            {
				// Built lazily on first use; there is no lock, so a race can create two instances.
				if (_globalInstance == null)
				{
					_globalInstance = new Primitives();
				}

				return _globalInstance; 
            }
        }

		#endregion //Static members

		#region Locator

		[EditorBrowsable(EditorBrowsableState.Never)]
		public class Locator : ResourceSetLocator
		{
			public override Assembly Assembly
			{
				get { return GetType().Assembly; }
			}

			public override string Theme
			{
				get { return "IxteVoLight"; }
			}

			public override string Grouping
			{
				// Shares the grouping name of the generic primitives set, keeping both in one
				// group.
				get { return PrimitivesGeneric.Instance.Grouping; }
			}

			public override string ResourcePath
			{
				// Path of the embedded XAML, relative to this assembly's resources.
				get { return "ResourceSets/Primitives/Primitives.xaml"; }
			}
		}
		
		#endregion //Locator
	}
}
