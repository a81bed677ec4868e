/*
 * Converts the view model definition interfaces back to the framework's ViewModel class. Each
 * overload checks that the instance is a ViewModel and throws ArgumentException otherwise. This
 * lets the interfaces be passed around while code that needs ViewModel members still gets the
 * concrete object.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions
{
	using System;
	using RiaFramework.RiaViewModel;
	using ViewModelDefinition;

	// ReSharper disable once InconsistentNaming
	public static class ViewModelDefinitionExtension
	{
		/// <summary>
		/// A null argument fails the type test and so raises ArgumentException rather than
		/// ArgumentNullException; every overload below behaves the same way.
		/// </summary>
		public static ViewModel ToViewModel(this IApplication model)
		{
			if (!(model is ViewModel))
			{
				throw new ArgumentException("IApplicationViewModel instance must be of type ViewModel");
			}

			// The cast cannot yield null here, because the type test above has passed.
			return model as ViewModel;
		}

		public static ViewModel ToViewModel(this IApplicationSettings model)
		{
			if (!(model is ViewModel))
			{
				throw new ArgumentException("IApplicationSettingsViewModel instance must be of type ViewModel");
			}

			return model as ViewModel;
		}

		/// <summary>
		/// An object implementing several of these interfaces can reach ViewModel through any of
		/// them; the overload used depends on the argument's compile-time type.
		/// </summary>
		public static ViewModel ToViewModel(this IActiveUser model)
		{
			if (!(model is ViewModel))
			{
				throw new ArgumentException("IActiveUserViewModel instance must be of type ViewModel");
			}

			return model as ViewModel;
		}

		public static ViewModel ToViewModel(this IActiveDatabaseUser model)
		{
			if (!(model is ViewModel))
			{
				throw new ArgumentException("IActiveDatabaseUserViewModel instance must be of type ViewModel");
			}

			return model as ViewModel;
		}

		public static ViewModel ToViewModel(this IWorkspace model)
		{
			if (!(model is ViewModel))
			{
				throw new ArgumentException("IWorkspace instance must be of type ViewModel");
			}

			return model as ViewModel;
		}

		public static ViewModel ToViewModel(this IWorkspaceMenu model)
		{
			if (!(model is ViewModel))
			{
				throw new ArgumentException("IWorkspaceMenuViewModel instance must be of type ViewModel");
			}

			return model as ViewModel;
		}


		public static ViewModel ToViewModel(this IBackstage model)
		{
			if (!(model is ViewModel))
			{
				throw new ArgumentException("IBackstage instance must be of type ViewModel");
			}

			return model as ViewModel;
		}

		public static ViewModel ToViewModel(this IBackstageMenu model)
		{
			if (!(model is ViewModel))
			{
				throw new ArgumentException("IBackstageMenu instance must be of type ViewModel");
			}

			return model as ViewModel;
		}

		public static ViewModel ToViewModel(this IProfile model)
		{
			if (!(model is ViewModel))
			{
				throw new ArgumentException("IProfile instance must be of type ViewModel");
			}

			return model as ViewModel;
		}

		public static ViewModel ToViewModel(this IMessenger model)
		{
			if (!(model is ViewModel))
			{
				throw new ArgumentException("IMessenger instance must be of type ViewModel");
			}

			return model as ViewModel;
		}

		public static ViewModel ToViewModel(this INewsfeed model)
		{
			if (!(model is ViewModel))
			{
				throw new ArgumentException("INewsfeed instance must be of type ViewModel");
			}

			return model as ViewModel;
		}

		public static ViewModel ToViewModel(this IVoiceAssistant model)
		{
			if (!(model is ViewModel))
			{
				throw new ArgumentException("IVoiceAssistant instance must be of type ViewModel");
			}

			return model as ViewModel;
		}
	}
}
