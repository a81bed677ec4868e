namespace Ixtevo.Objectif.Components.UserInterfaceComponent.RaldeVex
{
    using System.Reflection;
    using System.ComponentModel;
    using Infragistics.Windows;
    using Infragistics.Windows.Themes;

	/// <summary>
	/// Resource set for the input editor styles under the "IxteVoLight" theme, located through the
	/// nested Locator.
	/// </summary>
	public class Editors : EditorsResourceSet<Editors.Locator> 
	{
		#region Static members

		private static Editors _globalInstance 
			= null;

		/// <summary>
		/// Gets the singleton global instance of the ResourceSet class.
		/// </summary>
        public static Editors Instance
        {
            get 
            {
				// Created on first access without locking; concurrent first calls may construct
				// more than one instance.
				if (_globalInstance == null)
				{
					_globalInstance = new Editors();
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
				// Takes the grouping from the generic editors set so both sets share one group
				// name.
				get { return EditorsGeneric.Instance.Grouping; }
			}

			public override string ResourcePath
			{
				// Must match the embedded XAML's path in this assembly, or the styles cannot be
				// found.
				get { return "ResourceSets/Editors/Editors.xaml"; }
			}
		}
		
		#endregion //Locator
	}
}
