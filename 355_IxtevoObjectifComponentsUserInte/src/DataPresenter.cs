namespace Ixtevo.Objectif.Components.UserInterfaceComponent.RaldeVex
{
    using System.Reflection;
    using System.ComponentModel;
    using Infragistics.Windows;
    using Infragistics.Windows.Themes;

	/// <summary>
	/// Resource set for the data grid styles under the "IxteVoLight" theme; the base class reads
	/// its assembly, grouping and XAML path from Locator.
	/// </summary>
	public class DataPresenter : DataPresenterResourceSet<DataPresenter.Locator> 
	{
		#region Static members

		private static DataPresenter _globalInstance 
			= null;

		/// <summary>
		/// Gets the singleton global instance of the ResourceSet class.
		/// </summary>
        public static DataPresenter Instance
        {
            get 
            {
				// Lazy creation with no lock, so two threads calling at once could each build an
				// instance; the last write wins.
				if (_globalInstance == null)
				{
					_globalInstance = new DataPresenter();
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
				// Reuses the grouping name of the generic data presenter set so this theme
				// registers under the same group.
				get { return DataPresenterGeneric.Instance.Grouping; }
			}

			public override string ResourcePath
			{
				// Relative path of the XAML inside this assembly's resources; it must match the
				// build's resource name.
				get { return "ResourceSets/DataPresenter/DataPresenter.xaml"; }
			}
		}
		
		#endregion //Locator
	}
}
