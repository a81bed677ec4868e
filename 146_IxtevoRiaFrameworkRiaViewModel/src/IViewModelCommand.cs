using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// A command offered for a view model (menus, ribbons, context menus); ViewModelCommand&lt;T&gt;
    /// implements it for one context view model type.
    /// </summary>
    public interface IViewModelCommand : INotifyPropertyChanged
    {
        string Name { get; }
        Type AcceptedContextViewModelType { get; }
        bool IsWorking { get; set; }
        /// <summary>
        /// Administrative commands are offered only to administrators.
        /// </summary>
        bool IsAdministrativeCommand { get; }
        string ContextMenuGroup { get; set; }
        int? ContextMenuWeight { get; set; }
        bool IsAvailableInProductConfiguration();
        bool IsVisible(ViewModel contextViewModel);
        bool IsVisibleContextIndependent();
        bool CanExecute(ViewModel contextViewModel);
        void Execute(ViewModel contextViewModel, object contextView);
        void Execute(ViewModel contextViewModel, object contextView, bool areModifierKeysPressed);
        bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModfierKeysPressed, out IViewModelCommand redirectionCommand);
    }

    /// <summary>
    /// A command the view starts without waiting for it; it reports back through the view model
    /// service.
    /// </summary>
    public interface IAsyncViewModelCommand : IViewModelCommand
    {
        void BeginExecute(ViewModel contextViewModel, object contextView);
    }

    /// <summary>
    /// A command configured by the user (name, texts per language tag, created types).
    /// </summary>
    public interface IUserDefinedViewModelCommand : IViewModelCommand
    {
        string CommandName { get; }
        bool IsTopLevelCommandInContextMenu { get; }
        string ContextMenuGroupName { get; }
        string AvailableForStereoType { get; }
        RiaViewData.EntityId DevianceContextEntityId { get; set; }
        Dictionary<string, string> Localizations { get; }
        string DisplayNameFallback { get; }
        IEnumerable<CommandCreatingTypesAttribute> CommandCreatingTypes { get; }
        long Weight { get; }
        byte[] Icon { get; }
    }

    /// <summary>
    /// A user defined command that proceeds to a view; ShowView shows the view model it queried.
    /// </summary>
    public interface IUserDefinedProceedToNextViewCommand : IUserDefinedViewModelCommand
    {
        void ShowView(ViewModel viewModelToShow);
    }

    /// <summary>
    /// A command that can also be run by redirecting to a controller action with parameters.
    /// </summary>
    public interface IRedirectToActionCommand : IViewModelCommand
    {
        string ControllerName { get; }
        string ActionName { get; }
        IDictionary<string, object> ActionParameters { get; }
        void SetContextViewModelInstanceId(ViewModel contextModel);
    }
}

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// A command offered for every view model of the entity types its attributes name; it learns
    /// the entity it works on before it is shown.
    /// </summary>
    public interface IGenericViewModelCommand : IViewModelCommand
    {
        EntityId DevianceContextEntityId { get; }
        bool IsEqualContext { get; }
        void SetDevianceContextEntityId(ViewModel viewModel, EntityId devianceContextEntityId);
    }

    /// <summary>
    /// Names the entity types (and, optionally, the stereotype) a command creates.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class CommandCreatingTypesAttribute : Attribute
    {
        public CommandCreatingTypesAttribute() { }

        public CommandCreatingTypesAttribute(Type entityType) : this(entityType?.FullName) { }

        public CommandCreatingTypesAttribute(string entityTypeFullName) : this(entityTypeFullName, null) { }

        public CommandCreatingTypesAttribute(string entityTypeFullName, string stereoTypeName)
        {
            EntityTypeFullName = entityTypeFullName;
            StereoTypeName = stereoTypeName;
        }

        public string EntityTypeFullName { get; set; }

        public string StereoTypeName { get; set; }

        /// <summary>
        /// The created entity type's full name, as a named attribute argument.
        /// </summary>
        public string TypeNames { get { return EntityTypeFullName; } set { EntityTypeFullName = value; } }

        public static IEnumerable<CommandCreatingTypesAttribute> GetFromType(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            return (CommandCreatingTypesAttribute[])type.GetCustomAttributes(typeof(CommandCreatingTypesAttribute), true);
        }

        /// <summary>
        /// A user defined command carries its created types itself; any other object has them on
        /// its type.
        /// </summary>
        public static IEnumerable<CommandCreatingTypesAttribute> GetFromObject(object o)
        {
            if (o == null)
                throw new ArgumentNullException("o");
            if (o is IUserDefinedViewModelCommand userDefinedCommand && userDefinedCommand.CommandCreatingTypes != null)
                return userDefinedCommand.CommandCreatingTypes;
            return GetFromType(o.GetType());
        }
    }
}
