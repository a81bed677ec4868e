using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
	/// <summary>
	/// Base for commands bound to one view model type. The IViewModelCommand members accept any
	/// ViewModel and pass it on cast to TContextViewModel.
	/// </summary>
	public abstract class ViewModelCommand<TContextViewModel> : IViewModelCommand, INotifyPropertyChanged
		where TContextViewModel : ViewModel
	{
		private bool _isWorking;

		//Check if IsViewModelCommandRedirected method was overridden in the derived class. Will be set on first use.
		private bool? _isRedirectionAvailable;

		/// <summary>
		/// Class is abstract and implementations do not necessarily have to check for the correct type nor CanExecute.
		/// 
		/// Must be implemented in the derived class. Optional IsVisible and CanExecute can also be overridden if the ViewModel of type contextViewModelType should not always allow the command to be executed.
		/// 
		/// If ContextViewModel is null, implementations must only do actions that do not depend on the context view model
		/// </summary>
		public abstract void Execute(TContextViewModel contextViewModel, object contextView);


		/// <remarks>
		/// Limitation: IsVisible and CanExecute is not considered for redirected commands. (e.g. in LifeCycle_PhaseListViewModelDetails not considered for IsVisible)
		/// </remarks>
		public virtual bool IsViewModelCommandRedirected(TContextViewModel contextViewModel, bool areModfierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			redirectionCommand = null;
			return false;
		}

		bool IViewModelCommand.IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModfierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// A context of another type arrives as null, so an override must handle a null
			// context.
			return this.IsViewModelCommandRedirected(contextViewModel as TContextViewModel, areModfierKeysPressed, out redirectionCommand);
		}

		public virtual string RedirectionDescriptionLocalizationKey { get { return null; } }

		/// <summary>
		/// Determines command's availability based on the product configuration. 
		/// A command can be disabled in product configuration. In this case the command is not included in the dictionary.
		/// </summary>
		public virtual bool IsAvailableInProductConfiguration()
		{
			return true;
		}

		public virtual bool IsVisible(TContextViewModel contextViewModel)
		{
			return true;
		}

		public virtual bool IsVisibleContextIndependent()
		{
			return true;
		}

		public virtual bool CanExecute(TContextViewModel contextViewModel)
		{
			return true;
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Default name of Command is full name of the class.
		/// </summary>
		public virtual string Name { get { return this.GetType().FullName; } }

		/// <summary>
		/// TContextViewModel type of ViewModel that is accepted as ContextViewModel for the command.
		/// </summary>
		/// <remarks>
		/// Must be an implementation of ViewModel
		/// </remarks>
		public Type AcceptedContextViewModelType { get { return typeof(TContextViewModel); } }

		#region IViewModelCommand interface

		bool IViewModelCommand.IsVisible(ViewModel contextViewModel)
		{
			var vm = contextViewModel as TContextViewModel;
			// A context of the wrong type makes the command invisible; a null context is passed on
			// to IsVisible as null.
			return (contextViewModel == null || vm != null) && this.IsVisible(vm);
		}

		bool IViewModelCommand.IsVisibleContextIndependent()
		{
			return this.IsVisibleContextIndependent();
		}

		bool IViewModelCommand.CanExecute(ViewModel contextViewModel)
		{
			var vm = contextViewModel as TContextViewModel;
			// A null context is allowed through to CanExecute; a context of another type is always
			// refused.
			return (contextViewModel == null || vm != null) && this.CanExecute(vm);
		}

		void IViewModelCommand.Execute(ViewModel contextViewModel, object contextView)
		{
			InternalExecute(contextViewModel, contextView, false);
		}

		void IViewModelCommand.Execute(ViewModel contextViewModel, object contextView, bool areModifierKeysPressed)
		{
			InternalExecute(contextViewModel, contextView, areModifierKeysPressed);
		}

		internal void InternalExecute(ViewModel contextViewModel, object contextView, bool areModifierKeysPressed)
		{
			// The type-aware CanExecute is checked before any redirection, so a redirected command
			// still needs this command to be executable.
			if (!((IViewModelCommand)this).CanExecute(contextViewModel)) { return; }

			TContextViewModel concreteContextViewModel = contextViewModel as TContextViewModel;
			
			try
			{
				// A redirection takes over completely; this command's Execute is not called when
				// it applies.
				if (this.IsViewModelCommandRedirected(concreteContextViewModel, areModifierKeysPressed, out IViewModelCommand redirectionCommand))
				{
					redirectionCommand.Execute(concreteContextViewModel, contextView, areModifierKeysPressed);
					return;
				}

				this.Execute(concreteContextViewModel, contextView);
			}
			catch (MultiUserException ex)
			{
				try
				{
					// When the entity no longer exists, the top-most view model, or the context
					// itself when it has none, is refreshed with its loaded children before the
					// exception is rethrown.
					if (ex.Kind == MultiUserExceptionKind.EntityDeleted && concreteContextViewModel != null)
					{
						ViewModelService.RefreshViewModelsWithAllLoadedChildren(new[]{concreteContextViewModel.TopMostViewModel ?? concreteContextViewModel}, ViewModelService.ExecuteAsyncByDefault);
					}
				}
				catch
				{
				}

				throw;
			}
		}

		/// <summary>
		/// Is Working flag corresponding to UCI's busy indicator.
		/// </summary>
		public bool IsWorking
		{
			get { return _isWorking; }
			set
			{
				// The event is raised only when the value actually changes, so setting the same
				// value twice raises nothing.
				if (_isWorking != value)
				{
					_isWorking = value;
					if (this.PropertyChanged != null) { this.PropertyChanged(this, new PropertyChangedEventArgs("IsWorking")); }
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		/// <summary>
		/// <see cref="IViewModelCommand.IsAdministrativeCommand"/>
		/// </summary>
		public virtual bool IsAdministrativeCommand
		{
			get { return false; }
		}

		public virtual bool IsRedirectionAvailable
		{
			get
			{
				if (_isRedirectionAvailable == null)
				{
					// Looks up the overload with the exact typed signature; the out parameter
					// needs MakeByRefType to match.
					MethodInfo method = GetType().GetMethod("IsViewModelCommandRedirected", new Type[] { typeof(TContextViewModel), typeof(bool), typeof(IViewModelCommand).MakeByRefType() });
					// Redirection is available only when a derived class declares that overload;
					// the base one always returns false.
					_isRedirectionAvailable = method != null && method.DeclaringType != typeof(ViewModelCommand<TContextViewModel>);
				}

				return _isRedirectionAvailable.Value;
			}
		}

		public string ContextMenuGroup { get; set; }

		public int? ContextMenuWeight { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class VisibleAttribute : Attribute
	{
		public bool IsVisible { get; protected set; }

		public VisibleAttribute(bool isVisible)
		{
			IsVisible = isVisible;
		}

		/// <summary>
		/// Checks for IsVisible property overwrite.
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public static bool GetIsVisible(object o)
		{
			// With no attribute the command counts as visible.
			bool result = true;

			if (o == null)
				throw new ArgumentNullException("o");

			if (!(o is IViewModelCommand))
				throw new ArgumentException("Object is not a ViewModelCommand.");

			// Inherited attributes are included, so a base class's VisibleAttribute applies unless
			// a derived class sets its own.
			VisibleAttribute attribute = (VisibleAttribute)o.GetType().GetCustomAttributes(typeof(VisibleAttribute), true).FirstOrDefault();
			if (attribute != null)
			{
				result = attribute.IsVisible;
			}

			return result;
		}
	}
}
