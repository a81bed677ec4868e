/*
 * Wraps another generic command so that it runs from a road-map activity port only after the
 * owning project's workspace has been opened. Every member forwards to the wrapped command. When
 * there is no wrapped command, each member returns a neutral value: an empty name, false for
 * CanExecute, IsEqualContext and IsDefault, a null deviance id, and no-op setters. The public
 * parameterless constructor yields such an empty wrapper, and the internal constructor supplies
 * the real command.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(500)]
    public class OrganizationRoadMapActivityPortGenericCommandWrapper : GenericViewModelCommand, IGenericCommandWrapper
    {
        /// <summary>
        /// Set only in the constructors and never reassigned, so a wrapper stays either empty or
        /// bound for its whole lifetime.
        /// </summary>
        private readonly GenericViewModelCommand _wrappedCommand;

        public GenericViewModelCommand WrappedCommand => this._wrappedCommand;

        public OrganizationRoadMapActivityPortGenericCommandWrapper() => this._wrappedCommand = null;

        internal OrganizationRoadMapActivityPortGenericCommandWrapper(GenericViewModelCommand wrappedCommand)
        {
            this._wrappedCommand = wrappedCommand;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            if (this._wrappedCommand is null)
                return;
            // The context's parent must be a RoadMapActivityViewModel, because its ProjectId names
            // the workspace to open.
            if (!(contextViewModel.ParentViewModel is RoadMapActivityViewModel parentViewModel))
                return;
            // If OpenProjectWorkspace returns false, the wrapped command does not run.
            if (!WorkspaceService.OpenProjectWorkspace(parentViewModel.ProjectId))
                return;
            _wrappedCommand.Execute(contextViewModel, contextView);
        }

        public override string Name => this._wrappedCommand is null ? string.Empty : _wrappedCommand.Name;

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return this._wrappedCommand is not null && _wrappedCommand.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Reads and writes go straight through to the wrapped command, so the wrapper holds no
        /// deviance id of its own.
        /// </summary>
        public override EntityId DevianceContextEntityId
        {
            get => this._wrappedCommand is null ? null : this._wrappedCommand.DevianceContextEntityId;
            set
            {
                if (this._wrappedCommand is null)
                    return;
                this._wrappedCommand.DevianceContextEntityId = value;
            }
        }

        public override bool IsEqualContext => this._wrappedCommand is not null && this._wrappedCommand.IsEqualContext;

        public override void SetDevianceContextEntityId(
          ViewModel viewModel,
          EntityId devianceContextEntityId)
        {
            if (this._wrappedCommand is null)
                return;
            this._wrappedCommand.SetDevianceContextEntityId(viewModel, devianceContextEntityId);
        }

        /// <summary>
        /// Default status is read from the wrapped command's concrete type. Because false is
        /// passed, inherited attributes are not searched, so only a class that itself carries
        /// DefaultCommandAttribute counts as default.
        /// </summary>
        public bool IsDefault => this._wrappedCommand is not null && _wrappedCommand.GetType().GetCustomAttributes(typeof(DefaultCommandAttribute), false).FirstOrDefault<object>() != null;
    }
}
